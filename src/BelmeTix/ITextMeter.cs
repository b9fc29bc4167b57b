using Xamarin.Forms;

namespace BelmeTix
{
	/// <summary>
	/// Platform service measuring the size text takes at a width and font size.
	/// </summary>
	public interface ITextMeter
	{
		Size MeasureTextSize (string text, double width, double fontSize, string fontName = null);
	}
}
