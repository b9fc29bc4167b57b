/*
 * Holds two reference tables fetched from the app's data manager: profile questions with up to
 * eight answer values, and extra localized strings per key. Each Load replaces its static table,
 * or sets an empty one on failure, so a table is null only before its Load runs.
 * AddAndReplaceStrings reads the loaded language table and pushes each text into BelmeTix.Strings,
 * so it needs ExtraLanguage.Load to have run first.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace MeldaRa
{
	public class Profiles : Object
	{
		[JsonIgnore]
		public static Dictionary<string, Profiles> Table; // dictionary referring to all profiles. to be used as reference once instantiated
		public string Id { get; set; }
		[JsonProperty("key")]
		public string Key { get; set; }
		[JsonProperty("defaultvalue")]
		public string DefaultValue { get; set; }
		[JsonProperty("question")]
		public string Question { get; set; }
		[JsonProperty("value1")]
		public string value1 { get; set; }
		[JsonProperty("value2")]
		public string value2 { get; set; }
		[JsonProperty("value3")]
		public string value3 { get; set; }
		[JsonProperty("value4")]
		public string value4 { get; set; }
		[JsonProperty("value5")]
		public string value5 { get; set; }
		[JsonProperty("value6")]
		public string value6 { get; set; }
		[JsonProperty("value7")]
		public string value7 { get; set; }
		[JsonProperty("value8")]
		public string value8 { get; set; }
		[JsonProperty("type")]
		public string Type { get; set; }
		[JsonProperty("subtype")]
		public string SubKey { get; set; }

		public static async Task<bool> Load()
		{
			try
			{
				Table = await AppDataManager.Manager.GetProfilesAsync();
			}
			catch (Exception ex)
			{
				Console.WriteLine("Profiles.LoadProfiles exception: " + ex);
				// An empty dictionary instead of null lets callers look up or iterate without a
				// null check.
				Table = new Dictionary<string, Profiles>();
			}
			return true;
		}
	}

	public class ExtraLanguage : Object
	{
		[JsonIgnore]
		public static Dictionary<string, ExtraLanguage> Table;
		public string Id { get; set; }
		[JsonProperty("key")]
		public string Key { get; set; }
		[JsonProperty("de")]
		public string DE { get; set; }
		[JsonProperty("en")]
		public string EN { get; set; }
		[JsonProperty("fr")]
		public string FR { get; set; }

		public static async Task<bool> Load()
		{
			try
			{
				Table = await AppDataManager.Manager.GetExtraLanguageAsync();
			}
			catch (Exception ex)
			{
				Console.WriteLine("Profiles.LoadProfiles exception: " + ex);
				Table = new Dictionary<string, ExtraLanguage>();
			}
			return true;
		}

		public static void AddAndReplaceStrings(string pLanguage)
		{
			// Table is null until Load has run, so this must be called after ExtraLanguage.Load.
			foreach (var lItem in ExtraLanguage.Table)
			{
				// Picks French for "fr", German for "de" and English for any other code, so "it"
				// gets the EN text.
				BelmeTix.Strings.AddKey(lItem.Key, (pLanguage == "fr") ? lItem.Value.FR : ((pLanguage == "de") ? lItem.Value.DE : lItem.Value.EN));
			}
		}
	}
}
