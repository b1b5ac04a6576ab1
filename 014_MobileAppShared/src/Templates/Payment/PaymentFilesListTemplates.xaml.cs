/*
 * Keeps the advanced payment-file search's toggled statuses in step with status switches, adding a
 * status when its switch turns on and removing it when it turns off.
 */
using MobileApp.Shared.ViewModels.Payment.Search;
using DrameLix.Util;
using ZalriFen.Frontend.Shared.Modules.PaymentFiles.Enums;

namespace MobileApp.Shared.Templates.Payment;

public partial class PaymentFilesListTemplates : ResourceDictionary
{
    public PaymentFilesListTemplates()
        => InitializeComponent();

    private void OnStatusToggled(object sender, ToggledEventArgs e)
    {
        if (sender is not Switch toggle)
            return;

        var vmSearch = DependencyUtils.GetDependency<PaymentFilesSearchAdvancedViewModel>();

        // The switch's binding context must be a PaymentFileStatus, or this cast throws.
        var status = (PaymentFileStatus)toggle.BindingContext;
        if (e.Value)
            vmSearch.ToggledStatuses.Add(status);
        else
            vmSearch.ToggledStatuses.Remove(status);
    }
}
