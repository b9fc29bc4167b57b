/*
 * Adds a scroll-end event that OnScrollEnded raises with the current ScrollX and ScrollY; the
 * class never calls OnScrollEnded itself.
 */
using System;
using Xamarin.Forms;


namespace BelmeTix
{
    public class RxScrollView : ScrollView
    {
        public event EventHandler<ScrolledEventArgs> OnScrollEndEvent;

        public void OnScrollEnded()
        {
            if (OnScrollEndEvent != null)
            {
                OnScrollEndEvent(this, new ScrolledEventArgs(ScrollX, ScrollY));
            }
        }
    }
}
