/*
 * Page listing the top-skill categories; tapping one pushes a TopSkills page in top-skill mode.
 * SetupRootTabPage must run before the page appears, because the Appearing handler reads root.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlexaSkills
{
    public partial class TopCategories : ContentPage
	{
        RootTabPage root;
        bool NavAway = false;

        public TopCategories ()
		{
			InitializeComponent ();
            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == "iOS")
            {
                ISafeRegion safeRegionService = DependencyService.Get<ISafeRegion>();
                if (safeRegionService != null)
                    safeRegionService.SetSafeRegion(this,true);
            }

            this.Appearing += Handle_Appearing;

        }

        public void SetupRootTabPage(RootTabPage _root)
        {
            root = _root;

            tblTop10.ItemsSource = root.topSkills.TopCategoryList;
        }

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var lv = (ListView)sender;
            // Clearing the selection lets the same row be tapped again and stops it staying
            // highlighted.
            lv.SelectedItem = null;
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            SkillCategory TappedCat = (SkillCategory)e.Item;

            TopSkills ts = new TopSkills(TappedCat, root,true);

            await Navigation.PushAsync(ts);

            // Set after the push, so the next Appearing knows the user is returning from that
            // page.
            NavAway = true;
        }

        void Handle_Appearing(object sender, System.EventArgs e)
        {

            // When the favourites category is added or removed, the source is cleared and
            // reassigned so the list redraws.
            if(root.topSkills.SetupFavCategory())
            {
                tblTop10.ItemsSource = null;
                tblTop10.ItemsSource = root.topSkills.TopCategoryList;

            }

            if (NavAway)
            {
                //Returning from SubPage
                root.ShowAdvert();
                NavAway = false;
            }
        }
    }
}
