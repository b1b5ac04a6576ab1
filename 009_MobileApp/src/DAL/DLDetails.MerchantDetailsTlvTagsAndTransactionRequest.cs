/*
 * Extracts EMV tags from decrypted chip TLV data, loads a merchant's profile through a stored
 * procedure, and maps payment, refund, cash and ACH requests into a TransactionRequest. The TLV
 * helpers build strings of tag hex, two-digit length and value hex. The merchant lookups run
 * usp_MobileMerchantInfoByUserId and project its first row into MerchantInfo. The request builders
 * read MerchantId, TerminalId, FirstName, EmailId and tax fields from that MerchantInfo. The TLV
 * helpers and lookups catch, log and return empty or default results, while the builders let
 * exceptions reach the caller.
 */
using BerTlv;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Text;

namespace MobileApp.DAL
{
    /// <summary>
    /// This class has methods which are used to get merchant data, read tlv tags and set transaction request data
    /// </summary>
    public partial class DLDetails
    {


        /// <summary>
        /// This function is used to get tag name, length and value of a tag from tlv data
        /// </summary>
        /// <param name="name"></param>
        /// <param name="decryptedData"></param>
        /// <returns></returns>
        public string GetTagNameLengthValueOnTagName(string name, string decryptedData)
        {
            // All three parts start empty, so an exception thrown before they are set still leaves
            // a well-formed empty result.
            string tagLength = string.Empty;
            string tagName = string.Empty;
            string tagValue = string.Empty;
            // Holds the value's length in bytes as reported by the parser, before it is formatted
            // as hex.
            int tags3Length = 0;

            // Malformed hex, empty input, a missing tag or a first TLV without children all throw
            // inside this block and end in the catch below.
            try
            {
                //Check tag 'FF'
                List<Tlv> tlvparser = BerTlv.Tlv.ParseTlv(decryptedData).ToList<Tlv>();

                //Get FF tag children
                ICollection<BerTlv.Tlv> tlvList = tlvparser.FirstOrDefault().Children;
                // Looks only at the direct children of the first top-level TLV (the template
                // case), so tags nested deeper, or placed under a later top-level TLV, are not
                // found here. When that first TLV has no children, the search falls back to the
                // top-level list.
                if (tlvList.Count > 0)
                {
                    // Each of these three lines repeats the same search and takes the first match.
                    // An absent tag makes FirstOrDefault return null, so the property access
                    // throws at once, before any of the three parts is assigned. The name must
                    // equal HexTag exactly, including letter case.
                    tagName = tlvList.Where(x => x.HexTag.Equals(name)).FirstOrDefault().HexTag;
                    tagValue = tlvList.Where(x => x.HexTag.Equals(name)).FirstOrDefault().HexValue;
                    // Length is the value's byte count, not its hex character count, so a value of
                    // "000000001000" gives 6.
                    tags3Length = tlvList.Where(x => x.HexTag.Equals(name)).FirstOrDefault().Length;

                    // The length is the hex byte count padded to two digits, so 5 becomes "05"
                    // and 12 becomes "0C". Lengths of 256 or more come out as three digits.
                    if (tags3Length < 10)
                    {
                        // Below 10 the decimal and hex digits are the same, so "0" plus the number
                        // gives the same text as the hex format. For example, 7 gives "07".
                        tagLength = "0" + tags3Length.ToString();
                    }
                    else
                    {
                        // X2 writes the count in uppercase hex, so 10 gives "0A" and 200 gives
                        // "C8".
                        tagLength = tags3Length.ToString("X2");
                    }
                }
                else
                {
                    // Fallback for a first TLV with no children: the tag is matched among the
                    // top-level TLVs only. A missing tag again throws and lands in the catch.
                    if (tlvparser.Count > 0)
                    {
                        // Same triple lookup as the child branch, with the same first-match and
                        // exact-case rules.
                        tagName = tlvparser.Where(x => x.HexTag.Equals(name)).FirstOrDefault().HexTag;
                        tagValue = tlvparser.Where(x => x.HexTag.Equals(name)).FirstOrDefault().HexValue;
                        tags3Length = tlvparser.Where(x => x.HexTag.Equals(name)).FirstOrDefault().Length;

                        // Same padding rule as the child branch: 9 gives "09" and 15 gives "0F".
                        if (tags3Length < 10)
                        {
                            tagLength = "0" + tags3Length.ToString();
                        }
                        else
                        {
                            tagLength = tags3Length.ToString("X2");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and swallowed. The caller gets "" and can't tell a
                // parse failure from an absent tag.
                ErrorLogging.LogError(ex);
            }

            // Result is tag hex + two-digit hex length + value hex, for example tag 9F02 with
            // a 6-byte value gives "9F0206" followed by the 12 hex digits of the value. If parsing
            // fails or the tag is absent, the exception is logged and an empty string is returned.
            return tagName + tagLength + tagValue;
        }


        /// <summary>
        /// This function is used to get merchant details
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isSubUser"></param>
        /// <returns></returns>
        public MerchantInfo GetMerchantDetails(int userId, bool isSubUser)
        {
            /*Variables Declaration Start*/
            MerchantInfo merchantInfo = new MerchantInfo();
            // Base location for image URLs, read from app settings. A missing key yields null, and
            // concatenating null gives just the remaining segments.
            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
            // Folder segment for logos, placed after the user id or the parent user id.
            string subDirectory = "/Logo";
            // Folder segment for the gift card background, placed after the merchant id.
            string subDirectory1 = "/GiftCard";
            /*Variables Declaration End*/
            try
            {
                // Entry and exit are logged with the same user id and flag so the two lines can be
                // paired in the log.
                ErrorLogging.LogInfo("Entered into GetMerchantDetails: UserId: " + userId + ", isSubuser:" + isSubUser.ToString());

                //Get MerchantMiviLix Info

                using (var dbData = new MobileApp_Entities())
                {
                    merchantInfo = dbData.usp_MobileMerchantInfoByUserId(userId, isSubUser).Select(x => new MerchantInfo()
                    {
                        UserId = x.UserId,

                        Mstreet = x.MStreet == null ? string.Empty : x.MStreet,
                        Address = x.BusinessAddress == null ? string.Empty : x.BusinessAddress,
                        FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                        LastName = x.LastName == null ? string.Empty : x.LastName,
                        UserFullName = x.UserFullName == null ? string.Empty : x.UserFullName,
                        MerchantName = x.MerchantName == null ? string.Empty : x.MerchantName,
                        MerchantId = x.MerchantId == null ? string.Empty : x.MerchantId,
                        Parent_MerchantId = x.Parent_MerchantId == null ? string.Empty : x.Parent_MerchantId,
                        IsSubuser = Convert.ToBoolean(x.IsSubuser),
                        IsLinesItemEnable = Convert.ToBoolean(x.ItemEnable),
                        IsQrCodeEnable = Convert.ToBoolean(x.QRCodeEnable),
                        IsCaisherNameEnable = Convert.ToBoolean(x.IsCashierNameEnable),
                        IsOnlineReceiptUrlEnable = Convert.ToBoolean(x.OnlineReceiptURLEnable),
                        CountryCode = x.UpdatedCountryCode == null ? string.Empty : x.UpdatedCountryCode,
                        TerminalId = x.TerminalId == null ? string.Empty : x.TerminalId,
                        TapMerchantId = x.TapMerchantId == null ? string.Empty : x.TapMerchantId,
                        EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                        MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                        PhoneNumber = x.BusinessPhone == null ? string.Empty : x.BusinessPhone,
                        Parent_UserId = x.Parent_UserId,
                        Is_AMEX_Processor = Convert.ToBoolean(x.Is_AMEX_Processor),
                        Is_AMEX_OptBlue = Convert.ToBoolean(x.Is_AMEX_OptBlue),
                        BackgroundImagePath = bucketPath + x.MerchantId + subDirectory1 + "/" + (!String.IsNullOrEmpty(x.BackgroundImagePath) ? x.BackgroundImagePath : String.Empty),
                        ReceiptConfigurationLogoImagePath = x.ReceiptConfigurationLogoImagePath,
                        LogoImagePath = string.IsNullOrEmpty(x.ReceiptConfigurationLogoImagePath) ? (x.IsSubuser == 0 ? (!String.IsNullOrEmpty(x.LogoImagePath) ? bucketPath + x.UserId + subDirectory + "/" + x.LogoImagePath : String.Empty) : (!String.IsNullOrEmpty(x.LogoImagePath) ? bucketPath + x.Parent_UserId + subDirectory + "/" + x.LogoImagePath : String.Empty)) : x.ReceiptConfigurationLogoImagePath,
                        MerchantZipCode = x.MerchantZipCode == null ? string.Empty : x.MerchantZipCode,
                        MerchantTimeZone = x.MerchantTimeZone != null ? x.MerchantTimeZone : "",
                        MerchantCategoryCode = x.MerchantCategoryCode,
                        RcBusinessName = x.RcBusinessName == null ? string.Empty : x.RcBusinessName,
                        RcAddress = x.RcAddress == null ? string.Empty : x.RcAddress,
                        RcCity = x.RcCity == null ? string.Empty : x.RcCity,
                        RcState = x.RcState == null ? string.Empty : x.RcState,
                        RcPostalCode = x.RcPostalCode == null ? string.Empty : x.RcPostalCode,
                        RcPhoneNumber = x.RcPhoneNumber == null ? string.Empty : x.RcPhoneNumber,
                        IsCustomerInformationEnable = Convert.ToBoolean(x.IsCustomerInformationEnable),
                        IsOrderNoteEnables = Convert.ToBoolean(x.IsOrderNoteEnable),
                        RcCustomerHeaderText = x.RcCustomHeaderText == null ? string.Empty : x.RcCustomHeaderText,
                        RcCustomerFooterText = x.RcCustomFooterText == null ? string.Empty : x.RcCustomFooterText,
                        RcModifier = x.RcModifiers == null ? string.Empty : x.RcModifiers,
                        IsModifierGroupNameEnable = Convert.ToBoolean(x.ModifierGroupNamesEnable),
                        AutoHostTime = Convert.ToString(x.AutoHostTime),
                        SaleTax = x.SaleTax,
                        MunicipalTax = x.MunicipalTaxs,
                        ServiceTax = x.ServiceTax,
                        ReduceStateTax = Convert.ToDouble(x.ReducedStateTax),
                        IsTaxesEnables = x.IsTaxesEnables
                    }).FirstOrDefault();





                }
            }
            catch (Exception ex)
            {
                // Database or mapping failures are logged and swallowed, so the result is the
                // empty MerchantInfo rather than an exception.
                ErrorLogging.LogError(ex);
            }
            // Written on both the success and the failure path, since it sits outside the try.
            ErrorLogging.LogInfo("Exit from GetMerchantDetails: UserId: " + userId + ", isSubuser:" + isSubUser.ToString());
            return merchantInfo;
        }

        /// <summary>
        /// Runs the same stored procedure as GetMerchantDetails but fills a smaller MerchantInfo:
        /// no line-item, QR, cashier, receipt-URL, AMEX, order-note or modifier flags and no Rc
        /// address fields. LogoImagePath is always built from the bucket, ignoring any
        /// receipt-configuration logo. Null, empty-row and exception handling match
        /// GetMerchantDetails.
        /// </summary>
        public MerchantInfo GetReceiptConfigurationDetails(int userId, bool isSubUser)
        {
            /*Variables Declaration Start*/
            MerchantInfo merchantInfo = new MerchantInfo();
            // Same configured base location used for the logo and background paths below.
            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/Logo";
            string subDirectory1 = "/GiftCard";
            /*Variables Declaration End*/
            try
            {
                // Log text is shared with GetMerchantDetails, so log lines alone do not show which
                // of the two ran.
                ErrorLogging.LogInfo("Entered into GetMerchantDetails: UserId: " + userId + ", isSubuser:" + isSubUser.ToString());

                //Get MerchantMiviLix Info

                using (var dbData = new MobileApp_Entities())
                {
                    // First row only, so no rows gives null. The logo path is chosen only by
                    // sub-user status: the user id for a non-sub-user, the parent user id
                    // otherwise, and "" when no file is stored.
                    merchantInfo = dbData.usp_MobileMerchantInfoByUserId(userId, isSubUser).Select(x => new MerchantInfo()
                    {
                        UserId = x.UserId,

                        Mstreet = x.MStreet == null ? string.Empty : x.MStreet,
                        Address = x.BusinessAddress == null ? string.Empty : x.BusinessAddress,
                        FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                        LastName = x.LastName == null ? string.Empty : x.LastName,
                        UserFullName = x.UserFullName == null ? string.Empty : x.UserFullName,
                        MerchantName = x.MerchantName == null ? string.Empty : x.MerchantName,
                        MerchantId = x.MerchantId == null ? string.Empty : x.MerchantId,
                        Parent_MerchantId = x.Parent_MerchantId == null ? string.Empty : x.Parent_MerchantId,
                        IsSubuser = Convert.ToBoolean(x.IsSubuser),
                        CountryCode = x.UpdatedCountryCode == null ? string.Empty : x.UpdatedCountryCode,
                        TerminalId = x.TerminalId == null ? string.Empty : x.TerminalId,
                        TapMerchantId = x.TapMerchantId == null ? string.Empty : x.TapMerchantId,
                        EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                        MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                        PhoneNumber = x.BusinessPhone == null ? string.Empty : x.BusinessPhone,
                        Parent_UserId = x.Parent_UserId,
                        BackgroundImagePath = bucketPath + x.MerchantId + subDirectory1 + "/" + (!String.IsNullOrEmpty(x.BackgroundImagePath) ? x.BackgroundImagePath : String.Empty),
                        LogoImagePath = x.IsSubuser == 0 ? (!String.IsNullOrEmpty(x.LogoImagePath) ? bucketPath + x.UserId + subDirectory + "/" + x.LogoImagePath : String.Empty) : (!String.IsNullOrEmpty(x.LogoImagePath) ? bucketPath + x.Parent_UserId + subDirectory + "/" + x.LogoImagePath : String.Empty),
                        MerchantZipCode = x.MerchantZipCode == null ? string.Empty : x.MerchantZipCode,
                        MerchantTimeZone = x.MerchantTimeZone != null ? x.MerchantTimeZone : "",
                        MerchantCategoryCode = x.MerchantCategoryCode,
                        IsCustomerInformationEnable = Convert.ToBoolean(x.IsCustomerInformationEnable),
                        RcCustomerHeaderText = x.RcCustomHeaderText == null ? string.Empty : x.RcCustomHeaderText,
                        RcCustomerFooterText = x.RcCustomFooterText == null ? string.Empty : x.RcCustomFooterText,
                        AutoHostTime = Convert.ToString(x.AutoHostTime),
                        SaleTax = x.SaleTax,
                        MunicipalTax = x.MunicipalTaxs,
                        ServiceTax = x.ServiceTax,
                        ReduceStateTax = Convert.ToDouble(x.ReducedStateTax),
                        IsTaxesEnables = x.IsTaxesEnables
                    }).FirstOrDefault();





                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, leaving the empty MerchantInfo as the result.
                ErrorLogging.LogError(ex);
            }
            // Logged even when the lookup failed.
            ErrorLogging.LogInfo("Exit from GetMerchantDetails: UserId: " + userId + ", isSubuser:" + isSubUser.ToString());
            return merchantInfo;
        }
        /// <summary>
        /// This function is used to get transaction tags value from tlv data
        /// </summary>
        /// <param name="arrayTags"></param>
        /// <param name="icDataDecrypted"></param>
        /// <returns></returns>
        public string GetTagFromTlv(string[] arrayTags, string icDataDecrypted)
        {
            // Marks entry into the tag extraction in the info log before any parsing.
            ErrorLogging.LogInfo("E\ntered into GetTagFromTlv method");
            // Collects the found tags as consecutive tag, length and value strings, in the order
            // they are requested.
            StringBuilder tlvTags = new StringBuilder();
            // Collects the requested tags that were not found, each preceded by a comma, for
            // example ",9F02,9F03". It is only used for logging.
            StringBuilder tlvMissingTags = new StringBuilder();
            // A parse failure, including a null input whose ToString throws, skips the loop and
            // returns an empty string.
            try
            {
                //Check tag 'FF'
                ICollection<BerTlv.Tlv> tlvparser = BerTlv.Tlv.ParseTlv(icDataDecrypted.ToString());

                // Output order follows arrayTags, not the order in the data. A tag listed twice is
                // emitted twice. Unlike GetTagNameLengthValueOnTagName, only top-level TLVs are
                // searched, so tags inside a template are reported missing.
                foreach (var tag in arrayTags)
                {
                    // Reset for each requested tag so nothing from the previous tag carries over.
                    string TagValue = string.Empty;
                    string TagLength = string.Empty;
                    string TagQualifier = string.Empty;

                    // When the parser result is null, every tag is skipped silently and neither
                    // found nor missing tags are recorded.
                    if (!Equals(tlvparser, null))
                    {
                        // Matching uses string equality, which is case-sensitive, and takes the
                        // first TLV with that tag.
                        Tlv z3Tag = tlvparser.Where(x => x.HexTag == tag).FirstOrDefault();
                        if (!Equals(z3Tag, null))
                        {
                            //tag value
                            TagValue = Convert.ToString(z3Tag.HexValue);

                            //Tag length
                            TagLength = Convert.ToString(z3Tag.HexLength);

                            // Tag hex tag
                            string TagName = Convert.ToString(z3Tag.HexTag);

                            // Checking if tag length is single then appending 0 before length
                            if (TagLength.Length == 1)
                            {
                                // HexLength is the hex form of the length, so a 5-byte value gives
                                // "5", which is padded to "05", while 16 bytes gives "10". This
                                // matches GetTagNameLengthValueOnTagName, which also pads the
                                // hex length.
                                TagLength = "0" + TagLength;
                            }

                            //Making a single tag string
                            TagQualifier = TagName + TagLength + TagValue;

                            // Appending string
                            tlvTags.Append(TagQualifier);
                        }
                        else
                        {
                            // Missing tags do not stop processing. They are only noted, so the
                            // result may lack tags the caller needs.
                            tlvMissingTags.Append(",");
                            tlvMissingTags.Append(tag);
                        }
                    }
                }
                // Logs only the length of the collected tag string, not its contents.
                ErrorLogging.LogInfo("Tag value length to process transaction:" + tlvTags.Length.ToString());
                // Logs the comma-led list of tags that were requested but absent.
                ErrorLogging.LogInfo("Missing Tag value to process transaction:" + tlvMissingTags.ToString());
            }
            catch (Exception exTlv)
            {
                // Logged and swallowed. Whatever was appended before the failure is still
                // returned.
                ErrorLogging.LogInfo("Exception from Tlv parser GetTagFromTlv method");
                ErrorLogging.LogError(exTlv);
            }

            // Example: requesting "9F02" with a 6-byte value "000000001000" and "82" with value
            // "1980" yields "9F0206000000001000" followed by "82021980".
            return tlvTags.ToString();
        }

        /// <summary>
        /// This function is used to Set TransactionRequest for Card Transaction Request
        /// </summary>
        /// <param name="invoiceDetailRequest"></param>
        /// <param name="merchantInfoForTransaction"></param>
        /// <returns></returns>
        public TransactionRequest SetTransactionRequestValueForCardTransaction(InvoiceDetailsRequest invoiceDetailRequest, MerchantInfo merchantInfoForTransaction, string track2Data, string AIDValue)
        {
            #region Transaction Request Object

            // Builds a sale request from the invoice and merchant data. CardDetail and
            // merchantInfoForTransaction must be non-null, because nothing here catches the
            // exception that would follow.
            TransactionRequest newTransactionRequest = new TransactionRequest();

            // The user id comes from the merchant record, not from the invoice request.
            newTransactionRequest.UserID = merchantInfoForTransaction.UserId;
            newTransactionRequest.TransactionAmount = Convert.ToDouble(invoiceDetailRequest.PaidAmount);
            // Card number, expiry and card type are copied without null substitution, unlike CVV
            // and zip code below.
            newTransactionRequest.CardNumber = invoiceDetailRequest.CardDetail.CardNumber;
            newTransactionRequest.ExpiryDate = invoiceDetailRequest.CardDetail.ExpiryDate;
            newTransactionRequest.CardType = invoiceDetailRequest.CardDetail.CardType;
            // Null CVV, MID, TID and zip code become "", so the request never carries null for
            // them.
            newTransactionRequest.CardCVV = invoiceDetailRequest.CardDetail.CVV == null ? string.Empty : invoiceDetailRequest.CardDetail.CVV;
            newTransactionRequest.MID = merchantInfoForTransaction.MerchantId == null ? string.Empty : merchantInfoForTransaction.MerchantId;
            newTransactionRequest.TID = merchantInfoForTransaction.TerminalId == null ? string.Empty : merchantInfoForTransaction.TerminalId;
            newTransactionRequest.ZipCode = invoiceDetailRequest.CardDetail.ZipCode == null ? string.Empty : invoiceDetailRequest.CardDetail.ZipCode;
            // A missing or empty trace becomes 0. Otherwise Convert.ToInt32 throws FormatException
            // on non-numeric text and OverflowException outside int range, and neither is caught.
            if (String.IsNullOrEmpty(invoiceDetailRequest.SystemTrace))
            {
                newTransactionRequest.UserSystemTrace = 0;
            }
            else
            {
                newTransactionRequest.UserSystemTrace = Convert.ToInt32(invoiceDetailRequest.SystemTrace);
            }
            // Merchant first name and email id are copied from the profile, with null becoming "".
            newTransactionRequest.FirstName = merchantInfoForTransaction.FirstName == null ? string.Empty : merchantInfoForTransaction.FirstName;
            newTransactionRequest.EMailId = merchantInfoForTransaction.EmailId == null ? string.Empty : merchantInfoForTransaction.EmailId;
            // Card payments built here are always sent as a sale.
            newTransactionRequest.MessageType = (int)Utility.MobileAppStaticValue.GatewayMessageType.Sale;
            // A missing PIN becomes "", and its absence or presence also selects the PinFlag value
            // on the next line.
            newTransactionRequest.EncryptedPIN = invoiceDetailRequest.CardDetail.Pin == null ? string.Empty : invoiceDetailRequest.CardDetail.Pin;
            newTransactionRequest.PinFlag = String.IsNullOrEmpty(invoiceDetailRequest.CardDetail.Pin) ? (long)(Utility.MobileAppStaticValue.EncryptedKeyImpliesPinAvailability.NoPinNumber) : (long)(Utility.MobileAppStaticValue.EncryptedKeyImpliesPinAvailability.IsPinNumber);
            // Chip data is passed through as received.
            newTransactionRequest.ChipInfo = invoiceDetailRequest.CardDetail.ICData;
            // The KSN is copied into SMID only when PinFlag equals 1. PinFlag holds whichever enum
            // value was chosen above.
            if (newTransactionRequest.PinFlag == 1)
            {
                newTransactionRequest.SMID = invoiceDetailRequest.CardDetail.PinKSN;
            }
            // A track 2 value passed by the caller overrides the one in the card detail, and the
            // fallback maps null to "".
            if (!string.IsNullOrEmpty(track2Data))
            {
                newTransactionRequest.Track2Data = track2Data;
            }
            else
            {
                newTransactionRequest.Track2Data = invoiceDetailRequest.CardDetail.Track2Data == null ? string.Empty : invoiceDetailRequest.CardDetail.Track2Data;
            }
            // Entry type and chip type are copied from the card detail as they are.
            newTransactionRequest.Type = invoiceDetailRequest.CardDetail.Type;
            newTransactionRequest.ChipType = invoiceDetailRequest.CardDetail.ChipType;
            // The AID comes from the caller's parameter, not from the request body.
            newTransactionRequest.AID = AIDValue;
            newTransactionRequest.InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
            // IVU Loto generation, tip-adjusted flag and retail flag are taken from the invoice
            // request as they are.
            newTransactionRequest.IsIVULotoIDGenerate = invoiceDetailRequest.IsIVULotoIDGenerate;
            newTransactionRequest.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
            // The tip is converted to double the same way as the paid amount.
            newTransactionRequest.TipAmount = Convert.ToDouble(invoiceDetailRequest.TipAmount);
            newTransactionRequest.IsRetail = invoiceDetailRequest.IsRetail;
            newTransactionRequest.IsLevel2 = invoiceDetailRequest.CardDetail.IsLevel2;
            // When DeviceType is null or empty, DeviceModel keeps whatever default
            // TransactionRequest gives it.
            if (!string.IsNullOrEmpty(invoiceDetailRequest.DeviceType))
            {
                newTransactionRequest.DeviceModel = invoiceDetailRequest.DeviceType;
            }
            // SubUserId is passed through as the employee id.
            newTransactionRequest.EmployeeId = invoiceDetailRequest.SubUserId;
            // The merchant's SaleTax becomes the request's StateTax. The other tax values and the
            // taxes-enabled flag keep their names.
            newTransactionRequest.StateTax = merchantInfoForTransaction.SaleTax;
            newTransactionRequest.MunicipalTax = merchantInfoForTransaction.MunicipalTax;
            newTransactionRequest.ServiceTax = merchantInfoForTransaction.ServiceTax;
            newTransactionRequest.ReduceStateTax = merchantInfoForTransaction.ReduceStateTax;
            newTransactionRequest.IsTaxesEnables = merchantInfoForTransaction.IsTaxesEnables;
            #endregion Transaction Request Object
            // The request is returned without sending or saving it.
            return newTransactionRequest;
        }

        /// <summary>
        /// Builds a refund request from the refund request, the original transaction and its
        /// payment record. All four objects and CardDetail must be non-null, since nothing here
        /// catches exceptions.
        /// </summary>
        public TransactionRequest SetTransactionRequestValueForRefundCardTransaction(TransactionRefundRequest invoiceDetailRequest, TransactionInfo objTransactionData, MobilePaymentDetail paymentDetail, MerchantInfo merchantInfoForTransaction, string track2Data, string AIDValue)
        {
            #region Transaction Request Object

            // This request is returned to the caller without being sent.
            TransactionRequest newTransactionRequest = new TransactionRequest();

            // The user id comes from the merchant record.
            newTransactionRequest.UserID = merchantInfoForTransaction.UserId;
            // The amount comes from the stored payment record, not from the refund request, so the
            // full paid amount is used.
            newTransactionRequest.TransactionAmount = Convert.ToDouble(paymentDetail.PaidAmount);
            // The card number in the refund request is held encrypted and is decrypted with
            // EncryptManager before use.
            newTransactionRequest.CardNumber = Utility.EncryptManager.Decrypt(invoiceDetailRequest.CardDetail.CardNumber);
            newTransactionRequest.ExpiryDate = invoiceDetailRequest.CardDetail.ExpiryDate;
            newTransactionRequest.CardType = invoiceDetailRequest.CardDetail.CardType;
            // As in the sale builder, a null CVV, MID, TID or zip code becomes "".
            newTransactionRequest.CardCVV = invoiceDetailRequest.CardDetail.CVV == null ? string.Empty : invoiceDetailRequest.CardDetail.CVV;
            newTransactionRequest.MID = merchantInfoForTransaction.MerchantId == null ? string.Empty : merchantInfoForTransaction.MerchantId;
            newTransactionRequest.TID = merchantInfoForTransaction.TerminalId == null ? string.Empty : merchantInfoForTransaction.TerminalId;
            newTransactionRequest.ZipCode = invoiceDetailRequest.CardDetail.ZipCode == null ? string.Empty : invoiceDetailRequest.CardDetail.ZipCode;

            // An IVU Loto id is generated for the refund only when the original transaction had
            // one, which means an id greater than 0.
            if (objTransactionData.IVULotoID > 0)
            {
                newTransactionRequest.IsIVULotoIDGenerate = true;
            }
            else
            {
                newTransactionRequest.IsIVULotoIDGenerate = false;
            }
            // The trace is taken from the original transaction. Convert.ToInt32 throws
            // OverflowException if the value is outside int range.
            if (objTransactionData.SystemTrace == 0)
            {
                newTransactionRequest.UserSystemTrace = 0;
            }
            else
            {
                newTransactionRequest.UserSystemTrace = Convert.ToInt32(objTransactionData.SystemTrace);
            }
            // Merchant first name and email id are copied from the profile, with null becoming "".
            newTransactionRequest.FirstName = merchantInfoForTransaction.FirstName == null ? string.Empty : merchantInfoForTransaction.FirstName;
            newTransactionRequest.EMailId = merchantInfoForTransaction.EmailId == null ? string.Empty : merchantInfoForTransaction.EmailId;
            // Marks this request as a refund rather than a sale.
            newTransactionRequest.MessageType = (int)Utility.MobileAppStaticValue.GatewayMessageType.Refund;
            // A missing PIN becomes "", and its presence sets PinFlag on the next line.
            newTransactionRequest.EncryptedPIN = invoiceDetailRequest.CardDetail.Pin == null ? string.Empty : invoiceDetailRequest.CardDetail.Pin;
            newTransactionRequest.PinFlag = String.IsNullOrEmpty(invoiceDetailRequest.CardDetail.Pin) ? (long)(Utility.MobileAppStaticValue.EncryptedKeyImpliesPinAvailability.NoPinNumber) : (long)(Utility.MobileAppStaticValue.EncryptedKeyImpliesPinAvailability.IsPinNumber);
            // Chip data is passed through from the refund request's card detail.
            newTransactionRequest.ChipInfo = invoiceDetailRequest.CardDetail.ICData;
            // The KSN is copied into SMID only when PinFlag equals 1.
            if (newTransactionRequest.PinFlag == 1)
            {

                newTransactionRequest.SMID = invoiceDetailRequest.CardDetail.PinKSN;
            }
            // A caller-supplied track 2 value overrides the card detail's own value, and the
            // fallback maps null to "".
            if (!string.IsNullOrEmpty(track2Data))
            {
                newTransactionRequest.Track2Data = track2Data;
            }
            else
            {
                newTransactionRequest.Track2Data = invoiceDetailRequest.CardDetail.Track2Data == null ? string.Empty : invoiceDetailRequest.CardDetail.Track2Data;
            }
            // Entry type and chip type are copied from the refund request's card detail.
            newTransactionRequest.Type = invoiceDetailRequest.CardDetail.Type;
            newTransactionRequest.ChipType = invoiceDetailRequest.CardDetail.ChipType;
            // The AID comes from the caller's parameter.
            newTransactionRequest.AID = AIDValue;
            // The invoice number comes from the refund request.
            newTransactionRequest.InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
            // Tip-adjusted status and tip amount come from the original payment, so a refund
            // repeats the stored tip.
            newTransactionRequest.IsTipAdjusted = Convert.ToBoolean(paymentDetail.IsTipAdjusted);
            newTransactionRequest.TipAmount = Convert.ToDouble(paymentDetail.TipAmount);
            // The retail flag comes from the refund request.
            newTransactionRequest.IsRetail = invoiceDetailRequest.IsRetail;
            // The level 2 flag comes from the refund request's card detail.
            newTransactionRequest.IsLevel2 = invoiceDetailRequest.CardDetail.IsLevel2;
            // An empty DeviceType leaves DeviceModel at its default.
            if (!string.IsNullOrEmpty(invoiceDetailRequest.DeviceType))
            {
                newTransactionRequest.DeviceModel = invoiceDetailRequest.DeviceType;
            }
            // Taxes are copied from the merchant profile, with SaleTax again placed in StateTax.
            newTransactionRequest.EmployeeId = invoiceDetailRequest.SubUserId;
            newTransactionRequest.StateTax = merchantInfoForTransaction.SaleTax;
            newTransactionRequest.MunicipalTax = merchantInfoForTransaction.MunicipalTax;
            newTransactionRequest.ServiceTax = merchantInfoForTransaction.ServiceTax;
            newTransactionRequest.ReduceStateTax = merchantInfoForTransaction.ReduceStateTax;
            newTransactionRequest.IsTaxesEnables = merchantInfoForTransaction.IsTaxesEnables;
            #endregion Transaction Request Object
            // The built refund request is returned without being sent.
            return newTransactionRequest;
        }

        /// <summary>
        /// This function is used to Set TransactionRequest for Cash Transaction
        /// </summary>
        /// <param name="invoiceDetailRequest"></param>
        /// <param name="merchantInfoForTransaction"></param>
        /// <returns></returns>
        public TransactionRequest SetTransactionRequestValueForCash(InvoiceDetailsRequest invoiceDetailRequest, MerchantInfo merchantInfoForTransaction, string track2Data, string AIDValue)
        {
            #region Transaction Request Object

            // Cash requests carry no card, PIN, track or tax fields. Only merchant, amount and
            // invoice data are set.
            TransactionRequest newTransactionRequest = new TransactionRequest();

            // The user id comes from the merchant record.
            newTransactionRequest.UserID = merchantInfoForTransaction.UserId;
            // A zero paid amount falls back to the invoice total. For example, a paid amount of 0
            // with a total of 25.5 gives 25.5, while a paid amount of 10 gives 10.
            if (invoiceDetailRequest.PaidAmount == 0.0 || invoiceDetailRequest.PaidAmount == 0)
                newTransactionRequest.TransactionAmount = Convert.ToDouble(invoiceDetailRequest.TotalAmount);
            else
                newTransactionRequest.TransactionAmount = Convert.ToDouble(invoiceDetailRequest.PaidAmount);
            // A null merchant id or terminal id becomes "".
            newTransactionRequest.MID = merchantInfoForTransaction.MerchantId == null ? string.Empty : merchantInfoForTransaction.MerchantId;
            newTransactionRequest.TID = merchantInfoForTransaction.TerminalId == null ? string.Empty : merchantInfoForTransaction.TerminalId;
            // Cash requests always use trace 0.
            newTransactionRequest.UserSystemTrace = 0;
            // Merchant first name and email id are copied from the profile, with null becoming "".
            newTransactionRequest.FirstName = merchantInfoForTransaction.FirstName == null ? string.Empty : merchantInfoForTransaction.FirstName;
            newTransactionRequest.EMailId = merchantInfoForTransaction.EmailId == null ? string.Empty : merchantInfoForTransaction.EmailId;
            // A null or empty TenderType leaves MessageType at the TransactionRequest default. The
            // tender type is lowercased before it is compared with MobileAppStaticValue.refund,
            // and any other non-empty value becomes CashFundCredit.
            if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
            {
                if (invoiceDetailRequest.TenderType.ToLower().Equals(MobileAppStaticValue.refund))
                {
                    // Tender type matched the refund value, so the cash request is sent as a
                    // refund.
                    newTransactionRequest.MessageType = (int)Utility.MobileAppStaticValue.GatewayMessageType.Refund;
                }
                else
                {
                    // Any non-empty tender type other than refund is sent as a cash fund credit.
                    newTransactionRequest.MessageType = (int)Utility.MobileAppStaticValue.GatewayMessageType.CashFundCredit;
                }
            }
            // The AID comes from the caller. The track2Data parameter is not read in this method.
            newTransactionRequest.AID = AIDValue;
            // Invoice number and IVU Loto flag come straight from the invoice request.
            newTransactionRequest.InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
            newTransactionRequest.IsIVULotoIDGenerate = invoiceDetailRequest.IsIVULotoIDGenerate;
            // Cash has no authorization, so the auth code is always empty.
            newTransactionRequest.AuthCode = string.Empty;
            newTransactionRequest.IsRetail = invoiceDetailRequest.IsRetail;
            // Copied without a null or empty check, unlike the card builders.
            newTransactionRequest.DeviceModel = invoiceDetailRequest.DeviceType;
            // SubUserId is passed through as the employee id.
            newTransactionRequest.EmployeeId = invoiceDetailRequest.SubUserId;
            #endregion Transaction Request Object
            // The cash request is returned without being sent.
            return newTransactionRequest;
        }

        /// <summary>
        /// This function is used to Set TransactionRequest for ACH Transaction
        /// </summary>
        /// <param name="objGenrateInvoiceByACHRequest"></param>
        /// <param name="merchantInfoForTransaction"></param>
        /// <returns></returns>
        public TransactionRequest SetTransactionRequestValueForACH(GenerateInvoiceByACHRequest objGenrateInvoiceByACHRequest, MerchantInfo merchantInfoForTransaction, string AIDValue)
        {
            #region Transaction Request Object

            // The object initializer reads InvoiceDetails.PaidAmount, so a null InvoiceDetails
            // throws before anything else is set. There is no fallback to the invoice total as in
            // the cash builder.
            TransactionRequest newTransactionRequest = new TransactionRequest
            {
                UserID = merchantInfoForTransaction.UserId,
                TransactionAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount)
            };
            // A null merchant id or terminal id becomes "".
            newTransactionRequest.MID = merchantInfoForTransaction.MerchantId == null ? string.Empty : merchantInfoForTransaction.MerchantId;
            newTransactionRequest.TID = merchantInfoForTransaction.TerminalId == null ? string.Empty : merchantInfoForTransaction.TerminalId;
            // ACH requests use trace 0, as cash does.
            newTransactionRequest.UserSystemTrace = 0;
            // Merchant first name and email id are copied from the profile, with null becoming "".
            newTransactionRequest.FirstName = merchantInfoForTransaction.FirstName == null ? string.Empty : merchantInfoForTransaction.FirstName;
            newTransactionRequest.EMailId = merchantInfoForTransaction.EmailId == null ? string.Empty : merchantInfoForTransaction.EmailId;
            // ACH uses the same cash fund credit message type as a non-refund cash payment, and
            // there is no refund branch.
            newTransactionRequest.MessageType = (int)Utility.MobileAppStaticValue.GatewayMessageType.CashFundCredit;
            // The AID comes from the caller's parameter.
            newTransactionRequest.AID = AIDValue;
            // Invoice number and IVU Loto flag come from the nested InvoiceDetails.
            newTransactionRequest.InvoiceNumber = objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber;
            newTransactionRequest.IsIVULotoIDGenerate = objGenrateInvoiceByACHRequest.InvoiceDetails.IsIVULotoIDGenerate;
            #endregion Transaction Request Object
            // The ACH request is returned without being sent.
            return newTransactionRequest;
        }

    }
}
