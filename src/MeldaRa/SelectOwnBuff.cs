/*
 * A modal panel lets the user pick one of five categories to start a new buff, or dismiss the
 * panel. The constructor builds a dimmed backdrop and a centred framed window. It creates the
 * layout, commands and labels first, then adds the buttons through a phone or tablet variant. Open
 * inserts the panel into a parent grid, refreshes the texts and completion states, and animates
 * the window in; Close animates it out and detaches it. Each category command creates the buff
 * remotely, updates the account and then closes, and all commands are guarded by one shared busy
 * flag.
 */
using System;
using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
    /// <summary>
    /// A single-cell grid that stacks a translucent backdrop and the framed window in the same
    /// cell, so the window sits over a darkened view of whatever the panel covers.
    /// </summary>
    public class SelectOwnBuff : Grid
    {
        public string INSTRUCTIONS = "Instructies";
        public string SAFE_PRACTICES = "Veilig oefenen";
        public string PRIVACY = "Privacy";
        public string ACCOUNT = "Uw account";
        public string SMALLER_TEXT = "-A";
        public string LARGER_TEXT = "A+";
        public string LOGOUT = "Afmelden";

        /// <summary>
        /// Shared by all six commands. It is set while a command runs, so a second tap that arrives
        /// while an awaited network call is pending finds it true and does nothing. It is cleared
        /// after each run, whether the request succeeded, failed or was skipped.
        /// </summary>
        private bool _ButtonPressed;

        /// <summary>
        /// One command per button. Each is created in CreateGeneral and assigned to its button in
        /// Create, so CreateGeneral has to run first.
        /// </summary>
        private Command _CancelCommand;
        private Command _MentalCommand;
        private Command _SocialCommand;
        private Command _PhysicalCommand;
        private Command _AttitudeCommand;
        private Command _LifestyleCommand;

        private RxImageButton _CancelButton;
        private RxImageButton _MentalButton;
        private RxImageButton _SocialButton;
        private RxImageButton _PhysicalButton;
        private RxImageButton _AttitudeButton;
        private RxImageButton _LifestyleButton;

        /// <summary>
        /// The ten-row grid inside _Window; _Title and _Desc sit in its first two rows and the
        /// buttons below them.
        /// </summary>
        private Grid _Layout;
        private RxLabel _Title;
        private RxLabel _Desc;
        private Frame _Window;

        /// <summary>
        /// Duration in milliseconds of both the fade and the scale animation in Open and Close.
        /// </summary>
        private uint _FADESPEED = 450;
        /// <summary>
        /// The grid the panel was last added to by Open; Close removes the panel from it. It stays
        /// null when Open is given null, and then the panel is only hidden on close.
        /// </summary>
        private Grid _ParentGrid = null;

        /// <summary>
        /// Builds every control once; texts and completed states are refreshed on each Open. The
        /// panel starts hidden and input-transparent, so it neither shows nor takes taps until Open
        /// runs.
        /// </summary>
        public SelectOwnBuff()
        {
            // Fills its parent with no padding or spacing, so the backdrop reaches every edge of
            // the area it is placed over.
            Padding = 0;
            RowSpacing = 0;
            ColumnSpacing = 0;
            BackgroundColor = Color.Transparent;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Fill;

            // One star row and one star column make a single cell, and both the backdrop and the
            // window are placed at 0,0, so they overlap.
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
            };

            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
            };

            // Backdrop: black at 40 percent alpha across the panel's whole cell. It takes no input
            // itself.
            Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = new Color(0f, 0f, 0f, 0.4),
                InputTransparent = true
            }, 0, 0);

            // Build all UI components
            CreateGeneral();

            // CreateGeneral has to come before this, because both variants place _Title, _Desc and
            // the commands into the _Layout that it built.
            if (App.IsPhone) { CreatePhone(); }
            else { Create(); }

            // Added after the backdrop, so the window is drawn above it.
            Children.Add(_Window, 0, 0);

            // Hidden and input-transparent until Open shows it.
            InputTransparent = true;
            IsVisible = false;

            // The panel re-reads its texts whenever the app language changes, even while it is
            // hidden.
            App.Instance.OnLanguageChanged += OnLanguageChanged;
        }

        private void CreateGeneral()
        {
            // Both branches build the same ten-row grid. Title and description take rows 0 and 1,
            // row 2 is a star spacer, the five category buttons take rows 3 to 7, row 8 is another
            // star spacer and the cancel button takes row 9. The two star rows share whatever
            // height is left after the fixed rows and the row spacing.
            _Layout = App.IsPhone
                ? new Grid
                {
                    Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
                    RowSpacing = Preferences._Padding,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    }
                }
                : new Grid
                {
                    Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
                    RowSpacing = Preferences._Padding,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeL) },
                        new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                        new RowDefinition { Height = new GridLength(RxFonts.LabelSizeXL) },
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    }
                };

            // On a phone the window spans the full screen width and 90 percent of the height;
            // otherwise it is 55 percent by 70 percent, so a 1000 by 800 screen gives a 550 by 560
            // window. It is centred in the panel's cell.
            _Window = new Frame
            {
                OutlineColor = Color.Silver,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = App.IsPhone ? Preferences.ScreenWidth : Preferences.ScreenWidth * 0.55f,
                HeightRequest = App.IsPhone ? Preferences.ScreenHeight * 0.9f : Preferences.ScreenHeight * 0.7f,
                Content = _Layout
            };

            // Closing needs no network, so this command only guards against re-entry around Close.
            // The flag is set and cleared within the same call because nothing is awaited.
            _CancelCommand = new Command((obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    Close();
                    _ButtonPressed = false;
                }
            });

            // All category commands follow one pattern. If the flag is clear and CheckInternet
            // returns true, the command creates a buff for its fixed category id, updates the
            // account with true as the second argument, and then closes. Close runs only after
            // both awaits finish without an exception.
            _MentalCommand = new Command(async (obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    // When CheckInternet returns false, nothing is sent or shown and the panel
                    // stays open with the flag cleared.
                    if (App.Instance.CheckInternet())
                    {
                        try
                        {
                            // The account update is awaited after the buff is created, so it never
                            // starts if creation throws.
                            await UserBuffService.CreateNewBuff("ct_mental");
                            await AccountService.Instance.Update(AccountService.Instance.Account, true);
                            Close();
                        }
                        catch (Exception ex)
                        {
                            // The exception is written to the console with the type name and is
                            // not shown to the user; control continues to the flag reset below.
                            Console.WriteLine(GetType() + ".CreateNewBuff: " + ex);
                        }
                    }
                    // A failed request is logged and leaves the panel open; the flag is cleared
                    // either way, so the user can try again.
                    _ButtonPressed = false;
                }
            });

            // Same flow as the mental command, with the social category id.
            _SocialCommand = new Command(async (obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    if (App.Instance.CheckInternet())
                    {
                        try
                        {
                            await UserBuffService.CreateNewBuff("ct_social");
                            await AccountService.Instance.Update(AccountService.Instance.Account, true);
                            Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(GetType() + ".CreateNewBuff: " + ex);
                        }
                    }
                    _ButtonPressed = false;
                }
            });

            // Same flow as the mental command, with the physical category id.
            _PhysicalCommand = new Command(async (obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    if (App.Instance.CheckInternet())
                    {
                        try
                        {
                            await UserBuffService.CreateNewBuff("ct_physical");
                            await AccountService.Instance.Update(AccountService.Instance.Account, true);
                            Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(GetType() + ".CreateNewBuff: " + ex);
                        }
                    }
                    _ButtonPressed = false;
                }
            });

            // Same flow as the mental command, with the attitude category id.
            _AttitudeCommand = new Command(async (obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    if (App.Instance.CheckInternet())
                    {
                        try
                        {
                            await UserBuffService.CreateNewBuff("ct_attitude");
                            await AccountService.Instance.Update(AccountService.Instance.Account, true);
                            Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(GetType() + ".CreateNewBuff: " + ex);
                        }
                    }
                    _ButtonPressed = false;
                }
            });

            // Same flow as the mental command, with the lifestyle category id.
            _LifestyleCommand = new Command(async (obj) =>
            {
                if (_ButtonPressed == false)
                {
                    _ButtonPressed = true;
                    if (App.Instance.CheckInternet())
                    {
                        try
                        {
                            await UserBuffService.CreateNewBuff("ct_lifestyle");
                            await AccountService.Instance.Update(AccountService.Instance.Account, true);
                            Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(GetType() + ".CreateNewBuff: " + ex);
                        }
                    }
                    _ButtonPressed = false;
                }
            });

            // The font size is the mean of the XL and L sizes; with 24 and 18 it would be 21. The
            // text set here is set again by OnLanguageChanged on every Open.
            _Title = new RxLabel
            {
                IsEnabled = false,
                Text = Strings.Get("dashboard.tryanotherbuff"),
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameTitle,
                FontSize = (RxFonts.FontsizeXL + RxFonts.FontsizeL) * 0.5,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            // Uses the thin font at size L. Like the title, its text is refreshed on each Open and
            // on each language change.
            _Desc = new RxLabel
            {
                IsEnabled = false,
                Text = Strings.Get("dashboard.selectacategory"),
                TextColor = RxColors.GAME_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
        }

        /// <summary>
        /// Builds the cancel button and the five category buttons and places them in _Layout. Each
        /// category button takes the category's colour when CategoryService.Get finds it, or a
        /// fallback tab colour otherwise. A button whose category the user has already completed is
        /// shown dimmed, bordered and disabled.
        /// </summary>
        private void Create()
        {
            // CANCEL
            _CancelButton = new RxImageButton
            {
                Text = Strings.Get("dashboard.nothanksbutton"),
                TextColor = RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = RxColors.MOBILE_CANCEL_COLOR,
                BorderWidth = 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                IconWidthRequest = Preferences._DefaultButtonHeight,
                IconHeightRequest = Preferences._DefaultButtonHeight,
                IconSource = App.IOS ? RxImageSource.FromFile("images/share-icons_nothanks.png") : RxImageSource.FromFile("share_icons_nothanks.png"),
                IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Command = _CancelCommand
            };

            // For a completed category, the label becomes the category name plus the completed
            // text, the text turns near-black, the opacity drops to 0.65 and the button is
            // disabled, so its command cannot run.
            var id = "ct_mental";
            var categoryObj = CategoryService.Get(id);
            // A category unknown to CategoryService still gets a button, coloured with the
            // fallback.
            var categoryCol = (categoryObj != null) ? categoryObj.Color : RxColors.MOBILE_TAB_COLOR;
            var isCompleted = UserBuffService.IsCategoryCompleted(id);
            // Near-black colour used for completed text and, on four of the buttons, as the border
            // colour.
            var colorDark = new Color(0.1, 0.1, 0.1);
            
            _MentalButton = new RxImageButton
            {
                Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id),
                TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = categoryCol,
                BorderWidth = isCompleted ? 1 : 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Command = _MentalCommand,
                IsEnabled = !isCompleted,
                Opacity = isCompleted ? 0.65 : 1.0,
            };

            // The same locals are reused for each category in turn; colorDark stays the same for
            // all of them.
            id = "ct_social";
            categoryObj = CategoryService.Get(id);
            categoryCol = (categoryObj != null) ? categoryObj.Color : RxColors.MOBILE_TAB_COLOR;
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            _SocialButton = new RxImageButton
            {
                Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id),
                TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = categoryCol,
                BorderColor = colorDark,
                BorderWidth = isCompleted ? 1 : 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Command = _SocialCommand,
                IsEnabled = !isCompleted,
                Opacity = isCompleted ? 0.65 : 1.0,
            };

            id = "ct_physical";
            categoryObj = CategoryService.Get(id);
            categoryCol = (categoryObj != null) ? categoryObj.Color : RxColors.MOBILE_TAB_COLOR;
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            _PhysicalButton = new RxImageButton
            {
                Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id),
                TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = categoryCol,
                BorderColor = colorDark,
                BorderWidth = isCompleted ? 1 : 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Command = _PhysicalCommand,
                IsEnabled = !isCompleted,
                Opacity = isCompleted ? 0.65 : 1.0,
            };

            id = "ct_attitude";
            categoryObj = CategoryService.Get(id);
            categoryCol = (categoryObj != null) ? categoryObj.Color : RxColors.MOBILE_TAB_COLOR;
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            _AttitudeButton = new RxImageButton
            {
                Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id),
                TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = categoryCol,
                BorderColor = colorDark,
                BorderWidth = isCompleted ? 2 : 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Command = _AttitudeCommand,
                IsEnabled = !isCompleted,
                Opacity = isCompleted ? 0.65 : 1.0,
            };

            id = "ct_lifestyle";
            categoryObj = CategoryService.Get(id);
            categoryCol = (categoryObj != null) ? categoryObj.Color : RxColors.MOBILE_TAB_COLOR;
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            _LifestyleButton = new RxImageButton
            {
                Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id),
                TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                BackgroundColor = categoryCol,
                BorderColor = colorDark,
                BorderWidth = isCompleted ? 2 : 0,
                BorderRadius = 0,
                WidthRequest = Preferences._DefaultButtonHeight * 4,
                HeightRequest = Preferences._DefaultButtonHeight,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                Command = _LifestyleCommand,
                IsEnabled = !isCompleted,
                Opacity = isCompleted ? 0.65 : 1.0,
            };

            // Physical, social, mental, attitude and lifestyle fill rows 3 to 7 in that order,
            // which differs from the order in which the buttons are built. Rows 2 and 8 stay empty
            // as spacers.
            _Layout.Children.Add(_Title, 0, 0);
            _Layout.Children.Add(_Desc, 0, 1);
            _Layout.Children.Add(_PhysicalButton, 0, 3);
            _Layout.Children.Add(_SocialButton, 0, 4);
            _Layout.Children.Add(_MentalButton, 0, 5);
            _Layout.Children.Add(_AttitudeButton, 0, 6);
            _Layout.Children.Add(_LifestyleButton, 0, 7);
            _Layout.Children.Add(_CancelButton, 0, 9);
        }

        /// <summary>
        /// Phone variant: runs the tablet build, then widens the layout to the screen width and
        /// lets it expand vertically.
        /// </summary>
        private void CreatePhone()
        {
            Create();

            // Overwrite the sizes 
            _Layout.HorizontalOptions = LayoutOptions.Fill;
            _Layout.VerticalOptions = LayoutOptions.FillAndExpand;
            _Layout.WidthRequest = Preferences.ScreenWidth;

            // The cancel button was End-aligned in Create; here it and the category buttons are
            // set to fill their cell horizontally.
            _CancelButton.HorizontalOptions = LayoutOptions.Fill;
            _MentalButton.HorizontalOptions = LayoutOptions.Fill;
            _SocialButton.HorizontalOptions = LayoutOptions.Fill;
            _CancelButton.HorizontalOptions = LayoutOptions.Fill;
            _PhysicalButton.HorizontalOptions = LayoutOptions.Fill;
            _LifestyleButton.HorizontalOptions = LayoutOptions.Fill;

            _Layout.Children.Add(_Title, 0, 0);
            _Layout.Children.Add(_Desc, 0, 1);
            _Layout.Children.Add(_PhysicalButton, 0, 3);
            _Layout.Children.Add(_SocialButton, 0, 4);
            _Layout.Children.Add(_MentalButton, 0, 5);
            _Layout.Children.Add(_AttitudeButton, 0, 6);
            _Layout.Children.Add(_LifestyleButton, 0, 7);
            _Layout.Children.Add(_CancelButton, 0, 9);
        }

        /// <summary>
        /// Shows the panel. It starts at opacity 0 with the window scaled to 0, and input stays
        /// blocked until the scale animation ends.
        /// </summary>
        public void Open(Grid pParentGrid, string pCategoryStr)
        {
            _ParentGrid = pParentGrid;
            if (_ParentGrid != null)
            {
                // The four indices are left, right, top and bottom, with exclusive ends. In a
                // parent with 3 columns and 4 rows, the panel covers columns 0 to 2 and rows 0 to
                // 3, which is the whole grid.
                _ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);
            }

            // Refreshes the texts and completion states, because the buttons were styled from
            // state read in the constructor and a buff may have been completed since then.
            OnLanguageChanged(null, null);

            if (_Layout != null)
            {
                // Made visible at zero opacity, so the fade starts from fully transparent.
                IsVisible = true;

                InputTransparent = true;
                Opacity = 0;

                _Window.Scale = 0;

                // FadeTo is started but not awaited, so the fade and the scale run side by side
                // for the same 450 ms. Waiting on the scale alone is enough to know the window is
                // fully shown before taps are allowed.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    this.FadeTo(1, _FADESPEED, Easing.SinOut);
                    await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);

                    // Taps reach the buttons only from this point on.
                    this.InputTransparent = false;
                });
            }
        }

        /// <summary>
        /// Blocks input at once, so no button can be tapped during the exit animation.
        /// </summary>
        public void Close()
        {
            InputTransparent = true;

            // After the 450 ms animation, the panel is hidden and, if Open was given a parent,
            // removed from it; the next Open adds it again.
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.FadeTo(0, _FADESPEED, Easing.SinOut);
                await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);

                IsVisible = false;

                if (_ParentGrid != null)
                {
                    _ParentGrid.Children.Remove(this);
                }
            });
        }

        /// <summary>
        /// Serves both as the language event handler and as the refresh routine. It sets the fixed
        /// texts from Strings and, for each category, re-reads completion and restyles that button.
        /// Its arguments are not read, so Open passes nulls. Each control is null-checked.
        /// Background colour is not touched, so each button keeps the colour chosen in Create.
        /// </summary>
        private void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
            if (_CancelButton != null) { _CancelButton.Text = Strings.Get("dashboard.nothanksbutton"); }
            if (_Title != null) { _Title.Text = Strings.Get("dashboard.tryanotherbuff"); }
            if (_Desc != null) { _Desc.Text = Strings.Get("dashboard.selectacategory"); }

            var id = "ct_mental";
            // Completed means the completed suffix, near-black text, border width 2, disabled, and
            // opacity 0.65. Not completed reverses each of these, so a category that becomes
            // uncompleted is enabled again.
            var isCompleted = UserBuffService.IsCategoryCompleted(id);
            var colorDark = new Color(0.1, 0.1, 0.1);

            if (_MentalButton != null)
            {
                _MentalButton.Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id);
                _MentalButton.TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR;
                _MentalButton.BorderWidth = isCompleted ? 2 : 0;
                _MentalButton.IsEnabled = !isCompleted;
                _MentalButton.Opacity = isCompleted ? 0.65 : 1.0;
            }

            // Same restyle for the social button; physical, attitude and lifestyle follow the same
            // steps.
            id = "ct_social";
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            if (_SocialButton != null)
            {
                _SocialButton.Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id);
                _SocialButton.TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR;
                _SocialButton.BorderWidth = isCompleted ? 2 : 0;
                _SocialButton.IsEnabled = !isCompleted;
                _SocialButton.Opacity = isCompleted ? 0.65 : 1.0;
            }

            id = "ct_physical";
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            if (_PhysicalButton != null)
            {
                _PhysicalButton.Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id);
                _PhysicalButton.TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR;
                _PhysicalButton.BorderWidth = isCompleted ? 2 : 0;
                _PhysicalButton.IsEnabled = !isCompleted;
                _PhysicalButton.Opacity = isCompleted ? 0.65 : 1.0;
            }

            id = "ct_attitude";
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            if (_AttitudeButton != null)
            {
                _AttitudeButton.Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id);
                _AttitudeButton.TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR;
                _AttitudeButton.BorderWidth = isCompleted ? 2 : 0;
                _AttitudeButton.IsEnabled = !isCompleted;
                _AttitudeButton.Opacity = isCompleted ? 0.65 : 1.0;
            }

            id = "ct_lifestyle";
            isCompleted = UserBuffService.IsCategoryCompleted(id);

            if (_LifestyleButton != null)
            {
                _LifestyleButton.Text = isCompleted ? Strings.Get(id) + " " + Strings.Get("timeline.completed") : Strings.Get(id);
                _LifestyleButton.TextColor = isCompleted ? colorDark : RxColors.MOBILE_BUTTON_TEXT_COLOR;
                _LifestyleButton.BorderWidth = isCompleted ? 2 : 0;
                _LifestyleButton.IsEnabled = !isCompleted;
                _LifestyleButton.Opacity = isCompleted ? 0.65 : 1.0;
            }
        }
    }
}
