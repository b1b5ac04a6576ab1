namespace MobileApp.Shared.Models.Accounts.Details;

/// <summary>
/// Someone with a mandate on an account: the name and what the mandate allows.
/// </summary>
public class Holder(string name, string description)
{
    public string Name { get; } = name;

    public string Description { get; } = description;
}
