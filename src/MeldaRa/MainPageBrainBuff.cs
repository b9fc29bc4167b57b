/*
 * Builds the home tab that shows the user's current buff, or a trophy screen once every buff is
 * completed, and runs the actions on it. The constructor first builds the shared commands and a
 * web view, then the phone or tablet layout. Each layout asks OnAccountChanged to fill the window,
 * and account and language events refill it later on the main thread. The done, try-another and
 * try-my-own commands, and the link buttons built on each refresh, share one _ButtonPressed guard,
 * so only one of them runs at a time. A single ShareCompletion window is created lazily, reused by
 * the done and try-my-own paths, and closed when the page appears or disappears, when the tab host
 * calls ClosePopups, or on back.
 */
using System;

using Xamarin.Forms;

using BelmeTix;

namespace MeldaRa
{
    /// <summary>
    /// _Layout, _ParentGrid, HubParent and Navigation are not declared here and come from the base
    /// class. Both layout builders stop early if _Layout is null.
    /// </summary>
    public class MainPageBrainBuff : RxTabDisplayView
    {
        /// <summary>
        /// Shared re-entry guard for every command and link button on this page. It is set when one
        /// starts and cleared only when that action's queued main-thread work ends, so a second tap
        /// while one is running is ignored.
        /// </summary>
        private bool _ButtonPressed;

        /// <summary>
        /// Its ContentView is replaced on each OnAccountChanged run. It stays null if Create or
        /// CreatePhone returned early, and every use checks for that.
        /// </summary>
        private RxOptionContentView _BuffWindow;
        /// <summary>
        /// Set in OnAccountChanged from the account's CurrentUserBuffId; it is null when that id
        /// finds no user buff.
        /// </summary>
        private UserBuff _CurrentUserBuff;

        private BrainBuffComplete _BrainBowComplete;
        /// <summary>
        /// The try-my-own and picker overlays are created hidden by the layout builders and opened
        /// by their commands; both are null until a layout has been built.
        /// </summary>
        private TryMyOwnBrainBuff _TryMyOwnBrainBuff;
        private SelectOwnBuff _SelectOwnBuff;

        private RxImageButton _TitleBar;
        /// <summary>
        /// Created the first time a command needs it and reused after that. Before each Open it is
        /// hidden and given the current HubParent.
        /// </summary>
        private ShareCompletion _ShareWindow;
        private Command _DoneCmd;
        private Command _TryAnotherCmd;
        private Command _TryMyOwnCmd;

        private YoutubeWebView _WebView;


        #region BuffComplete
        private RxLabel lCompleteTitle;
        private RxLabel lCompleteDesc;
        private RxLabel lNoMore;
        #endregion

        #region Buff
        private RxLabel lBodyText;

        /// <summary>
        /// Guard for OpenWindow, kept apart from _ButtonPressed, so web view callbacks and buttons
        /// do not block each other.
        /// </summary>
        private bool _IsOpenWindow = false;

        /// <summary>
        /// Category id of the shown buff. It starts as ct_mental and is overwritten when a current
        /// buff is found; its ct_ prefix is swapped or stripped to build image names and string
        /// keys.
        /// </summary>
        private string _CategoryStr = "ct_mental";
        #endregion

        /// <summary>
        /// CreateGeneral must run before either layout, because the layouts call OnAccountChanged,
        /// whose buttons wrap the commands it builds. App.IsPhone picks the layout once, here.
        /// </summary>
        public MainPageBrainBuff(Grid pParentGrid) : base(pParentGrid)
        {
            CreateGeneral();

            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }

            // Both handlers rebuild the window. These subscriptions keep this page referenced from
            // the app and account Instance objects.
            App.Instance.OnLanguageChanged += OnLanguageChanged;
            AccountService.Instance.OnAccountChanged += OnAccountChanged;
        }

