/*
 * Reads the tax, modifier and discount rows stored against an invoice through the Entity Framework
 * context and copies each row into the app's model types ItemTax, ItemModifier and ItemDiscount.
 * Rows are matched on the invoice id plus either an item id or a split id, loaded with ToList,
 * then mapped one row to one model object. The three tax readers then reorder their lists the same
 * way: the first state tax goes to index 0, the first reduced state tax to index 1, and the first
 * municipal tax to index 2, or earlier on short lists. GetItemTaxInvoice opens and disposes its
 * own context, while the split readers use the context the caller passes in and leave its lifetime
 * to the caller. Some readers swallow exceptions and return what they had built, and others
 * rethrow.
 */
using System;
using System.Collections.Generic;
using MobileApp.Model;
using System.Data.Entity;
using System.Linq;
using System.Web;

namespace MobileApp.DAL
{
    /// <summary>
    /// The class has no fields, so each call works only on its arguments and the list it builds.
    /// </summary>
    public class DLDetails
    {

        #region "Get Item Details"

        /// <summary>
        /// Get Item Tax by Invoice.
        /// </summary>
        /// <param name="ItemId">The item identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <returns></returns>
        public List<ItemTax> GetItemTaxInvoice(int ItemId, int invoiceId)
        {
            // The list is created before the try so the empty catch can still return it, possibly
            // empty, short or not yet reordered.
            List<ItemTax> taxes = new List<ItemTax>();
            try
            {
                // This method owns the context and disposes it at the end of the using block, so
                // ToList must run the query inside it, before the loop.
                using (var databaseEntities = new MobileApp_Entities())
                {
                    List<MobileItemTaxInvoice> taxInvoices = databaseEntities.MobileItemTaxInvoice.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();
                    if (taxInvoices != null)
                    {

                        foreach (MobileItemTaxInvoice tax in taxInvoices)
                        {
                            // The .Value calls on the nullable TaxId and ItemId throw when a
                            // column is null, and the empty catch then returns only the rows
                            // mapped before that one.
                            taxes.Add(new ItemTax()
                            {
                                ID = tax.ID,
                                TaxId = Convert.ToInt32(tax.TaxId.Value),
                                TaxName = tax.TaxName,
                                TaxValue = Convert.ToDouble(tax.TaxValue),
                                ItemId = Convert.ToInt32(tax.ItemId.Value),
                                IsActive = Convert.ToBoolean(tax.IsActive),
                                Percentage = tax.Percentage
                            });
                        }


                        // The match ignores case through ToLower and moves only the first hit; a
                        // null TaxName throws here, and the list is returned unsorted. A name such
                        // as "reduced state tax" is not caught, because StartsWith checks only the
                        // beginning.
                        var sttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                        if (sttax != null)
                        {
                            taxes.Remove(sttax);
                            taxes.Insert(0, sttax);
                        }

                        var rdsttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                        if (rdsttax != null)
                        {
                            taxes.Remove(rdsttax);
                            // Math.Min keeps the index valid when the reduced state tax was the
                            // only entry: after Remove the list is empty, so it is inserted at 0
                            // instead of at 1, which would throw ArgumentOutOfRangeException.
                            taxes.Insert(Math.Min(1, taxes.Count), rdsttax);
                        }

                        var mctax = taxes.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                        if (mctax != null)
                        {
                            taxes.Remove(mctax);
                            int i = 0;
                            // With one other tax left, the municipal tax goes after it at index 1.
                            // Otherwise it targets index 2, and the Math.Min below lowers that to
                            // 0 when the list is empty.
                            if (taxes.Count == 1)
                            {
                                i = 1;
                            }
                            else
                            {
                                i = 2;
                            }

                            // Worked example: [A, municipal, state, reduced] becomes [state, A,
                            // municipal, reduced] after the first move and [state, reduced, A,
                            // municipal] after the second. After Remove the list is [state,
                            // reduced, A], so Count is 3 and the municipal tax goes in at index 2,
                            // giving [state, reduced, municipal, A].
                            taxes.Insert(Math.Min(i, taxes.Count), mctax);
                        }
                    }
                }
            }
            catch
            {
            }

            return taxes;
        }

        /// <summary>
        /// Get Split Item Tax Invoice.
        /// </summary>
        /// <param name="ItemId">The item identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <param name="databaseEntities">The database entities.</param>
        /// <returns></returns>
        public List<ItemTax> GetSplitItemTaxInvoice(int ItemId, int invoiceId, MobileApp_Entities databaseEntities)
        {
            // The query filters on ItemId; GetSplitItemTaxInvoiceByID runs the same query keyed on
            // SplitID instead.
            List<ItemTax> taxes = new List<ItemTax>();
            try
            {
                // The context comes from the caller and is not disposed here, so it must still be
                // open when this runs.
                List<MobileSplitItemTaxInvoice> taxInvoices = databaseEntities.MobileSplitItemTaxInvoice.Where(x => x.ItemId == ItemId && x.InvoiceId == invoiceId).ToList();
                if (taxInvoices != null)
                {

                    foreach (MobileSplitItemTaxInvoice tax in taxInvoices)
                    {
                        // IsActive is not copied from the split rows, so it keeps whatever default
                        // ItemTax gives it.
                        taxes.Add(new ItemTax()
                        {
                            ID = tax.ID,
                            TaxId = Convert.ToInt32(tax.TaxID.Value),
                            TaxName = tax.TaxName,
                            TaxValue = Convert.ToDouble(tax.TaxValue),
                            ItemId = Convert.ToInt32(tax.ItemId.Value),
                            Percentage = tax.Percentage
                        });
                    }


                    // This is the same state, reduced state, municipal ordering as
                    // GetItemTaxInvoice, so the index rules and the example there apply here too.
                    var sttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (sttax != null)
                    {
                        taxes.Remove(sttax);
                        taxes.Insert(0, sttax);
                    }

                    var rdsttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (rdsttax != null)
                    {
                        taxes.Remove(rdsttax);
                        taxes.Insert(Math.Min(1, taxes.Count), rdsttax);
                    }

                    var mctax = taxes.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (mctax != null)
                    {
                        taxes.Remove(mctax);
                        int i = 0;
                        if (taxes.Count == 1)
                        {
                            i = 1;
                        }
                        else
                        {
                            i = 2;
                        }

                        taxes.Insert(Math.Min(i, taxes.Count), mctax);
                    }
                }
            }
            catch
            {
                // A bare throw rethrows with the original stack trace, so a null column or TaxName
                // reaches the caller instead of producing a short list.
                throw;
            }
            return taxes;
        }

