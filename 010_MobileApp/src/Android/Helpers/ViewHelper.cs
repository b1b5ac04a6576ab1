/*
 * Reports a view's height once, after its next layout pass, when the laid-out size is known.
 */
using System;
using Android.Views;

namespace MobileApp.Android.Helpers
{
    public static class ViewHelper
    {
        public static void GetViewHeight(this View view, Action<int> callback)
        {
            ViewTreeObserver vto = view.ViewTreeObserver;
            // Set to null first so the lambda can refer to itself and unsubscribe after the first
            // GlobalLayout event, which makes the callback fire only once.
            EventHandler del = null;
            del = (object sender, EventArgs e) =>
                {
                    int height = view.Height;
                    callback(height);
                    vto.GlobalLayout -= del;
                };

            vto.GlobalLayout += del;
        }
    }
}
