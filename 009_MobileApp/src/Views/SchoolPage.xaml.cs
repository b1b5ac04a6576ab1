/*
 * Builds a school view model, listens for its property changes, and shows either a school details
 * card or a no-data panel depending on the network flag. When the view model reports the school as
 * loaded, FillSchool copies the first school's info into the page's own string properties. It
 * hides each contact row whose value is null or empty, then rebinds the page to itself so the XAML
 * reads those properties. Visibility changes are posted to the main thread. On leaving, the page
 * removes the first SchoolPage found in the navigation stack.
 */
using System.ComponentModel;
using MobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolPage : ContentPage
    {
        /// <summary>
        /// Plain auto-properties with no change notification: bindings see new values only because
        /// FillSchool reassigns BindingContext after setting them all.
        /// </summary>
        public string SchoolTitle { get; set; }
        public string Director { get; set; }
        public string Director_FIO { get; set; }
        public string DirectorImg { get; set; }
        public string Otdel { get; set; }
        public string Otdel_Title { get; set; }
        public string OtdelImg { get; set; }
        public string Phone { get; set; }
        public string Phone_Title { get; set; }
        public string PhoneImg { get; set; }
        public string Email { get; set; }
        public string Email_Title { get; set; }
        public string EmailImg { get; set; }
        public string Address { get; set; }
        public string Address_Title { get; set; }
        public string AddressImg { get; set; }
        public string Schedule { get; set; }
        public string Schedule_Title { get; set; }
        public string ScheduleImg { get; set; }

        SchoolViewModel viewModel;
        public SchoolPage()
        {
            InitializeComponent();

            // Bindings first resolve against the view model; FillSchool later switches the context
            // to the page itself.
            BindingContext = viewModel = new SchoolViewModel();
            // Subscribed before Init so any change raised during Init already reaches the handler.
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            viewModel.Init();
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every property change rechecks the network flag, so with no network the no-data
            // panel is shown whichever property changed.
            if (AppSetting.activeNetwork)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    schoolScrollView.IsVisible = true;
                    schoolTitleStack.IsVisible = true;
                    schoolNoDataStack.IsVisible = false;
                });
                // Only a SchoolLoad change to true fills the card; other property changes just
                // refresh visibility.
                if (e.PropertyName == nameof(viewModel.SchoolLoad) && viewModel.SchoolLoad)
                {
                    // Runs on the UI thread because the view model may raise this event from
                    // another thread, after the visibility above.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        FillSchool();
                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    schoolScrollView.IsVisible = false;
                    schoolTitleStack.IsVisible = false;
                    schoolNoDataStack.IsVisible = true;
                });
            }
        }   

        void FillSchool()
        {
            // An empty list (the load failed) shows the no-data text instead of the card.
            if (viewModel.school_list.Count == 0)
            {
                schoolScrollView.IsVisible = false;
                schoolTitleStack.IsVisible = false;
                schoolNoDataStack.IsVisible = true;
                return;
            }
            // Only the first entry of school_list is shown, even if the list holds more.
            SchoolTitle = viewModel.school_list[0].info.FullTitle;

            // The director row has no empty check, so it is filled whenever the list is non-empty,
            // even if Director is null.
            DirectorImg = "user_40px.png";
            Director = "Директор";
            Director_FIO = viewModel.school_list[0].info.Director;

            // Each optional row follows the same pattern: icon, label and value are set and the
            // row shown only for a non-empty value. For example, Phones null hides phoneStack and
            // leaves the phone properties at their earlier values.
            if(viewModel.school_list[0].info.RooTitle != "" && viewModel.school_list[0].info.RooTitle != null)
            {
                OtdelImg = "otdel.png";
                Otdel = "Отдел образования";
                Otdel_Title = viewModel.school_list[0].info.RooTitle;
                otdelStack.IsVisible = true;
            }
            else
            {
                otdelStack.IsVisible = false;
            }

            if (viewModel.school_list[0].info.Phones != "" && viewModel.school_list[0].info.Phones != null)
            {
                PhoneImg = "phone.png";
                Phone = "Телефон";
                Phone_Title = viewModel.school_list[0].info.Phones;
                phoneStack.IsVisible = true;
            }
            else
            {
                phoneStack.IsVisible = false;
            }

            if (viewModel.school_list[0].info.Email != "" && viewModel.school_list[0].info.Email != null)
            {
                EmailImg = "email.png";
                Email = "E-mail";
                Email_Title = viewModel.school_list[0].info.Email;
                emailStack.IsVisible = true;
            }
            else
            {
                emailStack.IsVisible = false;
            }

            if (viewModel.school_list[0].info.Address != "" && viewModel.school_list[0].info.Address != null)
            {
                AddressImg = "address.png";
                Address = "Адрес";
                Address_Title = viewModel.school_list[0].info.Address;
                addressStack.IsVisible = true;
            }
            else
            {
                addressStack.IsVisible = false;
            }

            if (viewModel.school_list[0].info.Schedule != "" && viewModel.school_list[0].info.Schedule != null)
            {
                ScheduleImg = "schedule.png";
                Schedule = "Время работы";
                Schedule_Title = viewModel.school_list[0].info.Schedule;
                scheduleStack.IsVisible = true;
            }
            else
            {
                scheduleStack.IsVisible = false;
            }

            // Assigning the page as context makes the bindings read the properties set above.
            BindingContext = this;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Sends a log entry each time the page appears, not just on first creation.
            AppSetting.Get.SendLog("Страница-Школа");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Removes this page type from the stack on disappearing so back navigation does not
            // return to it. The match is by type name string, so a renamed class would no longer
            // match.
            foreach (Page p in Navigation.NavigationStack)
            {
                if (p.GetType().Name == "SchoolPage"){ Navigation.RemovePage(p); break; }
            }
        }
    }
}
