/*
 * Element kinds with explicit numbers that skip 19, 28, 29 and 31 and put WebElementIntern at 999;
 * a new kind needs a number that is not taken yet.
 */
namespace MobileApp.Common.Enums
{
    public enum ElementType
    {
        None = 0,
        News = 1,
        Text = 2,
        Image = 3,
        Form = 4,
        Url = 5,
        Link = 6,
        Carousel = 7,
        List = 8,
        Grid = 9,
        Video = 10,
        Container = 11,
        Html = 12,
        Contact = 13,
        Complex = 14,
        Simple = 15,
        GalleryOnlyForPictures = 16,
        Map = 17,
        MapMarker = 18,
        Audio = 20,
        EventsList = 21,
        InternalLink = 22,
        Login = 23,
        ShareLink = 24,
        /// <summary>
        /// The value stays defined, so data that still carries 25 continues to map to a name.
        /// </summary>
        GeolocationList = 25, // DEPRECATED - You will find it in DemoList 
        File = 26,
        Tile = 27,
        BarcodeReader = 30,
        Advertisement = 32,
        Quiz = 33,
        QuizQuestion = 34,
        QuizAnswer = 35,
        WebElementIntern = 999
    }
}
