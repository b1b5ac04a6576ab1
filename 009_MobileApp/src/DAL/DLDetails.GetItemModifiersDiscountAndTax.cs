/*
 * Reads the modifier, discount and tax rows stored for one item on one invoice and maps each row
 * into a model object for the mobile app. GetItemModifiers, GetItemDiscount and
 * GetItemTaxInvoiceDetails each open and dispose their own MobileApp_Entities, while the two split
 * variants query through a context that the caller passes in and still owns. The modifier readers
 * swallow every exception and return whatever list they have built, whereas the discount and tax
 * readers rethrow. The tax reader also reorders its result so that state tax comes first, reduced
 * state tax second and municipal tax after them.
 */
using MobileApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MobileApp.DAL
{
    /// <summary>
    /// Holds no fields, so the methods share no state and can be called in any order.
    /// </summary>
    public class DLDetails
    {
        /// <summary>
        /// To get item modifiers information
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public List<ItemModifier> GetItemModifiers(int ItemId, int invoiceId)
        {
            // Created before the try so that the catch below, which discards every exception,
            // still leaves a non-null list to return: empty if a query fails, or partly filled if
            // a later step fails.
            List<ItemModifier> itemModifiers = new List<ItemModifier>();
            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // Loads every modifier row for the item and invoice with no join, as the count
                    // to compare against and as the source for rows the inner join drops.
                    var mims = databaseEntities.MobileItemModifier.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();
                    // This is an inner join on modifier group. A null ModifierGroupID is compared
                    // as 0, and rows with no matching group ID are added below without a group name.
                    itemModifiers = (from MIM in databaseEntities.MobileItemModifier
                                     join MMG in databaseEntities.MobileModifierGroup on (MIM.ModifierGroupID ?? 0)
                                                                                       equals MMG.ID
                                     where (MIM.ItemId == ItemId && MIM.InvoiceId == invoiceId)
                                     orderby MIM.ID
                                     select new ItemModifier()
                                     {
                                         ModifierID = MIM.ModifierID,
                                         Modifier = MIM.Modifier,
                                         Price = MIM.Price ?? 0,
                                         Quantity = MIM.Quantity,
                                         InvoiceId = MIM.InvoiceId,
                                         ModifierGroupID = MIM.ModifierGroupID,
                                         ID = MIM.ID,
                                         ModifierGroupName = MMG.ModifierGroup
                                     }).ToList();
                    // The join returns fewer rows only when some modifiers have no matching group;
                    // for example, 3 rows with one null ModifierGroupID give 2 joined rows, and 2
                    // < 3 runs the fallback; if the join returns as many rows or more, it is
                    // skipped.
                    if (itemModifiers.Count < mims.Count)
                    {
                        if (mims != null)
                        {
                            foreach (var item in mims)
                            {
                                // Skips rows the join already produced, matched by ID, so fallback
                                // rows are appended after the ordered joined rows: joined IDs [1,
                                // 3] plus a missing 2 give [1, 3, 2].
                                if (itemModifiers.Any(x => x.ID == item.ID))
                                    continue;
                                // ModifierGroupName is left at its default here, because these
                                // rows have no joined group.
                                itemModifiers.Add(new ItemModifier()
                                {
                                    ModifierID = item.ModifierID,
                                    Modifier = item.Modifier,
                                    Price = item.Price ?? 0,
                                    Quantity = item.Quantity,
                                    InvoiceId = item.InvoiceId,
                                    ID = item.ID,
                                    ModifierGroupID = item.ModifierGroupID
                                });
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
            }
            return itemModifiers;
        }

        /// <summary>
        /// To get Splititem modifiers information
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public List<ItemModifier> GetSplitItemModifiers(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // Uses the caller's context and does not dispose it; like GetItemModifiers, it
            // swallows every exception and returns the list as built.
            List<ItemModifier> itemModifiers = new List<ItemModifier>();
            try
            {
                // Unlike GetItemModifiers, this defaults a null Quantity to 0 and takes Price as
                // stored, and it sets neither ID nor ModifierGroupID.
                List<MobileSplitItemModifier> splitItemModifiers = databaseEntities.MobileSplitItemModifier.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();
                if (splitItemModifiers != null)
                {
                    foreach (var item in splitItemModifiers)
                    {
                        itemModifiers.Add(new ItemModifier()
                        {
                            ModifierID = item.ModifierID,
                            Modifier = item.Modifier,
                            Price = item.Price,
                            Quantity = item.Quantity ?? 0,
                            InvoiceId = item.InvoiceId
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
            return itemModifiers;
        }

        /// <summary>
        /// To get item disocount information
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public List<ItemDiscount> GetItemDiscount(int ItemId, int invoiceId)
        {
            // Unlike the modifier readers, a failure here reaches the caller, because the catch
            // below rethrows.
            List<ItemDiscount> itemDiscounts = new List<ItemDiscount>();
            try
            {
                // This method owns its context, which is disposed when the using block ends,
                // before the list is returned.
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    List<MobileItemDiscount> discounts = databaseEntities.MobileItemDiscount.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();
                    if (discounts != null)
                    {
                        foreach (var item in discounts)
                        {
                            // A null Price becomes 0; every other column is copied as stored.
                            itemDiscounts.Add(new ItemDiscount()
                            {
                                Discount = item.Discount,
                                Price = item.Price ?? 0,
                                Amount = item.amount,
                                DollarOrPercent = item.dollarOrPercent,
                                CustomDiscount = item.CustomDiscount,
                                ID = item.ID,
                                IsCheck = item.IsCheck,
                                DiscountID = item.DiscountID
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
            return itemDiscounts;
        }

        /// <summary>
        /// To get Split item disocount information
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public List<ItemDiscount> GetSplitItemDiscount(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // Queries through the caller's context without disposing it; exceptions are rethrown
            // to the caller.
            List<ItemDiscount> itemDiscounts = new List<ItemDiscount>();
            try
            {
                // The split table's item column is named ItemID, not ItemId as in
                // MobileItemDiscount.
                List<MobileSplitItemDiscount> discounts = databaseEntities.MobileSplitItemDiscount.Where(x => x.ItemID == ItemId && x.InvoiceId == invoiceId).ToList();
                if (discounts != null && discounts.Count > 0)
                {
                    foreach (var item in discounts)
                    {
                        // CustomDiscount, IsCheck and DiscountID are not mapped here and keep
                        // their defaults.
                        itemDiscounts.Add(new ItemDiscount()
                        {
                            Discount = item.Discount,
                            Price = item.Price,
                            Amount = item.Amount,
                            DollarOrPercent = item.dollarOrPercent,
                            ID = item.ID
                        });
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return itemDiscounts;
        }

        /// <summary>
        /// To get the Item Taxe details
        /// </summary>
        /// <param name="ItemId"></param>
        /// <returns></returns>
        public List<ItemTax> GetItemTaxInvoiceDetails(int? ItemId, int? invoiceId)
        {
            List<ItemTax> itemTaxes = new List<ItemTax>();
            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // An inner join on TaxId: invoice tax rows with no matching MobileTax row are
                    // dropped, and unlike GetItemModifiers there is no fallback that adds them
                    // back.
                    List<ItemTax> taxes = (from MIT in databaseEntities.MobileItemTaxInvoice
                                 join MT in databaseEntities.MobileTax on MIT.TaxId
                                                                          equals MT.TaxId
                                 where (MIT.ItemId == ItemId && MIT.InvoiceId == invoiceId)
                                 orderby MIT.ID
                                 select new ItemTax()
                                 {
                                     // The flags come from the MobileTax row, with a null flag
                                     // read as false, while the name, value, percentage and
                                     // IsCheck come from the invoice tax row.
                                     ID = MIT.ID,
                                     TaxId = (int)MIT.TaxId,
                                     TaxName = MIT.TaxName,
                                     TaxValue = MIT.TaxValue,
                                     ItemId = (int)MIT.ItemId,
                                     IsActive = MT.IsActive ?? false,
                                     Percentage = MIT.Percentage,
                                     IsDeleated = MT.IsDeleted ?? false,
                                     IsDefault = MT.IsDefault ?? false,
                                     IsGateWayTax = MT.IsGatewayTax,
                                     IsCheck = MIT.IsCheck
                                 }).ToList();
                    if (taxes != null)
                    {

                        // Copies the joined rows so that the reordering below works on a separate
                        // list.
                        itemTaxes.AddRange(taxes);
                        // Matching ignores case and checks only the start of the name, and only
                        // the first match is moved; "reduced state tax" does not start with "state
                        // tax", so it is not picked up here. A null TaxName makes ToLower throw,
                        // and the catch rethrows it. For example, [City, State Tax] becomes [State
                        // Tax, City].
                        var statetax = itemTaxes.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                        if (statetax != null)
                        {
                            itemTaxes.Remove(statetax);
                            itemTaxes.Insert(0, statetax);
                        }
                        var stateredtax = itemTaxes.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                        if (stateredtax != null)
                        {
                            itemTaxes.Remove(stateredtax);
                            // Math.Min keeps the index valid: if this tax was the only line, the
                            // list is empty after removal and it goes to index 0. Otherwise it
                            // goes to index 1, even when no state tax is first, so [City, Reduced]
                            // stays [City, Reduced].
                            itemTaxes.Insert(Math.Min(1, itemTaxes.Count), stateredtax);
                        }

                        var municipaltax = itemTaxes.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                        if (municipaltax != null)
                        {
                            itemTaxes.Remove(municipaltax);

                            // Municipal tax goes after both state taxes. If one or no other line
                            // remains, it goes to the end; otherwise it goes to index 2.
                            // For example, with [State, Reduced, City], municipal lands between
                            // Reduced and City.
                            int m = 0;
                            if (itemTaxes.Count <= 1)
                            {
                                m = itemTaxes.Count;
                            }
                            else
                            {
                                // Index 2 is used even when only one state tax is present, so
                                // [State, City, Other] becomes [State, City, Municipal, Other].
                                m = 2;
                            }
                            itemTaxes.Insert(m, municipaltax);
                        }

                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            // Rows that match none of the three prefixes keep their ID order, relative to one
            // another, around the moved lines.
            return itemTaxes;
        }
    }
}
