using System.Linq;
using System.Threading.Tasks;
using MobileApp;
using MobileApp.Helpers;
using MobileApp.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace Panel.Tests
{
    /// <summary>
    /// PAN-2 and PAN-3: signing in and resuming a stored login.
    /// </summary>
    public class LoginTests
    {
        public LoginTests() => TestApp.Reset();

        // The login page, once it has prefilled the last login (its button is enabled then).
        static async Task<(LoginView, LoginViewModel)> OpenLogin()
        {
            var page = TestApp.Show(new LoginView());
            var model = (LoginViewModel)page.BindingContext;
            await TestApp.WaitFor(() => model.IsValid);
            return (page, model);
        }

        [Fact]
        public void PAN_2_LogIn_stores_the_login_and_the_token_without_its_version_part() => FormsDevice.Device.Run(async () =>
        {
            string sent = null;
            TestApp.Server.Routes["login"] = call => { sent = call.Body; return "{\"token\":\"h.p.s.dmVyc2lvbg\"}"; };
            var (page, model) = await OpenLogin();
            model.UserLogin = "ivanov";
            model.Password = "secret";

            model.SubmitCommand.Execute(null);

            await TestApp.WaitFor(() => Application.Current.MainPage is NavigationPage);
            Assert.Equal("{\"login\":\"ivanov\",\"password\":\"secret\"}", sent);
            Assert.Equal("h.p.s", await SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey));
            Assert.Equal("ivanov", await SecureStorage.GetAsync(AppConstants.UserLoginKey));
        });

        [Theory]
        [InlineData("", "secret", "LoginModel_UserLoginError", "Обязательное поле")]
        [InlineData("ivanov-the-engineer", "secret", "LoginModel_UserLoginError", "Не более 15 символов")]
        [InlineData("ivanov", "", "LoginModel_PasswordError", "Обязательное поле")]
        public void PAN_2_A_missing_or_too_long_field_is_shown_and_nothing_is_sent(string login, string password, string label, string error)
        {
            FormsDevice.Device.Run(async () =>
            {
                var (page, model) = await OpenLogin();
                model.UserLogin = login;
                model.Password = password;

                model.SubmitCommand.Execute(null);

                var shown = page.FindByName<Label>(label);
                Assert.True(shown.IsVisible);
                Assert.Equal(error, shown.Text);
            });
            // Run returned with the app idle (nothing queued, no request under way).
            Assert.Empty(TestApp.Server.Calls);
        }

        [Fact]
        public void PAN_2_A_refused_login_asks_again_and_stores_nothing() => FormsDevice.Device.Run(async () =>
        {
            var (page, model) = await OpenLogin();
            model.UserLogin = "ivanov";
            model.Password = "wrong";

            model.SubmitCommand.Execute(null);

            await TestApp.WaitFor(() => TestApp.Alerts.Contains("Неверный логин или пароль"));
            Assert.Equal("", model.Password);
            Assert.Null(await SecureStorage.GetAsync(AppConstants.JwtTokenSecureKey));
        });

        [Theory]
        [InlineData(null, true, false)]
        [InlineData("not-a-jwt", true, false)]
        [InlineData(-60, true, false)]
        [InlineData(3600, false, false)]
        [InlineData(3600, true, true)]
        public async Task PAN_3_A_stored_login_resumes_only_with_an_unexpired_token_the_server_accepts(object token, bool accepted, bool valid)
        {
            var jwt = token is int expiresIn ? TestApp.Jwt(expiresIn) : (string)token;
            if (jwt != null)
                await SecureStorage.SetAsync(AppConstants.JwtTokenSecureKey, jwt);
            if (accepted)
                TestApp.Server.Routes["check_token"] = call => call.Token == jwt ? "{}" : null;

            Assert.Equal(valid, await APIHelper.IsTokenValid());
            // Only a token that has not expired is shown to the server.
            Assert.Equal(token is 3600 ? 1 : 0, TestApp.Server.Calls.Count);
        }
    }
}
