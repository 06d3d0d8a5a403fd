/*
 * Exercises the main menu, the start of a run and scored landings through the static Play helpers.
 * Each test begins with Load, which writes the given key=value lines to a new saved-data file,
 * restarts the scene with a fixed random seed and runs 30 frames, so the menu is fully laid out
 * before any assertion. StartRun clicks Start, and Land aims, taps and waits until the player
 * circles again, so score, crystals and effects can be read right after each call.
 */
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using Xunit;
using static Play;

public class CoreRunTests
{
    [Fact]
    public void StartUpShowsTheMenuWithSavedBestAndCrystalsAndLaysOutTheLevel()
    {
        // TutorialDone=1 skips the first-run tutorial, and the saved best and crystal count are
        // expected to appear unchanged on the menu.
        Load("Highscore=42", "PlayerCrystals=7", "TutorialDone=1");
        Assert.Equal(GameManager.State.MENU, Game.GameState);
        Assert.True(Shown("MainMenu") && Shown("Title") && Shown("HomeScreen") && !Shown("Hud"));
        Assert.Equal(("42", "7"), (Text("Best"), Text("MenuCrystals")));
        // Platform ids 0 to 5 are read in id order: the first sits at the origin, and each later
        // one must lie more than 2 units further along z than the one before it.
        var platforms = Enumerable.Range(0, 6).Select(i => LevelManager.Instance.GetPlatformById(i)).ToList();
        Assert.Equal(Vector3.zero, platforms[0].transform.position);
        // The indexed overload of Assert.All counts i from 0 over the skipped list, so
        // platforms[i] is the predecessor of p; for i = 0, p is platform 1 and it is compared with
        // platform 0.
        Assert.All(platforms.Skip(1), (p, i) => Assert.True(p.transform.position.z > platforms[i].transform.position.z + 2));
    }

    [Fact]
    public void StartingARunShowsTheHudRequestsAdsAndLowersTheMusic()
    {
        Load("TutorialDone=1");
        // Output captures standard output while the Start click runs, which is where the ad
        // messages are printed.
        var printed = Output(StartRun);
        Assert.Equal(GameManager.State.PLAYING, Game.GameState);
        Assert.True(Shown("Hud") && !Shown("MainMenu") && !Shown("Title"));
        Assert.Equal("0", Text("Score"));
        Assert.Contains("ad: banner at the bottom", printed);
        // The rewarded video must already be loaded right after the click, with no waiting.
        Assert.True(AdManager.Instance.rewardBasedVideo.IsLoaded());
        // Three seconds are 180 frames at 60 per second, enough for the music volume to settle at
        // 0.3 within the 0.01 tolerance that Near allows.
        Seconds(3);
        Near(0.3f, Scene.Find("Music").GetComponent<AudioSource>().volume);
    }

    [Fact]
    public void AnAimedShotLandsOnTheNextPlatformAndScoresByItsRing()
    {
        Load("TutorialDone=1");
        StartRun();
        // Taken before landing because the player's current platform is compared with this
        // component by identity.
        var next = LevelManager.Instance.GetPlatformById(1).GetComponent<Platform>();
        Land();
        // One extra frame is run before the HUD text is compared with m_Score.
        Frames(1);
        Assert.Equal(next, P.m_CurrentPlatform);
        // A single ordinary landing must score one of the ring values 1, 3, 5 or 10, depending on
        // where on the platform the player came down.
        Assert.Contains(Game.m_Score, new[] { 1, 3, 5, 10 });
        Assert.Equal(Game.m_Score.ToString(), Text("Score"));
    }

    [Fact]
    public void PerfectLandingsMultiplyByTheComboTakeTheCoinAndTheThirdStartsTheStreak()
    {
        Load("TutorialDone=1");
        StartRun();
        // Moving crystals and between-coins are switched off, so flying through one cannot add to
        // the totals checked below; only the centre coins remain.
        ClearBonusCoins();
        var centre = LevelManager.Instance.GetPlatformById(1);
        // With perfect set, Land waits until the player targets the centre coin before it taps.
        Land(perfect: true);
        // The first perfect landing gives 10 points and 1 crystal.
        Assert.Equal((10, 1), (Game.m_Score, Game.m_Crystals));
        // The centre coin of the platform just landed on must no longer be active within 1 unit of
        // that platform.
        Assert.DoesNotContain(Host.Objects, go => go.name == "CenterCoin(Clone)" && go.activeSelf
            && Vector3.Distance(go.transform.position, centre.transform.position) < 1);
        Assert.False(P.m_FireEffect.GetComponent<ParticleSystem>().enableEmission);
        Land(perfect: true);
        Land(perfect: true);
        // Three perfect landings total 60 points, 10 then 20 then 30 as the combo rises by one
        // each time, plus one crystal for each centre coin taken.
        Assert.Equal((60, 3), (Game.m_Score, Game.m_Crystals));
        // The fire effect, the STREAK announcement and one streak-start sound are all present
        // after the third perfect landing, although the fire was still off after the first.
        Assert.True(P.m_FireEffect.GetComponent<ParticleSystem>().enableEmission);
        Assert.Equal("STREAK", Text("Announcer"));
        Assert.Equal(1, P.m_StreakStartAudio.playCount);
        // An ordinary landing breaks the streak and turns the fire effect off again.
        Land();
        Assert.False(P.m_FireEffect.GetComponent<ParticleSystem>().enableEmission);
    }
}

