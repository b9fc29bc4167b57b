/*
 * Android side of ILocalize, registered for Xamarin.Forms DependencyService. It turns the device's
 * default Java locale into a .NET CultureInfo, caching one instance per lowercased culture name.
 * It also reads the app's version name, version code and label from the Android package manager.
 */
using System;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(BelmeTix.Droid.Localize))]

namespace BelmeTix.Droid
{
    public class Localize : ILocalize
    {

        private static Dictionary<string,  System.Globalization.CultureInfo> _CultureInfo = new Dictionary<string, System.Globalization.CultureInfo>();

        public Localize()
        {
        }

        /// <summary>
        /// get current cultureinfo
        /// </summary>
        public System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            // Java locale text such as "en_US" becomes "en-US" here, and then "en-us" as the cache
            // key below.
            string lLanguage = Java.Util.Locale.Default.ToString().Replace("_", "-");
            return GetCurrentCultureInfo(lLanguage);

        }
        public System.Globalization.CultureInfo GetCurrentCultureInfo(string pLanguage)
        {
            string lLanguage = pLanguage.ToLower();
            // The cache is static, so all instances share it; a missing key and a stored null both
            // lead to a new CultureInfo.
            if(!_CultureInfo.ContainsKey(lLanguage) || _CultureInfo[lLanguage] == null)
            {
                _CultureInfo[lLanguage] = new System.Globalization.CultureInfo(lLanguage);
            }
            return _CultureInfo[lLanguage];
        }

        public void SetBrightness(double pRatio)
        {
        }


        public double GetBrightness()
        {
            return 1;
        }

        public void RestoreBrightness()
        {
        }

        //
        // get app version
        //
        public string GetVersionNumber()
        {
            var context = Xamarin.Forms.Forms.Context;
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionName.ToString();

        }

        //
        // get app build number
        //
        public string GetBuildNumber()
        {
            var context = Xamarin.Forms.Forms.Context;
            // VersionCode is the integer build number of the package, returned as its decimal
            // text, e.g. 12 gives "12".
            return context.PackageManager.GetPackageInfo(context.PackageName, 0).VersionCode.ToString();
        }

        //
        // get build date
        //
        public string GetBuildDate()
        {
            return "";
        }

        //
        // get app name
        //
        public string GetApplicationName()
        {
            var context = Xamarin.Forms.Forms.Context;
            // Returns the application label as the package manager resolves it from the app's
            // resources.
            return context.PackageManager.GetApplicationInfo(context.PackageName, 0).LoadLabel(context.PackageManager);
        }

        public void SetAlwaysOn(bool pOn)
        {
        }

    }
}
