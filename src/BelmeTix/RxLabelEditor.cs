/*
 * A caption Label paired with an RxEditor input, arranged in a StackLayout that is rebuilt each
 * time Orientation is set. The constructor creates both children first, then forwards every editor
 * text change to the OnTextChanged callback, and finally applies ImageOnBottom as the starting
 * layout. Most public properties pass straight through to the label or the editor and return a
 * fixed fallback when that child is null. Previous and Next subscribe to the editor's Completed
 * event so that finishing input moves focus to another RxLabelEntry.
 */
using System;
using Xamarin.Forms;
using XLabs.Enums;

namespace BelmeTix
{
	public class RxLabelEditor : ContentView
	{
		/// <summary>
		/// The enum names describe where the editor sits relative to the label. ImageOnBottom puts
		/// the label above the editor, and ImageOnTop puts the editor above the label. ImageToLeft
		/// puts the editor left of the label, and ImageToRight puts the label left of the editor.
		/// In each case the editor is wrapped in a white ContentView padded by Preferences._Padding
		/// and _PaddingSmall. Only ImageOnBottom sets layout options on that wrapper and gives the
		/// label Start rather than Fill options.
		/// </summary>
		public ImageOrientation Orientation {
			get { return mOrientation; }
			set {
				switch (value) {
					case ImageOrientation.ImageOnBottom: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.StartAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
							}
							if (mEntry != null)
							{
								mEntry.VerticalOptions = LayoutOptions.StartAndExpand;
								mEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							// Each set builds a new stack and a new wrapper, and assigning Content
							// replaces whatever layout this view showed before.
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Vertical;
							_StackLayout.Children.Add(mLabel);
							_StackLayout.Children.Add(new ContentView()
							{
								HorizontalOptions = LayoutOptions.Fill,
								VerticalOptions = LayoutOptions.StartAndExpand,
								Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall),
								BackgroundColor = Color.White,
								Content = mEntry
							});
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageOnTop: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							if (mEntry != null)
							{
								mEntry.VerticalOptions = LayoutOptions.FillAndExpand;
								mEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Vertical;
							_StackLayout.Children.Add(new ContentView()
							{
								Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall),
								BackgroundColor = Color.White,
								Content = mEntry
							});
							_StackLayout.Children.Add(mLabel);
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageToLeft: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							if (mEntry != null)
							{
								mEntry.VerticalOptions = LayoutOptions.FillAndExpand;
								mEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Horizontal;
							_StackLayout.Children.Add(new ContentView()
							{
								Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall),
								BackgroundColor = Color.White,
								Content = mEntry
							});
							_StackLayout.Children.Add(mLabel);
							Content = _StackLayout;
						}break;
					case ImageOrientation.ImageToRight: {
							if (mLabel != null)
							{
								mLabel.VerticalOptions = LayoutOptions.FillAndExpand;
								mLabel.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							if (mEntry != null)
							{
								mEntry.VerticalOptions = LayoutOptions.FillAndExpand;
								mEntry.HorizontalOptions = LayoutOptions.FillAndExpand;
							}
							var _StackLayout = new StackLayout();
							_StackLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.VerticalOptions = LayoutOptions.FillAndExpand;
							_StackLayout.Orientation = StackOrientation.Horizontal;
							_StackLayout.Children.Add(mLabel);
							_StackLayout.Children.Add(new ContentView()
							{
								Padding = new Thickness(Preferences._Padding, Preferences._PaddingSmall),
								BackgroundColor = Color.White,
								Content = mEntry
							});
							Content = _StackLayout;
						}break;
				}
				// The value is stored even when it matched no case, in which case Content and the
				// child options stay as they were.
				mOrientation = value;
			}
		}

		/// <summary>
		/// Returns -1 when there is no label, the same value Xamarin.Forms uses for an unset size
		/// request.
		/// </summary>
		public double TextWidthRequest
		{
			get {
				if (mLabel == null)
					return -1;
				return mLabel.WidthRequest;
			}
			set {
				if (mLabel != null)
					mLabel.WidthRequest = value;
			}
		}

		public double TextHeightRequest
		{
			get {
				if (mLabel == null)
					return -1;
				return mLabel.HeightRequest;
			}
			set {
				if (mLabel != null)
					mLabel.HeightRequest = value;
			}
		}

		/// <summary>
		/// This is a private proxy that returns Fill when there is no label. Note that the
		/// Orientation setter overwrites these options on every call.
		/// </summary>
		LayoutOptions TextHorizontalOptions
		{
			get {
				if(mLabel == null)
					return LayoutOptions.Fill;
				return mLabel.HorizontalOptions;
			}
			set {
				if(mLabel != null)
					mLabel.HorizontalOptions = value;
			}
		}

		LayoutOptions TextVerticalOptions
		{
			get {
				if(mLabel == null)
					return LayoutOptions.Fill;
				return mLabel.VerticalOptions;
			}
			set {
				if(mLabel != null)
					mLabel.VerticalOptions = value;
			}
		}

		public LineBreakMode LineBreakMode
		{
			get {
				if (mLabel == null)
					return LineBreakMode.NoWrap;
				return mLabel.LineBreakMode;
			}
			set {
				if (mLabel != null)
					mLabel.LineBreakMode = value;
			}
		}

		/// <summary>
		/// Falls back to an empty string, not null, when there is no label.
		/// </summary>
		public string FontFamily
		{
			get {
				if (mLabel == null)
					return "";
				return mLabel.FontFamily;
			}
			set {
				if (mLabel != null)
					mLabel.FontFamily = value;
			}
		}

