/*
 * Defines the request and response shapes for cash tracking: registers, cash counts by
 * denomination, past-count lookups, cash records and register settings. Most responses share a
 * Message, StatusCode and Status envelope with a ResponseData payload whose type varies by class.
 * Cash count data appears in three forms: per-denomination integer counters, a DenominationDetail
 * of string pairs, and string totals that default to "0.00". No class computes anything. Every
 * total, count and flag is whatever the caller or deserializer assigns, so the code that fills
 * them must keep them consistent.
 */
using System;
using System.Collections.Generic;

namespace MobileApp.Model.CashTrackingModel
{
    /// <summary>
    /// Describes one register as listed to a user. TotalCash is a nullable double, so a register
    /// with no recorded cash can report null rather than 0. CreatedDate and ModifiedDate are plain
    /// strings whose format nothing here checks or parses.
    /// </summary>
    public class CTRegisterResponse
    {
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string DeviceName { get; set; }
        public string AssignTo { get; set; }
        public string MerchantId { get; set; }
        public string MacAddress { get; set; }
        public double? TotalCash { get; set; }
        public Nullable<int> CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public Nullable<int> ModifiedBy { get; set; }
        public string ModifiedDate { get; set; }
        public Nullable<int> UserId { get; set; }
        public string UserName { get; set; }
        public Nullable<int> ParentUserId { get; set; }
        public Nullable<int> RoleId { get; set; }
        public string RoleName { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public Nullable<bool> IsDeleted { get; set; }
        public string LoggedInUserName { get; set; }
        public string TerminalId { get; set; }
        /// <summary>
        /// Non-nullable, so these two permission flags read false when the source omits them.
        /// </summary>
        public bool isEmployeeAllowedToCashDrawer { get; set; }
        public bool isEmployeeAllowedToCashInOut { get; set; }
    }

    /// <summary>
    /// Pairs each bill or coin label with its count, both as strings. Both lists are null until
    /// assigned, so readers must check them before iterating.
    /// </summary>
    public class DenominationDetail
    {
        public List<BillsList> Bills { get; set; }
        public List<CoinsList> Coins { get; set; }
    }

    public class BillsList
    {
        public string Bill { get; set; }
        public string BillCount { get; set; }

    }

    public class CoinsList
    {
        public string Coin { get; set; }
        public string CoinCount { get; set; }
    }

    /// <summary>
    /// Identifies whose cash detail is wanted: the logged-in user, the optional parent user and the
    /// register.
    /// </summary>
    public class EmployeeCashDetailRequest
    {
        public string LoggedInUserName { get; set; }
        public int? ParentUserId { get; set; }
        public int RegisterId { get; set; }
    }

    /// <summary>
    /// The totals are strings preset to "0.00", so an unfilled object still shows zero amounts.
    /// NoOfChecks and LastSubmittedDate have no default and stay null.
    /// </summary>
    public class EmployeeTransactionDetail
    {
        public string TotalCashSale { get; set; } = "0.00";
        public string TotalCheckSale { get; set; } = "0.00";
        public string TotalTipOnCard { get; set; } = "0.00";
        public string NoOfChecks { get; set; }
        public string LastSubmittedDate { get; set; }
    }

