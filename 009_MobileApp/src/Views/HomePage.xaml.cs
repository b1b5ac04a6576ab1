/*
 * Drives a home screen that shows pupil profiles in a carousel, with each pupil's name, balances
 * and news. The constructor builds a HomeViewModel and listens to its PropertyChanged; each time
 * IsBusy drops to false, Init makes sure the local database has a notify settings row for each
 * user and then fills the carousel. Swiping the carousel makes the selected profile the current
 * user in AppSetting, and the name, balance and news views are then rebuilt from that user. Errors
 * in profile building and swiping are swallowed, so a failed step leaves the old values on screen.
 */
using static MobileApp.Entity;
using MobileApp.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace MobileApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        private HomeViewModel viewModel;

        /// <summary>
        /// Cleared each time loading finishes. The IsLoad handler reloads only while this is true.
        /// </summary>
        private bool isLoadFail = false;

        public HomePage()
        {
            InitializeComponent();
            InitPage();
        }

        private async void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The end of a busy phase is taken as the signal that Users and Profiles are ready, so
            // Init runs again after every load.
            if (e.PropertyName == "IsBusy" && !viewModel.IsBusy)
            {
                isLoadFail = false;
                await Init();
            }

            if (e.PropertyName == "IsLoad" && !viewModel.IsLoad && isLoadFail)
            {
                await viewModel.LoadFromGetawey();
            }
        }

        private void InitPage()
        {
            // The binding context is set before subscribing, so this assignment does not reach
            // ViewModel_PropertyChanged.
            BindingContext = viewModel = new HomeViewModel();
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        private async Task Init()
        {
            #region Work with notify settings

            var users = viewModel.Users;

            if (users.Count != 0)
            {
                var notify = AppSetting.Get.dbClass.Table<NotifySettings>().ToList();
                // Rows are only added when there is no current user or the row count differs from
                // the user count. For example, with users A and B and only A's row stored, B gets
                // a row with Id 1, its index in users.
                if (AppSetting.Get.currentUser == null || users.Count != notify.Count)
                    foreach (var user in users)
                    {
                        var notifyToUser = notify.FirstOrDefault(c => c.UserId == user.Id);
                        if (notifyToUser == null)
                        {
                            // Every notification kind starts on. InsertOrReplace keys on Id, so a
                            // row that already has that Id is overwritten.
                            await AppSetting.Get.dbClassAsync.InsertOrReplaceAsync(new NotifySettings()
                            {
                                Id = users.IndexOf(user),
                                UserId = user.Id,
                                SkudNotify = true,
                                MarkValueNotify = true,
                                BillNotify = true,
                                HomeworkNotify = true,
                                MessageNotify = true,
                                NewsNotify = true,
                                Active = true,
                            });
                        }
                    }
            }

            #endregion Work with notify settings

            #region Create carousel items

            if (viewModel.Profiles != null)
            {
                // CreateProfiles is async void, so the carousel is filled before the balance
                // request finishes.
                CreateProfiles();

                Carousel.ItemsSource = viewModel.Profiles;
                Carousel.BindingContext = viewModel.Profiles;
                // The position is the current user's index in Profiles. IndexOf gives -1 when there
                // is no match.
                Carousel.Position = viewModel.Profiles.IndexOf(viewModel.Profiles.FirstOrDefault(x => x.Id == AppSetting.Get.currentUser?.Id));

                CreateNews();
            }

            #endregion Create carousel items
        }

        private async Task<string> GetAlgaBalance()
        {
            if (AppSetting.activeNetwork)
            {
                var user = AppSetting.Get.currentUser;
                // "0" is sent when the user has no Card row or its number is null.
                string cardnum = (await AppSetting.Get.dbClassAsync.Table<Card>().FirstOrDefaultAsync(c => c.UserId == user.Id))?.CardNumber ?? "0";
                string result;
                Dictionary<string, string> Data = new Dictionary<string, string>();
                Data.Add("cardnumber", cardnum.ToString());

                // Redirects are turned off so the response keeps its Location header, which
                // carries the balance, instead of being followed.
                using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                {
                    client.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/x-www-form-urlencoded"));
                    try
                    {
                        string accessurl = (await client.PostAsync(Environment.GetEnvironmentVariable("SCHOOL_ALGA_URL") ?? "https://pay.cardservice.example/Alga.pay/GoldenCrownSite.php", new FormUrlEncodedContent(Data))).Headers.Location.ToString();
                        var pattern = "sum=";
                        // The 4 skips the length of "sum=", so for a location ending in
                        // "sum=125.5" the parsed value is 125.5 and the text is "125.50 ₽".
                        var startIndex = accessurl.IndexOf(pattern) + 4;
                        // double.Parse uses the invariant culture to read the number.
                        result = double.Parse(accessurl.Substring(startIndex, accessurl.Length - startIndex), CultureInfo.InvariantCulture).ToString("0.00") + " ₽";
                    }
                    catch (Exception)
                    {
                        // A network error, a missing Location header or an unparsable sum all end
                        // here with the placeholder.
                        result = "-,--";
                    }
                }
                return result;
            }
            // Offline, the same placeholder is shown without any request.
            return "-,--";
        }

        #region Profiles

        private async void CreateProfiles()
        {
            try
            {
                User user = AppSetting.Get.currentUser;
                // Single throws when there is no current user or not exactly one matching profile.
                // The catch below then leaves the labels as they were.
                UserProfile userProfile = viewModel.Profiles.Single(x => x.Id == user.Id);

                PupilFIO.Text = userProfile.Surname + " " + userProfile.Name + " " + userProfile.Patronumic;
                // The font shrinks as the scale grows: scale 1 gives 22 and scale 2 gives 12.
                PupilFIO.FontSize = (double)(20f / AppSetting.Get.GetFontScale() + 2f);

                DiningroomMoney.Text = userProfile.DiningroomMoney.ToString("0.00") + " ₽";
                BuffetMoney.Text = userProfile.BuffetMoney.ToString("0.00") + " ₽";
                AlgaMoney.Text = await GetAlgaBalance();
            }
            catch (Exception)
            {
            }
        }

        private async void ChangeUserPosition(object sender, PositionChangedEventArgs e)
        {
            try
            {
                // Both blocks are hidden while the user is switched and faded back in afterwards,
                // one after the other, over 50 ms each.
                PupilFIO.Opacity = 0;
                Accounts.Opacity = 0;

                var prifile = viewModel.Profiles[e.CurrentPosition];

                // The current user has to change before the rebuild, because CreateProfiles and
                // CreateNews read AppSetting.Get.currentUser.
                await AppSetting.Get.SetCurrentUser(prifile.Id);

                CreateProfiles();
                CreateNews();

                await PupilFIO.FadeTo(1, 50, Easing.CubicIn);
                await Accounts.FadeTo(1, 50, Easing.CubicIn);
            }
            catch (Exception)
            {
            }
        }

        #endregion Profiles

        #region News

        public async void CreateNews()
        {
            await viewModel.FillDataNews();
            collectionView.ItemsSource = viewModel.allNews;

            // UpdateData runs after allNews is bound, so the list already shows the filled news
            // while the update runs.
            await viewModel.UpdateData();
        }

        private void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The element is null when the selection is cleared, and then nothing is opened.
            var element = e.CurrentSelection.FirstOrDefault() as News;
            if (element == null)
                return;

            // The list is refreshed before the detail page opens. Neither the refresh nor
            // PushAsync is awaited.
            CreateNews();
            Navigation.PushAsync(new NewsDetaliPage(element));
        }

        #endregion News
    }
}
