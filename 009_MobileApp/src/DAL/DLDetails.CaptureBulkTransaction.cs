/*
 * Applies one tip amount to a batch of restaurant receipts and captures each one. For every
 * receipt number it loads the stored transaction, skips receipts that are missing or already
 * tip-adjusted, and sends a cash or card request to the payment server. On success it adds the tip
 * to the invoice and payment rows, marks the payment captured, and reads the receipt back into a
 * PaymentDetail. Those details build up in one list shared by the whole batch. The response
 * reports success when at least one receipt was captured, and it also returns the list.
 */
namespace MobileApp.DAL
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Net.Mail;
    using System.Text.RegularExpressions;
    using System.Web.Script.Serialization;

    using Model;

    using Utility;
    #endregion

    public partial class DLDetails
    {

        #region Methods

        #region Capture Bulk Transaction

        /// <summary>
        /// Each receipt's database changes are saved before the next receipt is handled, so
        /// receipts captured earlier stay committed even if a later one fails or throws. Only
        /// tender types "cash" and "emv" lead to a server call; any other tender type is skipped
        /// without a message.
        /// </summary>
        public MobilePaymentDetailResponse captureBulkTransaction(TipAdjustmentInRestaurant Request, MerchantInfo objMerchantInfo, MobileApp_Entities databaseEntities)
        {
            // These locals live outside the loop and gather results across all receipts. The catch
            // block reads paymentDetails to return whatever succeeded before an exception.
            MobilePaymentDetailResponse mobilePaymentDetailResponse = new MobilePaymentDetailResponse();
            MobilePaymentDetailTipResponse mpdTipResponse = new MobilePaymentDetailTipResponse();
            List<PaymentDetail> paymentDetails = new List<PaymentDetail>();
            // Set to true by any single successful capture and never reset. One success among many
            // failures still gives an overall success status.
            bool result = false;
            // Stays empty for the whole method and is passed unchanged to both request builders
            // below.
            string transactionId = string.Empty;
            try
            {
                // An empty list means failure with no server calls. A null list throws here and
                // also ends as failure through the catch block.
                if (Request.ReceiptNumbers.Count > 0)
                {
                    // These per-receipt holders are recreated on each pass, so a parse or status
                    // from one receipt can't leak into the next.
                    foreach (var receiptNumber in Request.ReceiptNumbers)
                    {

                        string[] getStatusCodeText = null;
                        string[] transactionStatusCodeSplitText = null;
                        string[] transactionStatusTextSplitText = null;

                        string formattedTransactionString = string.Empty;
                        string transactionResponse = string.Empty;
                        string transactionInfoId = string.Empty;

                        TransactionInfoStatus transactionStatus = new TransactionInfoStatus();

                        InvoiceDetailsRequest invoiceDetailRequest = new InvoiceDetailsRequest();
                        MobilePaymentDetail mobilePaymentDetails = new MobilePaymentDetail();

                        // The stored procedure's first row becomes the request, or null when there
                        // is none. The request's own tip and user fields come from the incoming
                        // Request, so every receipt in the batch gets the same TipAmount. IsRetail
                        // is fixed to false, which routes SendToServer on the restaurant path.
                        invoiceDetailRequest = databaseEntities.usp_getTransactionInfoUsingReceiptNo(receiptNumber).Select(x => new InvoiceDetailsRequest()
                        {
                            SystemTrace = Convert.ToString(x.SystemTrace),
                            PaidAmount = Convert.ToDouble(x.PaidAmount),
                            InvoiceNumber = x.OrderNumber,
                            IsIVULotoIDGenerate = true,
                            IsTipAdjusted = x.IsTipAdjusted ?? false,
                            TenderType = x.TenderType,
                            TipAmount = Convert.ToDouble(Request.TipAmount),
                            ReceiptNumber = x.ReceiptNumber,
                            LoggedInUserName = x.EmailId,
                            IsRetail = false,
                            DeviceType = Request.DeviceType,
                            UserId = Request.UserId,
                            SubUserId = Request.SubUserId,
                            ParentUserId = Request.ParentUserId,
                            IsSubUser = Request.IsSubUser,
                            CardDetail = new CardDetails()
                            {
                                CardType = x.ActualCardType,
                                CardEntryMode = x.CardEntryMode
                            }
                        }).FirstOrDefault();

                        // Receipts with no stored transaction, or with IsTipAdjusted already true,
                        // are skipped. This keeps a tip from being applied twice to a receipt that
                        // was adjusted before.
                        if (invoiceDetailRequest != null && invoiceDetailRequest.IsTipAdjusted == false)
                        {
                            // Maps the stored entry-mode text to the numeric CardDetail.Type the
                            // request builders use: mag_swipe 0, chip 1, emvctls 2, msrctls 3. Any
                            // other entry mode leaves Type at its default.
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

                            // The comparison ignores case, so "Cash" and "EMV" also match. A null
                            // TenderType throws here, and the batch ends through the catch block.
                            switch (invoiceDetailRequest.TenderType.ToLower())
                            {
                                case "cash":
                                    // The cash builder takes the same invoice, merchant and empty
                                    // transaction id as the card builder in the emv branch. After
                                    // this point both branches use the same send, parse and update
                                    // steps.
                                    formattedTransactionString = GenericHandler.GetFormattedTransactionRequest(SetTransactionRequestValueForCash(invoiceDetailRequest, objMerchantInfo, transactionId, string.Empty));

                                    // JavaScriptSerializer writes the already-formatted string as
                                    // a quoted JSON string, so the log shows it with escapes.
                                    ErrorLogging.LogInfo("BulkTipAdjustment Request for Cash Transaction:" + new JavaScriptSerializer().Serialize(formattedTransactionString));
                                    transactionResponse = GenericHandler.SendToServer(formattedTransactionString, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                    ErrorLogging.LogInfo("BulkTipAdjustment Response of Cash Transaction:" + new JavaScriptSerializer().Serialize(transactionResponse));

                                    // The reply is read by position as '&'-separated key=value
                                    // pairs: first the status code, then the status text, then the
                                    // transaction info id. For example "a=1&b=ok&c=42" gives
                                    // StatusCode "1", Status "ok" and transactionInfoId "42". A
                                    // reply with fewer than three pairs, or a pair without '=',
                                    // throws and ends the batch in the catch block.
                                    getStatusCodeText = transactionResponse.Split('&');
                                    transactionStatusCodeSplitText = getStatusCodeText[0].ToString().Split('=');
                                    transactionStatusTextSplitText = getStatusCodeText[1].ToString().Split('=');
                                    transactionStatus.StatusCode = transactionStatusCodeSplitText[1].ToString();
                                    transactionStatus.Status = transactionStatusTextSplitText[1].ToString();
                                    transactionInfoId = Convert.ToString(getStatusCodeText[2].ToString().Split('=')[1]);


                                    // Only an exact string match with the success code counts. Any
                                    // other code leaves this receipt without database changes and
                                    // adds nothing to the returned list.
                                    if (transactionStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                    {
                                        result = true;

                                        // The invoice is found by order number. When no invoice
                                        // row exists, that update is skipped but the payment row
                                        // is still updated.
                                        InvoiceDetails invoiceDetails = databaseEntities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();

                                        if (invoiceDetails != null)
                                        {
                                            invoiceDetails.ModifiedDate = DateTime.UtcNow;
                                            // The tip is added to the invoice, not written over
                                            // it. For a tip of 2.5 on an invoice with tip 1 and
                                            // total 20, the values become tip 3.5 and total 22.5.
                                            invoiceDetails.TipAmount = invoiceDetails.TipAmount + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            invoiceDetails.TotalAmount = (invoiceDetails.TotalAmount) + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            databaseEntities.SaveChanges();
                                        }

                                        // The payment row is found by receipt number. Its
                                        // TipAmount is replaced with the new tip, while PaidAmount
                                        // grows by it. For example, paid 20 with tip 2.5 becomes
                                        // paid 22.5, tip 2.5.
                                        mobilePaymentDetails = databaseEntities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                        mobilePaymentDetails.TipAmount = Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                        mobilePaymentDetails.IsTipAdjusted = true;
                                        mobilePaymentDetails.PaidAmount = (mobilePaymentDetails.PaidAmount) + Convert.ToDecimal(invoiceDetailRequest.TipAmount);
                                        mobilePaymentDetails.PaymentStatus = MobileAppStaticValue.Captured;
                                        mobilePaymentDetails.IsCaptured = true;
                                        mobilePaymentDetails.TransactionInfoId = Convert.ToInt32(transactionInfoId);
                                        // In Entity Framework, setting the entry state to Modified
                                        // right after Add makes SaveChanges send an update for
                                        // this row instead of an insert.
                                        databaseEntities.MobilePaymentDetail.Add(mobilePaymentDetails);
                                        databaseEntities.Entry(mobilePaymentDetails).State = System.Data.Entity.EntityState.Modified;
                                        databaseEntities.SaveChanges();

                                        if (mobilePaymentDetails != null)
                                        {
                                            // The stored receipt is read back after saving, so the
                                            // returned detail shows the new tip, paid amount and
                                            // captured status as the database holds them.
                                            GetReceiptData_Result objGetReceiptData_Result = databaseEntities.GetReceiptData(invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                            if (objGetReceiptData_Result != null)
                                            {
                                                PaymentDetail paymentDetail = new PaymentDetail();
                                                // Read on every successful receipt. This zone sets
                                                // the day used for the auto-close time, while
                                                // MerchantTimeZone only affects the displayed
                                                // CreatedDate.
                                                string autoHostTimeZone = ConfigurationManager.AppSettings["AutoHostTimeZone"];
                                                paymentDetail.IsTipAdjusted = objGetReceiptData_Result.MPDIsTipAdjusted;
                                                paymentDetail.OrderNumber = objGetReceiptData_Result.MPDOrderNumber;
                                                paymentDetail.TenderType = objGetReceiptData_Result.MPDTenderType;

                                                paymentDetail.PaidAmount = objGetReceiptData_Result.MPDPaidAmount;
                                                paymentDetail.TipAmount = objGetReceiptData_Result.TipAmount;
                                                // When MPDCreatedDate is null, Convert.ToDateTime
                                                // gives DateTime.MinValue here, while the auto-close
                                                // steps below use the current UTC time instead.
                                                paymentDetail.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(objGetReceiptData_Result.MPDCreatedDate), objMerchantInfo.MerchantTimeZone).ToString();
                                                DateTime tempcreateddate = objGetReceiptData_Result.MPDCreatedDate ?? DateTime.UtcNow;
                                                // The auto-close time is the created moment's
                                                // calendar day in the AutoHostTimeZone, joined with
                                                // the merchant's AutoHostTime, parsed back, and
                                                // converted to UTC. For example, AutoHostTime
                                                // "23:00" gives 23:00 on that local day, stated in
                                                // UTC. The parse relies on the MM/dd/yyyy text and
                                                // the time string being readable under the current
                                                // culture.
                                                DateTime tempCreateDate = GenericHandler.ConvertTimeZone(tempcreateddate, autoHostTimeZone).Date;
                                                DateTime autoCloseDateTime = Convert.ToDateTime(tempCreateDate.ToString("MM/dd/yyyy") + " " + objMerchantInfo.AutoHostTime);
                                                paymentDetail.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(autoCloseDateTime, autoHostTimeZone).ToString();
                                                paymentDetail.AmountChanges = Convert.ToDouble(objGetReceiptData_Result.IDSAmountChanges);
                                                paymentDetail.AmountTender = Convert.ToDouble(objGetReceiptData_Result.IDSAmountTender);
                                                // Missing AID, auth code and record type become
                                                // empty strings, so the client receives text rather
                                                // than null for these fields.
                                                paymentDetail.AID = objGetReceiptData_Result.TIAID == null ? string.Empty : objGetReceiptData_Result.TIAID;
                                                paymentDetail.AuthCode = objGetReceiptData_Result.TIAuthCode == null ? string.Empty : objGetReceiptData_Result.TIAuthCode;
                                                paymentDetail.IVULotoID = Convert.ToInt32(objGetReceiptData_Result.TIIVULotoID);
                                                paymentDetail.ReceiptNumber = objGetReceiptData_Result.MPDReceiptNumber;
                                                paymentDetail.PaymentMode = objGetReceiptData_Result.PaymentMode;
                                                paymentDetail.PaymentStatus = objGetReceiptData_Result.PaymentStatus;
                                                paymentDetail.OrderDiscount = objGetReceiptData_Result.OrderDiscount;
                                                paymentDetail.OrderType = objGetReceiptData_Result.OrderType;
                                                paymentDetail.TaxAmount = objGetReceiptData_Result.TaxAmount;
                                                paymentDetail.ItemIds = objGetReceiptData_Result.ItemIds;
                                                paymentDetail.SplitItemIds = objGetReceiptData_Result.SplitItemIds;
                                                paymentDetail.IsRefundedByAmount = objGetReceiptData_Result.IsRefundedByAmount;
                                                paymentDetail.TypeOfRecord = objGetReceiptData_Result.RecordType == null ? string.Empty : objGetReceiptData_Result.RecordType;
                                                paymentDetail.CreatedOn = objGetReceiptData_Result.MPDCreatedOn;
                                                paymentDetail.IsSubUser = objGetReceiptData_Result.MPDIsSubUser;
                                                paymentDetail.Parent_UserID = objGetReceiptData_Result.MPDParentUSerId;
                                                paymentDetail.IsCaptured = objGetReceiptData_Result.MPDIsCaptured;
                                                // A null CreatedOn is passed as 0 to the employee
                                                // lookup.
                                                paymentDetail.EmployeeName = getEmployeeNameById(databaseEntities, paymentDetail.CreatedOn ?? 0, paymentDetail.IsSubUser);
                                                // Card fields are filled only when the stored tender
                                                // type is emv. Cash receipts keep the defaults,
                                                // apart from IVULotoID, which was already set above
                                                // for both kinds.
                                                if (objGetReceiptData_Result.MPDTenderType.ToLower().Equals("emv"))
                                                {
                                                    paymentDetail.CardNumber = objGetReceiptData_Result.TICardNumber == null ? string.Empty : objGetReceiptData_Result.TICardNumber;
                                                    paymentDetail.SystemTrace = Convert.ToInt32(objGetReceiptData_Result.TISystemTrace);
                                                    paymentDetail.ActualCardType = objGetReceiptData_Result.TICardType;
                                                    paymentDetail.CardIssuer = objGetReceiptData_Result.TICardIssuer;
                                                    paymentDetail.IVULotoID = Convert.ToInt32(objGetReceiptData_Result.TIIVULotoID);
                                                    paymentDetail.ID = Convert.ToInt32(objGetReceiptData_Result.TransactionID);
                                                    paymentDetail.TransactionNumber = Convert.ToString(objGetReceiptData_Result.TransactionID);
                                                }

                                                // Only receipts that were captured and then found by
                                                // GetReceiptData reach the returned list. A capture
                                                // whose read-back finds no row is still saved and
                                                // still sets result.
                                                paymentDetails.Add(paymentDetail);

                                            }
                                        }
                                    }
                                    break;
                                case "emv":
                                    // The card request is built from the same invoice data,
                                    // including the CardDetail.Type mapped above. The server reply
                                    // is then handled exactly as in the cash branch.
                                    TransactionRequest request = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, objMerchantInfo, transactionId, string.Empty);

                                    formattedTransactionString = GenericHandler.GetFormattedTransactionRequest(request);
                                    ErrorLogging.LogInfo("BulkTipAdjustment Request for Card Transaction:" + new JavaScriptSerializer().Serialize(formattedTransactionString));
                                    transactionResponse = GenericHandler.SendToServer(formattedTransactionString, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                    ErrorLogging.LogInfo("BulkTipAdjustment Response of Card Transaction:" + new JavaScriptSerializer().Serialize(transactionResponse));

                                    // The same positional parsing as for cash: status code, status
                                    // text, then transaction info id. A reply of any other shape
                                    // throws into the catch block.
                                    getStatusCodeText = transactionResponse.Split('&');
                                    transactionStatusCodeSplitText = getStatusCodeText[0].ToString().Split('=');
                                    transactionStatusTextSplitText = getStatusCodeText[1].ToString().Split('=');
                                    transactionStatus.StatusCode = transactionStatusCodeSplitText[1].ToString();
                                    transactionStatus.Status = transactionStatusTextSplitText[1].ToString();
                                    transactionInfoId = Convert.ToString(getStatusCodeText[2].ToString().Split('=')[1]);


                                    // On success the updates match the cash branch: the invoice
                                    // tip and total grow by the tip, and the payment row is marked
                                    // captured with the new transaction info id.
                                    if (transactionStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                    {
                                        result = true;
                                        InvoiceDetails invoiceDetails = databaseEntities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();

                                        if (invoiceDetails != null)
                                        {
                                            invoiceDetails.ModifiedDate = DateTime.UtcNow;
                                            // Adds to the existing invoice tip and total, so
                                            // repeated successful adjustments on one invoice add
                                            // up.
                                            invoiceDetails.TipAmount = (invoiceDetails.TipAmount) + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            invoiceDetails.TotalAmount = (invoiceDetails.TotalAmount) + Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                            databaseEntities.SaveChanges();
                                        }

                                        // Finds the payment row by receipt number. Tip is
                                        // replaced, PaidAmount is raised by the tip, and the row
                                        // is marked as captured.
                                        mobilePaymentDetails = databaseEntities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                        mobilePaymentDetails.TipAmount = Convert.ToDouble(invoiceDetailRequest.TipAmount);
                                        mobilePaymentDetails.IsTipAdjusted = true;
                                        mobilePaymentDetails.PaidAmount = mobilePaymentDetails.PaidAmount + Convert.ToDecimal(invoiceDetailRequest.TipAmount);
                                        mobilePaymentDetails.PaymentStatus = MobileAppStaticValue.Captured;
                                        mobilePaymentDetails.IsCaptured = true;
                                        mobilePaymentDetails.TransactionInfoId = Convert.ToInt32(transactionInfoId);
                                        databaseEntities.MobilePaymentDetail.Add(mobilePaymentDetails);
                                        // Marks the tracked payment entity as Modified so that
                                        // SaveChanges writes an update for this receipt's row.
                                        databaseEntities.Entry(mobilePaymentDetails).State = System.Data.Entity.EntityState.Modified;
                                        databaseEntities.SaveChanges();

                                        if (mobilePaymentDetails != null)
                                        {
                                            // Reads the saved receipt back to build the detail
                                            // returned for this card receipt. This mirrors the
                                            // cash branch field for field.
                                            GetReceiptData_Result getReceiptData = databaseEntities.GetReceiptData(invoiceDetailRequest.ReceiptNumber).FirstOrDefault();
                                            if (getReceiptData != null)
                                            {
                                                PaymentDetail paymentDetail = new PaymentDetail();
                                                string autoHostTimeZone = ConfigurationManager.AppSettings["AutoHostTimeZone"];
                                                paymentDetail.IsTipAdjusted = getReceiptData.MPDIsTipAdjusted;
                                                paymentDetail.OrderNumber = getReceiptData.MPDOrderNumber;
                                                paymentDetail.TenderType = getReceiptData.MPDTenderType;

                                                paymentDetail.PaidAmount = getReceiptData.MPDPaidAmount;
                                                paymentDetail.TipAmount = getReceiptData.TipAmount;
                                                paymentDetail.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(getReceiptData.MPDCreatedDate), objMerchantInfo.MerchantTimeZone).ToString();
                                                DateTime tempcreateddate = getReceiptData.MPDCreatedDate ?? DateTime.UtcNow;
                                                DateTime tempCreateDate = GenericHandler.ConvertTimeZone(tempcreateddate, autoHostTimeZone).Date;
                                                DateTime autoCloseDateTime = Convert.ToDateTime(tempCreateDate.ToString("MM/dd/yyyy") + " " + objMerchantInfo.AutoHostTime);
                                                // Same derivation as for cash: the created day in
                                                // AutoHostTimeZone plus the merchant AutoHostTime,
                                                // converted to UTC.
                                                paymentDetail.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(autoCloseDateTime, autoHostTimeZone).ToString();
                                                paymentDetail.AmountChanges = Convert.ToDouble(getReceiptData.IDSAmountChanges);
                                                paymentDetail.AmountTender = Convert.ToDouble(getReceiptData.IDSAmountTender);
                                                paymentDetail.AID = getReceiptData.TIAID == null ? string.Empty : getReceiptData.TIAID;
                                                paymentDetail.AuthCode = getReceiptData.TIAuthCode == null ? string.Empty : getReceiptData.TIAuthCode;
                                                paymentDetail.IVULotoID = Convert.ToInt32(getReceiptData.TIIVULotoID);
                                                paymentDetail.ReceiptNumber = getReceiptData.MPDReceiptNumber;
                                                paymentDetail.PaymentMode = getReceiptData.PaymentMode;
                                                paymentDetail.PaymentStatus = getReceiptData.PaymentStatus;
                                                paymentDetail.OrderDiscount = getReceiptData.OrderDiscount;
                                                paymentDetail.OrderType = getReceiptData.OrderType;
                                                paymentDetail.TaxAmount = getReceiptData.TaxAmount;
                                                paymentDetail.ItemIds = getReceiptData.ItemIds;
                                                paymentDetail.SplitItemIds = getReceiptData.SplitItemIds;
                                                paymentDetail.IsRefundedByAmount = getReceiptData.IsRefundedByAmount;
                                                paymentDetail.TypeOfRecord = getReceiptData.RecordType == null ? string.Empty : getReceiptData.RecordType;
                                                paymentDetail.CreatedOn = getReceiptData.MPDCreatedOn;
                                                paymentDetail.IsSubUser = getReceiptData.MPDIsSubUser;
                                                paymentDetail.Parent_UserID = getReceiptData.MPDParentUSerId;
                                                paymentDetail.IsCaptured = getReceiptData.MPDIsCaptured;
                                                paymentDetail.EmployeeName = getEmployeeNameById(databaseEntities, paymentDetail.CreatedOn ?? 0, paymentDetail.IsSubUser);
                                                // This check is on the stored tender type from the
                                                // receipt data, not on the switch value, so the
                                                // card-only fields depend on what GetReceiptData
                                                // returns.
                                                if (getReceiptData.MPDTenderType.ToLower().Equals("emv"))
                                                {
                                                    paymentDetail.CardNumber = getReceiptData.TICardNumber == null ? string.Empty : getReceiptData.TICardNumber;
                                                    paymentDetail.SystemTrace = Convert.ToInt32(getReceiptData.TISystemTrace);
                                                    paymentDetail.ActualCardType = getReceiptData.TICardType;
                                                    paymentDetail.CardIssuer = getReceiptData.TICardIssuer;
                                                    paymentDetail.IVULotoID = Convert.ToInt32(getReceiptData.TIIVULotoID);
                                                    paymentDetail.ID = Convert.ToInt32(getReceiptData.TransactionID);
                                                    paymentDetail.TransactionNumber = Convert.ToString(getReceiptData.TransactionID);
                                                }

                                                // Added to the list shared across the batch, after
                                                // any earlier receipts' details.
                                                paymentDetails.Add(paymentDetail);
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }

                    // Success needs just one captured receipt. Receipts that were skipped or
                    // declined are not reported one by one; they are simply missing from
                    // PaymentDetails.
                    if (result)
                    {
                        mpdTipResponse.PaymentDetails = paymentDetails;
                        mobilePaymentDetailResponse.ResponseData = mpdTipResponse;
                        mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // When no receipt succeeded, no ResponseData is attached, even though some
                        // receipts may have been tried.
                        mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
                else
                {
                    // Reached only for an empty receipt list.
                    mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                }

                return mobilePaymentDetailResponse;
            }
            catch (Exception ex)
            {
                // The exception is logged with its full text, and the batch stops at the receipt
                // that threw. Later receipts are not attempted.
                ErrorLogging.LogInfo("BulkTipAdjustment Error:" + ex.ToString());
                // Details captured before the exception are still returned, so the client can see
                // which receipts were committed even though the status is failed.
                if (paymentDetails.Count > 0)
                {
                    mpdTipResponse.PaymentDetails = paymentDetails;
                    mobilePaymentDetailResponse.ResponseData = mpdTipResponse;
                }
                // Any exception gives a failed status, even when earlier receipts were already
                // captured and saved.
                mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                return mobilePaymentDetailResponse;
            }
        }

        #endregion

        #endregion
    }
}
