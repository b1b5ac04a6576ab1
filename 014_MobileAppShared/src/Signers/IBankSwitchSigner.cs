/*
 * Extends ISigner with Prepare taking a bank switch application and a validation id string.
 */
using ZalriFen.Frontend.Shared.Modules.BankSwitch.Models;

namespace MobileApp.Shared.Signers;

public interface IBankSwitchSigner : ISigner
{
    void Prepare(BankSwitchApplicationModel bankSwitchApplication, string validationId);
}
