/*
 * Holds a horizontal row of tab buttons and tracks which one is current. Tabs built by the titled
 * AddTab share one select command whose parameter is the tab itself; running it sets the tab's
 * Selected, which swaps panels and records the tab in Selected, then closes the menu panel if it
 * is open. Tabs and panels must get HubParent, since the tab's Selected setter ignores changes
 * without it.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace MeldaRa
{
  public class RxTabHub : ContentView
  {
    StackLayout          _Layout;
    public Action        OnAnimateEnded;

    /// <summary>
    /// Set by RxTabView.Select(); null until a tab is first chosen, and again after UnselectAll.
    /// </summary>
    public RxTabView     Selected;

    Command              _SelectCommand;

    /// <summary>
    /// Re-entry guard for the select command: a nested Execute arriving while a selection is in
    /// progress is ignored, and the flag is cleared once the panel swap and menu close return.
    /// </summary>
    bool                 _ButtonPressed;

    RxMenuPanel          _MenuPanel;

    public int           Count
    {
        get
        {
            if (_Layout == null || _Layout.Children == null)
                return 0;

            return _Layout.Children.Count;
        }
    }

    public RxMenuPanel   MenuPanel
    {
        get { return _MenuPanel; }

        set
        {
            _MenuPanel = value;
        }
    }

    public RxTabHub()
    {
        Create();
    }

    void  Create()
    {
        HorizontalOptions   = LayoutOptions.Fill;
        VerticalOptions     = LayoutOptions.Fill;        

        // The parameter is the tapped tab, because AddTab sets CommandParameter to the tab itself;
        // a non-tab parameter skips selection but still closes the menu panel.
        _SelectCommand      = new Command((o) => 
        {
            if (!_ButtonPressed)
            {
                _ButtonPressed = true;

                RxTabView view = o as RxTabView;

                if (view != null)
                    view.Selected = true;


                if (_MenuPanel != null && _MenuPanel.IsVisible)
                    _MenuPanel.Close();

                _ButtonPressed = false;
            }
        });

        // Width follows the screen width and height the shared tab height, so tabs added with
        // FillAndExpand share the row's width.
        Content = _Layout = new StackLayout
                  {
                      Padding           = 0,

                      BackgroundColor   = Color.Transparent,
                      HorizontalOptions = LayoutOptions.Fill,
                      VerticalOptions   = LayoutOptions.Fill,
                      WidthRequest      = BelmeTix.Preferences.ScreenWidth,
                      HeightRequest     = BelmeTix.Preferences._TabHeight,
                      Orientation       = StackOrientation.Horizontal,
                  };
    }

    public void         AddTab(RxTabDisplayView pView, string pTitle, string pIcon, string pIconSelected, Color pSelectBackgroundColor, double pHeight, bool pAnimated = false)
    {
        // Titles are unique ignoring case: a second call with a title FindTab already matches,
        // such as "Home" after "home", adds nothing and leaves pView's HubParent unchanged.
        if (FindTab(pTitle) == null)
        {
            double padding  = BelmeTix.Preferences._PaddingXXSmall;
            // A zero size on phones only serves to hide the label below; the label's FontSize
            // itself is always set from FontsizeL.
            double fontSize = App.IsPhone ? 0 : BelmeTix.RxFonts.LabelSizeM;

            // The icon fills the tab's height inside its padding: with pHeight 50 and padding 4
            // the icon is 42 by 42.
            double imageHeight = pHeight - padding * 2;

            var candidate = new RxTabView
                            {
                                Padding                  = new Thickness(padding),

                                Command                  = _SelectCommand,
                                DisplayView              = pView,

                                Title                    = pTitle,
                                FontFamily               = BelmeTix.RxFonts.FontnameThin,
                                FontSize                 = BelmeTix.RxFonts.FontsizeL, 

                                SelectImageSource        = pIconSelected,
                                UnselectImageSource      = pIcon, 

                                IconWidthRequest         = imageHeight,
                                IconHeightRequest        = imageHeight,

                                SelectTextColor          = pSelectBackgroundColor,
                                UnselectTextColor        = Color.Transparent,

                                SelectBackgroundColor    = pSelectBackgroundColor,
                                UnselectBackgroundColor  = Color.Transparent
                            };

                    // Lets the shared command know which tab was tapped.
                    candidate.CommandParameter = candidate;

                    candidate.Label.VerticalOptions = LayoutOptions.Center;                    

                    if (fontSize <= 0)
                       candidate.Label.IsVisible = false;


            if (_Layout != null)
            {
                    _Layout.Children.Add(candidate);

                    // While the 600 ms scale-up runs, the whole row ignores touches;
                    // OnAnimateEnded fires after input is restored.
                    if (pAnimated)
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            _Layout.InputTransparent = true;

                            candidate.Scale = 0;
                            await candidate.ScaleTo(1, 600, Easing.SinIn);

                            _Layout.InputTransparent = false;

                            if (OnAnimateEnded != null)
                              OnAnimateEnded();
                        });
                    }

                    // Without HubParent the tab's Selected setter ignores every change.
                    candidate.HubParent = this;
            }

            if (pView != null)
                pView.HubParent = this;


        }
    }

    /// <summary>
    /// Adds a prebuilt tab without the title check, so duplicate titles are possible; its Command
    /// is left as the caller set it.
    /// </summary>
    public void         AddTab(RxTabView pView, bool pAnimated = false)
    {
        if (pView != null && _Layout != null)
        {
            _Layout.Children.Add(pView);

            if (pAnimated)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    _Layout.InputTransparent = true;

                    pView.Scale = 0;
                    await pView.RelScaleTo(1, 600, Easing.SinIn);

                    _Layout.InputTransparent = false;

                    if (OnAnimateEnded != null)
                      OnAnimateEnded();
                });
            }

            pView.HubParent = this;
        }
    }

    /// <summary>
    /// Only removes the button; the hub's Selected and the panel's visibility stay as they were.
    /// </summary>
    public void         RemoveTab(RxTabView pView)
    {
        if (pView != null && _Layout != null)
        {
            _Layout.Children.Remove(pView);
        }
    }

    public RxTabView     FindTab(string pTitle)
    {
        if (_Layout != null)
        {
            foreach (var child in _Layout.Children)
            {
                var view = child as RxTabView;

                if (view != null)
                {
                    // Case-insensitive match on Text, which the tab's Title property maps to; the
                    // first match wins.
                    if (string.Compare(view.Text, pTitle, true) == 0)
                        return view;
                }
            }
        }

        return null;
    }


    public List<RxTabView>  GetTabs()
    {
        // A new list each call, so callers can change it without touching the row; non-tab
        // children are skipped.
        var list = new List<RxTabView>();

        if (_Layout != null)
        {
            foreach (var child in _Layout.Children)
            {
                var view = child as RxTabView;

                if (view != null)
                    list.Add(view);
            }
        }

        return list;
    }


    /// <summary>
    /// Always returns an empty list; only the side effect of clearing each tab matters. No tab is
    /// current afterwards, so tapping the last one shows its panel again.
    /// </summary>
    public List<RxTabView>  UnselectAll()
    {
        var list = new List<RxTabView>();

        if (_Layout != null)
        {
            foreach (var child in _Layout.Children)
            {
                var view = child as RxTabView;

                // Clears through the setter, so each panel is hidden and each tab's look reset,
                // but Disappear is not called on them.
                if (view != null)
                   view.Selected = false;
            }
        }
        Selected = null;

        return list;
    }


    public void              SelectTab(string pTitle)
    {
        var view = FindTab(pTitle);

        // Executes the tab's own command rather than setting Selected, so the re-entry guard and
        // menu close apply; unknown titles do nothing.
        if (view != null)
            view.Command.Execute(view);
    }
}
}
