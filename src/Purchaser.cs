using UnityEngine;
using EasyMobile;

public class Purchaser : MonoBehaviour
{
    public static Purchaser Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Asks the store for the no-ads product; only a paid answer turns ads off.
    /// </summary>
    public void BuyNoAds()
    {
        InAppPurchasing.Purchase("NoAds", (bool paid) =>
        {
            if (paid)
            {
                PlayerPrefs.SetInt("NoAds", 1);
            }
        });
    }
}
