/*
 * Shows a language choice screen with three flag buttons and a confirm button, stores the choice
 * in App.Instance.Language and then hands over to an InstructionPage. The constructor builds the
 * two commands first, then the shared images and underline views, and then calls Create or
 * CreatePhone; those builders create the buttons bound to the commands and lay everything out in a
 * grid. The select command maps its parameter to "de", "fr" or "en" and updates the border and
 * underline highlighting on the main thread. OnAppearing and the Language setter also run the
 * select command, so the highlighting follows the current language. One busy flag guards both
 * commands, and OnLanguageChanged refreshes the visible texts for as long as it stays subscribed.
 */
using Xamarin.Forms;
using BelmeTix;
using System;

namespace MeldaRa
{
	internal class LanguagePage : ContentPage
	{
		/// <summary>
		/// Root layout built by Create or CreatePhone and set as the page Content; its rows match
		/// in both builders, but its columns, padding and spacing differ.
		/// </summary>
		private Grid _ScreenGrid;

		private Image _Head;

		/// <summary>
		/// All three buttons bind to lSelectCommand and differ only in CommandParameter ("en",
		/// "de", "fr"), label key, text color and flag image.
		/// </summary>
		private BelmeTix.RxImageButton _NLBtn;
		private BelmeTix.RxImageButton _DEBtn;
		private BelmeTix.RxImageButton _ESBtn;

		/// <summary>
		/// Thin strips that share a grid cell with their button in the Create layout; the select
		/// command makes only the one for the chosen language visible.
		/// </summary>
		private ContentView _NLLine;
		private ContentView _DELine;
		private ContentView _ESLine;

		private BelmeTix.RxImageButton _ConfirmBtn;

		/// <summary>
		/// Busy flag shared by both commands. It is set when a command starts and cleared only at
		/// the end of that command's main-thread work, so taps arriving in between are dropped
		/// rather than queued. This includes a confirm tap made while a selection is still pending.
		/// </summary>
		private bool _BtnPressed = false;

		private Image _Logo = null;

		private Image _Bar = null;

		private Label _BarText = null;

		public bool EnableReturntoPage;

		/// <summary>
		/// Assigned in the constructor before either layout builder runs, because the buttons
		/// capture this field when they are created.
		/// </summary>
		private Command lSelectCommand = null;

		private Command lConfirmCommand = null;

		/// <summary>
		/// The getter reads the app-wide language, so the page keeps no language of its own. The
		/// setter routes the value through lSelectCommand, so it is normalized to "de", "fr" or
		/// "en" and the highlighting updates. The change is applied only after the posted
		/// main-thread work runs, and it is dropped while _BtnPressed is true.
		/// </summary>
		public string Language
		{
			get
			{
				return App.Instance.Language;
			}
			set
			{
				if (this.lSelectCommand != null)
				{
					this.lSelectCommand.Execute(value);
				}

			}
		}

