/*
 * Stages of a bank account creation request, explicitly numbered 0 to 6, read through
 * BankAccountCreationModel.Status.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums
{
    public enum BankAccountCreationStatus
    {
        Accepted = 0,
        PartiallySigned = 1,
        Declined = 2,
        Unsigned = 3,
        Canceled = 4,
        ToBeValidated = 5,
        Waiting = 6
    }
}
