/*
 * Drives the three browsing tabs through the harness. Each test starts the app, opens a tab and
 * checks the rows written to the output. It then taps a row to push a list page, taps again to
 * reach a skill's details page, and walks back to the tab's first page. The tests call TakeOutput
 * between steps, so rows and advert messages are matched against the latest steps only. BackTwice
 * is shared by all three tests, which expect an interstitial advert on the way back from details.
 */
using Xamarin.Forms;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 5, 6 and 7: previous months, categories and top skills, each with its lists, details
	/// and the interstitial on coming back.
	/// </summary>
	public class BrowseTests
	{
		static string Title(Page page)
		{
			// Each details page the tests open is identified by the text of its lblTitle label.
			return page.FindByName<Label>("lblTitle").Text;
		}

		/// <summary>
		/// Goes back from the details page and the list to the tab's first page, and returns what
		/// was written on the way.
		/// </summary>
		static string BackTwice(RootTabPage root, Page list)
		{
			AppHarness.Tap(AppHarness.Shown(root), "gridBack");
			// The list must be on screen again before its own back button is tapped; otherwise the
			// second tap would land on the wrong page.
			Assert.Same(list, AppHarness.Shown(root));
			// Output from the first step is discarded, so the returned text covers only the list's
			// back tap, which is where callers look for the interstitial message.
			AppHarness.TakeOutput();
			AppHarness.Tap(list, "< Back");
			return AppHarness.TakeOutput();
		}

		[Fact]
		public void PreviousMonthsOpenTheirSkills()
		{
			var root = AppHarness.Start();
			var months = AppHarness.ShowTab(root, 1);
			// Each row is month, year and title joined by " | ". The newest month has its own
			// title, while older months show their skill counts.
			Assert.Equal(new[] { "Nov | 2026 | This months latest plus coming skills", "Oct | 2026 | 3 Previous Skills", "Sep | 2026 | 2 Previous Skills" },
				AppHarness.Rows(AppHarness.TakeOutput(), months));

			// Row 1 is October, whose skills come newest day first: 28, 15, 02.
			AppHarness.TapRow(months, "tblPrevMonths", 1);
			var skills = AppHarness.Shown(root);
			Assert.Equal("Oct", skills.FindByName<Label>("lblMonth").Text);
			Assert.Equal("2026", skills.FindByName<Label>("lblYear").Text);
			Assert.Equal(new[] { "28 | Lamp Helper | Smart Home", "15 | Rain Sounds | Music & Audio", "02 | Capital Quiz | Games & Trivia" },
				AppHarness.Rows(AppHarness.TakeOutput(), skills));

			// Row 2 of October is Capital Quiz, the oldest of its three skills.
			AppHarness.TapRow(skills, "tblPrevious", 2);
			Assert.Equal("Capital Quiz", Title(AppHarness.Shown(root)));
			var output = BackTwice(root, skills);
			Assert.Same(months, AppHarness.Shown(root));
			// Coming back from a previous month's skill must report the Android interstitial unit
			// ID.
			Assert.Contains("Interstitial advert shown: " + GlobalSettings.AdMobAndroidInterstitial, output);
		}

		[Fact]
		public void CategoriesListTheirSkillsInIdOrder()
		{
			var root = AppHarness.Start();
			var categories = AppHarness.ShowTab(root, 2);
			// Each category row shows its title and the number of bundled skills it holds.
			Assert.Equal(new[] { "News | 1", "Music & Audio | 1", "Games & Trivia | 2", "Education | 1", "Smart Home | 1", "Food & Drink | 2" },
				AppHarness.Rows(AppHarness.TakeOutput(), categories));

			// Row 2 is Games & Trivia, whose two skills list Capital Quiz before Word Chain.
			AppHarness.TapRow(categories, "flowListCategories", 2);
			var skills = AppHarness.Shown(root);
			Assert.Equal("All Games & Trivia Skills", skills.FindByName<Label>("lblCatTitle").Text);
			Assert.Equal(new[] { "Capital Quiz", "Word Chain" }, AppHarness.Rows(AppHarness.TakeOutput(), skills));

			AppHarness.TapRow(skills, "tblTop10", 1);
			Assert.Equal("Word Chain", Title(AppHarness.Shown(root)));
			Assert.Contains("Interstitial advert shown", BackTwice(root, skills));
		}

		[Fact]
		public void TopSkillsListOnlyCategoriesWithTopSkillsAndShowTheirPosition()
		{
			var root = AppHarness.Start();
			var top = AppHarness.ShowTab(root, 3);
			// Only categories that own top skills are listed, so two rows appear here against six
			// on the categories tab.
			Assert.Equal(new[] { "Games & Trivia", "Music & Audio" }, AppHarness.Rows(AppHarness.TakeOutput(), top));

			AppHarness.TapRow(top, "tblTop10", 1);
			var skills = AppHarness.Shown(root);
			// The title counts the category's top skills, four for Music & Audio, and each row is
			// led by the skill's position.
			Assert.Equal("Music & Audio Top 4 Skills", skills.FindByName<Label>("lblCatTitle").Text);
			Assert.Equal(new[] { "1 | Sleep Sounds", "2 | Radio Player", "3 | Song Quiz", "4 | Piano Lessons" }, AppHarness.Rows(AppHarness.TakeOutput(), skills));

			AppHarness.TapRow(skills, "tblTop10", 1);
			var details = AppHarness.Shown(root);
			Assert.Equal("Radio Player", Title(details));
			// Radio Player is second in its list, and its details page shows that position with
			// the top-skill grid in place of the calendar grid.
			Assert.Equal("2", details.FindByName<Label>("lblPosition").Text);
			Assert.True(details.FindByName<Grid>("gridTop").IsVisible);
			Assert.False(details.FindByName<Grid>("gridCalendar").IsVisible);
			Assert.Contains("Interstitial advert shown", BackTwice(root, skills));
		}
	}
}
