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
        SlideFromLeft = 4,

        // The Android head's names: Normal and FadeInOut are Default and Fade; Document and Rotate180 are the
        // two transitions of its navigation renderer that no other value names.
        Normal = Default,
        FadeInOut = Fade,
        Document = 5,
        Rotate180 = 6
    }
}
