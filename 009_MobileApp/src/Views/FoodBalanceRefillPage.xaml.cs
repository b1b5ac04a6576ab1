/*
 * Shows a web payment page for topping up one of the current user's bills inside an embedded
 * browser. The constructor builds the page address from the bill number and the user's login
 * details. Each navigation hides the browser behind a loader. When a page finishes loading,
 * scripts hide parts of the page, prefill the amount, darken the background in dark theme, and
 * register a field-copying listener. Only then is the browser shown again.
 */
using static MobileApp.Entity;
using MobileApp.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FoodBalanceRefillPage : ContentPage
    {
        /// <summary>
        /// Address built once in the constructor and loaded into the browser.
        /// </summary>
        readonly Uri url;

        public Color PlaceholderValueColor => (Color)Application.Current.Resources.FirstOrDefault(x => x.Key.Equals("placeholder_value")).Value;

        public Color OnAccentColor => (Color)Application.Current.Resources.FirstOrDefault(x => x.Key.Equals("icons")).Value;

        public uint FadeCreditCardLogo
        {
            get => 1000;
        }

        /// <summary>
        /// Casts the binding context, so reading this throws if the context is a different type.
        /// </summary>
        public CreditCardEditViewModel Vm => (CreditCardEditViewModel)BindingContext;

        public FoodBalanceRefillPage(BillType billType, KshpHash hash)
        {
            InitializeComponent();

            User user = AppSetting.Get.currentUser;
            // bill.Num is read below without a null check, so the user must hold a bill of the
            // requested type.
            Bill bill = user.Bills.FirstOrDefault(x => x.Type() == billType);
            // Buffet bills use the buffet key; every other type uses the dining-room key.
            string KeyFull = billType == BillType.Buffet ? hash.Buffet : hash.Diningroom;
            url = new Uri((Environment.GetEnvironmentVariable("SCHOOL_PAY_URL") ?? "https://pay.example/customers/pay-services/show/") + KeyFull + "?account=" + bill.Num + "&email=" + user?.Login?.Email + "&PayerName=" + user?.Login?.FIO + "&PayerAddress=ул.");
            Browser.Source = url;
        }

        async private void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            // A short pause before scripting the newly loaded page.
            await Task.Delay(10);
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"root_table__top\")[0].hidden = true;");
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"root_table__bottom\")[0].hidden = true;");
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"telraria_breadcrumbs\")[0].hidden = true;");
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"telraria_in_pages__menu_r\")[0].parentElement.hidden = true;");
            // Index 1 targets the second element with this class, not the first.
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"hide_to_print\")[1].hidden=true;");
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"wrapper-info wrapper-foot\")[0].hidden = true");
            await Browser.EvaluateJavaScriptAsync("document.getElementsByClassName(\"back_no_pay info\")[0].hidden = true");
            await Browser.EvaluateJavaScriptAsync("document.getElementById('buttonPayment').style.setProperty('margin','0 0 0 25%','important');");
            // Calling onblur after setting the amount to 500 lets the page's own handlers react as
            // if the user had typed it.
            await Browser.EvaluateJavaScriptAsync("document.getElementById('ordersum_id').value = 500;document.getElementById('ordersum_id').onblur();");

            #region night

            if (AppSetting.appTheme == OSAppTheme.Dark)
            {
                await Browser.EvaluateJavaScriptAsync("$('body').css('background-color', '#151515');");
            }
            #endregion             
            // The listener copies two values from the additional fields into the payer name and
            // address inputs whenever the form's content changes.
            var setData = Browser.EvaluateJavaScriptAsync("document.getElementsByClassName('telraria_form__in telraria_form_stealth')[0].addEventListener('DOMSubtreeModified', function() {document.getElementById('PayerAddress_id').value=document.getElementById('additional_abonent_fields').children[5].value;document.getElementById('PayerName_id').value=document.getElementById('additional_abonent_fields').children[2].value;});");
            // Polls every 18 ms instead of awaiting, and reveals the browser only after the
            // listener script completes.
            while (!setData.IsCompleted)
            {
                await Task.Delay(18);
            }
            Browser.IsVisible = true;
            Loader.IsVisible = false;
        }

        private void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Hides each page while it loads; Browser_Navigated shows it again once its scripts
            // have run.
            Browser.IsVisible = false;
            Loader.IsVisible = true;
        }
    }
}
