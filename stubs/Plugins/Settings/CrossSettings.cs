// Stand-in for Xam.Plugins.Settings (Plugin.Settings), which no registry serves here.
// Values are kept in one file in the user's local application data folder, so they last
// between launches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		static readonly ISettings current = new FileSettings();

		public static ISettings Current
		{
			get { return current; }
		}
	}

	/// <summary>
	/// Values live in one JSON file rather than in Android's shared preferences, which the plugin
	/// uses, and every type is stored as invariant-culture text, with dates in round-trip form.
	/// </summary>
	class FileSettings : ISettings
	{
		static string FilePath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Plugin.Settings", "settings.json");
			}
		}

		Dictionary<string, string> Read()
		{
			var path = FilePath;
			var values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : null;
			return values ?? new Dictionary<string, string>();
		}

		public T GetValueOrDefault<T>(string key, T defaultValue)
		{
			lock (this)
			{
				string text;
				if (!Read().TryGetValue(key, out text))
				{
					return defaultValue;
				}
				if (typeof(T) == typeof(DateTime))
				{
					return (T)(object)DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
				}
				return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			}
		}

		public bool AddOrUpdateValue<T>(string key, T value)
		{
			lock (this)
			{
				var values = Read();
				object boxed = value;
				values[key] = boxed is DateTime ? ((DateTime)boxed).ToString("o", CultureInfo.InvariantCulture) : Convert.ToString(boxed, CultureInfo.InvariantCulture);
				Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
				File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
				return true;
			}
		}
	}
}

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue);
		bool AddOrUpdateValue<T>(string key, T value);
	}
}
