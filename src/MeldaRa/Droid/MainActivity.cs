/*
 * Starts the Android host for the shared Forms app. OnCreate prepares the window and platform
 * services, initialises Forms, sets up the IoC container once, and then loads App. Orientation is
 * locked from the device idiom and preferences. Every lock re-measures the screen into
 * ModelSettings by calling SetIoc(false), so the scaling ratios follow the current rotation.
 * SetIoc(true) runs only while Resolver is unset; it locks orientation first, then measures, then
 * registers services and installs the resolver. OnConfigurationChanged repeats the
 * lock-and-measure step, and OnBackPressed forwards back presses to the current Forms page.
 */
using System;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;

using Xamarin;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content.Res;
using Microsoft.WindowsAzure.MobileServices;

using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Email;
using XLabs.Platform.Services.Media;
using XLabs.Serialization;
using XLabs.Serialization.ServiceStack;

using Acr.UserDialogs;

using BelmeTix;

using AndroidApp = Android.App.Application;

namespace MeldaRa.Droid
{
	[Activity(
	          Label = "MeldaRa"
	          ,Icon = "@drawable/icon"
	          ,MainLauncher = true
			  ,ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
			  ,Theme = "@android:style/Theme.Holo.Light"
	)]
	public class MainActivity : FormsApplicationActivity
	{
		/// <summary>
		/// Points to the most recently created activity; it is assigned in InitEnviroment on every
		/// OnCreate.
		/// </summary>
		public static MainActivity Instance;

		protected override void OnCreate(Bundle bundle)
		{
			// InitEnviroment runs before Forms.Init, so App.Simulator is already known when
			// InitLocal checks it, and the window flags are set before any content loads.
			base.OnCreate(bundle);

			/** Device Context */
			InitEnviroment();


			/** needs to be done first or settings will not work */
			Xamarin.Forms.Forms.Init (this, bundle);


			/** needs to be done after Xamarin Init */
			InitLocal();

			/** Install Ioc & DependencyServices */
			if (!Resolver.IsSet)
				SetIoc(true);

			// On phones the keep-screen-on flag is cleared here, after InitEnviroment may have set
			// it from _AndroidAlwaysOnFlag, so that preference only keeps its effect on tablets
			// and other idioms.
			if (Device.Idiom == TargetIdiom.Phone)
			{
				Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
			}

			/** Billing 		   */
			InstallBilling();

			/** application */
			LoadApplication(new App());
		}



		protected override void OnDestroy()
		{
			base.OnDestroy();

			UninstallBilling();
		}

		/*****************************************************************/

		/** setup key enviroment settings for this device */
		private void InitEnviroment()
		{
			/** dialogs */
			UserDialogs.Init(this);

			/** no ios */
			App.IOS = false;

			Instance = this;

			/** Azure      */
			CurrentPlatform.Init();

			/** AVD TEST   */
			App.BUILDStr = Android.OS.Build.Fingerprint;
			// A build fingerprint containing "vbox" or "generic" marks an emulator; when the
			// fingerprint is null, App.Simulator keeps whatever value it already had.
			if( App.BUILDStr != null )
				App.Simulator = (App.BUILDStr.Contains("vbox") || App.BUILDStr.Contains("generic"));

			/** STAY ALIVE, BUT CAN BE SWITCHED OFF IN APP SETTINGS FOR BATTERY SAVE */
			if( Preferences._AndroidAlwaysOnFlag )
				Window.SetFlags(WindowManagerFlags.KeepScreenOn, WindowManagerFlags.KeepScreenOn);
			
			/** Check for Fullscreen   */
			if( Preferences._AndroidFullScreen )
			{
				// The two flags are kept opposite: setting one always clears the other, so
				// switching the preference never leaves both set.
				Window.AddFlags(WindowManagerFlags.Fullscreen);
				Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
			}
			else
			{
				Window.AddFlags(WindowManagerFlags.ForceNotFullscreen);
				Window.ClearFlags(WindowManagerFlags.Fullscreen);
			}

			/** check fonts */
			CheckFonts();
		}

