/*
 * Declares a page typed on the base view model with an empty constructor, and a settable model for
 * one site's id, text, two column values and their layout and alignment options.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp
{
    public class CustomerSiteListPageXaml : BaseContentPage<BaseViewModel>
    {
        public CustomerSiteListPageXaml()
        {
            
        }
    }
    public class CustomerSiteModel
    {
        public long Id { get; set; }
        public string Identifier { get; set; }
        public string Address { get; set; }
        public int ColumnOne { get; set; }
        public int ColumnTwo { get; set; }
        /// <summary>
        /// The model does not tie each LayoutOptions to its matching int column value, so each must
        /// be set on its own.
        /// </summary>
        public LayoutOptions ColumnOneDirection { get; set; }
        public LayoutOptions ColumnTwoDirection { get; set; }
        public TextAlignment XTextAlignment { get; set; }
    }
}
