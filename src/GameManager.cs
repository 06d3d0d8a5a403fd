using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    
    [Header("Difficulty Settings")]
    public float m_PlayerDefaultTorque;
    public float m_PlayerMaxTorque;

    public float m_PlayerDefaultFlySpeed;
    public float m_PlayerMaxFlySpeed;

    public float m_ScoreToReachMaxDifficulty;

    [HideInInspector] public bool m_InputEnabled;

    private State m_GameState;
    public delegate void StateAction(State state);
    public event StateAction OnStateChanged;

    public int m_Score { get; private set; }
    public int m_HighScore { get; private set; }
    public int m_Crystals { get; private set; }
    public float m_PlayerTorque { get; private set; }
    public float m_PlayerFlySpeed { get; private set; }
    public bool m_WasRevived { get; private set; }

    public State GameState
    {
        get
        {
            return m_GameState;
        }
        set
        {
            m_GameState = value;
            
            if (OnStateChanged != null)
                OnStateChanged(value);

            if (value == State.GAME_OVER || value == State.MENU)
                SoundManager.Instance.FadeInBgMusic();

            if (value == State.PLAYING)
            {
                LoadHighscore();
                UIManager.Instance.m_CanShowConfettiAgain = true;
                SoundManager.Instance.FadeOutBgMusic();
            }                
        }
    }

    public enum State 
    {
        PLAYING,
        GAME_OVER,
        MENU
    };

    void Awake()
    {
        LoadCrystals();
        LoadHighscore();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Instance = this;
    }

    void Start()
    {
        StartCoroutine(InitializeSceneOnNextFrame());
    }

    private IEnumerator InitializeSceneOnNextFrame()
    {
        yield return new WaitForEndOfFrame();

        //Initialize the level and the player.
        LevelManager.Instance.Initialize(true);
        Player.Instance.Initialize();

        GameState = State.PLAYING;
        GameState = State.MENU;
    }

    void Update()
    {
        if (m_Score > m_HighScore && m_HighScore != 0)
            UIManager.Instance.ShowConfetti();

        if (Input.GetKeyDown(KeyCode.R))
            AddCrystal(250);

        if (Input.GetKeyDown(KeyCode.M))
            PlayerPrefs.DeleteAll();

        if (m_GameState == State.PLAYING)
            IncreaseDifficulty();
    }

    /// <summary>
    /// Increases player speed based on the amount of score the player currently has.
    /// </summary>
    void IncreaseDifficulty()
    {
        float deltaPercent = Mathf.Clamp(m_Score / m_ScoreToReachMaxDifficulty, 0f, 1f);
        m_PlayerTorque = Mathf.Lerp(m_PlayerDefaultTorque, m_PlayerMaxTorque, deltaPercent); 

        m_PlayerFlySpeed = Mathf.Lerp(m_PlayerDefaultFlySpeed, m_PlayerMaxFlySpeed, deltaPercent);
    }
    
    /// <param name="prefix">Like BONUS, BLUE DIED, etc.</param>
    public void AddScore(string prefix, int amount)
    {
        //Send a notification to the player indicating that he has earned a certain amount of score.
        ScoreAnnouncer.Instance.AddAnnouncement(prefix + amount.ToString(), Player.Instance.m_ArrowGo.transform.position);

        m_Score += amount;
    }

    /// <summary>
    /// Adds an amount of crystal.
    /// </summary>
    public void AddCrystal(int amount)
    {
        m_Crystals += amount;
        SaveCrystals();
        ScoreAnnouncer.Instance.AnnounceCrystal("+" + amount.ToString());
    }

    public void RemoveCrystal(int amount)
    {
        m_Crystals -= amount;
        SaveCrystals();
        ScoreAnnouncer.Instance.AnnounceCrystal("-" + amount.ToString());
    }

    /// <summary>
    /// Disables player input.
    /// </summary>
    public void DisableInput()
    {
        m_InputEnabled = false;
    }

    /// <summary>
    /// Starts the game, called when user clicks on Start Button.
    /// </summary>
    public void StartGame()
    {
        GameState = State.PLAYING;
        m_InputEnabled = true;
    }

    /// <summary>
    /// Restarts the game, called when user clicks on Retry Button.
    /// </summary>
    public void RestartGame()
    {
        m_Score = 0;
        m_InputEnabled = true;

        LevelManager.Instance.Initialize(false);
        Player.Instance.Initialize();
        m_WasRevived = false;
    }

    /// <summary>
    /// Revives the player, called when user clicks on Revive Button.
    /// </summary>
    public void ReviveGame()
    {
        m_InputEnabled = true;
        Player.Instance.Revive();
        m_WasRevived = true;
        GameState = State.PLAYING;
    }

    /// <summary>
    /// Ends the game, called when user loses.
    /// </summary>
    public void EndGame()
    {
        m_InputEnabled = false;
        GameState = State.GAME_OVER;
        UIManager.Instance.OnGameEnd();
        SaveHighscore();
        PlayerPrefs.SetInt("GamesPlayed", PlayerPrefs.GetInt("GamesPlayed", 0) + 1);
    }

    public void SaveCrystals()
    {
        PlayerPrefs.SetInt("PlayerCrystals", m_Crystals);
    }

    /// <summary>
    /// Saves the highscore.
    /// </summary>
    public void SaveHighscore()
    {
        if(LoadHighscore() < m_Score)
        {
            m_HighScore = m_Score;
            GameServices.Instance.SaveScore(m_Score);
            PlayerPrefs.SetInt("Highscore", m_Score);

            if (PlayerPrefs.GetInt("GamesPlayed", 0) >= 2)
                UIManager.Instance.ShowReviewPrompt();
        }
    }

    public int LoadCrystals()
    {
        m_Crystals = PlayerPrefs.GetInt("PlayerCrystals", 0);

        return m_Crystals;
    }

    /// <summary>
    /// Loads and returns the highscore. Returns 0 if not found.
    /// </summary>
    public int LoadHighscore()
    {
        m_HighScore = PlayerPrefs.GetInt("Highscore", 0);
        
        return m_HighScore;
    }
}
