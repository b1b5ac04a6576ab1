/*
 * Adds or updates a mobile sub-user under a merchant account, or stores a fingerprint on the
 * owning account's own user row, and returns a localized response. The caller named in the request
 * is first resolved to an owning account id, which is the parent id for a sub-user caller and
 * scopes every later check. A fingerprint that matches an active user row by device PIN, email and
 * that id updates the row and skips the rest. Otherwise a UserId of zero creates a sub-user after
 * PIN and email checks, copies the owner's taxes and sends a welcome email, while a positive
 * UserId updates the existing sub-user. The shared isAction and isSuccess flags then pick which
 * saved entity fills the response.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Data;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Every rejected check returns a failure response at once, so the closing block runs only
        /// after something has been saved. Each SaveChanges commits on its own, so a later failure
        /// does not undo rows already written.
        /// </summary>
        public MobileUserDetailResponse AddUpdateUserDetails(MobileUserDetailRequest mobileUserDetailRequest)
        {
            MobileUserDetailResponse objResponse = new MobileUserDetailResponse();
            MobileUserDetails objMobileUserDetails = new MobileUserDetails();
            User objUserEntity = new User();
            // Set only by the fingerprint path; when true it skips the create and update branches
            // and makes the response come from objUserEntity.
            bool isSuccess = false;
            // Set whenever a row has been saved; the closing block reports DataNotSaved unless it
            // is true.
            bool isAction = false;
            string userLanguage = string.Empty;
            string merchantId = "";
            string BusinessName = "";
            string countryCode = "";
            string password = string.Empty;
            bool isNewPassword = false;
            // Stays 0 when the caller lookup finds nothing, and later queries then filter on owner
            // id 0.
            int? userId = 0;
            string ErrMessage = string.Empty;
            string appName = string.Empty;
            string displayName = string.Empty;
            string createdOn = string.Empty;
            // One context serves every query and save in the method, so entities changed here are
            // written by whichever SaveChanges runs next.
            using (var dbEntities = new MobileApp_Entities())
            {
                // Only the first row returned for the logged-in user name and parent id is used.
                var objUserDetails = dbEntities.usp_MultipleMobileMerchantIdByEmailId(mobileUserDetailRequest.LoggedInUserName, mobileUserDetailRequest.ParentUserId)
                .FirstOrDefault();
                if (!object.Equals(objUserDetails, null))
                {
                    // The language comes from the caller's own row, so messages are localized for
                    // the caller and not for the user being saved.
                    userLanguage = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    // A sub-user caller acts for its parent account: a caller with UserId 42 and
                    // Parent_UserId 7 gives userId 7, and all later PIN and email checks are
                    // scoped to 7.
                    if (objUserDetails.IsSubUser == true)
                    {
                        userId = objUserDetails.Parent_UserId;
                    }
                    else
                    {
                        userId = objUserDetails.UserId;
                    }

                }
                // A fingerprint request first tries the owning account's own User row; sub-user
                // rows are not searched here.
                if (!string.IsNullOrEmpty(mobileUserDetailRequest.FingerPrint))
                {
                    // All of device PIN, active, not deleted, owner id and email must match; if
                    // any differs the request falls through to the sub-user logic below.
                    objUserEntity = dbEntities.User.Where(x => x.DevicePIN == mobileUserDetailRequest.DevicePIN && x.IsActive == true && x.IsDelete == false
                   && x.UserId == userId && x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)).FirstOrDefault();

                    if (objUserEntity != null)
                    {
                        objUserEntity.FingerPrint = mobileUserDetailRequest.FingerPrint;
                        // Saved at once, and both flags are set so the create and update branches
                        // are skipped.
                        dbEntities.SaveChanges();
                        isAction = true;
                        isSuccess = true;
                    }
                }

                // Reached when no fingerprint was sent or no owner row matched, so a fingerprint
                // meant for a sub-user is written by the sub-user save below.
                if (!isSuccess)
                {
                    // A UserId of zero means a new sub-user; any other value is an update of an
                    // existing one.
                    if (mobileUserDetailRequest.UserId == 0)
                    {
                        // The device PIN must not already be generated on the owner's own active
                        // User row.
                        if (dbEntities.User.Where(x => x.DevicePIN == mobileUserDetailRequest.DevicePIN && x.IsActive == true && x.IsPinGenerate == true
                       && x.UserId == userId).Any())
                        {
                            objResponse.Message = GenericHandler.GetResourceValue("DevicePINGenerated", userLanguage);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objResponse;
                        }
                        else if (dbEntities.MobileUserDetails.Where(x => x.DevicePIN == mobileUserDetailRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false
                        && x.Parent_UserId == userId).Any())
                        {
                            // The same PIN also must not be in use by an active, non-deleted
                            // sub-user of the same owner.
                            objResponse.Message = GenericHandler.GetResourceValue("DevicePINGenerated", userLanguage);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objResponse;
                        }
                        else
                        {
                            // Always true in this branch because UserId is zero, so a new
                            // sub-user's MerchantID is always the request's Parent_MerchantId.
                            if (mobileUserDetailRequest.UserId <= 0)
                            {
                                merchantId = mobileUserDetailRequest.Parent_MerchantId;
                            }
                            // Counts active User rows with this email across all accounts, not
                            // only the owner's.
                            int UserCount = dbEntities.User.Where(x => (x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)) && x.IsActive && x.UserId != mobileUserDetailRequest.UserId).Count();
                            // Counts active sub-users with this email under the same owner only.
                            int MobileUserCount = dbEntities.MobileUserDetails.Where(x => (x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)) && x.IsDeleted == false && x.IsActive && x.SubUserId != mobileUserDetailRequest.UserId && x.Parent_UserId == userId).Count();
                            // Uses owner id 0 when no caller was found, since this runs before the
                            // null check below.
                            BusinessName = GetMerchantBusinessName(userId ?? 0, mobileUserDetailRequest.AppName);
                            // A caller that could not be resolved is rejected only here, after the
                            // counts above have run with owner id 0.
                            if (objUserDetails == null)
                            {
                                objResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                                objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objResponse;
                            }
                            // The country code comes from the top-level account: for a caller with
                            // UserId 42 and Parent_UserId 7 it is read from user 7, otherwise from
                            // the caller's own row.
                            if (objUserDetails.UserId > 0)
                            {
                                if (objUserDetails.Parent_UserId > 0)
                                {
                                    countryCode = dbEntities.User.Where(x => x.UserId == objUserDetails.Parent_UserId && x.IsActive).FirstOrDefault().CountryCode;
                                }
                                else
                                {
                                    countryCode = dbEntities.User.Where(x => x.UserId == objUserDetails.UserId && x.IsActive).FirstOrDefault().CountryCode;
                                }
                            }
                            else
                            {
                                countryCode = dbEntities.User.Where(x => x.UserId == objUserDetails.UserId && x.IsActive).FirstOrDefault().CountryCode;
                            }

                            // A new sub-user is created only when its email exists neither among
                            // the owner's sub-users nor among any active User rows.
                            if (MobileUserCount == 0 && UserCount == 0 && mobileUserDetailRequest.UserId == 0)
                            {
                                // Because no sub-user of this owner has the email, a match here
                                // can only be an active sub-user of another owner.
                                var mobileUserDetail = dbEntities.MobileUserDetails.Where(x => (x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)) && x.IsDeleted == false && x.IsActive).FirstOrDefault();
                                objMobileUserDetails.FirstName = mobileUserDetailRequest.FirstName;
                                objMobileUserDetails.LastName = mobileUserDetailRequest.LastName;
                                objMobileUserDetails.PhoneNumber = mobileUserDetailRequest.PhoneNumber;
                                objMobileUserDetails.EmailId = mobileUserDetailRequest.EmailId;
                                // When that email already exists under another owner, its stored
                                // password is reused, so the address keeps one password, and no
                                // new one is made.
                                if (mobileUserDetail != null)
                                {
                                    isNewPassword = false;
                                    objMobileUserDetails.Password = mobileUserDetail.Password;
                                }
                                else
                                {
                                    // A new random password is made only for an email seen nowhere
                                    // else, and only its encrypted form is stored on the row.
                                    password = CreateRandomPassword();
                                    isNewPassword = true;
                                    objMobileUserDetails.Password = GenericHandler.GetEncryptedPassword(password);
                                }
                                // Every new sub-user gets a fresh six-digit OTP, whether or not
                                // its password was reused.
                                objMobileUserDetails.OTP = Get6Digits();
                                objMobileUserDetails.DevicePIN = mobileUserDetailRequest.DevicePIN;
                                objMobileUserDetails.DeviceUUID = mobileUserDetailRequest.DeviceUUID;
                                objMobileUserDetails.MerchantID = merchantId;
                                objMobileUserDetails.Parent_MerchantId = mobileUserDetailRequest.Parent_MerchantId;
                                objMobileUserDetails.CreatedOn = DateTime.UtcNow;
                                objMobileUserDetails.ModifiedOn = DateTime.UtcNow;
                                objMobileUserDetails.IsActive = true;
                                objMobileUserDetails.CountryCode = countryCode;
                                objMobileUserDetails.RoleID = mobileUserDetailRequest.RoleID;
                                objMobileUserDetails.FingerPrint = mobileUserDetailRequest.FingerPrint;
                                objMobileUserDetails.IsDeleted = false;
                                // Matches the country code rule above, so the sub-user is always
                                // attached to the top-level account and never to another sub-user.
                                if (objUserDetails.UserId > 0)
                                {
                                    if (objUserDetails.Parent_UserId > 0)
                                    {
                                        objMobileUserDetails.Parent_UserId = objUserDetails.Parent_UserId;
                                    }
                                    else
                                    {
                                        objMobileUserDetails.Parent_UserId = objUserDetails.UserId;
                                    }
                                }
                                else
                                {
                                    objMobileUserDetails.Parent_UserId = objUserDetails.UserId;
                                }

                                objMobileUserDetails.CompanyId = mobileUserDetailRequest.CompanyId;
                                objMobileUserDetails.EmployeeId = mobileUserDetailRequest.EmployeeId;
                                // CreatedBy records the owning account id as text, not the id of
                                // the sub-user caller.
                                objMobileUserDetails.CreatedBy = Convert.ToString(userId);
                                dbEntities.MobileUserDetails.Add(objMobileUserDetails);
                                // This save assigns the SubUserId that the tax copies below and
                                // the response need.
                                dbEntities.SaveChanges();
                                isAction = true;
                                /*USER ADMIN TAX ADDED INTO USERS TAXES DETAILS*/
                                var lstMobileTaxDetails = (dbEntities.MobileTaxDetails.Where(x => (x.UserId == userId && !x.IsSubUser))).ToList();
                                var subUserId = objMobileUserDetails.SubUserId;
                                if (!object.Equals(lstMobileTaxDetails, null))
                                {
                                    // Each owner tax is copied to the new sub-user as an active
                                    // admin tax with a new creation date, and each copy is saved
                                    // on its own.
                                    foreach (var TaxData in lstMobileTaxDetails)
                                    {
                                        MobileTaxDetails objMobileTaxDetails = new MobileTaxDetails();
                                        objMobileTaxDetails.CountryCode = TaxData.CountryCode;
                                        objMobileTaxDetails.CreatedDate = DateTime.UtcNow;
                                        objMobileTaxDetails.Name = TaxData.Name;
                                        objMobileTaxDetails.Rate = TaxData.Rate;
                                        objMobileTaxDetails.UserId = subUserId;
                                        objMobileTaxDetails.Active = true;
                                        objMobileTaxDetails.IsSubUser = true;
                                        objMobileTaxDetails.IsAdminTax = true;
                                        dbEntities.MobileTaxDetails.Add(objMobileTaxDetails);
                                        dbEntities.SaveChanges();
                                    }
                                }
                                // The email settings are chosen by the request's app name before
                                // the recipient, subject and body are filled in.
                                EmailRequest emailRequest = SetEmailConfigurationForInvoiceByAppName(mobileUserDetailRequest.AppName, dbEntities);
                                // The display name depends on a case-insensitive match of the app
                                // name; a null or empty name gets the default value.
                                if (!string.IsNullOrEmpty(mobileUserDetailRequest.AppName))
                                {
                                    if (mobileUserDetailRequest.AppName.ToLower() == "quadelio")
                                    {
                                        displayName = "The QuadeLio Team";
                                    }
                                    else
                                    {
                                        displayName = "The Dratetra Team";
                                    }
                                }
                                else
                                {
                                    displayName = "The Dratetra Team";
                                }
                                emailRequest.ToEmailId = mobileUserDetailRequest.EmailId;
                                // Subject and appName use the same test as the display name, so
                                // all three always come from the same choice.
                                if (!string.IsNullOrEmpty(mobileUserDetailRequest.AppName) && mobileUserDetailRequest.AppName.ToLower() == "quadelio")
                                {
                                    emailRequest.Subject = "Welcome to QuadeLio";
                                    appName = "QuadeLio";

                                }
                                else
                                {
                                    emailRequest.Subject = "Welcome to Belviria";
                                    appName = "Belviria";
                                }
                                // The new Guid is kept on the request, so the email template can
                                // read it, and is stored below as the row's Token.
                                mobileUserDetailRequest.ID = Guid.NewGuid(); //Generate Guid for UnActive users.
                                // Looks up the row just saved again, this time by exact email and
                                // owner.
                                var objMobileDetails = dbEntities.MobileUserDetails.Where(x => x.EmailId == mobileUserDetailRequest.EmailId && x.IsActive == true && x.Parent_UserId == userId).FirstOrDefault();
                                if (objMobileDetails != null)
                                {
                                    // From here userId holds the new sub-user's id, which is the
                                    // id SendEmailData receives.
                                    userId = objMobileDetails.SubUserId;
                                    if (objMobileDetails.Parent_UserId != null)
                                    {
                                        objMobileDetails.Token = Convert.ToString(mobileUserDetailRequest.ID);
                                        dbEntities.SaveChanges();
                                    }

                                }

                                // The creation time passed to the template is read from the row
                                // found by that lookup.
                                createdOn = Convert.ToString(objMobileDetails.CreatedOn);
                                // isNewPassword tells the template whether this address got a new
                                // password or reused an existing one.
                                string body = UserTemplate(mobileUserDetailRequest, appName, displayName, mobileUserDetailRequest.AppName, BusinessName, createdOn, isNewPassword);
                                emailRequest.Body = body;
                                // The owner id is passed separately as the caller's Parent_UserId,
                                // which becomes 0 when the caller has no parent.
                                SendEmailData(emailRequest, "AddUpdateUserDetails", mobileUserDetailRequest.AppName, userId ?? 0, objUserDetails.Parent_UserId ?? 0, ErrMessage);
                            }
                            else
                            {
                                // Reached when the email is already in use by a sub-user of this
                                // owner or by any active User row.
                                objResponse.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
                                objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objResponse;
                            }
                        }

                    }
                    else
                    {
                        #region SubUSer

                        // On update, the email must not belong to another active sub-user of the
                        // same owner; the sub-user being edited is excluded by its id.
                        int SubUserCount = dbEntities.MobileUserDetails.Where(x => (x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)) && x.IsDeleted == false && x.IsActive && x.SubUserId != mobileUserDetailRequest.UserId && x.Parent_UserId == userId).Count();
                        if (SubUserCount > 0)
                        {
                            objResponse.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objResponse;
                        }
                        else
                        {
                            // Like the create path, this check covers active User rows of every
                            // account and not only this owner's.
                            int UserCount = dbEntities.User.Where(x => (x.EmailId.ToLower().Equals(mobileUserDetailRequest.EmailId)) && x.IsActive && x.UserId != mobileUserDetailRequest.UserId).Count();
                            if (UserCount > 0)
                            {
                                objResponse.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
                                objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objResponse;
                            }
                            // The two counts are zero by this point, so only a positive UserId
                            // passes; a negative UserId falls to the else branch and gets the
                            // duplicate-email message.
                            if (mobileUserDetailRequest.UserId > 0 && SubUserCount == 0 && UserCount == 0)
                            {
                                // The new device PIN must not be held by any other active sub-user
                                // of the same owner.
                                if (dbEntities.MobileUserDetails.Where(x => x.DevicePIN == mobileUserDetailRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.SubUserId != mobileUserDetailRequest.UserId
                                   && x.Parent_UserId == userId).Any())
                                {
                                    objResponse.Message = GenericHandler.GetResourceValue("DevicePINGenerated", userLanguage);
                                    objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                    objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return objResponse;
                                }
                                else
                                {

                                    objMobileUserDetails.MerchantID = merchantId;
                                    // The row to update must be an active, non-deleted sub-user of
                                    // this owner with the requested id.
                                    var mobileDetails = dbEntities.MobileUserDetails.Where(x => x.SubUserId == mobileUserDetailRequest.UserId && x.IsDeleted == false && x.IsActive && x.Parent_UserId == userId).FirstOrDefault();
                                    if (!object.Equals(mobileDetails, null))
                                    {
                                        // Only these fields change; password, OTP, merchant ids
                                        // and creation data stay as stored.
                                        mobileDetails.FirstName = mobileUserDetailRequest.FirstName;
                                        mobileDetails.LastName = mobileUserDetailRequest.LastName;
                                        mobileDetails.PhoneNumber = mobileUserDetailRequest.PhoneNumber;
                                        mobileDetails.EmailId = mobileUserDetailRequest.EmailId;
                                        objMobileUserDetails.CountryCode = countryCode;
                                        mobileDetails.ModifiedOn = DateTime.UtcNow;
                                        mobileDetails.ModifiedBy = Convert.ToString(userId);
                                        mobileDetails.RoleID = mobileUserDetailRequest.RoleID;
                                        mobileDetails.FingerPrint = mobileUserDetailRequest.FingerPrint;
                                        mobileDetails.DevicePIN = mobileUserDetailRequest.DevicePIN;

                                        dbEntities.SaveChanges();
                                        isAction = true;
                                        // Pointing objMobileUserDetails at the updated row lets
                                        // the closing block build the response from it, just as it
                                        // does after a create.
                                        objMobileUserDetails = mobileDetails;
                                        objResponse.Message = GenericHandler.GetResourceValue("UserDetailsSaved", userLanguage);
                                    }

                                    else
                                    {
                                        // An id that does not match an active sub-user of this
                                        // owner is reported as not saved.
                                        objResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                                        objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                        objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        return objResponse;
                                    }
                                }

                            }
                            else
                            {
                                objResponse.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", userLanguage);
                                objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objResponse;
                            }
                        }

                    }
                    #endregion
                }
                // Only the building of the response is inside this try; the saves and emails above
                // are not covered by it.
                try
                {
                    if (isAction)
                    {
                        // After a create the request still carries UserId zero, so the new
                        // SubUserId is copied back into it.
                        if (mobileUserDetailRequest.UserId == 0)
                        {
                            mobileUserDetailRequest.UserId = objMobileUserDetails.SubUserId;
                        }
                        // Sub-user create and update fill the response from the MobileUserDetails
                        // row; the fingerprint path fills it from the User row.
                        if (!isSuccess)
                        {
                            if (objMobileUserDetails != null)
                            {
                                // CountryCode comes from the local value, which only the create
                                // path sets, so after an update it is an empty string.
                                objResponse.ResponseData = new MobileUserDetailsResponse
                                {
                                    MerchantId = objMobileUserDetails.MerchantID,
                                    Parent_MerchantId = objMobileUserDetails.Parent_MerchantId,
                                    EmailId = objMobileUserDetails.EmailId,
                                    CountryCode = countryCode,
                                    LastName = objMobileUserDetails.LastName,
                                    FirstName = objMobileUserDetails.FirstName,
                                    MiddleName = objMobileUserDetails.MiddleName,
                                    IsActive = objMobileUserDetails.IsActive,
                                    CreatedBy = objMobileUserDetails.CreatedBy,
                                    ModifiedBy = objMobileUserDetails.ModifiedBy,
                                    CreatedOn = Convert.ToString(objMobileUserDetails.CreatedOn),
                                    ModifiedOn = Convert.ToString(objMobileUserDetails.ModifiedOn),
                                    PhoneNumber = objMobileUserDetails.PhoneNumber,
                                    Address = objMobileUserDetails.Address,
                                    UserId = objMobileUserDetails.SubUserId,
                                    DeviceUUID = objMobileUserDetails.DeviceUUID,
                                    RoleID = objMobileUserDetails.RoleID.Value,
                                    FingerPrint = objMobileUserDetails.FingerPrint == null ? string.Empty : objMobileUserDetails.FingerPrint,
                                    UserName = mobileUserDetailRequest.UserName
                                };
                            }
                        }
                        else
                        {
                            if (objUserEntity != null)
                            {
                                // For the owner's own row, Parent_MerchantId carries that row's
                                // user id as text and DeviceUUID is the fixed string "0".
                                objResponse.ResponseData = new MobileUserDetailsResponse
                                {
                                    MerchantId = objUserEntity.CreditMerchantID,
                                    Parent_MerchantId = Convert.ToString(objUserEntity.UserId),
                                    EmailId = objUserEntity.EmailId,
                                    CountryCode = countryCode,
                                    LastName = objUserEntity.LastName,
                                    FirstName = objUserEntity.FirstName,
                                    MiddleName = objUserEntity.MiddleName,
                                    IsActive = objUserEntity.IsActive,
                                    CreatedBy = objUserEntity.CreatedBy,
                                    ModifiedBy = objUserEntity.ModifiedBy,
                                    CreatedOn = Convert.ToString(objUserEntity.CreatedOn),
                                    ModifiedOn = Convert.ToString(objUserEntity.ModifiedOn),
                                    PhoneNumber = objUserEntity.PhoneNumber,
                                    Address = objUserEntity.Address,
                                    UserId = objUserEntity.UserId,
                                    DeviceUUID = "0",
                                    RoleID = objUserEntity.RoleID.Value,
                                    FingerPrint = objUserEntity.FingerPrint == null ? string.Empty : objUserEntity.FingerPrint,
                                    UserName = objUserEntity.UserName
                                };
                            }
                        }

                        // Success is reported only when response data was built; otherwise the
                        // result is DataNotSaved even though a row may already be saved.
                        if (!object.Equals(objResponse.ResponseData, null))
                        {
                            objResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            objResponse.Message = GenericHandler.GetResourceValue("UserDetailsSaved", userLanguage);
                        }
                        else
                        {
                            objResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        objResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                        objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return objResponse;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while building the response is logged and reported as
                    // DataNotSaved, and rows saved earlier remain in the database.
                    objResponse.Message = GenericHandler.GetResourceValue("DataNotSaved", userLanguage);
                    objResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                    objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    ErrorLogging.LogError(ex);

                }

            }
            // Reached after the closing block, with a success or failure response set inside it.
            return objResponse;
        }
    }
}
