/*
 * Creates or updates a merchant's inventory item, sets one item's UPC code, and switches the
 * tip-on-subtotal flag, all through the MobileApp_Entities context. AddUpdateInventoryDetails
 * first resolves the caller to an owning merchant id and applies that merchant's cash discount
 * settings. It then rejects duplicate UPC codes and item names, and either inserts a new
 * MobileInventoryDetails row or edits an existing one. After that it uploads an optional picture
 * and rewrites the item's MobileItemTax rows, all inside one database transaction that commits
 * only at the end. The other two methods each load one row, change one field and save it without
 * an explicit transaction. Every method reports its outcome through Status, StatusCode and usually
 * a localized Message instead of throwing; exceptions are logged and turned into a failed status.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System.Web;
using MobileApp.Model;
using MobileApp.Utility;
using System.IO;
using WCFParadigmGateway.Utility;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Add and Update Inventory Items
        /// </summary>
        /// <param name="inventoryItemsRequest"></param>
        /// <returns>InventoryItemDetailResponseData</returns>
        public InventoryItemDetailResponseData AddUpdateInventoryDetails(InventoryItemsRequest inventoryItemsRequest)
        {
            // Response envelope returned on every path; the early failure returns leave
            // ResponseData unset, and only the success path after the commit fills it.
            InventoryItemDetailResponseData inventoryItemDetailResponseData = new InventoryItemDetailResponseData();
            InventoryItemDetailResponse inventoryItemDetailResponse = new InventoryItemDetailResponse();
            // Starts as a blank entity; the add branch fills and inserts it, the update branch
            // replaces it with the row loaded from the database, and the mapping after both
            // branches reads whichever one it holds.
            MobileInventoryDetails mInventoryDetails = new MobileInventoryDetails();
            // Language for the resource lookups, taken from the user's settings once the user
            // record is found.
            string lang = string.Empty;
            string strUserid = string.Empty;
            string imageName = string.Empty;
            // Comma-joined TaxId list built from the request's taxes; it starts empty so the first
            // id is appended without a leading comma.
            string itemTaxID = string.Empty;
            GetCashDiscount objGetCashDiscount = new GetCashDiscount();
            // Result of the duplicate UPC check; it stays 0 when no product code is sent, which
            // lets both duplicate-code guards pass.
            int exists = 0;
            // Owning merchant id: the parent's id for a sub-user, the user's own id otherwise; it
            // keys ownership, CreatedBy, the name check and the image folder.
            int parentId = 0;
            try
            {
                using (var oDbContext = new MobileApp_Entities())
                {
                    parentId = 0;
                    // Every write below runs in this transaction; an early return or an exception
                    // disposes it without Commit, so nothing saved through the context before that
                    // point is kept.
                    using (var dbContextTransaction = oDbContext.Database.BeginTransaction())
                    {
                        // Resolves the caller from the login name and parent user id; the first
                        // row returned is the account the rest of the method acts for.
                        var objUserDetails = oDbContext.usp_MultipleMobileMerchantIdByEmailId(inventoryItemsRequest.LoggedInUserName, inventoryItemsRequest.ParentUserId).FirstOrDefault();
                        if (!object.Equals(objUserDetails, null))
                        {
                            lang = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId),Convert.ToBoolean(objUserDetails.IsSubUser));
                        }

                        //Merchant's userid
                        if (objUserDetails.IsSubUser == true)
                        {
                            parentId = Convert.ToInt32(objUserDetails.Parent_UserId);
                        }
                        else
                        {
                            parentId = Convert.ToInt32(objUserDetails.UserId);
                        }

                        // The cash discount settings are read for the owning merchant and copied
                        // onto objUserDetails, so the pricing below uses the merchant's values
                        // even when a sub-user is calling.
                        objGetCashDiscount = GetCashDiscountDetails(parentId, oDbContext);
                        if (objGetCashDiscount != null)
                        {
                            objUserDetails.DiscountOnCash = Convert.ToDouble(objGetCashDiscount.DiscountOnCash);
                            objUserDetails.IsDiscountApply = objGetCashDiscount.ISDiscountApply;
                        }

                        // String form of parentId, because CreatedBy is stored and compared as
                        // text.
                        strUserid = Convert.ToString(parentId);
                        
                        // Only a non-blank code is checked; a code made only of spaces skips the
                        // check and leaves exists at 0.
                        if (inventoryItemsRequest.ProductCode != null && !string.IsNullOrEmpty(inventoryItemsRequest.ProductCode.Trim()))
                        {
                            // Duplicate check in add mode (false, 0); the stored procedure
                            // receives the caller's own UserId and sub-user flag, not parentId.
                            exists = Convert.ToInt32(oDbContext.usp_CheckDuplicateUPCCode(inventoryItemsRequest.ProductCode, objUserDetails.UserId, Convert.ToBoolean(objUserDetails.IsSubUser), false, 0).FirstOrDefault());
                        }

                        // Applies only to new items (ItemId 0); updates ignore this result and run
                        // their own check that excludes the item itself.
                        if (exists > 0 && !string.IsNullOrEmpty(inventoryItemsRequest.ProductCode) && inventoryItemsRequest.ItemId == 0)
                        {
                            inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                            inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("UPCCodeAlreadyExists", lang);
                            inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return inventoryItemDetailResponseData;
                        }

                        //Add
                        if (inventoryItemsRequest.ItemId == 0)
                        {
                            // Rejects the add when the same owner already has an active, not
                            // deleted item whose stored name equals the trimmed, lower-cased
                            // request name; inactive or deleted items do not block the name.
                            if (oDbContext.MobileInventoryDetails.Where(x => x.ItemName == inventoryItemsRequest.ItemName.Trim().ToLower() && x.CreatedBy == strUserid && x.Active == true && x.IsDeleted == false).Any())
                            {
                                inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                                inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("ItemAlreadyExists", lang);
                                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return inventoryItemDetailResponseData;
                            }

                            mInventoryDetails.ItemName = inventoryItemsRequest.ItemName;
                            // Amount never goes below 0: a Price of -5 is stored as 0.
                            mInventoryDetails.Amount = Convert.ToDecimal(inventoryItemsRequest.Price > 0 ? inventoryItemsRequest.Price : 0);
                            // Discount records the merchant's cash-discount percentage on every
                            // item, whether or not it applies to this one.
                            mInventoryDetails.Discount = Convert.ToDecimal(objUserDetails.DiscountOnCash);
                            mInventoryDetails.CashDiscountEnable = inventoryItemsRequest.CashDiscountEnable;
                            // The amount is raised by the merchant's percentage only when the
                            // price is positive, the rate is non-zero, discounting is switched on
                            // and the item opts in. Example: Price 10 and DiscountOnCash 4 give 10
                            // + (10 × 0.01) × 4 = 10.40. In every other case AmountAfterDiscount
                            // equals Price.
                            if (inventoryItemsRequest.Price > 0 && objUserDetails.DiscountOnCash != 0 && objUserDetails.IsDiscountApply == true && inventoryItemsRequest.CashDiscountEnable == true)
                            {
                                mInventoryDetails.AmountAfterDiscount = Math.Round(Convert.ToDecimal((inventoryItemsRequest.Price) + ((inventoryItemsRequest.Price * (.01)) * objUserDetails.DiscountOnCash)),2);

                            }
                            else
                                mInventoryDetails.AmountAfterDiscount = Convert.ToDecimal(inventoryItemsRequest.Price);
                            mInventoryDetails.IsTaxable = inventoryItemsRequest.IsTaxable;
                            mInventoryDetails.UPCCode = inventoryItemsRequest.ProductCode;
                            mInventoryDetails.PriceType = inventoryItemsRequest.PriceType;
                            mInventoryDetails.PriceUnit = inventoryItemsRequest.PriceUnit;
                            mInventoryDetails.TaxRates = inventoryItemsRequest.TaxRates;
                            mInventoryDetails.Cost = Convert.ToDecimal(inventoryItemsRequest.Cost);
                            // Missing quantities are stored as 0.
                            mInventoryDetails.Quantity = inventoryItemsRequest.Quantity ?? 0;
                            mInventoryDetails.ReOrder_Qty = inventoryItemsRequest.ReOrder_Qty ?? 0;
                            // Both the creation and modification stamps use local server time and
                            // the owning merchant id.
                            mInventoryDetails.CreatedDate = System.DateTime.Now;
                            mInventoryDetails.CreatedBy = Convert.ToString(parentId);
                            mInventoryDetails.ModifiedDate = System.DateTime.Now;
                            mInventoryDetails.ModifiedBy = Convert.ToString(parentId);
                            mInventoryDetails.Active = inventoryItemsRequest.Active;
                            mInventoryDetails.UserId = parentId;
                            // IsSubuser records whether the caller was a sub-user, while UserId
                            // holds the parent id.
                            mInventoryDetails.IsSubuser = Convert.ToBoolean(objUserDetails.IsSubUser);
                            mInventoryDetails.IsRegister = Convert.ToBoolean(inventoryItemsRequest.IsRegister);
                            // Trailing commas are stripped from the comma-separated id lists, and
                            // blank values become empty strings, so these fields are never null;
                            // the response mapping depends on that when it calls TrimEnd.
                            mInventoryDetails.Category = string.IsNullOrWhiteSpace(inventoryItemsRequest.Category) ? string.Empty : inventoryItemsRequest.Category.TrimEnd(',');
                            mInventoryDetails.LabelID = string.IsNullOrWhiteSpace(inventoryItemsRequest.LabelID) ? string.Empty : inventoryItemsRequest.LabelID.TrimEnd(',');
                            mInventoryDetails.ModifierGroupID = string.IsNullOrWhiteSpace(inventoryItemsRequest.ModifierGroupID) ? string.Empty : inventoryItemsRequest.ModifierGroupID.TrimEnd(',');
                            mInventoryDetails.PriceTypeID = inventoryItemsRequest.PriceTypeID;
                            mInventoryDetails.IsDefaultTax = inventoryItemsRequest.IsDefaultTax;

                            // Builds TaxID from the request taxes that have a positive TaxId, in
                            // request order. Example: TaxIds 3, 0 and 7 give "3,7".
                            if (inventoryItemsRequest.ItemTax != null && inventoryItemsRequest.ItemTax.Count > 0)
                            {
                                foreach (var x in inventoryItemsRequest.ItemTax)
                                {
                                    if (x.TaxId > 0)
                                    {
                                        if (string.IsNullOrEmpty(itemTaxID))
                                        {
                                            itemTaxID += Convert.ToString(x.TaxId);
                                        }
                                        else
                                        {
                                            itemTaxID = itemTaxID + "," + Convert.ToString(x.TaxId);
                                        }
                                    }
                                }
                            }

                            mInventoryDetails.TaxID = string.IsNullOrWhiteSpace(itemTaxID) ? string.Empty : itemTaxID;
                            mInventoryDetails.ItemDesc = inventoryItemsRequest.ItemDescription;

                            // The picture arrives as base64, optionally with a PNG, JPG or JPEG
                            // data-URI prefix that is removed before decoding; input that is not
                            // valid base64 throws, ends in the catch and rolls the transaction
                            // back.
                            if (!string.IsNullOrEmpty(inventoryItemsRequest.Picture))
                            {
                                Stream stream = new MemoryStream(Convert.FromBase64String(inventoryItemsRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty)));
                                // The file is always named after the item with a .jpeg extension,
                                // whatever the source format, and is sent to
                                // S3Bucket.sendMyFileToS3 under the folder
                                // MerchantId/parentId/Items.
                                imageName = inventoryItemsRequest.ItemName + ".jpeg";
                                string str = objUserDetails.MerchantId + "/" + parentId + "/Items";
                                S3Bucket.sendMyFileToS3(stream, str, imageName);
                                mInventoryDetails.ImagePath = imageName;
                            }
                            else
                            {
                                // Without a picture a new item stores an empty ImagePath.
                                mInventoryDetails.ImagePath = string.Empty;
                            }
                            // Saved before the tax rows are written, so the new item's ItemId can
                            // be used to link them.
                            oDbContext.MobileInventoryDetails.Add(mInventoryDetails);
                            oDbContext.SaveChanges();

                            // Switches off any tax rows already linked to this ItemId before the
                            // request's taxes are added, so only rows written in this call stay
                            // active.
                            var objMobileItemTax = oDbContext.MobileItemTax.Where(x => x.ItemId == mInventoryDetails.ItemId).ToList();
                            if (objMobileItemTax != null)
                            {
                                foreach (var item in objMobileItemTax)
                                {
                                    // Each row is reloaded by its ID and saved one at a time.
                                    var ObjItemTax = oDbContext.MobileItemTax.Where(x => x.ID == item.ID).FirstOrDefault();
                                    if (ObjItemTax != null)
                                    {
                                        ObjItemTax.IsActive = false;
                                        oDbContext.SaveChanges();
                                    }

                                }
                            }
                            // Inserts a MobileItemTax row for each request tax whose ID is 0 or
                            // less; entries with a positive ID are not inserted here.
                            if (inventoryItemsRequest.ItemTax != null)
                            {
                                foreach (var x in inventoryItemsRequest.ItemTax)
                                {
                                    MobileItemTax objItemTax = new MobileItemTax();
                                    if (x.ID <= 0)
                                    {
                                        objItemTax.TaxId = x.TaxId;
                                        objItemTax.TaxName = x.TaxName;
                                        objItemTax.TaxValue = x.Percentage;
                                        objItemTax.IsActive = true;
                                        objItemTax.ItemId = mInventoryDetails.ItemId;
                                        oDbContext.MobileItemTax.Add(objItemTax);
                                        oDbContext.SaveChanges();
                                        // Copies Percentage into TaxValue on the request object,
                                        // which is then returned as the response's tax list.
                                        x.TaxValue = Convert.ToDouble(x.Percentage);
                                    }
                                }
                                // The response echoes the request's tax list, with TaxValue now
                                // filled for the newly inserted entries.
                                inventoryItemDetailResponse.ItemTax = inventoryItemsRequest.ItemTax;
                            }
                            inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("ItemAdded", lang);
                        }
                        else
                        {
                            if (inventoryItemsRequest.ProductCode != null && !string.IsNullOrEmpty(inventoryItemsRequest.ProductCode.Trim()))
                            {
                                // Update mode (true, ItemId), so the item's own current code is
                                // not counted as a duplicate.
                                exists = Convert.ToInt32(oDbContext.usp_CheckDuplicateUPCCode(inventoryItemsRequest.ProductCode, objUserDetails.UserId, Convert.ToBoolean(objUserDetails.IsSubUser), true, inventoryItemsRequest.ItemId).FirstOrDefault());
                            }
                            if (exists > 0 && !string.IsNullOrEmpty(inventoryItemsRequest.ProductCode))
                            {
                                inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                                inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("UPCCodeAlreadyExists", lang);
                                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return inventoryItemDetailResponseData;
                            }

                            // Same name rule as for adds, but the item being edited is excluded so
                            // it can keep its own name.
                            if (oDbContext.MobileInventoryDetails.Where(x => x.ItemName == inventoryItemsRequest.ItemName.Trim().ToLower() && x.CreatedBy == strUserid && x.Active == true && x.ItemId != inventoryItemsRequest.ItemId && x.IsDeleted == false).Any())
                            {
                                inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                                inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("ItemAlreadyExists", lang);
                                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return inventoryItemDetailResponseData;
                            }

                            // Loads the item only if it belongs to the owning merchant; an id
                            // belonging to another merchant's item is treated as not found.
                            mInventoryDetails = oDbContext.MobileInventoryDetails.Where(x => x.ItemId == inventoryItemsRequest.ItemId && x.CreatedBy == strUserid).FirstOrDefault();
                            if (mInventoryDetails == null)
                            {
                                // Only Status and StatusCode are set on this failure; no Message
                                // is given.
                                inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return inventoryItemDetailResponseData;
                            }
                            mInventoryDetails.ItemName = inventoryItemsRequest.ItemName;
                            // Pricing is recomputed on every save with the merchant's current
                            // discount settings, using the same rule and numbers as the add
                            // branch.
                            mInventoryDetails.Amount = Convert.ToDecimal(inventoryItemsRequest.Price > 0 ? inventoryItemsRequest.Price : 0);
                            mInventoryDetails.Discount = Convert.ToDecimal(objUserDetails.DiscountOnCash);
                            if (inventoryItemsRequest.Price > 0 && objUserDetails.DiscountOnCash != 0 && objUserDetails.IsDiscountApply == true && inventoryItemsRequest.CashDiscountEnable == true)
                            {
                                mInventoryDetails.AmountAfterDiscount = Math.Round(Convert.ToDecimal((inventoryItemsRequest.Price) + ((inventoryItemsRequest.Price * (.01)) * objUserDetails.DiscountOnCash)),2);
                            }
                            else
                                mInventoryDetails.AmountAfterDiscount = Convert.ToDecimal(inventoryItemsRequest.Price);
                            mInventoryDetails.CashDiscountEnable = inventoryItemsRequest.CashDiscountEnable;
                            mInventoryDetails.IsTaxable = inventoryItemsRequest.IsTaxable;
                            mInventoryDetails.UPCCode = inventoryItemsRequest.ProductCode;
                            mInventoryDetails.PriceType = inventoryItemsRequest.PriceType;
                            mInventoryDetails.PriceUnit = inventoryItemsRequest.PriceUnit;
                            mInventoryDetails.TaxRates = inventoryItemsRequest.TaxRates;
                            mInventoryDetails.Cost = Convert.ToDecimal(inventoryItemsRequest.Cost);
                            mInventoryDetails.Quantity = inventoryItemsRequest.Quantity ?? 0;
                            mInventoryDetails.ReOrder_Qty = inventoryItemsRequest.ReOrder_Qty ?? 0;
                            // CreatedDate and CreatedBy are left unchanged on edit; only the
                            // modification stamp moves.
                            mInventoryDetails.ModifiedDate = System.DateTime.Now;
                            mInventoryDetails.ModifiedBy = Convert.ToString(parentId);
                            mInventoryDetails.Active = inventoryItemsRequest.Active;
                            mInventoryDetails.Category = string.IsNullOrWhiteSpace(inventoryItemsRequest.Category) ? string.Empty : inventoryItemsRequest.Category.TrimEnd(',');
                            mInventoryDetails.LabelID = string.IsNullOrWhiteSpace(inventoryItemsRequest.LabelID) ? string.Empty : inventoryItemsRequest.LabelID.TrimEnd(',');
                            mInventoryDetails.ModifierGroupID = string.IsNullOrWhiteSpace(inventoryItemsRequest.ModifierGroupID) ? string.Empty : inventoryItemsRequest.ModifierGroupID.TrimEnd(',');
                            mInventoryDetails.PriceTypeID = inventoryItemsRequest.PriceTypeID;
                            mInventoryDetails.IsDefaultTax = inventoryItemsRequest.IsDefaultTax;

                            mInventoryDetails.ItemDesc = inventoryItemsRequest.ItemDescription;
                            mInventoryDetails.IsRegister = Convert.ToBoolean(inventoryItemsRequest.IsRegister);

                            // TaxID is rebuilt from scratch from the request; itemTaxID is still
                            // empty here because only one branch runs per call.
                            if (inventoryItemsRequest.ItemTax != null && inventoryItemsRequest.ItemTax.Count > 0)
                            {
                                foreach (var x in inventoryItemsRequest.ItemTax)
                                {
                                    if (x.TaxId > 0)
                                    {
                                        if (string.IsNullOrEmpty(itemTaxID))
                                        {
                                            itemTaxID += Convert.ToString(x.TaxId);
                                        }
                                        else
                                        {
                                            itemTaxID = itemTaxID + "," + Convert.ToString(x.TaxId);
                                        }
                                    }
                                }
                            }
                            mInventoryDetails.TaxID = string.IsNullOrWhiteSpace(itemTaxID) ? string.Empty : itemTaxID;

                            // Without a new picture the stored ImagePath is kept, whereas the add
                            // branch stores an empty one.
                            if (!string.IsNullOrEmpty(inventoryItemsRequest.Picture))
                            {
                                Stream stream = new MemoryStream(Convert.FromBase64String(inventoryItemsRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty)));
                                imageName = inventoryItemsRequest.ItemName + ".jpeg";
                                string destination = objUserDetails.MerchantId + "/" + parentId + "/Items";
                                S3Bucket.sendMyFileToS3(stream, destination, imageName);
                                mInventoryDetails.ImagePath = imageName;
                            }

                            // The item's changes are saved before its tax rows are reconciled.
                            oDbContext.SaveChanges();

                            // An existing tax row stays active only when the request lists a tax
                            // with the same row ID; every other row of the item is switched off.
                            // Example: stored rows 11 and 12 with request IDs 12 and 0 leave 12
                            // active, deactivate 11, and insert a new row for the 0 entry.
                            var objMobileItemTax = oDbContext.MobileItemTax.Where(x => x.ItemId == inventoryItemsRequest.ItemId).ToList();
                            if (objMobileItemTax != null)
                            {
                                foreach (var item in objMobileItemTax)
                                {
                                    var ObjItemTax = oDbContext.MobileItemTax.Where(x => x.ID == item.ID).FirstOrDefault();
                                    if (ObjItemTax != null)
                                    {
                                        // A null ItemTax list deactivates every existing row of
                                        // the item.
                                        ObjItemTax.IsActive = inventoryItemsRequest.ItemTax != null && inventoryItemsRequest.ItemTax.Any(t => t.ID == ObjItemTax.ID);
                                        oDbContext.SaveChanges();
                                    }

                                }
                            }
                            if (inventoryItemsRequest.ItemTax != null)
                            {
                                foreach (var x in inventoryItemsRequest.ItemTax)
                                {
                                    MobileItemTax objItemTax = new MobileItemTax();
                                    if (x.ID <= 0)
                                    {
                                        objItemTax.TaxId = x.TaxId;
                                        objItemTax.TaxName = x.TaxName;
                                        objItemTax.TaxValue = x.Percentage;
                                        objItemTax.IsActive = true;
                                        // New rows link to the request's ItemId, which is the id
                                        // of the item loaded above.
                                        objItemTax.ItemId = inventoryItemsRequest.ItemId;
                                        oDbContext.MobileItemTax.Add(objItemTax);
                                        oDbContext.SaveChanges();
                                        x.TaxValue = Convert.ToDouble(x.Percentage);
                                    }
                                }
                                inventoryItemDetailResponse.ItemTax = inventoryItemsRequest.ItemTax;
                            }

                            inventoryItemDetailResponseData.Message = GenericHandler.GetResourceValue("ItemUpdated", lang);
                        }

                        // Fills the response from the saved entity in both branches, so it reports
                        // stored values such as the trimmed lists and the computed
                        // AmountAfterDiscount rather than the raw request.
                        if (mInventoryDetails.ItemId != 0)
                        {
                            inventoryItemDetailResponse.ItemId = mInventoryDetails.ItemId;
                            inventoryItemDetailResponse.ItemName = mInventoryDetails.ItemName;
                            inventoryItemDetailResponse.Price = Convert.ToDouble(mInventoryDetails.Amount);

                            inventoryItemDetailResponse.AmountAfterDiscount = Convert.ToDouble(mInventoryDetails.AmountAfterDiscount);
                            inventoryItemDetailResponse.Discount = Convert.ToDouble(mInventoryDetails.Discount);
                            // A null CashDiscountEnable is reported as false.
                            inventoryItemDetailResponse.CashDiscountEnable = mInventoryDetails.CashDiscountEnable??false;

                            // These TrimEnd calls rely on both branches having set the lists to
                            // non-null strings.
                            inventoryItemDetailResponse.ModifierGroupId = mInventoryDetails.ModifierGroupID.TrimEnd(',');
                            inventoryItemDetailResponse.IsTaxable = mInventoryDetails.IsTaxable;
                            inventoryItemDetailResponse.ProductCode = mInventoryDetails.UPCCode;
                            inventoryItemDetailResponse.Category = mInventoryDetails.Category.TrimEnd(',');
                            inventoryItemDetailResponse.LabelID = mInventoryDetails.LabelID.TrimEnd(',');
                            inventoryItemDetailResponse.TaxId = mInventoryDetails.TaxID.TrimEnd(',');
                            inventoryItemDetailResponse.PriceType = mInventoryDetails.PriceType;
                            inventoryItemDetailResponse.PriceUnit = mInventoryDetails.PriceUnit;
                            inventoryItemDetailResponse.TaxRates = mInventoryDetails.TaxRates;
                            inventoryItemDetailResponse.IsRegister = mInventoryDetails.IsRegister;
                            inventoryItemDetailResponse.Cost = Convert.ToDouble(mInventoryDetails.Cost);
                            inventoryItemDetailResponse.Quantity = mInventoryDetails.Quantity ?? 0;
                            inventoryItemDetailResponse.ReOrder_Qty = mInventoryDetails.ReOrder_Qty ?? 0;
                            // Dates are sent as text produced by the default ToString of the
                            // stored values.
                            inventoryItemDetailResponse.CreatedDate = mInventoryDetails.CreatedDate.ToString();
                            inventoryItemDetailResponse.CreatedBy = mInventoryDetails.CreatedBy;
                            inventoryItemDetailResponse.ModifiedDate = mInventoryDetails.ModifiedDate.ToString();
                            inventoryItemDetailResponse.ModifiedBy = mInventoryDetails.ModifiedBy;
                            inventoryItemDetailResponse.Category = mInventoryDetails.Category.TrimEnd(',');
                            // PriceTypeID is narrowed to Int16; a value outside that range throws
                            // before the commit, so the whole save is rolled back.
                            inventoryItemDetailResponse.PriceTypeID = Convert.ToInt16(mInventoryDetails.PriceTypeID);
                            inventoryItemDetailResponse.IsDefaultTax = Convert.ToBoolean(mInventoryDetails.IsDefaultTax);
                            inventoryItemDetailResponse.ItemDescription = mInventoryDetails.ItemDesc;
                            // Every item returned by this method is flagged as an inventory item.
                            inventoryItemDetailResponse.IsInventoryItem = true;
                        }

                        // The commit comes only after the response is mapped, so every path that
                        // returns earlier or throws leaves the database unchanged.
                        dbContextTransaction.Commit();
                    }
                }
                // Success is reported only after the transaction has committed.
                inventoryItemDetailResponseData.ResponseData = inventoryItemDetailResponse;
                inventoryItemDetailResponseData.Status = GenericHandler.GetResourceValue("Success", lang);
                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }
            catch (Exception ex)
            {
                // Any exception ends here; the status text comes from MessageLog.Failed instead of
                // the localized resource, and ResponseData stays unset.
                inventoryItemDetailResponseData.Status = MessageLog.Failed.ToString();
                inventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return inventoryItemDetailResponseData;
        }

        /// <summary>
        /// Update Product code
        /// </summary>
        /// <param name="ProductCode"></param>
        /// <param name="ItemId"></param>
        /// <returns>UpdateProductCodeResponseData</returns>
        public UpdateProductCodeResponseData UpdateInventoryProductCode(string ProductCode, int ItemId)
        {
            UpdateProductCodeResponseData updateProductCodeResponseData = new UpdateProductCodeResponseData();
            MobileInventoryDetails mInventoryDetails = new MobileInventoryDetails();
            // lang is never filled from a user here, so every resource lookup in this method
            // receives this initial value.
            string lang = string.Empty;
            try
            {
                using (var oDbContext = new MobileApp_Entities())
                {
                    // The row is found by ItemId alone and the code is written as given; one
                    // SaveChanges covers the single change, so no explicit transaction is opened.
                    mInventoryDetails = oDbContext.MobileInventoryDetails.Where(x => x.ItemId == ItemId).FirstOrDefault();

                    if (mInventoryDetails != null)
                    {
                        mInventoryDetails.ItemId = ItemId;
                        mInventoryDetails.UPCCode = ProductCode;
                        oDbContext.SaveChanges();
                        // Both outcomes return inside the using block, so the final return is
                        // reached only from the catch.
                        updateProductCodeResponseData.Message = GenericHandler.GetResourceValue("ProductCodeUpdated", lang);
                        updateProductCodeResponseData.Status = GenericHandler.GetResourceValue("Success", lang);
                        updateProductCodeResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        return updateProductCodeResponseData;
                    }
                    else
                    {
                        // An unknown ItemId is reported as a failure, not as an exception.
                        updateProductCodeResponseData.Message = GenericHandler.GetResourceValue("ProductCodeNotUpdated", lang);
                        updateProductCodeResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                        updateProductCodeResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return updateProductCodeResponseData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the query or the save become a failed status and are logged.
                updateProductCodeResponseData.Status = MessageLog.Failed.ToString();
                updateProductCodeResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            return updateProductCodeResponseData;
        }

        /// <summary>
        /// Update Tip Information
        /// </summary>
        /// <param name="LoggedInUserName"></param>
        /// <param name="Tiponsubtoatal"></param>
        /// <param name="ParentUserId"></param>
        /// <returns>TipInformationResponseData</returns>
        public TipInformationResponseData TipInformation(string LoggedInUserName, bool Tiponsubtoatal, int ParentUserId)
        {
            TipInformationResponseData tipInformationResponseData = new TipInformationResponseData();
            TipAdjustment tipAdjustment = new TipAdjustment();
            string lang = string.Empty;
            try
            {
                using (var oDbContext = new MobileApp_Entities())
                {
                    // Resolves the account the same way as AddUpdateInventoryDetails, but the tip
                    // setting is then looked up by that record's own UserId, not by a parent id.
                    var objUserDetails = oDbContext.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();

                    tipAdjustment = oDbContext.TipAdjustment.Where(x => x.UserId == objUserDetails.UserId).FirstOrDefault();

                    // Only an existing TipAdjustment row is updated; when the user has none, no
                    // row is created and the call reports failure.
                    if (tipAdjustment != null)
                    {
                        tipAdjustment.TipOnSubtoatal = Tiponsubtoatal;
                        oDbContext.SaveChanges();
                        tipInformationResponseData.Message = GenericHandler.GetResourceValue("TipInformationUpdated", lang);
                        tipInformationResponseData.Status = GenericHandler.GetResourceValue("Success", lang);
                        tipInformationResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        return tipInformationResponseData;
                    }
                    else
                    {
                        tipInformationResponseData.Message = GenericHandler.GetResourceValue("TipInformationNotUpdated", lang);
                        tipInformationResponseData.Status = GenericHandler.GetResourceValue("Failed", lang);
                        tipInformationResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return tipInformationResponseData ;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookups or the save become a failed status with the status
                // text from MessageLog.Failed, and are logged.
                tipInformationResponseData.Status = MessageLog.Failed.ToString();
                tipInformationResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            // Reached only after an exception, because both branches above return.
            return tipInformationResponseData;

        }
    }
}
