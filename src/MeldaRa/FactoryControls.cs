/*
 * Static factory for the app's standard labels, buttons, entry fields and page grids. Fonts,
 * colours and sizes come from RxFonts, RxColors and BelmeTix.Preferences. Many values change when
 * App.IsPhone is true. The grid builders share one layout rule: an absolute-height header row is
 * on top and a star row under it takes the rest. Callers then put the header in cell (0,0) and the
 * content in (0,1). Formatted labels are built first with Text set, then given to
 * Strings.ConvertToFormatText together with a bold colour.
 */
using System;
using BelmeTix;
using BelmeTix.Controls;

using Xamarin.Forms;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Ioc;

using System.Net.Http;

namespace MeldaRa
{
    public class FactoryControls
    {
        /// <summary>
        /// Each call returns a new header. MainPage and PopupWebPage place it in row 0 of a screen
        /// grid.
        /// </summary>
        static public MeldaRaHeader CreateHeader()
        {
            return new MeldaRaHeader();
        }

        static public MeldaRaPopupHeader CreatePopupHeader()
        {
            return new MeldaRaPopupHeader();
        }

        /// <summary>
        /// The label is centred in both directions and fills its cell. On phones the font is 80% of
        /// FontsizeXL, so an XL of 30 gives 24.
        /// </summary>
        static public RxLabel CreateTitle(string pTitle)
        {
            return new RxLabel
            {
                IsEnabled = false,
                Text = pTitle,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = App.IsPhone ? RxFonts.FontsizeXL * 0.8 : RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
        }

        /// <summary>
        /// The bold colour is the text colour with its luminosity lowered by 0.05, so a luminosity
        /// of 0.5 becomes 0.45.
        /// </summary>
        static public RxLabel CreateFormattedText(string pText, string pFontFamily, double pFontSize, Color pTextColor)
        {
            return CreateFormattedText(pText, pFontFamily, pFontSize, pTextColor, pTextColor.AddLuminosity(-0.05));
        }

        static public RxLabel CreateFormattedText(string pText, string pFontFamily, double pFontSize, Color pTextColor, Color pBoldColor)
        {
            RxLabel lLabel = new RxLabel
            {
                IsEnabled = false,
                Text = pText,
                TextColor = pTextColor,
                FontFamily = pFontFamily,
                FontSize = pFontSize,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            // The label goes to the formatter only after Text, colour and font are set, so the
            // formatter sees the final text.
            Strings.ConvertToFormatText(lLabel, pBoldColor);
            return lLabel;
        }


        /// <summary>
        /// Builds the same RxLabel as CreateFormattedText, but the return type is Label, for
        /// callers that hold the base type.
        /// </summary>
        static public Label CreateFormattedText2(string pText, string pFontFamily, double pFontSize, Color pTextColor, Color pBoldColor)
        {
            Label lLabel = new RxLabel
            {
                IsEnabled = false,
                Text = pText,
                TextColor = pTextColor,
                FontFamily = pFontFamily,
                FontSize = pFontSize,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };
            Strings.ConvertToFormatText(lLabel, pBoldColor);
            return lLabel;
        }

        static public RxImageButton CreateButton(string pTitle, Color pTextColor, Color pBkgColor, Command pCommand)
        {
            // The height is 1.1 times the default button height, cut to an int, so a default of 40
            // gives 44. The width is four times that, 176. Both branches of the phone test give
            // the same width.
            int lHeight = (int)(BelmeTix.Preferences._DefaultButtonHeight * 1.1f);
            int lWidth = App.IsPhone ? lHeight * 4 : lHeight * 4;

            // BorderRadius adds 0.9 to _PaddingLarge before cutting to an int, so 8.2 becomes 9
            // and 8.0 stays 8. The background is transparent, so the rounded ButtonColor shape is
            // the only fill that shows.
            return new RxImageButton
            {
                Text = pTitle,
                TextColor = pTextColor,
                BackgroundColor = Color.Transparent,
                ButtonColor = pBkgColor,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BorderColor = pBkgColor,
                BorderRadius = (int)(BelmeTix.Preferences._PaddingLarge + 0.9),
                WidthRequest = lWidth,
                HeightRequest = lHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = pCommand,
            };
        }

        /// <summary>
        /// The height comes straight from _SmallButtonHeight and the width is four times it, so a
        /// height of 30 gives 120. Phones use the thin font and tablets the thick one.
        /// </summary>
        static public RxImageButton CreateSmallButton(string pTitle, Color pTextColor, Color pBkgColor, Command pCommand)
        {
            int lHeight = (int)BelmeTix.Preferences._SmallButtonHeight;
            return new RxImageButton
            {
                Text = pTitle,
                TextColor = pTextColor,
                BackgroundColor = Color.Transparent,
                ButtonColor = pBkgColor,
                FontFamily = App.IsPhone ? RxFonts.FontnameThin : RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeM,
                BorderColor = pBkgColor,
                BorderRadius = (int)BelmeTix.Preferences._Padding,
                WidthRequest = lHeight * 4,
                HeightRequest = lHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = pCommand,
            };
        }
        /// <summary>
        /// Uses the same height, width (four times the height), fonts and radius as
        /// CreateSmallButton.
        /// </summary>
        static public RxImageButton CreateSmallButtonSquare(string pTitle, Color pTextColor, Color pBkgColor, Command pCommand)
        {
            int lHeight = (int)BelmeTix.Preferences._SmallButtonHeight;
            return new RxImageButton
            {
                Text = pTitle,
                TextColor = pTextColor,
                BackgroundColor = Color.Transparent,
                ButtonColor = pBkgColor,
                FontFamily = App.IsPhone ? RxFonts.FontnameThin : RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeM,
                BorderColor = pBkgColor,
                BorderRadius = (int)BelmeTix.Preferences._Padding,
                WidthRequest = lHeight * 4,
                HeightRequest = lHeight,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Command = pCommand,
            };
        }
        /// <summary>
        /// Passes the mobile button text and fill colours into CreateButton, so every default
        /// button looks the same.
        /// </summary>
        static public RxImageButton CreateDefaultButton(string pTitle, Command pCommand)
        {
            return FactoryControls.CreateButton(pTitle, RxColors.MOBILE_BUTTON_TEXT_COLOR, RxColors.MOBILE_BUTTON_COLOR, pCommand);
        }
        static public RxImageButton CreateDefaultSmallButton(string pTitle, Command pCommand)
        {
            return FactoryControls.CreateSmallButton(pTitle, RxColors.MOBILE_BUTTON_TEXT_COLOR, RxColors.MOBILE_BUTTON_COLOR, pCommand);
        }

        /// <summary>
        /// Plain-text entry with its caption to the left. The typed value is reported through
        /// pOnTextChange.
        /// </summary>
        static public RxLabelEntry CreateLabelEntry(string pTitle, string pValue, string pPlaceholder, RxTextChangedHandler pOnTextChange)
        {
            RxLabelEntry lEntry = new RxLabelEntry
            {
                Text = pTitle,
                ValueText = pValue,
                Placeholder = pPlaceholder,
                IsPassword = false,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = RxFonts.FontnameThin,
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = pOnTextChange
            };
            // With a null or empty title the caption label is hidden, so only the input field
            // takes space.
            lEntry.Label.IsVisible = !String.IsNullOrEmpty(pTitle);
            return lEntry;
        }

        /// <summary>
        /// The only difference from CreateLabelEntry is that IsPassword is true, so the typed
        /// characters are masked.
        /// </summary>
        static public RxLabelEntry CreatePasswordLabelEntry(string pTitle, string pValue, string pPlaceholder, RxTextChangedHandler pOnTextChange)
        {
            RxLabelEntry lEntry = new RxLabelEntry
            {
                Text = pTitle,
                ValueText = pValue,
                Placeholder = pPlaceholder,
                IsPassword = true,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = RxFonts.FontnameThin,
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = pOnTextChange
            };
            lEntry.Label.IsVisible = !String.IsNullOrEmpty(pTitle);
            return lEntry;
        }

        /// <summary>
        /// The only difference from CreateLabelEntry is the email keyboard. The caption is hidden
        /// in the same way when the title is empty.
        /// </summary>
        static public RxLabelEntry CreateEmailLabelEntry(string pTitle, string pValue, string pPlaceholder, RxTextChangedHandler pOnTextChange)
        {
            RxLabelEntry lEntry = new RxLabelEntry
            {
                Text = pTitle,
                ValueText = pValue,
                Placeholder = pPlaceholder,
                IsPassword = false,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                FontFamilyEntry = RxFonts.FontnameThin,
                FontSizeEntry = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnTextChanged = pOnTextChange,
                Keyboard = Keyboard.Email,
            };
            lEntry.Label.IsVisible = !String.IsNullOrEmpty(pTitle);
            return lEntry;
        }

        /// <summary>
        /// Unlike the text entries, the caption is always shown. Date changes are reported through
        /// pOnDateChange.
        /// </summary>
        static public RxLabelDatePicker CreateDateLabelEntry(string pTitle, DateTime pValue, RxDateChangedHandler pOnDateChange)
        {
            RxLabelDatePicker lEntry = new RxLabelDatePicker()
            {
                Text = pTitle,
                Value = pValue,
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                Orientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                OnDateChanged = pOnDateChange
            };
            return lEntry;
        }


        /// <summary>
        /// Two rows: a header of absolute height (the mobile height on phones) and a star row for
        /// the content, in one column. MainPage adds a third row for its tab bar after this.
        /// </summary>
        static public Grid CreateDefaultScreenGrid()
        {
            double lHeaderHeight = App.IsPhone ? BelmeTix.Preferences._MobileHeaderHeight : BelmeTix.Preferences._HeaderHeight;

            Grid lScreenGrid = new Grid
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition{Height=new GridLength(lHeaderHeight, GridUnitType.Absolute)},
                    new RowDefinition{Height=new GridLength(1, GridUnitType.Star)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)}
                }
            };
            return lScreenGrid;
        }

