using System;
using System.IO;
using Xunit;

// The app's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AlexaSkills.Tests
{
	static class AppHarness
	{
		static AppHarness()
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "AlexaSkills.Tests"));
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
	}
}
