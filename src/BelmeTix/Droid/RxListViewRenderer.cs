/*
 * Adds row-by-row snapping to RxListView on Android. A touch handler on the native list watches
 * each gesture. On finger down, SnapScrollStart records the first visible row and its offset on
 * the shared RxListView element. On finger up, SnapScroll compares the new first visible row with
 * that start to pick a target row. ScrollToIndex then clamps the target and, only when Paging is
 * on, posts a smooth scroll and reports the new position through DecelerationEnded. The element's
 * start index and offset are reset to the target after each snap, so the next gesture measures
 * from there.
 */
using System;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.Timers;
using Java.Lang;

[assembly: ExportRenderer(typeof(BelmeTix.RxListView), typeof(BelmeTix.Droid.RxListViewRenderer))]

namespace BelmeTix.Droid
{
	public class RxListViewRenderer : Xamarin.Forms.Platform.Android.ListViewRenderer
	{
		protected int _deltaY = 0;
		protected bool _motionDown = false;
		private System.Timers.Timer _deltaYResetTimer;
		private System.Timers.Timer _scrollStopTimer;

		private Android.Widget.ListView _droidListView;
		private RxListView _ListView;

		public RxListViewRenderer()
		{
		}

		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			ViewPager pager = new ViewPager(Context);

			base.OnElementChanged(e);

			if (e.NewElement == null)
			{
				return;
			}

			// If NewElement is not an RxListView, _ListView stays null and the snapping methods
			// below return early or only log.
			_ListView = e.NewElement as RxListView;

			_deltaYResetTimer = new System.Timers.Timer(100)
			{
				AutoReset = false,
			};
			_deltaYResetTimer.Elapsed += (sender, args) => {
				_deltaY = 0;
			};

			_scrollStopTimer = new System.Timers.Timer(200)
			{
				AutoReset = false,
			};
			_scrollStopTimer.Elapsed += (sender, args) => {

				UpdateSelectedIndex();

			};

			if (_ListView != null)
			{
				// Reset the snap start so the first gesture measures from the top row.
				_ListView._StartTopIndex = 0;
				_ListView._StartTopOffset = 0;
			}

			if (e.NewElement != null)
			{
				e.NewElement.PropertyChanged += _ElementPropertyChanged;

				_droidListView = this.Control as Android.Widget.ListView;
				if (_droidListView != null)
				{
					_droidListView.Touch += VScrollViewTouch;
				}
				else
				{
					Log.Info("Debug", "this is an info message");
				}
			}
		}

