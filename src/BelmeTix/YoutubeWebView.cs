using System;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace BelmeTix
{
	/// <summary>
	/// The app's web view: a hybrid web view whose page calls the app through Native(name, data),
	/// which asks the app through NavigationPolicy before it follows a link.
	/// </summary>
	public class YoutubeWebView : HybridWebView
	{
		/// <summary>
		/// The app answers through _Action: true lets the web view follow the link.
		/// </summary>
		public class NavigationPolicyArgs : EventArgs
		{
			public Action<bool> _Action;
		}

		public event EventHandler<XLabs.EventArgs<NavigationPolicyArgs>> NavigationPolicy;

		/// <summary>
		/// With client navigation the loaded content is also kept as the view's Source, so the app
		/// can see which HTML the view shows.
		/// </summary>
		public void LoadContent (string pContent, string pBaseUri, bool pClientNavigation)
		{
			if (pClientNavigation)
				KeepSource (new HtmlWebViewSource () { Html = pContent, BaseUrl = pBaseUri });
			LoadContent (pContent, pBaseUri);
		}

		protected override void NavigationRequested (Uri pUri, Action<bool> pDecide)
		{
			if (NavigationPolicy == null)
			{
				pDecide (true);
				return;
			}
			NavigationPolicy (this, new XLabs.EventArgs<NavigationPolicyArgs> (new NavigationPolicyArgs () { _Action = pDecide }));
		}
	}
}
