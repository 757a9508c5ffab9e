using UnityEngine;
using UnityEngine.Advertisements;
using Survival.Core;

namespace Survival
{
    /// <summary>
    /// Singleton ad provider over the ad network SDK. lastAds and lastRewardAds count unscaled
    /// seconds since the last interstitial shown and the last reward granted.
    /// </summary>
    public class AdsManager : MonoBehaviour, IAdService
    {
        private static AdsManager instance;
        public static AdsManager Instance { get { return instance; } }

        public string gameId;
        public string adPlacement = "video";
        public string rewardPlacement = "rewardedVideo";

        public float lastAds;
        public float lastRewardAds;
        public bool wasStrPack;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            Init(gameId);
        }

        void Update()
        {
            // Unscaled, so the timers keep running while a panel freezes time.
            lastAds += Time.unscaledDeltaTime;
            lastRewardAds += Time.unscaledDeltaTime;
        }

        public void Init(string game_id)
        {
            Advertisement.Initialize(game_id);
        }

        public void ShowAd(string placement_Id)
        {
            if (Advertisement.IsReady(placement_Id))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = result =>
                {
                    if (result != ShowResult.Failed)
                    {
                        lastAds = 0;
                    }
                };
                Advertisement.Show(placement_Id, options);
            }
        }

        /// <summary>
        /// True only when the video was watched to the end. The SDK reports the result inside
        /// Show, so it is known on return.
        /// </summary>
        public bool ShowRewAd(string placement_Id)
        {
            bool watched = false;
            if (Advertisement.IsReady(placement_Id))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = result =>
                {
                    watched = result == ShowResult.Finished;
                };
                Advertisement.Show(placement_Id, options);
            }
            return watched;
        }

        public void ShowAd()
        {
            ShowAd(adPlacement);
        }

        public bool RewarderAd()
        {
            if (ShowRewAd(rewardPlacement))
            {
                lastRewardAds = 0;
                return true;
            }
            return false;
        }
    }
}
