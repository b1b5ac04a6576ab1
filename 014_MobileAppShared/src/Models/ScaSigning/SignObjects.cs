using MobileApp.Shared.Models.Authentication;
using ZalriFen.Frontend.Shared.Modules.Authentication.Models;
using ZalriFen.Frontend.Shared.Modules.StoredTransfers.Models;

namespace MobileApp.Shared.Models.ScaSigning;

/// <summary>
/// Stored transfers to sign (a new transfer is stored first, then signed the same way).
/// </summary>
public class StoredTransfersSignObject(IEnumerable<StoredTransferModel> transfers) : ISignObject
{
    public List<StoredTransferModel> Transfers { get; } = transfers.ToList();
}

/// <summary>
/// A mobile payment to approve, with the card it is paid with.
/// </summary>
public class MobilePaymentSignObject(string paymentHashedId, string cardHashedId) : ISignObject
{
    public string PaymentHashedId { get; } = paymentHashedId;

    public string CardHashedId { get; } = cardHashedId;
}

/// <summary>
/// Balances to show behind cards and accounts; the page that asked is shown again afterwards.
/// </summary>
public class ShowBalanceSignObject(List<string> cardHashedIds, List<string> bankAccountNumbers, Type initiatorPage) : ISignObject
{
    public List<string> CardHashedIds { get; } = cardHashedIds;

    public List<string> BankAccountNumbers { get; } = bankAccountNumbers;

    public Type InitiatorPage { get; } = initiatorPage;
}

/// <summary>
/// The signing methods the server allows for one signing, as the method choice shows them.
/// </summary>
public class SignMethodConfiguration
{
    public ScaSignType SignType { get; set; }

    public string Message { get; set; }

    public PkiScaAuthenticationConfigModel Pki { get; set; }

    public UcrScaAuthenticationConfigModel Ucr { get; set; }

    public ItsmeScaAuthenticationConfigModel Itsme { get; set; }

    public bool CanSignPki => Pki != null;

    public bool CanSignUcr => Ucr != null;

    public bool CanSignItsme => Itsme != null;

    public int MethodCount => (CanSignPki ? 1 : 0) + (CanSignUcr ? 1 : 0) + (CanSignItsme ? 1 : 0);
}
