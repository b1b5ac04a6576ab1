/*
 * Plain card data with auto-properties and no checks, so every string, Cvv2 included, is null
 * until set.
 */
namespace MobileApp.Model
{
    public class Card
    {
        public string type { get; set; }
        public string cardholder_name { get; set; }
        public string card_number { get; set; }
        public string Cvv2 { get; set; }
        public string exp_date { get; set; }
    }
}
