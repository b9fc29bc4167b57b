/*
 * Shows CarouselView on Android as a ViewPager. The adapter asks the renderer for a page at a
 * position. The renderer reuses a page from its recycle stack or builds one from ItemTemplate,
 * binds it to the item at that position and records it by position. When the pager drops a page,
 * RemoveView clears its binding context and pushes it back for reuse. Page selection writes
 * CurrentItem back to the element and raises its events, and a new ItemsSource discards the cached
 * list and installs a fresh adapter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using BelmeTix.Controls;
using CarouselView = BelmeTix.Controls.CarouselView;

[assembly: ExportRenderer(typeof(BelmeTix.Controls.CarouselView), typeof(BelmeTix.Renderers.CarouselViewRenderer))]

namespace BelmeTix.Renderers
{
    public class CarouselViewRenderer : ViewRenderer<CarouselView, ViewPager>
    {
        /// <summary>
        /// Pairs the Forms view built from the template with its Android renderer, so a recycled
        /// page reuses both.
        /// </summary>
        class ViewItem
        {
            public Xamarin.Forms.View View;
            public IVisualElementRenderer Renderer;
        }

        /// <summary>
        /// List form of ItemsSource, built lazily by Items; null means it is rebuilt on the next
        /// read.
        /// </summary>
        IList mItems;
        Stack<ViewItem> mCache = new Stack<ViewItem>();
        /// <summary>
        /// Pages currently handed to the pager, keyed by position.
        /// </summary>
        Dictionary<int, ViewItem> mViews = new Dictionary<int, ViewItem>();
        ViewPager mViewPager;

        public Android.Views.View CreateView(int position)
        {

            ViewItem viewItem;

            // Builds a new page only when no recycled one is free.
            if (mCache.Count == 0)
            {
                viewItem = new ViewItem();
                // ItemTemplate must produce a View or the cast throws. ItemCount returns 0 without
                // a template, so the pager asks for no pages then.
                viewItem.View = (Xamarin.Forms.View)this.Element.ItemTemplate.CreateContent();
                viewItem.Renderer = Platform.CreateRenderer(viewItem.View);

                // Making the carousel the parent puts the page in the carousel's element tree.
                viewItem.View.Parent = this.Element;
            }
            else
            {
                viewItem = mCache.Pop();
            }
            // Laid out at the carousel's size each time a page is handed out, so new and recycled
            // pages follow a resize.
            viewItem.View.Layout(new Rectangle(0, 0, Element.Width, Element.Height));

            try {
                // A bad position or null Items throws here. The error is only logged, and the page
                // is still returned with whatever binding context it already had.
                viewItem.View.BindingContext = Items[position];
            }
            catch(Exception ex)
            {
                System.Console.WriteLine("Exception Binding context carousel:" + ex.ToString());
            }
            mViews[position] = viewItem;

            return viewItem.Renderer.View;
        }

        public void RemoveView(int position)
        {

            ViewItem viewItem;

            if (!mViews.TryGetValue(position, out viewItem))
            {
                return;
            }
            // A page rendered by a WebViewRenderer gets an about:blank source as its context
            // instead of null.
            if(viewItem.Renderer is Xamarin.Forms.Platform.Android.WebViewRenderer)
            {
                viewItem.View.BindingContext = new UrlWebViewSource() { Url = "about:blank" };
            } 
            else
            {
                viewItem.View.BindingContext = null;
            }
            // Recycled pages keep their renderer and are laid out again in CreateView before
            // reuse.
            mCache.Push(viewItem);

            mViews.Remove(position);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselView> element)
        {

            base.OnElementChanged(element);

            // The pager is created once; later element changes keep the existing control.
            if (Control == null)
            {

                mViewPager = new ViewPager(Context);
                mViewPager.Adapter = new CarouselViewAdapter(this);
                mViewPager.CurrentItem = Element.CurrentItem;
                mViewPager.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);


                mViewPager.PageSelected += (o, e) =>
                {
                    // Writing CurrentItem also runs the "CurrentItem" branch of
                    // OnElementPropertyChanged, which sets the pager to the position it is already
                    // on.
                    Element.CurrentItem = e.Position;
                    Element?.OnPageSelected(e.Position);
                };

                mViewPager.PageScrolled += (sender, e) =>
                {
                };

                mViewPager.PageScrollStateChanged += (sender, e) =>
                {

                    var view = Element;

                    if (view == null || e == null)
                        return;

                    // Only the idle and dragging states raise events. At drag start CurrentItem is
                    // still the page being left; at idle it holds the last page selected.
                    switch (e.State)
                    {
                        case ViewPager.ScrollStateIdle:     //スクロール状態
                            view.OnDecelerationEnded(view, Element.CurrentItem);
                            break;
                        case ViewPager.ScrollStateDragging: //ドラッグ操作中
                            view.OnDraggingStarted(view, Element.CurrentItem);
                            break;
                        default:
                            break;          // デフォルト処理
                    }
                };

                SetNativeControl(mViewPager);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            switch (eventArgs.PropertyName)
            {
                case "ItemsSource":

                    // Clearing the cache makes Items rebuild from the new source, and the new
                    // adapter makes the pager request its pages again at the element's
                    // CurrentItem.
                    mItems = null;

                    if (mViewPager != null)
                    {
                        mViewPager.Adapter = new CarouselViewAdapter(this);
                        mViewPager.CurrentItem = Element.CurrentItem;
                    }

                    break;
                case "CurrentItem":
                    if (mViewPager != null)
                    {
                        mViewPager.CurrentItem = Element.CurrentItem;
                    }
                    break;
            }
            base.OnElementPropertyChanged(sender, eventArgs);
        }

        /// <summary>
        /// A null ItemsSource returns null. An IList source is used directly, so changes to it show
        /// on later reads. Any other enumerable is copied once into a List, e.g. a LINQ query runs
        /// on the first read only.
        /// </summary>
        IList Items
        {
            get
            {
                if (Element.ItemsSource == null)
                {
                    mItems = null;
                }
                else if (mItems == null)
                {
                    if ((mItems = Element.ItemsSource as IList) == null)
                    {
                        mItems = Element.ItemsSource.Cast<object>().ToList();
                    }
                }

                return mItems;
            }
        }

        public int ItemCount
        {
            get
            {
                if (Items == null || Element.ItemTemplate == null)
                {
                    return 0;
                }

                return Items.Count;
            }
        }
    }

    /// <summary>
    /// Tracks the Android view it added for each position, and uses the position itself as the
    /// pager's key object.
    /// </summary>
    public class CarouselViewAdapter : PagerAdapter
    {
        CarouselViewRenderer mRenderer;
        Dictionary<int, Android.Views.View> mViews = new Dictionary<int, Android.Views.View>();

        public CarouselViewAdapter(CarouselViewRenderer renderer)
        {
            if (renderer == null)
            {
                throw new ArgumentNullException("renderer");
            }

            mRenderer = renderer;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            Android.Views.View view;

            if ((view = mRenderer.CreateView(position)) != null)
            {
                container.AddView(view);
            }

            // The entry is stored even when no view was added to the container.
            mViews[position] = view;

            // The int converts to a Java object, which IsViewFromObject and DestroyItem receive
            // back as the key.
            return position;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object key)
        {
            Android.Views.View view;

            // Positions this adapter never instantiated are ignored.
            if (!mViews.TryGetValue(position, out view))
            {
                return;
            }

            // The renderer recycles its page before the Android view is detached from the
            // container.
            mRenderer.RemoveView(position);

            mViews.Remove(position);

            container.RemoveView(view);
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object key)
        {
            Android.Views.View v;

            // The key is cast back to the position it was created from.
            if (!mViews.TryGetValue((int)key, out v))
            {
                return false;
            }

            return view == v;
        }

        public override int Count
        {
            get
            {
                // The count comes from the renderer, so it is 0 without items or without a
                // template.
                return mRenderer.ItemCount;
            }
        }



    }
}
