namespace DrameLix.Mvvm.Interfaces;

/// <summary>
/// Common base of the view models whose work runs asynchronously.
/// </summary>
public interface IAsyncViewModel
{
}

/// <summary>
/// A page that hands its appearing and disappearing to an IAsyncContentPageViewModel.
/// </summary>
public interface IAsyncContentPage
{
}
