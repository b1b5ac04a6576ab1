/*
 * Serves cash-drawer data for the mobile app's cash tracking: it reads recent cash-count
 * snapshots, soft-deletes a register, and saves or updates a final cash count with its checks. All
 * three methods start the same way. Each runs usp_MultipleMobileMerchantIdByEmailId with the login
 * name and parent id, takes the first row, and picks the user's language for localized messages.
 * It then scopes the data to the merchant account, which is the parent id for sub-users and the
 * user's own id otherwise. Each method opens its own MobileApp_Entities context, so no database
 * state carries between calls. Every exception is logged through ErrorLogging and returned as a
 * localized Failed response instead of being rethrown.
 */
using MobileApp.Model;
using MobileApp.Model.CashTrackingModel;
using MobileApp.RestService.CashTrackingRS;
using MobileApp.Utility;
using System;
using System.Data;
using System.Linq;
using System.Web;

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        /// <summary>
        /// Returns the non-deleted CashRegister rows of the caller's merchant account that were
        /// modified on or after a start point, mapped into AddCashRegisterRequest objects that
        /// carry every denomination count. The start point is FilterDate when one is given,
        /// otherwise midnight UTC of the current day. An empty result yields RecordNotFound with
        /// Failed status, not an empty success.
        /// </summary>
        public GetCashRegisterResponse GetCurrentCashCountDetails(AddCashRegisterRequest request)
        {
            GetCashRegisterResponse objResult = new GetCashRegisterResponse();
            // Fallback language for all messages until the user's own language is known, including
            // the messages the catch block writes.
            string language = "US";
            int userId = 0;
            try
            {
                using (var entity = new MobileApp_Entities())
                {
                    // The stored procedure receives both the login name and ParentUserId, and only
                    // its first row is used.
                    var objuser = entity.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objuser, null))
                    {
                        // When the lookup returns no row, language stays at the fallback.
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(objuser.UserId), Convert.ToBoolean(objuser.IsSubUser));
                    }
                    // Sub-user activity is filtered by the parent id, so a sub-user sees every
                    // register row of that merchant, not only its own.
                    if (objuser.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(objuser.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(objuser.UserId);
                    }
                    // Stays at DateTime.MinValue when no FilterDate is given; that branch uses
                    // todayStart instead.
                    DateTime dateStart = new DateTime();
                    if (!string.IsNullOrEmpty(request.FilterDate))
                    {
                        // Convert.ToDateTime parses with the current thread culture. Text it
                        // cannot parse throws FormatException, which the catch below turns into a
                        // Failed response.
                        dateStart = Convert.ToDateTime(request.FilterDate);
                    }
                    if (!string.IsNullOrEmpty(request.FilterDate))
                    {
                        // The lower bound on ModifiedDate is inclusive and there is no upper
                        // bound. A FilterDate one week back returns every change from that moment
                        // up to now, not just the changes on that day.
                        var registerData = entity.CashRegister.Where(x => x.ModifiedDate >= dateStart && x.ParentUserId == userId && x.IsDeleted == false).ToList();
                        if (registerData != null && registerData.Count > 0)
                        {
                            // Dates are turned into text with Convert.ToString, so their format
                            // follows the server's current culture.
                            var response = registerData.Select(x => new AddCashRegisterRequest()
                            {
                                RegisterId = x.RegisterId,
                                RegisterName = x.RegisterName,
                                IsMerchantDevicePin = x.IsMerchantDevicePin,
                                IsAccessToCashDrawer = x.IsAccessToCashDrawer,
                                IsAccessToCashOutIn = x.IsAccessToCashOutIn,
                                IsDeleted = x.IsDeleted,
                                IsSubUser = x.IsSubUser,
                                UserId = x.UserId,
                                ParentUserId = x.ParentUserId,
                                CashDrawerPermissionUserId = x.CashDrawerPermissionUserId,
                                CashSaleUserId = x.CashSaleUserId,
                                CreatedBy = x.CreatedBy,
                                CreatedDate = Convert.ToString(x.CreatedDate),
                                ModifiedDate = Convert.ToString(x.ModifiedDate),
                                TotalCashCount = x.TotalCashCount,
                                TotalSubmittedCash = x.TotalSubmittedCash,
                                Count_dollar_100 = x.Count_dollar_100,
                                Count_dollar_50 = x.Count_dollar_50,
                                Count_dollar_20 = x.Count_dollar_20,
                                Count_dollar_10 = x.Count_dollar_10,
                                Count_dollar_5 = x.Count_dollar_5,
                                Count_dollar_2 = x.Count_dollar_2,
                                Count_dollar_1 = x.Count_dollar_1,
                                Count_coin_50c = x.Count_coin_50c,
                                Count_coin_25c = x.Count_coin_25c,
                                Count_coin_10c = x.Count_coin_10c,
                                Count_coin_5c = x.Count_coin_5c,
                                Count_coin_1c = x.Count_coin_1c,
                                IsLastSubmitted = x.IsLastSubmitted
                            });
                            if (response != null)
                            {
                                objResult.ResponseData = response.ToList();
                            }
                            objResult.Status = GenericHandler.GetResourceValue("Success", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            objResult.Message = GenericHandler.GetResourceValue("Success", language);
                        }
                        else
                        {
                            // When no rows match, the response carries the same Message, Status
                            // and StatusCode as the catch block, so a caller cannot tell an empty
                            // range from a thrown error.
                            objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                            objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // The default window follows the UTC calendar day. A call at 15:00 UTC
                        // includes rows modified from 00:00 UTC of that day onward.
                        DateTime todayStart = DateTime.UtcNow.Date;
                        // Same filter as the FilterDate branch apart from the start point. The two
                        // field mappings must be kept in step when fields are added.
                        var registerData = entity.CashRegister.Where(x => x.ParentUserId == userId && x.ModifiedDate >= todayStart && x.IsDeleted == false).ToList();
                        if (registerData != null && registerData.Count > 0)
                        {
                            // The mapping repeats the one above field for field, so both branches
                            // return the same shape.
                            var response = registerData.Select(x => new AddCashRegisterRequest()
                            {
                                RegisterId = x.RegisterId,
                                RegisterName = x.RegisterName,
                                IsMerchantDevicePin = x.IsMerchantDevicePin,
                                IsAccessToCashDrawer = x.IsAccessToCashDrawer,
                                IsAccessToCashOutIn = x.IsAccessToCashOutIn,
                                IsDeleted = x.IsDeleted,
                                IsSubUser = x.IsSubUser,
                                UserId = x.UserId,
                                ParentUserId = x.ParentUserId,
                                CashDrawerPermissionUserId = x.CashDrawerPermissionUserId,
                                CashSaleUserId = x.CashSaleUserId,
                                CreatedBy = x.CreatedBy,
                                CreatedDate = Convert.ToString(x.CreatedDate),
                                ModifiedDate = Convert.ToString(x.ModifiedDate),
                                TotalCashCount = x.TotalCashCount,
                                TotalSubmittedCash = x.TotalSubmittedCash,
                                Count_dollar_100 = x.Count_dollar_100,
                                Count_dollar_50 = x.Count_dollar_50,
                                Count_dollar_20 = x.Count_dollar_20,
                                Count_dollar_10 = x.Count_dollar_10,
                                Count_dollar_5 = x.Count_dollar_5,
                                Count_dollar_2 = x.Count_dollar_2,
                                Count_dollar_1 = x.Count_dollar_1,
                                Count_coin_50c = x.Count_coin_50c,
                                Count_coin_25c = x.Count_coin_25c,
                                Count_coin_10c = x.Count_coin_10c,
                                Count_coin_5c = x.Count_coin_5c,
                                Count_coin_1c = x.Count_coin_1c,
                                IsLastSubmitted = x.IsLastSubmitted
                            });
                            if (response != null)
                            {
                                objResult.ResponseData = response.ToList();
                            }
                            objResult.Status = GenericHandler.GetResourceValue("Success", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            objResult.Message = GenericHandler.GetResourceValue("Success", language);
                        }
                        else
                        {
                            objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                            objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged before the response is built, so its details are kept;
                // the caller only sees a localized failure.
                ErrorLogging.LogError(ex);
                objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return objResult;
        }
        /// <summary>
        /// Soft-deletes the register whose CT_UserId equals the request's RegisterId, as long as it
        /// belongs to the caller's merchant account. The row is kept and flagged IsActive false and
        /// IsDeleted true. A RegisterId of 0 returns RegisterNotFound without touching the register
        /// table. A negative id matches neither branch, so the response comes back without Status,
        /// StatusCode or Message set here.
        /// </summary>
        public AddRegisterResponse DeleteRegister(AddRegisterRequest registerRequest)
        {
            AddRegisterResponse objResult = new AddRegisterResponse();
            CTRegisterResponse objCTRegisterResponse = new CTRegisterResponse();
            var objRegister = new AddRegister();
            string language = "US";
            string SetAPI = string.Empty;
            int userId = 0;
            try
            {
                using (var entity = new MobileApp_Entities())
                {
                    // User resolution works as in the other methods: the first row of the
                    // procedure supplies the language, and the account id is set below.
                    var objuser = entity.usp_MultipleMobileMerchantIdByEmailId(registerRequest.LoggedInUserName, registerRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objuser, null))
                    {
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(objuser.UserId), Convert.ToBoolean(objuser.IsSubUser));
                    }
                    // The parent id for sub-users is the id that ownership is checked against in
                    // the register lookup.
                    if (objuser.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(objuser.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(objuser.UserId);
                    }
                    var distributorDetails = entity.User.Where(x => x.UserId == userId).FirstOrDefault();
                    string distributorId = distributorDetails.CreditTerminalID;
                    if (registerRequest.RegisterId == 0)
                    {
                        objResult.Message = GenericHandler.GetResourceValue("RegisterNotFound", language);
                        objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                        objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                    else if (registerRequest.RegisterId > 0)
                    {
                        // The match is on CT_UserId, not on a RegisterId column. It also requires
                        // ParentUserId to equal the resolved account, so a register of another
                        // merchant is reported as RegisterNotFound.
                        AddRegister registerData = entity.AddRegister.Where(x => x.CT_UserId == registerRequest.RegisterId && x.ParentUserId == userId).FirstOrDefault();
                        if (registerData != null)
                        {
                            // ModifiedBy records the acting user, which is the sub-user when one
                            // is logged in, while the ownership check above used the account id.
                            registerData.ModifiedBy = objuser.UserId;
                            registerData.ModifiedDate = DateTime.UtcNow;
                            registerData.IsActive = false;
                            registerData.IsDeleted = true;
                            // One SaveChanges writes the flag and audit changes together.
                            entity.SaveChanges();
                            objResult.Status = GenericHandler.GetResourceValue("Success", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            objResult.Message = GenericHandler.GetResourceValue("RegisterDeleted", language);
                        }
                        else
                        {
                            objResult.Message = GenericHandler.GetResourceValue("RegisterNotFound", language);
                            objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including lookup or save errors, is reported as
                // InvalidRegister, while the other two methods use RecordNotFound.
                ErrorLogging.LogError(ex);
                objResult.Message = GenericHandler.GetResourceValue("InvalidRegister", language);
                objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return objResult;
        }

        /// <summary>
        /// Saves a final cash count for a register. With CashCountId 0 it inserts a new
        /// FinalCashRegister, stores one CheckDetail per supplied check, and then links the
        /// register's open CashRegisterRecords to the new count and deactivates them. With
        /// CashCountId above 0 it overwrites the fields of an existing row found by ID. In both
        /// cases the stored row is echoed back in ResponseData as a FinalCashCountRequest.
        /// </summary>
        public FinalCashCountResponse AddFinalCashCountDetail(FinalCashCountRequest request)
        {
            FinalCashCountResponse objResult = new FinalCashCountResponse();
            FinalCashCountRequest addFinalCashCountRequest = new FinalCashCountRequest();
            FinalCashRegister cashRegisterRecord = new FinalCashRegister();
            string language = "US";
            int userId = 0;
            try
            {
                using (var entity = new MobileApp_Entities())
                {
                    var objuser = entity.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objuser, null))
                    {
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(objuser.UserId), Convert.ToBoolean(objuser.IsSubUser));
                    }
                    if (objuser.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(objuser.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(objuser.UserId);
                    }
                    // Zero means a new count; a positive value names an existing
                    // FinalCashRegister.
                    if (request.CashCountId == 0)
                    {
                        cashRegisterRecord.IsDeleted = false;
                        cashRegisterRecord.IsActive = true;
                        // UserId is the acting user and ParentUserId is the merchant account. A
                        // missing UserId becomes 0 and a missing IsSubUser becomes false.
                        cashRegisterRecord.UserId = objuser.UserId ?? 0;
                        cashRegisterRecord.ParentUserId = userId;
                        cashRegisterRecord.IsSubUser = objuser.IsSubUser ?? false;
                        cashRegisterRecord.CreatedDateTime = DateTime.UtcNow;
                        cashRegisterRecord.RegisterId = request.RegisterId;
                        cashRegisterRecord.TotalCheckAmount = Convert.ToDouble(request.TotalCheckAmount);
                        cashRegisterRecord.TotalCashInAmount = Convert.ToDouble(request.TotalCashInAmount);
                        cashRegisterRecord.TotalCashOutAmount = Convert.ToDouble(request.TotalCashOutAmount);
                        cashRegisterRecord.TotalCashSale = Convert.ToDouble(request.TotalCashSale);
                        cashRegisterRecord.TotalTipOnCard = Convert.ToDouble(request.TotalTipOnCard);
                        cashRegisterRecord.TotalCashAmount = Convert.ToDouble(request.TotalCashAmount);
                        cashRegisterRecord.TotalAmount = Convert.ToDouble(request.TotalAmount);
                        cashRegisterRecord.ExtraCashAmount = Convert.ToDouble(request.ExtraCashAmount);
                        // IsCountWithDenomination and the note and coin counts are stored as sent.
                        // Nothing here checks that the counts add up to TotalCashAmount.
                        cashRegisterRecord.IsCountWithDenomination = request.IsCountWithDenomination;
                        cashRegisterRecord.Count_dollar_100 = request.Count_dollar_100;
                        cashRegisterRecord.Count_dollar_50 = request.Count_dollar_50;
                        cashRegisterRecord.Count_dollar_20 = request.Count_dollar_20;
                        cashRegisterRecord.Count_dollar_10 = request.Count_dollar_10;
                        cashRegisterRecord.Count_dollar_5 = request.Count_dollar_5;
                        cashRegisterRecord.Count_dollar_2 = request.Count_dollar_2;
                        cashRegisterRecord.Count_dollar_1 = request.Count_dollar_1;
                        cashRegisterRecord.Count_coin_50c = request.Count_coin_50c;
                        cashRegisterRecord.Count_coin_25c = request.Count_coin_25c;
                        cashRegisterRecord.Count_coin_10c = request.Count_coin_10c;
                        cashRegisterRecord.Count_coin_5c = request.Count_coin_5c;
                        cashRegisterRecord.Count_coin_1c = request.Count_coin_1c;
                        // Calling SaveChanges right after Add makes the database assign the
                        // record's ID. The check rows and register records below need that ID as
                        // their link.
                        entity.FinalCashRegister.Add(cashRegisterRecord);
                        entity.SaveChanges();
                        // A null or empty Checks list skips the check rows entirely.
                        if (request.Checks != null && request.Checks.Count>0)
                        {
                            foreach (var check in request.Checks)
                            {
                                CheckDetail objcheck = new CheckDetail();
                                objcheck.CheckNumber = check.CheckNumber;
                                // CheckAmount is parsed the same way as the totals. Each
                                // SaveChanges commits on its own, so an exception partway through
                                // leaves the count and the earlier checks stored.
                                objcheck.CheckAmount = Convert.ToDouble(check.CheckAmount);
                                objcheck.CashCountId = cashRegisterRecord.ID;
                                entity.CheckDetail.Add(objcheck);
                                entity.SaveChanges();
                            }
                        }
                        // Selects the active, non-deleted CashRegisterRecords whose CT_UserId
                        // equals the request's RegisterId. These are the entries this final count
                        // closes.
                        var cashRegisterRecordList = entity.CashRegisterRecords.Where(x => x.CT_UserId == request.RegisterId && x.isDeleted == false && x.isActive == true).ToList();
                        if (cashRegisterRecordList != null)
                        {
                            foreach (var item in cashRegisterRecordList)
                            {
                                // Linking each record to the new ID and setting isActive to false
                                // drops it from the next count's query. On this path, that means
                                // each record is closed by at most one final count.
                                item.FinalCashRegisterId = cashRegisterRecord.ID;
                                item.isActive = false;
                                entity.SaveChanges();
                            }
                        }
                        objResult.Status = GenericHandler.GetResourceValue("Success", language);
                        objResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        objResult.Message = GenericHandler.GetResourceValue("RecordSaved", language);
                    }
                    else if (request.CashCountId > 0)
                    {
                        // The row is found by ID alone and is then overwritten with the request
                        // values and the current user and account.
                        var cashRegisterRecordDetail = entity.FinalCashRegister.Where(x => x.ID == request.CashCountId).FirstOrDefault();
                        if (cashRegisterRecordDetail != null)
                        {
                            cashRegisterRecordDetail.IsDeleted = false;
                            cashRegisterRecordDetail.IsActive = true;
                            cashRegisterRecordDetail.UserId = objuser.UserId ?? 0;
                            cashRegisterRecordDetail.ParentUserId = userId;
                            cashRegisterRecordDetail.IsSubUser = objuser.IsSubUser ?? false;
                            // CreatedDateTime is reset to the current time on update, so the row
                            // shows its latest save rather than its first. Checks in the request
                            // and the register's open records are not touched on this path.
                            cashRegisterRecordDetail.CreatedDateTime = DateTime.UtcNow;
                            cashRegisterRecordDetail.RegisterId = request.RegisterId;
                            cashRegisterRecordDetail.TotalCheckAmount = Convert.ToDouble(request.TotalCheckAmount);
                            cashRegisterRecordDetail.TotalCashInAmount = Convert.ToDouble(request.TotalCashInAmount);
                            cashRegisterRecordDetail.TotalCashOutAmount = Convert.ToDouble(request.TotalCashOutAmount);
                            cashRegisterRecordDetail.TotalCashSale = Convert.ToDouble(request.TotalCashSale);
                            cashRegisterRecordDetail.TotalTipOnCard = Convert.ToDouble(request.TotalTipOnCard);
                            cashRegisterRecordDetail.TotalCashAmount = Convert.ToDouble(request.TotalCashAmount);
                            cashRegisterRecordDetail.TotalAmount = Convert.ToDouble(request.TotalAmount);
                            cashRegisterRecordDetail.ExtraCashAmount = Convert.ToDouble(request.ExtraCashAmount);
                            cashRegisterRecordDetail.IsCountWithDenomination = request.IsCountWithDenomination;
                            cashRegisterRecordDetail.Count_dollar_100 = request.Count_dollar_100;
                            cashRegisterRecordDetail.Count_dollar_50 = request.Count_dollar_50;
                            cashRegisterRecordDetail.Count_dollar_20 = request.Count_dollar_20;
                            cashRegisterRecordDetail.Count_dollar_10 = request.Count_dollar_10;
                            cashRegisterRecordDetail.Count_dollar_5 = request.Count_dollar_5;
                            cashRegisterRecordDetail.Count_dollar_2 = request.Count_dollar_2;
                            cashRegisterRecordDetail.Count_dollar_1 = request.Count_dollar_1;
                            cashRegisterRecordDetail.Count_coin_50c = request.Count_coin_50c;
                            cashRegisterRecordDetail.Count_coin_25c = request.Count_coin_25c;
                            cashRegisterRecordDetail.Count_coin_10c = request.Count_coin_10c;
                            cashRegisterRecordDetail.Count_coin_5c = request.Count_coin_5c;
                            cashRegisterRecordDetail.Count_coin_1c = request.Count_coin_1c;
                            entity.SaveChanges();
                            // Pointing cashRegisterRecord at the updated row makes the response
                            // below show that row instead of the blank instance created at the top
                            // of the method.
                            cashRegisterRecord = cashRegisterRecordDetail;
                            objResult.Status = GenericHandler.GetResourceValue("Success", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            objResult.Message = GenericHandler.GetResourceValue("RecordUpdated", language);
                        }
                        else
                        {
                            objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                            objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                            objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    if (cashRegisterRecord != null)
                    {
                        // The echo is built from the acting user and the stored record, so the
                        // client sees the values as they were saved.
                        addFinalCashCountRequest.UserId = objuser.UserId ?? 0;
                        addFinalCashCountRequest.IsSubUser = objuser.IsSubUser ?? false;
                        // The stored date is turned back into text with Convert.ToString in the
                        // current culture.
                        addFinalCashCountRequest.CreatedDateTime = Convert.ToString(cashRegisterRecord.CreatedDateTime);
                        addFinalCashCountRequest.ParentUserId = cashRegisterRecord.ParentUserId;
                        addFinalCashCountRequest.CreatedDateTime = Convert.ToString(cashRegisterRecord.CreatedDateTime);
                        addFinalCashCountRequest.RegisterId = cashRegisterRecord.RegisterId ?? 0;
                        // These three totals come from the stored double, so their format can
                        // differ from what was sent. For example, a TotalCashSale sent as "12.50"
                        // is stored as 12.5 and returned as "12.5".
                        addFinalCashCountRequest.TotalCashSale = Convert.ToString(cashRegisterRecord.TotalCashSale);
                        addFinalCashCountRequest.TotalTipOnCard = Convert.ToString(cashRegisterRecord.TotalTipOnCard);
                        addFinalCashCountRequest.TotalAmount = Convert.ToString(cashRegisterRecord.TotalAmount);
                        // These five amounts are echoed from the request strings unchanged, so a
                        // value sent as "12.50" comes back as "12.50".
                        addFinalCashCountRequest.TotalCheckAmount = Convert.ToString(request.TotalCheckAmount);
                        addFinalCashCountRequest.TotalCashInAmount = Convert.ToString(request.TotalCashInAmount);
                        addFinalCashCountRequest.TotalCashOutAmount = Convert.ToString(request.TotalCashOutAmount);
                        addFinalCashCountRequest.TotalCashAmount = Convert.ToString(request.TotalCashAmount);
                        addFinalCashCountRequest.ExtraCashAmount = Convert.ToString(request.ExtraCashAmount);
                        // ID is the database key assigned at save on the insert path, or the
                        // requested id on the update path.
                        addFinalCashCountRequest.CashCountId = cashRegisterRecord.ID;
                        addFinalCashCountRequest.IsCountWithDenomination = cashRegisterRecord.IsCountWithDenomination;
                        // Counts that are empty on the stored row are returned as 0.
                        addFinalCashCountRequest.Count_dollar_100 = cashRegisterRecord.Count_dollar_100 ?? 0;
                        addFinalCashCountRequest.Count_dollar_50 = cashRegisterRecord.Count_dollar_50 ?? 0;
                        addFinalCashCountRequest.Count_dollar_20 = cashRegisterRecord.Count_dollar_20 ?? 0;
                        addFinalCashCountRequest.Count_dollar_10 = cashRegisterRecord.Count_dollar_10 ?? 0;
                        addFinalCashCountRequest.Count_dollar_5 = cashRegisterRecord.Count_dollar_5 ?? 0;
                        addFinalCashCountRequest.Count_dollar_2 = cashRegisterRecord.Count_dollar_2 ?? 0;
                        addFinalCashCountRequest.Count_dollar_1 = cashRegisterRecord.Count_dollar_1 ?? 0;
                        addFinalCashCountRequest.Count_coin_50c = cashRegisterRecord.Count_coin_50c ?? 0;
                        addFinalCashCountRequest.Count_coin_25c = cashRegisterRecord.Count_coin_25c ?? 0;
                        addFinalCashCountRequest.Count_coin_10c = cashRegisterRecord.Count_coin_10c ?? 0;
                        addFinalCashCountRequest.Count_coin_5c = cashRegisterRecord.Count_coin_5c ?? 0;
                        addFinalCashCountRequest.Count_coin_1c = cashRegisterRecord.Count_coin_1c ?? 0;
                        addFinalCashCountRequest.IsActive = cashRegisterRecord.IsActive;
                        addFinalCashCountRequest.IsDeleted = cashRegisterRecord.IsDeleted;
                        // ResponseData is filled independently of Status, which the branches above
                        // have already set.
                        objResult.ResponseData = addFinalCashCountRequest;
                    }
                    else
                    {
                        objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                        objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                        objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch only shapes the response. Nothing saved before the exception is rolled
                // back here.
                ErrorLogging.LogError(ex);
                objResult.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                objResult.Status = GenericHandler.GetResourceValue("Failed", language);
                objResult.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return objResult;
        }
    }
}
