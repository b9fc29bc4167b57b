using System;
using System.Globalization;
using XLabs.Ioc;
using XLabs.Serialization.ServiceStack;
using Xamarin;
using Xamarin.Forms;
using XLabs.Platform.Device;

namespace BelmeTix
{
	public class ModelSettings
	{	

		/// <summary>
		/// Gets a value indicating whether is portrait.
		/// </summary>
		/// <value><c>true</c> if is portrait; otherwise, <c>false</c>.</value>
		public static bool IsPortrait = false;
		private static XLabs.Platform.Device.IDisplay mDisplay = null;
		private static int mWidth = -1, mHeight = -1;
		private static Vec2 mRatio = new Vec2(0, 0);
		/// <summary>
		/// Init Screen instance with delivered XLab.Device.IDisplay for better accessing the screen resolution.
		/// Should be called once in application start once.
		/// </summary>
		public static void InitScreen()
		{	 
			// On phones the ratios are rebuilt from DeviceWidth, DeviceHeight and DeviceDensity,
			// so SetScaleFactor must run first. With the defaults 1024x768 and density 1, both
			// ratios stay 1. Other idioms keep whatever SetScaleFactor set.
			if (Device.Idiom == TargetIdiom.Phone) {
				DeviceScreenDesignScreenRatioX = (DeviceWidth * DeviceDensity) / DesignScreenWidth;
				DeviceScreenDesignScreenRatioY = (DeviceHeight * DeviceDensity) / DesignScreenHeight;
				// IsPortrait follows the idiom, not the actual orientation, so ScaleUniform always
				// uses the X ratio on phones and the Y ratio elsewhere.
				IsPortrait = true;
			} else {
				IsPortrait= false;
			}
			// Screen is resolved separately from mDisplay and only when it has not been set.
			if (Screen == null) {
				var device = Resolver.Resolve<IDevice>();
				if (device != null) {
					Screen = device.Display;
				}
			}
		}


		/// <summary>
		/// The screen.
		/// </summary>
		public static IDisplay Screen;
		/// <summary>
		/// The locale culture to use app wide.
		/// </summary>
		public static CultureInfo Culture;

		/// <summary>
		/// Gets the screen width.
		/// </summary>
		/// <value>The screen width.</value>

