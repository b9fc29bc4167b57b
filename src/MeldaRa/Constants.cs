using Microsoft.WindowsAzure.MobileServices;

namespace MeldaRa
{
	//Example ApplicationURL 
	public static class Constants
	{
		/// <summary>
		/// Not readonly, and AzureMobileServicesUrl is computed from it once at type
		/// initialisation, so changing it later does not update that copy. The environment variable
		/// MELDARA_BACKEND points the app at another backend.
		/// </summary>
		public static string ApplicationURL = System.Environment.GetEnvironmentVariable("MELDARA_BACKEND")?.TrimEnd('/') ?? @"https://mobilebackend.example";
		public static readonly string GCMSenderID = @"YOUR_GCM_SENDER_ID";
		public static readonly string AnalyticsTrackingId = "YOUR_ANALYTICS_TRACKING_ID";
		public static readonly string ProductBaseurl = @"http://product.example";
		/// <summary>
		/// Same address with a trailing slash.
		/// </summary>
		public static readonly string AzureMobileServicesUrl = $"{ApplicationURL}/";
		/// <summary>
		/// {0} fills both the URL path and lang, and {1} is the text; both should be URL-encoded
		/// before formatting.
		/// </summary>
		public static readonly string TweetUrl = "https://twitter.com/intent/tweet?via=ExampleAccount&url=http%3A%2F%2Fsite.example%2F{0}&text={1}&lang={0}";

		/// <summary>
		/// Literal HTML page that embeds a fixed video in an iframe; in the verbatim string,
		/// doubled quotes are single quotes.
		/// </summary>
		public static string HTMLTemplateBrainBufT = @"<!DOCTYPE html><head><meta charset=""UTF-8"" /><title>page</title><meta name=""viewport"" content=""width=device-width, initial-scale=1.0,maximum-scale=1.0, user-scalable=no""></head><body><iframe width = ""560"" height=""315"" src=""https://www.youtube.com/embed/kvEwxVcY3TE?rel=0"" frameborder=""0"" gesture=""media"" allow=""encrypted-media"" allowfullscreen></iframe></body></html>";
	}
}
