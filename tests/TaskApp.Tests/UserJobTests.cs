/*
 * Drives the mobile app's view models inside the fixture's Run helper and checks, after each user
 * job, the current page, the stored user settings, the last dialog shown and the lines the server
 * writes to its log. Every test shares the fixture's Navigation, Preferences, Dialogs, Lines and
 * the TASKS_API_URI environment variable. SignInOnLoginPage and the other setups first create a
 * user through the fixture, then clear Preferences, so the job that follows goes through the login
 * page rather than a stored session. Any test that changes the API address puts it back in a
 * finally block, so the later tests still reach the API.
 */
using System.Linq;
using System.Net.Http;
using Application.MobileApp.Configurations;
using Application.Shared.UserRequests;
using Domain.Enums;
using MobileApp;
using MobileApp.ConfigurationsViewsViewModel;
using MobileApp.TaskViews;
using MobileApp.UserViewModels;
using MobileApp.UserViews;
using Xamarin.Essentials;
using Xunit;
using static TaskApp.Tests.TaskAppFixture;

namespace TaskApp.Tests
{
    /// <summary>Jobs TASK-1 … TASK-6 from the login page, and the sign-in answers by response code.</summary>
    public class UserJobTests
    {
        // A verified user signed in on the login page (which registers the device for push).
        static string SignInOnLoginPage()
        {
            // Declared outside both delegates, so the address created in the first Run can be
            // typed into the login view model in the second.
            string email = null;
            Run(async () =>
            {
                email = await SignInNewUserAsync();
                // Clearing Preferences drops what the fixture's sign-in stored, so the sign-in
                // below has to go through the login page.
                Preferences.Clear();
                await Navigation.NavigateAsync("/NavigationPage/LoginPage");
            });
            Run(() =>
            {
                // Taken in a separate Run after the navigation, so the view model is the one of
                // the login page just opened.
                var login = ViewModel<LoginViewModel>();
                (login.Email, login.Password) = (email, Password);
                login.SignInAsyncCommand.Execute();
            });
            return email;
        }

        [Fact]
        public void TASK_1_SignIn()
        {
            var email = SignInOnLoginPage();
            Assert.IsType<HomePage>(CurrentPage);
            Assert.Equal(email, UserConfigurations.Email);
            // The push registration line names both this device's id and the signed-in email,
            // which ties the device to the user.
            WaitForLine($"[push] installation {FormsDevice.Device.DeviceId} registered for {email}");
        }

        [Theory]
        [InlineData(false, "El correo o la contraseña es incorrecta")]
        [InlineData(true, "Por el momento no están disponibles los servidores de autenticación de la aplicación")]
        public void SignIn_RefusalsByResponseCode(bool serverDown, string message)
        {
            Run(async () => await Navigation.NavigateAsync("/NavigationPage/LoginPage"));
            try
            {
                // Only the server-down case points TASKS_API_URI elsewhere, so that case expects
                // the second, servers-unavailable message.
                if (serverDown) System.Environment.SetEnvironmentVariable("TASKS_API_URI", "http://127.0.0.1:9");
                Run(() =>
                {
                    var login = ViewModel<LoginViewModel>();
                    (login.Email, login.Password) = (NewEmail(), Password);
                    login.SignInAsyncCommand.Execute();
                });
            }
            finally
            {
                // Runs even if the sign-in throws, because every later test reads the same
                // process-wide variable.
                System.Environment.SetEnvironmentVariable("TASKS_API_URI", ApiUri);
            }
            // In the other case a fresh, never-registered email with the usual password must give
            // the wrong-credentials message.
            Assert.Equal(message, TaskAppFixture.Dialogs.Last);
            Assert.IsType<LoginPage>(CurrentPage);
        }

        [Fact]
        public void TASK_2_SignUp()
        {
            var email = NewEmail("eva");
            Run(async () => await Navigation.NavigateAsync("/NavigationPage/LoginPage"));
            Run(() => ViewModel<LoginViewModel>().GoToRegisterPageAsyncCommand.Execute());
            Run(() =>
            {
                var register = ViewModel<RegisterViewModel>();
                (register.FirstName, register.LastName, register.Email, register.Password) = ("Eva", "Luna", email, Password);
                register.IsPolicitiesChecked = true;
                register.SignUpAsyncCommand.Execute();
            });
            Assert.IsType<VerificationPage>(CurrentPage);
            Assert.Equal(email, UserConfigurations.Email);
            // The mail line is matched on the new address and on the word verify.
            WaitForLine("[mail] To " + email, "verify");
        }

