/*
 * Single-method contract that answers an Android version check with a bool.
 */
namespace MobileApp {
    public interface ICheckAndroidVersion {
        bool CheckAndroidVersionQ();
    }
}
