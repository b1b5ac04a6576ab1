/*
 * Applies a tip to a restaurant payment that has already gone through, and stores or updates a
 * merchant's tip settings. AdjustTipInRestaurant loads the transaction by receipt number and
 * resolves the owning merchant account. For cash or EMV tenders it sends a tip transaction through
 * GenericHandler.SendToServer. On a success code it adds the tip to the stored invoice and payment
 * rows, then returns every payment row for that receipt. UpdateTipAdjustment finds the merchant
 * account for a login name and inserts or overwrites the TipAdjustment row kept per owning user.
 * Both methods open their own MobileApp_Entities context, report results through localized
 * resource strings, and turn any exception into a logged, failed response.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Reports every failure as a failed response instead of throwing. The outer catch covers a
        /// missing receipt, a malformed server reply, a non-numeric transaction id and a missing
        /// payment row. The tip amount always comes from Request, never from the stored
        /// transaction, so the caller decides how much is added.
        /// </summary>
        public MobilePaymentDetailResponse AdjustTipInRestaurant(TipAdjustmentInRestaurant Request)
        {
            MobilePaymentDetailResponse mobilePaymentDetailResponse = new MobilePaymentDetailResponse();
            // Filled and attached as ResponseData only when an adjustment succeeds; every other
            // path returns without it.
            MobilePaymentDetailTipResponse mobilePaymentDetailRespons = new MobilePaymentDetailTipResponse();
            var mobilePaymentDetailNew = new MobilePaymentDetail();
            InvoiceDetailsRequest invoiceDetailsRequest = new InvoiceDetailsRequest();
            // Starts as "US" so that failures before the user's language is known can still
            // resolve resource strings; it is replaced with the user's language once the merchant
            // user is found.
            var culture = "US";
            try
            {
                // Parsing state shared by both tender branches, holding the split server reply and
                // the status read from it.
                string[] result = null;
                string[] ArrstatusCode = null;
                string[] ArrTransactionStatus = null;
                // posID and TransactionInfoId are still empty when they are handed to the request
                // builders; TransactionInfoId gets a value only from the server reply.
                string posID = string.Empty;
                int userID = 0;
                string WalletCardNumber = string.Empty;
                string TransactionInfoId = string.Empty;
                TransactionInfoStatus myDeserializedStatus = new TransactionInfoStatus();

                using (var entities = new MobileApp_Entities())
                {
                    // Maps the first row returned for the receipt into a request object, with a
                    // null IsTipAdjusted counting as not adjusted and IsRetail fixed to false for
                    // the later send. If no row exists, FirstOrDefault yields null, the
                    // IsTipAdjusted check below throws, and the catch reports TipAdjustmentFailed.
                    invoiceDetailsRequest = entities.usp_getTransactionInfoUsingReceiptNo(Request.ReceiptNumber).Select(x =>
                    {
                        var InvoiceDetails = new InvoiceDetailsRequest();
                        InvoiceDetails.SystemTrace = Convert.ToString(x.SystemTrace);
                        InvoiceDetails.PaidAmount = Convert.ToDouble(x.PaidAmount);
                        InvoiceDetails.InvoiceNumber = x.OrderNumber;
                        InvoiceDetails.IsIVULotoIDGenerate = true;
                        InvoiceDetails.IsTipAdjusted = x.IsTipAdjusted.HasValue ? x.IsTipAdjusted.GetValueOrDefault() : false;
                        InvoiceDetails.TenderType = x.TenderType;
                        InvoiceDetails.TipAmount = Convert.ToDouble(Request.TipAmount);
                        InvoiceDetails.ReceiptNumber = x.ReceiptNumber;
                        InvoiceDetails.LoggedInUserName = x.EmailId;
                        InvoiceDetails.IsRetail = false;
                        InvoiceDetails.DeviceType = Request.DeviceType;
                        InvoiceDetails.CardDetail = new CardDetails() { CardType = x.ActualCardType, CardEntryMode = x.CardEntryMode};
                        return InvoiceDetails;
                    }).FirstOrDefault();

                    // Rejects a receipt whose tip is already marked adjusted, before any user
                    // lookup or server call, so the message still uses the "US" culture.
                    if (invoiceDetailsRequest.IsTipAdjusted)
                    {
                        mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                        mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                        return mobilePaymentDetailResponse;
                    }
                    // Turns the card entry mode text into CardDetail.Type: mag_swipe gives 0, chip
                    // 1, emvctls 2 and msrctls 3. The comparisons are case-sensitive, and any
                    // other value, including null, leaves Type at its default.
                    if (invoiceDetailsRequest.CardDetail.CardEntryMode == "mag_swipe")
                    {
                        invoiceDetailsRequest.CardDetail.Type = 0;
                    }
                    if (invoiceDetailsRequest.CardDetail.CardEntryMode == "chip")
                    {
                        invoiceDetailsRequest.CardDetail.Type = 1;
                    }
                    if (invoiceDetailsRequest.CardDetail.CardEntryMode == "emvctls")
                    {
                        invoiceDetailsRequest.CardDetail.Type = 2;
                    }
                    if (invoiceDetailsRequest.CardDetail.CardEntryMode == "msrctls")
                    {
                        invoiceDetailsRequest.CardDetail.Type = 3;
                    }
                    // Looks up the merchant user by the email stored with the transaction. If no
                    // row comes back, reading UserId throws and the catch reports
                    // TipAdjustmentFailed.
                    var userDetails = entities.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailsRequest.LoggedInUserName, 0).FirstOrDefault();
                    // A row with no UserId counts as an invalid user and returns before any
                    // request is built or sent.
                    if (userDetails.UserId == null)
                    {
                        mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                        mobilePaymentDetailResponse.Status = MessageLog.Failed.ToString();
                        mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return mobilePaymentDetailResponse;
                    }
                    if (!Object.Equals(userDetails, null))
                    {
                        // From here on every message uses the user's own language instead of "US".
                        culture = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                        // For a sub-user the parent account owns the merchant settings, so userID
                        // becomes the parent id and the sub-user's own id travels in SubUserId.
                        // For example, sub-user 57 under parent 12 gives userID 12 and SubUserId
                        // 57; a top-level user 12 gives userID 12 and leaves SubUserId unset.
                        if ((userDetails.IsSubUser == true))
                        {
                            userID = Convert.ToInt32(userDetails.Parent_UserId);
                            invoiceDetailsRequest.SubUserId = userDetails.UserId ?? 0;
                        }
                        else
                        {
                            userID = userDetails.UserId ?? 0;
                        }
                        // Merchant details always come from the owning account resolved above,
                        // never from the sub-user.
                        var objMerchantInfo = GetMerchantDetails(userID, false);
                        // ToLower makes the tender match case-insensitive, so "Cash" and "CASH"
                        // both take the cash branch. A null TenderType throws here and ends in the
                        // catch.
                        switch (invoiceDetailsRequest.TenderType.ToLower())
                        {
                            case "cash":
                                // Builds the cash request and logs it. It goes to the same
                                // CreditCardC endpoint as the EMV branch; only the request builder
                                // differs.
                                string postRequestCash = GenericHandler.GetFormattedTransactionRequest(SetTransactionRequestValueForCash(invoiceDetailsRequest, objMerchantInfo, TransactionInfoId, posID));
                                ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(postRequestCash));
                                // The reply must hold at least three '&'-separated key=value
                                // pairs. They are read by position, not by key: status code first,
                                // status second, transaction info id third. For "a=1&b=OK&c=845",
                                // StatusCode is "1", Status "OK" and TransactionInfoId "845".
                                // Fewer pairs, or a pair without '=', raise
                                // IndexOutOfRangeException, which the catch reports as failed.
                                result = GenericHandler.SendToServer(postRequestCash, MobileAppStaticValue.CreditCardC, invoiceDetailsRequest.IsRetail).Split(new char[] { '&' });
                                ArrstatusCode = result[0].ToString().Split('=');
                                ArrTransactionStatus = result[1].ToString().Split('=');
                                myDeserializedStatus.StatusCode = ArrstatusCode[1].ToString();
                                myDeserializedStatus.Status = ArrTransactionStatus[1].ToString();
                                TransactionInfoId = Convert.ToString((result[2].ToString().Split('='))[1]);
                                // Compares as text against the string form of statusCodeSuccess.
                                // Any other code takes the failed branch and leaves the database
                                // untouched.
                                if (myDeserializedStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                {
                                    // Adds the tip on top of the invoice's existing tip and total.
                                    // With tip 2.0, total 20.0 and a new tip of 3, they become 5.0
                                    // and 23.0. A missing invoice is skipped and the payment row
                                    // is still updated. This SaveChanges commits on its own, so
                                    // the invoice change is already stored when the payment-row
                                    // update below runs.
                                    var Invoice = entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailsRequest.InvoiceNumber).FirstOrDefault();
                                    if (Invoice != null)
                                    {
                                        Invoice.ModifiedDate = DateTime.UtcNow;
                                        Invoice.TipAmount = Invoice.TipAmount + Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                        Invoice.TotalAmount = Invoice.TotalAmount + Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                        entities.SaveChanges();
                                    }
                                    // Unlike the invoice, the payment row's TipAmount is replaced
                                    // by the new tip while PaidAmount grows by it in decimal.
                                    // PaidAmount 20.00 with a tip of 3 gives TipAmount 3 and
                                    // PaidAmount 23.00. If no payment row matches the receipt, the
                                    // next line throws and the catch reports failure.
                                    mobilePaymentDetailNew = entities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailsRequest.ReceiptNumber).FirstOrDefault();
                                    mobilePaymentDetailNew.TipAmount = Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                    mobilePaymentDetailNew.IsTipAdjusted = true;
                                    // The server's transaction id must parse as an int; a
                                    // non-numeric value throws here, after the invoice has been
                                    // saved.
                                    mobilePaymentDetailNew.TransactionInfoId = Convert.ToInt32(TransactionInfoId);
                                    mobilePaymentDetailNew.PaymentStatus = MobileAppStaticValue.Captured;
                                    mobilePaymentDetailNew.IsCaptured = true;
                                    mobilePaymentDetailNew.PaidAmount = Convert.ToDecimal(mobilePaymentDetailNew.PaidAmount) + Convert.ToDecimal(invoiceDetailsRequest.TipAmount);
                                    // Add marks the already tracked row as Added. Setting its
                                    // state to Modified right after makes SaveChanges update the
                                    // existing row instead of inserting a copy.
                                    entities.MobilePaymentDetail.Add(mobilePaymentDetailNew);
                                    entities.Entry(mobilePaymentDetailNew).State = System.Data.Entity.EntityState.Modified;
                                    entities.SaveChanges();
                                    // Reads back every payment row sharing the receipt, including
                                    // the one just updated, and maps it to PaymentDetail. With no
                                    // rows, PaymentDetails stays unset. CreatedDate is turned into
                                    // text with the server's current culture.
                                    var listMobilePaymentDetail = entities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailsRequest.ReceiptNumber).ToList();
                                    if (listMobilePaymentDetail.Count > 0)
                                    {
                                        mobilePaymentDetailRespons.PaymentDetails = listMobilePaymentDetail.Select(x => new PaymentDetail()
                                        {
                                            TipAmount = x.TipAmount,
                                            TenderType = x.TenderType,
                                            PaidAmount = x.PaidAmount,
                                            PaymentMode = x.PaymentMode,
                                            PaymentStatus = x.PaymentStatus,
                                            ReceiptNumber = x.ReceiptNumber,
                                            TaxAmount = x.TaxAmount,
                                            OrderType = x.OrderType,
                                            AmountChanges = Convert.ToDouble(x.AmountChanges),
                                            AmountTender = Convert.ToDouble(x.AmountTender),
                                            CreatedDate = x.CreatedDate.ToString(),
                                            CreatedOn = x.CreatedOn,
                                            IsTipAdjusted = x.IsTipAdjusted
                                        }).ToList();
                                    }
                                    // Success is reported only after both saves have gone through.
                                    mobilePaymentDetailResponse.ResponseData = mobilePaymentDetailRespons;
                                    mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Success", culture);
                                    mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjusted", culture);
                                }
                                else
                                {
                                    // A non-success status code writes nothing to the database and
                                    // returns no ResponseData.
                                    mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                    mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                                }
                                break;
                            // The EMV branch follows the cash flow but uses the card request
                            // builder and also logs the raw reply.
                            case "emv":
                                string EMVSerialNumber = string.Empty;
                                bool status = false;

                                // Builds the card request from the same invoice data, merchant
                                // info and still-empty TransactionInfoId and posID as the cash
                                // branch.
                                var postRequest = SetTransactionRequestValueForCardTransaction(
                                    invoiceDetailsRequest, objMerchantInfo, TransactionInfoId, posID);
                                if (!string.IsNullOrEmpty(EMVSerialNumber) && EMVSerialNumber[0] == '3')
                                {
                                    postRequest.CardNumber = EMVSerialNumber;
                                    postRequest.EMailId = "";
                                }

                                string postRequestCard = GenericHandler.GetFormattedTransactionRequest(postRequest);
                                ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(postRequestCard));
                                // The raw reply is logged before parsing, so a malformed reply
                                // that throws during parsing is still recorded.
                                string responseData = GenericHandler.SendToServer(postRequestCard, MobileAppStaticValue.CreditCardC, invoiceDetailsRequest.IsRetail);
                                ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseData));


                                // Parses the reply by the same positional key=value rule as the
                                // cash branch, with the same IndexOutOfRangeException on a short
                                // reply.
                                result = responseData.Split(new char[] { '&' });
                                ArrstatusCode = result[0].ToString().Split('=');
                                ArrTransactionStatus = result[1].ToString().Split('=');
                                myDeserializedStatus.StatusCode = ArrstatusCode[1].ToString();
                                myDeserializedStatus.Status = ArrTransactionStatus[1].ToString();
                                TransactionInfoId = Convert.ToString((result[2].ToString().Split('='))[1]);
                                // status becomes true only on an exact text match with the success
                                // code; it stays false otherwise.
                                if (myDeserializedStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                {
                                    status = true;
                                }
                                if (status)
                                {
                                    // Adds the tip to the invoice's tip and total exactly as in
                                    // the cash branch, and commits that change before the payment
                                    // row is touched.
                                    var Invoice = entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailsRequest.InvoiceNumber).FirstOrDefault();
                                    if (Invoice != null)
                                    {
                                        Invoice.ModifiedDate = DateTime.UtcNow;
                                        Invoice.TipAmount = Invoice.TipAmount + Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                        Invoice.TotalAmount = Invoice.TotalAmount + Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                        entities.SaveChanges();
                                    }
                                    // Replaces the payment row's TipAmount, adds the tip to
                                    // PaidAmount and marks the row captured, by the same rule and
                                    // with the same failure on a missing row as in cash.
                                    mobilePaymentDetailNew = entities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailsRequest.ReceiptNumber).FirstOrDefault();
                                    mobilePaymentDetailNew.TipAmount = Convert.ToDouble(invoiceDetailsRequest.TipAmount);
                                    mobilePaymentDetailNew.IsTipAdjusted = true;
                                    mobilePaymentDetailNew.TransactionInfoId = Convert.ToInt32(TransactionInfoId);
                                    mobilePaymentDetailNew.PaymentStatus = MobileAppStaticValue.Captured;
                                    mobilePaymentDetailNew.IsCaptured = true;
                                    mobilePaymentDetailNew.PaidAmount = Convert.ToDecimal(mobilePaymentDetailNew.PaidAmount) + Convert.ToDecimal(invoiceDetailsRequest.TipAmount);
                                    // Add followed by the Modified state again turns this into an
                                    // update of the existing payment row, not an insert.
                                    entities.MobilePaymentDetail.Add(mobilePaymentDetailNew);
                                    entities.Entry(mobilePaymentDetailNew).State = System.Data.Entity.EntityState.Modified;
                                    entities.SaveChanges();

                                    // Returns all payment rows for the receipt, mapped as in the
                                    // cash branch.
                                    var listMobilePaymentDetail = entities.MobilePaymentDetail.Where(x => x.ReceiptNumber == invoiceDetailsRequest.ReceiptNumber).ToList();
                                    if (listMobilePaymentDetail.Count > 0)
                                    {
                                        mobilePaymentDetailRespons.PaymentDetails = listMobilePaymentDetail.Select(x => new PaymentDetail()
                                        {
                                            TipAmount = x.TipAmount,
                                            TenderType = x.TenderType,
                                            PaidAmount = x.PaidAmount,
                                            PaymentMode = x.PaymentMode,
                                            PaymentStatus = x.PaymentStatus,
                                            ReceiptNumber = x.ReceiptNumber,
                                            TaxAmount = x.TaxAmount,
                                            OrderType = x.OrderType,
                                            AmountChanges = Convert.ToDouble(x.AmountChanges),
                                            AmountTender = Convert.ToDouble(x.AmountTender),
                                            CreatedDate = x.CreatedDate.ToString(),
                                            CreatedOn = x.CreatedOn,
                                            IsTipAdjusted = x.IsTipAdjusted
                                        }).ToList();
                                    }
                                    mobilePaymentDetailResponse.ResponseData = mobilePaymentDetailRespons;
                                    mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Success", culture);
                                    mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjusted", culture);
                                }
                                else
                                {
                                    // A failed EMV reply changes nothing in the database.
                                    mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                    mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                                }

                                break;

                            // Any tender other than cash or emv makes no server call and no
                            // database change. The method then returns the response as
                            // constructed, with no status, code or message set.
                            default:
                                break;
                        }

                    }

                    else
                    {
                        mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                        mobilePaymentDetailResponse.Status = MessageLog.Failed.ToString();
                        mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return mobilePaymentDetailResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // If the failure happened before the user lookup, culture is still "US" here. The
                // exception is logged after the response fields are set.
                mobilePaymentDetailResponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                mobilePaymentDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                mobilePaymentDetailResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                ErrorLogging.LogError(ex);
            }
            return mobilePaymentDetailResponse;
        }

        /// <summary>
        /// Inserts or updates the tip settings kept in one TipAdjustment row per owning user id,
        /// with a sub-user's changes going to the parent's row. On success it returns the stored
        /// values in ResponseData.
        /// </summary>
        public TipAdjustmentResponse UpdateTipAdjustment(TipAdjustmentRequest tipAdjustmentRequest)
        {
            TipAdjustmentResponse tipAdjustmentResponse = new TipAdjustmentResponse();
            TipAdjustmentResponseData tipAdjustmentResponseData = new TipAdjustmentResponseData();
            TipAdjustment tipAdjustment = new TipAdjustment();
            // Assigned only once the user is found, so the unknown-user message is resolved before
            // any language is known.
            string culture = string.Empty;
            // Logs the whole request, serialized as JSON, before any lookup.
            ErrorLogging.LogInfo("Generate Invoice By ACH MerchantId:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(tipAdjustmentRequest));

            try
            {
                using (var entities = new MobileApp_Entities())
                {
                    // Unlike AdjustTipInRestaurant, this lookup passes the request's ParentUserId
                    // as the second argument.
                    var user = entities.usp_MultipleMobileMerchantIdByEmailId(tipAdjustmentRequest.LoggedInUserName, tipAdjustmentRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user, null))
                    {
                        culture = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                        int userId;
                        // A sub-user's settings are stored under the parent's id, so parent and
                        // sub-users share one row; a top-level user uses its own id.
                        if ((user.IsSubUser == true))
                        {
                            userId = Convert.ToInt32(user.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(user.UserId);
                        }
                        // Takes the first row for the owning user; if several exist, only that one
                        // is changed.
                        tipAdjustment = entities.TipAdjustment.Where(x => x.UserId == userId).FirstOrDefault();
                        if (tipAdjustment != null)
                        {
                            // Overwrites every setting, including CreatedDate and CreatedBy. On an
                            // update these therefore hold the time of the last change and the id
                            // of the acting user, which for a sub-user is its own id, not the
                            // parent's.
                            tipAdjustment.UserId = userId;
                            tipAdjustment.MerchantId = user.MerchantId;
                            tipAdjustment.Tip1 = Convert.ToInt32(tipAdjustmentRequest.Tip1);
                            tipAdjustment.Tip2 = Convert.ToInt32(tipAdjustmentRequest.Tip2);
                            tipAdjustment.Tip3 = Convert.ToInt32(tipAdjustmentRequest.Tip3);
                            tipAdjustment.CreatedDate = DateTime.UtcNow;
                            tipAdjustment.CreatedBy = Convert.ToInt32(user.UserId);
                            tipAdjustment.IsAllowTip = tipAdjustmentRequest.IsAllowTip;
                            tipAdjustment.IsTipSuggestion = tipAdjustmentRequest.IsTipSuggestion;
                            tipAdjustment.TipEntry = tipAdjustmentRequest.TipEntry;
                            tipAdjustment.TipOn = tipAdjustmentRequest.TipOn;
                            tipAdjustment.IsTipActive = tipAdjustmentRequest.IsTipActive;
                            tipAdjustment.Tip1Active = tipAdjustmentRequest.IsTip1Active;
                            tipAdjustment.Tip2Active = tipAdjustmentRequest.IsTip2Active;
                            tipAdjustment.Tip3Active = tipAdjustmentRequest.IsTip3Active;
                            tipAdjustment.TipName1 =tipAdjustmentRequest.TipName1;
                            tipAdjustment.TipName2 = tipAdjustmentRequest.TipName2;
                            tipAdjustment.TipName3 = tipAdjustmentRequest.TipName3;
                            entities.SaveChanges();
                            // Update and insert report success with different resource keys.
                            tipAdjustmentResponse.Message = GenericHandler.GetResourceValue("TiupdatepAdjustement", culture);
                            tipAdjustmentResponse.Status = MessageLog.Success.ToString();
                            tipAdjustmentResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Creates the row when the owning user has none yet, filling the same
                            // fields as the update path.
                            tipAdjustment = new TipAdjustment();
                            tipAdjustment.UserId = userId;
                            tipAdjustment.MerchantId = user.MerchantId;
                            tipAdjustment.Tip1 = Convert.ToInt32(tipAdjustmentRequest.Tip1);
                            tipAdjustment.Tip2 = Convert.ToInt32(tipAdjustmentRequest.Tip2);
                            tipAdjustment.Tip3 = Convert.ToInt32(tipAdjustmentRequest.Tip3);
                            tipAdjustment.CreatedDate = DateTime.UtcNow;
                            tipAdjustment.CreatedBy = Convert.ToInt32(user.UserId);
                            tipAdjustment.IsAllowTip = tipAdjustmentRequest.IsAllowTip;
                            tipAdjustment.IsTipSuggestion = tipAdjustmentRequest.IsTipSuggestion;
                            tipAdjustment.TipEntry = tipAdjustmentRequest.TipEntry;
                            tipAdjustment.TipOn = tipAdjustmentRequest.TipOn;
                            tipAdjustment.IsTipActive = tipAdjustmentRequest.IsTipActive;
                            tipAdjustment.Tip1Active = tipAdjustmentRequest.IsTip1Active;
                            tipAdjustment.Tip2Active = tipAdjustmentRequest.IsTip2Active;
                            tipAdjustment.Tip3Active = tipAdjustmentRequest.IsTip3Active;
                            tipAdjustment.TipName1 = tipAdjustmentRequest.TipName1;
                            tipAdjustment.TipName2 = tipAdjustmentRequest.TipName2;
                            tipAdjustment.TipName3 = tipAdjustmentRequest.TipName3;
                            entities.TipAdjustment.Add(tipAdjustment);
                            entities.SaveChanges();
                            tipAdjustmentResponse.Message = GenericHandler.GetResourceValue("TipAdjustement", culture);
                            tipAdjustmentResponse.Status = MessageLog.Success.ToString();
                            tipAdjustmentResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        // The response echoes the stored entity rather than the request, so a null
                        // Tip1, Tip2 or Tip3 is returned as 0. Each TipNActive value appears under
                        // both the IsTipNActive and TipNActive names.
                        if (tipAdjustment != null)
                        {
                            TipAdjustmentResponseData tipAdjustmentResponseDataVar = new TipAdjustmentResponseData()
                            {
                                LoggedInUserName = tipAdjustmentRequest.LoggedInUserName,
                                Tip1 = tipAdjustment.Tip1 ?? 0,
                                Tip2 = tipAdjustment.Tip2 ?? 0,
                                Tip3 = tipAdjustment.Tip3 ?? 0,
                                MerchantId = tipAdjustment.MerchantId,
                                TipOn = tipAdjustment.TipOn,
                                TipEntry = tipAdjustment.TipEntry,
                                IsAllowTip = tipAdjustment.IsAllowTip,
                                IsTipSuggestion = tipAdjustment.IsTipSuggestion,
                                IsTipActive = tipAdjustment.IsTipActive,
                                IsTip1Active = tipAdjustment.Tip1Active,
                                IsTip2Active = tipAdjustment.Tip2Active,
                                IsTip3Active = tipAdjustment.Tip3Active,
                                Tip1Active = tipAdjustment.Tip1Active,
                                Tip2Active = tipAdjustment.Tip2Active,
                                Tip3Active = tipAdjustment.Tip3Active,
                                TipName1 = tipAdjustment.TipName1,
                                TipName2 = tipAdjustment.TipName2,
                                TipName3 = tipAdjustment.TipName3,
                                UserId = tipAdjustment.UserId
                            };
                            tipAdjustmentResponseData = tipAdjustmentResponseDataVar;
                            tipAdjustmentResponse.ResponseData = tipAdjustmentResponseData;
                        }
                        else
                        {
                            tipAdjustmentResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                            tipAdjustmentResponse.Status = MessageLog.Failed.ToString();
                            tipAdjustmentResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return tipAdjustmentResponse;
                        }
                    }
                    else
                    {
                        // No matching user means no database change and an invalidUser failure.
                        tipAdjustmentResponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                        tipAdjustmentResponse.Status = MessageLog.Failed.ToString();
                        tipAdjustmentResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return tipAdjustmentResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed save, yields TipAdjustmentFailed and is logged.
                // The message uses the user's language only if it was read before the failure.
                tipAdjustmentResponse.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", culture);
                tipAdjustmentResponse.Status = MessageLog.Failed.ToString();
                tipAdjustmentResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return tipAdjustmentResponse;
        }

    }
}
