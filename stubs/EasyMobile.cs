// Stand-in for the ad service and the store (EasyMobile), with just the calls that AdCont and
// Purchaser make: interstitials are printed, not shown, and a purchase answers unpaid unless a test's
// own call sets PurchaseAnswer.
using System;
using UnityEngine;

namespace EasyMobile
{
    public static class Advertising
    {
        static string loaded;

        public static void LoadInterstitialAd(string adUnitId)
        {
            loaded = adUnitId;
            Debug.Log("Interstitial loaded: " + adUnitId);
        }

        public static bool IsInterstitialAdReady() => loaded != null;

        public static void ShowInterstitialAd()
        {
            Debug.Log("Interstitial shown: " + loaded);
            loaded = null;
        }
    }

    public static class InAppPurchasing
    {
        /// <summary>Unpaid; only a test sets it.</summary>
        public static bool PurchaseAnswer;

        public static void Purchase(string productName, Action<bool> answered)
        {
            Debug.Log("Store: " + productName + (PurchaseAnswer ? " paid" : " unpaid"));
            answered(PurchaseAnswer);
        }
    }
}
