/*
 * Shows AdMob interstitial and banner adverts to the shared Xamarin.Forms code, which reaches this
 * class as its IAdMobDisplay dependency. The constructor builds the interstitial and sets the
 * listener so that closing an ad calls InterstitialClosed, which requests the next one.
 * ShowInterstitial shows a loaded ad, or starts a load and reports false. Only one banner AdView
 * is kept until RemoveBannerAdvert clears it.
 */
using Android.Gms.Ads;
using AlexaSkills.Helpers;
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(AlexaSkills.Droid.AdMobDisplayDroid))]

namespace AlexaSkills.Droid
{
    public class AdMobDisplayDroid : IAdMobDisplay
    {
        /// <summary>
        /// Static, so every instance shares one interstitial, and each new instance replaces it
        /// with one tied to its own listener.
        /// </summary>
        private static InterstitialAd interstitial;
        public AdMobListenerDroid listener;
        public AdView adView;

        public AdMobDisplayDroid()
        {
            listener = new AdMobListenerDroid();

            interstitial = new InterstitialAd(Forms.Context)
            {
                AdUnitId = GlobalSettings.AdMobAndroidInterstitial,
                AdListener = listener
            };

            // Closing an ad starts a fresh load, so the next ShowInterstitial call can show an ad
            // without waiting.
            listener.AdClosedAction = InterstitialClosed;
        }

        //Caches the interstitial each time so it's quicker the next time, but can lead to wasted network calls
        public void CacheInterstitial()
        {
            // Any exception from building or starting the request is caught and dropped, and the
            // ad stays unloaded.
            try
            {
                AdRequest.Builder builder = new AdRequest.Builder();
                AdRequest adRequest = builder.Build();
                interstitial.LoadAd(adRequest);
            }
            catch (Exception e)
            {
            }

        }

        public bool ShowInterstitial()
        {
            try
            {
                // With no earlier CacheInterstitial call nothing is loaded, so the first call
                // returns false and starts a load.
                if (interstitial.IsLoaded)
                {
                    interstitial.Show();
                    return true;
                }
                else
                {
                    CacheInterstitial();
                    return false;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        public void InterstitialClosed()
        {
            CacheInterstitial();
        }

        public int GetBannerAdvertHeight()
        {
            // A fixed height, not measured from the smart banner created below.
            return 50;
        }

        public void AddBannerAdvert(int y)
        {
            // Only one banner is kept at a time; later calls do nothing until RemoveBannerAdvert
            // sets adView back to null.
            if (adView != null)
            {
                return;
            }

            adView = new AdView(Forms.Context)
            {
                AdSize = AdSize.SmartBanner,
                AdUnitId = GlobalSettings.AdMobAndroidBanner
            };
            AdRequest.Builder builder = new AdRequest.Builder();
            adView.LoadAd(builder.Build());

            var contentView = new ContentView();
        }

        public void RemoveBannerAdvert()
        {
            if (adView != null)
            {
                adView.Dispose();
            }

            // Cleared even when it was already null, so the next AddBannerAdvert builds a new
            // banner.
            adView = null;
        }
    }

    public class AdMobListenerDroid : AdListener
    {
        public Action AdLoadedAction { get; set; }
        public Action AdClosedAction { get; set; }
        public Action AdFailedToLoadAction { get; set; }

        public AdMobListenerDroid()
        {

        }

        public override void OnAdLoaded()
        {
            if (AdLoadedAction != null)
            {
                AdLoadedAction();
            }
        }

        public override void OnAdFailedToLoad(int errorCode)
        {
            // A set failure action takes over entirely; otherwise the error code is mapped to a
            // text message.
            if (AdFailedToLoadAction != null)
            {
                AdFailedToLoadAction();
                return;
            }

            string message = String.Empty;
            switch (errorCode)
            {
                //AdListener.ErrorCodeInternalError = 0
                case 0:
                    message = "Internal error";
                    break;
                case 1:
                    message = "Invalid request";
                    break;

                case 2:
                    message = "Network Error";
                    break;

                case 3:
                    message = "No fill";
                    break;
            }
        }

        public override void OnAdOpened()
        {
        }

        public override void OnAdClosed()
        {
            if (AdClosedAction != null)
            {
                AdClosedAction();
            }
        }

        public override void OnAdLeftApplication()
        {
        }

    }
}
