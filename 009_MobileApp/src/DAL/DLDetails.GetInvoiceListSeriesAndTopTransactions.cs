/*
 * Reads sale and invoice data for the mobile app through Entity Framework stored-procedure calls.
 * It turns that data into response objects that carry a status, a status code and a localized
 * message. Every method first resolves the caller's user row from the login name and parent user
 * id. It then uses that row's UserId and IsSubUser for the main query and maps the result rows
 * into TransactionResponseData or InvoiceDetailResponseData. The three list methods page the same
 * way: load all rows, filter in memory, skip RowCount times PacketCount rows, and take one extra
 * row to decide IsDataLeft. Any exception is logged and becomes a Failed response rather than
 * being rethrown.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Validation;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http.Headers;
using System.Web;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Transcation List by Amount Desc
        /// </summary>
        /// <returns></returns>
        public SaleTransactionListDashboardResponse GetDashboardTopTransactionList(string UserName, int ParentUserId = 0)
        {
            // Returns the top-selling transactions for the user resolved from UserName and
            // ParentUserId, with amounts rounded to two decimals. On any exception the response
            // carries Failed and DataNotFound instead of data.
            SaleTransactionListDashboardResponse objSaleTransactionListResponse = new SaleTransactionListDashboardResponse();
            // language is never reassigned in this method, so every resource lookup below uses
            // this initial value rather than the user's language setting as the list methods do.
            string language = string.Empty;

            try
            {
                // The context is disposed at the end of this block, so both procedure results are
                // materialized with ToList while it is still open.
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    // FirstOrDefault takes the first user row the procedure returns. If there is
                    // none, reading UserId on the next line throws and the catch block builds the
                    // Failed response.
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserdetails = objEntity.usp_MultipleMobileMerchantIdByEmailId(UserName, ParentUserId).FirstOrDefault();
                    // The rows are mapped in the order this procedure returns them; no sorting
                    // happens in this method.
                    List<usp_GetMobileTopSellingInMonth_Result> lstTopSaledata = objEntity.usp_GetMobileTopSellingInMonth(objUserdetails.UserId, objUserdetails.IsSubUser).ToList();

                    // IssueDate is sent as a culture-dependent short date string, while DueDate
                    // stays a DateTime. Convert.ToDateTime turns a null date into
                    // DateTime.MinValue, and a null Reason becomes an empty string.
                    objSaleTransactionListResponse.ResponseData = (from data in lstTopSaledata
                                                                   select new TransactionResponseData
                                                                   {
                                                                       // Each amount is formatted to two decimals and
                                                                       // parsed back, which rounds it: 12.3456 becomes the
                                                                       // string 12.35 and then the double 12.35, and a null
                                                                       // amount becomes 0. Both steps use the current
                                                                       // culture, so the round trip stays consistent.
                                                                       TotalAmount = Convert.ToDouble(string.Format("{0:0.00}", data.TotalAmount ?? 0.0)),
                                                                       InvoiceNumber = data.InvoiceNumber,
                                                                       IssueDate = Convert.ToDateTime(data.IssueDate).ToShortDateString(),
                                                                       ReceiptNumber = data.RecieptNumber,
                                                                       Latitude = data.Latitude,
                                                                       Longitude = data.Longitude,
                                                                       DueDate = Convert.ToDateTime(data.DueDate),
                                                                       PaymentStatus = data.PaymentStatus,
                                                                       TipAmount = Convert.ToDouble(string.Format("{0:0.00}", data.TipAmount ?? 00)),
                                                                       TaxAmount = Convert.ToDouble(string.Format("{0:0.00}", data.TaxAmount ?? 00)),
                                                                       SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", data.SubTotalAmount ?? 00)),
                                                                       Reason = data.Reason == null ? string.Empty : data.Reason,
                                                                   }).ToList();
                }

                // Success is only set once the whole mapping has run, so an exception anywhere
                // above leaves the Failed values from the catch block instead.
                objSaleTransactionListResponse.Status = GenericHandler.GetResourceValue("Success", language);
                objSaleTransactionListResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

            }
            catch (Exception ex)
            {
                // Failure here always reports DataNotFound, whatever the exception was; the
                // exception itself only goes to the error log.
                objSaleTransactionListResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                objSaleTransactionListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objSaleTransactionListResponse.Message = GenericHandler.GetResourceValue("DataNotFound", language);

                //error logging
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objSaleTransactionListResponse;
        }     

        /// <summary>
        /// To Get the Invoice List
        /// </summary>
        /// <param name="invoiceDetailRequest"></param>
        /// <returns>Invoice list for transaction</returns>
        public ListInvoiceResponse GetInvoiceList(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            // Returns one page of invoices for the logged-in user, optionally narrowed to one
            // invoice number or one due date. The paging fields in the response are what the
            // client sends back to ask for the next page.
            ListInvoiceResponse objInvoiceResponseData = new ListInvoiceResponse();
            MerchantInfo objMerchantInfo = new MerchantInfo();
            bool isDataLeft = false;
            int invCount = 0;
            int toTalRecord = 0;
            // The page size defaults to 20 rows when the request gives no positive RowCount.
            int rowNumber = 20;
            string language = string.Empty;

            if (Convert.ToInt32(invoiceDetailRequest.RowCount) > 0)
            {
                rowNumber = Convert.ToInt32(invoiceDetailRequest.RowCount);
            }

            // toTalRecord is the number of rows to skip. With RowCount 10 and PacketCount 2 it is
            // 20, so rows 21 to 31 are read; a PacketCount of zero or below keeps it at 0 and
            // reads the first page.
            if (Convert.ToInt32(invoiceDetailRequest.PacketCount) > 0)
            {
                toTalRecord = rowNumber * Convert.ToInt32(invoiceDetailRequest.PacketCount);
            }

            try
            {
                using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
                {
                    DateTime convertedDate = new DateTime();
                    // The user row drives both the language and the procedure arguments. When no
                    // row is found, the language stays unset and the procedure call below throws
                    // on objUserDetails, ending in the catch block.
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails = objMobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();

                    if (!object.Equals(objUserDetails, null))
                    {
                        // Language is resolved before any response message is built, so the Failed
                        // and InvoiceNotFound texts below come out in the user's language.
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }
                    // The procedure returns every invoice for the draft flag and payment status.
                    // The invoice-number filter, the due-date filter and the paging below all run
                    // in memory on that full list.
                    List<usp_GetMobileInvoiceDetails_Result1> lstMobileInvoiceDetails = objMobileAppEntities.usp_GetMobileInvoiceDetails(objUserDetails.UserId, Convert.ToBoolean(objUserDetails.IsSubUser), Convert.ToBoolean(invoiceDetailRequest.IsDraft), invoiceDetailRequest.PaymentStatus, MobileAppStaticValue.Invoice).ToList();

                    if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                    {
                        // The invoice number must match exactly and case-sensitively, so only rows
                        // with exactly that number remain.
                        lstMobileInvoiceDetails = lstMobileInvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).ToList();
                    }

                    if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                    {
                        // This compares whole DateTime values, so a row matches only when its due
                        // date equals the parsed request date including the time part. A request
                        // date that cannot be parsed throws and is reported as InvoiceNotFound.
                        convertedDate = Convert.ToDateTime(invoiceDetailRequest.DueDate);
                        lstMobileInvoiceDetails = lstMobileInvoiceDetails.Where(x => Convert.ToDateTime(x.DueDate) == convertedDate).ToList();
                    }

                    // take the extra row to find out the isDataleft flag
                    lstMobileInvoiceDetails = lstMobileInvoiceDetails.Skip(toTalRecord).Take(rowNumber + 1).ToList();

                    // An empty page, whether from the filters or from skipping past the end, goes
                    // straight to the InvoiceNotFound branch without loading merchant details.
                    if (lstMobileInvoiceDetails != null && lstMobileInvoiceDetails.Count > 0)
                    {
                        // Merchant details are loaded once per call because their time zone is
                        // applied to every IssueDate in the mapping below.
                        objMerchantInfo = this.GetMerchantDetails(objUserDetails.UserId ?? 0, objUserDetails.IsSubUser ?? false);

                        // The loop rewrites fields in place and counts rows, stopping at the extra
                        // row. For a page size of 10 with 11 rows loaded, the eleventh row is
                        // neither reformatted nor returned.
                        foreach (var activityDetail in lstMobileInvoiceDetails)
                        {
                            // IssueDate is stored back as text in a fixed month/day/year 12-hour
                            // pattern. The mapping below parses it back with Convert.ToDateTime
                            // before converting it to the merchant's time zone.
                            activityDetail.IssueDate = Convert.ToDateTime(activityDetail.IssueDate).ToString("MM/dd/yyyy hh:mm:ss tt");

                            // For rows whose tender type is invoice, the paid amount replaces the
                            // total. A null TenderType throws here and the call ends with
                            // InvoiceNotFound.
                            if (activityDetail.TenderType.ToLower().Equals("invoice"))
                                activityDetail.TotalAmount = Convert.ToDouble(activityDetail.PaidAmount);

                            invCount++;

                            // The counter can pass rowNumber only on the extra row taken above,
                            // and that row shows that at least one more page exists.
                            if (invCount > rowNumber)
                            {
                                isDataLeft = true;
                                break;
                            }
                        }

                        // With RowCount 10 and PacketCount 2, loading 11 rows gives isDataLeft
                        // true, rowCount 10 and packetCount 20 / 10 + 1 = 3, the packet the client
                        // asks for next. Loading 7 rows gives rowCount 7 and packetCount 0.
                        int rowCount = isDataLeft ? rowNumber : invCount;
                        int packetCount = isDataLeft ? toTalRecord / rowNumber + 1 : 0;

                        // Only the first rowNumber rows are mapped, which drops the look-ahead
                        // row. A draft invoice reports the status InDraft and the others their
                        // upper-cased PaymentStatus; EndSeries is true only when IsActive is
                        // explicitly false, not when it is null.
                        objInvoiceResponseData.ResponseData = lstMobileInvoiceDetails.Take(rowNumber).Select(
                                                                                                                      x => new InvoiceDetailResponseData
                                                                                                                      {
                                                                                                                          TotalAmount = x.TotalAmount,
                                                                                                                          DueDate = Convert.ToString(x.DueDate),
                                                                                                                          IssueDate = Convert.ToString(GenericHandler.ConvertTimeZone(Convert.ToDateTime(x.IssueDate), objMerchantInfo.MerchantTimeZone)),
                                                                                                                          CreatedDate = Convert.ToString(x.CreatedDate),
                                                                                                                          InvoiceNumber = x.InvoiceNumber,
                                                                                                                          Parent_InvoiceNumber = string.IsNullOrEmpty(x.Parent_InvoiceNumber) ? string.Empty : x.Parent_InvoiceNumber,
                                                                                                                          SubTotalAmount = x.SubTotalAmount,
                                                                                                                          TaxAmount = x.TaxAmount,
                                                                                                                          IsInvoiceParentRecurring = Convert.ToBoolean(x.IsInvoiceParentRecurring),
                                                                                                                          IsRecurring = Convert.ToBoolean(x.IsRecurringPayment),
                                                                                                                          TaxPercentage = x.TaxPercentage,
                                                                                                                          CustomerEmail = x.CustomerEmailId,
                                                                                                                          InvoiceCanceledDate = x.InvoiceCanceledDate,
                                                                                                                          CustomerPhoneNumber = x.CustomerMobileNumber,
                                                                                                                          IsDraft = Convert.ToBoolean(x.IsDraft),
                                                                                                                          EndSeries = x.IsActive == false ? true : false,
                                                                                                                          WhatsappCountryCode=x.WhatsappCountryCode,
                                                                                                                          WhatsappNumber=x.WhatsappNumber,
                                                                                                                          PaymentStatus = x.IsDraft == true ? "InDraft" : x.PaymentStatus.ToUpper(),
                                                                                                                          Name = x.Name
                                                                                                                      }).ToList();

                        if (objInvoiceResponseData.ResponseData != null && objInvoiceResponseData.ResponseData.Count > 0)
                        {
                            // When CustomerEmail holds several comma-separated addresses, only the
                            // first is kept, so a,b becomes a. A null CustomerEmail throws here
                            // and the call ends in the catch block.
                            foreach (InvoiceDetailResponseData item in objInvoiceResponseData.ResponseData)
                            {
                                string[] custEmailArr = item.CustomerEmail.Split(',');
                                if (custEmailArr.Length > 1)
                                {
                                    item.CustomerEmail = custEmailArr[0];
                                }
                            }
                            // The paging fields and the success status are set only when at least
                            // one row was mapped.
                            objInvoiceResponseData.PacketCount = packetCount;
                            objInvoiceResponseData.RowCount = rowCount;
                            objInvoiceResponseData.IsDataLeft = isDataLeft;
                            objInvoiceResponseData.Status = MessageLog.Success.ToString();
                            objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }

                        // A mapping that produced no rows gets the same InvoiceNotFound answer as
                        // the empty-list branch.
                        if (object.Equals(objInvoiceResponseData.ResponseData, null) || objInvoiceResponseData.ResponseData.Count == 0)
                        {
                            objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);
                            objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                            objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);
                        objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                        objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including parse failures and null fields in the loop above, is
                // reported as InvoiceNotFound, using whatever language was resolved before the
                // failure.
                objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);

                //error logging
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objInvoiceResponseData;
        }

        /// <summary>
        /// To Get the Invoice Series
        /// </summary>
        /// <param name="invoiceDetailRequest"></param>
        /// <returns>Invoice list for the recurring series</returns>
        public ListInvoiceResponse GetInvoiceSeries(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            // Returns one page of the recurring series that an invoice belongs to, using the same
            // RowCount and PacketCount paging as GetInvoiceList.
            ListInvoiceResponse objInvoiceResponseData = new ListInvoiceResponse();
            MerchantInfo objMerchantInfo = new MerchantInfo();
            int invCount = 0;
            bool isDataLeft = false;
            int toTalRecord = 0;
            int rowNumber = 20;
            string language = string.Empty;
            // parentInvoiceNumber names the series: the invoice's parent when it has one,
            // otherwise the invoice itself.
            string parentInvoiceNumber = string.Empty;

            if (Convert.ToInt32(invoiceDetailRequest.RowCount) > 0)
            {
                rowNumber = Convert.ToInt32(invoiceDetailRequest.RowCount);
            }

            if (Convert.ToInt32(invoiceDetailRequest.PacketCount) > 0)
            {
                toTalRecord = rowNumber * Convert.ToInt32(invoiceDetailRequest.PacketCount);
            }

            try
            {
                using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
                {
                    // As in GetInvoiceList, a missing user row leaves language unset and makes the
                    // later procedure call throw into the catch block.
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails = objMobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();

                    if (!object.Equals(objUserDetails, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }

                    // The invoice is read straight from the InvoiceDetails set by exact number. If
                    // none exists, reading Parent_InvoiceNumber throws and the call returns
                    // InvoiceNotFound.
                    InvoiceDetails objinvoiceDetails = objMobileAppEntities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();

                    // A child invoice points at its series root through Parent_InvoiceNumber, so a
                    // child and its root resolve to the same series number. For example, a child
                    // whose parent is INV-1 and INV-1 itself both query series INV-1.
                    if (!string.IsNullOrEmpty(objinvoiceDetails.Parent_InvoiceNumber))
                    {
                        parentInvoiceNumber = objinvoiceDetails.Parent_InvoiceNumber;
                    }
                    else
                    {
                        parentInvoiceNumber = objinvoiceDetails.InvoiceNumber;
                    }

                    // The whole series is loaded before the in-memory skip below. Unlike
                    // GetInvoiceList, no invoice-number or due-date filter is applied to it.
                    List<usp_GetInvoiceViewSeries_Result> lstInvoiceData = objMobileAppEntities.usp_GetInvoiceViewSeries(objUserDetails.UserId, Convert.ToString(parentInvoiceNumber), MobileAppStaticValue.Invoice).ToList();
                    // take the extra row to find out the isDataleft flag

                    lstInvoiceData = lstInvoiceData.Skip(toTalRecord).Take(rowNumber + 1).ToList();

                    if (lstInvoiceData != null && lstInvoiceData.Count > 0)
                    {
                        // The merchant time zone is needed for each IssueDate in the mapping
                        // below.
                        objMerchantInfo = this.GetMerchantDetails(objUserDetails.UserId ?? 0, objUserDetails.IsSubUser ?? false);

                        // This loop only counts. It ends with invCount equal to the loaded row
                        // count, or with rowNumber + 1 and isDataLeft set when the look-ahead row
                        // is present.
                        foreach (var recurringSeries in lstInvoiceData)
                        {
                            invCount++;

                            if (invCount > rowNumber)
                            {
                                isDataLeft = true;
                                break;
                            }
                        }

                        // This uses the same paging arithmetic as GetInvoiceList: with RowCount 5
                        // and PacketCount 0, six loaded rows give rowCount 5 and packetCount 0 / 5
                        // + 1 = 1.
                        int rowCount = isDataLeft ? rowNumber : invCount;
                        int packetCount = isDataLeft ? toTalRecord / rowNumber + 1 : 0;

                        // Paid rows report PaidAmount as TotalAmount; other rows, and rows with no
                        // status, keep TotalAmount. EndSeries is true only when the row's
                        // EndSeries is false, so null also gives false, and both recurring flags
                        // come from the same IsRecurring column.
                        objInvoiceResponseData.ResponseData = lstInvoiceData.Take(rowNumber).Select(
                                                                                     x => new InvoiceDetailResponseData
                                                                                     {
                                                                                         DueDate = Convert.ToString(x.DueDate),
                                                                                         IssueDate = Convert.ToString(GenericHandler.ConvertTimeZone(Convert.ToDateTime(x.IssueDate), objMerchantInfo.MerchantTimeZone)),
                                                                                         CreatedDate = Convert.ToString(x.CreatedDate),
                                                                                         InvoiceNumber = x.InvoiceNumber,
                                                                                         CustomerPhoneNumber = x.PhoneNumber,
                                                                                         SubTotalAmount = x.SubTotalAmount,
                                                                                         TaxAmount = x.TaxAmount,
                                                                                         IsRecurring = Convert.ToBoolean(x.IsRecurring),
                                                                                         IsInvoiceParentRecurring = Convert.ToBoolean(x.IsRecurring),
                                                                                         InvoiceCanceledDate = Convert.ToString(x.InvoiceCanceledDate),
                                                                                         TaxPercentage = x.TaxPercentage,
                                                                                         CustomerEmail = x.EmailId,
                                                                                         MerchantId = x.MerchantId,
                                                                                         TotalAmount = x.PaymentStatus == null ? x.TotalAmount : (x.PaymentStatus.ToLower().Equals("paid")) ? Convert.ToDouble(x.PaidAmount) : x.TotalAmount,
                                                                                         IsDraft = Convert.ToBoolean(x.IsDraft),
                                                                                         Name = x.UserFullName,
                                                                                         EndSeries = x.EndSeries == false ? true : false,
                                                                                         PaymentStatus = x.IsDraft == true ? "InDraft" : (x.PaymentStatus == null ? null : x.PaymentStatus.ToUpper()),
                                                                                     }).ToList();

                        if (objInvoiceResponseData.ResponseData != null && objInvoiceResponseData.ResponseData.Count > 0)
                        {
                            foreach (InvoiceDetailResponseData item in objInvoiceResponseData.ResponseData)
                            {
                                // Only the first of several comma-separated addresses is kept, as
                                // in GetInvoiceList. A null EmailId throws into the catch block.
                                string[] custEmailArr = item.CustomerEmail.Split(',');
                                if (custEmailArr.Length > 1)
                                {
                                    item.CustomerEmail = custEmailArr[0];
                                }
                            }
                            objInvoiceResponseData.PacketCount = packetCount;
                            objInvoiceResponseData.RowCount = rowCount;
                            objInvoiceResponseData.IsDataLeft = isDataLeft;
                            objInvoiceResponseData.Status = MessageLog.Success.ToString();
                            objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }

                        // This gives the same InvoiceNotFound answer as the empty-list branch when
                        // the mapping produced no rows.
                        if (object.Equals(objInvoiceResponseData.ResponseData, null) || objInvoiceResponseData.ResponseData.Count == 0)
                        {
                            objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);
                            objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                            objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);
                        objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                        objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an unknown invoice number or user, is reported as
                // InvoiceNotFound.
                objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objInvoiceResponseData.Message = GenericHandler.GetResourceValue("InvoiceNotFound", language);

                //error logging
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objInvoiceResponseData;
        }

        /// <summary>
        /// Returns one page of the user's failed invoices from usp_GetMobileFailedInvoiceDetails,
        /// where InvoiceNumber doubles as a free search term. It uses the same paging arithmetic as
        /// GetInvoiceList but loads no merchant details and converts no time zone.
        /// </summary>
        public ListInvoiceResponse GetFailedACHInvoiceList(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            ListInvoiceResponse objInvoiceResponseData = new ListInvoiceResponse();
            bool isDataLeft = false;
            int invCount = 0;
            int toTalRecord = 0;
            int rowNumber = 20;
            string language = string.Empty;

            if (Convert.ToInt32(invoiceDetailRequest.RowCount) > 0)
            {
                rowNumber = Convert.ToInt32(invoiceDetailRequest.RowCount);
            }

            if (Convert.ToInt32(invoiceDetailRequest.PacketCount) > 0)
            {
                toTalRecord = rowNumber * Convert.ToInt32(invoiceDetailRequest.PacketCount);
            }

            try
            {
                using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
                {
                    DateTime convertedDate = new DateTime();

                    usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails = objMobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();

                    if (!object.Equals(objUserDetails, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }

                    // When the caller sends no MerchantId, the user's merchant id is written into
                    // the request object itself, so the caller sees the change after the call
                    // returns.
                    if (string.IsNullOrEmpty(invoiceDetailRequest.MerchantId))
                    {
                        invoiceDetailRequest.MerchantId = objUserDetails.MerchantId;
                    }


                    // Convert.ToInt32 turns a null UserId into 0 and Convert.ToBoolean turns a
                    // null IsSubUser into false, so the procedure is still called when those
                    // fields are empty.
                    List<usp_GetMobileFailedInvoiceDetails_Result> lstMobileInvoiceDetails = objMobileAppEntities.usp_GetMobileFailedInvoiceDetails(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser)).ToList();

                    if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                    {
                        // A row matches when the term equals its invoice number exactly, appears
                        // anywhere in its customer email ignoring case, equals its mobile number
                        // exactly, or equals its name ignoring case; the term smith@ matches any
                        // email containing it. A null email, mobile number or name on a row that
                        // reaches that test throws, and the call reports FailedACHInvoice.
                        lstMobileInvoiceDetails = lstMobileInvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber || x.CustomerEmailId.ToLower().Contains(invoiceDetailRequest.InvoiceNumber.ToLower()) || x.CustomerMobileNumber.Equals(invoiceDetailRequest.InvoiceNumber) || x.Name.ToLower().Equals(invoiceDetailRequest.InvoiceNumber.ToLower())).ToList();
                    }

                    if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                    {
                        // This is the same whole-DateTime comparison as in GetInvoiceList, so the
                        // time part must match too.
                        convertedDate = Convert.ToDateTime(invoiceDetailRequest.DueDate);
                        lstMobileInvoiceDetails = lstMobileInvoiceDetails.Where(x => Convert.ToDateTime(x.DueDate) == convertedDate).ToList();
                    }

                    // take the extra row to find out the isDataleft flag
                    lstMobileInvoiceDetails = lstMobileInvoiceDetails.Skip(toTalRecord).Take(rowNumber + 1).ToList();

                    // When the look-ahead row is loaded the count is rowNumber + 1, and that alone
                    // sets isDataLeft here instead of a counting loop.
                    if (lstMobileInvoiceDetails.Count > rowNumber)
                    {
                        isDataLeft = true;
                    }

                    // With the default RowCount of 20 and PacketCount 1, 20 rows are skipped.
                    // Loading 21 rows then gives rowCount 20 and packetCount 2, while loading no
                    // rows gives rowCount 0 and packetCount 0.
                    int rowCount = isDataLeft ? rowNumber : lstMobileInvoiceDetails.Count;
                    int packetCount = isDataLeft ? toTalRecord / rowNumber + 1 : 0;

                    // IssueDate is formatted straight to a month/day/year 12-hour string with no
                    // time-zone conversion. A null PaymentStatus throws on ToUpper, ending in the
                    // catch block.
                    objInvoiceResponseData.ResponseData = lstMobileInvoiceDetails.Take(rowNumber).Select(
                                                                                                                  x => new InvoiceDetailResponseData
                                                                                                                  {
                                                                                                                      TotalAmount = x.TotalAmount,
                                                                                                                      DueDate = Convert.ToString(x.DueDate),
                                                                                                                      IssueDate = Convert.ToDateTime(x.IssueDate).ToString("MM/dd/yyyy hh:mm:ss tt"),
                                                                                                                      InvoiceNumber = x.InvoiceNumber,
                                                                                                                      SubTotalAmount = x.SubTotalAmount,
                                                                                                                      TaxAmount = x.TaxAmount,
                                                                                                                      TaxPercentage = x.TaxPercentage,
                                                                                                                      CustomerEmail = x.CustomerEmailId,
                                                                                                                      CustomerPhoneNumber = x.CustomerMobileNumber,
                                                                                                                      PaymentStatus = x.PaymentStatus.ToUpper(),
                                                                                                                      Name = x.Name,
                                                                                                                      Reason = x.Reason
                                                                                                                  }).ToList();

                    // Success is set unconditionally here and then overwritten by the check below
                    // when no rows were mapped. An empty result therefore still carries the paging
                    // values just set, all zero or false.
                    objInvoiceResponseData.PacketCount = packetCount;
                    objInvoiceResponseData.RowCount = rowCount;
                    objInvoiceResponseData.IsDataLeft = isDataLeft;
                    objInvoiceResponseData.Status = MessageLog.Success.ToString();
                    objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                    if (object.Equals(objInvoiceResponseData.ResponseData, null) || objInvoiceResponseData.ResponseData.Count == 0)
                    {
                        objInvoiceResponseData.Message = GenericHandler.GetResourceValue("FailedACHInvoice", language);
                        objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                        objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure is reported with the FailedACHInvoice message, whatever the
                // exception was.
                objInvoiceResponseData.Status = GenericHandler.GetResourceValue("Failed", language);
                objInvoiceResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objInvoiceResponseData.Message = GenericHandler.GetResourceValue("FailedACHInvoice", language);

                //error logging
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objInvoiceResponseData;
        }
    }
}
