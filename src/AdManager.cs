/*
 * Wraps the Google Mobile Ads API for three kinds of ad: a bottom banner, an interstitial and a
 * rewarded video, each tied to a unit id set in the inspector. Awake publishes the component as
 * Instance and keeps the shared rewarded-video object. Each Request call builds a new ad request,
 * and the banner and interstitial requests first destroy the previous ad. Show calls show an ad
 * only once it reports being loaded. The interstitial's opening and closing events keep
 * m_InterstitialVisible up to date.
 */
using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdManager : MonoBehaviour
{
    public static AdManager Instance;

    [Header("Ad Unit Ids")]
    [SerializeField] string m_BannerId;
    [SerializeField] string m_InterstitialId;
    [SerializeField] string m_RewardedVideoId;

    [HideInInspector] public BannerView bannerView;
    [HideInInspector] public RewardBasedVideoAd rewardBasedVideo;

    [HideInInspector]
    public bool m_InterstitialVisible;

    InterstitialAd m_Interstitial;

    void Awake()
    {
        Instance = this;
        rewardBasedVideo = RewardBasedVideoAd.Instance;
    }

    public void RequestBanner()
    {
        // Destroying the old banner first keeps a single banner object at a time.
        if (bannerView != null)
            bannerView.Destroy();

        bannerView = new BannerView(m_BannerId, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void RequestInterstitial()
    {
        if (m_Interstitial != null)
            m_Interstitial.Destroy();

        m_Interstitial = new InterstitialAd(m_InterstitialId);
        // The handlers are attached to each new interstitial before it loads, so every
        // interstitial updates the visibility flag.
        m_Interstitial.OnAdOpening += OnInterstitialOpened;
        m_Interstitial.OnAdClosed += OnInterstitialClosed;
        m_Interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitial()
    {
        if (m_Interstitial != null && m_Interstitial.IsLoaded())
            m_Interstitial.Show();
    }

    public void RequestRewardBasedVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), m_RewardedVideoId);
    }

    public void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
            rewardBasedVideo.Show();
    }

    void OnInterstitialOpened(object sender, EventArgs e)
    {
        m_InterstitialVisible = true;
    }

    void OnInterstitialClosed(object sender, EventArgs e)
    {
        m_InterstitialVisible = false;
    }
}
