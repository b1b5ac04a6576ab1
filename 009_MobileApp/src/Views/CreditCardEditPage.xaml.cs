/*
 * Mirrors what the user types into a drawn card preview, then passes the entered data to an
 * embedded web payment form. Each text-changed handler updates its preview label and hides the
 * matching view-model error message, and each visibility handler moves focus to the entry of the
 * panel that just became visible. Tapping the submit gesture hides the input rows, loads the
 * user's stored card number into AlgaCardNum and points the WebView at the payment URL. After each
 * page load, Browser_Navigated strips page parts with jQuery, fills and locks the form fields,
 * clicks its button and, if the form shows a tooltip error, routes that message back to the
 * matching panel.
 */
using static MobileApp.Entity;
using MobileApp.Extentions;
using MobileApp.Helpers;
using MobileApp.Models;
using MobileApp.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApp.Views
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CreditCardEditPage : ContentPage
    {
        /// <summary>
        /// Looks up the resource on every read; if the key is absent, FirstOrDefault yields a
        /// default pair whose null Value cannot be cast to Color and throws.
        /// </summary>
        public Color PlaceholderValueColor => (Color)Xamarin.Forms.Application.Current.Resources.FirstOrDefault(x => x.Key.Equals("placeholder_value")).Value;
        public Color OnAccentColor => (Color)Xamarin.Forms.Application.Current.Resources.FirstOrDefault(x => x.Key.Equals("icons")).Value;
        /// <summary>
        /// Duration in milliseconds passed to FadeTo for the card logo fades.
        /// </summary>
        public uint FadeCreditCardLogo => 1000;
        /// <summary>
        /// Cast on every access, so the handlers need a CreditCardEditViewModel as BindingContext
        /// before any event fires.
        /// </summary>
        public CreditCardEditViewModel Vm => (CreditCardEditViewModel)BindingContext;
        /// <summary>
        /// Account number written into the payment form; it stays 0 until the tap handler loads it,
        /// and 0 is also the fallback when no card is found.
        /// </summary>
        private ulong AlgaCardNum = 0;
        public CreditCardEditPage()
        {
            InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            AppSetting.Get.SendLog("Страница-Оплата_Алга");
            // Focuses the number entry after a 200 ms delay, run through Task.Run so OnAppearing
            // returns without waiting.
            Task.Run(async () => { await Task.Delay(200); entryNumber.Focus(); });
        }


        #region TextChanged
        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Empty text restores the placeholder pattern and fades the brand logo out over
            // FadeCreditCardLogo.
            if (string.IsNullOrEmpty(e?.NewTextValue))
            {
                lbNumberValue.Text = "XXXX XXXX XXXX XXXX";
                lbNumberValue.TextColor = PlaceholderValueColor;
                imgLogoCard.FadeTo(0, FadeCreditCardLogo);
            }
            else
            {
                lbNumberValue.Text = e.NewTextValue;
                lbNumberValue.TextColor = OnAccentColor;
                // The card type is detected only when the first character goes into an empty
                // field, e.g. "" to "4"; deleting "42" back to "4" has a non-empty old value and
                // skips detection.
                if (lbNumberValue.Text.Length.Equals(1))
                {
                    if (string.IsNullOrEmpty(e?.OldTextValue))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            var cardType = CreditCardHelp.GetCardType(e.NewTextValue);
                            // An undefined type leaves whatever logo was set before.
                            if (cardType != CardType.Undefined)
                            {
                                Vm.LogoCreditCard.Source = new FontImageSource()
                                {
                                    FontFamily = IconExtention.GetIconFontFamily(IconExtention.FontAwesomeType.brand),
                                    Glyph = cardType.GetLogo(),
                                    Size = 40,
                                    Color = Color.White,
                                };
                            }
                        });
                    }
                }
            }
            // Any edit clears the number error shown after a failed submission.
            Vm.Number.ErrorMsg.IsVisible = false;
        }
        private void Entry_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.NewTextValue))
            {
                lbNameValue.Text = "NAME SURNAME";
                lbNameValue.TextColor = PlaceholderValueColor;
            }
            else
            {
                // Only the preview is upper-cased; the entry text is left as typed.
                lbNameValue.Text = e.NewTextValue.ToUpper();
                lbNameValue.TextColor = OnAccentColor;
            }
            Vm.Name.ErrorMsg.IsVisible = false;
        }
        private void Entry_TextChanged_2(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.NewTextValue))
            {
                lbValidValue.Text = "MM/YY";
                lbValidValue.TextColor = PlaceholderValueColor;
            }
            else
            {
                lbValidValue.Text = e.NewTextValue;
                lbValidValue.TextColor = OnAccentColor;
            }
            Vm.Valid.ErrorMsg.IsVisible = false;
        }
        /// <summary>
        /// Masks the CVV preview one star per change: typing "1", "12", "123" gives "*", "**",
        /// "***", and deleting back to "12" drops one star.
        /// </summary>
        private void Entry_TextChanged_3(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(e?.NewTextValue))
            {
                lbCvvValue.Text = "CVV";
            }
            else
            {
                if (e.NewTextValue.Length == 1)
                {
                    lbCvvValue.Text = "*";
                }
                else if (e.NewTextValue.Length > (e.OldTextValue?.Length ?? 0))
                {
                    lbCvvValue.Text += "*";
                }
                else
                {
                    // Reached when the new text has more than one character but is not longer than
                    // the old one.
                    lbCvvValue.Text = lbCvvValue.Text.Substring(0, lbCvvValue.Text.Length - 1);
                }
            }
            Vm.Cvv.ErrorMsg.IsVisible = false;
        }
        private void Entry_TextChanged_4(object sender, TextChangedEventArgs e)
        {
            Vm.PaymentSumm.ErrorMsg.IsVisible = false;
        }
        #endregion

        #region PropertyChanged
        /// <summary>
        /// Whenever the sender's Source changes, opacity is reset to 0 and faded back to 1, so a
        /// new logo appears gradually; the sender is assumed to be an Image.
        /// </summary>
        private void Image_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("Source"))
            {
                var itemSourse = sender as Image;
                itemSourse.Opacity = 0;
                itemSourse.FadeTo(1, FadeCreditCardLogo);
            }
        }
        /// <summary>
        /// Each of these handlers focuses the entry of its own panel once that panel turns visible,
        /// after the same 200 ms delay as OnAppearing; hiding a panel does nothing.
        /// </summary>
        private void StackLayout_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible") && (sender as StackLayout).IsVisible)
            {
                Task.Run(async () => { await Task.Delay(200); entryNumber.Focus(); });
            }
        }
        private void StackLayout_PropertyChanged_1(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible") && (sender as StackLayout).IsVisible)
            {
                Task.Run(async () => { await Task.Delay(200); entryName.Focus(); });
            }
        }
        private void StackLayout_PropertyChanged_2(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible") && (sender as StackLayout).IsVisible)
            {
                Task.Run(async () => { await Task.Delay(200); entryValid.Focus(); });
            }
        }
        private void StackLayout_PropertyChanged_3(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible") && (sender as StackLayout).IsVisible)
            {
                Task.Run(async () => { await Task.Delay(200); entryCvv.Focus(); });
            }
        }
        private void StackLayout_PropertyChanged_4(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsVisible") && (sender as StackLayout).IsVisible)
            {
                Task.Run(async () => { await Task.Delay(200); entryPaymentSumm.Focus(); });
            }
        }
        #endregion

        #region Tapped
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Needs AppSetting.Get.currentUser to be set before the tap.
            var userId = AppSetting.Get.currentUser.Id;
            // Every entry is unfocused before the input rows are hidden.
            entryName.Unfocus();
            entryNumber.Unfocus();
            entryValid.Unfocus();
            entryCvv.Unfocus();
            entryPaymentSumm.Unfocus();
            Row_1.IsVisible = false;
            Row_2.IsVisible = false;
            // The loader stays up until Browser_Navigated decides whether to show the browser or
            // bring the rows back.
            Loader.IsVisible = true;
            // Awaited before Source is set, so the number is in place when Browser_Navigated
            // writes it into the form.
            AlgaCardNum = await getAlgaCardNum(userId);
            // The environment variable, when set, overrides the default payment address.
            Browser.Source = new Uri(Environment.GetEnvironmentVariable("SCHOOL_ALGA_PAY_URL") ?? "https://oplata.uralsib.ru/?d=algar");
        }

        /// <summary>
        /// Takes the first Card row for the user; no row gives "0" and so 0, and a number that is
        /// not numeric or exceeds the ulong range makes Parse throw, which the catch also turns
        /// into 0.
        /// </summary>
        private async Task<ulong> getAlgaCardNum(int cUserId)
        {
            try
            {
                return ulong.Parse((await AppSetting.Get.dbClassAsync.Table<Card>().FirstOrDefaultAsync(c => c.UserId == cUserId))?.CardNumber ?? "0");
            }
            catch
            {
                return 0;
            }
        }
        #endregion

        #region BrowserEvants
        /// <summary>
        /// Backslashes are doubled before quotes are escaped: a\'b becomes a\\\'b, which a
        /// single-quoted JS string reads back as a\'b; the other order would double the backslash
        /// added for the quote.
        /// </summary>
        private static string EscapeJs(string value)
        {
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }
        /// <summary>
        /// Every navigation hides the browser behind the loader until the injected scripts finish.
        /// </summary>
        private void Browser_Navigating(object sender, WebNavigatingEventArgs e)
        {
            Browser.IsVisible = false;
            Loader.IsVisible = true;
        }
        /// <summary>
        /// Runs after each completed navigation, not only the first load.
        /// </summary>
        private async void Browser_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                await Task.Delay(5);
                // These calls rely on jQuery being present on the loaded page.
                await Browser.EvaluateJavaScriptAsync("$('#header').remove();");
                await Browser.EvaluateJavaScriptAsync("$('#R132988708905658603').remove();");
                await Browser.EvaluateJavaScriptAsync("$('div[class=\"bl_text\"]')[0].remove();");
                await Browser.EvaluateJavaScriptAsync("$('div[class=\"footer clearfix\"]')[0].remove();");
                // Stylesheets are disabled by index, then the app's own CSS from
                // AppSetting.algaCSS is appended.
                await Browser.EvaluateJavaScriptAsync("document.styleSheets[1].disabled = true;");
                await Browser.EvaluateJavaScriptAsync("document.styleSheets[2].disabled = true;");
                await Browser.EvaluateJavaScriptAsync("$('a[class=\"button pull-left gray\"]')[0].remove();");
                await Browser.EvaluateJavaScriptAsync("$('head').append('<style>" + AppSetting.algaCSS + "</style>');");
                // Each field is written and then made readonly, so the user sees the values but
                // cannot edit them in the page.
                await Browser.EvaluateJavaScriptAsync("$('#ACCOUNT').val('" + AlgaCardNum + "');");
                await Browser.EvaluateJavaScriptAsync("$('#ACCOUNT').prop('readonly',true);");
                // Spaces are stripped so the form gets only the typed characters.
                await Browser.EvaluateJavaScriptAsync("$('#P60_PAN').val('" + EscapeJs(entryNumber.Text.Replace(" ", "")) + "');");
                await Browser.EvaluateJavaScriptAsync("$('#P60_PAN').prop('readonly',true);");
                await Browser.EvaluateJavaScriptAsync("$('#P60_EXPIRE').val('" + EscapeJs(entryValid.Text.Replace(" ", "")) + "');");
                await Browser.EvaluateJavaScriptAsync("$('#P60_EXPIRE').prop('readonly',true);");
                await Browser.EvaluateJavaScriptAsync("$('#P60_CVV').val('" + EscapeJs(entryCvv.Text.Replace(" ", "")) + "');");
                await Browser.EvaluateJavaScriptAsync("$('#P60_CVV').prop('readonly',true);");
                // Spaces are removed and a comma becomes a dot: "1 500,50" is sent as "1500.50".
                var sum = entryPaymentSumm.Text.Replace(" ", "");
                await Browser.EvaluateJavaScriptAsync("$('#main_amount').val('" + EscapeJs(sum.Replace(",", ".")) + "');");
                await Browser.EvaluateJavaScriptAsync("$('#main_amount').prop('readonly',true);");
                await Task.Delay(5);
                // The click script is started without awaiting, then polled every 18 ms until the
                // call completes.
                var btn1Press = Browser.EvaluateJavaScriptAsync("$('a[class=\"button pull-right\"]')[0].click();");
                while (!btn1Press.IsCompleted)
                {
                    await Task.Delay(18);
                }
                // A tooltip count above zero means the form reported a validation error; the
                // script result is converted to text and parsed as an int.
                if (int.Parse((await Browser.EvaluateJavaScriptAsync("$('.ui-tooltip-content').length;")).ToString()) > 0)
                {
                    // Only the first tooltip's text is used.
                    var err = await Browser.EvaluateJavaScriptAsync("$('.ui-tooltip-content')[0].textContent;");
                    // Puts the view model back into the editing state with an instruction in
                    // StepText.
                    Vm.Next.Panel.IsVisible = false;
                    Vm.Done.Panel.IsVisible = true;
                    Vm.PaymentSumm.Panel.IsVisible = false;
                    Vm.StepText.Text = "Исправте ошибку и повторите попытку!";
                    // Each known message reopens its matching panel with the text shown; any other
                    // message only leaves StepText as the hint.
                    if (err.ToString().Equals("Номер карты указан неверно"))
                    {
                        Vm.Number.Panel.IsVisible = true;
                        Vm.Number.ErrorMsg.IsVisible = true;
                        Vm.Number.ErrorMsg.Text = err.ToString();
                    }
                    if (err.ToString().Equals("Срок указан неверно"))
                    {
                        Vm.Valid.Panel.IsVisible = true;
                        Vm.Valid.ErrorMsg.IsVisible = true;
                        Vm.Valid.ErrorMsg.Text = err.ToString();
                    }
                    if (err.ToString().Equals("Укажите сумму от 10 до 15000"))
                    {
                        Vm.PaymentSumm.Panel.IsVisible = true;
                        Vm.PaymentSumm.ErrorMsg.IsVisible = true;
                        Vm.PaymentSumm.ErrorMsg.Text = err.ToString();
                    }
                    if (err.ToString().Equals("Укажите код 3 символа"))
                    {
                        Vm.Cvv.Panel.IsVisible = true;
                        Vm.Cvv.ErrorMsg.IsVisible = true;
                        Vm.Cvv.ErrorMsg.Text = err.ToString();
                    }
                    // Brings the input rows back and hides both loader and browser so the user can
                    // correct the data.
                    Row_1.IsVisible = true;
                    Row_2.IsVisible = true;
                    Loader.IsVisible = false;
                    Browser.IsVisible = false;
                }
                else
                {
                    // No tooltip: the page is shown for the user to continue.
                    Loader.IsVisible = false;
                    Browser.IsVisible = true;
                }
            }
            catch
            {
                // Any failure in the scripts or in parsing, e.g. a missing element, still shows
                // the page as loaded.
                Loader.IsVisible = false;
                Browser.IsVisible = true;
            }
        }
        #endregion
    }
}
