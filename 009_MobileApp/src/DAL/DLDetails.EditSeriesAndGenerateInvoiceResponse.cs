/*
 * Edits an existing recurring invoice series and, when required, re-sends the invoice to the
 * customer. EditSeries resolves the acting merchant, using the parent account for sub-users. It
 * then locates the series parent from either a parent or a child invoice number. It updates the
 * parent and its most recent recurring child through UpdateParentInvoiceData and
 * UpdateFutureChildData on one shared context, and assembles a response from the request and the
 * updated parent. For non-draft series that start "Immediately", GenerateInvoiceResponse builds
 * the view link, SMS text and email and hands them to SendEmailandMessage; only its ReceiptURL
 * flows back into the EditSeries response. UpdateItemStockQuantity deducts ordered quantities from
 * inventory, and AddOrdinal formats English ordinals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using MobileApp.Utility;
using MobileApp.Model;
using System.Net.Mail;
using System.Net.Http;
using System.IO.Compression;
using MobileApp.AWSUpload;
using System.Data;
using System.Web.Configuration;
using ZendeskApp;
using TwilioMessageServices;
using System.Configuration;
using BerTlv;
using System.Xml.Serialization;
using System.Data.SqlClient;
using GiactServices;
using WCFParadigmGateway.Utility;
using DigitalGiftCard;
using ACHProfitStar;
using Dukpt;
using System.Security.Cryptography;
using System.Data.Entity;
using Tanneryd.BulkOperations.EF6;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Validates the request, updates the series in the database, and returns localized status
        /// text. A missing invoice number or no matching active parent gives a failed
        /// "InvoiceNotFound" response. If no row matches the logged-in user, every branch is
        /// skipped and the response goes back with no status or message set. Exceptions raised
        /// inside the context are logged and reported as "SeriesNotUpdated". Those raised while
        /// creating the context are reported as "InvoiceNotFound".
        /// </summary>
        public CreateInvoiceResponse EditSeries(CreateInvoiceRequest invoiceDetailRequest)
        {
            CreateInvoiceResponse response = new CreateInvoiceResponse();
            CreateInvoiceResponseData responseData = new CreateInvoiceResponseData();

            InvoiceDetails invoiceDetails = new InvoiceDetails();

            MerchantInfo merchantInfo = new MerchantInfo();
            // Base address of the customer-facing invoice page. The manual-send branch appends the
            // encoded invoice number to it to form a receipt link.
            var MobileInvoiceURL = System.Configuration.ConfigurationManager.AppSettings["MobileInvoiceURL"];
            int LoggedInUserId = 0;
            string InvoiceNumber = string.Empty;
            string AppName = invoiceDetailRequest.AppName;
            // Stays empty until the user row is found, so any message produced before that point
            // is looked up with an empty language.
            string userlanguage = string.Empty;
            string Parent_InvoiceNumber = string.Empty;
            try
            {
                using (MobileApp_Entities dbContext = new MobileApp_Entities())
                {
                    try
                    {
                        var loggedInUserDetail = dbContext.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                        // Every later step depends on this user row. Without it the method falls
                        // straight through to the final return.
                        if (!object.Equals(loggedInUserDetail, null))
                        {
                            // The language is looked up with the caller's own id and sub-user
                            // flag, before LoggedInUserId is swapped to the parent.
                            userlanguage = GetUserLanguage(Convert.ToInt32(loggedInUserDetail.UserId), Convert.ToBoolean(loggedInUserDetail.IsSubUser));
                            // A sub-user acts for its parent account, so merchant details and
                            // invoice updates use Parent_UserId. A missing UserId on a main user
                            // becomes 0.
                            if (loggedInUserDetail.IsSubUser == true)
                            {
                                LoggedInUserId = Convert.ToInt32(loggedInUserDetail.Parent_UserId);
                            }
                            else
                            {
                                LoggedInUserId = loggedInUserDetail.UserId ?? 0;
                            }

                            merchantInfo = GetMerchantDetails(LoggedInUserId, false);

                            if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                            {
                                // Two-step resolution of the series parent. First the given number
                                // is tried as an active recurring parent itself. If that fails, it
                                // is treated as an active non-recurring child and its
                                // Parent_InvoiceNumber is taken. Example: passing child "C" whose
                                // Parent_InvoiceNumber is "P" yields "P"; both steps require a
                                // TenderType containing "invoice".
                                Parent_InvoiceNumber = dbContext.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false && x.IsRecurringPayment == true && x.TenderType.Contains("invoice")).Select(x => x.InvoiceNumber).FirstOrDefault();
                                if (string.IsNullOrEmpty(Parent_InvoiceNumber))
                                {
                                    Parent_InvoiceNumber = dbContext.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == invoiceDetailRequest.InvoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false && x.IsRecurringPayment == false && x.TenderType.Contains("invoice")).Select(x => x.Parent_InvoiceNumber).FirstOrDefault();
                                }
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlanguage); ;
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                response.Status = GenericHandler.GetResourceValue("Failed", userlanguage); ;
                                return response;
                            }

                            // An empty result means neither lookup matched, so the request fails
                            // as "InvoiceNotFound".
                            if (!string.IsNullOrEmpty(Parent_InvoiceNumber)) {

                                // Loads the parent as a tracked entity from the same context. This
                                // query does not filter on IsRecurringPayment, because the number
                                // was already validated above.
                                InvoiceDetails invoiceDetailParent = dbContext.InvoiceDetails.Where(x => x.InvoiceNumber == Parent_InvoiceNumber && x.IsDeleted == false && x.IsInvoiceCanceled == false && x.TenderType.Contains("invoice")).FirstOrDefault();
                                if (invoiceDetailParent != null) {
                                    // The same dbContext is passed so the update works on this
                                    // tracked instance. invoiceDetails then points at that same
                                    // object, so the response reads the updated values.
                                    UpdateParentInvoiceData(dbContext, invoiceDetailParent, invoiceDetailRequest, LoggedInUserId);
                                    invoiceDetails = invoiceDetailParent;


                                    // Picks the child with the highest Id whose PaymentStatus
                                    // contains "Recurring". Only this one child is edited, not
                                    // every pending child.
                                    InvoiceDetails InvoiceDetailLastModifiedFutureChild = dbContext.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == Parent_InvoiceNumber && x.PaymentStatus.Contains("Recurring") && x.IsDeleted == false && x.IsInvoiceCanceled == false && x.TenderType.Contains("invoice")).OrderByDescending(x => x.Id).FirstOrDefault();
                                    if (InvoiceDetailLastModifiedFutureChild != null)
                                    {
                                        UpdateFutureChildData(dbContext, InvoiceDetailLastModifiedFutureChild, invoiceDetailRequest, LoggedInUserId);
                                    }
                                    invoiceDetails.IssueDate = invoiceDetails.IssueDate;
                                    // Customer, items, reminders, schedule, recipients, discounts
                                    // and title are echoed from the request. Amounts, flags, dates
                                    // and ids are read back from the updated parent entity.
                                    responseData.CustomerInfo = invoiceDetailRequest.CustomerInfo;
                                    responseData.MerchantInfo = merchantInfo;
                                    responseData.Items = invoiceDetailRequest.Items;
                                    responseData.Reminders = invoiceDetailRequest.Reminders;
                                    responseData.RecurringSchedule = invoiceDetailRequest.RecurringSchedule;
                                    responseData.AdditionalRecipients = invoiceDetailRequest.AdditionalRecipients;
                                    responseData.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                                    responseData.AllowedPaymentMethod = invoiceDetailRequest.AllowedPaymentMethod;
                                    responseData.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
                                    responseData.TotalAmountPaid = invoiceDetails.TotalAmountPaid;
                                    responseData.PaymentStatus = invoiceDetails.PaymentStatus;
                                    responseData.IsReminder = Convert.ToBoolean(invoiceDetails.IsReminder);
                                    responseData.IsShippingAddress = Convert.ToBoolean(invoiceDetails.IsShippingAddress);
                                    responseData.AllowTip = Convert.ToBoolean(invoiceDetails.AllowTip);
                                    responseData.InvoiceMessage = invoiceDetails.InvoiceMessage;
                                    responseData.InvoiceTitle = invoiceDetailRequest.InvoiceTitle;
                                    responseData.InvoiceNumber = invoiceDetails.InvoiceNumber;


                                    responseData.Id = Convert.ToInt32(invoiceDetails.Id);
                                    responseData.IsRetail = invoiceDetails.IsRetail;
                                    responseData.IsVerifoneInvoice = invoiceDetails.IsVerifoneInvoice;
                                    responseData.Language = invoiceDetails.M_Language;
                                    responseData.Latitude = invoiceDetails.Latitude;
                                    responseData.Longitude = invoiceDetails.Longitude;
                                    responseData.TenderType = invoiceDetails.TenderType;
                                    responseData.UserId = Convert.ToInt32(invoiceDetails.UserId);
                                    responseData.SendVia = invoiceDetails.SendVia;

                                    responseData.SubTotalAmount = Convert.ToDouble(invoiceDetails.SubTotalAmount);
                                    responseData.TotalAmount = Convert.ToDouble(invoiceDetails.TotalAmount);
                                    responseData.TaxAmount = invoiceDetails.TaxAmount;
                                    responseData.TaxPercentage = invoiceDetails.TaxPercentage;
                                    responseData.DueDate = Convert.ToString(invoiceDetails.DueDate);
                                    responseData.IsRecurringPayment = invoiceDetails.IsRecurringPayment;
                                    responseData.RecurringEndDate = Convert.ToString(invoiceDetails.RecurringEndDate);
                                    responseData.InvoiceNumber = invoiceDetails.InvoiceNumber;

                                    responseData.IsDraft = invoiceDetails.IsDraft;
                                    responseData.Discount = Convert.ToDouble(invoiceDetails.Discount);
                                    responseData.IsOptinRewardProgram = invoiceDetails.IsOptinRewardProgram;
                                    responseData.AllowAutomaticPayment = invoiceDetails.AllowAutomaticPayment;
                                    responseData.CreateInvoiceFrom = invoiceDetails.CreateInvoiceFrom;
                                    responseData.UpdateInvoiceFrom = invoiceDetails.UpdateInvoiceFrom;
                                    responseData.CustomerInfo.WhatsappCountryCode = invoiceDetailRequest.CustomerInfo.WhatsappCountryCode;
                                    responseData.TerminalID = invoiceDetails.TerminalID;
                                    responseData.CustomerInfo.WhatsappNumber = invoiceDetailRequest.CustomerInfo.WhatsappNumber;
                                    // Echoes the request's Parent_InvoiceNumber when one is given.
                                    // Otherwise it uses the local InvoiceNumber, which this method
                                    // leaves as string.Empty.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Parent_InvoiceNumber))
                                    {
                                        responseData.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                                    }
                                    else
                                    {
                                        responseData.Parent_InvoiceNumber = InvoiceNumber;
                                    }
                                    responseData.SendInvoice = invoiceDetailRequest.SendInvoice;
                                    responseData.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
                                    responseData.InvoiceNumber = invoiceDetails.InvoiceNumber;
                                    // Attached before the sending branch so a complete payload is
                                    // returned even when nothing is sent.
                                    response.ResponseData = responseData;
                                    // Drafts are updated but never sent, and they get no receipt
                                    // link.
                                    if (!invoiceDetails.IsDraft)
                                    {
                                        if (invoiceDetailRequest.IsRecurringPayment)
                                        {
                                            // Sending happens only for a schedule whose Start is
                                            // "Immediately". It targets the latest recurring child
                                            // when one exists, else the parent. A null
                                            // RecurringSchedule or Start throws here and ends in
                                            // the inner catch as "SeriesNotUpdated".
                                            if (invoiceDetailRequest.RecurringSchedule.Start.Equals("Immediately"))
                                            {
                                                if (InvoiceDetailLastModifiedFutureChild != null)
                                                {
                                                    response = GenerateInvoiceResponse(invoiceDetailRequest, InvoiceDetailLastModifiedFutureChild, merchantInfo, invoiceDetailRequest.Items, responseData.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, userlanguage, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                                }
                                                else
                                                {
                                                    response = GenerateInvoiceResponse(invoiceDetailRequest, invoiceDetailParent, merchantInfo, invoiceDetailRequest.Items, responseData.invoiceDetailAttachments, invoiceDetailRequest.OrderDiscounts, userlanguage, AppName, invoiceDetailRequest.CustomerInfo.WhatsappCountryCode, invoiceDetailRequest.CustomerInfo.WhatsappNumber);
                                                }
                                            }
                                            // GenerateInvoiceResponse returns a separate response
                                            // object. Only its ReceiptURL is kept, and
                                            // responseData is reattached so the full edited data
                                            // is returned. If generation failed, its ResponseData
                                            // is null, ReceiptURL stays unset, and the success
                                            // status below replaces its failure status.
                                            if (response.ResponseData != null)
                                                responseData.ReceiptURL = response.ResponseData.ReceiptURL;
                                            response.ResponseData = responseData;
                                        }
                                        else
                                        {
                                            // A non-recurring invoice sent "manually" gets only a
                                            // link and no send. The link is MobileInvoiceURL plus
                                            // the Base64 of the UTF-8 invoice number; for example
                                            // "AB" becomes "QUI=". Unlike the send path, this
                                            // token is not URL-encoded.
                                            if (invoiceDetails.SendVia != null && invoiceDetails.SendVia.ToLower().Equals("manually"))
                                            {
                                                string base64EncodedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetails.InvoiceNumber));
                                                responseData.ReceiptURL = MobileInvoiceURL + base64EncodedData;
                                            }
                                        }
                                    }

                                    response.Status = GenericHandler.GetResourceValue("Success", userlanguage); ;
                                    response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    response.Message = GenericHandler.GetResourceValue("InvoiceUpdated", userlanguage);
                                }
                                else
                                {
                                    response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlanguage);
                                    response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    response.Status = GenericHandler.GetResourceValue("Failed", userlanguage);
                                    return response;
                                }
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                response.Status = GenericHandler.GetResourceValue("Failed", userlanguage);
                                return response;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogging.LogError(ex);
                        response.Message = GenericHandler.GetResourceValue("SeriesNotUpdated", userlanguage); ;
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", userlanguage); ;
                    }
                }
            }
            catch (Exception ex)
            {
                response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlanguage);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Status = GenericHandler.GetResourceValue("Failed", userlanguage);
                ErrorLogging.LogError(ex);
            }
            return response;
        }
        /// <summary>
        /// Sends the invoice for one invoice row. It works out the merchant, logo, customer name,
        /// SMS text, email body and recipient lists, then calls SendEmailandMessage. On success the
        /// returned response carries only ResponseData.ReceiptURL and no status. On any exception
        /// it returns a failed "InvoiceNotGenerated" response with no ResponseData.
        /// </summary>
        public CreateInvoiceResponse GenerateInvoiceResponse(CreateInvoiceRequest createInvoiceRequest, InvoiceDetails invoiceDetail, MerchantInfo merchantInfo, List<Items> items,
            List<InvoiceDetailAttachments> invoiceDetailAttachments, List<OrderDiscount> orderDiscounts, string language, string AppName = "", string CountryCodeKeyValue = "", string WhatsappNumber = "")
        {
            string Destination_URL = string.Empty;
            // The Base64 of the invoice number is the link token. This runs outside the try, so a
            // null InvoiceNumber throws to the caller instead of producing a failed response.
            string base64EncodedData = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
            var WCFGatewayIOSImageURL = Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["WCFGatewayIOSImageURL"]);
            string SMSMessage = string.Empty;
            string ImageLogoPath = string.Empty;
            string MerchantName = string.Empty;
            string MerchantEmailId = string.Empty;
            EmailRequest objEmail = new MobileApp.Model.EmailRequest();
            MerchantBasicInformation objMerchantBasicInformation = new MerchantBasicInformation();
            var ENV_APPLOGOPATH = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
            string finalAppLogoPath = "/Logo";
            int userId = 0;
            string customerName = string.Empty;
            CreateInvoiceResponse finalResponse = new CreateInvoiceResponse();
            CreateInvoiceResponseData responseData = new CreateInvoiceResponseData();
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // The stored procedure runs twice: once to test for rows and once to read the
                    // first row's NotificationEmailId. When there are no rows, the merchant gets
                    // no BCC.
                    if (context.usp_GetNotifticationEmailId(invoiceDetail.UserId, Convert.ToBoolean(invoiceDetail.IsSubUser)).Count() > 0)
                    {
                        MerchantEmailId = context.usp_GetNotifticationEmailId(invoiceDetail.UserId, Convert.ToBoolean(invoiceDetail.IsSubUser)).FirstOrDefault().NotificationEmailId;
                    }
                    // For a sub-user invoice, the owning merchant is found through
                    // MobileUserDetails.SubUserId. Business name, user record and basic
                    // information all use that parent id.
                    if (invoiceDetail.IsSubUser)
                    {
                        userId = Convert.ToInt32(context.MobileUserDetails.Where(x => x.SubUserId == invoiceDetail.UserId).FirstOrDefault().Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(invoiceDetail.UserId);
                    }
                    MerchantName = GetMerchantBusinessName(userId, AppName);
                    var loggedInluserdetail = context.usp_MultipleMobileMerchantIdByEmailId(createInvoiceRequest.LoggedInUserName, createInvoiceRequest.ParentUserId).FirstOrDefault();

                    User userInfo = context.User.Where(x => x.UserId == userId).FirstOrDefault();

                    // When a logo file name exists, the path is BucketPath + the logged-in user's
                    // UserId + "/Logo/" + file name. Example: "b/", 7 and "x.png" give
                    // "b/7/Logo/x.png". When it is null, ImageLogoPath stays null. The id in the
                    // path comes from the logged-in user, not from userId.
                    if (!object.Equals(userInfo.LogoImagePath, null))
                    {
                        ImageLogoPath = (ENV_APPLOGOPATH + loggedInluserdetail.UserId + finalAppLogoPath + "/" + ((!string.IsNullOrEmpty(userInfo.LogoImagePath)) ? userInfo.LogoImagePath : string.Empty));
                    }
                    else
                    {
                        ImageLogoPath = userInfo.LogoImagePath;
                    }

                    // A name is built only when the invoice has a customer id. It uses "First
                    // Last" when both parts are present, otherwise the first name alone, which may
                    // be empty and then selects the nameless greeting.
                    if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetail.CustomerId)))
                    {
                        if (!string.IsNullOrEmpty(invoiceDetail.CustomerFirstName) && !string.IsNullOrEmpty(invoiceDetail.CustomerLastName))
                        {
                            customerName = invoiceDetail.CustomerFirstName + " " + invoiceDetail.CustomerLastName;
                        }
                        else
                        {
                            customerName = invoiceDetail.CustomerFirstName;
                        }
                    }
                    ErrorLogging.LogInfo("ImageLogoPath New" + ImageLogoPath);
                    // Sender settings depend on the app name. The customer is the To address and
                    // the merchant's notification address is BCC.
                    objEmail = SetEmailConfigurationForInvoiceByAppName(AppName, context);
                    objEmail.ToEmailId = invoiceDetail.CustomerEmailId;
                    if (!string.IsNullOrEmpty(MerchantEmailId))
                    {
                        objEmail.ToBCCEmailId = MerchantEmailId;
                    }
                    objMerchantBasicInformation = context.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault(); //Get IsUSBased

                    Destination_URL = System.Configuration.ConfigurationManager.AppSettings["MobileInvoiceURL"];
                    string engageAttachmentReceiptUrl = System.Configuration.ConfigurationManager.AppSettings["MobileAttachmentInvoiceURL"];
                    // The returned ReceiptURL uses the raw Base64 token. The SMS and email links
                    // use hrd, the URL-encoded form, because Base64 can contain '+', '/' and '='.
                    responseData.ReceiptURL = Destination_URL + base64EncodedData;
                    string hrd = HttpUtility.UrlEncode(base64EncodedData);
                    // The US-based and non-US branches build identical texts. Only
                    // IsSpanishLanguage and whether customerName is empty change the wording. A
                    // missing MerchantBasicInformation row throws here and ends in the catch.
                    if (objMerchantBasicInformation.IsUSBased)
                    {
                        if (invoiceDetail.IsSpanishLanguage)
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                SMSMessage = "Hola " + customerName + " ! Haga clic aquí para " + Destination_URL + hrd + " ver y pagar una factura de " + MerchantName + ". ¡Gracias por su negocio!";
                            }
                            else
                            {
                                SMSMessage = "Hola ! Haga clic aquí para  " + Destination_URL + hrd + " ver y pagar una factura de " + MerchantName + ". ¡Gracias por su negocio!";
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                SMSMessage = "Hello " + customerName + " ! Please click here " + Destination_URL + hrd + " to view and pay an invoice from " + MerchantName + ". Thanks for your business!";
                            }
                            else
                            {
                                SMSMessage = "Hello ! Please click here " + Destination_URL + hrd + " to view and pay an invoice from " + MerchantName + ". Thanks for your business!";
                            }
                        }
                    }
                    else
                    {
                        if (invoiceDetail.IsSpanishLanguage)
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                SMSMessage = "Hola " + customerName + " ! Haga clic aquí para " + Destination_URL + hrd + " ver y pagar una factura de " + MerchantName + ". ¡Gracias por su negocio!";
                            }
                            else
                            {
                                SMSMessage = "Hola ! Haga clic aquí para  " + Destination_URL + hrd + " ver y pagar una factura de " + MerchantName + ". ¡Gracias por su negocio!";
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                SMSMessage = "Hello " + customerName + " ! Please click here " + Destination_URL + hrd + " to view and pay an invoice from " + MerchantName + ". Thanks for your business!";
                            }
                            else
                            {
                                SMSMessage = "Hello ! Please click here " + Destination_URL + hrd + " to view and pay an invoice from " + MerchantName + ". Thanks for your business!";
                            }
                        }
                    }
                    // The email body is rendered by InvoiceCopy. It gets the view link and the
                    // attachment link, both suffixed with the URL-encoded token.
                    string finalMessageBodyForEmail = InvoiceCopy(invoiceDetail, items, merchantInfo, orderDiscounts, invoiceDetailAttachments, Destination_URL + hrd, engageAttachmentReceiptUrl + hrd, ImageLogoPath, language, "Invoice", AppName);
                    // The subject is fixed Spanish text, or the "InvoiceDetail" resource in "USA",
                    // whatever the language argument is.
                    if (invoiceDetail.IsSpanishLanguage)
                    {
                        objEmail.Subject = "Detalles de la factura";
                    }
                    else
                    {
                        objEmail.Subject = GenericHandler.GetResourceValue("InvoiceDetail", "USA");
                    }
                    objEmail.Body = finalMessageBodyForEmail;
                    // Email recipients are joined into the CC list with commas; for example, an
                    // empty CC plus "a" and "b" gives "a,b". Phone recipients are appended to
                    // invoiceDetail.CustomerMobileNumber, which changes the entity passed in.
                    if (createInvoiceRequest.AdditionalRecipients != null)
                    {
                        foreach (AdditionalRecipient add in createInvoiceRequest.AdditionalRecipients)
                        {
                            if (add.Type == "Email")
                            {
                                if (!string.IsNullOrEmpty(objEmail.ToCCEmailId))
                                {

                                    objEmail.ToCCEmailId = objEmail.ToCCEmailId + "," + add.Value;
                                }
                                else
                                {
                                    objEmail.ToCCEmailId = objEmail.ToCCEmailId + add.Value;
                                }

                            }
                            else if (add.Type == "Phone")
                            {
                                if (string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                                {
                                    invoiceDetail.CustomerMobileNumber = invoiceDetail.CustomerMobileNumber + add.Value;
                                }
                                else
                                {

                                    invoiceDetail.CustomerMobileNumber = invoiceDetail.CustomerMobileNumber + "," + add.Value;
                                }

                            }
                        }
                    }
                    // A null number list becomes empty. Splitting "" gives one empty entry, so
                    // MessagesPhone stays "". Otherwise each number is re-emitted with a trailing
                    // comma; for example "111,222" becomes "111,222,".
                    string[] mobileNumbers = ((invoiceDetail.CustomerMobileNumber ?? string.Empty).Split(','));
                    string MessagesPhone = "";
                    if (mobileNumbers[0].ToString().Length > 0)
                    {
                        for (int i = 0; i < mobileNumbers.Length; i++)
                        {

                            MessagesPhone = MessagesPhone + mobileNumbers[i] + ",";

                        }
                    }
                    // The base URL and the raw token are passed separately along with the prepared
                    // SMS, phone list and email, and the receiver combines them. The seventh
                    // argument is always null here.
                    SendEmailandMessage(invoiceDetail, SMSMessage, Destination_URL, MessagesPhone, objEmail, base64EncodedData, null, language, userId, AppName, MerchantName, CountryCodeKeyValue, WhatsappNumber);
                    finalResponse.ResponseData = responseData;
                }
            }
            catch (Exception ex)
            {
                finalResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", language); ;
                finalResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                finalResponse.Status = GenericHandler.GetResourceValue("Failed", language); ;
                ErrorLogging.LogError(ex);
            }
            return finalResponse;
        }

        /// <summary>
        /// Deducts the requested quantities from inventory. Lines are grouped by ItemId and summed,
        /// so items (A,2) and (A,3) reduce A's stock by 5. Items with no inventory row are skipped.
        /// SaveChanges runs per item, so earlier deductions stay saved if a later one throws.
        /// Nothing stops the stock from going negative.
        /// </summary>
        private void UpdateItemStockQuantity(CreateInvoiceRequest invoiceDetailRequest)
        {
            var result = (from x in invoiceDetailRequest.Items
                          group x by x.ItemId into y
                          select new
                          {
                              Id = y.Key,
                              Quantity = y.Sum(x => x.Quantity)
                          });

            using (MobileApp_Entities table = new MobileApp_Entities())
            {
                foreach (var updateQuantity in result)
                {
                    MobileInventoryDetails updateInventoryDetail = table.MobileInventoryDetails.Where(x => x.ItemId == updateQuantity.Id).FirstOrDefault();
                    if (updateInventoryDetail != null)
                    {
                        // A null stored Quantity converts to 0, so the result is just the negated
                        // ordered amount.
                        int updatedValue = Convert.ToInt32(updateInventoryDetail.Quantity) - Convert.ToInt32(updateQuantity.Quantity);
                        updateInventoryDetail.Quantity = updatedValue;
                        table.SaveChanges();
                    }
                }
            }
        }
        /// <summary>
        /// Appends an English ordinal suffix. Zero and negative numbers are returned without a
        /// suffix.
        /// </summary>
        public string AddOrdinal(int num)
        {
            if (num <= 0) return num.ToString();

            // The teens rule is checked first so that 11, 12, 13 and 111, 112, 113 get "th" rather
            // than "st", "nd" or "rd".
            switch (num % 100)
            {
                case 11:
                case 12:
                case 13:
                    return num + "th";
            }

            // Otherwise the last digit decides: 21 gives "21st", 22 gives "22nd", 103 gives
            // "103rd", and 40 gives "40th".
            switch (num % 10)
            {
                case 1:
                    return num + "st";
                case 2:
                    return num + "nd";
                case 3:
                    return num + "rd";
                default:
                    return num + "th";
            }
        }


    }
}
