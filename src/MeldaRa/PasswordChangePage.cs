/*
 * Shows a password-reset form with one entry for a username or e-mail address and sends the reset
 * request through AccountService. The constructor must build the commands in CreateGeneral before
 * Create, because Create hands _ReturnCmd and _AcceptCmd to the header and buttons. The accept
 * command checks that the entry is non-empty, looks the text up as an e-mail and as a username,
 * and alerts when neither matches. Otherwise it requests the reset and replaces the instructions
 * with a sent message. Both commands share _ButtonPressed, so while one is running, a tap on
 * either is dropped.
 */
using System;
using Xamarin.Forms;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using BelmeTix;
using System.Threading.Tasks;
using MeldaRa;
using Acr.UserDialogs;

namespace MeldaRa
{
	/// <summary>
	/// Password reset page.
	/// </summary>
	internal class PasswordChangePage : ContentPage
	{
		/// <summary>
		/// Re-entry guard shared by the back and accept commands; each sets it at the start and
		/// clears it when it finishes.
		/// </summary>
		protected bool _ButtonPressed = false;

		protected Grid ScreenGrid = null;

		/** Cancel Button **/
		protected RxImageButton CancelBtn = null;
		/** Password Change **/
		protected RxImageButton PasswordBtn = null;

		protected RxLabel PageTitle;

		private Command _ReturnCmd;
		private Command _AcceptCmd;

		protected RxOptionContentView ProfielOptionContent;

		private Image _Head;
		private Label _Instructions;

		protected RxLabelEntry mEntryFirstName;

		/// <summary>
		/// Reads the entry's text, or "" before the entry exists; setting the property before then
		/// does nothing and raises no change notification.
		/// </summary>
		public string FirstName
		{ 
			get {
				return ( mEntryFirstName == null ) ? "" : mEntryFirstName.ValueText;
			} 
			set {
				if( mEntryFirstName != null )
				{
					mEntryFirstName.ValueText = value;
					OnPropertyChanged("FirstName"); 
				}
			} 
		}

		/**
		 * Default constructor.
		 */
		public PasswordChangePage()
		{
			Title = "Registreren";
			NavigationPage.SetHasNavigationBar(this, false);

			// Order matters: Create binds the commands built here, so reversing the two calls
			// would give the header and buttons null commands.
			CreateGeneral();

			if( App.IsPhone	)
				CreatePhone();
			else
				Create();
		}


		/** Creates the commands */
		protected virtual void CreateGeneral()
		{
			_ReturnCmd = new Command(
				async (o) =>
				{
					if( _ButtonPressed ) return;
					_ButtonPressed = true;

					// The flag stays set for the whole pop, so a second tap during the transition
					// is ignored.
					await Navigation.PopAsync();

					_ButtonPressed = false;
				});



			_AcceptCmd = new Command( 
				async (o) =>
				{
					if( _ButtonPressed ) return;
					_ButtonPressed = true;

					await Task.Delay(10);

					/** check parameters */
					if ( CheckInputValid())
					{
						UserDialogs.Instance.HideLoading();

						// The e-mail lookup runs only for input containing '@', in lower case. The
						// username lookup always runs with the text as typed. Either one found is
						// enough: an unknown address ends at the e-mail alert, any other unknown
						// input at the username alert.
						Boolean lValidEmail = (FirstName.Contains("@")) ? await AccountService.Instance.AccountEmailExists( FirstName.ToLower() ) : false;
						Boolean lValidUsername = await AccountService.Instance.AccountNameExists(FirstName);

						if( !lValidEmail && FirstName.Contains("@") )
						{
							UserDialogs.Instance.HideLoading();
							await UserDialogs.Instance.AlertAsync(BelmeTix.Strings.Get("registerCommand.email.unique"), "", BelmeTix.Strings.OK);
						} else if ( !lValidEmail && !lValidUsername )
						{
							UserDialogs.Instance.HideLoading();
							await UserDialogs.Instance.AlertAsync(BelmeTix.Strings.Get("registerCommand.username.unique"), "", BelmeTix.Strings.OK);
						} else
						{
							// After a request that went through, the entry and submit button are
							// hidden, so the page cannot send a second request. A failed one can be
							// tried again.
							if (string.IsNullOrEmpty(await AccountService.Instance.RequestResetPassword( FirstName )))
							{
								// Success is an empty or null reply from RequestResetPassword. Any
								// other text counts as a failure, and only the generic retry alert
								// is shown, without that text.
								_Instructions.Text = BelmeTix.Strings.Get("spring.security.ui.forgotPassword.sent"); 

								mEntryFirstName.IsVisible = false;
								PasswordBtn.IsVisible = false;
							}
							else
							{
								await UserDialogs.Instance.AlertAsync(BelmeTix.Strings.ErrorAndTryAgain, BelmeTix.Strings.ErrorTitle, BelmeTix.Strings.OK);
							}
						}
						_ButtonPressed = false;
					}
					else
					{
						// Reached only for empty input; CheckInputValid has already coloured the
						// entry red, and the alert reports the user as not found.
						DialogService.HideLoading();
						DialogService.Alert("", Strings.Get("spring.security.ui.forgotPassword.user.notFound"));
					}

					// Cleared on every path, including the invalid-input one that skips the
					// earlier reset.
					_ButtonPressed = false;
				});
		}


