/*
 * Modal page styled from the default page design style: its background colour comes from that
 * style and its content is a stack layout. On UWP only, that layout shows the header logo.
 */
using MobileApp.Ui.Extension;
using MobileApp.Ui.Helper;
using Xamarin.Forms;

namespace MobileApp.Ui
{
    /// <summary>
    /// Used to restore the navigation of an root page after another page application has finished.
    /// </summary>
    public class RestoreNavigationFake : ContentPageExtended
    {
        public RestoreNavigationFake()
            : base(Logic.LogicState.CurrentDataContent.DesignStyleSafe().PageDefault)
        {
            BackgroundColor = Common.ApiContainer.DesignStyleHelper.ConvertFromHex(Logic.LogicState.CurrentDataContent.DesignStyleSafe().PageDefault.Background.BackgroundColor);
            IsModal = true;

            StackLayout masterLayout = new DefaultView.StackLayoutDefault { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.StartAndExpand };
            // On other platforms the layout stays empty, so the page shows only its background.
            if (Device.RuntimePlatform == "UWP")
            {
                masterLayout.Children.Add(UiHelper.LogoForHeader);
            }

            Content = masterLayout;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
