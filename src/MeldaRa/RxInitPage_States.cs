/*
 * State handlers for the startup machine. Each one takes its RxState and a time, returns 0, and
 * moves on with Next, Goto or mStates.Request. InitStates registers them in an order that places
 * StateWaitLoadData after StateLoadData, StateAutoLogin after StateInit, and StateEnd after
 * StateStopTimer, and it starts at StateLoadData. The flow loads remote data, retrying on failure,
 * and goes straight to the main page when the user is already signed in. Otherwise it shows the
 * splash, auto-logs in and waits for an account, and a transition state pushes the next page once
 * the splash has animated in.
 */
using Xamarin.Forms;
using System;
using BelmeTix;

namespace MeldaRa
{
	public partial class RxInitPage : ContentPage
	{
		// --- init ---
		public int StateLoadData(RxState pState, float pTime)
		{        
			// English strings load on every entry, including retries, so Strings.Get works before
			// the data below arrives or when it fails.
			Strings.Instance.Load("en");

			bool lURLServiceIsReachable = App.Instance.CheckInternet();
			if(lURLServiceIsReachable)
			{
				// Loading runs asynchronously while the machine moves on to StateWaitLoadData,
				// which does nothing. Only a successful load jumps to StateInit; after an
				// exception the machine goes to StateFailLoadData, which retries.
				Device.BeginInvokeOnMainThread(async () =>
				{
					try
					{					
						DialogService.ShowLoading(Strings.Get(""));
						await Profiles.Load();
						await ExtraLanguage.Load();
						await CategoryService.Load();
						await ResearchService.Load();
						await BuffService.Load("");
						await TrophyService.Load();

						// update strings
						ExtraLanguage.AddAndReplaceStrings(App.Instance.Language);
						DialogService.HideLoading();
						// The resume handler is only attached after a load that succeeds.
						App.Instance.OnResumeEvent += OnResume;
						pState.Goto("StateInit");
					}
					catch
					{
						DialogService.HideLoading();
						pState.Goto("StateFailLoadData");
					}

				});
				pState.Next();
			}
			else
			{
				pState.Goto("StateFailLoadData");
			}
			return 0;
		}

		public int StateWaitLoadData(RxState pState, float pTime)
		{
			return 0;
		}

		public int StateFailLoadData(RxState pState, float pTime)
		{
			// Without a connection, or after a failed load, loading is retried once this state has
			// been active for more than 5.
			if (pState.GetTimeActive() > 5)
			{
				pState.Goto("StateLoadData");			
			}
			return 0;
		}

		public int StateInit(RxState pState, float pTime)
		{
			Progress(0.0);
			// Turns on the machine's debug flag from this state onward.
			mStates.mDegbugOnOff = true;
			try
			{
				// A user who is already signed in skips the splash and auto-login and goes
				// straight to StateMainPage.
				if (AccountService.Instance._IsSignedIn)
				{
					pState.Goto("StateMainPage");
					return 0;
				}
				if (string.IsNullOrEmpty(_SplashHTMLStr))
				{
					_SplashHTMLStr = LoadResource("splash-cms-min.html", "HTML/");
				}
				// Loading the splash clears the animation flags, so the later transition states
				// wait for this page's AnimateIn.
				LoadHTML(_SplashHTMLStr);

				// check if we are ready to use autologin
				if (AccountService.Instance.ReadyToSignIn == false)
				{
					mStates.Request("StateSelectLanguagePage");				
				}
				else
				{
					pState.Next();
				}
			}
			catch(Exception e)
			{
				// Any failure while setting up the splash alerts the user and stops the machine.
				DialogService.Alert("Error", "App not initialized correctly, " + e);
				pState.Goto("StateStopTimer");
			}
			return 0;
		}

		public int StateAutoLogin(RxState pState, float pTime)
		{
			Progress(0.1);
			// The flag is set before dispatching, so StateWaitAutoLogin sees busy even if the
			// lambda has not run yet.
			_AutoLoginBusy = true;
			Device.BeginInvokeOnMainThread(async () =>
			{
				_AutoLoginSuccess = await AccountService.Instance.Login();
				_AutoLoginBusy = false;
			});
			pState.Next();
			return 0;
		}

		public int StateWaitAutoLogin(RxState pState, float pTime)
		{
			if(_AutoLoginBusy)
			{
				Progress(0.5);
			}
			else
			{
				// Averages the current value with 0.5 once the login returns. For example, 0.5
				// stays at 0.5, and 0.1 would become 0.3.
				Progress((_CurrentProgress + 0.5f) * 0.5f);
				pState.Next();
			}
			return 0;
		}

		public int StateWaitSignIn(RxState pState, float pTime)
		{
			Progress(0.6);
			Console.WriteLine("StateWaitSignIn");
			// After auto-login, a signed-in user continues to StateWait. Anyone else is sent to
			// the language page.
			if(AccountService.Instance._IsSignedIn)
			{
				pState.Next();
			}
			else
			{
				mStates.Request("StateSelectLanguagePage");
			}
			return 0;
		}

