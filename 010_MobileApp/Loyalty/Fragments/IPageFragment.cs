namespace MobileApp.Android.Fragments
{
    /// <summary>A page shown in the page slider: the slider's comment button scrolls it to its comments.</summary>
    public interface IPageFragment
    {
        void OpenComment();
    }
}