		public static int ScreenWidth {
			get {
				// The first read of ScreenWidth or ScreenHeight fixes mWidth, mHeight and mRatio
				// using the orientation at that moment. Later rotations are not picked up. If the
				// display is null, -1 is returned and the next read tries again. For example, a
				// 1080x1920 display in portrait gives width 1080 and height 1920, with ratios
				// 1080/1024 ≈ 1.05 and 1920/768 = 2.5.
				if (mDisplay == null) {
					IDevice device = Resolver.Resolve<IDevice>();
					mDisplay = device.Display;
					if (mDisplay != null) {
						if (device.IsInPortrait())
						{
							mWidth = Math.Min (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Max (mDisplay.Width, mDisplay.Height);
						} else {
							mWidth = Math.Max (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Min (mDisplay.Width, mDisplay.Height);
						}

						mRatio = new Vec2 ((double)mWidth / (double)DesignScreenWidth, (double)mHeight / (double)DesignScreenHeight);
					}
				}
				return mWidth;
			}
		}
		/// <summary>
		/// Gets the screen height.
		/// </summary>
		/// <value>The screen height.</value>
		public static int ScreenHeight {
			get {
				if (mDisplay == null) {
					IDevice device = Resolver.Resolve<IDevice>();
					mDisplay = device.Display;
					if (mDisplay != null) {
						if (device.IsInPortrait())
						{
							mWidth = Math.Min (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Max (mDisplay.Width, mDisplay.Height);
						} else {
							mWidth = Math.Max (mDisplay.Width, mDisplay.Height);
							mHeight = Math.Min (mDisplay.Width, mDisplay.Height);
						}
						mRatio = new Vec2 ((double)mWidth / (double)DesignScreenWidth, (double)mHeight / (double)DesignScreenHeight);
					}
				}
				return mHeight;
			}
		}

		/// <summary>
		/// This is the design screen width configured.
		/// </summary>
		public static int DesignScreenWidth = 1024;

		/// <summary>
		/// This is the design screen height configured.
		/// </summary>
		public static int DesignScreenHeight= 768;

		/// <summary>
		/// Gets or sets the device width determined at runtime
		/// </summary>
		/// <value>The width of the device.</value>


		public static int DeviceWidth = 1024;

		/// <summary>
		/// Gets or sets the height of the device determined at runtime
		/// </summary>
		/// <value>The height of the device.</value>


		public static int DeviceHeight = 768;

		/// <summary>
		/// Gets or sets the ratio between device and design screen width.
		/// </summary>
		/// <value>The horizontal ratio.</value>

		public static double DeviceScreenDesignScreenRatioX=1;
		/// <summary>
		/// Gets or sets the ratio between device and design screen height.
		/// </summary>
		/// <value>The vertical ratio.</value>
		public static double DeviceScreenDesignScreenRatioY=1;
		/// <summary>
		/// Gets or sets the device density.
		/// </summary>
		/// <value>The device density.</value>
		public static double DeviceDensity = 1;
		/// <summary>
		/// Gets or sets the device identifier.
		/// </summary>
		/// <value>The device identifier.</value>
		public static string  DeviceId = "";


		/// <summary>
		/// Sets the info of teh device for scaling
		/// </summary>
		/// <param name="pDensity">P density.</param>
		/// <param name="pWidth">P width.</param>
		/// <param name="pHeight">P height.</param>
		public static void SetScaleFactor(double pDensity, int pWidth, int pHeight)
		{
			DeviceWidth = pWidth;
			DeviceHeight = pHeight;
			// Density times device size over design size. Density 2 with width 1024 gives a ratio
			// of 2, and height 600 gives 2*600/768 ≈ 1.56.
			DeviceScreenDesignScreenRatioX = (pDensity * pWidth / DesignScreenWidth);
			DeviceScreenDesignScreenRatioY = (pDensity * pHeight / DesignScreenHeight);
			DeviceDensity = pDensity;
		}
		/// <summary>
		/// Scales the width.
		/// </summary>
		/// <returns>new width</returns>
		/// <param name="pValue">P value.</param>
		public static double ScaleX(double pValue)
		{
			return DeviceScreenDesignScreenRatioX * pValue;
		}


		/// <summary>
		/// Scales the height.
		/// </summary>
		/// <returns>new height</returns>
		/// <param name="pValue">P value.</param>
		public static double ScaleY(double pValue)
		{
			return DeviceScreenDesignScreenRatioY * pValue;
		}

		/// <summary>
		/// Scales the width.
		/// </summary>
		/// <returns>new width</returns>
		/// <param name="pValue">P value.</param>
		public static int ScaleX(int pValue)
		{
			// The cast truncates toward zero: with a ratio of 1.33, 10 becomes 13.
			return (int)ScaleX((double)pValue);
		}

		/// <summary>
		/// Scales the height.
		/// </summary>
		/// <returns>new height</returns>
		/// <param name="pValue">P value.</param>
		public static int ScaleY(int pValue)
		{
			return (int)ScaleY((double)pValue);
		}


		/// <summary>
		/// Scales depending on orientation.
		/// </summary>
		/// <returns>orientation dependent new measure unit.</returns>
		/// <param name="pValue">P value.</param>
		public static double ScaleUniform(double pValue)
		{
			if (IsPortrait) {
				return ScaleX (pValue);
			} else {
				return ScaleY (pValue);
			}
		}

		/// <summary>
		/// Scales depending on orientation.
		/// </summary>
		/// <returns>orientation dependent new measure unit.</returns>
		/// <param name="pValue">P value.</param>
		public static int ScaleUniform(int pValue)
		{
			return (int)ScaleUniform ((double)pValue);
		}


		/// <summary>
		/// Converts a design x coord to a screen x coord.
		/// </summary>
		/// <returns>The design x to screen x.</returns>
		/// <param name="pValue">P value.</param>
		public static double ConvertDesignXToScreenX(double pValue) 
		{
			
			// mRatio.X is still 0 until a screen size has been read. If it stays at or below 0,
			// for example because there is no display, the value is returned unscaled. These
			// conversions use raw display pixels and ignore DeviceDensity, unlike ScaleX and
			// ScaleY.
			if (mRatio.X <=0) {
				mRatio.X = (double)ScreenWidth/(double)DesignScreenWidth;
			}
		
			if (mRatio.X > 0) {
				return mRatio.X * pValue;
			}
			return pValue;
		}


		/// <summary>
		/// Converts a design y coord to a screen y coord.
		/// </summary>
		/// <returns>The design y to screen y.</returns>
		/// <param name="pValue">P value.</param>
		public static double ConvertDesignYToScreenY(double pValue) 
		{
			
			// Same rule as the X conversion, using ScreenHeight and DesignScreenHeight.
			if (mRatio.Y <=0) {
				mRatio.Y = (double)ScreenHeight/(double)DesignScreenHeight;
			}

			
			if (mRatio.Y > 0) {
				return mRatio.Y * pValue;
			}
			return pValue;
		}




		/// <summary>
		/// Converts a design x coord to a screen x coord.
		/// </summary>
		/// <returns>The design x to screen x.</returns>
		/// <param name="pValue">P value.</param>
		public static int ConvertDesignXToScreenX(int pValue) 
		{
			return (int)ConvertDesignXToScreenX ((double)pValue);
		}


		/// <summary>
		/// Converts a design y coord to a screen y coord.
		/// </summary>
		/// <returns>The design y to screen y.</returns>
		/// <param name="pValue">P value.</param>
		public static int ConvertDesignYToScreenY(int pValue) 
		{
			return (int)ConvertDesignYToScreenY ((double)pValue);
		}

		/// <summary>
		/// Returns the size as given.
		/// </summary>
		/// <returns>The size.</returns>
		/// <param name="pWidth">P width.</param>
		/// <param name="pHeight">P height.</param>
		public static Size ScaleSize(double pWidth, double pHeight)
		{
			// No scaling is applied; the size is returned as given.
			return new Size (pWidth, pHeight);
		}

		/// <summary>
		/// The temporary password.
		/// </summary>
		public static string TempPassword = "temporaryPWD";
		/// <summary>
		/// Height of the software navigation bar.
		/// </summary>
		/// <value>The height of the soft navigation.</value>
		public static int SoftwareNavigationHeight = 0;
		/// <summary>
		/// Whether pressing back is enabled, default true.
		/// </summary>		
		public static bool OnBackPressedEnabled = true;

		/// <summary>
		/// Gets or sets the firmware version.
		/// </summary>
		/// <value>The firmware version.</value>
		public static string FirmwareVersion = "5.0";

		/// <summary>
		/// Gets os sets the hardware version number.
		/// </summary>
		/// <value>The hardware version.</value>
		public static string HardwareVersion = "";


		public static bool IOS = false;

	}

}
