/*
 * Shows a slide-out menu as an overlay: a dimmed full-cell button that closes the menu when
 * tapped, with a white column of menu rows on top of it. The constructor builds the rows in the
 * order Create adds them and stores each button in _Buttons under its key field. Open and Close
 * animate the column's scale, offset and the panel's opacity. Every command checks and sets the
 * shared _ButtonPressed flag, then opens a web page, opens a window, changes the font scale or
 * signs out. Language changes reload the button texts.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using BelmeTix;

namespace MeldaRa
{
	public class RxMenuPanel : Grid
	{
		/// <summary>
		/// Shared by every button command, so while one action is running (often across an await)
		/// further taps on any menu button are ignored until that action clears it.
		/// </summary>
		private bool _ButtonPressed;

		/// <summary>
		/// Keyed by the string fields below. The keys are the field values at construction time, so
		/// a field changed later no longer finds its button.
		/// </summary>
		private Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();
		/// <summary>
		/// Holds the menu rows. It starts with no row definitions, and each AddButton or AddToggle
		/// call appends one.
		/// </summary>
		private Grid _Layout;

		/// <summary>
		/// Duration in milliseconds for every fade, translate and scale animation in Open and
		/// Close.
		/// </summary>
		private uint _FADESPEED = 450;
		
		/// <summary>
		/// Used as dictionary keys and as the label passed to RxStats.LogAction, not as displayed
		/// text.
		/// </summary>
		public string INSTRUCTIONS = "Instructies";
		public string OURICONS = "ourIcons";
		public string SAFE_PRACTICES = "Veilig oefenen";
		public string PRIVACY = "Privacy";
		public string ACCOUNT = "Uw account";
		public string SMALLER_TEXT = "-A";
		public string LARGER_TEXT = "A+";
		public string LOGOUT = "Afmelden";
		
		public RxMenuPanel()
		{
			BackgroundColor = Color.Transparent;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;
			
			// A single star row and column, so the dimmed background and the menu column share
			// cell 0,0.
			RowDefinitions = new RowDefinitionCollection () {
				new RowDefinition { Height = new GridLength (1, GridUnitType.Star) }
			};

			ColumnDefinitions = new ColumnDefinitionCollection () {
				new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
			};
			
			// background panel
			Children.Add (new Button {
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = new Color (0, 0, 0, 0.4),
				Command = new Command(o => {
					Close();
				}),
			}, 0, 0);
			
			// WidthRequest is 45% of the screen, so a 400-unit screen gives a 180-unit column.
			// CreatePhone widens it afterwards.
			_Layout = new Grid() {
				RowSpacing = 2,
				
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,

				BackgroundColor = Color.White,

				WidthRequest = Preferences.ScreenWidth * 0.45f,

				RowDefinitions = new RowDefinitionCollection () {
					
				},

				ColumnDefinitions = new ColumnDefinitionCollection () {
					new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) }
				}
			};

			// sidepanel
			if(App.IsPhone) {
				this.CreatePhone();
			}
			else {
				this.Create();
			}

			// Added after the background button in the same cell, so the column is drawn above it
			// and receives its own taps.
			Children.Add(_Layout, 0, 0);

			// Hidden until Open is called.
			this.IsVisible = false;
			
			App.Instance.OnLanguageChanged += OnLanguageChanged;
		}

		/// <summary>
		/// The order of the calls below is the top-to-bottom order of the rows, because every
		/// AddButton appends a row. The two font toggles share one row.
		/// </summary>
		private void Create() {
			var menuItem = INSTRUCTIONS;
			_Buttons[menuItem] = this.AddButton( Strings.Get("menu.instructions"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", INSTRUCTIONS, "", "", "", "");

					Device.BeginInvokeOnMainThread(async () => {
						var lLanguage = App.Instance.Language;
						// The page file is built from the language, e.g. a Language of "en" gives
						// "en-introduction.html".
						var lLocationTab = lLanguage + "-introduction.html";
						var lName = o as string;
						// The parameter is the button title. The title shows as the heading only
						// when it equals a dictionary key; otherwise the file name is used.
						var lLocationHeading = (_Buttons.ContainsKey(lName) ? _Buttons[lName].Text : lLocationTab);
						
						var lPage = new PopupWebPage(lLocationHeading, lLocationTab);
						
						// The page is pushed only if IsReady reports true. Either way the flag is
						// cleared afterwards, so the menu accepts taps again.
						if(await lPage.IsReady()) {
							await Navigation.PushAsync(lPage);
						}

						_ButtonPressed = false;
					});
				}
			}));

			menuItem = OURICONS;
			_Buttons[menuItem] = this.AddButton(Strings.Get("instructions.icons.heading1"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", OURICONS, "", "", "", "");

					Device.BeginInvokeOnMainThread(async () => {
						// this will let the screen unload first adn make it look smoother
						await Task.Delay(10);
						// Close hides the menu only at the end of its own animation, so the icons
						// window opens while the menu is still fading out.
						Close();
						
						if(MainPage.Instance != null && MainPage.Instance._OurIconsWindow != null) {
							MainPage.Instance._OurIconsWindow.Open(MainPage.Instance.ScreenGrid);
						}

						_ButtonPressed = false;
					});
				}
			}));

			menuItem = SAFE_PRACTICES;
			_Buttons[menuItem] = this.AddButton(Strings.Get("menu.healthinformation"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", SAFE_PRACTICES, "", "", "", "");

					Device.BeginInvokeOnMainThread(async () => {
						var lLanguage = App.Instance.Language;
						var lLocationTab = lLanguage + "-physicaltip.html";
						var lName = o as string;
						var lLocationHeading = (_Buttons.ContainsKey(lName) ? _Buttons[lName].Text : lLocationTab);
					
						var lPage = new PopupWebPage(lLocationHeading, lLocationTab);
						
						if(await lPage.IsReady()) {
							await Navigation.PushAsync(lPage);
						}

						_ButtonPressed = false;
					});
				}
			}));

			menuItem = ACCOUNT;
			_Buttons[menuItem] = this.AddButton(Strings.Get("menu.accountdetails"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", ACCOUNT, "", "", "", "");
					
					// Called before the page push is queued, so the menu starts animating out
					// while the account page loads.
					Close();

					Device.BeginInvokeOnMainThread(async () => {
						await Navigation.PushAsync(new MijnAccount());

						_ButtonPressed = false;
					});
				}
			}));

			menuItem = PRIVACY;
			_Buttons[menuItem] = this.AddButton(Strings.Get("menu.privacypolicy"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", PRIVACY, "", "", "", "");

					Device.BeginInvokeOnMainThread(async () => {
						var lLanguage = App.Instance.Language;
						var lLocationTab = lLanguage + "-privacy.html";
						var lName = o as string;
						var lLocationHeading = (_Buttons.ContainsKey(lName) ? _Buttons[lName].Text : lLocationTab);
					
						var lPage = new PopupWebPage(lLocationHeading, lLocationTab);
						
						if(await lPage.IsReady()) {
							await Navigation.PushAsync(lPage);
						}

						_ButtonPressed = false;
					});
				}
			}));

			// toggle buttons
			var lStackLayout = this.AddToggle();

			menuItem = SMALLER_TEXT;
			// The title is the localized string for the key itself. It also becomes the command
			// parameter that the highlight loop compares with the keys.
			_Buttons[menuItem] = this.AddToggleButton(lStackLayout, Strings.Get(menuItem), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", SMALLER_TEXT, "", "", "", "");
					
					RxFonts.FontScaleDown();

					// Resets every stored button, menu rows included, to the default background.
					// Only the button whose key equals the parameter gets 0.05 extra luminosity,
					// so passing SMALLER_TEXT highlights "-A" and clears the rest.
					foreach(var lButton in _Buttons) {
						var lColor = o as string;
						
						if(!string.IsNullOrEmpty(lColor) && lButton.Key == lColor) {
							lButton.Value.BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT.AddLuminosity(0.05f);
						}
						else {
							lButton.Value.BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT;
						}
					}
					
					// Cleared synchronously because this command has no await, unlike the
					// navigation commands.
					_ButtonPressed = false;
				}
			}));
			
			menuItem = LARGER_TEXT;
			_Buttons[menuItem] = this.AddToggleButton(lStackLayout, Strings.Get(menuItem), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", LARGER_TEXT, "", "", "", "");
					
					RxFonts.FontScaleUp();

					foreach(var lButton in _Buttons) {
						var lColor = o as string;

						if(!string.IsNullOrEmpty(lColor) && lButton.Key == lColor) {
							lButton.Value.BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT.AddLuminosity(0.05f);
						}
						else {
							lButton.Value.BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT;
						}
					}
					
					_ButtonPressed = false;
				}
			}));
			// menuItem still holds LARGER_TEXT here, so only "A+" gets the extra-large font.
			_Buttons[menuItem].FontSize = RxFonts.FontsizeXL;
			
			menuItem = LOGOUT;
			_Buttons[menuItem] = this.AddButton(Strings.Get("menu.logout"), new Command(o => {
				if(!_ButtonPressed) {
					_ButtonPressed = true;
					BelmeTix.RxStats.LogAction("menuitempressed", LOGOUT, "", "", "", "");

					Device.BeginInvokeOnMainThread(async () => {
						Close();

						// Saves the account before signing out, and awaits both, so the sign-out
						// runs only after the update finishes.
						await AccountService.Instance.Update(AccountService.Instance.Account);
						await AccountService.Instance.SignOut();
						
						if(RxInitPage.Instance != null) {
							RxInitPage.Instance.ResetStates();
						}
						
						// Pops the app-level navigation stack, not the menu's own Navigation,
						// after the init page states are reset.
						await App.Instance.Navigation.PopAsync();

						_ButtonPressed = false;
					});

				}
			}));
		}

		/// <summary>
		/// Builds the same rows as Create, then makes the column fill the full screen width instead
		/// of 45%.
		/// </summary>
		private void CreatePhone() {
			this.Create();
			
			_Layout.HorizontalOptions = LayoutOptions.Fill;
			_Layout.VerticalOptions = LayoutOptions.Start;
			_Layout.WidthRequest = Preferences.ScreenWidth;
		}

		public RxImageButton AddButton(string pTitle, Command pCommand) {
			// The current row count is the new row's index, so three earlier rows put this button
			// at row 3.
			var lIndex = _Layout.RowDefinitions.Count;
			
			var height = (App.IsPhone ? Preferences._MobileHeaderHeight : Preferences._HeaderHeight);
			
			// Fixed height, using the mobile header height on phones and the regular header height
			// otherwise.
			_Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength (height, GridUnitType.Absolute) });
			
			var lMenuButton = new RxImageButton {
				Text = pTitle,
				TextColor = RxColors.MOBILE_TAB_DISABLE_COLOR,
				
				FontFamily = RxFonts.FontnameTitle,
				FontSize = RxFonts.FontsizeMPlus,
				
				BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT,
			
				TextTranslationX = Preferences._PaddingLarge,
				
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Start,
				
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				
				Command = pCommand,
				CommandParameter = pTitle
			};
			
			_Layout.Children.Add(lMenuButton, 0, lIndex);

			return lMenuButton;
		}

		/// <summary>
		/// Reserves one full-height row and returns a horizontal stack. AddToggleButton then places
		/// its buttons side by side in that row.
		/// </summary>
		public StackLayout AddToggle() {
			var lIndex = _Layout.RowDefinitions.Count;

			var height = (App.IsPhone ? Preferences._MobileHeaderHeight : Preferences._HeaderHeight);

			_Layout.RowDefinitions.Add(new RowDefinition { Height = new GridLength (height, GridUnitType.Absolute) });

			var lStackLayout = new StackLayout() {
				Padding = 0,
				BackgroundColor = Color.Transparent,
				
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,

				Orientation = StackOrientation.Horizontal
			};
			
			_Layout.Children.Add(lStackLayout, 0, lIndex);
			
			return lStackLayout;
		}

		/// <summary>
		/// The buttons use FillAndExpand, so the buttons in one stack split the row width evenly.
		/// With a null layout nothing is added and null is returned.
		/// </summary>
		public RxImageButton AddToggleButton(StackLayout pLayout, string pTitle, Command pCommand) {
			if(pLayout != null) {
				var lMenuButton = new RxImageButton {
				        	Text = pTitle,
					TextColor = RxColors.MOBILE_TAB_DISABLE_COLOR,
				
					FontFamily = RxFonts.FontnameTitle,
					FontSize = RxFonts.FontsizeMPlus,
				
					BackgroundColor = RxColors.MOBILE_TAB_DISABLE_COLOR_LIGHT,
			
					TextTranslationX = Preferences._PaddingLarge,
				
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Start,
				
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand,
				
					Command = pCommand,
					CommandParameter = pTitle
				};
				
				pLayout.Children.Add(lMenuButton);

				return lMenuButton;
			}

			return null;
		}

		/// <summary>
		/// Returns null for a key that has no stored button.
		/// </summary>
		public RxImageButton FindButton(string ptitle) {
			if(_Buttons.ContainsKey(ptitle)) {
				return _Buttons[ptitle];
			}

			return null;
		}

		/// <summary>
		/// The IsEnabled check makes repeat calls do nothing. A disabled button keeps its RGB text
		/// color at alpha 0.5.
		/// </summary>
		public void DisableButton(string ptitle) {
			if(_Buttons.ContainsKey(ptitle)) {
				if(_Buttons[ptitle].IsEnabled) {
					_Buttons[ptitle].IsEnabled = false;
					_Buttons[ptitle].TextColor = new Color(_Buttons[ptitle].TextColor.R, _Buttons[ptitle].TextColor.G, _Buttons[ptitle].TextColor.B, 0.5);
				}
			}
		}

		public void Open() {
			// The start offset is half the screen to the left and half the page height up, moved
			// down by one header. For a 400 width, 600 page height and 50 header this gives -200,
			// -250.
			var lTranslateX = -(Preferences.ScreenWidth * 0.5f);
			var lTranslateY = -(Preferences.MagazinePageHeight * 0.5f) + (App.IsPhone ? Preferences._MobileHeaderHeight : Preferences._HeaderHeight);

			this.IsVisible = true;
			// Blocks taps until the open animation finishes, which the awaited ScaleTo below
			// marks.
			this.InputTransparent = true;

			this.Opacity = 0;
			_Layout.Scale = 0;
			_Layout.TranslationX = lTranslateX;
			_Layout.TranslationY = lTranslateY;

			// Executing a toggle command also calls FontScaleDown or FontScaleUp and logs a press.
			// It does nothing while _ButtonPressed is set. Scale values other than these two
			// change no highlight.
			switch(RxFonts.FontScale) {
				// Open passes the dictionary key as the parameter, so the saved Default or Large
				// scale highlights the matching toggle. A tap passes the button title instead,
				// which only matches when the title equals the key.
				case RxFonts.TScaleSize.Default: _Buttons[SMALLER_TEXT].Command.Execute(SMALLER_TEXT); break;
				case RxFonts.TScaleSize.Large: _Buttons[LARGER_TEXT].Command.Execute(LARGER_TEXT); break;
			}

			Device.BeginInvokeOnMainThread(async () => {
				// FadeTo and TranslateTo are not awaited. They run alongside ScaleTo with the same
				// duration, so awaiting ScaleTo covers all three.
				this.FadeTo(1, _FADESPEED, Easing.SinOut);
				
				_Layout.TranslateTo(0, 0, _FADESPEED, Easing.SinOut);
				await _Layout.ScaleTo(1, _FADESPEED, Easing.SinOut);

				// Re-enables touch only once the column has reached full size at its resting
				// place.
				this.InputTransparent = false;
			});
		}

		public void Close() {
			// Set first so taps pass through to the page while the menu animates out.
			this.InputTransparent = true;

			Device.BeginInvokeOnMainThread(async () => {
				var lTranslateX = -(Preferences.ScreenWidth * 0.5f);
				var lTranslateY = -(Preferences.MagazinePageHeight * 0.5f) + (App.IsPhone ? Preferences._MobileHeaderHeight : Preferences._HeaderHeight);

				this.FadeTo(0, _FADESPEED, Easing.SinOut);
				
				_Layout.TranslateTo(lTranslateX, lTranslateY, _FADESPEED, Easing.SinOut);
				await _Layout.ScaleTo(0, _FADESPEED, Easing.SinOut);

				// Hidden only after ScaleTo reaches 0. Opacity stays at 0 until Open sets it
				// again.
				this.IsVisible = false;
			});
		}

		#region event handlers

		/// <summary>
		/// Reloads the texts of the six menu rows and resets their size to FontsizeMPlus. The "-A"
		/// and "A+" toggles keep their text and size.
		/// </summary>
		private void OnLanguageChanged(object pObject, EventArgs pArgs) {
			if(_Buttons != null) {
				if(_Buttons.ContainsKey(INSTRUCTIONS) && _Buttons[INSTRUCTIONS] != null) {
					_Buttons[INSTRUCTIONS].Text = Strings.Get("menu.instructions");
					_Buttons[INSTRUCTIONS].FontSize = RxFonts.FontsizeMPlus;
				}
				if(_Buttons.ContainsKey(OURICONS) && _Buttons[OURICONS] != null) {
					_Buttons[OURICONS].Text = Strings.Get("instructions.icons.heading1");
					_Buttons[OURICONS].FontSize = RxFonts.FontsizeMPlus;
				}
				if(_Buttons.ContainsKey(SAFE_PRACTICES) && _Buttons[SAFE_PRACTICES] != null) {
					_Buttons[SAFE_PRACTICES].Text = Strings.Get("menu.healthinformation");
					_Buttons[SAFE_PRACTICES].FontSize = RxFonts.FontsizeMPlus;
				}
				if(_Buttons.ContainsKey(ACCOUNT) && _Buttons[ACCOUNT] != null) {
					_Buttons[ACCOUNT].Text = Strings.Get("menu.accountdetails");
					_Buttons[ACCOUNT].FontSize = RxFonts.FontsizeMPlus;
				}
				if(_Buttons.ContainsKey(PRIVACY) && _Buttons[PRIVACY] != null) {
					_Buttons[PRIVACY].Text = Strings.Get("menu.privacypolicy");
					_Buttons[PRIVACY].FontSize = RxFonts.FontsizeMPlus;
				}
				if(_Buttons.ContainsKey(LOGOUT) && _Buttons[LOGOUT] != null) {
					_Buttons[LOGOUT].Text = Strings.Get("menu.logout");
					_Buttons[LOGOUT].FontSize = RxFonts.FontsizeMPlus;
				}
			}
		}

		#endregion

		#region touch handling
		private void OnCloseExecuted(object pObject) {
			Close();
		}
		#endregion
	}
}
