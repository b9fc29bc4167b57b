// Stand-in for the main thread of an Android app (Android.OS.Looper in Mono.Android): one queue of
// work run on the thread that prepared it, timers on that queue, and a SynchronizationContext so
// that awaits in the app come back to it. AndroidHost runs it between its commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.OS
{
	public sealed class Looper
	{
		private class Timer
		{
			public long Due;
			public long Interval;
			public Func<bool> Callback;
		}

		private readonly object _Lock = new object();
		private readonly Queue<Action> _Queue = new Queue<Action>();
		private readonly List<Timer> _Timers = new List<Timer>();
		private readonly Stopwatch _Clock = Stopwatch.StartNew();
		private readonly AutoResetEvent _Wake = new AutoResetEvent(false);

		public static Looper MainLooper { get; } = new Looper();

		public Thread Thread { get; private set; }

		/// <summary>What escaped a piece of work; on a phone each would have ended the app.</summary>
		public List<Exception> Crashes { get; } = new List<Exception>();

		/// <summary>Makes the calling thread the main thread.</summary>
		public static void PrepareMainLooper()
		{
			MainLooper.Thread = System.Threading.Thread.CurrentThread;
			SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(MainLooper));
		}

		public bool IsCurrentThread
		{
			get { return Thread == System.Threading.Thread.CurrentThread; }
		}

		public int Pending
		{
			get { lock (_Lock) return _Queue.Count; }
		}

		public void Post(Action action)
		{
			lock (_Lock)
				_Queue.Enqueue(action);
			_Wake.Set();
		}

		public void StartTimer(TimeSpan interval, Func<bool> callback)
		{
			long lInterval = Math.Max(1, (long)interval.TotalMilliseconds);
			lock (_Lock)
				_Timers.Add(new Timer { Due = _Clock.ElapsedMilliseconds + lInterval, Interval = lInterval, Callback = callback });
			_Wake.Set();
		}

		/// <summary>Runs queued work and due timers until the time is up.</summary>
		public void RunFor(TimeSpan time)
		{
			long lEnd = _Clock.ElapsedMilliseconds + (long)time.TotalMilliseconds;
			while (true)
			{
				long lNow = _Clock.ElapsedMilliseconds;
				Action lAction = null;
				Timer lTimer = null;
				long lNext = lEnd;
				lock (_Lock)
				{
					if (_Queue.Count > 0)
						lAction = _Queue.Dequeue();
					else
					{
						foreach (var t in _Timers)
						{
							if (t.Due <= lNow && (lTimer == null || t.Due < lTimer.Due))
								lTimer = t;
							lNext = Math.Min(lNext, t.Due);
						}
					}
				}
				if (lAction != null)
					Run(lAction);
				else if (lTimer != null)
				{
					bool lAgain = false;
					Run(() => lAgain = lTimer.Callback());
					lock (_Lock)
					{
						if (lAgain)
							lTimer.Due = _Clock.ElapsedMilliseconds + lTimer.Interval;
						else
							_Timers.Remove(lTimer);
					}
				}
				else if (lNow >= lEnd)
					return;
				else
					_Wake.WaitOne((int)Math.Max(1, Math.Min(lNext, lEnd) - lNow));
			}
		}

		private void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Crashes.Add(e);
				Console.Error.WriteLine("FATAL EXCEPTION: main\n" + e);
			}
		}
	}

	public sealed class LooperSynchronizationContext : SynchronizationContext
	{
		private readonly Looper _Looper;

		public LooperSynchronizationContext(Looper looper)
		{
			_Looper = looper;
		}

		public override void Post(SendOrPostCallback d, object state)
		{
			_Looper.Post(() => d(state));
		}

		public override void Send(SendOrPostCallback d, object state)
		{
			if (_Looper.IsCurrentThread)
				d(state);
			else
			{
				var lDone = new ManualResetEventSlim();
				_Looper.Post(() => { try { d(state); } finally { lDone.Set(); } });
				lDone.Wait();
			}
		}

		public override SynchronizationContext CreateCopy()
		{
			return this;
		}
	}

	public class Bundle : Java.Lang.Object
	{
	}

	public static class Build
	{
		/// <summary>A release build of a real phone, not an emulator's ("generic", "vbox").</summary>
		public static string Fingerprint
		{
			get { return "meldara/standin/phone:8.1.0/OPM1.171019.011/4448085:user/release-keys"; }
		}
	}
}
