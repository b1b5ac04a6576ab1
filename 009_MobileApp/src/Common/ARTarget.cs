/*
 * Plain data holder for a point with latitude, longitude and altitude, a distance and two angles,
 * plus two ids and three strings. It has no behaviour, and every property stays at its default
 * until a caller sets it.
 */
namespace MobileApp.Common
{
    public class ARTarget
    {
        public int Id { get; set; }
        public int LinkedId { get; set; }
        public string NameTarget { get; set; }
        public string SubNameTarget { get; set; }
        public string Image { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Distance { get; set; }
        public double HorizontalAngle { get; set; }
        public double VerticalAngle { get; set; }

        public ARTarget()
        {
        }
    }
}
