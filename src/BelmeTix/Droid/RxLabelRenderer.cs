/*
 * Registers the app's Android renderers for its Rx controls. Entry, date picker, picker and time
 * picker controls get a white background and near-black text, and the three pickers also take
 * RxFonts.FontsizeM as their text size in dip. The navigation page and button renderers add
 * nothing to the base behaviour. The label renderer loads the label's FontFamily as a .ttf file
 * from the app assets, both when the label is created and on every property change. It keeps
 * loaded typefaces in RxCustomRenderers.Typefaces.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using TextView = Android.Widget.TextView;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BelmeTix.RxEntry), typeof(BelmeTix.Droid.RxEntryRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxDatePicker), typeof(BelmeTix.Droid.RxDatePickerRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxPicker), typeof(BelmeTix.Droid.RxPickerRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxTimePicker), typeof(BelmeTix.Droid.RxTimePickerRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxNavigationPage), typeof(BelmeTix.Droid.RxNavigationPageRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxButton), typeof(BelmeTix.Droid.RxButtonRenderer))]
[assembly: ExportRenderer(typeof(BelmeTix.RxLabel), typeof(BelmeTix.Droid.RxLabelRenderer))]

namespace BelmeTix.Droid
{
    public class RxEntryRenderer : Xamarin.Forms.Platform.Android.EntryRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // Control may be null here, so styling waits until the base class has made the native
            // widget.
            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
            }
        }
    }

    public class RxDatePickerRenderer : Xamarin.Forms.Platform.Android.DatePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                // FontsizeM is 0 until RxFonts.InitValues has run, so that call has to happen
                // before any picker is rendered.
                Control.SetTextSize(Android.Util.ComplexUnitType.Dip, RxFonts.FontsizeM);
            }
        }
    }


    public class RxPickerRenderer : Xamarin.Forms.Platform.Android.PickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                Control.SetTextSize(Android.Util.ComplexUnitType.Dip, RxFonts.FontsizeM);

            }
        }
    }

    public class RxTimePickerRenderer : Xamarin.Forms.Platform.Android.TimePickerRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.TimePicker> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.White);
                Control.SetTextColor(Android.Graphics.Color.Rgb(20, 20, 20));
                Control.SetTextSize(Android.Util.ComplexUnitType.Dip, RxFonts.FontsizeM);
            }
        }
    }



    public class RxNavigationPageRenderer : Xamarin.Forms.Platform.Android.NavigationRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
        }
    }

	public class RxButtonRenderer : Xamarin.Forms.Platform.Android.ButtonRenderer
    {
    }

    public class RxLabelRenderer : Xamarin.Forms.Platform.Android.LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);
            Xamarin.Forms.Label lElement = Element as Xamarin.Forms.Label;
            if (lElement != null)
            {
                // A null or empty FontFamily leaves the control's current typeface in place.
                SetTypeface(lElement.FontFamily);

            }
        }

        private void SetTypeface(string lFamily)
        {
            TextView lControl = Control as TextView;
            if (lControl != null)
            {
                if (!string.IsNullOrEmpty(lFamily))
                {
                    // A family such as "OpenSans-Bold" becomes "OpenSans-Bold.ttf", which is both
                    // the asset file name and the cache key; a name already containing ".ttf" is
                    // used as is.
                    if (!lFamily.Contains(".ttf"))
                    {
                        lFamily += ".ttf";
                    }
                    // A failed load is stored as null, and this test treats null like a missing
                    // key, so the asset is tried again on the next call.
                    if (!RxCustomRenderers.Typefaces.ContainsKey(lFamily) || RxCustomRenderers.Typefaces[lFamily] == null)
                    {
                        try
                        {
                            RxCustomRenderers.Typefaces[lFamily] = Typeface.CreateFromAsset(Xamarin.Forms.Forms.Context.Assets, lFamily);
                        }
                        catch (Exception ex)
                        {
                            // The load error is only logged, and the label then keeps its current
                            // typeface.
                            System.Console.WriteLine("Exception creating font:" + ex.ToString());
                            RxCustomRenderers.Typefaces[lFamily] = null;
                        }
                    }

                    // The typeface is applied only when the cache holds a real one for this
                    // family.
                    if (RxCustomRenderers.Typefaces.ContainsKey(lFamily) && RxCustomRenderers.Typefaces[lFamily] != null)
                    {
                        lControl.Typeface = RxCustomRenderers.Typefaces[lFamily];
                    }
                }
            }
        }

        /// <summary>
        /// Runs for any property change, not just FontFamily, so a font set after creation is
        /// picked up; once the font is cached, each call is only a dictionary lookup.
        /// </summary>
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            Xamarin.Forms.Label lElement = Element as Xamarin.Forms.Label;

            if (lElement != null)
            {
                SetTypeface(lElement.FontFamily);
            }
        }
    }
}
