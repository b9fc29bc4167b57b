/*
 * Static shortcut that hands text measurement straight to TextMeterImplementation on Android.
 */
using Xamarin.Forms;

namespace BelmeTix
{
    public static class RxTextMeter
    {
        public static Size MeasureTextSize (string text, double width, double fontSize, string fontName = null)
        {
            return TextMeterImplementation.MeasureTextSize(text, width, fontSize, fontName);  
        }
    }
}
