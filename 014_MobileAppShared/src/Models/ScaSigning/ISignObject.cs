namespace MobileApp.Shared.Models.ScaSigning;

/// <summary>
/// What the user is about to sign with strong customer authentication; each signer knows its own
/// kind (a list of transfers, a mobile payment, balances to show).
/// </summary>
public interface ISignObject
{
}
