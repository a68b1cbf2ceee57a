using System;
using System.IO;
using System.Linq;
using UnionAssets.FLE;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    Scene scene;

    /// <summary>
    /// Each test instance gets a unique folder; the PlayerPrefs file and the copied database live
    /// there, so nothing carries over between tests.
    /// </summary>
    public GameTests() => Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "quiz-" + Guid.NewGuid());

    /// <summary>
    /// Calling this a second time in a test rebuilds the scene like a restart while keeping the
    /// same folder and its saved prefs and database. The two 0.05 s frames of Wait(0.1f) let work
    /// deferred by a frame, such as the sign-in coroutine, finish first.
    /// </summary>
    void Start()
    {
        scene = new Scene();
        Wait(0.1f);
    }

    /// <summary>
    /// Runs round(seconds × 20) frames: Wait(0.5f) is 10 frames and Wait(1.9f) is 38, so
    /// Engine.time moves by exactly the requested seconds.
    /// </summary>
    static void Wait(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds * 20); frame++) Engine.Frame(0.05f);
    }

    void Click(params string[] names)
    {
        // Each name goes through Scene.Command, so a name that is not clickable (hidden, behind a
        // popup, or not interactable) only prints a line and is skipped.
        foreach (var name in names) scene.Command(name);
    }

    /// <summary>
    /// First throws if no object has that name; the text is read even when the object is hidden.
    /// </summary>
    static string Text(string name) => Engine.objects.First(o => o.name == name).GetComponent<Text>().text;
    /// <summary>
    /// True if any object of that name is active in the hierarchy, which matters for names used
    /// twice, such as Home.
    /// </summary>
    static bool Shown(string name) => Engine.objects.Any(o => o.name == name && o.activeInHierarchy);
    bool Clickable(string name) => scene.Clickable().Any(o => o.name == name);
    /// <summary>
    /// The highlight sits under one ladder step, so its parent's name reads "Step1" to "Step15";
    /// the scene places it under the last child built, Step1.
    /// </summary>
    string Step => scene.ui.selectedQuestion.parent.gameObject.name;
    static Questions Question(int id) => new DataService("KBCDB2.s3db").GetQuestionbyId(id).First();
    /// <summary>
    /// Takes the first database question whose Opt1 equals the text shown in option A.
    /// </summary>
    static Questions Current => new DataService("KBCDB2.s3db").GetAllQuestions().First(q => q.Opt1 == Text("OptionA"));
    /// <summary>
    /// Answer is 1-based. The right letter is index answer − 1; the wrong one is answer % 4, the
    /// next option wrapping round: answer 4 gives right "D" and wrong "A", answer 2 gives "B" and
    /// "C".
    /// </summary>
    static string Letter(bool right)
    {
        int answer = Current.Answer;
        return "ABCD"[right ? answer - 1 : answer % 4].ToString();
    }

    /// <summary>
    /// Answers right, confirms and moves on until the current question number reaches the step.
    /// </summary>
    void Reach(int step)
    {
        while (UIController.CurrQueNo < step) Click(Letter(true), "Yes", "Next");
    }

    /// <summary>
    /// The score saved before start must reach the leaderboard. The second Start leaves the
    /// database's set write time unchanged, which shows the file is copied only when it is missing.
    /// </summary>
    [Fact]
    public void StartCopiesTheDatabaseOnceConnectsAndSubmitsTheSavedScore()
    {
        PlayerPrefs.SetInt("LBscore", 700);
        var db = Path.Combine(Application.persistentDataPath, "KBCDB2.s3db");
        Start();
        Assert.True(File.Exists(db));
        Assert.Equal("Player connected", UM_ExampleStatusBar.text);
        Assert.True(Shown("MainScreen"));
        Assert.False(Shown("PlayScreen"));
        Click("Leaderboard");
        Assert.Contains("leaderboard TopPlayers: 700", Engine.said);
        var written = new DateTime(2001, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(db, written);
        Start();
        Assert.Equal(written, File.GetLastWriteTimeUtc(db));
    }

    /// <summary>
    /// Half a second in, the question is only partly typed; by 1.1 s it is complete. The waiting
    /// loop sounds only after the further 1.2 s.
    /// </summary>
    [Fact]
    public void PlayTypesTheFirstQuestionInAtStepOne()
    {
        Start();
        Click("Play");
        var q = Question(1);
        Wait(0.5f);
        Assert.InRange(Text("Question").Length, 1, q.Question.Length - 1);
        Wait(0.6f);
        Assert.True(Shown("PlayScreen"));
        Assert.Equal("Step1", Step);
        Assert.Equal(q.Question, Text("Question"));
        Assert.Equal(new[] { q.Opt1, q.Opt2, q.Opt3, q.Opt4 }, "ABCD".Select(l => Text("Option" + l)));
        Assert.All(new[] { "5050", "Audience", "Phone", "Swap" }, l => Assert.True(Clickable(l) && !Shown(l + " used")));
        Assert.Contains("sound: Clip_Newquestion", Engine.said);
        Assert.DoesNotContain("sound: clip_LoopWaitingforAnswerwave", Engine.said);
        Wait(1.2f);
        Assert.Contains("sound: clip_LoopWaitingforAnswerwave", Engine.said);
    }

    /// <summary>
    /// Answering No must leave the whole view exactly as it was. A right first answer shows 2,000
    /// and saves 100; the wrong second answer shows 0, hides Next and shows an ad.
    /// </summary>
    [Fact]
    public void AnAnswerIsConfirmedThenJudged()
    {
        Start();
        Click("Play");
        string right = Letter(true), option = Text("Option" + right), before = scene.View();
        Click(right);
        Assert.Equal("Are you sure \"" + option + "\" is Correct Answer?", Text("ConfirmMessage"));
        Click("No");
        Assert.Equal(before, scene.View());
        Click(right, "Yes");
        Assert.Equal(option + "\n is Correct Answer.", Text("ResultMessage"));
        Assert.Equal("2,000", Text("WonAmount"));
        Assert.True(Clickable("Next"));
        Assert.Equal(100, PlayerPrefs.GetInt("LBscore"));
        Assert.DoesNotContain("ad shown", Engine.said);
        Click("Next");
        right = Text("Option" + Letter(true));
        Click(Letter(false), "Yes");
        Assert.Equal("It's wrong answer. \n Correct answer is : " + right, Text("ResultMessage"));
        Assert.Equal("0", Text("WonAmount"));
        Assert.False(Shown("Next"));
        Assert.Contains("ad shown", Engine.said);
    }

    /// <summary>
    /// Each row gives the step reached before a wrong answer and the amount the result popup must
    /// then show.
    /// </summary>
    [Theory]
    [InlineData(5, "0")]
    [InlineData(10, "40,000")]
    [InlineData(15, "15,00,000")]
    public void AWrongAnswerKeepsTheLastMilestone(int step, string kept)
    {
        Start();
        Click("Play");
        Reach(step);
        Click(Letter(false), "Yes");
        Assert.Equal(kept, Text("WonAmount"));
    }

    /// <summary>
    /// Step 2 brings question 2; a right answer at step 15 ends the game with no Next button.
    /// </summary>
    [Fact]
    public void NextClimbsTheLadderAndStepFifteenWinsTheGame()
    {
        Start();
        Click("Play");
        Click(Letter(true), "Yes", "Next");
        Assert.Equal("Step2", Step);
        Assert.Equal(Question(2).Opt1, Text("OptionA"));
        Reach(15);
        Assert.Equal("Step15", Step);
        Click(Letter(true), "Yes");
        Assert.EndsWith("Congratulation you won Game.", Text("ResultMessage"));
        Assert.Equal("3 Crore", Text("WonAmount"));
        Assert.False(Shown("Next"));
    }

    /// <summary>
    /// 50-50 keeps the right option, blanks exactly two of the others, marks itself used and stops
    /// being clickable.
    /// </summary>
    [Fact]
    public void FiftyFiftyBlanksTwoWrongOptionsOnce()
    {
        Start();
        Click("Play");
        string right = Letter(true), option = Text("Option" + right);
        Click("5050", "Yes");
        Assert.Equal(option, Text("Option" + right));
        Assert.Equal(2, "ABCD".Count(l => Text("Option" + l) == ""));
        Assert.True(Shown("5050 used"));
        Assert.False(Clickable("5050"));
    }

    /// <summary>
    /// The right option must get 60 to 80 percent, and the four shown percentages may sum to 98 to
    /// 102, leaving room for rounding. After Home, Yes and Play, a poll opened in the new game is
    /// hidden by moving to the next question.
    /// </summary>
    [Fact]
    public void AudiencePollFavoursTheRightOptionUntilClosedOrNext()
    {
        Start();
        Click("Play");
        int right = Current.Answer - 1;
        Click("Audience", "Yes");
        var percents = "ABCD".Select(l => int.Parse(Text("Poll" + l).TrimEnd('%'))).ToArray();
        Assert.InRange(percents[right], 60, 80);
        Assert.InRange(percents.Sum(), 98, 102);
        Click("Close");
        Assert.False(Shown("AudiencePoll"));
        Click("Home", "Yes", "Play", "Audience", "Yes");
        Click(Letter(true), "Yes", "Next");
        Assert.False(Shown("AudiencePoll"));
    }

    /// <summary>
    /// Clicks take no time, so the call starts at 0 s: the letter appears between 1.9 and 2.1 s,
    /// the call panel closes between 5.0 and 5.2 s, and the friend's answer stays until Next. In
    /// the second game the question is answered before 2 s, and 5.1 s later neither panel has come
    /// back.
    /// </summary>
    [Fact]
    public void PhoneAFriendGivesTheLetterAfterTwoSecondsAndKeepsIt()
    {
        Start();
        Click("Play");
        string right = Letter(true);
        Click("Phone", "Yes");
        Assert.True(Shown("Call"));
        Assert.Equal("", Text("CallText"));
        Wait(1.9f);
        Assert.Equal("", Text("CallText"));
        Wait(0.2f);
        Assert.Equal(right, Text("CallText"));
        Wait(2.9f);
        Assert.True(Shown("Call"));
        Wait(0.2f);
        Assert.False(Shown("Call"));
        Assert.Equal(right, Text("FriendSays"));
        Assert.True(Shown("FriendSays"));
        Click(right, "Yes", "Next");
        Assert.False(Shown("FriendSays"));
        Click("Home", "Yes", "Play", "Phone", "Yes");
        Click(Letter(true), "Yes", "Next");
        Wait(5.1f);
        Assert.False(Shown("Call") || Shown("FriendSays"));
    }

    /// <summary>
    /// The swap brings question 2 but leaves the ladder on step 1.
    /// </summary>
    [Fact]
    public void QuestionSwapKeepsTheStep()
    {
        Start();
        Click("Play", "Swap", "Yes");
        Assert.Equal(Question(2).Opt1, Text("OptionA"));
        Assert.Equal("Step1", Step);
        Assert.True(Shown("Swap used"));
    }

    /// <summary>
    /// The panel slides between x −510 and −300 in under 0.3 s. With it open, tapping answer A
    /// shuts the panel and still opens the confirmation.
    /// </summary>
    [Fact]
    public void ScorePanelOpensShutsAndShutsOnAPressOutside()
    {
        Start();
        Click("Play", "Score");
        Wait(0.3f);
        Assert.Equal(-300, scene.ui.panel_Score.localPosition.x);
        Click("Score");
        Wait(0.3f);
        Assert.Equal(-510, scene.ui.panel_Score.localPosition.x);
        Click("Score");
        Wait(0.3f);
        Click("A");
        Wait(0.3f);
        Assert.Equal(-510, scene.ui.panel_Score.localPosition.x);
        Assert.True(Shown("Confirm"));
    }

    /// <summary>
    /// No keeps the game; Yes returns to the main screen, plays the result loop and shows an ad.
    /// </summary>
    [Fact]
    public void HomeAsksBeforeLeavingTheGame()
    {
        Start();
        Click("Play", "Home");
        Assert.Equal("Are you sure? you want to leave the game ?", Text("ConfirmMessage"));
        Click("No");
        Assert.True(Shown("PlayScreen"));
        Click("Home", "Yes");
        Assert.True(Shown("MainScreen"));
        Assert.False(Shown("PlayScreen") || Shown("Confirm"));
        Assert.Contains("sound: clip_LoopResultpopupwave", Engine.said);
        Assert.Contains("ad shown", Engine.said);
    }

    /// <summary>
    /// Lose plays one wrong answer and goes Home from the result popup. The second Home asks for a
    /// rating; Escape leaves the native dialog open and REMIND closes it. Two more losses ask
    /// again, and after RATED even a restarted scene asks no more.
    /// </summary>
    [Fact]
    public void EverySecondHomeFromAResultAsksForARatingUntilRated()
    {
        void Lose()
        {
            Click("Play");
            Click(Letter(false), "Yes", "Home");
        }
        Start();
        Lose();
        Assert.True(Shown("MainScreen"));
        Assert.Contains("sound: clip_title", Engine.said);
        Assert.Empty(NativeDialog.open);
        Lose();
        Assert.Equal("Rate Us", Assert.Single(NativeDialog.open).title);
        Click("Escape");
        Assert.Single(NativeDialog.open);
        Click("REMIND");
        Assert.Empty(NativeDialog.open);
        Lose();
        Lose();
        Click("RATED");
        Start();
        Lose();
        Lose();
        Assert.Empty(NativeDialog.open);
    }

    /// <summary>
    /// Each press flips the volume between 0 and 1 and the image between the matching sprites.
    /// </summary>
    [Fact]
    public void SoundTogglesTheVolumeAndItsImage()
    {
        Start();
        Click("Sound");
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal("SoundOff", scene.ui.Img_Sound.sprite.name);
        Click("Sound");
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal("SoundOn", scene.ui.Img_Sound.sprite.name);
    }

    /// <summary>
    /// The Rate button must open the store page.
    /// </summary>
    [Fact]
    public void RateOpensTheStorePage()
    {
        Start();
        Click("Rate");
        Assert.Contains("URL opened: https://play.google.com/store/apps/details?id=com.example.quizgame", Engine.said);
    }

    /// <summary>
    /// One right answer's score of 100 is what the leaderboard then shows.
    /// </summary>
    [Fact]
    public void LeaderboardShowsTheSubmittedScore()
    {
        Start();
        Click("Play");
        Click(Letter(true), "Yes", "Home", "Leaderboard");
        Assert.Equal("leaderboard TopPlayers: 100", Engine.said.Last());
    }

    /// <summary>
    /// Share only plays the tick sound, as the last report shows.
    /// </summary>
    [Fact]
    public void ShareTicks()
    {
        Start();
        Click("Share");
        Assert.Equal("sound: Clip_TikButton", Engine.said.Last());
    }

    /// <summary>
    /// Two back presses on the main screen leave one Exit Game dialog; on the play screen the key
    /// opens none; YES on the main screen quits.
    /// </summary>
    [Fact]
    public void BackKeyAsksToExitFromTheMainScreenOnly()
    {
        Start();
        Click("Escape", "Escape");
        Assert.Equal("Exit Game", Assert.Single(NativeDialog.open).title);
        Click("NO");
        Assert.Empty(NativeDialog.open);
        Click("Play", "Escape");
        Assert.Empty(NativeDialog.open);
        Click("Home", "Yes", "Escape", "YES");
        Assert.True(Engine.quit);
    }

    /// <summary>
    /// A restart after starting a game begins at question 2, so the question played is saved on
    /// Play.
    /// </summary>
    [Fact]
    public void PlayAfterARestartGoesOnFromTheSavedQuestion()
    {
        Start();
        Click("Play");
        Start();
        Click("Play");
        Assert.Equal(Question(2).Opt1, Text("OptionA"));
    }

    [Fact]
    public void EveryQuestionIsAskedBeforePlayWrapsToTheFirst()
    {
        // Starting from saved question n − 2, the game asks n − 2, n − 1 and n, then wraps to
        // question 1.
        int n = new DataService("KBCDB2.s3db").TotalQuestionsCount();
        PlayerPrefs.SetInt("LastplayedQuestion", n - 2);
        Start();
        Click("Play");
        foreach (var id in new[] { n - 2, n - 1, n, 1 })
        {
            Assert.Equal(Question(id).Opt1, Text("OptionA"));
            Click(Letter(true), "Yes", "Next");
        }
    }

    /// <summary>
    /// Calls the light animation directly and checks that its configured clip name is the one
    /// played.
    /// </summary>
    [Fact]
    public void QuestionLightsPlayTheirClip()
    {
        Start();
        scene.lights.AnimateQuestionLight();
        Assert.Equal("animation: QuestionLightsBlink", Engine.said.Last());
    }
}
