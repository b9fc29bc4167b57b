/*
 * Acts as the shared Xamarin.Forms application. The constructor stores itself as the static
 * instance, then initialises analytics, screen settings, preferences, fonts and the data manager.
 * It wires connectivity changes to the connect and disconnect events, shows an init page inside a
 * navigation page and starts one-second and one-minute timers. Lifecycle callbacks keep
 * AppIsSleeping current, and both timers skip their events while it is true. Language normalises a
 * code to en, de or fr, loads its strings, raises OnLanguageChanged and refreshes the culture
 * through the platform ILocalize service. Device identity, version, build and platform flags are
 * exposed as static helpers.
 */
using System;

using Xamarin.Forms;

using Microsoft.WindowsAzure.MobileServices;

using Newtonsoft.Json;

using Plugin.Connectivity.Abstractions;
using Plugin.Connectivity;
using BelmeTix;
using XLabs.Platform.Services;
using XLabs.Platform.Device;

using System.Reflection;
using System.Globalization;

using XLabs.Ioc;

namespace MeldaRa
{
	public class App : Application
	{
		/// <summary>
		/// Set by the constructor and returned by Instance, so Instance is null until an App has
		/// been built.
		/// </summary>
		public static App _Application = null;

		public static string BUILDStr = "not set";

		public static string _MinFirmwareVersion = "8.0";

		/// <summary>
		/// Read by both timers to suppress their events while the app is in the background.
		/// </summary>
		public static bool AppIsSleeping = false;

		public NavigationPage _NavigationPage;

		private string _Language = "";

		private static bool _IOS = false;

		private static string _DeviceId;

		private static bool _Simulator;

		public static App Instance
		{
			get
			{
				return _Application;
			}
		}

		public NavigationPage Navigation
		{
			get
			{
				return _NavigationPage;
			}
		}

		public string Language
		{
			get { return _Language; }
			set
			{
				string lastLanguage = value;
				// Any value other than de or fr, ignoring case, counts as en for the change check.
				// Example: setting "it" while the current language is "en" does nothing.
				if (String.Compare(lastLanguage,"de", true) != 0 && String.Compare(lastLanguage,"fr", true) != 0)
				{
					lastLanguage = "en";
				}
				if (String.Compare(lastLanguage, _Language, true) != 0)
				{
					try
					{
						// Strings are loaded for the raw value in lower case, not the normalized one.
						Strings.Instance.Load(value);
						ExtraLanguage.AddAndReplaceStrings(value?.ToLower());
                        // This check ignores case, like the one above, so "DE" loads German strings
                        // and stores "de".
                        if (String.Compare(value, "en", true) == 0 || String.Compare(value, "de", true) == 0 || String.Compare(value, "fr", true) == 0)
                        {
							_Language = value.ToLower();
                        }
                        else
                        {
							_Language = "en";
                        }
						// Listeners run here, before the culture is refreshed below.
						ForceUpdateLanguage();
					}
					catch (Exception e)
					{
						System.Console.WriteLine(e.ToString());
					}
					// The setter ignores the assigned value and recomputes the culture from the
					// current Language through ILocalize, so assigning null means refresh, not
					// clear. It runs even if loading threw.
					Culture = null;
				}
			}
		}

		public CultureInfo Culture
		{

			get
			{
				// The culture is built lazily on the first read when none is cached. An empty
				// Language falls back to Preferences.DefaultLanguage. On WinPhone, or without an
				// ILocalize service, the result can stay null.
				if (ModelSettings.Culture == null && Device.RuntimePlatform != "WinPhone")
				{
					ILocalize loc = DependencyService.Get<ILocalize>();
					if (loc != null)
					{
						ModelSettings.Culture = loc.GetCurrentCultureInfo(String.IsNullOrEmpty(Language) ? Preferences.DefaultLanguage : Language);
					}
				}

				return ModelSettings.Culture;
			}

			private set
			{
				if (Device.RuntimePlatform != "WinPhone")
				{
					ILocalize loc = DependencyService.Get<ILocalize>();
					if (loc != null)
					{
						ModelSettings.Culture = loc.GetCurrentCultureInfo(Language);
					}
				}
			}
		}

		public static string DeviceID
		{
			get { return _DeviceId; }
			set { _DeviceId = value; }
		}

		private string _ShortDeviceId = "";

		public string ShortDeviceID
		{
			get
			{
				// Computed once and cached. IDs longer than 12 characters lose their dashes and
				// are cut to the first 12 characters; shorter IDs are kept as is. Example: a
				// dashed 36-character GUID gives its first 12 hex digits.
				if (String.IsNullOrEmpty(_ShortDeviceId))
				{
					_ShortDeviceId = DeviceID;

					if (DeviceID.Length>12)
                    {
						_ShortDeviceId = _ShortDeviceId.Replace("-", "");
                        _ShortDeviceId = _ShortDeviceId.Substring(0, 12);
                    }

				}
				return _ShortDeviceId;
			}
		}

		public static string UniqueDeviceID
		{
			get {
				// On a simulator, a fixed platform label chosen by _IOS replaces the real device
				// ID.
				if (_Simulator)
				{
					if (!_IOS)
						return "Android-Simulator";
					else
						return "iOS-Simulator";
				}
				return DeviceID; 
			}
		}

		public static bool Simulator { get { return _Simulator; } set { _Simulator = value; } }

