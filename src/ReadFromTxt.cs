/*
 * Persistent singleton that starts three downloads when the scene starts. Check retries until it
 * gets non-empty text for _Interstitial. CheckAd retries until a request has no error and stores
 * its text in _BundleIDForAd. DownloadImage turns a downloaded picture into the sprite of
 * imageToDisplay. Other code reaches these values through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EasyMobile;

public class ReadFromTxt : MonoBehaviour
{

    public static ReadFromTxt instance;
    public Image imageToDisplay;

    public string URL = "http://ad-content.example/brainfyand.txt";
    public string URLAD = "https://ad-content.example/idiot/bundle.txt";
    public string URLImage = "https://ad-content.example/idiot/poto.png";
    [HideInInspector]
    public string _Interstitial = string.Empty;
    [HideInInspector]
    public string _BundleIDForAd = string.Empty;

    void Awake()
    {
        instance = this;
        _Interstitial = string.Empty;
        
        // Keeps the object across scene loads so the downloaded values stay available.
        DontDestroyOnLoad(gameObject);
    }
    // Use this for initialization
    public void Start()
    {
        StartCoroutine(Check());
        StartCoroutine(CheckAd());
        Invoked();
    }

    public void Invoked()
    {
        StartCoroutine(DownloadImage(URLImage));
    }

    /// <summary>
    /// Splits on periods into trimmed pieces; text after the last period is not added. Example: "a.
    /// b.c" gives "a", then "b", then IndexOf returns -1 and "c" is dropped.
    /// </summary>
    public void Test(string tst)
    {
        List<string> outputs = new List<string>();
        int index = 0;
        int lastIndex = 0;
        do
        {
            index = tst.IndexOf('.', lastIndex);
            if (index >= 0)
            {
                outputs.Add(tst.Substring(lastIndex, index - lastIndex).Trim());
                lastIndex = index + 1;
            }
        } while (index>0);
        
    }

    IEnumerator Check()
    {
        WWW w = new WWW(URL);
        yield return w;
        // On empty text, a fresh coroutine starts the request again right away, with no delay
        // between attempts.
        if (w.text != null && w.text.Length > 0)
        {
            _Interstitial = w.text;
            Debug.Log("Found TEXT FOR AD : " + instance._Interstitial);
        }
        else
            StartCoroutine(Check());
    }

    IEnumerator CheckAd()
    {
        WWW w = new WWW(URLAD);
        yield return w;
        // Only a failed request is retried; an empty reply is still stored.
        if (w.error != null)
            StartCoroutine(CheckAd());
        else
        {
            _BundleIDForAd = w.text;
        }
    }

    IEnumerator DownloadImage(string url)
    {
        GameObject obj = GameObject.FindGameObjectWithTag("AD");

        WWW www = new WWW(url);
        yield return www;
        // Sized from the downloaded image; LoadImageIntoTexture then fills it with that image.
        // Each read of www.texture makes a new texture, so it is read once and destroyed.
        Texture2D downloaded = www.texture;
        Texture2D texture = new Texture2D(downloaded.width, downloaded.height, TextureFormat.DXT1, false);
        Destroy(downloaded);
        www.LoadImageIntoTexture(texture);


        Rect rec = new Rect(0, 0, texture.width, texture.height);
        // The sprite covers the whole texture, with its pivot at the centre and 100 pixels per
        // unit.
        Sprite spriteToUse = Sprite.Create(texture, rec, new Vector2(0.5f, 0.5f), 100);
        imageToDisplay.sprite = spriteToUse;
        www.Dispose();
        www = null;
    }

}
