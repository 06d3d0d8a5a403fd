using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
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
    public static void Load(params string[] prefs) => LoadFrom(NoServer, prefs);

    public static void LoadFrom(string promoUrl, params string[] prefs)
    {
        if (Prefs != null) File.Delete(Prefs);
        Prefs = Path.GetTempFileName();
        File.WriteAllLines(Prefs, prefs);
        Restart(promoUrl);
    }

    /// <summary>Serves these files on 127.0.0.1 (the cross-promotion server), each answer half a
    /// second late, and returns its URL.</summary>
    public static string Serve(params (string name, byte[] body)[] files)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        new Thread(() =>
        {
            while (true)
            {
                var context = server.GetContext();
                Thread.Sleep(500);
                var file = files.FirstOrDefault(f => "/" + f.name == context.Request.Url.AbsolutePath);
                context.Response.StatusCode = file.body == null ? 404 : 200;
                if (file.body != null) context.Response.OutputStream.Write(file.body);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
        return url;
    }

    /// <summary>Runs frames until done, giving the servers real time to answer.</summary>
    public static void Wait(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++) Tick();
        Assert.True(done());
    }

    /// <summary>One frame, then 10 ms of real time for the servers.</summary>
    public static void Tick()
    {
        Frames(1);
        Thread.Sleep(10);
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

    public static void Near(float expected, float actual, float tolerance = 0.01f) =>
        Assert.InRange(actual, expected - tolerance, expected + tolerance);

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
