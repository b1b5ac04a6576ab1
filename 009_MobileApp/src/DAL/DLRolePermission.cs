/*
 * Provides data access for custom roles and per-module role permissions. Each public method opens
 * and disposes its own MobileApp_Entities context and follows the same steps. It resolves the
 * caller with usp_MultipleMobileMerchantIdByEmailId from the login name and parent user id, then
 * gets a message language through the shared objDLDetails field. If the caller is a sub user, it
 * switches to the parent's user id, so roles and permissions are scoped to the owning account.
 * Outcomes are reported through Message, Status and StatusCode on a response object, and
 * exceptions are caught, logged and mapped to a failed status. Role listing includes rows with
 * UserId 0 next to the account's own rows, but permission reads and updates only touch rows whose
 * UserId is the owning account.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace MobileApp.DAL
{
    /// <summary>
    /// Holds no per-call state besides the DLDetails helper, so one instance can serve several
    /// calls; every method builds a fresh entity context and response object.
    /// </summary>
    public class DLRolePermission
    {
        /// <summary>
        /// To AddCustomRole using Copy Role Form Name.
        /// </summary>
        /// <param name="RoleName"></param>
        /// <param name="CopyRoleId"></param>
        /// <param name="LoggedInUserName"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public AddUpdateRoleResponse AddCustomRole(string RoleName, int CopyRoleId, int AssignedRoleId, int UserId, string LoggedInUserName, int ParentUserId)
        {
            // Every branch inside the try fills this object and returns it; the catch path sets
            // only Status and StatusCode.
            AddUpdateRoleResponse obj = new AddUpdateRoleResponse();
            RoleDetail objRoleDetail = new RoleDetail();
            // The language is resolved only after the user lookup succeeds, so the invalidUser
            // message below is fetched before any language is known.
            string user_Language = string.Empty;
            ErrorLogging.LogInfo("Entered AddCustomRole Request: Role Name=" + RoleName + ", CopyRoleId=" + CopyRoleId + ", UserId=" + UserId + ",LoggedInUserName=" + LoggedInUserName);

            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    // The procedure may yield several rows, and only the first is used. Null means
                    // no account matched this login name and parent id pair, which leads to the
                    // invalidUser response.
                    var user_Details = objEntity.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user_Details, null))
                    {
                        // The language comes from the caller's own UserId and sub-user flag, not
                        // the parent's, so a sub user gets messages in their own language even
                        // though roles are stored under the parent.
                        user_Language = objDLDetails.GetUserLanguage(Convert.ToInt32(user_Details.UserId), Convert.ToBoolean(user_Details.IsSubUser));
                        int currentUserId;
                        // IsSubUser is compared with true, so a null flag is treated as a main
                        // user. For example, a sub user with UserId 42 and Parent_UserId 7 checks
                        // and creates roles under account 7.
                        if (user_Details.IsSubUser == true)
                        {
                            currentUserId = Convert.ToInt32(user_Details.Parent_UserId);
                        }
                        else
                        {
                            // Convert.ToInt32 on a null nullable value gives 0, which matches no
                            // account's roles in the queries below.
                            currentUserId = Convert.ToInt32(user_Details.UserId);
                        }
                        //Validate CopyRoleId
                        if (CopyRoleId > 0)
                        {
                            //To Check If RoleName Already Exist OR Not
                            var CheckMobileRole = (from x in objEntity.MobileRole where x.RoleName == RoleName.Trim() && x.IsActive == true && x.UserId == currentUserId && x.IsDeleted == false select x).Any();
                            // The name check above trims the requested name and considers only
                            // active, undeleted roles of the same account. An inactive or deleted
                            // role with the same name does not block creation.
                            if (CheckMobileRole)
                            {
                                obj.Message = GenericHandler.GetResourceValue("RoleExist", user_Language);

                                obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return obj;
                            }
                            // The stored procedure creates the role and returns a single status
                            // row. No row at all is treated the same as a failure status.
                            var AddCustomRoleResult = objEntity.usp_AddCustomRole(RoleName, AssignedRoleId, currentUserId).FirstOrDefault();
                            if (AddCustomRoleResult != null)
                            {
                                // string.Equals is ordinal and case-sensitive, so only the exact
                                // text "Success" counts; "success" or "Success " fall into the
                                // failure branch.
                                if (AddCustomRoleResult.Status.Equals("Success"))
                                {
                                    // The new row is read back to return its generated RoleID and
                                    // audit fields. This lookup uses the untrimmed name and
                                    // ignores IsActive. If nothing matches, success is still
                                    // reported but RoleData is not assigned.
                                    MobileRole mobjRole = (from x in objEntity.MobileRole where x.RoleName == RoleName && x.UserId == currentUserId && x.IsDeleted == false select x).FirstOrDefault();
                                    if (mobjRole != null)
                                    {
                                        // Dates are turned into text with Convert.ToString, so
                                        // their format follows the server's current culture; a
                                        // null date becomes an empty string.
                                        objRoleDetail = new RoleDetail()
                                        {
                                            RoleID = mobjRole.RoleID,
                                            RoleName = mobjRole.RoleName,
                                            CreatedBy = mobjRole.CreatedBy,
                                            CreatedDate = Convert.ToString(mobjRole.CreatedDate),
                                            ModifiedBy = mobjRole.ModifiedBy,
                                            ModifiedDate = Convert.ToString(mobjRole.ModifiedDate),
                                            UserId = mobjRole.UserId,
                                            IsActive = mobjRole.IsActive,
                                            CopyRoleId = mobjRole.CopyRoleId,
                                            AssignedRoleId = mobjRole.AssignedRoleId
                                        };
                                        if (objRoleDetail != null)
                                        {
                                            obj.RoleData = objRoleDetail;
                                        }
                                    }
                                    // Success messages and codes are set only after the procedure
                                    // reported Success, whether or not the read-back found the
                                    // row.
                                    obj.Message = GenericHandler.GetResourceValue("CustomRoleAdded", user_Language);
                                    obj.Status = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    return obj;
                                }
                                else
                                {
                                    // The procedure ran but returned a status other than
                                    // "Success", so no role data is attached.
                                    obj.Message = GenericHandler.GetResourceValue("CustomRoleNotAdded", user_Language);
                                    obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                                    obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return obj;
                                }

                            }
                            else
                            {
                                // The procedure returned no result row.
                                obj.Message = GenericHandler.GetResourceValue("CustomRoleNotAdded", user_Language);
                                obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return obj;
                            }
                        }
                        else
                        {
                            // A CopyRoleId of zero or less is rejected here. The user lookup has
                            // already run at this point, but nothing has been written.
                            obj.Message = GenericHandler.GetResourceValue("EmptyCopyRoleId", user_Language);
                            obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                            obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return obj;
                        }
                    }
                    else
                    {
                        // Reached when no account matches; the language is still unresolved at
                        // this point.
                        obj.Message = GenericHandler.GetResourceValue("invalidUser", user_Language);

                        obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                        obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return obj;
                    }
                }

            }
            catch (Exception ex)
            {
                // Status comes from the MessageLog enum name rather than a localized resource, and
                // Message keeps whatever was set before the exception, if anything.
                obj.Status = MessageLog.Failed.ToString();
                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Only reached after an exception, because every branch inside the try returns
            // earlier.
            ErrorLogging.LogInfo("Entered AddCustomRole Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(obj));
            return obj;

        }

        /// <summary>
        /// To GetRoleList
        /// </summary>
        /// <param name="RoleName"></param>
        /// <param name="LoggedInUserName"></param>
        /// <returns></returns>
        public GetRoleListResponse GetRoleList(string RoleName, string LoggedInUserName, DateTime StartDateTime, int ParentUserId)
        {
            GetRoleListResponse obj = new GetRoleListResponse();
            string user_Language = string.Empty;

            // Logs the request parameters; the response is logged further down only on the path
            // that falls out of the try.
            ErrorLogging.LogInfo("Entered GetRoleList Request: Role Name=" + RoleName + ", LoggedInUserName=" + LoggedInUserName + ", Start Datetime =" + StartDateTime);
            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    // Same account resolution as AddCustomRole: null means the login name and
                    // parent id pair is unknown.
                    var user_Details = objEntity.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user_Details, null))
                    {
                        user_Language = objDLDetails.GetUserLanguage(Convert.ToInt32(user_Details.UserId), Convert.ToBoolean(user_Details.IsSubUser));
                        int currentUserId;
                        // Sub users see the roles of their parent account.
                        if (user_Details.IsSubUser == true)
                        {
                            currentUserId = Convert.ToInt32(user_Details.Parent_UserId);
                        }
                        else
                        {
                            currentUserId = Convert.ToInt32(user_Details.UserId);
                        }
                        // Comparing with the parsed default DateTime, the value an unset DateTime
                        // holds, picks between a full list and an incremental list of roles
                        // changed since StartDateTime. The parse uses Convert.ToDateTime and so
                        // follows the current culture.
                        if (StartDateTime == Convert.ToDateTime("1/1/0001 12:00:00 AM"))
                        {
                            // Rows with UserId 0 are included with the account's own roles. No
                            // ordering is applied, so the order is whatever the database returns.
                            List<MobileRole> mobjRole = objEntity.MobileRole.Where(x => x.IsActive == true && x.IsDeleted == false && (x.UserId == 0 || x.UserId == currentUserId)).ToList();
                            if (mobjRole != null && mobjRole.Count > 0)
                            {
                                // Same projection as in AddCustomRole, with dates converted to
                                // culture-formatted strings.
                                var result = mobjRole.Select(role => new RoleDetail()
                                {
                                    RoleID = role.RoleID,
                                    RoleName = role.RoleName,
                                    IsActive = role.IsActive,
                                    CreatedBy = role.CreatedBy,
                                    CreatedDate = Convert.ToString(role.CreatedDate),
                                    ModifiedBy = role.ModifiedBy,
                                    UserId = role.UserId,
                                    ModifiedDate = Convert.ToString(role.ModifiedDate),
                                    CopyRoleId = role.CopyRoleId,
                                    AssignedRoleId = role.AssignedRoleId
                                });
                                // Materializing here runs the projection once over the in-memory
                                // list and stores it as the response data.
                                if (result != null)
                                {
                                    obj.ResponseData = result.ToList();
                                    obj.Message = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.Status = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                }
                                else
                                {
                                    obj.Status = MessageLog.Failed.ToString();
                                    obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    obj.Message = GenericHandler.GetResourceValue("RoleNotFound", user_Language);
                                    return obj;
                                }
                            }
                            else
                            {
                                // An empty result is reported as a RoleNotFound failure rather
                                // than a successful empty list.
                                obj.Status = MessageLog.Failed.ToString();
                                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                obj.Message = GenericHandler.GetResourceValue("RoleNotFound", user_Language);
                                return obj;
                            }
                        }
                        else
                        {
                            // The date filter uses >=, so a role modified exactly at StartDateTime
                            // is returned. For example, a StartDateTime of 10:00 includes a role
                            // modified at 10:00 but not one last modified at 09:59.
                            var mobjRole = objEntity.MobileRole.Where(x => x.ModifiedDate >= StartDateTime).Where(x => x.IsActive == true && x.IsDeleted == false && (x.UserId == 0 || x.UserId == currentUserId)).ToList();
                            if (mobjRole != null && mobjRole.Count > 0)
                            {
                                // Identical projection to the full-list branch, so both paths
                                // return the same field set.
                                var result = mobjRole.Select(role => new RoleDetail()
                                {
                                    RoleID = role.RoleID,
                                    RoleName = role.RoleName,
                                    IsActive = role.IsActive,
                                    CreatedBy = role.CreatedBy,
                                    CreatedDate = Convert.ToString(role.CreatedDate),
                                    ModifiedBy = role.ModifiedBy,
                                    UserId = role.UserId,
                                    ModifiedDate = Convert.ToString(role.ModifiedDate),
                                    CopyRoleId = role.CopyRoleId,
                                    AssignedRoleId = role.AssignedRoleId
                                });
                                // Sets the success response for the incremental branch.
                                if (result != null)
                                {
                                    obj.ResponseData = result.ToList();
                                    obj.Message = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.Status = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                }
                                else
                                {
                                    obj.Status = MessageLog.Failed.ToString();
                                    obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    obj.Message = GenericHandler.GetResourceValue("RoleNotFound", user_Language);
                                    return obj;
                                }
                            }
                            else
                            {
                                // When nothing changed since StartDateTime, the caller gets a
                                // failed status with RoleNotFound rather than an empty success.
                                obj.Status = MessageLog.Failed.ToString();
                                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                obj.Message = GenericHandler.GetResourceValue("RoleNotFound", user_Language);
                                return obj;
                            }
                        }
                    }
                    else
                    {
                        // Unknown login name and parent id pair.
                        obj.Message = GenericHandler.GetResourceValue("invalidUser", user_Language);

                        obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);

                        obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return obj;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch returns immediately, so the response log after the try is skipped on
                // errors.
                obj.Message = GenericHandler.GetResourceValue("RoleNotFound", user_Language);
                obj.Status = MessageLog.Failed.ToString();
                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
                return obj;
            }
            // Only reached after one of the success branches completes without returning.
            ErrorLogging.LogInfo("Entered GetRoleList Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(obj));
            return obj;

        }

        /// <summary>
        /// Applies the IsAllow flag of each entry in RoleAcess to the existing RolePermission rows
        /// of one module for the owning account. It does not insert rows, so a role without a row
        /// for this module is skipped without error.
        /// </summary>
        public UpdateRolePermissionResponse UpdateRolePermission(AddRolePermissionRequest addRolePermissionRequest)
        {
            UpdateRolePermissionResponse objAddRolePermissionResponse = new UpdateRolePermissionResponse();
            string user_Language = string.Empty;
            // Stays 0 until the account is resolved. Because the queries below also require UserId
            // != 0, an account that resolves to 0 updates nothing.
            int userId = 0;
            // Collects the ids of roles whose rows were updated as a comma-separated string; for
            // example, roles 3 then 5 give "3,5".
            string IsAllow = string.Empty;
            try
            {
                using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
                {
                    var user_Details = objMobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(addRolePermissionRequest.LoggedInUserName, addRolePermissionRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user_Details, null))
                    {
                        user_Language = objDLDetails.GetUserLanguage(Convert.ToInt32(user_Details.UserId), Convert.ToBoolean(user_Details.IsSubUser));
                        // if the user is a sub user then retrieve his parent user id and use it to check for availability in role table, otherwise use the mobile user id itself
                        if (user_Details.IsSubUser == true)
                        {
                            // Permissions are stored under the parent account, so a sub user edits
                            // the parent's rows.
                            userId = Convert.ToInt32(user_Details.Parent_UserId);
                        }
                        else
                            userId = user_Details.UserId ?? 0;
                        // A null or empty RoleAcess list yields ModuleNotFound instead of a no-op
                        // success.
                        if (addRolePermissionRequest.RoleAcess != null && addRolePermissionRequest.RoleAcess.Count > 0)
                        {
                            foreach (RoleDetails objRoleAccessDetails in addRolePermissionRequest.RoleAcess)
                            {
                                // Matches rows by module, the request role and the owning account.
                                // Rows with UserId 0 are excluded, so rows shared across accounts
                                // are never changed here.
                                var RoleModuleAccessdata = objMobileAppEntities.RolePermission.Where(x => x.ModuleID == addRolePermissionRequest.ModuleId && x.RoleID == objRoleAccessDetails.RoleID && x.UserId != 0 && x.UserId == userId).ToList();
                                if (RoleModuleAccessdata != null && RoleModuleAccessdata.Count > 0)
                                {
                                    foreach (var objRolePermission in RoleModuleAccessdata)
                                    {
                                        // for Cash management assigning the mod 
                                        if (objRolePermission.ModuleID == MobileAppStaticValue.AllCashPermissions && objRoleAccessDetails.IsAllow)
                                        {
                                            var cashManagementlist = objMobileAppEntities.RolePermission.Where(x => x.ModuleGroupID == MobileAppStaticValue.CashManagement && x.RoleID == objRoleAccessDetails.RoleID && x.UserId != 0 && x.UserId == userId).ToList();
                                            if (cashManagementlist != null && cashManagementlist.Count > 0)
                                            {
                                                foreach (var items in cashManagementlist)
                                                {
                                                    items.IsAllow = true;
                                                    // Each change is saved separately with no
                                                    // surrounding transaction, so an exception partway
                                                    // through leaves the earlier rows already committed.
                                                    objMobileAppEntities.SaveChanges();
                                                }
                                            }
                                            // The AllCashPermissions row itself takes the
                                            // requested value after its group rows have been
                                            // enabled.
                                            objRolePermission.IsAllow = objRoleAccessDetails.IsAllow;
                                            objMobileAppEntities.SaveChanges();
                                        }

                                        else
                                        {
                                            // Any other module, or AllCashPermissions being
                                            // revoked, just takes the requested flag.
                                            objRolePermission.IsAllow = objRoleAccessDetails.IsAllow;
                                            objMobileAppEntities.SaveChanges();
                                        }

                                    }
                                    // The first id is appended without a leading comma, and later
                                    // ids are prefixed with one.
                                    if (string.IsNullOrEmpty(IsAllow))
                                    { IsAllow = IsAllow + objRoleAccessDetails.RoleID; }
                                    else
                                    { IsAllow = IsAllow + "," + objRoleAccessDetails.RoleID; }

                                }

                            }
                            // Success is reported even if none of the requested roles matched a
                            // row for this module and account.
                            objAddRolePermissionResponse.Message = GenericHandler.GetResourceValue("RoleUpdated", user_Language);
                            objAddRolePermissionResponse.Status = GenericHandler.GetResourceValue("Success", user_Language);
                            objAddRolePermissionResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            return objAddRolePermissionResponse;
                        }
                        else
                        {
                            // Falls through to the final return rather than returning here.
                            objAddRolePermissionResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", user_Language);
                            objAddRolePermissionResponse.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                            objAddRolePermissionResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // Unknown login name and parent id pair; no rows are touched.
                        objAddRolePermissionResponse.Message = GenericHandler.GetResourceValue("invalidUser", user_Language);

                        objAddRolePermissionResponse.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                        objAddRolePermissionResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return objAddRolePermissionResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from SaveChanges, is reported as ModuleNotFound.
                // Rows saved before the failure stay changed.
                ErrorLogging.LogError(ex);
                objAddRolePermissionResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", user_Language);
                objAddRolePermissionResponse.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                objAddRolePermissionResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            // Reached from the empty-RoleAcess branch and from the catch.
            return objAddRolePermissionResponse;
        }

        /// <summary>
        /// To GetRolePermisions
        /// </summary>
        /// <param name="objRolePermisionRequest"></param>
        /// <returns></returns>
        public GetRolePermisionResponse GetRolePermisions(RolePermisionRequest objRolePermisionRequest)
        {
            // Builds one entry per module name, each listing the owning account's roles with their
            // IsAllow flag for that module.
            GetRolePermisionResponse objOutRolePermission = new GetRolePermisionResponse();
            string user_Language = string.Empty;
            int userId = 0;
            try
            {
                using (MobileApp_Entities objMobileAppEntities = new MobileApp_Entities())
                {
                    var user_Details = objMobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(objRolePermisionRequest.LoggedInUserName, objRolePermisionRequest.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user_Details, null))
                    {
                        // Language is resolved from the caller's own id, as in the other methods.
                        user_Language = objDLDetails.GetUserLanguage(Convert.ToInt32(user_Details.UserId), Convert.ToBoolean(user_Details.IsSubUser));
                        // if the user is a sub user then retrieve his parent user id and use it to check for availability in role table, otherwise use the mobile user id itself
                        if (user_Details.IsSubUser == true)
                        {
                            // Sub users read the permission matrix of their parent account.
                            userId = Convert.ToInt32(user_Details.Parent_UserId);
                        }
                        else
                            userId = user_Details.UserId ?? 0;
                        // The procedure is called without parameters; the account filter is
                        // applied in memory on the returned rows below.
                        List<usp_GetRolePermissionDetails_Result> usp_GetRolePermissionDetails_Result = objMobileAppEntities.usp_GetRolePermissionDetails().Distinct().ToList();
                        if (usp_GetRolePermissionDetails_Result != null && usp_GetRolePermissionDetails_Result.Count > 0)
                        {
                            List<RolePermisionResponse> lstRolePermissions = new List<RolePermisionResponse>();
                            // Only the owning account's rows are kept, so rows with UserId 0 or
                            // belonging to other accounts are excluded.
                            List<usp_GetRolePermissionDetails_Result> AccessList = usp_GetRolePermissionDetails_Result.Where(x => x.UserId == userId).ToList();
                            // Module names are taken from all returned rows, not only the
                            // account's. A module that appears only for other accounts still
                            // produces an entry, with ModuleID 0 and an empty RoleAcess list.
                            List<string> listModuleNames = (usp_GetRolePermissionDetails_Result.Select(x => x.ModuleName)).Distinct().ToList();
                            // If the account has no rows, ResponseData is an empty list and the
                            // status is still Success.
                            if (AccessList != null && AccessList.Count > 0 && listModuleNames != null && listModuleNames.Count > 0)
                            {
                                for (int i = 0; i < listModuleNames.Count; i++)
                                {
                                    RolePermisionResponse objRolePermission = new RolePermisionResponse();
                                    List<RoleDetails> AccessDetails = new List<RoleDetails>();
                                    string objModuleName = listModuleNames[i].ToString();
                                    objRolePermission.ModuleName = objModuleName;
                                    // ModuleID comes from the account's first row with this name;
                                    // with no such row, FirstOrDefault gives 0.
                                    int ModuleId = (AccessList.Where(x => x.ModuleName == objRolePermission.ModuleName).Select(x => x.ModuleID).FirstOrDefault());
                                    objRolePermission.ModuleID = ModuleId;
                                    string objModuleGroupName = (AccessList.Where(x => x.ModuleName == objRolePermission.ModuleName).Select(x => x.ModuleGroupName).FirstOrDefault());
                                    objRolePermission.ModuleGroupName = objModuleGroupName;
                                    // The group id is looked up by group name among the account's
                                    // rows. A missing value is turned into 0 for the response.
                                    int? objModuleGroupID = (AccessList.Where(x => x.ModuleGroupName == objRolePermission.ModuleGroupName).Select(x => x.ModuleGroupID).FirstOrDefault());
                                    objRolePermission.ModuleGroupId = objModuleGroupID ?? 0;
                                    // The list is attached before it is filled, so the entries
                                    // added in the loop below appear in the response.
                                    objRolePermission.RoleAcess = AccessDetails;
                                    // This filter is deferred and evaluated twice, once by Count
                                    // and once by foreach, over the in-memory list.
                                    var filteredAccessList = AccessList.Where(x => x.ModuleName == objRolePermission.ModuleName);
                                    if (filteredAccessList != null && filteredAccessList.Count() > 0)
                                    {
                                        foreach (var item in filteredAccessList)
                                        {
                                            RoleDetails objAccess = new RoleDetails();
                                            objAccess.RoleID = item.RoleID;
                                            // Role names are trimmed; a null RoleName throws here
                                            // and the whole call ends in the ModuleNotFound catch.
                                            objAccess.RoleName = item.RoleName.Trim();
                                            objAccess.IsAllow = item.IsAllow;
                                            AccessDetails.Add(objAccess);
                                        }
                                    }
                                    lstRolePermissions.Add(objRolePermission);
                                }
                            }
                            // Set whenever the procedure returned rows, even if no entries were
                            // built.
                            objOutRolePermission.ResponseData = lstRolePermissions;
                        }
                        else
                        {
                            // The procedure returned no rows for any account.
                            objOutRolePermission.Message = GenericHandler.GetResourceValue("ModuleNotFound", user_Language);
                            objOutRolePermission.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                            objOutRolePermission.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objOutRolePermission;
                        }
                        // Success is set for both a filled and an empty permission list.
                        objOutRolePermission.Message = GenericHandler.GetResourceValue("Success", user_Language);
                        objOutRolePermission.Status = GenericHandler.GetResourceValue("Success", user_Language);
                        objOutRolePermission.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // Unknown login name and parent id pair; ResponseData is not set.
                        objOutRolePermission.Message = GenericHandler.GetResourceValue("invalidUser", user_Language);

                        objOutRolePermission.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                        objOutRolePermission.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a null role name, is reported as ModuleNotFound.
                objOutRolePermission.Message = GenericHandler.GetResourceValue("ModuleNotFound", user_Language);
                objOutRolePermission.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                objOutRolePermission.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return objOutRolePermission;
        }

        /// <summary>
        /// To Get Rolewise User List
        /// </summary>
        /// <param name="LoggedInUserName"></param>
        /// <param name="RoleId"></param>
        /// <returns></returns>
        public RolewiseUserDetailResponse GetRolewiseUserList(string LoggedInUserName, int RoleId, int ParentUserId = 0)
        {
            // Lists the users assigned to one role within the owning account, using the
            // USP_GetRolewiseUserDetails procedure.
            RolewiseUserDetailResponse obj = new RolewiseUserDetailResponse();
            string user_Language = string.Empty;

            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    var user_Details = objEntity.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user_Details, null))
                    {
                        // Messages use the caller's own language even when the query runs under
                        // the parent account.
                        user_Language = objDLDetails.GetUserLanguage(Convert.ToInt32(user_Details.UserId), Convert.ToBoolean(user_Details.IsSubUser));

                        // retrieve the parent id if the user is a sub user and use the same to fetch the respective users
                        int userId;
                        // Users are fetched under the parent account, so a sub user sees the same
                        // role members as the parent.
                        if (user_Details.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(user_Details.Parent_UserId);
                        }
                        else
                        {
                            userId = Convert.ToInt32(user_Details.UserId);
                        }

                        // A RoleId of zero or less is rejected with RoleNotPresent without calling
                        // the procedure.
                        if (RoleId > 0)
                        {
                            // The procedure receives the role and the owning account id, and its
                            // rows are materialized at once.
                            var result = objEntity.USP_GetRolewiseUserDetails(RoleId, userId).ToList();
                            if (result != null && result.Count > 0)
                            {
                                // A null RoleId becomes 0. IsSubuser is numeric: 0 maps to false
                                // and any other value, such as 1 or 2, maps to true.
                                var userlist = result.Select(item => new RolewiseUserDetail()
                                {
                                    RoleId = item.RoleId ?? 0,
                                    RoleName = item.RoleName,
                                    UserId = item.UserId,
                                    UserName = item.UserName,
                                    EmailId = item.EmailId,
                                    FirstName = item.FirstName,
                                    LastName = item.LastName,
                                    IsSubUser = item.IsSubuser == 0 ? false : true
                                });
                                if (userlist != null)
                                {
                                    // The projection runs here, once, when it is turned into the
                                    // response list.
                                    obj.ResponseData = userlist.ToList();
                                    obj.Message = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.Status = GenericHandler.GetResourceValue("Success", user_Language);
                                    obj.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                }
                                else
                                {
                                    obj.Message = GenericHandler.GetResourceValue("RoleNotPresent", user_Language);
                                    obj.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                                    obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return obj;
                                }
                            }
                            else
                            {
                                // A role with no users is reported as RoleNotPresent rather than
                                // as an empty success.
                                obj.Message = GenericHandler.GetResourceValue("RoleNotPresent", user_Language);
                                obj.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return obj;
                            }

                        }
                        else
                        {
                            // Reached for a non-positive RoleId; the user lookup has run but
                            // nothing else.
                            obj.Message = GenericHandler.GetResourceValue("RoleNotPresent", user_Language);
                            obj.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                            obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return obj;
                        }
                    }
                    else
                    {
                        // Unknown login name and parent id pair.
                        obj.Message = GenericHandler.GetResourceValue("invalidUser", user_Language);

                        obj.Status = GenericHandler.GetResourceValue("Failed", user_Language);
                        obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return obj;
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported with the same RoleNotPresent message as an empty result,
                // and the error is logged.
                obj.Message = GenericHandler.GetResourceValue("RoleNotPresent", user_Language);
                obj.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                obj.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
                return obj;
            }
            // Reached after the success branch, which sets its fields without returning.
            return obj;
        }

        /// <summary>
        /// Shared helper used by every method, only for GetUserLanguage; it is created with each
        /// DLRolePermission instance.
        /// </summary>
        DLDetails objDLDetails = new DLDetails();
    }
}
