/*
 * Shows the user's recurring payment schedule: the current card, the next due payment, and a paged
 * list of the payments after it. When the page loads, GetRecurringPayments asks the mobile API for
 * the schedule. It puts the first row into the next-payment labels and keeps every later row in
 * _upcomingPayments. LoadUpcomingPayments then copies slices of that list into the bound
 * collection, seven at a time, both right after the fetch and each time the list view asks for
 * more. OnAppearing and each row's column settings mirror the layout when
 * ViewModel.LayoutDirection is "RTL".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ValtaTra.Engage.Models;
using ValtaTra.Engage.Models.Mobile;
using MobileApp.Models;
using MobileApp.Resx;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;

namespace MobileApp
{
       public partial class RecurringPaymentsPage : RecurringPaymentsPageXaml
        {
              /// <summary>
              /// Every schedule row after the first, rebuilt on each fetch that returns rows; the
              /// bound collection is filled from it in pages. It stays null until such a fetch.
              /// </summary>
              private List<RecurringPaymentsModel> _upcomingPayments;

              /// <summary>
              /// Backing collection for lvUpcomingPayments. New pages are appended to it, so rows
              /// already shown keep their place as the list grows.
              /// </summary>
              private ObservableCollection<RecurringPaymentsModel> upcomingPaymentsCollection { get; set; }

              public RecurringPaymentsPage()
              {
                     // The navigation bar is set visible before Initialize builds the page's
                     // controls.
                     NavigationPage.SetHasNavigationBar(this, true);
                     Initialize();
              }

              protected override void Initialize()
              {
                     InitializeComponent();
                     AddToolbarItems();

                     // When the list view requests more items, the next page is appended, but only
                     // if App.ExecuteIfConnected runs the action; it waits 50 ms first.
                     lvUpcomingPayments.LoadMoreCommand = new Command(async () =>
                            {
                                   await App.ExecuteIfConnected(async () =>
                                          {
                                                 await Task.Delay(50);
                                                 LoadUpcomingPayments();
                                          });
                            });
              }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On phones the next-payment stack is stacked vertically. Its date, amount and status
            // parts are pushed to the end edge for "RTL" and to the start edge for any other
            // direction value.
            if (Device.Idiom == TargetIdiom.Phone)
            {
                nextPaymentStack.Orientation = StackOrientation.Vertical;
                paymentDateStack.HorizontalOptions = ViewModel.LayoutDirection == "RTL"
                    ? LayoutOptions.EndAndExpand
                    : LayoutOptions.StartAndExpand;
                paymentAmountStack.HorizontalOptions = ViewModel.LayoutDirection == "RTL"
                    ? LayoutOptions.EndAndExpand
                    : LayoutOptions.StartAndExpand;
                paymentStatusStack.HorizontalOptions = ViewModel.LayoutDirection == "RTL"
                    ? LayoutOptions.EndAndExpand
                    : LayoutOptions.StartAndExpand;
            }

            // This applies on every idiom: for "RTL" the headings move to the end edge and the
            // three value labels align their text to the end.
            if (ViewModel.LayoutDirection == "RTL")
            {
                cardHeadingStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                paymentHeadingStack.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblDateValue.HorizontalTextAlignment = TextAlignment.End;
                lblAmountValue.HorizontalTextAlignment = TextAlignment.End;
                lblStatusValue.HorizontalTextAlignment = TextAlignment.End;
            }
        }

        /// <summary>
        /// async void, so the caller does not wait for the fetch to finish.
        /// </summary>
        protected override async void OnLoaded()
              {
                     base.OnLoaded();
                     await GetRecurringPayments();
              }

              private async Task GetRecurringPayments()
              {
                     await App.ExecuteIfConnected(async () =>
                            {
                                   var showAlert = false;
                                   try
                                   {
                                          // A load already in progress makes this call return at
                                          // once. Returning from inside the try still runs the
                                          // finally block below.
                                          if (ViewModel.IsBusy)
                                                 return;
                                          
                                          ViewModel.IsBusy = true;
                                          ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                                          
                                          layoutActivityIndicator.IsVisible = true;
                                          await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed,
                                                 Easing.CubicIn);

                                          // The "Action" value chooses which operation the payment
                                          // endpoint performs.
                                          var parameters = new Dictionary<string, string>
                                          {
                                                 {"Action", "RECURRING_GETSCHEDULE"}
                                          };

                                          var systemIds = new ObservableCollection<int>
                                          {
                                                 1,
                                                 0,
                                                 0
                                          };

                                          // The reply is cast with as to Payments. The card
                                          // details and the schedule rows both come from this one
                                          // object.
                                          var paymentItems = await App.CallMobileApiAuthenticatedAsync<Message>(
                                                 App.MobileApi.BeginProcessPayment, App.MobileApi.EndProcessPayment,
                                                 parameters, systemIds) as Payments;

                                          // With no schedule nothing is filled in or revealed, and
                                          // no popup is shown.
                                          if (paymentItems.RecurringSchedule != null)
                                          {
                                                 var card = paymentItems.CurrentCreditCard;
                                                 lblCardNumber.Text = card.MaskedNumber;
                                                 lblCardExpiry.Text = card.ExpiryDate;

                                                 // The card type code picks a font icon glyph. A code
                                                 // outside these four leaves lblCardIcon unchanged.
                                                 switch (card.CardType.Code)
                                                 {
                                                        case "MASTERCARD":
                                                               lblCardIcon.Text = FontAwesome.FACCMasterCard;
                                                               break;
                                                        case "VISA":
                                                               lblCardIcon.Text = FontAwesome.FACCVisa;
                                                               break;
                                                        case "AMEX":
                                                               lblCardIcon.Text = FontAwesome.FACCAmex;
                                                               break;
                                                        case "DINERS":
                                                               lblCardIcon.Text = FontAwesome.FACCDiners;
                                                               break;
                                                 }
                                                 
                                                 await cardDetailsStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);

                                                 
                                                 // A schedule with zero rows shows a popup with the
                                                 // no-notifications text instead of the payment
                                                 // sections.
                                                 if (paymentItems.RecurringSchedule.RowsList.Count > 0)
                                                 {
                                                        // Both lists are recreated here, so a repeat fetch
                                                        // replaces earlier rows instead of adding to them.
                                                        upcomingPaymentsCollection = new ObservableCollection<RecurringPaymentsModel>();
                                                        _upcomingPayments = new List<RecurringPaymentsModel>();
                                                        var firstRow = true;

                                                        // The first row goes only to the next-payment
                                                        // labels, and firstRow is cleared after it. Every
                                                        // later row becomes a list model whose columns swap
                                                        // for "RTL": ColumnOne is 1 and ColumnTwo is 0, the
                                                        // column options are mirrored, and text aligns to
                                                        // the end. Otherwise ColumnOne is 0, ColumnTwo is 1,
                                                        // and text aligns to the start.
                                                        foreach (var row in paymentItems.RecurringSchedule.RowsList)
                                                        {
                                                               if (firstRow)
                                                               {
                                                                      lblAmountValue.Text = row.Amount;
                                                                      lblDateValue.Text = row.DueDate;
                                                                      lblStatusValue.Text = row.Status.Display;
                                                               }
                                                               else
                                                               {
                                                                      _upcomingPayments.Add(new RecurringPaymentsModel
                                                                      {
                                                                             Amount = row.Amount,
                                                                             DueDate = row.DueDate,
                                                                             Status = row.Status.Display,
                                                                             ColumnOne = ViewModel.LayoutDirection == "RTL" ? 1 : 0,
                                                                             ColumnTwo = ViewModel.LayoutDirection == "RTL" ? 0 : 1,
                                                                             ColumnOneDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand,
                                                                             ColumnTwoDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
                                                                             XTextAlignment = ViewModel.LayoutDirection == "RTL" ? TextAlignment.End : TextAlignment.Start,
                                                                      });
                                                               }


                                                               firstRow = false;
                                                        }

                                                        // The first page is loaded before ItemsSource is
                                                        // set. For example, 20 rows leave 19 in
                                                        // _upcomingPayments, and the list starts with items
                                                        // 0 to 6.
                                                        LoadUpcomingPayments();
                                                        lvUpcomingPayments.ItemsSource = upcomingPaymentsCollection;


                                                        // Each ScaleTo is awaited, so the heading, the next
                                                        // payment and the list appear one after another.
                                                        await paymentHeadingStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                                                        await nextPaymentStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                                                        await lvUpcomingPayments.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                                                 }
                                                 else
                                                 {
                                                        var generalPopup = new PopupMessagePage(AppResources.NoNotificationsDesc);
                                                        await Navigation.PushPopupAsync(generalPopup);
                                                 }
                                                 
                                          }

                                   }
                                   catch (Exception ex)
                                   {
                                          // A failure is only logged here. The toast is shown
                                          // after the finally block, so the activity indicator is
                                          // already hidden when the warning appears.
                                          showAlert = true;
                                          Utils.LogError(ex, GetType().Name, "Error in GetRecurringPayments GetRecurringPayments ");
                                          
                                   }
                                   finally
                                   {
                                          // This runs on success, on an early return and on
                                          // failure, and always ends with IsBusy cleared.
                                          await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed,
                                                 Easing.CubicOut);
                                          layoutActivityIndicator.IsVisible = false;
                                          ViewModel.IsBusy = false;
                                   }

                                   if (showAlert)
                                   {
                                          Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Warning,
                                                 AppResources.ExceptionDesc, Constants.ToastTimeSpan,
                                                 AppResources.ErrorText);
                                   }
                            });
              }

              /// <summary>
              /// The current count of the bound collection is the skip value. With 7 shown, Get(7,
              /// 7) returns items 7 to 13. With 19 in total, a third call adds items 14 to 18, and
              /// any call after that adds nothing.
              /// </summary>
              private void LoadUpcomingPayments()
              {
                     foreach (var d in Get(upcomingPaymentsCollection.Count(), 7))
                            upcomingPaymentsCollection.Add(d);
              }

              private IEnumerable<RecurringPaymentsModel> Get(int skip, int take)
              {
                     // Skip and Take are evaluated lazily over the list. A skip past the end
                     // yields an empty sequence rather than an error.
                     return _upcomingPayments.Skip(skip).Take(take);
              }

              protected override bool OnBackButtonPressed()
              {
                     // Instead of popping this page, the back button asks the RootPage two parents
                     // up to show the dashboard, dispatched on the main thread.
                     Device.BeginInvokeOnMainThread(() =>
                     {
                            ((RootPage) Parent.Parent).NavigateTo(MenuType.Dashboard);
                            
                     });
                     // Returning true marks the back press as handled, so the default back
                     // navigation does not also run.
                     return true;
              }
        }
}
