/*
 * Shows app pages as tiles in a RecyclerView, each with an optional uppercase title and subtitle,
 * placed by the page's alignment settings over a tile image. OnCreateViewHolder inflates a tile
 * and gives the title the header font and the subtitle the metadata font, plus the custom tile
 * colour when one is set. OnBindViewHolder fills the holder from Items[position], aligns the text
 * and sizes the tile by the page's TileRatio when it has an image. A click on a tile goes through
 * OnClick to the ItemClick event with the page last bound to that holder and its position.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.Res;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FFImageLoading.Views;
using MobileApp.Android.Helpers;
using MobileApp.Android.Services;
using MobileApps.Common;
using MobileApps.Common.Models;
using Path = Android.Graphics.Path;
using Object = Java.Lang.Object;
using Math = System.Math;

namespace MobileApp.Android.Adapters
{
    public class PageTileViewAdapter : RecyclerView.Adapter
    {
        #region Declarations 

        public event Action<object, EventArgs, AppApiPage, int> ItemClick;
        private Activity context;

        /// <summary>
        /// Public and replaceable; ItemCount treats null as no tiles.
        /// </summary>
        public List<AppApiPage> Items = new List<AppApiPage>();

        #endregion
        #region Constructors
        public PageTileViewAdapter(Activity context)
        {
            this.context = context;
        }
        #endregion
        #region Overrides 
        public override int ItemCount
        {
            get { return (Items != null) ? Items.Count : 0; }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup viewGroup, int position)
        {
            var itemView = LayoutInflater.From(viewGroup.Context)
                .Inflate(Resource.Layout.PageTileLayoutV2, viewGroup, false);

            var vh = new TileViewHolder(itemView, OnClick);

            vh.Title.SetTypeFace(context, SharedMobileHelper.FontType.Header, TypefaceStyle.Normal);
            vh.SubTitle.SetTypeFace(context, SharedMobileHelper.FontType.Metadata, TypefaceStyle.Normal);

            // Fonts and colour depend only on shared settings, not on the page, so they are
            // applied once per holder rather than on every bind.
            if (!string.IsNullOrEmpty(SharedMobileHelper.CUSTOM_TILE_FONT_COLOR))
            {
                vh.Title.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_TILE_FONT_COLOR));
                vh.SubTitle.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_TILE_FONT_COLOR));
            }

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var item = Items[position];

            var viewHolderItem = viewHolder as TileViewHolder;
            viewHolderItem.Item = item;
            // Code is kept on the holder and, further down, as the view tag, so both identify the
            // page on this tile.
            viewHolderItem.Code = item.Code;

            // A hidden title is cleared and set Invisible, keeping its space, while a hidden
            // subtitle below is set Gone and takes no space.
            if (item.IsTitleShownOnTile && !String.IsNullOrEmpty(item.Title))
            {
                viewHolderItem.Title.Visibility = ViewStates.Visible;
                viewHolderItem.Title.Text = item.Title.ToUpper();
            }
            else
            {
                viewHolderItem.Title.Text = null;
                viewHolderItem.Title.Visibility = ViewStates.Invisible;
            }

            // The subtitle needs the same flag plus a non-empty value; every path sets both its
            // text and its visibility, so a recycled holder carries nothing over.
            if (item.IsTitleShownOnTile && !String.IsNullOrEmpty(item.SubTitle))
            {
                //Subtitle is usually the same as the landing page number (support) and that displays it, so this is around that.
                if (item.PageTypeCode != SharedMobileHelper.GetPageTypeCodeString(SharedMobileHelper.PageTypeCode.Support))
                {
                    viewHolderItem.SubTitle.Text = item.SubTitle;
                    viewHolderItem.SubTitle.Visibility = ViewStates.Visible;
                }
                else
                {
                    viewHolderItem.SubTitle.Text = null;
                    viewHolderItem.SubTitle.Visibility = ViewStates.Gone;
                }
                    
            }
            else
            {
                viewHolderItem.SubTitle.Text = null;
                viewHolderItem.SubTitle.Visibility = ViewStates.Gone;
            }

            viewHolderItem.ItemView.Tag = item.Code;
            viewHolderItem.ImageUrl = item.TileImageUrl;

            //vertical
            if (item.TileVerticalAlignment == SharedMobileHelper.TileVAlignment.TOP)
            {
                viewHolderItem.TileContainerLayout.SetVerticalGravity(GravityFlags.Top);
            }
            else if (item.TileVerticalAlignment == SharedMobileHelper.TileVAlignment.BOTTOM)
            {
                viewHolderItem.TileContainerLayout.SetVerticalGravity(GravityFlags.Bottom);
            }

            //horizontal
            if (item.TileHorizontalAlignment == SharedMobileHelper.TileHAlignment.Left)
            {
                viewHolderItem.Title.Gravity = GravityFlags.Left;
                viewHolderItem.SubTitle.Gravity = GravityFlags.Left;
            }

            else if (item.TileHorizontalAlignment == SharedMobileHelper.TileHAlignment.Right)
            {
                viewHolderItem.Title.Gravity = GravityFlags.Right;
                viewHolderItem.SubTitle.Gravity = GravityFlags.Right;
            }

            if (!string.IsNullOrEmpty(item.TileImageUrl))
            {
                viewHolderItem.Layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                var widthInUse = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

                // A missing TileRatio falls back to 0.5: on a 1080-pixel-wide screen a ratio of
                // 0.75 gives a tile 810 pixels high, and no ratio gives 540.
                var height = (int)Math.Round(widthInUse * (item.TileRatio ?? 0.5));

                viewHolderItem.Layout.LayoutParameters.Height = height;

                CacheHelper.LoadImageFromUrlOrCachedAsync(context, viewHolderItem.Image, item.TileImageUrl, true);
            }

            else
            {
                // Without an image the old drawable is cleared and TileRatio is not consulted: the
                // height is always half the screen width, set on the layout params the tile
                // already has.
                viewHolderItem.Image.SetImageDrawable(null);

                var widthInUse = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

                var height = (int)Math.Round(widthInUse * 0.5);

                viewHolderItem.Layout.LayoutParameters.Height = height;
            }

        }

        private void OnClick(object sender, EventArgs e, AppApiPage item, int position)
        {
            // ItemClick is null when nothing subscribes, and the click then does nothing.
            ItemClick?.Invoke(sender, e, item, position);
        }

        public override void OnViewAttachedToWindow(Object holder)
        {
            TileViewHolder h = holder as TileViewHolder;
            base.OnViewAttachedToWindow(holder);
        }

        public override void OnViewDetachedFromWindow(Object holder)
        {
            TileViewHolder h = holder as TileViewHolder;
            base.OnViewDetachedFromWindow(holder);
        }
        #endregion

        #region Viewholder
        public class TileViewHolder : RecyclerView.ViewHolder
        {
            public ViewGroup Layout { get; set; }
            public LinearLayout TileContainerLayout { get; set; }
            public AppApiPage Item { get; set; }
            public ImageViewAsync Image { get; set; }
            public ImageViewAsync ImageTileNextTransition { get; set; }
            public TextView Title { get; set; }
            public TextView SubTitle { get; set; }
            public List<AppApiTickerImage> TickerImages { get; set; }
            public string ImageUrl { get; set; }
            public string Code { get; set; }

            public TileViewHolder(View rootView, Action<object, EventArgs, AppApiPage, int> listener) : base(rootView)
            {
                Layout = rootView.FindViewById<ViewGroup>(Resource.Id.TileLayout);
                TileContainerLayout = rootView.FindViewById<LinearLayout>(Resource.Id.tileContainer);
                Image = rootView.FindViewById<ImageViewAsync>(Resource.Id.TileImage);
                Title = rootView.FindViewById<TextView>(Resource.Id.tileText);
                SubTitle = rootView.FindViewById<TextView>(Resource.Id.tileSubText);

                // Item and Position are read when the click fires, so the handler gets the page
                // from the most recent bind and the holder's current position.
                rootView.Click += (sender, e) => listener(sender, e, Item, Position);
            }
        }
        #endregion
    }
}
