/*
 * Account kinds for a bank switch: Checking is 0 and Saving is 1.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankSwitch.Enums
{
    public enum BankSwitchAccountType
    {
        Checking,
        Saving,
    }
}
