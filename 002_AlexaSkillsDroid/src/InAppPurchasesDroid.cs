/*
 * Handles the single remove-adverts product through Xamarin.InAppBilling. The constructor
 * assembles the public key and connects to the billing service. Once connected, it registers error
 * logging and the purchase handler, queries the product and reads owned purchases. Any owned
 * purchase sets Settings.AdvertsRemoved. The More page passed to SetupCallBack is told to refresh
 * when purchases are loaded, when a purchase completes and when an activity result returns.
 * BuyRemoveAdverts does nothing unless the product query has returned exactly one product.
 */
using System;
using System.Collections.Generic;
using AlexaSkills.Helpers;
using Xamarin.InAppBilling;
using Xamarin.InAppBilling.Utilities;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

[assembly: Xamarin.Forms.Dependency(typeof(AlexaSkills.Droid.InAppPurchasesDroid))]

namespace AlexaSkills.Droid
{
    public class InAppPurchasesDroid : IInAppPurchases
    {
        /// <summary>
        /// Set by SetupCallBack; while it is null, refresh notifications are skipped.
        /// </summary>
        private More callback;
        private InAppBillingServiceConnection _serviceConnection;
        private IList<Product> _products;
        private IList<Purchase> _purchases;
        string androidKey;

        public InAppPurchasesDroid()
        {
            // Combined from four key parts in index order 0 to 3 and passed to the service
            // connection below.
            androidKey = Security.Unify(new string[]
            {
                "YOUR_ANDROID_PUBLIC_KEY_PART_1",
                "YOUR_ANDROID_PUBLIC_KEY_PART_2",
                "YOUR_ANDROID_PUBLIC_KEY_PART_3",
                "YOUR_ANDROID_PUBLIC_KEY_PART_4"
            }, new int[] { 0, 1, 2, 3 });

            // Uses the activity stored in MainActivity.mainActivity at construction time.
            _serviceConnection = new InAppBillingServiceConnection(MainActivity.mainActivity, androidKey);

            _serviceConnection.OnInAppBillingError += delegate (Xamarin.InAppBilling.InAppBillingErrorType error, string message)
            {
                Console.WriteLine($"---[IAP] In app billing processing error {message}");
            };

            // Handlers and the first inventory and purchase loads run here, once the connection is
            // up, rather than straight after Connect.
            _serviceConnection.OnConnected += delegate ()
            {
                _serviceConnection.BillingHandler.OnGetProductsError += delegate (int responseCode, Android.OS.Bundle ownedItems)
                {
                    Console.WriteLine("****[IAP] Error getting products");
                };

                //Handle if in-app billing not supported at all
                _serviceConnection.BillingHandler.OnInvalidOwnedItemsBundleReturned += delegate (Android.OS.Bundle ownedItems)
                {
                    Console.WriteLine("****[IAP] Invalid owned items bundle returned");
                };

                _serviceConnection.BillingHandler.OnProductPurchasedError += delegate (int responseCode, string sku)
                {
                    Console.WriteLine($"****[IAP] Error purchasing item {sku}");
                };

                _serviceConnection.BillingHandler.OnPurchaseConsumedError += delegate (int responseCode, string token)
                {
                    Console.WriteLine("****[IAP] Error consuming previous purchase");
                };

                _serviceConnection.BillingHandler.InAppBillingProcesingError += delegate (string message)
                {
                    Console.WriteLine($"****[IAP] In app billing processing error {message}");
                };


                _serviceConnection.BillingHandler.OnProductPurchased += BillingHandler_OnProductPurchased;

                // GetInventory is not awaited, so LoadPurchasedItems runs while the product query
                // may still be pending, and _products stays null until the query returns.
                GetInventory();
                LoadPurchasedItems();
            };

            Console.WriteLine("[IAP] Attempting to connect");
            //Connect to in-app billing service
            _serviceConnection.Connect();
        }

