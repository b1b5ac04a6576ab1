/*
 * Enumerations shared across the app: message kinds, log and status labels, report and transaction
 * types, tag lengths, payment methods, user roles and cash denominations. Values are set
 * explicitly and several skip numbers or share them. Any cast to or from an int therefore depends
 * on these exact numbers, not on declaration order.
 */
using System;

namespace MobileApp.Utility
{
    /// <summary>
    /// Values jump from 5 to 13, 24 and 25; default(MessageType) is None.
    /// </summary>
    public enum MessageType
    {
        None = 0,
        CreditSale = 1,
        CreditReversalRequest = 2,
        CreditRefundRequest = 3,
        CashRefundRequest = 4,
        DebitrefundRequest = 5,
        Cash = 13,
        CashAmountRefund = 24,
        CashAmountRestaurantRefund = 25
    }
    /// <summary>
    /// Members run from 0 to 87 without gaps. Names that differ only by case are distinct members,
    /// e.g. both is 65 and Both is 76, and case-sensitive Enum.Parse keeps them apart.
    /// </summary>
    public enum MessageLog
    {
        DataWireIdNotFound = 0,
        UserAgent = 1,
        ServiceCost = 2,
        TransactionTime = 3,
        PayloadMessage = 4,
        Retry = 5,
        TransactionCancel = 6,
        Status = 7,
        ReturnCode = 8,
        Did = 9,
        ServiceProvider = 10,
        MaxTransactionsInPackage = 11,
        Ok = 12,
        ApplicationId = 13,
        ServiceId = 14,
        ClientRefId = 15,
        AccessDenied = 16,
        MerchantRegistered = 17,
        RegistrationCancel = 18,
        RegistrationSuccess = 19,
        RegistrationFailed = 20,
        AuthenticationError = 21,
        StatusSuccess = 22,
        StatusOk = 23,
        UnreachableUrlResponse = 24,
        InvalidBuypassId = 25,
        StatusCodeAuthenticationError = 26,
        StatusCodeUnknownServiceid = 27,
        StatusCodeWrongSessionContext = 28,
        StatusCodeAccessDenied = 29,
        StatusCodeFailed = 30,
        StatusCodeRetry = 31,
        StatusCodeTimeOut = 32,
        StatusCodeXmlError = 33,
        StatusCodeOtherError = 34,
        /// <summary>
        /// The digits in these names are not the values: StatusCode200 is 36, not 200.
        /// </summary>
        StatusCode008 = 35,
        StatusCode200 = 36,
        StatusCode201 = 37,
        StatusCode202 = 38,
        StatusCode203 = 39,
        StatusCode204 = 40,
        StatusCode205 = 41,
        StatusCode206 = 42,
        StatusCode405 = 43,
        StatusCode505 = 44,
        NoResponse = 45,
        RequestInValid = 46,
        RespClientId = 47,
        URL = 48,
        PayloadText = 49,
        ServiceIdText = 50,
        LabelInfo = 51,
        LabelDebug = 52,
        LabelError = 53,
        TimeStamp = 54,
        ReceiptMessage = 55,
        ReplaceResponse = 56,
        Pointer = 57,
        Due = 58,
        Canceled = 59,
        Success = 60,
        Cash = 61,
        Overdue = 62,
        Paid = 63,
        Failed = 64,
        both = 65,
        sms = 66,
        email = 67,
        Refund = 68,
        Invoice = 69,
        Check = 70,
        Cheque = 71,
        MRDC = 72,
        EMV = 73,
        Redeem = 74,
        Recurring = 75,
        Both = 76,
        Approval = 77,
        Checking = 78,
        Voided = 79,
        Whatsapp = 80,
        WT = 81,
        WE = 82,
        ET = 83,
        WET = 84,
        PartiallyPaid = 85,
        Scheduled = 86,
        Refunded = 87
    }
    /// <summary>
    /// Starts at 1, so default(ReportType) of 0 matches no member.
    /// </summary>
    public enum ReportType
    {
        Detail = 1,
        FromToDateDetail = 2,
        TotalReport = 3
    }
    /// <summary>
    /// Starts at 0, so an unset TransactionType reads as cash.
    /// </summary>
    public enum TransactionType
    {
        cash = 0,
        emv = 1,
        invoice = 2,
        redeem = 3,
        refund = 4

    }
    public enum EncodedCode
    {
        Amount = 1,
        DateTime = 2,
        CardNumber = 3,
        FilterId = 4
    }
    /// <summary>
    /// A leading underscore makes the tag text a valid identifier, and the value is the length
    /// paired with that tag, e.g. _9F02 is 6. Several members share a value (6, 16, 13, 2, 0 and
    /// others), so turning a number back into a name is ambiguous; look members up by name.
    /// </summary>
    public enum TagLengthWithName
    {
        _57 = 13,
        _82 = 2,
        _95 = 5,
        _9A = 3,
        _9C = 1,
        _5F24 = 3,
        _5F2A = 2,
        _5F34 = 1,
        _9F02 = 6,
        _9F03 = 6,
        _9F09 = 2,
        _9F1A = 2,
        _9F1E = 8,
        _9F26 = 8,
        _9F27 = 1,
        _9F33 = 3,
        _9F34 = 3,
        _9F35 = 1,
        _9F36 = 2,
        _9F37 = 4,
        _9F39 = 1,
        _9F41 = 4,
        _84 = 7,
        _9F10 = 18,
        _9F6E = 0,
        _9F07 = 2,
        _9F06 = 16,
        _4F = 16,
        _9F0D = 5,
        _9F0F = 5,
        _9F12 = 16,
        _9F53 = 0,
        _9F0E = 5,
        _9F6B = 13
    }
    public enum AllowedPayment
    {
        ACH = 1,
        CardTransaction = 2,
        ApplePay = 3,
        GooglePay = 4,
        SamsungPay = 5,
        Wallet = 6,
        GiftCardPay = 7
    }
    /// <summary>
    /// No member has value 4; casting 4 gives an undefined role, for which Enum.IsDefined returns
    /// false.
    /// </summary>
    public enum UserRole
    {
        Admin = 1,
        Employee = 2,
        Manager = 3,
        Owner = 5,
        Cashier = 6,
        Waiter = 7
    }
    /// <summary>
    /// Each value equals the bill's face value in dollars, e.g. dollar_Twenty is 20.
    /// </summary>
    public enum DenominationBill
    {
        dollar_Hundred = 100,
        dollar_Fifty = 50,
        dollar_Twenty = 20,
        dollar_Ten = 10,
        dollar_Five = 5,
        dollar_Two = 2,
        dollar_One = 1
    }
    /// <summary>
    /// Declared out of numeric order, but Enum.GetValues returns them sorted by value: 1, 5, 10,
    /// 25, 50.
    /// </summary>
    public enum DenominationCoin
    {
        coin_TwentyFive = 25,
        coin_Fifty = 50,
        coin_One = 1,
        coin_Five = 5,
        coin_Ten = 10
    }
}
