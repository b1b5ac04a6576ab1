namespace MobileApp.Shared.Models.Navigation;

/// <summary>
/// Navigates the shell to the page T (registered under its class name), handing it the added
/// parameters as query attributes.
/// </summary>
public class PageNavigator<T> : IPageNavigator where T : Page
{
    private readonly Dictionary<string, object> _parameters = new();

    public string Route => typeof(T).Name;

    public IReadOnlyDictionary<string, object> Parameters => _parameters;

    public PageNavigator<T> AddParameter(string key, object value)
    {
        _parameters[key] = value;
        return this;
    }

    void IPageNavigator.AddParameter(string key, object value)
    {
        AddParameter(key, value);
    }

    public Task Navigate(bool isAnimated = true)
    {
        return Shell.Current.GoToAsync(Route, isAnimated, _parameters);
    }
}