/// <summary>
/// Covers platform recycling, bonus coins, speed scaling, the game over and its records, retry,
/// returning home and what survives a restart.
/// </summary>
public class LevelAndRunTests
{
    [Fact]
    public void APassedPlatformOutOfViewMovesToTheFrontWithItsCoins()
    {
        Load("TutorialDone=1");
        StartRun();
        var first = LevelManager.Instance.GetPlatformById(0);
        // Read before any landing, because the recycled platform must end up beyond the position
        // the last platform had at the start.
        float lastZ = LevelManager.Instance.GetPlatformById(5).transform.position.z;
        // A probability of 100 makes a between-coin certain when the platform is recycled, so its
        // position can be checked.
        LevelManager.Instance.m_BetweenCoinProbability = 100;
        // Lands at most five times and stops as soon as platform 0 is no longer at index 0, which
        // happens once it has been moved to the front.
        for (int i = 0; i < 5 && LevelManager.Instance.GetPlatformIndex(first) == 0; i++) Land();
        Assert.Equal(5, LevelManager.Instance.GetPlatformIndex(first));
        var moved = first.GetComponent<Platform>();
        Assert.True(moved.transform.position.z > lastZ + 2);
        // The recycled platform gets a new size from 0.8 to 1.1, and its outer radius equals that
        // multiplier to three decimal places.
        Assert.InRange(moved.m_SizeMultiplier, 0.8f, 1.1f);
        Assert.Equal(moved.m_OuterRadius, moved.m_SizeMultiplier, 3);
        // The between-coin is expected half a unit above the midpoint of the moved platform and
        // the platform with id 4.
        var middle = (moved.transform.position + LevelManager.Instance.GetPlatformById(4).transform.position) / 2;
        Assert.Contains(Host.Objects, go => go.name == "BetweenCoin(Clone)" && go.activeSelf
            && Vector3.Distance(go.transform.position, middle + new Vector3(0, 0.5f, 0)) < 0.01f);
        Assert.Contains(Host.Objects, go => go.name == "CenterCoin(Clone)" && go.activeSelf
            && Vector3.Distance(go.transform.position, moved.m_CenterCoinSocket.position) < 0.01f);
    }

    [Fact]
    public void FlyingThroughABonusCoinScoresAndPaysButTheCentreCoinDoesNot()
    {
        Load("TutorialDone=1");
        StartRun();
        // Placing a coin on the arrow's position makes the player touch it during the next frame,
        // as if flying through it.
        var centre = Host.Objects.First(go => go.name == "CenterCoin(Clone)" && go.activeInHierarchy);
        centre.transform.position = P.m_ArrowGo.transform.position;
        Frames(1);
        // Touching the centre coin in flight adds neither score nor crystals.
        Assert.Equal((0, 0), (Game.m_Score, Game.m_Crystals));
        var crystal = Host.Objects.First(go => go.name == "MovingCrystal(Clone)" && go.activeInHierarchy);
        crystal.transform.position = P.m_ArrowGo.transform.position;
        Frames(1);
        // A moving crystal adds 5 points and 2 crystals, is switched off and leaves a pickup
        // particle behind.
        Assert.Equal((5, 2), (Game.m_Score, Game.m_Crystals));
        Assert.False(crystal.activeSelf);
        Assert.Contains(Host.Objects, go => go.name == "MovingCoinPickupParticle(Clone)");
        // The popup text is checked one frame after the score.
        Frames(1);
        Assert.Equal("BONUS +5", Text("Popup"));
    }

    [Fact]
    public void SpeedsRiseWithTheScoreUpToTheirMaximum()
    {
        Load("TutorialDone=1");
        StartRun();
        // At score 0 the torque is 120 and the fly speed 8.
        Assert.Equal((120f, 8f), (Game.m_PlayerTorque, Game.m_PlayerFlySpeed));
        Game.AddScore("BONUS +", 100);
        Frames(1);
        // The first 100 points raise them by 50 and 3, so at the same rate 300 points would give
        // 270 and 17; reading 220 and 14 instead shows both values stop at those maxima.
        Assert.Equal((170f, 11f), (Game.m_PlayerTorque, Game.m_PlayerFlySpeed));
        Game.AddScore("BONUS +", 200);
        Frames(1);
        Assert.Equal((220f, 14f), (Game.m_PlayerTorque, Game.m_PlayerFlySpeed));
    }