    /// <summary>
    /// Carries one completed cash count. The twelve Count_ fields hold how many of each note or
    /// coin were counted, but nothing here turns them into the string totals. For example, setting
    /// Count_dollar_20 = 3 and Count_coin_25c = 4 leaves TotalCashAmount at "0.00" until other code
    /// sets it to "61.00". Checks and Denomination are null until assigned.
    /// </summary>
    public class FinalCashCountRequest
    {
        public int CashCountId { get; set; }
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string MacAddress { get; set; }
        public string AssignTo { get; set; }
        public int? ParentUserId { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsSubUser { get; set; }
        public string CreatedDateTime { get; set; }
        public string TotalCheckAmount { get; set; } = "0.00";
        public string TotalCashSale { get; set; } = "0.00";
        public string TotalCashInAmount { get; set; } = "0.00";
        public string TotalCashOutAmount { get; set; } = "0.00";
        public string TotalTipOnCard { get; set; } = "0.00";
        public string ExtraCashAmount { get; set; } = "0.00";
        public string TotalCashAmount { get; set; } = "0.00";
        public string TotalAmount { get; set; } = "0.00";
        public int Count_dollar_100 { get; set; }
        public int Count_dollar_50 { get; set; }
        public int Count_dollar_20 { get; set; }
        public int Count_dollar_10 { get; set; }
        public int Count_dollar_5 { get; set; }
        public int Count_dollar_2 { get; set; }
        public int Count_dollar_1 { get; set; }
        public int Count_coin_50c { get; set; }
        public int Count_coin_25c { get; set; }
        public int Count_coin_10c { get; set; }
        public int Count_coin_5c { get; set; }
        public int Count_coin_1c { get; set; }
        public bool IsCountWithDenomination { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        /// <summary>
        /// Set to 0 rather than null, so a count built without a user reports 0. It is only null if
        /// null is assigned explicitly.
        /// </summary>
        public int? UserId { get; set; } = 0;
        public List<CheckDetails> Checks { get; set; }
        public DenominationDetail Denomination { get; set; }
    }

    /// <summary>
    /// Uses FinalCashCountRequest as its payload type, so the request and response sides share one
    /// shape.
    /// </summary>
    public class FinalCashCountResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public FinalCashCountRequest ResponseData { get; set; }

    }

    public class GetCashRecordDetail
    {
        public RecordResponseData ResponseData { get; set; }
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Same envelope as GetCashRecordDetail, but with a list payload in which each GetCashRecords
    /// entry carries its own register details. The list is null when absent, not empty.
    /// </summary>
    public class GetCashRecordList
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<GetCashRecords> ResponseData { get; set; }
    }

    /// <summary>
    /// Summarizes cash activity for one register with double amounts, unlike the string totals of
    /// FinalCashCountRequest, so moving values between them needs formatting or parsing.
    /// FirstInOutTime and LastSubmittedDate are strings.
    /// </summary>
    public class GetCashRecords
    {
        public RegisterDetail registerDetails { get; set; }
        public double CashInAmount { get; set; }
        public double TotalCashInAmount { get; set; }
        public double TotalCashOutAmount { get; set; }
        public double TotalOtherCashAmount { get; set; }
        public string FirstInOutTime { get; set; }
        public double LastWithdrawalAmount { get; set; }
        public double TotalCashSale { get; set; }
        public double TotalCheckSale { get; set; }
        public double TotalTipOnCard { get; set; }
        public int NoOfChecks { get; set; }
        public string LastSubmittedDate { get; set; }

        public DenominationDetail Denomination { get; set; }
    }



    /// <summary>
    /// Has every field of FinalCashCountRequest, with the same "0.00" and 0 defaults, plus
    /// CashRecordData. The two are separate types, so one cannot be assigned to the other without
    /// copying each field.
    /// </summary>
    public class GetPastCountDetail
    {
        public int CashCountId { get; set; }
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string MacAddress { get; set; }
        public string AssignTo { get; set; }
        public int? ParentUserId { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsSubUser { get; set; }
        public string CreatedDateTime { get; set; }
        public string TotalCheckAmount { get; set; } = "0.00";
        public string TotalCashSale { get; set; } = "0.00";
        public string TotalCashInAmount { get; set; } = "0.00";
        public string TotalCashOutAmount { get; set; } = "0.00";
        public string TotalTipOnCard { get; set; } = "0.00";
        public string ExtraCashAmount { get; set; } = "0.00";
        public string TotalCashAmount { get; set; } = "0.00";
        public string TotalAmount { get; set; } = "0.00";
        public int Count_dollar_100 { get; set; }
        public int Count_dollar_50 { get; set; }
        public int Count_dollar_20 { get; set; }
        public int Count_dollar_10 { get; set; }
        public int Count_dollar_5 { get; set; }
        public int Count_dollar_2 { get; set; }
        public int Count_dollar_1 { get; set; }
        public int Count_coin_50c { get; set; }
        public int Count_coin_25c { get; set; }
        public int Count_coin_10c { get; set; }
        public int Count_coin_5c { get; set; }
        public int Count_coin_1c { get; set; }
        public bool IsCountWithDenomination { get; set; }
        public bool IsActive { get; set; }
        public bool IsDeleted { get; set; }
        public int? UserId { get; set; } = 0;
        public List<CheckDetails> Checks { get; set; }
        public DenominationDetail Denomination { get; set; }
        public List<CashRecordRequest> CashRecordData { get; set; }

    }

