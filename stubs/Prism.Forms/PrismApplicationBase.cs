// Stands in for Prism.Forms' application base (namespace Prism; package Prism.Forms, not served here).
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    /// <summary>Registers what a platform adds to the container (the phone's services).</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    /// <summary>
    /// On construction: sets up view-model auto-wiring, creates the container, registers Prism's services, the
    /// platform's and the application's types, then calls OnInitialized (where the application navigates to its first page).
    /// </summary>
    public abstract class PrismApplicationBase : Application
    {
        private readonly IPlatformInitializer _platformInitializer;
        private IContainerExtension _containerExtension;

        protected PrismApplicationBase(IPlatformInitializer platformInitializer)
        {
            _platformInitializer = platformInitializer;
            ConfigureViewModelLocator();
            Initialize();
            OnInitialized();
        }

        public IContainerProvider Container => _containerExtension;

        /// <summary>The application's navigation service: it is tied to no page, so a relative path goes on from the page on screen.</summary>
        protected INavigationService NavigationService { get; set; }

        protected virtual void ConfigureViewModelLocator()
        {
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, type) =>
            {
                var navigationService = CreateNavigationService(view as Page);
                return _containerExtension.Resolve(type, (typeof(INavigationService), navigationService));
            });
        }

        protected virtual void Initialize()
        {
            _containerExtension = CreateContainerExtension();
            RegisterRequiredTypes(_containerExtension);
            _platformInitializer?.RegisterTypes(_containerExtension);
            RegisterTypes(_containerExtension);
            NavigationService = CreateNavigationService(null);
        }

        protected abstract IContainerExtension CreateContainerExtension();

        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance(typeof(IContainerProvider), _containerExtension);
            containerRegistry.RegisterSingleton(typeof(IEventAggregator), typeof(EventAggregator));
            containerRegistry.Register(typeof(INavigationService), typeof(PageNavigationService));
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        private INavigationService CreateNavigationService(Page page)
        {
            var navigationService = (INavigationService)_containerExtension.Resolve(typeof(INavigationService));
            if (navigationService is IPageAware pageAware)
                pageAware.Page = page;
            return navigationService;
        }
    }
}
