/*
 * Reads and writes cash-register data for a merchant account through the MobileApp_Entities
 * context. Both methods first resolve the caller with usp_MultipleMobileMerchantIdByEmailId, pick
 * the resource language for response messages, and map a subuser to its parent's id so every
 * lookup is scoped to the owning account. GetRegister turns the owner's undeleted AddRegister rows
 * into CTRegisterResponse items. RecordCashInCashOut checks that the register belongs to the
 * owner, then inserts a CashRegisterRecords row when CashRecordId is 0 or updates the matching row
 * when it is positive, and returns the saved row as a CashRecordRequest. Exceptions are logged and
 * turned into a failed response with a localized message instead of being rethrown.
 */
using MobileApp.Model;
using MobileApp.Model.CashTrackingModel;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using static MobileApp.Utility.EnumUtility;
namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        /// <summary> 
        /// Gets the active registers of the logged in user (or of its parent user for a subuser) from db and returns data to business layer.  
        /// </summary>
        /// <param name="registerRequest"></param>
        /// <returns> RegisterListResponse, that named as registerListResponse.</returns>
        public RegisterListResponse GetRegister(AddRegisterRequest registerRequest)
        {
            // The response object is returned on every path; each branch fills its Status,
            // StatusCode and Message.
            RegisterListResponse registerListResponse = new RegisterListResponse();
            List<CTRegisterResponse> lstRegisterDetails = new List<CTRegisterResponse>();
            int userId = 0;
            // Default resource file for messages until the user's own language is looked up; the
            // catch block also uses it if the exception comes before that lookup.
            string currentResourceFile = "US";

            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    // Resolves the login name plus ParentUserId to a login row; if the procedure
                    // returns several rows, FirstOrDefault takes the first one.
                    var multipleLogin = db.usp_MultipleMobileMerchantIdByEmailId(registerRequest.LoggedInUserName, registerRequest.ParentUserId).FirstOrDefault();
                    //Getting Language name like US, Fr
                    if (!Object.Equals(multipleLogin, null))
                    {
                        // The language lookup gets the login's own UserId together with its
                        // subuser flag, so a subuser's messages follow that subuser's setting.
                        currentResourceFile = objDLDetails.GetUserLanguage(Convert.ToInt32(multipleLogin.UserId), Convert.ToBoolean(multipleLogin.IsSubUser));
                    }

                    //If user is subuser then get parentuserId else userId.
                    if (multipleLogin.IsSubUser == true)
                    {
                        // A subuser works on its parent's registers. For example, a subuser with
                        // UserId 42 and Parent_UserId 7 gets userId 7, so only registers whose
                        // ParentUserId is 7 are listed.
                        userId = Convert.ToInt32(multipleLogin.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(multipleLogin.UserId);
                    }
                    // Filters on owner and IsDeleted only; IsActive is not part of the filter, so
                    // inactive registers are returned with their IsActive flag copied into the
                    // response.
                    var lstRegister = db.AddRegister.Where(x => x.ParentUserId == userId && x.IsDeleted == false).ToList();
                    if (lstRegister != null)
                    {
                        foreach (var item in lstRegister)
                        {
                            // Register name and id come from the CT_UserName and CT_UserId
                            // columns, and dates are converted to strings. UserName is looked up
                            // through getEmployeeNameById with the same open context, once per
                            // register in the loop.
                            CTRegisterResponse registerResponse = new CTRegisterResponse()
                            {
                                MerchantId = item.MerchantId,
                                DeviceName = item.DeviceName,
                                MacAddress = item.MacAddress,
                                TotalCash = item.TotalCash,
                                RegisterName = item.CT_UserName,
                                CreatedBy = Convert.ToInt32(item.CreatedBy),
                                CreatedDate = Convert.ToString(item.CreatedDate),
                                ModifiedBy = item.ModifiedBy,
                                ModifiedDate = Convert.ToString(item.ModifiedDate),
                                ParentUserId = Convert.ToInt32(item.ParentUserId),
                                RegisterId = item.CT_UserId,
                                IsActive = item.IsActive,
                                IsDeleted = item.IsDeleted,
                                UserId = item.UserId,
                                AssignTo = item.AssignTo,
                                RoleId = item.RoleId,
                                RoleName = item.RoleName,
                                UserName = objDLDetails.getEmployeeNameById(db, Convert.ToInt32(item.UserId), true),
                                isEmployeeAllowedToCashDrawer = item.isEmployeeAllowedToCashDrawer,
                                isEmployeeAllowedToCashInOut = item.isEmployeeAllowedToCashInOut
                            };
                            lstRegisterDetails.Add(registerResponse);
                        }
                        // A register list with no rows still produces a success response, with an
                        // empty ResponseData list.
                        registerListResponse.ResponseData = lstRegisterDetails;
                        registerListResponse.Status = GenericHandler.GetResourceValue("Success", currentResourceFile);
                        registerListResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        registerListResponse.Message = GenericHandler.GetResourceValue("Success", currentResourceFile);
                    }
                    else
                    {
                        registerListResponse.Message = GenericHandler.GetResourceValue("RegisterNotFound", currentResourceFile); ;
                        registerListResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                        registerListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failure in the per-row name lookup, is logged and
                // reported as InvalidRegister, whatever its cause.
                ErrorLogging.LogError(ex);
                registerListResponse.Message = GenericHandler.GetResourceValue("InvalidRegister", currentResourceFile);
                registerListResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                registerListResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return registerListResponse;
        }

        //Record CashIn and CashOut
        public CashRecordResponse RecordCashInCashOut(CashRecordRequest recordRequest)
        {
            CashRecordResponse recordResponse = new CashRecordResponse();
            // Filled only after a successful save, as an echo of the stored record returned in
            // ResponseData.
            CashRecordRequest req = new CashRecordRequest();
            // This holds the new entity on insert; on update it is replaced by the loaded entity,
            // so the echo block reads whichever row was saved.
            var cashRegisterRecords = new CashRegisterRecords();
            string currentResourceFile = "US";
            int userId = 0;
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var multipleLogin = db.usp_MultipleMobileMerchantIdByEmailId(recordRequest.LoggedInUserName, recordRequest.ParentUserId).FirstOrDefault();
                    //Getting Language name like US, Fr
                    if (!Object.Equals(multipleLogin, null))
                    {
                        currentResourceFile = objDLDetails.GetUserLanguage(Convert.ToInt32(multipleLogin.UserId), Convert.ToBoolean(multipleLogin.IsSubUser));
                    }
                    //If user is subuser then get parentuserId else userId.
                    if (multipleLogin.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(multipleLogin.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(multipleLogin.UserId);
                    }
                    // Ownership guard that runs before any write. A RegisterId of 0, or a register
                    // whose ParentUserId is not the resolved owner, fails here. This check does
                    // not filter on IsDeleted, so an owned but deleted register still passes.
                    if (recordRequest.RegisterId == 0 || !db.AddRegister.Any(x => x.CT_UserId == recordRequest.RegisterId && x.ParentUserId == userId))
                    {
                        recordResponse.Message = GenericHandler.GetResourceValue("InvalidRegister", currentResourceFile);
                        recordResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                        recordResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return recordResponse;
                    }
                    // CashRecordId selects the action: 0 inserts a new record and a positive id
                    // updates an existing one. A negative id matches neither branch and writes
                    // nothing.
                    if (recordRequest.CashRecordId == 0)
                    {
                        //Check Cash ins total before using Cash out
                        if (recordRequest.CashOutAmount > 0)
                        {
                            // Sums only active, undeleted cash-ins for this register. The Sum is
                            // nullable and GetValueOrDefault turns "no rows" into 0, so a register
                            // with no cash-in history rejects any cash-out with CashOutNotAllow.
                            // The check only requires a positive total. For example, a total
                            // cash-in of 10 still allows a cash-out of 50.
                            var totalCashIn = db.CashRegisterRecords.Where(x => x.CT_UserId == recordRequest.RegisterId && x.isActive == true && x.isDeleted == false).Sum(x => x.CashInAmount);
                            if (totalCashIn.GetValueOrDefault() <= 0)
                            {
                                recordResponse.Message = GenericHandler.GetResourceValue("CashOutNotAllow", currentResourceFile);
                                recordResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                                recordResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return recordResponse;
                            }
                        }
                        // IsCashOut is derived from the amounts. If both amounts are positive, the
                        // cash-out assignment runs second and wins, giving true. If neither is
                        // positive, IsCashOut keeps the entity's default.
                        if (recordRequest.CashInAmount > 0)
                        {
                            cashRegisterRecords.IsCashOut = false;
                        }
                        if (recordRequest.CashOutAmount > 0)
                        {
                            cashRegisterRecords.IsCashOut = true;
                        }
                        cashRegisterRecords.OtherCashAmount = recordRequest.OtherCashAmount;
                        cashRegisterRecords.CashInAmount = recordRequest.CashInAmount;
                        cashRegisterRecords.CashOutAmount = recordRequest.CashOutAmount;
                        // The CashBy suffix is appended to the request's Reason on every save, on
                        // both the insert and the update path.
                        cashRegisterRecords.Reason = recordRequest.Reason + MobileAppStaticValue.CashBy;
                        cashRegisterRecords.CT_UserId = recordRequest.RegisterId;
                        cashRegisterRecords.isSelected_dollar_100 = recordRequest.isSelected_dollar_100;
                        cashRegisterRecords.isSelected_dollar_50 = recordRequest.isSelected_dollar_50;
                        cashRegisterRecords.isSelected_dollar_20 = recordRequest.isSelected_dollar_20;
                        cashRegisterRecords.isSelected_dollar_10 = recordRequest.isSelected_dollar_10;
                        cashRegisterRecords.isSelected_dollar_5 = recordRequest.isSelected_dollar_5;
                        cashRegisterRecords.isSelected_dollar_2 = recordRequest.isSelected_dollar_2;
                        cashRegisterRecords.isSelected_dollar_1 = recordRequest.isSelected_dollar_1;
                        cashRegisterRecords.isSelected_coin_50c = recordRequest.isSelected_coin_50c;
                        cashRegisterRecords.isSelected_coin_25c = recordRequest.isSelected_coin_25c;
                        cashRegisterRecords.isSelected_coin_10c = recordRequest.isSelected_coin_10c;
                        cashRegisterRecords.isSelected_coin_5c = recordRequest.isSelected_coin_5c;
                        cashRegisterRecords.isSelected_coin_1c = recordRequest.isSelected_coin_1c;
                        cashRegisterRecords.isPastCount = recordRequest.isPastCount;
                        // CreatedBy is the login's own UserId, which for a subuser is the subuser
                        // itself. ParentUserId below is the resolved owner.
                        cashRegisterRecords.CreatedBy = multipleLogin.UserId;
                        // Timestamps are stored in UTC; an insert sets CreatedDate and
                        // ModifiedDate to the same moment.
                        cashRegisterRecords.CreatedDate = DateTime.UtcNow;
                        cashRegisterRecords.ModifiedDate = DateTime.UtcNow;
                        cashRegisterRecords.isActive = true;
                        cashRegisterRecords.isDeleted = false;
                        cashRegisterRecords.isRegisterNew = false;
                        cashRegisterRecords.CashDrawerPermissionUserId = recordRequest.CashDrawerPermissionUserId;
                        cashRegisterRecords.CashSaleUserId = recordRequest.CashSaleUserId;
                        cashRegisterRecords.ParentUserId = userId;
                        db.CashRegisterRecords.Add(cashRegisterRecords);
                        // The echo block reads CashRecordId from this same entity after the save,
                        // so that id reflects the row as stored.
                        db.SaveChanges();
                        recordResponse.Status = GenericHandler.GetResourceValue("Success", currentResourceFile);
                        recordResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        recordResponse.Message = GenericHandler.GetResourceValue("RecordSaved", currentResourceFile);
                    }
                    else if (recordRequest.CashRecordId > 0)
                    {
                        // An update only finds records owned by the resolved userId. If no such
                        // record exists, this branch sets no status or message of its own.
                        var cashRecord = db.CashRegisterRecords.Where(x => x.CashRecordId == recordRequest.CashRecordId && x.ParentUserId == userId).FirstOrDefault();
                        if (cashRecord != null)
                        {
                            if (recordRequest.CashInAmount > 0)
                            {
                                // The same amount-based rule as the insert path decides IsCashOut.
                                // Cash-outs on the update path skip the cash-in total check.
                                cashRecord.IsCashOut = false;
                            }
                            if (recordRequest.CashOutAmount > 0)
                            {
                                cashRecord.IsCashOut = true;
                            }
                            cashRecord.OtherCashAmount = recordRequest.OtherCashAmount;
                            cashRecord.CashInAmount = recordRequest.CashInAmount;
                            cashRecord.CashOutAmount = recordRequest.CashOutAmount;
                            // Reason is rebuilt from the request plus the CashBy suffix rather
                            // than kept from the stored record.
                            cashRecord.Reason = recordRequest.Reason + MobileAppStaticValue.CashBy;
                            cashRecord.CT_UserId = recordRequest.RegisterId;
                            cashRecord.isSelected_dollar_100 = recordRequest.isSelected_dollar_100;
                            cashRecord.isSelected_dollar_50 = recordRequest.isSelected_dollar_50;
                            cashRecord.isSelected_dollar_20 = recordRequest.isSelected_dollar_20;
                            cashRecord.isSelected_dollar_10 = recordRequest.isSelected_dollar_10;
                            cashRecord.isSelected_dollar_5 = recordRequest.isSelected_dollar_5;
                            cashRecord.isSelected_dollar_2 = recordRequest.isSelected_dollar_2;
                            cashRecord.isSelected_dollar_1 = recordRequest.isSelected_dollar_1;
                            cashRecord.isSelected_coin_50c = recordRequest.isSelected_coin_50c;
                            cashRecord.isSelected_coin_25c = recordRequest.isSelected_coin_25c;
                            cashRecord.isSelected_coin_10c = recordRequest.isSelected_coin_10c;
                            cashRecord.isSelected_coin_5c = recordRequest.isSelected_coin_5c;
                            cashRecord.isSelected_coin_1c = recordRequest.isSelected_coin_1c;
                            cashRecord.isPastCount = recordRequest.isPastCount;
                            // On update, CreatedBy is reassigned to the current login and
                            // CreatedDate is left untouched; only ModifiedDate is refreshed.
                            cashRecord.CreatedBy = multipleLogin.UserId;
                            cashRecord.ModifiedDate = DateTime.UtcNow;
                            // An update also forces isActive true and isDeleted false, so editing
                            // a record reactivates it.
                            cashRecord.isActive = true;
                            cashRecord.isDeleted = false;
                            cashRecord.isRegisterNew = false;
                            cashRecord.CashDrawerPermissionUserId = recordRequest.CashDrawerPermissionUserId;
                            cashRecord.CashSaleUserId = recordRequest.CashSaleUserId;
                            cashRecord.ParentUserId = userId;
                            // The context tracks the loaded entity, so SaveChanges writes these
                            // property changes without an explicit Add or Attach.
                            db.SaveChanges();
                            // Points the shared variable at the updated entity so the echo block
                            // below reads the same fields as on the insert path.
                            cashRegisterRecords = cashRecord;
                            recordResponse.Status = GenericHandler.GetResourceValue("Success", currentResourceFile);
                            recordResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            recordResponse.Message = GenericHandler.GetResourceValue("RecordUpdated", currentResourceFile);
                        }
                    }
                    // Builds the echo only when a branch above marked success. The request's
                    // fields are not sent back; each value comes from the stored entity.
                    if (recordResponse.StatusCode == MobileAppStaticValue.statusCodeSuccess)
                    {
                        req.CashRecordId = cashRegisterRecords.CashRecordId;
                        req.CashInAmount = cashRegisterRecords.CashInAmount;
                        req.CashOutAmount = cashRegisterRecords.CashOutAmount;
                        req.OtherCashAmount = cashRegisterRecords.OtherCashAmount;
                        req.Reason = cashRegisterRecords.Reason;
                        req.isSelected_dollar_100 = cashRegisterRecords.isSelected_dollar_100;
                        req.isSelected_dollar_50 = cashRegisterRecords.isSelected_dollar_50;
                        req.isSelected_dollar_20 = cashRegisterRecords.isSelected_dollar_20;
                        req.isSelected_dollar_10 = cashRegisterRecords.isSelected_dollar_10;
                        req.isSelected_dollar_5 = cashRegisterRecords.isSelected_dollar_5;
                        req.isSelected_dollar_2 = cashRegisterRecords.isSelected_dollar_2;
                        req.isSelected_dollar_1 = cashRegisterRecords.isSelected_dollar_1;
                        req.isSelected_coin_50c = cashRegisterRecords.isSelected_coin_50c;
                        req.isSelected_coin_25c = cashRegisterRecords.isSelected_coin_25c;
                        req.isSelected_coin_10c = cashRegisterRecords.isSelected_coin_10c;
                        req.isSelected_coin_5c = cashRegisterRecords.isSelected_coin_5c;
                        req.isSelected_coin_1c = cashRegisterRecords.isSelected_coin_1c;
                        req.isPastCount = cashRegisterRecords.isPastCount;
                        // CreatedBy and the dates are converted from the entity's types to the int
                        // and string fields of CashRecordRequest.
                        req.CreatedBy = Convert.ToInt32(cashRegisterRecords.CreatedBy);
                        req.CreatedDate = Convert.ToString(cashRegisterRecords.CreatedDate);
                        req.ModifiedDate = Convert.ToString(cashRegisterRecords.ModifiedDate);
                        // ParentUserId is first taken from the request and then overwritten
                        // further down by the record's ParentUserId, so the response carries the
                        // resolved owner id. For a subuser, that is the parent's id.
                        req.ParentUserId = Convert.ToInt32(recordRequest.ParentUserId);
                        req.RegisterId = cashRegisterRecords.CT_UserId;
                        req.isActive = cashRegisterRecords.isActive;
                        req.isDeleted = cashRegisterRecords.isDeleted;
                        req.isRegisterNew = cashRegisterRecords.isRegisterNew;
                        req.CashDrawerPermissionUserId = cashRegisterRecords.CashDrawerPermissionUserId;
                        req.CashSaleUserId = cashRegisterRecords.CashSaleUserId;
                        req.ParentUserId = cashRegisterRecords.ParentUserId;
                        recordResponse.ResponseData = req;
                    }
                    else
                    {
                        // Reached when neither branch produced success, such as an update whose
                        // record was not found for this owner. It is reported as InvalidRegister.
                        recordResponse.Message = GenericHandler.GetResourceValue("InvalidRegister", currentResourceFile);
                        recordResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                        recordResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // As in GetRegister, every exception maps to the same InvalidRegister failure
                // after logging, including a failed SaveChanges.
                recordResponse.Message = GenericHandler.GetResourceValue("InvalidRegister", currentResourceFile);
                recordResponse.Status = GenericHandler.GetResourceValue("Failed", currentResourceFile);
                recordResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return recordResponse;
        }
    }
}
