/*
 * Declares three parameterless void page callbacks, named for a child pop, destruction and
 * appearance.
 */
namespace MobileApp.Ui.Helper
{
	public interface IElementParentPageEvent
	{
		void PageActivatedAfterChildPop();
		void PageDestroyed();
		void AppearedHook();
	}
}
