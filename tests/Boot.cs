using System;
using System.IO;
using EasyMobile;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, from a known state: new PlayerPrefs, output captured.</summary>
static class Boot
{
    static readonly string shippedAds = Scenes.AdContent;
    public static StringWriter Output;

    public static void Start(string adFolder = null)
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.GetTempFileName();
        Screen.width = 1080;
        Screen.height = 1920;
        InAppPurchasing.PurchaseAnswer = false;
        Scenes.AdContent = adFolder == null ? shippedAds : new Uri(adFolder + "/").AbsoluteUri;
        Console.SetOut(Output = new StringWriter());
        Commands.Start();
    }
}
