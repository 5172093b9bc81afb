/*
 * Exercises favourites for ordinary skills and for top skills, including launches that keep
 * settings. Heart reads the bytes of the imgFav image, so a heart's state can be compared with the
 * FavsAdd and FavsAdded resources. FavouriteTopSkill goes from the Top tab to a category row, a
 * skill row and the heart, then back twice. That leaves the Top tab on its first page, ready for
 * the next call. Favourite top skills are checked in Settings.FavTopSkills as comma-wrapped IDs in
 * the order they were added.
 */
using System.Linq;
using System.Text.RegularExpressions;
using AlexaSkills.Helpers;
using Xamarin.Forms;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 8, 9 and 10: favourite skills, favourite top skills and the Favourites tab.
	/// </summary>
	public class FavouriteTests
	{
		static byte[] Heart(Page page)
		{
			return AppHarness.Bytes(page.FindByName<Image>("imgFav").Source);
		}

		/// <summary>
		/// Opens a top skill from the Top tab and taps its heart.
		/// </summary>
		static void FavouriteTopSkill(RootTabPage root, int category, int skill)
		{
			// The Top tab is reopened on every call, and category and skill are row indexes, not
			// IDs.
			var top = AppHarness.ShowTab(root, 3);
			AppHarness.TapRow(top, "tblTop10", category);
			var list = AppHarness.Shown(root);
			AppHarness.TapRow(list, "tblTop10", skill);
			AppHarness.Tap(AppHarness.Shown(root), "imgFav");
			// Both back taps are needed so the next call starts again from the category list.
			AppHarness.Tap(AppHarness.Shown(root), "gridBack");
			AppHarness.Tap(list, "< Back");
		}

		[Fact]
		public void FavouriteSkillIsKeptBetweenLaunchesAndListedFirstInCategories()
		{
			var root = AppHarness.Start();
			AppHarness.Tap(root.PageLatestSkill, "imgFav");
			// Tapping the heart on the latest skill swaps its image to FavsAdded.
			Assert.Equal(AppHarness.Resource("FavsAdded.png"), Heart(root.PageLatestSkill));

			root = AppHarness.Start(keepSettings: true);
			Assert.Equal(AppHarness.Resource("FavsAdded.png"), Heart(root.PageLatestSkill));
			var categories = AppHarness.ShowTab(root, 2);
			// Once a skill is favourited, a Favourites category heads the category list with a
			// count of one.
			Assert.Equal("Favourites | 1", AppHarness.Rows(AppHarness.TakeOutput(), categories)[0]);
			AppHarness.TapRow(categories, "flowListCategories", 0);
			var skills = AppHarness.Shown(root);
			Assert.Equal("All Favourites Skills", skills.FindByName<Label>("lblCatTitle").Text);
			Assert.Equal(new[] { "Kitchen Timer" }, AppHarness.Rows(AppHarness.TakeOutput(), skills));
		}

		[Fact]
		public void RemovingTheLastFavouriteRemovesTheFavouritesCategory()
		{
			var root = AppHarness.Start();
			AppHarness.Tap(root.PageLatestSkill, "imgFav");
			var categories = AppHarness.ShowTab(root, 2);
			Assert.Equal("Favourites | 1", AppHarness.Rows(AppHarness.TakeOutput(), categories)[0]);

			AppHarness.ShowTab(root, 0);
			AppHarness.Tap(root.PageLatestSkill, "imgFav");
			Assert.Equal(AppHarness.Resource("FavsAdd.png"), Heart(root.PageLatestSkill));
			AppHarness.ShowTab(root, 2);
			// After the only favourite is removed, News is first again, showing the Favourites row
			// has gone.
			Assert.Equal("News | 1", AppHarness.Rows(AppHarness.TakeOutput(), categories)[0]);
		}

		[Fact]
		public void FavouriteTopSkillsAreKeptAsIdsAndListedFirstInTop()
		{
			var root = AppHarness.Start();
			// Row 1 is Music & Audio and skill row 0 is Sleep Sounds, ID 102. After that a
			// Favourites row is inserted first, so the second call's row 2 is Music & Audio again,
			// and its skill row 1 is Radio Player, ID 101.
			FavouriteTopSkill(root, 1, 0);
			FavouriteTopSkill(root, 2, 1);
			Assert.Equal(",102,101,", Settings.FavTopSkills);

			root = AppHarness.Start(keepSettings: true);
			var top = AppHarness.ShowTab(root, 3);
			Assert.Equal(new[] { "Favourites", "Games & Trivia", "Music & Audio" }, AppHarness.Rows(AppHarness.TakeOutput(), top));
			AppHarness.TapRow(top, "tblTop10", 0);
			var skills = AppHarness.Shown(root);
			// The title counts two favourite top skills, and each row keeps the skill's position
			// in its own category.
			Assert.Equal("Favourites Top 2 Skills", skills.FindByName<Label>("lblCatTitle").Text);
			// Rows come as 101 then 102, the reverse of the order they were added.
			Assert.Equal(new[] { "2 | Radio Player", "1 | Sleep Sounds" }, AppHarness.Rows(AppHarness.TakeOutput(), skills));
		}

		[Fact]
		public void FavouritesTabListsBothKindsAndShowsAnAdvertEverySecondTime()
		{
			var root = AppHarness.Start();
			var favourites = AppHarness.ShowTab(root, 5);
			// With nothing favourited, both empty-list labels are visible.
			Assert.True(favourites.FindByName<Label>("lblNoFav").IsVisible);
			Assert.True(favourites.FindByName<Label>("lblNoFavTop").IsVisible);

			AppHarness.ShowTab(root, 0);
			AppHarness.Tap(root.PageLatestSkill, "imgFav");
			// Top category row 0 is Games & Trivia, and its first skill is Trivia Hero.
			FavouriteTopSkill(root, 0, 0);
			// Earlier output is discarded so the advert count covers only the three tab switches
			// that follow.
			AppHarness.TakeOutput();
			AppHarness.ShowTab(root, 5);
			AppHarness.ShowTab(root, 0);
			AppHarness.ShowTab(root, 5);
			var output = AppHarness.TakeOutput();

			// Two visits to the Favourites tab give exactly one interstitial message.
			Assert.Single(Regex.Matches(output, "Interstitial advert shown"));
			Assert.False(favourites.FindByName<Label>("lblNoFav").IsVisible);
			Assert.False(favourites.FindByName<Label>("lblNoFavTop").IsVisible);
			// Both lists write their rows into the same output: the favourite skill first, then
			// the favourite top skill.
			Assert.Equal(new[] { "Kitchen Timer", "Trivia Hero" }, AppHarness.Rows(output, favourites));
			AppHarness.TapRow(favourites, "tblFavTop", 0);
			Assert.Equal("Trivia Hero", AppHarness.Shown(root).FindByName<Label>("lblTitle").Text);
		}
	}
}
