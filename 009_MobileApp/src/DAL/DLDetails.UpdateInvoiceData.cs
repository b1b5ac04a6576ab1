/*
 * Applies an edit request to an invoice that has already been loaded, working through the database
 * context passed in and saving after almost every step. It first works out the invoice's payment
 * status and recipient list, then rewrites the allowed-payment flags, links uploaded attachments
 * and creates or updates the recurring schedule. It then clears the invoice's reminders and its
 * order-level and line-level rows (discounts, items, modifiers, item discounts, taxes), putting
 * inventory and modifier stock back before those rows are deleted. Each SaveChanges commits by
 * itself, so an exception partway through leaves the earlier steps stored, and the catch rethrows
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Business;
using System.Net.Http;
using System.Data.SqlClient;
using System.Data;
using MobileApp.Model;
using MobileApp.Utility;
using Dapper;
using Newtonsoft.Json;
using System.Web;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using static MobileApp.Model.InvoiceResponse;


namespace MobileApp.DAL
{
    public class DLDetails
    {
        #region Member Variables

        /// <summary>
        /// Used in the item and modifier clean-up below to add stock back before the rows that
        /// consumed it are deleted.
        /// </summary>
        Business.BLQuantityManagement blQuantitymanage;

        #endregion
        #region UpdateMethods
        /// <summary>
        /// Mutates the tracked invoiceDetail in place and writes related tables through db; nothing
        /// is returned. The request's InvoiceId is used for some lookups and invoiceDetail.Id for
        /// others, so callers should pass the entity that matches the request.
        /// </summary>
        public void UpdateInvoiceData(MobileApp_Entities db, InvoiceDetails invoiceDetail, CreateInvoiceRequest invoiceDetailRequest)
        {

            // Used only when the invoice has no AllowedPaymentMethod row yet; it is added as a new
            // row with no flags set from the request.
            AllowedPaymentMethod allowedpaymentMethod = new AllowedPaymentMethod();
            try
            {
                // A parent number is copied only when one is supplied, so an empty value in the
                // request leaves any stored parent number unchanged.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                {

                    invoiceDetail.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                }
                // The status blocks run in sequence and each later one overwrites the earlier
                // ones. For example, a recurring request with Start "Immediately" first sets Due,
                // but a SendInvoice value other than "Immediately" then changes it to Scheduled.
                if (invoiceDetailRequest.IsRecurringPayment == true)
                {
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        // Any recurring start other than the literal "Immediately" (compared
                        // case-sensitively) marks the invoice as Recurring, and "Immediately"
                        // marks it Due.
                        if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately") == false)
                            invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();

                        if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately") == true)
                            invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                    }
                }
                // A send-later value gives Scheduled and "Immediately" gives Due; an empty
                // SendInvoice leaves whatever status the recurring block set.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                {
                    if (invoiceDetailRequest.SendInvoice.Equals("Immediately") == false)
                        invoiceDetail.PaymentStatus = MessageLog.Scheduled.ToString();
                    if (invoiceDetailRequest.SendInvoice.Equals("Immediately") == true)
                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                }
                // This final rule wins for a recurring child invoice: it is Due once its issue
                // date is at or before the current UTC time, otherwise Recurring, whatever the
                // earlier blocks chose.
                if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetail.Parent_InvoiceNumber)) && invoiceDetailRequest.IsRecurringPayment == true)
                {
                    if (invoiceDetail.IssueDate <= DateTime.UtcNow)
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                    }
                    else
                    {
                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                    }

                }
                //save additionalreciepient
                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                {
                    // Reset first so the request's list replaces the stored recipients instead of
                    // adding to them.
                    invoiceDetail.AdditionalRecipients = null;
                    // Builds a comma-separated string from Email and Phone entries; other types
                    // and empty values are skipped. Entries Email "A", Phone "", Phone "B" give
                    // "A,B". Because null plus a string is that string, the first value gets no
                    // leading comma.
                    foreach (var additionalRecipients in invoiceDetailRequest.AdditionalRecipients)
                    {
                        // The Email and Phone branches do the same thing, so both kinds end up
                        // mixed in one list in request order.
                        if (additionalRecipients.Type == "Email")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(additionalRecipients.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + additionalRecipients.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(additionalRecipients.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + ',' + additionalRecipients.Value;
                                }
                            }
                        }
                        else if (additionalRecipients.Type == "Phone")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(additionalRecipients.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + additionalRecipients.Value;
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(additionalRecipients.Value))
                                {
                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + ',' + additionalRecipients.Value;
                                }
                            }
                        }

                    }
                }
                else
                {
                    // With no recipients in the request, the stored list is cleared on the row
                    // found by the request's InvoiceId and saved at once.
                    MobileApp.Utility.Logger.Log("UpdateInvoice AdditionalRecipientId:" + invoiceDetailRequest.InvoiceId);
                    db.InvoiceDetails.Where(x => x.Id == invoiceDetailRequest.InvoiceId).FirstOrDefault().AdditionalRecipients = null; ;
                    db.SaveChanges();
                }

                // Stores the status, parent number and recipient changes made on invoiceDetail
                // above.
                db.SaveChanges();

                // At most one flags row per invoice is expected; FirstOrDefault picks the first
                // match if there are more.
                AllowedPaymentMethod invoiceAllowedPaymentMethod = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                if (invoiceAllowedPaymentMethod != null)
                {
                    // Every flag is cleared and saved before the request's list is applied, so any
                    // method left out of the request ends up disabled.
                    invoiceAllowedPaymentMethod.IsACH = false;
                    invoiceAllowedPaymentMethod.IsCardTransaction = false;
                    invoiceAllowedPaymentMethod.IsApplePay = false;
                    invoiceAllowedPaymentMethod.IsGooglePay = false;
                    invoiceAllowedPaymentMethod.IsSamsungPay = false;
                    invoiceAllowedPaymentMethod.IsWalletPay = false;
                    invoiceAllowedPaymentMethod.IsGiftCardPay = false;
                    db.SaveChanges();
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        // Each entry is converted to an int and matched against the PaymentMethod
                        // enum values. Unknown codes are ignored, and repeated codes just set the
                        // same flag again. An entry that Convert.ToInt32 cannot convert throws.
                        for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                        {
                            int s = Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]);
                            switch (s)
                            {
                                case (int)MobileApp.Utility.PaymentMethod.ACH:
                                    invoiceAllowedPaymentMethod.IsACH = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.CardTransaction:
                                    invoiceAllowedPaymentMethod.IsCardTransaction = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.Applepay:
                                    invoiceAllowedPaymentMethod.IsApplePay = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.Googlepay:
                                    invoiceAllowedPaymentMethod.IsGooglePay = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.Samsungpay:
                                    invoiceAllowedPaymentMethod.IsSamsungPay = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.Walletpay:
                                    invoiceAllowedPaymentMethod.IsWalletPay = true;
                                    break;
                                case (int)MobileApp.Utility.PaymentMethod.Giftcardpay:
                                    invoiceAllowedPaymentMethod.IsGiftCardPay = true;
                                    break;
                            }
                        }
                        // One save covers all the flags set in the loop.
                        db.SaveChanges();
                    }
                }
                else
                {
                    // The new row is saved first with only its InvoiceId set, then loaded again
                    // below so the flags can be set on it.
                    allowedpaymentMethod.InvoiceId = invoiceDetail.Id;
                    db.AllowedPaymentMethod.Add(allowedpaymentMethod);
                    db.SaveChanges();
                    // With no list in the request, the new row keeps its default flag values.
                    if (invoiceDetailRequest.AllowedPaymentMethod != null)
                    {
                        // Queries again by InvoiceId to get the row that was just inserted.
                        AllowedPaymentMethod alloedpaymentMethod = db.AllowedPaymentMethod.Where(x => x.InvoiceId == invoiceDetail.Id).FirstOrDefault();
                        if (alloedpaymentMethod != null)
                        {
                            for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                            {
                                int s = Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]);
                                switch (s)
                                {
                                    case (int)MobileApp.Utility.PaymentMethod.ACH:
                                        alloedpaymentMethod.IsACH = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.CardTransaction:
                                        alloedpaymentMethod.IsCardTransaction = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.Applepay:
                                        alloedpaymentMethod.IsApplePay = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.Googlepay:
                                        alloedpaymentMethod.IsGooglePay = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.Samsungpay:
                                        alloedpaymentMethod.IsSamsungPay = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.Walletpay:
                                        alloedpaymentMethod.IsWalletPay = true;
                                        break;
                                    case (int)MobileApp.Utility.PaymentMethod.Giftcardpay:
                                        alloedpaymentMethod.IsGiftCardPay = true;
                                        break;
                                }

                            }
                            // Saves the flags chosen for the newly created row.
                            db.SaveChanges();
                        }
                    }
                }

                // Attachments uploaded before the invoice existed share a ReferenceID and have no
                // InvoiceId. Linking happens only if at least one such unlinked, undeleted
                // attachment exists.
                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                {
                    if (db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == null && x.IsDelete == false).Count() > 0)
                    {
                        // Unlike the check above, this query does not require InvoiceId to be
                        // null, so every undeleted attachment with this ReferenceID, including any
                        // already linked, is moved to this invoice.
                        List<InvoiceAttachments> invoiceAttachments = db.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.IsDelete == false).ToList();
                        if (invoiceAttachments != null && invoiceAttachments.Count > 0)
                        {
                            foreach (var invattach in invoiceAttachments)
                            {
                                // Each attachment takes the invoice's creator as its CreatedBy and
                                // is saved one at a time.
                                invattach.InvoiceId = invoiceDetail.Id;
                                invattach.CreatedBy = invoiceDetail.CreatedBy;
                                db.SaveChanges();
                            }
                        }
                    }
                }

                // Runs only for recurring requests that include a schedule. Non-recurring requests
                // leave any existing schedule rows as they are.
                if (invoiceDetailRequest.IsRecurringPayment == true)
                {
                    if (invoiceDetailRequest.RecurringSchedule != null)
                    {
                        // For an immediate start, the schedule's Start stores the invoice issue
                        // date as MM/dd/yyyy text. For any other start, the request's Start string
                        // is copied as given.
                        if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                        {
                            // Looked up by the request's InvoiceId. The query does not filter on
                            // IsDelete, so rows deleted earlier are also picked up and revived
                            // below.
                            List<RecurringSchedule> recurringSchedulelist = db.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetailRequest.InvoiceId).ToList();
                            if (recurringSchedulelist.Count > 0)
                            {
                                // All matching schedule rows are overwritten with the same values
                                // and set active and not deleted, so several rows for one invoice
                                // end up identical.
                                foreach (var recurringScheduleinfo in recurringSchedulelist)
                                {
                                    recurringScheduleinfo.Start = (Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy"));
                                    recurringScheduleinfo.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                    recurringScheduleinfo.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                    recurringScheduleinfo.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                    recurringScheduleinfo.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                    recurringScheduleinfo.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    recurringScheduleinfo.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                    recurringScheduleinfo.InvoiceID = invoiceDetailRequest.InvoiceId;
                                    recurringScheduleinfo.IsActive = true;
                                    recurringScheduleinfo.IsDelete = false;
                                }
                                db.SaveChanges();
                            }
                            else
                            {
                                // With no existing schedule, a single active row is created and
                                // tied to invoiceDetail.Id.
                                RecurringSchedule recurringSchedule = new RecurringSchedule();
                                recurringSchedule.Start = (Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy"));
                                recurringSchedule.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                recurringSchedule.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                recurringSchedule.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                recurringSchedule.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                recurringSchedule.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                recurringSchedule.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                recurringSchedule.InvoiceID = invoiceDetail.Id;
                                recurringSchedule.IsActive = true;
                                recurringSchedule.IsDelete = false;
                                db.RecurringSchedule.Add(recurringSchedule);
                                db.SaveChanges();
                            }

                        }
                        else
                        {
                            // Same update-or-create logic as the immediate case, except that Start
                            // is copied from the request instead of being taken from the issue
                            // date.
                            List<RecurringSchedule> recurringSchedulelist = db.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetailRequest.InvoiceId).ToList();
                            if (recurringSchedulelist.Count > 0)
                            {
                                foreach (var recurringScheduleinfo in recurringSchedulelist)
                                {
                                    recurringScheduleinfo.Start = invoiceDetailRequest.RecurringSchedule.Start;
                                    recurringScheduleinfo.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                    recurringScheduleinfo.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                    recurringScheduleinfo.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                    recurringScheduleinfo.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                    recurringScheduleinfo.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    recurringScheduleinfo.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                    recurringScheduleinfo.InvoiceID = invoiceDetailRequest.InvoiceId;
                                    recurringScheduleinfo.IsActive = true;
                                    recurringScheduleinfo.IsDelete = false;
                                }
                                db.SaveChanges();
                            }
                            else
                            {
                                RecurringSchedule recurringSchedule = new RecurringSchedule();
                                recurringSchedule.Start = invoiceDetailRequest.RecurringSchedule.Start;
                                recurringSchedule.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                recurringSchedule.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                recurringSchedule.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                recurringSchedule.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                recurringSchedule.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                recurringSchedule.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                recurringSchedule.InvoiceID = invoiceDetail.Id;
                                recurringSchedule.IsActive = true;
                                recurringSchedule.IsDelete = false;
                                db.RecurringSchedule.Add(recurringSchedule);
                                db.SaveChanges();
                            }
                        }
                    }
                }
                // All reminders for the invoice are deleted, one save per row; this method adds
                // none back.
                List<InvoiceReminders> reminderslist = db.InvoiceReminders.Where(x => x.InvoiceID == invoiceDetail.Id).ToList();
                if (reminderslist != null && reminderslist.Count > 0)
                {
                    foreach (var remindersinfo in reminderslist)
                    {
                        db.Entry(remindersinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // The active history row for the invoice number gets the new due date, and its
                // CreatedOn is reset to the current UTC time.
                RecurringHistory recurringhist = db.RecurringHistory.Where(x => x.InvoiceNumber == invoiceDetail.InvoiceNumber && x.IsActive == true).FirstOrDefault();
                if (recurringhist != null)
                {
                    recurringhist.DueDate = invoiceDetail.DueDate;
                    recurringhist.CreatedOn = DateTime.UtcNow;
                    db.SaveChanges();
                }

                // Order-level discounts for the invoice are deleted row by row.
                List<MobileOrderDiscount> mobileOrderDiscount = db.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (mobileOrderDiscount != null && mobileOrderDiscount.Count > 0)
                {
                    foreach (var ordedisinfo in mobileOrderDiscount)
                    {
                        db.Entry(ordedisinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                }

                // Each line item is removed. Inventory items with a positive InventoryID have
                // their quantity (null counts as 0) returned to stock first, so the stock change
                // happens before the row that recorded it is gone.
                List<MobileItemsDetails> mobileItemsDetails = db.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (mobileItemsDetails != null && mobileItemsDetails.Count > 0)
                {
                    foreach (var mobileitmsdetinfo in mobileItemsDetails)
                    {
                        if (mobileitmsdetinfo.IsInventoryItem == true)
                        {
                            // Items whose name matches "gift card" in any letter case never have
                            // stock returned.
                            if (mobileitmsdetinfo.InventoryID > 0 && mobileitmsdetinfo.ItemName.ToLower() != "gift card")
                            {
                                // The "MobileItemsDetails" text names the source table for the
                                // stock call. db is passed so the stock change uses the same
                                // context as the deletions.
                                blQuantitymanage.AddInventoryItemStock((mobileitmsdetinfo.InventoryID ?? 0), (mobileitmsdetinfo.Quantity ?? 0), mobileitmsdetinfo.ItemId, "MobileItemsDetails", db);
                            }
                        }
                        db.Entry(mobileitmsdetinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();

                    }
                }
                // Modifier rows for the invoice are deleted, and each one's quantity is first
                // returned to the modifier's stock, keyed by ModifierID and the modifier row's ID.
                List<MobileItemModifier> mobileItemModifier = db.MobileItemModifier.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (mobileItemModifier != null && mobileItemModifier.Count > 0)
                {
                    foreach (var mobitmmodinfo in mobileItemModifier)
                    {
                        // The null check guards only the stock call. The row is marked deleted
                        // whether or not the call ran.
                        if (mobitmmodinfo != null)
                            blQuantitymanage.AddModiferStock(Convert.ToInt32(mobitmmodinfo.ModifierID), mobitmmodinfo.Quantity, mobitmmodinfo.ID, "MobileItemModifier", db);
                        db.Entry(mobitmmodinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // Item-level discounts for the invoice are deleted row by row.
                List<MobileItemDiscount> mobileItemDiscount = db.MobileItemDiscount.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (mobileItemDiscount != null && mobileItemDiscount.Count > 0)
                {
                    foreach (var mobitmdisinfo in mobileItemDiscount)
                    {
                        db.Entry(mobitmdisinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
                // Per-item tax rows are the last rows removed, so by the end of the method the
                // invoice has no line-level rows left in these tables.
                List<MobileItemTaxInvoice> mobileItemTaxInvoice = db.MobileItemTaxInvoice.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                if (mobileItemTaxInvoice != null && mobileItemTaxInvoice.Count > 0)
                {
                    foreach (var mobileitmtaxinfo in mobileItemTaxInvoice)
                    {
                        db.Entry(mobileitmtaxinfo).State = System.Data.Entity.EntityState.Deleted;
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // throw; rethrows the same exception with its original stack trace. Saves that
                // already ran stay committed.
                throw;
            }

        }
        #endregion
    }
}
