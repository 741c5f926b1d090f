/*
 * Removes the no-ads offer if already bought; otherwise buying forwards to Purchaser and removes
 * it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NoAdsMenu : MonoBehaviour {
    private void Awake()
    {
        if (PlayerPrefs.GetInt("NoAds") == 1)
        {
            Destroy(gameObject);
        }
    }

    public void BuyNoAds()
    {
        Purchaser.Instance.BuyNoAds();

        Destroy(gameObject);
    }
}
