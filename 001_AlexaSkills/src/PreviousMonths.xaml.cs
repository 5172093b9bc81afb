/*
 * Lists the previous months held in root.skillsList and pushes a PreviousSkills page when a month
 * is tapped. One advert is shown on returning to this page. SetupRootTabPage must run before any
 * tap, since both the pushed page and the advert on return use root.
 */
using System;
using Xamarin.Forms;

namespace AlexaSkills
{
	public partial class PreviousMonths : ContentPage
	{
		RootTabPage root;
		bool navAway = false;

		public PreviousMonths()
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
			// Clearing ItemsSource first makes the list rebind even when the same collection is
			// assigned again.
			this.tblPrevMonths.ItemsSource = null;

			this.root = _root;

			this.tblPrevMonths.ItemsSource = this.root.skillsList.PreviousMonths;
		}

		void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
            ((ListView)sender).SelectedItem = null;
		}

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
			var mdPg = new PreviousSkills(((AlexaSkillMonth)e.Item), this.root);

			await this.Navigation.PushAsync(mdPg);

			// Set after the push completes, so the next Appearing, on returning to this page,
			// shows one advert and clears the flag.
			this.navAway = true;
        }

		void Handle_Appearing(object sender, EventArgs e)
		{
			if (this.navAway)
			{
				this.root.ShowAdvert();
				this.navAway = false;
			}
		}
	}
}
