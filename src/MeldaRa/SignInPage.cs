/*
 * Shows the sign-in screen, where the user enters a user name and password and signs in, opens the
 * password page or opens the registration page. The constructor first builds the three commands,
 * then lays out either the phone or the larger-screen version of the same controls. Username and
 * Password read and write the two entry controls directly. Both are filled from the last saved
 * login in AppSettings when the page is built and again each time it appears. Signing in checks
 * the connection, calls AccountService and pops this page on success. One shared flag keeps the
 * three commands from running at the same time.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using BelmeTix;
using XLabs.Ioc;
using XLabs.Serialization;
using XLabs.Platform.Services;
using XLabs.Serialization.ServiceStack;
using Acr.UserDialogs;


namespace MeldaRa
{
	/// <summary>
	/// The page can be left only through its own commands, because the hardware back button is
	/// swallowed in OnBackButtonPressed.
	/// </summary>
	class SignInPage : ContentPage
	{
		RxLabel _Title;
		RxLabelEntry mEntryName;
		RxLabelEntry mEntryPassword;
		RxImageButton AanmeldenBtn;
		RxImageButton WachtwoordBtn;
		RxImageButton RegistrerenBtn;
		Command RegistrerenCmd;
		Command WachtwoordCmd;
		Command AanmeldenCmd;
		Image _Head;
		/// <summary>
		/// Shared busy flag for all three commands. Each command sets it before starting and clears
		/// it when its work ends, so a second tap during that time is ignored. OnAppearing also
		/// clears it, so a flag left set while another page was pushed cannot lock the buttons on
		/// return.
		/// </summary>
		bool _ButtonPressed;
		/// <summary>
		/// Makes ReturnToPreviousPage run only once until the next OnAppearing clears it.
		/// </summary>
		public bool _IsReturning = false;

        /// <summary>
        /// CreateGeneral must run before Create or CreatePhone, because the buttons are built from
        /// the command fields. If the order were swapped, every button would get a null command.
        /// </summary>
        public SignInPage ()
		{
            Title = Strings.Get("login.pageheading");
            NavigationPage.SetHasNavigationBar(this, false);

            CreateGeneral();
            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
            // The handler subscribed here has an empty body, so the texts set during construction
            // stay in the language active at that moment.
            App.Instance.OnLanguageChanged += OnLanguageChanged;
        }

        void CreateGeneral()
        {
            // The flag is set at once, before the work is queued on the main thread. It is cleared
            // only after the sign-in or the alert has been awaited. For example, a double tap runs
            // the second tap while the flag is still true, so that tap does nothing. When
            // CheckInternet returns false, the flag is cleared right away and nothing else
            // happens.
            AanmeldenCmd = new Command((o) => 
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    RxStats.LogAction("buttonpressed", this.GetType() + ".SignIn");
                    if (App.Instance.CheckInternet())
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // Both values must be non-empty. A value made only of spaces still
                            // passes and goes to the server.
                            if (!string.IsNullOrEmpty(Username) && !string.IsNullOrEmpty(Password))
                            {
                                await ExecuteSignInUserCommand();
                            }
                            else
                            {
                                await DisplayAlert(Strings.Get("ErrorTitle"), Strings.Get("springSecurity.errors.login.fail"), Strings.Get("OK"));
                            }
                            // Reached after either branch. ExecuteSignInUserCommand catches every
                            // exception itself, so a failed sign-in still lets the buttons work
                            // again.
                            _ButtonPressed = false;
                        });
                    }
                    else
                        _ButtonPressed = false;
                }
            });

            // The flag is cleared once PushAsync completes, that is, once the password page is
            // shown and not when it is closed.
            WachtwoordCmd = new Command(async (o) =>
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    RxStats.LogAction("buttonpressed", this.GetType() + ".Changepassword");
                    await Navigation.PushAsync(new PasswordChangePage());
                    _ButtonPressed = false;
                }
            });

            // Shows an empty loading indicator and waits 100 ms before the registration page is
            // built and pushed, then hides the indicator after the push.
            RegistrerenCmd = new Command(async () => 
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    RxStats.LogAction("buttonpressed", this.GetType() + ".Register");
                    UserDialogs.Instance.ShowLoading("");
                    await Task.Delay(100);
                    await Navigation.PushAsync(new RegistrerPage());
                    UserDialogs.Instance.HideLoading();
                    _ButtonPressed = false;
                }
            });
        }

        void Create()
        {
            MeldaRaHeader _head = FactoryControls.CreateHeader();
            _head.DisableMenuButton();
            _head.DisableMenuPanel();
            _head.DisableTips();
            _Title = FactoryControls.CreateTitle("Login");

            _Head = new Image
            {
                Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = ModelSettings.ScaleUniform(120),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            AanmeldenBtn = FactoryControls.CreateDefaultButton(Strings.Get("login.loginbutton").ToUpper(), AanmeldenCmd);
            WachtwoordBtn = FactoryControls.CreateDefaultButton(Strings.Get("login.forgottenpassword"), WachtwoordCmd);
            RegistrerenBtn = FactoryControls.CreateDefaultButton(Strings.Get("spring.security.ui.login.register").ToUpper(), RegistrerenCmd);
            // These settings make the password button look like a plain text link: left-aligned,
            // thin font, transparent background, and a width of six times its height.
            WachtwoordBtn.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            WachtwoordBtn.FontFamily = RxFonts.FontnameThin;
            WachtwoordBtn.TextColor = RxColors.SIGNIN_PASSWORD;
            WachtwoordBtn.ButtonColor = Color.Transparent;
            WachtwoordBtn.WidthRequest = WachtwoordBtn.HeightRequest * 6;

            RegistrerenBtn.HorizontalOptions = AanmeldenBtn.HorizontalOptions = LayoutOptions.Fill;
            WachtwoordBtn.HorizontalOptions = LayoutOptions.Start;
            RegistrerenBtn.VerticalOptions = WachtwoordBtn.VerticalOptions = AanmeldenBtn.VerticalOptions = LayoutOptions.Center;
            AanmeldenBtn.ButtonColor = RxColors.SIGNIN_LOGIN;
            RegistrerenBtn.ButtonColor = RxColors.SIGNIN_REGISTER;

            // The entries start with the last saved login name and password. Their change
            // callbacks keep the Username and Password properties in step with what is typed.
            mEntryName = FactoryControls.CreateEmailLabelEntry("", AppSettings.LastLoginName, Strings.Get("login.username.placeholder"), OnNameChangedEvent);
            mEntryPassword = FactoryControls.CreatePasswordLabelEntry("", AppSettings.LastLoginWW, Strings.Get("login.password.placeholder"), OnPasswordChangedEvent);
            // Moves focus from the name entry to the password entry when the name entry is
            // completed.
            mEntryName.Next = mEntryPassword;
            // Pressing return in the password field runs the same command as the login button, so
            // the busy flag guards this path too. The null checks cover the case where the button
            // or its command is missing.
            mEntryPassword.Entry.Completed += (sender, e) => 
            {
                if (AanmeldenBtn != null && AanmeldenBtn.Command != null)
                {
                    AanmeldenBtn.Command.Execute(null);
                }
            };

            // The property setters do nothing while the entries are null, so these assignments
            // only take effect because they come after the entries are created.
            Username = AppSettings.LastLoginName;
            Password = AppSettings.LastLoginWW;

            Grid _Content = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            // These are star-sized rows and columns, so the values are relative weights and not
            // pixels. For example, each side column gets _DesktopSideWidth parts of the width and
            // the middle one gets _DesktopPageWidth parts.
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Star) });
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) });
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) });
            _Content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });
            _Content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) });
            _Content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopSideWidth, GridUnitType.Star) });

            // The content grid's requested height is 12 times this label size.
            double _EntryHeight = RxFonts.LabelSizeL;

            Grid _ContentGrid = new Grid
            {
                HeightRequest = _EntryHeight * 12,
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Six star rows with weights 2, 2, 3, 2, 2 and 2 times LabelSizeMPlus, which sum to 13
            // parts. They hold, in order: name, password, password link, login button, the
            // no-account prompt and the register button. So the password link row gets 3/13 of the
            // height.
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 3, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _ContentGrid.Children.Add(mEntryName, 0, 0);
            _ContentGrid.Children.Add(mEntryPassword, 0, 1);
            _ContentGrid.Children.Add(WachtwoordBtn, 0, 2);
            _ContentGrid.Children.Add(AanmeldenBtn, 0, 3);
            _ContentGrid.Children.Add(new Label { Text = Strings.Get("login.noaccount.prompt"), TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = RxFonts.FontnameThin, FontSize = RxFonts.FontsizeMPlus, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.End }, 0, 4);
            _ContentGrid.Children.Add(RegistrerenBtn, 0, 5);

            // Wraps the six-row grid in a titled panel, using the page heading as its title.
            RxOptionContentView _ContainerLayout = new RxOptionContentView
            {
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleHorizontalOptions = LayoutOptions.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("login.pageheading"),
                ContentView = _ContentGrid
            };
            _ContainerLayout.HideTitleBkg(true);

            // Stacks the logo, a padding spacer, the titled panel and another spacer, with a
            // requested height of one screen height.
            StackLayout _Layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = Preferences.ScreenHeight,
                Children =
                {
                    _Head,
                    new ContentView { HeightRequest = Preferences._Padding, HorizontalOptions = LayoutOptions.Fill },
                    _ContainerLayout,
                    new ContentView { HeightRequest = Preferences._Padding, HorizontalOptions = LayoutOptions.Fill }
                }
            };

            _Content.Children.Add(_Layout, 1, 1);

            Grid _Screen = FactoryControls.CreateDefaultScreenGrid();
            // The horizontal padding is four times the base padding and the vertical padding is
            // six times.
            _Screen.Padding = new Thickness(Preferences._Padding * 4, Preferences._Padding * 6);
            // Uses the Add(view, left, right, top, bottom) overload, so the stack fills column 0
            // and spans rows 0 and 1 of the screen grid.
            _Screen.Children.Add(_Layout, 0, 1, 0, 2);

            RxLabel _Version = new RxLabel
            {
                Text = "Titel",
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeS,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            // Formats the version line. For example, version 1.2 with build 45 gives "versie
            // 1.2-45".
            _Version.Text = string.Format("versie {0}-{1}", App.VersionNumber, App.BuildNumber);

            // The screen grid becomes the page content.
            Content = _Screen;
        }

        /// <summary>
        /// Builds the same controls and commands as Create, but the outer grid has only one column,
        /// sized by _DesktopPageWidth, with no side columns. The stack goes into column 0 instead
        /// of column 1.
        /// </summary>
        void CreatePhone()
        {
            MeldaRaHeader _head = FactoryControls.CreateHeader();
            _head.DisableMenuButton();
            _head.DisableMenuPanel();
            _head.DisableTips();
            _Title = FactoryControls.CreateTitle("Login");

            _Head = new Image
            {
                Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
                Aspect = Aspect.AspectFit,
                HeightRequest = ModelSettings.ScaleUniform(120),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            AanmeldenBtn = FactoryControls.CreateDefaultButton(Strings.Get("login.loginbutton").ToUpper(), AanmeldenCmd);
            WachtwoordBtn = FactoryControls.CreateDefaultButton(Strings.Get("login.forgottenpassword"), WachtwoordCmd);
            RegistrerenBtn = FactoryControls.CreateDefaultButton(Strings.Get("spring.security.ui.login.register").ToUpper(), RegistrerenCmd);
            WachtwoordBtn.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
            WachtwoordBtn.FontFamily = RxFonts.FontnameThin;
            WachtwoordBtn.TextColor = RxColors.SIGNIN_PASSWORD;
            WachtwoordBtn.ButtonColor = Color.Transparent;
            WachtwoordBtn.WidthRequest = WachtwoordBtn.HeightRequest * 6;

            RegistrerenBtn.HorizontalOptions = AanmeldenBtn.HorizontalOptions = LayoutOptions.Fill;
            WachtwoordBtn.HorizontalOptions = LayoutOptions.Start;
            RegistrerenBtn.VerticalOptions = WachtwoordBtn.VerticalOptions = AanmeldenBtn.VerticalOptions = LayoutOptions.Center;
            AanmeldenBtn.ButtonColor = RxColors.SIGNIN_LOGIN;
            RegistrerenBtn.ButtonColor = RxColors.SIGNIN_REGISTER;

            mEntryName = FactoryControls.CreateEmailLabelEntry("", AppSettings.LastLoginName, Strings.Get("login.username.placeholder"), OnNameChangedEvent);
            mEntryPassword = FactoryControls.CreatePasswordLabelEntry("", AppSettings.LastLoginWW, Strings.Get("login.password.placeholder"), OnPasswordChangedEvent);
            mEntryName.Next = mEntryPassword;
            mEntryPassword.Entry.Completed += (sender, e) =>
            {
                if (AanmeldenBtn != null && AanmeldenBtn.Command != null)
                {
                    AanmeldenBtn.Command.Execute(null);
                }
            };

            Username = AppSettings.LastLoginName;
            Password = AppSettings.LastLoginWW;

            Grid _Content = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Star) });
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(542), GridUnitType.Star) });
            _Content.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(20), GridUnitType.Star) });
            // Single star column, so the page width takes the full width.
            _Content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(Preferences._DesktopPageWidth, GridUnitType.Star) });

            double _EntryHeight = RxFonts.LabelSizeL;

            Grid _ContentGrid = new Grid
            {
                HeightRequest = _EntryHeight * 12,
                RowSpacing = 0,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.RxFonts.LabelSizeMPlus * 3, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus * 2, GridUnitType.Star) });
            _ContentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            _ContentGrid.Children.Add(mEntryName, 0, 0);
            _ContentGrid.Children.Add(mEntryPassword, 0, 1);
            _ContentGrid.Children.Add(WachtwoordBtn, 0, 2);
            _ContentGrid.Children.Add(AanmeldenBtn, 0, 3);
            _ContentGrid.Children.Add(new Label { Text = Strings.Get("login.noaccount.prompt"), TextColor = RxColors.DESKTOP_TEXT_COLOR, FontFamily = RxFonts.FontnameThin, FontSize = RxFonts.FontsizeMPlus, HorizontalTextAlignment = TextAlignment.Start, HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Center, VerticalTextAlignment = TextAlignment.End }, 0, 4);
            _ContentGrid.Children.Add(RegistrerenBtn, 0, 5);

            RxOptionContentView _ContainerLayout = new RxOptionContentView
            {
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleHorizontalOptions = LayoutOptions.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("login.pageheading"),
                ContentView = _ContentGrid
            };
            _ContainerLayout.HideTitleBkg(true);

            StackLayout _Layout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = Preferences.ScreenHeight,
                Children =
                {
                    _Head,
                    new ContentView { HeightRequest = Preferences._Padding, HorizontalOptions = LayoutOptions.Fill },
                    _ContainerLayout,
                    new ContentView { HeightRequest = Preferences._Padding, HorizontalOptions = LayoutOptions.Fill }
                }
            };

            _Content.Children.Add(_Layout, 0, 1);

            Grid _Screen = FactoryControls.CreateDefaultScreenGrid();
            _Screen.Padding = new Thickness(Preferences._Padding * 4, Preferences._Padding * 6);
            _Screen.Children.Add(_Layout, 0, 1, 0, 2);

            RxLabel _Version = new RxLabel
            {
                Text = "Titel",
                TextColor = RxColors.HEADER_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeS,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            _Version.Text = string.Format("versie {0}-{1}", App.VersionNumber, App.BuildNumber);

            Content = _Screen;
        }

        /// <summary>
        /// Both guard flags are reset here so they cannot stay stuck after returning from a pushed
        /// page. The saved login is loaded into the entries again, which replaces anything that was
        /// typed before the page was left.
        /// </summary>
        protected override void OnAppearing()
        {
            RxStats.IsEnabled = false;
            RxStats.LogPage( "Sign in page");
            base.OnAppearing();

            _ButtonPressed = false;
            _IsReturning = false;

            // These assignments write into the entry controls, because both setters pass the value
            // to ValueText.
            Username = AppSettings.LastLoginName;
            Password = AppSettings.LastLoginWW;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void OnNameChangedEvent(string pText) 
        {
            Username = string.IsNullOrEmpty(pText) ? "" : pText.ToLower();
        }

        /// <summary>
        /// The password is kept exactly as typed, with no case change and no trimming.
        /// </summary>
        void OnPasswordChangedEvent(string pText) 
        {
            Password = pText;
        }

        /// <summary>
        /// Empty handler, so a language change does not update this page.
        /// </summary>
        void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
        }

        /// <summary>
        /// Reads the name entry directly and returns "" when the entry does not exist yet. The
        /// setter does nothing without an entry and raises PropertyChanged only when it actually
        /// writes.
        /// </summary>
        public string Username
        {
            get
            {
                return (mEntryName == null) ? "" : mEntryName.ValueText;
            }
            set
            {
                if (mEntryName != null)
                {
                    mEntryName.ValueText = value;
                    OnPropertyChanged("Username");
                }
            }
        }

        /// <summary>
        /// Works the same way as Username, but with no lower-casing. The getter returns the entry's
        /// current text as it is.
        /// </summary>
        public string Password
        {
            get
            {
                return (mEntryPassword == null) ? "" : mEntryPassword.ValueText;
            }
            set
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.ValueText = value;
                    OnPropertyChanged("Password");
                }
            }
        }

        /// <summary>
        /// The credentials are read from the entries at the moment of the call. The loading
        /// indicator stays up until the result comes back, the connection is found missing or an
        /// exception is caught.
        /// </summary>
        async Task ExecuteSignInUserCommand()
        {
            try
            {
                DialogService.ShowLoading(Strings.Get("login.pageheading"));
                // The connection is checked again here, because it may have dropped between the
                // tap and this queued call.
                if (App.Instance.CheckInternet())
                {
                    // The credentials are taken from the entries at this moment, so the name is
                    // already lower case from OnNameChangedEvent.
                    Account _Account = new Account {Username = this.Username, Password = this.Password};
                    bool _InloggenSucceeded = await SignIn(_Account);
                    // The indicator is hidden before either the navigation or the failure alert,
                    // so it never covers them.
                    DialogService.HideLoading();

                    if (_InloggenSucceeded)
                    {
                        // ResetStates is called with no argument here, while ReturnToPreviousPage
                        // passes "StateWaitSignIn".
                        if (RxInitPage.Instance != null)
                        {
                            RxInitPage.Instance.ResetStates();
                        }
                        // A successful sign-in pops this page and shows the page below it on the
                        // stack.
                        await Navigation.PopAsync();
                    }
                    else
                    {
                        // The failure text is formatted with the user name as argument {0}, and
                        // the alert has an empty title.
                        await UserDialogs.Instance.AlertAsync(
                            string.Format(Strings.Get("springSecurity.errors.login.fail"), Username),
                            "",
                            Strings.Get("OK")
                        );
                    }
                }
                else
                    DialogService.HideLoading();
            }
            catch (Exception ex)
            {
                // The exception is reported and the indicator is hidden. Nothing is rethrown, so
                // the calling command still clears its busy flag.
                RxInsights.Report(ex);
                DialogService.HideLoading();
            }
        }

        /// <summary>
        /// Passes the login straight to AccountService. A result of true is treated as a successful
        /// sign-in.
        /// </summary>
        async Task<bool> SignIn(Account pAccount)
        {
            return await AccountService.Instance.Login(pAccount);
        }

        /// <summary>
        /// A one-shot exit that pops this page only when another page is below it. PopAsync is not
        /// awaited, so ResetStates("StateWaitSignIn") runs right away, before the pop has finished.
        /// Any exception is shown in an alert titled "DEBUG" with the full exception text.
        /// </summary>
        public void ReturnToPreviousPage()
        {
            try
            {
                if (_IsReturning)
                {
                    return;
                }
                _IsReturning = true;

                if (Navigation.NavigationStack.Count > 1)
                {
                    Navigation.PopAsync();
                }
                if (RxInitPage.Instance != null)
                {
                    RxInitPage.Instance.ResetStates("StateWaitSignIn");
                }
            }
            catch (Exception ex)
            {
                DialogService.Alert("DEBUG", ex.ToString());
            }
        }

        /// <summary>
        /// Runs the register command as if its button had been tapped, so the busy flag and loading
        /// indicator apply as usual. The parameterless lambda ignores the button passed as the
        /// argument.
        /// </summary>
        public void SelectRegistreren()
        {
            if (RegistrerenBtn != null && RegistrerenBtn.Command != null)
            {
                RegistrerenBtn.Command.Execute(RegistrerenBtn);
            }
        }

        /// <summary>
        /// Returning true consumes the hardware back button. The user can only leave through a
        /// successful sign-in, the password or register pages, or ReturnToPreviousPage.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

	}
}
