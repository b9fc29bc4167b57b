/*
 * Keeps the category records from the app's data manager in one shared dictionary keyed by
 * category key. Load fills it, and Get reads it, returning null rather than throwing for an empty
 * or unknown key.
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
	public class Category
	{
		public string Id { get; set; }

		[JsonProperty("key")]
		public string Key { get; set; }
		[JsonProperty("color")]
		public string ColorCode { get; set; }
		[JsonProperty("completed")]
		public bool Completed { get; set; } // NOT AVAILABLE IN DATABASE, USED FOR EASIER DASHBOARD DISPLAY

		/// <summary>
		/// Parses ColorCode on the first read and caches the result; Transparent marks the
		/// not-yet-parsed state.
		/// </summary>
		public Color Color {
			get {
				if (_Color == Color.Transparent)
				{
					_Color = Color.FromHex(ColorCode);
				}
				return _Color;
			}
		}

		[JsonIgnore]
		private Color _Color = Color.Transparent;
	}

	public class CategoryService
	{
		public static Dictionary<string, Category> Table = new Dictionary<string, Category>(); // dictionary referring to all categories. to be used as reference once instantiated

		public static async Task<bool> Load()
		{
			try
			{
				Table = await AppDataManager.Manager.GetCategoryAsync();
			}
			catch (Exception ex)
			{
				Console.WriteLine("Category.Load exception: " + ex);
				// On failure the same dictionary instance is kept but emptied, so Get returns null
				// for every key afterwards.
				Table.Clear();
			}
			return true;
		}

		public static Category Get(string pKey)
		{
			if (CategoryService.Table != null && !string.IsNullOrEmpty(pKey) && CategoryService.Table.ContainsKey(pKey))
				return Table[pKey];

			return null;
		}
	}
}
