/*
 * Builds time-zone abbreviations, stores a base64 receipt logo in an S3 bucket under the user's
 * folder, maps a subscription request onto a subscription entity including its first charge date,
 * and updates a user's phone, email and cash-discount settings through MobileApp_Entities. The two
 * database methods begin the same way: usp_MultipleMobileMerchantIdByEmailId finds the caller's
 * merchant record, and GetUserLanguage picks the language for the localized messages from
 * GenericHandler.GetResourceValue. Each outcome becomes a Status, StatusCode and Message on the
 * response object. Exceptions are logged through ErrorLogging and turned into a failure response
 * instead of being rethrown. The subscription mapper writes into the entity passed in and can also
 * change the request's FrequencyDays.
 */
using MobileApp.Model;
using MobileApp.Model.DetailsRequest;
using MobileApp.Model.Login;
using MobileApp.Model.Logout;
using MobileApp.Utility;
using System;
using System.Configuration;
using System.Linq;
using System.Net.Mail;
using System.Web;
using System.Drawing;
using System.IO;
using TBConstants = MobileApp.Utility.TBConstants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ServiceModel.Web;
using System.Net.Http;
using WCFParadigmGateway.Utility;
using MobileApp.CustomerAccount.Model;
using System.ServiceModel;
using MobileApp.DiscountCode.Model;
using MobileApp.CustomerDiscount.Model;
using MobileApp.SubscriptionReport.Model;
using System.Web.Script.Serialization;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Method : GetTzAbbreviation
        /// Description: To Get Tz Abbreviation By TimeZone Name
        /// </summary>
        /// <param name="timeZoneName">timeZoneName: Eastern Standard Time -> EST</param>
        /// <returns></returns>
        public static string GetTzAbbreviation(string timeZoneName)
        {
            // The abbreviation takes the first character of each space-separated word and copies
            // whole any word that starts with '('. For example, "Eastern Standard Time" gives
            // "EST" and "(UTC) Coordinated Universal Time" gives "(UTC)CUT".
            var abbreviation = string.Empty;
            // An empty name or two adjacent spaces leave an empty item, and item[0] then throws
            // IndexOutOfRangeException; a null name throws at Split.
            var a = timeZoneName.Split(' ');
            foreach (var item in a)
            {
                if (item[0] != '(')
                    abbreviation += item[0].ToString();
                else
                    abbreviation += item;
            }
            return abbreviation;
        }

        /// <summary>
        /// Method : UploadReceiptConfgurationImage
        /// Description: To upload Reciept Configuration image.
        /// </summary>
        /// <param name="ReceiptImage">To upload Receipt Image</param>
        /// <param name="UserId">User Id</param>
        /// <returns>Receipt Image</returns>
        public string UploadReceiptConfgurationImage(string ReceiptImage, int UserId)
        {

            // Both values start empty, so a null or empty ReceiptImage returns an empty string.
            string ReceiptImagePath = string.Empty;
            string NewFileName = string.Empty;
            try
            {
                string key = Convert.ToString(Get6Digits() + Get6Digits()).Substring(4, 8);
                if (!string.IsNullOrEmpty(ReceiptImage))
                {
                    string bucketpath = System.Configuration.ConfigurationManager.AppSettings["BucketPath"];
                    // Only a png, jpg or jpeg data-URI prefix is stripped. Any other prefix stays
                    // in the text, Convert.FromBase64String throws FormatException, and the catch
                    // below logs it.
                    MemoryStream stream = new MemoryStream(Convert.FromBase64String(ReceiptImage.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty)));
                    // A fresh GUID name keeps repeated uploads into the same folder apart, and the
                    // name always ends in .jpeg whatever the source format.
                    NewFileName = Guid.NewGuid().ToString() + ".jpeg";
                    // The object key is "<UserId>/Logo/<guid>.jpeg", for example "42/Logo/…" for
                    // user 42. The public path is BucketPath followed by that key, so the setting
                    // must end with its own separator.
                    string foldername = UserId + "/Logo";
                    bool status = S3Bucket.sendMyFileToS3(stream, foldername, NewFileName);

                    ReceiptImagePath = bucketpath + foldername + "/" + NewFileName;
                    if (status)
                        return ReceiptImagePath;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from decoding or uploading are logged here and not rethrown.
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return ReceiptImagePath;
        }

        /// <summary>
        /// Copies the request onto the given entity and returns that same instance. It also derives
        /// NextChargeDate from ScheduleStartDate and Frequency, and it overwrites
        /// request.FrequencyDays when that value is 32.
        /// </summary>
        public MobileSubscriptionDetails SetMobileSubscriptionDetailsEntitesValue(MobileSubscriptionDetails mobileSubscriptionDetails, SubscriptionDetailsRequest subscriptionDetailsRequest)
        {
            mobileSubscriptionDetails.SubscriptionName = subscriptionDetailsRequest.SubscriptionName;
            mobileSubscriptionDetails.InvoiceNumber = subscriptionDetailsRequest.InvoiceNumber;
            // An advance payment starts now in UTC. Otherwise the start string is parsed by
            // Convert.ToDateTime, which gives DateTime.MinValue for null and throws
            // FormatException on text it cannot parse.
            mobileSubscriptionDetails.ScheduleStartDate = subscriptionDetailsRequest.IsAdvancePayment ? DateTime.UtcNow : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate);
            // A missing or empty end date defaults to the current UTC time.
            mobileSubscriptionDetails.ScheduleEndDate = Convert.ToDateTime(string.IsNullOrEmpty(subscriptionDetailsRequest.ScheduleEndDate) ? Convert.ToDateTime(DateTime.UtcNow) : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleEndDate));
            mobileSubscriptionDetails.Amount = subscriptionDetailsRequest.Amount;
            mobileSubscriptionDetails.TaxRateInPercentage = subscriptionDetailsRequest.TaxRateInPercentage;
            mobileSubscriptionDetails.TaxAmount = subscriptionDetailsRequest.TaxAmount;
            mobileSubscriptionDetails.TotalAmount = subscriptionDetailsRequest.TotalAmount;
            mobileSubscriptionDetails.Comments = subscriptionDetailsRequest.Comments;
            // An advance payment swaps Frequency for MobileAppStaticValue.Advance and zeroes the
            // day and month, so the switch below works on that value.
            mobileSubscriptionDetails.Frequency = subscriptionDetailsRequest.IsAdvancePayment ? MobileAppStaticValue.Advance : subscriptionDetailsRequest.Frequency;
            mobileSubscriptionDetails.FrequencyDays = subscriptionDetailsRequest.IsAdvancePayment ? 0 : subscriptionDetailsRequest.FrequencyDays;
            mobileSubscriptionDetails.FrequencyMonth = subscriptionDetailsRequest.IsAdvancePayment ? 0 : subscriptionDetailsRequest.FrequencyMonth;
            mobileSubscriptionDetails.CreatedBy = subscriptionDetailsRequest.LoggedInUserName;
            mobileSubscriptionDetails.CreatedDate = DateTime.UtcNow;
            mobileSubscriptionDetails.PaymentMethod = subscriptionDetailsRequest.PaymentMethod;
            mobileSubscriptionDetails.AccountNumber = subscriptionDetailsRequest.AccountNumber;
            mobileSubscriptionDetails.RoutingNumber = subscriptionDetailsRequest.RoutingNumber;
            // Cases are matched after ToLower. A Frequency outside the listed cases leaves
            // NextChargeDate as it came in, and a null Frequency throws NullReferenceException.
            switch (mobileSubscriptionDetails.Frequency.ToLower())
            {
                // Daily schedules charge on the next day. From day 30 of a 31-day month that is
                // day 31; from day 31 it is the 1st of the next month, and from December 31 it is
                // January 1 of the next year.
                case "daily":
                    if (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day + 1 <= DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month))
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day + 1);
                    else
                        mobileSubscriptionDetails.NextChargeDate = new DateTime((Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12) ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year + 1, (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12) ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month + 1 : 1, 1);
                    break;
                // Weekly schedules add seven days when the result stays inside the start month.
                case "weekly":
                    if (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day + 7 <= DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month))
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day + 7);
                    else
                    {
                        // When the week crosses the month end, the day in the next month is 7
                        // minus the days left in the start month. Starting on day 28 of a 31-day
                        // month, 28+7 = 35 > 31, so date = 7-(31-28) = 4, the 4th of the next
                        // month; December rolls into January of the next year.
                        int date = (7 - (DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month) - Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day));
                        mobileSubscriptionDetails.NextChargeDate = new DateTime((Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month == 12) ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year + 1 : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12) ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month + 1 : 1, date);
                    }
                    break;
                // For monthly schedules FrequencyDays is the day of the month to charge, and 32
                // stands for the length of the start month.
                case "monthly":
                    if (subscriptionDetailsRequest.FrequencyDays == 32)
                    {
                        // This writes the start month's length, for example 30 for April, back
                        // into the caller's request object.
                        subscriptionDetailsRequest.FrequencyDays = DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month);
                        // DaysInMonth is always 28 to 31, so this branch sets the charge in the
                        // following month. The day is 28 when that month is February; otherwise it
                        // is the smaller of the start-month length and the next month's length. An
                        // April start gives min(30, 31) = 30, so May 30, and a January start gives
                        // February 28.
                        if (subscriptionDetailsRequest.FrequencyDays == 30 || subscriptionDetailsRequest.FrequencyDays == 31 || subscriptionDetailsRequest.FrequencyDays == 28 || subscriptionDetailsRequest.FrequencyDays == 29)
                            mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12 ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year + 1, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12 ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month + 1 : 1, (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month + 1) == 2 ? 28 : Math.Min(subscriptionDetailsRequest.FrequencyDays, DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).AddMonths(1).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).AddMonths(1).Month)));
                        else
                            mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month, subscriptionDetailsRequest.FrequencyDays);
                    }
                    else if (subscriptionDetailsRequest.FrequencyDays <= (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Day))
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12 ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year : Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year + 1, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month != 12 ? Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month + 1 : 1, Math.Min(subscriptionDetailsRequest.FrequencyDays, DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).AddMonths(1).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).AddMonths(1).Month)));
                    else
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month, subscriptionDetailsRequest.FrequencyDays);
                    break;
                // Yearly schedules charge on FrequencyMonth/FrequencyDays. Here 32 is replaced by
                // the length of the start month, not the length of FrequencyMonth.
                case "yearly":
                    if (subscriptionDetailsRequest.FrequencyDays == 32)
                    {
                        subscriptionDetailsRequest.FrequencyDays = DateTime.DaysInMonth(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month);
                    }
                    // A start month after FrequencyMonth pushes the charge into the next year. A
                    // start in October with FrequencyMonth 3 and day 15 gives March 15 of the
                    // following year.
                    if (Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Month > subscriptionDetailsRequest.FrequencyMonth)
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year + 1, subscriptionDetailsRequest.FrequencyMonth, subscriptionDetailsRequest.FrequencyDays);
                    else
                        mobileSubscriptionDetails.NextChargeDate = new DateTime(Convert.ToDateTime(subscriptionDetailsRequest.ScheduleStartDate).Year, subscriptionDetailsRequest.FrequencyMonth, subscriptionDetailsRequest.FrequencyDays);
                    break;
                // Advance schedules are charged immediately, in UTC.
                case "advance":
                    mobileSubscriptionDetails.NextChargeDate = DateTime.UtcNow;
                    break;
            }
            // Card number, expiry and holder name are stored through EncryptManager.Encrypt, with
            // null or empty input stored as an empty string. The expiry's slash is removed before
            // encryption, so "MM/YY" is encrypted as "MMYY".
            mobileSubscriptionDetails.CardNumber = string.IsNullOrEmpty(subscriptionDetailsRequest.CardNumber) ? string.Empty : EncryptManager.Encrypt(subscriptionDetailsRequest.CardNumber);
            mobileSubscriptionDetails.ExpiryDate = string.IsNullOrEmpty(subscriptionDetailsRequest.ExpiryDate) ? string.Empty : EncryptManager.Encrypt(subscriptionDetailsRequest.ExpiryDate.Replace("/", ""));
            mobileSubscriptionDetails.ZipCode = subscriptionDetailsRequest.ZipCode;
            mobileSubscriptionDetails.CardHolderName = string.IsNullOrEmpty(subscriptionDetailsRequest.CardHolderName) ? string.Empty : EncryptManager.Encrypt(subscriptionDetailsRequest.CardHolderName);
            mobileSubscriptionDetails.ReceiptEmailId = subscriptionDetailsRequest.ReceiptEmailId;
            mobileSubscriptionDetails.ReceiptMobileNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
            mobileSubscriptionDetails.IsAdvancePayment = subscriptionDetailsRequest.IsAdvancePayment;
            mobileSubscriptionDetails.IsActive = subscriptionDetailsRequest.IsActive;
            return mobileSubscriptionDetails;
        }
        /// <summary>
        /// Looks up the caller's record only to choose the message language, then runs
        /// usp_UpdateMobileUserPhoneNumber for the login name. A result of 1 is success; any other
        /// value, including no row, gives a PhoneorEmailNotAdded failure.
        /// </summary>
        public AddPhoneNumberResponse AddPhoneEmail(string PhoneNumber, string alternateEmailId, string LoggedInUserName, int ParentUserId)
        {
            AddPhoneNumberResponse addPhoneNumber = new AddPhoneNumberResponse();
            string languageType = string.Empty;
            try
            {
                using (MobileApp_Entities entities = new MobileApp_Entities())
                {
                    // If no record is found, languageType stays empty and the update still runs.
                    var multipleRecords = entities.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!object.Equals(multipleRecords, null))
                        languageType = GetUserLanguage(Convert.ToInt32(multipleRecords.UserId), Convert.ToBoolean(multipleRecords.IsSubUser));
                    var response = entities.usp_UpdateMobileUserPhoneNumber(PhoneNumber, alternateEmailId, LoggedInUserName).FirstOrDefault();
                    if (response == 1)
                    {
                        addPhoneNumber.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", languageType);
                        addPhoneNumber.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        addPhoneNumber.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", languageType);
                        addPhoneNumber.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                        addPhoneNumber.Message = MobileApp.Utility.GenericHandler.GetResourceValue("PhoneorEmailNotAdded", languageType);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception yields the same failure response as a result other than 1, and the
                // exception is also logged.
                addPhoneNumber.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", languageType);
                addPhoneNumber.StatusCode = MobileApp.Utility.MobileAppStaticValue.statusCodeFailed.ToString();
                addPhoneNumber.Message = MobileApp.Utility.GenericHandler.GetResourceValue("PhoneorEmailNotAdded", languageType);
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return addPhoneNumber;

        }
        /// <summary>
        /// Resolves the account owner and refreshes the owner's cash discount on
        /// MobileUserVerification. It then stores the request's IsDiscountApply, pushes the
        /// discount onto each active inventory row of that owner, and reports the stored values.
        /// </summary>
        public DiscountOnCashResponse DiscountOnCash(DiscountOnCashRequest request)
        {
            // This is the percent divisor: a Discount of 4 means 4/100 of Amount.
            var discountpercentage = 100;
            var discountOnCashResponse = new DiscountOnCashResponse();
            GetCashDiscount getCashDiscount = new GetCashDiscount();
            string languageType = string.Empty;
            // This holds the owner id whose settings are read and written; it is set below before
            // any use.
            int? userId = 0;
            try
            {
                using (MobileApp_Entities mobileApp_Entities = new MobileApp_Entities())
                {
                    var response = mobileApp_Entities.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUserName, request.ParentUserId).FirstOrDefault();
                    if (response != null)
                    {
                        languageType = GetUserLanguage(Convert.ToInt32(response.UserId), Convert.ToBoolean(response.IsSubUser));
                        // A sub-user with RoleId 1 acts on the parent's account, and an owner with
                        // a positive UserId acts on their own. Any other user, such as a sub-user
                        // with another role, gets invalidUser and nothing is changed.
                        if (Convert.ToBoolean(response.IsSubUser) == true && response.RoleId == 1)
                            userId = response.Parent_UserId;
                        else if (response.IsOwner == true && response.UserId > 0)
                            userId = response.UserId;
                        else
                        {
                            discountOnCashResponse.Status = MessageLog.Failed.ToString();
                            discountOnCashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            discountOnCashResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageType);
                            return discountOnCashResponse;
                        }
                        // A missing verification row gives an InvalidUserLoginName failure and
                        // nothing is saved.
                        var mobileUserVerification = mobileApp_Entities.MobileUserVerification.Where(x => x.UserId == userId).FirstOrDefault();
                        if (mobileUserVerification == null)
                        {
                            discountOnCashResponse.Status = MessageLog.Failed.ToString();
                            discountOnCashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            discountOnCashResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", languageType);
                        }
                        else
                        {
                            // GetCashDiscountDetails takes a plain int, so a null id is passed as
                            // 0.
                            var tempUserId = (userId == null) ? 0 : userId;
                            getCashDiscount = GetCashDiscountDetails(tempUserId.HasValue ? tempUserId.Value : 0, mobileApp_Entities);
                            // When details come back, the discount and flag are copied onto the
                            // stored-procedure row response, which is used for the inventory
                            // below. DiscountOnCash and ActualDiscount are also copied onto the
                            // verification row. When no details come back, response keeps the
                            // discount returned by usp_MultipleMobileMerchantIdByEmailId.
                            if (getCashDiscount != null)
                            {
                                response.DiscountOnCash = Convert.ToDouble(getCashDiscount.DiscountOnCash);
                                response.IsDiscountApply = getCashDiscount.ISDiscountApply;
                                mobileUserVerification.DiscountOnCash = getCashDiscount.DiscountOnCash;
                                mobileUserVerification.ActualDiscount = getCashDiscount.ActualDiscount;
                            }
                            // The flag persisted is the caller's choice from the request, not the
                            // value from the discount details.
                            mobileUserVerification.IsDiscountApply = request.IsDiscountApply;
                            // The verification row is saved before the inventory loop, so it stays
                            // saved even if a later inventory save throws.
                            mobileApp_Entities.SaveChanges();
                            // Only the owner's active rows are touched; ToList returns an empty
                            // list when there are none, and the loops then do nothing.
                            var mobileInventories = mobileApp_Entities.MobileInventoryDetails.Where(x => x.UserId == userId && x.Active == true).ToList();
                            if (mobileInventories != null)
                            {
                                // With the flag on, each row gets the discount, the owner id as
                                // modifier and CashDiscountEnable true.
                                if (request.IsDiscountApply == true)
                                {
                                    foreach (var mobileInventory in mobileInventories)
                                    {
                                        mobileInventory.ModifiedDate = DateTime.Now;
                                        mobileInventory.Discount = Convert.ToDecimal(response.DiscountOnCash);
                                        mobileInventory.ModifiedBy = Convert.ToString(userId);
                                        mobileInventory.Amount = mobileInventory.Amount;
                                        mobileInventory.CashDiscountEnable = request.IsDiscountApply;
                                        // AmountAfterDiscount is Amount + Amount×Discount/100,
                                        // rounded to 2 places: Amount 50 with Discount 4 gives 50
                                        // + 200/100 = 52.00. When Amount is not positive or the
                                        // discount is zero, the previous value is kept.
                                        if (mobileInventory.Amount > 0 && response.DiscountOnCash != 0)
                                            mobileInventory.AmountAfterDiscount = Math.Round(Convert.ToDecimal(mobileInventory.Amount + ((mobileInventory.Amount * mobileInventory.Discount) / discountpercentage)), 2);
                                        // Each row is saved on its own, so an exception partway
                                        // through leaves the earlier rows committed.
                                        mobileApp_Entities.SaveChanges();
                                    }
                                }
                                else
                                {
                                    // With the flag off, rows get the same discount and amount
                                    // computation, but CashDiscountEnable is false.
                                    foreach (var mobileInventory in mobileInventories)
                                    {
                                        mobileInventory.ModifiedDate = DateTime.Now;
                                        mobileInventory.Discount = Convert.ToDecimal(response.DiscountOnCash);
                                        mobileInventory.ModifiedBy = Convert.ToString(userId);
                                        mobileInventory.Amount = mobileInventory.Amount;
                                        mobileInventory.CashDiscountEnable = request.IsDiscountApply;
                                        if (mobileInventory.Amount > 0 && response.DiscountOnCash != 0)
                                            mobileInventory.AmountAfterDiscount = Math.Round(Convert.ToDecimal(mobileInventory.Amount + ((mobileInventory.Amount * mobileInventory.Discount) / discountpercentage)), 2);
                                        mobileApp_Entities.SaveChanges();
                                    }
                                }
                            }
                            // The response reports what now sits on the verification row, so it
                            // shows the refreshed discount when details were found.
                            discountOnCashResponse.discount = Convert.ToDouble(mobileUserVerification.DiscountOnCash);
                            discountOnCashResponse.IsDiscountApply = mobileUserVerification.IsDiscountApply;
                            discountOnCashResponse.ActualDiscount = Convert.ToDouble(mobileUserVerification.ActualDiscount);
                            discountOnCashResponse.Message = GenericHandler.GetResourceValue("DiscountStatusMessage", languageType);
                            discountOnCashResponse.Status = MessageLog.Success.ToString();
                            discountOnCashResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                        }
                    }
                    else
                    {
                        // No merchant record for the login name and parent id gives an
                        // InvalidUserLoginName failure.
                        discountOnCashResponse.Status = MessageLog.Failed.ToString();
                        discountOnCashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                        discountOnCashResponse.Message = GenericHandler.GetResourceValue("InvalidUserLoginName", languageType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception gives a DiscountErrorStatusMessage failure after logging, and
                // changes saved before the exception remain.
                discountOnCashResponse.Status = MessageLog.Failed.ToString();
                discountOnCashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                discountOnCashResponse.Message = GenericHandler.GetResourceValue("DiscountErrorStatusMessage", languageType);
                MobileApp.Utility.ErrorLogging.LogError(ex);
            }
            return discountOnCashResponse;
        }
    }
}
