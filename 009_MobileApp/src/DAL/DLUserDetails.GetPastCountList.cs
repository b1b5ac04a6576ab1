/*
 * Returns the stored cash counts for a merchant's registers, optionally paged, with each count's
 * register details and the checks recorded against it. The logged-in user is resolved first, to
 * choose the language for every message and the owning account whose counts are read. Sub-users
 * are mapped to their parent account. Matching cash-count rows are loaded in one query, newest
 * first, and then sliced in memory when paging is requested. For each row, one lookup fetches the
 * register and another fetches its checks, and both are folded into the response item.
 */
using System;
using System.Linq;
using MobileApp.Model;
using MobileApp.Utility;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Entity;
using System.Net.Http;
using System.Web;
using MobileApp.Model.MerchantAndBankDetailsModel;
using MobileApp.Model.UserManagementModel;
using MobileApp.Model.TransactionHistoryModel;
using ZendeskApp;
using MobileApp.Model.ChangeRequestModel;
using AWSUtility;
using MobileApp.Model.ChargebackModel;
using MobileApp.Model.CashTrackingModel;
using GiactServices;
using GiactServices.GiactEntities;
using DigitalGiftCard;
using System.ServiceModel;

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {
        /// <summary>
        /// Gets all Past Count Exist by UserId/ParentUserId
        /// </summary>
        public GetPastCountResponse GetPastCountList(GetPastCountListRequest request)
        {
            DateTime dtStartDate;
            GetPastCountResponse response = new GetPastCountResponse();
            List<FinalCashCountRequest> lstFinalCashCountRequest = new List<FinalCashCountRequest>();
            List<CheckDetails> lstCheckDetails = new List<CheckDetails>();

            // Default language key for resource messages; it is kept whenever the user lookup
            // returns nothing, and it is also used by the catch block if an exception occurs
            // before the lookup.
            string strSelectedLanguage = "US";
            int userId = 0;
            dtStartDate = new DateTime();
            bool dataflag = false;
            // Never reassigned, so wherever it is copied into rowCount the result is 0.
            int count = 0;
            int startIndex = 0;
            int rowCount = 0;
            int packetSize = 0;

            // A missing, zero or negative RowCount leaves rowCount at 0, and the paging branch
            // below treats that as a special case.
            if (Convert.ToInt32(request.RowCount) > 0)
            {
                rowCount = Convert.ToInt32(request.RowCount);
            }

            // Page numbers start at 0: RowCount 10 and PacketCount 2 give startIndex 20, so the
            // third block of ten records is returned. If rowCount is 0, startIndex stays 0
            // whatever PacketCount is.
            if (Convert.ToInt32(request.PacketCount) > 0)
            {
                startIndex = rowCount * Convert.ToInt32(request.PacketCount);
            }
            try
            {
                // One context serves the user lookup, the main query and every per-record register
                // and check lookup, so all of them must run inside this using block.
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // The stored procedure is matched on both the login name and the ParentUserId
                    // from the request, and only its first row is used.
                    var loggedInUser = entities.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!object.Equals(loggedInUser, null))
                        strSelectedLanguage = objDLDetails.GetUserLanguage(Convert.ToInt32(loggedInUser.UserId), Convert.ToBoolean(loggedInUser.IsSubUser));

                    // Counts are stored under the owning account, so a sub-user reads its parent's
                    // counts and a main user reads its own.
                    if (loggedInUser.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(loggedInUser.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(loggedInUser.UserId);
                    }

                    // An empty, null or single-space start date means "from now" in UTC, so only
                    // counts created from this moment on would match.
                    if (string.IsNullOrEmpty(request.StartDateTime) || request.StartDateTime == null || request.StartDateTime == " ")
                    {
                        dtStartDate = DateTime.UtcNow;
                    }
                    else
                    {
                        // Parsed with the server's culture settings; a string that cannot be
                        // parsed throws and ends in the catch block with a RecordNotFound failure.
                        dtStartDate = Convert.ToDateTime(request.StartDateTime);
                    }

                    // When not all registers are requested, a positive RegisterId is required
                    // before anything is read. The query below then filters by owner and by that
                    // register.
                    if (!(request.IsAllRegister) && request.RegisterId <= 0)
                    {
                        response.Message = GenericHandler.GetResourceValue("RegisterNotFound", strSelectedLanguage);
                        response.Status = GenericHandler.GetResourceValue("Failed", strSelectedLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return response;
                    }


                     // Only active, undeleted counts created at or after dtStartDate are kept, and
                     // they are sorted by descending ID so the newest count comes first. ToList
                     // loads the whole matching set, so the paging below runs on the list in
                     // memory and not in SQL.
                     var lstFinalCashRegister = entities.FinalCashRegister
                        .Where(x => x.CreatedDateTime >= dtStartDate && x.ParentUserId == userId && (request.IsAllRegister || x.RegisterId == request.RegisterId) && x.IsActive == true && x.IsDeleted == false).OrderByDescending(x => x.ID).ToList();

                    // An empty result is reported as a failure, not as a success with an empty
                    // list.
                    if (lstFinalCashRegister == null || lstFinalCashRegister.Count<=0)
                    {
                        response.Message = GenericHandler.GetResourceValue("RecordNotFound", strSelectedLanguage);
                        response.Status = GenericHandler.GetResourceValue("Failed", strSelectedLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return response;
                    }

                    // Paged mode returns one slice and fills in the paging fields; the else branch
                    // returns every matching record.
                    if (request.IsPageSetUp)
                    {
                        if (rowCount != 0)
                        {
                            lstFinalCashRegister = lstFinalCashRegister.Skip(startIndex).Take(rowCount).ToList();
                        }
                        else
                        {
                            // With no usable RowCount, startIndex is 0 and Take(1) returns only
                            // the newest record, so the page-full test below fails and dataflag
                            // stays false.
                            lstFinalCashRegister = lstFinalCashRegister.Skip(startIndex).Take(rowCount + 1).ToList();
                        }

                        // A full page is taken to mean more records may follow: RowCount 10 with
                        // exactly 10 rows returned sets dataflag, even when the tenth row is the
                        // last one stored.
                        if (lstFinalCashRegister.Count == rowCount)
                        {
                            dataflag = true;
                        }

                        // A full page keeps the requested size; a short page reports a row count
                        // of 0, because count is 0.
                        rowCount = dataflag == true ? rowCount : count;
                        // Reports the 1-based number of the page just returned: startIndex 20 and
                        // rowCount 10 give 20/10+1 = 3. A short page reports 0. The division runs
                        // only when dataflag is true, which needs a non-zero rowCount.
                        packetSize = dataflag == true ? startIndex / rowCount + 1 : 0;
                        if (lstFinalCashRegister != null && lstFinalCashRegister.Count > 0)
                        {
                            foreach (var objFinalCashRegister in lstFinalCashRegister)
                            {
                                var objFinalCashCounts = new FinalCashCountRequest();
                                // Register details are found by matching CT_UserId to the count's
                                // RegisterId; if no register matches, name, MAC address and
                                // AssignTo stay unset.
                                var register = entities.AddRegister.Where(x => x.CT_UserId == objFinalCashRegister.RegisterId).FirstOrDefault();
                                if (register != null)
                                {
                                    objFinalCashCounts.RegisterId = register.CT_UserId;
                                    objFinalCashCounts.RegisterName = register.CT_UserName;
                                    objFinalCashCounts.MacAddress = register.MacAddress;
                                    objFinalCashCounts.AssignTo = register.AssignTo;
                                }
                                objFinalCashCounts.UserId = objFinalCashRegister.UserId;
                                objFinalCashCounts.IsSubUser = objFinalCashRegister.IsSubUser;
                                objFinalCashCounts.ParentUserId = objFinalCashRegister.ParentUserId;
                                objFinalCashCounts.CreatedDateTime = Convert.ToString(objFinalCashRegister.CreatedDateTime);
                                // Overwrites the RegisterId taken from the register row, so the
                                // count's own RegisterId is the value returned, or 0 when it is
                                // null.
                                objFinalCashCounts.RegisterId = objFinalCashRegister.RegisterId ?? 0;
                                // Amounts are returned as strings; Convert.ToString turns a null
                                // amount into an empty string and formats the rest with the
                                // current culture.
                                objFinalCashCounts.TotalCashAmount = Convert.ToString(objFinalCashRegister.TotalCashAmount);
                                objFinalCashCounts.TotalCashSale = Convert.ToString(objFinalCashRegister.TotalCashSale);
                                objFinalCashCounts.TotalCashInAmount = Convert.ToString(objFinalCashRegister.TotalCashInAmount);
                                objFinalCashCounts.TotalCashOutAmount = Convert.ToString(objFinalCashRegister.TotalCashOutAmount);
                                objFinalCashCounts.TotalCheckAmount = Convert.ToString(objFinalCashRegister.TotalCheckAmount);
                                objFinalCashCounts.TotalTipOnCard = Convert.ToString(objFinalCashRegister.TotalTipOnCard);
                                objFinalCashCounts.ExtraCashAmount = Convert.ToString(objFinalCashRegister.ExtraCashAmount);
                                objFinalCashCounts.TotalAmount = Convert.ToString(objFinalCashRegister.TotalAmount);

                                // Denomination counts that are null in the table are returned as
                                // 0, so the client always gets a number for each note and coin.
                                objFinalCashCounts.Count_dollar_100 = objFinalCashRegister.Count_dollar_100 ?? 0;
                                objFinalCashCounts.Count_dollar_50 = objFinalCashRegister.Count_dollar_50 ?? 0;
                                objFinalCashCounts.Count_dollar_20 = objFinalCashRegister.Count_dollar_20 ?? 0;
                                objFinalCashCounts.Count_dollar_10 = objFinalCashRegister.Count_dollar_10 ?? 0;
                                objFinalCashCounts.Count_dollar_5 = objFinalCashRegister.Count_dollar_5 ?? 0;
                                objFinalCashCounts.Count_dollar_2 = objFinalCashRegister.Count_dollar_2 ?? 0;
                                objFinalCashCounts.Count_dollar_1 = objFinalCashRegister.Count_dollar_1 ?? 0;
                                objFinalCashCounts.Count_coin_50c = objFinalCashRegister.Count_coin_50c ?? 0;
                                objFinalCashCounts.Count_coin_25c = objFinalCashRegister.Count_coin_25c ?? 0;
                                objFinalCashCounts.Count_coin_10c = objFinalCashRegister.Count_coin_10c ?? 0;
                                objFinalCashCounts.Count_coin_5c = objFinalCashRegister.Count_coin_5c ?? 0;
                                objFinalCashCounts.Count_coin_1c = objFinalCashRegister.Count_coin_1c ?? 0;
                                objFinalCashCounts.IsCountWithDenomination = objFinalCashRegister.IsCountWithDenomination;
                                objFinalCashCounts.CashCountId = objFinalCashRegister.ID;
                                objFinalCashCounts.IsActive = objFinalCashRegister.IsActive;
                                objFinalCashCounts.IsDeleted = objFinalCashRegister.IsDeleted;
                                objFinalCashCounts.CashCountId = objFinalCashRegister.ID;

                                // Checks are read in a separate query per cash count, keyed on the
                                // count's ID.
                                var lstCheckDet = entities.CheckDetail.Where(x => x.CashCountId == objFinalCashRegister.ID).ToList();
                                if (lstCheckDet != null && lstCheckDet.Count > 0)
                                {
                                    // A new list for each count keeps one count's checks from
                                    // being added to another's; when a count has no checks, Checks
                                    // is not assigned at all.
                                    lstCheckDetails = new List<CheckDetails>();
                                    foreach (var item in lstCheckDet)
                                    {
                                        var objCheckDetails = new CheckDetails();
                                        objCheckDetails.CheckId = item.CheckId;
                                        objCheckDetails.CheckNumber = item.CheckNumber;
                                        objCheckDetails.CheckAmount = Convert.ToString(item.CheckAmount);
                                        objCheckDetails.CashCountId = item.CashCountId;
                                        lstCheckDetails.Add(objCheckDetails);
                                    }

                                    if (lstCheckDetails != null && lstCheckDetails.Count > 0)
                                    {
                                        objFinalCashCounts.Checks = lstCheckDetails;
                                    }
                                }
                                lstFinalCashCountRequest.Add(objFinalCashCounts);
                            }
                        }
                        // The status is Success even if the slice is empty, for example when
                        // startIndex runs past the last record.
                        response.ResponseData = lstFinalCashCountRequest;
                        response.PacketCount = packetSize;
                        response.RowCount = rowCount;
                        response.IsDataLeft = dataflag;
                        response.Status = GenericHandler.GetResourceValue("Success", strSelectedLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        response.Message = GenericHandler.GetResourceValue("Success", strSelectedLanguage);
                    }
                    else
                    {
                        // The non-paged path builds items exactly as the paged one does, but over
                        // the full list.
                        if (lstFinalCashRegister != null && lstFinalCashRegister.Count > 0)
                        {
                            foreach (var objFinalCashRegister in lstFinalCashRegister)
                            {
                                var objFinalCashCounts = new FinalCashCountRequest();
                                var register = entities.AddRegister.Where(x => x.CT_UserId == objFinalCashRegister.RegisterId).FirstOrDefault();
                                if (register != null)
                                {
                                    objFinalCashCounts.RegisterId = register.CT_UserId;
                                    objFinalCashCounts.RegisterName = register.CT_UserName;
                                    objFinalCashCounts.MacAddress = register.MacAddress;
                                    objFinalCashCounts.AssignTo = register.AssignTo;
                                }
                                objFinalCashCounts.UserId = objFinalCashRegister.UserId;
                                objFinalCashCounts.IsSubUser = objFinalCashRegister.IsSubUser;
                                objFinalCashCounts.ParentUserId = objFinalCashRegister.ParentUserId;
                                objFinalCashCounts.CreatedDateTime = Convert.ToString(objFinalCashRegister.CreatedDateTime);
                                objFinalCashCounts.RegisterId = objFinalCashRegister.RegisterId ?? 0;
                                objFinalCashCounts.TotalCashAmount = Convert.ToString(objFinalCashRegister.TotalCashAmount);
                                objFinalCashCounts.TotalCashSale = Convert.ToString(objFinalCashRegister.TotalCashSale);
                                objFinalCashCounts.TotalCashInAmount = Convert.ToString(objFinalCashRegister.TotalCashInAmount);
                                objFinalCashCounts.TotalCashOutAmount = Convert.ToString(objFinalCashRegister.TotalCashOutAmount);
                                objFinalCashCounts.TotalCheckAmount = Convert.ToString(objFinalCashRegister.TotalCheckAmount);
                                objFinalCashCounts.TotalTipOnCard = Convert.ToString(objFinalCashRegister.TotalTipOnCard);
                                objFinalCashCounts.ExtraCashAmount = Convert.ToString(objFinalCashRegister.ExtraCashAmount);
                                objFinalCashCounts.TotalAmount = Convert.ToString(objFinalCashRegister.TotalAmount);

                                objFinalCashCounts.Count_dollar_100 = objFinalCashRegister.Count_dollar_100 ?? 0;
                                objFinalCashCounts.Count_dollar_50 = objFinalCashRegister.Count_dollar_50 ?? 0;
                                objFinalCashCounts.Count_dollar_20 = objFinalCashRegister.Count_dollar_20 ?? 0;
                                objFinalCashCounts.Count_dollar_10 = objFinalCashRegister.Count_dollar_10 ?? 0;
                                objFinalCashCounts.Count_dollar_5 = objFinalCashRegister.Count_dollar_5 ?? 0;
                                objFinalCashCounts.Count_dollar_2 = objFinalCashRegister.Count_dollar_2 ?? 0;
                                objFinalCashCounts.Count_dollar_1 = objFinalCashRegister.Count_dollar_1 ?? 0;
                                objFinalCashCounts.Count_coin_50c = objFinalCashRegister.Count_coin_50c ?? 0;
                                objFinalCashCounts.Count_coin_25c = objFinalCashRegister.Count_coin_25c ?? 0;
                                objFinalCashCounts.Count_coin_10c = objFinalCashRegister.Count_coin_10c ?? 0;
                                objFinalCashCounts.Count_coin_5c = objFinalCashRegister.Count_coin_5c ?? 0;
                                objFinalCashCounts.Count_coin_1c = objFinalCashRegister.Count_coin_1c ?? 0;
                                objFinalCashCounts.IsCountWithDenomination = objFinalCashRegister.IsCountWithDenomination;
                                objFinalCashCounts.CashCountId = objFinalCashRegister.ID;
                                objFinalCashCounts.IsActive = objFinalCashRegister.IsActive;
                                objFinalCashCounts.IsDeleted = objFinalCashRegister.IsDeleted;
                                objFinalCashCounts.CashCountId = objFinalCashRegister.ID;

                                var lstCheckDet = entities.CheckDetail.Where(x => x.CashCountId == objFinalCashRegister.ID).ToList();
                                if (lstCheckDet != null && lstCheckDet.Count > 0)
                                {
                                    lstCheckDetails = new List<CheckDetails>();
                                    foreach (var item in lstCheckDet)
                                    {
                                        var objCheckDetails = new CheckDetails();
                                        objCheckDetails.CheckId = item.CheckId;
                                        objCheckDetails.CheckNumber = item.CheckNumber;
                                        objCheckDetails.CheckAmount = Convert.ToString(item.CheckAmount);
                                        objCheckDetails.CashCountId = item.CashCountId;
                                        lstCheckDetails.Add(objCheckDetails);
                                    }

                                    if (lstCheckDetails != null && lstCheckDetails.Count > 0)
                                    {
                                        objFinalCashCounts.Checks = lstCheckDetails;
                                    }
                                }
                                lstFinalCashCountRequest.Add(objFinalCashCounts);
                            }

                        }
                        // Without paging, packetSize is 0, dataflag is false and rowCount echoes
                        // the request's positive RowCount, or 0.
                        response.PacketCount = packetSize;
                        response.RowCount = rowCount;
                        response.IsDataLeft = dataflag;
                        response.ResponseData = lstFinalCashCountRequest;
                        response.Status = GenericHandler.GetResourceValue("Success", strSelectedLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        response.Message = GenericHandler.GetResourceValue("Success", strSelectedLanguage);

                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, from the user lookup, date parsing or a query, is logged and
                // reported as RecordNotFound. Fields already set on the response by earlier steps
                // are left in place.
                ErrorLogging.LogError(ex);
                response.Message = GenericHandler.GetResourceValue("RecordNotFound", strSelectedLanguage);
                response.Status = GenericHandler.GetResourceValue("Failed", strSelectedLanguage);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            // Every path returns the same response object, either from an early return or from
            // here.
            return response;
        }
    }
}
