/*
 * Runs one timed round of a game where a colour word is shown in an ink colour and the player taps
 * yes if the word names that ink and no otherwise. Start reads the stored language, builds
 * parallel lists of nine names and nine colours and draws the first pair. The YES and NO handlers
 * start the clock on the first answer, score it and draw the next pair. LateUpdate counts the
 * clock down and, once it passes zero, shows the results panel a single time, saves the best score
 * and reports it to the leaderboard. GetStats turns the final score into a percentile and an
 * accuracy line, and UpdateAvgs keeps a weighted running average in PlayerPrefs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.SceneManagement;


public class LevelController : MonoBehaviour
{
    
    /// <summary>
    /// Nine names in the stored language; the name at index i must describe the colour at index i
    /// of Colours.
    /// </summary>
    List<string> ColourNames;
    List<Color> Colours;
    /// <summary>
    /// Stored language index, 0 to 5 in the branches below; it picks the tutorial text, the name
    /// list and the result labels.
    /// </summary>
    int Language;

   public Text CurrentColorText;

   public Text HighscoreT;

    public Button YesButton;
    public Button NoButton;

    public Text ScoreT;

    /// <summary>
    /// Seconds left in the round; Start overrides this value with 30, each right answer adds 0.2
    /// and each wrong one takes 2 off.
    /// </summary>
    public float LimitTime=15;
    public Text TimeT;

    public GameObject mainPanel;
    /// <summary>
    /// Indices drawn by GetNewColor: a picks the word from ColourNames and b picks the ink from
    /// Colours.
    /// </summary>
    public int a, b;
    /// <summary>
    /// 1 means the word and ink were drawn to differ and 0 that they match; YES is right only for
    /// 0.
    /// </summary>
    public int thesame;
    public int Score;
    /// <summary>
    /// Last answered (a, b) pair, stored as floats, which GetNewColor avoids repeating; it starts
    /// at (-1, -1), so the first draw is never rejected.
    /// </summary>
    public Vector2 TempCombo;

    public GameObject plusminusone;

    bool GameStarted;

    public GameObject StartButton;

    public GameObject PopUpPanel;
    public GameObject PopUpPanelHS;
    public GameObject PopUpPanelText;
    /// <summary>
    /// Limits the results panel, the stats and the average update to the first frame after time
    /// runs out.
    /// </summary>
    bool PopOnce;

    public AudioSource CorrectS;
    public AudioSource WrongS;

    public Text BetterThan;
    public Text Accuracy;
    /// <summary>
    /// Right and wrong answer counts, used for the accuracy shown in GetStats.
    /// </summary>
    int ACorrects;
    int AWrongs;

    public Button TutorialButton;
    public Text tutorialtext;
    public Text continuetext;

    public GameObject TheGraph;

    /// <summary>
    /// Start calls this by name through Invoke, so renaming it silently stops the ad request.
    /// </summary>
    public void ReqAd()
    {
        AdCont.instance.RequestInterstitial();
    }
    void Start()
    {
        Invoke("ReqAd", 2f);
        TutorialButton.gameObject.SetActive(true);
        ACorrects = 0;
        AWrongs = 0;
        LimitTime = 30;
        Language = PlayerPrefs.GetInt("Language");

            if (Language == 0) //eng
            {
                tutorialtext.text = "word = colour ?";
                continuetext.text = "Continue";
            }
            else
            if (Language == 1)//russian
            {
                tutorialtext.text = "слово = цвет ?";
                continuetext.text = "Продолжить";
            }
            else
            if (Language == 2)//german
            {
                tutorialtext.text = "Wort = Farbe ?";
                continuetext.text = "Fortsetzen";
            }
            else
            if (Language == 3)//spanish
            {
                tutorialtext.text = "palabra = color ?";
                continuetext.text = "Continuar";
            }
            else
            if (Language == 4)//french
            {
                tutorialtext.text = "mot = couleur ?";
                continuetext.text = "Continuer";
            }
            else
            if (Language == 5)//georgian
            {
                tutorialtext.text = "სიტყვა = ფერი ?";
                continuetext.text = "გაგრძელება";
            }


        PopOnce = true;
        // Seeds the best score so that on a first run the label and the later comparison read 0.
        if (!PlayerPrefs.HasKey("Highscore0"))
        {
            PlayerPrefs.SetInt("Highscore0", 0);
        }
        HighscoreT.text = "" + PlayerPrefs.GetInt("Highscore0");
        // Shows the starting time with two decimals: 30 gives "30" + ".00" = "30.00". Later frames
        // drop the suffix.
        TimeT.text = "" + Mathf.RoundToInt(LimitTime * 100) / 100f+".00";
        GameStarted = false;
        Score =  0;
        ScoreT.text = ""+Score;
        TempCombo = new Vector2(-1, -1);
        ColourNames = new List<string>();
        Colours = new List<Color>();
        // Name lists are numbered 1 to 6, so the stored 0-based language is shifted by one; both
        // lists must be filled before the first draw indexes them.
        fillStrings(PlayerPrefs.GetInt("Language") + 1);
        fillColors();
        GetNewColor();
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (Input.GetKey(KeyCode.Escape))
        {
            // Escape loads scene index 1, the same scene that ToMenu loads.
            SceneManager.LoadScene(1);
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            Restart();
        }
        if (GameStarted)
        {
            LimitTime -= Time.deltaTime;
            // Rounds to hundredths, so 12.3456 becomes 1235 / 100 = 12.35; trailing zeros are not
            // padded.
            TimeT.text = "" + Mathf.RoundToInt(LimitTime * 100) / 100f;

            if (LimitTime < 5)
            {
                // Makes the timer blink through its SlowFlash component for the last five seconds.
                TimeT.gameObject.GetComponent<SlowFlash>().ShouldBlink = true;
            }


            // GameStarted stays true, so this block runs on every frame after time runs out; only
            // the part under PopOnce is limited to once.
            if (LimitTime < 0)
            {
                CurrentColorText.text = "";
                if (PopOnce)
                {
                    Debug.Log("THE FUCK IS THIS");
                    AdCont.instance.counter();
                    PopUpPanel.SetActive(true);
                    PopUpPanelText.GetComponent<Text>().text = "" + Score;
                    // The best score is read here, before the new one is saved below, so the panel
                    // shows the previous best.
                    PopUpPanelHS.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Highscore0");
                    PopOnce = false;
                    GetStats(Score, 65);
                    UpdateAvgs(Score);

                }
                TimeT.text = "0";
                YesButton.gameObject.SetActive(false);
                NoButton.gameObject.SetActive(false);
                // Stores the score as the new best only when it beats the saved one.
                if (Score > PlayerPrefs.GetInt("Highscore0"))
                {
                    PlayerPrefs.SetInt("Highscore0", Score);
                }
                Social.ReportScore(Score, "LEADERBOARD_ID_LEVEL_1", (bool success) => { });
                HighscoreT.text = "" + PlayerPrefs.GetInt("Highscore0");

            }
        }
    }

    void GetNewColor()
    {
        // Random.Range with ints excludes the upper bound, so thesame is 0 or 1 and the indices
        // run from 0 to 8.
        thesame = Random.Range(0, 2);
        a = b = -1;
        if (thesame == 1)
        {
            // Redraws until word and ink differ; with nine values, each try succeeds 8 times in 9.
            while(a==b)
            {
            a = Random.Range(0, 9);
            b = Random.Range(0, 9);
            }
        }
        else
        {
            a = b = Random.Range(0, 9);
        }
        // Rejects a pair equal to the one just answered and draws again; the recursive call
        // overwrites a, b and thesame, so the lines below use the new pair.
        if (a == TempCombo.x && b == TempCombo.y)
        {
            GetNewColor();
        }
        CurrentColorText.text = "" + ColourNames[a];
        CurrentColorText.color = Colours[b];
    }

    /// <summary>
    /// Lang must be 1 to 6; any other value adds nothing, which leaves the list empty when
    /// GetNewColor indexes it.
    /// </summary>
    void fillStrings(int Lang)
    {
        if(Lang==1)
        {
            ColourNames.Add("White");
            ColourNames.Add("Red");
            ColourNames.Add("Green");
            ColourNames.Add("Blue");
            ColourNames.Add("Black");
            ColourNames.Add("Grey");
            ColourNames.Add("Yellow");
            ColourNames.Add("Purple");
            ColourNames.Add("Orange");
        }
        if(Lang==2)
        {
            ColourNames.Add("белый");
            ColourNames.Add("красный");
            ColourNames.Add("зеленый");
            ColourNames.Add("синий");
            ColourNames.Add("черный");
            ColourNames.Add("серый");
            ColourNames.Add("желтый");
            ColourNames.Add("фиолетовый");
            ColourNames.Add("оранжевый");
        }
        if (Lang == 3)
        {
            ColourNames.Add("Weiß");
            ColourNames.Add("Rot");
            ColourNames.Add("Grün");
            ColourNames.Add("Blau");
            ColourNames.Add("Schwarz");
            ColourNames.Add("Grau");
            ColourNames.Add("Gelb");
            ColourNames.Add("Lila");
            ColourNames.Add("Orange");
        }

        if (Lang == 4)
        {
            ColourNames.Add("Blanco");
            ColourNames.Add("Rojo");
            ColourNames.Add("Verde");
            ColourNames.Add("Azul");
            ColourNames.Add("Negro");
            ColourNames.Add("Gris");
            ColourNames.Add("Amarillo");
            ColourNames.Add("Púrpura");
            ColourNames.Add("Naranja");
        }
        if (Lang == 5)
        {
            ColourNames.Add("Blanc");
            ColourNames.Add("Rouge");
            ColourNames.Add("Vert");
            ColourNames.Add("Bleu");
            ColourNames.Add("Noir");
            ColourNames.Add("Gris");
            ColourNames.Add("Jaune");
            ColourNames.Add("Violet");
            ColourNames.Add("Orange");
        }
        if (Lang == 6)
        {
            ColourNames.Add("თეთრი");
            ColourNames.Add("წითელი");
            ColourNames.Add("მწვანე");
            ColourNames.Add("ლურჯი");
            ColourNames.Add("შავი");
            ColourNames.Add("ნაცრისფერი");
            ColourNames.Add("ყვითელი");
            ColourNames.Add("იასამნისფერი");
            ColourNames.Add("სტაფილოსფერი");
        }
    }


    /// <summary>
    /// Ink colours in the same order as every name list, with nine entries to match the 0 to 8 draw
    /// range.
    /// </summary>
    void fillColors()
    {
        Colours.Add(new Color(1, 1, 1));
        Colours.Add(new Color(1, 0, 0));
        Colours.Add(new Color(0, 1, 0));
        Colours.Add(new Color(0, 0, 1));
        Colours.Add(new Color(0, 0, 0));
        Colours.Add(new Color(0.55f, 0.55f, 0.55f));
        Colours.Add(new Color(1, 1, 0));
        Colours.Add(new Color(1, 0, 1));
        Colours.Add(new Color(1, 0.5f, 0));
    }

    public void Restart()
    {
        // Reloading the active scene resets all state, because Start runs again.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void ToMenu()
    {
        SceneManager.LoadScene(1);
    }

    void updateTempCombo()
    {
        // Records the pair being answered before Correct or Wrong draws the next one, so that draw
        // can avoid repeating it.
        TempCombo = new Vector2(a,b);
    }

    public void YES()
    {
        // The first answer also starts the clock, so no separate start tap is needed.
        if(!GameStarted)
        {
            GameStarted = true;
        }
        if (GameStarted)
        {
            updateTempCombo();
            if (thesame == 0)
            {
                Correct();
            }
            else
            {
                Wrong();
            }
        }
    }

    public void NO()
    {
        if (!GameStarted)
        {
            GameStarted = true;
        }
        if (GameStarted)
        {
            updateTempCombo();
            // NO is right exactly when the pair was drawn to differ.
            if (thesame != 0)
            {
                Correct();
            }
            else
            {
                Wrong();
            }
        }
    }

    public void Correct()
    {
        ACorrects++;
        CorrectS.Play();
        // Each right answer adds one point and 0.2 seconds.
        Score += 1;
        ScoreT.text = "" + Score;
        GetNewColor();

        // Three floating labels are spawned from the same prefab under this object, keeping their
        // world position, and each is placed by screen fraction. On a 1080 by 1920 screen, the
        // score label lands at x = 1.25 * 540 = 675 and y = 4.55 * 384 ≈ 1747.
        GameObject scoreLabel = Instantiate(plusminusone, transform, true);
        scoreLabel.GetComponent<Text>().text = "+1";
        scoreLabel.GetComponent<Text>().color = new Color(0, 1, 0);
        scoreLabel.transform.localScale 
            = new Vector3(scoreLabel.transform.localScale.x/3, scoreLabel.transform.localScale.y / 3, scoreLabel.transform.localScale.z/3);
        scoreLabel.GetComponent<RectTransform>().position 
            = new Vector3(1.25f * Screen.width / 2, 4.55f * (Screen.height / 5f), 0);
        scoreLabel.GetComponent<TextGoThrougher>().ScalingSpeed /= 2;
        LimitTime += 0.2f;

        GameObject timeLabel = Instantiate(plusminusone, transform, true);
        timeLabel.GetComponent<Text>().text = "+0.20";
        timeLabel.GetComponent<Text>().fontSize = 100;
        timeLabel.GetComponent<Text>().color = new Color(0, 1, 0);
        timeLabel.transform.localScale
            = new Vector3(timeLabel.transform.localScale.x / 3, timeLabel.transform.localScale.y / 3, timeLabel.transform.localScale.z / 3);
        timeLabel.GetComponent<RectTransform>().position
            = new Vector3(1.1f * Screen.width / 5, 4.55f * (Screen.height / 5f), 0);
        timeLabel.GetComponent<TextGoThrougher>().ScalingSpeed /= 2;

        GameObject markLabel = Instantiate(plusminusone, transform, true);
        markLabel.GetComponent<Text>().text = "✓";
        markLabel.GetComponent<Text>().color = new Color(0, 1, 0);
        markLabel.GetComponent<RectTransform>().position
            = new Vector3(0.95f * Screen.width / 2, 0.95f*(Screen.height / 5f), 0);
        markLabel.GetComponent<TextGoThrougher>().ScalingSpeed *= 2;

    }

    /// <summary>
    /// A wrong answer keeps the score, shows a red mark and a -2.00 label, draws a new pair and
    /// takes two seconds off.
    /// </summary>
    public void Wrong()
    {
        GameObject markLabel = Instantiate(plusminusone, transform, true);
        markLabel.GetComponent<Text>().text = "x";
        markLabel.GetComponent<Text>().color = new Color(1, 0, 0);
        markLabel.GetComponent<RectTransform>().position
            = new Vector3(0.95f * Screen.width / 2, 0.95f * (Screen.height / 5f), 0);
        markLabel.GetComponent<TextGoThrougher>().ScalingSpeed *= 2;
        AWrongs++;
        WrongS.Play();
        ScoreT.text = "" + Score;
        GetNewColor();

        GameObject timeLabel = Instantiate(plusminusone, transform, true);
        timeLabel.GetComponent<Text>().text = "-2.00";
        timeLabel.GetComponent<Text>().fontSize = 100;
        timeLabel.GetComponent<Text>().color = new Color(1, 0, 0);
        timeLabel.transform.localScale
            = new Vector3(timeLabel.transform.localScale.x / 5, timeLabel.transform.localScale.y / 5, timeLabel.transform.localScale.z / 5);
        timeLabel.GetComponent<RectTransform>().position
            = new Vector3(Screen.width / 5f, 4.55f * (Screen.height / 5f), 0);


        // This can push LimitTime below zero, which ends the round on the next LateUpdate.
        LimitTime -= 2;
    }

    /// <summary>
    /// Starts the clock without an answer, so both counters can still be 0 when the round ends.
    /// </summary>
    public void StartGame()
    {
        GameStarted = true;
        StartButton.SetActive(false);
    }

    /// <summary>
    /// Percentile estimate from piecewise brackets of Max (65 by default), rising within each
    /// bracket from the percent at its lower edge to the one at its upper edge. Example: Score 20
    /// falls in [16.25, 32.5) and gives 50 + 3.75/16.25*25 ≈ 55.8%.
    /// </summary>
    public void GetStats(int Score, float Max) //65
    {
        // With Max 65, the bracket edges are 6.5, 16.25, 32.5 and 48.75, worth 30, 50, 75 and 95
        // percent. A score of 5 gives 5 / 6.5 * 30 ≈ 23.1, and 50 gives 95 + 1.25 / 16.25 * 3 ≈
        // 95.2.
        float Percent = 0;
        if (Score < Max / 10)
        {
            Percent= Score / (Max / 10) * 30f;
        }
        else if (Score < Max / 4)
        {
            Percent = 30 + (Score - Max / 10) / (Max / 4 - Max / 10) * 20;
        }
        else if (Score < Max / 2)
        {
            Percent = 50 + (Score - Max / 4) / (Max / 4) * 25;
        }
        else if (Score < 3*Max/4)
        {
            Percent = 75 + (Score - Max / 2) / (Max / 4) * 20;
        }
        else
        {
            Percent = 95 + (Score - 3 * Max / 4) / (Max / 4) * 3;
        }
        if(Score>Max)
        {
            Percent = (Score / Score+0.8f) * 100;
        }

        if(Percent>100)
        {
            Percent = 100;
        }

        // Keeps one decimal, so 55.769 becomes 558 / 10 = 55.8.
        Percent = Mathf.RoundToInt(Percent * 10) / 10f;
        
        // The graph gets the same rounded percent as the text and then starts filling toward it.
        TheGraph.GetComponent<GraphFiller>().TargetX = Percent;
        TheGraph.GetComponent<GraphFiller>().StartTheFill();

        // With no answers at all (started by StartGame) this is 0. Example: 18 right and 2 wrong
        // give 90%.
        float acc = ACorrects + AWrongs == 0 ? 0 : Mathf.RoundToInt((float)ACorrects / (ACorrects + AWrongs) * 1000) / 10f;

        // Only languages 0 to 5 set the result labels; any other value leaves them as they were.
        if (Language == 0)
        {
            Accuracy.text = "Accuracy: " + acc + "%";
            BetterThan.text = "Better than " + Percent + "%";
        }
        else if (Language == 1)
        {
            Accuracy.text = "точность: " + acc + "%";
            BetterThan.text = "Лучше чем " + Percent + "%";
        }
        else if (Language == 2)
        {
            Accuracy.text = "Richtigkeit: " + acc + "%";
            BetterThan.text = "Besser als " + Percent + "%";
        }
        else if (Language == 3)
        {
            Accuracy.text = "Precisión: " + acc + "%";
            BetterThan.text = "Mejor que " + Percent + "%";
        }
        else if (Language == 4)
        {
            Accuracy.text = "Précision: " + acc + "%";
            BetterThan.text = "Meilleur que " + Percent + "%";
        }
        else if (Language == 5)
        {
            Accuracy.text = "სიზუსტე: " + acc + "%";
            BetterThan.text = "უკეთესი ვიდრე " + Percent + "%";
        }
    }

    public void UpdateAvgs(int Score)
    {
        if (!PlayerPrefs.HasKey("Avg0"))
        {
            PlayerPrefs.SetFloat("Avg0", 0);

        }

        // A stored average of 0 counts as unset, so the score is stored as it is instead of being
        // averaged in.
        if(PlayerPrefs.GetFloat("Avg0") == 0)
        {
            PlayerPrefs.SetFloat("Avg0", Score);
        }
        else
        {
           // Weights the old average four to one against the new score, so 20 and 30 give (80 +
           // 30) / 5 = 22.
           float avg = (PlayerPrefs.GetFloat("Avg0") * 4 + Score) / 5f;
           PlayerPrefs.SetFloat("Avg0", avg);
        }
    }

    public void CloseTutorial()
    {
        // Start shows the tutorial button, and this destroys it rather than hiding it, so only a
        // scene reload brings it back.
        Destroy(TutorialButton.gameObject);
    }
}