        [Fact]
        public void TASK_3_VerifyEmail()
        {
            string email = null;
            Run(async () =>
            {
                email = await SignInNewUserAsync(verified: false);
                await Navigation.NavigateAsync("/NavigationPage/VerificationPage");
            });
            // Verifying before the email is confirmed must leave the user on VerificationPage.
            Run(() => ViewModel<VerificationViewModel>().VerifyAccountAsyncCommand.Execute());
            Assert.IsType<VerificationPage>(CurrentPage);
            // Once the fixture confirms the email, the same command moves on to HomePage and
            // stores IsEmailVerified.
            VerifyEmail(email);
            Run(() => ViewModel<VerificationViewModel>().VerifyAccountAsyncCommand.Execute());
            Assert.IsType<HomePage>(CurrentPage);
            Assert.True(Preferences.Get("IsEmailVerified", false));
        }

        [Fact]
        public void TASK_4_RestorePassword()
        {
            string email = null;
            Run(async () =>
            {
                email = await SignInNewUserAsync();
                Preferences.Clear();
                await Navigation.NavigateAsync("/NavigationPage/LoginPage");
            });
            Run(() => ViewModel<LoginViewModel>().GoToForgotPasswordPageAsyncCommand.Execute());
            Run(() =>
            {
                var forgot = ViewModel<ForgotPasswordViewModel>();
                forgot.Email = email;
                forgot.SendRestorePasswordAsyncCommand.Execute();
            });
            Assert.Equal("Revisa tu correo y sigue las instrucciones para reestablecer tu contraseña", TaskAppFixture.Dialogs.Last);
            // The returned mail line holds the restore link for this address.
            var line = WaitForLine("[mail] To " + email, "restore");
            using (var http = new HttpClient())
                http.PostAsync(line[line.IndexOf("http")..].Replace("<new password>", "Nueva2025x"), null).Result.EnsureSuccessStatusCode();
            // Reads the sign-in result straight from the repository to prove the new password is
            // now accepted.
            Run(async () => Assert.Equal(APIResponseCodeType.Success,
                (await UnitOfWork.UserRepository.SignInUserWithPasswordAsync(new SignInUserWithPasswordRequest(email, "Nueva2025x"))).Item1));
        }

        [Fact]
        public void TASK_5_SignOut()
        {
            SignInOnLoginPage();
            // The count is taken before sign-out, so the assertion only looks at lines logged
            // afterwards.
            var before = Lines.Count;
            // Menu item "0" of the master page's view model signs the user out.
            Run(() => ((MasterViewModel)((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).BindingContext).MasterNavigateAsyncCommand.Execute("0"));
            Assert.IsType<LoginPage>(CurrentPage);
            Assert.Null(UserConfigurations.Token);
            Assert.Contains($"[push] installation {FormsDevice.Device.DeviceId} removed", Lines.Skip(before));
        }

        [Fact]
        public void TASK_6_DeleteAccount()
        {
            var email = SignInOnLoginPage();
            // Menu item "2" opens the page whose view model offers the account deletion.
            Run(() => ((MasterViewModel)((Xamarin.Forms.MasterDetailPage)Xamarin.Forms.Application.Current.MainPage).BindingContext).MasterNavigateAsyncCommand.Execute("2"));
            Run(() => ViewModel<MenuConfigurationsViewModel>().DeleteAccountAsyncCommand.Execute());
            Assert.IsType<LoginPage>(CurrentPage);
            Assert.Equal("La cuenta ha sido eliminada correctamente.", TaskAppFixture.Dialogs.Last);
            // Once the account is deleted, its old credentials must come back as Unauthorized.
            Run(async () => Assert.Equal(APIResponseCodeType.Unauthorized,
                (await UnitOfWork.UserRepository.SignInUserWithPasswordAsync(new SignInUserWithPasswordRequest(email, Password))).Item1));
        }
    }
}