        /// <summary>
        /// Builds the three commands reused by every rebuilt view, plus the web view and its
        /// callbacks; none of this depends on the layout.
        /// </summary>
        private void CreateGeneral()
        {
            // Marks the current buff done. It checks connectivity, picks the image and text for
            // the share window, completes the buff, requests the next one and saves the account.
            // With no internet the guard is released at once and nothing else happens.
            _DoneCmd = new Command(() =>
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    if (App.Instance.CheckInternet())
                    {
                        RxStats.LogAction("buttonpressed", "Home.Buff.Done", "", "", "", "");
                        DialogService.ShowLoading("");
                        Device.BeginInvokeOnMainThread(async () => {
                            await System.Threading.Tasks.Task.Delay(10);

                            // A non-empty trophy key means a trophy goes with this completion. Its
                            // Title is used as the image file, and its title and description are
                            // converted for display, but only while the account still has a
                            // current buff id; otherwise all three stay null or empty.
                            string lKey = UserTrophyService.GetValidTrophyKey();
                            string lImageStr = null;
                            string lTitle = "";
                            string lDesc = "";
                            if (!string.IsNullOrEmpty(lKey))
                            {
                                if (!string.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId))
                                {
                                    Trophy lTrophy = TrophyService.GetTrophy(lKey);
                                    if (lTrophy != null)
                                    {
                                        lImageStr = lTrophy.Title;
                                        lTitle = TrophyService.Convert(lTrophy.Title);
                                        lDesc = TrophyService.Convert(lTrophy.Description);
                                    }
                                }
                            }
                            else if (!string.IsNullOrEmpty(AccountService.Instance.Account.CurrentUserBuffId))
                            {
                                UserBuff lBuff = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
                                if (lBuff != null)
                                {
                                    lImageStr = (App.IOS) ? "images/buff_completed/buff_completed_" + lBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png" : "buff_completed_" + lBuff.Category.Replace("ct_", "") + "_" + App.Instance.Language + ".png";
                                }
                            }

                            // On iOS the share window opens before the completion calls are
                            // awaited, and the account update is awaited. On other platforms the
                            // completion and next challenge are awaited first, and the account
                            // update is started without awaiting it. The guard is released either
                            // way, once the branch finishes; a failed request is logged and, on
                            // other platforms, shows no share window.
                            if (App.IOS)
                            {
                                DialogService.HideLoading();

                                if (_ShareWindow == null) _ShareWindow = new ShareCompletion { IsVisible = false, TabHub = HubParent };
                                else
                                {
                                    _ShareWindow.IsVisible = false;
                                    _ShareWindow.TabHub = HubParent;
                                }
                                if (_ShareWindow != null) _ShareWindow.Open(_Layout, _CategoryStr, lImageStr, lTitle, lDesc);

                                try
                                {
                                    await UserBuffService.Complete("");
                                    await UserBuffService.CreateNewBuff("");
                                    await AccountService.Instance.Update(AccountService.Instance.Account, true);
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(GetType() + ".Done: " + ex);
                                }
                            }
                            else
                            {
                                try
                                {
                                    await UserBuffService.Complete("");
                                    await UserBuffService.CreateNewBuff("");
                                }
                                catch (Exception ex)
                                {
                                    Console.WriteLine(GetType() + ".Done: " + ex);
                                    DialogService.HideLoading();
                                    _ButtonPressed = false;
                                    return;
                                }

                                // Reached only when both service calls succeeded, so the share
                                // window opens over _Layout after a completed request.
                                DialogService.HideLoading();

                                if (_ShareWindow == null) _ShareWindow = new ShareCompletion { IsVisible = false, TabHub = HubParent };
                                else
                                {
                                    _ShareWindow.IsVisible = false;
                                    _ShareWindow.TabHub = HubParent;
                                }
                                if (_ShareWindow != null) _ShareWindow.Open(_Layout, _CategoryStr, lImageStr, lTitle, lDesc);

                                AccountService.Instance.Update(AccountService.Instance.Account, true);
                            }

                            // Shared release for both platform branches; the early return on
                            // failure clears the guard itself.
                            _ButtonPressed = false;
                        });
                    }
                    else _ButtonPressed = false;
                }
            });


            // Opens the buff picker over the parent grid for the current category. No internet
            // check is made, and if no layout created the picker only the log entry happens.
            _TryAnotherCmd = new Command(() =>
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    RxStats.LogAction("buttonpressed", "Home.Buff.Change", "", "", "", "");
                    Device.BeginInvokeOnMainThread(async () => {
                        await System.Threading.Tasks.Task.Delay(10);

                        if (_SelectOwnBuff != null) _SelectOwnBuff.Open(_ParentGrid, _CategoryStr);

                        _ButtonPressed = false;
                    });
                }
            });


            // Prepares the shared share window the same way as the done command and hands it, with
            // _Layout, to the try-my-own overlay so that overlay can open it. No action is logged
            // here.
            _TryMyOwnCmd = new Command(() =>
            {
                if (!_ButtonPressed)
                {
                    _ButtonPressed = true;
                    Device.BeginInvokeOnMainThread(async () => {
                        await System.Threading.Tasks.Task.Delay(10);
                        if (_TryMyOwnBrainBuff != null)
                        {
                            if (_ShareWindow == null) _ShareWindow = new ShareCompletion { IsVisible = false, TabHub = HubParent };
                            else
                            {
                                _ShareWindow.IsVisible = false;
                                _ShareWindow.TabHub = HubParent;
                            }
                            _TryMyOwnBrainBuff.Open(_ParentGrid, _CategoryStr, _Layout, _ShareWindow);
                        }

                        _ButtonPressed = false;
                    });
                }
            });

            // Only built and wired here. LoadFinished hides any loading dialog once a page
            // finishes loading.
            _WebView = new YoutubeWebView()
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            _WebView.LoadFinished += (object sender, EventArgs e) => { DialogService.HideLoading(); };

            RegisterHTMLCallbacks();
        }

        /// <summary>
        /// Virtual and called from CreateGeneral inside the constructor, so an override runs before
        /// any subclass constructor body. ShowPage and OpenEmail both go to OpenWindow, which tells
        /// mailto links from pages; rxlog only writes its argument to the console.
        /// </summary>
        protected virtual void RegisterHTMLCallbacks()
        {
            if (_WebView == null) return;

            _WebView.RegisterCallback("ShowPage", (string pURLStr) => {
                OpenWindow(pURLStr);
            });

            _WebView.RegisterCallback("OpenEmail", (string pURLStr) => {
                OpenWindow(pURLStr);
            });

            _WebView.RegisterCallback("rxlog", (string pURLStr) => {
                Console.WriteLine(pURLStr);
            });
        }


        /// <summary>
        /// Tablet layout: a white one-cell grid with extra-large padding holds the window directly.
        /// OnAccountChanged queues its work on the main thread, so the window's content arrives
        /// after this method returns.
        /// </summary>
        private void Create()
        {
            Grid lContentView = _Layout;
            // The log line is the only effect here; _BuffWindow and the overlays stay null.
            if (lContentView == null)
            {
                Console.WriteLine(GetType() + ".Create Error: Layout is not a grid");
                return;
            }

            lContentView.BackgroundColor = Color.White;
            lContentView.Padding = (Thickness)Preferences._PaddingXLarge;

            lContentView.RowSpacing = Preferences._Padding;
            lContentView.ColumnSpacing = Preferences._Padding;

            lContentView.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
            };
            lContentView.ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
            };

            _BuffWindow = new RxOptionContentView()
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleHorizontalOptions = LayoutOptions.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("dashboard.todaysbuff.pageheading"),
                WindowColor = Color.Transparent
            };
            _BuffWindow.HideTitleBkg(true);
            _BuffWindow.ContentPadding = 0;
            _BuffWindow.ContentParentView.VerticalOptions = LayoutOptions.FillAndExpand;

            // Overlays start hidden and are not added to this grid; their commands open them on a
            // parent grid later.
            _BrainBowComplete = new BrainBuffComplete { IsVisible = false };
            _TryMyOwnBrainBuff = new TryMyOwnBrainBuff { IsVisible = false };
            _SelectOwnBuff = new SelectOwnBuff { IsVisible = false };

            lContentView.Children.Add(_BuffWindow, 0, 0);
            OnAccountChanged(this, null);
        }



        /// <summary>
        /// Phone layout: no padding or spacing, and the window sits inside a white ScrollView so
        /// tall content can scroll. Unlike the tablet layout, it also sets Content to the grid.
        /// </summary>
        private void CreatePhone()
        {
            Grid lContentView = _Layout;
            if (lContentView == null)
            {
                Console.WriteLine(GetType() + ".Create Error: Layout is not a grid");
                return;
            }

            lContentView.Padding = (Thickness)0;

            lContentView.RowSpacing = 0;
            lContentView.ColumnSpacing = 0;

            lContentView.RowDefinitions = new RowDefinitionCollection()
            {
                new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
            };
            lContentView.ColumnDefinitions = new ColumnDefinitionCollection()
            {
                new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)},
            };

            _BuffWindow = new RxOptionContentView()
            {
                HorizontalTitleAlignment = TextAlignment.Start,
                TitleHorizontalOptions = LayoutOptions.Start,
                TitleTextHeight = RxFonts.FontsizeXL + Preferences._Padding * 2,
                TitleFontFamily = RxFonts.FontnameTitle,
                TitleFontSize = FactoryControls.GetWindowTitleFontSize(),
                TitleText = Strings.Get("dashboard.todaysbuff.pageheading"),
                WindowColor = Color.Transparent
            };
            _BuffWindow.HideTitleBkg(true);
            _BuffWindow.ContentPadding = 0;
            _BuffWindow.ContentParentView.VerticalOptions = LayoutOptions.FillAndExpand;

            _BrainBowComplete = new BrainBuffComplete { IsVisible = false };
            _TryMyOwnBrainBuff = new TryMyOwnBrainBuff { IsVisible = false };
            _SelectOwnBuff = new SelectOwnBuff { IsVisible = false };

            // Called before the window is placed in the ScrollView. The refill is queued and only
            // swaps the window's ContentView, so this order does not matter.
            OnAccountChanged(this, null);

            ScrollView lScroll = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White,
                Content = _BuffWindow,
            };
            lContentView.Children.Add(lScroll, 0, 0);

            Content = lContentView;
        }

        private void OnLanguageChanged(object pObject, EventArgs pArgs)
        {
            // After sign-out there is no account to rebuild the window from.
            if (AccountService.Instance.Account != null)
                OnAccountChanged(this, null);
        }

        /// <summary>
        /// Rebuilds the window's content on the main thread. If the user buff service reports
        /// completion, a ctmaster trophy screen is shown. Otherwise the current user buff is looked
        /// up, a new one is requested when it is missing or already completed, and a buff view is
        /// built. Each run creates new labels and buttons; only the shared commands carry over.
        /// </summary>
        private void OnAccountChanged(object pObject, EventArgs pArgs)
        {
            Device.BeginInvokeOnMainThread(async () => {
                // These defaults stay in place whenever no buff is resolved in this run, including
                // runs that request a new buff, and the view is then built from them.
                string lTitle = "Titel";
                string lDescription = "Beschrijving";
                string lMoreText = "";
                string lMoreUrl = "";
                string lTipsText = "";
                string lTipsUrl = "";
                string lLinkText = "";
                string lLinkUrl = "";
                bool lCompleted = false;
                // lCompleted and lCompletionDate are only read from the user buff when its
                // definition is found; otherwise lCompleted stays false.
                DateTime lCompletionDate = DateTime.Now;

                // May be null where no meter is registered; both measuring steps below are then
                // skipped.
                ITextMeter lTextMeter = DependencyService.Get<ITextMeter>();


                if (UserBuffService.IsCompleted(""))
                {
                    double lBodyFontSize = (App.IsPhone ? RxFonts.LabelSizeM : RxFonts.LabelSizeMPlus);
                    double lSmallButtonHeight = (App.IsPhone) ? Preferences._DefaultButtonHeight : Preferences._SmallButtonHeight;

                    #region BuffCompleted
                    // If this trophy is not found, the window keeps whatever it showed before.
                    Trophy lTrophy = TrophyService.GetTrophy("ctmaster");
                    if (lTrophy != null)
                    {
                        // Sized from the screen: 80% of the width and 30% of the height on phones,
                        // 40% of each otherwise. For example, a 400-wide phone screen requests a
                        // width of 320.
                        Image lImage = new Image
                        {
                            Source = RxImageSource.FromFile(lTrophy.Title),
                            Aspect = Aspect.AspectFit,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start,
                            WidthRequest = (App.IsPhone) ? Preferences.ScreenWidth * .8 : Preferences.ScreenWidth * .4,
                            HeightRequest = (App.IsPhone) ? Preferences.ScreenHeight * .3 : Preferences.ScreenHeight * .4
                        };

                        // Title and description go through TrophyService.Convert and then a string
                        // lookup; lNoMore adds the no-buffs-left text beneath them.
                        lCompleteTitle = new RxLabel
                        {
                            IsEnabled = false,
                            Text = Strings.Get(TrophyService.Convert(lTrophy.Title)),
                            TextColor = RxColors.GAME_TEXT_COLOR,
                            FontFamily = RxFonts.FontnameTitle,
                            FontSize = (App.IsPhone) ? RxFonts.FontsizeL * 1.05 : RxFonts.FontsizeXL,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.Fill,
                            VerticalOptions = LayoutOptions.Start,
                            LineBreakMode = LineBreakMode.WordWrap
                        };

                        lCompleteDesc = new RxLabel
                        {
                            IsEnabled = false,
                            Text = Strings.Get(TrophyService.Convert(lTrophy.Description)),
                            TextColor = RxColors.GAME_TEXT_COLOR,
                            FontFamily = RxFonts.FontnameThin,
                            FontSize = (App.IsPhone) ? RxFonts.FontsizeMPlus : RxFonts.FontsizeMPlus,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start,
                            LineBreakMode = LineBreakMode.WordWrap
                        };

                        lNoMore = new RxLabel
                        {
                            IsEnabled = false,
                            Text = Strings.Get("dashboard.nobuffsleft"),
                            TextColor = RxColors.GAME_TEXT_COLOR,
                            FontFamily = RxFonts.FontnameThick,
                            FontSize = (App.IsPhone) ? RxFonts.FontsizeMPlus : RxFonts.FontsizeMPlus,
                            HorizontalTextAlignment = TextAlignment.Center,
                            VerticalTextAlignment = TextAlignment.Start,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Start,
                            LineBreakMode = LineBreakMode.WordWrap
                        };

                        StackLayout lContent = new StackLayout
                        {
                            Padding = (Thickness)Preferences._PaddingLarge,
                            HorizontalOptions = LayoutOptions.Center,
                            VerticalOptions = LayoutOptions.Fill,
                            Children =
                            {
                                lImage,
                                new ContentView(){HeightRequest=Preferences._PaddingLarge},
                                lCompleteTitle,
                                new ContentView(){HeightRequest=Preferences._Padding},
                                lCompleteDesc,
                                lNoMore,
                            },
                        };

                        if (_BuffWindow != null) _BuffWindow.ContentView = lContent;
                    }
                    #endregion

                }
                else
                {
                    #region BuffCreate
                    // Refreshes the valid buff set with the account's validity rule before the
                    // current buff is looked up.
                    BuffService.GetNewValidBuffs(AccountService.BuffIsValid);

                    _CurrentUserBuff = UserBuffService.Get(AccountService.Instance.Account.CurrentUserBuffId);
                    // A missing or already completed user buff clears the id and awaits a new
                    // buff. This run does not load the new buff, so the view is built from the
                    // defaults and the previous _CategoryStr.
                    if (_CurrentUserBuff == null)
                    {
                        AccountService.Instance.Account.CurrentUserBuffId = "";
                        await UserBuffService.CreateNewBuff("");
                    }
                    else if (_CurrentUserBuff.Completed)
                    {
                        AccountService.Instance.Account.CurrentUserBuffId = "";
                        await UserBuffService.CreateNewBuff("");
                    }
                    else
                    {
                        // If the buff definition is missing, the defaults remain while
                        // _CurrentUserBuff is kept.
                        Buff lBuff = BuffService.Get(_CurrentUserBuff.BuffId);
                        if (lBuff != null)
                        {
                            lTitle = Strings.Get(Strings.Get("buff." + lBuff.BuffId + ".title"));
                            lDescription = Strings.Get(Strings.Get("buff." + lBuff.BuffId + ".description"));
                            _CategoryStr = lBuff.Category;
                            lMoreText = Strings.Get(Strings.Get("dashboard.readmore"));
                            lMoreUrl = lBuff.UrlReadMore;
                            lTipsText = Strings.Get(Strings.Get("menu.healthinformation"));
                            // Tips exist only for the physical category, compared
                            // case-insensitively; language en gives en-physicaltip.html. Every
                            // other category gets an empty URL, which hides the tips button.
                            lTipsUrl = (String.Compare(_CategoryStr, "ct_physical", true) == 0) ? App.Instance.Language + "-physicaltip.html" : "";
                            lLinkText = Strings.Get(Strings.Get("dashboard.gotowebsitebutton"));
                            lLinkUrl = lBuff.UrlLink;
                            lCompleted = _CurrentUserBuff.Completed;
                            lCompletionDate = _CurrentUserBuff.CompletionDate;
                        }
                    }

                    // An unknown category falls back to the mobile tab color for the title bar.
                    Category lCategory = CategoryService.Get(_CategoryStr);
                    Color lCategoryColor = (lCategory != null) ? lCategory.Color : RxColors.MOBILE_TAB_COLOR;

                    double lBodyFontSize = (App.IsPhone ? RxFonts.LabelSizeMPlus : RxFonts.LabelSizeM);

                    // Six rows: title bar, a 1-unit spacer, the body taking the remaining height,
                    // then one row per action button. There are two columns, 5:4 on phones and
                    // equal otherwise; the buttons go in the left column and the category image
                    // spans the right one beside them.
                    Grid lUserBuffView = new Grid
                    {
                        Padding = (Thickness)Preferences._Padding,
                        RowSpacing = (double)Preferences._PaddingLarge,
                        ColumnSpacing = (double)Preferences._PaddingLarge,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(Preferences._DefaultButtonHeight, GridUnitType.Absolute)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Absolute)},
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                            new RowDefinition {Height = new GridLength((App.IsPhone)?Preferences._DefaultButtonHeight*1.2:Preferences._SmallButtonHeight, GridUnitType.Absolute)},
                            new RowDefinition {Height = new GridLength((App.IsPhone) ? Preferences._DefaultButtonHeight * 1.2 : Preferences._SmallButtonHeight, GridUnitType.Absolute)},
                            new RowDefinition {Height = new GridLength((App.IsPhone) ? Preferences._DefaultButtonHeight * 1.2 : Preferences._SmallButtonHeight, GridUnitType.Absolute)},
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength((App.IsPhone) ? 5 : 1, GridUnitType.Star)},
                            new ColumnDefinition {Width = new GridLength((App.IsPhone) ? 4 : 1, GridUnitType.Star)},
                        },
                    };

                    // Each link button's closure captures this run's URL, so a later rebuild makes
                    // new buttons instead of changing these. The buttons share _ButtonPressed with
                    // the commands; the page is pushed only if it reports ready, and the guard is
                    // cleared either way.
                    RxImageButton lMoreButton = FactoryControls.CreateSmallButtonSquare(lMoreText, RxColors.BUFF_LINK, Color.Transparent, new Command(() =>
                    {
                        if (!_ButtonPressed)
                        {
                            _ButtonPressed = true;
                            RxStats.LogAction("buttonpressed", "Home.Buff.LeesMeer", "", "", "", "");
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                String lUrlStr = lMoreUrl;
                                PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
                                if (await lPage.IsReady()) await Navigation.PushAsync(lPage);

                                _ButtonPressed = false;
                            });
                        }
                    }));
                    lMoreButton.Label.FontFamily = RxFonts.FontnameThick;
                    lMoreButton.Label.HorizontalOptions = LayoutOptions.Start;
                    lMoreButton.HorizontalOptions = LayoutOptions.Start;
                    lMoreButton.VerticalOptions = LayoutOptions.Start;
                    // Hidden when there is no read-more URL, which includes every run that kept
                    // the defaults.
                    lMoreButton.IsVisible = !String.IsNullOrEmpty(lMoreUrl);
                    lMoreButton.FontSize = RxFonts.FontsizeMPlus;

                    RxImageButton lTipsButton = FactoryControls.CreateSmallButtonSquare(lTipsText, RxColors.BUFF_LINK, Color.Transparent, new Command(() =>
                    {
                        if (!_ButtonPressed)
                        {
                            _ButtonPressed = true;
                            RxStats.LogAction("buttonpressed", "Home.Buff.Tips", "", "", "", "");
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                String lUrlStr = lTipsUrl;
                                PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
                                if (await lPage.IsReady()) await Navigation.PushAsync(lPage);

                                _ButtonPressed = false;
                            });
                        }
                    }));
                    lTipsButton.Label.FontFamily = RxFonts.FontnameThick;
                    lTipsButton.Label.HorizontalOptions = LayoutOptions.Start;
                    lTipsButton.HorizontalOptions = LayoutOptions.Start;
                    lTipsButton.VerticalOptions = LayoutOptions.Center;
                    lTipsButton.IsVisible = !String.IsNullOrEmpty(lTipsUrl);
                    // Width is ten times the height the factory gave the button.
                    lTipsButton.WidthRequest = lTipsButton.HeightRequest * 10;
                    lTipsButton.FontSize = RxFonts.FontsizeMPlus;

                    RxImageButton lLinkButton = FactoryControls.CreateSmallButtonSquare(lLinkText, RxColors.BUFF_LINK, Color.Transparent, new Command(() =>
                    {
                        if (!_ButtonPressed)
                        {
                            _ButtonPressed = true;
                            RxStats.LogAction("buttonpressed", "Home.Buff.Link", "", "", "", "");
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                String lUrlStr = lLinkUrl;
                                PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
                                if (await lPage.IsReady()) await Navigation.PushAsync(lPage);

                                _ButtonPressed = false;
                            });
                        }
                    }));
                    lLinkButton.Label.FontFamily = RxFonts.FontnameThick;
                    lLinkButton.Label.HorizontalOptions = LayoutOptions.Start;
                    lLinkButton.Label.HorizontalTextAlignment = TextAlignment.Start;
                    lLinkButton.HorizontalOptions = LayoutOptions.Start;
                    lLinkButton.VerticalOptions = LayoutOptions.Start;
                    lLinkButton.FontSize = RxFonts.FontsizeMPlus;


                    // The link text is the part of the title between #a# and #!a#, with <a> and
                    // </a> as the fallback markers. The button shows only when both that text and
                    // the link URL are non-empty.
                    lLinkButton.Text = Strings.GetWord(lTitle, "#a#", "#!a#");
                    if (String.IsNullOrEmpty(lLinkButton.Text)) lLinkButton.Text = Strings.GetWord(lTitle, "<a>", "</a>");

                    lLinkButton.IsVisible = (!String.IsNullOrEmpty(lLinkUrl) && !String.IsNullOrEmpty(lLinkButton.Text));
                    if (lTextMeter != null && lLinkButton.IsVisible)
                    {
                        // Measured against the full screen width, then widened by one large
                        // padding on each side.
                        Size lSize = lTextMeter.MeasureTextSize(lLinkButton.Text, Preferences.ScreenWidth, lLinkButton.FontSize, lLinkButton.FontFamily);
                        lLinkButton.WidthRequest = lSize.Width + Preferences._PaddingLarge * 2;
                    }

                    RxImageButton lDoneButton = null;
                    RxImageButton lTryAnotherButton = null;
                    RxImageButton lTryMyOwnButton = null;
                    // Phones get full-size buttons and other devices small ones. All three wrap
                    // the shared commands, so every rebuilt view runs the same code.
                    if (App.IsPhone)
                    {
                        lDoneButton = FactoryControls.CreateButton(Strings.Get("dashboard.donebutton"), Color.White, RxColors.SIGNIN_LOGIN, _DoneCmd);
                        lTryAnotherButton = FactoryControls.CreateButton(Strings.Get("dashboard.tryanotherbutton"), Color.White, RxColors.REGISTER_BACK, _TryAnotherCmd);
                        lTryMyOwnButton = FactoryControls.CreateButton(Strings.Get("dashboard.illdomyownbutton"), Color.White, RxColors.SIGNIN_PASSWORD, _TryMyOwnCmd);
                    }
                    else
                    {
                        lDoneButton = FactoryControls.CreateSmallButton(Strings.Get("dashboard.donebutton"), Color.White, RxColors.SIGNIN_LOGIN, _DoneCmd);
                        lTryAnotherButton = FactoryControls.CreateSmallButton(Strings.Get("dashboard.tryanotherbutton"), Color.White, RxColors.REGISTER_BACK, _TryAnotherCmd);
                        lTryMyOwnButton = FactoryControls.CreateSmallButton(Strings.Get("dashboard.illdomyownbutton"), Color.White, RxColors.SIGNIN_PASSWORD, _TryMyOwnCmd);
                    }
                    lDoneButton.HorizontalOptions = LayoutOptions.Fill;
                    lTryAnotherButton.HorizontalOptions = LayoutOptions.Fill;
                    lTryMyOwnButton.HorizontalOptions = LayoutOptions.Fill;

                    // Category image name: ct_mental becomes cat_mental, or images/cat-mental on
                    // iOS.
                    string lFileStr = (!App.IOS) ? _CategoryStr.Replace("ct_", "cat_") : "images/" + _CategoryStr.Replace("ct_", "cat-");

                    Image lBuffImage = new Image { Source = RxImageSource.FromFile(lFileStr), HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };

                    // The title goes inside #b# markers, followed by a blank line and then the
                    // description, or the completed text when the buff is done, plus a trailing
                    // newline.
                    String lValueStr = ((!lCompleted) ? "#b#" + lTitle + "#!b#\n\n" + lDescription : "#b#" + lTitle + "#!b#\n\n" + Strings.WMCompleted) + "\n";

                    lBodyFontSize = RxFonts.FontsizeMPlus;
                    // Box the body text is measured against, in uniformly scaled units.
                    double lMaxWidth = ModelSettings.ScaleUniform(900);
                    double lMaxHeight = ModelSettings.ScaleUniform(180);

                    // Colored bar showing the upper-cased text for key dashboard.buffcategory plus
                    // the category without ct_. It is input-transparent and has an empty command.
                    _TitleBar = new RxImageButton
                    {
                        InputTransparent = true,
                        TextPadding = new Thickness((double)Preferences._PaddingLarge, 0),
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Text = Strings.Get("dashboard.buffcategory." + _CategoryStr.Replace("ct_", "")).ToUpper(),
                        TextColor = Color.White,
                        FontFamily = RxFonts.FontnameThick,
                        FontSize = RxFonts.FontsizeMPlus,
                        BackgroundColor = lCategoryColor,
                        HorizontalTextAlignment = TextAlignment.Start,
                        BorderRadius = (int)Preferences._PaddingLarge,
                        Command = new Command((object obj) => { }),
                    };

                    //get font height 
                    if (lTextMeter != null)
                    {
                        Size lSize = lTextMeter.MeasureTextSize(lValueStr, lMaxWidth, lBodyFontSize, RxFonts.FontnameThin);
                        // When the text is too tall, the size is scaled by max height over
                        // measured height and averaged with the old size, so it shrinks by half
                        // the needed amount. For example, size 20 with max 180 and measured 240
                        // gives (15 + 20) / 2 = 17.5.
                        if (lSize.Height > lMaxHeight)
                        {
                            //Reduce scale factor
                            lBodyFontSize = ((((lBodyFontSize * lMaxHeight) / lSize.Height) + lBodyFontSize) * 0.5);
                        }
                    }

                    // The label's font size comes from RxFonts.FontScale: a scale that truncates
                    // to 0 gives FontsizeMPlus, and any other scale gives FontsizeL.
                    lBodyText = FactoryControls.CreateFormattedText(lValueStr, RxFonts.FontnameThin, ((int)RxFonts.FontScale == 0) ? RxFonts.FontsizeMPlus : RxFonts.FontsizeL, RxColors.PANEL_TEXT_COLOR, RxColors.BUFF_LINK2);
                    lBodyText.InputTransparent = true;

                    // Tapping the body opens the link URL through the same steps as the link
                    // button.
                    Command lTapCommand = new Command (() =>
                    {
                        if (!_ButtonPressed)
                        {
                            _ButtonPressed = true;
                            RxStats.LogAction("buttonpressed", "Home.Buff.Link", "", "", "", "");
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                String lUrlStr = lLinkUrl;
                                PopupWebPage lPage = new PopupWebPage(lUrlStr, lUrlStr, false);
                                if (await lPage.IsReady()) await Navigation.PushAsync(lPage);

                                _ButtonPressed = false;
                            });
                        }
                    });

                    Grid lBodyContent = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.StartAndExpand,
                        RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(1, GridUnitType.Star)}
                        },
                        ColumnDefinitions =
                        {
                            new ColumnDefinition
                            {
                                Width = new GridLength(1, GridUnitType.Star)
                            },
                        },
                    };
                    // A transparent button fills the same cell under the label. The label is added
                    // after it and is input-transparent, so taps reach the button, which is
                    // enabled only when there is a link URL.
                    lBodyContent.Children.Add(new Button
                    {
                        BackgroundColor = Color.Transparent,
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Command = lTapCommand,
                        IsEnabled = !String.IsNullOrEmpty(lLinkUrl),
                    }, 0, 0);
                    lBodyContent.Children.Add(lBodyText, 0, 0);
                    // Stacks the tappable body, a spacer, then the tips and read-more buttons
                    // inside the body row.
                    ContentView lBodyContentView = new ContentView
                    {
                        Padding = new Thickness(0, 0),
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Content = new StackLayout()
                        {
                            Children =
                            {
                                lBodyContent,
                                new ContentView{HeightRequest = Preferences._PaddingLarge},
                                lTipsButton, lMoreButton
                            }
                        }
                    };

                    // Children.Add with left, right, top and bottom sets the span: the title and
                    // body cover both columns, and the image covers column 1 across rows 3 to 5.
                    lUserBuffView.Children.Add(_TitleBar, 0, 2, 0, 1);
                    lUserBuffView.Children.Add(lBodyContentView, 0, 2, 2, 3);
                    lUserBuffView.Children.Add(lDoneButton, 0, 3);
                    lUserBuffView.Children.Add(lTryAnotherButton, 0, 4);
                    lUserBuffView.Children.Add(lTryMyOwnButton, 0, 5);
                    lUserBuffView.Children.Add(lBuffImage, 1, 2, 3, 6);

                    // The heading is set again on each buff rebuild, so a language change
                    // refreshes it too.
                    if (_BuffWindow != null)
                    {
                        _BuffWindow.ContentView = lUserBuffView;
                        _BuffWindow.TitleText = Strings.Get("dashboard.todaysbuff.pageheading");
                    }
                    #endregion

                }
            });
        }

        /// <summary>
        /// Reads a bundled file through RxUtils, from the HTML/ folder unless another folder is
        /// given.
        /// </summary>
        public string LoadResource(string pFile, string pFolder = "HTML/")
        {
            return RxUtils.LoadResourceFile(pFile, pFolder);
        }

        /// <summary>
        /// Any open share window is closed both on appearing and on disappearing, so it never
        /// carries over between visits.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_ShareWindow != null && _ShareWindow.IsOpen) _ShareWindow.Close();
            RxStats.LogPage("BrainBuf page");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_ShareWindow != null && _ShareWindow.IsOpen) _ShareWindow.Close();
        }

        /// <summary>
        /// Lets the tab host close the share window; the try-my-own and picker overlays are left as
        /// they are.
        /// </summary>
        public override void ClosePopups()
        {
            if (_ShareWindow != null && _ShareWindow.IsOpen) _ShareWindow.Close();
        }

        /// <summary>
        /// Opens a link from the web view callbacks; calls made while one is in progress return at
        /// once. A mailto link is detected case-insensitively and opened with the lower-cased
        /// string. Anything else becomes an AppHTMLPage using the original string as both file and
        /// URL, pushed only once it reports ready.
        /// </summary>
        public void OpenWindow(string pURLStr)
        {
            Console.WriteLine(GetType() + ".OpenWindow:" + pURLStr);
            if (_IsOpenWindow) return;
            _IsOpenWindow = true;

            Device.BeginInvokeOnMainThread(async () => {

                String lFileStr = "";
                AppHTMLPage lPage = null;
                string lURLStr = pURLStr.ToLower();
                if (lURLStr.Contains("mailto:")) { Device.OpenUri(new Uri(lURLStr)); }
                else
                {
                    lFileStr = pURLStr;
                    lPage = new AppHTMLPage(lFileStr, pURLStr, false);
                }

                if (lPage != null && await lPage.IsReady()) await Navigation.PushAsync(lPage);

                _IsOpenWindow = false;
            });
        }

        /// <summary>
        /// Closes whichever of the three overlays is open and returns true whether or not any was
        /// open.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_TryMyOwnBrainBuff != null && _TryMyOwnBrainBuff.IsVisible) _TryMyOwnBrainBuff.Close();
            if (_SelectOwnBuff != null && _SelectOwnBuff.IsVisible) _SelectOwnBuff.Close();
            if (_ShareWindow != null && _ShareWindow.IsOpen) _ShareWindow.Close();
            return true;
        }
    }
}
