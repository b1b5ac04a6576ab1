/*
 * Creates a new invoice or updates an existing one for a mobile merchant account, then attaches
 * its items, discounts, taxes, modifiers, reminders, payment methods and recurring schedule, and
 * may send it. The caller's login name and parent user id select the merchant; a positive
 * InvoiceId selects the update path, and any other value selects the create path. Both paths then
 * share the reminder, item, attachment, recurring-child and sending steps. All of these use one
 * MobileApp_Entities context, saved after almost every insert. Failures come back as a
 * CreateInvoiceResponse with a failed status code and a localized message rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using MobileApp.Model;
using System.Configuration;
using MobileApp.Utility;
using System.Data;
using WCFParadigmGateway.Utility;
using MobileApp.Business;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region createinvoice
        /// <summary>
        /// Returns a response in every case. Validation failures return early with
        /// statusCodeFailed, exceptions are logged and turned into InvoiceNotGenerated, and success
        /// sets statusCodeSuccess. Each SaveChanges call below commits on its own, and no
        /// transaction spans them. An exception part way through therefore leaves the rows already
        /// saved in place.
        /// </summary>
        public CreateInvoiceResponse CreateInvoice(CreateInvoiceRequest invoiceDetailRequest)
        {
            // The response and its payload are built separately. The payload is attached only at
            // the end of the normal path, so the early failure returns carry no ResponseData.
            CreateInvoiceResponse createinvoiceresponse = new CreateInvoiceResponse();
            CreateInvoiceResponseData createinvoiceResponseObj = new CreateInvoiceResponseData();
            // Replaced by the loaded entity on the update path or the newly built entity on the
            // create path. Every later step reads its Id, so those steps rely on that replacement
            // having happened.
            InvoiceDetails invoiceDetail = new InvoiceDetails();
            // Used by the reminder loop. The delayed-send step further down creates a fresh
            // instance for its own reminder.
            InvoiceReminders invoiceReminder = new InvoiceReminders();
            MerchantInfo merchantInfo = new MerchantInfo();
            MobileItemsDetails mobileitemsdetails = new MobileItemsDetails();
            // Filled and inserted only on the create path, where one row is added for every new
            // invoice.
            AllowedPaymentMethod allowedPaymentMethod = new AllowedPaymentMethod();
            // Base address for invoices sent manually. The Base64 form of the invoice number is
            // appended to it near the end.
            string MobileInvoiceURL = ConfigurationManager.AppSettings["MobileInvoiceURL"];

            // merchantId becomes the owning account after the sub-user mapping below.
            // inventoryitemids collects saved item ids. recinvoicenumber stays empty unless a
            // recurring schedule is present; when set, it is the base for the numbers of the child
            // invoices.
            int merchantId = 0; string inventoryitemids = string.Empty; string InvoiceNumber = string.Empty; string recinvoicenumber = string.Empty;
            string AppName = invoiceDetailRequest.AppName;
            string culture = string.Empty;
            // A null RecurringPaymentStatus becomes an empty string, so the later Equals checks on
            // isrecurring cannot throw.
            string isrecurring = invoiceDetailRequest.RecurringPaymentStatus == null ? string.Empty : invoiceDetailRequest.RecurringPaymentStatus;
            try
            {
                // One context serves the whole request and is passed to several helper methods
                // below, so they work on the same tracked entities.
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    try
                    {

                        // Only the first row returned by the stored procedure is used. When no row
                        // comes back, the request is answered with invalidUser and nothing is
                        // written.
                        usp_MultipleMobileMerchantIdByEmailId_Result objMultiMerchantEmail = objEntity.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                        if (!object.Equals(objMultiMerchantEmail, null))
                        {
                            // The culture is resolved before any other work, so every message in
                            // the response is localized, including those of early returns.
                            // Convert.ToBoolean treats a null IsSubUser as false.
                            culture = GetUserLanguage(Convert.ToInt32(objMultiMerchantEmail.UserId), Convert.ToBoolean(objMultiMerchantEmail.IsSubUser));
                            // A sub-user acts for its parent account, so its invoices are owned by
                            // Parent_UserId. A main user owns its own invoices, and a missing
                            // UserId gives 0.
                            if (Convert.ToBoolean(objMultiMerchantEmail.IsSubUser) == true)
                            {
                                merchantId = Convert.ToInt32(objMultiMerchantEmail.Parent_UserId);
                            }
                            else
                            {
                                merchantId = objMultiMerchantEmail.UserId != null ? objMultiMerchantEmail.UserId.GetValueOrDefault() : 0;
                            }
                            // merchantInfo.MerchantId, not merchantId itself, is the value the
                            // invoice rows are filtered and stamped with below.
                            merchantInfo = GetMerchantDetails(merchantId, false);

                            if (invoiceDetailRequest.InvoiceId > 0)
                            {
                                // The lookup also matches the resolved merchant. An id that
                                // belongs to another merchant is therefore reported as
                                // InvoiceNotFound rather than edited.
                                InvoiceDetails oldinvoicedetails = objEntity.InvoiceDetails.Where(x => x.Id == invoiceDetailRequest.InvoiceId && x.MerchantId == merchantInfo.MerchantId).FirstOrDefault();
                                if (oldinvoicedetails != null)
                                {
                                    // DueDate arrives as MM/dd/yyyy text and is parsed with the
                                    // current culture. Any other layout throws FormatException,
                                    // which the inner catch turns into InvoiceNotGenerated. The
                                    // current UTC time of day is added to the parsed midnight, so
                                    // a due day D sent at 14:05 UTC is stored as D 14:05.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                    {
                                        DateTime dueDate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                        DateTime time = DateTime.UtcNow;
                                        TimeSpan span = time.TimeOfDay;
                                        DateTime duedate = dueDate + span;
                                        oldinvoicedetails.DueDate = duedate;
                                    }
                                    else
                                    {
                                        // When no due date is supplied, the invoice is due at the
                                        // moment of the edit.
                                        oldinvoicedetails.DueDate = DateTime.UtcNow;
                                    }
                                    // Every edit sets PaidAmount to the full total and
                                    // TotalAmountPaid to false, as the create path does.
                                    oldinvoicedetails.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                    oldinvoicedetails.TotalAmount = invoiceDetailRequest.TotalAmount;
                                    oldinvoicedetails.TotalAmountPaid = false;
                                    oldinvoicedetails.IsSplitPayment = false;
                                    oldinvoicedetails.IsRetail = true;
                                    oldinvoicedetails.TaxPercentage = invoiceDetailRequest.TaxPercentage;
                                    oldinvoicedetails.TaxAmount = invoiceDetailRequest.TaxAmount;
                                    oldinvoicedetails.SendVia = invoiceDetailRequest.SendVia;
                                    oldinvoicedetails.TotalAmount = invoiceDetailRequest.TotalAmount;
                                    oldinvoicedetails.SubTotalAmount = invoiceDetailRequest.SubTotalAmount;
                                    oldinvoicedetails.CountryCode = invoiceDetailRequest.CountryCode;
                                    oldinvoicedetails.InvoiceMessage = invoiceDetailRequest.InvoiceMessage;
                                    oldinvoicedetails.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                                    oldinvoicedetails.IsDraft = invoiceDetailRequest.IsDraft;
                                    oldinvoicedetails.AllowTip = invoiceDetailRequest.AllowTip;
                                    oldinvoicedetails.IsShippingAddress = invoiceDetailRequest.IsShippingAddress;
                                    oldinvoicedetails.IsReminder = invoiceDetailRequest.IsReminder;
                                    oldinvoicedetails.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment;
                                    oldinvoicedetails.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                                    // CustomerInfo must be present because every customer field is
                                    // copied from it. A null CustomerInfo throws and is reported
                                    // as InvoiceNotGenerated.
                                    oldinvoicedetails.CustomerId = invoiceDetailRequest.CustomerInfo.CustomerId;
                                    oldinvoicedetails.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName;
                                    oldinvoicedetails.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName;
                                    oldinvoicedetails.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                                    oldinvoicedetails.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                                    oldinvoicedetails.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                                    oldinvoicedetails.AllowAutomaticPayment = invoiceDetailRequest.AllowAutomaticPayment;

                                    oldinvoicedetails.CompanyName = invoiceDetailRequest.CustomerInfo.CompanyName;
                                    // The creation date, issue date and origin are written back
                                    // unchanged. ModifiedDate and UpdateInvoiceFrom take the
                                    // values of this edit.
                                    oldinvoicedetails.CreatedDate = oldinvoicedetails.CreatedDate;
                                    oldinvoicedetails.ModifiedDate = DateTime.UtcNow;
                                    oldinvoicedetails.IssueDate = oldinvoicedetails.IssueDate;
                                    oldinvoicedetails.CreateInvoiceFrom = oldinvoicedetails.CreateInvoiceFrom;
                                    oldinvoicedetails.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                                    oldinvoicedetails.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                                    oldinvoicedetails.TerminalID = invoiceDetailRequest.TerminalId;
                                    // Convert.ToBoolean maps a null value to false and
                                    // Convert.ToInt32 maps it to 0. A main user without a
                                    // Parent_UserId therefore stores 0 as Parent_UserID.
                                    oldinvoicedetails.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                                    oldinvoicedetails.Parent_UserID = Convert.ToInt32(objMultiMerchantEmail.Parent_UserId);
                                    oldinvoicedetails.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                                    oldinvoicedetails.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;

                                    // When the request sends no Parent_InvoiceNumber, the existing
                                    // parent link is kept.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                                    {
                                        oldinvoicedetails.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                                    }

                                    // Recurring edit with a dated start: the status becomes
                                    // Recurring, and the due date is recomputed as IssueDate plus
                                    // EachInvoiceDue days. For example, EachInvoiceDue 15 puts the
                                    // due date 15 days after the stored issue date, or 15 days
                                    // after now when IssueDate is null. Start must be non-null,
                                    // because Equals is called on it.
                                    if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null && !invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                    {
                                        // Setting recinvoicenumber is what later makes the method
                                        // create the -R- child invoices for this edited invoice.
                                        recinvoicenumber = oldinvoicedetails.InvoiceNumber;
                                        oldinvoicedetails.PaymentStatus = MessageLog.Recurring.ToString();
                                        int dueDay = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;

                                        oldinvoicedetails.DueDate = oldinvoicedetails.IssueDate != null ? oldinvoicedetails.IssueDate.GetValueOrDefault().AddDays(dueDay) : DateTime.UtcNow.AddDays(dueDay);
                                    }

                                    // Immediate recurring edit: the same due-date rule applies,
                                    // but the status is Due.
                                    if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                    {
                                        recinvoicenumber = oldinvoicedetails.InvoiceNumber;
                                        oldinvoicedetails.PaymentStatus = MessageLog.Due.ToString();
                                        int dueDays = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                        oldinvoicedetails.DueDate = oldinvoicedetails.IssueDate != null ? oldinvoicedetails.IssueDate.GetValueOrDefault().AddDays(dueDays) : DateTime.UtcNow.AddDays(dueDays);
                                    }

                                    // These status blocks run in order, and the last one that
                                    // matches wins. A delayed send makes a one-off invoice
                                    // Scheduled with the request's due date. An immediate send
                                    // always ends with Due.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                                    {
                                        if (!invoiceDetailRequest.IsRecurringPayment)
                                        {
                                            oldinvoicedetails.PaymentStatus = MessageLog.Scheduled.ToString();
                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                            {
                                                DateTime dueDate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                                DateTime time = DateTime.UtcNow;
                                                TimeSpan span = time.TimeOfDay;
                                                DateTime duedate = dueDate + span;
                                                oldinvoicedetails.DueDate = duedate;
                                            }
                                            else
                                            {
                                                oldinvoicedetails.DueDate = oldinvoicedetails.DueDate;
                                            }
                                        }
                                        // RecurringPaymentStatus is compared as text with the name
                                        // Recurring. A match overrides the status with Recurring
                                        // and replaces any recurring due date set above with the
                                        // request's due date, when one is sent.
                                        if (!string.IsNullOrEmpty(isrecurring))
                                        {
                                            if (isrecurring.Equals(MessageLog.Recurring.ToString()))
                                            {
                                                oldinvoicedetails.PaymentStatus = MessageLog.Recurring.ToString();
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                                {
                                                    DateTime dueDate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                                    DateTime time = DateTime.UtcNow;
                                                    TimeSpan span = time.TimeOfDay;
                                                    DateTime duedate = dueDate + span;
                                                    oldinvoicedetails.DueDate = duedate;
                                                }
                                                else
                                                {
                                                    oldinvoicedetails.DueDate = oldinvoicedetails.DueDate;
                                                }
                                            }
                                        }
                                    }

                                    // An immediate send overrides any earlier status with Due and
                                    // keeps the due date chosen above.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                                    {
                                        oldinvoicedetails.PaymentStatus = MessageLog.Due.ToString();
                                        oldinvoicedetails.DueDate = oldinvoicedetails.DueDate;

                                    }
                                    // The invoice row is committed before the customer record and
                                    // UpdateInvoiceData run. A failure in those later steps leaves
                                    // the edited invoice saved.
                                    objEntity.SaveChanges();
                                    // The stored customer's email and mobile number are
                                    // overwritten with the values sent on this invoice. An unknown
                                    // CustomerId is skipped without error.
                                    if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                                    {
                                        tbl_CustomerInformation updatedcustomerinfo = objEntity.tbl_CustomerInformation.Where(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId).FirstOrDefault();
                                        if (updatedcustomerinfo != null)
                                        {
                                            updatedcustomerinfo.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                                            updatedcustomerinfo.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                                            objEntity.SaveChanges();
                                        }
                                    }

                                    // UpdateInvoiceData receives the same context, the saved
                                    // entity and the request. invoiceDetail then points at this
                                    // entity, so the shared steps below attach their rows to its
                                    // Id.
                                    UpdateInvoiceData(objEntity, oldinvoicedetails, invoiceDetailRequest);
                                    invoiceDetail = oldinvoicedetails;
                                    // The success message is set on this response object, and the
                                    // shared steps below still run for the edited invoice.
                                    createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceUpdated", culture);
                                }
                                else
                                {
                                    // Nothing has been written on this path, so returning here
                                    // leaves the database untouched.
                                    createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNotFound", culture);
                                    createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);

                                    return createinvoiceresponse;
                                }
                            }
                            else
                            {
                                // Only new invoices are checked here. A non-draft must have a
                                // positive total: a total of 0 is refused, while a draft with a
                                // total of 0 is accepted.
                                if (!invoiceDetailRequest.IsDraft && invoiceDetailRequest.TotalAmount <= 0)
                                {
                                    createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceTotalMust", culture);
                                    createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                    return createinvoiceresponse;
                                }
                                // Invoice number rules: a blank number is generated from
                                // Parent_MerchantId. A sent number that comes with a
                                // Parent_InvoiceNumber is used unchanged. Any other sent number
                                // gets a merchant prefix. When Parent_MerchantId is missing, both
                                // the generated and the prefixed cases fail as invalidUser.
                                if (string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                {
                                    if (objMultiMerchantEmail.Parent_MerchantId != null)
                                    {
                                        // GetNewInvoiceNumber receives the parent merchant id and
                                        // the context. Its result is still checked for duplicates
                                        // below, like any sent number.
                                        InvoiceNumber = GetNewInvoiceNumber(objMultiMerchantEmail.Parent_MerchantId, objEntity);
                                    }
                                    else
                                    {
                                        createinvoiceresponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                                        createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                        return createinvoiceresponse;
                                    }
                                }
                                else
                                {
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                                    {
                                        // A number sent with a Parent_InvoiceNumber is taken as
                                        // already complete and gets no merchant prefix.
                                        InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
                                    }
                                    else if (objMultiMerchantEmail.Parent_MerchantId != null)
                                    {
                                        // The prefix is the last six characters of
                                        // Parent_MerchantId. For example, an id ending in 907315
                                        // with number 42 gives 907315-42. An id shorter than six
                                        // characters makes Substring throw, and the request ends
                                        // as InvoiceNotGenerated.
                                        InvoiceNumber = objMultiMerchantEmail.Parent_MerchantId.Substring(objMultiMerchantEmail.Parent_MerchantId.Length - 6) + "-" + invoiceDetailRequest.InvoiceNumber;
                                    }
                                    else
                                    {
                                        createinvoiceresponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                                        createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                        return createinvoiceresponse;
                                    }
                                }

                                // Uniqueness is checked on the final, prefixed number, before
                                // anything is inserted.
                                if (CheckInvoiceAlreadyExists(InvoiceNumber) > 0)
                                {
                                    createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNumberExists", culture);
                                    createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                    return createinvoiceresponse;
                                }

                                // SetInvoiceData builds the entity from the request. The
                                // assignments that follow then override ownership, numbering,
                                // dates, amounts and flags.
                                invoiceDetail = GenericHandler.SetInvoiceData(invoiceDetailRequest);
                                invoiceDetail.IsSubUser = Convert.ToBoolean(objMultiMerchantEmail.IsSubUser);
                                invoiceDetail.UserId = objMultiMerchantEmail.UserId;

                                invoiceDetail.InvoiceNumber = InvoiceNumber;
                                // Unlike the edit path, a new invoice takes its CountryCode from
                                // the merchant rather than from the request.
                                invoiceDetail.CountryCode = merchantInfo.CountryCode;

                                invoiceDetail.MerchantId = merchantInfo.MerchantId;
                                // CreatedBy holds the acting user's id as text. For a sub-user
                                // this is the sub-user, while the merchant was resolved from the
                                // parent account.
                                invoiceDetail.CreatedBy = Convert.ToString(objMultiMerchantEmail.UserId);
                                invoiceDetail.CreatedDate = DateTime.UtcNow;
                                invoiceDetail.ModifiedDate = DateTime.UtcNow;
                                invoiceDetail.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
                                invoiceDetail.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
                                invoiceDetail.CountryCodeKeyValue = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                                invoiceDetail.IsVerifoneInvoice = Convert.ToBoolean(invoiceDetailRequest.IsVerifoneInvoice);
                                invoiceDetail.TerminalID = invoiceDetailRequest.TerminalId;
                                // PaidAmount starts at the full total, with TotalAmountPaid false.
                                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                                invoiceDetail.TotalAmountPaid = false;
                                invoiceDetail.IsSplitPayment = false;
                                invoiceDetail.IsRetail = true;
                                invoiceDetail.IsOptinRewardProgram = invoiceDetailRequest.IsOptinRewardProgram;
                                invoiceDetail.AllowAutomaticPayment = invoiceDetailRequest.AllowAutomaticPayment;

                                // Due and an issue date of now are the defaults. The recurring,
                                // delayed-send, immediate-send and back-date blocks below may each
                                // replace them, in that order.
                                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                invoiceDetail.Parent_UserID = Convert.ToInt32(objMultiMerchantEmail.Parent_UserId);

                                invoiceDetail.IssueDate = DateTime.UtcNow;

                                invoiceDetail.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                                invoiceDetail.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;

                                if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                                {
                                    invoiceDetail.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                                }

                                // A dated recurring start sets the status to Recurring and moves
                                // the issue date to the start day at the current UTC time of day.
                                // The Start text must be in MM/dd/yyyy form here; for example, a
                                // start day S sent at 09:30 UTC gives an issue date of S 09:30.
                                if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null && !invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                {
                                    recinvoicenumber = InvoiceNumber;
                                    invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringSchedule.Start))
                                    {
                                        DateTime dt = DateTime.ParseExact(invoiceDetailRequest.RecurringSchedule.Start, "MM/dd/yyyy", null);
                                        DateTime time = DateTime.UtcNow;
                                        TimeSpan span = time.TimeOfDay;
                                        DateTime issuedate = dt + span;
                                        invoiceDetail.IssueDate = issuedate;
                                    }
                                }
                                // An immediate recurring start issues the invoice now, with status
                                // Due.
                                if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                {
                                    recinvoicenumber = InvoiceNumber;
                                    invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                    invoiceDetail.IssueDate = DateTime.UtcNow;
                                }

                                // Delayed send for a new invoice: SendInvoice is read as a whole
                                // number of days. For example, "3" issues the invoice three days
                                // after today at the current time of day. A value that is not a
                                // number throws, and the request ends as InvoiceNotGenerated.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                                {
                                    // Only one-off invoices become Scheduled here. Recurring ones
                                    // are handled by the RecurringPaymentStatus check that
                                    // follows.
                                    if (!invoiceDetailRequest.IsRecurringPayment)
                                    {
                                        invoiceDetail.PaymentStatus = MessageLog.Scheduled.ToString();

                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                        {
                                            // DateTime.Today is the server's local date, while the
                                            // added time of day is UTC. Near midnight, the date
                                            // and the time can therefore come from different days.
                                            DateTime senddate = DateTime.Today.AddDays(Convert.ToInt32(invoiceDetailRequest.SendInvoice));
                                            DateTime time = DateTime.UtcNow;
                                            TimeSpan span = time.TimeOfDay;
                                            senddate = senddate + span;
                                            invoiceDetail.IssueDate = senddate;
                                        }

                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                        {
                                            DateTime dueDate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                            DateTime time = DateTime.UtcNow;
                                            TimeSpan span = time.TimeOfDay;
                                            DateTime duedate = dueDate + span;
                                            invoiceDetail.DueDate = duedate;
                                        }
                                        else
                                        {
                                            invoiceDetail.DueDate = invoiceDetail.DueDate;
                                        }
                                    }
                                    // When RecurringPaymentStatus names Recurring, the same
                                    // delayed issue date and the request's due date are applied,
                                    // with status Recurring.
                                    if (!string.IsNullOrEmpty(isrecurring))
                                    {
                                        if (isrecurring.Equals(MessageLog.Recurring.ToString()))
                                        {
                                            invoiceDetail.PaymentStatus = MessageLog.Recurring.ToString();

                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                            {
                                                DateTime senddate = DateTime.Today.AddDays(Convert.ToInt32(invoiceDetailRequest.SendInvoice));
                                                DateTime time = DateTime.UtcNow;
                                                TimeSpan span = time.TimeOfDay;
                                                senddate = senddate + span;
                                                invoiceDetail.IssueDate = senddate;
                                            }

                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                                            {
                                                DateTime dueDate = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                                                DateTime time = DateTime.UtcNow;
                                                TimeSpan span = time.TimeOfDay;
                                                DateTime duedate = dueDate + span;
                                                invoiceDetail.DueDate = duedate;
                                            }
                                            else
                                            {
                                                invoiceDetail.DueDate = invoiceDetail.DueDate;
                                            }
                                        }
                                    }
                                }

                                // An immediate send resets the status to Due and the issue date to
                                // now, overriding a recurring start date set above.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                                {
                                    invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                    invoiceDetail.IssueDate = DateTime.UtcNow;
                                }
                                // The recurring due date is derived after the issue date is final,
                                // so it follows the chosen start or send date. For example, issue
                                // day S with EachInvoiceDue 10 gives S plus 10 days at the same
                                // time of day. This replaces any due date taken from the request
                                // above.
                                if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null)
                                {
                                    int dueDay = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                    invoiceDetail.DueDate = invoiceDetail.IssueDate != null ? invoiceDetail.IssueDate.GetValueOrDefault().AddDays(dueDay) : DateTime.UtcNow.AddDays(dueDay);
                                }
                                // Email and Phone recipients are joined into one comma-separated
                                // string in request order; empty values and other types are
                                // skipped. For example, an Email A followed by a Phone B gives
                                // A,B. Concatenating onto null yields just the first value, so no
                                // leading comma appears.
                                if (invoiceDetailRequest.AdditionalRecipients != null && invoiceDetailRequest.AdditionalRecipients.Count > 0)
                                {
                                    foreach (AdditionalRecipient additionalrecipent in invoiceDetailRequest.AdditionalRecipients)
                                    {
                                        if (additionalrecipent.Type == "Email")
                                        {
                                            if (invoiceDetail.AdditionalRecipients == null)
                                            {
                                                if (!string.IsNullOrEmpty(additionalrecipent.Value))
                                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + additionalrecipent.Value;
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(additionalrecipent.Value))
                                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + additionalrecipent.Value;
                                            }

                                        }
                                        else if (additionalrecipent.Type == "Phone")
                                        {
                                            if (invoiceDetail.AdditionalRecipients == null)
                                            {
                                                if (!string.IsNullOrEmpty(additionalrecipent.Value))
                                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + additionalrecipent.Value;
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrEmpty(additionalrecipent.Value))
                                                    invoiceDetail.AdditionalRecipients = invoiceDetail.AdditionalRecipients + "," + additionalrecipent.Value;
                                            }

                                        }
                                    }
                                }

                                // A back-dated invoice copies its dates from the recurring
                                // schedule view row whose NextInvoiceNumber equals the number as
                                // sent, before any merchant prefix, and forces status Due. This
                                // block runs last, so it overrides every date and status set
                                // above. When no row matches, those values stay as they are.
                                if (invoiceDetailRequest.IsBackDateInvoice)
                                {
                                    var invoiceback = objEntity.VRecurringScheduleForMobile.Where(x => x.NextInvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                    if (invoiceback != null)
                                    {
                                        invoiceDetail.CreatedDate = invoiceback.GenerateFutureInvoiceDate;
                                        invoiceDetail.ModifiedDate = invoiceback.GenerateFutureInvoiceDate;
                                        invoiceDetail.IssueDate = invoiceback.GenerateInvoiceDate;
                                        invoiceDetail.DueDate = invoiceback.NextDueDate;
                                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                    }
                                }
                                // The insert is saved here, and invoiceDetail.Id is read only
                                // after this save by every child row written afterwards.
                                objEntity.InvoiceDetails.Add(invoiceDetail);
                                objEntity.SaveChanges();

                                if (invoiceDetailRequest.CustomerInfo.CustomerId > 0)
                                {
                                    tbl_CustomerInformation updatedcustomerinfo = objEntity.tbl_CustomerInformation.Where(x => x.customerid == invoiceDetailRequest.CustomerInfo.CustomerId).FirstOrDefault();
                                    if (updatedcustomerinfo != null)
                                    {
                                        updatedcustomerinfo.EmailId = invoiceDetailRequest.CustomerInfo.EmailId;
                                        updatedcustomerinfo.MobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber;
                                        objEntity.SaveChanges();
                                    }
                                }


                                // Attachments uploaded before the invoice existed are linked to it
                                // through ReferenceID. Only rows not marked deleted move to the
                                // new invoice Id and take its creator.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.ReferenceID))
                                {
                                    List<InvoiceAttachments> updateFileAttachment = objEntity.InvoiceAttachments.Where(x => x.ReferenceId == invoiceDetailRequest.ReferenceID && x.IsDelete == false).ToList();
                                    if (updateFileAttachment != null && updateFileAttachment.Count > 0)
                                    {
                                        foreach (InvoiceAttachments newInvoiceAttachment in updateFileAttachment)
                                        {
                                            newInvoiceAttachment.InvoiceId = invoiceDetail.Id;
                                            newInvoiceAttachment.CreatedBy = invoiceDetail.CreatedBy;
                                            objEntity.SaveChanges();
                                        }
                                    }
                                }
                                // Every new invoice gets a payment method row, even when the
                                // request lists no methods. The row is saved first and then looked
                                // up by Id to set its flags.
                                allowedPaymentMethod.InvoiceId = invoiceDetail.Id;
                                objEntity.AllowedPaymentMethod.Add(allowedPaymentMethod);
                                objEntity.SaveChanges();
                                if (invoiceDetailRequest.AllowedPaymentMethod != null)
                                {
                                    // Find returns the row this context has just inserted and
                                    // tracks, so the flag changes below update that same row.
                                    AllowedPaymentMethod updateModel = objEntity.AllowedPaymentMethod.Find(allowedPaymentMethod.Id);
                                    // Each listed value is converted to an int and matched against
                                    // AllowedPaymentMethodType. A match sets its flag to true,
                                    // unknown values are ignored, and a duplicate sets the same
                                    // flag again. All flags are saved in one call after the loop.
                                    for (int i = 0; i < invoiceDetailRequest.AllowedPaymentMethod.Length; i++)
                                    {
                                        switch (Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[i]))
                                        {
                                            case (int)AllowedPaymentMethodType.ACH:
                                                updateModel.IsACH = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.Card:
                                                updateModel.IsCardTransaction = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.ApplePay:
                                                updateModel.IsApplePay = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.GooglePay:
                                                updateModel.IsGooglePay = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.SamsungPay:
                                                updateModel.IsSamsungPay = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.WalletPay:
                                                updateModel.IsWalletPay = true;
                                                break;
                                            case (int)AllowedPaymentMethodType.GiftCard:
                                                updateModel.IsGiftCardPay = true;
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    objEntity.SaveChanges();
                                }
                                // The schedule row stores the request's repeat, end and due
                                // settings. It is tied to the invoice Id and saved as active and
                                // not deleted.
                                if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null)
                                {
                                    // For an immediate start, the stored Start is the actual issue
                                    // date formatted as MM/dd/yyyy, so the row holds a date rather
                                    // than the word Immediately. A dated start is stored exactly
                                    // as sent.
                                    if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                    {
                                        RecurringSchedule reccurringscheduleObj = new RecurringSchedule();
                                        reccurringscheduleObj.Start = Convert.ToDateTime(invoiceDetail.IssueDate).ToString("MM/dd/yyyy");
                                        reccurringscheduleObj.RepeatCount = invoiceDetailRequest.RecurringSchedule.RepeatCount;
                                        reccurringscheduleObj.RepeatType = invoiceDetailRequest.RecurringSchedule.RepeatType;
                                        reccurringscheduleObj.EndType = invoiceDetailRequest.RecurringSchedule.EndType;
                                        reccurringscheduleObj.EndValue = invoiceDetailRequest.RecurringSchedule.EndValue;
                                        reccurringscheduleObj.EachInvoiceDue = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                        reccurringscheduleObj.IsAutoPayment = invoiceDetailRequest.RecurringSchedule.IsAutoPayment;
                                        reccurringscheduleObj.InvoiceID = invoiceDetail.Id;
                                        reccurringscheduleObj.IsActive = true;
                                        reccurringscheduleObj.IsDelete = false;
                                        objEntity.RecurringSchedule.Add(reccurringscheduleObj);
                                    }
                                    else
                                    {
                                        RecurringSchedule reccurringscheduleObj = new RecurringSchedule()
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
                                        objEntity.RecurringSchedule.Add(reccurringscheduleObj);
                                    }
                                    objEntity.SaveChanges();
                                }
                                // This message survives only if no later step replaces the
                                // response object.
                                createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceGenerated", culture);

                            }
                            //code for invoice reminders

                            if (invoiceDetailRequest.Reminders != null && invoiceDetailRequest.Reminders.Count > 0)
                            {
                                // Reminders are written for both new and edited invoices. Each
                                // takes the invoice Id, merchantId as its creator and an active
                                // flag, and is saved as it is added.
                                foreach (MobileApp.Model.Reminders reminder in invoiceDetailRequest.Reminders)
                                {
                                    // Every reminder field except InvoiceID, CreatedBy and
                                    // IsActive is taken from the request entry.
                                    invoiceReminder.InvoiceID = invoiceDetail.Id;
                                    invoiceReminder.ReminderType = reminder.ReminderType;
                                    invoiceReminder.Message = reminder.Message;
                                    invoiceReminder.CreatedBy = merchantId;
                                    invoiceReminder.IsActive = true;
                                    invoiceReminder.Days = reminder.Days;
                                    invoiceReminder.Type = reminder.Type;

                                    objEntity.InvoiceReminders.Add(invoiceReminder);
                                    objEntity.SaveChanges();
                                }
                            }

                            // A delayed send is also recorded as an AfterIssueDate reminder of
                            // Type Invoice, whose Days is the numeric SendInvoice; for example,
                            // "5" gives Days 5. This applies to edits as well. CreatedOn uses
                            // local time, not UTC.
                            if (invoiceDetailRequest.SendInvoice != null && !string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice) && !invoiceDetailRequest.SendInvoice.Equals("Immediately"))
                            {
                                invoiceReminder = new InvoiceReminders();
                                invoiceReminder.InvoiceID = invoiceDetail.Id;
                                invoiceReminder.ReminderType = "AfterIssueDate";
                                invoiceReminder.CreatedBy = merchantId;
                                invoiceReminder.CreatedOn = DateTime.Now;
                                invoiceReminder.IsActive = true;
                                invoiceReminder.Type = "Invoice";
                                invoiceReminder.SendInvoice = invoiceDetailRequest.SendInvoice;
                                invoiceReminder.Days = Convert.ToInt32(invoiceDetailRequest.SendInvoice);
                                objEntity.InvoiceReminders.Add(invoiceReminder);
                                objEntity.SaveChanges();
                            }
                            // Recomputes the recurring due date on the tracked entity for both
                            // paths. The change reaches the database only through a later
                            // SaveChanges on this context.
                            if (invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null)
                            {
                                int dueDay = invoiceDetailRequest.RecurringSchedule.EachInvoiceDue;
                                invoiceDetail.DueDate = invoiceDetail.IssueDate != null ? invoiceDetail.IssueDate.GetValueOrDefault().AddDays(dueDay) : DateTime.UtcNow.AddDays(dueDay);
                            }

                            #region items details
                            // Order-level discounts are saved as one row per entry against the
                            // invoice Id. A null list skips this step.
                            if (invoiceDetailRequest.OrderDiscounts != null)
                            {
                                foreach (OrderDiscount orderdiscounts in invoiceDetailRequest.OrderDiscounts)
                                {
                                    #region MobileOrderDiscount
                                    MobileOrderDiscount mobileorderdiscount = new MobileOrderDiscount()
                                    {
                                        Discount = orderdiscounts.Discount,
                                        Price = orderdiscounts.Price,
                                        InvoiceId = invoiceDetail.Id,
                                        amount = orderdiscounts.Amount,
                                        dollarOrPercent = orderdiscounts.DollarOrPercent,
                                        CustomDiscount = orderdiscounts.CustomDiscount,
                                        DiscountID = orderdiscounts.DiscountID
                                    };
                                    objEntity.MobileOrderDiscount.Add(mobileorderdiscount);
                                    objEntity.SaveChanges();
                                    #endregion
                                }
                            }

                            // Each item is saved first. Its stock and reorder level are then
                            // adjusted, and its modifiers, item discounts and item taxes are saved
                            // against the item's ItemId and the invoice Id.
                            if (invoiceDetailRequest.Items != null)
                            {
                                foreach (Model.Items items in invoiceDetailRequest.Items)
                                {


                                    // Each item row points to the invoice and keeps the request's
                                    // ItemId as its InventoryID.
                                    mobileitemsdetails.InvoiceId = invoiceDetail.Id;
                                    mobileitemsdetails.InventoryID = items.ItemId;
                                    mobileitemsdetails.IsInventoryItem = items.IsInventoryItem;
                                    // Null text becomes empty and null amounts become 0, so the
                                    // gift card check below can call ToLower on ItemName.
                                    // LeftQuantityAfterRefund starts equal to the quantity sold.
                                    mobileitemsdetails.Category = items.Category == null ? string.Empty : items.Category;
                                    mobileitemsdetails.ItemName = items.ItemName == null ? string.Empty : items.ItemName;
                                    mobileitemsdetails.Quantity = !items.Quantity.HasValue ? 0 : items.Quantity;
                                    mobileitemsdetails.LeftQuantityAfterRefund = !items.Quantity.HasValue ? 0 : items.Quantity;
                                    mobileitemsdetails.FoodAmount = !items.FoodAmount.HasValue ? 0 : items.FoodAmount;
                                    mobileitemsdetails.ItemTaxAmount = !items.ItemTaxAmount.HasValue ? 0 : items.ItemTaxAmount;
                                    mobileitemsdetails.ItemODAmount = !items.ItemODAmount.HasValue ? 0 : items.ItemODAmount;
                                    mobileitemsdetails.Amount = !items.Amount.HasValue ? 0 : items.Amount;
                                    mobileitemsdetails.IsActive = true;
                                    // CreatedDate uses local time, unlike the UTC dates on the
                                    // invoice.
                                    mobileitemsdetails.CreatedDate = DateTime.Now;
                                    mobileitemsdetails.Discount = !items.Discount.HasValue ? 0 : Convert.ToDecimal(items.Discount);
                                    mobileitemsdetails.IsSplitItemPayment = items.IsSplitItemPayment;
                                    mobileitemsdetails.IsDefaultTax = items.IsDefaultTax;
                                    mobileitemsdetails.IsTaxable = items.IsTaxable;


                                    // The row is saved before the stock update so that its ItemId
                                    // exists. That ItemId is passed to stock tracking and used by
                                    // the child rows.
                                    objEntity.MobileItemsDetails.Add(mobileitemsdetails);
                                    objEntity.SaveChanges();

                                    // Stock is reduced only for inventory items that have a
                                    // positive InventoryID and whose name is not "gift card" in
                                    // any letter case. The reorder check then runs on the reduced
                                    // stock and may notify merchantId.
                                    if (mobileitemsdetails.IsInventoryItem && mobileitemsdetails.InventoryID > 0 && mobileitemsdetails.ItemName.ToLower() != "gift card")
                                    {
                                        // A null InventoryID or Quantity falls back to 0. The
                                        // row's ItemId and the table name are passed as the source
                                        // of the stock change.
                                        blQuantitymanage.MinusInventoryItemStock(mobileitemsdetails.InventoryID ?? 0, mobileitemsdetails.Quantity ?? 0, mobileitemsdetails.ItemId, "MobileItemsDetails", objEntity);
                                        //to check if item inventory is less than preset quantity for reorder and email lowstock email to merchant if necessary.
                                        ChkInventoryReorderQuantityLevel(mobileitemsdetails.InventoryID ?? 0, merchantId, objEntity);
                                    }

                                    // Item ids are collected as a comma-separated list; for
                                    // example, ids 7 and 9 give "7,9". Items with an ItemId of 0
                                    // or less are left out.
                                    if (mobileitemsdetails.ItemId > 0)
                                    {
                                        if (string.IsNullOrEmpty(inventoryitemids))
                                        {
                                            inventoryitemids = inventoryitemids + mobileitemsdetails.ItemId;
                                        }
                                        else
                                        {
                                            inventoryitemids = inventoryitemids + "," + mobileitemsdetails.ItemId;
                                        }
                                    }
                                    #region ItemModifier
                                    if (items.Modifiers != null)
                                    {
                                        // Each modifier is saved first so its ID can be passed to
                                        // MinusModifierStock as the source row. The modifier's own
                                        // reorder level is then checked, and a null ModifierID
                                        // checks id 0.
                                        foreach (Model.ItemModifier mobileitemmodifier in items.Modifiers)
                                        {
                                            MobileItemModifier itemModifier = new MobileItemModifier();
                                            itemModifier.ModifierID = mobileitemmodifier.ModifierID;
                                            itemModifier.Price = mobileitemmodifier.Price;
                                            itemModifier.Modifier = mobileitemmodifier.Modifier;
                                            itemModifier.ItemId = mobileitemsdetails.ItemId;
                                            itemModifier.Quantity = mobileitemmodifier.Quantity;
                                            itemModifier.InvoiceId = invoiceDetail.Id;
                                            itemModifier.ModifierGroupID = mobileitemmodifier.ModifierGroupID;
                                            objEntity.MobileItemModifier.Add(itemModifier);
                                            objEntity.SaveChanges();

                                            if (itemModifier != null)
                                            {
                                                blQuantitymanage.MinusModifierStock(Convert.ToInt32(itemModifier.ModifierID), itemModifier.Quantity, itemModifier.ID, "MobileItemModifier", objEntity);
                                                ChkModifierReorderQuantityLevel(itemModifier.ModifierID ?? 0, merchantId, objEntity);
                                            }
                                        }
                                    }
                                    #endregion
                                    #region ItemDiscount
                                    if (items.ItemDiscounts != null)
                                    {
                                        foreach (Model.ItemDiscount itemDiscount in items.ItemDiscounts)
                                        {
                                            MobileItemDiscount mobileitemdiscount = new MobileItemDiscount();
                                            mobileitemdiscount.Discount = itemDiscount.Discount;
                                            mobileitemdiscount.Price = itemDiscount.Price;
                                            mobileitemdiscount.ItemId = mobileitemsdetails.ItemId;
                                            mobileitemdiscount.InvoiceId = invoiceDetail.Id;
                                            mobileitemdiscount.amount = itemDiscount.Amount;
                                            mobileitemdiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                            mobileitemdiscount.CustomDiscount = itemDiscount.CustomDiscount;
                                            mobileitemdiscount.IsCheck = itemDiscount.IsCheck;

                                            // A nonzero ID takes precedence as the stored
                                            // DiscountID; otherwise the request's DiscountID is
                                            // used.
                                            if (itemDiscount.ID != 0 && itemDiscount.ID != 0)
                                                mobileitemdiscount.DiscountID = itemDiscount.ID;
                                            else
                                                mobileitemdiscount.DiscountID = itemDiscount.DiscountID;

                                            objEntity.MobileItemDiscount.Add(mobileitemdiscount);
                                            objEntity.SaveChanges();
                                        }
                                    }
                                    #endregion
                                    #region mobileitemtaxInvoice
                                    if (items.ItemTax != null)
                                    {
                                        // Item taxes are stored as active, with TaxValue converted
                                        // to double. Percentage and IsCheck are copied as sent.
                                        foreach (Model.ItemTax itemtax in items.ItemTax)
                                        {
                                            MobileItemTaxInvoice itemtaxinvoice = new MobileItemTaxInvoice();
                                            itemtaxinvoice.TaxId = itemtax.TaxId;
                                            itemtaxinvoice.TaxName = itemtax.TaxName;
                                            itemtaxinvoice.TaxValue = Convert.ToDouble(itemtax.TaxValue);
                                            itemtaxinvoice.ItemId = mobileitemsdetails.ItemId;
                                            itemtaxinvoice.IsActive = true;
                                            itemtaxinvoice.InvoiceId = invoiceDetail.Id;
                                            itemtaxinvoice.Percentage = itemtax.Percentage;
                                            itemtaxinvoice.IsCheck = itemtax.IsCheck;
                                            objEntity.MobileItemTaxInvoice.Add(itemtaxinvoice);
                                            objEntity.SaveChanges();
                                        }
                                    }
                                    #endregion
                                }
                            }
                            #endregion
                            #region FileAttachmentMobileApp
                            // Attachments are read back by invoice Id, so the list includes the
                            // rows relinked above. An empty list leaves invoiceDetailAttachments
                            // unset.
                            List<InvoiceAttachments> fileattachementlist = objEntity.InvoiceAttachments.Where(x => x.InvoiceId == invoiceDetail.Id).ToList();

                            if (fileattachementlist.Count > 0)
                            {
                                // Each URL joins BucketPath, InvoiceAttachment, the ReferenceId
                                // and the file name with slashes. BucketPath itself must end with
                                // a slash; for example, B/ gives B/InvoiceAttachment/R1/f.pdf.
                                string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
                                string subDirectory = "InvoiceAttachment";

                                createinvoiceResponseObj.invoiceDetailAttachments = fileattachementlist.Select(x =>
                                 new InvoiceDetailAttachments()
                                 {
                                     FileName = x.FileName,
                                     Id = x.Id,
                                     ReferenceId = x.ReferenceId,
                                     InvoiceId = x.InvoiceId,
                                     FilePathUrl = bucketPath + subDirectory + "/" + x.ReferenceId + "/" + x.FileName
                                 }).ToList();
                            }
                            #endregion

                            // Non-draft recurring invoices get child invoices numbered from
                            // recinvoicenumber. An immediate start creates -R-0001 through
                            // SaveFirstRecurring and -R-0002 through SaveNextRecurring; a dated
                            // start creates only -R-0001. These branches return directly, so the
                            // payload built below is not attached to their response.
                            if (!invoiceDetailRequest.IsDraft && invoiceDetailRequest.IsRecurringPayment == true && invoiceDetailRequest.RecurringSchedule != null)
                            {
                                if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                {
                                    if (!string.IsNullOrEmpty(recinvoicenumber))
                                    {
                                        recinvoicenumber = recinvoicenumber + "-R-0001";

                                        // The child number is checked before SaveFirstRecurring
                                        // writes anything. A clash returns failure even though the
                                        // parent invoice and its related rows are already saved.
                                        if (CheckInvoiceAlreadyExists(recinvoicenumber) > 0)
                                        {
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNumberExists", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                            return createinvoiceresponse;
                                        }


                                        // The saved parent invoice, the merchant and the parent
                                        // user id are passed on, with a missing Parent_UserId
                                        // becoming 0. A null result means the child was not
                                        // created.
                                        createinvoiceresponse = SaveFirstRecurring(recinvoicenumber, invoiceDetailRequest, invoiceDetail, merchantInfo, objMultiMerchantEmail.Parent_UserId ?? 0, objEntity);
                                        if (createinvoiceresponse != null)
                                        {
                                            InvoiceNumber = recinvoicenumber;
                                            // The seven-character -R-0001 suffix is cut off and
                                            // -R-0002 appended; for example, 907315-42-R-0001
                                            // becomes 907315-42-R-0002.
                                            recinvoicenumber = recinvoicenumber.Substring(0, recinvoicenumber.Length - "-R-0001".Length);
                                            recinvoicenumber = recinvoicenumber + ("-R-0002");

                                            if (CheckInvoiceAlreadyExists(recinvoicenumber) > 0)
                                            {
                                                createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNumberExists", culture);
                                                createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                                return createinvoiceresponse;
                                            }

                                            // The result of SaveNextRecurring is not inspected.
                                            // Status and message are then overwritten with success
                                            // on the response that SaveFirstRecurring returned.
                                            SaveNextRecurring(recinvoicenumber, invoiceDetailRequest, invoiceDetail, merchantInfo, objMultiMerchantEmail.Parent_UserId ?? 0, objEntity);

                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Success", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceGenerated", culture);
                                            return createinvoiceresponse;
                                        }
                                        else
                                        {
                                            // A fresh response is built because the null result
                                            // cannot carry the failure.
                                            createinvoiceresponse = new CreateInvoiceResponse();
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                            return createinvoiceresponse;
                                        }
                                    }
                                }
                                else
                                {
                                    // Child creation runs only when a recurring number was set for
                                    // this invoice.
                                    if (!invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately") && !string.IsNullOrEmpty(recinvoicenumber))
                                    {
                                        recinvoicenumber = recinvoicenumber + "-R-0001";

                                        if (CheckInvoiceAlreadyExists(recinvoicenumber) > 0)
                                        {
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNumberExists", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                            return createinvoiceresponse;
                                        }


                                        // As in the immediate case, a non-null result from
                                        // SaveFirstRecurring becomes the returned response, with
                                        // success status and the InvoiceGenerated message.
                                        createinvoiceresponse = SaveFirstRecurring(recinvoicenumber, invoiceDetailRequest, invoiceDetail, merchantInfo, objMultiMerchantEmail.Parent_UserId ?? 0, objEntity);
                                        if (createinvoiceresponse != null)
                                        {
                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Success", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceGenerated", culture);
                                            return createinvoiceresponse;
                                        }
                                        else
                                        {
                                            createinvoiceresponse = new CreateInvoiceResponse();
                                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", culture);
                                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                                            return createinvoiceresponse;
                                        }
                                    }
                                }
                            }
                            // basic info

                            invoiceDetail.IssueDate = invoiceDetail.IssueDate;
                            invoiceDetail.Discount = invoiceDetail.Discount;

                            // The payload echoes most collections from the request and most single
                            // values from the saved entity. Language is set twice and ends as the
                            // resolved culture.
                            createinvoiceResponseObj.CustomerInfo = invoiceDetailRequest.CustomerInfo;
                            createinvoiceResponseObj.MerchantInfo = merchantInfo;

                            createinvoiceResponseObj.Items = invoiceDetailRequest.Items;
                            createinvoiceResponseObj.Reminders = invoiceDetailRequest.Reminders;
                            createinvoiceResponseObj.RecurringSchedule = invoiceDetailRequest.RecurringSchedule;
                            createinvoiceResponseObj.AdditionalRecipients = invoiceDetailRequest.AdditionalRecipients;
                            createinvoiceResponseObj.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                            createinvoiceResponseObj.AllowedPaymentMethod = invoiceDetailRequest.AllowedPaymentMethod;
                            createinvoiceResponseObj.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                            createinvoiceResponseObj.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                            createinvoiceResponseObj.PaymentStatus = invoiceDetail.PaymentStatus;
                            createinvoiceResponseObj.IsReminder = invoiceDetail.IsReminder ?? false;
                            createinvoiceResponseObj.IsShippingAddress = invoiceDetail.IsShippingAddress ?? false;
                            createinvoiceResponseObj.AllowTip = invoiceDetail.AllowTip ?? false;
                            createinvoiceResponseObj.InvoiceMessage = invoiceDetail.InvoiceMessage;
                            createinvoiceResponseObj.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                            createinvoiceResponseObj.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            createinvoiceResponseObj.Id = invoiceDetail.Id;
                            createinvoiceResponseObj.IsRetail = invoiceDetail.IsRetail;
                            createinvoiceResponseObj.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                            createinvoiceResponseObj.Language = invoiceDetail.M_Language;
                            createinvoiceResponseObj.Latitude = invoiceDetail.Latitude;
                            createinvoiceResponseObj.Longitude = invoiceDetail.Longitude;
                            createinvoiceResponseObj.TenderType = invoiceDetail.TenderType;
                            createinvoiceResponseObj.UserId = invoiceDetail.UserId ?? 0;
                            createinvoiceResponseObj.SendVia = invoiceDetail.SendVia;
                            createinvoiceResponseObj.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                            createinvoiceResponseObj.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                            createinvoiceResponseObj.TaxAmount = invoiceDetail.TaxAmount;
                            createinvoiceResponseObj.TaxPercentage = invoiceDetail.TaxPercentage;
                            // DueDate and RecurringEndDate are turned into text with
                            // Convert.ToString, so their format follows the current culture.
                            createinvoiceResponseObj.DueDate = Convert.ToString(invoiceDetail.DueDate);
                            createinvoiceResponseObj.IsRecurringPayment = invoiceDetail.IsRecurringPayment;
                            createinvoiceResponseObj.RecurringEndDate = Convert.ToString(invoiceDetail.RecurringEndDate);
                            createinvoiceResponseObj.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            createinvoiceResponseObj.IsDraft = invoiceDetail.IsDraft;
                            createinvoiceResponseObj.Discount = Convert.ToDouble(invoiceDetail.Discount);
                            createinvoiceResponseObj.IsOptinRewardProgram = invoiceDetail.IsOptinRewardProgram;
                            createinvoiceResponseObj.AllowAutomaticPayment = invoiceDetail.AllowAutomaticPayment;
                            createinvoiceResponseObj.Language = culture;
                            createinvoiceResponseObj.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                            createinvoiceResponseObj.IsVerifoneInvoice = invoiceDetail.IsVerifoneInvoice;
                            createinvoiceResponseObj.CreateInvoiceFrom = invoiceDetail.CreateInvoiceFrom;
                            createinvoiceResponseObj.UpdateInvoiceFrom = invoiceDetail.UpdateInvoiceFrom;
                            createinvoiceResponseObj.TerminalID = invoiceDetail.TerminalID;
                            // CustomerInfo here is the request's object assigned above, so it must
                            // be non-null. Its WhatsappNumber and country code are replaced with
                            // the values stored on the invoice.
                            createinvoiceResponseObj.CustomerInfo.WhatsappNumber = invoiceDetail.WhatsappNumber;
                            createinvoiceResponseObj.CustomerInfo.WhatsappCountryCode = invoiceDetail.CountryCodeKeyValue;
                            // Without a sent parent number, this field falls back to the local
                            // InvoiceNumber, which is assigned on the create path.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                            {
                                createinvoiceResponseObj.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                            }
                            else
                            {
                                createinvoiceResponseObj.Parent_InvoiceNumber = InvoiceNumber;
                            }

                            #region send invoice
                            // Sending rules: drafts are never sent, and recurring invoices are
                            // sent only with an immediate start. One-off invoices are sent unless
                            // SendVia is manually, and then only when SendInvoice is empty, is
                            // Immediately, or the invoice is back-dated.
                            if (!invoiceDetail.IsDraft)
                            {
                                if (invoiceDetailRequest.IsRecurringPayment)
                                {
                                    if (invoiceDetailRequest.RecurringSchedule != null && invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                    {
                                        // GenerateInvoiceResponse replaces the whole response
                                        // object, so its Message stays in the final result. Only
                                        // its ReceiptURL is copied into the payload, which later
                                        // replaces its ResponseData.
                                        createinvoiceresponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, invoiceDetailRequest.Items, createinvoiceResponseObj.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, culture, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                        if (createinvoiceresponse.ResponseData != null)
                                        {
                                            createinvoiceResponseObj.ReceiptURL = createinvoiceresponse.ResponseData.ReceiptURL;
                                        }
                                    }
                                }
                                else
                                {
                                    // SendVia is compared in lower case, so Manually and MANUALLY
                                    // also skip sending.
                                    if (invoiceDetail.SendVia != null && !invoiceDetail.SendVia.ToLower().Equals("manually"))
                                    {
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.SendInvoice))
                                        {
                                            if (invoiceDetailRequest.SendInvoice.Equals("Immediately") || invoiceDetailRequest.IsBackDateInvoice)
                                            {
                                                // SendInvoice set to Immediately, or a back-dated
                                                // invoice, is sent now through the same call as
                                                // above.
                                                createinvoiceresponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, invoiceDetailRequest.Items, createinvoiceResponseObj.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, culture, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                                if (createinvoiceresponse.ResponseData != null)
                                                {
                                                    createinvoiceResponseObj.ReceiptURL = createinvoiceresponse.ResponseData.ReceiptURL;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A one-off invoice with no SendInvoice value is also
                                            // sent now.
                                            createinvoiceresponse = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetail, merchantInfo, invoiceDetailRequest.Items, createinvoiceResponseObj.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, culture, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                            if (createinvoiceresponse.ResponseData != null)
                                            {
                                                createinvoiceResponseObj.ReceiptURL = createinvoiceresponse.ResponseData.ReceiptURL;
                                            }
                                        }
                                    }
                                }
                            }

                            // A manual invoice gets a link instead of being sent. The UTF-8 bytes
                            // of the invoice number are Base64-encoded and appended to
                            // MobileInvoiceURL, replacing any ReceiptURL set above.
                            if (invoiceDetail.SendVia != null && invoiceDetail.SendVia.ToLower().Equals("manually"))
                            {
                                string invoiceIdBase64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
                                createinvoiceResponseObj.ReceiptURL = MobileInvoiceURL + invoiceIdBase64;
                            }
                            #endregion
                            // SendInvoice is echoed exactly as sent, whether it is a day count or
                            // Immediately.
                            createinvoiceResponseObj.SendInvoice = invoiceDetailRequest.SendInvoice;
                            createinvoiceResponseObj.InvoiceNumber = invoiceDetail.InvoiceNumber;
                            // The payload is attached and success is set last. The Message is
                            // whatever the create, update or send step left on the current
                            // response object.
                            createinvoiceresponse.ResponseData = createinvoiceResponseObj;
                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Success", culture);
                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Reached when the stored procedure returned no row; nothing has been
                            // written to the database.
                            createinvoiceresponse.Message = GenericHandler.GetResourceValue("invalidUser", culture);
                            createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception inside the context block is logged and reported as
                        // InvoiceNotGenerated. Rows already saved by earlier SaveChanges calls are
                        // not rolled back here.
                        ErrorLogging.LogError(e);
                        createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", culture);
                        createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                    }
                }
                return createinvoiceresponse;
            }
            catch (Exception e)
            {
                // Catches failures outside the inner try, such as creating or disposing the
                // context, and returns them as InvoiceNotGenerated.
                createinvoiceresponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", culture);
                createinvoiceresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                createinvoiceresponse.Status = GenericHandler.GetResourceValue("Failed", culture);
                ErrorLogging.LogError(e);
                return createinvoiceresponse;
            }

        }

        #endregion createinvoice
    }
}
