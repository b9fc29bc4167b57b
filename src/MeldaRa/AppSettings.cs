/*
 * Holds static app-wide values, such as the language code and the last login details, and builds a
 * random header image name whose path form depends on whether the app runs on iOS.
 */
using BelmeTix;

namespace MeldaRa
{
	public class AppSettings : ModelSettings
	{

		private static string _LanguageCode = "en";
		public static string LanguageCode
		{
			get
			{
				return _LanguageCode;
			}
			set
			{
				_LanguageCode = "en";
			}
		}

        public static string LastEnteredEmail;
        public static string LastLoginName;
        public static string LastLoginWW;
		public static string RandomHeaderImage()
		{
			int lHeaderNr = RxConversion.RandomNumber(0,5);
			if (App.IOS)
				return "images/heads/head" + lHeaderNr + ".jpg";
			else
				return "head" + lHeaderNr + ".jpg";
		}

	}
}
