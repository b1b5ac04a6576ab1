/*
 * Enumerates two camera choices, with Rear as zero and Front as one.
 */
namespace MobileApp.Ui.Controls
{
	public enum CameraOptions
	{
		Rear,
		Front
	}
}
