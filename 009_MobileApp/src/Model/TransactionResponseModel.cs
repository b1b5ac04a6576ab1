/*
 * Carries a card transaction's result along with the fields needed to print a receipt: ids,
 * amounts and taxes, card and chip details, customer details and raw host data. It has no null
 * guards, so any string left unset reads null.
 */
using System.Web;

namespace MobileApp.Model
{
    public class TransactionResponseModel
    {
        //response data
        public string ResponseCode { get; set; }
        //infomration to form a receipt
        public int TransactionID { get; set; }
        /// <summary>
        /// Date and Time are separate strings, not a DateTime, so ordering results by time needs
        /// both to be parsed.
        /// </summary>
        public string Date { get; set; }
        public string Time { get; set; }
        public string Host { get; set; }
        public string MerchantID { get; set; }
        public string TerminalID { get; set; }
        public string AuthCode { get; set; }
        /// <summary>
        /// Amounts are double while the tax percents below are decimal, and C# has no implicit
        /// conversion between the two, so TransactionAmount * StateTaxPercent needs an explicit
        /// cast.
        /// </summary>
        public double TransactionAmount { get; set; }
        public double SalesTax { get; set; }
        /// <summary>
        /// MuncipalTax is spelled differently from TransactionRequest.MunicipalTax, so copying
        /// between the two has to name each side.
        /// </summary>
        public double MuncipalTax { get; set; }
        public double Total { get; set; }
        public string ApprovedOrDeclinedMessage { get; set; }
        public int UserID { get; set; }

        public string IVULottoNumber { get; set; }

        public int SystemTrace { get; set; }

        public string RetrievalRefNo { get; set; }

        public string OrderNumber { get; set; }
        public string TransactionType { get; set; }
        public string PaymentMode { get; set; }
        public string PosEntryPinCapabilityMode { get; set; }

        public double AdditionalAmount { get; set; }

        public string IVUDrawInfo { get; set; }

        public string UserAddress { get; set; }

        public string CardIssuer { get; set; }
        /// <summary>
        /// CardDigits and AccountNumber are separate strings, and nothing here derives one from the
        /// other.
        /// </summary>
        public string CardDigits { get; set; }
        public string InvoiceNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EMailId { get; set; }
        public string Description { get; set; }
        public string CompanyName { get; set; }
        public string LoggedInUserName { get; set; }
        public bool AllowLotoGeneration { get; set; }
        public decimal StateTaxPercent { get; set; }
        public decimal MuncipalTaxPercent { get; set; }
        public double NonTaxableAmount { get; set; }
        public decimal ServiceTaxPercent { get; set; }
        public double ServiceTaxAmount { get; set; }
        //device infor
        public string DeviceSerialNo { get; set; }
        public string DeviceModel { get; set; }
        //EMV  Response
        public string EMVData { get; set; }
        public string ActualCardType { get; set; }
        public string AccountNumber { get; set; }
        public string ExpiryDate { get; set; }
        public string ChipType { get; set; }
        public string AID { get; set; }
        public string APPLabel { get; set; }
        public string IAD { get; set; }
        public string TVR { get; set; }
        public string TSI { get; set; }
        /// <summary>
        /// PinFlag is an int, as in TransactionRequest, so it reads 0 when unset.
        /// </summary>
        public int PinFlag { get; set; }
        public string RequestType { get; set; }
        public bool IsIVULotoIDGenerate { get; set; }

        public string FirstDataResponse { get; set; }

        public string WhatsappNumber { get; set; }
    }
}
