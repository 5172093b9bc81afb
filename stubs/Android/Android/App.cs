// Stand-in for Mono.Android's Android.App, Android.Content, Android.Net and Android.OS types
// that the app uses; Android itself cannot run here. The device has a browser and no other app.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1
	}

	public class Activity : Context
	{
		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		/// <summary>
		/// How the launcher and the system start the activity and hand it a result, as Android does:
		/// on the main thread, whose posted work waits for the Looper.
		/// </summary>
		public void PerformCreate(Bundle savedInstanceState)
		{
			SynchronizationContext.SetSynchronizationContext(Looper.MainThread);
			OnCreate(savedInstanceState);
		}

		public void PerformActivityResult(int requestCode, Result resultCode, Intent data)
		{
			OnActivityResult(requestCode, resultCode, data);
		}
	}
}

namespace Android.Content
{
	public class Context
	{
		/// <summary>
		/// Only a browser is installed: it opens http and https links, and nothing handles any other.
		/// </summary>
		public void StartActivity(Intent intent)
		{
			var scheme = intent.Data == null ? null : intent.Data.Scheme;
			if (intent.Action != Intent.ActionView || (scheme != "http" && scheme != "https"))
			{
				throw new ActivityNotFoundException("No Activity found to handle " + intent.Data);
			}
			Console.WriteLine("Browser opened: " + intent.Data);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000
	}

	public class Intent
	{
		public const string ActionView = "android.intent.action.VIEW";

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public string Action { get; private set; }
		public Android.Net.Uri Data { get; private set; }

		/// <summary>
		/// The browser opens every link the same way, so the flags change nothing here.
		/// </summary>
		public Intent AddFlags(ActivityFlags flags)
		{
			return this;
		}
	}

	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message) : base(message)
		{
		}
	}
}

namespace Android.Net
{
	public class Uri
	{
		readonly string text;

		Uri(string uriString)
		{
			text = uriString;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		public string Scheme
		{
			get
			{
				int colon = text.IndexOf(':');
				return colon > 0 ? text.Substring(0, colon).ToLowerInvariant() : null;
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}

namespace Android.OS
{
	public class Bundle
	{
	}

	/// <summary>
	/// The main thread's message queue: work posted to the main thread, such as a finished
	/// download's callback, runs only when the main thread runs the queue.
	/// </summary>
	public sealed class Looper : SynchronizationContext
	{
		static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

		internal static readonly Looper MainThread = new Looper();

		Looper()
		{
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			queue.Add(() => d(state));
		}

		/// <summary>
		/// Runs the work posted so far on the calling thread, the main thread, waiting up to the
		/// given time for the first.
		/// </summary>
		public static void RunPending(TimeSpan wait)
		{
			Action work;
			if (queue.TryTake(out work, wait))
			{
				do
				{
					work();
				}
				while (queue.TryTake(out work));
			}
		}
	}
}
