/*
 * Builds square cells for a grid of loyalty points, one cell per entry in Items, each showing a
 * 1-based number and the vendor logo. A stamped point shows the logo at full opacity and hides its
 * number, while an unstamped one shows the number over a faded logo. ClearAllStamped resets every
 * entry, after which the grid has to be redrawn for the change to appear. PointSize and
 * IconPadding are read in dip on each GetView, so they need to be set before the grid draws its
 * cells.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using MobileApp.Android.Services;
using MobileApps.Common.Models.App;
using MobileApps.Common.Models.Vendor;
using ImageViewAsync = FFImageLoading.Views.ImageViewAsync;
using Animation = Android.Views.Animations.Animation;
using MobileApps.Common;

namespace MobileApp.Android.Adapters
{
    public class LoyaltyPointsAdapter : BaseAdapter
    {
        private Context mContext;
        /// <summary>
        /// Public and replaceable; Count treats null as an empty grid, while GetView indexes the
        /// list directly.
        /// </summary>
        public List<AppLoyaltyPoint> Items = new List<AppLoyaltyPoint>();
        public Drawable IconImage { get; set; }
        private int _borderSize = 0;
        public int PointSize { get; set; }
        public int BorderSize { get { return _borderSize; } set { _borderSize = value; } }
        private int _iconPadding = 4;
        public int IconPadding { get { return _iconPadding; } set { _iconPadding = value; } }
        /// <summary>
        /// Always zero, so the icon padding comes from IconPadding alone.
        /// </summary>
        private int BorderPadding { get { return 0; } }

        public LoyaltyPointsAdapter(Context c)
        { 
            mContext = c;
            // With a null context the constructor stops here, leaving the inflater and both
            // colours unset.
            if (mContext == null)
                return;

            inflater = (LayoutInflater)mContext.GetSystemService(Context.LayoutInflaterService);
            // Custom colours come from shared settings as colour strings, and Color.ParseColor
            // throws on one it cannot parse; empty settings fall back to fixed colours.
            if (!String.IsNullOrEmpty(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY))
                secondaryColour = new Color(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR_SECONDARY));
            else
                secondaryColour = new Color(Color.CornflowerBlue);

            if (!String.IsNullOrEmpty(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR))
                primaryColour = new Color(Color.ParseColor(SharedMobileHelper.CUSTOM_BACKGROUND_COLOR));
            else
                primaryColour = new Color(Color.DarkGray);

        }

        public override int Count
        {
            get { return Items?.Count ?? 0; }
        }

        public Activity ParentActivity { get; set; }
        Color? primaryColour = null;
        Color? secondaryColour = null;

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return 0;
        }

        public void ClearAllStamped()
        {
            foreach (var c in Items)
                c.IsStamped = false;
        }

        public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, global::Android.Views.ViewGroup parent)
        {
            RelativeLayout view = null;
            // New cells are inflated without a parent and given explicit square params of
            // PointSize dip per side, so a PointSize of 40 at density 2.0 gives 80 x 80 pixels.
            // Recycled cells keep the size they were created with.
            if (convertView == null)
            {
                view = (RelativeLayout)inflater.Inflate(Resource.Layout.LoyaltyPointLayout, null);
                var layoutParams = new AbsListView.LayoutParams((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, PointSize, mContext.Resources.DisplayMetrics), (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, PointSize, mContext.Resources.DisplayMetrics));
                view.LayoutParameters = layoutParams;
            }
            else
                view = (RelativeLayout)convertView;

            var loyaltyPoint = Items[position];
            var numberLabel = view.FindViewById<TextView>(Resource.Id.loyaltyPointNumber);
            ImageViewAsync pointIcon = view.FindViewById<FFImageLoading.Views.ImageViewAsync>(Resource.Id.loyaltyPointIcon);

            // The logo is loaded through a separate ImageViewAsync bound to ParentActivity, and
            // the callback copies the resulting drawable onto the cell's icon; with no logo URL
            // the icon keeps whatever it already shows.
            if (!String.IsNullOrEmpty(SharedMobileHelper.VENDOR_LOGO_IMAGE_URL))
            {
                ImageViewAsync MainImage = new ImageViewAsync(ParentActivity);

                CacheHelper.LoadImageFromUrlOrCachedAsync(ParentActivity, MainImage, SharedMobileHelper.VENDOR_LOGO_IMAGE_URL, true, imageResult =>
                {
                    pointIcon.SetImageDrawable(imageResult.Drawable);
                });
            }
            pointIcon.Visibility = ViewStates.Visible;
            // Turns the zero-based position into the label, so position 0 shows "1"; position is
            // not read again after this.
            numberLabel.Text = (++position).ToString();
            var layoutParams2 = (RelativeLayout.LayoutParams)pointIcon.LayoutParameters;
            layoutParams2.AddRule(LayoutRules.CenterInParent);
            layoutParams2.Width = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, PointSize, mContext.Resources.DisplayMetrics);
            layoutParams2.Height = layoutParams2.Width;
            // The same padding goes on all four sides: with the default IconPadding of 4 and
            // BorderPadding of 0 that is 4 dip, or 12 pixels at density 3.0.
            pointIcon.SetPadding((int)TypedValue.ApplyDimension(ComplexUnitType.Dip, IconPadding + BorderPadding, mContext.Resources.DisplayMetrics),
                (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, IconPadding + BorderPadding, mContext.Resources.DisplayMetrics),
                (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, IconPadding + BorderPadding, mContext.Resources.DisplayMetrics),
                (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, IconPadding + BorderPadding, mContext.Resources.DisplayMetrics));

            // Each branch sets both the number visibility and the icon alpha, so a recycled cell
            // shows the state of its current item.
            if (loyaltyPoint.IsStamped)
            {
                numberLabel.Visibility = ViewStates.Gone;
                pointIcon.Alpha = 1f;
            }
            else
            {
                numberLabel.Visibility = ViewStates.Visible;
                pointIcon.Alpha = 0.25f;
            }

            return view;
        }

        LayoutInflater inflater;
        private int animateIndex = 0;
    }
}
