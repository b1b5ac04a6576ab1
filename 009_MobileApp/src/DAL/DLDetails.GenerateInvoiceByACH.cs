/*
 * Charges an ACH (bank check) payment for a new invoice and records the whole sale. The request's
 * invoice is first saved with a Failed status. An ACH request is then built from the merchant's
 * details and app settings and sent through GenericHandler. On approval the method writes order
 * discounts, item rows with their modifiers, discounts and taxes, split-payment rows and their
 * child rows, reduces inventory stock, and adds a payment record marked Due or Success depending
 * on whether the paid amount covers the total. It then rebuilds the payment history with split
 * details, builds the receipt mail, fills the response and, when the invoice is fully paid, closes
 * a referenced open order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Configuration;
using MobileApp.Business;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI;
using System.IO.Compression;
using System.Web.UI.WebControls;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns an ACHInvoiceResponse whose Status and StatusCode read Success only after the
        /// ACH service approves. Each SaveChanges call below commits on its own, so rows written
        /// before a decline or an exception stay in the database, at least the invoice row saved as
        /// Failed.
        /// </summary>
        public ACHInvoiceResponse GenerateInvoiceByACH(GenerateInvoiceByACHRequest objGenrateInvoiceByACHRequest)
        {
            InvoiceDetails objInvoiceDetails = new InvoiceDetails();
            // Response envelope returned on every path; its Status, StatusCode and Message are set
            // on approval, on decline and in the catch block.
            ACHInvoiceResponse objInvoiceDetailsResponse = new ACHInvoiceResponse();
            // Payload attached to the response only on the approval path; PaidSubtotalAmount on it
            // is accumulated while split rows are saved.
            ACHInvoiceResponseData objInvoiceDetailData = new ACHInvoiceResponseData();
            MerchantInfo objMerchantDetails = new MerchantInfo();
            ACHRequest achrequest = new ACHRequest();
            // One split-detail entity declared for the whole item loop; its SplitID after each
            // save links the split modifiers, discounts and taxes and feeds the SplitItemIds list.
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            // Single payment record, filled in whichever branch of the paid-versus-total check
            // runs and saved once.
            MobilePaymentDetail objPaymentDetail = new MobilePaymentDetail();
            // Payment history for this invoice, loaded after the payment is saved; it is passed to
            // the mail helpers and put in the response.
            List<PaymentDetail> objPaymentDetails = new List<PaymentDetail>();
            // Created empty and passed as is to both mail helpers; no field of it is set in this
            // method.
            TransactionResponseModel transactionResponseModel = new TransactionResponseModel();
            // Merchant owner id: the parent user's id for a sub-user, otherwise the user's own id.
            // It is used for the merchant lookup, the ACH request, the reorder checks and the
            // open-order match.
            int userId = 0;
            // Running sum of every item's Amount. It is later used to compute
            // RemainingSplitItemAmount.
            double subTotalAmount = 0;
            // Comma-joined ids of the saved item rows, for example "12,15", stored on the payment
            // record as ItemIds.
            string items = string.Empty;
            // Comma-joined SplitIDs of the saved split rows, stored as SplitItemIds and split on
            // commas again when the payment details are rebuilt.
            string splititems = string.Empty;
            string invoiceNumberStr = string.Empty;
            // Language code for all localized resource lookups; it stays empty when the user
            // lookup returns no row.
            string userlanguage = string.Empty;
            // Copied from the request and passed to both mail helpers.
            bool isReviewEnable = false;
            // Taken from the merchant's receipt configuration; it stays false when no
            // configuration row exists.
            bool isReceiptLogoEnabled = false;
            // Logs the incoming invoice details, serialized as JSON, before anything is validated
            // or saved.
            ErrorLogging.LogInfo("Generate Invoice By ACH MerchantId:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(objGenrateInvoiceByACHRequest.InvoiceDetails));
            try
            {
                // One context serves every query and save below and is disposed when control
                // leaves this block, including through an exception.
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    // The stored procedure resolves the logged-in user name and the parent id to a
                    // user row; FirstOrDefault gives null when no row matches.
                    var objMultipleMerchantIdByEmailId = db.usp_MultipleMobileMerchantIdByEmailId(objGenrateInvoiceByACHRequest.LoggedInUserName, objGenrateInvoiceByACHRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objMultipleMerchantIdByEmailId, null))
                    {
                        // Language is looked up only when a user row was found, using that row's
                        // id and sub-user flag.
                        userlanguage = GetUserLanguage(Convert.ToInt32(objMultipleMerchantIdByEmailId.UserId), Convert.ToBoolean(objMultipleMerchantIdByEmailId.IsSubUser));
                    }
                    // An invoice number sent by the client is kept; a missing or empty one is
                    // replaced by a freshly generated six-digit value.
                    if (string.IsNullOrEmpty(objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber))
                    {
                        invoiceNumberStr = Get6Digits();
                    }
                    else
                    {
                        invoiceNumberStr = objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber;
                    }
                    // A collision with an existing invoice number causes one new draw; that second
                    // value is used without being checked again.
                    if (CheckInvoiceAlreadyExists(invoiceNumberStr) > 0)
                    {
                        invoiceNumberStr = Get6Digits();
                    }
                    string recieptNumberStr = string.Empty;
                    // The receipt number is always generated here and never taken from the
                    // request. It gets the same single redraw on a collision.
                    recieptNumberStr = Get6Digits();
                    if (CheckReceiptNumberAlreadyExists(recieptNumberStr) > 0)
                    {
                        recieptNumberStr = Get6Digits();
                    }
                    // Both final numbers are written back into the request object, so later reads
                    // of the request see them, including the payment-detail lookup after the
                    // payment is saved.
                    objGenrateInvoiceByACHRequest.InvoiceDetails.ReceiptNumber = recieptNumberStr;
                    objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber = invoiceNumberStr;
                    // Maps the request fields onto a new InvoiceDetails entity; the lines after it
                    // override or add the payment-specific fields.
                    objInvoiceDetails = GenericHandler.SetInvoiceDetailsValue(objGenrateInvoiceByACHRequest.InvoiceDetails);
                    // CardNumber holds the account number from the request as received; only the
                    // copies placed on the ACH request are encrypted.
                    objInvoiceDetails.CardNumber = objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER;
                    // The invoice is saved as Failed with payment mode Check before the charge, so
                    // a declined ACH call leaves the row in that state; approval later moves it to
                    // Due or Success.
                    objInvoiceDetails.PaymentStatus = MessageLog.Failed.ToString();
                    objInvoiceDetails.PaymentMode = MessageLog.Check.ToString();
                    // UserId and IsSubUser come from the stored-procedure row, not from the
                    // request.
                    objInvoiceDetails.UserId = objMultipleMerchantIdByEmailId.UserId;
                    objInvoiceDetails.IsSubUser = Convert.ToBoolean(objMultipleMerchantIdByEmailId.IsSubUser);
                    objInvoiceDetails.CreatedBy = objGenrateInvoiceByACHRequest.LoggedInUserName;
                    // Creation time is stored in UTC.
                    objInvoiceDetails.CreatedDate = DateTime.UtcNow;
                    // The request's Discount is converted to decimal for the entity.
                    objInvoiceDetails.Discount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                    db.InvoiceDetails.Add(objInvoiceDetails);
                    // Saving now gives the invoice its database Id and makes it findable by
                    // invoice number after approval.
                    db.SaveChanges();
                    // Sub-users act for their parent merchant, so the parent's id becomes the
                    // owner id. Convert.ToInt32 gives 0 for a null Parent_UserId.
                    if (Convert.ToBoolean(objMultipleMerchantIdByEmailId.IsSubUser))
                    {
                        userId = Convert.ToInt32(objMultipleMerchantIdByEmailId.Parent_UserId);
                    }
                    else
                    {
                        // A null UserId yields 0.
                        userId = objMultipleMerchantIdByEmailId.UserId ?? 0;
                    }
                    // Controls whether the receipt mail includes a review request.
                    if (objGenrateInvoiceByACHRequest.IsReviewGenerationEnable)
                    {
                        isReviewEnable = true;
                    }
                    else
                    {
                        isReviewEnable = false;
                    }

                    // Merchant details are loaded for the owner id, so a sub-user's sale carries
                    // the parent merchant's name on the ACH request and on the receipt.
                    objMerchantDetails = GetMerchantDetails(userId, false);
                    // Logs the merchant details twice: once through string concatenation, which
                    // uses the object's ToString, and once as serialized JSON.
                    ErrorLogging.LogInfo("Generate Invoice Merchant Info MerchantId:" + objInvoiceDetails.MerchantId + ",MerchantInfo Response:" + objMerchantDetails);
                    ErrorLogging.LogInfo("Generate Invoice Merchant Info :" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(objMerchantDetails));
                    // Without merchant details no charge is attempted, and the response is
                    // returned with none of its status fields set by this method.
                    if (!object.Equals(objMerchantDetails, null))
                    {
                        // The ACH request is tied to the owner id, not to the sub-user who made
                        // the sale.
                        achrequest.UserID = userId;
                        achrequest.TERMINAL_ID = string.Empty;
                        achrequest.ACCOUNT_TYPE = MessageLog.Checking.ToString();
                        // The account and routing numbers are encrypted with EncryptManager before
                        // they are placed on the request.
                        achrequest.ACCOUNT_NUMBER = EncryptManager.EncryptACH(objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER);
                        // Identifier, SEC code, address, phone and company name come from app
                        // settings, not from the customer. A missing key makes ToString throw,
                        // which the catch turns into a Failed response after the invoice row is
                        // already saved.
                        achrequest.IDENTIFIER =ConfigurationManager.AppSettings["IDENTIFIER"].ToString();
                        achrequest.SEC_CODE = ConfigurationManager.AppSettings["SecCode"].ToString();
                        // CHECK_AMOUNT is the paid amount, not the invoice total, so a partial
                        // payment charges only that part; for example, paid 40 on a total of 100
                        // sends "40".
                        achrequest.CHECK_AMOUNT = Convert.ToString(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                        // The check number is passed through from the request unchanged.
                        achrequest.CHECK_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.CHECK_NUMBER;
                        achrequest.ROUTING_NUMBER = EncryptManager.EncryptACH(objGenrateInvoiceByACHRequest.AchRequest.ROUTING_NUMBER);
                        achrequest.CITY = ConfigurationManager.AppSettings["CITY"].ToString();
                        achrequest.STATE = ConfigurationManager.AppSettings["STATE"].ToString();
                        // The name fields carry the merchant's first and last name.
                        achrequest.FIRST_NAME = objMerchantDetails.FirstName;
                        achrequest.LAST_NAME = objMerchantDetails.LastName;
                        achrequest.PHONE_NUMBER = ConfigurationManager.AppSettings["PHONE_NUMBER"].ToString();
                        achrequest.ZIP = ConfigurationManager.AppSettings["ZIP"].ToString();
                        // Courtesy card, terminal and driver's-licence fields are sent as empty
                        // strings.
                        achrequest.COURTESY_CARD_ID = string.Empty;
                        achrequest.COMPANY_NAME = ConfigurationManager.AppSettings["CompanyName"].ToString();
                        achrequest.ADDRESS1 = ConfigurationManager.AppSettings["ADDRESS1"].ToString();
                        achrequest.ADDRESS2 = ConfigurationManager.AppSettings["ADDRESS2"].ToString();
                        achrequest.DL_NUMBER = string.Empty;
                        // Sends the request and waits for the reply; the Result string on the
                        // response decides which branch runs.
                        ACHResponse objContRes = GenericHandler.SendACHServerGenerateInvoice(achrequest);

                        // Approval is matched by comparing the lower-cased Result with
                        // MobileAppStaticValue.approval. A null response or a null Result falls to
                        // the failure branch.
                        if (objContRes != null && objContRes.Result != null && objContRes.Result.ToLower() == MobileAppStaticValue.approval)
                        {
                            if (objContRes.Result.ToLower() == MobileAppStaticValue.approval)
                            {
                                // Reloads the invoice saved earlier by its number, so that every
                                // child row below uses its database Id.
                                InvoiceDetails objInvDetails = db.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                objInvDetails.PaymentMode = MessageLog.Check.ToString();
                                db.SaveChanges();
                                // Declared outside the item loop; after the loop its fields hold
                                // the values of the last item processed.
                                MobileItemsDetails itemDetails = new MobileItemsDetails();
                                // Each order-level discount is saved as its own row against the
                                // invoice Id, with one SaveChanges per row.
                                if (objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts != null)
                                {
                                    foreach (OrderDiscount objOrderDiscount in objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts)
                                    {
                                        MobileOrderDiscount objMobileOrderDiscount = new MobileOrderDiscount();
                                        objMobileOrderDiscount.Discount = objOrderDiscount.Discount;
                                        objMobileOrderDiscount.Price = objOrderDiscount.Price;
                                        objMobileOrderDiscount.InvoiceId = objInvDetails.Id;
                                        objMobileOrderDiscount.amount = objOrderDiscount.Amount;
                                        objMobileOrderDiscount.dollarOrPercent = objOrderDiscount.DollarOrPercent;
                                        objMobileOrderDiscount.CustomDiscount = objOrderDiscount.CustomDiscount;
                                        db.MobileOrderDiscount.Add(objMobileOrderDiscount);
                                        db.SaveChanges();
                                    }
                                }
                                if (objGenrateInvoiceByACHRequest.InvoiceDetails.Items != null)
                                {
                                    // Each request item becomes an item row, then its stock,
                                    // split, modifier, discount and tax rows are written in that
                                    // order.
                                    foreach (Items objItem in objGenrateInvoiceByACHRequest.InvoiceDetails.Items)
                                    {
                                        // Every item row points at the reloaded invoice's Id.
                                        itemDetails.InvoiceId = objInvDetails.Id;
                                        // Null text fields become empty strings and null numbers
                                        // become 0 before the row is saved;
                                        // LeftQuantityAfterRefund starts equal to the sold
                                        // quantity.
                                        itemDetails.ItemName = objItem.ItemName == null ? string.Empty : objItem.ItemName;
                                        itemDetails.Category = objItem.Category == null ? string.Empty : objItem.Category;
                                        itemDetails.IsInventoryItem = objItem.IsInventoryItem;
                                        itemDetails.InventoryID = objItem.ItemId;
                                        itemDetails.Quantity = objItem.Quantity == null ? 0 : objItem.Quantity;
                                        itemDetails.LeftQuantityAfterRefund = objItem.Quantity == null ? 0 : objItem.Quantity;
                                        itemDetails.Amount = objItem.Amount == null ? 0 : objItem.Amount;
                                        itemDetails.FoodAmount = objItem.FoodAmount == null ? 0 : objItem.FoodAmount;
                                        itemDetails.ItemTaxAmount = objItem.ItemTaxAmount == null ? 0 : objItem.ItemTaxAmount;
                                        itemDetails.IsActive = true;
                                        itemDetails.CreatedDate = DateTime.UtcNow;
                                        // A null item discount becomes 0; otherwise it is
                                        // converted to decimal.
                                        itemDetails.Discount = objItem.Discount == null ? 0 : Convert.ToDecimal(objItem.Discount);
                                        itemDetails.ItemODAmount = objItem.ItemODAmount == null ? 0 : objItem.ItemODAmount;
                                        // Every item row is flagged as part of a split payment
                                        // whenever the request has at least one split item,
                                        // whether or not that item itself was split.
                                        itemDetails.IsSplitItemPayment = objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems != null && objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems.Count > 0 ? true : false;
                                        db.MobileItemsDetails.Add(itemDetails);
                                        // Saving here gives the row its ItemId, which the stock
                                        // update, the ItemIds list and every child row below rely
                                        // on.
                                        db.SaveChanges();
                                        if (itemDetails.IsInventoryItem)
                                        {
                                            // Stock is reduced only for inventory items with a
                                            // positive InventoryID whose name is not "gift card"
                                            // in any letter case; the reorder-level check runs
                                            // right after on the same context.
                                            if (itemDetails.InventoryID > 0 && itemDetails.ItemName.ToLower() != "gift card")
                                            {
                                                // The stock method receives the inventory id, the
                                                // sold quantity, the new item row's id and the table
                                                // name of that row.
                                                blQuantitymanage.MinusInventoryItemStock(itemDetails.InventoryID ?? 0, itemDetails.Quantity ?? 0, itemDetails.ItemId, "MobileItemsDetails", db);
                                                ChkInventoryReorderQuantityLevel(itemDetails.InventoryID ?? 0, userId, db);
                                            }
                                        }

                                        // Builds the comma list without a leading comma; for
                                        // example, ids 12 then 15 give "12,15".
                                        if (itemDetails.ItemId > 0)
                                        {
                                            if (string.IsNullOrEmpty(items))
                                            {
                                                items = items + Convert.ToString(itemDetails.ItemId);
                                            }
                                            else
                                            {
                                                items = items + "," + Convert.ToString(itemDetails.ItemId);
                                            }
                                        }
                                        // Adds the item's Amount, or 0 when it is null, to the
                                        // subtotal; for example, items of 50 and 30 give 80.
                                        subTotalAmount = subTotalAmount + (itemDetails.Amount ?? 0);
                                        // When split items are present, the first split line whose
                                        // ItemName equals this item's name is saved as the paid
                                        // portion of the item. The inner loop breaks after it, so
                                        // each item gets at most one split row per request.
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems != null)
                                        {
                                            // Re-reads the item row just saved to copy its key,
                                            // inventory data and amounts into the split row.
                                            MobileItemsDetails objMobileItemsDetails = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvDetails.Id && x.ItemId == itemDetails.ItemId).FirstOrDefault();
                                            foreach (SplitItems splitInvoice in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems)
                                            {
                                                if (splitInvoice.ItemName == itemDetails.ItemName)
                                                {
                                                    // The split row takes its item id, invoice id and
                                                    // inventory data from the saved item row, and its
                                                    // paid quantity, amounts, tax, discount and category
                                                    // from the request's split line.
                                                    splitItemDetails.ItemID = objMobileItemsDetails.ItemId;
                                                    splitItemDetails.ItemName = splitInvoice.ItemName;
                                                    splitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                                    splitItemDetails.PaidAmount = splitInvoice.Amount;
                                                    splitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                    splitItemDetails.PaidDiscount = splitInvoice.Discount;
                                                    splitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                    splitItemDetails.InvoiceId = objMobileItemsDetails.InvoiceId;
                                                    splitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                                    splitItemDetails.IsInventoryItem = objMobileItemsDetails.IsInventoryItem;
                                                    splitItemDetails.InventoryID = objMobileItemsDetails.InventoryID;
                                                    splitItemDetails.IsRefunded = false;
                                                    // The split row's LeftQuantityAfterRefund starts as
                                                    // the split's own paid quantity.
                                                    splitItemDetails.LeftQuantityAfterRefund = splitInvoice.Quantity;
                                                    splitItemDetails.Category = splitInvoice.Category==null?string.Empty:splitInvoice.Category;
                                                    // The invoice-level paid order-discount and paid tax
                                                    // amounts are copied onto each split row saved.
                                                    splitItemDetails.PaidODAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidODAmount;
                                                    splitItemDetails.PaidTaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidTaxAmount;
                                                    db.MobileItemSplitDetails.Add(splitItemDetails);
                                                    // Saving assigns the SplitID that the request line,
                                                    // the SplitItemIds list and the child rows below
                                                    // use.
                                                    db.SaveChanges();
                                                    // The request's split line is updated with the new
                                                    // keys and remainders; these edited lines are
                                                    // returned in the response.
                                                    splitInvoice.ItemID = objMobileItemsDetails.ItemId;
                                                    splitInvoice.SplitID = splitItemDetails.SplitID;

                                                    // Each remainder is the item value minus the split
                                                    // value, with 0 when either side is null; for
                                                    // example, an item quantity of 3 with 1 paid leaves
                                                    // 2, and an Amount of 30 with 12 paid leaves 18.
                                                    splitInvoice.LeftQuantityAfterSplit = objMobileItemsDetails.Quantity == null ? 0 : (objMobileItemsDetails.Quantity - splitInvoice.Quantity == null ? 0 : (int)(objMobileItemsDetails.Quantity - splitInvoice.Quantity));

                                                    splitInvoice.LeftAmountAfterSplit = objMobileItemsDetails.Amount == null ? 0 : (objMobileItemsDetails.Amount - splitInvoice.Amount == null ? 0 : (double)(objMobileItemsDetails.Amount - splitInvoice.Amount));

                                                    // The item row's Discount is converted to double
                                                    // before the subtraction; for example, an item
                                                    // discount of 5 with 2 paid on the split leaves 3.
                                                    splitInvoice.RemainingItemDiscount = objMobileItemsDetails.Discount == null ? 0 : (Convert.ToDouble(objMobileItemsDetails.Discount) - splitInvoice.Discount == null ? 0 : (double)(Convert.ToDouble(objMobileItemsDetails.Discount) - splitInvoice.Discount));

                                                    splitInvoice.RemainingItemTaxAmount = objMobileItemsDetails.ItemTaxAmount == null ? 0 : (objMobileItemsDetails.ItemTaxAmount - splitInvoice.ItemTaxAmount == null ? 0 : (double)(objMobileItemsDetails.ItemTaxAmount - splitInvoice.ItemTaxAmount));

                                                    splitInvoice.RemainingItemODAmount = objMobileItemsDetails.ItemODAmount == null ? 0 : (objMobileItemsDetails.ItemODAmount - splitInvoice.ItemODAmount == null ? 0 : (double)(objMobileItemsDetails.ItemODAmount - splitInvoice.ItemODAmount));
                                                    // The request item gets the left quantity, but a
                                                    // remainder of 0 is replaced by the full item
                                                    // quantity; for example, quantity 2 with 1 paid
                                                    // gives 1, while quantity 2 with 2 paid gives 2.
                                                    objItem.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit == 0 ? (objMobileItemsDetails.Quantity == null ? 0 : (int)objMobileItemsDetails.Quantity) : (int)splitInvoice.LeftQuantityAfterSplit;
                                                    // The request item also receives the paid
                                                    // order-discount and tax amounts of its split row,
                                                    // so the response shows them per item.
                                                    objItem.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                    objItem.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;

                                                    // The response's PaidSubtotalAmount adds up the paid
                                                    // amounts of all saved split rows; for example,
                                                    // splits of 12 and 18 give 30.
                                                    objInvoiceDetailData.PaidSubtotalAmount = objInvoiceDetailData.PaidSubtotalAmount+(splitItemDetails.PaidAmount ?? 0);
                                                    // Only a positive SplitID is added to the comma
                                                    // list, in the same format as the item ids, for
                                                    // example "41,42".
                                                    if (splitInvoice.SplitID > 0)
                                                    {
                                                        if (string.IsNullOrEmpty(splititems))
                                                        {
                                                            splititems = splititems + Convert.ToString(splitInvoice.SplitID);
                                                        }
                                                        else
                                                        {
                                                            splititems = splititems + "," + Convert.ToString(splitInvoice.SplitID);
                                                        }
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        if (objItem.Modifiers != null)
                                        {
                                            // Each modifier is saved against this item and
                                            // invoice, then its stock is reduced by its quantity
                                            // and its reorder level is checked for the owner id.
                                            foreach (ItemModifier modifier in objItem.Modifiers)
                                            {
                                                MobileItemModifier mobileItemModifiers = new MobileItemModifier();
                                                mobileItemModifiers.ModifierID = modifier.ModifierID;
                                                mobileItemModifiers.Modifier = modifier.Modifier;
                                                mobileItemModifiers.Price = modifier.Price;
                                                mobileItemModifiers.ItemId = itemDetails.ItemId;
                                                mobileItemModifiers.Quantity = modifier.Quantity;
                                                mobileItemModifiers.InvoiceId = objInvDetails.Id;
                                                db.MobileItemModifier.Add(mobileItemModifiers);
                                                db.SaveChanges();
                                                if (mobileItemModifiers != null)
                                                {
                                                    // The modifier id is converted with Convert.ToInt32,
                                                    // so a null ModifierID passes 0; the saved modifier
                                                    // row's ID and table name identify the source row.
                                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(mobileItemModifiers.ModifierID), mobileItemModifiers.Quantity, mobileItemModifiers.ID, "MobileItemModifier", db);
                                                    ChkModifierReorderQuantityLevel(mobileItemModifiers.ModifierID ?? 0, userId, db);
                                                }
                                            }
                                        }
                                        if (objItem.ItemDiscounts != null)
                                        {
                                            // Item-level discounts are saved per item with this
                                            // item's ItemId and the invoice Id, including amount,
                                            // dollar-or-percent flag and custom discount.
                                            foreach (ItemDiscount itemDiscounts in objItem.ItemDiscounts)
                                            {
                                                MobileItemDiscount mobileItemDiscounts = new MobileItemDiscount();
                                                mobileItemDiscounts.Discount = itemDiscounts.Discount;
                                                mobileItemDiscounts.Price = itemDiscounts.Price;
                                                mobileItemDiscounts.ItemId = itemDetails.ItemId;
                                                mobileItemDiscounts.InvoiceId = objInvDetails.Id;
                                                mobileItemDiscounts.amount = itemDiscounts.Amount;
                                                mobileItemDiscounts.dollarOrPercent = itemDiscounts.DollarOrPercent;
                                                mobileItemDiscounts.CustomDiscount = itemDiscounts.CustomDiscount;
                                                db.MobileItemDiscount.Add(mobileItemDiscounts);
                                                db.SaveChanges();
                                            }
                                        }
                                        if (objItem.ItemTax != null)
                                        {
                                            // Each tax on the item is saved as an active row;
                                            // TaxValue is converted to double.
                                            foreach (ItemTax itemTax in objItem.ItemTax)
                                            {
                                                MobileItemTaxInvoice mobileItemTaxInvoice = new MobileItemTaxInvoice();
                                                mobileItemTaxInvoice.TaxId = itemTax.TaxId;
                                                mobileItemTaxInvoice.TaxName = itemTax.TaxName;
                                                mobileItemTaxInvoice.TaxValue = Convert.ToDouble(itemTax.TaxValue);
                                                mobileItemTaxInvoice.ItemId = itemDetails.ItemId;
                                                mobileItemTaxInvoice.IsActive = true;
                                                mobileItemTaxInvoice.InvoiceId = objInvDetails.Id;
                                                mobileItemTaxInvoice.Percentage = itemTax.Percentage;
                                                db.MobileItemTaxInvoice.Add(mobileItemTaxInvoice);
                                                db.SaveChanges();
                                            }
                                        }
                                        // Second pass over all split lines for this item. It
                                        // normalizes nulls on every line and writes split-level
                                        // modifiers, discounts, taxes and order discounts only for
                                        // the line tied to the split row saved above.
                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems != null)
                                        {
                                            foreach (SplitItems splitInvoice in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems)
                                            {
                                                // The lookup pairs this item's ItemId and the line's
                                                // name with the SplitID of the most recently saved
                                                // split row, so it finds a row only for the line
                                                // matched to this item; the other lines get null and
                                                // no child rows.
                                                MobileItemSplitDetails objMobileItemSplitDetails = db.MobileItemSplitDetails.Where(x => x.ItemID == itemDetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                if (splitInvoice != null)
                                                {
                                                    // Only the line whose name matches this item takes
                                                    // the request item's ItemId.
                                                    if (splitInvoice.ItemName == itemDetails.ItemName)
                                                    {
                                                        splitInvoice.ItemID = objItem.ItemId;
                                                    }
                                                    splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                    // Null fields on the request line are replaced with
                                                    // empty strings or 0 so the response carries no
                                                    // nulls there; IsRefunded is reset to false.
                                                    splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                    splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                    splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                    if (splitInvoice.ItemName == itemDetails.ItemName)
                                                    {
                                                        // For the matching line, the request line's
                                                        // LeftQuantityAfterRefund becomes the item's full
                                                        // quantity; the saved split row keeps the split
                                                        // quantity it was given.
                                                        splitInvoice.LeftQuantityAfterRefund = itemDetails.Quantity == null ? 0 : (int)itemDetails.Quantity;
                                                    }
                                                    splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                    splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                    splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                    splitInvoice.Discount = splitInvoice.Discount == null ? 0 : (double)splitInvoice.Discount;
                                                    splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                                    splitInvoice.IsRefunded = false;
                                                    if (objMobileItemSplitDetails != null)
                                                    {
                                                        // Split modifiers are only recorded; unlike item
                                                        // modifiers, no stock change or reorder check runs
                                                        // for them.
                                                        if (splitInvoice.Modifiers != null)
                                                        {
                                                            foreach (ItemModifier modifierSplit in splitInvoice.Modifiers)
                                                            {
                                                                MobileSplitItemModifier mobileSplitItemModifiers = new MobileSplitItemModifier();
                                                                mobileSplitItemModifiers.ModifierID = modifierSplit.ModifierID;
                                                                mobileSplitItemModifiers.Price = modifierSplit.Price;
                                                                mobileSplitItemModifiers.Modifier = modifierSplit.Modifier;
                                                                mobileSplitItemModifiers.ItemId = itemDetails.ItemId;
                                                                mobileSplitItemModifiers.Quantity = modifierSplit.Quantity;
                                                                mobileSplitItemModifiers.InvoiceId = objInvDetails.Id;
                                                                // Every split child row carries the found split
                                                                // row's SplitID together with this item's ItemId and
                                                                // the invoice Id.
                                                                mobileSplitItemModifiers.SplitID = objMobileItemSplitDetails.SplitID;
                                                                db.MobileSplitItemModifier.Add(mobileSplitItemModifiers);
                                                                db.SaveChanges();
                                                            }
                                                        }
                                                        if (splitInvoice.ItemDiscounts != null)
                                                        {
                                                            foreach (ItemDiscount itemDiscountSplit in splitInvoice.ItemDiscounts)
                                                            {
                                                                MobileSplitItemDiscount mobileSplitItemDiscounts = new MobileSplitItemDiscount();
                                                                mobileSplitItemDiscounts.Discount = itemDiscountSplit.Discount;
                                                                mobileSplitItemDiscounts.Price = itemDiscountSplit.Price;
                                                                mobileSplitItemDiscounts.ItemID = itemDetails.ItemId;
                                                                mobileSplitItemDiscounts.InvoiceId = objInvDetails.Id;
                                                                mobileSplitItemDiscounts.Amount = itemDiscountSplit.Amount;
                                                                mobileSplitItemDiscounts.dollarOrPercent = itemDiscountSplit.DollarOrPercent;
                                                                mobileSplitItemDiscounts.SplitID = objMobileItemSplitDetails.SplitID;
                                                                db.MobileSplitItemDiscount.Add(mobileSplitItemDiscounts);
                                                                db.SaveChanges();
                                                            }
                                                        }
                                                        // Split taxes mirror the item tax rows and add the
                                                        // SplitID; TaxValue is again converted to double.
                                                        if (splitInvoice.ItemTax != null)
                                                        {
                                                            foreach (ItemTax itemTaxSplit in splitInvoice.ItemTax)
                                                            {
                                                                MobileSplitItemTaxInvoice mobileSplitItemTaxInvoice = new MobileSplitItemTaxInvoice();
                                                                mobileSplitItemTaxInvoice.TaxID = itemTaxSplit.TaxId;
                                                                mobileSplitItemTaxInvoice.TaxName = itemTaxSplit.TaxName;
                                                                mobileSplitItemTaxInvoice.TaxValue = Convert.ToDouble(itemTaxSplit.TaxValue);
                                                                mobileSplitItemTaxInvoice.ItemId = itemDetails.ItemId;
                                                                mobileSplitItemTaxInvoice.IsActive = true;
                                                                mobileSplitItemTaxInvoice.InvoiceId = objInvDetails.Id;
                                                                mobileSplitItemTaxInvoice.Percentage = itemTaxSplit.Percentage;
                                                                mobileSplitItemTaxInvoice.SplitID = objMobileItemSplitDetails.SplitID;
                                                                db.MobileSplitItemTaxInvoice.Add(mobileSplitItemTaxInvoice);
                                                                db.SaveChanges();
                                                            }
                                                        }
                                                        // The whole order-level split discount list is
                                                        // written once for each item that has a matched
                                                        // split row, and each copy is tagged with that
                                                        // item's ItemId and SplitID.
                                                        if (objGenrateInvoiceByACHRequest.InvoiceDetails.SplitOrderDiscounts != null)
                                                        {
                                                            foreach (SplitOrderDiscount splitOrderDiscount in objGenrateInvoiceByACHRequest.InvoiceDetails.SplitOrderDiscounts)
                                                            {
                                                                MobileSplitOrderDiscount objMobileSplitOrderDiscount = new MobileSplitOrderDiscount();
                                                                objMobileSplitOrderDiscount.Discount = splitOrderDiscount.Discount;
                                                                objMobileSplitOrderDiscount.Price = splitOrderDiscount.Price;
                                                                objMobileSplitOrderDiscount.InvoiceId = objInvDetails.Id;
                                                                objMobileSplitOrderDiscount.amount = splitOrderDiscount.Amount;
                                                                objMobileSplitOrderDiscount.dollarOrPercent = splitOrderDiscount.DollarOrPercent;
                                                                objMobileSplitOrderDiscount.SplitID = objMobileItemSplitDetails.SplitID;
                                                                objMobileSplitOrderDiscount.ItemID = itemDetails.ItemId;
                                                                db.MobileSplitOrderDiscount.Add(objMobileSplitOrderDiscount);
                                                                db.SaveChanges();
                                                            }
                                                        }
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                                // A paid amount below the total marks the invoice Due and a split
                                // payment; an equal or higher amount marks it Success and fully
                                // paid. For example, 40 of 100 gives Due, and 100 of 100 gives
                                // Success.
                                if (objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount < objGenrateInvoiceByACHRequest.InvoiceDetails.TotalAmount)
                                {
                                    objInvDetails.PaymentStatus = MessageLog.Due.ToString();
                                    // The invoice's PaidAmount is set to this payment's amount.
                                    objInvDetails.PaidAmount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                    objInvDetails.TotalAmountPaid = false;
                                    objInvDetails.IsSplitPayment = true;
                                    // Both branches fill the payment record the same way, and its
                                    // own PaymentStatus is Success in either case because this
                                    // payment was approved.
                                    objPaymentDetail.OrderNumber = invoiceNumberStr;
                                    // TenderType is stored lower-cased; a null TenderType throws
                                    // here and ends in the Failed response.
                                    objPaymentDetail.TenderType = objGenrateInvoiceByACHRequest.InvoiceDetails.TenderType.ToLower();
                                    objPaymentDetail.AmountTender = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountTender;
                                    objPaymentDetail.AmountChanges = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountChanges;
                                    objPaymentDetail.PaidAmount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                    objPaymentDetail.CreatedDate = DateTime.UtcNow;
                                    // CreatedOn holds the acting user's id from the
                                    // stored-procedure row, not the owner id.
                                    objPaymentDetail.CreatedOn = objMultipleMerchantIdByEmailId.UserId;
                                    // Links the payment to the ACH transaction id returned by the
                                    // service, converted to int.
                                    objPaymentDetail.ACHTransactionsInfoId = Convert.ToInt32(objContRes.ACHTransactionInfoID);
                                    objPaymentDetail.ReceiptNumber = recieptNumberStr;
                                    objPaymentDetail.PaymentMode = MessageLog.Check.ToString();
                                    objPaymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                    objPaymentDetail.TipAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TipAmount ?? 0;
                                    objPaymentDetail.OrderDiscount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                                    objPaymentDetail.TaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TaxAmount;
                                    objPaymentDetail.OrderType = objGenrateInvoiceByACHRequest.InvoiceDetails.OrderType;
                                    // The comma lists built during the item loop are stored, so
                                    // the split details can be rebuilt from the payment record
                                    // alone.
                                    objPaymentDetail.ItemIds = items;
                                    objPaymentDetail.SplitItemIds = splititems;
                                }
                                else
                                {
                                    objInvDetails.PaymentStatus = MessageLog.Success.ToString();
                                    objInvDetails.PaidAmount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                    objInvDetails.TotalAmountPaid = true;
                                    objInvDetails.IsSplitPayment = false;
                                    objPaymentDetail.OrderNumber = invoiceNumberStr;
                                    objPaymentDetail.TenderType = objGenrateInvoiceByACHRequest.InvoiceDetails.TenderType.ToLower();
                                    objPaymentDetail.AmountTender = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountTender;
                                    objPaymentDetail.AmountChanges = objGenrateInvoiceByACHRequest.InvoiceDetails.AmountChanges;
                                    objPaymentDetail.PaidAmount = Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                    objPaymentDetail.CreatedDate = DateTime.UtcNow;
                                    objPaymentDetail.CreatedOn = objMultipleMerchantIdByEmailId.UserId;
                                    objPaymentDetail.ACHTransactionsInfoId = Convert.ToInt32(objContRes.ACHTransactionInfoID);
                                    objPaymentDetail.ReceiptNumber = recieptNumberStr;
                                    objPaymentDetail.PaymentMode = MessageLog.Check.ToString();
                                    objPaymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                    objPaymentDetail.TipAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TipAmount ?? 0;
                                    objPaymentDetail.OrderDiscount =Convert.ToDecimal(objGenrateInvoiceByACHRequest.InvoiceDetails.Discount);
                                    objPaymentDetail.TaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.TaxAmount;
                                    objPaymentDetail.OrderType = objGenrateInvoiceByACHRequest.InvoiceDetails.OrderType;
                                    objPaymentDetail.ItemIds = items;
                                    objPaymentDetail.SplitItemIds = splititems;
                                }
                                // Saving the payment record together with the changes to the
                                // invoice status made above.
                                db.MobilePaymentDetail.Add(objPaymentDetail);
                                db.SaveChanges();
                                // Loads every payment record for this invoice number through the
                                // stored-procedure helper. The request's InvoiceNumber was set to
                                // invoiceNumberStr earlier, so this is the number actually saved.
                                objPaymentDetails = GetPaymentDetailByUSP(objGenrateInvoiceByACHRequest.InvoiceDetails.InvoiceNumber, db);
                                objInvoiceDetailData.PaymentDetails = objPaymentDetails;
                                if (objInvoiceDetailData.PaymentDetails != null)
                                {
                                    // For each payment, the SplitItemIds string is expanded back
                                    // into split items, and the sums of paid tax, paid order
                                    // discount and paid subtotal over those splits are set on the
                                    // payment.
                                    foreach (PaymentDetail objpayment in objInvoiceDetailData.PaymentDetails)
                                    {
                                        // The sums are nullable: one null PaidTaxAmount or
                                        // PaidODAmount makes that sum null for the rest of the
                                        // loop, because nullable addition with null yields null.
                                        double? subTotalAmountSum = 0;
                                        double? TaxAmountSum = 0;
                                        double? ODAmountSum = 0;
                                        if (objpayment.SplitItemIds != null)
                                        {
                                            string[] splitItemIds = objpayment.SplitItemIds.Split(',');
                                            // Split always returns at least one element, so this
                                            // holds even for an empty string, which gives one
                                            // blank entry.
                                            if (splitItemIds.Length > 0)
                                            {
                                                List<SplitItems> splitItemLists = new List<SplitItems>();
                                                for (int i = 0; i < splitItemIds.Length; i++)
                                                {
                                                    int splID = 0;
                                                    // TryParse leaves 0 for a blank or non-numeric
                                                    // entry; an entry joins the list only when a split
                                                    // row with that id is found.
                                                    int.TryParse(splitItemIds[i], out splID);
                                                    MobileItemSplitDetails objSplitPayment = db.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                                    if (objSplitPayment != null)
                                                    {
                                                        // The item row is looked up by ItemId alone to
                                                        // supply the food amount, refund flag, inventory
                                                        // flag, category and left quantity after refund.
                                                        MobileItemsDetails itemDetail = db.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                        SplitItems objSplitItems = new SplitItems();
                                                        objSplitItems.ItemID = objSplitPayment.ItemID;
                                                        objSplitItems.ItemName = objSplitPayment.ItemName;
                                                        // Amount is the split's paid amount, with 0 when it
                                                        // is null, and it feeds the subtotal sum below.
                                                        objSplitItems.Amount = objSplitPayment.PaidAmount == null ? 0 : objSplitPayment.PaidAmount;
                                                        objSplitItems.FoodAmount = itemDetail.FoodAmount == null ? 0 : itemDetail.FoodAmount;
                                                        objSplitItems.Quantity = objSplitPayment.PaidQuantity;
                                                        objSplitItems.ItemODAmount = objSplitPayment.PaidItemODAmount;
                                                        objSplitItems.ItemTaxAmount = objSplitPayment.PaidItemTaxAmount;
                                                        objSplitItems.IsRefunded = itemDetail.IsRefunded;
                                                        objSplitItems.IsInventoryItem = itemDetail.IsInventoryItem;
                                                        objSplitItems.Category = itemDetail.Category == null ? string.Empty : itemDetail.Category;
                                                        objSplitItems.LeftQuantityAfterRefund = itemDetail.LeftQuantityAfterRefund==null?0:Convert.ToInt32(itemDetail.LeftQuantityAfterRefund);
                                                        objSplitItems.Discount = objSplitPayment.PaidDiscount;
                                                        // Modifiers, discounts and taxes for the split are
                                                        // fetched by the item id and the current invoice's
                                                        // Id through helper methods that share this context.
                                                        objSplitItems.Modifiers = GetSplitItemModifiersByID(objSplitPayment.ItemID, objInvDetails.Id, db);
                                                        objSplitItems.ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.ItemID, objInvDetails.Id, db);
                                                        objSplitItems.ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.ItemID, objInvDetails.Id, db);
                                                        // Left after split is the item quantity minus the
                                                        // paid split quantity; for example, 3 minus 1 gives
                                                        // 2. A null on either side gives 0.
                                                        objSplitItems.LeftQuantityAfterSplit = itemDetail.Quantity==null?0:((itemDetail.Quantity - objSplitPayment.PaidQuantity) ?? 0);
                                                        objSplitItems.SplitID = splID;
                                                        objSplitItems.PaidTaxAmount = objSplitPayment.PaidTaxAmount;
                                                        objSplitItems.PaidODAmount = objSplitPayment.PaidODAmount;
                                                        splitItemLists.Add(objSplitItems);
                                                        // Running totals over the splits of this payment;
                                                        // for example, split amounts of 12 and 18 give a
                                                        // paid subtotal of 30.
                                                        TaxAmountSum = TaxAmountSum + objSplitPayment.PaidTaxAmount;
                                                        ODAmountSum = ODAmountSum + objSplitPayment.PaidODAmount;
                                                        subTotalAmountSum = subTotalAmountSum + objSplitItems.Amount;
                                                        List<MobileSplitOrderDiscount> objMobileSplitOrderDiscount = db.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();
                                                        if (objMobileSplitOrderDiscount != null && objMobileSplitOrderDiscount.Count > 0)
                                                        {
                                                            // The payment's SplitOrderDiscounts list is
                                                            // replaced, not extended, for each split id that has
                                                            // discount rows, so it ends with the discounts of
                                                            // the last such id in the string.
                                                            objpayment.SplitOrderDiscounts = objMobileSplitOrderDiscount.Select(x => new SplitOrderDiscount
                                                            {
                                                                Discount = x.Discount,
                                                                Price = x.Price,
                                                                InvoiceId = x.InvoiceId,
                                                                Amount = x.amount,
                                                                DollarOrPercent = x.dollarOrPercent,
                                                                ItemId = x.ItemID ?? 0,
                                                                SplitId = x.SplitID ?? 0
                                                            }).ToList();
                                                        }
                                                    }
                                                }
                                                // The sums and the list are set on the payment only
                                                // when the SplitItemIds string was present; other
                                                // payments keep the values from the lookup.
                                                objpayment.PaidODAmount = ODAmountSum;
                                                objpayment.PaidTaxAmount = TaxAmountSum;
                                                objpayment.PaidSubtotalAmount = subTotalAmountSum;
                                                objpayment.SplitItems = splitItemLists;
                                            }
                                        }
                                    }
                                }
                                objInvDetails.IssueDate = objInvDetails.IssueDate;
                                // Receipt settings are looked up by the invoice's Parent_UserID;
                                // with no matching row the logo flag stays false.
                                ReceiptConfiguration objRecConfig = db.ReceiptConfiguration.Where(x => x.UserID == objInvDetails.Parent_UserID).FirstOrDefault();
                                if (objRecConfig != null)
                                {
                                    isReceiptLogoEnabled = objRecConfig.IsReceiptLogoFlagEnable;

                                }
                                objInvoiceDetailsResponse.Message = "Transaction Approved Amount:" + itemDetails.Amount.ToString();
                                // The status text is localized with the user's language, and the
                                // status code is the success constant.
                                objInvoiceDetailsResponse.Status = GenericHandler.GetResourceValue("Success", userlanguage);
                                objInvoiceDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                                // Builds the receipt body from the saved invoice, the merchant,
                                // the request items and order discounts, the payment list and the
                                // review and logo flags, with payment mode Check.
                                string body = PopulateMailerBody(objInvDetails, objMerchantDetails, null, objGenrateInvoiceByACHRequest.InvoiceDetails.Items, MessageLog.Check.ToString(), transactionResponseModel, objPaymentDetails, isReviewEnable,
                                    isReceiptLogoEnabled, objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, null);
                                // Passes the invoice, items, merchant and built body on to
                                // GenerateResponseForMail with the same language, flags and
                                // payment list.
                                GenerateResponseForMail(objInvDetails, objGenrateInvoiceByACHRequest.InvoiceDetails.Items, objMerchantDetails, body, userlanguage, transactionResponseModel,
                                    objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts, objPaymentDetails, isReviewEnable, string.Empty, string.Empty);

                                // Split items, order discounts and items come from the request
                                // objects, which now carry the keys and remainders set while
                                // saving.
                                objInvoiceDetailData.SplitItems = objGenrateInvoiceByACHRequest.InvoiceDetails.SplitItems;
                                objInvoiceDetailData.OrderDiscounts = objGenrateInvoiceByACHRequest.InvoiceDetails.OrderDiscounts;
                                objInvoiceDetailData.Items = objGenrateInvoiceByACHRequest.InvoiceDetails.Items;
                                // Null numbers on the saved invoice become 0 and null strings
                                // become empty in the response.
                                objInvoiceDetailData.AmountChanges = objInvDetails.AmountChanges == null ? 0 : objInvDetails.AmountChanges;
                                objInvoiceDetailData.TaxPercentage = objInvDetails.TaxPercentage == null ? 0 : objInvDetails.TaxPercentage;
                                objInvoiceDetailData.TaxAmount = objInvDetails.TaxAmount == null ? 0 : objInvDetails.TaxAmount;
                                objInvoiceDetailData.MerchantId = objInvDetails.MerchantId == null ? string.Empty : objInvDetails.MerchantId;
                                objInvoiceDetailData.CustomerFirstName = objInvDetails.CustomerFirstName == null ? string.Empty : objInvDetails.CustomerFirstName;
                                objInvoiceDetailData.CustomerLastName = objInvDetails.CustomerLastName == null ? string.Empty : objInvDetails.CustomerLastName;
                                objInvoiceDetailData.CustomerMobileNumber = objInvDetails.CustomerMobileNumber == null ? string.Empty : objInvDetails.CustomerMobileNumber;
                                objInvoiceDetailData.CustomerEmailId = objInvDetails.CustomerEmailId == null ? string.Empty : objInvDetails.CustomerEmailId;
                                objInvoiceDetailData.SendVia = objInvDetails.SendVia == null ? string.Empty : objInvDetails.SendVia;
                                // TotalAmount is set here and set again further down as a double;
                                // the later assignment is the one that stays.
                                objInvoiceDetailData.TotalAmount = objInvDetails.TotalAmount == null ? 0 : objInvDetails.TotalAmount;
                                objInvoiceDetailData.SubTotalAmount = objInvDetails.SubTotalAmount == null ? 0 : objInvDetails.SubTotalAmount;
                                objInvoiceDetailData.InvoiceNumber = objInvDetails.InvoiceNumber == null ? string.Empty : objInvDetails.InvoiceNumber;
                                objInvoiceDetailData.PaymentStatus = objInvDetails.PaymentStatus == null ? string.Empty : objInvDetails.PaymentStatus;
                                objInvoiceDetailData.UserId = objInvDetails.UserId;
                                // IssueDate is turned into a string with the server's default
                                // format.
                                objInvoiceDetailData.IssueDate = Convert.ToString(objInvDetails.IssueDate);
                                // A null DueDate converts to DateTime.MinValue, so the short date
                                // string then shows that value instead of being empty.
                                objInvoiceDetailData.DueDate = Convert.ToDateTime(objInvDetails.DueDate).ToShortDateString();
                                objInvoiceDetailData.CompanyName = objInvDetails.CompanyName == null ? string.Empty : objInvDetails.CompanyName;
                                objInvoiceDetailData.CountryCode = objInvDetails.CountryCode == null ? string.Empty : objInvDetails.CountryCode;
                                objInvoiceDetailData.M_Language = objInvDetails.M_Language == null ? string.Empty : objInvDetails.M_Language;
                                objInvoiceDetailData.TenderType = objInvDetails.TenderType == null ? string.Empty : objInvDetails.TenderType;
                                objInvoiceDetailData.PaymentMode = objInvDetails.PaymentMode == null ? string.Empty : objInvDetails.PaymentMode;
                                objInvoiceDetailData.TipAmount = objInvDetails.TipAmount == null ? 0 : objInvDetails.TipAmount;
                                // The receipt number is read from the entity's RecieptNumber
                                // field.
                                objInvoiceDetailData.ReceiptNumber = objInvDetails.RecieptNumber == null ? string.Empty : objInvDetails.RecieptNumber;
                                objInvoiceDetailData.Latitude = objInvDetails.Latitude == null ? string.Empty : objInvDetails.Latitude;
                                objInvoiceDetailData.Longitude = objInvDetails.Longitude == null ? string.Empty : objInvDetails.Longitude;
                                objInvoiceDetailData.AmountTender = objInvDetails.AmountTender == null ? 0 : objInvDetails.AmountTender;
                                objInvoiceDetailData.IsRefundedTip = objInvDetails.IsRefundedTip;
                                objInvoiceDetailData.Parent_InvoiceNumber = objInvDetails.Parent_InvoiceNumber == null ? string.Empty : objInvDetails.Parent_InvoiceNumber;
                                // The merchant details loaded for the owner id are returned with
                                // the invoice.
                                objInvoiceDetailData.MerchantInfo = objMerchantDetails;
                                // Only the last four characters of the account number are
                                // returned. A number shorter than four characters makes Substring
                                // throw, which leads to the Failed response after the payment has
                                // already been saved.
                                objInvoiceDetailData.ACCOUNT_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER.Substring(objGenrateInvoiceByACHRequest.AchRequest.ACCOUNT_NUMBER.Length - 4, 4);
                                // The routing number is returned as it arrived in the request.
                                objInvoiceDetailData.ROUTING_NUMBER = objGenrateInvoiceByACHRequest.AchRequest.ROUTING_NUMBER;
                                // CHECK_AMOUNT and PaidAmount both echo this payment's amount as a
                                // double.
                                objInvoiceDetailData.CHECK_AMOUNT = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                objInvoiceDetailData.Discount = Convert.ToDouble(objInvDetails.Discount);
                                objInvoiceDetailData.TotalAmount = objInvDetails.TotalAmount == null ? 0 : Convert.ToDouble(objInvDetails.TotalAmount);
                                objInvoiceDetailData.ActualTotalAmount = objInvDetails.ActualTotalAmount == null ? 0 : Convert.ToDouble(objInvDetails.ActualTotalAmount);
                                objInvoiceDetailData.PaidAmount = Convert.ToDouble(objGenrateInvoiceByACHRequest.InvoiceDetails.PaidAmount);
                                // The remaining amount is the total minus the paid amount; for
                                // example, 100 − 40 gives 60. A null total gives 0.
                                objInvoiceDetailData.RemainingAmount = objInvDetails.TotalAmount == null ? 0 : (Convert.ToDouble(objInvDetails.TotalAmount) - Convert.ToDouble(objInvDetails.PaidAmount));
                                objInvoiceDetailData.TotalAmountPaid = objInvDetails.TotalAmountPaid;
                                objInvoiceDetailData.IsSplitPayment = objInvDetails.IsSplitPayment;
                                // The payment list assigned here is the one whose split details
                                // were rebuilt above.
                                objInvoiceDetailData.PaymentDetails = objPaymentDetails;
                                objInvoiceDetailData.PaidSubtotalAmount = objInvoiceDetailData.PaidSubtotalAmount;
                                // Paid order-discount and tax amounts are taken from the request,
                                // not from the sums computed per payment.
                                objInvoiceDetailData.PaidODAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidODAmount;
                                objInvoiceDetailData.PaidTaxAmount = objGenrateInvoiceByACHRequest.InvoiceDetails.PaidTaxAmount;
                                // PaidItemAmount is the split subtotal plus the paid tax minus the
                                // paid order discount; for example, 30 + 2.4 − 1 = 31.4.
                                objInvoiceDetailData.PaidItemAmount = objInvoiceDetailData.PaidSubtotalAmount + objInvoiceDetailData.PaidTaxAmount - objInvoiceDetailData.PaidODAmount;
                                // RemainingSplitItemAmount subtracts the paid split subtotal from
                                // the sum of all item amounts; for example, 80 − 30 = 50.
                                objInvoiceDetailData.RemainingSplitItemAmount = subTotalAmount - objInvoiceDetailData.PaidSubtotalAmount;
                                // An open order is closed only when this invoice is fully paid
                                // with status Success; a partial payment leaves it untouched.
                                if (objGenrateInvoiceByACHRequest.InvoiceDetails.OpenOrderID != null)
                                {
                                    if (objInvDetails.TotalAmountPaid)
                                    {
                                        if (objInvDetails.PaymentStatus.Equals(MessageLog.Success.ToString()))
                                        {
                                            int OpenID = 0;
                                            // A non-numeric OpenOrderID parses to 0.
                                            int.TryParse(objGenrateInvoiceByACHRequest.InvoiceDetails.OpenOrderID, out OpenID);
                                            int? invoiceUserId = objInvDetails.UserId;
                                            // The open order must belong to this invoice's user or
                                            // to the owner id, or have the owner as its parent; an
                                            // id from another merchant finds no row.
                                            InvoiceDetails objInvDetailsOpen = db.InvoiceDetails.Where(x => x.Id == OpenID && (x.UserId == invoiceUserId || x.UserId == userId || x.Parent_UserID == userId)).FirstOrDefault();
                                            if (objInvDetailsOpen != null)
                                            {
                                                // The open order stops being a draft, takes this
                                                // invoice's status and payment mode, and is flagged
                                                // deleted.
                                                objInvDetailsOpen.IsDraft = false;
                                                objInvDetailsOpen.PaymentStatus = MessageLog.Success.ToString();
                                                objInvDetailsOpen.PaymentMode = objInvDetails.PaymentMode;
                                                objInvDetailsOpen.IsDeleted = true;
                                                db.SaveChanges();
                                            }
                                        }
                                    }
                                }
                                // Response data is attached only on the approval path.
                                objInvoiceDetailsResponse.ResponseData = objInvoiceDetailData;
                            }
                        }
                        else
                        {
                            // On a decline, the service's Result text becomes the message when
                            // present; otherwise a localized "not generated" message is used.
                            if (objContRes != null)
                            {
                                if (objContRes.Result != null)
                                {
                                    objInvoiceDetailsResponse.Message = objContRes.Result;
                                }
                                else
                                {
                                    objInvoiceDetailsResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", userlanguage);
                                }
                            }
                            else
                            {
                                objInvoiceDetailsResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", userlanguage);
                            }
                            // The status text is localized, and the status code is the failure
                            // constant.
                            objInvoiceDetailsResponse.Status = GenericHandler.GetResourceValue("Failed", userlanguage);
                            objInvoiceDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            // Returns at once; the invoice row saved earlier keeps its Failed
                            // status.
                            return objInvoiceDetailsResponse;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the mail helpers after the payment is
                // saved, is logged and reported as Failed with the same localized message as a
                // decline.
                ErrorLogging.LogError(ex);
                objInvoiceDetailsResponse.Status = GenericHandler.GetResourceValue("Failed", userlanguage);
                objInvoiceDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                objInvoiceDetailsResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGeneratedACHPaymentFailed", userlanguage);
            }
            // Reached after approval, after the catch block, or when the merchant lookup gives
            // null and the charge branch is skipped.
            return objInvoiceDetailsResponse;
        }
    }
}
