/*
 * Sends screen views, events and exceptions to Google Analytics on Android as a Xamarin.Forms
 * dependency service. Init must run first. It builds the static analytics instance and tracker
 * from the main activity's application context, sets a local dispatch period and turns on
 * exception reporting. Until Init succeeds, each tracking method silently does nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Gms.Analytics;
using MeldaRa.Droid;

[assembly: Dependency(typeof(BelmeTix.Droid.GAService))]

namespace BelmeTix.Droid
{
	public class GAService : IGAService
	{
		private const int LOCAL_DISPATCH_DURATION = 30; // seconds
		private static GoogleAnalytics _GAInstance;
		private static Tracker _GATracker;

		/// <summary>
		/// Set only by Init once a tracker exists, and checked by all three send methods before
		/// they touch _GATracker.
		/// </summary>
		private bool _isReady;

		public GAService()
		{
		}


		public void Init(string TrackingId)
		{
			// With a null application context, Init returns without creating a tracker, so the
			// service stays disabled and every later send is skipped.
			if (MeldaRa.Droid.MainActivity.Instance.ApplicationContext != null)
			{
				_GAInstance = GoogleAnalytics.GetInstance(MeldaRa.Droid.MainActivity.Instance.ApplicationContext.ApplicationContext);
				_GAInstance.SetLocalDispatchPeriod(LOCAL_DISPATCH_DURATION); ;
				_GATracker = _GAInstance.NewTracker(TrackingId);
				_GATracker.EnableExceptionReporting(true);
				_GATracker.EnableAdvertisingIdCollection(true);
				_isReady = true;
			}
		}

		public void Track_App_Page(string PageNameToTrack)
		{
			if (_isReady)
			{
				_GATracker.SetScreenName(PageNameToTrack);//set SetScreen Name
				_GATracker.Send(new Android.Gms.Analytics.HitBuilders.ScreenViewBuilder().Build());
			}
		}

		public void Track_App_Event(string GAEventCategory, string EventToTrack)
		{
			if (_isReady)
			{
				Android.Gms.Analytics.HitBuilders.EventBuilder eventBuilder = new Android.Gms.Analytics.HitBuilders.EventBuilder();
				eventBuilder.SetCategory(GAEventCategory);
				eventBuilder.SetAction(EventToTrack);
				// Every event carries the same fixed label, so only the category and action tell
				// events apart in the reports.
				eventBuilder.SetLabel("AppEvent");
				_GATracker.Send(eventBuilder.Build());
			}
		}

		public void Track_App_Exception(string ExceptionMessageToTrack, bool isFatalException)
		{
			if (_isReady)
			{
				Android.Gms.Analytics.HitBuilders.ExceptionBuilder eb = new Android.Gms.Analytics.HitBuilders.ExceptionBuilder();
				eb.SetDescription(ExceptionMessageToTrack);
				eb.SetFatal(isFatalException);
				_GATracker.Send(eb.Build());
			}
		}
	}
}