		public int StateWait(RxState pState, float pTime)
		{
			Progress(0.7);
			bool lWaitCondition = AccountService.Instance.Account != null;
			if (lWaitCondition == false)
			{
				// The wait is measured from _LastBusyTime. Once more than 10 of active time has
				// passed without an account, auto-login is requested again.
				var lCurrentTime = pState.GetTimeActive();
				double deltaTime = lCurrentTime - _LastBusyTime;
				if (deltaTime > 10)
				{
					Console.WriteLine("StateWait: user null:" + deltaTime);
					mStates.Request("StateAutoLogin");
				}
			}
			else
			{
				Console.WriteLine("StateWait: gotten:");
				if (_WebView != null)
				{
					// Tells the splash page to fade out once an account is available.
					_WebView.InjectJavaScript("FadeOut();");
				}
				pState.Next();
			}
			return 0;
		}

		public int StateSignInPage(RxState pState, float pTime)
		{
			if (_AnimateInFinished)
			{
				Progress(1.0);
				GotoSignInPage();
				pState.Goto("StateStopTimer");
			}
			else
			{
				// Each tick halves the distance to 1, so 0.6 becomes 0.8, then 0.9, then 0.95,
				// until AnimateIn arrives.
				Progress((_CurrentProgress + 1.0f) * 0.5f);
			}
			return 0;
		}

		public int StateSelectLanguagePage(RxState pState, float pTime)
		{
			// Unlike the other transition states, this one also proceeds after 5 of active time,
			// so a missing AnimateIn cannot block it.
			if (_AnimateInFinished || (pState.GetTimeActive() > 5.0f))
			{
				Progress(1.0);
				if (AccountService.Instance.ActiveSession != null)
				{
					GotoSelectLanguagePage();
				}
				else
				{
					GotoSelectLanguagePage();
				}
				pState.Goto("StateStopTimer");
			}
			else
			{
				Progress((_CurrentProgress + 1.0f) * 0.5f);
			}
			return 0;
		}

		public int StateShowInformation(RxState pState, float pTime)
		{
			if (_AnimateInFinished)
			{
				Progress(1);
				GotoInformationPage();			
			}
			else
			{
				Progress((_CurrentProgress + 1.0f) * 0.5f);
			}
			return 0;
		}

		public int StateGotoMainPage(RxState pState, float pTime)
		{
			if (_AnimateInFinished)
			{
				Progress(1.0);
				GotoMainPage();
				pState.Goto("StateStopTimer");
			}
			else
			{
				Progress((_CurrentProgress + 1.0f) * 0.5f);
			}
			return 0;
		}

		// --- intro ---
		public int StateStopTimer(RxState pState, float pTime)
		{
			// Stops the machine, so states no longer run after a page has been pushed or Close was
			// called.
			mStates.Stop();
			pState.Next();
			return 0;
		}

		public int StateEnd(RxState pState, float pTime)
		{
			return 0;
		}

		public int StateEmptyGUI(RxState pState, float pTime)
		{
			return 0;
		}

		// ------------------------
		// --- states & methods ---
		// ------------------------
		public void InitStates()
		{
			// init
			mStates.Add(RxState.UPDATE, "StateLoadData", StateLoadData, null);
			mStates.Add(RxState.UPDATE, "StateWaitLoadData", StateWaitLoadData, null);
			mStates.Add(RxState.UPDATE, "StateFailLoadData", StateFailLoadData, null);
			mStates.Add(RxState.UPDATE, "StateInit", StateInit, null);
			mStates.Add(RxState.UPDATE, "StateAutoLogin", StateAutoLogin, null);
			mStates.Add(RxState.UPDATE, "StateWaitAutoLogin", StateWaitAutoLogin, null);
			mStates.Add(RxState.UPDATE, "StateWaitSignIn", StateWaitSignIn, null);		
			mStates.Add(RxState.UPDATE, "StateWait", StateWait, null);
			mStates.Add(RxState.UPDATE, "StateMainPage", StateGotoMainPage, null);		
			mStates.Add(RxState.UPDATE, "StateSignInPage", StateSignInPage, null);
			mStates.Add(RxState.UPDATE, "StateSelectLanguagePage", StateSelectLanguagePage, null);
			mStates.Add(RxState.UPDATE, "StateStopTimer", StateStopTimer, null);
			mStates.Add(RxState.UPDATE, "StateEnd", StateEnd, null);
			// Every run begins by loading data.
			mStates.Goto("StateLoadData");
		}

		public void ResetStates()
		{
			// Restarts from StateInit and starts the machine again if it had stopped. The overload
			// below does the same for any named state.
			mStates.Request("StateInit");
			if (mStates.IsRunning() == false)
			{
				mStates.Start(500);
			}
		}

		public void ResetStates(string pState)
		{
			mStates.Request(pState);
			if (mStates.IsRunning() == false)
			{
				mStates.Start(500);
			}
		}
	}
}
