/*
 * Checks how a launch downloads the skill feed, merges it into the bundled skills and records the
 * day of the download, and how the latest skill's icon is shown. TodaysFeed supplies one full
 * skill dated now plus two entries the app is expected to drop. Icon builds a PNG in memory, so
 * pixels can be compared after the app has processed it. AppHarness.FeedRequests counts feed
 * fetches across launches. A second Start with kept settings can therefore show whether the
 * download was skipped or tried again.
 */
using System;
using System.Linq;
using AlexaSkills.Helpers;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 3 and 4: the daily download and the skill icon, with the download's failures.
	/// </summary>
	public class DailyDownloadTests
	{
		static string TodaysFeed()
		{
			// Only ID 9 is a complete skill. The ID 0 and ID 10 entries are expected to be
			// skipped, so the eight bundled skills grow to nine, as asserted below.
			return "[{\"ID\":9,\"PublishedDate\":\"" + DateTime.Now.ToString("s") + "\",\"CategoryID\":\"1\",\"Title\":\"Evening News\"," +
				"\"ImageLink\":\"" + AppHarness.IconLink + "\",\"InvocationName\":\"Evening News\",\"DetailsLink\":\"https://skills.example/dp/B0SKILL009\"}," +
				"{\"ID\":0,\"Title\":\"No ID\"},{\"ID\":10,\"Title\":\"X\"}]";
		}

		/// <summary>
		/// A red icon on a white border, with a white pixel inside it.
		/// </summary>
		static byte[] Icon()
		{
			using (var bitmap = new SKBitmap(10, 10))
			{
				for (int y = 0; y < 10; y++)
				{
					for (int x = 0; x < 10; x++)
					{
						// A pixel is red inside the 6-by-6 square from 2 to 7 on both axes, except
						// (5,5), which stays white. Everything else forms a two-pixel white
						// border.
						bool inside = x >= 2 && x < 8 && y >= 2 && y < 8 && !(x == 5 && y == 5);
						bitmap.SetPixel(x, y, inside ? SKColors.Red : SKColors.White);
					}
				}
				// PNG is lossless, so the red and white values reach the app exactly.
				return bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray();
			}
		}

		[Fact]
		public void DownloadMergesTheFeedOncePerDayAndShowsTodaysSkill()
		{
			var requests = AppHarness.FeedRequests;
			var root = AppHarness.Start(TodaysFeed());
			var page = root.PageLatestSkill;

			Assert.Contains("Downloading...", AppHarness.TakeOutput());
			Assert.Equal("Evening News", page.FindByName<Label>("lblTitle").Text);
			Assert.Equal("Today", page.FindByName<Label>("lblDay").Text);
			// The download day is stored in settings. The second Start below keeps settings and
			// expects no new request on the same day.
			Assert.Equal(DateTime.Today, Settings.LastDownload.Date);
			Assert.Equal(9, root.skillsList.SkillList.Count);
			var months = AppHarness.ShowTab(root, 1);
			// With today's skill merged, the newest month row must start with the first three
			// letters of the current month's name.
			Assert.StartsWith(DateTime.Now.ToString("MMMM").Substring(0, 3) + " | " + DateTime.Now.Year + " | This months", AppHarness.Rows(AppHarness.TakeOutput(), months)[0]);

			root = AppHarness.Start(keepSettings: true);
			// One request covers both launches: the first Start fetched the feed, and the second
			// found today's date stored.
			Assert.Equal(requests + 1, AppHarness.FeedRequests);
			Assert.DoesNotContain("Downloading...", AppHarness.TakeOutput());
			Assert.Equal("Evening News", root.PageLatestSkill.FindByName<Label>("lblTitle").Text);
		}

		[Fact]
		public void SkillIconHasItsWhiteEdgesClearedAndItsInsideKept()
		{
			AppHarness.Icon = Icon();
			// The icon answer is held through IconAnswered, so the page's image can be read before
			// the download completes.
			AppHarness.IconAnswered.Reset();
			var icon = AppHarness.Start(TodaysFeed()).PageLatestSkill.FindByName<Image>("imgIcon");
			var shownWhileDownloading = AppHarness.Bytes(icon.Source);
			AppHarness.IconAnswered.Set();
			Assert.Equal(AppHarness.Resource("EmptySkill.png"), shownWhileDownloading);
			SKBitmap shown = null;
			// The loop waits until the decoded source is 10 pixels wide, which tells the
			// downloaded icon apart from the placeholder.
			AppHarness.WaitFor(() => (shown = SKBitmap.Decode(AppHarness.Bytes(icon.Source))).Width == 10);

			// Corner (0,0) and the border pixels (1,5) and (9,5) must be transparent. The red edge
			// at (2,5) and the white (5,5) enclosed by red keep their colours, so only white
			// joined to the edge is cleared.
			Assert.Equal(0, shown.GetPixel(0, 0).Alpha);
			Assert.Equal(0, shown.GetPixel(1, 5).Alpha);
			Assert.Equal(0, shown.GetPixel(9, 5).Alpha);
			Assert.Equal(SKColors.Red, shown.GetPixel(2, 5));
			Assert.Equal(SKColors.White, shown.GetPixel(5, 5));
		}

		[Theory]
		[InlineData(null)]
		[InlineData("<html>Moved</html>")]
		public void FailedOrNonSkillDownloadShowsTheLatestSkillAndIsTriedAgain(string feed)
		{
			var requests = AppHarness.FeedRequests;
			var root = AppHarness.Start(feed);

			// With no feed, or a feed that is not skill JSON, the bundled latest skill is shown
			// and LastDownload keeps its initial value.
			Assert.Equal("Kitchen Timer", root.PageLatestSkill.FindByName<Label>("lblTitle").Text);
			Assert.Equal(new DateTime(1970, 1, 1), Settings.LastDownload);
			AppHarness.Start(feed, keepSettings: true);
			// Two requests, one per launch, show the failed download is tried again rather than
			// marked as done for the day.
			Assert.Equal(requests + 2, AppHarness.FeedRequests);
		}
	}
}
