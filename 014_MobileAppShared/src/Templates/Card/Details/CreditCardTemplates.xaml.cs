/*
 * Code-behind for a ResourceDictionary whose XAML is compiled at build time.
 */
using Microsoft.Maui.Controls.Xaml;

namespace MobileApp.Shared.Templates.Card.Details;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class CreditCardTemplates : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent loads the XAML-declared resources; skipping it leaves the dictionary
    /// empty.
    /// </summary>
    public CreditCardTemplates() 
        => InitializeComponent();
}
