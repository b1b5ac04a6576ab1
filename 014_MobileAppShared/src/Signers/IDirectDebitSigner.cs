/*
 * Extends ISigner with Prepare taking a DirectDebitModel plus a nullable DirectDebitActionType and
 * a nullable DirectDebitRefusalStatus, so callers may pass null for either.
 */
using MobileApp.Shared.Models.Accounts.Details.Actions.DirectDebit;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Enums;
using ZalriFen.Frontend.Shared.Modules.DirectDebits.Models;

namespace MobileApp.Shared.Signers;

public interface IDirectDebitSigner : ISigner
{
    void Prepare(DirectDebitActionType? type, DirectDebitModel directDebit, DirectDebitRefusalStatus? refuseStatus);
}
