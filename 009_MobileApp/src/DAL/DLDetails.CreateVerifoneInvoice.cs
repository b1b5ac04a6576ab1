/*
 * Creates one invoice for a logged-in merchant or sub-user from a CreateInvoiceRequest and returns
 * a localized CreateInvoiceResponse. CreateVerifoneInvoice first resolves the owning merchant and
 * the user's language, checks the total and picks an invoice number. It then settles the payment
 * status and the issue and due dates in memory. Only after that does it open a database
 * transaction and write the invoice and its child rows (payment-method flags, recurring schedule,
 * reminders, discounts, items with modifiers, discounts and taxes, and attachment links), lowering
 * inventory stock as items are saved. After commit it builds the response and, depending on the
 * draft, recurring and send settings, calls GenerateInvoiceResponse. Every failure is logged and
 * reported through the response's status fields instead of being thrown.
 */
using MobileApp.Business;
using MobileApp.DAL;
using MobileApp.Model;
using MobileApp.Model.Common;
using MobileApp.Model.twilio;
using MobileApp.Utility;
using MobileApp.Utility.HttpRequestExtension;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region CreateInvoice

        /// <summary>
        /// Always returns a response and never lets an exception escape: StatusCode is
        /// statusCodeSuccess only when the whole path through the commit and response building
        /// completes, and statusCodeFailed otherwise. The request itself and its CustomerInfo must
        /// be non-null, because both are dereferenced without checks.
        /// </summary>
        public CreateInvoiceResponse CreateVerifoneInvoice(CreateInvoiceRequest invoiceDetailRequest)
        {
            // On some send paths this object is replaced wholesale by GenerateInvoiceResponse's
            // result. ResponseData, Status and StatusCode are then set again at the end, so only
            // the Message of that result survives.
            CreateInvoiceResponse createInvoiceResponse = new CreateInvoiceResponse();

            CreateInvoiceResponseData createInvoiceResponseData = new CreateInvoiceResponseData();

            InvoiceDetails invoiceDetail = new InvoiceDetails();

            InvoiceReminders invoiceReminders = new InvoiceReminders();

            MerchantInfo merchantInfo = new Model.MerchantInfo();

            MobileItemsDetails mobileItemsDetails = new MobileItemsDetails();

            // Inserted with default flag values before any flags are applied. The payment-method
            // loop later reloads it by Id and switches individual flags on.
            AllowedPaymentMethod allowedPaymentMethod = new AllowedPaymentMethod();


            // Base address for the receipt link built for invoices whose SendVia is "manually";
            // the Base64 form of the invoice number is appended to it.
            string MobileInvoiceUrl = ConfigurationManager.AppSettings["MobileInvoiceURL"];

            int merchantId = 0;
            // Collects the ItemId of every saved item line as a comma-separated string; for
            // example, lines with ids 5 and 9 yield "5,9".
            string ItemIds = string.Empty;

            string invoiceNumber = string.Empty;

            string AppName = invoiceDetailRequest.AppName;

            // Stays empty until a merchant row is found. Failures before that point, including the
            // invalidUser reply, therefore pass an empty language to GetResourceValue.
            string languageValue = string.Empty;
            // A null RecurringPaymentStatus is turned into an empty string so that the later
            // Equals comparison can run without a null check.
            string paymentStatus = invoiceDetailRequest.RecurringPaymentStatus == null ? string.Empty : invoiceDetailRequest.RecurringPaymentStatus;

            try
            {
                using (var context = new MobileApp_Entities())
                {
                    // Remains null until every check and date calculation has passed. The catch
                    // block relies on this to tell whether any database writes were started.
                    DbContextTransaction invoiceTransaction = null;
                    try
                    {
                        // Looks up the caller by login name and parent user id and keeps only the
                        // first row. No row means the user is unknown, and the method ends with
                        // invalidUser.
                        var getMerchantId = context.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                        if (!Object.Equals(getMerchantId, null))
                        {
                            // The language comes from the logged-in user's own id and sub-user
                            // flag, not from the merchant id that is resolved just below.
                            languageValue = GetUserLanguage(Convert.ToInt32(getMerchantId.UserId), Convert.ToBoolean(getMerchantId.IsSubUser));
                            List<InvoiceAttachments> invoiceAttachments;
                            // A sub-user acts on behalf of its parent, so stock, reminders and
                            // merchant details use the parent id. A regular user uses its own
                            // UserId, and a null UserId becomes 0.
                            if (Convert.ToBoolean(getMerchantId.IsSubUser) == true)
                                merchantId = Convert.ToInt32(getMerchantId.Parent_UserId);
                            else
                                merchantId = getMerchantId.UserId == null ? 0 : Convert.ToInt32(getMerchantId.UserId);

                            merchantInfo = GetMerchantDetails(merchantId, false);
                            if (invoiceDetailRequest.IsDraft == false)
                            {
                                // Only non-draft invoices must total more than zero; drafts may be
                                // saved with zero. This early return happens before the
                                // transaction exists, so nothing has been written.
                                if (invoiceDetailRequest.TotalAmount <= 0)
                                {
                                    createInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceTotalMust", languageValue);
                                    createInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    createInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", languageValue);
                                    return createInvoiceResponse;
                                }
                            }

                            // A number given by the caller is used as is. Otherwise a six-digit
                            // number is generated, and a CheckInvoiceAlreadyExists result of zero
                            // or more is treated as a clash that triggers a fresh draw.
                            if (string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                            {
                                invoiceNumber = Get6Digits();
                                bool isInvoiceExists = CheckInvoiceAlreadyExists(invoiceNumber) >= 0 ? true : false;
                                if (isInvoiceExists)
                                {
                                    invoiceNumber = Get6Digits();
                                }
                            }
                            else
                            {
                                invoiceNumber = invoiceDetailRequest.InvoiceNumber;
                            }

                            // SetInvoiceData maps the request fields onto the entity. The
                            // assignments that follow override or add the values this method
                            // controls, such as ownership, audit dates, number and country.
                            invoiceDetail = GenericHandler.SetInvoiceData(invoiceDetailRequest);
                            invoiceDetail.IsSubUser = Convert.ToBoolean(getMerchantId.IsSubUser);
                            invoiceDetail.UserId = getMerchantId.UserId;
                            invoiceDetail.InvoiceNumber = invoiceNumber;
                            invoiceDetail.CountryCode = merchantInfo.CountryCode;
                            invoiceDetail.MerchantId = merchantInfo.MerchantId;
                            invoiceDetail.CreatedBy = Convert.ToString(getMerchantId.UserId);
                            invoiceDetail.CreatedDate = DateTime.UtcNow;
                            invoiceDetail.ModifiedDate = DateTime.UtcNow;
                            invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                            invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                            // This is the first dereference of CustomerInfo. A null there throws
                            // before the transaction begins, so the catch only logs the error and
                            // returns InvoiceNotGenerated.
                            invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                            invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                            invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                            // PaidAmount is set to the full requested total while TotalAmountPaid
                            // stays false. IsRetail is always true and IsSplitPayment always false
                            // for invoices created here.
                            invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                            invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                            invoiceDetail.TotalAmountPaid = false;
                            invoiceDetail.IsSplitPayment = false;
                            invoiceDetail.IsRetail = true;
                            invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                            invoiceDetail.AllowAutomaticPayment = invoiceDetailRequest.AllowAutomaticPayment;
                            // The default is Due with IssueDate set to now. The scheduling blocks
                            // below may override these values in sequence, and the last matching
                            // block wins.
                            invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                            invoiceDetail.Parent_UserID = Convert.ToInt32(getMerchantId.Parent_UserId);
                            invoiceDetail.IssueDate = DateTime.UtcNow;
                            invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                            {
                                invoiceDetail.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                            }
                            // A recurring invoice that starts on a later date gets the Recurring
                            // status. Its IssueDate is the Start string, parsed exactly as
                            // MM/dd/yyyy to midnight of that day, plus the current UTC time of
                            // day. A Start in any other format throws and ends in
                            // InvoiceNotGenerated before anything is saved.
                            if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null && !invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                            {
                                invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.Start))
                                {
                                    var dateTimePattern = DateTime.ParseExact(invoiceDetailRequest.RecurringSchedule.Start, "MM/dd/yyyy", null);
                                    TimeSpan now = DateTime.UtcNow.TimeOfDay;
                                    var added = dateTimePattern + now;
                                    invoiceDetail.IssueDate = added;
                                }
                            }
                            // A recurring invoice that starts "Immediately" goes back to Due with
                            // an issue time of now, which undoes any status set by the block
                            // above.
                            if (invoiceDetailRequest.IsRecurringPayment && invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                            {
                                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                invoiceDetail.IssueDate = DateTime.UtcNow;
                            }
                            // Any SendInvoice other than "Immediately" is read as a whole number
                            // of days. For example, "3" gives an IssueDate of DateTime.Today plus
                            // three days, plus the current UTC time of day. A non-numeric value
                            // makes Convert.ToInt32 throw, and the request fails before the
                            // transaction opens.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                            {
                                if (!invoiceDetailRequest.IsRecurringPayment)
                                {
                                    // Only non-recurring invoices become Scheduled here; recurring
                                    // ones keep the status chosen above unless the check below
                                    // applies.
                                    invoiceDetail.PaymentStatus = MessageLog.Scheduled.ToString();
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                    {
                                        var issueDatePattern = DateTime.Today.AddDays(Convert.ToInt32(invoiceDetailRequest.SendInvoice));
                                        TimeSpan now = DateTime.UtcNow.TimeOfDay;
                                        var added = issueDatePattern + now;
                                        invoiceDetail.IssueDate = added;
                                    }

                                    // A supplied DueDate must be in MM/dd/yyyy form and receives
                                    // the current UTC time of day. When it is empty, the due date
                                    // mapped by SetInvoiceData is kept.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                    {
                                        var dueDatePattern = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                        TimeSpan now = DateTime.UtcNow.TimeOfDay;
                                        var added = dueDatePattern + now;
                                        invoiceDetail.DueDate = added;
                                    }
                                    else
                                    {
                                        invoiceDetail.DueDate = invoiceDetail.DueDate;
                                    }
                                }
                                // When the request marks the recurring payment status as
                                // Recurring, the SendInvoice day offset and the DueDate are
                                // applied even to recurring invoices, and the status is forced
                                // back to Recurring.
                                if (!string.IsNullOrEmpty(paymentStatus))
                                {
                                    if (paymentStatus.Equals(MessageLog.Recurring.ToString()))
                                    {
                                        invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                        {

                                            var issueDatePattern = DateTime.Today.AddDays(Convert.ToInt32(invoiceDetailRequest.SendInvoice));
                                            TimeSpan now = DateTime.UtcNow.TimeOfDay;
                                            var added = issueDatePattern + now;
                                            invoiceDetail.IssueDate = added;
                                        }

                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                        {
                                            var dueDatePattern = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                            TimeSpan now = DateTime.UtcNow.TimeOfDay;
                                            var added = dueDatePattern + now;
                                            invoiceDetail.DueDate = added;
                                        }
                                        else
                                        {
                                            invoiceDetail.DueDate = invoiceDetail.DueDate;
                                        }
                                    }
                                }
                            }

                            // "Immediately" resets the status to Due with an issue time of now,
                            // after all earlier blocks. For example, a recurring invoice with a
                            // later Start and SendInvoice "Immediately" ends up Due and issued
                            // now.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                            {
                                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                invoiceDetail.IssueDate = DateTime.UtcNow;

                            }

                            // Email and Phone entries are merged into one comma-separated field,
                            // and other types are ignored. Empty values are skipped, and while the
                            // field is still null no comma is added, so the values x then y give
                            // "x,y".
                            if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                            {
                                foreach (var item in invoiceDetailRequest.AdditionalRecipients)
                                {
                                    if (item.Type == "Email")
                                    {
                                        if (invoiceDetail.AdditionalRecipients == null)
                                        {
                                            if (!string.IsNullOrEmpty(item.Value))
                                            {
                                                invoiceDetail.AdditionalRecipients += item.Value;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(item.Value))
                                            {
                                                invoiceDetail.AdditionalRecipients += "," + item.Value;
                                            }
                                        }
                                    }
                                    else if (item.Type == "Phone")
                                    {
                                        if (invoiceDetail.AdditionalRecipients == null)
                                        {
                                            if (!string.IsNullOrEmpty(item.Value))
                                            {
                                                invoiceDetail.AdditionalRecipients += item.Value;
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(item.Value))
                                            {
                                                invoiceDetail.AdditionalRecipients += "," + item.Value;
                                            }
                                        }
                                    }
                                }
                            }

                            // The transaction spans every insert and update from here to the
                            // commit. An exception in between is caught below, where disposing the
                            // uncommitted transaction rolls those writes back.
                            invoiceTransaction = context.Database.BeginTransaction();
                            context.InvoiceDetails.Add(invoiceDetail);
                            // The invoice is saved first so that its database Id is available as
                            // the foreign key for every child row written after it.
                            context.SaveChanges();

                            // For an existing customer, only the email and mobile number on the
                            // stored record are overwritten with the request's values. A missing
                            // or non-positive id, or a customer that cannot be found, leaves
                            // customer data untouched.
                            if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                            {
                                var customer = context.tbl_CustomerInformation.Where(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId).FirstOrDefault();
                                if (customer != null)
                                {
                                    customer.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                                    customer.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                                    context.SaveChanges();
                                }
                            }

                            // Attachments uploaded earlier under the request's ReferenceID, and
                            // not marked deleted, are bound to the new invoice and stamped with
                            // its creator.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                            {
                                var invoiceAttachment = context.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.IsDelete == false).ToList();

                                if (invoiceAttachment != null && invoiceAttachment.Count > 0)
                                {

                                    foreach (var attachmentFile in invoiceAttachment)
                                    {
                                        attachmentFile.InvoiceId = invoiceDetail.Id;
                                        attachmentFile.CreatedBy = invoiceDetail.CreatedBy;
                                        context.SaveChanges();
                                    }
                                }
                            }

                            // The flags row is created with defaults and linked to the invoice
                            // even when the request lists no payment methods.
                            allowedPaymentMethod.InvoiceId = invoiceDetail.Id;
                            context.AllowedPaymentMethod.Add(allowedPaymentMethod);
                            context.SaveChanges();
                            #region === Allowed Payment Mode ===
                            if (invoiceDetailRequest.AllowedPaymentMethod != null)
                            {
                                // Find returns the tracked row added just above, so setting flags
                                // on it and calling SaveChanges updates that same row.
                                AllowedPaymentMethod allowedPaymentMethod1 = context.AllowedPaymentMethod.Find(allowedPaymentMethod.Id);
                                for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                                {

                                    // Each requested method code switches on one flag, and unknown
                                    // codes fall through without effect. For example, a request
                                    // containing the ACH and ApplePay codes leaves only IsACH and
                                    // IsApplePay set. An entry that cannot be converted to an
                                    // integer throws, and the whole invoice is rolled back.
                                    switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                                    {
                                        case (int)PaymentMethod.ACH:
                                            allowedPaymentMethod1.IsACH = true;
                                            break;
                                        case (int)PaymentMethod.ObjectPayment:
                                            allowedPaymentMethod1.IsCardTransaction = true;
                                            break;
                                        case (int)PaymentMethod.ApplePay:
                                            allowedPaymentMethod1.IsApplePay = true;
                                            break;
                                        case (int)PaymentMethod.GooglePay:
                                            allowedPaymentMethod1.IsGooglePay = true;
                                            break;
                                        case (int)PaymentMethod.SamsungPay:
                                            allowedPaymentMethod1.IsSamsungPay = true;
                                            break;
                                        case (int)PaymentMethod.WalletPay:
                                            allowedPaymentMethod1.IsWalletPay = true;
                                            break;
                                        case (int)PaymentMethod.GiftCard:
                                            allowedPaymentMethod1.IsGiftCardPay = true;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                context.SaveChanges();
                            }
                            #endregion

                            // At most one schedule row is written per invoice, and it is always
                            // active and not deleted.
                            if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null)
                            {
                                if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                {
                                    // For an "Immediately" start, the schedule's Start becomes the
                                    // IssueDate that the scheduling steps above settled on,
                                    // formatted as MM/dd/yyyy.
                                    RecurringSchedule recurringSchedule = new RecurringSchedule()
                                    {
                                        Start = Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy"),
                                        RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount,
                                        RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType,
                                        EndType = invoiceDetailRequest.RecurringSchedule.EndType,
                                        EndValue = invoiceDetailRequest.RecurringSchedule.EndValue,
                                        EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue,
                                        IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment,
                                        InvoiceID = invoiceDetail.Id,
                                        IsActive = true,
                                        IsDelete = false
                                    };
                                    context.RecurringSchedule.Add(recurringSchedule);
                                }
                                else
                                {
                                    // For any other start, the request's Start string is stored
                                    // unchanged, in the same MM/dd/yyyy form that was parsed
                                    // earlier.
                                    RecurringSchedule recurringSchedule = new RecurringSchedule()
                                    {
                                        Start = invoiceDetailRequest.RecurringSchedule.Start,
                                        RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount,
                                        RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType,
                                        EndType = invoiceDetailRequest.RecurringSchedule.EndType,
                                        EndValue = invoiceDetailRequest.RecurringSchedule.EndValue,
                                        EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue,
                                        IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment,
                                        InvoiceID = invoiceDetail.Id,
                                        IsActive = true,
                                        IsDelete = false
                                    };
                                    context.RecurringSchedule.Add(recurringSchedule);
                                }
                                context.SaveChanges();
                            }

                            // This success message is only provisional. If a
                            // GenerateInvoiceResponse call below replaces the response object, the
                            // Message of that returned object is the one sent back.
                            createInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceGenerated", languageValue);

                            // Each reminder is recorded against the new invoice with the resolved
                            // merchant id as its creator and saved one at a time.
                            if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                            {
                                foreach (var item in invoiceDetailRequest.Reminders)
                                {
                                    invoiceReminders.InvoiceID = invoiceDetail.Id;
                                    invoiceReminders.ReminderType = item.ReminderType;
                                    invoiceReminders.Message = item.Message;
                                    invoiceReminders.CreatedBy = merchantId;
                                    invoiceReminders.IsActive = true;
                                    invoiceReminders.Days = item.Days;
                                    invoiceReminders.Type = item.Type;
                                    context.InvoiceReminders.Add(invoiceReminders);
                                    context.SaveChanges();
                                }
                            }

                            // A numeric SendInvoice also creates an AfterIssueDate reminder of
                            // type Invoice whose Days equals the same offset used for the
                            // IssueDate. For example, "3" gives Days = 3.
                            if (invoiceDetailRequest.SendInvoice != null)
                            {
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                                {
                                    invoiceReminders = new InvoiceReminders();
                                    invoiceReminders.InvoiceID = invoiceDetail.Id;
                                    invoiceReminders.ReminderType = "AfterIssueDate";
                                    invoiceReminders.CreatedBy = merchantId;
                                    invoiceReminders.CreatedOn = DateTime.Now;
                                    invoiceReminders.IsActive = true;
                                    invoiceReminders.Type = "Invoice";
                                    invoiceReminders.SendInvoice = invoiceDetailRequest.SendInvoice;
                                    invoiceReminders.Days = Convert.ToInt32(invoiceDetailRequest.SendInvoice);
                                    context.InvoiceReminders.Add(invoiceReminders);
                                    context.SaveChanges();
                                }
                            }

                            // Order-level discounts are copied one by one onto the new invoice id,
                            // with no check against the items.
                            if (invoiceDetailRequest.OrderDiscounts != null)
                            {
                                foreach (var item in invoiceDetailRequest.OrderDiscounts)
                                {
                                    MobileOrderDiscount mobileOrderDiscount = new MobileOrderDiscount()
                                    {
                                        Discount = item.Discount,
                                        Price = item.Price,
                                        InvoiceId = invoiceDetail.Id,
                                        amount = item.Amount,
                                        dollarOrPercent = item.DollarOrPercent,
                                        CustomDiscount = item.CustomDiscount,
                                        DiscountID = item.DiscountID
                                    };
                                    context.MobileOrderDiscount.Add(mobileOrderDiscount);
                                    context.SaveChanges();
                                }
                            }

                            // Each item line is saved before its modifiers, discounts and taxes so
                            // that their ItemId can point to the saved line.
                            if (invoiceDetailRequest.Items != null)
                            {
                                foreach (var item in invoiceDetailRequest.Items)
                                {
                                    mobileItemsDetails.InvoiceId = invoiceDetail.Id;
                                    mobileItemsDetails.InventoryID = item.ItemId;
                                    mobileItemsDetails.IsInventoryItem = item.IsInventoryItem;
                                    // Missing text fields become empty strings and missing numbers
                                    // become 0. LeftQuantityAfterRefund starts out equal to the
                                    // ordered quantity.
                                    mobileItemsDetails.Category = item.Category == null ? string.Empty : item.Category;
                                    mobileItemsDetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                    mobileItemsDetails.Quantity = item.Quantity == null ? 0 : item.Quantity;
                                    mobileItemsDetails.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                                    mobileItemsDetails.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                    mobileItemsDetails.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                    mobileItemsDetails.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                    mobileItemsDetails.Amount = item.Amount == null ? 0 : item.Amount;
                                    mobileItemsDetails.IsActive = true;
                                    mobileItemsDetails.CreatedDate = DateTime.Now;
                                    mobileItemsDetails.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                    mobileItemsDetails.IsSplitItemPayment = item.IsSplitItemPayment;
                                    mobileItemsDetails.IsDefaultTax = item.IsDefaultTax;
                                    mobileItemsDetails.IsTaxable = item.IsTaxable;
                                    context.MobileItemsDetails.Add(mobileItemsDetails);
                                    context.SaveChanges();
                                    // Stock is lowered only for inventory items that have a
                                    // positive InventoryID and whose name is not "gift card" in
                                    // any letter case. After each reduction the reorder level is
                                    // checked, and both calls receive the open context.
                                    if (mobileItemsDetails.IsInventoryItem == true)
                                    {
                                        if (mobileItemsDetails.InventoryID > 0 && mobileItemsDetails.ItemName.ToLower() != "gift card")
                                        {
                                            blQuantitymanage.MinusInventoryItemStock(Convert.ToInt32(mobileItemsDetails.InventoryID), Convert.ToInt32(mobileItemsDetails.Quantity), Convert.ToInt32(mobileItemsDetails.ItemId), "MobileItemsDetails", context);
                                            ChkInventoryReorderQuantityLevel(Convert.ToInt32(mobileItemsDetails.InventoryID), merchantId, context);
                                        }
                                    }

                                    // Only lines with a positive ItemId are added to the ItemIds
                                    // list.
                                    if (mobileItemsDetails.ItemId > 0)
                                    {
                                        if (string.IsNullOrEmpty(ItemIds))
                                        {
                                            ItemIds = ItemIds + mobileItemsDetails.ItemId;
                                        }
                                        else
                                        {
                                            ItemIds = ItemIds + "," + mobileItemsDetails.ItemId;
                                        }
                                    }


                                    #region === Modifiers ===
                                    // Each modifier is saved against the item line and invoice,
                                    // and its own stock is then reduced and checked for reorder.
                                    if (item.Modifiers != null)
                                    {
                                        foreach (var items in item.Modifiers)
                                        {
                                            MobileItemModifier mobileItemModifier = new MobileItemModifier();
                                            mobileItemModifier.ModifierID = items.ModifierID;
                                            mobileItemModifier.Price = items.Price;
                                            mobileItemModifier.Modifier = items.Modifier;
                                            mobileItemModifier.ItemId = mobileItemsDetails.ItemId;
                                            mobileItemModifier.Quantity = items.Quantity;
                                            mobileItemModifier.InvoiceId = invoiceDetail.Id;
                                            mobileItemModifier.ModifierGroupID = items.ModifierGroupID;
                                            context.MobileItemModifier.Add(mobileItemModifier);
                                            context.SaveChanges();

                                            if (mobileItemModifier != null)
                                            {
                                                blQuantitymanage.MinusModifierStock(Convert.ToInt32(mobileItemModifier.ModifierID), Convert.ToInt32(mobileItemModifier.Quantity), mobileItemModifier.ID, "MobileItemModifier", context);//Subtract modifier quantity after the purchase
                                                ChkModifierReorderQuantityLevel(Convert.ToInt32(mobileItemModifier.ModifierID), merchantId, context);
                                            }
                                        }
                                    }
                                    #endregion

                                    #region === Item Discount ===
                                    // Item discounts are stored per line. The DiscountID comes
                                    // from ID when ID is non-zero and from DiscountID otherwise;
                                    // for example, ID 7 with DiscountID 3 stores 7, and ID 0
                                    // stores 3.
                                    if (item.ItemDiscounts != null)
                                    {
                                        foreach (var itemDiscount in item.ItemDiscounts)
                                        {
                                            MobileItemDiscount mobileItemDiscount = new MobileItemDiscount();
                                            mobileItemDiscount.Discount = itemDiscount.Discount;
                                            mobileItemDiscount.Price = itemDiscount.Price;
                                            mobileItemDiscount.ItemId = mobileItemsDetails.ItemId;
                                            mobileItemDiscount.InvoiceId = invoiceDetail.Id;
                                            mobileItemDiscount.amount = itemDiscount.Amount;
                                            mobileItemDiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                            mobileItemDiscount.CustomDiscount = itemDiscount.CustomDiscount;
                                            mobileItemDiscount.IsCheck = itemDiscount.IsCheck;
                                            if (itemDiscount.ID != 0 && itemDiscount.ID != 0)
                                            {
                                                mobileItemDiscount.DiscountID = itemDiscount.ID;
                                            }
                                            else
                                            {
                                                mobileItemDiscount.DiscountID = itemDiscount.DiscountID;
                                            }

                                            context.MobileItemDiscount.Add(mobileItemDiscount);
                                            context.SaveChanges();
                                        }
                                    }
                                    #endregion

                                    #region === Item Tax ===
                                    // Each tax applied to the line is stored as an active row with
                                    // its value converted to double, along with its percentage and
                                    // check flag.
                                    if (item.ItemTax != null)
                                    {
                                        foreach (var itemTax in item.ItemTax)
                                        {
                                            MobileItemTaxInvoice mobileItemTaxInvoice = new MobileItemTaxInvoice();
                                            mobileItemTaxInvoice.TaxId = itemTax.TaxId;
                                            mobileItemTaxInvoice.TaxName = itemTax.TaxName;
                                            mobileItemTaxInvoice.TaxValue = Convert.ToDouble(itemTax.TaxValue);
                                            mobileItemTaxInvoice.ItemId = mobileItemsDetails.ItemId;
                                            mobileItemTaxInvoice.IsActive = true;
                                            mobileItemTaxInvoice.InvoiceId = invoiceDetail.Id;
                                            mobileItemTaxInvoice.Percentage = itemTax.Percentage;
                                            mobileItemTaxInvoice.IsCheck = itemTax.IsCheck;
                                            context.MobileItemTaxInvoice.Add(mobileItemTaxInvoice);
                                            context.SaveChanges();
                                        }
                                    }
                                    #endregion
                                }
                            }

                            #region === All File Attachments ===
                            // Check whether the documents are added or not
                            invoiceAttachments = context.InvoiceAttachments.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();
                            // If Documents are added 
                            if (invoiceAttachments.Count > 0)
                            {
                                // The response URL for each attachment is the configured bucket
                                // path, then "InvoiceAttachment/", the attachment's ReferenceId, a
                                // slash and the file name. No slash is added between the bucket
                                // path and the subfolder, so the configured value must supply one.
                                string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                                string subDirectory = "InvoiceAttachment";

                                createInvoiceResponseData.invoiceDetailAttachments = invoiceAttachments.Select(x => new InvoiceDetailAttachments()
                                {
                                    FileName = x.FileName,
                                    Id = x.Id,
                                    ReferenceId = x.ReferenceId,
                                    InvoiceId = x.InvoiceId,
                                    FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName
                                }).ToList();
                            }


                            #endregion

                            // Past this point all rows are permanent. Failures in the response
                            // building or sending steps below still return InvoiceNotGenerated but
                            // no longer undo the saved invoice.
                            invoiceTransaction.Commit();
                            invoiceTransaction.Dispose();

                            #region=== Response ===
                            invoiceDetail.IssueDate = invoiceDetail.IssueDate;
                            invoiceDetail.Discount = invoiceDetail.Discount;
                            // Most collections in the response echo the request as sent rather
                            // than the rows just stored.
                            createInvoiceResponseData.CustomerInfo = invoiceDetailRequest.CustomerInfo;
                            createInvoiceResponseData.MerchantInfo = merchantInfo;
                            createInvoiceResponseData.Items = invoiceDetailRequest.Items;
                            createInvoiceResponseData.Reminders = invoiceDetailRequest.Reminders;
                            createInvoiceResponseData.RecurringSchedule = invoiceDetailRequest.RecurringSchedule;
                            createInvoiceResponseData.AdditionalRecipients = invoiceDetailRequest.AdditionalRecipients;
                            createInvoiceResponseData.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                            createInvoiceResponseData.AllowedPaymentMethod = invoiceDetailRequest.AllowedPaymentMethod;
                            createInvoiceResponseData.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                            createInvoiceResponseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                            createInvoiceResponseData.PaymentStatus = invoiceDetail.PaymentStatus;
                            createInvoiceResponseData.IsReminder = invoiceDetail.IsReminder ?? false;
                            createInvoiceResponseData.IsShippingAddress = invoiceDetail.IsShippingAddress ?? false;
                            createInvoiceResponseData.AllowTip = invoiceDetail.AllowTip ?? false;
                            createInvoiceResponseData.InvoiceMessage = invoiceDetail.InvoiceMessage;
                            createInvoiceResponseData.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                            createInvoiceResponseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            createInvoiceResponseData.Id = invoiceDetail.Id;
                            createInvoiceResponseData.IsRetail = invoiceDetail.IsRetail;
                            createInvoiceResponseData.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                            createInvoiceResponseData.Language = invoiceDetail.M_Language;
                            createInvoiceResponseData.Latitude = invoiceDetail.Latitude;
                            createInvoiceResponseData.Longitude = invoiceDetail.Longitude;
                            createInvoiceResponseData.TenderType = invoiceDetail.TenderType;
                            createInvoiceResponseData.UserId = invoiceDetail.UserId == null ? 0 : Convert.ToInt32(invoiceDetail.UserId);
                            createInvoiceResponseData.SendVia = invoiceDetail.SendVia;
                            createInvoiceResponseData.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                            createInvoiceResponseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                            createInvoiceResponseData.TaxAmount = invoiceDetail.TaxAmount;
                            createInvoiceResponseData.TaxPercentage = invoiceDetail.TaxPercentage;
                            createInvoiceResponseData.DueDate = Convert.ToString(invoiceDetail.DueDate);
                            createInvoiceResponseData.IsRecurringPayment = invoiceDetail.IsRecurringPayment;
                            createInvoiceResponseData.RecurringEndDate = Convert.ToString(invoiceDetail.RecurringEndDate);
                            createInvoiceResponseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            createInvoiceResponseData.IsDraft = invoiceDetail.IsDraft;
                            createInvoiceResponseData.Discount = Convert.ToDouble(invoiceDetail.Discount);
                            createInvoiceResponseData.IsOptinRewardProgram = invoiceDetail.IsOptinRewardProgram;
                            createInvoiceResponseData.AllowAutomaticPayment = invoiceDetail.AllowAutomaticPayment;
                            // This replaces the language taken from the entity a few lines above,
                            // so the response always carries the language resolved for the
                            // logged-in user.
                            createInvoiceResponseData.Language = languageValue;
                            createInvoiceResponseData.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                            createInvoiceResponseData.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                            createInvoiceResponseData.CreateInvoiceFrom = invoiceDetail.CreateInvoiceFrom;
                            createInvoiceResponseData.UpdateInvoiceFrom = invoiceDetail.UpdateInvoiceFrom;
                            createInvoiceResponseData.TerminalID = invoiceDetail.TerminalID;
                            createInvoiceResponseData.CustomerInfo.WhatsappCountryCode = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                            // Without a parent invoice number, the invoice is reported as its own
                            // parent.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                            {
                                createInvoiceResponseData.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                            }
                            else
                            {
                                createInvoiceResponseData.Parent_InvoiceNumber = invoiceNumber;
                            }

                            // Drafts are never sent. A recurring invoice is sent only when its
                            // schedule starts "Immediately"; recurring invoices with a later start
                            // are left to be handled once their issue date arrives.
                            if (!invoiceDetail.IsDraft)
                            {
                                if (invoiceDetailRequest.IsRecurringPayment == true)
                                {
                                    if (invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                    {
                                        // The same GenerateInvoiceResponse call appears on every
                                        // send path. Only its ReceiptURL is copied into the
                                        // response data, and its other data is later replaced by
                                        // the data built here.
                                        createInvoiceResponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, (invoiceDetailRequest.Items), createInvoiceResponseData.invoiceDetailAttachments,
                                         (invoiceDetailRequest.OrderDiscounts), languageValue, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, string.Empty);
                                        if (createInvoiceResponse.ResponseData != null)
                                        {
                                            createInvoiceResponseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                                        }
                                    }
                                }
                                else
                                {
                                    // A non-recurring invoice is sent only when SendVia is set and
                                    // is not "manually" in any letter case. A null SendVia means
                                    // no send and no manual link.
                                    if (invoiceDetail.SendVia != null && !invoiceDetail.SendVia.ToLower().Equals("manually"))
                                    {
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                        {
                                            // A numeric day offset postpones sending, unless the
                                            // invoice is marked as back-dated, in which case it is
                                            // sent now.
                                            if (invoiceDetailRequest.SendInvoice.Equals("Immediately") || invoiceDetailRequest.IsBackDateInvoice == true)
                                            {
                                                createInvoiceResponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, (invoiceDetailRequest.Items), createInvoiceResponseData.invoiceDetailAttachments,
                                               (invoiceDetailRequest.OrderDiscounts), languageValue, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, string.Empty);
                                                if (createInvoiceResponse.ResponseData != null)
                                                {
                                                    createInvoiceResponseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // An empty SendInvoice is treated like "Immediately",
                                            // so the invoice is sent right away.
                                            createInvoiceResponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, (invoiceDetailRequest.Items), createInvoiceResponseData.invoiceDetailAttachments,
                                         (invoiceDetailRequest.OrderDiscounts), languageValue, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, string.Empty);
                                            if (createInvoiceResponse.ResponseData != null)
                                            {
                                                createInvoiceResponseData.ReceiptURL = createInvoiceResponse.ResponseData.ReceiptURL;
                                            }
                                        }
                                    }
                                }
                            }


                            // For manual delivery, the receipt link is built locally: the invoice
                            // number is UTF-8 encoded, converted to Base64 and appended to
                            // MobileInvoiceURL.
                            if (invoiceDetail.SendVia != null && invoiceDetail.SendVia.ToLower().Equals("manually"))
                            {
                                string encodedText = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
                                createInvoiceResponseData.ReceiptURL = MobileInvoiceUrl + encodedText;
                            }

                            createInvoiceResponseData.SendInvoice = invoiceDetailRequest.SendInvoice;
                            createInvoiceResponseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            // These assignments run after any GenerateInvoiceResponse call, so the
                            // data, status and code built here always win over those in the
                            // returned object.
                            createInvoiceResponse.ResponseData = createInvoiceResponseData;
                            createInvoiceResponse.Status = GenericHandler.GetResourceValue("Success", languageValue);
                            createInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            #endregion
                        }
                        else
                        {
                            createInvoiceResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageValue);
                            createInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            createInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", languageValue);
                        }
                    }
                    catch (Exception ex1)
                    {
                        // Disposing an uncommitted transaction rolls back every write made since
                        // it began. When it is still null, the failure happened before any write,
                        // and there is nothing to undo.
                        if (invoiceTransaction != null)
                        {
                            invoiceTransaction.Dispose();
                        }
                        ErrorLogging.LogError(ex1);
                        createInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", languageValue);
                        createInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        createInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", languageValue);
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached only when creating the context itself fails or when the inner handler
                // throws; the request is reported as InvoiceNotGenerated.
                createInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", languageValue);
                createInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                createInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", languageValue);
                ErrorLogging.LogError(ex);
            }
            // The single exit for success and for both failure handlers; only the zero-total check
            // returns earlier.
            return createInvoiceResponse;
        }
        #endregion
    }
}
