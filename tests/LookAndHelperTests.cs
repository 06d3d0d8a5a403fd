/*
 * Checks the tutorial, aim aids and the game's look, sound, camera and quality scaling, plus the
 * debug keys, each test starting from a fresh Load. Time is counted in frames: Seconds converts at
 * 60 frames per second, Until polls one frame at a time for up to 600 frames, and Key feeds a
 * single frame with a key held. Every wait and timing check below is therefore a fixed frame
 * count, not real time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class LookAndHelperTests
{
    /// <summary>
    /// Counts only active objects with an exactly matching name, so clones that have been switched
    /// off are not included.
    /// </summary>
    static int Count(string name) => Host.Objects.Count(go => go.name == name && go.activeInHierarchy);
    /// <summary>
    /// A property, so it reads the CameraFollow instance that is current after each Load.
    /// </summary>
    static Transform Camera => CameraFollow.Instance.transform;

    [Fact]
    public void TheFirstRunTeachesThreeShotsThenSavesTheTutorialAsDone()
    {
        // Without a TutorialDone key this is treated as a first run, so the tutorial plays.
        Load();
        StartRun();
        // The first tap only starts the circling; the three taught shots follow.
        Key(KeyCode.Mouse0);
        Assert.Equal(Player.State.ROTATING, P.m_CurrentState);
        for (int shot = 0; shot < 3; shot++)
        {
            Program.Aim();
            // While the arrow is on target, the tutorial freezes time at scale 0 and asks for a
            // tap; the tap sets the scale back to 1 and the player flies.
            Assert.Equal((0f, "TAP TO SHOOT"), (Time.timeScale, Text("TutorialText")));
            Assert.True(Shown("TouchHint"));
            Key(KeyCode.Mouse0);
            Assert.Equal((1f, Player.State.FLYING), (Time.timeScale, P.m_CurrentState));
            Until(() => P.m_CurrentState == Player.State.ROTATING);
            // After each landing 1.1 seconds (66 frames) pass before the next aim.
            Seconds(1.1f);
        }
        Assert.Equal("YOU ARE GREAT AT THIS", Text("TutorialText"));
        Assert.Equal("1", Saved("TutorialDone"));
        Seconds(2);
        Assert.False(Shown("TutorialPanel"));
        // After restarting on the saved data, TutorialDone=1 keeps the player out of tutorial
        // mode.
        Restart();
        Assert.False(P.m_IsTutorialMode);
    }

    [Fact]
    public void TheAimGuideShowsWhileCirclingOnTargetWhenAimedAndTheHandUntilFiveTaps()
    {
        Load("TutorialDone=1");
        var aim = AimAssist.Instance;
        // The guide is off on the menu and switches on once the run starts.
        Assert.False(aim.m_AimAssistGuide.activeSelf);
        StartRun();
        Assert.True(aim.m_AimAssistGuide.activeSelf);
        Program.Aim();
        Assert.True(Shown("AimHand"));
        Key(KeyCode.Mouse0);
        Assert.False(aim.m_AimAssistGuide.activeSelf);
        // With the player circling and the arrow off every platform, the guide's tint alpha must
        // lie from 0.2 to 0.6 one frame later.
        Until(() => P.m_CurrentState == Player.State.ROTATING && !P.IsTargetingPlatform());
        Frames(1);
        Assert.InRange(aim.m_AimAssistMat.GetColor("_TintColor").a, 0.2f, 0.6f);
        // The tap above plus four landings make five, after which the first-time flag is saved.
        for (int i = 0; i < 4; i++) Land();
        Assert.Equal("1", Saved("AimAssistFirstTimeDone"));
    }

    [Fact]
    public void ColoursMoveTowardTheNextSchemeWithTheScoreAtFullBrightness()
    {
        Load("TutorialDone=1");
        StartRun();
        // 15 points and three seconds move the colours toward the next scheme; the listed fog and
        // platform colour channels are checked to within 0.01.
        Game.AddScore("BONUS +", 15);
        Seconds(3);
        var (fog, emissive) = (RenderSettings.fogColor, LevelManager.Instance.GetPlatformById(0).GetComponent<Renderer>().material.GetColor("_Color"));
        foreach (var (expected, actual) in new[] { (0.5f, fog.r), (0.35f, fog.g), (0.65f, fog.b), (0.75f, emissive.r), (1f, emissive.b) })
            Near(expected, actual);
        Miss();
        Click("Home");
        // Going home brings the fog back to its starting colour within one frame.
        Frames(1);
        Assert.Equal(new Color(0.2f, 0.4f, 0.8f), RenderSettings.fogColor);
    }

    [Fact]
    public void TheTitleTextCarriesTheTwoColourGradientRefreshedEveryFrame()
    {
        Load();
        var title = Scene.Find("TitleText").GetComponent<Text>();
        var gradient = title.GetComponent<UITextGradient>();
        // Vertices 4 and 7 are compared with the two gradient colours after a round trip through
        // Color32, so both sides are at byte precision.
        Assert.True((Color)title.vertices[4].color == (Color)(Color32)gradient.m_color1);
        Assert.True((Color)title.vertices[7].color == (Color)(Color32)gradient.m_color2);
        gradient.m_color1 = Color.cyan;
        // One frame after the colour changes, the vertex shows it.
        Frames(1);
        Assert.True((Color)title.vertices[5].color == Color.cyan);
    }

    [Fact]
    public void ScorePopupsQueueOnePerDelayOverTheLandingPointAndPerfectIsLarger()
    {
        Load("TutorialDone=1");
        StartRun();
        // The arrow's viewport position is taken before scoring, because the first popup's anchor
        // must sit at that point.
        var at = UnityEngine.Camera.main.WorldToViewportPoint(P.m_ArrowGo.transform.position);
        // Two scores in one frame: the first popup appears at once and the second waits its turn.
        Game.AddScore("PERFECT +", 10);
        Game.AddScore("GOOD +", 3);
        Frames(1);
        var first = Scene.Find("Popup").GetComponent<Text>();
        // A PERFECT popup uses font size 21; the GOOD one below uses 14.
        Assert.Equal((1, "PERFECT +10", 21), (Count("ScorePopup(Clone)"), first.text, first.fontSize));
        var anchor = first.transform.parent.GetComponent<RectTransform>().anchorMin;
        Near(at.x, anchor.x);
        Near(at.y, anchor.y);
        // After 12 frames the second popup is still waiting, and after 21 frames it is shown, so
        // the delay lies between 0.2 and 0.35 seconds.
        Seconds(0.2f);
        Assert.Equal(1, Count("ScorePopup(Clone)"));
        Seconds(0.15f);
        Assert.Equal(2, Count("ScorePopup(Clone)"));
        Assert.Contains(Host.Objects, go => go.GetComponent<Text>() is Text t && t.text == "GOOD +3" && t.fontSize == 14);
        // Crystals are announced separately, as a plus sign followed by the amount.
        Game.AddCrystal(2);
        Assert.Equal("+2", Text("CrystalAnnouncer"));
    }

    [Fact]
    public void MusicEasesBackAtGameOverAndEachShotPlaysTheJumpOrTheStreakSound()
    {
        Load("TutorialDone=1");
        StartRun();
        Program.Aim();
        Key(KeyCode.Mouse0);
        // The first shot creates one jump sound.
        Assert.Equal(1, Count("JumpAudio(Clone)"));
        Until(() => P.m_CurrentState == Player.State.ROTATING);
        // S starts the streak, so the next shot plays the streak-flight sound, and by then no jump
        // sound is active.
        Key(KeyCode.S);
        Seconds(1.1f);
        Land();
        Assert.Equal((0, 1), (Count("JumpAudio(Clone)"), P.m_StreakFlyAudio.playCount));
        Miss();
        // Three seconds after the game over, the music is back at 0.75.
        Seconds(3);
        Near(0.75f, Scene.Find("Music").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void TheCameraFollowsTheFlightLeansAheadHoldsOnAMissAndResetsOnRetry()
    {
        Load("TutorialDone=1");
        StartRun();
        // Kept to check that the camera moves forward during play and returns to this height and
        // depth on retry.
        var start = Camera.position;
        Seconds(2);
        float next = LevelManager.Instance.GetPlatformById(1).transform.position.x;
        // The product is positive only when both x values share a sign, so the camera leans toward
        // the next platform while staying short of it.
        Assert.True(Camera.position.x * next > 0.001f && System.Math.Abs(Camera.position.x) < System.Math.Abs(next));
        Land();
        Assert.True(Camera.position.z > start.z + 1);
        Until(() => P.m_ArrowGo.transform.forward.x > 0.95f);
        Key(KeyCode.Mouse0);
        Frames(1);
        // The depth is read one frame after the missing shot and must stay the same, to three
        // decimals, through the game over and one more second.
        float z = Camera.position.z;
        Until(() => Game.GameState == GameManager.State.GAME_OVER);
        Seconds(1);
        Assert.Equal(z, Camera.position.z, 3);
        Click("Restart");
        Assert.Equal((start.y, start.z), (Camera.position.y, Camera.position.z));
    }

    [Fact]
    public void QualityLowersTheResolutionAndBloomOnlyWhenFramesAreSlow()
    {
        Load("TutorialDone=1");
        var bloom = Scene.Find("Main Camera").GetComponent<Kino.Bloom>();
        // At start the target is 60 fps and the screen is 810 by 1440.
        Assert.Equal((60, 810, 1440), (Application.targetFrameRate, Screen.width, Screen.height));
        // At normal frame times, 2.5 seconds leave bloom on and the height unchanged.
        Seconds(2.5f);
        Assert.True(bloom.enabled);
        Assert.Equal(1440, Screen.height);
        Load("TutorialDone=1");
        // A fresh Load, then 90 frames of 1/30 s each, three seconds at half the target rate, turn
        // bloom off and drop the resolution to 720 by 1280.
        for (int i = 0; i < 90; i++) Host.Frame(1 / 30f);
        Assert.False(Scene.Find("Main Camera").GetComponent<Kino.Bloom>().enabled);
        Assert.Equal((720, 1280), (Screen.width, Screen.height));
    }

    [Fact]
    public void TheBlurIsOnWithItsSpacingOnlyWhileTheGameOverPanelShows()
    {
        Load("TutorialDone=1");
        var camera = Scene.Find("Main Camera");
        var (filter, blit) = (camera.GetComponent<FilterTest>(), camera.GetComponent<SimpleBlit>());
        StartRun();
        Assert.False(filter.enabled || blit.enabled);
        Miss();
        Assert.True(filter.enabled && blit.enabled);
        // While the game-over panel shows, the blur runs with an iteration value of 2.
        Assert.Equal(2f, filter._iteration);
        Click("Restart");
        Frames(1);
        Assert.False(filter.enabled || blit.enabled);
    }

    [Fact]
    public void TheFrameRateAndResolutionAreLogged()
    {
        Load();
        // The log line goes to standard error, so Output captures that stream; after one second it
        // must report 55 to 60 frames at 1440:810.
        Assert.Matches("FPS: (5[5-9]|60) at 1440:810", Output(() => Seconds(1), error: true));
    }

    [Fact]
    public void DebugKeysAddCrystalsClearSavesStartTheStreakAndRevive()
    {
        Load("TutorialDone=1", "Highscore=9");
        // R saves 250 crystals, M clears the saved best, and S triggers the streak announcement.
        Key(KeyCode.R);
        Assert.Equal("250", Saved("PlayerCrystals"));
        Key(KeyCode.M);
        Assert.Null(Saved("Highscore"));
        Key(KeyCode.S);
        Assert.Equal("STREAK", Text("Announcer"));
        StartRun();
        Miss();
        Key(KeyCode.I);
        Seconds(0.2f);
        Assert.Equal(GameManager.State.PLAYING, Game.GameState);
        Assert.True(Shown("Hud"));
    }

    [Fact]
    public void MovingCrystalsOrbitTheirPlatformAndEffectsEndAfterTheirTime()
    {
        Load("TutorialDone=1");
        // After a second the crystal has moved, but its distance to its parent is the same to
        // three decimals, so it orbits.
        var crystal = Scene.Find("MovingCrystal(Clone)").transform;
        var (before, radius) = (crystal.position, Vector3.Distance(crystal.position, crystal.parent.position));
        Seconds(1);
        Assert.NotEqual(before, crystal.position);
        Assert.Equal(radius, Vector3.Distance(crystal.position, crystal.parent.position), 3);
        StartRun();
        Land();
        Assert.Equal(1, Count("LandParticle(Clone)"));
        // The landing particle is gone 1.1 seconds after it appeared.
        Seconds(1.1f);
        Assert.Equal(0, Count("LandParticle(Clone)"));
    }
}
