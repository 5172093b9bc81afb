/*
 * Shows the category grid for the RootTabPage passed to SetupRootTabPage, which must run before
 * the page appears because Handle_Appearing calls into root. Tapping a category pushes a TopSkills
 * page. On returning, one advert is shown, and the grid is rebound whenever the Favourites
 * category was added or removed.
 */
using System;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;
using AlexaSkills.Helpers;
using Plugin.LocalNotifications;
using Plugin.Share;


namespace AlexaSkills
{
	public partial class CategoriesHome : ContentPage
	{
		RootTabPage root;
		bool navAway = false;

		public CategoriesHome()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);

            
			if (Device.RuntimePlatform == Device.iOS)
			{
				var s = DependencyService.Get<ISafeRegion>();
				if (s != null)
				{
					s.SetSafeRegion(this, true);
				}
			}

			this.Appearing += Handle_Appearing;
		}

		public void SetupRootTabPage(RootTabPage _root)
		{
			this.root = _root;

			this.flowListCategories.FlowItemsSource = this.root.skillsCategories.CategoryList;

		}

		/// <summary>
		/// Clearing the selection stops the tapped row from staying highlighted.
		/// </summary>
		void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
            ((ListView)sender).SelectedItem = null;
		}

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
			var mdPg = new TopSkills(((SkillCategory)e.Item), this.root, false);

			await this.Navigation.PushAsync(mdPg);

			// Set after the push completes, so the next Appearing, on returning to this page,
			// shows an advert once.
			this.navAway = true;
        }

		void Handle_Appearing(object sender, EventArgs e)
		{
			if (Settings.AdvertsRemoved)
			{
				this.boxBanner = null;
				// Hides the banner area by setting the height of the grid's third row to zero.
				this.gridMain.RowDefinitions[2].Height = 0;
			}

			if (this.navAway)
			{
				this.root.ShowAdvert();
				this.navAway = false;
			}

			if (this.root.skillsList.SetupFavCategory())
			{
				//refresh the view!
				this.flowListCategories.FlowItemsSource = null;
				this.flowListCategories.FlowItemsSource = this.root.skillsCategories.CategoryList;
			}
		}
	}
}
