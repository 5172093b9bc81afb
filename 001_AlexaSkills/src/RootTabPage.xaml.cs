/*
 * Builds the app's tabbed root page: it loads the local skill data, schedules two reminder
 * notifications, styles the tab bar, hands itself to each child page, and then either shows the
 * latest skill at once or first downloads new skill data. Child tabs are found by position in
 * Children, so the casts depend on a fixed tab order: latest skill, previous months, categories,
 * top, more, favourites. When a download finishes, DownloadFiles_Completed merges the data,
 * records the download day if the merge succeeds and refreshes the first two tabs. The adverts
 * field is cleared by StopAdvert and filled again by RestartAdverts, and ShowAdvert acts only
 * while it is set.
 */
using System;

using Xamarin.Forms;
using Newtonsoft.Json;

using AlexaSkills.Helpers;



namespace AlexaSkills
{
	public partial class RootTabPage : Xamarin.Forms.TabbedPage

    {
        public SkillCategories skillsCategories;
        public AlexaSkills skillsList;

        public AlexaTopSkills topSkills;

        /// <summary>
        /// Only created when a download is due, so it stays null when the stored data is current or
        /// has future-dated skills.
        /// </summary>
        public Downloader DownloadFiles;

     
        public SkillDetails PageLatestSkill = null;
        public PreviousMonths PagePreviousSkill = null;
        public CategoriesHome PageCatHome = null;
        public TopCategories PageTopSkills = null;
        public More PageMore = null;

        public IAdMobDisplay adverts;

        int adCount;


        public RootTabPage()
		{
			InitializeComponent();

            

            // add in advert support - Won't display till repositions as starts on Tab 1
            if (!Settings.AdvertsRemoved)
            { 
                // Fetches the ad service and caches an interstitial ahead of any ShowAdvert call.
                RestartAdverts();
            }

            
            if  (Xamarin.Forms.Device.RuntimePlatform == "iOS")
		    { 
                // DependencyService.Get returns null when no platform implementation is
                // registered, hence the check before use.
                ISafeRegion region = DependencyService.Get<ISafeRegion>();
                if (region != null)
                {
                    // Adjust the Layout according to the device rendering the screen
                    region.SetSafeRegion(this, true);
                }
            }

            // Load the SkillStore details for this list
            skillsCategories = new SkillCategories(GlobalSettings.ResourceImagePrefix);
            // The skills list and the top skills object below share this one categories instance.
            skillsList = new AlexaSkills(skillsCategories);

            // create new top skills object with reference to the base skill category list
            topSkills = new AlexaTopSkills(skillsCategories);

            // NOTE: WILL NOT WORK UNLESS LOCAL NOTIFICATIONS PLUGIN IS PRESENT
            // Create the 1 day and 7 days no new skill notifications
            Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Alexa Skills","Check back with Skills for Alexa as we publish a new skill every day!",101,DateTime.Now.AddDays(1));
            // Each time this page is constructed both reminders are scheduled again, one a day and
            // one seven days from now.
            Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Alexa Skills", "You have missed 7 amazing new Alexa Skills of the Day, see them now", 102,DateTime.Now.AddDays(7));


            // TabColour
            this.BarBackgroundColor = Color.FromHex("#088cbe");
            this.BarTextColor = Color.White;


            // Amend the Tab Bar item for Android
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
               
                // Android gets shorter titles for tabs 1 to 3; tabs 0, 4 and 5 keep their XAML
                // titles.
                this.Children[1].Title = "Prev";
                this.Children[2].Title = "Cat";
                this.Children[3].Title = "Top";
            }

			// Get the Skill Tab
			this.PageLatestSkill = (SkillDetails)this.Children[0];
            // A direct cast, so a tab order that differs from the expected one throws here.
            this.PageLatestSkill.SkillDetailsSetRoot(this);

            // Various Tabs.

