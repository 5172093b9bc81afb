/*
 * Checks the actions on the latest skill's details page, and on one older skill with missing data.
 * TapOnSkillTab starts a fresh app, drops the start-up output and taps a control by name. It
 * returns only what that tap wrote, trimmed, so each test compares a single message.
 */
using Xamarin.Forms;
using Xunit;

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Jobs 11 to 14 on a skill's details: install, details link, share and the first-run panel.
	/// </summary>
	public class SkillActionTests
	{
		static string TapOnSkillTab(string control)
		{
			var page = AppHarness.Start().PageLatestSkill;
			AppHarness.TakeOutput();
			AppHarness.Tap(page, control);
			return AppHarness.TakeOutput().Trim();
		}

		[Fact]
		public void InstallOpensTheWebLinkWhenNoAlexaAppHandlesItsOwn()
		{
			// The Install address is the web address ending with the latest skill's link ID.
			Assert.Equal("Browser opened: http://alexa.amazon.com/spa/index.html#skills/dp/B0SKILL008", TapOnSkillTab("Install"));
		}

		[Fact]
		public void DetailsOpensTheSkillsDetailsLink()
		{
			// Details opens the stored details link, including its query string.
			Assert.Equal("Browser opened: https://skills.example/dp/B0SKILL008?ref=daily", TapOnSkillTab("Details"));
		}

		[Fact]
		public void ShareSendsTheInvocationAndTheAppLink()
		{
			// The message carries the invocation name unescaped, with apostrophe and angle
			// brackets kept, followed by the app link. Environment.NewLine is mapped to "\n"
			// before comparing.
			Assert.Equal("Share: Alexa Skills\nTry out this cool Alexa Alexa Skill.\r\nAlexa, Enable Mum's Kitchen <Timer>\n" + GlobalSettings.ShareAppLink,
				TapOnSkillTab("Share").Replace(System.Environment.NewLine, "\n"));
		}

		[Fact]
		public void FirstRunPanelShowsUntilItsButtonIsPressed()
		{
			var root = AppHarness.Start();
			Assert.True(root.PageLatestSkill.FindByName<BoxView>("boxFull").IsVisible);

			// Pressing btnAdvert hides boxFull. The kept settings keep both the panel and the
			// button hidden on the next launch.
			root.PageLatestSkill.FindByName<Button>("btnAdvert").SendClicked();
			Assert.False(root.PageLatestSkill.FindByName<BoxView>("boxFull").IsVisible);
			root = AppHarness.Start(keepSettings: true);
			Assert.False(root.PageLatestSkill.FindByName<BoxView>("boxFull").IsVisible);
			Assert.False(root.PageLatestSkill.FindByName<Button>("btnAdvert").IsVisible);
		}

		[Fact]
		public void SkillWithoutLinkOrInvocationNameHidesInstallAndDetails()
		{
			var root = AppHarness.Start();
			var months = AppHarness.ShowTab(root, 1);
			// Row 2 is September, and its row 0 is Planet Facts, a skill with neither a details
			// link nor an invocation name.
			AppHarness.TapRow(months, "tblPrevMonths", 2);
			AppHarness.TapRow(AppHarness.Shown(root), "tblPrevious", 0);
			var details = AppHarness.Shown(root);

			Assert.Equal("Planet Facts", details.FindByName<Label>("lblTitle").Text);
			Assert.False(details.FindByName<Grid>("gridInstall").IsVisible);
			Assert.False(details.FindByName<Grid>("gridDetails").IsVisible);
			// The invocation line is still written, with an empty bold element.
			Assert.Contains("Invocation Name: <b></b>", ((HtmlWebViewSource)details.FindByName<WebView>("webCuration").Source).Html);
		}
	}
}
