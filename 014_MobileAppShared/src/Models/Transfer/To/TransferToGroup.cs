namespace MobileApp.Shared.Models.Transfer.To;

/// <summary>
/// One section of the receiver picker: the own accounts, the beneficiaries or the search results.
/// </summary>
public class TransferToGroup(ToGroupType type, string name, IEnumerable<object> items) : List<object>(items)
{
    public ToGroupType Type { get; } = type;

    public string Name { get; } = name;
}
