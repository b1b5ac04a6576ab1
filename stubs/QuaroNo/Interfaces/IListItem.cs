// Stands in for the missing QuaroNo core library: marks a model that can be shown as a row of a list.
namespace QuaroNo.Interfaces
{
    public interface IListItem
    {
    }
}
