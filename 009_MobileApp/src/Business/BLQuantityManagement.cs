/*
 * Adjusts stock counts for inventory items and modifiers through stored procedures, on a
 * MobileApp_Entities context the caller supplies. Sales pass the quantity negated and voids or
 * refunds pass it unchanged, so one procedure per kind handles both directions. Each method first
 * checks that the item or modifier exists, so unknown ids are skipped without notice. The
 * reference id, table name and current local time go to the procedure with the delta. Any
 * exception is swallowed, so callers get no sign that stock was not changed.
 */
using MobileApp.DAL;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Linq;
using System.Web;
using ZendeskApp.Model;
using Newtonsoft.Json;
using TwilioMessageServices.Model;
using static MobileApp.Model.MobileAppRequest;
using static MobileApp.Model.ERPSyncRequest;
using static MobileApp.Model.InvoiceDetailsRequest;
using GiactServices;
using ClosedXML.Excel;
using System.Data.Entity;
using BerTlv;
using System.Data;

namespace MobileApp.Business
{
    public class BLQuantityManagement
    {
        /// <summary>
        /// On tender/sale add quantity minus
        /// </summary>
        public void MinusInventoryItemStock(int InventoryItemId, int qty, int referTableId, string referenceTable, MobileApp_Entities db)
        {
            // The try covers both the existence query and the procedure call, and the empty catch
            // discards any failure from either.
            try
            {
                // Existence is checked in MobileInventoryDetails by ItemId; with no matching row
                // the method returns without doing anything.
                if (db.MobileInventoryDetails.Where(x => x.ItemId == InventoryItemId).Any())
                {
                    // The delta is -qty, so selling 3 sends -3; a negative qty would raise stock
                    // instead. DateTime.Now is the server's local time.
                    db.usp_InventoryStock(InventoryItemId, -qty, referTableId, referenceTable, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// On tender/sale add quantity minus
        /// </summary>
        public void MinusModifierStock(int ModifierId, int qty, int referTableId, string referenceTable, MobileApp_Entities db)
        {
            try
            {
                // Modifiers are checked in MobileModifier by ID and use their own procedure,
                // usp_InventoryModifierStock, not usp_InventoryStock.
                if (db.MobileModifier.Where(x => x.ID == ModifierId).Any())
                {
                    db.usp_InventoryModifierStock(ModifierId, -qty, referTableId, referenceTable, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On void/refund add quantity plus
        /// </summary>
        public void AddInventoryItemStock(int InventoryItemId, int qty, int referTableId, string referenceTable, MobileApp_Entities db)
        {
            try
            {
                if (db.MobileInventoryDetails.Where(x => x.ItemId == InventoryItemId).Any())
                {
                    // Mirror of the sale path: qty goes through unchanged, so refunding 2 sends +2
                    // to the same procedure.
                    db.usp_InventoryStock(InventoryItemId, qty, referTableId, referenceTable, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On void/refund add quantity plus
        /// </summary>
        public void AddModiferStock(int ModifierId, int qty, int referTableId, string referenceTable, MobileApp_Entities db)
        {
            try
            {
                if (db.MobileModifier.Where(x => x.ID == ModifierId).Any())
                {
                    // Same as the item refund path, but on the modifier procedure; an unknown
                    // ModifierId is silently ignored.
                    db.usp_InventoryModifierStock(ModifierId, qty, referTableId, referenceTable, DateTime.Now);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
