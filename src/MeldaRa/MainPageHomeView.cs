/*
 * Builds the home tab view and fills it with the user's current buff. The constructor builds
 * either a tablet layout (Create, which fills the inherited _Layout grid) or a phone layout
 * (CreatePhone, which replaces Content with a stack). Both put a header of overlapping images
 * above a frame holding a BrainBow, then subscribe to language and account change events.
 * OnAccountChanged runs once at the end of either build and again on each account change; it
 * queues main-thread work that resolves or replaces the current user buff and builds the buff card
 * controls. The card's three buttons share the _ButtonPressed flag, so a tap is ignored while
 * another of their actions is still running.
 */
using System;
using Xamarin.Forms;
using BelmeTix;


namespace MeldaRa
{
	public class MainPageHomeView : RxTabDisplayView
	{
		/// <summary>
		/// Set when a buff card button starts its action and cleared when that action's main-thread
		/// work finishes; all three commands check it, so repeated taps don't open several pages or
		/// request several new buffs.
		/// </summary>
		bool _ButtonPressed = false;

		/// <summary>
		/// Looked up from the account's CurrentUserBuffId on each non-completed pass of
		/// OnAccountChanged; the completed-quiz branch leaves it as last found.
		/// </summary>
		UserBuff _CurrentUserBuff = null;
		/// <summary>
		/// Created by Create or CreatePhone before OnAccountChanged is called, so the Update at the
		/// end of the queued work finds it non-null.
		/// </summary>
		BrainBow _Brainbow = null;

		Image _Head = null;
		Image _Logo = null;
		Image _Bar = null;


		/// <summary>
		/// The layout is built before the two event subscriptions, so an account change can only
		/// trigger a rebuild once the BrainBow exists.
		/// </summary>
		public MainPageHomeView(Grid pParentGrid) : base(pParentGrid)
		{
			CreateGeneral();

			if (App.IsPhone)
				CreatePhone();
			else
				Create();

			App.Instance.OnLanguageChanged += OnLanguageChanged;
			AccountService.Instance.OnAccountChanged += OnAccountChanged;
		}



		void CreateGeneral()
		{

		}


		void Create()
		{
			// _Layout comes from the base class; when it is null the method logs and returns,
			// leaving the view empty and skipping the first OnAccountChanged pass.
			Grid lLayout = _Layout;

			if (lLayout == null)
			{
				Console.WriteLine(this.GetType() + ".Create Error: Layout is not a grid");
				return;
			}

			lLayout.BackgroundColor = Color.White;
			lLayout.Padding = new Thickness(Preferences._PaddingXLarge);
			lLayout.RowSpacing = 0;
			lLayout.ColumnSpacing = Preferences._Padding;

			// A fixed 120-unit header row above a star row that takes the remaining height for the
			// frame.
			lLayout.RowDefinitions = new RowDefinitionCollection()
			{
				new RowDefinition { Height = new GridLength(120, GridUnitType.Absolute) },
				new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
			};

			lLayout.ColumnDefinitions = new ColumnDefinitionCollection()
			{
				new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
			};


			//HEADIMAGE
			_Head = new Image
			{
				TranslationX = (double)ModelSettings.ScaleUniform(100),
				Source = RxImageSource.FromFile(AppSettings.RandomHeaderImage()),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};

			// Head and logo share one cell and are shifted by equal and opposite TranslationX
			// values of ScaleUniform(100), so they sit apart around the centre instead of on top
			// of each other; App.IOS selects the iOS asset path or the other platform's resource
			// name.
			_Logo = new Image
			{
				TranslationX = -(double)ModelSettings.ScaleUniform(100),
				Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};

			//BARIMAGE
			_Bar = new Image
			{
				Source = App.IOS ? RxImageSource.FromFile("images/intro-gradient-box.jpg") : RxImageSource.FromFile("intro_gradient_box.jpg"),
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End,
				HeightRequest = Preferences._Padding,
			};


			//FRAME1
			_Brainbow = new BrainBow();
			// Frame takes 70% of the screen width, centred, with an empty title one unit high so
			// only the BrainBow content shows.
			RxOptionContentView lFrame1 = new RxOptionContentView
			{
				TitleText = "",
				TitleTextHeight = 1,
				TitleHorizontalOptions = LayoutOptions.Start,
				ContentView = _Brainbow,
				InnerframeColor = Color.White,
				InnerframeBorderWidth = Preferences._InnerFrameBorderWidth,
				WidthRequest = Preferences.ScreenWidth * 0.7,
				HorizontalOptions = LayoutOptions.Center,
			};
			lFrame1.ContentParentView.Padding = new Thickness(BelmeTix.Preferences._PaddingLarge);
			lFrame1.ContentParentView.VerticalOptions = LayoutOptions.Fill;
			lFrame1.HideTitleBkg(true);

			// Later children draw above earlier ones, so the bar, which is End-aligned and
			// _Padding high, forms a strip along the bottom of the header row on top of both
			// images.
			lLayout.Children.Add(_Head, 0, 0);
			lLayout.Children.Add(_Logo, 0, 0);
			lLayout.Children.Add(_Bar, 0, 0);
			lLayout.Children.Add(lFrame1, 0, 1);

			// Fills the buff card once at build time; later passes come from the account change
			// event.
			OnAccountChanged(this, null);
		}


