/*
 * Startup page that shows splash HTML in a web view and runs the mStates state machine to load
 * data, try an automatic sign-in and then push the next page. The constructor stores the instance
 * in the static _This, registers the states, and builds the view. OnAppearing starts the machine
 * through Open, and OnDisappearing asks it to stop through Close. Callbacks from the web view set
 * flags for page load and animation end, and the states poll those flags. The static helpers reach
 * the page through _This, so they log an error or return fallback HTML if no page has been
 * constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Reflection;
using BelmeTix;

namespace MeldaRa
{
	public partial class RxInitPage : ContentPage
	{
		const int FADEOUT_DELAY = 4;
		/// <summary>
		/// These start empty. StateInit fills _SplashHTMLStr from an embedded resource when it is
		/// still empty, and the static getters below return the other two.
		/// </summary>
		public string _SplashHTMLStr = @"";
		public string _LoadingHTMLStr = @"";
		public string _WebViewHeaderHTMLStr = @"";

		// --- vars ---
		public RxStateList mStates = new RxStateList("RxInitPage");
		/// <summary>
		/// Each constructor overwrites this, so the static helpers act on the page constructed most
		/// recently.
		/// </summary>
		static RxInitPage _This = null;
		public static RxInitPage Instance { get { return _This; } }
		/// <summary>
		/// Re-entry guard for sign-up. Every return path and the catch block clear it, so a failed
		/// attempt does not block the next one.
		/// </summary>
		private bool _IsBusy = false;
		/// <summary>
		/// Static, so these are shared by all instances. The OnAnimateEnd callback sets them, and
		/// LoadHTML clears them before a new page loads.
		/// </summary>
		protected static bool _AnimateInFinished = false;
		protected static bool _AnimateOutFinished = false;
		bool _IsClosing = false;
		private YoutubeWebView _WebView = null;
		/// <summary>
		/// Set by the web view's LoadFinished event and cleared by LoadHTML. Progress injects
		/// nothing while this is false.
		/// </summary>
		bool _LoadingPageFinished = false;
		RxLabel _Title = null;
		/// <summary>
		/// The last clamped progress value sent to the page. The waiting states average it toward a
		/// target on each tick.
		/// </summary>
		double _CurrentProgress = 0.0;
		AppHTMLPage _CurrentPage = null;
		bool _AutoLoginBusy = false;
		bool _AutoLoginSuccess = false;
		float _LastBusyTime = 0;

		// --- create ---
		public RxInitPage()
		{
			// _This is assigned before the states and the view are built, so static callers
			// already see this page while they are set up.
			_This = this;
			InitStates();
			Create();
		}

		private async Task<bool> CreateAccount(Account account)
		{
			return await AccountService.Instance.Register(account);
		}

		private async Task<bool> SignIn(Account pAccount)
		{
			return await AccountService.Instance.Login(pAccount);
		}

		/// <summary>
		/// Executes the SignUpUserCommand action when the SignUpUser command is invoked.
		/// </summary>
		private async Task<bool> ExecuteSignUpUserCommand(string pFirstName, string pLastName, string pUserName, string pEmail, string pPasswordStr)
		{
			// A second call while one is running returns false at once and shows nothing.
			if (_IsBusy)
			{
				return false;
			}			
			_IsBusy = true;

			var newAccount = new Account
			{
				Username = pUserName,
				Password = pPasswordStr,
				Email = pEmail,
				Name = pFirstName,
				SurName = pLastName,
				Language = App.Instance.Language
			};
			try
			{
				//checking the internet connection
				DialogService.ShowLoading(Strings.CreatingAccount);
				// Without a connection the method returns false silently; only a failed register
				// or login shows an alert.
				if (App.Instance.CheckInternet())
				{				
					// Registration comes first. Only after it succeeds is the same account logged
					// in, and each failure hides the loading dialog and alerts with its own
					// localized message.
					if (await this.CreateAccount(newAccount))
					{
						// signing in the user
						AccountService.Instance._IsAccountCreated = true;
						if (await this.SignIn(newAccount))
						{
							DialogService.HideLoading();
							_IsBusy = false;
							return true;
						}
						else
						{
							_IsBusy = false;
							DialogService.HideLoading();
							DialogService.Alert(Strings.ErrorTitle, Strings.Get("springSecurity.errors.login.fail"));
							return false;
						}
					}
					else
					{
						_IsBusy = false;
						DialogService.HideLoading();
						DialogService.Alert(Strings.ErrorTitle, Strings.Get("registerCommand.username.unique"));
						return false;
					}
				}
				else
				{
					_IsBusy = false;
					DialogService.HideLoading();
					return false;
				}
			}
			catch (Exception e)
			{
				_IsBusy = false;
				DialogService.HideLoading();
				// Any exception is reported and turned into false, so callers only ever receive
				// true or false.
				RxInsights.Report(e);
				return false;
			}
		}

		// --- interface ---
		protected override void OnAppearing()
		{
			base.OnAppearing();
			Open();
		}

		// --- interface ---
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			Close();
			GC.Collect();
		}

		public async void Return()
		{
			await Navigation.PopAsync();
		}

		public void Open()
		{
			// Starts the machine only when it is not already running, so showing the page again
			// does not restart it. Clearing _IsClosing lets a later Close act again.
			if (mStates.IsRunning() == false)
			{
				mStates.Start(500);
				_IsClosing = false;
			}
		}

		public void Close()
		{
			// Repeated Close calls send StateStopTimer only once, until Open resets the flag.
			if (_IsClosing)
			{
				return;
			}
			_IsClosing = true;
			mStates.Request("StateStopTimer");
		}

		public string LoadResource(string pFile, string pFolder = "HTML/")
		{
			string lHTMLStr = RxUtils.LoadResourceFile(pFile, pFolder);
			return lHTMLStr;
		}

		public void ListResourceFiles()
		{
			// Writes every embedded resource name in this assembly to the console, which shows the
			// exact names LoadResource expects.
			foreach (string name in typeof(RxInitPage).GetTypeInfo().Assembly.GetManifestResourceNames())
			{
				Console.WriteLine(name);
			}
		}

		public void LoadHTML(string pHTMLStr)
		{		
			// If the web view already holds exactly this HTML, nothing is reloaded and the flags
			// keep their values, so states waiting on an animation are not reset.
			HtmlWebViewSource norm = _WebView.Source as HtmlWebViewSource;
			if (norm != null)
			{
				if (norm.Html == pHTMLStr)
				{
					// page loaded
					return;
				}
			}
			// The base URL comes from the platform's IBaseUrl implementation, so relative links in
			// the HTML resolve against it.
			string lBaseURLStr =  DependencyService.Get<IBaseUrl>().Get();		
			// Clearing these flags makes Progress and the page-transition states wait for the new
			// page to load and animate in.
			_LoadingPageFinished = false;
			_AnimateInFinished = false;
			_AnimateOutFinished = false;

			// load with client navigation
			_WebView.LoadContent(pHTMLStr, lBaseURLStr, true);
		}

		public static string GetLoadingScreenHTML()
		{
			// These fallbacks keep callers from dereferencing a null page before any RxInitPage
			// exists.
			if (_This == null)
			{
				Console.WriteLine("GetLoadingScreenHTML : error : _This of main page not set (is null)");
				return @"<h1>Error getting loading screen html</h1>";
			}
			return _This._LoadingHTMLStr;
		}

		public static string GetWebViewHeaderHTML()
		{
			if (_This == null)
			{
				Console.WriteLine("GetWebViewHeaderHTML : error : _This of main page not set (is null)");
				return @"<h1>Error getting loading screen html</h1>";
			}
			return _This._WebViewHeaderHTMLStr;
		}

		public void Create()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			_WebView = new YoutubeWebView();
			_WebView.HorizontalOptions = LayoutOptions.Fill;
			_WebView.VerticalOptions = LayoutOptions.Fill;
			
			double fontsize = RxFonts.FontsizeL;
			double lWidth = Preferences.MagazinePageWidth;		
			// Until this fires, Progress does not inject JavaScript into a page that is not ready.
			_WebView.LoadFinished += (object sender, EventArgs e) =>
			{
				Console.WriteLine(@"Loading finished: ");
				_LoadingPageFinished = true;
			};
			_WebView.RegisterCallback("rxlog", (string pStr) =>
			{
				Console.WriteLine(@"rxlog:" + pStr);
			});
			// The page's script reports the end of its animations here. Strings other than
			// AnimateIn and AnimateOut are ignored.
			_WebView.RegisterCallback("OnAnimateEnd", (string pStr) =>
			{
				if (pStr == @"AnimateIn")
				{
					Console.WriteLine(@"OnAnimateEnd:" + pStr);
					_AnimateInFinished = true;
				}
				else if (pStr == @"AnimateOut")
				{
					Console.WriteLine(@"OnAnimateEnd:" + pStr);
					_AnimateOutFinished = true;
				}
			});

			_Title = new RxLabel
			{
				Text = @"",
				HeightRequest = fontsize,
				WidthRequest = lWidth,
				BackgroundColor = Color.Transparent,
				TextColor = Color.FromRgb(117, 107, 97),
				FontFamily = RxFonts.FontnameThick,
				FontSize = RxFonts.FontsizeM,
				HorizontalTextAlignment = TextAlignment.End,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.End,
			};

			// A single-cell grid with the title label added after the web view, so the label is
			// drawn over it and pinned to the bottom-right by its End options.
			Grid lGrid = new Grid();
			lGrid.Padding = 0;
			lGrid.RowSpacing = 0;
			lGrid.ColumnSpacing = 0;
			lGrid.HorizontalOptions = LayoutOptions.Fill;
			lGrid.VerticalOptions = LayoutOptions.Fill;

			Color bgColor = Color.FromHex("FFFFFF");
			lGrid.BackgroundColor = bgColor;
			lGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
			lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			lGrid.Children.Add(_WebView, 0, 0);
			lGrid.Children.Add(_Title, 0, 0);		
			Content = lGrid;
		}

		private void Progress(double pProgress)
		{
			if (_WebView != null)
			{
				if (_LoadingPageFinished)
				{
					// Clamped to the range 0 to 1, so 1.3 becomes 1 and -0.2 becomes 0 before the
					// value is passed to the page's Loading function along with a colour.
					_CurrentProgress = Math.Max(0, Math.Min(1, pProgress));				
					_WebView.InjectJavaScript(@"Loading('" + _CurrentProgress + @"','#e73573')");
				}
			}
		}

		/// <summary>
		/// Pause this instance.
		/// </summary>
		public static void Pause()
		{
		}

		private void OnResume(object pObj, EventArgs pArg)
		{
			// Subscribed in StateLoadData after a successful load. When the app resumes with a
			// connection, it reloads the same services on the main thread, and any failure only
			// hides the loading dialog.
			bool lURLServiceIsReachable = App.Instance.CheckInternet();
			if (lURLServiceIsReachable)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{
						DialogService.ShowLoading(Strings.Get(""));
						await Profiles.Load();
						await ExtraLanguage.Load();
						await CategoryService.Load();
						await ResearchService.Load();
						// update strings
						ExtraLanguage.AddAndReplaceStrings(App.Instance.Language);
						DialogService.HideLoading();
					}
					catch
					{
						DialogService.HideLoading();
					}
				});
			}
		}

		/// <summary>
		/// Each Goto method clears _CurrentPage and pushes its page on the main thread, so it can
		/// be called from the state machine's callbacks.
		/// </summary>
		public void GotoMainPage()
		{
			Console.WriteLine("################## GotoMainPage() #################" + Navigation.NavigationStack.Count);
			_CurrentPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushAsync(new MainPage());
			});
		}

		public void GotoSignInPage()
		{
			_CurrentPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushAsync(new SignInPage());
			});
		}

		public void GotoSelectLanguagePage()
		{
			_CurrentPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushAsync(new LanguagePage());
			});
		}

		public void GotoInformationPage()
		{
			_CurrentPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Navigation.PushAsync(new LanguagePage());
			});
		}

		public static void GotoURL(string pURLStr)
		{
			if (_This == null)
			{
				Console.WriteLine("error : this of main page not set (is null)");
				return;
			}
			_This._GotoURL(pURLStr);
		}

		/// <summary>
		/// The HTML page is pushed only if IsReady returns true. Otherwise nothing is pushed, and
		/// _CurrentPage keeps the page that was not ready.
		/// </summary>
		public void _GotoURL(string pURLStr)
		{
			_CurrentPage = null;
			Device.BeginInvokeOnMainThread(async () =>
			{
				Console.WriteLine("################## GotoMainPage() #################" + Navigation.NavigationStack.Count);
				_CurrentPage = new AppHTMLPage(pURLStr, pURLStr, false);
				if (await _CurrentPage.IsReady())
				{
					await Navigation.PushAsync(_CurrentPage);
				}
			});
		}

		public static void GotoPopupImagePage(string pCurrentImage, List<string> pImages)
		{
		}

		public static void GotoVideoPage(string pVideoUrl)
		{
		}
	}
}
