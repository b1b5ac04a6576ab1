/*
 * Saves the line items of a cash receipt against an invoice that already exists. Each item is
 * committed first so that its generated ItemId can key what follows: the link on the payment
 * record, split-payment portions, modifiers, discounts and taxes. The request's split entries are
 * filled in place and handed back in the response. Background tasks, each with its own context,
 * recompute the payment total of a dine-in check-in, apply modifier sales limits and record
 * whole-item taxes. These tasks run alongside the main save and can finish after it. An exception
 * on the main path stops the remaining writes, and the response then carries no data.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.DAL
{
    /// <summary>
    /// Data-access class for invoice item details. SaveItemDetails reads no instance state, so each
    /// call depends only on its arguments and the contexts it opens.
    /// </summary>
    public class DLDetails
    {
        /// <summary>
        /// Writes every item of invoiceDetailRequest with InvoiceId set to InvoiceID and returns a
        /// CashReceiptResponse whose ResponseData holds the request's split entries after they have
        /// been filled in. invoicenumber picks the payment record whose OrderNumber matches, and
        /// that record's ItemIds and SplitItemIds lists are extended with the new row ids. When
        /// Items is null nothing is written, but ResponseData is still set.
        /// </summary>
        public CashReceiptResponse SaveItemDetails(InvoiceDetailsRequest invoiceDetailRequest, int InvoiceID,string invoicenumber)
        {
            // The response is created before the try block so that the same object can be returned
            // whether the save finishes or the catch block runs.
            CashReceiptResponse cashReceiptResponse = new CashReceiptResponse();
            CashReceiptResponseData cashReceiptResponseData = new CashReceiptResponseData();
            // itemDetails, splitItemDetails and mobileItemModifier are created once, outside the
            // loops. Each pass overwrites their fields before handing them to the context, while
            // discounts, taxes and split rows further down create a new object each pass.
            MobileItemsDetails itemDetails = new MobileItemsDetails();
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            MobileItemModifier mobileItemModifier = new MobileItemModifier();
            MobilePaymentDetail mobilePaymentDetail = new MobilePaymentDetail();
            string OrderItemIds = string.Empty;
            string SplitItemIds = string.Empty;
            try
            {
                // One context serves the whole foreground save and is disposed when this using
                // block ends. Each background task below opens its own context instead of using
                // this one.
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    if (invoiceDetailRequest.Items != null)
                    {
                        // Items are handled one at a time, and all dependent rows of an item are
                        // written before the next item starts.
                        foreach (var invoice in invoiceDetailRequest.Items)
                        {
                            // InvoiceID comes from the argument and not from the request. Every
                            // other field is copied from the request item.
                            itemDetails.InvoiceId = InvoiceID;
                            itemDetails.InventoryID = invoice.ItemId;
                            itemDetails.IsInventoryItem = invoice.IsInventoryItem;
                            itemDetails.Category = invoice.Category == null ? string.Empty : invoice.Category;
                            itemDetails.ItemName = invoice.ItemName == null ? string.Empty : invoice.ItemName;
                            // Null quantities and amounts are stored as 0 and null text as an
                            // empty string, so the columns never receive null from this path.
                            itemDetails.Quantity = invoice.Quantity == null ? 0 : (int)invoice.Quantity;
                            // The refundable quantity starts equal to the sold quantity.
                            itemDetails.LeftQuantityAfterRefund = invoice.Quantity == null ? 0 : (int)invoice.Quantity;

                            // Nullable amounts fall back to 0 before the cast. For example, an
                            // Amount of null stores 0 and an Amount of 12.5 stores 12.5.
                            itemDetails.Amount = invoice.Amount == null ? 0 : (double)invoice.Amount;
                            itemDetails.FoodAmount = invoice.FoodAmount == null ? 0 : (double)invoice.FoodAmount;
                            itemDetails.ItemTaxAmount = invoice.ItemTaxAmount == null ? 0 : (double)invoice.ItemTaxAmount;
                            // IsActive and CreatedDate are set here rather than taken from the
                            // request, and DateTime.Now gives the server's local time.
                            itemDetails.IsActive = true;
                            itemDetails.CreatedDate = DateTime.Now;
                            // Discount is converted with Convert.ToDecimal into a nullable decimal
                            // column. A value outside decimal's range makes the conversion throw,
                            // which ends the save in the catch block.
                            itemDetails.Discount = (decimal?)(invoice.Discount == null ? 0 : Convert.ToDecimal(invoice.Discount));
                            itemDetails.ItemODAmount = invoice.ItemODAmount == null ? 0 : (double)invoice.ItemODAmount;
                            itemDetails.Label = invoice.Label == null ? string.Empty : invoice.Label;
                            // An item counts as a split payment whenever the request has at least
                            // one split entry, whichever item that entry names.
                            if (invoiceDetailRequest.SplitItems != null && invoiceDetailRequest.SplitItems.Count > 0)
                            {
                                itemDetails.IsSplitItemPayment = true;
                            }
                            else
                            {
                                itemDetails.IsSplitItemPayment = false;
                            }
                            entities.MobileItemsDetails.Add(itemDetails);
                            ErrorLogging.LogInfo("Before Mobile Itemdetails :");
                            // SaveChanges runs once per item so the generated ItemId is filled in
                            // before the payment link, split rows, modifiers, discounts and taxes
                            // below use it as their foreign key.
                            entities.SaveChanges();
                            ErrorLogging.LogInfo("Afer mobile Itemdetails :");

                            // This work runs in the background on its own context, because the
                            // outer context is not thread-safe and may already be disposed.
                            // Exceptions thrown here never reach the catch block of this method.
                            Task.Factory.StartNew(() =>
                            {
                                // totalCount and totalAmount sum the item quantities and amounts
                                // of the check-in's invoices. subtotalCount holds the party size,
                                // and subtotalAmount is the per-unit price scaled by that size.
                                var totalCount = 0;
                                var totalAmount = 0.00;
                                var subtotalCount = 0;
                                var subtotalAmount = 0.00;
                                double TotalDineInAmount = 0;
                                using (MobileApp_Entities entity = new MobileApp_Entities())
                                {
                                    // The string comparison is ordinal and case-sensitive. Any
                                    // category other than exactly "Dine-In" skips the check-in
                                    // update and leaves the task with nothing to do.
                                    if (invoice.Category == "Dine-In")
                                    {
                                        // CheckinID comes from the request, so every dine-in item
                                        // of one request recomputes the same check-in.
                                        var totalCheckinDetails = entity.CheckinDetails.Where(c => c.CheckinID == invoiceDetailRequest.CheckinID).ToList();
                                        // The join returns one pair for each item row of each
                                        // active, non-retail invoice of the check-in, so an
                                        // invoice appears as many times as it has items. The item
                                        // committed just before this task started can be among
                                        // them.
                                        var totalInvoices = entity.MobileInvoices.Where(c => c.CheckInId == invoiceDetailRequest.CheckinID && c.IsRetail == false
                                                && c.IsActive == true)
                                                .Join(entity.MobileItemsDetails, inv => inv.InvoiceId,
                                                item => item.InvoiceId, (inv, item) => new { invoice = inv, item }).ToList();
                                        if (totalCheckinDetails?.Any() == true)
                                        {
                                            // The party size is summed across all check-in detail
                                            // rows for this check-in, and an empty set gives 0.
                                            subtotalCount = totalCheckinDetails.Sum(c => (int?)c.PartySize) ?? 0;
                                        }
                                        // ToList gives an empty list rather than null when nothing
                                        // matches, and the sums then come out as 0.
                                        if (totalInvoices != null)
                                        {
                                            // Sum over nullable values skips nulls. For example,
                                            // quantities 2, null and 4 give 6, and amounts 30,
                                            // null and 60 give 90.
                                            totalCount = totalInvoices.Sum(c => c.item.Quantity) ?? 0;
                                            totalAmount = totalInvoices.Sum(c => c.item.Amount) ?? 0.00;
                                        }
                                        // TotalDue is cast to int before summing, so each
                                        // invoice's fractional part is dropped.
                                        var invoiceTotalSum = totalInvoices.Sum(c => (int?)c.invoice.TotalDue) ?? 0;
                                        // With no dine-in invoices for this check-in, the party
                                        // size is ignored and TotalDineInAmount stays 0.
                                        if (totalInvoices.Count == 0)
                                        {
                                            subtotalCount = 0;
                                        }
                                        // A positive subtotalCount here also means at least one
                                        // invoice item exists, because the count was cleared when
                                        // the join came back empty.
                                        if (subtotalCount > 0)
                                        {
                                            // This is the average price per sold unit times the
                                            // party size. For example, an amount of 90 over 6
                                            // units with a party size of 4 gives 15 * 4 = 60.
                                            subtotalAmount = (totalAmount / totalCount) * subtotalCount;
                                            // A zero or negative subtotal leaves TotalDineInAmount
                                            // at 0.
                                            if (subtotalAmount > 0.00)
                                            {
                                                // Equal counts make subtotalAmount equal
                                                // totalAmount. For example, 4 units totalling 90
                                                // with a party of 4 give 22.5 * 4 = 90. On every
                                                // path except this branch, TotalDineInAmount ends at
                                                // 0.
                                                if (subtotalCount == totalCount)
                                                {
                                                    // The current item's amount is taken off the party
                                                    // subtotal and the result is floored at zero. For
                                                    // example, 60 - 20 gives 40, and 60 - 75 gives 0,
                                                    // rounded to 2 decimals.
                                                    TotalDineInAmount = Math.Round((double)((subtotalAmount - invoice.Amount) > 0 ? subtotalAmount - invoice.Amount : 0), 2);
                                                    subtotalCount = 0;
                                                }
                                                else
                                                {
                                                    // When the billed totals already exceed the party
                                                    // subtotal, the check-in payment total is reset to
                                                    // 0.
                                                    if (invoiceTotalSum > subtotalAmount)
                                                    {
                                                        TotalDineInAmount = 0;
                                                        subtotalCount = 0;
                                                    }
                                                }
                                            }

                                        }

                                        // The check-in is rewritten through the stored procedure
                                        // with every column passed back unchanged, except the
                                        // request's order number; the new TotalPaymentAmount is
                                        // then saved on the tracked check-in.
                                        var checkinDetails = entity.Checkins.FirstOrDefault(c => c.CheckinID == invoiceDetailRequest.CheckinID);
                                        // The stored total is replaced, not added to, so the value
                                        // from the last dine-in task to finish is the one that
                                        // remains.
                                        if (checkinDetails != null)
                                        {
                                            checkinDetails.TotalPaymentAmount = TotalDineInAmount;
                                            // Arguments follow the procedure's parameter order, so
                                            // adding or reordering a check-in column means
                                            // changing this call to match. Besides the order
                                            // number, an empty string and a trailing null are
                                            // passed in place of the check-in's own values.
                                            entity.P_UpdateCheckinDetails(Convert.ToInt32(checkinDetails.CheckinID),
                                                checkinDetails.CheckinTime, checkinDetails.Status,
                                                checkinDetails.MobileNumber, checkinDetails.JobberID,
                                                checkinDetails.CustomerName, string.Empty,
                                                checkinDetails.LocationID, invoiceDetailRequest.OrderNumber,
                                                checkinDetails.IsActive, checkinDetails.StoredFromSource,
                                                checkinDetails.TotalBillAmount, checkinDetails.TotalODAmount,
                                                checkinDetails.TotalPaidAmount, checkinDetails.IsSpecialPickup,
                                                checkinDetails.PickupTime, checkinDetails.SpecialInstruction,
                                                checkinDetails.Preparationtime, checkinDetails.MenuID, checkinDetails.TandemOrderGUID,
                                                checkinDetails.TableID, checkinDetails.AssociateID, checkinDetails.StatusDescription,
                                                checkinDetails.DeliveryStatus, checkinDetails.EnrouteTime, checkinDetails.OutForDeliveryTime,
                                                checkinDetails.TandemScheduledTime, checkinDetails.SMSOptInSent,
                                                checkinDetails.PartySize, checkinDetails.WaitlistTime, checkinDetails.CompletedTime,
                                                checkinDetails.NotificationType, checkinDetails.UpdatedTime, checkinDetails.UpdatedByUserID, null);
                                            // This SaveChanges writes the TotalPaymentAmount
                                            // change tracked on checkinDetails as a separate step
                                            // from the procedure call above.
                                            entity.SaveChanges();
                                        }
                                    }
                                }
                            });

                            // ItemId is the generated key filled in by the commit above, so a
                            // positive value shows that the item row was inserted.
                            if (itemDetails.ItemId > 0)
                            {
                                // The payment record is looked up by the invoice number passed in,
                                // matched against OrderNumber. If none is found, the item is
                                // simply not linked.
                                mobilePaymentDetail = entities.MobilePaymentDetail.Where(x => x.OrderNumber == invoicenumber).FirstOrDefault();
                                if (mobilePaymentDetail != null)
                                {
                                    if (!string.IsNullOrEmpty(mobilePaymentDetail.ItemIds))
                                    {
                                        // ItemIds is a comma-separated list that grows with each
                                        // item of the order. For example, "12" becomes "12,13".
                                        mobilePaymentDetail.ItemIds = mobilePaymentDetail.ItemIds + "," + Convert.ToString(itemDetails.ItemId);
                                    }
                                    else
                                    {
                                        mobilePaymentDetail.ItemIds = Convert.ToString(itemDetails.ItemId);
                                    }
                                    // The link is committed at once, so the next item reads a list
                                    // that already holds this id.
                                    entities.SaveChanges();
                                }
                            }
                            double Amount = 0;
                            Amount += itemDetails.Amount == null ? 0 : (double)itemDetails.Amount;
                            // Split handling runs whenever SplitItems is non-null, even when it is
                            // empty, in which case the loop writes nothing.
                            if (invoiceDetailRequest.SplitItems != null)
                            {
                                // The item just saved is read back by invoice and ItemId, and its
                                // stored values are the base for the remainders computed below. If
                                // the query returns null, reading ItemName throws and the save
                                // ends in the catch block.
                                var splitItemDetail = entities.MobileItemsDetails.Where(x => x.InvoiceId == InvoiceID && x.ItemId == itemDetails.ItemId).FirstOrDefault();


                                foreach (var i in invoiceDetailRequest.SplitItems)
                                {
                                    // Split portions are matched to the saved item by ItemName
                                    // alone, so every split entry with the same name is recorded
                                    // against this item.
                                    if (i.ItemName == splitItemDetail.ItemName)
                                    {
                                        // ItemID and InvoiceId come from the stored item, and the
                                        // paid portions come from the split entry.
                                        splitItemDetails.ItemID = splitItemDetail.ItemId;
                                        splitItemDetails.ItemName = i.ItemName;
                                        splitItemDetails.PaidQuantity = i.Quantity;
                                        splitItemDetails.PaidAmount = i.Amount;
                                        splitItemDetails.PaidItemTaxAmount = i.ItemTaxAmount;
                                        splitItemDetails.PaidDiscount = i.Discount;
                                        splitItemDetails.PaidItemODAmount = i.ItemODAmount;
                                        splitItemDetails.InvoiceId = splitItemDetail.InvoiceId;
                                        splitItemDetails.FoodAmount = i.FoodAmount;
                                        splitItemDetails.IsInventoryItem = i.IsInventoryItem;
                                        // A new split row starts unrefunded, and its refundable
                                        // quantity equals the quantity paid now.
                                        splitItemDetails.IsRefunded = false;
                                        splitItemDetails.LeftQuantityAfterRefund = i.Quantity;
                                        splitItemDetails.Category = i.Category == null ? string.Empty : i.Category;
                                        // The order-level OD and tax amounts paid are copied onto
                                        // every split row of this request.
                                        splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                        splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                        ErrorLogging.LogInfo("Before Split Item in MobileItemSplitDetails Table :");
                                        entities.MobileItemSplitDetails.Add(splitItemDetails);
                                        // The commit fills in the generated SplitID. That id is
                                        // written back to the split entry and later used to find
                                        // this row for the split's modifiers, discounts and taxes.
                                        entities.SaveChanges();
                                        ErrorLogging.LogInfo("After Split Item in MobileItemSplitDetails Table :");
                                        // The split entry now records the stored item and split
                                        // row it belongs to, and the caller gets these values in
                                        // the response.
                                        i.ItemID = splitItemDetail.ItemId;
                                        i.SplitID = splitItemDetails.SplitID;
                                        // Remainders are the full item values minus the portion
                                        // paid now. For example, a quantity of 3 with 1 paid
                                        // leaves 2, and an amount of 30 with 10 paid leaves 20.
                                        i.LeftQuantityAfterSplit = splitItemDetail.Quantity == null ? 0 : (splitItemDetail.Quantity - i.Quantity) ?? 0;
                                        i.LeftAmountAfterSplit = splitItemDetail.Amount == null ? 0 : (splitItemDetail.Amount - i.Amount) ?? 0;
                                        // Discount is stored as a decimal and is converted to
                                        // double before the subtraction. For example, a stored 5
                                        // with 2 paid leaves 3.
                                        i.RemainingItemDiscount = splitItemDetail.Discount == null ? 0 : (Convert.ToDouble(splitItemDetail.Discount) - i.Discount) ?? 0;
                                        i.RemainingItemTaxAmount = splitItemDetail.ItemTaxAmount == null ? 0 : (splitItemDetail.ItemTaxAmount - i.ItemTaxAmount) ?? 0;
                                        i.RemainingItemODAmount = splitItemDetail.ItemODAmount == null ? 0 : (splitItemDetail.ItemODAmount - i.ItemODAmount) ?? 0;
                                        // A remainder of 0 is reported as the item's full quantity
                                        // rather than zero.
                                        invoice.LeftQuantityAfterSplit = i.LeftQuantityAfterSplit == 0 ? (splitItemDetail.Quantity == null ? 0 : (int)splitItemDetail.Quantity) : i.LeftQuantityAfterSplit;
                                        // With several matching split entries the loop overwrites
                                        // these fields, so the invoice item keeps the paid OD and
                                        // tax amounts of the last match.
                                        invoice.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                        invoice.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                        // SplitID was filled in by the commit above, so a positive
                                        // value means the split row was inserted.
                                        if (i.SplitID > 0)
                                        {
                                            // The payment record is read again, so the split id is
                                            // appended to the same tracked row whose ItemIds was
                                            // just extended.
                                            mobilePaymentDetail = entities.MobilePaymentDetail.Where(x => x.OrderNumber == invoicenumber).FirstOrDefault();
                                            if (mobilePaymentDetail != null)
                                            {
                                                if (!string.IsNullOrEmpty(mobilePaymentDetail.SplitItemIds))
                                                {
                                                    // SplitItemIds follows the same comma-separated
                                                    // format as ItemIds, with one SplitID appended per
                                                    // saved split portion.
                                                    mobilePaymentDetail.SplitItemIds = mobilePaymentDetail.SplitItemIds + "," + Convert.ToString(i.SplitID);
                                                }
                                                else
                                                {
                                                    mobilePaymentDetail.SplitItemIds = Convert.ToString(i.SplitID);
                                                }
                                                entities.SaveChanges();
                                            }
                                        }
                                    }



                                }


                            }


                            // Whole-item modifiers are linked through ItemId to the row saved
                            // above and through InvoiceId to the invoice.
                            if (invoice.Modifiers != null)
                            {
                                foreach (var modifier in invoice.Modifiers)
                                {
                                    // ModifierGroupID is copied from the request and also decides
                                    // whether the sales-limit task below checks anything.
                                    mobileItemModifier.ModifierID = modifier.ModifierID;
                                    mobileItemModifier.Price = modifier.Price;
                                    mobileItemModifier.Modifier = modifier.Modifier;
                                    mobileItemModifier.ItemId = itemDetails.ItemId;
                                    mobileItemModifier.Quantity = modifier.Quantity;
                                    mobileItemModifier.InvoiceId = InvoiceID;
                                    mobileItemModifier.ModifierGroupID = modifier.ModifierGroupID;
                                    ErrorLogging.LogInfo("Before  Item in MibileItemModifier Table :");

                                    entities.MobileItemModifier.Add(mobileItemModifier);
                                    // Each modifier is committed before its limit task starts, so
                                    // the background sum can count the row just added.
                                    entities.SaveChanges();
                                    ErrorLogging.LogInfo("After  Item in MibileItemModifier Table :");

                                    if (mobileItemModifier != null)
                                    {
                                        // A separate task and context are started for each
                                        // modifier, so several checks on the same group may run at
                                        // the same time.
                                        Task.Factory.StartNew(() =>
                                        {
                                            using (MobileApp_Entities entity = new MobileApp_Entities())
                                            {
                                                // Only modifiers that belong to a group are checked
                                                // against a sales limit.
                                                if (modifier.ModifierGroupID > 0)
                                                {
                                                    // An unknown group id returns null and skips the
                                                    // check.
                                                    var m = entity.ModifierGroups.Where(x => x.ModifierGroupID == modifier.ModifierGroupID).FirstOrDefault();
                                                    if (m != null)
                                                    {
                                                        // Only restriction type 2 is handled here, and
                                                        // groups of any other type are never deactivated or
                                                        // reactivated by this code.
                                                        if (m.RestrictionType == 2)
                                                        {
                                                            // Contains matches any stored modifier name that
                                                            // includes this one, and the quantities of all
                                                            // matching rows in the group are summed.
                                                            var itemSold = entity.MobileItemModifier.Where(x => x.Modifier != null && x.Modifier.Contains(modifier.Modifier)
                                                             && x.ModifierGroupID == modifier.ModifierGroupID).Sum(x => x.Quantity);
                                                            // Restriction type 2 caps sales at the group
                                                            // Quantity. Reaching the cap exactly deactivates the
                                                            // modifier, staying below it reactivates it, and
                                                            // going above it leaves the flag as it is.
                                                            if (itemSold <= m.Quantity)
                                                            {
                                                                // The modifier row is matched by group and exact
                                                                // name, unlike the Contains match used to build the
                                                                // sales total.
                                                                var mStatus = entity.Modifiers.Where(x => x.ModifierGroupID == modifier.ModifierGroupID && x.Name == modifier.Modifier).FirstOrDefault();

                                                                // For example, with a group Quantity of 10, a total
                                                                // of 10 deactivates the modifier, 7 reactivates it,
                                                                // and 12 skips this block.
                                                                if (mStatus != null && itemSold == m.Quantity)
                                                                {
                                                                    mStatus.IsActive = false;
                                                                    entity.SaveChanges();
                                                                }
                                                                else if (mStatus != null)
                                                                {
                                                                    mStatus.IsActive = true;
                                                                    entity.SaveChanges();
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        });
                                    }
                                }
                            }
                            // One new discount row is written and committed for each request
                            // discount, linked to the saved item and the invoice.
                            if (invoice.ItemDiscounts != null)
                            {
                                foreach (var itemDiscount in invoice.ItemDiscounts)
                                {
                                    MobileItemDiscount mobileItemDiscount = new MobileItemDiscount();
                                    mobileItemDiscount.Discount = itemDiscount.Discount;
                                    mobileItemDiscount.Price = itemDiscount.Price;
                                    mobileItemDiscount.ItemId = itemDetails.ItemId;
                                    mobileItemDiscount.InvoiceId = InvoiceID;
                                    // The entity's lowercase amount and dollarOrPercent receive
                                    // the request's Amount and DollarOrPercent, and CustomDiscount
                                    // is copied as it is.
                                    mobileItemDiscount.amount = itemDiscount.Amount;
                                    mobileItemDiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                    mobileItemDiscount.CustomDiscount = itemDiscount.CustomDiscount;
                                    // A nonzero ID takes precedence, and DiscountID is used only
                                    // when ID is 0.
                                    if (itemDiscount.ID != 0 && itemDiscount.ID != 0)
                                    {
                                        mobileItemDiscount.DiscountID = itemDiscount.ID;
                                    }
                                    else
                                    {
                                        mobileItemDiscount.DiscountID = itemDiscount.DiscountID;
                                    }
                                    entities.MobileItemDiscount.Add(mobileItemDiscount);
                                    ErrorLogging.LogInfo("Before  Item discount in Mobile Item Discount Table :");
                                    entities.SaveChanges();
                                    ErrorLogging.LogInfo("After  Item discount in Mobile Item Discount Table :");
                                }
                            }
                            ///save item tax for mobileitemtaxInvoice
                            if (invoice.ItemTax != null)
                            {
                                // Item taxes are saved in the background on a separate context, so
                                // they may not be committed yet when this method returns.
                                var itemId = itemDetails.ItemId;
                                // The task reads the local itemId, so it keeps this item's id
                                // while itemDetails is overwritten for the next item.
                                Task.Factory.StartNew(() =>
                                {
                                    using (MobileApp_Entities entity = new MobileApp_Entities())
                                    {
                                        foreach (var itemTaxes in invoice.ItemTax)
                                        {
                                            MobileItemTaxInvoice ItemTax = new MobileItemTaxInvoice
                                            {
                                                TaxID = itemTaxes.TaxId,
                                                TaxName = itemTaxes.TaxName,
                                                TaxValue = Convert.ToDouble(itemTaxes.TaxValue),
                                                ItemId = itemId,
                                                IsActive = true,
                                                InvoiceId = InvoiceID,
                                                Percentage = itemTaxes.Percentage
                                            };
                                            entity.MobileItemTaxInvoice.Add(ItemTax);
                                            ErrorLogging.LogInfo("Before Save item in MobileItemTaxInvoice :");
                                            entity.SaveChanges();
                                            ErrorLogging.LogInfo("after Save item in MobileItemTaxInvoice :");
                                        }
                                    }
                                });
                                // This log entry only records that the task was started, not that
                                // the taxes were saved.
                                ErrorLogging.LogInfo("Save ItemTaxInvoice Data in Thread :");
                            }

                            // This second pass over SplitItems runs for every item but writes
                            // split-level rows only for entries whose name matches the current
                            // item.
                            if (invoiceDetailRequest.SplitItems != null && invoiceDetailRequest.SplitItems.Count > 0)
                            {
                                foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                {
                                    // Lookup is by the SplitID saved for this split entry above
                                    // together with the item id and name. When nothing
                                    // matches, the split's modifiers, discounts, taxes and order
                                    // discounts are skipped.
                                    MobileItemSplitDetails mobileItemSplitDetails = entities.MobileItemSplitDetails.Where(x => x.ItemID == itemDetails.ItemId && x.ItemName == splitInvoice.ItemName && x.SplitID == splitInvoice.SplitID).FirstOrDefault();
                                    // The match uses itemDetails.ItemName, which was stored as an
                                    // empty string when the request name was null.
                                    if (splitInvoice != null && splitInvoice.ItemName == itemDetails.ItemName)
                                    {
                                        // The request's split entries are normalised in place,
                                        // with nulls turned into zero or empty, because they are
                                        // returned to the caller in the response.
                                        splitInvoice.ItemID = invoice.ItemId;
                                        splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                        splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                        splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                        splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : (int)splitInvoice.Quantity;
                                        // LeftQuantityAfterRefund takes the parent item's
                                        // quantity, not the split quantity.
                                        splitInvoice.LeftQuantityAfterRefund = invoice.Quantity == null ? 0 : (int)invoice.Quantity;
                                        splitInvoice.Amount = splitInvoice.Amount == null ? 0 : (double)splitInvoice.Amount;
                                        splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : (double)splitInvoice.FoodAmount;
                                        splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : (double)splitInvoice.ItemTaxAmount;
                                        splitInvoice.Discount = splitInvoice.Discount == null ? 0 : (double)splitInvoice.Discount;
                                        splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : (double)splitInvoice.ItemODAmount;
                                        // The returned entry is marked unrefunded to match the new
                                        // split row.
                                        splitInvoice.IsRefunded = false;
                                        if (mobileItemSplitDetails != null)
                                        {
                                            // Split modifiers carry the item id and the SplitID of
                                            // the split row found above, so each of them belongs
                                            // to one paid portion.
                                            if (splitInvoice.Modifiers != null)
                                            {
                                                foreach (var modifier in splitInvoice.Modifiers)
                                                {
                                                    MobileSplitItemModifier mobileSplitItemModifier = new MobileSplitItemModifier();
                                                    mobileSplitItemModifier.ModifierID = modifier.ModifierID;
                                                    mobileSplitItemModifier.Price = modifier.Price;
                                                    mobileSplitItemModifier.Modifier = modifier.Modifier;
                                                    mobileSplitItemModifier.ItemId = itemDetails.ItemId;
                                                    mobileSplitItemModifier.Quantity = modifier.Quantity;
                                                    mobileSplitItemModifier.InvoiceId = InvoiceID;
                                                    mobileSplitItemModifier.SplitID = mobileItemSplitDetails.SplitID;
                                                    entities.MobileSplitItemModifier.Add(mobileSplitItemModifier);
                                                    ErrorLogging.LogInfo("Before Split Item modifier of Item in Mobile Split Item modifier Table :");
                                                    entities.SaveChanges();
                                                    ErrorLogging.LogInfo("After Split Item modifier of Item in Mobile Split Item modifier Table :");
                                                }
                                            }
                                            if (splitInvoice.ItemDiscounts != null)
                                            {
                                                foreach (var itemDiscount in splitInvoice.ItemDiscounts)
                                                {
                                                    // The discount, tax and order-discount rows take
                                                    // SplitID cast to int, while the modifier row takes
                                                    // it without a cast.
                                                    MobileSplitItemDiscount mobileItemDiscount = new MobileSplitItemDiscount();
                                                    mobileItemDiscount.Discount = itemDiscount.Discount;
                                                    mobileItemDiscount.Price = itemDiscount.Price;
                                                    mobileItemDiscount.ItemID = itemDetails.ItemId;
                                                    mobileItemDiscount.InvoiceId = InvoiceID;
                                                    mobileItemDiscount.Amount = itemDiscount.Amount;
                                                    mobileItemDiscount.dollarOrPercent = itemDiscount.DollarOrPercent;
                                                    mobileItemDiscount.SplitID = (int)mobileItemSplitDetails.SplitID;
                                                    entities.MobileSplitItemDiscount.Add(mobileItemDiscount);
                                                    ErrorLogging.LogInfo("Before Split Item discount of Item in Mobile Split Item Discount Table :");
                                                    entities.SaveChanges();
                                                    ErrorLogging.LogInfo("After Split Item discount of Item in Mobile Split Item Discount Table :");
                                                }
                                            }
                                            ///save item tax for mobileitemtaxInvoice
                                            if (splitInvoice.ItemTax != null)
                                            {
                                                // Unlike the whole-item taxes, split taxes are
                                                // written on the main context and committed before
                                                // this method moves on.
                                                foreach (var itemTaxes in splitInvoice.ItemTax)
                                                {
                                                    MobileSplitItemTaxInvoice ItemTax = new MobileSplitItemTaxInvoice

                                                    {
                                                        TaxID = itemTaxes.TaxId,
                                                        TaxName = itemTaxes.TaxName,
                                                        TaxValue = Convert.ToDouble(itemTaxes.TaxValue),
                                                        ItemId = itemDetails.ItemId,
                                                        IsActive = true,
                                                        InvoiceId = InvoiceID,
                                                        Percentage = itemTaxes.Percentage,
                                                        SplitID = (int)mobileItemSplitDetails.SplitID

                                                    };
                                                    entities.MobileSplitItemTaxInvoice.Add(ItemTax);
                                                    ErrorLogging.LogInfo("Before Split Item Tax of Item in Mobile Split Item Tax Table :");
                                                    entities.SaveChanges();
                                                    ErrorLogging.LogInfo("After Split Item Tax of Item in Mobile Split Item Tax Table :");
                                                }
                                            }
                                            // Order-level split discounts are stored once for each
                                            // matched split entry and item, each row carrying that
                                            // SplitID and ItemId.
                                            if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                            {
                                                foreach (var i in invoiceDetailRequest.SplitOrderDiscounts)
                                                {
                                                    // Each order discount becomes a new row with its own
                                                    // commit. Its values come from the request, and its
                                                    // keys come from the invoice, the split row and the
                                                    // current item.
                                                    MobileSplitOrderDiscount mobileSplitOrderDiscount = new MobileSplitOrderDiscount()
                                                    {
                                                        Discount = i.Discount,
                                                        Price = i.Price,
                                                        InvoiceId = InvoiceID,
                                                        amount = i.Amount,
                                                        dollarOrPercent = i.DollarOrPercent,
                                                        SplitID = (int)mobileItemSplitDetails.SplitID,
                                                        ItemID = itemDetails.ItemId,
                                                        CustomDiscount = i.CustomDiscount
                                                    };
                                                    entities.MobileSplitOrderDiscount.Add(mobileSplitOrderDiscount);
                                                    ErrorLogging.LogInfo("Before Split Order Discount of Item in Mobile Split Item Order Discount Table :");
                                                    entities.SaveChanges();
                                                    ErrorLogging.LogInfo("After Split Order Discount of Item in Mobile Split Item Order Discount Table :");
                                                }
                                            }
                                        }
                                    }


                                }
                            }
                        }
                    }
                    // The split entries are returned with their SplitID, ItemID and remaining
                    // amounts filled in by the loop above.
                    cashReceiptResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                    cashReceiptResponseData.OrderItemIds = OrderItemIds;
                    cashReceiptResponseData.SplitItemIds = SplitItemIds;
                    // ResponseData is attached only after every item has been processed, so an
                    // exception in the loop leaves it unset.
                    cashReceiptResponse.ResponseData = cashReceiptResponseData;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers get a response with no
                // ResponseData. Rows committed by earlier SaveChanges calls stay in the database,
                // because each step commits on its own and no transaction spans them.
                ErrorLogging.LogError(ex);
            }
            // The response object created at the start is returned on both the success and the
            // failure path.
            return cashReceiptResponse;
        }
    }
}
