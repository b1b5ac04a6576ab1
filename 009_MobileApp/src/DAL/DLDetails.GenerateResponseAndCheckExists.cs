/*
 * Builds the invoice and receipt replies for the mobile app and sends the matching email and text
 * messages. Invoice and receipt numbers are Base64-encoded from their UTF-8 bytes and appended to
 * configured base URLs. A sub-user is resolved to its parent user before any merchant data is
 * read. GenerateResponse renders the invoice HTML through InvoiceCopy and sends only when SendVia
 * asks for it. GenerateResponseForMail picks recipients, a short link and a text in English or
 * Spanish, then sends through SendEmailandMessage and builds the reply with
 * SetResponseForTransaction. The three count methods return 0 after logging any exception, and
 * every method opens and disposes its own MobileApp_Entities context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using MobileApp.Model;
using System.Web.Script.Serialization;
using MobileApp.Utility;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Configuration;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.Entity;





namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        #region "Generate Response For Mobile Invoice Url"

        /// <summary>
        /// Returns a CashReceiptResponse whose ReceiptURL points at the mobile invoice page. It
        /// reads recipients and merchant data from the database, renders the body with InvoiceCopy,
        /// and sends email and text through SendEmailandMessage unless SendVia is blank or
        /// "manually". Building the HTML and sending sit outside the try block, so exceptions from
        /// them reach the caller. Only the final field copy is caught, and a failure there turns
        /// into a failed status.
        /// </summary>
        public CashReceiptResponse GenerateResponse(InvoiceDetails invoiceDetail, string language, string InvoiceType, string AppName = "", string ReminderMessage = "", string CountryCodeKeyValue = "", string WhatsappNumber = "")
        {
            CashReceiptResponse CashReceiptResponse = new CashReceiptResponse();
            CashReceiptResponseData responseData = new CashReceiptResponseData();
            InvoiceResponse response = new InvoiceResponse();
            // Encode The String
            MerchantBasicInformation merchantBasicInfo = new MerchantBasicInformation();
            // Base64 of the UTF-8 bytes makes the number safe to carry in a query string once it
            // is URL-encoded. For example, "INV1" becomes "SU5WMQ==".
            string invoiceNumberEncode = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
            string receiptNumberEncode = string.Empty;
            if (!string.IsNullOrEmpty(invoiceDetail.RecieptNumber))
            {
                receiptNumberEncode = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(invoiceDetail.RecieptNumber));
            }
            else
            {
                receiptNumberEncode = string.Empty;

            }
            // Base URL placed in front of the signature image path stored on the invoice, giving
            // the ImagePath returned in the reply.
            string s3baseURL = Convert.ToString(ConfigurationManager.AppSettings["WCFGatewayIOSImageURL"]);
            string mobileInvoceURL = string.Empty;
            string ccEmailDetails = string.Empty;
            string merchantName = string.Empty;
            string imageDataurl = string.Empty;
            string dbTranID = string.Empty;
            string imagePath = string.Empty;
            string ImageLogoPath = string.Empty;
            // The logo location is built as BucketPath + userId + "/Logo" + "/" + file name. For
            // example, a BucketPath of "b/", user 42 and "a.png" give "b/42/Logo/a.png".
            string bucketBasePath = ConfigurationManager.AppSettings["BucketPath"];
            string userFolder = "/Logo";
            EmailRequest emailRequest = new EmailRequest();
            int userId = 0;
            using (MobileApp_Entities entities = new MobileApp_Entities())
            {
                // The stored procedure returns the merchant's notification address. The first
                // row's NotificationEmailId is later placed in BCC on the invoice email.
                if (entities.usp_GetNotifticationEmailId(invoiceDetail.UserId, Convert.ToBoolean(invoiceDetail.IsSubUser)).Count() > 0)
                {
                    ccEmailDetails = entities.usp_GetNotifticationEmailId(invoiceDetail.UserId, Convert.ToBoolean(invoiceDetail.IsSubUser)).FirstOrDefault().NotificationEmailId;
                }
                // A sub-user's invoice belongs to the parent account, so userId is taken from
                // MobileUserDetails.Parent_UserId. All later user, merchant, logo and
                // business-name lookups use this id and not invoiceDetail.UserId.
                if (invoiceDetail.IsSubUser)
                {
                    userId = Convert.ToInt32(entities.MobileUserDetails.Where(x => x.SubUserId == invoiceDetail.UserId).FirstOrDefault().Parent_UserId);
                }
                else
                {
                    userId = Convert.ToInt32(invoiceDetail.UserId);
                }
                var userInfo = entities.User.Where(x => x.UserId == userId).FirstOrDefault();
                merchantBasicInfo = entities.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                // A logo path is built only when the user has a LogoImagePath. When the column is
                // null, ImageLogoPath is set to null and InvoiceCopy receives no logo.
                if (!object.Equals(userInfo.LogoImagePath, null))
                {
                   ImageLogoPath = bucketBasePath + userId + userFolder + "/" + (!string.IsNullOrEmpty(userInfo.LogoImagePath) ? userInfo.LogoImagePath : string.Empty);
                }
                else
                {
                    ImageLogoPath = userInfo.LogoImagePath;
                }
                string SignatureImagePath = invoiceDetail.ImagePath;
                // When the invoice has no signature image, imagePath stays empty and the reply's
                // ImagePath is left unset.
                if (SignatureImagePath != null)
                {
                    if (!object.Equals(SignatureImagePath, null))
                    {
                        imagePath = s3baseURL + "/" + SignatureImagePath;
                    }
                    else
                    {
                        imagePath = string.Empty;
                    }
                }
                // The email configuration for AppName is read while the context is still open. The
                // EmailRequest it returns is then filled in with recipients, subject and body.
                emailRequest = SetEmailConfigurationForInvoiceByAppName(AppName, entities);
            }
            ErrorLogging.LogInfo("ImageLogoPath New" + ImageLogoPath);
            
            // Loads the items, merchant info, discounts and attachments for this invoice.
            // InvoiceCopy reads them all from response.ResponseData.
            response = GetInvoiceDetail(invoiceDetail.InvoiceNumber, invoiceDetail.TenderType, language);
            // Set Customer Email Address               
            emailRequest.ToEmailId = invoiceDetail.CustomerEmailId;
            if (!string.IsNullOrEmpty(ccEmailDetails))
            {
                emailRequest.ToBCCEmailId = ccEmailDetails;
            }
            // Passing baseurl parameter. Build with web.config
            mobileInvoceURL = ConfigurationManager.AppSettings["MobileInvoiceURL"];
            imageDataurl = ConfigurationManager.AppSettings["MobileAttachmentInvoiceURL"];
            // Encode The String
            string strinvoiceNumberEncode = HttpUtility.UrlEncode(invoiceNumberEncode);
            string strTextMessage = string.Empty;
            // Uses the resolved parent userId, so a sub-user's invoice shows the parent merchant's
            // business name.
            merchantName = GetMerchantBusinessName(userId, AppName);
            // The two texts differ only in their first word, which is chosen by the merchant's
            // IsUSBased flag. Both carry the URL-encoded invoice link.
            if (merchantBasicInfo.IsUSBased)
            {
                strTextMessage = "QuadeLio Hello! Please click here " + mobileInvoceURL + strinvoiceNumberEncode + " to view and pay an invoice from " + merchantName + ". Thanks for your business!";
            }
            else
            {
                strTextMessage = "Belviria Hello! Please click here " + mobileInvoceURL + strinvoiceNumberEncode + " to view and pay an invoice from " + merchantName + ". Thanks for your business!";
            }
            // Set Customer Mobile Number 
            dbTranID = invoiceDetail.CustomerMobileNumber;
            // Both links passed to InvoiceCopy end with the same URL-encoded invoice number, one
            // on the view base URL and one on the attachment base URL. The returned HTML becomes
            // the email body.
            string strHTML = InvoiceCopy(invoiceDetail, response.ResponseData.Items, response.ResponseData.MerchantInfo, response.ResponseData.OrderDiscounts, response.ResponseData.invoiceDetailAttachments, mobileInvoceURL + strinvoiceNumberEncode, imageDataurl + strinvoiceNumberEncode, ImageLogoPath, InvoiceType, AppName, ReminderMessage);
            // The Spanish flag on the invoice picks a fixed Spanish subject. Every other invoice
            // gets the "InvoiceDetail" resource looked up with "USA", whatever the language
            // argument is.
            if (invoiceDetail.IsSpanishLanguage)
            {
                emailRequest.Subject = "Detalles de la factura";
            }
            else
            {
                emailRequest.Subject = GenericHandler.GetResourceValue("InvoiceDetail", "USA");
            }
            emailRequest.Body = strHTML;
            string ccemails = string.Empty;
            dbTranID = invoiceDetail.CustomerMobileNumber;
            if (invoiceDetail.AdditionalRecipients != null)
            {
                var splitSenderemail = invoiceDetail.AdditionalRecipients.Split(',');
                foreach (var emailids in splitSenderemail)
                {

                    // The piece has already been split on commas, so this split yields just the
                    // piece itself.
                    var fromidlist = emailids.Split(',');
                    for (int i = 0; i < fromidlist.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(fromidlist[i]) && fromidlist[i].Contains('@'))
                        {
                            ccemails = ccemails + fromidlist[i] + ",";
                            emailRequest.ToCCEmailId = ccemails;
                        }
                    }
                }
            }
            // A blank SendVia, or "manually" in any case, returns only the link and sends nothing.
            // Any other value also sends the email and the text, with dbTranID used as the
            // customer's mobile number.
            if (string.IsNullOrWhiteSpace(invoiceDetail.SendVia) || invoiceDetail.SendVia.ToLower().Equals("manually"))
            {
                responseData.ReceiptURL = mobileInvoceURL + strinvoiceNumberEncode;
            }
            else
            {
                responseData.ReceiptURL = mobileInvoceURL + strinvoiceNumberEncode;
                SendEmailandMessage(invoiceDetail, strTextMessage, mobileInvoceURL, dbTranID, emailRequest, invoiceNumberEncode, null, language, userId, AppName,null, CountryCodeKeyValue,WhatsappNumber);
            }
            // The data object is attached before the try block. Fields set in the block therefore
            // stay on the response even if a later conversion throws.
            CashReceiptResponse.ResponseData = responseData;
            try
            {

                responseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                responseData.MobileNumber = invoiceDetail.CustomerMobileNumber;
                responseData.SendVia = invoiceDetail.SendVia;
                responseData.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                responseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                responseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                responseData.PaymentStatus = invoiceDetail.PaymentStatus;
                // A null ActualTotalAmount is reported as 0.
                responseData.ActualTotalAmount = invoiceDetail.ActualTotalAmount ?? 0;
                // This replaces the link set above. When a receipt number exists it is appended as
                // a RecieptNumber parameter, for example base + "SU5WMQ==" + "&RecieptNumber=" +
                // the encoded receipt. Here the Base64 value is not URL-encoded.
                if (!string.IsNullOrEmpty(receiptNumberEncode))
                {
                    responseData.ReceiptURL = mobileInvoceURL + invoiceNumberEncode + "&RecieptNumber=" + receiptNumberEncode;
                }
                else
                {
                    responseData.ReceiptURL = mobileInvoceURL + invoiceNumberEncode;
                }
                if (!string.IsNullOrEmpty(imagePath))
                {
                    responseData.ImagePath = imagePath;
                }
                responseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
                responseData.MobileNumber = invoiceDetail.CustomerMobileNumber;
                responseData.SendVia = invoiceDetail.SendVia;
                responseData.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                responseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                responseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
                responseData.PaymentStatus = invoiceDetail.PaymentStatus;
                // Success status and code are set only after every field has been copied. A failed
                // conversion jumps to the catch block below instead.
                CashReceiptResponse.Status = GenericHandler.GetResourceValue("Success", language);
                CashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }

            catch (Exception ex)
            {
                // Any exception in the copy block yields the "InvoiceNotGenerated" message with a
                // failed code. The exception is logged and not rethrown.
                CashReceiptResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", language);
                CashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                CashReceiptResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                ErrorLogging.LogError(ex);
            }
            return CashReceiptResponse;
        }

        /// <summary>
        /// Sends a payment receipt or due-invoice notice by email and text, then returns the reply
        /// built by SetResponseForTransaction. The caller supplies the email body. This method
        /// chooses the recipients, a receipt link and its short form, and a text message in the
        /// merchant's language. Send and reply-building failures are caught and returned as a
        /// "GatewayError" failure.
        /// </summary>
        public CashReceiptResponse GenerateResponseForMail(InvoiceDetails invoiceDetail, List<Items> items, MerchantInfo merchantInfo, string body, string language, [Optional] TransactionResponseModel transactionResponseModel, [Optional] List<OrderDiscount> orderDiscount, [Optional] List<PaymentDetail> paymentDetail, bool IsReviewGeneration, string AppName="",string CountryCode="")
        {


            ErrorLogging.LogInfo("Entered into Generate Response For Mail Method: Invoice Detail");
            // Items and merchant info are serialized with JavaScriptSerializer only for the log
            // entry.
            ErrorLogging.LogInfo("Entered into Generate Response For Mail Method: Items Detail" + new JavaScriptSerializer().Serialize(items));
            ErrorLogging.LogInfo("Entered into Generate Response For Mail Method: merchant Info" + new JavaScriptSerializer().Serialize(merchantInfo));

            string[] emailList = null;
            string[] numberList = null;
            string body1 = string.Empty;
            CashReceiptResponse CashReceiptResponse = new CashReceiptResponse();
            CashReceiptResponseData responseData = new CashReceiptResponseData();
            MerchantBasicInformation merchantBasicInfo = new MerchantBasicInformation();
            

            // Either half of the test is true whenever the string is not null, so any non-null
            // value is split on commas. For example, "a@x,b@y" gives two entries.
            if (!string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber) || invoiceDetail.CustomerMobileNumber != null)
                numberList = invoiceDetail.CustomerMobileNumber.Split(',');
            if (!string.IsNullOrEmpty(invoiceDetail.CustomerEmailId) || invoiceDetail.CustomerEmailId != null)
                emailList = invoiceDetail.CustomerEmailId.Split(',');
            


            string strTextMessage = string.Empty;
            string merchantName = string.Empty;
            string notificationEmailId = string.Empty;
            string shortedreceiptUrl = string.Empty;
            string receiptNumberEncode = string.Empty;
            string customerName = string.Empty;
            string reviewURL = string.Empty;
            bool isReview = false;
            string userLanguage = string.Empty;
            int userId = 0;
            string shortUrl = string.Empty;
            EmailRequest emailRequest = new EmailRequest();
            // Base URL for the receipt page. It is the basis of the returned link and of the short
            // link sent by text.
            string mobileReceiptURL = ConfigurationManager.AppSettings["MobileReciptURL"];
            string invoiceNumberEncode = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));

            // With payment details, the last entry's ReceiptNumber is encoded and added as a
            // RecieptNumber parameter. Without them, the link carries the invoice number only.
            if (!object.Equals(paymentDetail, null))
            {
                receiptNumberEncode = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(paymentDetail.LastOrDefault().ReceiptNumber));
                if (!string.IsNullOrEmpty(receiptNumberEncode))
                {
                    responseData.ReceiptURL = mobileReceiptURL + invoiceNumberEncode + "&RecieptNumber=" + receiptNumberEncode;
                }
                else
                {
                    responseData.ReceiptURL = mobileReceiptURL + invoiceNumberEncode;
                }
            }
            else
            {
                receiptNumberEncode = string.Empty;
                responseData.ReceiptURL = mobileReceiptURL + invoiceNumberEncode;
            }

            // The first context resolves the parent user, the notification address, the customer
            // name, the merchant language and the review link. All of these feed the recipient and
            // message choices below.
            using (MobileApp_Entities dbContext = new MobileApp_Entities())
            {
                if (invoiceDetail.IsSubUser)
                {
                    userId = Convert.ToInt32(dbContext.MobileUserDetails.Where(x => x.SubUserId == invoiceDetail.UserId).FirstOrDefault().Parent_UserId);
                }
                else
                {
                    userId = Convert.ToInt32(invoiceDetail.UserId);
                }
                if (dbContext.usp_GetNotifticationEmailId(invoiceDetail.UserId, invoiceDetail.IsSubUser).Count() > 0)
                {
                    notificationEmailId = dbContext.usp_GetNotifticationEmailId(invoiceDetail.UserId, invoiceDetail.IsSubUser).FirstOrDefault().NotificationEmailId;
                }
                // The full name is used only when both first and last name are present. Otherwise
                // only the first name is used, which may be empty and then selects the greeting
                // without a name.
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


                // The merchant's Language picks the text language. With no merchant row,
                // userLanguage stays empty and English is used.
                merchantBasicInfo = dbContext.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                if (merchantBasicInfo != null)
                {
                    userLanguage = merchantBasicInfo.Language;
                }

                // The merchant's review short URL is appended to receipt texts when review
                // generation is requested.
                ReceiptConfiguration receiptConfiguration = dbContext.ReceiptConfiguration.Where(x => x.UserID == userId).FirstOrDefault();
                if (receiptConfiguration != null)
                {

                    reviewURL = receiptConfiguration.ReveiwShortURL;
                }
                isReview = IsReviewGeneration;
            }




            using (MobileApp_Entities dbContext = new MobileApp_Entities())
            {
                MerchantBasicInformation BusinessDetail = dbContext.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                if (BusinessDetail.ID != 0) {
                    var merchantDetail = dbContext.BusinessDetail.Where(x => x.MerchantId == BusinessDetail.ID).FirstOrDefault(); 
                }
               
                // Loads the email configuration for AppName. It must come before the recipient
                // fields are set, because it replaces emailRequest.
                emailRequest= SetEmailConfigurationForInvoiceByAppName(AppName,dbContext);
            }

            // The first customer address becomes To and each further one is appended to CC with a
            // trailing comma. For example, "a@x,b@y,c@z" gives To "a@x" and CC "b@y,c@z,".
            if (emailList != null && emailList[0].ToString().Length > 0)
            {
                emailRequest.ToEmailId = emailList[0];
                for (int i = 1; i < emailList.Length; i++)
                    emailRequest.ToCCEmailId = emailRequest.ToCCEmailId + emailList[i] + ",";
            }
            // When no customer address is given, the merchant's notification address becomes the
            // main recipient.
            if ((emailList == null || emailList[0].ToString().Length == 0) && !string.IsNullOrEmpty(notificationEmailId))
                emailRequest.ToEmailId = notificationEmailId;

            // The merchant's own email is always placed in BCC, replacing any BCC from the
            // configuration.
            emailRequest.ToBCCEmailId = merchantInfo.EmailId;
            // A non-empty CC list either has the notification address appended after its trailing
            // comma, giving "b@y,c@z,n@m", or has the trailing comma trimmed. An empty or null
            // list is set to "".
            if(!string.IsNullOrEmpty(emailRequest.ToCCEmailId))
            {
                if (!string.IsNullOrEmpty(notificationEmailId))
                    emailRequest.ToCCEmailId = emailRequest.ToCCEmailId + notificationEmailId;
                else
                {
                    emailRequest.ToCCEmailId = emailRequest.ToCCEmailId.TrimEnd(',');
                }
                var ccemails = emailRequest.ToCCEmailId;
                emailRequest.ToCCEmailId = ccemails;
            }
            else
            {
                emailRequest.ToCCEmailId = "";
            }
           
            // The numbers are joined with a trailing comma, so "555,666" becomes "555,666,". The
            // result stays "" when the first number is empty.
            string numberStr = "";
            if (numberList != null)
            {
                if (numberList.Length > 0 && numberList[0].ToString().Length > 0)
                {
                    for (int i = 0; i < numberList.Length; i++)
                        numberStr = numberStr + numberList[i] + ",";
                }
            }
            // Uses the parent userId. body1 carries the business name to SendEmailandMessage and
            // stays empty when the lookup returns null.
            merchantName = GetMerchantBusinessName(userId, AppName);
            if (merchantName != null)
            {
                body1 = merchantName;
            }
            // A short link already stored on the last payment is reused. Otherwise the receipt
            // link built above is shortened through GenericHandler.GetRebrandlyUrlAsync.
            if (!object.Equals(paymentDetail, null) && !string.IsNullOrEmpty(paymentDetail.LastOrDefault().ReceiptShortedUrl))
            {
                shortUrl = paymentDetail.LastOrDefault().ReceiptShortedUrl;
            }
            else
            {
                // The long URL here is the receipt URL built above for the response.
                shortedreceiptUrl = responseData.ReceiptURL;
                // The async call runs inside Task.Run and is waited on, so its continuations stay
                // off the request's synchronization context while this method stays synchronous.
                // Any failure surfaces as an AggregateException here, outside the try block.
                Task<UrlRebrandly> task1 = Task.Run(async () =>
                {
                    return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl);
                });
                task1.Wait();
                shortUrl = task1.Result.shortUrl;
            }


            // The subject is always English whatever the language. The body is the caller's HTML,
            // passed through unchanged.
            emailRequest.Subject = "Your Transaction Receipt from " + merchantName;
            emailRequest.Body = body;


            // The text is chosen in layers. An "invoice" tender that is "due" gets a view-and-pay
            // text with the full ReceiptURL. Any other case gets a receipt text with shortUrl,
            // plus the review link when isReview is set. A language of "en" or an empty one gives
            // English, and any other value gives Spanish. The customer's name is inserted when
            // present. For example, a paid invoice with review enabled and language "es" gives the
            // Spanish receipt text with the review link.
            if (invoiceDetail.TenderType.ToLower() == "invoice")
            {
                // Only a due invoice asks for payment. Its text uses the long ReceiptURL, not
                // shortUrl.
                if (invoiceDetail.PaymentStatus.ToLower() == "due")
                {
                    if (!string.IsNullOrEmpty(userLanguage))
                    {
                        if (userLanguage.ToLower() == "en")
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hello " + customerName + " ! Please click here " + responseData.ReceiptURL + " to view and pay an invoice from " + merchantName + " Thanks for your business!";
                            }
                            else
                            {
                                strTextMessage = "Hello ! Please click here " + responseData.ReceiptURL + " to view and pay an invoice from " + merchantName + " Thanks for your business!";
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hola " + customerName + " ! Haga clic aquí " + responseData.ReceiptURL + " para ver y pagar una factura de " + merchantName + "  ¡Gracias por su negocio!";
                            }
                            else
                            {
                                strTextMessage = "Hola ! Haga clic aquí " + responseData.ReceiptURL + " para ver y pagar una factura de " + merchantName + "  ¡Gracias por su negocio!";
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(customerName))
                        {
                            strTextMessage = "Hello " + customerName + " ! Please click here " + responseData.ReceiptURL + " to view and pay an invoice from " + merchantName + " Thanks for your business!";
                        }
                        else
                        {
                            strTextMessage = "Hello ! Please click here " + responseData.ReceiptURL + " to view and pay an invoice from " + merchantName + " Thanks for your business!";
                        }
                    }
                }
                else
                {
                    // Paid or otherwise non-due invoices get a receipt text. The review link is
                    // added only when the caller asked for review generation.
                    if (isReview)
                    {
                        if (!string.IsNullOrEmpty(userLanguage))
                        {
                            if (userLanguage.ToLower() == "en")
                            {
                                if (!string.IsNullOrEmpty(customerName))
                                {
                                    strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                                }
                                else
                                {
                                    strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                                }
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(customerName))
                                {
                                    strTextMessage = "Hola  " + customerName + " ve tu recibo de :" + merchantName + " " + shortUrl + " ¿Disfrutó de su visita? Déjanos una reseña: " + reviewURL + "";
                                }
                                else
                                {
                                    strTextMessage = "Hola ve tu recibo de :" + merchantName + " " + shortUrl + " ¿Disfrutó de su visita? Déjanos una reseña: " + reviewURL + "";
                                }

                            }

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                            }
                            else
                            {
                                strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(userLanguage))
                        {
                            if (userLanguage.ToLower() == "en")
                            {
                                if (!string.IsNullOrEmpty(customerName))
                                {
                                    strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl;
                                }
                                else
                                {
                                    strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl;
                                }

                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(customerName))
                                {
                                    strTextMessage = "Hola " + customerName + " ve tu recibo de :" + merchantName + " " + shortUrl;
                                }
                                else
                                {
                                    strTextMessage = "Hola ve tu recibo de :" + merchantName + " " + shortUrl;
                                }
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl;
                            }
                            else
                            {
                                strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl;
                            }
                        }
                    }
                }
            }
            else
            {
                // Non-invoice tenders always get a receipt text, with the review link under the
                // same isReview flag as invoices.
                if (isReview)
                {
                    if (!string.IsNullOrEmpty(userLanguage))
                    {
                        if (userLanguage.ToLower() == "en")
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                            }
                            else
                            {
                                strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hola " + customerName + " ! Haga clic aquí :" + merchantName + " " + shortUrl + " ¿Disfrutó de su visita? Déjanos una reseña: " + reviewURL + "";
                            }
                            else
                            {
                                strTextMessage = "Hola ! Haga clic aquí :" + merchantName + " " + shortUrl + " ¿Disfrutó de su visita? Déjanos una reseña: " + reviewURL + "";
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(customerName))
                        {
                            strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                        }
                        else
                        {
                            strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl + " Enjoyed Your Visit? Leave Us A Review: " + reviewURL + "";
                        }
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(userLanguage))
                    {
                        if (userLanguage.ToLower() == "en")
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl;
                            }
                            else
                            {
                                strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl;
                            }

                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(customerName))
                            {
                                strTextMessage = "Hola " + customerName + " ve tu recibo de :" + merchantName + " " + shortUrl;
                            }
                            else
                            {
                                strTextMessage = "Hola ve tu recibo de :" + merchantName + " " + shortUrl;
                            }
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(customerName))
                        {
                            strTextMessage = "Hello " + customerName + " View Your Receipt from :" + merchantName + " " + shortUrl;
                        }
                        else
                        {
                            strTextMessage = "Hello View Your Receipt from :" + merchantName + " " + shortUrl;
                        }
                    }
                }
            }
            // Sending happens before the reply is built. If SendEmailandMessage throws,
            // SetResponseForTransaction is skipped and the caller gets a failed response with no
            // ResponseData.
            try
            {
                // shortUrl is passed both as the short receipt link and as the last argument.
                // numberStr, with its trailing comma, is the mobile destination list.
                SendEmailandMessage(invoiceDetail, strTextMessage, mobileReceiptURL, numberStr, emailRequest, invoiceNumberEncode, shortUrl, language, userId, AppName, body1, CountryCode,null, shortUrl);
                // On success the whole reply comes from SetResponseForTransaction. The
                // responseData and ReceiptURL built above are not attached to the returned object.
                CashReceiptResponse = SetResponseForTransaction(invoiceDetail, items, merchantInfo, transactionResponseModel, orderDiscount, paymentDetail);
            }

            catch (Exception ex)
            {
                CashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                CashReceiptResponse.Message = GenericHandler.GetResourceValue("GatewayError", language);
                CashReceiptResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                ErrorLogging.LogError(ex);
            }
            return CashReceiptResponse;
        }
        #endregion

        #region "CHECK INVOICE IF ALREADY EXISTS"
        /// <summary>
        /// Returns how many invoices share the number, compared without regard to case, so "inv-1"
        /// matches "INV-1". A result above 0 means the number is taken. Both no match and a logged
        /// exception return 0.
        /// </summary>
        public int CheckInvoiceAlreadyExists(string invoiceNumberStr)
        {
            int invoiceCount = 0;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    invoiceCount = entities.InvoiceDetails.Where(x => x.InvoiceNumber.ToLower().Equals(invoiceNumberStr.ToLower())).Count();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return invoiceCount;
        }
        #endregion

        /// <summary>
        /// Counts joined user/sub-user pairs in which either side has the role. Users with no
        /// sub-users match on their own role, and one user counts once per sub-user. Errors return 0.
        /// </summary>
        public int CheckRoleExits(int RoleId)
        {
            int invoiceCount = 0;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // Runs as one SQL query. For a user with no sub-users, the left join gives a
                    // null q and its RoleID compares as NULL in SQL, so only the user's own role
                    // can match. For example, a role-2 user with sub-users of roles 3 and 5 counts
                    // 2 for RoleId 2 and 1 for RoleId 3.
                    invoiceCount = (from p in entities.User 
                                    join q in entities.MobileUserDetails on p.UserId equals q.Parent_UserId into qs
                                    from q in qs.DefaultIfEmpty()
                                    select new {
                                        p,
                                        q
                                    }).Where(x => x.p.RoleID == RoleId || x.q.RoleID == RoleId).Select(x =>x.p).Count();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return invoiceCount;
        }

        #region "CHECK RECEIPT IF ALREADY EXISTS"
        /// <summary>
        /// Returns how many invoices carry the receipt number, compared without regard to case. In
        /// SQL, rows with a null RecieptNumber never match. No match and a logged exception both
        /// return 0.
        /// </summary>
        public int CheckReceiptNumberAlreadyExists(string receiptNumber)
        {
            int receiptCount = 0;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    receiptCount = entities.InvoiceDetails.Where(x => x.RecieptNumber.ToLower().Equals(receiptNumber.ToLower())).Count();
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return receiptCount;
        }
        #endregion
    }
}
