/*
 * Carries one card transaction to the server: amounts, card and track data, tax figures, device
 * and chip details, and the user and merchant it belongs to. The class only holds values; it
 * checks nothing, and no property depends on another.
 */
using System;

namespace MobileApp.Model
{
    public class TransactionRequest
    {
        /// <summary>
        /// FunctionCode, MessageType, Type and DeviceType are bare ints, so an unset one reads 0
        /// and cannot be told apart from a code of 0.
        /// </summary>
        public int FunctionCode { get; set; }
        public int UserID { get; set; }
        public int EmployeeId { get; set; }
        /// <summary>
        /// Amounts are doubles, so a sum such as 0.1 + 0.2 comes out as 0.30000000000000004 rather
        /// than 0.3.
        /// </summary>
        public double TransactionAmount { get; set; }
        public double CashbackAmount { get; set; }
        public string CardNumber { get; set; }
        public string CardType { get; set; }
        public string ExpiryDate { get; set; }
        /// <summary>
        /// Card number, expiry, CVV, track data and EncryptedPIN are plain strings, and nothing
        /// here checks their format.
        /// </summary>
        public string CardCVV { get; set; }
        public string Track1Data { get; set; }
        public string Track2Data { get; set; }
        public int UserSystemTrace { get; set; }
        public int MessageType { get; set; }
        public string ZipCode { get; set; }
        public string StreetAddress { get; set; }
        public string EncryptedPIN { get; set; }
        public string SMID { get; set; }
        public string AuthCode { get; set; }
        public string InvoiceNumber { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EMailId { get; set; }
        public string Description { get; set; }
        public string CompanyName { get; set; }
        public bool AllowLotoGeneration { get; set; }
        public int RestSaleCompletion { get; set; }
        public double TipAmount { get; set; }
        //tax
        public double StateTax { get; set; }
        /// <summary>
        /// The tax fields are independent; nothing here computes TransactionAmount from
        /// TransAmtWithoutTax and the taxes, so the caller keeps them consistent.
        /// </summary>
        public double MunicipalTax { get; set; }
        public double TransAmtWithoutTax { get; set; }
        public string ManualTaxType { get; set; }
        public bool AllowServiceTax { get; set; }
        public double ServiceTax { get; set; }
        public double ReduceStateTax { get; set; }
        public bool IsTaxesEnables { get; set; }
        //device infor
        public string MID { get; set; }
        public string TID { get; set; }
        public string DeviceSerialNo { get; set; }
        public string DeviceModel { get; set; }
        public string ChipInfo { get; set; }
        public string ChipType { get; set; }
        public string ActualCardType { get; set; }
        public string AID { get; set; }
        public string APPLabel { get; set; }
        public string IAD { get; set; }
        public string TVR { get; set; }
        public string TSI { get; set; }
        public int PinFlag { get; set; }
        public string TransactionCardType { get; set; }
        public string RequestType { get; set; }
        public string Category { get; set; }
        public int Type { get; set; }
        public int DeviceType { get; set; }
        public bool IsIVULotoIDGenerate { get; set; }
        public bool IsTipAdjusted { get; set; }
        public bool IsRetail { get; set; }
        public string CardEntryMode { get; set; }
        public bool IsLevel2 { get; set; }
        /// <summary>
        /// Parent_UserID is spelled differently from the ParentUserId used by the other requests,
        /// so copying between them has to name each side.
        /// </summary>
        public int Parent_UserID { get; set; }


    }
}
