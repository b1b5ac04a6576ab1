/*
 * Declares a single dial operation that takes a number string and returns a bool.
 */
namespace MobileApp
{
    public interface IDialer
    {
        bool Dial(string number);
    }
}
