/*
 * Runs a timed odd-one-out game on a grid of 24 buttons. Each round shows one target button with
 * its own shape and colour, among groups of two or more other buttons whose combinations are
 * picked to differ from it. Start localises the texts, loads the stored best score and builds the
 * first round with GetNewShapes. Each click goes to Correct or Wrong, which adjust the time and
 * counters, then call ResetListeners to tear the round down and build the next one. The countdown
 * in LateUpdate runs only after the first click; once it drops below zero it shows the result
 * panel, updates PlayerPrefs and fills the percentile graph through GetStats.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections.Generic;
using System;


public class LevelControllerOddOneOut : MonoBehaviour {

    /// <summary>
    /// Seconds left on the countdown. Start overwrites any Inspector value with 30, a correct click
    /// adds 0.2 and a wrong click takes 2 away.
    /// </summary>
    public float LimitTime = 15f;
	/// <summary>
	/// Index into the six translated text branches, read from PlayerPrefs. PlayerPrefs.GetInt
	/// returns 0 when the key is missing, which selects the first branch.
	/// </summary>
	private int Language;
	public Text HighscoreT;
	public Text ScoreT;
	public Text TimeT;
	/// <summary>
	/// Correct clicks in this game. GetNewShapes reads it to set the number of wrong buttons and
	/// how many combinations they are split into.
	/// </summary>
	public int Score;
	/// <summary>
	/// Prefab cloned for each floating feedback label. The code expects it to carry a Text, a
	/// RectTransform and a TextGoThrougher.
	/// </summary>
	public GameObject plusminusone;
	/// <summary>
	/// Stays false until the first answer, so LateUpdate does not count down while the tutorial is
	/// showing.
	/// </summary>
	private bool GameStarted;
    /// <summary>
    /// Indices into Buttons for this round's wrong buttons, kept distinct and never equal to
    /// CorrNum.
    /// </summary>
    public List<int> WrongButtons;

	public GameObject PopUpPanel;
	public GameObject PopUpPanelHS;
	public GameObject PopUpPanelText;

	/// <summary>
	/// Makes sure the end-of-game panel, the stats and the average update run only on the first
	/// frame after time runs out.
	/// </summary>
	private bool PopOnce;
    /// <summary>
    /// Number of wrong buttons in the current round, recomputed from Score by GetNewShapes.
    /// </summary>
    public int SAmount = 3;
    /// <summary>
    /// Indexed with Random.Range(0, 24), so it must hold at least 24 buttons.
    /// </summary>
    public List<Button> Buttons;

    /// <summary>
    /// Shapes and Colours are indexed together to form a combination. The clash nudge in
    /// GetNewShapes steps back two places at the last index, so each list needs at least two
    /// entries.
    /// </summary>
    public List<Sprite> Shapes;
    public List<Color> Colours;

	public AudioSource CorrectS;
	public AudioSource WrongS;

	public Text BetterThan;
	public Text Accuracy;

	/// <summary>
	/// ACorrects and AWrongs count clicks for the accuracy shown by GetStats.
	/// </summary>
	private int ACorrects;
	private int AWrongs; 

	public Button TutorialButton;

	public Text tutorialtext;
	public Text continuetext;

	public GameObject TheGraph;
	// Use this for initialization
	void Start () {
		// Invoke finds ReqAd by its name as a string, so renaming that method stops the ad request
		// without any compile error.
		Invoke ("ReqAd", 2f);
		TutorialButton.gameObject.SetActive (true);

		Language = PlayerPrefs.GetInt ("Language");

		ACorrects = 0;
		AWrongs = 0;
			
		LimitTime = 30;

		if(Language == 0) {
			tutorialtext.text = "Which is extra?";
			continuetext.text = "Continue";
		}
		else if (Language == 1) {
			tutorialtext.text = "Какой из них лишний?";
			continuetext.text = "Продолжить";

		}
		else if (Language == 2) {
			tutorialtext.text = "Welches ist extra?";
			continuetext.text = "Fortsetzen";
		}
		else if (Language == 3) {
			tutorialtext.text = "¿Cuál sobra?";
			continuetext.text = "Continuar";
		}
		else if (Language == 4) {
			tutorialtext.text = "Lequel est en trop ?";
			continuetext.text = "Continuer";
		}
		else if (Language == 5) {
			tutorialtext.text = "რომელია ზედმეტი?";
			continuetext.text = "გაგრძელება";
		}


		PopOnce = true;
        if (!PlayerPrefs.HasKey("Highscore2"))
        {
            PlayerPrefs.SetInt("Highscore2", 0);
        }
		HighscoreT.text = "" + PlayerPrefs.GetInt ("Highscore2");
        // Rounds to two decimals and then appends ".00". With LimitTime at 30 this shows "30.00".
        TimeT.text = "" + (Mathf.RoundToInt(LimitTime * 100) / 100f) + ".00";
		GameStarted = false;
		Score = 0;
		ScoreT.text = "" + Score;
		// Builds the first round. The countdown stays idle until ResetListeners sets GameStarted.
		GetNewShapes ();
	}

	public void ReqAd () {
		AdCont.instance.RequestInterstitial ();
	}

	/// <summary>
	/// Builds one round. It activates and styles a random target button, then picks SAmount other
	/// distinct buttons and splits them into two, three or four groups, depending on Score. Each
	/// group shares one shape and colour that differ from the target's.
	/// </summary>
	public void GetNewShapes () {
        // Score / 4 is integer division. Score 0 to 3 gives 5 wrong buttons, 8 gives 7, 12 gives 8
        // and 72 or more hits the cap of 23. With 23 wrong buttons and the target, all 24 buttons
        // are in use.
        SAmount = 6 + Mathf.RoundToInt(Score / 4) - 1;
        if(SAmount > 23)
        {
            SAmount = 23;
        }

		// The upper bound is exclusive, so R falls in 0 to 23.
		int R = UnityEngine.Random.Range (0, 24);


        Buttons[R].gameObject.SetActive(true);
		CorrNum = R;

        CorrShap = UnityEngine.Random.Range(0, Shapes.Count);
        CorrCol = UnityEngine.Random.Range(0, Colours.Count);
        Buttons[R].GetComponent<Image>().sprite = Shapes[CorrShap];
        Buttons[R].GetComponent<Image>().color = Colours[CorrCol];
        // ResetListeners removes this handler before the next round. Without that, a reused button
        // would fire both Correct and Wrong.
        Buttons[R].GetComponent<Button>().onClick.AddListener(Correct);

        WrongButtons = new List<int>();
        
		// Redraws until there are SAmount distinct indices other than the target. This always
		// ends, because SAmount is at most 23 and 23 other indices exist.
		while (WrongButtons.Count != SAmount) {
			int Nr = UnityEngine.Random.Range (0, 24);
			if (IsInList(Nr, WrongButtons) == false) {
				if(Nr != CorrNum) {
					WrongButtons.Add (Nr);
				}
			}
		}

		//Now assign another one than correct 
        if (Score < 8)
        {
            // Two groups while Score is below 8. SAmount is 5 or 6 here, so each half has at least
            // two buttons and the target stays the only button shown once.
            int RS = UnityEngine.Random.Range(0, Shapes.Count);
            int RC = UnityEngine.Random.Range(0, Colours.Count);
            // If the random pick matches the target, one attribute is moved to its neighbour. With
            // 4 shapes, a clash at shape 3 gives 4, which is out of range and drops back to 2.
            if (RS == CorrShap && RC == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    RS++;
                    if (RS > Shapes.Count - 1)
                    {
                        RS--;
                        RS--;
                    }
                }
                else
                {
                    RC++;
                    if (RC > Colours.Count - 1)
                    {
                        RC--;
                        RC--;

                    }
                }
            }

            // WrongButtons.Count / 2 is integer division. With 5 wrong buttons, this group takes
            // indices 0 and 1, and the next loop takes 2 to 4.
            for (int i = 0; i < Mathf.RoundToInt(WrongButtons.Count / 2); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[RS];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[RC];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            // The second group's combination is drawn separately and can equal the first group's.
            // Both still differ from the target.
            int AS = UnityEngine.Random.Range(0, Shapes.Count);
            int AC = UnityEngine.Random.Range(0, Colours.Count);
            if (AS == CorrShap && AC == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    AS++;
                    if (AS > Shapes.Count - 1)
                    {
                        AS--;
                        AS--;
                    }
                }
                else
                {
                    AC++;
                    if (AC > Colours.Count - 1)
                    {
                        AC--;
                        AC--;

                    }
                }
            }

            // Starts where the first loop ended and runs to the end, so an odd count puts the
            // extra button in this group.
            for (int i = Mathf.RoundToInt(WrongButtons.Count / 2); i < WrongButtons.Count; i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[AS];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[AC];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }
        }

        //Get the distribution between them
        else if (Score < 12)
        {
            // Three groups for Score 8 to 11, where SAmount is 7. 7 / 3 gives groups of 2, 2 and
            // 3.
            int RS2 = UnityEngine.Random.Range(0, Shapes.Count);
            int RC2 = UnityEngine.Random.Range(0, Colours.Count);
            if (RS2 == CorrShap && RC2 == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    RS2++;
                    if (RS2 > Shapes.Count - 1)
                    {
                        RS2--;
                        RS2--;
                    }
                }
                else
                {
                    RC2++;
                    if (RC2 > Colours.Count - 1)
                    {
                        RC2--;
                        RC2--;

                    }
                }
            }

            // With 7 wrong buttons, WrongButtons.Count / 3 is 2, so this loop covers indices 0 and
            // 1.
            for (int i = 0; i < Mathf.RoundToInt(WrongButtons.Count / 3); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[RS2];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[RC2];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            int AS2 = UnityEngine.Random.Range(0, Shapes.Count);
            int AC2 = UnityEngine.Random.Range(0, Colours.Count);
            if (AS2 == CorrShap && AC2 == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    AS2++;
                    if (AS2 > Shapes.Count - 1)
                    {
                        AS2--;
                        AS2--;
                    }
                }
                else
                {
                    AC2++;
                    if (AC2 > Colours.Count - 1)
                    {
                        AC2--;
                        AC2--;

                    }
                }
            }

            for (int i = Mathf.RoundToInt(WrongButtons.Count / 3); i < 2 * Mathf.RoundToInt(WrongButtons.Count / 3); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[AS2];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[AC2];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            int NS = UnityEngine.Random.Range(0, Shapes.Count);
            int NC = UnityEngine.Random.Range(0, Colours.Count);
            if (NS == CorrShap && NC == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    NS++;
                    if (NS > Shapes.Count - 1)
                    {
                        NS--;
                        NS--;
                    }
                }
                else
                {
                    NC++;
                    if (NC > Colours.Count - 1)
                    {
                        NC--;
                        NC--;

                    }
                }
            }

            // The last third runs to the end of the list and takes any remainder.
            for (int i = 2 * Mathf.RoundToInt(WrongButtons.Count / 3); i < WrongButtons.Count; i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[NS];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[NC];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }
        }
        else
        {
            // Four groups from Score 12 on, where SAmount is at least 8, so each quarter holds at
            // least two buttons.
            int RS2 = UnityEngine.Random.Range(0, Shapes.Count);
            int RC2 = UnityEngine.Random.Range(0, Colours.Count);
            if (RS2 == CorrShap && RC2 == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    RS2++;
                    if (RS2 > Shapes.Count - 1)
                    {
                        RS2--;
                        RS2--;
                    }
                }
                else
                {
                    RC2++;
                    if (RC2 > Colours.Count - 1)
                    {
                        RC2--;
                        RC2--;

                    }
                }
            }

            // With 10 wrong buttons, 10 / 4 is 2. The quarters become indices 0–1, 2–3, 4–5 and
            // 6–9.
            for (int i = 0; i < Mathf.RoundToInt(WrongButtons.Count / 4); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[RS2];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[RC2];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            int AS2 = UnityEngine.Random.Range(0, Shapes.Count);
            int AC2 = UnityEngine.Random.Range(0, Colours.Count);
            if (AS2 == CorrShap && AC2 == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    AS2++;
                    if (AS2 > Shapes.Count - 1)
                    {
                        AS2--;
                        AS2--;
                    }
                }
                else
                {
                    AC2++;
                    if (AC2 > Colours.Count - 1)
                    {
                        AC2--;
                        AC2--;

                    }
                }
            }

            for (int i = Mathf.RoundToInt(WrongButtons.Count / 4); i < 2 * Mathf.RoundToInt(WrongButtons.Count / 4); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[AS2];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[AC2];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            int NS = UnityEngine.Random.Range(0, Shapes.Count);
            int NC = UnityEngine.Random.Range(0, Colours.Count);
            if (NS == CorrShap && NC == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    NS++;
                    if (NS > Shapes.Count - 1)
                    {
                        NS--;
                        NS--;
                    }
                }
                else
                {
                    NC++;
                    if (NC > Colours.Count - 1)
                    {
                        NC--;
                        NC--;

                    }
                }
            }

            for (int i = 2 * Mathf.RoundToInt(WrongButtons.Count / 4); i < 3 * Mathf.RoundToInt(WrongButtons.Count / 4); i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[NS];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[NC];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }

            int RS4 = UnityEngine.Random.Range(0, Shapes.Count);
            int RC4 = UnityEngine.Random.Range(0, Colours.Count);
            if (RS4 == CorrShap && RC4 == CorrCol)
            {
                int RCSE = UnityEngine.Random.Range(0, 2);
                if (RCSE == 0)
                {
                    RS4++;
                    if (RS4 > Shapes.Count - 1)
                    {
                        RS4--;
                        RS4--;
                    }
                }
                else
                {
                    RC4++;
                    if (RC4 > Colours.Count - 1)
                    {
                        RC4--;
                        RC4--;

                    }
                }
            }

            // The last quarter runs to the end of the list and takes any remainder.
            for (int i = 3 * Mathf.RoundToInt(WrongButtons.Count / 4); i < WrongButtons.Count; i++)
            {
                Buttons[WrongButtons[i]].gameObject.SetActive(true);
                Buttons[WrongButtons[i]].GetComponent<Image>().sprite = Shapes[RS4];
                Buttons[WrongButtons[i]].GetComponent<Image>().color = Colours[RC4];
                Buttons[WrongButtons[i]].GetComponent<Button>().onClick.AddListener(Wrong);
            }
        }
	}
	/// <summary>
	/// Reports whether a is CorrNum or already in L. The loop only runs over existing entries, so
	/// on an empty list it returns false even for CorrNum. This is why GetNewShapes also checks
	/// CorrNum itself.
	/// </summary>
	public bool IsInList (int a, List<int> L) {
		for (int i = 0; i < L.Count; i++) {
			if(a == CorrNum || a == L[i]) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// CorrNum, CorrShap and CorrCol are the current round's target button index, shape and colour.
	/// They are -1 between ResetListeners and the next GetNewShapes.
	/// </summary>
	int CorrNum = -1;
	int CorrShap = -1;
	int CorrCol = -1;

	/// <summary>
	/// Click handler on the target button. It records the hit, builds the next round and spawns
	/// three green labels: +1, +0.20 and a check mark.
	/// </summary>
	public void Correct () {
		ACorrects++;
		CorrectS.Play ();
		Debug.Log ("CORRECTS");
		// Runs before Score++, so the next round is sized from the score before this click. At
		// Score 7, the next round still uses halves, and only the round after it uses thirds.
		ResetListeners ();
		// Passing true keeps the clone's world position when it is parented here. The absolute
		// position is then set from the screen size.
		GameObject scoreLabel =  Instantiate(plusminusone, this.transform, true);
		scoreLabel.GetComponent<Text> ().text = "+1";
		scoreLabel.GetComponent<Text>().color = new Color (0, 1, 0);
		scoreLabel.transform.localScale = new Vector3 (scoreLabel.transform.localScale.x / 3, scoreLabel.transform.localScale.y / 3, scoreLabel.transform.localScale.z / 3);
		scoreLabel.GetComponent<RectTransform> ().position = new Vector3 (1.25f * Screen.width / 2, 4.55f * (Screen.height / 5f), 0);
		scoreLabel.GetComponent<TextGoThrougher> ().ScalingSpeed = scoreLabel.GetComponent<TextGoThrougher> ().ScalingSpeed / 2;

		GameObject timeLabel = Instantiate (plusminusone, this.transform, true);
		timeLabel.GetComponent<Text> ().text = "+0.20";
		// The bonus is applied while the label is set up. The time text only shows it on the next
		// LateUpdate.
		LimitTime = LimitTime + 0.2f;
		timeLabel.GetComponent<Text> ().fontSize = 100;
		timeLabel.GetComponent<Text> ().color = new Color (0, 1, 0);
		timeLabel.transform.localScale = new Vector3 (timeLabel.transform.localScale.x / 3, timeLabel.transform.localScale.y / 3, timeLabel.transform.localScale.z / 3);
		timeLabel.GetComponent<RectTransform> ().position = new Vector3 (1.1f * Screen.width / 5, 4.55f * (Screen.height / 5f), 0);
		timeLabel.GetComponent<TextGoThrougher> ().ScalingSpeed = timeLabel.GetComponent<TextGoThrougher> ().ScalingSpeed / 2;

		GameObject markLabel = Instantiate (plusminusone, this.transform, true);
		markLabel.GetComponent<Text> ().text = "✓";
		markLabel.GetComponent<Text> ().color = new Color (0, 1, 0);
		markLabel.GetComponent<RectTransform> ().position = new Vector3 (0.95f * Screen.width / 2, 0.95f * (Screen.height / 5f), 0);
		markLabel.GetComponent<TextGoThrougher> ().ScalingSpeed = markLabel.GetComponent<TextGoThrougher> ().ScalingSpeed * 2;
		Score++;
		ScoreT.text = "" + Score;
	}

	/// <summary>
	/// Click handler on every wrong button. It records the miss, builds a new round and costs 2
	/// seconds. Score is left unchanged.
	/// </summary>
	public void Wrong () {
		AWrongs++;
		WrongS.Play ();
		Debug.Log ("WROGNZ");
		ResetListeners ();
		GameObject markLabel =  Instantiate(plusminusone, this.transform, true);
		markLabel.GetComponent<Text> ().text = "x";
		markLabel.GetComponent<Text>().color = new Color (1, 0, 0);
		markLabel.GetComponent<RectTransform> ().position = new Vector3 (0.95f * Screen.width / 2, 0.95f * (Screen.height / 5f), 0);
		markLabel.GetComponent<TextGoThrougher> ().ScalingSpeed = markLabel.GetComponent<TextGoThrougher> ().ScalingSpeed * 2;

		GameObject timeLabel = Instantiate (plusminusone, this.transform, true);
		timeLabel.GetComponent<Text> ().text = "-2.00";
		// Can push LimitTime below zero at once. LateUpdate then ends the game on its next frame.
		LimitTime = LimitTime - 2;
		timeLabel.GetComponent<Text> ().fontSize = 100;
		timeLabel.GetComponent<Text> ().color = new Color (1, 0, 0);
		timeLabel.transform.localScale = new Vector3 (timeLabel.transform.localScale.x / 3, timeLabel.transform.localScale.y / 3, timeLabel.transform.localScale.z / 3);
		timeLabel.GetComponent<RectTransform> ().position = new Vector3 (Screen.width / 5f, 4.55f * (Screen.height / 5f), 0);

	}

	/// <summary>
	/// Clears the finished round and builds the next one. Listeners must be removed before
	/// GetNewShapes runs, because it may pick the same buttons and add new listeners to them.
	/// </summary>
	void ResetListeners () {
		// The first answer starts the countdown, and the flag is never set back to false.
		GameStarted = true;
        Buttons[CorrNum].onClick.RemoveListener(Correct);
        Buttons[CorrNum].gameObject.SetActive(false);

        for (int i = 0; i < WrongButtons.Count; i++)
        {
            Buttons[WrongButtons[i]].onClick.RemoveListener(Wrong);
            Buttons[WrongButtons[i]].gameObject.SetActive(false);
        }
        WrongButtons.Clear ();

		// Clears the target state before GetNewShapes picks a new target.
		CorrNum = -1;
		CorrShap = -1;
		CorrCol = -1;
        GetNewShapes ();
	}
	/// <summary>
	/// Handles the Escape and R keys, runs the countdown once started, and handles game over when
	/// time falls below zero.
	/// </summary>
	void LateUpdate () {
		if (Input.GetKey (KeyCode.Escape)) {
			// Loads build index 1, the same scene as ToMenu.
			SceneManager.LoadScene (1);
		}
		if(Input.GetKeyDown (KeyCode.R)) {
			Restart ();
		}
		if (GameStarted == true) {
			LimitTime = LimitTime - Time.deltaTime;
            // Rounds to two decimals for display. For example, 12.3456 becomes 1235 and then
            // 12.35.
            TimeT.text = "" + (Mathf.RoundToInt(LimitTime * 100) / 100f);
            if (LimitTime < 5)
            {
                // Blinking is switched on below 5 seconds. This code never switches it back off.
                TimeT.gameObject.GetComponent<SlowFlash>().ShouldBlink = true;
            }

            if (LimitTime < 0) {
				// Only the first frame below zero opens the panel. Later frames skip this block.
				if(PopOnce == true) {
					AdCont.instance.counter ();
					PopUpPanel.SetActive (true);
					PopUpPanelText.GetComponent<Text> ().text = "" + Score;
                    // Read before the high score is updated below, so the panel shows the best
                    // from earlier games.
                    PopUpPanelHS.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Highscore2");
					PopOnce = false;
					UpdateAvgs (Score);
                    // 35 is the Max passed to GetStats. The timer only starts on a click, so at
                    // least one answer is counted by this point.
                    GetStats (Score, 35);
				}

                // These lines run on every frame while time is negative, since GameStarted stays
                // true.
                TimeT.text = "0";
                if (Score > PlayerPrefs.GetInt("Highscore2")) {
                    PlayerPrefs.SetInt("Highscore2", Score);
                }
				HighscoreT.text = "" + PlayerPrefs.GetInt ("Highscore2");

                Social.ReportScore(Score, "LEADERBOARD_ID_LEVEL_3", success => { });
            }
		}
	}

    /// <summary>
    /// Reloading the active scene creates a fresh instance, so all fields go back to their starting
    /// values.
    /// </summary>
    public void Restart () {
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex);
	}

	public void ToMenu () {
		SceneManager.LoadScene (1);
	}

    /// <summary>
    /// Maps a score onto a "better than" percentage in steps, with Max as the score that counts as
    /// top, rising within each step from the percent at its lower edge to the one at its upper
    /// edge. With Max 35: score 3 gives 3/3.5*30 ≈ 25.7; score 10 gives 50 + 1.25/8.75*25 ≈ 53.6;
    /// score 30 gives 95 + 3.75/8.75*3 ≈ 96.3.
    /// </summary>
    public void GetStats (int Score, float Max) {

		float Better = 0;

		// With Max 35, the band edges are 3.5, 8.75, 17.5 and 26.25. Score is an int, but dividing
		// by the float Max keeps each step fractional.
		if (Score < Max / 10) {
			Better = (Score / (Max / 10)) * 30;
			Debug.Log ("1");
		}
		else if (Score < Max/4) {
			Better = 30 + ((Score - Max / 10) / (Max / 4 - Max / 10)) * 20;
			Debug.Log ("2");
		}
		else if (Score < Max/2) {
			Better = 50 + ((Score - Max / 4) / (Max / 4)) * 25;
			Debug.Log ("3");
		}
		else if (Score < 3* Max/4) {
			Better = 75 + ((Score - Max / 2) / (Max / 4)) * 20;
			Debug.Log ("4");
		}
		else {
			Better = 95 + ((Score - 3 * Max / 4) / (Max / 4)) * 3;
			Debug.Log("5");
		}
		if (Score > Max) {
			// Score / Score is integer division and equals 1, so this gives 180, and the clamp
			// below cuts it to 100. Any score above Max therefore shows 100.
			Better = ((Score / Score) + 0.8f) * 100;
		}

		if(Better > 100) {
			Better = 100;
		}

		// Keeps one decimal. For example, 25.714 becomes 257 and then 25.7.
		Better = Mathf.RoundToInt (Better * 10f) / 10f;

		Debug.Log ("Better than: " + Better + "%");

		// Percent of clicks that were correct, to one decimal. 18 right and 2 wrong gives 0.9 ×
		// 1000 = 900, which shows as 90.
		float acc = Mathf.RoundToInt ((float)ACorrects / (ACorrects + AWrongs) * 1000f) / 10f;

		// A Language value outside 0 to 5 leaves both labels unchanged.
		if (Language == 0) {
			Accuracy.text = "Accuracy: " + acc + "%";
			BetterThan.text =  "Better than " + Better + "%";
		}
		else if (Language == 1) {
			Accuracy.text = "точность: " + acc + "%";
			BetterThan.text = "Лучше чем " + Better + "%";
		}
		else if (Language == 2) {
			Accuracy.text = "Richtigkeit: " + acc + "%";
			BetterThan.text = "Besser als " + Better + "%";
		}
		else if (Language == 3) {
			Accuracy.text = "Precisión: " + acc + "%";
			BetterThan.text = "Mejor que " + Better + "%";
		}
		else if (Language == 4) {
			Accuracy.text = "Précision: " + acc + "%";
			BetterThan.text = "Meilleur que " + Better + "%";
		}
		else if (Language == 5) {
			Accuracy.text = "სიზუსტე: " + acc + "%";
			BetterThan.text = "უკეთესი ვიდრე " + Better + "%";
		}
		// The graph is given the same rounded percentage shown in BetterThan.
		TheGraph.GetComponent<GraphFiller> ().TargetX = Better;
		TheGraph.GetComponent<GraphFiller> ().StartTheFill ();
    }

	/// <summary>
	/// Keeps a running average in which the stored value weighs four fifths and the new score one
	/// fifth.
	/// </summary>
	public void UpdateAvgs (int Score) {
		if (PlayerPrefs.HasKey ("Avg2") == false) {
			PlayerPrefs.SetFloat ("Avg2", 0);
		}
		// A stored value of exactly 0 counts as no average yet, so the score replaces it outright.
		if (PlayerPrefs.GetFloat ("Avg2") == 0) {
			PlayerPrefs.SetFloat ("Avg2", Score);
		} else {
			float Avg = PlayerPrefs.GetFloat ("Avg2");
			// For example, an average of 10 and a score of 20 give (40 + 20) / 5 = 12.
			float Tot = (Avg * 4) + Score;
			Avg = Tot / 5;
			PlayerPrefs.SetFloat ("Avg2", Avg);
		}
	}

	/// <summary>
	/// Destroys the button that Start activated. Other code reading TutorialButton after this would
	/// find a destroyed object.
	/// </summary>
	public void CloseTutorial () {
		Destroy (TutorialButton.gameObject);
	}


}
