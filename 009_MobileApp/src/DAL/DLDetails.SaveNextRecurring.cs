/*
 * Creates the next invoice in a recurring series from a parent invoice, all inside one database
 * transaction. SaveNextRecurring maps the request onto a new invoice row and derives its issue and
 * due dates from the recurring schedule. It saves that row first to get its Id, then writes child
 * rows against that Id: copied attachments, allowed payment methods, a recurring-history entry,
 * reminders, order discounts, and items with their modifiers, discounts and taxes. Stock for
 * inventory items and modifiers is reduced as they are saved. It returns a response built from the
 * request and the saved invoice, and commits only a transaction it started itself.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using System.Data.Entity.Validation;
using System.Configuration;
using MobileApp.Business;
using System.Text;
using System.Xml.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region NextRecurringPayment
        /// <summary>
        /// nextInvoiceNumberStr becomes the new invoice's number. ParentInvoiceDetails supplies the
        /// owning user, the sub-user flag and the parent Id, which is used to find attachments and
        /// the recurring schedule. objMerchantInfo supplies merchant, country and the user id
        /// recorded on reminders and stock checks. The caller's context is passed on to the stock
        /// helpers, so their writes join the same transaction. ResponseData is set only on success;
        /// on any exception the error is logged, the transaction is rolled back if this method owns
        /// it, and the exception is rethrown.
        /// </summary>
        public CreateInvoiceResponse SaveNextRecurring(string nextInvoiceNumberStr, CreateInvoiceRequest invoiceDetailRequest, InvoiceDetails ParentInvoiceDetails, MerchantInfo objMerchantInfo, int Parent_UserId, MobileApp_Entities databaseEntities)
        {
            CreateInvoiceResponse response = new CreateInvoiceResponse();
            CreateInvoiceResponseData responseData = new CreateInvoiceResponseData();
            MobileItemsDetails tblMobileitem = new MobileItemsDetails();
            InvoiceDetails invoiceDetail = new InvoiceDetails();
            InvoiceReminders tblRiminders = new InvoiceReminders();
            AllowedPaymentMethod allowPaymentMethod = new AllowedPaymentMethod();
            // Collects the saved items' ItemId values as a comma-separated list. Ids that are zero
            // or less are left out.
            string productIDs = string.Empty;
            // The merchant's user id, used below as creator of reminder rows and passed to the
            // reorder-level checks. It is separate from the invoice's CreatedBy, which comes from
            // the parent invoice.
            int Createdby = 0;
            int RecurringScheduleID = 0;
            // Base URL for the receipt link. ReceiptURL is formed by appending the Base64 form of
            // the invoice number, and only for invoices sent manually.
            string receiptURL = ConfigurationManager.AppSettings["MobileInvoiceURL"];
            // Stays null when the caller already has a transaction open on this context. Commit,
            // Rollback and Dispose below are then skipped and left to the caller.
            System.Data.Entity.DbContextTransaction transaction = null;
            try
            {
                // Joining an existing transaction lets this method run as one step of a larger
                // unit of work. Beginning a second transaction on the same connection is not
                // possible here.
                if (databaseEntities.Database.CurrentTransaction == null)
                    transaction = databaseEntities.Database.BeginTransaction();
                Createdby = objMerchantInfo.UserId;
                GetUserLanguage(Convert.ToInt32(ParentInvoiceDetails.UserId), Convert.ToBoolean(ParentInvoiceDetails.IsSubUser));
                //Insert invoice detail                    
                invoiceDetail = GenericHandler.SetInvoiceData(invoiceDetailRequest);
                invoiceDetail.InvoiceNumber = nextInvoiceNumberStr;
                invoiceDetail.CountryCode = objMerchantInfo.CountryCode;
                invoiceDetail.MerchantId = objMerchantInfo.MerchantId;
                // CreatedBy, UserId and IsSubUser are copied from the parent invoice, so the new
                // invoice belongs to the same owner as the one it follows.
                invoiceDetail.CreatedBy = Convert.ToString(ParentInvoiceDetails.UserId);
                invoiceDetail.CreatedDate = DateTime.UtcNow;
                invoiceDetail.ModifiedDate = DateTime.UtcNow;
                invoiceDetail.UserId = ParentInvoiceDetails.UserId;
                invoiceDetail.IsSubUser = ParentInvoiceDetails.IsSubUser;
                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                // The child starts as Recurring but is not itself marked as a recurring invoice.
                // Its link to the series is held by Parent_UserID and Parent_InvoiceNumber
                // instead.
                invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                invoiceDetail.TotalAmountPaid = false;
                invoiceDetail.IsSplitPayment = false;
                invoiceDetail.IsRetail = true;
                invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                invoiceDetail.IsRecurringPayment = false;
                invoiceDetail.Parent_UserID = Parent_UserId;
                invoiceDetail.Parent_InvoiceNumber = ParentInvoiceDetails.InvoiceNumber;
                invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                invoiceDetail.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                // Runs after the request has been mapped, so it sees the request's
                // Spanish-language flag.
                SetInvoiceLanguage(invoiceDetailRequest.IsSpanishLanguage);
                //For recurring type
                if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null)
                {
                    // Start holds either the word "Immediately" or a date in MM/dd/yyyy text. It
                    // must not be null, because Equals is called on it directly. When the request
                    // is not recurring or has no schedule, the dates and SendInvoice keep the
                    // values the request mapping gave them.
                    if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();

                        int IntervalCount = 0;
                        // A null RepeatCount counts as 0, which puts the issue date at the current
                        // moment for day, week, month and year alike.
                        int repeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount != null ? invoiceDetailRequest.RecurringSchedule.RepeatCount ?? 0 : 0;
                        int eachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                        DateTime IssueDate = new DateTime();
                        IssueDate = DateTime.UtcNow;
                        int diffrecessionindays = 0;

                        // Matching is case-insensitive because RepeatType is lowercased first;
                        // RepeatType must not be null. Each case sets the issue date, stores the
                        // gap in days as text in SendInvoice, and sets the due date EachInvoiceDue
                        // days after issue. SendInvoice later decides the AfterIssueDate reminder.
                        switch (invoiceDetailRequest.RecurringSchedule.RepeatType.ToLower())
                        {
                            case "day":
                                // Day interval: with RepeatCount 5 the issue date is five days
                                // from now and SendInvoice becomes "5". An EachInvoiceDue of 10
                                // then puts the due date 15 days from now.
                                invoiceDetail.IssueDate = IssueDate.AddDays(repeatCount);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(repeatCount);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "week":
                                // Week interval in days: RepeatCount 3 gives 3 * 7 = 21 days, and
                                // SendInvoice becomes "21".
                                IntervalCount = repeatCount * 7;
                                invoiceDetail.IssueDate = IssueDate.AddDays(IntervalCount);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(IntervalCount);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "month":
                                // AddMonths keeps the day of the month but clamps it to the target
                                // month's length. One month on from the 31st, into a 30-day month,
                                // lands on the 30th. The day count is therefore measured rather
                                // than assumed.
                                invoiceDetail.IssueDate = IssueDate.AddMonths(repeatCount);
                                TimeSpan diffdays = Convert.ToDateTime(invoiceDetail.IssueDate) - IssueDate;
                                // Both dates share the same time of day, so TotalDays is a whole
                                // number. In the clamped example above the gap is 30, and
                                // SendInvoice becomes "30".
                                diffrecessionindays = Convert.ToInt32(diffdays.TotalDays); ;
                                invoiceDetailRequest.SendInvoice = Convert.ToString(diffrecessionindays);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "year":
                                // AddYears also clamps a 29 February start to 28 February. The
                                // measured gap is 365 or 366 days, depending on whether a leap day
                                // falls inside it.
                                invoiceDetail.IssueDate = IssueDate.AddYears(repeatCount);
                                diffdays = Convert.ToDateTime(invoiceDetail.IssueDate) - IssueDate;
                                diffrecessionindays = Convert.ToInt32(diffdays.TotalDays); ;
                                invoiceDetailRequest.SendInvoice = Convert.ToString(diffrecessionindays);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            // An unknown repeat type issues now with SendInvoice "0". That "0"
                            // still produces an AfterIssueDate reminder with Days 0 further down.
                            default:
                                invoiceDetail.IssueDate = DateTime.UtcNow;
                                invoiceDetailRequest.SendInvoice = "0";
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                        }
                    }

                    else if (!invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();

                        int Intervalcountday = 0;
                        int eachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                        int repeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount != null ? invoiceDetailRequest.RecurringSchedule.RepeatCount ?? 0 : 0;
                        DateTime start = new DateTime();

                        // An empty Start skips parsing and leaves start at DateTime's default (its
                        // minimum value). The intervals below are then added to that value.
                        if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.Start))
                        {

                            // The exact MM/dd/yyyy format is required. Any other text throws a
                            // FormatException, which lands in the catch block and rolls the whole
                            // save back.
                            DateTime dt = (DateTime.ParseExact(invoiceDetailRequest.RecurringSchedule.Start, "MM/dd/yyyy", null));
                            TimeSpan ts = DateTime.UtcNow.TimeOfDay;
                            // The parsed date is at midnight, so adding the current UTC time of
                            // day gives the issue date a real time. Later differences between
                            // dates therefore stay whole days.
                            start = dt + ts;

                        }
                        int diffinday = 0;

                        switch (invoiceDetailRequest.RecurringSchedule.RepeatType.ToLower())
                        {
                            case "day":
                                // Same day rule as in the immediate branch, counted from start:
                                // RepeatCount 2 puts the issue date two days after the start date,
                                // and SendInvoice becomes "2".
                                invoiceDetail.IssueDate = start.AddDays(repeatCount);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(repeatCount);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "week":
                                // RepeatCount 2 gives 14 days after start, and SendInvoice becomes
                                // "14".
                                Intervalcountday = repeatCount * 7;
                                invoiceDetail.IssueDate = start.AddDays(Intervalcountday);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(Intervalcountday);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "month":
                                // AddMonths from start clamps to shorter months just as above.
                                // SendInvoice carries the measured number of days, not the month
                                // count.
                                invoiceDetail.IssueDate = start.AddMonths(repeatCount);
                                TimeSpan diffdays = Convert.ToDateTime(invoiceDetail.IssueDate) - start;
                                diffinday = Convert.ToInt32(diffdays.TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(diffinday);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            case "year":
                                // Year interval from start; SendInvoice carries the real gap, 365
                                // or 366 days.
                                invoiceDetail.IssueDate = start.AddYears(repeatCount);
                                diffdays = Convert.ToDateTime(invoiceDetail.IssueDate) - start; ;
                                diffinday = Convert.ToInt32(diffdays.TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(diffinday);
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                            default:
                                // Unknown repeat types fall back to issuing now, the same as the
                                // immediate branch.
                                invoiceDetail.IssueDate = DateTime.UtcNow;
                                invoiceDetailRequest.SendInvoice = "0";
                                invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(eachInvoiceDue);
                                break;
                        }
                    }
                }

                // Builds one comma-separated string from Email and Phone recipients alike. Empty
                // values and other types are skipped. For an email x then a phone y the result is
                // "x,y". The null check stops a leading comma on the first value, since appending
                // to null gives just the value.
                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                {
                    foreach (AdditionalRecipient item in invoiceDetailRequest.AdditionalRecipients)
                    {
                        if (item.Type == "Email")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + item.Value;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + item.Value;
                            }
                        }
                        else if (item.Type == "Phone")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + item.Value;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + item.Value;
                            }
                        }
                    }
                }

                // This must be saved before any child row, because the generated invoiceDetail.Id
                // is the foreign key each child row below is written with.
                databaseEntities.InvoiceDetails.Add(invoiceDetail);
                databaseEntities.SaveChanges();

                // When an existing customer is referenced, that customer's stored email and mobile
                // number are overwritten with the request values, even empty ones. If no row
                // matches, the update is skipped.
                if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                {
                    var customerData = databaseEntities.tbl_CustomerInformation.Where(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId).FirstOrDefault();
                    if (customerData != null)
                    {
                        customerData.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                        customerData.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                        databaseEntities.SaveChanges();
                    }

                }


                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                {
                    // Attachments are matched to the parent invoice by the request's ReferenceID,
                    // and deleted ones are left out. Only the rows are copied: the new entries
                    // reuse the same file names and reference id, so they point at the same stored
                    // files.
                    List<InvoiceAttachments> attachemntList = databaseEntities.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == ParentInvoiceDetails.Id && x.IsDelete == false).ToList();
                    InvoiceAttachments tblInvoiceAttachments = new InvoiceAttachments();
                    if (attachemntList != null && attachemntList.Count > 0)
                    {
                        foreach (var item in attachemntList)
                        {
                            tblInvoiceAttachments.InvoiceId = invoiceDetail.Id;
                            tblInvoiceAttachments.CreatedBy = invoiceDetail.CreatedBy;
                            tblInvoiceAttachments.FileName = item.FileName;
                            tblInvoiceAttachments.FileSize = item.FileSize;
                            tblInvoiceAttachments.CreatedDate = invoiceDetail.CreatedDate;
                            tblInvoiceAttachments.IsDelete = false;
                            tblInvoiceAttachments.ReferenceId = invoiceDetailRequest.ReferenceID;
                            databaseEntities.InvoiceAttachments.Add(tblInvoiceAttachments);
                            databaseEntities.SaveChanges();
                        }
                    }

                }
                // A payment-method row is always created for the invoice, even with no methods
                // requested. It is saved first so that its Id exists for the Find below.
                allowPaymentMethod.InvoiceId = invoiceDetail.Id;
                databaseEntities.AllowedPaymentMethod.Add(allowPaymentMethod);
                databaseEntities.SaveChanges();
                if (invoiceDetailRequest.AllowedPaymentMethod != null)
                {
                    // Find returns the instance already tracked by the context, so setting flags
                    // on it and calling SaveChanges updates that row.
                    var trans = databaseEntities.AllowedPaymentMethod.Find(allowPaymentMethod.Id);
                    for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                    {
                        // Each requested code is converted to an int and mapped to one flag. Codes
                        // with no matching TransType case are ignored, and repeated codes just set
                        // the same flag again.
                        switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                        {
                            case (int)TransType.ACH:
                                trans.IsACH = true;
                                break;
                            case (int)TransType.CreditCard:
                                trans.IsCardTransaction = true;
                                break;
                            case (int)TransType.ApplePay:
                                trans.IsApplePay = true;
                                break;
                            case (int)TransType.AndroidPay:
                                trans.IsGooglePay = true;
                                break;
                            case (int)TransType.SamsungPay:
                                trans.IsSamsungPay = true;
                                break;
                            case (int)TransType.MasterCardPay:
                                trans.IsWalletPay = true;
                                break;
                            case (int)TransType.GiftCard:
                                trans.IsGiftCardPay = true;
                                break;

                        }

                    }
                    databaseEntities.SaveChanges();
                }
                // The recurring schedule is looked up by the parent invoice's Id. If there is
                // none, FirstOrDefault yields 0 and no history entry is written.
                RecurringScheduleID = databaseEntities.RecurringSchedule.Where(x => x.InvoiceID == ParentInvoiceDetails.Id).Select(x => x.RecurringID).FirstOrDefault();
                if (RecurringScheduleID > 0)
                {
                    //Update RecurringHistory table
                    RecurringHistory tblhistory = new RecurringHistory() { InvoiceNumber = nextInvoiceNumberStr, DueDate = invoiceDetail.DueDate, IsActive = true, CreatedOn = DateTime.UtcNow, RecurringID = RecurringScheduleID };
                    // The history entry logs this invoice's number and due date under the parent's
                    // schedule, marked active.
                    databaseEntities.RecurringHistory.Add(tblhistory);
                    databaseEntities.SaveChanges();

                }
                //Save reminder details for next invoice
                if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                {
                    // Each reminder from the request is attached to the new invoice, with
                    // Createdby as its creator.
                    foreach (Reminders item in invoiceDetailRequest.Reminders)
                    {
                        tblRiminders.InvoiceID = invoiceDetail.Id;
                        tblRiminders.ReminderType = item.ReminderType;
                        tblRiminders.Message = item.Message;
                        tblRiminders.CreatedBy = Createdby;
                        tblRiminders.IsActive = true;
                        tblRiminders.Days = item.Days;
                        tblRiminders.Type = item.Type;

                        databaseEntities.InvoiceReminders.Add(tblRiminders);
                        databaseEntities.SaveChanges();
                    }
                }

                // SendInvoice was overwritten above with the day gap whenever a recurring schedule
                // was applied. Here it becomes an AfterIssueDate reminder whose Days is that gap,
                // for example "21" for a three-week repeat.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                {
                    tblRiminders = new InvoiceReminders();
                    tblRiminders.InvoiceID = invoiceDetail.Id;
                    tblRiminders.ReminderType = "AfterIssueDate";
                    tblRiminders.CreatedBy = Createdby;
                    tblRiminders.CreatedOn = DateTime.UtcNow;
                    tblRiminders.IsActive = true;
                    // A SendInvoice that is neither "Immediately" nor numeric makes
                    // Convert.ToInt32 throw, which rolls the transaction back.
                    tblRiminders.Days = Convert.ToInt32(invoiceDetailRequest.SendInvoice);
                    tblRiminders.Type = "Invoice";
                    tblRiminders.SendInvoice = invoiceDetailRequest.SendInvoice;
                    databaseEntities.InvoiceReminders.Add(tblRiminders);
                    databaseEntities.SaveChanges();
                }

                if (invoiceDetailRequest.OrderDiscounts != null)
                {
                    foreach (OrderDiscount discount in invoiceDetailRequest.OrderDiscounts)
                    {
                        // Order-level discounts are stored one row per request entry, keyed to the
                        // new invoice.
                        MobileOrderDiscount tblDiscount = new MobileOrderDiscount()
                        {
                            Discount = discount.Discount,
                            Price = discount.Price,
                            InvoiceId = invoiceDetail.Id,
                            amount = discount.Amount,
                            dollarOrPercent = discount.DollarOrPercent,
                            CustomDiscount = discount.CustomDiscount,
                        };
                        databaseEntities.MobileOrderDiscount.Add(tblDiscount);
                        databaseEntities.SaveChanges();
                    }
                }
                //Add item detail
                if (invoiceDetailRequest.Items != null)
                {
                    // Null fields on each item are replaced with empty strings or zeros before
                    // saving. The item row is saved before its modifiers, discounts and taxes,
                    // which reference tblMobileitem.ItemId.
                    foreach (Model.Items item in invoiceDetailRequest.Items)
                    {
                        tblMobileitem.InvoiceId = invoiceDetail.Id;
                        tblMobileitem.InventoryID = item.ItemId;
                        //Inventory or non-inventory item
                        tblMobileitem.IsInventoryItem = item.IsInventoryItem;
                        tblMobileitem.Category = item.Category == null ? string.Empty : item.Category;
                        // ItemName is never null after this, so the ToLower call in the gift-card
                        // check below cannot fail on a missing name.
                        tblMobileitem.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                        tblMobileitem.Quantity = item.Quantity == null ? 0 : item.Quantity;
                        // Starts equal to the ordered quantity, so nothing is yet counted as
                        // refunded.
                        tblMobileitem.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                        tblMobileitem.Amount = item.Amount == null ? 0 : item.Amount;
                        tblMobileitem.IsActive = true;
                        // Uses local server time, unlike the UTC timestamps set on the invoice.
                        tblMobileitem.CreatedDate = DateTime.Now;
                        tblMobileitem.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                        tblMobileitem.IsSplitItemPayment = item.IsSplitItemPayment;
                        tblMobileitem.IsDefaultTax = item.IsDefaultTax;
                        tblMobileitem.IsTaxable = item.IsTaxable;
                        tblMobileitem.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                        tblMobileitem.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                        tblMobileitem.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                        databaseEntities.MobileItemsDetails.Add(tblMobileitem);
                        databaseEntities.SaveChanges();

                        if (tblMobileitem.IsInventoryItem)
                        {
                            // Stock is reduced only for inventory items that have an inventory id.
                            // Items named "gift card", in any letter case, are excluded. After the
                            // reduction the reorder level is checked with the same context.
                            if (tblMobileitem.InventoryID > 0 && tblMobileitem.ItemName.ToLower() != "gift card")
                            {
                                blQuantitymanage.MinusInventoryItemStock(tblMobileitem.InventoryID ?? 0, tblMobileitem.Quantity ?? 0, tblMobileitem.ItemId, "MobileItemsDetails", databaseEntities);
                                ChkInventoryReorderQuantityLevel(tblMobileitem.InventoryID ?? 0, Createdby, databaseEntities);
                            }
                        }

                        // Only items whose generated ItemId is positive are added to productIDs,
                        // separated by commas from the second one on.
                        if (tblMobileitem.ItemId > 0)
                        {
                            if (string.IsNullOrEmpty(productIDs))
                                productIDs = productIDs + tblMobileitem.ItemId;
                            else
                                productIDs = productIDs + "," + tblMobileitem.ItemId;

                        }

                        if (item.Modifiers != null)
                        {
                            foreach (ItemModifier modifier in item.Modifiers)
                            {
                                // Each modifier row is saved first so that its generated ID can be
                                // passed to the stock reduction. The modifier's reorder level is
                                // checked afterwards.
                                MobileItemModifier tblModifier = new MobileItemModifier();
                                tblModifier.ModifierID = modifier.ModifierID;
                                tblModifier.Price = modifier.Price;
                                tblModifier.Modifier = modifier.Modifier;
                                tblModifier.ItemId = tblMobileitem.ItemId;
                                tblModifier.Quantity = modifier.Quantity;
                                tblModifier.InvoiceId = invoiceDetail.Id;
                                databaseEntities.MobileItemModifier.Add(tblModifier);
                                databaseEntities.SaveChanges();
                                if (tblModifier != null)
                                {
                                    // A null ModifierID converts to 0 here, and a null one also
                                    // turns into 0 for the reorder check that follows.
                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(tblModifier.ModifierID), tblModifier.Quantity, tblModifier.ID, "MobileItemModifier", databaseEntities);
                                    ChkModifierReorderQuantityLevel(tblModifier.ModifierID ?? 0, Createdby, databaseEntities);
                                }
                            }
                        }
                        if (item.ItemDiscounts != null)
                        {
                            foreach (ItemDiscount discount in item.ItemDiscounts)
                            {
                                // Item discounts keep both the discount's own ID (as DiscountID)
                                // and the saved item's ItemId.
                                MobileItemDiscount tblDiscount = new MobileItemDiscount();
                                tblDiscount.Discount = discount.Discount;
                                tblDiscount.Price = discount.Price;
                                tblDiscount.ItemId = tblMobileitem.ItemId;
                                tblDiscount.InvoiceId = invoiceDetail.Id;
                                tblDiscount.amount = discount.Amount;
                                tblDiscount.dollarOrPercent = discount.DollarOrPercent;
                                tblDiscount.CustomDiscount = discount.CustomDiscount;
                                tblDiscount.IsCheck = discount.IsCheck;
                                tblDiscount.DiscountID = discount.ID;

                                databaseEntities.MobileItemDiscount.Add(tblDiscount);
                                databaseEntities.SaveChanges();
                            }
                        }
                        if (item.ItemTax != null)
                        {
                            foreach (ItemTax tax in item.ItemTax)
                            {
                                MobileItemTaxInvoice tblItemTax = new MobileItemTaxInvoice();
                                tblItemTax.TaxId = tax.TaxId;
                                tblItemTax.TaxName = tax.TaxName;
                                // TaxValue is converted to double for storage; Percentage and
                                // IsCheck are copied unchanged.
                                tblItemTax.TaxValue = Convert.ToDouble(tax.TaxValue);
                                tblItemTax.ItemId = tblMobileitem.ItemId;
                                tblItemTax.IsActive = true;
                                tblItemTax.InvoiceId = invoiceDetail.Id;
                                tblItemTax.Percentage = tax.Percentage;
                                tblItemTax.IsCheck = tax.IsCheck;
                                databaseEntities.MobileItemTaxInvoice.Add(tblItemTax);
                                databaseEntities.SaveChanges();
                            }
                        }
                    }
                }
                // Reads back the attachments now linked to the new invoice, which are only those
                // copied above. It builds a public path for each as BucketPath +
                // "InvoiceAttachment/" + ReferenceId + "/" + FileName.
                List<InvoiceAttachments> ListAttachments = databaseEntities.InvoiceAttachments.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (ListAttachments.Count > 0)
                {
                    string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                    string subDirectory = "InvoiceAttachment";
                    responseData.invoiceDetailAttachments = ListAttachments.Select(x => new InvoiceDetailAttachments
                    {
                        FileName = x.FileName,
                        Id = x.Id,
                        ReferenceId = x.ReferenceId,
                        InvoiceId = x.InvoiceId,
                        FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName,
                    }).ToList();
                }
                // The response echoes the request's collections as they were sent, rather than
                // reading them back from the saved rows.
                responseData.CustomerInfo = invoiceDetailRequest.CustomerInfo;
                responseData.MerchantInfo = objMerchantInfo;
                responseData.Items = invoiceDetailRequest.Items;
                responseData.Reminders = invoiceDetailRequest.Reminders;
                responseData.RecurringSchedule = invoiceDetailRequest.RecurringSchedule;
                responseData.AdditionalRecipients = invoiceDetailRequest.AdditionalRecipients;
                responseData.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                responseData.AllowedPaymentMethod = invoiceDetailRequest.AllowedPaymentMethod;
                responseData.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                // Nullable flags from the saved invoice default to false in the response, and a
                // null UserId becomes 0.
                responseData.IsReminder = invoiceDetail.IsReminder != null ? (bool)invoiceDetail.IsReminder : false;
                responseData.IsShippingAddress = invoiceDetail.IsShippingAddress != null ? (bool)invoiceDetail.IsShippingAddress : false;
                responseData.AllowTip = invoiceDetail.AllowTip != null ? (bool)invoiceDetail.AllowTip : false;
                responseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                responseData.InvoiceMessage = invoiceDetail.InvoiceMessage;
                responseData.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                responseData.Id = invoiceDetail.Id;
                responseData.Language = invoiceDetail.M_Language;
                responseData.Latitude = invoiceDetail.Latitude;
                responseData.Longitude = invoiceDetail.Longitude;
                responseData.PaymentStatus = invoiceDetail.PaymentStatus;
                responseData.TenderType = invoiceDetail.TenderType;
                responseData.UserId = invoiceDetail.UserId != null ? (int)invoiceDetail.UserId : 0;
                responseData.SendVia = invoiceDetail.SendVia;
                responseData.IsRetail = invoiceDetail.IsRetail;
                responseData.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                responseData.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                responseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                responseData.TaxAmount = invoiceDetail.TaxAmount;
                responseData.TaxPercentage = invoiceDetail.TaxPercentage;
                // A null DueDate or RecurringEndDate gives an empty string, because
                // Convert.ToString of a null nullable returns "".
                responseData.DueDate = Convert.ToString(invoiceDetail.DueDate);
                responseData.IsRecurringPayment = invoiceDetail.IsRecurringPayment;
                responseData.RecurringEndDate = Convert.ToString(invoiceDetail.RecurringEndDate);
                responseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                responseData.IsDraft = invoiceDetail.IsDraft;
                responseData.Discount = Convert.ToDouble(invoiceDetail.Discount);
                responseData.Parent_InvoiceNumber = ParentInvoiceDetails.InvoiceNumber;
                responseData.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                // For invoices sent manually, the receipt link ends with the invoice number as
                // UTF-8 bytes in Base64. For example, "AB" becomes "QUI=". Other send methods get
                // no link.
                if (invoiceDetail.SendVia != null && invoiceDetail.SendVia.ToLower().Equals("manually"))
                {
                    string encryptedInvoiceNumber =
                  Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
                    responseData.ReceiptURL = receiptURL + encryptedInvoiceNumber;
                }
                // Returns the SendInvoice value as possibly rewritten by the schedule, so the
                // caller sees the day gap used for the reminder.
                responseData.SendInvoice = invoiceDetailRequest.SendInvoice;

                responseData.InvoiceNumber = nextInvoiceNumberStr;
                // Commits only the transaction this method began. Work done under a caller's
                // transaction stays pending until the caller commits.
                if (transaction != null)
                    transaction.Commit();
                response.ResponseData = responseData;

            }
            catch (Exception ex)
            {
                // The error is logged and any owned transaction is rolled back before rethrowing,
                // so none of the rows saved above remain in that transaction.
                ErrorLogging.LogError(ex);
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            finally
            {
                // Runs on both success and failure, releasing the owned transaction after its
                // commit or rollback.
                if (transaction != null)
                    transaction.Dispose();
            }

            // Reached only on success, because the catch block rethrows. ResponseData then holds
            // the new invoice's details.
            return response;
        }
        #endregion
    }
}
