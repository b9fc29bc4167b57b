/*
 * Builds a header bar for app pages as a one-cell Grid: a menu button, a tips button and a thin
 * bottom line are stacked in the same cell and separated only by their alignment. The constructor
 * first creates three commands and then calls the virtual Create or CreatePhone, which build the
 * child views and bind those commands to them. All three commands share one busy flag, so a press
 * is ignored while another command's work is still pending, mainly while the tips page is loading.
 * MeldaRaPopupHeader reuses the same layout but removes the tips button and the menu panel, and
 * turns the menu button into a close or back button.
 */
using System;
using System.Collections.Generic;
using BelmeTix;
using XLabs.Enums;

using Xamarin.Forms;

using XLabs.Platform.Services.Media;
using XLabs.Ioc;

namespace MeldaRa
{
   /// <summary>
   /// Most public properties forward to child views and return a fixed fallback once the child has
   /// been removed and its field set to null.
   /// </summary>
   public class MeldaRaHeader : Grid
   {
      protected RxLabel _Title;
      protected RxImageButton _MenuButton;
      protected RxImageButton _TipsButton;
      protected RxImageButton _BrainCenterButton;

      protected Command _BrainCenterCommand;
      protected Command _MenuCommand;
      protected Command _TipsCommand;

      /// <summary>
      /// Created in Create, but not added to this grid here, so whoever reads MenuPanel decides
      /// where it is shown; DisableMenuPanel sets it to null.
      /// </summary>
      protected RxMenuPanel _MenuPanel;

      protected ContentView _Line;

      public RxMenuPanel MenuPanel
      {
         get{ return _MenuPanel; }
      }

      public string Title
      {
         get
         {
            // Falls back to a fixed string when no title label exists; the setter then ignores
            // assignments.
            if(_Title == null)
               return "Titel";
            return _Title.Text;
         }
         set
         {
            if(_Title != null)
               _Title.Text = value;
         }
      }

      public double TitleFontSize
      {
         get
         {
            if(_Title == null)
               return RxFonts.FontsizeM;
            return _Title.FontSize;
         }
         set
         {
            if(_Title != null)
               _Title.FontSize = value;
         }
      }


      /// <summary>
      /// Both Enable properties only toggle visibility; after DisableTips or DisableMenuButton the
      /// getter reports false and the setter does nothing.
      /// </summary>
      public bool EnableHelp
      {
         get
         {
            if(_TipsButton == null)
               return false;
            return _TipsButton.IsVisible;
         }
         set
         {
            if(_TipsButton != null)
               _TipsButton.IsVisible = value;
         }
      }

      public bool EnableMenu
      {
         get
         {
            if(_MenuButton == null)
               return false;
            return _MenuButton.IsVisible;
         }
         set
         {
            if(_MenuButton != null)
               _MenuButton.IsVisible = value;
         }
      }


      /// <summary>
      /// Returns the menu button itself, which the popup header turns into a close button; it is
      /// null after DisableMenuButton.
      /// </summary>
      public RxImageButton BackButton
      {
         get{ return _MenuButton; }
      }


      /// <summary>
      /// Shared by all three commands; while it is true, each of them returns at once.
      /// </summary>
      protected bool _ButtonPressed = false;
      /// <summary>
      /// Holds which of the two brain center layouts is showing; each run of _BrainCenterCommand
      /// flips it before applying a layout.
      /// </summary>
      private bool _BrainCenterAlternateDesign = false;

