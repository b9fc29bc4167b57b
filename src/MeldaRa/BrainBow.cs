/*
 * Draws one vertical bar per non-null entry of CategoryService.Table, each filled by the user's
 * completed buffs against valid buffs, with both counts capped at 20. Tapping a bar or its icon
 * opens a detail popup. The constructor builds the column grid, bars, tap targets, icons and a
 * hidden popup layer, then calls Update so the bars animate up from their recorded counts. Update
 * and OpenPopup share the same capped ratio arithmetic and stepped height animation. The bar
 * command and the close command share the _ButtonPressed flag, so an open and a close never
 * overlap. OnLanguageChanged is hooked to the app's language event and re-fetches every category
 * text.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BelmeTix;
using Xamarin.Forms;

namespace MeldaRa
{
    /// <summary>
    /// Bar chart of completed buffs per category.
    /// </summary>
    internal class BrainBow : Grid
    {
        /// <summary>
        /// Gets or sets the parent grid.
        /// </summary>
        /// <value>The parent grid.</value>
        public Grid ParentGrid { get; set; }

        /// <summary>
        /// Category popup.
        /// </summary>
        private Grid _Popup = null;

        /// <summary>
        /// To make sure we don't double tap.
        /// </summary>
        private bool _ButtonPressed = false;

        /// <summary>
        /// The icon buttons.
        /// </summary>
        private Dictionary<string, RxImageButton> _IconButtons = new Dictionary<string, RxImageButton>();

        /// <summary>
        /// Clickable columns.
        /// </summary>
        private Dictionary<string, Button> _BowButtons = new Dictionary<string, Button>();

        /// <summary>
        /// Top-aligned bar meter for columns, uses ContentView to ease height changes.
        /// </summary>
        private Dictionary<string, ContentView> _BowBars = new Dictionary<string, ContentView>();

        /// <summary>
        /// Tracks category count for animation purpos when dots change.
        /// </summary>
        private Dictionary<string, int> _CategoryCompletedCount = new Dictionary<string, int>();

        /// <summary>
        /// Pops abble category: header name.
        /// </summary>
        private string _PopupCategory = null;

        /// <summary>
        /// Title
        /// </summary>
        private RxLabel _PopupTitle = null;
        /// <summary>
        /// Description / tip.
        /// </summary>
        private RxLabel _PopupDesc = null;
        /// <summary>
        /// Percentage (actual).
        /// </summary>
        private RxLabel _PopupPercent = null;
        /// <summary>
        /// Bowbar for popup.
        /// </summary>
        private ContentView _PopupBowBar = null;

        /// <summary>
        /// Height of bowbar.
        /// </summary>
        private double _BowHeight = App.IsPhone ? ModelSettings.ScaleUniform(550) : ModelSettings.ScaleUniform(400);

        /// <summary>
        /// Close popup button.
        /// </summary>
        private Button _PopupCloseButton = null;

        /// <summary>
        /// Fade speed of popup.
        /// </summary>
        private uint _FADESPEED = 450;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeldaRa.BrainBow"/> class.
        /// </summary>
        public BrainBow()
        {
            // Setup
            double lIconButtonSpread = ModelSettings.ScaleUniform(48);
            // Column 0 is the left padding, so the first category lands in column 1.
            int lColumn = 1;
            // Width of the thin divider drawn at the left edge of each category column in the bar
            // row.
            int lBorderSmall = 1;
            // Width of the short tick drawn at the top centre of each icon cell.
            int lBorderLarge = 4;
            Color lDivider = RxColors.MOBILE_TAB_DISABLE_COLOR;
            // The tick is a darker shade of the divider colour, with luminosity lowered by 0.1.
            Color lDividerLarge = RxColors.MOBILE_TAB_DISABLE_COLOR.AddLuminosity(-0.1);
            double lBowPadding = Preferences._PaddingLarge;

            // Setup.
            this.HorizontalOptions = LayoutOptions.Fill;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.ColumnSpacing = 0;
            this.RowSpacing = 0;
            // Row 0 is top padding and row 1 takes all remaining height for the bars. Row 2 holds
            // the icons at the fixed height lIconButtonSpread.
            this.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(Preferences._Padding, GridUnitType.Absolute) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                new RowDefinition { Height = new GridLength(lIconButtonSpread, GridUnitType.Absolute) },
            };
            // Only the left padding column is defined here. Category columns and the right padding
            // column are appended below, so the total is the number of non-null categories plus
            // two.
            this.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(lBowPadding, GridUnitType.Absolute) }, // Padding left
            };

            // Events/commands
            var lBowCommand = new Command(async (object obj) =>
            {
                // The flag is shared with the close command, so while a popup is opening, through
                // its fade and percent animation, neither a second bar tap nor a close tap is
                // handled.
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;

                    // CommandParameter is the category key, set identically on the bar button and
                    // the icon button.
                    string lCategoryStr = obj as string;

                    RxStats.LogAction("buttonpressed", "Brainbow." + lCategoryStr);

                    // Awaiting keeps the flag set until OpenPopup has finished its whole fill
                    // animation, roughly a second after the fade.
                    await OpenPopup(lCategoryStr);

                    _ButtonPressed = false;
                }
            });

            // Create columns for bowbars / buttons.
            foreach (var kvp in CategoryService.Table)
            {
                // Null entries get no column, and the second loop applies the same test, so each
                // category keeps the same column index in both passes.
                if (kvp.Value != null)
                {
                    base.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Bowbar
                    lColumn++;
                }
            }
            // Closing padding column, mirroring the left one so the bars sit centred.
            base.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(lBowPadding, GridUnitType.Absolute) }); // Padding right

            // Add buttons and bowbars
            lColumn = 1;
            foreach (var kvp in CategoryService.Table)
            {
                if (kvp.Value != null)
                {
                    // The bar is anchored to the bottom of row 1 because VerticalOptions is End,
                    // so raising HeightRequest grows it upward. It starts at height 1 and Update
                    // sets the real height. All four dictionaries use the same category key.
                    _BowBars[kvp.Value.Key] = new ContentView()
                    {
                        HeightRequest = 1,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.End,
                        Padding = new Thickness(1, 1),
                        Content = new BoxView()
                        {
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Fill,
                            Color = kvp.Value.Color
                        }
                    };

                    // A transparent button stretched over the whole column cell, so taps above the
                    // coloured part of the bar also open the popup.
                    _BowButtons[kvp.Value.Key] = new Button()
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = Color.Transparent,
                        BorderRadius = 0,
                        Command = lBowCommand,
                        CommandParameter = kvp.Value.Key
                    };

                    // Icon label under the column. Its text comes from GetCategory, so
                    // OnLanguageChanged can refresh it by key.
                    _IconButtons[kvp.Value.Key] = new RxImageButton
                    {
                        Text = GetCategory(kvp.Value.Key),
                        FontFamily = RxFonts.FontnameThick,
                        FontSize = App.IsPhone ? RxFonts.FontsizeXS : RxFonts.FontsizeS,
                        HeightRequest = lIconButtonSpread,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Start,
                        Command = lBowCommand,
                        CommandParameter = kvp.Value.Key,
                    };

                    // The bar and its button share the cell in row 1. The button is added second,
                    // so it sits on top and receives the tap.
                    base.Children.Add(_BowBars[kvp.Value.Key], lColumn, 1); // Bowbar
                    base.Children.Add(_BowButtons[kvp.Value.Key], lColumn, 1); // Button for bowbar
                    base.Children.Add(_IconButtons[kvp.Value.Key], lColumn, 2); // Icon

                    // Thin vertical divider along the left edge of this category's bar cell.
                    base.Children.Add(new ContentView()
                    {
                        WidthRequest = lBorderSmall,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Fill,
                        BackgroundColor = lDivider,
                    }, lColumn, 1); // First border
                    // Short thick tick at the top of this category's icon cell, padding-large
                    // tall.
                    base.Children.Add(new ContentView()
                    {
                        WidthRequest = lBorderLarge,
                        HeightRequest = BelmeTix.Preferences._PaddingLarge,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Start,
                        BackgroundColor = lDividerLarge,
                    }, lColumn, 2); // First large border
                    // Advances to the next category column. After the last category this points at
                    // the right padding column, which the closing divider below uses.
                    lColumn++;
                }
            }
            // Closes the right edge of the last category. Example: with five categories the
            // columns are 0 to 6, and this divider sits at the left edge of column 6.
            base.Children.Add(new ContentView()
            {
                WidthRequest = lBorderSmall,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = lDivider,
            }, lColumn, 1);
            // Spans column 1 up to, but not including, the last column, in row 2 only, drawing a
            // baseline under all category bars. With five categories Count is 7, so it covers
            // columns 1 to 5.
            base.Children.Add(new ContentView()
            {
                HeightRequest = lBorderSmall,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = lDivider,
            }, 1, base.ColumnDefinitions.Count - 1, 2, 3);

            // Construct popup display.
            double lButtonHeight = ModelSettings.ScaleUniform(64);
            // Fills the whole control behind the popup, so a tap anywhere while the popup shows
            // closes it. OpenPopup recolours its border with the category colour.
            _PopupCloseButton = new Button
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White,
                BorderRadius = ModelSettings.ScaleUniform(10),
                BorderColor = Color.Black,
                BorderWidth = ModelSettings.ScaleUniform(4),
                Command = new Command(async (object obj) =>
                {
                    // Ignored while an open or close is in progress, so the popup cannot be closed
                    // until its fill animation ends.
                    if (!_ButtonPressed)
                    {
                        _ButtonPressed = true;

                        // Awaiting keeps the flag set until the fade-out ends and both layers are
                        // hidden.
                        await ClosePopup();

                        _ButtonPressed = false;
                    }
                })
            };

            // The popup grid is input transparent, so taps pass through its labels to the close
            // button underneath. Column 0 stacks the title, tip and percent. Column 1,
            // lButtonHeight wide, holds the popup's own bar.
            _Popup = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                Padding = Preferences._PaddingLarge,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {Height = new GridLength(RxFonts.LabelSizeL + Preferences._PaddingLarge, GridUnitType.Absolute) },
                    new RowDefinition {Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition {Height = new GridLength(RxFonts.LabelSizeXL * 2, GridUnitType.Absolute) },
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(lButtonHeight, GridUnitType.Absolute) },
                },
                InputTransparent = true,
            };

            // Labels are disabled and only display text. Their text and colour are set per
            // category in OpenPopup.
            _PopupTitle = new RxLabel
            {
                IsEnabled = false,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = RxFonts.FontsizeXL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            _PopupDesc = new RxLabel
            {
                IsEnabled = false,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            _PopupPercent = new RxLabel
            {
                IsEnabled = false,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = RxFonts.FontsizeXL * 2,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            // The outer view is the pale track filling its cell. Its inner content is anchored to
            // the bottom, and its height is animated in OpenPopup.
            _PopupBowBar = new ContentView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0, 0),
                Content = new ContentView
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End
                }
            };

            _Popup.Children.Add(_PopupTitle, 0, 0);
            _Popup.Children.Add(_PopupDesc, 0, 1);
            _Popup.Children.Add(_PopupPercent, 0, 2);
            // The popup bar spans column 1 and all three rows, alongside the title, tip and
            // percent.
            _Popup.Children.Add(_PopupBowBar, 1, 2, 0, 3);

            // Starts hidden, visibility toggled when open/close
            _PopupCloseButton.IsVisible = false;
            // Both layers start hidden so the bars below stay tappable until a popup is opened.
            _Popup.IsVisible = false;

            // Base popup functionality
            base.Children.Add(_PopupCloseButton, 0, base.ColumnDefinitions.Count, 0, base.RowDefinitions.Count);
            // The close button and popup span every row and column. They are added after all bars
            // and icons, so they are drawn above them, with the popup topmost.
            base.Children.Add(_Popup, 0, base.ColumnDefinitions.Count, 0, base.RowDefinitions.Count);

            // Events
            App.Instance.OnLanguageChanged += OnLanguageChanged;

            // Enforce initial settings.
            Update();
        }

        /// <summary>
        /// Update this instance with new buff configs.
        /// </summary>
        public void Update()
        {
            // Update button action in case of changes.
            foreach (var kvp in _BowButtons)
            {
                // Both counts are capped at 20, so a full bar means at most 20 buffs. For example,
                // 30 valid and 25 completed become 20 of 20, a full bar.
                int lTotal = Math.Min(20, BuffService.GetValidCount(kvp.Key));
                int lCompleted = Math.Min(20, UserBuffService.GetCompletedCount(kvp.Key));

                // Animate if difference found and on mainthread.
                int lStartCompleted = !_CategoryCompletedCount.ContainsKey(kvp.Key) ? 0 : _CategoryCompletedCount[kvp.Key];
                // Only categories whose capped completed count differs from the recorded one
                // animate. A category with no record starts at 0, so the constructor's call
                // animates every non-zero bar up from height 1.
                if (lCompleted != lStartCompleted)
                {
                    // Runs on the main thread because it sets view heights. Update itself returns
                    // before the animation finishes.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // 16 steps of 50 ms each, about 0.8 s per bar.
                        int lSteps = 16;
                        double lRatioStart = (double)lStartCompleted / (double)lTotal;
                        double lRatioEnd = (double)lCompleted / (double)lTotal;
                        double lRatioStep = (lRatioEnd - lRatioStart) / lSteps;
                        for (int i = 0; i < lSteps; i++)
                        {
                            // Steps 0 to 14 interpolate linearly, and the last step uses the exact
                            // end ratio, so accumulated rounding never leaves the bar short.
                            // Example: start 0, completed 4, total 8 gives a step of 0.5/16 =
                            // 0.03125, and step 15 sets exactly half of _BowHeight.
                            var lRatio = i < lSteps - 1 ? lRatioStart + i * lRatioStep : lRatioEnd;
                            // Clamped to at least 1, so an empty category still shows a one-unit
                            // sliver.
                            _BowBars[kvp.Key].HeightRequest = Math.Max(1, _BowHeight * lRatio);
                            await Task.Delay(50);
                        }
                        // The count is recorded only after the last step and becomes the start
                        // value for the next Update of this category.
                        _CategoryCompletedCount[kvp.Key] = lCompleted;
                    });
                }
            }
        }

        /// <summary>
        /// Opens the popup for a category.
        /// </summary>
        /// <returns>The popup.</returns>
        /// <param name="pCategoryStr">Category key.</param>
        private async Task<bool> OpenPopup(string pCategoryStr)
        {
            // Kept so OnLanguageChanged can retranslate the popup's title and tip.
            _PopupCategory = pCategoryStr;

            // Header
            Color lColor = CategoryService.Table[pCategoryStr].Color;
            // Border, texts and bar all take the category colour. The percent text is cleared so
            // the previous category's value is not visible during the fade.
            _PopupCloseButton.BorderColor = lColor;
            _PopupTitle.Text = GetCategory(pCategoryStr);
            _PopupTitle.TextColor = lColor;
            _PopupDesc.Text = GetCategoryTip(pCategoryStr); ;
            _PopupDesc.TextColor = lColor;
            _PopupPercent.Text = "";
            _PopupPercent.TextColor = lColor;
            // The track is a lighter shade, with luminosity raised by 0.25, behind the fully
            // coloured fill.
            _PopupBowBar.BackgroundColor = lColor.AddLuminosity(0.25);
            _PopupBowBar.Content.BackgroundColor = lColor;

            // Show it fully transparent, then fade it in.
            _PopupCloseButton.IsVisible = true;
            // Made visible at opacity 0 first so the fade starts from transparent instead of
            // flashing in at full opacity.
            _Popup.IsVisible = true;
            _PopupCloseButton.Opacity = 0;
            _Popup.Opacity = 0;

            // Animate
            this.InputTransparent = true;
            _PopupCloseButton.IsEnabled = true;
            // _FADESPEED / 2 is integer division, giving 225 ms. The close button fade is not
            // awaited and runs alongside the popup fade, which is awaited.
            _PopupCloseButton.FadeTo(1, _FADESPEED / 2, Easing.SinOut);
            await _Popup.FadeTo(1, _FADESPEED / 2, Easing.SinOut);
            // Input to the whole control is blocked during the fade and restored once the popup is
            // fully shown.
            this.InputTransparent = false;

            // Get total/completed buffs
            int lTotal = Math.Min(20, BuffService.GetValidCount(pCategoryStr));
            // Same 20 cap as Update, so popup and column bar agree on the ratio.
            int lCompleted = Math.Min(20, UserBuffService.GetCompletedCount(pCategoryStr));

            // Bowbar.
            int lStartCompleted = 0;
            // Unlike Update, the popup always fills from 0 to the current value, in 20 steps of 50
            // ms (one second).
            int lSteps = 20;
            // A category without valid buffs shows 0%.
            double lRatioStart = lTotal > 0 ? (double)lStartCompleted / (double)lTotal : 0;
            // With lTotal 0 both ends are 0, so the bar stays at height 1 and the text reads 0%.
            double lRatioEnd = lTotal > 0 ? (double)lCompleted / (double)lTotal : 0;
            double lRatioStep = (lRatioEnd - lRatioStart) / lSteps;
            for (int i = 0; i < lSteps; i++)
            {
                // Example: total 10 and completed 5 give a step of 0.025. Step 18 shows 45%, and
                // the final step sets exactly 50%.
                var lRatio = i < lSteps - 1 ? lRatioStart + i * lRatioStep : lRatioEnd;
                // The int cast truncates, so a ratio of 0.666 shows 66%.
                _PopupPercent.Text = ((int)(lRatio * 100)) + "%\n";
                _PopupBowBar.Content.HeightRequest = Math.Max(1, _BowHeight * lRatio);
                await Task.Delay(50);
            }
            // Returns only after the fill completes, which is what keeps the bar command's flag
            // set until then.
            return true;
        }

        /// <summary>
        /// Closes the popup.
        /// </summary>
        /// <returns>The popup.</returns>
        private async Task<bool> ClosePopup()
        {
            // Same 225 ms fades as OpenPopup. The two run together, and only the popup's is
            // awaited.
            _PopupCloseButton.FadeTo(0, _FADESPEED / 2, Easing.SinOut);
            await _Popup.FadeTo(0, _FADESPEED / 2, Easing.SinOut);

            // Hidden after the fade so the layers stop covering the bars and stop taking taps.
            // _PopupCategory keeps its value.
            _PopupCloseButton.IsVisible = false;
            _Popup.IsVisible = false;
            return true;
        }

        /// <summary>
        /// Given a categoryKey, returns the appropriate string (for fonts etc)
        /// </summary>
        /// <returns>The category.</returns>
        /// <param name="pKey">P key.</param>
        public static string GetCategory(string pKey)
        {
            // The comparison ignores case, so "CT_Mental" also matches. Each of the five known
            // keys maps to its localized name, and any other key is passed to Strings.Get
            // unchanged.
            if (string.Compare(pKey, "ct_mental", true) == 0)
                return Strings.Get("dashboard.buffcategory.mental");
            else if (string.Compare(pKey, "ct_physical", true) == 0)
                return Strings.Get("dashboard.buffcategory.physical");
            else if (string.Compare(pKey, "ct_social", true) == 0)
                return Strings.Get("dashboard.buffcategory.social");
            else if (string.Compare(pKey, "ct_attitude", true) == 0)
                return Strings.Get("dashboard.buffcategory.attitude");
            else if (string.Compare(pKey, "ct_lifestyle", true) == 0)
                return Strings.Get("dashboard.buffcategory.lifestyle");
            else
                return Strings.Get(pKey);
        }

        /// <summary>
        /// Given a categoryKey, returns the appropriate tip string.
        /// </summary>
        /// <returns>The category tip.</returns>
        /// <param name="pKey">P key.</param>
        public static string GetCategoryTip(string pKey)
        {
            // Same five keys as GetCategory, mapped to tip strings instead. An unknown key is
            // looked up directly, so its title and tip are the same string.
            if (string.Compare(pKey, "ct_mental", true) == 0)
                return Strings.Get("dashboard.brainbow.mental");
            else if (string.Compare(pKey, "ct_physical", true) == 0)
                return Strings.Get("dashboard.brainbow.physical");
            else if (string.Compare(pKey, "ct_social", true) == 0)
                return Strings.Get("dashboard.brainbow.social");
            else if (string.Compare(pKey, "ct_attitude", true) == 0)
                return Strings.Get("dashboard.brainbow.attitude");
            else if (string.Compare(pKey, "ct_lifestyle", true) == 0)
                return Strings.Get("dashboard.brainbow.lifestyle");
            else
                return Strings.Get(pKey);
        }

        /// <summary>
        /// Raises the language changed event.
        /// </summary>
        /// <param name="pObject">Sender.</param>
        /// <param name="pArgs">Event arguments.</param>
        /// <remarks>Refreshes category texts of the icons and the popup.</remarks>
        private void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
            //Update text for all category icons
            foreach (var kvp in _IconButtons)
                if (kvp.Value != null)
                    kvp.Value.Text = GetCategory(kvp.Key);

            // Popup texts are refreshed only once some category has been opened. The percent label
            // holds no translated text and is left alone.
            if (_PopupTitle != null && !string.IsNullOrEmpty(_PopupCategory))
                _PopupTitle.Text = GetCategory(_PopupCategory);
            if (_PopupDesc != null && !string.IsNullOrEmpty(_PopupCategory))
                _PopupDesc.Text = GetCategoryTip(_PopupCategory);
        }
    }
}
