/*
 * Extension methods that resolve view models from the MVVM Light SimpleIoc container and set them
 * as a bindable object's BindingContext. A view model type is registered on first use, so callers
 * need not register it beforehand. Keyed instances stay cached in the container until
 * RemoveCachedVM unregisters that key.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using MobileApp.ViewModels.Base;
using Xamarin.Forms;

namespace MobileApp.Helpers
{
    public static class ViewModelBinder
    {
        public static TViewModel BindViewModel<TViewModel>(this BindableObject bindable, string instanceId = null)
            where TViewModel : ViewModelBase
        {
            return BindViewModelInternal<TViewModel>(bindable, instanceId);
        }

        public static void RemoveCachedVM<TViewModel>(this BindableObject bindable, string instanceId) where TViewModel : ViewModelBase
        {
            SimpleIoc.Default.Unregister<TViewModel>(instanceId);
        }

        /// <summary>
        /// Resolves the default, unkeyed instance; the bindable argument is not used.
        /// </summary>
        public static TViewModel GetViewModel<TViewModel>(this BindableObject bindable)
        {
            return ServiceLocator.Current.GetInstance<TViewModel>();
        }

        public static TViewModel BindViewModelAndLoad<TViewModel>(this ContentPage bindable) where TViewModel : AppViewModelBase
        {
            var vm = BindViewModelInternal<TViewModel>(bindable);
            // Data loads every time the page appears, not just once. The handler resolves the
            // unkeyed instance, which is the same one bound above.
            bindable.Appearing += async (_, __) => await GetViewModel<TViewModel>(bindable).LoadDataAsync();
            return vm;
        }

        private static TViewModel BindViewModelInternal<TViewModel>(BindableObject bindable, string instanceId = null)
            where TViewModel : ViewModelBase
        {
            if (!SimpleIoc.Default.IsRegistered<TViewModel>())
            {
                SimpleIoc.Default.Register<TViewModel>();
            }

            TViewModel viewModel;
            // A blank or whitespace id falls back to the default instance shared by all callers
            // that pass no id.
            if (!string.IsNullOrWhiteSpace(instanceId))
            {
                viewModel = ServiceLocator.Current.GetInstance<TViewModel>(instanceId);
            }
            else
            {
                viewModel = ServiceLocator.Current.GetInstance<TViewModel>();
            }

            bindable.BindingContext = viewModel;
            return viewModel;
        }
    }
}
