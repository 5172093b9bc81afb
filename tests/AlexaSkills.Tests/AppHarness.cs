using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using AlexaSkills.Droid;
using Android.OS;
using Xamarin.Forms;
using Xunit;

// The app's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlexaSkills.Tests
{
	/// <summary>
	/// Starts the app through MainActivity as the launcher does, serves the daily feed on
	/// 127.0.0.1, and acts as the app's user.
	/// </summary>
	static class AppHarness
	{
		static readonly string server;
		static StringWriter output = new StringWriter();

		/// <summary>
		/// What the feed and the icon link serve; null answers 404.
		/// </summary>
		public static string Feed;
		public static byte[] Icon;
		public static int FeedRequests;

		/// <summary>
		/// The icon link answers once this is set, or after five seconds.
		/// </summary>
		public static ManualResetEventSlim IconAnswered = new ManualResetEventSlim(true);

		static AppHarness()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "AlexaSkills.Tests"));
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			server = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			var listener = new HttpListener();
			listener.Prefixes.Add(server);
			listener.Start();
			new Thread(() => Serve(listener)) { IsBackground = true }.Start();
			GlobalSettings.SkillsDownloadLink = server + "skills.json";
		}

		public static string IconLink
		{
			get { return server + "icon.png"; }
		}

		static void Serve(HttpListener listener)
		{
			while (true)
			{
				var context = listener.GetContext();
				byte[] body = null;
				if (context.Request.Url.AbsolutePath == "/skills.json")
				{
					Interlocked.Increment(ref FeedRequests);
					body = Feed == null ? null : Encoding.UTF8.GetBytes(Feed);
				}
				else if (context.Request.Url.AbsolutePath == "/icon.png")
				{
					IconAnswered.Wait(TimeSpan.FromSeconds(5));
					body = Icon;
				}
				context.Response.StatusCode = body == null ? 404 : 200;
				if (body != null)
				{
					context.Response.OutputStream.Write(body, 0, body.Length);
				}
				context.Response.Close();
			}
		}

		/// <summary>
		/// Empties the settings file that the Plugin.Settings stand-in keeps.
		/// </summary>
		public static void ClearSettings()
		{
			var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Plugin.Settings");
			if (Directory.Exists(folder))
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Launches the app with this daily feed, by default on an emptied settings file, and waits
		/// until the Skill tab and the Prev tab are past its download.
		/// </summary>
		public static RootTabPage Start(string feed = null, bool keepSettings = false)
		{
			Feed = feed;
			if (!keepSettings)
			{
				ClearSettings();
			}
			output = new StringWriter();
			Console.SetOut(TextWriter.Synchronized(output));
			new MainActivity().PerformCreate(null);
			var root = (RootTabPage)Application.Current.MainPage;
			var title = root.PageLatestSkill.FindByName<Label>("lblTitle");
			var months = root.PagePreviousSkill.FindByName<ListView>("tblPrevMonths");
			WaitFor(() => title.Text != "Downloading..." && months.ItemsSource == root.skillsList.PreviousMonths);
			return root;
		}

		/// <summary>
		/// What the app and the stand-ins wrote since the launch, or since the last call.
		/// </summary>
		public static string TakeOutput()
		{
			var text = output.ToString();
			output.GetStringBuilder().Clear();
			return text;
		}

		public static void WaitFor(Func<bool> condition)
		{
			var end = DateTime.Now.AddSeconds(10);
			while (!condition())
			{
				Assert.True(DateTime.Now < end, "timed out");
				Looper.RunPending(TimeSpan.FromMilliseconds(20));
			}
		}

		/// <summary>
		/// Taps a tab and returns the page it shows.
		/// </summary>
		public static Page ShowTab(RootTabPage root, int index)
		{
			root.CurrentPage = root.Children[index];
			return Shown(root);
		}

		public static Page Shown(RootTabPage root)
		{
			var navigation = root.CurrentPage as NavigationPage;
			return navigation != null ? navigation.CurrentPage : root.CurrentPage;
		}

		public static void TapRow(Page page, string list, int row)
		{
			page.FindByName<ListView>(list).NotifyRowTapped(row, null);
		}

		/// <summary>
		/// Taps the named view, or the control that holds the label with this text.
		/// </summary>
		public static void Tap(Page page, string nameOrText)
		{
			Element element = page.FindByName<View>(nameOrText) ?? Descendants(page).OfType<Label>().First(l => l.Text == nameOrText);
			while (!(element is View) || ((View)element).GestureRecognizers.Count == 0)
			{
				element = element.Parent;
			}
			((TapGestureRecognizer)((View)element).GestureRecognizers[0]).SendTapped((View)element);
		}

		static IEnumerable<Element> Descendants(Element element)
		{
			foreach (Element child in ((IElementController)element).LogicalChildren)
			{
				yield return child;
				foreach (var descendant in Descendants(child))
				{
					yield return descendant;
				}
			}
		}

		/// <summary>
		/// The texts of a list's rows, one line a row as the screen writes them.
		/// </summary>
		public static string[] Rows(string output, Page page)
		{
			var lines = output.Split('\n').Select(l => l.TrimEnd('\r'));
			return lines.SkipWhile(l => l != "[" + page.GetType().Name + "]").Skip(1).TakeWhile(l => l.StartsWith("  ")).Where(l => l.StartsWith("  - ")).Select(l => l.Substring(4)).ToArray();
		}

		/// <summary>
		/// Answers the next dialog with this button.
		/// </summary>
		public static void Answer(string button)
		{
			Console.SetIn(new StringReader(button + "\n"));
		}

		public static byte[] Bytes(ImageSource source)
		{
			var stream = new MemoryStream();
			((StreamImageSource)source).Stream(CancellationToken.None).Result.CopyTo(stream);
			return stream.ToArray();
		}

		public static byte[] Resource(string image)
		{
			var stream = new MemoryStream();
			typeof(App).Assembly.GetManifestResourceStream(GlobalSettings.ResourceImagePrefix + image).CopyTo(stream);
			return stream.ToArray();
		}
	}
}
