/*
 * Static helpers that hand each Acr.UserDialogs call to Device.BeginInvokeOnMainThread, so code on
 * any thread can show or hide a loading indicator, error and success toasts, confirmations and
 * alerts. Each method returns as soon as the call is queued, before the dialog appears or closes.
 * A confirmation's answer reaches the caller only through the Action<bool> passed in.
 */
using System;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace BelmeTix
{
    public class DialogService
    {

		public static void ShowLoading ()
		{
			Device.BeginInvokeOnMainThread ( ()  => 
				{
					UserDialogs.Instance.ShowLoading();
				}
				);
		}

		public static void ShowLoading ( string loadingMessage )
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
				UserDialogs.Instance.ShowLoading(loadingMessage);
				}
			);
		}

		public static void HideLoading ()
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
				UserDialogs.Instance.HideLoading();
				}
			);
		}

		public static void ShowError ( string errorMessage )
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
					// Uses a fixed 2000 duration; ShowErrorWithTimeOut is the variant that takes a
					// duration.
					UserDialogs.Instance.ShowError(errorMessage , 2000 );
				}
			);
		}

		public static void ShowErrorWithTimeOut ( string errorMessage,int timeOut )
		{
			// Clamps the duration to 3..3000 before the lambda captures it: 1 becomes 3, 5000
			// becomes 3000, and 500 stays 500.
			timeOut = Math.Min ( Math.Max (3 , timeOut  ),3000);
			Device.BeginInvokeOnMainThread ( () => 
				{
					UserDialogs.Instance.ShowError( errorMessage , timeOut );
				}
			);
		}

		public static void ShowSuccess ( string successMessage )
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
					UserDialogs.Instance.ShowSuccess(successMessage , 2000 );
				}
			);
		}

		public static void ShowSuccess ( string successMessage,int timeOut )
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
				UserDialogs.Instance.ShowSuccess( successMessage , timeOut );
				}
			);
		}


		public static void Confirm ( string pTitle , string pMessage , Action<bool> pFunc)
		{
			// Takes the button texts from the "register.option.yes" and "register.option.no"
			// string entries, then passes everything to the five-argument overload.
			Confirm(pTitle ,pMessage ,Strings.Get ("register.option.yes")  ,Strings.Get ("register.option.no"),pFunc);
		}

		public static void Confirm ( string pTitle , string pMessage , string pOk , string pCancel , Action<bool> pFunc)
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
					UserDialogs.Instance.Confirm(new ConfirmConfig()
						{
							Title = pTitle ,
							Message = pMessage ,
							OkText = pOk ,
							CancelText = pCancel ,
							OnAction = pFunc

					});
				}
			);
		}
		public static void Alert(string pTitle ,string pMessage )
		{
			Device.BeginInvokeOnMainThread ( () => 
				{
					// The library's Alert takes the message before the title, so the two are
					// swapped relative to this method's parameters.
					UserDialogs.Instance.Alert(pMessage, pTitle ,Strings.Get("Ok") );
				}
			);
		}
    }
}
