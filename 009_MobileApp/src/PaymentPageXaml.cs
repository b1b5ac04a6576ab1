/*
 * Defines a payment page on the generic base content page with the base view model and no added
 * behaviour.
 */
using ValtaTra.Engage.Models;
using Newtonsoft.Json;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Application;

namespace MobileApp
{
    public class PaymentPageXaml : BaseContentPage<BaseViewModel>
    {
        public PaymentPageXaml()
        {
        }
    }
}
