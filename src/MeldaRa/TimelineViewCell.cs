/*
 * Renders one timeline entry as a rounded card with a date, an optional icon beside the title, and
 * a description. The constructor builds the controls and layout once, and OnBindingContextChanged
 * then fills them from a TimelineViewModel. It sets the description font from the app-wide font
 * scale and picks the icon from the entry's action. Icon file names are built from the first
 * dot-separated part of the log message, with different names on iOS and other platforms.
 */
using System;

using System.ComponentModel;

using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
    public class TimelineViewCell : ViewCell
	{
        Grid _Layout;
        /// <summary>
        /// Current bound item, kept so the text can be refreshed later without a new binding
        /// context.
        /// </summary>
        TimelineViewModel _Item;
		RxLabel _Title;
        RxLabel _Date;
        RxLabel _Description;
        Image _Image;

        public TimelineViewCell()
		{
			_Title = new RxLabel()
			{
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
			};

            _Date = new RxLabel()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM * 0.9,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            _Description = new RxLabel()
			{
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
			};

            // Shares the title row with _Title through tTitleLayout, and is hidden for actions
            // that have no icon.
            _Image = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                WidthRequest = ModelSettings.ScaleUniform(80)
            };

            var tTitleLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children = { _Image, _Title }
            };

            // Inner content grid with one column: row 0 holds the date, row 1 the title (taller on
            // phones), row 2 the description, which takes the remaining height, and row 3 is fixed
            // bottom padding.
            _Layout = new Grid
            {
                Padding = Preferences._PaddingLarge,
                RowSpacing = 1,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.StartAndExpand,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = new GridLength(RxFonts.LabelSizeS, GridUnitType.Absolute) }, //_Date
                    new RowDefinition{ Height = new GridLength((App.IsPhone) ? RxFonts.LabelSizeL : RxFonts.LabelSizeMPlus, GridUnitType.Absolute) }, //_Title
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Star) }, //_Description
                    new RowDefinition{ Height = new GridLength(Preferences._Padding, GridUnitType.Absolute)}
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            _Layout.Children.Add(_Date, 0, 0);
            _Layout.Children.Add(tTitleLayout, 0, 1);
            _Layout.Children.Add(_Description, 0, 2);

			// The outer grid adds top and bottom spacing around the card so neighbouring cells
			// stay apart. Both the background button and _Layout go into its middle row.
			var tLayout = new Grid
			{
				Padding = new Thickness(0),
				RowSpacing = 2,
				ColumnSpacing = 2,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				RowDefinitions = new RowDefinitionCollection
				{
                    new RowDefinition{ Height = new GridLength(Preferences._Padding, GridUnitType.Absolute) },
                    new RowDefinition{ Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition{ Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Absolute) }
                },
				ColumnDefinitions = new ColumnDefinitionCollection
				{
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star) }
                }
			};

            // The button only serves as the card's shaded, rounded background. Its radius is
            // (PaddingLarge + PaddingLarge) * 0.5, which is PaddingLarge truncated to int, so a
            // PaddingLarge of 12.5 gives 12.
            tLayout.Children.Add(new Button()
            {
                BackgroundColor = RxColors.MOBILE_TAB_SHADE,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderRadius = (int)((Preferences._PaddingLarge + Preferences._PaddingLarge) * 0.5)
            }, 0, 1);

            // Added after the background button in the same cell so the content sits on top of it.
            tLayout.Children.Add(_Layout, 0, 1);
            View = tLayout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

		protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A binding context of another type leaves _Item null, and the controls keep their
            // previous content.
            _Item = BindingContext as TimelineViewModel;
            if (_Item != null)
            {
                _Title.Text = _Item.Title;
                Strings.CleanFormatText(_Title);
                _Date.Text = RxUtils.SmartDateString(_Item.Date);
                _Description.Text = _Item.Description;
                Strings.CleanFormatText(_Description);
                // The Large font scale uses FontsizeMPlus for the description; every other scale
                // uses FontsizeM.
                switch (RxFonts.FontScale)
                {
                    case RxFonts.TScaleSize.Large: _Description.FontSize = RxFonts.FontsizeMPlus; break;
                    default: _Description.FontSize = RxFonts.FontsizeM; break;
                }

                // Every branch sets IsVisible, so a cell bound to a new item does not keep the
                // previous item's icon. For trophies, MessageStr itself is used as the image file
                // name.
                if(_Item.IsTrophy)
                {
                    _Image.IsVisible = true;
                    _Image.Source = RxImageSource.FromFile(_Item.Data.MessageStr);
                } 
                else if(string.Compare(_Item.Data.ActionStr, "buffcomplete", true) == 0)
                {
                    // The icon name comes from the text before the first dot with "ct_" removed.
                    // For MessageStr "ct_focus.x" this gives "images/check-focus.png" on iOS and
                    // "check_focus.png" elsewhere.
                    var words = _Item.Data.MessageStr.Split('.');

                    if (words.Length >= 1)
                    {
                        _Image.IsVisible = true;

                        _Image.Source = (App.IOS) ? RxImageSource.FromFile("images/check-" + words[0].Replace("ct_", "") + ".png") : RxImageSource.FromFile("check_" + words[0].Replace("ct_", "") + ".png");
                    }

                }
                else if (string.Compare(_Item.Data.ActionStr, "buffpassed", true) == 0)
                {
                    // This branch removes every underscore and appends "icon.png", so "ct_focus.x"
                    // gives "ctfocusicon.png" on all platforms.
                    var words = _Item.Data.MessageStr.Split('.');

                    if (words.Length >= 1)
                    {
                        _Image.IsVisible = true;

                        _Image.Source = RxImageSource.FromFile(words[0].Replace("_","") + "icon.png");
                    }

                }
                else if (string.Compare(_Item.Data.ActionStr, "firstlogin", true) == 0)
                {
                    // The message text does not affect the icon: one fixed file is used, with a
                    // different name on iOS.
                    var words = _Item.Data.MessageStr.Split('.');

                    if (words.Length >= 1)
                    {
                        _Image.IsVisible = true;

                        _Image.Source = (App.IOS) ? RxImageSource.FromFile("images/top-tips-brain-icon.png") : RxImageSource.FromFile("toptipsbrainicon.png");
                    }

                }
                else
                {
                    _Image.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Repeats the text and font-size part of OnBindingContextChanged for the stored _Item and
        /// leaves the image unchanged.
        /// </summary>
        void OnLanguageChanged(System.Object pObject, EventArgs pArgs)
        {
            if (_Item != null)
            {
                _Title.Text = _Item.Title;
                Strings.CleanFormatText(_Title);
                _Date.Text = RxUtils.SmartDateString(_Item.Date);
                _Description.Text = _Item.Description;
                Strings.CleanFormatText(_Description);
                switch (RxFonts.FontScale)
                {
                    case RxFonts.TScaleSize.Large: _Description.FontSize = RxFonts.FontsizeMPlus; break;
                    default: _Description.FontSize = RxFonts.FontsizeM; break;
                }
            }
        }

	}
}
