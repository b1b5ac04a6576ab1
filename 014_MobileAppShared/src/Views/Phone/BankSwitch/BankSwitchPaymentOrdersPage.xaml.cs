/*
 * Code-behind for a phone page whose layout is defined in XAML and compiled at build time; it adds
 * no logic beyond loading that markup onto the shared base page.
 */
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;
using MobileApp.Shared.Localization;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewModels.BankSwitch;
using MobileApp.Shared.Views;
using System.ComponentModel.Design.Serialization;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;

namespace MobileApp.Shared.Views.Phone.BankSwitch
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BankSwitchPaymentOrdersPage : BaseContentPage
    {
        /// <summary>
        /// InitializeComponent is generated from the XAML and builds the page's visual tree when
        /// the page is constructed.
        /// </summary>
        public BankSwitchPaymentOrdersPage() => InitializeComponent();
    }
}
