/*
 * Refunds the full paid amount of one recorded invoice payment, choosing a route by how that
 * payment was made. RefundByAmount resolves the caller to a parent merchant and loads the invoice
 * and the matching payment. It rejects empty, zero, voided or already refunded payments, then
 * picks a cash, card, gift card or ACH route. Cash, card and gift card refunds go through
 * GenericHandler.SendToServer and share one parser for the '&'-separated key=value reply. ACH
 * refunds call a separate DLDetails class and finish inside their own case. Each successful path
 * adds a refund payment row, updates invoice totals and status, marks the original payment
 * refunded and commits one database transaction.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using BerTlv;
using MobileApp.Model;
using MobileApp.Utility;
using ACHProfitStar.ModelAch;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region "RefundByAmount"

        /// <summary>
        /// StatusCode is statusCodeSuccess only when a refund row was written and the transaction
        /// committed. Every other outcome sets statusCodeFailed, with a localized message or the
        /// gateway's own status text. The amount refunded is always the original payment's
        /// PaidAmount; no amount is taken from the request. All database work uses one context and
        /// one DbContextTransaction, so the refund row, the invoice update and the original-payment
        /// flag are kept together or dropped together. Early validation returns leave the using
        /// block without calling Commit, so nothing they touched is kept.
        /// </summary>
        public TransactionRefundResponse RefundByAmount(TransactionRefundRequest transactionRefundRequest)
        {
            // Request and response holders shared by the switch branches below. Each branch fills
            // only the ones it needs. The block after the switch then reads csResult,
            // objTransactionInfoStatus and the payment objects, whichever branch filled them.
            GiftCardRequest GiftCardRequest = new GiftCardRequest();
            TransactionRefundResponse transactionRefundResponse = new TransactionRefundResponse();
            TransactionRequest TransactionRequest = new TransactionRequest();
            TransactionResponseModel TransactionResponse = new TransactionResponseModel();
            TransactionInfoStatus objTransactionInfoStatus = new TransactionInfoStatus();
            MerchantInfo merchantDetail = new MerchantInfo();

            // objMobilePaymentDetail becomes the new refund row added on success. objPaymentDetail
            // is replaced by the original payment loaded from the database, and that payment is
            // later flagged IsRefundedByAmount.
            MobilePaymentDetail objMobilePaymentDetail = new MobilePaymentDetail();
            MobilePaymentDetail objPaymentDetail = new MobilePaymentDetail();

            List<Items> lstItems = new List<Items>();
            CashReceiptResponseData objCashReceiptResponseData = new CashReceiptResponseData();
            // userLanguage starts empty and is set only once the caller's user row is found.
            // Messages built before that point, including the invalid user reply and the outer
            // catch, are resolved without a user-specific language.
            String userLanguage = string.Empty;
            int parentUserId = 0;
            string referenceNumber = string.Empty;
            // Scratch arrays for gateway replies. param holds the '&'-separated fields, and the
            // other arrays hold one field split on '='. Every branch that parses csResult
            // reassigns them, so they reflect only the latest parse.
            String[] responseParam1 = null; String[] responseStatusCode = null; String[] responseStatus = null; String[] param = null;

            TransactionInfo objTransactionInfo = new TransactionInfo();
            String csResult = string.Empty;
            // ID receives the key of the ACH refund record when one is found. It is read only when
            // building the ACH refund payment row.
            long ID = 0;
            string receiptNumber = string.Empty;
            string paymentMethod = string.Empty;
            string EMVTagData = string.Empty;
            string shortedreceiptUrl = string.Empty;
            string shortenedurl = string.Empty;
            string cardNumber = string.Empty;
            string track2Data = string.Empty;
            try
            {
                // Every SaveChanges below runs inside this transaction. Only the Commit calls on
                // the two success paths make that work permanent. A Rollback, an exception, or
                // leaving the using block without Commit discards it. The gateway requests are
                // sent while this transaction is open.
                using (MobileApp_Entities ef = new MobileApp_Entities())
                {
                    using (DbContextTransaction tranCashsaleScope = ef.Database.BeginTransaction())
                    {
                        try
                        {
                            // The stored procedure looks the caller up by login name and
                            // ParentUserId, and only the first row is used. With no row, the
                            // method skips straight to the invalidUser reply at the end of this
                            // if.
                            var userDetails = ef.usp_MultipleMobileMerchantIdByEmailId(transactionRefundRequest.LoggedInUserName, transactionRefundRequest.ParentUserId).FirstOrDefault();
                            if (userDetails != null)
                            {
                                // The language is resolved from the caller's own UserId and
                                // sub-user flag. It is used for every localized Status and Message
                                // set afterwards.
                                userLanguage = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                                // Sub-users work on their parent's data. For a sub-user with
                                // UserId 42 and Parent_UserId 7, parentUserId becomes 7 and
                                // SubUserId becomes 42; SubUserId is later sent as EmployeeId. A
                                // main user with UserId 7 gets parentUserId 7, and SubUserId keeps
                                // whatever the request carried. A null UserId becomes 0.
                                if (userDetails.IsSubUser == true)
                                {
                                    parentUserId = System.Convert.ToInt32(userDetails.Parent_UserId);
                                    transactionRefundRequest.SubUserId = userDetails.UserId ?? 0;
                                }
                                else
                                {
                                    parentUserId = userDetails.UserId ?? 0;
                                }

                                // A blank or whitespace invoice number skips all refund work and
                                // returns InvalidInvoiceNumber.
                                if (!string.IsNullOrWhiteSpace(transactionRefundRequest.InvoiceNumber))
                                {
                                    // Merchant details of the parent account supply the user id,
                                    // merchant id, terminal id, first name, email and zip code
                                    // copied into the gateway requests.
                                    merchantDetail = GetMerchantDetails(parentUserId, false);
                                    // The invoice is found by number alone. The payment must match
                                    // the invoice number, the receipt number and the parent user.
                                    // If either row is missing, the request fails with
                                    // ModuleNotFound. Both entities stay tracked by the context,
                                    // so fields assigned to them later are written by the next
                                    // SaveChanges.
                                    InvoiceDetails objInvoiceDetail = ef.InvoiceDetails.Where(x => x.InvoiceNumber == transactionRefundRequest.InvoiceNumber).FirstOrDefault();

                                    objPaymentDetail = ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && x.ReceiptNumber == transactionRefundRequest.ReceiptNumber && x.Parent_UserID == parentUserId).FirstOrDefault();
                                    if (objInvoiceDetail != null && objPaymentDetail != null)
                                    {
                                        // Validation runs in a fixed order and stops at the first
                                        // failure. It checks for a missing TenderType, then a
                                        // missing PaymentMode (both reported as EmptyPaymentMode),
                                        // then a PaidAmount of zero or less. Next come a payment
                                        // already flagged IsRefundedByAmount, and finally a
                                        // PaymentStatus equal to voided in any letter case.
                                        if (string.IsNullOrEmpty(objPaymentDetail.TenderType))
                                        {
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("EmptyPaymentMode", userLanguage);
                                            return transactionRefundResponse;
                                        }
                                        else if (string.IsNullOrEmpty(objPaymentDetail.PaymentMode))
                                        {
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("EmptyPaymentMode", userLanguage);
                                            return transactionRefundResponse;
                                        }
                                        else if (objPaymentDetail.PaidAmount <= 0)
                                        {
                                            // On the zero amount check, Status is the enum name
                                            // from MessageLog rather than a localized word; the
                                            // other checks use the localized Failed text.
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("ZeroAmount", userLanguage);
                                            return transactionRefundResponse;
                                        }

                                        else if (objPaymentDetail.IsRefundedByAmount == true)
                                        {
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyRefunded", userLanguage);
                                            return transactionRefundResponse;
                                        }
                                        else if (!string.IsNullOrEmpty(objPaymentDetail.PaymentStatus) && objPaymentDetail.PaymentStatus.ToLower().Equals("voided"))
                                        {
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyVoid", userLanguage);
                                            return transactionRefundResponse;
                                        }
                                        // Totals cover every non-failed payment row of the
                                        // invoice. PaidAmount sums rows whose TenderType is not
                                        // refund, and TotalRefundedAmount sums the refund rows.
                                        // With payments of 60 and 40 and one earlier refund of 40,
                                        // the totals are 100 and 40, so the refund goes on. Once
                                        // refunds reach 100, AlreadyRefunded is returned.
                                        // Convert.ToDecimal turns a null sum into 0.
                                        decimal PaidAmount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && !(x.TenderType.ToLower().Equals("refund"))).Sum(x => x.PaidAmount));
                                        decimal TotalRefundedAmount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && (x.TenderType.ToLower().Equals("refund"))).Sum(x => x.PaidAmount));
                                        if (TotalRefundedAmount >= PaidAmount)
                                        {
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyRefunded", userLanguage);
                                            return transactionRefundResponse;
                                        }

                                        // The invoice's order-level discounts are copied into
                                        // objCashReceiptResponseData, with a null Price read as 0.
                                        // An invoice without discounts leaves OrderDiscounts
                                        // unset.
                                        List<MobileOrderDiscount> lstMobileOrderDiscount = ef.MobileOrderDiscount.Where(x => x.InvoiceId == objInvoiceDetail.Id).ToList();
                                        if (lstMobileOrderDiscount != null && lstMobileOrderDiscount.Count > 0)
                                        {
                                            objCashReceiptResponseData.OrderDiscounts = lstMobileOrderDiscount.Select(x => new OrderDiscount { Discount = x.Discount, Price = x.Price ?? 0, InvoiceId = x.InvoiceId, Amount = x.amount, DollarOrPercent = x.dollarOrPercent, CustomDiscount = x.CustomDiscount }).ToList();
                                        }

                                        // A gift card QR code in the request forces the redeem
                                        // route, whatever the stored payment says.
                                        if (!string.IsNullOrEmpty(transactionRefundRequest.GiftCardQRCode))
                                        {
                                            paymentMethod = "redeem";
                                        }
                                        else
                                        {
                                            // Otherwise the route starts as the lowercased stored
                                            // TenderType and is then overridden by PaymentMode,
                                            // case-insensitively. creditcard, debitcard, credit
                                            // and card map to emv; giftcard maps to redeem; ach
                                            // maps to ach. With TenderType Cash and PaymentMode
                                            // Cash, the route stays cash.
                                            paymentMethod = objPaymentDetail.TenderType.ToLower().ToString();
                                            if (objPaymentDetail.PaymentMode.ToLower().Equals("creditcard") || objPaymentDetail.PaymentMode.ToLower().Equals("debitcard") || objPaymentDetail.PaymentMode.ToLower().Equals("credit") || objPaymentDetail.PaymentMode.ToLower().Equals("card"))
                                            {
                                                paymentMethod = "emv";
                                            }
                                            else if (objPaymentDetail.PaymentMode.ToLower().Equals("giftcard"))
                                            {
                                                paymentMethod = "redeem";
                                            }
                                            else if (objPaymentDetail.PaymentMode.ToLower().Equals("ach"))
                                            {
                                                paymentMethod = "ach";
                                            }
                                            // For an invoice whose own TenderType is invoice,
                                            // PaymentMode decides the route outright. creditcard,
                                            // debitcard and credit give emv, giftcard gives
                                            // redeem, ach gives ach, and any other mode is used
                                            // lowercased. So PaymentMode Cash on such an invoice
                                            // gives cash.
                                            if (!string.IsNullOrEmpty(objInvoiceDetail.TenderType) && objInvoiceDetail.TenderType.ToLower().Equals("invoice"))
                                            {
                                                if (objPaymentDetail.PaymentMode.ToLower().Equals("creditcard") || objPaymentDetail.PaymentMode.ToLower().Equals("debitcard") || objPaymentDetail.PaymentMode.ToLower().Equals("credit"))
                                                {

                                                    paymentMethod = "emv";
                                                }
                                                else if (objPaymentDetail.PaymentMode.ToLower().Equals("giftcard"))
                                                {
                                                    paymentMethod = "redeem";
                                                }
                                                else if (objPaymentDetail.PaymentMode.ToLower().Equals("ach"))
                                                {
                                                    paymentMethod = "ach";
                                                }
                                                else
                                                {
                                                    paymentMethod = objPaymentDetail.PaymentMode.ToLower().ToString();
                                                }
                                            }
                                        }

                                        // Each case either returns a finished response itself or
                                        // leaves its gateway reply in csResult for the shared
                                        // parsing after the switch. A route matching no case, such
                                        // as cheque, ends with TenderTypeNotValid.
                                        switch (paymentMethod)
                                        {
                                            case "cash":
                                                // Cash refunds need the original TransactionInfo row
                                                // for its system trace and AID. Without that row
                                                // nothing is sent, csResult stays unset, and the
                                                // method ends in the empty-reply branch after the
                                                // switch.
                                                objTransactionInfo = ef.TransactionInfo.Where(x => x.TransactionID == objPaymentDetail.TransactionInfoId).FirstOrDefault();
                                                if (objTransactionInfo != null)
                                                {
                                                    TransactionRequest.UserID = merchantDetail.UserId;
                                                    // The amount is the whole original payment,
                                                    // converted from decimal to double; the request
                                                    // carries no separate refund amount.
                                                    TransactionRequest.TransactionAmount = System.Convert.ToDouble(objPaymentDetail.PaidAmount);
                                                    TransactionRequest.MID = merchantDetail.MerchantId;
                                                    TransactionRequest.TID = merchantDetail.TerminalId;
                                                    TransactionRequest.UserSystemTrace = objTransactionInfo.SystemTrace;
                                                    TransactionRequest.FirstName = merchantDetail.FirstName;
                                                    TransactionRequest.EMailId = merchantDetail.EmailId;
                                                    TransactionRequest.MessageType = 3;
                                                    TransactionRequest.AID = objTransactionInfo.AID;
                                                    TransactionRequest.InvoiceNumber = transactionRefundRequest.InvoiceNumber;
                                                    // IsIVULotoIDGenerate mirrors whether the original
                                                    // transaction had a positive IVULotoID; the same
                                                    // rule is used in the card path.
                                                    if (objTransactionInfo.IVULotoID > 0)
                                                    {
                                                        TransactionRequest.IsIVULotoIDGenerate = true;
                                                    }
                                                    else
                                                    {
                                                        TransactionRequest.IsIVULotoIDGenerate = false;
                                                    }
                                                    // AuthCode is sent blank. IsRetail, DeviceModel and
                                                    // EmployeeId come from the refund request and the
                                                    // resolved sub-user.
                                                    TransactionRequest.AuthCode = string.Empty;
                                                    TransactionRequest.IsRetail = transactionRefundRequest.IsRetail;
                                                    TransactionRequest.DeviceModel = transactionRefundRequest.DeviceType;
                                                    TransactionRequest.EmployeeId = transactionRefundRequest.SubUserId;

                                                    // JavaScriptSerializer is used only for the log
                                                    // line, which wraps the string in JSON quotes.
                                                    // SendToServer receives the plain formatted string,
                                                    // routed by the lowercased PaymentMode, with true as
                                                    // its third argument.
                                                    string formattedCashRequest = GenericHandler.GetFormattedTransactionRequest(TransactionRequest);
                                                    ErrorLogging.LogInfo("RefundByAmount Request for CashTransaction:" + (new JavaScriptSerializer()).Serialize(formattedCashRequest));
                                                    csResult = GenericHandler.SendToServer(formattedCashRequest, objPaymentDetail.PaymentMode.ToString().ToLower(), true);
                                                    ErrorLogging.LogInfo("RefundByAmount Response for CashTransaction:" + (new JavaScriptSerializer()).Serialize(csResult));
                                                }
                                                break;
                                            case "emv":
                                                // Card refunds also need the original
                                                // TransactionInfo. When none is found, nothing is
                                                // sent and the empty-reply branch after the switch
                                                // handles the result.
                                                objTransactionInfo = ef.TransactionInfo.Where(x => x.TransactionID == objPaymentDetail.TransactionInfoId).FirstOrDefault();
                                                if (objTransactionInfo != null)
                                                {
                                                    // When card details arrive and their CardType is
                                                    // anything but debit, the refund reuses the card
                                                    // stored with the original transaction. The account
                                                    // number and expiry are decrypted from
                                                    // TransactionInfo, so no card data from the request
                                                    // is used. CardType must not be null here, because
                                                    // ToLower on null throws into the catch. This path
                                                    // leaves the switch directly.
                                                    if (!(object.Equals(transactionRefundRequest.CardDetail, null)) && transactionRefundRequest.CardDetail.CardType.ToLower() != "debit")
                                                    {
                                                        TransactionRequest.UserID = merchantDetail.UserId;
                                                        TransactionRequest.TransactionAmount = System.Convert.ToDouble(objPaymentDetail.PaidAmount);
                                                        TransactionRequest.MID = merchantDetail.MerchantId;
                                                        TransactionRequest.TID = merchantDetail.TerminalId;
                                                        TransactionRequest.UserSystemTrace = objTransactionInfo.SystemTrace;
                                                        TransactionRequest.CardNumber = EncryptManager.Decrypt(Convert.ToString(objTransactionInfo.AccountNumber));
                                                        TransactionRequest.ExpiryDate = EncryptManager.Decrypt(Convert.ToString(objTransactionInfo.CardExpiryDate));
                                                        TransactionRequest.CardType = objTransactionInfo.ActualCardType;
                                                        // Entry mode maps case-insensitively: mag_swipe to
                                                        // MAGSTRIPEINPUT, chip to CHIPINPUT, emvctls to
                                                        // EMVCTLS and msrctls to MSRCTLS. Any other value,
                                                        // including empty or null, maps to MAGSTRIPEINPUT.
                                                        TransactionRequest.Type = (!string.IsNullOrEmpty(objTransactionInfo.CardEntryMode)) ? (objTransactionInfo.CardEntryMode.ToLower() == "mag_swipe") ? (int)MobileAppStaticValue.CardInputType.MAGSTRIPEINPUT : (objTransactionInfo.CardEntryMode.ToLower() == "chip") ? (int)MobileAppStaticValue.CardInputType.CHIPINPUT : (objTransactionInfo.CardEntryMode.ToLower() == "emvctls") ? (int)MobileAppStaticValue.CardInputType.EMVCTLS : (objTransactionInfo.CardEntryMode.ToLower() == "msrctls") ? (int)MobileAppStaticValue.CardInputType.MSRCTLS : (int)MobileAppStaticValue.CardInputType.MAGSTRIPEINPUT : (int)MobileAppStaticValue.CardInputType.MAGSTRIPEINPUT;
                                                        TransactionRequest.FirstName = merchantDetail.FirstName;
                                                        TransactionRequest.EMailId = merchantDetail.EmailId;
                                                        TransactionRequest.MessageType = 3;
                                                        // Only this stored-card request carries the merchant
                                                        // zip code; the other card paths leave request
                                                        // building to
                                                        // SetTransactionRequestValueForRefundCardTransaction.
                                                        TransactionRequest.ZipCode = merchantDetail.MerchantZipCode;
                                                        TransactionRequest.AID = objTransactionInfo.AID;
                                                        TransactionRequest.InvoiceNumber = transactionRefundRequest.InvoiceNumber;
                                                        if (objTransactionInfo.IVULotoID > 0)
                                                        {
                                                            TransactionRequest.IsIVULotoIDGenerate = true;
                                                        }
                                                        else
                                                        {
                                                            TransactionRequest.IsIVULotoIDGenerate = false;
                                                        }
                                                        TransactionRequest.IsRetail = transactionRefundRequest.IsRetail;
                                                        TransactionRequest.DeviceModel = transactionRefundRequest.DeviceType;
                                                        TransactionRequest.EmployeeId = transactionRefundRequest.SubUserId;
                                                        string formattedCashRequest = GenericHandler.GetFormattedTransactionRequest(TransactionRequest);
                                                        // Only a label is logged for this request, unlike
                                                        // the cash and gift card paths. The reply is still
                                                        // serialized into the log in full.
                                                        ErrorLogging.LogInfo("RefundByAmount Request for Card Transaction");
                                                        csResult = GenericHandler.SendToServer(formattedCashRequest, objPaymentDetail.PaymentMode.ToString().ToLower(), true);
                                                        ErrorLogging.LogInfo("RefundByAmount Response for Card Transaction:" + (new JavaScriptSerializer()).Serialize(csResult));
                                                        break;
                                                    }
                                                    //SWIPED
                                                    if (!object.Equals(transactionRefundRequest.CardDetail, null) && transactionRefundRequest.CardDetail.Type == 0 && !object.Equals(transactionRefundRequest.CardDetail, null) && !string.IsNullOrEmpty(transactionRefundRequest.CardDetail.Track2Data))
                                                    {
                                                        // This is the Type 0 path with Track2Data present.
                                                        // ConvertIntoTrack2Data turns the request's track
                                                        // data into a string, and the text before its first
                                                        // '=' is taken as the card number, so AAAA=BBBB
                                                        // gives AAAA. With no '=', the whole string is used.
                                                        // The number is also written to the tracked invoice,
                                                        // and it is stored only if a later SaveChanges runs.
                                                        track2Data = ConvertIntoTrack2Data(transactionRefundRequest.CardDetail.Track2Data);

                                                        string[] strCardArray = track2Data.Split('=');
                                                        cardNumber = strCardArray[0].ToString();
                                                        objInvoiceDetail.CardNumber = cardNumber;

                                                        // ExpiryDate is cleared on the request object before
                                                        // that object is passed to
                                                        // SetTransactionRequestValueForRefundCardTransaction.
                                                        // The builder also receives the original
                                                        // transaction, payment, merchant, track data and
                                                        // EMVTagData.
                                                        transactionRefundRequest.CardDetail.ExpiryDate = string.Empty;

                                                        TransactionRequest = SetTransactionRequestValueForRefundCardTransaction(transactionRefundRequest, objTransactionInfo, objPaymentDetail, merchantDetail, track2Data, EMVTagData);

                                                        // A card number starting with '3' overrides the
                                                        // builder's CardNumber with the raw number and
                                                        // blanks EMailId. The same override is repeated in
                                                        // the other two card paths.
                                                        if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                                        {
                                                            TransactionRequest.CardNumber = cardNumber;
                                                            TransactionRequest.EMailId = "";
                                                        }

                                                        string formattedCardRequest2 = GenericHandler.GetFormattedTransactionRequest(TransactionRequest);
                                                        ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                        // Card refunds are sent on the CreditCardC route,
                                                        // with the invoice's IsRetail flag as the third
                                                        // argument instead of the fixed true used by the
                                                        // cash path.
                                                        csResult = GenericHandler.SendToServer(formattedCardRequest2, MobileAppStaticValue.CreditCardC, Convert.ToBoolean(objInvoiceDetail.IsRetail));
                                                        ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + (new JavaScriptSerializer()).Serialize(csResult));

                                                        // The reply is read as k0=v0&k1=v1&...: field 0's
                                                        // value becomes the status code and field 1's the
                                                        // status. If there are fewer than two fields, or a
                                                        // field has no '=', the indexing throws and the
                                                        // catch rolls back.
                                                        param = csResult.Split('&');
                                                        responseStatusCode = param[0].ToString().Split('=');
                                                        responseStatus = param[1].ToString().Split('=');

                                                        param = csResult.Split('&');
                                                        responseStatusCode = param[0].ToString().Split('=');
                                                        responseStatus = param[1].ToString().Split('=');

                                                        // FirstDataResponse is taken from the value of field
                                                        // 25, and only when the reply has at least 26
                                                        // fields.
                                                        if (param.Count() > 25 && param[25] != null)
                                                        {
                                                            responseParam1 = Convert.ToString(param[25]).Split('=');
                                                            TransactionResponse.FirstDataResponse = Convert.ToString(responseParam1[1]);
                                                        }
                                                        objTransactionInfoStatus.StatusCode = responseStatusCode[1].ToString();
                                                        objTransactionInfoStatus.Status = responseStatus[1].ToString();

                                                        // The code debitReversalStatusCodeSuccess is
                                                        // rewritten to statusCodeSuccess on
                                                        // objTransactionInfoStatus.
                                                        if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                                        {
                                                            objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                        }
                                                    }

                                                    //ICCDATA
                                                    if (!object.Equals(transactionRefundRequest.CardDetail, null) && transactionRefundRequest.CardDetail.Type == 1 && !object.Equals(transactionRefundRequest.CardDetail, null) && !string.IsNullOrEmpty(transactionRefundRequest.CardDetail.ICData))
                                                    {
                                                        ICollection<Tlv> tlvs;
                                                        // This is the Type 1 path with ICData. The chip data
                                                        // is parsed as BER-TLV, and a parse failure returns
                                                        // Transaction Declined at once, leaving the
                                                        // transaction uncommitted.
                                                        try
                                                        {
                                                            tlvs = Tlv.ParseTlv(transactionRefundRequest.CardDetail.ICData.ToString());
                                                        }
                                                        catch
                                                        {
                                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                            transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                                            transactionRefundResponse.Message = "Transaction Declined";
                                                            return transactionRefundResponse;
                                                        }
                                                        var Tlvs = tlvs;
                                                        // Track 2 data comes from the request's Track2Data
                                                        // field, not from the parsed TLVs. The card number
                                                        // is cut from it the same way as in the swipe path.
                                                        track2Data = ConvertIntoTrack2Data(transactionRefundRequest.CardDetail.Track2Data);

                                                        string[] strCardArray = track2Data.Split('=');
                                                        cardNumber = strCardArray[0].ToString();
                                                        objInvoiceDetail.CardNumber = cardNumber;

                                                        // EMVTagData is filled from the first TLV whose
                                                        // HexTag equals tag4F. Only when that tag is present
                                                        // but its value is empty does the code try tag9F06,
                                                        // then tag84. With no tag4F entry at all, EMVTagData
                                                        // keeps its initial value.
                                                        if (Tlvs != null)
                                                        {
                                                            var AID = Tlvs.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();

                                                            if (!object.Equals(AID, null))
                                                            {
                                                                EMVTagData = Convert.ToString(AID.HexValue);

                                                                if (string.IsNullOrEmpty(EMVTagData))
                                                                {
                                                                    var tag9F06 = Tlvs.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                                    if (!object.Equals(tag9F06, null))
                                                                    {
                                                                        EMVTagData = Convert.ToString(tag9F06.HexValue);
                                                                    }

                                                                    if (string.IsNullOrEmpty(EMVTagData))
                                                                    {
                                                                        var tag84 = Tlvs.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                                        if (!object.Equals(tag84, null))
                                                                        {
                                                                            EMVTagData = Convert.ToString(tag84.HexValue);
                                                                        }
                                                                    }


                                                                }
                                                            }
                                                        }
                                                        transactionRefundRequest.CardDetail.ExpiryDate = string.Empty;

                                                        // Card type follows PinKSN. With no PinKSN the card
                                                        // is set to Credit, and with a PinKSN and Type 1 it
                                                        // is set to Debit. The value is written on the
                                                        // request object handed to the builder.
                                                        if (string.IsNullOrEmpty(transactionRefundRequest.CardDetail.PinKSN))
                                                        {
                                                            transactionRefundRequest.CardDetail.CardType = "Credit";
                                                        }
                                                        if (transactionRefundRequest.CardDetail.Type == 3 && string.IsNullOrEmpty(transactionRefundRequest.CardDetail.PinKSN))
                                                        {
                                                            transactionRefundRequest.CardDetail.CardType = "Credit";
                                                        }
                                                        else if (transactionRefundRequest.CardDetail.Type == 3 && !string.IsNullOrEmpty(transactionRefundRequest.CardDetail.PinKSN))
                                                        {
                                                            transactionRefundRequest.CardDetail.CardType = "Debit";
                                                        }
                                                        else if (transactionRefundRequest.CardDetail.Type == 1 && !string.IsNullOrEmpty(transactionRefundRequest.CardDetail.PinKSN))
                                                        {
                                                            transactionRefundRequest.CardDetail.CardType = "Debit";
                                                        }

                                                        // As in the swipe path, the request is built from
                                                        // the converted track data and EMVTagData, then the
                                                        // '3' override is applied.
                                                        TransactionRequest = SetTransactionRequestValueForRefundCardTransaction(transactionRefundRequest, objTransactionInfo, objPaymentDetail, merchantDetail, track2Data, EMVTagData);

                                                        if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                                        {
                                                            TransactionRequest.CardNumber = cardNumber;
                                                            TransactionRequest.EMailId = "";
                                                        }

                                                        string formattedCardRequest2 = GenericHandler.GetFormattedTransactionRequest(TransactionRequest);
                                                        ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                        // The send, logging and reply parsing below match
                                                        // the swipe path step for step, including the
                                                        // 26-field check and the rewrite of the debit
                                                        // reversal code.
                                                        csResult = GenericHandler.SendToServer(formattedCardRequest2, MobileAppStaticValue.CreditCardC, Convert.ToBoolean(objInvoiceDetail.IsRetail));
                                                        ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + (new JavaScriptSerializer()).Serialize(csResult));

                                                        param = csResult.Split('&');
                                                        responseStatusCode = param[0].ToString().Split('=');
                                                        responseStatus = param[1].ToString().Split('=');
                                                        if (param.Count() > 25 && param[25] != null)
                                                        {
                                                            responseParam1 = Convert.ToString(param[25]).Split('=');
                                                            TransactionResponse.FirstDataResponse = Convert.ToString(responseParam1[1]);
                                                        }

                                                        objTransactionInfoStatus.StatusCode = responseStatusCode[1].ToString();
                                                        objTransactionInfoStatus.Status = responseStatus[1].ToString();

                                                        if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                                        {
                                                            objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                        }
                                                    }

                                                    // The third card path needs CardDetail with Type 2
                                                    // and ICData; otherwise the case ends here. The
                                                    // swipe and chip paths above also stop here, because
                                                    // their Type is 0 or 1, and leave csResult for the
                                                    // shared parser.
                                                    if (object.Equals(transactionRefundRequest.CardDetail, null) || transactionRefundRequest.CardDetail.Type != 2 || object.Equals(transactionRefundRequest.CardDetail, null) || string.IsNullOrEmpty(transactionRefundRequest.CardDetail.ICData))
                                                    {
                                                        break;
                                                    }
                                                    // Unlike the Type 1 path, a TLV parse failure here
                                                    // is not caught locally. It throws into the catch
                                                    // below, which rolls back and returns
                                                    // ModuleNotFound.
                                                    ICollection<Tlv> Tlvs1 = Tlv.ParseTlv(transactionRefundRequest.CardDetail.ICData.ToString());

                                                    // The converted track data is kept in
                                                    // keyedTrack2Data. Its text before the first '='
                                                    // becomes the card number and is written to the
                                                    // invoice.
                                                    string keyedTrack2Data = ConvertIntoTrack2Data(transactionRefundRequest.CardDetail.Track2Data);

                                                    string[] strCardArray1 = keyedTrack2Data.Split('=');
                                                    cardNumber = strCardArray1[0].ToString();
                                                    objInvoiceDetail.CardNumber = cardNumber;

                                                    // The tag fallback is the same as in the Type 1
                                                    // path: tag9F06 and then tag84 are tried only when a
                                                    // tag4F entry exists with an empty value.
                                                    var AID1 = Tlvs1.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();
                                                    if (!object.Equals(AID1, null))
                                                    {
                                                        EMVTagData = Convert.ToString(AID1.HexValue);
                                                        if (string.IsNullOrEmpty(EMVTagData))
                                                        {
                                                            var tag9F061 = Tlvs1.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                            if (!object.Equals(tag9F061, null))
                                                            {
                                                                EMVTagData = Convert.ToString(tag9F061.HexValue);
                                                            }

                                                            if (string.IsNullOrEmpty(EMVTagData))
                                                            {
                                                                var tag841 = Tlvs1.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                                if (!object.Equals(tag841, null))
                                                                {
                                                                    EMVTagData = Convert.ToString(tag841.HexValue);
                                                                }
                                                            }

                                                        }
                                                    }

                                                    transactionRefundRequest.CardDetail.ExpiryDate = string.Empty;

                                                    ErrorLogging.LogInfo("Track2Data from ICData :: " + track2Data);
                                                    // The request is built from keyedTrack2Data, and
                                                    // InvoiceNumber is then set explicitly from the
                                                    // refund request.
                                                    TransactionRequest = SetTransactionRequestValueForRefundCardTransaction(transactionRefundRequest, objTransactionInfo, objPaymentDetail, merchantDetail, keyedTrack2Data, EMVTagData);
                                                    TransactionRequest.InvoiceNumber = transactionRefundRequest.InvoiceNumber;

                                                    if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                                    {
                                                        TransactionRequest.CardNumber = cardNumber;
                                                        TransactionRequest.EMailId = "";
                                                    }

                                                    string formattedCardRequest = GenericHandler.GetFormattedTransactionRequest(TransactionRequest);
                                                    ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                    ErrorLogging.LogInfo("Send Transaction Request Data to Emv Server:");
                                                    // Only labels are logged around this send. The reply
                                                    // is parsed and the debit reversal code rewritten
                                                    // the same way as in the other card paths.
                                                    csResult = GenericHandler.SendToServer(formattedCardRequest, MobileAppStaticValue.CreditCardC, Convert.ToBoolean(objInvoiceDetail.IsRetail));
                                                    ErrorLogging.LogInfo("Send Transaction Response Data to Emv Server:");

                                                    param = csResult.Split('&');
                                                    responseStatusCode = param[0].ToString().Split('=');
                                                    responseStatus = param[1].ToString().Split('=');
                                                    if (param.Count() > 25 && param[25] != null)
                                                    {
                                                        responseParam1 = Convert.ToString(param[25]).Split('=');
                                                        TransactionResponse.FirstDataResponse = Convert.ToString(responseParam1[1]);
                                                    }

                                                    objTransactionInfoStatus.StatusCode = responseStatusCode[1].ToString();
                                                    objTransactionInfoStatus.Status = responseStatus[1].ToString();

                                                    if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                                    {
                                                        objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                    }
                                                }
                                                break;
                                            // Gift card refunds require GiftCardQRCode. A stored
                                            // giftcard payment refunded without a code in the
                                            // request fails with ModuleNotFound before anything is
                                            // sent.
                                            case "redeem":
                                                if (string.IsNullOrEmpty(transactionRefundRequest.GiftCardQRCode))
                                                {
                                                    transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                                    transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                    return transactionRefundResponse;
                                                }
                                                else
                                                {
                                                    // The QR code is sent as the gift card number, with
                                                    // the original paid amount as a double and fixed
                                                    // tax, calculation, category and type settings.
                                                    // SendToServer uses the GiftCard route with true as
                                                    // its third argument.
                                                    string or = transactionRefundRequest.GiftCardQRCode;
                                                    GiftCardRequest.UserId = merchantDetail.UserId;
                                                    GiftCardRequest.TransactionAmount = System.Convert.ToDouble(objPaymentDetail.PaidAmount);
                                                    GiftCardRequest.CardNumber = or.ToString();
                                                    GiftCardRequest.MerchantId = merchantDetail.MerchantId;
                                                    GiftCardRequest.TerminalId = merchantDetail.TerminalId;
                                                    GiftCardRequest.IsTaxEnable = true;
                                                    GiftCardRequest.IsAllowServiceTax = true;
                                                    GiftCardRequest.CalculationType = MobileAppStaticValue.CalculationType_A;
                                                    GiftCardRequest.Category = "Belviria";
                                                    GiftCardRequest.Type = 1;
                                                    GiftCardRequest.MessageType = 1;
                                                    GiftCardRequest.DeviceType = transactionRefundRequest.DeviceType;
                                                    GiftCardRequest.EmployeeId = transactionRefundRequest.SubUserId;

                                                    string formattedGiftCardString = GenericHandler.GetFormattedGiftCardRequest(GiftCardRequest);
                                                    ErrorLogging.LogInfo("RefundByAmount Request for Gift Card Transaction:" + (new JavaScriptSerializer()).Serialize(formattedGiftCardString));
                                                    csResult = GenericHandler.SendToServer(formattedGiftCardString, MobileAppStaticValue.GiftCard, true);
                                                    ErrorLogging.LogInfo("RefundByAmount Response for Gift Card Transaction:" + (new JavaScriptSerializer()).Serialize(csResult));
                                                }
                                                break;
                                            case "ach":
                                                // ACH refunds go through the separate DLDetails
                                                // class from the ACH namespace rather than
                                                // SendToServer, and every path in this case returns.
                                                // So the shared parser after the switch is never
                                                // reached for ACH.
                                                ACHProfitStar.DAL.DLDetails ach = new ACHProfitStar.DAL.DLDetails();
                                                RefundTransactionReq achRequest = new RefundTransactionReq();
                                                RefundTransactionResponse achResponse = new RefundTransactionResponse();
                                                // The ACH record is found by the original payment's
                                                // ACHTransactionsInfoId. A missing record returns
                                                // ModuleNotFound.
                                                ACHTransactionsInfo achTransactionsInfo = ef.ACHTransactionsInfo.Where(x => x.ID == objPaymentDetail.ACHTransactionsInfoId).FirstOrDefault();
                                                if (achTransactionsInfo != null)
                                                {
                                                    // Only records still marked IsSale can be refunded,
                                                    // and they must have the original ReferenceNumber. A
                                                    // record that is no longer a sale reports
                                                    // AlreadyVoid when IsVoid is set, and AlreadyRefund
                                                    // otherwise.
                                                    if (achTransactionsInfo.IsSale == true)
                                                    {
                                                        if (string.IsNullOrEmpty(achTransactionsInfo.ReferenceNumber))
                                                        {
                                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                            transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                            return transactionRefundResponse;
                                                        }
                                                        achRequest.UserId = parentUserId;
                                                        achRequest.OriginalReferenceNumber = achTransactionsInfo.ReferenceNumber;
                                                        achRequest.DeviceType = transactionRefundRequest.DeviceType;
                                                        achRequest.EmployeeId = transactionRefundRequest.SubUserId;
                                                        // The ACH refund request carries the parent user id,
                                                        // the original reference number, the device type and
                                                        // the sub-user id as EmployeeId.
                                                        achResponse = ach.RefundTransaction(achRequest);
                                                        // A null reply rolls back and fails. A reply with
                                                        // Success false rolls back with TransactionFailed.
                                                        // Any other reply lacking ResponseCode Success or a
                                                        // ReferenceNumber fails with ModuleNotFound and
                                                        // leaves the uncommitted transaction to the using
                                                        // block. ResponseCode must not be null when Success
                                                        // is not false.
                                                        if (achResponse != null)
                                                        {
                                                            if (achResponse.Success == false)
                                                            {
                                                                tranCashsaleScope.Rollback();
                                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                                transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("TransactionFailed", userLanguage);
                                                                return transactionRefundResponse;
                                                            }
                                                            if (achResponse.ResponseCode.Equals("Success") && !string.IsNullOrEmpty(achResponse.ReferenceNumber))
                                                            {
                                                                // IsSale is cleared on the original ACH record and
                                                                // saved inside the open transaction, so a later
                                                                // exception still rolls that change back.
                                                                if (achTransactionsInfo != null)
                                                                {
                                                                    if (achTransactionsInfo.IsSale == true)
                                                                        achTransactionsInfo.IsSale = false;
                                                                }
                                                                ef.SaveChanges();

                                                                // The refund record created by the ACH call is
                                                                // looked up by a RefundReferenceNumber containing
                                                                // the new reference number. Its ID, or 0 when none
                                                                // is found, is linked to the refund payment row for
                                                                // ach and cheque modes.
                                                                ACHTransactionsInfo refundAchTransactionsInfo = ef.ACHTransactionsInfo.Where(x => x.RefundReferenceNumber.Contains(achResponse.ReferenceNumber)).FirstOrDefault();
                                                                if (refundAchTransactionsInfo != null)
                                                                {
                                                                    ID = refundAchTransactionsInfo.ID;
                                                                }

                                                                // A receipt number is drawn from Get6Digits. When
                                                                // CheckReceiptNumberAlreadyExists reports a positive
                                                                // count, one more number is drawn and used as it is.
                                                                receiptNumber = Get6Digits();
                                                                if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                                                {
                                                                    receiptNumber = Get6Digits();
                                                                }

                                                                // The receipt link is the MobileReciptURL app
                                                                // setting followed by the Base64 of the receipt
                                                                // number's UTF-8 bytes, so receipt 123456 appends
                                                                // MTIzNDU2.
                                                                string apiUrl = ConfigurationManager.AppSettings["MobileReciptURL"];
                                                                string encodedreceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiptNumber));

                                                                shortedreceiptUrl = (apiUrl + encodedreceiptNumber);

                                                                // The shortening call is async, so it runs on the
                                                                // thread pool while this thread blocks on Wait. A
                                                                // null result keeps the long URL. An exception
                                                                // surfaces from Wait as an AggregateException and is
                                                                // caught below, which rolls back.
                                                                var task = Task.Run(async () =>
                                                                {
                                                                    return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl);
                                                                });
                                                                task.Wait();
                                                                UrlRebrandly rebrandly = task.Result;
                                                                if (rebrandly != null)
                                                                    shortenedurl = rebrandly.shortUrl;
                                                                else
                                                                    shortenedurl = shortedreceiptUrl;

                                                                // The refund row copies amounts, tip, discount, tax,
                                                                // order type and item lists from the original
                                                                // payment. It gets TenderType refund, the fresh
                                                                // receipt number, status Success and
                                                                // IsRefundedByAmount true, so it counts toward every
                                                                // later refund total.
                                                                objMobilePaymentDetail.OrderNumber = transactionRefundRequest.InvoiceNumber;
                                                                objMobilePaymentDetail.TenderType = MobileAppStaticValue.refund;
                                                                objMobilePaymentDetail.AmountTender = objPaymentDetail.AmountTender;
                                                                objMobilePaymentDetail.AmountChanges = objPaymentDetail.AmountChanges;
                                                                objMobilePaymentDetail.PaidAmount = System.Convert.ToDecimal(objPaymentDetail.PaidAmount);
                                                                objMobilePaymentDetail.CreatedDate = DateTime.UtcNow;
                                                                objMobilePaymentDetail.ReceiptNumber = receiptNumber;
                                                                objMobilePaymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                                objMobilePaymentDetail.TipAmount = objPaymentDetail.TipAmount;
                                                                objMobilePaymentDetail.PaymentMode = objPaymentDetail.PaymentMode;
                                                                objMobilePaymentDetail.OrderDiscount = objPaymentDetail.OrderDiscount;
                                                                objMobilePaymentDetail.TaxAmount = objPaymentDetail.TaxAmount;
                                                                objMobilePaymentDetail.OrderType = objPaymentDetail.OrderType;
                                                                objMobilePaymentDetail.ItemIds = objPaymentDetail.ItemIds;
                                                                objMobilePaymentDetail.SplitItemIds = objPaymentDetail.SplitItemIds;
                                                                objMobilePaymentDetail.IsRefundedByAmount = true;
                                                                objMobilePaymentDetail.InvoiceDetailsId = objInvoiceDetail.Id;
                                                                objMobilePaymentDetail.CreatedOn = userDetails.UserId;
                                                                objMobilePaymentDetail.Parent_UserID = parentUserId;
                                                                objMobilePaymentDetail.IsSubUser = System.Convert.ToBoolean(userDetails.IsSubUser);
                                                                objMobilePaymentDetail.ReceiptShortUrl = shortenedurl;
                                                                if (!string.IsNullOrEmpty(objPaymentDetail.PaymentMode))
                                                                {
                                                                    if (objPaymentDetail.PaymentMode.ToLower().Equals("ach") || objPaymentDetail.PaymentMode.ToLower().Equals("cheque"))
                                                                    {
                                                                        objMobilePaymentDetail.ACHTransactionsInfoId = ID;
                                                                    }
                                                                }
                                                                ef.MobilePaymentDetail.Add(objMobilePaymentDetail);
                                                                ef.SaveChanges();

                                                                // The invoice now points at the latest refund's
                                                                // receipt and items. Parent_UserID is set from
                                                                // userDetails.Parent_UserId, where a null converts
                                                                // to 0.
                                                                objInvoiceDetail.TransactionId = referenceNumber;
                                                                objInvoiceDetail.RecieptNumber = receiptNumber;
                                                                objInvoiceDetail.RefundedItemId = objPaymentDetail.ItemIds;
                                                                objInvoiceDetail.ModifiedDate = DateTime.UtcNow;
                                                                objInvoiceDetail.IsRefundByAmount = true;
                                                                objInvoiceDetail.Parent_UserID = Convert.ToInt32(userDetails.Parent_UserId);

                                                                // Totals are recomputed after the refund row is
                                                                // saved, so TotalRefundedamount already includes it.
                                                                // Here refund rows are matched by a TenderType
                                                                // containing refund. With 100 paid and 40 refunded,
                                                                // the invoice PaidAmount becomes 60 and it is
                                                                // PartiallyRefunded and still refundable. With 100
                                                                // refunded it becomes 0, Refunded and no longer
                                                                // refundable. The invoice totals are untouched when
                                                                // nothing was paid or the payment exceeds the total.
                                                                decimal Paidamount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && !(x.TenderType.Contains("refund"))).Sum(x => x.PaidAmount));
                                                                decimal TotalRefundedamount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && (x.TenderType.Contains("refund"))).Sum(x => x.PaidAmount));
                                                                if (Paidamount > 0 && (Convert.ToDecimal(objPaymentDetail.PaidAmount) <= Paidamount))
                                                                {
                                                                    objInvoiceDetail.PaidAmount = Paidamount - TotalRefundedamount;
                                                                    if (objInvoiceDetail.PaidAmount <= 0)
                                                                    {
                                                                        objInvoiceDetail.PaymentStatus = "Refunded";
                                                                        objInvoiceDetail.IsRefundable = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        objInvoiceDetail.PaymentStatus = "PartiallyRefunded";
                                                                        objInvoiceDetail.IsRefundable = true;
                                                                    }
                                                                }
                                                                // The invoice changes are saved before the original
                                                                // payment is flagged IsRefundedByAmount. That flag
                                                                // is what the validation at the top checks, so it
                                                                // blocks a second refund of the same payment.
                                                                ef.SaveChanges();
                                                                objPaymentDetail.IsRefundedByAmount = true;
                                                                ef.SaveChanges();
                                                                // Commit makes the ACH sale flag, the refund row,
                                                                // the invoice update and the payment flag permanent
                                                                // together, then success is returned at once.
                                                                tranCashsaleScope.Commit();

                                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                                transactionRefundResponse.Status = MessageLog.Success.ToString();
                                                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                                return transactionRefundResponse;
                                                            }
                                                            else
                                                            {
                                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                                transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                                return transactionRefundResponse;
                                                            }
                                                        }
                                                        tranCashsaleScope.Rollback();
                                                        transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                        transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                        return transactionRefundResponse;
                                                    }
                                                    else
                                                    {
                                                        if (achTransactionsInfo.IsVoid == true)
                                                        {
                                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyVoid", userLanguage);
                                                        }
                                                        else if (achTransactionsInfo.IsRefund == true)
                                                        {
                                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyRefund", userLanguage);
                                                        }
                                                        else
                                                        {
                                                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("AlreadyRefund", userLanguage);
                                                        }
                                                        transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                        transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        return transactionRefundResponse;
                                                    }
                                                }
                                                else
                                                {
                                                    transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    transactionRefundResponse.Status = MessageLog.Failed.ToString();
                                                    transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                    return transactionRefundResponse;
                                                }
                                            // Any route other than cash, emv, redeem or ach fails
                                            // here before any gateway call or database write.
                                            default:
                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("TenderTypeNotValid", userLanguage);
                                                return transactionRefundResponse;
                                        }
                                        // Shared parsing for cash, card and gift card replies. An
                                        // empty csResult, for example when no TransactionInfo was
                                        // found or no card path matched, goes to the else below,
                                        // which rolls back and fails.
                                        if (!string.IsNullOrEmpty(csResult))
                                        {
                                            // Fields 0 and 1 give the status code and status
                                            // again, overwriting anything a card branch set.
                                            // Double quotes in field 1 become spaces and trailing
                                            // spaces are trimmed before the split. With an empty
                                            // field 0, the earlier status is kept.
                                            param = csResult.Split('&');
                                            if (!string.IsNullOrEmpty(param[0]))
                                            {
                                                responseStatusCode = param[0].ToString().Split('=');
                                                responseStatus = param[1].Replace('"', ' ').TrimEnd().ToString().Split('=');
                                                objTransactionInfoStatus.StatusCode = responseStatusCode[1].ToString();
                                                objTransactionInfoStatus.Status = responseStatus[1].ToString();

                                                // For gift cards the reference number comes from
                                                // field 4, cut at the first double quote, so k4=57"
                                                // gives 57. For other routes it is the value of
                                                // field 2. Each is read only when the reply has that
                                                // many fields.
                                                if (paymentMethod.Equals("redeem"))
                                                {
                                                    if (param.Count() > 4 && param[4] != null)
                                                    {
                                                        referenceNumber = Convert.ToString(param[4].ToString().Split('=')[1].ToString().Split('"')[0]);
                                                    }
                                                }
                                                else
                                                {
                                                    if (param.Count() > 2 && param[2] != null)
                                                        referenceNumber = Convert.ToString(param[2].ToString().Split('=')[1]);
                                                }
                                                if (param.Count() > 25 && param[25] != null)
                                                {
                                                    responseParam1 = Convert.ToString(param[25]).Split('=');
                                                    TransactionResponse.FirstDataResponse = Convert.ToString(responseParam1[1]);
                                                }
                                            }

                                            // This condition holds whenever
                                            // objTransactionInfoStatus exists, so the decision
                                            // rests on StatusCode. Anything other than the success
                                            // code rolls back and returns the gateway's status
                                            // text as the message.
                                            if ((objTransactionInfoStatus != null) || (param.Count() > 0))
                                            {
                                                if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                                {
                                                    tranCashsaleScope.Rollback();
                                                    transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                    transactionRefundResponse.Message = objTransactionInfoStatus.Status;
                                                    return transactionRefundResponse;
                                                }

                                                // Receipt number, link and short URL are produced
                                                // exactly as in the ACH path, with one extra draw
                                                // when the first number is reported as taken.
                                                receiptNumber = Get6Digits();
                                                if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                                {
                                                    receiptNumber = Get6Digits();
                                                }

                                                string apiUrl = ConfigurationManager.AppSettings["MobileReciptURL"];
                                                string encodedreceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiptNumber));

                                                shortedreceiptUrl = (apiUrl + encodedreceiptNumber);

                                                var task = Task.Run(async () =>
                                                {
                                                    return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl);
                                                });
                                                task.Wait();
                                                UrlRebrandly rebrandly = task.Result;
                                                if (rebrandly != null)
                                                    shortenedurl = rebrandly.shortUrl;
                                                else
                                                    shortenedurl = shortedreceiptUrl;

                                                objMobilePaymentDetail.OrderNumber = transactionRefundRequest.InvoiceNumber;
                                                objMobilePaymentDetail.TenderType = MobileAppStaticValue.refund;
                                                objMobilePaymentDetail.AmountTender = objPaymentDetail.AmountTender;
                                                objMobilePaymentDetail.AmountChanges = objPaymentDetail.AmountChanges;
                                                // The refund row mirrors the original payment, as in
                                                // the ACH path; only the link to the gateway record
                                                // differs below.
                                                objMobilePaymentDetail.PaidAmount = System.Convert.ToDecimal(objPaymentDetail.PaidAmount);
                                                objMobilePaymentDetail.CreatedDate = DateTime.UtcNow;
                                                objMobilePaymentDetail.ReceiptNumber = receiptNumber;
                                                objMobilePaymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                objMobilePaymentDetail.TipAmount = objPaymentDetail.TipAmount;
                                                objMobilePaymentDetail.PaymentMode = objPaymentDetail.PaymentMode;
                                                objMobilePaymentDetail.OrderDiscount = objPaymentDetail.OrderDiscount;
                                                objMobilePaymentDetail.TaxAmount = objPaymentDetail.TaxAmount;
                                                objMobilePaymentDetail.OrderType = objPaymentDetail.OrderType;
                                                objMobilePaymentDetail.ItemIds = objPaymentDetail.ItemIds;
                                                objMobilePaymentDetail.SplitItemIds = objPaymentDetail.SplitItemIds;
                                                objMobilePaymentDetail.IsRefundedByAmount = true;
                                                objMobilePaymentDetail.InvoiceDetailsId = objInvoiceDetail.Id;
                                                objMobilePaymentDetail.CreatedOn = userDetails.UserId;
                                                objMobilePaymentDetail.Parent_UserID = parentUserId;
                                                objMobilePaymentDetail.IsSubUser = System.Convert.ToBoolean(userDetails.IsSubUser);
                                                objMobilePaymentDetail.ReceiptShortUrl = shortenedurl;

                                                // The parsed reference number must be numeric. For
                                                // redeem it is stored as GiftCardTransactionInfoId
                                                // with PaymentMode GiftCard; otherwise it is stored
                                                // as TransactionInfoId. A non-numeric value makes
                                                // Convert.ToInt32 throw, and the catch rolls back.
                                                if (paymentMethod.Equals("redeem"))
                                                {
                                                    objMobilePaymentDetail.PaymentMode = MobileAppStaticValue.GiftCard;
                                                    objMobilePaymentDetail.GiftCardTransactionInfoId = Convert.ToInt32(referenceNumber);
                                                }
                                                else
                                                {
                                                    objMobilePaymentDetail.TransactionInfoId = Convert.ToInt32(referenceNumber);
                                                }

                                                // Saving the refund row before the totals are
                                                // queried makes it part of TotalRefundedamount
                                                // below.
                                                ef.MobilePaymentDetail.Add(objMobilePaymentDetail);
                                                ef.SaveChanges();

                                                // The invoice's TransactionId and RecieptNumber
                                                // point at this refund, and RefundedItemId copies
                                                // the original payment's ItemIds.
                                                objInvoiceDetail.TransactionId = referenceNumber;
                                                objInvoiceDetail.RecieptNumber = receiptNumber;
                                                objInvoiceDetail.RefundedItemId = objPaymentDetail.ItemIds;
                                                objInvoiceDetail.ModifiedDate = DateTime.UtcNow;
                                                objInvoiceDetail.IsRefundByAmount = true;
                                                // Here refund rows are matched by an exact,
                                                // case-insensitive TenderType of refund. The net
                                                // PaidAmount and status follow the same rules as in
                                                // the ACH path, so 100 paid and 100 refunded gives 0
                                                // and Refunded.
                                                decimal Paidamount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && !(x.TenderType.ToLower().Equals("refund"))).Sum(x => x.PaidAmount));
                                                decimal TotalRefundedamount = Convert.ToDecimal(ef.MobilePaymentDetail.Where(x => x.OrderNumber == transactionRefundRequest.InvoiceNumber && !(x.PaymentStatus.ToLower().Equals("failed")) && (x.TenderType.ToLower().Equals("refund"))).Sum(x => x.PaidAmount));
                                                if (Paidamount > 0)
                                                {
                                                    if (objPaymentDetail.PaidAmount <= Paidamount)
                                                    {
                                                        objInvoiceDetail.PaidAmount = Paidamount - TotalRefundedamount;
                                                        if (objInvoiceDetail.PaidAmount <= 0)
                                                        {
                                                            objInvoiceDetail.PaymentStatus = "Refunded";
                                                            objInvoiceDetail.IsRefundable = false;
                                                        }
                                                        else
                                                        {
                                                            objInvoiceDetail.PaymentStatus = "PartiallyRefunded";
                                                            objInvoiceDetail.IsRefundable = true;
                                                        }
                                                    }
                                                }

                                                // The invoice update is saved first, then the
                                                // original payment is flagged IsRefundedByAmount and
                                                // saved, all still inside the open transaction.
                                                ef.SaveChanges();
                                                objPaymentDetail.IsRefundedByAmount = true;
                                                ef.SaveChanges();

                                                // Item rows are marked only when the invoice is now
                                                // fully Refunded and the payment lists items.
                                                // ItemIds is comma-separated, so 12,,15,x processes
                                                // items 12 and 15. The blank entry is skipped, and x
                                                // is skipped because TryParse leaves it at 0.
                                                if (!string.IsNullOrEmpty(objInvoiceDetail.PaymentStatus) && objInvoiceDetail.PaymentStatus.Equals("Refunded") && !string.IsNullOrEmpty(objPaymentDetail.ItemIds))
                                                {
                                                    String[] refundedItemIds = objPaymentDetail.ItemIds.Split(',');
                                                    if (refundedItemIds.Length > 0)
                                                    {
                                                        for (int i = 0; i < refundedItemIds.Length; i++)
                                                        {
                                                            if (!string.IsNullOrEmpty(refundedItemIds[i]))
                                                            {
                                                                int itemId = 0;
                                                                int.TryParse(refundedItemIds[i], out itemId);
                                                                if (itemId > 0)
                                                                {
                                                                    // Each item is looked up by ItemId alone. It is
                                                                    // marked refunded with nothing left, its whole
                                                                    // Quantity is recorded as refunded, and it is saved
                                                                    // at once. A missing item is skipped.
                                                                    MobileItemsDetails objMobileItemsDetails = ef.MobileItemsDetails.Where(x => x.ItemId == itemId).FirstOrDefault();
                                                                    if (objMobileItemsDetails != null)
                                                                    {
                                                                        objMobileItemsDetails.IsRefunded = true;
                                                                        objMobileItemsDetails.LeftQuantityAfterRefund = 0;
                                                                        objMobileItemsDetails.QuantityRefunded = objMobileItemsDetails.Quantity == null ? (Decimal?)null : (Decimal)objMobileItemsDetails.Quantity;
                                                                        ef.SaveChanges();

                                                                        // A receipt-style Items entry is built for each
                                                                        // refunded item. Nulls are read as 0 or empty, and
                                                                        // modifiers, discounts and taxes are fetched per
                                                                        // item and invoice.
                                                                        lstItems.Add(new Items
                                                                        {
                                                                            ItemId = objMobileItemsDetails.ItemId,
                                                                            ItemName = objMobileItemsDetails.ItemName,
                                                                            Amount = objMobileItemsDetails.Amount ?? 0,
                                                                            FoodAmount = objMobileItemsDetails.Amount == null ? 0 : objMobileItemsDetails.FoodAmount,
                                                                            Quantity = objMobileItemsDetails.Quantity ?? 0,
                                                                            ItemTaxAmount = objMobileItemsDetails.ItemTaxAmount ?? 0,
                                                                            ItemODAmount = objMobileItemsDetails.ItemODAmount ?? 0,
                                                                            IsRefunded = objMobileItemsDetails.IsRefunded,
                                                                            LeftQuantityAfterRefund = objMobileItemsDetails.LeftQuantityAfterRefund ?? 0,
                                                                            IsInventoryItem = objMobileItemsDetails.IsInventoryItem,
                                                                            InventoryID = objMobileItemsDetails.InventoryID ?? 0,
                                                                            Category = objMobileItemsDetails.Category == null ? string.Empty : objMobileItemsDetails.Category,
                                                                            Discount = objMobileItemsDetails.Discount == null ? 0 : objMobileItemsDetails.Discount,
                                                                            Modifiers = GetItemModifiers(objMobileItemsDetails.ItemId, objInvoiceDetail.Id),
                                                                            ItemDiscounts = GetItemDiscount(objMobileItemsDetails.ItemId, objInvoiceDetail.Id),
                                                                            ItemTax = GetItemTaxInvoice(objMobileItemsDetails.ItemId, objInvoiceDetail.Id)
                                                                        });
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // Commit covers the refund row, invoice update,
                                                // payment flag and any item changes; before this
                                                // point, an exception in the item loop discards them
                                                // all.
                                                tranCashsaleScope.Commit();

                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                transactionRefundResponse.Status = MessageLog.Success.ToString();
                                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                return transactionRefundResponse;
                                            }
                                            else
                                            {
                                                tranCashsaleScope.Rollback();
                                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                transactionRefundResponse.Message = objTransactionInfoStatus.Status;
                                                return transactionRefundResponse;
                                            }
                                        }
                                        else
                                        {
                                            // An empty gateway reply rolls back. The message is
                                            // whatever status text earlier parsing left on
                                            // objTransactionInfoStatus.
                                            tranCashsaleScope.Rollback();
                                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                            transactionRefundResponse.Message = objTransactionInfoStatus.Status;
                                            return transactionRefundResponse;
                                        }
                                    }
                                    else
                                    {
                                        // Reached when the invoice or the matching payment row was
                                        // not found; the reply is ModuleNotFound.
                                        tranCashsaleScope.Rollback();
                                        transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                        transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                        return transactionRefundResponse;
                                    }
                                }
                                else
                                {
                                    // Reached when the request had no invoice number; the reply is
                                    // InvalidInvoiceNumber.
                                    tranCashsaleScope.Rollback();
                                    transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                    transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    transactionRefundResponse.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", userLanguage);
                                    return transactionRefundResponse;
                                }
                            }
                            else
                            {
                                // No user row was found, so nothing was written. The reply is
                                // failed with invalidUser and no Rollback is called.
                                transactionRefundResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                                transactionRefundResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return transactionRefundResponse;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception inside the transaction is logged and rolled back. This
                            // includes index or conversion errors while parsing replies, and
                            // failures from the URL shortening wait. The method then returns
                            // ModuleNotFound with a failed status through the final return.
                            ErrorLogging.LogError(ex);
                            tranCashsaleScope.Rollback();
                            transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                            transactionRefundResponse.Status = MessageLog.Failed.ToString();
                            transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;

                        }
                    }
                }
            }

            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as creating the context or starting
                // the transaction; userLanguage may not be set yet.
                transactionRefundResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                transactionRefundResponse.Status = MessageLog.Failed.ToString();
                transactionRefundResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Only the two catch paths reach this return; every other path returns inside the try.
            return transactionRefundResponse;
        }
        #endregion

    }
}
