/*
 * Covers the More tab: its menu rows and links, the wake-word picker kept in settings, and the
 * remove-adverts purchase through InAppBillingHandler. Answer sets the reply to the next action
 * sheet before a row tap opens it. AddPurchaseForTest registers a purchase so that restoring it
 * can succeed. The last two tests read banner and interstitial messages from the output to tell
 * whether adverts are on.
 */
using System.Linq;
using AlexaSkills.Helpers;
using Xamarin.Forms;
using Xamarin.InAppBilling;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 15 to 18: the More menu, the wake word, removing adverts, and the adverts themselves.
	/// </summary>
	public class MoreTests
	{
		[Fact]
		public void MoreMenuShowsTheTitleAndOpensEachLink()
		{
			var more = AppHarness.ShowTab(AppHarness.Start(), 4);
			Assert.Equal("Alexa Skills", more.FindByName<Label>("lblApptitle").Text);
			Assert.Equal(new[] { "Remove Adverts", "Like us on Facebook", "See all our Apps", "Configure Alexa", "Privacy Policy" },
				AppHarness.Rows(AppHarness.TakeOutput(), more));

			// Row 0 opens the purchase sheet rather than a browser, so only rows 1 to 4 are
			// tapped, each opening one link.
			for (int row = 1; row < 5; row++)
			{
				AppHarness.TapRow(more, "navigationDrawerList", row);
			}
			Assert.Equal(new[] { "https://www.facebook.com/100000000000001", GlobalSettings.AllAppsLinkAndroid, GlobalSettings.ConfigLinkAndroid, "http://www.privacy-site.example/privacy-policy.html" },
				AppHarness.TakeOutput().Split('\n').Where(l => l.StartsWith("Browser opened: ")).Select(l => l.Substring(16).Trim()));
		}

		[Fact]
		public void ChosenWakeWordIsSelectedOnTheNextLaunch()
		{
			// Only SelectedItem is set, and the next Start keeps settings, so the choice has to be
			// stored as soon as it is selected.
			AppHarness.ShowTab(AppHarness.Start(), 4).FindByName<Picker>("pickCommand").SelectedItem = "Echo";

			var more = AppHarness.ShowTab(AppHarness.Start(keepSettings: true), 4);
			Assert.Equal("Echo", more.FindByName<Picker>("pickCommand").SelectedItem);
		}

		[Fact]
		public void AdvertsStayUntilARestoredPurchaseRemovesThem()
		{
			var root = AppHarness.Start();
			var more = AppHarness.ShowTab(root, 4);
			AppHarness.TakeOutput();
			// The reply is set before the tap so that the sheet picks the purchase option. The
			// purchase fails here, writing an error with the Android product ID, and adverts stay
			// on.
			AppHarness.Answer("Puchase Remove Adverts");
			AppHarness.TapRow(more, "navigationDrawerList", 0);
			var output = AppHarness.TakeOutput().Replace("\r", "");
			Assert.Contains("[Action sheet] Remove Adverts\n  Puchase Remove Adverts | Restore Previous Purchase | Cancel", output);
			Assert.Contains("Error purchasing item " + GlobalSettings.IAPProductIDRemoveAdvertsAndroid, output);
			Assert.False(Settings.AdvertsRemoved);
			root.ShowAdvert();
			Assert.Contains("Interstitial advert shown", AppHarness.TakeOutput());

			// Once the product is registered as bought, choosing restore sets AdvertsRemoved, and
			// ShowAdvert then writes nothing.
			InAppBillingHandler.AddPurchaseForTest(GlobalSettings.IAPProductIDRemoveAdvertsAndroid);
			AppHarness.Answer("Restore Previous Purchase");
			AppHarness.TapRow(more, "navigationDrawerList", 0);
			Assert.True(Settings.AdvertsRemoved);
			root.ShowAdvert();
			Assert.DoesNotContain("Interstitial advert shown", AppHarness.TakeOutput());

			// On a new launch with adverts removed, no interstitial is cached and no banner is
			// written. The banner rows in both grids also have zero height.
			root = AppHarness.Start(keepSettings: true);
			var categories = AppHarness.ShowTab(root, 2);
			output = AppHarness.TakeOutput();
			Assert.DoesNotContain("Interstitial advert cached", output);
			Assert.DoesNotContain("Banner advert", output);
			Assert.Equal(0, root.PageLatestSkill.FindByName<Grid>("gridOuter").RowDefinitions[1].Height.Value);
			Assert.Equal(0, categories.FindByName<Grid>("gridMain").RowDefinitions[2].Height.Value);
		}

		[Fact]
		public void BannersShowOnTheSkillAndCategoryPages()
		{
			var root = AppHarness.Start();
			// A banner is written on launch for the skill page, and again when the categories tab
			// is shown.
			Assert.Contains("Banner advert: " + GlobalSettings.AdMobAndroidBanner, AppHarness.TakeOutput());
			AppHarness.ShowTab(root, 2);
			Assert.Contains("Banner advert: " + GlobalSettings.AdMobAndroidBanner, AppHarness.TakeOutput());
		}
	}
}
