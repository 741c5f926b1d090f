/*
 * Initializes Google Play Games once at startup, starts sign-in, and stores the asynchronous
 * result in IsLoggedIn, which other scripts read through the static instance. The object survives
 * scene loads, and after a three-second delay it loads scene index 1.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GoogleServicesController : MonoBehaviour {

	public static GoogleServicesController instance;
    public GameObject LDRBRDButton;

    public bool IsLoggedIn;

    public void Awake()
	{
        IsLoggedIn = false;
        instance = this;
        DontDestroyOnLoad(gameObject);
      
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration
            .Builder()
            .Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        SignIn();
    }

	public void SignIn(){
		Social.localUser.Authenticate((bool success) => {

            // Runs only when authentication finishes, so IsLoggedIn stays false until then.
            IsLoggedIn = success;

        });
	}


    void Start()
    {
        StartCoroutine(WaitABitAndGo(3f));
    }

    public IEnumerator WaitABitAndGo(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        DontDestroyOnLoad(gameObject);
        SceneManager.LoadScene(1);
    }
}
