using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scene as the example loads it, each test with its own PlayerPrefs file.</summary>
static class Play
{
    public const string NoServer = "http://127.0.0.1:9/";
    public static string Prefs;

    public static GameManager Game => GameManager.Instance;
    public static Player P => Player.Instance;

    /// <summary>A first start with these saved lines (key=value), up to the menu.</summary>
    public static void Load(params string[] prefs)
    {
        Prefs = Path.GetTempFileName();
        File.WriteAllLines(Prefs, prefs);
        Restart();
    }

    /// <summary>The program starts again on the same saved data.</summary>
    public static void Restart(string promoUrl = NoServer)
    {
        UnityEngine.Random.InitState(3);
        Scene.Load(Prefs, promoUrl);
        Frames(30);
    }

    public static void Frames(int count) => Program.Frames(count);
    public static void Seconds(float seconds) => Frames((int)Math.Round(seconds * 60));
    public static void Key(KeyCode key) => Host.Frame(Program.FrameTime, key);
    public static void Click(string name) { Assert.True(Scene.Click(name), name); Frames(1); }
    public static string Text(string name) => Scene.Find(name).GetComponent<Text>().text;
    public static bool Shown(string name) => Scene.Find(name).activeInHierarchy;
    public static string Saved(string key) => PlayerPrefs.GetString(key, null);

    public static void Until(Func<bool> done, int frames = 600)
    {
        for (int i = 0; i < frames && !done(); i++) Frames(1);
        Assert.True(done());
    }

    public static void StartRun() => Click("Start");

    /// <summary>Takes the moving crystals and between-coins off the level.</summary>
    public static void ClearBonusCoins()
    {
        foreach (var coin in Host.Objects.Select(go => go.GetComponent<Coin>()).Where(c => c != null && !c.m_IsCenterCoin).ToList())
            coin.gameObject.SetActive(false);
    }

    /// <summary>Waits for the aim guide (or the centre coin), taps and flies until landed.</summary>
    public static void Land(bool perfect = false)
    {
        if (perfect) Until(() => P.IsTargetingCenterCoin()); else Program.Aim();
        Key(KeyCode.Mouse0);
        Until(() => P.m_CurrentState == Player.State.ROTATING);
    }

    /// <summary>Taps while heading sideways, where no platform is, and waits for the game over.</summary>
    public static void Miss()
    {
        Until(() => P.m_ArrowGo.transform.forward.x > 0.95f);
        Key(KeyCode.Mouse0);
        Until(() => Game.GameState == GameManager.State.GAME_OVER);
        Frames(1);
    }

    /// <summary>What the action prints on standard output (or standard error).</summary>
    public static string Output(Action action, bool error = false)
    {
        var old = error ? Console.Error : Console.Out;
        var writer = new StringWriter();
        if (error) Console.SetError(writer); else Console.SetOut(writer);
        try { action(); }
        finally { if (error) Console.SetError(old); else Console.SetOut(old); }
        return writer.ToString();
    }
}
