// Stands in for Prism.Forms' navigation contracts (Prism.Navigation; package Prism.Forms, not served here).
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    /// <summary>Navigates by registered page names: "A/B" pushes from the caller's page, "/A/B" replaces the whole stack.</summary>
    public interface INavigationService
    {
        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);

        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
    }

    /// <summary>The navigation service with the platform options (modal, animation).</summary>
    public interface IPlatformNavigationService : INavigationService
    {
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters, bool? useModalNavigation, bool animated);
    }

    public static class INavigationServiceExtensions
    {
        public static Task<INavigationResult> GoBackAsync(this INavigationService navigationService, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
        {
            if (navigationService is IPlatformNavigationService platformNavigationService)
                return platformNavigationService.GoBackAsync(parameters, useModalNavigation, animated);
            return navigationService.GoBackAsync(parameters);
        }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }

        public Exception Exception { get; set; }
    }

    public enum NavigationMode
    {
        Back,
        New,
        Forward,
        Refresh
    }

    /// <summary>Called on a page or its view model after navigation reached it or left it.</summary>
    public interface INavigatedAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationAware : INavigatedAware
    {
    }
}
