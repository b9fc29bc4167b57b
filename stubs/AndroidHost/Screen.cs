// The screen of the phone stand-in: what a user sees of the page on top, one numbered line per
// visible element (label text, button text, entry placeholder and text, picker items and choice,
// images, list rows, web-view text and links; "(dimmed)" when it shows partly transparent), then
// the open dialogs, the toasts, what the app asked the phone to open since the last command and
// what crashed. Tap, type and pick act on a line's element as a finger would: a tap goes to the
// topmost element under it that takes touches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using XLabs.Forms.Controls;

namespace AndroidHost
{
	public class Screen
	{
		private class Line
		{
			public Element Element;
			public Cell Cell;
			public ListView List;
			public int Row;
			public HybridWebView Web;
			public HybridWebView.Link Link;
		}

		private readonly FormsApplicationActivity _Activity;
		private readonly List<Line> _Lines = new List<Line>();
		private readonly List<string> _Opened = new List<string>();

		public Screen(FormsApplicationActivity activity)
		{
			_Activity = activity;
		}

		public Page CurrentPage { get { return _Activity.CurrentPage; } }

		private DateTime _Since = DateTime.MinValue;

		/// <summary>A new command: what was opened and the toasts shown before it are not shown again.</summary>
		public void ClearOpened()
		{
			TakeIntents();
			_Opened.Clear();
			_Since = DateTime.Now;
		}

		private void TakeIntents()
		{
			foreach (Intent lIntent in Intent.TakeStarted())
				_Opened.Add(lIntent.Data == null ? lIntent.Action : lIntent.Data.ToString());
		}

		/// <summary>Draws the page on top; the numbers of the lines are what tap, type and pick take.</summary>
		public string Render()
		{
			TakeIntents();
			_Lines.Clear();
			var lOut = new StringBuilder();
			Page lPage = CurrentPage;
			if (_Activity.IsFinishing)
				lOut.AppendLine("[the app has closed]");
			else if (lPage == null)
				lOut.AppendLine("[no page]");
			else
			{
				Xamarin.Forms.Platform.Android.Platform.AttachRenderers(lPage);
				lOut.AppendLine("== " + lPage.GetType().Name + (string.IsNullOrEmpty(lPage.Title) ? "" : " \"" + lPage.Title + "\"") + " ==");
				Draw(lPage, lOut, false, 1);
			}
			foreach (AlertDialog lDialog in AlertDialog.Showing.Where(d => !d.Until.HasValue))
				lOut.AppendLine(lDialog.ToString());
			foreach (AlertDialog lToast in AlertDialog.ToastsSince(_Since))
				lOut.AppendLine(lToast.ToString());
			foreach (string lUri in _Opened)
				lOut.AppendLine("[open] " + lUri);
			foreach (Exception lCrash in Android.OS.Looper.MainLooper.Crashes)
				lOut.AppendLine("[crash] " + lCrash.GetType().Name + ": " + lCrash.Message);
			return lOut.ToString().TrimEnd();
		}

		private static bool Shows(VisualElement element)
		{
			return element.IsVisible && element.Opacity > 0;
		}

		private int Add(Line line)
		{
			_Lines.Add(line);
			return _Lines.Count;
		}

		private void Draw(Element element, StringBuilder output, bool disabled, double opacity)
		{
			var lVisual = element as VisualElement;
			if (lVisual != null && !Shows(lVisual))
				return;
			disabled |= lVisual != null && !lVisual.IsEnabled;
			opacity *= lVisual != null ? lVisual.Opacity : 1;
			string lText = Describe(element);
			if (lText != null)
				output.AppendLine(string.Format("{0,3}. {1}{2}{3}", Add(new Line { Element = element }), lText,
					disabled ? "  (disabled)" : "", opacity < 0.99 ? "  (dimmed)" : ""));

			var lWeb = element as HybridWebView;
			if (lWeb != null)
			{
				string lSize = lWeb.Evaluate("document.body.style.fontSize");
				if (!string.IsNullOrEmpty(lSize))
					output.AppendLine("     [text size " + lSize + "]");
				foreach (string lTextLine in lWeb.Text.Split('\n').Where(l => l.Trim().Length > 0))
					output.AppendLine("     | " + lTextLine.Trim());
				foreach (HybridWebView.Link lLink in lWeb.Links)
					output.AppendLine(string.Format("{0,3}. [link] {1}{2}", Add(new Line { Element = element, Web = lWeb, Link = lLink }),
						lLink.Text, string.IsNullOrEmpty(lLink.Href) || lLink.Href == "#" ? "" : " -> " + lLink.Href));
				return;
			}

			var lList = element as ListView;
			if (lList != null)
			{
				DrawRows(lList, output, disabled, opacity);
				return;
			}

			foreach (Element lChild in ((IElementController)element).LogicalChildren.ToList())
				Draw(lChild, output, disabled, opacity);
		}

