namespace MobileApp.Ui.Helper
{

	/// <summary>
	/// Lets the parent pass scroll events down to its child views.
	/// </summary>
	public interface IViewElementChild
	{
		void ScrollViewScrolled();     // For child to know the scrollview scrolled event
	}
}
