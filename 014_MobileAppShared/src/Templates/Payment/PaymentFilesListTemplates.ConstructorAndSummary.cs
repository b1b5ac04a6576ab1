/*
 * Resource dictionary of data templates for the payment file view, backed by markup that the
 * constructor loads.
 */
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Models.Payment;
using MobileApp.Shared.ViewControls.Payment;
using MobileApp.Shared.ViewModels.Payment;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Models;

namespace MobileApp.Shared.Templates.Payment;

/// <summary>
/// Data templates for <see cref="PaymentFileControl"/>.
/// </summary>
public partial class PaymentFilesListTemplates : ResourceDictionary
{
    public PaymentFilesListTemplates()
    {
        // Builds the templates declared in the paired XAML, so the dictionary is populated before
        // anything looks them up.
        InitializeComponent();
    }
}
