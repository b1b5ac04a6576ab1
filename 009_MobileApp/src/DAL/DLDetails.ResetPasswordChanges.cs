using System;
using System.Linq;
using System.Web;
using MobileApp.Utility;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using MobileApp.Model;
using System.IO;
using System.Security.Cryptography;
using System.Data.Entity.Core.Objects;
using System.Web.Script.Serialization;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Set Request Password

        /// <summary>
        /// Creates or advances a password-change request for the login name. An owner match in User
        /// takes precedence over a sub-user match in MobileUserDetails; if neither matches, the
        /// response is invalidUser and nothing is written. The Status returned by the stored
        /// procedure chooses the message and which mail goes out, and the matched user's Token
        /// column is then set to the request ID.
        /// </summary>
        public ResponseForPasswordChange SavePasswordRequestChanges(RequestForPasswordChange request)
        {
            ResponseForPasswordChange responseVM = new ResponseForPasswordChange();

            ForgetOrResetPasswordRequest dataVM = new ForgetOrResetPasswordRequest();

            // languageId is never assigned, so every resource lookup in this method is made with
            // an empty language id.
            string languageId = string.Empty;

            ErrorLogging.LogInfo("Entered SubmitRequestForPasswordChange Request: User name=" + request.LoggedInUsername + ", Request Type=" + request.RequestType);

            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    string emailId = string.Empty;

                    int UserId = 0;

                    bool IsSubUser = false;

                    // The owner lookup accepts either the user name or the email, while the
                    // sub-user lookup matches email only and skips deleted rows. Both queries
                    // always run, even when the owner is found.
                    var ownerMerchantDetails = db.User.Where(x => (x.UserName == request.LoggedInUsername || x.EmailId == request.LoggedInUsername) && x.IsActive == true).FirstOrDefault();

                    var subUserDetails = db.MobileUserDetails.Where(x => x.EmailId == request.LoggedInUsername && x.IsActive == true && x.IsDeleted == false).FirstOrDefault();

                    #region get merchant information

                    if (ownerMerchantDetails != null)
                    {
                        UserId = ownerMerchantDetails.UserId;

                        emailId = ownerMerchantDetails.EmailId;
                    }

                    else if (subUserDetails != null)
                    {
                        // For a sub-user, UserId carries SubUserId rather than a User id, and
                        // IsSubUser is passed with it so the procedure receives both the id and
                        // its kind.
                        UserId = subUserDetails.SubUserId;

                        emailId = subUserDetails.EmailId;

                        IsSubUser = true;
                    }

                    #endregion

                    // emailId is non-empty only when one lookup matched and that row has an
                    // EmailId. A matched row with an empty EmailId is therefore reported as
                    // invalidUser.
                    if (!string.IsNullOrEmpty(emailId))
                    {
                        // The new password is encrypted only when the caller sends an existing
                        // request ID. With Guid.Empty, which starts a new request, the value
                        // reaches the procedure unchanged.
                        if (request.ID != Guid.Empty)
                        {
                            request.NewPassword = GenericHandler.GetEncryptedPassword(request.NewPassword);
                        }

                        // Only the first row returned by the procedure is used. Its ID becomes the
                        // request ID that the mails and the stored token carry.
                        dataVM = db.usp_SavePasswordRequestChanges(request.ID, UserId, IsSubUser, request.RequestType, request.NewPassword)
                                        .Select(x => new ForgetOrResetPasswordRequest
                                        {
                                            ID = x.ID,
                                            Userid = x.Userid,
                                            SubUserid = x.SubUserid,
                                            IsSubUser = x.IsSubUser,
                                            RequestType = x.RequestType,
                                            Status = x.Status,
                                            OldPassword = x.OldPassword,
                                            CreateDate = x.CreateDate,
                                            ExpiryDate = x.ExpiryDate
                                        }).FirstOrDefault();

                        // A Status other than Pending, Completed or Expired leaves Message unset,
                        // yet the response below still reports success.
                        switch (dataVM.Status)
                        {
                            case "Pending":

                                responseVM.Message = "Request Submitted";

                                break;

                            case "Completed":

                                responseVM.Message = "Success";

                                break;

                            case "Expired":

                                responseVM.Message = "Request Expired";

                                break;
                        }

                        // For Pending, the procedure's ID is copied into request before mailing,
                        // because SendPasswordChangeMail puts request.ID into the reset link.
                        // Completed sends the completion mail instead, and Expired sends no mail.
                        if (dataVM.Status == "Pending" && !string.IsNullOrEmpty(emailId))
                        {
                            request.ID = dataVM.ID;

                            SendPasswordChangeMail(request, emailId);
                        }
                        else if (dataVM.Status == "Completed" && !string.IsNullOrEmpty(emailId))
                        {
                            request.ID = dataVM.ID;

                            SendPasswordChangeMailAfterCompleted(request, emailId);
                        }

                        if (ownerMerchantDetails != null)
                        {
                            // The token is the string form of request.ID. For Pending and
                            // Completed this is the procedure's ID; for Expired it is whatever ID
                            // the caller sent.
                            ownerMerchantDetails.Token = Convert.ToString(request.ID);

                            db.SaveChanges();
                        }
                        else if (subUserDetails.Parent_UserId != null)
                        {
                            subUserDetails.Token = Convert.ToString(request.ID);

                            db.SaveChanges();
                        }

                        responseVM.Status = GenericHandler.GetResourceValue("Success", languageId);
                        responseVM.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        // ResponseData is the procedure row, including OldPassword, CreateDate and
                        // ExpiryDate.
                        responseVM.ResponseData = dataVM;
                    }
                    else
                    {
                        responseVM.Message = GenericHandler.GetResourceValue("invalidUser", languageId);
                        responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                        responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception's own message is returned to the caller as the response message.
                responseVM.Message = ex.Message;
                responseVM.Status = MessageLog.Failed.ToString();
                responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            ErrorLogging.LogInfo("Entered SubmitRequestForPasswordChange Method Response:" + new JavaScriptSerializer().Serialize(responseVM));
            return responseVM;
        }

        #endregion Set Request Password

        #region Reset Password

        //Changes for Tap Integration on Quadelio Mobile App


        public ResetPasswordResponseChanges ResetPasswordChanges(ResetPasswordRequestChanges request)
        {
            // Applies a new password directly. A sub-user, matched by email and ParentUserId, gets
            // it written locally only. An owner gets it changed on the remote side through
            // GenericHandler.TapPasswordUpdate first, and the local rows are updated only if that
            // call returns status true with statusCode 200, so a remote failure leaves every local
            // row unchanged.
            ResetPasswordResponseChanges responseVM = new ResetPasswordResponseChanges();

            MerchantBasicInformation objMerchantUser = new MerchantBasicInformation();

            MobileUserDetails objSubMerchant = new MobileUserDetails();

            ResetPasswordResponseData dataVM = new ResetPasswordResponseData();

            TapMerchantDetails objTapMerchants = new TapMerchantDetails();

            TapPasswordRequest objtapPasswordRequest = new TapPasswordRequest();

            string languageId = string.Empty;

            // The plaintext is kept because request.NewPassword is overwritten with its encrypted
            // form below, and both the remote request and the EncryptManager calls need the
            // plaintext.
            string newpasswordnotencrypt = string.Empty;

            TapPasswordResponse vmTapPaswordResponse = new TapPasswordResponse();

            User userdetail = new User();

            ErrorLogging.LogInfo("ResetPasswordChange Request: User name=" + request.LoggedInUsername);

            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    string emailId = string.Empty;

                    int? Userid = 0;

                    bool? IsSubUser = false;

                    var ownerMerchantDetails = db.User.Where(x => (x.UserName == request.LoggedInUsername || x.EmailId == request.LoggedInUsername) && x.IsActive == true).FirstOrDefault();

                    // Unlike SavePasswordRequestChanges, a sub-user must also belong to
                    // request.ParentUserId, so the same email under another parent does not match.
                    var subUserDetails = db.MobileUserDetails.Where(x => x.EmailId == request.LoggedInUsername && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId==request.ParentUserId).FirstOrDefault();

                    if (ownerMerchantDetails != null)
                    {
                        // The TapMerchantDetails row is loaded only for owners. Its TapMerchantID
                        // is later sent with the remote password request.
                        objTapMerchants = db.TapMerchantDetails.Where(x => x.UserID == ownerMerchantDetails.UserId).FirstOrDefault();
                    }
                    if (ownerMerchantDetails != null)
                    {
                        Userid = ownerMerchantDetails.UserId;

                        emailId = ownerMerchantDetails.EmailId;
                    }

                    else if (subUserDetails != null)
                    {
                        Userid = subUserDetails.SubUserId;

                        emailId = subUserDetails.EmailId;

                        IsSubUser = true;
                    }

                    if (!string.IsNullOrEmpty(emailId))
                    {
                        newpasswordnotencrypt = request.NewPassword;

                        // GenericHandler's encrypted form is what the sub-user branch stores. The
                        // owner branch ignores it and applies EncryptManager to the kept plaintext
                        // instead.
                        request.NewPassword = GenericHandler.GetEncryptedPassword(request.NewPassword);

                        if (IsSubUser == true)
                        {
                            // Uses the same filters as subUserDetails above, so within this
                            // context it yields that same sub-user row.
                            var _updateSubuser = db.MobileUserDetails.Where(x => x.EmailId == request.LoggedInUsername && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == request.ParentUserId).FirstOrDefault();

                            _updateSubuser.Password = request.NewPassword;

                            _updateSubuser.ModifiedOn = DateTime.Now;

                            db.SaveChanges();

                            // The sub-user path leaves ResponseData unset and continues to the
                            // final log and return.
                            responseVM.Message = GenericHandler.GetResourceValue("PasswordReset", languageId);
                            responseVM.Status = GenericHandler.GetResourceValue("Success", languageId);
                            responseVM.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }

                        else
                        {
                            // The owner is re-read by the resolved Userid, still requiring
                            // IsActive.
                            userdetail = db.User.Where(x => x.UserId == Userid && x.IsActive == true).FirstOrDefault();

                            #region  Update Tap Password 
                            if (userdetail != null)
                            {
                                // A fresh token is generated for the login name. If it comes back
                                // empty, the method reports invalidUser and changes nothing.
                                GenerateTokenDetailResponse tokenResponseForParent = GenerateNewToken(request.LoggedInUsername);

                                ErrorLogging.LogInfo("Generate Token Response: token received=" + !string.IsNullOrEmpty(tokenResponseForParent.ResponseData.Token));

                                if (!string.IsNullOrEmpty(tokenResponseForParent.ResponseData.Token))
                                {
                                    objtapPasswordRequest.token = tokenResponseForParent.ResponseData.Token;

                                    objtapPasswordRequest.merchantId = objTapMerchants.TapMerchantID;

                                    objtapPasswordRequest.newPassword = newpasswordnotencrypt;

                                    // confirmPassword is the same plaintext as newPassword, so the
                                    // remote confirmation always matches.
                                    objtapPasswordRequest.confirmPassword = newpasswordnotencrypt;

                                    ErrorLogging.LogInfo("ResetPasswordChange from Php Request: merchantId=" + objtapPasswordRequest.merchantId);

                                    vmTapPaswordResponse = GenericHandler.TapPasswordUpdate(objtapPasswordRequest);

                                    ErrorLogging.LogInfo("ResetPasswordChange from Php Response:" + new JavaScriptSerializer().Serialize(vmTapPaswordResponse));

                                    //update merchant password 
                                    if (vmTapPaswordResponse.status == true && vmTapPaswordResponse.statusCode == 200)
                                    {
                                        // Runs only after the remote call reports success.
                                        // Password and EncryptedPassword come from two different
                                        // EncryptManager calls on the same plaintext.
                                        userdetail.Password = EncryptManager.GetEncryptedPassword(newpasswordnotencrypt);
                                        userdetail.EncryptedPassword = EncryptManager.EncryptData(newpasswordnotencrypt);

                                        // Each SaveChanges commits on its own, so if a later step
                                        // throws, the earlier updates stay saved and the catch
                                        // below still reports failure.
                                        db.SaveChanges();

                                        //update tap password
                                        objTapMerchants = db.TapMerchantDetails.Where(x => x.UserID == Userid).FirstOrDefault();

                                        // The TapMerchantDetails row gets the same
                                        // EncryptManager.GetEncryptedPassword value as
                                        // User.Password, with ModifiedDate in UTC, whereas the
                                        // sub-user ModifiedOn uses local time.
                                        objTapMerchants.Password = EncryptManager.GetEncryptedPassword(newpasswordnotencrypt);

                                        objTapMerchants.ModifiedDate = DateTime.UtcNow;

                                        db.SaveChanges();

                                        #region update Merchant

                                        objMerchantUser = db.MerchantBasicInformation.Where(x => x.UserID == Userid)
                                                        .FirstOrDefault();
                                        if (objMerchantUser != null)
                                        {
                                            // The reset flag is set only when a
                                            // MerchantBasicInformation row exists; a missing row
                                            // is not treated as an error.
                                            objMerchantUser.IsPasswordReset = true;

                                            db.SaveChanges();
                                        }
                                        #endregion

                                        dataVM.Username = request.LoggedInUsername;

                                        dataVM.IsSubUser = Convert.ToBoolean(IsSubUser); ;

                                        // No stored request is involved in this path, so
                                        // CreateDate and ExpiryDate are both simply the current
                                        // UTC time.
                                        dataVM.CreateDate = System.DateTime.UtcNow;

                                        dataVM.ExpiryDate = System.DateTime.UtcNow;

                                        responseVM.Message = GenericHandler.GetResourceValue("PasswordReset", languageId);

                                        responseVM.Status = GenericHandler.GetResourceValue("Success", languageId);

                                        responseVM.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                                        responseVM.ResponseData = dataVM;

                                        return responseVM;

                                    }

                                    else
                                    {
                                        // A failed or non-200 remote response is reported as
                                        // invalidUser, and no local row has been changed at this
                                        // point.
                                        responseVM.Message = GenericHandler.GetResourceValue("invalidUser", languageId);

                                        responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);

                                        responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;

                                        return responseVM;
                                    }
                                }
                                else
                                {
                                    // This path does not return early; it falls through to the
                                    // final log and return like the sub-user path.
                                    responseVM.Message = GenericHandler.GetResourceValue("invalidUser", languageId);
                                    responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                                    responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                }
                            }
                            else
                            {
                                responseVM.Message = GenericHandler.GetResourceValue("invalidUser", languageId);
                                responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                                responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;

                                return responseVM;
                            }

                            #endregion "  Update Tap Password  Here on TL "
                        }
                    }
                    else
                    {
                        // No owner or sub-user matched, or the matched row had no email.
                        responseVM.Message = GenericHandler.GetResourceValue("invalidUser", languageId);
                        responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                        responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                responseVM.Message = ex.Message;
                responseVM.Status = MessageLog.Failed.ToString();
                responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("Entered SubmitRequestForPasswordChange Method Response:" + new JavaScriptSerializer().Serialize(responseVM));
            return responseVM;
        }


        /// <summary>
        /// Applies a password change keyed by TapMerchantId with no remote call. It finds the
        /// TapMerchantDetails row, then the active User row it points to, and writes the new
        /// password into User.Password, User.EncryptedPassword and TapMerchantDetails.Password
        /// using the same EncryptManager calls as ResetPasswordChanges. An empty or unknown
        /// merchant id yields invalidMerchant, and a merchant row without an active user yields the
        /// PasswordDontMatch message.
        /// </summary>
        public UpdatePasswordChangeforTap UpdatePasswordChangeTap(Model.UpdatePasswordRequestChangeforTap requestdata)
        {
            UpdatePasswordChangeforTap responseVM = new UpdatePasswordChangeforTap();
            UpdatePasswordChangeforTapResponseData data = new UpdatePasswordChangeforTapResponseData();
            User objMerchantUser = new User();
            TapMerchantDetails tapMerchantDetails = new TapMerchantDetails();
            string languageId = string.Empty;
            ErrorLogging.LogInfo("Entered Update Password Request for Tap: User name=" + requestdata.TapMerchantId);

            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    if (!string.IsNullOrEmpty(requestdata.TapMerchantId))
                    {
                        tapMerchantDetails = db.TapMerchantDetails.Where(x => x.TapMerchantID == requestdata.TapMerchantId).FirstOrDefault();
                        if (tapMerchantDetails != null)
                        {
                            objMerchantUser = db.User.Where(x => x.UserId == tapMerchantDetails.UserID && x.IsActive == true).FirstOrDefault();
                            if (objMerchantUser != null)
                            {
                                objMerchantUser.Password = EncryptManager.GetEncryptedPassword(requestdata.NewPassword);
                                objMerchantUser.EncryptedPassword = EncryptManager.EncryptData(requestdata.NewPassword);

                                // The User row is committed before the TapMerchantDetails row is
                                // touched, so a failure in the second save leaves only the first
                                // change stored.
                                db.SaveChanges();

                                tapMerchantDetails.Password = EncryptManager.GetEncryptedPassword(requestdata.NewPassword);
                                tapMerchantDetails.ModifiedDate = DateTime.UtcNow;
                                db.SaveChanges();
                                // Username comes from the stored EmailId of the user, while
                                // EmailId echoes the request value unchanged.
                                data.Username = objMerchantUser.EmailId;
                                data.EmailId = requestdata.EmailId;
                                responseVM.Message = GenericHandler.GetResourceValue("PasswordUpdated", languageId);
                                responseVM.Status = GenericHandler.GetResourceValue("Success", languageId);
                                responseVM.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                                responseVM.ResponseData = data;

                                return responseVM;
                            }
                            else
                            {
                                responseVM.Message = GenericHandler.GetResourceValue("PasswordDontMatch", languageId);
                                responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                                responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;

                                return responseVM;
                            }
                        }
                        else
                        {
                            responseVM.Message = GenericHandler.GetResourceValue("invalidMerchant", languageId);
                            responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                            responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;

                            return responseVM;
                        }
                    }
                    else
                    {
                        responseVM.Message = GenericHandler.GetResourceValue("invalidMerchant", languageId);
                        responseVM.Status = GenericHandler.GetResourceValue("Failed", languageId);
                        responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;

                        return responseVM;
                    }
                }
            }
            catch (Exception ex)
            {
                responseVM.Message = ex.Message;
                responseVM.Status = MessageLog.Failed.ToString();
                responseVM.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }

            ErrorLogging.LogInfo("Entered SubmitRequestForPasswordChange Method Response:" + new JavaScriptSerializer().Serialize(responseVM));
            return responseVM;
        }
        #endregion Reset Password

        #region Verify Reset or Forgot Send Mail

        #region Validate Reset Request or Forget Request

        /// <summary>
        /// Looks up a stored request by its ID string. Null or empty input returns a new, empty
        /// object. A string that is not a GUID makes Guid.Parse throw FormatException, which is not
        /// caught here. An unknown GUID makes FirstOrDefault return null, so callers can receive
        /// either an empty object or null. Unlike the save path, this mapping also fills Username.
        /// </summary>
        public ForgetOrResetPasswordRequest GetPassswordChangeRequestDetail(string RequestId)
        {
            ForgetOrResetPasswordRequest dataVM = new ForgetOrResetPasswordRequest();

            if (!string.IsNullOrEmpty(RequestId))
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    Guid requestGuid = System.Guid.Parse(RequestId);

                    dataVM = db.usp_GetResetRequestDetails(requestGuid)
                               .Select(x => new ForgetOrResetPasswordRequest
                               {
                                   ID = x.ID,
                                   Userid = x.Userid,
                                   Username = x.Username,
                                   SubUserid = x.SubUserid,
                                   IsSubUser = x.IsSubUser,
                                   RequestType = x.RequestType,
                                   Status = x.Status,
                                   OldPassword = x.OldPassword,
                                   CreateDate = x.CreateDate,
                                   ExpiryDate = x.ExpiryDate
                               }).FirstOrDefault();
                }
            }
            return dataVM;
        }

        #endregion Validate Reset Request or Forget Request

        #region Send Password Change Now Merchant will get one email  whether he is Go For Forgot Or Reset

        /// <summary>
        /// Builds and sends the mail for a Pending request; request.ID must already hold the
        /// procedure's ID because it becomes the link token. Nothing here is caught, so an
        /// exception surfaces in SavePasswordRequestChanges after the request has already been
        /// stored.
        /// </summary>
        public void SendPasswordChangeMail(RequestForPasswordChange request, string Emailid)
        {
            int? merchantId = 0;

            string languageId = string.Empty;

            string MerchantBusinessName = string.Empty;

            MobileUserDetails objsubMerchant = new MobileUserDetails();

            string requestDateTime = string.Empty;

            MerchantBasicInformation objmerchantUser = new MerchantBasicInformation();

            using (MobileApp_Entities db = new MobileApp_Entities())
            {
                // merchantId becomes the parent's id for a sub-user and the user's own id for an
                // owner. When the procedure returns no row, it stays 0.
                var masterdata = db.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUsername, request.ParentUserId).FirstOrDefault();

                if (!object.Equals(masterdata, null))
                {
                    if (masterdata.IsSubUser == true)
                    {
                        merchantId = masterdata.Parent_UserId;
                    }
                    else
                    {
                        merchantId = masterdata.UserId;
                    }
                }

                #region BL changes for subuser

                // The merchant row is matched on EmailAddress equal to the recipient and is used
                // only for the date below.
                objmerchantUser = db.MerchantBasicInformation.Where(x => x.EmailAddress == Emailid).FirstOrDefault();

                if (masterdata != null && masterdata.IsSubUser == true)
                {
                    // The sub-user display name joins FirstName and LastName with no separator, so
                    // first name X and last name Y give XY.
                    objsubMerchant = db.MobileUserDetails.Where(x => x.EmailId == request.LoggedInUsername).FirstOrDefault();

                    MerchantBusinessName = objsubMerchant.FirstName + objsubMerchant.LastName;
                }
                else
                {
                    // A null merchantId is passed as 0.
                    MerchantBusinessName = GetMerchantBusinessName(merchantId ?? 0, request.AppName);
                }

                #endregion

                // The sender configuration is chosen by AppName before the recipient, subject and
                // body are filled in.
                EmailRequest objEmailRequest = SetEmailConfigurationForInvoiceByAppName(request.AppName, db);

                objEmailRequest.ToEmailId = Emailid;

                // The subject is the request type followed by " Password"; for example, a
                // RequestType of Reset gives "Reset Password".
                objEmailRequest.Subject = request.RequestType + " Password";

                if (objmerchantUser != null)
                {

                    // Only the year of this value is used by the template. It is formatted here
                    // and parsed again there, both under the current culture, so the round trip
                    // depends on that culture staying the same.
                    requestDateTime = Convert.ToString(objmerchantUser.CreatedDate);
                }
                else
                {

                    requestDateTime = Convert.ToString(DateTime.Now);

                }

                string body = ForgotPasswordTemplateforTap(request.ID, Emailid, request.AppName, MerchantBusinessName, requestDateTime);

                objEmailRequest.Body = body;

                // The method name is passed as a label together with the resolved merchant id, or
                // 0 when it is null.
                SendEmail(objEmailRequest, "SendPasswordChangeMail", request.AppName, merchantId ?? 0, languageId);
            }
        }

        #endregion Send Password Change Now Merchant will get one email  whether he is Go For Forgot Or Reset

        /// <summary>
        /// Reads an HTML template from a path held in app settings and fills its placeholders.
        /// AppName is lower-cased before comparison, so any casing of the literal in code selects
        /// the first template and link base, and every other name selects the second; a null
        /// AppName throws. DateYear must parse as a date, and only its year is inserted.
        /// </summary>
        public string ForgotPasswordTemplateforTap(Guid ID, string EmailId, string AppName, string MerchantBusinessName, string DateYear)
        {
            string filePath = string.Empty;

            string resetUrl = string.Empty;

            string CurrentYear = string.Empty;

            CurrentYear = Convert.ToString(DateTime.Parse(DateYear).Year);


            if (AppName.ToLower() == "quadelio")
            {
                filePath = ConfigurationManager.AppSettings["QuadelioforgotPasswordTemplate"];
            }
            else
            {
                filePath = ConfigurationManager.AppSettings["DratetraforgotPasswordTemplate"];
            }
            // Each call reads the whole template file from disk; there is no caching.
            StreamReader reader = new StreamReader(filePath);

            string body = reader.ReadToEnd();

            reader.Close();

            if (AppName.ToLower() == "quadelio")
            {
                // The configured base is followed directly by the email, then "&token=" and the
                // GUID in its default hyphenated form, so the base setting must end where the
                // email value belongs.
                resetUrl = ConfigurationManager.AppSettings["ResetOrForgotPasswordLinkTap"] + EmailId + "&token=" + ID;
            }
            else
            {
                resetUrl = ConfigurationManager.AppSettings["ResetOrForgotPasswordLink"] + EmailId + "&token=" + ID;
            }
            // The [Email] placeholder receives the business name, not the address.
            body = body.Replace("[Email]", MerchantBusinessName);

            body = body.Replace("[ForgotPasswordURL]", resetUrl);

            body = body.Replace("[CurrentYear]", CurrentYear);

            return body;
        }

        #endregion Verify Reset or Forgot Send Mail
   
        /// <summary>
        /// Fills the UserTemplate HTML for a mobile user. When Isemailalreadyexits is false, the
        /// link and password-row placeholders are cleared; when it is true, a password-creation row
        /// containing the reset link is inserted. Logo, theme color, demo link, company address and
        /// support email come from one of two app-setting groups chosen by the lower-cased AppName.
        /// </summary>
        public string UserTemplate(MobileUserDetailRequest mobileUserDetailRequest, string subjectdata, string AppRegards, string AppName, string MerchantBusinessName, string DateYear, bool Isemailalreadyexits)
        {           

            string resetUrl = string.Empty;

            string passcreate = string.Empty;

            string CurrentYear = string.Empty;

            CurrentYear = Convert.ToString(DateTime.Parse(DateYear).Year);

            string filePath = string.Empty;

            filePath = ConfigurationManager.AppSettings["UserTemplate"];

            StreamReader reader = new StreamReader(filePath);

            string body = reader.ReadToEnd();

            reader.Close();

            if(AppName.ToLower() == "quadelio")
            {
                // The link is built the same way as in ForgotPasswordTemplateforTap, from the
                // request's EmailId and ID.
                resetUrl = ConfigurationManager.AppSettings["ResetOrForgotPasswordLinkTap"] + mobileUserDetailRequest.EmailId + "&token=" + mobileUserDetailRequest.ID;
            }
            else
            {
                resetUrl = ConfigurationManager.AppSettings["ResetOrForgotPasswordLink"] + mobileUserDetailRequest.EmailId + "&token=" + mobileUserDetailRequest.ID;
            }

            body = body.Replace("[EmailId]", mobileUserDetailRequest.EmailId);

            body = body.Replace("[FirstName]", mobileUserDetailRequest.FirstName);

            body = body.Replace("[LastName]", mobileUserDetailRequest.LastName);

            body = body.Replace("[MerchantBusinessName]", MerchantBusinessName);


            body = body.Replace("[DevicePIN]", mobileUserDetailRequest.DevicePIN);
            // passcreate contains the literal [themeColor] placeholder. It is filled only because
            // [PasswordData] is replaced before the theme-color replacement below; moving that
            // brand block above this point would leave the placeholder in the mail.
            passcreate = "<tr><td>Password: Please <a href=" + resetUrl + " style='background:[themeColor];color:white;padding:7px;'>Click Here</a> to verify your email and create your password to access your account.</p></td></tr>";
            if (!Isemailalreadyexits)
            {
                // No link is offered in this case, so the link placeholder and the password row
                // become empty text.
                body = body.Replace("[ResetOrForgotPasswordLink]", "");
                body = body.Replace("[PasswordData]", "");

            }
            else {
                // The two app names use differently named link placeholders in the template.
                if (AppName.ToLower() == "quadelio")
                {
                    body = body.Replace("[ResetOrForgotPasswordLinkTap]", resetUrl);
                }
                else
                {
                    body = body.Replace("[ResetOrForgotPasswordLink]", resetUrl);
                }
               
                body = body.Replace("[PasswordData]", passcreate);
            }

            body = body.Replace("[AppRegards]", AppRegards);

            body = body.Replace("[SubjectData]", subjectdata);

            // String.Replace with a null replacement removes the placeholder, so a missing app
            // setting blanks that spot instead of throwing.
            if (AppName.ToLower() == "quadelio")
            {
                body = body.Replace("[logo]", ConfigurationManager.AppSettings["Tap_logo"]);

                body = body.Replace("[CurrentYear]", CurrentYear);

                body = body.Replace("[themeColor]", ConfigurationManager.AppSettings["Tap_themeColor"]);

                body = body.Replace("[demoUrl]", ConfigurationManager.AppSettings["Tap_demoUrl"]);

                body = body.Replace("[Company]", ConfigurationManager.AppSettings["Tap_Company"]);

                body = body.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Tap_CompanyStreet"]);

                body = body.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateTap"]);

                body = body.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["Tap_CompanyCityStateZip"]);

            }
            else {
                body = body.Replace("[logo]", ConfigurationManager.AppSettings["Belviria_logo"]);

                body = body.Replace("[CurrentYear]", CurrentYear);

                body = body.Replace("[themeColor]", ConfigurationManager.AppSettings["Belviria_themeColor"]);

                body = body.Replace("[demoUrl]", ConfigurationManager.AppSettings["Belviria_demoUrl"]);

                body = body.Replace("[Company]", ConfigurationManager.AppSettings["Belviria_Company"]);

                body = body.Replace("[CompanyStreet]", ConfigurationManager.AppSettings["Belviria_CompanyStreet"]);

                body = body.Replace("[supportEmailFormate]", ConfigurationManager.AppSettings["supportEmailFormateDratetra"]);

                body = body.Replace("[CompanyCityStateZip]", ConfigurationManager.AppSettings["Belviria_CompanyCityStateZip"]);

            }


            return body;

        }

        #region Gift Card

        /// <summary>
        /// Sets GiftCardObjectId on the gift card row with the given RequestId. It returns
        /// "Success" or, on any exception, that exception's message. An unknown requestID leaves
        /// giftcardinfo null, so the assignment throws and its message is returned.
        /// </summary>
        public string UpdateGiftCardObjectId(string requestID, string objectId)
        {
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var giftcardinfo = db.MobileDigitalGiftCardDetails.Where(x => x.RequestId == requestID).FirstOrDefault();

                    giftcardinfo.GiftCardObjectId = objectId;

                    // Marking the entry Modified flags every property for update, not only
                    // GiftCardObjectId.
                    db.Entry(giftcardinfo).State = System.Data.Entity.EntityState.Modified;

                    db.SaveChanges();
                }
                return "Success";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
        /// <summary>
        /// Maps a transaction type to a card label: "Credit" becomes "Sale Card", "Promotion"
        /// becomes "Promotional Card", and any other value gets " Card" appended, so "Debit" gives
        /// "Debit Card". A null input gives " Card", because concatenation treats null as empty.
        /// </summary>
        public static string GetTransactionType(string transactionType)
        {
            try
            {
                if (transactionType == "Credit")
                {
                    return "Sale Card";
                }
                else if (transactionType == "Promotion")
                {
                    return "Promotional Card";
                }
                else
                {
                    return transactionType + " Card";
                }
            }
            catch
            {
                return transactionType;
            }
        }
        #endregion

        /// <summary>
        /// Reports whether a payment looks like a repeat of an earlier one, by counting matches for
        /// merchant, owner id, last four card characters and total through a stored procedure. The
        /// response status is Success whether or not a duplicate is found; the verdict is carried
        /// in IsDuplicateTransaction.
        /// </summary>
        public PaymentResponse CheckDuplicateTransaction(PaymentRequest objPaymentRequest)
        {
            PaymentResponse objPaymentResponse = new PaymentResponse();

            PaymentResponseData objPaymentResponseData = new PaymentResponseData();

            int MobileUserId = 0;

            string languageId = string.Empty;

            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    if (!string.IsNullOrEmpty(objPaymentRequest.UserName))
                    {
                        // A sub-user resolves to its parent's id. An empty UserName or no returned
                        // row leaves MobileUserId at 0, and that 0 is still passed to the
                        // procedure.
                        var masterdata = objEntity.usp_MultipleMobileMerchantIdByEmailId(objPaymentRequest.UserName, objPaymentRequest.ParentUserId).FirstOrDefault();

                        if (!object.Equals(masterdata, null))
                        {
                            // Convert.ToBoolean turns a null IsSubUser into false, so that row is
                            // treated as an owner.
                            if (Convert.ToBoolean(masterdata.IsSubUser))
                            {
                                MobileUserId = Convert.ToInt32(masterdata.Parent_UserId);
                            }
                            else
                            {
                                MobileUserId = Convert.ToInt32(masterdata.UserId);
                            }
                        }
                    }
                    // Keeps only the last four characters and overwrites the caller's request
                    // object with them; for example, "12345678" becomes "5678". Fewer than four
                    // characters make Substring throw, and the catch below reports that as
                    // InvalidUser.
                    objPaymentRequest.CardNumber = Convert.ToString(objPaymentRequest.CardNumber).Substring(Convert.ToString(objPaymentRequest.CardNumber).Length - 4);
                    int? duplicateTransactionCount = objEntity.usp_CheckDuplicateTransaction(objPaymentRequest.MerchantId, MobileUserId, objPaymentRequest.CardNumber, objPaymentRequest.Total)
                                                    .FirstOrDefault();
                    // Convert.ToInt32 turns a null count into 0, so an empty result counts as not
                    // duplicate.
                    if (Convert.ToInt32(duplicateTransactionCount) >= 1)
                    {
                        objPaymentResponseData.MerchantId = objPaymentRequest.MerchantId;

                        objPaymentResponseData.UserName = objPaymentRequest.UserName;

                        objPaymentResponseData.CardNumber = objPaymentRequest.CardNumber;

                        // Total is converted to double for the response, whatever its type on the
                        // request.
                        objPaymentResponseData.Total = Convert.ToDouble(objPaymentRequest.Total);

                        objPaymentResponseData.IsDuplicateTransaction = true;

                        objPaymentResponse.Message = GenericHandler.GetResourceValue("DuplicateTransaction", languageId);
                    }
                    else
                    {
                        objPaymentResponseData.MerchantId = objPaymentRequest.MerchantId;

                        objPaymentResponseData.UserName = objPaymentRequest.UserName;

                        objPaymentResponseData.CardNumber = objPaymentRequest.CardNumber;

                        objPaymentResponseData.Total = Convert.ToDouble(objPaymentRequest.Total);

                        objPaymentResponseData.IsDuplicateTransaction = false;

                        objPaymentResponse.Message = GenericHandler.GetResourceValue("NoDuplicateTransaction", languageId);
                    }
                }
                objPaymentResponse.ResponseData = objPaymentResponseData;

                objPaymentResponse.Status = GenericHandler.GetResourceValue("Success", languageId);

                objPaymentResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            }
            catch (Exception ex)
            {
                // Every exception, including a lookup or card-number failure, is reported with the
                // InvalidUser message and logged.
                objPaymentResponse.Message = GenericHandler.GetResourceValue("InvalidUser", languageId);
                objPaymentResponse.Status = GenericHandler.GetResourceValue("Failed", languageId);
                objPaymentResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return objPaymentResponse;
        }
    }
}
