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
}
