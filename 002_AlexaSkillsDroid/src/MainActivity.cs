using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms;

namespace AlexaSkills.Droid
{
	/// <summary>
	/// The app's start: Android creates this activity and runs OnCreate.
	/// </summary>
	public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
	{
		/// <summary>
		/// The running activity, which the billing connection is made with.
		/// </summary>
		public static MainActivity mainActivity;

		protected override void OnCreate(Bundle bundle)
		{
			mainActivity = this;

			base.OnCreate(bundle);

			Forms.Init(this, bundle);
			LoadApplication(new App());
		}

		/// <summary>
		/// The purchase screen reports back here; the result goes on to the purchase service.
		/// </summary>
		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			((InAppPurchasesDroid)DependencyService.Get<IInAppPurchases>()).OnActivityResult(requestCode, resultCode, data);
		}
	}
}
