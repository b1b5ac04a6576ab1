/*
 * Builds the side-menu list once, in the constructor. The title comes from the localized app-name
 * resource. Nine entries are added in display order, and each pairs a localized label, a MenuType
 * value and a FontAwesome icon glyph. Because the list is an ObservableCollection, a view bound to
 * it sees later additions or removals, but nothing shown here changes it after construction.
 */
namespace MobileApp
{
    using MobileApp.Resx;
    using System.Collections.ObjectModel;

    public class MenuViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigning a new collection raises no change notification from this auto-property; only
        /// changes to the collection's contents notify bound views.
        /// </summary>
        public ObservableCollection<MenuListItem> MenuListItems { get; set; }

        public MenuViewModel()
        {
            // Ids follow insertion order, so Dashboard is 0 and Logout is 8; adding, removing or
            // reordering an item shifts the ids of every item after it.
            int id = 0;
            this.Title = AppResources.AppNameText;
            this.MenuListItems = new ObservableCollection<MenuListItem>();
            // id++ hands out the current value and then increments it, so this item gets 0 and the
            // next one gets 1.
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.DashboardText, MenuType = MenuType.Dashboard, ItemIcon = FontAwesome.FATachometer });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.MyAccountText, MenuType = MenuType.MyAccount, ItemIcon = FontAwesome.FAUser });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.UsageDetailsText, MenuType = MenuType.UsageDetails, ItemIcon = FontAwesome.FABarChartO });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.MyStatementsText, MenuType = MenuType.Statements, ItemIcon = FontAwesome.FAFileTextO });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.MakePaymentText, MenuType = MenuType.Payment, ItemIcon = FontAwesome.FAMoney });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.RecurringPaymentsText, MenuType = MenuType.RecurringPayments, ItemIcon = FontAwesome.FACreditCard });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.InstantInvoiceText, MenuType = MenuType.InstantInvoice, ItemIcon = FontAwesome.FATachometer });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.ContactUsText,  MenuType = MenuType.ContactUs, ItemIcon = FontAwesome.FAPhoneSquare });
            this.MenuListItems.Add(new MenuListItem() { Id = id++, ItemLabel = AppResources.LogoutText, MenuType = MenuType.Logout, ItemIcon = FontAwesome.FASignOut });
        }
    }
}
