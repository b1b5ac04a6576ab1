/*
 * Handles the data side of several mobile app requests through the MobileApp_Entities context:
 * onboarding a marketing merchant, listing bank details, and listing, adding or updating
 * cash-tracking registers. Each method opens its own context, validates input or resolves the
 * calling account, reads or writes entity sets and stored procedures, and fills a response whose
 * Message, Status and StatusCode come from GenericHandler resource lookups. The register methods
 * first resolve the logged-in name through usp_MultipleMobileMerchantIdByEmailId and map a
 * sub-user to its parent, so register data is scoped to the owning account. Exceptions are logged
 * through ErrorLogging and returned as a Failed response instead of being thrown.
 */
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MobileApp.Model;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core;
using System.Transactions;
using System.Data.Entity.Infrastructure;
using ClosedXML.Excel;
using System.Net.Http;
using Microsoft.AspNet.Identity;
using System.Web.Http;
using ZendeskApp.Api.Models.Requests;
using DigitalGiftCard.Utility;
using WCFParadigmGateway.Utility;
using System.Data.SqlClient;
using GiactServices;
using MobileApp.Model.CashTrackingModel;
using MobileApp.Model.StatusReportModel;
using Dukpt;

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        /// <summary>
        /// Creates a merchant account from a marketing signup in three saved steps: a User row,
        /// then a MerchantBasicInformation row and then a TapMerchantDetails row, the last two
        /// keyed by the new UserId. It returns Success with that UserId. It returns Failed with a
        /// resource message when the phone or email is missing, when the email is already used by a
        /// non-deleted user, or when any step throws. The three SaveChanges calls are separate, so
        /// if a later step fails, the earlier rows stay stored while the response says
        /// MerchantNotOnboarded.
        /// </summary>
        public MerchantDetailResponse MarketingMerchantOnboarding(MerchantDetailRequest request)
        {
            MerchantDetailResponse objResponse = new MerchantDetailResponse();
            User user = new User();
            MerchantBasicInformation merchantBasicInformation = new MerchantBasicInformation();
            TapMerchantDetails tapMerchantDetails = new TapMerchantDetails();

            // Resource messages here are always looked up in US; no per-user language can be
            // resolved for an account that does not exist yet.
            string language = "US";
            try
            {
                using (MobileApp_Entities dc = new MobileApp_Entities())
                {
                    // The phone is checked before the email, so a request missing both gets
                    // InvalidPhoneNo, not InvalidEmail.
                    if (string.IsNullOrEmpty(request.PhoneNumber))
                    {
                        objResponse.Message = GenericHandler.GetResourceValue("InvalidPhoneNo", language);
                        objResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                        return objResponse;
                    }

                    // A null or empty email goes to the InvalidEmail branch at the end; the email
                    // also becomes the UserName, so it is required.
                    if (!string.IsNullOrEmpty(request.EmailId))
                    {
                        // Only users that are not soft-deleted count, so an email still held by a
                        // user with IsDelete true can be reused for the new account.
                        int emailExist = dc.User.Where(x => x.EmailId == request.EmailId && x.IsDelete == false).Count();
                        if (emailExist > 0)
                        {
                            objResponse.Message = GenericHandler.GetResourceValue("emailIdAlreadyExist", language);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            return objResponse;
                        }

                        if (!string.IsNullOrEmpty(request.EmailId))
                        {
                            user.EmailId = request.EmailId;
                            user.FirstName = request.FirstName;
                            user.LastName = request.LastName;
                            user.UserName = request.EmailId;
                            user.PhoneNumber = request.PhoneNumber;
                            // Address parts are joined with single spaces, and a null part becomes
                            // an empty string. For example, Address "12 Oak St", City
                            // "Springfield", State "IL" and no Country give "12 Oak St Springfield
                            // IL " with a trailing space.
                            user.Address = request.Address + " " + request.City + " " + request.State + " " + request.Country;
                            // CountryCode, CurrencyCode and TimeZoneID are the same fixed values
                            // for every onboarded merchant, while TimeZone is copied from the
                            // request, so the two time-zone fields are set independently.
                            user.CountryCode = "USA";
                            user.CurrencyCode = "840";
                            user.MerchantZipCode = request.zip;

                            // Without a password, neither Password nor EncryptedPassword is set.
                            // With one, two separate forms are stored: one from
                            // GetEncryptedPassword and one from EncryptManager.Encrypt.
                            if (!string.IsNullOrEmpty(request.Password))
                            {
                                user.Password = MobileApp.Utility.GenericHandler.GetEncryptedPassword(request.Password);
                                user.EncryptedPassword = MobileApp.Utility.EncryptManager.Encrypt(request.Password);                                                                
                            }
                            // The new account is created active, as an admin with RoleID 1 and all
                            // four Can* rights, and flagged as an employee. Its lane, trace and
                            // retrieval counters start at zero, and all tax and optional-feature
                            // flags are off.
                            user.IsActive = true;
                            user.LaneNumber = 0;
                            user.SystemTrace = 0;
                            user.RetrievalRefNo = 0;
                            user.IsAdmin = true;
                            user.TimeZoneID = 85;
                            user.TimeZone = request.TimeZone;
                            user.CanView = true;
                            user.CanAdd = true;
                            user.CanDelete = true;
                            user.CanUpdate = true;
                            user.RoleID = 1;
                            user.IsFirstTimeLogin = false;
                            user.IsParentLogin = false;
                            user.IsEmployee = true;
                            user.IsMrdc = false;
                            user.CanResetPassword = true;
                            user.isComCardProcess = 0;
                            user.CreatedOn = DateTime.UtcNow;
                            user.OptInOptOut = true;
                            user.IsServiceTax = false;
                            user.IsOptBlue = false;
                            user.IsPFACId = false;
                            user.IsPinGenerate = false;
                            user.IsDelete = false;
                            user.IsPartialAuth = false;
                            user.IsPending = false;
                            user.IsReducedStateTax = false;
                            user.MunicipalTaxs = 0.0;
                            user.ReducedStateTax = 0;
                            user.ServiceTax = 0;
                            user.IsAllowLotoGeneration = false;
                            // The User row is saved first. user.UserId is never set in this
                            // method, so it only holds the stored key after this save, when it is
                            // copied into both child rows below.
                            dc.User.Add(user);
                            dc.SaveChanges();

                            if (user != null)
                            {
                                // The user's single phone number fills both the personal and the
                                // business phone fields.
                                merchantBasicInformation.UserID = user.UserId;
                                merchantBasicInformation.MerchantPhoneNumber = user.PhoneNumber;
                                merchantBasicInformation.MerchantBusinessPhoneNumber = user.PhoneNumber;
                                merchantBasicInformation.EmailAddress = user.EmailId;
                                // Country defaults to "US" and is replaced only by a non-empty
                                // request.Country; Language stays "US" either way.
                                merchantBasicInformation.Country = "US";
                                if (!string.IsNullOrEmpty(request.Country))
                                {
                                    merchantBasicInformation.Country = request.Country;
                                }
                                merchantBasicInformation.Language = "US";
                                merchantBasicInformation.CreatedDate = DateTime.UtcNow;
                                merchantBasicInformation.IsUSBased = true;
                                merchantBasicInformation.IsSales = false;
                                // ApplicationID is taken from EncryptManager.ApplicationID() when
                                // the row is built.
                                merchantBasicInformation.ApplicationID = EncryptManager.ApplicationID();
                                merchantBasicInformation.IsAcceptTermsAndConditions = true;
                                merchantBasicInformation.CurrentLocationNumber = 1;
                                dc.MerchantBasicInformation.Add(merchantBasicInformation);
                                dc.SaveChanges();
                            }

                            if(user != null)
                            {
                                // The Tap record copies the stored password form from
                                // user.Password, not the plain text from the request. Company
                                // comes from request.DBAName, and TapMerchantID is copied straight
                                // from the request.
                                tapMerchantDetails.UserID = user.UserId;
                                tapMerchantDetails.Password = user.Password;
                                tapMerchantDetails.FirstName = user.FirstName;
                                tapMerchantDetails.LastName = user.LastName;
                                tapMerchantDetails.Company = request.DBAName;
                                tapMerchantDetails.Email = user.EmailId;
                                tapMerchantDetails.PhoneNumber = user.PhoneNumber;
                                tapMerchantDetails.TapMerchantID = request.TapMerchantID;
                                tapMerchantDetails.IsPayment = false;
                                tapMerchantDetails.IsMarketing = true;
                                tapMerchantDetails.IsLogin = false;
                                tapMerchantDetails.IsFirstLogin = false;
                                tapMerchantDetails.CreatedDate = DateTime.UtcNow;
                                dc.TapMerchantDetails.Add(tapMerchantDetails);
                                dc.SaveChanges();
                            }

                            // Success is reported only after all three rows are saved, and it
                            // carries the new UserId.
                            objResponse.UserId = user.UserId;
                            objResponse.Message = GenericHandler.GetResourceValue("MerchantOnboarded", language);
                            objResponse.Status = GenericHandler.GetResourceValue("Success", language);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();

                        }
                        else
                        {
                            objResponse.Message = GenericHandler.GetResourceValue("MerchantNotOnboarded", language);
                            objResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            return objResponse;
                        }
                    }
                    else
                    {
                        // Reached when EmailId is null or empty.
                        objResponse.Message = GenericHandler.GetResourceValue("InvalidEmail", language);
                        objResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                        return objResponse;

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed save of the second or third row, is logged and
                // reported as MerchantNotOnboarded. Rows saved before the failure are not removed.
                ErrorLogging.LogError(ex);
                objResponse.Message = GenericHandler.GetResourceValue("MerchantNotOnboarded", language);
                objResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                objResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
            }
            return objResponse;
        }

        /// <summary>
        /// Returns every BankDetails row, projected to ID, BankName, RoutingNumber and
        /// IsCoopAndFedCu, with no filter or ordering applied. An empty table gives Failed with the
        /// generic Failed message, and so does any exception.
        /// </summary>
        public GetBankDetailsResponse GetBankDetails()
        {
            GetBankDetailsResponse objresponse = new GetBankDetailsResponse();
            string language = "US";
            try
            {
                using (MobileApp_Entities dc = new MobileApp_Entities())
                {
                    // The whole table is loaded into memory, so the projection below runs on this
                    // list rather than in the database query.
                    List<BankDetails> bankDetailsList = dc.BankDetails.ToList();
                    if (bankDetailsList != null && bankDetailsList.Count > 0)
                    {
                        // Select is deferred; the GetBankDetails items are built only when ToList
                        // runs in the success branch.
                        var bankdata = bankDetailsList.Select(obj => new GetBankDetailsResponse.GetBankDetails
                        {
                            ID = obj.ID,
                            BankName = obj.BankName,
                            RoutingNumber = obj.RoutingNumber,
                            IsCoopAndFedCu = obj.IsCoopAndFedCu
                        });

                        if (bankdata != null)
                        {
                            objresponse.bankDetails = bankdata.ToList();
                            objresponse.Message = GenericHandler.GetResourceValue("Success", language);
                            objresponse.Status = GenericHandler.GetResourceValue("Success", language);
                            objresponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                        }
                    }
                    else
                    {
                        objresponse.Message = GenericHandler.GetResourceValue("Failed", language);
                        objresponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        objresponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                    }
                }
            } catch (Exception ex) {
                ErrorLogging.LogError(ex);
                objresponse.Message = GenericHandler.GetResourceValue("Failed", language);
                objresponse.Status = GenericHandler.GetResourceValue("Failed", language);
                objresponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
            }
            return objresponse;
        }

        /// <summary>
        /// Lists the cash-tracking registers visible to the logged-in user. The user is resolved by
        /// name and ParentUserId, and the owning account's CreditTerminalID is attached to every
        /// entry. Each row from usp_GetCashTrackUserDetails becomes a GetRegisterResponse listing
        /// its selected bill and coin denominations. No rows gives Failed with RegisterNotFound.
        /// </summary>
        public RegisterResponseList GetCTUserList(RegisterRequest registerRequest)
        {
            RegisterResponseList response = new RegisterResponseList();
            List<GetRegisterResponse> responseDataList = new List<GetRegisterResponse>();

            int userId = 0;
            string language = "US";
            string creditTerminalId = String.Empty;
            try
            {
                using (MobileApp_Entities dc = new MobileApp_Entities())
                {
                    // If the procedure returns several rows for the name, only the first one is
                    // used.
                    usp_MultipleMobileMerchantIdByEmailId_Result mobileDetail = dc.usp_MultipleMobileMerchantIdByEmailId(registerRequest.LoggedInUserName, registerRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(mobileDetail, null))
                    {
                        // Once a row is found, the user's own language replaces the default US for
                        // every message below, the failure messages included.
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(mobileDetail.UserId), Convert.ToBoolean(mobileDetail.IsSubUser));
                    }

                    // A sub-user is mapped to its Parent_UserId so that the terminal lookup reads
                    // the owning merchant's User row; an owner uses its own UserId.
                    if (Convert.ToBoolean(mobileDetail.IsSubUser) == true)
                    {
                        userId = Convert.ToInt32(mobileDetail.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(mobileDetail.UserId);
                    }

                    // CreditTerminalID is read once from the owner's row and copied into every
                    // register in the list.
                    creditTerminalId = dc.User.Where(x => x.UserId == userId).FirstOrDefault().CreditTerminalID;

                    // This procedure receives the caller's own UserId and IsSubUser flag, not the
                    // resolved owner id used for the terminal lookup above.
                    List<usp_GetCashTrackUserDetails_Result> ctUserDetails = dc.usp_GetCashTrackUserDetails(mobileDetail.UserId, mobileDetail.IsSubUser).ToList();
                    if (ctUserDetails != null && ctUserDetails.Count > 0)
                    {
                        GetRegisterResponse responseData;
                        foreach (var item in ctUserDetails)
                        {
                            responseData = new GetRegisterResponse();
                            // Each register gets fresh lists. They are attached to responseData
                            // before being filled, and because the response holds these same list
                            // objects, the Add calls below still appear in it.
                            List<string> lstBillsData = new List<string>();
                            List<string> lstCoinsData = new List<string>();
                            responseData.CT_UserId = Convert.ToString(item.CT_UserId);
                            responseData.CT_UserName = item.CT_UserName;
                            responseData.MerchantId = mobileDetail.MerchantId;
                            responseData.DeviceName = item.DeviceName;
                            responseData.Terminal_Id = creditTerminalId;
                            responseData.LoggedInUserName = registerRequest.LoggedInUserName;
                            responseData.isRegisterNew = Convert.ToBoolean(item.isRegisterNew);
                            responseData.isSubUser = Convert.ToBoolean(item.isSubUser);
                            responseData.ListofMailId = item.ListofMailId;
                            responseData.IsAdmin = Convert.ToBoolean(item.IsAdmin);
                            responseData.IsOwner = Convert.ToBoolean(item.IsOwner);
                            responseData.RoleName = item.RoleName;
                            // Nullable ids fall back to 0, Convert.ToString turns a null date into
                            // an empty string, and Convert.ToBoolean maps a null flag to false.
                            // Absent values therefore reach the client as 0, "" or false rather
                            // than null.
                            responseData.RoleID = item.RoleID ?? 0;
                            responseData.CreatedBy = item.CreatedBy ?? 0;
                            responseData.CreatedDate = Convert.ToString(item.CreatedOn);
                            responseData.ModifiedDate = Convert.ToString(item.ModifiedOn);
                            responseData.ParentUserId = item.ParentUserId ?? 0;
                            responseData.isRegister = Convert.ToBoolean(item.isRegister);
                            responseData.isPastCount = Convert.ToBoolean(item.isPastCount);
                            responseData.isActive = Convert.ToBoolean(item.IsActive);
                            responseData.isDeleted = Convert.ToBoolean(item.IsDelete);
                            responseData.isEmailDailyshiftRepost = Convert.ToBoolean(item.isEmailDailyshiftRepost);
                            responseData.isEmployeeAllowedToManageShift = Convert.ToBoolean(item.isEmployeeAllowedToManageShift);
                            responseData.CashOutToUser = Convert.ToString(item.CashOutToUser);
                            responseData.AdditionalDeviceName = Convert.ToString(item.AdditonalDeviceName);
                            responseData.Bills = lstBillsData;
                            responseData.Coins = lstCoinsData;

                            // A denomination counts only when its flag is exactly 1. Bills are
                            // added from 100 down to 1, so flags set for 100, 20 and 1 give Bills
                            // ["100", "20", "1"].
                            if (item.isSelected_dollar_100 == 1)
                            {
                                lstBillsData.Add("100");
                            }
                            if (item.isSelected_dollar_50 == 1)
                            {
                                lstBillsData.Add("50");
                            }
                            if (item.isSelected_dollar_20 == 1)
                            {
                                lstBillsData.Add("20");
                            }
                            if (item.isSelected_dollar_10 == 1)
                            {
                                lstBillsData.Add("10");
                            }
                            if (item.isSelected_dollar_5 == 1)
                            {
                                lstBillsData.Add("5");
                            }
                            if (item.isSelected_dollar_2 == 1)
                            {
                                lstBillsData.Add("2");
                            }
                            if (item.isSelected_dollar_1 == 1)
                            {
                                lstBillsData.Add("1");
                            }

                            // Coins are listed in cents, largest first, so flags for 25c and 5c
                            // give Coins ["25", "5"]. A "50" in Bills is fifty dollars and a "50"
                            // in Coins is fifty cents; only the list tells them apart.
                            if (item.isSelected_coin_50c == 1)
                            {
                                lstCoinsData.Add("50");
                            }
                            if (item.isSelected_coin_25c == 1)
                            {
                                lstCoinsData.Add("25");
                            }
                            if (item.isSelected_coin_10c == 1)
                            {
                                lstCoinsData.Add("10");
                            }
                            if (item.isSelected_coin_5c == 1)
                            {
                                lstCoinsData.Add("5");
                            }
                            if (item.isSelected_coin_1c == 1)
                            {
                                lstCoinsData.Add("1");
                            }
                            responseDataList.Add(responseData);
                        }

                        // Success is returned only when at least one register row exists, and the
                        // list keeps the procedure's row order.
                        response.ResponseData = responseDataList;
                        response.Message = GenericHandler.GetResourceValue("Success", language);
                        response.Status = GenericHandler.GetResourceValue("Success", language);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("RegisterNotFound", language);
                        response.Status = GenericHandler.GetResourceValue("Failed", language);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported as RegisterNotFound, in the user's language
                // if it was resolved before the failure.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("RegisterNotFound", language);
                response.Status = GenericHandler.GetResourceValue("Failed", language);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return response;
        }

        /// <summary>
        /// Adds a register when RegisterId is 0 and updates an existing one when it is positive,
        /// scoping both to the owning account's id. Before saving, the MAC address and the register
        /// name must each be unique among that account's active, non-deleted registers, ignoring
        /// case and surrounding spaces. An update excludes its own record from both checks. The
        /// saved register is returned in ResponseData.
        /// </summary>
        public AddRegisterResponse AddUpdateRegister(AddRegisterRequest registerRequest)
        {
            AddRegisterResponse response = new AddRegisterResponse();
            CTRegisterResponse finalResponse = new CTRegisterResponse();
            AddRegister objData = new AddRegister();
            string language = "US";
            int userId = 0;

            try
            {
                using (MobileApp_Entities dc = new MobileApp_Entities())
                {
                    usp_MultipleMobileMerchantIdByEmailId_Result mobileDetail = dc.usp_MultipleMobileMerchantIdByEmailId(registerRequest.LoggedInUserName, registerRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(mobileDetail, null))
                    {
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(mobileDetail.UserId), Convert.ToBoolean(mobileDetail.IsSubUser));
                    }

                    if (Convert.ToBoolean(mobileDetail.IsSubUser) == true)
                    {
                        userId = Convert.ToInt32(mobileDetail.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(mobileDetail.UserId);
                    }

                    // A negative RegisterId matches neither branch, so nothing is saved and the
                    // response keeps its initial Message, Status and StatusCode.
                    if (registerRequest.RegisterId == 0)
                    {
                        // For example, an active register stored with MacAddress " AA-01 " blocks
                        // a new one sent as "aa-01". A MAC clash returns at once, with no
                        // ResponseData.
                        bool macAddressExist = dc.AddRegister.Where(x => x.MacAddress.Trim().ToLower() == registerRequest.MacAddress.Trim().ToLower() && x.ParentUserId == userId && x.IsActive == true && x.IsDeleted == false).Any();
                        if (macAddressExist)
                        {
                            response.Message = GenericHandler.GetResourceValue("MacAddressExists", language);
                            response.Status = GenericHandler.GetResourceValue("Failed", language);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }

                        // Unlike a MAC clash, a name clash does not return here; control falls
                        // through to the response mapping below.
                        bool registerExist = dc.AddRegister.Where(x => x.CT_UserName.Trim().ToLower() == registerRequest.RegisterName.Trim().ToLower() && x.ParentUserId == userId && x.IsActive == true && x.IsDeleted == false).Any();
                        if (registerExist)
                        {
                            response.Message = GenericHandler.GetResourceValue("RegisterExists", language);
                            response.Status = GenericHandler.GetResourceValue("Failed", language);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // CreatedBy records the caller's own UserId, which for a sub-user
                            // differs from ParentUserId, the owner id used for scoping.
                            objData.CT_UserName = registerRequest.RegisterName;
                            objData.DeviceName = registerRequest.DeviceName;
                            objData.AssignTo = registerRequest.AssignTo;
                            objData.MacAddress = registerRequest.MacAddress;
                            objData.MerchantId = mobileDetail.MerchantId;
                            objData.TotalCash = registerRequest.TotalCash;
                            objData.CreatedBy = mobileDetail.UserId;
                            objData.CreatedDate = DateTime.UtcNow;
                            objData.ModifiedDate = DateTime.UtcNow;
                            objData.UserId = registerRequest.UserId;
                            objData.ParentUserId = userId;
                            objData.RoleId = registerRequest.RoleId;
                            objData.RoleName = registerRequest.RoleName;
                            // A new register is always created active, while IsDeleted is still
                            // taken from the request.
                            objData.IsActive = true;
                            objData.IsDeleted = registerRequest.IsDeleted;
                            objData.isEmployeeAllowedToCashDrawer = registerRequest.isEmployeeAllowedToCashDrawer;
                            objData.isEmployeeAllowedToCashInOut = registerRequest.isEmployeeAllowedToCashInOut;
                            dc.AddRegister.Add(objData);
                            // CT_UserId is never set here, so it only holds the stored key after
                            // this save, when it is copied into the response as RegisterId.
                            dc.SaveChanges();

                            // If AssignTo, lower-cased, equals the employee value and RoleId is
                            // positive, every CashManagement permission of that role for the
                            // owning account is switched on. The two finalResponse flags set here
                            // are later overwritten by the register's own flags in the mapping
                            // below.
                            if (!string.IsNullOrEmpty(registerRequest.AssignTo) && registerRequest.AssignTo.ToLower().Equals(MobileAppStaticValue.employee))
                            {
                                if (registerRequest.RoleId > 0)
                                {
                                    // x.UserId != 0 together with x.UserId == userId limits the
                                    // match to this account's own permission rows. Each change is
                                    // saved as soon as it is made.
                                    List<RolePermission> rolePermissions = dc.RolePermission.Where(x => x.ModuleGroupID == MobileAppStaticValue.CashManagement && x.RoleID == registerRequest.RoleId && x.UserId != 0 && x.UserId == userId).ToList();
                                    if (rolePermissions != null && rolePermissions.Count > 0)
                                    {
                                        foreach (var item in rolePermissions)
                                        {
                                            item.IsAllow = true;
                                            dc.SaveChanges();
                                        }
                                        finalResponse.isEmployeeAllowedToCashDrawer = true;
                                        finalResponse.isEmployeeAllowedToCashInOut = true;
                                    }
                                }
                            }

                            response.Status = GenericHandler.GetResourceValue("Success", language);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            response.Message = GenericHandler.GetResourceValue("RegisterAdded", language);
                        }
                    }
                    else if (registerRequest.RegisterId > 0)
                    {
                        bool macAddressExist = dc.AddRegister.Where(x => x.MacAddress.Trim().ToLower() == registerRequest.MacAddress.Trim().ToLower() && x.ParentUserId == userId 
                                                && x.IsActive == true && x.IsDeleted == false && x.CT_UserId != registerRequest.RegisterId).Any();
                        if (macAddressExist)
                        {
                            response.Message = GenericHandler.GetResourceValue("MacAddressExists", language);
                            response.Status = GenericHandler.GetResourceValue("Failed", language);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }

                        bool registerExist = dc.AddRegister.Where(x => x.CT_UserName.Trim().ToLower() == registerRequest.RegisterName.Trim().ToLower() && x.ParentUserId == userId 
                                                && x.IsActive == true && x.IsDeleted == false && x.CT_UserId != registerRequest.RegisterId).Any();
                        if (registerExist)
                        {
                            response.Message = GenericHandler.GetResourceValue("RegisterExists", language);
                            response.Status = GenericHandler.GetResourceValue("Failed", language);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                        else
                        {
                            // The lookup also filters on ParentUserId, so a register id belonging
                            // to another account gives RegisterNotFound instead of being edited.
                            AddRegister addRegister = dc.AddRegister.Where(x => x.CT_UserId == registerRequest.RegisterId && x.ParentUserId == userId).FirstOrDefault();
                            if (addRegister != null)
                            {
                                addRegister.CT_UserName = registerRequest.RegisterName;
                                addRegister.DeviceName = registerRequest.DeviceName;
                                addRegister.AssignTo = registerRequest.AssignTo;
                                addRegister.MacAddress = registerRequest.MacAddress;
                                addRegister.MerchantId = addRegister.MerchantId;
                                addRegister.TotalCash = registerRequest.TotalCash;
                                // CreatedBy and CreatedDate keep their stored values, and the
                                // caller is recorded as ModifiedBy. Unlike an add, IsActive comes
                                // from the request, so an update can deactivate a register.
                                addRegister.ModifiedBy = mobileDetail.UserId;
                                addRegister.ModifiedDate = DateTime.UtcNow;
                                addRegister.UserId = registerRequest.UserId;
                                addRegister.ParentUserId = userId;
                                addRegister.RoleId = registerRequest.RoleId;
                                addRegister.RoleName = registerRequest.RoleName;
                                addRegister.IsActive = registerRequest.IsActive;
                                addRegister.IsDeleted = registerRequest.IsDeleted;
                                addRegister.isEmployeeAllowedToCashDrawer = registerRequest.isEmployeeAllowedToCashDrawer;
                                addRegister.isEmployeeAllowedToCashInOut = registerRequest.isEmployeeAllowedToCashInOut;
                                dc.SaveChanges();
                                // objData now points at the updated entity, so the response
                                // mirrors the stored values.
                                objData = addRegister;

                                response.Status = GenericHandler.GetResourceValue("Success", language);
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                response.Message = GenericHandler.GetResourceValue("RegisterUpdated", language);
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("RegisterNotFound", language);
                                response.Status = GenericHandler.GetResourceValue("Failed", language);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                    }

                    // objData starts as a new empty AddRegister and is only ever replaced by a
                    // stored entity, so this block always runs. After a name clash or a missing
                    // register, ResponseData therefore carries the defaults of an empty
                    // AddRegister next to the Failed status.
                    if (objData != null)
                    {
                        finalResponse.MerchantId = objData.MerchantId;
                        finalResponse.DeviceName = objData.DeviceName;
                        finalResponse.MacAddress = objData.MacAddress;
                        finalResponse.TotalCash = objData.TotalCash;
                        finalResponse.RegisterName = objData.CT_UserName;
                        // A null CreatedBy or ParentUserId becomes 0, and dates are sent as
                        // strings that are empty when null.
                        finalResponse.CreatedBy = objData.CreatedBy ?? 0;
                        finalResponse.CreatedDate = Convert.ToString(objData.CreatedDate);
                        finalResponse.ModifiedBy = objData.ModifiedBy;
                        finalResponse.ModifiedDate = Convert.ToString(objData.ModifiedDate);
                        finalResponse.ParentUserId = objData.ParentUserId ?? 0;
                        finalResponse.RegisterId = objData.CT_UserId;
                        finalResponse.IsActive = objData.IsActive;
                        finalResponse.IsDeleted = objData.IsDeleted;
                        finalResponse.UserId = objData.UserId;
                        finalResponse.AssignTo = objData.AssignTo;
                        finalResponse.RoleId = objData.RoleId;
                        finalResponse.RoleName = objData.RoleName;
                        finalResponse.isEmployeeAllowedToCashDrawer = objData.isEmployeeAllowedToCashDrawer;
                        finalResponse.isEmployeeAllowedToCashInOut = objData.isEmployeeAllowedToCashInOut;

                        response.ResponseData = finalResponse;
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("InvalidRegister", language);
                        response.Status = GenericHandler.GetResourceValue("Failed", language);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions, including ones thrown by a SaveChanges, are logged and reported as
                // InvalidRegister; anything saved before the failure stays saved.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("InvalidRegister", language);
                response.Status = GenericHandler.GetResourceValue("Failed", language);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return response;
        }

    }
}
