/*
 * Builds a Xamarin.Forms page with two large image buttons stacked in the middle of the screen.
 * Each button opens the page linked from one of the first two children of the page's content
 * element, by reloading the app through App.ReloadAndOpenDefaultMenuEntry. The constructor applies
 * the current default page style to the background and title. It then builds the grid, wraps it
 * with PageBase.PreparePanel and calls PageBase.OnAppearing.
 */
using System;
using MobileApp.Common.ApiContainer;
using MobileApp.Common.Enums;
using MobileApp.Logic;
using MobileApp.Ui;
using MobileApp.Ui.Extension;
using MobileApp.Ui.Uicomponents;
using MobileApp.Ui.Helper;
using Plugin.Settings;
using Xamarin.Forms;
using MobileApp.Helpers;
using MobileApp.Logic.Platform.Hook;

namespace MobileApp.Specific.Ui.MitaLix
{
    public class MainMitaLix : ContentPageExtended
    {
        PageBase pageBase;
        DataContentPageElement contentElement;
        /// <summary>
        /// Static, so it is shared by every instance, and each constructor overwrites it with the
        /// page default style of LogicState.CurrentDataContent.
        /// </summary>
        static DesignStylePage currentDesignStyle;
        private bool firstAppearing = true;

        /// <summary>
        /// Steps run in a fixed order: the field is assigned before BuildLayout runs, because
        /// BuildLayout reads contentElement.Childs through it, and pageBase must exist before
        /// PreparePanel and OnAppearing are called on it.
        /// </summary>
        public MainMitaLix(DataContentPageElement contentElement, bool isModal, PageAnimationType pageAnimation) : base(pageAnimation, contentElement, contentElement.DesignStylePageSafe())
        {
            if (contentElement == null)
            {
                throw new ArgumentNullException(nameof(contentElement));
            }
            this.contentElement = contentElement;

            IsModal = isModal;

            UiHelper.RefreshNavigationAndStatusBar(contentElement);
            pageBase = new PageBase(this, true, contentElement.DesignStylePageSafe());

            // The background and title come from the app-wide default page style, not from
            // contentElement's own style.
            currentDesignStyle = LogicState.CurrentDataContent.DesignStyleSafe().PageDefault;
            BackgroundColor = DesignStyleHelper.ConvertFromHex(currentDesignStyle.Background.BackgroundColor);

            this.Title = UiHelper.FormatBarTitle(this.contentElement.Title, currentDesignStyle);

            // The grid from BuildLayout is wrapped by pageBase, and that wrapped result becomes
            // the page content.
            Content = pageBase.PreparePanel(BuildLayout(), false);
            pageBase.OnAppearing();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (firstAppearing)
            {
                firstAppearing = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        /// <summary>
        /// Lays out a grid of three columns and five rows, with the two buttons in the middle
        /// column at rows 1 and 3. It needs at least two entries in contentElement.Childs, and it
        /// resolves their linked pages when the page is built, not when a button is pressed.
        /// </summary>
        View BuildLayout()
        {
            // This value is both the size passed to each button and the unit for the margins: a
            // 360-wide screen gives 144.
            double defaultMargin = UiHelper.DeviceWidth / 2.5;
            double entryY = defaultMargin / 2;

            // The status bar height is chosen per platform, either from IDeviceHook or as a fixed
            // 24. It is subtracted so that the centring uses only the usable height.
            var statusBarHeight = UiHelper.DeviceOnPlatform(DependencyService.Get<IDeviceHook>().StatusBarHeight(), 24);
            double height = DependencyService.Get<IDeviceHook>().ScreenHeight() - statusBarHeight;
            // Two side columns of width x leave DeviceWidth − 2x = defaultMargin for the star
            // column. For 360 that is 108 + 144 + 108.
            double x = (UiHelper.DeviceWidth - defaultMargin) / 2;
            // With a 360-wide screen and 616 of usable height: defaultMargin 144, entryY 72, x
            // 108, y (616 − 72 − 432) / 2 = 56. This leaves 432 for the two star rows, 216 each,
            // so the buttons and their gap sit vertically centred. On short screens y is held
            // at zero.
            double y = Math.Max(0, (height - entryY - 2 * (defaultMargin + entryY)) / 2);
            // Padding and spacing are zero, so the absolute column and row sizes add up exactly to
            // the values computed above.
            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                ColumnSpacing = 0,
                RowSpacing =  0,
                IsClippedToBounds = true,
                ColumnDefinitions = new ColumnDefinitionCollection{
                                                                        new ColumnDefinition { Width = new GridLength(x, GridUnitType.Absolute) },
                                                                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                                                                        new ColumnDefinition { Width = new GridLength(x, GridUnitType.Absolute) }
                                                                   },
                RowDefinitions = new RowDefinitionCollection{
                                                                  new RowDefinition { Height = new GridLength(y, GridUnitType.Absolute) },
                                                                  new RowDefinition { Height = new GridLength(1, GridUnitType.Star)}, 
                                                                  new RowDefinition { Height = new GridLength(entryY, GridUnitType.Absolute)},
                                                                  new RowDefinition { Height = new GridLength(1, GridUnitType.Star)},
                                                                  new RowDefinition { Height = new GridLength(y, GridUnitType.Absolute) }
                                                             }
            };

            // The linked element is looked up once here and captured by the button's closure. Its
            // Id is read only when the button is pressed.
            DataContentPageElement conceptElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, this.contentElement.Childs[0].LinkedPageId).Page.Element;
            var btn1 = new AnimationImageButton(this.contentElement.Childs[0].DisplayText,
                                                    Color.Black,
                                                    defaultMargin,
                                                    "specific_mitalix_lens_white.svg",
                                                    null,
                                                    "specific_mitalix_lens.svg"
                                                )
            {
                ButtonPressed = () =>
                {
                    // The reload is queued on the main thread, so it runs after the press handler
                    // has returned and not inside it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((App)Application.Current).ReloadAndOpenDefaultMenuEntry(null, conceptElement.Id);
                    });
                }
            };


            // This mirrors the first button, but uses the second child and the chrono images.
            DataContentPageElement trackSelectionElement = DataContentSearchHelper.GetDataContentPageElementFromId(LogicState.CurrentDataContent, contentElement.Childs[1].LinkedPageId).Page.Element;
            var btn2 = new AnimationImageButton(this.contentElement.Childs[1].DisplayText,
                                                    Color.Black,
                                                    defaultMargin,
                                                    "specific_mitalix_chrono_white.svg",
                                                    null,
                                                    "specific_mitalix_chrono.svg"
                                                )
            {
                ButtonPressed = () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ((App)Application.Current).ReloadAndOpenDefaultMenuEntry(null, trackSelectionElement.Id);
                    });
                }
            };

            // The arguments are left, right, top and bottom. Each button spans only column 1, in
            // row 1 or row 3, and the entryY row keeps the gap between them.
            grid.Children.Add(btn1.View, 1, 2, 1, 2); 
            grid.Children.Add(btn2.View, 1, 2, 3, 4);

            return grid;
        }
    }
}
