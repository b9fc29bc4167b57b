/*
 * A tab button whose selection state is the visibility of its panel. Setting Selected to true on a
 * new tab calls Disappear on the previous panel and Appear on its own, clears the previous tab
 * through the hub, shows its panel, then applies the selected look and records itself in the hub;
 * tapping the current tab only closes that panel's popups. Setting it to false hides the panel and
 * restores the unselected look without calling Disappear.
 */
using System;

using Xamarin.Forms;
using XLabs.Enums;

using BelmeTix;

namespace MeldaRa
{
  public class RxTabView : RxImageButton
  {
     protected bool                    HasAppeared;

    public RxTabHub                    HubParent;
    public bool                        Animated;

    public RxTabDisplayView            DisplayView;

    string                             _SelectImageSource;
    public string                      SelectImageSource
    {
      get { return _SelectImageSource; }

      set
      {
        _SelectImageSource = value;
      }
    }


    string                             _UnselectImageSource;
    public string                      UnselectImageSource
    {
      get { return _UnselectImageSource; }

      set
      {
        _UnselectImageSource = value;

        // The first image assigned becomes the icon, so a new tab starts showing its unselected
        // image; later sets keep the current icon.
        if (IconSource == null)
          IconSource = value;
      }
    }

    Color                              _SelectTextColor      = Color.White;      
    public Color                       SelectTextColor
    {
      get { return _SelectTextColor; }

      set
      {
        _SelectTextColor = value;
      }
    }

    Color                              _UnselectTextColor    = Color.Gray;
    public Color                       UnselectTextColor
    {
      get { return _UnselectTextColor; }

      set
      {
        _UnselectTextColor  = value;
        // Applied at once, because a new tab starts unselected.
        TextColor           = value; 
      }
    }


    Color                             _SelectBackgroundColor   = Color.Transparent;
    public Color                      SelectBackgroundColor
    {
      get { return _SelectBackgroundColor; }

      set
      {      
        _SelectBackgroundColor  = value;
      }
    }


    Color                             _UnselectBackgroundColor = Color.Transparent;
    public Color                      UnselectBackgroundColor
    {
      get { return _UnselectBackgroundColor; }

      set
      {
          _UnselectBackgroundColor = value;
          // Applied at once, like the unselected text color.
          BackgroundColor = value;
      }
    }

    /// <summary>
    /// Hides the base Title; FindTab and the hub match titles through Text.
    /// </summary>
    new public string                  Title
    {
      get   { return Text;  }
      set   { Text = value; } 
    }

    new public bool                    Selected
    {
      get
      {
        if (DisplayView == null)
          return false;

        return DisplayView.IsVisible;
      }

      set
      {
        // Without both a panel and a hub, any assignment is ignored.
        if (DisplayView != null && HubParent != null)
        {
            if (value == true)
            {
                RxTabDisplayView lPrevTabDisplayView = null;

                if (HubParent.Selected != null)
                    lPrevTabDisplayView = HubParent.Selected.DisplayView;

                if (lPrevTabDisplayView != DisplayView)
                {
                  if (lPrevTabDisplayView != null)
                         lPrevTabDisplayView.Disappear();

                  DisplayView.Appear();

            
                  if (Animated)
                  {
                     // The previous tab is cleared and this panel shown only after the 600 ms fade
                     // completes.
                     DisplayView.Opacity = 0;
                     Device.BeginInvokeOnMainThread(async () =>
                     {
                          await DisplayView.FadeTo(1, 600, Easing.SinOut);

                          // Must run before Select: HubParent.Selected still names the previous
                          // tab here, and afterwards it would name this tab and hide the panel
                          // just shown.
                          if (HubParent.Selected != null)
                             HubParent.Selected.Selected = false;

                          DisplayView.IsVisible = true;
                          
                          Select();
                     });

                  }
                  else
                  {
                      if (HubParent.Selected != null)
                         HubParent.Selected.Selected = false;

                      DisplayView.IsVisible = true;
                      
                      Select();
                  }
                }
                else
                {
                    DisplayView.ClosePopups();
                }
            }
            else
            {
                DisplayView.IsVisible = value;
                UnSelect();
            }
        }
      }
    }


    public RxTabView()
    {
        // Has no effect: DisplayView and HubParent are still null, so the setter returns at once.
        Selected                = false;

        HorizontalOptions       = LayoutOptions.FillAndExpand;
        VerticalOptions         = LayoutOptions.FillAndExpand;
        IconOrientation         = ImageOrientation.ImageOnTop;
        RowSpacing              = 0;
        ColumnSpacing           = 0;
        Padding                 = 0;
    }

    private void         Select()
    {
        if (!string.IsNullOrEmpty(_SelectImageSource))
          IconSource    = _SelectImageSource;

        BackgroundColor = SelectBackgroundColor;
        TextColor       = _SelectTextColor; 

        // This is the only place that sets the hub's current tab; UnselectAll clears it.
        HubParent.Selected = this;
    }

    private void         UnSelect()
    {
      // Restores the unselected image only when a select image exists, since otherwise the icon
      // was never swapped.
      if (!string.IsNullOrEmpty(_SelectImageSource))
         IconSource     = UnselectImageSource;

        BackgroundColor = UnselectBackgroundColor;
        TextColor       = _UnselectTextColor;
    }
}
}
