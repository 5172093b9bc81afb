/*
 * Holds app-wide settings as static fields: titles, wake words, in-app purchase product IDs,
 * advert unit keys, embedded resource names and outbound links. It also defines an
 * ObservableCollection that reports changes inside its items. The collection hooks each item's
 * PropertyChanged when the item is added and unhooks it when the item is removed or cleared. Any
 * item property change becomes a Reset notification followed by the collection's own
 * ItemPropertyChanged event.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AlexaSkills
{
    public class GlobalSettings
    {
        public GlobalSettings()
        {
        }

        public static string AppTitleFull = "Alexa Skills";
        public static string DefaultWakeWord = "Alexa";

        public static string ShareDevicePrompt = "Alexa";
        public static string ShareDeviceWakeWord = "Alexa";

        /// <summary>
        /// This title identifies the favourites category when it is looked up, when its skills are
        /// listed and when it is created.
        /// </summary>
        public static string CategoryFavourite = "Favourites";

        public static string IAPProductIDRemoveAdverts = "com.dorlatix.alexaskills.removeadverts";
        public static string IAPProductIDRemoveAdvertsAndroid = "com.samplestudio.alexaskills.removeadverts";
        

        public static int AdvertFrequency = 4;

        public static string AdMobAndroidAppKey = "ADMOB_ANDROID_APP_ID";
        public static string AdMobAndroidBanner = "ADMOB_ANDROID_BANNER_UNIT_ID";
        public static string AdMobAndroidInterstitial = "ADMOB_ANDROID_INTERSTITIAL_UNIT_ID";

        public static string AdMobiOSAppKey = "ADMOB_IOS_APP_ID";
        public static string AdMobiOSInterstitial = "ADMOB_IOS_INTERSTITIAL_UNIT_ID";
        public static string AdMobiOSBanner = "ADMOB_IOS_BANNER_UNIT_ID";

        /// <summary>
        /// Prefix for the names of embedded image resources.
        /// </summary>
        public static string ResourceImagePrefix = "AlexaSkills.Images.";

        /// <summary>
        /// Manifest resource names read with GetManifestResourceStream. A wrong name leaves the
        /// category list or the base skills empty, since the readers swallow the failure.
        /// </summary>
        public static string DataFilePathCategory = "AlexaSkills.Data.Categories.csv";
        public static string DataFilePathBaseSkills = "AlexaSkills.Data.AlexaSkills.json";
        public static string DataFilePathTop10Skills = "AlexaSkills.Data.Top10Skills.json";

        /// <summary>
        /// The daily skills feed.
        /// </summary>
        public static string SkillsDownloadLink = "https://www.dropbox.com/s/DROPBOX_SHARE_ID/skills.json?dl=1";

        public static string ShareAppLink = "http://www.dorlatix.example/AlexaSkills.html";
        public static string ShareAppTitle = "Alexa Skills";

        public static string AllAppsLinkAndroid = "https://play.google.com/store/apps/developer?id=Sample+Studio";
        public static string AppConfigTitle = "Configure Alexa";
        public static string ConfigLinkiOS = "https://appsto.re/gb/KLhr4.i";
        public static string ConfigLinkAndroid = "https://play.google.com/store/apps/details?id=com.amazon.dee.app";
    }


    //Extends ObservableCollection
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised after the Reset for every item property change, with the item as sender and the
        /// original arguments.
        /// </summary>
        public event PropertyChangedEventHandler ItemPropertyChanged;

        public TrulyObservableCollection()
        {
            CollectionChanged += FullObservableCollectionCollectionChanged;
        }

        /// <summary>
        /// Each Add raises CollectionChanged, so every initial item gets its handler through the
        /// same path as later additions.
        /// </summary>
        public TrulyObservableCollection(System.Collections.Generic.IEnumerable<T> items) : this()
        {
            foreach (var item in items)
            {
                Add(item);
            }
        }
        /// <summary>
        /// Subscribes new items and unsubscribes removed ones; a Replace does both. Reset events
        /// carry no item lists, so the Resets raised below do not subscribe anything again.
        /// </summary>
        private void FullObservableCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (var sk in e.NewItems)
                {
                    (sk as INotifyPropertyChanged).PropertyChanged += item_PropertyChanged;

                }
            }
            if (e.OldItems != null)
            {
                foreach (var skill in e.OldItems)
                {
                    (skill as INotifyPropertyChanged).PropertyChanged -= item_PropertyChanged;
                }
            }
        }
        /// <summary>
        /// Clear raises a Reset that lists no old items, so their handlers are unhooked here first.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var item in Items)
            {
                item.PropertyChanged -= item_PropertyChanged;
            }
            base.ClearItems();
        }
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            // A Reset makes bound views reload the whole list, because no collection event type
            // describes a change inside an item.
            NotifyCollectionChangedEventArgs a = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset); //Reset
            OnCollectionChanged(a);

            if (ItemPropertyChanged != null)
                ItemPropertyChanged(sender, e);

        }
    }
}
