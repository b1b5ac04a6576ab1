/*
 * Describes one saved card record. CustomerID and IsDefaultCard are nullable, so a record may lack
 * a customer link or a default setting, while IsDeleted and IsApplySurcharge default to false.
 */
namespace MobileApp.Model
{
    public class Cardonfileinfodetail
    {
        public int COFId { get; set; }
        public int UserId { get; set; }
        public int? CustomerID { get; set; }
        public string CardNumber { get; set; }
        public string MerchantId { get; set; }
        public string PostalCode { get; set; }
        public string PrimaryAccountNumber { get; set; }
        public string CardHolderName { get; set; }
        public string CardExpiryDate { get; set; }
        public bool? IsDefaultCard { get; set; }
        public string CompanyName { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsApplySurcharge { get; set; }
    }
}
