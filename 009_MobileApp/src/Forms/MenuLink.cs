/*
 * Describes one menu entry whose target page type is the generic argument T.
 */
using System;
using Xamarin.Forms;

namespace MobileApp.Forms
{
    public class MenuLink<T> : IMenuLink
    {
        public string Title { get; set; }

        public ImageSource IconSource { get; set; }

        public Type PageType { get { return typeof(T); } }
    }
}
