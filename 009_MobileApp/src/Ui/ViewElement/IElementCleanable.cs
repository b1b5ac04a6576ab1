/*
 * Declares one parameterless void method, ParentDisposed, for elements to implement.
 */
namespace MobileApp.Ui.ViewElement
{
	public interface IElementCleanable
	{
		void ParentDisposed();
	}
}