		private void InstallPushNotification()
		{
		}


		/** Localization */
		private void InitLocal()
		{
			// Localization is only resolved on a real device, which is why App.Simulator must
			// already be set by InitEnviroment.
			if( !App.Simulator )
			{
				DependencyService.Get<ILocalize>();
			}
		}

		/** Android Store in-app billing */
		private void InstallBilling()
		{
		}

		private void UninstallBilling()
		{
		}


		/*- Methods                                                     */

		private void CheckFonts()
		{
		}

		/** Orientation, Content and Dependency Services */

		/**
		 * Setup IOC framewokr. Automatically called during app loading.
		 */
		private void SetIoc( Boolean pAllowOrientation )
		{
			/** IoC Init */
			var container = new SimpleContainer();

			/** Setup */
			if( pAllowOrientation )
				HandleOrientation("SetIOC");
				
			IDevice lDevice = AndroidDevice.CurrentDevice;

			/** ModelSettings */
			if( lDevice != null )
			{

				// The inverse of the display density converts physical pixels to
				// density-independent units; at density 2.0 it is 0.5.
				Double lScaleValue = 1 / Resources.DisplayMetrics.Density;

				// Phones get a fixed 640x1136 design size and are treated as portrait, with width
				// taken as the shorter display side. Other idioms take width as the longer side
				// and keep whatever design size is already set.
				if( Device.Idiom == TargetIdiom.Phone )
				{
					ModelSettings.DesignScreenWidth = 640;
					ModelSettings.DesignScreenHeight = 1136;
					ModelSettings.DeviceWidth = Math.Min(lDevice.Display.Width, lDevice.Display.Height);
					ModelSettings.DeviceHeight = Math.Max(lDevice.Display.Width, lDevice.Display.Height);

					ModelSettings.IsPortrait = true;
				} else
				{
					ModelSettings.DeviceWidth = Math.Max(lDevice.Display.Width, lDevice.Display.Height);
					ModelSettings.DeviceHeight = Math.Min(lDevice.Display.Width, lDevice.Display.Height);
				}
				ModelSettings.DeviceId = lDevice.Id;

				Console.WriteLine("################ DEVICE IOC ##############");
				Console.WriteLine("################ DEVICE IOC ##############");
				Console.WriteLine("################ DEVICE IOC ##############");

				Console.WriteLine("lScaleValue :" + lScaleValue);
				Console.WriteLine("IsInPortrait:" + lDevice.IsInPortrait() + ":" + Device.Idiom );

				Console.WriteLine("AppSettings.DeviceWidth :" + ModelSettings.DeviceWidth + "x" + ModelSettings.DeviceHeight);
				Console.WriteLine("AppSettings.DesignScreenWidth :" + ModelSettings.DesignScreenWidth + "x" + ModelSettings.DesignScreenHeight);
				Console.WriteLine("AppSettings.DeviceScreenDesignScreenRatioX :" + ModelSettings.DeviceScreenDesignScreenRatioX + "x" +  ModelSettings.DeviceScreenDesignScreenRatioY);

				ModelSettings.DeviceDensity = lScaleValue;
				// Each ratio compares the dp size with the design size: a 1080x1920 phone at
				// density 2 gives 0.5*1080/640 = 0.84375 and 0.5*1920/1136 ≈ 0.845.
				ModelSettings.DeviceScreenDesignScreenRatioX = (lScaleValue * ModelSettings.DeviceWidth) / ModelSettings.DesignScreenWidth; 
				ModelSettings.DeviceScreenDesignScreenRatioY = (lScaleValue * ModelSettings.DeviceHeight) / ModelSettings.DesignScreenHeight;
				
				AppSettings.LanguageCode = lDevice.LanguageCode;
				ModelSettings.FirmwareVersion = lDevice.FirmwareVersion;
				ModelSettings.HardwareVersion = lDevice.HardwareVersion;
				
				ModelSettings.SoftwareNavigationHeight = 0;
			} 

			/** Dependency *Services    */
			if( pAllowOrientation )
				container.Register<IDevice>(t => AndroidDevice.CurrentDevice)
					.Register<IDisplay>(t => t.Resolve<IDevice>().Display)
					.Register<IJsonSerializer, JsonSerializer>()
					.Register<IEmailService, EmailService>()
					.Register<IMediaPicker, MediaPicker>()
					.Register<ITextToSpeechService, TextToSpeechService>()
					.Register<IDependencyContainer>(container)
					.Register<ISecureStorage>(t => new KeyVaultStorage(t.Resolve<IDevice>().Id.ToCharArray()));
			

			/** finalize Resolver */
			if( pAllowOrientation )
				Resolver.SetResolver(container.GetResolver());
		}

