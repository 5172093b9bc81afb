using Xamarin.Forms;

namespace AlexaSkills
{
	/// <summary>
	/// The Forms application; its page is the tabbed root of the app.
	/// </summary>
	public class App : Application
	{
		public App()
		{
			MainPage = new RootTabPage();
		}
	}
}
