using System;

namespace MobileApp.Contracts.Models
{
    /// <summary>
    /// A navigation menu entry shown according to device type and whether the page opens as a modal
    /// dialog.
    /// </summary>
    public interface IMenuItem
    {
        string Icon { get; set; }
        string DisplayName { get; set; }
        string NavigationPageKey { get; set; }

        /// <summary>
        /// Tablet Only page
        /// </summary>
        bool IsTabletOnly { get; set; }

        /// <summary>
        /// Phone Only page
        /// </summary>
        bool IsPhoneOnly { get; set; }

        bool IsModalDialog { get; set; }

        /// <summary>
        /// Lets the target page key be worked out when the item is used instead of fixed in
        /// NavigationPageKey.
        /// </summary>
        Func<string> DynamicNavigationPageKey { get; set; }
    }
}
