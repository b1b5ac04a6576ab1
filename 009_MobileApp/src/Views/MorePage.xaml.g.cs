using Xamarin.Forms;

namespace MobileApp.Views {
    
    
    public partial class MorePage : global::Xamarin.Forms.ContentPage {

        async void OpenSchoolPage() => await this.Navigation.PushAsync((Page)new SchoolPage());

        async void OpenContingentPage() => await this.Navigation.PushAsync((Page)new ContingentPage());

        async void OpenSkudPage() => await this.Navigation.PushAsync((Page)new SkudPage());

        async void OpenSettingsPage() => await this.Navigation.PushAsync((Page)new SettingsPage());

        async void OpenLoginChoosePage() => await this.Navigation.PushAsync((Page)new LoginChoosePage());

        async void OpenFaqPage() => await this.Navigation.PushAsync((Page)new FaqPage());

        async void OpenFeedbackPage() => await this.Navigation.PushAsync((Page)new FeedbackPage());

        async void OpenAboutPage() => await this.Navigation.PushAsync((Page)new AboutPage());

        void GoBack() => this.OnBackButtonPressed();

        private async void InitTapCommands() {
            XamEffects.Commands.SetTap(this.grid_school, new Command(OpenSchoolPage));
            XamEffects.Commands.SetTap(this.grid_myclass, new Command(OpenContingentPage));
            XamEffects.Commands.SetTap(this.grid_skud, new Command(OpenSkudPage));
            XamEffects.Commands.SetTap(this.grid_add_edu, new Command(async () => { }));
            XamEffects.Commands.SetTap(this.grid_settings, new Command(OpenSettingsPage));
            XamEffects.Commands.SetTap(this.grid_accounts, new Command(OpenLoginChoosePage));
            XamEffects.Commands.SetTap(this.grid_faq, new Command(OpenFaqPage));
            XamEffects.Commands.SetTap(this.grid_feedback, new Command(OpenFeedbackPage));
            XamEffects.Commands.SetTap(this.grid_about, new Command(OpenAboutPage));
            XamEffects.Commands.SetTap(this.grid_exit, new Command(GoBack));
        }
        
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::MobileApp.Views.MorePage));
            this.grid_school = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_school");
            this.school = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "school");
            this.grid_myclass = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_myclass");
            this.myclass = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "myclass");
            this.grid_skud = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_skud");
            this.skud = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "skud");
            this.grid_add_edu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_add_edu");
            this.add_edu = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "add_edu");
            this.grid_settings = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_settings");
            this.settings = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "settings");
            this.grid_accounts = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_accounts");
            this.accounts = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "accounts");
            this.grid_faq = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_faq");
            this.faq = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "faq");
            this.grid_feedback = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_feedback");
            this.feedback = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "feedback");
            this.grid_about = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_about");
            this.about = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "about");
            this.grid_exit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Grid>(this, "grid_exit");
            this.exit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "exit");
        }
    }
}
