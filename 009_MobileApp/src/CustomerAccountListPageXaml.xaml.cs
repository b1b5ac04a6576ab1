/*
 * Defines a page with no behaviour of its own, built on the shared base page with the base view
 * model, and a model holding one customer account's identifiers, name, balance and Xamarin.Forms
 * layout values.
 */
using ValtaTra.Engage.Portable;
using Xamarin.Forms;
using Rg.Plugins.Popup.Services;
using Plugin.Permissions;

namespace MobileApp
{
    public class CustomerAccountListPageXaml : BaseContentPage<BaseViewModel>
    {
        /// <summary>
        /// The constructor adds no setup beyond the base page's.
        /// </summary>
        public CustomerAccountListPageXaml()
        {
        }
    }


    public class CustomerAccountModel
    {
        public long Id { get; set; }
        public string AccountNumber { get; set; }
        public string CustomerName { get; set; }
        public decimal TotalBalance { get; set; }
        public int ColumnOne { get; set; }
        public int ColumnTwo { get; set; }
        /// <summary>
        /// Xamarin.Forms layout and alignment values are stored per item, so each account can carry
        /// its own placement.
        /// </summary>
        public LayoutOptions ColumnOneDirection { get; set; }
        public LayoutOptions ColumnTwoDirection { get; set; }
        public TextAlignment XTextAlignment { get; set; }
    }
}
