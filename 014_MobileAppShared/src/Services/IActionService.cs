using Action = MobileApp.Shared.Models.Main.Action;
using System.Collections.Generic;

namespace MobileApp.Shared.Services
{
    /// <summary>
    /// Service to get MyActions.
    /// </summary>
    public interface IActionService
    {
        /// <summary>
        /// Get user favorite actions.
        /// </summary>
        IEnumerable<Action> GetFavoriteActions();

        /// <summary>
        /// Update user favorite actions.
        /// </summary>
        void SetFavoriteActions(IEnumerable<Action> actions);
    }
}
