/*
 * Platform contract for downloading a text file and passing it to a callback, and for loading
 * images asynchronously.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlexaSkills
{
	public delegate void DownloadCompleted(String file);

	public interface IDownloader
	{
		void DownloadTextFile(String url, DownloadCompleted callback);
		Task<ImageSource> LoadImage(string imageUrl);
		Task<ImageSource> GetAlexaSkillIconTransparent(String imageUrl);
	}
}
