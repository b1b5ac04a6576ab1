/*
 * Creates the next invoice in a recurring series from a parent invoice and returns what was saved.
 * The new invoice takes its content from the request and its owner, creator and parent link from
 * the parent invoice. Its issue date, due date and status follow from the request's recurring
 * schedule. The invoice row is saved first so its generated Id can key every dependent row: copied
 * attachments, payment-method flags, recurring history, reminders, order discounts, and items with
 * their modifiers, discounts and taxes. Inventory and modifier stock are reduced as items are
 * written, and the invoice is sent only when the schedule or send settings call for it. All writes
 * share the caller's context, inside a transaction this method opens only if none is already
 * active.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Web;
using MobileApp.Business;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.Entity;
using System.Data;
using log4net;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Needs a context that is usable and may already be inside a transaction. Returns the
        /// response from GenerateInvoiceResponse when that ran, otherwise a fresh one, with
        /// ResponseData always replaced by the data built here. Any exception is logged and
        /// rethrown, never swallowed.
        /// </summary>
        public CreateInvoiceResponse SaveFirstRecurring(
          string invoiceNumberStr,
          CreateInvoiceRequest invoiceDetailRequest,
          InvoiceDetails ParentInvoiceDetails,
          MerchantInfo objMerchantInfo,
          int Parent_UserId,
          MobileApp_Entities databaseEntities)
        {
            CreateInvoiceResponse createInvoiceResponse = new CreateInvoiceResponse();
            CreateInvoiceResponseData responseData = new CreateInvoiceResponseData();
            MobileItemsDetails mobileItemsDetails = new MobileItemsDetails();
            InvoiceDetails invoiceDetail = new InvoiceDetails();
            InvoiceReminders invoiceReminder = new InvoiceReminders();
            AllowedPaymentMethod allowedPaymentMethodEntry = new AllowedPaymentMethod();
            int merchantUserId = 0;
            int recurringId = 0;
            string appName = string.Empty;
            string invoiceLanguage = string.Empty;
            // Base URL for invoices sent manually; the Base64 form of the invoice number is
            // appended to it near the end.
            string mobileInvoiceUrl = ConfigurationManager.AppSettings["MobileInvoiceURL"];
            // Stays null when the caller already has a transaction open, so commit, rollback and
            // dispose below all leave the caller's transaction alone.
            DbContextTransaction transaction = null;
            try
            {
                // Opens a transaction only when none is active, so this method can run alone or
                // inside a larger unit of work the caller commits.
                if (databaseEntities.Database.CurrentTransaction == null)
                    transaction = databaseEntities.Database.BeginTransaction();
                merchantUserId = objMerchantInfo.UserId;
                appName = invoiceDetailRequest.AppName;
                invoiceLanguage = GetUserLanguage(Convert.ToInt32(ParentInvoiceDetails.UserId), Convert.ToBoolean(ParentInvoiceDetails.IsSubUser));
                // SetInvoiceData supplies the fields taken from the request. The assignments after
                // it override ownership, amounts, status and flags for this child invoice.
                invoiceDetail = GenericHandler.SetInvoiceData(invoiceDetailRequest);
                invoiceDetail.InvoiceNumber = invoiceNumberStr;
                invoiceDetail.CountryCode = objMerchantInfo.CountryCode;
                invoiceDetail.MerchantId = objMerchantInfo.MerchantId;
                // Creator and owner come from the parent invoice, not from the merchant user, so
                // the child is attributed to whoever owns the series.
                invoiceDetail.CreatedBy = Convert.ToString(ParentInvoiceDetails.UserId);
                invoiceDetail.CreatedDate = new DateTime?(DateTime.UtcNow);
                invoiceDetail.ModifiedDate = new DateTime?(DateTime.UtcNow);
                invoiceDetail.UserId = ParentInvoiceDetails.UserId;
                invoiceDetail.IsSubUser = ParentInvoiceDetails.IsSubUser;
                // PaidAmount starts equal to the request total while TotalAmountPaid is false and
                // the status is Due.
                invoiceDetail.PaidAmount = new Decimal?(Convert.ToDecimal(invoiceDetailRequest.TotalAmount));
                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                invoiceDetail.TotalAmountPaid = false;
                invoiceDetail.IsSplitPayment = false;
                invoiceDetail.IsRetail = new bool?(true);
                invoiceDetail.Parent_UserID = Parent_UserId;
                invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                invoiceDetail.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                // This language is the one passed to GenerateInvoiceResponse, and it is chosen
                // only from the request's IsSpanishLanguage flag.
                invoiceLanguage = SetInvoiceLanguage(invoiceDetailRequest.IsSpanishLanguage);
                // The child itself is stored as a non-recurring invoice. Schedule handling below
                // is driven by the request's IsRecurringPayment flag, and Parent_InvoiceNumber
                // ties the child back to its series.
                invoiceDetail.IsRecurringPayment = false;
                invoiceDetail.Parent_InvoiceNumber = ParentInvoiceDetails.InvoiceNumber;
                // Handles a start later than "Immediately": the invoice is marked Recurring and
                // stays unsent until its start date.
                if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null && !invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                {
                    invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                    if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.Start))
                    {
                        // Start must match "MM/dd/yyyy" exactly, or ParseExact throws and the
                        // whole save rolls back. A null provider means the current culture.
                        DateTime startDate = DateTime.ParseExact(invoiceDetailRequest.RecurringSchedule.Start, "MM/dd/yyyy", (IFormatProvider)null);
                        TimeSpan timeOfDay = DateTime.UtcNow.TimeOfDay;
                        // The issue time is the start date plus the current UTC time of day, so a
                        // future invoice keeps the same clock time as its creation.
                        DateTime issueDateTime = startDate + timeOfDay;
                        invoiceDetail.IssueDate = new DateTime?(issueDateTime);
                        // Turns the start date into a day count stored in SendInvoice. A start
                        // five days after today gives "5", and a start of today gives "0". That
                        // count later becomes the Days of the AfterIssueDate reminder and holds
                        // back immediate sending.
                        invoiceDetailRequest.SendInvoice = Convert.ToString((issueDateTime.Date - DateTime.UtcNow.Date).Days);
                    }
                }
                // With an "Immediately" start, the invoice is Due now and issued at the current
                // UTC time. SendInvoice is left as the client sent it.
                if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                {
                    invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                    invoiceDetail.IssueDate = new DateTime?(DateTime.UtcNow);
                }
                // The due date is the issue date plus EachInvoiceDue days, falling back to now
                // when no issue date was set (a blank Start). For example, EachInvoiceDue 30 with
                // the issue date now gives a due date 30 days from now.
                if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null)
                {
                    int eachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                    InvoiceDetails invoiceDetails = invoiceDetail;
                    DateTime? issueDate = invoiceDetail.IssueDate;
                    DateTime dateTime = issueDate ?? DateTime.UtcNow;
                    double dueDays = (double)eachInvoiceDue;
                    DateTime? dueDate = new DateTime?(dateTime.AddDays(dueDays));
                    invoiceDetails.DueDate = dueDate;
                }
                // Joins email and phone recipients into one comma-separated string in request
                // order. Empty values and other types are skipped. An Email "A" followed by a
                // Phone "B" gives "A,B". The first kept value starts the string because appending
                // to a null string yields just that value.
                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                {
                    foreach (AdditionalRecipient additionalRecipient in invoiceDetailRequest.AdditionalRecipients)
                    {
                        if (additionalRecipient.Type == "Email")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(additionalRecipient.Value))
                                    invoiceDetail.AdditionalRecipients += additionalRecipient.Value;
                            }
                            else if (!string.IsNullOrEmpty(additionalRecipient.Value))
                            {
                                InvoiceDetails invoiceDetails = invoiceDetail;
                                invoiceDetails.AdditionalRecipients = invoiceDetails.AdditionalRecipients + "," + additionalRecipient.Value;
                            }
                        }
                        else if (additionalRecipient.Type == "Phone")
                        {
                            if (invoiceDetail.AdditionalRecipients == null)
                            {
                                if (!string.IsNullOrEmpty(additionalRecipient.Value))
                                    invoiceDetail.AdditionalRecipients += additionalRecipient.Value;
                            }
                            else if (!string.IsNullOrEmpty(additionalRecipient.Value))
                            {
                                InvoiceDetails invoiceDetails = invoiceDetail;
                                invoiceDetails.AdditionalRecipients = invoiceDetails.AdditionalRecipients + "," + additionalRecipient.Value;
                            }
                        }
                    }
                }
                // Saving here generates invoiceDetail.Id. Every dependent row below uses it as its
                // foreign key, so this save must come first.
                databaseEntities.InvoiceDetails.Add(invoiceDetail);
                databaseEntities.SaveChanges();
                // Updates the stored customer's email and mobile number from the request. A
                // CustomerId with no matching row is skipped without error.
                if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                {
                    tbl_CustomerInformation customerInformation = databaseEntities.tbl_CustomerInformation.Where<tbl_CustomerInformation>((Expression<Func<tbl_CustomerInformation, bool>>)(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId)).FirstOrDefault<tbl_CustomerInformation>();
                    if (customerInformation != null)
                    {
                        customerInformation.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                        customerInformation.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                        databaseEntities.SaveChanges();
                    }
                }
                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                {
                    // Selects the parent invoice's attachments that carry the request's
                    // ReferenceID and are not deleted. File name and size are written against the
                    // new invoice id under the same ReferenceID, so the URL built later points to
                    // the parent's stored files.
                    List<InvoiceAttachments> parentAttachments = databaseEntities.InvoiceAttachments.Where<InvoiceAttachments>((Expression<Func<InvoiceAttachments, bool>>)(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.InvoiceId == (int?)ParentInvoiceDetails.Id && x.IsDelete == (bool?)false)).ToList<InvoiceAttachments>();
                    InvoiceAttachments attachment = new InvoiceAttachments();
                    if (parentAttachments != null && parentAttachments.Count > 0)
                    {
                        foreach (InvoiceAttachments invoiceAttachments in parentAttachments)
                        {
                            attachment.InvoiceId = new int?(invoiceDetail.Id);
                            attachment.CreatedBy = invoiceDetail.CreatedBy;
                            attachment.FileName = invoiceAttachments.FileName;
                            attachment.FileSize = invoiceAttachments.FileSize;
                            attachment.CreatedDate = invoiceDetail.CreatedDate;
                            attachment.IsDelete = new bool?(false);
                            attachment.ReferenceId = invoiceDetailRequest.ReferenceID;
                            databaseEntities.InvoiceAttachments.Add(attachment);
                            databaseEntities.SaveChanges();
                        }
                    }
                }
                // Every invoice gets a payment-method row. It is saved first, even with no flags
                // set, so it has an Id before any flags are applied.
                allowedPaymentMethodEntry.InvoiceId = new int?(invoiceDetail.Id);
                databaseEntities.AllowedPaymentMethod.Add(allowedPaymentMethodEntry);
                databaseEntities.SaveChanges();
                if (invoiceDetailRequest.AllowedPaymentMethod != null)
                {
                    // Find returns the entity already tracked by the context, so the flags set in
                    // the loop are the ones saved after it.
                    AllowedPaymentMethod allowedPaymentMethod = databaseEntities.AllowedPaymentMethod.Find(allowedPaymentMethodEntry.Id);
                    for (int index = 0; index < invoiceDetailRequest.AllowedPaymentMethod.Length; ++index)
                    {
                        // Maps numeric codes to flags: 1 ACH, 2 card, 3 Apple Pay, 4 Google Pay, 5
                        // Samsung Pay, 6 wallet, 7 gift card. Other numbers are ignored,
                        // duplicates have no further effect, and a value Convert.ToInt32 cannot
                        // convert throws and rolls back.
                        switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[index]))
                        {
                            case 1:
                                allowedPaymentMethod.IsACH = true;
                                continue;
                            case 2:
                                allowedPaymentMethod.IsCardTransaction = true;
                                continue;
                            case 3:
                                allowedPaymentMethod.IsApplePay = true;
                                continue;
                            case 4:
                                allowedPaymentMethod.IsGooglePay = true;
                                continue;
                            case 5:
                                allowedPaymentMethod.IsSamsungPay = true;
                                continue;
                            case 6:
                                allowedPaymentMethod.IsWalletPay = true;
                                continue;
                            case 7:
                                allowedPaymentMethod.IsGiftCardPay = true;
                                continue;
                            default:
                                continue;
                        }
                    }
                    databaseEntities.SaveChanges();
                }
                // Finds the recurring schedule of the parent invoice. FirstOrDefault over an int
                // gives 0 when none exists, so a history entry is written only for a parent that
                // has a schedule.
                recurringId = databaseEntities.RecurringSchedule.Where<RecurringSchedule>((Expression<Func<RecurringSchedule, bool>>)(x => x.InvoiceID == ParentInvoiceDetails.Id)).Select<RecurringSchedule, int>((Expression<Func<RecurringSchedule, int>>)(x => x.RecurringID)).FirstOrDefault<int>();
                if (recurringId > 0)
                {
                    // The history entry records this child's number and due date against the
                    // schedule, marking one more occurrence of the series.
                    RecurringHistory recurringHistory = new RecurringHistory()
                    {
                        InvoiceNumber = invoiceNumberStr,
                        DueDate = invoiceDetail.DueDate,
                        IsActive = true,
                        CreatedOn = DateTime.UtcNow,
                        RecurringID = recurringId
                    };
                    databaseEntities.RecurringHistory.Add(recurringHistory);
                    databaseEntities.SaveChanges();
                }
                if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                {
                    // Reminder fields come from the request, the link is to the new invoice, and
                    // CreatedBy is the merchant's user id rather than the invoice owner.
                    foreach (Reminders reminder in invoiceDetailRequest.Reminders)
                    {
                        invoiceReminder.InvoiceID = invoiceDetail.Id;
                        invoiceReminder.ReminderType = reminder.ReminderType;
                        invoiceReminder.Message = reminder.Message;
                        invoiceReminder.CreatedBy = new int?(merchantUserId);
                        invoiceReminder.IsActive = new bool?(true);
                        invoiceReminder.Days = reminder.Days;
                        invoiceReminder.Type = reminder.Type;
                        databaseEntities.InvoiceReminders.Add(invoiceReminder);
                        databaseEntities.SaveChanges();
                    }
                }
                // A SendInvoice other than "Immediately" is read as a delay in days. It may come
                // from the client or from the start-date calculation above. It must be numeric, or
                // Convert.ToInt32 throws and the save rolls back.
                if (invoiceDetailRequest.SendInvoice != null && !string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                {
                    invoiceReminder = new InvoiceReminders();
                    invoiceReminder.InvoiceID = invoiceDetail.Id;
                    // The AfterIssueDate reminder of type "Invoice" carries that delay in Days,
                    // for the invoice to be sent later instead of at once.
                    invoiceReminder.ReminderType = "AfterIssueDate";
                    invoiceReminder.CreatedBy = new int?(merchantUserId);
                    invoiceReminder.CreatedOn = new DateTime?(DateTime.UtcNow);
                    invoiceReminder.IsActive = new bool?(true);
                    invoiceReminder.Days = Convert.ToInt32(invoiceDetailRequest.SendInvoice);
                    invoiceReminder.Type = "Invoice";
                    invoiceReminder.SendInvoice = invoiceDetailRequest.SendInvoice;
                    databaseEntities.InvoiceReminders.Add(invoiceReminder);
                    databaseEntities.SaveChanges();
                }
                if (invoiceDetailRequest.OrderDiscounts != null)
                {
                    // Order-level discounts are stored one row per request entry against the new
                    // invoice, with the values passed through unchanged.
                    foreach (OrderDiscount orderDiscount in invoiceDetailRequest.OrderDiscounts)
                    {
                        MobileOrderDiscount mobileOrderDiscount = new MobileOrderDiscount()
                        {
                            Discount = orderDiscount.Discount,
                            Price = orderDiscount.Price,
                            InvoiceId = new int?(invoiceDetail.Id),
                            amount = orderDiscount.Amount,
                            dollarOrPercent = orderDiscount.DollarOrPercent,
                            CustomDiscount = orderDiscount.CustomDiscount
                        };
                        databaseEntities.MobileOrderDiscount.Add(mobileOrderDiscount);
                        databaseEntities.SaveChanges();
                    }
                }
                if (invoiceDetailRequest.Items != null)
                {
                    // For each item, missing category and name become empty strings and missing
                    // numbers become 0. LeftQuantityAfterRefund starts equal to the ordered
                    // quantity.
                    foreach (Items item in invoiceDetailRequest.Items)
                    {
                        mobileItemsDetails.InvoiceId = new int?(invoiceDetail.Id);
                        mobileItemsDetails.InventoryID = new int?(item.ItemId);
                        mobileItemsDetails.IsInventoryItem = item.IsInventoryItem;
                        mobileItemsDetails.Category = item.Category == null ? string.Empty : item.Category;
                        mobileItemsDetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                        mobileItemsDetails.Quantity = !item.Quantity.HasValue ? new int?(0) : item.Quantity;
                        mobileItemsDetails.LeftQuantityAfterRefund = !item.Quantity.HasValue ? new int?(0) : item.Quantity;
                        mobileItemsDetails.Amount = !item.Amount.HasValue ? new double?(0.0) : item.Amount;
                        mobileItemsDetails.IsActive = new bool?(true);
                        mobileItemsDetails.CreatedDate = new DateTime?(DateTime.Now);
                        mobileItemsDetails.Discount = new Decimal?(!item.Discount.HasValue ? 0M : Convert.ToDecimal(item.Discount));
                        mobileItemsDetails.IsSplitItemPayment = item.IsSplitItemPayment;
                        mobileItemsDetails.IsDefaultTax = item.IsDefaultTax;
                        mobileItemsDetails.IsTaxable = item.IsTaxable;
                        mobileItemsDetails.FoodAmount = !item.FoodAmount.HasValue ? new double?(0.0) : item.FoodAmount;
                        mobileItemsDetails.ItemTaxAmount = !item.ItemTaxAmount.HasValue ? new double?(0.0) : item.ItemTaxAmount;
                        mobileItemsDetails.ItemODAmount = !item.ItemODAmount.HasValue ? new double?(0.0) : item.ItemODAmount;
                        databaseEntities.MobileItemsDetails.Add(mobileItemsDetails);
                        // Saving here generates mobileItemsDetails.ItemId, which the stock call
                        // and the modifier, discount and tax rows for this item all use.
                        databaseEntities.SaveChanges();
                        if (mobileItemsDetails.IsInventoryItem)
                        {
                            int? inventoryId = mobileItemsDetails.InventoryID;
                            // Stock is reduced only for inventory items with a positive inventory
                            // id and a name other than "gift card", compared case-insensitively.
                            // After each deduction the reorder level for that item is checked.
                            if (inventoryId.HasValue && inventoryId.Value > 0 && mobileItemsDetails.ItemName.ToLower() != "gift card")
                            {
                                BLQuantityManagement quantitymanage = this.blQuantitymanage;
                                int itemId = mobileItemsDetails.InventoryID ?? 0;
                                int quantity = mobileItemsDetails.Quantity ?? 0;
                                quantitymanage.MinusInventoryItemStock(itemId, quantity, mobileItemsDetails.ItemId, "MobileItemsDetails", databaseEntities);
                                int inventoryItemId = mobileItemsDetails.InventoryID ?? 0;
                                ChkInventoryReorderQuantityLevel(inventoryItemId, merchantUserId, databaseEntities);
                            }
                        }
                        if (item.Modifiers != null)
                        {
                            // Each modifier is saved before its stock is reduced, because
                            // MinusModifierStock receives the new row's ID. A null ModifierID
                            // becomes 0 in both the stock call and the reorder check.
                            foreach (ItemModifier modifier in item.Modifiers)
                            {
                                MobileItemModifier itemEntity = new MobileItemModifier();
                                itemEntity.ModifierID = modifier.ModifierID;
                                itemEntity.Price = modifier.Price;
                                itemEntity.Modifier = modifier.Modifier;
                                itemEntity.ItemId = new int?(mobileItemsDetails.ItemId);
                                itemEntity.Quantity = modifier.Quantity;
                                itemEntity.InvoiceId = new int?(invoiceDetail.Id);
                                databaseEntities.MobileItemModifier.Add(itemEntity);
                                databaseEntities.SaveChanges();
                                if (itemEntity != null)
                                {
                                    this.blQuantitymanage.MinusModifierStock(Convert.ToInt32(itemEntity.ModifierID), itemEntity.Quantity, itemEntity.ID, "MobileItemModifier", databaseEntities);
                                    int modifierId = itemEntity.ModifierID ?? 0;
                                    ChkModifierReorderQuantityLevel(modifierId, merchantUserId, databaseEntities);
                                }
                            }
                        }
                        if (item.ItemDiscounts != null)
                        {
                            // Item discounts are linked to both the saved item row and the
                            // invoice, keeping the client's discount ID and IsCheck state.
                            foreach (ItemDiscount itemDiscount in item.ItemDiscounts)
                            {
                                MobileItemDiscount mobileItemDiscount = new MobileItemDiscount()
                                {
                                    Discount = itemDiscount.Discount,
                                    Price = itemDiscount.Price,
                                    ItemId = new int?(mobileItemsDetails.ItemId),
                                    InvoiceId = new int?(invoiceDetail.Id),
                                    amount = itemDiscount.Amount,
                                    dollarOrPercent = itemDiscount.DollarOrPercent,
                                    CustomDiscount = itemDiscount.CustomDiscount,
                                    IsCheck = itemDiscount.IsCheck,
                                    DiscountID = itemDiscount.ID
                                };
                                databaseEntities.MobileItemDiscount.Add(mobileItemDiscount);
                                databaseEntities.SaveChanges();
                            }
                        }
                        if (item.ItemTax != null)
                        {
                            foreach (ItemTax itemTax in item.ItemTax)
                            {
                                MobileItemTaxInvoice mobileItemTax = new MobileItemTaxInvoice()
                                {
                                    TaxId = itemTax.TaxId,
                                    TaxName = itemTax.TaxName,
                                    TaxValue = new double?(Convert.ToDouble(itemTax.TaxValue)),
                                    ItemId = new int?(mobileItemsDetails.ItemId),
                                    IsActive = new bool?(true),
                                    InvoiceId = new int?(invoiceDetail.Id),
                                    Percentage = itemTax.Percentage,
                                    IsCheck = itemTax.IsCheck
                                };
                                databaseEntities.MobileItemTaxInvoice.Add(mobileItemTax);
                                databaseEntities.SaveChanges();
                            }
                        }
                    }
                }
                // Reads back every attachment now stored for the new invoice, including the ones
                // written from the parent above.
                List<InvoiceAttachments> invoiceAttachmentList = databaseEntities.InvoiceAttachments.Where<InvoiceAttachments>((Expression<Func<InvoiceAttachments, bool>>)(x => x.InvoiceId == (int?)invoiceDetail.Id)).ToList<InvoiceAttachments>();
                if (invoiceAttachmentList.Count > 0)
                {
                    string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                    string subDirectory = "InvoiceAttachment";
                    // Each URL is BucketPath + "InvoiceAttachment/" + ReferenceId + "/" +
                    // FileName. No slash is added after BucketPath, so "B/" with reference "R1"
                    // and file "f.pdf" gives "B/InvoiceAttachment/R1/f.pdf".
                    responseData.invoiceDetailAttachments = invoiceAttachmentList.Select<InvoiceAttachments, InvoiceDetailAttachments>((Func<InvoiceAttachments, InvoiceDetailAttachments>)(x => new InvoiceDetailAttachments()
                    {
                        FileName = x.FileName,
                        Id = x.Id,
                        ReferenceId = x.ReferenceId,
                        InvoiceId = x.InvoiceId,
                        FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName
                    })).ToList<InvoiceDetailAttachments>();
                }
                // The response echoes the request's collections as they were sent, and takes
                // status, ids, amounts and dates from the saved invoice.
                responseData.CustomerInfo = invoiceDetailRequest.CustomerInfo;
                responseData.MerchantInfo = objMerchantInfo;
                responseData.Items = invoiceDetailRequest.Items;
                responseData.Reminders = invoiceDetailRequest.Reminders;
                responseData.RecurringSchedule = invoiceDetailRequest.RecurringSchedule;
                responseData.AdditionalRecipients = invoiceDetailRequest.AdditionalRecipients;
                responseData.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                responseData.AllowedPaymentMethod = invoiceDetailRequest.AllowedPaymentMethod;
                responseData.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                responseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                responseData.PaymentStatus = invoiceDetail.PaymentStatus;
                responseData.IsReminder = invoiceDetail.IsReminder ?? false;
                responseData.IsShippingAddress = invoiceDetail.IsShippingAddress ?? false;
                responseData.AllowTip = invoiceDetail.AllowTip ?? false;
                responseData.InvoiceMessage = invoiceDetail.InvoiceMessage;
                responseData.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                responseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                responseData.Id = invoiceDetail.Id;
                responseData.IsRetail = invoiceDetail.IsRetail;
                responseData.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                responseData.Language = invoiceDetail.M_Language;
                responseData.Latitude = invoiceDetail.Latitude;
                responseData.Longitude = invoiceDetail.Longitude;
                responseData.TenderType = invoiceDetail.TenderType;
                responseData.UserId = invoiceDetail.UserId ?? 0;
                responseData.SendVia = invoiceDetail.SendVia;
                responseData.SubTotalAmount = new double?(Convert.ToDouble(invoiceDetail.SubTotalAmount));
                responseData.TotalAmount = new double?(Convert.ToDouble(invoiceDetail.TotalAmount));
                responseData.TaxAmount = invoiceDetail.TaxAmount;
                responseData.TaxPercentage = invoiceDetail.TaxPercentage;
                // Convert.ToString of a null date gives an empty string, so an invoice without a
                // due or end date reports "".
                responseData.DueDate = Convert.ToString(invoiceDetail.DueDate);
                responseData.IsRecurringPayment = invoiceDetail.IsRecurringPayment;
                responseData.RecurringEndDate = Convert.ToString(invoiceDetail.RecurringEndDate);
                responseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                responseData.IsDraft = invoiceDetail.IsDraft;
                responseData.Discount = Convert.ToDouble(invoiceDetail.Discount);
                responseData.Parent_InvoiceNumber = ParentInvoiceDetails.InvoiceNumber;
                responseData.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                // Drafts are never sent. A recurring request is sent now only when its start is
                // "Immediately", since a later start is covered by the delayed reminder. A
                // non-recurring invoice is sent when SendVia is set to anything other than
                // "manually" and SendInvoice is blank or "Immediately". A numeric delay leaves it
                // unsent.
                if (!invoiceDetail.IsDraft)
                {
                    if (invoiceDetailRequest.IsRecurringPayment)
                    {
                        if (invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                        {
                            // GenerateInvoiceResponse does the sending, and its result becomes the
                            // returned object. Only its ReceiptURL is copied into the local
                            // response data, which replaces its ResponseData at the end.
                            createInvoiceResponse = this.GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, objMerchantInfo, invoiceDetailRequest.Items, responseData.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, invoiceLanguage, appName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                            if (createInvoiceResponse.ResponseData != null)
                                responseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                        }
                    }
                    else if (invoiceDetail.SendVia != null && !invoiceDetail.SendVia.ToLower().Equals("manually"))
                    {
                        if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                        {
                            if (invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                            {
                                createInvoiceResponse = this.GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, objMerchantInfo, invoiceDetailRequest.Items, responseData.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, invoiceLanguage, appName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                if (createInvoiceResponse.ResponseData != null)
                                    responseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                            }
                        }
                        else
                        {
                            createInvoiceResponse = this.GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, objMerchantInfo, invoiceDetailRequest.Items, responseData.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, invoiceLanguage, appName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                            if (createInvoiceResponse.ResponseData != null)
                                responseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                        }
                    }
                }
                // A manual invoice always gets a URL built from MobileInvoiceURL plus the Base64
                // of the invoice number's UTF-8 bytes. For example, "ABC" appends "QUJD". This
                // overrides any ReceiptURL set above.
                if (invoiceDetail.SendVia != null && invoiceDetail.SendVia.ToLower().Equals("manually"))
                {
                    string base64String = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
                    responseData.ReceiptURL = mobileInvoiceUrl + base64String;
                }
                // SendInvoice is reported after any rewrite into a day count, so a future-start
                // recurring invoice returns the number of days until its start.
                responseData.SendInvoice = invoiceDetailRequest.SendInvoice;
                responseData.InvoiceNumber = invoiceNumberStr;
                // Commits only a transaction this method opened. Under a caller's transaction
                // nothing is final until the caller commits.
                if (transaction != null)
                    transaction.Commit();
                // ResponseData is set only after a successful commit. Any other fields that
                // GenerateInvoiceResponse set on the returned object are kept.
                createInvoiceResponse.ResponseData = responseData;
            }
            catch (Exception ex)
            {
                // Logs the error, rolls back the transaction only if this method owns it, and
                // rethrows the original exception with its stack. Under a caller's transaction,
                // the rows already saved stay pending for the caller to handle.
                ErrorLogging.LogError(ex);
                if (transaction != null)
                    transaction.Rollback();
                throw;
            }
            finally
            {
                // Releases the owned transaction on every path, after either the commit or the
                // rollback above.
                if (transaction != null)
                    transaction.Dispose();
            }
            return createInvoiceResponse;
        }
    }
}
