/*
 * Shows the user's favourite skills and favourite top skills as two lists, both owned by the root
 * tab page, and opens a details page when a row is tapped. SetupRootTabPage binds the lists and
 * subscribes to changes in the favourites collection. Each label saying there are no favourites
 * tracks whether its list is empty. Appearances alternate through a static flag, so every second
 * appearance asks the root page to show an advert.
 */
using System;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AlexaSkills
{
	public partial class FavSkills : ContentPage
	{
		RootTabPage root = null;

		/// <summary>
		/// Static, so it is shared by every FavSkills instance: the first appearance sets it to
		/// false, the second shows an advert and sets it back to true, and so on.
		/// </summary>
		static bool firstRun = true;

		public FavSkills ()
		{
			InitializeComponent ();

            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == "iOS")
            {
                ISafeRegion safe = DependencyService.Get<ISafeRegion>();
                if (safe != null)
                {
                    safe.SetSafeRegion(this, true);
                }
            }

            this.Appearing += Handle_Appearing;

            // Shown by default until the root is known and the counts can be checked.
            lblNoFav.IsVisible = true;
        }

        void Handle_Appearing(object sender, System.EventArgs e)
        {

            // Root is only set by SetupRootTabPage, so until that runs both labels keep their
            // current state.
            if (root != null)
            {
                lblNoFavTop.IsVisible = root.topSkills.TopFavList.Count == 0;
                lblNoFav.IsVisible = root.skillsList.FavList.Count == 0;
            }

            if (firstRun)
            {
                firstRun = false;
            }
            else
            {
                firstRun = true;

                root.ShowAdvert();
            }
        }

		void Handle_Clicked (object sender, System.EventArgs e)
		{
			this.Navigation.PushAsync (new SkillDetails(), true);
		}

		public void SetupRootTabPage(RootTabPage _root)
		{
			root = _root;

			// Keeps lblNoFav in step while favourites are added or removed; the top-skill label is
			// refreshed only when the page appears.
			root.skillsList.FavList.CollectionChanged += FavList_CollectionChanged;

			tblFav.ItemsSource = root.skillsList.FavList;
			tblFavTop.ItemsSource = root.topSkills.TopFavList;
		}

		/// <summary>
		/// Clearing the selection stops the tapped row from staying highlighted; navigation is
		/// handled in ItemTapped.
		/// </summary>
		void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			SkillDetails dt = new SkillDetails((AlexaSkill)e.Item, root);

			await this.Navigation.PushAsync (dt);
		}

		void Handle_ItemSelectedTop(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		async void Handle_ItemTappedTop(object sender, ItemTappedEventArgs e)
		{
			// Rows in the top list are AlexaTopSkill, so this uses a different SkillDetails
			// constructor from the regular list.
			SkillDetails dt = new SkillDetails((AlexaTopSkill)e.Item, root);

			await this.Navigation.PushAsync (dt);
		}

		void FavList_CollectionChanged (object sender, NotifyCollectionChangedEventArgs e)
		{
			if (lblNoFav != null && root.skillsList.FavList != null) {
				lblNoFav.IsVisible = root.skillsList.FavList.Count == 0;
			}
		}
	}
}
