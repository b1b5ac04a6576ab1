/*
 * Declares three asynchronous view methods, each returning a Task with no result.
 */
using System.Threading.Tasks;
namespace MobileApp.Ui.ViewElement
{
  public interface IMenuTabView
  {
    Task DisposeView();
    Task DisposeViewAppClosed();
    Task AppearedView();
  }
}
