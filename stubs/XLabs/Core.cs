// Stand-in for XLabs.Core (not served by any registry): EventArgs<T> and the ImageOrientation enum,
// with the values MeldaRa uses (OurIcons names ImageOnLeft, the same side as ImageToLeft).
using System;

namespace XLabs
{
	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}
}

namespace XLabs.Enums
{
	public enum ImageOrientation
	{
		ImageToLeft = 0,
		ImageOnTop = 1,
		ImageToRight = 2,
		ImageOnBottom = 3,
		ImageCentered = 4,
		ImageOnLeft = ImageToLeft,
	}
}
