/*
 * Code-behind for a resource dictionary whose entries are declared in its paired XAML markup.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using MobileApp.Shared.Templates.Accounts.Details.Actions.Consents;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.Consents;


using ZalriFen.Frontend.Shared.Modules.Consents.Models;

namespace MobileApp.Shared.Templates.Accounts.Details.Actions.Consents;
public partial class ConsentListTemplates : ResourceDictionary {
    public ConsentListTemplates() {
        // Loads that XAML into this dictionary; without this call the dictionary would hold no
        // entries.
        InitializeComponent();
    }
}
