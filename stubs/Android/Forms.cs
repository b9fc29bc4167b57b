// Stand-in for Xamarin.Forms.Platform.Android (the Android platform of Xamarin.Forms, not served by
// any registry): Forms.Init with the platform services (main thread, timers, named sizes, open URI),
// the registrar run over the app's [assembly: Dependency] and [assembly: ExportRenderer] attributes,
// the activity that hosts the app and shows its pages, DisplayAlert, and the renderer base classes,
// which make their stand-in native control and follow the element's property changes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}

	public static class Forms
	{
		public static Context Context { get; private set; }

		public static bool IsInitialized { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			Context = activity;
			if (IsInitialized)
				return;
			if (Looper.MainLooper.Thread == null)
				Looper.PrepareMainLooper();
			// The idiom is always Phone here. The Android platform of Xamarin.Forms picks Tablet
			// when the smallest screen width is 600 dip or more.
			Device.SetIdiom(TargetIdiom.Phone);
			Device.PlatformServices = new AndroidPlatformServices(activity.GetType().Assembly);
			Device.Info = new AndroidDeviceInfo(activity);
			Ticker.SetDefault(new AndroidTicker());
			DependencyService.Register<ISystemResourcesProvider, AndroidSystemResourcesProvider>();
			Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			MessagingCenter.Subscribe<Page, AlertArguments>(activity, Page.AlertSignalName, (page, args) =>
			{
				new AlertDialog
				{
					Title = args.Title,
					Message = args.Message,
					OkText = args.Accept ?? args.Cancel,
					CancelText = args.Accept == null ? null : args.Cancel,
					OnAnswer = (ok, text) => args.SetResult(args.Accept != null && ok),
				}.Show();
			});
			IsInitialized = true;
		}

		private class AndroidDeviceInfo : DeviceInfo
		{
			private readonly double _Density;

			public AndroidDeviceInfo(Context context)
			{
				_Density = context.Resources.DisplayMetrics.Density;
			}

			/// <summary>
			/// The screen is a fixed 1080 by 1920, where the library reads the device's display.
			/// With the density of 2.0 from Resources, the scaled size is 540 by 960.
			/// </summary>
			public override Size PixelScreenSize { get { return new Size(1080, 1920); } }
			public override Size ScaledScreenSize { get { return new Size(1080 / _Density, 1920 / _Density); } }
			public override double ScalingFactor { get { return _Density; } }
		}

		/// <summary>Animations finish at once: the phone stand-in has no frames to draw.</summary>
		private class AndroidTicker : Ticker
		{
			public override bool SystemEnabled { get { return false; } }
			protected override void EnableTimer() { }
			protected override void DisableTimer() { }
		}

		private class AndroidSystemResourcesProvider : ISystemResourcesProvider
		{
			public IResourceDictionary GetSystemResources()
			{
				// This gives an empty dictionary. The Android provider of Xamarin.Forms fills it
				// with the Device.Styles entries, so those style keys resolve to nothing here.
				return new ResourceDictionary();
			}
		}

		private class AndroidPlatformServices : IPlatformServices
		{
			private readonly Assembly _AppAssembly;
			private static readonly HttpClient _Http = new HttpClient();

			public AndroidPlatformServices(Assembly appAssembly)
			{
				_AppAssembly = appAssembly;
			}

			public bool IsInvokeRequired { get { return !Looper.MainLooper.IsCurrentThread; } }

			public string RuntimePlatform { get { return Device.Android; } }

			/// <summary>
			/// The theme is always Light here; the library reads the phone's night mode setting.
			/// </summary>
			public OSAppTheme RequestedTheme { get { return OSAppTheme.Light; } }

			public void BeginInvokeOnMainThread(Action action)
			{
				Looper.MainLooper.Post(action);
			}

			public Ticker CreateTicker()
			{
				return new AndroidTicker();
			}

			public Assembly[] GetAssemblies()
			{
				// Only these three assemblies are returned; the Android platform of Xamarin.Forms
				// returns every assembly loaded in the app domain.
				return new[] { _AppAssembly, typeof(Forms).Assembly, typeof(Element).Assembly };
			}

			public string GetHash(string input)
			{
				return GetMD5Hash(input);
			}

			public string GetMD5Hash(string input)
			{
				using (var md5 = MD5.Create())
					return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
			}

			/// <summary>Xamarin.Forms' sizes on Android, in dip.</summary>
			public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
			{
				switch (size)
				{
					case NamedSize.Micro: return 10;
					case NamedSize.Small: return 14;
					case NamedSize.Medium: return 17;
					case NamedSize.Large: return 22;
					case NamedSize.Body: return 16;
					case NamedSize.Caption: return 12;
					case NamedSize.Header: return 96;
					case NamedSize.Subtitle: return 16;
					case NamedSize.Title: return 24;
					default:
						return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
				}
			}

			public Color GetNamedColor(string name)
			{
				// The colour is always Color.Default, where the library looks the name up among
				// the Android colour resources.
				return Color.Default;
			}

			/// <summary>The stand-in phone's network reaches this machine only.</summary>
			public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
			{
				if (!uri.IsLoopback)
					return Task.FromException<Stream>(new HttpRequestException("no route to " + uri.Host));
				return _Http.GetStreamAsync(uri, cancellationToken);
			}

			public IIsolatedStorageFile GetUserStoreForApplication()
			{
				// This throws, where the library gives the app's own isolated storage.
				throw new NotSupportedException("The stand-in phone keeps no isolated storage.");
			}

			public void OpenUriAction(Uri uri)
			{
				Context.StartActivity(new Intent(Intent.ActionView, uri));
			}

			public void StartTimer(TimeSpan interval, Func<bool> callback)
			{
				Looper.MainLooper.StartTimer(interval, callback);
			}

			public void QuitApplication()
			{
				(Context as Activity)?.Finish();
			}

			/// <summary>Text is measured as a TextView of its font size would measure it.</summary>
			public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
			{
				// The library asks the element's renderer to measure it. Here only labels, buttons
				// and entries are measured, by their text; any other view gets its WidthRequest
				// and HeightRequest, with an unset -1 becoming 0.
				string lText = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? (view as Entry)?.Placeholder;
				if (lText == null)
					return new SizeRequest(new Size(Math.Max(0, view.WidthRequest), Math.Max(0, view.HeightRequest)));
				double lFontSize = (view as Label)?.FontSize ?? (view as Button)?.FontSize ?? (view as Entry)?.FontSize ?? 14;
				var lMeter = new Android.Widget.TextView(Context);
				lMeter.SetText(lText, Android.Widget.TextView.BufferType.Normal);
				lMeter.SetTextSize(Android.Util.ComplexUnitType.Px, (float)lFontSize);
				bool lBounded = !double.IsInfinity(widthConstraint) && widthConstraint > 0;
				lMeter.Measure(Android.Views.View.MeasureSpec.MakeMeasureSpec(lBounded ? (int)widthConstraint : 0, lBounded ? Android.Views.MeasureSpecMode.AtMost : Android.Views.MeasureSpecMode.Unspecified),
					Android.Views.View.MeasureSpec.MakeMeasureSpec(0, Android.Views.MeasureSpecMode.Unspecified));
				return new SizeRequest(new Size(lMeter.MeasuredWidth, lMeter.MeasuredHeight));
			}
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; private set; }
		public TElement NewElement { get; private set; }
	}

	public interface IVisualElementRenderer
	{
		VisualElement Element { get; }
		global::Android.Views.View View { get; }
		void SetElement(VisualElement element);
	}

	public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer() : base(Forms.Context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element { get { return Element; } }

		public global::Android.Views.View View { get { return this; } }

		public void SetElement(VisualElement element)
		{
			TElement lOld = Element;
			if (lOld != null)
				lOld.PropertyChanged -= OnElementPropertyChanged;
			Element = (TElement)element;
			if (Element != null)
				Element.PropertyChanged += OnElementPropertyChanged;
			OnElementChanged(new ElementChangedEventArgs<TElement>(lOld, Element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
		where TView : Xamarin.Forms.View where TNativeView : global::Android.Views.View
	{
		public TNativeView Control { get; private set; }

		protected void SetNativeControl(TNativeView control)
		{
			if (Control != null)
				RemoveView(Control);
			Control = control;
			AddView(control);
		}
	}

	/// <summary>The base of the text renderers: a TextView that shows the element's text.</summary>
	public abstract class TextViewRenderer<TView> : ViewRenderer<TView, global::Android.Widget.TextView> where TView : Xamarin.Forms.View
	{
		protected abstract string GetText(TView element);

		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement == null)
				return;
			if (Control == null)
				SetNativeControl(new global::Android.Widget.TextView(Context));
			UpdateText();
		}

		protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			base.OnElementPropertyChanged(sender, e);
			if (Control != null && Element != null)
				UpdateText();
		}

		private void UpdateText()
		{
			Control.SetText(GetText(Element) ?? "", global::Android.Widget.TextView.BufferType.Normal);
		}
	}

	public class LabelRenderer : TextViewRenderer<Label>
	{
		protected override string GetText(Label element) { return element.Text; }
	}

	public class EntryRenderer : TextViewRenderer<Entry>
	{
		protected override string GetText(Entry element) { return element.Text; }
	}

	public class ButtonRenderer : TextViewRenderer<Button>
	{
		protected override string GetText(Button element) { return element.Text; }
	}

	public class DatePickerRenderer : TextViewRenderer<DatePicker>
	{
		protected override string GetText(DatePicker element) { return element.Date.ToString(element.Format); }
	}

	public class TimePickerRenderer : TextViewRenderer<TimePicker>
	{
		protected override string GetText(TimePicker element) { return DateTime.Today.Add(element.Time).ToString(element.Format); }
	}

	public class PickerRenderer : TextViewRenderer<Picker>
	{
		protected override string GetText(Picker element) { return element.SelectedIndex >= 0 && element.SelectedIndex < element.Items.Count ? element.Items[element.SelectedIndex] : element.Title; }
	}

	public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
	{
		protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
		{
			base.OnElementChanged(e);
			if (e.NewElement != null && Control == null)
				SetNativeControl(new global::Android.Widget.ListView(Context));
		}
	}

	/// <summary>
	/// The body is empty, so no native control is made. The library's renderer creates an Android
	/// WebView and loads the element's source into it.
	/// </summary>
	public class WebViewRenderer : ViewRenderer<WebView, global::Android.Views.View>
	{
	}

	/// <summary>
	/// The body is empty, so the pages of a NavigationPage get no native views or toolbar here,
	/// unlike with the library's renderer.
	/// </summary>
	public class NavigationRenderer : VisualElementRenderer<NavigationPage>
	{
	}

	/// <summary>Used for an element with no renderer of its own, as Xamarin.Forms' DefaultRenderer.</summary>
	public class DefaultRenderer : VisualElementRenderer<VisualElement>
	{
	}

	public static class Platform
	{
		private static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> _Renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

		public static IVisualElementRenderer GetRenderer(VisualElement element)
		{
			IVisualElementRenderer lRenderer;
			return _Renderers.TryGetValue(element, out lRenderer) ? lRenderer : null;
		}

		public static IVisualElementRenderer CreateRenderer(VisualElement element)
		{
			Type lType = Registrar.Registered.GetHandlerTypeForObject(element);
			var lRenderer = lType != null && typeof(IVisualElementRenderer).IsAssignableFrom(lType)
				? (IVisualElementRenderer)Activator.CreateInstance(lType)
				: new DefaultRenderer();
			_Renderers.AddOrUpdate(element, lRenderer);
			lRenderer.SetElement(element);
			return lRenderer;
		}

		/// <summary>
		/// Gives each element of a shown page whose type has a registered renderer its renderer,
		/// once, as the Android platform does when it lays the page out.
		/// </summary>
		public static void AttachRenderers(Element root)
		{
			var lElement = root as VisualElement;
			if (lElement != null && GetRenderer(lElement) == null && Registrar.Registered.GetHandlerTypeForObject(lElement) != null)
				CreateRenderer(lElement);
			foreach (Element lChild in ((IElementController)root).LogicalChildren.ToList())
				AttachRenderers(lChild);
		}
	}

	/// <summary>
	/// Hosts the app: LoadApplication starts it and shows its MainPage. Each page gets Appearing
	/// when it comes on top and Disappearing when it leaves, and pause and resume send the app to
	/// sleep and back.
	/// </summary>
	public class FormsApplicationActivity : Activity
	{
		private Application _Application;
		private Page _Shown;

		public Application Application { get { return _Application; } }

		public void LoadApplication(Application application)
		{
			_Application = application;
			Application.Current = application;
			application.SendStart();
			application.PropertyChanged += (s, e) => ShowCurrentPage();
			ShowCurrentPage();
		}

		/// <summary>The page on top: the innermost current page of the main page.</summary>
		public Page CurrentPage
		{
			get
			{
				Page lPage = _Application == null ? null : _Application.MainPage;
				while (lPage is IPageContainer<Page> && ((IPageContainer<Page>)lPage).CurrentPage != null)
					lPage = ((IPageContainer<Page>)lPage).CurrentPage;
				return lPage;
			}
		}

		/// <summary>Sends Disappearing and Appearing when the page on top has changed.</summary>
		public void ShowCurrentPage()
		{
			var lNavigation = _Application?.MainPage as NavigationPage;
			if (lNavigation != null && !_Watched.Contains(lNavigation))
			{
				_Watched.Add(lNavigation);
				lNavigation.PropertyChanged += (s, e) =>
				{
					if (e.PropertyName == NavigationPage.CurrentPageProperty.PropertyName)
						Looper.MainLooper.Post(ShowCurrentPage);
				};
			}
			Page lPage = CurrentPage;
			if (lPage == _Shown)
				return;
			Page lOld = _Shown;
			_Shown = lPage;
			// The platform marks what it shows; a page's DisplayAlert waits for it.
			if (lPage != null)
				lPage.IsPlatformEnabled = true;
			if (lOld != null)
				lOld.SendDisappearing();
			if (lPage != null)
				lPage.SendAppearing();
		}

		private readonly List<NavigationPage> _Watched = new List<NavigationPage>();

		private bool _Paused;

		protected override void OnPause()
		{
			base.OnPause();
			_Paused = true;
			_Application?.SendSleep();
		}

		/// <summary>The first resume follows the start; only a resume after a pause wakes the app.</summary>
		protected override void OnResume()
		{
			base.OnResume();
			if (_Paused)
				_Application?.SendResume();
			_Paused = false;
		}
	}
}
