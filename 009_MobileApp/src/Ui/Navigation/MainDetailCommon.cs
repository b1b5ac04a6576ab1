/*
 * Shows a page built from a DetailEntry binding context and passes its lifecycle events on to that
 * page. When the binding context changes, the previous inner page is told it is destroyed. A new
 * page is then created through PageManager and published as NavigationState.CurrentCarouselPage.
 * Its content, background, status bar colour, navigation bar visibility and landscape flags are
 * copied onto this page. The appearing, disappearing, back button, hidden and destroyed calls are
 * then forwarded to the inner page whenever it is a ContentPageExtended.
 */
using Xamarin.Essentials;
using MobileApp.Logic;
using MobileApp.Logic.Service;
using MobileApp.Ui.DefaultView;
using MobileApp.Ui.Container;
using Xamarin.Forms;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using MobileApp.Ui.ViewElement;
using FFImageLoading.Forms;

namespace MobileApp.Ui.Navigation
{
    public class MainDetailCommon : ContentPageExtended
    {
        /// <summary>
        /// Inner page built for the current DetailEntry. It is null until the first DetailEntry
        /// binding context arrives.
        /// </summary>
        Page carouselPage;

        public Page CarouselPage => carouselPage;
        DetailEntry detailEntry;

        public MainDetailCommon() : base(PageAnimationType.Fade, LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            this.BackgroundColor = DesignStyleHelper.ConvertFromHex(LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (carouselPage != null)
            {
                // Appeared is forwarded only while the navigation page's current page is a
                // MenuMainDetail or a MainDetailCommon.
                if (NavigationState.NavigationPage != null)
                    if (NavigationState.NavigationPage.CurrentPage is MenuMainDetail || NavigationState.NavigationPage.CurrentPage is MainDetailCommon)
                    {
                        ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
                        contentPageExtended?.Appeared();
                    }
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (carouselPage != null)
            {
                ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
                contentPageExtended?.Disappeared();
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // The previous inner page is told it is destroyed before it is replaced, so its
            // cleanup runs even if no new DetailEntry follows.
            if (carouselPage != null)
            {
                ContentPageExtended contentPageExtended1 = carouselPage as ContentPageExtended;
                contentPageExtended1?.PageDestroyed();
            }

            detailEntry = BindingContext as DetailEntry;

            // A context that is not a DetailEntry builds nothing new, and carouselPage keeps
            // pointing to the destroyed page.
            if (detailEntry == null)
                return;

            carouselPage = PageManager.CreatePageExtendedElement(detailEntry, PageAnimationType.Default);
            this.BackgroundColor = carouselPage.BackgroundColor;
            this.BackgroundImageSource = carouselPage.BackgroundImageSource;

            NavigationState.CurrentCarouselPage = carouselPage;

            ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
            if (contentPageExtended != null)
            {
                // Only the inner page's view tree is shown here. The inner page itself is never
                // navigated to, so its lifecycle comes only from the calls in this class.
                Content = contentPageExtended.Content;

                // On iOS, Appeared is also called at build time, on top of the call from
                // OnAppearing.
                if (Device.RuntimePlatform == Device.iOS)
                    contentPageExtended.Appeared();

                // The status bar style comes from the inner page's element style, falling back to
                // the app's default page style.
                DesignStylePage desingStylePage = contentPageExtended.PageElement?.DesignStylePageSafe() ?? LogicState.CurrentDataContent?.DesignStyleSafe()?.PageDefault;
                if (desingStylePage != null)
                    if (desingStylePage.Bar != null)
                        MobileApp.Ui.Helper.UiHelper.ChangeStatusBarBackgroundColor(DesignStyleHelper.ConvertFromHex(desingStylePage.Bar.StatusBarColor));

                // The navigation bar is only ever hidden here, never shown again.
                if (contentPageExtended.HideNavigationBar is true)
                    NavigationPage.SetHasNavigationBar(this, false);

                this.SupportLandscape = contentPageExtended.SupportLandscape;
                this.ForceLandscape = contentPageExtended.ForceLandscape;
            }

            // The page title follows the Title property of the bound DetailEntry.
            this.SetBinding(Page.TitleProperty, "Title");

        }

        /// <summary>
        /// The inner page gets the base result and decides the final return value.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (carouselPage != null)
            {
                ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
                if (contentPageExtended != null)
                    return contentPageExtended.BackButtonPressed(base.OnBackButtonPressed());
            }

            return base.OnBackButtonPressed();
        }

        protected override void PageHiddenHook()
        {
            if (carouselPage != null)
            {
                ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
                contentPageExtended?.PageHidden();
            }
        }

        protected override void PageDestroyedHook()
        {
            if (carouselPage != null)
            {
                ContentPageExtended contentPageExtended = carouselPage as ContentPageExtended;
                contentPageExtended?.PageDestroyed();
            }
        }
    }
}
