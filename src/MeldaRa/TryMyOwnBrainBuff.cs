/*
 * A modal overlay that invites the user to take on their own exercise. It shows a title with the
 * username, a category badge, a description and cancel/accept buttons inside a centred frame over
 * a dimmed backdrop. The constructor builds everything hidden, and the inner layout differs
 * between phone and tablet. Open inserts the overlay into a host grid and animates it in, and
 * Close animates it out and detaches it. Accept, when online, completes the current custom item,
 * requests a new one, updates the account, closes and then opens a share window. A shared flag
 * keeps the two commands from overlapping.
 */
using BelmeTix;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MeldaRa
{
	public class TryMyOwnBrainBuff : Grid
	{
		#region Strings

		public string INSTRUCTIONS = "Instructies";
		public string SAFE_PRACTICES = "Veilig oefenen";
		public string PRIVACY = "Privacy";
		public string ACCOUNT = "Uw account";
		public string SMALLER_TEXT = "-A";
		public string LARGER_TEXT = "A+";
		public string LOGOUT = "Afmelden";

		#endregion

		#region Members

		private string _CategoryStr;
		/// <summary>
		/// Shared by both commands: while it is set, taps on either button are ignored.
		/// </summary>
		private bool _ButtonPressed = false;
		private Command _CancelCommand;
		private Command _AcceptCommand;
		private Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();
		private Grid _Layout;
		private RxLabel _Title;
		private RxLabel _Desc;
		private Frame _Window;

		private RxImageButton _CancelButton;
		private RxImageButton _AcceptButton;
		private RxImageButton _Category;
		/// <summary>
		/// Whatever Open passes replaces this. If it is null, the accept command creates a hidden
		/// one on demand.
		/// </summary>
		private ShareCompletion _ShareWindow;

		/// <summary>
		/// Duration in milliseconds of both the fade and the scale animation, used by Open and
		/// Close alike.
		/// </summary>
		private uint _FADESPEED = 450;

		private Grid _ParentGrid;
		/// <summary>
		/// Preferred host for the share window; the accept command falls back to _ParentGrid when
		/// this is null.
		/// </summary>
		private Grid _CompletionGrid;

		#endregion

		public TryMyOwnBrainBuff()
		{
			Padding = 0;
			RowSpacing = 0;
			ColumnSpacing = 0;
			BackgroundColor = Color.Transparent;
			HorizontalOptions = LayoutOptions.Fill;
			VerticalOptions = LayoutOptions.Fill;

			RowDefinitions = new RowDefinitionCollection
			{
				new RowDefinition { Height = new GridLength (1, GridUnitType.Star ) }
			};

			ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star ) }
			};

			// Backdrop of 40% black in the same cell as the window. It is input transparent, so it
			// does not take taps itself.
			Children.Add(new ContentView
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = new Color(0, 0, 0, 0.4),
				InputTransparent = true
			}, 0, 0);

			// Must run before Create or CreatePhone, because they add the labels built here to
			// _Layout and bind the commands created here.
			CreateGeneral();

			if (App.IsPhone)
			{
				CreatePhone();
			}
			else
			{
				Create();
			}
			// Added after the backdrop so the window draws on top of it.
			Children.Add(_Window, 0, 0);
			// Starts hidden and not hit-testable; only Open makes it visible.
			InputTransparent = true;
			IsVisible = false;

			App.Instance.OnLanguageChanged += OnLanguageChanged;
		}

		private void CreateGeneral()
		{
			// The phone layout has a fifth fixed row because CreatePhone stacks the two buttons in
			// rows 3 and 4. The tablet layout keeps both buttons in row 3.
			_Layout = !App.IsPhone ? new Grid
			{
				Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
				RowSpacing = Preferences._Padding,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeXL, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength (1.0, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) }
				},
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
				}
			} : new Grid
			{
				Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
				RowSpacing = Preferences._Padding,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = new RowDefinitionCollection
				{
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeXL, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength (1.0, GridUnitType.Star) },
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) },
					new RowDefinition { Height = new GridLength (RxFonts.LabelSizeL, GridUnitType.Absolute) }
				},
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = new GridLength (1, GridUnitType.Star)}
				}
			};

			// On phones the frame is full width and 90% of the height; on tablets it is 55% of
			// each. For example, a 1024x768 screen gives a tablet frame of 563.2 by 422.4.
			_Window = new Frame
			{
				OutlineColor = Color.Silver,
				BackgroundColor = Color.White,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = App.IsPhone ? Preferences.ScreenWidth : Preferences.ScreenWidth * 0.55f,
				HeightRequest = App.IsPhone ? Preferences.ScreenHeight * 0.9f : Preferences.ScreenHeight * 0.55f,
				Content = _Layout
			};

			// Close only schedules its animation and returns at once, so the flag is cleared right
			// after the call.
			_CancelCommand = new Command((obj) =>
			{
				if (!_ButtonPressed)
				{
					_ButtonPressed = true;
					Close();
					_ButtonPressed = false;
				}
			});

			_AcceptCommand = new Command(async (obj) =>
			{
				// The flag stays set across every await, so a second tap during the network calls
				// is ignored. It is cleared even when there is no internet or a request fails, so
				// the user can tap again.
				if (!_ButtonPressed)
				{
					_ButtonPressed = true;
					if (App.Instance.CheckInternet())
					{
						try
						{
							await UserBuffService.CompleteCustom();
							await UserBuffService.CreateNewBuff("");
							await AccountService.Instance.Update(AccountService.Instance.Account, true);
							Close();
							// Opening passed no share window, so a hidden one is built here before
							// use.
							if(_ShareWindow == null)
							{
								_ShareWindow = new ShareCompletion() { IsVisible = false };
							}
							// Sharing is offered only when Open received a non-empty category.
							if (_ShareWindow != null && !string.IsNullOrEmpty(_CategoryStr))
							{
								_ShareWindow.Open(_CompletionGrid != null ? _CompletionGrid : _ParentGrid, _CategoryStr);
							}
						}
						catch (Exception ex)
						{
							// If any of the three service calls throws, Close is never reached, so
							// the overlay stays open and the user can retry.
							Console.WriteLine(GetType() + ".Accept: " + ex);
						}
					}
					_ButtonPressed = false;
				}
			});

			// The username fills the placeholder in the localized heading format.
			string title = String.Format(Strings.Get("dashboard.domyownheading"), AccountService.Instance.Account.Username);

			_Title = new RxLabel()
			{
				IsEnabled = false,
				Text = title,
				TextColor = RxColors.GAME_TEXT_COLOR,
				FontFamily = RxFonts.FontnameTitle,
				FontSize = (RxFonts.FontsizeXL + RxFonts.FontsizeL) * 0.5,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start
			};

			string desc = Strings.Get("dashboard.domyowntext");

			_Desc = new RxLabel()
			{
				IsEnabled = false,
				Text = desc,
				TextColor = RxColors.GAME_TEXT_COLOR,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeMPlus,
				HorizontalTextAlignment = TextAlignment.Start,
				VerticalTextAlignment = TextAlignment.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.StartAndExpand,
				LineBreakMode = LineBreakMode.WordWrap
			};
		}

		private void Create()
		{
			// Placeholder badge for construction time; Open replaces it with the requested
			// category. An unknown category falls back to the tab colour.
			string categoryID = "ct_mental";
			Category cat = CategoryService.Get(categoryID);
			Color catColor = cat != null ? cat.Color : RxColors.MOBILE_TAB_COLOR;

			_Category = FactoryControls.CreateSmallButtonSquare(
				pTitle: Strings.Get(categoryID),
				pTextColor: Color.White,
				pBkgColor: catColor, pCommand: null
			);

			_Category.HorizontalOptions = LayoutOptions.Start;
			_Category.FontFamily = RxFonts.FontnameThick;

			_CancelButton = FactoryControls.CreateButton(
				pTitle: Strings.Get("dashboard.nothanksbutton"),
				pTextColor: RxColors.MOBILE_BUTTON_TEXT_COLOR,
				pBkgColor: RxColors.MOBILE_CANCEL_COLOR,
				pCommand: _CancelCommand
			);

			// On tablets, cancel aligns to the start and accept to the end of the same row, so
			// they sit side by side.
			_CancelButton.HorizontalOptions = LayoutOptions.Start;

			_AcceptButton = FactoryControls.CreateButton(
				pTitle: Strings.Get("dashboard.illdomyownbutton"),
				pTextColor: RxColors.MOBILE_BUTTON_TEXT_COLOR,
				pBkgColor: RxColors.MOBILE_ACCEPT_COLOR,
				pCommand: _AcceptCommand
			);

			_AcceptButton.HorizontalOptions = LayoutOptions.End;

			_CancelButton.VerticalOptions = LayoutOptions.EndAndExpand;
			_AcceptButton.VerticalOptions = LayoutOptions.EndAndExpand;

			_Layout.Children.Add(_Title, 0, 0);
			_Layout.Children.Add(_Category, 0, 1);
			_Layout.Children.Add(_Desc, 0, 2);
			_Layout.Children.Add(_CancelButton, 0, 3);
			_Layout.Children.Add(_AcceptButton, 0, 3);
		}

		private void CreatePhone()
		{
			// Builds the tablet arrangement first and then adjusts it for the phone.
			Create();

			_Layout.HorizontalOptions = LayoutOptions.Fill;
			_Layout.VerticalOptions = LayoutOptions.Fill;

			_Layout.WidthRequest = Preferences.ScreenWidth;

			_CancelButton.HorizontalOptions = LayoutOptions.Fill;
			_AcceptButton.HorizontalOptions = LayoutOptions.Fill;

			// Puts accept in row 3 and cancel in row 4, both stretched to full width, so on phones
			// they stack instead of sharing a row.
			_Layout.Children.Add(_CancelButton, 0, 4);
			_Layout.Children.Add(_AcceptButton, 0, 3);
		}

		public void Open(Grid pParentGrid, string pCategoryStr, Grid pCompletionGrid, ShareCompletion pShareWindow)
		{
			_ParentGrid = pParentGrid;
			_CompletionGrid = pCompletionGrid;
			_CategoryStr = pCategoryStr;
			_ShareWindow = pShareWindow;

			if (_ParentGrid != null)
			{
				// Spans from column 0 to ColumnDefinitions.Count and from row 0 to
				// RowDefinitions.Count, covering the whole host; a 3x2 host is spanned entirely.
				// Close removes it again.
				_ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);

			}
			if (_Layout != null)
			{
				if(_Category != null)
				{
					// The previous badge is dropped and a new one is built for pCategoryStr,
					// because the factory sets the title and colour when it creates the button.
					_Layout.Children.Remove(_Category);
				}

				Category cat = CategoryService.Get(pCategoryStr);
				Color catColor = cat != null ? cat.Color : RxColors.MOBILE_TAB_COLOR;

				_Category = FactoryControls.CreateSmallButtonSquare(
					pTitle: Strings.Get(pCategoryStr),
					pTextColor: Color.White,
					pBkgColor: catColor, pCommand: null
				);

				_Category.HorizontalOptions = LayoutOptions.Start;
				_Category.FontFamily = RxFonts.FontnameThick;

				_Layout.Children.Add(_Category, 0, 1);


				IsVisible = true;
		
				// Animation starts from invisible and zero scale. Input stays blocked until the
				// window has grown in, so a tap cannot land mid-animation.
				InputTransparent = true;
				Opacity = 0;
				_Window.Scale = 0;
				Device.BeginInvokeOnMainThread(async () =>
				{
					// The fade is not awaited, so it runs alongside the scale. Both use the same
					// duration, so they finish together.
					this.FadeTo(1, _FADESPEED, Easing.SinOut);
					await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);

					InputTransparent = false;
				});
			}
		}

		public void Close()
		{
			// Input is blocked right away, while hiding and detaching from the host wait until the
			// scale-out completes, so the animation stays visible.
			InputTransparent = true;

			Device.BeginInvokeOnMainThread(async () =>
			{
				this.FadeTo(0, _FADESPEED, Easing.SinOut);
				await _Window.ScaleTo(0, _FADESPEED, Easing.SinOut);
				IsVisible = false;

				if (_ParentGrid != null)
				{
					_ParentGrid.Children.Remove(this);
				}
			});
		}

		private void OnRatingClicked(object pObj, EventHandler pArgs)
		{
			if (_AcceptButton != null)
			{
				_AcceptButton.IsVisible = true;
			}
		}

		/// <summary>
		/// Refreshes the title, description and button texts from the string table, but not the
		/// category badge. A missing account formats as an empty name.
		/// </summary>
		private void OnLanguageChanged(object pObject, EventArgs pArgs)
		{
			if (_Title != null)
			{
				_Title.Text = String.Format(Strings.Get("dashboard.domyownheading"), AccountService.Instance.Account?.Username);
			}
			if (_Desc != null)
			{
				_Desc.Text = Strings.Get("dashboard.domyowntext");
			}

			if (_CancelButton != null)
			{
				_CancelButton.Text = Strings.Get("dashboard.nothanksbutton");
			}
			if (_AcceptButton != null)
			{
				_AcceptButton.Text = Strings.Get("dashboard.illdomyownbutton");
			}
		}
	}
}
