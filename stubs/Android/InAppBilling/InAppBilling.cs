// Stand-in for Xamarin.InAppBilling: a store that answers unpaid. It lists the asked products,
// completes no purchase, and the account owns nothing unless a test adds a purchase itself.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;

namespace Xamarin.InAppBilling
{
	public enum InAppBillingErrorType
	{
		UnknownError
	}

	public static class ItemType
	{
		public const string InAppPurchase = "inapp";
	}

	public class Product
	{
		public string ProductId { get; set; }
	}

	public class Purchase
	{
		public string ProductId { get; set; }
	}

	public delegate void OnConnectedDelegate();
	public delegate void InAppBillingErrorDelegate(InAppBillingErrorType error, string message);
	public delegate void OnGetProductsErrorDelegate(int responseCode, Bundle ownedItems);
	public delegate void OnInvalidOwnedItemsBundleReturnedDelegate(Bundle ownedItems);
	public delegate void OnProductPurchasedErrorDelegate(int responseCode, string sku);
	public delegate void OnPurchaseConsumedErrorDelegate(int responseCode, string token);
	public delegate void InAppBillingProcessingErrorDelegate(string message);
	public delegate void OnProductPurchasedDelegate(int response, Purchase purchase, string purchaseData, string purchaseSignature);

	public class InAppBillingServiceConnection
	{
		readonly Activity activity;

		public InAppBillingServiceConnection(Activity activity, string publicKey)
		{
			this.activity = activity;
		}

		public event OnConnectedDelegate OnConnected;
		public event InAppBillingErrorDelegate OnInAppBillingError;

		public InAppBillingHandler BillingHandler { get; private set; }

		public void Connect()
		{
			BillingHandler = new InAppBillingHandler(activity);
			if (OnConnected != null)
			{
				OnConnected();
			}
		}

		public void Disconnect()
		{
			BillingHandler = null;
		}
	}

	public class InAppBillingHandler
	{
		const int BillingUnavailable = 3;
		const int PurchaseRequestCode = 1001;

		static readonly List<Purchase> accountPurchases = new List<Purchase>();

		readonly Activity activity;

		internal InAppBillingHandler(Activity activity)
		{
			this.activity = activity;
		}

		public event OnGetProductsErrorDelegate OnGetProductsError;
		public event OnInvalidOwnedItemsBundleReturnedDelegate OnInvalidOwnedItemsBundleReturned;
		public event OnProductPurchasedErrorDelegate OnProductPurchasedError;
		public event OnPurchaseConsumedErrorDelegate OnPurchaseConsumedError;
		public event InAppBillingProcessingErrorDelegate InAppBillingProcesingError;
		public event OnProductPurchasedDelegate OnProductPurchased;

		/// <summary>
		/// For tests only: the account bought this product on another device.
		/// </summary>
		public static void AddPurchaseForTest(string productId)
		{
			accountPurchases.Add(new Purchase { ProductId = productId });
		}

		public Task<IList<Product>> QueryInventoryAsync(IList<string> skuList, string itemType)
		{
			IList<Product> products = new List<Product>();
			foreach (var sku in skuList)
			{
				products.Add(new Product { ProductId = sku });
			}
			return Task.FromResult(products);
		}

		public IList<Purchase> GetPurchases(string itemType)
		{
			return new List<Purchase>(accountPurchases);
		}

		/// <summary>
		/// The store completes no purchase: the error is raised and the purchase screen returns
		/// cancelled to the activity.
		/// </summary>
		public void BuyProduct(Product product)
		{
			if (OnProductPurchasedError != null)
			{
				OnProductPurchasedError(BillingUnavailable, product.ProductId);
			}
			activity.PerformActivityResult(PurchaseRequestCode, Result.Canceled, null);
		}

		public void HandleActivityResult(int requestCode, Result resultCode, Intent data)
		{
			// A cancelled purchase screen carries no purchase to record.
		}
	}
}

namespace Xamarin.InAppBilling.Utilities
{
	public static class Security
	{
		/// <summary>
		/// Does not put the hidden key back together.
		/// </summary>
		public static string Unify(string[] element, int[] order)
		{
			return string.Empty;
		}
	}
}
