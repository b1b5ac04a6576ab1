namespace MobileApp.Common.Enums
{
    /// <summary>
    /// Default is 0 and None is 1, so an unset value means Default, not None.
    /// </summary>
    public enum PageAnimationType
    {
        Default = 0,
        None = 1,
        Fade = 2,
        SlideFromRight = 3,
        SlideFromLeft = 4
    }
}
