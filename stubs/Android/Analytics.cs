// Stand-in for Google Play Services Analytics (Android.Gms.Analytics, not served by any registry):
// the tracker keeps the hits GAService sends instead of sending them to Google.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		private static GoogleAnalytics _Instance;

		public static GoogleAnalytics GetInstance(Context context)
		{
			return _Instance ?? (_Instance = new GoogleAnalytics());
		}

		public int DispatchPeriod { get; private set; }

		/// <summary>
		/// The period is only stored here. The library dispatches queued hits at this interval,
		/// while this stub sends nothing.
		/// </summary>
		public virtual void SetLocalDispatchPeriod(int dispatchPeriodInSeconds)
		{
			DispatchPeriod = dispatchPeriodInSeconds;
		}

		public virtual Tracker NewTracker(string trackingId)
		{
			return new Tracker(trackingId);
		}
	}

	public class Tracker : Java.Lang.Object
	{
		public Tracker(string trackingId)
		{
			TrackingId = trackingId;
		}

		public string TrackingId { get; private set; }
		public string ScreenName { get; private set; }
		public bool ExceptionReporting { get; private set; }
		public bool AdvertisingIdCollection { get; private set; }

		/// <summary>Every hit sent, with the screen name current when it was sent.</summary>
		public List<IDictionary<string, string>> Hits { get; } = new List<IDictionary<string, string>>();

		/// <summary>
		/// Only the flag is kept here. In the library, enabling it also reports uncaught
		/// exceptions, which never reach Hits in this stub.
		/// </summary>
		public virtual void EnableExceptionReporting(bool enable) { ExceptionReporting = enable; }
		public virtual void EnableAdvertisingIdCollection(bool enabled) { AdvertisingIdCollection = enabled; }
		public virtual void SetScreenName(string screenName) { ScreenName = screenName; }

		public virtual void Send(IDictionary<string, string> parameters)
		{
			var lHit = new Dictionary<string, string>(parameters);
			if (ScreenName != null)
				lHit["&cd"] = ScreenName;
			Hits.Add(lHit);
		}
	}

	public class HitBuilders : Java.Lang.Object
	{
		public class ScreenViewBuilder : Java.Lang.Object
		{
			public IDictionary<string, string> Build()
			{
				return new Dictionary<string, string> { { "&t", "screenview" } };
			}
		}

		public class EventBuilder : Java.Lang.Object
		{
			private readonly Dictionary<string, string> _Hit = new Dictionary<string, string> { { "&t", "event" } };

			public EventBuilder SetCategory(string category) { _Hit["&ec"] = category; return this; }
			public EventBuilder SetAction(string action) { _Hit["&ea"] = action; return this; }
			public EventBuilder SetLabel(string label) { _Hit["&el"] = label; return this; }
			public IDictionary<string, string> Build() { return new Dictionary<string, string>(_Hit); }
		}

		public class ExceptionBuilder : Java.Lang.Object
		{
			private readonly Dictionary<string, string> _Hit = new Dictionary<string, string> { { "&t", "exception" } };

			public ExceptionBuilder SetDescription(string description) { _Hit["&exd"] = description; return this; }
			public ExceptionBuilder SetFatal(bool fatal) { _Hit["&exf"] = fatal ? "1" : "0"; return this; }
			public IDictionary<string, string> Build() { return new Dictionary<string, string>(_Hit); }
		}
	}
}
