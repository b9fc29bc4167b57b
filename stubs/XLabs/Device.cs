// Stand-in for XLabs.Platform and XLabs.Platform.Droid (not served by any registry): the device
// the app asks for its display, id, language and versions. AndroidDevice.CurrentDevice is the
// stand-in phone: a 1080x1920 display, a fixed id, the language of Java.Util.Locale.Default, Android
// 8.1.0.
using System;

namespace XLabs.Platform.Device
{
	public interface IDisplay
	{
		int Height { get; }
		int Width { get; }
	}

	public interface IDevice
	{
		string Id { get; }
		IDisplay Display { get; }
		string LanguageCode { get; }
		string FirmwareVersion { get; }
		string HardwareVersion { get; }
	}

	public static class DeviceExtensions
	{
		public static bool IsInPortrait(this IDevice device)
		{
			return device.Display.Height > device.Display.Width;
		}
	}

	public class Display : IDisplay
	{
		public int Height { get; set; }
		public int Width { get; set; }
	}

	public class AndroidDevice : IDevice
	{
		private static AndroidDevice _Current;

		public static IDevice CurrentDevice
		{
			get
			{
				if (_Current == null)
				{
					_Current = new AndroidDevice
					{
						Id = "a1b2c3d4-e5f6-4789-9abc-def012345678",
						Display = new Display { Width = 1080, Height = 1920 },
						LanguageCode = Java.Util.Locale.Default.Language,
						FirmwareVersion = "8.1.0",
						HardwareVersion = "standin-phone",
					};
				}
				return _Current;
			}
		}

		public string Id { get; private set; }
		public IDisplay Display { get; private set; }
		public string LanguageCode { get; private set; }
		public string FirmwareVersion { get; private set; }
		public string HardwareVersion { get; private set; }
	}
}