			NavigationPage MonthsOfSkills = (NavigationPage)this.Children[1];
			// Tabs 1 to 3 are NavigationPages, and the page of interest is the one currently shown
			// in each of them.
			this.PagePreviousSkill = (PreviousMonths)MonthsOfSkills.CurrentPage;
            if (this.PagePreviousSkill != null)
            {
                this.PagePreviousSkill.SetupRootTabPage(this);
            }


			NavigationPage CategoriesOfSkills = (NavigationPage)this.Children[2];
            this.PageCatHome = (CategoriesHome)CategoriesOfSkills.CurrentPage;
            if (this.PageCatHome != null)
            {
                this.PageCatHome.SetupRootTabPage(this);
            }

			NavigationPage TopSkills = (NavigationPage)this.Children[3];
			this.PageTopSkills = (TopCategories)TopSkills.CurrentPage;
            if (this.PageTopSkills != null)
            {
                this.PageTopSkills.SetupRootTabPage(this);
            }

			this.PageMore = (More)this.Children[4];
			this.PageMore.SetUpRoot(this);

			((FavSkills)((NavigationPage)this.Children[5]).CurrentPage).SetupRootTabPage(this);


            // Settings plugin for saving user defined values between app sessions onto the device.
            // See Helpers/Settings.cs for the individual setting saved/retrieved.


            if (!skillsList.FutureDatedSkills)
            {
                // Fixed-width year-month-day strings sort in the same order as the days. A
                // download made on any earlier day gives a negative result and starts a new one.
                // One already made today skips straight to showing the stored latest skill.
                if (Settings.LastDownload.ToString("yyyyMMdd").CompareTo(DateTime.Now.ToString("yyyyMMdd")) < 0)
                {
                    if (this.PageLatestSkill != null)
                    {
                        // Shows the downloading state first because the latest skill is only
                        // loaded once the completed event fires.
                        this.PageLatestSkill.LoadUIDownloading();
                    }

                    DownloadFiles = new Downloader();
                    // The handler is attached before the download starts so a quick completion is
                    // not missed.
                    DownloadFiles.completed += new DownloadCompleted(DownloadFiles_Completed);
                    DownloadFiles.DownloadTextFile();
                }
                else
                {
                    if (this.PageLatestSkill != null)
                    {
                        this.PageLatestSkill.LoadUISkill(this.skillsList.LatestSkill, this);
                    }
                }
            }
            else
            {
                if (this.PageLatestSkill != null)
                {
                    this.PageLatestSkill.LoadUISkill(this.skillsList.LatestSkill, this);
                }
            }
        }


        /// <summary>
        /// A null or empty file counts as nothing downloaded. The first tab is still loaded, so it
        /// does not stay in the downloading state.
        /// </summary>
        private void DownloadFiles_Completed( string file)
        {
            if ((file != null) && (file.Length > 0))
            {
                if (skillsList.MergeDownloadedSkills(file))
                {
                    // Recorded only when the merge reports success, so a failed merge is tried
                    // again the next time the page is built.
                    Settings.LastDownload = DateTime.Now;
                }

                if (this.PageLatestSkill != null)
                {
                    this.PageLatestSkill.LoadUISkill(this.skillsList.LatestSkill, this);
                }

                if (this.PagePreviousSkill != null)
                {
                    // Re-running setup lets the previous-months tab pick up the newly merged
                    // skills.
                    this.PagePreviousSkill.SetupRootTabPage(this);
                }
            }
            else
            {
                // Not new skills to merge - still load the UI with the latest skill of the app
                if (this.PageLatestSkill != null)
                {
                    this.PageLatestSkill.LoadUISkill(this.skillsList.LatestSkill, this);
                }
            }   
        }


       
           
       
        public void StopAdvert()
        {
            // With the field null, ShowAdvert does nothing until RestartAdverts fetches the
            // service again.
            adverts = null;
        }

        public void RestartAdverts()
        {
            adverts = DependencyService.Get<IAdMobDisplay>();
            // Load any stored interstitials
            if (adverts != null)
            {
                adverts.CacheInterstitial();
            }
        }

        public void ShowAdvert()
        {
            if (adverts != null)
            {
                adverts.ShowInterstitial();
            }
        }

    }
}
