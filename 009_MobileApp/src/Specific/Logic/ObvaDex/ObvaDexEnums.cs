namespace MobileApp.Specific.Logic.ObvaDex
{
    // Named values the ObvaDex pages use. The picture values are positions in the pictures gallery
    // of the content (the element tagged "obvadex.pictures", see ObvaDexManager.GetImageSourceFromPicturePageIndex);
    // where the pages use the same picture by its number, that number is taken (lock 3, clear/delete 17,
    // open/close arrow 35; the time clock pictures follow TimeClockObvaDex), the others are free positions.

    /// <summary>
    /// Validation state of an entry (index into the server's state colours and pictures)
    /// </summary>
    public enum ValidationState
    {
        EnAttente = 0
    }

    /// <summary>
    /// Kind of a line of the day's list (DisplayListCellContainer.ListCellKind)
    /// </summary>
    public enum DisplaListCellKind
    {
        Time = 0,
        Absence = 1,
        Journey = 2,
        Special = 3,
        Other = 4
    }

    public enum TimerPictures
    {
        Locked = 3,
        Travel = 22,
        Time = 42,
        Absence = 43,
        Journey = 44,
        Special = 45,
        BmdTimeBalance = 46
    }

    public enum ObvaDexIconsPagesIndexEnum
    {
        GotoFurniture = 4,
        IconDelete = 17,
        IconArrowDown = 35
    }

    public static class PicturePageIndex
    {
        public enum NetworkOnOff
        {
            On = 0,
            Off = 1
        }

        public enum SynchronizationOnOff
        {
            On = 2,
            Off = 3
        }

        public const int SlipmanTelrevioLogo = 5;
    }
}
