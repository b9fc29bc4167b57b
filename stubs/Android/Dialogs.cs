// Stand-in for the dialogs, toasts and intents of Mono.Android (Android.App.AlertDialog,
// ProgressDialog, Android.Widget.Toast, Intent): what is shown stays in AlertDialog.Showing until
// it is answered or times out; AndroidHost prints it and answers it with ok, cancel or answer.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.App
{
	public class AlertDialog
	{
		private static readonly object _Lock = new object();
		private static readonly List<AlertDialog> _Showing = new List<AlertDialog>();

		public string Title { get; set; }
		public string Message { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }

		/// <summary>A prompt: the answer carries a text.</summary>
		public bool HasInput { get; set; }
		public bool IsPassword { get; set; }
		public string Placeholder { get; set; }

		/// <summary>A progress dialog: it has no buttons and stays until it is dismissed.</summary>
		public bool IsProgress { get; set; }

		/// <summary>A toast: it goes by itself at this time.</summary>
		public DateTime? Until { get; set; }

		/// <summary>Gets whether OK (true) or Cancel (false) was chosen, and the typed text.</summary>
		public Action<bool, string> OnAnswer { get; set; }

		private static readonly List<AlertDialog> _Toasts = new List<AlertDialog>();

		public DateTime Shown { get; private set; }

		public static List<AlertDialog> Showing
		{
			get
			{
				lock (_Lock)
				{
					_Showing.RemoveAll(d => d.Until.HasValue && d.Until.Value < DateTime.Now);
					return _Showing.ToList();
				}
			}
		}

		/// <summary>The toasts shown since the time, also those that have gone again.</summary>
		public static List<AlertDialog> ToastsSince(DateTime time)
		{
			lock (_Lock)
				return _Toasts.Where(t => t.Shown >= time).ToList();
		}

		/// <summary>The dialog that ok, cancel and answer go to: the newest with buttons.</summary>
		public static AlertDialog Top
		{
			get { return Showing.LastOrDefault(d => !d.IsProgress && !d.Until.HasValue); }
		}

		public void Show()
		{
			lock (_Lock)
			{
				Shown = DateTime.Now;
				_Showing.Add(this);
				if (Until.HasValue)
				{
					_Toasts.Add(this);
					if (_Toasts.Count > 20)
						_Toasts.RemoveAt(0);
				}
			}
		}

		public void Dismiss()
		{
			lock (_Lock)
				_Showing.Remove(this);
		}

		public void Answer(bool ok, string text)
		{
			Dismiss();
			if (OnAnswer != null)
				Android.OS.Looper.MainLooper.Post(() => OnAnswer(ok, text));
		}

		public override string ToString()
		{
			string lKind = IsProgress ? "loading" : Until.HasValue ? "toast" : HasInput ? "prompt" : "alert";
			var lParts = new List<string>();
			if (!string.IsNullOrEmpty(Title)) lParts.Add(Title);
			if (!string.IsNullOrEmpty(Message)) lParts.Add(Message);
			if (HasInput) lParts.Add("<" + (IsPassword ? "password" : "text") + (string.IsNullOrEmpty(Placeholder) ? "" : ": " + Placeholder) + ">");
			if (!string.IsNullOrEmpty(OkText)) lParts.Add("[ok: " + OkText + "]");
			if (!string.IsNullOrEmpty(CancelText)) lParts.Add("[cancel: " + CancelText + "]");
			return "[" + lKind + "] " + string.Join(" | ", lParts);
		}
	}
}

namespace Android.Content
{
	/// <summary>What the app asked the phone to open (a browser, the mail app).</summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";

		private static readonly List<Intent> _Started = new List<Intent>();

		public Intent(string action, Uri data)
		{
			Action = action;
			Data = data;
		}

		public string Action { get; private set; }
		public Uri Data { get; private set; }

		/// <summary>Hands back the intents started since the last call.</summary>
		public static List<Intent> TakeStarted()
		{
			lock (_Started)
			{
				var lResult = _Started.ToList();
				_Started.Clear();
				return lResult;
			}
		}

		internal static void Start(Intent intent)
		{
			lock (_Started)
				_Started.Add(intent);
		}
	}
}