      /// <summary>
      /// The commands must exist before Create runs, because Create assigns them to the buttons.
      /// Create is virtual and is called here, so a subclass override runs before the subclass
      /// constructor body.
      /// </summary>
      public MeldaRaHeader()
      {
         _TipsCommand = new Command(() =>
         {
            if(_ButtonPressed == true)
               return;
            // The flag stays set until the main-thread callback below finishes, so menu and brain
            // center presses are ignored while the tips page loads. An exception before the reset
            // leaves it set.
            _ButtonPressed = true;
            RxStats.LogAction("menuitempressed", "Tips");

            // Needs _MenuPanel to be non-null; in the popup header the tips button is removed, so
            // this command has no button there.
            _MenuPanel.Close();
            Device.BeginInvokeOnMainThread(async () => 
            {
               // A Language value of "en" would give the file name "en-toptips.html", used here as
               // both the first and the second argument.
               var lFileName = App.Instance.Language + "-toptips.html";
               var lPage = new PopupWebPage(lFileName, lFileName, false);
               // The page is pushed only if it reports itself ready; either way the flag is
               // cleared afterwards.
               if(await lPage.IsReady()) {
                  await Navigation.PushAsync(lPage);
               }
               _ButtonPressed = false;
            });
         });

         _MenuCommand = new Command(() =>
         {
            if(_ButtonPressed == true)
               return;
            _ButtonPressed = true;
            RxStats.LogAction("menuitempressed", "Menu");

            // Opening and closing follow the panel's current visibility, so repeated presses
            // alternate. With the panel disabled the press is only logged.
            if(_MenuPanel != null) {
               if(_MenuPanel.IsVisible) {
                  _MenuPanel.Close();
               }
               else {
                  _MenuPanel.Open();
               }
            }
            // Cleared synchronously here, so the guard only matters while the tips flow is still
            // running.
            _ButtonPressed = false;
         });


         _BrainCenterCommand = new Command((object o) =>
         {
            if(_ButtonPressed == true)
               return;
            _ButtonPressed = true; 

            if(_BrainCenterButton != null) {
               // If ScaleUniform(n) returned n, scale would be 130 and icsze 54. The alternate
               // layout would then be 54+54+130 = 238 wide with the image shifted right by 54, and
               // the normal layout 54+130 = 184 wide with the image at 0.
               var scale = ModelSettings.ScaleUniform(180) - ModelSettings.ScaleUniform(50);
               var width = ModelSettings.ScaleUniform(180);
               var pad = ModelSettings.ScaleUniform(50);
               var icsze = ModelSettings.ScaleUniform(54);
               // Flipped before the check, so the first call, made from Create, selects the
               // alternate layout.
               _BrainCenterAlternateDesign = !_BrainCenterAlternateDesign;
               if(_BrainCenterAlternateDesign == true) {
                  _BrainCenterButton.WidthRequest = icsze + icsze + scale;
                  _BrainCenterButton.Button.WidthRequest = icsze;
                  _BrainCenterButton.Button.HorizontalOptions = LayoutOptions.Start;
                  _BrainCenterButton.Button.Text = Strings.Get("Hallo");
                  _BrainCenterButton.Button.FontFamily = RxFonts.FontnameTitle;
                  _BrainCenterButton.Button.FontSize = RxFonts.FontsizeMPlus;
                  _BrainCenterButton.Button.TextColor = RxColors.HEADER_TEXT_COLOR;

                  _BrainCenterButton.Image.TranslationX = icsze;
                  _BrainCenterButton.Image.WidthRequest = icsze;
                  _BrainCenterButton.Image.HeightRequest = icsze;
                  _BrainCenterButton.Image.HorizontalOptions = LayoutOptions.Start;

                  _BrainCenterButton.Label.WidthRequest = scale;
                  _BrainCenterButton.Label.HorizontalOptions = LayoutOptions.End;
                  _BrainCenterButton.Label.Text = Strings.Get("Hersenen");
                  _BrainCenterButton.Label.TextColor = RxColors.HEADER_TEXT_COLOR;
                  _BrainCenterButton.Label.HorizontalTextAlignment = TextAlignment.Start;
                  _BrainCenterButton.Label.FontSize = RxFonts.FontsizeMPlus;

               }
               else {
                  // In the normal layout the button text is white instead of the header color, and
                  // the label text is prefixed with a space.
                  _BrainCenterButton.WidthRequest = icsze + scale;
                  _BrainCenterButton.Button.WidthRequest = icsze;
                  _BrainCenterButton.Button.HorizontalOptions = LayoutOptions.Start;
                  _BrainCenterButton.Button.Text = Strings.Get("Hallo");
                  _BrainCenterButton.Button.FontFamily = RxFonts.FontnameTitle;
                  _BrainCenterButton.Button.TextColor = Color.White;
                  _BrainCenterButton.Button.FontSize = RxFonts.FontsizeMPlus;

                  _BrainCenterButton.Image.TranslationX = 0;
                  _BrainCenterButton.Image.WidthRequest = icsze;
                  _BrainCenterButton.Image.HeightRequest = icsze;
                  _BrainCenterButton.Image.HorizontalOptions = LayoutOptions.Start;

                  _BrainCenterButton.Label.WidthRequest = scale;
                  _BrainCenterButton.Label.HorizontalOptions = LayoutOptions.End;
                  _BrainCenterButton.Label.Text = " " + Strings.Get("Hersenen");
                  _BrainCenterButton.Label.TextColor = RxColors.HEADER_TEXT_COLOR;
                  _BrainCenterButton.Label.HorizontalTextAlignment = TextAlignment.Start;
                  _BrainCenterButton.Label.FontSize = RxFonts.FontsizeMPlus;
               }

            }
            _ButtonPressed = false;
         });

         // Only this constructor chooses between the phone build and the default build; subclasses
         // change the layout by overriding these methods.
         if(App.IsPhone == true)
            CreatePhone();
         else
            Create();

         // Subscribes with no matching unsubscribe in this class, so the app instance keeps a
         // reference to every header created.
         App.Instance.OnLanguageChanged += OnLanguageChanged;
      }

