using Microsoft.Extensions.DependencyInjection;

namespace DrameLix.Util;

/// <summary>
/// Static locator over one registered IServiceProvider; every lookup fails until
/// RegisterServiceProvider or UseResolver has run.
/// </summary>
public static class DependencyUtils
{
    private static IServiceProvider _serviceProvider;

    /// <summary>
    /// Gets the dependency.
    /// </summary>
    /// <returns>The dependency.</returns>
    /// <typeparam name="T">The type of the dependency to be resolved.</typeparam>
    public static T GetDependency<T>()
    {
        // Throws NullReferenceException if no provider is registered yet; returns default for
        // unregistered types.
        return _serviceProvider.GetService<T>();
    }

    public static object GetDependency(Type type)
    {
        return _serviceProvider.GetService(type);
    }

    /// <summary>
    /// Registers the Sevice Provider.
    /// This is used by platform code so that we can indirectly get platform service/manager.
    /// </summary>
    /// <param name="sp">The platform dependent ServiceProvider.</param>
    public static void RegisterServiceProvider(IServiceProvider sp)
    {
        // A later call replaces the provider for all callers; there is no guard against
        // re-registration.
        _serviceProvider = sp;
    }

    public static void UseResolver(this Microsoft.Maui.Hosting.MauiApp app)
    {
        UseResolver(app.Services);
    }

    public static void UseResolver(this IServiceProvider sp)
    {
        RegisterServiceProvider(sp);
    }
}