		/** Factory creating the screen controls */
		protected virtual void Create()
		{
			// The header's back action reuses _ReturnCmd, so it shares the same guard as the
			// cancel button.
			MeldaRaPopupHeader DesktopGrid = FactoryControls.CreatePopupHeader();
			DesktopGrid.DisableMenuPanel();
			DesktopGrid.DisableTips();

			DesktopGrid.BackCommand = _ReturnCmd;



			/** HEAD                   */
			_Head = new Image
			{
				Source = ( App.IOS ) ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
				Aspect = Aspect.AspectFit,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				/** retina */
				HeightRequest = ModelSettings.ScaleUniform(120)
			};


			/** Cancel Button          */
			CancelBtn = FactoryControls.CreateDefaultButton(BelmeTix.Strings.Get("register.backtologin").ToUpper(), _ReturnCmd);
			CancelBtn.HorizontalOptions = LayoutOptions.Fill;
			CancelBtn.ButtonColor = RxColors.REGISTER_BACK;

			/** Password Button 	      */
			PasswordBtn = FactoryControls.CreateDefaultButton(Strings.Get("spring.security.ui.forgotPassword.submit").ToUpper(), _AcceptCmd);
			PasswordBtn.HorizontalOptions = LayoutOptions.Fill;
			PasswordBtn.VerticalOptions = LayoutOptions.EndAndExpand;
			PasswordBtn.ButtonColor = RxColors.REGISTER_REGISTER;
			// The label and value start empty and the placeholder prompts for a username; each
			// text change runs OnFirstNameChangedEvent to undo the red error colours.
			mEntryFirstName = FactoryControls.CreateLabelEntry( "", 
				""
				,BelmeTix.Strings.Get("forgot.username.placeholder")
				,new RxTextChangedHandler(OnFirstNameChangedEvent)
			);

			_Instructions = new Label
			{
				Text = BelmeTix.Strings.Get("spring.security.ui.forgotPassword.description"),
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start
				,HorizontalOptions = LayoutOptions.Fill
				,VerticalOptions = LayoutOptions.Center
				,VerticalTextAlignment = TextAlignment.Center
			};

			// Holds the instructions, the entry and the submit button inside a scroll view, so the
			// whole form stays reachable when the available height is smaller than the form.
			ProfielOptionContent = new RxOptionContentView
			{
				TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding*2,
				TitleFontFamily = RxFonts.FontnameTitle,
				TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
				TitleText = Strings.Get("forgot.pageheading"), 
				HorizontalTitleAlignment = TextAlignment.Start,
				ContentPadding = new Thickness(Preferences._PaddingLarge,Preferences._PaddingLarge) ,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				TitleHorizontalOptions = LayoutOptions.Start,
				ContentView = new ScrollView
				{
					VerticalOptions = LayoutOptions.Fill,
					Content = new StackLayout
					{
						Padding = 0,
						VerticalOptions = LayoutOptions.Fill,
						Children = 
						{
							new ContentView{HeightRequest = Preferences._PaddingLarge}
							,_Instructions
							,new ContentView{HeightRequest = Preferences._PaddingXLarge}
							,mEntryFirstName
							,new ContentView{HeightRequest = Preferences._PaddingXLarge, VerticalOptions =  LayoutOptions.StartAndExpand}
							,PasswordBtn
						}
					}
				}
			};
			/** no background for title */
			ProfielOptionContent.HideTitleBkg(true);

			/** MAIN LAYOUT            */
			ScreenGrid = new Xamarin.Forms.Grid
			{
				Padding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingXLarge),
				RowSpacing=0,
				ColumnSpacing=0,
				BackgroundColor = RxColors.DESKTOP_BKG_COLOR,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				/** retina */
				RowDefinitions = {
					new RowDefinition{ Height = new GridLength(ModelSettings.ScaleUniform(120), GridUnitType.Absolute) },
					new RowDefinition{ Height = new GridLength(Preferences._DefaultButtonHeight,GridUnitType.Absolute) },
					new RowDefinition{ Height = new GridLength(1,GridUnitType.Star) },
					new RowDefinition{ Height = new GridLength( App.IsPhone ? Preferences._Padding : (Preferences._DefaultButtonHeight*2),GridUnitType.Absolute) }
				},
				ColumnDefinitions = {
					new ColumnDefinition{ Width = new GridLength(1,GridUnitType.Star) }
				}
			};

