/*
 * Shows an image from a web URL or a local source inside a content view, swapping its content
 * between a spinner and an Image. Setting Source or ImageUrl runs SetSource: empty input clears
 * the view, a value containing "http" gets a downloader keyed by the URL, and anything else goes
 * straight to the Image. A web image already in the cache is shown at once; otherwise it is loaded
 * on the main thread first. ShowImageCache then reads the original pixel size from the cached
 * stream, sets the image and raises _EndLoading with the downloader's result flag.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using System.Net.Http;

namespace BelmeTix
{
	public class RxWebImage : ContentView
	{
		ActivityIndicator _Activity;
		WebView _LoadingView;
		Image _ImageView;
		public bool UseCache{ get; set;}
		RxWebImageReader _Downloader;
		public string _ImageURLStr="";
		private string _SourceStr="";
		public double _OriginalWidth,_OriginalHeight;




		public Action<RxWebImage> _StartLoading;
		public Action<RxWebImage, bool> _EndLoading;


		public string Source {
			set {
				SetSource (value);
			}
			get {
				return _SourceStr;
			}

		}



		public string ImageUrl
		{ 
			set{
				// Only a changed URL reloads; the Source setter reloads on every assignment, even
				// with the same value.
				if (_ImageURLStr!=value)
				{
					_ImageURLStr=value;
					SetSource (_ImageURLStr);

				}
			}
			get { return _ImageURLStr; }
		}

		public bool IsCached (){
			if (_Downloader == null) {
				return false;
			}
			return _Downloader.IsCached ();
		}


		public RxWebImage ()
		{
			UseCache = false;
			Create ();
			BackgroundColor = Color.Gray;
			// The spinner is the initial content until a source is set.
			Content = _Activity;
		}


		void Create (){
			_Activity = new ActivityIndicator { 
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				IsRunning=true,
				Color=Color.White,
				IsVisible=true,

			};
			_LoadingView = new WebView { 
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions=LayoutOptions.Fill,
				BackgroundColor=Color.Red
			};

			_LoadingView.Source = "h.gif";
			_LoadingView.IsEnabled = false;

			_ImageView = new Image {
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
			};

		}

		void SetSource (string pSrc){
			if (pSrc == null || string.IsNullOrEmpty (pSrc)) {
				if (_Downloader != null) {
					_Downloader = null;
				}
				if (_ImageView != null) {
					_ImageView.Source = null;
				}
				Content = null;
				_ImageURLStr = "";
			} else {

				Content=_Activity;
				_SourceStr = pSrc;
				if (pSrc.Contains ("http")) {
					var pURL = pSrc;
					var pKey = pURL.Replace ("https://", "").Replace ("http://", "").Replace ("/", "_");					
					_ImageURLStr = pURL;
					_Downloader = new RxWebImageReader (pKey, UseCache);
					// The callback compares this local copy with the field once the load finishes,
					// so it can tell whether a later SetSource has replaced the downloader.
					var lDownloader = _Downloader;

					if (!_Downloader.IsCached ()) {

						Xamarin.Forms.Device.BeginInvokeOnMainThread (async () => {
							
							Console.WriteLine("Image started downloaded:"+pURL);

							await lDownloader.Load (pURL, "");
							Console.WriteLine("done Image started downloaded:"+pURL);



							// On a failed download the activity indicator stays up and _EndLoading
							// is not raised. A source cleared or replaced meanwhile is not shown.
							if (lDownloader == _Downloader && lDownloader._ResultIsGood) {
								ShowImageCache ();

							}
						});
					} else {
						ShowImageCache ();

					}
				} else {
					// Non-web sources are not measured, so -1 marks their size as unknown.
					_OriginalWidth = -1;
					_OriginalHeight = -1;
					_ImageView.Source = pSrc;
					Content = _ImageView;
				}

			}
		}


		void ShowImageCache (){
			if (_Downloader != null) {
				GetOriginalSize ();
				if (_ImageView != null) {
					_ImageView.Source = _Downloader.GetImageSourceFromCache ();;
					Content = _ImageView;
				}	

				if (_EndLoading != null) {
					_EndLoading (this, _Downloader._ResultIsGood);
				}
			}


		}

		public Aspect Aspect
		{
			get {
				if (_ImageView == null) {
					return Aspect.Fill;
				}
				return _ImageView.Aspect;
			}
			set {
				if (_ImageView != null) {
					_ImageView.Aspect = value;
				}
			}
		}


		public void GetOriginalSize () {


			// Returns without changing the size when the cache has no stream.
			var stream = _Downloader.GetCacheStream ();
			if (stream == null) {
				return;
			}
			Console.WriteLine ("GetOriginalSize ();:" + _ImageURLStr);
			// The format is chosen from the URL text, not the stream; a URL matching neither
			// ".png" nor ".jpg" keeps the previous size values.
			if (_ImageURLStr.ToLower ().Contains (".png")) {
				try{
					var s = RxImageHelper.GetDimensions (stream);
					_OriginalWidth = s.Width;
					_OriginalHeight = s.Height;
					Console.WriteLine ("ORIGINAL SIZE:" + _OriginalWidth + "x" + _OriginalHeight);
				}catch(Exception ex){
					Console.WriteLine ("Exception getting size:" + ex.ToString());

				}
			}
			if (_ImageURLStr.ToLower ().Contains (".jpg")) {
				try{
					var s = RxImageHelper.GetJpegDimensions (stream);
					_OriginalWidth = s.Width;
					_OriginalHeight = s.Height;
					Console.WriteLine ("ORIGINAL2 SIZE:" + _OriginalWidth + "x" + _OriginalHeight);
				}catch(Exception ex){
					Console.WriteLine ("Exception getting size:" + ex.ToString());

				}
			}

			// Sizes from URLs containing "/hd/" are halved, e.g. 800x600 is stored as 400x300.
			if (_ImageURLStr.ToLower ().Contains ("/hd/")) {
				_OriginalWidth *= 0.5f;
				_OriginalHeight *= 0.5f;	
			}
			stream.Close ();

		}
	}
}
