// Stands in for the missing QuaroNo core library: base of the models carried inside requests and responses.
namespace QuaroNo.Models
{
    /// <summary>
    /// Contract the JSON type binders accept as a model type.
    /// </summary>
    public interface IModelBase
    {
    }

    public abstract class ModelBase : IModelBase
    {
    }
}
