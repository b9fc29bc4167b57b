/*
 * Shows a modal overlay that congratulates the user on a completed category, with a completion
 * image, optional trophy details, and buttons to share on Twitter or Facebook or to dismiss. The
 * constructor builds a dimmed backdrop and a centred Frame. CreateGeneral builds the shared
 * controls, then Create or CreatePhone arranges them for tablet or phone. Open attaches the
 * overlay over a parent grid, fills in images and texts, and animates it in; Close animates it out
 * and detaches it. The cancel and share commands share one _ButtonPressed flag, and language
 * changes refresh the button captions through an event subscribed in the constructor.
 */
using BelmeTix;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
namespace MeldaRa {
  /// <summary>
  /// A one-cell grid that fills its parent, so the backdrop and the popup window stack in the same
  /// cell.
  /// </summary>
  public class ShareCompletion : Grid {
    /// <summary>
    /// Set by UpdateTrophies: emptied when a trophy is shown, otherwise the current buff's category
    /// key.
    /// </summary>
    private string _CategoryStr;
    /// <summary>
    /// Optional; when set, Close selects tab "0" while the overlay fades out.
    /// </summary>
    public RxTabHub TabHub;
    /// <summary>
    /// Shared by all three commands: while it is true, further taps on any button are ignored until
    /// the running command resets it.
    /// </summary>
    private bool _ButtonPressed = false;
    private Command _CancelCommand;
    private Command _TwitterCommand;
    private Command _FacebookCommand;
    private Dictionary<string, RxImageButton> _Buttons = new Dictionary<string, RxImageButton>();
    private Grid _Layout;
    private RxLabel _Title;
    private Image _CompletedImage;
    private Frame _Window;
    private RxImageButton _CancelButton;
    private RxImageButton _TwitterButton;
    private RxImageButton _FacebookButton;
    /// <summary>
    /// Holds the trophy image, title and description; on phones it can also receive _CompletedImage
    /// in Open.
    /// </summary>
    private Grid _TrophyWindow;
    private RxLabel _TrophyTitle;
    private RxLabel _TrophyDesc;
    private Image _TrophyImage;
    private Grid _MedalsWindow;
    /// <summary>
    /// Set in Open from the category key; the Facebook command chooses its share URL from its Key,
    /// so Open must run before that command.
    /// </summary>
    private Category _Category;
    /// <summary>
    /// Duration in milliseconds of both the fade and the scale animations in Open and Close.
    /// </summary>
    private uint _FADESPEED = 450;
    /// <summary>
    /// Becomes true only after the open animation ends. Close resets it only when a parent grid was
    /// given.
    /// </summary>
    public bool IsOpen { get; private set; }
    /// <summary>
    /// Grid the overlay was added to in Open; Close removes the overlay from it.
    /// </summary>
    private Grid _ParentGrid;

