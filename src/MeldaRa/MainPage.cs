/*
 * Root page of the app. A header is on top, five tab views sit stacked in one grid cell, and an
 * RxTabHub bar is at the bottom. The constructor stores the static Instance, builds the shared
 * callbacks and then the layout. Each tab view's DoOnAppearing adds the view back into row 1 of
 * ScreenGrid, and tab "0" is selected at start. The back button closes the icons overlay and the
 * menu panel, then passes the event to the selected tab's view.
 */
using System;

using BelmeTix.Controls;
using Xamarin.Forms;

namespace MeldaRa
{
    public class MainPage : ContentPage
    {
        /// <summary>
        /// Set in the constructor, so it always refers to the last MainPage created.
        /// </summary>
        public static MainPage Instance;

        public Grid ScreenGrid;

        private RxTabHub TabHub;

        private Command lSpecialCommand;
        private Action<RxTabDisplayView> lOnAppear;
        private Action<RxTabDisplayView> lOnDisappear;

        private MeldaRaHeader HeaderGrid;

        /// <summary>
        /// Blocks re-entry into lSpecialCommand while a selection is running. It is cleared again
        /// in the same call.
        /// </summary>
        private bool _ButtonPressed = false;

        public OurIcons _OurIconsWindow;

        Color _SelectColor = Color.FromRgba(256, 256, 256, 0.2);

        /// <summary>
        /// Limits the icons window to one automatic opening. It is cleared after that opening or
        /// when the back button closes the window.
        /// </summary>
        bool ShowIcons = true;


        
        public MainPage()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, false);

                Instance = this;

                // The command parameter is cast to RxTabView and that tab is selected. A parameter
                // of any other type does nothing.
                lSpecialCommand = new Command((o) =>
                {
                    if (!_ButtonPressed)
                    {
                        _ButtonPressed = true;
						RxTabView lTabView = o as RxTabView;
						if (lTabView != null)
						{
							lTabView.Selected = true;
						}
						_ButtonPressed = false;
                    }
                });

                // Adds the appearing view to cell (0,1). It does nothing if ScreenGrid has not
                // been built yet.
                lOnAppear = new Action<RxTabDisplayView>((obj) =>
				{
					if (obj != null && ScreenGrid != null)
					{
						ScreenGrid.Children.Add(obj, 0, 1);
					}
				});

                lOnDisappear = new Action<RxTabDisplayView>((obj) =>
                {
                });


                _OurIconsWindow = new OurIcons()
                {
                    IsVisible = false
                };

                if (App.IsPhone)
                {
                    CreatePhone();
                }
                else
                {
                    Create();
                }

            }
            catch (Exception e)
            {
                // Errors while building are logged and swallowed, so the page can be left with no
                // Content.
                Console.WriteLine(this.GetType() + ".Exception :" + e);
            }
        }

        public void Create()
        {
            HeaderGrid = FactoryControls.CreateHeader();

            ScreenGrid = FactoryControls.CreateDefaultScreenGrid();

            //Main tabs
            RxTabDisplayView lHomeView = new MainPageHomeView(ScreenGrid)
            {
                BackgroundColor = Color.White,
                DoOnAppearing = lOnAppear
            };

            RxTabDisplayView lProductView = new MainPageBrainBuff(ScreenGrid)
            {
                BackgroundColor = Color.Green,
                DoOnAppearing = lOnAppear
            };

            RxTabDisplayView lInfoView = new MainPageInfoView(ScreenGrid)
            {
                BackgroundColor = Color.White,
                DoOnAppearing = lOnAppear
            };

            RxTabDisplayView lTrophyView = new MainPageTrophyView(ScreenGrid)
            {
                BackgroundColor = Color.White,
                DoOnAppearing = lOnAppear
            };

            RxTabDisplayView lNewsView = new MainPageNewsView(ScreenGrid)
            {
                BackgroundColor = Color.White,
                DoOnAppearing = lOnAppear
            };

            // One height is used for each tab button and for the tab bar row added below.
            double lTabHeight = BelmeTix.Preferences._TabHeight;

            TabHub = new RxTabHub()
            {
                BackgroundColor = RxColors.MENUTAB_BKG_COLOR,
                MenuPanel = HeaderGrid.MenuPanel
            };
            // The ids "0" to "4" are the keys that FindTab looks up. The two image names are the
            // normal and selected icons.
            TabHub.AddTab(lHomeView, "0", "ichomeicon", "ichomeicon", _SelectColor, lTabHeight, false);
            TabHub.AddTab(lProductView, "1", "ichomeselected2", "ichomeselected2", _SelectColor, lTabHeight, false);
            TabHub.AddTab(lInfoView, "2", "ictimeline", "ictimelineselected", _SelectColor, lTabHeight, false);
            TabHub.AddTab(lTrophyView, "3", "ictrophy", "ictrophyselected", _SelectColor, lTabHeight, false);
            TabHub.AddTab(lNewsView, "4", "icnews", "icnewsselected", _SelectColor, lTabHeight, false);

            //ScreenGrid
            ScreenGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(lTabHeight, GridUnitType.Absolute) });
            // Row 2 exists only because of the RowDefinition added just above. All five views
            // share cell (0,1), and children added later are drawn over earlier ones.
            ScreenGrid.Children.Add(HeaderGrid, 0, 0);
            ScreenGrid.Children.Add(lHomeView, 0, 1);
            ScreenGrid.Children.Add(lProductView, 0, 1);
            ScreenGrid.Children.Add(lInfoView, 0, 1);
            ScreenGrid.Children.Add(lTrophyView, 0, 1);
            ScreenGrid.Children.Add(lNewsView, 0, 1);
            ScreenGrid.Children.Add(TabHub, 0, 2);



            // The menu panel is added last to row 1, so it is drawn over every tab view.
            ScreenGrid.Children.Add(HeaderGrid.MenuPanel, 0, 1);


            Content = ScreenGrid;

            // Tab "0" is selected only if it exists and has a command.
            RxTabView lSelTabView = TabHub.FindTab("0");
            if (lSelTabView != null && lSelTabView.Command != null)
                lSelTabView.Selected = true;
        }

        public void CreatePhone()
        {
            Create();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The icons window opens only for a loaded account that has not hidden icons, and only
            // once while ShowIcons is still true.
            if (AccountService.Instance.Account != null && AccountService.Instance.Account.HideIcons == false && _OurIconsWindow != null && ShowIcons == true)
            {
                _OurIconsWindow.Open(ScreenGrid);
                ShowIcons = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            if (_OurIconsWindow != null && _OurIconsWindow.IsVisible == true)
            {
                _OurIconsWindow.Close();
                ShowIcons = false;
            }

            
            if (HeaderGrid != null && HeaderGrid.MenuPanel != null && HeaderGrid.MenuPanel.IsVisible == true)
            {
                HeaderGrid.MenuPanel.Close();
            }

            //Send back button event to tabview
            if (TabHub != null && TabHub.Selected != null && TabHub.Selected.DisplayView != null)
            {
                // After closing the overlays, the selected tab's view still gets the event so it
                // can handle its own navigation.
                TabHub.Selected.DisplayView.BackButtonPressed();
            }
            // Returning true always marks the event as handled, so the platform never does its own
            // back navigation from this page.
            return true;
        }
    }
}
