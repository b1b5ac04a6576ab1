/*
 * Runs a money transfer screen between two of the user's bills. The constructor starts a reload of
 * the user's bills, which fills the source and destination pickers. Changing the source rebuilds
 * the destination list without that bill, and every edit re-runs validation, which drives the pay
 * button's colour and the sum error label. A valid press locks the form, sends the transfer from
 * the source bill, and reloads balances on success or shows the API error.
 */
using MobileApp.Infoobmen;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TransferPage : ContentPage
    {
        Entity.User User;

        bool _formValidate;

        /// <summary>
        /// The setter keeps the pay button colour and the error label in step with the stored flag,
        /// so assign through the property rather than the field.
        /// </summary>
        bool FormValidate
        {
            get => _formValidate;
            set
            {
                _formValidate = value;

                if (value)
                    ButtonPay.BackgroundColor = Color.LightGreen;
                else
                    ButtonPay.BackgroundColor = Color.LightGray;

                SumError.IsVisible = !_formValidate;
            }
        }

        public TransferPage(Entity.User _user)
        {
            InitializeComponent();

            User = _user;

            // Not awaited, so the page shows at once and the loader spins until bills arrive.
            InitLabel();
        }

        async void InitLabel()
        {
            await User.Update();

            BillForm.Items.Clear();
            BillTo.Items.Clear();

            foreach (var item in User.Bills)
            {
                BillForm.Items.Add(item.GetTitle() + " " + item.Balance.ToString() + "р.");
                BillTo.Items.Add(item.GetTitle() + " " + item.Balance.ToString() + "р.");
            }
            BillTo.SelectedIndex = BillForm.SelectedIndex = 0;

            // Re-validates a sum typed before loading finished, now that balances are known.
            if (Sum.Text != "")
            {
                FormValidateCheck();
            }

            Loader.IsRunning = false;
        }


        private void BillForm_SelectedIndexChanged(object sender, EventArgs e)
        {
            BillTo.Items.Clear();

            for (int i = 0; i < BillForm.Items.Count; i++)
            {
                // Items are compared by position, so only the selected source bill is dropped.
                if (i != BillForm.SelectedIndex)
                {
                    BillTo.Items.Add(BillForm.Items[i]);
                }
            }

            BillTo.SelectedIndex = 0;

            FormValidateCheck();
        }

        private void Sum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // OldTextValue can be null on the first change, so it falls back to empty.
            string oldText = (e.OldTextValue == null) ? "" : e.OldTextValue;

            if (e.NewTextValue.Any(x => !Char.IsDigit(x)))
            {
                // Restoring the old text raises this handler again with digit-only text.
                Sum.Text = oldText;
            }

            FormValidateCheck();
        }

        void FormValidateCheck()
        {
            int Summ = Int32.MinValue;
            // A failed parse, including a digit string too long for an int, sets Summ to 0, which
            // the Summ > 0 test rejects.
            Int32.TryParse(Sum.Text, out Summ);

            if (Summ != Int32.MinValue && Summ > 0 && BillForm.SelectedIndex != -1 && User.Bills[BillForm.SelectedIndex].Balance >= Summ)
            {
                FormValidate = true;
            }
            else
            {
                FormValidate = false;
            }
        }

        void BlockForm(bool status)
        {
            ButtonPay.IsEnabled = !status;
            BillForm.IsEnabled = !status;
            BillTo.IsEnabled = !status;

            Loader.IsRunning = status;
        }

        async void ButtonPay_Pressed(object sender, EventArgs e)
        {
            // A running loader means a load or transfer is in flight, so repeat presses are
            // ignored.
            if (FormValidate && !Loader.IsRunning)
            {
                BlockForm(true);

                int IndexBill = BillTo.SelectedIndex;

                // BillTo omits the source bill, so positions at or past it shift by one: with
                // source 1, BillTo index 1 maps to bill 2.
                if (IndexBill >= BillForm.SelectedIndex) IndexBill++;

                BasicResponse response = await User.Bills[BillForm.SelectedIndex].Transfer(User.Bills[IndexBill].Id, Sum.Text);

                if (response == null)
                {
                    await DisplayAlert("Ошибка", "Неизвестная ошибка", "OK");
                }
                else if (response.Action.isHasError)
                {
                    await DisplayAlert("Ошибка", response.Action.APIStatus.GetDescription, "OK");
                }
                else
                {
                    // Reloads balances and the pickers after a successful transfer.
                    InitLabel();
                }

                BlockForm(false);
            }
        }
    }
}
