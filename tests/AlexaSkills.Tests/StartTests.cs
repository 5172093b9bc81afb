/*
 * Checks what a plain launch produces: six tab pages in order, two scheduled reminders, a cached
 * interstitial, and the latest bundled skill on the first tab.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 1 and 2: the start and the skill of the day.
	/// </summary>
	public class StartTests
	{
		[Fact]
		public void StartShowsSixTabsSchedulesTwoRemindersAndCachesAnAdvert()
		{
			var root = AppHarness.Start();
			var output = AppHarness.TakeOutput();

			Assert.Equal(new[] { "Skill", "Prev", "Cat", "Top", "More", "Favourites" }, root.Children.Select(c => c.Title));
			// Tabs wrapped in a NavigationPage are compared by the type of their current page, and
			// other tabs by their own type.
			Assert.Equal(new[] { typeof(SkillDetails), typeof(PreviousMonths), typeof(CategoriesHome), typeof(TopCategories), typeof(More), typeof(FavSkills) },
				root.Children.Select(c => c is NavigationPage ? ((NavigationPage)c).CurrentPage.GetType() : c.GetType()));
			// Reminder 101 is expected one day ahead and 102 seven days ahead, compared by date
			// only.
			Assert.Contains("Notification 101 at " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), output);
			Assert.Contains("Notification 102 at " + DateTime.Now.AddDays(7).ToString("yyyy-MM-dd"), output);
			Assert.Contains("Interstitial advert cached: " + GlobalSettings.AdMobAndroidInterstitial, output);
		}

		[Fact]
		public void SkillTabShowsTheLatestSkill()
		{
			var page = AppHarness.Start().PageLatestSkill;

			Assert.Equal("Kitchen Timer", page.FindByName<Label>("lblTitle").Text);
			Assert.Equal("Food & Drink", page.FindByName<Label>("lblCategory").Text);
			Assert.Equal("Nov", page.FindByName<Label>("lblMonth").Text);
			Assert.Equal("29", page.FindByName<Label>("lblDay").Text);
			var curation = ((HtmlWebViewSource)page.FindByName<WebView>("webCuration").Source).Html;
			// The curation HTML encodes the invocation name's apostrophe and angle brackets.
			Assert.Contains("<p>Set named timers while you cook.</p><p>Invocation Name: <b>Mum&#39;s Kitchen &lt;Timer&gt;</b>", curation);
			// Images are compared as bytes against the bundled resources: the category icon here
			// and the empty heart next.
			Assert.Equal(AppHarness.Resource("CatFood.png"), AppHarness.Bytes(page.FindByName<Image>("imgCategory").Source));
			Assert.Equal(AppHarness.Resource("FavsAdd.png"), AppHarness.Bytes(page.FindByName<Image>("imgFav").Source));
			Assert.True(page.FindByName<Grid>("gridInstall").IsVisible);
			Assert.True(page.FindByName<Grid>("gridDetails").IsVisible);
		}
	}
}
