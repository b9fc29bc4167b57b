/*
 * Shows the user's timeline log as a list inside a titled option frame. On tablets the frame sits
 * in a one-cell grid; on phones the frame becomes the page content directly. The constructor
 * builds one of the two layouts, which fills the list once, and then sends both language changes
 * and timeline changes to one handler. That handler refreshes the title and rebuilds the list from
 * the service's timeline table. Selecting a row logs an action that carries the row's title.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using BelmeTix;

namespace MeldaRa
{
    public class MainPageInfoView : RxTabDisplayView
    {
        /// <summary>
        /// Set and cleared within a single OnSelection call, so it only ignores a selection event
        /// raised while that call is still running.
        /// </summary>
        bool _ButtonPressed;
        ListView _ListView;
        RxOptionContentView _OptionContentView;
        /// <summary>
        /// Starts empty so the list has a non-null source; UpdateTimeLine replaces this instance
        /// each time rather than clearing it.
        /// </summary>
        List<TimelineViewModel> _ModelList = new List<TimelineViewModel>();

        public MainPageInfoView(Grid pParentGrid) : base(pParentGrid)
        {
            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }

            // Both subscriptions come after the layout is built, so _ListView already exists when
            // either event runs the handler.
            App.Instance.OnLanguageChanged += OnLanguageChanged;
            UserlogService.OnTimeLineChanged += OnLanguageChanged;
        }

        /// <summary>
        /// To be called on a tablet
        /// </summary>
        void Create ()
        {
            _Layout.BackgroundColor = Color.White;
            _Layout.Padding = BelmeTix.Preferences._PaddingXLarge;

            _Layout.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star)  },
            };

            _Layout.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
            };

            _ListView = new ListView()
            {
                ItemTemplate = new DataTemplate(typeof(TimelineViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            _ListView.ItemSelected += OnSelection;
            // Shifts the list down by one padding unit inside the frame; the phone layout does the
            // same.
            _ListView.TranslationY = BelmeTix.Preferences._Padding;

            _OptionContentView = new RxOptionContentView
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = BelmeTix.RxFonts.FontsizeXL + BelmeTix.Preferences._Padding * 2,
                TitleFontFamily = BelmeTix.RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = BelmeTix.Strings.Get("timeline.pageheading"),
                ContentView = _ListView,
                ContentPadding = new Thickness(BelmeTix.Preferences._Padding, BelmeTix.Preferences._Padding),
                TitleHorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                InnerframeColor = Color.White,
                InnerframeBorderWidth = BelmeTix.Preferences._InnerFrameBorderWidth,
            };
            _OptionContentView.HideTitleBkg(true);
            _Layout.Children.Add(_OptionContentView, 0, 0);

            this.Content = _Layout;

            // Needs _ListView assigned above, since UpdateTimeLine sets its ItemsSource directly.
            UpdateTimeLine();
        }

        /// <summary>
        /// To be called on a phone
        /// </summary>
        void CreatePhone ()
        {
            // Unlike the tablet list, this one recycles cells and requests the full screen height.
            _ListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                ItemTemplate = new DataTemplate(typeof(TimelineViewCell)),
                ItemsSource = _ModelList,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.Default,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HeightRequest = BelmeTix.Preferences.ScreenHeight,
            };
            _ListView.ItemSelected += OnSelection;
            _ListView.TranslationY = BelmeTix.Preferences._Padding;

            _OptionContentView = new RxOptionContentView
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = BelmeTix.RxFonts.FontsizeXL + BelmeTix.Preferences._Padding * 2,
                TitleFontFamily = BelmeTix.RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = BelmeTix.Strings.Get("timeline.pageheading"),
                ContentView = _ListView,
                ContentPadding = new Thickness(BelmeTix.Preferences._Padding, BelmeTix.Preferences._Padding),
                TitleHorizontalOptions = Xamarin.Forms.LayoutOptions.Start,
                InnerframeColor = Color.White,
                InnerframeBorderWidth = BelmeTix.Preferences._InnerFrameBorderWidth,
                VerticalOptions = LayoutOptions.Fill,
            };
            _OptionContentView.HideTitleBkg(true);

            // On phones the frame itself is the content and _Layout is not used.
            this.Content = _OptionContentView;

            UpdateTimeLine();
        }

        /// <summary>
        /// Called from constructor to listen to app language changes
        /// </summary>
        /// <param name="pObject">P object.</param>
        /// <param name="pArgs">P arguments.</param>
        void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
            // Updates the title before the list is rebuilt, so both reflect the new language in
            // one pass.
            if (_OptionContentView != null)
            {
                _OptionContentView.TitleText = BelmeTix.Strings.Get("timeline.pageheading");
            }

            UpdateTimeLine();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RxStats.LogPage("Hersenen en gezondheid page");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        void OnSelection(object pObject, SelectedItemChangedEventArgs pArgs)
        {
            // Any selection event that arrives while this flag is set is dropped without logging.
            if (!_ButtonPressed)
            {
                _ButtonPressed = true;

                // Reads the list's current selection rather than the event args; the cast yields
                // null when the selection is cleared or the item is some other type, and then
                // nothing is logged.
                TimelineViewModel selectedModel = _ListView.SelectedItem as TimelineViewModel;

                if (selectedModel != null)
                {
                    RxStats.LogAction("listitempressed", "Timeline." + selectedModel.Title, "", "", "", "");
                }

                _ButtonPressed = false;
            }
        }

       void UpdateTimeLine ()
        {
            // Builds a fresh list because the list keeps no change notifications; assigning a new
            // instance as ItemsSource makes the ListView reload its rows.
            _ModelList = new List<TimelineViewModel>();

            foreach (Userlog log in UserlogService.TimeLineTable)
            {
                // The comparison ignores case, so "buffpassed", "BuffPassed" and "BUFFPASSED" are
                // all left out, and every other action becomes a row.
                if (String.Compare (log.ActionStr, "buffpassed", true) != 0)
                {
                    _ModelList.Add(new TimelineViewModel(log));
                }
            }

            // The old list is dropped here; the field and the ListView now share the new instance.
            _ListView.ItemsSource = _ModelList;
        }
     }
}
