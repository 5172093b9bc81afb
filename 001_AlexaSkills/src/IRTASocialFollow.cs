/*
 * Platform contract for opening social and app pages and for launching other apps by URL.
 */
using Xamarin.Forms;

namespace AlexaSkills
{
	public interface IRTASocialFollow
	{
		void ShowFacebookPage();
		void ShowAllDRALADEXApps();
		void ShowTwitterPage();
		void LaunchOtherApp(string url);
		void LaunchOtherApp(string[] url);
	}
}
