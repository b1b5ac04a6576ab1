/*
 * Two-valued enum with IsReload as 0 and IsComeFromPopup as 1, so default(ReloadData) is IsReload.
 */
namespace Application.Platform.Enums
{
    public enum ReloadData
    {
        IsReload = 0,

        IsComeFromPopup = 1
    }
}
