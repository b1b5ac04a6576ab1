/*
 * Rewrites an existing invoice and everything attached to it from an edit request, inside one
 * database transaction. The invoice's own fields are copied over first and saved. Then the linked
 * customer contact, the due date and status for recurring billing, the extra recipients, the
 * allowed payment methods and the recurring schedule rows are updated. Reminders, order discounts,
 * item lines, modifiers, item discounts and item taxes are then deleted and rebuilt from the
 * request. Stock calls are made for the removed lines and again for the new ones. Last,
 * attachments staged under the request's reference ID are linked to the invoice.
 */
using Dukpt;
using MobileApp.DAL;
using MobileApp.DAL.Item_Support;
using MobileApp.Hypercharge;
using MobileApp.Model;
using MobileApp.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using StripeNew;
using System;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using MobileApp.Model.StripeConnect;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Updates the tracked invoiceDetail in place from invoiceDetailRequest and saves through
        /// db. userId is recorded as the creator of the rebuilt reminders and is passed to the
        /// reorder-level checks. Nothing is returned. Any exception rolls back this method's own
        /// transaction and is rethrown to the caller.
        /// </summary>
        public void UpdateParentInvoiceData(MobileApp_Entities db, InvoiceDetails invoiceDetail, CreateInvoiceRequest invoiceDetailRequest, int userId)
        {
            // This response object only receives the attachment list built near the end; the
            // method does not return it.
            CreateInvoiceResponseData createInvoiceResponseData = new CreateInvoiceResponseData();
            // Every reminder row added later is filled in on this one instance rather than on a
            // new object per reminder.
            InvoiceReminders ir = new InvoiceReminders();
            // Every item line added later is filled in on this one instance, and its ItemId is
            // read back after each save.
            MobileItemsDetails mid = new MobileItemsDetails();
            // A fresh entity with default flag values, added only when the invoice has no
            // AllowedPaymentMethod row yet.
            AllowedPaymentMethod apm = new AllowedPaymentMethod();
            // Collects the positive ItemIds of the rebuilt item lines as a comma-separated string.
            string itemIds = string.Empty;
            // Stays null when the caller already has a transaction open, which tells the commit,
            // rollback and dispose steps to leave that transaction alone.
            DbContextTransaction transaction = null;
            try
            {
                // Only starts a transaction when none is running on this context, so a caller's
                // transaction can wrap this whole update.
                if (db.Database.CurrentTransaction == null)
                    transaction = db.Database.BeginTransaction();
                // A blank due date leaves the stored due date as it is. A recurring schedule
                // further down can still replace it.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                {
                    // Parses the month/day/year text with the current culture. A string in any
                    // other shape throws FormatException, and the catch block then rolls back.
                    DateTime dateTimeStartPart = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                    var currentTime = DateTime.UtcNow;
                    var timeToAdd = currentTime.TimeOfDay;
                    // Adds the current UTC time of day to the parsed midnight date. A request
                    // handled at 14:30 UTC gives the chosen day at 14:30.
                    var newDateTime = dateTimeStartPart + timeToAdd;
                    invoiceDetail.DueDate = newDateTime;
                }
                else
                {
                    invoiceDetail.DueDate = invoiceDetail.DueDate;
                }
                // PaidAmount is set to the full request total here, next to a Due status and
                // TotalAmountPaid false.
                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                // Starting status for every edit. The recurring block below may switch it to
                // Recurring or set it to Due again.
                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                invoiceDetail.TotalAmountPaid = false;
                invoiceDetail.IsSplitPayment = false;
                invoiceDetail.IsRetail = true;
                invoiceDetail.TaxPercentage = invoiceDetailRequest.TaxPercentage;
                invoiceDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                invoiceDetail.SendVia = invoiceDetailRequest.SendVia;
                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                invoiceDetail.SubTotalAmount = invoiceDetailRequest.SubTotalAmount;
                invoiceDetail.CountryCode = invoiceDetailRequest.CountryCode;
                invoiceDetail.InvoiceMessage = invoiceDetailRequest.InvoiceMessage;
                invoiceDetail.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                invoiceDetail.IsDraft = invoiceDetailRequest.IsDraft;
                invoiceDetail.AllowTip = invoiceDetailRequest.AllowTip;
                invoiceDetail.IsShippingAddress = invoiceDetailRequest.IsShippingAddress;
                invoiceDetail.IsReminder = invoiceDetailRequest.IsReminder;
                invoiceDetail.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment;
                invoiceDetail.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                // CustomerInfo is dereferenced without a null check, so the request must carry
                // customer details.
                invoiceDetail.CustomerId = invoiceDetailRequest.CustomerInfo.CustomerId;
                invoiceDetail.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName;
                invoiceDetail.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName;
                invoiceDetail.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                invoiceDetail.CompanyName = invoiceDetailRequest.CustomerInfo.CompanyName;
                invoiceDetail.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                invoiceDetail.AllowAutomaticPayment = invoiceDetailRequest.AllowAutomaticPayment;
                invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                invoiceDetail.CreatedDate = invoiceDetail.CreatedDate;
                // CreatedDate is kept and only ModifiedDate moves to the current UTC time.
                invoiceDetail.ModifiedDate = DateTime.UtcNow;
                invoiceDetail.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                // Saves the copied invoice fields before any related table is touched. Everything
                // later runs in the same transaction, so a later failure undoes this save too when
                // the method owns the transaction.
                db.SaveChanges();
                // A customer ID of zero or less skips the customer update. An ID with no matching
                // row is also skipped without error.
                if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                {
                    var customer = db.tbl_CustomerInformation.Where(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId).FirstOrDefault();
                    if (customer != null)
                    {
                        // Only the customer's email and mobile number are updated on the customer
                        // record. Names and company stay only on the invoice.
                        customer.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                        customer.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                        db.SaveChanges();
                    }
                }
                // Sets the status from the schedule's Start text. Start is dereferenced, so a
                // recurring request with a schedule must give a non-null Start.
                if (invoiceDetailRequest.IsRecurringPayment)
                {
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        // Any Start other than the exact, case-sensitive text "Immediately" marks
                        // the invoice Recurring and leaves IssueDate unchanged.
                        if (!invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                        {
                            invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                        }
                        if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                        {
                            invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                            invoiceDetail.IssueDate = DateTime.UtcNow;
                        }
                    }
                }
                if (invoiceDetailRequest.IsRecurringPayment)
                {
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        // EachInvoiceDue is a count of days held as text. Convert.ToInt32 turns
                        // null into 0 and throws on non-numeric text.
                        var Dueday = Convert.ToInt32(invoiceDetailRequest.RecurringSchedule.EachInvoiceDue);
                        // Overrides the due date taken from the request. With an immediate start
                        // and EachInvoiceDue "7", the due date is seven days after now. If
                        // IssueDate is still null, the count runs from the current UTC time.
                        invoiceDetail.DueDate = (invoiceDetail.IssueDate ?? DateTime.UtcNow).AddDays(Dueday);
                    }
                }
                // Replaces the stored recipient list instead of adding to it. A null or empty
                // request list clears the column.
                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                {


                    // Cleared first so the loop builds the list from scratch. The null check in
                    // each branch then tells the first value apart from the ones after it.
                    invoiceDetail.AdditionalRecipients = null;
                    foreach (var item in invoiceDetailRequest.AdditionalRecipients)
                    {

                        // Only items typed exactly "Email" or "Phone" are kept, and blank values
                        // are skipped. For example Email "A", Phone "", Phone "B" and Fax "C" give
                        // "A,B". If every value is blank, the column stays null.
                        if (item.Type == "Email")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + item.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + item.Value;
                                }
                            }
                        }
                        else if (item.Type == "Phone")
                        {

                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + item.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + item.Value;
                                }
                            }
                        }

                    }
                }
                else
                {
                    invoiceDetail.AdditionalRecipients = null;
                }
                // Saves the status, due date and recipient changes made since the first save.
                db.SaveChanges();
                // Each invoice is expected to have at most one allowed-payment row. Only the first
                // match is used.
                var apmObj = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                if (apmObj != null)
                {
                    // All seven flags are cleared and saved before the request codes are applied.
                    // The result is exactly the methods listed in the request, and a null list
                    // leaves every method turned off.
                    apmObj.IsACH = false;
                    apmObj.IsCardTransaction = false;
                    apmObj.IsApplePay = false;
                    apmObj.IsGooglePay = false;
                    apmObj.IsSamsungPay = false;
                    apmObj.IsWalletPay = false;
                    apmObj.IsGiftCardPay = false;
                    db.SaveChanges();
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                        {
                            // Each code is converted with Convert.ToInt32, so numeric strings work
                            // and non-numeric ones throw. Codes 1 to 7 each turn on one flag; any
                            // other number is ignored. For example "2","3" allows card and Apple
                            // Pay only.
                            switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                            {
                                case 1:
                                    apmObj.IsACH = true;
                                    break;
                                case 2:
                                    apmObj.IsCardTransaction = true;
                                    break;
                                case 3:
                                    apmObj.IsApplePay = true;
                                    break;
                                case 4:
                                    apmObj.IsGooglePay = true;
                                    break;
                                case 5:
                                    apmObj.IsSamsungPay = true;
                                    break;
                                case 6:
                                    apmObj.IsWalletPay = true;
                                    break;
                                case 7:
                                    apmObj.IsGiftCardPay = true;
                                    break;
                                default:
                                    break;
                            }
                        }
                        db.SaveChanges();
                    }
                }
                else
                {
                    // With no row yet, a default row is inserted and saved first. It is then read
                    // back by invoice ID and the flags from the request are set on it.
                    apm.InvoiceId = invoiceDetail.Id;
                    db.AllowedPaymentMethod.Add(apm);
                    db.SaveChanges();
                    // A null code list leaves the new row with its default flag values instead of
                    // clearing them.
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        var apmObjs = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                        if (apmObjs != null)
                        {
                            for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                            {
                                switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                                {
                                    case 1:
                                        apmObjs.IsACH = true;
                                        break;
                                    case 2:
                                        apmObjs.IsCardTransaction = true;
                                        break;
                                    case 3:
                                        apmObjs.IsApplePay = true;
                                        break;
                                    case 4:
                                        apmObjs.IsGooglePay = true;
                                        break;
                                    case 5:
                                        apmObjs.IsSamsungPay = true;
                                        break;
                                    case 6:
                                        apmObjs.IsWalletPay = true;
                                        break;
                                    case 7:
                                        apmObjs.IsGiftCardPay = true;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            db.SaveChanges();
                        }
                    }
                }
                if (invoiceDetailRequest.IsRecurringPayment)
                {
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        // Counts the child invoices already made from this one. These are rows
                        // that name this invoice number as their parent, whose status does not
                        // contain "Recurring", that are not deleted, and whose tender type
                        // contains "invoice".
                        var paymentCount = db.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == invoiceDetail.InvoiceNumber && !x.PaymentStatus.Contains("Recurring") && x.IsDeleted == false && x.TenderType.Contains("invoice")).Count();
                        // For an end type containing "After", the count already made is added to
                        // EndValue, which is treated as a number of runs. An EndValue of "5" with
                        // 2 children gives "7", so past runs do not use up the new total. This
                        // changes the request object itself.
                        if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.EndType) && invoiceDetailRequest.RecurringSchedule.EndType.Contains("After"))
                        {
                            invoiceDetailRequest.RecurringSchedule.EndValue = Convert.ToString(Convert.ToInt32(invoiceDetailRequest.RecurringSchedule.EndValue) + paymentCount);
                        }
                        // The same case-sensitive "Immediately" test as above. Here the stored
                        // Start becomes IssueDate formatted as month/day/year text instead of the
                        // word itself.
                        if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                        {
                            // Existing schedule rows are found by the request's InvoiceId. All of
                            // them are overwritten with the same values and saved once after the
                            // loop.
                            var recurringLst = db.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetailRequest.InvoiceId).ToList();
                            if (recurringLst.Count > 0)
                            {
                                foreach (var item in recurringLst)
                                {
                                    // IssueDate was set to the current UTC time earlier on this
                                    // path, so Convert.ToDateTime receives a real date.
                                    item.Start = Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy");
                                    item.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                    item.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                    item.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                    item.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                    item.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    item.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                    item.InvoiceID = invoiceDetailRequest.InvoiceId;
                                    item.IsActive = true;
                                    item.IsDelete = false;
                                }
                                db.SaveChanges();
                            }
                            else
                            {
                                // No schedule row yet: a single one is inserted, keyed by the
                                // tracked invoice's Id.
                                var recurring = new RecurringSchedule();
                                recurring.Start = Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy");
                                recurring.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                recurring.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                recurring.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                recurring.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                recurring.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                recurring.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                recurring.InvoiceID = invoiceDetail.Id;
                                recurring.IsActive = true;
                                recurring.IsDelete = false;
                                db.RecurringSchedule.Add(recurring);
                                db.SaveChanges();
                            }
                        }
                        else
                        {
                            // For a future start, the request's Start text is stored unchanged.
                            // The update-or-insert steps match the immediate branch.
                            var recurringLst = db.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetailRequest.InvoiceId).ToList();
                            if (recurringLst.Count > 0)
                            {
                                foreach (var item in recurringLst)
                                {
                                    item.Start = invoiceDetailRequest.RecurringSchedule.Start;
                                    item.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                    item.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                    item.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                    item.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                    item.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    item.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                    item.InvoiceID = invoiceDetailRequest.InvoiceId;
                                    item.IsActive = true;
                                    item.IsDelete = false;
                                }
                                db.SaveChanges();
                            }
                            else
                            {
                                var recurring = new RecurringSchedule();
                                recurring.Start = invoiceDetailRequest.RecurringSchedule.Start;
                                recurring.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                recurring.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                recurring.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                recurring.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                recurring.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                recurring.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                recurring.InvoiceID = invoiceDetail.Id;
                                recurring.IsActive = true;
                                recurring.IsDelete = false;
                                db.RecurringSchedule.Add(recurring);
                                db.SaveChanges();
                            }
                        }

                    }
                }
                else
                {
                    // For a non-recurring invoice, schedule rows change only when the request
                    // sends a schedule whose Start is null. The rows then take the request's
                    // values, Start stays null, and IsActive is still set to true.
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        if (invoiceDetailRequest.RecurringSchedule.Start == null)
                        {
                            var recurringLst = db.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetailRequest.InvoiceId).ToList();
                            if (recurringLst != null && recurringLst.Count > 0)
                            {
                                foreach (var item in recurringLst)
                                {
                                    item.Start = invoiceDetailRequest.RecurringSchedule.Start;
                                    item.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                    item.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                    item.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                    item.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                    item.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    item.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                    item.InvoiceID = invoiceDetailRequest.InvoiceId;
                                    item.IsActive = true;
                                    item.IsDelete = false;
                                }
                            }
                        }
                        // Runs whenever a schedule object was sent, even if no row changed.
                        db.SaveChanges();
                    }
                }

                // Reminders are replaced, not merged: every stored reminder for this invoice is
                // deleted and saved one at a time, then the request's reminders are added.
                var irl = db.InvoiceReminders.Where(x => x.InvoiceID == invoiceDetail.Id).ToList();
                if (irl != null && irl.Count > 0)
                {
                    foreach (var p in irl)
                    {
                        db.Entry(p).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                {
                    foreach (var itemr in invoiceDetailRequest.Reminders)
                    {
                        // Each reminder is copied onto the shared ir instance and saved straight
                        // away, with userId as its creator.
                        ir.InvoiceID = invoiceDetail.Id;
                        ir.ReminderType = itemr.ReminderType;
                        ir.Message = itemr.Message;
                        ir.CreatedBy = userId;
                        ir.IsActive = true;
                        ir.Days = itemr.Days;
                        ir.Type = itemr.Type;
                        db.InvoiceReminders.Add(ir);
                        db.SaveChanges();
                    }
                }

                // Order-level discounts are cleared here and rebuilt from the request after the
                // item tables are cleared.
                var tipIncludedObj = db.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (tipIncludedObj != null && tipIncludedObj.Count > 0)
                {
                    foreach (var p in tipIncludedObj)
                    {
                        db.Entry(p).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // Removes the old item lines. Before each inventory line is deleted,
                // AddInventoryItemStock receives its old quantity. New lines later go through
                // MinusInventoryItemStock, so an edit from 3 to 5 units sends +3 and then -5.
                var itemObj = db.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (itemObj != null && itemObj.Count > 0)
                {
                    foreach (var k in itemObj)
                    {
                        #region QuantityManager
                        if (k.IsInventoryItem)
                        {
                            // Only lines flagged as inventory items and having a positive
                            // InventoryID make the stock call. The ?? 0 fallbacks only supply the
                            // non-nullable arguments.
                            if (k.InventoryID > 0 && k.InventoryID != null)
                            {
                                blQuantitymanage.AddInventoryItemStock(k.InventoryID ?? 0, k.Quantity ?? 0, k.ItemId, "MobileItemsDetails", db);
                            }
                        }
                        #endregion
                        // Each deletion is saved on its own, right after its stock call, within
                        // the same transaction.
                        db.Entry(k).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // Old modifier rows are undone the same way. AddModiferStock gets each modifier's
                // ID, quantity and row ID, and then the row is deleted. Convert.ToInt32 turns a
                // null ModifierID into 0.
                var itemModifierObj = db.MobileItemModifier.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (itemModifierObj != null && itemModifierObj.Count > 0)
                {
                    foreach (var l in itemModifierObj)
                    {
                        #region QuantityManager
                        if (l != null)
                        {
                            blQuantitymanage.AddModiferStock(Convert.ToInt32(l.ModifierID), l.Quantity, l.ID, "MobileItemModifier", db);
                        }
                        #endregion
                        db.Entry(l).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // Item-level discounts and item taxes hold nothing for stock, so they are only
                // deleted. The new rows are rebuilt per item below.
                var itemDiscountObj = db.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (itemDiscountObj != null && itemDiscountObj.Count > 0)
                {
                    foreach (var s in itemDiscountObj)
                    {
                        db.Entry(s).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                var itemTaxObj = db.MobileItemTaxInvoice.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (itemTaxObj != null && itemTaxObj.Count > 0)
                {
                    foreach (var p in itemTaxObj)
                    {
                        db.Entry(p).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // A null OrderDiscounts list leaves the invoice with no order discounts, because
                // the old ones were already deleted.
                if (invoiceDetailRequest.OrderDiscounts != null)
                {
                    foreach (var item in invoiceDetailRequest.OrderDiscounts)
                    {
                        MobileOrderDiscount mod = new MobileOrderDiscount();
                        mod.Discount = item.Discount;
                        mod.Price = item.Price;
                        mod.InvoiceId = invoiceDetail.Id;
                        mod.amount = item.Amount;
                        mod.dollarOrPercent = item.DollarOrPercent;
                        mod.CustomDiscount = item.CustomDiscount;
                        mod.DiscountID = item.DiscountID;
                        db.MobileOrderDiscount.Add(mod);
                        db.SaveChanges();

                    }
                }
                if (invoiceDetailRequest.Items != null)
                {
                    foreach (var Itemdetail in invoiceDetailRequest.Items)
                    {
                        // The request's ItemId is stored as InventoryID, the key used for stock
                        // calls. The line's own ItemId comes back from the database after the
                        // save.
                        mid.InvoiceId = invoiceDetail.Id;
                        mid.InventoryID = Itemdetail.ItemId;
                        mid.IsInventoryItem = Itemdetail.IsInventoryItem;
                        // Null text fields become empty strings and null numbers become 0, so the
                        // rebuilt rows never hold nulls for these columns.
                        mid.Category = Itemdetail.Category == null ? string.Empty : Itemdetail.Category;
                        mid.ItemName = Itemdetail.ItemName == null ? string.Empty : Itemdetail.ItemName;
                        mid.Quantity = Itemdetail.Quantity == null ? 0 : Itemdetail.Quantity;
                        // LeftQuantityAfterRefund starts equal to the ordered quantity.
                        mid.LeftQuantityAfterRefund = Itemdetail.Quantity == null ? 0 : Itemdetail.Quantity;
                        mid.Amount = Itemdetail.Amount == null ? 0 : Itemdetail.Amount;
                        mid.IsActive = true;
                        mid.CreatedDate = DateTime.Now;
                        mid.Discount = Itemdetail.Discount == null ? 0 : Convert.ToDecimal(Itemdetail.Discount);
                        mid.IsSplitItemPayment = Itemdetail.IsSplitItemPayment;
                        mid.IsDefaultTax = Itemdetail.IsDefaultTax;
                        mid.IsTaxable = Itemdetail.IsTaxable;
                        mid.FoodAmount = Itemdetail.FoodAmount == null ? 0 : Itemdetail.FoodAmount;
                        mid.ItemODAmount = Itemdetail.ItemODAmount == null ? 0 : Itemdetail.ItemODAmount;
                        mid.ItemTaxAmount = Itemdetail.ItemTaxAmount == null ? 0 : Itemdetail.ItemTaxAmount;
                        db.MobileItemsDetails.Add(mid);
                        // Saved before the child rows below, because they copy mid.ItemId as their
                        // link to this line.
                        db.SaveChanges();
                        if (mid.IsInventoryItem)
                        {
                            // Stock is taken only for inventory lines with a positive InventoryID.
                            // Lines named "gift card", in any letter case, are skipped. After each
                            // deduction the reorder level for that inventory ID is checked with
                            // userId.
                            if (mid.InventoryID > 0 && mid.InventoryID != null && mid.ItemName.ToLower() != "gift card")
                            {
                                blQuantitymanage.MinusInventoryItemStock(mid.InventoryID ?? 0, mid.Quantity ?? 0, mid.ItemId, "MobileItemsDetails", db);
                                ChkInventoryReorderQuantityLevel(mid.InventoryID ?? 0, userId, db);
                            }
                        }
                        // Zero or negative ItemIds are left out. The first ID goes in without a
                        // comma and later ones are joined with commas, for example "12,15".
                        if (mid.ItemId > 0)
                        {
                            if (string.IsNullOrEmpty(itemIds))
                            {
                                itemIds = itemIds + mid.ItemId;
                            }
                            else
                            {
                                itemIds = itemIds + "," + mid.ItemId;
                            }
                        }

                        if (Itemdetail.Modifiers != null)
                        {
                            // Each modifier row is saved first so its generated ID can go to
                            // MinusModifierStock. ChkModifierReorderQuantityLevel then checks the
                            // reorder level for that modifier.
                            foreach (var modifierItem in Itemdetail.Modifiers)
                            {
                                MobileItemModifier mim = new MobileItemModifier();
                                mim.ModifierID = modifierItem.ModifierID;
                                mim.Price = modifierItem.Price;
                                mim.Modifier = modifierItem.Modifier;
                                mim.ItemId = mid.ItemId;
                                mim.Quantity = modifierItem.Quantity;
                                mim.InvoiceId = invoiceDetail.Id;
                                db.MobileItemModifier.Add(mim);
                                db.SaveChanges();
                                #region QuantityManager
                                if (mim != null)
                                {
                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(mim.ModifierID), mim.Quantity, mim.ID, "MobileItemModifier", db);
                                    ChkModifierReorderQuantityLevel(mim.ModifierID ?? 0, userId, db);
                                }
                                #endregion
                            }
                        }
                        if (Itemdetail.ItemDiscounts != null)
                        {
                            foreach (var modifierItem in Itemdetail.ItemDiscounts)
                            {
                                MobileItemDiscount mis = new MobileItemDiscount();
                                mis.Discount = modifierItem.Discount;
                                mis.Price = modifierItem.Price;
                                mis.ItemId = mid.ItemId;
                                mis.InvoiceId = invoiceDetail.Id;
                                mis.amount = modifierItem.Amount;
                                mis.dollarOrPercent = modifierItem.DollarOrPercent;
                                mis.CustomDiscount = modifierItem.CustomDiscount;
                                mis.IsCheck = modifierItem.IsCheck;
                                // Uses the request's ID when it is nonzero, otherwise DiscountID.
                                // An ID of 0 with DiscountID 9 stores 9.
                                if (modifierItem.ID != 0 && modifierItem.ID != 0)
                                {
                                    mis.DiscountID = modifierItem.ID;
                                }
                                else
                                {
                                    mis.DiscountID = modifierItem.DiscountID;
                                }
                                db.MobileItemDiscount.Add(mis);
                                db.SaveChanges();
                            }
                        }
                        if (Itemdetail.ItemTax != null)
                        {
                            foreach (var itemTax in Itemdetail.ItemTax)
                            {
                                MobileItemTaxInvoice mitx = new MobileItemTaxInvoice();
                                mitx.TaxId = itemTax.TaxId;
                                mitx.TaxName = itemTax.TaxName;
                                mitx.TaxValue = Convert.ToDouble(itemTax.TaxValue);
                                mitx.ItemId = mid.ItemId;
                                mitx.IsActive = true;
                                mitx.InvoiceId = invoiceDetail.Id;
                                mitx.Percentage = itemTax.Percentage;
                                mitx.IsCheck = itemTax.IsCheck;
                                db.MobileItemTaxInvoice.Add(mitx);
                                db.SaveChanges();
                            }
                        }
                    }
                }
                // Attachments uploaded before this edit wait under the request's ReferenceID with
                // no invoice. Only rows that are unlinked and not deleted are picked up.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                {
                    if (db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == null && x.IsDelete == false).Count() > 0)
                    {
                        var invoiceattachments = db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == null && x.IsDelete == false).ToList();
                        if (invoiceattachments != null && invoiceattachments.Count > 0)
                        {
                            foreach (var item in invoiceattachments)
                            {
                                // Each staged attachment is linked to this invoice and given the
                                // invoice's creator, and is saved one by one.
                                item.InvoiceId = invoiceDetail.Id;
                                item.CreatedBy = invoiceDetail.CreatedBy;
                                db.SaveChanges();
                            }

                            //Amazon naming Convention
                            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                            // The file URL is the configured BucketPath joined directly to
                            // "InvoiceAttachment/", the reference ID and the file name. Reference
                            // "R1" with file "a.pdf" gives BucketPath followed by
                            // InvoiceAttachment/R1/a.pdf, so BucketPath needs its own trailing
                            // separator.
                            string subDirectory = "InvoiceAttachment";
                            createInvoiceResponseData.invoiceDetailAttachments = invoiceattachments.Select(x => new InvoiceDetailAttachments
                            {
                                FileName = x.FileName,
                                Id = x.Id,
                                ReferenceId = x.ReferenceId,
                                InvoiceId = x.InvoiceId,
                                FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName,
                            }).ToList();
                        }
                    }
                }
                // Commits only a transaction this method started. When the caller owns the
                // transaction, all the saves above stay pending until the caller commits.
                if (transaction != null)
                    transaction.Commit();
            }
            catch
            {
                // Rolls back only its own transaction, then rethrows the original exception with
                // its stack trace. A caller's transaction is left for the caller to handle.
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            finally
            {
                // Disposes the owned transaction on every path, after it has been committed or
                // rolled back.
                if (transaction != null)
                    transaction.Dispose();
            }
        }
    }
}
