/*
 * Reads and updates invoice, transaction and user records through MobileApp_Entities, and returns
 * response models that carry status codes and localized messages. Each public method opens its own
 * context in a using block. Where a language is needed, the caller is first resolved with
 * usp_MultipleMobileMerchantIdByEmailId and GetUserLanguage. Receipt generation and cancellation
 * load the invoice through GetInvoiceDetail, build the outgoing notification with the mail
 * helpers, and then write changes back. The card-data methods hand request fields to
 * GenericHandler for decryption, after a server lookup in the bin-range case. IsInvoiceOwner is
 * the shared ownership test that both delete and cancel apply before they change an invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using MobileApp.Model;
using MobileApp.Utility;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Loads one transaction by system trace and parent invoice number, and copies the stored
        /// procedure's first row field by field into a TransactionResponseModel. ResponseCode
        /// records whether the stored message reports an approval. Any exception leaves a partly
        /// filled model with the failed code.
        /// </summary>
        public TransactionResponseModel GetTransactionBySystemTrace(string SystemTrace, string Parent_InvoiceNumber)
        {
            TransactionResponseModel responseModel = new TransactionResponseModel();
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // When the procedure returns no row, FirstOrDefault yields null. The first
                    // property read then throws, and the catch below turns that into a failed
                    // response.
                    var transactionDetail = entities.usp_GetTransactionInfoBySystemTrace(SystemTrace, Parent_InvoiceNumber).FirstOrDefault();
                    responseModel.TransactionID = transactionDetail.TransactionID;
                    responseModel.AuthCode = transactionDetail.AuthCode;
                    responseModel.SystemTrace = transactionDetail.SystemTrace;
                    // Convert.ToString turns a null ID into an empty string, and the check below
                    // reads an empty string as no lotto number generated.
                    responseModel.IVULottoNumber = Convert.ToString(transactionDetail.IVULotoID);
                    responseModel.Host = transactionDetail.Host;
                    responseModel.TerminalID = transactionDetail.TerminalID;
                    responseModel.AID = transactionDetail.AID;
                    responseModel.APPLabel = transactionDetail.APPLabel;
                    responseModel.IAD = transactionDetail.IAD;
                    responseModel.UserID = transactionDetail.UserId;
                    responseModel.TSI = transactionDetail.TSI;
                    responseModel.TVR = transactionDetail.TVR;
                    responseModel.ActualCardType = transactionDetail.ActualCardType;
                    responseModel.CardDigits = transactionDetail.CardNumber;
                    responseModel.CardIssuer = transactionDetail.CardIssuer;
                    responseModel.PaymentMode = transactionDetail.PaymentMode;
                    responseModel.TransactionType = transactionDetail.TransactionType;
                    responseModel.RetrievalRefNo = transactionDetail.RetrievalReferenceNumber;
                    responseModel.DeviceModel = transactionDetail.DeviceModel;

                    // The flag is derived from the converted text, not from the raw ID. An ID that
                    // converts to an empty string counts as not generated.
                    if (!string.IsNullOrEmpty(responseModel.IVULottoNumber))
                    {
                        responseModel.IsIVULotoIDGenerate = true;
                    }
                    else
                    {
                        responseModel.IsIVULotoIDGenerate = false;
                    }

                    responseModel.ApprovedOrDeclinedMessage = transactionDetail.ApprovedOrDeclinedMessage;
                    // Contains is a case-sensitive ordinal match, so "Approved by host" succeeds
                    // while "approved" fails. A null message throws here and ends in the catch as
                    // failed.
                    if (responseModel.ApprovedOrDeclinedMessage.Contains("Approved"))
                    {
                        responseModel.ResponseCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        responseModel.ResponseCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any fields copied before the exception stay in the returned model. Only
                // ResponseCode marks it as failed.
                responseModel.ResponseCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return responseModel;
        }

        #region timeSheet
        /// <summary>
        /// Stores or clears the time-sheet ID on the MobileUserDetails row of the user resolved
        /// from the login name. IsLogout chooses between clearing and saving the given ID.
        /// </summary>
        public UserLoginResponse UpdateTimeSheetId(string TimeSheetId, string LoggedInUserName, bool IsLogout, int ParentUserId = 0)
        {
            UserLoginResponse loginResponse = new UserLoginResponse();
            ErrorLogging.LogInfo("Entered into UpdateTimeSheetId");
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // ParentUserId defaults to 0 when the caller omits it, and it is passed to the
                    // procedure together with the login name.
                    var userResult = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    // When no user is found, nothing is saved and the response is returned without
                    // Status or StatusCode being set.
                    if (!Object.Equals(userResult, null))
                    {
                        var userid = Convert.ToInt32(userResult.UserId);
                        // Matches on SubUserId and takes the first row. If there is none, the
                        // assignment below throws and the catch reports failure.
                        MobileUserDetails updateTimeSheetIdResult = entities.MobileUserDetails.Where(x => x.SubUserId == userid).FirstOrDefault();
                        if (IsLogout)
                        {
                            // A logout stores an empty string rather than null. Readers of
                            // TimeSheetId therefore see "" for a logged-out user.
                            updateTimeSheetIdResult.TimeSheetId = string.Empty;
                        }
                        else
                        {
                            updateTimeSheetIdResult.TimeSheetId = TimeSheetId;
                        }

                        // The change is persisted only here. Success is reported only after
                        // SaveChanges returns without throwing.
                        entities.SaveChanges();
                        loginResponse.Status = MessageLog.Success.ToString();
                        loginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or the save both end here with the failed code and a
                // fixed English message.
                loginResponse.Message = "Failed to update time sheet id.";
                loginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                loginResponse.Status = MessageLog.Failed.ToString();
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("Exit from UpdateTimeSheetId");
            return loginResponse;
        }

        #endregion

        #region reciept-generation
        /// <summary>
        /// Builds and sends a receipt for an invoice to the given email or phone. If sending
        /// succeeds, it stores those contact details on the invoice row. The invoice data comes
        /// from GetInvoiceDetail, the body from PopulateMailerBody and the send result from
        /// GenerateResponseForMail, in that order.
        /// </summary>
        public CashReceiptResponse GenerateReceipt(string InvoiceNumber, string CustomerEmail, string CustomerPhoneNumber, string SendVia, string TenderType, string LoggedInUserName, string AppName, bool IsReviewGenerationEnable, string CountryCodeKeyValue)
        {
            string userLanguage = string.Empty;
            string invoiceContainer = string.Empty;

            InvoiceResponse invoiceResponse = new InvoiceResponse();
            InvoiceDetails responseData = new InvoiceDetails();
            CashReceiptResponse response = new CashReceiptResponse();
            List<PaymentDetail> paymentDetails = new List<PaymentDetail>();
            List<OrderDiscount> orderDiscounts = new List<OrderDiscount>();
            bool IsReviewEnable = false;
            bool IsLogoEnable = false;
            List<SplitItemsDiscount> SplitItemsDiscounts = new List<SplitItemsDiscount>();

            ErrorLogging.LogInfo("Generate Reciept Request Invoice Number:" + InvoiceNumber + "CustomerEmail: " + CustomerEmail
                + " Customer PhoneNumber: " + CustomerPhoneNumber + " SendVia: " + SendVia + " TenderType: " + TenderType + "LoggedInUserName: " + LoggedInUserName);
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // Passes null as the parent ID. If no user matches, userLanguage stays empty
                    // and is handed on that way to the invoice and mail helpers.
                    var userResult = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, null).FirstOrDefault();
                    if (!Object.Equals(userResult, null))
                    {
                        //get language based on userId and subuserId
                        userLanguage = GetUserLanguage(Convert.ToInt32(userResult.UserId), Convert.ToBoolean(userResult.IsSubUser));
                    }
                }
                // The invoice is fetched outside the first context. The user lookup context is
                // already disposed at this point.
                invoiceResponse = GetInvoiceDetail(InvoiceNumber, TenderType, userLanguage);
                // Only a success status code leads to sending. Any other status is passed back
                // unchanged through the else branch.
                if (invoiceResponse.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess) && !Object.Equals(invoiceResponse, null))
                {
                    responseData.Id = invoiceResponse.ResponseData.Id;
                    responseData.CustomerEmailId = CustomerEmail;
                    responseData.CustomerMobileNumber = CustomerPhoneNumber;
                    responseData.SendVia = SendVia;
                    responseData.TenderType = invoiceResponse.ResponseData.TenderType;
                    responseData.CustomerFirstName = invoiceResponse.ResponseData.CustomerFirstName;
                    responseData.CustomerLastName = invoiceResponse.ResponseData.CustomerLastName;
                    responseData.CardNumber = invoiceResponse.ResponseData.CardNumber;
                    responseData.CompanyName = invoiceResponse.ResponseData.CompanyName;
                    responseData.Latitude = invoiceResponse.ResponseData.Latitude;
                    responseData.Longitude = invoiceResponse.ResponseData.Longitude;
                    // Convert.ToDateTime turns a null IssueDate into DateTime.MinValue instead of
                    // throwing.
                    responseData.IssueDate = Convert.ToDateTime(invoiceResponse.ResponseData.IssueDate);
                    responseData.MerchantId = invoiceResponse.ResponseData.MerchantId;
                    responseData.InvoiceNumber = invoiceResponse.ResponseData.InvoiceNumber;
                    responseData.RecieptNumber = invoiceResponse.ResponseData.ReceiptNumber;
                    responseData.SubTotalAmount = invoiceResponse.ResponseData.SubTotalAmount;
                    responseData.TaxAmount = invoiceResponse.ResponseData.TaxAmount;
                    responseData.TipAmount = invoiceResponse.ResponseData.TipAmount;
                    responseData.TotalAmount = invoiceResponse.ResponseData.TotalAmount;
                    responseData.CardNumber = invoiceResponse.ResponseData.CardNumber;
                    responseData.PaymentMode = invoiceResponse.ResponseData.PaymentMode;
                    responseData.PaymentStatus = invoiceResponse.ResponseData.PaymentStatus;
                    responseData.Discount = Convert.ToDecimal(invoiceResponse.ResponseData.Discount);
                    responseData.CountryCode = invoiceResponse.ResponseData.CountryCode;
                    responseData.AmountTender = Convert.ToDouble(invoiceResponse.ResponseData.AmountTender);
                    responseData.AmountChanges = Convert.ToDouble(invoiceResponse.ResponseData.AmountChanges);
                    responseData.IsSplitPayment = invoiceResponse.ResponseData.IsSplitPayment;
                    responseData.UserId = invoiceResponse.ResponseData.UserId;
                    responseData.IsSubUser = invoiceResponse.ResponseData.IsSubUser;
                    responseData.CustomerId = invoiceResponse.ResponseData.CustomerId;
                    // IsReviewEnable simply mirrors IsReviewGenerationEnable and is passed to both
                    // the body builder and the mail sender.
                    if(IsReviewGenerationEnable)
                    {
                        IsReviewEnable = true;
                    }
                    else
                    {
                        IsReviewEnable = false;
                    }

                    // ToList replaces each non-empty list with a new List holding the same
                    // elements. Null or empty lists are left as they are.
                    if (invoiceResponse.ResponseData.PaymentDetails != null && invoiceResponse.ResponseData.PaymentDetails.Count > 0)
                    {
                        invoiceResponse.ResponseData.PaymentDetails = invoiceResponse.ResponseData.PaymentDetails.ToList();
                    }
                    if (invoiceResponse.ResponseData.OrderDiscounts != null && invoiceResponse.ResponseData.OrderDiscounts.Count > 0)
                    {
                        invoiceResponse.ResponseData.OrderDiscounts = invoiceResponse.ResponseData.OrderDiscounts.ToList();
                    }
                    // ImagePath is copied only when present. Otherwise responseData keeps its
                    // default.
                    if (invoiceResponse.ResponseData.ImagePath != null)
                    {
                        responseData.ImagePath = invoiceResponse.ResponseData.ImagePath;
                    }
                    paymentDetails = invoiceResponse.ResponseData.PaymentDetails;
                    orderDiscounts = invoiceResponse.ResponseData.OrderDiscounts;
                    IsLogoEnable = invoiceResponse.ResponseData.IsReceiptLogoFlagEnable;
                    SplitItemsDiscounts = invoiceResponse.ResponseData.splitItemsDiscounts;

                    // The body HTML from PopulateMailerBody is handed to GenerateResponseForMail.
                    // The status code on that result decides whether the contact details are saved
                    // below.
                    if (!Object.Equals(orderDiscounts, null))
                    {
                        invoiceContainer = PopulateMailerBody(responseData, invoiceResponse.ResponseData.MerchantInfo, invoiceResponse.ResponseData.CustomerInfo, invoiceResponse.ResponseData.Items, TenderType,
                       invoiceResponse.TransactionResponseModel, paymentDetails, IsReviewEnable, IsLogoEnable, orderDiscounts, SplitItemsDiscounts);
                        //Send Back Mail
                        response = GenerateResponseForMail(responseData, invoiceResponse.ResponseData.Items, invoiceResponse.ResponseData.MerchantInfo, invoiceContainer, userLanguage, invoiceResponse.TransactionResponseModel, null, paymentDetails, IsReviewEnable, AppName, CountryCodeKeyValue);
                    }
                    else
                    {
                        invoiceContainer = PopulateMailerBody(responseData, invoiceResponse.ResponseData.MerchantInfo, invoiceResponse.ResponseData.CustomerInfo, invoiceResponse.ResponseData.Items, TenderType,
                           invoiceResponse.TransactionResponseModel, paymentDetails, IsReviewEnable, IsLogoEnable, orderDiscounts, SplitItemsDiscounts);
                        //Send Back Mail
                        response = GenerateResponseForMail(responseData, invoiceResponse.ResponseData.Items, invoiceResponse.ResponseData.MerchantInfo, invoiceContainer, userLanguage, invoiceResponse.TransactionResponseModel, null, paymentDetails, IsReviewEnable, AppName, CountryCodeKeyValue);
                    }

                    // Contact details are written only after a successful send, so a failed send
                    // leaves the stored email, phone and SendVia untouched.
                    if (response.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess))
                    {
                        using (MobileApp_Entities entities = new MobileApp_Entities())
                        {
                            var invoiceId = responseData.Id;
                            // The row is reloaded by Id in a fresh context. responseData is a
                            // detached object built above, and changing it would not reach the
                            // database.
                            InvoiceDetails storedInvoice = entities.InvoiceDetails.Where(x => x.Id == invoiceId).FirstOrDefault();
                            if (storedInvoice != null)
                            {
                                storedInvoice.CustomerMobileNumber = CustomerPhoneNumber;
                                storedInvoice.CustomerEmailId = CustomerEmail;
                                storedInvoice.SendVia = SendVia;
                                entities.SaveChanges();
                            }
                        }
                    }

                }
                else
                {
                    // Passes the invoice lookup's own message, code and status back to the caller.
                    response.Message = invoiceResponse.Message;
                    response.StatusCode = invoiceResponse.StatusCode;
                    response.Status = invoiceResponse.Status;
                }

            }
            catch (Exception ex)
            {
                // Only Status and StatusCode are set on failure. Message keeps whatever value it
                // had before the exception.
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }

        #endregion

        #region decrypt-card-details
        /// <summary>
        /// Decrypts card data from the request's KSN, IC data and type through GenericHandler and
        /// wraps the plain result in a response. The literal codes "00" and "03" mark success and
        /// failure, and any exception is swallowed without logging.
        /// </summary>
        public DecryptedDataResponse DecryptedDataResponse(DecryptedDataRequest decryptedDataRequest)
        {
            DecryptedDataResponse DecryptedData = new DecryptedDataResponse();
            DecryptedResponseData responseData = new DecryptedResponseData();

            try
            {
                string CardData = GenericHandler.DecryptDataWithKSN_BDK(decryptedDataRequest.KSNValue, decryptedDataRequest.ICData, decryptedDataRequest.Type);
                responseData.DecryptedData = CardData;
                DecryptedData.Status = "Success";
                // These literal codes match what the bin-range method below returns, so clients
                // read both decryption endpoints the same way.
                DecryptedData.StatusCode = "00";
                DecryptedData.Message = "Success";
                DecryptedData.ResponseData = responseData;
            }
            catch
            {
                // A bare catch discards the exception, so the caller gets only "Failed" and
                // ResponseData stays unset.
                DecryptedData.Status = "Failed";
                DecryptedData.StatusCode = "03";
                DecryptedData.Message = "Failed";
            }
            return DecryptedData;
        }

        /// <summary>
        /// Performs a bin lookup on the server first and then decrypts the card data. Both results
        /// are returned together in ResponseData. A card number, a merchant ID and a positive user
        /// ID are required before anything is sent.
        /// </summary>
        public DecryptedDataResponse DecryptedTLVDataWithBinRange(DecryptedDataRequest decryptedDataRequest)
        {
            DecryptedDataResponse DecryptedData = new DecryptedDataResponse();
            DecryptedResponseData responseData = new DecryptedResponseData();

            try
            {
                // UserID must be greater than zero. A request with UserID 0, or with an empty card
                // number or merchant ID, never reaches the server.
                if (!string.IsNullOrEmpty(decryptedDataRequest.CardNumber) && !string.IsNullOrEmpty(decryptedDataRequest.MerchantID) && decryptedDataRequest.UserID > 0)
                {
                    // For UserID 5, CardNumber "123456" and MerchantID "M1", the packet becomes
                    // "S00=113&S01=5&S02=123456&S03=M1&S04=", with S04 left empty.
                    var requestPacket = new StringBuilder();
                    requestPacket.Append("S00=113&");
                    requestPacket.Append("S01=" + decryptedDataRequest.UserID);
                    requestPacket.Append("&S02=" + decryptedDataRequest.CardNumber);
                    requestPacket.Append("&S03=" + decryptedDataRequest.MerchantID);
                    requestPacket.Append("&S04=");

                    // The reply is expected to be a JSON-encoded string. It is deserialized into a
                    // plain string on the next lines.
                    string binResultData = GenericHandler.SendToServer(requestPacket.ToString(), MobileAppStaticValue.Credit, true);

                    var resultBin = binResultData;
                    // Deserialize<string> throws if the reply is not a JSON string literal. The
                    // exception skips decryption and reaches the catch as a generic failure.
                    var response = new JavaScriptSerializer().Deserialize<string>(resultBin);
                    responseData.BinResponse = response;
                    // Decryption runs only after the bin lookup returns. A failed server call
                    // therefore also prevents decryption.
                    string CardData = GenericHandler.DecryptDataWithKSN_BDK(decryptedDataRequest.KSNValue, decryptedDataRequest.ICData, decryptedDataRequest.Type);
                    responseData.DecryptedData = CardData;
                    DecryptedData.Status = "Success";
                    DecryptedData.StatusCode = "00";
                    DecryptedData.Message = "Success";
                    DecryptedData.ResponseData = responseData;
                }
                else
                {
                    // Validation failures use the same "03" code as exceptions and differ only in
                    // the Message text.
                    DecryptedData.Status = "Failed";
                    DecryptedData.StatusCode = "03";
                    DecryptedData.Message = "Invalid request data";
                }
            }
            catch
            {
                // As in the method above, the exception is discarded without logging.
                DecryptedData.Status = "Failed";
                DecryptedData.StatusCode = "03";
                DecryptedData.Message = "Failed";
            }
            return DecryptedData;
        }

        #endregion

        #region StartEndPointInvoiceManagement

        /// <summary>
        /// Soft-deletes an unpaid invoice by setting IsDeleted. This happens only when the resolved
        /// caller belongs to the same merchant account as the invoice's owner.
        /// </summary>
        public InvoiceResponse DeleteInvoiceDetail(string invoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            InvoiceResponse invoiceResponse = new InvoiceResponse();
            string userLanguage = string.Empty;
            #region switch
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // The resolved user row supplies both the language and the identity used in
                    // the ownership check below.
                    var userResult = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(userResult, null))
                    {
                        //get language based on subuser language preference
                        userLanguage = GetUserLanguage(Convert.ToInt32(userResult.UserId), Convert.ToBoolean(userResult.IsSubUser));
                    }

                    // Invoices whose PaymentStatus equals the lowercased text of
                    // MessageLog.Success are excluded, so paid invoices are never found and cannot
                    // be deleted.
                    var result = entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumber && x.PaymentStatus != MessageLog.Success.ToString().ToLower()).FirstOrDefault();
                    // A missing invoice, an unknown user and a failed ownership check all lead to
                    // the same "InvoiceNotDeleted" reply.
                    if (!Object.Equals(result, null) && !Object.Equals(userResult, null)
                        && IsInvoiceOwner(result.UserId, result.IsSubUser, result.Parent_UserID, userResult.UserId, userResult.IsSubUser, userResult.Parent_UserId))
                    {
                        // The row stays in the table with IsDeleted set. Nothing is removed.
                        result.IsDeleted = true;
                        entities.SaveChanges();
                        invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceDeletedSuccessfully", userLanguage);
                        invoiceResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotDeleted", userLanguage);
                        invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the "InvoiceNotFound" message, even when the
                // invoice existed.
                invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userLanguage);
                ErrorLogging.LogError(ex);
            }
            #endregion
            return invoiceResponse;
        }

        /// <summary>
        /// Cancels an invoice and, for recurring invoices, its latest pending child. It turns off
        /// related recurring schedules and reminders, then optionally sends a cancellation notice.
        /// Each SaveChanges commits on its own. An exception after an earlier save leaves the
        /// earlier changes stored while the catch reports failure.
        /// </summary>
        public InvoiceResponse CancelInvoice(string invoiceNumber, string LoggedInUserName, string AppName, bool IsSendMail, int ParentUserId = 0)
        {
            InvoiceResponse invoiceResponse = new InvoiceResponse();
            string userLanguage = string.Empty;
            InvoiceDetails responseData = new InvoiceDetails();
            InvoiceResponse invoiceResponseEx = new InvoiceResponse();
            #region cancelInvoice
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // The language found here localizes every message below. If no user matches,
                    // the ownership test cannot pass unless ResponseData is null.
                    var userResult = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(userResult, null))
                    {
                        //get language based on userId and subuserId
                        userLanguage = GetUserLanguage(Convert.ToInt32(userResult.UserId), Convert.ToBoolean(userResult.IsSubUser));
                    }
                    // An empty tender type is passed because cancellation does not depend on it.
                    invoiceResponseEx = GetInvoiceDetail(invoiceNumber, string.Empty, userLanguage);

                    // When ResponseData is null, this test passes but the inner check skips all
                    // work. The returned response then carries no status or message.
                    if (invoiceResponseEx != null && (invoiceResponseEx.ResponseData == null
                        || (!Object.Equals(userResult, null) && IsInvoiceOwner(invoiceResponseEx.ResponseData.UserId, invoiceResponseEx.ResponseData.IsSubUser, invoiceResponseEx.ResponseData.Parent_UserId, userResult.UserId, userResult.IsSubUser, userResult.Parent_UserId))))
                    {
                        if (invoiceResponseEx.ResponseData != null)
                        {
                            // For a recurring invoice, the parent row is matched by its own
                            // InvoiceNumber, and the newest pending child is matched through
                            // Parent_InvoiceNumber.
                            if (invoiceResponseEx.ResponseData.IsRecurringPayment)
                            {
                                //Update parent InvoiceDetails Entry
                                InvoiceDetails objParentInvoiceData = entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceResponseEx.ResponseData.InvoiceNumber).FirstOrDefault();
                                if (objParentInvoiceData != null)
                                {
                                    // The parent is marked canceled with a fixed status text and a
                                    // UTC timestamp, and saved before its schedule is touched.
                                    objParentInvoiceData.IsInvoiceCanceled = true;
                                    objParentInvoiceData.PaymentStatus = "Invoice Canceled";
                                    objParentInvoiceData.InvoiceCanceledDate = DateTime.UtcNow;
                                    entities.SaveChanges();

                                    //Update Parent Recurring Schedule Entry
                                    RecurringSchedule objParentRecurringScheduleData = entities.RecurringSchedule.Where(x => x.InvoiceID == objParentInvoiceData.Id).FirstOrDefault();
                                    // Deactivating the parent's schedule uses the parent's Id as
                                    // InvoiceID.
                                    if (objParentRecurringScheduleData != null)
                                    {
                                        objParentRecurringScheduleData.IsActive = false;
                                        entities.SaveChanges();
                                    }
                                }

                                //Update Future Child InvoiceDetails Entry
                                InvoiceDetails objFutureChildData = entities.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == invoiceResponseEx.ResponseData.InvoiceNumber
                                                                                                && x.PaymentStatus.Contains("Recurring")
                                                                                                && x.TenderType.Contains("invoice"))
                                                                                                .OrderByDescending(x => x.Id).FirstOrDefault();

                                // The query takes only the child with the highest Id whose status
                                // contains "Recurring" and whose tender type contains "invoice".
                                // With matching Ids 40, 41 and 42, only 42 is canceled.
                                if (objFutureChildData != null)
                                {
                                    objFutureChildData.IsInvoiceCanceled = true;
                                    objFutureChildData.PaymentStatus = "Invoice Canceled";
                                    objFutureChildData.InvoiceCanceledDate = DateTime.UtcNow;
                                    entities.SaveChanges();

                                    //Update Future Child InvoiceReminders Entry
                                    List<InvoiceReminders> objFutureChildInvoiceReminders = entities.InvoiceReminders.Where(x => x.InvoiceID == objFutureChildData.Id).ToList();
                                    // Only reminders of that one child are deactivated. Reminders
                                    // of older children are left as they are.
                                    if (objFutureChildInvoiceReminders != null && objFutureChildInvoiceReminders.Count > 0)
                                    {
                                        foreach (var invReminder in objFutureChildInvoiceReminders)
                                        {
                                            invReminder.IsActive = false;
                                            // Each reminder change is saved as it is made, not in
                                            // one batch.
                                            entities.SaveChanges();
                                        }
                                    }
                                }

                                //Send Notification
                                responseData.CustomerEmailId = invoiceResponseEx.ResponseData.CustomerEmailId;
                                // The notification data is copied from the invoice as loaded by
                                // GetInvoiceDetail before the updates above.
                                responseData.Id = invoiceResponseEx.ResponseData.Id;
                                responseData.SendVia = invoiceResponseEx.ResponseData.SendVia;
                                responseData.CustomerMobileNumber = invoiceResponseEx.ResponseData.MobileNumber;
                                responseData.InvoiceNumber = invoiceResponseEx.ResponseData.InvoiceNumber;
                                responseData.TenderType = invoiceResponseEx.ResponseData.TenderType;
                                responseData.TotalAmount = invoiceResponseEx.ResponseData.TotalAmount;
                                responseData.InvoiceTitle = invoiceResponseEx.ResponseData.InvoiceTitle;
                                responseData.CompanyName = invoiceResponseEx.ResponseData.CompanyName;
                                responseData.DueDate = Convert.ToDateTime(invoiceResponseEx.ResponseData.DueDate);
                                responseData.PaymentStatus = invoiceResponseEx.ResponseData.PaymentStatus;
                                responseData.CustomerFirstName = invoiceResponseEx.ResponseData.CustomerFirstName;
                                responseData.CustomerLastName = invoiceResponseEx.ResponseData.CustomerLastName;
                                responseData.CustomerEmailId = invoiceResponseEx.ResponseData.CustomerEmailId;
                                responseData.CustomerMobileNumber = invoiceResponseEx.ResponseData.MobileNumber;
                                responseData.SubTotalAmount = invoiceResponseEx.ResponseData.SubTotalAmount;
                                responseData.UserId = invoiceResponseEx.ResponseData.UserId;
                                responseData.IsSubUser = invoiceResponseEx.ResponseData.IsSubUser;
                                responseData.IssueDate = Convert.ToDateTime(invoiceResponseEx.ResponseData.IssueDate);
                                responseData.IsInvoiceCanceled = invoiceResponseEx.ResponseData.IsInvoiceCanceled;
                                responseData.AdditionalRecipients = invoiceResponseEx.ResponseData.AdditionalRecipients;
                                responseData.Parent_InvoiceNumber = invoiceResponseEx.ResponseData.Parent_InvoiceNumber;
                                responseData.IsRecurringPayment = invoiceResponseEx.ResponseData.IsRecurringPayment;

                                // The cancellation status and the database updates apply whether
                                // or not mail is sent. IsSendMail controls only the notice.
                                if (IsSendMail)
                                {
                                    GenerateResponse(responseData, userLanguage, "Invoice Canceled", AppName, string.Empty, String.Empty, String.Empty);
                                }

                                // Success is reported even when the parent or child rows were not
                                // found and nothing was changed.
                                invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceCanceled", userLanguage);
                                invoiceResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // For a non-recurring invoice, the row is matched by InvoiceNumber
                                // alone, and that single row is canceled.
                                InvoiceDetails objFutureChildData = entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceResponseEx.ResponseData.InvoiceNumber).FirstOrDefault();
                                if (objFutureChildData != null)
                                {
                                    objFutureChildData.IsInvoiceCanceled = true;
                                    objFutureChildData.PaymentStatus = "Invoice Canceled";
                                    objFutureChildData.InvoiceCanceledDate = DateTime.UtcNow;
                                    // The row is saved as canceled first. Its schedule and
                                    // reminders are then deactivated in separate saves.
                                    entities.SaveChanges();

                                    //Update Future Child Recurring Schedule Entry
                                    RecurringSchedule objFutureChildRecurringScheduleData = entities.RecurringSchedule.Where(x => x.InvoiceID == objFutureChildData.Id).FirstOrDefault();
                                    // Any recurring schedule attached to this invoice is switched
                                    // off as well.
                                    if (objFutureChildRecurringScheduleData != null)
                                    {
                                        objFutureChildRecurringScheduleData.IsActive = false;
                                        entities.SaveChanges();
                                    }

                                    //Update Future Child InvoiceReminders Entry
                                    List<InvoiceReminders> objFutureChildInvoiceReminders = entities.InvoiceReminders.Where(x => x.InvoiceID == objFutureChildData.Id).ToList();
                                    // All reminders for this invoice are deactivated, one save per
                                    // reminder.
                                    if (objFutureChildInvoiceReminders != null && objFutureChildInvoiceReminders.Count > 0)
                                    {
                                        foreach (var invReminder in objFutureChildInvoiceReminders)
                                        {
                                            invReminder.IsActive = false;
                                            entities.SaveChanges();
                                        }
                                    }
                                }

                                // Same field copy as in the recurring branch. Both branches feed
                                // GenerateResponse with identical data.
                                responseData.CustomerEmailId = invoiceResponseEx.ResponseData.CustomerEmailId;
                                responseData.Id = invoiceResponseEx.ResponseData.Id;
                                responseData.SendVia = invoiceResponseEx.ResponseData.SendVia;
                                responseData.CustomerMobileNumber = invoiceResponseEx.ResponseData.MobileNumber;
                                responseData.InvoiceNumber = invoiceResponseEx.ResponseData.InvoiceNumber;
                                responseData.TenderType = invoiceResponseEx.ResponseData.TenderType;
                                responseData.TotalAmount = invoiceResponseEx.ResponseData.TotalAmount;
                                responseData.InvoiceTitle = invoiceResponseEx.ResponseData.InvoiceTitle;
                                responseData.CompanyName = invoiceResponseEx.ResponseData.CompanyName;
                                responseData.DueDate = Convert.ToDateTime(invoiceResponseEx.ResponseData.DueDate);
                                responseData.IssueDate = Convert.ToDateTime(invoiceResponseEx.ResponseData.IssueDate);
                                responseData.PaymentStatus = invoiceResponseEx.ResponseData.PaymentStatus;
                                responseData.CustomerFirstName = invoiceResponseEx.ResponseData.CustomerFirstName;
                                responseData.CustomerLastName = invoiceResponseEx.ResponseData.CustomerLastName;
                                responseData.CustomerEmailId = invoiceResponseEx.ResponseData.CustomerEmailId;
                                responseData.CustomerMobileNumber = invoiceResponseEx.ResponseData.MobileNumber;
                                responseData.SubTotalAmount = invoiceResponseEx.ResponseData.SubTotalAmount;
                                responseData.UserId = invoiceResponseEx.ResponseData.UserId;
                                responseData.IsSubUser = invoiceResponseEx.ResponseData.IsSubUser;
                                responseData.IsInvoiceCanceled = invoiceResponseEx.ResponseData.IsInvoiceCanceled;
                                responseData.AdditionalRecipients = invoiceResponseEx.ResponseData.AdditionalRecipients;
                                responseData.Parent_InvoiceNumber = invoiceResponseEx.ResponseData.Parent_InvoiceNumber;
                                responseData.IsRecurringPayment = invoiceResponseEx.ResponseData.IsRecurringPayment;

                                // The notice uses the fixed "Invoice Canceled" status and empty
                                // strings for the remaining optional arguments.
                                if (IsSendMail)
                                {
                                    GenerateResponse(responseData, userLanguage, "Invoice Canceled", AppName, string.Empty, String.Empty, String.Empty);
                                }

                                invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceCanceled", userLanguage);
                                invoiceResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                    }
                    else
                    {
                        // Reached when GetInvoiceDetail returned null or the caller is not the
                        // invoice's owner.
                        invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotCanceled", userLanguage);
                        invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one after partial saves, is reported as
                // "InvoiceNotFound".
                invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userLanguage);
                ErrorLogging.LogError(ex);
            }
            #endregion
            return invoiceResponse;
        }

        /// <summary>
        /// All arguments are objects and are converted with Convert. A null boolean reads as false
        /// and a null ID reads as 0.
        /// </summary>
        private static bool IsInvoiceOwner(object invoiceUserId, object invoiceIsSubUser, object invoiceParentUserId, object userId, object userIsSubUser, object userParentUserId)
        {
            // Invoices belong to the merchant account: a sub-user's invoice and a sub-user's
            // request both count for the parent merchant.
            int invoiceOwnerId = Convert.ToBoolean(invoiceIsSubUser) ? Convert.ToInt32(invoiceParentUserId) : Convert.ToInt32(invoiceUserId);
            // For a sub-user with UserId 7 and parent 12, the owner is 12. For a merchant with
            // UserId 12 who is not a sub-user, the owner is 12 as well.
            int userOwnerId = Convert.ToBoolean(userIsSubUser) ? Convert.ToInt32(userParentUserId) : Convert.ToInt32(userId);
            // Requiring a positive owner means that null or zero IDs on the caller's side never
            // match, even against an invoice whose owner also converts to 0.
            return userOwnerId > 0 && invoiceOwnerId == userOwnerId;
        }

        #endregion EndEndPointInvoiceManagement



    }
}
