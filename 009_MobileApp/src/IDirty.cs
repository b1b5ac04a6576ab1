/*
 * Declares one boolean property, IsDirty, that implementers can both read and set.
 */
namespace MobileApp
{
    public interface IDirty{
        bool IsDirty{get;set;}
    }
}
