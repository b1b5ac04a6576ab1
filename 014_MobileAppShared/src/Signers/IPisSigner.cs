/*
 * Extends ISigner with Prepare taking an XS2A identifier and one XS2APaymentModel, where
 * IAisSigner takes accounts.
 */
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Signers;

public interface IPisSigner : ISigner
{
    void Prepare(string xs2aIdentifier, XS2APaymentModel payment);
}
