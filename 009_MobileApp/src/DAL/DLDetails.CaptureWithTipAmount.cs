/*
 * Applies tips in bulk to restaurant payments that are already recorded. For each receipt number
 * and tip amount in the request, it loads the stored transaction through a stored procedure and
 * sends a tip capture to the payment server. On a success status it adds the tip to the invoice
 * and payment rows. Only cash and emv tenders are handled, and receipts that are missing or
 * already tip-adjusted are passed over. After each capture the receipt is read again and turned
 * into a PaymentDetail for the response, and one flag shared across all receipts decides the
 * overall status, even when an exception ends the loop early.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns success carrying the PaymentDetails of the receipts captured so far once at
        /// least one receipt has been captured, and a failed status with no ResponseData otherwise.
        /// Database changes are saved receipt by receipt, so receipts captured before a later
        /// failure stay saved.
        /// </summary>
        public MobilePaymentDetailResponse captureWithTipAmount(TipAdjustmentInRestaurant Request, MerchantInfo objMerchantInfo, MobileApp_Entities databaseEntities)
        {
            MobilePaymentDetailResponse objResponse = new MobilePaymentDetailResponse();
            // objResponseData is attached to the response only on the success paths, so a failed
            // response carries no payment details at all.
            MobilePaymentDetailTipResponse objResponseData = new MobilePaymentDetailTipResponse();
            // Gets one entry per successfully captured receipt whose receipt data could be read
            // back after saving.
            List<PaymentDetail> lstReponse = new List<PaymentDetail>();
            // Stays empty and is passed unchanged to both request builders.
            string streamIdPath = string.Empty;
            // Set true on the first success status and never reset, so one captured receipt among
            // many makes the whole call succeed; the catch block reads it too.
            bool isSuccessfullResponseReceived = false;
            try
            {
                // An empty collection skips the loop entirely and returns a failed status.
                if (Request.ReceiptTipAmounts.Count > 0)
                {
                    // Each entry's Key is the receipt number used for the lookup and its Value is
                    // the tip to apply; entries are handled in order, and each receipt's database
                    // changes are saved before the next receipt is sent.
                    foreach (var ReceiptWithTip in Request.ReceiptTipAmounts)
                    {
                        // Hold the pieces of this receipt's server response; they are declared
                        // inside the loop so nothing carries over between receipts.
                        string ConvertTranToByte = string.Empty;
                        string[] minTermAmount = null;
                        string[] resCCTransType = null;
                        string[] resCheck = null;
                        string ccToken = string.Empty;
                        string id = string.Empty;
                        
                        // Receives the status code and status text parsed from this receipt's
                        // response.
                        TransactionInfoStatus status = new TransactionInfoStatus();
                        // The projection below keeps only the first row from
                        // usp_getTransactionInfoUsingReceiptNo, and no row gives null. The tip
                        // comes from the request entry, not the row; IsRetail is forced to false;
                        // and the device and user fields are copied from the request.
                        InvoiceDetailsRequest invoiceDetailRequest = new InvoiceDetailsRequest();

                        // use case to get invoice details and transaction info by receipt no.
                         invoiceDetailRequest = databaseEntities.usp_getTransactionInfoUsingReceiptNo(ReceiptWithTip.Key).Select(x => new InvoiceDetailsRequest()
                        {
                            SystemTrace = Convert.ToString(x.SystemTrace),
                            PaidAmount = Convert.ToDouble(x.PaidAmount),
                            InvoiceNumber = x.OrderNumber,
                            IsIVULotoIDGenerate = true,
                            IsTipAdjusted = x.IsTipAdjusted ?? false,
                            TenderType = x.TenderType,
                            TipAmount = Convert.ToDouble(ReceiptWithTip.Value),
                            ReceiptNumber = x.ReceiptNumber,
                            LoggedInUserName = x.EmailId,
                            IsRetail =false,    
                            DeviceType = Request.DeviceType,
                            UserId=Request.UserId,
                            SubUserId = Request.SubUserId,
                            ParentUserId = Request.ParentUserId,
                            IsSubUser = Request.IsSubUser,
                            CardDetail = new CardDetails()
                            {
                                CardType=x.ActualCardType,
                                CardEntryMode =x.CardEntryMode
                            }
                            }).FirstOrDefault();

                        // Receipts not found or already tip-adjusted (a null flag counts as not
                        // adjusted) are skipped with no server call, no entry and no change to the
                        // success flag, so sending the same receipt again never adds its tip
                        // twice.
                        if (invoiceDetailRequest != null && !invoiceDetailRequest.IsTipAdjusted)
                        { 

                        // Maps the stored entry mode to CardDetail.Type: mag_swipe gives 0, chip
                        // 1, emvctls 2 and msrctls 3. The comparison is case-sensitive, and any
                        // other value leaves Type at its default.
                        if (invoiceDetailRequest.CardDetail.CardEntryMode == "mag_swipe")
                        {
                            invoiceDetailRequest.CardDetail.Type = 0;
                        }
                        if (invoiceDetailRequest.CardDetail.CardEntryMode == "chip")
                        {
                            invoiceDetailRequest.CardDetail.Type = 1;
                        }
                        if (invoiceDetailRequest.CardDetail.CardEntryMode == "emvctls")
                        {
                            invoiceDetailRequest.CardDetail.Type = 2;
                        }
                        if (invoiceDetailRequest.CardDetail.CardEntryMode == "msrctls")
                        {
                            invoiceDetailRequest.CardDetail.Type = 3;
                        }

                        // Tender type is lowercased so stored values such as "Cash" or "EMV" still
                        // match; any other tender falls through with no capture and no entry. A
                        // null TenderType throws here, which ends the whole loop in the catch
                        // block.
                        switch (invoiceDetailRequest.TenderType.ToLower())
                        {
                            case "cash":

                                // tip capture code for cash : SetTransactionRequestValueForCash uses
                                string ccTranRequest = GenericHandler.GetFormattedTransactionRequest(SetTransactionRequestValueForCash(invoiceDetailRequest, objMerchantInfo, streamIdPath, string.Empty));
                                // The already formatted request string is serialized again, so the
                                // log shows it as a quoted JSON string.
                                ErrorLogging.LogInfo("BulkTipAdjustment Request for Cash Transaction:" + (new JavaScriptSerializer()).Serialize(ccTranRequest));
                                // Cash tips go to the same CreditCardC endpoint as card
                                // transactions, sent in non-retail mode because IsRetail was
                                // forced to false.
                                string ccTranResult = GenericHandler.SendToServer(ccTranRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                ErrorLogging.LogInfo("BulkTipAdjustment Response of Cash Transaction:" + (new JavaScriptSerializer()).Serialize(ccTranResult));
                                // The response is read by position as '&'-separated key=value
                                // pairs: the first value is the status code, the second the status
                                // text, the third the transaction info id. For
                                // "a=S&b=Approved&c=42" this gives StatusCode "S", Status
                                // "Approved" and id "42". Fewer than three pairs, or a pair
                                // without '=', throws and is handled by the catch.
                                resCheck = ccTranResult.Split('&');
                                resCCTransType = resCheck[0].ToString().Split('=');
                                minTermAmount = resCheck[1].ToString().Split('=');
                                status.StatusCode = resCCTransType[1].ToString();
                                status.Status = minTermAmount[1].ToString();
                                id = Convert.ToString(resCheck[2].ToString().Split('=')[1]);
                                    // Compared with the string form of statusCodeSuccess; any
                                    // other code leaves this receipt unchanged, adds no entry and
                                    // moves on to the next receipt.
                                    if (status.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                    {
                                        isSuccessfullResponseReceived = true;

                                        // The invoice is matched by order number, and the tip is
                                        // added to both TipAmount and TotalAmount, so a total of
                                        // 20.00 with a 3.00 tip becomes 23.00. It is saved before
                                        // the payment row, and a missing invoice is passed over
                                        // without error.
                                        InvoiceDetails invoiceDetails = databaseEntities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                        if (invoiceDetails != null)
                                        {
                                            invoiceDetails.ModifiedDate = DateTime.UtcNow;
                                            invoiceDetails.TipAmount = invoiceDetails.TipAmount + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            invoiceDetails.TotalAmount = invoiceDetails.TotalAmount + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            databaseEntities.SaveChanges();
                                        }

                                        // The payment row is matched by receipt number. TipAmount
                                        // is replaced by the new tip while PaidAmount grows by it,
                                        // so 20.00 paid with a 3.00 tip becomes 23.00. Marking it
                                        // tip-adjusted is what makes later requests for this
                                        // receipt skip it. TransactionInfoId takes the third
                                        // response value, and a non-numeric value throws.
                                        MobilePaymentDetail objMobilePayment = databaseEntities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                        objMobilePayment.TipAmount = Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                        objMobilePayment.IsTipAdjusted = true;
                                        objMobilePayment.PaidAmount = objMobilePayment.PaidAmount + Convert.ToDecimal(invoiceDetailRequest.TipAmount);
                                        objMobilePayment.PaymentStatus = MobileAppStaticValue.Captured;
                                        objMobilePayment.IsCaptured = true;
                                        objMobilePayment.TransactionInfoId = Convert.ToInt32(id);
                                        databaseEntities.MobilePaymentDetail.Add(objMobilePayment);
                                        // Marking the entity Modified makes SaveChanges write it
                                        // as an update of the existing row.
                                        databaseEntities.Entry(objMobilePayment).State = System.Data.Entity.EntityState.Modified;
                                        databaseEntities.SaveChanges();
                                        if (objMobilePayment != null)
                                        {
                                            // Reading the receipt again after saving makes the
                                            // returned detail reflect the new tip and paid amount.
                                            // Only the first row is used; if there is none, the
                                            // capture still counts as a success but adds no entry.
                                            GetReceiptData_Result ReceiptData = databaseEntities.GetReceiptData(invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                            if (ReceiptData != null)
                                            {
                                                PaymentDetail objPaymentDetail = new PaymentDetail();

                                                // The auto-host time zone comes from app settings
                                                // and is used only to work out the auto-close time
                                                // below.
                                                string autoHostTimeZone = ConfigurationManager.AppSettings["AutoHostTimeZone"];

                                                objPaymentDetail.IsTipAdjusted = ReceiptData.MPDIsTipAdjusted;
                                                objPaymentDetail.OrderNumber = ReceiptData.MPDOrderNumber;
                                                objPaymentDetail.TenderType = ReceiptData.MPDTenderType;
                                                objPaymentDetail.PaidAmount = ReceiptData.MPDPaidAmount;
                                                objPaymentDetail.TipAmount = ReceiptData.TipAmount;
                                                // Shown in the merchant's own time zone; a null
                                                // MPDCreatedDate converts to DateTime.MinValue
                                                // before the zone conversion.
                                                objPaymentDetail.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(ReceiptData.MPDCreatedDate), objMerchantInfo.MerchantTimeZone).ToString();
        
                                                // Auto-close is the creation date (now, if null) as
                                                // seen in the auto-host zone, with the time cut off
                                                // and the merchant's AutoHostTime appended. That
                                                // value is parsed back and converted to UTC, giving
                                                // the close time on the payment's own day in that
                                                // zone.
                                                DateTime autoCloseDateTime = GenericHandler.ConvertTimeZone((ReceiptData.MPDCreatedDate ?? DateTime.UtcNow), autoHostTimeZone).Date;
                                                DateTime formattedDateTime = Convert.ToDateTime(autoCloseDateTime.ToString("MM/dd/yyyy") + " " + objMerchantInfo.AutoHostTime);
                                                objPaymentDetail.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(formattedDateTime, autoHostTimeZone).ToString();

                                                objPaymentDetail.AmountChanges = Convert.ToDouble(ReceiptData.IDSAmountChanges);
                                                objPaymentDetail.AmountTender = Convert.ToDouble(ReceiptData.IDSAmountTender);
                                                objPaymentDetail.AID = ReceiptData.TIAID == null ? string.Empty : ReceiptData.TIAID;
                                                objPaymentDetail.AuthCode = ReceiptData.TIAuthCode == null ? string.Empty : ReceiptData.TIAuthCode;
                                                objPaymentDetail.IVULotoID = Convert.ToInt32(ReceiptData.TIIVULotoID);
                                                objPaymentDetail.ReceiptNumber = ReceiptData.MPDReceiptNumber;
                                                objPaymentDetail.PaymentMode = ReceiptData.PaymentMode;
                                                objPaymentDetail.PaymentStatus = ReceiptData.PaymentStatus;
                                                objPaymentDetail.OrderDiscount = ReceiptData.OrderDiscount;
                                                objPaymentDetail.OrderType = ReceiptData.OrderType;
                                                objPaymentDetail.TaxAmount = ReceiptData.TaxAmount;
                                                objPaymentDetail.ItemIds = ReceiptData.ItemIds;
                                                objPaymentDetail.SplitItemIds = ReceiptData.SplitItemIds;
                                                objPaymentDetail.IsRefundedByAmount = ReceiptData.IsRefundedByAmount;
                                                objPaymentDetail.TypeOfRecord = ReceiptData.RecordType == null ? string.Empty : ReceiptData.RecordType;
                                                objPaymentDetail.CreatedOn = ReceiptData.MPDCreatedOn;
                                                objPaymentDetail.IsSubUser = ReceiptData.MPDIsSubUser;
                                                objPaymentDetail.Parent_UserID = ReceiptData.MPDParentUSerId;
                                                objPaymentDetail.IsCaptured = ReceiptData.MPDIsCaptured;
                                                // A null CreatedOn is passed to getEmployeeNameById
                                                // as 0.
                                                objPaymentDetail.EmployeeName = getEmployeeNameById(databaseEntities, objPaymentDetail.CreatedOn ?? 0, objPaymentDetail.IsSubUser);

                                                // Card fields are filled only when the stored tender
                                                // type of the receipt is emv, and they come from the
                                                // transaction info columns of the receipt data.
                                                if (ReceiptData.MPDTenderType.ToLower().Equals("emv"))
                                                {
                                                    objPaymentDetail.CardNumber = ReceiptData.TICardNumber == null ? string.Empty : ReceiptData.TICardNumber;
                                                    objPaymentDetail.SystemTrace = Convert.ToInt32(ReceiptData.TISystemTrace);
                                                    objPaymentDetail.ActualCardType = ReceiptData.TICardType;
                                                    objPaymentDetail.CardIssuer = ReceiptData.TICardIssuer;
                                                    objPaymentDetail.IVULotoID = Convert.ToInt32(ReceiptData.TIIVULotoID);
                                                    objPaymentDetail.ID = Convert.ToInt32(ReceiptData.TransactionID);
                                                    objPaymentDetail.TransactionNumber = Convert.ToString(ReceiptData.TransactionID);
                                                }
                                                // This is the only place the cash branch adds to the
                                                // list, so its entries match the receipts that were
                                                // captured and read back.
                                                lstReponse.Add(objPaymentDetail);
                                            }
                                        }
                                    }
                                    break;
                            //If CASH: Tip adjustment completed
                            
                        
                            //if EMV: Tip adjustment:
                            case "emv":
                                string streamId = string.Empty;

                                // Card captures build their request with
                                // SetTransactionRequestValueForCardTransaction, passing an empty
                                // ccToken and the empty streamIdPath; the request is then
                                // formatted, logged and sent just as in the cash case.
                                TransactionRequest transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, objMerchantInfo, streamIdPath, ccToken);
                                if (!string.IsNullOrEmpty(streamId) && streamId[0] == '3')
                                {
                                    transactionRequest.CardNumber = streamId;
                                    transactionRequest.EMailId = "";
                                }

                                // Format CC Transaction Request collection data to string for blue pad request
                                var ccCardTranRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                // Logged as a JSON string, like the cash request, before it is
                                // sent to the server.
                                ErrorLogging.LogInfo("BulkTipAdjustment Request for Card Transaction:" + (new JavaScriptSerializer()).Serialize(ccCardTranRequest));

                                // Send CC Transaction to bluepad server
                                ConvertTranToByte = GenericHandler.SendToServer(ccCardTranRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                ErrorLogging.LogInfo("BulkTipAdjustment Response of Card Transaction:" + (new JavaScriptSerializer()).Serialize(ConvertTranToByte));

                                // Parsed by position exactly as the cash response: status code,
                                // status text, then the transaction info id, with the same
                                // exceptions on short input.
                                resCheck = ConvertTranToByte.Split('&');
                                resCCTransType = resCheck[0].ToString().Split('=');
                                minTermAmount = resCheck[1].ToString().Split('=');
                                status.StatusCode = resCCTransType[1].ToString();
                                status.Status = minTermAmount[1].ToString();
                                id = Convert.ToString(resCheck[2].ToString().Split('=')[1]);
                                // Success handling from here to the break mirrors the cash branch
                                // step for step, so any change to how tips are applied or reported
                                // must be made in both places.
                                if (status.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                {
                                    isSuccessfullResponseReceived = true;

                                    // Adds the tip to the invoice's TipAmount and TotalAmount and
                                    // saves before the payment row, as in the cash branch.
                                    InvoiceDetails invoiceDetails = databaseEntities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                    if (invoiceDetails != null)
                                    {
                                        invoiceDetails.ModifiedDate = DateTime.UtcNow;
                                        invoiceDetails.TipAmount = invoiceDetails.TipAmount + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                        invoiceDetails.TotalAmount = invoiceDetails.TotalAmount + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                        databaseEntities.SaveChanges();
                                    }

                                    // Replaces TipAmount, adds the tip to PaidAmount, marks the
                                    // row captured and tip-adjusted, and stores the returned
                                    // transaction info id.
                                    MobilePaymentDetail objMobilePayment = databaseEntities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                    objMobilePayment.TipAmount = Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                    objMobilePayment.IsTipAdjusted = true;
                                    objMobilePayment.PaidAmount = objMobilePayment.PaidAmount + Convert.ToDecimal(invoiceDetailRequest.TipAmount);
                                    objMobilePayment.PaymentStatus = MobileAppStaticValue.Captured;
                                    objMobilePayment.IsCaptured = true;
                                    objMobilePayment.TransactionInfoId = Convert.ToInt32(id);
                                    databaseEntities.MobilePaymentDetail.Add(objMobilePayment);
                                    databaseEntities.Entry(objMobilePayment).State = System.Data.Entity.EntityState.Modified;
                                    databaseEntities.SaveChanges();
                                    if (objMobilePayment != null)
                                    {
                                        // Reads the saved receipt back so the response shows the
                                        // updated amounts; no row means no entry for this receipt.
                                        GetReceiptData_Result ReceiptData = databaseEntities.GetReceiptData(invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                        if (ReceiptData != null)
                                        {
                                            PaymentDetail objPaymentDetail = new PaymentDetail();

                                            string autoHostTimeZone = ConfigurationManager.AppSettings["AutoHostTimeZone"];

                                            objPaymentDetail.IsTipAdjusted = ReceiptData.MPDIsTipAdjusted;
                                            objPaymentDetail.OrderNumber = ReceiptData.MPDOrderNumber;
                                            objPaymentDetail.TenderType = ReceiptData.MPDTenderType;
                                            objPaymentDetail.PaidAmount = ReceiptData.MPDPaidAmount;
                                            objPaymentDetail.TipAmount = ReceiptData.TipAmount;
                                            objPaymentDetail.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(ReceiptData.MPDCreatedDate), objMerchantInfo.MerchantTimeZone).ToString();

                                            // Same auto-close calculation as the cash branch: the
                                            // local date in the auto-host zone plus AutoHostTime,
                                            // converted back to UTC.
                                            DateTime autoCloseDateTime = GenericHandler.ConvertTimeZone((ReceiptData.MPDCreatedDate ?? DateTime.UtcNow), autoHostTimeZone).Date;
                                            DateTime formattedDateTime = Convert.ToDateTime(autoCloseDateTime.ToString("MM/dd/yyyy") + " " + objMerchantInfo.AutoHostTime);
                                            objPaymentDetail.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(formattedDateTime, autoHostTimeZone).ToString();

                                            objPaymentDetail.AmountChanges = Convert.ToDouble(ReceiptData.IDSAmountChanges);
                                            objPaymentDetail.AmountTender = Convert.ToDouble(ReceiptData.IDSAmountTender);
                                            objPaymentDetail.AID = ReceiptData.TIAID == null ? string.Empty : ReceiptData.TIAID;
                                            objPaymentDetail.AuthCode = ReceiptData.TIAuthCode == null ? string.Empty : ReceiptData.TIAuthCode;
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(ReceiptData.TIIVULotoID);
                                            objPaymentDetail.ReceiptNumber = ReceiptData.MPDReceiptNumber;
                                            objPaymentDetail.PaymentMode = ReceiptData.PaymentMode;
                                            objPaymentDetail.PaymentStatus = ReceiptData.PaymentStatus;
                                            objPaymentDetail.OrderDiscount = ReceiptData.OrderDiscount;
                                            objPaymentDetail.OrderType = ReceiptData.OrderType;
                                            objPaymentDetail.TaxAmount = ReceiptData.TaxAmount;
                                            objPaymentDetail.ItemIds = ReceiptData.ItemIds;
                                            objPaymentDetail.SplitItemIds = ReceiptData.SplitItemIds;
                                            objPaymentDetail.IsRefundedByAmount = ReceiptData.IsRefundedByAmount;
                                            objPaymentDetail.TypeOfRecord = ReceiptData.RecordType == null ? string.Empty : ReceiptData.RecordType;
                                            objPaymentDetail.CreatedOn = ReceiptData.MPDCreatedOn;
                                            objPaymentDetail.IsSubUser = ReceiptData.MPDIsSubUser;
                                            objPaymentDetail.Parent_UserID = ReceiptData.MPDParentUSerId;
                                            objPaymentDetail.IsCaptured = ReceiptData.MPDIsCaptured;
                                            objPaymentDetail.EmployeeName = getEmployeeNameById(databaseEntities, objPaymentDetail.CreatedOn ?? 0, objPaymentDetail.IsSubUser);

                                            // Always true for receipts reaching this branch unless
                                            // the stored tender type differs from the one returned
                                            // by the transaction lookup.
                                            if (ReceiptData.MPDTenderType.ToLower().Equals("emv"))
                                            {
                                                objPaymentDetail.CardNumber = ReceiptData.TICardNumber == null ? string.Empty : ReceiptData.TICardNumber;
                                                objPaymentDetail.SystemTrace = Convert.ToInt32(ReceiptData.TISystemTrace);
                                                objPaymentDetail.ActualCardType = ReceiptData.TICardType;
                                                objPaymentDetail.CardIssuer = ReceiptData.TICardIssuer;
                                                objPaymentDetail.IVULotoID = Convert.ToInt32(ReceiptData.TIIVULotoID);
                                                objPaymentDetail.ID = Convert.ToInt32(ReceiptData.TransactionID);
                                                objPaymentDetail.TransactionNumber = Convert.ToString(ReceiptData.TransactionID);
                                            }
                                            lstReponse.Add(objPaymentDetail);
                                        }
                                    }
                                }
                                    break;
                        }
                        }
                    }
                    // Reached after every receipt has been tried. Receipts that failed add
                    // nothing, so a partial success returns success listing only the captured
                    // receipts; if none succeeded, the status is failed with no ResponseData.
                    if (isSuccessfullResponseReceived)
                    {
                        objResponseData.PaymentDetails = lstReponse;
                        objResponse.ResponseData = objResponseData;
                        objResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
                else
                {
                    // An empty set of receipts returns failed at once.
                    objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, conversion or the database stops the remaining
                // receipts from being processed; receipts already saved stay saved, and the
                // response reports success with them if any were captured.
                ErrorLogging.LogInfo("BulkTipAdjustment Exception:" + ex.ToString());
                if (isSuccessfullResponseReceived)
                {
                    objResponseData.PaymentDetails = lstReponse;
                    objResponse.ResponseData = objResponseData;
                    objResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
                else
                {
                    objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                }
            }
            // Always returns a response object; exceptions are never rethrown to the caller.
            return objResponse;
        }
    }
}
