/*
 * Copies the server's description of an account type that the user may open into a read-only
 * model. Every value is taken once, at construction, and none of the properties can change
 * afterwards.
 */
using ZalriFen.Frontend.Shared.Modules.BankAccount.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Enums;
using ZalriFen.Frontend.Shared.Modules.BankAccountCreation.Models;

namespace MobileApp.Shared.Models.Accounts.Creation;

/// <summary>
/// A kind of account the user can open, as the carousel and the list of account types show it.
/// </summary>
public class AccountType
{
    /// <summary>
    /// Info and Description both take ShortInfo, so they always hold the same text. A null
    /// UniqueSellingPoints list becomes an empty list, so USPs is never null after construction.
    /// </summary>
    public AccountType(BankAccountCreationInfo info)
    {
        Type = info.Type;
        Category = info.Category;
        Name = info.Name;
        Image = info.Image;
        Info = info.ShortInfo;
        Description = info.ShortInfo;
        LongInfo = info.LongInfo;
        USPs = info.UniqueSellingPoints ?? [];
        SequenceNumber = info.SequenceNumber;
        IsCardApplicationAllowed = info.IsCardApplicationAllowed;
    }

    public BankAccountCreationType Type { get; }

    public BankAccountCategory Category { get; }

    public string Name { get; }

    public string Image { get; }

    public string Info { get; }

    public string Description { get; }

    public string LongInfo { get; }

    public List<string> USPs { get; }

    public int SequenceNumber { get; }

    public bool IsCardApplicationAllowed { get; }
}
