/*
 * Extends ISigner with Prepare taking an XS2A identifier and XS2AAccountModel list.
 */
using ZalriFen.Frontend.Shared.Modules.XS2A.Models;

namespace MobileApp.Shared.Signers;

public interface IAisSigner : ISigner
{
    void Prepare(string xs2aIdentifier, List<XS2AAccountModel> accounts);
}
