using DrameLix.Extensions;
using MobileApp.Shared.Models.Authentication;
using MobileApp.Shared.Models.Navigation;
using MobileApp.Shared.Views.Phone.Authentication;
using ZalriFen.Frontend.Shared.Modules.Authentication.Enums;

namespace MobileApp.Shared.Utils;

public static class NavigationUtils
{
    /// <summary>
    /// Removes the pages between the last page of the given type and the page on top, so going
    /// back from the top page lands on that page. Nothing is removed when no such page is on the
    /// stack.
    /// </summary>
    public static void ClearNavigationStack(Type pageType)
    {
        var navigation = Shell.Current?.Navigation;
        if (navigation == null)
        {
            return;
        }

        var stack = navigation.NavigationStack.ToList();
        var anchor = stack.FindLastIndex(page => page != null && page.GetType() == pageType);
        if (anchor < 0)
        {
            return;
        }

        for (var index = stack.Count - 2; index > anchor; index--)
        {
            navigation.RemovePage(stack[index]);
        }
    }

    /// <summary>
    /// Goes to the route on the UI thread.
    /// </summary>
    public static Task Navigate(string route)
    {
        return Application.Current.GetDispatcher().DispatchAsync(() => Shell.Current.GoToAsync(route));
    }

    /// <summary>
    /// Opens the authentication page on the UI thread: the title over the PIN pad of the given type,
    /// and whether biometrics may stand in for the PIN.
    /// </summary>
    public static Task OpenAuthenticationPage(string title, AuthenticationPageType type, AuthenticationModus authenticationMode)
    {
        var navigator = new PageNavigator<AuthenticationPage>()
            .AddParameter("title", title)
            .AddParameter("type", type)
            .AddParameter("authenticationMode", authenticationMode);

        return Application.Current.GetDispatcher().DispatchAsync(() => navigator.Navigate());
    }
}
