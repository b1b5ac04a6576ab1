/*
 * Records one partial ACH check payment against an invoice that already exists and returns the
 * updated invoice, its payment history and receipt data. It loads the invoice by number, totals
 * the payments already marked successful, and stops when that total has reached the invoice total.
 * Otherwise it resolves the caller's merchant account (a sub-user is charged under the parent
 * user), builds an ACHRequest and sends it. Only on an approval does it update the item, modifier,
 * discount and tax rows, add split-item rows, add one MobilePaymentDetail row and recompute the
 * invoice's paid amount and status. It then rebuilds every payment's split items for the response
 * and hands the receipt to the mail methods. Every other outcome, including any exception, returns
 * a failed status with a localized message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using log4net;
using MobileApp.Model;
using MobileApp.Utility;
using Paradigm.DigitalGiftCard;
using System.Data.Entity.SqlServer;
using System.Web.Script.Serialization;
using System.Data.SqlClient;
using System.Data;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region "ACH"

        /// <summary>
        /// Partially generate the Invoice for mobile which is having invoice number.
        /// </summary>
        /// <param name="objGenrateInvoiceByACHRequest">It is having Invoice and user details.</param>
        /// <returns>Return Status and Message.</returns>
        public ACHInvoiceResponse PartialGenerateInvoiceByACH(GenerateInvoiceByACHRequest objGenrateInvoiceByACHRequest)
        {
            // The single response object. Every path writes Status, StatusCode and Message into
            // it, but ResponseData is attached only on the approved path just before its return.
            var invoiceResponse = new ACHInvoiceResponse();
            // Filled in two places. PaidSubtotalAmount grows inside the item loop, once for each
            // split row saved, and the remaining fields are set from the reloaded invoice after
            // the final save.
            var invoiceResponseData = new ACHInvoiceResponseData();
            MerchantInfo objMerchant = new MerchantInfo();
            // Stays empty unless a merchant is found. Then every field is set before it is sent to
            // the ACH server.
            ACHRequest ach = new ACHRequest();
            // The one payment row written for this charge. It is added only after the ACH server
            // approves, and it carries the comma-joined item and split ids built during the item
            // loop.
            MobilePaymentDetail achPayment = new MobilePaymentDetail();
            List<PaymentDetail> objpaymentdetails = new List<PaymentDetail>();
            // Created once, before the item loop, and passed to Add for every split match. After
            // each save it holds the SplitID of the latest split row written, and the second split
            // pass further down filters on that SplitID.
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            // Never filled by this method. It goes empty into PopulateMailerBody.
            var transactionResponseModel = new TransactionResponseModel();

            // The invoice number used to match payment rows by OrderNumber and to reload the
            // invoice after the payment row is saved.
            string invoiceNumberStr = string.Empty;

            string ReceiptNumber = string.Empty;
            // Empty until the user lookup succeeds. Resource lookups made earlier, for an invalid
            // invoice or inside the catch block, therefore pass an empty language.
            string M_Language = string.Empty;
            // The user id whose merchant account is charged. For a sub-user this is the parent's
            // id, for a main user their own id, and 0 when that id is null.
            int parentID=0;

            // The sum of the stored Amount of every matched item after its update. Near the end it
            // is used with the paid split subtotal. For example, items of 30 and 20 give 50, and a
            // split of 20 leaves 30 as RemainingSplitItemAmount.
            double SubAmountSum = 0;

            // These two strings collect ids as "3" and then "3,7". They are stored on the payment
            // row and split back on commas when payment history is rebuilt for the response.
            string itemIds = string.Empty;
            string splitItemIds = string.Empty;
            // Copied from the request and passed to both mail methods.
            bool IsReviewGenerationEnable = false;
            // Read from the ReceiptConfiguration row of the invoice's parent user. It stays false
            // when no such row exists.
            bool IsReceiptLogoFlagEnable = false;
            // The null check guards only this log call. A null request still throws at the invoice
            // lookup below, and the catch block turns that into a failed response.
            ErrorLogging.LogInfo("Generate Invoice By ACH MerchantId:" + new JavaScriptSerializer().Serialize(objGenrateInvoiceByACHRequest == null ? null : objGenrateInvoiceByACHRequest.InvoiceDetails));
            // Any exception from here on is logged and becomes a failed response with the
            // SplitPaymentFailed status text, including exceptions after the ACH charge was
            // approved.
            try
            {
                // One context serves the whole operation, and each SaveChanges below commits its
                // own rows. This method opens no transaction around them, so rows saved before a
                // later exception stay in the database.
                using (MobileApp_Entities objMobileApp_Entities = new MobileApp_Entities())
                {
                    // FirstOrDefault takes the first invoice with this number. No match leads to
                    // the InvalidInvoiceNumber response further down.
                    var objInvoiceDetails = objMobileApp_Entities.InvoiceDetails.Where(x => x.InvoiceNumber == objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber).FirstOrDefault();
                    if (objInvoiceDetails != null)
                    {
                        objInvoiceDetails.Id = objInvoiceDetails.Id;

                        // When the request number is empty, invoiceNumberStr stays empty, and the
                        // payment-sum query then matches rows whose OrderNumber equals that empty
                        // value.
                        if (!string.IsNullOrEmpty(objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber))
                        {
                            invoiceNumberStr = objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber;
                        }

                        // The amount already collected on this invoice, counting only payment rows
                        // whose status contains "success". The row for the current charge is added
                        // much later, so it is never part of this sum.
                        var PaidAmountSum = Convert.ToDouble(objMobileApp_Entities.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceNumberStr && x.PaymentStatus.Contains("success")).Sum(x => x.PaidAmount));

                        // The charge proceeds only while earlier payments fall short of the stored
                        // total. For example, a total of 100 with 40 paid proceeds, while 100 paid
                        // goes to the PaymentCompleted response. The amount of the new payment is
                        // not part of this check.
                        if (PaidAmountSum < objInvoiceDetails.TotalAmount)
                        {
                            // The stored procedure resolves the caller from the login name and
                            // parent user id. Its first row supplies language, user id and
                            // sub-user status.
                            var userDetails = objMobileApp_Entities.usp_MultipleMobileMerchantIdByEmailId(objGenrateInvoiceByACHRequest.LoggedInUserName, objGenrateInvoiceByACHRequest.ParentUserId).FirstOrDefault();
                            // The null check here guards only the language lookup. The sub-user
                            // branch below reads userDetails without that guard.
                            if (!EqualityComparer<usp_MultipleMobileMerchantIdByEmailId_Result>.Default.Equals(userDetails, null))
                            {
                                M_Language = GetUserLanguage(Convert.ToInt32(userDetails.UserId), Convert.ToBoolean(userDetails.IsSubUser));
                            }

                            // A receipt number from the request is kept. Otherwise Get6Digits
                            // supplies one, and it is stored on the payment row.
                            if (string.IsNullOrEmpty(objGenrateInvoiceByACHRequest.InvoiceDetails.ReceiptNumber))
                            {
                                ReceiptNumber = Get6Digits();
                            }
                            else
                            {
                                ReceiptNumber = objGenrateInvoiceByACHRequest.InvoiceDetails.ReceiptNumber;
                            }

                            invoiceNumberStr = objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber;
                            // Sub-users are charged under their parent's merchant account. That is
                            // why the parent id, not the caller's id, goes to GetMerchantDetails
                            // and to the ACH request UserID.
                            if (Convert.ToBoolean(userDetails.IsSubUser))
                            {
                                parentID = Convert.ToInt32(userDetails.Parent_UserId);
                            }
                            else
                            {
                                parentID = userDetails.UserId==null?0:(int)userDetails.UserId;
                            }
                            objMerchant = GetMerchantDetails(parentID, false);
                            if (objGenrateInvoiceByACHRequest.IsReviewGenerationEnable)
                            {
                                IsReviewGenerationEnable = true;
                            }
                            else
                            {
                                IsReviewGenerationEnable = false;
                            }
                            ErrorLogging.LogInfo("Generate Invoice Merchant Info :" + new JavaScriptSerializer().Serialize(objMerchant));
                            // When no merchant comes back, no branch sets a status, and the method
                            // falls through to the final return with the response still empty.
                            if (!EqualityComparer<MerchantInfo>.Default.Equals(objMerchant, null))
                            {
                                // Only the account number, routing number and check number come
                                // from the caller. Account and routing numbers pass through
                                // EncryptManager.EncryptACH before they are placed in the request.
                                // Identifier, SEC code, address, city, state, zip, phone and
                                // company name are read from appSettings, and a missing key throws
                                // on ToString and ends in the catch block.
                                ach.UserID = parentID;
                                ach.TERMINAL_ID = string.Empty;
                                // The account type is always the MessageLog.Checking name,
                                // whatever account the caller supplied.
                                ach.ACCOUNT_TYPE = MessageLog.Checking.ToString();
                                ach.ACCOUNT_NUMBER = EncryptManager.EncryptACH(objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER);
                                ach.IDENTIFIER = ConfigurationManager.AppSettings["IDENTIFIER"].ToString();
                                ach.SEC_CODE = ConfigurationManager.AppSettings["SecCode"].ToString();
                                // The amount charged is this payment's PaidAmount from the
                                // request, not the invoice total or the remaining balance.
                                ach.CHECK_AMOUNT = Convert.ToString(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                ach.CHECK_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.CHECK_NUMBER;
                                ach.ROUTING_NUMBER = EncryptManager.EncryptACH(objGenrateInvoiceByACHRequest.AchRequest.ROUTING_NUMBER);
                                ach.CITY = ConfigurationManager.AppSettings["CITY"].ToString();
                                ach.STATE = ConfigurationManager.AppSettings["STATE"].ToString();
                                // The payer name sent is the merchant's first and last name, taken
                                // from the merchant record.
                                ach.FIRST_NAME = objMerchant.FirstName;
                                ach.LAST_NAME = objMerchant.LastName;
                                ach.PHONE_NUMBER = ConfigurationManager.AppSettings["PHONE_NUMBER"].ToString();
                                ach.ZIP = ConfigurationManager.AppSettings["ZIP"].ToString();
                                ach.COURTESY_CARD_ID = string.Empty;
                                ach.COMPANY_NAME = ConfigurationManager.AppSettings["CompanyName"].ToString();
                                ach.ADDRESS1 = ConfigurationManager.AppSettings["ADDRESS1"].ToString();
                                ach.ADDRESS2 = ConfigurationManager.AppSettings["ADDRESS2"].ToString();
                                ach.DL_NUMBER = string.Empty;
                                string strAPIToken = GenericHandler.GetApiToken(new Credential { UserID = objMerchant.UserId, UserName = objMerchant.EmailId });
                                // Logs only whether a token came back, so the token text itself
                                // never reaches the log.
                                ErrorLogging.LogInfo("GetAPIToken Response header received:" + !string.IsNullOrEmpty(strAPIToken));
                                // Sends the request and waits for the response. Everything that
                                // writes payment data below depends on its Result.
                                ACHResponse objResponse = GenericHandler.SendACHServerGenerateInvoice(ach);
                                // A null response or a null Result skips straight to the failure
                                // branch, with the InvoiceNotGeneratedACHPaymentFailed message.
                                if (objResponse != null && objResponse.Result != null)
                                {
                                    // The comparison is made on the lowercased Result. Any other
                                    // non-null result is returned to the caller as the failure
                                    // message.
                                    if (objResponse.Result.ToLower() == MobileAppStaticValue.approval)
                                    {
                                        #region " ACH Success"
                                        // Each request order discount is inserted as a new row
                                        // tied to the invoice, with one SaveChanges per row.
                                        // Nothing here removes or replaces the order-discount rows
                                        // already stored.
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts != null)
                                        {
                                            foreach (var orderDicount in objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts)
                                            {
                                                MobileOrderDiscount obj_MobileOrderDiscount = new MobileOrderDiscount();
                                                obj_MobileOrderDiscount.Discount = orderDicount.Discount;
                                                obj_MobileOrderDiscount.Price = orderDicount.Price;
                                                obj_MobileOrderDiscount.InvoiceId = objInvoiceDetails.Id;
                                                obj_MobileOrderDiscount.amount = orderDicount.Amount;
                                                obj_MobileOrderDiscount.dollarOrPercent = orderDicount.DollarOrPercent;
                                                obj_MobileOrderDiscount.CustomDiscount = orderDicount.CustomDiscount;
                                                objMobileApp_Entities.MobileOrderDiscount.Add(obj_MobileOrderDiscount);
                                                objMobileApp_Entities.SaveChanges();
                                            }
                                        }
                                        // Only request items that already have a row for this
                                        // invoice and ItemId are processed. An item with no stored
                                        // row is skipped completely, along with its modifiers,
                                        // discounts, taxes and split data.
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.Items != null)
                                        {
                                            foreach (var item in objGenrateInvoiceByACHRequest.InvoiceDetails.Items)
                                            {
                                                var objitemdetails = objMobileApp_Entities.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == item.ItemId).FirstOrDefault();
                                                if (objitemdetails != null)
                                                {
                                                    objitemdetails.InvoiceId = objInvoiceDetails.Id;
                                                    // Names and categories that are null become empty
                                                    // strings, and null amounts become 0. Quantity,
                                                    // inventory flags and the refund-left quantity keep
                                                    // their stored values, so the request cannot change
                                                    // them.
                                                    objitemdetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                    objitemdetails.Category = item.Category == null ? string.Empty : item.Category;
                                                    objitemdetails.IsInventoryItem = objitemdetails.IsInventoryItem;
                                                    objitemdetails.InventoryID = objitemdetails.InventoryID;
                                                    objitemdetails.Quantity = objitemdetails.Quantity;
                                                    objitemdetails.LeftQuantityAfterRefund = objitemdetails.LeftQuantityAfterRefund;
                                                    objitemdetails.Amount = item.Amount == null ? 0 : item.Amount;
                                                    objitemdetails.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                                    objitemdetails.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                                    objitemdetails.IsActive = true;
                                                    // CreatedDate is reset to the current UTC time on
                                                    // every partial payment that touches the item.
                                                    objitemdetails.CreatedDate = DateTime.UtcNow;
                                                    objitemdetails.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                                    objitemdetails.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                                    // Saved before the split pass so that the re-query
                                                    // below sees the updated amounts.
                                                    objMobileApp_Entities.SaveChanges();

                                                    // Builds the comma list of touched item ids. For
                                                    // example, ItemIds 3 and then 7 give "3,7", and a
                                                    // non-positive id is left out.
                                                    if (objitemdetails.ItemId > 0)
                                                    {
                                                        if (string.IsNullOrEmpty(itemIds))
                                                        {
                                                            itemIds = itemIds + objitemdetails.ItemId;
                                                        }
                                                        else
                                                        {
                                                            itemIds = itemIds + "," + objitemdetails.ItemId;
                                                        }
                                                    }
                                                    // A null stored Amount counts as 0 in the subtotal.
                                                    SubAmountSum = SubAmountSum + (objitemdetails.Amount == null ? 0 : (double)objitemdetails.Amount);

                                                    if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems != null)
                                                    {
                                                        // Queries the same invoice and item key as
                                                        // objitemdetails. The context returns the entity it
                                                        // already tracks, so itemObj carries the values just
                                                        // saved.
                                                        var itemObj = objMobileApp_Entities.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId).FirstOrDefault();
                                                        foreach (var splitInvoice in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems)
                                                        {
                                                            // Split entries are matched to the item by ItemName
                                                            // only. The break below stops after the first match,
                                                            // so each item gets at most one split row per
                                                            // request, and split entries naming no stored item
                                                            // are ignored.
                                                            if (splitInvoice.ItemName == itemObj.ItemName)
                                                            {
                                                                splitItemDetails.ItemID = itemObj.ItemId;
                                                                splitItemDetails.ItemName = splitInvoice.ItemName;
                                                                splitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                                                splitItemDetails.PaidAmount = splitInvoice.Amount;
                                                                splitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                                splitItemDetails.PaidDiscount = splitInvoice.Discount;
                                                                splitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                                splitItemDetails.InvoiceId = itemObj.InvoiceId;
                                                                splitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                                                splitItemDetails.IsInventoryItem = itemObj.IsInventoryItem;
                                                                splitItemDetails.InventoryID = itemObj.InventoryID;
                                                                splitItemDetails.IsRefunded = false;
                                                                splitItemDetails.LeftQuantityAfterRefund = splitInvoice.Quantity;
                                                                splitItemDetails.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;

                                                                // The invoice-level paid OD and tax amounts from the
                                                                // request are copied unchanged onto every split row
                                                                // saved in this request.
                                                                splitItemDetails.PaidODAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidODAmount);
                                                                splitItemDetails.PaidTaxAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidTaxAmount);

                                                                objMobileApp_Entities.MobileItemSplitDetails.Add(splitItemDetails);
                                                                // The save has to happen before the next lines,
                                                                // because they read SplitID from the saved row and
                                                                // copy it into the request object and the id list.
                                                                objMobileApp_Entities.SaveChanges();

                                                                splitInvoice.ItemID = itemObj.ItemId;
                                                                splitInvoice.SplitID = splitItemDetails.SplitID;
                                                                // The remaining quantity is the item quantity minus
                                                                // the split quantity. For example, 3 minus 1 gives
                                                                // 2. A null on either side gives 0, and the other
                                                                // remaining values below follow the same rule.
                                                                splitInvoice.LeftQuantityAfterSplit = itemObj.Quantity.HasValue ? ((itemObj.Quantity - splitInvoice.Quantity) ?? 0) : 0;
                                                                splitInvoice.LeftAmountAfterSplit = itemObj.Amount.HasValue ? ((itemObj.Amount - splitInvoice.Amount) ?? 0) : 0;
                                                                splitInvoice.RemainingItemDiscount = itemObj.Discount.HasValue ? ((Convert.ToDouble(itemObj.Discount) - splitInvoice.Discount) ?? 0) : 0;
                                                                splitInvoice.RemainingItemTaxAmount = itemObj.ItemTaxAmount.HasValue ? ((itemObj.ItemTaxAmount - splitInvoice.ItemTaxAmount) ?? 0) : 0;
                                                                splitInvoice.RemainingItemODAmount = itemObj.ItemODAmount.HasValue ? ((itemObj.ItemODAmount - splitInvoice.ItemODAmount) ?? 0) : 0;
                                                                // A remainder of exactly 0 is replaced by the item's
                                                                // full quantity. For example, a quantity of 2 with 2
                                                                // paid reports 2, while 1 paid reports 1.
                                                                item.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : (itemObj.Quantity.HasValue ? itemObj.Quantity.Value : 0);
                                                                item.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                                item.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                                // Adds this split's paid amount to the response
                                                                // subtotal, with null counting as 0. For example,
                                                                // splits of 12.5 and 7.5 give 20.
                                                                invoiceResponseData.PaidSubtotalAmount = invoiceResponseData.PaidSubtotalAmount + (splitItemDetails.PaidAmount == null ? 0 : (double)splitItemDetails.PaidAmount);
                                                                // Only split rows with a positive SplitID enter the
                                                                // comma list stored on the payment row.
                                                                if (splitInvoice.SplitID > 0)
                                                                {
                                                                    if (string.IsNullOrEmpty(splitItemIds))
                                                                    {
                                                                        splitItemIds = splitItemIds + splitInvoice.SplitID;
                                                                    }
                                                                    else
                                                                    {
                                                                        splitItemIds = splitItemIds + "," + splitInvoice.SplitID;
                                                                    }

                                                                }
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    // Item modifiers are updated only where a row
                                                    // already exists for this invoice, item and modifier
                                                    // text. No new modifier rows are inserted here.
                                                    if (item.Modifiers != null)
                                                    {
                                                        foreach (var modifier in item.Modifiers)
                                                        {
                                                            MobileItemModifier obj_MobileItemModifier = objMobileApp_Entities.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.Modifier == modifier.Modifier).FirstOrDefault();
                                                            if (obj_MobileItemModifier != null)
                                                            {
                                                                obj_MobileItemModifier.ModifierID = modifier.ModifierID;
                                                                obj_MobileItemModifier.Price = modifier.Price;
                                                                obj_MobileItemModifier.Modifier = modifier.Modifier;
                                                                obj_MobileItemModifier.ItemId = objitemdetails.ItemId;
                                                                obj_MobileItemModifier.Quantity = modifier.Quantity;
                                                                obj_MobileItemModifier.InvoiceId = objInvoiceDetails.Id;
                                                                objMobileApp_Entities.SaveChanges();
                                                            }
                                                        }
                                                    }
                                                    // Item discounts are matched on the Discount value
                                                    // in the same way. A request discount whose value
                                                    // matches no stored row is ignored.
                                                    if (item.ItemDiscounts != null)
                                                    {
                                                        foreach (var discount in item.ItemDiscounts)
                                                        {
                                                            MobileItemDiscount obj_MobileItemDiscount = objMobileApp_Entities.MobileItemDiscount.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.Discount == discount.Discount).FirstOrDefault();
                                                            if (obj_MobileItemDiscount != null)
                                                            {
                                                                obj_MobileItemDiscount.Discount = discount.Discount;
                                                                obj_MobileItemDiscount.Price = discount.Price;
                                                                obj_MobileItemDiscount.ItemId = objitemdetails.ItemId;
                                                                obj_MobileItemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                                obj_MobileItemDiscount.amount = discount.Amount;
                                                                obj_MobileItemDiscount.dollarOrPercent = discount.DollarOrPercent;
                                                                obj_MobileItemDiscount.CustomDiscount = discount.CustomDiscount;

                                                                objMobileApp_Entities.SaveChanges();
                                                            }
                                                        }
                                                    }
                                                    // Item taxes are matched by TaxId and set active
                                                    // again. As with modifiers and discounts, unmatched
                                                    // taxes add nothing.
                                                    if (item.ItemTax != null)
                                                    {
                                                        foreach (var Tax in item.ItemTax)
                                                        {
                                                            MobileItemTaxInvoice obj_MobileItemTaxInvoice = objMobileApp_Entities.MobileItemTaxInvoice.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objitemdetails.ItemId && x.TaxId == Tax.TaxId).FirstOrDefault();
                                                            if (obj_MobileItemTaxInvoice != null)
                                                            {
                                                                obj_MobileItemTaxInvoice.TaxId = Tax.TaxId;
                                                                obj_MobileItemTaxInvoice.TaxName = Tax.TaxName;
                                                                obj_MobileItemTaxInvoice.TaxValue = Tax.TaxValue;
                                                                obj_MobileItemTaxInvoice.ItemId = objitemdetails.ItemId;
                                                                obj_MobileItemTaxInvoice.IsActive = true;
                                                                obj_MobileItemTaxInvoice.InvoiceId = objInvoiceDetails.Id;
                                                                obj_MobileItemTaxInvoice.Percentage = Tax.Percentage;
                                                                objMobileApp_Entities.SaveChanges();
                                                            }
                                                        }
                                                    }
                                                    // The second pass over split entries normalizes each
                                                    // entry whose name matches this item, then writes
                                                    // that split's child rows: modifiers, discounts,
                                                    // taxes and split order discounts.
                                                    if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems != null)
                                                    {
                                                        foreach (var splitInvoice in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems)
                                                        {
                                                            // Finds the split row saved in the first pass, using
                                                            // the item id, the name and the SplitID now held in
                                                            // splitItemDetails. When none is found, the entry is
                                                            // still normalized but no child rows are written.
                                                            var mobileItemSplitDetails = objMobileApp_Entities.MobileItemSplitDetails.Where(x => x.ItemID == objitemdetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                            if (splitInvoice != null && splitInvoice.ItemName == objitemdetails.ItemName)
                                                            {
                                                                splitInvoice.ItemID = objitemdetails.ItemId;
                                                                splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                                // The refund-left quantity is taken from the whole
                                                                // request item's Quantity, not from the split
                                                                // quantity, and a null becomes 0.
                                                                splitInvoice.LeftQuantityAfterRefund = item.Quantity == null ? 0 : (int)item.Quantity;
                                                                splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                                splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                                splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                                splitInvoice.Discount = splitInvoice.Discount == null ? 0 : splitInvoice.Discount;
                                                                splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                                                splitInvoice.IsRefunded = false;
                                                                if (mobileItemSplitDetails != null)
                                                                {
                                                                    // Unlike the item-level modifiers above, split
                                                                    // modifiers are always inserted as new rows linked
                                                                    // to the split row's SplitID.
                                                                    if (splitInvoice.Modifiers != null)
                                                                    {
                                                                        foreach (var modifier in splitInvoice.Modifiers)
                                                                        {
                                                                            MobileSplitItemModifier objMobileSplitItemModifier = new MobileSplitItemModifier();
                                                                            objMobileSplitItemModifier.ModifierID = modifier.ModifierID;
                                                                            objMobileSplitItemModifier.Price = modifier.Price;
                                                                            objMobileSplitItemModifier.Modifier = modifier.Modifier;
                                                                            objMobileSplitItemModifier.ItemId = objitemdetails.ItemId;
                                                                            objMobileSplitItemModifier.Quantity = modifier.Quantity;
                                                                            objMobileSplitItemModifier.InvoiceId = objInvoiceDetails.Id;
                                                                            objMobileSplitItemModifier.SplitID = mobileItemSplitDetails.SplitID;
                                                                            objMobileApp_Entities.MobileSplitItemModifier.Add(objMobileSplitItemModifier);
                                                                            objMobileApp_Entities.SaveChanges();
                                                                        }
                                                                    }
                                                                    if (splitInvoice.ItemDiscounts != null)
                                                                    {
                                                                        foreach (var discount in splitInvoice.ItemDiscounts)
                                                                        {
                                                                            MobileSplitItemDiscount obj_MobileSplitItemDiscount = new MobileSplitItemDiscount();
                                                                            obj_MobileSplitItemDiscount.Discount = discount.Discount;
                                                                            obj_MobileSplitItemDiscount.Price = discount.Price;
                                                                            obj_MobileSplitItemDiscount.ItemID = objitemdetails.ItemId;
                                                                            obj_MobileSplitItemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                                            obj_MobileSplitItemDiscount.Amount = discount.Amount;
                                                                            obj_MobileSplitItemDiscount.dollarOrPercent = discount.DollarOrPercent;
                                                                            obj_MobileSplitItemDiscount.SplitID = mobileItemSplitDetails.SplitID;
                                                                            objMobileApp_Entities.MobileSplitItemDiscount.Add(obj_MobileSplitItemDiscount);
                                                                            objMobileApp_Entities.SaveChanges();
                                                                        }
                                                                    }
                                                                    if (splitInvoice.ItemTax != null)
                                                                    {
                                                                        foreach (var Tax in splitInvoice.ItemTax)
                                                                        {
                                                                            MobileSplitItemTaxInvoice obj_MobileItemTaxInvoice = new MobileSplitItemTaxInvoice();
                                                                            obj_MobileItemTaxInvoice.TaxID = Tax.TaxId;
                                                                            obj_MobileItemTaxInvoice.TaxName = Tax.TaxName;
                                                                            // The tax value is converted to double for the split
                                                                            // tax table.
                                                                            obj_MobileItemTaxInvoice.TaxValue = Convert.ToDouble(Tax.TaxValue);
                                                                            obj_MobileItemTaxInvoice.ItemId = objitemdetails.ItemId;
                                                                            obj_MobileItemTaxInvoice.IsActive = true;
                                                                            obj_MobileItemTaxInvoice.InvoiceId = objInvoiceDetails.Id;
                                                                            obj_MobileItemTaxInvoice.Percentage = Tax.Percentage;
                                                                            obj_MobileItemTaxInvoice.SplitID = mobileItemSplitDetails.SplitID;
                                                                            objMobileApp_Entities.MobileSplitItemTaxInvoice.Add(obj_MobileItemTaxInvoice);
                                                                            objMobileApp_Entities.SaveChanges();
                                                                        }
                                                                    }

                                                                    #region " Split Order Discount"
                                                                    // Every split order discount in the request is
                                                                    // inserted once for each matched split item, tagged
                                                                    // with that item's id and SplitID. For example, two
                                                                    // matched items and one split order discount give
                                                                    // two rows.
                                                                    if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitOrderDiscounts != null)
                                                                    {
                                                                        foreach (var splitorderDicount in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitOrderDiscounts)
                                                                        {
                                                                            MobileSplitOrderDiscount obj_MobileSplitOrderDiscount = new MobileSplitOrderDiscount
                                                                            {
                                                                                Discount = splitorderDicount.Discount,
                                                                                Price = splitorderDicount.Price,
                                                                                InvoiceId = objInvoiceDetails.Id,
                                                                                amount = splitorderDicount.Amount,
                                                                                dollarOrPercent = splitorderDicount.DollarOrPercent,
                                                                                SplitID = mobileItemSplitDetails.SplitID,
                                                                                ItemID = objitemdetails.ItemId
                                                                            };

                                                                            objMobileApp_Entities.MobileSplitOrderDiscount.Add(obj_MobileSplitOrderDiscount);
                                                                            objMobileApp_Entities.SaveChanges();
                                                                        }
                                                                    }
                                                                    #endregion
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The header totals are replaced with the request's
                                        // values. PaidAmount becomes the earlier success total
                                        // plus this payment, for example 40 + 25 = 65.
                                        objInvoiceDetails.Discount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                                        objInvoiceDetails.TaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TaxAmount;
                                        objInvoiceDetails.TipAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TipAmount;
                                        objInvoiceDetails.AmountChanges = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountChanges;
                                        objInvoiceDetails.AmountTender = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountTender;
                                        objInvoiceDetails.PaidAmount = Convert.ToDecimal(PaidAmountSum) + Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                        objInvoiceDetails.TotalAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.TotalAmount);
                                        // ActualTotalAmount keeps its stored value unless the
                                        // request sends a value that is neither null nor zero.
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.ActualTotalAmount != null && objGenrateInvoiceByACHRequest.InvoiceDetails.ActualTotalAmount != 0)
                                        {
                                            objInvoiceDetails.ActualTotalAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.ActualTotalAmount);
                                        }
                                        // PaymentMethod from the request wins when present.
                                        // Otherwise PaymentMode is used.
                                        objInvoiceDetails.PaymentMode = objGenrateInvoiceByACHRequest.InvoiceDetails.PaymentMethod ?? objGenrateInvoiceByACHRequest.InvoiceDetails.PaymentMode;
                                        achPayment.OrderNumber = invoiceNumberStr;
                                        // A null TenderType throws here, after the ACH approval
                                        // and the item saves, and the catch block returns a failed
                                        // response.
                                        achPayment.TenderType = objGenrateInvoiceByACHRequest.InvoiceDetails.TenderType.ToLower();
                                        achPayment.AmountTender = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountTender;
                                        achPayment.AmountChanges = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountChanges;
                                        achPayment.PaidAmount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                        achPayment.CreatedDate = DateTime.UtcNow;
                                        achPayment.CreatedOn = userDetails.UserId;
                                        // Links the payment row to the transaction id returned by
                                        // the ACH server. A null id converts to 0.
                                        achPayment.ACHTransactionsInfoId = Convert.ToInt32(objResponse.ACHTransactionInfoID);
                                        achPayment.ReceiptNumber = ReceiptNumber;
                                        // The payment row is always recorded as a check payment
                                        // with a success status.
                                        achPayment.PaymentMode = MessageLog.Check.ToString();
                                        achPayment.PaymentStatus = MessageLog.Success.ToString();
                                        achPayment.TipAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TipAmount ?? 0;
                                        achPayment.OrderDiscount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                                        achPayment.TaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TaxAmount;
                                        achPayment.OrderType = objGenrateInvoiceByACHRequest.InvoiceDetails.OrderType;
                                        achPayment.ItemIds = itemIds;
                                        achPayment.SplitItemIds = splitItemIds;
                                        objMobileApp_Entities.MobilePaymentDetail.Add(achPayment);
                                        // Saved before the invoice status is recomputed, so the
                                        // payment row exists even if a later step throws.
                                        objMobileApp_Entities.SaveChanges();
                                        // The context already tracks the invoice loaded at the
                                        // start, so this returns that same entity. Its
                                        // TotalAmountPaid therefore shows up on objInvoiceDetails
                                        // as well.
                                        var invoiceLast = objMobileApp_Entities.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                        invoiceLast.IssueDate = invoiceLast.IssueDate;
                                        invoiceLast.TotalAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TotalAmount;
                                        invoiceLast.PaidAmount = Convert.ToDecimal(PaidAmountSum + Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount));
                                        invoiceLast.Discount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                                        invoiceLast.TaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TaxAmount;

                                        // An invoice is paid when the cumulative paid amount
                                        // reaches or exceeds the total. For example, 100 total
                                        // with 65 paid becomes Due, while 40 + 60 = 100 becomes
                                        // Success. Overpayment also counts as Success.
                                        if (Convert.ToDouble(invoiceLast.TotalAmount) <= Convert.ToDouble(invoiceLast.PaidAmount))
                                        {
                                            invoiceLast.PaymentStatus = MessageLog.Success.ToString();
                                            invoiceLast.TotalAmountPaid = true;

                                            // Runs only when this payment completes the invoice
                                            // and the request names an open order.
                                            if (objGenrateInvoiceByACHRequest.InvoiceDetails.OpenOrderID != null)
                                            {
                                                if (invoiceLast.TotalAmountPaid && !string.IsNullOrEmpty(invoiceLast.PaymentStatus))
                                                {
                                                    if (invoiceLast.PaymentStatus.Equals(MessageLog.Success.ToString()))
                                                    {
                                                        int OpenID = 0;
                                                        // An OpenOrderID that cannot be parsed leaves OpenID
                                                        // at 0, and the lookup then searches for Id 0.
                                                        Int32.TryParse(objGenrateInvoiceByACHRequest.InvoiceDetails.OpenOrderID, out OpenID);
                                                        var objInvoiceDetailsopen = objMobileApp_Entities.InvoiceDetails.Where(x => x.Id == OpenID).FirstOrDefault();
                                                        if (objInvoiceDetailsopen != null)
                                                        {
                                                            // The linked open order is closed. It is marked not
                                                            // a draft, given the success status and this
                                                            // invoice's payment mode, and flagged deleted.
                                                            objInvoiceDetailsopen.IsDraft = false;
                                                            objInvoiceDetailsopen.PaymentStatus = MessageLog.Success.ToString();
                                                            objInvoiceDetailsopen.PaymentMode = invoiceLast.PaymentMode;
                                                            objInvoiceDetailsopen.IsDeleted = true;
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                        else
                                        {
                                            invoiceLast.PaymentStatus = MessageLog.Due.ToString();
                                            invoiceLast.TotalAmountPaid = false;
                                        }
                                        // One save commits the header totals, the Success or Due
                                        // status and any open-order changes together.
                                        objMobileApp_Entities.SaveChanges();
                                        // The message reports the cumulative paid amount, not the
                                        // amount of this single charge.
                                        invoiceResponse.Message = "Transaction Approved Amount:" + invoiceLast.PaidAmount;
                                        invoiceResponse.Status = GenericHandler.GetResourceValue("Success", M_Language);
                                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                                        // Echoes the request's split and item objects, which the
                                        // loops above have filled with ItemID, SplitID and the
                                        // remaining quantities and amounts.
                                        invoiceResponseData.SplitItems = objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems;
                                        invoiceResponseData.OrderDiscounts = objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts;
                                        invoiceResponseData.Items = objGenrateInvoiceByACHRequest.InvoiceDetails.Items;
                                        // Null invoice fields are sent as 0 or empty strings so
                                        // that the response carries no nulls for them.
                                        invoiceResponseData.AmountChanges = invoiceLast.AmountChanges == null ? 0 : invoiceLast.AmountChanges;
                                        invoiceResponseData.TaxPercentage = invoiceLast.TaxPercentage == null ? 0 : invoiceLast.TaxPercentage;
                                        invoiceResponseData.TaxAmount = invoiceLast.TaxAmount == null ? 0 : invoiceLast.TaxAmount;
                                        invoiceResponseData.MerchantId = invoiceLast.MerchantId == null ? string.Empty : invoiceLast.MerchantId;
                                        invoiceResponseData.CustomerFirstName = invoiceLast.CustomerFirstName == null ? string.Empty : invoiceLast.CustomerFirstName;
                                        invoiceResponseData.CustomerLastName = invoiceLast.CustomerLastName == null ? string.Empty : invoiceLast.CustomerLastName;
                                        invoiceResponseData.CustomerMobileNumber = invoiceLast.CustomerMobileNumber == null ? string.Empty : invoiceLast.CustomerMobileNumber;
                                        invoiceResponseData.CustomerEmailId = invoiceLast.CustomerEmailId == null ? string.Empty : invoiceLast.CustomerEmailId;
                                        invoiceResponseData.SendVia = invoiceLast.SendVia == null ? string.Empty : invoiceLast.SendVia;
                                        invoiceResponseData.TotalAmount = invoiceLast.TotalAmount == null ? 0 : invoiceLast.TotalAmount;
                                        invoiceResponseData.ActualTotalAmount = invoiceLast.ActualTotalAmount == null ? 0 : invoiceLast.ActualTotalAmount;
                                        invoiceResponseData.SubTotalAmount = invoiceLast.SubTotalAmount == null ? 0 : invoiceLast.SubTotalAmount;
                                        invoiceResponseData.InvoiceNumber = invoiceLast.InvoiceNumber == null ? string.Empty : invoiceLast.InvoiceNumber;
                                        invoiceResponseData.PaymentStatus = invoiceLast.PaymentStatus == null ? string.Empty : invoiceLast.PaymentStatus;
                                        invoiceResponseData.UserId = invoiceLast.UserId;
                                        invoiceResponseData.IssueDate = Convert.ToString(invoiceLast.IssueDate);
                                        // A null DueDate converts to DateTime.MinValue and is sent
                                        // as that date's short form.
                                        invoiceResponseData.DueDate = Convert.ToDateTime(invoiceLast.DueDate).ToShortDateString();
                                        invoiceResponseData.CompanyName = invoiceLast.CompanyName == null ? string.Empty : invoiceLast.CompanyName;
                                        invoiceResponseData.CountryCode = invoiceLast.CountryCode == null ? string.Empty : invoiceLast.CountryCode;
                                        invoiceResponseData.M_Language = invoiceLast.M_Language == null ? string.Empty : invoiceLast.M_Language;
                                        invoiceResponseData.TenderType = invoiceLast.TenderType == null ? string.Empty : invoiceLast.TenderType;
                                        invoiceResponseData.PaymentMode = invoiceLast.PaymentMode == null ? string.Empty : invoiceLast.PaymentMode;
                                        invoiceResponseData.TipAmount = invoiceLast.TipAmount == null ? 0 : invoiceLast.TipAmount;
                                        invoiceResponseData.ReceiptNumber = invoiceLast.RecieptNumber == null ? string.Empty : invoiceLast.RecieptNumber;
                                        invoiceResponseData.Latitude = invoiceLast.Latitude == null ? string.Empty : invoiceLast.Latitude;
                                        invoiceResponseData.Longitude = invoiceLast.Longitude == null ? string.Empty : invoiceLast.Longitude;
                                        invoiceResponseData.AmountTender = invoiceLast.AmountTender == null ? 0 : invoiceLast.AmountTender;
                                        invoiceResponseData.IsRefundedTip = invoiceLast.IsRefundedTip;
                                        invoiceResponseData.Parent_InvoiceNumber = invoiceLast.Parent_InvoiceNumber == null ? string.Empty : invoiceLast.Parent_InvoiceNumber;
                                        invoiceResponseData.MerchantInfo = objMerchant;
                                        // Only the last four characters of the plain account
                                        // number are returned. For example, "123456789" gives
                                        // "6789". A value shorter than four characters makes
                                        // Substring throw, which ends in the catch block.
                                        invoiceResponseData.ACCOUNT_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER.Substring(objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER.Length - 4, 4);
                                        invoiceResponseData.ROUTING_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.ROUTING_NUMBER;
                                        invoiceResponseData.CHECK_AMOUNT = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                        invoiceResponseData.Discount = Convert.ToDouble(invoiceLast.Discount);
                                        // Overwrites the TotalAmount set from the invoice above
                                        // with the request's total.
                                        invoiceResponseData.TotalAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.TotalAmount);
                                        // The cumulative paid amount: earlier successful payments
                                        // plus this charge.
                                        invoiceResponseData.PaidAmount = PaidAmountSum + objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount;
                                        // The remaining balance is the request total minus the
                                        // saved cumulative paid amount. For example, 100 minus 65
                                        // gives 35. It is 0 when the invoice total is null.
                                        invoiceResponseData.RemainingAmount = objInvoiceDetails.TotalAmount == null ? 0 : Convert.ToDouble(invoiceResponseData.TotalAmount) - Convert.ToDouble(invoiceLast.PaidAmount);
                                        // Because objInvoiceDetails and invoiceLast are the same
                                        // tracked entity, this reflects the Success or Due
                                        // decision made above.
                                        invoiceResponseData.TotalAmountPaid = objInvoiceDetails.TotalAmountPaid;
                                        invoiceResponseData.IsSplitPayment = objInvoiceDetails.IsSplitPayment;
                                        // The payment history is loaded after both saves above and
                                        // becomes the PaymentDetails list in the response.
                                        objpaymentdetails = GetPaymentDetailByUSP(objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber, objMobileApp_Entities);
                                        var receiptConfig = objMobileApp_Entities.ReceiptConfiguration.Where(x => x.UserID == objInvoiceDetails.Parent_UserID).FirstOrDefault();
                                        if (receiptConfig != null)
                                        {
                                            IsReceiptLogoFlagEnable = receiptConfig.IsReceiptLogoFlagEnable;
                                        }
                                        else
                                        {
                                            IsReceiptLogoFlagEnable = false;
                                        }
                                        invoiceResponseData.PaymentDetails = objpaymentdetails;

                                        // Rebuilds the split items of every payment in the history
                                        // from its stored comma list of split ids, so the response
                                        // shows what each payment covered.
                                        if (invoiceResponseData.PaymentDetails != null)
                                        {
                                            foreach (var pay in invoiceResponseData.PaymentDetails)
                                            {

                                                // These totals restart for each payment and are
                                                // written onto that payment after its splits are
                                                // read.
                                                double? PayAmountSum = 0.0;
                                                double? PaidODAmount = 0.0;
                                                double? PaidTaxAmount = 0.0;
                                                if (pay.SplitItemIds != null)
                                                {
                                                    // Splits the stored list, for example "3,7" into 3
                                                    // and 7. An empty string yields one empty part,
                                                    // which fails to parse and becomes 0.
                                                    string[] splitIds = pay.SplitItemIds.Split(',');
                                                    if (splitIds.Length > 0)
                                                    {
                                                        List<SplitItems> objsplit = new List<SplitItems>();
                                                        for (int s = 0; s < splitIds.Length; s++)
                                                        {
                                                            int splID = 0;
                                                            Int32.TryParse(splitIds[s], out splID);

                                                            // A split id with no stored row is skipped and adds
                                                            // nothing to the totals.
                                                            var objSplitPayment = objMobileApp_Entities.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                                            if (objSplitPayment != null)
                                                            {
                                                                // Supplies the food amount, refund and inventory
                                                                // flags, category and quantities that the split row
                                                                // does not hold.
                                                                var itemAmt = objMobileApp_Entities.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                                var spltItem = new SplitItems
                                                                {
                                                                    ItemID = objSplitPayment.ItemID,
                                                                    ItemName = objSplitPayment.ItemName,
                                                                    Amount = objSplitPayment.PaidAmount == null ? 0 : objSplitPayment.PaidAmount,
                                                                    FoodAmount = itemAmt.FoodAmount == null ? 0 : itemAmt.FoodAmount,
                                                                    Quantity = objSplitPayment.PaidQuantity,
                                                                    ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                    ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                    IsRefunded = itemAmt.IsRefunded,
                                                                    IsInventoryItem = itemAmt.IsInventoryItem,
                                                                    Category = itemAmt.Category == null ? string.Empty : itemAmt.Category,
                                                                    LeftQuantityAfterRefund = itemAmt.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(itemAmt.LeftQuantityAfterRefund),
                                                                    Discount = objSplitPayment.PaidDiscount,
                                                                    Modifiers = GetSplitItemModifiersByID(objSplitPayment.ItemID, objInvoiceDetails.Id, objMobileApp_Entities),
                                                                    ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.ItemID, objInvoiceDetails.Id, objMobileApp_Entities),
                                                                    ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.ItemID, objInvoiceDetails.Id, objMobileApp_Entities),
                                                                    LeftQuantityAfterSplit = itemAmt.Quantity.HasValue ? ((itemAmt.Quantity - objSplitPayment.PaidQuantity) ?? 0) : 0,
                                                                    SplitID = splID,
                                                                    PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                    PaidODAmount = objSplitPayment.PaidODAmount
                                                                };

                                                                objsplit.Add(spltItem);

                                                                // These are nullable sums, so one null addend makes
                                                                // the running total null for the rest of this
                                                                // payment. For example, 2.0 plus null gives null.
                                                                PaidTaxAmount = PaidTaxAmount + spltItem.PaidTaxAmount;
                                                                PaidODAmount = PaidODAmount + spltItem.PaidODAmount;
                                                                PayAmountSum = PayAmountSum + spltItem.Amount;
                                                                // pay.SplitOrderDiscounts is replaced, not appended,
                                                                // for each split that has discount rows, so the
                                                                // payment keeps the list of the last such split.
                                                                List<MobileSplitOrderDiscount> objSplitDiscount = objMobileApp_Entities.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();
                                                                if (objSplitDiscount != null && objSplitDiscount.Count > 0)
                                                                {
                                                                    pay.SplitOrderDiscounts = objSplitDiscount.Select(x => new SplitOrderDiscount
                                                                    {

                                                                        Discount = x.Discount,
                                                                        Price = x.Price,
                                                                        InvoiceId = x.InvoiceId,
                                                                        Amount = x.amount,
                                                                        DollarOrPercent = x.dollarOrPercent,
                                                                        ItemId = x.ItemID == null ? 0 : (int)x.ItemID,

                                                                        SplitId = x.SplitID == null ? 0 : (int)x.SplitID
                                                                    }).ToList();
                                                                }

                                                            }
                                                        }
                                                        // Written only when the stored split list exists. A
                                                        // payment without split ids keeps its values from
                                                        // the lookup.
                                                        pay.PaidODAmount = PaidODAmount;
                                                        pay.PaidTaxAmount = PaidTaxAmount;
                                                        pay.PaidSubtotalAmount = PayAmountSum;
                                                        pay.SplitItems = objsplit;
                                                    }
                                                }
                                            }
                                        }
                                        invoiceResponseData.MerchantInfo = objMerchant;
                                        invoiceResponseData.PaidSubtotalAmount = invoiceResponseData.PaidSubtotalAmount;
                                        // The paid OD and tax amounts are taken from the request,
                                        // not from the rebuilt payment history.
                                        invoiceResponseData.PaidODAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidODAmount;
                                        invoiceResponseData.PaidTaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidTaxAmount;
                                        // The paid item amount is the subtotal plus tax minus the
                                        // OD amount. For example, 20 + 1.6 - 2 gives 19.6.
                                        invoiceResponseData.PaidItemAmount = invoiceResponseData.PaidSubtotalAmount + invoiceResponseData.PaidTaxAmount - invoiceResponseData.PaidODAmount;
                                        // The item subtotal still unpaid after this request's
                                        // splits. For example, 50 - 20 gives 30.
                                        invoiceResponseData.RemainingSplitItemAmount = SubAmountSum - invoiceResponseData.PaidSubtotalAmount;
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts != null && objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts.Count > 0)
                                        {

                                            // The receipt body is built from the reloaded invoice,
                                            // the request items, the payment history and the two
                                            // flags. It is handed straight to
                                            // GenerateResponseForMail together with the caller's
                                            // language.
                                            string mailBodyOrd=PopulateMailerBody(invoiceLast, objMerchant, null, objGenrateInvoiceByACHRequest.InvoiceDetails.Items,
                                                MessageLog.Check.ToString(), transactionResponseModel, objpaymentdetails, IsReviewGenerationEnable, IsReceiptLogoFlagEnable,
                                                objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, null);
                                            GenerateResponseForMail(invoiceLast, objGenrateInvoiceByACHRequest.InvoiceDetails.Items, objMerchant, mailBodyOrd, M_Language,
                                                   null, objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, objpaymentdetails, IsReviewGenerationEnable, "", "");
                                        }
                                        else
                                        {
                                            string mailBody = PopulateMailerBody(invoiceLast, objMerchant, null, objGenrateInvoiceByACHRequest.InvoiceDetails.Items,
                                                MessageLog.Check.ToString(), transactionResponseModel, objpaymentdetails, IsReviewGenerationEnable, IsReceiptLogoFlagEnable,
                                                objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, null);
                                            GenerateResponseForMail(invoiceLast, objGenrateInvoiceByACHRequest.InvoiceDetails.Items, objMerchant, mailBody, M_Language,
                                                null, objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, objpaymentdetails, IsReviewGenerationEnable, "", "");
                                        }
                                        // Attaches the data and returns here. The approved path
                                        // never reaches the final return.
                                        invoiceResponse.ResponseData = invoiceResponseData;
                                        return invoiceResponse;
                                        #endregion
                                    }
                                    else
                                    {
                                        if (objResponse != null && objResponse.Result != null)
                                        {
                                            // The response exists at this point, so a declined or
                                            // other non-approval result is passed back as the
                                            // message text.
                                            invoiceResponse.Message = objResponse.Result;
                                        }
                                        else
                                        {
                                            invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", M_Language);
                                        }
                                        // Nothing was written to the database on this path,
                                        // because every insert and update happens only after an
                                        // approval.
                                        invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", M_Language);
                                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                        return invoiceResponse;
                                    }
                                }
                                else
                                {
                                    // Reached when the ACH server returns no response or no
                                    // Result. The resource message is used, since there is no
                                    // result text.
                                    if (objResponse != null && objResponse.Result != null)
                                    {
                                        invoiceResponse.Message = objResponse.Result;
                                    }
                                    else
                                    {
                                        invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", M_Language);
                                    }
                                    invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", M_Language);
                                    invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                    return invoiceResponse;
                                }
                            }
                        }
                        else
                        {
                            // The invoice is already paid in full, so no charge is sent.
                            invoiceResponse.Message = GenericHandler.GetResourceValue("PaymentCompleted", M_Language);
                            invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", M_Language);
                            invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                        }
                    }
                    else
                    {
                        // No invoice matched the number, and nothing was charged or written.
                        invoiceResponse.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", M_Language);
                        invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        invoiceResponse.Status = GenericHandler.GetResourceValue("Failed", M_Language);
                    }
                }


            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // The status text differs from the other failure paths. Rows saved before the
                // exception, including an approved charge's item updates, are not undone here.
                invoiceResponse.Status = GenericHandler.GetResourceValue("SplitPaymentFailed", M_Language);
                invoiceResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                invoiceResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", M_Language);
            }
            // Reached by the already-paid, invalid-invoice, missing-merchant and exception paths,
            // each of which returns whatever the response holds by then.
            return invoiceResponse;
        }
        #endregion
    }
}
