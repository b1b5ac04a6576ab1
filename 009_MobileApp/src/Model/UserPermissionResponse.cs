/*
 * Carries the reply to a permission request: an envelope whose status strings never read null, and
 * data with card type and amount limits for a merchant terminal.
 */
namespace MobileApp.Model
{
    public class UserPermissionResponse
    {
        private string _Status = string.Empty;
        private string _StatusCode = string.Empty;
        private string _Message = string.Empty;
        public string Status
        {
            get
            {
                return _Status;
            }
            set
            {
                // Example: Status = null stores "", and the same holds for StatusCode and Message,
                // so Message.Length reads 0 rather than throwing.
                if (value == null)
                {
                    _Status = string.Empty;
                    return;
                }
                _Status = value;
            }
        }
        public string StatusCode
        {
            get
            {
                return _StatusCode;
            }
            set
            {
                if (value == null)
                {
                    _StatusCode = string.Empty;
                    return;
                }
                _StatusCode = value;
            }
        }
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (value == null)
                {
                    _Message = string.Empty;
                    return;
                }
                _Message = value;
            }
        }
        /// <summary>
        /// ResponseData has no guard, so it is null until set and must be checked before the limits
        /// are read.
        /// </summary>
        public UserPermissionResponseData ResponseData { get; set; }
    }

    public class UserPermissionResponseData
    {
        public string Merchantid { get; set; }
        /// <summary>
        /// CardType is nullable, so an unset card type reads null.
        /// </summary>
        public int? CardType { get; set; }
        public string TerminalId { get; set; }
        public bool IsBelviriaGo { get; set; }
        /// <summary>
        /// The limits mix types: MaxAmount, ACHMaxAmount and Discount are double while the four
        /// limits below are decimal, so comparing or adding across them needs an explicit cast.
        /// </summary>
        public double MaxAmount { get; set; }
        public double ACHMaxAmount { get; set; }
        public double Discount { get; set; }
        public decimal AMEXOptblueMaxAmount { get; set; }
        public decimal PinDebitMaxAmount { get; set; }
        public decimal VMDMaxAmount { get; set; }
        public decimal ACHCreditMaxAmount { get; set; }
        public decimal PushToCardMaxAmount { get; set; }
    }
}