        /// <summary>
        /// Get Split Item Modifiers by ID.
        /// </summary>
        /// <param name="SplitID">The split identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <param name="databaseEntities">The database entities.</param>
        /// <returns></returns>
        public List<ItemModifier> GetSplitItemModifiersByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            List<ItemModifier> Modifiers = new List<ItemModifier>();
            try
            {
                // Modifiers are keyed by split and invoice. The list keeps query order and is not
                // reordered.
                List<MobileSplitItemModifier> mods = databaseEntities.MobileSplitItemModifier.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();
                if (mods != null)
                {
                    foreach (MobileSplitItemModifier mod in mods)
                    {
                        // A null Quantity becomes 0, so callers never see a nullable quantity. The
                        // other fields are copied as they are.
                        Modifiers.Add(new ItemModifier { ModifierID = mod.ModifierID, Modifier = mod.Modifier, Price = mod.Price, Quantity = mod.Quantity ?? 0, InvoiceId = mod.InvoiceId });
                    }
                }
            }
            catch
            {
            }
            return Modifiers;
        }

        /// <summary>
        /// Get Split Item Tax Invoice by ID
        /// </summary>
        /// <param name="SplitID">The split identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <param name="databaseEntities">The database entities.</param>
        /// <returns></returns>
        public List<ItemTax> GetSplitItemTaxInvoiceByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            List<ItemTax> taxes = new List<ItemTax>();
            try
            {
                // This matches every tax row of one split on the invoice, whatever its ItemId, and
                // then sorts it like the other tax readers.
                List<MobileSplitItemTaxInvoice> taxInvoices = databaseEntities.MobileSplitItemTaxInvoice.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();
                if (taxInvoices != null)
                {

                    foreach (MobileSplitItemTaxInvoice tax in taxInvoices)
                    {
                        taxes.Add(new ItemTax()
                        {
                            ID = tax.ID,
                            TaxId = Convert.ToInt32(tax.TaxID.Value),
                            TaxName = tax.TaxName,
                            TaxValue = Convert.ToDouble(tax.TaxValue),
                            ItemId = Convert.ToInt32(tax.ItemId.Value),
                            Percentage = tax.Percentage
                        });
                    }


                    var sttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (sttax != null)
                    {
                        taxes.Remove(sttax);
                        taxes.Insert(0, sttax);
                    }

                    var rdsttax = taxes.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (rdsttax != null)
                    {
                        taxes.Remove(rdsttax);
                        taxes.Insert(Math.Min(1, taxes.Count), rdsttax);
                    }

                    var mctax = taxes.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (mctax != null)
                    {
                        taxes.Remove(mctax);
                        int i = 0;
                        if (taxes.Count == 1)
                        {
                            i = 1;
                        }
                        else
                        {
                            i = 2;
                        }

                        taxes.Insert(Math.Min(i, taxes.Count), mctax);
                    }
                }
            }
            catch
            {
            }
            return taxes;
        }

        /// <summary>
        /// Get Split Item Discount by ID.
        /// </summary>
        /// <param name="SplitID">The split identifier.</param>
        /// <param name="invoiceId">The invoice identifier.</param>
        /// <param name="databaseEntities">The database entities.</param>
        /// <returns></returns>
        public List<ItemDiscount> GetSplitItemDiscountByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            List<ItemDiscount> discounts = new List<ItemDiscount>();
            try
            {
                // The rows are copied in query order. Only Discount, Price, Amount and
                // dollarOrPercent are carried over.
                List<MobileSplitItemDiscount> discount = databaseEntities.MobileSplitItemDiscount.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();

                // The Count check only skips an empty loop; both branches return an empty list
                // when nothing matches.
                if (discount != null && discount.Count > 0)
                {
                    foreach (MobileSplitItemDiscount dis in discount)
                    {
                        discounts.Add(new ItemDiscount
                        {
                            Discount = dis.Discount,
                            Price = dis.Price,
                            Amount = dis.Amount,
                            DollarOrPercent = dis.dollarOrPercent
                        });
                    }
                }

            }
            catch
            {

                // Unlike the other readers but GetSplitItemTaxInvoice, a failure here goes back
                // to the caller instead of producing an empty or partial list.
                throw;
            }
            // Reached only when the query and mapping succeed, because the catch above rethrows.
            return discounts;
        }

        #endregion
    }

}
