namespace MobileApp.Shared.Models.Transfer.To
{
    /// <summary>
    /// The heading of a group of beneficiaries (the first letter of their names).
    /// </summary>
    public class BeneficiaryHeader(string name)
    {
        public string Name { get; } = name;
    }

    /// <summary>
    /// The heading above the results of a search.
    /// </summary>
    public class SearchResultsHeader(string text)
    {
        public string Text { get; } = text;
    }
}
