/*
 * Tests the data classes directly, without pages. SkillCategories reads the category CSV. The
 * AlexaSkills store, aliased SkillStore, groups bundled and cached skills by month and merges
 * downloads. AlexaTopSkills holds the top lists and their favourites. xUnit builds a new instance
 * for each test, so the constructor calls ClearSettings before every test. Several tests build a
 * second store from new categories to check what was written to settings.
 */
using System;
using System.Globalization;
using System.Linq;
using AlexaSkills.Helpers;
using Xunit;
using SkillStore = AlexaSkills.AlexaSkills;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// The rules the jobs rest on, through the skill, top skill and category lists as the app
	/// builds them from the bundled data.
	/// </summary>
	public class SkillRulesTests
	{
		/// <summary>
		/// The store under test shares this list, and SetupFavCategory inserts and removes its
		/// Favourites entry in it.
		/// </summary>
		readonly SkillCategories categories;

		public SkillRulesTests()
		{
			AppHarness.ClearSettings();
			categories = new SkillCategories(GlobalSettings.ResourceImagePrefix);
		}

		static string Skill(int id, DateTime date, string category, string title)
		{
			// Builds one feed entry with ID, date in the sortable "s" format, category ID as a
			// string, and title only.
			return "{\"ID\":" + id + ",\"PublishedDate\":\"" + date.ToString("s") + "\",\"CategoryID\":\"" + category + "\",\"Title\":\"" + title + "\"}";
		}

		[Fact]
		public void CategoriesAreReadFromEveryCsvRowAfterTheHeader()
		{
			// Six data rows give IDs 1 to 6 in file order, and the header line is not read as a
			// category.
			Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, categories.CategoryList.Select(c => c.ID));
			var last = categories.CategoryList.Last();
			Assert.Equal("Food & Drink", last.Title);
			Assert.Equal("CatFood.png", last.ImageName);
			Assert.Equal("Music & Audio", categories.GetCategory("2").Title);
			// An unknown ID gives null.
			Assert.Null(categories.GetCategory("99"));
		}

		[Fact]
		public void BundledSkillsAreGroupedByMonthNewestFirst()
		{
			var skills = new SkillStore(categories);

			// Skill 8, Kitchen Timer, is the latest, and category 6 counts two skills.
			Assert.Equal(8, skills.LatestSkill.ID);
			Assert.Equal("Food & Drink", skills.LatestSkill.CategoryName);
			Assert.Equal(2, categories.GetCategory("6").Count);
			// Months run newest first. The newest has the current-month title and the others their
			// skill count; October's three skills come as 5, 4, 3.
			Assert.Equal(new[] { "Nov", "Oct", "Sep" }, skills.PreviousMonths.Select(m => m.MonthName));
			Assert.Equal(new[] { "This months latest plus coming skills", "3 Previous Skills", "2 Previous Skills" }, skills.PreviousMonths.Select(m => m.Title));
			Assert.Equal(new[] { 5, 4, 3 }, skills.GetSkillsForMonth(skills.PreviousMonths[1]).Select(s => s.ID));
		}

		[Fact]
		public void MonthsAreGroupedInACultureWithMonthNamesOfTwoCharacters()
		{
			var culture = CultureInfo.CurrentCulture;
			// Under ja-JP, month names such as "9月" are shorter than three letters, which the
			// grouping has to handle.
			CultureInfo.CurrentCulture = new CultureInfo("ja-JP");
			try
			{
				var skills = new SkillStore(categories);

				Assert.Equal(new[] { "11月", "10月", "9月" }, skills.PreviousMonths.Select(m => m.MonthName));
				// September still holds skills 2 and 1 under that culture.
				Assert.Equal(new[] { 2, 1 }, skills.GetSkillsForMonth(skills.PreviousMonths[2]).Select(s => s.ID));
			}
			finally
			{
				// The culture is restored in finally, so the tests after this one are not run
				// under ja-JP.
				CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void CachedSkillDatedInTheFutureIsNotLatestAndStopsTheDailyDownload()
		{
			// A cached skill dated two days ahead is stored before the store is built.
			Settings.CurrentSkills = "[" + Skill(20, DateTime.Now.AddDays(2), "1", "Coming Soon") + "]";

			var skills = new SkillStore(categories);

			// That skill joins the list, making nine, but skill 8 stays latest and
			// FutureDatedSkills is set.
			Assert.Equal(8, skills.LatestSkill.ID);
			Assert.True(skills.FutureDatedSkills);
			Assert.Equal(9, skills.SkillList.Count);
		}

		[Fact]
		public void DownloadedSkillsMergeByIdKeepingFavouritesAndSkippingInvalidEntries()
		{
			var skills = new SkillStore(categories);
			// Favouriting 8 before the merge checks that replacing its entry by ID keeps Fav.
			skills.AddToFavourites(skills.SkillList.Single(s => s.ID == 8));

			Assert.True(skills.MergeDownloadedSkills("[" +
				Skill(8, new DateTime(2026, 11, 29), "6", "Kitchen Timer Pro") + "," +
				Skill(9, DateTime.Now.AddDays(-1), "1", "Evening News") + "," +
				Skill(0, DateTime.Now, "1", "No ID") + "," +
				Skill(10, DateTime.Now, "1", "X") + "]"));

			// IDs 0 and 10 are dropped and 9 is added, and the list stays in descending ID order,
			// 9 down to 1.
			Assert.Equal(new[] { 9, 8, 7, 6, 5, 4, 3, 2, 1 }, skills.SkillList.Select(s => s.ID));
			var updated = skills.SkillList.Single(s => s.ID == 8);
			Assert.Equal("Kitchen Timer Pro", updated.Title);
			Assert.True(updated.Fav);
			// Skill 9, dated yesterday, is newer than 8 and becomes latest, with category 1
			// resolved to News.
			Assert.Equal(9, skills.LatestSkill.ID);
			Assert.Equal("News", skills.LatestSkill.CategoryName);

			// A fresh store reads the merged skills and the favourite back from settings.
			var reloaded = new SkillStore(new SkillCategories(GlobalSettings.ResourceImagePrefix));
			Assert.Contains(reloaded.SkillList, s => s.ID == 9);
			Assert.Equal(new[] { 8 }, reloaded.FavList.Select(s => s.ID));
		}

		[Fact]
		public void FeedThatIsNotSkillJsonIsRefused()
		{
			var skills = new SkillStore(categories);

			Assert.False(skills.MergeDownloadedSkills("<html>Not found</html>"));
			// Refused input leaves the eight bundled skills untouched.
			Assert.Equal(8, skills.SkillList.Count);
		}

		[Fact]
		public void SkillFavouritesHaveACategoryFirstThatGoesWhenNoneAreLeft()
		{
			var skills = new SkillStore(categories);
			var skill = skills.SkillList.Single(s => s.ID == 3);

			skills.AddToFavourites(skill);
			// SetupFavCategory returns true on the call that adds the category and false on a
			// repeat.
			Assert.True(skills.SetupFavCategory());
			Assert.False(skills.SetupFavCategory());
			// The Favourites category goes in at index 0, counting one skill.
			var favourites = categories.CategoryList[0];
			Assert.Equal(GlobalSettings.CategoryFavourite, favourites.Title);
			Assert.Equal(1, favourites.Count);
			Assert.Equal(new[] { 3 }, skills.GetAllSkillsForCategory(favourites).Select(s => s.ID));

			skills.RemoveFromFavourites(skill);
			// Removing the last favourite makes the next call true again and takes the category
			// out.
			Assert.True(skills.SetupFavCategory());
			Assert.DoesNotContain(categories.CategoryList, c => c.Title == GlobalSettings.CategoryFavourite);
			Assert.Empty(new SkillStore(new SkillCategories(GlobalSettings.ResourceImagePrefix)).FavList);
		}

		[Fact]
		public void TopFavouritesAreKeptAsCommaWrappedIds()
		{
			var top = new AlexaTopSkills(categories);
			var sleep = top.TopList.Single(s => s.ID == 102);
			var jeopardy = top.TopList.Single(s => s.ID == 201);

			top.AddToFavourites(jeopardy);
			top.AddToFavourites(sleep);
			Assert.Equal(",201,102,", Settings.FavTopSkills);
			Assert.True(top.IsFavourite("102"));
			// "10" occurs inside "102" in the stored text, yet it must not count as a favourite.
			Assert.False(top.IsFavourite("10"));

			var reloaded = new AlexaTopSkills(new SkillCategories(GlobalSettings.ResourceImagePrefix));
			// Reloaded favourites come back as 102 then 201, and a Favourites top category with
			// count two is placed first.
			Assert.Equal(new[] { 102, 201 }, reloaded.TopFavList.Select(s => s.ID));
			Assert.Equal(GlobalSettings.CategoryFavourite, reloaded.TopCategoryList[0].Title);
			Assert.Equal(2, reloaded.TopCategoryList[0].Count);

			top.RemoveFromFavourites(jeopardy);
			Assert.Equal(",102,", Settings.FavTopSkills);
			top.RemoveFromFavourites(sleep);
			// Removing the last ID leaves an empty string, not a lone comma pair.
			Assert.Equal("", Settings.FavTopSkills);
		}

		[Fact]
		public void TopCategoriesAreThoseWithTopSkillsByTitleListedInTopOrder()
		{
			var top = new AlexaTopSkills(categories);

			// Top categories follow top-list order, not category ID order, so Games & Trivia (ID
			// 3) comes before Music & Audio (ID 2).
			Assert.Equal(new[] { "Games & Trivia", "Music & Audio" }, top.TopCategoryList.Select(c => c.Title));
			Assert.Equal(new[] { 102, 101, 103, 104 }, top.GetTopSkillsForCategory(top.TopCategoryList[1]).Select(s => s.ID));
			var sleep = top.TopList.Single(s => s.ID == 102);
			Assert.Equal("B0TOP00102", sleep.SkillLinkID);
			// SkillLinkID gives the same ID whether DetailsLink is a full URL or the bare ID.
			sleep.DetailsLink = "https://skills.example/dp/B0TOP00102";
			Assert.Equal("B0TOP00102", sleep.SkillLinkID);
			sleep.DetailsLink = "B0TOP00102";
			Assert.Equal("B0TOP00102", sleep.SkillLinkID);
		}
	}
}