    public class GetCashRegisterResponse
    {
        public List<AddCashRegisterRequest> ResponseData { get; set; }
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
    }

    public class GetPastCountDetailResponse
    {
        public GetPastCountDetail ResponseData { get; set; }
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
    }
    /// <summary>
    /// The defaults ask for all registers (IsAllRegister true, RegisterId 0), with paging counters
    /// at zero and IsPageSetUp false. RowCount and PacketCount have same-named counterparts on
    /// GetPastCountResponse, which adds IsDataLeft.
    /// </summary>
    public class GetPastCountListRequest
    {
        public int RegisterId { get; set; } = 0;
        public string StartDateTime { get; set; }
        public string LoggedInUserName { get; set; }
        public bool IsAllRegister { get; set; } = true;
        public int? ParentUserId { get; set; }
        public bool IsPageSetUp { get; set; } = false;
        public int RowCount { get; set; } = 0;
        public int PacketCount { get; set; } = 0;
        public int CashCountId { get; set; } = 0;
    }
    /// <summary>
    /// PacketCount, RowCount and IsDataLeft sit next to the list payload, and nothing in this class
    /// ties them to the list's length, so ResponseData.Count need not equal RowCount.
    /// </summary>
    public class GetPastCountResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<FinalCashCountRequest> ResponseData { get; set; }
        public int PacketCount { get; set; }
        public int RowCount { get; set; }
        public bool IsDataLeft { get; set; }

    }
    /// <summary>
    /// Groups one register's details with its list of completed counts.
    /// </summary>
    public class GetPastCountResponseData
    {
        public RegisterDetail registerDetails { get; set; }
        public List<FinalCashCountRequest> FinalCashCountDetail { get; set; }
    }

      #region Retrieving GetCashRegisterData Because In the register count screen we need the denominations list so therefore we need the getcashregisterdata object.
    /// <summary>
    /// Describes a register together with its owner, role and settings flags. Bills and Coins are
    /// plain string lists, separate from the DenominationDetail pairs used elsewhere. isRegisterNew
    /// starts true, every other bool starts false, and isSubUser starts null.
    /// </summary>
    public class GetRegisterResponse
    {
        /// <summary>
        /// CT_UserId is a string here, while RoleID, CreatedBy and ParentUserId are ints that read
        /// 0 when unset.
        /// </summary>
        public string CT_UserId { get; set; }
        public string CT_UserName { get; set; }
        public string MerchantId { get; set; }
        public string DeviceName { get; set; }
        public string Terminal_Id { get; set; }
        public string LoggedInUserName { get; set; }
        public bool? isSubUser { get; set; }
        public string ListofMailId { get; set; }
        public bool IsAdmin { get; set; }

        public bool IsOwner { get; set; }
        public string RoleName { get; set; }
        public int RoleID { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
        public int ParentUserId { get; set; }
        public bool isRegister { get; set; }
        public bool isRegisterNew { get; set; } = true;
        public bool isPastCount { get; set; }
        public bool isActive { get; set; }
        public bool isDeleted { get; set; }
        public bool isEmailDailyshiftRepost { get; set; }
        public bool isEmployeeAllowedToManageShift { get; set; }

        public string CashOutToUser { get; set; }

        public List<string> Bills { get; set; }
        public List<string> Coins { get; set; }

        public string AdditionalDeviceName { get; set; }
        public DeviceTransaction DeviceTransactionRecords { get; set; }

        public ManagerTransaction ManagerTransactionRecords { get; set; }

        public EmployeeTransaction EmployeeTransactionRecords { get; set; }

        /// <summary>
        /// DeviceTransaction, ManagerTransaction and EmployeeTransaction have identical string
        /// fields but are distinct nested types, so a value of one cannot be assigned to a property
        /// of another.
        /// </summary>
        public class DeviceTransaction
        {

            public string CashCount { get; set; }
            public string CheckCount { get; set; }
            public string CreditCardCount { get; set; }
        }

        public class ManagerTransaction
        {

            public string CashCount { get; set; }
            public string CheckCount { get; set; }
            public string CreditCardCount { get; set; }
        }

        public class EmployeeTransaction
        {

            public string CashCount { get; set; }
            public string CheckCount { get; set; }
            public string CreditCardCount { get; set; }
        }
    }
    #endregion

