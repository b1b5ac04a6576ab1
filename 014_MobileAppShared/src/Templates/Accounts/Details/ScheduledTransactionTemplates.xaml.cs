/*
 * Backs a MAUI resource dictionary whose paired XAML resources load on construction.
 */
using Microsoft.Maui.Controls;

namespace MobileApp.Shared.Templates.Accounts.Details;

public partial class ScheduledTransactionTemplates : ResourceDictionary
{
	public ScheduledTransactionTemplates()
	{
		InitializeComponent();
	}
}
