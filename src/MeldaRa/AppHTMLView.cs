/*
 * Shows a web page inside a Xamarin.Forms view, either from a remote address or as an HTML string
 * read from an embedded resource or downloaded, and keeps its own back history. Every Navigating
 * event goes through _Push, which records the previous address in _History. The return command
 * calls Pop to step back through that list and pops the navigation page only once the list is
 * empty. OnAppearing registers the script callbacks and loads _Url, and OnDisappearing removes
 * them, so the two are meant to be called in pairs. SetUrl and SetHTMLString resolve relative
 * addresses against Constants.ProductBaseurl and then hand off to LoadURL or LoadHTML, which share
 * _Url, _HTMLStr and _FromPop with the history code.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MeldaRa
{
	public class AppHTMLView : ContentView
	{
		protected BelmeTix.YoutubeWebView _WebView;
        protected BelmeTix.RxImageButton _ReturnButton;
		protected Label _Title;
		protected Command _ReturnCmd;
		/// <summary>
		/// Address last loaded by LoadURL. Until the first load it holds the constructor argument,
		/// which OnAppearing passes to SetUrl or SetHTMLString.
		/// </summary>
		protected string _Url = "";
		/// <summary>
		/// Markup last shown by LoadHTML. When Pop empties the history it reloads this markup if it
		/// is non-empty, and falls back to a URL load otherwise.
		/// </summary>
		protected string _HTMLStr = "";
		protected string _DecacheStr = "";
		protected string _BaseUrl = "";
		protected bool _IsResourceUrl;
		protected bool _IsHTMLString;

		List<string> _History = new List<string>();
		protected string _TitleText;

		string _ActiveURLStr = "";
		/// <summary>
		/// Starts a day in the past, so LoadURL treats the first load of the constructor's address
		/// as older than five minutes and loads it instead of skipping it.
		/// </summary>
		DateTime _LastUpdate = DateTime.Now.AddDays(-1);

		protected Grid _Layout;

		public AppHTMLView(string pTitle, string pUrl, bool pUseHTMLString = false)
		{
			
			_IsHTMLString = _IsResourceUrl | pUseHTMLString;

			_TitleText = pTitle;
			_Url = pUrl;
			_IsHTMLString = pUseHTMLString;

			NavigationPage.SetHasNavigationBar(this, false);
			if (App.IsPhone)
			{
				CreatePhone();
			}
			else
			{
				Create();
			}
		}

		protected virtual void Create()
		{
			_WebView = new BelmeTix.YoutubeWebView
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			_WebView.LoadFinished += (object sender, EventArgs e) =>
			{
                // Hides the loading indicator that the Navigating handler shows for outside
                // addresses.
                BelmeTix.DialogService.HideLoading();
				if (this.OnLoadFinishedDelegate != null)
				{
					OnLoadFinishedDelegate(sender, e);
				}
			};
			_WebView.Navigating += (object sender, XLabs.EventArgs<Uri> e) =>
			{
				// Every navigation, including ones started by Pop, passes through _Push; _Push
				// skips recording when _FromPop is set.
				_Push(e.Value.AbsoluteUri);

				// The indicator is shown only for addresses outside the product site and outside
				// local files, because only those go over the network.
				if (!(e.Value.AbsoluteUri.ToLower().Contains(Constants.ProductBaseurl) || e.Value.AbsoluteUri.ToLower().Contains("file:")))
				{
                    BelmeTix.DialogService.ShowLoading("");
				}

			};
			_WebView.NavigationPolicy += (object sender, XLabs.EventArgs<BelmeTix.YoutubeWebView.NavigationPolicyArgs> e) =>
			{
				if (e != null)
				{
					if (this.OnNavigationPolicyDelegate != null)
					{
						// The delegate's answer is passed to _Action to allow or block the
						// navigation; with no delegate every navigation is allowed.
						e.Value._Action(this.OnNavigationPolicyDelegate(sender, e));
					}
					else
					{
						e.Value._Action(true);
					}
				}
			};

			_Layout = new Grid
			{
				Padding = 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = Color.White,

				RowDefinitions = { new RowDefinition { Height = new GridLength(1, GridUnitType.Star) } },
				ColumnDefinitions = {
					new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
				}
			};

			_Layout.Children.Add(_WebView, 0, 0);

			_ReturnCmd = new Command((o) =>
			{
				// The flag drops repeated taps while the back step below is still running on the
				// main thread.
				if (_OpeningBack) return;

				_OpeningBack = true;

				Device.BeginInvokeOnMainThread(async () =>
				{
					if (_WebView != null)
					{
						// The view's own history is unwound first, and the page is popped from the
						// navigation stack only when no history is left.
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

            // These are a 64-unit button offset 4 across and 32 down, scaled for the device.
            double lSize = BelmeTix.ModelSettings.ScaleUniform(64);
            double lMSize = BelmeTix.ModelSettings.ScaleUniform(4);
            double lTopSize = BelmeTix.ModelSettings.ScaleUniform(32);

            _ReturnButton = new BelmeTix.RxImageButton
			{

				TranslationX = lMSize,
				TranslationY = lTopSize,
				BackgroundColor = Color.Transparent,
				BorderWidth = 0,
				BorderRadius = 0,
				WidthRequest = lSize,
				HeightRequest = lSize,
				Source = BelmeTix.RxImageSource.FromFile("icon_arrow_left"),
				HorizontalOptions = LayoutOptions.Start,
				VerticalOptions = LayoutOptions.Start,
				Command = _ReturnCmd
			};

			_Title = new Label
			{
				TranslationY = lTopSize,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Start,
				HorizontalTextAlignment = TextAlignment.Center,
				VerticalTextAlignment = TextAlignment.Center,
				TextColor = Color.White
			};

			this.Content = _Layout;


		}

		protected virtual void CreatePhone()
		{
			Create();
		}


		protected virtual void RegisterHTMLCallbacks()
		{
			if (_WebView == null) return;

			// "ShowPage" and "OpenEmail" both go to OpenWindow, which tells mail links apart from
			// pages by the mailto: prefix.
			_WebView.RegisterCallback("ShowPage", (string pURLStr) =>
			{
				OpenWindow(pURLStr);
			});

			_WebView.RegisterCallback("OpenEmail", (string pURLStr) =>
			{
				OpenWindow(pURLStr);
			});

			_WebView.RegisterCallback("rxlog", (string pURLStr) =>
			{
				Console.WriteLine(pURLStr);
			});
			// Registration and removal are kept symmetric so that repeated appear/disappear cycles
			// do not stack handlers.
			_WebView.LoadFinished += _LoadFinished;

		}

		protected virtual void RemoveHTMLCallbacks()
		{
			if (_WebView == null) return;

			_WebView.RemoveCallback("ShowPage");
			_WebView.RemoveCallback("OpenEmail");
			_WebView.RemoveCallback("rxlog");
			_WebView.LoadFinished -= _LoadFinished;
		}

		public void OnAppearing()
		{
			// Callbacks are registered before loading so scripts on the page can reach them as
			// soon as it runs.
			RegisterHTMLCallbacks();
			if (_IsHTMLString)
			{
				SetHTMLString(_Url);
				return;
			}
			SetUrl(_Url);
		}

		public void OnDisappearing()
		{

			RemoveHTMLCallbacks();

			GC.Collect();
		}

		protected void _LoadFinished(object pObject, EventArgs pArgs)
		{
		}


		public delegate void LoadFinishedDelegate(object sender, EventArgs e);
		public System.Action _LoadFinishedAction;

		public delegate bool NavigationPolicyDelegate(object pSender, XLabs.EventArgs<BelmeTix.YoutubeWebView.NavigationPolicyArgs> pArgs);
		public NavigationPolicyDelegate OnNavigationPolicyDelegate;
		public LoadFinishedDelegate OnLoadFinishedDelegate;

		public void OpenPdf(string pUrl)
		{
			// The flag is cleared 10 ms later on the main thread; calls made before then are
			// ignored.
			if (_IsOpenWindow)
				return;

			_IsOpenWindow = true;

			Console.WriteLine(GetType() + ".OpenPdf:" + pUrl);

			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(10);

				_IsOpenWindow = false;

			});
		}

		public void OpenWindow(string pURLStr)
		{
			Console.WriteLine(GetType() + ".OpenWindow:" + pURLStr);

			// While a page is still being opened, further requests are dropped until the flag is
			// cleared at the end of the main-thread work.
			if (_IsOpenWindow)
				return;

			_IsOpenWindow = true;

			Device.BeginInvokeOnMainThread(async () =>
			{
				string lTitle = "";

				AppHTMLPage lPage = null;

				var lURLStr = pURLStr.ToLower();
				// The address is lowercased before the check, so the Uri handed to the system is
				// the lowercased form.
				if (lURLStr.Contains("mailto:"))
				{
					Device.OpenUri(new Uri(lURLStr));
				}
				else
				{
					lTitle = pURLStr;
					lPage = new AppHTMLPage(lTitle, pURLStr, false);
				}

				var lOpen = lPage != null;
				if (lOpen)
				{
					// The page is pushed only when its IsReady task reports true.
					lOpen = await lPage.IsReady();
				}
				if (lOpen)
				{
					await Navigation.PushAsync(lPage);
				}

				_IsOpenWindow = false;
			});


		}

		bool _IsPopup;
		public bool IsPopup
		{
			get { return _IsPopup; }
			set
			{
				_IsPopup = value;
				// Changing the setting removes the return button and, for a popup, adds any
				// overlay view to the layout again.
				InitPopup(value);
			}
		}

		bool _OpeningBack;
		bool _IsOpenWindow;

		public void RxLog(string pStr)
		{
			Console.WriteLine(GetType() + ".rxlog:" + pStr);
		}
		public async Task<bool> OpenTwitter(string pUrl)
		{
			await Task.Delay(10);
			return true;
		}


		public bool IsResourceUrl(string pFile, string pFolder = "HTML/")
		{
			// A resource exists when the assembly containing App yields a stream for the path
			// built from the folder and file name.
			return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream(BelmeTix.RxUtils.GetResourceStreamPath(pFile, pFolder)) != null;
		}

		public string ReadFromResource(string pFile, string pFolder = "HTML/")
		{
			var lStr = BelmeTix.RxUtils.LoadResourceFile(pFile, pFolder);
			return lStr;
		}

		public async Task<string> ReadFromInteret(string pUrl)
		{
			var lFileName = pUrl.Replace("http://", "").Replace("https://", "").Replace(" ", "_").Replace("/", "_").Replace("\\", "_").Replace("&", "_").Replace("?", "_");
            var _Reader = new BelmeTix.RxWebBlobReader(lFileName, BelmeTix.Preferences.EnableHTMLCache);
			// In the simulator the cache lasts zero days; elsewhere it lasts one day.
			_Reader._CacheDurationInDays = App.Simulator ? 0 : 1;
			_Reader._ProgressChangedAction = (double pV) =>
			{
			};
			// Adds seconds since midnight as cclear, using & when the address already has a query,
			// so that each request differs. A failed load returns "".
			var lParm = ((pUrl.Contains("?")) ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds;
			var lSuccess = await _Reader.Load(pUrl, lParm);
			var lStr = (lSuccess) ? _Reader.GetUTF8Str() : "";

			return lStr;
		}

		public void PushView(View pView, int pTicks = 600)
		{
			if (pView != null)
			{

				if (_PushView != null)
				{
                    BelmeTix.DialogService.Alert("GUI Error", "Can not push more than one View over OmroepHTMLPage");
					return;
				}
				if (_Layout != null)
				{
					_PushView = pView;

					// The overlay spans every row and column, so in the single-cell grid it covers
					// the whole web view.
					_Layout.Children.Add(_PushView, 0, _Layout.ColumnDefinitions.Count, 0, _Layout.RowDefinitions.Count);

					// During the fade-in the layout ignores input. With pTicks of zero or less the
					// view is added at its current opacity with no animation.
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

		public void PopView(View pView, int pTicks = 600)
		{
			// The argument is only checked for null; the view removed is always the stored
			// _PushView.
			if (pView != null)
			{
				if (_PushView == null)
				{
                    BelmeTix.DialogService.Alert("GUI Error", "Can not pop undefined View");
					return;
				}

				if (_Layout != null)
				{

					// Here pTicks decides only between an animated removal and an immediate one.
					if (pTicks > 0)
					{
						_Layout.InputTransparent = true;
						Device.BeginInvokeOnMainThread(async () =>
						{
							await _PushView.FadeTo(0, 600);

							_Layout.Children.Remove(_PushView);
							_Layout.InputTransparent = false;

							_PushView = null;

						});

						return;
					}

					_Layout.Children.Remove(_PushView);

					_PushView = null;
				}
			}
		}
		private View _PushView;
		bool _FromPop;

		private void InitPopup(bool pIsPopup)
		{
			if (_Layout != null)
			{
				_Layout.Children.Remove(_ReturnButton);

				// The overlay is added again only when the view is a popup and an overlay has
				// already been pushed.
				if (pIsPopup && _PushView != null)
				{
					_Layout.Children.Add(_PushView, 0, _Layout.ColumnDefinitions.Count, 0, _Layout.RowDefinitions.Count);
				}
			}
		}
		public int HistoryCount
		{
			get { return _History.Count; }
		}

		public void _Push(string pUrl)
		{
			// Example: after visiting A, B and C, _ActiveURLStr is C and _History is [A, B]. The
			// navigation that follows a Pop is not recorded because _FromPop is set.
			if (!string.IsNullOrEmpty(_ActiveURLStr) && !_FromPop && _ActiveURLStr != pUrl)
			{
				_History.Add(_ActiveURLStr);
			}
			_FromPop = false;
			_ActiveURLStr = pUrl;
		}

		public void Pop()
		{

			// Checking _FromPop blocks a second Pop until the Navigating event of the first one
			// has reached _Push.
			if (_History.Count > 0 && !_FromPop)
			{
				var lPrev = _History[_History.Count - 1];
				_History.RemoveAt(_History.Count - 1);
				_FromPop = true;

				// From [A, B], Pop loads B and leaves [A]. The next Pop empties the list and
				// restores the original HTML string if one was stored, or loads A.
				if (_History.Count > 0)
				{
					LoadURL(lPrev, true);
				}
				else
				{
					if (!string.IsNullOrEmpty(_HTMLStr))
					{
						LoadHTML(_HTMLStr, true);
					}
					else
					{
						LoadURL(lPrev, true);
					}
				}

				Console.WriteLine("setting html source" + _ActiveURLStr);
				GC.Collect();
			}
		}

		public void ClearHistory()
		{
			_History.Clear();
			// Clearing the active address means the next navigation adds nothing to the history.
			_ActiveURLStr = "";
		}


		protected void LoadHTML(string pHTMLStr, bool pForced = false)
		{
			var lSource = _WebView.Source as HtmlWebViewSource;
			if (lSource != null)
			{
				// The same markup is not reloaded unless pForced is set, as it is by Pop.
				if (lSource.Html == pHTMLStr && !pForced)
				{
					return;
				}
			}

			_HTMLStr = pHTMLStr;
			// Resource pages are loaded through LoadContent with the platform base URL so that
			// links to bundled files resolve.
			if (_IsResourceUrl)
			{
				_WebView.LoadContent(pHTMLStr, _BaseUrl, true);
			}
			else
			{
				_WebView.Source = new HtmlWebViewSource { Html = pHTMLStr, BaseUrl = _BaseUrl };
			}
		}
		protected void LoadURL(string pURLStr, bool pForceFlag = false)
		{
			if (string.Compare(_Url, pURLStr, true) == 0)
			{
				// The same address (ignoring case) is reloaded only when it was last loaded more
				// than 300 seconds ago or pForceFlag is set; clearing _Url makes the check below
				// pass.
				if ((DateTime.Now - _LastUpdate).TotalSeconds > (5 * 60) || pForceFlag)
				{
					_Url = "";
				}
			}

			// A URL load drops any stored markup so a later Pop does not restore the old HTML
			// string. A load from Pop keeps it, so the last step back rebuilds the HTML page.
			if (!_FromPop)
			{
				_HTMLStr = "";
			}
			if (string.Compare(_Url, pURLStr, true) != 0)
			{
				_WebView.Source = new UrlWebViewSource { Url = pURLStr };
				_LastUpdate = DateTime.Now;
				_Url = pURLStr;
			}
		}

		public void SetHTMLString(string pUrl)
		{
			var lIsResource = IsResourceUrl(pUrl, "HTML/");
			// Resources keep their name, an empty address becomes about:blank, and an address
			// without http: or https: is prefixed, so "a.html" becomes Constants.ProductBaseurl +
			// "a.html".
			_Url = (lIsResource) ? pUrl : string.IsNullOrEmpty(pUrl) ? "about:blank" : !(pUrl.ToLower().Contains("http:") || pUrl.ToLower().Contains("https:")) && !lIsResource ? Constants.ProductBaseurl + pUrl : pUrl;
			// A resource takes its base URL from the platform's IBaseUrl service; any other page
			// derives it from the resolved address.
			_BaseUrl = (lIsResource) ? DependencyService.Get<BelmeTix.IBaseUrl>().Get() : BelmeTix.RxUtils.GetBaseURL(_Url);
			_DecacheStr = _Url.Contains(Constants.ProductBaseurl) ? ((pUrl.Contains("?")) ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds : "";
			_IsResourceUrl = lIsResource;

			_IsHTMLString = true;
			// The content is read on the main thread and shown through LoadHTML after a 100 ms
			// delay. A download that fails yields "" as the markup.
			Device.BeginInvokeOnMainThread(async () =>
			{
				if (_IsResourceUrl)
				{
					_HTMLStr = ReadFromResource(_Url, "HTML/");
				}
				else
				{
					_HTMLStr = await ReadFromInteret(_Url);
				}
				await Task.Delay(100);
				LoadHTML(_HTMLStr);
			});

		}
		public void SetUrl(string pUrl)
		{
			// Embedded resources are always shown as HTML strings, so they are passed on to
			// SetHTMLString.
			var lIsResource = IsResourceUrl(pUrl, "HTML/");
			if (lIsResource)
			{
				SetHTMLString(pUrl);
				return;
			}

			// The address is kept in a local: LoadURL compares it with _Url, the address shown now,
			// and sets _Url itself when it loads.
			var lUrl = string.IsNullOrEmpty(pUrl) ? "about:blank" : !(pUrl.ToLower().Contains("http:") || pUrl.ToLower().Contains("https:")) && !lIsResource ? Constants.ProductBaseurl + pUrl : pUrl;
			_BaseUrl = BelmeTix.RxUtils.GetBaseURL(lUrl);
			_DecacheStr = lUrl.Contains(Constants.ProductBaseurl) ? ((pUrl.Contains("?")) ? "&cclear=" : "?cclear=") + DateTime.Now.TimeOfDay.TotalSeconds : "";
			_IsResourceUrl = false;
			_IsHTMLString = false;

			LoadURL(lUrl);

		}
	}
}
