/*
 * Rewrites a future child invoice from an edit request, inside a database transaction that the
 * method starts only when the caller has none open. Header fields are copied from the request
 * first. A recurring schedule, when present, recomputes the issue and due dates and the day offset
 * that later becomes an AfterIssueDate reminder. After the header is saved, the method refreshes
 * the active recurring-history row, recipients, allowed payment methods and reminders. It then
 * deletes every discount, item, modifier and tax row of the invoice and rebuilds them from the
 * request, calling the stock helpers both for the removed rows and for the new ones. Attachments
 * tied to the request's reference id are then copied from the parent invoice or claimed from
 * unowned rows, all through the one context passed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using MobileApp.Model;
using System.Data.Entity;
using MobileApp.Utility;
using MobileApp.Business;
using MobileApp.WebService.AESEncryption;
using Amazon.S3.Model;
using ClosedXML.Excel;
using static MobileApp.DigitalGiftCard;
using MobileApp.Resources;
using Dukpt;
using MobileApp.DAL.Common;
using ACH.ProfitStars;
using ACH.Model.ProfitStars;
using System.Data.SqlClient;
using MobileApp.DAL.CentralAccount;
using DigitalGiftCard;
using TwilioMessageServices;
using VersionCode;
using ApprovedCoreBilling;
using ApprovedCoreBilling.Dcaptuur;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Rewrites a scheduled future child invoice in place from the edit request. All changes go
        /// through the caller's context, and each step saves on its own inside one transaction
        /// (unless the caller has one open), so a failure partway rolls the earlier steps back.
        /// The catch then rethrows, so the caller sees the original exception.
        /// </summary>
        public void UpdateFutureChildData(MobileApp_Entities db, InvoiceDetails invoiceDetail, CreateInvoiceRequest invoiceDetailRequest, int userId)
        {
            CreateInvoiceResponseData Objdetail = new CreateInvoiceResponseData();
            InvoiceReminders recordReminder = new InvoiceReminders();
            MobileItemsDetails itemsDetail = new MobileItemsDetails();
            // allowedPaymentMethod is only attached to the context in the branch where the invoice
            // has no payment-method row yet; otherwise it is never used.
            AllowedPaymentMethod allowedPaymentMethod = new AllowedPaymentMethod();
            string itemIDs = string.Empty;
            // Stays null when the caller already has a transaction open on this context; the later
            // commit, rollback and dispose all check it, so the method never ends a transaction it
            // did not start.
            DbContextTransaction transaction = null;
            try
            {
                // Starting a second transaction on a connection that already has one fails in
                // Entity Framework 6, so an existing transaction is joined implicitly and its
                // owner decides whether to commit or roll back.
                if (db.Database.CurrentTransaction == null)
                    transaction = db.Database.BeginTransaction();
                // A null or empty DueDate keeps the stored due date, since the else branch only
                // reassigns the existing value.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                {
                    // The request date must be exactly MM/dd/yyyy, or ParseExact throws
                    // FormatException and the catch rolls the edit back. The date part comes from
                    // the request and the time of day from the current UTC clock, so a due date of
                    // the 15th parsed at 14:30 UTC becomes the 15th at 14:30.
                    var duedate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                    var timeComponent = DateTime.UtcNow.TimeOfDay;
                    var combinedDateTime = duedate + timeComponent;
                    invoiceDetail.DueDate = combinedDateTime;
                }
                else
                {
                    invoiceDetail.DueDate = invoiceDetail.DueDate;
                }
                // PaidAmount takes the same value as TotalAmount; Convert.ToDecimal turns a null
                // total into 0.
                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                // These assignments reset the invoice to a Due, unpaid, non-split retail invoice
                // whatever it was before; the status may still be overwritten with Recurring
                // further down.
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
                // The header's recurring flag is written false even when the request carries a
                // recurring schedule; the schedule branch below still changes the status and the
                // dates.
                invoiceDetail.IsRecurringPayment = false;
                invoiceDetail.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;

                // CustomerInfo is dereferenced without a check, so a request without it throws
                // NullReferenceException and the whole edit is rolled back.
                invoiceDetail.CompanyName = invoiceDetailRequest.CustomerInfo.CompanyName;
                invoiceDetail.CustomerId = (invoiceDetailRequest.CustomerInfo.CustomerId);
                invoiceDetail.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName;
                invoiceDetail.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName;
                invoiceDetail.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                invoiceDetail.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                invoiceDetail.AllowAutomaticPayment = invoiceDetailRequest.AllowAutomaticPayment;
                invoiceDetail.CreatedDate = invoiceDetail.CreatedDate;
                invoiceDetail.ModifiedDate = DateTime.UtcNow;
                invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                // Convert.ToBoolean maps a null IsVerifoneInvoice to false.
                invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                invoiceDetail.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                // The schedule applies only when the request both marks the invoice recurring and
                // supplies a schedule; otherwise the dates set above stand and SendInvoice keeps
                // the value sent in the request.
                if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null)
                {
                    // Start must not be null here, because Equals is called on it. The literal
                    // Immediately counts from the current time, and any other value is read as a
                    // start date.
                    if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                        int x = 0;
                        // A missing RepeatCount counts as 0, which makes the day, week, month and
                        // year cases all issue now with an offset of 0.
                        var repeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount ?? 0;
                        int days = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                        var currentTime = DateTime.UtcNow;
                        // RepeatType is matched case-insensitively; a null RepeatType throws, and
                        // an unknown value falls to default, which issues now with offset "0". In
                        // every case DueDate is IssueDate plus EachInvoiceDue days, and
                        // SendInvoice is overwritten with the offset in days from now to
                        // IssueDate.
                        switch (invoiceDetailRequest.RecurringSchedule.RepeatType.ToLower())
                        {
                            case "day":
                                // Day example: RepeatCount 3 gives an IssueDate three days from
                                // now and SendInvoice "3".
                                invoiceDetail.IssueDate = currentTime.AddDays(repeatCount);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(repeatCount);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "week":
                                // Week example: RepeatCount 2 and EachInvoiceDue 5 give x = 14,
                                // IssueDate now plus 14 days, SendInvoice "14" and DueDate now
                                // plus 19 days.
                                x = repeatCount * 7;
                                invoiceDetail.IssueDate = currentTime.AddDays(x);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(x);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "month":
                                // Months differ in length, so the offset is measured after
                                // AddMonths instead of being assumed. AddMonths keeps the time of
                                // day, so the difference is a whole number of days: one month from
                                // the 31st of a 31-day month lands on the last day of a 30-day
                                // month and gives 30.
                                invoiceDetail.IssueDate = currentTime.AddMonths(repeatCount);
                                x = Convert.ToInt32((Convert.ToDateTime(invoiceDetail.IssueDate) - currentTime).TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(x);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "year":
                                invoiceDetail.IssueDate = currentTime.AddYears(repeatCount);
                                // Years use the same measurement, giving 365 or 366 for a
                                // RepeatCount of 1, depending on whether a leap day falls in
                                // between.
                                x = Convert.ToInt32((Convert.ToDateTime(invoiceDetail.IssueDate) - currentTime).TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(x);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            default:
                                invoiceDetail.IssueDate = DateTime.UtcNow;
                                invoiceDetailRequest.SendInvoice = "0";
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                        }
                    }
                    else if (!invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                        int x = 0;
                        int days = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                        // day stays 0, so in this branch the day, week, month and year cases issue
                        // on the start date itself and write SendInvoice as "0"; RepeatCount is
                        // not read here.
                        int day = 0;
                        DateTime SendDatenow = new DateTime();
                        // An empty Start leaves SendDatenow at its default, DateTime.MinValue,
                        // which then becomes the issue date. A non-empty Start must be MM/dd/yyyy
                        // or ParseExact throws. The date comes from the request and the time from
                        // the current UTC clock.
                        if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.Start))
                        {
                            var dt = DateTime.ParseExact(invoiceDetailRequest.RecurringSchedule.Start, "MM/dd/yyyy", null);
                            var timeComponent = DateTime.UtcNow.TimeOfDay;
                            SendDatenow = (dt) + timeComponent;
                        }
                        int remainingdays = 0;
                        switch (invoiceDetailRequest.RecurringSchedule.RepeatType.ToLower())
                        {
                            case "day":
                                // Example: a start on the 10th with EachInvoiceDue 15 gives
                                // IssueDate on the 10th and DueDate on the 25th, both at the
                                // current UTC time of day.
                                invoiceDetail.IssueDate = SendDatenow.AddDays(day);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(day);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "week":
                                x = day * 7;
                                invoiceDetail.IssueDate = SendDatenow.AddDays(x);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(x);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "month":
                                invoiceDetail.IssueDate = SendDatenow.AddMonths(day);
                                remainingdays = Convert.ToInt32((Convert.ToDateTime(invoiceDetail.IssueDate) - SendDatenow).TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(remainingdays);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            case "year":
                                invoiceDetail.IssueDate = SendDatenow.AddYears(day);
                                remainingdays = Convert.ToInt32((Convert.ToDateTime(invoiceDetail.IssueDate) - SendDatenow).TotalDays);
                                invoiceDetailRequest.SendInvoice = Convert.ToString(remainingdays);
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                            default:
                                invoiceDetail.IssueDate = DateTime.UtcNow;
                                invoiceDetailRequest.SendInvoice = "0";
                                invoiceDetail.DueDate = invoiceDetail.IssueDate?.AddDays(days) ?? DateTime.UtcNow.AddDays(days);
                                break;
                        }
                    }
                }
                // The header is saved before the dependent rows are replaced.
                db.SaveChanges();

                // Only the first active history row with the same invoice number is touched: it
                // takes the new due date, and its CreatedOn is restamped with the current UTC
                // time. With no match the step is skipped.
                var RecurringHistorydetail = db.RecurringHistory.Where(x => x.InvoiceNumber == invoiceDetail.InvoiceNumber && x.IsActive == true).FirstOrDefault();
                if (RecurringHistorydetail != null)
                {
                    RecurringHistorydetail.DueDate = invoiceDetail.DueDate;
                    RecurringHistorydetail.CreatedOn = DateTime.UtcNow;
                    db.SaveChanges();
                }
                //Additional Recipients
                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                {
                    // Recipients are rebuilt from scratch as one comma-separated string of Email
                    // and Phone entries in request order, skipping other types and empty values.
                    // For entries A (Email), empty (Phone) and B (Phone) the result is "A,B". If
                    // every entry is skipped, the field stays null, as in the else branch.
                    invoiceDetail.AdditionalRecipients = null;
                    foreach (var Item in invoiceDetailRequest.AdditionalRecipients)
                    {
                        if (Item.Type == "Email")//EmailId
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(Item.Value))
                                {
                                    // Concatenating onto null yields just the value in C#, so the
                                    // first recipient gets no leading comma.
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + Item.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(Item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + Item.Value;
                                }
                            }
                        }

                        else if (Item.Type == "Phone")//PhoneNumber
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(Item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + Item.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(Item.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + Item.Value;
                                }
                            }
                        }
                    }
                }
                else
                {
                    invoiceDetail.AdditionalRecipients = null;
                }
                // Saves the recipient string together with any other pending header changes.
                db.SaveChanges();
                // Only the first payment-method row found for the invoice is updated.
                var checkNewAllowedPaymentMethodvalue = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                if (checkNewAllowedPaymentMethodvalue != null)
                {
                    // All seven flags are cleared and saved before the request's codes are
                    // applied, so a method left out of the request ends up disabled. If the
                    // request array is null, the row keeps all flags false.
                    checkNewAllowedPaymentMethodvalue.IsACH = false;
                    checkNewAllowedPaymentMethodvalue.IsCardTransaction = false;
                    checkNewAllowedPaymentMethodvalue.IsApplePay = false;
                    checkNewAllowedPaymentMethodvalue.IsGooglePay = false;
                    checkNewAllowedPaymentMethodvalue.IsSamsungPay = false;
                    checkNewAllowedPaymentMethodvalue.IsWalletPay = false;
                    checkNewAllowedPaymentMethodvalue.IsGiftCardPay = false;
                    db.SaveChanges();
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        // Codes 1 to 7 map to ACH, card, Apple Pay, Google Pay, Samsung Pay,
                        // wallet and gift card; other numbers are ignored and repeated codes
                        // change nothing. A value that Convert.ToInt32 cannot convert throws and
                        // rolls the edit back. Example: codes 2 and 3 enable card and Apple Pay
                        // only.
                        for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                        {
                            switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                            {
                                case 1:
                                    checkNewAllowedPaymentMethodvalue.IsACH = true;
                                    break;
                                case 2:
                                    checkNewAllowedPaymentMethodvalue.IsCardTransaction = true;
                                    break;
                                case 3:
                                    checkNewAllowedPaymentMethodvalue.IsApplePay = true;
                                    break;
                                case 4:
                                    checkNewAllowedPaymentMethodvalue.IsGooglePay = true;
                                    break;
                                case 5:
                                    checkNewAllowedPaymentMethodvalue.IsSamsungPay = true;
                                    break;
                                case 6:
                                    checkNewAllowedPaymentMethodvalue.IsWalletPay = true;
                                    break;
                                case 7:
                                    checkNewAllowedPaymentMethodvalue.IsGiftCardPay = true;
                                    break;


                            }
                        }
                        db.SaveChanges();
                    }
                }
                else
                {
                    // No row exists yet, so one is inserted first with its default flag values. It
                    // is then looked up again by invoice id, which finds the row just saved,
                    // before the requested codes are set on it.
                    allowedPaymentMethod.InvoiceId = invoiceDetail.Id;
                    db.AllowedPaymentMethod.Add(allowedPaymentMethod);
                    db.SaveChanges();
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        var AllowedPaymentMethoddetail = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                        if (AllowedPaymentMethoddetail != null)
                        {
                            for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                            {
                                switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                                {

                                    case 1:
                                        AllowedPaymentMethoddetail.IsACH = true;
                                        break;
                                    case 2:
                                        AllowedPaymentMethoddetail.IsCardTransaction = true;
                                        break;
                                    case 3:
                                        AllowedPaymentMethoddetail.IsApplePay = true;
                                        break;
                                    case 4:
                                        AllowedPaymentMethoddetail.IsGooglePay = true;
                                        break;
                                    case 5:
                                        AllowedPaymentMethoddetail.IsSamsungPay = true;
                                        break;
                                    case 6:
                                        AllowedPaymentMethoddetail.IsWalletPay = true;
                                        break;
                                    case 7:
                                        AllowedPaymentMethoddetail.IsGiftCardPay = true;
                                        break;
                                }
                            }
                            db.SaveChanges();
                        }
                    }
                }

                // Existing reminders are deleted one by one, each with its own save, before the
                // request's reminders are inserted, so earlier reminders do not survive the edit.
                List<InvoiceReminders> invoicereminders = db.InvoiceReminders.Where(x => x.InvoiceID == invoiceDetail.Id).ToList();
                if (invoicereminders != null && invoicereminders.Count > 0)
                {
                    foreach (var item in invoicereminders)
                    {
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                {
                    foreach (var item in invoiceDetailRequest.Reminders)
                    {
                        // Each request reminder is copied onto the recordReminder instance created
                        // at the top and added with CreatedBy set to the editing user and IsActive
                        // true.
                        recordReminder.InvoiceID = invoiceDetail.Id;
                        recordReminder.ReminderType = item.ReminderType;
                        recordReminder.Message = item.Message;
                        recordReminder.CreatedBy = userId;
                        recordReminder.IsActive = true;
                        recordReminder.Days = item.Days;
                        recordReminder.Type = item.Type;
                        db.InvoiceReminders.Add(recordReminder);
                        db.SaveChanges();
                    }
                }

                // SendInvoice holds either the request's value or the day offset computed by the
                // schedule branch. Any value other than empty or Immediately must be an integer
                // string, since Convert.ToInt32 throws otherwise. For example, "14" from the week
                // example adds an AfterIssueDate reminder with Days 14.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                {
                    recordReminder = new InvoiceReminders();
                    recordReminder.InvoiceID = invoiceDetail.Id;
                    recordReminder.ReminderType = "AfterIssueDate";
                    recordReminder.CreatedBy = userId;
                    // CreatedOn uses local server time here, while the header stamps above use
                    // UTC.
                    recordReminder.CreatedOn = DateTime.Now;
                    recordReminder.IsActive = true;
                    recordReminder.Days = Convert.ToInt32(invoiceDetailRequest.SendInvoice);
                    recordReminder.Type = "Invoice";
                    recordReminder.SendInvoice = invoiceDetailRequest.SendInvoice;
                    db.InvoiceReminders.Add(recordReminder);
                    db.SaveChanges();
                }

                // Child rows are cleared in this order: order discounts, items, modifiers, item
                // discounts, item taxes. Each row is deleted with its own save, and replacements
                // are inserted only after all of them are gone.
                List<MobileOrderDiscount> lstMobileOrderDiscount = db.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (lstMobileOrderDiscount != null && lstMobileOrderDiscount.Count > 0)
                {
                    foreach (var item in lstMobileOrderDiscount)
                    {
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                List<MobileItemsDetails> lstMobileItemsDetails = db.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (lstMobileItemsDetails != null && lstMobileItemsDetails.Count > 0)
                {
                    foreach (var item in lstMobileItemsDetails)
                    {
                        // Before an inventory item row is deleted, its quantity is passed to
                        // AddInventoryItemStock through the same context, with a null quantity
                        // sent as 0. Rows without an inventory id above zero are removed without a
                        // stock call.
                        if (item.IsInventoryItem)
                        {
                            if (item.InventoryID > 0)
                            {
                                blQuantitymanage.AddInventoryItemStock(item.InventoryID ?? 0, item.Quantity ?? 0, item.ItemId, "MobileItemsDetails", db);
                            }
                        }
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                List<MobileItemModifier> lstMobileItemModifier = db.MobileItemModifier.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (lstMobileItemModifier != null && lstMobileItemModifier.Count > 0)
                {
                    foreach (var item in lstMobileItemModifier)
                    {
                        // Each modifier row hands its ModifierID, quantity and row id to
                        // AddModiferStock before deletion; a null ModifierID converts to 0.
                        if (item != null)
                        {
                            blQuantitymanage.AddModiferStock(Convert.ToInt32(item.ModifierID), item.Quantity, item.ID, "MobileItemModifier", db);
                        }
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                // Item discounts and item taxes are removed without any stock call.
                List<MobileItemDiscount> lstMobileItemDiscount = db.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (lstMobileItemDiscount != null && lstMobileItemDiscount.Count > 0)
                {
                    foreach (var item in lstMobileItemDiscount)
                    {
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                List<MobileItemTaxInvoice> lstMobileItemTaxInvoice = db.MobileItemTaxInvoice.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (lstMobileItemTaxInvoice != null && lstMobileItemTaxInvoice.Count > 0)
                {
                    foreach (var item in lstMobileItemTaxInvoice)
                    {
                        db.Entry(item).State = EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                // New order discounts are inserted one at a time, each with its own save; a null
                // list leaves the invoice with none.
                if (invoiceDetailRequest.OrderDiscounts != null)
                {
                    foreach (var item in invoiceDetailRequest.OrderDiscounts)
                    {
                        MobileOrderDiscount orderDiscount = new MobileOrderDiscount
                        {
                            Discount = item.Discount,
                            Price = item.Price,
                            InvoiceId = invoiceDetail.Id,
                            amount = item.Amount,
                            dollarOrPercent = item.DollarOrPercent,
                            CustomDiscount = item.CustomDiscount,
                            DiscountID = item.DiscountID
                        };

                        db.MobileOrderDiscount.Add(orderDiscount);
                        db.SaveChanges();
                    }
                }

                if (invoiceDetailRequest.Items != null)
                {
                    // Each request item becomes one MobileItemsDetails row. A null category or
                    // name is stored as an empty string, and a null quantity, amount or discount
                    // as 0. LeftQuantityAfterRefund starts equal to the quantity.
                    foreach (var item in invoiceDetailRequest.Items)
                    {
                        itemsDetail.InvoiceId = invoiceDetail.Id;
                        // The request's ItemId is stored as the inventory id, and that is the id
                        // used for the stock deduction below.
                        itemsDetail.InventoryID = (item.ItemId);
                        itemsDetail.IsInventoryItem = item.IsInventoryItem;
                        itemsDetail.Category = item.Category == null ? string.Empty : item.Category;
                        itemsDetail.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                        itemsDetail.Quantity = (item.Quantity == null) ? 0 : item.Quantity;
                        itemsDetail.LeftQuantityAfterRefund = (item.Quantity == null) ? 0 : item.Quantity;
                        itemsDetail.Amount = (item.Amount == null) ? 0.0 : item.Amount;
                        itemsDetail.IsActive = true;
                        itemsDetail.CreatedDate = DateTime.Now;
                        itemsDetail.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                        itemsDetail.IsSplitItemPayment = item.IsSplitItemPayment;
                        itemsDetail.IsDefaultTax = item.IsDefaultTax;
                        itemsDetail.IsTaxable = item.IsTaxable;
                        itemsDetail.FoodAmount = (item.FoodAmount == null) ? 0.0 : item.FoodAmount;
                        itemsDetail.ItemODAmount = (item.ItemODAmount == null) ? 0.0 : item.ItemODAmount;
                        itemsDetail.ItemTaxAmount = (item.ItemTaxAmount == null) ? 0.0 : item.ItemTaxAmount;
                        db.MobileItemsDetails.Add(itemsDetail);
                        db.SaveChanges();
                        // Stock is deducted only for inventory items with an inventory id above
                        // zero whose name is not "gift card" in any letter case, and the reorder
                        // check then runs for the same inventory id. Since old quantities were
                        // handed back during deletion, an edit from 3 to 5 passes 3 to
                        // AddInventoryItemStock and 5 to MinusInventoryItemStock.
                        if (itemsDetail.IsInventoryItem)
                        {
                            if (itemsDetail.InventoryID > 0 && itemsDetail.ItemName.ToLower() != "gift card")
                            {
                                blQuantitymanage.MinusInventoryItemStock(itemsDetail.InventoryID ?? 0, itemsDetail.Quantity ?? 0, itemsDetail.ItemId, "MobileItemsDetails", db);
                                ChkInventoryReorderQuantityLevel(itemsDetail.InventoryID ?? 0, userId, db);
                            }
                        }

                        // ItemId is read after the row has been saved. Ids above zero are joined
                        // with commas, so 12 and then 15 give "12,15".
                        if (itemsDetail.ItemId > 0)
                        {
                            if (string.IsNullOrEmpty(itemIDs))
                            {
                                itemIDs += itemsDetail.ItemId;
                            }
                            else
                            {
                                itemIDs += "," + itemsDetail.ItemId;
                            }
                        }

                        // Modifiers are linked to the saved item through itemsDetail.ItemId and to
                        // the invoice id. Each one is saved before MinusModifierStock runs, so the
                        // id it holds after saving is passed along, and the modifier reorder check
                        // follows.
                        if (item.Modifiers != null)
                        {
                            foreach (var item1 in item.Modifiers)
                            {
                                MobileItemModifier modifer = new MobileItemModifier();
                                modifer.ModifierID = item1.ModifierID;
                                modifer.Price = item1.Price;
                                modifer.Modifier = item1.Modifier;
                                modifer.ItemId = itemsDetail.ItemId;
                                modifer.Quantity = item1.Quantity;
                                modifer.InvoiceId = invoiceDetail.Id;
                                db.MobileItemModifier.Add(modifer);
                                db.SaveChanges();
                                if (modifer != null)
                                {
                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(modifer.ModifierID), modifer.Quantity, modifer.ID, "MobileItemModifier", db);
                                    ChkModifierReorderQuantityLevel(modifer.ModifierID ?? 0, userId, db);
                                }
                            }
                        }
                        if (item.ItemDiscounts != null)
                        {
                            foreach (var item1 in item.ItemDiscounts)
                            {
                                MobileItemDiscount itemDiscount = new MobileItemDiscount();
                                itemDiscount.Discount = item1.Discount;
                                itemDiscount.Price = item1.Price;
                                itemDiscount.ItemId = itemsDetail.ItemId;
                                itemDiscount.InvoiceId = invoiceDetail.Id;
                                itemDiscount.amount = item1.Amount;
                                itemDiscount.dollarOrPercent = item1.DollarOrPercent;
                                itemDiscount.CustomDiscount = item1.CustomDiscount;
                                itemDiscount.IsCheck = item1.IsCheck;
                                // A nonzero ID takes precedence as the discount id, and DiscountID
                                // is used only when ID is 0; for ID 0 and DiscountID 9 the row
                                // stores 9.
                                if (item1.ID != 0 && item1.ID != 0)
                                {
                                    itemDiscount.DiscountID = item1.ID;
                                }
                                else
                                {
                                    itemDiscount.DiscountID = item1.DiscountID;
                                }

                                db.MobileItemDiscount.Add(itemDiscount);
                                db.SaveChanges();
                            }
                        }

                        if (item.ItemTax != null)
                        {
                            foreach (var item1 in item.ItemTax)
                            {
                                MobileItemTaxInvoice ObjItemTax = new MobileItemTaxInvoice();
                                ObjItemTax.TaxId = item1.TaxId;
                                ObjItemTax.TaxName = item1.TaxName;
                                ObjItemTax.TaxValue = Convert.ToDouble(item1.TaxValue);
                                ObjItemTax.ItemId = itemsDetail.ItemId;
                                ObjItemTax.IsActive = true;
                                ObjItemTax.InvoiceId = invoiceDetail.Id;
                                ObjItemTax.Percentage = item1.Percentage;
                                ObjItemTax.IsCheck = item1.IsCheck;
                                db.MobileItemTaxInvoice.Add(ObjItemTax);
                                db.SaveChanges();
                            }
                        }
                    }
                }
                // Attachments are handled only when the request carries a reference id and this
                // invoice has no undeleted attachment with that id yet. Once an edit has linked
                // them, a repeated edit skips this step.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                {
                    if (db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == invoiceDetail.Id && x.IsDelete == false).Count() <= 0)
                    {
                        // The parent is found by Parent_InvoiceNumber among invoices that are
                        // neither deleted nor cancelled. FirstOrDefault on the selected int gives
                        // 0 when none matches, which skips the whole step.
                        int parent_invoiceID = db.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetail.Parent_InvoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false).Select(x => x.Id).FirstOrDefault();
                        if (parent_invoiceID > 0)
                        {
                            //Copy Invoice
                            var getattachmentlist = db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID
                                                                        && x.InvoiceId == parent_invoiceID && x.IsDelete == false).ToList();
                            if (getattachmentlist != null && getattachmentlist.Count > 0)
                            {
                                // The parent's undeleted attachments are added again as rows owned
                                // by this invoice, taking this invoice's creator and creation
                                // date. The path built below depends only on reference id and file
                                // name, so the copies point at the same stored file as the
                                // parent's rows.
                                InvoiceAttachments attachment_info = new InvoiceAttachments();
                                foreach (var item in getattachmentlist)
                                {
                                    attachment_info.InvoiceId = invoiceDetail.Id;
                                    attachment_info.CreatedBy = invoiceDetail.CreatedBy;
                                    attachment_info.FileName = item.FileName;
                                    attachment_info.FileSize = item.FileSize;
                                    attachment_info.CreatedDate = invoiceDetail.CreatedDate;
                                    attachment_info.IsDelete = false;
                                    attachment_info.ReferenceId = invoiceDetailRequest.ReferenceID;
                                    db.InvoiceAttachments.Add(attachment_info);
                                    db.SaveChanges();
                                }
                                // FilePathUrl is BucketPath from app settings, then
                                // InvoiceAttachment/, the reference id and the file name: a
                                // BucketPath of X/ with reference R and file f.pdf gives
                                // X/InvoiceAttachment/R/f.pdf. The descriptors are projected from
                                // the parent's rows.
                                string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                                string subDirectory = "InvoiceAttachment";
                                Objdetail.invoiceDetailAttachments = getattachmentlist.Select(x => new InvoiceDetailAttachments
                                {
                                    FileName = x.FileName,
                                    Id = x.Id,
                                    ReferenceId = x.ReferenceId,
                                    FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName,
                                    InvoiceId = x.InvoiceId,
                                }).ToList();
                            }
                            else
                            {
                                //Copy Recurring Invoice
                                var getrecurringattachmentlist = db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID
                                                                            && x.InvoiceId == null && x.IsDelete == false).ToList();
                                // When the parent has no such attachments, rows with this
                                // reference id and no owning invoice are claimed in place by
                                // setting their InvoiceId and CreatedBy, instead of being copied.
                                if (getrecurringattachmentlist != null && getrecurringattachmentlist.Count > 0)
                                {
                                    foreach (var item in getrecurringattachmentlist)
                                    {
                                        item.InvoiceId = invoiceDetail.Id;
                                        item.CreatedBy = invoiceDetail.CreatedBy;
                                        db.SaveChanges();
                                    }

                                    string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                                    string subDirectory = "InvoiceAttachment";
                                    Objdetail.invoiceDetailAttachments = getrecurringattachmentlist.Select(x => new InvoiceDetailAttachments
                                    {
                                        FileName = x.FileName,
                                        Id = x.Id,
                                        ReferenceId = x.ReferenceId,
                                        FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName,
                                        InvoiceId = x.InvoiceId,
                                    }).ToList();
                                }
                            }
                        }
                    }
                }
                // Commits only a transaction this method began; when the caller owns one, nothing
                // is committed here and the changes stay in the caller's transaction.
                if (transaction != null)
                    transaction.Commit();
            }
            catch
            {
                // Rolls back only a transaction started here, then rethrows the original
                // exception; with a caller-owned transaction, the rollback decision is left to the
                // caller.
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            finally
            {
                // Disposal releases the transaction object whether the method committed, rolled
                // back or threw.
                if (transaction != null)
                    transaction.Dispose();
            }
        }
    }
}
