/*
 * Three data-access routines on the partial DLDetails class. GetCashDiscountDetails copies the
 * first stored-procedure row into a cash-discount model, using a context the caller owns.
 * CheckDBANameExists normalises a URL-encoded business name and reports a match only when it
 * exists both as a business detail and as a Tap merchant company. BulkTipAdjustment resolves the
 * logged-in user and its owning merchant, picks the response language and loads merchant info. It
 * then either collects every open EMV credit authorisation for a zero-tip bulk capture or forwards
 * client-supplied receipt tip amounts for capture, and reports outcomes through localized status
 * fields rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.Entity.Infrastructure;
using DigitalGiftCard.Model.AliasLookup;
using System.Data.Entity.Migrations;
using System.Web.Script.Serialization;
using System.Data.Common;
using DigitalGiftCard.Utility;
using DigitalGiftCard.Model;
using static MobileApp.Model.ValidateCustomerModel;
using System.Net.Http;
using DigitalGiftCard.LocationService;
using ClosedXML.Excel;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
         /// <summary>
         /// The context is passed in and not disposed here, so the caller controls its lifetime.
         /// When the procedure returns no row, or anything throws, the caller still gets a new
         /// GetCashDiscount with default values, and the exception is not logged.
         /// </summary>
         public GetCashDiscount GetCashDiscountDetails(int UserId, MobileApp_Entities _db)
        {
            GetCashDiscount getCashDiscountDetail = new GetCashDiscount();
            try
            {

                var dbspGetCashDiscountDetail = _db.Usp_GetCashDiscount(UserId).FirstOrDefault();
                if (dbspGetCashDiscountDetail != null)
                {
                    getCashDiscountDetail.DiscountOnCash = dbspGetCashDiscountDetail.DiscountOnCash;
                    getCashDiscountDetail.ActualDiscount = dbspGetCashDiscountDetail.ActualDiscount;
                    // The procedure returns a numeric flag, and only the value 1 maps to true.
                    // Zero or any other value yields false.
                    getCashDiscountDetail.ISDiscountApply = dbspGetCashDiscountDetail.ISDiscountApply == 1 ? true : false;
                    getCashDiscountDetail.CountryCode = dbspGetCashDiscountDetail.CountryCode;
                }
            }
            catch (Exception ex)
            {

            }
            return getCashDiscountDetail;
        }


        #region CheckDBANameExists
         /// <summary>
         /// Returns false for null or empty input, when either lookup finds nothing, or when an
         /// exception occurs. The exception is logged and not rethrown.
         /// </summary>
         public bool CheckDBANameExists(string dbaName)
         {
             ErrorLogging.GiftCardOfferLog("CheckDBANameExists Service Called");
             bool isUserExits = false;

             try
             {
                 using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                 {
                     if (!string.IsNullOrEmpty(dbaName))
                     {
                         // UrlDecode turns "+" and escapes such as "%20" into their characters.
                         // Any "%" left over is then turned into a space and the ends trimmed, so
                         // "Blue+Cafe" becomes "Blue Cafe" before it is compared.
                         string businessName = Convert.ToString(HttpUtility.UrlDecode(dbaName));
                         businessName = businessName.Replace("%", " ").Trim();

                         // The checks are nested, so the TapMerchantDetails query runs only after
                         // a BusinessDetail match. Both tables must contain the exact normalised
                         // name for the result to be true.
                         if (dbEntities.BusinessDetail.Where(x => x.BusinessName == businessName).Count() > 0)
                         {
                             if (dbEntities.TapMerchantDetails.Where(x => x.Company == businessName).Count() > 0)
                             {
                                 isUserExits = true;
                             }
                         }
                     }
                 }

                 ErrorLogging.GiftCardOfferLog("DBA_Name Exist:" + isUserExits.ToString());

             }
             catch (Exception ex)
             {

                 ErrorLogging.LogError(ex);
                 ErrorLogging.GiftCardOfferLog("CheckDBANameExists Error Message: " + ex);
             }
             return isUserExits;
         }
        #endregion

        #region BulkTipAdjustment
        /// <summary>
        /// Returns early with a failure code when the user is unknown or no eligible receipts or
        /// tip amounts exist. Otherwise it returns the capture helper's response with Status,
        /// StatusCode and Message replaced by localized text.
        /// </summary>
        public MobilePaymentDetailResponse BulkTipAdjustment(TipAdjustmentInRestaurant Request)
        {
            MobilePaymentDetailResponse result = new MobilePaymentDetailResponse();
            List<string> lstReceiptNumber = new List<string>();
            // Messages produced before the user's language is looked up, including those from the
            // catch block, use this default.
            string lang = "US";
            int userId = 0;
            try
            {
                using (MobileApp_Entities _dbEntity = new MobileApp_Entities())
                {
                    // The lookup uses the login name and the ParentUserId as received from the
                    // client, and only the first returned row is used.
                    usp_MultipleMobileMerchantIdByEmailId_Result multipleMobileMerchantIdByEmailIdResult = (from umm in _dbEntity.usp_MultipleMobileMerchantIdByEmailId(Request.LoggedInUserName, Request.ParentUserId)
                                                                                                            select umm).FirstOrDefault<usp_MultipleMobileMerchantIdByEmailId_Result>();
                    if (multipleMobileMerchantIdByEmailIdResult == null || multipleMobileMerchantIdByEmailIdResult.UserId == null)
                    {
                        result.Message = GenericHandler.GetResourceValue("invalidUser", lang);
                        result.Status = MessageLog.Failed.ToString();
                        result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return result;
                    }

                    if (!Object.Equals(multipleMobileMerchantIdByEmailIdResult, null))
                    {
                        lang = GetUserLanguage(Convert.ToInt32(multipleMobileMerchantIdByEmailIdResult.UserId), Convert.ToBoolean(multipleMobileMerchantIdByEmailIdResult.IsSubUser));
                        // For a sub-user, capture runs under the parent merchant's id and the
                        // sub-user's own id is kept in SubUserId. A regular user acts as its own
                        // merchant.
                        if (multipleMobileMerchantIdByEmailIdResult.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(multipleMobileMerchantIdByEmailIdResult.Parent_UserId);
                            Request.SubUserId = multipleMobileMerchantIdByEmailIdResult.UserId != null ? Convert.ToInt32(multipleMobileMerchantIdByEmailIdResult.UserId) : 0;
                            Request.IsSubUser = true;
                        }
                        else
                        {
                            userId = multipleMobileMerchantIdByEmailIdResult.UserId != null ? Convert.ToInt32(multipleMobileMerchantIdByEmailIdResult.UserId) : 0;
                        }
                        // After this block, Request.UserId is always the logged-in account's id
                        // and ParentUserId is the owning merchant's id. The incoming ParentUserId
                        // is overwritten, so the helpers see the resolved values.
                        Request.UserId = multipleMobileMerchantIdByEmailIdResult.UserId != null ? Convert.ToInt32(multipleMobileMerchantIdByEmailIdResult.UserId) : 0;
                        Request.ParentUserId = userId;
                        MerchantInfo merchantInfo = GetMerchantDetails(userId, false);
                        // On the zero-tip path the server decides which receipts to capture. Any
                        // ReceiptNumbers the client sent are replaced by the query result.
                        if (Request.IsZeroAmountTipSet)
                        {
                             // The query selects receipts of this merchant's non-retail,
                             // non-deleted invoices, joined on invoice number equal to order
                             // number. The payment must be EMV credit, not captured by status or
                             // flag, and not yet tip-adjusted. Voided, refunded and partially
                             // refunded invoices, and voided payments, are left out. ToLower makes
                             // the tender and mode comparison case-insensitive.
                             lstReceiptNumber = (from ids in _dbEntity.InvoiceDetails
                                            join mpd in _dbEntity.MobilePaymentDetail on ids.InvoiceNumber equals mpd.OrderNumber
                                            where
                                            ids.Parent_UserID == userId
                                            && ids.IsRetail == false
                                            && ids.IsDeleted == false
                                            && mpd.TenderType.ToLower() == "emv"
                                            && mpd.PaymentMode.ToLower() == "credit"
                                            && mpd.PaymentStatus != MobileAppStaticValue.Captured
                                            && mpd.IsCaptured == false
                                            && mpd.IsTipAdjusted == false
                                            && ids.PaymentStatus != MobileAppStaticValue.Refunded
                                            && ids.PaymentStatus != MobileAppStaticValue.Voided
                                            && mpd.PaymentStatus != MobileAppStaticValue.Voided
                                            && ids.PaymentStatus != MobileAppStaticValue.PartiallyRefunded
                                            select mpd.ReceiptNumber).ToList<string>();
                            // No open authorisation means nothing to capture, so the method stops
                            // with TransactionNotFound instead of calling the capture helper with
                            // an empty list.
                            if (lstReceiptNumber.Count == 0)
                            {
                                result.Message = GenericHandler.GetResourceValue("TransactionNotFound", lang);
                                result.Status = MessageLog.Failed.ToString();
                                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return result;
                            }
                            if (lstReceiptNumber != null && lstReceiptNumber.Count > 0)
                            {
                                Request.ReceiptNumbers = lstReceiptNumber;
                            }
                            else
                            {
                                result.Message = GenericHandler.GetResourceValue("TransactionNotFound", lang);
                                result.Status = MessageLog.Failed.ToString();
                                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return result;
                            }

                            if (Request.ReceiptNumbers.Count > 0)
                            {
                                // Only the helper's StatusCode is read. Its Status and Message are
                                // overwritten with the generic TipAdjusted or TipAdjustmentFailed
                                // text, while other fields of the returned response are kept.
                                result = captureBulkTransaction(Request, merchantInfo, _dbEntity);
                                if (result.StatusCode == MobileAppStaticValue.statusCodeSuccess)
                                {
                                    result.Status = GenericHandler.GetResourceValue("Success", lang);
                                    result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    result.Message = GenericHandler.GetResourceValue("TipAdjusted", lang);
                                }
                                else
                                {
                                    result.Status = GenericHandler.GetResourceValue("Failed", lang);
                                    result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    result.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", lang);
                                }

                            }
                            else
                            {
                                result.Message = GenericHandler.GetResourceValue("TransactionNotFound", lang);
                                result.Status = MessageLog.Failed.ToString();
                                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return result;
                            }
                        }
                        else
                        {
                            // This path trusts the client's receipt-to-tip list. If
                            // ReceiptTipAmounts is null, reading Count throws, and the catch block
                            // turns that into TipAdjustmentFailed.
                            if (Request.ReceiptTipAmounts.Count > 0)
                            {
                                // This gets the same status handling as the bulk path: the helper
                                // decides success, and this method supplies the localized wording.
                                result = captureWithTipAmount(Request, merchantInfo, _dbEntity);
                                if (result.StatusCode == MobileAppStaticValue.statusCodeSuccess)
                                {
                                    result.Status = GenericHandler.GetResourceValue("Success", lang);
                                    result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    result.Message = GenericHandler.GetResourceValue("TipAdjusted", lang);
                                }
                                else
                                {
                                    result.Status = GenericHandler.GetResourceValue("Failed", lang);
                                    result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    result.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", lang);
                                }
                            }
                            else
                            {
                                result.Message = GenericHandler.GetResourceValue("TransactionNotFound", lang);
                                result.Status = MessageLog.Failed.ToString();
                                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return result;
                            }
                        }
                    }
                    return result;
                }

            }
            catch (Exception ex)
            {
                // Unlike the early returns, which use MessageLog.Failed as Status, this uses the
                // localized "Failed" resource. The exception itself is not logged here.
                result.Status = GenericHandler.GetResourceValue("Failed", lang);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                result.Message = GenericHandler.GetResourceValue("TipAdjustmentFailed", lang);
                return result;
            }
        }
        #endregion
    }
}
