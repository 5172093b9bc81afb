/*
 * Platform contract for turning safe-area layout on or off for a content page or a tabbed page.
 */
using Xamarin.Forms;

namespace AlexaSkills
{
	public interface ISafeRegion
	{
		void SetSafeRegion(ContentPage p, bool b);
		void SetSafeRegion(TabbedPage p, bool b);
	}
}
