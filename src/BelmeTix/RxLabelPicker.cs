/*
 * Builds a composite view that pairs a Label with an RxPicker and lays them out according to
 * Orientation, with the picker treated as the "image". Most public properties pass straight
 * through to one of the two children and return a fixed fallback when that child is null. The
 * constructor creates both children and wires the picker's Unfocused and SelectedIndexChanged
 * events to the public delegate fields. It then assigns Orientation, which fills Content for the
 * first time. The two font-size setters also resize the picker's height, either by measuring
 * sample text through the ITextMeter dependency service or with a fixed formula.
 */
using System;
using System.Linq;

using Xamarin.Forms;
using Java.Lang;
using Object = System.Object;
using Math = System.Math;
using Regex = System.Text.RegularExpressions.Regex;
using CultureInfo = System.Globalization.CultureInfo;

namespace BelmeTix
{
    public class RxLabelPicker : ContentView
    {
        /// <summary>
        /// Text shown next to the picker. It is created in the constructor and is never replaced
        /// afterwards.
        /// </summary>
        private Label mLabel = null;
        /// <summary>
        /// The inner picker. Its Items list is what Clear, Add and Value work on.
        /// </summary>
        private RxPicker mPicker = null;
        /// <summary>
        /// Backing value for Orientation. It is stored even when the value matches none of the four
        /// layout cases.
        /// </summary>
        private XLabs.Enums.ImageOrientation mOrientation;

        /// <summary>
        /// Each set builds a new StackLayout and replaces Content with it. The picker is always
        /// wrapped in a white ContentView with horizontal padding Preferences._Padding and vertical
        /// padding Preferences._PaddingSmall. The switch has no default case, so any other enum
        /// value leaves the current Content as it is.
        /// </summary>
        public XLabs.Enums.ImageOrientation Orientation
        {
            get { return mOrientation; }

            set
            {
                switch (value)
                {
                    // Vertical stack with the label first, so the picker sits below it.
                    case XLabs.Enums.ImageOrientation.ImageOnBottom:

                        // Both children are set to FillAndExpand before they are placed, which
                        // overrides any layout options given to them earlier.
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        if (mPicker != null)
                        {
                            mPicker.VerticalOptions = LayoutOptions.FillAndExpand;
                            mPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        Content = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Children =
                        {
                            mLabel,
                            new ContentView() { Padding=new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor=Color.White, Content=mPicker },
                        }
                        };
                        break;

                    // Vertical stack with the picker first, above the label.
                    case XLabs.Enums.ImageOrientation.ImageOnTop:

                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        if (mPicker != null)
                        {
                            mPicker.VerticalOptions = LayoutOptions.FillAndExpand;
                            mPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        Content = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Children =
                        {
                            new ContentView() { Padding=new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor=Color.White, Content=mPicker },
                            mLabel,
                        }
                        };
                        break;

                    // Horizontal stack with the picker on the left and the label on the right.
                    case XLabs.Enums.ImageOrientation.ImageToLeft:

                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        if (mPicker != null)
                        {
                            mPicker.VerticalOptions = LayoutOptions.FillAndExpand;
                            mPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        Content = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children =
                        {
                            new ContentView() { Padding=new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor=Color.White, Content=mPicker },
                            mLabel,
                        }
                        };
                        break;

                    // Horizontal stack with the label on the left and the picker on the right.
                    case XLabs.Enums.ImageOrientation.ImageToRight:

                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        if (mPicker != null)
                        {
                            mPicker.VerticalOptions = LayoutOptions.FillAndExpand;
                            mPicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }
                        Content = new StackLayout
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children =
                        {
                            mLabel,
                            new ContentView() { Padding=new Thickness(Preferences._Padding,Preferences._PaddingSmall), BackgroundColor=Color.White, Content=mPicker },
                        }
                        };
                        break;
                }
                mOrientation = value;
            }
        }

        /// <summary>
        /// Width request of the label only. A null label reads as -1, the same value Xamarin.Forms
        /// uses for "no request".
        /// </summary>
        public double TextWidthRequest
        {
            get { if (mLabel == null) return -1; return mLabel.WidthRequest;  }
            set { if (mLabel != null)  mLabel.WidthRequest = value; }
        }

