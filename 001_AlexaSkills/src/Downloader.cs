/*
 * Resolves the platform's IDownloader through DependencyService and asks it to fetch the skills
 * feed with the completed callback; does nothing without an implementation.
 */
using Xamarin.Forms;

namespace AlexaSkills
{
    public class Downloader
    {
        IDownloader downloader;
        public DownloadCompleted completed;

        public Downloader()
        {
            downloader = DependencyService.Get<IDownloader>();
        }


        public void DownloadTextFile()
        {

            if (downloader != null)
            {


                downloader.DownloadTextFile(GlobalSettings.SkillsDownloadLink, completed);
            }
        }
    }
}
