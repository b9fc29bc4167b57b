/*
 * Holds one buff as read from JSON, with each property mapped to a lowercase field name. Id has no
 * attribute, so Json.NET reads and writes it under its own property name. BuffService groups buffs
 * by Category, sorts each group by Order and steps through them by ReleaseOrder.
 */
using Xamarin.Forms;
using Newtonsoft.Json;

namespace MeldaRa
{
	public class Buff
	{
		public string Id {get; set;}
		[JsonProperty("title")]
		public string Title { get; set; }
		[JsonProperty("description")]
		public string Description { get; set; }
		[JsonProperty("category")]
		public string Category { get; set; }
		[JsonProperty("infotitle")]
		public string InfoTitle { get; set; }
		[JsonProperty("infourl")]
		public string InfoUrl { get; set; }
		[JsonProperty("tipstitle")]
		public string TipsTitle{ get; set; }
		[JsonProperty("tipsurl")]
		public string TipsUrl{ get; set; }
		[JsonProperty("target")]
		public string Target{ get; set; }
		[JsonProperty("target2")]
		public string Target2{ get; set; }
		[JsonProperty("target3")]
		public string Target3{ get; set; }
		[JsonProperty("target4")]
		public string Target4{ get; set; }
		[JsonProperty("target5")]
		public string Target5{ get; set; }
		[JsonProperty("takesmoretime")]
		public bool TakesMoreTime{ get; set; }
		/// <summary>
		/// Sort key within a category: BuffService.GetValidBuffs orders each category's list
		/// ascending by this value.
		/// </summary>
		[JsonProperty("order")]
		public int Order{ get; set; }
		[JsonProperty("buffid")]
		public int BuffId{ get; set; }
		[JsonProperty("releaseorder")]
        public int ReleaseOrder { get; set; }
        [JsonProperty("url1")]
        public string UrlReadMore { get; set; }
        [JsonProperty("url2")]
        public string UrlLink { get; set; }

	}
}
