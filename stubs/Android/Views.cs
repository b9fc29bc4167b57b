// Stand-in for Android.Views, Android.Widget, Android.Graphics, Android.Util and Android.Text of
// Mono.Android (not served by any registry). Views hold what is set on them and draw nothing;
// TextView measures its text from its length, the width it may take and the font size.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace Android.Views
{
	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 128,
		Fullscreen = 1024,
		ForceNotFullscreen = 2048,
	}

	public class Window : Java.Lang.Object
	{
		public WindowManagerFlags Flags { get; private set; }

		public virtual void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask)
		{
			Flags = (Flags & ~mask) | (flags & mask);
		}

		public virtual void AddFlags(WindowManagerFlags flags)
		{
			Flags |= flags;
		}

		public virtual void ClearFlags(WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}
	}

	public enum MotionEventActions
	{
		Down = 0,
		Up = 1,
	}

	public class MotionEvent : Java.Lang.Object
	{
		public MotionEventActions Action { get; set; }
	}

	public enum MeasureSpecMode
	{
		Unspecified = 0,
		AtMost = -2147483648,
		Exactly = 1073741824,
	}

	public class View : Java.Lang.Object
	{
		private readonly Context _Context;

		public View(Context context)
		{
			_Context = context;
		}

		public Context Context { get { return _Context; } }

		public ViewGroup Parent { get; internal set; }

		public int Top { get; set; }
		public int Height { get; set; }
		public int PaddingTop { get; set; }
		public int MeasuredWidth { get; protected set; }
		public int MeasuredHeight { get; protected set; }

		public virtual Rect ClipBounds { get; set; }

		public virtual ViewGroup.LayoutParams LayoutParameters { get; set; }

		public Color BackgroundColor { get; private set; }

		public virtual void SetBackgroundColor(Color color)
		{
			BackgroundColor = color;
		}

		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			MeasuredWidth = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(widthMeasureSpec);
			MeasuredHeight = MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(heightMeasureSpec);
		}

		/// <summary>Runs the action on the main thread after the current work.</summary>
		public bool Post(Java.Lang.IRunnable action)
		{
			Android.OS.Looper.MainLooper.Post(action.Run);
			return true;
		}

		public event EventHandler<TouchEventArgs> Touch;

		public class TouchEventArgs : EventArgs
		{
			public TouchEventArgs(bool handled, MotionEvent e)
			{
				Handled = handled;
				Event = e;
			}

			public bool Handled { get; set; }
			public MotionEvent Event { get; private set; }
		}

		public static class MeasureSpec
		{
			private const int ModeMask = 3 << 30;

			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & ~ModeMask) | ((int)mode & ModeMask);
			}

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & ModeMask);
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & ~ModeMask;
			}
		}
	}

	public abstract class ViewGroup : View
	{
		private readonly List<View> _Children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		public int ChildCount { get { return _Children.Count; } }

		public virtual void AddView(View child)
		{
			// This stub does not check for an existing parent: Android's ViewGroup throws an
			// IllegalStateException when the child already has one, while here it is simply added
			// and re-parented.
			_Children.Add(child);
			child.Parent = this;
		}

		public virtual void RemoveView(View view)
		{
			if (_Children.Remove(view))
				view.Parent = null;
		}

		public virtual View GetChildAt(int index)
		{
			return index >= 0 && index < _Children.Count ? _Children[index] : null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}
	}
}

namespace Android.Widget
{
	using Android.Views;

	public class TextView : View
	{
		public TextView(Context context) : base(context)
		{
			TextSize = 14;
		}

		public string Text { get; private set; } = "";
		public float TextSize { get; private set; }
		public Color CurrentTextColor { get; private set; }
		public virtual Typeface Typeface { get; set; }

		public void SetText(string text, BufferType type)
		{
			Text = text ?? "";
		}

		public void SetText(Android.Text.ISpanned text, BufferType type)
		{
			Text = text == null ? "" : text.ToString();
		}

		/// <summary>Sizes are kept in pixels; a dip is two pixels on the stand-in phone.</summary>
		public virtual void SetTextSize(ComplexUnitType unit, float size)
		{
			TextSize = unit == ComplexUnitType.Dip ? size * Context.Resources.DisplayMetrics.Density : size;
		}

		public virtual void SetTextColor(Color color)
		{
			CurrentTextColor = color;
		}

