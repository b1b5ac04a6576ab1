using MobileApp.Shared.Localization;
using MobileApp.Shared.Models.Common;
using MobileApp.Shared.Utils;
using QuaroNo.Response;

namespace MobileApp.Shared.Extensions;

public static class ControllerResultExtensions
{
    /// <summary>
    /// Shows the result's message the way it asks for (pop-up or inline). A result without a
    /// message shows nothing, unless it is an error: then the general error text is shown.
    /// </summary>
    public static Task ShowControllerResultMessage(this IControllerResult result)
    {
        if (result == null || (!result.HasError && string.IsNullOrEmpty(result.Message)))
        {
            return Task.CompletedTask;
        }

        if (string.IsNullOrEmpty(result.Message))
        {
            result.Title ??= AppResources.general_oops;
            result.Message = AppResources.general_technical_difficulties;
        }

        if (result.DisplayType == MessageDisplayType.POPUP)
        {
            return DisplayUtils.ShowPopup(result.Title, result.Message);
        }

        DisplayUtils.ShowInlineMessage(result);
        return Task.CompletedTask;
    }
}
