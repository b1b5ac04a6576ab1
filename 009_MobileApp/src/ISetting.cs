/*
 * Single parameterless method that opens the auto-start settings.
 */
namespace MobileApp {
    public interface ISetting {
        void OpenSettingAutoStart();
    }
}