		public LanguagePage()
		{
			// The comparison ignores case, so "DE" or "Fr" match. Anything else falls through to
			// "en", including null or a non-string parameter, which o as string turns into null.
			// For example, Execute("FR") sets Language to "fr", puts the select border on _ESBtn
			// and shows only _ESLine.
			this.lSelectCommand = new Command((object o) =>
			{
				if (this._BtnPressed)
				{
					return;
				}
				this._BtnPressed = true;
				string lLanguage = o as string;
				// The UI changes are posted to the main thread because Execute can also be reached
				// through the Language setter. _BtnPressed stays true until the posted work
				// finishes.
				Device.BeginInvokeOnMainThread(() =>
				{
					// Each branch gives exactly one button the select color and sets the other two
					// to transparent. Each branch also makes the confirm button visible.
					Color c = Color.Transparent;
					Color dColor = RxColors.MENUTAB_SELECT_COLOR;
					if (String.Compare(lLanguage, "de", true) == 0)
					{
						App.Instance.Language = "de";
						this._DEBtn.BorderColor = dColor;
						this._ESBtn.BorderColor = c;
						this._NLBtn.BorderColor = c;
						this._NLLine.IsVisible = false;
						this._DELine.IsVisible = true;
						this._ESLine.IsVisible = false;
						this._ConfirmBtn.IsVisible = true;
					}
					else if(String.Compare(lLanguage, "fr", true) == 0)
					{
						App.Instance.Language = "fr";
						this._DEBtn.BorderColor = c;
						this._ESBtn.BorderColor = dColor;
						this._NLBtn.BorderColor = c;
						this._NLLine.IsVisible = false;
						this._DELine.IsVisible = false;
						this._ESLine.IsVisible = true;
						this._ConfirmBtn.IsVisible = true;
					}
					else
					{
						App.Instance.Language = "en";
						this._DEBtn.BorderColor = c;
						this._ESBtn.BorderColor = c;
						this._NLBtn.BorderColor = dColor;
						this._NLLine.IsVisible = true;
						this._DELine.IsVisible = false;
						this._ESLine.IsVisible = false;
						this._ConfirmBtn.IsVisible = true;
					}
					// The flag is reset inside the posted action rather than after
					// BeginInvokeOnMainThread returns, so the guard covers the whole wait for the
					// main thread.
					this._BtnPressed = false;
				});
			});

			this.lConfirmCommand = new Command((object o) =>
			{
				if (this._BtnPressed)
				{
					return;
				}
				this._BtnPressed = true;
				Device.BeginInvokeOnMainThread(async () =>
				{
					// InsertPageBefore places the new page directly beneath this one on the
					// navigation stack. Popping this page then leaves the instruction page on top
					// and removes this page from the stack.
					InstructionPage lNextPage = new InstructionPage(false/*asOverlay*/);
					this.Navigation.InsertPageBefore(lNextPage, this);

					// This page is popped only once the next page reports that it is ready, and
					// then stops following language changes. If it is not ready, the inserted page
					// is removed again, this page stays on top and the guard is released so the
					// user can tap confirm again.
					if (await lNextPage.IsReady())
					{
						await this.Navigation.PopAsync();
						App.Instance.OnLanguageChanged -= OnLanguageChanged;
					}
					else
					{
						this.Navigation.RemovePage(lNextPage);
					}

					this._BtnPressed = false;
				});
			});

			// The navigation bar is hidden, but the page must still sit in a navigation stack,
			// because confirm relies on InsertPageBefore, PopAsync and RemovePage.
			NavigationPage.SetHasNavigationBar(this, false);

			// The header file is picked by AppSettings.RandomHeaderImage each time a page is
			// constructed.
			this._Head = new Image
			{
				Source = RxImageSource.FromFile(AppSettings.RandomHeaderImage()),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			// iOS loads the image from a path with a folder, while other platforms use a flat
			// resource name. The same split applies to _Bar.
			this._Logo = new Image
			{
				Source = App.IOS ? RxImageSource.FromFile("images/apple-touch-icon-retina.png") : RxImageSource.FromFile("appletouchiconretina.png"),
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			this._Bar = new Image
			{
				Source = App.IOS ? RxImageSource.FromFile("images/intro-gradient-box.jpg") : RxImageSource.FromFile("intro_gradient_box.jpg"),
				Aspect = Aspect.Fill,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			// The text comes from Strings at construction and is replaced by OnLanguageChanged
			// when the language changes.
			this._BarText = new Label
			{
				IsEnabled = false,
				Text = Strings.Get("instructions.intro.text"),
				TextColor = Color.White,
				FontFamily = RxFonts.FontnameTitle,
				FontSize = RxFonts.FontsizeL,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};

			// The underlines are created here rather than in Create, so both layouts have non-null
			// views for the select command to toggle. Only Create places them in its grid.
			this._NLLine = new ContentView
			{
				HeightRequest = Preferences._PaddingSmall,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End
			};

			this._DELine = new ContentView
			{
				HeightRequest = Preferences._PaddingSmall,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End
			};

			this._ESLine = new ContentView
			{
				HeightRequest = Preferences._PaddingSmall,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.End
			};

			// Both builders assign the buttons and _ScreenGrid that the select command,
			// OnLanguageChanged and Content rely on.
			if (App.IsPhone)
			{
				this.CreatePhone();
			}
			else
			{
				this.Create();
			}

			// The handler is attached here and detached when confirm pops this page.
			App.Instance.OnLanguageChanged += OnLanguageChanged;
		}

		/// <summary>
		/// Tablet layout: a grid of 7 rows and 5 columns. The outer columns are fixed margins of
		/// _ScreenSaverSideWidth, and the three middle star columns each hold one flag button.
		/// </summary>
		private void Create()
		{
			MeldaRaHeader lHeader = FactoryControls.CreateHeader();
			lHeader.DisableMenuButton();
			lHeader.DisableTips();

			double lLabelSize = RxFonts.LabelSizeL;

			double lWidth = ModelSettings.ScaleX(230);
			double lHeight = ModelSettings.ScaleUniform(190);

			// Each button box is the icon size plus horizontal padding on both sides and room for
			// the label below. For example, an icon of 230 by 190, a padding of 10 and a label
			// size of 40 give a request of 250 by 230.
			double lBoundingWidth = lWidth + Preferences._Padding * 2.0;
			double lBoundingHeight = lHeight + lLabelSize;

			// All three buttons start with the select border. OnAppearing then runs the select
			// command, which clears the border on all but the chosen button.
			this._NLBtn = new RxImageButton
			{
				Text = Strings.Get("Engels"),
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight,
				IconSource = RxImageSource.FromFile("flagen.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "en"
			};
			// The label is pinned to the bottom of the button with height lLabelSize, which fills
			// the extra height added in lBoundingHeight.
			this._NLBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._NLBtn.Label.VerticalOptions = LayoutOptions.End;
			this._NLBtn.Label.HeightRequest = lLabelSize;

			this._DEBtn = new RxImageButton
			{
				Text = Strings.Get("Duits"),
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight,
				IconSource = RxImageSource.FromFile("flagde.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "de"
			};
			this._DEBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._DEBtn.Label.VerticalOptions = LayoutOptions.End;
			this._DEBtn.Label.HeightRequest = lLabelSize;

			this._ESBtn = new RxImageButton
			{
				Text = Strings.Get("Frans"),
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight,
				IconSource = RxImageSource.FromFile("flagfr.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "fr"
			};
			this._ESBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._ESBtn.Label.VerticalOptions = LayoutOptions.End;
			this._ESBtn.Label.HeightRequest = lLabelSize;

			lWidth = ModelSettings.ScaleUniform(300);
			lHeight = RxFonts.LabelSizeXL;

			this._ConfirmBtn = FactoryControls.CreateDefaultButton(Strings.Get("instructions.intro.getstarted").ToUpper(), this.lConfirmCommand);
			this._ConfirmBtn.HorizontalOptions = LayoutOptions.Fill;

			this._ScreenGrid = new Grid
			{
				Padding = 0.0,
				RowSpacing = 0.0,
				ColumnSpacing = 0
			};
			this._ScreenGrid.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
			this._ScreenGrid.HorizontalOptions = LayoutOptions.Fill;
			this._ScreenGrid.VerticalOptions = LayoutOptions.Fill;

			// Row 0 reserves the header height and receives no child here. Rows 1 to 3 hold the
			// logo, the header image and the bar; row 4 is a fixed gap, row 5 holds the flag
			// buttons and row 6 holds the confirm button.
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(Preferences._HeaderHeight, GridUnitType.Absolute)
			});
			// The star rows split the remaining height in proportion to their ScaleY results. If
			// ScaleY multiplies by a single factor, the weights 130:130:100:330 give the logo row
			// 130/690 of that height, about 19%.
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(130), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(130), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(100), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(Preferences._PaddingXLarge, GridUnitType.Absolute)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(330), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(100), GridUnitType.Absolute)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(Preferences._ScreenSaverSideWidth, GridUnitType.Absolute)
			});

			// Children.Add(view, left, right, top, bottom) treats right and bottom as exclusive,
			// so (1, 4, 1, 2) spans columns 1 to 3 of row 1 and leaves the margin columns empty.
			this._ScreenGrid.Children.Add(this._Logo, 1, 4, 1, 2);

			this._ScreenGrid.Children.Add(this._Head, 1, 4, 2, 3);

			this._ScreenGrid.Children.Add(this._Bar, 1, 4, 3, 4);

			// The text is added after _Bar in the same cell, so it is drawn on top of the
			// gradient.
			this._ScreenGrid.Children.Add(this._BarText, 1, 4, 3, 4);

			// Children.Add(view, column, row) places one cell. The line is added before the
			// button, so the button draws over it, and the line's End alignment and small height
			// turn it into a strip at the bottom of the cell.
			this._ScreenGrid.Children.Add(this._NLLine, 1, 5);
			this._ScreenGrid.Children.Add(this._NLBtn, 1, 5);

			this._ScreenGrid.Children.Add(this._DELine, 2, 5);
			this._ScreenGrid.Children.Add(this._DEBtn, 2, 5);

			this._ScreenGrid.Children.Add(this._ESLine, 3, 5);
			this._ScreenGrid.Children.Add(this._ESBtn, 3, 5);

			this._ScreenGrid.Children.Add(this._ConfirmBtn, 1, 4, 6, 7);

			this.Content = this._ScreenGrid;
		}

		/// <summary>
		/// Phone layout: the same rows and button setup as Create, but with three star columns and
		/// no side margins. Grid padding and column spacing are _PaddingLarge, and no underline
		/// views are added, so on phones the selection shows only through the button borders.
		/// </summary>
		private void CreatePhone()
		{
			MeldaRaHeader lHeader = FactoryControls.CreateHeader();
			lHeader.DisableMenuButton();
			lHeader.DisableTips();

			double lLabelSize = RxFonts.LabelSizeL;

			double lWidth = ModelSettings.ScaleX(230);
			double lHeight = ModelSettings.ScaleUniform(190);

			double lBoundingWidth = lWidth + Preferences._Padding * 2.0;
			double lBoundingHeight = lHeight + lLabelSize;

			this._NLBtn = new RxImageButton
			{
				Text = Strings.Get("Engels"),
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight,
				IconSource = RxImageSource.FromFile("flagen.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "en"
			};
			this._NLBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._NLBtn.Label.VerticalOptions = LayoutOptions.End;
			this._NLBtn.Label.HeightRequest = lLabelSize;

			this._DEBtn = new RxImageButton
			{
				Text = Strings.Get("Duits"),
				TextColor = RxColors.DESKTOP_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight, 
				IconSource = RxImageSource.FromFile("flagde.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "de"
			};
			this._DEBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._DEBtn.Label.VerticalOptions = LayoutOptions.End;
			this._DEBtn.Label.HeightRequest = lLabelSize;

			this._ESBtn = new RxImageButton
			{
				Text = Strings.Get("Frans"),
				TextColor = RxColors.MENUBUTTON2_TEXT_COLOR,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Start,
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeL,
				BorderColor = RxColors.MENUTAB_SELECT_COLOR,
				BorderWidth = Preferences.LANGUAGE_SELECT_BORDER,
				BorderRadius = 1,
				WidthRequest = lBoundingWidth,
				HeightRequest = lBoundingHeight,
				IconWidthRequest = lWidth,
				IconHeightRequest = lHeight,
				IconSource = RxImageSource.FromFile("flagfr.png"),
				IconOrientation = XLabs.Enums.ImageOrientation.ImageOnTop,
				ButtonColor = Color.Transparent,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Start,
				Command = this.lSelectCommand,
				CommandParameter = "fr"
			};
			this._ESBtn.Label.HorizontalOptions = LayoutOptions.Center;
			this._ESBtn.Label.VerticalOptions = LayoutOptions.End;
			this._ESBtn.Label.HeightRequest = lLabelSize;

			lWidth = ModelSettings.ScaleUniform(300);
			lHeight = RxFonts.LabelSizeXL;

			this._ConfirmBtn = FactoryControls.CreateDefaultButton(Strings.Get("instructions.intro.getstarted").ToUpper(), this.lConfirmCommand);
			this._ConfirmBtn.HorizontalOptions = LayoutOptions.Fill;

			this._ScreenGrid = new Grid
			{
				Padding = Preferences._PaddingLarge,
				RowSpacing = 0.0,
				ColumnSpacing = Preferences._PaddingLarge
			};
			this._ScreenGrid.BackgroundColor = RxColors.DESKTOP_BKG_COLOR;
			this._ScreenGrid.HorizontalOptions = LayoutOptions.Fill;
			this._ScreenGrid.VerticalOptions = LayoutOptions.Fill;

			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(Preferences._HeaderHeight, GridUnitType.Absolute)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(130), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(130), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(100), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(Preferences._PaddingXLarge, GridUnitType.Absolute)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(330), GridUnitType.Star)
			});
			this._ScreenGrid.RowDefinitions.Add(new RowDefinition
			{
				Height = new GridLength(ModelSettings.ScaleY(100), GridUnitType.Absolute)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});
			this._ScreenGrid.ColumnDefinitions.Add(new ColumnDefinition
			{
				Width = new GridLength(1.0, GridUnitType.Star)
			});

			// With no margin columns, (0, 3, ...) spans the full width.
			this._ScreenGrid.Children.Add(this._Logo, 0, 3, 1, 2);

			this._ScreenGrid.Children.Add(this._Head, 0, 3, 2, 3);

			this._ScreenGrid.Children.Add(this._Bar, 0, 3, 3, 4);

			this._ScreenGrid.Children.Add(this._BarText, 0, 3, 3, 4);

			// Only the buttons go into row 5, one per column.
			this._ScreenGrid.Children.Add(this._NLBtn, 0, 5);

			this._ScreenGrid.Children.Add(this._DEBtn, 1, 5);

			this._ScreenGrid.Children.Add(this._ESBtn, 2, 5);

			this._ScreenGrid.Children.Add(this._ConfirmBtn, 0, 3, 6, 7);

			this.Content = this._ScreenGrid;
		}

