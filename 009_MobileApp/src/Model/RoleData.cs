/*
 * Minimal role pair with lowercase names id and name; id defaults to 0.
 */
namespace MobileApp.Model
{
    public class RoleData
    {
        public int id { get; set; }
        public string name { get; set; }
    }
}
