/*
 * Sub-types of an element; None is zero, the value an unset field holds.
 */
namespace MobileApp.Common.Enums
{
    public enum ElementSubType
    {
        None = 0,
        ImageGallery = 1,
        MapMarker = 2,
        MapOverlayPoint = 3,
        Event = 4,
        ImageCarouselGallery = 5,
        ImageCarouselWithThumbnailsGallery = 6,
        ImageTilesGallery = 7,
        Favorite = 8
    }
}
