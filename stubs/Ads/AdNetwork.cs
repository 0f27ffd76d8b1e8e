// Stand-in for the ad network: banners are shown and hidden at once (printed), an interstitial
// "shows" at once and calls back, and the rewarded video is always loaded and reports that it was
// watched. Nothing is drawn.
using System;
using UnityEngine;

namespace Ads
{
    public class AdNetwork
    {
        public AdNetwork(bool isTestAds)
        {
            Debug.Log(isTestAds ? "Ads: started with test ads" : "Ads: started");
        }

        public void ShowBanner(bool isTop)
        {
            SetBanner(isTop, true);
        }

        public void HideBanner(bool isTop)
        {
            SetBanner(isTop, false);
        }

        public void ShowInterstitial(Action onClosed)
        {
            Debug.Log("Ads: interstitial shown");
            onClosed();
        }

        public bool IsRewardedVideoLoaded()
        {
            return true;
        }

        public void ShowRewardedVideo(Action<bool> onFinished)
        {
            Debug.Log("Ads: rewarded video watched");
            onFinished(true);
        }

        private void SetBanner(bool isTop, bool isShown)
        {
            Debug.Log("Ads: banner " + (isTop ? "top " : "bottom ") + (isShown ? "shown" : "hidden"));
        }
    }
}
