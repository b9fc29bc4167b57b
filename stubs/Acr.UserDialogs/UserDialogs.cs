// Stand-in for Acr.UserDialogs (not served by any registry), with the members MeldaRa calls. As the
// real library does on Android, each dialog is an Android dialog or toast of the activity given to
// Init: here the stand-in ones that AndroidHost shows and answers.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;

namespace Acr.UserDialogs
{
	/// <summary>
	/// The library's InputType has more kinds, such as email, number and phone; this stub offers
	/// only these two.
	/// </summary>
	public enum InputType
	{
		Default = 0,
		Password = 1,
	}

	/// <summary>
	/// The library's ConfirmConfig has further settings; this stub keeps only the title, message,
	/// two button texts and callback.
	/// </summary>
	public class ConfirmConfig
	{
		public string Title { get; set; }
		public string Message { get; set; }
		public string OkText { get; set; }
		public string CancelText { get; set; }
		public Action<bool> OnAction { get; set; }
	}

	public class PromptResult
	{
		public PromptResult(bool ok, string text)
		{
			Ok = ok;
			Text = text;
		}

		public bool Ok { get; private set; }
		public string Text { get; private set; }
		public string Value { get { return Text; } }
	}

	public interface IUserDialogs
	{
		void ShowLoading(string title = null);
		void HideLoading();
		void ShowError(string message, int timeoutMillis = 2000);
		void ShowSuccess(string message, int timeoutMillis = 2000);
		IDisposable Alert(string message, string title = null, string okText = null);
		Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
		IDisposable Confirm(ConfirmConfig config);
		Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null);
	}

	public static class UserDialogs
	{
		public static IUserDialogs Instance { get; set; }

		public static void Init(Activity activity)
		{
			Instance = new ActivityUserDialogs(activity);
		}

		private class Closer : IDisposable
		{
			private readonly AlertDialog _Dialog;
			public Closer(AlertDialog dialog) { _Dialog = dialog; }
			public void Dispose() { _Dialog.Dismiss(); }
		}

		private class ActivityUserDialogs : IUserDialogs
		{
			private readonly Activity _Activity;
			private AlertDialog _Loading;

			public ActivityUserDialogs(Activity activity)
			{
				_Activity = activity;
			}

			private static AlertDialog Show(AlertDialog dialog)
			{
				dialog.Show();
				return dialog;
			}

			public void ShowLoading(string title = null)
			{
				HideLoading();
				_Loading = Show(new AlertDialog { Message = title, IsProgress = true });
			}

			public void HideLoading()
			{
				if (_Loading != null)
					_Loading.Dismiss();
				_Loading = null;
			}

			public void ShowError(string message, int timeoutMillis = 2000)
			{
				Show(new AlertDialog { Title = "error", Message = message, Until = DateTime.Now.AddMilliseconds(timeoutMillis) });
			}

			public void ShowSuccess(string message, int timeoutMillis = 2000)
			{
				Show(new AlertDialog { Title = "success", Message = message, Until = DateTime.Now.AddMilliseconds(timeoutMillis) });
			}

			public IDisposable Alert(string message, string title = null, string okText = null)
			{
				return new Closer(Show(new AlertDialog { Title = title, Message = message, OkText = okText ?? "OK" }));
			}

			public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
			{
				var lDone = new TaskCompletionSource<bool>();
				var lDialog = Show(new AlertDialog { Title = title, Message = message, OkText = okText ?? "OK", OnAnswer = (ok, text) => lDone.TrySetResult(ok) });
				if (cancelToken.HasValue)
					cancelToken.Value.Register(() => { lDialog.Dismiss(); lDone.TrySetCanceled(); });
				return lDone.Task;
			}

			public IDisposable Confirm(ConfirmConfig config)
			{
				return new Closer(Show(new AlertDialog
				{
					Title = config.Title,
					Message = config.Message,
					OkText = config.OkText ?? "OK",
					CancelText = config.CancelText ?? "Cancel",
					OnAnswer = (ok, text) => config.OnAction?.Invoke(ok),
				}));
			}

			public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
			{
				var lDone = new TaskCompletionSource<PromptResult>();
				var lDialog = Show(new AlertDialog
				{
					Title = title,
					Message = message,
					OkText = okText ?? "OK",
					CancelText = cancelText ?? "Cancel",
					HasInput = true,
					IsPassword = inputType == InputType.Password,
					Placeholder = placeholder,
					OnAnswer = (ok, text) => lDone.TrySetResult(new PromptResult(ok, text ?? "")),
				});
				if (cancelToken.HasValue)
					cancelToken.Value.Register(() => { lDialog.Dismiss(); lDone.TrySetCanceled(); });
				return lDone.Task;
			}
		}
	}
}
