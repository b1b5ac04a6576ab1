/*
 * Record with an Id and name plus a navigation property to testingforkey.
 */
namespace MobileApp.DAL
{
    public partial class fortesting
    {
        public int Id { get; set; }
        public string name { get; set; }
    
        public virtual testingforkey testingforkey { get; set; }
    }
}
