/*
 * Holds the app's layout sizes and settings as static fields and properties. Field initializers
 * give each field a value when the type loads, but several sizes derive from _ScreenWidth and
 * _ScreenHeight, which are still 0 at that point. InitValues recomputes the screen size from
 * ModelSettings.DesignScreenWidth and DesignScreenHeight through ScaleX and ScaleY, then rebuilds
 * the sizes that depend on it, with taller tabs, list items and buttons when pIsPhone is true.
 * Call InitValues before reading derived sizes such as ColumnWidth, PageWidth or
 * MagazinePageHeight. The ratio properties classify the screen's shape, and most other properties
 * wrap fields that remain public.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace BelmeTix
{
  public static class Preferences
  {          
    /// <summary>
    /// Scaled screen size, assigned by InitValues and 0 before that; the column grid, page widths
    /// and side margins below all subtract from these two.
    /// </summary>
    public static double _ScreenWidth;
    public static double _ScreenHeight;

    //------- GENERIC  SPACING
    public static double _HeaderHeight;
    public static double _MobileHeaderHeight;
    public static double _PageBannerHeight;

    public static double _TabHeight;
    public static double _ListItemHeight;
    public static double _MobileListItemHeight;
    public static double _DefaultButtonHeight;
    public static double _SmallButtonHeight;

    // SCREEN RATIO TED  by PHONE 0.5625 / TAB 0.7499/ IPAD PRO1 0.75 / IPAD PRO2 0.66666
    public static double _ScreenRatio
    {
      get
      {
        // Dividing the shorter side by the longer makes the ratio the same in either orientation:
        // 1080x1920 and 1920x1080 both give 0.5625.
        double width = Math.Min(_ScreenWidth, _ScreenHeight);
        double height = Math.Max(_ScreenWidth, _ScreenHeight);
        return width / height;
      }
    }
    public static int _ScreenRatioType
    {
      get
      {
        // Example: a 1536x2048 screen gives 0.75 and returns 2, while 1080x1920 gives 0.5625 and
        // returns 3; a ratio equal to the threshold also returns 2.
        if (_ScreenRatio >= 0.6666666666666666) // 16/9=0.5625  4/3=0.75
        {
          return 2; // TYPE_TABLET      
        }
        else
        {
          return 3; // TYPE_PHONE  
        }
      }
    }
    /// <summary>
    /// These initializers run once at type load; InitValues assigns many of the same fields again,
    /// sometimes with different base numbers, so a value read before that call can differ from the
    /// one read after it.
    /// </summary>
    public static int LANGUAGE_SELECT_BORDER = ModelSettings.ScaleUniform(4);
    public static int NO_INTERNETTIMEOUT = 3000;

    public static string BUILDStr = "not set";
    public static double _PaddingXLarge = ModelSettings.ScaleUniform(20);
    public static double _PaddingLarge = ModelSettings.ScaleUniform(10);
    public static double _Padding = ModelSettings.ScaleUniform(6);
    public static double _PaddingSmall = ModelSettings.ScaleUniform(4);
    public static double _PaddingXSmall = ModelSettings.ScaleUniform(2);
    public static double _PaddingXXSmall = ModelSettings.ScaleUniform(1);

    //------------------------MAGAZINE
    public static bool _AndroidForcePortrait = false;
    public static bool _AndroidForceLandscape = false;
    public static bool _AndroidAlwaysOnFlag = false;
    public static bool _AndroidFullScreen = true;

    public static int _AndroidMinTabletSize = 6; // 6 inch screen = Tablet
    public static bool _SilentLogin = true;
    public static bool _SilentRegistration = true;
    public static string _MinFirmwareVersion = "8.0";
    public static bool EnableHTMLCache = false;
    public static string DefaultLanguage = "en";

    //-------------- HTTP Service CONFIG
    public static int _RetryLoadingTimeoutSecs = 5;

    // MAGAZINE RENDERING
    public static double _MagazinePageHeight = _ScreenHeight - _PageBannerHeight;

    public static double _InnerFrameBorderWidth = 0;
    public static double _InnerFrameBorderRadius = 0;

    public static double _ColumnSpacing = ModelSettings.ScaleX(10);
    public static double _ColumnCount = 4;
    /// <summary>
    /// At type load _ScreenWidth is 0, so this starts out negative until InitValues recomputes it.
    /// Example: width 1080, spacing 10 and 4 columns leave 5 gaps, giving (1080 - 50) / 4 = 257.5.
    /// </summary>
    public static double _ColumnWidth = (_ScreenWidth - _ColumnSpacing * (_ColumnCount + 1)) / _ColumnCount;
    public static double _LogoBannerHeight = ModelSettings.ScaleY(93);


    //------- NEXT PAGE SERVICE (in out of page windows)
    public static double _NextPageWidth = ModelSettings.ScaleX(00);

    //------- PageBanner
    public static double _PageBannerButtonWidth = ModelSettings.ScaleY(100);
    public static double _PageBannerButtonHeight = ModelSettings.ScaleY(30);

    //------- PHOTO UPLOAD
    public static double _PhotoMaxWidth = 1024;
    public static double _PhotoMaxHeight = 768;
    public static double _MomentFormWidth = ModelSettings.ScaleX(180);
    public static double _MomentFormHeight = ModelSettings.ScaleY(220);

    //------- MAGAZINE SCREEN
    public static double _PageWidth = _ScreenWidth - _NextPageWidth * 2;
    public static double _PageHeight = _ScreenHeight;

    //--------------------- DESKTOP MODE -------------
    public static double _DesktopPageWidth = ModelSettings.ScaleX(808) + ModelSettings.ScaleX(808) % 2;
    /// <summary>
    /// Width left on each side of the centered desktop page; for example, a 1920 screen and an 808
    /// page give (1920 - 808) / 2 = 556.
    /// </summary>
    public static double _DesktopSideWidth = (_ScreenWidth - _DesktopPageWidth) / 2;
    public static double _DesktopHeight = ModelSettings.ScaleY(642);
    public static double _DesktopNavigationHeight = ModelSettings.ScaleY(80);

    //---------------------- AGENDA
    public static double _AgendaPageWidth = _DesktopPageWidth;
    public static double _AgendaPageHeight = ModelSettings.ScaleY(500);

    //--------------------- SCREENSAVER ---------------
    public static double _ScreenSaverPageWidth = ModelSettings.ScaleX(900) + ModelSettings.ScaleX(900) % 2;
    public static double _ScreenSaverSideWidth = (_ScreenWidth - _ScreenSaverPageWidth) / 2;
    public static double _ScreenSaverHeight = _DesktopHeight;

    //--------------------- DESKTOP MODE -------------    
    public static double _MainNavigationHeight = ModelSettings.ScaleY(128);
    public static double _PopupNavigationHeight = ModelSettings.ScaleY(40);
    public static double _DesktopPageTopBorder = ModelSettings.ScaleY(20);
    public static double _DesktopPageMainHeight = (_DesktopHeight - _MainNavigationHeight) - _DesktopPageTopBorder;
    public static double _PopupTopBorder = ModelSettings.ScaleY(20);
    public static double _PopupMainHeight = _DesktopHeight - _PopupNavigationHeight;

    public static double _PopupMainTitleHeight = ModelSettings.ScaleY(40);
    public static double _PopupMainMinHeight = _PopupMainHeight - _PopupMainTitleHeight;

    //--------------------- TILES SIZE FOR KIOSK PHOTOS AND DESKTOP PHOTOS MOMENTS...
    public static double _MemoryTileWidth = 123;
    public static double _MemoryTileHeight = 123;
    public static double _LetterTileWidth = 46;
    public static double _LetterTileHeight = 46;
    public static double _KioskTileWidth = 200;
    public static double _KioskTileHeight = 200;
    public static double _MediaTileWidth = 180;
    public static double _MediaTileHeight = 200;


    /// <summary>
    /// SetLayoutOnOff and the matching properties write these flags, but as public fields they can
    /// also be set directly, and every path writes the same storage.
    /// </summary>
    public static bool _AllowLayoutChildren = true;
    public static bool _AllowSizeRequest = true;

    //--------------------- MOBILE
    public static double _MobileAgendaTodayHeight = ModelSettings.ScaleUniform(130);
    public static double _MobileAgendaHeight = ModelSettings.ScaleUniform(75);
    public static double _MobileAgendaHeaderHeight = ModelSettings.ScaleUniform(55);
    public static double _MobileOptionButtonsHeight = ModelSettings.ScaleUniform(80);
    public static double _MobileMomentPhotoHeight = ModelSettings.ScaleUniform(160);
    public static double _MobileSoundOptionHeight = ModelSettings.ScaleUniform(180);

    //--------------------- SERVICES
    public static readonly string BillingPrivateKey = "YOUR_BILLING_PRIVATE_KEY";
    public static readonly string OovoOKeyStr = "YOUR_OOVOO_KEY";
    public static readonly string StandardMagazineBackendURL = "http://magazine.example/magazine/";
    public static readonly string StandardWebMagazineBackendURL = "http://magazine.example/Web/";
    public static readonly string StandardBackendURL = "http://backend.example/";
    public static readonly string InsightsKey = "YOUR_INSIGHTS_KEY";
    public static readonly string StdT2SLanguage = "nl-NL";
    public static readonly string AndroidGooglePlayLicenseKeyStr = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    //--------------------- HTML TEMPLATES
    public static string HTMLTemplateMagazineDefaultStyles = "body { background: rgba(0,0,0,1);  border : 0px; margin: 0px;  } img { position: absolute; display: inline-block; width: 100%; height: 100%; }";
    /// <summary>
    /// The tokens ##STYLE## and ##BODY## sit inside the style and body elements and mark where the
    /// styles and page content go.
    /// </summary>
    public static string HTMLTemplateMagazinePage = "<!DOCTYPE html><head><meta charset=\"UTF-8\" /><title>page</title><meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0,maximum-scale=1.0, user-scalable=no\"><style>##STYLE##</style></head><body>##BODY##</body></html>";

    /// <summary>
    /// Assignments run in dependency order, so each derived size reads values already refreshed in
    /// this call. pIsPhone picks taller tabs, list items and buttons, and a narrower inner frame
    /// border.
    /// </summary>
    public static void InitValues(bool pIsPhone)
    {
      LANGUAGE_SELECT_BORDER = ModelSettings.ScaleUniform(4);
      // The screen size goes first because the grid, page, desktop and screensaver sizes below are
      // computed from it.
      _ScreenWidth = ModelSettings.ScaleX(ModelSettings.DesignScreenWidth);
      _ScreenHeight = ModelSettings.ScaleY(ModelSettings.DesignScreenHeight);

      
      //--------- SPACING       
      _PaddingXLarge = ModelSettings.ScaleUniform(20);
      _PaddingLarge = ModelSettings.ScaleUniform(10);
      _Padding = ModelSettings.ScaleUniform(6);
      _PaddingSmall = ModelSettings.ScaleUniform(4);
      _PaddingXSmall = ModelSettings.ScaleUniform(2);
      _PaddingXXSmall = ModelSettings.ScaleUniform(1);
      

      //---------- HEADER AND FOOTER
      _PageBannerHeight = _HeaderHeight = ModelSettings.ScaleUniform(54);      
      _MobileHeaderHeight = ModelSettings.ScaleUniform(108);

      _MagazinePageHeight = _ScreenHeight - _PageBannerHeight;

      _TabHeight = (pIsPhone) ? ModelSettings.ScaleUniform(100) : ModelSettings.ScaleUniform(70);
      _ListItemHeight = (pIsPhone) ? ModelSettings.ScaleUniform(100) : ModelSettings.ScaleUniform(70);

      
      //------- DESKTOP MODE
      _DesktopPageWidth = ModelSettings.ScaleX(808) + ModelSettings.ScaleX(808) % 2;
      _DesktopSideWidth = (_ScreenWidth - _DesktopPageWidth) / 2;
      _DesktopHeight = ModelSettings.ScaleY(642);

      //------- GRID SIZE
      _ColumnSpacing = ModelSettings.ScaleX(10);
      _ColumnCount = 4;
      _ColumnWidth = (_ScreenWidth - _ColumnSpacing * (_ColumnCount + 1)) / _ColumnCount;
      _LogoBannerHeight = ModelSettings.ScaleY(93);

      // _NextPageWidth is not reassigned here, so the page gets the screen width minus its
      // type-load value on both sides.
      _PageWidth = _ScreenWidth - _NextPageWidth * 2;
      _PageHeight = _ScreenHeight;

      _DefaultButtonHeight = (pIsPhone) ? ModelSettings.ScaleUniform(80) : ModelSettings.ScaleUniform(48);
      _SmallButtonHeight = (pIsPhone) ? ModelSettings.ScaleUniform(70) : ModelSettings.ScaleUniform(40);


      // Uses _Padding and _PaddingLarge, which were refreshed earlier in this call. The radius is
      // 90% of the border width, so 10 gives 9.
      _InnerFrameBorderWidth = (pIsPhone) ? _Padding : _PaddingLarge;
      _InnerFrameBorderRadius = (pIsPhone) ? _Padding * 0.9 : _PaddingLarge * 0.9;

      // This replaces the 900-based width from type load with a 960-based one, made even in the
      // same way as the desktop width.
      _ScreenSaverPageWidth = ModelSettings.ScaleX(960) + ModelSettings.ScaleX(960) % 2;
      _ScreenSaverSideWidth = (_ScreenWidth - _ScreenSaverPageWidth) / 2;
      _ScreenSaverHeight = _DesktopHeight;

      _MainNavigationHeight = ModelSettings.ScaleY(128);
      _PopupNavigationHeight = ModelSettings.ScaleY(75);
      _DesktopPageTopBorder = ModelSettings.ScaleY(20);
      // With a scale of 1: 642 - 128 - 20 = 494 for the desktop page body.
      _DesktopPageMainHeight = (_DesktopHeight - _MainNavigationHeight) - _DesktopPageTopBorder;
      _PopupTopBorder = ModelSettings.ScaleY(20);
      // With a scale of 1: 642 - 75 = 567, and _PopupMainMinHeight then becomes 567 - 40 = 527.
      _PopupMainHeight = _DesktopHeight - _PopupNavigationHeight;

      _PopupMainTitleHeight = ModelSettings.ScaleY(40);
      _PopupMainMinHeight = _PopupMainHeight - _PopupMainTitleHeight;

      _MobileAgendaTodayHeight = ModelSettings.ScaleUniform(115);
      _MobileAgendaHeight = ModelSettings.ScaleUniform(75);
      _MobileAgendaHeaderHeight = ModelSettings.ScaleUniform(55);
      _MobileOptionButtonsHeight = ModelSettings.ScaleUniform(90);
      _MobileMomentPhotoHeight = ModelSettings.ScaleUniform(160);
      _MobileSoundOptionHeight = ModelSettings.ScaleUniform(180);

      if (pIsPhone)
      {
        _ScreenWidth = ModelSettings.ScaleX(ModelSettings.DesignScreenWidth);
        _ScreenHeight = ModelSettings.ScaleY(ModelSettings.DesignScreenHeight);
      }
    }

    /// <summary>
    /// Sets both layout flags to the same value in a single call.
    /// </summary>
    public static void SetLayoutOnOff(bool pFlag)
    {
      AllowLayoutChildren = pFlag;
      AllowSizeRequest = pFlag;
    }

    public static bool AllowLayoutChildren
    {
      get { return _AllowLayoutChildren; }
      set { _AllowLayoutChildren = value; }
    }

    public static bool AllowSizeRequest
    {
      get { return _AllowSizeRequest; }
      set { _AllowSizeRequest = value; }
    }

    public static double PageWidth { get { return _PageWidth; } }
    public static double PageHeight { get { return _PageHeight; } }

    /// <summary>
    /// The magazine width equals PageWidth, while its height leaves out the page banner.
    /// </summary>
    public static double MagazinePageWidth { get { return _PageWidth; } }
    public static double MagazinePageHeight { get { return _MagazinePageHeight; } }

    public static double ScreenWidth
    {
      get
      {
        return _ScreenWidth;
      }
    }
    public static double ScreenHeight
    {
      get
      {
        return _ScreenHeight;
      }
    }

    public static double ColumnWidth
    {
      get { return _ColumnWidth; }
      set { _ColumnWidth = value; }
    }

    /// <summary>
    /// The value is in seconds, as the backing field's name says.
    /// </summary>
    public static int RetryLoadingTimeout
    {
      get
      {
        return _RetryLoadingTimeoutSecs;
      }
      set
      {
        _RetryLoadingTimeoutSecs = value;
      }
    }

    /// <summary>
    /// Truncates to a whole number and widens it back to double, so 808.6 becomes 808. InitValues
    /// does not update _AgendaPageWidth, so it keeps the desktop width computed at type load.
    /// </summary>
    public static double AgendaPageWidth
    {
      get { return (int)_AgendaPageWidth; }
    }
    public static double AgendaPageHeight
    {
      get { return (int)_AgendaPageHeight; }
    }
    /// <summary>
    /// This threshold is lower than the one in _ScreenRatioType, so any screen classed as type 2
    /// also makes this true.
    /// </summary>
    public static bool IsIphone4 { get { return _ScreenRatio >= 0.6166666666666666; } }
  }
}