		/// <summary>
		/// Runs the select command with the current language, so the highlighting matches
		/// App.Instance.Language each time the page shows, including when it is returned to. This
		/// call is dropped if a command is still pending.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();
			RxStats.LogPage("Language page");
			if (this.lSelectCommand != null)
			{
				this.lSelectCommand.Execute(App.Instance.Language);
			}
		}

		/// <summary>
		/// Requests a full garbage collection every time the page leaves the screen, whether it is
		/// popped or covered by another page.
		/// </summary>
		protected override void OnDisappearing() 
		{
			base.OnDisappearing();
			GC.Collect();
		}

		/// <summary>
		/// Re-reads every localized text the page shows; the confirm text is uppercased the same
		/// way as at creation. Borders and underlines are left alone, because the select command
		/// owns them. The handler stays attached from the constructor until confirm pops the page.
		/// </summary>
		private void OnLanguageChanged(object pObject, EventArgs pArgs)
		{
			if (this._BarText != null)
			{
				this._BarText.Text = Strings.Get("instructions.intro.text");
			}
			if (this._ConfirmBtn != null)
			{
				this._ConfirmBtn.Text = Strings.Get("instructions.intro.getstarted").ToUpper();
			}
			if (this._NLBtn != null)
			{
				this._NLBtn.Text = Strings.Get("Engels");
			}
			if (this._DEBtn != null)
			{
				this._DEBtn.Text = Strings.Get("Duits");
			}
			if (this._ESBtn != null)
			{
				this._ESBtn.Text = Strings.Get("Frans");
			}
		}
	}
}
