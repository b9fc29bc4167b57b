/*
 * Shows a full-screen overlay that explains three dashboard icons and carries a toggle tied to the
 * account's HideIcons flag. The constructor builds a dimmed backdrop and a centred framed card,
 * fills the card through Create or CreatePhone, and leaves the overlay hidden. Open attaches the
 * overlay across the whole parent grid, sets the toggle from the account, and plays a
 * fade-and-scale entrance. Taps reach the card only after that entrance finishes. The confirm
 * button's command closes the overlay and saves the account, and Close reverses the animation and
 * detaches the overlay from its parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BelmeTix;

using Xamarin.Forms;

namespace MeldaRa
{
    public class OurIcons : Grid
    {
        /// <summary>
        /// Re-entry guard shared by pm, pn and the toggle's inline command; while it is true,
        /// further taps are ignored. In pm it stays true across the awaited account update, so
        /// toggle taps made during the save are dropped.
        /// </summary>
        bool _ButtonPressed = false;

        Command _GotitCommand;
        Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();

        Grid _Layout;
        RxLabel _Title;

        Frame _Window;

        RxImageButton _GotitButton;
        RxToggleImage IconConfirm;

        RxImageButton _DailyBuffs;
        RxImageButton _Timeline;
        RxImageButton _Achievements;

        /// <summary>
        /// Duration in milliseconds for both the fade and the scale animations in Open and Close,
        /// so the two run for the same length of time.
        /// </summary>
        UInt32 _FADESPEED = 450;
        /// <summary>
        /// Set by Open and read by Close, which removes the overlay from this same grid.
        /// </summary>
        Grid _ParentGrid;
        public OurIcons()
        {
            try
            {
                this.Padding = 0;
                this.RowSpacing = 0;
                this.ColumnSpacing = 0;
                this.BackgroundColor = Color.Transparent;
                this.HorizontalOptions = LayoutOptions.Fill;
                this.VerticalOptions = LayoutOptions.Fill;

                // A single star row and column place the backdrop and _Window in cell 0,0, stacked
                // on top of each other and filling the overlay.
                this.RowDefinitions = new RowDefinitionCollection() 
		        {
			        new RowDefinition { Height = new GridLength( 1, GridUnitType.Star ) }
		        };
                this.ColumnDefinitions = new ColumnDefinitionCollection()
		        {
			        new ColumnDefinition { Width = new GridLength( 1, GridUnitType.Star ) }
		        };

                // Semi-transparent black button used only as a dimming backdrop. InputTransparent
                // keeps it from taking taps, so blocking is governed by the overlay's own
                // InputTransparent.
                this.Children.Add(new Button()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BackgroundColor = new Color(0, 0, 0, 0.4),
                    BorderRadius = 0,
                    InputTransparent = true
                }, 0, 0);

                // Rows in order are the title, the icon legend (star, takes the leftover height),
                // the confirm button and the toggle. The title row is twice the large label size
                // on phones and the extra-large label size otherwise. Create places the children
                // into these rows.
                _Layout = new Grid
                {
                    Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
                    RowSpacing = BelmeTix.Preferences._Padding,
                    HeightRequest = BelmeTix.Preferences.ScreenHeight,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(App.IsPhone ? RxFonts.LabelSizeL*2 : RxFonts.LabelSizeXL, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL, GridUnitType.Absolute) },
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                    }
                };

                // On phones the card is full screen width and 90% of screen height; otherwise it
                // is 55% of each. For a 1024 by 768 tablet screen that gives 563.2 by 422.4.
                _Window = new Frame
                {
                    OutlineColor = Color.Silver,
                    BackgroundColor = Color.White,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = (App.IsPhone ? Preferences.ScreenWidth : Preferences.ScreenWidth * 0.55),
                    HeightRequest = (App.IsPhone ? Preferences.ScreenHeight * 0.90 : Preferences.ScreenHeight * 0.55),
                    Content = _Layout
                };

                // Must exist before Create runs, because Create passes it to the confirm button.
                _GotitCommand = new Command(pm);


                double LARGE_FONT_SIZE = RxFonts.LabelSizeMPlus;
                double SMALL_FONT_SIZE = RxFonts.LabelSizeM;

                IconConfirm = new RxToggleImage
                {
                    Text = Strings.Get("dashboard.welcome.showmessageprompt"),
                    NormalImage = RxImageSource.FromFile("CheckNormal.png"),
                    SelectedImage = RxImageSource.FromFile("CheckSelect.png"),
                    IsSelected = false,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    ImageWidthRequest = SMALL_FONT_SIZE,
                    ImageHeightRequest = SMALL_FONT_SIZE,
                    ImageOrientation = XLabs.Enums.ImageOrientation.ImageOnLeft,
                    NormalTextColor = RxColors.DESKTOP_TEXT_COLOR,
                    BackgroundColor = Color.Transparent,
                    SelectedBackgroundColor = Color.Transparent,
                    SelectedTextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = RxFonts.FontnameThin,
                    FontSize = RxFonts.FontsizeS,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,

                    Command = new Command(o =>
                    {
                        // Flips the toggle and stores the inverse of its selection in HideIcons,
                        // so selected means HideIcons is false. Only the in-memory account changes
                        // here; the value is persisted when pm calls AccountService.Update.
                        if (!_ButtonPressed)
                        {
                            _ButtonPressed = true;

                            if (IconConfirm != null)
                            {
                                IconConfirm.IsSelected = !IconConfirm.IsSelected;

                                if (AccountService.Instance.Account != null)
                                {
                                    AccountService.Instance.Account.HideIcons = !IconConfirm.IsSelected;
                                }
                            }
                            _ButtonPressed = false;
                        }
                    })
                };

                // The heading string is formatted with the current account's username.
                _Title = new RxLabel()
                {
                    IsEnabled = false,
                    Text = string.Format(Strings.Get("dashboard.welcome.heading"), AccountService.Instance.Account.Username),
                    TextColor = RxColors.GAME_TEXT_COLOR,
                    FontFamily = RxFonts.FontnameTitle,
                    FontSize = FactoryControls.GetWindowTitleFontSize(),
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.Fill,
                    HeightRequest = RxFonts.LabelSizeL * 2,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.WordWrap,
                };

                // Icon edge length: the scaled value of 100 on phones and 80 otherwise. The legend
                // rows below also use it in TextTranslationX, shifting each label past its icon
                // plus large padding.
                double buttonsize = App.IsPhone ? ModelSettings.ScaleUniform(100) : ModelSettings.ScaleUniform(80);

                // The three legend rows are display-only (InputTransparent), each pairing an icon
                // with a "  = " caption. The Timeline and Achievements icons load from different
                // paths on iOS than on other platforms.
                _DailyBuffs = new RxImageButton
                {
                    TextTranslationX = buttonsize + Preferences._PaddingLarge,
                    Text = "  = " + Strings.Get("dashboard.welcome.brainbuffs"),
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = RxFonts.FontnameTitle,
                    FontSize = RxFonts.FontsizeMPlus,
                    IconHeightRequest = buttonsize,
                    IconWidthRequest = buttonsize,
                    IconSource = (App.IOS ? RxImageSource.FromFile("images/icons/brainbuffs") : RxImageSource.FromFile("images/icons/brainbuffs")),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnLeft,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    InputTransparent = true
                };
               

                _Timeline = new RxImageButton
                {
                    TextTranslationX = buttonsize + Preferences._PaddingLarge,
                    Text = "  = " + Strings.Get("dashboard.welcome.timeline"),
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = RxFonts.FontnameTitle,
                    FontSize = RxFonts.FontsizeMPlus,
                    IconHeightRequest = buttonsize,
                    IconWidthRequest = buttonsize,
                    IconSource = (App.IOS ? RxImageSource.FromFile("images/icons/timeline") : RxImageSource.FromFile("timeline")),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnLeft,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    InputTransparent = true

                };


                _Achievements = new RxImageButton
                {
                    TextTranslationX = buttonsize + Preferences._PaddingLarge,
                    Text = "  = " + Strings.Get("dashboard.welcome.achievements"),
                    TextColor = RxColors.DESKTOP_TEXT_COLOR,
                    FontFamily = RxFonts.FontnameTitle,
                    FontSize = RxFonts.FontsizeMPlus,
                    IconHeightRequest = buttonsize,
                    IconWidthRequest = buttonsize,
                    IconSource = (App.IOS ? RxImageSource.FromFile("images/icons/achievements") : RxImageSource.FromFile("achievements")),
                    IconOrientation = XLabs.Enums.ImageOrientation.ImageOnLeft,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    InputTransparent = true
                };


                Strings.ConvertToFormatText(_DailyBuffs.Label);
                Strings.ConvertToFormatText(_Timeline.Label);
                Strings.ConvertToFormatText(_Achievements.Label);

                // Both layout paths depend on _GotitCommand, the toggle, the title and the legend
                // rows already being built above.
                if (App.IsPhone)
                    CreatePhone();
                else
                    Create();

                // The card is added after the backdrop, so it draws above it in the shared cell.
                this.Children.Add(_Window, 0, 0);
                // Starts hidden and non-interactive; only Open makes it visible.
                this.InputTransparent = true;
                this.IsVisible = false;
            }
            catch (Exception ex)
            {
                // Construction errors are only written to the console, so the overlay can be left
                // partly built. Open and pm check IconConfirm and _Window before using them.
                System.Console.WriteLine("Exception " + ex.ToString());

            }

        }

        /// <summary>
        /// Creates the confirm button, then fills _Layout rows 0 to 3 with the title, the stacked
        /// legend rows, the button and the toggle.
        /// </summary>
        private void Create()
        {
            _GotitButton = FactoryControls.CreateDefaultButton(Strings.Get("dashboard.welcome.gotit"), _GotitCommand);
            _GotitButton.HorizontalOptions = LayoutOptions.Fill;
            _GotitButton.VerticalOptions = LayoutOptions.End;

            _Layout.Children.Add(
                     new StackLayout
                     {
                         HorizontalOptions = LayoutOptions.Fill,
                         VerticalOptions = LayoutOptions.Fill,
                         Orientation = StackOrientation.Vertical,
                         Children =
                        {
                            _DailyBuffs,
                            _Timeline,_Achievements
                        }
                     },
                    0, 1);

            _Layout.Children.Add(_Title, 0, 0);
            _Layout.Children.Add(_GotitButton, 0, 2);

            _Layout.Children.Add(IconConfirm, 0, 3);

        }

        /// <summary>
        /// Runs the shared layout first, then pins _Layout to the top of the card at full screen
        /// width.
        /// </summary>
        private void CreatePhone()
        {
            Create();

            _Layout.HorizontalOptions = LayoutOptions.Fill;
            _Layout.VerticalOptions = LayoutOptions.Start;
            _Layout.WidthRequest = Preferences.ScreenWidth;

            IconConfirm.HorizontalOptions = LayoutOptions.Fill;
        }


        /// <summary>
        /// Attaches the overlay, syncs the toggle from the account, then animates it in on the main
        /// thread. The card scales from 0 while the whole overlay fades from opacity 0.
        /// </summary>
        public void Open(Grid pParentGrid)
        {
            _ParentGrid = pParentGrid;

            if (_ParentGrid != null)
            {
                // Grid.Children.Add with left, right, top and bottom uses exclusive right and
                // bottom bounds. Passing the column and row counts makes the overlay span every
                // cell of the parent.
                _ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);
            }

            if (AccountService.Instance.Account != null)
            {
                if (IconConfirm != null)
                    IconConfirm.IsSelected = !AccountService.Instance.Account.HideIcons;
            }

            // Visible but still input-transparent, so taps pass through during the entrance
            // animation.
            this.IsVisible = true;
            this.InputTransparent = true;
            this.Opacity = 0;

            if (_Window != null)
            {
                _Window.Scale = 0;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    // FadeTo is not awaited, so the fade runs alongside the awaited scale.
                    this.FadeTo(1.0, _FADESPEED, Easing.SinOut);

                    await _Window.ScaleTo(1.0, _FADESPEED, Easing.SinOut);

                    // Input is enabled only once the card has reached full size.
                    this.InputTransparent = false;
                });

            }
        }

        /// <summary>
        /// Blocks input at once, then runs the entrance animation in reverse. The overlay is hidden
        /// and removed from _ParentGrid only after the card has scaled to 0.
        /// </summary>
        public void Close()
        {
            this.InputTransparent = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                this.FadeTo(0, _FADESPEED, Easing.SinOut);

                await _Window.ScaleTo(0, _FADESPEED, Easing.SinOut);

                this.IsVisible = false;

                if (_ParentGrid != null)
                {
                    _ParentGrid.Children.Remove(this);
                }
            });
        }

        /// <summary>
        /// Command behind the confirm button. Close only queues its animation and returns, so the
        /// account update starts while the overlay is still animating out. The update is skipped
        /// when there is no account.
        /// </summary>
        async void pm(object obj)
        {
            if (_ButtonPressed == false)
            {
                _ButtonPressed = true;

                Close();

                if (AccountService.Instance.Account != null)
                {
                    await AccountService.Instance.Update(AccountService.Instance.Account, true);
                }

                _ButtonPressed = false;
            }
        }

      
        /// <summary>
        /// Same toggle-flip logic as the toggle's inline command, guarded by the same
        /// _ButtonPressed flag.
        /// </summary>
        void pn(object o)
        {
            if (_ButtonPressed == false)
            {
                _ButtonPressed = true;

                if (IconConfirm != null)
                {
                    IconConfirm.IsSelected = !IconConfirm.IsSelected;

                    if (AccountService.Instance.Account != null)
                    {
                        AccountService.Instance.Account.HideIcons = !IconConfirm.IsSelected;
                    }
                }
                _ButtonPressed = false;
            }
        }


    }
}
