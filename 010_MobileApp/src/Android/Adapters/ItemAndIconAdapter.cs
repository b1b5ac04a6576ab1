/*
 * Fills a list or spinner row with an item's name and puts that item's icon before the text, 12
 * dip away from it.
 */
using MobileApp.Android.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Exception = System.Exception;
using String = System.String;

namespace MobileApp.Android.Adapters
{
    public class ItemAndIconAdapter : ArrayAdapter<string>
    {
        private readonly List<IconItem> _items;

        /// <summary>
        /// The base adapter gets a copied array of names, so position N in the base and _items[N]
        /// describe the same item only while the list passed here is not changed afterwards.
        /// </summary>
        public ItemAndIconAdapter(Context context, int textViewResourceId, List<IconItem> items) : base(context, textViewResourceId, items.Select(x => x.Name).ToArray())
        {
            _items = items;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var v = base.GetView(position, convertView, parent);
            var textView = (TextView)v.FindViewById(global::Android.Resource.Id.Text1);
            // API 17 and later use the start-side drawable, which sits on the right in
            // right-to-left layouts; older versions always place the icon on the left.
            if ((int)global::Android.OS.Build.VERSION.SdkInt >= 17)
            {
                textView.SetCompoundDrawablesRelativeWithIntrinsicBounds(_items[position].Icon, null, null, null);
            }
            else
            {
                textView.SetCompoundDrawablesWithIntrinsicBounds(_items[position].Icon, null, null, null);
            }
            textView.CompoundDrawablePadding = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 12, Context.Resources.DisplayMetrics);

            return v;
        }
    }
}
