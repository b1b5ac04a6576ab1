/*
 * Reads a merchant's inventory items and the inventory category list through Entity Framework
 * stored-procedure calls and maps the rows into mobile response objects. Each item method first
 * looks up the logged-in user with usp_MultipleMobileMerchantIdByEmailId. It takes that user's
 * preferred language for the localized status text, and it switches a sub-user to its parent
 * account id so that items are read for the owning account. The item list and item data methods
 * also load that account's cash discount, copy it onto each item, and build image paths from the
 * BucketPath app setting. Every method catches any exception, logs it, and returns a failed
 * response instead of throwing.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Configuration;
using System.Data.Entity.Core.Objects;
using System.Linq;

namespace MobileApp.DAL
{
    /// <summary>
    /// This class defines all the common methods.
    /// </summary>
    public partial class DLDetails
    {
        /// <summary>
        /// Returns every inventory item of the owning account, with categories, modifier groups and
        /// item taxes resolved for each row. On success it also adds the deleted category, modifier
        /// group, modifier and item id lists. An empty result and a thrown exception both end as a
        /// Failed status with the ItemNotFound message, but only the exception is logged.
        /// </summary>
        public InventoryItemResponse GetInventoryItemList(GetInventoryItemRequest getInventoryItemRequest)
        {
            InventoryItemResponse getInventoryItemResponse = new InventoryItemResponse();
            string preferedLanguage = string.Empty;
            // BucketPath is the base of every ImagePath built below. A missing setting gives null,
            // which string concatenation treats as empty, so the paths would then start at the
            // merchant id.
            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/Items";
            GetCashDiscount discount = new GetCashDiscount();
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // Looks up the logged-in user by name within the given parent; when the
                    // procedure returns several rows, only the first is used.
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserdetails = entities.usp_MultipleMobileMerchantIdByEmailId(getInventoryItemRequest.LoggedInUserName, getInventoryItemRequest.ParentUserId).FirstOrDefault();
                    // When no user row is found, preferedLanguage stays an empty string, and every
                    // resource lookup below is made with that value.
                    if (!object.Equals(objUserdetails, null))
                    {
                        preferedLanguage = GetUserLanguage(Convert.ToInt32(objUserdetails.UserId), Convert.ToBoolean(objUserdetails.IsSubUser));
                    }
                    // A sub-user reads its parent's inventory, so UserId is the owning account.
                    // For example, a sub-user with UserId 12 and Parent_UserId 5 reads the items
                    // of account 5, while a main user with UserId 5 reads its own items.
                    int UserId = objUserdetails.IsSubUser.Value ? objUserdetails.Parent_UserId.Value : objUserdetails.UserId.Value;
                    // The discount found for the owning account overwrites DiscountOnCash on the
                    // user row, and that value is then copied into the Discount of every item
                    // below. When the call returns null, the row keeps the value the lookup
                    // procedure returned.
                    discount = GetCashDiscountDetails(UserId, entities);
                    if (discount != null)
                    {
                        objUserdetails.DiscountOnCash = Convert.ToDouble(discount.DiscountOnCash);
                        objUserdetails.IsDiscountApply = discount.ISDiscountApply;
                    }
                    DateTime? startTime = new DateTime();
                    // A blank StartDateTime sends null to the procedure. Any other text is parsed
                    // by Convert.ToDateTime using the current culture, and text it cannot parse
                    // throws into the catch below, which gives a Failed response.
                    if (string.IsNullOrWhiteSpace(getInventoryItemRequest.StartDateTime))
                    {
                        startTime = null;
                    }
                    else
                    {
                        startTime = Convert.ToDateTime(getInventoryItemRequest.StartDateTime);
                    }
                    // Null UPCCode and ItemName filters are sent as empty strings, and the fifth
                    // argument is always empty. Each row calls GetCategories, GetModifierGroup and
                    // GetItemTax as it is mapped, so the number of calls grows with the item
                    // count. A missing CreatedDate is shown as the current time, and null
                    // Quantity, ReOrder_Qty and CashDiscountEnable become 0, 0 and false.
                    // ImagePath is bucketPath, merchant id, "/", owner id, "/Items/" and the file
                    // name; for example, merchant M, owner 5 and file a.jpg give bucketPath +
                    // "M/5/Items/a.jpg".
                    getInventoryItemResponse.ResponseData = entities.usp_MobileInventoryDetails(startTime, UserId, getInventoryItemRequest.UPCCode == null ? "" : getInventoryItemRequest.UPCCode, getInventoryItemRequest.ItemName == null ? "" : getInventoryItemRequest.ItemName, "").Select(x => new InventoryItemDetailResponse()
                    {
                        ItemId = x.ItemId == 0 ? 0 : x.ItemId,
                        CloverID=x.CloverID,
                        ItemName = x.ItemName,
                        ItemDescription = x.ItemDesc,
                        Price = Convert.ToDouble(x.Amount),
                        Discount = objUserdetails.DiscountOnCash,
                        Picture = string.Empty,
                        ImagePath = bucketPath + objUserdetails.MerchantId + "/" + UserId + subDirectory + "/" + x.ImagePath,
                        CreatedBy = x.CreatedBy,
                        CreatedDate = (x.CreatedDate ?? DateTime.Now).ToString(),
                        ModifiedBy = x.ModifiedBy,
                        ModifiedDate = x.ModifiedDate.ToString(),
                        ProductCode = x.UPCCode,
                        IsTaxable = Convert.ToBoolean(x.IsTaxable),
                        IsInventoryItem = true,
                        PriceType = x.PriceType,
                        PriceUnit = x.PriceUnit,
                        TaxRates=x.TaxRates,
                        Cost = Convert.ToDouble(x.Cost),
                        Quantity = Convert.ToInt32(x.Quantity == null ? 0 : x.Quantity),
                        ReOrder_Qty = Convert.ToInt32(x.ReOrder_Qty == null ? 0 : x.ReOrder_Qty),
                        IsDeleted=x.IsDeleted,
                        Category=x.Category == null ? null : x.Category,
                        categories=GetCategories(x.Category),
						ModifierGroupId = x.ModifierGroupID == null ? null : x.ModifierGroupID,
                        modifierGroups = GetModifierGroup(x.ModifierGroupID),
                        ItemTax =GetItemTax(x.ItemId),
                        IsDefaultTax = x.IsDefaultTax,
                        AmountAfterDiscount=Convert.ToDouble(x.AmountAfterDiscount),
                        CashDiscountEnable = x.CashDiscountEnable == null ? false : (bool)x.CashDiscountEnable,
                    }).ToList();

                    // The deleted-id lists are added only when at least one item was found. They
                    // come from separate calls that take no UserId argument here.
                    if (!object.Equals(getInventoryItemResponse.ResponseData, null) && getInventoryItemResponse.ResponseData.Count > 0)
                    {
                        getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Success", preferedLanguage);
                        getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        getInventoryItemResponse.DeletedCategory = GetDeletedCategory();
                        getInventoryItemResponse.DeletedModifierGroupID = GetDeletedModiferGroupID();
                        getInventoryItemResponse.DeletedModifierID = GetDeletedModiferID();
                        getInventoryItemResponse.DeletedItemID = GetDeletedItemID();
                    }
                    else
                    {
                        getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                        getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                        getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }

            }
            catch (Exception ex)
            {
                getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // Only this path logs. Its localized text uses whatever language was resolved
                // before the failure, or the empty string if the failure came before the user
                // lookup finished.
                ErrorLogging.LogError(ex);

            }
            return getInventoryItemResponse;
        }
        /// <summary>
        /// Returns the account's inventory items, carrying category, label, modifier group and tax
        /// as ids rather than resolved objects, and can return one page at a time. When IsPageSetUp
        /// is set, RowCount is the page size and PacketCount is the zero-based page number. The
        /// response then reports the next page number, the page size, and whether more rows may
        /// follow.
        /// </summary>
        public InventoryItemDataResponse GetInventoryItemData(GetInventoryItemRequest getInventoryItemRequest)
        {
            InventoryItemDataResponse getInventoryItemResponse = new InventoryItemDataResponse();
            string preferedLanguage = string.Empty;
            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/Items";
            bool isDataLeft = false;
            int rowCount = 0;
            int packetCount = 0;
            int skipRowCount = 0;
            int totalRows = 0;
            GetCashDiscount discount = new GetCashDiscount();

            // A RowCount of zero or less leaves totalRows at 0. These conversions run before the
            // try block, so a value that Convert.ToInt32 cannot convert throws to the caller
            // instead of producing a Failed response.
            if (Convert.ToInt32(getInventoryItemRequest.RowCount) > 0)
            {
                totalRows = Convert.ToInt32(getInventoryItemRequest.RowCount);
            }
            if (Convert.ToInt32(getInventoryItemRequest.PacketCount) > 0)
            {
                // The rows to skip are the page size times the page number; for example, RowCount
                // 20 and PacketCount 2 skip 40 rows. When PacketCount is zero or less, nothing is
                // skipped.
                skipRowCount = totalRows * Convert.ToInt32(getInventoryItemRequest.PacketCount);
            }
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserdetails = entities.usp_MultipleMobileMerchantIdByEmailId(getInventoryItemRequest.LoggedInUserName, getInventoryItemRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserdetails, null))
                    {
                        preferedLanguage = GetUserLanguage(Convert.ToInt32(objUserdetails.UserId), Convert.ToBoolean(objUserdetails.IsSubUser));
                    }
                    // The same owner-id and cash-discount steps as in GetInventoryItemList follow.
                    int UserId = objUserdetails.IsSubUser.Value ? objUserdetails.Parent_UserId.Value : objUserdetails.UserId.Value;
                    discount = GetCashDiscountDetails(UserId, entities);
                    if (discount != null)
                    {
                        objUserdetails.DiscountOnCash = Convert.ToDouble(discount.DiscountOnCash);
                        objUserdetails.IsDiscountApply = discount.ISDiscountApply;
                    }
                    DateTime? startTime = new DateTime();
                    if (string.IsNullOrWhiteSpace(getInventoryItemRequest.StartDateTime))
                    {
                        startTime = null;
                    }
                    else
                    {
                        startTime = Convert.ToDateTime(getInventoryItemRequest.StartDateTime);
                    }
                    // The full result is materialized here and paging is done in memory below, so
                    // the procedure returns every matching row on each page request.
                    var inventoryItem = entities.usp_MobileInventoryDetails(startTime, UserId, getInventoryItemRequest.UPCCode == null ? "" : getInventoryItemRequest.UPCCode, getInventoryItemRequest.ItemName == null ? "" : getInventoryItemRequest.ItemName, "").ToList();
                    // When no rows are returned, the method returns at once with ItemNotFound,
                    // whether or not paging was requested.
                    if (inventoryItem != null && inventoryItem.Count > 0)
                    {
                        if (getInventoryItemRequest.IsPageSetUp)
                        {
                            // With a page size set, at most totalRows rows are kept after the
                            // skip. When totalRows is 0, skipRowCount is also 0, and Take(1) keeps
                            // only the first row.
                            if (totalRows != 0)
                            {
                                inventoryItem = inventoryItem.Skip(skipRowCount).Take(totalRows).ToList();
                            }
                            else
                            {
                                inventoryItem = inventoryItem.Skip(skipRowCount).Take(totalRows + 1).ToList();
                            }
                            // A full page is treated as a sign that more rows may follow, so
                            // isDataLeft is true even when the page ends exactly at the last row.
                            // For example, 40 items with page size 20 and page 1 give 20 rows and
                            // isDataLeft true, and a later request for page 2 gets no rows.
                            if (inventoryItem.Count == totalRows)
                            {
                                isDataLeft = true;
                            }
                            // On a full page, the response carries the same page size and the next
                            // page number; for example, skip 40 with size 20 gives 40/20+1 = 3. On
                            // a short page both values become 0, because rowCount stays 0.
                            int pagesize = isDataLeft ? totalRows : rowCount;
                            int packetsize = isDataLeft ? (skipRowCount / totalRows) + 1 : 0;
                            // This is the same mapping as the list method, except that LabelID,
                            // TaxId and IsRegister are added, the related data stays as ids with
                            // no per-row lookups, and a null AmountAfterDiscount becomes 0.
                            getInventoryItemResponse.ResponseData = inventoryItem.Select(x => new InventoryItemDetailDataResponse()
                            {
                                ItemId = x.ItemId == 0 ? 0 : x.ItemId,
                                CloverID = x.CloverID,
                                ItemName = x.ItemName,
                                ItemDescription = x.ItemDesc,
                                Price = Convert.ToDouble(x.Amount),
                                Discount = objUserdetails.DiscountOnCash,
                                Picture = string.Empty,
                                ImagePath = bucketPath + objUserdetails.MerchantId + "/" + UserId + subDirectory + "/" + x.ImagePath,
                                CreatedBy = x.CreatedBy,
                                CreatedDate = (x.CreatedDate ?? DateTime.Now).ToString(),
                                ModifiedBy = x.ModifiedBy,
                                ModifiedDate = x.ModifiedDate.ToString(),
                                ProductCode = x.UPCCode,
                                IsTaxable = Convert.ToBoolean(x.IsTaxable),
                                IsInventoryItem = true,
                                PriceType = x.PriceType,
                                PriceUnit = x.PriceUnit,
                                TaxRates = x.TaxRates,
                                Cost = Convert.ToDouble(x.Cost),
                                Quantity = Convert.ToInt32(x.Quantity == null ? 0 : x.Quantity),
                                ReOrder_Qty = Convert.ToInt32(x.ReOrder_Qty == null ? 0 : x.ReOrder_Qty),
                                IsDeleted = x.IsDeleted,
                                Category = x.Category == null ? null : x.Category,
                                LabelID = x.LabelID == null ? null : x.LabelID,
                                ModifierGroupId = x.ModifierGroupID == null ? null : x.ModifierGroupID,
                                IsDefaultTax = x.IsDefaultTax,
                                TaxId = x.TaxId == null ? null : x.TaxId,
                                IsRegister = Convert.ToBoolean(x.IsRegister),
                                AmountAfterDiscount = Convert.ToDouble(x.AmountAfterDiscount == null ? 0 : x.AmountAfterDiscount),
                                CashDiscountEnable=x.CashDiscountEnable== null ? false : (bool)x.CashDiscountEnable,
                            }).ToList();
                            // A page past the end of the list has no rows and gets a Failed status
                            // with the SaleNotFound message. Success in this branch reports
                            // MessageLog.Success as text, not as a localized resource.
                            if (getInventoryItemResponse.ResponseData.Count > 0)
                            {
                                getInventoryItemResponse.PacketCount = packetsize;
                                getInventoryItemResponse.RowCount = pagesize;
                                getInventoryItemResponse.IsDataLeft = isDataLeft;
                                getInventoryItemResponse.Status = MessageLog.Success.ToString();
                                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                return getInventoryItemResponse;
                            }
                            else
                            {
                                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                getInventoryItemResponse.Message = GenericHandler.GetResourceValue("SaleNotFound", preferedLanguage);
                                return getInventoryItemResponse;
                            }
                        }
                        else
                        {
                            // Without paging, every row is mapped with the same fields as the
                            // paged branch, and no page values are set on the response.
                            getInventoryItemResponse.ResponseData = inventoryItem.Select(x => new InventoryItemDetailDataResponse()
                            {
                                ItemId = x.ItemId == 0 ? 0 : x.ItemId,
                                CloverID = x.CloverID,
                                ItemName = x.ItemName,
                                ItemDescription = x.ItemDesc,
                                Price = Convert.ToDouble(x.Amount),
                                Discount = objUserdetails.DiscountOnCash,
                                Picture = string.Empty,
                                ImagePath = bucketPath + objUserdetails.MerchantId + "/" + UserId + subDirectory + "/" + x.ImagePath,
                                CreatedBy = x.CreatedBy,
                                CreatedDate = (x.CreatedDate ?? DateTime.Now).ToString(),
                                ModifiedBy = x.ModifiedBy,
                                ModifiedDate = x.ModifiedDate.ToString(),
                                ProductCode = x.UPCCode,
                                IsTaxable = Convert.ToBoolean(x.IsTaxable),
                                IsInventoryItem = true,
                                PriceType = x.PriceType,
                                PriceUnit = x.PriceUnit,
                                TaxRates = x.TaxRates,
                                Cost = Convert.ToDouble(x.Cost),
                                Quantity = Convert.ToInt32(x.Quantity == null ? 0 : x.Quantity),
                                ReOrder_Qty = Convert.ToInt32(x.ReOrder_Qty == null ? 0 : x.ReOrder_Qty),
                                IsDeleted = x.IsDeleted,
                                Category = x.Category == null ? null : x.Category,
                                LabelID = x.LabelID == null ? null : x.LabelID,
                                ModifierGroupId = x.ModifierGroupID == null ? null : x.ModifierGroupID,
                                IsDefaultTax = x.IsDefaultTax,
                                TaxId = x.TaxId == null ? null : x.TaxId,
                                IsRegister = Convert.ToBoolean(x.IsRegister),
                                AmountAfterDiscount = Convert.ToDouble(x.AmountAfterDiscount == null ? 0 : x.AmountAfterDiscount),
                                CashDiscountEnable = x.CashDiscountEnable == null ? false : (bool)x.CashDiscountEnable,
                            }).ToList();

                            // The status here is localized through the user's language, unlike the
                            // paged success above.
                            if (!object.Equals(getInventoryItemResponse.ResponseData, null) && getInventoryItemResponse.ResponseData.Count > 0)
                            {
                                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Success", preferedLanguage);
                                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }

                    }
                    else
                    {
                        getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                        getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                        getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return getInventoryItemResponse;
                    }
                }

            }
            catch (Exception ex)
            {
                getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // The exception is logged and a Failed response is returned in place of
                // rethrowing.
                ErrorLogging.LogError(ex);

            }
            return getInventoryItemResponse;
        }
        /// <summary>
        /// Returns one page of items as sorted, filtered and offset by sp_GetMobileInventoryList,
        /// which receives the display length, start, sort column, sort direction and search text
        /// unchanged. Only the id, name, description, price, product code, row number and total
        /// count are mapped. Like the other item methods, it reads the owning account's items.
        /// </summary>
        public InventoryItemResponse FilterInventoryItemList(int ParentUserId, string LoggedInUserName, int DisplayLength, int DisplayStart, int SortCol, string SortDir, string Search)
        {
            InventoryItemResponse getInventoryItemResponse = new InventoryItemResponse();
            string preferedLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserdetails = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserdetails, null))
                    {
                        preferedLanguage = GetUserLanguage(Convert.ToInt32(objUserdetails.UserId), Convert.ToBoolean(objUserdetails.IsSubUser));
                    }
                    int UserId = objUserdetails.IsSubUser.Value ? objUserdetails.Parent_UserId.Value : objUserdetails.UserId.Value;
                    // Null RowNum and TotalCount become 0. The TotalCount of each row is copied
                    // onto its item, so every item carries the procedure's total.
                    getInventoryItemResponse.ResponseData = entities.sp_GetMobileInventoryList(UserId, DisplayLength, DisplayStart, SortCol, SortDir, Search).Select(x => new InventoryItemDetailResponse()
                    {
                        ItemId = x.ItemId,
                        ItemName = x.ItemName,
                        ItemDescription = x.ItemDesc,
                        Price = Convert.ToDouble(x.Amount),
                        ProductCode = x.UPCCode,
                        RowNum = Convert.ToInt32(x.RowNum == null ? 0 : x.RowNum),
                        TotalCount = x.TotalCount == null ? 0 : (int)x.TotalCount
                    }).ToList();

                    if (!object.Equals(getInventoryItemResponse.ResponseData, null) && getInventoryItemResponse.ResponseData.Count > 0)
                    {
                        getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Success", preferedLanguage);
                        getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        // These are the same deleted-id lists as in GetInventoryItemList, added
                        // only when the page has rows.
                        getInventoryItemResponse.DeletedCategory = GetDeletedCategory();
                        getInventoryItemResponse.DeletedModifierGroupID = GetDeletedModiferGroupID();
                        getInventoryItemResponse.DeletedModifierID = GetDeletedModiferID();
                        getInventoryItemResponse.DeletedItemID = GetDeletedItemID();
                    }
                    else
                    {
                        getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                        getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                        getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }

            }
            catch (Exception ex)
            {
                getInventoryItemResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                getInventoryItemResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                getInventoryItemResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // Any failure, including a missing user row, ends here as ItemNotFound with a
                // Failed status.
                ErrorLogging.LogError(ex);

            }
            return getInventoryItemResponse;
        }
        /// <summary>
        /// Returns all inventory categories from usp_GetMobileInventoryCategory, each marked as an
        /// inventory item. That procedure takes no user argument, so the user lookup here only
        /// chooses the language of the status text.
        /// </summary>
        public InventoryCategoryListResponse GetInventoryCategoryList(string LoggedInUserName, int ParentUserId)
        {
            InventoryCategoryListResponse getInventoryCategoryListResponse = new InventoryCategoryListResponse();
            string preferedLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserdetails = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserdetails, null))
                    {
                        preferedLanguage = GetUserLanguage(Convert.ToInt32(objUserdetails.UserId), Convert.ToBoolean(objUserdetails.IsSubUser));
                    }
                    // ToList materializes the categories before the context is disposed, so the
                    // count check after the using block reads an in-memory list.
                    getInventoryCategoryListResponse.ResponseData = entities.usp_GetMobileInventoryCategory().Select(x => new InventoryCategory()
                    {
                        Id = x.Id,
                        Category = x.CategoryName,
                        IsInventoryItem = true
                    }).ToList();
                }
                if (getInventoryCategoryListResponse.ResponseData.Count > 0)
                {
                    getInventoryCategoryListResponse.Status = GenericHandler.GetResourceValue("Success", preferedLanguage);
                    getInventoryCategoryListResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
                else
                {
                    getInventoryCategoryListResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                    getInventoryCategoryListResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                    getInventoryCategoryListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                }
            }
            catch (Exception ex)
            {
                getInventoryCategoryListResponse.Message = GenericHandler.GetResourceValue("ItemNotFound", preferedLanguage);
                getInventoryCategoryListResponse.Status = GenericHandler.GetResourceValue("Failed", preferedLanguage);
                getInventoryCategoryListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // The exception is logged and the caller receives a Failed response with the
                // ItemNotFound message.
                ErrorLogging.LogError(ex);

            }
            return getInventoryCategoryListResponse;
        }
    }
}
