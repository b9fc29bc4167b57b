/*
 * A Xamarin.Forms page that fills the screen with a web view and lays a back button over it. The
 * page can load a web address, or an HTML string read from an embedded resource or downloaded and
 * cached. The constructor only builds the layout; loading starts when the caller awaits IsReady.
 * Each navigation of the web view passes through _Push, which keeps a list of earlier addresses.
 * The back command steps back through that list with Pop, and pops the page itself once the list
 * is empty. While the page is shown, script callbacks let the loaded page open further pages, and
 * PushView and PopView fade one extra view in over the web view and out again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Xamarin.Forms;

using BelmeTix;

using System.Reflection;


using XLabs;

namespace MeldaRa
{
    /// <summary>
    /// Subclasses can override CreateGeneral, Create, CreatePhone, IsReady, RegisterHTMLCallbacks,
    /// RemoveHTMLCallbacks and _LoadFinished to change how the page is built and wired.
    /// </summary>
    public class AppHTMLPage : ContentPage
    {
        public delegate void LoadFinishedDelegate(object sender, EventArgs e);
        /// <summary>
        /// The bool this returns is handed to the navigation args' _Action and decides whether the
        /// web view goes on with the navigation.
        /// </summary>
        public delegate bool NavigationPolicyDelegate(object pSender, XLabs.EventArgs<YoutubeWebView.NavigationPolicyArgs> pArgs);

        #region Properties
        /// <summary>
        /// The address that is loaded now. LoadURL compares new addresses with it to skip reloading
        /// the same one, and empties it to force a reload.
        /// </summary>
        protected string _Url = "";
        /// <summary>
        /// The last HTML string given to LoadHTML. Pop reloads it when the history runs out.
        /// </summary>
        protected string _HTMLStr = "";
        protected string _DecacheStr = "";
        /// <summary>
        /// The base address that relative links in loaded HTML content resolve against.
        /// </summary>
        protected string _BaseUrl = "";

        public YoutubeWebView _WebView;
        protected RxImageButton _ReturnButton;
        protected Label _Title;
        protected Command _ReturnCmd;

        /// <summary>
        /// True when the content comes from an embedded resource. LoadHTML then uses LoadContent
        /// instead of an HtmlWebViewSource.
        /// </summary>
        protected bool _IsResourceUrl = false;
        /// <summary>
        /// IsReady reads this to choose between SetHTMLString and SetUrl.
        /// </summary>
        protected bool _IsHTMLString = false;

        protected String _TitleText = "";
        protected Grid _Layout;
        public Action _LoadFinishedAction;

        public NavigationPolicyDelegate OnNavigationPolicyDelegate;
        public LoadFinishedDelegate OnLoadFinishedDelegate;

        #region Additional
        bool _IsPopup = false;
        /// <summary>
        /// Set while a back action runs, so that quick repeated taps on the back button start only
        /// one.
        /// </summary>
        protected bool _OpeningBack = false;

        /// <summary>
        /// Earlier addresses, with the most recent at the end. The address shown now is not in it.
        /// </summary>
        List<string> _History = new List<string>();
        /// <summary>
        /// The address the web view navigated to last. It moves into _History at the next
        /// navigation.
        /// </summary>
        string _ActiveURLStr = "";

        /// <summary>
        /// Starts one day back, so the five-minute rule in LoadURL never holds back the first load.
        /// </summary>
        private DateTime _LastUpdate = DateTime.Now.AddDays(-1);

        /// <summary>
        /// Guard that lets only one OpenWindow or OpenPdf run at a time. It is cleared when their
        /// main-thread work ends.
        /// </summary>
        bool _IsOpenWindow = false;

        /// <summary>
        /// The one overlay view placed over the web view, or null when there is none.
        /// </summary>
        View _PushView;
        /// <summary>
        /// Set by Pop so that the navigation Pop causes does not put the page just left back into
        /// _History. It also tells LoadURL to keep _HTMLStr.
        /// </summary>
        bool _FromPop = false;
        #endregion

        #endregion

        #region Init
        /// <summary>
        /// Stores the title and address but loads nothing. Callers must await IsReady to start
        /// loading.
        /// </summary>
        public AppHTMLPage(string pTitle, string pUrl, bool pUseHTMLString = false)
        {
            _IsHTMLString = _IsResourceUrl || pUseHTMLString;

            Title = pTitle;
            _TitleText = pTitle;
            _Url = pUrl;
            _IsHTMLString = pUseHTMLString;

            // The page hides the navigation bar because it draws its own back button.
            NavigationPage.SetHasNavigationBar(this, false);

            // CreateGeneral runs before the layout is built. On phones CreatePhone is called,
            // which in this class only calls Create.
            CreateGeneral();

            if (App.IsPhone)
            {
                CreatePhone();
            }
            else
            {
                Create();
            }
        }

        protected virtual void CreateGeneral()
        {

        }

        protected virtual void Create()
        {
            _WebView = new YoutubeWebView() { HorizontalOptions = LayoutOptions.Fill, VerticalOptions = LayoutOptions.Fill };

            // Hides the loading dialog that the Navigating handler shows, then forwards the event
            // to OnLoadFinishedDelegate if one is set.
            _WebView.LoadFinished += (object sender, EventArgs e) =>
            {
                DialogService.HideLoading();
                if (OnLoadFinishedDelegate != null)
                    OnLoadFinishedDelegate(sender, e);
            };

            // Every navigation is recorded through _Push. The loading dialog is shown only for
            // addresses outside Constants.ProductBaseurl that are not file: addresses; for
            // example, an address on another site shows it.
            _WebView.Navigating += (object sender, XLabs.EventArgs<Uri> e) =>
            {
                _Push(e.Value.AbsoluteUri);
                if (!e.Value.AbsoluteUri.ToLower().Contains(Constants.ProductBaseurl) && !e.Value.AbsoluteUri.ToLower().Contains("file:"))
                {
                    DialogService.ShowLoading("");
                }
            };

            // With no delegate, navigation is always allowed. With a delegate, its return value
            // decides. When the args are null, _Action is never called.
            _WebView.NavigationPolicy += (object sender, XLabs.EventArgs<YoutubeWebView.NavigationPolicyArgs> e) =>
             {
                 if (e != null)
                 {
                     if (OnNavigationPolicyDelegate != null)
                     {
                         e.Value._Action(OnNavigationPolicyDelegate(sender, e));
                     }
                     else
                     {
                         e.Value._Action(true);
                     }
                 }
             };

            // A grid with one cell. The web view and the back button share cell 0,0, and the
            // button is drawn on top because it is added later.
            _Layout = new Grid
            {
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.White
            };

            _Layout.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Star),
            });

            _Layout.ColumnDefinitions.Add(new ColumnDefinition()
            {
                Width = new GridLength(1, GridUnitType.Star),
            });

            _Layout.Children.Add(_WebView, 0, 0);

            // On the main thread, steps back in the web history if there is any; otherwise it pops
            // this page. _OpeningBack is cleared only after that work ends.
            _ReturnCmd = new Command((object o) =>
                        {
                            if (_OpeningBack) return;
                            _OpeningBack = true;

                            Device.BeginInvokeOnMainThread(async () =>
                                {
                                    if (_WebView != null)
                                    {
                                        if (HistoryCount > 0)
                                        {
                                            Pop();
                                        }
                                        else
                                        {
                                            Console.WriteLine("Navigation Stack " + Navigation.NavigationStack.Count);
                                            await Navigation.PopAsync();
                                        }
                                    }
                                    _OpeningBack = false;
                                });
                        });

            // Sizes go through ModelSettings.ScaleUniform: a button 64 units square, moved 4 units
            // right and 32 units down.
            double lButtonWidth = ModelSettings.ScaleUniform(64);
            double _DX = ModelSettings.ScaleUniform(4);
            double _DY = ModelSettings.ScaleUniform(32);
            _ReturnButton = new RxImageButton()
            {
                TranslationX = _DX,
                TranslationY = _DY,
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                BorderRadius = 0,
                WidthRequest = lButtonWidth,
                HeightRequest = lButtonWidth,
                Source = RxImageSource.FromFile("icon_arrow_left"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Command = _ReturnCmd
            };
            _Layout.Children.Add(_ReturnButton, 0, 0);

            _Title = new Label()
            {
                TranslationY = _DY,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.White
            };

            Content = _Layout;
        }

        protected virtual void CreatePhone()
        {
            Create();
        }

        /// <summary>
        /// Starts loading the address given to the constructor, as an HTML string or as a plain
        /// address according to _IsHTMLString. Loading runs on after this returns. It always
        /// returns true; OpenWindow awaits it before pushing a new page.
        /// </summary>
        public virtual async Task<bool> IsReady()
        {
            await Task.Delay(10);

            if (_IsHTMLString)
            {
                SetHTMLString(_Url);
            }
            else
            {
                SetUrl(_Url);
            }

            return true;
        }

        /// <summary>
        /// ShowPage and OpenEmail both go to OpenWindow, which handles mailto addresses itself.
        /// rxlog writes the script's text to the console. OnAppearing adds these handlers and
        /// OnDisappearing removes them, so _LoadFinished stays subscribed once while the page is
        /// shown.
        /// </summary>
        protected virtual void RegisterHTMLCallbacks()
        {
            if (_WebView == null)
                return;

            _WebView.RegisterCallback("ShowPage", new Action<string>((string pURLStr) =>
            {
                OpenWindow(pURLStr);
            }));

            _WebView.RegisterCallback("OpenEmail", new Action<string>((string pURLStr) =>
            {
                OpenWindow(pURLStr);
            }));

            _WebView.RegisterCallback("rxlog", new Action<string>((string pURLStr) =>
            {
                Console.WriteLine(pURLStr);
            }));

            _WebView.LoadFinished += _LoadFinished;
        }

        protected virtual void RemoveHTMLCallbacks()
        {
            if (_WebView == null)
                return;

            _WebView.RemoveCallback("ShowPage");
            _WebView.RemoveCallback("OpenEmail");
            _WebView.RemoveCallback("rxlog");

            _WebView.LoadFinished -= _LoadFinished;
        }
        #endregion

        #region Events
        protected override void OnAppearing()
        {
            base.OnAppearing();
            RegisterHTMLCallbacks();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Callbacks are removed on each disappearance so that the next OnAppearing does not
            // subscribe _LoadFinished a second time. A garbage collection is then forced.
            RemoveHTMLCallbacks();
            GC.Collect();
        }


        /// <summary>
        /// Hook for subclasses, run each time the web view finishes loading while the page is
        /// shown. It is empty here.
        /// </summary>
        protected virtual void _LoadFinished(object pObject, EventArgs pArgs)
        {
        }

        #endregion

        #region Commands

        /// <summary>
        /// Only logs the address and holds the _IsOpenWindow guard. The guard is released on the
        /// main thread after 10 ms, so an OpenWindow or OpenPdf call within that time is ignored.
        /// </summary>
        public void OpenPdf(String pUrl)
        {
            if (_IsOpenWindow)
                return;
            _IsOpenWindow = true;

            Console.WriteLine(GetType().ToString() + ".OpenPdf:" + pUrl);

            Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Task.Delay(10);
                        _IsOpenWindow = false;
                    });
        }

        /// <summary>
        /// The address is logged before the guard check, so ignored calls are logged too. The guard
        /// is released after the new page has been pushed, or after the mail handler has opened.
        /// </summary>
        public void OpenWindow(String pURLStr)
        {
            Console.WriteLine(GetType().ToString() + ".OpenWindow:" + pURLStr);

            if (_IsOpenWindow)
                return;
            _IsOpenWindow = true;


            Device.BeginInvokeOnMainThread(async () =>
                    {
                        String lTitleStr = "";
                        AppHTMLPage lPage = null;

                        String lURLStr = pURLStr.ToLower();
                        // A mailto address, in lower case, goes to the system handler and no page
                        // is pushed. Any other address opens a new AppHTMLPage loaded as a plain
                        // address, with the address as its title.
                        if (lURLStr.Contains("mailto:"))
                        {
                            Device.OpenUri(new Uri(lURLStr));
                        }
                        else
                        {
                            lTitleStr = pURLStr;
                            lPage = new AppHTMLPage(lTitleStr, pURLStr, false);
                        }

                        bool lCanPush = lPage != null;
                        if (lCanPush)
                            lCanPush = await lPage.IsReady();

                        if (lCanPush)
                        {
                            await Navigation.PushAsync(lPage);
                        }
                        _IsOpenWindow = false;
                    });
        }

        /// <summary>
        /// Waits 10 ms and returns true; it has no other effect.
        /// </summary>
        public async Task<bool> OpenTwitter(string pUrl)
        {
            await Task.Delay(10);

            return true;
        }

        #region Misc
        /// <summary>
        /// True when the App assembly embeds a resource at the path RxUtils.GetResourceStreamPath
        /// builds from the file name and folder.
        /// </summary>
        public bool IsResourceUrl(string pFile, string pFolder = "HTML/")
        {
            return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(RxUtils.GetResourceStreamPath(pFile, pFolder)) != null;
        }

        public String ReadFromResource(string pFile, string pFolder = "HTML/")
        {
            return RxUtils.LoadResourceFile(pFile, pFolder);
        }

        public async Task<string> ReadFromInteret(string pUrl)
        {
            string lFile = pUrl.Replace("http://", "").Replace("https://", "").Replace(" ", "_").Replace("/", "_").Replace("\\", "_").Replace("&", "_").Replace("?", "_");

            RxWebBlobReader _Reader = new RxWebBlobReader(lFile, Preferences.EnableHTMLCache);
            // Cached copies last 0 days in the simulator and 1 day elsewhere.
            _Reader._CacheDurationInDays = App.Simulator ? 0 : 1;
            _Reader._ProgressChangedAction = new Action<double>((double pV) =>
            {
            });

            // A cache-clearing parameter, joined with & when the address already has a query and
            // with ? when it has none. Its value is the seconds since midnight, so at 01:00:00 it
            // is ?cclear=3600.
            string lCacheClearStr = (pUrl.Contains("?") ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds;

            // A failed load returns an empty string, and LoadHTML then shows an empty page.
            if (await _Reader.Load(pUrl, lCacheClearStr))
            {
                return _Reader.GetUTF8Str();
            }
            else {
                return "";
            }
        }
        #endregion
        #endregion

        #region Prestacks
        /// <summary>
        /// A null view is ignored, and so is any call while _Layout is null. A second push while an
        /// overlay exists raises an alert and changes nothing. The view covers every row and
        /// column. When pTicks is above zero, it fades in over pTicks milliseconds and the grid
        /// takes no input until the fade ends.
        /// </summary>
        public void PushView(View pView, int pTicks = 600)
        {
            if (pView != null)
            {
                if (_PushView != null)
                {
                    DialogService.Alert("GUI Error", "Can not push more than one View over OmroepHTMLPage");
                    return;
                }

                if (_Layout != null)
                {
                    _PushView = pView;
                    _Layout.Children.Add(_PushView, 0, _Layout.ColumnDefinitions.Count, 0, _Layout.RowDefinitions.Count);

                    if (pTicks > 0)
                    {
                        _PushView.Opacity = 0;
                        _Layout.InputTransparent = true;
                        Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _PushView.FadeTo(1, (uint)pTicks);
                                    _Layout.InputTransparent = false;

                                });
                    }
                }
            }
        }

        /// <summary>
        /// pView is only checked for null; the view removed is always _PushView. With a fade,
        /// _PushView is cleared only when the fade ends, so a PushView during the fade raises the
        /// alert.
        /// </summary>
        public void PopView(View pView, int pTicks = 600)
        {
            if (pView != null)
            {
                if (_PushView == null)
                {
                    DialogService.Alert("GUI Error", "Can not pop undefined View");
                    return;
                }

                if (_Layout != null)
                {
                    if (pTicks > 0)
                    {
                        _Layout.InputTransparent = true;
                        Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _PushView.FadeTo(0, (uint)pTicks);
                                    _Layout.Children.Remove(_PushView);
                                    _Layout.InputTransparent = false;
                                    _PushView = null;
                                });
                    }
                    else
                    {
                        _Layout.Children.Remove(_PushView);
                        _PushView = null;
                    }
                }
            }
        }
        #endregion

        #region Extensions

        /// <summary>
        /// Removes the back button whatever the value is. When the page is a popup and an overlay
        /// exists, the overlay is added to the grid again.
        /// </summary>
        void InitPopup(bool pIsPopup)
        {
            if (_Layout != null)
            {
                _Layout.Children.Remove(_ReturnButton);
                if (pIsPopup && _PushView != null)
                {
                    _Layout.Children.Add(_PushView, 0, _Layout.ColumnDefinitions.Count, 0, _Layout.RowDefinitions.Count);
                }
            }
        }

        public bool IsPopup
        {
            get
            {
                return _IsPopup;
            }
            set
            {
                _IsPopup = value;
                InitPopup(value);
            }
        }

        public int HistoryCount
        {
            get { return _History.Count; }
        }

        /// <summary>
        /// The previous address goes into the history only when it is not empty, the navigation
        /// does not come from Pop, and the new address differs from it. For example, with A shown,
        /// going to B gives history [A] with B shown, and going to B again changes nothing.
        /// </summary>
        public void _Push(string pUrl)
        {
            if (!string.IsNullOrEmpty(_ActiveURLStr))
            {
                if (!_FromPop && _ActiveURLStr != pUrl)
                    _History.Add(_ActiveURLStr);
            }
            _FromPop = false;

            _ActiveURLStr = pUrl;
        }

        /// <summary>
        /// Takes the newest history entry and reloads it by force. A second Pop before that
        /// navigation reaches _Push is ignored. Example: HTML content at address X, then A, then B
        /// gives history [X, A]. Pop loads A; a further Pop empties the history and, when _HTMLStr
        /// is set, rebuilds the HTML content instead of loading X.
        /// </summary>
        public void Pop()
        {
            if (_History.Count > 0)
            {
                if (!_FromPop)
                {
                    string lNext = _History[_History.Count - 1];
                    _History.RemoveAt(_History.Count - 1);

                    _FromPop = true;
                    if (_History.Count > 0)
                    {
                        LoadURL(lNext, true);
                    }
                    else if (!string.IsNullOrEmpty(_HTMLStr))
                    {
                        LoadHTML(_HTMLStr, true);
                    }
                    else {
                        LoadURL(lNext, true);
                    }

                    Console.WriteLine("setting html source" + _ActiveURLStr);
                    GC.Collect();
                }
            }
        }

        /// <summary>
        /// Also empties the current address, so the next navigation adds nothing to the history.
        /// </summary>
        public void ClearHistory()
        {
            _History.Clear();
            _ActiveURLStr = "";
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Skips the load when the web view already holds exactly this HTML and the load is not
        /// forced. The check only sees content set through Source.
        /// </summary>
        protected void LoadHTML(String pHTMLStr, bool pForced = false)
        {
            HtmlWebViewSource tWebSource = _WebView.Source as HtmlWebViewSource;
            //check for exactly the same HTML content
            if (tWebSource != null && tWebSource.Html == pHTMLStr && !pForced)
                return;


            _HTMLStr = pHTMLStr;
            if (_IsResourceUrl)
            {
                // Resource content is loaded with LoadContent and _BaseUrl, which SetHTMLString
                // takes from the platform IBaseUrl service, so that relative files inside the app
                // can resolve.
                _WebView.LoadContent(pHTMLStr, _BaseUrl);
            }
            else
            {
                _WebView.Source = new HtmlWebViewSource()
                {
                    Html = pHTMLStr,
                    BaseUrl = _BaseUrl
                };
            }
        }

        /// <summary>
        /// The address check ignores case. For example, the same address loaded 2 minutes ago and
        /// not forced keeps _Url and is not reloaded; after 6 minutes _Url is emptied and the page
        /// reloads.
        /// </summary>
        protected void LoadURL(String pURLStr, bool pForceFlag = false)
        {
            //Allow later loading after 5 minutes or when forced
            if (string.Compare(_Url, pURLStr, true) == 0)
                if (((DateTime.Now - _LastUpdate).TotalSeconds > 300) || pForceFlag)
                    _Url = "";

            // Clearing the stored HTML means Pop will not fall back to an old HTML string after a
            // plain URL load. A load from Pop keeps it, so the last step back rebuilds the HTML page.
            if (!_FromPop)
                _HTMLStr = "";

            //check for exactly the same URL 
            if (string.Compare(_Url, pURLStr, true) != 0)
            {
                // Setting Source starts the navigation, and the Navigating handler then records it
                // in the history.
                _WebView.Source = new UrlWebViewSource()
                {
                    Url = pURLStr
                };
                _LastUpdate = DateTime.Now;
                _Url = pURLStr;
            }

        }


        /// <summary>
        /// Works out the full address: a resource name stays as it is, an empty one becomes
        /// about:blank, and one without http: or https: is prefixed with Constants.ProductBaseurl;
        /// for example, news.html becomes the product base address plus news.html. The content is
        /// read on the main thread and then passed to LoadHTML.
        /// </summary>
        public void SetHTMLString(String pUrl)
        {
            bool _IsRes = IsResourceUrl(pUrl);
            _Url = _IsRes ? pUrl : String.IsNullOrEmpty(pUrl) ? "about:blank" : (!pUrl.ToLower().Contains("http:") && !pUrl.ToLower().Contains("https:")) && !_IsRes ? Constants.ProductBaseurl + pUrl : pUrl;
            _BaseUrl = _IsRes ? DependencyService.Get<IBaseUrl>().Get() : RxUtils.GetBaseURL(_Url);
            _DecacheStr = _Url.Contains(Constants.ProductBaseurl) ? (pUrl.Contains("?") ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds : "";

            // Set before the main-thread reading starts, because both that reading and LoadHTML
            // check _IsResourceUrl.
            _IsResourceUrl = _IsRes;
            _IsHTMLString = true;

            //Asynchronous loading of HTML string
            Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (_IsResourceUrl)
                        {
                            _HTMLStr = ReadFromResource(_Url);
                        }
                        else {
                            _HTMLStr = await ReadFromInteret(_Url);
                        }

                        await Task.Delay(100);
                        LoadHTML(_HTMLStr);
                    });
        }

        /// <summary>
        /// Resources are read and shown as HTML strings, so they go through SetHTMLString. Other
        /// addresses are resolved the same way as there and then loaded directly.
        /// </summary>
        public void SetUrl(String pUrl)
        {
            bool _IsRes = IsResourceUrl(pUrl);
            if (_IsRes)
            {
                SetHTMLString(pUrl);
                return;
            }

            // The address is kept in a local: LoadURL compares it with _Url, the address shown now,
            // and sets _Url itself when it loads.
            string lUrl = String.IsNullOrEmpty(pUrl) ? "about:blank" : (!pUrl.ToLower().Contains("http:") && !pUrl.ToLower().Contains("https:")) && !_IsRes ? Constants.ProductBaseurl + pUrl : pUrl;
            _BaseUrl = RxUtils.GetBaseURL(lUrl);
            _DecacheStr = lUrl.Contains(Constants.ProductBaseurl) ? (pUrl.Contains("?") ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds : "";

            _IsResourceUrl = false;
            _IsHTMLString = false;

            LoadURL(lUrl);
        }
        #endregion
    }
}
