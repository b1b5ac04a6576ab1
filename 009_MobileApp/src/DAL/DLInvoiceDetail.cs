/*
 * Records a payment by scanned cheque (MRDC) for a mobile order and builds the receipt response,
 * all inside one database transaction. InvoicePaymentByMRDC first resolves the user and, for a
 * reopened order, deletes the order's old lines. It then fixes the invoice and receipt numbers and
 * a short receipt link before submitting the cheque. Only a deposit reply of Created with a
 * success status and an item reference leads to writing the invoice, items, modifiers, discounts,
 * taxes, split rows and payment record. It then rebuilds the payment list, mail body and response
 * from what was stored. Stock, reorder checks, lookups and response building go through the
 * objDLDetails and blQuantitymanage helpers, which are handed the same dataContext.
 */
using MobileApp.Business;
using MobileApp.Entities;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Entity;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

using System.Text;
namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {
        #region MRDC2.0

        /// <summary>
        /// Exceptions inside are caught and turned into a CashReceiptResponse with the localized
        /// Failed status and a Message. Success carries statusCodeSuccess and the CheckSubmitted
        /// message. The request object is changed in place: InvoiceNumber, ReceiptNumber and the
        /// SplitItems entries are rewritten, and SplitItems is returned to the caller.
        /// </summary>
        public CashReceiptResponse InvoicePaymentByMRDC(Model.InvoiceDetailsRequest invoiceDetailRequest)
        {
            // objMRDC stays empty unless the request carries MRDCRequest; it is filled just before
            // the deposit call.
            ACHProfitStar.ModelAch.MRDCRequest objMRDC = new ACHProfitStar.ModelAch.MRDCRequest();
            CashReceiptResponse objInvoicepayment = new CashReceiptResponse();
            MobileApp.Model.CashReceiptResponseData objCashReceiptResponseData = new CashReceiptResponseData();
            // Starts from whatever RemoveNullValues returns and serves only as an accumulator.
            // PaidSubtotalAmount grows with each split row written, and PaymentDetails is later
            // filled from the stored payments. Both values are copied into the final response.
            objCashReceiptResponseData = objDLDetails.RemoveNullValues();
            MobileApp.Model.TransactionResponseModel objResponseModel = new MobileApp.Model.TransactionResponseModel();
            InvoiceDetails objInvoiceDetails = new InvoiceDetails();
            MobileApp.Model.MerchantInfo objMerchantInfo = new MobileApp.Model.MerchantInfo();
            MobileItemsDetails objItemsDetails = new MobileItemsDetails();
            MobileItemSplitDetails objSplitItemsDetails = new MobileItemSplitDetails();
            MobilePaymentDetail objPayDetail = new MobilePaymentDetail();
            List<PaymentDetail> objListPaymentDetails = new List<PaymentDetail>();
            var languageResource = string.Empty;
            // Running sum of every request item's Amount, used at the end for
            // RemainingSplitItemAmount; items of 30 and 20 leave it at 50.
            double AllitemAmount = 0;
            // Account the records are charged to: the parent user for a sub-user, otherwise the
            // user's own id. It is set once the user is resolved and before the deposit call.
            int CreatedByUserID = 0;
            // Comma-separated ids of the item rows and split rows created in this call. Both lists
            // are stored on the payment record, and SplitItemIds is read back later to rebuild
            // each payment's split items.
            string itemIds = string.Empty, splitPaymentIds = string.Empty;
            string receiptNumber = string.Empty, invNumber = string.Empty;
            string batchReference = string.Empty;
            // Id of the mRDCCheckDeposit row whose ItemReference matches the deposit reply. It
            // stays 0 when none is found, and then the payment's MrdcId is left unset.
            long mrdccheckid = 0;
            string appname = invoiceDetailRequest.AppName;
            bool includeTaxInvoice = false;
            // Any value above 0 makes the invoice step load and update the stored invoice with
            // this number instead of adding a new one. It is set to 1 for a reopened order that
            // has an invoice number.
            int existinvoicecode = 0;
            bool ReceiptLogo = false;
            #region
            try
            {
                using (MobileApp_Entities dataContext = new MobileApp_Entities())
                {
                    // Every SaveChanges below, including the per-row deletes of a reopened order,
                    // runs before Commit. An exception anywhere in the block therefore undoes the
                    // whole set through Rollback in the catch.
                    using (var dataContextTransaction = dataContext.Database.BeginTransaction())
                    {
                        try
                        {
                            // Resolves the caller from LoggedInUserName and ParentUserId. Only the
                            // first result row is used; no row at all leads to the invalidUser
                            // answer at the end.
                            usp_MultipleMobileMerchantIdByEmailId_Result objMultipleUserName = dataContext.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                            if (!object.Equals(objMultipleUserName, null))
                            {
                                // Language used for every localized message from here on. On the
                                // unknown-user path it never gets set and stays empty.
                                languageResource = objDLDetails.GetUserLanguage(Convert.ToInt32(objMultipleUserName.UserId), Convert.ToBoolean(objMultipleUserName.IsSubUser));
                                // A non-empty OpenOrderID names an order stored earlier. Its old
                                // discounts, items, modifiers and taxes are deleted, and
                                // everything is written again from this request, so the stored
                                // lines match what is being paid.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.OpenOrderID))
                                {
                                    // Convert.ToInt32 throws on text that is not a whole number.
                                    // That lands in the inner catch, rolls everything back and
                                    // reports InvoiceNotGenerated. A zero or negative id skips the
                                    // cleanup and the order is treated as new.
                                    int InvoId = invoiceDetailRequest.OpenOrderID == null ? 0 : Convert.ToInt32(invoiceDetailRequest.OpenOrderID);
                                    if (InvoId > 0)
                                    {
                                        var invoicelist = dataContext.InvoiceDetails.Where(x => x.Id == InvoId).FirstOrDefault();
                                        // Copying the stored number into the request marks the
                                        // order as existing, and the later invoice lookup and the
                                        // payment's OrderNumber both use it.
                                        invoiceDetailRequest.InvoiceNumber = invoicelist.InvoiceNumber;
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                        {
                                            // Makes the invoice step below update this stored
                                            // invoice rather than add a second one under the same
                                            // number.
                                            existinvoicecode = 1;
                                            // Order-level discounts of the old order are deleted,
                                            // and new ones are written from OrderDiscounts after
                                            // the invoice is saved. Each delete is saved on its
                                            // own but stays inside the open transaction.
                                            var orderdiscountlst = dataContext.MobileOrderDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (orderdiscountlst != null && orderdiscountlst.Count > 0)
                                            {
                                                foreach (var discount in orderdiscountlst)
                                                {
                                                    dataContext.Entry(discount).State = EntityState.Deleted;
                                                    dataContext.SaveChanges();
                                                }
                                            }
                                            var itemdetailslist = dataContext.MobileItemsDetails.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (itemdetailslist != null && itemdetailslist.Count > 0)
                                            {
                                                foreach (var itemsdetaillst in itemdetailslist)
                                                {
                                                    // Before an old item row is deleted, an inventory
                                                    // item with a positive InventoryID passes its
                                                    // quantity to AddInventoryItemStock. This pairs with
                                                    // the MinusInventoryItemStock call made when items
                                                    // are written below. Items named gift card, in any
                                                    // letter case, skip the stock call but are still
                                                    // deleted.
                                                    if (itemsdetaillst.IsInventoryItem)
                                                    {
                                                        if (itemsdetaillst.InventoryID > 0 && itemsdetaillst.InventoryID != null)
                                                        {
                                                            if (itemsdetaillst.ItemName.ToLower() != "gift card") //gift balance
                                                                blQuantitymanage.AddInventoryItemStock(itemsdetaillst.InventoryID ?? 0, itemsdetaillst.Quantity ?? 0, itemsdetaillst.ItemId, "MobileItemsDetails", dataContext);
                                                        }
                                                    }
                                                    dataContext.Entry(itemsdetaillst).State = EntityState.Deleted;
                                                    dataContext.SaveChanges();
                                                }
                                            }
                                            //modifiers
                                            var itemmodifierlist = dataContext.MobileItemModifier.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (itemmodifierlist != null && itemmodifierlist.Count > 0)
                                            {
                                                // Each old modifier passes its ModifierID and
                                                // Quantity to AddModiferStock before its row is
                                                // deleted, mirroring the MinusModifierStock call
                                                // made when modifiers are written.
                                                foreach (Entities.MobileItemModifier itemModifier in itemmodifierlist)
                                                {
                                                    if (itemModifier != null)
                                                    {
                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(itemModifier.ModifierID), itemModifier.Quantity, itemModifier.ID, "MobileItemModifier", dataContext);
                                                    }
                                                    dataContext.Entry(itemModifier).State = EntityState.Deleted;
                                                    dataContext.SaveChanges();
                                                }
                                            }


                                            // Item-level discounts and item tax rows of the old
                                            // order are removed the same way, one save per row, so
                                            // only the rows written from this request remain for
                                            // the invoice.
                                            var itemdiscountlist = dataContext.MobileItemDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (itemdiscountlist != null && itemdiscountlist.Count > 0)
                                            {
                                                foreach (var itemdscount in itemdiscountlist)
                                                {
                                                    dataContext.Entry(itemdscount).State = EntityState.Deleted;
                                                    dataContext.SaveChanges();
                                                }
                                            }
                                            var taxinvoicelist = dataContext.MobileItemTaxInvoice.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (taxinvoicelist != null && taxinvoicelist.Count > 0)
                                            {
                                                foreach (var taxinvoice in taxinvoicelist)
                                                {
                                                    dataContext.Entry(taxinvoice).State = EntityState.Deleted;
                                                    dataContext.SaveChanges();
                                                }
                                            }
                                        }


                                    }
                                }


                                // A new order gets a six-digit invoice number from Get6Digits. If
                                // CheckInvoiceAlreadyExists reports it taken, one more number is
                                // drawn and existinvoicecode goes back to 0. The invoice step then
                                // still adds a new row rather than loading the clashing one.
                                if (string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                {
                                    invNumber = objDLDetails.Get6Digits();
                                    existinvoicecode = objDLDetails.CheckInvoiceAlreadyExists(invNumber);
                                    if (existinvoicecode > 0)
                                    {
                                        invNumber = objDLDetails.Get6Digits();
                                        existinvoicecode = 0;
                                    }

                                }
                                else
                                {
                                    // A reopened order keeps its stored number, so invNumber and
                                    // the request agree when payments are read back by invNumber
                                    // later on.
                                    invNumber = invoiceDetailRequest.InvoiceNumber;
                                }

                                // includeTaxInvoice just follows IsReviewGenerationEnable and is
                                // handed to both PopulateMailerBody and GenerateResponseForMail.
                                if (invoiceDetailRequest.IsReviewGenerationEnable)
                                {


                                    includeTaxInvoice = true;
                                }
                                else
                                {
                                    includeTaxInvoice = false;
                                }

                                // A receipt number from the caller is kept as is. Otherwise a
                                // six-digit one is drawn, and if CheckReceiptNumberAlreadyExists
                                // finds it, one more is drawn.
                                receiptNumber = invoiceDetailRequest.ReceiptNumber ?? string.Empty;
                                if (string.IsNullOrEmpty(invoiceDetailRequest.ReceiptNumber))
                                {
                                    receiptNumber = objDLDetails.Get6Digits();
                                    int existingrecepitcode = objDLDetails.CheckReceiptNumberAlreadyExists(receiptNumber);


                                    if (existingrecepitcode > 0)
                                    {
                                        receiptNumber = objDLDetails.Get6Digits();
                                    }
                                }

                                // The receipt link is the MobileReciptURL setting followed by the
                                // Base64 of the UTF-8 receipt number; receipt 123456 gives the
                                // suffix MTIzNDU2.
                                var UrlReciept = ConfigurationManager.AppSettings["MobileReciptURL"];

                                var byteArray = Encoding.UTF8.GetBytes(receiptNumber);
                                var base64 = Convert.ToBase64String(byteArray);
                                var shortedreceiptUrl = UrlReciept + base64;
                                // GetRebrandlyUrlAsync runs on the thread pool and is waited on,
                                // so this synchronous method blocks until the short link is back;
                                // Task.Run keeps its continuations off the caller's context. A
                                // failure surfaces from Wait as an AggregateException, reaches the
                                // inner catch and stops the payment before the cheque is ever
                                // sent.
                                var task = Task.Run(async () => await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl));
                                task.Wait(); // Wait for the task to complete
                                var UrlRebrandlyObj = task.Result; // Retrieve the result


                                // The short link is stored on the payment record as
                                // ReceiptShortUrl in both payment branches.
                                var ReceiptUrl = UrlRebrandlyObj.shortUrl;
                                // Sub-users act for their parent account. The deposit's UserId,
                                // the merchant details, the reorder checks and the payment's
                                // Parent_UserID all use CreatedByUserID.
                                if (objMultipleUserName.IsSubUser == true)
                                {
                                    CreatedByUserID = Convert.ToInt32(objMultipleUserName.Parent_UserId);
                                }
                                else
                                {
                                    CreatedByUserID = objMultipleUserName.UserId ?? 0;
                                }

                                // Without MRDCRequest nothing is submitted and no branch sets
                                // Message or StatusCode. The returned response then carries no
                                // status, and the transaction still commits.
                                if (invoiceDetailRequest.MRDCRequest != null)
                                {
                                    // The deposit is made for the charged account, with the device
                                    // details and both cheque images taken from the request.
                                    objMRDC.UserId = CreatedByUserID;
                                    objMRDC.PhoneKey = invoiceDetailRequest.MRDCRequest.PhoneKey;
                                    objMRDC.AppBundleId = invoiceDetailRequest.MRDCRequest.AppBundleId;
                                    objMRDC.AppVersion = invoiceDetailRequest.MRDCRequest.AppVersion;
                                    objMRDC.DeviceModel = invoiceDetailRequest.MRDCRequest.DeviceModel;
                                    objMRDC.DeviceSystemName = invoiceDetailRequest.MRDCRequest.DeviceSystemName;
                                    objMRDC.Vendor = invoiceDetailRequest.MRDCRequest.Vendor;
                                    objMRDC.FrontImage = invoiceDetailRequest.MRDCRequest.FrontImage;
                                    objMRDC.RearImage = invoiceDetailRequest.MRDCRequest.RearImage;
                                    objMRDC.DeviceSystemVersion = invoiceDetailRequest.MRDCRequest.DeviceSystemVersion;
                                    // The cheque amount sent is PaidAmount, not TotalAmount, so a
                                    // part payment deposits only the part being paid now.
                                    objMRDC.Amount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                    var profitstarMRDCResponse = ACHProfitStar.DAL.DLDetails.MRDCProfitStar(objMRDC);
                                    // The whole deposit reply is serialized into the info log
                                    // before any of its fields are checked.
                                    var serializer1 = new System.Web.Script.Serialization.JavaScriptSerializer();
                                    MobileApp.Utility.ErrorLogging.LogInfo("GenerateInvoice Response of MRDC Transaction:" + serializer1.Serialize(profitstarMRDCResponse));
                                    // Success needs three things: a reply, an ErrorStatus equal to
                                    // the text of statusCodeSuccess, and an ItemReference.
                                    // Anything else goes to the failure messages in the outer
                                    // else, and no invoice data is written.
                                    if (profitstarMRDCResponse != null && profitstarMRDCResponse.ErrorStatus.Equals(Utility.MobileAppStaticValue.statusCodeSuccess.ToString()) && profitstarMRDCResponse.ItemReference != null)
                                    {

                                        // A successful status still counts only when
                                        // StatusDescription is exactly Created. Any other
                                        // description is reported as a failure without writing
                                        // invoice data.
                                        if (profitstarMRDCResponse.StatusDescription.Equals(MobileAppStaticValue.Created))
                                        {
                                            // Insert data in InvoiceDetail
                                            var ItemReference = profitstarMRDCResponse.ItemReference;
                                            // BatchReference later becomes the invoice's
                                            // TransactionId. The ItemReference is used only to
                                            // find the matching stored deposit row.
                                            batchReference = profitstarMRDCResponse.BatchReference;
                                            // FirstOrDefault on the selected ids yields 0 when no
                                            // row matches, which leaves the payment's MrdcId
                                            // unset.
                                            mrdccheckid = dataContext.mRDCCheckDeposit.Where(x => x.ItemReference == ItemReference).Select(x => x.ID).FirstOrDefault();
                                            objMerchantInfo = objDLDetails.GetMerchantDetails(CreatedByUserID, false);
                                            // The receipt number is put on the request before
                                            // SetInvoiceDetailsValue maps it, so the new invoice
                                            // row carries it.
                                            invoiceDetailRequest.ReceiptNumber = receiptNumber;
                                            objInvoiceDetails = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                            // A new invoice is marked ChequeScan here. A reopened
                                            // invoice is replaced by the stored row just below and
                                            // takes PaymentMode from the request instead.
                                            objInvoiceDetails.PaymentMode = Utility.MobileAppStaticValue.ChequeScan;
                                            if (existinvoicecode > 0)
                                            {
                                                // The stored invoice is loaded by number and updated
                                                // in place. Because dataContext tracks it, later
                                                // SaveChanges calls also store the payment status
                                                // and amounts set on it further down.
                                                objInvoiceDetails = dataContext.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                                objInvoiceDetails.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                                objInvoiceDetails.CreatedDate = DateTime.UtcNow;
                                                objInvoiceDetails.UserId = objMultipleUserName.UserId;
                                                objInvoiceDetails.IsSubUser = Convert.ToBoolean(objMultipleUserName.IsSubUser);
                                                objInvoiceDetails.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                                objInvoiceDetails.Parent_UserID = Convert.ToInt32(objMultipleUserName.Parent_UserId);
                                                objInvoiceDetails.TenderType = invoiceDetailRequest.TenderType;
                                                objInvoiceDetails.PaymentMode = invoiceDetailRequest.PaymentMode;
                                                objInvoiceDetails.TotalAmount = invoiceDetailRequest.TotalAmount;
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                                {
                                                    // The picture may arrive as a data URI, so the png,
                                                    // jpg and jpeg prefixes are stripped before
                                                    // Base64ToImage, which also gets the invoice number.
                                                    // A null result is stored as an empty path.
                                                    objInvoiceDetails.ImagePath = objDLDetails.Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invoiceDetailRequest.InvoiceNumber);
                                                    if (objInvoiceDetails.ImagePath == null)
                                                        objInvoiceDetails.ImagePath = string.Empty;
                                                }
                                                else
                                                    objInvoiceDetails.ImagePath = string.Empty;
                                                dataContext.SaveChanges();
                                            }
                                            else
                                            {
                                                // The request's InvoiceNumber is set as well,
                                                // because the payment record's OrderNumber is read
                                                // from the request.
                                                invoiceDetailRequest.InvoiceNumber = invNumber;
                                                objInvoiceDetails.InvoiceNumber = invNumber;
                                                objInvoiceDetails.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                                objInvoiceDetails.CreatedDate = DateTime.UtcNow;
                                                objInvoiceDetails.UserId = objMultipleUserName.UserId;
                                                objInvoiceDetails.IsSubUser = Convert.ToBoolean(objMultipleUserName.IsSubUser);
                                                objInvoiceDetails.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                                objInvoiceDetails.Parent_UserID = Convert.ToInt32(objMultipleUserName.Parent_UserId);
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                                {
                                                    objInvoiceDetails.ImagePath = objDLDetails.Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invNumber);
                                                    if (objInvoiceDetails.ImagePath == null)
                                                        objInvoiceDetails.ImagePath = string.Empty;
                                                }
                                                else
                                                    objInvoiceDetails.ImagePath = string.Empty;
                                                // Saved before any child row is written, so
                                                // objInvoiceDetails.Id holds the stored key when it
                                                // is copied into InvoiceId for discounts, items,
                                                // modifiers, taxes and splits. Moving this below
                                                // them would break those links.
                                                dataContext.InvoiceDetails.Add(objInvoiceDetails);
                                                dataContext.SaveChanges();
                                            }

                                            // Order-level discounts from the request are written
                                            // against the invoice, one save per row.
                                            if (invoiceDetailRequest.OrderDiscounts != null)
                                            {
                                                foreach (var objOrderDiscount in invoiceDetailRequest.OrderDiscounts)
                                                {
                                                    MobileOrderDiscount mobileOrderDiscount = new MobileOrderDiscount()
                                                    {
                                                        Discount = objOrderDiscount.Discount,
                                                        Price = objOrderDiscount.Price,
                                                        InvoiceId = objInvoiceDetails.Id,
                                                        amount = objOrderDiscount.Amount,
                                                        dollarOrPercent = objOrderDiscount.DollarOrPercent,
                                                        CustomDiscount = objOrderDiscount.CustomDiscount,
                                                        DiscountID = objOrderDiscount.DiscountID
                                                    };
                                                    dataContext.MobileOrderDiscount.Add(mobileOrderDiscount);
                                                    dataContext.SaveChanges();
                                                }
                                            }

                                            // Insert data in Items
                                            if (invoiceDetailRequest.Items != null)
                                            {
                                                // Each request item becomes a new MobileItemsDetails
                                                // row. InventoryID takes the request's ItemId, while
                                                // the row's own ItemId is read back after the save
                                                // and is what modifiers, discounts, taxes, split
                                                // rows and itemIds refer to.
                                                foreach (var objItems in invoiceDetailRequest.Items)
                                                {

                                                    objItemsDetails = new MobileItemsDetails();
                                                    objItemsDetails.InvoiceId = objInvoiceDetails.Id;
                                                    objItemsDetails.InventoryID = objItems.ItemId;
                                                    objItemsDetails.IsInventoryItem = objItems.IsInventoryItem;
                                                    objItemsDetails.Category = objItems.Category == null ? string.Empty : objItems.Category;
                                                    objItemsDetails.ItemName = objItems.ItemName == null ? string.Empty : objItems.ItemName;
                                                    objItemsDetails.Quantity = objItems.Quantity == null ? 0 : objItems.Quantity;
                                                    // LeftQuantityAfterRefund starts equal to Quantity,
                                                    // so a fresh item has its whole quantity open for
                                                    // refund. Missing numbers are stored as 0.
                                                    objItemsDetails.LeftQuantityAfterRefund = objItems.Quantity == null ? 0 : objItems.Quantity;
                                                    objItemsDetails.Amount = objItems.Amount == null ? 0 : objItems.Amount;
                                                    objItemsDetails.FoodAmount = objItems.FoodAmount == null ? 0 : objItems.FoodAmount;
                                                    objItemsDetails.ItemTaxAmount = objItems.ItemTaxAmount == null ? 0 : objItems.ItemTaxAmount;
                                                    objItemsDetails.IsActive = true;
                                                    // Local time, unlike the UtcNow stamps on the
                                                    // invoice and payment rows.
                                                    objItemsDetails.CreatedDate = DateTime.Now;
                                                    objItemsDetails.Discount = Convert.ToDecimal(objItems.Discount == null ? 0 : objItems.Discount);
                                                    objItemsDetails.ItemODAmount = objItems.ItemODAmount == null ? 0 : objItems.ItemODAmount;
                                                    objItemsDetails.IsRefunded = false;
                                                    objItemsDetails.IsSplitItemPayment = objItems.IsSplitItemPayment;
                                                    dataContext.MobileItemsDetails.Add(objItemsDetails);
                                                    // Saved per item so that ItemId is known to the
                                                    // stock calls and child rows that follow.
                                                    dataContext.SaveChanges();


                                                    // An inventory item with a positive InventoryID,
                                                    // unless it is named gift card, takes its quantity
                                                    // off stock. The reorder-level check then runs for
                                                    // the charged account.
                                                    if (objItemsDetails.IsInventoryItem)
                                                    {
                                                        if (objItemsDetails.InventoryID > 0 && objItemsDetails.InventoryID != null)
                                                        {
                                                            if (objItemsDetails.ItemName.ToLower() != "gift card") //gift balance
                                                            {
                                                                blQuantitymanage.MinusInventoryItemStock(objItemsDetails.InventoryID ?? 0, objItemsDetails.Quantity ?? 0
                                                               , objItemsDetails.ItemId, "MobileItemsDetails", dataContext);
                                                                objDLDetails.ChkInventoryReorderQuantityLevel(objItemsDetails.InventoryID ?? 0, CreatedByUserID, dataContext);
                                                            }
                                                        }
                                                    }

                                                    // Get short items ids string
                                                    if (objItemsDetails.ItemId > 0)
                                                    {
                                                        if (string.IsNullOrEmpty(itemIds))
                                                        {
                                                            itemIds = itemIds + objItemsDetails.ItemId;
                                                        }
                                                        else
                                                        {
                                                            itemIds = itemIds + "," + objItemsDetails.ItemId;
                                                        }
                                                    }

                                                    //for subtotal
                                                    AllitemAmount = AllitemAmount + (objItemsDetails.Amount ?? 0);


                                                    // Insert data of Split Items
                                                    if (invoiceDetailRequest.SplitItems != null)
                                                    {
                                                        MobileItemsDetails objInvPaidItems = dataContext.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetails.Id && x.ItemId == objItemsDetails.ItemId).FirstOrDefault();

                                                        foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                        {
                                                            // Matching is by name only, so two items with the
                                                            // same name each pair with the same first entry.
                                                            if (splitInvoice.ItemName == objInvPaidItems.ItemName)
                                                            {
                                                                objSplitItemsDetails = new MobileItemSplitDetails();
                                                                objSplitItemsDetails.ItemID = objInvPaidItems.ItemId;
                                                                objSplitItemsDetails.ItemName = splitInvoice.ItemName;
                                                                objSplitItemsDetails.PaidQuantity = splitInvoice.Quantity;
                                                                objSplitItemsDetails.PaidAmount = splitInvoice.Amount;
                                                                objSplitItemsDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                                objSplitItemsDetails.PaidDiscount = splitInvoice.Discount;
                                                                objSplitItemsDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                                objSplitItemsDetails.InvoiceId = objInvPaidItems.InvoiceId;
                                                                objSplitItemsDetails.FoodAmount = splitInvoice.FoodAmount;
                                                                objSplitItemsDetails.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                objSplitItemsDetails.IsRefunded = false;
                                                                objSplitItemsDetails.LeftQuantityAfterRefund = splitInvoice.Quantity;
                                                                objSplitItemsDetails.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                objSplitItemsDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                                objSplitItemsDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                                dataContext.MobileItemSplitDetails.Add(objSplitItemsDetails);
                                                                // Saved at once so that SplitID is known for the
                                                                // request entry, for splitPaymentIds and for the
                                                                // second split pass.
                                                                dataContext.SaveChanges();


                                                                splitInvoice.ItemID = objInvPaidItems.ItemId;
                                                                splitInvoice.SplitID = objSplitItemsDetails.SplitID;

                                                                // Leftover is the item minus the paid part. An item
                                                                // of quantity 3 and amount 30, split 1 for 10,
                                                                // leaves 2 and 20. A missing value on either side
                                                                // gives 0.
                                                                splitInvoice.LeftQuantityAfterSplit = (objInvPaidItems.Quantity - splitInvoice.Quantity) ?? 0;
                                                                splitInvoice.LeftAmountAfterSplit = (objInvPaidItems.Amount - splitInvoice.Amount) ?? 0;
                                                                splitInvoice.RemainingItemDiscount = objInvPaidItems.Discount.HasValue ? ((Convert.ToDouble(objInvPaidItems.Discount) - splitInvoice.Discount) ?? 0) : 0;
                                                                splitInvoice.RemainingItemTaxAmount = (objInvPaidItems.ItemTaxAmount - splitInvoice.ItemTaxAmount) ?? 0;
                                                                splitInvoice.RemainingItemODAmount = (objInvPaidItems.ItemODAmount - splitInvoice.ItemODAmount) ?? 0;
                                                                // When the split pays the whole quantity the
                                                                // leftover is 0, and the item's
                                                                // LeftQuantityAfterSplit falls back to the full
                                                                // quantity instead; 3 ordered and 3 paid gives 3.
                                                                objItems.LeftQuantityAfterSplit = (splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : (objInvPaidItems.Quantity ?? 0));
                                                                objItems.LeftQuantityAfterSplit = (splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : (objInvPaidItems.Quantity ?? 0));

                                                                objItems.PaidItemODAmount = objSplitItemsDetails.PaidItemODAmount;
                                                                objItems.PaidItemTaxAmount = objSplitItemsDetails.PaidItemTaxAmount;
                                                                // Paid subtotal of this payment, summed over the
                                                                // split rows written. It feeds PaidSubtotalAmount,
                                                                // PaidItemAmount and RemainingSplitItemAmount in the
                                                                // response.
                                                                objCashReceiptResponseData.PaidSubtotalAmount = objCashReceiptResponseData.PaidSubtotalAmount + (objSplitItemsDetails.PaidAmount ?? 0);
                                                                if (splitInvoice.SplitID > 0)
                                                                {
                                                                    if (string.IsNullOrEmpty(splitPaymentIds))
                                                                    {
                                                                        splitPaymentIds = splitPaymentIds + splitInvoice.SplitID;
                                                                    }
                                                                    else
                                                                    {
                                                                        splitPaymentIds = splitPaymentIds + "," + splitInvoice.SplitID;
                                                                    }
                                                                }
                                                                // Stops at the first matching entry, so each item
                                                                // gets at most one split row per call.
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Insert data of Modifier
                                                    if (objItems.Modifiers != null)
                                                    {
                                                        // Each modifier is stored against the new ItemId.
                                                        // Its quantity is then taken off modifier stock, and
                                                        // the modifier reorder check runs for the charged
                                                        // account.
                                                        foreach (ItemModifier itemModifier in objItems.Modifiers)
                                                        {
                                                            MobileItemModifier objItemModifier = new MobileItemModifier();
                                                            objItemModifier.ModifierID = itemModifier.ModifierID;
                                                            objItemModifier.Price = itemModifier.Price;
                                                            objItemModifier.Modifier = itemModifier.Modifier;
                                                            objItemModifier.ItemId = objItemsDetails.ItemId;
                                                            objItemModifier.Quantity = itemModifier.Quantity;
                                                            objItemModifier.InvoiceId = objInvoiceDetails.Id;
                                                            objItemModifier.ModifierGroupID = itemModifier.ModifierGroupID;
                                                            dataContext.MobileItemModifier.Add(objItemModifier);
                                                            dataContext.SaveChanges();
                                                            if (objItemModifier != null)
                                                            {
                                                                blQuantitymanage.MinusModifierStock(Convert.ToInt32(objItemModifier.ModifierID), objItemModifier.Quantity, objItemModifier.ID, "MobileItemModifier", dataContext);
                                                                objDLDetails.ChkModifierReorderQuantityLevel(objItemModifier.ModifierID ?? 0, CreatedByUserID, dataContext);
                                                            }
                                                        }
                                                    }

                                                    // Insert data of Item Discount
                                                    if (objItems.ItemDiscounts != null)
                                                    {
                                                        foreach (var itemDiscount in objItems.ItemDiscounts)
                                                        {
                                                            MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                            objItemDiscount.Discount = itemDiscount.Discount;
                                                            objItemDiscount.Price = itemDiscount.Price;
                                                            objItemDiscount.ItemId = objItemsDetails.ItemId;
                                                            objItemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                            objItemDiscount.amount = itemDiscount.Amount;
                                                            objItemDiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                                            objItemDiscount.CustomDiscount = itemDiscount.CustomDiscount;
                                                            // A non-zero ID wins over DiscountID; ID 0 with
                                                            // DiscountID 7 stores 7, and ID 5 stores 5.
                                                            int ID = itemDiscount.ID;
                                                            if (ID != 0)
                                                            {
                                                                objItemDiscount.DiscountID = itemDiscount.ID;
                                                            }
                                                            else
                                                            {
                                                                objItemDiscount.DiscountID = itemDiscount.DiscountID;
                                                            }

                                                            dataContext.MobileItemDiscount.Add(objItemDiscount);
                                                            dataContext.SaveChanges();

                                                        }
                                                    }


                                                    // Insert data of Item Tax Invoice
                                                    if (objItems.ItemTax != null)
                                                    {
                                                        // One tax row is written per tax on the item, with
                                                        // TaxValue converted to double.
                                                        foreach (var itemTaxInv in objItems.ItemTax)
                                                        {
                                                            MobileItemTaxInvoice objItemTaxInvoice = new MobileItemTaxInvoice();
                                                            objItemTaxInvoice.TaxId = itemTaxInv.TaxId;
                                                            objItemTaxInvoice.TaxName = itemTaxInv.TaxName;
                                                            objItemTaxInvoice.TaxValue = Convert.ToDouble(itemTaxInv.TaxValue);
                                                            objItemTaxInvoice.ItemId = objItemsDetails.ItemId;
                                                            objItemTaxInvoice.IsActive = true;
                                                            objItemTaxInvoice.InvoiceId = objInvoiceDetails.Id;
                                                            objItemTaxInvoice.Percentage = itemTaxInv.Percentage;
                                                            dataContext.MobileItemTaxInvoice.Add(objItemTaxInvoice);
                                                            dataContext.SaveChanges();
                                                        }
                                                    }

                                                    //insert data in split table for modifier,tax,discount,ordersplitdiscount
                                                    if (invoiceDetailRequest.SplitItems != null)
                                                    {
                                                        foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                        {
                                                            MobileItemSplitDetails objExisitingsplititem = dataContext.MobileItemSplitDetails.Where(x => x.ItemID == objItemsDetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == objSplitItemsDetails.SplitID).FirstOrDefault();
                                                            if (splitInvoice != null && objExisitingsplititem != null)
                                                            {
                                                                // The request entry is normalized: nulls become
                                                                // empty strings or 0, and LeftQuantityAfterRefund
                                                                // takes the item's whole quantity. These values go
                                                                // back to the caller through SplitItems.
                                                                splitInvoice.ItemID = objItems.ItemId;
                                                                splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                                splitInvoice.LeftQuantityAfterRefund = objItems.Quantity ?? 0;
                                                                splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                                splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                                splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                                splitInvoice.Discount = splitInvoice.Discount ?? 0;
                                                                splitInvoice.ItemODAmount = (splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount);
                                                                splitInvoice.IsRefunded = false;

                                                                if (splitInvoice.Modifiers != null)
                                                                {
                                                                    foreach (Model.ItemModifier objSplitItemModifier in splitInvoice.Modifiers)
                                                                    {

                                                                        // Split modifiers are stored only as rows; unlike
                                                                        // item modifiers, no stock call is made for them.
                                                                        MobileSplitItemModifier objItemModifier = new MobileSplitItemModifier();
                                                                        objItemModifier.ModifierID = objSplitItemModifier.ModifierID;
                                                                        objItemModifier.Price = objSplitItemModifier.Price;
                                                                        objItemModifier.Modifier = objSplitItemModifier.Modifier;
                                                                        objItemModifier.ItemId = objItemsDetails.ItemId;
                                                                        objItemModifier.Quantity = objSplitItemModifier.Quantity;
                                                                        objItemModifier.InvoiceId = objInvoiceDetails.Id;
                                                                        objItemModifier.SplitID = objExisitingsplititem.SplitID;
                                                                        dataContext.MobileSplitItemModifier.Add(objItemModifier);
                                                                        dataContext.SaveChanges();
                                                                    }
                                                                }

                                                                if (splitInvoice.ItemDiscounts != null)
                                                                {
                                                                    foreach (var splitItemDiscount in splitInvoice.ItemDiscounts)
                                                                    {
                                                                        MobileSplitItemDiscount objItemDiscount = new MobileSplitItemDiscount();
                                                                        objItemDiscount.Discount = splitItemDiscount.Discount;
                                                                        objItemDiscount.Price = splitItemDiscount.Price;
                                                                        objItemDiscount.ItemID = objItemsDetails.ItemId;
                                                                        objItemDiscount.InvoiceId = objInvoiceDetails.Id;
                                                                        objItemDiscount.Amount = splitItemDiscount.Amount;
                                                                        objItemDiscount.dollarOrPercent = splitItemDiscount.DollarOrPercent;
                                                                        objItemDiscount.SplitID = objExisitingsplititem.SplitID;
                                                                        dataContext.MobileSplitItemDiscount.Add(objItemDiscount);
                                                                        dataContext.SaveChanges();
                                                                    }
                                                                }


                                                                // Insert data of Item Tax Invoice
                                                                if (splitInvoice.ItemTax != null)
                                                                {
                                                                    foreach (var itemTaxInv in splitInvoice.ItemTax)
                                                                    {
                                                                        MobileSplitItemTaxInvoice objItemTaxInvoice = new MobileSplitItemTaxInvoice();
                                                                        objItemTaxInvoice.TaxID = itemTaxInv.TaxId;
                                                                        objItemTaxInvoice.TaxName = itemTaxInv.TaxName;
                                                                        objItemTaxInvoice.TaxValue = Convert.ToDouble(itemTaxInv.TaxValue);
                                                                        objItemTaxInvoice.ItemId = objItemsDetails.ItemId;
                                                                        objItemTaxInvoice.IsActive = true;
                                                                        objItemTaxInvoice.InvoiceId = objInvoiceDetails.Id;
                                                                        objItemTaxInvoice.Percentage = itemTaxInv.Percentage;
                                                                        objItemTaxInvoice.SplitID = objExisitingsplititem.SplitID;
                                                                        dataContext.MobileSplitItemTaxInvoice.Add(objItemTaxInvoice);
                                                                        dataContext.SaveChanges();
                                                                    }
                                                                }

                                                                // The whole SplitOrderDiscounts list is written for
                                                                // every matched split item, tagged with that item's
                                                                // ItemID and SplitID. Two split items and one order
                                                                // discount give two rows.
                                                                if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                                                {
                                                                    foreach (var Split in invoiceDetailRequest.SplitOrderDiscounts)
                                                                    {
                                                                        MobileSplitOrderDiscount mobileSplitOrderDiscount = new MobileSplitOrderDiscount()
                                                                        {
                                                                            Discount = Split.Discount,
                                                                            Price = Split.Price,
                                                                            InvoiceId = objInvoiceDetails.Id,
                                                                            amount = Split.Amount,
                                                                            dollarOrPercent = Split.DollarOrPercent,
                                                                            SplitID = objExisitingsplititem.SplitID,
                                                                            ItemID = objItemsDetails.ItemId,
                                                                            CustomDiscount = Split.CustomDiscount
                                                                        };
                                                                        dataContext.MobileSplitOrderDiscount.Add(mobileSplitOrderDiscount);
                                                                        dataContext.SaveChanges();
                                                                    }
                                                                }


                                                            }


                                                        }
                                                    }
                                                }
                                            }



                                            // Part payment: a PaidAmount below TotalAmount marks
                                            // the invoice Due and as a split payment. Paying 30 of
                                            // 50 lands here; paying 50 or more goes to the else
                                            // branch and closes the invoice.
                                            if (invoiceDetailRequest.PaidAmount < invoiceDetailRequest.TotalAmount)
                                            {
                                                objInvoiceDetails.PaymentStatus = MessageLog.Due.ToString();
                                                objInvoiceDetails.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                objInvoiceDetails.TotalAmountPaid = false;
                                                objInvoiceDetails.IsSplitPayment = true;
                                                if (!string.IsNullOrEmpty(batchReference))
                                                {
                                                    objInvoiceDetails.TransactionId = batchReference;
                                                }

                                                // The payment record itself is marked Success even
                                                // while the invoice stays Due. It carries the
                                                // receipt number, short link, item and split id
                                                // lists, and the deposit row id when one was found.
                                                objPayDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                objPayDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                objPayDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                objPayDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                objPayDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                objPayDetail.CreatedDate = DateTime.UtcNow;
                                                if (mrdccheckid != 0)
                                                    objPayDetail.MrdcId = mrdccheckid;

                                                objPayDetail.ReceiptNumber = receiptNumber;
                                                objPayDetail.PaymentStatus = MessageLog.Success.ToString();
                                                objPayDetail.TipAmount = objInvoiceDetails.TipAmount ?? 0;
                                                objPayDetail.PaymentMode = objInvoiceDetails.PaymentMode;
                                                objPayDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                objPayDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                objPayDetail.OrderType = invoiceDetailRequest.OrderType;
                                                objPayDetail.ItemIds = itemIds;
                                                objPayDetail.SplitItemIds = splitPaymentIds;
                                                // CreatedOn holds the acting user's id and
                                                // Parent_UserID the charged account, so a sub-user's
                                                // payment keeps both.
                                                objPayDetail.CreatedOn = objMultipleUserName.UserId;
                                                objPayDetail.Parent_UserID = CreatedByUserID;
                                                objPayDetail.IsSubUser = Convert.ToBoolean(objMultipleUserName.IsSubUser);
                                                objPayDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                                objPayDetail.ReceiptShortUrl = ReceiptUrl;
                                                dataContext.MobilePaymentDetail.Add(objPayDetail);
                                                // This save also stores the status and amount fields
                                                // just set on the tracked invoice.
                                                dataContext.SaveChanges();
                                            }
                                            else
                                            {
                                                // Full payment: the same payment record is written,
                                                // but the invoice is closed as Success with
                                                // TotalAmountPaid true and IsSplitPayment false.
                                                objInvoiceDetails.PaymentStatus = MessageLog.Success.ToString();
                                                objInvoiceDetails.PaidAmount = (Convert.ToDecimal(invoiceDetailRequest.PaidAmount));
                                                objInvoiceDetails.TotalAmountPaid = true;
                                                objInvoiceDetails.IsSplitPayment = false;
                                                if (!string.IsNullOrEmpty(batchReference))
                                                {
                                                    objInvoiceDetails.TransactionId = batchReference;
                                                }
                                                objPayDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                objPayDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                objPayDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                objPayDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                objPayDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                objPayDetail.CreatedDate = DateTime.UtcNow;
                                                if (mrdccheckid != 0)
                                                    objPayDetail.MrdcId = mrdccheckid;

                                                objPayDetail.ReceiptNumber = receiptNumber;
                                                objPayDetail.PaymentStatus = MessageLog.Success.ToString();
                                                objPayDetail.TipAmount = objInvoiceDetails.TipAmount ?? 0;
                                                objPayDetail.PaymentMode = objInvoiceDetails.PaymentMode;
                                                objPayDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                objPayDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                objPayDetail.OrderType = invoiceDetailRequest.OrderType;
                                                objPayDetail.ItemIds = itemIds;
                                                objPayDetail.SplitItemIds = splitPaymentIds;
                                                objPayDetail.CreatedOn = objMultipleUserName.UserId;
                                                objPayDetail.Parent_UserID = CreatedByUserID;
                                                objPayDetail.IsSubUser = Convert.ToBoolean(objMultipleUserName.IsSubUser);
                                                objPayDetail.ReceiptShortUrl = ReceiptUrl;
                                                objPayDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                                dataContext.MobilePaymentDetail.Add(objPayDetail);
                                                dataContext.SaveChanges();
                                            }

                                            // Reads back every payment stored under this invoice
                                            // number, including earlier payments of a reopened
                                            // order, passing the same dataContext. Each payment is
                                            // then expanded below.
                                            objListPaymentDetails = objDLDetails.GetPaymentDetailByUSP(invNumber, dataContext);
                                            objCashReceiptResponseData.PaymentDetails = objListPaymentDetails;
                                            if (objCashReceiptResponseData.PaymentDetails != null)
                                            {
                                                foreach (PaymentDetail Payment in objCashReceiptResponseData.PaymentDetails)
                                                {
                                                    double? TaxAmount = new double?(0.0);
                                                    double? ODAmount = new double?(0.0);
                                                    double? splitSubTotal = new double?(0.0);
                                                    // Each payment's SplitItemIds is expanded back into
                                                    // SplitItems with its paid tax, order discount and
                                                    // subtotal. An empty list, as written when no split
                                                    // rows were made, yields one empty entry. Entries
                                                    // that do not parse are looked up as 0.
                                                    if (Payment.SplitItemIds != null)
                                                    {
                                                        string[] queryStringItems = Payment.SplitItemIds.Split(',');
                                                        if (queryStringItems.Count<string>() != 0)
                                                        {
                                                            List<SplitItems> splitItemsList = new List<SplitItems>();
                                                            for (int i = 0; i < queryStringItems.Length; i++)
                                                            {
                                                                int item_ID;
                                                                if (!Int32.TryParse(queryStringItems[i], out item_ID))
                                                                {
                                                                    item_ID = 0;
                                                                }
                                                                MobileItemSplitDetails objSplitPayment = dataContext.MobileItemSplitDetails.Where(x => x.SplitID == item_ID).FirstOrDefault();
                                                                if (objSplitPayment != null)
                                                                {
                                                                    MobileItemsDetails objPayItems = dataContext.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                                    // Paid figures come from the split row. FoodAmount,
                                                                    // category, refund state and ordered quantity come
                                                                    // from the item row found by ItemId, and
                                                                    // LeftQuantityAfterSplit is ordered minus paid
                                                                    // quantity.
                                                                    Model.SplitItems splitItems = new Model.SplitItems()
                                                                    {
                                                                        ItemID = objSplitPayment.ItemID,
                                                                        ItemName = objSplitPayment.ItemName,
                                                                        Amount = objSplitPayment.PaidAmount == null ? 0 : objSplitPayment.PaidAmount,
                                                                        FoodAmount = objPayItems.FoodAmount == null ? 0 : (objPayItems.FoodAmount),
                                                                        Quantity = objSplitPayment.PaidQuantity,
                                                                        ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                        ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                        IsRefunded = objPayItems.IsRefunded,
                                                                        IsInventoryItem = objPayItems.IsInventoryItem,
                                                                        Category = objPayItems.Category == null ? string.Empty : objPayItems.Category,
                                                                        LeftQuantityAfterRefund = objPayItems.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(objPayItems.LeftQuantityAfterRefund),
                                                                        Discount = objSplitPayment.PaidDiscount,
                                                                        Modifiers = objDLDetails.GetSplitItemModifiersByID(objSplitPayment.SplitID, objInvoiceDetails.Id, dataContext),
                                                                        ItemDiscounts = objDLDetails.GetSplitItemDiscountByID(objSplitPayment.SplitID, objInvoiceDetails.Id, dataContext),
                                                                        ItemTax = objDLDetails.GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, objInvoiceDetails.Id, dataContext),
                                                                        LeftQuantityAfterSplit = (objPayItems.Quantity - objSplitPayment.PaidQuantity) ?? 0,
                                                                        SplitID = item_ID,
                                                                        PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                        PaidODAmount = objSplitPayment.PaidODAmount
                                                                    };
                                                                    splitItemsList.Add(splitItems);
                                                                    // The sums start at 0.0 but use nullable arithmetic,
                                                                    // so one null PaidTaxAmount or PaidODAmount makes
                                                                    // that total null for the rest of the payment; 0 +
                                                                    // 1.5 + null is null.
                                                                    TaxAmount = TaxAmount + objSplitPayment.PaidTaxAmount;
                                                                    ODAmount = ODAmount + objSplitPayment.PaidODAmount;
                                                                    splitSubTotal = splitSubTotal + splitItems.Amount;
                                                                    //get order discount lsit
                                                                    var orderdiscounts = dataContext.MobileSplitOrderDiscount.Where(x => x.SplitID == item_ID)?.ToList();
                                                                    if (orderdiscounts !=null && orderdiscounts.Count > 0)
                                                                    {
                                                                        Payment.SplitOrderDiscounts = orderdiscounts.Select(x => new Model.SplitOrderDiscount
                                                                        {
                                                                            Discount = x.Discount,
                                                                            Price = x.Price,
                                                                            InvoiceId = x.InvoiceId,
                                                                            Amount = x.amount,
                                                                            DollarOrPercent = x.dollarOrPercent,
                                                                            ItemId = x.ItemID ?? 0,
                                                                            SplitId = x.SplitID ?? 0,
                                                                            CustomDiscount = x.CustomDiscount
                                                                        }).ToList();
                                                                    }
                                                                }
                                                            }
                                                            // Totals and the rebuilt list are set per payment,
                                                            // so each payment reports only its own split rows.
                                                            Payment.PaidODAmount = ODAmount;
                                                            Payment.PaidTaxAmount = TaxAmount;
                                                            Payment.PaidSubtotalAmount = splitSubTotal;
                                                            Payment.SplitItems = splitItemsList;

                                                        }
                                                    }
                                                }
                                            }


                                            // The receipt logo flag comes from the charged
                                            // account's ReceiptConfiguration; with no row there is
                                            // no logo.
                                            MobileApp.Entities.ReceiptConfiguration receiptConfiguration = dataContext.ReceiptConfiguration.Where(x => x.UserID == objInvoiceDetails.Parent_UserID).FirstOrDefault();
                                            if (receiptConfiguration != null)
                                            {
                                                ReceiptLogo = receiptConfiguration.IsReceiptLogoFlagEnable;
                                            }
                                            else
                                            {
                                                ReceiptLogo = false;
                                            }
                                            objInvoiceDetails.IssueDate = objInvoiceDetails.IssueDate;

                                            MobileApp.Utility.ErrorLogging.LogInfo("Entered into MRDC");

                                            //Populate mail body of MRDC
                                            string mailBody = objDLDetails.PopulateMailerBody(objInvoiceDetails, objMerchantInfo, invoiceDetailRequest.CustomerInfo, invoiceDetailRequest.Items, invoiceDetailRequest.TenderType, objResponseModel, objListPaymentDetails, includeTaxInvoice, ReceiptLogo, null, null);

                                            //Generate MRDC Response
                                            objInvoicepayment = objDLDetails.GenerateResponseForMail(objInvoiceDetails, invoiceDetailRequest.Items, objMerchantInfo, mailBody, languageResource, objResponseModel, invoiceDetailRequest.OrderDiscounts, objListPaymentDetails, includeTaxInvoice, appname, "");

                                            // Split figures from this call replace what
                                            // GenerateResponseForMail returned. SplitItems is the
                                            // request list updated in the first pass, and paid OD
                                            // and tax come straight from the request.
                                            objInvoicepayment.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                            objInvoicepayment.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                            objInvoicepayment.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                            objInvoicepayment.ResponseData.PaidSubtotalAmount = objCashReceiptResponseData.PaidSubtotalAmount;
                                            // PaidItemAmount is paid subtotal plus paid tax minus
                                            // paid OD; 30 + 2.4 - 3 gives 29.4.
                                            objInvoicepayment.ResponseData.PaidItemAmount = (objInvoicepayment.ResponseData.PaidSubtotalAmount + objInvoicepayment.ResponseData.PaidTaxAmount - objInvoicepayment.ResponseData.PaidODAmount);
                                            objInvoicepayment.ResponseData.PaymentDetails = objCashReceiptResponseData.PaymentDetails;
                                            // What is left of the item amounts after this payment;
                                            // items worth 50 with 30 paid leave 20.
                                            objInvoicepayment.ResponseData.RemainingSplitItemAmount = AllitemAmount - objInvoicepayment.ResponseData.PaidSubtotalAmount;
                                            objInvoicepayment.Message = GenericHandler.GetResourceValue("CheckSubmitted", languageResource);
                                            objInvoicepayment.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            objInvoicepayment.Status = GenericHandler.GetResourceValue("Success", languageResource);
                                        }
                                        else
                                        {
                                            // A known refusal is mapped to a localized message by
                                            // a substring of StatusDescription, and any other text
                                            // is passed through unchanged. The code the caller
                                            // gets is the deposit reply's own ErrorStatus.
                                            if (profitstarMRDCResponse.StatusDescription.Contains(MobileAppStaticValue.AmountNotMatch))
                                            {
                                                objInvoicepayment.Message = GenericHandler.GetResourceValue("CheckAmountNotMatch", languageResource);
                                            }
                                            else if (profitstarMRDCResponse.StatusDescription.Contains(MobileAppStaticValue.CheckAlreadySubmitted))
                                            {
                                                objInvoicepayment.Message = GenericHandler.GetResourceValue("CheckAlreadySubmitted", languageResource);
                                            }
                                            else
                                            {
                                                objInvoicepayment.Message = profitstarMRDCResponse.StatusDescription;
                                            }
                                            objInvoicepayment.StatusCode = profitstarMRDCResponse.ErrorStatus;
                                            objInvoicepayment.Status = GenericHandler.GetResourceValue("Failed", languageResource);
                                        }

                                    }
                                    else
                                    {
                                        // Same mapping for replies that fail the success check. No
                                        // invoice, item or payment rows have been written on this
                                        // path.
                                        if (profitstarMRDCResponse.StatusDescription.Contains(MobileAppStaticValue.AmountNotMatch))
                                        {
                                            objInvoicepayment.Message = GenericHandler.GetResourceValue("CheckAmountNotMatch", languageResource);
                                        }
                                        else if (profitstarMRDCResponse.StatusDescription.Contains(MobileAppStaticValue.CheckAlreadySubmitted))
                                        {
                                            objInvoicepayment.Message = GenericHandler.GetResourceValue("CheckAlreadySubmitted", languageResource);
                                        }
                                        else
                                        {
                                            objInvoicepayment.Message = profitstarMRDCResponse.StatusDescription;
                                        }
                                        objInvoicepayment.StatusCode = profitstarMRDCResponse.ErrorStatus;
                                        objInvoicepayment.Status = GenericHandler.GetResourceValue("Failed", languageResource);

                                    }
                                }
                            }
                            else
                            {
                                // Unknown user: no rows are read or written, and messages are
                                // looked up with the still-empty languageResource.
                                objInvoicepayment.Message = GenericHandler.GetResourceValue("invalidUser", languageResource);
                                objInvoicepayment.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                objInvoicepayment.Status = GenericHandler.GetResourceValue("Failed", languageResource);
                            }

                            // Reached after success and after the handled failure branches alike;
                            // only an exception skips it.
                            dataContextTransaction.Commit();
                        }

                        catch (Exception ex1)
                        {
                            // Any exception in the transaction, such as a failed short-link
                            // request, a bad OpenOrderID or a failing helper, is logged. Every
                            // change is rolled back and InvoiceNotGenerated is reported.
                            MobileApp.Utility.ErrorLogging.LogError(ex1);
                            dataContextTransaction.Rollback();
                            objInvoicepayment.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", languageResource);
                            objInvoicepayment.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            objInvoicepayment.Status = GenericHandler.GetResourceValue("Failed", languageResource);

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches what the inner catch cannot, such as failing to create the context or
                // begin the transaction, or an exception thrown inside the inner catch itself.
                objInvoicepayment.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", languageResource);
                objInvoicepayment.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objInvoicepayment.Status = GenericHandler.GetResourceValue("Failed", languageResource);
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            #endregion
            return objInvoicepayment;
        }
        #endregion
    }
}
