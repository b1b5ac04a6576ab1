/*
 * Reads invoice, attachment, item, role, manager, category and label data through an Entity
 * Framework context and shapes each result row into response objects. Every public method opens
 * its own MobileApp_Entities context in a using block. It then runs a stored procedure or a LINQ
 * query, reads the rows with ToList while the context is still open, and maps them field by field.
 * The methods share no state; the image URL settings are read from appSettings at the start of
 * each call, and item images use the iosImageURL member. The item methods call GetItemModifiers,
 * GetItemDiscount and GetItemTaxInvoiceDetails for every row, and the category and label lists run
 * one count query per row, so the cost of a call grows with the number of rows returned.
 */
using MobileApp.Model;
using MobileApp.Model.CommonMethod;
using MobileApp.Utility;
using MobileAPI.DAL;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Invoice Section

        /// <summary>
        /// Returns invoice rows for a user and merchant, each flattened into an
        /// InvoiceInfoResponse. It gives either one page of the list or the rows for one invoice
        /// id. Most text fields turn null into an empty string, most amounts turn null into 0 and
        /// the nullable flags turn null into false. InvoiceTitle, InvoiceMessage, TransactionId,
        /// RecurringEndDate, TotalAmountPaid and LoggedInUserName are copied with no default.
        /// </summary>
        public List<InvoiceInfoResponse> GetInvoiceInfoList(int UserId, string MerchantId, string SearchTerm, int TakeCount, int SkipCount, string Filter, IEnumerable<Parameters> parameters, string devicetoken, int InvoiceId)
        {
            // Both settings are read once per call and used for every row's image link.
            string bucketPath1 = ConfigurationManager.AppSettings["bucketPath"];
            // With InvoiceNumber "INV1" and ImagePath "p.png", the row's ImagePath becomes
            // bucketPath + "INV1" + subDirectory + "/p.png", so the invoice number sits between
            // the two settings. A row whose ImagePath is null or empty gets an empty string
            // instead of a partial URL.
            string subDirectory1 = ConfigurationManager.AppSettings["subDirectory"];
            // Only replaced by the result of a ToList, so the caller gets an empty list, not null,
            // when the procedure returns no rows.
            List<InvoiceInfoResponse> objInvoiceListResponse = new List<InvoiceInfoResponse>();
            // Both branches call ToList inside this block, so every row is read before the context
            // is disposed. Enumerating the procedure result after the closing brace would use a
            // disposed context.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // An InvoiceId of -1 lists the merchant's invoices page by page; any other value
                // goes to the by-id procedure. Both branches build the response the same way, so a
                // field changed in one mapping has to be changed in the other as well.
                if (InvoiceId == -1)
                {
                    // ToList runs the procedure once, and the mapping below works on the rows in
                    // memory. In the mapping, a stored status of "SUCCESS" becomes Paid through
                    // the case-insensitive check. A row with Parent_InvoiceNumber "100" gets
                    // IsInvoiceParentRecurring true even when IsRecurringPayment is false, while a
                    // row with no parent number copies IsRecurringPayment. SubTotalAmount and
                    // PaidAmount go through a "{0:0.00}" string and back, so 10.5 is formatted as
                    // "10.50" and read back as 10.5. Discount fills both Discount and
                    // InvoiceDiscount, and IsRetail is true for every row.
                    var InvoiceList = dbEntities.usp_GetMobileInvoiceList(UserId, MerchantId, SearchTerm, TakeCount, SkipCount, Filter, parameters, devicetoken).ToList();

                    // PaymentStatus is worked out by a chain of checks, and the first match wins.
                    // A stored "invoice canceled" (any case) becomes "Canceled". Next, a status
                    // equal to MessageLog.Canceled becomes "InDraft" when IsDraft is set, or
                    // Overdue when the due date is before today. Success becomes Paid. Refunded,
                    // Voided and Failed keep their names. Everything else, including a Canceled
                    // status that is neither a draft nor past due, becomes Due. The two Canceled
                    // checks use a case-sensitive ==, while the later checks ignore case. Moving
                    // the draft check below the overdue check would turn overdue drafts into
                    // Overdue.
                    objInvoiceListResponse = InvoiceList.Select(objInvoiceDetail => new InvoiceInfoResponse
                    {
                        Id = objInvoiceDetail.Id,
                        InvoiceNumber = objInvoiceDetail.InvoiceNumber == null ? string.Empty : objInvoiceDetail.InvoiceNumber,
                        MerchantId = objInvoiceDetail.MerchantId == null ? string.Empty : objInvoiceDetail.MerchantId,
                        SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", objInvoiceDetail.SubTotalAmount)),
                        TaxAmount = objInvoiceDetail.TaxAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TaxAmount),
                        TaxPercentage = objInvoiceDetail.TaxPercentage == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TaxPercentage),
                        TotalAmount = objInvoiceDetail.TotalAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TotalAmount),
                        TipAmount = objInvoiceDetail.TipAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TipAmount),
                        InvoiceCanceledDate = Convert.ToString(objInvoiceDetail.InvoiceCanceledDate),
                        DueDate = Convert.ToString(objInvoiceDetail.DueDate),
                        IssueDate = Convert.ToString(objInvoiceDetail.IssueDate),
                        IsDraft = objInvoiceDetail.IsDraft,
                        IsVerifoneInvoice = objInvoiceDetail.IsVerifoneInvoice,
                        PaymentStatus = objInvoiceDetail.PaymentStatus.ToLower() == "invoice canceled" ? "Canceled"
                                      : (objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.IsDraft) ? "InDraft"
                                      : (objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.DueDate.HasValue && objInvoiceDetail.DueDate.Value.Date < DateTime.Now.Date) ? MessageLog.Overdue.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Success.ToString().ToLower()) ? MessageLog.Paid.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Refunded.ToString().ToLower()) ? MessageLog.Refunded.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Voided.ToString().ToLower()) ? MessageLog.Voided.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Failed.ToString().ToLower()) ? MessageLog.Failed.ToString() : MessageLog.Due.ToString(),
                        IsSpanishLanguage = objInvoiceDetail.IsSpanishLanguage,
                        Language = objInvoiceDetail.M_Language == null ? string.Empty : objInvoiceDetail.M_Language,
                        TenderType = objInvoiceDetail.TenderType == null ? string.Empty : objInvoiceDetail.TenderType,
                        SendVia = objInvoiceDetail.SendVia == null ? string.Empty : objInvoiceDetail.SendVia,
                        Latitude = objInvoiceDetail.Latitude == null ? string.Empty : objInvoiceDetail.Latitude,
                        Longitude = objInvoiceDetail.Longitude == null ? string.Empty : objInvoiceDetail.Longitude,
                        ReceiptNumber = objInvoiceDetail.RecieptNumber == null ? string.Empty : objInvoiceDetail.RecieptNumber,
                        RefundedItemId = objInvoiceDetail.RefundedItemId == null ? string.Empty : objInvoiceDetail.RefundedItemId,
                        Parent_InvoiceNumber = objInvoiceDetail.Parent_InvoiceNumber == null ? string.Empty : objInvoiceDetail.Parent_InvoiceNumber,
                        Reason = string.IsNullOrEmpty(objInvoiceDetail.Reason) ? string.Empty : objInvoiceDetail.Reason,
                        IsInvoiceParentRecurring = string.IsNullOrEmpty(objInvoiceDetail.Parent_InvoiceNumber) ? objInvoiceDetail.IsRecurringPayment : true,
                        IsRecurringPayment = objInvoiceDetail.IsRecurringPayment,
                        PaymentMode = objInvoiceDetail.PaymentMode == null ? string.Empty : objInvoiceDetail.PaymentMode,
                        AmountChanges = objInvoiceDetail.AmountChanges == null ? Convert.ToDouble(0) : objInvoiceDetail.AmountChanges,
                        AmountTender = objInvoiceDetail.AmountTender == null ? Convert.ToDouble(0) : objInvoiceDetail.AmountTender,
                        CardNumber = string.IsNullOrEmpty(objInvoiceDetail.CardNumber) ? string.Empty : objInvoiceDetail.CardNumber,
                        CompanyName = objInvoiceDetail.CompanyName == null ? string.Empty : objInvoiceDetail.CompanyName,
                        CountryCode = objInvoiceDetail.CountryCode == null ? string.Empty : objInvoiceDetail.CountryCode,
                        CustomerEmailId = objInvoiceDetail.CustomerEmailId == null ? string.Empty : objInvoiceDetail.CustomerEmailId,
                        CustomerFirstName = objInvoiceDetail.CustomerFirstName == null ? string.Empty : objInvoiceDetail.CustomerFirstName,
                        CustomerLastName = objInvoiceDetail.CustomerLastName == null ? string.Empty : objInvoiceDetail.CustomerLastName,
                        MobileNumber = objInvoiceDetail.CustomerMobileNumber == null ? string.Empty : objInvoiceDetail.CustomerMobileNumber,
                        UserId = objInvoiceDetail.UserId == null ? 0 : objInvoiceDetail.UserId,
                        Parent_UserId = (objInvoiceDetail.Parent_UserID == 0) ? 0 : objInvoiceDetail.Parent_UserID,
                        IsSubUser = objInvoiceDetail.IsSubUser,
                        ImagePath = !string.IsNullOrEmpty(objInvoiceDetail.ImagePath) ? bucketPath1 + objInvoiceDetail.InvoiceNumber + subDirectory1 + "/" + objInvoiceDetail.ImagePath : string.Empty,
                        CreatedBy = string.IsNullOrEmpty(objInvoiceDetail.CreatedBy) ? string.Empty : objInvoiceDetail.CreatedBy,
                        Discount = objInvoiceDetail.Discount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.Discount),
                        InvoiceDiscount = objInvoiceDetail.Discount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.Discount),
                        PaidAmount = Convert.ToDouble(string.Format("{0:0.00}", objInvoiceDetail.PaidAmount)),
                        TotalAmountPaid = objInvoiceDetail.TotalAmountPaid,
                        TransactionId = objInvoiceDetail.TransactionId,
                        IsSplitPayment = objInvoiceDetail.IsSplitPayment,
                        ActualTotalAmount = objInvoiceDetail.ActualTotalAmount,
                        CreateInvoiceFrom = string.IsNullOrEmpty(objInvoiceDetail.CreateInvoiceFrom) ? string.Empty : objInvoiceDetail.CreateInvoiceFrom,
                        UpdateInvoiceFrom = string.IsNullOrEmpty(objInvoiceDetail.UpdateInvoiceFrom) ? string.Empty : objInvoiceDetail.UpdateInvoiceFrom,
                        RecurringEndDate = objInvoiceDetail.RecurringEndDate,
                        AllowCardOnFile = objInvoiceDetail.AllowCardOnFile == null ? false : objInvoiceDetail.AllowCardOnFile.GetValueOrDefault(),
                        InvoiceTitle = objInvoiceDetail.InvoiceTitle,
                        InvoiceMessage = objInvoiceDetail.InvoiceMessage,
                        IsShippingAddress = objInvoiceDetail.IsShippingAddress == null ? false : objInvoiceDetail.IsShippingAddress.GetValueOrDefault(),
                        IsRetail = true,
                        AllowAutomaticPayment = objInvoiceDetail.AllowAutomaticPayment,
                        IsInvoiceCanceled = objInvoiceDetail.IsInvoiceCanceled,
                        IsReminder = objInvoiceDetail.IsReminder == null ? false : objInvoiceDetail.IsReminder.GetValueOrDefault(),
                        IsOptinRewardProgram = objInvoiceDetail.IsOptinRewardProgram,
                        AdditionalRecipients = string.IsNullOrEmpty(objInvoiceDetail.AdditionalRecipients) ? string.Empty : objInvoiceDetail.AdditionalRecipients,
                        AllowTip = objInvoiceDetail.AllowTip == null ? false : objInvoiceDetail.AllowTip.GetValueOrDefault(),
                        LoggedInUserName = objInvoiceDetail.CreatedBy,
                        CustomerId = objInvoiceDetail.CustomerId == null ? 0 : objInvoiceDetail.CustomerId.GetValueOrDefault()
                    }).ToList();
                }
                else
                {
                    // Unlike the list branch, this call takes InvoiceId and no devicetoken. Paging
                    // and the filter arguments are still passed through.
                    var InvoiceList = dbEntities.usp_GetMobileInvoiceListById(UserId, MerchantId, SearchTerm, TakeCount, SkipCount, Filter, parameters, InvoiceId).ToList();

                    // DueDate is written with ToString() here instead of Convert.ToString. On a
                    // nullable date both give an empty string when there is no value.
                    objInvoiceListResponse = InvoiceList.Select(objInvoiceDetail => new InvoiceInfoResponse
                    {
                        Id = objInvoiceDetail.Id,
                        InvoiceNumber = objInvoiceDetail.InvoiceNumber == null ? string.Empty : objInvoiceDetail.InvoiceNumber,
                        MerchantId = objInvoiceDetail.MerchantId == null ? string.Empty : objInvoiceDetail.MerchantId,
                        SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", objInvoiceDetail.SubTotalAmount)),
                        TaxAmount = objInvoiceDetail.TaxAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TaxAmount),
                        TaxPercentage = objInvoiceDetail.TaxPercentage == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TaxPercentage),
                        TotalAmount = objInvoiceDetail.TotalAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TotalAmount),
                        TipAmount = objInvoiceDetail.TipAmount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.TipAmount),
                        InvoiceCanceledDate = Convert.ToString(objInvoiceDetail.InvoiceCanceledDate),
                        DueDate = objInvoiceDetail.DueDate.ToString(),
                        IssueDate = Convert.ToString(objInvoiceDetail.IssueDate),
                        IsDraft = objInvoiceDetail.IsDraft,
                        IsVerifoneInvoice = objInvoiceDetail.IsVerifoneInvoice,
                        PaymentStatus = objInvoiceDetail.PaymentStatus.ToLower() == "invoice canceled" ? "Canceled"
                                      : (objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.IsDraft) ? "InDraft"
                                      : (objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.DueDate.HasValue && objInvoiceDetail.DueDate.Value.Date < DateTime.Now.Date) ? MessageLog.Overdue.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Success.ToString().ToLower()) ? MessageLog.Paid.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Refunded.ToString().ToLower()) ? MessageLog.Refunded.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Voided.ToString().ToLower()) ? MessageLog.Voided.ToString()
                                      : objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Failed.ToString().ToLower()) ? MessageLog.Failed.ToString() : MessageLog.Due.ToString(),
                        IsSpanishLanguage = objInvoiceDetail.IsSpanishLanguage,
                        Language = objInvoiceDetail.M_Language == null ? string.Empty : objInvoiceDetail.M_Language,
                        TenderType = objInvoiceDetail.TenderType == null ? string.Empty : objInvoiceDetail.TenderType,
                        SendVia = objInvoiceDetail.SendVia == null ? string.Empty : objInvoiceDetail.SendVia,
                        Latitude = objInvoiceDetail.Latitude == null ? string.Empty : objInvoiceDetail.Latitude,
                        Longitude = objInvoiceDetail.Longitude == null ? string.Empty : objInvoiceDetail.Longitude,
                        ReceiptNumber = objInvoiceDetail.RecieptNumber == null ? string.Empty : objInvoiceDetail.RecieptNumber,
                        RefundedItemId = objInvoiceDetail.RefundedItemId == null ? string.Empty : objInvoiceDetail.RefundedItemId,
                        Parent_InvoiceNumber = objInvoiceDetail.Parent_InvoiceNumber == null ? string.Empty : objInvoiceDetail.Parent_InvoiceNumber,
                        Reason = string.IsNullOrEmpty(objInvoiceDetail.Reason) ? string.Empty : objInvoiceDetail.Reason,
                        IsInvoiceParentRecurring = string.IsNullOrEmpty(objInvoiceDetail.Parent_InvoiceNumber) ? objInvoiceDetail.IsRecurringPayment : true,
                        IsRecurringPayment = objInvoiceDetail.IsRecurringPayment,
                        PaymentMode = objInvoiceDetail.PaymentMode == null ? string.Empty : objInvoiceDetail.PaymentMode,
                        AmountChanges = objInvoiceDetail.AmountChanges == null ? Convert.ToDouble(0) : objInvoiceDetail.AmountChanges,
                        AmountTender = objInvoiceDetail.AmountTender == null ? Convert.ToDouble(0) : objInvoiceDetail.AmountTender,
                        CardNumber = string.IsNullOrEmpty(objInvoiceDetail.CardNumber) ? string.Empty : objInvoiceDetail.CardNumber,
                        CompanyName = objInvoiceDetail.CompanyName == null ? string.Empty : objInvoiceDetail.CompanyName,
                        CountryCode = objInvoiceDetail.CountryCode == null ? string.Empty : objInvoiceDetail.CountryCode,
                        CustomerEmailId = objInvoiceDetail.CustomerEmailId == null ? string.Empty : objInvoiceDetail.CustomerEmailId,
                        CustomerFirstName = objInvoiceDetail.CustomerFirstName == null ? string.Empty : objInvoiceDetail.CustomerFirstName,
                        CustomerLastName = objInvoiceDetail.CustomerLastName == null ? string.Empty : objInvoiceDetail.CustomerLastName,
                        MobileNumber = objInvoiceDetail.CustomerMobileNumber == null ? string.Empty : objInvoiceDetail.CustomerMobileNumber,
                        UserId = objInvoiceDetail.UserId == null ? 0 : objInvoiceDetail.UserId,
                        Parent_UserId = (objInvoiceDetail.Parent_UserID == 0) ? 0 : objInvoiceDetail.Parent_UserID,
                        IsSubUser = objInvoiceDetail.IsSubUser,
                        ImagePath = !string.IsNullOrEmpty(objInvoiceDetail.ImagePath) ? bucketPath1 + objInvoiceDetail.InvoiceNumber + subDirectory1 + "/" + objInvoiceDetail.ImagePath : string.Empty,
                        CreatedBy = string.IsNullOrEmpty(objInvoiceDetail.CreatedBy) ? string.Empty : objInvoiceDetail.CreatedBy,
                        Discount = objInvoiceDetail.Discount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.Discount),
                        InvoiceDiscount = objInvoiceDetail.Discount == null ? Convert.ToDouble(0) : Convert.ToDouble(objInvoiceDetail.Discount),
                        PaidAmount = Convert.ToDouble(string.Format("{0:0.00}", objInvoiceDetail.PaidAmount)),
                        TotalAmountPaid = objInvoiceDetail.TotalAmountPaid,
                        TransactionId = objInvoiceDetail.TransactionId,
                        IsSplitPayment = objInvoiceDetail.IsSplitPayment,
                        ActualTotalAmount = objInvoiceDetail.ActualTotalAmount,
                        CreateInvoiceFrom = string.IsNullOrEmpty(objInvoiceDetail.CreateInvoiceFrom) ? string.Empty : objInvoiceDetail.CreateInvoiceFrom,
                        UpdateInvoiceFrom = string.IsNullOrEmpty(objInvoiceDetail.UpdateInvoiceFrom) ? string.Empty : objInvoiceDetail.UpdateInvoiceFrom,
                        RecurringEndDate = objInvoiceDetail.RecurringEndDate,
                        AllowCardOnFile = objInvoiceDetail.AllowCardOnFile == null ? false : objInvoiceDetail.AllowCardOnFile.GetValueOrDefault(),
                        InvoiceTitle = objInvoiceDetail.InvoiceTitle,
                        InvoiceMessage = objInvoiceDetail.InvoiceMessage,
                        IsShippingAddress = objInvoiceDetail.IsShippingAddress == null ? false : objInvoiceDetail.IsShippingAddress.GetValueOrDefault(),
                        IsRetail = true,
                        AllowAutomaticPayment = objInvoiceDetail.AllowAutomaticPayment,
                        IsInvoiceCanceled = objInvoiceDetail.IsInvoiceCanceled,
                        IsReminder = objInvoiceDetail.IsReminder == null ? false : objInvoiceDetail.IsReminder.GetValueOrDefault(),
                        IsOptinRewardProgram = objInvoiceDetail.IsOptinRewardProgram,
                        AdditionalRecipients = string.IsNullOrEmpty(objInvoiceDetail.AdditionalRecipients) ? string.Empty : objInvoiceDetail.AdditionalRecipients,
                        AllowTip = objInvoiceDetail.AllowTip == null ? false : objInvoiceDetail.AllowTip.GetValueOrDefault(),
                        LoggedInUserName = objInvoiceDetail.CreatedBy,
                        CustomerId = objInvoiceDetail.CustomerId == null ? 0 : objInvoiceDetail.CustomerId.GetValueOrDefault()
                    }).ToList();
                }
            }
            // The response objects hold only the values and strings copied in the mapping, so they
            // stay usable after the context above has been disposed.
            return objInvoiceListResponse;
        }

        /// <summary>
        /// Returns every attachment row for the given invoice id. An unknown id gives an empty
        /// list.
        /// </summary>
        public List<InvoiceDetailAttachments> GetInvoiceAttachmentList(int id)
        {
            // If either setting is missing, AppSettings gives null, and string concatenation
            // treats null as empty. The URL then loses that piece instead of the call failing.
            string bucketPath = ConfigurationManager.AppSettings["bucketPath"];
            string subDirectory = ConfigurationManager.AppSettings["subDirectory"];
            // Starts empty and is replaced by the mapped list, which is empty when the invoice has
            // no attachment rows.
            List<InvoiceDetailAttachments> objInvoiceDetailAttachments = new List<InvoiceDetailAttachments>();
            // The context is opened only for this one query and is disposed once the rows have
            // been copied into the response list.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // The query is only built here. The ToList on the next line runs it inside the
                // context, so the projection that follows works on objects in memory.
                var attachmentList = (from x in dbEntities.InvoiceAttachments where x.InvoiceId == id select x);
                // The attachment URL puts the pieces in a different order than invoice images:
                // bucketPath + subDirectory + "/" + ReferenceId + "/" + FileName. With ReferenceId
                // "r1" and FileName "a.pdf", the tail is ".../r1/a.pdf".
                objInvoiceDetailAttachments = attachmentList.ToList().Select(x => new InvoiceDetailAttachments
                {
                    FileName = x.FileName,
                    Id = x.Id,
                    ReferenceId = x.ReferenceId,
                    InvoiceId = x.InvoiceId,
                    FileSize = x.FileSize,
                    FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName,
                    CreatedBy = x.CreatedBy
                }).ToList();
            }
            // Every field except FilePathUrl is copied from the stored row unchanged, so FileName
            // and ReferenceId are returned as stored as well as being used in the URL.
            return objInvoiceDetailAttachments;
        }

        /// <summary>
        /// Builds the item lines of one invoice. Every line makes three more lookups (modifiers,
        /// discounts, taxes), so an invoice with n items costs 3n extra calls.
        /// </summary>
        public dynamic GetInvoiceItemsList(int InvoiceId)
        {
            // The declared return type is dynamic, but the value returned is always this
            // List<Items>, empty when the procedure finds no item rows.
            List<Items> objItemList = new List<Items>();
            // Declared outside the using block, but it is filled and read only inside it.
            List<usp_GetMobileItemDetailsOnInvoiceId_Result> objItemDetailsOnInvoiceIdList;
            // The three per-item lookups are called during the Select inside this block, while the
            // context is still open. For example, an invoice with 4 item rows makes 1 procedure
            // call here plus 12 lookup calls.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // The procedure result is materialised first, so the per-item lookups run against
                // objects in memory while the context is still open.
                objItemDetailsOnInvoiceIdList = dbEntities.usp_GetMobileItemDetailsOnInvoiceId(InvoiceId).ToList();

                // The ItemId field takes InventoryID when IsInventoryItem is false and ItemId
                // otherwise. The modifier, discount and tax lookups below always use the row's
                // ItemId, whatever this choice is.
                objItemList = objItemDetailsOnInvoiceIdList.Select(obj => new Items
                {
                    Amount = obj.Amount == null ? Convert.ToDouble(0) : Convert.ToDouble(obj.Amount),
                    Quantity = obj.Quantity == null ? Convert.ToInt32(0) : Convert.ToInt32(obj.Quantity),
                    ItemName = obj.ItemName == null ? string.Empty : obj.ItemName,
                    InventoryID = Convert.ToInt32(obj.InventoryID),
                    IsInventoryItem = Convert.ToBoolean(obj.IsInventoryItem),
                    ItemId = Convert.ToInt32(obj.IsInventoryItem == false ? obj.InventoryID : obj.ItemId),
                    ItemTaxAmount = (obj.ItemTaxAmount == 0.00) ? 0.00 : obj.ItemTaxAmount,
                    ImagePath = (String.IsNullOrEmpty(obj.ImagePath)) ? string.Empty : iosImageURL + obj.ImagePath,
                    IsDefaultTax = Convert.ToBoolean(obj.IsDefaultTax),
                    IsTaxable = Convert.ToBoolean(obj.IsTaxable),
                    Modifiers = GetItemModifiers(Convert.ToInt32(obj.ItemId), Convert.ToInt32(InvoiceId)),
                    ItemDiscounts = GetItemDiscount(Convert.ToInt32(obj.ItemId), Convert.ToInt32(InvoiceId)),
                    ItemTax = GetItemTaxInvoiceDetails(Convert.ToInt32(obj.ItemId), Convert.ToInt32(InvoiceId))
                }).ToList();
            }
            // Returned after the context is disposed. Because of the ToList above, every Items
            // object, including its Modifiers, ItemDiscounts and ItemTax, is already built by this
            // point.
            return objItemList;
        }

        /// <summary>
        /// The item list comes from getDistributorCompanyItemList with a fixed argument and is not
        /// filtered by invoiceId. invoiceId is used only for the per-item modifier, discount and
        /// tax lookups.
        /// </summary>
        public dynamic GetItemsList(int invoiceId)
        {
            // Only a starting value; it is replaced by the mapped list below.
            List<Items> objResponse = new List<Items>();
            // The rows are fetched here before any mapping. The projection below builds one Items
            // object per row in the same order, and each object makes three lookups that all use
            // the same invoiceId.
            List<usp_GetMobileItemList_Result> objUspDistributorCompanyLists = getDistributorCompanyItemList(123);

            // Amount, FoodAmount and ItemTaxAmount are rounded to two decimals through "{0:0.00}".
            // A null LeftQuantityAfterRefund becomes 0, and so does a null Discount. A null
            // Category becomes an empty string.
            objResponse = objUspDistributorCompanyLists.Select(t => new Items
            {
                ItemId = t.ItemId,
                ItemName = t.ItemName,
                Amount = Convert.ToDouble(string.Format("{0:0.00}", t.Amount)),
                FoodAmount = Convert.ToDouble(string.Format("{0:0.00}", t.FoodAmount)),
                Quantity = Convert.ToInt32(t.Quantity),
                ItemTaxAmount = Convert.ToDouble(string.Format("{0:0.00}", t.ItemTaxAmount)),
                IsRefunded = t.IsRefunded,
                IsInventoryItem = t.IsInventoryItem,
                IsDefaultTax = t.IsDefaultTax,
                IsTaxable = t.IsTaxable,
                Category = t.Category == null ? string.Empty : t.Category,
                LeftQuantityAfterRefund = t.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(t.LeftQuantityAfterRefund),
                Discount = t.Discount == null ? 0 : t.Discount,
                Modifiers = GetItemModifiers(t.ItemId, invoiceId),
                ItemDiscounts = GetItemDiscount(t.ItemId, invoiceId),
                ItemTax = GetItemTaxInvoiceDetails(t.ItemId, invoiceId)
            }).ToList();

            // Holds one entry per row from getDistributorCompanyItemList whatever invoiceId is
            // passed, so an invoice id with no matching items still gets the full item list back.
            return objResponse;
        }

        #endregion Invoice Section

        #region Role Section

        /// <summary>
        /// The IsDeleted filter is applied only when Id is greater than 0. With Id 0 or below,
        /// every role row is returned, deleted ones included.
        /// </summary>
        public dynamic GetRoleDetailsList(int Id)
        {
            // Replaced by the query result, so the caller gets an empty list, not null, when no
            // role matches.
            List<Roles> objRoleList = new List<Roles>();
            // The query is built and run entirely inside this block, and only plain Roles objects
            // leave it.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // AsQueryable keeps this an EF query, so the optional Where and the Select below
                // are sent to the database together as one statement, not applied in memory.
                var objRoleDetails = dbEntities.MobileRoleDetails.AsQueryable();

                // With Id 5 the result holds at most the role with Id 5. If that role is marked
                // deleted, the list is empty, not the deleted row.
                if (Id > 0)
                {
                    // The id match and the IsDeleted check are applied together, so they can't be
                    // separated by passing a different Id.
                    objRoleDetails = objRoleDetails.Where(u => u.Id == Id && u.IsDeleted == false);
                }

                // The projection runs in the database through the EF query, and only Id and
                // RoleName are read.
                objRoleList = objRoleDetails.Select(obj => new Roles
                {
                    Id = obj.Id,
                    M_RoleName = obj.RoleName
                }).ToList();
            }
            // For any positive Id the list has zero or one entry, because the filter matches on
            // the single Id value.
            return objRoleList;
        }

        #endregion Role Section

        #region Manager section
        /// <summary>
        /// The base filter keeps active, non-deleted users who are not sub-users. A Manager caller
        /// sees only their own row. An Admin caller sees every user whose role is Manager. Any
        /// other RoleId gets the base filter alone.
        /// </summary>
        public dynamic GetManagerDetailsList(int UserId, int RoleId)
        {
            // Replaced by the query result; the list is empty when no user passes the filters.
            List<Managers> objUserList = new List<Managers>();

            // The filters are composed as an EF query inside this block and sent to the database
            // only by the ToList at the end.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // A user has to pass all three checks to appear for any RoleId. For example, an
                // active user who is a sub-user is excluded even for an Admin caller.
                var objUserDetails = dbEntities.MobileUserDetails.Where(u => u.IsDeleted == false && u.IsSubUser == false && u.IsActive == true);

                // RoleId is compared with the Manager value converted to short. A RoleId that
                // matches neither Manager nor Admin falls through both checks and keeps only the
                // base filter.
                if (RoleId == Convert.ToInt16(Roles.Manager))
                {
                    // UserId is stored as text in MobileUserDetails, so the caller's number is
                    // turned into a string before the query. For example, 42 becomes "42" and
                    // matches only a row whose UserId is exactly "42".
                    string strUserId = Convert.ToString(UserId);
                    // The string is built outside the lambda, so the database comparison uses a
                    // plain parameter and does not need the conversion to be translated into SQL.
                    objUserDetails = objUserDetails.Where(u => u.UserId == strUserId);
                }
                else
                {
                    // Checked only when the caller is not a Manager, so the two role filters are
                    // never combined.
                    if (RoleId == Convert.ToInt16(Roles.Admin))
                    {
                        // Copied into a local so the EF query compares RoleId with a fixed short
                        // value, not with a conversion call.
                        short managerRoleId = Convert.ToInt16(Roles.Manager);
                        // An Admin caller gets every manager that passes the base filter, and the
                        // Admin's own row is left out unless its RoleId is the manager value.
                        objUserDetails = objUserDetails.Where(u => u.RoleId == managerRoleId);
                    }
                }

                // MerchantId is filled from the user's UserId string. Null text columns become
                // empty strings.
                objUserList = objUserDetails.Select(obj => new Managers
                {
                    MerchantId = obj.UserId == null ? string.Empty : obj.UserId,
                    CompanyName = obj.CompanyName == null ? string.Empty : obj.CompanyName,
                    EmailId = obj.EmailId == null ? string.Empty : obj.EmailId,
                    FirstName = obj.FirstName == null ? string.Empty : obj.FirstName,
                    LastName = obj.LastName == null ? string.Empty : obj.LastName,
                    MobileNumber = obj.MobileNumber == null ? string.Empty : obj.MobileNumber
                }).ToList();
            }
            // The projection runs in the database, and only the six mapped columns are read for
            // each user.
            return objUserList;
        }

        #endregion Manager section

        #region Category section

        /// <summary>
        /// Lists categories page by page for one user, together with the number of non-deleted
        /// inventory items in each.
        /// </summary>
        public dynamic GetCategoryList(int userId, CategoryRequest categoryRequest)
        {

            // Replaced by the mapped list; it is empty when the procedure returns no categories
            // for the page.
            List<Category> categoryList = new List<Category>();
            // The Select runs over the procedure rows in memory, and the ItemCount line inside it
            // sends one count query per category, which is why it must run before the context is
            // disposed. Both the stored Category list and the id are wrapped in commas before the
            // match. With Category "1,12", category 12 matches ",12," and counts the item, but
            // category 2 does not, because ",1,12," does not contain ",2,". A null Category
            // becomes ",,", which never matches.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // Slashes, commas and percent signs are removed from the name filter before it
                // reaches the procedure, so "a/b,c%" is sent as "abc". A null name is sent as an
                // empty string.
                categoryList = dbEntities.usp_GetMobileCategoryList(
                                    userId,
                                    categoryRequest.TakeCount,
                                    categoryRequest.SkipCount,
                                    categoryRequest.CategoryName == null ?
                                    string.Empty : categoryRequest.CategoryName.ToString()
                                    .Replace("/", string.Empty)
                                    .Replace(",", string.Empty)
                                    .Replace("%", string.Empty)
                                    )
                                    .Select(obj => new Category
                                    {
                                        ID = Convert.ToInt32(obj.ID),
                                        CategoryName = obj.CategoryName,
                                        IsActive = obj.IsActive,
                                        CreatedBy = obj.CreatedBy,
                                        CreatedDate = Convert.ToString(obj.CreatedDate),
                                        ModifiedBy = obj.ModifiedBy,
                                        ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                        ItemCount = dbEntities.MobileInventoryDetails.Count(y => ("," + (y.Category == null ? "" : y.Category) + ",").Contains("," + obj.ID + ",") && y.IsDeleted == false),
                                        ColorCode = obj.ColorCode,
                                        OrderId = obj.OrderId
                                    }).ToList();
            }
            // Each returned category carries its own item count, worked out from a separate query
            // for that category.
            return categoryList;
        }
        #endregion Category section

        #region Label section

        /// <summary>
        /// Works the same way as GetLabelList's category counterpart. The search text is still read
        /// from CategoryName on the request.
        /// </summary>
        public dynamic GetLabelList(int userId, CategoryRequest labelRequest)
        {
            // Replaced by the mapped list; it is empty when the procedure returns no labels for
            // the page.
            List<Label> labelList = new List<Label>();

            // As with categories, the Select runs over the procedure rows in memory, and ItemCount
            // sends one count query per label while the context is open. The match uses the
            // comma-separated LabelID column wrapped in commas. With LabelID "3,30", label 3
            // matches ",3," and label 30 matches ",30,", but label 0 does not. A null LabelID
            // never matches.
            using (MobileApp_Entities dbEntities = new MobileApp_Entities())
            {
                // The same characters are removed from the label filter, and a null name is sent
                // as an empty string.
                labelList = dbEntities.usp_GetMobileLabelList(
                                            userId,
                                            labelRequest.TakeCount,
                                            labelRequest.SkipCount,
                                            labelRequest.CategoryName == null ?
                                            string.Empty : labelRequest.CategoryName.ToString()
                                            .Replace("/", string.Empty)
                                            .Replace(",", string.Empty)
                                            .Replace("%", string.Empty)
                                            )
                                            .Select(obj => new Label
                                            {
                                                ID = Convert.ToInt32(obj.ID),
                                                LabelName = obj.LabelName,
                                                IsActive = obj.IsActive,
                                                CreatedBy = obj.CreatedBy,
                                                CreatedDate = Convert.ToString(obj.CreatedDate),
                                                ModifiedBy = obj.ModifiedBy,
                                                ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                                ItemCount = dbEntities.MobileInventoryDetails.Count(y => ("," + (y.LabelID == null ? "" : y.LabelID) + ",").Contains("," + obj.ID + ",") && y.IsDeleted == false),
                                                ColorCode = obj.ColorCode,
                                                OrderId = obj.OrderId
                                            }).ToList();
            }
            // Each returned label carries the number of non-deleted inventory items whose LabelID
            // list contains its id.
            return labelList;
        }
        #endregion Label section
    }
}
