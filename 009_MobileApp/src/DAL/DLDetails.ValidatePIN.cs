/*
 * Checks a device PIN for a mobile login and builds the session payload. ValidatePIN first
 * resolves the login row through a stored procedure to a merchant-level UserId, which is the
 * parent's id for sub-users. It then loads the merchant data that every branch shares. Next it
 * tries the PIN against the owner's User row or against an active MobileUserDetails row, depending
 * on the owner flag and RoleId. Every branch jumps to the Result label, where tip settings are
 * read or created, and the IsParent flag chooses between adding permissions and registers or
 * writing a failure. Receipt configuration is attached last, and any exception becomes a logged
 * failure.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.ComponentModel.DataAnnotations;
using System.Data.Entity.Validation;
using MobileApp.Utility;
using MobileApp.Model;
using WCFParadigmGateway.Utility;
using MobileApp.Constants;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using ExceptionLayer.ServiceLayerExceptions;
using DigitalGiftCard.Utility;
using System.Configuration;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns the response object in every case rather than throwing. Status, StatusCode and
        /// Message tell success from failure, and ResponseData holds the session payload only on
        /// success.
        /// </summary>
        public DevicePINLoginTResponse ValidatePIN(DevicePINLoginRequest objLoginSubUserRequest)
        {
            // The response starts with an empty data object, so failure responses still carry a
            // non-null ResponseData. Only the success path replaces it with the filled-in value
            // object.
            DevicePINLoginTResponse objPINresponse = new DevicePINLoginTResponse();
            objPINresponse.ResponseData = new DevicePinLoginResponseData();
            MerchantInfo merchantInfo = new MerchantInfo ();
            // objUserList is never loaded from the database, so any property read from it stays at
            // the default of a freshly built MobileUserDetails.
            MobileUserDetails objUserList = new MobileUserDetails();
            DatawireRegistrationTerminalId objDatawireTerminal = new DatawireRegistrationTerminalId();
            RolePermissionDetail RolePermission = new RolePermissionDetail();
            List<ModuleDetail> MainRolePermission = new List<ModuleDetail>();
            MerchantBasicInformation objmerchantBasicInformation = new MerchantBasicInformation();
            // This default instance stays in place when no basic merchant information exists, so
            // later reads of IsSevenPercentSuri still have an object to read from.
            BusinessDetail objBusinessDetail = new BusinessDetail();

            ReceiptConfiguration objReceiptConfiguration = new ReceiptConfiguration();
            ReceiptConfigurationDetail objReceiptResponse = new ReceiptConfigurationDetail();
            User user = new User();
            // UserId holds the merchant-level account id: the login's own id for owners, or the
            // parent's id for sub-users. Every merchant-scoped query below is keyed by it.
            int UserId = 0;
            // UserLanguage stays empty until the login row is found, so early failure messages are
            // looked up with an empty language.
            string UserLanguage = string.Empty;
            // IsParent works as the success flag. Each branch that verifies a PIN sets it to true,
            // and the Result section uses it to choose between the success and failure payloads.
            Boolean IsParent = false;

            // The receipt logo URL is built from the BucketPath app setting, an account id and
            // this folder name. The worked example is at the logo fallback near the end of the
            // method.
            string logopath = ConfigurationManager.AppSettings["BucketPath"];
            string logofolder = "/Logo";
            // All branches fill this single payload object. It is attached to the response only
            // when IsParent is true.
            DevicePinLoginResponseData value = new DevicePinLoginResponseData();
            try
            {
                // One context serves the whole method, so entity changes marked below are written
                // by the SaveChanges calls on this same context.
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // Looks up the login by the user name and parent id sent with the request.
                    // Only the first row is used when the procedure returns several.
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails = context.usp_MultipleMobileMerchantIdByEmailId(objLoginSubUserRequest.LoggedInUserName, objLoginSubUserRequest.ParentUserId).FirstOrDefault();
                    if (objUserDetails != null)
                    {
                        // For a sub-user, a missing Parent_UserId ends the call at once with
                        // invalidUser. This is the only return besides the final one.
                        if (Convert.ToBoolean(objUserDetails.IsSubUser) == true)
                        {
                            if (objUserDetails.Parent_UserId == null)
                            { 
                                objPINresponse.Message = GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                                objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objPINresponse;
                            }
                            else
                                UserId = Convert.ToInt32(objUserDetails.Parent_UserId);
                        }
                        else
                        {
                            UserId = objUserDetails.UserId ?? 0;
                        }
                        // The language comes from the login's own id and sub-user flag, not from
                        // the merchant id. UserId is then set again from the same rules, so it
                        // keeps the merchant-level value.
                        UserLanguage = this.GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                        if (Convert.ToBoolean(objUserDetails.IsSubUser) == true)
                            UserId = objUserDetails.Parent_UserId ?? 0;
                        else
                            UserId = objUserDetails.UserId ?? 0;

                        // The retail flag is written back into the request object. Each branch
                        // later copies it into the payload, and it also filters the
                        // role-permission query.
                        objLoginSubUserRequest.IsRetail = this.CheckIsRetail(UserId, context);
                    }

                    // These lookups run before any PIN check and are all keyed by the merchant
                    // UserId. The permission row, merchant details, the non-Clover terminal, basic
                    // information and receipt configuration are shared by every success branch.
                    usp_MobileMerchantPermissionByUserId_Result MobileMerchantPermission = context.usp_MobileMerchantPermissionByUserId(UserId, objUserDetails.IsSubUser).FirstOrDefault();
                    user = context.User.Where(x => x.UserId == UserId).FirstOrDefault();
                    merchantInfo = GetMerchantDetails(UserId, false);
                    objDatawireTerminal = context.DatawireRegistrationTerminalId.Where(x => x.UserId == UserId && x.IsCloverTID == false).FirstOrDefault();
                    objmerchantBasicInformation = context.MerchantBasicInformation.Where(x => x.UserID == UserId).FirstOrDefault();
                    objReceiptConfiguration = context.ReceiptConfiguration.Where(x => x.UserID == UserId).FirstOrDefault();

                    if (!Object.Equals(objmerchantBasicInformation, null))
                    { 
                        // When basic merchant information exists but has no BusinessDetail row, a
                        // new empty instance is used so IsSevenPercentSuri can still be read.
                        objBusinessDetail = context.BusinessDetail.Where(x => x.MerchantId == objmerchantBasicInformation.ID).FirstOrDefault() ?? new BusinessDetail();
                    }
 

                    if (!Object.Equals(objUserDetails, null))
                    {
                        // An owner whose RoleId is 1 is checked first against the DevicePIN stored
                        // on their own User row. Only if that fails does the code look for a
                        // sub-user under the same merchant.
                        if (Convert.ToBoolean(objUserDetails.IsOwner) && objUserDetails.RoleId == 1)
                        {
                            User objUser = context.User.Where(x => x.UserId == objUserDetails.UserId && x.DevicePIN == objLoginSubUserRequest.DevicePIN) .FirstOrDefault();
                            if (!Object.Equals(objUser, null))
                            {
                                // Marks the owner's PIN as verified and saves at once, before the
                                // payload is built.
                                objUser.IsDevicePINVerified = true;
                                context.SaveChanges();
                                value.IsDevicePINVerified = true;
                                value.UserId = objUser.UserId;
                                value.IsActive = objUser.IsActive; 
                                value.DeviceUUID = objLoginSubUserRequest.DeviceUUID;
                                value.RoleID = objUser.RoleID ?? 0;
                                // Owners are always reported as admin. Sub-users are admin only
                                // when their RoleID is 1.
                                value.IsAdmin = true;
                                value.IsOwner = Convert.ToBoolean(objUserDetails.IsOwner);
                                value.IsSubUser = Convert.ToBoolean(objUserDetails.IsSubUser);
                                value.EmailId = objUser.EmailId;
                                value.UserName = objUser.EmailId;
                                value.IsReducedStateTax = objUser.IsReducedStateTax;
                                // The token combines the user id, the stored password, an expiry
                                // one day after the current UTC time (formatted with the current
                                // culture) and a tag naming the source table. Sub-user tokens use
                                // the MobileUserDetails tag instead of User.
                                value.Token = TokenHandler.CreateToken(objUser.UserId, objUser.Password, DateTime.UtcNow.AddDays(1).ToString(), "User");
                                value.DevicePIN = objUser.DevicePIN;
                                value.FirstName = objUser.FirstName;
                                value.LastName = objUser.LastName;
                                value.IsRetail = objLoginSubUserRequest.IsRetail;
                                if (objDatawireTerminal != null)
                                    value.TerminalId = objDatawireTerminal.TerminalId;
                                if (objReceiptConfiguration != null)
                                    value.IsReviewGenerationEnable = objReceiptConfiguration.IsReveiwGenerationEnable;
                                value.LoggedInUserName = objUser.EmailId;
                                value.IsSevenPercentSuri = objBusinessDetail.IsSevenPercentSuri;
                                value.UserMerchantId = objUser.UserMerchantID;
                                // When the merchant permission row exists, gift card, cash and
                                // card payments are always allowed. ACH follows IsACHPSApproved,
                                // and paper ACH is allowed when ACH is approved or otherwise
                                // follows IsMrdc. For example, IsACHPSApproved false and IsMrdc
                                // true give IsAchPayment false and IsMrdcPaperAchPayment true.
                                // This branch has no else, so the payment flags keep the payload's
                                // defaults when no row exists.
                                if (MobileMerchantPermission!=null)
                                {

                                    value.IsGiftCardPayment = true;
                                    value.IsCashPayment = true;
                                    value.IsAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsACHPSApproved);
                                    if (value.IsAchPayment)
                                        value.IsMrdcPaperAchPayment = true;
                                    else
                                        value.IsMrdcPaperAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsMrdc);
                                    value.IsCardPayment = true;
                                   value.IsAllowTip=Convert.ToBoolean(MobileMerchantPermission.IsAllowTip);
                                }

                                IsParent = true;
                            }
                            // After a successful owner match, the sub-user lookup below is
                            // skipped.
                            if (IsParent)
                                goto Result;

                            // The owner's PIN did not match, so the PIN is tried against active,
                            // non-deleted sub-users whose parent is this merchant. The parent's
                            // User row is also loaded for its tax flag and merchant id.
                            MobileUserDetails objmobileuser = context.MobileUserDetails.Where(x => x.DevicePIN == objLoginSubUserRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == UserId).FirstOrDefault();
                            User objMobileParentUser = context.User.Where(x => x.UserId == UserId).FirstOrDefault();
                            if (!Object.Equals(objmobileuser, null))
                            {
                                // The query only returns rows whose IsDeleted is false, so this
                                // sets IsActive to true on the tracked entity. That value is saved
                                // by the SaveChanges call that follows.
                                objmobileuser.IsActive = (!objmobileuser.IsDeleted) ?? false;
                                if (objmobileuser.IsActive)
                                {
                                    // The sub-user is accepted only when its parent is the id of
                                    // the login row itself.
                                    if (objmobileuser.Parent_UserId == objUserDetails.UserId)
                                    {
                                        objmobileuser.isDevicePinVarified = true;
                                        context.SaveChanges();
                                        value.IsDevicePINVerified = true;
                                        value.UserId = objmobileuser.SubUserId;
                                        value.RoleID = Convert.ToInt32(objmobileuser.RoleID);
                                        value.DeviceUUID = objmobileuser.DeviceUUID;
                                        value.IsActive = objmobileuser.IsActive;
                                        value.IsAdmin = (objmobileuser.RoleID == 1) ? true : false;
                                        value.IsSubUser = true;
                                        value.IsOwner = false;
                                        value.EmailId = objmobileuser.EmailId;
                                        // UserName is first set to the joined first and last
                                        // names, but a later assignment in this block replaces it
                                        // with the email.
                                        value.UserName = objmobileuser.FirstName + objmobileuser.LastName;
                                        value.FirstName = objmobileuser.FirstName;
                                        value.LastName = objmobileuser.LastName;
                                        value.Parent_UserId = objmobileuser.Parent_UserId;
                                        value.Token = TokenHandler.CreateToken(objmobileuser.SubUserId, objmobileuser.Password, DateTime.UtcNow.AddDays(1).ToString(), "MobileUserDetails");
                                        value.UserName = objmobileuser.EmailId;
                                        value.DevicePIN = objmobileuser.DevicePIN;
                                        value.IsRetail = objLoginSubUserRequest.IsRetail;
                                        if (objDatawireTerminal != null)
                                            value.TerminalId = objDatawireTerminal.TerminalId;

                                        value.IsReducedStateTax = objMobileParentUser.IsReducedStateTax;
                                        value.LoggedInUserName = objmobileuser.EmailId;
                                        value.IsSevenPercentSuri = objBusinessDetail.IsSevenPercentSuri;
                                        if (objReceiptConfiguration != null)
                                            value.IsReviewGenerationEnable = objReceiptConfiguration.IsReveiwGenerationEnable;


                                        value.UserMerchantId = objMobileParentUser.UserMerchantID;
                                        if (MobileMerchantPermission != null)
                                        {

                                            value.IsGiftCardPayment = true;
                                            value.IsCashPayment = true;
                                            value.IsAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsACHPSApproved);
                                            if (value.IsAchPayment)
                                                value.IsMrdcPaperAchPayment = true;
                                            else
                                                value.IsMrdcPaperAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsMrdc);
                                            value.IsCardPayment = true;
                                            value.IsAllowTip = Convert.ToBoolean(MobileMerchantPermission.IsAllowTip);
                                        }

                                        IsParent = true;
                                        goto Result;
                                    }
                                    else
                                    {

                                        // Failure messages set before jumping to Result with
                                        // IsParent false are replaced by the messages written in
                                        // the failure branch after Result.
                                        objPINresponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", UserLanguage);
                                        objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                        objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        goto Result;
                                    }
                                }
                                else
                                {
                                    value.IsDevicePINVerified = false;
                                    objPINresponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", UserLanguage);
                                    IsParent = false;
                                    goto Result;
                                }
                            }
                            else
                            {
                                objPINresponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", UserLanguage);
                                objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                goto Result;
                            }

                        }
                        // Logins with RoleId 1 that are not owners reach this point. The PIN is
                        // matched against sub-users of the ParentUserId sent in the request,
                        // without checking the email.
                        if (objUserDetails.RoleId == 1)
                        {
                            MobileUserDetails objUserSubUser = context.MobileUserDetails.Where(x => x.DevicePIN == objLoginSubUserRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == objLoginSubUserRequest.ParentUserId).FirstOrDefault();

                            User objMobileParentUser = context.User.Where(x => x.UserId == UserId).FirstOrDefault();
                            if (!Object.Equals(objUserSubUser, null))
                            {
                                // The matched sub-user must share its parent with the login row.
                                // Otherwise IsParent stays false and control falls through to
                                // Result as a failure.
                                if (objUserSubUser.Parent_UserId == objUserDetails.Parent_UserId)
                                {
                                    objUserSubUser.isDevicePinVarified = true;
                                    context.SaveChanges();
                                    value.IsDevicePINVerified = true;
                                    // UserId is first set from the login row, then replaced with
                                    // the sub-user's SubUserId further down this block.
                                    value.UserId = objUserDetails.UserId;
                                    value.RoleID = Convert.ToInt32(objUserSubUser.RoleID);
                                    value.DeviceUUID = objUserSubUser.DeviceUUID;
                                    value.IsActive = objUserSubUser.IsActive;
                                    value.IsAdmin = (objUserSubUser.RoleID == 1) ? true : false;
                                    value.IsSubUser = true;
                                    value.IsOwner = false;
                                    value.EmailId = objUserSubUser.EmailId;
                                    value.UserId = objUserSubUser.SubUserId;
                                    value.Parent_UserId = objUserSubUser.Parent_UserId;
                                    value.UserName = objUserSubUser.FirstName + objUserSubUser.LastName;
                                    value.FirstName = objUserSubUser.FirstName;
                                    value.LastName = objUserSubUser.LastName;
                                    value.Token = TokenHandler.CreateToken(objUserSubUser.SubUserId, objUserSubUser.Password, DateTime.UtcNow.AddDays(1).ToString(), "MobileUserDetails");
                                    value.DevicePIN = objUserSubUser.DevicePIN;
                                    value.UserName = objUserSubUser.EmailId;
                                    value.IsRetail = objLoginSubUserRequest.IsRetail;
                                    if (objDatawireTerminal != null)
                                        value.TerminalId = objDatawireTerminal.TerminalId;
                                    value.IsSevenPercentSuri = objBusinessDetail.IsSevenPercentSuri;
                                    if (objReceiptConfiguration != null)
                                        value.IsReviewGenerationEnable = objReceiptConfiguration.IsReveiwGenerationEnable;


                                    value.UserMerchantId = objMobileParentUser.UserMerchantID;
                                    if (MobileMerchantPermission != null)
                                    {

                                        value.IsGiftCardPayment = true;
                                        value.IsCashPayment = true;
                                        value.IsAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsACHPSApproved);
                                        if (value.IsAchPayment)
                                            value.IsMrdcPaperAchPayment = true;
                                        else
                                            value.IsMrdcPaperAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsMrdc);
                                        value.IsCardPayment = true;
                                        value.IsAllowTip = Convert.ToBoolean(MobileMerchantPermission.IsAllowTip);
                                    }
                                    else
                                    {
                                        value.IsGiftCardPayment = true;
                                        value.IsCashPayment = true;
                                        value.IsCardPayment = true;
                                        value.IsAchPayment = false;
                                        value.IsMrdcPaperAchPayment = false;
                                        value.IsAllowTip = false;
                                    }

                                    IsParent = true;
                                    goto Result;
                                }
                                else
                                {
                                    value.IsDevicePINVerified = false;

                                }
                            }
                        }
                        else if (objUserDetails.RoleId != 1)
                        {
                            MobileUserDetails objMobileUser = context.MobileUserDetails.Where(x => x.DevicePIN == objLoginSubUserRequest.DevicePIN && x.EmailId == objLoginSubUserRequest.LoggedInUserName && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == objLoginSubUserRequest.ParentUserId).FirstOrDefault();
                            User objMobileParentUser = context.User.Where(x => x.UserId == UserId).FirstOrDefault();
                            if (!Object.Equals(objMobileUser, null))
                            {



                                objMobileUser.isDevicePinVarified = true;
                                context.SaveChanges();
                                value.IsDevicePINVerified = true;
                                value.UserId = objUserDetails.UserId;
                                value.RoleID = Convert.ToInt32(objMobileUser.RoleID);
                                value.IsActive = objMobileUser.IsActive;
                                // Non-admin roles are always reported as neither admin nor owner.
                                value.IsAdmin = false;
                                value.IsOwner = false;
                                value.IsSubUser = true;
                                // UserName is set to the email by the following assignment, so
                                // this concatenated value is never kept.
                                value.UserName = objMobileUser.FirstName + objUserList.LastName;
                                value.UserName = objMobileUser.EmailId;
                                value.DevicePIN = objMobileUser.DevicePIN;
                                value.Parent_UserId = objMobileUser.Parent_UserId;
                                value.FirstName = objMobileUser.FirstName;
                                value.LastName = objMobileUser.LastName;
                                value.EmailId = objMobileUser.EmailId;
                                value.Token = TokenHandler.CreateToken(objMobileUser.SubUserId, objMobileUser.Password, DateTime.UtcNow.AddDays(1).ToString(), "MobileUserDetails");
                                value.IsRetail = objLoginSubUserRequest.IsRetail;
                                if (objDatawireTerminal != null)
                                    value.TerminalId = objDatawireTerminal.TerminalId;
                                value.IsSevenPercentSuri = objBusinessDetail.IsSevenPercentSuri;
                                if (objReceiptConfiguration != null)
                                    value.IsReviewGenerationEnable = objReceiptConfiguration.IsReveiwGenerationEnable;

                                value.UserMerchantId = objMobileParentUser.UserMerchantID;
                                if (MobileMerchantPermission != null)
                                {

                                    value.IsGiftCardPayment = true;
                                    value.IsCashPayment = true;
                                    value.IsAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsACHPSApproved);
                                    if (value.IsAchPayment)
                                        value.IsMrdcPaperAchPayment = true;
                                    else
                                        value.IsMrdcPaperAchPayment = Convert.ToBoolean(MobileMerchantPermission.IsMrdc);
                                    value.IsCardPayment = true;
                                    value.IsAllowTip = Convert.ToBoolean(MobileMerchantPermission.IsAllowTip);
                                }
                                else
                                {
                                    value.IsGiftCardPayment = true;
                                    value.IsCashPayment = true;
                                    value.IsCardPayment = true;
                                    value.IsAchPayment = false;
                                    value.IsMrdcPaperAchPayment = false;
                                    value.IsAllowTip = false;
                                }
                                IsParent = true;
                            }
                            else
                            {
                                value.IsDevicePINVerified = false;
                                IsParent = false;
                            }
                        }

                    // Every branch arrives here, either by jumping or by falling through. The tip
                    // and merchant fields below are filled whenever a login row was found, even
                    // when the PIN check failed.
                    Result:
                        if (objUserDetails != null)
                        {
                            TipAdjustment tipAdjustment = new TipAdjustment();
                            // Tip settings are read per merchant. When none exist, a row is
                            // created and saved with tip values 15, 18 and 20, names GOOD, GREAT
                            // and WOW!, and tips turned off.
                            TipAdjustment tipResponse = context.TipAdjustment.Where(x => x.UserId == UserId).FirstOrDefault();
                            string merchantid = objUserDetails.MerchantId;
                            if (tipResponse != null)
                            {
                                value.Tip1 = tipResponse.Tip1 ?? 0;
                                value.Tip2 = tipResponse.Tip2 ?? 0;
                                value.Tip3 = tipResponse.Tip3 ?? 0;
                                value.MerchantId = merchantid;
                            }
                            else
                            {

                                tipAdjustment.UserId = UserId;
                                tipAdjustment.MerchantId = objUserDetails.MerchantId;
                                tipAdjustment.Tip1 = 15;
                                tipAdjustment.Tip2 = 18;
                                tipAdjustment.Tip3 = 20;
                                tipAdjustment.CreatedDate = DateTime.UtcNow;
                                tipAdjustment.CreatedBy = UserId;
                                tipAdjustment.IsAllowTip = false;
                                tipAdjustment.IsTipActive = false;
                                tipAdjustment.TipEntry = "On Screen";
                                tipAdjustment.TipOn = "SubTotal";
                                tipAdjustment.IsTipSuggestion = false;
                                tipAdjustment.TipName1 = "GOOD";
                                tipAdjustment.TipName2 = "GREAT";
                                tipAdjustment.TipName3 = "WOW!";
                                context.TipAdjustment.Add(tipAdjustment);
                                context.SaveChanges();
                                // Pointing tipResponse at the new row lets the shared assignments
                                // below serve both the found case and the created case.
                                tipResponse = tipAdjustment;
                            }

                            value.Tip1 = tipResponse.Tip1 ?? 0;
                            value.Tip2 = tipResponse.Tip2 ?? 0;
                            value.Tip3 = tipResponse.Tip3 ?? 0;
                            value.MerchantId = merchantid;
                            value.MerchantName = merchantInfo.MerchantName;
                            value.MerchantMobileNumber = merchantInfo.PhoneNumber;
                            value.MerchantEmailId = merchantInfo.EmailId;
                        }
                        // Only a verified PIN gets role permissions, cash-track registers and a
                        // success status.
                        if (IsParent)
                        {
                            // Permissions are loaded for the payload's RoleID under the merchant
                            // UserId, filtered by the retail flag and sorted by ModuleID. The role
                            // id and name come from the first row.
                            List<usp_GetRolePermission_Result> lstUserPermission = context.usp_GetRolePermission(value.RoleID, UserId, value.IsRetail).OrderBy(x => x.ModuleID).ToList();
                            if (lstUserPermission.Count > 0)
                            {
                                RolePermission.RoleID = lstUserPermission.FirstOrDefault().RoleID;
                                RolePermission.RoleName = lstUserPermission.FirstOrDefault().RoleName;
                                // The module list is attached before it is filled, so the modules
                                // added in the loop show up through RolePermission.
                                RolePermission.ModuleDetails = MainRolePermission;
                                foreach (usp_GetRolePermission_Result RolePermissionDetails in lstUserPermission)
                                {
                                    ModuleDetail objRolePermission = new ModuleDetail()
                                    {
                                        ModuleID = RolePermissionDetails.ModuleID,
                                        ModuleName = RolePermissionDetails.ModuleName,
                                        ModuleGroupId = RolePermissionDetails.ModuleGroupID,
                                        ModuleGroupName = RolePermissionDetails.ModuleGroupName,
                                        IsAllow = (value.IsOwner == true) ? true : Convert.ToBoolean(RolePermissionDetails.IsAllow)
                                    };
                                    MainRolePermission.Add(objRolePermission);
                                }
                            }
                            // When the permission query returns no rows, an empty
                            // RolePermissionDetail with no module list is still attached.
                            value.RolePermissionDetail = RolePermission;

                            var cashtrackdetail = new UserCashTrackRegisterDetails();
                            var res = new List<UserCashTrackRegisterDetails.UserRegisterDetails>();
                            // Collects the merchant's active, non-deleted registers. The
                            // cash-track details are attached only when at least one register
                            // exists.
                            res = context.AddRegister.Where(x => x.ParentUserId == UserId && x.IsActive == true && x.IsDeleted == false).Select(x => new UserCashTrackRegisterDetails.UserRegisterDetails() { RegisterId = x.CT_UserId, RegisterName = x.CT_UserName, MacAddress = x.MacAddress, AssignTo = x.AssignTo}).ToList();
                            if (res != null && res.Count > 0)
                            {
                                cashtrackdetail.userRegisterDetails = res;
                                value.UserCashTrackRegisterDetails = cashtrackdetail;
                            }
                            objPINresponse.ResponseData = value;
                            objPINresponse.Message = MobileApp.Utility.GenericHandler.GetResourceValue("Success", UserLanguage);
                            objPINresponse.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", UserLanguage);
                            objPINresponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {

                            // On failure, the PIN is looked up again among active, non-deleted
                            // sub-users of the requested parent. Whichever message this produces
                            // replaces any message set earlier.
                            MobileUserDetails objDevicePIN = context.MobileUserDetails.Where(x => x.DevicePIN == objLoginSubUserRequest.DevicePIN && x.IsDeleted == false && x.IsActive == true && x.Parent_UserId == objLoginSubUserRequest.ParentUserId).FirstOrDefault();
                            if (objDevicePIN == null)
                            {

                                objPINresponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", UserLanguage);
                                objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                            else
                            {
                                if (objDevicePIN.IsDeleted == true && objDevicePIN.IsActive == false)
                                {
                                    objPINresponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", UserLanguage);
                                    objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                    objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                }
                                else
                                {
                                    objPINresponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", UserLanguage);
                                    objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                                    objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                }
                            }
                        }
                    }

                    // Receipt configuration is read again for the merchant and attached to the
                    // payload on both success and failure, as long as a row exists.
                    ReceiptConfiguration objReceiptConfig = context.ReceiptConfiguration.Where(x => x.UserID == UserId).FirstOrDefault();
                    if (objReceiptConfig != null)
                    {
                        objReceiptResponse.UserID = objReceiptConfig.UserID;
                        objReceiptResponse.LoggedInUserName = objLoginSubUserRequest.LoggedInUserName;
                        objReceiptResponse.RecConfigId = objReceiptConfig.RecConfigId;
                        objReceiptResponse.MerchantID = objReceiptConfig.MerchantID;
                        objReceiptResponse.PhoneNumber = objReceiptConfig.PhoneNumber;
                        objReceiptResponse.IsReviewGenerationEnable = objReceiptConfig.IsReveiwGenerationEnable;
                        objReceiptResponse.PostalCode = objReceiptConfig.PostalCode;
                        objReceiptResponse.BusinessName = objReceiptConfig.BusinessName;
                        objReceiptResponse.Country = objReceiptConfig.Country;
                        objReceiptResponse.City = objReceiptConfig.City;
                        objReceiptResponse.Address = objReceiptConfig.Address;
                        objReceiptResponse.State = objReceiptConfig.State;
                        objReceiptResponse.CustomFooterText = objReceiptConfig.CustomFooterText;
                        objReceiptResponse.CustomHeaderText = objReceiptConfig.CustomHeaderText;
                        objReceiptResponse.CreateDate = objReceiptConfig.CreateDate;
                        objReceiptResponse.IsAddSpaceReceiptsEnable = objReceiptConfig.IsAddSpaceReceiptsEnable;
                        // The payload's barcode flag is taken from the stored QR-code flag.
                        objReceiptResponse.IsBarcodeEnable = objReceiptConfig.IsQRCodeEnable;
                        objReceiptResponse.IsCashierNameEnable = objReceiptConfig.IsCashierNameEnable;
                        objReceiptResponse.IsCustomerInformationEnable = objReceiptConfig.IsCustomerInformationEnable;
                        objReceiptResponse.IsLineItemsEnable = objReceiptConfig.IsLineItemsEnable;
                        objReceiptResponse.IsModifierGroupNamesEnable = objReceiptConfig.IsModifierGroupNamesEnable;
                        objReceiptResponse.Modifiers = objReceiptConfig.Modifiers;
                        objReceiptResponse.IsOnlineReceiptURLEnable = objReceiptConfig.IsOnlineReceiptURLEnable;
                        objReceiptResponse.IsOrderNoteEnable = objReceiptConfig.IsOrderNoteEnable;
                        objReceiptResponse.IsReceiptLogoFlagEnable = objReceiptConfig.IsReceiptLogoFlagEnable;
                        objReceiptResponse.Modifydate = objReceiptConfig.Modifydate;
                        objReceiptResponse.RecConfigId = objReceiptConfig.RecConfigId;

                        // A stored receipt logo path is used as is. Otherwise the path is built
                        // from the merchant's User row logo: BucketPath, then an account id, then
                        // /Logo/, then the file name.
                        if (!string.IsNullOrEmpty(objReceiptConfig.ReceiptLogoPath))
                        {
                            objReceiptResponse.ReceiptLogoPath = objReceiptConfig.ReceiptLogoPath;
                        }
                        else
                        {
                            // Non-sub-users use their own UserId in the path, while sub-users and
                            // a null flag use Parent_UserId. For example, BucketPath "b/", id 42
                            // and logo "a.png" give "b/42/Logo/a.png". With no logo file the path
                            // is an empty string.
                            objReceiptResponse.ReceiptLogoPath = (objUserDetails.IsSubUser == false) ? (!string.IsNullOrEmpty(user.LogoImagePath) ? logopath + UserId + logofolder + '/' + user.LogoImagePath : string.Empty) : (!string.IsNullOrEmpty(user.LogoImagePath) ? logopath + objUserDetails.Parent_UserId + logofolder + '/' + user.LogoImagePath : string.Empty);
                        }

                        objReceiptResponse.PostalCode = objReceiptConfig.PostalCode;
                        value.ReceiptConfigurationDetail = objReceiptResponse;
                    }

                }
            }
            catch (Exception exe)
            {
                // Any exception, including those from database calls, is reported as an invalid
                // PIN with a failed status and then logged. UserLanguage may still be empty if the
                // failure happened before the language lookup.
                objPINresponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", UserLanguage);
                objPINresponse.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                objPINresponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(exe);
            }

            // Both success and failure responses leave through this return, apart from the early
            // invalidUser return.
            return objPINresponse;
        }
    }

}
