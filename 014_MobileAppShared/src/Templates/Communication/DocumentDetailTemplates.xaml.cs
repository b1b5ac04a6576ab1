/*
 * Partial code-behind for a XAML resource dictionary; its only logic is the constructor.
 */
using MobileApp.Shared.Models.Communication;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Communication.Documents;
using MobileApp.Shared.ViewModels.Communication.Documents;
using ZalriFen.Frontend.Shared.Modules.Documents.Models;

namespace MobileApp.Shared.Templates.Communication;

public partial class DocumentDetailTemplates : ResourceDictionary
{
    public DocumentDetailTemplates()
    {
        // Loads the resources declared in the paired XAML into this dictionary; without this call
        // the dictionary stays empty.
        InitializeComponent();
    }
}
