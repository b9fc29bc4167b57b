using System.Globalization;

namespace BelmeTix
{
	/// <summary>
	/// Platform service for culture, version and application name; implemented per platform and
	/// resolved through the DependencyService.
	/// </summary>
	public interface ILocalize
	{
		CultureInfo GetCurrentCultureInfo (string pLanguage);
		string GetVersionNumber ();
		string GetBuildNumber ();
		string GetApplicationName ();
	}
}
