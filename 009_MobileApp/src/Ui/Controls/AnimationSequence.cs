/*
 * Plain data holder for a file name, an index range, a loop flag and a loop delay, with no
 * validation.
 */
namespace MobileApp.Ui.Controls
{
    public class AnimationSequence
    {
        public string FileName { get; set; }
        public int FromIndex { get; set; }
        public int ToIndex { get; set; }
        public bool Loop { get; set; }
        public int DelayBetweenLoops { get; set; }
    }
}
