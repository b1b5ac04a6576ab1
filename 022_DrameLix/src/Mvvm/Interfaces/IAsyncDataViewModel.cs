/*
 * Declares view models that load their data asynchronously.
 */
using System.Threading.Tasks;

namespace DrameLix.Mvvm.Interfaces;

public interface IAsyncDataViewModel : IAsyncViewModel
{
    Task LoadData();
}
