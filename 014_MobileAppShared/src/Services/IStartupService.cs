/*
 * Declares a single asynchronous startup step that reports a boolean result.
 */
namespace MobileApp.Shared.Services;

public interface IStartupService
{
    Task<bool> Startup();
}
