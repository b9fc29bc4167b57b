/*
 * Draws one news row: an optional image on the left and a column with date, title and description,
 * laid over a rounded shaded backdrop, with a read-more button on top at the bottom right. The
 * constructor builds all the controls once. OnBindingContextChanged copies the bound
 * NewsViewModel's News into them whenever the cell gets a new item, so one cell can serve many
 * rows. The button is only decoration: it lets taps pass through and its command does nothing, so
 * a tap selects the list row instead.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Microsoft.WindowsAzure.MobileServices;

using BelmeTix;

namespace MeldaRa
{
    public class NewsViewCell : ViewCell
    {
        private StackLayout _Layout = null;
        private ContentView _ImageFrame = null;

        /// <summary>
        /// Holds the binding context only when it is a NewsViewModel, and null otherwise.
        /// </summary>
        protected NewsViewModel _Item;

        private Label _Title;
        private Label _Date;
        private Label _Description;
        private Image _Image;
        private RxImageButton _Meer;

        public NewsViewCell()
        {
            _Title = new Label()
            {
                Text = "",
                TextColor = RxColors.DESKTOP_TEXT_COLOR,
                FontFamily = RxFonts.FontnameThick,
                FontSize = (double)RxFonts.FontsizeL,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Start,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };

            _Date = new Label()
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

            _Description = new Label()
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
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };

            // The empty command and InputTransparent leave tap handling to the ListView's item
            // selection. The button only signals that the row has a link.
            _Meer = FactoryControls.CreateDefaultButton(Strings.Get("LeesMeer"), new Command(obj => { }));
            _Meer.InputTransparent = true;
            _Meer.HorizontalOptions = LayoutOptions.End;
            _Meer.VerticalOptions = LayoutOptions.End;
            _Meer.BorderRadius = (int)Preferences._PaddingSmall;
            _Meer.ButtonColor = RxColors.BUTTON_BKG_COLOR;

            // The fixed width keeps the image column the same on every row. The frame is hidden
            // when an item has no image, which gives the text the full row.
            _ImageFrame = new ContentView()
            {
                Padding = (Thickness)Preferences._PaddingSmall,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Content = _Image,
                WidthRequest = ModelSettings.ScaleUniform(120)
            };

            // The rows hold date, title and description. The fourth row, fixed at the small-button
            // height, stays empty and keeps space at the bottom where the overlaid read-more
            // button sits.
            Grid lDescriptionLayout = new Grid()
            {
                Padding = (Thickness)Preferences._PaddingLarge,
                RowSpacing = 1,
                ColumnSpacing = 0,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Fill,
                WidthRequest = Preferences.ScreenWidth,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeS, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(RxFonts.LabelSizeMPlus, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Preferences._SmallButtonHeight, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                }
            };
            lDescriptionLayout.Children.Add(_Date, 0, 0);
            lDescriptionLayout.Children.Add(_Title, 0, 1);
            lDescriptionLayout.Children.Add(_Description, 0, 2);

            // A horizontal stack with the image frame first and the text grid to its right.
            _Layout = new StackLayout()
            {
                Padding = (Thickness)Preferences._PaddingLarge,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Children =
                {
                    _ImageFrame,
                    lDescriptionLayout,
                }
            };

            // The fixed top and bottom rows leave a gap between neighbouring list rows, since the
            // list draws no separators. Backdrop, content and button all share the middle row and
            // stack in the order they are added, so the button ends up on top.
            Grid lMain = new Grid()
            {
                Padding = new Thickness(0),
                RowSpacing = 2,
                ColumnSpacing = 2,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(Preferences._Padding, GridUnitType.Absolute) },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = new GridLength(Preferences._PaddingLarge, GridUnitType.Absolute) }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)}
                }
            };
            // A button is used only as a rounded, shaded backdrop; the radius is half of two large
            // paddings, which equals one large padding. It lets taps through to the list row.
            Button lGradient = new Button()
            {
                InputTransparent = true,
                BackgroundColor = RxColors.MOBILE_TAB_SHADE,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BorderRadius = (int)((Preferences._PaddingLarge + Preferences._PaddingLarge) * 0.5)
            };
            lMain.Children.Add(lGradient, 0, 1);
            lMain.Children.Add(_Layout, 0, 1);
            lMain.Children.Add(_Meer, 0, 1);
            View = lMain;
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
            // With RecycleElement caching, the same cell is rebound to other items, so every
            // control whose look depends on the item is set on each bind. A context that is not a
            // NewsViewModel, or one without Data, leaves the controls as they were.
            _Item = BindingContext as NewsViewModel;
            if (_Item != null && _Item.Data != null)
            {
                _Title.Text = _Item.Data.Title;
                // Runs after Text is assigned, so it works on the new title.
                Strings.ConvertToFormatText(_Title);
                _Date.Text = RxUtils.SmartDateString(_Item.Data.Date);
                _Description.Text = _Item.Data.Content;
                // A null or empty Image hides the whole frame, padding included, instead of
                // leaving a blank gap.
                if (!string.IsNullOrEmpty(_Item.Data.Image))
                {
                    _ImageFrame.IsVisible = true;
                    _Image.Source = _Item.Data.Image;
                }
                else
                {
                    _ImageFrame.IsVisible = false;
                }

                // Shown only when Link is non-empty, the same condition under which tapping the
                // row opens a page.
                _Meer.IsVisible = (string.IsNullOrEmpty(_Item.Data.Link) == false);
            }
        }
    }
}
