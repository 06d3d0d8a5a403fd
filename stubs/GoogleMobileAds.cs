// Stand-in for the Google Mobile Ads plug-in (an ad service): a requested ad loads at once;
// Show raises OnAdOpening and prints one line of what the player would see. A rewarded video then
// raises OnAdRewarded and OnAdClosed at once; an interstitial closes three seconds later.
using System;
using System.Collections;
using UnityEngine;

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

    /// <summary>A full-screen ad: loads at once; a show opens it.</summary>
    public abstract class FullScreenAd
    {
        public event EventHandler<EventArgs> OnAdOpening, OnAdClosed;
        bool m_Loaded;

        protected void Load() => m_Loaded = true;

        public bool IsLoaded() => m_Loaded;

        protected void Open(string seen)
        {
            m_Loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Console.WriteLine(seen);
        }

        protected void Close() => OnAdClosed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Stays open for three seconds of game time, as a player watching it, then closes.</summary>
    public class InterstitialAd : FullScreenAd
    {
        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) => Load();
        public void Destroy() { }

        public void Show()
        {
            Open("ad: interstitial shown");
            var screen = new GameObject("Interstitial").AddComponent<MonoBehaviour>();
            screen.StartCoroutine(CloseLater(screen.gameObject));
        }

        IEnumerator CloseLater(GameObject screen)
        {
            yield return new WaitForSeconds(3f);
            Close();
            UnityEngine.Object.Destroy(screen);
        }
    }

    public class RewardBasedVideoAd : FullScreenAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) => Load();

        public void Show()
        {
            Open("ad: rewarded video played to the end");
            OnAdRewarded?.Invoke(this, new Reward());
            Close();
        }
    }
}
