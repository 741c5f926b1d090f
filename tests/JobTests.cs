/*
 * End-to-end checks drive the whole game through Boot and typed commands (wait, tap, key), then
 * assert on the active scene, UI text, saved PlayerPrefs and the captured console output. Each
 * test begins with Boot.Start, which gives fresh PlayerPrefs, a 1080 x 1920 screen and an unpaid
 * store answer. Most tests then wait three seconds to reach the menu before playing. All tests
 * share static engine state, which is why the assembly turns off parallel test runs.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EasyMobile;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests
{
    /// <summary>
    /// Build index of the active scene. The assertions use 0 for launch, 1 for the menu and 2 for
    /// the colour game.
    /// </summary>
    static int Scene => SceneManager.GetActiveScene().buildIndex;
    /// <summary>
    /// Everything written to the console since the last Boot.Start, which replaced the console
    /// writer.
    /// </summary>
    static string Output => Boot.Output.ToString();

    /// <summary>
    /// The scene must still be 0 at 2.9 s and must be 1 by 3.0 s. The four launch singletons must
    /// still be live objects after that scene change.
    /// </summary>
    [Fact]
    public void LaunchSignsInAndOpensTheMenuAfterThreeSecondsKeepingTheLaunchObjects()
    {
        Boot.Start();
        Assert.Equal(0, Scene);
        Assert.True(GoogleServicesController.instance.IsLoggedIn);
        Commands.Run("wait 2.9");
        Assert.Equal(0, Scene);
        Commands.Run("wait 0.1");
        Assert.Equal(1, Scene);
        foreach (MonoBehaviour kept in new MonoBehaviour[] { GoogleServicesController.instance, ReadFromTxt.instance, AdCont.instance, Purchaser.Instance })
            Assert.Contains(kept.gameObject, Engine.Objects);
    }

    /// <summary>
    /// Two right colour answers give score 2, and one right odd-one-out tap gives score 1. The
    /// menu's leaderboard buttons 1 and 3 must then print those scores per level. Index 4 is called
    /// directly and is expected to print the reminder text rather than a score.
    /// </summary>
    [Fact]
    public void LeaderboardButtonsShowTheScoresTheGamesReported()
    {
        Boot.Start();
        Commands.Run("wait 3");
        Boot.PlayColour(true, true);
        Commands.Run("tap ToMenu");
        Commands.Run("tap OddOneOut");
        Commands.Run("tap " + Boot.Board(odd: true));
        Commands.Run("wait 31");
        Commands.Run("key Escape");
        Assert.True(Boot.Named("Leaderboard1").GetComponent<UnityEngine.UI.Button>().interactable);
        Commands.Run("tap Leaderboard1");
        Commands.Run("tap Leaderboard3");
        Boot.Named("Leaderboard2").GetComponent<LeaderboardsOpener>().OpenLeaderboards(4);
        Assert.Contains("Leaderboard LEADERBOARD_ID_LEVEL_1: 2\n", Output);
        Assert.Contains("Leaderboard LEADERBOARD_ID_LEVEL_3: 1\n", Output);
        Assert.Contains("ADD NUMBER TO THE BUTTON", Output);
    }

    /// <summary>
    /// Plays the colour game with two right answers and one wrong one, then checks the score,
    /// timer, feedback labels, popup, saved stats and restart key.
    /// </summary>
    [Fact]
    public void ColourGameScoresAnswersCountsDownAndEndsWithThePopup()
    {
        Boot.Start();
        Commands.Run("wait 3");
        Commands.Run("tap ColourGame");
        var level = Boot.Find<LevelController>();
        // One second in, the clock still reads 30.00, so no time has been taken off while the
        // tutorial prompt shows.
        Assert.Equal("word = colour ?", level.tutorialtext.text);
        Commands.Run("wait 1");
        Assert.Equal("30.00", level.TimeT.text);
        Boot.Answer(level, true);
        Boot.Answer(level, true);
        Boot.Answer(level, false);
        Assert.Equal("2", level.ScoreT.text);
        // Worked value: 30 + 2 × 0.20 for the right answers − 2.00 for the wrong one = 28.4, minus
        // three Engine.Step. The assertion ties one step to each answer tap.
        Assert.Equal(30 + 0.4f - 2 - 3 * Engine.Step, level.LimitTime, 3);
        var labels = Engine.Objects.Where(o => o.name == "plusminusone(Clone)").Select(o => o.GetComponent<UnityEngine.UI.Text>().text);
        // Each right answer leaves "+1", "+0.20" and "✓" labels, and a wrong one leaves "x" and
        // "-2.00", in the order the answers were given.
        Assert.Equal(new[] { "+1", "+0.20", "✓", "+1", "+0.20", "✓", "x", "-2.00" }, labels);

        // After 24 more seconds little time remains, so SlowFlash is blinking, and the clock's
        // enabled flag must flip within 0.6 s.
        Commands.Run("wait 24");
        Assert.True(level.TimeT.GetComponent<SlowFlash>().ShouldBlink);
        bool shown = level.TimeT.enabled;
        Commands.Run("wait 0.6");
        Assert.NotEqual(shown, level.TimeT.enabled);

        // Five more seconds ends the game. Accuracy is 2 of 3 = 66.7%, the old highscore was 0,
        // and the first average equals the score.
        Commands.Run("wait 5");
        Assert.True(level.PopUpPanel.activeSelf);
        Assert.Equal("2", level.PopUpPanelText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("0", level.PopUpPanelHS.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("2", level.HighscoreT.text);
        Assert.Equal("Better than 9.2%", level.BetterThan.text);
        Assert.Equal("Accuracy: 66.7%", level.Accuracy.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Highscore0"));
        Assert.Equal(2, PlayerPrefs.GetFloat("Avg0"));

        // R reloads scene 2 with the score reset to 0 but the saved highscore kept. Escape returns
        // to the menu.
        Commands.Run("key R");
        Assert.Equal(2, Scene);
        Assert.Equal("0", Boot.Find<LevelController>().ScoreT.text);
        Assert.Equal("2", Boot.Find<LevelController>().HighscoreT.text);
        Commands.Run("key Escape");
        Assert.Equal(1, Scene);
    }

    /// <summary>
    /// Five right taps grow the board from 6 to 7 buttons. A wrong tap leaves the score unchanged.
    /// </summary>
    [Fact]
    public void OddOneOutBoardGrowsWithTheScoreAndEndsWithThePopup()
    {
        Boot.Start();
        Commands.Run("wait 3");
        Commands.Run("tap OddOneOut");
        var level = Boot.Find<LevelControllerOddOneOut>();
        Assert.Equal(6, Engine.Objects.Count(o => o.activeInHierarchy && o.name.StartsWith("Button")));
        for (int i = 0; i < 5; i++)
            Commands.Run("tap " + Boot.Board(odd: true));
        Assert.Equal("5", level.ScoreT.text);
        Assert.Equal(7, Engine.Objects.Count(o => o.activeInHierarchy && o.name.StartsWith("Button")));
        Commands.Run("tap " + Boot.Board(odd: false));
        Assert.Equal("5", level.ScoreT.text);
        // Worked value: 30 + 5 × 0.20 − 2 = 29, minus six Engine.Step, one per tap as the
        // assertion encodes.
        Assert.Equal(30 + 1f - 2 - 6 * Engine.Step, level.LimitTime, 3);

        Commands.Run("wait 30");
        Assert.True(level.PopUpPanel.activeSelf);
        Assert.Equal("5", level.PopUpPanelText.GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Better than 35.7%", level.BetterThan.text);
        // Accuracy is 5 right of 6 taps = 83.3%.
        Assert.Equal("Accuracy: 83.3%", level.Accuracy.text);
        Assert.Equal(5, PlayerPrefs.GetInt("Highscore2"));
        Assert.Equal(5, PlayerPrefs.GetFloat("Avg2"));
        Commands.Run("tap ToMenu");
        Assert.Equal(1, Scene);
    }

    /// <summary>
    /// A score of 1 gives 4.6%. After that the graph adds no more lines, and its label rounds the
    /// value to "5%".
    /// </summary>
    [Fact]
    public void ResultGraphFillsToTheBetterThanValueAndStopsAndKFillsTo99()
    {
        Boot.Start();
        Commands.Run("wait 3");
        var level = Boot.PlayColour(true);
        Assert.Equal("Better than 4.6%", level.BetterThan.text);
        int lines = Engine.Objects.Count(o => o.name == "Line(Clone)");
        Commands.Run("wait 1");
        Assert.Equal(lines, Engine.Objects.Count(o => o.name == "Line(Clone)"));
        Assert.Equal("5%", Boot.Named("GraphPercent").GetComponent<UnityEngine.UI.Text>().text);

        Commands.Run("key R");
        Commands.Run("tap Tutorial");
        level = Boot.Find<LevelController>();
        Boot.Answer(level, false);
        // Polls in 0.02 s steps, so K is pressed as soon as the popup opens.
        while (!level.PopUpPanel.activeSelf)
            Commands.Run("wait 0.02");
        // With K pressed, five seconds later the graph label reads "100%".
        Commands.Run("key K");
        Commands.Run("wait 5");
        Assert.Equal("100%", Boot.Named("GraphPercent").GetComponent<UnityEngine.UI.Text>().text);
    }

    /// <summary>
    /// An unpaid answer is logged, leaves NoAds at 0 and still hides the offer. A paid answer
    /// stores 1, and the offer stays hidden after the menu is rebuilt.
    /// </summary>
    [Fact]
    public void NoAdsOfferAsksTheStoreAndOnlyAPaidAnswerTurnsAdsOff()
    {
        Boot.Start();
        Commands.Run("wait 3");
        Commands.Run("tap NoAds");
        Assert.Contains("Store: NoAds unpaid", Output);
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Null(Boot.Named("NoAds"));
        Commands.Run("tap ColourGame");
        Commands.Run("key Escape");
        InAppPurchasing.PurchaseAnswer = true;
        Commands.Run("tap NoAds");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Commands.Run("tap ColourGame");
        Commands.Run("key Escape");
        Assert.Null(Boot.Named("NoAds"));
    }

    /// <summary>
    /// NoRate closes the popup without saving Rated. YesRate closes it, saves Rated = 1 and opens
    /// the store page.
    /// </summary>
    [Fact]
    public void RateUsYesOpensTheStorePageAndSavesRatedAndNoJustCloses()
    {
        Boot.Start();
        Commands.Run("wait 3");
        Commands.Run("tap NoRate");
        Assert.Null(Boot.Named("RateUs"));
        Assert.False(PlayerPrefs.HasKey("Rated"));
        Commands.Run("tap ColourGame");
        Commands.Run("key Escape");
        Commands.Run("tap YesRate");
        Assert.Null(Boot.Named("RateUs"));
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.Ralmetia.Brainify", Output);
    }

    /// <summary>
    /// Boot.Start(folder) points ad content at a temp folder. It starts with an empty
    /// interstitial.txt, no bundle.txt and a copy of the shipped image.
    /// </summary>
    [Fact]
    public void AdContentIsFetchedAndRetriedAndTheImageShown()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(folder, "interstitial.txt"), "");
        File.WriteAllBytes(Path.Combine(folder, "image.png"), File.ReadAllBytes(Path.Combine(System.AppContext.BaseDirectory, "ad-content", "image.png")));
        Boot.Start(folder);
        Commands.Run("wait 0.1");
        Assert.Equal("", ReadFromTxt.instance._Interstitial);
        Assert.Equal("", ReadFromTxt.instance._BundleIDForAd);
        // The empty file and the missing bundle file both give "". The copied image loads as a
        // texture 4 pixels wide.
        Assert.Equal(4, ReadFromTxt.instance.imageToDisplay.sprite.texture.width);
        // New file contents show up within the next 0.1 s, so the content is fetched again after
        // launch.
        File.WriteAllText(Path.Combine(folder, "interstitial.txt"), "unit-7");
        File.WriteAllText(Path.Combine(folder, "bundle.txt"), "bundle-9");
        Commands.Run("wait 0.1");
        Assert.Equal("unit-7", ReadFromTxt.instance._Interstitial);
        Assert.Equal("bundle-9", ReadFromTxt.instance._BundleIDForAd);
    }

    /// <summary>
    /// Over three games, no interstitial may show before the third game ends, and exactly one shows
    /// in all. The unit id comes from the shipped ad content.
    /// </summary>
    [Fact]
    public void InterstitialsLoadWithTheFetchedIdShowEveryThirdGameAndNeverWithNoAds()
    {
        Boot.Start();
        Commands.Run("wait 3");
        for (int game = 1; game <= 3; game++)
        {
            Assert.DoesNotContain("Interstitial shown", Output);
            Boot.PlayColour(false);
            Commands.Run("tap ToMenu");
        }
        Assert.Contains("Interstitial loaded: interstitial-unit-0001", Output);
        Assert.Single(Regex.Matches(Output, "Interstitial shown"));

        // With NoAds set before the menu opens, nothing about interstitials is logged, not even a
        // load.
        Boot.Start();
        PlayerPrefs.SetInt("NoAds", 1);
        Commands.Run("wait 3");
        for (int game = 1; game <= 3; game++)
        {
            Boot.PlayColour(false);
            Commands.Run("tap ToMenu");
        }
        Assert.DoesNotContain("Interstitial", Output);
    }
}
