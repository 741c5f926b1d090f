/*
 * Keeps a leaderboard button's interactable state matched to the sign-in flag, rechecking about
 * every three seconds, and opens the Play Games leaderboard screen for a chosen level.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;


public class LeaderboardsOpener : MonoBehaviour {


    private float Timer;

    private void Start()
    {
        // Starting above 3 makes the first Update check run at once instead of after three
        // seconds.
        Timer = 4;
    }

    private void Update()
    {
        Timer += Time.deltaTime;

        if(Timer > 3)
        {
            // Relies on GoogleServicesController's Awake having set instance.
            if(GoogleServicesController.instance.IsLoggedIn)
            {
                gameObject.GetComponent<Button>().interactable = true;
            } else
            {
                gameObject.GetComponent<Button>().interactable = false;
            }

            Timer = 0;
        }
    }

    /// <summary>
    /// Levels 1 to 3 each open their own leaderboard, only when signed in; any other number just
    /// logs.
    /// </summary>
    public void OpenLeaderboards(int Level) {
        Debug.Log("Trying to open leaderboards");

        if(Level == 1)
        {
            if(Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_1");
            } 
        } else if(Level == 2)
        {
            if(Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_2");
            }
        } else if(Level ==3)
        {
            if(Social.localUser.authenticated)
            {
                PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_LEVEL_3");
            }
        } else
        {
            Debug.Log("ADD NUMBER TO THE BUTTON");
        }
    }

    
}
