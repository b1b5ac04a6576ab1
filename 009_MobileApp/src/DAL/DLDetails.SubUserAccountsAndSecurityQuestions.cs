/*
 * Data-access methods for sub-user management under an account owner and for security-question
 * password recovery, each opening its own MobileApp_Entities context and returning a response
 * whose Status, StatusCode and Message come from GenericHandler resource lookups. Most methods
 * first call usp_MultipleMobileMerchantIdByEmailId with the logged-in name and parent id to
 * resolve the caller's row, which gives the language for messages and, where needed, the owner id
 * that scopes the query. Failures never throw to the caller from inside the try blocks: exceptions
 * are passed to ErrorLogging.LogError and turned into a failed response with a method-specific
 * message key. No state is shared between calls.
 */
using MobileApp.Utility;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Net.Security;
using System.Transactions;

using MobileApp.Model;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// generate Device PIN for users other than account owner
        /// </summary>
        public UserDevicePinResponse GenerateUserDevicePIN(UserDevicePinrequest DevicePINRequest)
        {
            // ResponseData is filled with an empty object up front, so a caller reading it after
            // an early return or a failure gets an empty data object rather than null.
            UserDevicePinResponse businessResponse = new UserDevicePinResponse();
            businessResponse.ResponseData = new UserDevicepinResponseData();
            UserDevicepinResponseData resposnedata = new UserDevicepinResponseData();
            // A null request language becomes an empty string; it is replaced below by the stored
            // language whenever the caller's row is found.
            string strLanguage = DevicePINRequest.Language == null ? string.Empty : DevicePINRequest.Language;
            bool isSuccess = false;
            // Holds the owner id used to scope the duplicate-PIN check: the parent's id for a sub
            // user and the caller's own id for an owner. A sub user with a null Parent_UserId
            // falls back to 0.
            int? userId = 0;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var res = context.usp_MultipleMobileMerchantIdByEmailId(DevicePINRequest.LoggedInUserName, DevicePINRequest.ParentUserId).FirstOrDefault();
                    // When the lookup returns no row, none of the branches below run, so the
                    // response returns with Status, StatusCode and Message left at their defaults
                    // and the empty ResponseData from above.
                    if (!object.Equals(res, null))
                    {
                        strLanguage = GetUserLanguage(Convert.ToInt32(res.UserId), Convert.ToBoolean(res.IsSubUser));
                        if (res.IsSubUser == true)
                        {
                            userId = res.Parent_UserId ?? 0;
                        }
                        else
                        {
                            userId = res.UserId;
                        }
                        // if request generate pin for only for sub user.
                        if (res.IsSubUser == true)
                        {
                            // For a sub-user caller, rejects a PIN that is already held by another
                            // non-deleted record under the same owner whose IsActive equals the
                            // request's IsActive flag. For example, a sub user of owner 42 asking
                            // for PIN 1234 fails if an active, non-deleted row with Parent_UserId
                            // 42 already has 1234.
                            var result = context.MobileUserDetails.Where(x => x.DevicePIN == DevicePINRequest.DevicePIN && x.IsActive == DevicePINRequest.IsActive && x.Parent_UserId == userId && x.IsDeleted == false).Any();

                            if (result)
                            {
                                // The failed duplicate case returns here before anything is saved,
                                // using the "DevicePINGenerated" message key with a failed status.
                                businessResponse.Message = GenericHandler.GetResourceValue("DevicePINGenerated", strLanguage);
                                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return businessResponse;
                            }
                        }

                        // Repeats the same procedure call with the same arguments; the row it
                        // returns is the one whose UserId picks the User record to update.
                        var objUserDetails = context.usp_MultipleMobileMerchantIdByEmailId(DevicePINRequest.LoggedInUserName, DevicePINRequest.ParentUserId).FirstOrDefault();
                        if (objUserDetails != null)
                        {
                            //user logged matches with master login of the mechant  
                            var user = context.User.Where(x => x.UserId == objUserDetails.UserId && x.IsActive == DevicePINRequest.IsActive).FirstOrDefault();
                            // The User row must match the resolved UserId and also have IsActive
                            // equal to the request's flag; if not, isSuccess stays false and the
                            // "DevicePINNotGenerated" reply below is sent.
                            if (user != null)
                            {
                                // The PIN is written to the User table and saved before the reply
                                // is built. The reply marks the PIN as generated but not yet
                                // verified.
                                user.DevicePIN = DevicePINRequest.DevicePIN;
                                user.IsPinGenerate = true;
                                context.SaveChanges();
                                resposnedata.DevicePINCreated = true;
                                resposnedata.UserId = user.UserId;
                                resposnedata.EmailId = user.EmailId;
                                resposnedata.IsPinGenerate = true;
                                resposnedata.UserName = user.UserName;
                                resposnedata.IsActive = user.IsActive;
                                resposnedata.IsDevicePINVarified = false;
                                isSuccess = true;
                            }
                        }

                        // Success is reported only when the User row was found and saved; every
                        // other path falls to the failed branch with the "DevicePINNotGenerated"
                        // key.
                        if (isSuccess == true)
                        {
                            businessResponse.ResponseData = resposnedata;
                            businessResponse.Message = GenericHandler.GetResourceValue("Success", strLanguage);
                            businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            businessResponse.Message = GenericHandler.GetResourceValue("DevicePINNotGenerated", strLanguage);
                            businessResponse.Status = GenericHandler.GetResourceValue("failed", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failure in SaveChanges, is logged and returned as a
                // failed "DevicePINNotGenerated" reply in whatever language had been resolved by
                // then.
                businessResponse.Message = GenericHandler.GetResourceValue("DevicePINNotGenerated", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            return businessResponse;
        }

        /// <summary>
        /// Get sub users for the account owner 
        /// </summary>
        public ListMobileUserDetailResponse GetSubUserDetails(MobileUserDetailRequest mobileUserDetailRequest)
        {
            ListMobileUserDetailResponse businessResponse = new ListMobileUserDetailResponse();
            string strLanguage = string.Empty;
            // userId and isSubUser select which list usp_GetMobileUserDetails returns: an
            // owner-wide list when isSubUser is false, or the caller's own scope when it is true.
            int? userId = 0;
            bool isSubUser = false;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var res = context.usp_MultipleMobileMerchantIdByEmailId(mobileUserDetailRequest.LoggedInUserName, mobileUserDetailRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(res, null))
                    {
                        // A sub user with RoleId 1 is given the owner's view: the parent's id with
                        // isSubUser false. Any other sub user is given its own id with isSubUser
                        // true. An owner always uses its own id with isSubUser false. Example: a
                        // RoleId 1 sub user whose Parent_UserId is 42 leads to
                        // usp_GetMobileUserDetails(42, false).
                        if (res.IsSubUser == true)
                        {
                            if (res.RoleId == 1)
                            {
                                userId = res.Parent_UserId;
                                isSubUser = false;
                            }
                            else
                            {
                                userId = res.UserId;
                                isSubUser = true;
                            }
                        }
                        else
                        {
                            userId = res.UserId;
                            isSubUser = false;
                        }

                        // The language comes from the caller's own row (UserId and IsSubUser), not
                        // from the id chosen above.
                        strLanguage = GetUserLanguage(Convert.ToInt32(res.UserId), Convert.ToBoolean(res.IsSubUser));
                        // Each procedure row is mapped to the response shape, with null strings
                        // replaced by empty strings and dates turned into strings. RoleID uses
                        // .Value, so a row with a null RoleID throws InvalidOperationException and
                        // the whole call ends in the catch below with the "InvalidUserLoginName"
                        // message.
                        businessResponse.ResponseData = (from data in context.usp_GetMobileUserDetails(userId, isSubUser)
                                                         select new MobileUserDetailsResponse()
                                                         {
                                                             MerchantId = data.MerchantId == null ? string.Empty : data.MerchantId,
                                                             Parent_MerchantId = data.Parent_MerchantId == null ? string.Empty : data.Parent_MerchantId,
                                                             EmailId = data.EmailId == null ? string.Empty : data.EmailId,
                                                             CountryCode = data.CountryCode == null ? string.Empty : data.CountryCode,
                                                             LastName = data.LastName == null ? string.Empty : data.LastName,
                                                             FirstName = data.FirstName == null ? string.Empty : data.FirstName,
                                                             MiddleName = data.MiddleName == null ? string.Empty : data.MiddleName,
                                                             IsActive = data.IsActive,
                                                             CreatedBy = data.CreatedBy == null ? string.Empty : data.CreatedBy,
                                                             CreatedOn = Convert.ToString(data.CreatedOn),
                                                             ModifiedOn = Convert.ToString(data.ModifiedOn),
                                                             PhoneNumber = data.PhoneNumber == null ? string.Empty : data.PhoneNumber,
                                                             Address = data.Address == null ? string.Empty : data.Address,
                                                             UserId = data.UserId,
                                                             DeviceUUID = data.DeviceUUID == null ? string.Empty : data.DeviceUUID,
                                                             IsAdmin = Convert.ToBoolean(data.IsAdmin),
                                                             ModifiedBy = data.ModifiedBy == null ? string.Empty : data.ModifiedBy,
                                                             RoleID = data.RoleID.Value,
                                                             IsOwner = Convert.ToBoolean(data.IsOwner),
                                                             DevicePIN = data.DevicePIN,
                                                             FingerPrint = data.FingerPrint == null ? string.Empty : data.FingerPrint,
                                                             RoleName = data.RoleName,
                                                         }).ToList();
                        // An empty list is reported as a failure with the "InvalidUserLoginName"
                        // key, even though the caller's row was resolved.
                        if (!object.Equals(businessResponse.ResponseData, null) && businessResponse.ResponseData.Count > 0)
                        {
                            businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            businessResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", strLanguage);
                            businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // strLanguage is still empty here because no row was found to load the
                        // language from.
                        businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                businessResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }

        /// <summary>
        /// to activate account of sub user
        /// </summary>
        public UserLoginResponse ActivateAccount(UserLoginRequest userLogin)
        {
            UserLoginResponse businessResponse = new UserLoginResponse();
            businessResponse.ResponseData = new UserLoginResponseData();
            // The language is taken from the request as sent; this method does not look up the
            // stored user language.
            string strLanguage = userLogin.Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // The OTP is converted to a string, and only a non-empty result lets the
                    // lookup go ahead.
                    if (userLogin.OTP.ToString().Length > 0)
                    {
                        // The match needs the email (compared case-insensitively), the OTP, the
                        // owner id, a non-deleted row, and a row that is already marked IsActive.
                        // A row with IsActive false cannot be activated through this method.
                        var result = context.MobileUserDetails.Where(x => x.EmailId.ToLower().Equals(userLogin.Email.ToLower()) && x.OTP == userLogin.OTP && x.IsDeleted == false && x.Parent_UserId == userLogin.ParentUserId && x.IsActive).FirstOrDefault();
                        if (!object.Equals(result, null))
                        {
                            // A null IsAlreadyActivated converts to false, so such rows count as
                            // not yet activated.
                            bool isAlreadyService = Convert.ToBoolean(result.IsAlreadyActivated);
                            if (!isAlreadyService)
                            {
                                if (!object.Equals(result, null))
                                {
                                    // Saving IsOTPVerified and IsActive before the reload means
                                    // the reload below sees the updated values.
                                    result.IsOTPVerified = true;
                                    result.IsActive = true;
                                    context.SaveChanges();
                                    // Reloads the same sub user by email, owner, active and
                                    // non-deleted state and projects it into the login reply.
                                    // UserId is taken from SubUserId, and IsAdmin is always false
                                    // and IsSubUser always true for this path.
                                    businessResponse.ResponseData = context.MobileUserDetails.Where(x => x.EmailId.ToLower().Equals(userLogin.Email.ToLower()) && x.Parent_UserId == userLogin.ParentUserId && x.IsActive && x.IsDeleted == false).Select(x => new UserLoginResponseData()
                                    {
                                        Address = x.Address,
                                        EmailId = x.EmailId,
                                        FirstName = x.FirstName,
                                        LastName = x.LastName,
                                        MiddleName = x.MiddleName,
                                        UserId = x.SubUserId,
                                        IsAdmin = false,
                                        IsActive = x.IsActive,
                                        CountryCode = x.CountryCode,
                                        PhoneNumber = x.PhoneNumber,
                                        DeviceUUID = x.DeviceUUID,
                                        IsOTPVerified = x.IsOTPVerified,
                                        IsSubUser = true,
                                        Parent_MerchantId = x.Parent_MerchantId
                                    }).FirstOrDefault();
                                    businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                                    businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                    // IsOTPValidated is set on the reloaded object, so it has to
                                    // come after ResponseData is replaced above.
                                    businessResponse.ResponseData.IsOTPValidated = true;
                                }
                                else
                                {
                                    businessResponse.Message = GenericHandler.GetResourceValue("activationCodeorUserNameInvalid", strLanguage);
                                    businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                                    businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    businessResponse.ResponseData.IsOTPValidated = false;
                                }
                            }
                            else
                            {
                                // A record already flagged IsAlreadyActivated is not changed and
                                // gets the "AccountAlreadyActivated" failure.
                                businessResponse.Message = GenericHandler.GetResourceValue("AccountAlreadyActivated", strLanguage);
                                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                businessResponse.ResponseData.IsOTPValidated = false;
                            }
                        }
                        else
                        {
                            businessResponse.Message = GenericHandler.GetResourceValue("activationCodeorUserNameInvalid", strLanguage);
                            businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            businessResponse.ResponseData.IsOTPValidated = false;
                        }
                    }
                    else
                    {
                        businessResponse.Message = GenericHandler.GetResourceValue("activationCodeShouldnotEmpty", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        businessResponse.ResponseData.IsOTPValidated = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is reported with the "AccountAlreadyActivated" message key,
                // whatever step failed.
                businessResponse.Message = GenericHandler.GetResourceValue("AccountAlreadyActivated", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                businessResponse.ResponseData.IsOTPValidated = false;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }                 

        /// <summary>
        /// Set password for the sub user
        /// </summary>
        public UserLoginResponse SetPassword(UserLoginRequest userLogin)
        {
            UserLoginResponse businessResponse = new UserLoginResponse();
            businessResponse.ResponseData = new UserLoginResponseData();
            // The password is encrypted before the try block, so an exception thrown by
            // GetEncryptedPassword reaches the caller instead of being logged and turned into a
            // failed response.
            string encryptionPassword = GetEncryptedPassword(userLogin.Password);
            string strLanguage = userLogin.Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // The request's UserName is matched case-insensitively against EmailId. Only
                    // an active, non-deleted sub user under the given owner can have its password
                    // set.
                    var result = context.MobileUserDetails.Where(x => x.EmailId.ToLower().Equals(userLogin.UserName.ToLower()) && x.IsActive && x.IsDeleted == false && x.Parent_UserId == userLogin.ParentUserId).FirstOrDefault();
                    if (!object.Equals(result, null))
                    {
                        result.Password = encryptionPassword;
                        context.SaveChanges();
                        // On both outcomes the reply carries no data; only Status, StatusCode and,
                        // on failure, Message tell the caller the result.
                        businessResponse.ResponseData = null;
                        businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        businessResponse.ResponseData = null;
                        businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch sets IsOTPValidated on ResponseData, which still holds the empty
                // object from the top at that point, because every statement that can throw runs
                // before ResponseData is set to null.
                businessResponse.Message = GenericHandler.GetResourceValue("passwordNotSetSuccessfully", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                businessResponse.ResponseData.IsOTPValidated = false;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }

        /// <summary>
        /// delete user 
        /// </summary>
        public UserLoginResponse DeleteUser(UserLoginRequest userLogin)
        {
            UserLoginResponse businessResponse = new UserLoginResponse();
            MobileUserDetails mobileUserDetails = new MobileUserDetails();
            // The language stays empty unless the logged-in user's row is found. The lookup only
            // picks the message language and has no effect on which record is deleted.
            string strLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    //Load Language
                    var res = context.usp_MultipleMobileMerchantIdByEmailId(userLogin.LoggedInUserName, userLogin.ParentUserId).FirstOrDefault();
                    if (!object.Equals(res, null))
                    {
                        strLanguage = GetUserLanguage(Convert.ToInt32(res.UserId), Convert.ToBoolean(res.IsSubUser));
                    }

                    // Find locates the MobileUserDetails row by primary key alone, using the
                    // request's UserId.
                    mobileUserDetails = context.MobileUserDetails.Find(userLogin.UserId);
                    if (!object.Equals(mobileUserDetails, null))
                    {
                        // The row is removed from the table by marking it Deleted and saving; this
                        // does not use the IsDeleted flag that other queries here filter on.
                        context.Entry(mobileUserDetails).State = System.Data.Entity.EntityState.Deleted;
                        context.SaveChanges();
                        businessResponse.ResponseData = null;
                        businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        businessResponse.ResponseData = null;
                        businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                businessResponse.Message = GenericHandler.GetResourceValue("userNotDeletedSuccesfully", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                // ResponseData is never assigned before the try, so it is null unless the
                // exception came after the reply was filled; the guard keeps the catch itself from
                // throwing.
                if (businessResponse.ResponseData != null)
                    businessResponse.ResponseData.IsOTPValidated = false;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }

        /// <summary>
        /// Activate User, by user id
        /// </summary>
        public UserLoginResponse ActivateUser(UserLoginRequest userLogin)
        {
            UserLoginResponse businessResponse = new UserLoginResponse();
            // The request language is used as sent; unlike SuspendUser and DeleteUser, this method
            // makes no stored-language lookup.
            string strLanguage = userLogin.Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var mobileUserDetails = context.MobileUserDetails.Find(userLogin.UserId);
                    if (!object.Equals(mobileUserDetails, null))
                    {
                        // Rows flagged IsDeleted are refused as invalid. A null IsDeleted converts
                        // to false, so such a row is activated. Only IsActive is changed here.
                        if (!Convert.ToBoolean(mobileUserDetails.IsDeleted))
                        {
                            mobileUserDetails.IsActive = true;
                            context.SaveChanges();
                            businessResponse.ResponseData = null;
                            businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            businessResponse.ResponseData = null;
                            businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                            businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                            businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        businessResponse.ResponseData = null;
                        businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                businessResponse.Message = GenericHandler.GetResourceValue("userNotActivatSuccesfully", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                if (businessResponse.ResponseData != null)
                    businessResponse.ResponseData.IsOTPValidated = false;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }

        /// <summary>
        /// Suspend user, by user id
        /// </summary>
        public UserLoginResponse SuspendUser(UserLoginRequest userLogin)
        {
            // The request language is the starting value and is replaced by the stored language
            // when the logged-in user's row is found.
            UserLoginResponse businessResponse = new UserLoginResponse();
            string strLanguage = userLogin.Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    //Load Language
                    var res = context.usp_MultipleMobileMerchantIdByEmailId(userLogin.LoggedInUserName, userLogin.ParentUserId).FirstOrDefault();
                    if (!object.Equals(res, null))
                    {
                        strLanguage = GetUserLanguage(Convert.ToInt32(res.UserId), Convert.ToBoolean(res.IsSubUser));
                    }

                    // The target is again found by primary key only, and its IsDeleted state is
                    // not checked before suspending.
                    var mobileUserDetails = context.MobileUserDetails.Find(userLogin.UserId);
                    if (!object.Equals(mobileUserDetails, null))
                    {
                        // Suspending clears IsActive and also empties the stored Token, both in
                        // one SaveChanges.
                        mobileUserDetails.IsActive = false;
                        mobileUserDetails.Token = string.Empty;
                        context.SaveChanges();
                        businessResponse.ResponseData = null;
                        businessResponse.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        businessResponse.ResponseData = null;
                        businessResponse.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                        businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                businessResponse.Message = GenericHandler.GetResourceValue("userNotSuspendedSucessfully", strLanguage);
                businessResponse.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                businessResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                if (businessResponse.ResponseData != null)
                    businessResponse.ResponseData.IsOTPValidated = false;
                ErrorLogging.LogError(ex);
            }
            return businessResponse;
        }

        /// <summary>
        /// Get list of security Question
        /// </summary>
        public QuestionListResponse GetQuestion(string Language)
        {
            QuestionListResponse result = new QuestionListResponse();
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // All security questions are returned, active or not; a null IsActive is
                    // reported as false. Every message uses the Language argument as given, with
                    // no stored-language lookup.
                    result.ResponseData = context.MobileSecurityQuestion.Select(x => new QuestionResponse { Question = x.Question, Id = x.Id, IsActive = x.IsActive == null ? false : x.IsActive, CreatedDate = x.CreatedDate }).ToList();
                }
                // Status is set after the context is disposed, since ToList has already loaded the
                // rows into memory.
                result.Status = GenericHandler.GetResourceValue("Success", Language);
                result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }
            catch (Exception ex)
            {
                result.Message = GenericHandler.GetResourceValue("DataNotFound", Language);
                result.Status = GenericHandler.GetResourceValue("Failed", Language);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// Get random Question
        /// </summary>
        public RandomQuestionResponse GetRandomQuestion(string userName, string Language, int ParentUserId = 0)
        {
            // ParentUserId defaults to 0 and is only used for the language lookup; the question
            // itself is chosen by userName alone.
            RandomQuestionResponse result = new RandomQuestionResponse();
            string strLanguage = Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    //Load Language
                    var res = context.usp_MultipleMobileMerchantIdByEmailId(userName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(res, null))
                    {
                        strLanguage = GetUserLanguage(Convert.ToInt32(res.UserId), Convert.ToBoolean(res.IsSubUser));
                    }

                    // check user 
                    var count = context.User.Where(x => x.UserName == userName && x.IsActive).Count();
                    if (count == 0)
                    {
                        // Takes the first row returned by usp_GetRandomQuestion for this user; if
                        // it returns none, ResponseData stays null and the "invalidUser" failure
                        // follows.
                        result.ResponseData = context.usp_GetRandomQuestion(userName).Select(x => new QuestionResponse()
                        {
                            Question = x.Question,
                            Id = x.Id,
                            IsActive = x.IsActive,
                            CreatedDate = x.CreatedDate
                        }).FirstOrDefault();
                        if (!object.Equals(result.ResponseData, null))
                        {
                            // The success status uses the Language argument, while the failure
                            // branches use strLanguage, which may have been replaced by the stored
                            // language.
                            result.Status = GenericHandler.GetResourceValue("Success", Language);
                            result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            result.Message = GenericHandler.GetResourceValue("invalidUser", strLanguage);
                            result.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                            result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        result.Message = GenericHandler.GetResourceValue("PasswordNotChange", strLanguage);
                        result.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                result.Message = GenericHandler.GetResourceValue("DataNotFound", strLanguage);
                result.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// API to validate Question API
        /// </summary>
        public RandomQuestionResponse ValidateAnswer(SecurityQuestionRequest securityQuestionRequest)
        {
            RandomQuestionResponse result = new RandomQuestionResponse();
            string strLanguage = securityQuestionRequest.Language;
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // The procedure gets the question id, the answer and the user name, and its
                    // first value counts as a pass when greater than 0. An empty result gives the
                    // default value, and a null value fails the comparison, so both lead to the
                    // "wrongAnswer" failure.
                    var res = context.usp_MobileSecurityAnswerValidate(securityQuestionRequest.QuestionId, securityQuestionRequest.Answer, securityQuestionRequest.UserName).FirstOrDefault();
                    if (res > 0)
                    {
                        // On success only Status and StatusCode are set, and ResponseData stays
                        // unset because this method only reports whether the answer matched.
                        result.Status = GenericHandler.GetResourceValue("Success", strLanguage);
                        result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        result.Message = GenericHandler.GetResourceValue("wrongAnswer", strLanguage);
                        result.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                        result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as a database failure in the validation procedure, are reported
                // with the "DataNotFound" key rather than "wrongAnswer", so the caller can tell
                // them apart from a wrong answer.
                result.Message = GenericHandler.GetResourceValue("DataNotFound", strLanguage);
                result.Status = GenericHandler.GetResourceValue("Failed", strLanguage);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return result;
        }
    }
}