      protected virtual void Create()
      {
         _MenuPanel = new RxMenuPanel();

         // Width leaves ScaleX(140) of the screen free. Tail truncation keeps long titles on one
         // line.
         _Title = new RxLabel()
         {
            Text = "",
            TextColor = RxColors.HEADER_TEXT_COLOR,
            FontFamily = RxFonts.FontnameTitle,
            FontSize = App.IsPhone == true ? RxFonts.FontsizeM : RxFonts.FontsizeL,
            WidthRequest = Preferences.ScreenWidth - ModelSettings.ScaleX(140),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center,
            LineBreakMode = LineBreakMode.TailTruncation
         };

         // Phone and tablet sizes: phone uses width 300, label 300-90 = 210 and icon 80, while
         // tablet uses 180, 180-60 = 120 and 50, all before scaling. The label therefore takes
         // what is left of the width after the icon plus a margin.
         var width = App.IsPhone == true ? ModelSettings.ScaleUniform(300) : ModelSettings.ScaleUniform(180);
         var scale = width - (App.IsPhone == true ? ModelSettings.ScaleUniform(90) : ModelSettings.ScaleUniform(60));
         var icsze = App.IsPhone == true ? ModelSettings.ScaleUniform(80) : ModelSettings.ScaleUniform(50);
         var centerWidth = ModelSettings.ScaleUniform(180) - icsze;
         
         // The icon sits to the right of the text, and the button is aligned to the right edge of
         // the shared cell.
         _TipsButton = new RxImageButton()
         {
            BackgroundColor = Color.Transparent,
            Text = App.IsPhone == true ? Strings.Get("instructions.icons.toptips") : Strings.Get("menu.toptips"),
            TextColor = RxColors.HEADER_TEXT_COLOR,
            FontFamily = RxFonts.FontnameThin,
            FontSize = App.IsPhone == true ? RxFonts.FontsizeS : RxFonts.FontsizeM,
            BorderWidth = 0,
            BorderRadius = 0,
            WidthRequest = width,
            IconWidthRequest = icsze,
            IconHeightRequest = icsze,
            IconOrientation = ImageOrientation.ImageToRight,
            IconSource = RxImageSource.FromFile("toptips"),
            HorizontalTextAlignment = TextAlignment.End,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center,
            Command = _TipsCommand
         };
         _TipsButton.Label.WidthRequest = scale;
         _TipsButton.Label.HorizontalOptions = LayoutOptions.Start;

         // On phones the menu button shows only its icon, since its text is empty; the icon sits
         // left and the button aligns to the left edge.
         _MenuButton = new RxImageButton()
         {
            BackgroundColor = Color.Transparent,
            Text = App.IsPhone == true ? "" : Strings.Get("instructions.icons.menu"),
            TextColor = RxColors.HEADER_TEXT_COLOR,
            FontFamily = RxFonts.FontnameThin,
            FontSize = App.IsPhone == true ? RxFonts.FontsizeS : RxFonts.FontsizeM,
            BorderWidth = 0,
            BorderRadius = 0,
            WidthRequest = width,
            IconWidthRequest = icsze,
            IconHeightRequest = icsze,
            IconOrientation = ImageOrientation.ImageToLeft,
            IconSource = RxImageSource.FromFile("menu"),
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.Center,
            Command = _MenuCommand
         };
         _MenuButton.Label.WidthRequest = scale;
         _MenuButton.Label.HorizontalTextAlignment = TextAlignment.Start;
         _MenuButton.Label.HorizontalOptions = LayoutOptions.End;
         

         // The width starts as ScaleUniform(180), because centerWidth is that value minus icsze;
         // the Execute call below then replaces it.
         _BrainCenterButton = new RxImageButton()
         {
            BackgroundColor = Color.Transparent,
            Text = Strings.Get("Hallo"),
            TextColor = Color.White,
            LineBreakMode = LineBreakMode.WordWrap,
            FontFamily = RxFonts.FontnameTitle,
            FontSize = App.IsPhone == true ? RxFonts.FontsizeS : RxFonts.FontsizeM,
            BorderWidth = 0,
            BorderRadius = 0,
            WidthRequest = icsze + centerWidth,
            Source = RxImageSource.FromFile("icontitle"),
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
            Command = _BrainCenterCommand
         };
         // Applies the alternate layout once at build time so the button starts in a defined
         // state; the flag must be false here or the call is skipped.
         _BrainCenterCommand.Execute(null);

         // Must come before _Line is created, because the line color is derived from this
         // background.
         BackgroundColor = RxColors.HEADER_BKG_COLOR;
         HorizontalOptions = LayoutOptions.Fill;
         VerticalOptions = LayoutOptions.Start;
         RowSpacing = 0;
         ColumnSpacing = 0;
         Padding = 0;

         // A 2-unit strip aligned to the bottom of the cell, 0.05 darker than the header
         // background.
         _Line = new ContentView()
         {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.End,
            BackgroundColor = BackgroundColor.AddLuminosity(-0.05),
            HeightRequest = 2
         };

         // The height is used as a star weight; with a single row the row still takes all the
         // height the grid gets.
         var height = App.IsPhone == true ? Preferences._MobileHeaderHeight : Preferences._HeaderHeight;
         RowDefinitions = new RowDefinitionCollection
         {
              new RowDefinition { Height = new GridLength(height, GridUnitType.Star)}
         };
         ColumnDefinitions = new ColumnDefinitionCollection
         {
            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)}
         };

