/*
 * Declares a single parameterless method, GetCurrent, that returns a string.
 */
namespace MobileApp
{
    public interface ILocalize
    {
        string GetCurrent();
    }
}
