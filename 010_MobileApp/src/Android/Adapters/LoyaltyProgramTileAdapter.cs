/*
 * Shows loyalty programs as full-width tiles in a RecyclerView, each with an optional uppercase
 * reward title over a tile image. OnCreateViewHolder inflates a tile and applies the header font
 * and custom tile colour once per holder, and OnBindViewHolder fills it from Items[position] and
 * sets its height to half the screen width. A click on a tile is routed through OnClick to the
 * ItemClick event with the program last bound to that holder and its current adapter position.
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
    public class LoyaltyProgramTileAdapter : RecyclerView.Adapter
    {
        #region Declarations 

        public event Action<object, EventArgs, AppApiLoyaltyProgram, int> ItemClick;
        private Activity context;

        /// <summary>
        /// Public and replaceable; ItemCount treats null as no tiles.
        /// </summary>
        public List<AppApiLoyaltyProgram> Items = new List<AppApiLoyaltyProgram>();

        #endregion
        #region Constructors
        public LoyaltyProgramTileAdapter(Activity context)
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
                .Inflate(Resource.Layout.PageTileLayout, viewGroup, false);

            var vh = new TileViewHolder(itemView, OnClick);

            vh.Title.SetTypeFace(context, SharedMobileHelper.FontType.Header, TypefaceStyle.Normal);

            // The colour depends only on a shared setting, not on the program, so it is applied
            // here once per holder rather than on every bind.
            if (!string.IsNullOrEmpty(SharedMobileHelper.CUSTOM_TILE_FONT_COLOR))
                vh.Title.SetTextColor(Color.ParseColor(SharedMobileHelper.CUSTOM_TILE_FONT_COLOR));

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var item = Items[position];

            var viewHolderItem = viewHolder as TileViewHolder;
            viewHolderItem.Item = item;

            viewHolderItem.UniqueID = item.UniqueID;

            // The title shows only when the program allows it and has reward text; otherwise it is
            // cleared and made Invisible, which keeps its space, so a recycled holder never shows
            // an earlier program's reward.
            if (item.IsTitleShownOnTile && !String.IsNullOrEmpty(item.Reward))
            {
                viewHolderItem.Title.Visibility = ViewStates.Visible;
                viewHolderItem.Title.Text = item.Reward.ToUpper();
            }
            else
            {
                viewHolderItem.Title.Text = null;
                viewHolderItem.Title.Visibility = ViewStates.Invisible;
            }

            // The view tag holds the string form of the program's UniqueID.
            viewHolderItem.ItemView.Tag = item.UniqueID.ToString();
            viewHolderItem.ImageUrl = item.TileImageUrl;

            if (!string.IsNullOrEmpty(item.TileImageUrl))
            {
                // With an image, the tile layout gets fresh match-parent params and a height of
                // half the screen width in pixels, so a 1080-pixel-wide screen gives 540; the
                // image is then loaded from URL or cache into the holder.
                viewHolderItem.Layout.LayoutParameters = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

                var widthInUse = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

                var height = (int)Math.Round(widthInUse * 0.5);
 
                viewHolderItem.Layout.LayoutParameters.Height = height;

                CacheHelper.LoadImageFromUrlOrCachedAsync(context, viewHolderItem.Image, item.TileImageUrl, true);
            }

            else
            {
                // Without an image the previous drawable is cleared so a recycled holder shows no
                // old picture, and only the height on the existing layout params is changed, to
                // the same half-width value.
                viewHolderItem.Image.SetImageDrawable(null);
                
                var widthInUse = global::Android.App.Application.Context.Resources.DisplayMetrics.WidthPixels;

                var height = (int)Math.Round(widthInUse * 0.5);

                viewHolderItem.Layout.LayoutParameters.Height = height;
            }

        }

        private void OnClick(object sender, EventArgs e, AppApiLoyaltyProgram item, int position)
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

            public AppApiLoyaltyProgram Item { get; set; }
            public ImageViewAsync Image { get; set; }
            public ImageViewAsync ImageTileNextTransition { get; set; }
            public TextView Title { get; set; }
            public List<AppApiTickerImage> TickerImages { get; set; }
            public string ImageUrl { get; set; }
            public string Code { get; set; }
            public Guid UniqueID { get; set; }

            public TileViewHolder(View rootView, Action<object, EventArgs, AppApiLoyaltyProgram, int> listener) : base(rootView)
            {
                Layout = rootView.FindViewById<ViewGroup>(Resource.Id.TileLayout);
                Image = rootView.FindViewById<ImageViewAsync>(Resource.Id.TileImage);
                Title = rootView.FindViewById<TextView>(Resource.Id.TileText);

                // Item and Position are read when the click fires, not when the holder is built,
                // so the handler gets the program from the latest bind.
                rootView.Click += (sender, e) => listener(sender, e, Item, Position);
            }
        }
        #endregion
    }
}
