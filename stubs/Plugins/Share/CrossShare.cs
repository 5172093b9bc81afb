// Stand-in for Plugin.Share, which no registry serves here: the device's share sheet,
// written to standard output.
using System;
using System.Threading.Tasks;
using Plugin.Share.Abstractions;

namespace Plugin.Share
{
	public static class CrossShare
	{
		public static ShareImplementation Current { get; } = new ShareImplementation();
	}

	public class ShareImplementation
	{
		public Task<bool> Share(ShareMessage message)
		{
			Console.WriteLine("Share: " + message.Title);
			Console.WriteLine(message.Text.TrimEnd());
			Console.WriteLine(message.Url);
			return Task.FromResult(true);
		}
	}
}

namespace Plugin.Share.Abstractions
{
	public class ShareMessage
	{
		public string Title { get; set; }
		public string Text { get; set; }
		public string Url { get; set; }
	}
}
