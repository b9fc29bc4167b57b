using Android.App;

namespace MeldaRa.Tests
{
	/// <summary>Initialises Xamarin.Forms on the Android stand-in once, for tests without the app.</summary>
	public static class Platform
	{
		private class TestActivity : Activity
		{
		}

		private static readonly object _Lock = new object();

		public static void EnsureForms()
		{
			lock (_Lock)
			{
				if (!Xamarin.Forms.Forms.IsInitialized)
					Xamarin.Forms.Forms.Init(new TestActivity(), null);
			}
		}
	}
}
