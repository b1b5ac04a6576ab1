/*
 * Applies an edit to an invoice's existing line-item rows, records split payments, and returns the
 * request's own lists with computed fields filled in. EditItemDetails runs in one transaction
 * unless the caller already has one. It first inserts order-level discounts. Then, for each
 * request item, it updates the stored row and records at most one split-payment row matched by
 * item name. It also updates existing modifier, discount and tax rows, and inserts split-level
 * child rows against the split row saved most recently. Two reorder checks look up the user's
 * merchant record, email and a stock level, and call a notification method when quantity is at or
 * below the reorder quantity, logging errors instead of rethrowing them.
 */
using System;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Items and SplitItems in the returned model are the same lists passed in, with computed
        /// values written onto them. The context belongs to the caller, so a transaction the caller
        /// already opened covers every save made here. InvoiceID scopes the item, modifier,
        /// discount and tax lookups and is stamped on every inserted row.
        /// </summary>
        public Model.CashReceiptResponseData EditItemDetails(Model.InvoiceDetailsRequest invoiceDetailRequest, int InvoiceID, MobileApp_Entities databaseEntities)
        {
            Model.CashReceiptResponseData model = new Model.CashReceiptResponseData();
            // A new instance is created for every split row added in the loop below, and SplitID
            // keeps the value from the last save.
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            // Comma-separated id lists are built as rows are saved; for example, item ids 7 then 9
            // give "7,9". They stay empty when no row qualifies.
            string orderitemids = string.Empty;
            string splititemids = string.Empty;
            double subtotalamount = 0;
            System.Data.Entity.DbContextTransaction transaction = null;
            try
            {
                // A transaction is opened only when none is active on the context. Otherwise the
                // variable stays null, and the commit, rollback and dispose steps below are
                // skipped, so the caller's transaction decides the outcome.
                if (databaseEntities.Database.CurrentTransaction == null)
                    transaction = databaseEntities.Database.BeginTransaction();
                #region orderDiscount

                // Each entry becomes a new row. Existing order discount rows for the invoice are
                // not matched or removed here, so sending the same discount again adds another
                // row.
                if (invoiceDetailRequest.OrderDiscounts != null)
                {
                    foreach (Model.OrderDiscount invoice in invoiceDetailRequest.OrderDiscounts)
                    {
                        MobileOrderDiscount orderDiscount = new MobileOrderDiscount
                        {
                            Discount = invoice.Discount,
                            Price = invoice.Price,
                            InvoiceId = InvoiceID,
                            amount = invoice.Amount,
                            dollarOrPercent = invoice.DollarOrPercent,
                            CustomDiscount = invoice.CustomDiscount
                        };
                        databaseEntities.MobileOrderDiscount.Add(orderDiscount);
                        // Each row is saved as soon as it is added; all saves still share the one
                        // transaction.
                        databaseEntities.SaveChanges();
                    }

                    // The response echoes the request list unchanged.
                    model.OrderDiscounts = invoiceDetailRequest.OrderDiscounts;
                }

                #endregion

                #region Items
                if (invoiceDetailRequest.Items != null)
                {
                    foreach (Model.Items invoice in invoiceDetailRequest.Items)
                    {
                        // The row must already exist for this invoice and item; FirstOrDefault
                        // returns null when it does not, and the item is then skipped.
                        MobileItemsDetails itemDetails = databaseEntities.MobileItemsDetails.Where(x => x.InvoiceId == InvoiceID && x.ItemId == invoice.ItemId).FirstOrDefault();
                        // A request item with no stored row is skipped entirely, so its modifiers,
                        // discounts, taxes and splits are not touched either.
                        if (itemDetails == null)
                        {
                            continue;
                        }
                        itemDetails.InvoiceId = InvoiceID;
                        itemDetails.InventoryID = itemDetails.InventoryID;
                        itemDetails.IsInventoryItem = invoice.IsInventoryItem;
                        // Null text from the request is stored as an empty string and null numbers
                        // as 0, so these fields never receive nulls from the request.
                        itemDetails.Category = invoice.Category == null ? string.Empty : invoice.Category;
                        itemDetails.ItemName = invoice.ItemName == null ? string.Empty : invoice.ItemName;
                        itemDetails.Quantity = invoice.Quantity == null ? 0 : invoice.Quantity;
                        // Editing resets the refundable quantity to the full quantity, and
                        // IsRefunded is cleared below, so any earlier refund state on the row is
                        // overwritten.
                        itemDetails.LeftQuantityAfterRefund = invoice.Quantity == null ? 0 : invoice.Quantity;
                        itemDetails.Amount = invoice.Amount == null ? 0 : invoice.Amount;
                        itemDetails.FoodAmount = invoice.FoodAmount == null ? 0 : invoice.FoodAmount;
                        itemDetails.ItemTaxAmount = invoice.ItemTaxAmount == null ? 0 : invoice.ItemTaxAmount;
                        itemDetails.IsActive = true;
                        // CreatedDate is reset to the local time of this edit.
                        itemDetails.CreatedDate = DateTime.Now;
                        // A value Convert cannot turn into decimal throws here, and the whole edit
                        // rolls back.
                        itemDetails.Discount = invoice.Discount == null ? 0 : Convert.ToDecimal(invoice.Discount);
                        itemDetails.ItemODAmount = invoice.ItemODAmount == null ? 0 : invoice.ItemODAmount;
                        itemDetails.IsRefunded = false;
                        itemDetails.IsSplitItemPayment = invoice.IsSplitItemPayment;

                        // Each SaveChanges runs inside the edit's transaction (or the caller's),
                        // so a failure partway through rolls back the rows saved before it.
                        databaseEntities.SaveChanges();

                        //Item id
                        if (itemDetails.ItemId > 0)
                        {
                            // Only positive ids reach this point; the first id is added without a
                            // leading comma.
                            if (string.IsNullOrEmpty(orderitemids))
                            {
                                orderitemids += itemDetails.ItemId;
                            }
                            else
                            {
                                orderitemids += "," + itemDetails.ItemId;
                            }
                        }
                        subtotalamount += itemDetails.Amount == null ? 0 : itemDetails.Amount.Value;

                        #region Split Transaction

                        // At most one split entry is recorded per item: the loop stops at the
                        // first entry whose ItemName equals the stored item name, compared exactly
                        // and case-sensitively. The same split entry can match again for a later
                        // item that has the same name.
                        if (invoiceDetailRequest.SplitItems != null)
                        {
                            // The row saved just above is read again; the context returns the
                            // tracked entity, so it carries the values written above.
                            var unSplitItem = databaseEntities.MobileItemsDetails.Where(x => x.InvoiceId == InvoiceID && x.ItemId == itemDetails.ItemId).FirstOrDefault();
                            foreach (Model.SplitItems splitInvoice in invoiceDetailRequest.SplitItems)
                            {
                                if (splitInvoice.ItemName == unSplitItem.ItemName)
                                {
                                    // A fresh entity is created for each match, so every split
                                    // gets its own row and its own SplitID once saved.
                                    splitItemDetails = new MobileItemSplitDetails();
                                    splitItemDetails.ItemID = unSplitItem.ItemId;
                                    splitItemDetails.ItemName = splitInvoice.ItemName;
                                    splitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                    splitItemDetails.PaidAmount = splitInvoice.Amount;

                                    splitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                    splitItemDetails.PaidDiscount = splitInvoice.Discount;
                                    splitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                    splitItemDetails.InvoiceId = unSplitItem.InvoiceId;
                                    splitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                    splitItemDetails.IsInventoryItem = splitInvoice.IsInventoryItem;
                                    splitItemDetails.IsRefunded = false;
                                    splitItemDetails.LeftQuantityAfterRefund = splitInvoice.Quantity;
                                    splitItemDetails.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;

                                    // PaidODAmount and PaidTaxAmount come from the request level,
                                    // so every split row saved in this edit receives the same two
                                    // values.
                                    splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                    splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                    databaseEntities.MobileItemSplitDetails.Add(splitItemDetails);
                                    // SplitID is read back from the entity after this save and
                                    // copied into the request entry below.
                                    databaseEntities.SaveChanges();

                                    splitInvoice.ItemID = unSplitItem.ItemId;
                                    splitInvoice.SplitID = splitItemDetails.SplitID;
                                    // In nullable arithmetic, a null on either side makes the
                                    // difference null, and ?? turns it into 0. For example, a
                                    // stored quantity of 5 and a split quantity of 2 leave 3.
                                    splitInvoice.LeftQuantityAfterSplit = (unSplitItem.Quantity - splitInvoice.Quantity) ?? 0;
                                    splitInvoice.LeftAmountAfterSplit = (unSplitItem.Amount - splitInvoice.Amount) ?? 0;

                                    // A null stored discount gives 0 remaining; otherwise, for
                                    // example, 10 stored and 4 paid leaves 6.
                                    splitInvoice.RemainingItemDiscount = unSplitItem.Discount == null ? 0 : (Convert.ToDouble(unSplitItem.Discount) - splitInvoice.Discount) ?? 0;
                                    splitInvoice.RemainingItemTaxAmount = (unSplitItem.ItemTaxAmount - splitInvoice.ItemTaxAmount) ?? 0;
                                    splitInvoice.RemainingItemODAmount = (unSplitItem.ItemODAmount - splitInvoice.ItemODAmount) ?? 0;

                                    // When the split pays the whole quantity, the difference is 0
                                    // and the item reports its full stored quantity instead. For
                                    // example, 2 stored and 2 paid reports 2, while 5 stored and 2
                                    // paid reports 3.
                                    invoice.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : unSplitItem.Quantity ?? 0;
                                    invoice.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : unSplitItem.Quantity ?? 0;
                                    invoice.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                    invoice.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                    // Each recorded split's paid amount is added, with null
                                    // counting as 0, so the model holds the sum of paid amounts
                                    // over all items in this edit.
                                    model.PaidSubtotalAmount = model.PaidSubtotalAmount + (splitItemDetails.PaidAmount == null ? 0 : splitItemDetails.PaidAmount.Value);

                                    // A positive SplitID shows the save produced a key. It is
                                    // appended to the split id list in the same comma-separated
                                    // form as item ids.
                                    if (splitInvoice.SplitID > 0)
                                    {
                                        if (string.IsNullOrEmpty(splititemids))
                                        {
                                            splititemids += splitInvoice.SplitID;
                                        }
                                        else
                                        {
                                            splititemids += "," + splitInvoice.SplitID;
                                        }
                                    }
                                    // The loop stops after the first name match, so one item
                                    // yields at most one split row.
                                    break;
                                }
                            }
                        }

                        #endregion

                        #region Modifier
                        // Modifiers, item discounts and item taxes are update-only. Each entry is
                        // matched to an existing row of this invoice and item by modifier text,
                        // discount value or TaxId, and entries with no match are ignored rather
                        // than inserted.
                        if (invoice.Modifiers != null)
                        {
                            foreach (Model.ItemModifier item in invoice.Modifiers)
                            {
                                MobileItemModifier itemModifier = databaseEntities.MobileItemModifier.Where(x => x.InvoiceId == InvoiceID && x.ItemId == itemDetails.ItemId && x.Modifier == item.Modifier).FirstOrDefault();
                                if (itemModifier != null)
                                {
                                    itemModifier.ModifierID = item.ModifierID;
                                    itemModifier.Price = item.Price;
                                    itemModifier.Modifier = item.Modifier;
                                    itemModifier.ItemId = itemDetails.ItemId;
                                    itemModifier.Quantity = item.Quantity;
                                    itemModifier.InvoiceId = InvoiceID;
                                    databaseEntities.SaveChanges();
                                }
                            }
                        }
                        #endregion

                        #region Item Discount
                        if (invoice.ItemDiscounts != null)
                        {
                            foreach (Model.ItemDiscount item in invoice.ItemDiscounts)
                            {
                                // Because rows are matched on Discount, the Discount assignment
                                // below writes the same value; only Price, amount, dollarOrPercent
                                // and CustomDiscount can actually change.
                                MobileItemDiscount itemDiscount = databaseEntities.MobileItemDiscount.Where(x => x.InvoiceId == InvoiceID && x.ItemId == itemDetails.ItemId && x.Discount == item.Discount).FirstOrDefault();
                                if (itemDiscount != null)
                                {
                                    itemDiscount.Discount = item.Discount;
                                    itemDiscount.Price = item.Price;
                                    itemDiscount.ItemId = itemDetails.ItemId;
                                    itemDiscount.InvoiceId = InvoiceID;
                                    itemDiscount.amount = item.Amount;
                                    itemDiscount.dollarOrPercent = item.DollarOrPercent;
                                    itemDiscount.CustomDiscount = item.CustomDiscount;
                                    databaseEntities.SaveChanges();
                                }
                            }
                        }
                        #endregion

                        #region Item Tax
                        if (invoice.ItemTax != null)
                        {
                            foreach (Model.ItemTax item in invoice.ItemTax)
                            {
                                MobileItemTaxInvoice itemTax = databaseEntities.MobileItemTaxInvoice.Where(x => x.InvoiceId == InvoiceID && x.ItemId == itemDetails.ItemId && x.TaxId == item.TaxId).FirstOrDefault();
                                if (itemTax != null)
                                {
                                    itemTax.TaxId = item.TaxId;
                                    itemTax.TaxName = item.TaxName;
                                    // TaxValue is converted to double; a value that cannot be
                                    // converted throws, and the edit rolls back.
                                    itemTax.TaxValue = Convert.ToDouble(item.TaxValue);
                                    itemTax.ItemId = itemDetails.ItemId;
                                    itemTax.IsActive = true;
                                    itemTax.InvoiceId = InvoiceID;
                                    itemTax.Percentage = item.Percentage;
                                    databaseEntities.SaveChanges();
                                }
                            }
                        }
                        #endregion

                        #region Split Items
                        // This section runs after the item's split row was saved above; each split
                        // entry is checked again against the stored split rows.
                        if (invoiceDetailRequest.SplitItems != null)
                        {
                            foreach (Model.SplitItems splitInvoice in invoiceDetailRequest.SplitItems)
                            {
                                // A match needs this item's id, the entry's name and the SplitID
                                // of splitItemDetails. That SplitID belongs to the split row saved
                                // most recently in this edit, or is the initial unsaved instance's
                                // value if none has been saved yet, so child rows normally attach
                                // to the split recorded for the current item.
                                MobileItemSplitDetails paidSplitItem = databaseEntities.MobileItemSplitDetails.Where(x => x.ItemID == itemDetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                if (splitInvoice != null && paidSplitItem != null)
                                {
                                    // These assignments only normalize the request object returned
                                    // to the caller; no entity is changed here.
                                    // LeftQuantityAfterRefund takes the item's full quantity, not
                                    // the split quantity.
                                    splitInvoice.ItemID = invoice.ItemId;
                                    splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                    splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                    splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                    splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                    splitInvoice.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                    splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                    splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                    splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                    splitInvoice.Discount = (splitInvoice.Discount == null ? 0 : splitInvoice.Discount);
                                    splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                    splitInvoice.IsRefunded = false;

                                    #region Split-Modifier
                                    // Split modifiers, discounts, taxes and order discounts are
                                    // always inserted as new rows tied to the matched SplitID,
                                    // unlike the update-only item-level sections above.
                                    if (splitInvoice.Modifiers != null)
                                    {
                                        foreach (Model.ItemModifier item in splitInvoice.Modifiers)
                                        {
                                            MobileSplitItemModifier splitItemModifier = new MobileSplitItemModifier();
                                            splitItemModifier.ModifierID = item.ModifierID;
                                            splitItemModifier.Price = item.Price;
                                            splitItemModifier.Modifier = item.Modifier;
                                            splitItemModifier.ItemId = itemDetails.ItemId;
                                            splitItemModifier.Quantity = item.Quantity;
                                            splitItemModifier.InvoiceId = InvoiceID;
                                            splitItemModifier.SplitID = paidSplitItem.SplitID;
                                            databaseEntities.MobileSplitItemModifier.Add(splitItemModifier);
                                            databaseEntities.SaveChanges();
                                        }

                                    }
                                    #endregion
                                    #region Split- Item Discount
                                    if (splitInvoice.ItemDiscounts != null)
                                    {
                                        foreach (Model.ItemDiscount item in splitInvoice.ItemDiscounts)
                                        {
                                            MobileSplitItemDiscount itemDiscount = new MobileSplitItemDiscount();
                                            itemDiscount.Discount = item.Discount;
                                            itemDiscount.Price = item.Price;
                                            itemDiscount.ItemID = itemDetails.ItemId;
                                            itemDiscount.InvoiceId = InvoiceID;
                                            itemDiscount.Amount = item.Amount;
                                            itemDiscount.dollarOrPercent = item.DollarOrPercent;
                                            itemDiscount.SplitID = paidSplitItem.SplitID;
                                            databaseEntities.MobileSplitItemDiscount.Add(itemDiscount);
                                            databaseEntities.SaveChanges();
                                        }
                                    }
                                    #endregion
                                    #region Split-Item Tax
                                    if (splitInvoice.ItemTax != null)
                                    {
                                        foreach (Model.ItemTax item in splitInvoice.ItemTax)
                                        {
                                            MobileSplitItemTaxInvoice itemTax = new MobileSplitItemTaxInvoice();
                                            itemTax.TaxID = item.TaxId;
                                            itemTax.TaxName = item.TaxName;
                                            itemTax.TaxValue = Convert.ToDouble(item.TaxValue);
                                            itemTax.ItemId = itemDetails.ItemId;
                                            itemTax.IsActive = true;
                                            itemTax.InvoiceId = InvoiceID;
                                            itemTax.Percentage = item.Percentage;
                                            itemTax.SplitID = paidSplitItem.SplitID;
                                            databaseEntities.MobileSplitItemTaxInvoice.Add(itemTax);
                                            databaseEntities.SaveChanges();
                                        }
                                    }
                                    #endregion
                                    #region Split - Order Discount
                                    // The request's order-level split discounts are inserted once
                                    // for each matched split item, each copy carrying that item's
                                    // ItemID and SplitID. With two matched items, each discount
                                    // gives two rows.
                                    if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                    {
                                        foreach (Model.SplitOrderDiscount splitDiscount in invoiceDetailRequest.SplitOrderDiscounts)
                                        {
                                            MobileSplitOrderDiscount splitorderDiscount = new MobileSplitOrderDiscount
                                            {
                                                Discount = splitDiscount.Discount,
                                                Price = splitDiscount.Price,
                                                InvoiceId = InvoiceID,
                                                amount = splitDiscount.Amount,
                                                dollarOrPercent = splitDiscount.DollarOrPercent,
                                                SplitID = paidSplitItem.SplitID,
                                                ItemID = itemDetails.ItemId
                                            };
                                            databaseEntities.MobileSplitOrderDiscount.Add(splitorderDiscount);
                                            databaseEntities.SaveChanges();
                                        }
                                    }
                                    #endregion
                                }
                            }
                        }

                        #endregion
                    }
                    #endregion
                }

                // These fields are set only on success; when an exception occurs the catch
                // rethrows, so no model is returned.
                model.Items = invoiceDetailRequest.Items;
                model.SplitItems = invoiceDetailRequest.SplitItems;
                model.OrderItemIds = orderitemids;
                model.SplitItemIds = splititemids;
                // The commit runs only after every save has succeeded, and only when this method
                // opened the transaction.
                if (transaction != null)
                    transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any exception is logged, the edit's rows are rolled back, and the error reaches
                // the caller instead of a partly filled model.
                Utility.ErrorLogging.LogError(ex);
                if (transaction != null)
                    transaction.Rollback();
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
            finally
            {
                // Disposal runs on both the success and the failure path; a transaction owned by
                // the caller is left open.
                if (transaction != null)
                    transaction.Dispose();
            }
            return model;
        }

        //Check Reorder Level of ModifierItems
        public void ChkModifierReorderQuantityLevel(int ModifierID, int UserID, MobileApp_Entities db)
        {
            // Errors are logged and swallowed, so a failed check does not stop the caller; the
            // method returns nothing either way.
            try
            {
                // appName stays empty when the user has no merchant row; otherwise IsUSBased picks
                // one of two fixed names, which is passed to the notification.
                string appName = string.Empty;
                MerchantBasicInformation merchant = new MerchantBasicInformation();
                merchant = db.MerchantBasicInformation.Where(x => x.UserID == UserID).FirstOrDefault();
                if (merchant != null)
                {
                    if (merchant.IsUSBased)
                    {
                        appName = "taplocal";
                    }
                    else
                    {
                        appName = "belviria";
                    }
                }
                MobileModifier modifierItem = db.MobileModifier.Where(x => x.ID == ModifierID).FirstOrDefault();
                string Email = db.User.Where(x => x.UserId == UserID).Select(x => x.EmailId).FirstOrDefault();
                // Both the modifier and a non-empty email are required; a missing user gives a
                // null email, and no notice is sent.
                if (modifierItem != null && !string.IsNullOrEmpty(Email))
                {
                    // The notice goes out when stock is at or below the reorder level. For
                    // example, quantity 3 or 5 with a reorder level of 5 notifies, while 6 with 5
                    // does not.
                    if (modifierItem.Quantity <= modifierItem.ReOrder_Qty)
                    {
                        SendModifierQuantityNotificationTemplate(Email, modifierItem, UserID, appName);
                    }
                }

            }
            catch (Exception ex)
            {
                Utility.ErrorLogging.LogError(ex);
            }
        }

        //Check Reorder Level of Inventory Items
        public void ChkInventoryReorderQuantityLevel(int ItemID, int UserID, MobileApp_Entities db)
        {
            // Error handling matches the modifier check: errors are logged and not rethrown.
            try
            {
                // appName is chosen the same way as in the modifier check and is empty when no
                // merchant row exists.
                string appName = string.Empty;
                MerchantBasicInformation merchant = new MerchantBasicInformation();
                merchant = db.MerchantBasicInformation.Where(x => x.UserID == UserID).FirstOrDefault();
                if (merchant != null)
                {
                    if (merchant.IsUSBased)
                    {
                        appName = "taplocal";
                    }
                    else
                    {
                        appName = "belviria";
                    }
                }
                // The first row of the user's notification settings is read. When none exists or
                // IsStockAlertEOD is set, no per-item check is made here.
                usp_GetUserNotification_Result usp_GetUserNotification_Result = db.usp_GetUserNotification(UserID, false).FirstOrDefault();
                if (usp_GetUserNotification_Result != null && !usp_GetUserNotification_Result.IsStockAlertEOD)
                {
                    MobileInventoryDetails inventoryItem = db.MobileInventoryDetails.Where(x => x.ItemId == ItemID).FirstOrDefault();
                    string Email = db.User.Where(x => x.UserId == UserID).Select(x => x.EmailId).FirstOrDefault();
                    string category=string.Empty;

                    // Category holds comma-separated category ids, which are turned into a
                    // readable name list for the notice.
                    if (!string.IsNullOrEmpty(inventoryItem.Category))
                    {
                        var categoryIDArray = inventoryItem.Category.Split(',');
                        if (categoryIDArray.Length > 0)
                        {
                            for (int i = 0; i < categoryIDArray.Length; i++)
                            {
                                int categoryID = 0;
                                // An id that does not parse leaves categoryID at 0, which is then
                                // looked up like any other id.
                                int.TryParse(categoryIDArray[i], out categoryID);
                                MobileCategory cat = db.MobileCategory.Where(x => x.ID == categoryID).FirstOrDefault();
                                if (cat != null && !string.IsNullOrEmpty(cat.CategoryName))
                                {
                                    // Names are joined with " , ". For example, ids 3 and 5 whose
                                    // categories are named A and B give "A , B"; ids with no named
                                    // category are skipped.
                                    if (string.IsNullOrEmpty(category))
                                    {
                                        category = cat.CategoryName;
                                    }
                                    else
                                    {
                                        category = category + " , " + cat.CategoryName;
                                    }
                                }
                            }
                        }
                    }

                    // A null reorder quantity is treated as 0, so the notice fires only once
                    // quantity is 0 or below.
                    if (inventoryItem.ReOrder_Qty == null)
                    {
                        inventoryItem.ReOrder_Qty = 0;
                    }
                    if (inventoryItem != null && !string.IsNullOrEmpty(Email))
                    {
                        // The comparison uses the possibly defaulted reorder quantity set just
                        // above.
                        if (inventoryItem.Quantity <= inventoryItem.ReOrder_Qty)
                        {
                            // The joined category names are passed along with the item; appName
                            // may be empty.
                            SendItemQuantityNotificationTempalte(Email, inventoryItem, category, UserID, appName);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Utility.ErrorLogging.LogError(ex);
            }
        }
    }
}
