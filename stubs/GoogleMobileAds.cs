// Stand-in for the Google Mobile Ads plug-in (an ad service): a requested ad loads at once;
// Show raises OnAdOpening, then (rewarded video) OnAdRewarded, then OnAdClosed, and each prints
// one line of what the player would see.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class Reward : EventArgs { }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening;
        readonly AdPosition m_Position;

        public BannerView(string adUnitId, AdSize size, AdPosition position) { m_Position = position; }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("ad: banner at the " + m_Position.ToString().ToLower());
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => Console.WriteLine("ad: banner removed");
    }

    /// <summary>A full-screen ad: loads at once, and a show opens, shows and closes it.</summary>
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
        bool m_Loaded;

        protected void Load()
        {
            m_Loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() => m_Loaded;

        protected void Show(string seen, Action whileOpen)
        {
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Console.WriteLine(seen);
            whileOpen();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();
        public void Show() => Show("ad: interstitial shown", () => { });
        public void Destroy() { }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => Load();
        public void Show() => Show("ad: rewarded video played to the end", () => OnAdRewarded?.Invoke(this, new Reward()));
    }
}
