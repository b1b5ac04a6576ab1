/*
 * Extends ISigner with Prepare taking only a toggleDescription string as its argument.
 */
namespace MobileApp.Shared.Signers;

public interface IProfileBiometricsSigner : ISigner
{
    void Prepare(string toggleDescription);
}