        ~InAppPurchasesDroid()
        {
            if(_serviceConnection != null)
            {
                _serviceConnection.Disconnect();
            }
        }

        /// <summary>
        /// Calls service and gives us the latest product information
        /// </summary>
        /// <returns></returns>
        private async Task GetInventory()
        {
            Console.WriteLine("[IAP] Get Inventory");
            var prodIds = new List<string>();
            prodIds.Add(GlobalSettings.IAPProductIDRemoveAdvertsAndroid);
            // Only the remove-adverts id is queried, and BuyRemoveAdverts later requires the
            // result to hold exactly one product.
            _products = await _serviceConnection.BillingHandler.QueryInventoryAsync(prodIds, Xamarin.InAppBilling.ItemType.InAppPurchase);

            if (_products == null)
            {
                Console.WriteLine("[IAP] No Producst returned");
            }
        }

        /// <summary>
        /// Loads and populates purchases data from service
        /// </summary>
        private void LoadPurchasedItems()
        {
            // Any owned in-app purchase sets the flag; an empty list leaves the flag unchanged
            // rather than clearing it.
            _purchases = _serviceConnection.BillingHandler.GetPurchases(ItemType.InAppPurchase);

            if (_purchases.Count > 0)
            {
                Settings.AdvertsRemoved = true;
            }
            //Callback to tell the menu to update it's advert remove purchase option
            if (callback != null)
                callback.IAPCallBack();
        }

        /// <summary>
        /// User has cancelled the purchase so reset
        /// </summary>
        /// <param name="requestCode"></param>
        /// <param name="resultCode"></param>
        /// <param name="data"></param>
        public void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The billing library handles the purchase-flow result first, then purchases are
            // reloaded, so the More page is notified twice: once inside LoadPurchasedItems and
            // once below.
            _serviceConnection.BillingHandler.HandleActivityResult(requestCode, resultCode, data);
            LoadPurchasedItems();
            //Callback to tell the menu to update it's advert remove purchase option
            if (callback != null)
                callback.IAPCallBack();
        }

        /// <summary>
        /// User has bought the product so reset
        /// </summary>
        /// <param name="response"></param>
        /// <param name="purchase"></param>
        /// <param name="purchaseData"></param>
        /// <param name="purchaseSignature"></param>
        private void BillingHandler_OnProductPurchased(int response, Xamarin.InAppBilling.Purchase purchase, string purchaseData, string purchaseSignature)
        {
            Console.WriteLine($"[IAP] BuyRemoveAdverts");
            // Reloading sets the advert flag from the new purchase list before the More page is
            // refreshed.
            LoadPurchasedItems();
            //Callback to tell the menu to update it's advert remove purchase option
            if (callback != null)
                callback.IAPCallBack();
        }

        public void BuyRemoveAdverts()
        {
            Console.WriteLine($"[IAP] BuyRemoveAdverts");
            // Returns silently while products are unknown, for example before the connection or
            // the query has finished.
            if (_products == null)
            {
                return;
            }

            Console.WriteLine($"[IAP] BuyRemoveAdverts after null");
            if (_products.Count != 1)
            {
                return;
            }

            Console.WriteLine($"[IAP] BuyRemoveAdverts after exception checks");
            // Starts the store purchase flow; the outcome arrives through OnProductPurchased or
            // OnActivityResult.
            _serviceConnection.BillingHandler.BuyProduct(_products[0]);
        }

        public void SetupCallBack(More m)
        {
            callback = m;
        }

        public void RestoreRemoveAdverts()
        {
            // Reads owned purchases again, which sets AdvertsRemoved for an earlier buyer and
            // notifies the More page.
            LoadPurchasedItems();
        }

        public string GetPurchasePrompt()
        {
            return "Puchase Remove Adverts";
        }

        public bool IsProductAvailable()
        {
            // True once a query has returned a list, even an empty one, while BuyRemoveAdverts
            // needs exactly one product.
            return _products != null;
        }
    }
}
