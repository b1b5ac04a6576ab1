/*
 * Hosts the login page and the forgot-password page as a two-page carousel, login first, and keeps
 * the shown page in step with MessagingCenter. Any code can send "Login" or "ForgotPassword" with
 * a ContentPage sender to switch pages, and every page change rebroadcasts the message that
 * matches the new page. While the second page shows, the back button returns to login instead of
 * leaving.
 */
using System;
using Xamarin.Forms;


namespace MobileApp
{
    public class LoginCarouselPage : CarouselPage
    {
        ContentPage Login;
        ContentPage ForgotPassword;

        public LoginCarouselPage()
        {
            NavigationPage.SetHasNavigationBar(this, false);
            Initialize();
        }

        protected void Initialize()
        {
            try
            {
                Login = new LoginPage();
                ForgotPassword = new ForgotPasswordPage();

                Children.Add(Login);
                Children.Add(ForgotPassword);

                // Subscriptions come after both pages are built, because the handlers select the
                // page fields.
                MessagingCenter.Subscribe<ContentPage>(this, "Login", (sender) =>
                {
                    SelectedItem = Login;
                });

                MessagingCenter.Subscribe<ContentPage>(this, "ForgotPassword", (sender) =>
                {
                    SelectedItem = ForgotPassword;
                });
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " Error in LoginCarouselPage Initialize");
            }
        }

        protected override void OnCurrentPageChanged()
        {
            try
            {
                base.OnCurrentPageChanged();

                // Index 0 is the login page and any other index counts as forgot password; this
                // page's own subscription also receives the message and reselects the page already
                // shown.
                if (Children.IndexOf(CurrentPage) == 0)
                {
                    MessagingCenter.Send(CurrentPage, "Login");
                }
                else
                {
                    MessagingCenter.Send(CurrentPage, "ForgotPassword");
                }
            }
            catch (Exception ex)
            {
                Utils.LogError(ex, GetType().Name, " Error in LoginCarouselPage OnCurrentPageChanged ");
            }
        }

        protected override bool OnBackButtonPressed()
        {
            if (Children.IndexOf(this.CurrentPage) != 0)
            {
                // This page's own "Login" subscription switches the carousel, and returning true
                // consumes the back press.
                MessagingCenter.Send(CurrentPage, "Login");
                return true;
            }
            else
            {
                base.OnBackButtonPressed();
                return false;
            }
        }
    }

}
