/*
 * Checks the external services through what the game prints on standard output, and the promotion
 * panels through small HTTP servers that Serve starts on the loopback address. Social links pay
 * their reward once per URL and store a flag keyed by that URL. The promotion tests restart on the
 * same saved data with a served list and use Wait, which runs frames with short real-time pauses,
 * because every served answer arrives half a second late.
 */
using System.IO;
using System.Text;
using JALNOVAN;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ServicesTests
{
    /// <summary>
    /// The image tests expect this file's texture to be 16 pixels wide.
    /// </summary>
    static readonly byte[] Png = File.ReadAllBytes("../../../../stubs/promo/promo.png");
    /// <summary>An .mp4's first box (ftyp, brand isom).</summary>
    static readonly byte[] Mp4 = Encoding.ASCII.GetBytes("\0\0\0\u0018ftypisom\0\0\u0002\0isomiso2");

    /// <summary>
    /// Builds a promotion list in JSON under the given array key and source field: the first entry
    /// carries this game's bundle id in upper case, and the second names another game with the
    /// given content file, which is the one the tests expect to see.
    /// </summary>
    static byte[] List(string list, string source, string content) => Encoding.UTF8.GetBytes($@"{{""{list}"": [
        {{ ""name"": ""Us"", ""bundleId"": ""{Scene.BundleId.ToUpper()}"", ""googlePlayUrl"": ""https://store.example/us"", ""{source}"": ""us.png"" }},
        {{ ""name"": ""Them"", ""bundleId"": ""com.example.them"", ""googlePlayUrl"": ""https://store.example/them"", ""{source}"": ""{content}"" }} ]}}");

    [Fact]
    public void SocialRewardsArePaidOncePerUrlWhateverTheLinkOpens()
    {
        Load("TutorialDone=1");
        // The first link pays 50 crystals and stores 1 under a key built from its URL; its label
        // then reads Done and the button no longer takes clicks.
        Assert.Contains("open https://photos.example/arrowspin", Output(() => Click("SocialWeb")));
        Assert.Equal(("50", "1", "Done"), (Saved("PlayerCrystals"), Saved("SocIncentive_https://photos.example/arrowspin"), Text("SocialWebLabel")));
        Assert.False(Shown("SocialWebCrystal") || Scene.Click("SocialWeb"));
        // The 1.1 seconds between clicks let an app link fall back to its web address, which is
        // printed right after it.
        var printed = Output(() => { Click("SocialApp"); Seconds(1.1f); Click("SocialFacebook"); });
        Assert.Contains("open video://channel/arrowspin\nopen https://video.example/arrowspin", printed.Replace("\r", ""));
        Assert.Contains("facebook: share http://store-link.example/play-now", printed);
        printed = Output(() => { Click("SocialTwitter"); Seconds(1.1f); Click("SocialFacebookPage"); });
        Assert.Contains("open twitter://post?message=Space Spin is awesome. Play now: http://links.example/play-now\nopen https://twitter.example/arrowspin\n" +
            "open fb://page/FACEBOOK_PAGE_ID", printed.Replace("\r", ""));
        Assert.False(Scene.Click("SocialTwitter") || Scene.Click("SocialFacebookPage"));
        // Each of the five rewarded links pays 50, giving 5 × 50 = 250.
        Assert.Equal("250", Saved("PlayerCrystals"));
    }

    [Fact]
    public void LinkButtonsOpenWhatTheyNameAndAnAppLinkFallsBackToTheWebUnlessTheAppOpensMeanwhile()
    {
        Load("TutorialDone=1");
        var printed = Output(() =>
        {
            foreach (var name in new[] { "Instagram", "TwitterPage", "FacebookPage", "Website", "Channel" }) Click(name);
            // With the host paused after the clicks, no web fallback is printed for the channel
            // link.
            Host.Pause();
            Seconds(1.1f);
        });
        Assert.Equal("open https://photos.example/arrowspin\nopen twitter://user?screen_name=arrowspin\nopen fb://page/1234567890\n" +
            "open https://arrowspin.example\nopen video://channel/arrowspin\n", printed.Replace("\r", ""));
        // Here the pause comes before the click, and the web fallback is printed 1.1 seconds
        // later.
        printed = Output(() => { Host.Pause(); Click("Channel"); Seconds(1.1f); });
        Assert.Equal("open video://channel/arrowspin\nopen https://video.example/arrowspin\n", printed.Replace("\r", ""));
    }

    [Fact]
    public void FacebookIsInitialisedAndTheAppActivatedAtStartUp() =>
        Assert.Contains("facebook: initialised\nfacebook: app activated", Output(() => Load()).Replace("\r", ""));

    [Fact]
    public void PushIsInitialisedAtStartUpWithItsAppIdAndDisplayOption() =>
        Assert.Contains("push: initialised with app id YOUR_ONESIGNAL_APP_ID\npush: in-focus display Notification", Output(() => Load()).Replace("\r", ""));

    [Fact]
    public void ThePlayerSignsInAtStartUpAndTheLeaderboardShowsTheReportedBest()
    {
        Assert.Contains("sign-in: signed in", Output(() => Load("TutorialDone=1")));
        StartRun();
        Land();
        Miss();
        Click("Home");
        Assert.Contains($"leaderboard_best_score: {Game.m_HighScore}", Output(() => Click("Leaderboard")));
    }

    [Fact]
    public void AnalyticsEventsAreSentOnEnableAndOnClick()
    {
        Load("TutorialDone=1");
        StartRun();
        Assert.Contains("analytics: GameOver / Shown", Output(Miss));
        Assert.Contains("analytics: GameOver / Retry", Output(() => Click("Restart")));
    }

    [Fact]
    public void TheCrossPromotionModuleShowsAnotherGamesImageFromTheSecondStartOnly()
    {
        var url = Serve(("cross-promotion.json", List("entries", "contentSource", "them.png")), ("them.png", Png));
        LoadFrom(url, "TutorialDone=1");
        // The first start only records NotFirstStartup and shows no promotion.
        Assert.Equal("1", Saved("NotFirstStartup"));
        Assert.False(Shown("PromoVideoPlayer") || Shown("CrossPromoPanel"));
        Restart(url);
        Wait(() => Shown("CrossPromoPanel"));
        Assert.True(Shown("PromoImage"));
        // The sprite comes from the served image, and the panel's link is the other game's store
        // address.
        Assert.Equal(16, Scene.Find("PromoImage").GetComponent<Image>().sprite.texture.width);
        Assert.Equal("https://store.example/them", Scene.Find("CrossPromoPanel").GetComponent<OpenURL>().m_String);
    }

    [Fact]
    public void AVideoPromotionMutesTheMusicUntilClosedAndDuringARunItCloses()
    {
        LoadFrom(Serve(("cross-promotion.json", List("entries", "contentSource", "them.mp4"))), "TutorialDone=1", "NotFirstStartup=1");
        // 150 ticks, at least 1.5 seconds of real time, with the video file missing (a 404 answer)
        // leave the panel hidden.
        for (int i = 0; i < 150; i++) Tick();
        Assert.False(Shown("CrossPromoPanel"));
        var url = Serve(("cross-promotion.json", List("entries", "contentSource", "them.mp4")), ("them.mp4", Mp4));
        Restart(url);
        Wait(() => Shown("CrossPromoPanel"));
        var music = Scene.Find("Music").GetComponent<AudioSource>();
        // A shown video lowers the music below 0.1, and closing it brings the volume back to 0.75.
        Assert.True(Shown("PromoVideo") && music.volume < 0.1f);
        Click("ClosePromo");
        Near(0.75f, music.volume);
        Assert.False(Shown("PromoVideoPlayer"));
        Restart(url);
        // Starting a run before the promotion arrives leaves the video player hidden once it is
        // loaded, and the panel never shows.
        StartRun();
        Wait(() => !Shown("PromoVideoPlayer"));
        Assert.False(Shown("CrossPromoPanel"));
    }

    [Fact]
    public void CrossPromotionShowsAnotherGameFromItsListWithItsLink()
    {
        var url = Serve(("cross-promotion.json", List("gameList", "imgSource", "them.png")), ("them.png", Png));
        LoadFrom(url, "TutorialDone=1", "NotFirstStartup=1");
        Wait(() => Shown("GamePromoPanel"));
        // The list format with gameList and imgSource fills the separate game promotion panel,
        // whose click opens the store link.
        Assert.Equal("https://store.example/them", Scene.Find("GamePromoImage").GetComponent<OpenUrl>().m_Url);
        Assert.Contains("open https://store.example/them", Output(() => Click("GamePromoImage")));
    }
}
