/*
 * Wraps Unity's Social API with Google Play Games as the backend. Awake registers the singleton,
 * selects the Google Play leaderboard ID, and activates and authenticates the platform. SaveScore
 * reports a score to that leaderboard. ShowLeaderboards opens the UI only for a signed-in user.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameServices : MonoBehaviour
{
    public static GameServices Instance;

    [HideInInspector] public bool Enabled;

    public string m_GooglePlayID;
    public string m_GameCenterID;

    private string m_LeaderboardID;

    public void Awake()
    {
        Instance = this;
        // Only the Google Play ID is assigned as the leaderboard.
        m_LeaderboardID = m_GooglePlayID;
        InitSocialPlatforms();
    }

    public void SaveScore(int score)
    {
        // The result is only logged, and a failed report is not retried.
        Social.ReportScore(score, m_LeaderboardID, (bool success) =>
        {
            Debug.Log("Saving score to leaderboard: " + success);
        });
    }

    public void ShowLeaderboards()
    {
        /// show leaderboard UI
        if (Social.localUser.authenticated)
            Social.ShowLeaderboardUI();

    }

    private void InitSocialPlatforms()
    {
        GooglePlayGames.PlayGamesPlatform.Activate();
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        
        // Authentication is requested only when the user is not already signed in, and both
        // outcomes are only logged.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    Debug.Log("GPS Successfully Authenticated");
                }
                else
                {
                    Debug.Log("GPS Failed to Authenticate");
                }
            });
        }
    }
}
