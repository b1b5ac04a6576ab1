/*
 * Declares three settable boolean page flags for modality, landscape support and forced landscape.
 */
namespace MobileApp.Ui.ViewElement
{
	public interface IPageCommon
	{
		bool IsModal { get; set; }
		bool SupportLandscape { get; set; }
		bool ForceLandscape { get; set; }
	}
}
