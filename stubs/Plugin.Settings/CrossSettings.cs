// Stand-in for Xam.Plugins.Settings 2.x (Plugin.Settings, not served by any registry): values are
// kept as JSON in settings.json in the user's data folder (MELDARA_DATA, else the local
// application data folder + "MeldaRa"), so they survive a restart as on a phone.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		T GetValueOrDefault<T>(string key, T defaultValue = default(T));
		bool AddOrUpdateValue<T>(string key, T value);
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		private static ISettings _Current;

		public static ISettings Current
		{
			get { return _Current ?? (_Current = new FileSettings()); }
		}

		private class FileSettings : ISettings
		{
			private readonly object _Lock = new object();

			private static string FilePath
			{
				get
				{
					string lDir = Environment.GetEnvironmentVariable("MELDARA_DATA");
					if (string.IsNullOrEmpty(lDir))
						lDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "MeldaRa");
					return Path.Combine(lDir, "settings.json");
				}
			}

			private Dictionary<string, string> Read()
			{
				string lPath = FilePath;
				return File.Exists(lPath)
					? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(lPath)) ?? new Dictionary<string, string>()
					: new Dictionary<string, string>();
			}

			public T GetValueOrDefault<T>(string key, T defaultValue = default(T))
			{
				lock (_Lock)
				{
					string lValue;
					if (!Read().TryGetValue(key, out lValue))
						return defaultValue;
					return typeof(T) == typeof(string) ? (T)(object)lValue : JsonConvert.DeserializeObject<T>(lValue);
				}
			}

			public bool AddOrUpdateValue<T>(string key, T value)
			{
				lock (_Lock)
				{
					var lValues = Read();
					string lValue = typeof(T) == typeof(string) ? (string)(object)value : JsonConvert.SerializeObject(value);
					string lOld;
					bool lChanged = !lValues.TryGetValue(key, out lOld) || lOld != lValue;
					lValues[key] = lValue;
					Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
					File.WriteAllText(FilePath, JsonConvert.SerializeObject(lValues, Formatting.Indented));
					return lChanged;
				}
			}
		}
	}
}
