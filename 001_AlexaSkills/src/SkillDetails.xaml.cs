/*
 * Shows one Alexa skill on a page: either a dated published skill or a ranked top skill, with its
 * icon, category, curated HTML text and favourite, install, details and share actions. Each
 * constructor runs InitializeComponent, then CommonConstructor for page chrome and banner sizing,
 * then a LoadUI method that fills the view, then StartupPanelUI for the first-run advert panel.
 * The fields displaySkill and topSkill decide which skill the handlers act on: displaySkill is
 * used when set, otherwise topSkill. Load errors are swallowed, so the page keeps whatever was
 * already set.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Share;
using Plugin.Share.Abstractions;

using AlexaSkills.Helpers;
using System.Collections.Generic;

namespace AlexaSkills
{
	public partial class SkillDetails : ContentPage
	{
		AlexaSkill displaySkill;
		AlexaTopSkill topSkill;
		/// <summary>
		/// Static, so it is shared by every SkillDetails page: it is fetched once and set back to
		/// null when adverts have been removed.
		/// </summary>
		public static IAdMobDisplay adverts;

		IDownloader downloader;
		/// <summary>
		/// Every HTML body is built as preHTML + content + postHTML, giving white Arial text on the
		/// blue background.
		/// </summary>
		static string preHTML = "<html><body bgcolor=\"#009ad4\" text=\"#ffffff\"><style> body {font-family: Arial, Helvetica }</style>";
		static string postHTML = "</body></html>";

		public SkillDetails()
		{
			InitializeComponent();
			CommonConstructor ();
			gridBack.IsVisible = false;
			// The startup panel is shown only while Settings.AdvertShown is still false.
			StartupPanelUI (!Settings.AdvertShown);
		}

		RootTabPage root;
		string LinkID;
		/// <summary>
		/// The parameterless constructor leaves root unset, so this must be called before
		/// LoadUICommon, which reads root.skillsCategories.
		/// </summary>
		public void SkillDetailsSetRoot(RootTabPage _parent)
		{
			root = _parent;
		}

		public SkillDetails(AlexaSkill s, RootTabPage _parent)
		{
			InitializeComponent ();
			root = _parent;
			CommonConstructor();
			LoadUISkill (s, _parent);
			StartupPanelUI (!Settings.AdvertShown);
		}
		public SkillDetails(AlexaTopSkill s, RootTabPage _parent)
		{
			InitializeComponent ();
			root = _parent;
			CommonConstructor();
			LoadUITopSkill (s);
			StartupPanelUI (!Settings.AdvertShown);
		}

		void CommonConstructor()
		{		
			// This page draws its own back control, so the navigation bar is hidden.
			NavigationPage.SetHasNavigationBar (this, false);

			if (Device.RuntimePlatform == Device.iOS) {
				var safe = DependencyService.Get<ISafeRegion> ();
				if (safe != null)
				{
					safe.SetSafeRegion (this, true);
				}
			}

			this.Appearing += Handle_Appearing;
			imgIcon.Source = ImageSource.FromResource (GlobalSettings.ResourceImagePrefix + "EmptySkill.png");

			var htmlSource = new HtmlWebViewSource ();
			htmlSource.Html = preHTML + postHTML;
			webCuration.Source = htmlSource;

			// advertising related
			try
			{
				if (!Settings.AdvertsRemoved)
				{
					if (adverts == null) {
						adverts = DependencyService.Get<IAdMobDisplay> ();
					}
					if (adverts != null) {
						adverts.CacheInterstitial ();
					}
					if (adverts != null) {
						// Grid row 1 holds the banner: it is sized to the advert height here, or
						// collapsed to 0 when adverts are removed.
						gridOuter.RowDefinitions [1].Height = adverts.GetBannerAdvertHeight ();
						boxBanner.MinimumHeightRequest = adverts.GetBannerAdvertHeight ();
						boxBanner.HeightRequest = adverts.GetBannerAdvertHeight ();
					}
				}
				else
				{
					gridOuter.RowDefinitions [1].Height = 0;
					adverts = null;
					boxBanner.IsVisible = false;
					boxBanner.IsEnabled = false;
				}
			}
			catch (System.Exception) {}

		}

		/// <summary>
		/// Shows the full overlay with a placeholder title until a LoadUI method hides it.
		/// </summary>
		public void LoadUIDownloading()
		{
			boxFull.IsVisible = true;
			lblTitle.Text = "Downloading...";
		}

		/// <summary>
		/// Shared by both LoadUI methods. It needs root to be set and creates the downloader that
		/// DownloadImage later uses.
		/// </summary>
		public async void LoadUICommon(string CategoryID, string Title, string Curation, string InvocationName)
		{
			try
			{
				var category = root.skillsCategories.GetCategory (CategoryID);
				imgCategory.Source = category.ImageResource;
				lblCategory.Text = category.Title;

				if (downloader == null) {
					downloader = DependencyService.Get<IDownloader> ();
				}
				lblTitle.Text = Title;

				var htmlSource = new HtmlWebViewSource ();
				// Curation is inserted as raw HTML; only the invocation name is escaped, so "Tom &
				// Jerry" becomes "Tom &amp; Jerry".
				htmlSource.Html = preHTML + Curation + "<p>Invocation Name: <b>" + EncodeHtmlText (InvocationName) + "</b>" + postHTML;
				webCuration.Source = htmlSource;
				SetFavButton ();
			}
			catch (Exception)
			{			
			}
		}

		/// <summary>
		/// Null or empty text is returned unchanged. "&amp;" is replaced first, so the entities
		/// added by the later replacements are not escaped a second time.
		/// </summary>
		static string EncodeHtmlText(string text)
		{
			if (string.IsNullOrEmpty (text)) {
				return text;
			}
			return text.Replace ("&", "&amp;").Replace ("<", "&lt;").Replace (">", "&gt;").Replace ("\"", "&quot;").Replace ("'", "&#39;");
		}

		public async void LoadUITopSkill (AlexaTopSkill top)
		{
			try
			{
				topSkill = top;
				// LinkID is read later by PerformInstall to build the install links.
				LinkID = top.SkillLinkID;

				LoadUICommon (top.CategoryID, top.Title, top.Curation, top.InvocationName);

				gridCalendar.IsVisible = false;
				gridTop.IsVisible = true;

				lblPosition.Text = top.TopOrder.ToString ();

				// The overlay stays up while the first-run advert image is showing; otherwise it
				// is hidden once the content is loaded.
				if (!imgAdvert.IsVisible) {
					boxFull.IsVisible = false;
				}

				DownloadImage (top.ImageLink);
			}
			catch (Exception e)
			{
			}
		}

		public async void LoadUISkill(AlexaSkill skill, RootTabPage _parent)
		{
			try
			{
				// common stuff
				root = _parent;
				displaySkill = skill;
				LinkID = skill.SkillLinkID;

				// calendar bits
				if (displaySkill.PublishedDate.ToString ("d") == DateTime.Now.ToString ("d")) {
					// If it's published today...
					lblMonth.Text = "";
					// The dates are compared as short-date strings, so the time of day is ignored.
					// A skill published today shows "Today" in smaller type with a larger top
					// margin instead of the month and day.
					lblDay.Text = "Today";
					lblDay.FontSize = 17;
					lblDay.Margin = new Thickness (0, 35, 0, 0);
				} else {
					lblMonth.Text = displaySkill.ShortMonthName;
					lblDay.Text = displaySkill.Day;
					lblDay.FontSize = 32;
					lblDay.Margin = new Thickness (0, 29, 0, 0);
				}

				gridCalendar.IsVisible = true;
				gridTop.IsVisible = false;

				LoadUICommon (skill.CategoryID, skill.Title, skill.Curation, skill.InvocationName);

				// The details and install sections appear only when their link or invocation name
				// is non-null.
				gridDetails.IsVisible = (skill.DetailsLink != null);
				gridInstall.IsVisible = (skill.InvocationName != null);

				if (!imgAdvert.IsVisible) {
					boxFull.IsVisible = false;
				}
				DownloadImage (skill.ImageLink);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The icon loads after the text is shown. A null result or any failure keeps the
		/// placeholder EmptySkill icon set in CommonConstructor.
		/// </summary>
		public async void DownloadImage(string ImageLink)
		{
			// Download logo file
			try
			{
				var isource = await downloader.GetAlexaSkillIconTransparent (ImageLink);
				if (isource != null) {
					imgIcon.Source = isource;
				}
			}
			catch
			{
			}
		}

		void Handle_Appearing (object sender, EventArgs e)
		{
		}

		public void SetFavButton()
		{
			// Reads Fav from displaySkill when it is set, otherwise from topSkill.
			bool favd = false;
			if (displaySkill != null) {
				favd = displaySkill.Fav;
			} else {
				favd = topSkill.Fav;
			}
			if (favd)
			{
				imgFav.Source = ImageSource.FromResource(GlobalSettings.ResourceImagePrefix + "FavsAdded.png");
			}
			else
			{
				imgFav.Source = ImageSource.FromResource(GlobalSettings.ResourceImagePrefix + "FavsAdd.png");	
			}
		}

		void StartupPanelUI(bool shown)
		{
			boxFull.IsVisible = shown;
			btnAdvert.IsVisible = shown;
			imgAdvert.IsVisible = shown;
		}

		void Handle_StartupPanelClicked (object sender, EventArgs e)
		{
			// hide it from now on
			Settings.AdvertShown = true;
			StartupPanelUI (false);
		}

		void Handle_BackClicked (object sender, EventArgs e)
		{
			// Back button
			Navigation.PopAsync(true);
		}

		void Handle_InstallClicked(object sender, EventArgs e)
		{
			PerformInstall ();
		}

		async void PerformInstall()
		{
			List<string> links = new List<string> ();

			// native Alexa app
			links.Add ("alexa://alexa.amazon.com/spa/index.html#skills/dp/" + this.LinkID);

			// fallback is Amazon web site
			links.Add ("http://alexa.amazon.com/spa/index.html#skills/dp/" + this.LinkID);

			DependencyService.Get<IRTASocialFollow>().LaunchOtherApp (links.ToArray());
		}

		void Handle_DetailsClicked (object sender, EventArgs e)
		{
			var linker = displaySkill == null ? topSkill.DetailsLink : displaySkill.DetailsLink;
			DependencyService.Get<IRTASocialFollow>().LaunchOtherApp (linker);
		}

		/// <summary>
		/// Routes the toggle to root's skillsList or topSkills, depending on which skill is shown,
		/// then redraws the icon from the skill's Fav value.
		/// </summary>
		void Handle_FavsClicked (object sender, EventArgs e)
		{
			if (displaySkill != null) {
				if (displaySkill.Fav) {
					root.skillsList.RemoveFromFavourites (displaySkill);
				}
				else {
					root.skillsList.AddToFavourites (displaySkill);
				}
			} else {
				if (topSkill.Fav) {
					root.topSkills.RemoveFromFavourites (topSkill);
				}
				else {
					root.topSkills.AddToFavourites (topSkill);
				}
			}

			SetFavButton();
		}
		void Handle_ShareClicked (object sender, EventArgs e)
		{
			try
			{
				string linker = GlobalSettings.ShareAppLink;
				// The shared text names the skill's invocation after the wake word, with the app
				// link as the URL; share errors are ignored.
				var invocation = displaySkill == null ? topSkill.InvocationName : displaySkill.InvocationName;
				string p = "Try out this cool " + GlobalSettings.ShareDevicePrompt + " Alexa Skill.\r\n" +
					GlobalSettings.ShareDeviceWakeWord + ", Enable " + invocation + "\r\n";
				string t = GlobalSettings.ShareAppTitle
				;

				CrossShare.Current.Share(new Plugin.Share.Abstractions.ShareMessage()
				{
					Text = p,
					Title = t,
					Url = linker
				});
			}
			catch (Exception) {}
		}
	}
}
