/*
 * Builds the mobile app's sales and subscription views for one merchant or sub-user. Each method
 * first resolves the user through usp_MultipleMobileMerchantIdByEmailId using an email and a
 * parent user id. It then calls one stored procedure and maps the rows into a response DTO. Every
 * method opens and disposes its own MobileApp_Entities context, so no state is shared between
 * calls. Errors are caught and logged, and the method returns a Status and StatusCode pair instead
 * of throwing; the one exception is an entity validation error in the subscription list, which is
 * rethrown.
 */
using System;
using System.Linq;
using System.Data;
using MobileApp.Model;
using MobileApp.Utility;
using MobileApp.DTO;

namespace MobileApp.DAL
{
    /// <summary>
    /// For getting sales, transaction and subscription details
    /// </summary>
    public partial class DLDetails
    {
        /// <summary>
        /// To get transaction history of user
        /// </summary>
        /// <param name="cashSaleRequest">Logged in user, filter and paging values</param>
        /// <returns>Sale Transation response data list</returns>
        public CashSaleListResponse GetSaleHistoryList(CashSaleRequest cashSaleRequest)
        {

            CashSaleListResponse cashSaleListResponse = new CashSaleListResponse();
            MerchantInfo objmerchantInfo = new MerchantInfo();
            // IsDataLeft tells the client whether another page exists, and sno counts the rows
            // examined on the current page; the paging block below sets both.
            bool IsDataLeft = false;
            int sno = 0;
            int pageCount;
            // Default page size, used when the request asks for zero rows or fewer.
            int rowCount = 20;
            // Language used for the resource lookups below, including the catch block when the
            // user's own language has not been read yet.
            string strlanguag = "eng";

            // A null or non-positive RowCount converts to 0 or less and keeps the default of 20.
            if (Convert.ToInt32(cashSaleRequest.RowCount) > 0)
            {
                rowCount = Convert.ToInt32(cashSaleRequest.RowCount);
            }

            // PacketCount is a zero-based page index, and pageCount is the number of rows to skip.
            // For example, RowCount 20 and PacketCount 2 give pageCount 40, so rows 41 to 60 are
            // returned. A PacketCount of 0 or less means the first page.
            if (Convert.ToInt32(cashSaleRequest.PacketCount) > 0)
            {
                pageCount = Convert.ToInt32(rowCount) * Convert.ToInt32(cashSaleRequest.PacketCount);
            }

            else
                pageCount = 0;


            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    //Get merchant detail by email id.
                    var userDetails = dbEntity.usp_MultipleMobileMerchantIdByEmailId(cashSaleRequest.LoggedInUserName, cashSaleRequest.ParentUserId).FirstOrDefault();
                    // Replaces the default language with the user's stored setting, so every
                    // message below is localized for that user.
                    strlanguag = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));

                   
                    //Return if FilterBy value is null or FilterValue is null or 0
                    if (cashSaleRequest.FilterBy <= 0)
                    {
                        // Filters are checked after the language lookup so the failure messages
                        // are localized; a FilterBy of zero or less is rejected before any history
                        // query runs.
                        cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                        cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        cashSaleListResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);
                        return cashSaleListResponse;
                    }
                    else if (cashSaleRequest.FilterBy > 0)
                    {
                        // FilterBy 5 needs a FilterValue and reports a missing one with the
                        // invoice message; every other positive FilterBy needs one too and reports
                        // it with the generic sale message.
                        if (cashSaleRequest.FilterBy == 5)
                        {
                            if (string.IsNullOrWhiteSpace(cashSaleRequest.FilterValue))
                            {
                                cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                                cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                cashSaleListResponse.Message = GenericHandler.GetResourceValue("InvoiceNotFound", strlanguag);
                                return cashSaleListResponse;
                            }
                        }
                        else if (string.IsNullOrWhiteSpace(cashSaleRequest.FilterValue))
                        {
                            cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                            cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);
                            return cashSaleListResponse;
                        }
                    }

                    // Get merchant time zone
                    objmerchantInfo = GetMerchantDetails(Convert.ToInt32(userDetails.UserId ?? 0), Convert.ToBoolean(userDetails.IsSubUser ?? false));
                    //To get history list
                    var data = dbEntity.usp_GetMobileSaleHistoryList_New(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(cashSaleRequest.IsSubUser), userDetails.Parent_UserId ?? 0, Convert.ToInt32(cashSaleRequest.FilterBy), cashSaleRequest.FilterValue, cashSaleRequest.EndDate, objmerchantInfo.MerchantTimeZone).OrderByDescending(d => d.IssueDate).ToList();
                   
                     // The rows were sorted newest first above, so each page is taken from the
                     // most recent sales backwards.
                     if (data != null && data.Count > 0)
                    {
                        // One row beyond the page size is taken as a probe. If it exists, another
                        // page remains, and the client never needs a separate total count.
                        data = data.Skip(pageCount).Take(rowCount + 1).ToList();

                        // Counts rows until it passes rowCount. With rowCount 20 and 21 rows
                        // fetched, the count reaches 21, IsDataLeft becomes true and the loop
                        // stops; with 7 rows it ends at 7 and IsDataLeft stays false.
                        foreach (var item in data)
                        {
                            item.IssueDate = item.IssueDate;
                            sno++;

                            if (sno > rowCount)
                            {
                                IsDataLeft = true;
                                break;
                            }
                        }
                        // Traced with rowCount 20 and pageCount 40: a full page gives RowCount 20
                        // and PacketCount 40/20+1 = 3, the index the client sends next. A short
                        // last page gives RowCount equal to the rows found and PacketCount 0.
                        var RowCount = IsDataLeft ? rowCount : sno;
                        var PacketCount = IsDataLeft ? (pageCount/rowCount) + 1 : 0;

                        // Take(rowCount) drops the probe row, so the response never holds more
                        // than the page size.
                        cashSaleListResponse.ResponseData = (from x in data.Take(rowCount)
                                                             select new CashSaleResponse
                                                             {
                                                                 // Date and time strings come from the IssueDate
                                                                 // converted to the merchant time zone. A tender type
                                                                 // of "mrdc" in any case is reported as "Check".
                                                                 // PaymentStatus is the upper-cased invoice status
                                                                 // for invoice tenders and the upper-cased order
                                                                 // status otherwise, or empty when that status is
                                                                 // null.
                                                                 Amount = x.totalamount,
                                                                 IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(x.IssueDate), objmerchantInfo.MerchantTimeZone).ToShortDateString(),
                                                                 IssueTime = GenericHandler.ConvertTimeZone(Convert.ToDateTime(x.IssueDate), objmerchantInfo.MerchantTimeZone).ToShortTimeString(),
                                                                 InvoiceNumber = x.invoicenumber,
                                                                 ReceiptNumber = x.recieptnumber,
                                                                 TenderType = x.tendertype.ToLower() == "mrdc" ? "Check" : x.tendertype,
                                                                 CardNumber = x.cardnumber,
                                                                 TotalAmountPaid = x.totalamountpaid,
                                                                 IsSplitPayment = Convert.ToBoolean(x.issplitpayment),
                                                                 IsRefundable = x.isrefundable,
                                                                 TotalPaidAmount = Convert.ToDouble(x.TotalPaidAmount),
                                                                 TotalRefundPaidAmount = Convert.ToDouble(x.TotalRefundPaidAmount),
                                                                 TotalVoidedPaidAmount = Convert.ToDouble(x.TotalVoidedPaidAmount),
                                                                 PaymentStatus = x.tendertype.ToLower() == "invoice" ? (x.InvoicePaymentStatus == null ? string.Empty : x.InvoicePaymentStatus.ToUpper()) : (x.OrderStatus == null ? string.Empty : x.OrderStatus.ToUpper())
                                                             }).ToList<CashSaleResponse>();

                        // The procedure can return rows while the requested page lies past their
                        // end; Skip then leaves nothing, and the call is answered as not found.
                        if (cashSaleListResponse.ResponseData.Count > 0)
                        {
                            cashSaleListResponse.PacketCount = PacketCount;
                            cashSaleListResponse.RowCount = RowCount;
                            cashSaleListResponse.IsDataLeft = IsDataLeft;
                            // Success uses the enum name, not a localized resource, so the success
                            // Status text is the same in every language.
                            cashSaleListResponse.Status = MessageLog.Success.ToString();
                            cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            return cashSaleListResponse;
                        }
                        else
                        {
                            cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                            cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);
                            return cashSaleListResponse;
                        }

                    }
                    else
                    {
                        // No rows at all: FilterBy 1, 5 and 6 each choose their own not-found
                        // message, and any other value uses the generic sale message.
                        if (cashSaleRequest.FilterBy == 1)
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("AmountNotFound", strlanguag);
                        else if (cashSaleRequest.FilterBy == 5)
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("InvoiceNotFound", strlanguag);
                        else if (cashSaleRequest.FilterBy == 6)
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("OrderNotFound", strlanguag);
                        else
                            cashSaleListResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);

                        cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                        cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return cashSaleListResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the user lookup or a row conversion, ends
                // here. The language is whatever had been read by then, at least "eng".
                cashSaleListResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                cashSaleListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                cashSaleListResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);
                ErrorLogging.LogError(ex);
            }
            // Reached only after the catch block, because every path inside the try returns
            // earlier.
            return cashSaleListResponse;
        }

        /// <summary>
        /// To get the sales history report
        /// </summary>
        /// <param name="UserName">User Email Id or "view all"</param>
        /// <param name="dataFilterValue">Date filter value</param>
        /// <returns>Sales History dashboard data</returns>
        public SaleTransactionDashboardChartResponse GetSalesHistoryDashboardData(string UserName, int dataFilterValue, string loggedInUserName, int ParentUserId = 0)
        {
            // Builds per-day totals for each tender type for the dashboard chart, over the period
            // chosen by dataFilterValue.
            SaleTransactionDashboardChartResponse saleTransactionDashboardResponse = new SaleTransactionDashboardChartResponse();
            var email = string.Empty;
            var strlanguag = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    // "view all" in any letter case means the logged-in user's own account is
                    // looked up; any other value is used directly as the email to resolve.
                    if (UserName.ToLower().Equals("view all"))
                    {
                        email = loggedInUserName;
                        UserName = "all";
                    }
                    else
                    {
                        email = UserName;
                    }

                    // Only the first matching merchant row is used, even when the email and parent
                    // id match several.
                    var data = dbEntity.usp_MultipleMobileMerchantIdByEmailId(email, ParentUserId).FirstOrDefault();

                    //Get Sales History Dashboard Details
                    if (!string.IsNullOrEmpty(data.MerchantId))
                    {
                        // The procedure is keyed by the resolved user id, the sub-user flag and
                        // the date filter value; the email itself is not passed.
                        var dashboardDetail = dbEntity.usp_MobileDashboardSalesHistoryDetails(Convert.ToInt32(data.UserId), Convert.ToBoolean(data.IsSubUser), dataFilterValue);


                        // Each row becomes one chart point for its DateDay. Null amounts convert
                        // to 0 and a null DateDay converts to 0.
                        saleTransactionDashboardResponse.ResponseData = (from x in dashboardDetail
                                                                         select new CashSaleDashboardResponse
                                                                         {
                                                                             Cash_Sale = Convert.ToDouble(x.Cash),
                                                                             DateDay = Convert.ToInt32(x.DateDay),
                                                                             Debit = Convert.ToDouble(x.Debit),
                                                                             Credit = Convert.ToDouble(x.Credit),
                                                                             Check = Convert.ToDouble(x.Check),
                                                                             GiftCard = Convert.ToDouble(x.GiftCard),
                                                                         }
                                            ).ToList();

                    }
                    // Success is reported even when the merchant id is empty; in that case
                    // ResponseData is not assigned by this method.
                    saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Success", strlanguag);
                    saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or the mapping are logged, and a DataNotFound failure
                // is returned.
                saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                saleTransactionDashboardResponse.Message = GenericHandler.GetResourceValue("DataNotFound", strlanguag);
                ErrorLogging.LogError(ex);
            }
            return saleTransactionDashboardResponse;
        }

        /// <summary>
        /// Summarizes dashboard transactions by payment status, giving the total amount, count and
        /// average for each status.
        /// </summary>
        public SaleTransactionDashboardResponse GetDashboardTransactionDetail(string UserName, int dataFilterValue, string loggedInUserName, int ParentUserId = 0)
        {
            SaleTransactionDashboardResponse saleTransactionDashboardResponse = new SaleTransactionDashboardResponse();


            var email = string.Empty;
            var strlanguag = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    // The same "view all" rule as the chart method applies. Here the replaced
                    // UserName value "all" is also passed to the procedure below, so it sees
                    // either "all" or the original email.
                    if (UserName.ToLower().Equals("view all"))
                    {
                        email = loggedInUserName;
                        UserName = "all";
                    }
                    else
                    {
                        email = UserName;
                    }

                    var userDetail = dbEntity.usp_MultipleMobileMerchantIdByEmailId(email, ParentUserId).FirstOrDefault();



                    // Start and end dates are passed as null, so only dataFilterValue selects the
                    // period for this summary.
                    var transactionDashboardData = dbEntity.usp_GetDashboardTransactionData(dataFilterValue, userDetail.UserId, userDetail.IsSubUser, null, null, UserName).ToList();

                    // Rows are grouped in memory by PaymentStatus. Groups appear in the order
                    // their status first occurs, and the status itself is not copied into the
                    // result.
                    saleTransactionDashboardResponse.ResponseData = (from whs in transactionDashboardData
                                                                     group whs by whs.PaymentStatus into data
                                                                     select new TotalSaleTransactionDashboardResponse
                                                                     {
                                                                         // Sum and average are rounded to two decimals by
                                                                         // formatting and parsing back. For example, amounts
                                                                         // 10.00, 12.50 and 7.25 give a total of 29.75, a
                                                                         // count of 3 and an average of 9.9166…, which
                                                                         // becomes 9.92.
                                                                         TotalSaleAmount = Convert.ToDouble(string.Format("{0:0.00}", data.Sum(x => x.TotalAmount))),
                                                                         TotalTransactionCount = data.Count(),
                                                                         AverageTransaction = Convert.ToDouble(string.Format("{0:0.00}", data.Average(x => x.TotalAmount))),
                                                                     }
                                            ).ToList();


                    // Success is returned even when the procedure yields no rows, in which case
                    // ResponseData is an empty list.
                    saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Success", strlanguag);
                    saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception ex)
            {
                saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                saleTransactionDashboardResponse.Message = GenericHandler.GetResourceValue("DataNotFound", strlanguag);
                ErrorLogging.LogError(ex);
            }
            return saleTransactionDashboardResponse;
        }

        /// <summary>
        /// Lists the resolved user's subscriptions whose dates fall between startDate and endDate,
        /// as the procedure applies them.
        /// </summary>
        public SubscriptionListResponse GetDashboardSubscriptionList(string UserName, DateTime? startDate, DateTime? endDate, int ParentUserId)
        {
            SubscriptionListResponse subsDashboardResponse = new SubscriptionListResponse();
            string strlanguag = "eng";
            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    // UserName is used directly as the lookup email; there is no "view all"
                    // handling in this method.
                    var userDetail = dbEntity.usp_MultipleMobileMerchantIdByEmailId(UserName, ParentUserId).FirstOrDefault();

                    //Get subscription list
                    subsDashboardResponse.ResponseData = (from x in dbEntity.usp_MobileSubscriptionDetailList(startDate, endDate, userDetail.UserId, userDetail.IsSubUser)
                                                          select new SubscriptionDetailsListResponseData
                                                          {
                                                              // Card holder name, card number and expiry date are
                                                              // stored encrypted and decrypted here, with empty
                                                              // stored values mapped to empty strings. CardNumber
                                                              // keeps only the last four characters of the
                                                              // decrypted value: a 16-character value gives
                                                              // characters 13 to 16. A value shorter than four
                                                              // characters throws, and the general catch handles
                                                              // it. CVV is always returned empty. Null dates
                                                              // convert to DateTime.MinValue before formatting.
                                                              SubscriptionId = x.SubscriptionId,
                                                              Amount = x.Amount,
                                                              TotalAmount = x.TotalAmount,
                                                              TaxAmount = x.TaxAmount,
                                                              TaxRateInPercentage = x.TaxRateInPercentage,
                                                              CardHolderName = string.IsNullOrEmpty(x.CardHolderName) ? string.Empty : EncryptManager.Decrypt(x.CardHolderName),
                                                              NextChargeDate = Convert.ToDateTime(x.NextChargeDate).ToShortDateString(),
                                                              InvoiceNumber = x.InvoiceNumber,
                                                              CardNumber = string.IsNullOrEmpty(x.CardNumber) ? string.Empty : EncryptManager.Decrypt(x.CardNumber).ToString().ToString().Substring(EncryptManager.Decrypt(x.CardNumber).ToString().Length - 4, 4),
                                                              ExpiryDate = string.IsNullOrEmpty(x.ExpiryDate) ? string.Empty : EncryptManager.Decrypt(x.ExpiryDate),
                                                              CVV = string.Empty,
                                                              Comments = x.Comments,
                                                              Frequency = x.Frequency,
                                                              FrequencyDays = x.FrequencyDays,
                                                              FrequencyMonth = x.FrequencyMonth,
                                                              ScheduleStartDate = Convert.ToDateTime(x.ScheduleStartDate).ToShortDateString(),
                                                              ReceiptEmailId = x.ReceiptEmailId,
                                                              ReceiptMobileNumber = x.ReceiptMobileNumber,
                                                              IsActive = x.IsActive
                                                          }).ToList();

                    // Success uses the enum name, matching GetSaleHistoryList rather than the
                    // localized dashboard methods.
                    subsDashboardResponse.Status = MessageLog.Success.ToString();
                    subsDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (System.Data.Entity.Validation.DbEntityValidationException ex)
            {
                // Entity validation errors are written to the console per entity and per property,
                // then rethrown. This is the only failure in the file that reaches the caller as
                // an exception; the specific catch must come before the general one.
                foreach (var eve in ex.EntityValidationErrors)
                {
                    Console.WriteLine("Entity of type \"{0}\" in state \"{1}\" has the following validation errors:",
                        eve.Entry.Entity.GetType().Name, eve.Entry.State);
                    foreach (var ve in eve.ValidationErrors)
                    {
                        Console.WriteLine("- Property: \"{0}\", Error: \"{1}\"",
                            ve.PropertyName, ve.ErrorMessage);
                    }
                }
                throw;
            }
            catch (Exception ex)
            {
                // Any other exception is logged, and a DataNotFound failure is returned.
                subsDashboardResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                subsDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                subsDashboardResponse.Message = GenericHandler.GetResourceValue("DataNotFound", strlanguag);
                ErrorLogging.LogError(ex);
            }

            return subsDashboardResponse;
        }

        /// <summary>
        /// Returns one subscription by its id, with no user lookup, so nothing here ties the
        /// subscription to the caller.
        /// </summary>
        public SubscriptionDetailsResponse GetDashboardSubscriptionDetail(int SubscriptionId)
        {
            SubscriptionDetailsResponse saleTransactionDashboardResponse = new SubscriptionDetailsResponse();
            string strlanguag = "eng";
            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    //Get subscription detail
                    saleTransactionDashboardResponse.ResponseData = (from x in dbEntity.usp_MobileSubscriptionDetailBySubscriptionId(SubscriptionId)
                                                                     select new SubscriptionDetailsListResponseData
                                                                     {
                                                                         // Only the first row is used, and ResponseData is
                                                                         // null when the id matches nothing. Amounts are
                                                                         // rounded to two decimals by formatting and parsing
                                                                         // back. Unlike the list, the full decrypted card
                                                                         // number is returned, along with ZipCode,
                                                                         // SubscriptionName, IsAdvancePayment and
                                                                         // PaymentMethod.
                                                                         Amount = Convert.ToDouble(string.Format("{0:0.00}", x.Amount)),
                                                                         TotalAmount = Convert.ToDouble(string.Format("{0:0.00}", x.TotalAmount)),
                                                                         CardNumber = string.IsNullOrEmpty(x.CardNumber) ? string.Empty : EncryptManager.Decrypt(x.CardNumber),
                                                                         CVV = string.Empty,
                                                                         ExpiryDate = string.IsNullOrEmpty(x.ExpiryDate) ? string.Empty : EncryptManager.Decrypt(x.ExpiryDate),
                                                                         CardHolderName = string.IsNullOrEmpty(x.CardHolderName) ? string.Empty : EncryptManager.Decrypt(x.CardHolderName),
                                                                         Comments = x.Comments,
                                                                         Frequency = x.Frequency,
                                                                         FrequencyDays = x.FrequencyDays,
                                                                         FrequencyMonth = x.FrequencyMonth,
                                                                         NextChargeDate = Convert.ToDateTime(x.NextChargeDate).ToShortDateString(),
                                                                         SubscriptionId = x.SubscriptionId,
                                                                         ScheduleStartDate = Convert.ToDateTime(x.ScheduleStartDate).ToShortDateString(),
                                                                         TaxRateInPercentage = x.TaxRateInPercentage,
                                                                         TaxAmount = x.TaxAmount,
                                                                         IsActive = x.IsActive,
                                                                         ReceiptEmailId=x.ReceiptEmailId,
                                                                         ReceiptMobileNumber=x.ReceiptMobileNumber,
                                                                         InvoiceNumber=x.InvoiceNumber,
                                                                         ZipCode=x.ZipCode,
                                                                         SubscriptionName=x.SubscriptionName,
                                                                         IsAdvancePayment=x.IsAdvancePayment,
                                                                         PaymentMethod = x.PaymentMethod
                                                                     }).FirstOrDefault();

                    // Success is also reported when no subscription was found, so callers must
                    // check ResponseData for null.
                    saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Success", strlanguag);
                    saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception ex)
            {
                // On any exception the message is the sale not-found resource, unlike DataNotFound
                // in the other dashboard methods.
                saleTransactionDashboardResponse.Status = GenericHandler.GetResourceValue("Failed", strlanguag);
                saleTransactionDashboardResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                saleTransactionDashboardResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", strlanguag);
                ErrorLogging.LogError(ex);
            }
            return saleTransactionDashboardResponse;
        }


        /// <summary>
        /// To get the transaction history report
        /// </summary>
        /// <param name="dateRangeValue">Date range filter value</param>
        /// <param name="UserName">User Email Id</param>
        /// <param name="TakeMinimum">Return only the first five transactions</param>
        /// <returns>Transaction History data</returns>
        public SaleTransactionListDashboardResponse GetDashboardTransactionListDetail(int dateRangeValue, string UserName, bool TakeMinimum, DateTime? startDate, DateTime? endDate, int ParentUserId)
        {
            SaleTransactionListDashboardResponse saleTransactionListResponse = new SaleTransactionListDashboardResponse();
            string languag = "eng";

            try
            {
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    //Get merchant detail by email id.
                    var userDetail = dbEntity.usp_MultipleMobileMerchantIdByEmailId(UserName, ParentUserId).FirstOrDefault();
                    
                    // Unlike GetDashboardTransactionDetail, the explicit start and end dates are
                    // passed, and UserName goes to the procedure unchanged.
                    var transactionDashboardData = dbEntity.usp_GetDashboardTransactionData(dateRangeValue, userDetail.UserId, userDetail.IsSubUser, startDate, endDate, UserName).ToList<usp_GetDashboardTransactionData_Result>();

                    // TakeMinimum keeps the first five rows in the procedure's order; no sorting
                    // is applied here.
                    if (TakeMinimum)
                    {
                        // Money fields are rounded to two decimals by formatting and parsing back,
                        // and a null Reason becomes an empty string. IssueDate is shown as stored,
                        // with no time zone conversion, and a null DueDate converts to
                        // DateTime.MinValue. This branch does not set PaymentMode.
                        saleTransactionListResponse.ResponseData = (from data in transactionDashboardData
                                                                    select new TransactionResponseData
                                                                    {
                                                                        TotalAmount = Convert.ToDouble(string.Format("{0:0.00}", data.TotalAmount)),
                                                                        InvoiceNumber = data.InvoiceNumber,
                                                                        IssueDate = Convert.ToDateTime(data.IssueDate).ToShortDateString(),
                                                                        ReceiptNumber = data.RecieptNumber,
                                                                        Latitude = data.Latitude,
                                                                        Longitude = data.Longitude,
                                                                        DueDate = Convert.ToDateTime(data.DueDate),
                                                                        PaymentStatus = data.PaymentStatus,
                                                                        TipAmount= Convert.ToDouble(string.Format("{0:0.00}", data.TipAmount)),
                                                                        TaxAmount = Convert.ToDouble(string.Format("{0:0.00}", data.TaxAmount)),
                                                                        SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", data.SubTotalAmount)),
                                                                        Reason = data.Reason ==null ? string.Empty : data.Reason
                                                                    }
                                          ).Take(5).ToList<TransactionResponseData>();
                    }
                    else
                    {
                        // The full list maps each null money field to 0.0 before rounding, so
                        // 12.345 becomes 12.35 or 12.34 depending on binary rounding, and a null
                        // becomes 0. It also fills PaymentMode.
                        saleTransactionListResponse.ResponseData = (from data in transactionDashboardData
                                                                    select new TransactionResponseData
                                                                    {
                                                                        TotalAmount = Convert.ToDouble(string.Format("{0:0.00}", ((data.TotalAmount != null) ? (double?)Convert.ToDouble(data.TotalAmount) : 0.0))),
                                                                        InvoiceNumber = data.InvoiceNumber,
                                                                        IssueDate = Convert.ToDateTime(data.IssueDate).ToShortDateString(),
                                                                        ReceiptNumber = data.RecieptNumber,
                                                                        Latitude = data.Latitude,
                                                                        Longitude = data.Longitude,
                                                                        DueDate = Convert.ToDateTime(data.DueDate),
                                                                        PaymentStatus = data.PaymentStatus,
                                                                        TipAmount = Convert.ToDouble(string.Format("{0:0.00}", ((data.TipAmount != null) ? (double?)Convert.ToDouble(data.TipAmount) : 0.0))),
                                                                        TaxAmount = Convert.ToDouble(string.Format("{0:0.00}", ((data.TaxAmount != null) ? (double?)Convert.ToDouble(data.TaxAmount) : 0.0))),
                                                                        SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", ((data.SubTotalAmount != null) ? (double?)Convert.ToDouble(data.SubTotalAmount) : 0.0))),
                                                                        Reason = data.Reason ==null ? string.Empty : data.Reason,        
                                                                        PaymentMode= data.PaymentMode
                                                                    }
                                          ).ToList<TransactionResponseData>();
                    }

                    // Success is returned for an empty result as well; only an exception produces
                    // a failure.
                    saleTransactionListResponse.Status = GenericHandler.GetResourceValue("Success", languag);
                    saleTransactionListResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                }
            }
            catch (Exception ex)
            {
                // Failures are always reported in "eng", because this method never reads the
                // user's language.
                saleTransactionListResponse.Status = GenericHandler.GetResourceValue("Failed", languag);
                saleTransactionListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                saleTransactionListResponse.Message = GenericHandler.GetResourceValue("DataNotFound", languag);
                ErrorLogging.LogError(ex);
            }
            return saleTransactionListResponse;
        }
    }
}
