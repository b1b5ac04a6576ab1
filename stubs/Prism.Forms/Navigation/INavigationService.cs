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
        New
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