        /// <summary>
        /// The getter reads only the label's height, but the setter applies the same value to the
        /// label and the picker so both rows share one height.
        /// </summary>
        public double TextHeightRequest
        {
            get { if (mLabel == null) return -1; return mLabel.HeightRequest; }
            set { if (mLabel != null) mLabel.HeightRequest = value;
                  if (mPicker != null) mPicker.HeightRequest = value;
            }
        }

        /// <summary>
        /// Private pass-through to the label's horizontal layout options. It reads as Fill when
        /// there is no label.
        /// </summary>
        private LayoutOptions TextHorizontalOptions
        {
            get { if (mLabel == null) return LayoutOptions.Fill; return mLabel.HorizontalOptions; }
            set { if (mLabel != null) mLabel.HorizontalOptions = value; }
        }

        private LayoutOptions TextVerticalOptions
        {
            get { if (mLabel == null) return LayoutOptions.Fill; return mLabel.VerticalOptions; }
            set { if (mLabel != null) mLabel.VerticalOptions = value; }
        }

        /// <summary>
        /// Line breaking of the label text. It reads as NoWrap when there is no label.
        /// </summary>
        public LineBreakMode LineBreakMode
        {
            get
            {
                if (mLabel == null)
                    return LineBreakMode.NoWrap; 
                return mLabel.LineBreakMode; 
            }
            set
            {
                if (mLabel != null) 
                    mLabel.LineBreakMode = value; 
            }
        }

        //
        //
        // Text
        //
        //

        public string FontFamily
        {
            get { if (mLabel == null) return ""; return mLabel.FontFamily; }
            set { if (mLabel != null) mLabel.FontFamily = value; }
        }

        /// <summary>
        /// Sets the label's font size and then resizes the picker's height to match. The picker's
        /// own font size is left unchanged.
        /// </summary>
        public double FontSize
        {
            get { if (mLabel == null) return 0; return mLabel.FontSize; }
            set { if (mLabel != null)
                {
                    mLabel.FontSize = value;
                }
                if (mPicker != null)
                {
                    // When an ITextMeter is registered, the height is the measured height of the
                    // sample text "qwerty" at the new size in the label's font, with a 1024 wide
                    // limit, plus ScaleUniform(16). Without one, a size of 16 gives a height of 40
                    // on iOS (16 + 24) and 28.0 elsewhere (16 × 1.75).
                    ITextMeter TextMeter = DependencyService.Get<ITextMeter>();
                    if (TextMeter != null)
                        mPicker.HeightRequest = TextMeter.MeasureTextSize("qwerty", 1024, value, mLabel.FontFamily).Height + ModelSettings.ScaleUniform(16);
                    else
                        mPicker.HeightRequest = ModelSettings.IOS ? value + 24 : value * 1.75;
                }
            }
        }

        public FontAttributes FontAttributes
        {
            get { if (mLabel == null) return FontAttributes.None; return mLabel.FontAttributes; }
            set { if (mLabel != null) mLabel.FontAttributes = value; }
        }

        //
        //
        // Picker
        //
        //

        public string PickerFontFamily
        {
            get { if (mPicker == null) return ""; return mPicker.FontFamily; }
            set { if (mPicker != null) mPicker.FontFamily = value; }
        }

        /// <summary>
        /// Sets the picker's own font size and recomputes its height the same way the FontSize
        /// setter does. The difference is that the text is measured in the picker's font family
        /// rather than the label's.
        /// </summary>
        public double PickerFontSize
        {
            get { if (mPicker == null) return 0; return mPicker.FontSize; }
            set { if (mPicker != null) mPicker.FontSize = value;
                if (mPicker != null)
                {
                    ITextMeter TextMeter = DependencyService.Get<ITextMeter>();
                    if (TextMeter != null)
                        mPicker.HeightRequest = TextMeter.MeasureTextSize("qwerty", 1024, value, mPicker.FontFamily).Height + ModelSettings.ScaleUniform(16);
                    else
                        mPicker.HeightRequest =  ModelSettings.IOS ? value + 24 : value * 1.75;
                }
            }
        }

