using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace BelmeTix
{
	/// <summary>
	/// Helpers for the app's embedded resources, URLs and dates. Resources are read from the
	/// assembly handed to SetApptypeInfo; a file "x.html" in folder "HTML/" is the manifest resource
	/// "&lt;assembly name&gt;.HTML.x.html".
	/// </summary>
	public static class RxUtils
	{
		private static Assembly _Assembly;

		public static void SetApptypeInfo (TypeInfo pAppTypeInfo)
		{
			_Assembly = pAppTypeInfo.Assembly;
		}

		public static string GetResourceStreamPath (string pFile, string pFolder)
		{
			string lFolder = (pFolder ?? "").Replace ('/', '.').Replace ('\\', '.');
			if (lFolder.Length > 0 && !lFolder.EndsWith ("."))
				lFolder += ".";
			return _Assembly.GetName ().Name + "." + lFolder + pFile;
		}

		/// <summary>
		/// Null when the assembly holds no such resource.
		/// </summary>
		public static Stream GetResourceStream (string pFile, string pFolder)
		{
			return _Assembly.GetManifestResourceStream (GetResourceStreamPath (pFile, pFolder));
		}

		/// <summary>
		/// The whole resource as text, or "" when it is not there.
		/// </summary>
		public static string LoadResourceFile (string pFile, string pFolder)
		{
			using (Stream lStream = GetResourceStream (pFile, pFolder))
			{
				if (lStream == null)
				{
					Console.WriteLine ("RxUtils.LoadResourceFile: no resource " + GetResourceStreamPath (pFile, pFolder));
					return "";
				}
				using (StreamReader lReader = new StreamReader (lStream))
					return lReader.ReadToEnd ();
			}
		}

		/// <summary>
		/// The folder of a URL: "http://site/a/page.html?x=1" gives "http://site/a/".
		/// </summary>
		public static string GetBaseURL (string pUrl)
		{
			if (string.IsNullOrEmpty (pUrl))
				return "";
			string lUrl = pUrl;
			int lQuery = lUrl.IndexOfAny (new char[] { '?', '#' });
			if (lQuery >= 0)
				lUrl = lUrl.Substring (0, lQuery);
			int lSlash = lUrl.LastIndexOf ('/');
			int lHost = lUrl.IndexOf ("://", StringComparison.Ordinal);
			if (lSlash < 0 || (lHost >= 0 && lSlash < lHost + 3))
				return lUrl + "/";
			return lUrl.Substring (0, lSlash + 1);
		}

		/// <summary>
		/// Today gives the time, the last six days the weekday, an earlier date of this year day and
		/// month, older ones the full date; in the app's culture.
		/// </summary>
		public static string SmartDateString (DateTime pDate)
		{
			CultureInfo lCulture = ModelSettings.Culture ?? CultureInfo.CurrentCulture;
			DateTime lToday = DateTime.Today;
			if (pDate.Date == lToday)
				return pDate.ToString ("t", lCulture);
			if (pDate.Date < lToday && pDate.Date > lToday.AddDays (-7))
				return lCulture.DateTimeFormat.GetDayName (pDate.DayOfWeek);
			if (pDate.Year == lToday.Year)
				return pDate.ToString ("d MMMM", lCulture);
			return pDate.ToString ("d MMMM yyyy", lCulture);
		}
	}
}
