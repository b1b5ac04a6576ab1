/*
 * Reads and updates inventory item data through short-lived MobileApp_Entities contexts and wraps
 * the results in response objects that carry a status, a status code and, in most cases, a
 * localized message. GetInventoryItemDetails builds one item from a stored procedure row. For each
 * row it calls GetCategories, GetModifierGroup (which in turn calls GetModifier) and GetItemTax,
 * and each of these opens its own context. The public methods catch every exception, log it
 * through ErrorLogging and return a failed response instead of throwing. The small lookup helpers
 * do not catch, so their exceptions reach the caller. The GetDeleted* helpers each return the
 * first value of their stored procedure as a string.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Copies each requested PrintQuantity into ItemPrintedQuantity on the first
        /// MobileItemsDetails row with the same ItemId. Request entries with no matching row are
        /// skipped without notice, and the response still reports success.
        /// </summary>
        public PrintedItemResponseData UpdateInvoicePrintedItemData(UpdatePrintedDataRequest objupdatePrintedDataRequest)
        {
            PrintedItemResponseData objPrintedItemResponseData = new PrintedItemResponseData();
            // Nothing assigns userLanguage in this method, so every GetResourceValue call here
            // gets this initial value.
            string userLanguage = string.Empty;
            try
            {
                using (var objUpdatePrintedItemData = new MobileApp_Entities())
                {
                    // A null or empty ItemQuantityDetails list is the only input that leads to the
                    // "not updated" failure response.
                    if (objupdatePrintedDataRequest.ItemQuantityDetails != null && objupdatePrintedDataRequest.ItemQuantityDetails.Count > 0)
                    {
                        foreach (var objItemsWithQty in objupdatePrintedDataRequest.ItemQuantityDetails)
                        {
                            var ObjInventoryDetails = objUpdatePrintedItemData.MobileItemsDetails.Where(x => x.ItemId == objItemsWithQty.ItemId).FirstOrDefault();
                            if (ObjInventoryDetails != null)
                            {
                                ObjInventoryDetails.ItemPrintedQuantity = objItemsWithQty.PrintQuantity;
                                // SaveChanges runs once per item, so each update commits on its
                                // own. If a later item throws, the earlier ones stay saved, and
                                // the catch block still returns a failed status.
                                objUpdatePrintedItemData.SaveChanges();
                            }
                        }
                        objPrintedItemResponseData.Message = GenericHandler.GetResourceValue("PrintedItemQuantityUpdated", userLanguage);
                        objPrintedItemResponseData.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                        objPrintedItemResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                        return objPrintedItemResponseData;
                    }
                    else
                    {
                        objPrintedItemResponseData.Message = GenericHandler.GetResourceValue("PrintedItemQuantityNotUpdated", userLanguage);
                        objPrintedItemResponseData.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        objPrintedItemResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;

                        return objPrintedItemResponseData;
                    }

                }
            }
            catch (Exception ex)
            {
                // The catch sets only Status and StatusCode. Message keeps its initial value, and
                // Status is the MessageLog enum name, not a localized resource.
                objPrintedItemResponseData.Status = MessageLog.Failed.ToString();
                objPrintedItemResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return objPrintedItemResponseData;

        }
        /// <summary>
        /// DateTime.ToUniversalTime returns a value whose Kind is already Utc unchanged, and it
        /// treats a value with Unspecified Kind as local time before converting.
        /// </summary>
        public DateTime SetDateTimeInUTC(DateTime localDatetime)
        {
            return localDatetime.ToUniversalTime();

        }

        /// <summary>
        /// Works like SetDateTimeInUTC in reverse: a value whose Kind is already Local comes back
        /// unchanged, and Unspecified is treated as UTC.
        /// </summary>
        public DateTime GetLocalDateTimeFromUTC(DateTime uTCDatetime)
        {
            return uTCDatetime.ToLocalTime();
        }
        /// <summary>
        /// Takes the first row from usp_GetInventoryDetailsByItemId and projects it into an
        /// InventoryItemDetailResponse. It then adds the owner's cash discount and replaces the tax
        /// list. Status is Success only when the procedure returned a row.
        /// </summary>
        public InventoryItemDetailResponseData GetInventoryItemDetails(int ItemId)
        {
            InventoryItemDetailResponseData objInventoryItemDetailResponseData = new InventoryItemDetailResponseData();
            // The BucketPath app setting is joined directly to the other parts below, so any
            // separator between it and the merchant id has to be part of the setting value itself.
            string BucketPath = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/Items";
            try
            {
                using (var incntx = new MobileApp_Entities())
                {
                    // The projection runs once per returned row, and each row calls GetCategories,
                    // GetModifierGroup and GetItemTax, each opening its own context. ImagePath is
                    // built as BucketPath + CreditMerchantID + "/" + UserId + "/Items/" + file
                    // name. For example, merchant 7, user 12 and file "a.png" give BucketPath
                    // followed by "7/12/Items/a.png". A null or empty ImagePath stays empty. Null
                    // Quantity, ReOrder_Qty and AmountAfterDiscount become 0, and a null
                    // CashDiscountEnable becomes false.
                    objInventoryItemDetailResponseData.ResponseData = incntx.usp_GetInventoryDetailsByItemId(ItemId).Select(x => new InventoryItemDetailResponse()
                    {
                        ItemId = x.ItemId,
                        ItemName = x.ItemName,
                        Price = Convert.ToDouble(x.Amount),
                        ItemDescription = x.ItemDesc,
                        ImagePath = (String.IsNullOrEmpty(x.ImagePath)) ? string.Empty : BucketPath + x.CreditMerchantID + "/" + x.UserId + subDirectory + "/" + x.ImagePath,
                        IsTaxable = Convert.ToBoolean(x.IsTaxable),
                        Quantity = ((x.Quantity) == null) ? 0 : (int)x.Quantity,
                        ReOrder_Qty = (x.ReOrder_Qty == null) ? 0 : (int)x.ReOrder_Qty,
                        ProductCode = x.UPCCode,
                        IsInventoryItem = true,
                        PriceType = x.PriceType,
                        PriceUnit = x.PriceUnit,
                        TaxRates = x.TaxRates,
                        Cost = Convert.ToDouble(x.Cost),
                        Category = x.Category,
                        categories = GetCategories(x.Category),
                        modifierGroups = GetModifierGroup(x.ModifierGroupID),
                        ModifierGroupId = x.ModifierGroupID,
                        PriceTypeID = x.PriceTypeID,
                        ModifierID = x.ModifierID,
                        ItemTax = GetItemTax(x.ItemId),
                        IsDefaultTax = x.IsDefaultTax,
                        LabelID = x.LabelID == null? null : x.LabelID    ,
                        CashDiscountEnable = (x.CashDiscountEnable == null) ? false : (bool)x.CashDiscountEnable,
                        UserId = x.UserId,
                        AmountAfterDiscount = (x.AmountAfterDiscount != null) ? Convert.ToDouble(x.AmountAfterDiscount) : 0

                    })
                   .FirstOrDefault();

                    // Runs only when the procedure returned a row. It overwrites Discount and,
                    // when possible, the ItemTax list that the projection filled in.
                    if (objInventoryItemDetailResponseData.ResponseData != null)
                    {

                        // To Get DiscountOnCash
                        if (objInventoryItemDetailResponseData.ResponseData.UserId > 0)
                        {
                            // Discount comes from the owning user's DiscountOnCash in
                            // MobileUserVerification. If that user has no row, Discount keeps
                            // whatever the projection left there.
                            var userData = incntx.MobileUserVerification.Where(x => x.UserId == objInventoryItemDetailResponseData.ResponseData.UserId).FirstOrDefault();
                            if (userData != null)
                            {
                                objInventoryItemDetailResponseData.ResponseData.Discount = Convert.ToDouble(userData.DiscountOnCash);
                            }
                        }
                        // This query uses the method's ItemId argument and the same active filter
                        // as GetItemTax. When at least one tax exists, its list replaces the
                        // GetItemTax result, so the state, reduce and municipal reordering is lost
                        // and IsActive is filled in. With no active taxes, the projected list
                        // stays as it is.
                        var ItemTaxData = incntx.MobileItemTax.Where(x => x.ItemId == ItemId && x.IsActive == true).ToList();
                        if (ItemTaxData.Count > 0)
                        {
                            var itemTax = ItemTaxData.Select(x => new ItemTax()
                            {
                                TaxId = x.TaxId.Value,
                                TaxName = x.TaxName,
                                TaxValue = Convert.ToDouble(x.TaxValue),
                                ItemId = x.ItemId.Value,
                                ID = x.ID,
                                IsActive = x.IsActive ?? false
                            }).ToList();

                            objInventoryItemDetailResponseData.ResponseData.ItemTax = itemTax;

                        }


                    }
                    // A missing row is reported only through Status and StatusCode. Message is
                    // never set in this method.
                    if (objInventoryItemDetailResponseData.ResponseData != null)
                    {
                        objInventoryItemDetailResponseData.Status = MessageLog.Success.ToString();
                        objInventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objInventoryItemDetailResponseData.Status = MessageLog.Failed.ToString();
                        objInventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                objInventoryItemDetailResponseData.Status = MessageLog.Failed.ToString();
                objInventoryItemDetailResponseData.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            return objInventoryItemDetailResponseData;
        }

        /// <summary>
        /// Marks the MobileInventoryDetails row as deleted instead of removing it, and returns a
        /// one-element list describing the deleted item. The user lookup serves only to pick the
        /// message language. The delete goes ahead even when usp_MultipleMobileMerchantIdByEmailId
        /// returns nothing for this user.
        /// </summary>
        public InventoryItemResponse DeleteInventoryItem(string LoggedInUserName, int ItemId, int ParentUserId)
        {
            InventoryItemResponse objInventoryItemResponse = new InventoryItemResponse();
            var listObjInventoryItemDetailResponse = new List<InventoryItemDetailResponse>();
            string userLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities incntx = new MobileApp_Entities())
                {
                    // The first matching row from usp_MultipleMobileMerchantIdByEmailId gives the
                    // user id and sub-user flag, and GetUserLanguage resolves the language from
                    // these. With no row, userLanguage keeps its initial value.
                    var result = incntx.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(result, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(result.UserId), Convert.ToBoolean(result.IsSubUser));
                    }
                    // The row is looked up by ItemId alone, so an item that IsDeleted already
                    // marks gets marked again and reported as deleted again.
                    var DeleteInventory = incntx.MobileInventoryDetails.Where(x => x.ItemId == ItemId).FirstOrDefault();
                    if (!object.Equals(DeleteInventory, null))
                    {
                        DeleteInventory.IsDeleted = true;
                        DeleteInventory.ModifiedBy = LoggedInUserName;
                        DeleteInventory.ModifiedDate = System.DateTime.Now;
                        // The soft delete is saved before the categories are touched, so it stays
                        // in place even if a later category update throws.
                        incntx.SaveChanges();

                        // Category holds a comma-separated list of category ids. For example,
                        // "3,5" refreshes ModifiedDate on categories 3 and 5, one SaveChanges
                        // each. An entry that does not parse leaves categoryID at 0 and is looked
                        // up as id 0. Ids with no category are skipped.
                        if (!string.IsNullOrEmpty(DeleteInventory.Category))
                        {
                            string[] categories = DeleteInventory.Category.Split(',');
                            if (categories.Length > 0)
                            {
                                for (int i = 0; i < categories.Length; i++)
                                {
                                    int categoryID = 0;
                                    int.TryParse(categories[i], out categoryID);
                                    var objInventoryCategoryDetails = incntx.MobileCategory.Find(categoryID);
                                    if (objInventoryCategoryDetails != null)
                                    {
                                        objInventoryCategoryDetails.ModifiedDate = System.DateTime.Now;
                                        incntx.SaveChanges();
                                    }
                                }
                            }
                        }

                        listObjInventoryItemDetailResponse.Add(new InventoryItemDetailResponse()
                        {
                            ItemId = ItemId,
                            IsDeleted = true,
                            ItemName = DeleteInventory.ItemName,
                            Quantity = DeleteInventory.Quantity,
                            ReOrder_Qty = DeleteInventory.ReOrder_Qty,
                            Discount = Convert.ToDouble(DeleteInventory.Discount),
                            AmountAfterDiscount = Convert.ToDouble(DeleteInventory.AmountAfterDiscount),
                            IsTaxable = DeleteInventory.IsTaxable
                        });
                        if (listObjInventoryItemDetailResponse != null)
                        {
                            objInventoryItemResponse.ResponseData = listObjInventoryItemDetailResponse;
                        }
                        objInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemDeleted", userLanguage);
                        objInventoryItemResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                        objInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objInventoryItemResponse.Message = GenericHandler.GetResourceValue("DataNotFound", userLanguage);
                        objInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        objInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }

                }

            }
            catch (Exception ex)
            {
                // Unlike the other methods' catch blocks, this one also sets a localized message,
                // using whatever userLanguage held when the exception occurred.
                objInventoryItemResponse.Message = GenericHandler.GetResourceValue("DataNotFound", userLanguage);
                objInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                objInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            return objInventoryItemResponse;

        }

        /// <summary>
        /// Turns a comma-separated id string into Category objects, keeping the order of the
        /// string. Ids that do not parse are tried as 0, and missing or inactive categories are
        /// left out. For example, "3,x,5" with 5 inactive gives only category 3. A null or empty
        /// string returns an empty list without opening a context.
        /// </summary>
        public List<Category> GetCategories(string CategoryID)
        {
            List<Category> objCategory = new List<Category>();

            if (!string.IsNullOrEmpty(CategoryID))
            {
                string[] categories = CategoryID.Split(',');
                using (var db = new MobileApp_Entities())
                {
                    for (int i = 0; i < categories.Length; i++)
                    {
                        int categoryID = 0;
                        // int.TryParse with default options accepts leading and trailing
                        // whitespace, so "3, 5" yields 3 and 5.
                        int.TryParse(categories[i], out categoryID);
                        // DbSet.Find checks entities this context already tracks before it
                        // queries, so a repeated id in the string is read from the database only
                        // once.
                        var category = db.MobileCategory.Find(categoryID);
                        if (category != null && category.IsActive )
                        {
                            objCategory.Add(new Model.Category()
                            {
                                ID = Convert.ToInt32(category.ID),
                                CategoryName = category.CategoryName,
                                IsActive = category.IsActive,
                                CreatedBy = category.CreatedBy,
                                CreatedDate = Convert.ToString(category.CreatedDate),
                                ModifiedBy = category.ModifiedBy,
                                ModifiedDate = Convert.ToString(category.ModifiedDate)
                            });
                        }
                    }
                }
            }
            return objCategory;
        }

        /// <summary>
        /// Resolves a comma-separated list of modifier group ids in the same way as GetCategories.
        /// It adds each active group with its active modifiers, and a null Maximum or Minimum
        /// becomes 0.
        /// </summary>
        public List<ModifierGroup> GetModifierGroup(string ModifierGroupID)
        {
            List<ModifierGroup> objListModifierGroup = new List<ModifierGroup>();
            if (!string.IsNullOrEmpty(ModifierGroupID))
            {
                string[] modifierGroups = ModifierGroupID.Split(',');
                using (var db = new MobileApp_Entities())
                {
                    for (int i = 0; i < modifierGroups.Length; i++)
                    {
                        int modiferGroupID = 0;
                        int.TryParse(modifierGroups[i], out modiferGroupID);

                        var modifiergroup = db.MobileModifierGroup.Find(modiferGroupID);
                        if (modifiergroup != null && modifiergroup.IsActive)
                        {
                            objListModifierGroup.Add(
                                new ModifierGroup()
                                {
                                    id = Convert.ToInt32(modifiergroup.ID),
                                    ModifierGroupName = modifiergroup.ModifierGroup,
                                    IsActive = modifiergroup.IsActive,
                                    CreatedBy = modifiergroup.CreatedBy,
                                    CreatedDate = Convert.ToString(modifiergroup.CreatedDate),
                                    Maximum = (modifiergroup.Maximum == null) ? 0 : modifiergroup.Maximum,
                                    Minimum = (modifiergroup.Minimum == null) ? 0 : modifiergroup.Minimum,
                                    ModifiedBy = modifiergroup.ModifiedBy,
                                    ModifiedDate = Convert.ToString(modifiergroup.ModifiedDate),

                                    modifiers = (modifiergroup.ID == 0) ? null : GetModifier(Convert.ToInt32(modifiergroup.ID))
                                }
                                );
                        }
                    }
                }
            }


            return objListModifierGroup;
        }
        /// <summary>
        /// Resolves a comma-separated list of modifier ids into active ModifierRequest objects,
        /// skipping ids that are missing or inactive. Unlike GetModifier, it does not fill in Price
        /// or ModifierGroupID.
        /// </summary>
        public List<ModifierRequest> GetModifiers(string ModifierID)
        {
            List<ModifierRequest> objListModifiers = new List<ModifierRequest>();
            if (!string.IsNullOrEmpty(ModifierID))
            {
                string[] modifiers = ModifierID.Split(',');
                using (var db = new MobileApp_Entities())
                {
                    for (int i = 0; i < modifiers.Length; i++)
                    {
                        int modifierID = 0;
                        int.TryParse(modifiers[i], out modifierID);

                        var modifier = db.MobileModifier.Find(modifierID);
                        if (modifier != null && modifier.IsActive)
                        {
                            objListModifiers.Add(
                                new ModifierRequest()
                                {
                                    ModifierID = Convert.ToInt32(modifier.ID),
                                    ModifierName = modifier.Modifier,
                                    IsActive = modifier.IsActive,
                                    CreatedBy = modifier.CreatedBy,
                                    CreatedDate = Convert.ToString(modifier.CreatedDate),
                                    ModifiedBy = modifier.ModifiedBy,
                                    ModifiedDate = Convert.ToString(modifier.ModifiedDate)
                                }
                                );
                        }
                    }
                }
            }


            return objListModifiers;
        }

        /// <summary>
        /// Returns every active modifier in one group, filtered in the database by ModifierGroupID
        /// and by IsActive in memory. ModifierGroupID.Value cannot fail here, because a row with a
        /// null group id never equals the int argument.
        /// </summary>
        public List<ModifierRequest> GetModifier(int ModifierGroupID)
        {
            List<ModifierRequest> modifierlist = new List<ModifierRequest>();
            using (var db = new MobileApp_Entities())
            {


                foreach (var modifierr in db.MobileModifier.Where(x => x.ModifierGroupID == ModifierGroupID).ToList())
                {
                    if (modifierr != null && modifierr.IsActive)
                        modifierlist.Add(
                            new ModifierRequest()
                            {
                                ModifierID = Convert.ToInt32(modifierr.ID),
                                ModifierName = modifierr.Modifier,
                                Price = Convert.ToDouble(modifierr.Price),
                                IsActive = modifierr.IsActive,
                                CreatedBy = modifierr.CreatedBy,
                                CreatedDate = Convert.ToString(modifierr.CreatedDate),
                                ModifiedBy = modifierr.ModifiedBy,
                                ModifiedDate = Convert.ToString(modifierr.ModifiedDate),
                                ModifierGroupID = modifierr.ModifierGroupID.Value,
                            }
                     );
                }
            }
            return modifierlist;
        }
        /// <summary>
        /// Loads the item's active taxes and then reorders three kinds by name prefix, compared in
        /// lower case and using only the first match of each. A "state" tax goes to the front. A
        /// "reduce" tax is removed and then goes back at index 1 if one tax remains, or at index 0
        /// otherwise. A "municipal" tax is removed and then goes back at the end if one or two
        /// taxes remain, or at the front otherwise.
        /// </summary>
        public List<ItemTax> GetItemTax(int ItemId)
        {
            List<ItemTax> objItemTax = new List<ItemTax>();
            using (var db = new MobileApp_Entities())
            {


                var itemTax = db.MobileItemTax.Where(x => x.ItemId == ItemId && x.IsActive == true).ToList();
                // ToList never returns null, so this block always runs, and an item with no taxes
                // gives an empty list.
                if (itemTax != null)
                {
                    foreach (var item in itemTax)
                    {
                        objItemTax.Add(
                            new ItemTax()
                            {
                                ID = item.ID,
                                TaxId = item.TaxId.Value,
                                TaxName = item.TaxName,
                                TaxValue = Convert.ToDouble(item.TaxValue),
                                ItemId = item.ItemId.Value
                            }
                     );
                    }
                    // If a State tax exists, then it should appear first in the list.
                    var stateTax = objItemTax.Where(x => x.TaxName.ToLower().StartsWith("state")).FirstOrDefault();
                    if (stateTax != null && stateTax.TaxName != null)
                    {
                        objItemTax.Remove(stateTax);
                        objItemTax.Insert(0, stateTax);
                    }
                    // Trace for [Other, State, Reduce]: the state step gives [State, Other,
                    // Reduce]. Removing Reduce leaves two entries, so it is inserted at 0, giving
                    // [Reduce, State, Other].
                    var rTax = objItemTax.Where(x => x.TaxName.ToLower().StartsWith("reduce")).FirstOrDefault();
                    if (rTax != null && rTax.TaxName != null)
                    {
                        objItemTax.Remove(rTax);
                        if (objItemTax.Count == 1)
                        {
                            objItemTax.Insert(1, rTax);
                        }
                        else
                        {
                            objItemTax.Insert(0, rTax);
                        }
                    }
                    // Trace for [State, Reduce, Municipal]: the reduce step gives [Reduce, State,
                    // Municipal]. Removing Municipal leaves two entries, so it is inserted at
                    // index 2, giving [Reduce, State, Municipal]. With three or more others left,
                    // it is inserted at index 0 instead.
                    var muTax = objItemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal")).FirstOrDefault();
                    // If a Muncipal tax exists, then it should appear in the last in the list.
                    if (muTax != null && muTax.TaxName != null)
                    {
                        objItemTax.Remove(muTax);
                        if (objItemTax.Count == 2)
                        {
                            objItemTax.Insert(2, muTax);
                        }
                        else if (objItemTax.Count == 1)
                        {
                            objItemTax.Insert(1, muTax);
                        }
                        else
                        {
                            objItemTax.Insert(0, muTax);
                        }
                    }
                }
            }
            return objItemTax;
        }

        /// <summary>
        /// Checks the caller through usp_MultipleMobileMerchantIdByEmailId and returns every active
        /// price type. The list is not filtered by user. If the user has no row, the response is
        /// failed with an "invalidUser" message.
        /// </summary>
        public PriceTypeResponse GetActivePriceType(string LoggedInUserName, int ParentUserId)
        {
            PriceTypeResponse objPriceTypeResponse = new PriceTypeResponse();
            string userLanguage = string.Empty;
            try
            {
                using (var objMobilePriceType = new MobileApp_Entities())
                {
                    var result = objMobilePriceType.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(result, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(result.UserId), Convert.ToBoolean(result.IsSubUser));
                        // ToList runs before Select, so the projection happens in memory and
                        // Convert.ToString on the dates runs as ordinary .NET code rather than
                        // being translated into the database query.
                        var retPriceTypeList = objMobilePriceType.MobilePriceType.Where(x => x.IsActive == true).ToList().Select(obj => new PriceTypeDetails()
                        {
                            PriceTypeID = obj.PriceTypeID,
                            PriceType = obj.PriceType,
                            IsActive = obj.IsActive,
                            CreatedBy = obj.CreatedBy,
                            CreatedDate = Convert.ToString(obj.CreatedDate),
                            ModifiedBy = obj.ModifiedBy,
                            ModifiedDate = Convert.ToString(obj.ModifiedDate)

                        });
                        objPriceTypeResponse.ResponseData = retPriceTypeList.ToList<PriceTypeDetails>();

                        objPriceTypeResponse.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                        objPriceTypeResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                        objPriceTypeResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        objPriceTypeResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        objPriceTypeResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        objPriceTypeResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other catch blocks, only Status and StatusCode change here, and Status
                // holds the MessageLog enum name.
                objPriceTypeResponse.Status = MessageLog.Failed.ToString();
                objPriceTypeResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return objPriceTypeResponse;
        }
        /// <summary>
        /// Returns the first value of usp_GetDeleteCategoryID as a string, using a context that is
        /// disposed before returning.
        /// </summary>
        public string GetDeletedCategory()
        {
            string CategoryId = "";
            using (var objMobilePriceType = new MobileApp_Entities())
            {
                CategoryId = objMobilePriceType.usp_GetDeleteCategoryID().FirstOrDefault().ToString();
            }
            return CategoryId;
        }
        /// <summary>
        /// Returns the first value of usp_GetDeletedModiferGroupID as a string, in the same way as
        /// GetDeletedCategory.
        /// </summary>
        public string GetDeletedModiferGroupID()
        {
            string ModiferGroupId = "";
            using (var objMobilePriceType = new MobileApp_Entities())
            {
                ModiferGroupId = objMobilePriceType.usp_GetDeletedModiferGroupID().FirstOrDefault().ToString();
            }
            return ModiferGroupId;
        }
        /// <summary>
        /// Returns the first value of usp_GetDeletedModiferID as a string, in the same way as
        /// GetDeletedCategory.
        /// </summary>
        public string GetDeletedModiferID()
        {
            string ModifierId = "";
            using (var objMobilePriceType = new MobileApp_Entities())
            {
                ModifierId = objMobilePriceType.usp_GetDeletedModiferID().FirstOrDefault().ToString();
            }
            return ModifierId;
        }

        /// <summary>
        /// Returns the first value of usp_GetDeletedItemID as a string, in the same way as
        /// GetDeletedCategory.
        /// </summary>
        public string GetDeletedItemID()
        {
            string ItemId = "";
            using (var objMobilePriceType = new MobileApp_Entities())
            {
                ItemId = objMobilePriceType.usp_GetDeletedItemID().FirstOrDefault().ToString();
            }
            return ItemId;
        }
    }
}