			// Row 0 holds the logo at the same scaled 120 height as _Head, row 1 the cancel
			// button, and row 2 the form, taking the remaining height. Row 3 stays empty as bottom
			// spacing: one padding on phones, two button heights elsewhere.
			ScreenGrid.Children.Add(_Head,0,0);

			ScreenGrid.Children.Add(CancelBtn,0,1);

			ScreenGrid.Children.Add(ProfielOptionContent,0,2);

			Content = ScreenGrid;
		}


		/** Creates the phone screen */
		protected virtual void CreatePhone()
		{
			// Phones use the same layout as other devices; a subclass can override this to differ.
			Create();
		}

		/** Screen Tracking        */
		protected override void OnAppearing()
		{
			RxStats.LogPage("Register page");

			base.OnAppearing();
		}

		/** Page disappearing */
		protected override void OnDisappearing()
		{
			base.OnDisappearing();

			// ModelSettings.OnBackPressedEnabled is cleared whenever this page leaves the screen,
			// whether it is popped or covered by another page.
			ModelSettings.OnBackPressedEnabled = false;
		}


		/// <summary>
		/// Any typing restores the normal text colour that CheckInputValid may have turned red; the
		/// text itself is not checked here.
		/// </summary>
		private void OnFirstNameChangedEvent( string pText )
		{
			if( mEntryFirstName != null )
			{
				mEntryFirstName.PlaceholderColor = RxColors.DESKTOP_TEXT_COLOR;
				mEntryFirstName.ValueTextColor = RxColors.DESKTOP_TEXT_COLOR;
			}

		}

		/// <summary>
		/// The only rule is non-empty: whitespace-only text passes and goes on to the account
		/// lookups. Failing input turns the entry's placeholder and text red.
		/// </summary>
		private bool CheckInputValid()
		{
			Boolean lValid = true;

			/** FIRST NAME       	  */
			if( String.IsNullOrEmpty(FirstName) )
			{
				if( mEntryFirstName != null )
				{
					mEntryFirstName.PlaceholderColor = Color.Red;
					mEntryFirstName.ValueTextColor = Color.Red;
				}
				lValid = false;
			}

			return lValid;
		}
	}
}
