/*
 * Shows the current user's notifications in a list grouped by month, with pull-to-refresh and
 * paged loading. OnAppearing and the refresh command both call GetNotifications. It fetches all
 * notifications from the mobile API and builds one header group per month into _notifications.
 * LoadNotifications then copies those groups, seven at a time, into the bound
 * notificationsCollection, and the list's load-more command keeps appending further pages from the
 * same _notifications. Tapping a row opens either the statements list or a page for that single
 * notification.
 */
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Models;
using MobileApp.Resx;
using PushNotification.Plugin;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class NotificationsListPage : NotificationsListPageXaml
	{
		#region Constructor
		public NotificationsListPage ()
		{
			NavigationPage.SetHasNavigationBar (this, true);
            Initialize();
		}
		#endregion

		#region PrivateVariables
		private List<GroupedNotificationsModel> _notifications;
		#endregion

		#region PrivateProperties
		private ObservableCollection<GroupedNotificationsModel> notificationsCollection { get; set; }
        #endregion

        #region Methods
        protected override void Initialize()
        {
            // The commands below reference lvNotifications, which exists only after
            // InitializeComponent has run.
            InitializeComponent();

            // Pull-to-refresh rebuilds everything from a fresh API call, and the spinner is
            // cleared only once that call has finished.
            lvNotifications.RefreshCommand = new Command(async () =>
            {
                await App.ExecuteIfConnected(async () =>
                {
                    await GetNotifications();
                    lvNotifications.IsRefreshing = false;
                });
            });

            // Load-more makes no API call; it only appends the next page of month groups already
            // held in _notifications.
            lvNotifications.LoadMoreCommand = new Command( async () =>
            {
                await App.ExecuteIfConnected(async () =>
                {
                    await Task.Delay(50);
                    LoadNotifications();
                });
            });
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await App.ExecuteIfConnected(async () =>
            {
                // The IsBusy guard stops a second fetch from starting if the page reappears while
                // a load is still running; GetNotifications resets the flag in its finally block.
                if (ViewModel.IsBusy) return;

                ViewModel.IsBusy = true;
                ViewModel.IndicatorMsg = AppResources.LoadingIndicator;

                layoutActivityIndicator.IsVisible = true;
                await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, easing: Easing.CubicIn);

                await GetNotifications();
            });
        }

        private async Task GetNotifications()
        {
            // Both fields are replaced on every fetch, so paging restarts at zero, and the new
            // collection is bound to the list further down.
            notificationsCollection = new ObservableCollection<GroupedNotificationsModel>();
            _notifications = new List<GroupedNotificationsModel>();

            bool hasError = false;

            try
            {
                var x = await App.CallMobileApiAuthenticatedAsync<Message>(App.MobileApi.BeginGetUserNotifications, App.MobileApi.EndGetUserNotifications);

                // Any other kind of Message result counts as having no notifications and leads to
                // the popup in the else branch.
                if (x is Notifications)
                {
                    Notifications notificationItems = (Notifications)x;

                    foreach (var month in notificationItems.monthItemValues)
                    {
                        // This tests the whole list, not the current month. A month with no
                        // matching items still gets an empty header group, and an empty list
                        // pushes the popup once for each month entry.
                        if (notificationItems.NotificationsList.Count > 0)
                        {
                            var group = new GroupedNotificationsModel()
                            {
                                HeaderName = month.MonthName,
                                HeaderBG = (Color)Application.Current.Resources["LightGray"],
                                LayoutOption = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand
                            };

                            // Items are matched to a group by exact MonthName string equality. A
                            // notification whose month is not among monthItemValues appears in no
                            // group.
                            foreach (var notification in notificationItems.NotificationsList)
                            {
                                if (notification.MonthName == month.MonthName)
                                {
                                    var dtObj = notification.Date;

                                    // RTL mirrors the row: LTR gives ColumnOne 0 and ColumnThree
                                    // 2, and RTL swaps them along with the alignments. Unread
                                    // items get the bell icon and the UnreadListItemBG colour,
                                    // while read items get no icon and OffWhite. DayOfWeek is the
                                    // current culture's abbreviated day name in upper case.
                                    group.Add(new NotificationsModel
                                    {
                                        Id = notification.Id,
                                        NotificationType = notification.Type,
                                        Title = notification.Title,
                                        Day = dtObj.Day.ToString(),
                                        DayOfWeek = dtObj.ToString("ddd").ToUpper(),
                                        Descr = notification.Descr,

                                        Icon = notification.hasRead ? null : FontAwesome.FABell,
                                        BGColor = notification.hasRead ? (Color)Application.Current.Resources["OffWhite"] : (Color)Application.Current.Resources["UnreadListItemBG"],
                                        ColumnOne = ViewModel.LayoutDirection == "RTL" ? 2 : 0,
                                        ColumnThree = ViewModel.LayoutDirection == "RTL" ? 0 : 2,
                                        ColumnOneDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                        ColumnThreeDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
                                        XTextAlignment = ViewModel.LayoutDirection == "RTL" ? TextAlignment.End : TextAlignment.Start
                                    });
                                }
                            }

                            _notifications.Add(group);
                        }
                        else
                        {
                            PopupMessagePage returnMessageModal = new PopupMessagePage(
                                AppResources.NoNotificationsDesc
                            );
                            await Navigation.PushPopupAsync(returnMessageModal, true);
                        }
                    }

                    // Only the first page of up to seven groups is shown at first; later pages
                    // arrive through the load-more command.
                    LoadNotifications();
                    lvNotifications.ItemsSource = notificationsCollection;

                    await lvNotifications.ScaleTo(1, Constants.AnimationSpeed, easing: Easing.SinIn);
                }
                else
                {
                    PopupMessagePage returnMessageModal = new PopupMessagePage(
                        AppResources.NoNotificationsDesc
                    );
                    await Navigation.PushPopupAsync(returnMessageModal, true);
                }
            }
            catch (Exception ex)
            {
                hasError = true;
                Utils.LogError(ex, GetType().Name, "Error in NotificationPage GetNotifications " + App.CurrentUser?.PartyCode);
            }
            finally
            {
                // This also runs on the refresh path, which never set IsBusy or showed the
                // indicator, so after a refresh both end up cleared or hidden.
                await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, easing: Easing.CubicOut);
                layoutActivityIndicator.IsVisible = false;
                ViewModel.IsBusy = false;
            }

            // The toast is raised after the finally block, so the loading indicator is already
            // hidden when it appears.
            if (hasError) Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
        }

        private void LoadNotifications()
        {
            // Skip equals the number of groups already shown, so each call resumes where the last
            // one stopped. With 10 groups, the first call adds groups 0–6, the second adds 7–9 and
            // the third adds nothing.
            foreach (var item in Get(notificationsCollection.Count(), 7))
            {
                notificationsCollection.Add(item);
            }
        }

        private IEnumerable<GroupedNotificationsModel> Get(int skip, int take)
        {
            // The query is deferred and is read right away by the foreach in LoadNotifications, so
            // it always pages over the current _notifications.
            return _notifications.Skip(skip).Take(take);
        }

        private async void OnTap(object sender, ItemTappedEventArgs e)
        {
            await App.ExecuteIfConnected(async () =>
            {
                bool hasError = false;

                try
                {
                    // A tapped item that is not a NotificationsModel throws InvalidCastException
                    // here, which the catch turns into a log entry and an error toast.
                    NotificationsModel notif = (NotificationsModel)e.Item;

                    // The type is compared with a localized resource string, so routing to
                    // statements works only when the API's type text equals that string in the
                    // current language.
                    if (notif.NotificationType == AppResources.InvoiceText)
                    {
                        await Navigation.PushAsync(new StatementsListPage());
                    }
                    else
                    {
                        await Navigation.PushAsync(new NotificationPage(notif.Id, notif.Title, notif.Descr));
                    }
                }
                catch (Exception ex)
                {
                    hasError = true;
                    Utils.LogError(ex, GetType().Name, "Error in NotificationPage OnTap " + App.CurrentUser?.PartyCode);
                }

                if (hasError) Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            });
        }
        #endregion

        #region PrivateClasses
        /// <summary>
        /// Each group is itself the collection of its rows, which lets a grouped ListView bind the
        /// rows to its elements and the header to HeaderName, HeaderBG and LayoutOption.
        /// </summary>
        private class GroupedNotificationsModel : ObservableCollection<NotificationsModel>
		{
			public string HeaderName { get; set; }

			public Color HeaderBG { get; set; }

			public LayoutOptions LayoutOption { get; set; }
		}
		#endregion
	}
}
