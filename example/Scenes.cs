/*
 * Builds the game's scenes in code and binds each builder to a build index, so that
 * Engine.Load(index) runs the matching one. Each builder makes objects, adds the game's scripts
 * and sets their public fields. Engine.Load marks the build as running, so the Awake calls that
 * AddComponent would trigger wait until the builder returns, and every field is set before any
 * script wakes. Both game scenes share Common, which sets fields by name, and the launch scene
 * points the ad reader at AdContent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The game's four scenes, built in code as the scene files would hold them, with the fields that the
/// scripts use wired.
/// </summary>
public static class Scenes
{
    /// <summary>Where interstitial.txt, bundle.txt and image.png are fetched from: AD_CONTENT_URL, else stubs/ad-content.</summary>
    public static string AdContent = Environment.GetEnvironmentVariable("AD_CONTENT_URL")
        ?? new Uri(Path.Combine(AppContext.BaseDirectory, "ad-content") + "/").AbsoluteUri;

    /// <summary>
    /// Index 0 is the scene that Commands.Start loads first; registering an index again replaces
    /// its builder.
    /// </summary>
    public static void Register()
    {
        Engine.Register(0, Launch);
        Engine.Register(1, Menu);
        Engine.Register(2, ColourGame);
        Engine.Register(3, OddOneOut);
    }

    static GameObject Make(string name, GameObject parent = null)
    {
        var go = new GameObject(name);
        go.transform.parent = parent?.transform;
        return go;
    }

    static Text Label(string name, GameObject parent = null) => Make(name, parent).AddComponent<Text>();

    /// <summary>
    /// The Image is added as is, so Print has a sprite and a colour to show for each button; a null
    /// click leaves the button without listeners, for callers that wire their own.
    /// </summary>
    static Button Tap(GameObject go, UnityAction click = null)
    {
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        if (click != null)
            button.onClick.AddListener(click);
        return button;
    }

    static Button Tap(string name, UnityAction click, GameObject parent = null) => Tap(Make(name, parent), click);

    /// <summary>
    /// Named because Sprite.Create leaves the name empty, and Print shows sprite names.
    /// </summary>
    static Sprite Placeholder(string name)
    {
        var sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.DXT1, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static void Launch()
    {
        Make("GoogleServices").AddComponent<GoogleServicesController>();
        var adImage = Make("AdImage");
        adImage.tag = "AD";
        var reader = Make("ReadFromTxt").AddComponent<ReadFromTxt>();
        // AdContent's default ends in a slash, so appending a file name gives a path inside the
        // ad-content folder.
        reader.URL = AdContent + "interstitial.txt";
        reader.URLAD = AdContent + "bundle.txt";
        reader.URLImage = AdContent + "image.png";
        reader.imageToDisplay = adImage.AddComponent<Image>();
        Make("AdCont").AddComponent<AdCont>();
        Make("Purchaser").AddComponent<Purchaser>();
    }

    static void Menu()
    {
        // LoadScene only records the index; the load happens at the end of the current frame.
        Tap("ColourGame", () => SceneManager.LoadScene(2));
        Tap("OddOneOut", () => SceneManager.LoadScene(3));
        for (int level = 1; level <= 3; level++)
        {
            var button = Tap("Leaderboard" + level, null);
            var opener = button.gameObject.AddComponent<LeaderboardsOpener>();
            // A copy for each iteration: without it the lambdas would share the loop variable, and
            // every listener would open board 4, its value after the loop.
            int n = level;
            button.onClick.AddListener(() => opener.OpenLeaderboards(n));
        }
        var offer = Make("NoAds").AddComponent<NoAdsMenu>();
        Tap(offer.gameObject, offer.BuyNoAds);
        var rate = Make("RateUs").AddComponent<RateUs>();
        // Both answers are children of the RateUs object, so they are hidden whenever it is
        // inactive.
        Tap("YesRate", rate.YesRate, rate.gameObject);
        Tap("NoRate", rate.NoRate, rate.gameObject);
    }

    static void ColourGame()
    {
        var level = Make("LevelController").AddComponent<LevelController>();
        level.CurrentColorText = Label("Word");
        level.YesButton = Tap("YES", level.YES);
        level.NoButton = Tap("NO", level.NO);
        Common(level, level.CloseTutorial, level.Restart, level.ToMenu);
    }

    static void OddOneOut()
    {
        var level = Make("LevelController").AddComponent<LevelControllerOddOneOut>();
        level.Buttons = new List<Button>();
        for (int i = 0; i < 24; i++)
        {
            level.Buttons.Add(Tap("Button" + i, null));
            // Inactive from the start, so Print and the tap command skip all 24 until something
            // activates them.
            level.Buttons[i].gameObject.SetActive(false);
        }
        level.Shapes = new[] { "Circle", "Square", "Triangle", "Star" }.Select(Placeholder).ToList();
        level.Colours = new List<Color> { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(1, 0, 1) };
        Common(level, level.CloseTutorial, level.Restart, level.ToMenu);
    }

    /// <summary>
    /// What both games hold under the same field names: the texts, the sounds, the floating-label
    /// prefab, the tutorial and the end-of-game popup with its graph. Set by name, as the engine does.
    /// </summary>
    static void Common(MonoBehaviour level, UnityAction closeTutorial, UnityAction restart, UnityAction toMenu)
    {
        // GetField finds only public fields: a name the controller lacks gives null and throws
        // here, and a value of the wrong type throws when it is set.
        void Wire(string field, object value) => level.GetType().GetField(field).SetValue(level, value);

        Wire("HighscoreT", Label("Highscore"));
        Wire("ScoreT", Label("Score"));
        var time = Label("Time");
        time.gameObject.AddComponent<SlowFlash>();
        Wire("TimeT", time);
        // Two sources on one object: GetComponent would find only the first, so each one is wired
        // directly.
        Wire("CorrectS", level.gameObject.AddComponent<AudioSource>());
        Wire("WrongS", level.gameObject.AddComponent<AudioSource>());

        // A template outside Engine.Objects gets no frames, and its scripts get no Awake; clones
        // made from it do.
        var label = Engine.Prefab("plusminusone");
        label.AddComponent<Text>();
        label.AddComponent<TextGoThrougher>();
        Wire("plusminusone", label);

        var tutorial = Tap("Tutorial", closeTutorial);
        Wire("TutorialButton", tutorial);
        Wire("tutorialtext", Label("TutorialText", tutorial.gameObject));
        Wire("continuetext", Label("Continue", tutorial.gameObject));

        var popup = Make("PopUp");
        Wire("PopUpPanel", popup);
        Wire("PopUpPanelText", Label("PopUpScore", popup).gameObject);
        Wire("PopUpPanelHS", Label("PopUpHighscore", popup).gameObject);
        Wire("BetterThan", Label("BetterThan", popup));
        Wire("Accuracy", Label("Accuracy", popup));
        var graph = Make("Graph", popup).AddComponent<GraphFiller>();
        graph.LinePrefab = Engine.Prefab("Line");
        graph.LinePrefab.AddComponent<UILineRenderer>();
        graph.TextToSet = Label("GraphPercent", graph.gameObject).gameObject;
        Wire("TheGraph", graph.gameObject);
        Tap("Restart", restart, popup);
        Tap("ToMenu", toMenu, popup);
        // Deactivated only after its children exist. While it is hidden, none of them is active in
        // the hierarchy, so their scripts wait for Awake and Print leaves them out.
        popup.SetActive(false);
    }
}
