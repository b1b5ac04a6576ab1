/*
 * Issues login tokens and one-time passwords for two kinds of account, main users in the User
 * table and sub users in MobileUserDetails, and checks an OTP to return the account's profile.
 * GenerateOTP stores a fresh code on the account's verification record and sends it by email, SMS
 * or both. ValidateOTPLogin matches the submitted code against that stored value, marks the record
 * verified and loads profile data through a stored procedure. GenerateToken writes a new GUID
 * token onto the same records after a password check. Each method opens its own MobileApp_Entities
 * context, localises its status text by language, and logs exceptions rather than throwing them.
 */
using System;
using System.Linq;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.Entity;
using System.Net.Http;
using TwilioMessageServices.BusinessLayer;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Checks the password and, on a match, stores a new token and returns it. A main user also
        /// needs an existing MobileUserVerification row, which GenerateOTP creates on the first OTP
        /// request, so for such an account GenerateOTP must run at least once first.
        /// </summary>
        public GenerateTokenResponse GenerateToken(string loggedInUserName, string password, bool isSubUser, int ParentUserId)
        {
            // The GUID is created up front but only becomes the token when an account matches;
            // otherwise it is discarded.
            Guid apikey = Guid.NewGuid();

            // Both account lookups compare the stored Password column with this value, so the
            // plain password never appears in a query.
            string userPassword = GetEncryptedPassword(password);

            string token = string.Empty;

            string requestLanguage = string.Empty;

            GenerateTokenResponse response = new GenerateTokenResponse();
            try
            {
                using (var mobileAppEntities = new MobileApp_Entities())
                {
                    // The stored procedure's row is used only to pick the response language; when
                    // no row comes back, requestLanguage stays empty and the resource lookups run
                    // with an empty language.
                    usp_MultipleMobileMerchantIdByEmailId_Result loginDetails = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(loggedInUserName, ParentUserId).FirstOrDefault();

                    if (!Equals(loginDetails, null))
                    {
                        requestLanguage = GetUserLanguage(Convert.ToInt32(loginDetails.UserId), Convert.ToBoolean(loginDetails.IsSubUser));
                    }
                    // The caller's isSubUser flag, not the database, decides which table is
                    // searched, so a sub user sent with false is looked up among main users and
                    // fails.
                    if (isSubUser)
                    {
                        // A sub user must match the email exactly and be active; IsDeleted != true
                        // lets a null IsDeleted count as not deleted.
                        MobileUserDetails userDetails = mobileAppEntities.MobileUserDetails.Where(x => x.EmailId == loggedInUserName &&
                                  x.Password == userPassword && x.IsActive && x.IsDeleted != true).FirstOrDefault();

                        if (!Equals(userDetails, null))
                        {
                            // The token, its UTC creation time and its active flag are set
                            // together on the tracked entity and saved by the single SaveChanges
                            // below.
                            token = apikey.ToString();
                            userDetails.Token = token;
                            userDetails.TokenCreatedDate = DateTime.UtcNow;
                            userDetails.TokenStatus = true;
                            response.ResponseData.Token = token;
                            response.Status = GenericHandler.GetResourceValue("Success", requestLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("invalidUser", requestLanguage);
                            response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // Main users match on UserName without regard to case, by lowering both
                        // sides, and must be active.
                        User userDetails = mobileAppEntities.User.Where(x => x.UserName.ToLower() == loggedInUserName.ToLower() &&
                                    x.Password == userPassword && x.IsActive).FirstOrDefault();

                        if (!Equals(userDetails, null))
                        {
                            // Without a verification row the password match alone is not enough,
                            // and the response reports an invalid user.
                            MobileUserVerification userVerification = mobileAppEntities.MobileUserVerification.Where(x => x.UserId == userDetails.UserId).FirstOrDefault();
                            if (!Equals(userVerification, null))
                            {
                                token = apikey.ToString();
                                userVerification.Token = token;
                                userVerification.TokenCreatedDate = DateTime.UtcNow;
                                userVerification.IsActiveToken = true;
                                response.ResponseData.Token = token;
                                response.Status = GenericHandler.GetResourceValue("Success", requestLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("invalidUser", requestLanguage);
                                response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("invalidUser", requestLanguage);
                            response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }

                    // Runs on every path, including failures where nothing was changed, so the
                    // token is persisted only here; if this throws, the response may already say
                    // success.
                    mobileAppEntities.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // The response is returned as it stood when the exception occurred, so its status
                // may be unset or already set to success.
                ErrorLogging.LogError(ex);
            }

            return response;
        }
        /// <summary>
        /// Makes a new OTP for the named account, saves it with IsOTPVerified reset to false, and
        /// delivers it according to SendVia. Main users are tried first, then active, undeleted sub
        /// users under the given ParentUserId.
        /// </summary>
        public GenerateOTPResponse GenerateOTP(UserLoginRequest userLogin)
        {
            GenerateOTPResponse response = new GenerateOTPResponse();
            GenerateOTPResponseData responseData = new GenerateOTPResponseData();

            MerchantBasicInformation objMerchantBasicInfromation = new MerchantBasicInformation();

            string merchantId = string.Empty;

            TwilioMessageServices.BusinessLayer.SendMessageDetail twillioSendMessaegDetailObj = new TwilioMessageServices.BusinessLayer.SendMessageDetail();

            // The email settings start from SetEmailConfiguration; the recipient, subject, body
            // and sender are filled in below once the account is known.
            EmailRequest emailConfiguration = SetEmailConfiguration();

            string id = string.Empty;

            // A null language becomes an empty string so the resource lookups always get a
            // non-null key.
            string requestLanguage = userLogin.Language == null ? string.Empty : userLogin.Language;
            try
            {
                using (var mobileAppEntities = new MobileApp_Entities())
                {
                    MobileUserVerification userVerificationDetails = new MobileUserVerification();

                    //Fetch the user Details

                    User objUserDetails = mobileAppEntities.User.Where(x => x.EmailId == userLogin.LoggedInUserName && x.IsActive).FirstOrDefault();

                    //User Found

                    if (!Equals(objUserDetails, null))
                    {
                        // The merchant and business detail lookups are run here, but their results
                        // do not feed the OTP, the recipient or the response.
                        objMerchantBasicInfromation = mobileAppEntities.MerchantBasicInformation.Where(x => x.UserID == objUserDetails.UserId).FirstOrDefault();
                        if (objMerchantBasicInfromation != null)
                        {
                            var objAchDetails = mobileAppEntities.BusinessDetail.Where(x => x.MerchantId == objMerchantBasicInfromation.ID).FirstOrDefault();
                        }


                        //Is Admin

                        userVerificationDetails = mobileAppEntities.MobileUserVerification.Where(x => x.UserId == objUserDetails.UserId).FirstOrDefault();

                        // For a main user the email recipient is the account email and the SMS
                        // target is PhoneNumber.
                        emailConfiguration.ToEmailId = objUserDetails.EmailId;

                        id = objUserDetails.PhoneNumber;

                        if (!Equals(userVerificationDetails, null))
                        {
                            // The chained assignment puts the same code in the stored record and
                            // in userLogin.OTP, which the message text below reads; CreatedDate
                            // records when this code was issued.
                            userVerificationDetails.OTP = userLogin.OTP = Get6Digits();
                            userVerificationDetails.IsOTPVerified = false;
                            userVerificationDetails.CreatedDate = DateTime.UtcNow;
                            mobileAppEntities.SaveChanges();
                        }
                        else
                        {
                            // New User
                            userVerificationDetails = new MobileUserVerification();
                            // First OTP for this main user: a verification row is created and
                            // linked by UserId, and later GenerateToken and ValidateOTPLogin calls
                            // rely on it.
                            userVerificationDetails.OTP = userLogin.OTP = Get6Digits();
                            userVerificationDetails.IsOTPVerified = false;
                            userVerificationDetails.CreatedDate = DateTime.UtcNow;
                            userVerificationDetails.UserId = objUserDetails.UserId;
                            mobileAppEntities.MobileUserVerification.Add(userVerificationDetails);
                            mobileAppEntities.SaveChanges();
                        }
                    }
                    else
                    {
                        // Not Admin - Fetch from sub user

                        MobileUserDetails userDetails = mobileAppEntities.MobileUserDetails.Where(x => x.EmailId == userLogin.LoggedInUserName &&
                                                        x.IsActive && x.IsDeleted == false && x.Parent_UserId == userLogin.ParentUserId).FirstOrDefault();

                        //Record Found in sub user
                        if (!Equals(userDetails, null))
                        {
                            // If neither table matches, nothing is stored, userLogin.OTP keeps
                            // whatever the request carried, and the send steps still run with the
                            // recipients left by SetEmailConfiguration; the response is still
                            // success.
                            userDetails.OTP = userLogin.OTP = Get6Digits();
                            userDetails.IsOTPVerified = false;
                            mobileAppEntities.SaveChanges();

                            //Set Email config
                            emailConfiguration.ToEmailId = userDetails.EmailId;

                            // IsPhoneAdded is checked first, so when both flags are set the SMS
                            // goes to AlternateMobileNumber and the email still goes to EmailId.
                            // With neither flag set, id stays empty and no SMS is sent.
                            if (userDetails.IsPhoneAdded)
                            {
                                id = userDetails.AlternateMobileNumber;
                            }
                            else if (userDetails.IsEmailAdded)
                            {
                                emailConfiguration.ToEmailId = userDetails.AlternateEmailId;
                            }
                        }
                    }
                    // The same message text is used for email and SMS, with the code placed at the
                    // front.
                    emailConfiguration.Subject = "Login OTP";
                    emailConfiguration.Body = userLogin.OTP + " is your One Time Password. Do not share this OTP with anyone.";
                    emailConfiguration.FromEmailId = mailFrom;
                    emailConfiguration.FromPassword = mailPassword;
                    // SendVia is compared without regard to case: "email" sends only email, "sms"
                    // sends only SMS, and any other value, including null or empty, sends both.
                    if (!string.IsNullOrEmpty(userLogin.SendVia) && userLogin.SendVia.ToLower().Equals("email"))
                    {
                        // The user id passed is the main user's id, or ParentUserId when the
                        // account is a sub user or was not found.
                        SendEmail(emailConfiguration, "GenerateOTP", userLogin.AppName, objUserDetails != null ? objUserDetails.UserId : userLogin.ParentUserId, merchantId);
                    }
                    else if (!string.IsNullOrEmpty(userLogin.SendVia) && userLogin.SendVia.ToLower().Equals("sms"))
                    {
                        // An SMS is sent only when a number was found; for example a sub user
                        // without IsPhoneAdded gets no SMS even under "sms", yet the response
                        // still reports success.
                        if (!string.IsNullOrEmpty(id))
                        {
                            twillioSendMessaegDetailObj.SendTwilioMessage(id, userLogin.OTP + " is your One Time Password. Do not share this OTP with anyone.");
                        }

                    }
                    else // Both Email and SMS
                    {
                        SendEmail(emailConfiguration, "GenerateOTP", userLogin.AppName, objUserDetails != null ? objUserDetails.UserId : userLogin.ParentUserId, merchantId);

                        if (!string.IsNullOrEmpty(id))
                        {
                            twillioSendMessaegDetailObj.SendTwilioMessage(id, userLogin.OTP + " is your One Time Password. Do not share this OTP with anyone.");
                        }
                    }
                    // Success is reported once the sending calls return without an exception;
                    // nothing here checks whether a message was delivered.
                    responseData.IsOTPGenerated = true;
                    response.ResponseData = responseData;
                    response.Message = string.Empty;
                    response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", requestLanguage);
                    response.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from lookup, save or sending, turns the whole result into
                // OTPNotGenerated with IsOTPGenerated false, even if the code had already been
                // saved.
                response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("OTPNotGenerated", requestLanguage);
                response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", requestLanguage);
                response.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeFailed;

                responseData.IsOTPGenerated = false;

                response.ResponseData = responseData;

                ErrorLogging.LogError(ex);
            }
            return response;
        }
        /// <summary>
        /// Checks the submitted OTP for a main user or a sub user, marks the matching record as OTP
        /// and device verified, and returns the profile from usp_GetMobileUserVerificationDetails.
        /// </summary>
        public UserLoginResponse ValidateOTPLogin(UserLoginRequest userLogin)
        {
            UserLoginResponse response = new UserLoginResponse();

            response.ResponseData = new UserLoginResponseData();

            // This placeholder is non-null, which matters for the check further down: only the
            // main user path can replace it with null.
            MobileUserVerification mobileUserVerification = new MobileUserVerification();

            MobileUserDetails mobileUserDetails = new MobileUserDetails();

            string requestLanguage = userLogin.Language == null ? string.Empty : userLogin.Language;

            string CountryCode = string.Empty;
            try
            {
                using (var mobileAppEntities = new MobileApp_Entities())
                {
                    // This lookup only decides the country code; it does not gate the OTP check
                    // below.
                    usp_MultipleMobileMerchantIdByEmailId_Result loginDetails = mobileAppEntities.usp_MultipleMobileMerchantIdByEmailId(userLogin.LoggedInUserName, userLogin.ParentUserId).FirstOrDefault();

                    if (!Equals(loginDetails, null))
                    {

                        // A sub account uses its parent's country code, otherwise its own. For
                        // example UserId 12 with Parent_UserId 5 calls setCountryCode(5), while
                        // UserId 12 with Parent_UserId 0 calls setCountryCode(12).
                        if (loginDetails.UserId > 0 && loginDetails.Parent_UserId > 0)
                        {
                            CountryCode = setCountryCode(loginDetails.Parent_UserId, mobileAppEntities);
                        }
                        else { CountryCode = setCountryCode(loginDetails.UserId, mobileAppEntities); }
                    }

                    // When the OTP text is empty, none of the branches run and the response comes
                    // back with an empty ResponseData and no status set.
                    if (userLogin.OTP.ToString().Length > 0)
                    {
                        // Main users are matched by EmailId, lowering both sides so case does not
                        // matter, and must be active.
                        User objUserDetails = mobileAppEntities.User.Where(x => x.EmailId.ToLower().Equals(userLogin.LoggedInUserName.ToLower()) && x.IsActive).FirstOrDefault();

                        if (!Equals(objUserDetails, null))
                        {
                            // The code must equal the stored OTP for this UserId; a non-matching
                            // code leaves mobileUserVerification null.
                            mobileUserVerification = mobileAppEntities.MobileUserVerification.Where(x => x.UserId == objUserDetails.UserId && x.OTP.ToString().Equals(userLogin.OTP.ToString())).FirstOrDefault();
                            //User verified
                            if (!Equals(mobileUserVerification, null))
                            {
                                // Both flags are set together and saved at once; the stored OTP
                                // itself is not cleared here.
                                mobileUserVerification.IsOTPVerified = true;
                                mobileUserVerification.IsDeviceVerified = true;
                                mobileAppEntities.SaveChanges();
                            }
                            else
                            {
                                //User verified failed

                                response.Message = GenericHandler.GetResourceValue("invalidOTPorUser", requestLanguage);
                                response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // Sub users are matched on EmailId against the lowercased login name,
                            // together with active, not deleted, the ParentUserId and the stored
                            // OTP.
                            mobileUserDetails = mobileAppEntities.MobileUserDetails.Where(x => x.EmailId.Equals(userLogin.LoggedInUserName.ToLower()) && x.IsActive && x.IsDeleted == false && x.Parent_UserId == userLogin.ParentUserId && x.OTP.ToString().Equals(userLogin.OTP.ToString())).FirstOrDefault();

                            // Sub user verified
                            if (!Equals(mobileUserDetails, null))
                            {
                                mobileUserDetails.IsOTPVerified = true;
                                mobileUserDetails.IsDeviceVerified = true;
                                mobileAppEntities.SaveChanges();
                            }
                            else
                            {
                                //Sub user verification failed
                                response.Message = GenericHandler.GetResourceValue("invalidOTPorUser", requestLanguage);
                                response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }

                        // On the main user path this is null exactly when the code did not match.
                        // On the sub user path it still holds the placeholder, so it always
                        // passes, and the stored procedure result alone decides the outcome.
                        if (!Equals(mobileUserVerification, null))
                        {

                            // The procedure is called with the lowercased name, an empty second
                            // argument and the OTP, and only the first row is used. Null text
                            // fields become empty strings, null Parent_Userid becomes 0, and OTP
                            // and Token are always returned empty.
                            response.ResponseData = mobileAppEntities.usp_GetMobileUserVerificationDetails(userLogin.LoggedInUserName.ToLower(), string.Empty, userLogin.OTP).Select(x => new UserLoginResponseData()
                            {
                                Address = x.Address == null ? string.Empty : x.Address,
                                EmailId = x.EmailId == null ? string.Empty : x.EmailId,
                                FirstName = x.FirstName == null ? string.Empty : x.FirstName,
                                LastName = x.LastName == null ? string.Empty : x.LastName,
                                MiddleName = x.MiddleName == null ? string.Empty : x.MiddleName,
                                MerchantId = x.CreditMerchantId == null ? string.Empty : x.CreditMerchantId,
                                UserId = x.UserId,
                                IsAdmin = Convert.ToBoolean(x.IsAdmin),
                                CountryCode = CountryCode,
                                PhoneNumber = x.PhoneNumber == null ? string.Empty : x.PhoneNumber,
                                DeviceUUID = x.DeviceUUID == null ? string.Empty : x.DeviceUUID,
                                IsOTPVerified = Convert.ToBoolean(x.IsOTPVerified),
                                Language = x.U_Language == null ? string.Empty : x.U_Language,
                                Parent_MerchantId = x.Parent_MerchantId == null ? string.Empty : x.Parent_MerchantId,
                                Parent_UserId = x.Parent_Userid == null ? 0 : x.Parent_Userid,
                                IsPinGenerate = Convert.ToBoolean(x.IsPinGenerate),
                                OTP = string.Empty,
                                Token = string.Empty,
                                IsSubUser = Convert.ToBoolean(x.IsSubUser),
                                UserName = userLogin.LoggedInUserName,
                                CompanyId = x.CompanyId,
                                EmployeeId = x.EmployeeId,
                                IsDeviceVerified = Convert.ToBoolean(x.IsDeviceVerified),
                                MerchantName = x.MerchantName

                            }).FirstOrDefault();
                            // A null row means the procedure found no match, which is reported as
                            // invalidOTPorUser even though the verified flags may already have
                            // been saved above.
                            if (!Equals(response.ResponseData, null))
                            {
                                response.ResponseData.IsOTPValidated = true;
                                response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", requestLanguage);
                                response.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeSuccess;
                                response.Message = string.Empty;
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("invalidOTPorUser", requestLanguage);
                                response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("invalidOTPorUser", requestLanguage);
                            response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is reported as invalidOTPorUser, the same text used for a wrong
                // code, and the details are only written to the error log.
                response.Message = GenericHandler.GetResourceValue("invalidOTPorUser", requestLanguage);
                response.Status = GenericHandler.GetResourceValue("Failed", requestLanguage);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }
    }
}
