// Stands in for the missing QuaroNo core library: the marker every server controller interface extends.
namespace QuaroNo
{
    /// <summary>
    /// Marks a controller whose actions are called as "ControllerId/ActionId" through one endpoint.
    /// </summary>
    public interface IController
    {
    }
}
