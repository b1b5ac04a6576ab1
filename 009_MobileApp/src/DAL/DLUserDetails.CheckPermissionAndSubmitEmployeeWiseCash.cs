/*
 * Checks whether a device PIN entered under a logged-in account belongs to the owner or to an
 * eligible sub-user, and reports that caller's identity, registers and cash-module access. It also
 * saves a per-register cash count, either inserting a new count that becomes the register's latest
 * submission or updating an existing one. Both methods open their own MobileApp_Entities context
 * and resolve the login to a merchant row with usp_MultipleMobileMerchantIdByEmailId. From that
 * row they take the owning ParentUserId: the row's Parent_UserId for a sub-user, its own UserId
 * otherwise. Messages come from GenericHandler resources in the user's language, and exceptions
 * are logged and returned as failed responses rather than thrown.
 */
#region using directives

using MobileApp.Model;
using MobileApp.Model.CashTrackingModel;
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Utility;
using System.Data.SqlClient;
using System.Data;
using System.Data.Entity.Validation;
using MobileApp.DAL;
using System.Net.Mail;
using System.Web;
using System.Net.Http;
using System.Data.Entity.Core.Objects;
using Newtonsoft.Json;
using MobileApp.BLL;

#endregion

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        #region For Cash Tracking functions only

        #region CheckPermissionForCashTracking
        /// <summary>
        /// This method is used to check merchant and user permissions for cash tracking in Web App.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public CheckPermissionResponse CheckPermissionForCashTracking(CheckPermissionRequest request)
        {
            // Returned on every path; when no merchant row is found, it comes back without any
            // Message, Status or StatusCode set here.
            CheckPermissionResponse response = new CheckPermissionResponse();
            // Used for every resource lookup until the user's language is read, including in the
            // catch block, so early failures are reported in "US".
            string LanguageCode = "US";
            // ParentUserId is the owner account whose PINs and registers are searched. MerchantId
            // is set only after a PIN match, and while it stays 0 the request ends as invalidUser.
            int ParentUserId = 0;
            int MerchantId = 0;
            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    // Only the first row returned is used; with no row, none of the block below
                    // runs.
                    var objMerchantId = objEntity.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(objMerchantId, null))
                    {
                        // The language is resolved before any message is built, using the merchant
                        // row's own user id and sub-user flag.
                        LanguageCode = objDLDetails.GetUserLanguage(Convert.ToInt32(objMerchantId.UserId), Convert.ToBoolean(objMerchantId.IsSubUser));
                        // A sub-user is checked against its parent's account, so PINs are always
                        // validated in the owner's scope.
                        if (objMerchantId.IsSubUser == true)
                        {
                            ParentUserId = Convert.ToInt32(objMerchantId.Parent_UserId);
                        }
                        else
                        {
                            // A null UserId becomes 0 here.
                            ParentUserId = objMerchantId.UserId ?? 0;
                        }
                        // The owner is tried first: the PIN must match an active User whose id is
                        // the owner account, so an owner match wins over a sub-user with the same
                        // PIN.
                        var IsValidPinForOwner = objEntity.User.Where(x => x.DevicePIN == request.DevicePIN && x.IsActive == true && x.UserId == ParentUserId).FirstOrDefault();
                        if (IsValidPinForOwner == null)
                        {
                            // Falls back to an active, undeleted sub-user of this owner whose
                            // RoleID is 3 or lower; a matching PIN on a RoleID 4 sub-user is
                            // treated as invalid.
                            var objDevicePinSubUser = objEntity.MobileUserDetails.Where(x => x.DevicePIN == request.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == ParentUserId && x.RoleID <= 3).FirstOrDefault();
                            if (objDevicePinSubUser == null)
                            {
                                // An unmatched PIN ends the request here, before any register or
                                // module lookup.
                                response.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", LanguageCode);
                                response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }
                            if (objDevicePinSubUser != null)
                            {
                                // The merchant for module checks is the sub-user's Parent_UserId;
                                // a null parent gives 0 and leads to the invalidUser result
                                // further down.
                                MerchantId = objDevicePinSubUser.Parent_UserId ?? 0;
                            }
                            response.UserId = objDevicePinSubUser.SubUserId;
                            response.UserName = objDevicePinSubUser.FirstName + " " + objDevicePinSubUser.LastName;
                            response.ParentUserId = ParentUserId;
                            // A missing RoleID is reported as 3, while RoleName below is looked up
                            // with the raw value and so is null when RoleID is null or has no
                            // MobileRole row.
                            response.RoleID = objDevicePinSubUser.RoleID ?? 3;
                            response.RoleName = objEntity.MobileRole.Where(x => x.RoleID == objDevicePinSubUser.RoleID).Select(x => x.RoleName).FirstOrDefault();
                            response.IsAdmin = false;
                            response.IsOwner = false;
                            response.EmailId = objDevicePinSubUser.EmailId;
                            response.DevicePIN = objDevicePinSubUser.DevicePIN;
                            List<RegisterDetail> registerDetailsList = new List<RegisterDetail>();
                            // A sub-user sees only active, undeleted registers whose ParentUserId
                            // is the owner.
                            registerDetailsList = objEntity.AddRegister.Where(x => x.ParentUserId == ParentUserId && x.IsActive == true && x.IsDeleted == false).Select(x => new RegisterDetail()
                            {
                                RegisterId = x.CT_UserId,
                                RegisterName = x.CT_UserName,
                                MacAddress = x.MacAddress,
                                AssignTo = x.AssignTo
                            }).ToList();
                            // With no registers, registerDetails is left unassigned rather than
                            // set to an empty list.
                            if (registerDetailsList != null && registerDetailsList.Count > 0)
                            {
                                response.registerDetails = registerDetailsList;
                            }
                        }
                        else
                        {
                            // An owner match reports RoleID 0, the fixed name "Owner", and both
                            // the admin and owner flags.
                            MerchantId = IsValidPinForOwner.UserId;
                            response.UserId = IsValidPinForOwner.UserId;
                            response.UserName = IsValidPinForOwner.UserName;
                            response.ParentUserId = ParentUserId;
                            response.RoleID = 0;
                            response.RoleName = "Owner";
                            response.IsAdmin = true;
                            response.IsOwner = true;
                            response.EmailId = IsValidPinForOwner.EmailId;
                            response.DevicePIN = IsValidPinForOwner.DevicePIN;
                            List<RegisterDetail> registerDetailsList = new List<RegisterDetail>();
                            // The owner's register filter is wider than the sub-user's: registers
                            // where the owner is either UserId or ParentUserId are returned.
                            registerDetailsList = objEntity.AddRegister.Where(x => (x.UserId == ParentUserId || x.ParentUserId == ParentUserId) && x.IsActive == true && x.IsDeleted == false).Select(x => new RegisterDetail()
                            {
                                RegisterId = x.CT_UserId,
                                RegisterName = x.CT_UserName,
                                MacAddress = x.MacAddress,
                                AssignTo = x.AssignTo
                            }).ToList();
                            if (registerDetailsList != null && registerDetailsList.Count > 0)
                            {
                                response.registerDetails = registerDetailsList;
                            }
                        }
                        // Module ids come from static configuration; if either is not positive,
                        // the request fails with ModuleNotFound even though the PIN was valid.
                        int? CashDrawerModuleId = MobileAppStaticValue.AccessToCashDrawer;
                        int? CashSaleModuleId = MobileAppStaticValue.PerformCashSale;
                        if (MerchantId > 0)
                        {
                            if (CashDrawerModuleId > 0)
                            {
                                // Access is granted only when the procedure's first value is
                                // exactly true; false, null or no rows all give false.
                                bool? IsValidFlag= objEntity.usp_ValidatePinForModule(MerchantId,true,request.DevicePIN,CashDrawerModuleId).FirstOrDefault();
                                if (IsValidFlag == true)
                                {
                                    response.AccessToCashDrawer = true;
                                }
                                else
                                {
                                    response.AccessToCashDrawer = false;
                                }
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("ModuleNotFound", LanguageCode);
                                response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }
                            // Checked after the drawer module, so when this id is not positive the
                            // failed response still carries the AccessToCashDrawer value already
                            // set.
                            if (CashSaleModuleId > 0)
                            {
                                bool? IsValidFlag = objEntity.usp_ValidatePinForModule(MerchantId, true, request.DevicePIN, CashSaleModuleId).FirstOrDefault();
                                if (IsValidFlag == true)
                                {
                                    response.AccessToCashInOut = true;
                                }
                                else
                                {
                                    response.AccessToCashInOut = false;
                                }
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("ModuleNotFound", LanguageCode);
                                response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }
                            response.AccessToCashDrawer = response.AccessToCashDrawer;
                            response.AccessToCashInOut = response.AccessToCashInOut;
                            // Success means the PIN was valid and both module ids exist; it is
                            // reported even when both access flags are false, so callers must read
                            // the flags themselves.
                            response.Message = GenericHandler.GetResourceValue("Success", LanguageCode);
                            response.Status = GenericHandler.GetResourceValue("Success", LanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Reached when MerchantId is 0, for example when a matched sub-user
                            // has no Parent_UserId.
                            response.Message = GenericHandler.GetResourceValue("invalidUser", LanguageCode);
                            response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is reported as InvalidUserLoginName, and fields already filled on
                // the response before the failure are returned with it.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", LanguageCode);
                response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return response;
        }
        #endregion

        #region SubmitEmployeeWiseCash
        /// <summary>
        /// This method is used to Add/Update Employee/Register wise cash details
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public AddCashRegisterResponse SubmitEmployeeWiseCash(AddCashRegisterRequest request)
        {
            // For CRId 0 the method inserts; for a positive CRId it updates. With a negative CRId
            // neither branch runs, and the response carries only the echo built at the end.
            AddCashRegisterResponse response = new AddCashRegisterResponse();
            // Filled at the end from whichever record was saved and returned as ResponseData.
            AddCashRegisterRequest result = new AddCashRegisterRequest();
            // On insert this is the new entity. On a successful update it is replaced by the
            // stored record. Otherwise it stays this unsaved default instance.
            CashRegister objCashRegister = new CashRegister();
            string LanguageCode = "US";
            int ParentUserId = 0;
            // These totals are summed only when no invoice and receipt pair is given; in every
            // other case the cash-in record stores them as zero.
            double TotalTipOnCard = 0.0;
            double TotalCash = 0.0;
            double TotalCheck = 0.0;
            int NoOfChecks = 0;
            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    var objMerchantId = objEntity.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!Object.Equals(objMerchantId, null))
                    {
                        // Language is read only when a merchant row exists; the owner derivation
                        // below follows the same rule as in CheckPermissionForCashTracking.
                        LanguageCode = objDLDetails.GetUserLanguage(Convert.ToInt32(objMerchantId.UserId), Convert.ToBoolean(objMerchantId.IsSubUser));
                    }
                    if (objMerchantId.IsSubUser == true)
                    {
                        ParentUserId = Convert.ToInt32(objMerchantId.Parent_UserId);
                    }
                    else
                    {
                        ParentUserId = Convert.ToInt32(objMerchantId.UserId);
                    }
                    // CRId 0 marks a new count for the register.
                    if (request.CRId == 0)
                    {
                        // Clears the flag on the newest (highest CRId) latest-submitted record for
                        // this register under the owner, so the insert below becomes the latest.
                        // It is saved on its own, so the cleared flag stays even if a later step
                        // throws.
                        var LastRecord = objEntity.CashRegister.Where(x => x.ParentUserId == ParentUserId && x.RegisterId == request.RegisterId && x.IsDeleted == false && x.IsLastSubmitted == true).OrderByDescending(x => x.CRId).FirstOrDefault();
                        if (LastRecord != null)
                        {
                            LastRecord.IsLastSubmitted = false;
                            objEntity.SaveChanges();
                        }
                        // Register and permission fields come from the request, while the user,
                        // sub-user and creator fields come from the resolved merchant row, not
                        // from the caller.
                        objCashRegister.RegisterId = request.RegisterId;
                        objCashRegister.RegisterName = request.RegisterName;
                        objCashRegister.IsMerchantDevicePin = request.IsMerchantDevicePin;
                        objCashRegister.IsAccessToCashDrawer = request.IsAccessToCashDrawer;
                        objCashRegister.IsAccessToCashOutIn = request.IsAccessToCashOutIn;
                        objCashRegister.IsDeleted = false;
                        objCashRegister.IsSubUser = objMerchantId.IsSubUser;
                        objCashRegister.UserId = objMerchantId.UserId ?? 0;
                        objCashRegister.ParentUserId = ParentUserId;
                        objCashRegister.CreatedBy = objMerchantId.UserId;
                        // Both timestamps are UTC and equal on insert.
                        objCashRegister.CreatedDate = DateTime.UtcNow;
                        objCashRegister.ModifiedDate = DateTime.UtcNow;
                        objCashRegister.TotalCashCount = request.TotalCashCount;
                        objCashRegister.TotalSubmittedCash = request.TotalSubmittedCash;
                        objCashRegister.Count_dollar_100 = request.Count_dollar_100;
                        objCashRegister.Count_dollar_50 = request.Count_dollar_50;
                        objCashRegister.Count_dollar_20 = request.Count_dollar_20;
                        objCashRegister.Count_dollar_10 = request.Count_dollar_10;
                        objCashRegister.Count_dollar_5 = request.Count_dollar_5;
                        objCashRegister.Count_dollar_2 = request.Count_dollar_2;
                        objCashRegister.Count_dollar_1 = request.Count_dollar_1;
                        objCashRegister.Count_coin_50c = request.Count_coin_50c;
                        objCashRegister.Count_coin_25c = request.Count_coin_25c;
                        objCashRegister.Count_coin_10c = request.Count_coin_10c;
                        objCashRegister.Count_coin_5c = request.Count_coin_5c;
                        objCashRegister.Count_coin_1c = request.Count_coin_1c;
                        objCashRegister.CashDrawerPermissionUserId = request.CashDrawerPermissionUserId;
                        objCashRegister.CashSaleUserId = request.CashSaleUserId;
                        objCashRegister.IsLastSubmitted = true;
                        objEntity.CashRegister.Add(objCashRegister);
                        // Entity Framework fills the generated CRId on save, and payments are
                        // linked only once it is positive.
                        objEntity.SaveChanges();
                        if (objCashRegister.CRId > 0)
                        {
                            // When both an invoice and a receipt number are given, only that one
                            // payment is marked as submitted to this register, and the totals stay
                            // zero.
                            if(!string.IsNullOrEmpty(request.InvoiceNumber) && !string.IsNullOrEmpty(request.ReceiptNumber))
                            {
                                // Matched by order number and receipt number together; when
                                // nothing matches, no payment is changed and the count is still
                                // saved.
                                var GetPaymentDetail = objEntity.MobilePaymentDetail.Where(x => x.OrderNumber == request.InvoiceNumber && x.ReceiptNumber == request.ReceiptNumber).FirstOrDefault();
                                if(GetPaymentDetail != null)
                                {
                                    GetPaymentDetail.IsSubmittedToRegister = true;
                                    GetPaymentDetail.RegisterId = request.RegisterId;
                                    objEntity.SaveChanges();
                                }
                            }
                            else
                            {
                                // Without an invoice pair, every transaction row from
                                // usp_GetTransactionTotal for the cash-sale user under this owner
                                // is settled into the register.
                                var objInvoiceList = objEntity.usp_GetTransactionTotal(request.CashSaleUserId, request.IsSubUser, ParentUserId, true).ToList();
                                if (objInvoiceList != null && objInvoiceList.Count > 0)
                                {
                                    foreach (var objInvoiceData in objInvoiceList)
                                    {
                                        // A row counts toward the totals only if its payment
                                        // detail exists. For example, rows of cash 20 with tip 2
                                        // and one check, and cash 35.5 with two checks, give
                                        // TotalCash 55.5, TotalTipOnCard 2 and NoOfChecks 3.
                                        var GetPaymentDetail = objEntity.MobilePaymentDetail.Where(x => x.OrderNumber == objInvoiceData.OrderNumber && x.ReceiptNumber == objInvoiceData.ReceiptNumber).FirstOrDefault();
                                        if (GetPaymentDetail != null)
                                        {
                                            TotalTipOnCard += Convert.ToDouble(objInvoiceData.TotalTip);
                                            TotalCash += Convert.ToDouble(objInvoiceData.TotalCash);
                                            TotalCheck += Convert.ToDouble(objInvoiceData.TotalCheck);
                                            NoOfChecks += objInvoiceData.NoOfChecks ?? 0;
                                            GetPaymentDetail.IsSubmittedToRegister = true;
                                            GetPaymentDetail.RegisterId = request.RegisterId;
                                            // Saved per payment, so rows settled before a failure
                                            // stay marked as submitted to the register.
                                            objEntity.SaveChanges();
                                        }
                                    }
                                }
                            }
                        }
                        // One cash-in record is written for every insert, even when no payment was
                        // settled. Its CashInAmount is the counted total, its CashOutAmount is 0
                        // and its reason is the configured cash-in reason.
                        CashRegisterRecords objCashRegisterRecord = new CashRegisterRecords();
                        objCashRegisterRecord.TotalCash = TotalCash;
                        objCashRegisterRecord.TotalCheck = TotalCheck;
                        objCashRegisterRecord.TotalTipOnCard = TotalTipOnCard;
                        objCashRegisterRecord.NoOfChecks = NoOfChecks;
                        objCashRegisterRecord.OtherCashAmount = 0;
                        objCashRegisterRecord.CashInAmount = request.TotalCashCount;
                        objCashRegisterRecord.CashOutAmount = 0;
                        objCashRegisterRecord.Reason = MobileAppStaticValue.CashInReason;
                        objCashRegisterRecord.CT_UserId = request.RegisterId;
                        // A denomination is marked selected only when its count is above zero; for
                        // example 3 twenties sets the twenty flag, while 0 leaves it false.
                        objCashRegisterRecord.isSelected_dollar_100 = request.Count_dollar_100 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_50 = request.Count_dollar_50 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_20 = request.Count_dollar_20 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_10 = request.Count_dollar_10 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_5 = request.Count_dollar_5 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_2 = request.Count_dollar_2 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_dollar_1 = request.Count_dollar_1 > 0 ? true : false;
                        objCashRegisterRecord.isSelected_coin_50c = request.Count_coin_50c > 0 ? true : false;
                        objCashRegisterRecord.isSelected_coin_25c = request.Count_coin_25c > 0 ? true : false;
                        objCashRegisterRecord.isSelected_coin_10c = request.Count_coin_10c > 0 ? true : false;
                        objCashRegisterRecord.isSelected_coin_5c = request.Count_coin_5c > 0 ? true : false;
                        objCashRegisterRecord.isSelected_coin_1c = request.Count_coin_1c > 0 ? true : false;
                        // The cash-in record is marked as a current count for a newly opened
                        // register, not a past count.
                        objCashRegisterRecord.isPastCount = false;
                        objCashRegisterRecord.CreatedBy = objMerchantId.UserId;
                        objCashRegisterRecord.CreatedDate = DateTime.UtcNow;
                        objCashRegisterRecord.ModifiedDate = DateTime.UtcNow;
                        objCashRegisterRecord.isActive = true;
                        objCashRegisterRecord.isDeleted = false;
                        objCashRegisterRecord.isRegisterNew = true;
                        objCashRegisterRecord.CashDrawerPermissionUserId = request.CashDrawerPermissionUserId;
                        objCashRegisterRecord.CashSaleUserId = request.CashSaleUserId;
                        objCashRegisterRecord.ParentUserId = ParentUserId;
                        objEntity.CashRegisterRecords.Add(objCashRegisterRecord);
                        objEntity.SaveChanges();

                        response.Status = GenericHandler.GetResourceValue("Success", LanguageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        response.Message = GenericHandler.GetResourceValue("RecordSaved", LanguageCode);
                    }
                    else if (request.CRId > 0)
                    {
                        // An update is allowed only when the record belongs to the same owner; a
                        // CRId from another owner's account returns RecordNotFound.
                        var IsValidRecord = objEntity.CashRegister.Where(x => x.CRId == request.CRId && x.ParentUserId == ParentUserId).FirstOrDefault();
                        if (IsValidRecord != null)
                        {
                            IsValidRecord.RegisterId = request.RegisterId;
                            IsValidRecord.RegisterName = request.RegisterName;
                            IsValidRecord.IsMerchantDevicePin = request.IsMerchantDevicePin;
                            IsValidRecord.IsAccessToCashDrawer = request.IsAccessToCashDrawer;
                            IsValidRecord.IsAccessToCashOutIn = request.IsAccessToCashOutIn;
                            // IsDeleted is taken from the request, so this path can also
                            // soft-delete a count.
                            IsValidRecord.IsDeleted = request.IsDeleted;
                            IsValidRecord.IsSubUser = objMerchantId.IsSubUser;
                            IsValidRecord.UserId = objMerchantId.UserId ?? 0;
                            IsValidRecord.ParentUserId = ParentUserId;
                            // CreatedBy is reassigned to the current user while CreatedDate keeps
                            // its stored value.
                            IsValidRecord.CreatedBy = objMerchantId.UserId;
                            IsValidRecord.ModifiedDate = DateTime.UtcNow;
                            IsValidRecord.TotalCashCount = request.TotalCashCount;
                            IsValidRecord.TotalSubmittedCash = request.TotalSubmittedCash;
                            IsValidRecord.Count_dollar_100 = request.Count_dollar_100;
                            IsValidRecord.Count_dollar_50 = request.Count_dollar_50;
                            IsValidRecord.Count_dollar_20 = request.Count_dollar_20;
                            IsValidRecord.Count_dollar_10 = request.Count_dollar_10;
                            IsValidRecord.Count_dollar_5 = request.Count_dollar_5;
                            IsValidRecord.Count_dollar_2 = request.Count_dollar_2;
                            IsValidRecord.Count_dollar_1 = request.Count_dollar_1;
                            IsValidRecord.Count_coin_50c = request.Count_coin_50c;
                            IsValidRecord.Count_coin_25c = request.Count_coin_25c;
                            IsValidRecord.Count_coin_10c = request.Count_coin_10c;
                            IsValidRecord.Count_coin_5c = request.Count_coin_5c;
                            IsValidRecord.Count_coin_1c = request.Count_coin_1c;
                            IsValidRecord.CashDrawerPermissionUserId = request.CashDrawerPermissionUserId;
                            IsValidRecord.CashSaleUserId = request.CashSaleUserId;
                            // An edited record loses the latest-submitted flag. Payments and
                            // cash-in records are left untouched on update.
                            IsValidRecord.IsLastSubmitted = false;
                            objEntity.SaveChanges();
                            // Points the echo at the stored entity, so ResponseData shows the
                            // values as saved.
                            objCashRegister = IsValidRecord;
                            response.Status = GenericHandler.GetResourceValue("Success", LanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            response.Message = GenericHandler.GetResourceValue("RecordUpdated", LanguageCode);
                        }
                        else
                        {
                            // The echo below is then built from the default instance, so
                            // ResponseData is filled even though the status is failed.
                            response.Message = GenericHandler.GetResourceValue("RecordNotFound", LanguageCode);
                            response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    // The echo copies every stored field back in request shape, so the caller
                    // learns the generated CRId after an insert.
                    if (objCashRegister != null)
                    {
                        result.CRId = objCashRegister.CRId;
                        result.RegisterId = objCashRegister.RegisterId;
                        result.RegisterName = objCashRegister.RegisterName;
                        result.IsMerchantDevicePin = objCashRegister.IsMerchantDevicePin;
                        result.IsAccessToCashDrawer = objCashRegister.IsAccessToCashDrawer;
                        result.IsAccessToCashOutIn = objCashRegister.IsAccessToCashOutIn;
                        result.IsDeleted = objCashRegister.IsDeleted;
                        result.IsSubUser = objCashRegister.IsSubUser;
                        result.UserId = objCashRegister.UserId;
                        result.ParentUserId = objCashRegister.ParentUserId;
                        result.CreatedBy = objCashRegister.CreatedBy;
                        // Dates are turned into text with Convert.ToString, so their format
                        // follows the server's current culture.
                        result.CreatedDate = Convert.ToString(objCashRegister.CreatedDate);
                        result.ModifiedDate = Convert.ToString(objCashRegister.ModifiedDate);
                        result.TotalCashCount = objCashRegister.TotalCashCount;
                        result.TotalSubmittedCash = objCashRegister.TotalSubmittedCash;
                        result.Count_dollar_100 = objCashRegister.Count_dollar_100;
                        result.Count_dollar_50 = objCashRegister.Count_dollar_50;
                        result.Count_dollar_20 = objCashRegister.Count_dollar_20;
                        result.Count_dollar_10 = objCashRegister.Count_dollar_10;
                        result.Count_dollar_5 = objCashRegister.Count_dollar_5;
                        result.Count_dollar_2 = objCashRegister.Count_dollar_2;
                        result.Count_dollar_1 = objCashRegister.Count_dollar_1;
                        result.Count_coin_50c = objCashRegister.Count_coin_50c;
                        result.Count_coin_25c = objCashRegister.Count_coin_25c;
                        result.Count_coin_10c = objCashRegister.Count_coin_10c;
                        result.Count_coin_5c = objCashRegister.Count_coin_5c;
                        result.Count_coin_1c = objCashRegister.Count_coin_1c;
                        result.CashDrawerPermissionUserId = objCashRegister.CashDrawerPermissionUserId;
                        result.CashSaleUserId = objCashRegister.CashSaleUserId;
                        result.IsLastSubmitted = objCashRegister.IsLastSubmitted;
                        response.ResponseData = result;
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("RecordNotFound", LanguageCode);
                        response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception is reported as RecordNotFound. Changes committed by earlier
                // SaveChanges calls are not rolled back, since each save commits on its own.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("RecordNotFound", LanguageCode);
                response.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return response;
        }
        #endregion

        #endregion
    }
}
