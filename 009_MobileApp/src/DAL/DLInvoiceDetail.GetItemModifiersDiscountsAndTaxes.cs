/*
 * Reads one invoice line item's modifiers, discounts and taxes from Entity Framework sets and maps
 * each row into the matching Model type (ItemModifier, ItemDiscount or ItemTax). Methods without a
 * context parameter open and dispose their own MobileApp_Entities. The split variants query the
 * split tables through a context the caller supplies, owns and must keep open for the call. The
 * three tax readers finish by moving the first "state tax", "reduced state tax" and "municipal
 * tax" entries to the front in that order, matching each by a case-insensitive name prefix. When
 * an exception occurs, modifier readers return the list built so far, while discount and tax
 * readers rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {
        /// <summary>
        /// Gets item modifiers.
        /// </summary>
        /// <param name="ItemId">The item id to get the corresponding modifiers.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>
        /// List of item modifers in item modifier model
        /// </returns>
        public List<Model.ItemModifier> GetItemModifiers(int ItemId, int invoiceId)
        {
            // Created before the try so that, since the catch below swallows exceptions, the
            // caller still gets a list: empty, or holding whatever modifiers were added before the
            // failure.
            List<Model.ItemModifier> lstItemModifier = new List<Model.ItemModifier>();

            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // Filters on both item and invoice, so the same item id on another invoice
                    // contributes nothing; ToList runs the query once and loads all matching rows.
                    List<MobileItemModifier> lstMobileItemModifier = databaseEntities.MobileItemModifier.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();

                    //if return values are not null
                    if (lstMobileItemModifier != null)
                    {
                        if (lstMobileItemModifier != null && lstMobileItemModifier.Count > 0)
                        {
                            foreach (MobileItemModifier objItemModifier in lstMobileItemModifier)
                            {
                                Model.ItemModifier objModifierGroup = new Model.ItemModifier();

                                // A separate lookup runs for each modifier to read its group's
                                // display name. When no group row has that ID, FirstOrDefault
                                // yields null, which the mapping below turns into an empty string.
                                // objModifierGroup only carries this name and is never added to
                                // the list.
                                objModifierGroup.ModifierGroupName = databaseEntities.MobileModifierGroup.Where(x => x.ID == objItemModifier.ModifierGroupID).Select(x => x.ModifierGroup).FirstOrDefault();

                                // A null Price becomes 0, while Quantity is copied as stored.
                                // Example: a modifier row with Price null and group 7 missing from
                                // MobileModifierGroup is returned with Price 0 and
                                // ModifierGroupName "".
                                lstItemModifier.Add(new Model.ItemModifier
                                {
                                    ModifierID = objItemModifier.ModifierID,
                                    Modifier = objItemModifier.Modifier,
                                    Price = objItemModifier.Price ?? 0,
                                    Quantity = objItemModifier.Quantity,
                                    InvoiceId = objItemModifier.InvoiceId,
                                    ID = objItemModifier.ID,
                                    ModifierGroupID = objItemModifier.ModifierGroupID,
                                    ModifierGroupName = (objModifierGroup.ModifierGroupName != null ? objModifierGroup.ModifierGroupName : string.Empty)
                                });
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            //return the item modifers in item modifier model
            return lstItemModifier;
        }

        /// <summary>
        /// Gets the splitted item modifers.
        /// </summary>
        /// <param name="ItemId">The item id to get the splitted item modifiers.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>List of splitted item modifers in item modifier model</returns>
        public List<Model.ItemModifier> GetSplitItemModifiers(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // Nothing here disposes databaseEntities, so several split readers can share one
            // context the caller opened.
            List<Model.ItemModifier> lstItemModifier = new List<Model.ItemModifier>();

            try
            {
                //retrieve the splitted modifers using item id and invoice id through entity framework
                List<MobileSplitItemModifier> lstMobileItemModifier = databaseEntities.MobileSplitItemModifier.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();

                //if return values are not null
                if (lstMobileItemModifier != null)
                {
                    // Unlike GetItemModifiers, only five fields are mapped; ID, ModifierGroupID
                    // and ModifierGroupName stay at their defaults on the returned models.
                    foreach (MobileSplitItemModifier objItemModifier in lstMobileItemModifier)
                    {
                        // The null handling is the reverse of GetItemModifiers: Price is copied as
                        // stored and a null Quantity becomes 0.
                        lstItemModifier.Add(new Model.ItemModifier
                        {
                            ModifierID = objItemModifier.ModifierID,
                            Modifier = objItemModifier.Modifier,
                            Price = objItemModifier.Price,
                            Quantity = objItemModifier.Quantity ?? 0,
                            InvoiceId = objItemModifier.InvoiceId,
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
            //return the item modifiers
            return lstItemModifier;
        }

        /// <summary>
        /// Gets the item discount.
        /// </summary>
        /// <param name="ItemId">The Item id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>
        /// List of discounts
        /// </returns>
        public List<Model.ItemDiscount> GetItemDiscount(int ItemId, int invoiceId)
        {
            // The list is returned from inside the using block below, so the context is disposed
            // only after the rows are materialized and mapped.
            List<Model.ItemDiscount> lstMobileDiscount = new List<Model.ItemDiscount>();

            try
            {
                // Unlike the modifier readers, database errors here reach the caller
                // instead of producing an empty list.
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // The InvoiceId filter excludes rows for this item on other invoices.
                    List<MobileItemDiscount> lstItemDiscount = databaseEntities.MobileItemDiscount.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();

                    // if retruned values are not null
                    if (lstItemDiscount != null)
                    {
                        foreach (MobileItemDiscount objItemDiscount in lstItemDiscount)
                        {
                            // A null Price becomes 0. The amount and dollarOrPercent columns are
                            // copied under the model's Pascal-case names, together with the custom
                            // discount, check flag and discount id.
                            lstMobileDiscount.Add(new Model.ItemDiscount
                            {
                                Discount = objItemDiscount.Discount,
                                Price = objItemDiscount.Price ?? 0,
                                Amount = objItemDiscount.amount,
                                DollarOrPercent = objItemDiscount.dollarOrPercent,
                                CustomDiscount = objItemDiscount.CustomDiscount,
                                ID = objItemDiscount.ID,
                                IsCheck = objItemDiscount.IsCheck,
                                DiscountID = objItemDiscount.DiscountID,
                            });
                        }
                    }

                    // return discounts in the model
                    return lstMobileDiscount;
                }
            }
            catch
            {
                // A bare throw rethrows the original exception with its stack trace intact; the
                // catch adds no handling of its own.
                throw;
            }
        }

        /// <summary>
        /// Gets the split item discount.
        /// </summary>
        /// <param name="ItemId">The Item id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>List of splitted discounts</returns>
        public List<Model.ItemDiscount> GetSplitItemDiscount(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // The caller's context is used and left open; when nothing matches, an empty list is
            // returned.
            List<Model.ItemDiscount> lstMobileDiscount = new List<Model.ItemDiscount>();

            try
            {
                // The split table names its item column ItemID, unlike ItemId on the non-split
                // tables.
                List<MobileSplitItemDiscount> lstItemDiscount = databaseEntities.MobileSplitItemDiscount.Where(x => x.ItemID == ItemId && x.InvoiceId == invoiceId).ToList();

                // if retruned values are not null
                if (lstItemDiscount != null && lstItemDiscount.Count > 0)
                {
                    foreach (MobileSplitItemDiscount objItemDiscount in lstItemDiscount)
                    {
                        // Only five fields are mapped, so CustomDiscount, IsCheck and DiscountID
                        // keep their defaults, and Price is copied without a null default.
                        lstMobileDiscount.Add(new Model.ItemDiscount
                        {
                            Discount = objItemDiscount.Discount,
                            Price = objItemDiscount.Price,
                            Amount = objItemDiscount.Amount,
                            DollarOrPercent = objItemDiscount.dollarOrPercent,
                            ID = objItemDiscount.ID,
                        });
                    }
                }
            }
            catch
            {
                throw;
            }
            // return discounts in the model
            return lstMobileDiscount;
        }

        /// <summary>
        /// Gets the item tax invoice details.
        /// </summary>
        /// <param name="ItemId">The Item id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>List of item taxes</returns>
        public List<Model.ItemTax> GetItemTaxInvoiceDetails(int? ItemId, int? invoiceId)
        {
            // The parameters are nullable here, unlike in the other readers, and are compared
            // directly against the invoice tax row columns inside the query.
            List<Model.ItemTax> lstItemTax = new List<Model.ItemTax>();

            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // The inner join drops any invoice tax row whose TaxId has no MobileTax row.
                    // Name, value and percentage come from the invoice row. The active, deleted,
                    // default and gateway flags come from the tax master, with null flags read as
                    // false. orderby MIT.ID fixes the starting order before the named taxes are
                    // moved.
                    var lstMobileTax = (from MIT in databaseEntities.MobileItemTaxInvoice
                                        join MT in databaseEntities.MobileTax on MIT.TaxId equals MT.TaxId
                                        where MIT.ItemId == ItemId && MIT.InvoiceId == invoiceId
                                        orderby MIT.ID
                                        select new
                                        {
                                            MIT,
                                            MT
                                        }).Select(x => new Model.ItemTax
                                        {
                                            ID = x.MIT.ID,
                                            TaxId = x.MIT.TaxId,
                                            TaxName = x.MIT.TaxName,
                                            TaxValue = x.MIT.TaxValue,
                                            ItemId = x.MIT.ItemId,
                                            IsActive = x.MT.IsActive ?? false,
                                            Percentage = x.MIT.Percentage,
                                            IsDeleated = x.MT.IsDeleted ?? false,
                                            IsDefault = x.MT.IsDefault ?? false,
                                            IsGateWayTax = x.MT.IsGatewayTax,
                                            IsCheck = x.MIT.IsCheck
                                        }).ToList();
                    //if value is not null
                    if (lstMobileTax != null)
                    {
                        //add the range values
                        lstItemTax.AddRange(lstMobileTax);

                        // Ordered the tax

                        Model.ItemTax stateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                        // Only the first name starting with "state tax", in any letter case,
                        // moves; "reduced state tax" does not match this prefix and is left for
                        // the next step. ToLower is called on each TaxName scanned, so a null name
                        // reached before a match throws NullReferenceException, which the catch
                        // passes on.
                        if (stateTax != null)
                        {
                            lstItemTax.Remove(stateTax);
                            lstItemTax.Insert(0, stateTax);
                        }

                        Model.ItemTax reducedStateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                        if (reducedStateTax != null)
                        {
                            lstItemTax.Remove(reducedStateTax);
                            // Math.Min keeps the index in range. If the reduced tax was the only
                            // entry, the list is empty after removal and it goes back at 0.
                            // Otherwise it lands at 1, right after the first entry, whether or not
                            // that entry is a state tax.
                            lstItemTax.Insert(Math.Min(1, lstItemTax.Count), reducedStateTax);
                        }
                        Model.ItemTax municipalTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                        if (municipalTax != null)
                        {
                            lstItemTax.Remove(municipalTax);
                            int indexValue = 0;
                            // After the municipal tax is removed, a single remaining entry puts it
                            // at index 1, the end. Otherwise the target is 2, which Math.Min
                            // reduces to 0 when the list is now empty.
                            if (lstItemTax.Count == 1)
                            {
                                indexValue = 1;
                            }
                            else
                            {
                                indexValue = 2;
                            }
                            // Example: names City, Municipal Tax, State Tax, Reduced State Tax in
                            // ID order become State, City, Municipal, Reduced after the first
                            // move, then State, Reduced, City, Municipal, and finally State,
                            // Reduced, Municipal, City.
                            lstItemTax.Insert(Math.Min(indexValue, lstItemTax.Count), municipalTax);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows unchanged, so query failures and null TaxName errors reach the caller;
                // ex is not used.
                throw;
            }
            // Empty when no joined rows match.
            return lstItemTax;
        }
        /// <summary>
        /// Gets the item tax invoice.
        /// </summary>
        /// <param name="ItemId">The Item id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <returns>List of item taxes without checks for service charges</returns>
        public List<Model.ItemTax> GetItemTaxInvoice(int ItemId, int invoiceId)
        {
            // Uses the same reordering as GetItemTaxInvoiceDetails but without the MobileTax join,
            // so IsDeleated, IsDefault, IsGateWayTax and IsCheck are not filled in.
            List<Model.ItemTax> lstItemTax = new List<Model.ItemTax>();

            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // There is no orderby here, so the order before reordering is whatever the
                    // database returns.
                    List<MobileItemTaxInvoice> lstMobileTax = databaseEntities.MobileItemTaxInvoice.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();

                    //if value is not null

                    if (lstMobileTax != null)
                    {
                        foreach (MobileItemTaxInvoice objItemTaxValue in lstMobileTax)
                        {
                            // TaxId.Value and ItemId.Value throw InvalidOperationException when
                            // the stored column is null, and the catch rethrows it, so one such
                            // row fails the whole call.
                            lstItemTax.Add(new Model.ItemTax
                            {
                                ID = objItemTaxValue.ID,
                                TaxId = objItemTaxValue.TaxId.Value,
                                TaxName = objItemTaxValue.TaxName,
                                TaxValue = Convert.ToDouble(objItemTaxValue.TaxValue),
                                ItemId = objItemTaxValue.ItemId.Value,
                                IsActive = Convert.ToBoolean(objItemTaxValue.IsActive),
                                Percentage = objItemTaxValue.Percentage
                            });
                        }

                        // Same three-step move as in GetItemTaxInvoiceDetails: the state tax goes
                        // to 0, the reduced state tax to 1 and the municipal tax to 2, each index
                        // capped at the current list length.
                        Model.ItemTax stateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                        if (stateTax != null)
                        {
                            lstItemTax.Remove(stateTax);
                            lstItemTax.Insert(0, stateTax);
                        }

                        Model.ItemTax reducedStateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                        if (reducedStateTax != null)
                        {
                            lstItemTax.Remove(reducedStateTax);
                            lstItemTax.Insert(Math.Min(1, lstItemTax.Count), reducedStateTax);
                        }
                        Model.ItemTax municipalTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                        if (municipalTax != null)
                        {
                            lstItemTax.Remove(municipalTax);
                            int indexValue = 0;
                            if (lstItemTax.Count == 1)
                            {
                                indexValue = 1;
                            }
                            else
                            {
                                indexValue = 2;
                            }
                            // Example: with only State Tax and Municipal Tax, removing the
                            // municipal entry leaves one item, so indexValue is 1 and the result
                            // is State, Municipal.
                            lstItemTax.Insert(Math.Min(indexValue, lstItemTax.Count), municipalTax);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            return lstItemTax;
        }

        /// <summary>
        /// Gets the split item tax invoice.
        /// </summary>
        /// <param name="ItemId">The Item id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        ///  <param name="databaseEntities">The entity model</param>
        /// <returns>List of splitted item taxes</returns>
        public List<Model.ItemTax> GetSplitItemTaxInvoice(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // Uses the caller's context and leaves it open, like the other split readers.
            List<Model.ItemTax> lstItemTax = new List<Model.ItemTax>();

            try
            {
                // The split table spells its tax id column TaxID.
                List<MobileSplitItemTaxInvoice> lstMobileTax = databaseEntities.MobileSplitItemTaxInvoice.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();

                if (lstMobileTax != null)
                {
                    foreach (MobileSplitItemTaxInvoice objItemTaxValue in lstMobileTax)
                    {
                        // IsActive is not mapped here, so it stays at the model's default, and the
                        // same null-column exceptions apply to TaxID and ItemId.
                        lstItemTax.Add(new Model.ItemTax
                        {
                            ID = objItemTaxValue.ID,
                            TaxId = objItemTaxValue.TaxID.Value,
                            TaxName = objItemTaxValue.TaxName,
                            TaxValue = Convert.ToDouble(objItemTaxValue.TaxValue),
                            ItemId = objItemTaxValue.ItemId.Value,
                            Percentage = objItemTaxValue.Percentage
                        });
                    }

                    // The ordering steps repeat those of the two non-split tax readers, applied to
                    // the split rows.
                    Model.ItemTax stateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (stateTax != null)
                    {
                        lstItemTax.Remove(stateTax);
                        lstItemTax.Insert(0, stateTax);
                    }

                    Model.ItemTax reducedStateTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (reducedStateTax != null)
                    {
                        lstItemTax.Remove(reducedStateTax);
                        lstItemTax.Insert(Math.Min(1, lstItemTax.Count), reducedStateTax);
                    }
                    Model.ItemTax municipalTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (municipalTax != null)
                    {
                        lstItemTax.Remove(municipalTax);
                        int indexValue = 0;
                        if (lstItemTax.Count == 1)
                        {
                            indexValue = 1;
                        }
                        else
                        {
                            indexValue = 2;
                        }
                        // Example: a list holding only Municipal Tax is emptied by the removal.
                        // indexValue becomes 2 because the count is 0 rather than 1, and
                        // Math.Min(2, 0) inserts it at 0.
                        lstItemTax.Insert(Math.Min(indexValue, lstItemTax.Count), municipalTax);
                    }
                }
            }

            catch (Exception ex)
            {
                // Rethrows unchanged, unlike the split modifier readers, which swallow errors.
                throw;
            }
            return lstItemTax;
        }

        /// <summary>
        /// Get splitted item modifiers
        /// </summary>
        /// <param name="SplitID">The Split id.</param>
        /// <param name="invoiceId">The invoice id.</param>
        /// <param name="databaseEntities">The entity model</param>
        /// <returns>List of splitted item modifiers</returns>
        public List<Model.ItemModifier> GetSplitItemModifiersByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // Uses the same mapping as GetSplitItemModifiers but is keyed by split instead of by
            // item.
            List<Model.ItemModifier> lstItemModifier = new List<Model.ItemModifier>();

            try
            {
                //retrieve the splitted item modifiers using split id using entity framework
                List<MobileSplitItemModifier> lstMobileItemModifier = databaseEntities.MobileSplitItemModifier.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();

                // Because the filter is on SplitID and InvoiceId, the result holds the modifiers
                // of every item in that split, not just one item.
                if (lstMobileItemModifier != null)
                {
                    foreach (MobileSplitItemModifier objItemModifier in lstMobileItemModifier)
                    {
                        lstItemModifier.Add(new Model.ItemModifier
                        {
                            ModifierID = objItemModifier.ModifierID,
                            Modifier = objItemModifier.Modifier,
                            Price = objItemModifier.Price,
                            Quantity = objItemModifier.Quantity ?? 0,
                            InvoiceId = objItemModifier.InvoiceId
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // The catch above is silent, so a caller cannot tell whether an empty or short list
            // means no rows or a query that failed part way.
            return lstItemModifier;
        }
    }
}
