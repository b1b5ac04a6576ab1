/*
 * Data-access operations for the mobile app, all on the partial DLDetails class, each opening its
 * own MobileApp_Entities context for the length of one call. Covered here: replacing a user's
 * security answers and marking the account activated, storing Google/Apple pay records, resending
 * invoices, invoice reminders and receipts, checking a login token, and saving tip settings. Most
 * methods first turn the logged-in email and ParentUserId into a merchant record through
 * usp_MultipleMobileMerchantIdByEmailId, then get a language from GetUserLanguage so that
 * GenericHandler.GetResourceValue can localize status text. Message building is handed off to
 * GetInvoiceDetail, GenerateResponse, PopulateMailerBody and GenerateResponseForMail. Exceptions
 * are logged and turned into a Failed status, except that the payment save rethrows and token
 * validation returns false.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Mail;
using System.Web;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// function to insert security answer
        /// </summary>
        /// <param name="securityAnswerRequest">list of security question and answers</param>
        /// <returns>status</returns>
        public SaveSecurityQuestionResponse SaveSecurityAnswer(SaveSecurityAnswerListRequest securityAnswerRequest)
        {
            // Status and StatusCode are set only at the end of the try block or in the catch, so
            // the caller always receives one or the other.
            SaveSecurityQuestionResponse saveSecurityAnswerResult = new SaveSecurityQuestionResponse();
            MobileSecurityAnswer mobileSecurityAnswer = new MobileSecurityAnswer();
            // The language is read before the try so that the catch block can also localize its
            // failure text.
            string language = securityAnswerRequest.Language;
            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The user name comes from the first list entry. An empty list throws here, so
                    // the catch returns Failed before anything is deleted.
                    string userNameVal = securityAnswerRequest.ListSecurityAnswer[0].UserName;
                    // Every stored answer for this user is loaded so that the save replaces the
                    // user's answer set rather than adding to it.
                    var userEntries = dbcontext.MobileSecurityAnswer.Where(x => x.UserName == userNameVal).ToList();
                    if (!Equals(userEntries, null))
                    {
                        foreach (var entry in userEntries.ToList())
                        {
                            dbcontext.MobileSecurityAnswer.Remove(entry);
                        }
                        // The deletions are committed on their own, before any insert. A failure
                        // in the insert loop below therefore still leaves the old answers removed.
                        dbcontext.SaveChanges();
                    }
                    // Each request item is written with the current UTC time and IsActive set to
                    // true, and SaveChanges runs once per item.
                    foreach (var item in securityAnswerRequest.ListSecurityAnswer)
                    {
                        mobileSecurityAnswer.QuestionId = item.QuestionId;
                        mobileSecurityAnswer.UserName = item.UserName;
                        mobileSecurityAnswer.Answer = item.Answer;
                        mobileSecurityAnswer.CreatedDate = DateTime.UtcNow;
                        mobileSecurityAnswer.IsActive = true;
                        dbcontext.MobileSecurityAnswer.Add(mobileSecurityAnswer);
                        dbcontext.SaveChanges();
                    }
                    // The user name is read again from the first entry to find the matching
                    // profile. Lowering both sides of the comparison on the next line makes the
                    // email match case-insensitive.
                    string userName = securityAnswerRequest.ListSecurityAnswer.AsEnumerable().FirstOrDefault().UserName.ToString();
                    // Only an active, non-deleted profile matches. If none is found the answers
                    // stay saved and no activation change is made.
                    var userExist = dbcontext.MobileUserDetails.Where(x => x.EmailId.ToLower() == userName.ToLower() && x.IsActive && x.IsDeleted == false).FirstOrDefault();
                    if (!Equals(userExist, null))
                    {
                        // Clearing the OTP and setting IsAlreadyActivated records that the account
                        // has finished activation now that its answers are stored.
                        userExist.OTP = string.Empty;
                        userExist.IsAlreadyActivated = true;
                        dbcontext.SaveChanges();
                    }
                }
                // Success is reached only when every database step above has completed without an
                // exception.
                saveSecurityAnswerResult.Status = GenericHandler.GetResourceValue("Success", language);
                saveSecurityAnswerResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }
            catch (Exception ex)
            {
                // Any exception, whether from an empty list or from the database, is logged and
                // reported as DataNotSaved/Failed instead of being rethrown.
                saveSecurityAnswerResult.Message = GenericHandler.GetResourceValue("DataNotSaved", language);
                saveSecurityAnswerResult.Status = GenericHandler.GetResourceValue("Failed", language);
                saveSecurityAnswerResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return saveSecurityAnswerResult;
        }


        /// <summary>
        /// function to save google and applepayment
        /// </summary>
        /// <param name="objGoogleApplePaymentRequest">input param</param>
        /// <returns></returns>
        public GoogleApplepayDetail SaveGoogleApplePayment(GoogleApplepayDetail objGoogleApplePaymentRequest)
        {
            GoogleApplepayDetail objGoogleApplepayDetail = new GoogleApplepayDetail();

            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The request fields are copied one-to-one into a new AndroidIosPaymentDetails
                    // row. DeviceType records which platform the payment came from.
                    AndroidIosPaymentDetails objAndroidPayDetails = new AndroidIosPaymentDetails();
                    objAndroidPayDetails.Invoicenumber = objGoogleApplePaymentRequest.Invoicenumber;
                    objAndroidPayDetails.Amount = objGoogleApplePaymentRequest.Amount;
                    objAndroidPayDetails.Userid = objGoogleApplePaymentRequest.Userid;
                    objAndroidPayDetails.Username = objGoogleApplePaymentRequest.Username;
                    objAndroidPayDetails.Transactionid = objGoogleApplePaymentRequest.Transactionid;
                    // Convert.ToDateTime uses the current culture. A null value becomes
                    // DateTime.MinValue, and a string it cannot parse throws, which ends in the
                    // catch below.
                    objAndroidPayDetails.Transactiondate = Convert.ToDateTime(objGoogleApplePaymentRequest.Transactiondate);
                    objAndroidPayDetails.DeviceType = objGoogleApplePaymentRequest.DeviceType;

                    dbcontext.AndroidIosPaymentDetails.Add(objAndroidPayDetails);
                    // A single SaveChanges inserts the payment row.
                    dbcontext.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods in this class, the error is logged and then rethrown,
                // so the caller gets the exception instead of a status response.
                ErrorLogging.LogError(ex);
                throw;
            }
            return objGoogleApplepayDetail;
        }


        /// <summary>
        /// function to resend invoice SMS and email
        /// </summary>
        /// <param name="resendReceiptRequest">input invoice details</param>
        /// <returns>status</returns>
        public CashReceiptResponse ResendInvoice(ResendReceiptRequest resendReceiptRequest)
        {
            // The language stays empty when the logged-in user cannot be resolved. In that case
            // the resource lookups below receive an empty language.
            string SenderLanguage = string.Empty;
            CashReceiptResponse GetreceiptDetail = new CashReceiptResponse();
            InvoiceDetails objInvoiceDetails = new InvoiceDetails();
            InvoiceResponse objInvoice = new InvoiceResponse();

            string InvoiceNumber = resendReceiptRequest.InvoiceNumber;
            // LoggedInUserName identifies the sender. EmailId, PhoneNumber and SendVia below name
            // the destination the caller chose.
            string emailId = resendReceiptRequest.LoggedInUserName;
            string phonehumber = resendReceiptRequest.PhoneNumber;
            string sendvia = resendReceiptRequest.SendVia;
            string email = resendReceiptRequest.EmailId;
            string AppName = resendReceiptRequest.AppName;

            ErrorLogging.LogInfo("Resend Invoice request: Invoice Number: " + resendReceiptRequest);
            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The stored procedure maps the logged-in email plus ParentUserId to a
                    // merchant or sub-user record, and only the first row is used.
                    var user = dbcontext.usp_MultipleMobileMerchantIdByEmailId(emailId, resendReceiptRequest.ParentUserId).FirstOrDefault();
                    if (!Equals(user, null))
                    {
                        // Convert.ToInt32 and Convert.ToBoolean turn null UserId and IsSubUser
                        // values into 0 and false before the language lookup.
                        SenderLanguage = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                    }

                    // The invoice is fetched by number with an empty tender type, in the sender's
                    // language.
                    objInvoice = GetInvoiceDetail(InvoiceNumber, string.Empty, SenderLanguage);
                    // A null ResponseData means the invoice was not found. That takes the
                    // invoiceNotSent branch without any exception.
                    if (!Equals(objInvoice.ResponseData, null))
                    {
                        // The destination fields are set here, overwritten from the stored invoice
                        // at 154–155, then set back from the request at 163–165. Because of that
                        // order, the request's email, phone and channel are the ones used.
                        objInvoiceDetails.CustomerEmailId = email;
                        objInvoiceDetails.SendVia = sendvia;
                        objInvoiceDetails.CustomerMobileNumber = phonehumber;
                        objInvoiceDetails.InvoiceNumber = objInvoice.ResponseData.InvoiceNumber;
                        objInvoiceDetails.TenderType = objInvoice.ResponseData.TenderType;
                        objInvoiceDetails.TotalAmount = objInvoice.ResponseData.TotalAmount;
                        objInvoiceDetails.TaxAmount = objInvoice.ResponseData.TaxAmount;
                        objInvoiceDetails.InvoiceTitle = objInvoice.ResponseData.InvoiceTitle;
                        objInvoiceDetails.CompanyName = objInvoice.ResponseData.CompanyName;
                        // Convert.ToDateTime turns a null DueDate into DateTime.MinValue.
                        objInvoiceDetails.DueDate = Convert.ToDateTime(objInvoice.ResponseData.DueDate);
                        objInvoiceDetails.PaymentStatus = objInvoice.ResponseData.PaymentStatus;
                        objInvoiceDetails.CustomerFirstName = objInvoice.ResponseData.CustomerFirstName;
                        objInvoiceDetails.CustomerLastName = objInvoice.ResponseData.CustomerLastName;
                        objInvoiceDetails.CustomerEmailId = objInvoice.ResponseData.CustomerEmailId;
                        objInvoiceDetails.CustomerMobileNumber = objInvoice.ResponseData.MobileNumber;
                        objInvoiceDetails.SubTotalAmount = objInvoice.ResponseData.SubTotalAmount;
                        // UserId and IsSubUser are first copied from the invoice and then replaced
                        // by the logged-in user's values at 160–161. The message is therefore
                        // attributed to the sender rather than the invoice owner.
                        objInvoiceDetails.UserId = objInvoice.ResponseData.UserId;
                        objInvoiceDetails.IsSubUser = objInvoice.ResponseData.IsSubUser;
                        objInvoiceDetails.IssueDate = Convert.ToDateTime(objInvoice.ResponseData.IssueDate);
                        objInvoiceDetails.UserId = user.UserId.Value;
                        objInvoiceDetails.IsSubUser = user.IsSubUser.Value;
                        objInvoiceDetails.InvoiceMessage = objInvoice.ResponseData.InvoiceMessage;
                        objInvoiceDetails.SendVia = sendvia;
                        objInvoiceDetails.CustomerMobileNumber = phonehumber;
                        objInvoiceDetails.CustomerEmailId = email;
                        // GenerateResponse builds and sends the message as type "Invoice", with no
                        // reminder text, using the request's country code and WhatsApp number. Its
                        // Message is kept, while Status and StatusCode are always overwritten with
                        // Success on the next lines.
                        GetreceiptDetail = GenerateResponse(objInvoiceDetails, SenderLanguage, "Invoice", AppName,null, resendReceiptRequest.CountryCodeKeyValue, resendReceiptRequest.WhatsappNumber);
                        GetreceiptDetail.Status = GenericHandler.GetResourceValue("Success", SenderLanguage);
                        GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // A missing invoice gets the same invoiceNotSent/Failed result as the
                        // exception path, but it is not written to the error log.
                        GetreceiptDetail.Message = GenericHandler.GetResourceValue("invoiceNotSent", SenderLanguage);
                        GetreceiptDetail.Status = GenericHandler.GetResourceValue("Failed", SenderLanguage);
                        GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }

                // The final response is serialized with JavaScriptSerializer for the info log.
                // This happens only when no exception was thrown.
                ErrorLogging.LogInfo("Resend Invoice response: " + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(GetreceiptDetail));
            }
            catch (Exception ex)
            {
                // Any exception, including one raised inside GenerateResponse, is logged and
                // reported as invoiceNotSent/Failed.
                GetreceiptDetail.Message = GenericHandler.GetResourceValue("invoiceNotSent", SenderLanguage);
                GetreceiptDetail.Status = GenericHandler.GetResourceValue("Failed", SenderLanguage);
                GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return GetreceiptDetail;
        }

        /// <summary>
        /// function to send reminder for particular invoice
        /// </summary>
        /// <param name="invoiceReminderRequest">invoice details to send reminder</param>
        /// <returns>status</returns>
        public CashReceiptResponse InvoiceReminder(InvoiceReminderRequest invoiceReminderRequest)
        {
            string SenderLanguage = string.Empty;
            CashReceiptResponse GetreceiptDetail = new CashReceiptResponse();
            InvoiceDetails objInvoiceDetails = new InvoiceDetails();
            InvoiceResponse objInvoice = new InvoiceResponse();

            string InvoiceNumber = invoiceReminderRequest.InvoiceNumber;
            string emailId = invoiceReminderRequest.LoggedInUserName;
            string AppName = invoiceReminderRequest.AppName;
            // The caller's custom reminder text is passed through unchanged to GenerateResponse.
            string reminderMessage = invoiceReminderRequest.SendReminderMessage;
            ErrorLogging.LogInfo("Resend Invoice request: Invoice Number: " + invoiceReminderRequest);
            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The merchant lookup and language resolution follow the same steps as in
                    // ResendInvoice.
                    var user = dbcontext.usp_MultipleMobileMerchantIdByEmailId(emailId, invoiceReminderRequest.ParentUserId).FirstOrDefault();
                    if (!Equals(user, null))
                    {
                        SenderLanguage = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                    }

                    // An empty tender type is passed, so the invoice is looked up by number alone.
                    objInvoice = GetInvoiceDetail(InvoiceNumber, string.Empty, SenderLanguage);
                    if (!Equals(objInvoice.ResponseData, null))
                    {

                        // Unlike ResendInvoice, the reminder goes to the customer email and mobile
                        // number stored on the invoice. Only SendVia comes from the request.
                        objInvoiceDetails.CustomerEmailId = objInvoice.ResponseData.CustomerEmailId;
                        objInvoiceDetails.Id = objInvoice.ResponseData.Id;
                        objInvoiceDetails.SendVia = invoiceReminderRequest.SendVia;
                        objInvoiceDetails.CustomerMobileNumber = objInvoice.ResponseData.MobileNumber;
                        objInvoiceDetails.InvoiceNumber = objInvoice.ResponseData.InvoiceNumber;
                        objInvoiceDetails.TenderType = objInvoice.ResponseData.TenderType;
                        objInvoiceDetails.TotalAmount = objInvoice.ResponseData.TotalAmount;
                        objInvoiceDetails.TaxAmount = objInvoice.ResponseData.TaxAmount;
                        objInvoiceDetails.InvoiceTitle = objInvoice.ResponseData.InvoiceTitle;
                        objInvoiceDetails.InvoiceMessage = objInvoice.ResponseData.InvoiceMessage;
                        objInvoiceDetails.CompanyName = objInvoice.ResponseData.CompanyName;
                        objInvoiceDetails.IssueDate = Convert.ToDateTime(objInvoice.ResponseData.IssueDate);
                        objInvoiceDetails.DueDate = Convert.ToDateTime(objInvoice.ResponseData.DueDate);
                        objInvoiceDetails.PaymentStatus = objInvoice.ResponseData.PaymentStatus;
                        objInvoiceDetails.CustomerFirstName = objInvoice.ResponseData.CustomerFirstName;
                        objInvoiceDetails.CustomerLastName = objInvoice.ResponseData.CustomerLastName;
                        objInvoiceDetails.CustomerEmailId = objInvoice.ResponseData.CustomerEmailId;
                        objInvoiceDetails.CustomerMobileNumber = objInvoice.ResponseData.MobileNumber;
                        objInvoiceDetails.SubTotalAmount = objInvoice.ResponseData.SubTotalAmount;
                        // UserId and IsSubUser stay those of the invoice owner here, rather than
                        // being replaced by the sender's.
                        objInvoiceDetails.UserId = objInvoice.ResponseData.UserId;
                        objInvoiceDetails.IsSubUser = objInvoice.ResponseData.IsSubUser;
                        // The additional recipients, parent invoice number and recurring flag are
                        // copied so that GenerateResponse can use them for recurring and
                        // multi-recipient invoices.
                        objInvoiceDetails.AdditionalRecipients = objInvoice.ResponseData.AdditionalRecipients;
                        objInvoiceDetails.Parent_InvoiceNumber = objInvoice.ResponseData.Parent_InvoiceNumber;
                        objInvoiceDetails.IsRecurringPayment = objInvoice.ResponseData.IsRecurringPayment;
                        // The parent user id comes from the resolved sender, and a null value
                        // becomes 0. If no sender was resolved, reading user throws here and the
                        // catch returns invoiceNotSent.
                        objInvoiceDetails.Parent_UserID = Convert.ToInt32(user.Parent_UserId);
                        // The "Reminder" type and reminderMessage make GenerateResponse produce
                        // reminder content instead of a plain invoice.
                        GetreceiptDetail = GenerateResponse(objInvoiceDetails, SenderLanguage, "Reminder", AppName, reminderMessage, invoiceReminderRequest.CountryCodeKeyValue, invoiceReminderRequest.WhatsappNumber);
                        // The message is always replaced with ReminderSent, whatever text
                        // GenerateResponse returned.
                        GetreceiptDetail.Message = GenericHandler.GetResourceValue("ReminderSent", SenderLanguage);
                        GetreceiptDetail.Status = GenericHandler.GetResourceValue("Success", SenderLanguage);
                        GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        GetreceiptDetail.Message = GenericHandler.GetResourceValue("invoiceNotSent", SenderLanguage);
                        GetreceiptDetail.Status = GenericHandler.GetResourceValue("Failed", SenderLanguage);
                        GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
                ErrorLogging.LogInfo("Resend Invoice response: " + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(GetreceiptDetail));
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported with the same invoiceNotSent/Failed texts
                // used for a missing invoice.
                GetreceiptDetail.Message = GenericHandler.GetResourceValue("invoiceNotSent", SenderLanguage);
                GetreceiptDetail.Status = GenericHandler.GetResourceValue("Failed", SenderLanguage);
                GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return GetreceiptDetail;
        }

        /// <summary>
        /// function to resend receipt SMS and email
        /// </summary>
        /// <param name="resendReceiptRequest">request with transaction credentials</param>
        /// <returns>resend status</returns>
        public CashReceiptResponse ResendReceipt(ResendReceiptRequest resendReceiptRequest)
        {
            CashReceiptResponse GetreceiptDetail = new CashReceiptResponse();
            InvoiceDetails objInvoiceDetails = new InvoiceDetails();
            // These lists are filled from the invoice before the switch and passed to both the
            // mail body builder and the response generator.
            List<PaymentDetail> paymentDetails = new List<PaymentDetail>();
            List<OrderDiscount> orderDiscounts = new List<OrderDiscount>();
            List<SplitItemsDiscount> splitItemsDiscountDetails = new List<SplitItemsDiscount>();
            string SenderLanguage = string.Empty;
            string InvoiceNumber = resendReceiptRequest.InvoiceNumber;
            string TenderType = resendReceiptRequest.TenderType;
            string emailId = resendReceiptRequest.EmailId;
            string phonehumber = resendReceiptRequest.PhoneNumber;
            string sendvia = resendReceiptRequest.SendVia;
            string loggedInuser = resendReceiptRequest.LoggedInUserName;
            string receiptNumber = resendReceiptRequest.ReceiptNumber;
            string AppName = resendReceiptRequest.AppName;
            string countryCodeKeyValue = resendReceiptRequest.CountryCodeKeyValue;

            InvoiceResponse objInvoice = new InvoiceResponse();
            // This flag is taken from the invoice data and passed to PopulateMailerBody to control
            // the logo in the receipt body.
            bool islogoflagEnable = false;
            // This flag simply mirrors the request's IsReviewGenerationEnable, as set at 355. It
            // is passed to both mail builders.
            bool ExceedMaxReviewLimit = false;
            try
            {
                // The language is looked up only when a logged-in user name is supplied. An
                // anonymous resend keeps an empty language. The context is disposed right after
                // this lookup, before any mail is built.
                if (loggedInuser != null)
                {
                    using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                    {
                        var user = dbcontext.usp_MultipleMobileMerchantIdByEmailId(loggedInuser, resendReceiptRequest.ParentUserId).FirstOrDefault();
                        if (!Equals(user, null))
                        {
                            SenderLanguage = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                        }
                    }
                }
                // The request's TenderType is passed through to the lookup. ResponseData is used
                // below without a null check, so an invoice that cannot be found throws and ends
                // in ReceiptNotSent through the catch.
                objInvoice = GetInvoiceDetail(InvoiceNumber, TenderType, SenderLanguage);
                // The request's email takes precedence. An empty request email falls back to the
                // email stored on the invoice's CustomerInfo.
                objInvoiceDetails.CustomerEmailId = string.IsNullOrEmpty(emailId) ? objInvoice.ResponseData.CustomerInfo.EmailId : emailId;
                // The mobile number is set only when the request carries one. Otherwise the field
                // keeps its default.
                if (!string.IsNullOrEmpty(phonehumber))
                {
                    objInvoiceDetails.CustomerMobileNumber = string.IsNullOrEmpty(phonehumber) ? objInvoice.ResponseData.CustomerInfo.MobileNumber : phonehumber;
                }
                objInvoiceDetails.InvoiceNumber = objInvoice.ResponseData.InvoiceNumber;
                objInvoiceDetails.TenderType = objInvoice.ResponseData.TenderType;
                objInvoiceDetails.InvoiceNumber = objInvoice.ResponseData.InvoiceNumber;
                objInvoiceDetails.Latitude = objInvoice.ResponseData.Latitude;
                objInvoiceDetails.Longitude = objInvoice.ResponseData.Longitude;
                objInvoiceDetails.CustomerFirstName = objInvoice.ResponseData.CustomerFirstName;
                objInvoiceDetails.CustomerLastName = objInvoice.ResponseData.CustomerLastName;
                objInvoiceDetails.M_Language = objInvoice.ResponseData.Language;
                objInvoiceDetails.PaymentStatus = objInvoice.ResponseData.PaymentStatus;
                objInvoiceDetails.RecieptNumber = objInvoice.ResponseData.ReceiptNumber;
                objInvoiceDetails.TotalAmount = objInvoice.ResponseData.TotalAmount;
                objInvoiceDetails.SubTotalAmount = objInvoice.ResponseData.SubTotalAmount;
                // Null tax, tip and user id values become 0, so the mail builders always receive
                // numbers.
                objInvoiceDetails.TaxAmount = objInvoice.ResponseData.TaxAmount.HasValue ? objInvoice.ResponseData.TaxAmount : 0;
                objInvoiceDetails.TipAmount = objInvoice.ResponseData.TipAmount.HasValue ? objInvoice.ResponseData.TipAmount : 0;
                objInvoiceDetails.UserId = objInvoice.ResponseData.UserId.HasValue ? objInvoice.ResponseData.UserId : 0;
                objInvoiceDetails.TenderType = objInvoice.ResponseData.TenderType;
                objInvoiceDetails.Reason = objInvoice.ResponseData.Reason;
                objInvoiceDetails.PaymentMode = objInvoice.ResponseData.PaymentMode;
                objInvoiceDetails.CustomerId = objInvoice.ResponseData.CustomerId;
                // MerchantId is copied only when MerchantInfo exists, and a null id becomes an
                // empty string.
                if (objInvoice.ResponseData.MerchantInfo != null)
                {
                    objInvoiceDetails.MerchantId = objInvoice.ResponseData.MerchantInfo.MerchantId == null ? string.Empty : objInvoice.ResponseData.MerchantInfo.MerchantId;
                }
                objInvoiceDetails.CardNumber = objInvoice.ResponseData.CardNumber;
                objInvoiceDetails.IsSubUser = objInvoice.ResponseData.IsSubUser;
                // IssueDate is always converted, while DueDate is converted only when it is
                // present.
                objInvoiceDetails.IssueDate = Convert.ToDateTime(objInvoice.ResponseData.IssueDate);
                if (objInvoice.ResponseData.DueDate != null)
                {
                    objInvoiceDetails.DueDate = Convert.ToDateTime(objInvoice.ResponseData.DueDate);
                }
                // The request's send channel wins. If it is empty, the channel stored on the
                // invoice is used.
                objInvoiceDetails.SendVia = string.IsNullOrEmpty(sendvia) ? objInvoice.ResponseData.SendVia : sendvia;
                objInvoiceDetails.ImagePath = objInvoice.ResponseData.ImagePath;
                // A null Discount becomes 0 before the decimal conversion.
                objInvoiceDetails.Discount = Convert.ToDecimal(objInvoice.ResponseData.Discount.HasValue ? objInvoice.ResponseData.Discount : 0);
                objInvoiceDetails.IsSplitPayment = objInvoice.ResponseData.IsSplitPayment;
                // A null TransactionId is replaced with "0".
                objInvoiceDetails.TransactionId = objInvoice.ResponseData.TransactionId == null ? "0" : objInvoice.ResponseData.TransactionId;

                // PaymentDetails is filtered in place to the requested receipt, so only that
                // payment appears in the mail. For example, an invoice with split payments R1 and
                // R2 and a request for R2 leaves only the R2 entry.
                objInvoice.ResponseData.PaymentDetails = objInvoice.ResponseData.PaymentDetails.Where(x => x.ReceiptNumber == receiptNumber).ToList();
                islogoflagEnable = objInvoice.ResponseData.IsReceiptLogoFlagEnable;
                orderDiscounts = objInvoice.ResponseData.OrderDiscounts;
                splitItemsDiscountDetails = objInvoice.ResponseData.splitItemsDiscounts;
                if (resendReceiptRequest.IsReviewGenerationEnable) { ExceedMaxReviewLimit = true; }
                else { ExceedMaxReviewLimit = false; }
                // The tender type is matched in lowercase. A null value throws into the catch. An
                // unmatched value runs no case, so the empty response still gets Success below.
                switch (objInvoice.ResponseData.TenderType.ToLower())
                {
                    // Each case builds the HTML body with PopulateMailerBody and hands it to
                    // GenerateResponseForMail, which produces the response sent back.
                    case "invoice":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string invoicemailbody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, invoicemailbody, SenderLanguage, null,
                                null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    // The "emv" and "card" tender types share one path.
                    case "emv":
                    case "card":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string emvMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, emvMailBody, SenderLanguage,
                                null, null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    // Cash and refund pass orderDiscounts as GenerateResponseForMail's discount
                    // argument. Invoice, card, redeem, recurring, check and mrdc pass null in that
                    // position.
                    case "cash":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            orderDiscounts = objInvoice.ResponseData.OrderDiscounts;
                            if (orderDiscounts != null)
                            {
                                string cashMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                    TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                                GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, cashMailBody,
                                    SenderLanguage, null, orderDiscounts, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            }
                            else
                            {
                                string cashMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                    TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                                GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, cashMailBody,
                                     SenderLanguage, null, orderDiscounts, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            }
                            break;
                        }
                    case "refund":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            orderDiscounts = objInvoice.ResponseData.OrderDiscounts;
                            if (orderDiscounts != null)
                            {
                                string refundMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                    TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                                GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, refundMailBody,
                                    SenderLanguage, null, orderDiscounts, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            }
                            else
                            {
                                string refundMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                    TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                                GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, refundMailBody, SenderLanguage,
                                    null, orderDiscounts, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            }
                            break;
                        }
                    case "redeem":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string redeemMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo,
                                objInvoice.ResponseData.Items, TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, redeemMailBody, SenderLanguage,
                                null, null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    case "recurring":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string cashMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items, TenderType,
                                null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, cashMailBody, SenderLanguage,
                                null, null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    // ACH also passes order discounts, here read directly from ResponseData.
                    case "ach":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            orderDiscounts = objInvoice.ResponseData.OrderDiscounts;
                            string achmailbody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, achmailbody, SenderLanguage, null,
                                objInvoice.ResponseData.OrderDiscounts, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    case "check":
                        {  paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string checkMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, checkMailBody, SenderLanguage,
                                null, null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                    // The "mrdc" tender type is handled exactly like "check".
                    case "mrdc":
                        {
                            paymentDetails = objInvoice.ResponseData.PaymentDetails;
                            string checkMailBody = this.PopulateMailerBody(objInvoiceDetails, objInvoice.ResponseData.MerchantInfo, objInvoice.ResponseData.CustomerInfo, objInvoice.ResponseData.Items,
                                TenderType, null, paymentDetails, ExceedMaxReviewLimit, islogoflagEnable, orderDiscounts, splitItemsDiscountDetails);
                            GetreceiptDetail = GenerateResponseForMail(objInvoiceDetails, objInvoice.ResponseData.Items, objInvoice.ResponseData.MerchantInfo, checkMailBody, SenderLanguage,
                                null, null, paymentDetails, ExceedMaxReviewLimit, AppName, countryCodeKeyValue);
                            break;
                        }
                }
                // Success is set after the switch, once no exception has been thrown.
                GetreceiptDetail.Status = GenericHandler.GetResourceValue("Success", SenderLanguage);
                GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }
            catch (Exception ex)
            {
                // Any exception, including one from a missing invoice, a null tender type or the
                // mail builders, is logged and reported as ReceiptNotSent/Failed.
                GetreceiptDetail.Message = GenericHandler.GetResourceValue("ReceiptNotSent", SenderLanguage);
                GetreceiptDetail.Status = GenericHandler.GetResourceValue("Failed", SenderLanguage);
                GetreceiptDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return GetreceiptDetail;
        }

        /// <summary>
        /// Validate token of logged in user
        /// </summary>
        /// <param name="tokenRequest">logged in user details</param>
        /// <returns>bool</returns>
        public bool IsValidateToken(TokenRequest tokenRequest)
        {
            // The result starts as false and stays false on an exception, so a database error
            // looks the same as an invalid token.
            bool result = false;
            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The procedure checks the user name and token pair. An empty result converts
                    // to false through Convert.ToBoolean.
                    result = Convert.ToBoolean(dbcontext.usp_MobileValidateToken(tokenRequest.UserName, tokenRequest.Token).FirstOrDefault());
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Saves the logged-in user's tip flags through usp_MobileTipProcessing and returns the
        /// collect, rounding and syncing settings the procedure reports.
        /// </summary>
        public TipProcessingResponse TipProcessing(TipProcessingRequest tipProcessingRequest)
        {
            TipProcessingResponse response = new TipProcessingResponse();
            string language = string.Empty;
            try
            {
                using (MobileApp_Entities dbcontext = new MobileApp_Entities())
                {
                    // The sender's language is resolved only to localize the status text. It does
                    // not affect the tip update.
                    var user = dbcontext.usp_MultipleMobileMerchantIdByEmailId(tipProcessingRequest.LoggedInUserName, tipProcessingRequest.ParentUserId).FirstOrDefault();
                    if (!Equals(user, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                    }

                    // IsCollectTip, IsRoundedTip and IsUpdateTip are passed unchanged to the
                    // stored procedure together with the user name.
                    var result = dbcontext.usp_MobileTipProcessing(tipProcessingRequest.LoggedInUserName, tipProcessingRequest.IsCollectTip,
                        tipProcessingRequest.IsRoundedTip, tipProcessingRequest.IsUpdateTip).FirstOrDefault();
                    // When the procedure returns no row, ResponseData is left unset but the
                    // response still reports Success.
                    if (result != null)
                    {
                        TipResponseDetail tipResponseDetail = new TipResponseDetail();
                        // The procedure's IsCollectTips column maps to the response's IsCollectTip
                        // property.
                        tipResponseDetail.IsCollectTip = result.IsCollectTips;
                        tipResponseDetail.IsRoundedTip = result.IsRoundedTip;
                        tipResponseDetail.IsSyncing = result.IsSyncing;
                        response.ResponseData = tipResponseDetail;
                    }
                    response.Status = GenericHandler.GetResourceValue("Success", language);
                    response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception ex)
            {
                // Failures use the TipConfiguration message, are logged, and are not rethrown.
                response.Message = GenericHandler.GetResourceValue("TipConfiguration", language);
                response.Status = GenericHandler.GetResourceValue("Failed", language);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }

       
    }
}
