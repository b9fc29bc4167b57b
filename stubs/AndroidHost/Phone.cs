// The phone stand-in (part of the Android stand-in): it launches the activity of the app assembly
// that is marked [Activity(MainLauncher = true)], as Android does, runs the app's main thread and
// takes the commands of a user: tap, type, pick, back, sleep, resume, going on and off line, and
// the answers to dialogs. After each command it runs the app until it is idle and shows the screen.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.OS;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace AndroidHost
{
	public class Phone
	{
		/// <summary>
		/// How long nothing may change on the screen before the app counts as idle: two seconds, or
		/// ANDROIDHOST_SETTLE_MS.
		/// </summary>
		public static TimeSpan Settle = TimeSpan.FromMilliseconds(int.TryParse(Environment.GetEnvironmentVariable("ANDROIDHOST_SETTLE_MS"), out int ms) ? ms : 2000);

		/// <summary>The longest a command waits for the app to become idle.</summary>
		public static TimeSpan MaxWait = TimeSpan.FromSeconds(30);

		private Phone(FormsApplicationActivity activity)
		{
			Activity = activity;
			Screen = new Screen(activity);
		}

		public FormsApplicationActivity Activity { get; private set; }

		public Screen Screen { get; private set; }

		/// <summary>Finds the launcher activity of the assembly and starts it: OnCreate, then OnResume.</summary>
		public static Phone Start(Assembly app)
		{
			Looper.PrepareMainLooper();
			Type lType = app.GetTypes().FirstOrDefault(t =>
				typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			if (lType == null)
				throw new InvalidOperationException("No activity with MainLauncher = true in " + app.GetName().Name);
			var lActivity = (FormsApplicationActivity)Activator.CreateInstance(lType);
			Looper.MainLooper.Post(() =>
			{
				lActivity.PerformCreate(null);
				lActivity.PerformResume();
			});
			var lPhone = new Phone(lActivity);
			lPhone.RunUntilIdle();
			return lPhone;
		}

		/// <summary>Runs the app until the screen has not changed for Settle, at most MaxWait.</summary>
		public void RunUntilIdle()
		{
			DateTime lEnd = DateTime.Now + MaxWait;
			string lLast = null;
			DateTime lSince = DateTime.Now;
			while (DateTime.Now < lEnd)
			{
				Looper.MainLooper.RunFor(TimeSpan.FromMilliseconds(100));
				string lNow = Screen.Render();
				if (lNow != lLast || Looper.MainLooper.Pending > 0)
				{
					lLast = lNow;
					lSince = DateTime.Now;
				}
				else if (DateTime.Now - lSince >= Settle)
					return;
			}
		}

		/// <summary>Runs the app until the screen shows the text, at most the given time.</summary>
		public bool WaitFor(string text, double seconds = 30)
		{
			DateTime lEnd = DateTime.Now.AddSeconds(seconds);
			while (DateTime.Now < lEnd)
			{
				Looper.MainLooper.RunFor(TimeSpan.FromMilliseconds(100));
				if (Screen.Render().Contains(text))
					return true;
			}
			return false;
		}

		/// <summary>Carries out one command and answers what the screen shows after it.</summary>
		public string Execute(string command)
		{
			string lLine = (command ?? "").Trim();
			int lSpace = lLine.IndexOf(' ');
			string lVerb = (lSpace < 0 ? lLine : lLine.Substring(0, lSpace)).ToLowerInvariant();
			string lRest = lSpace < 0 ? "" : lLine.Substring(lSpace + 1);
			string lNote = null;
			Screen.ClearOpened();
			switch (lVerb)
			{
				case "":
				case "show":
					break;
				case "tap":
					lNote = OnMain(() => Screen.Tap(Number(lRest)));
					break;
				case "type":
					{
						int lSplit = lRest.IndexOf(' ');
						string lNumber = lSplit < 0 ? lRest : lRest.Substring(0, lSplit);
						string lText = lSplit < 0 ? "" : lRest.Substring(lSplit + 1);
						lNote = OnMain(() => Screen.Type(Number(lNumber), lText));
						break;
					}
				case "pick":
					{
						string[] lParts = lRest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
						lNote = lParts.Length < 2 ? "usage: pick N <index>" : OnMain(() => Screen.Pick(Number(lParts[0]), Number(lParts[1])));
						break;
					}
				case "back":
					lNote = OnMain(() => { Activity.OnBackPressed(); return null; });
					break;
				case "wait":
					{
						double lSeconds;
						if (!double.TryParse(lRest, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out lSeconds))
							return "usage: wait <seconds>";
						Looper.MainLooper.RunFor(TimeSpan.FromSeconds(lSeconds));
						break;
					}
				case "sleep":
					lNote = OnMain(() => { Activity.PerformPause(); return null; });
					break;
				case "resume":
					lNote = OnMain(() => { Activity.PerformResume(); return null; });
					break;
				case "offline":
				case "online":
					lNote = OnMain(() => { Plugin.Connectivity.CrossConnectivity.SetConnected(lVerb == "online"); return null; });
					break;
				case "ok":
				case "cancel":
				case "answer":
					{
						AlertDialog lDialog = AlertDialog.Top;
						if (lDialog == null)
							lNote = "no dialog to answer";
						else
							lDialog.Answer(lVerb != "cancel", lVerb == "answer" ? lRest : "");
						break;
					}
				default:
					return "unknown command: " + lVerb + "\ncommands: tap N, type N <text>, pick N <index>, back, wait <seconds>, show, sleep, resume, offline, online, ok, cancel, answer <text>, quit";
			}
			RunUntilIdle();
			string lScreen = Screen.Render();
			return lNote == null ? lScreen : lNote + "\n" + lScreen;
		}

		/// <summary>What the app did with the finger runs on its main thread, as a touch does.</summary>
		private static string OnMain(Func<string> action)
		{
			string lResult = null;
			bool lDone = false;
			Looper.MainLooper.Post(() =>
			{
				try
				{
					lResult = action();
				}
				finally
				{
					lDone = true;
				}
			});
			while (!lDone)
				Looper.MainLooper.RunFor(TimeSpan.FromMilliseconds(10));
			return lResult;
		}

		private static int Number(string text)
		{
			int n;
			return int.TryParse((text ?? "").Trim(), out n) ? n : -1;
		}

		public void Quit()
		{
			OnMain(() => { Activity.PerformPause(); Activity.PerformDestroy(); return null; });
		}
	}
}
