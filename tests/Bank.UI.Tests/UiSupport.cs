/// <summary>
/// The screen of the test device: the page on top and the wait for its appearing.
/// </summary>
public static class Ui
{
    /// <summary>
    /// The page on top: the last pushed, else the current shell item's page (created as the
    /// platform would).
    /// </summary>
    public static Page Current => Shell.Current.Navigation.NavigationStack.LastOrDefault()
        ?? ((IShellContentController)Shell.Current.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

    /// <summary>
    /// Shows the page on top, once the navigation under way is done, as the platform does: it appears, and its
    /// view model loads.
    /// </summary>
    public static async Task<Page> Appear()
    {
        await Settle();
        var page = Current;
        await Settle();
        return page;
    }

    /// <summary>
    /// Lets the pages' appearing (fire-and-forget async) finish.
    /// </summary>
    public static async Task Settle()
    {
        for (var i = 0; i < 5; i++)
        {
            await Task.Yield();
            await Task.Delay(10);
        }
    }
}
