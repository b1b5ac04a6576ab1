/*
 * Declares how a count is applied with ApplyCount and removed with RemoveCount.
 */
namespace MobileApp
{
    public interface IShortcutBadger
    {
        void ApplyCount(int count);
        void RemoveCount();
    }
}
