namespace MobileApp
{
    // The non-generic bases the pages name (like LoginPageXaml and the others of 009): each closes
    // BaseContentPage over the shared BaseViewModel.
    public class SignUpPageXaml : BaseContentPage<BaseViewModel>
    {
    }

    public class QuickPayXaml : BaseContentPage<BaseViewModel>
    {
    }

    public class SettingsPageXaml : BaseContentPage<BaseViewModel>
    {
    }

    public class TestPageXaml : BaseContentPage<BaseViewModel>
    {
    }
}