		/// <summary>
		/// An average glyph is taken as 0.55 of the text size wide and a line as 1.2 of it high; the
		/// text wraps at the width it may take.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			double lCharWidth = TextSize * 0.55;
			double lLineHeight = Math.Ceiling(TextSize * 1.2);
			double lFull = Text.Length * lCharWidth;
			int lMaxWidth = MeasureSpec.GetSize(widthMeasureSpec);
			bool lBounded = MeasureSpec.GetMode(widthMeasureSpec) != MeasureSpecMode.Unspecified;
			int lLines = 1;
			double lWidth = lFull;
			if (lBounded && lFull > lMaxWidth && lMaxWidth > 0)
			{
				int lPerLine = Math.Max(1, (int)(lMaxWidth / lCharWidth));
				lLines = (Text.Length + lPerLine - 1) / lPerLine;
				lWidth = lMaxWidth;
			}
			MeasuredWidth = (int)Math.Ceiling(lWidth);
			MeasuredHeight = (int)(lLines * lLineHeight);
		}

		public enum BufferType
		{
			Normal = 0,
			Spannable = 1,
		}
	}

	public abstract class AbsListView : ViewGroup
	{
		protected AbsListView(Context context) : base(context)
		{
		}

		public int FirstVisiblePosition { get; protected set; }

		public void SmoothScrollToPositionFromTop(int position, int offset)
		{
			// The offset is ignored and the position becomes the first visible one at once in this
			// stub, whereas Android's ListView scrolls there over time.
			FirstVisiblePosition = position;
		}

		public class ScrollEventArgs : EventArgs
		{
		}
	}

	public class ListView : AbsListView
	{
		public ListView(Context context) : base(context)
		{
		}
	}
}

namespace Android.Graphics
{
	public enum TypefaceStyle
	{
		Normal = 0,
	}

	public class Typeface : Java.Lang.Object
	{
		private Typeface(string family)
		{
			Family = family;
		}

		public string Family { get; private set; }

		public static Typeface Default { get; } = new Typeface("sans-serif");

		public static Typeface Create(string familyName, TypefaceStyle style)
		{
			// The style is ignored in this stub; Android's Typeface.Create applies it to the
			// family.
			return new Typeface(familyName);
		}

		/// <summary>Throws, as Android does, when the font file is not among the assets.</summary>
		public static Typeface CreateFromAsset(Android.Content.Res.AssetManager mgr, string path)
		{
			try
			{
				using (mgr.Open(path))
					return new Typeface(path);
			}
			catch (Java.IO.FileNotFoundException)
			{
				throw new Java.Lang.RuntimeException("Font asset not found " + path);
			}
		}
	}

	/// <summary>
	/// This stub has no alpha channel, unlike Android.Graphics.Color in Mono.Android, which also
	/// carries an A component.
	/// </summary>
	public struct Color
	{
		public Color(int r, int g, int b)
		{
			R = (byte)r;
			G = (byte)g;
			B = (byte)b;
		}

		public byte R { get; }
		public byte G { get; }
		public byte B { get; }

		public static Color White { get { return new Color(255, 255, 255); } }

		public static Color Rgb(int red, int green, int blue)
		{
			return new Color(red, green, blue);
		}
	}

	public class Rect : Java.Lang.Object
	{
	}
}

namespace Java.Lang
{
	public class RuntimeException : System.Exception
	{
		public RuntimeException(string message) : base(message)
		{
		}
	}
}

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1,
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; }
	}

	public static class Log
	{
		public static int Info(string tag, string msg)
		{
			string lLine = "I/" + tag + ": " + msg;
			Console.Error.WriteLine(lLine);
			return lLine.Length;
		}
	}
}

namespace Android.Text
{
	public interface ISpanned
	{
	}

	public enum FromHtmlOptions
	{
		ModeLegacy = 0,
	}

	public static class Html
	{
		private class Spanned : ISpanned
		{
			public string Text;
			public override string ToString() { return Text; }
		}

		/// <summary>Keeps the text of the markup: tags go, line breaks and entities are read.</summary>
		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			// Newlines and runs of spaces in the source are kept in this stub, whereas Android's
			// Html collapses source whitespace to single spaces and breaks lines only for tags
			// such as br and p.
			string lText = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			lText = Regex.Replace(lText, "<[^>]*>", "");
			return new Spanned { Text = System.Net.WebUtility.HtmlDecode(lText) };
		}
	}
}
