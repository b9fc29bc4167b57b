// Stand-in for Android Support v4's ViewPager and PagerAdapter (Android.Support.V4.View, not served
// by any registry): the pager asks its adapter for the current page and keeps it as its child.
using System;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
	public abstract class PagerAdapter : Java.Lang.Object
	{
		public abstract int Count { get; }

		public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position)
		{
			throw new NotSupportedException("InstantiateItem");
		}

		/// <summary>
		/// Left empty in this stub; Android's PagerAdapter throws here when an adapter does not
		/// override it.
		/// </summary>
		public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
		{
		}

		public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
	}

	public class ViewPager : ViewGroup
	{
		public const int ScrollStateIdle = 0;
		public const int ScrollStateDragging = 1;

		private PagerAdapter _Adapter;
		private int _CurrentItem;
		private int _Shown = -1;
		private Java.Lang.Object _ShownKey;

		public ViewPager(Context context) : base(context)
		{
		}

		public virtual PagerAdapter Adapter
		{
			get { return _Adapter; }
			set
			{
				if (_Adapter != null && _Shown >= 0)
					_Adapter.DestroyItem(this, _Shown, _ShownKey);
				_Shown = -1;
				_Adapter = value;
				Populate();
			}
		}

		public virtual int CurrentItem
		{
			get { return _CurrentItem; }
			set
			{
				// Unlike Android's ViewPager, this stub does not clamp the value to the adapter's
				// range, so an out-of-range item is kept and still fires PageSelected.
				bool lChanged = _CurrentItem != value;
				_CurrentItem = value;
				Populate();
				if (lChanged && PageSelected != null)
					PageSelected(this, new PageSelectedEventArgs(value));
			}
		}

		private void Populate()
		{
			if (_Adapter == null || _Shown == _CurrentItem || _CurrentItem < 0 || _CurrentItem >= _Adapter.Count)
				return;
			if (_Shown >= 0)
				_Adapter.DestroyItem(this, _Shown, _ShownKey);
			_ShownKey = _Adapter.InstantiateItem(this, _CurrentItem);
			_Shown = _CurrentItem;
		}

		public event EventHandler<PageSelectedEventArgs> PageSelected;
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

		public class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs(int position) { Position = position; }
			public int Position { get; private set; }
		}

		public class PageScrolledEventArgs : EventArgs
		{
		}

		public class PageScrollStateChangedEventArgs : EventArgs
		{
			public PageScrollStateChangedEventArgs(int state) { State = state; }
			public int State { get; private set; }
		}
	}
}
