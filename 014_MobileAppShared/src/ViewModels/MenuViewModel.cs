/*
 * Builds and maintains the side menu. SetMasterMenu creates the full item list, refreshes every
 * item, then keeps only those whose Visible is true and replaces the collection. It runs at
 * construction, when authentication changes and when ShowAboutItem is set. Customer-details and
 * schedule messages from UserContext only refresh the items already in the list. Selecting an item
 * either pushes a new page onto the detail navigation of the main MasterDetailPage or runs the
 * item's action on a background task.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using MobileApp.Shared.Constants;
using MobileApp.Shared.Controllers;
using MobileApp.Shared.Extensions;
using MobileApp.Shared.Models;
using CYVETO.Api.PublicInterface.Models;
using Xamarin.Forms;

namespace MobileApp.Shared.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        public ICommand ListViewItemSelected { get; set; }
        public ObservableCollection<MenuItemModel> _listViewIS = new ObservableCollection<MenuItemModel>();

        public MenuViewModel()
        {
            InitCommands();
            SetMasterMenu();
            Version = "Version: " + AboutViewModel.VersionText;

            // Each handler receives the UserContext that sent the message, but the handlers read
            // UserContext.Current instead.
            MessagingCenter.Subscribe<UserContext>(this, MessagingCenterConstants.CustomerDetailsFetched, OnCustomerDetailsFetched);
            MessagingCenter.Subscribe<UserContext>(this, MessagingCenterConstants.AuthenticationChanged, OnAuthenticationChanged);
            MessagingCenter.Subscribe<UserContext>(this, MessagingCenterConstants.ScheduleSwitched, OnScheduleSwitched);
        }

        public ObservableCollection<MenuItemModel> ListViewIS
        {
            get { return _listViewIS; }
            set { _listViewIS = value; }
        }

        public string Address
        {
            get
            {
                // Null while no customer details are loaded; otherwise the active schedule's
                // address in display form.
                return (UserContext.Current.CustomerDetails != null) ? UserContext.Current.CustomerDetails?.ActiveSchedule.GetAddress().ToDisplayAddress() : null;
            }
        }

        public string CustomerName
        {
            get
            {
                return (UserContext.Current.CustomerDetails != null) ? UserContext.Current.CustomerDetails.DisplayName : null;
            }
        }

        public string Version { get; set; }

        void OnCustomerDetailsFetched(UserContext sender)
        {
            // ToList copies the items before refreshing them. Items hidden when the menu was built
            // are not added back here; only SetMasterMenu can restore them.
            _listViewIS.ToList().ForEach(x => { x.Refresh(); });
            OnPropertyChanged(nameof(CustomerName));
            OnPropertyChanged(nameof(Address));
            OnPropertyChanged(nameof(ListViewIS));
        }

        void OnScheduleSwitched(UserContext sender)
        {
            _listViewIS.ToList().ForEach(x => { x.Refresh(); });
            OnPropertyChanged(nameof(ListViewIS));
        }

        void OnAuthenticationChanged(UserContext sender)
        {
            // The menu is rebuilt rather than refreshed, because visibility filtering at build
            // time removes items; for example, Log out is absent until a rebuild after sign-in.
            SetMasterMenu();
            OnPropertyChanged(nameof(ListViewIS));
        }

        void InitCommands()
        {
            try
            {
                ListViewItemSelected = new Command(sender =>
                {
                    var menuItem = sender as MenuItemModel;
                    if (menuItem.NavigationPage != null)
                    {
                        var masterDetailPage = Application.Current.MainPage as MasterDetailPage;
                        // Activator picks the page constructor by argument: the FullPageBrowser
                        // items pass a FullPageBrowserViewType, and others use the parameterless
                        // constructor.
                        if (menuItem.NavigationPageConstructorArg != null)
                        {
                            masterDetailPage.Detail.Navigation.PushAsync(Activator.CreateInstance(menuItem.NavigationPage, menuItem.NavigationPageConstructorArg) as Page);
                        }
                        else
                        {
                            masterDetailPage.Detail.Navigation.PushAsync(Activator.CreateInstance(menuItem.NavigationPage) as Page);
                        }
                        // Closes the flyout once navigation has started; PushAsync is not awaited.
                        masterDetailPage.IsPresented = false;
                    }
                    else
                    {
                        // Items without a page, such as Log out, run their action on the thread
                        // pool, so the action must marshal any UI work itself.
                        Task.Run(() => menuItem.CommandAction.Invoke());
                    }
                });
            }
            catch (Exception)
            {
                throw;
            }
        }

        bool showAboutItem = false;
        public bool ShowAboutItem
        {
            get => showAboutItem;
            set
            {
                showAboutItem = value;
                // Setting the flag rebuilds the whole menu, since the About item is dropped from
                // the list when hidden.
                SetMasterMenu();
            }
        }

        void SetMasterMenu()
        {
            try
            {
                _listViewIS.Clear();
                _listViewIS.Add(new MenuItemModel { ListViewText = "Account details", NavigationPage = typeof(Views.AccountDetails), IsVisibleCommand = () => UserContext.Current?.IsAuthenticated ?? false, ImageSource = "burger_menu_acc_details" });
                _listViewIS.Add(new MenuItemModel
                {
                    ListViewText = $"Switch account ({UserContext.Current.ActiveScheduleId:00})",
                    NavigationPage = typeof(Views.SwitchAccounts),
                    IsEnabledCommand = () => UserContext.Current?.HasMultipleSchedules ?? false,
                    IsVisibleCommand = () => (UserContext.Current?.IsAuthenticated ?? false) && (UserContext.Current?.HasMultipleSchedules ?? false),
                    ImageSource = "burger_menu_switch.png",
                    TextCommand = () => $"Switch account ({UserContext.Current.ActiveScheduleId:00})",
                });

                // IsAuthenticated == false is false when UserContext.Current is null, so Pay now
                // shows only for a known, signed-out user.
                _listViewIS.Add(new MenuItemModel { ListViewText = "Pay now", ImageSource = "burger_menu_paynow.png", NavigationPage = typeof(Views.FullPageBrowser), NavigationPageConstructorArg = Views.FullPageBrowserViewType.PayNow, IsVisibleCommand = () => UserContext.Current?.IsAuthenticated == false });
                _listViewIS.Add(new MenuItemModel { ListViewText = "Privacy policy", ImageSource = "burger_menu_privacy.png", NavigationPage = typeof(Views.FullPageBrowser), NavigationPageConstructorArg = Views.FullPageBrowserViewType.PrivacyPolicy });
                _listViewIS.Add(new MenuItemModel { ListViewText = "Terms and conditions", ImageSource = "burger_menu_obdavio.png", NavigationPage = typeof(Views.FullPageBrowser), NavigationPageConstructorArg = Views.FullPageBrowserViewType.TermsAndConditions });
                // Visibility reads ShowAboutItem at refresh time.
                _listViewIS.Add(new MenuItemModel { ListViewText = "About", NavigationPage = typeof(Views.About), IsEnabledCommand = () => true, ImageSource = "burger_menu_app.png", IsVisibleCommand = () => ShowAboutItem });

                _listViewIS.Add(new MenuItemModel { ListViewText = "Log out", CommandAction = AuthenticationController.LogOut, IsEnabledCommand = () => UserContext.Current?.IsAuthenticated ?? false, IsVisibleCommand = () => UserContext.Current?.IsAuthenticated ?? false, ImageSource = "burger_menu_log_out.png" });

                // Refresh runs on every item before the filter below reads Visible.
                _listViewIS.ToList().ForEach(x => x.Refresh());
                // A new collection replaces the field, so views bound to the old instance see it
                // only after the ListViewIS notification that follows.
                _listViewIS = new ObservableCollection<MenuItemModel>(_listViewIS.Where(x => x.Visible));

                OnPropertyChanged("ListViewIS");
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
