using System;

namespace MobileApp.Shared.Mvvm
{
    /// <summary>
    /// Defines an platform-agnostic interaction that supports invocation and pure event-based notification of invocation.
    /// </summary>
    public interface IInteraction
    {
        /// <summary>
        /// Raised on Invoke so that platform views can react without a direct reference.
        /// </summary>
        event EventHandler Requested;

        void Invoke(object parameter = null);

        /// <summary>
        /// Clear is meant to drop handlers, so an interaction that is disposed no longer calls into
        /// old views.
        /// </summary>
        void Clear();
    }
}
