/*
 * Combines a text label and an RxDatePicker into one view. The two controls are created once in
 * the constructor, and the Orientation setter arranges them into a new StackLayout. Most public
 * properties forward to the label or to the picker, and return a fixed fallback if that control is
 * missing. The two font-size setters also resize the picker to fit the text, measured through an
 * ITextMeter service when one is registered. The picker's DateSelected event is passed on to the
 * OnDateChanged delegate.
 */
using System;

using Xamarin.Forms;

namespace BelmeTix
{
    public class RxLabelDatePicker : ContentView
    {
        /// <summary>
        /// Created in the constructor and reused by every layout the Orientation setter builds, so
        /// the same label instance moves between stacks.
        /// </summary>
        private Xamarin.Forms.Label mLabel;
        private RxDatePicker mDatePicker;

        /// <summary>
        /// The enum values describe where the picker sits relative to the label. Each set builds a
        /// fresh StackLayout and replaces Content, so switching orientation rebuilds the whole
        /// view.
        /// </summary>
        public XLabs.Enums.ImageOrientation Orientation
        {
            get
            {
                return mOrientation;
            }
            set
            {
                // ImageOnBottom puts the picker under the label, ImageOnTop above it, ImageToLeft
                // to its left and ImageToRight to its right. Any other value leaves Content
                // unchanged.
                switch (value)
                {
                    case XLabs.Enums.ImageOrientation.ImageOnBottom:
                        {
                            // Every branch first makes both controls fill and expand, so any
                            // HorizontalOptions or VerticalOptions set earlier are overwritten on
                            // each orientation change.
                            if (mLabel != null)
                            {
                                mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                                mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            if (mDatePicker != null)
                            {
                                mDatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
                                mDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            // Vertical stack with the label added first, so the label is on top
                            // and the picker is below it.
                            var lStack = new StackLayout()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Vertical
                            };

                            lStack.Children.Add(mLabel);
                            // The picker goes into a new white, padded ContentView on each
                            // rebuild, and the padding comes from Preferences.
                            lStack.Children.Add(new ContentView() { Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mDatePicker });
                            Content = lStack;
                            break;
                        }
                    case XLabs.Enums.ImageOrientation.ImageToLeft:
                        {
                            if (mLabel != null)
                            {
                                mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                                mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            if (mDatePicker != null)
                            {
                                mDatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
                                mDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            // Horizontal stack with the picker wrapper added first, so the picker
                            // is on the left and the label follows on the right.
                            var lStack = new StackLayout()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Horizontal
                            };
                            lStack.Children.Add(new ContentView() { Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mDatePicker });
                            lStack.Children.Add(mLabel);

                            Content = lStack;
                            break;
                        }
                    case XLabs.Enums.ImageOrientation.ImageToRight:
                        {
                            if (mLabel != null)
                            {
                                mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                                mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            if (mDatePicker != null)
                            {
                                mDatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
                                mDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            // Horizontal stack with the label added first, so the label is on the
                            // left and the picker is on the right.
                            var lStack = new StackLayout()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Horizontal
                            };
                            lStack.Children.Add(mLabel);
                            lStack.Children.Add(new ContentView() { Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mDatePicker });

                            Content = lStack;
                            break;
                        }
                    case XLabs.Enums.ImageOrientation.ImageOnTop:
                        {
                            if (mLabel != null)
                            {
                                mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                                mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            if (mDatePicker != null)
                            {
                                mDatePicker.VerticalOptions = LayoutOptions.FillAndExpand;
                                mDatePicker.HorizontalOptions = LayoutOptions.FillAndExpand;
                            }

                            // Vertical stack with the picker wrapper added first, so the picker is
                            // above the label.
                            var lStack = new StackLayout()
                            {
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.FillAndExpand,
                                Orientation = StackOrientation.Vertical
                            };
                            lStack.Children.Add(new ContentView() { Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall), BackgroundColor = Color.White, Content = mDatePicker });
                            lStack.Children.Add(mLabel);

                            Content = lStack;
                            break;
                        }
                }
                // Stored after the switch, so a value that matched no case is still reported by
                // the getter even though the layout did not change.
                mOrientation = value;
            }
        }
        /// <summary>
        /// Returns -1 when the label is missing, which matches the default WidthRequest meaning "no
        /// request".
        /// </summary>
        public double TextWidthRequest
        {
            get
            {
                if (mLabel == null) return -1;
                return mLabel.WidthRequest;
            }
            set
            {
                if (mLabel != null) mLabel.WidthRequest = value;
            }
        }
        public double TextHeightRequest
        {
            get
            {
                if (mLabel == null) return -1;
                return mLabel.HeightRequest;
            }
            // Sets the same height on the label and on the picker so the two line up. A later
            // FontSize or PickerFontSize set overwrites the picker's height.
            set
            {
                if (mLabel != null) mLabel.HeightRequest = value;
                if (mDatePicker != null) mDatePicker.HeightRequest = value;
            }
        }
        /// <summary>
        /// Private helpers for the label's layout options. The Orientation setter overwrites both
        /// options with FillAndExpand.
        /// </summary>
        private LayoutOptions TextHorizontalOptions
        {
            get
            {
                if (mLabel == null) return LayoutOptions.Fill;
                return mLabel.HorizontalOptions;
            }
            set
            {
                if (mLabel != null) mLabel.HorizontalOptions = value;
            }
        }
        private LayoutOptions TextVerticalOptions
        {
            get
            {
                if (mLabel == null) return LayoutOptions.Fill;
                return mLabel.VerticalOptions;
            }
            set
            {
                if (mLabel != null) mLabel.VerticalOptions = value;
            }
        }
        public LineBreakMode LineBreakMode
        {
            get
            {
                if (mLabel == null) return LineBreakMode.NoWrap;
                return mLabel.LineBreakMode;
            }
            set
            {
                if (mLabel != null) mLabel.LineBreakMode = value;
            }
        }
        public string FontFamily
        {
            get
            {
                if (mLabel == null) return "";
                return mLabel.FontFamily;
            }
            set
            {
                if (mLabel != null) mLabel.FontFamily = value;
            }
        }
        public double FontSize
        {
            get
            {
                if (mLabel == null) return 0;
                return mLabel.FontSize;
            }
            // Changing the label font also resizes the picker so its row matches the new text
            // size.
            set
            {
                if (mLabel != null) mLabel.FontSize = value;
                if (mDatePicker != null)
                {
                    ITextMeter lTextMeter = DependencyService.Get<ITextMeter>();
                    // With an ITextMeter, the height is the measured height of a sample string at
                    // width 1024 in the label's font family, plus ScaleUniform(16). Without one,
                    // iOS uses size + 24 and other platforms use size × 1.75. For example, size 20
                    // gives 44 on iOS and 35 elsewhere.
                    mDatePicker.HeightRequest = lTextMeter != null ? lTextMeter.MeasureTextSize("qwerty", 1024, value, mLabel.FontFamily).Height + ModelSettings.ScaleUniform(16) : ModelSettings.IOS ? value + 24 : value * 1.75;
                }
            }
        }
        public FontAttributes FontAttributes
        {
            get
            {
                if (mLabel == null) return FontAttributes.None;
                return mLabel.FontAttributes;
            }
            set
            {
                if (mLabel != null) mLabel.FontAttributes = value;
            }
        }
        public string PickerFontFamily
        {
            get
            {
                if (mDatePicker == null) return "";
                return mDatePicker.FontFamily;
            }
            set
            {
                if (mDatePicker != null) mDatePicker.FontFamily = value;
            }
        }
        public double PickerFontSize
        {
            get
            {
                if (mDatePicker == null) return 0;
                return mDatePicker.FontSize;
            }
            // Same sizing rule as FontSize, but it uses the picker's own font family. Whichever
            // font-size setter runs last decides the picker's height.
            set
            {
                if (mDatePicker != null) mDatePicker.FontSize = value;
                if (mDatePicker != null)
                {
                    ITextMeter lTextMeter = DependencyService.Get<ITextMeter>();
                    mDatePicker.HeightRequest = lTextMeter != null ? lTextMeter.MeasureTextSize("qwerty", 1024, value, mDatePicker.FontFamily).Height + ModelSettings.ScaleUniform(16) : ModelSettings.IOS ? value + 24 : value * 1.75;
                }
            }
        }
        public string Text
        {
            get
            {
                if (mLabel == null) return "";
                return mLabel.Text;
            }
            set
            {
                if (mLabel != null) mLabel.Text = value;
            }
        }
        public Color TextColor
        {
            get
            {
                if (mLabel == null) return Color.Transparent;
                return mLabel.TextColor;
            }
            set
            {
                if (mLabel != null) mLabel.TextColor = value;
            }
        }
        public TextAlignment HorizontalTextAlignment
        {
            get
            {
                if (mLabel == null) return TextAlignment.Start;
                return mLabel.HorizontalTextAlignment;
            }
            set
            {
                if (mLabel != null) mLabel.HorizontalTextAlignment = value;
            }
        }
        public TextAlignment VerticalTextAlignment
        {
            get
            {
                if (mLabel == null) return TextAlignment.Start;
                return mLabel.VerticalTextAlignment;
            }
            set
            {
                if (mLabel != null) mLabel.VerticalTextAlignment = value;
            }
        }
        public double ValueWidthRequest
        {
            get
            {
                if (mDatePicker == null) return -1;
                return mDatePicker.WidthRequest;
            }
            set
            {
                if (mDatePicker != null) mDatePicker.WidthRequest = value;
            }
        }
        /// <summary>
        /// Sets only the picker's height, unlike TextHeightRequest, which sets both controls.
        /// </summary>
        public double ValueHeightRequest
        {
            get
            {
                if (mDatePicker == null) return -1;
                return mDatePicker.HeightRequest;
            }
            set
            {
                if (mDatePicker != null) mDatePicker.HeightRequest = value;
            }
        }

        /// <summary>
        /// Falls back to DateTime.MinValue when there is no picker. Setting Date may raise
        /// DateSelected, which calls OnDateChanged.
        /// </summary>
        public DateTime Value
        {
            get
            {
                if (mDatePicker == null) return DateTime.MinValue;
                return mDatePicker.Date;
            }
            set
            {
                if (mDatePicker != null) mDatePicker.Date = value;
            }
        }
        /// <summary>
        /// Gives callers the inner picker for settings that are not forwarded here.
        /// </summary>
        public RxDatePicker DatePicker
        {
            get
            {
                return mDatePicker;
            }
        }
        public bool IsPickerEnabled
        {
            get
            {
                if (mDatePicker == null) return false;
                return mDatePicker.IsEnabled;
            }
            set
            {
                if (mDatePicker != null) mDatePicker.IsEnabled = value;
            }
        }
        /// <summary>
        /// A public delegate field, so assigning it replaces any earlier handler. It is called with
        /// the picker's new date after each DateSelected.
        /// </summary>
        public RxDateChangedHandler OnDateChanged;

        /// <summary>
        /// Backing value for Orientation. It is only written by the setter, after the layout is
        /// built.
        /// </summary>
        private XLabs.Enums.ImageOrientation mOrientation;

        /// <summary>
        /// The controls must exist before Orientation is assigned, because the setter adds them to
        /// the new stack.
        /// </summary>
        public RxLabelDatePicker()
        {
            // Default label text and thin medium font. Callers normally overwrite these through
            // Text, FontFamily and FontSize.
            mLabel = new Xamarin.Forms.Label() { Text = "item", FontFamily = RxFonts.FontnameThin, FontSize = RxFonts.FontsizeM, VerticalTextAlignment = TextAlignment.Center };
            // The date is shown using the long date pattern of ModelSettings.Culture, not the
            // device culture.
            mDatePicker = new RxDatePicker()
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Fill,
                Format = ModelSettings.Culture.DateTimeFormat.LongDatePattern
            };
            // The handler is checked at event time, so OnDateChanged can be assigned or cleared
            // after construction.
            mDatePicker.DateSelected += (sender, EventArgs) =>
            {
                if (OnDateChanged != null) OnDateChanged(mDatePicker.Date);
            };
            // Builds the initial layout with the label above the picker. This runs last so that
            // both controls are already set up.
            Orientation = XLabs.Enums.ImageOrientation.ImageOnBottom;
        }
    }

}
