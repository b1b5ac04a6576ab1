/*
 * A page where the signed-in user picks an enquiry type, writes text and submits it as a logged
 * query through GarmentApi. Submission checks both inputs first, then clears the form and confirms
 * only after the API call completes.
 */
using System;
using System.Threading.Tasks;
using MobileApp.BLL;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Forms.MenuViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateEnquiry : ContentPage
    {
        public CreateEnquiry()
        {
            InitializeComponent();
            // Bindings in the page's markup resolve against the page itself.
            BindingContext = this;
            // The chosen item's text is sent as QueryType, so these strings are the values the API
            // receives.
            PickerEnquiryType.Items.Add("Enquiry");
            PickerEnquiryType.Items.Add("Suggestion");
            PickerEnquiryType.Items.Add("Complaints");
        }

        private async void Button_OnClicked(object sender, EventArgs e)
        {
            using (var context = new GarmentApi())
            {
                IsBusy = true;
                // Disabling the button blocks repeat taps while a submission is running; finally
                // turns it back on, even after a failed check returns early.
                ButtonSubmit.IsEnabled = false;
                try
                {
                    if (PickerEnquiryType.SelectedIndex == -1)
                    {
                        await DisplayAlert("Error", "Please Select Enquiry type", "Ok");
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(EditorEnquiry.Text))
                    {
                        await DisplayAlert("Error", "Please enter your query/suggestion/complaint", "Ok");
                        return;
                    }
                    await
                        context.LogQuery(new LogQueryModel()
                        {
                            UserId = GlobalAccess.UserAccount.UserId,
                            Query = EditorEnquiry.Text,
                            QueryType = PickerEnquiryType.Items[PickerEnquiryType.SelectedIndex]
                        });
                    // The form is reset only after LogQuery succeeds, so a failed send keeps what
                    // the user typed.
                    PickerEnquiryType.SelectedIndex = -1;
                    EditorEnquiry.Text = "";
                    await DisplayAlert("Info", "Your ticket has been logged, you will recieve an email shortly", "Ok");
                }
                catch (TaskCanceledException)
                {
                }
                catch (ConnectionException exc)
                {
                    // A cancelled request ends with no alert, but a connection failure shows its
                    // message.
                    await DisplayAlert("Error", exc.Message, "Ok");
                }
                finally
                {
                    ButtonSubmit.IsEnabled = true;
                    IsBusy = false;
                }
            }
        }
    }
}
