using System;
using System.IO;
using System.Linq;
using EasyMobile;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start does, from a known state, and plays it by typed commands.</summary>
static class Boot
{
    static readonly string shippedAds = Scenes.AdContent;
    public static StringWriter Output;

    /// <summary>New PlayerPrefs, screen 1080 x 1920, unpaid store, output captured; scene 0 loaded.</summary>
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

    /// <summary>Launches, waits for the menu and loads the given scene, after the given set-up.</summary>
    public static T Scene<T>(int index, Action setUp = null) where T : class
    {
        Start();
        setUp?.Invoke();
        Commands.Run("wait 3");
        Engine.Load(index);
        Engine.Frame();
        return Find<T>();
    }

    public static T Find<T>() where T : class => Engine.Objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    public static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

    /// <summary>Taps YES or NO, rightly or wrongly.</summary>
    public static void Answer(LevelController level, bool right) => Commands.Run("tap " + ((level.thesame == 0) == right ? "YES" : "NO"));

    /// <summary>From the menu: one colour game with these answers, played to the popup.</summary>
    public static LevelController PlayColour(params bool[] answers)
    {
        Commands.Run("tap ColourGame");
        Commands.Run("tap Tutorial");
        var level = Find<LevelController>();
        foreach (bool right in answers)
            Answer(level, right);
        Commands.Run("wait 31");
        return level;
    }

    /// <summary>The shown board button whose look is unique (the odd one), or one whose look repeats.</summary>
    public static string Board(bool odd)
    {
        var shown = Engine.Objects.Where(o => o.activeInHierarchy && o.name.StartsWith("Button")).Select(o => o.GetComponent<Image>()).ToList();
        return shown.First(i => shown.Count(j => j.sprite == i.sprite && j.color.Equals(i.color)) == 1 == odd).gameObject.name;
    }
}
