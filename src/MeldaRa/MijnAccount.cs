/*
 * Shows and edits the signed-in user's account settings: profile preferences, an optional password
 * change, and account deletion. The constructor first builds the shared commands and entry fields,
 * then builds either a phone or a tablet layout. Both layouts call FillProfiles, which copies the
 * account from AccountService into the entries and into the profile list the view shows. Save,
 * quit, password and delete all check and set the shared _ButtonPressed flag so that repeated taps
 * are ignored while one action is running. A handler subscribed to App.Instance.OnLanguageChanged
 * re-reads the localized texts and rebuilds the profile list whenever the app language changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

using Xamarin.Forms;

using BelmeTix;

using Acr.UserDialogs;

namespace MeldaRa
{
	/// <summary>
	/// Page that lets the user edit profile preferences, change the password or delete the account.
	/// It is built once in the constructor and leaves by popping itself off the navigation stack.
	/// </summary>
	class MijnAccount : ContentPage
	{
	    /// <summary>
	    /// Shared guard for every command on the page. A command sets it before it starts work and
	    /// clears it when it ends, so taps that arrive while the flag is set do nothing.
	    /// </summary>
	    protected bool _ButtonPressed;

        protected Grid ScreenGrid;

        protected RxImageButton DeleteBtn;
        protected RxImageButton RegisterBtn;
        protected RxImageButton PasswordBtn;
        protected RxLabel PageTitle;
	    /// <summary>
	    /// Birthday picker created in CreateGeneral. Neither layout adds it to the page, but
	    /// OnDayOfBirthChangedEvent still reads it.
	    /// </summary>
	    private RxLabelDatePicker mEntryDayOfBirth;

	    /// <summary>
	    /// Popup header whose BackCommand is the quit command. OnBackButtonPressed also runs that
	    /// command, so both ways of going back behave the same.
	    /// </summary>
	    private MeldaRaPopupHeader HeaderGrid;

        private Command _PasswordCmd;
        private Command _DeleteCmd;

        private ListView _ProfilesListView;
        private Command _SaveCommand;
        private Command _QuitCommand;

        private RxOptionContentView AccountOptionContent;

        private RxLabel _FundingText;
        private RxLabel _PasswordTitleText;
        private RxLabel _NameText;
        private RxLabel _PasswordText;
        private RxLabel _PasswordValidText;

	    /// <summary>
	    /// Language in effect when the layout was built. The quit command puts the app back to this
	    /// language if it has changed since then.
	    /// </summary>
	    private string _OriginalLanguage;

	    protected RxLabelEntry mEntryFirstName;
	    protected RxLabelEntry mEntryLastName;
	    protected RxLabelEntry mEntryEmail;
        protected RxLabelEntry mEntryCurrentPassword;
	    protected RxLabelEntry mEntryPassword;
	    protected RxLabelEntry mEntryPasswordVerify;

	    protected bool _IsReturning;

	    private bool _IsBusy;
		/// <summary>
		/// Each of these properties returns "" while its entry is null. Its setter writes the entry
		/// and raises PropertyChanged only when the entry exists, so nothing is raised if it is set
		/// before CreateGeneral runs.
		/// </summary>
		public string FirstName { get { return mEntryFirstName == null ? "" : mEntryFirstName.ValueText; } set { if (mEntryFirstName != null) { mEntryFirstName.ValueText = value; OnPropertyChanged ("FirstName"); } } }
		public string LastName { get { return mEntryLastName == null ? "" : mEntryLastName.ValueText; } set { if (mEntryLastName != null) { mEntryLastName.ValueText = value; OnPropertyChanged ("LastName"); } } }
		public string Email { get { return mEntryEmail == null ? "" : mEntryEmail.ValueText; } set { if (mEntryEmail != null) { mEntryEmail.ValueText = value; OnPropertyChanged ("Email"); } } }
	    public string CurrentPassword { get { return mEntryCurrentPassword == null ? "" : mEntryCurrentPassword.ValueText; } set { if (mEntryCurrentPassword != null) { mEntryCurrentPassword.ValueText = value; OnPropertyChanged("CurrentPassword"); } } }
        public string Password { get { return mEntryPassword == null ? "" : mEntryPassword.ValueText; } set { if (mEntryPassword != null) { mEntryPassword.ValueText = value; OnPropertyChanged("Password"); } } }
        public string PasswordVerify { get { return mEntryPasswordVerify == null ? "" : mEntryPasswordVerify.ValueText; } set { if (mEntryPasswordVerify != null) { mEntryPasswordVerify.ValueText = value; OnPropertyChanged("PasswordVerify"); } } }

        /// <summary>
        /// Rows for the profile list. FillProfiles replaces this with a new list each time it runs
        /// and points the list view at the new one. The save command iterates whichever list is
        /// current.
        /// </summary>
        private List<ProfileViewModel> _ModelList = new List<ProfileViewModel>();

        public MijnAccount() : base()
		{
            // Must run first: the layout methods bind buttons to the commands and place the
            // entries that this call creates.
            CreateGeneral();

		    if (App.IsPhone)
		    {
                CreatePhone();                
		    }
		    else
		    {
                Create();
            }
		    // Layout-specific texts and the profile list are refreshed whenever the app language
		    // changes (see OnLanguageChanged).
		    App.Instance.OnLanguageChanged += OnLanguageChanged;
		}

        protected virtual void CreateGeneral()
        {
            Title = "Mijn Account";

            // The page draws its own popup header, so the platform navigation bar is hidden.
            NavigationPage.SetHasNavigationBar(this, false);
            
		    // Quit: if the app language differs from _OriginalLanguage (compared ignoring case),
		    // it is restored before the page pops. This means a language picked in the list but
		    // not saved does not stay in effect. An empty _OriginalLanguage skips the restore.
		    _QuitCommand = new Command(async o =>
		    {
		        if (!_ButtonPressed)
		        {
		            _ButtonPressed = true;

		            if (!string.IsNullOrEmpty(_OriginalLanguage) && string.Compare(_OriginalLanguage, App.Instance.Language, true) != 0)
		            {
		                App.Instance.Language = _OriginalLanguage;
		            }

                    await Navigation.PopAsync();


		            _ButtonPressed = false;
                }
		    });
            // Save: copies the first and last name into the account, validates the password
            // fields, and then takes one of two paths. If a new password was entered and matches
            // its confirmation, the change is requested first and profiles are saved only if that
            // request succeeds. If no new password was entered, only the profiles are saved. When
            // validation fails, the code goes straight to the clean-up at the end, so the page
            // stays open with the red field markings. Nothing happens without an account or a
            // connection.
            _SaveCommand = new Command(async o =>
            {
                try
                {
                    Account lAccount = AccountService.Instance.Account;
                    if (!_ButtonPressed && lAccount != null)
                    {
                        _ButtonPressed = true;
                        if (App.Instance.CheckInternet())
                        {
                            // The page is disabled while the request runs. Every exit path below,
                            // including the catch block, turns it back on.
                            IsEnabled = false;
                            // Yields briefly before the loading indicator is shown.
                            await Task.Delay(10);
                            DialogService.ShowLoading("");
                            lAccount.Name = FirstName;
                            lAccount.SurName = LastName;
                            bool lPreferencesChanged = false;
                            bool lLanguageChanged = false;

                            if (CheckInputValid())
                            {
                                // CheckInputValid passes only if all three password fields are
                                // empty or all are filled, match each other and are 8 to 64
                                // characters long. A non-empty Password here therefore means a
                                // fully valid password change.
                                if (Password == PasswordVerify && !string.IsNullOrEmpty(Password))
                                {
                                    // The email is stored in settings before the request is made.
                                    // The failure alert below reads it from there.
                                    AppSettings.LastEnteredEmail = lAccount.Email;
                                    string lResult = await AccountService.Instance.RequestChangePassword(AppSettings.LastEnteredEmail, CurrentPassword, Password);
                                    UserDialogs.Instance.HideLoading();
                                    // A non-empty result from RequestChangePassword means failure.
                                    // The alert is shown and the profiles are left unsaved.
                                    if (!string.IsNullOrEmpty(lResult))
                                    {
                                        int lAuthResult = AccountService.ErrorCode;
                                        await UserDialogs.Instance.AlertAsync(string.Format(Strings.Get("springSecurity.errors.login.fail"), AppSettings.LastEnteredEmail), Strings.Get("settings.resetpassword"), Strings.Get("OK"));
                                    }
                                    else
                                    {
                                        foreach (var lModelView in _ModelList)
                                        {
                                            // A row counts as changed only if its value is
                                            // non-empty and differs from the stored value
                                            // (compared with case). For example, stored "en" and
                                            // row "nl" is a change, while an empty row value never
                                            // is. Every row is still written back with SetProfile,
                                            // whether it changed or not.
                                            if ((string.Compare(lModelView.Value, lAccount.GetProfile(lModelView.Key)) != 0) && !string.IsNullOrEmpty(lModelView.Value))
                                            {
                                                // Language is tracked separately. It goes to Update
                                                // and, after the save, is applied to the running app
                                                // from the stored profile value.
                                                if (string.Compare(lModelView.Key, "pfk_languageeu", true) == 0)
                                                {
                                                    lLanguageChanged = true;
                                                }
                                                lPreferencesChanged = true;
                                            }
                                            lAccount.SetProfile(lModelView.Key, lModelView.Value);
                                        }
                                        // Sends the whole account, including the names set above,
                                        // and tells Update whether the language changed.
                                        await AccountService.Instance.Update(AccountService.Instance.Account, lLanguageChanged);

                                        if (lLanguageChanged)
                                        {
                                            App.Instance.Language = lAccount.GetProfile("pfk_languageeu");
                                        }

                                        DialogService.HideLoading();
                                        if (lPreferencesChanged)
                                        {
                                            // The success toast (shown for 1400) appears only when
                                            // at least one preference really changed. Saving only
                                            // a new password shows none.
                                            DialogService.ShowSuccess(Strings.Get("settings.saved"), 1400);
                                        }
                                        // Stores the new password in the app settings after the
                                        // change succeeded.
                                        AppSettings.LastLoginWW = Password;
                                        IsEnabled = true;
                                        await Navigation.PopAsync();
                                    }
                                }
                                else
                                {
                                    // Same change detection and write-back as the password path,
                                    // used when no new password was entered.
                                    foreach (var lModelView in _ModelList)
                                    {
                                        if ((string.Compare(lModelView.Value, lAccount.GetProfile(lModelView.Key)) != 0) && !string.IsNullOrEmpty(lModelView.Value))
                                        {
                                            if (string.Compare(lModelView.Key, "pfk_languageeu", true) == 0)
                                            {
                                                lLanguageChanged = true;
                                            }
                                            lPreferencesChanged = true;
                                        }
                                        lAccount.SetProfile(lModelView.Key, lModelView.Value);
                                    }
                                    await AccountService.Instance.Update(AccountService.Instance.Account, lLanguageChanged);

                                    if (lLanguageChanged)
                                    {
                                        App.Instance.Language = lAccount.GetProfile("pfk_languageeu");
                                    }

                                    DialogService.HideLoading();
                                    if (lPreferencesChanged)
                                    {
                                        DialogService.ShowSuccess(Strings.Get("settings.saved"), 1400);
                                    }
                                    IsEnabled = true;
                                    await Navigation.PopAsync();
                                }
                            }
                            // Clean-up that runs after every branch inside the internet check:
                            // after a failed validation, after a failed password change, and also
                            // after a successful save has already popped the page.
                            DialogService.HideLoading();
                            IsEnabled = true;
                            _ButtonPressed = false;
                        }
                        else
                        {
                            // Without a connection, the flag stays set for 100 ms before it
                            // clears, which absorbs quick repeated taps.
                            await Task.Delay(100);
                            _ButtonPressed = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception during save is only written to the console. The loading
                    // indicator, page state and tap guard are reset so the user can try again.
                    Console.WriteLine("disabled:" + ex);
                    DialogService.HideLoading();
                    IsEnabled = true;
                    _ButtonPressed = false;
                }
            });
            // Placeholder command: it only shows an alert. In both layouts it is bound to
            // PasswordBtn, which neither layout places on the page.
            _PasswordCmd = new Command(async o =>
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;

                    await Task.Delay(10);
                    DialogService.Alert("Warning", "function not implemented");
                    _ButtonPressed = false;
                }
            });
            // Delete: after a stats entry, a confirm dialog appears on the main thread. If the
            // user confirms, they are prompted for their password. An empty password cancels. A
            // non-empty RequestDeleteAccount result means failure and shows an alert. On success
            // the user is told, signed out, the init page state is reset and two pages are popped
            // off the app navigation stack.
            _DeleteCmd = new Command(async o =>
            {
                await Task.Delay(10);
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    RxStats.LogAction("menuitempressed", "DeleteAccount", "", "", "", "");
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        DialogService.Confirm(Strings.Get("settings.delete.pageheading"), Strings.Get("settings.delete.warningtext"), async pBool =>
                        {
                            if (pBool)
                            {
                                AppSettings.LastEnteredEmail = AccountService.Instance.Account.Email;
                                // The prompt uses a password input type so the entry is masked.
                                PromptResult lResult = await UserDialogs.Instance.PromptAsync(Strings.Get("settings.password.wrong"), Strings.Get("settings.delete.pageheading"), Strings.Get("register.option.yes")
                                    , Strings.Get("settings.cancelbutton"), Strings.Get("login.password.placeholderL"), InputType.Password);
                                if (!string.IsNullOrEmpty(lResult.Value))
                                {
                                    string lRequestResult = await AccountService.Instance.RequestDeleteAccount(AppSettings.LastEnteredEmail, lResult.Value);
                                    UserDialogs.Instance.HideLoading();
                                    if (!string.IsNullOrEmpty(lRequestResult))
                                    {
                                        int lAuthResult = AccountService.ErrorCode;
                                        await UserDialogs.Instance.AlertAsync(Strings.Get("springSecurity.errors.login.fail"), Strings.Get("settings.delete.pageheading"), Strings.Get("register.option.yes"));
                                    }
                                    else
                                    {
                                        await UserDialogs.Instance.AlertAsync(string.Format(Strings.Get("settings.deleteconfirmation"), AppSettings.LastEnteredEmail), Strings.Get("settings.delete.pageheading"), Strings.Get("register.option.yes"));
                                        // Signs out before popping so the pages underneath see the
                                        // signed-out state.
                                        await AccountService.Instance.SignOut();
                                        if (RxInitPage.Instance != null)
                                        {
                                            RxInitPage.Instance.ResetStates();
                                        }
                                        // Pops twice, with a 100 ms pause between, to leave both
                                        // this page and the page below it.
                                        await App.Instance.Navigation.PopAsync();
                                        await Task.Delay(100);
                                        await App.Instance.Navigation.PopAsync();
                                    }
                                }
                            }
                        });
                        // Runs as soon as Confirm returns, not when the user answers. The line
                        // after BeginInvokeOnMainThread also clears the flag once the work is
                        // queued.
                        _ButtonPressed = false;
                    });
                    _ButtonPressed = false;
                }
            });
            // Heading that FillProfiles fills with the account username.
            _NameText = FactoryControls.CreateFormattedText("", RxFonts.FontnameTitle, RxFonts.FontsizeXL, RxColors.DESKTOP_TEXT_COLOR);
            _NameText.HorizontalOptions = LayoutOptions.Start;
            _NameText.VerticalOptions = LayoutOptions.FillAndExpand;
            _NameText.LineBreakMode = LineBreakMode.WordWrap;
            // Each label entry gets a change handler that clears the red error marking
            // CheckInputValid may have set on it.
            mEntryFirstName = FactoryControls.CreateLabelEntry(Strings.Firstname, "", Strings.EntryFirstname, OnFirstNameChangedEvent);
            mEntryLastName = FactoryControls.CreateLabelEntry(Strings.Lastname, "", Strings.EntryLastname, OnLastNameChangedEvent);
            // This entry lowercases its own value on every change (see OnEmailChangedEvent). Both
            // layouts also disable it and dim it to half opacity.
            mEntryEmail = FactoryControls.CreateEmailLabelEntry(Strings.EmailAddres, "", Strings.EntryEmail, OnEmailChangedEvent);
            mEntryCurrentPassword = FactoryControls.CreatePasswordLabelEntry("", "", Strings.Get("settings.currentpassword.placeholder"), OnCurrentPasswordEvent);
            mEntryPassword = FactoryControls.CreatePasswordLabelEntry("", "", Strings.Get("settings.newpassword.placeholder"), OnPasswordChangedEvent);
            mEntryPasswordVerify = FactoryControls.CreatePasswordLabelEntry("", "", Strings.Get("settings.retypepassword.placeholder"), OnPasswordVerifyChangedEvent);
            // Starts at today's date. OnDayOfBirthChangedEvent compares later values with the
            // account birthday.
            mEntryDayOfBirth = FactoryControls.CreateDateLabelEntry(Strings.DayOfBirth, DateTime.Now, OnDayOfBirthChangedEvent);

            // Sets the keyboard order: first name, last name, email, current, new, confirm.
            // Completing the confirm field just closes the keyboard.
            mEntryFirstName.Next = mEntryLastName;
		    mEntryLastName.Next = mEntryEmail;
            mEntryEmail.Next = mEntryCurrentPassword;
            mEntryCurrentPassword.Next = mEntryPassword;
            mEntryPassword.Next = mEntryPasswordVerify;
            mEntryPasswordVerify.Entry.Completed += (sender, e) => mEntryPasswordVerify.Entry.Unfocus();
        }

        /// <summary>
        /// Tablet layout. A scrolling settings panel sits above a button row with Delete on the
        /// left and Save on the right. This is framed by the formatted screen grid, with the header
        /// across the top.
        /// </summary>
        protected virtual void Create()
        {
            // Taken before any profile editing can happen, so quit can restore it.
            _OriginalLanguage = App.Instance.Language;

            HeaderGrid = FactoryControls.CreatePopupHeader();
            HeaderGrid.BackCommand = _QuitCommand;

            // Delete and Save share a row. Both are set to Fill below, so the later Fill overrides
            // the earlier End on the save button.
            DeleteBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.deletebutton"), _DeleteCmd);

            RegisterBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.savebutton"), _SaveCommand);
            RegisterBtn.HorizontalOptions = LayoutOptions.End;

            PasswordBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.newpassword.placeholder"), _PasswordCmd); PasswordBtn.HorizontalOptions = LayoutOptions.Fill; PasswordBtn.IsVisible = true;

            RegisterBtn.HorizontalOptions = LayoutOptions.Fill;
            DeleteBtn.HorizontalOptions = LayoutOptions.Fill;
            PasswordBtn.VerticalOptions = LayoutOptions.Fill;

            PasswordBtn.ButtonColor = RxColors.SIGNIN_PASSWORD;
            RegisterBtn.ButtonColor = RxColors.SIGNIN_LOGIN;
            DeleteBtn.ButtonColor = RxColors.REGISTER_BACK;

            // This title is never added to the layout, but its text is set to the account name at
            // the end of this method.
            PageTitle = FactoryControls.CreateTitle(Strings.PleaseRegisterTitle);
            _FundingText = FactoryControls.CreateFormattedText(Strings.Get("settings.fundingtext"), RxFonts.FontnameThin, RxFonts.FontsizeM, RxColors.DESKTOP_TEXT_COLOR);
            _FundingText.HorizontalOptions = LayoutOptions.Center;
            _FundingText.VerticalOptions = LayoutOptions.FillAndExpand;
            _FundingText.LineBreakMode = LineBreakMode.WordWrap;

            _PasswordTitleText = FactoryControls.CreateFormattedText(Strings.Get("settings.resetpassword"), RxFonts.FontnameThick, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordTitleText.HorizontalOptions = LayoutOptions.Start;
            _PasswordTitleText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordTitleText.LineBreakMode = LineBreakMode.WordWrap;

            // The trailing newline adds a blank line under the prompt in this layout.
            // OnLanguageChanged resets the text without it.
            _PasswordText = FactoryControls.CreateFormattedText(Strings.Get("settings.password.prompt") + "\n", RxFonts.FontnameThin, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordText.HorizontalOptions = LayoutOptions.Start;
            _PasswordText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordText.LineBreakMode = LineBreakMode.WordWrap;

            // Password length hint. It turns red when CheckInputValid rejects a length and goes
            // back to the normal color when either new-password field changes.
            _PasswordValidText = FactoryControls.CreateFormattedText(Strings.Get("registerCommand.password.minSize.notmet") + "\n", RxFonts.FontnameThin, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordValidText.HorizontalOptions = LayoutOptions.Start;
            _PasswordValidText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordValidText.LineBreakMode = LineBreakMode.WordWrap;

            // The image path depends on the platform: iOS loads from an images folder, other
            // platforms load by bare name.
            Image lLogo = new Image()
            {
                Source = App.IOS ? RxImageSource.FromFile("images/eu.png") : RxImageSource.FromFile("eu.png"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleUniform(138),
                HeightRequest = ModelSettings.ScaleUniform(90),
            };

            // RetainElement keeps the cells that are created. The height is fixed at 11 large
            // label heights, so the list does not size itself to its rows.
            _ProfilesListView = new RxListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = new DataTemplate(typeof(ProfileViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Bouncing = false,
                BackgroundColor = Color.Transparent,
                HeightRequest = RxFonts.LabelSizeL * 11
            };

            // Selection is cleared right away (see OnSelection), so rows act as editors rather
            // than selectable items.
            _ProfilesListView.ItemSelected += OnSelection;

            // Must run after the list view exists so that FillProfiles can point it at the new row
            // list.
            FillProfiles();

            AccountOptionContent = new RxOptionContentView
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding*2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("settings.pageheading"),
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingLarge),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                TitleHorizontalOptions = LayoutOptions.Start,
                ContentView = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Padding = new Thickness(ModelSettings.ScaleUniform(20), ModelSettings.ScaleUniform(20)),

                        VerticalOptions = LayoutOptions.Fill,

                        Children =
                        {
                            _NameText,
                            new ContentView{ HeightRequest = Preferences._Padding},
                            _ProfilesListView,
                            new ContentView{ HeightRequest = Preferences._Padding},
                            _PasswordTitleText,
                             _PasswordText,
                            new ContentView{ HeightRequest = Preferences._Padding},

                            mEntryCurrentPassword,
                            mEntryPassword,
                            mEntryPasswordVerify,
                            _PasswordValidText,
                            
                            new ContentView{ HeightRequest = Preferences._Padding},

                            lLogo,
                            _FundingText
                        }
                    }
                }
            };
            AccountOptionContent.HideTitleBkg(true);
            
            // Three rows: a fixed top gap, a star-sized row holding the settings panel across both
            // columns, and a fixed button row. Example: with the view at 1000 high, a top gap of
            // 20 and a button row of 80, the panel gets the remaining 900. The IsPhone checks give
            // no padding and 1-unit column spacing on phones.
            Grid lGridBtns = new Grid
            {
                Padding = App.IsPhone ? new Thickness(0, 0) : new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
                RowSpacing = (double)0,
                ColumnSpacing = App.IsPhone ? (double)1 : Preferences._PaddingXLarge,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = 
                {
                    new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(ModelSettings.ScaleY(80), GridUnitType.Absolute) },
                },
                ColumnDefinitions = {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                }
            };            

            // The arguments are left, right, top, bottom. The panel covers columns 0 to 1 of row
            // 1. Each button then takes one column of row 2.
            lGridBtns.Children.Add(AccountOptionContent, 0, 2, 1, 2);
            lGridBtns.Children.Add(DeleteBtn, 0, 2);
            lGridBtns.Children.Add(RegisterBtn, 1, 2);

            ScreenGrid = FactoryControls.CreateFormattedScreenGrid();
            // The header spans columns 0 to 2 of row 0, and the button grid goes into column 1 of
            // row 1. The optional menu panel covers row 1 across all columns, over the content.
            ScreenGrid.Children.Add(HeaderGrid, 0, 3, 0, 1);            
            ScreenGrid.Children.Add(lGridBtns, 1, 1);            
            if (HeaderGrid.MenuPanel != null)
            {
                ScreenGrid.Children.Add(HeaderGrid.MenuPanel, 0, 3, 1, 2);
            }
            Content = ScreenGrid;
            // Reads AccountService.Instance.Account.Name with no null check on the account.
            PageTitle.Text = AccountService.Instance.Account.Name;

            // The command was already passed when the button was created, so this assigns the same
            // save command again.
            RegisterBtn.Command = _SaveCommand;

            // add again to have top on top...
            ScreenGrid.Children.Add(HeaderGrid, 0, 3, 0, 1);

            // custom code to update disable status of email 
            if (mEntryEmail != null)
            {
                // The email is shown but cannot be edited.
                mEntryEmail.IsEnabled = false;
                mEntryEmail.Opacity = 0.5;
            }
        }

        /// <summary>
        /// Phone layout. Its content matches the tablet layout, but it has a shorter list (9 label
        /// heights, StartAndExpand), no spacer before the password entries, a centered password
        /// prompt without the trailing newline, and a button row that uses the default button
        /// height. The default screen grid has a single column, so the header goes in row 0 and the
        /// button grid in row 1.
        /// </summary>
        protected virtual void CreatePhone()
        {
            _OriginalLanguage = App.Instance.Language;

            HeaderGrid = FactoryControls.CreatePopupHeader();
            HeaderGrid.BackCommand = _QuitCommand;

            DeleteBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.deletebutton"), _DeleteCmd);

            RegisterBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.savebutton"), _SaveCommand);
            RegisterBtn.HorizontalOptions = LayoutOptions.End;

            PasswordBtn = FactoryControls.CreateDefaultButton(Strings.Get("settings.newpassword.placeholder"), _PasswordCmd); PasswordBtn.HorizontalOptions = LayoutOptions.Fill; PasswordBtn.IsVisible = true;

            RegisterBtn.HorizontalOptions = LayoutOptions.Fill;
            DeleteBtn.HorizontalOptions = LayoutOptions.Fill;
            PasswordBtn.VerticalOptions = LayoutOptions.Fill;

            PasswordBtn.ButtonColor = RxColors.SIGNIN_PASSWORD;
            RegisterBtn.ButtonColor = RxColors.SIGNIN_LOGIN;
            DeleteBtn.ButtonColor = RxColors.REGISTER_BACK;

            PageTitle = FactoryControls.CreateTitle(Strings.PleaseRegisterTitle);
            _FundingText = FactoryControls.CreateFormattedText(Strings.Get("settings.fundingtext"), RxFonts.FontnameThin, RxFonts.FontsizeM, RxColors.DESKTOP_TEXT_COLOR);
            _FundingText.HorizontalOptions = LayoutOptions.Center;
            _FundingText.VerticalOptions = LayoutOptions.FillAndExpand;
            _FundingText.LineBreakMode = LineBreakMode.WordWrap;

            _PasswordTitleText = FactoryControls.CreateFormattedText(Strings.Get("settings.resetpassword"), RxFonts.FontnameThick, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordTitleText.HorizontalOptions = LayoutOptions.Start;
            _PasswordTitleText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordTitleText.LineBreakMode = LineBreakMode.WordWrap;
            _PasswordText = FactoryControls.CreateFormattedText(Strings.Get("settings.password.prompt"), RxFonts.FontnameThin, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordText.HorizontalOptions = LayoutOptions.Center;
            _PasswordText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordText.LineBreakMode = LineBreakMode.WordWrap;
            _PasswordValidText = FactoryControls.CreateFormattedText(Strings.Get("registerCommand.password.minSize.notmet") + "\n", RxFonts.FontnameThin, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordValidText.HorizontalOptions = LayoutOptions.Start;
            _PasswordValidText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordValidText.LineBreakMode = LineBreakMode.WordWrap;

            Image lLogo = new Image()
            {
                Source = App.IOS ? RxImageSource.FromFile("images/eu.png") : RxImageSource.FromFile("eu.png"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = ModelSettings.ScaleUniform(138),
                HeightRequest = ModelSettings.ScaleUniform(90),
            };
            // Shorter than the tablet list, and set to StartAndExpand so it can take leftover
            // vertical space in the stack.
            _ProfilesListView = new RxListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = new DataTemplate(typeof(ProfileViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                Bouncing = false,
                BackgroundColor = Color.Transparent,
                HeightRequest = RxFonts.LabelSizeL * 9
            };

            _ProfilesListView.ItemSelected += OnSelection;

            FillProfiles();

            AccountOptionContent = new RxOptionContentView
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("settings.pageheading"),
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingLarge),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                TitleHorizontalOptions = LayoutOptions.Start,
                ContentView = new ScrollView
                {
                    Content = new StackLayout
                    {
                        Padding = new Thickness(ModelSettings.ScaleUniform(20), ModelSettings.ScaleUniform(20)),

                        VerticalOptions = LayoutOptions.Fill,

                        Children =
                        {
                            _NameText,
                            new ContentView{ HeightRequest = Preferences._Padding},
                            _ProfilesListView,
                            new ContentView{ HeightRequest = Preferences._Padding},
                            _PasswordTitleText,
                             _PasswordText,
                            mEntryCurrentPassword,
                            mEntryPassword,
                            mEntryPasswordVerify,
                            _PasswordValidText,
                            new ContentView{ HeightRequest = Preferences._Padding},
                            
                            lLogo,
                            _FundingText
                        }
                    }
                }
            };
            AccountOptionContent.HideTitleBkg(true);
            // Build the page.
            Grid lGridBtns = new Grid
            {
                Padding = App.IsPhone ? new Thickness(0, 0) : new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
                RowSpacing = (double)0,
                ColumnSpacing = App.IsPhone ? (double)1 : Preferences._PaddingXLarge,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions = 
                {
                    new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Preferences._DefaultButtonHeight, GridUnitType.Absolute) },
                },
                ColumnDefinitions = {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star) },
                }
            };

            lGridBtns.Children.Add(AccountOptionContent, 0, 2, 1, 2);
            lGridBtns.Children.Add(DeleteBtn, 0, 2);
            lGridBtns.Children.Add(RegisterBtn, 1, 2);

            // The default screen grid is laid out in one column. The optional menu panel shares
            // row 1 with the content and overlays it.
            ScreenGrid = FactoryControls.CreateDefaultScreenGrid();
            ScreenGrid.Children.Add(HeaderGrid, 0, 0);
            ScreenGrid.Children.Add(lGridBtns, 0, 1);
            if (HeaderGrid.MenuPanel != null)
            {
                ScreenGrid.Children.Add(HeaderGrid.MenuPanel, 0, 1);
            }
            Content = ScreenGrid;
            PageTitle.Text = AccountService.Instance.Account.Name;

            RegisterBtn.Command = _SaveCommand;

            // custom code to update disable status of email 
            if (mEntryEmail != null)
            {
                mEntryEmail.IsEnabled = false;
                mEntryEmail.Opacity = 0.5;
            }
        }

	    /// <summary>
	    /// Each appearance is logged for stats, and the returning flag is reset.
	    /// </summary>
	    protected override void OnAppearing()
	    {
            RxStats.LogPage("MyAccount page");
			
            base.OnAppearing();

            _IsReturning = false;
		}

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Turns ModelSettings.OnBackPressedEnabled off when the page disappears.
            ModelSettings.OnBackPressedEnabled = false;
        }

	    /// <summary>
	    /// Clears the selection right after a row is picked so that no highlight remains and the
	    /// same row can be picked again. Setting null raises ItemSelected again, which lands here
	    /// and sets null once more.
	    /// </summary>
	    private void OnSelection(object pObject, SelectedItemChangedEventArgs pArgs)
	    {
	        if (_ProfilesListView != null)
	        {
	            _ProfilesListView.SelectedItem = null;
	        }
	    }

	    /// <summary>
	    /// Copies the account into the entries and the heading, then builds a new row list. The
	    /// three keys pfk_languageeu, pfk_smokereu and pfk_drinkereu are first added with their
	    /// table defaults if the account lacks them. Every key containing "pfk_language" shows the
	    /// current app language rather than the stored value. pfk_ageeu and pfk_gendereu are left
	    /// out. Any other key shows its stored string, or the table default when that string is
	    /// empty or the stored value is not a string.
	    /// </summary>
	    private void FillProfiles()
	    {
	        if (AccountService.Instance.Account == null)
	            return;
	        FirstName = AccountService.Instance.Account.Name;
	        LastName = AccountService.Instance.Account.SurName;
	        Email = AccountService.Instance.Account.Email;
	        if (_NameText != null)
	        {
	            _NameText.Text = AccountService.Instance.Account.Username;
	        }

	        // A new list is built instead of clearing the old one. Each ProfileViewModel is given
	        // this same list.
	        _ModelList = new List<ProfileViewModel>();
            if (AccountService.Instance.Account != null)
	        {
                Dictionary<string, object> lList = AccountService.Instance.Account.GetProfiles();
                foreach (string lKey in new string[] { "pfk_languageeu", "pfk_smokereu", "pfk_drinkereu" })
                {
                    if (!lList.ContainsKey(lKey))
                    {
	                    // This writes the defaults into the dictionary that GetProfiles returned
	                    // before it is iterated, so the new keys also get rows.
	                    lList[lKey] = Profiles.Table[lKey].DefaultValue;
                    }
	            }	            
                foreach (var lPair in lList)
                {
                    if (lPair.Key.Contains("pfk_language"))
                    {
                        _ModelList.Add(new ProfileViewModel(lPair.Key, App.Instance.Language, _ModelList, false));
                    } 
                    else if ((lPair.Key != "pfk_ageeu") && (lPair.Key != "pfk_gendereu"))
                    {
                        string lDefaultValue = lPair.Value as string;
                        // Example: a stored value of "" or a non-string such as 1 fails the `as
                        // string` test, so the row shows Profiles.Table[key].DefaultValue instead.
                        _ModelList.Add(new ProfileViewModel(lPair.Key, string.IsNullOrEmpty(lDefaultValue) ? Profiles.Table[lPair.Key].DefaultValue : lDefaultValue, _ModelList, false));
                    }
                }
            }
	        if (_ProfilesListView != null)
	        {
	            // The list view is pointed at the new list, because replacing _ModelList does not
	            // update a view bound to the old one.
	            _ProfilesListView.ItemsSource = _ModelList;
            }
        }

        /// <summary>
        /// Pops only when there is a page below this one. Otherwise nothing is popped and the
        /// situation is reported.
        /// </summary>
        public async void InternalReturn()
		{
		    if (Navigation.NavigationStack.Count > 1)
		    {
                await Navigation.PopAsync();
		    }
		    else
		    {
		        RxInsights.Report(new Exception("Navigation Stack near empty"));
		    }
		}

		public void Update()
		{

		}

		/// <summary>
		/// The change handlers below undo a red " *" marking from CheckInputValid by restoring the
		/// normal color and plain label text.
		/// </summary>
		void OnFirstNameChangedEvent(String pText)
		{
			if (mEntryFirstName != null)
			{
                mEntryFirstName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.Text = Strings.Firstname;
			}
		}

	    void OnLastNameChangedEvent(String pText)
		{
			if (mEntryLastName != null)
			{
				mEntryLastName.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryLastName.Text = Strings.Lastname;
			}
		}

		void OnEmailChangedEvent(String pText)
		{
			if (mEntryEmail != null)
			{
				mEntryEmail.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryEmail.Text = Strings.EmailAddres;
			    mEntryEmail.ValueText = pText?.ToLower() ?? "";
			}
		}

	    void OnCurrentPasswordEvent(String pText)
	    {
	        if (mEntryCurrentPassword != null)
	        {
	            mEntryCurrentPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
	            mEntryCurrentPassword.Text = Strings.Password;
	        }
	    }

        void OnPasswordChangedEvent(String pText)
		{
			if (mEntryPassword != null)
			{
				mEntryPassword.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPassword.Text = Strings.Password;
                // The length hint goes back to the normal color as soon as the new password is
                // edited.
                _PasswordValidText.TextColor = RxColors.DESKTOP_TEXT_COLOR;
            }
		}

		void OnPasswordVerifyChangedEvent(String pText)
		{
			if (mEntryPasswordVerify != null)
			{
				mEntryPasswordVerify.TextColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryPasswordVerify.Text = Strings.PasswordVerify;
			    _PasswordValidText.TextColor = RxColors.DESKTOP_TEXT_COLOR;
			}
		}

        /// <summary>
        /// Marks the birthday label blue when the picked date differs from the account birthday. It
        /// does nothing without an account or while the picker holds DateTime.MinValue.
        /// </summary>
        void OnDayOfBirthChangedEvent(DateTime pDate)
        {
			if (mEntryDayOfBirth != null
			    && AccountService.Instance.Account != null
			    && mEntryDayOfBirth.Value != DateTime.MinValue)
			{
                if (mEntryDayOfBirth.Value.CompareTo(AccountService.Instance.Account.Birthday) != 0)
				{
					mEntryDayOfBirth.TextColor = Color.Blue;
					mEntryDayOfBirth.Text = Strings.DayOfBirth;
				}
			}
		}

		/// <summary>
		/// Returns true without checking anything when all three password fields are empty, so a
		/// profile-only save passes. When any field is filled, every empty field is marked red with
		/// " *". A mismatch, or a length outside 8 to 64, clears both new-password fields. Example:
		/// new "abc123" with the same confirm is 6 characters, so both are cleared, marked red and
		/// the length hint turns red.
		/// </summary>
		bool CheckInputValid()
		{
		    bool lResult = true;

	        if (!string.IsNullOrEmpty(CurrentPassword) || !string.IsNullOrEmpty(Password) || !string.IsNullOrEmpty(PasswordVerify))
            {
                if (string.IsNullOrEmpty(CurrentPassword))
                {                
	                if (mEntryCurrentPassword != null)
	                {
	                    mEntryCurrentPassword.TextColor = Color.Red;
	                    mEntryCurrentPassword.Text = Strings.Get("settings.currentpassword.placeholder") + " *";
	                }
                    lResult = false;                
                }
	            if (string.IsNullOrEmpty(Password))
	            {                
	                if (mEntryPassword != null)
	                {
	                    mEntryPassword.TextColor = Color.Red;
	                    mEntryPassword.Text = Strings.Get("settings.newpassword.placeholder") + " *";
	                }
	                lResult = false;
	            }
	            if (string.IsNullOrEmpty(PasswordVerify))
	            {                
	                if (mEntryPasswordVerify != null)
	                {
	                    mEntryPasswordVerify.TextColor = Color.Red;
	                    mEntryPasswordVerify.Text = Strings.Get("settings.retypepassword.placeholder") + " *";
	                }
	                lResult = false;
	            }
	            else if (PasswordVerify.CompareTo(Password) != 0)
	            {
	                // The new-password field is left alone if it is already red, which keeps its
	                // "required" marking from the empty check above. The confirm field is always
	                // cleared.
	                if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
	                {
	                    mEntryPassword.ValueText = "";
	                    mEntryPassword.TextColor = Color.Red;
	                    mEntryPassword.Text = Strings.Password + " *";
	                }
	                if (mEntryPasswordVerify != null)
	                {
	                    mEntryPasswordVerify.ValueText = "";
	                    mEntryPasswordVerify.TextColor = Color.Red;
	                    mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
	                }
	                lResult = false;
	            }
	            else if (PasswordVerify.CompareTo(Password) == 0)
	            {
	                // 8 and 64 characters are both accepted. 7 and 65 are rejected.
	                if (Password.Length < 8 || Password.Length > 64)
	                {
	                    if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
	                    {
	                        mEntryPassword.ValueText = "";
	                        mEntryPassword.TextColor = Color.Red;
	                        mEntryPassword.Text = Strings.Password + " *";
	                    }
	                    if (mEntryPasswordVerify != null)
	                    {
	                        mEntryPasswordVerify.ValueText = "";
	                        mEntryPasswordVerify.TextColor = Color.Red;
	                        mEntryPasswordVerify.Text = Strings.PasswordVerify + " *";
	                    }
	                    lResult = false;
	                    _PasswordValidText.TextColor = Color.Red;
	                }
	            }
	        }
	        return lResult;
		}

		/// <summary>
		/// Thin wrapper: returns what AccountService.Login reports for this account.
		/// </summary>
		private async Task<bool> SignIn(Account pAccount)
		{
			return await AccountService.Instance.Login(pAccount);
		}

		/// <summary>
		/// Registers a new account built from the entries, using the email as username, and then
		/// signs in with it. It returns at once while _IsBusy is set. If registration fails, it
		/// shows the uniqueness error. If sign-in fails, it shows the login error. The loading
		/// indicator is hidden only after a successful sign-in. Exceptions are reported, and
		/// _IsBusy is cleared on every path past the guard.
		/// </summary>
		async Task ExecuteSignUpUserCommand()
		{
			if (_IsBusy)
			{
				return;
			}

            var account = new Account
            {
                Username = Email,
                Password = Password,
                Email = Email,
                Name = FirstName,
                SurName = LastName,
                Language = App.Instance.Language
            };

            try
			{
                DialogService.ShowLoading(Strings.CreatingAccount);
                if (App.Instance.CheckInternet())
                {
                    bool b = await CreateAccount(account);
                    if (!b)
                    {
                        UserDialogs.Instance.AlertAsync(Strings.Get("registerCommand.username.unique"), Strings.ErrorTitle, Strings.OK);
                    }
                    else
                    {
                        // Marks the account as created on the service before signing in with the
                        // same credentials.
                        AccountService.Instance._IsAccountCreated = true;

                        if (await SignIn(account))
                        {
                            DialogService.HideLoading();
                        }
                        else
                        {
                            UserDialogs.Instance.AlertAsync(Strings.Get("springSecurity.errors.login.fail"), Strings.ErrorTitle, Strings.OK);
                        }
                    }
                }
			}
			catch (Exception ex)
			{
                RxInsights.Report(ex);
			}
            _IsBusy = false;
        }

		/// <summary>
		/// Thin wrapper: returns what AccountService.Register reports.
		/// </summary>
		private async Task<bool> CreateAccount(Account account)
		{
			return await AccountService.Instance.Register(account);
		}

        private bool IsValidEmail(string pStr)
        {
            try
            {
				Match match = Regex.Match(pStr, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,4})+)$");
                if (match.Success)
                {
                    Console.WriteLine("match results: " + match.Groups[1].Value);
                }
                else
                {
                    Console.WriteLine("match failed ");
                }
                return match.Success;
			}
			catch (Exception ex)
			{
                Console.WriteLine("Exception: " + ex);
                return pStr.Contains("@")
					&& pStr.IndexOf('@') > 0
					&& pStr.IndexOf('@') < (pStr.Length - 1);
			}
        }

		/// <summary>
		/// Reapplies localized texts to every control that exists, using null checks because some
		/// are built only by the layout methods. It then rebuilds the profile rows so the language
		/// row shows the new language.
		/// </summary>
		private void OnLanguageChanged(Object pObject, EventArgs pArgs)
		{
			if (DeleteBtn != null)
			{
                DeleteBtn.Text = Strings.Get("settings.deletebutton");
            }
            if (RegisterBtn != null)
            {
                RegisterBtn.Text = Strings.Get("settings.savebutton");
            }
            if (PasswordBtn != null)
            {
                PasswordBtn.Text = Strings.Get("settings.newpassword.placeholder");
            }
            if (_FundingText != null)
            {
                _FundingText.Text = Strings.Get("settings.fundingtext");
            }
            if (_PasswordTitleText != null)
            {
                _PasswordTitleText.Text = Strings.Get("settings.resetpassword");
            }
            if (_PasswordText != null)
            {
                _PasswordText.Text = Strings.Get("settings.password.prompt");
            }
            if (mEntryCurrentPassword != null)
            {
                mEntryCurrentPassword.Placeholder = Strings.Get("settings.currentpassword.placeholder");
            }
            if (mEntryPassword != null)
            {
                mEntryPassword.Placeholder = Strings.Get("settings.newpassword.placeholder");
            }
            if (mEntryPasswordVerify != null)
            {
                mEntryPasswordVerify.Placeholder = Strings.Get("settings.retypepassword.placeholder");
            }
            FillProfiles();
		}

        /// <summary>
        /// Hardware back runs the header's back command, which is the quit command with its
        /// language restore. Returning true stops the platform from popping the page as well.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if ((HeaderGrid != null) && (HeaderGrid.BackCommand != null))
            {
                HeaderGrid.BackCommand.Execute(this);
            }
            return true;
        }
    }
}
