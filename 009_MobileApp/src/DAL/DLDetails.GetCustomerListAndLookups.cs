/*
 * Reads saved cards, customers, invoice numbers, tip settings, debit transactions and receipt
 * settings from the MobileApp_Entities database and turns them into response objects for the
 * mobile app. Four of the public methods first resolve the caller through
 * usp_MultipleMobileMerchantIdByEmailId and use GetUserLanguage to pick the language for every
 * GenericHandler.GetResourceValue message. Three of those four then switch to the parent user id
 * when the caller is a sub-user, so the data is read at the account-owner level. The two card
 * checks work on a context their caller supplies and return a count instead of a response. Every
 * method catches its own exceptions and logs them through ErrorLogging. The card checks then
 * return 0, and the other methods return a failure response.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Method for checking Card Details
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="CardNumber"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int checkCustCardNumberExists(MobileApp_Entities _db, string CardNumber, int userId)
        {
            // Returns 1 as soon as any active card on file for userId decrypts to exactly
            // CardNumber, and 0 otherwise, so it never counts past one. Empty input, no match and
            // any exception during the query or decryption all give 0. The _db context belongs to
            // the caller and is not disposed here.
            int duplicateCount = 0;
            try
            {
                // A null or empty CardNumber skips the lookup entirely and falls through to return
                // 0.
                if (!string.IsNullOrEmpty(CardNumber))
                {

                    // PrimaryAccountNumber is stored encrypted, so the match cannot be made in the
                    // query. All active card numbers of this user are loaded and decrypted one at
                    // a time in memory. Cards with IsActive not true are left out, so they never
                    // count as a duplicate.
                    List<string> cardONFileInfoList = _db.CardONFileInfo.Where(x => x.UserId == userId && x.IsActive == true).Select(x => x.PrimaryAccountNumber).ToList();
                    {
                        foreach (var cardNumber in cardONFileInfoList)
                        {
                            if (!string.IsNullOrEmpty(cardNumber))
                            {
                                // Rows with an empty stored value are skipped, and so are rows
                                // whose decryption gives an empty string; neither kind is ever
                                // compared.
                                string decryptCardNumber = EncryptManager.Decrypt(cardNumber);
                                if (!string.IsNullOrEmpty(decryptCardNumber))
                                {
                                    // string.Equals is ordinal and case-sensitive, so the incoming
                                    // number must be formatted exactly like the decrypted value. A
                                    // number with extra spaces or dashes does not match.
                                    if (decryptCardNumber.Equals(CardNumber))
                                    {
                                        duplicateCount++;
                                        // Returning on the first hit caps the result at 1, even if
                                        // the same number is on file several times.
                                        return duplicateCount;
                                    }
                                }
                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed. The method then returns duplicateCount,
                // which is still 0 here because the only increment is followed at once by a
                // return.
                ErrorLogging.LogError(ex);
            }
            return duplicateCount;
        }
        /// <summary>
        /// Method for checking Card Details
        /// </summary>
        /// <param name="_db"></param>
        /// <param name="CardNumber"></param>
        /// <param name="userId"></param>
        /// <param name="COFId"></param>
        /// <returns></returns>
        public int checkCustCardNumberExistsByCOfId(MobileApp_Entities _db, string CardNumber, int userId, int COFId)
        {
            // Same check as checkCustCardNumberExists, except that the card with the given COFId
            // is left out. This way a card that is being edited and keeps its own number is not
            // reported as a duplicate of itself. Returns 1 on the first other active card of
            // userId whose decrypted number equals CardNumber, and 0 otherwise.
            int duplicateCount = 0;
            try
            {
                if (!string.IsNullOrEmpty(CardNumber))
                {

                    // The COFId filter is the only difference from the check above. Passing a
                    // COFId that belongs to no row of this user excludes nothing, and the result
                    // is then the same as in checkCustCardNumberExists.
                    List<string> cardONFileInfoList = _db.CardONFileInfo.Where(x => x.COFId != COFId && x.UserId == userId && x.IsActive == true).Select(x => x.PrimaryAccountNumber).ToList();
                    {
                        foreach (var cardNumber in cardONFileInfoList)
                        {
                            if (!string.IsNullOrEmpty(cardNumber))
                            {
                                // Decryption runs per row in memory for the same reason as above:
                                // the stored numbers cannot be compared inside the query.
                                string decryptCardNumber = EncryptManager.Decrypt(cardNumber);

                                if (!string.IsNullOrEmpty(decryptCardNumber))
                                {
                                    if (decryptCardNumber.Equals(CardNumber))
                                    {
                                        duplicateCount++;
                                        // The first match ends the scan with 1. Later rows are
                                        // neither decrypted nor compared.
                                        return duplicateCount;
                                    }
                                }
                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure, including a decryption error on one row, is logged and the method
                // returns 0.
                ErrorLogging.LogError(ex);
            }
            return duplicateCount;
        }

        /// <summary>
        /// For Customer List against particulart Merchant Id and their Users
        /// </summary>
        /// <param name="CustomerName"></param>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <param name="StartDateTime"></param>
        /// <returns></returns>
        public CustomerResponse GetCustomerList(string CustomerName, string LoggedInUserName, int ParentUserId, DateTime StartDateTime)
        {
            // Resolves the caller and switches to the parent account for a sub-user. It then
            // returns that account's active, non-deleted customers whose full name contains
            // CustomerName, each with at most one active card attached. The name search runs only
            // when StartDateTime is left at its default. Any other value returns a
            // CustomersNotFound failure without querying customers.
            CustomerResponse response = new CustomerResponse();
            var customers = new List<Customer>();
            // Stays empty until the caller is resolved, so the invalid-user messages, and any
            // exception raised before GetUserLanguage, are looked up without a user language.
            string UserLanguage = string.Empty;
            try
            {
                using (var _db = new MobileApp_Entities())
                {
                    // The stored procedure maps the login name and ParentUserId to a user row.
                    // Only the first row is used, and no row means an invalid user.
                    var MutipleUserInfo = _db.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(MutipleUserInfo, null))
                    {
                        // The language comes from the logged-in user itself, through its own
                        // UserId and IsSubUser, even though the customers below are read for the
                        // parent account.
                        UserLanguage = GetUserLanguage(Convert.ToInt32(MutipleUserInfo.UserId), Convert.ToBoolean(MutipleUserInfo.IsSubUser));
                        int UserId;
                        // A sub-user sees its parent's customers. For example, a sub-user with
                        // UserId 15 and Parent_UserId 7 gets the customers stored under 7.
                        // Convert.ToInt32 turns a null id into 0.
                        if (MutipleUserInfo.IsSubUser == true)
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.UserId);
                        }

                        // method called for Customer Name
                        if (StartDateTime == Convert.ToDateTime("1/1/0001 12:00:00 AM"))
                        {
                            // The match joins FirstName, a space and LastName before calling
                            // Contains. For example, a search for "Ann Le" finds a customer with
                            // FirstName "Ann" and LastName "Lee". The filter runs in the database
                            // query, together with the IsActive, IsDeleted and owner checks.
                            var lstCustomer = _db.tbl_CustomerInformation.Where(x => (x.FirstName + " " + x.LastName).Contains(CustomerName) && x.IsActive == true
                              && x.UserId == UserId && x.IsDeleted == false).ToList();
                            // An empty result still reaches the success response below, with an
                            // empty ResponseData list.
                            if (lstCustomer != null && lstCustomer.Count > 0)
                            {
                                foreach (var Customer in lstCustomer)
                                {
                                    // Nullable flags and ids fall back to false or 0. The dates
                                    // become strings through Convert.ToString, which gives an
                                    // empty string for null and otherwise uses the current
                                    // culture's date format.
                                    Customer getCustomerList = new Customer()
                                    {
                                        CustomerID = Customer.customerid,
                                        FirstName = Customer.FirstName,
                                        LastName = Customer.LastName,
                                        EmailId = Customer.EmailId,
                                        MobileNumber = Customer.MobileNumber,
                                        IsActive = Customer.IsActive != null ? Convert.ToBoolean(Customer.IsActive) : false,
                                        UserId = Customer.UserId != null ? Convert.ToInt32(Customer.UserId) : 0,
                                        CreatedBy = Customer.CreatedBy != null ? Convert.ToInt32(Customer.CreatedBy) : 0,
                                        CreatedDate = Convert.ToString(Customer.CreateDate),
                                        ModifiedDate = Convert.ToString(Customer.ModifiedDate),
                                        ModifiedBy = Customer.ModifiedBy != null ? Convert.ToInt32(Customer.ModifiedBy) : 0,
                                        Address = Customer.Address,
                                        Street = Customer.Street,
                                        Suite = Customer.Suite,
                                        State = Customer.State,
                                        City = Customer.City,
                                        Country = Customer.Country,
                                        CompanyName = Customer.CompanyName,
                                        ZipCode = Customer.ZipCode,
                                        IsCardOnFile = Customer.IsCardOnFile != null ? Convert.ToBoolean(Customer.IsCardOnFile) : false,
                                        ShippingAddress = Customer.ShippingAddress,
                                        ShippingStreet = Customer.ShippingStreet,
                                        ShippingSuite = Customer.ShippingSuite,
                                        ShippingCity = Customer.ShippingCity,
                                        ShippingState = Customer.ShippingState,
                                        ShippingCountry = Customer.ShippingCountry,
                                        ShippingZipCode = Customer.ShippingZipCode,
                                        WhatsappNumber = Customer.WhatsappNumber,
                                        WhatsappCountryCode = Customer.WhatsappCountryCode

                                    };

                                    // Each customer needs one more query for its active cards, so
                                    // a list of n customers costs n+1 queries in all.
                                    var getcardDetails = _db.CardONFileInfo.Where(x => x.CustomerID == Customer.customerid && x.IsActive == true).ToList();
                                    if (getcardDetails != null && getcardDetails.Count > 0)
                                    {
                                        // The default card wins. For example, with an active
                                        // default card A and a newer non-default card B, A is
                                        // attached.
                                        var getDefualtCardDetail = getcardDetails.Where(x => x.IsDefaultCard == true).FirstOrDefault();
                                        if (getDefualtCardDetail != null)
                                        {
                                            getCustomerList.COFId = getDefualtCardDetail.COFId;
                                            // Only the expiry date is decrypted here. CardNumber
                                            // and PostalCode are copied as they are stored.
                                            getCustomerList.CardExpiryDate = EncryptManager.Decrypt(getDefualtCardDetail.CardExpiryDate);
                                            getCustomerList.CardZipCode = getDefualtCardDetail.PostalCode;
                                            getCustomerList.CardNumber = getDefualtCardDetail.CardNumber;
                                        }
                                        else
                                        {
                                            // With no default card, the most recently created
                                            // active card is used. Cards with the same CreatedDate
                                            // keep the order in which the rows came back. A
                                            // customer with no active card gets no card fields set
                                            // at all.
                                            var Cardlist = getcardDetails.OrderByDescending(x => x.CreatedDate).FirstOrDefault();
                                            if (Cardlist != null)
                                            {
                                                getCustomerList.COFId = Cardlist.COFId;
                                                getCustomerList.CardExpiryDate = EncryptManager.Decrypt(Cardlist.CardExpiryDate);
                                                getCustomerList.CardZipCode = Cardlist.PostalCode;
                                                getCustomerList.CardNumber = Cardlist.CardNumber;
                                            }
                                        }
                                    }
                                    customers.Add(getCustomerList);
                                }
                            }
                            // method called for passing customer respone
                            response.ResponseData = customers;
                            // Message and Status both carry the localized Success text, while
                            // StatusCode carries the code that clients compare against.
                            response.Message = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.Status = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Reached for any StartDateTime other than the default. No customer
                            // query is made, and Status holds the MessageLog.Failed name rather
                            // than a localized text.
                            response.Status = MessageLog.Failed.ToString();
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Message = GenericHandler.GetResourceValue("CustomersNotFound", UserLanguage);
                        }
                    }
                    else
                    {
                        // No user row matched. UserLanguage has not been set at this point.
                        response.Message = GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                        response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from the database or a conversion, is logged and reported
                // as CustomersNotFound. Customers gathered before the exception are not returned,
                // because ResponseData is never set on this path.
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Message = GenericHandler.GetResourceValue("CustomersNotFound", UserLanguage);
                ErrorLogging.LogError(ex);
            }
            return response;
        }

        /// <summary>
        /// Method for getting Invoice number parent wise
        /// </summary>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <returns></returns>
        public InvoiceNumberResponse GetInvoiceNumber(string LoggedInUserName, int ParentUserId)
        {
            // Builds the next invoice number from the last six characters of the parent merchant
            // id, a dash, today's UTC date as MMddyy, a dash, and a four-digit sequence. It starts
            // from the newest stored invoice with the same prefix and steps the sequence until
            // CheckInvoiceAlreadyExists reports no clash.
            InvoiceNumberResponse response = new InvoiceNumberResponse();
            string MerchantId = string.Empty;
            string UniqueMerchantId = string.Empty;
            string Today = string.Empty;
            string Invoicenumber = string.Empty;
            string UserLanguage = string.Empty;
            // Int32.TryParse below overwrites this value and sets it to 0 on failure. An
            // unparsable suffix therefore restarts the sequence at 1 after the increment.
            int maxOrderNumber = 1;
            int intUniqueid = 1;
            bool isChecked = false;
            try
            {
                using (var _db = new MobileApp_Entities())
                {
                    var MutipleUserInfo = _db.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(MutipleUserInfo, null))
                    {
                        UserLanguage = GetUserLanguage(Convert.ToInt32(MutipleUserInfo.UserId), Convert.ToBoolean(MutipleUserInfo.IsSubUser));
                        // When Parent_MerchantId is null, UniqueMerchantId stays empty and the
                        // number begins directly with "-". A value shorter than six characters
                        // makes Substring throw, which ends in the InvalidInvoiceNumber failure.
                        if (MutipleUserInfo.Parent_MerchantId != null)
                        {
                            UniqueMerchantId = MutipleUserInfo.Parent_MerchantId.Substring(MutipleUserInfo.Parent_MerchantId.Length - 6);
                        }
                        // The date is taken in UTC, so the date part, and with it the prefix whose
                        // sequence restarts, changes at midnight UTC rather than at local
                        // midnight.
                        Today = DateTime.UtcNow.ToString("MMddyy");
                        string invoiceCheck = UniqueMerchantId + "-" + Today + "-";
                        // The newest matching row by Id is taken, not the row with the highest
                        // sequence. The two agree only while numbers are stored in increasing
                        // order.
                        var InvoiceDetail = _db.InvoiceDetails.Where(x => x.InvoiceNumber.StartsWith(invoiceCheck)).OrderByDescending(x => x.Id).FirstOrDefault();
                        // When no invoice exists for today's prefix, the made-up suffix "0000"
                        // makes the first number 0001.
                        string maxId = InvoiceDetail != null ? InvoiceDetail.InvoiceNumber : invoiceCheck + "0000";

                        // Worked example: if the newest number ends in 0041, TryParse gives 41,
                        // the increment gives 42, and ToString("0000") pads it to 0042. Past 9999
                        // the format gives five digits, such as 10000, whose last four digits read
                        // back as 0.
                        Int32.TryParse((maxId.Substring(maxId.Length - 4)), out maxOrderNumber);
                        maxOrderNumber++;
                        string invNo = maxOrderNumber.ToString("0000");
                        Invoicenumber = UniqueMerchantId + "-" + Today + "-" + invNo;

                        // Each pass asks CheckInvoiceAlreadyExists whether the candidate is taken.
                        // If it is, the candidate's last four digits are read again and
                        // incremented, so a taken 0042 leads to 0043, then 0044, until a free
                        // number is found. The loop stops only when a free number is found.
                        while (isChecked == false)
                        {
                            if (CheckInvoiceAlreadyExists(Invoicenumber) > 0)
                            {
                                // method call for checking unique invoice number in invoice table

                                Int32.TryParse((Invoicenumber.Substring(Invoicenumber.Length - 4)), out intUniqueid);
                                intUniqueid++;

                                string strUnique = intUniqueid.ToString("0000");
                                Invoicenumber = UniqueMerchantId + "-" + Today + "-" + strUnique;
                                isChecked = false;
                            }
                            else
                            {
                                isChecked = true;
                            }
                        }
                        // The number is only computed here. Nothing in this method writes it to
                        // InvoiceDetails.
                        response.InvoiceNumber = Invoicenumber;

                        // Message is left unset on success, so only Status and StatusCode carry
                        // the outcome.
                        response.LoggedInUserName = LoggedInUserName;
                        response.Status = GenericHandler.GetResourceValue("Success", UserLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including the Substring failure on a short merchant id, ends
                // here. Status holds the MessageLog.Failed name rather than a localized text.
                response.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", UserLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }

        //For Tipsheet setting
        /// <summary>
        /// Method for Getting tip function
        /// </summary>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <returns></returns>
        public TipAdjustmentResponse GetTipDetails(string LoggedInUserName, int ParentUserId)
        {
            // Returns the tip settings of the caller's account, so a sub-user reads its parent's
            // row. Only the first TipAdjustment row of that user is used. With no row, a
            // TipDetailNotFound failure is returned.
            TipAdjustmentResponse response = new TipAdjustmentResponse();
            TipAdjustmentResponseData AppTip = new TipAdjustmentResponseData();
            string UserLanguage = string.Empty;
            int UserId = 0;
            try
            {
                using (var _db = new MobileApp_Entities())
                {
                    var MutipleUserInfo = _db.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(MutipleUserInfo, null))
                    {
                        UserLanguage = GetUserLanguage(Convert.ToInt32(MutipleUserInfo.UserId), Convert.ToBoolean(MutipleUserInfo.IsSubUser));
                        if (MutipleUserInfo.IsSubUser == true)
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.UserId);
                        }
                        // No ordering is applied, so if a user has several rows, the database
                        // decides which one FirstOrDefault returns.
                        var lsttip = _db.TipAdjustment.Where(x => x.UserId == UserId).FirstOrDefault();
                        if (lsttip != null)
                        {
                            AppTip.LoggedInUserName = LoggedInUserName;
                            AppTip.MerchantId = lsttip.MerchantId;
                            // Convert.ToInt32 turns a null tip value into 0, so a missing
                            // percentage looks the same as a zero one.
                            AppTip.Tip1 = Convert.ToInt32(lsttip.Tip1);
                            AppTip.Tip2 = Convert.ToInt32(lsttip.Tip2);
                            AppTip.Tip3 = Convert.ToInt32(lsttip.Tip3);
                            AppTip.IsAllowTip = lsttip.IsAllowTip;
                            AppTip.TipEntry = lsttip.TipEntry;
                            AppTip.TipName1 = lsttip.TipName1;
                            AppTip.TipName2 = lsttip.TipName2;
                            AppTip.TipName3 = lsttip.TipName3;
                            AppTip.TipOn = lsttip.TipOn;
                            AppTip.IsTipActive = lsttip.IsTipActive;
                            AppTip.IsTipSuggestion = lsttip.IsTipSuggestion;
                            AppTip.Tip1Active = lsttip.Tip1Active;
                            AppTip.Tip2Active = lsttip.Tip2Active;
                            AppTip.Tip3Active = lsttip.Tip3Active;
                            // UserId in the response is the owner of the tip row, which for a
                            // sub-user is the parent and not the logged-in user.
                            AppTip.UserId = lsttip.UserId;

                            response.ResponseData = AppTip;
                            response.Message = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.Status = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("TipDetailNotFound", UserLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and reported with the InvalidTip text. ResponseData is
                // not set on this path.
                response.Message = GenericHandler.GetResourceValue("InvalidTip", UserLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);

            }
            return response;
        }

        //For Debit Status Response
        /// <summary>
        /// Database method for fetching Debit transaction related information
        /// </summary>
        /// <param name="SystemTrace"></param>
        /// <param name="TerminalId"></param>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public TransactionDetailsDebitResponse GetDebitTransactionDetails(int SystemTrace, string TerminalId, int UserId)
        {
            // Looks up transactions by system trace, terminal id and user id, and keeps only those
            // that have an authorization code. For each one it returns the payment mode, the type
            // and six flags derived from the type string. It does not resolve a user or a language
            // first, unlike the methods that take a login name.
            TransactionDetailsDebitResponse response = new TransactionDetailsDebitResponse();
            List<TransactionDetailsDebitResponseData> lstResponse = new List<TransactionDetailsDebitResponseData>();
            TransactionInfo transInfo = new TransactionInfo();
            string UserLanguage = string.Empty;
            try
            {
                using (var _db = new MobileApp_Entities())
                {
                    // Rows with a null AuthCode are dropped. UserId is used exactly as given, with
                    // no switch to a parent account.
                    var lsttransInfo = _db.TransactionInfo.Where(x => x.SystemTrace == SystemTrace && x.TerminalID == TerminalId && x.UserId == UserId && x.AuthCode != null).ToList();
                    if (lsttransInfo != null && lsttransInfo.Count > 0)
                    {
                        foreach (var obj in lsttransInfo)
                        {
                            TransactionDetailsDebitResponseData DebitResponse = new TransactionDetailsDebitResponseData()
                            {
                                PaymentMode = obj.PaymentMode,
                                TransactionType = obj.TransactionType,
                            };
                            // Each flag has its own substring test on TransactionType, so the
                            // flags are independent of each other. A type that contains none of
                            // the six markers leaves all six false. Contains is case-sensitive, so
                            // "debitsale" sets nothing. A null TransactionType throws and ends in
                            // the catch below.
                            if (obj.TransactionType.Contains("DebitSale"))
                            {
                                DebitResponse.IsDebitSale = true;
                            }
                            else
                            {
                                DebitResponse.IsDebitSale = false;
                            }

                            if (obj.TransactionType.Contains("DebitrefundRequest"))
                            {
                                DebitResponse.IsRefundDebitSale = true;
                            }
                            else
                            {
                                DebitResponse.IsRefundDebitSale = false;
                            }
                            if (obj.TransactionType.Contains("DebitReversalRequest"))
                            {
                                DebitResponse.IsDebitVoidSale = true;
                            }
                            else
                            {
                                DebitResponse.IsDebitVoidSale = false;
                            }
                            if (obj.TransactionType.Contains("CreditSale"))
                            {
                                DebitResponse.IsCreditSale = true;
                            }
                            else
                            {
                                DebitResponse.IsCreditSale = false;
                            }
                            if (obj.TransactionType.Contains("CreditRefundRequest"))
                            {
                                DebitResponse.IsRefundCreditSale = true;
                            }
                            else
                            {
                                DebitResponse.IsRefundCreditSale = false;
                            }
                            if (obj.TransactionType.Contains("CreditReversalRequest"))
                            {
                                DebitResponse.IsCreditVoidSale = true;
                            }
                            else
                            {
                                DebitResponse.IsCreditVoidSale = false;
                            }

                            DebitResponse.TipAmount = obj.TipAmount;
                            // Convert.ToBoolean maps a null PinFlag to false.
                            DebitResponse.Pinfalg = Convert.ToBoolean(obj.PinFlag);
                            DebitResponse.UserId = obj.UserId;

                            // SystemTrace is returned as text; for example, 123 becomes "123".
                            DebitResponse.SystemTrace = Convert.ToString(obj.SystemTrace);
                            DebitResponse.TerminalId = obj.TerminalID;
                            lstResponse.Add(DebitResponse);
                        }
                        // Every matched row appears in the list, so a trace and terminal pair with
                        // several authorized rows returns several entries.
                        response.ResponseData = lstResponse;
                        response.Message = GenericHandler.GetResourceValue("Success", UserLanguage); ;
                        response.Status = GenericHandler.GetResourceValue("Success", UserLanguage); ;
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // No authorized transaction matched the three keys. This is reported with
                        // the InvalidDetails text.
                        response.Message = GenericHandler.GetResourceValue("InvalidDetails", UserLanguage);
                        response.Status = MessageLog.Failed.ToString();
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and reported with the InvalidUser text, whatever their
                // cause.
                response.Message = GenericHandler.GetResourceValue("InvalidUser", UserLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }

        /// <summary>
        /// Method for getting receipt configuration details
        /// </summary>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <returns></returns>
        public ReceiptConfigurationResponse GetReceiptConfigurationDetails(string LoggedInUserName, int ParentUserId)
        {
            // Returns the receipt settings of the caller's account, so a sub-user reads its
            // parent's configuration. When the configuration has no logo path of its own, a path
            // is built from the BucketPath app setting, the account's user id, "/Logo/" and the
            // owner's LogoImagePath.
            ReceiptConfigurationResponse response = new ReceiptConfigurationResponse();
            ReceiptConfigurationResponseData receiptConfigData = new ReceiptConfigurationResponseData();
            ReceiptConfiguration ReceiptConfigObj = new ReceiptConfiguration();
            User UserData = new User();
            string UserLanguage = string.Empty;
            int UserId = 0;
            // Read from the app settings on every call. A missing key gives null, which string
            // concatenation treats as empty.
            string BucketPath = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
            string ProfilePath = "/Logo";
            try
            {
                using (var _db = new MobileApp_Entities())
                {
                    var MutipleUserInfo = _db.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(MutipleUserInfo, null))
                    {
                        UserLanguage = GetUserLanguage(Convert.ToInt32(MutipleUserInfo.UserId), Convert.ToBoolean(MutipleUserInfo.IsSubUser));
                        if (MutipleUserInfo.IsSubUser == true)
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(MutipleUserInfo.UserId);
                        }
                        // UserData is the account owner's User row, so for a sub-user the fallback
                        // logo is the parent's.
                        UserData = _db.User.Where(x => x.UserId == UserId).FirstOrDefault();
                        ReceiptConfigObj = _db.ReceiptConfiguration.Where(x => x.UserID == UserId).FirstOrDefault();
                        if (ReceiptConfigObj != null)
                        {
                            receiptConfigData.UserID = ReceiptConfigObj.UserID;
                            receiptConfigData.LoggedInUserName = LoggedInUserName;
                            receiptConfigData.RecConfigId = ReceiptConfigObj.RecConfigId;
                            receiptConfigData.MerchantID = ReceiptConfigObj.MerchantID;
                            receiptConfigData.PhoneNumber = ReceiptConfigObj.PhoneNumber;
                            // The stored IsReveiwGenerationEnable column feeds
                            // IsReviewGenerationEnable in the response.
                            receiptConfigData.IsReviewGenerationEnable = ReceiptConfigObj.IsReveiwGenerationEnable;
                            receiptConfigData.PostalCode = ReceiptConfigObj.PostalCode;
                            receiptConfigData.BusinessName = ReceiptConfigObj.BusinessName;
                            receiptConfigData.Country = ReceiptConfigObj.Country;
                            receiptConfigData.City = ReceiptConfigObj.City;
                            receiptConfigData.Address = ReceiptConfigObj.Address;
                            receiptConfigData.State = ReceiptConfigObj.State;
                            receiptConfigData.CustomFooterText = ReceiptConfigObj.CustomFooterText;
                            receiptConfigData.CustomHeaderText = ReceiptConfigObj.CustomHeaderText;
                            receiptConfigData.CreateDate = ReceiptConfigObj.CreateDate;
                            receiptConfigData.IsAddSpaceReceiptsEnable = ReceiptConfigObj.IsAddSpaceReceiptsEnable;
                            // IsBarcodeEnable in the response is filled from the stored
                            // IsQRCodeEnable column.
                            receiptConfigData.IsBarcodeEnable = ReceiptConfigObj.IsQRCodeEnable;
                            receiptConfigData.IsCashierNameEnable = ReceiptConfigObj.IsCashierNameEnable;
                            receiptConfigData.IsCustomerInformationEnable = ReceiptConfigObj.IsCustomerInformationEnable;
                            receiptConfigData.IsLineItemsEnable = ReceiptConfigObj.IsLineItemsEnable;
                            receiptConfigData.IsModifierGroupNamesEnable = ReceiptConfigObj.IsModifierGroupNamesEnable;
                            receiptConfigData.Modifiers = ReceiptConfigObj.Modifiers;
                            receiptConfigData.IsOnlineReceiptURLEnable = ReceiptConfigObj.IsOnlineReceiptURLEnable;
                            receiptConfigData.IsOrderNoteEnable = ReceiptConfigObj.IsOrderNoteEnable;
                            receiptConfigData.IsReceiptLogoFlagEnable = ReceiptConfigObj.IsReceiptLogoFlagEnable;
                            receiptConfigData.Modifydate = ReceiptConfigObj.Modifydate;
                            receiptConfigData.RecConfigId = ReceiptConfigObj.RecConfigId;
                            // A stored ReceiptLogoPath is returned exactly as it is, and it takes
                            // priority over the fallback built below.
                            if (!string.IsNullOrEmpty(ReceiptConfigObj.ReceiptLogoPath))
                            {
                                receiptConfigData.ReceiptLogoPath = ReceiptConfigObj.ReceiptLogoPath;
                            }
                            else
                            {
                                // Example: UserId 42 with LogoImagePath "logo.png" gives
                                // BucketPath followed by "42/Logo/logo.png". A sub-user's branch
                                // uses Parent_UserId, which is the value UserId already holds when
                                // it is set. An empty LogoImagePath gives an empty string.
                                receiptConfigData.ReceiptLogoPath = MutipleUserInfo.IsSubUser == false ? !string.IsNullOrEmpty(UserData.LogoImagePath) ? BucketPath + UserId + ProfilePath + "/" + UserData.LogoImagePath : string.Empty
                                    : !string.IsNullOrEmpty(UserData.LogoImagePath) ? BucketPath + MutipleUserInfo.Parent_UserId + ProfilePath + "/" + UserData.LogoImagePath : string.Empty;
                            }
                            receiptConfigData.PostalCode = ReceiptConfigObj.PostalCode;
                            response.ResponseData = receiptConfigData;
                            response.Message = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.Status = GenericHandler.GetResourceValue("Success", UserLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // The account has no ReceiptConfiguration row. This is reported as a
                            // failure with the ReceiptConfiguationNotFound text.
                            response.Message = GenericHandler.GetResourceValue("ReceiptConfiguationNotFound", UserLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", UserLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", UserLanguage);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown while building the fallback logo path, is
                // logged and reported with the InvalidDetails text.
                response.Message = GenericHandler.GetResourceValue("InvalidDetails", UserLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }
    }
}
