/*
 * Describes one stored item for list display. Text and Detail supply the two lines a list cell can
 * bind to, and the image properties turn the stored relative paths into image sources on each
 * read. A copy constructor gives a new instance with the same values.
 */
using Xamarin.Forms;

namespace MobileApp.BLL
{
    public class ViewItem
    {
        public long ID { get; set; }
        public long UserID { get; set; }
        public System.DateTime UpdateDate { get; set; }
        public string Description { get; set; }
        
        public string Catagory { get; set; }
        public string CatagoryType { get; set; }
        public string Condition { get; set; }
        public bool IsActive { get; set; }
        public long CatagoryID { get; set; }
        public long? SubCatagoryID { get; set; }
        public string BustSize { get; set; }
        public string WasteSize { get; set; }
        public bool IsPublished { get; set; }
        public bool IsTestAccount { get; set; }
        public string FrontImg { get; set; }
        public string BackImg { get; set; }
        public string SideImg { get; set; }

        public ViewItem()
        {
        }

        /// <summary>
        /// Copies all 17 properties field by field; a null other throws NullReferenceException.
        /// </summary>
        public ViewItem(ViewItem other)
        {
            ID = other.ID;
            UserID = other.UserID;
            UpdateDate = other.UpdateDate;
            Description = other.Description;
            Catagory = other.Catagory;
            CatagoryType = other.CatagoryType;
            Condition = other.Condition;
            IsActive = other.IsActive;
            CatagoryID = other.CatagoryID;
            SubCatagoryID = other.SubCatagoryID;
            BustSize = other.BustSize;
            WasteSize = other.WasteSize;
            IsPublished = other.IsPublished;
            IsTestAccount = other.IsTestAccount;
            FrontImg = other.FrontImg;
            BackImg = other.BackImg;
            SideImg = other.SideImg;
        }
        public string Text
        {
            get
            {
                // Returns Description unchanged, null included.
                return Description;
            }
        }
        public string Detail
        {
            get
            {
                // Joins category and type with " - ", e.g. "Dresses - Evening"; a null part leaves
                // that side empty, as in "Dresses - ".
                return $"{ Catagory } - { CatagoryType }";
            }
        }

        public ImageSource Front
        {
            // The image fields are relative paths joined to the photo host; a path that is not
            // valid in a URI makes the Uri constructor throw.
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{FrontImg}")); }
        }
        /// <summary>
        /// Side and Back follow the same pattern as Front, using SideImg and BackImg in turn.
        /// </summary>
        public ImageSource Side
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{SideImg}")); }
        }
        public ImageSource Back
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{BackImg}")); }
        }
        /// <summary>
        /// Built from FrontImg, so it shows the same picture as Front; a new image source is made
        /// on every read.
        /// </summary>
        public ImageSource Thumbnail
        {
            get { return ImageHelper.FromUri(new System.Uri($"{GarmentApi.PhotoHost("http://www.shop.example/")}{FrontImg}")); }
        }
    }
}
