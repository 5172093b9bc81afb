// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android), which needs the
// Android workload: Forms.Init, the platform services and the renderer registration.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}

	public static class Forms
	{
		static bool initialized;

		public static Context Context { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			if (initialized)
			{
				return;
			}
			initialized = true;
			Device.PlatformServices = new AndroidPlatformServices();
			DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
		}
	}

	class AndroidSystemResourcesProvider : ISystemResourcesProvider
	{
		public IResourceDictionary GetSystemResources()
		{
			return new ResourceDictionary();
		}
	}

	class AndroidPlatformServices : IPlatformServices
	{
		static readonly HttpClient client = new HttpClient();

		public bool IsInvokeRequired
		{
			// Always false, so callers never marshal to the main thread; Android's platform
			// services answer by checking whether the caller is off the main looper.
			get { return false; }
		}

		public OSAppTheme RequestedTheme
		{
			get { return OSAppTheme.Light; }
		}

		public string RuntimePlatform
		{
			get { return Device.Android; }
		}

		public void BeginInvokeOnMainThread(Action action)
		{
			// Runs the action at once on the calling thread, unlike Android, which posts it to the
			// main looper; a caller on a background thread runs its UI work there.
			action();
		}

		public Ticker CreateTicker()
		{
			return new AndroidTicker();
		}

		public Assembly[] GetAssemblies()
		{
			return AppDomain.CurrentDomain.GetAssemblies();
		}

		public string GetHash(string input)
		{
			using (var md5 = MD5.Create())
			{
				return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(input))).Replace("-", "");
			}
		}

		public string GetMD5Hash(string input)
		{
			return GetHash(input);
		}

		/// <summary>
		/// Android's text sizes in scaled pixels.
		/// </summary>
		public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
		{
			switch (size)
			{
				case NamedSize.Micro:
					return 10;
				case NamedSize.Small:
				case NamedSize.Caption:
					return 12;
				case NamedSize.Medium:
				case NamedSize.Body:
				case NamedSize.Subtitle:
					return 16;
				case NamedSize.Large:
					return 22;
				case NamedSize.Title:
					return 24;
				case NamedSize.Header:
					return 96;
				default:
					return 14;
			}
		}

		public Color GetNamedColor(string name)
		{
			return Color.Default;
		}

		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
		{
			// The cancellation token is ignored in this stub, so a cancelled image load still
			// downloads.
			return client.GetStreamAsync(uri);
		}

		public IIsolatedStorageFile GetUserStoreForApplication()
		{
			throw new NotSupportedException("No isolated storage on the stand-in device.");
		}

		public void OpenUriAction(Uri uri)
		{
			Forms.Context.StartActivity(new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.ToString())));
		}

		/// <summary>
		/// The callback runs on the main thread, as on Android, until it returns false.
		/// </summary>
		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			Task.Delay(interval).ContinueWith(t => Looper.MainThread.Post(state =>
			{
				if (callback())
				{
					StartTimer(interval, callback);
				}
			}, null));
		}

		public void QuitApplication()
		{
			Environment.Exit(0);
		}

		/// <summary>
		/// Nothing is drawn, so native views take no room.
		/// </summary>
		public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
		{
			return new SizeRequest(new Size(0, 0));
		}
	}

	class AndroidTicker : Ticker
	{
		Timer timer;

		protected override void EnableTimer()
		{
			timer = new Timer(state => Looper.MainThread.Post(signal => SendSignals(), null), null, 16, 16);
		}

		protected override void DisableTimer()
		{
			if (timer != null)
			{
				timer.Dispose();
				timer = null;
			}
		}
	}
}