        public string Text
        {
            get { if (mLabel == null) return ""; return mLabel.Text; }
            set { if (mLabel != null) mLabel.Text = value; }
        }
        public Color TextColor
        {
            get { if (mLabel == null) return Color.Transparent; return mLabel.TextColor; }
            set { if (mLabel != null) mLabel.TextColor = value; }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get { if (mLabel == null) return TextAlignment.Start; return mLabel.HorizontalTextAlignment; }
            set { if (mLabel != null) mLabel.HorizontalTextAlignment = value; }
        }
        public TextAlignment VerticalTextAlignment
        {
            get { if (mLabel == null) return TextAlignment.Start; return mLabel.VerticalTextAlignment; }
            set { if (mLabel != null) mLabel.VerticalTextAlignment = value; }
        }

        /// <summary>
        /// Width and height requests of the picker alone. Both read as -1 when there is no picker.
        /// </summary>
        public double ValueWidthRequest
        {
            get { if (mPicker == null) return -1; return mPicker.WidthRequest; }
            set { if (mPicker != null) mPicker.WidthRequest = value; }
        }

        public double ValueHeightRequest
        {
            get { if (mPicker == null) return -1; return mPicker.HeightRequest; }
            set { if (mPicker != null) mPicker.HeightRequest = value; }
        }

        /// <summary>
        /// Text of the selected item, or "" when there is no picker, no Items list or no selection.
        /// The index is also checked against the item count. For example, with Items {"A","B"}, an
        /// index of 1 gives "B", while -1 or 2 gives "".
        /// </summary>
        public string Value { get { if (mPicker == null || mPicker.Items == null || mPicker.SelectedIndex < 0 || mPicker.SelectedIndex >= mPicker.Items.Count) return ""; return mPicker.Items[mPicker.SelectedIndex]; } }

        /// <summary>
        /// Exposes the inner picker so callers can reach members this wrapper does not forward.
        /// </summary>
        public RxPicker Picker { get { return mPicker; } }

        /// <summary>
        /// Callbacks raised from the picker's events. A null field means nobody is notified.
        /// OnLabelChanged receives Value and the other two receive SelectedIndex.
        /// </summary>
        public RxTextChangedHandler OnLabelChanged;
        public RxIntChangedHandler OnIndexChanged;
        public RxIntChangedHandler OnUnfocussed;

        /// <summary>
        /// The label starts with the text "item". The picker's Fill vertical option is later
        /// replaced by FillAndExpand when Orientation is set.
        /// </summary>
        public RxLabelPicker()
        {
            mLabel = new Label
            {
                Text = "item",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                VerticalTextAlignment = TextAlignment.Center,
            };

            mPicker = new RxPicker
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Fill,
            };
            // Reports the index that is selected at the moment focus leaves the picker. This may
            // be -1 if nothing was chosen.
            mPicker.Unfocused += (object sender, FocusEventArgs e) =>
            {
                if (OnUnfocussed != null)
                    OnUnfocussed(mPicker.SelectedIndex);
            };
            // On each selection change, OnLabelChanged runs before OnIndexChanged. A handler for
            // the text therefore sees the new Value before the index handler runs.
            mPicker.SelectedIndexChanged += (object sender, EventArgs EventArgs) =>
            {
                if (OnLabelChanged != null)
                    OnLabelChanged(Value);

                if (OnIndexChanged != null)
                    OnIndexChanged(mPicker.SelectedIndex);
            };

            // Must come after both children exist, because the Orientation setter places mLabel
            // and mPicker into the new Content. It sets the default layout: label above, picker
            // below.
            this.Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom;
        }

        /// <summary>
        /// Removes every item from the picker. It does nothing when there is no picker or no Items
        /// list.
        /// </summary>
        public void Clear()
        {
            if (mPicker != null && mPicker.Items != null)
                mPicker.Items.Clear();
        }

        /// <summary>
        /// Appends one item to the picker. Null or empty strings are skipped, so Add("") has no
        /// effect. Duplicate strings are added again as separate items.
        /// </summary>
        public void Add(string pItem)
        {
            if (!string.IsNullOrEmpty(pItem) && mPicker != null && mPicker.Items != null)
                mPicker.Items.Add(pItem);
        }
    }
}
