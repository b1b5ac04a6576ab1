/*
 * Takes a bank-account (ACH) payment against an invoice and records the sale, either as a new
 * invoice or by rebuilding the lines of an existing open order. The single method does all of its
 * work inside one database transaction. It resolves the merchant, returns stock for and deletes an
 * open order's old child rows, assigns invoice and receipt numbers, and saves the invoice header.
 * It then verifies the account through the Giact client and authorizes the debit through the
 * ACHProfitStar data layer, and only after that writes items, modifiers, discounts, taxes, split
 * lines and the payment record while drawing stock down. Every failure path returns a failed
 * response with a localized message, and only the full success path reaches the commit.
 */
using ACHProfitStar.DAL;
using ACHProfitStar.ModelAch;
using GiactServices;
using GiactServices.Models;
using MobileApp.Business;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {   
        /// <summary>
        /// Returns an ACHInvoiceResponse whose StatusCode, Status and Message report the outcome;
        /// on success ResponseData also carries the saved invoice, the payment history and split
        /// totals. The request must carry InvoiceDetails (with CustomerInfo) and
        /// AchTransactionRequest. InvoiceDetails is read before any try block, so a null there
        /// throws straight to the caller instead of producing a failed response.
        /// </summary>
        public ACHInvoiceResponse AchTransactionInvoice(GenerateInvoiceByACHRequest objAchTransactionInvoiceRequest)
        {
            // objInvoice starts as an empty entity, but before it is used it is replaced either by
            // the open-order lookup or by SetInvoiceDetailsValue followed by an optional reload.
            InvoiceDetails objInvoice = new InvoiceDetails();
            ACHInvoiceResponse objACHInvoiceResponse = new ACHInvoiceResponse();
            ACHInvoiceResponseData objResponseData = new ACHInvoiceResponseData();
            MerchantInfo objMerchantInfo = new MerchantInfo();
            GverifyRequest objGverifyRequest = new GverifyRequest();
            AuthorizeTransactionReq authorizationrequest = new AuthorizeTransactionReq();
            AuthorizeTransactionResponse authorizationresponse = new AuthorizeTransactionResponse();
            MobileItemSplitDetails objSplitItemDetails = new MobileItemSplitDetails();
            MobilePaymentDetail objPaymentDetail = new MobilePaymentDetail();
            List<PaymentDetail> objPaymentDetails = new List<PaymentDetail>();
            TransactionResponseModel objModel = new TransactionResponseModel();
            // Running sum of every saved item's Amount, used only at the end to compute
            // RemainingSplitItemAmount.
            double totalAmountOfItems = 0;
            int UserId = 0;
            // productIdOfItems and splitItemIdList collect the generated ItemId and SplitID values
            // as comma-separated text, and both lists are stored on the payment record.
            string productIdOfItems = string.Empty;
            string splitItemIdList = string.Empty;
            string invoiceNumber = string.Empty;
            string beforeencryptresponse = string.Empty;
            // Taken from AppName rather than TenderType, and passed only to
            // GenerateResponseForMail; the payment record gets InvoiceDetails.TenderType instead.
            string TenderType = objAchTransactionInvoiceRequest.InvoiceDetails.AppName;
            // Set to 1 when an open order with an invoice number is found. It is later tested to
            // choose between updating the existing invoice row and inserting a new one.
            int isinvoicenumberexists = 0;
            bool isReviewFlag = false;
            string shortedreceiptUrl = string.Empty;
            string receiptShortenUrl = string.Empty;
            // Assigned from the merchant's receipt configuration on the success path before it is
            // passed to the mailer.
            bool responseImage;
            // Logs the whole InvoiceDetails object as JSON before any processing. Only the bank
            // details in AchTransactionRequest are left out of this log line.
            ErrorLogging.LogInfo("Generate Invoice By ACH Request:" + new JavaScriptSerializer().Serialize(objAchTransactionInvoiceRequest.InvoiceDetails));
            try
            {
                // One context and one transaction cover every write below. Helper calls that
                // receive this entity instance get the same context, so their changes are
                // committed or rolled back along with this method's own changes.
                using (MobileApp_Entities entity = new MobileApp_Entities())
                {
                    using (var dbTransaction = entity.Database.BeginTransaction())
                    {
                        // Exceptions thrown after the transaction starts are handled here with an
                        // explicit rollback. The outer try only handles failures that occur while
                        // creating the context or beginning the transaction.
                        try
                        {
                            // Resolves the logged-in user through a stored procedure that takes
                            // the login name and parent user id, and keeps only the first row.
                            // With no row the method goes to the invalidUser response near the end
                            // of this block.
                            var MobileMerchantIdDetailByEmailId = entity.usp_MultipleMobileMerchantIdByEmailId(objAchTransactionInvoiceRequest.LoggedInUserName, objAchTransactionInvoiceRequest.ParentUserId).FirstOrDefault();
                            if (!object.Equals(MobileMerchantIdDetailByEmailId, null))
                            {
                                // The user's language is kept in beforeencryptresponse and passed
                                // as the language argument to every later GetResourceValue call,
                                // so all messages from here on are localized.
                                beforeencryptresponse = objDLDetails.GetUserLanguage(Convert.ToInt32(MobileMerchantIdDetailByEmailId.UserId), Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser));
                                // UserId becomes the owning merchant: for a sub-user it is the
                                // parent's id, otherwise the user's own id, or 0 when UserId is
                                // null. Example: sub-user 42 under parent 7 gives UserId 7, which
                                // is used for invoice ownership, merchant details and
                                // authorization, while 42 is still stored as the invoice's UserId
                                // and sent as EmployeeId.
                                if (Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser))
                                {
                                    UserId = Convert.ToInt32(MobileMerchantIdDetailByEmailId.Parent_UserId);
                                }
                                else
                                {
                                    UserId = MobileMerchantIdDetailByEmailId.UserId.HasValue ? MobileMerchantIdDetailByEmailId.UserId.Value : 0;
                                }
                                // A non-empty OpenOrderID means an earlier unpaid order is being
                                // paid now. Its old child rows are removed here and recreated
                                // later from this request.
                                if (!string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.OpenOrderID))
                                {
                                    // Convert.ToInt32 throws FormatException on non-numeric text,
                                    // which ends in the inner catch with a rollback and a failed
                                    // response.
                                    int InvoId = objAchTransactionInvoiceRequest.InvoiceDetails.OpenOrderID == null ? 0 : Convert.ToInt32(objAchTransactionInvoiceRequest.InvoiceDetails.OpenOrderID);
                                    // An id of zero or below skips the clean-up entirely, so the
                                    // request is then handled as a new invoice.
                                    if (InvoId > 0)
                                    {
                                        // The invoice must belong to the owning merchant directly
                                        // or through Parent_UserID. If nothing matches, objInvoice
                                        // is null, the next line throws, and the inner catch rolls
                                        // back.
                                        objInvoice = entity.InvoiceDetails.Where(x => x.Id == InvoId && (x.UserId == UserId || x.Parent_UserID == UserId)).FirstOrDefault();
                                        objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber = objInvoice.InvoiceNumber;
                                        // The invoice number copied from the stored row decides
                                        // the rest of the method: it is reused instead of
                                        // generating a new one, and the flag routes the save to an
                                        // update.
                                        if (!string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber))
                                        {
                                            isinvoicenumberexists = 1;
                                            // Removes every order-level discount of the open order
                                            // so that the request's OrderDiscounts, inserted after
                                            // authorization, become the full set.
                                            List<MobileOrderDiscount> mobileOrderDiscount = entity.MobileOrderDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (mobileOrderDiscount != null && mobileOrderDiscount.Count > 0)
                                            {
                                                foreach (MobileOrderDiscount objOderDiscount in mobileOrderDiscount)
                                                {
                                                    entity.Entry(objOderDiscount).State = System.Data.Entity.EntityState.Deleted;
                                                    entity.SaveChanges();
                                                }
                                            }

                                            // Each old item line gives its stock back before it is
                                            // deleted. Only inventory items with a positive
                                            // InventoryID count, and any item named "gift card"
                                            // (case-insensitive) is excluded, matching the rule
                                            // used when stock is drawn down later.
                                            List<MobileItemsDetails> mobileItems = entity.MobileItemsDetails.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (mobileItems != null && mobileItems.Count > 0)
                                            {
                                                foreach (MobileItemsDetails objItems in mobileItems)
                                                {
                                                    if (objItems.IsInventoryItem)
                                                    {
                                                        if (objItems.InventoryID > 0 && (objItems.InventoryID != null && objItems.ItemName.ToLower() != "gift card"))
                                                        {
                                                            // Adds the line's Quantity back to InventoryID,
                                                            // treating null values as 0, and passes the line's
                                                            // ItemId and table name along with the shared
                                                            // context.
                                                            blQuantitymanage.AddInventoryItemStock(objItems.InventoryID.HasValue ? objItems.InventoryID.Value : 0, objItems.Quantity.HasValue ? objItems.Quantity.Value : 0, objItems.ItemId, "MobileItemsDetails", entity);
                                                        }
                                                    }
                                                    entity.Entry(objItems).State = System.Data.Entity.EntityState.Deleted;
                                                    entity.SaveChanges();
                                                }
                                            }

                                            // Old modifiers also return their stock, through
                                            // AddModiferStock with the modifier id, quantity and
                                            // row ID, before each row is deleted.
                                            List<MobileItemModifier> mobilItemModifiers = entity.MobileItemModifier.Where(x => x.InvoiceId == InvoId).ToList();

                                            if (mobilItemModifiers != null && mobilItemModifiers.Count > 0)
                                            {
                                                foreach (MobileItemModifier objModifier in mobilItemModifiers)
                                                {
                                                    if (objModifier != null)
                                                    {
                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(objModifier.ModifierID), objModifier.Quantity, objModifier.ID, "MobileItemModifier", entity);
                                                    }
                                                    entity.Entry(objModifier).State = System.Data.Entity.EntityState.Deleted;
                                                    entity.SaveChanges();
                                                }
                                            }

                                            // Item-level discounts and item taxes of the open
                                            // order are deleted without any stock effect; the
                                            // request's versions replace them after authorization.
                                            List<MobileItemDiscount> mobileItemDiscounts = entity.MobileItemDiscount.Where(x => x.InvoiceId == InvoId).ToList();

                                            if (mobileItemDiscounts != null && mobileItemDiscounts.Count > 0)
                                            {
                                                foreach (MobileItemDiscount objInvoiceItemDiscount in mobileItemDiscounts)
                                                {
                                                    entity.Entry(objInvoiceItemDiscount).State = System.Data.Entity.EntityState.Deleted;
                                                    entity.SaveChanges();
                                                }
                                            }

                                            List<MobileItemTaxInvoice> mobileItemTaxInvoice = entity.MobileItemTaxInvoice.Where(x => x.InvoiceId == InvoId).ToList();

                                            if (mobileItemTaxInvoice != null && mobileItemTaxInvoice.Count > 0)
                                            {
                                                foreach (MobileItemTaxInvoice objMobileItemTaxInvoice in mobileItemTaxInvoice)
                                                {
                                                    entity.Entry(objMobileItemTaxInvoice).State = System.Data.Entity.EntityState.Deleted;
                                                    entity.SaveChanges();
                                                }
                                            }

                                        }
                                    }
                                }
                                // A new sale needs a new number. Get6Digits is drawn repeatedly
                                // until CheckInvoiceAlreadyExists reports no match, so the loop
                                // always ends with isinvoicenumberexists at 0 and the invoice is
                                // inserted rather than updated.
                                if (string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber))
                                {
                                    invoiceNumber = objDLDetails.Get6Digits();
                                    isinvoicenumberexists = objDLDetails.CheckInvoiceAlreadyExists(invoiceNumber);
                                    while (isinvoicenumberexists > 0)
                                    {
                                        invoiceNumber = objDLDetails.Get6Digits();
                                        isinvoicenumberexists = objDLDetails.CheckInvoiceAlreadyExists(invoiceNumber);
                                    }
                                }
                                else
                                {
                                    // The open order keeps its number, and isinvoicenumberexists
                                    // stays 1 from the lookup above.
                                    invoiceNumber = objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber;
                                }


                                // The receipt number also comes from Get6Digits. If
                                // CheckReceiptNumberAlreadyExists returns a count above zero, the
                                // number is replaced with a fresh draw.
                                string receiptnumber = string.Empty;
                                receiptnumber = objDLDetails.Get6Digits();
                                if (objDLDetails.CheckReceiptNumberAlreadyExists(receiptnumber) > 0)
                                {
                                    receiptnumber = objDLDetails.Get6Digits();
                                }

                                // The receipt link is the configured MobileReciptURL followed by
                                // the Base64 form of the receipt number's UTF-8 bytes. Example:
                                // receipt "123456" gives base URL + "MTIzNDU2".
                                string receipt_ReceiptBaseURL = ConfigurationManager.AppSettings["MobileReciptURL"];
                                string encodedResult = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiptnumber));
                                shortedreceiptUrl = receipt_ReceiptBaseURL + encodedResult;
                                // The async shortener is run on the thread pool and then waited on
                                // synchronously. A failure surfaces from Wait as an
                                // AggregateException, which the inner catch turns into a rollback
                                // and a failed response.
                                var task = Task.Run(async () => { return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl); });
                                task.Wait();
                                receiptShortenUrl = task.Result.shortUrl;
                                // The generated numbers are written back into the request so that
                                // SetInvoiceDetailsValue, the later reload by InvoiceNumber and
                                // GetPaymentDetailByUSP all see the final values.
                                objAchTransactionInvoiceRequest.InvoiceDetails.ReceiptNumber = receiptnumber;
                                objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber = invoiceNumber;
                                // Simply copies IsReviewGenerationEnable. The flag is passed to
                                // both mail-building calls after the payment is saved.
                                if (objAchTransactionInvoiceRequest.IsReviewGenerationEnable)
                                {
                                    isReviewFlag = true;
                                }
                                else
                                {
                                    isReviewFlag = false;
                                }


                                // Builds a fresh invoice entity from the request. For an existing
                                // invoice this object is discarded and the tracked database row is
                                // edited instead.
                                objInvoice = GenericHandler.SetInvoiceDetailsValue(objAchTransactionInvoiceRequest.InvoiceDetails);
                                // Update path: reloads the tracked row by invoice number,
                                // overwrites creator, owner, amounts, tender and payment mode, and
                                // saves. Only these fields and ImagePath change; other columns
                                // keep their stored values.
                                if (isinvoicenumberexists > 0)
                                {
                                    objInvoice = entity.InvoiceDetails.Where(x => x.InvoiceNumber == objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber).FirstOrDefault();
                                    objInvoice.CreatedBy = objAchTransactionInvoiceRequest.InvoiceDetails.LoggedInUserName;
                                    objInvoice.CreatedDate = DateTime.UtcNow;
                                    objInvoice.UserId = MobileMerchantIdDetailByEmailId.UserId;
                                    objInvoice.IsSubUser = Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser);
                                    objInvoice.ActualTotalAmount = objAchTransactionInvoiceRequest.InvoiceDetails.ActualTotalAmount;
                                    objInvoice.Parent_UserID = Convert.ToInt32(MobileMerchantIdDetailByEmailId.Parent_UserId);
                                    objInvoice.TenderType = objAchTransactionInvoiceRequest.InvoiceDetails.TenderType;
                                    objInvoice.PaymentMode = objAchTransactionInvoiceRequest.InvoiceDetails.PaymentMode;
                                    objInvoice.TotalAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TotalAmount;
                                    if (!string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.Picture))
                                    {
                                        // Strips any png, jpg or jpeg data-URI prefix so that only
                                        // the Base64 payload reaches Base64ToImage, which is also
                                        // given the invoice number. A null result is stored as an
                                        // empty string.
                                        objInvoice.ImagePath = objDLDetails.Base64ToImage(objAchTransactionInvoiceRequest.InvoiceDetails.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber);
                                        if (objInvoice.ImagePath == null)
                                        {
                                            objInvoice.ImagePath = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        objInvoice.ImagePath = string.Empty;
                                    }
                                    entity.SaveChanges();
                                }
                                else
                                {
                                    // Insert path: a new invoice always records PaymentMode as
                                    // Cheque, and CreatedBy holds the user id as text, whereas the
                                    // update path stores the login name in CreatedBy.
                                    objInvoice.PaymentMode = MobileApp.Utility.MessageLog.Cheque.ToString();
                                    objInvoice.UserId = MobileMerchantIdDetailByEmailId.UserId;
                                    objInvoice.IsSubUser = Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser);
                                    objInvoice.CreatedBy = Convert.ToString(MobileMerchantIdDetailByEmailId.UserId);
                                    objInvoice.CreatedDate = DateTime.UtcNow;
                                    objInvoice.Parent_UserID = Convert.ToInt32(MobileMerchantIdDetailByEmailId.Parent_UserId);

                                    // Saving here assigns objInvoice.Id, which every child row
                                    // inserted after authorization uses as its InvoiceId.
                                    entity.InvoiceDetails.Add(objInvoice);
                                    entity.SaveChanges();
                                }

                                // Get Merchant Details
                                objMerchantInfo = objDLDetails.GetMerchantDetails(UserId, false);

                                ErrorLogging.LogInfo("AchTransactionInvoice MerchantInfo Response:" + new JavaScriptSerializer().Serialize(objMerchantInfo));
                                // At least one of first or last name is required. Returning here
                                // skips the commit, so disposing the transaction undoes the
                                // open-order clean-up and the invoice saved above.
                                if (string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.FirstName) && string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.LastName))
                                {
                                    objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("EmptyFirstName", beforeencryptresponse);
                                    objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                                    return objACHInvoiceResponse;
                                }
                                else
                                {
                                    //Get ACH Transaction Details

                                    if (!string.IsNullOrEmpty(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType))
                                    {
                                        // The account type is matched by substring, in order:
                                        // Saving gives a personal savings debit; BusinessChecking
                                        // gives checking with IsBusinessPayment and the merchant's
                                        // name; anything else gives personal checking. When
                                        // AccountType is empty none of these run, and neither
                                        // request gets an account type or customer name.
                                        if (objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType.Contains(MobileAppStaticValue.Saving))
                                        {
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.AccountType = MobileAppStaticValue.Saving;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = false;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.FirstName = objInvoice.CustomerFirstName;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.LastName = objInvoice.CustomerLastName;
                                            objGverifyRequest.AccountType = MobileAppStaticValue.Saving;
                                        }
                                        else if (objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType.Contains(MobileAppStaticValue.BusinessChecking))
                                        {
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.AccountType = MobileAppStaticValue.Checking;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = true;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.BusinessName = objMerchantInfo.MerchantName;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.FirstName = objInvoice.CustomerFirstName;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.LastName = objInvoice.CustomerLastName;
                                            objGverifyRequest.AccountType = MobileAppStaticValue.Checking;
                                        }
                                        else
                                        {
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.AccountType = MobileAppStaticValue.Checking;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = false;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.FirstName = objInvoice.CustomerFirstName;
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.LastName = objInvoice.CustomerLastName;
                                            objGverifyRequest.AccountType = MobileAppStaticValue.Checking;
                                        }
                                    }
                                    // Account and routing numbers are encrypted separately for the
                                    // authorization request and the verification request. The
                                    // plain values remain on the incoming request and are used
                                    // when the response is built.
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.AccountNumber = EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber);
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.RoutingNumber = EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber);

                                    if (!string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.DeviceType))
                                    {
                                        authorizationrequest.AuthorizeTransactionData.TransactionData.DeviceType = objAchTransactionInvoiceRequest.InvoiceDetails.DeviceType;
                                    }
                                    // Contact details come from the saved invoice entity, not from
                                    // the request, so they reflect what SetInvoiceDetailsValue or
                                    // the reloaded row holds.
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.BillingPhone = objInvoice.CustomerMobileNumber;
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.EmailAddress = objInvoice.CustomerEmailId;
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.IndustryType = MobileAppStaticValue.Retail;
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.SettlementType = MobileAppStaticValue.Ach;
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.PaymentOrigin = MobileAppStaticValue.Internet;
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.OperationType = MobileAppStaticValue.Sale;
                                    // The authorized amount is PaidAmount, not the invoice total,
                                    // so a partial payment debits only the part being paid now.
                                    authorizationrequest.AuthorizeTransactionData.TransactionData.TotalAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                    authorizationrequest.AuthorizeTransactionData.UserId = UserId;
                                    // A sub-user's own id travels as EmployeeId, while
                                    // AuthorizeTransactionData.UserId carries the owning merchant.
                                    if (MobileMerchantIdDetailByEmailId.IsSubUser == true)
                                    {
                                        authorizationrequest.AuthorizeTransactionData.TransactionData.EmployeeId = MobileMerchantIdDetailByEmailId.UserId.HasValue ? MobileMerchantIdDetailByEmailId.UserId.Value : 0;
                                    }
                                    // Get Giact Verify Response
                                    objGverifyRequest.GVerifyEnabled = true;
                                    objGverifyRequest.GIdentifyEnabled = false;
                                    objGverifyRequest.GAuthenticateEnabled = false;
                                    objGverifyRequest.AccountNumber = EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber);
                                    objGverifyRequest.RoutingNumber = EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber);

                                    // The verified amount comes from ChequeAmount on the bank
                                    // request, which is a separate value from the PaidAmount that
                                    // is authorized.
                                    objGverifyRequest.CheckAmount = objAchTransactionInvoiceRequest.AchTransactionRequest.ChequeAmount;
                                    // Credentials come from the class fields giactUserName and
                                    // giactPassword, and the owning merchant's id goes with the
                                    // request.
                                    objGverifyRequest.UserName = giactUserName;
                                    objGverifyRequest.Password = giactPassword;
                                    objGverifyRequest.UserId = UserId;
                                    objGverifyRequest.objGiactCustomerInformation = null;

                                    Giact giactDetails = new Giact();
                                    ACHProfitStar.DAL.DLDetails dlDetails = new ACHProfitStar.DAL.DLDetails();
                                    // The debit is authorized only if this verification call
                                    // returns an accepted result.
                                    GverifyResponse objGverifyResponse = giactDetails.GetgVerifyDetails(objGverifyRequest);
                                    // A null response or a null VerificationResponse falls to the
                                    // InvoiceNotGeneratedACHPaymentFailed branch, which returns
                                    // without committing.
                                    if (objGverifyResponse != null && objGverifyResponse.VerificationResponse != null)
                                    {
                                        // The response is lowercased before it is compared with
                                        // MobileAppStaticValue.VerificationResponse, so a match
                                        // requires that constant to be in lowercase.
                                        if (objGverifyResponse.VerificationResponse.ToLower() == MobileAppStaticValue.VerificationResponse)
                                        {
                                            // The verification's GiactId is attached so the
                                            // authorization can be linked to this check. The
                                            // authorization response's Id is later stored on the
                                            // payment record as ACHTransactionsInfoId.
                                            authorizationrequest.AuthorizeTransactionData.TransactionData.GiactId = objGverifyResponse.GiactId;
                                            authorizationresponse = dlDetails.AuthorizeTransaction(authorizationrequest);
                                            // Everything below runs only after the debit is
                                            // approved. Any exception from here on still rolls
                                            // back the database work, although the authorization
                                            // call has already been made.
                                            if (authorizationresponse.Success)
                                            {

                                                MobileItemsDetails itemDetails = new MobileItemsDetails();
                                                // Order-level discounts from the request are
                                                // inserted against the invoice id, replacing the
                                                // rows deleted for an open order.
                                                if (objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts != null)
                                                {
                                                    foreach (OrderDiscount objOrderDiscount in objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts)
                                                    {
                                                        MobileOrderDiscount objMobileOrderDiscount = new MobileOrderDiscount();
                                                        objMobileOrderDiscount.Discount = objOrderDiscount.Discount;
                                                        objMobileOrderDiscount.Price = objOrderDiscount.Price;
                                                        objMobileOrderDiscount.InvoiceId = objInvoice.Id;
                                                        objMobileOrderDiscount.amount = objOrderDiscount.Amount;
                                                        objMobileOrderDiscount.dollarOrPercent = objOrderDiscount.DollarOrPercent;
                                                        objMobileOrderDiscount.CustomDiscount = objOrderDiscount.CustomDiscount;
                                                        objMobileOrderDiscount.DiscountID = objOrderDiscount.DiscountID;
                                                        entity.MobileOrderDiscount.Add(objMobileOrderDiscount);
                                                        entity.SaveChanges();
                                                    }
                                                }
                                                if (objAchTransactionInvoiceRequest.InvoiceDetails.Items != null)
                                                {
                                                    // For each requested item, the item line is saved
                                                    // first so that its generated ItemId can key the
                                                    // split, modifier, discount and tax rows that
                                                    // follow.
                                                    foreach (Items item in objAchTransactionInvoiceRequest.InvoiceDetails.Items)
                                                    {

                                                        itemDetails.InvoiceId = objInvoice.Id;

                                                        // Null text becomes an empty string and null numbers
                                                        // become 0. LeftQuantityAfterRefund starts equal to
                                                        // the sold quantity, and the request's ItemId is
                                                        // stored as InventoryID.
                                                        itemDetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                        itemDetails.Category = item.Category == null ? string.Empty : item.Category;
                                                        itemDetails.IsInventoryItem = item.IsInventoryItem;
                                                        itemDetails.InventoryID = item.ItemId;
                                                        itemDetails.Quantity = item.Quantity == null ? 0 : item.Quantity;
                                                        itemDetails.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                                                        itemDetails.Amount = item.Amount == null ? 0 : item.Amount;
                                                        itemDetails.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                                        itemDetails.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                                        itemDetails.IsActive = true;
                                                        itemDetails.CreatedDate = DateTime.UtcNow;
                                                        itemDetails.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                                        itemDetails.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                                        // Every line is flagged as part of a split payment
                                                        // when the request carries at least one split item,
                                                        // whether or not that line has a matching split
                                                        // entry.
                                                        if (objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems != null && objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems.Count > 0)
                                                        {
                                                            itemDetails.IsSplitItemPayment = true;
                                                        }
                                                        else
                                                        {
                                                            itemDetails.IsSplitItemPayment = false;
                                                        }
                                                        entity.MobileItemsDetails.Add(itemDetails);
                                                        entity.SaveChanges();
                                                        // Stock is drawn down under the same rule as the
                                                        // restock above (inventory item, positive
                                                        // InventoryID, not "gift card"), and then the
                                                        // reorder level for that inventory id is checked for
                                                        // the owning merchant.
                                                        if (itemDetails.IsInventoryItem)
                                                        {
                                                            if (itemDetails.InventoryID > 0 && (itemDetails.InventoryID != null && itemDetails.ItemName.ToLower() != "gift card"))
                                                            {
                                                                blQuantitymanage.MinusInventoryItemStock(itemDetails.InventoryID.HasValue ? itemDetails.InventoryID.Value : 0, itemDetails.Quantity.HasValue ? itemDetails.Quantity.Value : 0, itemDetails.ItemId, "MobileItemsDetails", entity);
                                                                objDLDetails.ChkInventoryReorderQuantityLevel(itemDetails.InventoryID.HasValue ? itemDetails.InventoryID.Value : 0, UserId, entity);
                                                            }
                                                        }

                                                        // Builds the comma-separated list of saved ItemIds.
                                                        // Example: lines saved as 12 and then 15 give
                                                        // "12,15".
                                                        if (itemDetails.ItemId > 0)
                                                        {
                                                            if (string.IsNullOrEmpty(productIdOfItems))
                                                            {
                                                                productIdOfItems += itemDetails.ItemId;
                                                            }
                                                            else
                                                            {
                                                                productIdOfItems += "," + itemDetails.ItemId;
                                                            }
                                                        }
                                                        totalAmountOfItems += itemDetails.Amount.HasValue ? itemDetails.Amount.Value : 0;
                                                        // The saved line is read back by invoice and ItemId
                                                        // so that the split record copies the stored ItemId,
                                                        // InvoiceId, InventoryID and quantities.
                                                        if (objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems != null)
                                                        {
                                                            MobileItemsDetails splitItem = entity.MobileItemsDetails.Where(x => x.InvoiceId == objInvoice.Id && x.ItemId == itemDetails.ItemId).FirstOrDefault();
                                                            foreach (SplitItems splitInvoice in objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems)
                                                            {
                                                                // Split entries are matched to the item by ItemName.
                                                                // Only the first entry with that name is used,
                                                                // because the loop breaks after it.
                                                                if (splitInvoice.ItemName == itemDetails.ItemName)
                                                                {
                                                                    // The split record stores what this payment covers:
                                                                    // quantity, amount, item tax, discount and
                                                                    // order-discount share for the item, plus the
                                                                    // invoice-wide PaidODAmount and PaidTaxAmount.
                                                                    objSplitItemDetails.ItemID = splitItem.ItemId;
                                                                    objSplitItemDetails.ItemName = splitInvoice.ItemName;
                                                                    objSplitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                                                    objSplitItemDetails.PaidAmount = splitInvoice.Amount;
                                                                    objSplitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                                    objSplitItemDetails.PaidDiscount = splitInvoice.Discount;
                                                                    objSplitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                                    objSplitItemDetails.InvoiceId = splitItem.InvoiceId;
                                                                    objSplitItemDetails.Category = splitInvoice.Category;

                                                                    objSplitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                                                    objSplitItemDetails.InventoryID = splitItem.InventoryID;
                                                                    objSplitItemDetails.LeftQuantityAfterRefund = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                                    objSplitItemDetails.IsRefunded = false;
                                                                    objSplitItemDetails.IsInventoryItem = splitItem.IsInventoryItem;
                                                                    objSplitItemDetails.PaidODAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidODAmount;
                                                                    objSplitItemDetails.PaidTaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidTaxAmount;

                                                                    // Saving assigns SplitID, which is copied back onto
                                                                    // the request's split entry so the client receives
                                                                    // it in ResponseData.SplitItems.
                                                                    entity.MobileItemSplitDetails.Add(objSplitItemDetails);
                                                                    entity.SaveChanges();

                                                                    splitInvoice.ItemID = splitItem.ItemId;
                                                                    splitInvoice.SplitID = objSplitItemDetails.SplitID;


                                                                    // Each remaining value is the line's stored total
                                                                    // minus the part paid now; a null paid value makes
                                                                    // the difference null and therefore 0. Example:
                                                                    // quantity 5 with 2 paid leaves 3; amount 50.0 with
                                                                    // 20.0 paid leaves 30.0.
                                                                    splitInvoice.LeftQuantityAfterSplit = splitItem.Quantity != null ? ((int)splitItem.Quantity - splitInvoice.Quantity ?? 0) : 0;

                                                                    splitInvoice.LeftAmountAfterSplit = splitItem.Amount != null ? ((double)splitItem.Amount - splitInvoice.Amount ?? 0) : 0;

                                                                    splitInvoice.RemainingItemDiscount = splitItem.Discount != null ? (Convert.ToDouble(splitItem.Discount) - splitInvoice.Discount ?? 0) : 0;

                                                                    splitInvoice.RemainingItemTaxAmount = splitItem.ItemTaxAmount != null ? ((double)splitItem.ItemTaxAmount - splitInvoice.ItemTaxAmount ?? 0) : 0;

                                                                    splitInvoice.RemainingItemODAmount = (splitItem.ItemODAmount != null ? ((double)splitItem.ItemODAmount - splitInvoice.ItemODAmount ?? 0) : 0);

                                                                    // When nothing would remain (difference 0), the item
                                                                    // reports its full stored quantity instead. Example:
                                                                    // quantity 3 with 3 paid gives 0, so 3 is reported.
                                                                    item.LeftQuantityAfterSplit = (splitInvoice.LeftQuantityAfterSplit != 0) ? splitInvoice.LeftQuantityAfterSplit : (splitItem.Quantity != null ? (int)splitItem.Quantity : 0);
                                                                    item.PaidItemODAmount = objSplitItemDetails.PaidItemODAmount;
                                                                    item.PaidItemTaxAmount = objSplitItemDetails.PaidItemTaxAmount;
                                                                    // PaidSubtotalAmount accumulates each matched
                                                                    // split's PaidAmount, treating null as 0. It is used
                                                                    // for PaidItemAmount and RemainingSplitItemAmount at
                                                                    // the end.
                                                                    objResponseData.PaidSubtotalAmount = objResponseData.PaidSubtotalAmount + (objSplitItemDetails.PaidAmount.HasValue ? objSplitItemDetails.PaidAmount.Value : 0);


                                                                    // Builds the comma-separated SplitID list stored as
                                                                    // SplitItemIds, which is parsed again when the
                                                                    // payment history is summarized below.
                                                                    if (splitInvoice.SplitID > 0)
                                                                    {
                                                                        if (string.IsNullOrEmpty(splitItemIdList))
                                                                        {
                                                                            splitItemIdList += splitInvoice.SplitID;
                                                                        }
                                                                        else
                                                                        {
                                                                            splitItemIdList += "," + splitInvoice.SplitID;
                                                                        }
                                                                    }
                                                                    break;
                                                                }
                                                            }

                                                        }
                                                        if (item.Modifiers != null)
                                                        {
                                                            // Each modifier row is keyed to the saved ItemId and
                                                            // the invoice, and its stock is drawn down by
                                                            // quantity, followed by a reorder-level check for
                                                            // that modifier id.
                                                            foreach (ItemModifier objInvoiceItemModifier in item.Modifiers)
                                                            {
                                                                MobileItemModifier objmMblInvoiceitemmodifier = new MobileItemModifier();

                                                                objmMblInvoiceitemmodifier.ModifierID = objInvoiceItemModifier.ModifierID;
                                                                objmMblInvoiceitemmodifier.Modifier = objInvoiceItemModifier.Modifier;
                                                                objmMblInvoiceitemmodifier.Price = objInvoiceItemModifier.Price;
                                                                objmMblInvoiceitemmodifier.ItemId = itemDetails.ItemId;
                                                                objmMblInvoiceitemmodifier.Quantity = objInvoiceItemModifier.Quantity;
                                                                objmMblInvoiceitemmodifier.InvoiceId = objInvoice.Id;
                                                                objmMblInvoiceitemmodifier.ModifierGroupID = objInvoiceItemModifier.ModifierGroupID;

                                                                entity.MobileItemModifier.Add(objmMblInvoiceitemmodifier);
                                                                entity.SaveChanges();
                                                                if (objmMblInvoiceitemmodifier != null)
                                                                {
                                                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(objmMblInvoiceitemmodifier.ModifierID), objmMblInvoiceitemmodifier.Quantity, objmMblInvoiceitemmodifier.ID, "MobileItemModifier", entity);
                                                                    objDLDetails.ChkModifierReorderQuantityLevel(objmMblInvoiceitemmodifier.ModifierID.HasValue ? objmMblInvoiceitemmodifier.ModifierID.Value : 0, UserId, entity);
                                                                }
                                                            }
                                                        }
                                                        if (item.ItemDiscounts != null)
                                                        {
                                                            // Each discount row takes ID when it is non-zero and
                                                            // falls back to DiscountID otherwise, so either
                                                            // field can identify the discount.
                                                            foreach (ItemDiscount objItemDiscount in item.ItemDiscounts)
                                                            {
                                                                MobileItemDiscount objinvoiceItemDiscount = new MobileItemDiscount();

                                                                objinvoiceItemDiscount.Discount = objItemDiscount.Discount;
                                                                objinvoiceItemDiscount.Price = objItemDiscount.Price;
                                                                objinvoiceItemDiscount.ItemId = itemDetails.ItemId;
                                                                objinvoiceItemDiscount.InvoiceId = objInvoice.Id;
                                                                objinvoiceItemDiscount.amount = objItemDiscount.Amount;
                                                                objinvoiceItemDiscount.dollarOrPercent = objItemDiscount.DollarOrPercent;
                                                                objinvoiceItemDiscount.CustomDiscount = objItemDiscount.CustomDiscount;
                                                                if (objItemDiscount.ID != 0)
                                                                {
                                                                    objinvoiceItemDiscount.DiscountID = objItemDiscount.ID;
                                                                }
                                                                else
                                                                {
                                                                    objinvoiceItemDiscount.DiscountID = objItemDiscount.DiscountID;
                                                                }

                                                                entity.MobileItemDiscount.Add(objinvoiceItemDiscount);
                                                                entity.SaveChanges();
                                                            }
                                                        }

                                                        if (item.ItemTax != null)
                                                        {
                                                            // Item taxes are stored as active rows per item,
                                                            // with TaxValue converted to double and Percentage
                                                            // copied unchanged.
                                                            foreach (var ItemTax in item.ItemTax)
                                                            {
                                                                MobileItemTaxInvoice objMobileItemTaxInvoice = new MobileItemTaxInvoice();
                                                                objMobileItemTaxInvoice.TaxId = ItemTax.TaxId;
                                                                objMobileItemTaxInvoice.TaxName = ItemTax.TaxName;
                                                                objMobileItemTaxInvoice.TaxValue = Convert.ToDouble(ItemTax.TaxValue);
                                                                objMobileItemTaxInvoice.ItemId = itemDetails.ItemId;
                                                                objMobileItemTaxInvoice.IsActive = true;
                                                                objMobileItemTaxInvoice.InvoiceId = objInvoice.Id;
                                                                objMobileItemTaxInvoice.Percentage = ItemTax.Percentage;
                                                                entity.MobileItemTaxInvoice.Add(objMobileItemTaxInvoice);
                                                                entity.SaveChanges();
                                                            }
                                                        }

                                                        if (objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems != null)
                                                        {
                                                            // Split entries are normalized (nulls become empty
                                                            // or 0, IsRefunded false), and
                                                            // LeftQuantityAfterRefund takes the full item
                                                            // quantity. These values feed
                                                            // ResponseData.SplitItems.
                                                            foreach (SplitItems splitInvoice in objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems)
                                                            {
                                                                // The split detail is looked up by the current
                                                                // item's ItemId, the entry's ItemName, and the
                                                                // SplitID of the split record most recently saved.
                                                                MobileItemSplitDetails splitItemDetail = entity.MobileItemSplitDetails.Where(x => x.ItemID == itemDetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == objSplitItemDetails.SplitID).FirstOrDefault();
                                                                if (splitInvoice != null)
                                                                {
                                                                    splitInvoice.ItemID = item.ItemId;
                                                                    splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                    splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                    splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                    splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                                    splitInvoice.LeftQuantityAfterRefund = item.Quantity.HasValue ? item.Quantity.Value : 0;
                                                                    splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                                    splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                                    splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                                    splitInvoice.Discount = splitInvoice.Discount == null ? 0 : splitInvoice.Discount;
                                                                    splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                                                    splitInvoice.IsRefunded = false;
                                                                    // Split modifiers, discounts and taxes are written
                                                                    // only when that split detail row exists, and each
                                                                    // row carries its SplitID.
                                                                    if (splitItemDetail != null)
                                                                    {
                                                                        if (splitInvoice.Modifiers != null)
                                                                        {
                                                                            foreach (ItemModifier objInvoiceItemModifier in splitInvoice.Modifiers)
                                                                            {
                                                                                MobileSplitItemModifier objmMblsplititemmodifier = new MobileSplitItemModifier();

                                                                                objmMblsplititemmodifier.ModifierID = objInvoiceItemModifier.ModifierID;
                                                                                objmMblsplititemmodifier.Price = objInvoiceItemModifier.Price;
                                                                                objmMblsplititemmodifier.Modifier = objInvoiceItemModifier.Modifier;
                                                                                objmMblsplititemmodifier.ItemId = itemDetails.ItemId;
                                                                                objmMblsplititemmodifier.Quantity = objInvoiceItemModifier.Quantity;
                                                                                objmMblsplititemmodifier.InvoiceId = objInvoice.Id;
                                                                                objmMblsplititemmodifier.SplitID = splitItemDetail.SplitID;
                                                                                entity.MobileSplitItemModifier.Add(objmMblsplititemmodifier);
                                                                                entity.SaveChanges();
                                                                            }
                                                                        }
                                                                        if (splitInvoice.ItemDiscounts != null)
                                                                        {
                                                                            foreach (ItemDiscount objItemDiscount in splitInvoice.ItemDiscounts)
                                                                            {
                                                                                MobileSplitItemDiscount objinvoiceItemDiscount = new MobileSplitItemDiscount();

                                                                                objinvoiceItemDiscount.Discount = objItemDiscount.Discount;
                                                                                objinvoiceItemDiscount.Price = objItemDiscount.Price;
                                                                                objinvoiceItemDiscount.ItemID = itemDetails.ItemId;
                                                                                objinvoiceItemDiscount.InvoiceId = objInvoice.Id;
                                                                                objinvoiceItemDiscount.Amount = objItemDiscount.Amount;
                                                                                objinvoiceItemDiscount.dollarOrPercent = objItemDiscount.DollarOrPercent;
                                                                                objinvoiceItemDiscount.SplitID = splitItemDetail.SplitID;
                                                                                entity.MobileSplitItemDiscount.Add(objinvoiceItemDiscount);
                                                                                entity.SaveChanges();
                                                                            }
                                                                        }
                                                                        if (splitInvoice.ItemTax != null)
                                                                        {
                                                                            foreach (var ItemTax in splitInvoice.ItemTax)
                                                                            {
                                                                                MobileSplitItemTaxInvoice objMobileItemTaxInvoice = new MobileSplitItemTaxInvoice();
                                                                                objMobileItemTaxInvoice.TaxID = ItemTax.TaxId;
                                                                                objMobileItemTaxInvoice.TaxName = ItemTax.TaxName;
                                                                                objMobileItemTaxInvoice.TaxValue = Convert.ToDouble(ItemTax.TaxValue);
                                                                                objMobileItemTaxInvoice.ItemId = itemDetails.ItemId;
                                                                                objMobileItemTaxInvoice.IsActive = true;
                                                                                objMobileItemTaxInvoice.InvoiceId = objInvoice.Id;
                                                                                objMobileItemTaxInvoice.Percentage = ItemTax.Percentage;
                                                                                objMobileItemTaxInvoice.SplitID = splitItemDetail.SplitID;
                                                                                entity.MobileSplitItemTaxInvoice.Add(objMobileItemTaxInvoice);
                                                                                entity.SaveChanges();
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                //Save PaymentInfo
                                                if (objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount < objAchTransactionInvoiceRequest.InvoiceDetails.TotalAmount)
                                                {
                                                    objInvoice.PaymentStatus = MobileApp.Utility.MessageLog.Due.ToString();
                                                    objInvoice.PaidAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                    objInvoice.TotalAmountPaid = false;
                                                    objInvoice.IsSplitPayment = true;

                                                    objPaymentDetail.OrderNumber = invoiceNumber;
                                                    objPaymentDetail.InvoiceDetailsId = objInvoice.Id;
                                                    objPaymentDetail.TenderType = objAchTransactionInvoiceRequest.InvoiceDetails.TenderType?.ToLower();
                                                    objPaymentDetail.AmountTender = objAchTransactionInvoiceRequest.InvoiceDetails.AmountTender;
                                                    objPaymentDetail.AmountChanges = objAchTransactionInvoiceRequest.InvoiceDetails.AmountChanges;
                                                    objPaymentDetail.PaidAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                    objPaymentDetail.CreatedDate = DateTime.UtcNow;
                                                    // Links the payment to the approved authorization's
                                                    // Id and to the short receipt URL obtained earlier.
                                                    // The payment itself is always recorded as a
                                                    // Cheque-mode Success.
                                                    objPaymentDetail.ACHTransactionsInfoId = authorizationresponse.Id;
                                                    objPaymentDetail.ReceiptNumber = receiptnumber;
                                                    objPaymentDetail.PaymentMode = MobileApp.Utility.MessageLog.Cheque.ToString();
                                                    objPaymentDetail.PaymentStatus = MobileApp.Utility.MessageLog.Success.ToString();
                                                    objPaymentDetail.TipAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount.HasValue ? objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount.Value : 0;
                                                    objPaymentDetail.OrderDiscount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.Discount);
                                                    objPaymentDetail.TaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TaxAmount;
                                                    objPaymentDetail.OrderType = objAchTransactionInvoiceRequest.InvoiceDetails.OrderType;
                                                    objPaymentDetail.CreatedOn = MobileMerchantIdDetailByEmailId.UserId;
                                                    objPaymentDetail.Parent_UserID = UserId;
                                                    objPaymentDetail.IsSubUser = Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser);
                                                    objPaymentDetail.ItemIds = productIdOfItems;
                                                    objPaymentDetail.SplitItemIds = splitItemIdList;
                                                    objPaymentDetail.ReceiptShortUrl = receiptShortenUrl;
                                                }
                                                else
                                                {
                                                    objInvoice.PaymentStatus = MobileApp.Utility.MessageLog.Success.ToString();
                                                    objInvoice.PaidAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                    objInvoice.TotalAmountPaid = true;
                                                    objInvoice.IsSplitPayment = false;

                                                    objPaymentDetail.OrderNumber = invoiceNumber;
                                                    objPaymentDetail.InvoiceDetailsId = objInvoice.Id;
                                                    objPaymentDetail.TenderType = objAchTransactionInvoiceRequest.InvoiceDetails.TenderType?.ToLower();
                                                    objPaymentDetail.AmountTender = objAchTransactionInvoiceRequest.InvoiceDetails.AmountTender;
                                                    objPaymentDetail.AmountChanges = objAchTransactionInvoiceRequest.InvoiceDetails.AmountChanges;
                                                    objPaymentDetail.PaidAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                    objPaymentDetail.CreatedDate = DateTime.UtcNow;
                                                    objPaymentDetail.ACHTransactionsInfoId = authorizationresponse.Id;
                                                    objPaymentDetail.ReceiptNumber = receiptnumber;
                                                    objPaymentDetail.PaymentMode = MobileApp.Utility.MessageLog.Cheque.ToString();
                                                    objPaymentDetail.PaymentStatus = MobileApp.Utility.MessageLog.Success.ToString();
                                                    objPaymentDetail.TipAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount.HasValue ? objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount.Value : 0;
                                                    objPaymentDetail.OrderDiscount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.Discount);
                                                    objPaymentDetail.TaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TaxAmount;
                                                    objPaymentDetail.OrderType = objAchTransactionInvoiceRequest.InvoiceDetails.OrderType;
                                                    objPaymentDetail.CreatedOn = MobileMerchantIdDetailByEmailId.UserId;
                                                    objPaymentDetail.Parent_UserID = UserId;
                                                    objPaymentDetail.IsSubUser = Convert.ToBoolean(MobileMerchantIdDetailByEmailId.IsSubUser);
                                                    objPaymentDetail.ItemIds = productIdOfItems;
                                                    objPaymentDetail.SplitItemIds = splitItemIdList;
                                                    objPaymentDetail.ReceiptShortUrl = receiptShortenUrl;
                                                }
                                                // After the new payment is saved, the full payment
                                                // history for the invoice number is reloaded through
                                                // GetPaymentDetailByUSP. Any earlier payments on an
                                                // open order are therefore included.
                                                entity.MobilePaymentDetail.Add(objPaymentDetail);
                                                entity.SaveChanges();
                                                objPaymentDetails = objDLDetails.GetPaymentDetailByUSP(objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber, entity);
                                                objResponseData.PaymentDetails = objPaymentDetails;
                                                if (objResponseData.PaymentDetails != null)
                                                {
                                                    // For each payment, the stored SplitItemIds list is
                                                    // expanded back into split items, and that payment's
                                                    // subtotal, tax and order-discount amounts are
                                                    // totalled.
                                                    foreach (PaymentDetail item in objResponseData.PaymentDetails)
                                                    {
                                                        double? pSSubtotal = 0;
                                                        double? pSTaxAmount = 0;
                                                        double? pSODAmount = 0;
                                                        if (item.SplitItemIds != null && !string.IsNullOrEmpty(item.SplitItemIds))
                                                        {
                                                            string[] splItemArr = item.SplitItemIds.Split(',');
                                                            if (splItemArr.Length > 0)
                                                            {
                                                                List<SplitItems> objSplitItems = new List<SplitItems>();
                                                                for (int i = 0; i < splItemArr.Length; i++)
                                                                {
                                                                    int splID;
                                                                    // A list entry that is not a number is looked up as
                                                                    // SplitID 0.
                                                                    if (!int.TryParse(splItemArr[i], out splID))
                                                                    {
                                                                        splID = 0;
                                                                    }
                                                                    MobileItemSplitDetails objSplitPayment = entity.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                                                    if (objSplitPayment != null)
                                                                    {
                                                                        // The matching item line supplies food amount,
                                                                        // refund state, category and remaining quantities
                                                                        // for the rebuilt split item. Modifiers, discounts
                                                                        // and taxes come from the split tables through the
                                                                        // helper lookups.
                                                                        MobileItemsDetails itemSplitDetails = entity.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                                        SplitItems paymentSplitItem = new SplitItems()
                                                                        {
                                                                            ItemID = objSplitPayment.ItemID,
                                                                            ItemName = objSplitPayment.ItemName,
                                                                            Amount = objSplitPayment.PaidAmount == null ? 0 : objSplitPayment.PaidAmount,
                                                                            FoodAmount = itemSplitDetails.FoodAmount == null ? 0 : itemSplitDetails.FoodAmount,
                                                                            Quantity = objSplitPayment.PaidQuantity,
                                                                            ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                            ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                            IsRefunded = itemSplitDetails.IsRefunded,
                                                                            IsInventoryItem = itemSplitDetails.IsInventoryItem,
                                                                            Category = itemSplitDetails.Category == null ? string.Empty : itemSplitDetails.Category,
                                                                            LeftQuantityAfterRefund = itemSplitDetails.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(itemSplitDetails.LeftQuantityAfterRefund),
                                                                            Discount = objSplitPayment.PaidDiscount,
                                                                            Modifiers = objDLDetails.GetSplitItemModifiersByID(objSplitPayment.SplitID, objInvoice.Id, entity),
                                                                            ItemDiscounts = objDLDetails.GetSplitItemDiscountByID(objSplitPayment.SplitID, objInvoice.Id, entity),
                                                                            ItemTax = objDLDetails.GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, objInvoice.Id, entity),
                                                                            LeftQuantityAfterSplit = itemSplitDetails.Quantity != null ? ((int)itemSplitDetails.Quantity - objSplitPayment.PaidQuantity ?? 0) : 0,
                                                                            SplitID = splID,
                                                                            PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                            PaidODAmount = objSplitPayment.PaidODAmount
                                                                        };
                                                                        objSplitItems.Add(paymentSplitItem);
                                                                        // These sums are nullable: if one split has a null
                                                                        // PaidTaxAmount or PaidODAmount, that total becomes
                                                                        // null for the rest of the loop. Example: 1.5 + null
                                                                        // + 2.0 ends as null.
                                                                        pSTaxAmount = pSTaxAmount + objSplitPayment.PaidTaxAmount;
                                                                        pSODAmount = pSODAmount + objSplitPayment.PaidODAmount;
                                                                        pSSubtotal = pSSubtotal + paymentSplitItem.Amount;
                                                                    }
                                                                }
                                                                item.PaidODAmount = pSODAmount;
                                                                item.PaidTaxAmount = pSTaxAmount;
                                                                item.PaidSubtotalAmount = pSSubtotal;
                                                                item.SplitItems = objSplitItems;
                                                            }
                                                        }
                                                    }
                                                }

                                                objInvoice.IssueDate = objInvoice.IssueDate;

                                                // The success message embeds the paid amount as
                                                // plain text. Status and StatusCode follow the same
                                                // pattern as the failure paths, using the success
                                                // values.
                                                objACHInvoiceResponse.Message = "Transaction Approved Amount:" + Convert.ToString(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Success", beforeencryptresponse);
                                                objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();

                                                // The receipt logo flag comes from the receipt
                                                // configuration of the invoice's Parent_UserID. When
                                                // there is no configuration row, no logo is used.
                                                ReceiptConfiguration objReceiptConfiguration = entity.ReceiptConfiguration.Where(x => x.UserID == objInvoice.Parent_UserID).FirstOrDefault();
                                                if (objReceiptConfiguration != null)
                                                {
                                                    responseImage = (bool)objReceiptConfiguration.IsReceiptLogoFlagEnable;
                                                }
                                                else
                                                {
                                                    responseImage = false;
                                                }

                                                // The receipt body is rendered first and then handed
                                                // to GenerateResponseForMail together with the
                                                // payment history, the review flag and the
                                                // AppName-based TenderType.
                                                string body = objDLDetails.PopulateMailerBody(objInvoice, objMerchantInfo, null, objAchTransactionInvoiceRequest.InvoiceDetails.Items, objPaymentDetail.TenderType, objModel, objPaymentDetails, isReviewFlag, responseImage, objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts, null);
                                                objDLDetails.GenerateResponseForMail(objInvoice, objAchTransactionInvoiceRequest.InvoiceDetails.Items, objMerchantInfo, body, beforeencryptresponse, objModel, objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts, (List<PaymentDetail>)objPaymentDetails, isReviewFlag, TenderType, string.Empty);
                                                objResponseData.SplitItems = objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems;
                                                objResponseData.OrderDiscounts = objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts;
                                                objResponseData.Items = objAchTransactionInvoiceRequest.InvoiceDetails.Items;

                                                // Nullable invoice fields are turned into 0 or empty
                                                // strings so the client always receives concrete
                                                // values.
                                                objResponseData.AmountChanges = objInvoice.AmountChanges == null ? 0 : objInvoice.AmountChanges;
                                                objResponseData.TaxPercentage = objInvoice.TaxPercentage == null ? 0 : objInvoice.TaxPercentage;
                                                objResponseData.TaxAmount = objInvoice.TaxAmount == null ? 0 : objInvoice.TaxAmount;
                                                objResponseData.MerchantId = objInvoice.MerchantId == null ? string.Empty : objInvoice.MerchantId;
                                                objResponseData.CustomerFirstName = objInvoice.CustomerFirstName == null ? string.Empty : objInvoice.CustomerFirstName;
                                                objResponseData.CustomerLastName = objInvoice.CustomerLastName == null ? string.Empty : objInvoice.CustomerLastName;
                                                objResponseData.CustomerMobileNumber = objInvoice.CustomerMobileNumber == null ? string.Empty : objInvoice.CustomerMobileNumber;
                                                objResponseData.CustomerEmailId = objInvoice.CustomerEmailId == null ? string.Empty : objInvoice.CustomerEmailId;
                                                objResponseData.SendVia = objInvoice.SendVia == null ? string.Empty : objInvoice.SendVia;
                                                objResponseData.TotalAmount = objInvoice.TotalAmount == null ? 0 : objInvoice.TotalAmount;
                                                objResponseData.SubTotalAmount = objInvoice.SubTotalAmount == null ? 0 : objInvoice.SubTotalAmount;
                                                objResponseData.InvoiceNumber = objInvoice.InvoiceNumber == null ? string.Empty : objInvoice.InvoiceNumber;
                                                objResponseData.PaymentStatus = objInvoice.PaymentStatus == null ? string.Empty : objInvoice.PaymentStatus;
                                                objResponseData.UserId = objInvoice.UserId;
                                                objResponseData.IssueDate =  Convert.ToString(objInvoice.IssueDate);
                                                objResponseData.DueDate = Convert.ToDateTime(objInvoice.DueDate).ToShortDateString();
                                                objResponseData.CompanyName = objInvoice.CompanyName == null ? string.Empty : objInvoice.CompanyName;
                                                objResponseData.CountryCode = objInvoice.CountryCode == null ? string.Empty : objInvoice.CountryCode;
                                                objResponseData.M_Language = objInvoice.M_Language == null ? string.Empty : objInvoice.M_Language;
                                                objResponseData.TenderType = objInvoice.TenderType == null ? string.Empty : objInvoice.TenderType;
                                                objResponseData.PaymentMode = objInvoice.PaymentMode == null ? string.Empty : objInvoice.PaymentMode;
                                                objResponseData.TipAmount = objInvoice.TipAmount == null ? 0 : objInvoice.TipAmount;
                                                objResponseData.ReceiptNumber = objInvoice.RecieptNumber == null ? string.Empty : objInvoice.RecieptNumber;
                                                objResponseData.Latitude = objInvoice.Latitude == null ? string.Empty : objInvoice.Latitude;
                                                objResponseData.Longitude = objInvoice.Longitude == null ? string.Empty : objInvoice.Longitude;
                                                objResponseData.AmountTender = objInvoice.AmountTender == null ? 0 : objInvoice.AmountTender;

                                                objResponseData.IsRefundedTip = objInvoice.IsRefundedTip;
                                                objResponseData.Parent_InvoiceNumber = objInvoice.Parent_InvoiceNumber == null ? string.Empty : objInvoice.Parent_InvoiceNumber;
                                                objResponseData.MerchantInfo = objMerchantInfo;

                                                // Only the last four characters of the plain account
                                                // number are returned. A number shorter than four
                                                // characters makes Substring throw, which ends in
                                                // the inner catch and a rollback.
                                                objResponseData.ACCOUNT_NUMBER = objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber.Substring(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber.Length - 4, 4);
                                                objResponseData.ROUTING_NUMBER = objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber;
                                                objResponseData.ChequeAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount;

                                                objResponseData.Discount = Convert.ToDouble(objInvoice.Discount);
                                                objResponseData.TotalAmount = objInvoice.TotalAmount == null ? 0 : Convert.ToDouble(objInvoice.TotalAmount);
                                                objResponseData.ActualTotalAmount = objInvoice.ActualTotalAmount == null ? 0 : Convert.ToDouble(objInvoice.ActualTotalAmount);
                                                objResponseData.PaidAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                                // Remaining = TotalAmount − PaidAmount, or 0 when
                                                // TotalAmount is null. Example: total 100 with 40
                                                // paid gives 60.
                                                objResponseData.RemainingAmount = (objInvoice.TotalAmount == null ? 0 : Convert.ToDouble(objInvoice.TotalAmount) - Convert.ToDouble(objInvoice.PaidAmount));
                                                // Remaining discount and tax are always reported as
                                                // 0 for this payment type.
                                                objResponseData.RemainingDiscount = 0;
                                                objResponseData.RemainingTaxAmount = 0;
                                                objResponseData.TotalAmountPaid = objInvoice.TotalAmountPaid;
                                                objResponseData.IsSplitPayment = objInvoice.IsSplitPayment;
                                                objResponseData.PaymentDetails = objPaymentDetails;

                                                objResponseData.OpenOrderID = objAchTransactionInvoiceRequest.InvoiceDetails.OpenOrderID;
                                                objResponseData.PaidODAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidODAmount;
                                                objResponseData.PaidTaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidTaxAmount;
                                                objResponseData.PaidSubtotalAmount = objResponseData.PaidSubtotalAmount;

                                                // PaidItemAmount = split subtotal + paid tax − paid
                                                // order discount. Example: subtotal 30, tax 2.4 and
                                                // discount 3 give 29.4.
                                                objResponseData.PaidItemAmount = objResponseData.PaidSubtotalAmount + objResponseData.PaidTaxAmount - objResponseData.PaidODAmount;
                                                // RemainingSplitItemAmount = sum of all item amounts
                                                // − split subtotal paid now. Example: items
                                                // totalling 80 with 30 paid leave 50.
                                                objResponseData.RemainingSplitItemAmount = totalAmountOfItems - objResponseData.PaidSubtotalAmount;
                                                objACHInvoiceResponse.ResponseData = objResponseData;

                                            }
                                            else
                                            {
                                                // Authorization refused: the response is logged and
                                                // a failed result is returned. There is no commit,
                                                // so all database work above is rolled back when the
                                                // transaction is disposed.
                                                ErrorLogging.LogInfo("Authorize Transaction API Response:" + authorizationresponse);
                                                objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("AuthorizedTransactionFailed", beforeencryptresponse);
                                                objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                                                objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                                return objACHInvoiceResponse;
                                            }
                                        }
                                        else
                                        {
                                            // Verification returned a result other than the
                                            // accepted value. It is logged and the method returns
                                            // GiactVerificationFailed, again without committing.
                                            ErrorLogging.LogInfo("Giact API Response:" + objGverifyResponse.VerificationResponse);
                                            objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("GiactVerificationFailed", beforeencryptresponse);
                                            objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                                            objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                            return objACHInvoiceResponse;
                                        }
                                    }
                                    else
                                    {
                                        // Reached when verification produced no usable response.
                                        // This uses the same message as the exception paths.
                                        objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", beforeencryptresponse);
                                        objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                                        objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                        return objACHInvoiceResponse;
                                    }
                                }
                            }
                            else
                            {
                                // No matching merchant or user: nothing has been written yet, and
                                // the method returns invalidUser.
                                objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("invalidUser", beforeencryptresponse);
                                objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                                return objACHInvoiceResponse;
                            }
                            // The only commit. It is reached only after the success path has
                            // finished building ResponseData.
                            dbTransaction.Commit();
                        }
                        catch (Exception Ex)
                        {
                            // Any exception after the transaction starts is logged and rolled
                            // back. The caller gets the generic
                            // InvoiceNotGeneratedACHPaymentFailed message, even if the debit was
                            // already authorized.
                            ErrorLogging.LogError(Ex);
                            dbTransaction.Rollback();
                            objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                            objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", beforeencryptresponse);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures from creating the context or beginning the transaction. These
                // get the same failed response, with no transaction to undo.
                ErrorLogging.LogError(ex);
                objACHInvoiceResponse.Status = GenericHandler.GetResourceValue("Failed", beforeencryptresponse);
                objACHInvoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                objACHInvoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", beforeencryptresponse);
            }
            // On success this is the populated response. After a caught exception it carries only
            // Status, StatusCode and Message, with no ResponseData.
            return objACHInvoiceResponse;
        }
    }
}
