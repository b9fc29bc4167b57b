// Stand-in for XLabs.Forms.Controls.HybridWebView and its Android renderer (not served by any
// registry): a web view whose page talks to the app through Native(name, data). The page's
// <script> blocks run in Jint, a JavaScript engine, with a global Native that calls the callback
// registered under that name and a small document (title, body.style); InjectJavaScript runs in the
// same engine and script errors are logged as a browser logs them. After each load LoadFinished is
// raised. A URL source is fetched over HTTP; the stand-in phone's network reaches this machine only,
// so a page elsewhere shows as not available. The page's text and links are kept for the screen;
// following a link runs its onclick, or asks NavigationRequested and loads its href when allowed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Jint;
using Xamarin.Forms;

namespace XLabs.Forms.Controls
{
	public class HybridWebView : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(
			"Source", typeof(WebViewSource), typeof(HybridWebView), null,
			propertyChanged: (b, o, n) => ((HybridWebView)b).OnSourceChanged((WebViewSource)n));

		private static readonly HttpClient _Http = new HttpClient();

		private readonly Dictionary<string, Action<string>> _Callbacks = new Dictionary<string, Action<string>>();
		private Engine _Engine;
		private bool _SettingSource;

		public class Link
		{
			public string Text;
			public string Href;
			public string OnClick;
		}

