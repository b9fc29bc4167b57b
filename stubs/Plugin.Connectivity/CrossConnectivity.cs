// Stand-in for Xam.Plugin.Connectivity (Plugin.Connectivity, not served by any registry): the
// stand-in phone is online until AndroidHost's offline command takes it off the network.
using System;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
	public class ConnectivityChangedEventArgs : EventArgs
	{
		public bool IsConnected { get; set; }
	}

	public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

	public interface IConnectivity
	{
		bool IsConnected { get; }
		event ConnectivityChangedEventHandler ConnectivityChanged;
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		private static readonly PhoneConnectivity _Current = new PhoneConnectivity();

		public static IConnectivity Current { get { return _Current; } }

		/// <summary>What the phone's network does: going on or off line raises ConnectivityChanged.</summary>
		public static void SetConnected(bool connected)
		{
			_Current.Set(connected);
		}

		private class PhoneConnectivity : IConnectivity
		{
			private bool _Connected = true;

			public bool IsConnected { get { return _Connected; } }

			public event ConnectivityChangedEventHandler ConnectivityChanged;

			public void Set(bool connected)
			{
				if (connected == _Connected)
					return;
				_Connected = connected;
				if (ConnectivityChanged != null)
					ConnectivityChanged(this, new ConnectivityChangedEventArgs { IsConnected = connected });
			}
		}
	}
}
