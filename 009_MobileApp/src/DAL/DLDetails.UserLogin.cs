/*
 * Authenticates a mobile-app login against the merchant database and returns a localized response
 * with the user's profile and, on most successful paths, a fresh session token. When the caller
 * has not picked a parent merchant, UserLogin first looks up the parent accounts for the email.
 * With more than one, it returns the list for selection; with exactly one, it continues with that
 * parent. It then resolves the merchant owner's id and creates any missing role, receipt and order
 * settings. Next, gated by app name and country code, it tries three matches in order: a sub-user,
 * then a verification-procedure account, then a restaurant owner. A sub-user or verification match
 * writes the new token, device id and discount settings back, then records a login history row.
 * Every failure path sets a resource-keyed message, a Failed status and the failed status code,
 * and no exception from the try block reaches the caller.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using ParadigmRestServices.Utility;
using GenericRepository;
using System.Data.Objects.SqlClient;
using System.Data.Objects;
using GiactServices;
using System.Security.Cryptography;
using DigitalGiftCard;
using DigitalGiftCardDL;
using EntityModel;
using ParadigmLib.Util;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using WCFParadigmGateway.Utility;
using xNetUtil;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// The request object is changed in place. Language, ParentUserId and IsRetail are
        /// overwritten during the call, and later steps read those new values rather than the
        /// caller's input. Exceptions inside the try block become a failed response. The password
        /// hashing and field setup above the try run unguarded, so a failure there still reaches
        /// the caller.
        /// </summary>
        public MobileApp.Model.UserLoginResponse UserLogin(MobileApp.Model.UserLoginRequest userLogin)
        {
            // The response starts empty. Each branch either fills it and returns early, or falls
            // through to the single return at the end of the method.
            MobileApp.Model.UserLoginResponse userLoginResponse = new UserLoginResponse();
            // Holds the parent-merchant list built in the selection step. When there is a single
            // parent, the first app branch later copies this list into the final profile.
            MobileApp.Model.UserLoginResponseData userLoginResponseData = new MobileApp.Model.UserLoginResponseData();
            List<MobileApp.Model.ParentUserDetails> ParentUserList = new List<ParentUserDetails>();
            // The hashed value is compared for equality with the Password column of
            // MobileUserDetails and passed to the stored procedures. The stored passwords must
            // therefore be in the same form that GetEncryptedPassword produces.
            string userPassword = GenericHandler.GetEncryptedPassword(userLogin.Password);
            string strToken = string.Empty;
            // One GUID is created per call, before any lookup. The same value is written both to
            // the database row and to the response Token, so the client and the server hold an
            // identical token.
            strToken = Guid.NewGuid().ToString();
            // This is replaced by the merchant row of the resolved owner id. Its IsSales and
            // IsPasswordReset flags are copied into a successful sub-user or verification
            // response.
            MerchantBasicInformation merchant = new MerchantBasicInformation();
            // Filled by setCountryCode. It is used both to decide whether the account may log in
            // under the chosen app and as the CountryCode in every response profile.
            string CountryCode = string.Empty;
            string merchantName = string.Empty;
            ReceiptConfiguration objReceiptConfiguration = new ReceiptConfiguration();
            OrderConfiguration OrderConfiguration = new OrderConfiguration();
            // Holds the merchant owner's user id: the parent id for a sub-user, otherwise the
            // account's own id. It scopes the merchant lookup, the settings setup, the
            // cash-discount lookup and the sub-user query.
            int userId = 0;
            // Cash-discount details are fetched only when a verification row is created or updated
            // for a non-sub-user.
            GetCashDiscount objGetCashDiscount = new GetCashDiscount();
            try
            {

                // One context serves the whole login, so stored-procedure calls and tracked entity
                // changes share it. Each SaveChanges persists whatever has been changed on tracked
                // entities up to that point.
                using (MobileApp_Entities dataBaseContext = new MobileApp_Entities())
                {
                    // Only "mx", in any letter case, maps to "ES"; everything else, including null
                    // and empty, becomes "EN". After this line Language is never null, so the
                    // later null checks on it always use the Language value. Examples: "MX" gives
                    // "ES", and "es" gives "EN".
                    if (userLogin.Language != null && userLogin.Language.ToLower() == "mx")
                        userLogin.Language = "ES";
                    else
                        userLogin.Language = "EN";

                    // Parent selection runs only for a non-empty user name when ParentUserId is 0.
                    // A request that already carries a nonzero ParentUserId skips straight to the
                    // account lookup below.
                    if (!string.IsNullOrEmpty(userLogin.UserName) && userLogin.UserName != null && userLogin.ParentUserId == 0)
                    {
                        // The result is materialized with ToList, so the count test and the loop
                        // below work on a single in-memory result.
                        var result = dataBaseContext.USP_GetParentUserList(userLogin.UserName).ToList();

                        // An empty parent list skips the password check here. Execution continues
                        // to the account lookup with ParentUserId still 0.
                        if (result != null && result.Count > 0)
                        {
                            // This password check looks only at MobileUserDetails rows that are
                            // active and not deleted, with an exact EmailId match. When no such
                            // row exists, the call ends here with WrongPassword, before any parent
                            // is chosen.
                            if (dataBaseContext.MobileUserDetails.Where(x => x.EmailId == userLogin.UserName && x.Password == userPassword && x.IsActive == true && x.IsDeleted == false).Count() < 1)
                            {
                                userLoginResponse.Message = GenericHandler.GetResourceValue("WrongPassword", userLogin.Language == null ? string.Empty : userLogin.Language);
                                userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                                userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return userLoginResponse;
                            }
                            else
                            {
                                // Null entries are skipped, so ParentUserList can be shorter than
                                // result.
                                foreach (var item in result)
                                {
                                    if (item != null)
                                    {
                                        ParentUserList.Add(new ParentUserDetails()
                                        {
                                            UserId = item.UserId,
                                            MerchantId = item.CreditMerchantID,
                                            MerchantBusinessName = item.MerchantBusinessName,
                                            UserName = item.UserName,
                                            EmailId = item.EmailId
                                        });
                                    }

                                }
                                if (ParentUserList != null && ParentUserList.Count > 0)
                                {
                                    // The first parent becomes the working ParentUserId for the
                                    // account lookup below. With exactly one parent, the login
                                    // simply continues for that merchant.
                                    userLogin.ParentUserId = ParentUserList.FirstOrDefault().UserId;
                                    userLoginResponseData.ParentUserDetails = ParentUserList;
                                    userLoginResponse.ResponseData = userLoginResponseData;
                                    // The test counts result rather than ParentUserList, so null
                                    // entries still count toward it. Example: two parent rows set
                                    // IsMultiMerchant to true and return the list with Success and
                                    // no token. The choice of merchant is left to a later call
                                    // that supplies ParentUserId.
                                    if (result.Count > 1)
                                    {                                      
                                        userLoginResponseData.IsMultiMerchant = true;
                                        userLoginResponseData.ParentUserDetails = ParentUserList;
                                        userLoginResponse.ResponseData = userLoginResponseData;
                                        userLoginResponse.Message = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                        userLoginResponse.Status = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                        userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        return userLoginResponse;
                                    }
                                    
                                }

                            }
                        }
                    }

                    // Looks up the login account for the email within the chosen parent, and uses
                    // only the first row. If the parent list above was empty, the procedure
                    // receives a ParentUserId of 0.
                    var dbuser = dataBaseContext.usp_MultipleMobileMerchantIdByEmailId(userLogin.UserName, userLogin.ParentUserId).FirstOrDefault();

                    // If no row comes back, or the row has no UserId, the login ends with
                    // MerchantNotApproved from the else at the bottom of this block.
                    if (dbuser != null && dbuser.UserId != null)
                    {
                        Model.MerchantInfo merchantInfoObj;

                        if (!object.Equals(dbuser, null))
                        {
                            // Sub-users act for their parent, so all merchant-scoped work below
                            // uses Parent_UserId. If the chosen id is null, Convert.ToInt32 yields
                            // 0, and the userId > 0 guard below then skips permission setup.
                            if (dbuser.IsSubUser == true)
                                userId = Convert.ToInt32(dbuser.Parent_UserId);

                            else
                                userId = Convert.ToInt32(dbuser.UserId);

                            merchant = dataBaseContext.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                            // Only MerchantName is taken from these details. It stays empty when
                            // GetMerchantDetails returns null.
                            merchantInfoObj = GetMerchantDetails(userId, false);
                            if (!object.Equals(merchantInfoObj, null))
                                merchantName = merchantInfoObj.MerchantName;

                            // The country comes from the parent when both ids are positive, and
                            // from the account's own id otherwise. Example: a sub-user with UserId
                            // 12 and Parent_UserId 5 uses 5; an owner with Parent_UserId 0 uses
                            // its own id.
                            if (dbuser.UserId > 0 && dbuser.Parent_UserId > 0)
                                CountryCode = setCountryCode(dbuser.Parent_UserId, dataBaseContext);
                            else
                                CountryCode = setCountryCode(dbuser.UserId, dataBaseContext);

                            // Stored on the request so that every response projection below can
                            // copy it.
                            userLogin.IsRetail = CheckIsRetail(userId, dataBaseContext);
                            if (userId > 0)
                            {
                                // Runs on every login for a positive owner id, passing the id and
                                // true to the procedure.
                                dataBaseContext.usp_InsertRolePermission(userId, true);
                            }

                            // Receipt and order configuration rows are created only when none
                            // exists for the owner, so repeated logins do not insert duplicates.
                            // The receipt insert also receives the account's MerchantId and false.
                            if (dataBaseContext.ReceiptConfiguration.Where(x => x.UserID == userId).FirstOrDefault() == null)
                            {
                                dataBaseContext.usp_Insert_ReceiptConfiguration(userId, dbuser.MerchantId, false);
                            }

                            if (dataBaseContext.OrderConfiguration.Where(x => x.UserID == userId).FirstOrDefault() == null)
                            {
                                dataBaseContext.usp_Insert_OrderConfiguration(userId);
                            }
                        }

                        // An empty AppName ends the login with InvaildUser. A non-empty AppName
                        // that matches neither branch sets no message, status or code, and falls
                        // through to the final return with the response as constructed.
                        if (!string.IsNullOrEmpty(userLogin.AppName))
                        {
                            // The branch is picked by a case-insensitive substring match on the
                            // app name. This branch admits only merchants whose country code
                            // contains "usa".
                            if (userLogin.AppName.ToLower().Contains("quadelio"))
                            {
                                // A substring match on the lowercased country code. Any other
                                // country returns MerchantIsNotAuthroize below.
                                if (CountryCode.ToLower().Contains("usa"))
                                {
                                    // First tries a sub-user. The row must match the email
                                    // case-insensitively and the password hash exactly, and must
                                    // be active, not deleted, already activated and owned by
                                    // userId. The projection sets IsSubUser to true and uses
                                    // SubUserId as UserId; that id is later used to find the row
                                    // that receives the token.
                                    userLoginResponse.ResponseData = dataBaseContext.MobileUserDetails.Where(x => x.EmailId.ToLower().Equals(userLogin.UserName.ToLower()) && x.Password == userPassword && x.IsActive == true && x.IsDeleted == false && x.IsAlreadyActivated == true && x.Parent_UserId == userId).Select(x => new MobileApp.Model.UserLoginResponseData
                                    {
                                        Address = x.Address,
                                        EmailId = x.EmailId,
                                        FirstName = x.FirstName,
                                        LastName = x.LastName,
                                        MiddleName = x.MiddleName,
                                        MerchantId = x.MerchantID,
                                        UserId = x.SubUserId,
                                        IsAdmin = false,
                                        CountryCode = CountryCode,
                                        PhoneNumber = x.PhoneNumber,
                                        DeviceUUID = x.DeviceUUID,
                                        Parent_MerchantId = x.Parent_MerchantId == null ? string.Empty : x.Parent_MerchantId,
                                        OTP = x.OTP,
                                        IsOTPVerified = x.IsOTPVerified,
                                        IsSubUser = true,
                                        IsEmailAdded = x.IsEmailAdded,
                                        IsPhoneAdded = x.IsPhoneAdded,
                                        Language = userLogin.Language,
                                        AlternateEmailId = x.AlternateEmailId,
                                        AlternateMobileNumber = x.AlternateMobileNumber,
                                        UserName = x.EmailId,
                                        Parent_UserId = x.Parent_UserId,
                                        CompanyId = x.CompanyId,
                                        EmployeeId = x.EmployeeId,
                                        TimeSheetId = x.TimeSheetId,
                                        IsDeviceVerified = x.IsDeviceVerified == null ? false : x.IsDeviceVerified.Value,
                                        IsRetail = userLogin.IsRetail,
                                    }).FirstOrDefault();

                                    // No sub-user matched, so the verification procedure is
                                    // queried for the email, hash and owner id, with an empty
                                    // string as the third argument. Null text columns become empty
                                    // strings. Parent_UserId is 0 unless the row's IsSubUser is
                                    // nonzero, and IsSubUser in the profile is always false.
                                    if (object.Equals(userLoginResponse.ResponseData, null))
                                    {
                                        userLoginResponse.ResponseData = dataBaseContext.usp_GetMobileUserVerificationDetailsByEmailId(userLogin.UserName.ToLower(), userPassword, string.Empty, userId).Select(x => new MobileApp.Model.UserLoginResponseData
                                        {
                                            Address = x.Address == null ? string.Empty : x.Address,
                                            EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                                            FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                                            LastName = x.LastName == null ? string.Empty : x.LastName,
                                            MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                                            MerchantId = x.CreditMerchantId == null ? string.Empty : x.CreditMerchantId,
                                            UserId = x.UserId,
                                            IsAdmin = Convert.ToBoolean(x.IsAdmin),
                                            IsOwner = Convert.ToBoolean(x.IsOwner),
                                            CountryCode = CountryCode,
                                            PhoneNumber = x.PhoneNumber == null ? string.Empty : x.PhoneNumber,
                                            DeviceUUID = x.DeviceUUID,
                                            OTP = x.OTP == null ? string.Empty : x.OTP,
                                            IsOTPVerified = Convert.ToBoolean(x.IsOTPVerified),
                                            IsSubUser = false,
                                            Language = userLogin.Language == null ? string.Empty : userLogin.Language,
                                            Parent_MerchantId = x.Parent_MerchantId,
                                            Parent_UserId = x.IsSubUser == 0 ? 0 : x.Parent_Userid,
                                            UserName = x.EmailId,
                                            RoleID = x.RoleId.Value,
                                            IsActive = x.IsActive,
                                            IsDeviceVerified = Convert.ToBoolean(x.IsDeviceVerified),
                                            IsRetail = userLogin.IsRetail,
                                            DevicePIN = Convert.ToString(x.DevicePIN),
                                            IsPinGenerate = Convert.ToBoolean(x.IsPinGenerate)
                                        }).FirstOrDefault();
                                    }

                                    // A match from either query gets token handling and a login
                                    // history row. When neither matches, the else branch falls
                                    // back to the restaurant-owner procedure.
                                    if (!object.Equals(userLoginResponse.ResponseData, null))
                                    {
                                        // The token is stored in different places by account kind:
                                        // in MobileUserVerification for non-sub-users, and in
                                        // MobileUserDetails for sub-users.
                                        MobileUserDetails mud = new MobileUserDetails();
                                        MobileUserVerification muv = new MobileUserVerification();

                                        if (userLoginResponse.ResponseData.IsSubUser == false)
                                        {
                                            // Only an account with an active User row gets a token
                                            // written. If that row is inactive or missing, token
                                            // writing is skipped, yet the tail below still reports
                                            // success with no Token set.
                                            if (dataBaseContext.User.Where(x => x.UserId == userLoginResponse.ResponseData.UserId && x.IsActive).Count() > 0)
                                            {
                                                // Whether a verification row already exists for the
                                                // response UserId decides between inserting a new
                                                // row and updating the existing one.
                                                muv = dataBaseContext.MobileUserVerification.Where(x => x.UserId == userLoginResponse.ResponseData.UserId).FirstOrDefault();
                                                // IsPinGenerate is recomputed from whether DevicePIN
                                                // is non-null, overriding the value from the
                                                // projection. On the update path it is also written
                                                // back to the User row.
                                                if (userLoginResponse.ResponseData.DevicePIN != null)
                                                    userLoginResponse.ResponseData.IsPinGenerate = true;
                                                else
                                                    userLoginResponse.ResponseData.IsPinGenerate = false;

                                                // First token for this user: a new verification row
                                                // is created with notifications on and the request's
                                                // email and device id, with null values stored as
                                                // empty strings. The owner's cash-discount settings
                                                // are copied in when available, and a null
                                                // ISDiscountApply is stored as false.
                                                if (object.Equals(muv, null))
                                                {
                                                    MobileUserVerification insertMuv = new MobileUserVerification();
                                                    objGetCashDiscount = GetCashDiscountDetails(userId, dataBaseContext);

                                                    if (objGetCashDiscount != null)
                                                    {
                                                        insertMuv.UpdatedCountryCode = objGetCashDiscount.CountryCode;
                                                        insertMuv.DiscountOnCash = objGetCashDiscount.DiscountOnCash;
                                                        insertMuv.ActualDiscount = objGetCashDiscount.ActualDiscount;
                                                        insertMuv.IsDiscountApply = objGetCashDiscount.ISDiscountApply == null ? false : objGetCashDiscount.ISDiscountApply.Value;
                                                    }

                                                    insertMuv.NotificationEmailId = userLogin.Email == null ? string.Empty : userLogin.Email;
                                                    insertMuv.IsNotification = true;
                                                    insertMuv.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                                    insertMuv.UserId = userLoginResponse.ResponseData.UserId;
                                                    // A chained assignment puts the same GUID on the row
                                                    // and on the response.
                                                    userLoginResponse.ResponseData.Token = insertMuv.Token = strToken;
                                                    // Token timestamps use UTC, and the token is marked
                                                    // active from the moment of creation.
                                                    insertMuv.TokenCreatedDate = DateTime.UtcNow;
                                                    insertMuv.IsActiveToken = true;
                                                    insertMuv.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;
                                                    dataBaseContext.MobileUserVerification.Add(insertMuv);
                                                    // Persists the new verification row.
                                                    dataBaseContext.SaveChanges();
                                                }
                                                else
                                                {
                                                    //Updates DeviceUUID
                                                    muv.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;

                                                    // Copies the recomputed IsPinGenerate onto the
                                                    // active User row. The Count check above ensures
                                                    // that row exists in this context.
                                                    dataBaseContext.User.Where(x => x.UserId == userLoginResponse.ResponseData.UserId && x.IsActive).FirstOrDefault().IsPinGenerate = userLoginResponse.ResponseData.IsPinGenerate;
                                                    // Every login replaces the stored token with the new
                                                    // GUID and resets its creation time and active flag.
                                                    // A token from an earlier login is overwritten here.
                                                    userLoginResponse.ResponseData.Token = muv.Token = strToken;
                                                    muv.TokenCreatedDate = DateTime.UtcNow;
                                                    muv.IsActiveToken = true;
                                                    muv.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;
                                                    // An existing notification email is kept. The
                                                    // request's Email is used only to fill an empty one,
                                                    // and in that case notifications are turned on.
                                                    if (string.IsNullOrEmpty(muv.NotificationEmailId))
                                                    {
                                                        muv.NotificationEmailId = userLogin.Email == null ? string.Empty : userLogin.Email;
                                                        muv.IsNotification = true;
                                                    }
                                                    // Cash-discount settings are refreshed on every
                                                    // login. The stored values are overwritten only when
                                                    // details are returned.
                                                    objGetCashDiscount = GetCashDiscountDetails(userId, dataBaseContext);

                                                    if (objGetCashDiscount != null)
                                                    {
                                                        muv.UpdatedCountryCode = objGetCashDiscount.CountryCode;
                                                        muv.DiscountOnCash = objGetCashDiscount.DiscountOnCash;
                                                        muv.ActualDiscount = objGetCashDiscount.ActualDiscount;
                                                        muv.IsDiscountApply = objGetCashDiscount.ISDiscountApply == null ? false : objGetCashDiscount.ISDiscountApply.Value;
                                                    }
                                                }
                                                // Saves the changes tracked on the update path: the
                                                // device id, token, language, discount settings and
                                                // the User row's PIN flag.
                                                dataBaseContext.SaveChanges();
                                            }
                                        }

                                        if (userLoginResponse.ResponseData.IsSubUser == true)
                                        {
                                            // For a sub-user, the active, non-deleted
                                            // MobileUserDetails row is reloaded by SubUserId. Its
                                            // device id, token, token time, TokenStatus and
                                            // language are stamped and saved.
                                            mud = dataBaseContext.MobileUserDetails.Where(x => x.SubUserId == userLoginResponse.ResponseData.UserId && x.IsActive && x.IsDeleted == false).FirstOrDefault();
                                            mud.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                            userLoginResponse.ResponseData.Token = mud.Token = strToken;
                                            mud.TokenCreatedDate = DateTime.UtcNow;
                                            mud.TokenStatus = true;
                                            mud.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;
                                            dataBaseContext.SaveChanges();
                                        }

                                        // This shared tail sets fields the projections leave out.
                                        // It also copies the parent list from the selection step,
                                        // which is empty unless that step ran, into the final
                                        // profile.
                                        userLoginResponse.ResponseData.IsRetail = userLogin.IsRetail;
                                        userLoginResponse.ResponseData.ParentUserDetails = userLoginResponseData.ParentUserDetails;
                                        userLoginResponse.ResponseData.MerchantName = merchantName;
                                        // If IsSales is null, Convert.ToBoolean reports it as
                                        // false.
                                        userLoginResponse.ResponseData.IsSales = Convert.ToBoolean(merchant.IsSales);
                                        userLoginResponse.ResponseData.IsPasswordReset = merchant.IsPasswordReset;
                                        // The response carries the raw request DeviceUUID, which
                                        // can be null, while the stored columns received an empty
                                        // string in that case.
                                        userLoginResponse.ResponseData.DeviceUUID = userLogin.DeviceUUID;
                                        // Status is localized from ResponseData.Language, which
                                        // the projections copied from the normalized request
                                        // language. Message is left empty in this branch.
                                        userLoginResponse.Status = GenericHandler.GetResourceValue("Success", userLoginResponse.ResponseData == null ? string.Empty : userLoginResponse.ResponseData.Language);
                                        userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        userLoginResponse.Message = string.Empty;
                                        //Save login History Data
                                        MobileUserloginHistory MobileLoginHistoryobj = new MobileUserloginHistory();
                                        MobileLoginHistoryobj.ApplicationVersion = userLogin.ApplicationVersion == null ? string.Empty : userLogin.ApplicationVersion;
                                        MobileLoginHistoryobj.CreateDate = DateTime.UtcNow;
                                        MobileLoginHistoryobj.Device = userLogin.OperatingSystem == null ? string.Empty : userLogin.OperatingSystem;
                                        MobileLoginHistoryobj.LoggedinDateTime = DateTime.UtcNow;
                                        MobileLoginHistoryobj.UserId = userLoginResponse.ResponseData.UserId;
                                        MobileLoginHistoryobj.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                        MobileLoginHistoryobj.IsSubuser = userLoginResponse.ResponseData.IsSubUser;
                                        MobileLoginHistoryobj.DeviceVersion = userLogin.SystemVersion == null ? string.Empty : userLogin.SystemVersion;
                                        dataBaseContext.MobileUserloginHistory.Add(MobileLoginHistoryobj);
                                        dataBaseContext.SaveChanges();
                                    }
                                    else
                                    {
                                        // Neither query matched, so the restaurant-owner procedure
                                        // is tried with the lowercased email and the hash. A match
                                        // is reported as an owner with RoleID 1, OTP and device
                                        // marked verified, and PIN generated. No token, no
                                        // verification or detail update, and no history row is
                                        // written on this path.
                                        userLoginResponse.ResponseData = dataBaseContext.usp_AuthorizeRestaurantUserByEmailId(userLogin.UserName.ToLower(), userPassword).Select(x => new MobileApp.Model.UserLoginResponseData
                                        {
                                            Address = x.Address == null ? string.Empty : x.Address,
                                            EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                                            FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                                            LastName = x.LastName == null ? string.Empty : x.LastName,
                                            MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                                            MerchantId = x.CreditMerchantID == null ? string.Empty : x.CreditMerchantID,
                                            UserId = x.UserId == 0 ? 0 : x.UserId,
                                            IsAdmin = Convert.ToBoolean(x.IsAdmin),
                                            IsOwner = true,
                                            CountryCode = CountryCode,
                                            PhoneNumber = x.PhoneNumber == null ? string.Empty : x.PhoneNumber,
                                            DeviceUUID = null,
                                            OTP = null,
                                            IsOTPVerified = true,
                                            IsSubUser = false,
                                            Language = userLogin.Language == null ? string.Empty : userLogin.Language,
                                            Parent_MerchantId = x.CreditMerchantID,
                                            Parent_UserId = x.UserId == 0 ? 0 : x.UserId,
                                            UserName = x.EmailId == null ? string.Empty : x.EmailId,
                                            RoleID = 1,
                                            IsActive = x.IsActive,
                                            IsDeviceVerified = true,
                                            DevicePIN = null,
                                            IsRetail = userLogin.IsRetail,
                                            IsPinGenerate = true
                                        }).FirstOrDefault();

                                        // No restaurant match yields accountSuspended with Failed,
                                        // and ResponseData stays null.
                                        if (object.Equals(userLoginResponse.ResponseData, null))
                                        {
                                            userLoginResponse.Message = GenericHandler.GetResourceValue("accountSuspended", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;

                                        }
                                        else
                                        {
                                            // A restaurant match reports localized Success in both
                                            // Message and Status.
                                            userLoginResponse.Message = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.Status = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the owner's country code does not contain
                                    // "usa".
                                    userLoginResponse.Message = GenericHandler.GetResourceValue("MerchantIsNotAuthroize", userLogin.Language == null ? string.Empty : userLogin.Language);
                                    userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                                    userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return userLoginResponse;
                                }
                            }
                            else if (userLogin.AppName.ToLower().Contains("belviria") || userLogin.AppName.ToLower().Contains("allied"))
                            {
                                // Any other country returns MerchantIsNotAuthroize from the else
                                // of this block.
                                if (CountryCode.ToLower().Contains("pri"))
                                {
                                    // The same sub-user lookup as in the first branch, scoped to
                                    // the owner id, with IsAlreadyActivated tested as a plain
                                    // boolean.
                                    userLoginResponse.ResponseData = dataBaseContext.MobileUserDetails.Where(x => x.EmailId.ToLower().Equals(userLogin.UserName.ToLower()) && x.Password == userPassword && x.IsActive == true && x.IsDeleted == false && x.IsAlreadyActivated && x.Parent_UserId == userId)
                                    .Select(x => new MobileApp.Model.UserLoginResponseData
                                    {
                                        Address = x.Address,
                                        EmailId = x.EmailId,
                                        FirstName = x.FirstName,
                                        LastName = x.LastName,
                                        MiddleName = x.MiddleName,
                                        MerchantId = x.MerchantID,
                                        UserId = x.SubUserId,
                                        IsAdmin = false,
                                        CountryCode = CountryCode,
                                        PhoneNumber = x.PhoneNumber,
                                        DeviceUUID = x.DeviceUUID,
                                        Parent_MerchantId = x.Parent_MerchantId == null ? string.Empty : x.Parent_MerchantId,
                                        OTP = x.OTP,
                                        IsOTPVerified = x.IsOTPVerified,
                                        IsSubUser = true,
                                        IsEmailAdded = x.IsEmailAdded,
                                        IsPhoneAdded = x.IsPhoneAdded,
                                        Language = userLogin.Language,
                                        AlternateEmailId = x.AlternateEmailId,
                                        AlternateMobileNumber = x.AlternateMobileNumber,
                                        UserName = x.EmailId,
                                        Parent_UserId = x.Parent_UserId,
                                        CompanyId = x.CompanyId,
                                        EmployeeId = x.EmployeeId,
                                        TimeSheetId = x.TimeSheetId,
                                        IsRetail = userLogin.IsRetail,
                                        IsDeviceVerified = x.IsDeviceVerified == null ? false : x.IsDeviceVerified.Value
                                    }).FirstOrDefault();

                                    // When no sub-user matches, the same verification-procedure
                                    // fallback as above applies, with null text columns mapped to
                                    // empty strings.
                                    if (object.Equals(userLoginResponse.ResponseData, null))
                                    {
                                        userLoginResponse.ResponseData = dataBaseContext.usp_GetMobileUserVerificationDetailsByEmailId(userLogin.UserName.ToLower(), userPassword, string.Empty, userId).Select(x => new MobileApp.Model.UserLoginResponseData
                                        {
                                            Address = x.Address == null ? string.Empty : x.Address,
                                            EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                                            FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                                            LastName = x.LastName == null ? string.Empty : x.LastName,
                                            MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                                            MerchantId = x.CreditMerchantId == null ? string.Empty : x.CreditMerchantId,
                                            UserId = x.UserId,
                                            IsAdmin = Convert.ToBoolean(x.IsAdmin),
                                            IsOwner = Convert.ToBoolean(x.IsOwner),
                                            CountryCode = CountryCode,
                                            PhoneNumber = x.PhoneNumber == null ? string.Empty : x.PhoneNumber,
                                            DeviceUUID = x.DeviceUUID,
                                            OTP = x.OTP == null ? string.Empty : x.OTP,
                                            IsOTPVerified = Convert.ToBoolean(x.IsOTPVerified),
                                            IsSubUser = false,
                                            Language = userLogin.Language == null ? string.Empty : userLogin.Language,
                                            Parent_MerchantId = x.Parent_MerchantId,
                                            Parent_UserId = x.IsSubUser == 0 ? 0 : x.Parent_Userid,
                                            UserName = x.EmailId,
                                            RoleID = x.RoleId.Value,
                                            IsActive = x.IsActive,
                                            IsDeviceVerified = Convert.ToBoolean(x.IsDeviceVerified),
                                            DevicePIN = Convert.ToString(x.DevicePIN),
                                            IsRetail = userLogin.IsRetail,
                                            IsPinGenerate = Convert.ToBoolean(x.IsPinGenerate)
                                        }).FirstOrDefault();
                                    }

                                    // Token storage, device stamping and the history row follow
                                    // the same rules as in the first branch.
                                    if (!object.Equals(userLoginResponse.ResponseData, null))
                                    {
                                        MobileUserDetails mud = new MobileUserDetails();
                                        MobileUserVerification muv = new MobileUserVerification();

                                        if (userLoginResponse.ResponseData.IsSubUser == false)
                                        {
                                            // As before, only an active User row receives a
                                            // verification token. Otherwise the branch still
                                            // reports success without a Token.
                                            if (dataBaseContext.User.Where(x => x.UserId == userLoginResponse.ResponseData.UserId && x.IsActive).Count() > 0)
                                            {
                                                muv = dataBaseContext.MobileUserVerification.Where(x => x.UserId == userLoginResponse.ResponseData.UserId).FirstOrDefault();
                                                // IsPinGenerate again depends only on whether
                                                // DevicePIN is non-null.
                                                if (userLoginResponse.ResponseData.DevicePIN != null)
                                                    userLoginResponse.ResponseData.IsPinGenerate = true;
                                                else
                                                    userLoginResponse.ResponseData.IsPinGenerate = false;

                                                // With no verification row, one is inserted with the
                                                // new token, notifications on and, when returned,
                                                // the cash-discount settings.
                                                if (object.Equals(muv, null))
                                                {
                                                    MobileUserVerification insertMuv = new MobileUserVerification();
                                                    objGetCashDiscount = GetCashDiscountDetails(userId, dataBaseContext);

                                                    if (objGetCashDiscount != null)
                                                    {
                                                        insertMuv.UpdatedCountryCode = objGetCashDiscount.CountryCode;
                                                        insertMuv.DiscountOnCash = objGetCashDiscount.DiscountOnCash;
                                                        insertMuv.ActualDiscount = objGetCashDiscount.ActualDiscount;
                                                        insertMuv.IsDiscountApply = objGetCashDiscount.ISDiscountApply == null ? false : objGetCashDiscount.ISDiscountApply.Value;
                                                    }

                                                    insertMuv.NotificationEmailId = userLogin.Email == null ? string.Empty : userLogin.Email;
                                                    insertMuv.IsNotification = true;
                                                    insertMuv.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                                    insertMuv.UserId = userLoginResponse.ResponseData.UserId;
                                                    userLoginResponse.ResponseData.Token = insertMuv.Token = strToken;
                                                    insertMuv.TokenCreatedDate = DateTime.UtcNow;
                                                    insertMuv.IsActiveToken = true;
                                                    insertMuv.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;

                                                    dataBaseContext.MobileUserVerification.Add(insertMuv);
                                                    // Persists the new verification row.
                                                    dataBaseContext.SaveChanges();
                                                }
                                                else
                                                {
                                                    //Updates DeviceUUID
                                                    muv.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;

                                                    // The active User row exists because of the Count
                                                    // check above. It receives the recomputed PIN flag.
                                                    dataBaseContext.User.Where(x => x.UserId == userLoginResponse.ResponseData.UserId && x.IsActive).FirstOrDefault().IsPinGenerate = userLoginResponse.ResponseData.IsPinGenerate;
                                                    // The stored token is replaced on every login, just
                                                    // as in the first branch.
                                                    userLoginResponse.ResponseData.Token = muv.Token = strToken;
                                                    muv.TokenCreatedDate = DateTime.UtcNow;
                                                    muv.IsActiveToken = true;
                                                    muv.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;

                                                    // A stored notification email is kept, and the
                                                    // request's Email only fills an empty one.
                                                    if (string.IsNullOrEmpty(muv.NotificationEmailId))
                                                    {
                                                        muv.NotificationEmailId = userLogin.Email == null ? string.Empty : userLogin.Email;
                                                        muv.IsNotification = true;
                                                    }

                                                    // Discount settings are refreshed on each login when
                                                    // details are returned.
                                                    objGetCashDiscount = GetCashDiscountDetails(userId, dataBaseContext);

                                                    if (objGetCashDiscount != null)
                                                    {
                                                        muv.UpdatedCountryCode = objGetCashDiscount.CountryCode;
                                                        muv.DiscountOnCash = objGetCashDiscount.DiscountOnCash;
                                                        muv.ActualDiscount = objGetCashDiscount.ActualDiscount;
                                                        muv.IsDiscountApply = objGetCashDiscount.ISDiscountApply == null ? false : objGetCashDiscount.ISDiscountApply.Value;
                                                    }
                                                }
                                                // Saves the tracked changes of the update path.
                                                dataBaseContext.SaveChanges();
                                            }
                                        }

                                        if (userLoginResponse.ResponseData.IsSubUser == true)
                                        {
                                            // The sub-user's MobileUserDetails row is found by
                                            // SubUserId and stamped with the token and device id.
                                            mud = dataBaseContext.MobileUserDetails.Where(x => x.SubUserId == userLoginResponse.ResponseData.UserId && x.IsActive && x.IsDeleted == false).FirstOrDefault();
                                            mud.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                            userLoginResponse.ResponseData.Token = mud.Token = strToken;
                                            mud.TokenCreatedDate = DateTime.UtcNow;
                                            mud.TokenStatus = true;
                                            mud.U_Language = userLogin.Language == null ? string.Empty : userLogin.Language;
                                            dataBaseContext.SaveChanges();
                                        }
                                        // Shared tail for this branch. Unlike the first branch,
                                        // ParentUserDetails from the selection step is not copied
                                        // into the final profile.
                                        userLoginResponse.ResponseData.IsRetail = userLogin.IsRetail;
                                        userLoginResponse.ResponseData.MerchantName = merchantName;
                                        userLoginResponse.ResponseData.DeviceUUID = userLogin.DeviceUUID;
                                        userLoginResponse.ResponseData.MerchantName = merchantName;
                                        // A null IsSales is reported as false, just as in the
                                        // first branch.
                                        userLoginResponse.ResponseData.IsSales = Convert.ToBoolean(merchant.IsSales);
                                        userLoginResponse.ResponseData.IsPasswordReset = merchant.IsPasswordReset;
                                        userLoginResponse.Status = GenericHandler.GetResourceValue("Success", userLoginResponse.ResponseData == null ? string.Empty : userLoginResponse.ResponseData.Language);
                                        userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        // Message here is localized Success, where the first
                                        // branch leaves it empty.
                                        userLoginResponse.Message = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                        //Save login History Data
                                        MobileUserloginHistory MobileLoginHistoryobj = new MobileUserloginHistory();
                                        MobileLoginHistoryobj.ApplicationVersion = userLogin.ApplicationVersion == null ? string.Empty : userLogin.ApplicationVersion;
                                        MobileLoginHistoryobj.CreateDate = DateTime.UtcNow;
                                        MobileLoginHistoryobj.Device = userLogin.OperatingSystem == null ? string.Empty : userLogin.OperatingSystem;
                                        MobileLoginHistoryobj.LoggedinDateTime = DateTime.UtcNow;
                                        MobileLoginHistoryobj.UserId = userLoginResponse.ResponseData.UserId;
                                        MobileLoginHistoryobj.DeviceUUID = userLogin.DeviceUUID == null ? string.Empty : userLogin.DeviceUUID;
                                        MobileLoginHistoryobj.IsSubuser = userLoginResponse.ResponseData.IsSubUser;
                                        MobileLoginHistoryobj.DeviceVersion = userLogin.SystemVersion == null ? string.Empty : userLogin.SystemVersion;
                                        dataBaseContext.MobileUserloginHistory.Add(MobileLoginHistoryobj);
                                        dataBaseContext.SaveChanges();
                                    }
                                    else
                                    {
                                        // The restaurant-owner fallback matches the first branch,
                                        // except that Parent_UserId and UserName are copied
                                        // straight from the row, without the zero or null
                                        // defaults.
                                        userLoginResponse.ResponseData = dataBaseContext.usp_AuthorizeRestaurantUserByEmailId(userLogin.UserName.ToLower(), userPassword).Select(x => new MobileApp.Model.UserLoginResponseData
                                        {
                                            Address = x.Address == null ? string.Empty : x.Address,
                                            EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                                            FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                                            LastName = x.LastName == null ? string.Empty : x.LastName,
                                            MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                                            MerchantId = x.CreditMerchantID == null ? string.Empty : x.CreditMerchantID,
                                            UserId = x.UserId == 0 ? 0 : x.UserId,
                                            IsAdmin = x.IsAdmin == true ? true : false,
                                            IsOwner = true,
                                            CountryCode = CountryCode,
                                            PhoneNumber = x.PhoneNumber == null ? string.Empty : x.PhoneNumber,
                                            DeviceUUID = null,
                                            OTP = null,
                                            IsOTPVerified = true,
                                            IsSubUser = false,
                                            Language = userLogin.Language == null ? string.Empty : userLogin.Language,
                                            Parent_MerchantId = x.CreditMerchantID,
                                            Parent_UserId = x.UserId,
                                            UserName = x.EmailId,
                                            RoleID = 1,
                                            IsActive = x.IsActive,
                                            IsDeviceVerified = true,
                                            DevicePIN = null,
                                            IsRetail = userLogin.IsRetail,
                                            IsPinGenerate = true
                                        }).FirstOrDefault();

                                        // No restaurant match gives accountSuspended with Failed,
                                        // and no profile is returned.
                                        if (object.Equals(userLoginResponse.ResponseData, null))
                                        {
                                            userLoginResponse.Message = GenericHandler.GetResourceValue("accountSuspended", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;

                                        }
                                        else
                                        {
                                            userLoginResponse.Message = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.Status = GenericHandler.GetResourceValue("Success", userLogin.Language == null ? string.Empty : userLogin.Language);
                                            userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                        }
                                    }
                                }
                                else
                                {
                                    // Reached when the owner's country code does not contain
                                    // "pri".
                                    userLoginResponse.Message = GenericHandler.GetResourceValue("MerchantIsNotAuthroize", userLogin.Language == null ? string.Empty : userLogin.Language);
                                    userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                                    userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return userLoginResponse;
                                }
                            }
                        }
                        else
                        {
                            // Reached only when AppName is null or empty.
                            userLoginResponse.Message = GenericHandler.GetResourceValue("InvaildUser", userLogin.Language == null ? string.Empty : userLogin.Language);
                            userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                            userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return userLoginResponse;
                        }
                    }
                    else
                    {
                        // Reached when the account lookup returned no row, or a row without a
                        // UserId.
                        userLoginResponse.Message = GenericHandler.GetResourceValue("MerchantNotApproved", userLogin.Language == null ? string.Empty : userLogin.Language);
                        userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                        userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return userLoginResponse;
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception in the try block is reported with the WrongPassword message and
                // Failed status, then logged. If ResponseData was already set before the
                // exception, the failed response still carries it.
                userLoginResponse.Message = GenericHandler.GetResourceValue("WrongPassword", userLogin.Language == null ? string.Empty : userLogin.Language);
                userLoginResponse.Status = GenericHandler.GetResourceValue("Failed", userLogin.Language == null ? string.Empty : userLogin.Language);
                userLoginResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;

                ErrorLogging.LogError(ex);
            }
            // The single exit for paths that did not return early: sub-user, verification and
            // restaurant outcomes, unmatched app names, and caught exceptions.
            return userLoginResponse;
        }
    }
}
