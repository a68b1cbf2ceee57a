/*
 * Runs a 15-step multiple-choice quiz. It switches between the main and play screens, loads
 * questions through DataService and asks for confirmation before leaving, answering or using a
 * lifeline, then shows the result and the prize kept. Confirmation works through TheMethod: a
 * guarded handler called while TheMethod is null opens the popup with itself as the action. Yes
 * calls the handler again with TheMethod set, so its real work runs, and then closes the popup and
 * clears TheMethod. CurrentDBQuestionNo walks database ids and is kept in PlayerPrefs between
 * sessions, while CurrQueNo counts the steps of the current game.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine.EventSystems;

public class UIController : MonoBehaviour
{

    #region singleton
    /// <summary>
    /// Assigned in Start, so it is null until this object's Start has run.
    /// </summary>
    public static UIController Instance;
    private EventSystem eventsystem;
    #endregion

    #region Main-Screen
    [Header("Main-Screen")]
    [Space(20)]
    public GameObject[] Screens;
    public GAMESCREENS CurrentScreen;
    /// <summary>
    /// Most recent first, and ChangeScreen keeps it at five entries or fewer.
    /// </summary>
    public List<GAMESCREENS> lastScreens;
    public enum GAMESCREENS
    {
        MAINSCREEN,
        PLAYSCREEN
    }
    public static int TotalQuestions;
    private DataService ds;
    /// <summary>
    /// Backing field for LBScore; writing it directly skips leaderboard submission and saving.
    /// </summary>
    public static int _lbScore;
    public Image Img_Sound;
    /// <summary>
    /// Index 0 is shown when volume is 0 and index 1 when volume is 1 (see Button_Sound).
    /// </summary>
    public Sprite [] Spr_Sound;

    #endregion

    #region Play-Screen
    [Header("PLAY-SCREEN")]
    [Space(20)]
    public Text tex_Question;
    /// <summary>
    /// Four option objects whose indexes 0 to 3 match Opt1 to Opt4 and Answer 1 to 4; each must
    /// carry a Text component.
    /// </summary>
    public GameObject[] tex_Answers;
    /// <summary>
    /// Id of the next question to load, not the one on screen: LoadNextQuestion advances it right
    /// after reading.
    /// </summary>
    public static int CurrentDBQuestionNo;
    Questions CurrentQuestion;
    public GameObject PanelQuestionAnswer, QuestionLights;
    /// <summary>
    /// The 0-based option the player picked, held while the confirmation is open so the
    /// parameterless overload can replay it; ShowResultPopup also reads it.
    /// </summary>
    int savedclickedanswer = 0;
    #endregion

    #region LifeLine
    [Header("LIFE-LINE")]
    [Space(20)]
    public GameObject[] LifelineButtons;
    public GameObject Audiencepollparent;
    /// <summary>
    /// One bar per option, index 0 to 3; a bar's y scale is its vote share.
    /// </summary>
    public Transform[] Polls;
    public Text[] PollPercent;

    public GameObject PhoneFriendparent;
    public Text txt_callAnswer;
    /// <summary>
    /// Keeps the friend's letter visible after the call panel closes, until the next question hides
    /// it.
    /// </summary>
    public GameObject phoneoFriendAnswer;

    #endregion

    #region ScorePanel
    [Header("SCORE-PANEL")]
    [Space(20)]
    public RectTransform panel_Score;
    bool isscorepanelopen = false;
    /// <summary>
    /// While true, a click in Update leaves the open score panel open.
    /// </summary>
    public bool _ispointerinscorepanel = false;
    /// <summary>
    /// Step in the current game, 1 to 15; it keys rs_pricelist and picks the score-panel row.
    /// </summary>
    public static int CurrQueNo;
    /// <summary>
    /// Prize text for each step, keyed 1 to 15; the strings are shown exactly as written, with no
    /// number formatting.
    /// </summary>
    Dictionary<int, string> rs_pricelist = new Dictionary<int, string>() {
        {1,"2,000"},
        {2,"5,000"},
        {3,"10,000"},
        {4,"20,000"},
        {5,"40,000"},
        {6,"80,000"},
        {7,"1,60,000"},
        {8,"3,20,000"},
        {9,"6,40,000"},
        {10,"15,00,000"},
        {11,"25,00,000"},
        {12,"50,00,000"},
        {13,"1,00,00,000"},
        {14,"2,00,00,000"},
        {15,"3 Crore"}
    };
    public Transform scorePanelParent;
    /// <summary>
    /// Marker that SetQuestioninScorepanel reparents under the row of the current step.
    /// </summary>
    public Transform selectedQuestion;
    #endregion

    #region Conformation-PopUp
    [Header("CONFORMATION-POPUP")]
    [Space(20)]
    public GameObject ConformationPopup;
    public Text txt_ConformationMessage;
    /// <summary>
    /// Action to run on Yes. Null means no confirmation is pending, and each guarded handler tests
    /// that to choose between asking and acting.
    /// </summary>
    public System.Action TheMethod { get; set; }
    #endregion

    #region Result-PopUp
    [Header("RESULT-POPUP")]
    [Space(20)]
    public GameObject ResultPopup;
    public Text txt_ResultMessage;
    public Text txt_WonAmount;
    public GameObject ButtonResultNext;
    #endregion

    #region Game-Mechanics




    /// <summary>
    /// Hides every screen and shows the chosen one with a 0.2 s scale-in. It then records the
    /// screen in CurrentScreen and lastScreens and sends a screen event to Google Analytics.
    /// </summary>
    public void ChangeScreen(GAMESCREENS screenid)
    {

        int i = (int)screenid;
        for (int j = 0; j < Screens.Length; j++)
        {
            Screens[j].SetActive(false);
            Screens[i].transform.DOScale(Vector3.zero, 0.2f);
        }
        CurrentScreen = screenid;
        Screens[i].SetActive(true);

        Screens[i].transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.InBack);
        GoogleAnalytics.Client.SendEventHit("Screen", screenid.ToString(), screenid.ToString());

        // Trimming before the insert keeps at most five entries, newest at index 0. Example: with
        // five entries, the one at index 4 is dropped and the new screen goes in at index 0.
        if (lastScreens.Count >= 5)
        {
            lastScreens.RemoveAt(lastScreens.Count - 1);
        }

        lastScreens.Insert(0, CurrentScreen);


    }

    /// <summary>
    /// Builds DataService before any game can start, because LoadNextQuestion and TotalQuestions
    /// both depend on it; its constructor may first copy the database file into persistent storage.
    /// </summary>
    void Start()
    {
        VTAdManager.Init();
        Instance = this;
        eventsystem = EventSystem.current;
        ds = new DataService("KBCDB2.s3db");
        // The row count: LoadNextQuestion wraps to 1 once the next id passes it, so every id is played.
        TotalQuestions = ds.TotalQuestionsCount();
        Debug.Log("Total Questions Found" + TotalQuestions);

        UM_GameServiceManager.Instance.Connect();
        VTGameserviceManager.OnPlayerConnected += Onplayerconnected;
        VTGameserviceManager.OnPlayerDisconnected += Onplayerdisconnected;
        // Goes through the LBScore setter, so the saved score is also submitted to the leaderboard
        // and written back at startup.
        LBScore = PlayerPrefs.GetInt("LBscore", 0);
    }

    /// <summary>
    /// Each assignment submits the value to the TopPlayers leaderboard and saves it under LBscore;
    /// a correct answer adds 100.
    /// </summary>
    public static int LBScore
    {
        get
        {
            return _lbScore;
        }

        set
        {
            _lbScore = value;
            UM_GameServiceManager.Instance.SubmitScore("TopPlayers", _lbScore);
            PlayerPrefs.SetInt("LBscore", _lbScore);
        }
    }


    public void Button_Leaderboard()
    {
        SoundController.Instance.play_ButtonTik();
        UM_GameServiceManager.Instance.ShowLeaderBoardsUI();

    }

    void Onplayerconnected()
    {
        UM_ExampleStatusBar.text = "Player connected";
    }

    void Onplayerdisconnected()
    {
        UM_ExampleStatusBar.text = "Player Disconnected";
    }

    /// <summary>
    /// Starts a game at step 1 with all lifelines restored. The saved id must be read before
    /// LoadNextQuestion, which shows that id and then advances and saves it. Example: a saved 7
    /// shows question 7 and stores 8.
    /// </summary>
    public void Button_Play()
    {
        CurrQueNo = 1;
        SetQuestioninScorepanel(CurrQueNo);
        Reset_LifelineButtons();
        ChangeScreen(GAMESCREENS.PLAYSCREEN);
        CurrentDBQuestionNo = PlayerPrefs.GetInt("LastplayedQuestion", 1);
        LoadNextQuestion();
        SoundController.Instance.play_ButtonClick();
    }

    public void Button_Share()
    {
        SoundController.Instance.play_ButtonTik();
    }

    public void Button_Sound()
    {
        SoundController.Instance.play_ButtonTik();
        // With volume 1 this gives 0, and with 0 it gives 1; the int cast of the new volume then
        // selects Spr_Sound[0] or Spr_Sound[1].
        AudioListener.volume = Mathf.Abs(1f - AudioListener.volume);
        Img_Sound.sprite = Spr_Sound[(int)AudioListener.volume];
    }

    public void Button_Rate()
    {
        SoundController.Instance.play_ButtonTik();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.quizgame");
    }

    /// <summary>
    /// Plays the question sting and animates the panel, then fills the texts from question
    /// CurrentDBQuestionNo. It then advances and saves that id and hides the lifeline overlays left
    /// from the previous question.
    /// </summary>
    public void LoadNextQuestion()
    {
        SoundController.Instance.play_NewQuestion();
        // Starts at 1.7 times size and springs back to 1 over 0.3 s.
        PanelQuestionAnswer.transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);
        PanelQuestionAnswer.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutElastic);

        PanelQuestionAnswer.GetComponent<Animator>().Play("Questionanswerpanel");


        // Id is the primary key, so the query yields at most one row; the foreach fills the option
        // and question texts from it.
        IEnumerable<Questions> q = ds.GetQuestionbyId(CurrentDBQuestionNo);
        CurrentQuestion = q.FirstOrDefault();
        Debug.Log("QueInDB=" + CurrentDBQuestionNo + "||QueInGame=" + CurrQueNo + " || Answer=" + CurrentQuestion.Answer);
        foreach (var p in q)
        {

            tex_Answers[0].GetComponent<Text>().text = p.Opt1;
            tex_Answers[1].GetComponent<Text>().text = p.Opt2;
            tex_Answers[2].GetComponent<Text>().text = p.Opt3;
            tex_Answers[3].GetComponent<Text>().text = p.Opt4;
            tex_Question.text = string.Empty;
            // Types the question out over one second, starting from the cleared text.
            tex_Question.DOText(p.Question, 1, true, ScrambleMode.None, null).SetRelative().SetEase(Ease.Linear).SetAutoKill(true);

        }
        // Example: with 100 rows, after question 100 is shown the next id becomes 101, which is
        // reset to 1.
        CurrentDBQuestionNo = CurrentDBQuestionNo + 1;
        if (CurrentDBQuestionNo > TotalQuestions)
        {
            Debug.Log("Questions End");
            CurrentDBQuestionNo = 1;
        }
        // The event carries the next id, not the one just shown.
        GoogleAnalytics.Client.SendEventHit("Android-Question No=", CurrentDBQuestionNo.ToString(), CurrentDBQuestionNo.ToString());
        PlayerPrefs.SetInt("LastplayedQuestion", CurrentDBQuestionNo);

        // Ends a call still running for the question before, so it cannot show this one's answer.
        StopCoroutine("HidephoneoFriend");
        PhoneFriendparent.SetActive(false);

        if (phoneoFriendAnswer.activeSelf)
        {
            phoneoFriendAnswer.SetActive(false);
        }
        if (Audiencepollparent.activeSelf)
        {
            Audiencepollparent.SetActive(false);
        }
    }
    #endregion

    #region button-click

    /// <summary>
    /// First call, with TheMethod null, asks for confirmation. The call from Button_Conform_Yes
    /// then switches to the result loop, returns to the main screen and shows an ad.
    /// </summary>
    public void Button_Home()
    {
        if (TheMethod == null)
        {
            ShowConformationMessage(true, Button_Home, "Are you sure? you want to leave the game ?");
        }
        else
        {
            SoundController.Instance.Play_GeneralBg();
            ChangeScreen(GAMESCREENS.MAINSCREEN);
            VTAdManager.ShowInterstitialAd();
        }
    }
    /// <summary>
    /// This form matches System.Action so it can be stored in TheMethod; it replays the saved
    /// choice.
    /// </summary>
    void Buttons_Answers()
    {
        Buttons_Answers(savedclickedanswer);
    }
    /// <summary>
    /// clickedAnswer is 0-based and Answer is 1-based, hence the +1. Example: clicking the third
    /// option (2) is correct when Answer is 3.
    /// </summary>
    public void Buttons_Answers(int clickedAnswer)
    {
        if (TheMethod == null)
        {
            savedclickedanswer = clickedAnswer;
            ShowConformationMessage(true, Buttons_Answers, "Are you sure \"" + tex_Answers[clickedAnswer].GetComponent<Text>().text + "\" is Correct Answer?");
        }
        else
        {
            if (clickedAnswer + 1 == CurrentQuestion.Answer)
            {
                Debug.Log("Correct Answer");
                // Step 15 is the last, so a correct answer there ends the game with no Next
                // button.
                if (CurrQueNo != 15)
                {
                    ShowResultPopup(true, true, tex_Answers[clickedAnswer].GetComponent<Text>().text + "\n is Correct Answer.");
                }
                else {
                    ShowResultPopup(true, false, tex_Answers[clickedAnswer].GetComponent<Text>().text + "\n is Correct Answer. \nCongratulation you won Game.");
                }
                // Only correct answers add to the leaderboard score, 100 each.
                LBScore = LBScore +100;
            }
            else
            {
                // Answer - 1 picks the correct option's text to show the player.
                ShowResultPopup(true, false, "It's wrong answer. \n Correct answer is : " + tex_Answers[CurrentQuestion.Answer - 1].GetComponent<Text>().text);
                Debug.Log("Wrong Answer");
            }
        }
    }
    #region lifelines

    public void Buttons_5050()
    {
        if (TheMethod == null)
        {
            ShowConformationMessage(true, Buttons_5050, "Are you sure you want to use life line - 50:50 ?");
        }
        else
        {
            LifelineButtons[0].GetComponent<Button>().interactable = false;
            LifelineButtons[0].transform.GetChild(0).gameObject.SetActive(true);
            int rightanswer = CurrentQuestion.Answer - 1;
            int wronganswercount = 0;
            List<int> wrongansweridlist = new List<int>();
            // Draws random options 0 to 3 and skips the correct one and repeats until two distinct
            // wrong options are blanked. With three wrong options available the loop always ends,
            // and one wrong option stays.
            while (wronganswercount < 2)
            {
                int rnd = UnityEngine.Random.Range(0, 4);
                if (rnd == rightanswer)
                {
                    continue;
                }
                if (!wrongansweridlist.Contains(rnd))
                {
                    wrongansweridlist.Add(rnd);
                    tex_Answers[rnd].GetComponent<Text>().text = string.Empty;
                    wronganswercount++;
                }
            }
            GoogleAnalytics.Client.SendEventHit("Android-LifeLine 5050", CurrentDBQuestionNo.ToString(), CurrentDBQuestionNo.ToString());
        }
    }

    public void Button_Audiencepoll()
    {
        if (TheMethod == null)
        {
            ShowConformationMessage(true, Button_Audiencepoll, "Are you sure you want to use life line - AudiencePoll ?");
        }
        else
        {
            LifelineButtons[1].GetComponent<Button>().interactable = false;
            LifelineButtons[1].transform.GetChild(0).gameObject.SetActive(true);
            Audiencepollparent.SetActive(true);
            int rightanswer = CurrentQuestion.Answer - 1;
            // Element 0 of the distribution is the correct option's share; elements 1 to 3 go to
            // the wrong options in index order.
            float[] audiencepercentile = PollDistribution();
            // The y scale equals the share, so a full-height bar would mean 100 percent.
            Polls[rightanswer].localScale = new Vector3(1, audiencepercentile[0], 1);
            PollPercent[rightanswer].text = Mathf.RoundToInt(audiencepercentile[0] * 100) + "%";
            // counter walks 1 to 3 across the wrong options. Example: if the correct index is 2,
            // it gets element 0 and options 0, 1 and 3 get elements 1, 2 and 3.
            int counter = 1;
            for (int i = 0; i <= 3; i++)
            {
                if (i != rightanswer)
                {
                    Polls[i].localScale = new Vector3(1, audiencepercentile[counter], 1);
                    PollPercent[i].text = Mathf.RoundToInt(audiencepercentile[counter] * 100) + "%";
                    counter++;
                }
            }

            GoogleAnalytics.Client.SendEventHit("Android-LifeLine-Audience", CurrentDBQuestionNo.ToString(), CurrentDBQuestionNo.ToString());

        }

    }

    public void Button_CloseAudiencepoll()
    {
        Audiencepollparent.SetActive(false);

    }

    public void Button_call()
    {
        if (TheMethod == null)
        {
            ShowConformationMessage(true, Button_call, "Are you sure you want to use life line - Phone-O-Friend ?");
        }
        else
        {
            LifelineButtons[2].GetComponent<Button>().interactable = false;
            LifelineButtons[2].transform.GetChild(0).gameObject.SetActive(true);
            txt_callAnswer.text = string.Empty;
            PhoneFriendparent.SetActive(true);
            // Started by name so LoadNextQuestion can stop it by the same string.
            StartCoroutine("HidephoneoFriend");

            GoogleAnalytics.Client.SendEventHit("Android-LifeLine-Call", CurrentDBQuestionNo.ToString(), CurrentDBQuestionNo.ToString());
        }
    }


    /// <summary>
    /// After 2 s the call text shows the correct letter. After 3 s more the call panel closes and
    /// the letter stays in phoneoFriendAnswer, so the friend always gives the right answer.
    /// </summary>
    IEnumerator HidephoneoFriend()
    {
        yield return new WaitForSeconds(2f);
        txt_callAnswer.text = getAnswerinABC;
        yield return new WaitForSeconds(3f);
        PhoneFriendparent.SetActive(false);
        phoneoFriendAnswer.SetActive(true);
        phoneoFriendAnswer.GetComponent<Text>().text = getAnswerinABC;

    }

    public void Button_QuestionSwap()
    {
        if (TheMethod == null)
        {
            ShowConformationMessage(true, Button_QuestionSwap, "Are you sure you want to use life line - QuestionReplace ?");
        }
        else
        {
            LifelineButtons[3].GetComponent<Button>().interactable = false;
            LifelineButtons[3].transform.GetChild(0).gameObject.SetActive(true);

            // Loads the next database question without changing CurrQueNo, so the player stays on
            // the same step and prize.
            LoadNextQuestion();

            GoogleAnalytics.Client.SendEventHit("Android-LifeLine-QueSwap", CurrentDBQuestionNo.ToString(), CurrentDBQuestionNo.ToString());

        }
    }

    /// <summary>
    /// Undoes what each lifeline sets: it re-enables the button and hides its used marker, child 0.
    /// </summary>
    void Reset_LifelineButtons()
    {
        foreach (GameObject btnparent in LifelineButtons)
        {
            btnparent.GetComponent<Button>().interactable = true;
            btnparent.transform.GetChild(0).gameObject.SetActive(false);
        }
    }


    #endregion

    #region ScorePanel

    public void Button_OpenScorePanel()
    {
        SoundController.Instance.play_ButtonClick();
        OpenCloseScorePanel(!isscorepanelopen);
    }

    /// <summary>
    /// Slides the panel over 0.2 s to local x -300 to open or to -510 to close; only closing plays
    /// a click sound here.
    /// </summary>
    void OpenCloseScorePanel(bool status)
    {
        if (status)
        {
            isscorepanelopen = true;
            panel_Score.DOLocalMoveX(-300, 0.2f, true).SetEase(Ease.InBack);
        }
        else {
            SoundController.Instance.play_ButtonClick();
            isscorepanelopen = false;
            panel_Score.DOLocalMoveX(-510, 0.2f, true).SetEase(Ease.InBack);
        }

    }

    IEnumerator closeScorePanel()
    {
        if (isscorepanelopen)
        {
            yield return new WaitForSeconds(4f);
        }
    }

    /// <summary>
    /// Records whether the pointer is over the panel; Update reads this to decide whether a click
    /// closes it.
    /// </summary>
    public void ispointeronscorepanel(bool status)
    {
        _ispointerinscorepanel = status;
    }

    /// <summary>
    /// Rows are counted from the bottom, so step 1 uses the last child. Example: with 15 children,
    /// step 1 gives index 14 and step 15 gives index 0.
    /// </summary>
    void SetQuestioninScorepanel(int QuestionNo)
    {
        int i = scorePanelParent.childCount - QuestionNo;
        selectedQuestion.parent = scorePanelParent.GetChild(i);
        // Zero local position puts the marker on its new row's pivot.
        selectedQuestion.localPosition = Vector3.zero;
    }
    #endregion



    #region conformation-panel
    /// <summary>
    /// TheMethod must run before the popup is cleared, because clearing sets it to null; the
    /// handler therefore sees it still set and takes its action branch.
    /// </summary>
    public void Button_Conform_Yes()
    {
        SoundController.Instance.play_ClickAnswerChoose();
        TheMethod();
        ShowConformationMessage(false, null, string.Empty);
    }
    public void Button_Conform_No()
    {
        SoundController.Instance.play_ClickAnswerChoose();
        ShowConformationMessage(false, null, string.Empty);
    }
    /// <summary>
    /// Opening stores the handler to repeat on Yes. Closing passes null, which puts every guarded
    /// handler back to asking first.
    /// </summary>
    void ShowConformationMessage(bool isshow, System.Action method = null, string Msg = "")
    {
        SoundController.Instance.play_ClickAnswerChoose();
        ConformationPopup.SetActive(isshow);
        txt_ConformationMessage.text = Msg;
        TheMethod = method;
    }

    #endregion

    #region result-panel
    /// <summary>
    /// When isnext is true, the answer was correct before step 15: it shows the current step's
    /// prize and the Next button. Otherwise the game is over, and it shows the prize kept, shows an
    /// ad and logs the milestone.
    /// </summary>
    void ShowResultPopup(bool isshow, bool isnext, string Msg = "")
    {
        ResultPopup.SetActive(isshow);
        txt_ResultMessage.text = Msg;
        ButtonResultNext.SetActive(isnext);
        if (isnext)
        {
            // CurrQueNo must be a key from 1 to 15 here, or the dictionary lookup throws.
            txt_WonAmount.text = rs_pricelist[CurrQueNo];
            SoundController.Instance.Play_GeneralBg();

        }
        else
        {
            string WonAmount;
            // Milestones: a wrong answer up to step 5 keeps nothing, steps 6-10 keep step 5's prize,
            // 11-15 keep step 10's, and only a right answer at step 15 wins the top prize.
            if (CurrQueNo >= 1 && CurrQueNo <= 5)
            {
                WonAmount = "0";
            }
            else if (CurrQueNo >= 6 && CurrQueNo <= 10)
            {
                WonAmount = rs_pricelist[5];
            }
            else if (CurrQueNo >= 11 && savedclickedanswer + 1 != CurrentQuestion.Answer)
            {
                // savedclickedanswer still holds the last confirmed pick. Example: a wrong pick at
                // step 12 keeps step 10's prize, while a correct pick reaches here only at step 15
                // and falls through to step 15's prize.
                WonAmount = rs_pricelist[10];
            }
            else
            {
                WonAmount = rs_pricelist[15];
            }
            txt_WonAmount.text = WonAmount;
            VTAdManager.ShowInterstitialAd();
            GoogleAnalytics.Client.SendEventHit("Android-Milestone-Achived", WonAmount, WonAmount);

        }

    }
    /// <summary>
    /// The next question loads before CurrQueNo is raised. Example: after a correct step 3, Next
    /// shows a new question and moves the marker to step 4.
    /// </summary>
    public void Button_ResultNext()
    {
        ResultPopup.SetActive(false);
        LoadNextQuestion();
        CurrQueNo = CurrQueNo + 1;
        SetQuestioninScorepanel(CurrQueNo);
    }
    /// <summary>
    /// Shows the Next button again after a final result hid it, returns to the main screen and may
    /// offer the rate dialog.
    /// </summary>
    public void Button_ResultHome()
    {
        SoundController.Instance.play_KBCtitle();
        SoundController.Instance.Play_GeneralBg();
        ButtonResultNext.SetActive(true);
        ResultPopup.SetActive(false);
        ChangeScreen(GAMESCREENS.MAINSCREEN);
        ShowRateDialogPopUp();
    }
    #endregion
    #endregion

    /// <summary>
    /// A held primary mouse button closes an open score panel unless the pointer is over it. Escape
    /// on the main screen opens the exit dialog only when no exit or rate dialog is already open.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButton(0))
        {
            if (isscorepanelopen && !_ispointerinscorepanel)
            {
                OpenCloseScorePanel(false);
                
            }
        }
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (CurrentScreen == GAMESCREENS.MAINSCREEN)
            {
                if (!isexitdialog)
                {
                    if (!isRatedialogopen)
                    ShowExitPopup();
                }
            }
        }
    }

    private AndroidDialog dialog;
    private bool isexitdialog;

    /// <summary>
    /// isexitdialog blocks a second exit dialog until OnDialogClose clears it.
    /// </summary>
    void ShowExitPopup()
    {
        dialog = AndroidDialog.Create("Exit Game", "Are you sure you want to exit?");
        dialog.ActionComplete += OnDialogClose;
        isexitdialog = true;
    }

    /// <summary>
    /// Every result clears the flag and removes this handler; only YES quits.
    /// </summary>
    private void OnDialogClose(AndroidDialogResult result)
    {
        switch (result)
        {
            case AndroidDialogResult.YES:
                Application.Quit();
                break;

            case AndroidDialogResult.NO:
                break;
        }
        isexitdialog = false;
        dialog.ActionComplete -= OnDialogClose;

    }

    string rateText = "If you enjoy KBC 2017 : English Quiz, please take a moment to rate it.Thanks for your support!";

    string rateUrl = "market://details?id=com.example.quizgame";
    
    /// <summary>
    /// Kept only in memory, so the count starts again each session.
    /// </summary>
    private int ratecounter;

    private bool isRatedialogopen;





    /// <summary>
    /// Unless PlayerPrefs israted is 1, it shows the rate dialog on every second return home in a
    /// session. Example: returns 1, 2, 3 and 4 count 1, 2 (shown, reset to 0), 1 and 2 (shown).
    /// </summary>
    void ShowRateDialogPopUp()
    {
        if (PlayerPrefs.GetInt("israted", 0) == 1)
        {
            return;
        }
        ratecounter++;
        if (ratecounter % 2 == 0)
        {
            GoogleAnalytics.Client.SendEventHit("Android=Show Rate Popup ", "Show Rate Popup", "Show Rate Popup");
            ratecounter = 0;
            AndroidRateUsPopUp dialog = AndroidRateUsPopUp.Create("Rate Us", rateText, rateUrl);
            dialog.ActionComplete += OnRatePopUpClose;
            isRatedialogopen = true;
        }
        
    }

    /// <summary>
    /// Each handled result clears isRatedialogopen so Escape can open the exit dialog again; only
    /// RATED stops later prompts.
    /// </summary>
    private void OnRatePopUpClose(AndroidDialogResult result)
    {

        switch (result)
        {
            case AndroidDialogResult.RATED:
                Debug.Log("RATED button pressed");
                PlayerPrefs.SetInt("israted", 1);
                isRatedialogopen = false;
                GoogleAnalytics.Client.SendEventHit("Android=Rate Popup -Rated", "Rate Popup -Rated", "Rate Popup -Rated");
                break;          
            case AndroidDialogResult.REMIND:
                Debug.Log("REMIND button pressed");
                isRatedialogopen = false;
                GoogleAnalytics.Client.SendEventHit("Android=Rate Popup -REMIND", "Rate Popup -REMIND", "Rate Popup -REMIND");
                break;            
            case AndroidDialogResult.DECLINED:
                Debug.Log("DECLINED button pressed");
                isRatedialogopen = false;
                GoogleAnalytics.Client.SendEventHit("Android=Rate Popup -DECLINED", "Rate Popup -DECLINED", "Rate Popup -DECLINED");
                break;
        }
    }

    float[] PollDistribution()
    {
        //answer is 0.6 to 0.8
        //remainging 20-40%
        // give one 2-20%

        float[] pollarray = new float[4];
        // The correct answer gets 60 to 80 percent, and the two middle shares are each at most
        // half of what is left at the time.
        float fans = UnityEngine.Random.Range(0.6f, 0.8f);
        pollarray[0] = fans;
        float wrongans = 1 - fans;
        pollarray[1] = UnityEngine.Random.Range(0.02f, wrongans / 2);
        wrongans -= pollarray[1];
        pollarray[2] = UnityEngine.Random.Range(0.02f, wrongans / 2);
        wrongans -= pollarray[2];
        // The last share takes the remainder, so the four always sum to 1. Example: fans 0.7
        // leaves 0.3; element 1 drawn as 0.1 leaves 0.2; element 2 drawn as 0.05 leaves 0.15 for
        // element 3.
        pollarray[3] = wrongans;
        return pollarray;
    }

    /// <summary>
    /// Maps the 1-based Answer to a letter; any value other than 1, 2 or 3 gives D.
    /// </summary>
    string getAnswerinABC
    {
        get
        {
            if (CurrentQuestion.Answer == 1)
            {
                return "A";
            }
            else if (CurrentQuestion.Answer == 2)
            {
                return "B";
            }
            else if (CurrentQuestion.Answer == 3)
            {
                return "C";
            }
            else
            {
                return "D";
            }
        }
    }


}
