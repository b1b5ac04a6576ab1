/*
 * Holds one courier area entry as a code and an area name.
 */
namespace MobileApp.BLL
{
    public class ClosesCouriers
    {
        public string Code { get; set; }
        public string AreaName { get; set; }
    }
}
