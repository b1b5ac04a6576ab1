/*
 * Backs a XAML resource dictionary whose markup is compiled ahead of time; constructing an
 * instance fills the dictionary from the paired XAML file.
 */
namespace MobileApp.Shared.Templates.Accounts.Details.Actions.DirectDebit;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using MobileApp.Shared.ViewControls.Common;
using MobileApp.Shared.ViewControls.DirectDebit.ListItems;
using MobileApp.Shared.ViewModels.Accounts.Details.Actions.DirectDebit;
using QuaroNo.Interfaces;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DirectDebitListTemplates : ResourceDictionary
{
	public DirectDebitListTemplates()
	{
		// InitializeComponent is generated from the XAML file; without this call the dictionary
		// stays empty and no keyed resource in it can be found.
		InitializeComponent();
	}
}
