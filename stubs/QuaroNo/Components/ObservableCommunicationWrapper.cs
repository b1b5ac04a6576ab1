// Stands in for the missing QuaroNo core library: an observable base for objects that call the server.
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using QuaroNo.Interfaces;

namespace QuaroNo.Components
{
    public abstract class ObservableCommunicationWrapper : ObservableObject, ICommunicationWrapper
    {
        protected ObservableCommunicationWrapper(ILocalizationService localizationService)
        {
        }

        /// <summary>
        /// Runs one call to the server and hands back its result.
        /// </summary>
        protected Task<T> CommunicateAsync<T>(Func<Task<T>> call) => call();
    }
}
