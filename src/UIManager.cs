/*
 * Switches between the menu, HUD, game-over and character-selector panels and ties each switch to
 * ad requests through AdManager. Public entry points such as OnGameStart, OnGameEnd and
 * OnGameRestart call Transition, which runs a close step and then an open step. Each frame, Update
 * decides whether the revive button shows and drains the rewarded-ad window; OpenGameOverPanel
 * refills that window and OnRewardedFinished revives. The vipaccess PlayerPrefs flag, read through
 * CheckPremiumAccess, suppresses banners and interstitials and hides the VIP button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance;

    #region Fields ============================================================================
    [SerializeField] GameObject m_MainMenuPanel;
    [SerializeField] GameObject m_CharacterSelectorPanel;
    [SerializeField] GameObject m_HudPanel;
    [SerializeField] GameObject m_GameOverPanel;
    [SerializeField] GameObject m_Title;
    [SerializeField] GameObject m_HomeScreenPanel;
    [SerializeField] GameObject m_BottomButtons;
    [SerializeField] GameObject m_ReviveButton;
    [SerializeField] GameObject m_CountDownClock;
    [SerializeField] GameObject m_RestartButton;
    [SerializeField] GameObject m_VipButton;
    [SerializeField] GameObject m_ReviewPromptPanel;
    [SerializeField] GameObject m_RestoreButton;
    [SerializeField] GameObject m_ConfettiFx;

    [SerializeField] Text m_CountBackText;
    [SerializeField] Image m_CountBackFillImage;

    [HideInInspector]
    public bool m_CanShowConfettiAgain;

    [Header("Advertisement Settings")]
    [SerializeField] int m_InterstitialFrequency;
    [SerializeField] int m_InterstitialFrequencyAfterHundred;
    [SerializeField] float m_RewardedAdTimer;

    /// <summary>
    /// Seconds left in the revive window; set to m_RewardedAdTimer in Awake and whenever the
    /// game-over panel opens.
    /// </summary>
    float m_RewardedCounter;
    /// <summary>
    /// Game overs since the last interstitial check fired; compared against the frequency that
    /// matches the current score.
    /// </summary>
    int m_InterstitialCount;
    /// <summary>
    /// Set once a rewarded ad pays out, which hides the revive button until the next start or
    /// restart clears it.
    /// </summary>
    bool m_IsRewardedUsed;

    #endregion


    #region MonoBehaviour Methods

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.I))
        {
            StartCoroutine(OnGameRevive());
        }
        // The button shows only while a rewarded video is loaded and unused, and either time
        // remains or the countdown clock is hidden; a hidden clock, as after ShowReviewPrompt,
        // keeps it visible even once the counter reaches zero.
        bool btnCondition = AdManager.Instance.rewardBasedVideo.IsLoaded() && !m_IsRewardedUsed && (m_RewardedCounter > 0 || !m_CountDownClock.activeSelf);
        m_ReviveButton.SetActive(btnCondition);
        if (btnCondition)
        {
            // The window does not drain while an interstitial covers the screen.
            if (!AdManager.Instance.m_InterstitialVisible)
            {
                m_RewardedCounter -= Time.deltaTime;
            }
            // The restart button drops to y -59 to make room for the revive button, and returns to
            // 0 when that button hides.
            m_RestartButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -59);
            m_CountBackText.text = m_RewardedCounter.ToString("F0");
            m_CountBackFillImage.fillAmount = m_RewardedCounter.Remap(m_RewardedAdTimer, 0, 1, 0);
        }
        else
        {
            m_RestartButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        }
    }

    #endregion


    #region Public Methods

    /// <summary>
    /// Turning the effect off and on again restarts it; the flag then blocks repeats until other
    /// code sets it back to true.
    /// </summary>
    public void ShowConfetti()
    {
        if (m_CanShowConfettiAgain)
        {
            m_ConfettiFx.SetActive(false);
            m_ConfettiFx.SetActive(true);
            m_CanShowConfettiAgain = false;
            Announcer.Instance.Announce("NEW RECORD");
        }
    }

    /// <summary>
    /// Shown only until SaveReviewDoneAndroid stores 1; hiding the clock also keeps the revive
    /// button eligible in Update.
    /// </summary>
    public void ShowReviewPrompt()
    {
        if (PlayerPrefs.GetInt("ReviewDoneAndroid", 0) == 0)
        {
            m_ReviewPromptPanel.SetActive(true);
            m_CountDownClock.SetActive(false);
        }
    }

    public void SaveReviewDoneAndroid()
    {
        PlayerPrefs.SetInt("ReviewDoneAndroid", 1);
    }

    /// <summary>
    /// Besides returning the answer, this hides the VIP button whenever access is present, so
    /// callers refresh the UI as a side effect.
    /// </summary>
    public bool CheckPremiumAccess()
    {
        if (PlayerPrefs.GetInt("vipaccess", 0) == 1)
        {
            m_VipButton.SetActive(false);
            return true;
        }
        return false;
    }

    void OnRewardedFinished(object sender, EventArgs e)
    {
        StartCoroutine(OnGameRevive());
        m_IsRewardedUsed = true;
    }

    public void ShowRewarded()
    {
        AdManager.Instance.ShowRewardBasedVideo();
    }

    /// <summary>
    /// OnAdRewarded is removed before being added so that repeated starts leave a single handler;
    /// the banner handler removes itself in OnBannerOpened after the first load.
    /// </summary>
    public void OnGameStart()
    {
        if (!CheckPremiumAccess())
        {
            AdManager.Instance.RequestBanner();
            AdManager.Instance.bannerView.OnAdLoaded += OnBannerOpened;
        }
        m_IsRewardedUsed = false;
        AdManager.Instance.rewardBasedVideo.OnAdRewarded -= OnRewardedFinished;
        AdManager.Instance.rewardBasedVideo.OnAdRewarded += OnRewardedFinished;
        AdManager.Instance.RequestRewardBasedVideo();
        AdManager.Instance.RequestInterstitial();
        Transition(CloseMainMenu, OpenHud);
        m_Title.SetActive(false);
        m_HomeScreenPanel.SetActive(false);
    }

    public void OnGameEnd()
    {
        m_CountDownClock.SetActive(true);
        Transition(CloseHud, OpenGameOverPanel);
    }

    /// <summary>
    /// Waits 0.1 seconds, then requests a new banner and interstitial for non-premium players;
    /// m_IsRewardedUsed is not reset, so the revive button stays off for the rest of the run.
    /// </summary>
    public IEnumerator OnGameRevive()
    {
        yield return new WaitForSeconds(0.1f);
        if (!CheckPremiumAccess())
        {
            AdManager.Instance.RequestBanner();
            AdManager.Instance.bannerView.OnAdLoaded += OnBannerOpened;
        }
        if (!CheckPremiumAccess()) {
            AdManager.Instance.RequestInterstitial();
        }
        m_Title.SetActive(false);
        m_HomeScreenPanel.SetActive(false);
        GameManager.Instance.ReviveGame();
        Transition(CloseGameOverPanel, OpenHud);
    }

    /// <summary>
    /// Unlike OnGameStart, this keeps the existing OnAdRewarded subscription and sets the game
    /// state to PLAYING itself.
    /// </summary>
    public void OnGameRestart()
    {
        if (!CheckPremiumAccess())
        {
            AdManager.Instance.RequestBanner();
            AdManager.Instance.bannerView.OnAdLoaded += OnBannerOpened;
        }
        m_IsRewardedUsed = false;
        AdManager.Instance.RequestRewardBasedVideo();

        if (!CheckPremiumAccess())
        {
            AdManager.Instance.RequestInterstitial();
        }

        GameManager.Instance.GameState = GameManager.State.PLAYING;
        m_Title.SetActive(false);
        m_HomeScreenPanel.SetActive(false);


        Transition(CloseGameOverPanel, OpenHud);
        ColorManager.Instance.Reset();
    }

    public void OnBackToMainMenuFromGameOver()
    {
        m_HomeScreenPanel.SetActive(true);
        Transition(CloseGameOverPanel, OpenMainMenu);
        ColorManager.Instance.Reset();
    }

    public void OnOpenCharacterSelector()
    {
        Transition(CloseMainMenu, OpenCharacterSelection);
    }

    public void OnBackToMenuFromCharacterSelector()
    {
        Transition(CloseCharacterSelection, OpenMainMenu);
    }
    #endregion Methods

    #region Private Methods
    void Awake()
    {
        m_RewardedCounter = m_RewardedAdTimer;
        Instance = this;
        CheckPremiumAccess();
    }

    void OpenCharacterSelection()
    {
        m_CharacterSelectorPanel.SetActive(true);
    }

    void CloseCharacterSelection()
    {
        StartCoroutine(SetActiveDelayed(m_CharacterSelectorPanel,false, 0));
    }

    /// <summary>
    /// Example: with m_InterstitialFrequency 3 and a score under 100, the third game over brings
    /// the count to 3, shows an interstitial unless the player is premium, and resets the count to
    /// 0. The bottom buttons sit at y 153 when a banner view exists, otherwise at 80.
    /// </summary>
    void OpenGameOverPanel()
    {
        m_RewardedCounter = m_RewardedAdTimer;
        if (AdManager.Instance.bannerView != null)
        {
            m_BottomButtons.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 153);
        }
        else
        {
            m_BottomButtons.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 80);
        }

        m_InterstitialCount++;
        int intRangeCondition = GameManager.Instance.m_Score < 100 ? m_InterstitialFrequency : m_InterstitialFrequencyAfterHundred;
        if (m_InterstitialCount >= intRangeCondition)
        {
            if (!CheckPremiumAccess()) {
                AdManager.Instance.ShowInterstitial();
            }
            m_InterstitialCount = 0;
        }
        m_Title.SetActive(true);
        m_GameOverPanel.SetActive(true);
    }

    void OnBannerOpened(object sender, EventArgs e)
    {
        AdManager.Instance.bannerView.OnAdLoaded -= OnBannerOpened;
    }

    void CloseGameOverPanel()
    {
        StartCoroutine(SetActiveDelayed(m_GameOverPanel, false, 0));
    }

    void CloseMainMenu()
    {
        StartCoroutine(SetActiveDelayed(m_MainMenuPanel, false, 0));
    }

    /// <summary>
    /// Returning to the menu destroys any existing banner before showing the menu panel.
    /// </summary>
    void OpenMainMenu()
    {
        if (AdManager.Instance.bannerView != null)
        {
            AdManager.Instance.bannerView.Destroy();
        }
        m_MainMenuPanel.SetActive(true);
    }

    void OpenHud()
    {
        m_HudPanel.SetActive(true);
    }

    void CloseHud()
    {
        StartCoroutine(SetActiveDelayed(m_HudPanel, false, 0));
    }

    /// <summary>
    /// Both actions run within the same call, close first; because close steps deactivate through
    /// SetActiveDelayed, the old panel switches off only when that coroutine resumes, after the new
    /// panel is already active.
    /// </summary>
    void Transition(Action methodOne, Action methodTwo)
    {
        methodOne();
        methodTwo();
    }

    IEnumerator SetActiveDelayed(GameObject go, bool value, float delay)
    {
        yield return new WaitForSeconds(delay);
        go.SetActive(value);
    }

    #endregion

}
