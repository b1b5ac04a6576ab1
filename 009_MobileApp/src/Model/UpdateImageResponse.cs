/*
 * Holds an image update reply: the null-to-empty status triple and a data block with the image
 * path, image name, an updated flag and the invoice number.
 */
namespace MobileApp.Model
{
    public class UpdateImageResponseData
    {
        /// <summary>
        /// ImagePath and ImageName never read null, but InvoiceNumber has no guard and can.
        /// </summary>
        public string ImagePath
        {
            get { return _ImagePath; }
            set { _ImagePath = value ?? string.Empty; }
        }

        private string _ImagePath = string.Empty;

        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value ?? string.Empty; }
        }

        private string _ImageName = string.Empty;

        /// <summary>
        /// IsUpdated reads false when it is never set.
        /// </summary>
        public bool IsUpdated { get; set; }
        public string InvoiceNumber { get; set; }
    }

    public class UpdateImageResponseModel
    {
        public string Status
        {
            get { return _Status; }
            set { _Status = value ?? string.Empty; }
        }

        private string _Status = string.Empty;

        public string StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value ?? string.Empty; }
        }

        private string _StatusCode = string.Empty;

        public string Message
        {
            get { return _Message; }
            set { _Message = value ?? string.Empty; }
        }

        private string _Message = string.Empty;
        /// <summary>
        /// This is null until assigned, so check it before reading IsUpdated.
        /// </summary>
        public UpdateImageResponseData ResponseData { get; set; }
    }
}
