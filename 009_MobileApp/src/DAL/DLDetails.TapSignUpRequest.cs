/*
 * Registers a new merchant from a sign-up request. It first checks that the email is in neither
 * the User table nor the MobileUserDetails table. It then inserts a User row, a
 * MerchantBasicInformation row and a TapMerchantDetails row, in that order, through one
 * MobileApp_Entities context. The User row is saved first because the two later rows take the
 * UserId it receives on save. Every path returns a TapSignUpResponse whose Status, StatusCode and
 * resource-based Message report success, a duplicate email or a caught exception.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Linq;

namespace MobileApp.DAL
{
    public class DLDetails
    {
        /// <summary>
        /// Never throws to the caller. It returns success after all three inserts,
        /// EmailAlreadyExits when the email is already taken, or InvalidUser when anything inside
        /// the try throws.
        /// </summary>
        public TapSignUpResponse TapSignUpRequest(TapSignUpRequestData request)
        {
            // The response and entity objects are created before the try so the catch block can
            // still fill in and return Response.
            TapSignUpResponse Response = new TapSignUpResponse();
            User user = new User();
            MerchantBasicInformation merchantbasic = new MerchantBasicInformation();
            MobileUserDetails userdetails = new MobileUserDetails();
            TapMerchantDetails TapDetails = new TapMerchantDetails();
            // ResourceLanguage is never reassigned in this method, so every message lookup below
            // passes the same language argument.
            string ResourceLanguage = string.Empty;
            try
            {
                // The context is disposed when the using block ends, including on the early
                // returns inside it.
                using (MobileApp_Entities MobileEntity = new MobileApp_Entities())
                {
                    //  Check for email id is already exists in parent table or not
                    User UserResponse = MobileEntity.User.Where(x => x.EmailId == request.email).FirstOrDefault();
                    // Both lookups run before any branch. A match in either table leads to the
                    // same EmailAlreadyExits failure, so an email known only to MobileUserDetails
                    // is also rejected.
                    userdetails = MobileEntity.MobileUserDetails.Where(x => x.EmailId == request.email).FirstOrDefault();
                    if (UserResponse == null)
                    {
                        if (userdetails == null)
                        {

                            //Adduser according to mobile table
                            user.EmailId = request.email;
                            // A null password is stored as an empty string instead of being passed
                            // to GetEncryptedPassword.
                            user.Password = request.password == null ? "" : EncryptManager.GetEncryptedPassword(request.password);
                            // From here down to CountryCode, every value is a fixed default for a
                            // new account. Only the email, names, phone number, timezone and
                            // password come from the request.
                            user.RoleID = 1;
                            user.UserName = request.email;
                            user.FirstName = request.first_name;
                            user.LastName = request.last_name;
                            user.CreatedOn = DateTime.UtcNow;
                            user.ModifiedOn = DateTime.UtcNow;
                            user.IsActive = true;
                            user.IsParentLogin = true;
                            user.LaneNumber = 0;
                            user.SystemTrace = 0;
                            user.RetrievalRefNo = 0;
                            user.IsAdmin = false;
                            user.IsTaxesEnables = false;
                            user.MunicipalTaxs = 0;
                            user.SaleTax = 0;
                            user.IsFirstTimeLogin = false;
                            user.PhoneNumber = request.phone_number;
                            user.IsPinGenerate = false;
                            user.IsServiceTax = false;
                            user.IsAllowLotoGeneration = false;
                            user.ServiceTax = 0;
                            user.IsPartialAuth = false;
                            user.IsBarred = false;
                            user.IsReducedStateTax = false;
                            user.ReducedStateTax = 0;
                            // TimeZoneID is always the fixed 85, while TimeZone holds the
                            // request's timezone, so the two are set independently.
                            user.TimeZoneID = 85;
                            user.TimeZone = request.timezone;
                            user.IsPFACId = false;
                            user.SalesforceApiRequestCount = 0;
                            user.IsDelete = false;
                            user.ResetMerchantPassword = false;
                            user.OptInOptOut = true;
                            user.CanView = false;
                            user.isComCardProcess = 0;
                            user.CanAdd = false;
                            user.CanDelete = false;
                            user.CanUpdate = false;
                            user.IsEmployee = false;
                            user.CanResetPassword = false;
                            user.CountryCode = "USA";
                            // Password and EncryptedPassword hold the results of two different
                            // EncryptManager calls on the same request password.
                            user.EncryptedPassword = EncryptManager.EncryptData(request.password);
                            MobileEntity.User.Add(user);
                            // This save lets the context fill in user.UserId. The next two inserts
                            // read it as their UserID, so they must come after this call.
                            MobileEntity.SaveChanges();

                            //Add to merchantbasicinformation
                            merchantbasic.UserID = user.UserId;
                            merchantbasic.IsUSBased = true;
                            merchantbasic.EmailAddress = request.email;
                            merchantbasic.Country = "US";
                            merchantbasic.CreatedDate = DateTime.UtcNow;
                            merchantbasic.IsSales = false;
                            merchantbasic.MerchantPhoneNumber = request.phone_number;
                            merchantbasic.MerchantBusinessPhoneNumber = request.phone_number;
                            merchantbasic.ApplicationID = EncryptManager.ApplicationID();
                            merchantbasic.OriginatingSource = "V1";
                            merchantbasic.IsAcceptTermsAndConditions = true;
                            merchantbasic.CurrentLocationNumber = 1;
                            MobileEntity.MerchantBasicInformation.Add(merchantbasic);
                            // Each SaveChanges commits on its own. If a later insert throws, the
                            // rows already saved stay in place and the catch reports InvalidUser.
                            MobileEntity.SaveChanges();

                            //Add to TapMerchantdetails table
                            TapDetails.UserID = user.UserId;
                            // Uses the same null handling as the User password: null becomes an
                            // empty string, and anything else goes through GetEncryptedPassword.
                            TapDetails.Password = request.password == null ? "" : EncryptManager.GetEncryptedPassword(request.password);
                            TapDetails.FirstName = request.first_name;
                            TapDetails.LastName = request.last_name;
                            TapDetails.Company = request.dba;
                            TapDetails.Email = request.email;
                            TapDetails.PhoneNumber = request.phone_number;
                            TapDetails.IsPayment = false;
                            TapDetails.IsMarketing = true;
                            TapDetails.IsLogin = false;
                            TapDetails.IsFirstLogin = false;
                            TapDetails.CreatedDate = DateTime.UtcNow;
                            TapDetails.ModifiedDate = DateTime.UtcNow;
                            TapDetails.TapMerchantID = request.merchant_id;
                            MobileEntity.TapMerchantDetails.Add(TapDetails);
                            MobileEntity.SaveChanges();                        
                            // The success message is built only after the third save returns, so a
                            // success response means all three rows were written.
                            Response.Message = GenericHandler.GetResourceValue("UserAddededSuccess", ResourceLanguage);
                            Response.Status = MessageLog.Success.ToString();
                            Response.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();                       
                            return Response;
                        }
                        else
                        {
                            // Reached when the email is absent from User but present in
                            // MobileUserDetails.
                            Response.Status = MessageLog.Failed.ToString();
                            Response.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            Response.Message = GenericHandler.GetResourceValue("EmailAlreadyExits", ResourceLanguage);
                            return Response;
                        }
                    }
                    else
                    {
                        // Reached when the email is already in User, whatever MobileUserDetails
                        // holds.
                        Response.Status = MessageLog.Failed.ToString();
                        Response.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                        Response.Message = GenericHandler.GetResourceValue("EmailAlreadyExits", ResourceLanguage);
                        return Response;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups, inserts or saves ends here. The caller gets the
                // InvalidUser message, and the exception is passed to ErrorLogging instead of
                // propagating.
                Response.Status = MessageLog.Failed.ToString();
                Response.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                Response.Message = GenericHandler.GetResourceValue("InvalidUser", ResourceLanguage);
                ErrorLogging.LogError(ex);
            }

            // Only reached after the catch block, since every path inside the try returns early.
            return Response;
        }
    }
}