		/// <summary>
		/// Same header images as Create, but centred and shifted by ScaleUniform(120), placed in
		/// their own grid inside a vertical stack that becomes the view's Content.
		/// </summary>
		void CreatePhone()
		{
			//HEADIMAGE
			_Head = new Image
			{
				TranslationX = (double)ModelSettings.ScaleUniform(120),
				Source = RxImageSource.FromFile(AppSettings.RandomHeaderImage()),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
			};

			_Logo = new Image
			{
				TranslationX = -(double)ModelSettings.ScaleUniform(120),
				Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Fill,
			};

			//BARIMAGE
			_Bar = new Image
			{
				Source = App.IOS ? RxImageSource.FromFile("images/intro-gradient-box.jpg") : RxImageSource.FromFile("intro_gradient_box.jpg"),
				Aspect = Aspect.AspectFill,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End,
				HeightRequest = Preferences._Padding,
			};

			// Single-cell grid with a scaled height of 160 so the three header images overlap in
			// one place.
			Grid lHeaderGrid = new Grid
			{
				Padding = 0,
				RowSpacing = 0,
				ColumnSpacing = Preferences._Padding,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = ModelSettings.ScaleUniform(160),
				RowDefinitions = new RowDefinitionCollection()
				{
					new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
				},
				ColumnDefinitions = new ColumnDefinitionCollection()
				{
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				},
			};


			// Here the logo is added first and the head drawn above it, the reverse of the tablet
			// order.
			lHeaderGrid.Children.Add(_Logo, 0, 0);
			lHeaderGrid.Children.Add(_Head, 0, 0);
			lHeaderGrid.Children.Add(_Bar, 0, 0);


			//FRAME1
			_Brainbow = new BrainBow();
			// The frame fills the width and requests a height equal to the screen width, giving a
			// roughly square area for the BrainBow.
			RxOptionContentView lFrame1 = new RxOptionContentView
			{
				TitleText = "",
				TitleTextHeight = 1,
				TitleHorizontalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				HeightRequest = Preferences._ScreenWidth,
				ContentView = _Brainbow,
				InnerframeColor = Color.White,
				InnerframeBorderWidth = Preferences._InnerFrameBorderWidth,
			};
			lFrame1.ContentParentView.Padding = new Thickness(BelmeTix.Preferences._PaddingLarge);
			lFrame1.ContentParentView.VerticalOptions = LayoutOptions.Fill;
			lFrame1.HideTitleBkg(true);


			OnAccountChanged(this, null);


			StackLayout pageLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};

			pageLayout.Children.Add(lHeaderGrid);
			pageLayout.Children.Add(lFrame1);

			// Replacing Content makes this stack the whole visible tree in phone mode.
			this.Content = pageLayout;

		}



		void OnLanguageChanged(object pObject, EventArgs pArgs)
		{
		}


