/*
 * Builds a cash-tracking summary for each active register under the caller's account and returns
 * it as a GetCashRecordList for the mobile app. GetRegistersList first resolves the logged-in user
 * through a stored procedure and picks the language for the response texts. It then takes the
 * parent's id for a sub-user, or the user's own id otherwise, and reads the active, undeleted
 * registers stored under that id. For each register it loads its active cash records into memory,
 * sums sales, tips, cash-in and cash-out, counts how many records flagged each bill and coin, and
 * reads the last submitted date. Status texts come from GenericHandler resources in the chosen
 * language, and any exception is logged and turned into a failed response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using MobileApp.Model.CashTrackingModel;
using MobileApp.Utility;
using MobileApp.Model;
using System.Data.SqlClient;
using System.Net.Mail;
using ZendeskApi_v2.Requests;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using MobileApp.Model.QSRModels;

namespace MobileApp.DAL
{
    public partial class DLUserDetails
    {

        #region [Cash Tracking]

        /// <summary>
        /// Returns a response object in all cases, because every step, including reading
        /// recordRequest itself, runs inside the try. A null request or an unknown user therefore
        /// produces the failed "RecordNotFound" response rather than an exception. Success requires
        /// at least one active register under the resolved id. The two branches below run the same
        /// steps and differ only in how userId was chosen, the declared types of some totals and
        /// the order of a few lines.
        /// </summary>
        public GetCashRecordList GetRegistersList(CashRecordRequest recordRequest)
        {
            // Filled in one of three ways: success with data, failure because no register exists,
            // or failure from the catch block.
            GetCashRecordList _response = new GetCashRecordList();
            var cashRecords = new List<GetCashRecords>();
            // Default language for the resource lookups. It stays in force for the catch block and
            // for every message when the user row is missing or the language lookup fails.
            var Language = "US";
            // Id whose registers are listed. It stays 0 only if the conversions below produce 0.
            int userId = 0;
            try
            {
                // The context is disposed at the end of this block. Every value placed in the
                // response has already been read through ToList, FirstOrDefault, Sum or Count by
                // then, so the response holds no live queries.
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // Only the first row returned by the procedure is used, and any further rows
                    // are ignored. FirstOrDefault gives null when the procedure returns nothing.
                    var userInfo = context.usp_MultipleMobileMerchantIdByEmailId(recordRequest.LoggedInUserName, recordRequest.ParentUserId).FirstOrDefault();

                    // This null check guards only the language lookup.
                    if (!Equals(userInfo, null))
                    {
                        Language = objDLDetails.GetUserLanguage(Convert.ToInt32(userInfo.UserId), Convert.ToBoolean(userInfo.IsSubUser));
                    }

                    // When userInfo is null, this line throws a NullReferenceException. The catch
                    // block then returns the failed response with the default language texts.
                    // Comparing with "== true" also treats a null IsSubUser as false, if that
                    // member is nullable.
                    if (userInfo.IsSubUser == true)
                    {
                        // A sub-user sees the registers of its parent account, so the parent's id
                        // is used for the register query. Convert.ToInt32 turns a null boxed value
                        // into 0.
                        userId = Convert.ToInt32(userInfo.Parent_UserId);
                    }
                    else
                    {
                        // A main account lists registers stored under its own id.
                        userId = Convert.ToInt32(userInfo.UserId);
                    }

                    if (userInfo.IsSubUser == true)
                    {
                        // ToList runs the query at once. It returns an empty list rather than
                        // null, so the Count test below decides the outcome on its own.
                        var objectRegisterDetails = context.AddRegister.Where(x => x.IsDeleted == false && x.IsActive == true && x.ParentUserId == userId).ToList();
                        if (objectRegisterDetails != null && objectRegisterDetails.Count > 0)
                        {
                            // Each register gets exactly one entry in the result, whether or not
                            // it has any cash records.
                            foreach (var objRegister in objectRegisterDetails)
                            {
                                // The register part is filled in before the records are read. A
                                // register without records is therefore still returned, with only
                                // registerDetails set and every total left at its default.
                                var details = new GetCashRecords();
                                var register = new RegisterDetail();
                                register.RegisterId = objRegister.CT_UserId;
                                register.RegisterName = objRegister.CT_UserName;
                                register.MacAddress = objRegister.MacAddress;
                                register.AssignTo = objRegister.AssignTo;
                                details.registerDetails = register;
                                // This loads all active, undeleted records of the register into
                                // memory in one query. Every later Where, Sum and Count in this
                                // block then runs as LINQ to Objects on that list and follows C#
                                // comparison rules.
                                var objCashRecordsDetails = context.CashRegisterRecords.Where(x => x.CT_UserId == objRegister.CT_UserId && x.isActive == true && x.isDeleted == false).ToList();
                                if (objCashRecordsDetails != null && objCashRecordsDetails.Count > 0)
                                {
                                    var lstBills = new List<BillsList>();
                                    var lstCoins = new List<CoinsList>();
                                    var denomination = new DenominationDetail();
                                    var CTUserId = objRegister.CT_UserId;
                                    // Earliest CreatedDate among all of the register's records,
                                    // whether cash-in or cash-out. Convert.ToString formats it
                                    // with the current thread culture.
                                    details.FirstInOutTime = Convert.ToString(objCashRecordsDetails.OrderBy(x => x.CreatedDate).Select(x => x.CreatedDate).FirstOrDefault());
                                    details.LastWithdrawalAmount = Convert.ToDouble(objCashRecordsDetails.Where(x => x.IsCashOut == true).OrderByDescending(x => x.CreatedDate).Select(x => x.CashOutAmount).FirstOrDefault());
                                    // This is a separate database query per register. It has no
                                    // ordering, so if several rows are flagged IsLastSubmitted,
                                    // the date comes from whichever row the database returns
                                    // first. When no row matches, FirstOrDefault yields the
                                    // default value before conversion.
                                    details.LastSubmittedDate = Convert.ToString(context.CashRegister.Where(x => x.RegisterId == CTUserId && x.IsDeleted == false && x.IsLastSubmitted == true).Select(x => x.CreatedDate).FirstOrDefault());
                                    // Enumerable.Sum never returns null: it skips null values and
                                    // yields 0 for an empty sequence. The casts to double and int
                                    // below therefore have a value to unwrap.
                                    double? cash = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCash);
                                    double? check = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCheck);
                                    double? eft = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalTipOnCard);
                                    int? noOfChecks = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.NoOfChecks);
                                    details.TotalCashSale = (double)cash;
                                    details.TotalCheckSale = (double)check;
                                    details.TotalTipOnCard = (double)eft;
                                    details.NoOfChecks = (int)noOfChecks;
                                    double? otherCash = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.OtherCashAmount);
                                    // Total cash-in counts every non-cash-out record. The next sum
                                    // leaves out records whose Reason equals
                                    // MobileAppStaticValue.CashInReason. In memory, a null Reason
                                    // differs from that value, so such records stay in the second
                                    // sum.
                                    double? cashIn = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == false).Sum(x => x.CashInAmount);
                                    //Cash In                                    
                                    double? cashYouBankSaved = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == false && x.Reason != MobileAppStaticValue.CashInReason).Sum(x => x.CashInAmount);
                                    //End Cash In
                                    double? cashOut = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == true).Sum(x => x.CashOutAmount);
                                    // Each count is the number of records whose flag for that note
                                    // is true, not a quantity of notes. For example, three records
                                    // with two of them flagging the 100 note give a count of 2.
                                    int hundredCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_100 == true && x.CT_UserId == CTUserId).Count();
                                    int fiftyCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_50 == true && x.CT_UserId == CTUserId).Count();
                                    int twentyCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_20 == true && x.CT_UserId == CTUserId).Count();
                                    int tenCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_10 == true && x.CT_UserId == CTUserId).Count();
                                    int fiveCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_5 == true && x.CT_UserId == CTUserId).Count();
                                    int twoCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_2 == true && x.CT_UserId == CTUserId).Count();
                                    int oneCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_1 == true && x.CT_UserId == CTUserId).Count();
                                    // For example, cash-in records of 50 with the CashInReason
                                    // reason and 20 with another reason give TotalCashInAmount 70
                                    // and CashInAmount 20.
                                    details.TotalCashInAmount = Convert.ToDouble(cashIn);
                                    details.TotalCashOutAmount = Convert.ToDouble(cashOut);
                                    details.TotalOtherCashAmount = Convert.ToDouble(otherCash);
                                    details.CashInAmount = Convert.ToDouble(cashYouBankSaved);
                                    // Notes are added from highest to lowest, and only when their
                                    // count is above zero. Both the note value and its count are
                                    // sent as strings.
                                    if (hundredCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "100";
                                        bill.BillCount = Convert.ToString(hundredCount);
                                        lstBills.Add(bill);
                                    }
                                    if (fiftyCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "50";
                                        bill.BillCount = Convert.ToString(fiftyCount);
                                        lstBills.Add(bill);
                                    }
                                    if (twentyCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "20";
                                        bill.BillCount = Convert.ToString(twentyCount);
                                        lstBills.Add(bill);
                                    }
                                    if (tenCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "10";
                                        bill.BillCount = Convert.ToString(tenCount);
                                        lstBills.Add(bill);
                                    }
                                    if (fiveCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "5";
                                        bill.BillCount = Convert.ToString(fiveCount);
                                        lstBills.Add(bill);
                                    }
                                    if (twoCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "2";
                                        bill.BillCount = Convert.ToString(twoCount);
                                        lstBills.Add(bill);
                                    }
                                    if (oneCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "1";
                                        bill.BillCount = Convert.ToString(oneCount);
                                        lstBills.Add(bill);
                                    }
                                    // When records exist, Bills is always set. It is an empty list
                                    // if no note flag was set on any record.
                                    denomination.Bills = lstBills;
                                    // Coins follow the same pattern as notes, from 50 down to 1.
                                    // The Coin text is the number taken from the flag name.
                                    var coin50Count = objCashRecordsDetails.Where(x => x.isSelected_coin_50c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin50Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "50";
                                        coin.CoinCount = Convert.ToString(coin50Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin25Count = objCashRecordsDetails.Where(x => x.isSelected_coin_25c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin25Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "25";
                                        coin.CoinCount = Convert.ToString(coin25Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin10Count = objCashRecordsDetails.Where(x => x.isSelected_coin_10c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin10Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "10";
                                        coin.CoinCount = Convert.ToString(coin10Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin5Count = objCashRecordsDetails.Where(x => x.isSelected_coin_5c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin5Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "5";
                                        coin.CoinCount = Convert.ToString(coin5Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin1Count = objCashRecordsDetails.Where(x => x.isSelected_coin_1c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin1Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "1";
                                        coin.CoinCount = Convert.ToString(coin1Count);
                                        lstCoins.Add(coin);
                                    }
                                    // Like Bills, Coins may be an empty list but is set whenever
                                    // the register has records.
                                    denomination.Coins = lstCoins;
                                    // Denomination is attached only in this branch, so for a
                                    // register without records it keeps its default value.
                                    details.Denomination = denomination;
                                }
                                // The entry is added even when the register had no records, so the
                                // result has one entry per active register.
                                cashRecords.Add(details);
                            }
                            if (cashRecords.Count > 0)
                            {
                                // The whole list, one entry per register in the order the query
                                // returned them, becomes the payload. Status and Message both
                                // carry the localized "Success" text.
                                _response.ResponseData = cashRecords;
                                _response.Status = GenericHandler.GetResourceValue("Success", Language);
                                _response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                _response.Message = GenericHandler.GetResourceValue("Success", Language);
                            }
                            else
                            {
                                _response.Message = GenericHandler.GetResourceValue("RecordNotFound", Language);
                                _response.Status = GenericHandler.GetResourceValue("Failed", Language);
                                _response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // No active register exists under the resolved id. ResponseData is
                            // left as the GetCashRecordList constructor set it.
                            _response.Message = GenericHandler.GetResourceValue("RecordNotFound", Language);
                            _response.Status = GenericHandler.GetResourceValue("Failed", Language);
                            _response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        // Same query as the sub-user branch, with the filter terms in a different
                        // order. Here userId is the account's own id.
                        var objectRegisterDetails = context.AddRegister.Where(x => x.ParentUserId == userId && x.IsDeleted == false && x.IsActive == true).ToList();
                        if (objectRegisterDetails != null && objectRegisterDetails.Count > 0)
                        {
                            foreach (var objRegister in objectRegisterDetails)
                            {
                                var details = new GetCashRecords();
                                var register = new RegisterDetail();
                                // As above, the register identity comes from CT_UserId. The same
                                // value links it to its cash records and to CashRegister rows.
                                register.RegisterId = objRegister.CT_UserId;
                                register.RegisterName = objRegister.CT_UserName;
                                register.MacAddress = objRegister.MacAddress;
                                register.AssignTo = objRegister.AssignTo;
                                details.registerDetails = register;
                                // As above, this reads the register's records once, and all later
                                // figures in this block are computed from this in-memory list.
                                var objCashRecordsDetails = context.CashRegisterRecords.Where(x => x.CT_UserId == objRegister.CT_UserId && x.isActive == true && x.isDeleted == false).ToList();
                                if (objCashRecordsDetails != null && objCashRecordsDetails.Count > 0)
                                {
                                    var lstBills = new List<BillsList>();
                                    var lstCoins = new List<CoinsList>();
                                    var denomination = new DenominationDetail();
                                    var CTUserId = objRegister.CT_UserId;
                                    // Earliest creation time over all of the register's records,
                                    // formatted with the current culture.
                                    details.FirstInOutTime = Convert.ToString(objCashRecordsDetails.OrderBy(x => x.CreatedDate).Select(x => x.CreatedDate).FirstOrDefault());
                                    // As in the sub-user branch, only cash-out records are
                                    // ordered. It takes the CashOutAmount of the newest cash-out
                                    // record, and a null amount becomes 0.
                                    details.LastWithdrawalAmount = Convert.ToDouble(objCashRecordsDetails.Where(x => x.IsCashOut == true).OrderByDescending(x => x.CreatedDate).Select(x => x.CashOutAmount).FirstOrDefault());
                                    // This takes the date from any row flagged as last submitted
                                    // for this register, with no ordering applied.
                                    details.LastSubmittedDate = Convert.ToString(context.CashRegister.Where(x => x.RegisterId == CTUserId && x.IsDeleted == false && x.IsLastSubmitted == true).Select(x => x.CreatedDate).FirstOrDefault());
                                    // These are declared with var, so their types are whatever Sum
                                    // returns for each column. The explicit casts below convert
                                    // them to double and int.
                                    var cash = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCash);
                                    var check = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalCheck);
                                    var eft = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.TotalTipOnCard);
                                    var noOfChecks = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.NoOfChecks);
                                    details.TotalCashSale = (double)cash;
                                    details.TotalCheckSale = (double)check;
                                    details.TotalTipOnCard = (double)eft;
                                    details.NoOfChecks = (int)noOfChecks;
                                    var otherCash = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId).Sum(x => x.OtherCashAmount);
                                    // Excludes records with the CashInReason reason. It feeds
                                    // details.CashInAmount, while the next sum includes them and
                                    // feeds TotalCashInAmount.
                                    var cashYouBankSaved = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == false && x.Reason != MobileAppStaticValue.CashInReason).Sum(x => x.CashInAmount);
                                    var cashIn = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == false).Sum(x => x.CashInAmount);
                                    // Sums CashOutAmount over cash-out records only. Null amounts
                                    // are skipped, and if there are no cash-out records the total
                                    // is 0.
                                    var cashOut = objCashRecordsDetails.Where(x => x.CT_UserId == CTUserId && x.IsCashOut == true).Sum(x => x.CashOutAmount);
                                    // Each count is the number of records that flagged the note,
                                    // not the number of notes.
                                    int hundredCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_100 == true && x.CT_UserId == CTUserId).Count();
                                    int fiftyCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_50 == true && x.CT_UserId == CTUserId).Count();
                                    int twentyCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_20 == true && x.CT_UserId == CTUserId).Count();
                                    int tenCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_10 == true && x.CT_UserId == CTUserId).Count();
                                    int fiveCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_5 == true && x.CT_UserId == CTUserId).Count();
                                    int twoCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_2 == true && x.CT_UserId == CTUserId).Count();
                                    int oneCount = objCashRecordsDetails.Where(x => x.isSelected_dollar_1 == true && x.CT_UserId == CTUserId).Count();
                                    details.TotalCashInAmount = Convert.ToDouble(cashIn);
                                    details.TotalCashOutAmount = Convert.ToDouble(cashOut);
                                    details.TotalOtherCashAmount = Convert.ToDouble(otherCash);
                                    details.CashInAmount = Convert.ToDouble(cashYouBankSaved);
                                    // Each note entry appears only when at least one record
                                    // flagged it, in descending value order.
                                    if (hundredCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "100";
                                        bill.BillCount = Convert.ToString(hundredCount);
                                        lstBills.Add(bill);
                                    }
                                    if (fiftyCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "50";
                                        bill.BillCount = Convert.ToString(fiftyCount);
                                        lstBills.Add(bill);
                                    }
                                    if (twentyCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "20";
                                        bill.BillCount = Convert.ToString(twentyCount);
                                        lstBills.Add(bill);
                                    }
                                    if (tenCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "10";
                                        bill.BillCount = Convert.ToString(tenCount);
                                        lstBills.Add(bill);
                                    }
                                    if (fiveCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "5";
                                        bill.BillCount = Convert.ToString(fiveCount);
                                        lstBills.Add(bill);
                                    }
                                    if (twoCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "2";
                                        bill.BillCount = Convert.ToString(twoCount);
                                        lstBills.Add(bill);
                                    }
                                    if (oneCount > 0)
                                    {
                                        BillsList bill = new BillsList();
                                        bill.Bill = "1";
                                        bill.BillCount = Convert.ToString(oneCount);
                                        lstBills.Add(bill);
                                    }
                                    denomination.Bills = lstBills;
                                    // Coin entries follow the note pattern, from 50 down to 1,
                                    // with both fields as strings.
                                    var coin50Count = objCashRecordsDetails.Where(x => x.isSelected_coin_50c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin50Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "50";
                                        coin.CoinCount = Convert.ToString(coin50Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin25Count = objCashRecordsDetails.Where(x => x.isSelected_coin_25c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin25Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "25";
                                        coin.CoinCount = Convert.ToString(coin25Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin10Count = objCashRecordsDetails.Where(x => x.isSelected_coin_10c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin10Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "10";
                                        coin.CoinCount = Convert.ToString(coin10Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin5Count = objCashRecordsDetails.Where(x => x.isSelected_coin_5c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin5Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "5";
                                        coin.CoinCount = Convert.ToString(coin5Count);
                                        lstCoins.Add(coin);
                                    }
                                    var coin1Count = objCashRecordsDetails.Where(x => x.isSelected_coin_1c == true && x.CT_UserId == CTUserId).Count();
                                    if (coin1Count > 0)
                                    {
                                        CoinsList coin = new CoinsList();
                                        coin.Coin = "1";
                                        coin.CoinCount = Convert.ToString(coin1Count);
                                        lstCoins.Add(coin);
                                    }
                                    denomination.Coins = lstCoins;
                                    details.Denomination = denomination;
                                }
                                // Added whether or not the register had records, so a register
                                // without records still appears with only its identity set.
                                cashRecords.Add(details);
                            }
                            if (cashRecords.Count > 0)
                            {
                                // Success is reported with the full list, with Status and Message
                                // both set to the localized "Success" text.
                                _response.ResponseData = cashRecords;
                                _response.Status = GenericHandler.GetResourceValue("Success", Language);
                                _response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                _response.Message = GenericHandler.GetResourceValue("Success", Language);
                            }
                            else
                            {
                                _response.Message = GenericHandler.GetResourceValue("RecordNotFound", Language);
                                _response.Status = GenericHandler.GetResourceValue("Failed", Language);
                                _response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // Returned when the account has no active, undeleted register.
                            _response.Message = GenericHandler.GetResourceValue("RecordNotFound", Language);
                            _response.Status = GenericHandler.GetResourceValue("Failed", Language);
                            _response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception in the lookup or aggregation ends here after being logged. The
                // messages use whatever Language held at the time of the failure, which is "US" if
                // the failure came before the language lookup.
                ErrorLogging.LogError(ex);
                _response.Message = GenericHandler.GetResourceValue("RecordNotFound", Language);
                _response.Status = GenericHandler.GetResourceValue("Failed", Language);
                _response.StatusCode = MobileAppStaticValue.statusCodeFailed;
            }
            // The response is returned from here in all cases, because no path inside the try
            // returns early.
            return _response;
        }
        #endregion
    }
}