        /// <summary>
        /// One star cell that covers the whole page, with no header row.
        /// </summary>
        static public Grid CreateFullScreenGrid()
        {
            double lHeaderHeight = App.IsPhone ? BelmeTix.Preferences._MobileHeaderHeight : BelmeTix.Preferences._HeaderHeight;

            Grid lScreenGrid = new Grid
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition{Height=new GridLength(1, GridUnitType.Star)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)}
                }
            };
            return lScreenGrid;
        }


        /// <summary>
        /// Two absolute rows of the mobile header height come before the star content row. The
        /// mobile height is used on every device.
        /// </summary>
        static public Grid CreateMobileRequesterScreenGrid()
        {
            Grid lScreenGrid = new Grid
            {
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition{Height=new GridLength(BelmeTix.Preferences._MobileHeaderHeight, GridUnitType.Absolute)},
                    new RowDefinition{Height=new GridLength(BelmeTix.Preferences._MobileHeaderHeight, GridUnitType.Absolute)},
                    new RowDefinition{Height=new GridLength(1, GridUnitType.Star)}
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)}
                }
            };
            return lScreenGrid;
        }

        /// <summary>
        /// The layout is chosen by device type, and each branch returns a new grid.
        /// </summary>
        static public Grid CreateFormattedScreenGrid()
        {
            // Tablets get a header row and a content row. The centre column is flanked by two
            // fixed side columns of _ScreenSaverSideWidth, so the centre gets the width that is
            // left.
            if (!App.IsPhone)
            {
                Grid lScreenGrid = new Grid
                {
                    Padding = 0,
                    RowSpacing = 0,
                    ColumnSpacing = 0,
                    BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions =
                    {
                        new RowDefinition{Height=new GridLength(BelmeTix.Preferences._HeaderHeight, GridUnitType.Absolute)},
                        new RowDefinition{Height=new GridLength(1, GridUnitType.Star)}
                        },
                    ColumnDefinitions =
                    {
                        new ColumnDefinition{Width=new GridLength(BelmeTix.Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)},
                        new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)},
                        new ColumnDefinition{Width=new GridLength(BelmeTix.Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)},
                    }
                };
                return lScreenGrid;
            }

            // Phones get the same layout as CreateMobileRequesterScreenGrid: two mobile header
            // rows and a star row in one column.
            Grid lScreenGrid2 = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition{Height=new GridLength(BelmeTix.Preferences._MobileHeaderHeight, GridUnitType.Absolute)},
                    new RowDefinition{Height=new GridLength(BelmeTix.Preferences._MobileHeaderHeight, GridUnitType.Absolute)},
                    new RowDefinition{Height=new GridLength(1, GridUnitType.Star)}
                    },
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width=new GridLength(1, GridUnitType.Star)}
                },
            };
            return lScreenGrid2;
        }

        /// <summary>
        /// Tablets use 1.5 times FontsizeL and phones 1.4 times, so an L of 20 gives 30 or 28.
        /// </summary>
        public static double GetWindowTitleFontSize()
        {
            if (!App.IsPhone)
                return BelmeTix.RxFonts.FontsizeL * 1.5;


            return BelmeTix.RxFonts.FontsizeL * 1.4;
        }


    }
}
