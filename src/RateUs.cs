/*
 * Rating prompt: accepting opens the store page and stores Rated=1, then both choices remove the
 * prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;

public class RateUs : MonoBehaviour
{
    public void YesRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.Ralmetia.Brainify");
        PlayerPrefs.SetInt("Rated",1);
        NoRate();
    }

    public void NoRate()
    {
        Destroy(gameObject);
    }


}