		/*** 
		 * When we get a configuration change, the activity might have been
		 * re-created. In that case, we cannot rely on OnCreate being called again. 
		 * To update IOC framework during re-creation.
		 */
		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			// The caller text only appears in the log line.
			HandleOrientation(this.GetType() + ".OnConfigurationChanged");
		}

		/**
		 * This method can be called by the display singleton to force extra orientation switch in case of language switching.
		 */
		public void HandleOrientation(String pCaller)
		{
			System.Console.WriteLine(GetType() + ".HandleOrientation():" + Device.Idiom + ":" + pCaller);
			// Phones default to portrait unless _AndroidForceLandscape is set; tablets and any
			// other idiom default to landscape unless _AndroidForcePortrait is set.
			switch (Device.Idiom)
			{
			case TargetIdiom.Phone:
				System.Console.WriteLine(GetType() + ".Device IDIOM:TargetIdiom.Phone");
				if (Preferences._AndroidForceLandscape)
					LockRotation(Orientation.Landscape);
				else
					LockRotation(Orientation.Portrait);
				break;

			case TargetIdiom.Tablet:
				System.Console.WriteLine(GetType() + ".Device IDIOM:TargetIdiom.Tablet");
				if (Preferences._AndroidForcePortrait)
					LockRotation(Orientation.Portrait);
				else
					LockRotation(Orientation.Landscape);
				break;

			default:
				System.Console.WriteLine(GetType() + ".Device IDIOM:TargetIdiom.Unsupported");
				if (Preferences._AndroidForcePortrait)
					LockRotation(Orientation.Portrait);
				else
					LockRotation(Orientation.Landscape);
				break;
			}
		}

		private void LockRotation(Orientation orientation)
		{
			switch (orientation)
			{
			case Orientation.Portrait:
				RequestedOrientation = ScreenOrientation.Portrait;
				break;
			case Orientation.Landscape:
				RequestedOrientation = ScreenOrientation.Landscape;
				break;
			}
			// Each lock re-measures the display into ModelSettings. Passing false skips both the
			// nested orientation call and container registration, so this neither recurses nor
			// replaces the resolver.
			SetIoc(false);
		}

		private int ConvertPixelsToDp(float pixelValue)
		{
			// Pixels are divided by density and truncated to an int: 301 px at density 2 gives
			// 150.
			var dp = (int)((pixelValue) / Resources.DisplayMetrics.Density);
			return dp;
		}


		/// <summary>
		/// The press is only acted on when the current Forms page shows a back button. Otherwise,
		/// or when App or its navigation is missing, it is consumed without effect.
		/// </summary>
		public override void OnBackPressed()
		{
			/**
			 * Send back on current page
			 */
			if( App.Instance != null && App.Instance.Navigation != null && NavigationPage.GetHasBackButton( App.Instance.Navigation.CurrentPage ) )
			{
				ContentPage cp = App.Instance.Navigation.CurrentPage as ContentPage;
				
				// A ContentPage gets SendBackButtonPressed so its own handling runs; any other
				// page type falls back to the activity's default back handling.
				if (cp != null)
					cp.SendBackButtonPressed();
				else
					base.OnBackPressed();
			}
		}
	}
}
