// Stand-in for the engine's player and the scene file: builds the objects that the scripts' fields need,
// calls Awake and Start, runs frames in real time, prints what a player would see, and turns typed button
// names into clicks. The tests build the same Scene and step time themselves.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DG.Tweening;
using UnionAssets.FLE;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Scene
{
    public readonly UIController ui;
    public readonly LightAnimation lights;
    readonly GameObject[] popups;

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        var o = new GameObject(name, parent?.transform);
        o.SetActive(active);
        return o;
    }

    static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    static GameObject Button(string name, GameObject parent, Action click)
    {
        var o = Make(name, parent);
        o.AddComponent<Button>().onClick = click;
        return o;
    }

    public Scene()
    {
        Engine.Reset();
        NativeDialog.open.Clear();
        VTGameserviceManager.OnPlayerConnected = VTGameserviceManager.OnPlayerDisconnected = null;
        UM_ExampleStatusBar.text = "";
        AudioListener.volume = 1;
        EventSystem.current = new EventSystem();

        var audio = Make("Audio", null);
        var sound = audio.AddComponent<SoundController>();
        sound.audioBg = audio.AddComponent<AudioSource>();
        sound.audioSfx = audio.AddComponent<AudioSource>();
        sound.audiobgLoop = audio.AddComponent<AudioSource>();
        // Every clip gets its field's name and a fixed 2 s length, unlike real clips, so
        // AudioSource.isPlaying stays true 2 s after each play whatever the clip.
        foreach (var f in typeof(SoundController).GetFields())
            if (f.FieldType == typeof(AudioClip)) f.SetValue(sound, new AudioClip { name = f.Name, length = 2 });

        var u = ui = Make("UI", null).AddComponent<UIController>();
        var main = Make("MainScreen", null);
        var play = Make("PlayScreen", null, false);
        u.Screens = new[] { main, play };
        u.lastScreens = new List<UIController.GAMESCREENS>();
        Button("Play", main, u.Button_Play);
        Button("Share", main, u.Button_Share);
        u.Img_Sound = Button("Sound", main, u.Button_Sound).AddComponent<Image>();
        u.Spr_Sound = new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } };
        u.Img_Sound.sprite = u.Spr_Sound[1];
        Button("Rate", main, u.Button_Rate);
        Button("Leaderboard", main, u.Button_Leaderboard);

        Button("Home", play, u.Button_Home);
        u.PanelQuestionAnswer = Make("QuestionPanel", play);
        u.PanelQuestionAnswer.AddComponent<Animator>();
        u.tex_Question = Add<Text>("Question", u.PanelQuestionAnswer);
        u.tex_Answers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            int clicked = i;
            var letter = "ABCD"[i].ToString();
            u.tex_Answers[i] = Add<Text>("Option" + letter, Button(letter, u.PanelQuestionAnswer, () => u.Buttons_Answers(clicked))).gameObject;
        }
        u.QuestionLights = Make("QuestionLights", play);
        lights = u.QuestionLights.AddComponent<LightAnimation>();
        lights.ClipName = "QuestionLightsBlink";
        lights.LightAnimator = u.QuestionLights.AddComponent<Animator>();

        Action[] lifelines = { u.Buttons_5050, u.Button_Audiencepoll, u.Button_call, u.Button_QuestionSwap };
        u.LifelineButtons = new[] { "5050", "Audience", "Phone", "Swap" }.Select((name, i) =>
        {
            var b = Button(name, play, lifelines[i]);
            Make(name + " used", b, false);
            return b;
        }).ToArray();
        var poll = u.Audiencepollparent = Make("AudiencePoll", play, false);
        u.Polls = "ABCD".Select(l => Make("Bar" + l, poll).transform).ToArray();
        u.PollPercent = "ABCD".Select(l => Add<Text>("Poll" + l, poll)).ToArray();
        Button("Close", poll, u.Button_CloseAudiencepoll);
        u.PhoneFriendparent = Make("Call", play, false);
        u.txt_callAnswer = Add<Text>("CallText", u.PhoneFriendparent);
        u.phoneoFriendAnswer = Add<Text>("FriendSays", play, false).gameObject;

        var panel = Make("ScorePanel", play);
        u.panel_Score = (RectTransform)panel.transform;
        u.panel_Score.localPosition = new Vector3(-510, 0, 0);
        Button("Score", panel, u.Button_OpenScorePanel);
        var ladder = Make("Ladder", panel);
        u.scorePanelParent = ladder.transform;
        for (int step = 15; step >= 1; step--) Make("Step" + step, ladder);
        u.selectedQuestion = Make("Highlight", ladder.transform.GetChild(14).gameObject).transform;

        var confirm = u.ConformationPopup = Make("Confirm", null, false);
        u.txt_ConformationMessage = Add<Text>("ConfirmMessage", confirm);
        Button("Yes", confirm, u.Button_Conform_Yes);
        Button("No", confirm, u.Button_Conform_No);
        var result = u.ResultPopup = Make("Result", null, false);
        u.txt_ResultMessage = Add<Text>("ResultMessage", result);
        u.txt_WonAmount = Add<Text>("WonAmount", result);
        u.ButtonResultNext = Button("Next", result, u.Button_ResultNext);
        Button("Home", result, u.Button_ResultHome);
        popups = new[] { confirm, result };
        Engine.Boot();
    }

    static bool Under(Transform t, Transform parent) => t != null && (t == parent || Under(t.parent, parent));

    /// <summary>Active, interactable buttons; an open popup takes every tap.</summary>
    public IEnumerable<GameObject> Clickable()
    {
        var popup = popups.LastOrDefault(p => p.activeSelf);
        return Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<Button>() is Button b && b.interactable
            && (popup == null || Under(o.transform, popup.transform)));
    }

    public void Command(string command)
    {
        var dialog = NativeDialog.open.LastOrDefault();
        if (dialog != null && Enum.TryParse(command, out AndroidDialogResult answer) && dialog.answers.Contains(answer))
            dialog.Answer(answer);
        else if (command == "Escape")
        {
            Engine.keyUp = KeyCode.Escape;
            Engine.Frame(0);
        }
        else if (Clickable().FirstOrDefault(o => o.name == command) is GameObject button)
        {
            ui.ispointeronscorepanel(Under(button.transform, ui.panel_Score));
            Engine.mouse = true;
            Engine.Frame(0);
            // A Unity button fires onClick through the event system when the pointer is released
            // over it; here it is called directly, after one zero-length frame in which
            // Input.GetMouseButton reports a press, so Update sees the press before the click
            // runs.
            button.GetComponent<Button>().onClick();
        }
        else Console.WriteLine("nothing to click: " + command);
    }

    public string View()
    {
        var view = new List<string> { "screen: " + ui.CurrentScreen + ", sound " + (AudioListener.volume > 0 ? "on" : "off")
            + " (" + ui.Img_Sound.sprite.name + "), status: " + UM_ExampleStatusBar.text };
        if (ui.Screens[1].activeSelf)
            view.Add("ladder: " + ui.selectedQuestion.parent.gameObject.name + ", score panel " + (ui.panel_Score.localPosition.x > -400 ? "open" : "shut"));
        foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
            if (o.name.EndsWith(" used")) view.Add(o.name);
            else if (o.GetComponent<Text>() is Text t) view.Add(o.name + ": " + t.text.Replace("\n", " "));
        foreach (var d in NativeDialog.open) view.Add("dialog " + d.title + ": " + d.message + " [" + string.Join(" ", d.answers) + "]");
        view.Add("buttons: " + string.Join(" ", Clickable().Select(o => o.name)));
        return string.Join("\n", view);
    }
}

public static class Player
{
    public static void Main()
    {
        var scene = new Scene();
        var lines = new ConcurrentQueue<string>();
        bool ended = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) if (line.Trim() != "") lines.Enqueue(line.Trim());
            ended = true;
        }) { IsBackground = true }.Start();

        string shown = null;
        var clock = Stopwatch.StartNew();
        double last = 0;
        while (!Engine.quit)
        {
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
            // What is shown, and the next command, wait until the tweens have come to rest.
            if (Tween.active.Count == 0)
            {
                var view = scene.View();
                if (view != shown) Console.WriteLine("\n" + (shown = view));
                bool end = ended;
                if (lines.TryDequeue(out var command)) { Console.WriteLine("> " + command); scene.Command(command); shown = null; }
                else if (end) break;
            }
            Thread.Sleep(20);
        }
    }
}
