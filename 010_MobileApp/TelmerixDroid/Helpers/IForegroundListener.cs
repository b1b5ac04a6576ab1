namespace MobileApp.Droid
{
    /// <summary>
    /// Told by CustomApplication when the app as a whole (all of its activities) comes to the foreground
    /// or goes to the background.
    /// </summary>
    public interface IForegroundListener
    {
        void OnBecameForeground();

        void OnBecameBackground();
    }
}
