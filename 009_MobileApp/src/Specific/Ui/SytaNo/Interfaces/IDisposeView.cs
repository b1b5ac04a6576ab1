/*
 * Requires a view to report two tab-change flags and to provide a dispose method.
 */
namespace MobileApp.Specific.Ui.SytaNo.Interfaces
{
	public interface IDisposeView
	{
		bool DisposeViewOnTabChanged { get; }
		bool ReinitViewOnTabChanged { get; }
		void DisposeView();
	}
}
