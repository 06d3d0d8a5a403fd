/*
 * Drives whole runs through the static Play helpers and checks the rewarded revive and its
 * countdown, when interstitials and banners appear, the VIP purchase, restore and the review
 * prompt. Each test starts with Load and its saved key=value pairs, then asserts on shown objects,
 * texts, saved values, UI positions and the lines captured by Output.
 */
using CompleteProject;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Play;

public class AdsAndPurchaseTests
{
    /// <summary>
    /// Assert.Equal compares this struct field by field, so a position must match exactly.
    /// </summary>
    static Vector2 Position(string name) => Scene.Find(name).GetComponent<RectTransform>().anchoredPosition;

    [Fact]
    public void TheRewardedVideoRevivesThePlayerOnHisPlatformOnceARun()
    {
        Load("TutorialDone=1");
        StartRun();
        Miss();
        Click("Home");
        StartRun();
        Land();
        Miss();
        Assert.True(Shown("Revive") && Shown("CountDown"));
        Assert.Equal(new Vector2(0, -59), Position("Restart"));
        var platform = P.m_CurrentPlatform;
        var printed = Output(() => { Click("Revive"); Until(() => Game.GameState == GameManager.State.PLAYING); });
        Assert.Contains("ad: rewarded video played", printed);
        // Split gives one more piece than there are matches, so 2 means exactly one banner line in
        // the captured output.
        Assert.Equal(2, printed.Split("ad: banner at").Length); // one revive, one new banner
        Assert.Equal(platform, P.m_CurrentPlatform);
        Assert.InRange(Vector3.Distance(P.transform.position, platform.m_SpawnSocket.transform.position), 0, 0.05f);
        Assert.InRange(Vector3.Distance(CameraFollow.Instance.transform.position, P.transform.position), 0, 0.05f);
        Frames(1);
        Assert.True(Shown("Hud") && !Shown("GameOver"));
        Miss();
        Assert.False(Shown("Revive"));
    }

    [Fact]
    public void TheReviveCountdownPausesDuringAnInterstitialAndHidesTheButtonAtZero()
    {
        Load("TutorialDone=1");
        StartRun();
        for (int i = 0; i < 2; i++) { Miss(); Click("Restart"); }
        Assert.Contains("ad: interstitial shown", Output(Miss));
        Seconds(2.9f);
        // The text still reads 5 at 2.9 s and only 3 at 5 s, so the count advanced about two
        // seconds; the fill range brackets 3/5 = 0.6.
        Assert.Equal("5", Text("CountDownText"));
        Seconds(2.1f);
        Assert.Equal("3", Text("CountDownText"));
        Assert.InRange(Scene.Find("CountDownFill").GetComponent<UnityEngine.UI.Image>().fillAmount, 0.55f, 0.65f);
        // 3.1 s more takes the count past zero, after which the button is gone and Restart sits at
        // the origin instead of (0, -59).
        Seconds(3.1f);
        Assert.False(Shown("Revive"));
        Assert.Equal(Vector2.zero, Position("Restart"));
    }

    [Fact]
    public void AnInterstitialShowsEveryThirdGameOverAndEverySecondFromAHundredPoints()
    {
        Load("TutorialDone=1");
        StartRun();
        string GameOver(int score)
        {
            Game.AddScore("BONUS +", score);
            var printed = Output(Miss);
            Assert.Equal(new Vector2(0, 153), Position("BottomButtons"));
            Click("Restart");
            return printed;
        }
        // Game overs one and two show no interstitial and the third does; with 100 points the
        // fourth shows none and the fifth shows one.
        Assert.DoesNotContain("interstitial", GameOver(0) + GameOver(0));
        Assert.Contains("ad: interstitial shown", GameOver(0));
        Assert.DoesNotContain("interstitial", GameOver(100));
        Assert.Contains("ad: interstitial shown", GameOver(100));
    }

    [Fact]
    public void TheVipButtonAsksTheStoreWhichAnswersUnpaid()
    {
        Load("TutorialDone=1");
        Assert.Contains("billing: vipaccess not paid", Output(() => Click("Vip")));
        Assert.Null(Saved("vipaccess"));
        Assert.True(Shown("Vip"));
    }

    [Fact]
    public void APaidVipUnlocksEveryCharacterAndEndsTheAdsForGood()
    {
        Load("TutorialDone=1");
        // The purchase is handed straight to ProcessPurchase with a vipaccess product, as if the
        // store had confirmed it.
        IAPManager.Instance.ProcessPurchase(new PurchaseEventArgs(new Product(new ProductDefinition("vipaccess"))));
        Assert.Equal(("1", "1"), (Saved("vipaccess"), Saved("CharacterPreset_Blue")));
        Assert.False(Shown("Vip"));
        Restart();
        Assert.False(Shown("Vip"));
        var printed = Output(() =>
        {
            StartRun();
            // Three restarts and a final miss make four game overs, passing the third, where an
            // interstitial would otherwise show.
            for (int i = 0; i < 3; i++) { Miss(); Click("Restart"); }
            Miss();
        });
        Assert.DoesNotContain("ad: banner", printed);
        Assert.DoesNotContain("interstitial", printed);
        // Without ads the buttons sit at y 80, against y 153 in the interstitial test above.
        Assert.Equal(new Vector2(0, 80), Position("BottomButtons"));
    }

    [Fact]
    public void RestoringPurchasesReportsThatThisBuildNeedsNone()
    {
        Load("TutorialDone=1");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", Output(() => Click("Restore"), error: true));
    }

    [Fact]
    public void ANewBestAfterTwoGamesAsksForAReviewUntilRated()
    {
        // GamesPlayed starts at 2 so this first run already counts as after two games.
        Load("TutorialDone=1", "GamesPlayed=2");
        StartRun();
        Land();
        Miss();
        Assert.True(Shown("ReviewPrompt"));
        Assert.False(Shown("CountDown"));
        Click("Rate");
        Assert.Equal("1", Saved("ReviewDoneAndroid"));
        Assert.False(Shown("ReviewPrompt"));
        Click("Restart");
        Game.AddScore("BONUS +", 100);
        Miss();
        Assert.False(Shown("ReviewPrompt"));
    }
}
