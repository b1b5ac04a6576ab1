/*
 * Charges an invoice through ACH and provides helpers for login history, OTP verification, Base64
 * text and image conversion, user lookups, mail sender settings, language choice and business
 * names. The payment path loads the invoice, lets only Due or Overdue ones through, builds an ACH
 * request from the merchant profile and app settings, and then branches. On approval it marks the
 * invoice paid, adds a payment detail row and passes a built mail body to GenerateResponseForMail;
 * on decline it puts the invoice back to Due. Each database method opens and disposes its own
 * MobileApp_Entities context, except SetEmailConfigurationForInvoiceByAppName, which queries the
 * context its caller passes in. The three methods that return response objects catch every
 * exception, log it and return a localized failure status, while Base64FromImage logs and rethrows
 * and the smaller helpers let exceptions reach the caller.
 */
using MobileApp.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Web.Script.Serialization;
using TwilioMessageServices;
using MobileApp.Utility;
using ZendeskApp.DataModel;
using ZendeskApp.Client.BALHelpers;
using ACHProfitStar;
using System.Configuration;
using Client;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns an ACHInvoiceResponse whose Status, StatusCode and Message report the outcome;
        /// the account and routing numbers go unchanged into the ACH request, and
        /// IsReviewGenerationEnable only controls whether the tip section is included in the
        /// receipt mail.
        /// </summary>
        public ACHInvoiceResponse InvoicePaymentByACH(string invoiceNumber, string accountNumber, string routingNumber, string AccountType, bool IsReviewGenerationEnable)
        {
            ACHInvoiceResponse responseInvoicePayment = new ACHInvoiceResponse();
            MobilePaymentDetail MobilePaymentDetailObj = new MobilePaymentDetail();
            InvoiceResponse invoiceResponse = new InvoiceResponse();
            InvoiceDetails invoice = new InvoiceDetails();
            ACHRequest achReqest = new ACHRequest();
            string receiptNumber = string.Empty;
            string UserLanguage = string.Empty;
            List<PaymentDetail> itemLst = new List<PaymentDetail>();
            List<OrderDiscount> objPosDiscountLst = new List<OrderDiscount>();
            int userid = 0;
            bool IsTipInMail = false;
            bool IsReceiptLogoFlag = false;

            // Keeps only the last four digits for logging, so "123456789" becomes "****6789"; a
            // null, empty or four-character-or-shorter value logs as plain "****" so Substring
            // never gets a negative start.
            string maskedAccountNumber = (string.IsNullOrEmpty(accountNumber) || accountNumber.Length <= 4) ? "****" : "****" + accountNumber.Substring(accountNumber.Length - 4);
            MobileApp.Utility.ErrorLogging.LogInfo("Get Invoice Payment By ACH Request : Invoice Number = " + invoiceNumber + ", tenderType=" + maskedAccountNumber + ", Routing Number" + routingNumber + ",AccountType" + AccountType);
            try
            {
                // The invoice is loaded through GetInvoiceDetail, and its Status string is
                // compared case-insensitively with the name of MessageLog.Success; any other
                // status skips straight to the ACHPaymentFailed response.
                invoiceResponse = GetInvoiceDetail(invoiceNumber, string.Empty, string.Empty);
                if (invoiceResponse.Status.ToLower().Equals(MessageLog.Success.ToString().ToLower()))
                {
                    // Only Due or Overdue invoices can be charged, compared case-insensitively by
                    // enum name; any other payment status, such as one already marked Success,
                    // gets the PaymentCompleted message and no ACH call is made.
                    if (invoiceResponse.ResponseData.PaymentStatus.ToLower().Equals(MessageLog.Due.ToString().ToLower()) || invoiceResponse.ResponseData.PaymentStatus.ToLower().Equals(MessageLog.Overdue.ToString().ToLower()))
                    {
                        #region Assigning Invoice detail into Invoice Table Entity
                        invoice.Id = invoiceResponse.ResponseData.Id;
                        invoice.TaxPercentage = invoiceResponse.ResponseData.TaxPercentage;
                        invoice.TaxAmount = invoiceResponse.ResponseData.TaxAmount;
                        invoice.MerchantId = invoiceResponse.ResponseData.MerchantId;
                        invoice.CustomerFirstName = invoiceResponse.ResponseData.CustomerFirstName;
                        invoice.CustomerLastName = invoiceResponse.ResponseData.CustomerLastName;
                        invoice.CustomerEmailId = invoiceResponse.ResponseData.CustomerEmailId;
                        invoice.SendVia = invoiceResponse.ResponseData.SendVia;
                        invoice.TotalAmount = invoiceResponse.ResponseData.TotalAmount;
                        invoice.SubTotalAmount = invoiceResponse.ResponseData.SubTotalAmount;
                        invoice.InvoiceNumber = invoiceResponse.ResponseData.InvoiceNumber;
                        invoice.PaymentStatus = invoiceResponse.ResponseData.PaymentStatus;
                        invoice.UserId = invoiceResponse.ResponseData.UserId;
                        invoice.IssueDate = Convert.ToDateTime(invoiceResponse.ResponseData.IssueDate);
                        invoice.DueDate = Convert.ToDateTime(invoiceResponse.ResponseData.DueDate);
                        invoice.CompanyName = invoiceResponse.ResponseData.CompanyName;
                        invoice.TenderType = invoiceResponse.ResponseData.TenderType;
                        invoice.PaymentMode = invoiceResponse.ResponseData.PaymentMode;
                        invoice.TipAmount = invoiceResponse.ResponseData.TipAmount;
                        invoice.Latitude = invoiceResponse.ResponseData.Latitude;
                        invoice.Longitude = invoiceResponse.ResponseData.Longitude;
                        invoice.AmountTender = invoiceResponse.ResponseData.AmountTender;
                        invoice.AmountChanges = invoiceResponse.ResponseData.AmountChanges;
                        invoice.Parent_InvoiceNumber = invoiceResponse.ResponseData.Parent_InvoiceNumber;
                        invoice.Reason = invoiceResponse.ResponseData.Reason;
                        invoice.RefundedItemId = invoiceResponse.ResponseData.RefundedItemId;
                        invoice.IsRecurringPayment = invoiceResponse.ResponseData.IsRecurringPayment;
                        invoice.CardNumber = invoiceResponse.ResponseData.CardNumber;
                        invoice.Discount = Convert.ToDecimal(invoiceResponse.ResponseData.Discount);
                        #endregion
                        using (MobileApp_Entities dbEntites = new MobileApp_Entities())
                        {
                            if (invoiceResponse.ResponseData.IsSubUser)
                            {
                                // A sub-user's invoice is charged under the parent merchant's id,
                                // falling back to the merchant's own UserId when Parent_UserId is
                                // null; this id drives the profile lookup, the ACH request and the
                                // receipt configuration query.
                                userid = invoiceResponse.ResponseData.MerchantInfo.Parent_UserId ?? invoiceResponse.ResponseData.MerchantInfo.UserId;
                            }
                            else
                            {
                                userid = invoiceResponse.ResponseData.MerchantInfo.UserId;
                            }
                            // The merchant profile supplies the background image path and the
                            // first and last name placed on the ACH request; the whole charge runs
                            // only when this row exists.
                            usp_MobileMerchantInfoByUserId_Result Mobileuserid = dbEntites.usp_MobileMerchantInfoByUserId(userid, false).FirstOrDefault();

                            if (!Equals(Mobileuserid, null))
                            {
                                invoiceResponse.ResponseData.MerchantInfo.BackgroundImagePath = Mobileuserid.BackgroundImagePath;
                                achReqest.UserID = userid;
                                achReqest.TERMINAL_ID = string.Empty;
                                achReqest.ACCOUNT_TYPE = AccountType;
                                achReqest.ACCOUNT_NUMBER = accountNumber;
                                // The identifier, SEC code, check number, address, phone, ZIP and
                                // company name all come from app settings rather than the
                                // customer; if a key is missing, AppSettings returns null,
                                // ToString throws, and the outer catch returns ACHPaymentFailed
                                // before any charge.
                                achReqest.IDENTIFIER = ConfigurationManager.AppSettings["IDENTIFIER"].ToString();
                                achReqest.SEC_CODE = ConfigurationManager.AppSettings["SecCode"].ToString();
                                // The amount charged is the invoice TotalAmount as it was read by
                                // GetInvoiceDetail, turned into text with Convert.ToString under
                                // the current culture, for example 25.50 becomes "25.50".
                                achReqest.CHECK_AMOUNT = Convert.ToString(invoiceResponse.ResponseData.TotalAmount);
                                achReqest.CHECK_NUMBER = ConfigurationManager.AppSettings["CHECK_NUMBER"].ToString();
                                achReqest.ROUTING_NUMBER = routingNumber;
                                achReqest.CITY = ConfigurationManager.AppSettings["CITY"].ToString();
                                achReqest.STATE = ConfigurationManager.AppSettings["STATE"].ToString();
                                achReqest.FIRST_NAME = Mobileuserid.FirstName;
                                achReqest.LAST_NAME = Mobileuserid.LastName;
                                achReqest.PHONE_NUMBER = ConfigurationManager.AppSettings["PHONE_NUMBER"].ToString();
                                achReqest.ZIP = ConfigurationManager.AppSettings["ZIP"].ToString();
                                achReqest.COURTESY_CARD_ID = string.Empty;
                                achReqest.COMPANY_NAME = ConfigurationManager.AppSettings["CompanyName"].ToString();
                                achReqest.ADDRESS1 = ConfigurationManager.AppSettings["ADDRESS1"].ToString();
                                achReqest.ADDRESS2 = ConfigurationManager.AppSettings["ADDRESS2"].ToString();
                                achReqest.DL_NUMBER = string.Empty;
                                // The tip flag simply mirrors IsReviewGenerationEnable; it is
                                // passed to both the mail body builder and
                                // GenerateResponseForMail.
                                if (IsReviewGenerationEnable)
                                {
                                    IsTipInMail = true;
                                }
                                else
                                {
                                    IsTipInMail = false;
                                }
                                // The receipt logo flag comes from the merchant's
                                // ReceiptConfiguration row and defaults to false when the merchant
                                // has none.
                                var Receiptresult = dbEntites.ReceiptConfiguration.Where(x => (x.UserID == userid)).FirstOrDefault();
                                if (Receiptresult != null)
                                {
                                    IsReceiptLogoFlag = Receiptresult.IsReceiptLogoFlagEnable;
                                }
                                else
                                {
                                    IsReceiptLogoFlag = false;
                                }
                                // The ACH result is lowercased and compared with
                                // MobileAppStaticValue.approval; any other result text, a decline
                                // included, takes the else branch that leaves the invoice payable.
                                ACHResponse acRresponse = GenericHandler.SendACHServerGenerateInvoice(achReqest);
                                if (acRresponse.Result.ToLower() == MobileAppStaticValue.approval)
                                {
                                    // A six-digit receipt number is drawn from Get6Digits; if
                                    // CheckReceiptNumberAlreadyExists reports a match, one more
                                    // value is drawn and used without a second check.
                                    receiptNumber = Get6Digits();
                                    if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                    {
                                        receiptNumber = Get6Digits();
                                    }

                                    #region Update Invoice Table                                    
                                    // The invoice is reloaded from this context so that the
                                    // changes below are tracked and written by SaveChanges; the
                                    // detached copy built earlier is replaced here.
                                    invoice = dbEntites.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber).FirstOrDefault();
                                    // Marking the invoice Success with TotalAmountPaid true and no
                                    // split payment is what makes a repeat call fail the
                                    // Due/Overdue check and answer PaymentCompleted.
                                    invoice.PaymentStatus = MessageLog.Success.ToString();
                                    invoice.TransactionId = acRresponse.ACHTransactionInfoID;
                                    invoice.IsTransactionFailed = false;
                                    invoice.RecieptNumber = receiptNumber;
                                    invoice.Reason = string.Empty;
                                    invoice.PaymentMode = MessageLog.Check.ToString();
                                    invoice.TotalAmountPaid = true;
                                    invoice.IsSplitPayment = false;
                                    // The invoice update is committed on its own here, before the
                                    // payment detail row is added and saved in a second
                                    // SaveChanges call.
                                    dbEntites.SaveChanges();

                                    #endregion
                                    #region  Add in Mobile Payment Detail
                                    MobilePaymentDetailObj.OrderNumber = invoiceNumber;
                                    MobilePaymentDetailObj.TenderType = invoice.TenderType.ToLower();
                                    MobilePaymentDetailObj.AmountTender = invoice.AmountTender;
                                    MobilePaymentDetailObj.AmountChanges = invoice.AmountChanges;
                                    MobilePaymentDetailObj.PaidAmount = Convert.ToDecimal(invoice.TotalAmount);
                                    MobilePaymentDetailObj.CreatedDate = DateTime.UtcNow;
                                    MobilePaymentDetailObj.CreatedOn = invoice.UserId;
                                    // The ACH transaction id stored on the invoice is converted to
                                    // int for the payment detail link; a non-numeric id throws and
                                    // lands in the outer catch after the invoice has already been
                                    // saved.
                                    MobilePaymentDetailObj.ACHTransactionsInfoId = Convert.ToInt32(invoice.TransactionId);
                                    MobilePaymentDetailObj.ReceiptNumber = receiptNumber;
                                    MobilePaymentDetailObj.PaymentMode = MessageLog.Check.ToString();
                                    MobilePaymentDetailObj.PaymentStatus = MessageLog.Success.ToString();
                                    // A null tip on the invoice is recorded as 0 in the payment
                                    // detail row, and the discount is converted from its nullable
                                    // or text form with Convert.ToDecimal.
                                    MobilePaymentDetailObj.TipAmount = invoice.TipAmount ?? 0;
                                    MobilePaymentDetailObj.OrderDiscount = Convert.ToDecimal(invoice.Discount);
                                    MobilePaymentDetailObj.TaxAmount = invoice.TaxAmount;
                                    dbEntites.MobilePaymentDetail.Add(MobilePaymentDetailObj);
                                    dbEntites.SaveChanges();
                                    #endregion

                                    #region Generate Response
                                    // The approval message shows the total from the invoice
                                    // response, which is the same value sent as CHECK_AMOUNT.
                                    responseInvoicePayment.Message = "Transction Approved Amount:" + invoiceResponse.ResponseData.TotalAmount.ToString();
                                    responseInvoicePayment.Status = MessageLog.Success.ToString();
                                    responseInvoicePayment.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                                    // The payment detail rows, including the one just saved, are
                                    // read back through GetPaymentDetailByUSP so the receipt mail
                                    // can list them.
                                    itemLst = GetPaymentDetailByUSP(invoiceNumber, dbEntites);
                                    objPosDiscountLst = invoiceResponse.ResponseData.OrderDiscounts;
                                    // The two branches differ only in the discount list handed to
                                    // PopulateMailerBody: the invoice's discounts when there is at
                                    // least one, otherwise null.
                                    if (objPosDiscountLst.Count != 0)
                                    {
                                        String MailBody = PopulateMailerBody(invoice, invoiceResponse.ResponseData.MerchantInfo, invoiceResponse.ResponseData.CustomerInfo, invoiceResponse.ResponseData.Items, MessageLog.Check.ToString(), null, itemLst, IsTipInMail, IsReceiptLogoFlag, objPosDiscountLst, null);
                                        // UserLanguage is never assigned in this method, so the
                                        // mail and every resource lookup here use its initial
                                        // value.
                                        GenerateResponseForMail(invoice, invoiceResponse.ResponseData.Items, invoiceResponse.ResponseData.MerchantInfo, MailBody, UserLanguage, null, null, itemLst, IsTipInMail, "", "");
                                    }
                                    else
                                    {
                                        String MailBody = PopulateMailerBody(invoice, invoiceResponse.ResponseData.MerchantInfo, invoiceResponse.ResponseData.CustomerInfo, invoiceResponse.ResponseData.Items, MessageLog.Check.ToString(), null, itemLst, IsTipInMail, IsReceiptLogoFlag, null, null);
                                        GenerateResponseForMail(invoice, invoiceResponse.ResponseData.Items, invoiceResponse.ResponseData.MerchantInfo, MailBody, UserLanguage, null, null, itemLst, IsTipInMail, "", "");
                                    }
                                    #endregion
                                }
                                else
                                {
                                    #region Update Invoice Table 
                                    // On a declined charge the tracked invoice is put back to Due
                                    // with TotalAmountPaid false, so it still passes the
                                    // Due/Overdue check and can be charged again later.
                                    invoice = dbEntites.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber).FirstOrDefault();
                                    invoice.PaymentStatus = MessageLog.Due.ToString();
                                    invoice.PaymentMode = MessageLog.Check.ToString();
                                    invoice.TotalAmountPaid = false;
                                    invoice.IsSplitPayment = false;
                                    // No receipt number was generated on this path, so this stores
                                    // the variable's initial value.
                                    invoice.RecieptNumber = receiptNumber;
                                    dbEntites.SaveChanges();
                                    #endregion

                                    responseInvoicePayment.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                    responseInvoicePayment.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                    responseInvoicePayment.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", UserLanguage);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached when the invoice exists but is neither Due nor Overdue; the
                        // response is a failure carrying the PaymentCompleted text.
                        responseInvoicePayment.Message = GenericHandler.GetResourceValue("PaymentCompleted", UserLanguage);
                        responseInvoicePayment.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        responseInvoicePayment.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                    }
                }
                else
                {
                    responseInvoicePayment.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                    responseInvoicePayment.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                    responseInvoicePayment.Message = GenericHandler.GetResourceValue("ACHPaymentFailed", UserLanguage);
                }
            }
            catch (Exception ex)
            {
                MobileApp.Utility.ErrorLogging.LogError(ex);
                responseInvoicePayment.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                responseInvoicePayment.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                responseInvoicePayment.Message = GenericHandler.GetResourceValue("ACHPaymentFailed", UserLanguage);
            }
            return responseInvoicePayment;
        }
        /// <summary>
        /// Returns the login history rows for one user name, passing the optional start and end
        /// dates straight to the stored procedure, which decides how null bounds are handled.
        /// </summary>
        public MobileLoginHistoryResponse GetUserLoginHistory(string userName, DateTime? startDate, DateTime? endDate)
        {
            MobileLoginHistoryResponse objMobileLoginHistoryResponse = new MobileLoginHistoryResponse();
            string UserLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntites = new MobileApp_Entities())
                {
                    List<usp_GetMobileUserLoginHistory_Result> lstDetails = dbEntites.usp_GetMobileUserLoginHistory(startDate, endDate, userName).ToList();
                    // On success only ResponseData is filled and Status, StatusCode and Message
                    // keep their defaults; an empty result gives the DataNotFound failure instead.
                    if (!Equals(lstDetails, null) && lstDetails.Count > 0)
                    {
                        objMobileLoginHistoryResponse.ResponseData = lstDetails.Select(x => new MobileUserLoginHistoryResponseData
                        {
                            UserName = x.UserName,
                            APPVersion = x.APPVersion,
                            DeviceName = x.DeviceName,
                            DeviceVersion = x.DeviceVersion,
                            LoggedinDateTime = Convert.ToDateTime(x.LoggedinDateTime).ToString()
                        }).ToList();
                    }
                    else
                    {
                        objMobileLoginHistoryResponse.Message = GenericHandler.GetResourceValue("DataNotFound", UserLanguage);
                        objMobileLoginHistoryResponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                        objMobileLoginHistoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors report the same DataNotFound message as an empty result, so callers
                // cannot tell a failed query from a user with no history except through the log.
                objMobileLoginHistoryResponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                objMobileLoginHistoryResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                objMobileLoginHistoryResponse.Message = GenericHandler.GetResourceValue("DataNotFound", UserLanguage);
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objMobileLoginHistoryResponse;
        }
        /// <summary>
        /// Marks the user's OTP as verified when the email and OTP both match an active,
        /// non-deleted MobileUserDetails row; on success it returns the phone, email and OTP flags
        /// of that row.
        /// </summary>
        public AddPhoneNumberResponse VerifyPhoneEmailAdded(string OTP, string EmailId)
        {
            AddPhoneNumberResponse objAddPhoneNumberResponse = new AddPhoneNumberResponse();
            AddPhoneNumberResponseData objResponse = new AddPhoneNumberResponseData();
            string UserLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntites = new MobileApp_Entities())
                {
                    // Email and OTP must match in the same row, and deleted or inactive users
                    // never match, so a correct OTP for a disabled account takes the failure
                    // branch.
                    MobileUserDetails objMobileUserDetails = dbEntites.MobileUserDetails.Where(x => x.EmailId == EmailId && x.OTP == OTP && x.IsDeleted == false && x.IsActive == true).FirstOrDefault();
                    if (!Equals(objMobileUserDetails, null))
                    {
                        objMobileUserDetails.IsOTPVerified = true;
                        // The verified flag is saved before the response is built, so a later
                        // failure while reading the language or flags still leaves the OTP marked
                        // verified.
                        dbEntites.SaveChanges();
                        // A user with no stored language gets "USA" for the Success text; the
                        // failure paths use the initial empty language because no user row was
                        // found or read.
                        UserLanguage = objMobileUserDetails.U_Language == null ? "USA" : objMobileUserDetails.U_Language;
                        objResponse.IsPhoneAdded = objMobileUserDetails.IsPhoneAdded;
                        objResponse.IsEmailAdded = objMobileUserDetails.IsEmailAdded;
                        objResponse.IsOTPVerified = objMobileUserDetails.IsOTPVerified;
                        objAddPhoneNumberResponse.ResponseData = objResponse;
                        objAddPhoneNumberResponse.Status = GenericHandler.GetResourceValue("Success", UserLanguage);
                        objAddPhoneNumberResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objAddPhoneNumberResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                        objAddPhoneNumberResponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                        objAddPhoneNumberResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                objAddPhoneNumberResponse.Message = GenericHandler.GetResourceValue("DataNotUpdated", UserLanguage);
                objAddPhoneNumberResponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                objAddPhoneNumberResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return objAddPhoneNumberResponse;
        }
        /// <summary>
        /// Decodes Base64 input to bytes and reads them as UTF-8 text; invalid Base64 makes
        /// Convert.FromBase64String throw FormatException, which is not caught here.
        /// </summary>
        public string ConvertFromBase64ToString(string encodedData)
        {
            byte[] data = Convert.FromBase64String(encodedData);
            return UTF8Encoding.UTF8.GetString(data);
        }
        /// <summary>
        /// Decodes Base64 image data and saves it as "image_&lt;randomNumber&gt;.jpeg" in the item
        /// image folder, returning that file name; errors are logged, not thrown.
        /// </summary>
        public string Base64ToImage(string base64String, string randomNumber)
        {
            string fileName = string.Empty;
            try
            {
                byte[] Image = Convert.FromBase64String(base64String);
                // The random number becomes part of the file name, so a value containing path
                // parts is rejected by GetItemImagePath, and that exception is only logged.
                fileName = "image_" + randomNumber + ".jpeg";
                string destPath = GetItemImagePath(fileName);
                // Setting this static flag turns on info logging process-wide, so the LogInfo call
                // below and info logs elsewhere are written after this method runs.
                MobileApp.Utility.GenericHandler.IsTransactionInfoLogEnabled = true;
                MobileApp.Utility.ErrorLogging.LogInfo("Base64FromImage Conversion Path: " + destPath);
                using (MemoryStream mStream = new MemoryStream(Image, 0, Image.Length))
                {
                    // Write Content from Buffer
                    mStream.Write(Image, 0, Image.Length);

                    // FromStream with validation on checks the data as an image; bytes that are
                    // not a readable image throw here and nothing is written to disk.
                    System.Drawing.Image imgFromStream = System.Drawing.Image.FromStream(mStream, true);

                    // Flush Memory stream Buffer
                    mStream.Flush();
                    // The image is saved in JPEG format whatever format the input bytes had.
                    imgFromStream.Save(destPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
            }
            catch (Exception ex)
            {
                // A decode error returns the initial empty name, while a failure after the name is
                // built returns that name even though no file was written, so callers cannot rely
                // on the name alone.
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return fileName;

        }
        /// <summary>
        /// Resolves a file name against the IOSItemImages folder of the web application and returns
        /// the full path, throwing UnauthorizedAccessException when the result lands outside that
        /// folder.
        /// </summary>
        private static string GetItemImagePath(string fileName)
        {
            string baseDir = Path.GetFullPath(System.Web.Hosting.HostingEnvironment.MapPath("\\IOSItemImages\\"));
            // Adding the trailing separator makes the prefix test below match only paths inside
            // the folder, not a sibling whose name merely starts with the same letters.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses "..", so a name such as "..\\x.jpeg" resolves to the parent
            // folder, fails the prefix test and throws; a rooted name replaces the base in
            // Path.Combine and is rejected the same way.
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("Invalid image file name.");
            }
            return fullPath;
        }
        /// <summary>
        /// Reads an image from the item image folder and returns its bytes as Base64, re-encoded in
        /// the image's own format; a bad file name throws from GetItemImagePath before the try
        /// block.
        /// </summary>
        public string Base64FromImage(string fileName)
        {
            string destPath = GetItemImagePath(fileName);
            MobileApp.Utility.GenericHandler.IsTransactionInfoLogEnabled = true;
            MobileApp.Utility.ErrorLogging.LogInfo("Base64FromImage Conversion Path: " + destPath);
            string strBase64Image = string.Empty;
            try
            {
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(destPath))
                {
                    using (MemoryStream m = new MemoryStream())
                    {
                        // Saving with RawFormat re-encodes in the format the file was loaded in,
                        // so the Base64 text reflects the re-encoded image rather than the exact
                        // bytes on disk.
                        image.Save(m, image.RawFormat);
                        byte[] byteBuffer = m.ToArray();

                        strBase64Image = Convert.ToBase64String(byteBuffer);
                    }
                }
                return strBase64Image;
            }
            catch (Exception ex)
            {
                MobileApp.Utility.ErrorLogging.LogError(ex);
                // Unlike Base64ToImage, errors here are logged and then rethrown to the caller.
                throw;
            }
        }
        /// <summary>
        /// Lists the user and sub-user accounts tied to a user name: the first procedure resolves
        /// the account id and sub-user flag, and the second returns every related account with its
        /// email, id and user name.
        /// </summary>
        public List<PropUserName> GetAllUserName(string userName, int ParentUserId = 0)
        {
            List<PropUserName> objPropUserNameLst = new List<PropUserName>();
            using (MobileApp_Entities dbEntites = new MobileApp_Entities())
            {
                // Only the first row of the id lookup is used; ParentUserId defaults to 0 and is
                // passed through unchanged.
                usp_MultipleMobileMerchantIdByEmailId_Result ObjAllUserId = dbEntites.usp_MultipleMobileMerchantIdByEmailId(userName, ParentUserId).FirstOrDefault();
                objPropUserNameLst = dbEntites.usp_GetMobileUserANDSubUserDetails(userName, ObjAllUserId.UserId, ObjAllUserId.IsSubUser).Select(x => new PropUserName
                {
                    EmailID = x.EmailID,
                    UserID = x.UserId,
                    UserName = x.UserName
                }).ToList();
            }
            return objPropUserNameLst;
        }
        /// <summary>
        /// Builds mail settings from the class's mail fields; the SSL value must be numeric, with
        /// "1" giving true and "0" false, while other text throws FormatException from
        /// Convert.ToInt32.
        /// </summary>
        public EmailRequest SetEmailConfiguration()
        {
            return new EmailRequest()
            {
                Host = mailHost,
                Port = Convert.ToInt32(mailPort),
                EnableSsl = Convert.ToBoolean(Convert.ToInt32(mailEnableSSL)),
                FromEmailId = mailFrom,
                FromPassword = mailPassword,
                FromEmailAddress = mailFrom
            };
        }
        /// <summary>
        /// Builds invoice mail settings from app settings; SSL is on only when the setting is
        /// exactly "1", and the sender login and the From address come from separate keys.
        /// </summary>
        public EmailRequest SetEmailConfigurationForInvoice()
        {
            return new EmailRequest()
            {
                Host = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailHost"]),
                Port = Convert.ToInt32(ConfigurationManager.AppSettings["InvoiceMailPort"]),
                EnableSsl = ConfigurationManager.AppSettings["InvoiceMailEnablessl"].ToString() == "1" ? true : false,
                FromEmailId = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailFrom"]),
                FromPassword = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailPassword"]),
                FromEmailAddress = Convert.ToString(ConfigurationManager.AppSettings["InvoiceFromMailAddress"])

            };
        }
        /// <summary>
        /// Host, port, SSL and login id always come from app settings, while the From address and
        /// password are chosen by app name from rows of the caller's AppSetting table.
        /// </summary>
        public EmailRequest SetEmailConfigurationForInvoiceByAppName(string AppName,MobileApp_Entities _db)
        {
            EmailRequest objEmailRequest = new EmailRequest();
            objEmailRequest.Host = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailHost"]);
            objEmailRequest.Port = Convert.ToInt32(ConfigurationManager.AppSettings["InvoiceMailPort"]);
            objEmailRequest.EnableSsl = ConfigurationManager.AppSettings["InvoiceMailEnablessl"].ToString() == "1" ? true : false;
            objEmailRequest.FromEmailId = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailFrom"]);
            if (!string.IsNullOrEmpty(AppName))
            {
                // App names are matched case-insensitively by substring and tested in order, so a
                // name containing both "allied" and "belviria" takes the Allied sender.
                if (AppName.ToLower().Contains("quadelio"))
                {
                    // Setting keys are matched with Contains and the first matching row is taken
                    // with no ordering, so any key that contains the searched text can supply the
                    // value; with no match the field is null.
                    objEmailRequest.FromEmailAddress = _db.AppSetting.Where(x => x.Key.Contains("QuadeLioMailAddress")).Select(y => y.Value).FirstOrDefault();
                    objEmailRequest.FromPassword = _db.AppSetting.Where(x => x.Key.Contains("QuadeLioPassword")).Select(y => y.Value).FirstOrDefault();
                }
                else if (AppName.ToLower().Contains("allied"))
                {
                    objEmailRequest.FromEmailAddress = _db.AppSetting.Where(x => x.Key.Contains("AlliedMailAddress")).Select(y => y.Value).FirstOrDefault();
                    objEmailRequest.FromPassword = _db.AppSetting.Where(x => x.Key.Contains("AlliedMailPassword")).Select(y => y.Value).FirstOrDefault();
                }
                else if (AppName.ToLower().Contains("belviria"))
                {
                    objEmailRequest.FromEmailAddress = _db.AppSetting.Where(x => x.Key.Contains("BelviriaMailAddress")).Select(y => y.Value).FirstOrDefault();
                    objEmailRequest.FromPassword = _db.AppSetting.Where(x => x.Key.Contains("BelviriaMailPassword")).Select(y => y.Value).FirstOrDefault();
                }
                else
                {
                    // A non-empty name that matches none of the known apps falls back to the
                    // invoice address and password from app settings.
                    objEmailRequest.FromEmailAddress = Convert.ToString(ConfigurationManager.AppSettings["InvoiceFromMailAddress"]);
                    objEmailRequest.FromPassword = Convert.ToString(ConfigurationManager.AppSettings["InvoiceMailPassword"]);
                }
            }
            else
            {
                // An empty or null app name uses the Belviria sender, not the default invoice
                // sender used for unknown names.
                objEmailRequest.FromEmailAddress = _db.AppSetting.Where(x => x.Key.Contains("BelviriaMailAddress")).Select(y => y.Value).FirstOrDefault();
                objEmailRequest.FromPassword = _db.AppSetting.Where(x => x.Key.Contains("BelviriaMailPassword")).Select(y => y.Value).FirstOrDefault();
            }

            return objEmailRequest;

        }
        /// <summary>
        /// Looks up a user's stored language code; sub-users are read from MobileUserDetails by
        /// SubUserId, other users from MobileUserVerification by UserId.
        /// </summary>
        public string GetUserLanguage(int userId, bool isSubUser)
        {
            string language = string.Empty;
            using (MobileApp_Entities dbEntites = new MobileApp_Entities())
            {
                // A zero or negative id skips both lookups and returns the initial empty string,
                // as does an id with no matching row or a row whose language is null.
                if (isSubUser == true && userId > 0)
                {
                    MobileUserDetails objMobileUserDetails = dbEntites.MobileUserDetails.Where(x => x.SubUserId == userId).FirstOrDefault();
                    if (!Equals(objMobileUserDetails, null))
                    {
                        language = objMobileUserDetails.U_Language;
                    }
                }
                else
                {
                    if (userId > 0)
                    {
                        MobileUserVerification objMobileUserVerification = dbEntites.MobileUserVerification.Where(x => x.UserId == userId).FirstOrDefault();
                        if (!Equals(objMobileUserVerification, null))
                        {
                            language = objMobileUserVerification.U_Language;
                        }
                    }
                }
            }
            return language;
        }
        /// <summary>
        /// Maps the Spanish flag to the mail language code "mx"; otherwise the result is "usa".
        /// </summary>
        public string SetInvoiceLanguage(bool IsSpanishLanguage)
        {
            string mailLanguage = "usa";
            try
            {
                if (IsSpanishLanguage)
                {
                    mailLanguage = "mx";
                }
            }
            catch (Exception)
            {

            }
            return mailLanguage;
        }
        /// <summary>
        /// Picks the business name for the merchant, falling back to AppName and then to "Belviria"
        /// when AppName is empty. A zero or negative userId returns an empty string.
        /// </summary>
        public string GetMerchantBusinessName(int userId, string AppName)
        {
            // The fallback name is used when the merchant has no basic information row, no
            // business detail row, or a business detail row whose BusinessName is null.
            string BusinessName = string.Empty;
            BusinessDetail merchantInfo = new BusinessDetail();
            using (MobileApp_Entities context = new MobileApp_Entities())
            {
                if (userId > 0)
                {
                    MerchantBasicInformation merchDetail = context.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                    if(merchDetail!=null)
                    {
                        merchantInfo = context.BusinessDetail.Where(x => x.MerchantId == merchDetail.ID).FirstOrDefault();
                        if (!Equals(merchantInfo, null))
                        {
                            BusinessName = merchantInfo.BusinessName;
                        }
                        else
                        {
                            // With no business detail row, AppName is used as is; only a null
                            // AppName then reaches the "Belviria" fallback below, so an empty
                            // AppName is returned as empty.
                            BusinessName = AppName;
                        }
                        // This second check also covers a business detail row that exists but has
                        // a null BusinessName, choosing AppName or "Belviria".
                        if (BusinessName == null)
                        {
                            if (string.IsNullOrEmpty(AppName))
                            {
                                BusinessName = "Belviria";
                            }
                            else
                            {
                                BusinessName = AppName;
                            }
                        }
                    }
                    else
                    {
                        // A user with no MerchantBasicInformation row gets AppName, or "Belviria"
                        // when AppName is null or empty.
                        if (string.IsNullOrEmpty(AppName))
                        {
                            BusinessName = "Belviria";
                        }
                        else
                        {
                            BusinessName = AppName;
                        }
                    }
                }
            }
            return BusinessName;
        }
    }
}
