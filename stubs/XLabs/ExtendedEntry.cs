// Stand-in for XLabs.Forms.Controls.ExtendedEntry (not served by any registry): an Entry whose
// Font is set as one value, as RxEntry does.
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	public class ExtendedEntry : Entry
	{
		public Font Font
		{
			get { return Font.OfSize(FontFamily, FontSize); }
			set
			{
				FontFamily = value.FontFamily;
				if (value.FontSize > 0)
					FontSize = value.FontSize;
			}
		}
	}
}
