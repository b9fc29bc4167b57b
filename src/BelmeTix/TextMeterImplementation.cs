/*
 * Measures text on Android by laying it out in a new TextView. The width is capped at the given
 * width so long text wraps, the height is left open, and the font size is taken in pixels. A null
 * font name uses the default typeface; other names are created once by family name and kept in a
 * static dictionary.
 */
using System.Collections.Generic;
using Android.Widget;
using Android.Views;
using TextView = Android.Widget.TextView;
using Typeface = Android.Graphics.Typeface;
using TypefaceStyle = Android.Graphics.TypefaceStyle;
using Size = Xamarin.Forms.Size;

[assembly: Xamarin.Forms.Dependency(typeof(BelmeTix.TextMeterImplementation))]



namespace BelmeTix
{
    public class TextMeterImplementation : ITextMeter
    {
        Size ITextMeter.MeasureTextSize(string text, double width, double fontSize, string fontName) => MeasureTextSize(text, width, fontSize, fontName);

        static Dictionary<string, Typeface> textTypefaces = new Dictionary<string, Typeface>();

        public static Size MeasureTextSize(string text, double width, double fontSize, string fontName = null)
        {

            var textView = new TextView(Android.App.Application.Context);
            // Each font name is loaded once and then taken from the cache.
            textView.Typeface = GetTypeface(fontName);
            textView.SetText(text, TextView.BufferType.Normal);
            // Px means fontSize is raw pixels, unlike the dip sizes the picker renderers use.
            textView.SetTextSize(Android.Util.ComplexUnitType.Px, (float)fontSize);
            var wMeasureSpec = View.MeasureSpec.MakeMeasureSpec((int)width, MeasureSpecMode.AtMost);
            var hMeasureSpec = View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            textView.Measure(wMeasureSpec, hMeasureSpec);

            return new Size(textView.MeasuredWidth, textView.MeasuredHeight);

        }

        static Typeface GetTypeface(string fontName) => fontName == null ? Typeface.Default : textTypefaces.TryGetValue(fontName, out Typeface lTypeface) ? lTypeface : (textTypefaces[fontName] = Typeface.Create(fontName, TypefaceStyle.Normal));

    }
}
