/*
 * Single-method contract for closing the application, taking no arguments.
 */
namespace MobileApp {
    public interface ICloseApplication {
        void closeApplication();
    }
}
