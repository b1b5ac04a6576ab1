// Stand-in for more of Xamarin.Forms.Platform.Android: the legacy (non-AppCompat) button and carousel page
// renderers, and the font and formatted-text conversions. The carousel page renderer holds a pager with one
// page view per child page, kept in step with the element's current page.
using System;
using System.ComponentModel;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Xamarin.Forms.Platform.Android
{
    public class ButtonRenderer : StockRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer(Context context) : base(context) { }
        protected override global::Android.Widget.Button CreateNativeControl() => new global::Android.Widget.Button(Context) { Text = Element?.Text };
    }

    public class CarouselPageRenderer : VisualElementRenderer<CarouselPage>, ViewPager.IOnPageChangeListener
    {
        ViewPager pager;

        public CarouselPageRenderer(Context context) : base(context) { }

        protected override void OnElementChanged(ElementChangedEventArgs<CarouselPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (pager == null)
            {
                pager = new ViewPager(Context);
                pager.AddOnPageChangeListener(this);
                AddView(pager, 0);
            }
            pager.Adapter = new PageAdapter(e.NewElement);
            SelectCurrentPage();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == "CurrentPage") SelectCurrentPage();
        }

        void SelectCurrentPage()
        {
            var index = Element.CurrentPage == null ? -1 : Element.Children.IndexOf(Element.CurrentPage);
            if (index >= 0) pager.SetCurrentItem(index, false);
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageScrollStateChanged(int state) { }

        public void OnPageSelected(int position)
        {
            if (Element != null && position < Element.Children.Count) Element.CurrentPage = Element.Children[position];
        }

        sealed class PageAdapter : PagerAdapter
        {
            readonly CarouselPage page;
            public PageAdapter(CarouselPage page) { this.page = page; }
            public override int Count => page.Children.Count;
            public override bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object) => view == @object;
            public override Java.Lang.Object InstantiateItem(global::Android.Views.ViewGroup container, int position)
            {
                // Each pager page is an empty FrameLayout; the children's renderers are never
                // created here, unlike Forms, which fills each page with its child page's view.
                var view = new FrameLayout(container.Context);
                container.AddView(view);
                return view;
            }
            public override void DestroyItem(global::Android.Views.ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((global::Android.Views.View)@object);
        }
    }

    public static class FontExtensions
    {
        public static Typeface ToTypeface(this Font self)
        {
            var style = (self.FontAttributes.HasFlag(FontAttributes.Bold) ? TypefaceStyle.Bold : TypefaceStyle.Normal)
                | (self.FontAttributes.HasFlag(FontAttributes.Italic) ? TypefaceStyle.Italic : TypefaceStyle.Normal);
            // A FontFamily is passed straight to Typeface.Create; Forms also resolves asset font
            // files named in it.
            return self.FontFamily == null ? Typeface.Create(Typeface.Default, style) : Typeface.Create(self.FontFamily, style);
        }

        /// <summary>The font size in scaled pixels; a named size as Android's stock text sizes.</summary>
        public static float ToScaledPixel(this Font self)
        {
            if (self.IsDefault) return 14;
            if (!self.UseNamedSize) return (float)self.FontSize;
            switch (self.NamedSize)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }
    }

    public static class FormattedStringExtensions
    {
        /// <summary>The spans' text in one character sequence (the spans' styles are not kept).</summary>
        public static Java.Lang.ICharSequence ToAttributed(this FormattedString formattedString, Font defaultFont, Color defaultForegroundColor, TextView view)
            => new Java.Lang.String(formattedString?.ToString() ?? string.Empty);
    }
}
