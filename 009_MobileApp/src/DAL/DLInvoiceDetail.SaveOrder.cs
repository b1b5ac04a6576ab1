/*
 * Saves a mobile point-of-sale order as an open draft invoice and returns a localized
 * CashReceiptResponse describing what was stored. The order is either created new or rebuilt from
 * an existing open order. SaveOrder first resolves the caller through a stored procedure. Inside
 * one database transaction it clears an existing order's child rows, returning their stock, then
 * writes the invoice header and adds order discounts, items, modifiers, item discounts, taxes and
 * any split-payment rows, deducting stock as it goes. Stock and reorder work is delegated to
 * blQuantitymanage and objDLDetails, and both receive ctx so their changes go through the same
 * context. After commit the saved items are read back, with their modifiers, discounts and taxes,
 * to build the response.
 */
namespace MobileApp.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Script.Serialization;
    using MobileApp.Model;
    using MobileApp.Utility;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public partial class DLInvoiceDetail
    {


            /// <summary>
            /// Save Order Details
            /// </summary>
            /// <param name="invoiceDetailRequest">Invoice Details</param>
            /// <returns>CashReceipt Response</returns>
            public CashReceiptResponse SaveOrder(InvoiceDetailsRequest invoiceDetailRequest)
            {
                // Failures are reported through Message, StatusCode and Status rather than thrown.
                // ResponseData is assigned only on the success path.
                CashReceiptResponse cashReceiptResponse = new CashReceiptResponse();
                CashReceiptResponseData data = new CashReceiptResponseData();

                // data is replaced by whatever RemoveNullValues returns, and every response field
                // set below is written onto that object.
                data = objDLDetails.RemoveNullValues();
                MerchantInfo merchantInfo = new MerchantInfo();
                InvoiceDetails invoiceDetail = new InvoiceDetails();
                MobileItemsDetails itemDetails = new MobileItemsDetails();
                MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();

                // Running sum of item amounts during the save. After commit it is recomputed from
                // the stored item rows.
                double ActualTotalAmount = 0.0;
                int merchantID = 0;
                // itemIds and splitIds collect comma-separated ids of the saved item rows and
                // split rows.
                string itemIds = string.Empty;
                string userLanguage = string.Empty;
                string splitIds = string.Empty;
                List<SplitItems> splitItems = new List<Model.SplitItems>();
                // recordCount picks between updating an existing invoice (greater than 0) and
                // inserting a new one (0). It is set to 1 when an open order is found, and
                // otherwise by CheckInvoiceAlreadyExists during number generation.
                int recordCount = 0;
                int invoiceId=0;
                try
                {
                    // The context and transaction are disposed together at the end of this block.
                    // The many intermediate SaveChanges calls below run inside the transaction and
                    // become durable only at Commit.
                    using (var ctx = new MobileApp_Entities())
                    using (var transaction = ctx.Database.BeginTransaction())
                    {

                        try
                        {
                            // Looks up the caller by login name and parent user id and uses the
                            // first row returned. No row means the request is rejected with the
                            // invalidUser message in the else branch below.
                            var id = ctx.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                            if (!object.Equals(id, null))
                            {
                                // The language is fetched before any other work so that later
                                // success and failure messages can be localized in the caller's
                                // language.
                                userLanguage = objDLDetails.GetUserLanguage(Convert.ToInt32(id.UserId), Convert.ToBoolean(id.IsSubUser));

                                // A non-empty OpenOrderID means the client is saving an order
                                // again. It is the invoice id this method returns in
                                // data.OpenOrderID.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.OpenOrderID))
                                {
                                    // Convert.ToInt32 throws on non-numeric text, which ends in
                                    // the OrderNotSave response from the inner catch. The null
                                    // branch is not reached because the check above already
                                    // excludes null.
                                    int? InvoId = invoiceDetailRequest.OpenOrderID != null ? Convert.ToInt32(invoiceDetailRequest.OpenOrderID) : 0;
                                    // An id of zero or less skips the reopen step, so the request
                                    // is handled like one without an open order.
                                    if (InvoId > 0)
                                    {
                                        // The owning merchant is the parent account for a sub-user
                                        // and the user itself otherwise. For example, a sub-user
                                        // with Parent_UserId 40 may only reopen invoices tied to
                                        // 40.
                                        int ownerMerchantId = Convert.ToBoolean(id.IsSubUser) ? Convert.ToInt32(id.Parent_UserId) : (id.UserId ?? 0);
                                        // The filter limits reopening to invoices whose UserId or
                                        // Parent_UserID equals the owning merchant, so an id
                                        // belonging to another merchant yields no row.
                                        var objInvoice = ctx.InvoiceDetails.Where(x => x.Id == InvoId && (x.UserId == ownerMerchantId || x.Parent_UserID == ownerMerchantId)).FirstOrDefault();
                                        // When no invoice matches, objInvoice is null and this
                                        // line throws, ending in OrderNotSave. Otherwise the
                                        // stored number is copied onto the request so the update
                                        // path below loads the same row.
                                        invoiceDetailRequest.InvoiceNumber = objInvoice.InvoiceNumber;
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                        {
                                            // recordCount 1 selects the update path further down.
                                            // The number-generation loop is skipped because
                                            // InvoiceNumber is now non-empty.
                                            recordCount = 1;
                                            // The existing order's child rows are deleted before
                                            // the request's rows are added again, so the saved
                                            // order mirrors the latest request instead of
                                            // accumulating repeats. Each deletion is saved one row
                                            // at a time within the transaction.
                                            var Discounts = ctx.MobileOrderDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (Discounts != null && Discounts.Count > 0)
                                            {
                                                foreach (var p in Discounts)
                                                {
                                                    ctx.Entry(p).State = EntityState.Deleted;
                                                    ctx.SaveChanges();
                                                }
                                            }

                                            // Deleted items must have their stock restored,
                                            // because the re-add loop below deducts stock again
                                            // for every inventory item in the request.
                                            var Items = ctx.MobileItemsDetails.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (Items != null && Items.Count > 0)
                                            {
                                                foreach (var p in Items)
                                                {
                                                    if (p.IsInventoryItem == true)
                                                    {
                                                        // Same condition as the deduction further down: only
                                                        // inventory items with a positive InventoryID whose
                                                        // name is not gift card, compared
                                                        // case-insensitively, touch stock.
                                                        if (p.InventoryID > 0 && p.ItemName.ToLower() != "gift card")
                                                        {
                                                            // AddInventoryItemStock is the counterpart of the
                                                            // MinusInventoryItemStock call made when an item is
                                                            // saved. It receives the same inventory id,
                                                            // quantity, ItemId and table name, plus ctx so the
                                                            // change joins this transaction.
                                                            blQuantitymanage.AddInventoryItemStock(p.InventoryID ?? 0, p.Quantity ?? 0, p.ItemId, "MobileItemsDetails", ctx);

                                                        }

                                                    }
                                                    ctx.Entry(p).State = EntityState.Deleted;
                                                    ctx.SaveChanges();
                                                }
                                            }
                                            // Modifier rows are cleared the same way as items.
                                            // AddModiferStock is the counterpart of
                                            // MinusModifierStock and is given the stored row ID
                                            // before the row is deleted.
                                            var modifier = ctx.MobileItemModifier.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (modifier != null && modifier.Count > 0)
                                            {
                                                foreach (var p in modifier)
                                                {
                                                    if (p != null)
                                                    {
                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(p.ModifierID), p.Quantity, p.ID, "MobileItemModifier", ctx);

                                                    }
                                                    ctx.Entry(p).State = EntityState.Deleted;
                                                    ctx.SaveChanges();
                                                }

                                            }

                                            // Item discounts and item taxes carry no stock, so
                                            // they are deleted without any further call.
                                            var ItemDiscount = ctx.MobileItemDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (ItemDiscount != null && ItemDiscount.Count > 0)
                                            {
                                                foreach (var p in ItemDiscount)
                                                {
                                                    ctx.Entry(p).State = EntityState.Deleted;
                                                    ctx.SaveChanges();
                                                }
                                            }

                                            var ItemTax = ctx.MobileItemTaxInvoice.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (ItemTax != null && ItemTax.Count > 0)
                                            {
                                                foreach (var p in ItemTax)
                                                {
                                                    ctx.Entry(p).State = EntityState.Deleted;
                                                    ctx.SaveChanges();
                                                }
                                            }

                                        }

                                    }
                                }

                                string invoiceNumber = string.Empty;
                                // A request without an invoice number gets a fresh one. Get6Digits
                                // is retried until CheckInvoiceAlreadyExists reports no existing
                                // invoice with that number, which also leaves recordCount at 0 and
                                // selects the insert path.
                                if (string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                {
                                    invoiceNumber = Get6Digits();
                                    recordCount = CheckInvoiceAlreadyExists(invoiceNumber);
                                    while (recordCount > 0)
                                    {
                                        invoiceNumber = Get6Digits();
                                        recordCount = CheckInvoiceAlreadyExists(invoiceNumber);
                                    }

                                }
                                else
                                {
                                    // A caller-supplied number is kept. If it did not come from a
                                    // found open order, recordCount is still 0 and a new invoice
                                    // is inserted under that number.
                                    invoiceNumber = invoiceDetailRequest.InvoiceNumber;
                                }
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.DeviceType))
                                {
                                    invoiceDetailRequest.DeviceType = invoiceDetailRequest.DeviceType;
                                }

                                // merchantID follows the same parent-or-self rule as
                                // ownerMerchantId above. It is used for merchant details and the
                                // reorder-level checks.
                                if (Convert.ToBoolean(id.IsSubUser) == true)
                                {
                                    merchantID = Convert.ToInt32(id.Parent_UserId);
                                }
                                else
                                {
                                    merchantID = id.UserId ?? 0;
                                }
                                // Update path: the existing row is loaded by the number taken from
                                // the open order, and its header fields are overwritten from the
                                // request.
                                if (recordCount > 0)
                                {



                                    invoiceDetail = ctx.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                    invoiceDetail.InvoiceNumber = invoiceNumber;
                                    invoiceDetail.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                    // Only ModifiedDate is stamped on this path; CreatedDate keeps
                                    // its stored value.
                                    invoiceDetail.ModifiedDate = DateTime.UtcNow;
                                    invoiceDetail.UserId = id.UserId;
                                    invoiceDetail.IsSubUser = Convert.ToBoolean(id.IsSubUser);
                                    // Both paths leave the invoice as an open draft: TenderType
                                    // Open, IsDraft true, an empty PaymentMode and PaymentStatus
                                    // "open".
                                    invoiceDetail.TenderType = MobileAppStaticValue.Open;
                                    invoiceDetail.IsDraft = true;
                                    invoiceDetail.Id = Convert.ToInt32(invoiceDetailRequest.OpenOrderID);
                                    invoiceDetail.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                    invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                                    invoiceDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                    invoiceDetail.SubTotalAmount = invoiceDetailRequest.SubTotalAmount;
                                    invoiceDetail.Parent_UserID = Convert.ToInt32(id.Parent_UserId);
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                    {
                                        // The png, jpg and jpeg data-URI prefixes are stripped so
                                        // Base64ToImage receives only the base64 payload, together
                                        // with the invoice number. A null result is stored as an
                                        // empty path, the same as a request without a picture.
                                        invoiceDetail.ImagePath = objDLDetails.Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invoiceNumber);
                                        if (invoiceDetail.ImagePath == null)
                                        {
                                            invoiceDetail.ImagePath = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        invoiceDetail.ImagePath = string.Empty;
                                    }
                                    invoiceDetail.PaymentMode = string.Empty;
                                    invoiceDetail.PaymentStatus = "open";

                                    // The row was loaded through ctx and is tracked, so
                                    // SaveChanges writes the changed fields without an Add.
                                    ctx.SaveChanges();


                                }
                                else
                                {
                                    // Insert path: SetInvoiceDetailsValue maps the request onto a
                                    // new entity. The same ownership, draft, image and payment
                                    // fields as on the update path are then set on it.
                                    invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                    invoiceDetail.InvoiceNumber = invoiceNumber;
                                    invoiceDetail.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                    invoiceDetail.CreatedDate = DateTime.UtcNow;
                                    invoiceDetail.UserId = id.UserId;
                                    invoiceDetail.IsSubUser = Convert.ToBoolean(id.IsSubUser);
                                    invoiceDetail.TenderType = MobileAppStaticValue.Open;
                                    invoiceDetail.IsDraft = true;
                                    invoiceDetail.Parent_UserID = Convert.ToInt32(id.Parent_UserId);
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                    {
                                        invoiceDetail.ImagePath = objDLDetails.Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invoiceNumber);
                                        if (invoiceDetail.ImagePath == null)
                                        {
                                            invoiceDetail.ImagePath = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        invoiceDetail.ImagePath = string.Empty;
                                    }
                                    invoiceDetail.PaymentMode = string.Empty;
                                    invoiceDetail.PaymentStatus = "open";

                                    // The invoice is saved before any child row, because every
                                    // child row below stores invoiceDetail.Id as its InvoiceId.
                                    ctx.InvoiceDetails.Add(invoiceDetail);
                                    ctx.SaveChanges();
                                }



                                // Merchant details are fetched for the owning merchant, which is
                                // the parent account when the caller is a sub-user.
                                merchantInfo = objDLDetails.GetMerchantDetails(merchantID, false);
                                data.MerchantInfo = merchantInfo;
                                // Add Order Discounts
                                if (invoiceDetailRequest.OrderDiscounts != null)
                                {
                                    // Each request order discount becomes one MobileOrderDiscount
                                    // row. The request list is echoed back unchanged in the
                                    // response.
                                    foreach (var objOrder in invoiceDetailRequest.OrderDiscounts)
                                    {
                                        MobileOrderDiscount objOd = new MobileOrderDiscount
                                        {
                                            Discount = objOrder.Discount,
                                            Price = objOrder.Price,
                                            InvoiceId = invoiceDetail.Id,
                                            amount = objOrder.Amount,
                                            dollarOrPercent = objOrder.DollarOrPercent,
                                            CustomDiscount= objOrder.CustomDiscount
                                        };
                                        ctx.MobileOrderDiscount.Add(objOd);
                                        ctx.SaveChanges();
                       
                                    }
                                    data.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                                }
                                //  Add Items
                                if (invoiceDetailRequest.Items != null)
                                {
                                    // For each request item, the item row is saved first, then
                                    // stock is adjusted. Split, modifier, discount and tax rows
                                    // are written afterwards, keyed by the saved ItemId.
                                    foreach (var i in invoiceDetailRequest.Items)
                                    {
                                        #region 
                                        // InventoryID takes the request's ItemId. The row's own
                                        // ItemId is read back after SaveChanges and used by all
                                        // child rows.
                                        itemDetails.InvoiceId = invoiceDetail.Id;
                                        itemDetails.InventoryID = i.ItemId;
                                        itemDetails.IsInventoryItem = i.IsInventoryItem;
                                        // Missing request values are stored as empty strings or
                                        // zeros. LeftQuantityAfterRefund starts equal to the
                                        // ordered quantity, and IsRefunded starts false.
                                        itemDetails.Category = i.Category == null ? string.Empty : i.Category;
                                        itemDetails.ItemName = i.ItemName == null ? string.Empty : i.ItemName;
                                        itemDetails.Quantity = i.Quantity == null ? 0 : i.Quantity;
                                        itemDetails.LeftQuantityAfterRefund = i.Quantity == null ? 0 : i.Quantity;
                                        itemDetails.Amount = i.Amount == null ? 0.0 : i.Amount;
                                        itemDetails.FoodAmount = i.FoodAmount == null ? 0.0 : i.FoodAmount;
                                        itemDetails.ItemTaxAmount = i.ItemTaxAmount == null ? 0.0 : i.ItemTaxAmount;
                                        itemDetails.IsActive = true;
                                        itemDetails.CreatedDate = DateTime.Now;
                                        itemDetails.Discount = i.Discount == null ? 0 : Convert.ToDecimal(i.Discount);
                                        itemDetails.ItemODAmount = i.ItemODAmount == null ? 0.0 : i.ItemODAmount;
                                        itemDetails.Label = i.Label == null ? string.Empty : i.Label;
                                        itemDetails.IsRefunded = false;
                                        itemDetails.ItemPrintedQuantity = i.PrintedItemQuantity == null ? 0 : i.PrintedItemQuantity;
                                        // When the request carries any split items, every item of
                                        // the order is marked as a split-item payment, whatever
                                        // the item's own flag says.
                                        if(invoiceDetailRequest.SplitItems!= null && invoiceDetailRequest.SplitItems.Count >0)
                                        {
                                            itemDetails.IsSplitItemPayment = true;
                                        }else
                                        {
                                            itemDetails.IsSplitItemPayment = i.IsSplitItemPayment;
                                        }
                                        ctx.MobileItemsDetails.Add(itemDetails);
                                        // This save makes itemDetails.ItemId available to the
                                        // lookups and child rows that follow.
                                        ctx.SaveChanges();
                                        #endregion
                                        #region
                                        //if inventory item subtract the quantity from (inventory stock)
                                        //then check reordermin and reordermaxlevel
                                        if (itemDetails.IsInventoryItem == true)
                                        {
                                            // Stock is deducted only for inventory items with a
                                            // positive InventoryID that are not gift cards. The
                                            // reorder check runs right after the deduction, so it
                                            // sees the reduced stock.
                                            if (itemDetails.InventoryID > 0 && itemDetails.ItemName.ToLower() != "gift card")
                                            {
                                                blQuantitymanage.MinusInventoryItemStock(itemDetails.InventoryID ?? 0, itemDetails.Quantity ?? 0, itemDetails.ItemId, "MobileItemsDetails", ctx);
                                                objDLDetails.ChkInventoryReorderQuantityLevel(itemDetails.InventoryID ?? 0, merchantID, ctx);
                                            }
                                        }
                                        #endregion

                                        #region
                                        //collect the ids of the saved items
                                        if (itemDetails.ItemId > 0)
                                        {
                                            if (string.IsNullOrEmpty(itemIds))
                                            {
                                                itemIds = itemIds + itemDetails.ItemId;
                                            }
                                            else
                                            {
                                                itemIds = itemIds + "," + itemDetails.ItemId;
                                            }

                                        }

                                        #endregion

                                        #region
                                        // A null amount counts as 0 in the running total.
                                        ActualTotalAmount = ActualTotalAmount + (itemDetails.Amount ?? 0);

                                        #endregion
                                        #region 
                                        if (invoiceDetailRequest.SplitItems != null)
                                        {

                                            // The saved item is reloaded by invoice and ItemId, so
                                            // split values are compared against the stored row
                                            // rather than the request.
                                            var itemInformation = ctx.MobileItemsDetails.Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == itemDetails.ItemId).FirstOrDefault();
                                            //  Add SplitItems
                                            foreach (var objSplitIteminInvoice in invoiceDetailRequest.SplitItems)
                                            {
                                                // Split entries are matched to the item by exact,
                                                // case-sensitive ItemName. The break below stops at
                                                // the first match, so each item gets at most one
                                                // split row per save.
                                                if (objSplitIteminInvoice.ItemName == itemInformation.ItemName)
                                                {
                                                    splitItemDetails.ItemID = itemInformation.ItemId;
                                                    splitItemDetails.ItemName = objSplitIteminInvoice.ItemName;
                                                    splitItemDetails.PaidQuantity = objSplitIteminInvoice.Quantity;
                                                    splitItemDetails.PaidAmount = objSplitIteminInvoice.Amount;
                                                    splitItemDetails.PaidItemTaxAmount = objSplitIteminInvoice.ItemTaxAmount;
                                                    splitItemDetails.PaidDiscount = objSplitIteminInvoice.Discount;
                                                    splitItemDetails.PaidItemODAmount = objSplitIteminInvoice.ItemODAmount;
                                                    splitItemDetails.InvoiceId = itemInformation.InvoiceId;
                                                    splitItemDetails.FoodAmount = objSplitIteminInvoice.FoodAmount;
                                                    splitItemDetails.IsInventoryItem = objSplitIteminInvoice.IsInventoryItem;
                                                    splitItemDetails.IsRefunded = false;
                                                    splitItemDetails.LeftQuantityAfterRefund = objSplitIteminInvoice.Quantity;
                                                    splitItemDetails.Category = objSplitIteminInvoice.Category == null ? string.Empty : objSplitIteminInvoice.Category;
                                                    // PaidODAmount and PaidTaxAmount come from the
                                                    // request level, so every split row saved in this
                                                    // call carries the same two values.
                                                    splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                    splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                    ctx.MobileItemSplitDetails.Add(splitItemDetails);
                                                    ctx.SaveChanges();

                                                    // The request split entry is updated in place with
                                                    // the new SplitID and the amounts still owed. For
                                                    // example, an item with Quantity 3 and Amount 30,
                                                    // split as 1 for 10, leaves LeftQuantityAfterSplit 2
                                                    // and LeftAmountAfterSplit 20.
                                                    objSplitIteminInvoice.ItemID = itemInformation.ItemId;
                                                    objSplitIteminInvoice.SplitID = splitItemDetails.SplitID;
                                                    // A null stored value gives 0 directly. A null
                                                    // request value makes the subtraction null, which
                                                    // the ?? also turns into 0.
                                                    objSplitIteminInvoice.LeftQuantityAfterSplit = itemInformation.Quantity == null ? 0 : (itemInformation.Quantity - objSplitIteminInvoice.Quantity) ?? 0;
                                                    objSplitIteminInvoice.LeftAmountAfterSplit = itemInformation.Amount == null ? 0.0 : (itemInformation.Amount - objSplitIteminInvoice.Amount) ?? 0.0;
                                                    objSplitIteminInvoice.RemainingItemDiscount = itemInformation.Discount == null ? 0.0 : (Convert.ToDouble(itemInformation.Discount) - objSplitIteminInvoice.Discount) ?? 0.0;
                                                    objSplitIteminInvoice.RemainingItemTaxAmount = itemInformation.ItemTaxAmount == null ? 0.0 : (itemInformation.ItemTaxAmount - objSplitIteminInvoice.ItemTaxAmount) ?? 0.0;
                                                    objSplitIteminInvoice.RemainingItemODAmount = itemInformation.ItemODAmount == null ? 0.0 : (itemInformation.ItemODAmount - objSplitIteminInvoice.ItemODAmount) ?? 0.0;
                                                    // A remainder of 0 is reported on the item as the
                                                    // full stored quantity. For example, Quantity 2
                                                    // fully paid as 2 reports 2, not 0.
                                                    i.LeftQuantityAfterSplit = objSplitIteminInvoice.LeftQuantityAfterSplit==0? Convert.ToInt32(itemInformation.Quantity):objSplitIteminInvoice.LeftQuantityAfterSplit;
                                                    i.LeftQuantityAfterSplit = objSplitIteminInvoice.LeftQuantityAfterSplit == 0 ? Convert.ToInt32(itemInformation.Quantity) : objSplitIteminInvoice.LeftQuantityAfterSplit;
                                                    i.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                    i.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                    // PaidSubtotalAmount adds each split row's paid
                                                    // amount, with a null amount counting as 0.
                                                    data.PaidSubtotalAmount = data.PaidSubtotalAmount + (splitItemDetails.PaidAmount ?? 0); 
                                                    // splitIds is built like itemIds: positive ids only,
                                                    // comma-separated after the first.
                                                    if (objSplitIteminInvoice.SplitID > 0)
                                                    {
                                                        if (string.IsNullOrEmpty(splitIds))
                                                        {
                                                            splitIds = splitIds + objSplitIteminInvoice.SplitID;
                                                        }
                                                        else
                                                        {
                                                            splitIds = splitIds + "," + objSplitIteminInvoice.SplitID;
                                                        }

                                                    }                         
                                                    break;
                                                }


                                            }
                                        }

                                        #endregion
                                        #region 
                                        //  Add Modifier
                                        if (i.Modifiers != null)
                                        {
                                            // Each modifier is saved before MinusModifierStock so
                                            // that its stored ID can be passed along. The reorder
                                            // check for merchantID follows each deduction.
                                            foreach (var objModifier in i.Modifiers)
                                            {
                                                MobileItemModifier modifier = new MobileItemModifier();
                                                modifier.ModifierID = objModifier.ModifierID;
                                                modifier.Price = objModifier.Price;
                                                modifier.Modifier = objModifier.Modifier;
                                                modifier.ItemId = itemDetails.ItemId;
                                                modifier.Quantity = objModifier.Quantity;
                                                modifier.InvoiceId = invoiceDetail.Id;
                                                modifier.ModifierGroupID = objModifier.ModifierGroupID;
                                                ctx.MobileItemModifier.Add(modifier);
                                                ctx.SaveChanges();
                                                if (modifier != null)
                                                {
                                                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(modifier.ModifierID), modifier.Quantity, modifier.ID, "MobileItemModifier", ctx);
                                                    objDLDetails.ChkModifierReorderQuantityLevel(modifier.ModifierID ?? 0, merchantID, ctx);
                                                }
                                            }
                                        }
                                        //  Add Discount
                                        if (i.ItemDiscounts != null)
                                        {
                                            // Item discounts are stored per item, keyed by the
                                            // saved ItemId and the invoice Id.
                                            foreach (var objItemDiscount in i.ItemDiscounts)
                                            {
                                                MobileItemDiscount itemdiscount = new MobileItemDiscount();
                                                itemdiscount.Discount = objItemDiscount.Discount;
                                                itemdiscount.Price = objItemDiscount.Price;
                                                itemdiscount.ItemId = itemDetails.ItemId;
                                                itemdiscount.InvoiceId = invoiceDetail.Id;
                                                itemdiscount.amount = objItemDiscount.Amount;
                                                itemdiscount.dollarOrPercent = objItemDiscount.DollarOrPercent;
                                                itemdiscount.CustomDiscount = objItemDiscount.CustomDiscount;
                                                ctx.MobileItemDiscount.Add(itemdiscount);
                                                ctx.SaveChanges();
                                            }
                                        }

                                        //  Add Tax
                                        if (i.ItemTax != null)
                                        {
                                            // Item taxes are stored the same way, with TaxValue
                                            // converted to double.
                                            foreach (var objItemTax in i.ItemTax)
                                            {
                                                MobileItemTaxInvoice itemTaxInvoice = new MobileItemTaxInvoice();
                                                itemTaxInvoice.TaxId = objItemTax.TaxId;
                                                itemTaxInvoice.TaxName = objItemTax.TaxName;
                                                itemTaxInvoice.TaxValue = Convert.ToDouble(objItemTax.TaxValue);
                                                itemTaxInvoice.ItemId = itemDetails.ItemId;
                                                itemTaxInvoice.IsActive = true;
                                                itemTaxInvoice.InvoiceId = invoiceDetail.Id;
                                                itemTaxInvoice.Percentage = objItemTax.Percentage;
                                                ctx.MobileItemTaxInvoice.Add(itemTaxInvoice);
                                                ctx.SaveChanges();
                                            }
                                        }
                                        //SplitItemsModifier,SplitItemDiscount,SplitItemTaxInvoice
                                        if (invoiceDetailRequest.SplitItems != null)
                                        {
                                            // For each split entry, the split row is looked up by
                                            // this item's id, the entry's name and the SplitID
                                            // held in splitItemDetails. Entries that belong to
                                            // other items find no row and are skipped.
                                            foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                            {
                                                var splitItem = ctx.MobileItemSplitDetails.Where(x => x.ItemID == itemDetails.ItemId && x.ItemName == splitInvoice.ItemName
                                                && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                if (splitInvoice != null && splitItem != null)
                                                {
                                                    // The matched request entry is normalized in place:
                                                    // nulls become empty strings or zeros, and
                                                    // LeftQuantityAfterRefund takes the item's quantity.
                                                    splitInvoice.ItemID = i.ItemId;

                                                    splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                    splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                    splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                    splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                    splitInvoice.LeftQuantityAfterRefund = i.Quantity ?? 0;
                                                    splitInvoice.Amount = splitInvoice.Amount == null ? 0.0 : splitInvoice.Amount;
                                                    splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0.0 : splitInvoice.FoodAmount;
                                                    splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0.0 : splitInvoice.ItemTaxAmount;
                                                    splitInvoice.Discount = splitInvoice.Discount == null ? 0.0 : splitInvoice.Discount;
                                                    splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0.0 : splitInvoice.ItemODAmount;
                                                    splitInvoice.IsRefunded = false;

                                                    // Split modifiers, discounts and taxes mirror the
                                                    // item-level rows but also carry the SplitID. No
                                                    // stock call is made for split modifiers.
                                                    if (splitInvoice.Modifiers != null)
                                                    {
                                                        foreach (var objModifier in splitInvoice.Modifiers)
                                                        {
                                                            MobileSplitItemModifier modifier = new MobileSplitItemModifier();
                                                            modifier.ModifierID = objModifier.ModifierID;
                                                            modifier.Price = objModifier.Price;
                                                            modifier.Modifier = objModifier.Modifier;
                                                            modifier.ItemId = itemDetails.ItemId;
                                                            modifier.Quantity = objModifier.Quantity;
                                                            modifier.InvoiceId = invoiceDetail.Id;
                                                            modifier.SplitID = splitItem.SplitID;
                                                            ctx.MobileSplitItemModifier.Add(modifier);
                                                            ctx.SaveChanges();
                                                        }
                                                    }

                                                    //  Add Discount
                                                    if (splitInvoice.ItemDiscounts != null)
                                                    {
                                                        foreach (var objItemDiscount in splitInvoice.ItemDiscounts)
                                                        {
                                                            MobileSplitItemDiscount itemdiscount = new MobileSplitItemDiscount();
                                                            itemdiscount.Discount = objItemDiscount.Discount;
                                                            itemdiscount.Price = objItemDiscount.Price;
                                                            itemdiscount.ItemID = itemDetails.ItemId;
                                                            itemdiscount.InvoiceId = invoiceDetail.Id;
                                                            itemdiscount.Amount = objItemDiscount.Amount;
                                                            itemdiscount.dollarOrPercent = objItemDiscount.DollarOrPercent;
                                                            itemdiscount.SplitID = splitItem.SplitID;
                                                            ctx.MobileSplitItemDiscount.Add(itemdiscount);
                                                            ctx.SaveChanges();
                                                        }
                                                    }

                                                    //  Add Tax
                                                    if (splitInvoice.ItemTax != null)
                                                    {
                                                        foreach (var objItemTax in splitInvoice.ItemTax)
                                                        {
                                                            MobileSplitItemTaxInvoice itemTaxInvoice = new MobileSplitItemTaxInvoice();
                                                            itemTaxInvoice.TaxID = objItemTax.TaxId;
                                                            itemTaxInvoice.TaxName = objItemTax.TaxName;
                                                            itemTaxInvoice.TaxValue = Convert.ToDouble(objItemTax.TaxValue);
                                                            itemTaxInvoice.ItemId = itemDetails.ItemId;
                                                            itemTaxInvoice.IsActive = true;
                                                            itemTaxInvoice.InvoiceId = invoiceDetail.Id;
                                                            itemTaxInvoice.Percentage = objItemTax.Percentage;
                                                            itemTaxInvoice.SplitID = splitItem.SplitID;
                                                            ctx.MobileSplitItemTaxInvoice.Add(itemTaxInvoice);
                                                            ctx.SaveChanges();
                                                        }

                                                    }
                                                    //  Add Order Discounts
                                                    if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                                    {
                                                        foreach (var objOrder in invoiceDetailRequest.SplitOrderDiscounts)
                                                        {
                                                            MobileSplitOrderDiscount objOd = new MobileSplitOrderDiscount
                                                            {
                                                                Discount = objOrder.Discount,
                                                                Price = objOrder.Price,
                                                                InvoiceId = invoiceDetail.Id,
                                                                amount = objOrder.Amount,
                                                                dollarOrPercent = objOrder.DollarOrPercent,
                                                                SplitID = splitItem.SplitID,
                                                                ItemID = itemDetails.ItemId
                                                            };
                                                            ctx.MobileSplitOrderDiscount.Add(objOd);
                                                            ctx.SaveChanges();
                                                        }

                                                    }



                                                }
                                            }
                                        }
                                    }

                                    #endregion
                               
                                }

                                // Commit makes all writes above durable together. An exception
                                // thrown before this line leaves them uncommitted when the using
                                // block disposes the transaction.
                                transaction.Commit();
                                // The invoice is reloaded by number and its items re-read, so the
                                // response reflects what was stored. Modifiers, discounts and
                                // taxes are fetched per item by GetItemModifiers, GetItemDiscount
                                // and GetItemTaxInvoice.
                                var savedInvoice = ctx.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetail.InvoiceNumber).FirstOrDefault();
                                invoiceId = savedInvoice.Id;
                                var items = ctx.MobileItemsDetails.Where(x => x.InvoiceId == invoiceId).ToList();
                                if(items != null && items.Count >0)
                                {
                                    // Sum over nullable amounts skips nulls; for example, stored
                                    // amounts 10, null and 5 give 15.
                                    ActualTotalAmount= items.Sum(x => x.Amount)??0;
                                    // The Remaining and LeftQuantityAfterSplit fields are filled
                                    // with the full stored values. LeftQuantityAfterRefund is
                                    // converted to int, with null becoming 0.
                                    List<Items> reqitem = items.Select(item => new Items
                                    {
                                        ItemId = item.ItemId,
                                        ItemName = item.ItemName,
                                        Amount = item.Amount == null ? 0.0 : item.Amount,
                                        FoodAmount = item.FoodAmount == null ? 0.0 : item.FoodAmount,
                                        Quantity = item.Quantity == null ? 0 : item.Quantity,
                                        ItemTaxAmount = item.ItemTaxAmount == null ? 0.0 : item.ItemTaxAmount,
                                        ItemODAmount = item.ItemODAmount == null ? 0.0 : item.ItemODAmount,
                                        IsRefunded = item.IsRefunded,
                                        LeftQuantityAfterRefund = item.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(item.LeftQuantityAfterRefund),
                                        IsInventoryItem = item.IsInventoryItem,
                                        Label = item.Label == null ? string.Empty : item.Label,
                                        Category = item.Category == null ? string.Empty : item.Category,
                                        Discount = item.Discount ?? 0,
                                        Modifiers = GetItemModifiers(item.ItemId,invoiceId),
                                        ItemDiscounts = GetItemDiscount(item.ItemId, invoiceId),
                                        ItemTax = GetItemTaxInvoice(item.ItemId, invoiceId),
                                        PrintedItemQuantity= item.ItemPrintedQuantity == null ? 0 : item.ItemPrintedQuantity,
                                        RemainingItemODAmount= item.ItemODAmount == null ? 0.0 : item.ItemODAmount,
                                        RemainingItemTaxAmount = item.ItemTaxAmount == null ? 0.0 : item.ItemTaxAmount,
                                        LeftQuantityAfterSplit = item.Quantity==null? 0: Convert.ToInt32(item.Quantity),
                                        IsSplitItemPayment = item.IsSplitItemPayment
                                    }).ToList();
                                    // Items and SplitItems are set on the response only when at
                                    // least one item row was read back.
                                    data.Items = reqitem;
                                    data.SplitItems = splitItems;
                                }

                                // TableNumber is echoed only when it contains non-whitespace
                                // characters.
                                if (!string.IsNullOrWhiteSpace(invoiceDetailRequest.TableNumber))
                                {
                                    data.TableNumber = invoiceDetailRequest.TableNumber;
                                }
                                invoiceDetail.IssueDate = invoiceDetail.IssueDate;
                                data.IssueDate = Convert.ToString(invoiceDetail.IssueDate);
                                // This invoice Id is what the client sends back as OpenOrderID to
                                // save the same order again through the reopen path above.
                                data.OpenOrderID = Convert.ToString(invoiceDetail.Id);
                                data.UserId = invoiceDetail.UserId ?? 0;
                                data.IsDraft = invoiceDetail.IsDraft;
                                data.TenderType = invoiceDetail.TenderType;
                                data.InvoiceNumber = invoiceDetail.InvoiceNumber;
                                cashReceiptResponse.ResponseData = data;
                                // Message and Status are resource keys resolved in the caller's
                                // language.
                                cashReceiptResponse.Message = GenericHandler.GetResourceValue("OrderSave", userLanguage);
                                cashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                cashReceiptResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);



                            }
                            else
                            {

                                // With no matching user, the method returns at once without
                                // writing anything, and the transaction is disposed uncommitted.
                                cashReceiptResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                                cashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                cashReceiptResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                return cashReceiptResponse;
                            }


                        }

                        catch (Exception ex)
                        {
                            // Any error inside the transaction, including non-numeric OpenOrderID
                            // text or an open order that cannot be found, is logged and reported
                            // as OrderNotSave. Rows are persisted only if Commit had already run.
                            ErrorLogging.LogError(ex);
                            cashReceiptResponse.Message = GenericHandler.GetResourceValue("OrderNotSave", userLanguage);
                            cashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            cashReceiptResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);


                        }
                    }
                }
                catch (Exception ex)
                {

                    // This outer handler covers exceptions not caught by the inner one, such as
                    // those raised while creating the context or beginning the transaction.
                    cashReceiptResponse.Message = GenericHandler.GetResourceValue("OrderNotSave", userLanguage);
                    cashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    cashReceiptResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                    ErrorLogging.LogError(ex);

                }


                // Every path except the invalid-user early return ends here, carrying either the
                // success response or the failure messages.
                return cashReceiptResponse;
            }
     }

}