         // All three views share cell 0,0, so they overlap unless their alignments keep them
         // apart: menu at the start, tips at the end, line at the bottom.
         Children.Add(_MenuButton, 0, 0);
         Children.Add(_TipsButton, 0, 0);
         Children.Add(_Line, 0, 0);
      }

      /// <summary>
      /// The phone path builds the same layout; the size differences are chosen inside Create from
      /// App.IsPhone.
      /// </summary>
      protected virtual void CreatePhone()
      {
         Create();
      }

      /// <summary>
      /// Removes the button from the grid and drops the field, after which EnableMenu is false, and
      /// BackButton and BackCommand are null. Calling it twice is harmless.
      /// </summary>
      public void DisableMenuButton()
      {
          if(Children != null && _MenuButton != null) {
            Children.Remove(_MenuButton);
         }
         _MenuButton = null;
      }

      /// <summary>
      /// Same pattern as DisableMenuButton for the tips button; calling it twice is harmless.
      /// </summary>
      public void DisableTips()
   {
      if(Children != null && _TipsButton != null) {
         Children.Remove(_TipsButton);
      }
      _TipsButton = null;
   }

      /// <summary>
      /// Only drops the reference; a panel already placed elsewhere stays there, and menu presses
      /// after this only log.
      /// </summary>
      public void DisableMenuPanel()
      {
         _MenuPanel = null;
      }

      #region cultur ChangeMethods
      /// <summary>
      /// Reapplies the localized button texts when the app language changes, skipping buttons that
      /// were disabled.
      /// </summary>
      protected virtual void OnLanguageChanged(object pObject, EventArgs pArgs)
      {
         if(_TipsButton != null) {
            _TipsButton.Text = App.IsPhone == true ? Strings.Get("instructions.icons.toptips") : Strings.Get("menu.toptips");
         }
         if(_MenuButton != null) {
            _MenuButton.Text = App.IsPhone == true ? "" : Strings.Get("instructions.icons.menu");
         }
      }
      #endregion

   }


   /// <summary>
   /// A header for pushed pages: no tips button and no menu panel, with the menu button reused as
   /// the close button.
   /// </summary>
   public class MeldaRaPopupHeader : MeldaRaHeader
   {

      /// <summary>
      /// Replacing this command changes what the close button does; with the button removed, get
      /// returns null and set is ignored.
      /// </summary>
      public Command BackCommand
      {
         get
         {
            if(_MenuButton == null)
               return null;
            return _MenuButton.Command;
         }
         set
         {
            if(_MenuButton != null)
               _MenuButton.Command = value;
         }
      }


      public MeldaRaPopupHeader()
      {

      }


      /// <summary>
      /// Runs from the base constructor; Disable calls must follow base.Create, because before that
      /// the fields are still null.
      /// </summary>
      protected override void Create()
      {
         base.Create();

         DisableTips();
         DisableMenuPanel();

         if(_MenuButton != null)
         {
            _MenuButton.Text = Strings.Get("terms.closebutton");
            _MenuButton.IconSource = RxImageSource.FromFile("menuback");
         }
      }
      
      /// <summary>
      /// base.CreatePhone calls Create virtually, so the override above has already run; the
      /// repeated Disable calls then find null fields and do nothing.
      /// </summary>
      protected override void CreatePhone()
      {
         base.CreatePhone();

         DisableTips();
         DisableMenuPanel();

         if(_MenuButton != null)
         {
            _MenuButton.Text = Strings.Get("terms.closebutton");
            _MenuButton.IconSource = RxImageSource.FromFile("menuback");
         }
      }

      /// <summary>
      /// Runs the base first, which sets the menu text to empty or the menu label, and then
      /// overwrites it with the close label; reversing the order would show the wrong text.
      /// </summary>
      protected override void OnLanguageChanged(object pObject, EventArgs pArgs)
      {
         base.OnLanguageChanged(pObject, pArgs);

         if(_MenuButton != null) {
            _MenuButton.Text = Strings.Get("terms.closebutton");
         }
      }

   }

}
