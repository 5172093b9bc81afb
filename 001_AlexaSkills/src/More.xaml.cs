/*
 * Builds the "More" page: a menu of items, each tied to an action value that Handle_ItemTapped
 * dispatches to platform services obtained from DependencyService. A wake-word picker is preset
 * from Settings and writes each new choice back to Settings. Advert removal goes through an
 * optional in-app purchase service, which offers buying or restoring. IAPCallBack stops adverts on
 * the root page, so SetUpRoot must have been called for it to have any effect.
 */
using System;
using Plugin.Settings;
using System.Collections.Generic;
using Xamarin.Forms;

using AlexaSkills.Helpers;

namespace AlexaSkills
{
	/// <summary>
	/// Each value selects one branch of the switch in Handle_ItemTapped.
	/// </summary>
	public enum MoreItemAction {
		FB,
		DRALADEX,
		IAP,
		CFG,
		TOP,
        PRI
	}

	/// <summary>
	/// One menu row: display text, icon file name and the action to run when tapped.
	/// </summary>
	public class MorePageItem
	{
		public string Title { get; set; }
		public string Icon { get; set; }
		public MoreItemAction Action { get; set; }

		public MorePageItem(string t,string i, MoreItemAction a) {
			Title = t;
			Icon = i;
			Action = a;
		}
	}

	public partial class More : ContentPage
	{
		public List<MorePageItem> menuList { get; set; }

		public IInAppPurchases iap = null;

		RootTabPage root = null;

		public More ()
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

			// May be null on platforms with no registered purchase service, in which case
			// HandleIAP does nothing.
			iap = DependencyService.Get<IInAppPurchases> ();

			if (iap != null) {
				iap.SetupCallBack (this);
			}

			menuList = new List<MorePageItem> ();

			menuList.Add(new MorePageItem("Remove Adverts","SideMenuIAP.png",MoreItemAction.IAP));
			menuList.Add(new MorePageItem("Like us on Facebook","SideMenuFacebook.png",MoreItemAction.FB));
			menuList.Add(new MorePageItem("See all our Apps","SideMenuDRALADEX.png",MoreItemAction.DRALADEX));

			// Only the icon depends on the platform; the title comes from GlobalSettings in both
			// cases.
			if (Device.OS == TargetPlatform.iOS) {
				menuList.Add(new MorePageItem(GlobalSettings.AppConfigTitle,"SideMenuAppStore.png",MoreItemAction.CFG));
			} else {
				menuList.Add(new MorePageItem(GlobalSettings.AppConfigTitle,"SideMenuPlayStore.png",MoreItemAction.CFG));
			}

            menuList.Add(new MorePageItem("Privacy Policy", "SideMenuPrivacy.png", MoreItemAction.PRI));

			// Rows appear in the order they were added above.
			navigationDrawerList.ItemsSource = menuList;

			lblApptitle.Text = GlobalSettings.AppTitleFull;

			// Preselects the picker entry that equals the stored wake word; if none matches,
			// nothing is selected.
			foreach (string s in pickCommand.Items) {
				if (s == Settings.WakeWord) {
					pickCommand.SelectedItem = s;
				}
			}
		}

		public void SetUpRoot(RootTabPage _root)
		{
			root = _root;
		}

		void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			((ListView)sender).SelectedItem = null;
		}

		void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
		{
			MorePageItem menuItem = (MorePageItem)e.Item;
			// Actions without a case here do nothing when tapped.
			switch (menuItem.Action) {
				case MoreItemAction.FB:
					DependencyService.Get<IRTASocialFollow>().ShowFacebookPage();
					break;
				case MoreItemAction.DRALADEX:
					DependencyService.Get<IRTASocialFollow>().ShowAllDRALADEXApps();
					break;
				case MoreItemAction.IAP:
					HandleIAP();
					break;
				case MoreItemAction.CFG:
					LaunchConfigure();
				break;
                case MoreItemAction.PRI:
                DependencyService.Get<IRTASocialFollow>().LaunchOtherApp("http://www.privacy-site.example/privacy-policy.html");
                break;
			}
		}

		void Handle_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Stores the choice at once, so the next construction of this page preselects it.
			Settings.WakeWord = pickCommand.SelectedItem.ToString ();
    	}

		/// <summary>
		/// Stops adverts only when Settings reports them removed and a root page has been set.
		/// </summary>
		public void IAPCallBack()
		{
			if (Settings.AdvertsRemoved) {
				if (root != null) {
					root.StopAdvert ();
				}
			}
		}

		public async void HandleIAP()
		{
			if (iap != null) {
				if (iap.IsProductAvailable ()) {
					string iapCost = iap.GetPurchasePrompt();

					// Fallback button text used when the service gives no price prompt.
					if (iapCost == null) {
						iapCost = "Buy Remove Adverts";
					}

					string action = await DisplayActionSheet ("Remove Adverts", "Cancel", null, iapCost, "Restore Previous Purchase");
					// The button text is the returned value, so comparing it with iapCost
					// identifies the purchase button; Cancel or any other result does nothing.
					if (action == iapCost) {
						iap.BuyRemoveAdverts ();
					}
					else if (action == "Restore Previous Purchase") {
						iap.RestoreRemoveAdverts ();
					}
				} else {
					DisplayAlert ("In App Purchase", "No In App purchases where found to buy, make sure you have an Internet connection", "OK");
				}
			}
		}

		void LaunchConfigure()
		{			
			string link = "";
			// Only iOS and Android take a link from GlobalSettings.
			if (Device.OS == TargetPlatform.iOS) {
				link = GlobalSettings.ConfigLinkiOS;						
			} else if (Device.OS == TargetPlatform.Android) {
				link = GlobalSettings.ConfigLinkAndroid;						
			}

			DependencyService.Get<IRTASocialFollow>().LaunchOtherApp (link);
		}

	}

}
