/*
 * One selectable answer option: an id, the shown label, a numeric value, a sort order and a group
 * name.
 */
namespace MobileApp.Contracts.Models
{
    public interface IElementOptionModel
    {
        int OptionId { get; set; }
        string Label { get; set; }
        int Value { get; set; }
        int Order { get; set; }
        string GroupName { get; set; }
    }
}
