/*
 * Pairs one label string with one value string; the constructor sets both, and both stay writable
 * afterwards.
 */
namespace ZalriFen.Frontend.Shared.Modules.BankAccount.Models
{
    public class BankAccountDetailItemModel
    {
        public string Label { get; set; }

        public string Value { get; set; }

        public BankAccountDetailItemModel(string label, string value)
        {
            this.Label = label;
            this.Value = value;
        }
    }
}
