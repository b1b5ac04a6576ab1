using MobileApp.ViewModels.Base;

namespace MobileApp.ViewModels
{
    public abstract class FeedBaseViewModel : AppViewModelBase
    {
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                Set(() => IsRefreshing, ref _isRefreshing, value);
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                Set(() => IsLoading, ref _isLoading, value);
            }
        }

        private bool _haveDataInFeed = false;
        /// <summary>
        /// Only use in VM extending this abstract - determine the type of error message to generate when calling DisplayErrorMessage
        /// </summary>
        protected bool HaveDataInFeed
        {
            get { return _haveDataInFeed; }
            // Every assignment clears the inline error, even when the value is unchanged. It
            // raises no property change of its own.
            set
            {
                _haveDataInFeed = value;
                ResetErrorMessage();
            }
        }

        private string _inlineErrorMessage;
        public string InlineErrorMessage
        {
            get { return _inlineErrorMessage; }
            set
            {
                Set(() => InlineErrorMessage, ref _inlineErrorMessage, value);
            }
        }

        /// <summary>
        /// Use in VM extending this abstract - handles if an error message to display should be an alert or inline
        /// </summary>
        protected void DisplayErrorMessage(string errorMessage)
        {
            // With rows on screen, the error appears as an alert so the list stays visible. With
            // nothing loaded, the message replaces the list inline.
            if (HaveDataInFeed)
                Acr.UserDialogs.UserDialogs.Instance.Alert(errorMessage);
            else
                InlineErrorMessage = errorMessage;
        }

        protected void ResetErrorMessage()
        {
            InlineErrorMessage = null;
        }


    }
}
