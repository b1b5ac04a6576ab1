/*
 * Builds the cash-drawer replies for the mobile client from the MobileApp_Entities context. One
 * method sums every active cash record of one register, and the other lists employees who have
 * cash sales or card tips. Both methods first find the logged-in user through
 * usp_MultipleMobileMerchantIdByEmailId. They take that user's language from
 * objDLDetails.GetUserLanguage and use it for every Status and Message string through
 * GenericHandler.GetResourceValue. Each call opens and disposes its own context, so the only thing
 * the two methods share is the objDLDetails field of the class. Errors never reach the caller:
 * they are logged through ErrorLogging and returned as a failed status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Model;
using MobileApp.Model.CashTrackingModel;
using MobileApp.Utility;

namespace MobileApp.DAL
{
  public partial  class DLUserDetails
    {
        /// <summary>
        /// To get details of cash record 
        /// for particular register by its ID
        /// </summary>
        /// <param name="recordRequest">contains all details required to get cash record including its ID</param>
        /// <returns>returns a object of GetCashRecordDetail</returns>
        public GetCashRecordDetail GetRecordCashInCashOutDetail(CashRecordRequest recordRequest)
        {
            // responseList is attached to the result only on the success path, so a failed reply
            // never carries partial totals, even if an exception happens halfway through filling
            // it.
            RecordResponseData responseList = new RecordResponseData();
            GetCashRecordDetail getCashRecordDetail = new GetCashRecordDetail();
            // Only this list reaches the reply, as Denomination.Bills.
            List<BillsList> lstBillList = new List<BillsList>();
            // Holds one copied entry per cash record and is returned as CashRecordData.
            List<CashRecordRequest> recordRequestList = new List<CashRecordRequest>();
            // Fallback language for every message, used when the user lookup finds no row or
            // throws before the language is resolved.
            string language = "US";
            try
            {
                // The context must stay open for the whole method, because getEmployeeNameById
                // further down receives this same instance for each record.
                using (MobileApp_Entities objMob = new MobileApp_Entities())
                {
                    //to get the language of user who is using cash drawer
                    var GetLanguageForEmployee = objMob.usp_MultipleMobileMerchantIdByEmailId(recordRequest.LoggedInUserName, recordRequest.ParentUserId).FirstOrDefault();
                    // If the procedure returns no row, the language stays "US" and the register
                    // lookup below is skipped, which leads to the RecordNotFound branch.
                    if (!object.Equals(GetLanguageForEmployee, null))
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(GetLanguageForEmployee.UserId), Convert.ToBoolean(GetLanguageForEmployee.IsSubUser));

                    //to get the register name and assigned to whom using its CT_UserId
                    var RegisterDetails = object.Equals(GetLanguageForEmployee, null) ? null : objMob.AddRegister.Where(x => x.CT_UserId == recordRequest.RegisterId && x.IsDeleted == false && x.IsActive == true).FirstOrDefault();
                    // Reaching this block proves GetLanguageForEmployee is non-null, so reading
                    // its fields below is only valid inside this branch.
                    if (RegisterDetails != null)
                    {
                        //to get the cash record details using its register id
                        int ownerId = GetLanguageForEmployee.IsSubUser == true ? Convert.ToInt32(GetLanguageForEmployee.Parent_UserId) : Convert.ToInt32(GetLanguageForEmployee.UserId);
                        // ToList runs a single database query, so every Where, Sum and Count below
                        // works on this in-memory list. Note that this variable differs from
                        // RegisterDetails above only in letter case.
                        var registerDetails = objMob.CashRegisterRecords.Where(x => x.CT_UserId == recordRequest.RegisterId && x.ParentUserId == ownerId && x.isActive == true && x.isDeleted == false).ToList();
                        // ToList never returns null, so the Count check is what decides between
                        // the summary and RecordNotFound.
                        if (registerDetails != null && registerDetails.Count > 0)
                        {
                            //using LINQ query to get all the details regarding cash record for a register
                            List<BillsList> billslist = new List<BillsList>();
                            List<CoinsList> coinsList = new List<CoinsList>();
                            DenominationDetail denominationLIST = new DenominationDetail();

                            // Every loaded row already matches recordRequest.RegisterId, so
                            // CTUserId equals that id. The CT_UserId filters in the sums below
                            // therefore keep every row.
                            int CTUserId = registerDetails.Select(x => x.CT_UserId).FirstOrDefault();
                            string regName = RegisterDetails.CT_UserName;
                            string assignTo = RegisterDetails.AssignTo;
                            // Null amounts are skipped by Sum. For example, TotalCash values 10,
                            // null and 5.5 give 15.5, and an all-null column gives 0.
                            double TotalCash = registerDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCash).GetValueOrDefault();
                            double TotalCheck = registerDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCheck).GetValueOrDefault();
                            double TotalTipOnCard = registerDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalTipOnCard).GetValueOrDefault();
                            // NoOfChecks is added up across records in the same way, so three
                            // records with 2, null and 1 checks report 3.
                            int NoOfChecks = registerDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.NoOfChecks).GetValueOrDefault();
                            responseList.TotalCash = TotalCash;
                            responseList.TotalCheck = TotalCheck;
                            responseList.TotalTipOnCard = TotalTipOnCard;
                            responseList.NoOfChecks = NoOfChecks;
                            // Other-cash amounts are summed from every record, whether the record
                            // is a cash-in or a cash-out.
                            double TotalOtherCashAmount = registerDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.OtherCashAmount).GetValueOrDefault();
                            // Cash-in and cash-out are split by IsCashOut. For example, records
                            // (IsCashOut false, CashInAmount 40) and (true, CashOutAmount 15) give
                            // 40 in and 15 out. A record whose IsCashOut is null counts in neither
                            // total.
                            double TotalCashInAmount = registerDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == false).Sum(x => x.CashInAmount).GetValueOrDefault();
                            double TotalCashOutAmount = registerDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == true).Sum(x => x.CashOutAmount).GetValueOrDefault();
                            //denomination collection in register
                            int CountOf100sBill = registerDetails.Where(x => x.isSelected_dollar_100 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf50sBill = registerDetails.Where(x => x.isSelected_dollar_50 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf20sBill = registerDetails.Where(x => x.isSelected_dollar_20 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf10sBill = registerDetails.Where(x => x.isSelected_dollar_10 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf5sBill = registerDetails.Where(x => x.isSelected_dollar_5 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf2sBill = registerDetails.Where(x => x.isSelected_dollar_2 == true && x.CT_UserId == CTUserId).Count();
                            int CountOf1sBill = registerDetails.Where(x => x.isSelected_dollar_1 == true && x.CT_UserId == CTUserId).Count();

                            responseList.TotalCashInAmount = TotalCashInAmount;
                            responseList.TotalCashOutAmount = TotalCashOutAmount;
                            responseList.TotalOtherCashAmount = TotalOtherCashAmount;
                            // Only notes with a non-zero count are added, always in descending
                            // order from 100 to 1. The Bill and BillCount values are sent as
                            // strings.
                            if (CountOf100sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "100";
                                billObj.BillCount = Convert.ToString(CountOf100sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf50sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "50";
                                billObj.BillCount = Convert.ToString(CountOf50sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf20sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "20";
                                billObj.BillCount = Convert.ToString(CountOf20sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf10sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "10";
                                billObj.BillCount = Convert.ToString(CountOf10sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf5sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "5";
                                billObj.BillCount = Convert.ToString(CountOf5sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf2sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "2";
                                billObj.BillCount = Convert.ToString(CountOf2sBill);
                                lstBillList.Add(billObj);
                            }
                            if (CountOf1sBill > 0)
                            {
                                BillsList billObj = new BillsList();
                                billObj.Bill = "1";
                                billObj.BillCount = Convert.ToString(CountOf1sBill);
                                lstBillList.Add(billObj);
                            }
                            // If no flag is set, Bills is an empty list rather than null.
                            denominationLIST.Bills = lstBillList;

                            // Coins follow the same rule as the notes: one entry per coin flag
                            // that is set on at least one record, listed from 50 down to 1. Each
                            // Coin value is the cent amount as a string.
                            int CountOfcentFifty = registerDetails.Where(x => x.isSelected_coin_50c == true && x.CT_UserId == CTUserId).Count();
                            if (CountOfcentFifty > 0)
                            {
                                CoinsList cointsObj = new CoinsList();
                                cointsObj.Coin = "50";
                                cointsObj.CoinCount = Convert.ToString(CountOfcentFifty);
                                coinsList.Add(cointsObj);
                            }
                            int CountOfcent25 = registerDetails.Where(x => x.isSelected_coin_25c == true && x.CT_UserId == CTUserId).Count();
                            if (CountOfcent25 > 0)
                            {
                                CoinsList cointsObj = new CoinsList();
                                cointsObj.Coin = "25";
                                cointsObj.CoinCount = Convert.ToString(CountOfcent25);
                                coinsList.Add(cointsObj);
                            }
                            int CountOfcent10 = registerDetails.Where(x => x.isSelected_coin_10c == true && x.CT_UserId == CTUserId).Count();
                            if (CountOfcent10 > 0)
                            {
                                CoinsList cointsObj = new CoinsList();
                                cointsObj.Coin = "10";
                                cointsObj.CoinCount = Convert.ToString(CountOfcent10);
                                coinsList.Add(cointsObj);
                            }
                            int CountOfcent5 = registerDetails.Where(x => x.isSelected_coin_5c == true && x.CT_UserId == CTUserId).Count();
                            if (CountOfcent5 > 0)
                            {
                                CoinsList cointsObj = new CoinsList();
                                cointsObj.Coin = "5";
                                cointsObj.CoinCount = Convert.ToString(CountOfcent5);
                                coinsList.Add(cointsObj);
                            }
                            int CountOfcent1 = registerDetails.Where(x => x.isSelected_coin_1c == true && x.CT_UserId == CTUserId).Count();
                            if (CountOfcent1 > 0)
                            {
                                CoinsList cointsObj = new CoinsList();
                                cointsObj.Coin = "1";
                                cointsObj.CoinCount = Convert.ToString(CountOfcent1);
                                coinsList.Add(cointsObj);
                            }
                            denominationLIST.Coins = coinsList;
                            // denominationLIST was created above, so this check always passes.
                            // IsDenominationCount is set to true when either list has an entry.
                            // When both lists are empty, it is left as RecordResponseData
                            // initialised it.
                            if (denominationLIST != null)
                            {
                                if (denominationLIST.Bills != null && denominationLIST.Bills.Count > 0)
                                {
                                    responseList.IsDenominationCount = true;
                                }
                                if (denominationLIST.Coins != null && denominationLIST.Coins.Count > 0)
                                {
                                    responseList.IsDenominationCount = true;
                                }
                            }

                            responseList.Denomination = denominationLIST;

                            // Copies each database record into a CashRecordRequest so the client
                            // receives every individual entry next to the totals above.
                            foreach (var item in registerDetails)
                            {
                                CashRecordRequest requestDetails = new CashRecordRequest();
                                // Validating List
                                if (item != null)
                                {
                                    requestDetails.CashRecordId = item.CashRecordId;
                                    requestDetails.CashInAmount = item.CashInAmount;
                                    requestDetails.CashOutAmount = item.CashOutAmount;
                                    requestDetails.OtherCashAmount = item.OtherCashAmount;
                                    requestDetails.Reason = item.Reason;
                                    requestDetails.isSelected_dollar_100 = item.isSelected_dollar_100;
                                    requestDetails.isSelected_dollar_50 = item.isSelected_dollar_50;
                                    requestDetails.isSelected_dollar_20 = item.isSelected_dollar_20;
                                    requestDetails.isSelected_dollar_10 = item.isSelected_dollar_10;
                                    requestDetails.isSelected_dollar_5 = item.isSelected_dollar_5;
                                    requestDetails.isSelected_dollar_2 = item.isSelected_dollar_2;
                                    requestDetails.isSelected_dollar_1 = item.isSelected_dollar_1;
                                    requestDetails.isSelected_coin_50c = item.isSelected_coin_50c;
                                    requestDetails.isSelected_coin_25c = item.isSelected_coin_25c;
                                    requestDetails.isSelected_coin_10c = item.isSelected_coin_10c;
                                    requestDetails.isSelected_coin_5c = item.isSelected_coin_5c;
                                    requestDetails.isSelected_coin_1c = item.isSelected_coin_1c;
                                    requestDetails.isPastCount = item.isPastCount;
                                    // A null creator becomes 0. Convert.ToString on the dates
                                    // below turns a null date into an empty string.
                                    requestDetails.CreatedBy = item.CreatedBy ?? 0;
                                    requestDetails.CreatedDate = Convert.ToString(item.CreatedDate);
                                    requestDetails.ModifiedDate = Convert.ToString(item.ModifiedDate);
                                    // This value is replaced a few lines below by the record's own
                                    // ParentUserId.
                                    requestDetails.ParentUserId = recordRequest.ParentUserId ?? 0;
                                    requestDetails.RegisterId = item.CT_UserId;
                                    requestDetails.isActive = item.isActive;
                                    requestDetails.isDeleted = item.isDeleted;
                                    requestDetails.isRegisterNew = item.isRegisterNew;
                                    requestDetails.CashDrawerPermissionUserId = item.CashDrawerPermissionUserId;
                                    requestDetails.CashSaleUserId = item.CashSaleUserId;
                                    // The record's ParentUserId is the final value, and the query
                                    // filter makes it equal to ownerId.
                                    requestDetails.ParentUserId = item.ParentUserId;
                                    // This runs once per record on the shared context, resolving
                                    // the employee name for CashSaleUserId, or for 0 when that id
                                    // is null.
                                    requestDetails.UserName = objDLDetails.getEmployeeNameById(objMob, item.CashSaleUserId ?? 0, true);

                                    recordRequestList.Add(requestDetails);
                                }
                            }
                            // RegisterId comes from the records, while the name and assignee come
                            // from the AddRegister row loaded earlier.
                            responseList.RegisterId = CTUserId;
                            responseList.RegisterName = regName;
                            responseList.AssignTo = assignTo;
                            responseList.CashRecordData = recordRequestList;
                            getCashRecordDetail.ResponseData = responseList;
                            // Both Status and Message use the "Success" resource in the user's
                            // language.
                            getCashRecordDetail.Status = GenericHandler.GetResourceValue("Success", language);
                            getCashRecordDetail.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            getCashRecordDetail.Message = GenericHandler.GetResourceValue("Success", language);
                        }
                        else
                        {
                            // The register exists, but it has no active, undeleted record for this
                            // owner.
                            getCashRecordDetail.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                            getCashRecordDetail.Status = GenericHandler.GetResourceValue("Failed", language);
                            getCashRecordDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // Reached when the user lookup found no row, or when the register is
                        // missing, inactive or deleted.
                        getCashRecordDetail.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                        getCashRecordDetail.Status = GenericHandler.GetResourceValue("Failed", language);
                        getCashRecordDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the name or language lookups, ends as
                // RecordNotFound with a failed status instead of being thrown. The message uses
                // whatever language was resolved before the error happened.
                ErrorLogging.LogError(ex);
                getCashRecordDetail.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                getCashRecordDetail.Status = GenericHandler.GetResourceValue("Failed", language);
                getCashRecordDetail.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return getCashRecordDetail;
        }
        
        /// <summary>
        /// Lists the employees under the logged-in user who have cash sales or card tips. It uses
        /// the same user lookup and language handling as GetRecordCashInCashOutDetail.
        /// </summary>
        public ListMobileUserDetailResponse GetEmployeeCashDetail(EmployeeCashDetailRequest request)
        {
            ListMobileUserDetailResponse userDetailResponse = new ListMobileUserDetailResponse();
            string language = "US";
            bool MasterMerchantorSubmerchant = false;
            try
            {
                using (MobileApp_Entities objMob = new MobileApp_Entities())
                {
                    // The first row returned for LoggedInUserName and ParentUserId identifies the
                    // caller. Without a row, the method answers invalidUser.
                    var details = objMob.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (!object.Equals(details, null))
                    {
                        language = objDLDetails.GetUserLanguage(Convert.ToInt32(details.UserId), Convert.ToBoolean(details.IsSubUser));
                        // The flag passed to usp_GetEmployeeCashDetails is true only for a
                        // sub-user. A null IsSubUser counts as false.
                        if (details.IsSubUser == true)
                        {
                            MasterMerchantorSubmerchant = true;
                        }
                        else
                        {
                            MasterMerchantorSubmerchant = false;
                        }

                        userDetailResponse.ResponseData = objMob.usp_GetEmployeeCashDetails(details.UserId, MasterMerchantorSubmerchant).Select(data => new MobileUserDetailsResponse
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
                            RoleName = data.RoleName,
                            ParentUserId = data.ParentUserId == null ? 0 : data.ParentUserId.Value,
                            TotalCashSale = Convert.ToDouble(data.TotalCashSale),
                            TotalCash = Convert.ToDouble(data.TotalCash),
                            TotalCheck = Convert.ToDouble(data.TotalCheck),
                            TotalTipOnCard = Convert.ToDouble(data.TotalTip),
                            NoOfChecks = data.NoOfCheck == null ? 0 : data.NoOfCheck.Value,
                            LastCashSubmittedDate = Convert.ToString(data.LastCashSubmittedDate),
                            IsSubUser = Convert.ToBoolean(data.IsSubUser),

                        }).ToList().Where(x => x.TotalCashSale > 0 || x.TotalTipOnCard > 0).ToList();

                        // ResponseData comes from ToList and cannot be null here, so only the
                        // Count decides which message is sent.
                        if (!object.Equals(userDetailResponse.ResponseData, null) && userDetailResponse.ResponseData.Count > 0)
                        {
                            userDetailResponse.Message = GenericHandler.GetResourceValue("Success", language);
                            userDetailResponse.Status = GenericHandler.GetResourceValue("Success", language);
                            userDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // An empty list is still a success with statusCodeSuccess and only the
                            // message changes. This differs from GetRecordCashInCashOutDetail,
                            // which reports a failure when nothing is found.
                            userDetailResponse.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                            userDetailResponse.Status = GenericHandler.GetResourceValue("Success", language);
                            userDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                        }
                    }
                    else
                    {
                        // No matching user row: the reply is invalidUser with a failed status, in
                        // the default "US" language.
                        userDetailResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                        userDetailResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        userDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }


            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                // Exceptions, such as a null RoleID during mapping, are logged and reported as
                // RecordNotFound with a failed status.
                userDetailResponse.Message = GenericHandler.GetResourceValue("RecordNotFound", language);
                userDetailResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                userDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            return userDetailResponse;
        }
    }
}
