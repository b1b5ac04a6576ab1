/*
 * Records one payment against an existing invoice that still has a balance. It finds the invoice
 * and the logged-in user, then sends a cash, card (swiped, chip or contactless) or gift-card
 * redeem request through GenericHandler.SendToServer and parses the '&'-separated reply. Only an
 * approved reply leads to database writes: item, modifier, discount and tax rows are updated,
 * split-payment rows are added, a MobilePaymentDetail record with a short receipt URL is stored,
 * and the invoice's paid amount and status are recomputed. All database work shares one
 * MobileApp_Entities context and calls SaveChanges after each change. The reply comes from
 * GenerateResponseForMail and is then given split totals; failures are reported through StatusCode
 * and a localized message rather than thrown.
 */
using BerTlv;
using DigitalGiftCard;
using MobileApp.Model;
using MobileApp.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        /// <summary>
        /// save the partial payment of invoice
        /// </summary>
        public CashReceiptResponse UpdateInvoiceDetails(InvoiceDetailsRequest paymentRequest)
        {
            // Only the chip and contactless branches fill this, from the card's TLV data, and it
            // is passed to the request builders. Cash and swiped card requests receive it empty.
            var applePayICSerialNo = string.Empty;
            var result = new CashReceiptResponse();
            var response = new CashReceiptResponseData();
            // The reply payload starts from RemoveNullValues() instead of the object just created.
            // The split loop adds to its PaidSubtotalAmount, and TransactionInfo and
            // PaymentDetails are set on it later.
            response = RemoveNullValues();
            var objGiftRequest = new GiftCardRequest();
            var objResponse = new TransactionResponseModel();
            var objTransactionRequest = new TransactionRequest();
            var objTransInfo = new TransactionInfoStatus();
            var invoiceDetail = new InvoiceDetails();
            var merchantDetail = new MerchantInfo();
            var splitItemDetails = new MobileItemSplitDetails();
            var objpaymentDetail = new MobilePaymentDetail();
            List<PaymentDetail> paymentDetails = new List<PaymentDetail>();
            var objList = new List<Model.Items>();
            // Track2Data ends up holding the card number used for the BIN lookup, or the decoded
            // gift-card number for redeem. itemIds and splitItemIds collect comma-separated ids
            // that are stored on the payment record.
            string transactionInfoId = string.Empty, itemIds = string.Empty, splitItemIds = string.Empty, Track2Data = string.Empty, Track2DataPattern = string.Empty;
            // These hold the server reply after it is split on '&' and '='. Only transStatus
            // starts initialised, because it is assigned only when the reply has more than 25
            // fields.
            string[] responseTransaction, statusValue, statusValueMessage, transStatus = null;
            // Running sum of the Amount of every item row updated below. At the end,
            // RemainingSplitItemAmount is this value minus the paid subtotal.
            double total = 0.0;
            int employeId = 0;
            string invoiceNumber = string.Empty, receiptNumber = string.Empty;
            // Receives GetUserLanguage's result once the user is found. It is passed to every
            // GetResourceValue lookup and to GenerateResponseForMail, and stays empty until the
            // user lookup succeeds.
            string emailSentStatus = string.Empty;
            string appName = paymentRequest.AppName;

            // Both flags go to the mail body builder. The review flag also goes to
            // GenerateResponseForMail; isExportInvoice is never changed from false in this method.
            bool isAppEnableReviewGeneration = false;
            bool isExportInvoice = false;
            try
            {
                // One context serves the whole payment. Each SaveChanges below commits on its own,
                // so earlier writes persist if a later step throws.
                using (var dbContext = new MobileApp_Entities())
                {
                    // The inner try turns any failure after the context opens into a
                    // SplitPaymentFailed reply. The outer catch only sees failures in creating or
                    // disposing the context.
                    try
                    {
                        // invoiceNumber drives every invoice, payment and child-invoice query
                        // below.
                        if (!string.IsNullOrEmpty(paymentRequest.InvoiceNumber))
                        {
                            invoiceNumber = paymentRequest.InvoiceNumber;
                        }
                        if (!string.IsNullOrEmpty(paymentRequest.DeviceType))
                        {
                            paymentRequest.DeviceType = paymentRequest.DeviceType;
                        }

                        //if review generation is enable
                        if (paymentRequest.IsReviewGenerationEnable)
                        {
                            // The review flag simply mirrors the request value.
                            isAppEnableReviewGeneration = true;
                        }
                        else
                        {
                            isAppEnableReviewGeneration = false;
                        }

                        // Only a live invoice qualifies: rows marked deleted or canceled are
                        // skipped. A miss gives the InvalidInvoiceNumber reply.
                        invoiceDetail = dbContext.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false).FirstOrDefault();
                        if (invoiceDetail != null)
                        {
                            // The stored invoice's Id is written into the request here, before
                            // SetInvoiceDetailsValue(paymentRequest) replaces invoiceDetail
                            // further down.
                            paymentRequest.Id = invoiceDetail.Id;
                            // Amount already collected: the sum of PaidAmount over this order's
                            // payments whose status contains "success" and whose tender type does
                            // not contain "refund". It is read once, before the new payment is
                            // sent, and reused when the invoice total is updated.
                            double totalPaidAmount = Convert.ToDouble(dbContext.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceNumber && x.PaymentStatus.Contains("success") && !x.TenderType.Contains("refund")).Sum(x => x.PaidAmount));
                            double totalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);


                            // Preloads Track2Data with the raw card number from the request. The
                            // emv branches overwrite it with the number cut from converted track
                            // data.
                            if (paymentRequest.CardDetail != null)
                            {
                                Track2Data = paymentRequest.CardDetail.CardNumber;
                            }
                            // Only an invoice with a balance left is processed. Example:
                            // TotalAmount 100 with 60 already paid proceeds; with 100 already
                            // paid, the PaymentCompleted failure is returned.
                            if (totalPaidAmount < totalAmount)
                            {
                                // The stored procedure resolves the logged-in user from the user
                                // name and parent id. Only its first row is used, and no row gives
                                // the invalidUser reply.
                                usp_MultipleMobileMerchantIdByEmailId_Result objUser = dbContext.usp_MultipleMobileMerchantIdByEmailId(paymentRequest.LoggedInUserName, paymentRequest.ParentUserId).FirstOrDefault<usp_MultipleMobileMerchantIdByEmailId_Result>();
                                if (!object.Equals(objUser, null))
                                {

                                    // The language value returned here feeds every localized
                                    // message from this point on. Messages produced earlier are
                                    // looked up without it.
                                    emailSentStatus = GetUserLanguage(Convert.ToInt32(objUser.UserId), Convert.ToBoolean(objUser.IsSubUser));
                                    //genrate receipt number from db then genrate with base64 url
                                    receiptNumber = Get6Digits();
                                    // A six-digit receipt number is drawn; if
                                    // CheckReceiptNumberAlreadyExists reports a match, a new
                                    // number is drawn.
                                    if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                    {
                                        receiptNumber = Get6Digits();
                                    }

                                    var mobileReceiptURL = ConfigurationManager.AppSettings["MobileReciptURL"];
                                    // The receipt URL is the configured MobileReciptURL followed
                                    // by the receipt number Base64-encoded from its UTF-8 bytes.
                                    // For example, "123456" becomes "MTIzNDU2".
                                    string encryptedReceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiptNumber));
                                    var shortedreceiptUrl = mobileReceiptURL + encryptedReceiptNumber;

                                    //genrate response receipt url
                                    var task = Task.Run(async () => await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl));
                                    // The async shortening call runs on a pool thread, and Wait
                                    // blocks this request until it finishes. An exception inside
                                    // it surfaces as an AggregateException caught by the inner
                                    // catch.
                                    task.Wait();

                                    // The short URL is taken before any payment is sent, so a
                                    // failure in the shortening step stops the payment from being
                                    // attempted. The value is later saved as ReceiptShortUrl.
                                    string receiptShortUrl = task.Result.shortUrl;

                                    //select employee id
                                    if (objUser.IsSubUser == true)
                                    {
                                        // A sub-user's payment runs under the parent account: the
                                        // parent's id selects the merchant, and the sub-user's own
                                        // id goes into SubUserId, which the gift request later
                                        // uses as EmployeeId.
                                        employeId = Convert.ToInt32(objUser.Parent_UserId);
                                        paymentRequest.SubUserId = objUser.UserId.HasValue ? objUser.UserId.Value : 0;
                                    }
                                    else
                                    {
                                        // A main user acts for itself; a null UserId becomes 0.
                                        employeId = objUser.UserId.HasValue ? objUser.UserId.Value : 0;
                                    }
                                    // Merchant, terminal and time zone data for employeId feed the
                                    // card and gift requests, the BIN lookups and the mail body.
                                    merchantDetail = GetMerchantDetails(employeId, false);
                                    // Set to Success or Failed once the reply is parsed, and
                                    // stored as the payment record's PaymentStatus.
                                    string tlvResult = "";
                                    // TenderType is lower-cased before matching, so "Cash" and
                                    // "CASH" both reach the cash case. A null TenderType throws
                                    // here and ends as SplitPaymentFailed.
                                    switch (paymentRequest.TenderType.ToLower())
                                    {
                                        case "cash":
                                            // Each tender replaces invoiceDetail with an object
                                            // built from the request. Later reads of
                                            // invoiceDetail.Id and CardNumber use that object, not
                                            // the row loaded above. The tracked row is fetched
                                            // again before its totals are updated.
                                            invoiceDetail = GenericHandler.SetInvoiceDetailsValue(paymentRequest);
                                            // Track2DataPattern and applePayICSerialNo are both
                                            // still empty for cash.
                                            objTransactionRequest = SetTransactionRequestValueForCash(paymentRequest, merchantDetail, Track2DataPattern, applePayICSerialNo);
                                            string objformatedRequest = GenericHandler.GetFormattedTransactionRequest(objTransactionRequest);
                                            ErrorLogging.LogInfo("Partial Payment Request for Cash Transaction:" + (new JavaScriptSerializer()).Serialize(objformatedRequest));
                                            // SendToServer returns the raw reply string, which is
                                            // parsed after the switch. The same CreditCardC target
                                            // serves both cash and card tenders.
                                            transactionInfoId = GenericHandler.SendToServer(objformatedRequest, MobileAppStaticValue.CreditCardC, paymentRequest.IsRetail);
                                            ErrorLogging.LogInfo("Partial Payment Response of Cash Transaction:" + (new JavaScriptSerializer()).Serialize(transactionInfoId));
                                            break;

                                        case "emv":
                                            invoiceDetail = GenericHandler.SetInvoiceDetailsValue(paymentRequest);
                                            // Swiped path: it needs card details of the swiped
                                            // type with track data. Each card path tests its own
                                            // Type value in a separate if, so the three blocks are
                                            // checked one after another rather than as
                                            // else-branches.
                                            if (!object.Equals(paymentRequest.CardDetail, null) && paymentRequest.CardDetail.Type == (int)CardType.Swiped && !object.Equals(paymentRequest.CardDetail, null) && !string.IsNullOrEmpty(paymentRequest.CardDetail.Track2Data))
                                            {
                                                // Only the part before '=' is kept as the card
                                                // number. For example, "1234567890123456=2512101"
                                                // gives "1234567890123456".
                                                string convertedTrack2Data = ConvertIntoTrack2Data(paymentRequest.CardDetail.Track2Data); // convert studio forma to track 2 data if reqd
                                                Track2Data = convertedTrack2Data.Split('=')[0].ToString();
                                                invoiceDetail.CardNumber = Track2Data;
                                                // Expiry and card number are cleared on the request
                                                // before it is turned into a transaction request, so
                                                // the builder works from the converted track data.
                                                paymentRequest.CardDetail.ExpiryDate = string.Empty;
                                                paymentRequest.CardDetail.CardNumber = string.Empty;
                                                var cardType = GetCardTypeFromGlobalBin(Track2Data, merchantDetail.MerchantId, merchantDetail.TerminalId, merchantDetail.UserId);
                                                // Takes the first six characters of the card number.
                                                // A number shorter than six characters throws here
                                                // and ends as SplitPaymentFailed.
                                                var cardNumber = Track2Data.Substring(0, 6);
                                                // A card whose BIN lookup returns "NA", or whose
                                                // prefix is one of the four listed, is sent as
                                                // Credit. Any other lookup result becomes the card
                                                // type unchanged.
                                                if (cardType.Equals("NA") || cardNumber == "511858" || cardNumber == "454951" || cardNumber == "539294" || cardNumber == "487038")
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();
                                                }
                                                else
                                                {
                                                    paymentRequest.CardDetail.CardType = cardType;
                                                }
                                                objTransactionRequest = SetTransactionRequestValueForCardTransaction(paymentRequest, merchantDetail, convertedTrack2Data, applePayICSerialNo);
                                                // For a card number starting with '3', the plain
                                                // number goes into the request and the e-mail id is
                                                // blanked. This runs after
                                                // SetTransactionRequestValueForCardTransaction, so
                                                // it overrides whatever the builder set for those
                                                // two fields.
                                                if (!string.IsNullOrEmpty(Track2Data) && Track2Data[0] == '3')
                                                {
                                                    objTransactionRequest.CardNumber = Track2Data;
                                                    objTransactionRequest.EMailId = "";
                                                }
                                                string formatedRequest = GenericHandler.GetFormattedTransactionRequest(objTransactionRequest);
                                                // Only the invoice number is logged for card
                                                // requests, not the formatted request itself.
                                                ErrorLogging.LogInfo("Partial Payment Request for Card Transaction:" + paymentRequest.InvoiceNumber);
                                                transactionInfoId = GenericHandler.SendToServer(formatedRequest, MobileAppStaticValue.CreditCardC, paymentRequest.IsRetail);
                                                ErrorLogging.LogInfo("Partial Payment Response of Card Transaction:" + (new JavaScriptSerializer()).Serialize(transactionInfoId));
                                            }
                                            // Chip path: it requires card details of the chip type
                                            // with ICData. The ICData string is parsed into TLV
                                            // elements with the BerTlv library.
                                            if (!object.Equals(paymentRequest.CardDetail, null) && paymentRequest.CardDetail.Type == (int)CardType.ICCard && !object.Equals(paymentRequest.CardDetail, null) && !string.IsNullOrEmpty(paymentRequest.CardDetail.ICData))
                                            {
                                                ICollection<Tlv> tlvData = Tlv.ParseTlv(paymentRequest.CardDetail.ICData.ToString());
                                                string convertedTrack2Data = ConvertIntoTrack2Data(paymentRequest.CardDetail.Track2Data); // convert studio forma to track 2 data if reqd
                                                Track2Data = convertedTrack2Data.Split('=')[0].ToString();
                                                invoiceDetail.CardNumber = Track2Data;
                                                // The serial is looked up in the tag4F element
                                                // first, then tag9F06, then tag84. The fallbacks run
                                                // only when a tag4F element exists with an empty
                                                // value; with no tag4F element, the serial stays
                                                // empty.
                                                var tag4F = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();
                                                if (!object.Equals(tag4F, null))
                                                {
                                                    applePayICSerialNo = Convert.ToString(tag4F.HexValue);
                                                    if (string.IsNullOrEmpty(applePayICSerialNo))
                                                    {
                                                        var tag9f06 = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                        if (!object.Equals(tag9f06, null))
                                                        {
                                                            applePayICSerialNo = Convert.ToString(tag9f06.HexValue);
                                                        }
                                                        if (string.IsNullOrEmpty(applePayICSerialNo))
                                                        {
                                                            var tag84 = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                            if (!object.Equals(tag84, null))
                                                            {
                                                                applePayICSerialNo = Convert.ToString(tag84.HexValue);
                                                            }
                                                        }
                                                    }
                                                }

                                                paymentRequest.CardDetail.ExpiryDate = string.Empty;
                                                paymentRequest.CardDetail.CardNumber = string.Empty;
                                                // The BIN rules match the swiped path, but the PIN
                                                // key checks below can still override the result on
                                                // the chip path.
                                                var cardType = GetCardTypeFromGlobalBin(Track2Data, merchantDetail.MerchantId, merchantDetail.TerminalId, merchantDetail.UserId);
                                                var cardNumber = Track2Data.Substring(0, 6);
                                                if (cardType.Equals("NA") || cardNumber == "511858" || cardNumber == "454951" || cardNumber == "539294" || cardNumber == "487038")
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();

                                                }
                                                else
                                                {
                                                    paymentRequest.CardDetail.CardType = cardType;
                                                }
                                                //for decline and missing ksn
                                                if (string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    // Any chip card without a PinKSN is sent as Credit,
                                                    // whatever the BIN lookup returned.
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();

                                                }
                                                //for missing transStatus forcefuly send to credit
                                                if (paymentRequest.CardDetail.Type == (int)CardType.Debit && string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    // For Debit-typed cards, the first branch repeats
                                                    // the Credit rule. The else branch forces Debit even
                                                    // when the BIN lookup said otherwise. Example:
                                                    // lookup "Credit", Type Debit and a PinKSN present
                                                    // gives Debit; the same card with an empty PinKSN
                                                    // gives Credit.
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();
                                                }
                                                else if (paymentRequest.CardDetail.Type == (int)CardType.Debit && !string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Debit.ToString();
                                                }

                                                // Unlike the swiped path, this request receives the
                                                // serial taken from the TLV data.
                                                objTransactionRequest = SetTransactionRequestValueForCardTransaction(paymentRequest, merchantDetail, convertedTrack2Data, applePayICSerialNo);
                                                if (!string.IsNullOrEmpty(Track2Data) && Track2Data[0] == '3')
                                                {
                                                    objTransactionRequest.CardNumber = Track2Data;
                                                    objTransactionRequest.EMailId = "";
                                                }
                                                string formatedRequest = GenericHandler.GetFormattedTransactionRequest(objTransactionRequest);
                                                ErrorLogging.LogInfo("Partial Payment Request for Card Transaction:" + paymentRequest.InvoiceNumber);
                                                transactionInfoId = GenericHandler.SendToServer(formatedRequest, MobileAppStaticValue.CreditCardC, paymentRequest.IsRetail);
                                                ErrorLogging.LogInfo("Partial Payment Response of Card Transaction:" + (new JavaScriptSerializer()).Serialize(transactionInfoId));
                                            }

                                            // Contactless path: it uses the same TLV serial lookup
                                            // and PIN key rules as the chip path. It has no
                                            // four-prefix Credit list, and it sets the invoice
                                            // number on the transaction request.
                                            if (paymentRequest.CardDetail.Type == (int)CardType.ContractlessCard && !object.Equals(paymentRequest.CardDetail, null) && !string.IsNullOrEmpty(paymentRequest.CardDetail.ICData))
                                            {
                                                ICollection<Tlv> tlvData = Tlv.ParseTlv(paymentRequest.CardDetail.ICData.ToString());
                                                string convertedTrack2Data = ConvertIntoTrack2Data(paymentRequest.CardDetail.Track2Data); // convert studio forma to track 2 data if reqd
                                                Track2Data = convertedTrack2Data.Split('=')[0].ToString();
                                                invoiceDetail.CardNumber = Track2Data;
                                                var tag4F = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();
                                                if (!object.Equals(tag4F, null))
                                                {
                                                    applePayICSerialNo = Convert.ToString(tag4F.HexValue);
                                                    if (string.IsNullOrEmpty(applePayICSerialNo))
                                                    {
                                                        var tag9f06 = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                        if (!object.Equals(tag9f06, null))
                                                        {
                                                            applePayICSerialNo = Convert.ToString(tag9f06.HexValue);
                                                        }
                                                        if (string.IsNullOrEmpty(applePayICSerialNo))
                                                        {
                                                            var tag84 = tlvData.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                            if (!object.Equals(tag84, null))
                                                            {
                                                                applePayICSerialNo = Convert.ToString(tag84.HexValue);
                                                            }
                                                        }
                                                    }
                                                }

                                                paymentRequest.CardDetail.ExpiryDate = string.Empty;
                                                paymentRequest.CardDetail.CardNumber = string.Empty;

                                                ErrorLogging.LogInfo("Track2Data from ICData :: " + Track2DataPattern);
                                                var cardType = GetCardTypeFromGlobalBin(Track2Data, merchantDetail.MerchantId, merchantDetail.TerminalId, merchantDetail.UserId);
                                                // Only an "NA" lookup result maps to Credit here; no
                                                // prefix list is checked.
                                                if (cardType.Equals("NA"))
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();
                                                }
                                                else
                                                {
                                                    paymentRequest.CardDetail.CardType = cardType;
                                                }
                                                //for decline and missing ksn
                                                if (string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();

                                                }
                                                //for missing transStatus forcefuly send to credit
                                                if (paymentRequest.CardDetail.Type == (int)CardType.Debit && string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Credit.ToString();
                                                }
                                                else if (paymentRequest.CardDetail.Type == (int)CardType.Debit && !string.IsNullOrEmpty(paymentRequest.CardDetail.PinKSN))
                                                {
                                                    paymentRequest.CardDetail.CardType = CardType.Debit.ToString();
                                                }

                                                objTransactionRequest = SetTransactionRequestValueForCardTransaction(paymentRequest, merchantDetail, convertedTrack2Data, applePayICSerialNo);
                                                // Only the contactless request gets InvoiceNumber
                                                // set after it is built, before the '3' override and
                                                // formatting.
                                                objTransactionRequest.InvoiceNumber = paymentRequest.InvoiceNumber;
                                                if (!string.IsNullOrEmpty(Track2Data) && Track2Data[0] == '3')
                                                {
                                                    objTransactionRequest.CardNumber = Track2Data;
                                                    objTransactionRequest.EMailId = "";
                                                }
                                                string formatedRequest = GenericHandler.GetFormattedTransactionRequest(objTransactionRequest);
                                                ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction:" + paymentRequest.InvoiceNumber);
                                                //call
                                                transactionInfoId = GenericHandler.SendToServer(formatedRequest, MobileAppStaticValue.CreditCardC, paymentRequest.IsRetail);
                                                ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + transactionInfoId);
                                            }
                                            break;

                                        case "redeem":
                                            invoiceDetail = GenericHandler.SetInvoiceDetailsValue(paymentRequest);
                                            // Redeem proceeds only when PaymentMethod matches
                                            // MobileAppStaticValue.GiftCard, ignoring case.
                                            // Otherwise no request is sent and transactionInfoId
                                            // is left unchanged.
                                            if (paymentRequest.PaymentMethod.ToLower().Equals(MobileAppStaticValue.GiftCard.ToLower().ToString()))
                                            {
                                                objGiftRequest.UserId = merchantDetail.UserId;
                                                // The amount is converted to double for the gift
                                                // request. Tax and service tax are switched off and
                                                // CalculationType_A is used.
                                                objGiftRequest.TransactionAmount = Convert.ToDouble(paymentRequest.PaidAmount);
                                                objGiftRequest.CardNumber = paymentRequest.GiftCardDetail.CardNumber;
                                                objGiftRequest.MerchantId = merchantDetail.MerchantId;
                                                // The gift request takes its terminal id from the
                                                // gift card's DeviceId, not from merchantDetail.
                                                objGiftRequest.TerminalId = paymentRequest.GiftCardDetail.DeviceId;
                                                objGiftRequest.MessageType = paymentRequest.GiftCardDetail.Type;
                                                objGiftRequest.PinNumber = paymentRequest.GiftCardDetail.PinNumber;
                                                objGiftRequest.Category = paymentRequest.GiftCardDetail.Category;
                                                objGiftRequest.IsTaxEnable = false;
                                                objGiftRequest.IsAllowServiceTax = false;
                                                objGiftRequest.CalculationType = MobileAppStaticValue.CalculationType_A;
                                                objGiftRequest.Type = paymentRequest.GiftCardDetail.Type;
                                                objGiftRequest.DeviceType = paymentRequest.DeviceType;
                                                objGiftRequest.EmployeeId = paymentRequest.SubUserId;
                                                // The gift-card number arrives Base64-encoded. The
                                                // decoded value is kept in Track2Data for the wallet
                                                // updates after a successful redeem.
                                                Track2Data = ConvertFromBase64ToString(paymentRequest.GiftCardDetail.CardNumber);
                                                // Gift requests use their own formatter and go to
                                                // the "GiftCard" target rather than CreditCardC.
                                                transactionInfoId = GenericHandler.SendToServer(GenericHandler.GetFormattedGiftCardRequest(objGiftRequest), "GiftCard", paymentRequest.IsRetail);
                                            }
                                            break;

                                        default:
                                            // An unrecognised tender type gets the
                                            // TenderTypeNotValid text on result.
                                            result.Message = GenericHandler.GetResourceValue("TenderTypeNotValid", emailSentStatus);
                                            result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                                            break;
                                    }
                                    // The server reply is a list of key=value pairs joined by '&'.
                                    // Field 0 holds the status code and field 1 the status text.
                                    // Example: "S=X&M=Y&T=123" splits into three fields, and field
                                    // 0 split on '=' gives "X" as the code.
                                    responseTransaction = transactionInfoId.Split('&');
                                    statusValue = responseTransaction[0].ToString().Split('=');
                                    statusValueMessage = responseTransaction[1].ToString().Split('=');
                                    // When the reply has more than 25 fields, the value of field
                                    // 25 is copied to objResponse and to the reply payload.
                                    // Shorter replies leave transStatus null.
                                    if (responseTransaction.Count() > 25 && responseTransaction[25] != null)
                                    {
                                        transStatus = Convert.ToString(responseTransaction[25]).Split('=');
                                        objResponse.FirstDataResponse = Convert.ToString(transStatus[1]);
                                        response.FirstDataResponse = objResponse.FirstDataResponse;
                                    }
                                    // A status field without '=' makes the [1] index throw, which
                                    // ends the call as SplitPaymentFailed.
                                    objTransInfo.StatusCode = statusValue[1].ToString();
                                    objTransInfo.Status = statusValueMessage[1].ToString();


                                    // The debit reversal success code counts as ordinary success,
                                    // so the comparison below accepts it.
                                    if (objTransInfo.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                    {
                                        objTransInfo.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    }

                                    // Any other code ends the call here, with the server's status
                                    // text as both status and message. No SaveChanges has run
                                    // before this point, so the invoice and its items stay
                                    // unchanged on a decline.
                                    if (!objTransInfo.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                    {
                                        tlvResult = MessageLog.Failed.ToString();
                                        result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        result.Status = objTransInfo.Status;
                                        result.Message = objTransInfo.Status;
                                        response.TransactionInfo = objTransInfo;
                                        result.ResponseData = response;
                                        return result;
                                    }
                                    else
                                    {
                                        tlvResult = MessageLog.Success.ToString();
                                        // Redeem replies carry the gift-card transaction id in
                                        // field 14, cut at the first double quote. Other tenders
                                        // carry it in field 2. Example: a field 2 of "id=123"
                                        // gives "123".
                                        if (paymentRequest.TenderType.ToLower() == TenderType.Redeem.ToString().ToLower())
                                        {
                                            transactionInfoId = Convert.ToString(responseTransaction[14].ToString().Split('=')[1].ToString().Split('"')[0]);
                                            //refresh the gift card balance and notify the wallet devices
                                            if (!string.IsNullOrEmpty(Track2Data))
                                            {
                                                // After a successful redeem, the decoded card number
                                                // is used to refresh the card's balance on the
                                                // wallet services and notify devices. An empty
                                                // Track2Data skips both calls.
                                                GiftCardHandler gc = new GiftCardHandler();
                                                gc.UpdateGiftCardBalanceOnGPay(Track2Data);
                                                gc.NotifyAppleDevices(Track2Data);
                                            }
                                        }
                                        else
                                        {
                                            transactionInfoId = Convert.ToString(responseTransaction[2].ToString().Split('=')[1]);
                                        }
                                    }

                                    // The payload is attached to result here, but on the success
                                    // path result is replaced by GenerateResponseForMail later.
                                    response.TransactionInfo = objTransInfo;
                                    result.ResponseData = response;

                                    //save and update invoice details
                                    if (paymentRequest.Items != null)
                                    {
                                        // Child invoices are those whose Parent_InvoiceNumber is
                                        // this invoice. Whether any exist decides which of the two
                                        // item update paths runs.
                                        List<InvoiceDetails> objDetails = dbContext.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == invoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false).ToList();
                                        if (objDetails != null && objDetails.Count > 0)
                                        {
                                            // Child-invoice path: each request item that already
                                            // has a row on this invoice is matched by name against
                                            // every child invoice's items. The matching child
                                            // item's quantities are copied into the request item
                                            // before the row is rewritten.
                                            foreach (Model.Items item in paymentRequest.Items)
                                            {
                                                MobileItemsDetails objItemDetails = dbContext.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == item.ItemId).FirstOrDefault();
                                                if (objItemDetails != null && objDetails != null && objDetails.Count > 0)
                                                {
                                                    foreach (InvoiceDetails objDetail in objDetails)
                                                    {
                                                        // The child's items are loaded into memory before
                                                        // filtering, so the name match runs in C# as an
                                                        // exact, case-sensitive string comparison.
                                                        var oldItemDetail = dbContext.MobileItemsDetails.Where(x => x.InvoiceId == objDetail.Id).ToList().Where(x => x.ItemName == objItemDetails.ItemName).FirstOrDefault();
                                                        if (oldItemDetail != null)
                                                        {
                                                            // Quantity and refund remainder come from the child
                                                            // invoice's item, not the request; a null stored
                                                            // value becomes 0.
                                                            item.Quantity = oldItemDetail.Quantity ?? 0;
                                                            item.LeftQuantityAfterRefund = oldItemDetail.LeftQuantityAfterRefund ?? 0;
                                                            objItemDetails.InvoiceId = invoiceDetail.Id;
                                                            objItemDetails.InventoryID = oldItemDetail.InventoryID;
                                                            objItemDetails.IsInventoryItem = oldItemDetail.IsInventoryItem;
                                                            objItemDetails.Category = item.Category == null ? string.Empty : item.Category;
                                                            objItemDetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                            objItemDetails.Amount = item.Amount.HasValue ? item.Amount : 0;
                                                            objItemDetails.FoodAmount = item.FoodAmount.HasValue ? item.FoodAmount : 0;
                                                            objItemDetails.ItemTaxAmount = item.ItemTaxAmount.HasValue ? item.ItemTaxAmount : 0;
                                                            objItemDetails.IsActive = true;
                                                            // CreatedDate is rewritten on every update, in
                                                            // server local time.
                                                            objItemDetails.CreatedDate = DateTime.Now;
                                                            objItemDetails.Discount = item.Discount.HasValue ? Convert.ToDecimal(item.Discount) : Decimal.Zero;
                                                            objItemDetails.ItemODAmount = item.ItemODAmount.HasValue ? item.ItemODAmount : 0;
                                                            objItemDetails.IsRefunded = item.IsRefunded;
                                                            dbContext.SaveChanges();
                                                            // Builds the comma list of updated item ids; ids 5
                                                            // then 9 give "5,9". An item matched in several
                                                            // child invoices is appended, and added to total,
                                                            // once per match.
                                                            if (objItemDetails.ItemId > 0)
                                                            {
                                                                if (string.IsNullOrEmpty(itemIds))
                                                                {
                                                                    itemIds = itemIds + objItemDetails.ItemId;
                                                                }
                                                                else
                                                                {
                                                                    itemIds = itemIds + "," + objItemDetails.ItemId;
                                                                }
                                                            }
                                                            total = total + (objItemDetails.Amount.HasValue ? objItemDetails.Amount.Value : 0);
                                                            dbContext.SaveChanges();

                                                            objList.Add(new Model.Items
                                                            {
                                                                ItemId = objItemDetails.ItemId,
                                                                ItemName = item.ItemName,
                                                                Amount = item.Amount.HasValue ? item.Amount : 0,
                                                                FoodAmount = item.Amount.HasValue ? item.FoodAmount : 0,
                                                                Quantity = item.Quantity ?? 0,
                                                                ItemTaxAmount = item.ItemTaxAmount ?? 0,
                                                                ItemODAmount = item.ItemODAmount ?? 0,
                                                                IsRefunded = item.IsRefunded,
                                                                LeftQuantityAfterRefund = item.LeftQuantityAfterRefund,
                                                                IsInventoryItem = item.IsInventoryItem,
                                                                Category = item.Category == null ? string.Empty : item.Category,
                                                                Discount = item.Discount.HasValue ? item.Discount : 0
                                                            });
                                                        }
                                                        // On this path, modifier, discount and tax rows are
                                                        // only updated, never created. A request entry with
                                                        // no stored row matching the invoice, item and
                                                        // modifier name (or discount, or tax id) is ignored.
                                                        // These updates sit inside the child-invoice loop,
                                                        // so they repeat once per child invoice.
                                                        if (item.Modifiers != null)
                                                        {
                                                            foreach (Model.ItemModifier itemModifier in item.Modifiers)
                                                            {
                                                                MobileItemModifier objModifier = dbContext.MobileItemModifier.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == item.ItemId && x.Modifier == itemModifier.Modifier).FirstOrDefault();
                                                                if (objModifier != null)
                                                                {
                                                                    objModifier.ModifierID = itemModifier.ID;
                                                                    objModifier.Price = itemModifier.Price;
                                                                    objModifier.Modifier = itemModifier.Modifier;
                                                                    objModifier.ItemId = item.ItemId;
                                                                    objModifier.Quantity = itemModifier.Quantity;
                                                                    objModifier.InvoiceId = invoiceDetail.Id;
                                                                    dbContext.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                        if (item.ItemDiscounts != null)
                                                        {
                                                            foreach (Model.ItemDiscount itemDiscount in item.ItemDiscounts)
                                                            {
                                                                MobileItemDiscount objDiscount = dbContext.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == item.ItemId && x.Discount == itemDiscount.Discount).FirstOrDefault();
                                                                if (objDiscount != null)
                                                                {
                                                                    objDiscount.Discount = itemDiscount.Discount;
                                                                    objDiscount.Price = itemDiscount.Price;
                                                                    objDiscount.ItemId = item.ItemId;
                                                                    objDiscount.InvoiceId = invoiceDetail.Id;
                                                                    objDiscount.amount = itemDiscount.Amount;
                                                                    objDiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                                                    objDiscount.CustomDiscount = itemDiscount.CustomDiscount;
                                                                    dbContext.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                        if (item.ItemTax != null)
                                                        {
                                                            foreach (Model.ItemTax itemTaxes in item.ItemTax)
                                                            {
                                                                MobileItemTaxInvoice objItemTax = dbContext.MobileItemTaxInvoice.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == item.ItemId && x.TaxId == itemTaxes.TaxId).FirstOrDefault();
                                                                if (objItemTax != null)
                                                                {
                                                                    objItemTax.TaxId = itemTaxes.TaxId;
                                                                    objItemTax.TaxName = itemTaxes.TaxName;
                                                                    objItemTax.TaxValue = itemTaxes.TaxValue;
                                                                    objItemTax.ItemId = item.ItemId;
                                                                    objItemTax.IsActive = true;
                                                                    objItemTax.InvoiceId = invoiceDetail.Id;
                                                                    objItemTax.Percentage = itemTaxes.Percentage;
                                                                    dbContext.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // No child invoices: each request item that exists on
                                            // this invoice is updated from the request, and
                                            // split-payment rows are then created for it.
                                            foreach (Model.Items invoice in paymentRequest.Items)
                                            {
                                                MobileItemsDetails objitemdetails = dbContext.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == invoice.ItemId).FirstOrDefault();
                                                if (objitemdetails != null)
                                                {
                                                    objitemdetails.InvoiceId = invoiceDetail.Id;
                                                    objitemdetails.InventoryID = objitemdetails.InventoryID;
                                                    objitemdetails.IsInventoryItem = objitemdetails.IsInventoryItem;
                                                    objitemdetails.Category = invoice.Category == null ? string.Empty : invoice.Category;
                                                    objitemdetails.ItemName = invoice.ItemName == null ? string.Empty : invoice.ItemName;
                                                    objitemdetails.Quantity = invoice.Quantity ?? 0;
                                                    // On this path, LeftQuantityAfterRefund is reset to
                                                    // the full requested quantity.
                                                    objitemdetails.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                                    objitemdetails.Amount = invoice.Amount.HasValue ? invoice.Amount : 0;
                                                    objitemdetails.FoodAmount = invoice.FoodAmount.HasValue ? invoice.FoodAmount : 0;
                                                    objitemdetails.ItemTaxAmount = invoice.ItemTaxAmount.HasValue ? invoice.ItemTaxAmount : 0;
                                                    objitemdetails.IsActive = true;
                                                    objitemdetails.CreatedDate = DateTime.Now;
                                                    objitemdetails.Discount = invoice.Discount.HasValue ? Convert.ToDecimal(invoice.Discount) : Decimal.Zero;
                                                    objitemdetails.ItemODAmount = invoice.ItemODAmount.HasValue ? invoice.ItemODAmount : 0;
                                                    objitemdetails.IsRefunded = invoice.IsRefunded;
                                                    dbContext.SaveChanges();

                                                    if (objitemdetails.ItemId > 0)
                                                    {
                                                        if (string.IsNullOrEmpty(itemIds))
                                                        {
                                                            itemIds = itemIds + objitemdetails.ItemId;
                                                        }
                                                        else
                                                        {
                                                            itemIds = itemIds + "," + objitemdetails.ItemId;
                                                        }
                                                    }
                                                    // Each updated item's stored Amount is added to
                                                    // total once here.
                                                    total = total + (objitemdetails.Amount.HasValue ? objitemdetails.Amount.Value : 0);

                                                    // The item row is read again and compared by name
                                                    // with each split entry. The first split with the
                                                    // same ItemName creates one MobileItemSplitDetails
                                                    // row.
                                                    if (paymentRequest.SplitItems != null)
                                                    {
                                                        MobileItemsDetails objItem = dbContext.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == objitemdetails.ItemId).FirstOrDefault();
                                                        foreach (Model.SplitItems split in paymentRequest.SplitItems)
                                                        {
                                                            if (split.ItemName == objItem.ItemName)
                                                            {
                                                                
                                                                // A single splitItemDetails instance, created at the
                                                                // top of the method, is filled and added for every
                                                                // matched item. PaidTaxAmount and PaidODAmount come
                                                                // from the request as a whole, not from the split
                                                                // entry.
                                                                splitItemDetails.ItemID = objItem.ItemId;
                                                                splitItemDetails.ItemName = split.ItemName;
                                                                splitItemDetails.PaidQuantity = split.Quantity;
                                                                splitItemDetails.PaidAmount = split.Amount;
                                                                splitItemDetails.PaidItemTaxAmount = split.ItemTaxAmount;
                                                                splitItemDetails.PaidDiscount = split.Discount;
                                                                splitItemDetails.PaidItemODAmount = split.ItemODAmount;
                                                                splitItemDetails.InvoiceId = objItem.InvoiceId;
                                                                splitItemDetails.FoodAmount = split.FoodAmount;
                                                                splitItemDetails.IsInventoryItem = objItem.IsInventoryItem;
                                                                splitItemDetails.InventoryID = objItem.InventoryID;
                                                                splitItemDetails.IsRefunded = false;
                                                                splitItemDetails.LeftQuantityAfterRefund = split.Quantity;
                                                                splitItemDetails.Category = split.Category == null ? string.Empty : split.Category;
                                                                splitItemDetails.PaidTaxAmount = paymentRequest.PaidTaxAmount;
                                                                splitItemDetails.PaidODAmount = paymentRequest.PaidODAmount;
                                                                dbContext.MobileItemSplitDetails.Add(splitItemDetails);
                                                                dbContext.SaveChanges();

                                                                //send to client
                                                                split.ItemID = objItem.ItemId;
                                                                // SplitID is assigned by the SaveChanges just above,
                                                                // then copied back to the split entry for the client
                                                                // and recorded in splitItemIds.
                                                                split.SplitID = splitItemDetails.SplitID;
                                                                // Remainders after this split; a null stored value
                                                                // gives 0. Example: stored Quantity 3 and split
                                                                // Quantity 1 give LeftQuantityAfterSplit 2, and
                                                                // stored Amount 30 with split Amount 10 gives
                                                                // LeftAmountAfterSplit 20.
                                                                split.LeftQuantityAfterSplit = objItem.Quantity.HasValue ? (objItem.Quantity - split.Quantity) ?? 0 : 0;
                                                                split.LeftAmountAfterSplit = objItem.Amount.HasValue ? (objItem.Amount - split.Amount) ?? 0 : 0;
                                                                split.RemainingItemDiscount = objItem.Discount.HasValue ? (Convert.ToDouble(objItem.Discount) - split.Discount) ?? 0 : 0;
                                                                split.RemainingItemTaxAmount = objItem.ItemTaxAmount.HasValue ? (objItem.ItemTaxAmount - split.ItemTaxAmount) ?? 0 : 0;
                                                                split.RemainingItemODAmount = objItem.ItemODAmount.HasValue ? (objItem.ItemODAmount - split.ItemODAmount) ?? 0 : 0;
                                                                // A zero remainder falls back to the item's full
                                                                // stored quantity. Example: stored 2 with split 2
                                                                // gives 0, so the request item reports 2.
                                                                invoice.LeftQuantityAfterSplit = split.LeftQuantityAfterSplit != 0 ? split.LeftQuantityAfterSplit : objItem.Quantity.HasValue ? objItem.Quantity.Value : 0;
                                                                invoice.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                                invoice.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                                // PaidSubtotalAmount sums the paid amounts of every
                                                                // split created in this call; a split without
                                                                // PaidAmount adds 0.
                                                                response.PaidSubtotalAmount = response.PaidSubtotalAmount + (splitItemDetails.PaidAmount.HasValue ? splitItemDetails.PaidAmount.Value : 0);
                                                                if (split.SplitID > 0)
                                                                {
                                                                    if (string.IsNullOrEmpty(splitItemIds))
                                                                    {
                                                                        splitItemIds = splitItemIds + split.SplitID;
                                                                    }
                                                                    else
                                                                    {
                                                                        splitItemIds = splitItemIds + "," + split.SplitID;
                                                                    }
                                                                }
                                                                // Only the first split entry carrying this item's
                                                                // name is recorded.
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // As on the child path, modifiers, discounts and
                                                    // taxes update existing rows only and ignore
                                                    // unmatched entries.
                                                    if (invoice.Modifiers != null)
                                                    {
                                                        foreach (Model.ItemModifier item in invoice.Modifiers)
                                                        {
                                                            MobileItemModifier objModifier = dbContext.MobileItemModifier.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == objitemdetails.ItemId && x.Modifier == item.Modifier).FirstOrDefault();
                                                            if (objModifier != null)
                                                            {
                                                                objModifier.ModifierID = item.ModifierID;
                                                                objModifier.Price = item.Price;
                                                                objModifier.Modifier = item.Modifier;
                                                                objModifier.ItemId = objitemdetails.ItemId;
                                                                objModifier.Quantity = item.Quantity;
                                                                objModifier.InvoiceId = invoiceDetail.Id;
                                                                dbContext.SaveChanges();
                                                            }
                                                        }
                                                    }
                                                    if (invoice.ItemDiscounts != null)
                                                    {
                                                        foreach (Model.ItemDiscount item in invoice.ItemDiscounts)
                                                        {
                                                            MobileItemDiscount objDiscount = dbContext.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == objitemdetails.ItemId && x.Discount == item.Discount).FirstOrDefault();
                                                            if (objDiscount != null)
                                                            {
                                                                objDiscount.Discount = item.Discount;
                                                                objDiscount.Price = item.Price;
                                                                objDiscount.ItemId = objitemdetails.ItemId;
                                                                objDiscount.InvoiceId = invoiceDetail.Id;
                                                                objDiscount.amount = item.Amount;
                                                                objDiscount.dollarOrPercent = item.DollarOrPercent;
                                                                objDiscount.CustomDiscount = item.CustomDiscount;
                                                                dbContext.SaveChanges();
                                                            }
                                                        }
                                                    }
                                                    if (invoice.ItemTax != null)
                                                    {
                                                        foreach (Model.ItemTax item in invoice.ItemTax)
                                                        {
                                                            MobileItemTaxInvoice objItemTax = dbContext.MobileItemTaxInvoice.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == objitemdetails.ItemId && x.TaxId == item.TaxId).FirstOrDefault();
                                                            if (objItemTax != null)
                                                            {
                                                                objItemTax.TaxId = item.TaxId;
                                                                objItemTax.TaxName = item.TaxName;
                                                                objItemTax.TaxValue = item.TaxValue;
                                                                objItemTax.ItemId = objitemdetails.ItemId;
                                                                objItemTax.IsActive = true;
                                                                objItemTax.InvoiceId = invoiceDetail.Id;
                                                                objItemTax.Percentage = item.Percentage;
                                                                dbContext.SaveChanges();
                                                            }
                                                        }
                                                    }

                                                    // Second pass over the splits: it attaches modifier,
                                                    // discount, tax and order discount rows to the split
                                                    // created above. The lookup keys on
                                                    // splitItemDetails.SplitID, the id of the split row
                                                    // saved most recently.
                                                    if (paymentRequest.SplitItems != null)
                                                    {

                                                        foreach (Model.SplitItems splitInvoice in paymentRequest.SplitItems)
                                                        {
                                                            MobileItemSplitDetails split = dbContext.MobileItemSplitDetails.Where(x => x.ItemID == objitemdetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                            // A split entry whose name matches the item is
                                                            // normalized in place (nulls become empty strings or
                                                            // 0), even when no stored split row was found. Its
                                                            // LeftQuantityAfterRefund takes the item's full
                                                            // requested quantity.
                                                            if (splitInvoice != null && splitInvoice.ItemName == objitemdetails.ItemName)
                                                            {
                                                                splitInvoice.ItemID = invoice.ItemId;
                                                                splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                splitInvoice.Quantity = splitInvoice.Quantity ?? 0;
                                                                splitInvoice.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                                                splitInvoice.Amount = splitInvoice.Amount.HasValue ? splitInvoice.Amount : 0;
                                                                splitInvoice.FoodAmount = splitInvoice.FoodAmount.HasValue ? splitInvoice.FoodAmount : 0;
                                                                splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount.HasValue ? splitInvoice.ItemTaxAmount : 0;
                                                                splitInvoice.Discount = splitInvoice.Discount.HasValue ? splitInvoice.Discount.Value : 0;
                                                                splitInvoice.ItemODAmount = splitInvoice.ItemODAmount.HasValue ? splitInvoice.ItemODAmount : 0;
                                                                splitInvoice.IsRefunded = false;
                                                                // Child rows are inserted, not updated. Each carries
                                                                // the split's SplitID so the payment listing below
                                                                // can load them per split.
                                                                if (split != null)
                                                                {
                                                                    if (splitInvoice.Modifiers != null)
                                                                    {

                                                                        foreach (Model.ItemModifier item in splitInvoice.Modifiers)
                                                                        {

                                                                            MobileSplitItemModifier objSplitModifier = new MobileSplitItemModifier();
                                                                            objSplitModifier.ModifierID = item.ModifierID;
                                                                            objSplitModifier.Price = item.Price;
                                                                            objSplitModifier.Modifier = item.Modifier;
                                                                            objSplitModifier.ItemId = objitemdetails.ItemId;
                                                                            objSplitModifier.Quantity = item.Quantity;
                                                                            objSplitModifier.InvoiceId = invoiceDetail.Id;
                                                                            objSplitModifier.SplitID = split.SplitID;
                                                                            dbContext.MobileSplitItemModifier.Add(objSplitModifier);
                                                                            dbContext.SaveChanges();
                                                                        }
                                                                    }

                                                                    if (splitInvoice.ItemDiscounts != null)
                                                                    {


                                                                        foreach (Model.ItemDiscount item in splitInvoice.ItemDiscounts)
                                                                        {

                                                                            MobileSplitItemDiscount objDiscount = new MobileSplitItemDiscount();
                                                                            objDiscount.Discount = item.Discount;
                                                                            objDiscount.Price = item.Price;
                                                                            objDiscount.ItemID = objitemdetails.ItemId;
                                                                            objDiscount.InvoiceId = invoiceDetail.Id;
                                                                            objDiscount.Amount = item.Amount;
                                                                            objDiscount.dollarOrPercent = item.DollarOrPercent;
                                                                            objDiscount.SplitID = split.SplitID;
                                                                            dbContext.MobileSplitItemDiscount.Add(objDiscount);
                                                                            dbContext.SaveChanges();
                                                                        }


                                                                    }

                                                                    if (splitInvoice.ItemTax != null)
                                                                    {
                                                                        foreach (Model.ItemTax item in splitInvoice.ItemTax)
                                                                        {

                                                                            MobileSplitItemTaxInvoice objItemTax = new MobileSplitItemTaxInvoice();
                                                                            objItemTax.TaxID = item.TaxId;
                                                                            objItemTax.TaxName = item.TaxName;
                                                                            // Split tax rows store TaxValue as a double.
                                                                            objItemTax.TaxValue = Convert.ToDouble(item.TaxValue);
                                                                            objItemTax.ItemId = objitemdetails.ItemId;
                                                                            objItemTax.IsActive = true;
                                                                            objItemTax.InvoiceId = invoiceDetail.Id;
                                                                            objItemTax.Percentage = item.Percentage;
                                                                            objItemTax.SplitID = split.SplitID;
                                                                            dbContext.MobileSplitItemTaxInvoice.Add(objItemTax);
                                                                            dbContext.SaveChanges();
                                                                        }
                                                                    }

                                                                    // The request's split order discounts are inserted
                                                                    // again for every matched item, each row tagged with
                                                                    // that item's id and the split id.
                                                                    if (paymentRequest.SplitOrderDiscounts != null)
                                                                    {
                                                                        foreach (Model.SplitOrderDiscount item in paymentRequest.SplitOrderDiscounts)
                                                                        {
                                                                            MobileSplitOrderDiscount objSplitOrder = new MobileSplitOrderDiscount
                                                                            {
                                                                                Discount = item.Discount,
                                                                                Price = item.Price,
                                                                                InvoiceId = invoiceDetail.Id,
                                                                                amount = item.Amount,
                                                                                dollarOrPercent = item.DollarOrPercent,
                                                                                SplitID = split.SplitID,
                                                                                ItemID = objitemdetails.ItemId,
                                                                                CustomDiscount = item.CustomDiscount
                                                                            };
                                                                            dbContext.MobileSplitOrderDiscount.Add(objSplitOrder);
                                                                            dbContext.SaveChanges();
                                                                        }
                                                                    }

                                                                }
                                                            }
                                                        }

                                                    }
                                                }
                                            }
                                        }

                                    }

                                    // Order-level discounts from the request are always inserted
                                    // as new rows on the invoice, on either item path and even
                                    // when Items is null.
                                    if (paymentRequest.OrderDiscounts != null)
                                    {
                                        foreach (OrderDiscount item in paymentRequest.OrderDiscounts)
                                        {
                                            MobileOrderDiscount obj = new MobileOrderDiscount
                                            {
                                                Discount = item.Discount,
                                                Price = item.Price,
                                                InvoiceId = invoiceDetail.Id,
                                                amount = item.Amount,
                                                dollarOrPercent = item.DollarOrPercent,
                                                CustomDiscount = item.CustomDiscount,
                                                DiscountID = item.DiscountID
                                            };
                                            dbContext.MobileOrderDiscount.Add(obj);
                                            dbContext.SaveChanges();
                                        }
                                    }


                                    // The payment record links to the order by invoice number and
                                    // to the invoice row by invoiceDetail.Id. Tender type is
                                    // stored lower-cased, which is the form the redeem check below
                                    // compares against.
                                    objpaymentDetail.OrderNumber = paymentRequest.InvoiceNumber;
                                    objpaymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                    objpaymentDetail.TenderType = paymentRequest.TenderType.ToLower();

                                    objpaymentDetail.AmountTender = paymentRequest.AmountTender;
                                    objpaymentDetail.AmountChanges = paymentRequest.AmountChanges;
                                    // PaidAmount is this payment's amount only; the invoice's
                                    // total paid is updated separately below.
                                    objpaymentDetail.PaidAmount = Convert.ToDecimal(paymentRequest.PaidAmount);

                                    // Payment CreatedDate is UTC, while item rows use server local
                                    // time.
                                    objpaymentDetail.CreatedDate = DateTime.UtcNow;
                                    // Redeem stores the parsed id as a gift-card transaction id;
                                    // all other tenders store it as TransactionInfoId. A
                                    // non-numeric id makes Convert.ToInt32 throw, which ends as
                                    // SplitPaymentFailed.
                                    if (objpaymentDetail.TenderType == TenderType.Redeem.ToString().ToLower())
                                    {
                                        objpaymentDetail.GiftCardTransactionInfoId = Convert.ToInt32(transactionInfoId);
                                    }
                                    else
                                    {
                                        objpaymentDetail.TransactionInfoId = Convert.ToInt32(transactionInfoId);
                                    }
                                    objpaymentDetail.ReceiptNumber = receiptNumber;
                                    objpaymentDetail.ReceiptShortUrl = receiptShortUrl;
                                    // Always Success at this point, because the declined path
                                    // returned earlier.
                                    objpaymentDetail.PaymentStatus = tlvResult;
                                    objpaymentDetail.TipAmount = paymentRequest.TipAmount ?? 0;
                                    // PaymentMethod is used when present; PaymentMode only when
                                    // PaymentMethod is null.
                                    objpaymentDetail.PaymentMode = paymentRequest.PaymentMethod ?? paymentRequest.PaymentMode;
                                    objpaymentDetail.OrderDiscount = Convert.ToDecimal(paymentRequest.Discount);
                                    objpaymentDetail.TaxAmount = paymentRequest.TaxAmount;
                                    objpaymentDetail.OrderType = paymentRequest.OrderType;
                                    objpaymentDetail.ItemIds = itemIds;
                                    objpaymentDetail.Parent_UserID = Convert.ToInt32(objUser.Parent_UserId);
                                    objpaymentDetail.IsSubUser = Convert.ToBoolean(objUser.IsSubUser);
                                    objpaymentDetail.SplitItemIds = splitItemIds;
                                    objpaymentDetail.IsTipAdjusted = paymentRequest.IsTipAdjusted;
                                    objpaymentDetail.CreatedOn = objUser.UserId;
                                    // This overwrites the Parent_UserID set a few lines up, so the
                                    // stored value is employeId: the parent's id for sub-users,
                                    // the user's own id otherwise.
                                    objpaymentDetail.Parent_UserID = employeId;
                                    if (paymentRequest.TenderType.ToLower() == "cash")
                                    {
                                        // Only cash payments get the fixed RegisterId.
                                        objpaymentDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                    }
                                    // Convert.ToString returns an empty string for a null object,
                                    // so this first condition confirms CardDetail exists before
                                    // its Type is read.
                                    if (!string.IsNullOrEmpty(Convert.ToString(paymentRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(paymentRequest.CardDetail.Type)))
                                    {
                                        objpaymentDetail.Type = Convert.ToString(paymentRequest.CardDetail.Type);
                                    }
                                    objpaymentDetail.IsSubUser = Convert.ToBoolean(objUser.IsSubUser);
                                    dbContext.MobilePaymentDetail.Add(objpaymentDetail);
                                    // The payment row is saved before the invoice totals, so the
                                    // payment listing fetched below already includes it.
                                    dbContext.SaveChanges();

                                    //update invoice dertails
                                    InvoiceDetails invoiceDetails = dbContext.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false).FirstOrDefault();
                                    // The tracked invoice row is fetched again because
                                    // invoiceDetail now holds the request-built object.
                                    // TotalAmount is replaced by the request's total rounded to
                                    // two places, and a missing total stores 0.
                                    invoiceDetails.TotalAmount = Math.Round((paymentRequest.TotalAmount ?? 0), 2);
                                    // Paid amount is the earlier successful total plus this
                                    // payment. Example: 60 already paid plus 25 now gives 85, so
                                    // against a total of 100 the status becomes Due; 40 now gives
                                    // 100, which sets Success and TotalAmountPaid true.
                                    invoiceDetails.PaidAmount = Convert.ToDecimal(totalPaidAmount + Convert.ToDouble(paymentRequest.PaidAmount));
                                    invoiceDetails.Discount = Convert.ToDecimal(paymentRequest.Discount);
                                    invoiceDetails.TaxAmount = paymentRequest.TaxAmount;
                                    invoiceDetails.Parent_UserID = Convert.ToInt32(objUser.Parent_UserId);
                                    // A null or zero ActualTotalAmount in the request keeps the
                                    // stored value.
                                    invoiceDetails.ActualTotalAmount = (paymentRequest.ActualTotalAmount) != null && (paymentRequest.ActualTotalAmount) != 0 ? paymentRequest.ActualTotalAmount : Convert.ToDouble(invoiceDetails.ActualTotalAmount);
                                    if (Convert.ToDouble(invoiceDetails.TotalAmount) <= Convert.ToDouble(invoiceDetails.PaidAmount))
                                    {
                                        invoiceDetails.PaymentStatus = MessageLog.Success.ToString();
                                        invoiceDetails.TotalAmountPaid = true;
                                    }
                                    else
                                    {
                                        invoiceDetails.PaymentStatus = MessageLog.Due.ToString();
                                        invoiceDetails.TotalAmountPaid = false;
                                    }
                                    dbContext.SaveChanges();


                                    if (paymentRequest.OrderDiscounts != null)
                                    {
                                        // The reply's order discounts are reloaded from the
                                        // database, so they include discounts saved by earlier
                                        // payments and carry their database IDs.
                                        paymentRequest.OrderDiscounts = dbContext.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).Select(x =>
                                                             new OrderDiscount
                                                             {
                                                                 ID = x.ID,
                                                                 Discount = x.Discount,
                                                                 Price = x.Price,
                                                                 Amount = x.amount,
                                                                 DollarOrPercent = x.dollarOrPercent,
                                                                 InvoiceId = x.InvoiceId,
                                                                 CustomDiscount = x.CustomDiscount
                                                             }).ToList();
                                    }
                                    //get payment details
                                    paymentDetails = GetPaymentDetailByUSP(paymentRequest.InvoiceNumber, dbContext);
                                    // GetPaymentDetailByUSP returns every payment of the invoice.
                                    // The loop fills split details for each payment that lists
                                    // split ids.
                                    response.PaymentDetails = paymentDetails;
                                    if (response.PaymentDetails != null)
                                    {
                                        foreach (PaymentDetail pymt in response.PaymentDetails)
                                        {
                                            // These are nullable sums: adding a null PaidODAmount
                                            // or PaidTaxAmount makes that running total null for
                                            // the rest of the payment.
                                            Nullable<double> totalTaxAmount = new Nullable<double>(0);
                                            Nullable<double> totalODAmount = new Nullable<double>(0);
                                            Nullable<double> totalSubTotalAmount = new Nullable<double>(0);
                                            if (pymt.SplitItemIds != null)
                                            {
                                                // SplitItemIds is the comma list saved on each
                                                // payment, for example "12,15" gives SplitIDs 12 and
                                                // 15. An entry that fails to parse leaves splID at
                                                // 0.
                                                string[] itemIdList = pymt.SplitItemIds.Split(',');

                                                if (itemIdList.Length > 0)
                                                {
                                                    List<Model.SplitItems> objSplitPaidItemList = new List<Model.SplitItems>();
                                                    for (int i = 0; i < itemIdList.Length; i++)
                                                    {
                                                        int splID = 0;
                                                        int.TryParse(itemIdList[i], out splID);
                                                        MobileItemSplitDetails objSplitPayment = dbContext.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                                        if (objSplitPayment != null)
                                                        {
                                                            // The split's item row, found by ItemId alone,
                                                            // supplies food amount, refund and inventory flags
                                                            // and the stored quantity. LeftQuantityAfterSplit is
                                                            // stored quantity minus paid quantity; for example,
                                                            // 3 minus 1 gives 2.
                                                            MobileItemsDetails objMob = dbContext.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();

                                                            Model.SplitItems objSplitPageItem = new Model.SplitItems()
                                                            {
                                                                ItemID = objSplitPayment.ItemID,
                                                                ItemName = objSplitPayment.ItemName,
                                                                Amount = objSplitPayment.PaidAmount ?? 0,
                                                                FoodAmount = objMob.FoodAmount ?? 0,
                                                                Quantity = objSplitPayment.PaidQuantity,
                                                                ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                IsRefunded = objMob.IsRefunded,
                                                                IsInventoryItem = objMob.IsInventoryItem,
                                                                Category = objMob.Category == null ? string.Empty : objMob.Category,
                                                                LeftQuantityAfterRefund = objMob.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(objMob.LeftQuantityAfterRefund),
                                                                Discount = objSplitPayment.PaidDiscount,
                                                                Modifiers = GetSplitItemModifiersByID(objSplitPayment.SplitID, invoiceDetail.Id, dbContext),
                                                                ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.SplitID, invoiceDetail.Id, dbContext),
                                                                ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, invoiceDetail.Id, dbContext),
                                                                LeftQuantityAfterSplit = objMob.Quantity.HasValue ? (objMob.Quantity - objSplitPayment.PaidQuantity) ?? 0 : 0,
                                                                SplitID = splID,
                                                                PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                PaidODAmount = objSplitPayment.PaidODAmount
                                                            };

                                                            objSplitPaidItemList.Add(objSplitPageItem);

                                                            // Per-payment totals; for example, two splits with
                                                            // PaidAmount 10 and 15 give PaidSubtotalAmount 25.
                                                            totalODAmount = totalODAmount + objSplitPayment.PaidODAmount;
                                                            totalTaxAmount = totalTaxAmount + objSplitPayment.PaidTaxAmount;
                                                            totalSubTotalAmount = totalSubTotalAmount + Convert.ToDouble(objSplitPageItem.Amount);

                                                            // Each split that has order discount rows replaces
                                                            // the payment's SplitOrderDiscounts list. After the
                                                            // loop, the list holds the rows of the last such
                                                            // split.
                                                            List<MobileSplitOrderDiscount> lstSplitOrderDiscount = dbContext.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();

                                                            if (lstSplitOrderDiscount != null && lstSplitOrderDiscount.Count > 0)
                                                            {
                                                                pymt.SplitOrderDiscounts = lstSplitOrderDiscount.Select(x => new Model.SplitOrderDiscount()
                                                                {
                                                                    Discount = x.Discount,
                                                                    Price = x.Price,
                                                                    InvoiceId = x.InvoiceId,
                                                                    Amount = x.amount,
                                                                    DollarOrPercent = x.dollarOrPercent,
                                                                    ItemId = x.ItemID ?? 0,
                                                                    SplitId = x.SplitID ?? 0,
                                                                    CustomDiscount = x.CustomDiscount
                                                                }).ToList();
                                                            }


                                                        }

                                                    }

                                                    // Assigned only for payments with non-null
                                                    // SplitItemIds; other payments keep the values the
                                                    // stored procedure returned.
                                                    pymt.PaidODAmount = totalODAmount;
                                                    pymt.PaidTaxAmount = totalTaxAmount;
                                                    pymt.PaidSubtotalAmount = totalSubTotalAmount;

                                                    pymt.SplitItems = objSplitPaidItemList;
                                                }
                                            }
                                        }

                                    }


                                    // IssueDate is shifted to the merchant's time zone for the
                                    // mail body. ActualTotalAmount and UserId come from the
                                    // freshly fetched row, since invoiceDetail was built from the
                                    // request.
                                    invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), merchantDetail.MerchantTimeZone);
                                    invoiceDetail.ActualTotalAmount = invoiceDetails.ActualTotalAmount;
                                    invoiceDetail.UserId = invoiceDetails.UserId;


                                    //mailer body
                                    objResponse = GetTransactionDetail(Convert.ToInt32(transactionInfoId));
                                    ErrorLogging.LogInfo("Send response for Mailer Body:");
                                    // Transaction details are loaded with the id parsed from the
                                    // reply, including for redeem, where it is the gift-card
                                    // transaction id. The HTML body combines them with the request
                                    // items and all payment details of the invoice.
                                    string htmlMessage = PopulateMailerBody(invoiceDetail, merchantDetail, paymentRequest.CustomerInfo, paymentRequest.Items, paymentRequest.TenderType, objResponse, paymentDetails, isAppEnableReviewGeneration, isExportInvoice, null, null);
                                    ErrorLogging.LogInfo("Final Response:");
                                    // GenerateResponseForMail produces a new result, replacing the
                                    // one set earlier. The split fields are added to its payload
                                    // afterwards.
                                    result = GenerateResponseForMail(invoiceDetail, paymentRequest.Items, merchantDetail, htmlMessage, emailSentStatus, objResponse, paymentRequest.OrderDiscounts, paymentDetails, isAppEnableReviewGeneration, appName, "");

                                    //add for split response
                                    result.ResponseData.SplitItems = paymentRequest.SplitItems;
                                    // PaidODAmount and PaidTaxAmount are echoed from the request,
                                    // not summed from the splits.
                                    result.ResponseData.PaymentDetails = response.PaymentDetails;
                                    result.ResponseData.PaidODAmount = paymentRequest.PaidODAmount;
                                    result.ResponseData.PaidTaxAmount = paymentRequest.PaidTaxAmount;
                                    result.ResponseData.PaidSubtotalAmount = response.PaidSubtotalAmount;
                                    // Example: subtotal 20, tax 1.6 and OD 2 give PaidItemAmount
                                    // 19.6.
                                    result.ResponseData.PaidItemAmount = response.PaidSubtotalAmount + result.ResponseData.PaidTaxAmount - result.ResponseData.PaidODAmount;
                                    // Example: updated item amounts 30 and 20 give a total of 50;
                                    // with 20 paid in splits, 30 remains.
                                    result.ResponseData.RemainingSplitItemAmount = total - response.PaidSubtotalAmount;
                                }
                                else
                                {
                                    // The user lookup found nothing, so no receipt was made and no
                                    // payment was sent.
                                    result.Message = GenericHandler.GetResourceValue("invalidUser", emailSentStatus);
                                    result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                                }
                            }
                            else
                            {
                                // The invoice is already fully paid, so no new payment is taken.
                                result.Message = GenericHandler.GetResourceValue("PaymentCompleted", emailSentStatus);
                                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                            }
                        }
                        else
                        {
                            // No live invoice has this number.
                            result.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", emailSentStatus);
                            result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure after the context opens, such as a malformed reply, a short
                        // card number or a save error, is logged and reported as
                        // SplitPaymentFailed. Rows already saved stay saved.
                        ErrorLogging.LogError(ex);
                        result.Message = GenericHandler.GetResourceValue("SplitPaymentFailed", emailSentStatus);
                        result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                    }
                }


            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as creating or disposing the
                // context.
                result.Message = GenericHandler.GetResourceValue("SplitPaymentFailed", emailSentStatus);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                result.Status = GenericHandler.GetResourceValue("Failed", emailSentStatus);
                ErrorLogging.LogError(ex);
            }
            // Every path reports its outcome through result; only the declined path returns early.
            return result;
        }
    }
}
