/*
 * Holds one sale or rental record as settable values and derives display data from them on every
 * read. The derived data covers image sources built from a photo host plus the stored image paths,
 * labelled size and gender text, and a multi-line price breakdown. The copy constructor produces a
 * second instance with the same values. Nothing derived is cached, so changing a field changes the
 * next read.
 */
using Xamarin.Forms;

namespace MobileApp.BLL
{
    public class ViewChart
    {
        public long ID { get; set; }
        public long SaleId { get; set; }
        public string Description { get; set; }
        public long ProductCatagoryID { get; set; }
        public long? ProductTypeID { get; set; }
        public long ConditionID { get; set; }
        public string Condition { get; set; }
        public long? UserID { get; set; }
        public System.DateTime SaleDate { get; set; }
        public decimal? RentOrSalePrice { get; set; }
        public int IsRentOrSale { get; set; }
        public string BustSize { get; set; }
        public string WasteSize { get; set; }
        public bool Gender { get; set; }
        public bool HasBack { get; set; }
        public bool HasSide { get; set; }
        public string FrontImg { get; set; }
        public string BackImg { get; set; }
        public string SideImg { get; set; }
        public decimal ServiceFee { get; set; }
        public decimal Deposit { get; set; }
        public decimal Price { get; set; }
        public long OwnerID { get; set; }
        public bool IsTestAccount { get; set; }

        public ViewChart()
        {
        }

        /// <summary>
        /// Copies each of the 24 properties one by one; a null other throws NullReferenceException
        /// on the first read.
        /// </summary>
        public ViewChart(ViewChart other)
        {
            ID = other.ID;
            SaleId = other.SaleId;
            Description = other.Description;
            ProductCatagoryID = other.ProductCatagoryID;
            ProductTypeID = other.ProductTypeID;
            ConditionID = other.ConditionID;
            Condition = other.Condition;
            UserID = other.UserID;
            SaleDate = other.SaleDate;
            RentOrSalePrice = other.RentOrSalePrice;
            IsRentOrSale = other.IsRentOrSale;
            BustSize = other.BustSize;
            WasteSize = other.WasteSize;
            Gender = other.Gender;
            HasBack = other.HasBack;
            HasSide = other.HasSide;
            FrontImg = other.FrontImg;
            BackImg = other.BackImg;
            SideImg = other.SideImg;
            ServiceFee = other.ServiceFee;
            Deposit = other.Deposit;
            Price = other.Price;
            OwnerID = other.OwnerID;
            IsTestAccount = other.IsTestAccount;
        }

        /// <summary>
        /// Each read builds a new Uri and image source and keeps neither, so a later change to
        /// FrontImg shows up on the next read.
        /// </summary>
        public ImageSource Front
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{FrontImg}")); }
        }
        public ImageSource Side
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{SideImg}")); }
        }
        public ImageSource Back
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{BackImg}")); }
        }
        /// <summary>
        /// Built from FrontImg, so it loads the same picture as Front.
        /// </summary>
        public ImageSource Thumbnail
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{FrontImg}")); }
        }

        public string WasteSizeDisplay
        {
            get
            {
                return $"Waist Size: { WasteSize }";
            }
        }
        public string BustSizeDisplay
        {
            get
            {
                return $"Bust Size: { BustSize }";
            }
        }
        /// <summary>
        /// Joins the two labels with one space, e.g. WasteSize "32" and BustSize "34" give "Waist
        /// Size: 32 Bust Size: 34"; a null size leaves nothing after its colon.
        /// </summary>
        public string WasteAndBustSizeDisplay
        {
            get
            {
                return $"{ WasteSizeDisplay } { BustSizeDisplay }";
            }
        }
        public string GenderDisplay
        {
            get
            {
                // Gender true maps to Male and false to Female, with no third outcome.
                return $"Gender: { (Gender ? "Male" : "Female") }";
            }
        }

        public string BreakDown
        {
            get
            {
                // Only IsRentOrSale equal to 1 gets the rental layout with a deposit line; every
                // other value falls through to the sale layout. Total prints RentOrSalePrice as
                // stored and does not add up the lines above it. For example, Deposit 200, Price
                // 150, ServiceFee 15 and RentOrSalePrice 365 give four lines ending "Total:
                // R365.00". A null RentOrSalePrice prints "Total: R" with nothing after it.
                if (IsRentOrSale == 1)
                    return $"Deposit: R{Deposit:0.00}\nRental Fee: R{Price:0.00}\nService Fee: R{ServiceFee:0.00}\nTotal: R{RentOrSalePrice:0.00}";
                return $"Price: R{Price:0.00}\nService Fee: R{ServiceFee:0.00}\nTotal: R{RentOrSalePrice:0.00}";
            }
        }
    }
}
