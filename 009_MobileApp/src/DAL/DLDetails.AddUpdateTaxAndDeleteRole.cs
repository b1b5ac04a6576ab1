/*
 * Data-access methods for a signed-in mobile user: soft-deleting a role (and hard-deleting its
 * permission rows), and listing, reading, adding, updating and deactivating taxes. Each method
 * first resolves the caller through usp_MultipleMobileMerchantIdByEmailId with the login name and
 * parent id, taking the first row. It then maps a sub-user to its parent's id, so all roles and
 * taxes are owned by, and checked against, the top-level account. Each method opens its own
 * MobileApp_Entities context, builds a response object with localized Message and Status text plus
 * a StatusCode, and catches any exception into a failed response. Most methods also log the
 * serialized response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using MobileApp.Model;
using MobileApp.Utility;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Get Delete information  
        /// </summary>
        /// <param name="RoleID"></param>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <returns></returns>
        public RoleDataResponse DeleteRole(int RoleID, string LoggedInUserName, int ParentUserId)
        {
            // Built up through the method and returned on every path; the early returns hand back
            // this same object after filling in the failure fields.
            RoleDataResponse RoleDataResponse = new RoleDataResponse();
            string userLanguage = string.Empty;
            // Logged before any database work, so the request appears in the log even when user
            // lookup or deletion later throws.
            ErrorLogging.LogInfo("Entered Role  Method Request: ModifierID=" + RoleID + ", LoggedInUserName=" + LoggedInUserName);
            try
            {
                using (var entities = new MobileApp_Entities())
                {
                    // Only the first row from the procedure is used; if the login name and parent
                    // id match nothing, the method falls through to the invalidUser response.
                    var userDetail = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(userDetail, null))
                    {
                        // Language is resolved from the caller's own UserId and sub-user flag, not
                        // the parent's, so a sub-user gets messages in their own language.
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetail.UserId), Convert.ToBoolean(userDetail.IsSubUser));
                        // RoleID 0 is refused before any role lookup and gets the same
                        // RoleNotFound answer as a role that does not exist for this owner.
                        if (RoleID == 0)
                        {
                            RoleDataResponse.Message = GenericHandler.GetResourceValue("RoleNotFound", userLanguage);
                            RoleDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return RoleDataResponse;
                        }
                        // CheckRoleExits returning a positive count blocks the delete with the
                        // restriction message; nothing has been changed in the database at this
                        // point.
                        if (CheckRoleExits(RoleID) > 0)
                        {
                            RoleDataResponse.Message = GenericHandler.GetResourceValue("roleristrictionmessage", userLanguage);
                            RoleDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return RoleDataResponse;
                        }
                        // A sub-user acts for its parent, so the owner id is Parent_UserId; for
                        // example, a sub-user 57 whose Parent_UserId is 12 can only delete roles
                        // whose UserId is 12.
                        int UserId = userDetail.IsSubUser == true ? Convert.ToInt32(userDetail.Parent_UserId) : Convert.ToInt32(userDetail.UserId);
                        // The role must belong to this owner; the UserId != 0 condition also
                        // excludes rows stored with owner 0, so they can never be matched here.
                        var MobileTax = entities.MobileRole.Where(x => x.RoleID == RoleID && x.UserId != 0 && x.UserId == UserId).FirstOrDefault();
                        if (MobileTax == null)
                        {
                            RoleDataResponse.Message = GenericHandler.GetResourceValue("RoleNotFound", userLanguage);
                            RoleDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return RoleDataResponse;
                        }

                        // Soft delete: the role row stays in the table with IsActive false and
                        // IsDeleted true. ModifiedBy and DeletedBy record the caller's own UserId,
                        // which for a sub-user differs from the owner id used in the lookup.
                        MobileTax.IsActive = false;
                        MobileTax.IsDeleted = true;
                        MobileTax.ModifiedBy = userDetail.UserId;
                        MobileTax.ModifiedDate = DateTime.Now;
                        MobileTax.DeletedBy = userDetail.UserId;
                        // The role change is committed before the permission rows are touched. If
                        // a later permission delete throws, the role stays marked deleted and the
                        // catch still reports RoleNotDeleted.
                        entities.SaveChanges();

                        // Selects permission rows by RoleID with any non-zero UserId; unlike the
                        // role lookup, this query does not filter on the owner id.
                        var objPermission = entities.RolePermission.Where(x => x.RoleID == RoleID && x.UserId != 0).ToList();
                        if (objPermission != null && objPermission.Count > 0)
                        {
                            foreach (var list in objPermission)
                            {
                                // Each permission row is hard-deleted and saved one at a time, so
                                // rows already removed stay removed if a later save fails.
                                entities.Entry(list).State = EntityState.Deleted;
                                entities.SaveChanges();
                            }
                        }

                        // Success is reported only after the role update and all permission
                        // deletes have been saved.
                        RoleDataResponse.Message = GenericHandler.GetResourceValue("RoleDeleted", userLanguage);
                        RoleDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                        RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // Reached when the procedure returns no row. GetUserLanguage has not run,
                        // so the message is looked up with userLanguage still at its initial
                        // value.
                        RoleDataResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        RoleDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup, the role check or the saves ends here.
                // userLanguage holds whatever was resolved before the failure.
                RoleDataResponse.Message = GenericHandler.GetResourceValue("RoleNotDeleted", userLanguage);
                RoleDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                RoleDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError((ex));
            }
            // Logged on every path that does not return early, including after the catch.
            ErrorLogging.LogInfo("Entered Role delete Method Response:" + new JavaScriptSerializer().Serialize(RoleDataResponse));
            return RoleDataResponse;
        }
        /// <summary>
        /// Get Tax List 
        /// </summary>
        /// <param name="Taxname"></param>
        /// <param name="loggedInUserName"></param>
        /// <returns></returns>
        public TaxDataResponse GetTaxList(string taxName, string loggedInUserName, DateTime StartDateTime, int ParentUserId)
        {
            // Holds gateway taxes first and then, when found, the matching non-gateway taxes
            // appended after them.
            TaxDataResponse taxDataResponse = new TaxDataResponse();
            string userLanguage = string.Empty;
            ErrorLogging.LogInfo("Entered Tax List Method Request: Role Name=" + taxName + ", LoggedInUserName=" + loggedInUserName + ", Start Datetime =" + StartDateTime);
            try
            {
                using (MobileApp_Entities mobileAppEntities = new MobileApp_Entities())
                {
                    // Same caller lookup as the other methods; a missing row leads to the
                    // invalidUser branch, which returns before the final log line.
                    var userDetail = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(loggedInUserName, ParentUserId).FirstOrDefault();

                    if (!object.Equals(userDetail, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetail.UserId), Convert.ToBoolean(userDetail.IsSubUser));
                        // Taxes are owned through CreatedBy, so a sub-user sees the taxes its
                        // parent owns.
                        int UserId = userDetail.IsSubUser == true ? Convert.ToInt32(userDetail.Parent_UserId) : Convert.ToInt32(userDetail.UserId);

                        // Gateway taxes are included whatever taxName and StartDateTime are, but
                        // only when active and not deleted.
                        var mobileTax = mobileAppEntities.MobileTax.Where(x => x.CreatedBy == UserId && x.IsDeleted == false && x.IsGatewayTax == true && x.IsActive == true);
                        // The query runs in the database at ToList, and the projection to Tax
                        // happens in memory. This lets Convert.ToString format the dates, which
                        // the LINQ to Entities provider could not translate.
                        var taxRow = from obj in mobileTax.ToList()
                                     select new Tax
                                     {
                                         TaxId = obj.TaxId,
                                         TaxName = obj.TaxName,
                                         Percentage = obj.Percentage,
                                         IsDefault = obj.IsDefault,
                                         IsActive = obj.IsActive,
                                         IsDeleted = obj.IsDeleted,
                                         CreatedBy = obj.CreatedBy,
                                         CreatedDate = Convert.ToString(obj.CreatedDate),
                                         ModifiedBy = obj.ModifiedBy,
                                         ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                         IsGatewayTax = obj.IsGatewayTax
                                     };


                        // ResponseData is set here even when empty, so the AddRange calls below
                        // always have a list to append to.
                        taxDataResponse.ResponseData = taxRow.ToList();
                        var taxList = new List<MobileTax>();
                        // The string is parsed with the current culture. Where it reads as
                        // midnight on 1 January of year 1, it equals default(DateTime), so a
                        // caller that leaves StartDateTime unset gets the full name-filtered list
                        // instead of a changes-since list.
                        if (StartDateTime == Convert.ToDateTime("1/1/0001 12:00:00 AM"))
                        {
                            // Non-gateway taxes are matched by substring on TaxName, so taxName
                            // "VA" returns both "VAT" and "Nevada". This branch does not filter on
                            // IsActive or IsDeleted, so inactive and deleted taxes are returned
                            // too.
                            taxList = mobileAppEntities.MobileTax.Where(x => x.CreatedBy == UserId && x.TaxName.Contains(taxName) && x.IsGatewayTax == false).ToList();
                            if (taxList != null && taxList.Count > 0)
                            {
                                var taxRowI = from obj in taxList
                                              select new Tax
                                              {
                                                  TaxId = obj.TaxId,
                                                  TaxName = obj.TaxName,
                                                  Percentage = obj.Percentage,
                                                  IsDefault = obj.IsDefault,
                                                  IsActive = obj.IsActive,
                                                  IsDeleted = obj.IsDeleted,
                                                  CreatedBy = obj.CreatedBy,
                                                  CreatedDate = Convert.ToString(obj.CreatedDate),
                                                  ModifiedBy = obj.ModifiedBy,
                                                  ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                                  IsGatewayTax = obj.IsGatewayTax
                                              };

                                taxDataResponse.ResponseData.AddRange(taxRowI.ToList());
                            }
                        }
                        else
                        {
                            // Incremental form of the same query: only non-gateway taxes with
                            // ModifiedDate at or after StartDateTime. A tax edited at 10:05
                            // appears when StartDateTime is 10:00 but not when it is 10:06.
                            taxList = mobileAppEntities.MobileTax.Where(x => x.ModifiedDate >= StartDateTime).Where(x => x.CreatedBy == UserId && x.TaxName.Contains(taxName) && x.IsGatewayTax == false).ToList();
                            if (taxList != null && taxList.Count > 0)
                            {
                                var taxRowI = from obj in taxList
                                              select new Tax
                                              {
                                                  TaxId = obj.TaxId,
                                                  TaxName = obj.TaxName,
                                                  Percentage = obj.Percentage,
                                                  IsDefault = obj.IsDefault,
                                                  IsActive = obj.IsActive,
                                                  IsDeleted = obj.IsDeleted,
                                                  CreatedBy = obj.CreatedBy,
                                                  CreatedDate = Convert.ToString(obj.CreatedDate),
                                                  ModifiedBy = obj.ModifiedBy,
                                                  ModifiedDate = Convert.ToString(obj.ModifiedDate),
                                                  IsGatewayTax = obj.IsGatewayTax
                                              };

                                taxDataResponse.ResponseData.AddRange(taxRowI.ToList());
                            }
                        }
                        // Success depends on the combined list, so an owner with at least one
                        // active gateway tax always gets Success, even when no non-gateway tax
                        // matches taxName.
                        if (taxDataResponse.ResponseData != null && taxDataResponse.ResponseData.Count > 0)
                        {
                            taxDataResponse.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            taxDataResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                            taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // Returns without the response log line that the other paths write after
                        // the using block.
                        taxDataResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return taxDataResponse;
                    }
                }


            }
            catch (Exception ex)
            {
                // Status here is the enum name from MessageLog.Failed rather than localized text,
                // unlike the Status set on the non-exception paths.
                taxDataResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                taxDataResponse.Status = MessageLog.Failed.ToString();
                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError((ex));
            }
            // Written for both the success and the not-found outcomes, and after the catch.
            ErrorLogging.LogInfo("Entered Role Get list Method Response:" + new JavaScriptSerializer().Serialize(taxDataResponse));
            return taxDataResponse;
        }
        /// <summary>
        /// Add or Update Tax method
        /// </summary>
        /// <param name="taxRequest">This parameter contains all data which tending to save into the database</param>
        /// <returns></returns>
        public TaxDataResponse AddUpdateTax(TaxRequest taxRequest)
        {
            TaxDataResponse taxDataResponse = new TaxDataResponse();
            MobileTax MobileTax = new MobileTax();
            List<Tax> tax = new List<Tax>();
            string userLanguage = string.Empty;
            // TaxId decides the action below: zero or negative inserts a new tax, positive updates
            // the existing one with that id.
            ErrorLogging.LogInfo("Entered Role Add/Update Tax Request: Tax ID=" + taxRequest.TaxId + ", Tax Name=" + taxRequest.TaxName + ", LoggedInUserName=" + taxRequest.LoggedInUserName);
            try
            {
                using (MobileApp_Entities mobileAppEntities = new MobileApp_Entities())
                {
                    var userDetail = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(taxRequest.LoggedInUserName, taxRequest.ParentUserId).FirstOrDefault();
                    // Fails when the procedure returns no row, or when the row has neither a
                    // UserId nor a Parent_UserId, since no owner id could then be derived.
                    // GetUserLanguage is never called in this method, so every message uses the
                    // initial userLanguage value.
                    if (userDetail == null || (userDetail.UserId == null && userDetail.Parent_UserId == null))
                    {
                        taxDataResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                    else
                    {
                        // As elsewhere, a sub-user's taxes are created and checked under its
                        // parent's id.
                        int UserId = userDetail.IsSubUser == true ? Convert.ToInt32(userDetail.Parent_UserId) : Convert.ToInt32(userDetail.UserId);
                        // TaxId 0 or below means insert.
                        if (taxRequest.TaxId <= 0)
                        {
                            // Duplicate check compares trimmed, lower-cased names among this
                            // owner's non-deleted taxes, so " Vat " collides with an existing
                            // "VAT". Deleted taxes do not block reuse of a name.
                            var mobiletax = mobileAppEntities.MobileTax.Where(x => (x.TaxName.Trim().ToLower() == taxRequest.TaxName.Trim().ToLower()) && x.CreatedBy == UserId && x.IsDeleted == false);
                            if (mobiletax.Any())
                            {
                                // When a name matches, only the first matching row's IsActive
                                // picks the message, telling the caller whether the clash is with
                                // an inactive tax.
                                if (mobiletax.FirstOrDefault().IsActive == false)
                                {
                                    taxDataResponse.Message = GenericHandler.GetResourceValue("TaxExistsButInactive", userLanguage);
                                }
                                else
                                {
                                    taxDataResponse.Message = GenericHandler.GetResourceValue("TaxExist", userLanguage);
                                }

                                taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The name is stored trimmed, matching the trimmed comparison used
                                // in the duplicate check. IsGatewayTax is not set here, so the new
                                // row keeps the entity's default for that column.
                                MobileTax.TaxName = taxRequest.TaxName.Trim();
                                MobileTax.Percentage = taxRequest.Percentage;
                                MobileTax.IsDefault = taxRequest.IsDefault;
                                MobileTax.CreatedBy = UserId;
                                MobileTax.CreatedDate = DateTime.Now;
                                MobileTax.IsActive = taxRequest.IsActive;
                                MobileTax.IsDeleted = false;
                                MobileTax.ModifiedBy = UserId;
                                MobileTax.ModifiedDate = DateTime.Now;
                                // Insert is committed immediately. The same MobileTax instance is
                                // echoed back at the end, with whatever TaxId it carries after
                                // saving.
                                mobileAppEntities.MobileTax.Add(MobileTax);
                                mobileAppEntities.SaveChanges();

                                taxDataResponse.Message = GenericHandler.GetResourceValue("TaxAdded", userLanguage);
                                taxDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }
                        else
                        {
                            // For an update, the duplicate check excludes the tax being edited, so
                            // saving a tax under its own name, or a different casing of it, is
                            // allowed.
                            var mobiletax = mobileAppEntities.MobileTax.Where(x => x.TaxName.Trim().ToLower() == taxRequest.TaxName.Trim().ToLower() && x.CreatedBy == UserId && x.TaxId != taxRequest.TaxId && x.IsDeleted == false);
                            if (mobiletax.Any())
                            {
                                if (mobiletax.FirstOrDefault().IsActive == false)
                                {
                                    taxDataResponse.Message = GenericHandler.GetResourceValue("TaxExistsButInactive", userLanguage);
                                }
                                else
                                {
                                    taxDataResponse.Message = GenericHandler.GetResourceValue("TaxExist", userLanguage);
                                }
                                taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                // The target must belong to this owner and not be deleted; a null
                                // IsDeleted counts as not deleted. An unknown id, another owner's
                                // id or a deleted tax all lead to TaxNotExist.
                                MobileTax MobileTax1 = mobileAppEntities.MobileTax.Where(x => x.TaxId == taxRequest.TaxId && x.CreatedBy == UserId && (x.IsDeleted == null || x.IsDeleted == false)).FirstOrDefault();
                                if (MobileTax1 != null)
                                {
                                    MobileTax1.TaxName = taxRequest.TaxName.Trim();
                                    MobileTax1.Percentage = taxRequest.Percentage;
                                    MobileTax1.IsDefault = taxRequest.IsDefault;
                                    MobileTax1.IsActive = taxRequest.IsActive;
                                    // IsDeleted is only ever moved to true, and only when it is
                                    // not already true. A request carrying IsDeleted false leaves
                                    // the flag unchanged, so this method cannot undelete a tax.
                                    if(MobileTax1.IsDeleted!= taxRequest.IsDeleted&& taxRequest.IsDeleted == true)
                                    {
                                        MobileTax1.IsDeleted = taxRequest.IsDeleted;
                                        taxDataResponse.Message = GenericHandler.GetResourceValue("TaxDeleted", userLanguage);
                                    }
                                    else
                                    { 
                                        taxDataResponse.Message = GenericHandler.GetResourceValue("TaxUpdated", userLanguage);
                                    }

                                    // ModifiedBy records the owner id, not the sub-user's own id.
                                    MobileTax1.ModifiedBy = UserId;
                                    MobileTax1.ModifiedDate = DateTime.Now;

                                    mobileAppEntities.SaveChanges();
                                    // Points MobileTax at the updated entity so the shared code
                                    // below echoes the saved values.
                                    MobileTax = MobileTax1;

                                    taxDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                    taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                }
                                else
                                {
                                    taxDataResponse.Message = GenericHandler.GetResourceValue("TaxNotExist", userLanguage);

                                    taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                    taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                }
                            }
                        }
                        // After an insert or update, MobileTax refers to the saved entity, which
                        // is copied into the one-element list set as ResponseData.
                        if (MobileTax != null)
                        {
                            tax.Add(new Tax
                            {
                                TaxId = MobileTax.TaxId,
                                TaxName = MobileTax.TaxName,
                                Percentage = MobileTax.Percentage,
                                IsDefault = MobileTax.IsDefault,
                                CreatedBy = MobileTax.CreatedBy,
                                CreatedDate = Convert.ToString(MobileTax.CreatedDate),
                                IsActive = MobileTax.IsActive,
                                IsDeleted = MobileTax.IsDeleted,
                                ModifiedBy = MobileTax.ModifiedBy,
                                ModifiedDate = Convert.ToString(MobileTax.ModifiedDate),
                                IsGatewayTax = MobileTax.IsGatewayTax
                            });
                        }
                        // ResponseData is assigned on every path past the user check, whether the
                        // insert or update succeeded or not.
                        taxDataResponse.ResponseData = tax;
                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures from both the duplicate queries and SaveChanges; as in
                // GetTaxList, Status is the MessageLog enum name.
                taxDataResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                taxDataResponse.Status = MessageLog.Failed.ToString();
                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError((ex));
            }
            ErrorLogging.LogInfo("Entered Add/Update Tax Method Response:" + new JavaScriptSerializer().Serialize(taxDataResponse));
            return taxDataResponse;
        }
        /// <summary>
        /// Get Tax method
        /// </summary>
        /// <param name="TaxID"></param>
        /// <param name="LoggedInUserName"></param>
        /// <returns></returns>
        public TaxDataResponse GetMobileTax(int TaxID, string LoggedInUserName, int ParentUserId)
        {
            TaxDataResponse taxDataResponse = new TaxDataResponse();
            string userLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities mobileAppEntities = new MobileApp_Entities())
                {
                    var userDetail = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();

                    if (!object.Equals(userDetail, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetail.UserId), Convert.ToBoolean(userDetail.IsSubUser));

                        int UserId = userDetail.IsSubUser == true ? Convert.ToInt32(userDetail.Parent_UserId) : Convert.ToInt32(userDetail.UserId);
                        // Matches on id and owner only, with no IsActive or IsDeleted filter, so
                        // inactive and deleted taxes are still returned.
                        var taxList = mobileAppEntities.MobileTax.Where(x => x.TaxId == TaxID && x.CreatedBy == UserId).ToList();
                        if (taxList != null && taxList.Count > 0)
                        {
                            // The projection leaves IsDeleted and IsGatewayTax unset, unlike the
                            // other tax responses in this class.
                            var tax = from obj in taxList
                                      select new Tax
                                      {
                                          TaxId = Convert.ToInt32(obj.TaxId),
                                          TaxName = obj.TaxName,
                                          Percentage = obj.Percentage,
                                          IsDefault = obj.IsDefault,
                                          IsActive = obj.IsActive,
                                          CreatedBy = obj.CreatedBy,
                                          CreatedDate = Convert.ToString(obj.CreatedDate),
                                          ModifiedBy = obj.ModifiedBy,
                                          ModifiedDate = Convert.ToString(obj.ModifiedDate)
                                      };

                            taxDataResponse.ResponseData = tax.ToList();
                            taxDataResponse.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Returned when the id does not exist for this owner. This method
                            // writes no request or response log lines on any path.
                            taxDataResponse.Status = MessageLog.Failed.ToString();
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            taxDataResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                            return taxDataResponse;
                        }
                    }
                    else
                    {
                        taxDataResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                taxDataResponse.Status = MessageLog.Failed.ToString();
                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                taxDataResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                ErrorLogging.LogError((ex));
            }
            return taxDataResponse;
        }
        /// <summary>
        /// ParentUserId defaults to 0 so callers can omit it; the value is passed to the user
        /// lookup procedure unchanged.
        /// </summary>
        public TaxDataResponse DeleteMobileTax(int TaxID, string LoggedInUserName, int ParentUserId = 0)
        {
            TaxDataResponse taxDataResponse = new TaxDataResponse();
            List<Tax> tax = new List<Tax>();
            string userLanguage = string.Empty;
            ErrorLogging.LogInfo("Entered Detete Tax Method Request: TaxID=" + TaxID + ", LoggedInUserName=" + LoggedInUserName);
            try
            {
                using (MobileApp_Entities mobileAppEntities = new MobileApp_Entities())
                {
                    var userDetail = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(userDetail, null))
                    {
                        // Owner id is resolved before the language here, but both come from the
                        // same row, so the order does not change the result.
                        int UserId = userDetail.IsSubUser == true ? Convert.ToInt32(userDetail.Parent_UserId) : Convert.ToInt32(userDetail.UserId);
                        userLanguage = GetUserLanguage(Convert.ToInt32(userDetail.UserId), Convert.ToBoolean(userDetail.IsSubUser));
                        // Only the owner's tax can be found; any other id, including one owned by
                        // another account, gives TaxNotFound.
                        MobileTax MobileTax = mobileAppEntities.MobileTax.Where(x => x.TaxId == TaxID && x.CreatedBy == UserId).FirstOrDefault();
                        if (MobileTax == null)
                        {
                            taxDataResponse.Message = GenericHandler.GetResourceValue("TaxNotFound", userLanguage);
                            taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // Deactivates the tax by clearing IsActive. IsDeleted is left as it
                            // was, so the tax no longer appears among GetTaxList's gateway results
                            // but can still appear among its non-gateway matches and in
                            // GetMobileTax.
                            MobileTax.IsActive = false;
                            MobileTax.ModifiedBy = UserId;
                            MobileTax.ModifiedDate = DateTime.Now;
                            mobileAppEntities.SaveChanges();
                            taxDataResponse.Message = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            // Echoes the saved state, so the returned row shows IsActive false
                            // together with the new ModifiedBy and ModifiedDate.
                            tax.Add(new Tax
                            {
                                TaxId = MobileTax.TaxId,
                                TaxName = MobileTax.TaxName,
                                Percentage = MobileTax.Percentage,
                                IsDefault = MobileTax.IsDefault,
                                CreatedBy = MobileTax.CreatedBy,
                                CreatedDate = Convert.ToString(MobileTax.CreatedDate),
                                IsActive = MobileTax.IsActive,
                                IsDeleted = MobileTax.IsDeleted,
                                ModifiedBy = MobileTax.ModifiedBy,
                                ModifiedDate = Convert.ToString(MobileTax.ModifiedDate),
                                IsGatewayTax = MobileTax.IsGatewayTax
                            });
                            taxDataResponse.ResponseData = tax;
                        }
                    }
                    else
                    {
                        taxDataResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Used when the lookup or save throws; userLanguage holds whatever was resolved
                // before the failure.
                taxDataResponse.Message = GenericHandler.GetResourceValue("TaxNotDeletedSuccesfully", userLanguage);
                taxDataResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                taxDataResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError((ex));
            }
            ErrorLogging.LogInfo("Entered DeleteTax Method Response:" + new JavaScriptSerializer().Serialize(taxDataResponse));
            return taxDataResponse;
        }
    }
}
