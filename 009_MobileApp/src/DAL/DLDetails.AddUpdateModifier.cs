/*
 * Reads, adds, updates and soft-deletes modifier rows for the merchant account behind a request,
 * wrapping the results in a response with a status code and localized text. Every request-based
 * method first resolves the signed-in user through usp_MultipleMobileMerchantIdByEmailId. A
 * sub-user is mapped to its parent's ID, so rows are owned by and filtered on the parent account.
 * Listing and add/update also load cash-discount settings and put a discount-adjusted price on
 * each returned item. Each method opens its own MobileApp_Entities context and returns a failed
 * response instead of throwing when a database or conversion error occurs.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Gets the modifier list.
        /// </summary>
        /// <param name="modifierRequest">The modifier request.</param>
        /// <returns></returns>
        public ModifierResponse GetModifierList(ModifierRequest modifierRequest)
        {
            // Builds the owner's modifier list, filtered by a name substring and, when
            // StartDateTime is given, by last modification time. Every failure path sets a failed
            // status and returns early, so the final return is reached only after the list was
            // filled.
            ModifierResponse ModifierResponse = new ModifierResponse();
            string language = string.Empty;
            // Placeholder only; it is replaced by the cash-discount lookup once the owner ID is
            // known.
            GetCashDiscount results = new GetCashDiscount();
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    int UserId;
                    // Only the first row returned by the procedure is used; a missing user leads
                    // to the invalidUser branch further down.
                    var objUserDetails = db.usp_MultipleMobileMerchantIdByEmailId(modifierRequest.LoggedInUserName, modifierRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserDetails, null))
                    {
                        // The language comes from the signed-in user's own ID and sub-user flag,
                        // not from the owner, so a sub-user sees messages in their own language.
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                        // Data belongs to the parent account, so a sub-user's queries and writes
                        // use Parent_UserId.
                        if (objUserDetails.IsSubUser == true)
                        {
                            UserId = Convert.ToInt32(objUserDetails.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(objUserDetails.UserId);
                        }
                        // The discount settings are copied onto objUserDetails so the projections
                        // below can read them; if the lookup yields null, the row's own
                        // DiscountOnCash and IsDiscountApply values are used unchanged.
                        results = this.GetCashDiscountDetails(UserId, db);
                        if (results != null)
                        {
                            objUserDetails.DiscountOnCash = Convert.ToDouble(results.DiscountOnCash);
                            objUserDetails.IsDiscountApply = results.ISDiscountApply;
                        }

                        // new DateTime() equals DateTime.MinValue, so an empty StartDateTime
                        // selects the unfiltered branch. A string that Convert.ToDateTime cannot
                        // parse throws and ends in the catch with the ModuleNotFound message.
                        DateTime startDate = new DateTime();
                        if (!String.IsNullOrEmpty(modifierRequest.StartDateTime))
                        {
                            startDate = Convert.ToDateTime(modifierRequest.StartDateTime);
                        }
                        if (startDate == Convert.ToDateTime(System.DateTime.MinValue))
                        {
                            // Contains gives a substring match on the name within the owner's
                            // rows, and there is no IsActive filter, so soft-deleted modifiers are
                            // returned too.
                            var lstMod = db.MobileModifier.Where(x => x.CreatedBy == UserId && x.Modifier.Contains(modifierRequest.ModifierName)).ToList();
                            if (lstMod != null && lstMod.Count > 0)
                            {
                                // AmountAfterDiscount is price + price × 0.01 × DiscountOnCash,
                                // rounded to two places, and 0 when the discount is not applied.
                                // For example, price 10 with DiscountOnCash 3 gives 10 + 0.1 × 3 =
                                // 10.30. A null DiscountOnCash counts as 0.
                                var modifierList = lstMod.Select(obj => new ModifierRequest
                                {
                                    ModifierName = obj.Modifier,
                                    ModifierID = obj.ID,
                                    ModifierGroupID = obj.ModifierGroupID,
                                    Price = Convert.ToDouble(obj.Price),
                                    StockQuantity = obj.Quantity,
                                    ReOrder_Qty = obj.ReOrder_Qty,
                                    IsActive = obj.IsActive,
                                    CreatedBy = obj.CreatedBy,
                                    CreatedDate = Convert.ToString(obj.CreatedDate),
                                    ModifiedBy = obj.ModifiedBy,
                                    ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                    Discount = objUserDetails.DiscountOnCash,
                                    AmountAfterDiscount = objUserDetails.IsDiscountApply == true ? Math.Round((Convert.ToDouble(obj.Price) + (((Convert.ToDouble(obj.Price) * .01)) * (objUserDetails.DiscountOnCash.GetValueOrDefault()))), 2) : 0,
                                    CashDiscountEnable = objUserDetails.IsDiscountApply == true ? true : false
                                });
                                // ToList runs the projection while the context is still open.
                                // Message and Status both receive the same "Success" resource
                                // text.
                                ModifierResponse.ResponseData = modifierList.ToList();
                                ModifierResponse.Message = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // An empty match is reported as a failure with the ModuleNotFound
                                // message rather than as a success with an empty list.
                                ModifierResponse.Status = Utility.MessageLog.Failed.ToString();
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", language);
                                return ModifierResponse;
                            }
                        }
                        else
                        {
                            // The date bound is inclusive: a row modified exactly at startDate is
                            // kept. Apart from that bound, this branch uses the same owner and
                            // name filters as the other one.
                            var lstMod = db.MobileModifier.Where(x => x.ModifiedDate >= startDate).Where(x => x.CreatedBy == UserId && x.Modifier.Contains(modifierRequest.ModifierName)).ToList();
                            if (lstMod != null && lstMod.Count > 0)
                            {
                                // Same projection as the unfiltered branch, so the two branches
                                // return items of the same shape.
                                var modifierList = lstMod.Select(obj => new ModifierRequest
                                {
                                    ModifierName = obj.Modifier,
                                    ModifierID = obj.ID,
                                    ModifierGroupID = obj.ModifierGroupID,
                                    Price = Convert.ToDouble(obj.Price),
                                    StockQuantity = obj.Quantity,
                                    ReOrder_Qty = obj.ReOrder_Qty,
                                    IsActive = obj.IsActive,
                                    CreatedBy = obj.CreatedBy,
                                    CreatedDate = Convert.ToString(obj.CreatedDate),
                                    ModifiedBy = obj.ModifiedBy,
                                    ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                    Discount = objUserDetails.DiscountOnCash,
                                    AmountAfterDiscount = objUserDetails.IsDiscountApply == true ? Math.Round((Convert.ToDouble(obj.Price) + (((Convert.ToDouble(obj.Price) * .01)) * (objUserDetails.DiscountOnCash.GetValueOrDefault()))), 2) : 0,
                                    CashDiscountEnable = objUserDetails.IsDiscountApply == true ? true : false
                                });
                                ModifierResponse.ResponseData = modifierList.ToList();
                                ModifierResponse.Message = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                ModifierResponse.Status = Utility.MessageLog.Failed.ToString();
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", language);
                                return ModifierResponse;
                            }
                        }
                    }
                    else
                    {
                        // The user is unknown here, so the message lookup runs with the language
                        // still at its initial value.
                        ModifierResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                        ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return ModifierResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception gets the same ModuleNotFound message as an empty result, so the
                // caller cannot tell the two apart; the cause is only in the error log.
                ModifierResponse.Status = Utility.MessageLog.Failed.ToString();
                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ModifierResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", language);
                ErrorLogging.LogError(ex);
                return ModifierResponse;
            }
            return ModifierResponse;
        }

        public ModifierResponse GetModifierByID(ModifierRequest modifierRequest)
        {
            // Returns the owner's modifier with the given ID as a list of at most one item. Unlike
            // the list method, it has no empty-result failure and adds no stock or discount
            // fields.
            ModifierResponse ModifierResponse = new ModifierResponse();
            string language = string.Empty;
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var objUserDetails = db.usp_MultipleMobileMerchantIdByEmailId(modifierRequest.LoggedInUserName, modifierRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserDetails, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                        // Resolves the owning account the same way as the other methods: a
                        // sub-user maps to its parent.
                        int UserId = objUserDetails.IsSubUser == true ? Convert.ToInt32(objUserDetails.Parent_UserId) : Convert.ToInt32(objUserDetails.UserId);
                        // Matching on both ID and owner keeps one account from reading another's
                        // modifier. IsActive is not checked, so a soft-deleted row is still
                        // returned.
                        var lstMod = db.MobileModifier.Where(x => x.ID == modifierRequest.ModifierID && x.CreatedBy == UserId).ToList();

                        // This projection leaves StockQuantity, ReOrder_Qty and the discount
                        // fields at their defaults.
                        var modifierList = lstMod.Select(obj => new ModifierRequest
                        {
                            ModifierName = obj.Modifier,
                            ModifierID = obj.ID,
                            ModifierGroupID = obj.ModifierGroupID,
                            Price = Convert.ToDouble(obj.Price),
                            IsActive = obj.IsActive,
                            CreatedBy = obj.CreatedBy,
                            CreatedDate = Convert.ToString(obj.CreatedDate),
                            ModifiedBy = obj.ModifiedBy,
                            ModifiedDate = Convert.ToString(obj.ModifiedDate)
                        });
                        // Success is reported even when no row matched, and ResponseData is then
                        // an empty list.
                        ModifierResponse.ResponseData = modifierList.ToList();
                        ModifierResponse.Message = GenericHandler.GetResourceValue("Success", language);
                        ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                        ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        ModifierResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                        ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }

                }
            }
            catch (Exception ex)
            {
                // The catch sets the status fields but leaves Message unset.
                ModifierResponse.Status = Utility.MessageLog.Failed.ToString();
                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return ModifierResponse;
        }

        /// <summary>
        /// Gets the Modifier list by modifierGroupID.
        /// </summary>
        /// <param name="ModifierGroupID">The modifier group identifier.</param>
        /// <returns></returns>
        public List<ModifierRequest> GetModifierListByModiferGroupID(int ModifierGroupID)
        {
            // Returns the active modifiers of one group without any user check, or an empty list
            // for group 0 or on error.
            List<ModifierRequest> lstmodifier = new List<ModifierRequest>();
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    // A group ID of 0 skips the query entirely and returns the empty list.
                    if (ModifierGroupID != 0)
                    {
                        // Only active rows are returned, and the query has no owner filter, so
                        // callers must pass a group ID they are allowed to read.
                        var lstMod = db.MobileModifier.Where(x => x.ModifierGroupID == ModifierGroupID && x.IsActive == true).ToList();
                        lstmodifier = lstMod.Select(obj => new ModifierRequest()
                        {
                            ModifierName = obj.Modifier,
                            ModifierID = obj.ID,
                            ModifierGroupID = obj.ModifierGroupID,
                            Price = Convert.ToDouble(obj.Price),
                            IsActive = obj.IsActive,
                            CreatedBy = obj.CreatedBy,
                            CreatedDate = Convert.ToString(obj.CreatedDate),
                            ModifiedBy = obj.ModifiedBy,
                            ModifiedDate = Convert.ToString(obj.ModifiedDate)
                        }).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                // Because lstmodifier is only assigned after ToList succeeds, an exception leaves
                // it as the empty list created above.
                ErrorLogging.LogError(ex);
            }
            return lstmodifier;
        }

        /// <summary>
        /// Adds or updates the modifier.
        /// </summary>
        /// <param name="modifierRequest">The modifier request.</param>
        /// <returns></returns>
        public ModifierResponse AddUpdateModifier(ModifierRequest modifierRequest)
        {
            // A ModifierID of 0 or less inserts a new modifier, and any other value updates an
            // existing one. Both paths reject a duplicate active name in the same group and echo
            // the resulting row back as a one-item list with discount pricing.
            ModifierResponse ModifierResponse = new ModifierResponse();
            List<ModifierRequest> lstModifierRequest = new List<ModifierRequest>();
            // mModifier is the row echoed back in ResponseData. On an insert it is the added
            // entity, and on an update it is replaced by the loaded row.
            MobileModifier mModifier = new MobileModifier();
            string language = string.Empty;
            var results = new GetCashDiscount();
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var objUserDetails = db.usp_MultipleMobileMerchantIdByEmailId(modifierRequest.LoggedInUserName, modifierRequest.ParentUserId).FirstOrDefault();
                    int UserId;
                    if (!object.Equals(objUserDetails, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                        if (objUserDetails.IsSubUser == true)
                        {
                            UserId = Convert.ToInt32(objUserDetails.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(objUserDetails.UserId);
                        }
                        // The discount settings are needed only for the echoed item at the end,
                        // but they are loaded before the branch so both paths share them.
                        results = this.GetCashDiscountDetails(UserId, db);
                        if (results != null)
                        {
                            objUserDetails.DiscountOnCash = Convert.ToDouble(results.DiscountOnCash);
                            objUserDetails.IsDiscountApply = results.ISDiscountApply;
                        }
                        // Any ID of 0 or less, including negatives, is treated as a new modifier.
                        if (modifierRequest.ModifierID <= 0)
                        {
                            // The duplicate check compares trimmed, lower-cased names among active
                            // rows of the same owner and group. " Cheese" and "cheese" therefore
                            // clash, while the same name in another group or on an inactive row
                            // does not.
                            if (db.MobileModifier.Any(x => x.Modifier.Trim().ToLower() == modifierRequest.ModifierName.Trim().ToLower() && x.CreatedBy == UserId && x.ModifierGroupID == modifierRequest.ModifierGroupID && x.IsActive == true))
                            {
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierExist", language);
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // CreatedBy and ModifiedBy both get the owner ID, not the
                                // signed-in sub-user's ID, and both timestamps come from local
                                // time.
                                mModifier.Modifier = modifierRequest.ModifierName;
                                mModifier.CreatedBy = UserId;
                                mModifier.CreatedDate = DateTime.Now;
                                mModifier.IsActive = true;
                                mModifier.ModifierGroupID = modifierRequest.ModifierGroupID;
                                mModifier.Price = Convert.ToDecimal(modifierRequest.Price);
                                mModifier.ModifiedBy = UserId;
                                mModifier.Quantity = modifierRequest.StockQuantity;
                                mModifier.ReOrder_Qty = modifierRequest.ReOrder_Qty;
                                mModifier.ModifiedDate = DateTime.Now;
                                db.MobileModifier.Add(mModifier);
                                // The echoed item below reads mModifier.ID after this save.
                                db.SaveChanges();
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierAdded", language);
                            }
                        }
                        else
                        {
                            // The update check excludes the row being edited, so saving a modifier
                            // under its current name is allowed.
                            if (db.MobileModifier.Any(x => x.Modifier.Trim().ToLower() == modifierRequest.ModifierName.Trim().ToLower() && x.IsActive == true && x.CreatedBy == UserId && x.ID != modifierRequest.ModifierID && x.ModifierGroupID == modifierRequest.ModifierGroupID))
                            {
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierExist", language);
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The lookup is scoped to the owner. If no row matches, the
                                // assignment below throws and the catch returns a failed status
                                // without a message.
                                var obj = db.MobileModifier.Where(x => x.ID == modifierRequest.ModifierID && x.CreatedBy == UserId).FirstOrDefault();
                                obj.Modifier = modifierRequest.ModifierName;
                                obj.ModifierGroupID = modifierRequest.ModifierGroupID;
                                obj.Price = Convert.ToDecimal(modifierRequest.Price);
                                obj.Quantity = modifierRequest.StockQuantity;
                                obj.ReOrder_Qty = modifierRequest.ReOrder_Qty;
                                obj.ModifiedBy = UserId;
                                obj.ModifiedDate = DateTime.Now;
                                // IsActive is taken from the request, so an update can also
                                // deactivate or reactivate a modifier, unlike an insert, which
                                // always sets it to true.
                                obj.IsActive = modifierRequest.IsActive;
                                db.SaveChanges();
                                // Pointing mModifier at the updated row makes the echoed item show
                                // the saved values.
                                mModifier = obj;
                                ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierUpdated", language);
                            }
                        }
                        // The echoed item uses the same discount formula as the list method: price
                        // 8 with DiscountOnCash 5 gives 8 + 0.08 × 5 = 8.40. On the duplicate
                        // paths mModifier is still the new, unsaved instance, so the item is built
                        // from its default values.
                        if (mModifier != null)
                        {
                            lstModifierRequest.Add(new ModifierRequest()
                            {
                                ModifierID = mModifier.ID,
                                ModifierName = mModifier.Modifier,
                                CreatedBy = mModifier.CreatedBy,
                                CreatedDate = Convert.ToString(mModifier.CreatedDate),
                                ModifiedBy = mModifier.ModifiedBy,
                                ModifiedDate = Convert.ToString(mModifier.ModifiedDate),
                                IsActive = mModifier.IsActive,
                                Price = Convert.ToDouble(mModifier.Price),
                                StockQuantity = mModifier.Quantity,
                                ReOrder_Qty = mModifier.ReOrder_Qty,
                                ModifierGroupID = mModifier.ModifierGroupID,
                                Discount = objUserDetails.DiscountOnCash,
                                CashDiscountEnable = objUserDetails.IsDiscountApply == true ? true : false,
                                AmountAfterDiscount = objUserDetails.IsDiscountApply == true ? Math.Round((Convert.ToDouble(mModifier.Price) + (((Convert.ToDouble(mModifier.Price) * .01)) * (objUserDetails.DiscountOnCash.GetValueOrDefault()))), 2) : 0,

                            });
                        }
                        else
                        {
                            ModifierResponse.Status = MessageLog.Failed.ToString();
                            ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        // ResponseData is set on every branch for a known user, including the
                        // duplicate-name ones.
                        ModifierResponse.ResponseData = lstModifierRequest;
                    }
                    else
                    {
                        ModifierResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                        ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch sets the status fields but leaves Message as it was before the
                // exception.
                ModifierResponse.Status = Utility.MessageLog.Failed.ToString();
                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return ModifierResponse;
        }

        /// <summary>
        /// Deletes the modifier.
        /// </summary>
        /// <param name="modifierRequest">The modifier request.</param>
        /// <returns></returns>
        public ModifierResponse DeleteModifier(ModifierRequest modifierRequest)
        {
            // Soft-deletes one of the owner's modifiers by clearing IsActive, returns the updated
            // row, and logs both the request and the serialized response.
            ModifierResponse ModifierResponse = new ModifierResponse();
            List<ModifierRequest> lstmodifierRequest = new List<ModifierRequest>();
            string language = string.Empty;
            // This log line runs before the try, so a null request throws to the caller instead of
            // producing a failed response.
            ErrorLogging.LogInfo("Entered Detete Modifier Method Request: ModifierID=" + modifierRequest.ModifierID + ", LoggedInUserName=" + modifierRequest.LoggedInUserName);
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var objUserDetails = db.usp_MultipleMobileMerchantIdByEmailId(modifierRequest.LoggedInUserName, modifierRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objUserDetails, null))
                    {
                        language = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                        int UserId = objUserDetails.IsSubUser == true ? Convert.ToInt32(objUserDetails.Parent_UserId) : Convert.ToInt32(objUserDetails.UserId);
                        // Scoping the lookup to the owner means an ID belonging to another account
                        // is reported as ModifierNotFound.
                        var obj = db.MobileModifier.Where(x => x.ID == modifierRequest.ModifierID && x.CreatedBy == UserId).FirstOrDefault();
                        if (obj == null)
                        {
                            ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierNotFound", language);
                            ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                            ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // The row is kept and only marked inactive, so GetModifierByID still
                            // returns it while GetModifierListByModiferGroupID and the
                            // duplicate-name checks ignore it.
                            obj.IsActive = false;
                            // ModifiedBy records the signed-in user's own ID, while the lookup
                            // above used the owner ID, so a sub-user's delete is attributed to the
                            // sub-user.
                            obj.ModifiedBy = objUserDetails.UserId;
                            obj.ModifiedDate = DateTime.Now;
                            db.SaveChanges();
                            ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierDeleted", language);
                            ModifierResponse.Status = GenericHandler.GetResourceValue("Success", language);
                            ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            lstmodifierRequest.Add(new ModifierRequest
                            {
                                ModifierID = obj.ID,
                                ModifierName = obj.Modifier,
                                CreatedBy = obj.CreatedBy,
                                CreatedDate = Convert.ToString(obj.CreatedDate),
                                ModifiedBy = obj.ModifiedBy,
                                ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                IsActive = obj.IsActive,
                                Price = Convert.ToDouble(obj.Price),
                                ModifierGroupID = obj.ModifierGroupID
                            });
                            // ResponseData is set only on success; the not-found and invalid-user
                            // paths leave it unset.
                            ModifierResponse.ResponseData = lstmodifierRequest;
                        }
                    }
                    else
                    {
                        ModifierResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                        ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure during lookup or save gets its own "not deleted" message, in the
                // user's language if it was resolved before the exception.
                ModifierResponse.Message = GenericHandler.GetResourceValue("ModifierNotDeletedSuccesfully", language);
                ModifierResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                ModifierResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // This runs after the try/catch, so every outcome, including a caught exception, is
            // logged with the full serialized response.
            ErrorLogging.LogInfo("Entered Modifier delete Method Response:" + new JavaScriptSerializer().Serialize(ModifierResponse));
            return ModifierResponse;
        }
    }
}
