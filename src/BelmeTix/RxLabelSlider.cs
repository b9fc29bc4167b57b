/*
 * Pairs a text label with a slider in one reusable view, with an optional icon beside the slider,
 * and passes every slider value change to a command the caller supplies. The constructor builds a
 * default two-column grid and hooks the slider event. After that, setting Orientation replaces the
 * grid with stack layouts that arrange the same three controls. Most public properties pass
 * straight through to the label or slider and return a fixed fallback when the backing control is
 * null. The icon is not part of the default grid; it appears only after Orientation places it and
 * Source makes it visible.
 */
using Xamarin.Forms;

namespace BelmeTix
{
    /// <summary>
    /// Keeps the same three child controls for its whole lifetime; only the container around them
    /// changes when Orientation is set.
    /// </summary>
    public class RxLabelSlider : ContentView
    {
        /// <summary>
        /// Caption text; every text, font and alignment property reads and writes straight through
        /// to it.
        /// </summary>
        Label mLabel;
        /// <summary>
        /// Created hidden in the constructor; the Source setter is the only place that makes it
        /// visible.
        /// </summary>
        Image _Icon;
        /// <summary>
        /// The slider whose value, range and change event are exposed through Value, Minimum,
        /// Maximum and Command.
        /// </summary>
        Slider _Switch;
        /// <summary>
        /// Holds the last value assigned to Orientation; the getter returns it even when that value
        /// matched no layout case.
        /// </summary>
        XLabs.Enums.ImageOrientation mOrientation;

        /// <summary>
        /// The getter gives null when no icon exists, otherwise the icon's current source.
        /// </summary>
        public ImageSource Source
        {
            get
            {
                if (_Icon == null)
                    return null;

                return _Icon.Source;
            }
            set
            {
                // Assigning any value, null included, also makes the icon visible. The icon still
                // appears on screen only once Orientation has put it into a layout, because the
                // default grid omits it.
                if (_Icon != null)
                {
                    _Icon.Source = value;
                    _Icon.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Each assignment rebuilds Content from scratch with new stack layouts, reusing the same
        /// label, icon and slider instances.
        /// </summary>
        public XLabs.Enums.ImageOrientation Orientation
        {
            get
            {
                return mOrientation;
            }
            set
            {
                // Each case first forces the label and slider to FillAndExpand, overriding the
                // constructor's StartAndExpand and Center options, then builds its layout. A value
                // matched by no case leaves Content as it was.
                switch (value)
                {
                    // ImageOnBottom puts the label in a vertical stack above a row holding the
                    // icon and then the slider.
                    case (XLabs.Enums.ImageOrientation.ImageOnBottom):
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Switch != null)
                        {
                            _Switch.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Switch.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        // Only this case resets the icon's options, to Fill; the other cases keep
                        // the constructor's Center and CenterAndExpand.
                        if (_Icon != null)
                        {
                            _Icon.VerticalOptions = LayoutOptions.Fill;
                            _Icon.HorizontalOptions = LayoutOptions.Fill;
                        }

                        var svCenter = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Children = { mLabel }
                        };

                        // Added as the second child of the vertical stack, so this row sits below
                        // the label.
                        svCenter.Children.Add(new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children = { _Icon, _Switch }
                        });

                        // Replacing Content drops the constructor's grid, or the layout from an
                        // earlier Orientation assignment.
                        this.Content = svCenter;

                        break;
                    // ImageOnTop uses the same row of icon and slider but places it first in the
                    // vertical stack, so it sits above the label.
                    case (XLabs.Enums.ImageOrientation.ImageOnTop):
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Switch != null)
                        {
                            _Switch.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Switch.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        var svLeft = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Vertical,
                            Children = {
                       new StackLayout() {
                           HorizontalOptions = LayoutOptions.FillAndExpand,
                           VerticalOptions = LayoutOptions.FillAndExpand,
                           Orientation = StackOrientation.Horizontal,
                           Children = { _Icon , _Switch}},
                       mLabel,
                   }
                        };

                        this.Content = svLeft;

                        break;
                    // ImageToLeft uses a horizontal outer stack with the icon-and-slider row first
                    // and the label after it, so the label ends up on the right.
                    case (XLabs.Enums.ImageOrientation.ImageToLeft):
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Switch != null)
                        {
                            _Switch.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Switch.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        var svBelow = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                       new StackLayout() {
                           HorizontalOptions = LayoutOptions.FillAndExpand,
                           VerticalOptions = LayoutOptions.FillAndExpand,
                           Orientation = StackOrientation.Horizontal,
                           Children = { _Icon , _Switch}},
                       mLabel,
                   }
                        };

                        this.Content = svBelow;
                        break;
                    // ImageToRight mirrors the previous case: the label comes first and the
                    // icon-and-slider row follows it.
                    case (XLabs.Enums.ImageOrientation.ImageToRight):
                        if (mLabel != null)
                        {
                            mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
                            mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        if (_Switch != null)
                        {
                            _Switch.VerticalOptions = LayoutOptions.FillAndExpand;
                            _Switch.HorizontalOptions = LayoutOptions.FillAndExpand;
                        }

                        var svDefault = new StackLayout()
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Orientation = StackOrientation.Horizontal,
                            Children = {
                       mLabel,
                       new StackLayout() {
                           HorizontalOptions = LayoutOptions.FillAndExpand,
                           VerticalOptions = LayoutOptions.FillAndExpand,
                           Orientation = StackOrientation.Horizontal,
                           Children = { _Icon , _Switch}},
                   }
                        };

                        this.Content = svDefault;

                        break;
                }