    /// <summary>
    /// Selects a report by name and type id for a logged-in user. ParentUserId is a non-nullable
    /// int here, unlike the nullable one on EmployeeCashDetailRequest, so it reads 0 when unset.
    /// </summary>
    public class GetTransactionReportRequest
    {
        public string LoggedInUserName { get; set; }
        public int ParentUserId { get; set; }
        public string ReportName { get; set; }
        public int ReportTypeId { get; set; }
    }

    /// <summary>
    /// Cash totals for one register as doubles, with the denomination breakdown and the individual
    /// cash records. Denomination and CashRecordData are null until assigned.
    /// </summary>
    public class RecordResponseData
    {
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string AssignTo { get; set; }
        public bool IsDenominationCount { get; set; }
        public double TotalCashInAmount { get; set; }
        public double TotalCashOutAmount { get; set; }
        public double TotalOtherCashAmount { get; set; }
        public double TotalCash { get; set; }
        public double TotalCheck { get; set; }
        public double TotalTipOnCard { get; set; }
        public int NoOfChecks { get; set; }

        public DenominationDetail Denomination { get; set; }
        public List<CashRecordRequest> CashRecordData { get; set; }
    }

    /// <summary>
    /// Minimal register identity reused by GetCashRecords, GetPastCountResponseData and
    /// CheckPermissionResponse.
    /// </summary>
    public class RegisterDetail
    {
        public int RegisterId { get; set; }
        public string RegisterName { get; set; }
        public string MacAddress { get; set; }
        public string AssignTo { get; set; }
    }

    public class RegisterListResponse
    {
        public List<CTRegisterResponse> ResponseData { get; set; }
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// RegisterId is a long here, while most register ids elsewhere in this file are int, so
    /// copying it into those needs an explicit cast that cannot hold values above int.MaxValue.
    /// IsActive and isRegisterNew default to true.
    /// </summary>
    public class RegisterRequest
    {
        public long RegisterId { get; set; }
        public string DeviceName { get; set; }
        public string LoggedInUserName { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public int ParentUserId { get; set; }
        public string RegisterName { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
        public string StartDateTime { get; set; }
        public int? UserId { get; set; }
        public bool? isSubUser { get; set; }
        public int RoleID { get; set; }
        public string CT_UserId { get; set; }
        public string CT_UserName { get; set; }
        public bool IsDeleted { get; set; }
        public string AdditionalDevice { get; set; }
        public bool isEmployeeAllowedToManageShift  { get; set; }
        public bool isEmailDailyshiftRepost { get; set; }
        public bool isPastCount { get; set; }
        public string ListofMailId { get; set; }
        public bool IsActive { get; set; } = true;
        public bool isRegisterNew { get; set; } = true;
    }
    /// <summary>
    /// Carries the status envelope plus the same register fields as RegisterRequest, without
    /// AdditionalDevice, ListofMailId, isRegisterNew and the shift, email and past-count flags.
    /// IsActive still defaults to true.
    /// </summary>
    public class RegisterResponse
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public long RegisterId { get; set; }
        public string DeviceName { get; set; }
        public string LoggedInUserName { get; set; }
        public string MerchantId { get; set; }
        public string TerminalId { get; set; }
        public int ParentUserId { get; set; }
        public string RegisterName { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedDate { get; set; }
        public string ModifiedDate { get; set; }
        public string StartDateTime { get; set; }
        public int? UserId { get; set; }
        public bool? isSubUser { get; set; }
        public int RoleID { get; set; }
        public string CT_UserId { get; set; }
        public string CT_UserName { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsActive { get; set; } = true;
    }
    /// <summary>
    /// Envelope whose payload is a list of GetRegisterResponse entries.
    /// </summary>
    public class RegisterResponseList
    {
        public string Message { get; set; }
        public string StatusCode { get; set; }
        public string Status { get; set; }
        public List<GetRegisterResponse> ResponseData { get; set; }
    }
    /// <summary>
    /// Has no fields, only an empty public constructor equal to the one C# would supply, so
    /// instances carry no data.
    /// </summary>
    public class SetTransactionList
    {
        public SetTransactionList()
        {
        }
    }

}
