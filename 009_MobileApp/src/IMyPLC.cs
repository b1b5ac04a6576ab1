/*
 * Contract with one parameterless method, CloseApp, that returns nothing.
 */
namespace MobileApp {
    public interface IMyPLC {
        void CloseApp();
    }
}
