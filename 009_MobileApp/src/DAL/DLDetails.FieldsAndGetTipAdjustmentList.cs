/*
 * Builds mobile-app responses from the database for two requests: a list of tip-adjustment payment
 * details for a merchant, and the dashboard profile of a user found by email. GetTipAdjustmentList
 * resolves the logged-in user to a parent merchant id and a language. It asks a stored procedure
 * for receipt numbers, optionally slices them into a page, then loads each receipt and maps it
 * into a PaymentDetail, using getEmployeeNameById on the same context for the creator's name.
 * GetUserDetails reads one row of a dashboard view and copies it into a request-shaped object.
 * Both open their own entity context per call and turn any exception into a failed, localized
 * response instead of throwing.
 */
using MobileApp.Utility;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using System.Web.Hosting;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

using MobileApp.Model;
using System.Xml.Serialization;
using MobileApp.Entities;

using System.Linq.Expressions;
using Amazon.S3.Transfer;
using Amazon.S3;
using Amazon.S3.Model;
using MobileApp.Business;
using System.Net.Mail;
using log4net;
using WCFParadigmGateway.Gateway;

using ACHProfitStar;
using ACHProfitStar.APITypes;


using BerTlv;
using ACHProfitStar.APIConstants;

using Dukpt;
using System.ServiceModel.Web;
using System.Net.Http;
using Newtonsoft.Json;
using DigitalGiftCard.SlapNCertiHTTPManager;
using WCFParadigmGateway.Utility;
using Newtonsoft.Json.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Settings are read from appSettings each time a DLDetails instance is built; a missing
        /// key leaves the field null rather than failing construction.
        /// </summary>
        private string iosImageURL = ConfigurationManager.AppSettings["WCFGatewayIOSImageURL"];
        private string mailFrom = ConfigurationManager.AppSettings["MailFrom"];
        private string mailPassword = ConfigurationManager.AppSettings["MailPassword"];
        private string mailHost = ConfigurationManager.AppSettings["MailHost"];
        private string mailPort = ConfigurationManager.AppSettings["MailPort"];
        private string mailEnableSSL = ConfigurationManager.AppSettings["MailEnableSSL"];
        /// <summary>
        /// Created with every DLDetails instance, so each instance owns its own quantity-management
        /// object.
        /// </summary>
        BLQuantityManagement blQuantitymanage = new BLQuantityManagement();


        #region TipAdjustment
        /// <summary>
        /// List of Tips Adjusted
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>

        public GetTipAdjustmentResponse GetTipAdjustmentList(TipAdjustmentInRestaurant request)
        {
            // The response starts empty and is filled on exactly one of the success or failure
            // paths before it is returned.
            var response = new GetTipAdjustmentResponse();
            // Stays an empty MerchantInfo when the user lookup finds nothing, so the time-zone and
            // auto-host-time values used in the mapping loops would then be unset.
            var objMerchant = new MerchantInfo();
            // default to these values if not found
            int parentUserId = 0;
            // Stays empty until the user is found, so failure messages produced before that point
            // use the lookup with an empty language code.
            string strLanguageCode = string.Empty;
            bool isContinueData = false;
            int currentPageCount = 0;
            int skipCount = 0;
            int RecordCount = 0;
            int totalPages = 0;
            int totalCount = 0;
            bool ITisTipsAdjusted = false;
            // RowCount and PacketCount are converted from the request; a value of zero or less
            // leaves page size and skip at 0.
            if (Convert.ToInt32(request.RowCount) > 0)
            {
                RecordCount = Convert.ToInt32(request.RowCount);
            }
            if (Convert.ToInt32(request.PacketCount) > 0)
            {
                // The skip is page size times page index. For example, RowCount 10 and PacketCount
                // 2 give skipCount 20, so the page starts at the 21st receipt number.
                skipCount = RecordCount * (Convert.ToInt32(request.PacketCount));
            }

            try
            {
                using (var context = new MobileApp_Entities())
                {
                    // Only the first row of the procedure result is used. A sub-user is mapped to
                    // its parent account, so tips are listed for the owning merchant.
                    var responses = context.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!object.Equals(responses, null))
                    {
                        // The language is looked up before the branch because every message below,
                        // including failures, is localized with it.
                        strLanguageCode = this.GetUserLanguage(Convert.ToInt32(responses.UserId), Convert.ToBoolean(responses.IsSubUser));
                        if (Convert.ToBoolean(responses.IsSubUser))
                        {
                            parentUserId = Convert.ToInt32(responses.Parent_UserId);
                        }
                        else
                        {
                            parentUserId = Convert.ToInt32(responses.UserId);
                        }
                        // Merchant details supply the merchant time zone and the auto-host time
                        // used later to compute each receipt's display date and auto-close time.
                        objMerchant = this.GetMerchantDetails(responses.UserId ?? 0, responses.IsSubUser ?? false);
                    }
                    if (!object.Equals(parentUserId, null))
                    {
                        var objReceiptData = new InvoicePaymentList();
                        var lstReceiptDetails = new List<PaymentDetail>();
                        var transactionIDs = new List<string>();
                        // The flag passed to the stored procedure is true only when the caller did
                        // not ask for all tips.
                        if (!request.IsAllTips)
                        {
                            ITisTipsAdjusted = true;
                        }

                        // Only the receipt numbers are kept; the full receipt rows are fetched one
                        // by one in the loops below.
                        transactionIDs = context.sp_GetTipAdjustmentTransaction(ITisTipsAdjusted, parentUserId).Select(x => x.ReceiptNumber).ToList();

                        // With no matching receipts the method returns early with
                        // TransactionNotFound; paging and mapping never run.
                        if (transactionIDs.Count == 0)
                        {
                            response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Message = GenericHandler.GetResourceValue(MessageLog.TransactionNotFound.ToString(), strLanguageCode);
                            return response;
                        }
                        if (transactionIDs != null && transactionIDs.Count > 0)
                        {
                            #region PageSetUp
                            //true than page setup
                            if (request.IsPageSetUp)
                            {
                                // With a page size of 0 the slice takes one item. Since skipCount
                                // is also 0 then, the page is just the first receipt number.
                                if (RecordCount != 0)
                                {
                                    transactionIDs = transactionIDs.Skip(skipCount).Take(RecordCount).ToList();
                                }
                                else
                                {
                                    transactionIDs = transactionIDs.Skip(skipCount).Take(RecordCount + 1).ToList();
                                }


                                // A full page is taken to mean more data may follow. A page
                                // exactly as long as the remaining data also sets the flag, and
                                // the next request would then get an empty page.
                                if (transactionIDs.Count == RecordCount)
                                {
                                    isContinueData = true;
                                }

                                // currentPageCount is never changed in this method, so a short
                                // page reports RowCount 0. For a full page with RowCount 10 and
                                // skip 20, totalCount is 10 and totalPages is 20/10+1 = 3.
                                totalCount = isContinueData ? RecordCount : currentPageCount;
                                totalPages = isContinueData ? (skipCount / RecordCount) + 1 : 0;
                                foreach (var item in transactionIDs)
                                {
                                    if (item != null)
                                    {
                                        // Each receipt number costs one GetReceiptData call.
                                        // Numbers with no row are skipped silently, so the result
                                        // may hold fewer details than the page held numbers.
                                        var achTransactions = context.GetReceiptData(item).FirstOrDefault();
                                        if (achTransactions != null)
                                        {
                                            var objData = new PaymentDetail();

                                            // The auto-host time zone is read from configuration
                                            // for every receipt and is separate from the
                                            // merchant's own time zone used for CreatedDate.
                                            var timeZone = System.Configuration.ConfigurationManager.AppSettings["AutoHostTimeZone"];
                                            objData.IsTipAdjusted = achTransactions.MPDIsTipAdjusted;
                                            objData.OrderNumber = achTransactions.MPDOrderNumber;
                                            objData.TenderType = achTransactions.MPDTenderType; // Payment Type
                                            objData.PaidAmount = achTransactions.MPDPaidAmount;
                                            objData.TipAmount = achTransactions.TipAmount;
                                            // CreatedDate is shown in the merchant's time zone. A
                                            // null created date becomes DateTime.MinValue here,
                                            // while the auto-close step below falls back to the
                                            // current UTC time.
                                            objData.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(achTransactions.MPDCreatedDate), objMerchant.MerchantTimeZone).ToString();
                                            // The auto-close time takes the receipt's calendar day
                                            // in the auto-host zone, appends the merchant's
                                            // AutoHostTime, parses that text, and converts the
                                            // result back to UTC. For example, a receipt on day D
                                            // with AutoHostTime 23:00 gives 23:00 on day D in that
                                            // zone, expressed in UTC.
                                            DateTime date = GenericHandler.ConvertTimeZone(achTransactions.MPDCreatedDate ?? DateTime.UtcNow, timeZone);
                                            var dateString = date.Date;
                                            // The date is formatted as MM/dd/yyyy and parsed again
                                            // with Convert.ToDateTime, so the parse depends on the
                                            // server culture accepting that format together with
                                            // the stored AutoHostTime text.
                                            var newDateTime = Convert.ToDateTime(dateString.ToString("MM/dd/yyyy") + " " + objMerchant.AutoHostTime);
                                            objData.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC((Convert.ToDateTime(newDateTime)), timeZone).ToString();
                                            objData.AmountChanges = Convert.ToDouble(achTransactions.IDSAmountChanges);
                                            objData.AmountTender = Convert.ToDouble(achTransactions.IDSAmountTender);
                                            // Null AID, auth code and record type become empty
                                            // strings, so clients get a string value for them
                                            // rather than null.
                                            objData.AID = achTransactions.TIAID == null ? string.Empty : achTransactions.TIAID;
                                            objData.AuthCode = achTransactions.TIAuthCode == null ? string.Empty : achTransactions.TIAuthCode;
                                            objData.IVULotoID = Convert.ToInt32(achTransactions.TIIVULotoID);
                                            objData.ReceiptNumber = achTransactions.MPDReceiptNumber;
                                            objData.PaymentMode = achTransactions.PaymentMode;
                                            objData.PaymentStatus = achTransactions.PaymentStatus;
                                            objData.OrderDiscount = achTransactions.OrderDiscount;
                                            objData.OrderType = achTransactions.OrderType;
                                            objData.TaxAmount = achTransactions.TaxAmount;
                                            objData.ItemIds = achTransactions.ItemIds;
                                            objData.SplitItemIds = achTransactions.SplitItemIds;
                                            objData.IsRefundedByAmount = achTransactions.IsRefundedByAmount;
                                            objData.TypeOfRecord = achTransactions.RecordType == null ? string.Empty : achTransactions.RecordType;
                                            objData.CreatedOn = achTransactions.MPDCreatedOn;
                                            objData.IsSubUser = achTransactions.MPDIsSubUser;
                                            objData.Parent_UserID = achTransactions.MPDParentUSerId;
                                            objData.IsCaptured = achTransactions.MPDIsCaptured;
                                            // The creator id and the sub-user flag copied just
                                            // above decide which table supplies the name. A null
                                            // creator id is looked up as 0.
                                            objData.EmployeeName = getEmployeeNameById(context, objData.CreatedOn ?? 0, objData.IsSubUser);
                                            // Tender type must be non-null here. Card details,
                                            // trace number and transaction id are filled only for
                                            // EMV tenders; other tenders keep the PaymentDetail
                                            // defaults for those fields.
                                            if (achTransactions.MPDTenderType.ToLower().Equals("emv"))
                                            {
                                                objData.CardNumber = achTransactions.TICardNumber == null ? string.Empty : achTransactions.TICardNumber;
                                                objData.SystemTrace = Convert.ToInt32(achTransactions.TISystemTrace);
                                                objData.ActualCardType = achTransactions.TICardType;
                                                objData.CardIssuer = achTransactions.TICardIssuer;
                                                objData.IVULotoID = Convert.ToInt32(achTransactions.TIIVULotoID);
                                                objData.ID = Convert.ToInt32(achTransactions.TransactionID);
                                                objData.TransactionNumber = Convert.ToString(achTransactions.TransactionID);
                                            }
                                            lstReceiptDetails.Add(objData);
                                        }
                                    }
                                }

                                // The list is attached even if every lookup was skipped, so a page
                                // can succeed with an empty PaymentDetails list.
                                objReceiptData.PaymentDetails = lstReceiptDetails;
                                response.TipAdjustmentList = objReceiptData;
                            }
                            #endregion PageSetUp
                            #region All Data without Page Setup
                            //List all data without page setUp
                            else
                            {
                                // Without paging, every receipt number is mapped, and the paging
                                // outputs stay 0 and false. This loop repeats the mapping of the
                                // paged branch, so a change to one must be made in both.
                                foreach (var item in transactionIDs)
                                {
                                    if (item != null)
                                    {
                                        var achTransactions = context.GetReceiptData(item).FirstOrDefault();
                                        if (achTransactions != null)
                                        {
                                            var objData = new PaymentDetail();

                                            var timeZone = System.Configuration.ConfigurationManager.AppSettings["AutoHostTimeZone"];
                                            objData.IsTipAdjusted = achTransactions.MPDIsTipAdjusted;
                                            objData.OrderNumber = achTransactions.MPDOrderNumber;
                                            objData.TenderType = achTransactions.MPDTenderType; // Payment Type
                                            objData.PaidAmount = achTransactions.MPDPaidAmount;
                                            objData.TipAmount = achTransactions.TipAmount;
                                            objData.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(achTransactions.MPDCreatedDate), objMerchant.MerchantTimeZone).ToString();
                                            // Same auto-close rule as the paged loop: calendar day
                                            // in the auto-host zone plus the merchant's
                                            // AutoHostTime, converted back to UTC.
                                            DateTime date = GenericHandler.ConvertTimeZone(achTransactions.MPDCreatedDate ?? DateTime.UtcNow, timeZone);
                                            DateTime dateString = date.Date;
                                            var newDateTime = Convert.ToDateTime(dateString.ToString("MM/dd/yyyy") + " " + objMerchant.AutoHostTime);
                                            objData.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(Convert.ToDateTime(newDateTime), timeZone).ToString();
                                            objData.AmountChanges = Convert.ToDouble(achTransactions.IDSAmountChanges);
                                            objData.AmountTender = Convert.ToDouble(achTransactions.IDSAmountTender);
                                            objData.AID = achTransactions.TIAID == null ? string.Empty : achTransactions.TIAID;
                                            objData.AuthCode = achTransactions.TIAuthCode == null ? string.Empty : achTransactions.TIAuthCode;
                                            objData.IVULotoID = Convert.ToInt32(achTransactions.TIIVULotoID);
                                            objData.ReceiptNumber = achTransactions.MPDReceiptNumber;
                                            objData.PaymentMode = achTransactions.PaymentMode;
                                            objData.PaymentStatus = achTransactions.PaymentStatus;
                                            objData.OrderDiscount = achTransactions.OrderDiscount;
                                            objData.OrderType = achTransactions.OrderType;
                                            objData.TaxAmount = achTransactions.TaxAmount;
                                            objData.ItemIds = achTransactions.ItemIds;
                                            objData.SplitItemIds = achTransactions.SplitItemIds;
                                            objData.IsRefundedByAmount = achTransactions.IsRefundedByAmount;
                                            objData.TypeOfRecord = achTransactions.RecordType == null ? string.Empty : achTransactions.RecordType;
                                            objData.CreatedOn = achTransactions.MPDCreatedOn;
                                            objData.IsSubUser = achTransactions.MPDIsSubUser;
                                            objData.Parent_UserID = achTransactions.MPDParentUSerId;
                                            objData.IsCaptured = achTransactions.MPDIsCaptured;
                                            // The employee name comes from the shared context of
                                            // this call, so the lookup runs inside the same unit
                                            // of work as the receipt reads.
                                            objData.EmployeeName = getEmployeeNameById(context, objData.CreatedOn ?? 0, objData.IsSubUser);
                                            // As in the paged loop, card, trace and transaction id
                                            // fields are filled only for EMV tenders.
                                            if (achTransactions.MPDTenderType.ToLower().Equals("emv"))
                                            {
                                                objData.CardNumber = achTransactions.TICardNumber == null ? string.Empty : achTransactions.TICardNumber;
                                                objData.SystemTrace = Convert.ToInt32(achTransactions.TISystemTrace);
                                                objData.ActualCardType = achTransactions.TICardType;
                                                objData.CardIssuer = achTransactions.TICardIssuer;
                                                objData.IVULotoID = Convert.ToInt32(achTransactions.TIIVULotoID);
                                                objData.ID = Convert.ToInt32(achTransactions.TransactionID);
                                                objData.TransactionNumber = Convert.ToString(achTransactions.TransactionID);
                                            }
                                            lstReceiptDetails.Add(objData);
                                        }
                                    }
                                }

                                objReceiptData.PaymentDetails = lstReceiptDetails;
                                response.TipAdjustmentList = objReceiptData;
                            }
                            #endregion
                        }
                        else
                        {
                            response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Message = GenericHandler.GetResourceValue(MessageLog.TransactionNotFound.ToString(), strLanguageCode);
                            return response;

                        }
                        // Both branches set TipAdjustmentList, so success is reported whenever the
                        // receipt numbers were non-empty and no exception occurred.
                        if (response.TipAdjustmentList != null)
                        {
                            // PacketCount echoes the computed page total, not the request's page
                            // index, and RowCount is the page size only when a full page was
                            // returned.
                            response.PacketCount = totalPages;
                            response.RowCount = totalCount;
                            response.IsDataLeft = isContinueData;
                            response.Status = MessageLog.Success.ToString();
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            response.Message = GenericHandler.GetResourceValue(MessageLog.Success.ToString(), strLanguageCode);
                            return response;
                        }
                        else
                        {
                            response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Message = GenericHandler.GetResourceValue(MessageLog.TransactionNotFound.ToString(), strLanguageCode);
                            return response;
                        }


                    }
                    else
                    {
                        response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Message = GenericHandler.GetResourceValue(MessageLog.invalidUser.ToString(), strLanguageCode);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any exception while reading or mapping, such as a failed date parse or
                // conversion, is logged and reported as TransactionNotFound. Partial results are
                // discarded and a failure response is returned instead.
                ErrorLogging.LogError(ex);
                response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Message = GenericHandler.GetResourceValue(MessageLog.TransactionNotFound.ToString(), strLanguageCode);
            }

            return response;
        }

        /// <summary>
        /// Returns "FirstName LastName" for the user. For a sub-user it checks MobileUserDetails by
        /// SubUserId first and then falls back to the User table by the same id; for a main user it
        /// checks only User. If no row matches, the result is null. If a query throws, the
        /// exception is swallowed and the initial empty string is returned, so callers never see an
        /// error from here.
        /// </summary>
        public string getEmployeeNameById(MobileApp_Entities _db, int UserId, bool IsSubuser)
        {
            var empname = string.Empty;
            try
            {
                if (IsSubuser)
                {
                    empname = _db.MobileUserDetails.Where(x => x.SubUserId == UserId).Select(x => x.FirstName + " " + x.LastName).FirstOrDefault();
                    // Falls back only when no sub-user row matched; a matched row always yields at
                    // least the single space between the names, so it is never empty.
                    if (string.IsNullOrEmpty(empname))
                    {
                        empname = _db.User.Where(x => x.UserId == UserId).Select(x => x.FirstName + " " + x.LastName).FirstOrDefault();
                    }
                }
                else
                {
                    empname = _db.User.Where(x => x.UserId == UserId).Select(x => x.FirstName + " " + x.LastName).FirstOrDefault();
                }
            }
            catch (Exception)
            {

            }

            return empname;
        }

        #endregion TipAdjustment

        /// <summary>
        /// Finds the first dashboard-view row whose email matches the request ignoring case and
        /// surrounding spaces, then copies its fields into a ListUserDetailRequest returned as
        /// ResponseData. A null EmailId in the request throws inside the query and ends in the
        /// catch below with DetailsNotFound.
        /// </summary>
        public ListUserDetailResponse GetUserDetails(ListUserDetailRequest userDetailRequest)
        {
            var response = new ListUserDetailResponse();
            var objRequestData = new ListUserDetailRequest();
            string strLanguageCode = string.Empty;

            try
            {
                using (var context = new MobileApp_Entities())
                {
                    // The email comparison is done in the query, so the trim and lower-casing
                    // apply to both the stored and the requested value.
                    var dashboardDetails = (from model in context.VGetUserDashboardDetails
                                            where model.EmailId.Trim().ToLower() == userDetailRequest.EmailId.Trim().ToLower()
                                            select model).FirstOrDefault();


                    if (!object.Equals(dashboardDetails, null))
                    {
                        // The retail flag is computed with the same context before the context is
                        // disposed at the end of the using block.
                        objRequestData.IsRetail = CheckIsRetail(dashboardDetails.UserId, context);
                        // The language is looked up as a main user (sub-user flag false), whatever
                        // kind of account the row belongs to.
                        strLanguageCode = this.GetUserLanguage(Convert.ToInt32(dashboardDetails.UserId), false);
                        objRequestData.UserId = dashboardDetails.UserId;
                        objRequestData.UserName = dashboardDetails.UserName;
                        objRequestData.Password = dashboardDetails.Password;
                        objRequestData.FirstName = dashboardDetails.FirstName;
                        objRequestData.LastName = dashboardDetails.LastName;
                        objRequestData.EmailId = dashboardDetails.EmailId;
                        objRequestData.CreatedOn = dashboardDetails.CreatedOn.ToString();
                        objRequestData.UserMerchantID = dashboardDetails.UserMerchantID;
                        objRequestData.CountryCode = dashboardDetails.CountryCode;
                        objRequestData.DevicePIN = dashboardDetails.DevicePIN;
                        objRequestData.CreditTerminalID = dashboardDetails.CreditTerminalID;
                        objRequestData.CreditMerchantID = dashboardDetails.CreditMerchantID;
                        objRequestData.EncryptedPassword = dashboardDetails.EncryptedPassword;
                        objRequestData.IsUsBased = dashboardDetails.IsUSBased;
                        // A null IsApproved maps to false.
                        objRequestData.IsApproved = dashboardDetails.IsApproved == true;
                        objRequestData.TapMerchantID = dashboardDetails.TapMerchantID;
                        // IsPayment is true whenever the column has a value, whether that value is
                        // true or false; only null gives false.
                        objRequestData.IsPayment = dashboardDetails.IsPayment.HasValue;

                        // The plain password is filled only when an encrypted one exists;
                        // otherwise it keeps its default.
                        if (!string.IsNullOrEmpty(objRequestData.EncryptedPassword))
                        {
                            objRequestData.PlainPassword = EncryptManager.DecryptPassword(dashboardDetails.EncryptedPassword);
                        }
                        response.ResponseData = objRequestData;
                        response.Status = GenericHandler.GetResourceValue(MessageLog.Success.ToString(), strLanguageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        response.Message = GenericHandler.GetResourceValue(MessageLog.Success.ToString(), strLanguageCode);
                    }
                    else
                    {
                        // When no row matches, the language code is still empty, so the not-found
                        // message uses the lookup with an empty language code.
                        response.Message = GenericHandler.GetResourceValue(MessageLog.DetailsNotFound.ToString(), strLanguageCode);
                        response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions here report DetailsNotFound like the missing-row case, but are also
                // logged, so the two cases can be told apart only from the log.
                response.Message = GenericHandler.GetResourceValue(MessageLog.DetailsNotFound.ToString(), strLanguageCode);
                response.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), strLanguageCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }
    }
}
