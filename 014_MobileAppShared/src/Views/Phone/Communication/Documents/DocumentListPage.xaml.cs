/*
 * Code-behind for a XAML page; its constructor builds the page from its markup.
 */
using MobileApp.Shared.ViewModels.Communication.Documents;
namespace MobileApp.Shared.Views.Phone.Communication.Documents;

public partial class DocumentListPage : BaseContentPage
{
    public DocumentListPage()
    {
        // Creates the XAML-declared elements, which are unset until this runs.
        InitializeComponent();
    }
}
