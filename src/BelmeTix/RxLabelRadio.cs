/*
 * Shows a label followed by two buttons that act as a two-way radio switch. Both buttons share one
 * Command and pass 0 or 1 as its parameter. Running the command applies the on colours to the
 * chosen button and the off colours to the other, then records the choice. The Selected setter
 * goes through the same command, so a tap and a programmatic change follow the same path. The four
 * switch colour properties are read only when the command runs, so changing them has no visible
 * effect until the next selection.
 */
using System;

using Xamarin.Forms;
using Object = System.Object;
using Regex = System.Text.RegularExpressions.Regex;

namespace BelmeTix
{
    //
    // A Label + Radio switch control.
    //
    public class RxLabelRadio : ContentView
    {
        /// <summary>
        /// Caption in the first grid column. Its text and styling are independent of the two
        /// buttons.
        /// </summary>
        private Label mLabel = null;
        private Button mSwitch0 = null;
        private Button mSwitch1 = null;
        /// <summary>
        /// Single command shared by both buttons and by the Selected setter. It is the only place
        /// that changes mSwitchSelected and the button colours.
        /// </summary>
        private Command mSwitchCommand = null;
        /// <summary>
        /// Index of the chosen button, normally 0 or 1. It holds whatever integer was last passed
        /// to the command.
        /// </summary>
        private int mSwitchSelected = 0;

        /// <summary>
        /// Setting runs the shared command, which recolours the buttons and stores the value. A
        /// value other than 0 lights the second button but is stored as given. For example,
        /// Selected = 5 shows the second button as on, Selected then reads 5, and SelectedValue
        /// reads "".
        /// </summary>
        public int Selected
        {
            get { return mSwitchSelected; }
            set { 
                if (mSwitchCommand != null) 
                    mSwitchCommand.Execute(value);
            }
        }

        /// <summary>
        /// Colours for the chosen and unchosen button. Setting them does not recolour the buttons
        /// at once; they are applied the next time a button is tapped or Selected is set.
        /// </summary>
        public Color SwitchOnBackgroundColor { get; set; }
        public Color SwitchOnTextColor { get; set; }
        public Color SwitchOffBackgroundColor { get; set; }
        public Color SwitchOffTextColor { get; set; }

        public Color LabelTextColor
        {
            get { if (mLabel == null) return Color.Black; return mLabel.TextColor; }
            set { if (mLabel != null) mLabel.TextColor = value; }
        }

        /// <summary>
        /// The getter reads from the first non-null control in the order label, first button,
        /// second button. The setter applies the value to all three, so they share one font.
        /// FontSize and FontAttributes below follow the same pattern.
        /// </summary>
        public string FontFamily
        {
            get { 
                if (mLabel != null) return mLabel.FontFamily;
                if (mSwitch0 != null) return mSwitch0.FontFamily;
                if (mSwitch1 != null) return mSwitch1.FontFamily;
                return ""; 
            }
            set { 
                if (mLabel != null) mLabel.FontFamily = value; 
                if (mSwitch0 != null) mSwitch0.FontFamily = value; 
                if (mSwitch1 != null) mSwitch1.FontFamily = value; 
            }
        }

        public double FontSize
        {
            get { 
                if (mLabel != null) return mLabel.FontSize;
                if (mSwitch0 != null) return mSwitch0.FontSize;
                if (mSwitch1 != null) return mSwitch1.FontSize;
                return 0; 
            }
            set { 
                if (mLabel != null) mLabel.FontSize = value; 
                if (mSwitch0 != null) mSwitch0.FontSize = value; 
                if (mSwitch1 != null) mSwitch1.FontSize = value; 
            }
        }

        public FontAttributes FontAttributes
        {
            get {
                if (mLabel != null) return mLabel.FontAttributes;
                if (mSwitch0 != null) return mSwitch0.FontAttributes;
                if (mSwitch1 != null) return mSwitch1.FontAttributes;
                return FontAttributes.None; 
            }
            set { 
                if (mLabel != null) mLabel.FontAttributes = value; 
                if (mSwitch0 != null) mSwitch0.FontAttributes = value; 
                if (mSwitch1 != null) mSwitch1.FontAttributes = value; 
            }
        }

        public string Text
        {
            get { if (mLabel == null) return "";  return mLabel.Text; }
            set { if (mLabel != null) mLabel.Text = value; }
        }

        /// <summary>
        /// Maps the selection to the text of the matching button: 0 gives Value1 and 1 gives
        /// Value2. Any other stored value gives "".
        /// </summary>
        public string SelectedValue
        {
            get {
                switch (mSwitchSelected)
                {
                    case 0:
                        return this.Value1;
                    case 1:
                        return this.Value2;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Text of the first button, which starts as "On". It is also the value reported by
        /// SelectedValue when 0 is selected.
        /// </summary>
        public string Value1
        {
            get { if (mSwitch0 == null) return "";  return mSwitch0.Text; }
            set { if (mSwitch0 != null) mSwitch0.Text = value; }
        }

        /// <summary>
        /// Text of the second button, which starts as "Off". It is also the value reported by
        /// SelectedValue when 1 is selected.
        /// </summary>
        public string Value2
        {
            get { if (mSwitch1 == null) return "";  return mSwitch1.Text; }
            set { if (mSwitch1 != null) mSwitch1.Text = value; }
        }

        public RxLabelRadio()
        {
            mLabel = new Label
            {
                Text = "Label",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.StartAndExpand,
            };

            // The lambda uses mSwitch0 and mSwitch1, which are assigned only after this point. The
            // command therefore must not run before both buttons are created. The parameter is
            // cast with (Int32), so it must be a boxed int.
            mSwitchCommand = new Command((o) =>
            {
                switch ((Int32)o)
                {
                    case 0:
                        mSwitch0.BackgroundColor = SwitchOnBackgroundColor;
                        mSwitch0.TextColor = SwitchOnTextColor;
                        mSwitch1.BackgroundColor = SwitchOffBackgroundColor;
                        mSwitch1.TextColor = SwitchOffTextColor;
                        break;
                    case 1:
                    default:
                        mSwitch0.BackgroundColor = SwitchOffBackgroundColor;
                        mSwitch0.TextColor = SwitchOffTextColor;
                        mSwitch1.BackgroundColor = SwitchOnBackgroundColor;
                        mSwitch1.TextColor = SwitchOnTextColor;
                        break;
                }
                mSwitchSelected = (Int32)o;
            });


            // The initial colours come from the colour properties, which still hold their default
            // values while the constructor runs.
            mSwitch0 = new Button
            {
                Text = "On",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                BackgroundColor = SwitchOnBackgroundColor,
                TextColor = SwitchOnTextColor,
                BorderWidth = 1,
                Command = mSwitchCommand,
                CommandParameter = 0,
            };

            mSwitch1 = new Button
            {
                Text = "Off",
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                BackgroundColor = SwitchOffBackgroundColor,
                TextColor = SwitchOffTextColor,
                BorderWidth = 1,
                Command = mSwitchCommand,
                CommandParameter = 1,
            };

            // One row and three star columns weighted 3:1:1, with no spacing. At 500 units wide
            // the label gets 300 and each button gets 100.
            Grid lGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = new Thickness(0, 0),
            };
            lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(100, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            lGrid.Children.Add(mLabel, 0, 0);
            lGrid.Children.Add(mSwitch0, 1, 0);
            lGrid.Children.Add(mSwitch1, 2, 0);
            this.Content = lGrid;

            // Runs after the grid is built so both buttons exist. It selects the first button and
            // sets mSwitchSelected to 0.
            mSwitchCommand.Execute(0);
        }

    }
}
