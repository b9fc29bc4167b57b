/*
 * Shows all trophies in a grouped, pull-to-refresh list with one header per category. The
 * constructor builds either a phone layout or a grid-based layout, both wrapping the same kind of
 * list in a titled option view, and subscribes to language changes. Fill rebuilds the groups from
 * CategoryService and TrophyService; it runs on appearing, on pull-to-refresh and after a language
 * change. Selecting a row only logs a stats action.
 */
using System;
using BelmeTix;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MeldaRa
{
    //This class represents a achievement list of trophies, both earned and not
    public class MainPageTrophyView : RxTabDisplayView
    {
        bool _ButtonPressed = false;
		List<TrophyViewModel> _ModelList = new List<TrophyViewModel>();
		RxOptionContentView _OptionContentView;
		ListView _ListView;
        /// <summary>
        /// Replaced with a new list on every Fill; that list also becomes the ListView's
        /// ItemsSource.
        /// </summary>
        public List<TrophyGroup> _Groups = new List<TrophyGroup>();

        public MainPageTrophyView (Grid pParentGrid): base(pParentGrid)
        {

            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
            // Both layouts create _ListView and _OptionContentView before this point, and
            // OnLanguageChanged relies on them.
            App.Instance.OnLanguageChanged += OnLanguageChanged;
        }

        void Create()
        {
            Grid lGrid = _Layout;

            if (lGrid == null)
            {
                Console.WriteLine(GetType() + ".Create Error: Layout is not a grid");
            }

            lGrid.BackgroundColor = Color.White;
            lGrid.Padding = Preferences._PaddingXLarge;
            lGrid.RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
            };
            lGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
            };

			// With grouping on, each TrophyGroup in ItemsSource yields a TrophyHeaderCell bound to
			// the group and one TrophyViewCell per TrophyViewModel in it.
			_ListView = new ListView(ListViewCachingStrategy.RecycleElement) 
			{ 
                IsGroupingEnabled = true,
                GroupHeaderTemplate = new DataTemplate(typeof(TrophyHeaderCell)),
			};
			_ListView.ItemTemplate = new DataTemplate(typeof(TrophyViewCell));
			// Starts bound to an empty list; Fill swaps in the grouped list.
			_ListView.ItemsSource = _ModelList;
			_ListView.HasUnevenRows = true;
			_ListView.SeparatorVisibility = SeparatorVisibility.Default;
			_ListView.HorizontalOptions = LayoutOptions.Fill;
			_ListView.VerticalOptions = LayoutOptions.FillAndExpand;
            // EndRefresh stops the pull-to-refresh indicator once Fill has rebuilt the groups
            // synchronously.
            _ListView.RefreshCommand = new Command(() => {
                Fill();
                if (_ListView != null)
                {
                    _ListView.EndRefresh();
                }
            });
            _ListView.IsPullToRefreshEnabled = true;
            _ListView.ItemSelected += OnSelection;

			_OptionContentView = new RxOptionContentView
			{
				HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2.0,
                TitleFontFamily = RxFonts.FontnameTitle,
				TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = BelmeTix.Strings.Get("instructions.icons.achievements"),
				ContentView = _ListView,
                ContentPadding = new Thickness(Preferences._PaddingXLarge, Preferences._PaddingLarge),
				TitleHorizontalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};
            _OptionContentView.HideTitleBkg(true);
			lGrid.Children.Add(_OptionContentView, 0, 0);

			Content = lGrid;
		}

        /// <summary>
        /// Phone variant: there is no surrounding grid, the list is sized to the screen height and
        /// has no horizontal content padding. The option view becomes the page content directly.
        /// </summary>
        void CreatePhone()
        {
            _ListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                IsGroupingEnabled = true,
                GroupHeaderTemplate = new DataTemplate(typeof(TrophyHeaderCell)),
            };
            _ListView.ItemTemplate = new DataTemplate(typeof(TrophyViewCell));
            _ListView.ItemsSource = _ModelList;
            _ListView.HasUnevenRows = true;
            _ListView.SeparatorVisibility = SeparatorVisibility.Default;
            _ListView.HorizontalOptions = LayoutOptions.Fill;
            _ListView.VerticalOptions = LayoutOptions.Fill;
            _ListView.HeightRequest = Preferences.ScreenHeight;
            _ListView.RefreshCommand = new Command(() => {
                Fill();
                if (_ListView != null)
                {
                    _ListView.EndRefresh();
                }
            });
            _ListView.IsPullToRefreshEnabled = true;
            _ListView.ItemSelected += OnSelection;

            _OptionContentView = new RxOptionContentView
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2.0,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = BelmeTix.Strings.Get("instructions.icons.achievements"),
                ContentView = _ListView,
                ContentPadding = new Thickness(0, Preferences._PaddingLarge),
                TitleHorizontalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            _OptionContentView.HideTitleBkg(true);

            Content = _OptionContentView;
        }

        /// <summary>
        /// Rebuilds the groups. First comes a built-in "ct_app" group holding the ctnewbie and
        /// ctmaster trophies, then one group per category in CategoryService.Table with its
        /// trophies from TrophyService.GetList, ascending by Count. If CategoryService.Table is
        /// null the list becomes empty. GetTrophy can return null, so a model may carry a null
        /// Trophy.
        /// </summary>
        void Fill()
        {
            var sections = _Groups = new List<TrophyGroup>();

            if (CategoryService.Table != null)
            {
                // The "app" in this key makes TrophyHeaderCell show the achievements welcome title
                // instead of a category name.
                var group = new TrophyGroup(new Category() { Id = "ct_app", Key = "ct_app", ColorCode = "#777777" });
                sections.Add(group);
                group.Add(new TrophyViewModel(TrophyService.GetTrophy("ctnewbie")));
                group.Add(new TrophyViewModel(TrophyService.GetTrophy("ctmaster")));
                foreach (KeyValuePair<string, Category> kvp in CategoryService.Table)
                {
                    group = new TrophyGroup(kvp.Value);
                    sections.Add(group);
                    foreach (var trophy in TrophyService.GetList(kvp.Key)) {
                        group.Add(new TrophyViewModel(trophy));
                    }
                }
            }
            // Assigning a new list, rather than changing the old one, makes the ListView rebind
            // all rows and headers.
            _ListView.ItemsSource = sections;
		}

        /// <summary>
        /// Reads the list's SelectedItem. When the selection is cleared it is null and nothing is
        /// logged. The selection itself is left in place.
        /// </summary>
        void OnSelection(object pObject, SelectedItemChangedEventArgs pArgs)
        {
            if (!_ButtonPressed)
            {
                _ButtonPressed = true;
                var lTrophy = _ListView.SelectedItem as TrophyViewModel;
                if (lTrophy != null && lTrophy.Trophy != null)
                {
                    RxStats.LogAction("listitempressed", "Trophy." + lTrophy.Trophy.Title, "", "", "", "");
                }
                _ButtonPressed = false;
            }
        }

        void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
            if (_OptionContentView != null)
            {
                _OptionContentView.TitleText = BelmeTix.Strings.Get("instructions.icons.achievements");
            }
            // Rebuilding makes every header cell rebind and fetch its title in the new language.
            Fill();
        }

        /// <summary>
        /// Refills on each appearance, so the list reflects the trophy and category tables as they
        /// are at that moment.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            RxStats.LogPage("Trophy page");
            Fill();
        }
	}
}
