/*
 * Carries the start and end coordinates of a vector as four floats, all set by the constructor and
 * writable afterwards.
 */
namespace MobileApp.Ui.Controls
{
    public class VectorEventArgs 
    {
        public VectorEventArgs(float startX, float startY, float endX, float endY)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
        }

        public float StartX { get; set; }
        public float StartY { get; set; }
        public float EndX { get; set; }
        public float EndY { get; set; }
    }
}
