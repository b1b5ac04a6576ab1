/*
 * Shows a message as a long or a short toast alert.
 */
namespace MobileApp
{
    public interface IToastMessage
    {
        void LongAlert(string message);

        void ShortAlert(string message);
    }
}
