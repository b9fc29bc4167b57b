/*
 * Builds a titled panel as a two-row Grid: a rounded tab with a label sits in an absolute-height
 * top row, and a rounded background holding an optional inner frame and a content host sits in the
 * star-sized row below. The constructor creates every child once, and the properties then reach
 * into those children; most setters do nothing when their target child is null. The tab is three
 * views stacked in row 0: the rounded button, a short strip and the label. TitleText,
 * TitleHorizontalOptions and WindowColor keep those three in step, and setting the inner frame
 * colour or border width also makes the frame visible.
 */
using Xamarin.Forms;
using BelmeTix;
namespace MeldaRa
{
 class RxOptionContentView:Grid
  {
   /// <summary>
   /// Rounded, input-transparent fill behind row 1; its BorderRadius also sets how far the tab is
   /// shifted in TitleHorizontalOptions.
   /// </summary>
   Button _ContentBkg;
   public Button _TitleBkg;
   /// <summary>
   /// Strip as tall as the corner radius and anchored to the bottom of row 0 in the tab's colour,
   /// so it covers the tab's lower rounded corners where the tab meets the panel.
   /// </summary>
   ContentView _TitleBkgFix;
   protected Grid _ContentGrid;
   protected ContentView _ContentView;
   protected RxLabel _Title;
   protected Button _InnerFrame;
   //Properties
   public string TitleText
    { get { return _Title==null ? "" : _Title.Text; }
      set {
            if(_Title!=null)
            {
              // When no ITextMeter is registered, the widths keep their old values and only the
              // text changes.
              ITextMeter meter = DependencyService.Get<ITextMeter>();
              if(meter!=null)
              {
               // Before the first layout, Xamarin reports Width as -1, so the screen width is used
               // as the measuring bound. The measured width gets XLarge padding on both sides; for
               // example, a measured 80 with _PaddingXLarge at 12 becomes 104 for the label, the
               // tab and the strip.
               Xamarin.Forms.Size sz = meter.MeasureTextSize(value,this.Width>=0 ? this.Width : Preferences._ScreenWidth,_Title.FontSize,_Title.FontFamily);
               sz.Width += Preferences._PaddingXLarge*2;
               _Title.WidthRequest = sz.Width;
               _TitleBkg.WidthRequest = sz.Width;
               _TitleBkgFix.WidthRequest = sz.Width;
              }
             _Title.Text = value;
            }
          }
     }
   public double TitleTextHeight
    { get { return (RowDefinitions.Count>0 ? RowDefinitions[0].Height.Value : RxFonts.FontsizeL+Preferences._PaddingLarge*2) ; }
      set { if(RowDefinitions.Count>0) RowDefinitions[0].Height =  new GridLength(value,GridUnitType.Absolute); }
     }
   public Button TitleBkg { get { return _TitleBkg; } }
   public void HideTitleBkg(bool pBool = true)
    { _TitleBkg.IsVisible = !pBool;
      _TitleBkgFix.IsVisible = !pBool;
     }
   /// <summary>
   /// Reads and writes the same label property as HorizontalTitleAlignment.
   /// </summary>
   public TextAlignment TitleHorizontalTextAlignment
    { get { return _Title.HorizontalTextAlignment; }
      set { _Title.HorizontalTextAlignment = value; }
     }
   public LayoutOptions TitleHorizontalOptions
    { get { return _TitleBkg.HorizontalOptions; }
      set { if(_Title!=null) _Title.HorizontalOptions = value;
            if(_TitleBkg!=null) _TitleBkg.HorizontalOptions = value;
            if(_TitleBkgFix!=null) _TitleBkgFix.HorizontalOptions = value;
            // At Start the tab group moves right by the panel's corner radius so it clears the
            // rounded corner, and at End it moves left by the same amount. For example, radius 10
            // gives +10 or -10, and any other alignment resets the shift to 0.
            if(value.Alignment==LayoutAlignment.Start)
             {
              double tranx = _ContentBkg.BorderRadius;
              if(_Title!=null) _Title.TranslationX = tranx;
              if(_TitleBkg!=null) _TitleBkg.TranslationX = tranx;
              if(_TitleBkgFix!=null) _TitleBkgFix.TranslationX = tranx;
             }
            else if(value.Alignment==LayoutAlignment.End)
             {
              double tranx = -_ContentBkg.BorderRadius;
              if(_Title!=null) _Title.TranslationX = tranx;
              if(_TitleBkg!=null) _TitleBkg.TranslationX = tranx;
              if(_TitleBkgFix!=null) _TitleBkgFix.TranslationX = tranx;
             }
            else
             {
              if(_Title!=null) _Title.TranslationX = 0;
              if(_TitleBkg!=null) _TitleBkg.TranslationX = 0;
              if(_TitleBkgFix!=null) _TitleBkgFix.TranslationX = 0;
             }
          }
     }
   public Color WindowColor
    { get { return _ContentBkg==null ? Color.Transparent : _ContentBkg.BackgroundColor; }
      set {
            // The content background, the tab, its fix strip and the content view share one colour
            // so the tab reads as part of the panel.
            if(_ContentBkg!=null) _ContentBkg.BackgroundColor = value;
            if(_TitleBkg!=null) _TitleBkg.BackgroundColor = value;
            if(_TitleBkgFix!=null) _TitleBkgFix.BackgroundColor = value;
            // The inner frame is not included here and keeps the colour set through
            // InnerframeColor.
            if(_ContentView!=null) _ContentView.BackgroundColor = value;
           }
     }
   public Color TitleTextColor
    { get { return _Title==null ? Color.Transparent : _Title.TextColor; }
      set { if(_Title!=null) _Title.TextColor = value; }
     }
   public TextAlignment HorizontalTitleAlignment
    { get { return _Title==null ? TextAlignment.Start : _Title.HorizontalTextAlignment; }
      set { if(_Title!=null) _Title.HorizontalTextAlignment = value; }
     }
   public TextAlignment VerticalTitleAlignment
    { get { return _Title==null ? TextAlignment.Start : _Title.VerticalTextAlignment; }
      set { if(_Title!=null) _Title.VerticalTextAlignment = value; }
     }
   public string TitleFontFamily
    { get { return _Title==null ? "" : _Title.FontFamily; }
      set { if(_Title!=null) _Title.FontFamily = value; }
     }
   public double TitleFontSize
    { get { return _Title==null ? 0 : _Title.FontSize; }
      set { if(_Title!=null) _Title.FontSize = value; }
     }
   public Thickness LayoutPadding
    { get { return Padding; }
      set { Padding = value; }
     }
   public Thickness ContentPadding
    { get { return _ContentView==null ? new Thickness(0) : _ContentView.Padding; }
      set { if(_ContentView!=null) _ContentView.Padding = value; }
     }
   public View ContentView
    { get { return _ContentView==null ? null : _ContentView.Content; }
      // Replaces what the host shows; ContentParentView exposes the host itself, for example to
      // change its padding.
      set { if(_ContentView!=null) { _ContentView.Content = value; } }
     }
   public ContentView ContentParentView
    { get { return _ContentView; } }
   public bool InnerframeEnabled
    { get { return _InnerFrame==null ? false : _InnerFrame.IsVisible; }
      set { if(_InnerFrame!=null) _InnerFrame.IsVisible = value; }
     }
   public Color InnerframeColor
    { get { return _InnerFrame==null ? Color.Transparent : _InnerFrame.BackgroundColor; }
      // Setting a colour also switches the frame on through InnerframeEnabled.
      set { if(_InnerFrame!=null)
             { _InnerFrame.BackgroundColor = value;
               InnerframeEnabled = true;
              }
          }
     }
   public Thickness InnerframeBorderWidth
    { get { return _ContentGrid==null ? new Thickness(0) : _ContentGrid.Padding; }
      // This padding insets both the inner frame and the content inside the content background, so
      // the ring of _ContentBkg left visible around the frame acts as its border.
      set { if(_ContentGrid!=null)
             { _ContentGrid.Padding = value;
               InnerframeEnabled = true;
              }
          }
     }
   public RxOptionContentView()
    {
     HorizontalOptions = LayoutOptions.Fill;
     VerticalOptions = LayoutOptions.Fill;//Basic option appearance
     ColumnSpacing = 0;
     RowSpacing = 0;
     Padding = 0;
     RowDefinitionCollection rows = new RowDefinitionCollection();
     // Title row height is the large font size plus large padding above and below, the same value
     // TitleTextHeight falls back to.
     rows.Add( new RowDefinition{ Height=new GridLength(RxFonts.FontsizeL+Preferences._PaddingLarge*2,GridUnitType.Absolute) } );
     rows.Add( new RowDefinition{ Height=new GridLength(1,GridUnitType.Star) } );
     RowDefinitions = rows;
     ColumnDefinitionCollection cols = new ColumnDefinitionCollection();
     cols.Add( new ColumnDefinition{ Width=new GridLength(1,GridUnitType.Star) } );
     ColumnDefinitions = cols;
     Color bgcolor = RxColors.PANEL_BKG_COLOR;
     // One radius scaled from 10 by ModelSettings.ScaleUniform is shared by the tab, the strip
     // height and the content background.
     int button_border_radius = ModelSettings.ScaleUniform(10);
     _TitleBkg = new Button{ BackgroundColor=bgcolor,
                             BorderRadius = button_border_radius,
                             HorizontalOptions = LayoutOptions.Center,
                             VerticalOptions = LayoutOptions.Center
                            };
     _TitleBkgFix = new ContentView{ BackgroundColor=bgcolor,
                                     HeightRequest=button_border_radius,
                                     HorizontalOptions = LayoutOptions.Center,
                                     VerticalOptions = LayoutOptions.End
                                    };
     _Title = new RxLabel{ Text="title",
                           TextColor=RxColors.PANEL_TEXT_COLOR,
                           FontFamily=RxFonts.FontnameTitle,
                           FontSize=RxFonts.FontsizeL,
                           HorizontalTextAlignment = TextAlignment.Center,
                           VerticalTextAlignment = TextAlignment.Center,
                           HorizontalOptions = LayoutOptions.Center,
                           VerticalOptions = LayoutOptions.Center };
     _ContentBkg = new Button{ BackgroundColor=bgcolor,
                               HorizontalOptions = LayoutOptions.Fill,
                               VerticalOptions = LayoutOptions.Fill,
                               BorderRadius = button_border_radius,
                               BorderColor = bgcolor.AddLuminosity(-.05),
                               InputTransparent=true,
                              };
     _ContentView = new ContentView{ Padding = ModelSettings.ScaleUniform(8),
                                     BackgroundColor = Color.Transparent,
                                     HorizontalOptions = LayoutOptions.Fill,
                                     VerticalOptions = LayoutOptions.Start };
     _ContentGrid = new Grid{ Padding = Preferences._Padding,
                              BackgroundColor = Color.Transparent,
                              HorizontalOptions = LayoutOptions.Fill,
                              VerticalOptions = LayoutOptions.Fill,
                              RowDefinitions = { new RowDefinition{ Height=new GridLength(1,GridUnitType.Star) } },
                              ColumnDefinitions = { new ColumnDefinition{ Width=new GridLength(1,GridUnitType.Star) } },
                             };
     _InnerFrame = new Button{ BackgroundColor=bgcolor,
                               HorizontalOptions = LayoutOptions.Fill,
                               VerticalOptions = LayoutOptions.Fill,
                               BorderRadius = (int)(button_border_radius*.9),
                               IsVisible=false,
                               InputTransparent=true,
                              };
     // The frame is added before the content host so it draws beneath the content in the same
     // cell.
     _ContentGrid.Children.Add(_InnerFrame,0,0);
     _ContentGrid.Children.Add(_ContentView,0,0);
     // This runs only after _Title, _TitleBkg and _TitleBkgFix exist, because the setter sizes all
     // three; the view has no width yet, so the screen width bounds the measurement.
     TitleText = "Title";
     // Order sets stacking: tab button first, then the corner strip, then the label on top.
     Children.Add(_TitleBkg,0,0);
     Children.Add(_TitleBkgFix,0,0);
     Children.Add(_Title,0,0);
     // The content background goes in before the content grid so the grid draws over it in row 1.
     Children.Add(_ContentBkg,0,1);
     Children.Add(_ContentGrid,0,1);
    }
  }
}
