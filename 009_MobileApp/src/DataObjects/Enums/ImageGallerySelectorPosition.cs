/*
 * Selector positions start at one, so an unset zero matches no named member.
 */
namespace MobileApp.DataObjects.Enums
{
	public enum ImageGallerySelectorPosition
	{
		Top = 1,
		Right = 2,
		Bottom = 3,
		Left = 4
	}
}
