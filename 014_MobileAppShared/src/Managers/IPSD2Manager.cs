/*
 * Holds XS2A state: a redirect, an identifier, accounts, one payment, a selectable payment list,
 * the selected payments and a total description. Finish takes whether to perform the redirect.
 */
using MobileApp.Shared.Models.PSD2;
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Managers;

public interface IPSD2Manager
    : IManager
{
    string Redirect { get; set; }
    string XS2AIdentifier { get; set; }
    List<XS2AAccountModel> Accounts { get; set; }
    XS2APaymentModel Payment { get; set; }
    ObservableCollection<XS2APaymentSelectableListItem> Payments { get; set; }
    IEnumerable<XS2APaymentModel> SelectedPayments { get; set; }
    string TotalDescription { get; set; }

    Task Finish(bool performRedirect);
}
