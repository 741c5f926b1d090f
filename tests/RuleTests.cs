/*
 * Rule checks that load a game scene through Boot.Scene and then call the level controllers'
 * methods directly, mostly by reflection, because Level returns either controller as a
 * MonoBehaviour. They cover the better-than brackets, the saved average, how colour rounds are
 * picked, language texts, odd-one-out board size, leaderboard sign-in and graph line size.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    /// <summary>The controller of the colour game (scene 2) or of odd one out (scene 3).</summary>
    static MonoBehaviour Level(int scene) => scene == 2 ? Boot.Scene<LevelController>(2) : Boot.Scene<LevelControllerOddOneOut>(3);

    /// <summary>
    /// Maximum scores are 65 for the colour game and 35 for odd one out. A score above the maximum
    /// must cap at "100%", as 66 and 36 show.
    /// </summary>
    [Theory]
    [InlineData(2, 3, "Better than 13.8%")]
    [InlineData(2, 10, "Better than 37.2%")]
    [InlineData(2, 20, "Better than 55.8%")]
    [InlineData(2, 40, "Better than 84.2%")]
    [InlineData(2, 60, "Better than 97.1%")]
    [InlineData(2, 66, "Better than 100%")]
    [InlineData(3, 3, "Better than 25.7%")]
    [InlineData(3, 5, "Better than 35.7%")]
    [InlineData(3, 10, "Better than 53.6%")]
    [InlineData(3, 20, "Better than 80.7%")]
    [InlineData(3, 30, "Better than 96.3%")]
    [InlineData(3, 36, "Better than 100%")]
    public void GetStatsBracketsAndCapForBothGames(int scene, int score, string expected)
    {
        var level = Level(scene);
        level.GetType().GetMethod("GetStats").Invoke(level, new object[] { score, scene == 2 ? 65f : 35f });
        Assert.Equal(expected, ((Text)level.GetType().GetField("BetterThan").GetValue(level)).text);
    }

    /// <summary>
    /// Runs every score from 0 to max + 1, so the cap step is included in the order check.
    /// </summary>
    [Theory]
    [InlineData(2, 65)]
    [InlineData(3, 35)]
    public void AHigherScoreNeverShowsALowerBetterThan(int scene, int max)
    {
        var level = Level(scene);
        var better = Enumerable.Range(0, max + 2).Select(score =>
        {
            level.GetType().GetMethod("GetStats").Invoke(level, new object[] { score, (float)max });
            // "Better than 13.8%" splits into three words, and the third without "%" parses to
            // 13.8.
            return float.Parse(((Text)level.GetType().GetField("BetterThan").GetValue(level)).text.Split(' ')[2].TrimEnd('%'));
        }).ToList();
        Assert.All(Enumerable.Range(1, max + 1), score => Assert.True(better[score] >= better[score - 1], $"score {score}"));
    }

    /// <summary>
    /// Worked value: the first score 20 is stored as is, then (4 × 20 + 30) / 5 = 22.
    /// </summary>
    [Theory]
    [InlineData(2, "Avg0")]
    [InlineData(3, "Avg2")]
    public void UpdateAvgsTakesTheFirstScoreThenWeighsTheOldAverageFourToOne(int scene, string key)
    {
        var level = Level(scene);
        void Update(int score) => level.GetType().GetMethod("UpdateAvgs").Invoke(level, new object[] { score });
        Update(20);
        Assert.Equal(20, PlayerPrefs.GetFloat(key));
        Update(30);
        Assert.Equal(22, PlayerPrefs.GetFloat(key));
    }

    /// <summary>
    /// Over 300 rounds, thesame == 1 exactly when the word index a differs from the ink index b.
    /// </summary>
    [Fact]
    public void NewColourNeverRepeatsTheLastPairAndYesIsRightOnlyWhenTheInkIsTheWordsColour()
    {
        var level = Boot.Scene<LevelController>(2);
        var ink = new Dictionary<string, Color>();
        var differing = new List<(string word, Color colour)>();
        for (int i = 0; i < 300; i++)
        {
            (int a, int b, string word, Color colour) = (level.a, level.b, level.CurrentColorText.text, level.CurrentColorText.color);
            Assert.Equal(level.thesame == 1, a != b);
            if (level.thesame == 1)
                differing.Add((word, colour));
            else if (!ink.TryAdd(word, colour))
                Assert.Equal(ink[word], colour);
            Boot.Answer(level, true);
            // A new round must never repeat the previous (a, b) pair.
            Assert.False(level.a == a && level.b == b);
        }
        // Every mismatched round must show ink that differs from the word's own colour.
        Assert.All(differing, d => Assert.NotEqual(ink[d.word], d.colour));
    }

    [Theory]
    [InlineData(0, "Red", "word = colour ?", "Better than 4.6%")]
    [InlineData(1, "красный", "слово = цвет ?", "Лучше чем 4.6%")]
    [InlineData(2, "Rot", "Wort = Farbe ?", "Besser als 4.6%")]
    [InlineData(3, "Rojo", "palabra = color ?", "Mejor que 4.6%")]
    [InlineData(4, "Rouge", "mot = couleur ?", "Meilleur que 4.6%")]
    [InlineData(5, "წითელი", "სიტყვა = ფერი ?", "უკეთესი ვიდრე 4.6%")]
    public void ColourNamesTutorialAndResultTextsFollowTheLanguage(int language, string red, string tutorial, string better)
    {
        // The language is saved before the scene loads, so the tutorial and result texts are set
        // in that language.
        var level = Boot.Scene<LevelController>(2, () => PlayerPrefs.SetInt("Language", language));
        Assert.Equal(tutorial, level.tutorialtext.text);
        level.GetStats(1, 65);
        Assert.Equal(better, level.BetterThan.text);
        var words = new HashSet<string>();
        for (int i = 0; i < 150; i++, Boot.Answer(level, true))
            words.Add(level.CurrentColorText.text);
        // 150 rounds must show nine distinct colour words, including the language's word for red.
        Assert.Equal(9, words.Count);
        Assert.Contains(red, words);
    }

    /// <summary>
    /// Sets the score, taps the odd button once and checks the rebuilt board. For example, a score
    /// of 8 gives 7 alike buttons plus the odd one, in 3 groups.
    /// </summary>
    [Theory]
    [InlineData(0, 5, 2)]
    [InlineData(8, 7, 3)]
    [InlineData(12, 8, 4)]
    [InlineData(100, 23, 4)]
    public void OddOneOutBoardSizeAndGroupsFollowTheScore(int score, int alike, int groups)
    {
        var level = Boot.Scene<LevelControllerOddOneOut>(3);
        level.Score = score;
        Commands.Run("tap " + Boot.Board(odd: true));
        Assert.Equal(alike + 1, level.Buttons.Count(b => b.gameObject.activeSelf));
        Assert.Equal(alike, level.WrongButtons.Distinct().Count());
        var looks = level.WrongButtons.Select(i => level.Buttons[i].GetComponent<Image>()).Select(i => (i.sprite, i.color)).ToList();
        var odd = Boot.Named(Boot.Board(odd: true)).GetComponent<Image>();
        Assert.DoesNotContain((odd.sprite, odd.color), looks);
        for (int g = 0; g < groups; g++)
        {
            // Groups take alike / groups buttons each, and the last takes the rest. For 7 alike in
            // 3 groups that is 0–2, 2–4 and 4–7.
            int from = g * (alike / groups), to = g == groups - 1 ? alike : (g + 1) * (alike / groups);
            Assert.Single(looks.GetRange(from, to - from).Distinct());
        }
    }

    /// <summary>
    /// After a sign-out, by 3.1 s the button is no longer interactable, and a tap prints no
    /// leaderboard.
    /// </summary>
    [Fact]
    public void LeaderboardButtonIsOffWhileNotSignedIn()
    {
        Boot.Start();
        Commands.Run("wait 3");
        GoogleServicesController.instance.IsLoggedIn = false;
        Commands.Run("wait 3.1");
        Assert.False(Boot.Named("Leaderboard1").GetComponent<Button>().interactable);
        Commands.Run("tap Leaderboard1");
        Assert.DoesNotContain("Leaderboard LEADERBOARD", Boot.Output.ToString());
    }

    /// <summary>
    /// Screen size is changed after the scene loads, and one frame runs with the popup active so
    /// the graph line exists. A square screen gives 100 × 100.
    /// </summary>
    [Theory]
    [InlineData(1080, 1920, 692f, 305.7f)]
    [InlineData(1536, 2048, 796f, 265.5f)]
    [InlineData(1600, 2000, 821f, 257.5f)]
    [InlineData(1000, 1000, 100f, 100f)]
    public void GraphLineSizeFollowsTheScreenRatio(int width, int height, float lineWidth, float lineHeight)
    {
        var level = Boot.Scene<LevelController>(2);
        Screen.width = width;
        Screen.height = height;
        level.GetStats(10, 65);
        level.PopUpPanel.SetActive(true);
        Engine.Frame();
        var line = Engine.Objects.First(o => o.name == "Line(Clone)").GetComponent<RectTransform>();
        Assert.Equal(lineWidth, line.sizeDelta.x);
        Assert.Equal(lineHeight, line.sizeDelta.y);
    }
}
