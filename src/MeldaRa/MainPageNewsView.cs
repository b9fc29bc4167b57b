/*
 * Shows a pull-to-refresh list of news items in a titled, framed panel, and opens an item's link
 * in a web page when its row is tapped. Each time the view appears, Fill wraps every entry of
 * NewsService.Table in a NewsViewModel and hands the new list to the ListView, and NewsViewCell
 * draws the rows. Pulling down awaits NewsService.Load and then runs the same Fill. Phones and
 * other devices get the same layout, because CreatePhone only calls Create.
 */
using System;
using System.ComponentModel;

using System.Collections.Generic;

using Microsoft.WindowsAzure.MobileServices;

using BelmeTix;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MeldaRa
{
    /// <summary>
    /// Wraps one News entry for a list row. IsTrophy has a private setter and is only assigned
    /// false, in the constructor. Date reads through to Data and gives DateTime.MinValue when Data
    /// is null.
    /// </summary>
    public class NewsViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged (string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // null check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler (this, new PropertyChangedEventArgs (propertyName));
            }
        }

        public News Data { get; set; }
        public Color BackgroundColor { get; set; }
        public bool IsTrophy { get; private set; }

        public string Title { get; private set; }
        public string Description { get; private set; }
        public DateTime Date { get { return (Data == null ? DateTime.MinValue : Data.Date);  } }

        public NewsViewModel(News pNews)
        {
            Data = pNews;
            IsTrophy = false;
        }    
    }


    public class MainPageNewsView : RxTabDisplayView
    {
        /// <summary>
        /// Set while a selection is being handled, so selection events that arrive before it clears
        /// are ignored, including the one raised by resetting SelectedItem.
        /// </summary>
        private bool _ButtonPressed = false;

        private ListView _ListView = null;
        private List<NewsViewModel> _ModelList = new List<NewsViewModel>();

        public MainPageNewsView(Grid pParentGrid) : base(pParentGrid)
        {
            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
            App.Instance.OnLanguageChanged += OnLanguageChanged;
        }

        private void Create()
        {
            Grid lLayout = _Layout as Grid;
            if (lLayout == null)
            {
                System.Console.WriteLine("" + GetType() + ".Create Error: Layout is not a grid");
            }
            lLayout.BackgroundColor = Color.White;
            lLayout.Padding = (Thickness)Preferences._PaddingXLarge;

            lLayout.RowDefinitions = new RowDefinitionCollection()
            { 
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
            };

            lLayout.ColumnDefinitions = new ColumnDefinitionCollection()
            { 
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

            // RecycleElement reuses cells across rows, so NewsViewCell resets its controls in
            // OnBindingContextChanged. The refresh command reloads, refills and then calls
            // EndRefresh to stop the pull-to-refresh indicator.
            _ListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = new DataTemplate(typeof(NewsViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                RefreshCommand = new Command(async o => { await NewsService.Load(); Fill(); if (_ListView != null) { _ListView.EndRefresh(); } }),
                IsPullToRefreshEnabled = true
            };

            _ListView.ItemSelected += OnSelection;
            RxOptionContentView lGrid = new RxOptionContentView
            {
                TitleText = Strings.Get("Nieuws"),
                ContentView = _ListView,
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingLarge),
                TitleHorizontalOptions = LayoutOptions.Start,
                InnerframeColor = Color.White,
                InnerframeBorderWidth = Preferences._InnerFrameBorderWidth,
                VerticalOptions = LayoutOptions.Fill
            };
            lLayout.Children.Add(lGrid, 0, 0);

            Content = lLayout;
        }

        private void CreatePhone()
        {
            Create();
        }

        private void Fill()
        {
            // A plain List raises no change notifications, so Fill builds a fresh list and
            // reassigns it to ItemsSource to make the ListView rebuild its rows.
            _ModelList = new List<NewsViewModel>();
            foreach (News lTrophy in NewsService.Table)
            {
                _ModelList.Add(new NewsViewModel(lTrophy));
            }
            _ListView.ItemsSource = _ModelList;
        }

        void OnSelection(object pObject, SelectedItemChangedEventArgs pArgs)
        {
            if (pObject == null)
            {
                return;
            }

            if (_ButtonPressed == false)
            {
                _ButtonPressed = true;
                NewsViewModel lItem = _ListView.SelectedItem as NewsViewModel;
                // A row without a link only has its selection cleared. This matches NewsViewCell,
                // which hides the read-more button when Link is empty.
                if (lItem != null && string.IsNullOrEmpty(lItem.Data.Link) == false)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        String lLink = lItem.Data.Link;
                        PopupWebPage lPage = new PopupWebPage(lLink, lLink, false);
                        if (await lPage.IsReady() == true)
                        {
                            await Navigation.PushAsync(lPage);
                        }

                        // Clearing SelectedItem lets the same row be selected again later, because
                        // ItemSelected fires only when the selection changes.
                        _ButtonPressed = false;
                        _ListView.SelectedItem = null;
                    });
                }
                else
                {
                    // The selection is cleared while the flag is still set, so the ItemSelected
                    // raised by this change returns at once.
                    _ListView.SelectedItem = null;
                    _ButtonPressed = false;
                }
            }
        }

        private void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RxStats.LogPage("News page");

            // Refilling on every appearance picks up whatever NewsService.Table holds at that
            // moment, without loading it again.
            Fill();
        }
    }
}
