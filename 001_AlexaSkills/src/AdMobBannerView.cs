/*
 * Defines an empty ContentView that adds no children or behaviour of its own.
 */
using Xamarin.Forms;

namespace AlexaSkills
{
	public class AdMobBannerView : ContentView
	{
		public AdMobBannerView()
		{
		}
	}
}
