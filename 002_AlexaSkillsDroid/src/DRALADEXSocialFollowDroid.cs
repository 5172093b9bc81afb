/*
 * Opens external links for the shared code by handing URIs to Android as view intents, started
 * from the Forms context. The array overload tries each URI in turn and ignores any that fail to
 * start. The Facebook page is tried first through the fb scheme, with an https link as the
 * fallback.
 */
using System;
using Android.Content;
using Android.Net;
using AlexaSkills.Helpers;
using Xamarin.Forms;

[assembly: Dependency(typeof(AlexaSkills.Droid.DRALADEXSocialFollowDroid))]

namespace AlexaSkills.Droid
{
    public class DRALADEXSocialFollowDroid : IRTASocialFollow
    {
        public DRALADEXSocialFollowDroid()
        {
        }

        public void LaunchOtherApp(string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            var intent = new Intent(Intent.ActionView, uri);

            Forms.Context.StartActivity(intent);
        }

        public void LaunchOtherApp(string[] url)
        {
            // Each URI that starts opens its own activity, and a failure on one does not stop the
            // rest.
            foreach (var u in url)
            {
                try
                {
                    var uri = Android.Net.Uri.Parse(u);
                    var intent = new Intent(Intent.ActionView, uri);

                    Forms.Context.StartActivity(intent);
                }
                catch (Exception e)
                {
                    
                }
            }
        }

        public void ShowAllDRALADEXApps()
        {
            var uri = Android.Net.Uri.Parse(GlobalSettings.AllAppsLinkAndroid);
           
            var intent = new Intent(Intent.ActionView, uri);
            Forms.Context.StartActivity(intent);
        }

        public void ShowFacebookPage()
        {
            try
            {
                // If starting the fb-scheme intent throws, the catch opens the same page id over
                // https instead.
                var scYoupvUIScheme = Android.Net.Uri.Parse("fb://page/100000000000001");
                var myIntent = new Intent(Intent.ActionView, scYoupvUIScheme);
                myIntent.AddFlags(ActivityFlags.NewTask);

                Forms.Context.StartActivity(myIntent);
            }
            catch (Exception e)
            {
                var browserIntent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://www.facebook.com/100000000000001"));
                Forms.Context.StartActivity(browserIntent);
            }
        }

        public void ShowTwitterPage()
        {
            // This method always throws, so callers must not use it on Android.
            throw new NotSupportedException();
        }
    }
}