    [Fact]
    public void AMissEndsTheRunAndOnlyANewBestIsSavedAndReported()
    {
        Load("TutorialDone=1");
        StartRun();
        Land();
        // Kept so the game-over screen, the saved best and the leaderboard report can each be
        // compared with it.
        int score = Game.m_Score;
        var printed = Output(Miss);
        Assert.True(Shown("GameOver") && !Shown("Hud"));
        Assert.Equal((score.ToString(), score.ToString()), (Text("FinalScore"), Text("FinalBest")));
        // With no saved best, the first score becomes the best, and GamesPlayed is counted from 1.
        Assert.Equal((score.ToString(), "1"), (Saved("Highscore"), Saved("GamesPlayed")));
        Assert.Contains($"leaderboard: {score} reported to leaderboard_best_score", printed);
        Click("Restart");
        // The second run is missed without a landing and scores 0, below the best, so the best
        // stays, GamesPlayed goes to 2 and nothing is reported to the leaderboard.
        printed = Output(Miss);
        Assert.Equal((score.ToString(), "2"), (Saved("Highscore"), Saved("GamesPlayed")));
        Assert.DoesNotContain("leaderboard", printed);
    }

    [Fact]
    public void PassingTheBestShowsConfettiAndNewRecordOnceARun()
    {
        // A saved best of 2 is beaten by the 10 points of a perfect landing.
        Load("TutorialDone=1", "Highscore=2");
        StartRun();
        Land(perfect: true);
        Frames(1);
        Assert.True(Shown("Confetti"));
        Assert.Equal("NEW RECORD", Text("Announcer"));
        // Hiding the confetti by hand shows that a later landing in the same run does not bring it
        // back.
        Scene.Find("Confetti").SetActive(false);
        Land();
        Assert.False(Shown("Confetti"));
    }

    [Fact]
    public void RetryLaysTheLevelOutAgainAndPlaysFromTheFirstPlatform()
    {
        Load("TutorialDone=1");
        StartRun();
        // 20 bonus points and two seconds move the fog away from its starting colour (0.2, 0.4,
        // 0.8) before the retry puts it back.
        Game.AddScore("BONUS +", 20);
        Seconds(2);
        Assert.NotEqual(new Color(0.2f, 0.4f, 0.8f), RenderSettings.fogColor);
        Miss();
        Click("Restart");
        Assert.Equal(GameManager.State.PLAYING, Game.GameState);
        Assert.True(Shown("Hud") && !Shown("GameOver"));
        Assert.Equal("0", Text("Score"));
        Assert.Equal(LevelManager.Instance.GetPlatformById(0).GetComponent<Platform>(), P.m_CurrentPlatform);
        Assert.Equal(Vector3.zero, P.m_CurrentPlatform.transform.position);
        // The player must be circling the first platform within 0.1 of the point 0.7 along x and
        // 0.5 up.
        Assert.InRange(Vector3.Distance(P.transform.position, new Vector3(0.7f, 0.5f, 0)), 0, 0.1f);
        Assert.Equal(new Color(0.2f, 0.4f, 0.8f), RenderSettings.fogColor);
    }

    [Fact]
    public void HomeReturnsToTheMenuWithoutTheBannerAndTheNextStartIsFresh()
    {
        Load("TutorialDone=1");
        StartRun();
        Land();
        Miss();
        // Home is clicked inside Output so that the banner removal message is captured.
        var printed = Output(() => Click("Home"));
        Assert.True(Shown("MainMenu") && Shown("HomeScreen") && !Shown("GameOver"));
        Assert.Contains("ad: banner removed", printed);
        StartRun();
        Assert.Equal((GameManager.State.PLAYING, 0), (Game.GameState, Game.m_Score));
        // The new run starts again from the first platform at the origin, not from where the last
        // run ended.
        Assert.Equal(Vector3.zero, P.m_CurrentPlatform.transform.position);
    }

    [Fact]
    public void CrystalsSocialRewardsAndCharactersSurviveARestart()
    {
        Load("TutorialDone=1");
        // R adds 250 crystals and the social link 50 more; Red then costs 100, so 300 - 100 = 200
        // should remain after the restart.
        Key(KeyCode.R);
        Click("SocialWeb");
        Click("Skins");
        // One swipe left moves from White to Red; the first Apply buys it and the second selects
        // it.
        Program.Run("swipe", "left");
        Click("Apply");
        Click("Apply");
        // Restart reloads the scene on the same prefs file, so everything checked below has been
        // read back from saved data.
        Restart();
        Assert.Equal("200", Text("MenuCrystals"));
        Assert.Equal("Done", Text("SocialWebLabel"));
        Assert.Equal("Red", CharacterManager.Instance.m_CurrentCharacter.characterName);
        Assert.Equal(1, CharacterManager.Instance.m_CurrentCharacter.IsUnlocked());
    }
}
