/*
 * Records one partial ACH (bank account) payment against an existing invoice and returns the
 * updated invoice with its full payment history. It finds the invoice by number and totals earlier
 * successful, non-refund payments, stopping if that total already covers the invoice. It then
 * resolves the paying merchant, builds a shortened receipt link, verifies the bank account and
 * authorizes the charge. Only after the charge is authorized does it write to the database: item,
 * split, modifier, discount and tax rows, a new payment row, and the invoice's new paid total and
 * status. Each failure returns a localized status object, and any exception is logged and turned
 * into a generic split-payment failure.
 */
#region "Service Imports"
using MobileApp.Model;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ACHModel = ACHProfitStar.ModelAch;
using ACHPaymentBucket;
using woc = ProfitStarWOC;
using ACHProfitStar.DAL;
using ACHProfitStar.Service;
using GiactModel = GiactServices.Models;
#endregion
namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {
    /// <summary>
    /// Returns an ACHInvoiceResponse in every case and never throws from inside the try. Checks run
    /// in a fixed order: invoice exists, balance still due, merchant found, customer named, account
    /// verified, charge authorized. Each failed check sets Message, Status and StatusCode and
    /// returns. The database is written only after authorization succeeds, and the new totals are
    /// worked out from the previously paid sum plus the request's PaidAmount.
    /// </summary>
    public ACHInvoiceResponse PartialAchTransactionInvoice(GenerateInvoiceByACHRequest objAchTransactionInvoiceRequest)
        {
            ACHInvoiceResponse objGenerateInvoice = new ACHInvoiceResponse();
            // Response payload built up across the method; its PaidSubtotalAmount grows with each
            // split saved in the item loop and is read again at the end to work out the paid item
            // amount and the remaining split amount.
            ACHInvoiceResponseData objInvoiceRespoData = new ACHInvoiceResponseData();
            MerchantInfo objMerInfo = new MerchantInfo();
            GiactModel.GverifyRequest GverifyRequest = new GiactModel.GverifyRequest();
            ACHModel.AuthorizeTransactionReq objAuthorizeTransactionRequest = new ACHModel.AuthorizeTransactionReq();
            ACHModel.AuthorizeTransactionResponse objAuthorizeTransactionResponse = new ACHModel.AuthorizeTransactionResponse();
            // A single split entity shared by the whole item loop; the second split pass uses its
            // SplitID to find the split row saved for the current item.
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            MobilePaymentDetail objPaymentDetail = new MobilePaymentDetail();
            List<PaymentDetail> paymentList = new List<PaymentDetail>();
            // Running total of the stored Amount of every matched invoice item, later compared
            // with the paid split subtotal to give RemainingSplitItemAmount.
            double totalSplitAmount = 0;
            string invoiceNumberStr = string.Empty;
            string receiptNumber = string.Empty;
            string UserLanguage = string.Empty;
            // Id the charge is booked under: the parent's id for a sub-user, otherwise the user's
            // own id.
            int merchantUserid = 0;
            // Comma-separated lists of saved item ids and split ids, such as "12,15", stored on
            // the payment row and parsed again when payment history is rebuilt.
            string itemId = string.Empty;
            string splitID = string.Empty;
            string shortedreceiptUrl = string.Empty;
            string receiptUrl = string.Empty;
            string rebrandURL = string.Empty;
            // Logs the incoming invoice details as JSON before the try block, so an exception
            // while serializing here reaches the caller instead of the catch below.
            Utility.ErrorLogging.LogInfo("Generate Invoice By ACH Request:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(objAchTransactionInvoiceRequest.InvoiceDetails));
            try
            {
                // All reads and writes go through this one context, which is disposed when the
                // block ends; the helper calls further down that receive Connection use the same
                // context.
                using (MobileApp_Entities Connection = new MobileApp_Entities())
                {
                    // FirstOrDefault yields null when no invoice has the requested number, which
                    // leads to the InvalidInvoiceNumber response further down.
                    InvoiceDetails objInvoiceDetails = Connection.InvoiceDetails.Where(x => x.InvoiceNumber == objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber).FirstOrDefault();
                    if (objInvoiceDetails != null)
                    {
                        objInvoiceDetails.Id = objInvoiceDetails.Id;
                        // invoiceNumberStr is the order number used to total earlier payments and,
                        // later, to tag the new payment row and reload the invoice.
                        if (!String.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber))
                        {
                            invoiceNumberStr = objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber;
                        }
                        // Amount already paid before this request: PaidAmount summed over payment
                        // rows for this order whose status contains "success" and whose tender
                        // type does not contain "refund". Example: rows of 30 (success), 20
                        // (success) and 10 (refund tender) give 50.
                        var paidAmount = Convert.ToDouble(Connection.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceNumberStr && x.PaymentStatus.Contains("success") && !x.TenderType.Contains("refund")).Sum(x => x.PaidAmount));
                       
                        // Continues only while a balance is still due. With 50 paid on a total of
                        // 120 it proceeds; with 120 paid it returns PaymentCompleted.
                        if (paidAmount < objInvoiceDetails.TotalAmount)
                        {
                            // Looks up the logged-in user's merchant record through the stored
                            // procedure and keeps the first row; no row means the invalidUser
                            // response.
                            var paymentInfoByMerchantId = Connection.usp_MultipleMobileMerchantIdByEmailId(objAchTransactionInvoiceRequest.LoggedInUserName, objAchTransactionInvoiceRequest.ParentUserId).FirstOrDefault();

                            if (!object.Equals(paymentInfoByMerchantId, null))
                            {
                                // From here on, resource messages use this user's language; the
                                // earlier failure branches look up their messages with an empty
                                // language string.
                                UserLanguage = objDLDetails.GetUserLanguage(Convert.ToInt32(paymentInfoByMerchantId.UserId), Convert.ToBoolean(paymentInfoByMerchantId.IsSubUser));

                                //Check receipt number is added or not
                                if (string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.ReceiptNumber))
                                {
                                    // Uses a generated six-digit value when the request has no
                                    // receipt number, so every payment row gets one.
                                    receiptNumber = objDLDetails.Get6Digits();
                                }
                                else
                                {
                                    receiptNumber = objAchTransactionInvoiceRequest.InvoiceDetails.ReceiptNumber;
                                }

                                // Short URL code added
                                receiptUrl = ConfigurationManager.AppSettings["MobileReciptURL"];
                                // The receipt number is Base64-encoded from its UTF-8 bytes and
                                // appended to the configured receipt URL base; that full URL is
                                // what gets shortened.
                                string encodedstring = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(receiptNumber));
                                shortedreceiptUrl = receiptUrl + encodedstring;
                                // Runs the async shortening call on the thread pool and blocks
                                // until it finishes; a failure surfaces as an exception that the
                                // outer catch handles. This happens before the customer-name
                                // check, so the link is requested even when that check later
                                // fails.
                                var realURL = Task.Run(async () => await Utility.GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl)); realURL.Wait();
                                rebrandURL = realURL.Result.shortUrl;
                              invoiceNumberStr = objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber;

                                // A sub-user's payments are booked under the parent merchant. The
                                // sub-user's own id is still recorded, as EmployeeId on the charge
                                // and as CreatedOn on the payment row.
                                if (Convert.ToBoolean(paymentInfoByMerchantId.IsSubUser))
                                {
                                    merchantUserid = Convert.ToInt32(paymentInfoByMerchantId.Parent_UserId);
                                }
                                else
                                {
                                    // A missing UserId becomes 0.
                                    merchantUserid = paymentInfoByMerchantId.UserId ?? 0;
                                }
                                // Merchant details feed the business name for business-checking
                                // charges, the time zone used for the issue date, and the
                                // MerchantInfo in the response.
                                objMerInfo = objDLDetails.GetMerchantDetails(merchantUserid, false);
                                Utility.ErrorLogging.LogInfo("Generate Invoice Merchant Info :" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(objMerInfo));
                                // Rejects only when first and last name are both empty; either one
                                // on its own is enough to go on.
                                if (string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.FirstName) && string.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.LastName))
                                {
                                    objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("EmptyFirstName", UserLanguage);
                                    objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed;
                                    objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                                    return objGenerateInvoice;
                                }
                                // With no account type in the request, none of the branches below
                                // run. Account type, business flag and customer names then stay
                                // unset on both the charge and the verification request.
                                if (!String.IsNullOrEmpty(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType))
                                {
                                    // Contains is a substring test, and savings is checked first.
                                    // A value containing both the savings and the
                                    // business-checking text therefore maps to savings.
                                    if (objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType.Contains(Utility.MobileAppStaticValue.Saving))
                                    {
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.AccountType = Utility.MobileAppStaticValue.Saving;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = false;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.FirstName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.FirstName;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.LastName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.LastName;
                                        GverifyRequest.AccountType = Utility.MobileAppStaticValue.Saving;
                                    }
                                    else if (objAchTransactionInvoiceRequest.AchTransactionRequest.AccountType.Contains(Utility.MobileAppStaticValue.BusinessChecking))
                                    {
                                        // Business checking goes out as a checking account flagged
                                        // as a business payment, with BusinessName taken from the
                                        // merchant record, not from the customer.
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.AccountType = Utility.MobileAppStaticValue.Checking;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = true;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.BusinessName = objMerInfo.MerchantName;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.FirstName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.FirstName;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.LastName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.LastName;
                                        GverifyRequest.AccountType = Utility.MobileAppStaticValue.Checking;
                                    }
                                    else
                                    {
                                        // Every other account type is treated as personal
                                        // checking.
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.AccountType = Utility.MobileAppStaticValue.Checking;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.IsBusinessPayment = false;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.FirstName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.FirstName;
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.LastName = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.LastName;
                                        GverifyRequest.AccountType = Utility.MobileAppStaticValue.Checking;
                                    }
                                }
                                // Account and routing numbers are sent encrypted with EncryptACH;
                                // the verification request below encrypts the same raw values
                                // again for its own use.
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.AccountNumber = Utility.EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber);
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.RoutingNumber = Utility.EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber);
                                // DeviceType is copied only when present, so an empty value leaves
                                // the request's default in place.
                                if (!String.IsNullOrEmpty(objAchTransactionInvoiceRequest.InvoiceDetails.DeviceType))
                                {
                                    objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.DeviceType = objAchTransactionInvoiceRequest.InvoiceDetails.DeviceType;
                                }
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.BillingPhone = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.MobileNumber;
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.EmailAddress = objAchTransactionInvoiceRequest.InvoiceDetails.CustomerInfo.EmailId;
                                // Fixed transaction attributes: retail industry, ACH settlement,
                                // internet origin and a sale operation.
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.IndustryType = Utility.MobileAppStaticValue.Retail;
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.SettlementType = Utility.MobileAppStaticValue.Ach;
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.PaymentOrigin = Utility.MobileAppStaticValue.Internet;
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.OperationType = Utility.MobileAppStaticValue.Sale;
                                // The amount charged is this payment's PaidAmount, not the invoice
                                // total. For example, paying 40 on a 120 invoice charges 40.
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.TotalAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                objAuthorizeTransactionRequest.AuthorizeTransactionData.UserId = merchantUserid;
                                // Only sub-users get an EmployeeId, and it is the sub-user's own
                                // UserId (0 when missing).
                                if (paymentInfoByMerchantId.IsSubUser == true)
                                {
                                    objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.EmployeeId = paymentInfoByMerchantId.UserId ?? 0;
                                }

                                // Only bank-account verification is turned on; identity and
                                // authentication checks are off and no customer information is
                                // sent.
                                GverifyRequest.GVerifyEnabled = true;
                                GverifyRequest.GIdentifyEnabled = false;
                                GverifyRequest.GAuthenticateEnabled = false;
                                GverifyRequest.AccountNumber = Utility.EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber);
                                GverifyRequest.RoutingNumber = Utility.EncryptManager.EncryptACH(objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber);
                                // The verification amount comes from the ACH request's
                                // ChequeAmount, while the charge above uses the invoice details'
                                // PaidAmount; the two fields are read separately.
                                GverifyRequest.CheckAmount = objAchTransactionInvoiceRequest.AchTransactionRequest.ChequeAmount;
                                // Credentials come from class fields, and the verification is tied
                                // to the same merchant id the charge uses.
                                GverifyRequest.UserName = giactUserName;
                                GverifyRequest.Password = giactPassword;
                                GverifyRequest.UserId = merchantUserid;
                                GverifyRequest.objGiactCustomerInformation = null;
                                GiactServices.Giact objGiactProcessor = new GiactServices.Giact();
                                ACHProfitStar.DAL.DLDetails dLDetails = new ACHProfitStar.DAL.DLDetails();
                                // Verification runs synchronously and must pass before any charge
                                // is attempted.
                                GiactModel.GverifyResponse GverifyResponse = objGiactProcessor.GetgVerifyDetails(GverifyRequest);

                                // Passes only when the response exists and its lower-cased
                                // VerificationResponse equals the configured constant exactly, so
                                // it can match only if that constant is lower case. Any other
                                // result goes to the GiactVerificationFailed branch.
                                if (GverifyResponse != null && GverifyResponse.VerificationResponse != null && GverifyResponse.VerificationResponse.ToLower() == Utility.MobileAppStaticValue.VerificationResponse)
                                {
                                        // Carries the verification id into the charge request so
                                        // the charge is linked to the check that approved it.
                                        objAuthorizeTransactionRequest.AuthorizeTransactionData.TransactionData.GiactId = GverifyResponse.GiactId;
                                        // Authorization happens before any database change, so a
                                        // declined charge leaves the invoice and all item rows
                                        // untouched.
                                        objAuthorizeTransactionResponse = dLDetails.AuthorizeTransaction(objAuthorizeTransactionRequest);
                                        if (objAuthorizeTransactionResponse.Success)
                                        {
                                            // Each order-level discount becomes a new row tied to
                                            // the invoice and is saved on its own; nothing is
                                            // matched or deleted first, so sending the same
                                            // discounts again adds duplicates.
                                            if (objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts != null)
                                            {
                                                foreach (OrderDiscount orderDiscount in objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts)
                                                {
                                                    MobileOrderDiscount objOrderdiscount = new MobileOrderDiscount();
                                                    objOrderdiscount.Discount = orderDiscount.Discount;
                                                    objOrderdiscount.Price = orderDiscount.Price;
                                                    objOrderdiscount.InvoiceId = objInvoiceDetails.Id;
                                                    objOrderdiscount.amount = orderDiscount.Amount;
                                                    objOrderdiscount.dollarOrPercent = orderDiscount.DollarOrPercent;
                                                    objOrderdiscount.CustomDiscount = orderDiscount.CustomDiscount;
                                                    Connection.MobileOrderDiscount.Add(objOrderdiscount);
                                                    // SaveChanges runs once per row here and throughout
                                                    // the method, and each call commits by itself.
                                                    Connection.SaveChanges();
                                                }
                                            }
                                            // Processes each requested item against its stored
                                            // row. Items with no stored row for this invoice are
                                            // skipped entirely, along with their modifiers,
                                            // discounts, taxes and splits.
                                            if (objAchTransactionInvoiceRequest.InvoiceDetails.Items != null)
                                            {
                                                foreach (Items invoice in objAchTransactionInvoiceRequest.InvoiceDetails.Items)
                                                {
                                                    // An item row is matched on both invoice id and item
                                                    // id, so the same item id on another invoice is
                                                    // never touched.
                                                    MobileItemsDetails objitemdetails = Connection.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == invoice.ItemId).FirstOrDefault();
                                                    if (objitemdetails != null)
                                                    {
                                                        objitemdetails.InvoiceId = objInvoiceDetails.Id;
                                                        objitemdetails.ItemName = (invoice.ItemName == null) ? string.Empty : invoice.ItemName;
                                                        objitemdetails.Category = (invoice.Category == null) ? string.Empty : invoice.Category;
                                                        objitemdetails.IsInventoryItem = objitemdetails.IsInventoryItem;
                                                        objitemdetails.InventoryID = objitemdetails.InventoryID;
                                                        objitemdetails.Quantity = objitemdetails.Quantity;
                                                        objitemdetails.LeftQuantityAfterRefund = objitemdetails.LeftQuantityAfterRefund;
                                                        // Null amounts from the request are stored as 0.
                                                        // Quantity and inventory fields keep their stored
                                                        // values instead of being taken from the request.
                                                        objitemdetails.Amount = (invoice.Amount == null) ? 0 : invoice.Amount;
                                                        objitemdetails.FoodAmount = (invoice.FoodAmount == null) ? 0 : invoice.FoodAmount;
                                                        objitemdetails.ItemTaxAmount = (invoice.ItemTaxAmount == null) ? 0 : invoice.ItemTaxAmount;
                                                        objitemdetails.IsActive = true;
                                                        // CreatedDate is reset to the current UTC time every
                                                        // time the item is updated by a payment.
                                                        objitemdetails.CreatedDate = DateTime.UtcNow;
                                                        objitemdetails.Discount = Convert.ToDecimal((invoice.Discount == null) ? 0 : invoice.Discount);
                                                        objitemdetails.ItemODAmount = (invoice.ItemODAmount == null) ? 0 : invoice.ItemODAmount;
                                                        // Saved before the split lookup below, which
                                                        // re-reads this item.
                                                        Connection.SaveChanges();

                                                        // Only positive item ids go into the list. Items 12
                                                        // and 15 give "12" after the first and "12,15" after
                                                        // the second.
                                                        if (objitemdetails.ItemId > 0)
                                                        {
                                                            if (string.IsNullOrEmpty(itemId))
                                                            {
                                                                itemId = itemId + objitemdetails.ItemId;
                                                            }
                                                            else
                                                            {
                                                                itemId = itemId + "," + objitemdetails.ItemId;
                                                            }
                                                        }

                                                        // Adds the stored amount just written; a null counts
                                                        // as 0.
                                                        totalSplitAmount += objitemdetails.Amount ?? 0;

                                                        // Split handling only runs when the request carries
                                                        // split items.
                                                        if (objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems != null)
                                                        {
                                                            // Re-reads the item saved above by the same invoice
                                                            // and item id; the split values below are worked out
                                                            // from this row.
                                                            MobileItemsDetails itemDetails = Connection.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId).FirstOrDefault();
                                                            foreach (SplitItems splitInvoice in objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems)
                                                            {
                                                                // Split lines are tied to the item by name alone,
                                                                // and only the first matching split is used because
                                                                // of the break below. A split whose name matches no
                                                                // stored item is never saved in this pass.
                                                                if (splitInvoice.ItemName == itemDetails.ItemName)
                                                                {
                                                                    splitItemDetails.ItemID = itemDetails.ItemId;
                                                                    splitItemDetails.ItemName = splitInvoice.ItemName;
                                                                    splitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                                                    splitItemDetails.PaidAmount = splitInvoice.Amount;
                                                                    splitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                                    splitItemDetails.PaidDiscount = splitInvoice.Discount;
                                                                    splitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                                    splitItemDetails.InvoiceId = objitemdetails.InvoiceId;
                                                                    splitItemDetails.Category = splitInvoice.Category;
                                                                    splitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                                                    splitItemDetails.InventoryID = itemDetails.InventoryID;
                                                                    // Quantity still refundable on the new split starts
                                                                    // at the paid quantity, or 0 when the request gives
                                                                    // none.
                                                                    splitItemDetails.LeftQuantityAfterRefund = (splitInvoice.Quantity == null) ? 0 : splitInvoice.Quantity;
                                                                    splitItemDetails.IsRefunded = false;
                                                                    splitItemDetails.IsInventoryItem = itemDetails.IsInventoryItem;
                                                                    // The order-level paid OD and tax amounts from the
                                                                    // request are copied onto every split saved in this
                                                                    // payment.
                                                                    splitItemDetails.PaidODAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.PaidODAmount);
                                                                    splitItemDetails.PaidTaxAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.PaidTaxAmount);
                                                                    // After SaveChanges the new split's SplitID is read
                                                                    // back and written onto the request's split item, so
                                                                    // the response and the payment row both carry it.
                                                                    Connection.MobileItemSplitDetails.Add(splitItemDetails);
                                                                    Connection.SaveChanges();
                                                                    splitInvoice.ItemID = itemDetails.ItemId;
                                                                    splitInvoice.SplitID = splitItemDetails.SplitID;
                                                                    // Remainders after this split are the stored value
                                                                    // minus the split's value. A stored null gives 0,
                                                                    // and a null split value also gives 0. Example:
                                                                    // quantity 5 with 2 paid leaves 3; amount 30 with 12
                                                                    // paid leaves 18.
                                                                    splitInvoice.LeftQuantityAfterSplit = ((itemDetails.Quantity == null) ? 0 : itemDetails.Quantity - splitInvoice.Quantity) ?? 0;
                                                                    splitInvoice.LeftAmountAfterSplit = ((itemDetails.Amount == null) ? 0 : itemDetails.Amount - splitInvoice.Amount) ?? 0;
                                                                    splitInvoice.RemainingItemDiscount = ((itemDetails.Discount == null) ? 0 : Convert.ToDouble(itemDetails.Discount) - splitInvoice.Discount) ?? 0;
                                                                    splitInvoice.RemainingItemTaxAmount = ((itemDetails.ItemTaxAmount == null) ? 0 : itemDetails.ItemTaxAmount - splitInvoice.ItemTaxAmount) ?? 0;
                                                                    splitInvoice.RemainingItemODAmount = ((itemDetails.ItemODAmount == null) ? 0 : itemDetails.ItemODAmount - splitInvoice.ItemODAmount) ?? 0;
                                                                    // Uses the remainder when it is not zero, otherwise
                                                                    // the item's full stored quantity. Paying all 2 of 2
                                                                    // gives a remainder of 0, so the item reports 2.
                                                                    invoice.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : itemDetails.Quantity ?? 0;
                                                                    invoice.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                                    invoice.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                                    // Paid subtotal across all splits in this payment.
                                                                    // Splits of 12 and 13 give 25, with a null paid
                                                                    // amount counting as 0.
                                                                    objInvoiceRespoData.PaidSubtotalAmount = objInvoiceRespoData.PaidSubtotalAmount + (splitItemDetails.PaidAmount ?? 0);
                                                                    // Split ids build the same kind of comma list as
                                                                    // item ids, for example "7,9", which is parsed again
                                                                    // when payment history is rebuilt.
                                                                    if (splitInvoice.SplitID > 0)
                                                                    {
                                                                        if (string.IsNullOrEmpty(splitID))
                                                                        {
                                                                            splitID = splitID + splitInvoice.SplitID;
                                                                        }
                                                                        else
                                                                        {
                                                                            splitID = splitID + "," + splitInvoice.SplitID;
                                                                        }
                                                                    }
                                                                    // Stops after the first split matching this item's
                                                                    // name, so at most one split row is saved per item
                                                                    // per payment.
                                                                    break;
                                                                }
                                                            }
                                                        }
                                                        // Modifiers are updated only where a row already
                                                        // exists for this invoice, item and modifier text;
                                                        // unmatched modifiers are ignored and never
                                                        // inserted.
                                                        if (invoice.Modifiers != null)
                                                        {
                                                            foreach (ItemModifier orderModifier in invoice.Modifiers)
                                                            {
                                                                MobileItemModifier objmodifier = Connection.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.Modifier == orderModifier.Modifier).FirstOrDefault();
                                                                if (objmodifier != null)
                                                                {
                                                                    objmodifier.ModifierID = orderModifier.ModifierID;
                                                                    objmodifier.Price = orderModifier.Price;
                                                                    objmodifier.Modifier = orderModifier.Modifier;
                                                                    objmodifier.ItemId = objitemdetails.ItemId;
                                                                    objmodifier.Quantity = orderModifier.Quantity;
                                                                    objmodifier.InvoiceId = objInvoiceDetails.Id;
                                                                    Connection.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                        // Item discounts follow the same rule, matched on
                                                        // invoice, item and discount value; a request
                                                        // discount with no stored row is dropped.
                                                        if (invoice.ItemDiscounts != null)
                                                        {
                                                            foreach (ItemDiscount itemdiscount in invoice.ItemDiscounts)
                                                            {
                                                                MobileItemDiscount objitemDiscount = Connection.MobileItemDiscount.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.Discount == itemdiscount.Discount).FirstOrDefault();
                                                                if (objitemDiscount != null)
                                                                {
                                                                    objitemDiscount.Discount = itemdiscount.Discount;
                                                                    objitemDiscount.Price = itemdiscount.Price;
                                                                    objitemDiscount.ItemId = objitemdetails.ItemId;
                                                                    objitemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                                    objitemDiscount.amount = itemdiscount.Amount;
                                                                    objitemDiscount.dollarOrPercent = itemdiscount.DollarOrPercent;
                                                                    objitemDiscount.CustomDiscount = itemdiscount.CustomDiscount;
                                                                    Connection.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                        // Item taxes are matched on invoice, item and TaxId
                                                        // and are only updated, never added; a matched tax
                                                        // is marked active again.
                                                        if (invoice.ItemTax != null)
                                                        {
                                                            foreach (ItemTax itemTax in invoice.ItemTax)
                                                            {
                                                                MobileItemTaxInvoice objTaxDetail = Connection.MobileItemTaxInvoice.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.TaxId == itemTax.TaxId).FirstOrDefault();
                                                                if (objTaxDetail != null)
                                                                {
                                                                    objTaxDetail.TaxId = itemTax.TaxId;
                                                                    objTaxDetail.TaxName = itemTax.TaxName;
                                                                    objTaxDetail.TaxValue = itemTax.TaxValue;
                                                                    objTaxDetail.ItemId = objitemdetails.ItemId;
                                                                    objTaxDetail.IsActive = true;
                                                                    objTaxDetail.InvoiceId = objInvoiceDetails.Id;
                                                                    objTaxDetail.Percentage = itemTax.Percentage;
                                                                    Connection.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                        // Second pass over the split items. It fills request
                                                        // nulls with defaults, then attaches modifiers,
                                                        // discounts and taxes to the split row saved for
                                                        // this item.
                                                        if (objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems != null)
                                                        {
                                                            foreach (SplitItems splitInvoice in objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems)
                                                            {
                                                                // The lookup needs item id, item name and the
                                                                // SplitID of the split saved most recently in the
                                                                // first pass. Only that one saved split can match;
                                                                // for other split items the result is null and no
                                                                // child rows are added.
                                                                MobileItemSplitDetails objitemSplitDetails = Connection.MobileItemSplitDetails.Where(x => x.ItemID == objitemdetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                                if (splitInvoice != null)
                                                                {
                                                                    splitInvoice.ItemID = invoice.ItemId;
                                                                    splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                    splitInvoice.Category = (splitInvoice.Category == null) ? string.Empty : splitInvoice.Category;
                                                                    splitInvoice.ItemName = (splitInvoice.ItemName == null) ? string.Empty : splitInvoice.ItemName;
                                                                    splitInvoice.Quantity = (splitInvoice.Quantity == null) ? 0 : splitInvoice.Quantity;
                                                                    // Refundable quantity on the returned split item is
                                                                    // set from the parent item's quantity in the
                                                                    // request, or 0 when that is null.
                                                                    splitInvoice.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                                                    splitInvoice.Amount = (splitInvoice.Amount == null) ? 0 : splitInvoice.Amount;
                                                                    splitInvoice.FoodAmount = (splitInvoice.FoodAmount == null) ? 0 : splitInvoice.FoodAmount;
                                                                    splitInvoice.ItemTaxAmount = (splitInvoice.ItemTaxAmount == null) ? 0 : splitInvoice.ItemTaxAmount;
                                                                    splitInvoice.Discount = (splitInvoice.Discount == null) ? 0 : splitInvoice.Discount;
                                                                    splitInvoice.ItemODAmount = (splitInvoice.ItemODAmount == null) ? 0 : splitInvoice.ItemODAmount;
                                                                    splitInvoice.IsRefunded = false;
                                                                    #region Add Split Item Modifier,Discount and Tax
                                                                    // Child rows for the split are inserted only when
                                                                    // the saved split row was found, and each is tagged
                                                                    // with that row's SplitID.
                                                                    if (objitemSplitDetails != null)
                                                                    {
                                                                        if (splitInvoice.Modifiers != null)
                                                                        {
                                                                            foreach (ItemModifier orderModifier in splitInvoice.Modifiers)
                                                                            {
                                                                                // Split modifiers are always inserted as new rows,
                                                                                // unlike item modifiers above, which are only
                                                                                // updated.
                                                                                MobileSplitItemModifier objSplitItemdmodifier = new MobileSplitItemModifier();
                                                                                objSplitItemdmodifier.ModifierID = orderModifier.ModifierID;
                                                                                objSplitItemdmodifier.Price = orderModifier.Price;
                                                                                objSplitItemdmodifier.Modifier = orderModifier.Modifier;
                                                                                objSplitItemdmodifier.ItemId = objitemdetails.ItemId;
                                                                                objSplitItemdmodifier.Quantity = orderModifier.Quantity;
                                                                                objSplitItemdmodifier.InvoiceId = objInvoiceDetails.Id;
                                                                                objSplitItemdmodifier.SplitID = objitemSplitDetails.SplitID;
                                                                                Connection.MobileSplitItemModifier.Add(objSplitItemdmodifier);
                                                                                Connection.SaveChanges();
                                                                            }
                                                                        }
                                                                        if (splitInvoice.ItemDiscounts != null)
                                                                        {
                                                                            foreach (ItemDiscount itemdiscount in splitInvoice.ItemDiscounts)
                                                                            {
                                                                                // Split discounts are inserted as new rows carrying
                                                                                // the split's id alongside the invoice and item ids.
                                                                                MobileSplitItemDiscount objSplitItemDiscount = new MobileSplitItemDiscount();
                                                                                objSplitItemDiscount.Discount = itemdiscount.Discount;
                                                                                objSplitItemDiscount.Price = itemdiscount.Price;
                                                                                objSplitItemDiscount.ItemID = objitemdetails.ItemId;
                                                                                objSplitItemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                                                objSplitItemDiscount.Amount = itemdiscount.Amount;
                                                                                objSplitItemDiscount.dollarOrPercent = itemdiscount.DollarOrPercent;
                                                                                objSplitItemDiscount.SplitID = objitemSplitDetails.SplitID;
                                                                                Connection.MobileSplitItemDiscount.Add(objSplitItemDiscount);
                                                                                Connection.SaveChanges();
                                                                            }
                                                                        }
                                                                        if (splitInvoice.ItemTax != null)
                                                                        {
                                                                            foreach (ItemTax itemTax in splitInvoice.ItemTax)
                                                                            {
                                                                                MobileSplitItemTaxInvoice objSplitItemTax = new MobileSplitItemTaxInvoice();
                                                                                objSplitItemTax.TaxID = itemTax.TaxId;
                                                                                objSplitItemTax.TaxName = itemTax.TaxName;
                                                                                // TaxValue is converted to double for the split tax
                                                                                // table.
                                                                                objSplitItemTax.TaxValue = Convert.ToDouble(itemTax.TaxValue);
                                                                                objSplitItemTax.ItemId = objitemdetails.ItemId;
                                                                                objSplitItemTax.IsActive = true;
                                                                                objSplitItemTax.InvoiceId = objInvoiceDetails.Id;
                                                                                objSplitItemTax.Percentage = itemTax.Percentage;
                                                                                objSplitItemTax.SplitID = objitemSplitDetails.SplitID;
                                                                                Connection.MobileSplitItemTaxInvoice.Add(objSplitItemTax);
                                                                                Connection.SaveChanges();
                                                                            }
                                                                        }
                                                                    }
                                                                    #endregion
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Once all items are handled, the invoice's discount,
                                            // tax, tip, tender and change are replaced with this
                                            // request's values.
                                            objInvoiceDetails.Discount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.Discount);
                                            objInvoiceDetails.TaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TaxAmount;
                                            objInvoiceDetails.TipAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount;
                                            objInvoiceDetails.AmountChanges = objAchTransactionInvoiceRequest.InvoiceDetails.AmountChanges;
                                            objInvoiceDetails.AmountTender = objAchTransactionInvoiceRequest.InvoiceDetails.AmountTender;
                                            // New paid total is the earlier total plus this
                                            // payment. For example, 50 already paid plus 40 now
                                            // gives 90.
                                            objInvoiceDetails.PaidAmount = Convert.ToDecimal(paidAmount) + Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                            // The invoice total is replaced by the total sent in
                                            // this request.
                                            objInvoiceDetails.TotalAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.TotalAmount);
                                            // ActualTotalAmount changes only when the request
                                            // gives a non-null, non-zero value; otherwise the
                                            // stored value stays.
                                            if (objAchTransactionInvoiceRequest.InvoiceDetails.ActualTotalAmount != null && objAchTransactionInvoiceRequest.InvoiceDetails.ActualTotalAmount != 0.0)
                                            {
                                                objInvoiceDetails.ActualTotalAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.ActualTotalAmount);
                                            }
                                            // PaymentMethod is used when present; otherwise the
                                            // request's PaymentMode is stored.
                                            objInvoiceDetails.PaymentMode = (objAchTransactionInvoiceRequest.InvoiceDetails.PaymentMethod == null) ? objAchTransactionInvoiceRequest.InvoiceDetails.PaymentMode : objAchTransactionInvoiceRequest.InvoiceDetails.PaymentMethod;

                                            // The payment row records this payment only. It stores
                                            // this payment's amount, receipt and short link, the
                                            // authorization id, and the item and split id lists
                                            // built above.
                                            objPaymentDetail.OrderNumber = invoiceNumberStr;
                                            objPaymentDetail.InvoiceDetailsId = objInvoiceDetails.Id;
                                            // Tender type is stored in lower case. The
                                            // earlier-payments query looks for the lower-case
                                            // substring "refund" in this field.
                                            objPaymentDetail.TenderType = objAchTransactionInvoiceRequest.InvoiceDetails.TenderType?.ToLower();
                                            objPaymentDetail.AmountTender = objAchTransactionInvoiceRequest.InvoiceDetails.AmountTender;
                                            objPaymentDetail.AmountChanges = objAchTransactionInvoiceRequest.InvoiceDetails.AmountChanges;
                                            objPaymentDetail.PaidAmount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                            objPaymentDetail.CreatedDate = DateTime.UtcNow; //partial payment
                                            // Links the payment to the authorization record
                                            // returned by AuthorizeTransaction.
                                            objPaymentDetail.ACHTransactionsInfoId = objAuthorizeTransactionResponse.Id; //partial payment
                                            objPaymentDetail.ReceiptNumber = receiptNumber;
                                            // Every payment made through this method is recorded
                                            // as a cheque payment with success status.
                                            objPaymentDetail.PaymentMode = Utility.MessageLog.Cheque.ToString();
                                            objPaymentDetail.PaymentStatus = Utility.MessageLog.Success.ToString();
                                            objPaymentDetail.TipAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TipAmount ?? 0;
                                            objPaymentDetail.OrderDiscount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.Discount);
                                            objPaymentDetail.TaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TaxAmount;
                                            objPaymentDetail.OrderType = objAchTransactionInvoiceRequest.InvoiceDetails.OrderType;
                                            objPaymentDetail.ItemIds = itemId;
                                            objPaymentDetail.SplitItemIds = splitID;
                                            // CreatedOn holds the acting user's id, which may be a
                                            // sub-user; Parent_UserID holds the resolved merchant
                                            // id.
                                            objPaymentDetail.CreatedOn = paymentInfoByMerchantId.UserId;
                                            objPaymentDetail.Parent_UserID = merchantUserid;
                                            objPaymentDetail.IsSubUser = Convert.ToBoolean(paymentInfoByMerchantId.IsSubUser);
                                            objPaymentDetail.ReceiptShortUrl = rebrandURL;

                                            // The payment row is saved before the invoice status
                                            // changes and before history is loaded, so
                                            // GetPaymentDetailByUSP below already includes this
                                            // payment.
                                            Connection.MobilePaymentDetail.Add(objPaymentDetail);
                                            Connection.SaveChanges();

                                            // Reloads the invoice by number. Within the same
                                            // context this returns the already tracked entity, so
                                            // the values set above are visible here.
                                            InvoiceDetails mobileInvoice = Connection.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                            // Issue date is shifted into the merchant's time zone
                                            // for the response only; the stored date is left as it
                                            // is.
                                            var localIssueDate = Utility.GenericHandler.ConvertTimeZone(Convert.ToDateTime(mobileInvoice.IssueDate), objMerInfo.MerchantTimeZone);
                                            mobileInvoice.TotalAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TotalAmount;
                                            // Recomputes the same paid total as above (earlier
                                            // paid plus this payment) from the double values.
                                            mobileInvoice.PaidAmount = Convert.ToDecimal(paidAmount + Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount));
                                            mobileInvoice.Discount = Convert.ToDecimal(objAchTransactionInvoiceRequest.InvoiceDetails.Discount);
                                            mobileInvoice.TaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.TaxAmount;
                                            // Parent_UserID comes from the stored procedure's
                                            // parent id, and a null becomes 0.
                                            mobileInvoice.Parent_UserID = Convert.ToInt32(paymentInfoByMerchantId.Parent_UserId);
                                            // Marked paid in full once the paid total reaches the
                                            // invoice total. With 90 paid on 120 the status is
                                            // Due; with 120 paid it becomes Success and
                                            // TotalAmountPaid is set to true.
                                            if (Convert.ToDouble(mobileInvoice.TotalAmount) <= Convert.ToDouble(mobileInvoice.PaidAmount))
                                            {
                                                mobileInvoice.PaymentStatus = Utility.MessageLog.Success.ToString();
                                                mobileInvoice.TotalAmountPaid = true;
                                            }
                                            else
                                            {
                                                mobileInvoice.PaymentStatus = Utility.MessageLog.Due.ToString();
                                                mobileInvoice.TotalAmountPaid = false;
                                            }
                                            Connection.SaveChanges();
                                            // The response returns the request's own item and
                                            // split collections, which the loops above changed in
                                            // place (split ids, remainders, paid OD and tax
                                            // amounts).
                                            objInvoiceRespoData.SplitItems = objAchTransactionInvoiceRequest.InvoiceDetails.SplitItems;
                                            objInvoiceRespoData.OrderDiscounts = objAchTransactionInvoiceRequest.InvoiceDetails.OrderDiscounts;
                                            objInvoiceRespoData.Items = objAchTransactionInvoiceRequest.InvoiceDetails.Items;
                                            objInvoiceRespoData.AmountChanges = (mobileInvoice.AmountChanges == null) ? 0 : mobileInvoice.AmountChanges;
                                            objInvoiceRespoData.TaxPercentage = (mobileInvoice.TaxPercentage == null) ? 0 : mobileInvoice.TaxPercentage;
                                            objInvoiceRespoData.TaxAmount = (mobileInvoice.TaxAmount == null) ? 0 : mobileInvoice.TaxAmount;
                                            objInvoiceRespoData.MerchantId = (mobileInvoice.MerchantId == null) ? string.Empty : mobileInvoice.MerchantId;
                                            objInvoiceRespoData.CustomerFirstName = (mobileInvoice.CustomerFirstName == null) ? string.Empty : mobileInvoice.CustomerFirstName;
                                            objInvoiceRespoData.CustomerLastName = (mobileInvoice.CustomerLastName == null) ? string.Empty : mobileInvoice.CustomerLastName;
                                            objInvoiceRespoData.CustomerMobileNumber = (mobileInvoice.CustomerMobileNumber == null) ? string.Empty : mobileInvoice.CustomerMobileNumber;
                                            objInvoiceRespoData.CustomerEmailId = (mobileInvoice.CustomerEmailId == null) ? string.Empty : mobileInvoice.CustomerEmailId;
                                            objInvoiceRespoData.SendVia = (mobileInvoice.SendVia == null) ? string.Empty : mobileInvoice.SendVia;
                                            objInvoiceRespoData.TotalAmount = (mobileInvoice.TotalAmount == null) ? 0 : mobileInvoice.TotalAmount;
                                            objInvoiceRespoData.ActualTotalAmount = (mobileInvoice.ActualTotalAmount == null) ? 0 : mobileInvoice.ActualTotalAmount;
                                            objInvoiceRespoData.SubTotalAmount = (mobileInvoice.SubTotalAmount == null) ? 0 : mobileInvoice.SubTotalAmount;
                                            objInvoiceRespoData.InvoiceNumber = (mobileInvoice.InvoiceNumber == null) ? string.Empty : mobileInvoice.InvoiceNumber;
                                            objInvoiceRespoData.PaymentStatus = (mobileInvoice.PaymentStatus == null) ? string.Empty : mobileInvoice.PaymentStatus;
                                            objInvoiceRespoData.UserId = mobileInvoice.UserId;
                                            // IssueDate is returned as a string of the
                                            // time-zone-adjusted value.
                                            objInvoiceRespoData.IssueDate = Convert.ToString(localIssueDate);
                                            objInvoiceRespoData.OpenOrderID = objAchTransactionInvoiceRequest.InvoiceDetails.OpenOrderID;
                                            objInvoiceRespoData.DueDate = Convert.ToDateTime(mobileInvoice.DueDate).ToShortDateString();
                                            objInvoiceRespoData.CompanyName = (mobileInvoice.CompanyName == null) ? string.Empty : mobileInvoice.CompanyName;
                                            objInvoiceRespoData.CountryCode = (mobileInvoice.CountryCode == null) ? string.Empty : mobileInvoice.CountryCode;
                                            objInvoiceRespoData.M_Language = (mobileInvoice.M_Language == null) ? string.Empty : mobileInvoice.M_Language;
                                            objInvoiceRespoData.TenderType = (mobileInvoice.TenderType == null) ? string.Empty : mobileInvoice.TenderType;
                                            objInvoiceRespoData.PaymentMode = (mobileInvoice.PaymentMode == null) ? string.Empty : mobileInvoice.PaymentMode;
                                            objInvoiceRespoData.TipAmount = (mobileInvoice.TipAmount == null) ? 0 : mobileInvoice.TipAmount;
                                            objInvoiceRespoData.ReceiptNumber = (mobileInvoice.RecieptNumber == null) ? string.Empty : mobileInvoice.RecieptNumber;
                                            objInvoiceRespoData.Latitude = (mobileInvoice.Latitude == null) ? string.Empty : mobileInvoice.Latitude;
                                            objInvoiceRespoData.Longitude = (mobileInvoice.Longitude == null) ? string.Empty : mobileInvoice.Longitude;
                                            objInvoiceRespoData.AmountTender = (mobileInvoice.AmountTender == null) ? 0 : mobileInvoice.AmountTender;
                                            objInvoiceRespoData.IsRefundedTip = mobileInvoice.IsRefundedTip;
                                            objInvoiceRespoData.Parent_InvoiceNumber = (mobileInvoice.Parent_InvoiceNumber == null) ? string.Empty : mobileInvoice.Parent_InvoiceNumber;
                                            objInvoiceRespoData.MerchantInfo = objMerInfo;
                                            // Only the last four characters of the raw account
                                            // number are returned. The number must have at least
                                            // four characters; a shorter one throws and ends in
                                            // the catch block.
                                            objInvoiceRespoData.ACCOUNT_NUMBER = objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber.Substring(objAchTransactionInvoiceRequest.AchTransactionRequest.AccountNumber.Length - 4, 4);
                                            objInvoiceRespoData.ROUTING_NUMBER = objAchTransactionInvoiceRequest.AchTransactionRequest.RoutingNumber;
                                            // ChequeAmount in the response is this payment's
                                            // amount, not the cumulative total.
                                            objInvoiceRespoData.ChequeAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount);
                                            objInvoiceRespoData.Discount = Convert.ToDouble(mobileInvoice.Discount);
                                            objInvoiceRespoData.TotalAmount = Convert.ToDouble(objAchTransactionInvoiceRequest.InvoiceDetails.TotalAmount);
                                            // Cumulative paid amount, for example 50 + 40 = 90.
                                            objInvoiceRespoData.PaidAmount = paidAmount + objAchTransactionInvoiceRequest.InvoiceDetails.PaidAmount;
                                            // Balance left is the request's total minus the
                                            // invoice's new paid total. For example, 120 - 90
                                            // gives 30; when the invoice total is null it reports
                                            // 0.
                                            objInvoiceRespoData.RemainingAmount = objInvoiceDetails.TotalAmount == null ? 0 : Convert.ToDouble(objInvoiceRespoData.TotalAmount) - Convert.ToDouble(mobileInvoice.PaidAmount);
                                            objInvoiceRespoData.TotalAmountPaid = objInvoiceDetails.TotalAmountPaid;
                                            objInvoiceRespoData.IsSplitPayment = objInvoiceDetails.IsSplitPayment;
                                            // Loads every payment recorded for this invoice,
                                            // including the one just saved, through the shared
                                            // context.
                                            paymentList = objDLDetails.GetPaymentDetailByUSP(objAchTransactionInvoiceRequest.InvoiceDetails.InvoiceNumber, Connection);
                                            objInvoiceRespoData.PaymentDetails = paymentList;

                                            // For each earlier or current payment that paid
                                            // splits, rebuilds its split lines and the sums of
                                            // paid tax, paid OD and paid subtotal from the stored
                                            // split rows.
                                            if (objInvoiceRespoData.PaymentDetails != null)
                                            {
                                                foreach (PaymentDetail item in objInvoiceRespoData.PaymentDetails)
                                                {
                                                    double? paidSubTotalAmount = 0.0;
                                                    double? paidTaxAmount = 0.0;
                                                    double? paidODAmount = 0.0;
                                                    // Payments with no split ids keep whatever sums the
                                                    // stored procedure returned and get no split list.
                                                    if (item.SplitItemIds != null && !string.IsNullOrEmpty(item.SplitItemIds))
                                                    {
                                                        string[] splitIDs = item.SplitItemIds.Split(',');
                                                        if (splitIDs.Length > 0)
                                                        {
                                                            List<SplitItems> splitDetails = new List<SplitItems>();
                                                            for (int i = 0; i < splitIDs.Length; i++)
                                                            {
                                                                // A piece that fails to parse becomes 0 and is
                                                                // looked up like any other id; a lookup that finds
                                                                // nothing is skipped.
                                                                if (!Int32.TryParse(splitIDs[i], out int splID)) { splID = 0; }
                                                                // Split rows are found by SplitID alone.
                                                                MobileItemSplitDetails objSplitPayment = Connection.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                                                if (objSplitPayment != null)
                                                                {
                                                                    // The parent item is looked up by ItemId only,
                                                                    // without the invoice id; its food amount, category,
                                                                    // inventory flags and refund state fill the split
                                                                    // line.
                                                                    MobileItemsDetails itemsDetails = Connection.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                                    SplitItems objSplitItems = new SplitItems
                                                                    {
                                                                        ItemID = objSplitPayment.ItemID,
                                                                        ItemName = objSplitPayment.ItemName,
                                                                        Amount = (objSplitPayment.PaidAmount == null) ? 0 : objSplitPayment.PaidAmount,
                                                                        FoodAmount = (itemsDetails.FoodAmount == null) ? 0 : itemsDetails.FoodAmount,
                                                                        Quantity = objSplitPayment.PaidQuantity,
                                                                        ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                        ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                        IsRefunded = itemsDetails.IsRefunded,
                                                                        IsInventoryItem = itemsDetails.IsInventoryItem,
                                                                        Category = (itemsDetails.Category == null) ? string.Empty : itemsDetails.Category,
                                                                        LeftQuantityAfterRefund = (itemsDetails.LeftQuantityAfterRefund == null) ? 0 : Convert.ToInt32(itemsDetails.LeftQuantityAfterRefund),
                                                                        Discount = objSplitPayment.PaidDiscount,
                                                                        Modifiers = objDLDetails.GetSplitItemModifiersByID(objSplitPayment.SplitID, objInvoiceDetails.Id, Connection),
                                                                        ItemDiscounts = objDLDetails.GetSplitItemDiscountByID(objSplitPayment.SplitID, objInvoiceDetails.Id, Connection),
                                                                        ItemTax = objDLDetails.GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, objInvoiceDetails.Id, Connection),
                                                                        LeftQuantityAfterSplit = ((itemsDetails.Quantity == null) ? 0 : itemsDetails.Quantity - objSplitPayment.PaidQuantity) ?? 0,
                                                                        SplitID = splID,
                                                                        PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                        PaidODAmount = objSplitPayment.PaidODAmount
                                                                    };
                                                                    splitDetails.Add(objSplitItems);
                                                                    // Sums use nullable doubles, so a single null value
                                                                    // makes that sum null. Two splits with tax 1.5 and
                                                                    // 0.5 give 2.0.
                                                                    paidTaxAmount = paidTaxAmount + objSplitPayment.PaidTaxAmount;
                                                                    paidODAmount = paidODAmount + objSplitPayment.PaidODAmount;
                                                                    paidSubTotalAmount = paidSubTotalAmount + objSplitItems.Amount;
                                                                }
                                                            }
                                                            //Discount and Taxes of all split items are summed in paidTaxAmount and paidODAmount variables
                                                            item.PaidODAmount = paidODAmount;
                                                            // Each payment's totals are replaced by the sums
                                                            // rebuilt from its split rows.
                                                            item.PaidTaxAmount = paidTaxAmount;
                                                            item.PaidSubtotalAmount = paidSubTotalAmount;
                                                            item.SplitItems = splitDetails;
                                                        }
                                                    }
                                                }
                                            }
                                            objInvoiceRespoData.MerchantInfo = objMerInfo;
                                            // The top-level paid OD and tax are this request's
                                            // values, not sums over the payment history.
                                            objInvoiceRespoData.PaidODAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidODAmount;
                                            objInvoiceRespoData.PaidTaxAmount = objAchTransactionInvoiceRequest.InvoiceDetails.PaidTaxAmount;
                                            objInvoiceRespoData.PaidSubtotalAmount = objInvoiceRespoData.PaidSubtotalAmount;
                                            // Paid item amount is subtotal plus tax minus OD. For
                                            // example, 25 + 2 - 3 = 24.
                                            objInvoiceRespoData.PaidItemAmount = objInvoiceRespoData.PaidSubtotalAmount + objInvoiceRespoData.PaidTaxAmount - objInvoiceRespoData.PaidODAmount;
                                            // Split amount still unpaid is the matched items'
                                            // total minus this payment's paid subtotal. For
                                            // example, 40 - 25 = 15.
                                            objInvoiceRespoData.RemainingSplitItemAmount = totalSplitAmount - objInvoiceRespoData.PaidSubtotalAmount;

                                            objGenerateInvoice.Message = "Transaction Approved Amount:" + Convert.ToString(objAchTransactionInvoiceRequest.InvoiceDetails.PaidODAmount);
                                            // Success is returned only on this path, after every
                                            // database write above has been saved.
                                            objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Success", UserLanguage);
                                            objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeSuccess.ToString();
                                            objGenerateInvoice.ResponseData = objInvoiceRespoData;
                                            return objGenerateInvoice;
                                        }
                                    else
                                    {
                                        // Authorization failed: the response is logged, nothing
                                        // has been written to the database, and
                                        // AuthorizedTransactionFailed is returned.
                                        Utility.ErrorLogging.LogInfo("Authorize Transaction API Response:" + objAuthorizeTransactionResponse);
                                        objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("AuthorizedTransactionFailed", UserLanguage);
                                        objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                                        objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                                        return objGenerateInvoice;
                                    }
                                }
                                else
                                {
                                    // Verification did not pass: the verification result is logged
                                    // and GiactVerificationFailed is returned before any charge is
                                    // attempted.
                                    Utility.ErrorLogging.LogInfo("Giact API Response:" + GverifyResponse.VerificationResponse);
                                    objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("GiactVerificationFailed", UserLanguage);
                                    objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                                    objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                                    return objGenerateInvoice;
                                }
                            }
                            else
                            {
                                // No merchant row was found for the logged-in user; control falls
                                // through to the shared return at the end.
                                objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                                objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed;
                                objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                            }
                        }
                        else
                        {
                            // The invoice is already paid in full by earlier successful payments,
                            // so no charge is made.
                            objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("PaymentCompleted", UserLanguage);
                            objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                            objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                        }
                    }
                    else
                    {
                        // No invoice has the requested number; this message is looked up with an
                        // empty language because the user's language is not yet known.
                        objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("InvalidInvoiceNumber", UserLanguage);
                        objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed;
                        objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("Failed", UserLanguage);
                    }
                }
                // Shared return for the invalid-user, fully-paid and unknown-invoice outcomes.
                return objGenerateInvoice;
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as a split-payment failure. Rows saved
                // before the exception remain, because each SaveChanges above commits separately.
                Utility.ErrorLogging.LogError(ex);
                objGenerateInvoice.Status = Utility.GenericHandler.GetResourceValue("SplitPaymentFailed", UserLanguage);
                objGenerateInvoice.StatusCode = Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                objGenerateInvoice.Message = Utility.GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", UserLanguage);
                return objGenerateInvoice;
            }
        }
    }
}
