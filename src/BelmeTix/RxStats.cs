using System;
using Xamarin.Forms;

namespace BelmeTix
{
	/// <summary>
	/// Usage statistics: pages, actions and timeline events go to the platform analytics service
	/// and are handed as a string to OnSendString, in the form
	/// "logpage|logaction|logtimeline&amp;msg=&lt;text&gt;[&amp;f1=&lt;text&gt;...]". The first argument of
	/// OnSendString is the kind of log: "page", "action" or "timeline". IsEnabled is kept for the
	/// subscriber, which decides what it stores.
	/// </summary>
	public static class RxStats
	{
		public static bool IsEnabled { get; set; }

		public static event Action<string, string> OnSendString;

		private static IGAService _GAService;

		public static void Init (string pTrackingId)
		{
			_GAService = DependencyService.Get<IGAService> ();
			if (_GAService != null)
				_GAService.Init (pTrackingId);
		}

		public static void LogPage (string pPageName)
		{
			if (_GAService != null)
				_GAService.Track_App_Page (pPageName);
			Send ("page", "logpage", pPageName);
		}

		public static void LogAction (string pAction, string p1 = "", string p2 = "", string p3 = "", string p4 = "", string p5 = "")
		{
			if (_GAService != null)
				_GAService.Track_App_Event (pAction, p1);
			Send ("action", "logaction", pAction, p1, p2, p3, p4, p5);
		}

		public static void LogTimeline (string pType, string p1, string p2 = "", string p3 = "", string p4 = "", string p5 = "")
		{
			if (_GAService != null)
				_GAService.Track_App_Event ("timeline", pType);
			Send ("timeline", "logtimeline", pType, p1, p2, p3, p4, p5);
		}

		/// <summary>
		/// Parameters are numbered f1..f5; empty ones after the last given one are left out.
		/// </summary>
		private static void Send (string pType, string pKind, string pMsg, params string[] pParams)
		{
			string lStr = pKind + "&msg=" + pMsg;
			int lLast = Array.FindLastIndex (pParams, p => !string.IsNullOrEmpty (p));
			for (int i = 0; i <= lLast; i++)
				lStr += "&f" + (i + 1) + "=" + pParams [i];

			if (OnSendString != null)
				OnSendString (pType, lStr);
		}
	}
}
