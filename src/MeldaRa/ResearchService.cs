/*
 * Loads research periods, each a key with a start and end date, into a shared dictionary and
 * answers whether a given research is running now. IsValid goes through Get, so unknown, empty or
 * not yet loaded keys count as not running.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json.Serialization;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MeldaRa
{
	public class Research
	{
		public string Id { get; set; }

		[JsonProperty("key")]
		public string Key { get; set; }
		[JsonProperty("startdate")]
		public DateTime StartDate { get; set; }
		[JsonProperty("enddate")]
		public DateTime EndDate { get; set; }
	}

	public class ResearchService
	{
		public static Dictionary<string, Research> Table = new Dictionary<string, Research>(); // dictionary referring to all researches. to be used as reference once instantiated

		public static async Task<bool> Load()
		{
			try
			{
				Table = await AppDataManager.Manager.GetResearchAsync();
			}
			catch (Exception ex)
			{
				Console.WriteLine("Category.Load exception: " + ex);
				// The current dictionary is emptied on failure, so every later Get returns null.
				Table.Clear();
			}
			return true;
		}

		public static Research Get(string pKey)
		{
			if (ResearchService.Table != null && !string.IsNullOrEmpty(pKey) && ResearchService.Table.ContainsKey(pKey))
				return Table[pKey];

			return null;
		}

		public static bool IsValid(string pKey)
		{
			var lResearch = ResearchService.Get(pKey);
			if (lResearch != null)
			{
				// Start is inclusive and end exclusive: at the exact end time the research is no
				// longer valid.
				return (lResearch.StartDate <= DateTime.Now && lResearch.EndDate > DateTime.Now);
			}
			return false;
		}
	}
}
