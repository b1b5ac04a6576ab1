/*
 * Shows one service request as a tabbed page with eleven tabs, each a separate view built from the
 * request, plus a custom label in the navigation bar. Details and card tabs get the whole request,
 * the changelog tab gets its RequestId, and all other tabs get its PanelId.
 */
using MobileApp.Helpers;
using MobileApp.Model;
using MobileApp.View.PanelInfo;
using MobileApp.View.RequestInfo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.View {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestTabbedView : TabbedPage {
        /// <summary>
        /// The request must not be null, because its fields are read directly to build every tab.
        /// </summary>
        public RequestTabbedView(Request request) {

            // This loads the compiled XAML first, so any content it declares exists before the
            // code below adds tabs.
            InitializeComponent();

            // These settings only take effect when the page is pushed onto a NavigationPage.
            NavigationPage.SetHasNavigationBar(this, true);
            NavigationPage.SetHasBackButton(this, true);

            ContentPage info = new RequestDetailsView(request) { Title = MobileApp.Resources.AppResource.Details };
            ContentPage card = new PanelCardView(request) { Title = MobileApp.Resources.AppResource.Card };
            ContentPage devices = new PanelDevicesView(request.PanelId) { Title = MobileApp.Resources.AppResource.Devices };
            ContentPage remote = new PanelRemoteControlView(request.PanelId) { Title = MobileApp.Resources.AppResource.RemoteControl };
            ContentPage groups = new PanelGroupsView(request.PanelId) {Title = MobileApp.Resources.AppResource.Groups};
            ContentPage zones = new PanelZonesView(request.PanelId) {Title = MobileApp.Resources.AppResource.Zones};
            // The same view class backs two tabs; its string argument picks which kind of pictures
            // it shows.
            ContentPage schemes = new PanelPicturesView(request.PanelId, "schema") { Title = MobileApp.Resources.AppResource.Schemas };
            ContentPage photos = new PanelPicturesView(request.PanelId, "photo") { Title = MobileApp.Resources.AppResource.Photos };
            ContentPage responsibles = new PanelResponsiblesView(request.PanelId) { Title = MobileApp.Resources.AppResource.Responsibles };
            ContentPage changelogs = new RequestChangelogView(request.RequestId) { Title = MobileApp.Resources.AppResource.Changelog };
            ContentPage events = new PanelEventsView(request.PanelId) { Title = MobileApp.Resources.AppResource.Events };

            // Tab order follows these Add calls, not the creation order above: the remote-control
            // tab is created fourth but shown eighth.
            Children.Add(info);
            Children.Add(card);
            Children.Add(devices);
            Children.Add(groups);
            Children.Add(zones);
            Children.Add(schemes);
            Children.Add(photos);
            Children.Add(remote);
            Children.Add(events);
            Children.Add(responsibles);
            Children.Add(changelogs);

            // The title joins a localized word with the request number, e.g. "Request" and 42 give
            // "Request - 42".
            Label titleView = new Label {
                Text = MobileApp.Resources.AppResource.Request + " - " + request.RequestNo,
                TextColor = Color.Black, 
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                FontSize = AppConstants.DefaultFontSize
            };

            // The label replaces the default text title in the navigation bar.
            NavigationPage.SetTitleView(this, titleView);

        }
    }
}
