/*
 * Builds a RelativeLayout that hosts a ViewPager, whose adapter turns each ImageContainer in
 * Element.ItemsSource into an ImageView page. A bottom overlay indicates the page: circles for one
 * to five items, or a "current / total" text for more. GetView loads an image from the local
 * pictures folder when the app is not always online and the file exists; otherwise it tries the
 * item's URL and falls back to drawable resources. A short tap on the pager is reported to the
 * element as OnImageTouch while the network is connected. The collection-changed subscription
 * follows ItemsSource when it is replaced, so the adapter is refreshed when items change.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using AndroidX.ViewPager.Widget;
using MobileApp.Common;
using MobileApp.Common.Helper;
using MobileApp.Droid.Helpers;
using MobileApp.Droid.Hook;
using MobileApp.Logic;
using MobileApp.Logic.Platform.Hook;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using ViewPagerIndicator;
using AndroidOs = Android.OS;
using AndroidView = Android.Views;
using Path = System.IO.Path;

namespace MobileApp.Droid.Control
{
    /// <summary>
    /// The Xamarin native control for the image gallery
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "No better way.")]
    public class ImageGalleryRenderer : ViewRenderer<ImageGallery, RelativeLayout>, AndroidView.View.IOnTouchListener,
        ViewPager.IOnPageChangeListener
    {
        /// <summary>
        /// Maximum raw-pixel distance on each axis between Down and Up for a touch to count as a
        /// tap. For Down at (100, 200), Up at (149, 230) is a tap, but Up at (150, 200) is not,
        /// because 100 + 50 &gt; 150 is false.
        /// </summary>
        private const int TapTolerance = 50;

        /// <summary>
        /// Created only when the gallery starts with at least one item; otherwise it stays null.
        /// </summary>
        private ViewPager viewPager;
        private CirclePageIndicator pageIndicator;
        /// <summary>
        /// Exists only for galleries with more than five items, so OnPageSelected leaves the text
        /// alone otherwise.
        /// </summary>
        private TextView pageTextIndicator;
        private ImagePagerAdapter adapter;

        /// <summary>
        /// Raw screen position of the last Down event, compared with the Up position in OnTouch.
        /// </summary>
        private float touchInitialPointX;
        private float touchInitialPointY;
        private Context context;

        /// <summary>
        /// Creates the adapter on first use. Code that must not create it reads the field instead.
        /// </summary>
        private ImagePagerAdapter Adapter => this.adapter ?? (this.adapter = new ImagePagerAdapter(this));

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageGalleryRenderer"/> class
        /// </summary>
        /// <param name="context"> The context instance </param>
        public ImageGalleryRenderer(Context context)
            : base(context)
        {
            this.context = context;
        }

        /// <summary>
        /// React on change of the specified Xamarin image gallery.
        /// </summary>
        /// <param name="e"> The Xamarin image gallery </param>
        /// <exception cref="ArgumentNullException"> Occurs when parameter <paramref name="e"/> is null. </exception>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "Set as control.")]
        protected override void OnElementChanged(ElementChangedEventArgs<ImageGallery> e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            base.OnElementChanged(e);

            // The empty check and the count both enumerate ItemsSource; a null ItemsSource counts
            // as empty with a count of 0.
            var empty = (this.Element.ItemsSource == null || !this.Element.ItemsSource.Cast<ImageContainer>().Any());

            int count = this.Element.ItemsSource?.Cast<ImageContainer>().Count() ?? 0;
            // The layout, pager and indicators are built only for the first element. A gallery
            // that starts empty keeps an empty layout.
            if (e.OldElement == null)
            {
                // The element's HeightRequest is in dp and is converted to pixels for the pager's
                // height.
                int heightFromDp = AndroidHelper.GetPixelsFromDp((float)this.Element.HeightRequest);
                int pageIndicatorHeight = AndroidHelper.GetPixelsFromDp(20);

                // -1 and -2 are Android's MatchParent and WrapContent, so the layout fills the
                // width and wraps its content vertically.
                RelativeLayout relativeLayout = new RelativeLayout(this.Context)
                {
                    LayoutParameters = new AndroidView.ViewGroup.LayoutParams(-1, -2),
                };

                if (!empty)
                {
                    this.viewPager = new ViewPager(this.Context)
                    {
                        LayoutParameters = new AndroidView.ViewGroup.LayoutParams(-1, heightFromDp),
                        Adapter = this.Adapter,
                        HorizontalScrollBarEnabled = true
                    };

                    relativeLayout.AddView(this.viewPager, new AndroidView.ViewGroup.LayoutParams(-1, -1));
                    // The renderer itself receives raw touches for tap detection and page changes
                    // for the text indicator.
                    this.viewPager.SetOnTouchListener(this);
                    this.viewPager.AddOnPageChangeListener(this);

                    // One set of parameters is shared by whichever indicator is created: full
                    // width, 20 dp high, pinned to the bottom of the layout.
                    var lp = new RelativeLayout.LayoutParams(AndroidView.ViewGroup.LayoutParams.MatchParent, pageIndicatorHeight);
                    lp.AddRule(LayoutRules.AlignParentBottom);

                    // One to five items get dots; for example, three items show three circles.
                    if (count > 0 && count <= 5)
                    {
                        this.pageIndicator = new CirclePageIndicator(this.Context)
                        {
                            LayoutParameters = lp
                        };

                        // Arguments are red, green, blue and alpha, giving a half-transparent
                        // white strip behind the dots.
                        this.pageIndicator.SetBackgroundColor(new Android.Graphics.Color(255, 255, 255, 120));

                        // Set pretty measures
                        this.pageIndicator.Radius = 10;
                        this.pageIndicator.SetPadding(5, 5, 5, 5);

                        // Set pretty colors
                        this.pageIndicator.FillColor = Android.Graphics.Color.Black.ToArgb();
                        this.pageIndicator.PageColor = Android.Graphics.Color.Gray.ToArgb();
                        this.pageIndicator.StrokeColor = Android.Graphics.Color.Black;
                        this.pageIndicator.StrokeWidth = AndroidHelper.GetPixelsFromDp(2);
                        this.pageIndicator.Centered = true;
                        // Binding to the pager lets the indicator follow swipes. Its page-change
                        // listener also routes to this renderer.
                        this.pageIndicator.SetViewPager(this.viewPager);
                        this.pageIndicator.SetOnPageChangeListener(this);

                        relativeLayout.AddView(this.pageIndicator);
                    }

                    // Six or more items get a text label instead of dots; for example, eight items
                    // start as "1 / 8".
                    if (count > 5)
                    {
                        this.pageTextIndicator = new TextView(this.Context)
                        {
                            LayoutParameters = lp,
                            Gravity = AndroidView.GravityFlags.Center,
                            TextAlignment = AndroidView.TextAlignment.Center,
                        };

                        this.pageTextIndicator.SetBackgroundColor(new Android.Graphics.Color(255, 255, 255, 120));
                        // Starts at page 1. Adapter.Count recounts ItemsSource rather than reusing
                        // count.
                        this.pageTextIndicator.SetText(1.ToString() + " / " + this.Adapter.Count.ToString(), TextView.BufferType.Normal);
                        relativeLayout.AddView(this.pageTextIndicator);
                    }
                }

                // The native control is set once per renderer; later element changes only rebind
                // events.
                this.SetNativeControl(relativeLayout);
            }

            // Runs for every element change, including later ones, so handlers are attached to
            // each new element.
            this.Bind(e.NewElement);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
            Justification = "Returned as parameter.")]
        protected virtual AndroidView.View GetView(ImageContainer item, AndroidView.View convertView, AndroidView.ViewGroup parent, int position)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            // InstantiateItem always passes null for convertView, so each page gets a new
            // ImageView.
            ImageView imageView = convertView as ImageView ?? new ImageView(parent.Context);
            bool isLoadedFromLocal = false;

            // The local lookup is done only when LogicState.AlwaysOnline is false. Otherwise the
            // server path below is always used.
            if (!LogicState.AlwaysOnline)
            {
                IFileSystemHook fileSystemHook = new FileSystemHook();

                string fileName = item.FileName;
                // Only the last path segment is kept as the local file name; for example,
                // "a/b/pic.jpg" becomes "pic.jpg".
                if (!string.IsNullOrEmpty(fileName) && fileName.Contains("/"))
                {
                    fileName = fileName.Substring(fileName.LastIndexOf("/") + 1);
                }

                string filePath = Path.Combine(fileSystemHook.LocalBaseFolder(Path.Combine("medias", "pictures")), fileName);
                // Only existing files are decoded. A missing file leaves isLoadedFromLocal false,
                // so the server path is tried next.
                if (fileSystemHook.Exists(Path.Combine("medias", "pictures"), fileName))
                {
                    // load file from local storage
                    BitmapFactory.Options options = new BitmapFactory.Options
                    {
                        InJustDecodeBounds = false,
                        InPreferredConfig = Bitmap.Config.Rgb565,
                        InDither = true
                    };

                    // The file is decoded at full size in RGB_565, which uses two bytes per pixel,
                    // with dithering.
                    Bitmap img = BitmapFactory.DecodeFile(filePath, options);
                    imageView.SetImageBitmap(img);
                    isLoadedFromLocal = true;
                }
            }

            if (!isLoadedFromLocal)
            {
                // load file from server
                bool hasLink = item != null && AndroidHelper.IsValidUrl(item.FileLink);

                Bitmap bitmap = null;
                if (hasLink)
                {
                    bitmap = AndroidHelper.GetBitmapFromUrl(Path.GetFileName(item.FileLink), item.FileLink);
                    if (bitmap == null)
                    {
                        // If the URL yields no bitmap, a decode of "ic_launcher" as a file path is
                        // attempted. If that also gives null, the final else branch uses the
                        // ic_launcher drawable.
                        bitmap = BitmapFactory.DecodeFile("ic_launcher");
                    }
                }

                if (bitmap != null)
                {
                    imageView.SetImageBitmap(bitmap);
                }
                else if (!hasLink)
                {
                    // A FileLink that is not a valid URL is treated as a drawable name without its
                    // extension; for example, "photo.png" looks up drawable "photo".
                    imageView.SetImageResource(this.Resources.GetIdentifier(Path.GetFileNameWithoutExtension(item.FileLink), "drawable", this.context.PackageName));
                    // The "Drawable" tag tells DestroyItem not to recycle this bitmap, because it
                    // came from a resource rather than from a decode done here.
                    imageView.Tag = "Drawable";
                }
                else
                {
                    imageView.SetImageResource(this.Resources.GetIdentifier(Path.GetFileNameWithoutExtension("ic_launcher"), "drawable", this.context.PackageName));
                    imageView.Tag = "Drawable";
                }
            }

            // FitCenter scales the whole image into the page while keeping its aspect ratio.
            imageView.SetScaleType(ImageView.ScaleType.FitCenter);
            return imageView;
        }

        private void Bind(ImageGallery newElement)
        {
            if (newElement != null)
            {
                // PropertyChanging and PropertyChanged are used together to move the
                // collection-changed handler when ItemsSource is replaced.
                newElement.PropertyChanging += this.ElementPropertyChanging;
                newElement.PropertyChanged += this.ElementPropertyChangedLocal;

                if (newElement.ItemsSource != null)
                {
                    newElement.ItemsSource.CollectionChanged += this.DataCollectionChanged;
                }
            }
        }

        private void ElementPropertyChanging(object sender, Xamarin.Forms.PropertyChangingEventArgs e)
        {
            // PropertyChanging fires before the new value is set, so Element.ItemsSource is still
            // the old collection here and its handler is detached.
            if (e.PropertyName == "ItemsSource" && this.Element.ItemsSource != null)
            {
                this.Element.ItemsSource.CollectionChanged -= this.DataCollectionChanged;
            }
        }

        private void DataCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The field stays null when the gallery was created empty; there is no pager to notify then.
            this.adapter?.NotifyDataSetChanged();
        }

        private void ElementPropertyChangedLocal(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // PropertyChanged fires after the replacement, so this attaches the handler to the new
            // collection.
            if (e.PropertyName == "ItemsSource" && this.Element.ItemsSource != null)
            {
                this.Element.ItemsSource.CollectionChanged += this.DataCollectionChanged;
            }
        }

        /// <summary>
        /// React on a touch event.
        /// </summary>
        /// <param name="v">The touched view</param>
        /// <param name="e">The associated touch event args</param>
        /// <returns>Returns true for movements and false for rest.</returns>
        public bool OnTouch(AndroidView.View v, AndroidView.MotionEvent e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Every path returns false, so the pager still receives all touches and keeps handling
            // swipes itself.
            switch (e.Action)
            {
                case AndroidView.MotionEventActions.Move:
                    // Move is passed straight through; only Down and Up are recorded.
                    return false;

                case AndroidView.MotionEventActions.Down:
                    {
                        this.touchInitialPointX = e.RawX;
                        this.touchInitialPointY = e.RawY;
                    }

                    break;

                case AndroidView.MotionEventActions.Up:
                    {
                        // Both axes must stay strictly within TapTolerance of the Down point for
                        // the touch to count as a tap rather than a swipe.
                        bool isClosestForX = this.touchInitialPointX + TapTolerance > e.RawX && this.touchInitialPointX - TapTolerance < e.RawX;
                        bool isClosestForY = this.touchInitialPointY + TapTolerance > e.RawY && this.touchInitialPointY - TapTolerance < e.RawY;

                        if (isClosestForX && isClosestForY && AndroidHelper.IsNetworkConnected())
                        {
                            // The zero-based index of the currently shown page is passed to the
                            // element.
                            this.Element.OnImageTouch(this, new ImageTouchEventArgs(this.viewPager.CurrentItem));
                        }
                    }

                    break;
            }

            return false;
        }

        /// <summary>
        /// The on page scrolled event.
        /// </summary>
        /// <param name="position"> The position. </param>
        /// <param name="positionOffset"> The position offeset. </param>
        /// <param name="positionOffsetPixels"> The page offset pixels. </param>
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// The on page scroll state changed event.
        /// </summary>
        /// <param name="state"> The page state. </param>
        public void OnPageScrollStateChanged(int state)
        {
        }

        /// <summary>
        /// The on page selected event.
        /// </summary>
        /// <param name="position"> The position. </param>
        [SuppressMessage(
            "Microsoft.Usage",
            "CA2233:OperationsShouldNotOverflow",
            MessageId = "position+1",
            Justification = "No risk.")]
        public void OnPageSelected(int position)
        {
            // position is zero-based, so position 0 of 8 items shows "1 / 8".
            this.pageTextIndicator?.SetText(string.Format("{0} / {1}", position + 1, this.Adapter.Count), TextView.BufferType.Normal);
        }

        private class ImagePagerAdapter : PagerAdapter
        {
            private ImageGalleryRenderer galleryRenderer;

            public ImagePagerAdapter(ImageGalleryRenderer galleryRenderer)
            {
                this.galleryRenderer = galleryRenderer;
            }

            /// <summary>
            /// Recounted on each call by enumerating ItemsSource, so added or removed items are
            /// reflected after NotifyDataSetChanged.
            /// </summary>
            public override int Count => this.galleryRenderer.Element.ItemsSource.Cast<ImageContainer>().Count();

            /// <summary>
            /// InstantiateItem returns the page view itself as the key object, so a view matches
            /// only itself.
            /// </summary>
            public override bool IsViewFromObject(AndroidView.View view, Java.Lang.Object @object) =>
                view == @object as ImageView;

            public override Java.Lang.Object InstantiateItem(AndroidView.ViewGroup container, int position)
            {
                // The items are copied to an array for every page that is created, and the
                // position indexes that array.
                AndroidView.View viewToAdd = this.galleryRenderer.GetView(this.galleryRenderer.Element.ItemsSource.Cast<ImageContainer>().ToArray()[position], null, container, position);

                (container as ViewPager).AddView(viewToAdd);
                return viewToAdd;
            }

            [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope",
                Justification = "Recycle the bitmap to free some space.")]
            public override void DestroyItem(AndroidView.ViewGroup container, int position, Java.Lang.Object @object)
            {
                // Bitmaps decoded for a page are recycled when the page is destroyed, and the view
                // is cleared so it no longer refers to the recycled bitmap. Pages tagged
                // "Drawable" were set from resources and are only removed.
                ImageView view = @object as ImageView;
                var bitmapDrawable = view.Drawable as Android.Graphics.Drawables.BitmapDrawable;
                if (bitmapDrawable?.Bitmap != null)
                {
                    if (view.Tag == null || !(view.Tag.ToString() == "Drawable"))
                    {
                        bitmapDrawable.Bitmap.Recycle();
                        view.SetImageDrawable(null);
                        view.SetImageBitmap(null);
                    }
                }

                ((ViewPager)container).RemoveView(view);
            }
        }
    }
}
