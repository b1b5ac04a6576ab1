/*
 * Pairs a country's name with its code.
 */
namespace MobileApp.BLL
{
    public class Country
    {
        public string Name { get; set; }
        public string Code { get; set; }
    }
}
