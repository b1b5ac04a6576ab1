/*
 * Minimal customer row: an integer CustomerId with name and country strings.
 */
namespace MobileApp.DAL
{
    public partial class Getcustomerdetails_Result
    {
        public int CustomerId { get; set; }
        public string Name { get; set; }
        public string Country { get; set; }
    }
}
