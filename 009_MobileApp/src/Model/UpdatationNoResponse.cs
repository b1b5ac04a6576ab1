/*
 * Holds an attachment update reply: the null-to-empty status triple and one record with the file's
 * path, name, numeric Id and string ReferenceId.
 */
namespace MobileApp.Model
{
    public class UpdateAttachementResponseData
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Id is an int that reads 0 when unset, and it is separate from the string ReferenceId.
        /// </summary>
        public int Id { get; set; }
        public string ReferenceId { get; set; }
    }
    public class UpdateAttachementResponseModel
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
        /// This is null until assigned, so check it before reading the file fields.
        /// </summary>
        public UpdateAttachementResponseData ResponseData { get; set; }
    }
}
