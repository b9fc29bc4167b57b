/*
 * Shows a title label with a Picker below it, both placed at fixed positions in an AbsoluteLayout
 * sized to the given width and height. Entries are added as display strings. Each string can be
 * linked to an object, which GetSelectedValue looks up from the picker's selected index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Xamarin.Forms;


namespace BelmeTix
{
    public class RxSimpleLabelPicker : ContentView
    {
		public RxLabel               _Label;
		public Picker                _Picker;
		
		/// <summary>
		/// Field initializers run before the constructor body, so these paddings are ready when the
		/// constructor calls Create.
		/// </summary>
		private double                lPaddingX = ModelSettings.ScaleX(5);
		private double                lPaddingY = ModelSettings.ScaleY(5);

		/// <summary>
		/// Adding the same key twice lists it twice in the picker, but the dictionary keeps only
		/// the last value for that key.
		/// </summary>
		public void                 Add(string pKeyStr, object pValue)
		{
		    _Picker.Items.Add(pKeyStr);

		    _PickValues[pKeyStr] = pValue;
		}

		private Dictionary<string, object>   _PickValues   = new Dictionary<string, object>();

		public string               GetSelectedKey()
		{   
		    // Returns "" when nothing is selected (index -1) or the index is outside Items.
		    if (_Picker.SelectedIndex < 0 || _Picker.SelectedIndex > _Picker.Items.Count - 1) return "";

		    return _Picker.Items[_Picker.SelectedIndex];
		}
		public object               GetSelectedValue()
		{   
		    string lKeyStr = GetSelectedKey();
		    // An empty key counts as no selection. A key added through Add(string), with no value,
		    // also gives null.
		    if (lKeyStr == "") return null;
		    if (_PickValues.ContainsKey(lKeyStr)) return _PickValues[lKeyStr];
		    return null;
		}
		/// <summary>
		/// Adds a display string only, so GetSelectedValue returns null for this entry.
		/// </summary>
		public void                 Add(string pKeyStr)
		{
		    _Picker.Items.Add(pKeyStr);
		}
		public void                 SetSelectedIndex(int pIndex)
		{
		    // An out-of-range index is logged to the console and ignored, so the current selection
		    // stays.
		    if (pIndex < 0 || pIndex >= _Picker.Items.Count)
		    {
		        System.Console.WriteLine("RxLabelPicker.SetSelectedIndex(" + pIndex + "): out of bounds :" + _Picker.Items.Count);
		        return;
		    }

		    _Picker.SelectedIndex = pIndex;
        }
        
		public RxSimpleLabelPicker(string pTitleStr, string pPickerStr, double pWidth, double pHeight)
		{
		    Create(pTitleStr, pPickerStr, pWidth, pHeight);
		}
       public void                 Create(string pTitleStr, string pPickerStr, double pWidth, double pHeight)
		{
		    // With paddings of 5 and a 200×100 control, the content area is 190×90.
		    double lTextWidth   = pWidth  - (lPaddingX * 2);
		    double lTextHeight  = pHeight - (lPaddingY * 2);

		    double lX           = lPaddingX;
		    double lY           = lPaddingY,
		           lTextY       = lY;

		    double lFontSize    = RxFonts.FontsizeL;
		    double lHeight      = RxFonts.FontsizeL;

		    _Label                         = new RxLabel();
		    _Label.WidthRequest            = lTextWidth;
		    _Label.HeightRequest           = lHeight;
		    _Label.FontSize                = RxFonts.FontsizeL;
		    _Label.FontFamily              = RxFonts.FontnameThin;
		    _Label.Text                    = pTitleStr;
		    _Label.HorizontalTextAlignment = TextAlignment.Start;
		    _Label.VerticalTextAlignment   = TextAlignment.Center;
		    _Label.BackgroundColor         = Color.Transparent;

		    AbsoluteLayout.SetLayoutFlags (_Label, AbsoluteLayoutFlags.None);
		    AbsoluteLayout.SetLayoutBounds(_Label, new Rectangle(lX, lY, lTextWidth, lHeight));

		    // The picker starts one padding below the label. With padding 5 and a label height of
		    // 20, lTextY = 5 + 20 + 5 = 30.
		    lTextY += lHeight + lPaddingY;

		    // The picker gets the rest of the inner height. In the example above, 90 − 30 = 60.
		    double lPickerHeight = lTextHeight - lTextY;
		    _Picker = new Picker()
		    {
		        Title         = pPickerStr,
		        WidthRequest  = lTextWidth,
		        HeightRequest = lPickerHeight
		    };
		    AbsoluteLayout.SetLayoutFlags (_Picker, AbsoluteLayoutFlags.None);
		    AbsoluteLayout.SetLayoutBounds(_Picker, new Rectangle(lX, lTextY, lTextWidth, lPickerHeight));

            lTextY += lPickerHeight + lPaddingY;

		    // The container is fixed at the requested size, and both children use absolute,
		    // unscaled bounds inside it.
		    var lStack       = new AbsoluteLayout(){WidthRequest = pWidth, HeightRequest = pHeight};

		    lStack.Children.Add(_Label);

		    lStack.Children.Add(_Picker);

		    this.Content = lStack;
		}
	}
}
