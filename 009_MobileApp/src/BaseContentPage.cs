/*
 * Generic page that lazily creates a T view model on first access and sets it as the binding
 * context.
 */
using Xamarin.Forms;

namespace MobileApp
{
    public class BaseContentPage<T> : MainBaseContentPage where T : BaseViewModel, new()
    {
        protected T _viewModel;
        public T ViewModel => _viewModel ?? (_viewModel = new T());

        ~BaseContentPage()
        {
            _viewModel = null;
        }


        public BaseContentPage()
        {
            BindingContext = ViewModel;
        }
    }
}
