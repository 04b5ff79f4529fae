// Stands in for the Google Mobile Ads plugin (GoogleMobileAds.Api): interstitials from the ad
// service, with only the members the game and the vendored files under
// 002_GooglePlayGames/src/GoogleMobileAds name. Ad services are not rebuilt: an interstitial loads
// on the next frame, and showing it prints a line, opens it and closes it on the next frame.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>Banner size; named by the vendored banner client only.</summary>
    public class AdSize
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class InterstitialAd
    {
        private readonly string m_AdUnitId;
        private bool m_Loaded;
        private bool m_Destroyed;

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosing;
        public event EventHandler<EventArgs> AdClosed;
        public event EventHandler<EventArgs> AdLeftApplication;

        public InterstitialAd(string adUnitId)
        {
            m_AdUnitId = adUnitId;
        }

        /// <summary>The ad arrives on the next frame and raises AdLoaded.</summary>
        public void LoadAd(AdRequest request)
        {
            Engine.NextFrame(() =>
            {
                if (m_Destroyed)
                {
                    return;
                }
                m_Loaded = true;
                Raise(AdLoaded);
            });
        }

        public bool IsLoaded()
        {
            return m_Loaded;
        }

        /// <summary>Shows a loaded ad once: AdOpened now, AdClosing and AdClosed on the next frame.</summary>
        public void Show()
        {
            if (!m_Loaded || m_Destroyed)
            {
                return;
            }
            m_Loaded = false;
            Debug.Log("Interstitial ad shown (" + m_AdUnitId + ")");
            Raise(AdOpened);
            Engine.NextFrame(() =>
            {
                Raise(AdClosing);
                Raise(AdClosed);
            });
        }

        public void Destroy()
        {
            m_Destroyed = true;
            m_Loaded = false;
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
