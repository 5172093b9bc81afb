/*
 * Page listing the skills of one category: either the top-skills list from root.topSkills or every
 * catalogue skill in that category from root.skillsList. The mode chosen in the constructor also
 * decides which item type the tap handler casts to, so the two must agree. Tapping a row opens
 * SkillDetails for that skill.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlexaSkills
{
    public partial class TopSkills : ContentPage
    {
        private RootTabPage root;
        private SkillCategory selectedCategory;
        /// <summary>
        /// True for the top-skills list, whose items are AlexaTopSkill; false for AlexaSkill items.
        /// </summary>
        private bool topSkillMode = false;

        public TopSkills (SkillCategory selectedCat, RootTabPage _root, bool TopSkills)
		{
			InitializeComponent ();
            topSkillMode = TopSkills;
            selectedCategory = selectedCat;
            root = _root;

            NavigationPage.SetHasNavigationBar(this, false);

            if (Device.RuntimePlatform == "iOS")
            {
                ISafeRegion safeRegionService = DependencyService.Get<ISafeRegion>();
                if (safeRegionService != null)
                    safeRegionService.SetSafeRegion(this,true);
            }

            imgCatIcon.Source = selectedCat.ImageResource;

            if (TopSkills)
            {
                List<AlexaTopSkill> FilteredSkillList = root.topSkills.GetTopSkillsForCategory(selectedCat);

                // The heading includes the list size, so a category titled Games with 10 entries
                // reads "Games Top 10 Skills".
                lblCatTitle.Text = selectedCat.Title + " Top " + FilteredSkillList.Count.ToString() + " Skills";

                tblTop10.ItemsSource = FilteredSkillList;

            }
            else
            {
                List<AlexaSkill> FilteredSkillList = root.skillsList.GetAllSkillsForCategory(selectedCat);

                lblCatTitle.Text = "All " + selectedCat.Title + " Skills";

                tblTop10.ItemsSource = FilteredSkillList;
            }

		}

        void Handle_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var lv = (ListView)sender;
            // Clears the selection so the row can be tapped again.
            lv.SelectedItem = null;
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (topSkillMode)
            {
                AlexaTopSkill TappedSkill = (AlexaTopSkill)e.Item;

                SkillDetails detail = new SkillDetails(TappedSkill, root);

                await Navigation.PushAsync(detail);
            }
            else
            {
                AlexaSkill TappedSkill = (AlexaSkill)e.Item;

                SkillDetails detail = new SkillDetails(TappedSkill, root);

                await Navigation.PushAsync(detail);
            }
        }

        void Handle_BackClicked(object sender, System.EventArgs e)
        {
            // Pops this page with animation.
            Navigation.PopAsync(true);
        }
    }
}
