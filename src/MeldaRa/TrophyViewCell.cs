/*
 * Draws one trophy row: an icon on the left, the translated name and description to its right, and
 * the date the trophy was obtained in the top-right corner. The constructor builds either the
 * phone layout or the larger-screen layout into _Layout, which then becomes the cell's View. On
 * each new binding, UserTrophyService looks up an obtained UserTrophy for the bound trophy. Rows
 * without one are dimmed with lowered opacity and a dark overlay and show no date. The description
 * font follows the app-wide font scale set in RxFonts.FontScale.
 */
using System;
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Microsoft.WindowsAzure.MobileServices;

using BelmeTix;

namespace MeldaRa
{
    public class TrophyViewCell : ViewCell
    {
        private Grid _Layout = null;
        private RxLabel _Date;
        private RxLabel _Name;
        private RxLabel _Desc;
        private Image _Image;
        private ContentView _GrayLayer;

        /// <summary>
        /// Field initializers run before the constructor body, so Create and CreatePhone can
        /// already read this size. Phones get ScaleUniform(180) and other devices
        /// ScaleUniform(100).
        /// </summary>
        private double _IconHeight = App.IsPhone ? BelmeTix.ModelSettings.ScaleUniform(180) : BelmeTix.ModelSettings.ScaleUniform(100);

        private DateTime _LastChanged = DateTime.MinValue;

        public TrophyViewCell()
        {
            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }

            // Both builders assign _Layout, so this sets the View in either case.
            if (_Layout != null)
            {
                View = _Layout;
            }
        }

        private void Create()
        {
            // The date sits in the text column's top-right corner. The translations move it one
            // padding left and one padding down from that edge.
            _Date = new RxLabel()
            {
                TranslationX = -Preferences._Padding,
                TranslationY = Preferences._Padding,
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = (double)RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Name = new RxLabel()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = (double)RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Desc = new RxLabel()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = (double)RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Image = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };

            // The single row is fixed at the icon height and the first column is just as wide,
            // which gives a square icon slot. HeightRequest holds the cell at that same height.
            _Layout = new Grid()
            {
                Padding = (Thickness)Preferences._PaddingLarge,
                RowSpacing = 0,
                ColumnSpacing = Preferences._PaddingLarge,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = _IconHeight,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(_IconHeight, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(_IconHeight, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            // Name above description. The stack shares its cell with _Date, so the right-aligned
            // date overlays the top of this stack.
            StackLayout lDescriptionLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    _Name,
                    _Desc
                }
            };
            
            // Black at 0.4 opacity, shown only for trophies that have not been obtained.
            _GrayLayer = new ContentView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black,
                Opacity = 0.4,
                IsVisible = false
            };

            _Layout.Children.Add(_Image, 0, 0);
            _Layout.Children.Add(_Date, 1, 0);
            _Layout.Children.Add(lDescriptionLayout, 1, 0);
            // Added last so it draws above the other children. The span arguments are left, right,
            // top and bottom with exclusive ends, so it covers columns 0 and 1 of row 0, which is
            // the whole row.
            _Layout.Children.Add(_GrayLayer, 0, 2, 0, 1);
        }

        private void CreatePhone()
        {
            _Date = new RxLabel()
            {
                TranslationX = -Preferences._Padding,
                TranslationY = Preferences._Padding,
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = (double)RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Name = new RxLabel()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = (double)RxFonts.FontsizeMPlus,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Desc = new RxLabel()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThin,
                FontSize = (double)RxFonts.FontsizeM,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            _Image = new Image()
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start
            };

            // The minimum height is one and a half icon heights: an icon height of 180 gives 270.
            double lBase = _IconHeight * 1.5;

            // Unlike Create, this grid uses a star-sized row instead of a fixed icon-height row,
            // along with the smaller _Padding. Its icon column is ScaleUniform(100) wide, narrower
            // than the phone _IconHeight of ScaleUniform(180).
            _Layout = new Grid()
            {
                Padding = (Thickness)Preferences._Padding,
                RowSpacing = 0,
                ColumnSpacing = Preferences._PaddingLarge,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                MinimumHeightRequest = lBase,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(ModelSettings.ScaleUniform(100), GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };

            StackLayout lDescriptionLayout = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    _Name,
                    _Desc
                }
            };

            _GrayLayer = new ContentView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.Black,
                Opacity = 0.4,
                IsVisible = false
            };

            // Same placement as in Create: icon in column 0, date and text overlaid in column 1,
            // and the overlay spanning both columns.
            _Layout.Children.Add(_Image, 0, 0);
            _Layout.Children.Add(_Date, 1, 0);
            _Layout.Children.Add(lDescriptionLayout, 1, 0);
            _Layout.Children.Add(_GrayLayer, 0, 2, 0, 1);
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
            // A context that is not a TrophyViewModel, or one with no Trophy, leaves the controls
            // unchanged.
            TrophyViewModel lItem = BindingContext as TrophyViewModel;
            if (lItem != null && lItem.Trophy != null)
            {
                // A null result marks the trophy as not obtained and drives the dimming below.
                UserTrophy lTrophy = UserTrophyService.GetObtainedTrophy(lItem.Trophy);
                // The trophy's Title also serves as the image file name.
                _Image.Source = RxImageSource.FromFile(lItem.Trophy.Title);

                // Title and Description go through TrophyService.Convert and then Strings.Get, so
                // the labels show the looked-up strings rather than the raw fields. The trailing
                // line break adds an empty line below the description.
                _Name.Text = Strings.Get(TrophyService.Convert(lItem.Trophy.Title));
                _Desc.Text = Strings.Get(TrophyService.Convert(lItem.Trophy.Description)) + "\n";

                // On every bind this replaces the description size chosen when the cell was built.
                // Large uses FontsizeMPlus, while Default and any other value use FontsizeM. For
                // example, on a larger screen at default scale the description drops from
                // FontsizeMPlus to FontsizeM.
                switch (RxFonts.FontScale)
                {
                    case RxFonts.TScaleSize.Default:
                    default:
                        _Desc.FontSize = RxFonts.FontsizeM;
                        break;
                    case RxFonts.TScaleSize.Large:
                        _Desc.FontSize = RxFonts.FontsizeMPlus;
                        break;
                }

                // Both branches set opacity, overlay and date, so a cell bound to a new item keeps
                // nothing from the previous one. The overlay is a child of _Layout, so its 0.4
                // opacity compounds with the 0.5 set here.
                if (lTrophy == null)
                {
                    _Layout.Opacity = 0.5;
                    _GrayLayer.IsVisible = true;
                    _Date.Text = "";
                }
                else
                {
                    _Layout.Opacity = 1;
                    _GrayLayer.IsVisible = false;
                    // Obtained trophies show the date from their UserTrophy record.
                    _Date.Text = RxUtils.SmartDateString(lTrophy.Date);
                }
            }
        }
    }
}
