namespace MobileApp.Shared.Signers;

/// <summary>
/// Signs turning instant payments on.
/// </summary>
public interface IInstantPaymentSigner : ISigner;
