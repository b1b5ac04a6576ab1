/*
 * Declares view models that run asynchronous work when their page appears or disappears.
 */
using System.Threading.Tasks;
using DrameLix.Mvvm.Interfaces;

namespace DrameLix.Mvvm.Interfaces;

public interface IAsyncContentPageViewModel : IAsyncViewModel
{
    Task OnAppearing(IAsyncContentPage page);
    Task OnDisappearing(IAsyncContentPage page);
}
