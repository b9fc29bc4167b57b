/*
 * Builds and runs the account registration screen: a form for user name, email and two password
 * fields, a list of profile defaults, a link to the terms and a terms checkbox that enables the
 * register button. Tapping register validates the form. Then, on the main thread, it checks that
 * the name and the email are both free, registers an Account that carries the profile values,
 * signs it in and pops the page. A separate command prompts for an email and requests a
 * confirmation code for it. All button commands share the _ButtonPressed flag, so a second tap is
 * ignored while one is still running. The entry properties read through the RxLabelEntry controls
 * and return "" until Create has built them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Forms;
using BelmeTix;
using Acr.UserDialogs;

namespace MeldaRa
{
	/// <summary>
	/// Register.
	/// </summary>
	internal class RegistrerPage : ContentPage
	{
        /// <summary>
        /// Shared re-entry guard for every command on this page (return, accept, confirm-code,
        /// terms link, terms checkbox); each command returns at once while it is set and clears it
        /// when it finishes.
        /// </summary>
        protected bool _ButtonPressed = false;
        protected Grid      ScreenGrid;
        protected RxImageButton CancelBtn;
        protected RxImageButton RegisterBtn;
        protected RxLabel   PageTitle;
        private Command		_ReturnCmd;
		private Command		_AcceptCmd;
        private Command     _PasswordCmd;
        protected RxOptionContentView ProfielOptionContent;
        private Image       _Head;
        private RxListView      _ProfilesListView;
        private RxImageButton      EULABtn;
        private RxToggleImage  EULAConfirm;
        protected RxLabelEntry        mEntryFirstName;
		protected RxLabelEntry        mEntryLastName;
		protected RxLabelEntry        mEntryEmail;
		protected RxLabelEntry        mEntryPassword;
		protected RxLabelEntry        mEntryPasswordVerify;
        /// <summary>
        /// Hint text about password length; the password change handlers and CheckInputValid
        /// recolour it alongside the password entries.
        /// </summary>
        protected RxLabel    _PasswordValidText;
        /// <summary>
        /// Reset to false each time the page appears.
        /// </summary>
        protected bool _IsReturning = false;
        /// <summary>
        /// Checked and cleared by ExecuteSignUpUserCommand.
        /// </summary>
        private bool _IsBusy = false;


        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
		public string FirstName
		{
			// Returns "" rather than null while the entry is not built yet, so validation treats
			// an unbuilt form as empty.
			get
			{
                if(mEntryFirstName == null) return "";
				return mEntryFirstName.ValueText;
			}
			// Writes into the entry and raises PropertyChanged only when the entry exists; before
			// Create runs the assignment is silently dropped.
			set
			{
                if(mEntryFirstName != null)
                {
				    mEntryFirstName.ValueText = value;
				    OnPropertyChanged("FirstName");
                }
			}
		}


        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
		public string LastName
		{
			get
			{
                if(mEntryLastName == null) return "";
				return mEntryLastName.ValueText;
			}
			set
			{
                if(mEntryLastName != null)
                {
				    mEntryLastName.ValueText = value;
				    OnPropertyChanged("LastName");
                }
			}
		}


        /// <summary>
        /// Gets or sets the email.
        /// </summary>
        /// <value>The email.</value>
		public string Email
		{
			get
			{
                if(mEntryEmail == null) return "";
				return mEntryEmail.ValueText;
			}
			set
			{
                if(mEntryEmail != null)
                {
				    mEntryEmail.ValueText = value;
				    OnPropertyChanged("Email");
                }
			}
		}


        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        /// <value>The password.</value>
		public string Password
		{
			get
			{
                if(mEntryPassword == null) return "";
				return mEntryPassword.ValueText;
			}
			set
			{
                if(mEntryPassword != null)
                {
				    mEntryPassword.ValueText = value;
				    OnPropertyChanged("Password");
                }
			}
		}


        /// <summary>
        /// Gets or sets the password confirm.
        /// </summary>
        /// <value>The password confirm.</value>
		public string PasswordVerify
		{
			get
			{
                if(mEntryPasswordVerify == null) return "";
				return mEntryPasswordVerify.ValueText;
			}
			set
			{
                if(mEntryPasswordVerify != null)
                {
				    mEntryPasswordVerify.ValueText = value;
				    OnPropertyChanged("PasswordVerify");
                }
			}
		}

        /// <summary>
        /// Profile view models shown in _ProfilesListView; FillProfiles replaces this list, and the
        /// accept command copies each Key/Value pair into the new Account.
        /// </summary>
        private List<ProfileViewModel> _ModelList = new List<ProfileViewModel>();


        /// <summary>
        /// Initializes a new instance of the <see cref="MeldaRa.RegistrerPage"/> class.
        /// </summary>
		public RegistrerPage()
		{
            // The commands below are created before Create or CreatePhone runs, because the layout
            // code binds buttons and the popup header to _ReturnCmd and _AcceptCmd.
            Title = "Registreren";
            NavigationPage.SetHasNavigationBar(this,false);
			// Back command: pops this page, with _ButtonPressed blocking a double pop while the
			// navigation awaits.
			_ReturnCmd = new Command(async (o) =>
			{
			    if(_ButtonPressed) return;
			    _ButtonPressed = true;
                await Navigation.PopAsync();
			    _ButtonPressed = false;
			});

            // Register command: internet check, then form validation, then (on the main thread)
            // name check, email check, account creation, sign-in and navigation back.
            _AcceptCmd = new Command(async (o) =>
            {
			    if(_ButtonPressed) return;
			    _ButtonPressed = true;
				// Without a connection the guard is released at once, so the user can tap again
				// later.
				if (!App.Instance.CheckInternet())
				{
			    	_ButtonPressed = false;
					return;
				}
		        await Task.Delay(10);
		        string vErrorStr;
		        // CheckInputValid also paints the failing fields red; vErrorStr holds the message
		        // of the last failing check.
		        if (CheckInputValid(out vErrorStr))
		        {
					UserDialogs.Instance.ShowLoading(Strings.Registreren);
		            // The whole remote chain runs inside this dispatched block, and _ButtonPressed
		            // is only cleared at its end, so the other buttons stay blocked until
		            // registration has finished or been refused.
		            Device.BeginInvokeOnMainThread(async () =>
		            {
                        // The name check is made against FirstName, which is also the value used
                        // as Username in the Account below.
                        bool vIsTaken = await AccountService.Instance.AccountNameExists(FirstName);
                        if (vIsTaken)
                        {
                            UserDialogs.Instance.HideLoading();
                            await UserDialogs.Instance.AlertAsync(Strings.Get("registerCommand.username.unique"), "", Strings.OK);
                        }
                        else
                        {
                            // The email is only checked once the name is known to be free; either
                            // conflict hides the loading indicator and shows the matching "unique"
                            // message.
                            bool vEmailIsTaken = await AccountService.Instance.AccountEmailExists(Email);
                            if(vEmailIsTaken)
                            {
		                        UserDialogs.Instance.HideLoading();
		                        await UserDialogs.Instance.AlertAsync(Strings.Get("registerCommand.email.unique"), "", Strings.OK);
                            }
                            else
                            {
                                // Username and Name both come from the single user name entry;
                                // Platform, Culture and Language describe the device and app
                                // settings at registration time.
                                Account vAccount = new Account()
                                {
                                    Username    = FirstName,
                                    Password    = Password,
                                    Email       = Email,
                                    Name        = FirstName,
                                    SurName     = LastName,
                                    Platform    = Device.RuntimePlatform,
                                    Culture     = App.Instance.Culture.NativeName,
                                    Language    = App.Instance.Language
                                };

                                // Each profile default from FillProfiles is stored on the account
                                // before SaveProfiles, so the profiles go along with the Register
                                // call.
                                foreach (ProfileViewModel vModel in _ModelList)
                                {
				    			    vAccount.SetProfile(vModel.Key, vModel.Value);
                                }
                                vAccount.SaveProfiles();

                                DialogService.ShowLoading(Strings.CreatingAccount);
                                // Register must succeed before Login is tried; the created flag on
                                // AccountService is set between the two.
                                if (await CreateAccount(vAccount))
                                {
                                    AccountService.Instance._IsAccountCreated = true;
                                    if(await SignIn(vAccount))
                                    {
                                        // After a successful sign-in the init page, if one exists,
                                        // resets its states before this page is popped.
                                        if(RxInitPage.Instance != null)
                                        {
                                            RxInitPage.Instance.ResetStates();
                                        }
                                        await Navigation.PopAsync();
                                        DialogService.HideLoading();
                                    }
                                    else
                                    {
                                        DialogService.HideLoading();
                                        DialogService.Alert(Strings.ErrorTitle, Strings.Get("springSecurity.errors.login.fail"));
                                    }
                                }
                                else
                                {
                                    DialogService.HideLoading();
                                    DialogService.Alert(Strings.ErrorTitle, Strings.Get("registerCommand.username.unique"));
                                }
                            }
                        }
			    	    // Reached on every path through the dispatched block, releasing the shared
			    	    // guard.
			    	    _ButtonPressed = false;
		            });
		        }
		        else
		        {
                    // Validation failed: the loading indicator is hidden and the last collected
                    // error is shown in an alert.
                    DialogService.HideLoading();
                    DialogService.Alert(Strings.ErrorTitle, vErrorStr);
			        _ButtonPressed = false;
		        }
            });

            // Prompts for an email and asks AccountService to send a confirmation code to it; the
            // whole command is skipped while another button is active.
            _PasswordCmd = new Command(async (o) =>
            {
			    if(_ButtonPressed == false)
                {
			        _ButtonPressed = true;
			        PromptResult vResult= await UserDialogs.Instance.PromptAsync(Strings.Get("RequestConfirmCodeDlgDescription"),
											       Strings.Get("RequestConfirmCodeDlgTitle"), Strings.Get("OK"), 
			    											Strings.Get("CANCEL"), Strings.Get("REGISTER_EMAIL"));
			    	// A cancelled prompt or a null result skips the request, but the guard is
			    	// still cleared below.
			    	if(vResult != null && vResult.Ok)
			    	{
				  		UserDialogs.Instance.ShowLoading(Strings.Get("Busy"));
			    		AppSettings.LastEnteredEmail = vResult.Text.Trim().ToLower();
			    		string vSpringSecurityExceptionStr = await AccountService.Instance.RequestConfirmcode(AppSettings.LastEnteredEmail);
                        UserDialogs.Instance.HideLoading();
			    		// A non-empty string from RequestConfirmcode counts as failure; an empty
			    		// or null string counts as success and shows the confirmation text with
			    		// the email filled in.
			    		if (!String.IsNullOrEmpty(vSpringSecurityExceptionStr)) 
					    {
							int vErrorId = AccountService.ErrorCode;
							await UserDialogs.Instance.AlertAsync(String.Format(Strings.Get("springSecurity.errors.login.fail"),AppSettings.LastEnteredEmail), 
								Strings.Get("ErrorTitle"), Strings.Get("OK"));
					    }
						else
						{
							await UserDialogs.Instance.AlertAsync(String.Format(Strings.Get("registerCommand.email.blank"),AppSettings.LastEnteredEmail), 
								Strings.Get("RequestConfirmCodeDlgTitle"), Strings.Get("OK"));
						}
			    	}
			        _ButtonPressed = false;
			    }
            });


            // Phones go through CreatePhone, which on this class only calls Create, so both paths
            // build the same layout unless a derived class overrides one of them.
            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
        }


        /// <summary>
        /// Builds every control and the screen grid. The order matters: the entries must exist
        /// before FillProfiles clears them through the properties, and RegisterBtn must exist
        /// before the terms checkbox command toggles it.
        /// </summary>
        protected virtual void Create()
        {
            // Popup title 
            MeldaRaPopupHeader vPopupHeader = FactoryControls.CreatePopupHeader();
            vPopupHeader.DisableMenuPanel();
            vPopupHeader.DisableTips();

            // The header's back action uses the same command as the cancel button.
            vPopupHeader.BackCommand = _ReturnCmd;

            CancelBtn = FactoryControls.CreateDefaultButton(Strings.Get("register.backtologin").ToUpper(), _ReturnCmd);
			CancelBtn.HorizontalOptions = LayoutOptions.Fill;
			CancelBtn.ButtonColor = RxColors.REGISTER_BACK;


            RegisterBtn = FactoryControls.CreateDefaultButton(Strings.Get("register.registerbutton").ToUpper(), _AcceptCmd);
			RegisterBtn.HorizontalOptions = LayoutOptions.Fill;

			RegisterBtn.ButtonColor = RxColors.REGISTER_REGISTER;
            // Register starts half transparent and disabled; only the terms checkbox command below
            // turns it on.
            RegisterBtn.Opacity = 0.5;
            RegisterBtn.IsEnabled = false;

            Grid vPlaceholderGrid = new Grid
			{
                RowSpacing = 0,
				ColumnSpacing = Preferences._PaddingLarge,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start
			};
            vPlaceholderGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleUniform(126), GridUnitType.Star) });
            vPlaceholderGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			vPlaceholderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
			vPlaceholderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });

			_Head = new Image
			{
				Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = ModelSettings.ScaleUniform(120)
			};

            PageTitle = FactoryControls.CreateTitle(Strings.PleaseRegisterTitle);
            
			_PasswordValidText = FactoryControls.CreateFormattedText(Strings.Get("registerCommand.password.minSize.notmet"), RxFonts.FontnameThin, RxFonts.FontsizeMPlus, RxColors.DESKTOP_TEXT_COLOR);
            _PasswordValidText.HorizontalOptions = LayoutOptions.Start;
            _PasswordValidText.VerticalOptions = LayoutOptions.FillAndExpand;
            _PasswordValidText.LineBreakMode = LineBreakMode.WordWrap;

            mEntryFirstName = FactoryControls.CreateLabelEntry("", "",
                                                              Strings.Get("register.username.placeholder"),
                                                              OnFirstNameChangedEvent);

            mEntryEmail = FactoryControls.CreateEmailLabelEntry("", "", 
                                                                Strings.Get("register.email.placeholder"), 
                                                                OnEmailChangedEvent);

            mEntryPassword = FactoryControls.CreatePasswordLabelEntry("", "", 
                                                                      Strings.Get("register.password.placeholder"), 
                                                                      OnPasswordChangedEvent);

            mEntryPasswordVerify = FactoryControls.CreatePasswordLabelEntry("", "", 
                                                                            Strings.Get("register.passwordconfirm.placeholder"), 
                                                                            OnPasswordVerifyChangedEvent);

			// Next chains focus from name to email to password to confirmation; finishing the last
			// entry just drops focus instead of submitting.
			mEntryFirstName.Next = mEntryEmail;
			mEntryEmail.Next = mEntryPassword;
			mEntryPassword.Next = mEntryPasswordVerify;
			mEntryPasswordVerify.Entry.Completed += (sender, e) =>
			{
				mEntryPasswordVerify.Entry.Unfocus();
			};

            // RetainElement caching keeps one cell per ProfileViewModel; the list is bound to
            // _ModelList and rebound by FillProfiles.
            _ProfilesListView = new RxListView(ListViewCachingStrategy.RetainElement)
            {
                ItemTemplate = new DataTemplate(typeof(ProfileViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Bouncing = false,
                HeightRequest = ModelSettings.ScaleUniform(1280),
                BackgroundColor = Color.Transparent
            };

            _ProfilesListView.ItemSelected += OnSelection;

            // Runs after the entries and the list view exist, so its property setters reach the
            // entries and its ItemsSource update reaches the list.
            FillProfiles();

            EULABtn = FactoryControls.CreateDefaultButton(Strings.Get("register.viewterms"), new 	Command(
			async (o) =>
			{
				if(!_ButtonPressed)
				{
					_ButtonPressed = true;
					// The terms file name is the app language plus "-terms.html", e.g. language
					// "nl" gives "nl-terms.html".
					String vHtmlFile = App.Instance.Language+"-terms.html";
					RxStats.LogAction("buttonpressed",this.GetType()+".ViewTerms","","","","");
                    PopupWebPage vPopupPage = new PopupWebPage(vHtmlFile,vHtmlFile,false);
					bool vIsReady = await vPopupPage.IsReady();
					// The page is pushed only when IsReady reports true; otherwise nothing is
					// shown and the guard is just released.
					if(vIsReady) await Navigation.PushAsync(vPopupPage);
					_ButtonPressed = false;
				}
			}));
			EULABtn.HorizontalOptions = LayoutOptions.Start;
			EULABtn.HorizontalTextAlignment = TextAlignment.Start;
            EULABtn.FontFamily = RxFonts.FontnameThin;
			EULABtn.TextColor = RxColors.SIGNIN_PASSWORD;
			EULABtn.ButtonColor = Color.Transparent;
			EULABtn.WidthRequest = EULABtn.HeightRequest*6;
			double vLabelMPlus = RxFonts.LabelSizeMPlus;
			double vLabelM = RxFonts.LabelSizeM;

			// Checkbox for accepting the terms; its command flips IsSelected and mirrors the new
			// state onto RegisterBtn (opacity 1 and enabled, or 0.5 and disabled).
			EULAConfirm = new RxToggleImage()
			{
				Text = Strings.Get("register.confirmterms"),
				NormalImage = RxImageSource.FromFile("CheckNormal.png"),
				SelectedImage = RxImageSource.FromFile("CheckSelect.png"),
				IsSelected = false,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Center,
				ImageWidthRequest = vLabelM,
				ImageHeightRequest = vLabelM,
				ImageOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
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
					if(!_ButtonPressed)
					{
						_ButtonPressed = true;
						if (EULAConfirm != null)
						{
							// Toggling happens only in this command, so IsSelected and
							// RegisterBtn.IsEnabled stay in step as long as nothing else changes
							// either one.
							EULAConfirm.IsSelected = !EULAConfirm.IsSelected;
							if(EULAConfirm.IsSelected)
							{
								if (RegisterBtn != null)
								{
									RegisterBtn.Opacity = 1;
                                    RegisterBtn.IsEnabled = true;
								}
							}
							else
							{
								if (RegisterBtn != null)
								{
									RegisterBtn.Opacity = 0.5;
                                    RegisterBtn.IsEnabled = false;
								}
							}
						}
						_ButtonPressed = false;
					}
				})
			};

			EULABtn.HorizontalTextAlignment = TextAlignment.Start;
            EULABtn.FontFamily = RxFonts.FontnameThin;
			EULABtn.TextColor = RxColors.SIGNIN_PASSWORD;
			EULABtn.ButtonColor = Color.Transparent;
			EULABtn.WidthRequest = EULABtn.HeightRequest*6;

            // Titled container whose content is the scrollable form; HideTitleBkg(true) is applied
            // after its content is set.
            RxOptionContentView pOptionContent = new RxOptionContentView
            {
                TitleTextHeight = RxFonts.FontsizeXL+Preferences._Padding*2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("register.pageheading"),
                HorizontalTitleAlignment = TextAlignment.Start,
                ContentPadding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingLarge),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                TitleHorizontalOptions = LayoutOptions.Start
            };

            ScrollView vScrollView = new ScrollView
            {
            };

            // Form order: user name and its note, email, password label, password, confirmation,
            // password hint, then the profile list.
            StackLayout vStackLayout = new StackLayout
            {
                Padding = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Spacing = Preferences._PaddingXLarge
            };

            vStackLayout.Children.Add(mEntryFirstName);
            vStackLayout.Children.Add(new Label
            {
                Text = Strings.Get("register.username.note"),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End
            });
            vStackLayout.Children.Add(new ContentView
            {
                HeightRequest = Preferences._PaddingLarge
            });

            vStackLayout.Children.Add(mEntryEmail);
            vStackLayout.Children.Add(new ContentView
            {
                HeightRequest = Preferences._PaddingLarge
            });

            vStackLayout.Children.Add(new Label
            {
                Text = Strings.Get("login.password.placeholder"),
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
            });
            vStackLayout.Children.Add(mEntryPassword);
            vStackLayout.Children.Add(mEntryPasswordVerify);
            vStackLayout.Children.Add(_PasswordValidText);
            vStackLayout.Children.Add(new ContentView
            {
                HeightRequest = Preferences._PaddingLarge*2
            });


            vStackLayout.Children.Add(_ProfilesListView);

            vScrollView.Content = vStackLayout;
            pOptionContent.ContentView = vScrollView;

            pOptionContent.HideTitleBkg(true);

            // Six rows in one column: logo image (scaled 120 units), back button, the form that
            // takes the remaining height, terms link, terms checkbox, register button.
            ScreenGrid = new Grid
            {
                Padding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
                RowSpacing = 0,
                ColumnSpacing = 0,
                BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
			
            ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(ModelSettings.ScaleUniform(120), GridUnitType.Absolute) });
			ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._DefaultButtonHeight, GridUnitType.Absolute) });
			ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus, GridUnitType.Absolute) });
            ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus, GridUnitType.Absolute) });
			ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(Preferences._DefaultButtonHeight, GridUnitType.Absolute) });

			ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            // Each child goes in column 0 and the row index of its definition above.
            ScreenGrid.Children.Add(_Head, 0, 0);
			ScreenGrid.Children.Add(CancelBtn, 0, 1);
			ScreenGrid.Children.Add(pOptionContent, 0, 2);
			ScreenGrid.Children.Add(EULABtn, 0, 3);
			ScreenGrid.Children.Add(EULAConfirm, 0, 4);
			ScreenGrid.Children.Add(RegisterBtn, 0, 5);

            Content = ScreenGrid;
        }


        /// <summary>
        /// Hook for a phone layout; here it delegates to Create.
        /// </summary>
        protected virtual void CreatePhone()
        {
            Create();
        }

        protected override void OnAppearing()
		{
			RxStats.LogPage("Register page");
            base.OnAppearing();
            // Cleared every time the page comes into view.
            _IsReturning = false;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Each time the page leaves view, the ModelSettings.OnBackPressedEnabled setting is
            // switched off.
            ModelSettings.OnBackPressedEnabled = false;
        }

        public async void InternalReturn()
        {
            // Pops only when something lies below this page; a stack of one is reported as an
            // exception instead of popping.
            if(Navigation.NavigationStack.Count > 1)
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
        /// Each change handler resets the entry's colours to the normal text colour, undoing the
        /// red that CheckInputValid set on failure.
        /// </summary>
        private void OnFirstNameChangedEvent(string pText)
        {
            if (mEntryFirstName != null)
            {
                mEntryFirstName.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryFirstName.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;
            }
        }

        private void OnLastNameChangedEvent(string pText)
        {
            if (mEntryLastName != null)
            {
                mEntryLastName.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryLastName.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;
            }
        }

        private void OnEmailChangedEvent(string pText)
        {
            if (mEntryEmail != null)
            {
                mEntryEmail.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryEmail.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;

                mEntryEmail.ValueText = pText.ToLower();
            }
        }

        private void OnPasswordChangedEvent(string pText)
        {
            if (mEntryPassword != null)
            {
                mEntryPassword.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPassword.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;
                // The password hint is recoloured together with both password entries, because
                // CheckInputValid turns it red when the length check fails.
                _PasswordValidText.TextColor = RxColors.DESKTOP_TEXT_COLOR;
            }
        }

        private void OnPasswordVerifyChangedEvent(string pText)
        {
            if (mEntryPasswordVerify != null)
            {
                mEntryPasswordVerify.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
                mEntryPasswordVerify.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;
                _PasswordValidText.TextColor = RxColors.DESKTOP_TEXT_COLOR;
            }
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure, so every bad field turns red.
        /// pErrorStr is overwritten by each later failing check, so only the last message is
        /// returned.
        /// </summary>
        private bool CheckInputValid(out string pErrorStr)
        {
            bool vIsValid = true;
            pErrorStr = "";
            // An empty user name fails with the "nullable" message.
            if (String.IsNullOrEmpty(FirstName))
            {
                if (mEntryFirstName != null)
                {
                    mEntryFirstName.PlaceholderColor = Color.Red;
                    mEntryFirstName.ValueTextColor = Color.Red;
                }
                vIsValid = false;
                pErrorStr = Strings.Get("registerCommand.username.nullable");
            }


            // Empty email and badly formed email both colour the entry red and report the same
            // "email.nullable" message.
            if (String.IsNullOrEmpty(Email))
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.PlaceholderColor = Color.Red;
                    mEntryEmail.ValueTextColor = Color.Red;
                }
                pErrorStr = Strings.Get("registerCommand.email.nullable");
                vIsValid = false;
            }
            else if (!IsValidEmail(Email))
            {
                if (mEntryEmail != null)
                {
                    mEntryEmail.PlaceholderColor = Color.Red;
                    mEntryEmail.ValueTextColor = Color.Red;
                }
                vIsValid = false;
                pErrorStr = Strings.Get("registerCommand.email.nullable");
                System.Console.WriteLine("is valid: " + vIsValid.ToString());
            }

            // The password must be 8 to 64 characters inclusive: 7 characters fails, 8 and 64
            // pass, 65 fails.
            if (String.IsNullOrEmpty(Password) || Password.Length < 8 || Password.Length > 64)
            {
                if (mEntryPassword != null)
                {
                    mEntryPassword.PlaceholderColor = Color.Red;
                    mEntryPassword.ValueTextColor = Color.Red;
                    _PasswordValidText.TextColor = Color.Red;
                }
                // Empty or too short gives the "tooshort" message; longer than 64 gives the
                // "minSize.notmet" message, e.g. a 65-character password.
                pErrorStr = String.IsNullOrEmpty(Password) || Password.Length < 8 ? Strings.Get("registerCommand.password.tooshort") : Strings.Get("registerCommand.password.minSize.notmet");
                vIsValid = false;
            }

            // An empty confirmation fails on its own; the comparison below runs only when it has
            // text.
            if (String.IsNullOrEmpty(PasswordVerify))
            {
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.PlaceholderColor = Color.Red;
                    mEntryPasswordVerify.ValueTextColor = Color.Red;
                }
                pErrorStr = Strings.Get("registerCommand.password2.nullable");
                vIsValid = false;
            }else if (PasswordVerify.CompareTo(Password) != 0)
            {
                // On a mismatch, e.g. "abcdefgh" against "abcdefgi", the confirmation is cleared,
                // and so is the password unless that entry's TextColor is red, forcing both to be
                // typed again.
                if (mEntryPassword != null && mEntryPassword.TextColor != Color.Red)
                {
                    mEntryPassword.ValueText = "";
                }
                if (mEntryPasswordVerify != null)
                {
                    mEntryPasswordVerify.ValueText = "";
                }
                pErrorStr = Strings.Get("registerCommand.password2.mismatch");
                vIsValid = false;
            }
            // True only when no check above failed.
            return vIsValid;
        }

        private async Task<bool> SignIn(Account pAccount)
        {
            // Thin wrapper: the result is whatever AccountService.Login returns for the account.
            return await AccountService.Instance.Login(pAccount);
        }

        private async Task ExecuteSignUpUserCommand()
        {
            // Returns at once when _IsBusy is set; the flag is cleared at the end even after a
            // caught exception.
            if (_IsBusy)
            {
                return;
            }

            // Builds a smaller Account than the accept command, without Platform, Culture or
            // profiles, and runs the register-then-login sequence only when the internet check
            // passes.
            Account vAccount = new Account()
            {
                Username = FirstName,
                Password = Password,
                Email = Email,
                Name = FirstName,
                SurName = LastName,
				Language = App.Instance.Language
            };
            // Any exception from the remote calls is reported through RxInsights instead of
            // propagating.
            try
            {
                if (App.Instance.CheckInternet())
                {
                    DialogService.ShowLoading(Strings.CreatingAccount);
                    if (await CreateAccount(vAccount))
                    {
                        AccountService.Instance._IsAccountCreated = true;
                        if (await SignIn(vAccount))
                        {
                            DialogService.HideLoading();
                        }
                        else
                        {
                            DialogService.HideLoading();
                            UserDialogs.Instance.AlertAsync(Strings.Get("springSecurity.errors.login.fail"), Strings.ErrorTitle, Strings.OK);
                        }
                    }
                    else
                    {
                        DialogService.HideLoading();
                        UserDialogs.Instance.AlertAsync(Strings.Get("registerCommand.username.unique"), Strings.ErrorTitle, Strings.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                RxInsights.Report(ex);
            }
            _IsBusy = false;
        }

        private async Task<bool> CreateAccount(Account account)
        {
            // Thin wrapper returning AccountService.Register's result; a false result makes
            // callers hide the loading indicator and alert.
            return await AccountService.Instance.Register(account);
             
        }

        private bool IsValidEmail(string pStr)
        {
            try
            {
                Regex regex;
                Match match;
                regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$");
                match = regex.Match(pStr);
                if (match.Success)
                    Console.WriteLine("match results: " + match.Groups[1].Value);
                else
                    Console.WriteLine("match failed ");
                // Only the success flag is returned; the matched groups are written to the
                // console.
                return match.Success;
            }
            catch(Exception pEx)
            {
                Console.WriteLine("Exception: " + pEx.ToString());
                // Fallback if the regex throws: accepts any string whose '@' is neither first nor
                // last, e.g. "x@y" passes and "@y" fails.
                return pStr.Contains("@") && pStr.IndexOf('@') > 0 && pStr.IndexOf('@') < (pStr.Length - 1);
            }
        }

        private void OnSelection(object pObject, SelectedItemChangedEventArgs pArgs)
        {
        }

		private void FillProfiles()
		{
			FirstName = "";
			LastName = "";
			Email = "";
			// A new list replaces the field, so the ItemsSource must be set again below for the
			// list view to show it.
			_ModelList = new List<ProfileViewModel>();

            Dictionary<string, object> vDefaultDictionary = new Dictionary<string, object>();
            // Only these four profile keys are offered, and only those present in Profiles.Table;
            // each starts at that entry's DefaultValue, and the ContainsKey guard keeps a repeated
            // id from being added twice.
            string[] vIds = new string[] { "pfk_smokereu", "pfk_drinkereu", "pfk_gendereu", "pfk_ageeu" };
            foreach (string vId in vIds)
            {
                if (vDefaultDictionary.ContainsKey(vId) == false)
                {
                    if (Profiles.Table.ContainsKey(vId) == true)
                    {
                        vDefaultDictionary[vId] = Profiles.Table[vId].DefaultValue;
                    }
                }
            }

            // Fill available profiles
            foreach(var vPair in vDefaultDictionary)
            {
                if(String.IsNullOrEmpty(vPair.Key) == false)
                {
                    // The default is passed with "as string", so a non-string default arrives as
                    // null; each view model also gets the list it belongs to.
                    _ModelList.Add(new ProfileViewModel(vPair.Key, vPair.Value as string, _ModelList, false));
                }
            }

            // Null when this runs before the list view is built; in Create it already exists.
            if(_ProfilesListView != null)
            {
			    _ProfilesListView.ItemsSource = _ModelList;
            }
		}

        /// <summary>
        /// Raises the back button pressed event.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            // The hardware back button runs the cancel button's command, which pops through
            // _ReturnCmd.
            if (CancelBtn != null && CancelBtn.Command != null)
            {
                CancelBtn.Command.Execute(this);
            }
            // Returning true tells the platform the back press was handled, so the default back
            // navigation does not also happen.
            return true;
        }
	
	} 
} 