    /// <summary>
    /// The overlay starts hidden and input-transparent, so it neither shows nor takes touches until
    /// Open runs.
    /// </summary>
    public ShareCompletion() {
      IsOpen = false;
      Padding = 0;
      RowSpacing = 0;
      ColumnSpacing = 0;
      BackgroundColor = Color.Transparent;
      HorizontalOptions = Xamarin.Forms.LayoutOptions.Fill;
      VerticalOptions = Xamarin.Forms.LayoutOptions.Fill;
      RowDefinitions = new RowDefinitionCollection() { new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } };
      ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } };
      // A 40% black backdrop that fills the cell and does not take touches itself.
      Children.Add(new ContentView() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill, BackgroundColor = new Color(0, 0, 0, 0.4), InputTransparent = true }, 0, 0);
      // Must run first, because Create and CreatePhone only place controls that CreateGeneral has
      // built.
      CreateGeneral();
      if (App.IsPhone == false) {
        Create();
      } else {
        CreatePhone();
      }
      // Added after the backdrop so the window draws above it in the shared cell.
      Children.Add(_Window, 0, 0);
      InputTransparent = true;
      IsVisible = false;
      // OnLanguageChanged keeps the button captions in step with the app language.
      App.Instance.OnLanguageChanged += OnLanguageChanged;
    }
    private void CreateGeneral() {
      // Tablet rows: title, content (star), spacer, then one row that holds all three buttons.
      // Phone rows: a title twice LabelSizeL tall, content, spacer, then one row for each button.
      _Layout = App.IsPhone == false ? new Grid() {
        Padding = new Thickness(Preferences._PaddingLarge, Preferences._PaddingXLarge),
        RowSpacing = Preferences._Padding,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        RowDefinitions = new RowDefinitionCollection() { new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeXL) }, new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition() { Height = new GridLength(Preferences._PaddingLarge) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeXL) } },
        ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } } } : new Grid() {
          Padding = new Thickness(Preferences._PaddingLarge, 0),
          RowSpacing = Preferences._PaddingLarge,
          HorizontalOptions = LayoutOptions.Fill,
          VerticalOptions = LayoutOptions.Fill,
          RowDefinitions = new RowDefinitionCollection() { new RowDefinition() { Height = new GridLength(App.IsPhone ? RxFonts.LabelSizeL * 2 : RxFonts.LabelSizeXL) }, new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition() { Height = new GridLength(Preferences._PaddingLarge) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeL) } },
          ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } }
        };
      // On phones the window takes the full screen width and 90% of the height; otherwise 70% of
      // the width and 55% of the height, so a 1000×800 screen gives a 700×440 window.
      _Window = new Frame() {
        OutlineColor = Color.Silver,
        BackgroundColor = Color.White,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.Center,
        WidthRequest = App.IsPhone ? Preferences.ScreenWidth : Preferences.ScreenWidth * 0.7f,
        HeightRequest = (App.IsPhone ? Preferences.ScreenHeight * 0.9f : (Preferences.ScreenHeight * 0.55f)),
        Content = _Layout
      };
      _CompletedImage = new Image() {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };
      // Close only queues its animation on the main thread, so the flag is cleared straight after
      // the call returns.
      _CancelCommand = new Command(obj => {
        if (_ButtonPressed == false) {
          _ButtonPressed = true;
          Close();
          _ButtonPressed = false;
        }
      });
      // Without internet, the command only resets the flag and the overlay stays open. With
      // internet, it builds the tweet URL, shows it in a popup page, then closes the overlay.
      _TwitterCommand = new Command(async obj => {
        if (_ButtonPressed == false) {
          _ButtonPressed = true;
          if (App.Instance.CheckInternet()) {
            await Task.Delay(10);
            // TweetUrl is a format string: {0} takes the app language and {1} takes the
            // URL-encoded localized tweet text.
            string lUrlStr = string.Format(Constants.TweetUrl, App.Instance.Language, HttpUtility.UrlEncode(Strings.Get("dashboard.tweettext")));
            PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
            // The page is pushed only when IsReady returns true, but the overlay closes either way
            // once connectivity was confirmed.
            if(await lPage.IsReady()) {
              await Navigation.PushAsync(lPage);
            }
            Close();
          }
          // Reset only after the awaits, so taps made while the page loads are ignored.
          _ButtonPressed = false;
        }
      });
      _FacebookCommand = new Command(async obj => {
        if (_ButtonPressed == false) {
          _ButtonPressed = true;
          if (App.Instance.CheckInternet()) {
            await Task.Delay(10);
            string lUrlStr;
            // Picks a fixed share URL for each category key and inserts the app language into it.
            // "ct_mental" and any unlisted key use the first URL.
            switch (_Category.Key) {
              case "ct_mental":
              default:
                lUrlStr = "https://www.facebook.com/dialog/share_open_graph?app_id=YOUR_FACEBOOK_APP_ID&display=popup&action_type=og.likes&action_properties=%7B%22object%22%3A%22https%3A%2F%2Fshare-portal.example%2Fdashboard%2Fshare%3Fub%3D87588%26lang%3D" + App.Instance.Language + "%26a%3D16%22%7D&redirect_uri=https%3A%2F%2Fshare-portal.example%2Fdashboard%2FpostShare";
                break;
              case "ct_social":
                lUrlStr = "https://www.facebook.com/dialog/share_open_graph?app_id=YOUR_FACEBOOK_APP_ID&display=popup&action_type=og.likes&action_properties=%7B%22object%22%3A%22https%3A%2F%2Fshare-portal.example%2Fdashboard%2Fshare%3Fub%3D87584%26lang%3D" + App.Instance.Language + "%26%22%7D&redirect_uri=https%3A%2F%2Fshare-portal.example%2Fdashboard%2FpostShare";
                break;
              case "ct_physical":
                lUrlStr = "https://www.facebook.com/dialog/share_open_graph?app_id=YOUR_FACEBOOK_APP_ID&display=popup&action_type=og.likes&action_properties=%7B%22object%22%3A%22https%3A%2F%2Fshare-portal.example%2Fdashboard%2Fshare%3Fub%3D87585%26lang%3D" + App.Instance.Language + "%26%22%7D&redirect_uri=https%3A%2F%2Fshare-portal.example%2Fdashboard%2FpostShare";
                break;
              case "ct_attitude":
                lUrlStr = "https://www.facebook.com/dialog/share_open_graph?app_id=YOUR_FACEBOOK_APP_ID&display=popup&action_type=og.likes&action_properties=%7B%22object%22%3A%22https%3A%2F%2Fshare-portal.example%2Fdashboard%2Fshare%3Fub%3D87586%26lang%3D" + App.Instance.Language + "%26%22%7D&redirect_uri=https%3A%2F%2Fshare-portal.example%2Fdashboard%2FpostShare";
                break;
              case "ct_lifestyle":
                lUrlStr = "https://www.facebook.com/dialog/share_open_graph?app_id=YOUR_FACEBOOK_APP_ID&display=popup&action_type=og.likes&action_properties=%7B%22object%22%3A%22https%3A%2F%2Fshare-portal.example%2Fdashboard%2Fshare%3Fub%3D87587%26lang%3D" + App.Instance.Language + "%26%22%7D&redirect_uri=https%3A%2F%2Fshare-portal.example%2Fdashboard%2FpostShare";
                break;
            }
            // Same page, push and close flow as the Twitter command.
            PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
            if (await lPage.IsReady()) {
              await Navigation.PushAsync(lPage);
            }
            Close();
          }
          _ButtonPressed = false;
        }
      });
      // Initial title built from the username; Open and UpdateTrophies replace it.
      var lTitleStr = string.Format(Strings.Get("dashboard.domyownheading"), AccountService.Instance.Account.Username);
      _Title = new RxLabel() {
        IsEnabled = false,
        Text = lTitleStr,
        TextColor = RxColors.GAME_TEXT_COLOR,
        FontFamily = RxFonts.FontnameTitle,
        FontSize = (RxFonts.FontsizeXL + RxFonts.FontsizeL) * 0.5,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalTextAlignment = TextAlignment.Start,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.StartAndExpand
      };
      // The trophy title and description share this font size and differ only in font family.
      var lFontSize = RxFonts.FontsizeM;
      _TrophyImage = new Image() {
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.FillAndExpand
      };
      // The placeholder text stays until Open is called with a trophy image.
      _TrophyTitle = new RxLabel() {
        IsEnabled = false,
        Text = "Title",
        TextColor = RxColors.GAME_TEXT_COLOR,
        FontFamily = RxFonts.FontnameThick,
        FontSize = lFontSize,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalTextAlignment = TextAlignment.Start,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };
      _TrophyDesc = new RxLabel() {
        IsEnabled = false,
        Text = "Desc",
        TextColor = RxColors.GAME_TEXT_COLOR,
        FontFamily = RxFonts.FontnameThin,
        FontSize = lFontSize,
        HorizontalTextAlignment = TextAlignment.Start,
        VerticalTextAlignment = TextAlignment.Start,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill
      };

      // Tablet trophy window: one column with the image on top, a LabelSizeM title row, and the
      // description below.
      if (App.IsPhone == false) {
        _TrophyWindow = new Grid() {
          Padding = 0,
          RowSpacing = 0,
          ColumnSpacing = 0,
          BackgroundColor = Color.Transparent,
          HorizontalOptions = LayoutOptions.Fill,
          VerticalOptions = LayoutOptions.Fill,
          RowDefinitions = { new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeM) }, new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } },
          ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } }
        };
        _TrophyWindow.Children.Add(_TrophyImage, 0, 0);
        _TrophyWindow.Children.Add(_TrophyTitle, 0, 1);
        _TrophyWindow.Children.Add(_TrophyDesc, 0, 2);
      } else {
        // Phone variant has two columns. The image takes the right cell of row 0, which leaves the
        // left cell free for _CompletedImage in Open.
        _TrophyWindow = new Grid() {
          Padding = 0,
          RowSpacing = 0,
          ColumnSpacing = 0,
          BackgroundColor = Color.Transparent,
          HorizontalOptions = LayoutOptions.Fill,
          VerticalOptions = LayoutOptions.Fill,
          RowDefinitions = { new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) }, new RowDefinition() { Height = new GridLength(RxFonts.LabelSizeM) }, new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) } },
          ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } }
        };
        _TrophyWindow.Children.Add(_TrophyImage, 1, 0);
        // Arguments are left, right, top, bottom, so the title spans both columns in row 1 and the
        // description spans both columns in row 2.
        _TrophyWindow.Children.Add(_TrophyTitle, 0, 2, 1, 2);
        _TrophyWindow.Children.Add(_TrophyDesc, 0, 2, 2, 3);
      }
      // Each button is four default button heights wide with a square icon. iOS loads icons from
      // an "images/" folder with hyphenated names; other platforms use underscore names.
      _CancelButton = new RxImageButton() {
        Text = Strings.Get("dashboard.nothanksbutton"),
        TextColor = RxColors.MOBILE_BUTTON_TEXT_COLOR,
        FontFamily = RxFonts.FontnameThick,
        FontSize = RxFonts.FontsizeMPlus,
        BackgroundColor = RxColors.MOBILE_CANCEL_COLOR,
        BorderWidth = 0,
        BorderRadius = 0,
        WidthRequest = Preferences._DefaultButtonHeight * 4,
        HeightRequest = Preferences._DefaultButtonHeight,
        IconWidthRequest = Preferences._DefaultButtonHeight,
        IconHeightRequest = Preferences._DefaultButtonHeight,
        IconSource = App.IOS ? RxImageSource.FromFile("images/share-icons_nothanks.png") : RxImageSource.FromFile("share_icons_nothanks.png"),
        IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
        HorizontalOptions = LayoutOptions.End,
        VerticalOptions = LayoutOptions.End,
        Command = _CancelCommand
      };
      // Centred, so on tablets it sits between the Facebook button (Start) and the cancel button
      // (End) in their shared row.
      _TwitterButton = new RxImageButton() {
        Text = Strings.Get("dashboard.completed.share"),
        TextColor = RxColors.MOBILE_BUTTON_TEXT_COLOR,
        FontFamily = RxFonts.FontnameThick,
        FontSize = RxFonts.FontsizeMPlus,
        BackgroundColor = RxColors.MOBILE_SHARE_TWITTER_COLOR,
        BorderWidth = 0,
        BorderRadius = 0,
        WidthRequest = Preferences._DefaultButtonHeight * 4,
        HeightRequest = Preferences._DefaultButtonHeight,
        IconWidthRequest = Preferences._DefaultButtonHeight,
        IconHeightRequest = Preferences._DefaultButtonHeight,
        IconSource = App.IOS ? RxImageSource.FromFile("images/share-icons_twitter.png") : RxImageSource.FromFile("share_icons_twitter.png"),
        IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
        HorizontalOptions = LayoutOptions.Center,
        VerticalOptions = LayoutOptions.End,
        Command = _TwitterCommand
      };
      // The only button that word-wraps its caption.
      _FacebookButton = new RxImageButton() {
        Text = Strings.Get("dashboard.completed.share"),
        TextColor = RxColors.MOBILE_BUTTON_TEXT_COLOR,
        FontFamily = RxFonts.FontnameThick,
        FontSize = RxFonts.FontsizeMPlus,
        BackgroundColor = RxColors.MOBILE_SHARE_FACEBOOK_COLOR,
        BorderWidth = 0,
        BorderRadius = 0,
        WidthRequest = Preferences._DefaultButtonHeight * 4,
        HeightRequest = Preferences._DefaultButtonHeight,
        IconWidthRequest = Preferences._DefaultButtonHeight,
        IconHeightRequest = Preferences._DefaultButtonHeight,
        IconSource = App.IOS ? RxImageSource.FromFile("images/share-icons_facebook.png") : RxImageSource.FromFile("share_icons_facebook.png"), IconOrientation = XLabs.Enums.ImageOrientation.ImageToLeft,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.End,
        Command = _FacebookCommand,
        LineBreakMode = LineBreakMode.WordWrap
      };
    }
    /// <summary>
    /// Tablet arrangement: the completion image and trophy window sit side by side in the content
    /// row. The three buttons share row 3 and are told apart only by their horizontal alignment.
    /// </summary>
    private void Create() {
      _Layout.Children.Add(_Title, 0, 0);
      _Layout.Children.Add(new StackLayout() { Orientation = StackOrientation.Horizontal, Children = {
          _CompletedImage,
          _TrophyWindow
        } }, 0, 1);
      _Layout.Children.Add(_CancelButton, 0, 3);
      _Layout.Children.Add(_FacebookButton, 0, 3);
      _Layout.Children.Add(_TwitterButton, 0, 3);
    }
    /// <summary>
    /// Phone arrangement: the images are centred, each button fills its own row, and Open later
    /// decides whether the completion image goes inside the trophy window.
    /// </summary>
    private void CreatePhone() {
      _CompletedImage.HorizontalOptions = LayoutOptions.Center;
      _CompletedImage.VerticalOptions = LayoutOptions.Fill;
      _TrophyWindow.HorizontalOptions = LayoutOptions.Center;
      _TrophyWindow.VerticalOptions = LayoutOptions.Fill;
      _Layout.HorizontalOptions = LayoutOptions.Fill;
      _Layout.VerticalOptions = LayoutOptions.FillAndExpand;
      _Layout.WidthRequest = Preferences.ScreenWidth;
      _CancelButton.HorizontalOptions = LayoutOptions.Fill;
      _TwitterButton.HorizontalOptions = LayoutOptions.Fill;
      _FacebookButton.HorizontalOptions = LayoutOptions.Fill;
      _CancelButton.VerticalOptions = LayoutOptions.Fill;
      _TwitterButton.VerticalOptions = LayoutOptions.Fill;
      _FacebookButton.VerticalOptions = LayoutOptions.Fill;
      _MedalsWindow = new Grid() {
        Padding = 0,
        RowSpacing = 0,
        ColumnSpacing = 0,
        BackgroundColor = Color.Transparent,
        HorizontalOptions = LayoutOptions.Fill,
        VerticalOptions = LayoutOptions.Fill,
        RowDefinitions = { new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) }, new RowDefinition() { Height = new GridLength(5, GridUnitType.Star) } },
        ColumnDefinitions = { new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) } }
      };
      // The trophy window is not placed here; Open adds it to row 1 only when a separate trophy
      // image exists.
      _Layout.Children.Add(_Title, 0, 0);
      _Layout.Children.Add(_CompletedImage, 0, 1);
      _Layout.Children.Add(_FacebookButton, 0, 3);
      _Layout.Children.Add(_TwitterButton, 0, 4);
      _Layout.Children.Add(_CancelButton, 0, 5);
    }
    /// <summary>
    /// pImage, pTitle and pDesc are optional. pCategoryStr picks both the Category and the
    /// completion image file.
    /// </summary>
    public void Open(Grid pParentGrid, string pCategoryStr, string pImage = null, string pTitle = null, string pDesc = null) {
      // Title and description are resource keys; a null or empty key gives empty text without a
      // lookup.
      pTitle = string.IsNullOrEmpty(pTitle) ? "" : Strings.Get(pTitle);
      pDesc = string.IsNullOrEmpty(pDesc) ? "" : Strings.Get(pDesc);
      _ParentGrid = pParentGrid;
      if (_ParentGrid != null) {
        // The span arguments cover every column and row of the parent, so a parent with 3 columns
        // and 2 rows gives left 0, right 3, top 0, bottom 2.
        _ParentGrid.Children.Add(this, 0, _ParentGrid.ColumnDefinitions.Count, 0, _ParentGrid.RowDefinitions.Count);
      }
      if (_Layout != null) {
        // The trophy fields change only when an image is given; otherwise they keep the values
        // from an earlier Open.
        if (string.IsNullOrEmpty(pImage) == false) {
          _TrophyImage.Source = RxImageSource.FromFile(pImage);
          _TrophyImage.Aspect = Aspect.AspectFit;
          _TrophyTitle.Text = pTitle;
          _TrophyDesc.Text = pDesc;
        }
        if (_CompletedImage != null) {
          _Category = CategoryService.Get(pCategoryStr);
          // For example, "ct_social" with language "en" gives "buff_completed_social_en.png",
          // prefixed with "images/buff_completed/" on iOS.
          var lImageStr = App.IOS ? "images/buff_completed/buff_completed_" + pCategoryStr.Replace("ct_", "") + "_" + App.Instance.Language + ".png" : "buff_completed_" + pCategoryStr.Replace("ct_", "") + "_" + App.Instance.Language + ".png";
          _CompletedImage.Source = RxImageSource.FromFile(lImageStr);
          _CompletedImage.Aspect = Aspect.AspectFit;
        }
        if (App.IsPhone) {
          // When a trophy image is set and differs from the completion image, the completion image
          // moves into the trophy window's free left cell. Otherwise both are removed and the
          // completion image alone spans rows 1 and 2.
          if (_TrophyImage.Source != null && _TrophyImage.Source != _CompletedImage.Source) {
            _TrophyWindow.Children.Add(_CompletedImage, 0, 0);
            _Layout.Children.Add(_TrophyWindow, 0, 1);
          } else {
            _Layout.Children.Remove(_TrophyWindow);
            _Layout.Children.Remove(_CompletedImage);
            _Layout.Children.Add(_CompletedImage, 0, 1, 1, 3);
          }
        } else {
          // Tablets keep one layout and only hide the trophy window when there is no separate
          // trophy image.
          _TrophyWindow.IsVisible = _TrophyImage.Source == null || _TrophyImage.Source == _CompletedImage.Source ? false : true;
        }
        // Replaces any title set by UpdateTrophies with the well-done text.
        _Title.Text = string.Format(Strings.Get("dashboard.completed.welldone"), AccountService.Instance.Account.Username);
        IsVisible = true;
        // Touches stay blocked during the animation and are enabled only after the window has
        // scaled in.
        InputTransparent = true;
        Opacity = 0;
        _Window.Scale = 0;
        // The fade is not awaited, so it runs alongside the scale; the end of the scale animation
        // marks the overlay as open.
        Device.BeginInvokeOnMainThread(async () => {
          this.FadeTo(1, _FADESPEED, Easing.SinOut);
          await _Window.ScaleTo(1, _FADESPEED, Easing.SinOut);
          IsOpen = true;
          InputTransparent = false;
        });
      }
    }
    /// <summary>
    /// Stops taking touches at once. The fade-out and scale-out then run together, and the overlay
    /// is hidden and detached after the scale ends.
    /// </summary>
    public void Close() {
      InputTransparent = true;
      Device.BeginInvokeOnMainThread(async () => {
        this.FadeTo(0, _FADESPEED, Easing.SinOut);
        if (TabHub != null) {
          TabHub.SelectTab("0");
        }
        await _Window.ScaleTo(0, _FADESPEED, Easing.SinOut);
        IsVisible = false;
        if (_ParentGrid != null) {
          _ParentGrid.Children.Remove(this);
          IsOpen = false;
        }
      });
    }
    /// <summary>
    /// If a valid trophy key exists and both the trophy and the current buff are found, the trophy
    /// title drives both the image and the title. With no trophy key, the buff's category picks the
    /// image and the title is the well-done text. Otherwise the image stays "white" and the title
    /// empty.
    /// </summary>
    public void UpdateTrophies() {
      var lTrophyKey = UserTrophyService.GetValidTrophyKey();
      var lCompletedImage = "white";
      UserBuff lUserBuff = null;
      var lTitleStr = "";
      if (string.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId) == false) {
        lUserBuff = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
      }
      if (string.IsNullOrEmpty(lTrophyKey) == false) {
        var lTrophy = TrophyService.GetTrophy(lTrophyKey);
        if (lUserBuff != null && lTrophy != null) {
          // The trophy title string itself is used as the image source name.
          lCompletedImage = lTrophy.Title;
          lTitleStr = Strings.Get(TrophyService.Convert(lTrophy.Title));
          Strings.Get(TrophyService.Convert(lTrophy.Description));
          _CategoryStr = "";
        }
      } else {
        if (lUserBuff != null) {
          // The file name is built the same way as in Open, from the buff's category without the
          // "ct_" prefix and from the app language.
          lCompletedImage = App.IOS ? "images/buff_completed/buff_completed_" + lUserBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png" : "buff_completed_" + lUserBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png";
          _CategoryStr = lUserBuff.Category;
        }
        lTitleStr = string.Format(Strings.Get("dashboard.completed.welldone"), AccountService.Instance.Account.Username);
        if (lUserBuff != null && lUserBuff.Category.Contains("app") == false) {
          Strings.Get("dashboard.facebook.sharetitle." + lUserBuff.Category.Replace("ct_", ""));
        } else {
          Strings.Get("timeline.buffcompleted");
        }
      }
      if (_CompletedImage != null) {
        // A string is accepted here because Xamarin.Forms ImageSource converts implicitly from a
        // string.
        _CompletedImage.Source = lCompletedImage;
      }
      if (_Title != null) {
        _Title.Text = lTitleStr;
      }
    }
    /// <summary>
    /// Refreshes only the button captions; the title and trophy texts change only on the next Open
    /// or UpdateTrophies.
    /// </summary>
    private void OnLanguageChanged(object pObject, EventArgs pArgs) {
      if (_CancelButton != null) {
        _CancelButton.Text = Strings.Get("dashboard.nothanksbutton");
      }
      if (_TwitterButton != null) {
        _TwitterButton.Text = Strings.Get("dashboard.completed.share");
      }
      if (_FacebookButton != null) {
        _FacebookButton.Text = Strings.Get("dashboard.completed.share");
      }
    }
  }
}