                // Stored after the layout is rebuilt, including values that matched no case.
                mOrientation = value;
            }
        }

        /// <summary>
        /// Falls back to black when the label is missing.
        /// </summary>
        public Color TextColor
        {
            get
            {
                if (mLabel == null)
                    return Color.Black;

                return mLabel.TextColor;
            }
            set
            {
                if (mLabel != null)
                    mLabel.TextColor = value;
            }
        }

        /// <summary>
        /// The fallback of -1 matches the Xamarin.Forms default for WidthRequest, meaning no
        /// explicit size request.
        /// </summary>
        public double TextWidthRequest
        {
            get
            {
                if (mLabel == null)
                    return -1;

                return mLabel.WidthRequest;
            }
            set
            {
                if (mLabel != null)
                    mLabel.WidthRequest = value;
            }
        }

        /// <summary>
        /// Sets the height request.
        /// </summary>
        /// <value>The height request.</value>
        public double TextHeightRequest
        {
            get
            {
                if (mLabel == null)
                    return -1;

                return mLabel.HeightRequest;
            }
            set
            {
                if (mLabel != null)
                    mLabel.HeightRequest = value;
            }
        }

        public string FontFamily
        {
            get
            {
                if (mLabel == null)
                    return "";

                return mLabel.FontFamily;
            }
            set
            {
                if (mLabel != null)
                    mLabel.FontFamily = value;
            }
        }

        /// <summary>
        /// The fallback is 14, but the constructor starts the label at RxFonts.FontsizeM.
        /// </summary>
        public double FontSize
        {
            get
            {
                if (mLabel == null)
                    return 14;

                return mLabel.FontSize;
            }
            set
            {
                if (mLabel != null)
                    mLabel.FontSize = value;
            }
        }

        public FontAttributes FontAttributes
        {
            get
            {
                if (mLabel == null)
                    return FontAttributes.None;

                return mLabel.FontAttributes;
            }
            set
            {
                if (mLabel != null)
                    mLabel.FontAttributes = value;
            }
        }

        /// <summary>
        /// Reads "Label" until set, because the constructor assigns that text.
        /// </summary>
        public string Text
        {
            get
            {
                if (mLabel == null)
                    return "";

                return mLabel.Text;
            }
            set
            {
                if (mLabel != null)
                    mLabel.Text = value;
            }
        }

        /// <summary>
        /// Setting a different value raises the slider's ValueChanged event, which runs Command, so
        /// programmatic changes reach the command as well as user drags. Xamarin.Forms clamps the
        /// value into Minimum..Maximum, so with the default range of 0 to 1, a value of 5 becomes
        /// 1.
        /// </summary>
        public double Value
        {
            get
            {
                if (_Switch == null)
                    return 0;

                return _Switch.Value;
            }
            set
            {
                if (_Switch != null)
                    _Switch.Value = value;
            }
        }

        LayoutOptions TextHorizontalOptions
        {
            get
            {
                if (mLabel == null)
                    return LayoutOptions.Fill;

                return mLabel.HorizontalOptions;
            }
            set
            {
                if (mLabel != null)
                    mLabel.HorizontalOptions = value;
            }
        }

        LayoutOptions TextVerticalOptions
        {
            get
            {
                if (mLabel == null)
                    return LayoutOptions.Fill;

                return mLabel.VerticalOptions;
            }
            set
            {
                if (mLabel != null)
                    mLabel.VerticalOptions = value;
            }
        }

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

        public TextAlignment HorizontalTextAlignment
        {
            get
            {
                if (mLabel == null)
                    return TextAlignment.Start;

                return mLabel.HorizontalTextAlignment;
            }
            set
            {
                if (mLabel != null)
                    mLabel.HorizontalTextAlignment = value;
            }
        }

        public TextAlignment VerticalTextAlignment
        {
            get
            {
                if (mLabel == null)
                    return TextAlignment.Start;

                return mLabel.VerticalTextAlignment;
            }
            set
            {
                if (mLabel != null)
                    mLabel.VerticalTextAlignment = value;
            }
        }

        /// <summary>
        /// Returns 0 without a slider; otherwise it passes through, and Xamarin.Forms re-clamps
        /// Value when the range changes.
        /// </summary>
        public double Minimum
        {
            get
            {
                if (_Switch == null)
                    return 0;

                return _Switch.Minimum;
            }
            set
            {
                if (_Switch != null)
                    _Switch.Minimum = value;
            }
        }

        /// <summary>
        /// Also falls back to 0, so without a slider Minimum and Maximum report the same number.
        /// </summary>
        public double Maximum
        {
            get
            {
                if (_Switch == null)
                    return 0;

                return _Switch.Maximum;
            }
            set
            {
                if (_Switch != null)
                    _Switch.Maximum = value;
            }
        }

        /// <summary>
        /// Executed with the new slider value as its parameter on each ValueChanged event. If it is
        /// left null, changes go nowhere; CanExecute is not consulted.
        /// </summary>
        public Command Command { set; get; }

        /// <summary>
        /// Builds the three controls, wires the slider event and shows the label and slider in a
        /// grid. The icon is created but is not added until Orientation is set.
        /// </summary>
        public RxLabelSlider()
        {
            // StartAndExpand keeps the text at the start of its column until an Orientation case
            // switches it to FillAndExpand.
            mLabel = new Label()
            {
                Text = "Label",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            // Centred with CenterAndExpand until an Orientation case makes it FillAndExpand; in
            // the grid it occupies the right-hand column.
            _Switch = new Slider()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            // Subscribed once here; the handler lives as long as the slider, which this view owns.
            _Switch.ValueChanged += switcher_Toggled;

            // The icon is square, with ModelSettings.ScaleUniform(40) used for both its width and
            // its height.
            var imageSize = ModelSettings.ScaleUniform(40);

            // Starts hidden, so a stack layout from Orientation reserves no space for it until
            // Source is set.
            _Icon = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = imageSize,
                WidthRequest = imageSize,
                IsVisible = false
            };

            // One star row takes all the height whatever its weight of 100, and two 1-star columns
            // split the width equally. With ColumnSpacing 0, a view 300 units wide gives 150 to
            // the label and 150 to the slider.
            var grid = new Grid()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(0, 0),
                RowDefinitions = {
                               new RowDefinition(){ Height = new GridLength(100, GridUnitType.Star)},
                           },

                ColumnDefinitions =
                           {
                               new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) },
                           }

            };

            // The label goes in column 0 and the slider in column 1, both in the single row.
            grid.Children.Add(mLabel, 0, 0);
            grid.Children.Add(_Switch, 1, 0);

            this.Content = grid;
        }

        /// <summary>
        /// Bridges the slider event to Command, passing e.NewValue, a double, boxed as the command
        /// parameter.
        /// </summary>
        void switcher_Toggled(object sender, ValueChangedEventArgs e)
        {
            // The null check means a slider change before any Command is assigned is simply
            // ignored.
            if (Command != null)
                Command.Execute(e.NewValue);
        }
    }
}
