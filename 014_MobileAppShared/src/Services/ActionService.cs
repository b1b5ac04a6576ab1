using MobileApp.Shared.Models.Main;
using DrameLix.Util;
using Action = MobileApp.Shared.Models.Main.Action;

namespace MobileApp.Shared.Services;

/// <summary>
/// The quick actions the user put on the main screen, kept on the device; all of them until the
/// user chooses.
/// </summary>
public class ActionService : IActionService
{
    private const string FavoriteActionsKey = "FavoriteActions";

    public IEnumerable<Action> GetFavoriteActions()
    {
        var saved = PreferencesUtils.GetString(FavoriteActionsKey);
        if (string.IsNullOrEmpty(saved))
        {
            return Enum.GetValues<ActionType>().Select(type => new Action { Type = type }).ToList();
        }

        return saved.Split(',', StringSplitOptions.RemoveEmptyEntries)
            .Select(name => Enum.TryParse<ActionType>(name, out var type) ? new Action { Type = type } : null)
            .Where(action => action != null)
            .ToList();
    }

    public void SetFavoriteActions(IEnumerable<Action> actions)
    {
        PreferencesUtils.Set(FavoriteActionsKey, string.Join(",", actions.Select(action => action.Type)));
    }
}