		/// <summary>
		/// All work is posted to the main thread because it creates views and awaits service calls;
		/// the sender and args are not read, so the build methods pass null.
		/// </summary>
		void OnAccountChanged(object pObject, EventArgs pArgs)
		{
			Device.BeginInvokeOnMainThread(async () =>
			{
				// Defaults kept when no usable buff is found, so the card still has text, and the
				// "ct_mental" category still drives the colour lookup and icon name.
				string lTitle = "Titel";
				string lDescription = "Beschrijving";
				string lCategoryStr = "ct_mental";
				string lMoreText = "";
				string lMoreUrl = "";
				string lTipsText = "";
				string lTipsUrl = "";
				bool lCompleted = false;
				DateTime lCompletionDate = DateTime.Now;

				// quiz is completed
				if (UserBuffService.IsCompleted(""))
				{
					double lFontSizeL = BelmeTix.RxFonts.LabelSizeM;
					double lHeaderHeight = BelmeTix.Preferences._SmallButtonHeight;

					// When the quiz is completed, a centred stack of an image, a title label and a
					// description label is built only if TrophyService returns a "ctmaster"
					// trophy.
					if (TrophyService.GetTrophy("ctmaster") != null)
					{
						Image caronElipse = new Image
						{
							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Start,
						};

						RxLabel lTitleLabel = new RxLabel()
						{
							IsEnabled = false,

							TextColor = RxColors.GAME_TEXT_COLOR,

							FontFamily = RxFonts.FontnameTitle,
							FontSize = RxFonts.FontsizeL,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Start,

							HorizontalOptions = LayoutOptions.Fill,
							VerticalOptions = LayoutOptions.Start,
						};

						RxLabel lDescriptionLabel = new RxLabel()
						{
							IsEnabled = false,

							TextColor = RxColors.GAME_TEXT_COLOR,

							FontFamily = RxFonts.FontnameThin,
							FontSize = RxFonts.FontsizeMPlus,
							HorizontalTextAlignment = TextAlignment.Center,
							VerticalTextAlignment = TextAlignment.Start,

							HorizontalOptions = LayoutOptions.Fill,
							VerticalOptions = LayoutOptions.Start,
						};

						StackLayout lStackLayout = new StackLayout()
						{
							Padding = BelmeTix.Preferences._PaddingLarge,

							HorizontalOptions = LayoutOptions.Center,
							VerticalOptions = LayoutOptions.Fill,
						};

						lStackLayout.Children.Add(caronElipse);
						lStackLayout.Children.Add(lTitleLabel);
						lStackLayout.Children.Add(lDescriptionLabel);
					}
				}
				else
				{
					// if there is no current buff get a new one
					BuffService.GetNewValidBuffs(AccountService.BuffIsValid);
					// GetNewValidBuffs receives AccountService.BuffIsValid as its filter before
					// the account's current buff id is resolved.
					_CurrentUserBuff = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);

					// A missing or completed user buff has its id cleared and a new one created;
					// this pass then keeps the defaults rather than reading the new buff.
					if (_CurrentUserBuff == null)
					{
						AccountService.Instance.Account.CurrentUserBuffId = "";
						await UserBuffService.CreateNewBuff("");
					}
					else
					{
						if (_CurrentUserBuff.Completed == true)
						{
							AccountService.Instance.Account.CurrentUserBuffId = "";
							await UserBuffService.CreateNewBuff("");
						}
						else
						{
							Buff lBuff = BuffService.Get(_CurrentUserBuff.BuffId);

							// If the buff definition is not found, the defaults stay as well;
							// title, description and button texts are keys resolved through
							// Strings.Get, while the URLs are used as stored.
							if (lBuff != null)
							{
								lTitle = Strings.Get(lBuff.Title);
								lDescription = Strings.Get(lBuff.Description);
								lCategoryStr = lBuff.Category;
								lMoreText = Strings.Get(lBuff.InfoTitle);
								lMoreUrl = lBuff.InfoUrl;
								lTipsText = Strings.Get(lBuff.TipsTitle);
								lTipsUrl = lBuff.TipsUrl;
								lCompleted = _CurrentUserBuff.Completed;
								lCompletionDate = _CurrentUserBuff.CompletionDate;
							}
						}
					}

					Category lCategory = CategoryService.Get(lCategoryStr);
					// Falls back to the tab colour when the category is unknown.
					Color lColor = lCategory != null ? lCategory.Color : RxColors.MOBILE_TAB_COLOR;


					double lFontSizeL = RxFonts.LabelSizeMPlus;
					double lHeaderHeight = RxFonts.LabelSizeM * 2;
					Grid lLayout = new Grid
					{
						Padding = BelmeTix.Preferences._PaddingLarge,
						RowSpacing = BelmeTix.Preferences._PaddingSmall,
						ColumnSpacing = BelmeTix.Preferences._PaddingLarge,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.FillAndExpand
					};

					// Five rows: title-font height, header height, a padding gap, a star row for
					// the body, and a row sized for a small button.
					lLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(lFontSizeL, GridUnitType.Absolute) });
					lLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(lHeaderHeight, GridUnitType.Absolute) });
					lLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.Preferences._Padding, GridUnitType.Absolute) });
					lLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
					lLayout.RowDefinitions.Add(new RowDefinition { Height = new GridLength(BelmeTix.Preferences._SmallButtonHeight, GridUnitType.Absolute) });

					// First column is as wide as the first two rows are tall combined, e.g.
					// LabelSizeMPlus 18 and LabelSizeM 16 give 18 + 32 = 50.
					lLayout.ColumnDefinitions = new ColumnDefinitionCollection
					{
						new ColumnDefinition { Width = new GridLength(lFontSizeL + lHeaderHeight, GridUnitType.Absolute) },
						new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
					};


					// Buttons are sized to this width-to-height ratio from their requested height.
					double lAspectRatio = 3.5;


					// the more button is aligned to the right:
					RxImageButton lMoreButton = FactoryControls.CreateSmallButtonSquare(lMoreText, Color.White, lColor, new Command(() =>
					{
						if (_ButtonPressed == false)
						{
							_ButtonPressed = true;

							RxStats.LogAction("buttonpressed", "Home.Buff.LeesMeer", "", "", "", "");

							Device.BeginInvokeOnMainThread(async () =>
							{
								// The URL is passed as both of the page's first two arguments.
								PopupWebPage lPage = new PopupWebPage(lMoreUrl, lMoreUrl, false);

								// The page is pushed only if IsReady returns true; the flag is
								// cleared either way so the buttons work again.
								if (await lPage.IsReady() == true)
									await Navigation.PushAsync(lPage);

								_ButtonPressed = false;
							});
						}
					}));

					lMoreButton.HorizontalOptions = LayoutOptions.End;
					// Hidden when the buff has no info URL, including the default case.
					lMoreButton.IsVisible = !string.IsNullOrEmpty(lMoreUrl);
					// With a HeightRequest of 40, the button requests 40 × 3.5 = 140 units of
					// width.
					lMoreButton.WidthRequest = lMoreButton.HeightRequest * lAspectRatio;
					lMoreButton.FontSize = RxFonts.FontsizeM;

					RxImageButton lTipsButton = FactoryControls.CreateSmallButtonSquare(lTipsText, Color.White, lColor, new Command(() =>
					{
						if (_ButtonPressed == false)
						{
							_ButtonPressed = true;

							RxStats.LogAction("buttonpressed", "Home.Buff.Tips", "", "", "", "");

							Device.BeginInvokeOnMainThread(async () =>
							{
								PopupWebPage lPage = new PopupWebPage(lTipsUrl, lTipsUrl, false);

								if (await lPage.IsReady() == true)
									await Navigation.PushAsync(lPage);

								_ButtonPressed = false;
							});
						}
					}));

					lTipsButton.HorizontalOptions = LayoutOptions.Start;
					lTipsButton.IsVisible = !string.IsNullOrEmpty(lTipsUrl);
					lTipsButton.WidthRequest = lTipsButton.HeightRequest * lAspectRatio;
					lTipsButton.FontSize = RxFonts.FontsizeM;

					// Uses the tab colour rather than the category colour, and is always visible.
					RxImageButton lNewButton = FactoryControls.CreateSmallButton(Strings.Get("AskNewBuff"), Color.White, RxColors.MOBILE_TAB_COLOR, new Command(() =>
					{
						if (_ButtonPressed == false)
						{
							_ButtonPressed = true;

							RxStats.LogAction("buttonpressed", "Home.Buff.Change", "", "", "", "");

							Device.BeginInvokeOnMainThread(async () =>
							{
								// A new buff is created first, then the account is saved through
								// Update with true.
								await UserBuffService.CreateNewBuff("");

								await AccountService.Instance.Update(AccountService.Instance.Account, true);

								_ButtonPressed = false;
							});
						}
					}));

					lNewButton.HorizontalOptions = LayoutOptions.Start;
					// 20% wider than the other two, e.g. 40 × 3.5 × 1.2 = 168 for a height of 40.
					lNewButton.WidthRequest = lNewButton.HeightRequest * lAspectRatio * 1.2;


					//BUFF IMAGE
					Image lImage = new Image
					{
						Source = RxImageSource.FromFile(lCategoryStr.Replace("_", "") + "icon"),
						HorizontalOptions = LayoutOptions.FillAndExpand,
						VerticalOptions = LayoutOptions.FillAndExpand,
					};


					// The title sits between the #b# and #!b# markers that CreateFormattedText
					// receives; a completed buff shows WMCompleted instead of its description.
					string lText = lCompleted == false ? "#b#" + lTitle + "#!b#\n\n" + lDescription : "#b#" + lTitle + "#!b#\n\n" + BelmeTix.Strings.WMCompleted;
					double lFontSize = RxFonts.FontsizeMPlus;
					// Box the text is measured against; the font is shrunk only when the measured
					// height exceeds lHeight.
					double lWidth = ModelSettings.ScaleUniform(450);
					double lHeight = ModelSettings.ScaleUniform(180);

					// InputTransparent lets taps pass through, so this button serves as a
					// coloured, rounded label showing the category name in upper case.
					Button lCategoryLabel = new Button
					{
						InputTransparent = true,
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						Text = Strings.Get(lCategoryStr).ToUpper(),
						TextColor = Color.White,
						FontFamily = RxFonts.FontnameThick,
						FontSize = RxFonts.FontsizeM,
						BackgroundColor = lColor,
						BorderRadius = (int)BelmeTix.Preferences._PaddingLarge,
						Command = new Command((obj) =>
						{
							
						})
					};

					// DependencyService.Get returns null when no platform implementation is
					// registered, and the font size is then left unchanged.
					ITextMeter lTextMeter = DependencyService.Get<ITextMeter>();
					if (lTextMeter != null)
					{
						Size lSize = lTextMeter.MeasureTextSize(lText, lWidth, lFontSize, RxFonts.FontnameThin);

						// Averages the original size with the size that would fit exactly, e.g.
						// size 20, limit 180, measured 240: 20 × 180 / 240 = 15, so (15 + 20) ×
						// 0.5 = 17.5.
						if (lSize.Height > lHeight)
							lFontSize = (((lFontSize * lHeight) / lSize.Height) + lFontSize) * 0.5;
					}

					//BUFF DESCRIPTION
					ContentView lmm = new ContentView
					{
						Padding = new Thickness(0, BelmeTix.Preferences._PaddingLarge),
						HorizontalOptions = LayoutOptions.Fill,
						VerticalOptions = LayoutOptions.Fill,
						Content = FactoryControls.CreateFormattedText(lText, BelmeTix.RxFonts.FontnameThin, lFontSize, RxColors.PANEL_TEXT_COLOR)
					};
				}

				// The overview is refreshed on every rebuild, whichever branch ran, when it was built.
				if (_Brainbow != null)
					_Brainbow.Update();
			});
		}



		/// <summary>
		/// Logs a page view each time the view appears, after the base handling.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			RxStats.LogPage("BrainBuf page");
		}
	}
}
