/*
 * Exposes one bindable loading flag, raising change notification through the base Set helper when
 * its value changes.
 */
using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels
{
    public class PdfViewModel : AppViewModelBase
    {
        /// <summary>
        /// Starts true, so the view reads as loading until something sets it false.
        /// </summary>
        private bool _isLoading = true;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                Set(() => IsLoading, ref _isLoading, value);
            }
        }
    }
}
