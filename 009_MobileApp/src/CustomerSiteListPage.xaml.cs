/*
 * Shows a list of customer sites and opens the usage details for whichever site is tapped. The
 * constructor turns each Site into a CustomerSiteModel, mirroring its column and alignment
 * settings when the view model's layout direction is "RTL", and then builds the XAML. On load, the
 * prepared list is bound to the list view while an activity indicator is shown. A tap opens a
 * modal RootPage for the tapped site's Id. Both handlers check and reset the view model's IsBusy
 * flag, and the hardware back button is consumed.
 */
using ValtaTra.Engage.Models;
using MobileApp.Resx;
using PushNotification.Plugin;
using System;
using System.ServiceModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerSiteListPage : CustomerSiteListPageXaml
    {
        /// <summary>
        /// Filled once in the constructor and later bound as the list view's ItemsSource.
        /// </summary>
        System.Collections.Generic.List<CustomerSiteModel> _sites = new System.Collections.Generic.List<CustomerSiteModel>();

        public CustomerSiteListPage(System.Collections.Generic.List<Site> siteList)
        {
            NavigationPage.SetHasNavigationBar(this, true);
            foreach (var s in siteList)
            {
                // With "RTL", ColumnOne is 1 and ColumnTwo is 0, column one uses EndAndExpand and
                // text aligns End. Any other value, including null, gives 0 and 1 with Start-side
                // options.
                _sites.Add(new CustomerSiteModel()
                {
                    
                    Id = s.Id,
                    Identifier = s.Code,
                    Address = s.Address,
                    ColumnOne = ViewModel.LayoutDirection == "RTL" ? 1 : 0,
                    ColumnTwo = ViewModel.LayoutDirection == "RTL" ? 0 : 1,
                    ColumnOneDirection = ViewModel.LayoutDirection == "RTL"? LayoutOptions.EndAndExpand: LayoutOptions.StartAndExpand,
                    ColumnTwoDirection = ViewModel.LayoutDirection == "RTL" ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand,
                    XTextAlignment = ViewModel.LayoutDirection == "RTL" ? TextAlignment.End : TextAlignment.Start
                });
            }
            // Runs after the models are built; the XAML controls exist only once this has called
            // InitializeComponent.
            Initialize();
        }

        protected override void Initialize()
        {
            InitializeComponent();
            AddToolbarItems(null);
        }

        protected override async void OnLoaded()
        {
            base.OnLoaded();
            bool showAlert = false;
            await App.ExecuteIfConnected(async () =>
            {
                try
                {
                    if (!ViewModel.IsBusy)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        layoutActivityIndicator.IsVisible = true;
                        // Each ScaleTo is awaited, so the indicator, then the heading, then the
                        // list animate one after another.
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);

                        lvSites.ItemsSource = _sites;
                        
                        await headingeStack.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                        await lvSites.ScaleTo(1, Constants.AnimationSpeed, Easing.SinIn);
                    }
                }
                catch (Exception ex)
                {
                    // The toast is deferred until after the finally block has hidden the indicator
                    // and cleared IsBusy.
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in StatementsListPage OnLoaded");
                }
                finally
                {
                    // Runs even when IsBusy was already set and nothing was bound, so the flag
                    // ends up false either way.
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                if (showAlert)
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            });
        }

        async void OnTap(object sender, ItemTappedEventArgs e)
        {
            await App.ExecuteIfConnected(async () =>
            {
                bool showAlert = false;
                // Returning before the try skips the finally block, so a running operation's
                // indicator and IsBusy flag are left alone.
                if (ViewModel.IsBusy) return;
                try
                {
                    var item = (CustomerSiteModel)e.Item;
                    if (!ViewModel.IsBusy)
                    {
                        ViewModel.IsBusy = true;
                        ViewModel.IndicatorMsg = AppResources.LoadingIndicator;
                        // The push is posted to the main thread and not awaited, so the indicator
                        // animation and the finally block proceed while the modal page opens.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            // If the tapped item is null, a null Id is passed to RootPage.
                            await Navigation.PushModalAsync(new RootPage(MenuType.UsageDetails, item?.Id));
                        });
                        layoutActivityIndicator.IsVisible = true;
                        await layoutActivityIndicator.ScaleTo(1, Constants.AnimationSpeed, Easing.CubicIn);
                    }
                }
                catch (Exception ex)
                {
                    showAlert = true;
                    Utils.LogError(ex, GetType().Name, "Error in CustomerSites OnTap");
                }
                finally
                {
                    await layoutActivityIndicator.ScaleTo(0, Constants.AnimationSpeed, Easing.CubicOut);
                    layoutActivityIndicator.IsVisible = false;
                    ViewModel.IsBusy = false;
                }

                if (showAlert)
                    Utils.ShowToast(Plugin.Toasts.ToastNotificationType.Error, AppResources.ExceptionDesc, Constants.ToastTimeSpan, AppResources.ErrorText);
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the press as handled, so the back button does not leave this
            // page.
            return true;
        }
    }
}