		private void DrawRows(ListView list, StringBuilder output, bool disabled, double opacity)
		{
			var lItems = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
			if (list.IsGroupingEnabled)
			{
				int lRow = 0;
				for (int g = 0; g < lItems.Count; g++)
				{
					var lGroup = lItems.GetGroup(g);
					Cell lHeader = lGroup.HeaderContent;
					if (lHeader != null)
						DrawCell(lHeader, list, -1, output, disabled, opacity);
					for (int i = 0; i < lGroup.Count; i++)
						DrawCell(lGroup[i], list, lRow++, output, disabled, opacity);
				}
				return;
			}
			for (int i = 0; i < lItems.Count; i++)
				DrawCell(lItems[i], list, i, output, disabled, opacity);
		}

		private void DrawCell(Cell cell, ListView list, int row, StringBuilder output, bool disabled, double opacity)
		{
			var lView = cell as ViewCell;
			if (lView != null)
			{
				if (lView.View != null)
				{
					int lBefore = _Lines.Count;
					Draw(lView.View, output, disabled, opacity);
					for (int i = lBefore; i < _Lines.Count; i++)
						if (_Lines[i].List == null)
						{
							_Lines[i].Cell = cell;
							_Lines[i].List = list;
							_Lines[i].Row = row;
						}
				}
				return;
			}
			var lText = cell as TextCell;
			string lShown = lText == null ? cell.GetType().Name : (lText.Text + (string.IsNullOrEmpty(lText.Detail) ? "" : " - " + lText.Detail));
			output.AppendLine(string.Format("{0,3}. [row] {1}", Add(new Line { Cell = cell, List = list, Row = row }), lShown));
		}

		private static string ImageName(ImageSource source)
		{
			var lFile = source as FileImageSource;
			if (lFile != null)
				return lFile.File;
			var lUri = source as UriImageSource;
			return lUri != null ? lUri.Uri?.ToString() : null;
		}

		private static string Describe(Element element)
		{
			var lLabel = element as Label;
			if (lLabel != null)
			{
				string lText = lLabel.FormattedText != null ? string.Concat(lLabel.FormattedText.Spans.Select(s => s.Text)) : lLabel.Text;
				return string.IsNullOrWhiteSpace(lText) ? null : lText.Replace("\n", " / ").Trim();
			}
			var lButton = element as Button;
			if (lButton != null)
				return string.IsNullOrWhiteSpace(lButton.Text) ? null : "[button] " + lButton.Text;
			var lEntry = element as Entry;
			if (lEntry != null)
			{
				string lText = lEntry.IsPassword ? new string('*', (lEntry.Text ?? "").Length) : lEntry.Text;
				return "[entry" + (string.IsNullOrEmpty(lEntry.Placeholder) ? "" : ": " + lEntry.Placeholder) + "] " + lText;
			}
			var lEditor = element as Editor;
			if (lEditor != null)
				return "[editor] " + lEditor.Text;
			var lPicker = element as Picker;
			if (lPicker != null)
			{
				string lChoice = lPicker.SelectedIndex >= 0 && lPicker.SelectedIndex < lPicker.Items.Count ? lPicker.Items[lPicker.SelectedIndex] : "";
				return "[picker" + (string.IsNullOrEmpty(lPicker.Title) ? "" : ": " + lPicker.Title) + "] " + lChoice +
					" (" + string.Join(" | ", lPicker.Items.Select((item, i) => i + ": " + item)) + ")";
			}
			var lDate = element as DatePicker;
			if (lDate != null)
				return "[date] " + lDate.Date.ToString(lDate.Format);
			var lTime = element as TimePicker;
			if (lTime != null)
				return "[time] " + DateTime.Today.Add(lTime.Time).ToString(lTime.Format);
			var lSwitch = element as Switch;
			if (lSwitch != null)
				return "[switch " + (lSwitch.IsToggled ? "on" : "off") + "]";
			var lImage = element as Image;
			if (lImage != null)
			{
				string lName = ImageName(lImage.Source);
				return lName == null ? null : "[img " + lName + "]";
			}
			return null;
		}

		private Line Get(int number)
		{
			if (number < 1 || number > _Lines.Count)
				throw new ArgumentException("there is no line " + number);
			return _Lines[number - 1];
		}

		/// <summary>Taps the element of a line, as a finger on it would.</summary>
		public string Tap(int number)
		{
			Render();
			Line lLine;
			try { lLine = Get(number); } catch (ArgumentException e) { return e.Message; }
			if (lLine.Link != null)
			{
				lLine.Web.TapLink(lLine.Link);
				return null;
			}
			Element lTarget = lLine.Element == null ? null : HitTarget(lLine.Element, lLine.Cell);
			if (lTarget == null && lLine.List != null && lLine.Row >= 0)
			{
				if (!lLine.List.IsEnabled)
					return "line " + number + " does not react";
				lLine.List.NotifyRowTapped(lLine.Row, lLine.Cell);
				return null;
			}
			if (lTarget == null)
				return "line " + number + " does not react";
			return Press(lTarget);
		}

