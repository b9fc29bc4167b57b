/*
 * Describes a paged carousel for Xamarin.Forms. The bindable ItemsSource, ItemTemplate,
 * CurrentItem and Count properties carry its state, and the Android renderer reads them to build
 * pages. The renderer reports paging back through the public On methods, which raise the matching
 * events. It also writes CurrentItem when the user swipes, so a binding to CurrentItem sees page
 * changes.
 */
using System;
using System.Collections;
using Xamarin.Forms;


namespace BelmeTix.Controls
{
    public class CarouselView : View
    {
        public int PageBufferSize = 2;
        //
        // BindableProperty
        //
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create ("ItemsSource", typeof (IEnumerable), typeof (CarouselView), null, BindingMode.OneWay);
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create ("ItemTemplate", typeof (DataTemplate), typeof (CarouselView), null, BindingMode.OneWay);
        /// <summary>
        /// CurrentItem starts at 0, the first page. The renderer pushes any later value to the
        /// pager and writes the selected page back here.
        /// </summary>
        public static readonly BindableProperty CurrentItemProperty = BindableProperty.Create ("CurrentItem", typeof (int), typeof (CarouselView), 0);
        public static readonly BindableProperty CountProperty = BindableProperty.Create ("Count", typeof (int), typeof (CarouselView), 0);

        //
        // Event Handle
        //
        public event EventHandler<int> PageSelected;
        public event EventHandler<int> DraggingStarted;
        public event EventHandler<int> Scrolled;
        public event EventHandler<int> DecelerationEnded;
        public void OnPageSelected (int position)
        {
            PageSelected?.Invoke (this, position);
        }

        /// <summary>
        /// The sender argument is ignored: the event always carries this view as sender and the
        /// page number as its argument.
        /// </summary>
        public void OnDraggingStarted (object sender, int page)
        {
            DraggingStarted?.Invoke (this, page);
        }

        public void OnScrolled (object sender, int page)
        {
            Scrolled?.Invoke (this, page);
        }

        public void OnDecelerationEnded (object sender, int page)
        {
            DecelerationEnded?.Invoke (this, page);
        }

        //
        // Property
        //
        public IEnumerable ItemsSource
        {
            set { SetValue (ItemsSourceProperty, value); }
            get { return (IEnumerable)GetValue (ItemsSourceProperty); }
        }

        public DataTemplate ItemTemplate
        {
            set { SetValue (ItemTemplateProperty, value); }
            get { return (DataTemplate)GetValue (ItemTemplateProperty); }
        }

        public int CurrentItem
        {
            set { SetValue (CurrentItemProperty, value); }
            get { return (int)GetValue (CurrentItemProperty); }
        }

        public int Count
        {
            set { SetValue (CountProperty, value); }
            get { return (int)GetValue (CountProperty); }
        }
    }
}
