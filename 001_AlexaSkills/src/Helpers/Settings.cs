/*
 * Wraps the cross-platform settings store in static typed properties. Each getter returns the
 * stored value, or a default when the key is missing, and each setter writes straight to the
 * store. Favourite skills are kept as one comma-delimited string under the key "TopFavSkills",
 * which differs from the property name, so changing that key would make previously saved
 * favourites unreadable.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using System;

namespace AlexaSkills.Helpers
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters. 
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// Fetched from CrossSettings on every access instead of being cached.
		/// </summary>
		private static ISettings AppSettings
		{
			get
			{
				return CrossSettings.Current;
			}
		}


		#region Setting Constants

		private const string CurrentSkillsKey = "CurrentSkills";
		private static readonly string CurrentSkillsDefault = string.Empty ;

		private const string AdvertsRemovedKey = "AdvertsRemoved";
		private static readonly bool AdvertsRemovedDefault = false;

		private const string WakeWordKey = "WakeWord";
		/// <summary>
		/// Read from GlobalSettings once, when the class is first used, not on every get.
		/// </summary>
		private static readonly string WakeWordDefault = GlobalSettings.DefaultWakeWord;

		private const string LastDownloadKey = "LastDownload";               
		/// <summary>
		/// This default is returned whenever nothing has been stored under LastDownload.
		/// </summary>
		private static readonly DateTime LastDownloadDefault = new DateTime(1970,1, 1);  
		       
		private const string FirstBootKey = "FirstBoot";
		/// <summary>
		/// FirstBoot reads true until something stores false.
		/// </summary>
		private static readonly bool FirstBootDefault = true;

		private const string FavTopSkillsKey = "TopFavSkills";
		private static readonly string FavTopSkillsDefault = string.Empty;

		private const string AdvertShownKey = "AdvertShown";
		private static readonly bool AdvertShownDefault = false;

		#endregion


		public static string CurrentSkills
		{
			get
			{
				return AppSettings.GetValueOrDefault<string>(CurrentSkillsKey, CurrentSkillsDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue<string>(CurrentSkillsKey, value);
			}
		}

		public static string WakeWord
		{
			get
			{
				return AppSettings.GetValueOrDefault<string>(WakeWordKey, WakeWordDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue<string>(WakeWordKey, value);
			}
		}

		public static bool AdvertsRemoved
		{
			get
			{
				var res = AppSettings.GetValueOrDefault<bool>(AdvertsRemovedKey, AdvertsRemovedDefault);                
                return res;
			}

			set
			{				
				AppSettings.AddOrUpdateValue<bool>(AdvertsRemovedKey, value);
			}
		}

		public static DateTime LastDownload
		{
			get
			{
				return AppSettings.GetValueOrDefault<DateTime>(LastDownloadKey, LastDownloadDefault);
			}
			set
			{
				AppSettings.AddOrUpdateValue<DateTime>(LastDownloadKey, value);
			}
		}

		public static bool FirstBoot
		{
			get
			{

				var res = AppSettings.GetValueOrDefault<bool>(FirstBootKey, FirstBootDefault);                
                return res;
			}
			set
			{
				AppSettings.AddOrUpdateValue<bool>(FirstBootKey, value);
			}
		}

		public static string FavTopSkills
		{
			get
			{
				// Returns an empty string rather than null when nothing is stored, which
				// AlexaTopSkills relies on when it calls IndexOf on the result.
				string res = AppSettings.GetValueOrDefault<string>(FavTopSkillsKey, FavTopSkillsDefault);                
                return res;
			}

			set
			{				
				AppSettings.AddOrUpdateValue<string>(FavTopSkillsKey, value);
			}
		}

		public static bool AdvertShown
		{
			get
			{
				var res = AppSettings.GetValueOrDefault<bool>(AdvertShownKey, AdvertShownDefault);                
                return res;
			}

			set
			{				
				AppSettings.AddOrUpdateValue<bool>(AdvertShownKey, value);
			}
		}

	}
}