		/// <summary>
		/// A Switch, DatePicker or TimePicker that HitTarget picks only fires its tap recognizers
		/// here. On a phone a tap would toggle the switch or open the picker's dialog.
		/// </summary>
		private static string Press(Element target)
		{
			var lButton = target as Button;
			if (lButton != null)
			{
				((IButtonController)lButton).SendPressed();
				((IButtonController)lButton).SendReleased();
				((IButtonController)lButton).SendClicked();
				return null;
			}
			var lView = target as View;
			if (lView != null)
			{
				foreach (TapGestureRecognizer lTap in lView.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
					lTap.SendTapped(lView);
				return null;
			}
			return "nothing to tap";
		}

		private static bool TakesInput(VisualElement element)
		{
			for (Element e = element; e != null; e = e.Parent)
			{
				var v = e as VisualElement;
				if (v != null && (!v.IsEnabled || v.InputTransparent || !Shows(v)))
					return false;
			}
			return true;
		}

		private static bool Reacts(VisualElement element)
		{
			if (!TakesInput(element))
				return false;
			if (element is Button || element is Entry || element is Editor || element is Picker || element is DatePicker || element is TimePicker || element is Switch)
				return true;
			var lView = element as View;
			return lView != null && lView.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
		}

		/// <summary>
		/// Any two children of an AbsoluteLayout or RelativeLayout count as overlapping, and
		/// outside a Grid no other sibling does, because no bounds are measured here. A real phone
		/// tests the laid-out rectangles, so a tap here can reach a sibling that lies elsewhere on
		/// screen. In a Grid two views overlap when their row spans and column spans both
		/// intersect: with a at row 0, span 2 and b at row 1, 0 &lt; 2 and 1 &lt; 2, so they
		/// overlap.
		/// </summary>
		private static bool Overlap(View a, View b, Layout layout)
		{
			if (layout is AbsoluteLayout || layout is RelativeLayout)
				return true;
			if (!(layout is Grid))
				return a == b;
			int ar = Grid.GetRow(a), ac = Grid.GetColumn(a), br = Grid.GetRow(b), bc = Grid.GetColumn(b);
			return ar < br + Grid.GetRowSpan(b) && br < ar + Grid.GetRowSpan(a) && ac < bc + Grid.GetColumnSpan(b) && bc < ac + Grid.GetColumnSpan(a);
		}

		/// <summary>
		/// The element a touch on this one lands on: the topmost element that takes touches among
		/// it and what overlaps it in its layout, looking outwards through its parents.
		/// </summary>
		private static Element HitTarget(Element element, Cell stopAt)
		{
			for (Element e = element; e != null && e != stopAt; e = e.Parent)
			{
				var lView = e as View;
				var lLayout = e.Parent as Layout;
				if (lView != null && lLayout != null)
				{
					var lChildren = ((IElementController)lLayout).LogicalChildren.OfType<View>().ToList();
					int lIndex = lChildren.IndexOf(lView);
					for (int i = lChildren.Count - 1; i >= 0; i--)
					{
						View lOther = lChildren[i];
						if ((i == lIndex || Overlap(lView, lOther, lLayout)) && Reacts(lOther))
							return lOther;
					}
				}
				else if (e is VisualElement && Reacts((VisualElement)e))
					return e;
				if (e is Page)
					break;
			}
			return null;
		}

		private T Find<T>(int number) where T : Element
		{
			Line lLine = Get(number);
			if (lLine.Element is T)
				return (T)lLine.Element;
			Element lHit = HitTarget(lLine.Element, lLine.Cell);
			return lHit as T;
		}

		/// <summary>Types into the entry or editor of a line: its text is replaced by the given one.</summary>
		public string Type(int number, string text)
		{
			Render();
			try
			{
				var lEntry = Find<InputView>(number);
				if (lEntry == null || !TakesInput(lEntry))
					return "line " + number + " takes no text";
				// The text is set in one step, so no Focused or Completed event is raised and
				// TextChanged fires at most once. A keyboard would first focus the view and then
				// type one character at a time.
				lEntry.Text = text;
				return null;
			}
			catch (ArgumentException e)
			{
				return e.Message;
			}
		}

		/// <summary>Picks the item of the given index in the picker of a line.</summary>
		public string Pick(int number, int index)
		{
			Render();
			try
			{
				var lPicker = Find<Picker>(number);
				if (lPicker == null || !TakesInput(lPicker))
					return "line " + number + " is no picker";
				if (index < 0 || index >= lPicker.Items.Count)
					return "the picker has no item " + index;
				// The index is set directly, with no picker dialog opened first as on a phone.
				lPicker.SelectedIndex = index;
				return null;
			}
			catch (ArgumentException e)
			{
				return e.Message;
			}
		}
	}
}
