// Stands in for the missing QuaroNo core library: an observable base for objects that call the server.
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using QuaroNo.Interfaces;

namespace QuaroNo.Components
{
    public abstract class ObservableCommunicationWrapper : ObservableObject, ICommunicationWrapper
    {
        private int _runningCalls;

        protected ObservableCommunicationWrapper(ILocalizationService localizationService)
        {
        }

        public bool IsCommunicating => _runningCalls > 0;

        /// <summary>
        /// Runs the call, keeping IsCommunicating true until every call made this way has ended.
        /// </summary>
        protected async Task<T> CommunicateAsync<T>(Func<Task<T>> call)
        {
            _runningCalls++;
            OnPropertyChanged(nameof(IsCommunicating));
            try
            {
                return await call();
            }
            finally
            {
                _runningCalls--;
                OnPropertyChanged(nameof(IsCommunicating));
            }
        }
    }
}
