// Stand-in for Xamarin.GooglePlayServices.Ads (Android.Gms.Ads): an advert service that loads at
// once and writes each advert it shows to standard output.
using System;
using Android.Content;

namespace Android.Gms.Ads
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdListener
	{
		public virtual void OnAdLoaded()
		{
		}

		public virtual void OnAdFailedToLoad(int errorCode)
		{
		}

		public virtual void OnAdOpened()
		{
		}

		public virtual void OnAdClosed()
		{
		}

		public virtual void OnAdLeftApplication()
		{
		}
	}

	public class InterstitialAd
	{
		public InterstitialAd(Context context)
		{
		}

		public string AdUnitId { get; set; }
		public AdListener AdListener { get; set; }
		public bool IsLoaded { get; private set; }

		public void LoadAd(AdRequest request)
		{
			IsLoaded = true;
			Console.WriteLine("Interstitial advert cached: " + AdUnitId);
			if (AdListener != null)
			{
				AdListener.OnAdLoaded();
			}
		}

		/// <summary>
		/// An advert is shown once: it opens, the user closes it, and it is no longer loaded.
		/// </summary>
		public void Show()
		{
			if (!IsLoaded)
			{
				return;
			}
			IsLoaded = false;
			Console.WriteLine("Interstitial advert shown: " + AdUnitId);
			if (AdListener != null)
			{
				AdListener.OnAdOpened();
				AdListener.OnAdClosed();
			}
		}
	}

	public class AdView : IDisposable
	{
		public AdView(Context context)
		{
		}

		public AdSize AdSize { get; set; }
		public string AdUnitId { get; set; }

		public void LoadAd(AdRequest request)
		{
			Console.WriteLine("Banner advert: " + AdUnitId);
		}

		public void Dispose()
		{
		}
	}
}
