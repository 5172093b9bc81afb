/*
 * Lists the skills published in one month, taken from the root page's skills list through
 * GetSkillsForMonth, under a header showing that month and year. Tapping a row pushes a details
 * page for that skill, and the back button pops this page.
 */
using System;
using Plugin.Share;
using Xamarin.Forms;
using Plugin.Settings;

namespace AlexaSkills
{
	public partial class PreviousSkills : ContentPage
	{
		RootTabPage root = null;
		AlexaSkillMonth displayMonth = null;

		public PreviousSkills (AlexaSkillMonth dispMonth,RootTabPage _root)
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == "iOS" )
            {
                ISafeRegion safe = DependencyService.Get<ISafeRegion>();
                if (safe != null)
                {
                    safe.SetSafeRegion(this, true);
                }
            }

			root = _root;
			displayMonth = dispMonth;

			// The items are fetched once, when the page is constructed.
			tblPrevious.ItemsSource = root.skillsList.GetSkillsForMonth (dispMonth);

			lblMonth.Text = dispMonth.MonthName;
			lblYear.Text = dispMonth.YearName;
		}

		private void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}


        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            SkillDetails dt = new SkillDetails((AlexaSkill)e.Item, root);

            await this.Navigation.PushAsync(dt);
        }

        void Handle_BackClicked(object sender, System.EventArgs e)
        {
            // Pops this page with animation and returns to the page below it.
            this.Navigation.PopAsync(true);
        }
    }
}