		/// <summary>
		/// Version, build and name each fall back to a fixed default when no ILocalize service is
		/// registered.
		/// </summary>
		public static string VersionNumber
		{
			get
			{
				ILocalize loc = DependencyService.Get<ILocalize>();
				if (loc != null)
					return loc.GetVersionNumber();
				return "1.0";
			}
		}

		public static string BuildNumber
		{
			get
			{
				ILocalize loc = DependencyService.Get<ILocalize>();
				if (loc != null)
					return loc.GetBuildNumber();
				return "0";
			}
		}

		public static string ApplicationName
		{
			get
			{
				ILocalize loc = DependencyService.Get<ILocalize>();
				if (loc != null)
					return loc.GetApplicationName();
				return "App";
			}
		}

		/// <summary>
		/// Both flags read the shared ModelSettings.IOS, and IsAndroid is simply its negation.
		/// </summary>
		public static bool IOS { get { return ModelSettings.IOS; } set { ModelSettings.IOS=value; } }
		public static bool IsAndroid { get { return !ModelSettings.IOS; } }

		public static bool IsPhone
		{
			get { return (Device.Idiom == TargetIdiom.Phone); }
		}

		public static bool IsHD
		{
			get {
				// The && binds before ||. The result is true on any simulator, or on a non-phone
				// whose longer screen side is under 1280. Example: a tablet at 800x1280 gives
				// 1280, so it is false.
				return _Simulator || !IsPhone && Math.Max(ModelSettings.DeviceWidth, ModelSettings.DeviceHeight) < 1280;
			}
		}


		public event EventHandler<EventArgs> AppTimer;
		public event EventHandler<EventArgs> AppMinuteTimer;
		public event EventHandler OnSleepEvent;
		public event EventHandler OnStartEvent;
		public event EventHandler OnResumeEvent;
		public event EventHandler OnInternetConnect;
		public event EventHandler OnInternetDisconnect;

		public event EventHandler OnLanguageChanged;

		public App()
		{
			_Application = this;

			// Init and connectivity setup both run before MainPage is assigned.
			Init();

			InitConnectivity();

			_NavigationPage = new NavigationPage(new RxInitPage());
			MainPage = _NavigationPage;

			// Both callbacks return true, which keeps the timers repeating for the app's lifetime.
			Device.StartTimer(TimeSpan.FromMilliseconds(1000), OnSecondTimer);
			Device.StartTimer(TimeSpan.FromMilliseconds(60000), OnMinuteTimer);
		}

		public void Init()
		{
			RxStats.Init(Constants.AnalyticsTrackingId);

			RxUtils.SetApptypeInfo(typeof(App).GetTypeInfo());

			ModelSettings.InitScreen();

			Preferences.InitValues(IsPhone);

            RxFonts.FontnameThick = "OpenSans-Bold";
            RxFonts.FontnameThin = "OpenSans";
            RxFonts.FontnameItalic = "OpenSans";
            RxFonts.FontnameTitle = "Nunito-Regular";
			RxFonts.InitValues();

			AppDataManager.Manager.Init();
		}

		private void InitConnectivity()
        {
			try
            {
			//Checking Connectivity
				var connectivity = CrossConnectivity.Current;

				if (connectivity != null)
                {
					var _isConnected = connectivity.IsConnected;
                }

				// Each connectivity change raises either OnInternetDisconnect or
				// OnInternetConnect, and only when that event has subscribers.
				CrossConnectivity.Current.ConnectivityChanged += (sender, args) =>
				{
					if (!args.IsConnected)
					{
						if (OnInternetDisconnect != null)
							OnInternetDisconnect(this, new EventArgs());
					}
					else
					{
						if (OnInternetConnect != null)
							OnInternetConnect(this, new EventArgs());
					}
				};
			}
			catch (Exception e)
            {
				// A failure while hooking connectivity is only logged to the console, and the app
				// then runs without the connect and disconnect events.
				System.Console.WriteLine(e.ToString());
            }
		}

		public bool CheckInternet()
        {
			// When offline, it shows the no-internet alert and returns false; otherwise it returns
			// true without any message.
			if (CrossConnectivity.Current.IsConnected == false)
			{
				DialogService.Alert("", Strings.Get("dashboard.error.nointernet"));
				return false;
			}
			return true;
		}

		protected override void OnStart()
		{
			// Handle when your app starts
			if (OnStartEvent != null)
				OnStartEvent(this, new EventArgs());

			AppIsSleeping = false;
		}

		protected override void OnSleep()
		{
			// Handle when your app sleeps
			if (OnSleepEvent != null)
				OnSleepEvent(this, new EventArgs());

			// The flag is set after the OnSleepEvent handlers run, so they still see the app as
			// awake.
			AppIsSleeping = true;
		}

		protected override void OnResume()
		{
			// Handle when your app resumes
			AppIsSleeping = false;
			if (OnResumeEvent != null)
				OnResumeEvent(this, new EventArgs());
		}

		private bool OnSecondTimer()
		{
			if (!AppIsSleeping)
			{
				if (AppTimer != null)
					AppTimer(this, new EventArgs());
			}

			return true;
		}

		private bool OnMinuteTimer()
		{
			if (!AppIsSleeping)
			{
				if (AppMinuteTimer != null)
					AppMinuteTimer(this, new EventArgs());
			}

			return true;
		}

		/// <summary>
		/// Callable outside the Language setter to raise OnLanguageChanged without changing the
		/// language.
		/// </summary>
		public void ForceUpdateLanguage()
        {
			if (OnLanguageChanged != null)
				OnLanguageChanged(this, new EventArgs());
		}
	}
}
