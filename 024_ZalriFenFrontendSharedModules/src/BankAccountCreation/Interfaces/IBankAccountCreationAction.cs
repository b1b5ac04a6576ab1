namespace ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Interfaces
{
    /// <summary>
    /// What the app offers after an account opening: another account, a standing order or a bank
    /// switch (the BankAccountCreationAction*Model classes).
    /// </summary>
    public interface IBankAccountCreationAction
    {
    }
}
