/*
 * Renders RxHtmlLabel text on Android as HTML. Whenever the renderer gets a new element, the text
 * is parsed in legacy mode and placed into the native text view as a spannable.
 */
using Android.Content;
using Android.Text;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics;

[assembly: ExportRenderer(typeof(BelmeTix.RxHtmlLabel), typeof(BelmeTix.Droid.RxHtmlLabelRenderer))]

namespace BelmeTix.Droid
{
	public class RxHtmlLabelRenderer : LabelRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);

			var label = (RxHtmlLabel)Element;

			// Element is null once the renderer has no label, and then nothing is set.
			if (label == null)
			{
				return;
			}

			Control.SetText(Html.FromHtml(label.Text.ToString(), FromHtmlOptions.ModeLegacy), TextView.BufferType.Spannable);
		}
	}
}