		void _ElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}

		public override Android.Graphics.Rect ClipBounds
		{
			get
			{
				return base.ClipBounds;
			}
			set
			{

				base.ClipBounds = value;
			}
		}

		void VScrollViewTouch(object sender, TouchEventArgs e)
		{
			// Leaving Handled false lets the native list still scroll with the gesture; this
			// handler only watches Down and Up.
			e.Handled = false;

            switch (e.Event.Action)
            {

			case MotionEventActions.Down:

				_motionDown = true;
				this.SnapScrollStart();

				break;

			case MotionEventActions.Up:

				_motionDown = false;
				this.SnapScroll();

				break;

			}
		}

		void UpdateSelectedIndex()
		{
		}

		void SnapScrollStart()
		{
			if (_droidListView != null && _ListView != null)
			{
				_ListView._StartTopIndex = _droidListView.FirstVisiblePosition;

				var view = _droidListView.GetChildAt(0);

				// The offset is the top row's top edge below the padding. A row that is partly
				// scrolled off gives a negative value, and adding the row height turns it into the
				// visible part. Example: row height 100 and top at -30 give 70. With no child view
				// the offset stays -1.
				_ListView._StartTopOffset = (view == null) ? -1 : view.Top - _droidListView.PaddingTop;
				if (_ListView._StartTopOffset < 0 && view != null)
					_ListView._StartTopOffset += view.Height;

				// A negative first position resets the start to row 0, offset 0.
				if (_ListView._StartTopIndex < 0)
				{
					_ListView._StartTopOffset = 0;
					_ListView._StartTopIndex = 0;
				}
			}
		}
		void SnapScroll()
		{
			if (_droidListView != null && _ListView != null)
			{
				int firstVisibleItem = _droidListView.FirstVisiblePosition;

				Android.Views.View topView = _droidListView.GetChildAt(0);

				if (topView != null)
				{
					int currentTopOffset = (topView == null) ? 0 : topView.Top - _droidListView.PaddingTop;
					// bottomOffset is how far the top row's bottom edge sits below the padding,
					// which is how much of that row is still visible.
					int bottomOffset = currentTopOffset + topView.Height;

					// The list has moved back past the start row, so it snaps to the row above the
					// first visible one, or to row 0 when already at the top.
					if (firstVisibleItem < _ListView._StartTopIndex)
					{
						if (firstVisibleItem > 0)
						{
							this.ScrollToIndex(firstVisibleItem - 1);

							_ListView._StartTopIndex = firstVisibleItem - 1;
							_ListView._StartTopOffset = 0;
						}
						else
						{
							this.ScrollToIndex(firstVisibleItem);

							_ListView._StartTopIndex = firstVisibleItem;
							_ListView._StartTopOffset = 0;
						}
					}
					else if (firstVisibleItem > _ListView._StartTopIndex)
					{
						if (firstVisibleItem < _ListView.Items.Count)
						{

							if (bottomOffset < topView.Height * 0.9)
							{
								this.ScrollToIndex(firstVisibleItem);

								_ListView._StartTopIndex = firstVisibleItem;
								_ListView._StartTopOffset = 0;
							}
							else
							{
								this.ScrollToIndex(firstVisibleItem - 1);

								_ListView._StartTopIndex = firstVisibleItem - 1;
								_ListView._StartTopOffset = 0;
							}
						}
					}
					else
					{
						if (bottomOffset > 0)
						{
							if (bottomOffset < topView.Height * 0.9)
							{
								this.ScrollToIndex(firstVisibleItem - 1);

								_ListView._StartTopIndex = firstVisibleItem - 1;
								_ListView._StartTopOffset = 0;
							}
							else
							{
								this.ScrollToIndex(firstVisibleItem);

								_ListView._StartTopIndex = firstVisibleItem;
								_ListView._StartTopOffset = 0;
							}
						}
					}

				}
				else
				{
					Log.Info("No top view", _droidListView.ChildCount.ToString());
				}
			}
			else
			{
				Log.Info("Snapscroll failed", "");
			}
		}
		void ScrollToIndex(int targetIndex)
		{
			if ((_droidListView == null) || (_ListView == null))
				return;

			// The target is clamped to 0..Count-1. An empty list first gives -1 and then 0.
			if (targetIndex >= _ListView.Items.Count)
			{
				targetIndex = _ListView.Items.Count - 1;
			}

			if (targetIndex < 0)
			{
				targetIndex = 0;
			}

			// Nothing scrolls unless Paging is on, though the clamp above has already run.
			if (_ListView != null)
				if (_ListView.Paging)
				{
					// Post queues the scroll on the view's UI thread, to run after the touch event
					// currently being handled.
					_droidListView.Post(new Java.Lang.Runnable(() =>
					{
						// Row 0 scrolls to position 0. Any other target scrolls to targetIndex +
						// 1. Example: target 3 brings position 4 to the top.
						if (targetIndex == 0)
						{
							_droidListView.SmoothScrollToPositionFromTop(targetIndex, 0);
						}
						else
						{
							_droidListView.SmoothScrollToPositionFromTop(targetIndex + 1, 0);
						}
						// The reported point is RowHeight times the clamped target. Example: row 3
						// at row height 80 reports y 240.
						if (targetIndex >= 0)
							_ListView.DecelerationEnded(new Xamarin.Forms.Point(0, _ListView.RowHeight * targetIndex));

					}));
				}
		}

		public void ListScroll(Android.Widget.AbsListView sender, Android.Widget.AbsListView.ScrollEventArgs a)
		{
		}

		/// <summary>
		/// These three forwarders pass scroll positions on to the element when one is attached, and
		/// do nothing otherwise.
		/// </summary>
		public void Scrolled(Xamarin.Forms.Point p)
		{
			if (_ListView != null)
				_ListView.Scrolled(p);
		}

		public void DecelerationEnded(Xamarin.Forms.Point p)
		{
			if (_ListView != null)
				_ListView.DecelerationEnded(p);
		}

		public void ScrollAnimationEnded(Xamarin.Forms.Point p)
		{
			if (_ListView != null)
				_ListView.ScrollAnimationEnded(p);
		}
	}
}
