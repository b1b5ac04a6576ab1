/*
 * Builds the invoice detail response a mobile client shows for one invoice number. It projects the
 * stored invoice row into InvoiceInfoResponse, then adds recurring schedule data, discounts,
 * attachments, reminders, allowed payment methods, stored card and bank records, per-payment
 * details with masked card numbers, split items, customer data, line items and merchant data. All
 * queries share one MobileApp_Entities context opened for the call. Later steps read fields set by
 * earlier ones, such as Id, Parent_UserId, CustomerId, TenderType, PaymentMode and TotalAmount, so
 * the order of the blocks matters. Status and message strings come from
 * GenericHandler.GetResourceValue in the requested language, and any exception becomes a Failed,
 * InvoiceNotFound response.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {       
        /// <summary>
        /// Returns one InvoiceResponse for invoiceNumber and never lets an exception reach the
        /// caller. Every path ends with the same object, carrying either statusCodeSuccess or
        /// statusCodeFailed. The tenderType argument is only written to the opening log line. The
        /// refund branches further down test the stored invoice's own TenderType instead. Language
        /// selects the resource strings used for Status and Message.
        /// </summary>
        public InvoiceResponse GetInvoiceDetail(string invoiceNumber,string tenderType,string Language)
        {
            // A null Language becomes an empty string before it is passed to GetResourceValue.
            // Every Status and Message assignment below, including the one in the catch block,
            // uses this lang value rather than the raw argument.
            string lang = Language ?? string.Empty;
            InvoiceResponse invoiceDetails = new InvoiceResponse();
            // objTResMd starts as an empty model but is replaced by the GetTransactionDetail
            // result once an invoice record exists. The field stays at this empty instance only on
            // paths that never reach that call.
            TransactionResponseModel objTResMd = new TransactionResponseModel();
            // BucketPath from app settings is the prefix of the signature image URL built in the
            // projection. subDirectory brings its own leading slash, and nothing is inserted
            // between BucketPath and the invoice number. Example: invoice INV1 with ImagePath
            // sig.png gives BucketPath + "INV1/SignatureImage/sig.png".
            string bucketPath = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/SignatureImage";
            // MobileReciptURL is the base of every payment's ReceiptURL; the Base64 form of the
            // receipt number is appended to it inside the payment loop. hashReceiptUrl is reset on
            // every row, so a row without a receipt number never reuses the previous row's value.
            string receiptUrl = ConfigurationManager.AppSettings["MobileReciptURL"];
            string hashReceiptUrl = string.Empty;
            // The request is logged before any database work, so a failing lookup still leaves a
            // trace of the invoice number, tender type and language that were asked for.
            ErrorLogging.LogInfo("GetInvoiceDetail Request : Invoice Number = " + invoiceNumber+ ", tenderType=" + tenderType+ ", Language"+ Language);

            // ResponseData first receives the result of RemoveNullValuesFromInvoiceDetails. The
            // projection below replaces it when the query runs. If an exception is thrown before
            // that replacement, the response returned from the catch block still carries this
            // first value next to the Failed status.
            invoiceDetails.ResponseData = RemoveNullValuesFromInvoiceDetails(); 

            try
            {
                // One context serves every query in the method, including the helper calls that
                // receive objMobileApp_Entities for split item modifiers, discounts and tax. It is
                // disposed when the using block ends, after the response has been fully assembled.
                using (MobileApp_Entities objMobileApp_Entities = new MobileApp_Entities())
                {
                    // All non-deleted rows with this invoice number are materialised. Only the
                    // first is projected into the response. The list is kept because the customer
                    // block near the end reads contact fields from it again when the invoice's
                    // CustomerId is not positive.
                    var objData = objMobileApp_Entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber && !x.IsDeleted).ToList();
                    // InvoiceId feeds the item query on the non-refund path. The other child
                    // lookups use ResponseData.Id, which holds the same value once the projection
                    // has run.
                    int InvoiceId = 0;
                    // The block maps the first row field by field. Nullable strings become empty
                    // strings and nullable numbers become 0, so clients get no nulls for those
                    // fields. SubTotalAmount and PaidAmount go through a "0.00" format and back to
                    // double, which keeps two decimals: 12.346 becomes 12.35. IsRetail is always
                    // true. Both Discount and InvoiceDiscount copy the row's Discount, and
                    // LoggedInUserName repeats CreatedBy. IsInvoiceParentRecurring is true
                    // whenever a parent invoice number is present; otherwise it copies
                    // IsRecurringPayment.
                    if (!object.Equals(objData, null))
                    {

                        // PaymentStatus is resolved by a chain checked in order. "invoice
                        // canceled" in any case gives "Canceled". A value equal to
                        // MessageLog.Canceled's name (exact case) gives "InDraft" when IsDraft is
                        // set, or Overdue when DueDate is before today. Success maps to Paid.
                        // Refunded, voided and failed keep their own names, all compared
                        // case-insensitively, and anything else is Due. Example: the Canceled
                        // name, not a draft, due yesterday gives Overdue; due tomorrow falls
                        // through to Due. ImagePath becomes a full URL only when a file name is
                        // stored.
                        invoiceDetails.ResponseData = objData.Select(objInvoiceDetail => new InvoiceInfoResponse
                        {
                            Id = objInvoiceDetail.Id,
                            InvoiceNumber = objInvoiceDetail.InvoiceNumber == null ? string.Empty : objInvoiceDetail.InvoiceNumber,
                            MerchantId = objInvoiceDetail.MerchantId == null ? string.Empty : objInvoiceDetail.MerchantId,
                            SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", objInvoiceDetail.SubTotalAmount)),
                            TaxAmount = objInvoiceDetail.TaxAmount == null ? 0 : Convert.ToDouble(objInvoiceDetail.TaxAmount),
                            TaxPercentage = objInvoiceDetail.TaxPercentage == null ? 0 : Convert.ToDouble(objInvoiceDetail.TaxPercentage),
                            TotalAmount = objInvoiceDetail.TotalAmount == null ? 0 : Convert.ToDouble(objInvoiceDetail.TotalAmount),
                            TipAmount = objInvoiceDetail.TipAmount == null ? 0 : Convert.ToDouble(objInvoiceDetail.TipAmount),
                            InvoiceCanceledDate = Convert.ToString(objInvoiceDetail.InvoiceCanceledDate),
                            DueDate = Convert.ToString(objInvoiceDetail.DueDate),
                            IssueDate = Convert.ToString(objInvoiceDetail.IssueDate),
                            IsDraft = objInvoiceDetail.IsDraft,
                            IsVerifoneInvoice = objInvoiceDetail.IsVerifoneInvoice,
                            PaymentStatus = objInvoiceDetail.PaymentStatus.ToLower() == "invoice canceled" ? "Canceled" : (objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.IsDraft) ? "InDraft" : ((objInvoiceDetail.PaymentStatus == MessageLog.Canceled.ToString() && objInvoiceDetail.DueDate.HasValue && objInvoiceDetail.DueDate.Value.Date < DateTime.Now.Date) ? MessageLog.Overdue.ToString() : (objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Success.ToString().ToLower()) ? MessageLog.Paid.ToString() : (objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Refunded.ToString().ToLower()) ? MessageLog.Refunded.ToString() : (objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Voided.ToString().ToLower()) ? MessageLog.Voided.ToString() : (objInvoiceDetail.PaymentStatus.ToString().ToLower().Equals(MessageLog.Failed.ToString().ToLower()) ? MessageLog.Failed.ToString() : MessageLog.Due.ToString()))))),
                            IsSpanishLanguage = objInvoiceDetail.IsSpanishLanguage,
                            Language = objInvoiceDetail.M_Language == null ? string.Empty : objInvoiceDetail.M_Language,
                            TenderType = objInvoiceDetail.TenderType == null ? string.Empty : objInvoiceDetail.TenderType,
                            SendVia = objInvoiceDetail.SendVia == null ? string.Empty : objInvoiceDetail.SendVia,
                            Latitude = objInvoiceDetail.Latitude == null ? string.Empty : objInvoiceDetail.Latitude,
                            Longitude = objInvoiceDetail.Longitude == null ? string.Empty : objInvoiceDetail.Longitude,
                            ReceiptNumber = objInvoiceDetail.RecieptNumber == null ? string.Empty : objInvoiceDetail.RecieptNumber,
                            RefundedItemId = objInvoiceDetail.RefundedItemId==null ? string.Empty : objInvoiceDetail.RefundedItemId,
                            Parent_InvoiceNumber = objInvoiceDetail.Parent_InvoiceNumber == null ? string.Empty : objInvoiceDetail.Parent_InvoiceNumber,
                            Reason = string.IsNullOrEmpty(objInvoiceDetail.Reason) ? string.Empty : objInvoiceDetail.Reason,
                            IsInvoiceParentRecurring = string.IsNullOrEmpty(objInvoiceDetail.Parent_InvoiceNumber) ? objInvoiceDetail.IsRecurringPayment : true,
                            IsRecurringPayment = objInvoiceDetail.IsRecurringPayment,
                            PaymentMode = objInvoiceDetail.PaymentMode == null ? string.Empty : objInvoiceDetail.PaymentMode,
                            AmountChanges = objInvoiceDetail.AmountChanges == null ? 0 : objInvoiceDetail.AmountChanges,
                            AmountTender = objInvoiceDetail.AmountTender == null ? 0 : objInvoiceDetail.AmountTender,
                            CardNumber = string.IsNullOrEmpty(objInvoiceDetail.CardNumber) ? string.Empty : objInvoiceDetail.CardNumber,
                            CompanyName = objInvoiceDetail.CompanyName == null ? string.Empty : objInvoiceDetail.CompanyName,
                            CountryCode = objInvoiceDetail.CountryCode == null ? string.Empty : objInvoiceDetail.CountryCode,
                            CustomerEmailId = objInvoiceDetail.CustomerEmailId == null ? string.Empty : objInvoiceDetail.CustomerEmailId,
                            CustomerFirstName = objInvoiceDetail.CustomerFirstName == null ? string.Empty : objInvoiceDetail.CustomerFirstName,
                            CustomerLastName = objInvoiceDetail.CustomerLastName == null ? string.Empty : objInvoiceDetail.CustomerLastName,
                            MobileNumber = objInvoiceDetail.CustomerMobileNumber == null ? string.Empty : objInvoiceDetail.CustomerMobileNumber,
                            UserId = objInvoiceDetail.UserId == null ? 0 : objInvoiceDetail.UserId,
                            Parent_UserId = objInvoiceDetail.Parent_UserID==0 ? 0 : objInvoiceDetail.Parent_UserID,
                            IsSubUser = objInvoiceDetail.IsSubUser,
                            ImagePath = !string.IsNullOrEmpty(objInvoiceDetail.ImagePath) ? bucketPath + objInvoiceDetail.InvoiceNumber + subDirectory + "/" + objInvoiceDetail.ImagePath : string.Empty,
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
                            AllowCardOnFile = objInvoiceDetail.AllowCardOnFile ?? false,
                            InvoiceTitle = objInvoiceDetail.InvoiceTitle,
                            InvoiceMessage = objInvoiceDetail.InvoiceMessage,
                            IsShippingAddress = objInvoiceDetail.IsShippingAddress ?? false,
                            IsRetail = true,
                            AllowAutomaticPayment = objInvoiceDetail.AllowAutomaticPayment,
                            IsInvoiceCanceled = objInvoiceDetail.IsInvoiceCanceled,
                            IsReminder = objInvoiceDetail.IsReminder ?? false,
                            IsOptinRewardProgram = objInvoiceDetail.IsOptinRewardProgram,
                            AdditionalRecipients = string.IsNullOrEmpty(objInvoiceDetail.AdditionalRecipients) ? string.Empty : objInvoiceDetail.AdditionalRecipients,
                            AllowTip = objInvoiceDetail.AllowTip ?? false,
                            LoggedInUserName = objInvoiceDetail.CreatedBy,
                            CustomerId = objInvoiceDetail.CustomerId ?? 0
                        }).FirstOrDefault();
                        // InvoiceId is taken from the same first row that was projected, so it
                        // matches ResponseData.Id for the rest of the method.
                        InvoiceId = objData.FirstOrDefault().Id;
                    }

                    // Everything in this block enriches the projected invoice. The lookups key on
                    // ResponseData.Id, InvoiceNumber, Parent_InvoiceNumber, Parent_UserId or
                    // CustomerId, all of which come from the projection above.
                    if (invoiceDetails.ResponseData != null)
                    {
                        // An invoice without a parent number reads its own row from
                        // VRecurringScheduleForMobile. A child invoice reads its parent's row
                        // instead, so every invoice of one series shows the same next issue date,
                        // next payment status and total count.
                        if (string.IsNullOrEmpty(invoiceDetails.ResponseData.Parent_InvoiceNumber))
                        {
                            var recurringDateMobileResp = objMobileApp_Entities.VRecurringScheduleForMobile.Where(x => x.InvoiceNumber == invoiceDetails.ResponseData.InvoiceNumber).FirstOrDefault();
                            if (recurringDateMobileResp != null)
                            {
                                invoiceDetails.ResponseData.NextInvoiceIssueDate = Convert.ToString(recurringDateMobileResp.GenerateFutureInvoiceDate);
                                invoiceDetails.ResponseData.NextInvoicePaymentStatus = recurringDateMobileResp.PaymentStatus;
                                // RemainingInvoiceCount starts at 0 for a root invoice. It is only
                                // recomputed when the view row's EndType contains "After"
                                // (case-sensitive); every other end type leaves it at 0.
                                invoiceDetails.ResponseData.RemainingInvoiceCount = 0;
                                invoiceDetails.ResponseData.TotalInvoiceCount = Convert.ToInt32(recurringDateMobileResp == null ? 0 : recurringDateMobileResp.TotalInvoice);
                                if (!string.IsNullOrEmpty(recurringDateMobileResp.EndType) && recurringDateMobileResp.EndType.Contains("After"))
                                {
                                    // The remaining count is EndValue minus (TotalInvoice - 1).
                                    // For example, EndValue 12 and TotalInvoice 5 give 12 - 4 = 8.
                                    // Both values go through Convert.ToInt32, so null columns
                                    // count as 0.
                                    invoiceDetails.ResponseData.RemainingInvoiceCount = recurringDateMobileResp == null ? 0 : Convert.ToInt32(recurringDateMobileResp.EndValue) - (Convert.ToInt32(recurringDateMobileResp.TotalInvoice) - 1);
                                }
                            }
                        }
                        else
                        {
                            var recurringDateMobileRespParent = objMobileApp_Entities.VRecurringScheduleForMobile.Where(x => x.InvoiceNumber == invoiceDetails.ResponseData.Parent_InvoiceNumber).FirstOrDefault();
                            if (recurringDateMobileRespParent != null)
                            {
                                // Child invoices copy the parent's next issue date, next payment
                                // status and total count. RemainingInvoiceCount is not assigned on
                                // this branch.
                                invoiceDetails.ResponseData.NextInvoiceIssueDate = Convert.ToString(recurringDateMobileRespParent.GenerateFutureInvoiceDate);
                                invoiceDetails.ResponseData.NextInvoicePaymentStatus = recurringDateMobileRespParent.PaymentStatus;
                                invoiceDetails.ResponseData.TotalInvoiceCount = Convert.ToInt32(recurringDateMobileRespParent == null ? 0 : recurringDateMobileRespParent.TotalInvoice);
                            }
                        }
                        // GetTransactionDetail is called with the projected invoice number and
                        // true. Its result is attached unchanged as TransactionResponseModel and
                        // is not read again here.
                        objTResMd = GetTransactionDetail(invoiceDetails.ResponseData.InvoiceNumber, true);
                        invoiceDetails.TransactionResponseModel = objTResMd;

                        // Order-level discount rows for this invoice are copied into
                        // OrderDiscounts, with a null DiscountID or Price turned into 0. When
                        // there are none, OrderDiscounts is left unassigned. The Discount
                        // recalculation further down checks for exactly that.
                        var orderDiscount = objMobileApp_Entities.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).ToList();

                        if (orderDiscount != null && orderDiscount.Count > 0)
                        {
                            invoiceDetails.ResponseData.OrderDiscounts = orderDiscount.Select(x => new OrderDiscount()
                            {
                                Discount = x.Discount,
                                DiscountID = x.DiscountID == null ? 0 : x.DiscountID,
                                Price = x.Price == null ? 0 : x.Price,
                                InvoiceId = x.InvoiceId,
                                Amount = x.amount,
                                DollarOrPercent = x.dollarOrPercent,
                                CustomDiscount = x.CustomDiscount
                            }).ToList();
                        }

                        // Discounts recorded against splits are listed with InvoiceId turned into
                        // a string and a null Price turned into 0. They are left unassigned when
                        // no rows exist.
                        var splitItemDiscount = objMobileApp_Entities.MobileSplitItemDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).ToList();

                        if (splitItemDiscount != null && splitItemDiscount.Count > 0)
                        {
                            invoiceDetails.ResponseData.splitItemsDiscounts = splitItemDiscount.Select(x => new SplitItemsDiscount()
                            {
                                ID = x.ID,
                                InvoiceId = Convert.ToString(x.InvoiceId),
                                Discount = x.Discount,
                                Price = x.Price == null ? 0 : x.Price,
                                SplitId = x.SplitID,
                                Amount = x.Amount
                            }).ToList();
                        }

                        // Only attachments whose IsDelete flag is false are listed. An invoice
                        // whose attachments are all deleted gets no attachment list at all.
                        var invoiceAttachments = objMobileApp_Entities.InvoiceAttachments.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id && !x.IsDelete).ToList();
                        if (invoiceAttachments != null && invoiceAttachments.Count > 0)
                        {
                            // Each attachment URL is BucketPath + "InvoiceAttachment/" +
                            // ReferenceId + "/" + FileName. For example, reference 42 and file
                            // a.pdf give BucketPath + "InvoiceAttachment/42/a.pdf". Unlike the
                            // signature path, this segment has no leading slash.
                            string bucketPathInvoiceAttachment = ConfigurationManager.AppSettings["BucketPath"];
                            string subDirectoryInvoiceAttachment = "InvoiceAttachment";
                            invoiceDetails.ResponseData.invoiceDetailAttachments = invoiceAttachments.Select(x => new InvoiceDetailAttachments()
                            {
                                FileName = x.FileName,
                                Id = x.Id,
                                ReferenceId = x.ReferenceId,
                                InvoiceId = x.InvoiceId,
                                FileSize = x.FileSize,
                                FilePathUrl = bucketPathInvoiceAttachment + subDirectoryInvoiceAttachment + "/" + x.ReferenceId + "/" + x.FileName,
                                CreatedBy = x.CreatedBy
                            }).ToList();
                        }

                        // SendInvoice is set to "0" for non-recurring invoices; recurring ones
                        // leave it unassigned here. In both cases an AfterIssueDate reminder row
                        // found below overrides it.
                        if (!invoiceDetails.ResponseData.IsRecurringPayment)
                        {
                            invoiceDetails.ResponseData.SendInvoice = "0";
                        }

                        //Bind reminder information
                        var reminderDetailsDetails = objMobileApp_Entities.InvoiceReminders.Where(x => x.InvoiceID == invoiceDetails.ResponseData.Id).ToList();
                        if (reminderDetailsDetails != null && reminderDetailsDetails.Count > 0)
                        {
                            // Reminder rows are split by type. The first row whose ReminderType
                            // contains "AfterIssueDate" (case-sensitive substring) supplies
                            // SendInvoice only. Every other row becomes an entry of Reminders.
                            var obgBinfoReminderdetailsAfterIss = reminderDetailsDetails.Where(x => x.ReminderType.Contains("AfterIssueDate")).FirstOrDefault();
                            if (obgBinfoReminderdetailsAfterIss != null)
                            {
                                invoiceDetails.ResponseData.SendInvoice = obgBinfoReminderdetailsAfterIss.SendInvoice;
                            }

                            var lstBinfoReminderdetailsAfterIss = reminderDetailsDetails.Where(x => !x.ReminderType.Contains("AfterIssueDate")).ToList();

                            if (lstBinfoReminderdetailsAfterIss != null && lstBinfoReminderdetailsAfterIss.Count > 0)
                            {
                                // Reminders keeps type, days, channel type, message and the row's
                                // own SendInvoice value. The list is assigned only when at least
                                // one non-AfterIssueDate row exists.
                                invoiceDetails.ResponseData.Reminders = lstBinfoReminderdetailsAfterIss.Select(x => new Reminders()
                                {
                                    ReminderType = x.ReminderType,
                                    Days = x.Days,
                                    Type = x.Type,
                                    Message = x.Message,
                                    SendInvoice = x.SendInvoice
                                }).ToList();
                            }

                        }


                        //bind the recurring schedule info based on invoiceID
                        var recurringScheduleInfo = objMobileApp_Entities.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetails.ResponseData.Id).FirstOrDefault();
                        // The RecurringSchedule row keyed on this invoice's own Id is exposed as
                        // RecurringSchedule, with null RepeatCount and EachInvoiceDue turned into
                        // 0. A child invoice is looked up by its own Id here, not its parent's;
                        // the auto-payment step near the end handles the parent.
                        if (recurringScheduleInfo != null)
                        {
                            invoiceDetails.ResponseData.RecurringSchedule = new RecurringScheduleDetail()
                            {
                                Start = recurringScheduleInfo.Start,
                                RepeatCount = recurringScheduleInfo.RepeatCount == null ? 0 : recurringScheduleInfo.RepeatCount,
                                RepeatType = recurringScheduleInfo.RepeatType,
                                EndType = recurringScheduleInfo.EndType,
                                EndValue = recurringScheduleInfo.EndValue,
                                EachInvoiceDue = recurringScheduleInfo.EachInvoiceDue ?? 0,
                                IsAutoPayment = recurringScheduleInfo.IsAutoPayment,
                                IsActive = recurringScheduleInfo.IsActive,
                                IsDelete = recurringScheduleInfo.IsDelete
                            };
                        }

                        // usp_GetAllowedPaymentMethod returns the enabled payment types for the
                        // invoice. When it returns no row, AllowedPaymentMethod stays null and no
                        // stored card or bank records are loaded below.
                        var allowedPaymentMethodResponse = objMobileApp_Entities.usp_GetAllowedPaymentMethod(invoiceDetails.ResponseData.Id).FirstOrDefault();
                        if (!object.Equals(allowedPaymentMethodResponse, null))
                        {
                            // The flags are copied twice: onto the response's own boolean fields
                            // and into the AllowedPaymentMethodResponse built next. Only that
                            // object decides which stored-method tables are read.
                            invoiceDetails.ResponseData.IsACH = allowedPaymentMethodResponse.IsACH;
                            invoiceDetails.ResponseData.IsCardTransaction = allowedPaymentMethodResponse.IsCardTransaction;
                            invoiceDetails.ResponseData.IsApplePay = allowedPaymentMethodResponse.IsApplePay;
                            invoiceDetails.ResponseData.IsGooglePay = allowedPaymentMethodResponse.IsGooglePay;
                            invoiceDetails.ResponseData.IsSamsungPay = allowedPaymentMethodResponse.IsSamsungPay;
                            invoiceDetails.ResponseData.IsWalletPay = allowedPaymentMethodResponse.IsWalletPay;
                            invoiceDetails.ResponseData.IsGiftCardPay = allowedPaymentMethodResponse.IsGiftCardPay;

                            AllowedPaymentMethodResponse objPaymentMethod = new AllowedPaymentMethodResponse();
                            objPaymentMethod.IsACH = allowedPaymentMethodResponse.IsACH;
                            objPaymentMethod.IsCardTransaction = allowedPaymentMethodResponse.IsCardTransaction;
                            objPaymentMethod.IsApplePay = allowedPaymentMethodResponse.IsApplePay;
                            objPaymentMethod.IsGooglePay = allowedPaymentMethodResponse.IsGooglePay;
                            objPaymentMethod.IsSamsungPay = allowedPaymentMethodResponse.IsSamsungPay;
                            objPaymentMethod.IsWalletPay = allowedPaymentMethodResponse.IsWalletPay;
                            objPaymentMethod.IsGiftCardPay = allowedPaymentMethodResponse.IsGiftCardPay;
                            invoiceDetails.ResponseData.AllowedPaymentMethod = objPaymentMethod;
                        }

                        if (invoiceDetails.ResponseData.AllowedPaymentMethod != null)
                        {
                            // When both cards and ACH are allowed, both stored-method tables are
                            // read. Rows must belong to Parent_UserId and to the invoice's
                            // CustomerId, and must be active and not deleted. AsNoTracking keeps
                            // these read-only rows out of the context's change tracker.
                            if (invoiceDetails.ResponseData.AllowedPaymentMethod.IsCardTransaction && invoiceDetails.ResponseData.AllowedPaymentMethod.IsACH)
                            {
                                var cardInfoResponse = objMobileApp_Entities.CardONFileInfo.AsNoTracking().Where(x => x.UserId == invoiceDetails.ResponseData.Parent_UserId && x.CustomerID == invoiceDetails.ResponseData.CustomerId && x.IsDeleted == false && x.IsActive == true).ToList();
                                if (cardInfoResponse != null && cardInfoResponse.Count > 0)
                                {
                                    // COFId passes through Convert.ToInt32. The other card-on-file
                                    // columns, including the stored CardNumber and
                                    // PrimaryAccountNumber, are copied as they are stored.
                                    invoiceDetails.ResponseData.Cardonfileinfodetail = cardInfoResponse.Select(x => new Cardonfileinfodetail()
                                    {
                                        COFId = Convert.ToInt32(x.COFId),
                                        CardExpiryDate = x.CardExpiryDate,
                                        MerchantId = x.MerchantId,
                                        PostalCode = x.PostalCode,
                                        CompanyName = x.CompanyName,
                                        CustomerID = x.CustomerID,
                                        CardNumber = x.CardNumber,
                                        IsDefaultCard = x.IsDefaultCard,
                                        IsDeleted = x.IsDeleted,
                                        IsApplySurcharge = x.IsApplySurcharge,
                                        PrimaryAccountNumber = x.PrimaryAccountNumber,
                                        UserId = x.UserId
                                    }).ToList();
                                }
                                var ACHResponse = objMobileApp_Entities.ACHDetailsONFileInfo.AsNoTracking().Where(x => x.UserId == invoiceDetails.ResponseData.Parent_UserId && x.CustomerID == invoiceDetails.ResponseData.CustomerId && x.IsDeleted == false && x.IsActive == true).ToList();
                                // The ACH list is assigned whenever the query runs, because ToList
                                // never returns null. Clients therefore see an empty ACH list,
                                // while the card list above stays unassigned when no card rows
                                // match.
                                if (ACHResponse != null)
                                {
                                    invoiceDetails.ResponseData.Achdetailsonfileinfodetails = ACHResponse.Select(x => new Achdetailsonfileinfodetails()
                                    {
                                        ACHDOFId = x.ACHDOFId,
                                        FirstName = x.FirstName,
                                        LastName = x.LastName,
                                        CompanyName = x.CompanyName,
                                        Address = x.Address,
                                        CustomerID = x.CustomerID == null ? 0 : x.CustomerID,
                                        EmailId = x.EmailId,
                                        City = x.City,
                                        State = x.State,
                                        UserId = x.UserId,
                                        MerchantId = x.MerchantId,
                                        PostalCode = x.PostalCode,
                                        TerminalId = x.TerminalId,
                                        AccountNumber = x.AccountNumber,
                                        RoutingNumber = x.RoutingNumber,
                                        ACHType = x.ACHType,
                                        IsBusinessPayment = x.IsBusinessPayment,
                                        IsActive = x.IsActive,
                                        IsDefault = x.IsDefault,
                                        IsDeleted = x.IsDeleted
                                    }).ToList();
                                }                                
                            }
                            else
                            {
                                // With only one kind allowed, card records are loaded when cards
                                // are allowed. Otherwise this else branch reads the ACH table
                                // whatever the IsACH flag says, so an invoice allowing neither
                                // still gets an empty ACH list.
                                if (invoiceDetails.ResponseData.AllowedPaymentMethod.IsCardTransaction)
                                {
                                    var cardInfoResponse = objMobileApp_Entities.CardONFileInfo.AsNoTracking().Where(x => x.UserId == invoiceDetails.ResponseData.Parent_UserId && x.CustomerID == invoiceDetails.ResponseData.CustomerId && x.IsDeleted == false && x.IsActive == true).ToList();
                                    if (cardInfoResponse != null && cardInfoResponse.Count > 0)
                                    {
                                        invoiceDetails.ResponseData.Cardonfileinfodetail = cardInfoResponse.Select(x => new Cardonfileinfodetail()
                                        {
                                            COFId = Convert.ToInt32(x.COFId),
                                            CardExpiryDate = x.CardExpiryDate,
                                            MerchantId = x.MerchantId,
                                            PostalCode = x.PostalCode,
                                            CompanyName = x.CompanyName,
                                            CustomerID = x.CustomerID,
                                            CardNumber = x.CardNumber,
                                            IsDefaultCard = x.IsDefaultCard,
                                            IsDeleted = x.IsDeleted,
                                            IsApplySurcharge = x.IsApplySurcharge,
                                            PrimaryAccountNumber = x.PrimaryAccountNumber,
                                            UserId = x.UserId
                                        }).ToList();
                                    }
                                }
                                else
                                {
                                    var ACHResponse = objMobileApp_Entities.ACHDetailsONFileInfo.AsNoTracking().Where(x => x.UserId == invoiceDetails.ResponseData.Parent_UserId && x.CustomerID == invoiceDetails.ResponseData.CustomerId && x.IsDeleted == false && x.IsActive == true).ToList();
                                    if (ACHResponse != null)
                                    {
                                        invoiceDetails.ResponseData.Achdetailsonfileinfodetails = ACHResponse.Select(x => new Achdetailsonfileinfodetails()
                                        {
                                            ACHDOFId = x.ACHDOFId,
                                            FirstName = x.FirstName,
                                            LastName = x.LastName,
                                            CompanyName = x.CompanyName,
                                            Address = x.Address,
                                            CustomerID = x.CustomerID == null ? 0 : x.CustomerID,
                                            EmailId = x.EmailId,
                                            City = x.City,
                                            State = x.State,
                                            UserId = x.UserId,
                                            MerchantId = x.MerchantId,
                                            PostalCode = x.PostalCode,
                                            TerminalId = x.TerminalId,
                                            AccountNumber = x.AccountNumber,
                                            RoutingNumber = x.RoutingNumber,
                                            ACHType = x.ACHType,
                                            IsBusinessPayment = x.IsBusinessPayment,
                                            IsActive = x.IsActive,
                                            IsDefault = x.IsDefault,
                                            IsDeleted = x.IsDeleted
                                        }).ToList();
                                    }
                                    
                                }
                            }
                        }
                        
                        // usp_GetPaymentDetails returns the payment rows for the invoice number.
                        // They drive both the refund discount just below, which reads the last
                        // row, and the per-payment loop, so the procedure's row order decides
                        // which row LastOrDefault picks.
                        var objData1 = objMobileApp_Entities.USP_GetPaymentDetails(invoiceDetails.ResponseData.InvoiceNumber).ToList();
                        var lslPaymentInfo = new List<PaymentDetail>();
                        
                        // Discount is recomputed only when order discounts exist. For a stored
                        // tender type of refund (any case), it takes OrderDiscount from the last
                        // payment row. Otherwise it is the sum of OrderDiscounts prices: 5.00 and
                        // 2.50 give 7.5. Without order discounts, the projected Discount stays.
                        if (invoiceDetails.ResponseData.OrderDiscounts != null && invoiceDetails.ResponseData.OrderDiscounts.Count > 0)
                        {
                            if (invoiceDetails.ResponseData.TenderType.ToLower() == "refund")
                            {
                                invoiceDetails.ResponseData.Discount = Convert.ToDouble(objData1.LastOrDefault().OrderDiscount);
                            }
                            else
                            {
                                invoiceDetails.ResponseData.Discount = Convert.ToDouble(invoiceDetails.ResponseData.OrderDiscounts.Sum(x => x.Price));
                            }
                        }
                        var objmobileConfiguration = objMobileApp_Entities.usp_GetUserData(invoiceDetails.ResponseData.Parent_UserId).FirstOrDefault();
                        if (objmobileConfiguration != null)
                        {
                            invoiceDetails.ResponseData.MerchantCateGoryCode = objmobileConfiguration.MerchantCategoryCode;
                            invoiceDetails.ResponseData.Is3dSecure = Convert.ToBoolean(objmobileConfiguration.Is3dSecure);
                            invoiceDetails.ResponseData.IsDiscountApply = Convert.ToBoolean(objmobileConfiguration.IsDiscountApply);
                            invoiceDetails.ResponseData.ActualDiscount = Convert.ToDouble(objmobileConfiguration.ActualDiscount);
                        }
                        // Each payment row becomes one PaymentDetail. Fields common to every
                        // tender are filled first; then the tender-specific blocks overwrite
                        // CardNumber, SystemTrace, ID, IVULotoID and similar fields. The emv and
                        // card tests are separate ifs, while mrdc through the final else form one
                        // chain. An emv or card row therefore also walks that chain, ending in the
                        // else branch whose tests it does not match.
                        foreach (var item in objData1)
                        {
                            var objPaymentdetail1 = new PaymentDetail();
                            if (item.MPDReceiptNumber != null)
                            {
                                // Base64 of the UTF-8 bytes makes the receipt number URL-safe
                                // enough to append. Receipt number "R1" (bytes 0x52 0x31) becomes
                                // "UjE=", giving receiptUrl + "UjE=".
                                hashReceiptUrl = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.MPDReceiptNumber));
                            }
                            else
                            {
                                hashReceiptUrl = string.Empty;
                            }

                            objPaymentdetail1.IsTipAdjusted = item.MPDIsTipAdjusted;
                            objPaymentdetail1.OrderNumber = item.MPDOrderNumber;
                            objPaymentdetail1.TenderType = item.MPDTenderType;
                            objPaymentdetail1.PaidAmount = item.MPDPaidAmount;
                            // Convert.ToDateTime maps a null MPDCreatedDate to DateTime.MinValue.
                            // ToString() then formats with the server's current culture.
                            objPaymentdetail1.CreatedDate = Convert.ToDateTime(item.MPDCreatedDate).ToString();
                            // Account and routing numbers are decrypted with EncryptManager only
                            // when the column has a value; a null column gives an empty string.
                            // The ACH branches below decrypt and assign them again.
                            objPaymentdetail1.AccNum = item.ACHAccNum == null ? string.Empty : EncryptManager.Decrypt(item.ACHAccNum);
                            objPaymentdetail1.RoutingNumber = item.ACHRoutingNumber == null ? string.Empty : EncryptManager.Decrypt(item.ACHRoutingNumber);
                            objPaymentdetail1.Controlnumber = item.GCControlnumber == null ? string.Empty : item.GCControlnumber;
                            objPaymentdetail1.AmountChanges = Convert.ToDouble(item.IDSAmountChanges);
                            objPaymentdetail1.AmountTender = Convert.ToDouble(item.IDSAmountTender);
                            objPaymentdetail1.AchStatus = item.ATIAchStatus == null ? string.Empty : item.ATIAchStatus;
                            objPaymentdetail1.Reasonmsg = item.ATIReasonMsg == null ? string.Empty : item.ATIReasonMsg;
                            objPaymentdetail1.ACH_Status = item.ACH_STATUS == null ? string.Empty : item.ACH_STATUS;
                            objPaymentdetail1.StatusCode = item.ATIStatusCode == null ? string.Empty : item.ATIStatusCode;
                            objPaymentdetail1.TypeOfRecord = item.RecordType == null ? string.Empty : item.RecordType;
                            objPaymentdetail1.AID = item.TIAID == null ? string.Empty : item.TIAID;
                            objPaymentdetail1.AuthCode = item.TIAuthCode == null ? string.Empty : item.TIAuthCode;
                            // IVULotoID defaults from TIIVULotoID, with null giving 0. Several
                            // branches set it again, and the paysecure branch switches to
                            // PSRIVULotoID.
                            objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                            objPaymentdetail1.ReceiptNumber = item.MPDReceiptNumber;
                            // ReceiptURL is never null because string concatenation always yields
                            // a string, even when both parts are empty. The check below therefore
                            // always passes, and ReceiptShortedUrl is always assigned, with a null
                            // ReceiptShortUrl mapped to empty.
                            objPaymentdetail1.ReceiptURL = receiptUrl + hashReceiptUrl;
                            objPaymentdetail1.Type = item.Type;
                            if (objPaymentdetail1.ReceiptURL != null)
                            {
                                objPaymentdetail1.ReceiptShortedUrl = item.ReceiptShortUrl == null ? string.Empty : item.ReceiptShortUrl;
                            }
                            // The stored dispute date and today are both truncated to whole dates,
                            // so TotalDays is a whole number whose string form parses back as an
                            // int. For example, a stored date on the 10th with today the 7th gives
                            // "3". Today or any earlier date gives "0". When the column is null,
                            // leftDisputedDays is left unassigned.
                            if (item.leftDisputedDays != null)
                            {
                                DateTime? firstDate = item.leftDisputedDays.Value.Date;
                                DateTime? secondDate = DateTime.Now.Date;

                                TimeSpan? diffOfDates = firstDate - secondDate;
                                var differenceInDays = diffOfDates.Value.TotalDays;
                                int leftDays = Convert.ToInt32(differenceInDays.ToString());
                                if (leftDays > 0)
                                {
                                    objPaymentdetail1.leftDisputedDays = leftDays.ToString();
                                }
                                else
                                {
                                    objPaymentdetail1.leftDisputedDays = "0";
                                }
                            }
                            // These values are copied unchanged for every tender. Later branches
                            // overwrite PaymentMode for invoice-tender card, wallet and gift card
                            // payments.
                            objPaymentdetail1.PaymentMode = item.PaymentMode;
                            objPaymentdetail1.PaymentStatus = item.PaymentStatus;
                            objPaymentdetail1.OrderDiscount = item.OrderDiscount;
                            objPaymentdetail1.OrderType = item.OrderType;
                            objPaymentdetail1.TaxAmount = item.TaxAmount;
                            objPaymentdetail1.ItemIds = item.ItemIds;
                            objPaymentdetail1.SplitItemIds = item.SplitItemIds;
                            objPaymentdetail1.IsRefundedByAmount = item.IsRefundedByAmount ?? false;   
                            // EMV sales take card data from the TI columns, including PinFlag and
                            // the pinless and signature debit flags, with nulls turned into 0. The
                            // full card number is decrypted only to build MaskedCardNumber. The
                            // decrypted value itself is not placed in the response.
                            if (item.MPDTenderType.ToLower().Equals("emv"))
                            {
                                objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                objPaymentdetail1.SystemTrace = item.TISystemTrace ?? 0;
                                objPaymentdetail1.ActualCardType = item.TICardType;
                                objPaymentdetail1.CardIssuer = item.TICardIssuer; 
                                objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                objPaymentdetail1.PinFlag = item.TIPinFlag ?? 0;
                                objPaymentdetail1.IsPinlessDebit = item.TI_IsPinlessDebit;
                                objPaymentdetail1.IsSignatureDebit = item.TI_IsSignatureDebit;

                                string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                string mskedFullCardNumber = string.Empty;
                                // Masking keeps the first six and last four characters and fills
                                // the rest with X. A 16-character value 1234567890123456 becomes
                                // 123456XXXXXX3456, and a 10-character value keeps no X at all.
                                // Values shorter than ten characters make Substring or the string
                                // constructor throw, which the outer catch turns into a Failed
                                // response. The other branches use the same six-and-four rule.
                                if (!string.IsNullOrEmpty(strFullCardNumber))
                                {
                                    // Get the first 6 characters and last 4 characters
                                    string first6Char = strFullCardNumber.Substring(0, 6);
                                    string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                    // Get the middle characters and replace them with "X"
                                    string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                    // Combine the starting and ending characters with the middle characters masked
                                    mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                    objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                }
                            }
                            // Card sales copy the same TI fields as emv except the PIN and debit
                            // flags, and mask the decrypted full number in the same way.
                            if (item.MPDTenderType.ToLower().Equals("card"))
                            {
                                objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                objPaymentdetail1.SystemTrace = item.TISystemTrace ?? 0;
                                objPaymentdetail1.ActualCardType = item.TICardType;
                                objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);

                                string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                string mskedFullCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(strFullCardNumber))
                                {
                                    // Get the first 6 characters and last 4 characters
                                    string first6Char = strFullCardNumber.Substring(0, 6);
                                    string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                    // Get the middle characters and replace them with "X"
                                    string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                    // Combine the starting and ending characters with the middle characters masked
                                    mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                    objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                }
                            }
                            // mrdc rows use MrdcId for both SystemTrace and ID, in place of the
                            // trace and transaction columns. No masked number is built for them.
                            if (item.MPDTenderType.ToLower().Equals("mrdc"))
                            {
                                objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                objPaymentdetail1.SystemTrace = Convert.ToInt32(item.MrdcId);
                                objPaymentdetail1.ActualCardType = item.TICardType;
                                objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                objPaymentdetail1.ID = Convert.ToInt32(item.MrdcId);
                            }
                            else if (item.MPDTenderType.ToLower().Equals("ecom"))
                            {
                                objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                objPaymentdetail1.ActualCardType = item.TICardType;
                                objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                // ecom rows replace TenderType with TITransactionType. A value of
                                // creditsale in any case is reported as "Card"; the else branch
                                // assigns the same TITransactionType again, so other values pass
                                // through unchanged.
                                objPaymentdetail1.TenderType = item.TITransactionType;
                                objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                if (objPaymentdetail1.TenderType.ToLower() == "creditsale")
                                {
                                    objPaymentdetail1.TenderType = "Card";
                                }
                                else
                                {
                                    objPaymentdetail1.TenderType = item.TITransactionType;
                                }

                                objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                // card mask details need to form
                                string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                string mskedFullCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(strFullCardNumber))
                                {
                                    // Get the first 6 characters and last 4 characters
                                    string first6Char = strFullCardNumber.Substring(0, 6);
                                    string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                    // Get the middle characters and replace them with "X"
                                    string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                    // Combine the starting and ending characters with the middle characters masked
                                    mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                    objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("redeem"))
                            {
                                // Gift card sales (redeem here, giftcard just below) take the card
                                // number, trace and ID from the GC and GT columns. They mask the
                                // stored GCCardNumber directly, without decrypting it.
                                objPaymentdetail1.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                objPaymentdetail1.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                objPaymentdetail1.ID = Convert.ToInt32(item.GTTransactionId);
                                string str6Char = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                string mskedFullCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(str6Char))
                                {
                                    // Get the first 6 characters and last 4 characters
                                    string first6Char = str6Char.Substring(0, 6);
                                    string last4Chars = str6Char.Substring(str6Char.Length - 4, 4);

                                    // Get the middle characters and replace them with "X"
                                    string middleChars = new string('X', str6Char.Length - first6Char.Length - last4Chars.Length);

                                    // Combine the starting and ending characters with the middle characters masked
                                    mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                    objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("giftcard"))
                            {
                                // The giftcard tender gets exactly the same fields and mask as
                                // redeem.
                                objPaymentdetail1.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                objPaymentdetail1.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                objPaymentdetail1.ID = Convert.ToInt32(item.GTTransactionId);
                                string str6Char = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                string mskedFullCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(str6Char))
                                {
                                    // Get the first 6 characters and last 4 characters
                                    string first6Char = str6Char.Substring(0, 6);
                                    string last4Chars = str6Char.Substring(str6Char.Length - 4, 4);

                                    // Get the middle characters and replace them with "X"
                                    string middleChars = new string('X', str6Char.Length - first6Char.Length - last4Chars.Length);

                                    // Combine the starting and ending characters with the middle characters masked
                                    mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                    objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                }
                            }
                            else
                            {
                                // Refund rows branch on the row's own PaymentMode, lower-cased,
                                // and copy the identifiers of the original tender. Cash keeps only
                                // trace, loto id and transaction id. emv, card, giftcard and
                                // redeem mirror the sale branches above. A PaymentMode matching
                                // none of these leaves only the common fields.
                                if (item.MPDTenderType.ToLower().Equals("refund"))
                                {
                                    if (item.PaymentMode.ToLower().Equals("cash"))
                                    {
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("emv"))
                                    {
                                        objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objPaymentdetail1.ActualCardType = item.TICardType;
                                        objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                        objPaymentdetail1.PinFlag = item.TIPinFlag ?? 0;
                                        objPaymentdetail1.IsPinlessDebit = item.TI_IsPinlessDebit;
                                        objPaymentdetail1.IsSignatureDebit = item.TI_IsSignatureDebit;

                                        string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(strFullCardNumber))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = strFullCardNumber.Substring(0, 6);
                                            string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("card"))
                                    {
                                        objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objPaymentdetail1.ActualCardType = item.TICardType;
                                        objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);

                                        string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(strFullCardNumber))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = strFullCardNumber.Substring(0, 6);
                                            string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("giftcard"))
                                    {
                                        objPaymentdetail1.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.GTTransactionId);
                                        string str6Char = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(str6Char))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = str6Char.Substring(0, 6);
                                            string last4Chars = str6Char.Substring(str6Char.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', str6Char.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("redeem"))
                                    {
                                        objPaymentdetail1.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.GTTransactionId);
                                        string str6Char = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(str6Char))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = str6Char.Substring(0, 6);
                                            string last4Chars = str6Char.Substring(str6Char.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', str6Char.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("ach"))
                                    {
                                        // ACH refunds decrypt account and routing numbers again.
                                        // They fill the reference, account type and transaction
                                        // number, take SystemTrace from ATIRequestId, and use
                                        // AchId (0 when null) for both AchId and ID.
                                        objPaymentdetail1.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objPaymentdetail1.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        objPaymentdetail1.ReferenceNumber = item.ACHReferenceNumber;
                                        objPaymentdetail1.AccountType = item.ACHAccountType;
                                        objPaymentdetail1.TransactionNumber = item.ACHTransactionNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.ATIRequestId);
                                        objPaymentdetail1.AchId = item.AchId ?? 0;
                                        objPaymentdetail1.ID = item.AchId ?? 0;
                                    }
                                }
                                else if (item.MPDTenderType.ToLower().Equals("cash"))
                                {
                                    // Cash sales carry only a trace number and a transaction id;
                                    // Convert.ToInt32 turns null columns into 0.
                                    objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                }
                                else if (item.MPDTenderType.ToLower().Equals("invoice"))
                                {
                                    // Invoice-tender rows branch on the invoice's PaymentMode, not
                                    // the row's, so every invoice-tender row on one invoice is
                                    // filled the same way. A mode matching none of the tests keeps
                                    // only the common fields.
                                    if (invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("check"))
                                    {
                                        objPaymentdetail1.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objPaymentdetail1.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        // Check payments keep the decrypted account and routing
                                        // numbers and the transaction id; no trace number is set.
                                        objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                    }
                                    else if (invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("ach"))
                                    {
                                        objPaymentdetail1.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objPaymentdetail1.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        objPaymentdetail1.ReferenceNumber = item.ACHReferenceNumber;
                                        objPaymentdetail1.AccountType = item.ACHAccountType;
                                        objPaymentdetail1.TransactionNumber = item.ACHTransactionNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.ATIRequestId);
                                        objPaymentdetail1.AchId = item.AchId ?? 0;
                                        objPaymentdetail1.ID = item.AchId ?? 0;
                                    }
                                    else if (invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("debit") || invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("credit") || invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("debitcard") || invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("creditcard") || invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("applepay") || invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("googlepay"))
                                    {
                                        // All six card and wallet modes get the same TI fields and
                                        // mask as an emv sale. Their detail's PaymentMode is
                                        // rewritten to "emv", replacing the row's PaymentMode
                                        // copied earlier.
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objPaymentdetail1.ActualCardType = item.TICardType;
                                        objPaymentdetail1.CardIssuer = item.TICardIssuer;
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objPaymentdetail1.ID = Convert.ToInt32(item.TransactionID);
                                        objPaymentdetail1.PaymentMode = "emv";
                                        objPaymentdetail1.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objPaymentdetail1.PinFlag = item.TIPinFlag ?? 0;
                                        objPaymentdetail1.IsPinlessDebit = item.TI_IsPinlessDebit;
                                        objPaymentdetail1.IsSignatureDebit = item.TI_IsSignatureDebit;
                                        string strFullCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(strFullCardNumber))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = strFullCardNumber.Substring(0, 6);
                                            string last4Chars = strFullCardNumber.Substring(strFullCardNumber.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', strFullCardNumber.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;

                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                    else if (invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("paysecure"))
                                    {
                                        // paysecure uses the card number from the invoice record
                                        // itself and takes trace, card type, issuer and loto id
                                        // from the PSR columns. ID is not assigned on this branch.
                                        objPaymentdetail1.CardNumber = invoiceDetails.ResponseData.CardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.PSRSystemTrace);
                                        objPaymentdetail1.ActualCardType = item.PSRCardType;
                                        objPaymentdetail1.CardIssuer = item.PSRCardIssuer;
                                        objPaymentdetail1.IVULotoID = Convert.ToInt32(item.PSRIVULotoID);

                                    }
                                    else if (invoiceDetails.ResponseData.PaymentMode.ToLower().Equals("giftcard"))
                                    {
                                        // Gift card payments on an invoice are reported with
                                        // PaymentMode "redeem". Controlnumber is assigned from
                                        // GCControlnumber here without the null-to-empty mapping
                                        // used in the common fields.
                                        objPaymentdetail1.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objPaymentdetail1.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                        objPaymentdetail1.Controlnumber = item.GCControlnumber;
                                        objPaymentdetail1.PaymentMode = "redeem";
                                        objPaymentdetail1.ID = Convert.ToInt32(item.GTTransactionId);
                                        string str6Char = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        string mskedFullCardNumber = string.Empty;
                                        if (!string.IsNullOrEmpty(str6Char))
                                        {
                                            // Get the first 6 characters and last 4 characters
                                            string first6Char = str6Char.Substring(0, 6);
                                            string last4Chars = str6Char.Substring(str6Char.Length - 4, 4);

                                            // Get the middle characters and replace them with "X"
                                            string middleChars = new string('X', str6Char.Length - first6Char.Length - last4Chars.Length);

                                            // Combine the starting and ending characters with the middle characters masked
                                            mskedFullCardNumber = first6Char + middleChars + last4Chars;
                                            objPaymentdetail1.MaskedCardNumber = mskedFullCardNumber;
                                        }
                                    }
                                }
                                else if (item.MPDTenderType.ToLower().Equals("ach"))
                                {
                                    // Direct ACH sales fill the same fields as the ACH refund
                                    // branch, including AchId (0 when null) used as ID.
                                    objPaymentdetail1.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                    objPaymentdetail1.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                    objPaymentdetail1.ReferenceNumber = item.ACHReferenceNumber;
                                    objPaymentdetail1.AccountType = item.ACHAccountType;
                                    objPaymentdetail1.TransactionNumber = item.ACHTransactionNumber;
                                    objPaymentdetail1.SystemTrace = Convert.ToInt32(item.ATIRequestId);
                                    objPaymentdetail1.AchId = item.AchId ?? 0;
                                    objPaymentdetail1.ID = item.AchId ?? 0;
                                }
                            }
                            // Every row is added, including rows whose tender type matched no
                            // branch; those keep only the common fields.
                            lslPaymentInfo.Add(objPaymentdetail1);
                        }
                        invoiceDetails.ResponseData.PaymentDetails = lslPaymentInfo;
                        //These details come from app and display

                        if (invoiceDetails.ResponseData.PaymentDetails != null)
                        {
                            foreach (var item in invoiceDetails.ResponseData.PaymentDetails)
                            {
                                // A second pass adjusts the built details. Refund rows move
                                // PaidAmount into RefundAmount, set PaidAmount to 0 and take the
                                // invoice's PaymentMode as RefundPaymentMode. Invoice rows
                                // overwrite the invoice's TotalAmount with their PaidAmount, so
                                // with several invoice rows the last one wins. All other rows get
                                // RefundAmount 0.
                                if (item.TenderType.ToLower().Equals("refund"))
                                {
                                    item.RefundAmount = Convert.ToDecimal(item.PaidAmount);
                                    item.PaidAmount = 0;
                                    item.RefundPaymentMode = invoiceDetails.ResponseData.PaymentMode;
                                }
                                else if (item.TenderType.ToLower().Equals("invoice"))
                                {
                                    invoiceDetails.ResponseData.TotalAmount = Convert.ToDouble(item.PaidAmount);
                                }
                                else
                                {
                                    item.RefundAmount = 0;
                                }
                                // The split totals start at 0 for each payment and accumulate only
                                // over the split ids listed on that payment.
                                double? PaidSubtotalAmount = 0;
                                double? PaidODAmount = 0;
                                double? PaidTaxAmount = 0;
                                if (item.SplitItemIds != null)
                                {
                                    // SplitItemIds is a comma-separated list of split ids such as
                                    // "3,7". Split always yields at least one piece, so the length
                                    // check always passes. Int32.TryParse leaves a non-numeric or
                                    // empty piece as 0, which is then looked up as SplitID 0. A
                                    // split id with no MobileItemSplitDetails row is skipped.
                                    string[] itemSplits = item.SplitItemIds.Split(',');
                                    if (itemSplits.Length > 0)
                                    {
                                        List<SplitItems> text = new List<SplitItems>();
                                        for (int i = 0; i < itemSplits.Length; i++)
                                        {
                                            int splID = 0;
                                            Int32.TryParse(itemSplits[i], out splID);
                                            var objSplitPayment = objMobileApp_Entities.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                            if (objSplitPayment != null)
                                            {
                                                // The item row found by the split's ItemID supplies
                                                // food amount, refund state, category and
                                                // quantities. LeftQuantityAfterSplit is the item's
                                                // Quantity minus the split's PaidQuantity, for
                                                // example 5 - 2 = 3, and 0 when Quantity is null or
                                                // the difference is null. Modifiers, discounts and
                                                // tax come from helpers given the split id, the
                                                // invoice id and this same context.
                                                var itemData = objMobileApp_Entities.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                var objSplitItems = new SplitItems()
                                                {
                                                    ItemID = objSplitPayment.ItemID,
                                                    ItemName = objSplitPayment.ItemName,
                                                    Amount = objSplitPayment.PaidAmount == null ? 0 : objSplitPayment.PaidAmount,
                                                    FoodAmount = itemData.FoodAmount == null ? 0 : itemData.FoodAmount,
                                                    Quantity = objSplitPayment.PaidQuantity,
                                                    ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                    ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                    IsRefunded = itemData.IsRefunded,
                                                    IsInventoryItem = itemData.IsInventoryItem,
                                                    Category = itemData.Category == null ? string.Empty : itemData.Category,
                                                    LeftQuantityAfterRefund = itemData.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(itemData.LeftQuantityAfterRefund),
                                                    Discount = objSplitPayment.PaidDiscount,
                                                    Modifiers = GetSplitItemModifiersByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileApp_Entities),
                                                    ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileApp_Entities),
                                                    ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileApp_Entities),
                                                    LeftQuantityAfterSplit = itemData.Quantity == null ? 0 : (itemData.Quantity - objSplitPayment.PaidQuantity) ?? 0,
                                                    SplitID = splID,
                                                    PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                    PaidODAmount = objSplitPayment.PaidODAmount
                                                };

                                                text.Add(objSplitItems);
                                                // The running totals add each split's paid tax, paid
                                                // order discount and paid amount. For splits "3,7"
                                                // paying 10 and 5, PaidSubtotalAmount ends at 15.
                                                PaidTaxAmount = PaidTaxAmount + objSplitPayment.PaidTaxAmount;
                                                PaidODAmount = PaidODAmount + objSplitPayment.PaidODAmount;
                                                PaidSubtotalAmount = PaidSubtotalAmount + objSplitItems.Amount;

                                                var spltOrderDiscount = objMobileApp_Entities.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();
                                                if (spltOrderDiscount != null && spltOrderDiscount.Count > 0)
                                                {
                                                    // SplitOrderDiscounts is replaced, not appended, for
                                                    // each split that has order discount rows. The
                                                    // payment therefore ends with the list from the last
                                                    // such split in SplitItemIds order.
                                                    item.SplitOrderDiscounts = spltOrderDiscount.Select(x => new SplitOrderDiscount()
                                                    {
                                                        Discount = x.Discount,
                                                        Price = x.Price ?? decimal.Zero,
                                                        InvoiceId = x.InvoiceId,
                                                        Amount = x.amount,
                                                        DollarOrPercent = x.dollarOrPercent,
                                                        ItemId = x.ItemID??0,
                                                        SplitId = x.SplitID ?? 0
                                                    }).ToList();
                                                }
                                            }
                                        }
                                        // Totals and the SplitItems list are written even when no
                                        // listed split was found, which leaves zeros and an empty
                                        // list. A payment with a null SplitItemIds gets none of
                                        // these fields.
                                        item.PaidODAmount = PaidODAmount;
                                        item.PaidTaxAmount = PaidTaxAmount;
                                        item.PaidSubtotalAmount = PaidSubtotalAmount;
                                        item.SplitItems = text;
                                    }
                                }
                            }
                        }
                        // RemainingAmount is 0 when the stored tender type equals "refund"
                        // exactly; this test is case-sensitive, unlike the other refund checks.
                        // Otherwise it is TotalAmount minus PaidAmount, using TotalAmount as it
                        // may have been replaced by an invoice payment row above. For example, 100
                        // and 40 give 60.
                        double mRecallPaymentDiue = 0;
                        if (invoiceDetails.ResponseData.TenderType.Equals("refund"))
                        {
                            invoiceDetails.ResponseData.RemainingAmount = mRecallPaymentDiue;
                            invoiceDetails.ResponseData.PaidAmount = invoiceDetails.ResponseData.PaidAmount;
                        }
                        else
                        {
                            mRecallPaymentDiue = Convert.ToDouble(invoiceDetails.ResponseData.TotalAmount) - Convert.ToDouble(invoiceDetails.ResponseData.PaidAmount);
                            invoiceDetails.ResponseData.RemainingAmount = mRecallPaymentDiue;
                        }

                        // The parent user's receipt configuration supplies the review short URL.
                        // The same table is read again below for the logo and review flags, which
                        // default to false when no row exists.
                        var objReceiptConfiguration = objMobileApp_Entities.ReceiptConfiguration.Where(x => x.UserID == invoiceDetails.ResponseData.Parent_UserId).FirstOrDefault();
                        if (objReceiptConfiguration != null)
                        {
                            invoiceDetails.ResponseData.ReviewShortedUrl = objReceiptConfiguration.ReveiwShortURL;
                        }
                    }
                    if (!object.Equals(invoiceDetails.ResponseData, null))
                    {
                        // This block fills customer data, line items, merchant data, discount
                        // totals and auto-payment. It decides the final status, which depends on
                        // merchant data being found.
                        ErrorLogging.LogInfo("Response Data available :");

                        //bind the customer details
                        if (invoiceDetails.ResponseData != null)
                        {
                            // A positive CustomerId joins the invoice with
                            // tbl_CustomerInformation, restricted to this invoice's Id. Name,
                            // company, email and messaging fields come from the invoice, while
                            // mobile number, address, opt-in and reward fields come from the
                            // customer record. If the join finds no row, CustomerInfo is null.
                            if (invoiceDetails.ResponseData.CustomerId > 0)
                            {
                                // With Email Id and first, last name
                                invoiceDetails.ResponseData.CustomerInfo = objMobileApp_Entities.InvoiceDetails.Join(objMobileApp_Entities.tbl_CustomerInformation, IDS => IDS.CustomerId, TCI => TCI.customerid, (IDS, TCI) => new { IDS, TCI }).
                                       Where(x => x.IDS.CustomerId == invoiceDetails.ResponseData.CustomerId && x.IDS.Id == invoiceDetails.ResponseData.Id).Select(x => new CustomerInformation { CustomerId=x.IDS.CustomerId.Value>0?x.IDS.CustomerId.Value:0, CompanyName=x.IDS.CompanyName==null ? string.Empty:x.IDS.CompanyName, FirstName=x.IDS.CustomerFirstName==null ? string.Empty:x.IDS.CustomerFirstName,
                                       LastName=x.IDS.CustomerLastName==null ? string.Empty : x.IDS.CustomerLastName, EmailId=x.IDS.CustomerEmailId==null ? string.Empty : x.IDS.CustomerEmailId,
                                       MobileNumber= x.TCI.MobileNumber==null ? string.Empty : x.TCI.MobileNumber,
                                       WhatsappCountryCode=x.IDS.CountryCodeKeyValue==null ? string.Empty : x.IDS.CountryCodeKeyValue, WhatsappNumber=x.IDS.WhatsappNumber==null ? string.Empty:x.IDS.WhatsappNumber,
                                       Address=x.TCI.Address==null ? string.Empty:x.TCI.Address, City=x.TCI.City==null ? string.Empty:x.TCI.City, State=x.TCI.State==null ? string.Empty: x.TCI.State, Country=x.TCI.Country==null ? string.Empty:x.TCI.Country, ZipCode=x.TCI.ZipCode==null ? string.Empty : x.TCI.ZipCode, OptesStatus=x.TCI.OptedStatus==null ? string.Empty : x.TCI.OptedStatus,
                                       TapMerchantId=x.TCI.TapMerchantID==null ? string.Empty:x.TCI.TapMerchantID,
                                       TapCustomerId=x.TCI.TapCustomerID ?? 0,
                                       IsOptinRewardProgram = x.TCI.IsRewardProgram, IsSignupDiscountRedeem = x.TCI.IsSignupDiscountReedem, OptinRewardInvoiceId = x.TCI.OptinRewardInvoiceId,
                                       CustomerCreatedType=x.TCI.CustomerCreatedType==null ? string.Empty : x.TCI.CustomerCreatedType
                                }).FirstOrDefault();
                            }
                            else
                            {
                                // Without a positive CustomerId, contact fields come from the
                                // first loaded invoice row only. Address, reward and opt-in fields
                                // stay unassigned.
                                invoiceDetails.ResponseData.CustomerInfo = objData.Select(objInvoice => new CustomerInformation
                                {
                                    CustomerId =Convert.ToInt32(objInvoice.CustomerId==null ? 0 : objInvoice.CustomerId), CompanyName=objInvoice.CompanyName==null ? string.Empty: objInvoice.CompanyName,
                                    FirstName= objInvoice.CustomerFirstName==null ? string.Empty : objInvoice.CustomerFirstName, LastName=objInvoice.CustomerLastName==null ? string.Empty : objInvoice.CustomerLastName,
                                    EmailId= objInvoice.CustomerEmailId==null ? string.Empty : objInvoice.CustomerEmailId, MobileNumber= objInvoice.CustomerMobileNumber==null ? string.Empty : objInvoice.CustomerMobileNumber,
                                    WhatsappCountryCode= objInvoice.CountryCodeKeyValue==null ? string.Empty : objInvoice.CountryCodeKeyValue, WhatsappNumber = objInvoice.WhatsappNumber == null ? string.Empty : objInvoice.WhatsappNumber
                                }).FirstOrDefault();
                            }
                        }

                        // Refunded invoices are recognised by comparing the stored TenderType,
                        // lower-cased, with MessageLog.Refund's lower-cased name. Their items come
                        // from the refunded item ids instead of the invoice's own item list.
                        if (invoiceDetails.ResponseData.TenderType.ToLower().Equals(MessageLog.Refund.ToString().ToLower()))
                        {
                            int invoiceId = 0;
                            // usp_GetMobileSalesDetailByInvoice is called with invoice number,
                            // tender type, user id and receipt number. Its first row supplies
                            // invoiceId, used for modifier, discount and tax lookups, and the
                            // RefundedItemId string passed to usp_GetMobileItemList.
                            var refundData = objMobileApp_Entities.usp_GetMobileSalesDetailByInvoice(invoiceDetails.ResponseData.InvoiceNumber, invoiceDetails.ResponseData.TenderType,invoiceDetails.ResponseData.UserId, invoiceDetails.ResponseData.ReceiptNumber).ToList();
                            if (!object.Equals(refundData, null))
                            {
                                invoiceId = refundData.FirstOrDefault().Id;
                            }
                            string refundedItemId = refundData.FirstOrDefault().RefundedItemId;
                            // Refund items round Amount, FoodAmount and ItemTaxAmount to two
                            // decimals through the "0.00" format, turn a null
                            // LeftQuantityAfterRefund or Discount into 0, and a null Category into
                            // an empty string.
                            invoiceDetails.ResponseData.Items = objMobileApp_Entities.usp_GetMobileItemList(refundedItemId).Select(x => new Items
                            {
                                ItemId = x.ItemId,
                                ItemName = x.ItemName,
                                Amount = Convert.ToDouble(string.Format("{0:0.00}", x.Amount)),
                                FoodAmount = Convert.ToDouble(string.Format("{0:0.00}", x.FoodAmount)),
                                Quantity = Convert.ToInt32(x.Quantity),
                                ItemTaxAmount = Convert.ToDouble(string.Format("{0:0.00}", x.ItemTaxAmount)),
                                IsRefunded= x.IsRefunded,
                                IsInventoryItem =x.IsInventoryItem,
                                IsDefaultTax =x.IsDefaultTax,
                                IsTaxable =x.IsTaxable,
                                Category =x.Category==null ? string.Empty: x.Category,
                                LeftQuantityAfterRefund =x.LeftQuantityAfterRefund==null?0 :Convert.ToInt32(x.LeftQuantityAfterRefund ),
                                Discount =x.Discount==null?0: x.Discount,
                                Modifiers = GetItemModifiers(x.ItemId, invoiceId),
                                ItemDiscounts = GetItemDiscount(x.ItemId, invoiceId),
                                ItemTax = GetItemTaxInvoiceDetails(x.ItemId, invoiceId)
                            }).ToList();
                        }
                        else {
                            // Other invoices list items by InvoiceId. For non-inventory items,
                            // ItemId carries InventoryID instead of ItemId, while the modifier,
                            // discount and tax helpers still receive the raw ItemId. ImagePath is
                            // prefixed with iosImageURL only when a file name is present.
                            invoiceDetails.ResponseData.Items = objMobileApp_Entities.usp_GetMobileItemDetailsOnInvoiceId(InvoiceId).ToList().Select(x =>
                        new Items
                        {
                            Amount = x.Amount == null ? 0 : x.Amount,
                            Quantity = x.Quantity == null ? 0 : x.Quantity,
                            ItemName = x.ItemName == null ? string.Empty : x.ItemName,
                            InventoryID =Convert.ToInt32(x.InventoryID),
                            IsInventoryItem =Convert.ToBoolean(x.IsInventoryItem),
                            ItemId = Convert.ToInt32(x.IsInventoryItem == false ? x.InventoryID : x.ItemId),
                            ItemTaxAmount = x.ItemTaxAmount == 0 ? 0 : x.ItemTaxAmount,
                            ImagePath = string.IsNullOrEmpty(x.ImagePath) ? string.Empty : iosImageURL + x.ImagePath,
                            IsDefaultTax=Convert.ToBoolean(x.IsDefaultTax),
                            IsTaxable=Convert.ToBoolean(x.IsTaxable),
                            Modifiers = GetItemModifiers(Convert.ToInt32(x.ItemId), Convert.ToInt32(InvoiceId)),
                             ItemDiscounts = GetItemDiscount(Convert.ToInt32(x.ItemId), Convert.ToInt32(InvoiceId)),
                            ItemTax = GetItemTaxInvoiceDetails(Convert.ToInt32(x.ItemId), Convert.ToInt32(InvoiceId))
                        }).ToList();
                        }
                        // Merchant details come from GetMerchantDetails for UserId (0 when null)
                        // and the sub-user flag. The merchant's MerchantTimeZone is then used for
                        // the two time conversions that follow.
                        invoiceDetails.ResponseData.MerchantInfo = GetMerchantDetails(invoiceDetails.ResponseData.UserId == null ? 0 : invoiceDetails.ResponseData.UserId.Value, invoiceDetails.ResponseData.IsSubUser);
                        // MerchantCurrentDateTime is the current UTC time converted to the
                        // merchant's zone, so clients compare due dates against merchant-local
                        // time.
                        invoiceDetails.ResponseData.MerchantCurrentDateTime = Convert.ToString(GenericHandler.ConvertTimeZone(DateTime.UtcNow, invoiceDetails.ResponseData.MerchantInfo.MerchantTimeZone));                        
                        // IssueDate was stored as a string by the projection. It is parsed back
                        // with Convert.ToDateTime, converted to the merchant's zone and formatted
                        // again.
                        invoiceDetails.ResponseData.IssueDate = Convert.ToString(GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetails.ResponseData.IssueDate), invoiceDetails.ResponseData.MerchantInfo.MerchantTimeZone));                       
                        // These are the sums of item-level and order-level discount prices for
                        // this invoice. Summing nullable prices over no rows yields null, which ??
                        // turns into 0.
                        var sumOfDiscounts = objMobileApp_Entities.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).Sum(x => x.Price) ?? (decimal)0.0;
                        var sumOfOrderDiscounts = objMobileApp_Entities.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).Sum(x => x.Price) ?? (decimal)0.0;

                        if (sumOfDiscounts > (decimal)0.0)
                        {
                            // TotalItemDiscount holds only the item-level sum, while TotalDiscount
                            // below adds the order-level sum. For example, item discounts of 3.00
                            // and order discounts of 2.00 give TotalItemDiscount 3 and
                            // TotalDiscount 5.
                            invoiceDetails.ResponseData.TotalItemDiscount =Convert.ToDouble(sumOfDiscounts);
                        }
                        else
                        {
                            invoiceDetails.ResponseData.TotalItemDiscount = 0;                            
                        }
                        var objReceiptConfiguration = objMobileApp_Entities.ReceiptConfiguration.Where(x => x.UserID == invoiceDetails.ResponseData.Parent_UserId).FirstOrDefault();
                        if (objReceiptConfiguration != null)
                        {
                            // The logo and review-generation flags follow the parent user's
                            // receipt configuration, and both are false when no configuration row
                            // exists.
                            invoiceDetails.ResponseData.IsReceiptLogoFlagEnable = objReceiptConfiguration.IsReceiptLogoFlagEnable;
                            invoiceDetails.ResponseData.IsReviewGenerationEnable = objReceiptConfiguration.IsReveiwGenerationEnable;
                        }
                        else
                        {
                            invoiceDetails.ResponseData.IsReceiptLogoFlagEnable = false;
                            invoiceDetails.ResponseData.IsReviewGenerationEnable = false;
                        }
                        invoiceDetails.ResponseData.TotalDiscount = Convert.ToDouble(sumOfDiscounts + sumOfOrderDiscounts);
                        int objParentInvoiceId = 0;
                        // IsAutoPayment is read from the parent's RecurringSchedule when this
                        // invoice has a parent number and IsInvoiceParentRecurring is set; the
                        // flag is always true when a parent number exists. If the parent number
                        // matches no invoice, objParentInvoiceId stays 0 and the invoice's own
                        // schedule is used.
                        if (invoiceDetails.ResponseData.IsInvoiceParentRecurring && !string.IsNullOrWhiteSpace(invoiceDetails.ResponseData.Parent_InvoiceNumber))
                        {
                            objParentInvoiceId = objMobileApp_Entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetails.ResponseData.Parent_InvoiceNumber).Select(x => x.Id).FirstOrDefault();
                        }
                        if (objParentInvoiceId > 0)
                        {
                            var recurringScheduleInfoForAutoPayment = objMobileApp_Entities.RecurringSchedule.Where(x => x.InvoiceID == objParentInvoiceId).FirstOrDefault();
                            if (recurringScheduleInfoForAutoPayment != null)
                            {
                                // A schedule row found for the parent decides auto-payment for
                                // every child invoice of that series.
                                invoiceDetails.ResponseData.IsAutoPayment = recurringScheduleInfoForAutoPayment.IsAutoPayment;
                            }
                            else
                            {
                                invoiceDetails.ResponseData.IsAutoPayment = false;
                            }
                        }
                        else
                        {
                            // Root and stand-alone invoices use their own schedule row, and an
                            // invoice without one reports IsAutoPayment false.
                            var recurringScheduleInfoForAutoPayment = objMobileApp_Entities.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetails.ResponseData.Id).FirstOrDefault();
                            if (recurringScheduleInfoForAutoPayment != null)
                            {
                                invoiceDetails.ResponseData.IsAutoPayment = recurringScheduleInfoForAutoPayment.IsAutoPayment;
                            }
                            else
                            {
                                invoiceDetails.ResponseData.IsAutoPayment = false;
                            }
                        }

                        ErrorLogging.LogInfo("GetInvoiceDetails Method Merchant Id:" + invoiceDetails.ResponseData.MerchantId);

                        // The merchant info is serialised to JSON with JavaScriptSerializer so the
                        // log shows exactly what GetMerchantDetails returned.
                        ErrorLogging.LogInfo("GetInvoiceDetails Method Merchant Info Response usp_GetMerchantInfo procedure called : " + new JavaScriptSerializer().Serialize(invoiceDetails.ResponseData.MerchantInfo));

                        // Success depends only on MerchantInfo being present. Without it, the
                        // response is marked Failed with InvoiceNotFound and returned at once,
                        // skipping the closing response log.
                        if (!object.Equals(invoiceDetails.ResponseData.MerchantInfo, null))
                        {
                            invoiceDetails.Status = GenericHandler.GetResourceValue("Success",lang);
                            invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            invoiceDetails.Status = GenericHandler.GetResourceValue("Failed",lang);
                            invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            invoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotFound", lang);
                            return invoiceDetails;
                        }
                    }
                    else
                    {
                        // A null ResponseData gets the same Failed status and InvoiceNotFound
                        // message as the exception path, and execution continues to the closing
                        // log.
                        invoiceDetails.Status = GenericHandler.GetResourceValue("Failed", lang);
                        invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        invoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotFound", lang);
                    }

                }
                // The closing log records the final status and status code for every path that
                // leaves the using block normally.
                ErrorLogging.LogInfo("Get Invoice Detail Response : Invoice Number = " + invoiceNumber + ", Status = " + invoiceDetails.Status + ", StatusCode = " + invoiceDetails.StatusCode);
            }
            catch (Exception ex)
            {
                // Any exception from the queries, decryption, masking or conversions ends here.
                // Fields assigned before the failure stay on the response, the status becomes
                // Failed with InvoiceNotFound, and only the exception is logged.
                invoiceDetails.Status = GenericHandler.GetResourceValue("Failed", lang);
                invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                invoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotFound", lang);
                ErrorLogging.LogError(ex);
            }
            // The same InvoiceResponse instance is returned on every path, so callers always
            // receive an object and check StatusCode to tell success from failure.
            return invoiceDetails;
        }
    }
}
