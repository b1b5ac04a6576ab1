/*
 * Label and modifier-group maintenance for a merchant account, all done in one pass over an Entity
 * Framework context per call. Each public method first resolves the caller via
 * usp_MultipleMobileMerchantIdByEmailId. A sub-user acts with its parent's id, so every lookup and
 * write is scoped to rows whose CreatedBy is that owning id. Deletes are soft: rows are flagged
 * inactive and saved, never removed. Each method returns a response object whose Message and
 * Status are localized resource strings, and turns any exception into a failed response instead of
 * rethrowing.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Delete Label
        /// <summary>
        /// Soft-deletes one label owned by the caller's account and echoes the updated label back
        /// in ResponseData. The result has one of three outcomes: caller not resolved, label not
        /// found for this owner, or success.
        /// </summary>
        public LabelResponse DeleteLabel(LabelRequest labelRequest)
        {
            LabelResponse labelResponse = new LabelResponse();
            List<Label> labelUserResponse = new List<Label>();
            // Stays empty until the caller is resolved, so the invalid-user and early-exception
            // messages are looked up with this initial value rather than the user's language.
            string languageType = string.Empty;

            ErrorLogging.LogInfo("Entered Delete Label Method Request: LabelID=" + labelRequest.LabelID + ", LoggedInUserName=" + labelRequest.LoggedInUserName);
            try
            {
                using (var contextORG = new MobileApp_Entities())
                {
                    // Only the first row the procedure returns is used; no row means the login and
                    // parent id did not resolve to a user.
                    var resultParentID = contextORG.usp_MultipleMobileMerchantIdByEmailId(labelRequest.LoggedInUserName, labelRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(resultParentID, null))
                    {
                        // Ownership key for every query below. Example: a sub-user with UserId 12
                        // and Parent_UserId 5 gets userID 5, so it sees and changes labels created
                        // under account 5.
                        int userID = Convert.ToInt32(resultParentID.IsSubUser == true ? resultParentID.Parent_UserId : resultParentID.UserId);
                        // Language is taken from the caller's own UserId together with its
                        // sub-user flag, not from the owning parent id.
                        languageType = GetUserLanguage(Convert.ToInt32(resultParentID.UserId), Convert.ToBoolean(resultParentID.IsSubUser));
                        // Filtering on CreatedBy as well as ID means a label id belonging to
                        // another account is reported as not found instead of being deleted.
                        var label = contextORG.MobileLabel.Where(x => x.ID == (labelRequest.LabelID) && x.CreatedBy == userID).FirstOrDefault();

                        if (label == null)
                        {
                            labelResponse.Message = GenericHandler.GetResourceValue("LabelNotFound", languageType);
                            labelResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                            labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                                // Both IsActive and IsDelete are set, so the label is excluded by
                                // either flag; the row itself stays in the table.
                                label.IsActive = false;
                                label.ModifiedBy = userID;
                                label.IsDelete = true;
                                label.ModifiedDate = DateTime.Now;
                                // Changes are saved before the response copy is built, so the
                                // echoed IsActive and ModifiedDate reflect the stored state.
                                contextORG.SaveChanges();

                                // Dates are turned into strings with Convert.ToString, so their
                                // format follows the server's current culture.
                                labelUserResponse.Add(new Label
                                {
                                    ID = Convert.ToInt32(label.ID),
                                    LabelName = label.LabelName,
                                    IsActive = label.IsActive,
                                    CreatedBy = label.CreatedBy,
                                    CreatedDate = Convert.ToString(label.CreatedDate),
                                    ModifiedDate = Convert.ToString(label.ModifiedDate),
                                    ModifiedBy = label.ModifiedBy,
                                    ColorCode = label.ColorCode,
                                    OrderId = label.OrderId
                                });

                            labelResponse.ResponseData = labelUserResponse;
                            labelResponse.Message = GenericHandler.GetResourceValue("LabelDeleted", languageType);
                            labelResponse.Status = GenericHandler.GetResourceValue("Success", languageType);
                            labelResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                    }
                    else
                    {
                        labelResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageType);
                        labelResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                        labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure inside the try, including a failed save, ends here; ResponseData
                // stays unset and the error is logged rather than thrown.
                labelResponse.Message = GenericHandler.GetResourceValue("LabelNotDeleted", languageType);
                labelResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                labelResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // The full response is serialized to the log on every path, including failures.
            ErrorLogging.LogInfo("Entered Label Method Response:" + new JavaScriptSerializer().Serialize(labelResponse));
            return labelResponse;
        }
        #endregion

        /// <summary>
        /// Creates a modifier group when ModifierGroupID is zero or negative, otherwise updates the
        /// caller's existing group with that id. In both cases the name must be unique among the
        /// owner's active groups. ResponseData carries the group as it stands afterwards, with its
        /// modifiers attached.
        /// </summary>
        public ModifierGroupResponse AddUpdateModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            ModifierGroupResponse modifierGroupResponse = new ModifierGroupResponse();
            List<ModifierGroup> modifierGroupList = new List<ModifierGroup>();
            // Starts as a new, unsaved entity; the create branch fills and saves it, and the
            // update branch replaces it with the loaded row.
            MobileModifierGroup mobileModifierGroupitem = new MobileModifierGroup();
            string languageType = string.Empty;

            try
            {
                using (MobileApp_Entities contextORG = new MobileApp_Entities())
                {
                    int userID;
                    var resultParentID = contextORG.usp_MultipleMobileMerchantIdByEmailId(modifierGroupRequest.LoggedInUserName, modifierGroupRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(resultParentID, null))
                    {
                        // Same owner resolution as the other methods: a sub-user writes under its
                        // parent's id.
                        if (resultParentID.IsSubUser == true)
                            userID = Convert.ToInt32(resultParentID.Parent_UserId);
                        else
                            userID = Convert.ToInt32(resultParentID.UserId);

                        // A non-positive id selects the create path; any positive id is treated as
                        // an update of an existing group.
                        if (modifierGroupRequest.ModifierGroupID <= 0)
                        {
                            // Name comparison trims and lowercases both sides, so " Sauces" and
                            // "sauces" collide. Only active groups of the same owner count, so
                            // names of soft-deleted groups can be reused.
                            bool exist = contextORG.MobileModifierGroup.Where(x => x.ModifierGroup.Trim().ToLower() == modifierGroupRequest.ModifierGroupName.Trim().ToLower()  && x.CreatedBy == userID && x.IsActive == true  && x.ID != modifierGroupRequest.ModifierGroupID).Any();
                            if (exist)
                            {
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("MobileModifierExist", languageType);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // Created and modified stamps are both set to the same moment and
                                // owner, and a new group always starts active.
                                mobileModifierGroupitem.ModifierGroup = modifierGroupRequest.ModifierGroupName;
                                mobileModifierGroupitem.CreatedBy = userID;
                                mobileModifierGroupitem.CreatedDate = DateTime.Now;
                                mobileModifierGroupitem.IsActive = true;
                                mobileModifierGroupitem.ModifiedDate = DateTime.Now;
                                mobileModifierGroupitem.ModifiedBy = userID;
                                mobileModifierGroupitem.Minimum = modifierGroupRequest.Minimum;
                                mobileModifierGroupitem.Maximum = modifierGroupRequest.Maximum;
                                contextORG.MobileModifierGroup.Add(mobileModifierGroupitem);
                                // Once saved, the entity holds the ID it was stored with, which
                                // the response block below reads.
                                contextORG.SaveChanges();
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupAdded", languageType);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", languageType);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                        else
                        {
                            // Excluding the group's own id lets an update keep its current name.
                            // Example: renaming group 7 to "SAUCES" passes when only group 7 is
                            // named "Sauces", but fails if active group 9 is already "sauces".
                            bool exist = contextORG.MobileModifierGroup.Where(x => x.ModifierGroup.Trim().ToLower() == modifierGroupRequest.ModifierGroupName.Trim().ToLower()  && x.IsActive == true && x.CreatedBy == userID && x.ID != modifierGroupRequest.ModifierGroupID).Any();
                            if (exist)
                            {
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("MobileModifierExist", languageType);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // Lookup is again restricted to the owner, so only a group created
                                // under this account is edited.
                                var obj = contextORG.MobileModifierGroup.Where(x => x.ID == modifierGroupRequest.ModifierGroupID && x.CreatedBy == userID).FirstOrDefault();
                                obj.ID = obj.ID;
                                obj.ModifierGroup = modifierGroupRequest.ModifierGroupName;
                                obj.ModifiedBy = userID;
                                obj.ModifiedDate = DateTime.Now;
                                // Unlike create, an update takes IsActive from the request, so it
                                // can deactivate or reactivate a group.
                                obj.IsActive = modifierGroupRequest.IsActive;
                                obj.Minimum = modifierGroupRequest.Minimum;
                                obj.Maximum = modifierGroupRequest.Maximum;
                                contextORG.SaveChanges();
                                // Points the response source at the updated row so the shared
                                // block below reports the saved values.
                                mobileModifierGroupitem = obj;
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupUpdated", languageType);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", languageType);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }

                        // Runs on success and on the duplicate-name failure alike. After a
                        // duplicate on create, the source is still the blank placeholder with ID
                        // 0.
                        if (mobileModifierGroupitem != null)
                        {
                            modifierGroupList.Add(new ModifierGroup
                            {
                                id = Convert.ToInt32(mobileModifierGroupitem.ID),
                                ModifierGroupName = mobileModifierGroupitem.ModifierGroup,
                                CreatedBy = mobileModifierGroupitem.CreatedBy,
                                CreatedDate = Convert.ToString(mobileModifierGroupitem.CreatedDate),
                                ModifiedBy = mobileModifierGroupitem.ModifiedBy,
                                ModifiedDate = Convert.ToString(mobileModifierGroupitem.ModifiedDate),
                                IsActive = mobileModifierGroupitem.IsActive,
                                Minimum = mobileModifierGroupitem.Minimum,
                                Maximum = mobileModifierGroupitem.Maximum,
                                modifiers = mobileModifierGroupitem.ID == 0 ? null : GetModifierListByModiferGroupID(Convert.ToInt32(mobileModifierGroupitem.ID))
                            });
                        }
                        modifierGroupResponse.ResponseData = modifierGroupList;
                    }
                    else
                    {
                        modifierGroupResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageType);
                        modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                        modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only Status and StatusCode are set on an exception here; Message is left as it
                // was and ResponseData may be unset.
                modifierGroupResponse.Status = MessageLog.Failed.ToString();
                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return modifierGroupResponse;
        }

        /// <summary>
        /// Fetches the caller's modifier group with the requested id and returns it with its
        /// modifiers. The query does not filter on IsActive, so a soft-deleted group is still
        /// returned.
        /// </summary>
        public ModifierGroupResponse GetModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            ModifierGroupResponse modifierGroupResponse = new ModifierGroupResponse();
            string languageType = string.Empty;

            try
            {
                using (MobileApp_Entities contextORG = new MobileApp_Entities())
                {
                    var resultParentID = contextORG.usp_MultipleMobileMerchantIdByEmailId(modifierGroupRequest.LoggedInUserName, modifierGroupRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(resultParentID, null))
                    {
                        // Language is resolved before the owner id so every later message uses it.
                        languageType = GetUserLanguage(Convert.ToInt32(resultParentID.UserId), Convert.ToBoolean(resultParentID.IsSubUser));
                        int userID = Convert.ToInt32(resultParentID.IsSubUser == true ? resultParentID.Parent_UserId : resultParentID.UserId);
                        // ToList never yields null, so in practice the check below only tests for
                        // an empty result, meaning the id is unknown or owned by another account.
                        var modifierGroups = contextORG.MobileModifierGroup.Where(x => x.ID == modifierGroupRequest.ModifierGroupID && x.CreatedBy == userID).ToList();
                        if (modifierGroups != null && modifierGroups.Count > 0)
                        {
                            // Select is deferred; the mapping, including one modifier query per
                            // group, runs when ToList is called below.
                            var result = modifierGroups.Select(obj =>
                            {
                                ModifierGroup modifierGroup = new ModifierGroup
                                {
                                    id = Convert.ToInt32(obj.ID),
                                    ModifierGroupName = obj.ModifierGroup,
                                    IsActive = obj.IsActive,
                                    CreatedBy = obj.CreatedBy,
                                    CreatedDate = Convert.ToString(obj.CreatedDate),
                                    ModifiedBy = obj.ModifiedBy,
                                    ModifiedDate = Convert.ToString(obj.ModifiedDate)
                                };
                                // Missing limits are reported as 0. Example: a stored Maximum of
                                // null and Minimum of 2 come back as 0 and 2.
                                modifierGroup.Maximum = obj.Maximum.HasValue ? obj.Maximum : 0;
                                modifierGroup.Minimum = obj.Minimum.HasValue ? obj.Minimum : 0;
                                // Modifiers are loaded through GetModifierListByModiferGroupID,
                                // not through this context.
                                modifierGroup.modifiers = obj.ID == 0 ? null : GetModifierListByModiferGroupID(Convert.ToInt32(obj.ID));
                                return modifierGroup;
                            });
                            modifierGroupResponse.ResponseData = result.ToList();
                            modifierGroupResponse.Message = GenericHandler.GetResourceValue("Success", languageType);
                            modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", languageType);
                            modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Status here is the MessageLog.Failed name rather than a localized
                            // resource string, unlike the invalid-user branch.
                            modifierGroupResponse.Status = MessageLog.Failed.ToString();
                            modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", languageType);
                            // Returning early gives the same result as falling through to the
                            // final return.
                            return modifierGroupResponse;
                        }
                    }
                    else
                    {
                        modifierGroupResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageType);
                        modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                        modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is reported with the same not-found message as an empty result, so
                // callers cannot tell the two apart from the response.
                modifierGroupResponse.Status = MessageLog.Failed.ToString();
                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", languageType);
                ErrorLogging.LogError(ex);
            }
            return modifierGroupResponse;
        }

        /// <summary>
        /// Soft-deletes one modifier group owned by the caller's account and returns its updated
        /// record, without modifiers. Only IsActive is cleared, so the group no longer blocks its
        /// name in AddUpdateModifierGroup but can still be read by GetModifierGroup.
        /// </summary>
        public ModifierGroupResponse DeleteModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            ModifierGroupResponse modifierGroupResponse = new ModifierGroupResponse();
            List<ModifierGroup> modifierGroupList = new List<ModifierGroup>();
            string languageType = string.Empty;

            ErrorLogging.LogInfo("Entered Detete Modifier Group Method Request: ModifierGroupID=" + modifierGroupRequest.ModifierGroupID + ", LoggedInUserName=" + modifierGroupRequest.LoggedInUserName);
            try
            {
                using (var contextORG = new MobileApp_Entities())
                {
                    var resultParentID = contextORG.usp_MultipleMobileMerchantIdByEmailId(modifierGroupRequest.LoggedInUserName, modifierGroupRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(resultParentID, null))
                    {
                        // Sub-users act under the parent's id, as in the other methods.
                        int userID = Convert.ToInt32(resultParentID.IsSubUser == true ? resultParentID.Parent_UserId : resultParentID.UserId);
                        languageType = GetUserLanguage(Convert.ToInt32(resultParentID.UserId), Convert.ToBoolean(resultParentID.IsSubUser));
                        // Inactive groups also match, so deleting an already deleted group
                        // succeeds again and refreshes its modified stamp.
                        var modifierGroup = contextORG.MobileModifierGroup.Where(x => x.ID == modifierGroupRequest.ModifierGroupID && x.CreatedBy == userID).FirstOrDefault();

                        if (modifierGroup == null)
                        {
                            modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupNotFound", languageType);
                            modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                            modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // Unlike label deletion, no delete flag is set here; IsActive alone
                            // marks the group as removed.
                            modifierGroup.IsActive = false;
                            modifierGroup.ModifiedBy = userID;
                            modifierGroup.ModifiedDate = DateTime.Now;
                            // The save comes before the response copy, so the echoed ModifiedDate
                            // and IsActive are the stored values.
                            contextORG.SaveChanges();
                            modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupDeleted", languageType);
                            modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", languageType);
                            modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                            // Minimum and Maximum are copied as stored, so missing values stay
                            // null here instead of becoming 0 as in GetModifierGroup.
                            modifierGroupList.Add(new ModifierGroup
                            {
                                id = Convert.ToInt32(modifierGroup.ID),
                                ModifierGroupName = modifierGroup.ModifierGroup,
                                CreatedBy = modifierGroup.CreatedBy,
                                CreatedDate = Convert.ToString(modifierGroup.CreatedDate),
                                ModifiedBy = modifierGroup.ModifiedBy,
                                ModifiedDate = Convert.ToString(modifierGroup.ModifiedDate),
                                IsActive = modifierGroup.IsActive,
                                Minimum = modifierGroup.Minimum,
                                Maximum = modifierGroup.Maximum
                            });
                            modifierGroupResponse.ResponseData = modifierGroupList;
                        }
                    }
                    else
                    {
                        modifierGroupResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageType);
                        modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                        modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed save, is reported with the not-found message
                // and logged.
                modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupNotFound", languageType);
                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", languageType);
                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // The serialized response is logged on every path before returning.
            ErrorLogging.LogInfo("Entered Category Method Response:" + new JavaScriptSerializer().Serialize(modifierGroupResponse));
            return modifierGroupResponse;
        }
    }
}
