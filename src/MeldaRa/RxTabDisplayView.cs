/*
 * A tab's content panel: it starts hidden, and the owning RxTabView shows or hides it and calls
 * Appear or Disappear around each switch, which run the public hook delegates and the virtual
 * overrides in mirrored order.
 */
using System;

using Xamarin.Forms;


namespace MeldaRa
{
  public class RxTabDisplayView : ContentView
  {
    public Action<RxTabDisplayView> DoOnAppearing;
    public Action<RxTabDisplayView> DoOnDisappearing;

    protected Grid _Layout;
    protected Grid _ParentGrid;

    public RxTabHub HubParent;
    public RxTabDisplayView(Grid pParentGrid)
    {
      _ParentGrid = pParentGrid;

      // Hidden until its tab is selected; RxTabView.Selected reads this IsVisible as the tab's
      // selection state.
      IsVisible   = false;

      if (App.IsPhone)
      {
         _Layout = new Grid
         {
             RowSpacing         = 0,
             ColumnSpacing      = 0,
             Padding            = new Thickness(0, 0),
             VerticalOptions    = LayoutOptions.Fill,
             HorizontalOptions  = LayoutOptions.Fill,
         };
      }
      else
      {
          _Layout = new Grid
          {
              RowSpacing         = 0,
              ColumnSpacing      = 0,
              Padding            = new Thickness(0, 0),
              VerticalOptions    = LayoutOptions.Fill,
              HorizontalOptions  = LayoutOptions.Fill,
          };

          Content           = _Layout;


      }
      
    }


    virtual protected void OnAppearing()
    {}

    virtual protected void OnDisappearing()
    {}

    virtual public void ClosePopups()
    {}

    /// <summary>
    /// Runs the external hook before the subclass override, whereas Disappear runs the override
    /// first, so the two nest around each visit.
    /// </summary>
    public void Appear()
    {
        if (DoOnAppearing != null)
          DoOnAppearing(this);

        OnAppearing();
    }

    public void Disappear()
    {
        OnDisappearing();
       
        if (DoOnDisappearing != null)
           DoOnDisappearing(this);


    }

    /// <summary>
    /// The bool returned by OnBackButtonPressed is discarded here.
    /// </summary>
    public void BackButtonPressed()
    {
      OnBackButtonPressed();
    }
    protected virtual bool OnBackButtonPressed()
    {
        return true;
    }

}
}
