/*
 * Renders the shared AdMobBannerView as a native AdMob banner on Android. The banner is built and
 * loaded only when no native view exists yet, and only while Settings.AdvertsRemoved is false.
 */
using System;
using Android.Gms.Ads;
using AlexaSkills;
using AlexaSkills.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(AlexaSkills.AdMobBannerView), typeof(AlexaSkills.Droid.AdMobRenderer))]

namespace AlexaSkills.Droid
{
    public class AdMobRenderer : ViewRenderer<AdMobBannerView, AdView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<AdMobBannerView> e)
        {
            base.OnElementChanged(e);

            // Control stays null only until SetNativeControl runs, so later element changes reuse
            // the existing banner.
            if (Control == null && !Settings.AdvertsRemoved)
            {
                try
                {
                    var adView = new AdView(Forms.Context);
                    adView.AdSize = AdSize.Banner;
                    adView.AdUnitId = GlobalSettings.AdMobAndroidBanner;

                    var requestbuilder = new AdRequest.Builder();
                    adView.LoadAd(requestbuilder.Build());

                    SetNativeControl(adView);
                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
