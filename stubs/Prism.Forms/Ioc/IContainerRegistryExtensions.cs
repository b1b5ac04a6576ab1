// Stands in for Prism.Forms' registration helpers (Prism.Ioc; package Prism.Forms, not served here).
using Prism.Mvvm;

namespace Prism.Ioc
{
    public static class IContainerRegistryExtensions
    {
        /// <summary>Registers the page under its type name (or the given name) as a navigation segment.</summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
        {
            containerRegistry.Register(typeof(object), typeof(TView), name ?? typeof(TView).Name);
        }

        /// <summary>Also ties the page to its view model, which auto-wiring then creates through the container.</summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
        {
            ViewModelLocationProvider.Register(typeof(TView), typeof(TViewModel));
            containerRegistry.RegisterForNavigation<TView>(name);
        }
    }
}
