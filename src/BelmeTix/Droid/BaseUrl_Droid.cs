/*
 * Supplies the Android asset folder URL as the base address for the shared IBaseUrl service,
 * registered through the Xamarin.Forms dependency attribute.
 */
using Android.App;
using Android.Content;
using Android.Graphics;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Dependency(typeof(BelmeTix.Droid.BaseUrl_Droid))]

namespace BelmeTix.Droid
{
	public class BaseUrl_Droid : IBaseUrl
	{
		public string Get()
		{
			return "file:///android_asset/";
		}
	}
}
