// Stand-ins for services that are not rebuilt: the game services and their sign-in (UnionAssets.FLE,
// VTGameserviceManager), the native Android dialogs, Google Analytics and the ad manager (VTAdManager).
// Each lets the game run and says what it was asked.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UnionAssets.FLE
{
    public class UM_GameServiceManager
    {
        public static UM_GameServiceManager Instance = new UM_GameServiceManager();
        string leaderboard;
        long score;

        /// <summary>Signs in a frame later, as on a device, once the caller has subscribed.</summary>
        public void Connect() => Engine.StartCoroutine(null, null, Connecting());

        IEnumerator Connecting()
        {
            yield return null;
            VTGameserviceManager.OnPlayerConnected?.Invoke();
        }

        public void SubmitScore(string leaderboardId, long score)
        {
            leaderboard = leaderboardId;
            this.score = score;
            Debug.Log("score submitted: " + leaderboardId + " " + score);
        }

        public void ShowLeaderBoardsUI() => Engine.Say("leaderboard " + leaderboard + ": " + score);
    }

    public static class UM_ExampleStatusBar { public static string text = ""; }
}

public static class VTGameserviceManager
{
    public static Action OnPlayerConnected, OnPlayerDisconnected;
}

public static class VTAdManager
{
    public static void Init() => Debug.Log("ads ready");
    public static void ShowInterstitialAd() => Engine.Say("ad shown");
}

public class GoogleAnalytics
{
    public static GoogleAnalytics Client = new GoogleAnalytics();
    public void SendEventHit(string category, string action, string label) => Debug.Log("analytics: " + category + " | " + action + " | " + label);
}

public enum AndroidDialogResult { YES, NO, RATED, REMIND, DECLINED }

/// <summary>A native dialog: it stays open until the player answers it with one of its answers.</summary>
public class NativeDialog
{
    public static readonly List<NativeDialog> open = new List<NativeDialog>();
    public readonly string title, message;
    public readonly AndroidDialogResult[] answers;
    public event Action<AndroidDialogResult> ActionComplete;

    protected NativeDialog(string title, string message, params AndroidDialogResult[] answers)
    {
        this.title = title;
        this.message = message;
        this.answers = answers;
        open.Add(this);
    }

    public virtual void Answer(AndroidDialogResult result)
    {
        open.Remove(this);
        ActionComplete?.Invoke(result);
    }
}

public class AndroidDialog : NativeDialog
{
    AndroidDialog(string title, string message) : base(title, message, AndroidDialogResult.YES, AndroidDialogResult.NO) { }
    public static AndroidDialog Create(string title, string message) => new AndroidDialog(title, message);
}

public class AndroidRateUsPopUp : NativeDialog
{
    readonly string url;
    AndroidRateUsPopUp(string title, string message, string url)
        : base(title, message, AndroidDialogResult.RATED, AndroidDialogResult.REMIND, AndroidDialogResult.DECLINED) { this.url = url; }
    public static AndroidRateUsPopUp Create(string title, string message, string url) => new AndroidRateUsPopUp(title, message, url);

    public override void Answer(AndroidDialogResult result)
    {
        if (result == AndroidDialogResult.RATED) Application.OpenURL(url);
        base.Answer(result);
    }
}
