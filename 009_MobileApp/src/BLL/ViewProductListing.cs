/*
 * Carries one listing returned for a user's transaction history, with its fee parts, state and
 * image paths. From these it derives a thumbnail and a state colour for display. The copy
 * constructor duplicates another listing field by field, and both derived properties are
 * recomputed on each read.
 */
using Xamarin.Forms;

namespace MobileApp.BLL
{
    public class ViewProductListing
    {
        public bool IsEnabled { get; set; }
        public long ID { get; set; }
        public long? UserID { get; set; }
        public long OwnerID { get; set; }
        public long ProductID { get; set; }
        public decimal Deposit { get; set; }
        public decimal Price { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal AdminFee { get; set; }
        /// <summary>
        /// Total is nullable while the fee parts are not, so it may be absent even when Price and
        /// the fees hold values.
        /// </summary>
        public decimal? Total { get; set; }
        public decimal CourierPrice { get; set; }
        public string ServiceKey { get; set; }
        public string ServiceJson { get; set; }
        public string Description { get; set; }
        public long StateID { get; set; }
        public string State { get; set; }
        public bool Gender { get; set; }
        public System.DateTime? DeliveryDate { get; set; }
        public int IsRentOrSale { get; set; }
        public string FrontImg { get; set; }
        public string BackImg { get; set; }
        public string SideImg { get; set; }

        public ViewProductListing() { }

        /// <summary>
        /// Field-by-field copy of the values assigned below; a null other throws
        /// NullReferenceException.
        /// </summary>
        public ViewProductListing(ViewProductListing other)
        {
            ID = other.ID;
            UserID = other.UserID;
            OwnerID = other.OwnerID;
            ProductID = other.ProductID;
            Deposit = other.Deposit;
            Price = other.Price;
            ServiceFee = other.ServiceFee;
            AdminFee = other.AdminFee;
            Total = other.Total;
            CourierPrice = other.CourierPrice;
            ServiceKey = other.ServiceKey;
            ServiceJson = other.ServiceJson;
            Description = other.Description;
            StateID = other.StateID;
            State = other.State;
            Gender = other.Gender;
            DeliveryDate = other.DeliveryDate;
            IsRentOrSale = other.IsRentOrSale;
            FrontImg = other.FrontImg;
            BackImg = other.BackImg;
            SideImg = other.SideImg;
        }
        public ImageSource Thumbnail
        {
            // Builds the address the same way as the other view types but goes through
            // ImageHelper.FromUriNoCache instead of FromUri.
            get { return ImageHelper.FromUriNoCache(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{FrontImg}")); }
        }

        public Color StateColor
        {
            // StateID 2 alone turns the text red; any other value, such as 1 or 3, stays black.
            get { return StateID == 2 ? Color.Red : Color.Black; }
        }
    }
}