		public double FontSize
		{
			get {
				if (mLabel == null)
					return 0;
				return mLabel.FontSize;
			}
			set {
				if (mLabel != null)
					mLabel.FontSize = value;
			}
		}

		public FontAttributes FontAttributes
		{
			get {
				if (mLabel == null)
					return FontAttributes.None;
				return mLabel.FontAttributes;
			}
			set {
				if (mLabel != null)
					mLabel.FontAttributes = value;
			}
		}

		public string Text
		{
			get {
				if(mLabel == null)
					return "";
				return mLabel.Text;
			}
			set {
				if (mLabel != null)
					mLabel.Text = value;
			}
		}

		public Color TextColor
		{
			get {
				if(mLabel == null)
					return Color.Transparent;
				return mLabel.TextColor;
			}
			set {
				if (mLabel != null)
					mLabel.TextColor = value;
			}
		}

		public TextAlignment HorizontalTextAlignment
		{
			get {
				if (mLabel == null)
					return TextAlignment.Start;
				return mLabel.HorizontalTextAlignment;
			}
			set {
				if (mLabel != null)
					mLabel.HorizontalTextAlignment = value;
			}
		}

		public TextAlignment VerticalTextAlignment
		{
			get {
				if (mLabel == null)
					return TextAlignment.Start;
				return mLabel.VerticalTextAlignment;
			}
			set {
				if (mLabel != null)
					mLabel.VerticalTextAlignment = value;
			}
		}

		/// <summary>
		/// Sets the editor's own size request, not the padded wrapper's, so the wrapper adds its
		/// padding around this size.
		/// </summary>
		public double ValueWidthRequest
		{
			get {
				if (mEntry == null)
					return -1;
				return mEntry.WidthRequest;
			}
			set {
				if (mEntry != null)
					mEntry.WidthRequest = value;
			}
		}

		public double ValueHeightRequest
		{
			get {
				if (mEntry == null)
					return -1;
				return mEntry.HeightRequest;
			}
			set {
				if (mEntry != null)
					mEntry.HeightRequest = value;
			}
		}

		/// <summary>
		/// Reads or writes the editor's text, not the caption. A write here raises TextChanged, so
		/// it also reaches OnTextChanged.
		/// </summary>
		public string ValueText
		{
			get {
				if(mEntry == null)
					return "";
				return mEntry.Text;
			}
			set {
				if (mEntry != null)
					mEntry.Text = value;
			}
		}

		public Keyboard Keyboard
		{
			get {
				if (mEntry == null)
					return Keyboard.Default;
				return mEntry.Keyboard;
			}
			set {
				if (mEntry != null)
					mEntry.Keyboard = value;
			}
		}

		/// <summary>
		/// Holds the target of the focus handler added by the Previous setter; the handler reads
		/// this field only when Completed fires.
		/// </summary>
		private RxLabelEntry mPrevious = null;

		/// <summary>
		/// Null values, or targets without an Entry, are ignored and the old target is kept. Each
		/// accepted set adds another Completed handler and never removes the earlier ones. Because
		/// every handler reads mPrevious when it runs, they all focus the most recently set target.
		/// </summary>
		public RxLabelEntry Previous
		{
			get {
				if(mEntry == null)
					return null;
				return mPrevious;
			}
			set {
				if (mEntry != null && value != null && value.Entry != null)
				{
					mPrevious = value;
					mEntry.Completed += delegate (object sender, EventArgs e) {
						mPrevious.Entry.Focus ();
					};
				}
			}
		}

		private RxLabelEntry mNext = null;

		/// <summary>
		/// Works like Previous but with its own field and handler. If both Previous and Next are
		/// set, one Completed event runs handlers for both.
		/// </summary>
		public RxLabelEntry Next
		{
			get {
				if(mEntry == null)
					return null;
				return mNext;
			}
			set {
				if (mEntry != null && value != null && value.Entry != null)
				{
					mNext = value;
					mEntry.Completed += delegate (object sender, EventArgs e) {
						mNext.Entry.Focus ();
					};
				}
			}
		}

		/// <summary>
		/// Only the constructor assigns mEntry, so after construction this returns a non-null
		/// editor.
		/// </summary>
		public RxEditor Entry {
			get {
				return mEntry;
			}
		}

		/// <summary>
		/// This is a public field. When it is null, text changes are not reported; otherwise it
		/// receives the editor's full current text after each change.
		/// </summary>
		public RxTextChangedHandler OnTextChanged = null;

		ImageOrientation mOrientation;
		Label mLabel;
		RxEditor mEntry;

		/// <summary>
		/// The children must exist before Orientation is assigned, because the setter adds them to
		/// the new stack.
		/// </summary>
		public RxLabelEditor(){
			mLabel = new Label(){
				Text = "item",
				FontFamily = RxFonts.FontnameThin,
				FontSize = RxFonts.FontsizeM,
				VerticalTextAlignment = TextAlignment.Center
			};
			mEntry = new RxEditor() {
				BackgroundColor = Color.White,
				Keyboard = Keyboard.Default,
				VerticalOptions = LayoutOptions.Fill
			};
			// The handler checks OnTextChanged when each event fires, so the callback can be
			// assigned at any time after construction.
			mEntry.TextChanged += delegate (object sender, TextChangedEventArgs EventArgs) {
				if(OnTextChanged != null)
					OnTextChanged(mEntry.Text);
			};
			Orientation = ImageOrientation.ImageOnBottom;
		}
	}
}
