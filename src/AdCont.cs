using UnityEngine;
using EasyMobile;

public class AdCont : MonoBehaviour
{
    public static AdCont instance;

    int GamesPlayed;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Loads an interstitial for the ad unit id that ReadFromTxt fetched; nothing once ads are bought off.
    /// </summary>
    public void RequestInterstitial()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }
        Advertising.LoadInterstitialAd(ReadFromTxt.instance._Interstitial);
    }

    /// <summary>
    /// Called once per finished game: every third game shows the loaded interstitial, then loads the next.
    /// </summary>
    public void counter()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            return;
        }
        GamesPlayed++;
        if (GamesPlayed % 3 == 0 && Advertising.IsInterstitialAdReady())
        {
            Advertising.ShowInterstitialAd();
            RequestInterstitial();
        }
    }
}
