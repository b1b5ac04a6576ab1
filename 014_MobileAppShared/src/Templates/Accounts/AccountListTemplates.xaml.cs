/*
 * Resource dictionary whose XAML markup is compiled at build time and loaded on construction.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Templates.Accounts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountListTemplates : ResourceDictionary
    {
        public AccountListTemplates()
        {
            // Adds the resources declared in the paired XAML to this dictionary.
            InitializeComponent();
        }
    }
}