		public WebViewSource Source
		{
			get { return (WebViewSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		/// <summary>The address of what is shown, or null for loaded content.</summary>
		public Uri Uri { get; private set; }

		/// <summary>The text of the page's body, as a reader sees it.</summary>
		public string Text { get; private set; } = "";

		public List<Link> Links { get; private set; } = new List<Link>();

		public event EventHandler LoadFinished;
		public event EventHandler<XLabs.EventArgs<Uri>> Navigating;

		public void RegisterCallback(string name, Action<string> action)
		{
			_Callbacks[name] = action;
		}

		public bool RemoveCallback(string name)
		{
			return _Callbacks.Remove(name);
		}

		public void LoadContent(string content, string baseUri = null)
		{
			Device.BeginInvokeOnMainThread(() => Show(content, baseUri, null));
		}

		public void InjectJavaScript(string script)
		{
			Device.BeginInvokeOnMainThread(() => Run(script));
		}

		/// <summary>Sets Source without loading it again; for content already loaded.</summary>
		protected void KeepSource(WebViewSource source)
		{
			_SettingSource = true;
			Source = source;
			_SettingSource = false;
		}

		private void OnSourceChanged(WebViewSource source)
		{
			if (_SettingSource)
				return;
			var lHtml = source as HtmlWebViewSource;
			var lUrl = source as UrlWebViewSource;
			if (lHtml != null)
				LoadContent(lHtml.Html, lHtml.BaseUrl);
			else if (lUrl != null && !string.IsNullOrEmpty(lUrl.Url))
				Device.BeginInvokeOnMainThread(() => Navigate(new Uri(lUrl.Url, UriKind.RelativeOrAbsolute)));
		}

		/// <summary>Asks whether a link may be followed; every navigation is allowed here.</summary>
		protected virtual void NavigationRequested(Uri uri, Action<bool> decide)
		{
			decide(true);
		}

		/// <summary>What a tap on the page's link does.</summary>
		public void TapLink(Link link)
		{
			if (!string.IsNullOrEmpty(link.OnClick))
			{
				// An onclick attribute is the body of a function, as in a browser.
				Run("(function () {\n" + link.OnClick + "\n})();");
				return;
			}
			if (string.IsNullOrEmpty(link.Href) || link.Href.StartsWith("#") || link.Href.StartsWith("javascript:", StringComparison.OrdinalIgnoreCase))
				return;
			Uri lTarget;
			if (!Uri.TryCreate(Uri ?? _BaseUri, link.Href, out lTarget) && !Uri.TryCreate(link.Href, UriKind.Absolute, out lTarget))
				return;
			NavigationRequested(lTarget, allow =>
			{
				if (allow)
					Device.BeginInvokeOnMainThread(() => Navigate(lTarget));
			});
		}

		private Uri _BaseUri;

		private async void Navigate(Uri uri)
		{
			if (!uri.IsAbsoluteUri)
				return;
			if (Navigating != null)
				Navigating(this, new XLabs.EventArgs<Uri>(uri));
			if (uri.Scheme == "mailto" || uri.Scheme == "tel")
			{
				Device.OpenUri(uri);
				return;
			}
			string lHtml;
			if (uri.AbsoluteUri == "about:blank")
				lHtml = "";
			else if (!uri.IsLoopback)
				lHtml = "<h1>Web page not available</h1><p>" + WebUtility.HtmlEncode(uri.ToString()) + "</p><p>The stand-in phone reaches no host but this machine.</p>";
			else
			{
				try
				{
					lHtml = await _Http.GetStringAsync(uri);
				}
				catch (Exception e)
				{
					lHtml = "<h1>Web page not available</h1><p>" + WebUtility.HtmlEncode(uri + ": " + e.Message) + "</p>";
				}
			}
			Show(lHtml, null, uri);
		}

		private void Show(string html, string baseUri, Uri uri)
		{
			html = html ?? "";
			Uri = uri;
			Uri lBase;
			_BaseUri = Uri.TryCreate(baseUri ?? "", UriKind.Absolute, out lBase) ? lBase : uri;
			string lBody = Regex.Replace(html, @"<(script|style|head)\b[^>]*>.*?</\1\s*>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			Links = Regex.Matches(lBody, @"<a\b([^>]*)>(.*?)</a\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase)
				.Cast<Match>()
				.Select(m => new Link { Text = PlainText(m.Groups[2].Value), Href = Attribute(m.Groups[1].Value, "href"), OnClick = Attribute(m.Groups[1].Value, "onclick") })
				.ToList();
			Text = PlainText(lBody);
			_Engine = new Engine();
			_Engine.SetValue("Native", new Action<string, object>(CallNative));
			_Engine.Execute("var document = { title: '', body: { style: {} } };");
			Match lTitle = Regex.Match(html, @"<title>(.*?)</title>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
			if (lTitle.Success)
				_Engine.SetValue("__title", PlainText(lTitle.Groups[1].Value)).Execute("document.title = __title;");
			foreach (Match lScript in Regex.Matches(html, @"<script\b[^>]*>(.*?)</script\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase))
				Run(lScript.Groups[1].Value);
			OnPropertyChanged("Text");
			if (LoadFinished != null)
				LoadFinished(this, EventArgs.Empty);
		}

		/// <summary>Reads a value of the page's script, such as document.body.style.fontSize.</summary>
		public string Evaluate(string expression)
		{
			if (_Engine == null)
				return null;
			try
			{
				var lValue = _Engine.Evaluate(expression);
				return lValue.IsUndefined() || lValue.IsNull() ? null : lValue.ToString();
			}
			catch (Exception)
			{
				return null;
			}
		}

		private void CallNative(string name, object data)
		{
			Action<string> lCallback;
			if (_Callbacks.TryGetValue(name ?? "", out lCallback))
				lCallback(data == null ? null : data.ToString());
			else
				Console.Error.WriteLine("[web] Native: no callback " + name);
		}

		private void Run(string script)
		{
			if (_Engine == null)
			{
				Console.Error.WriteLine("[web] Uncaught ReferenceError: no page loaded for " + script);
				return;
			}
			try
			{
				_Engine.Execute(script);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[web] Uncaught " + e.GetType().Name + ": " + e.Message);
			}
		}

		private static string Attribute(string attributes, string name)
		{
			Match m = Regex.Match(attributes, name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
			return m.Success ? WebUtility.HtmlDecode(m.Groups[2].Success && m.Groups[2].Length > 0 ? m.Groups[2].Value : m.Groups[3].Value) : null;
		}

		private static string PlainText(string html)
		{
			string lText = Regex.Replace(html, @"<br\s*/?>|</(p|h\d|li|div)>", "\n", RegexOptions.IgnoreCase);
			lText = Regex.Replace(lText, "<[^>]*>", " ");
			lText = WebUtility.HtmlDecode(lText);
			lText = Regex.Replace(lText, @"[ \t\r]+", " ");
			lText = Regex.Replace(lText, @" *\n[ \n]*", "\n");
			return lText.Trim();
		}
	}
}
