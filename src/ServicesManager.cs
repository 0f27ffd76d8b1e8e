using System;
using Ads;
using Facebook.Unity;
using Net.Services.ABTest;
using Net.Services.FB.LeaderBoard;
using Net.Services.TimeServer;
using Root;
using UnityEngine;

namespace DORLAVIA
{
    /// <summary>
    /// Creates and holds the game's services: save data, A/B values, scores, time, the store,
    /// analytics and ads. EventController starts them once, before any BehaviourStart.
    /// </summary>
    public class ServicesManager : Singleton<ServicesManager>
    {
        /// <summary>
        /// Resources folder of the game's IapItem assets, the products registered with the store.
        /// </summary>
        private const string IAP_ITEMS_PATH = "IapItems";

        private EventController m_EventController;

        private IDataService m_DataNormal;
        private IDataService m_DataSecure;
        private ABTestService m_ABTest;
        private ScoreService m_Score;
        private TimeServerService m_TimeServer;
        private IapUnityModule m_Iap;
        private IAnalyticEvent m_Analytic;
        private AdNetwork m_Ads;

        private bool m_IsInit;
        /// <summary>
        /// Banners and interstitials; rewarded videos do not depend on it.
        /// </summary>
        private bool m_IsUseAds;
        private float m_LastFullAdsTime;

        public static IDataService DataNormal()
        {
            return Instance.m_DataNormal;
        }

        public static IDataService DataSecure()
        {
            return Instance.m_DataSecure;
        }

        public static ABTestService ABTest()
        {
            return Instance.m_ABTest;
        }

        public static ScoreService Score()
        {
            return Instance.m_Score;
        }

        public static TimeServerService TimeServer()
        {
            return Instance.m_TimeServer;
        }

        public static IInAppPurchaseService IAP()
        {
            return Instance.m_Iap;
        }

        public static IAnalyticEvent Analytic()
        {
            return Instance.m_Analytic;
        }

        /// <summary>
        /// Services are created once; a later call only takes the new EventController.
        /// </summary>
        public void InitServices(bool isUseAds, bool isUseIap, bool isTestAds, EventController eventController)
        {
            m_EventController = eventController;
            if (m_IsInit)
            {
                return;
            }
            m_IsInit = true;

            var json = new JsonDotNetModule();
            m_DataNormal = new PrefsDataService("Normal_", json);
            m_DataSecure = new PrefsDataService("Secure_", json);
            m_ABTest = new ABTestService();
            m_Score = new ScoreService();
            m_TimeServer = new TimeServerService();

            m_Iap = new IapUnityModule(CreateIapConfig(), m_DataSecure);
            if (isUseIap)
            {
                m_Iap.ConnectInit(() => m_EventController.RaiseEvent(GameEvent.SET_LOCALIZED_PRICE, this));
            }

            FB.Init();
            m_Analytic = new FBAnalyticEvent();
            m_Analytic.Init();

            m_IsUseAds = isUseAds;
            m_Ads = new AdNetwork(isTestAds);
            // The first interstitial waits a full interval from the start.
            ResetTimeFullAds();
        }

        /// <summary>
        /// One product per IapItem: a no-ads item is bought once, everything else is consumable.
        /// </summary>
        private static IapConfig CreateIapConfig()
        {
            IapItem[] items = Resources.LoadAll<IapItem>(IAP_ITEMS_PATH);
            var config = ScriptableObject.CreateInstance<IapConfig>();
            config.products = new IapProduct[items.Length];
            for (int i = 0; i < items.Length; i++)
            {
                config.products[i] = new IapProduct
                {
                    Id = items[i].Id,
                    Type = items[i].RemoveAds ? IapType.NonConsume : IapType.Consumable,
                    AndroidId = items[i].Id,
                    IosId = items[i].Id
                };
            }
            return config;
        }

        /// <summary>
        /// Cheat mode switches the ad network to its test ads; only no-ads turns the ads off.
        /// </summary>
        public void SetActiveCheat()
        {
            m_Ads = new AdNetwork(true);
        }

        /// <summary>
        /// The bottom logo gives way to the banner; with ads off the logo stays.
        /// </summary>
        public void ShowBannerBot()
        {
            if (m_IsUseAds)
            {
                m_Ads.ShowBanner(false);
                m_EventController.RaiseEvent(GameEvent.HIDE_LOGO_AFTER_LOADED_AD, this);
            }
            else
            {
                m_EventController.RaiseEvent(GameEvent.SHOW_LOGO_AD_LOAD_FAIL, this);
            }
        }

        public void HideBannerBot()
        {
            m_Ads.HideBanner(false);
        }

        public void ShowBannerTop()
        {
            if (m_IsUseAds)
            {
                m_Ads.ShowBanner(true);
            }
        }

        public void HideBannerTop()
        {
            m_Ads.HideBanner(true);
        }

        /// <summary>
        /// Shows an interstitial only when at least gapSeconds of real time have passed since the
        /// last one (or a rewarded video). onClosed is always called, onShown only when one showed.
        /// </summary>
        public void ShowFullAdsWithTime(float gapSeconds, Action onClosed, Action onShown)
        {
            if (!m_IsUseAds || Time.unscaledTime - m_LastFullAdsTime < gapSeconds)
            {
                onClosed?.Invoke();
                return;
            }
            m_LastFullAdsTime = Time.unscaledTime;
            onShown?.Invoke();
            m_Ads.ShowInterstitial(() => onClosed?.Invoke());
        }

        /// <summary>
        /// onRewarded runs only when the video was watched to the end.
        /// </summary>
        public void ShowRewardAds(Action onRewarded, Action onFailed)
        {
            m_Ads.ShowRewardedVideo(isWatched =>
            {
                if (isWatched)
                {
                    onRewarded?.Invoke();
                }
                else
                {
                    onFailed?.Invoke();
                }
            });
        }

        public bool IsRewardLoaded()
        {
            return m_Ads.IsRewardedVideoLoaded();
        }

        public void ResetTimeFullAds()
        {
            m_LastFullAdsTime = Time.unscaledTime;
        }
    }
}
