/*
 * Declares tab content hooks: a title getter, visibility and toolbar callbacks, and a back-press
 * handler returning a boolean.
 */
namespace MobileApp.Ui.Helper
{
	public interface ITabContentView
	{
		string TabElementPageTitle();
		void TabElementHidden();
		void TabElementVisible();
		void TabElementVisibleAfterChildPop();
		void TabElementAddNecessaryToolBarItem();
		bool BackButtonPressed();
	}
}
