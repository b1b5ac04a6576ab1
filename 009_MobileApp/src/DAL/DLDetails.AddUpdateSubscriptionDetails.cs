/*
 * Saves a recurring-payment subscription and, for a new advance-payment subscription, takes the
 * first payment by ACH or credit card. It also marks an existing invoice paid when the request
 * says so, and writes an uploaded image stream to disk. The subscription row is saved and
 * committed first, so its SubscriptionId exists before any invoice is linked to it. One entity
 * context is shared for the whole call, but each SaveChanges commits on its own. An exception in a
 * later step therefore leaves the earlier rows in place and only turns the returned status into a
 * failure. Every payment attempt, approved or declined, leaves an InvoiceDetails row marked
 * Recurring and triggers a receipt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MobileApp.Model;
using System.Data.OleDb;
using System.Data;
using System.Configuration;
using System.Timers;
using MobileApp.Utility;
using System.Web.Http;
using System.IO;
using System.Web.Script.Serialization;
using MobileApp.BLL;
using ProPay.PropayWebService;
using log4net;
using System.Security.Cryptography;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.ServiceModel.Web;
using DigitalGiftCard.GiftCardService;
using ClosedXML.Excel;
using static MobileApp.Utility.MobileAppStaticValue;
using static MobileApp.Utility.DefaultCheckGenerator;
using WCFParadigmGateway.Merchant;
using WCFParadigmGateway.Merchant.Model;
using WCFParadigmGateway.Merchant.Model.Merchant;
using WCFParadigmGateway.Transaction;
using WCFParadigmGateway.Transaction.Model.Transaction;
using WCFParadigmGateway.Encryption;
using WCFParadigmGateway.Encryption.Model;
using WCFParadigmGateway.Utility;
using WCFParadigmGateway.Utility.Utility;
using Microsoft.CSharp.RuntimeBinder;
using System.Runtime.CompilerServices;
using WCFParadigmGateway.Utility.APIConfiguration;
using AppUtility;
using App_Code;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MobileApp.Model.KountModel;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Public function
		#region Recurring Payment
        /// <summary>
        /// Runs the whole recurring flow in a fixed order: look up the merchant, insert or update
        /// the subscription, settle a named invoice if asked, then charge an advance payment for a
        /// new subscription. The status and code come from the charge branch that ran, or are
        /// success when none ran. Any exception is caught and mapped to a failed, localised
        /// response, so callers never see it thrown.
        /// </summary>
        public SubscriptionDetailsResponse AddUpdateSubscriptionDetails(SubscriptionDetailsRequest subscriptionDetailsRequest)
        {
            // Every working object starts empty and is filled only by the branch that needs it.
            // invoiceDetailsRequest only ever gets ReceiptNumber and InvoiceNumber set here, so
            // its other fields keep their constructor values when copied onto invoices.
            SubscriptionDetailsResponse subscriptionDetailsResponse = new SubscriptionDetailsResponse();
            MobileSubscriptionDetails mobileSubscriptionDetails = new MobileSubscriptionDetails();
            // Language stays empty unless the credit-card branch resolves the merchant's language,
            // so the ACH, no-payment and many exception paths localise with an empty language.
            string Language = string.Empty;
            ACHRequest achRequest = new ACHRequest();
            InvoiceDetailsRequest invoiceDetailsRequest = new InvoiceDetailsRequest();
            MerchantInfo merchantInfo = new MerchantInfo();

            var serializer = new JavaScriptSerializer();
            // Round-tripping the request through JavaScriptSerializer turns it into a key/value
            // dictionary, so keys can be dropped for the log without changing the request object
            // itself.
            var loggedRequest = serializer.Deserialize<Dictionary<string, object>>(serializer.Serialize(subscriptionDetailsRequest));
            // A null request serialises to null and deserialises back to null, hence the check
            // before removing keys.
            if (loggedRequest != null)
            {
                // Only these three top-level keys are removed; every other property is logged as
                // received.
                loggedRequest.Remove("CardNumber");
                loggedRequest.Remove("CVV");
                loggedRequest.Remove("AccountNumber");
            }
            ErrorLogging.LogInfo("AddUpdate Subscription Details Request:" + serializer.Serialize(loggedRequest));

            try
            {
                // The context is disposed when the block ends, and the closing log line inside it
                // is skipped whenever an exception jumps to the catch.
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    ResendReceiptRequest resendRequest = new ResendReceiptRequest();
					// The merchant row is looked up by login name and parent user id.
					// FirstOrDefault returns null when nothing matches, and the dereference that
					// follows then throws into the catch before anything is saved.
					var tMerchatId = objEntity.usp_MultipleMobileMerchantIdByEmailId(subscriptionDetailsRequest.LoggedInUserName, subscriptionDetailsRequest.ParentUserId).FirstOrDefault();
                    // A SubscriptionId of 0 means the request describes a new subscription; any
                    // other value updates the stored row with that id.
                    if (subscriptionDetailsRequest.SubscriptionId == 0)
                    {
                        // The new entity is filled from the request, then stamped with the owner's
                        // UserId and sub-user flag from the lookup, overriding anything the
                        // request carried.
                        mobileSubscriptionDetails = SetMobileSubscriptionDetailsEntitesValue(mobileSubscriptionDetails, subscriptionDetailsRequest);
                        mobileSubscriptionDetails.UserId = tMerchatId.UserId;
                        mobileSubscriptionDetails.IsSubUser = tMerchatId.IsSubUser;
                        objEntity.MobileSubscriptionDetails.Add(mobileSubscriptionDetails);
                        // Committing here gives the new row its SubscriptionId, which the
                        // advance-payment branches later use with Find to attach the invoice
                        // number.
                        objEntity.SaveChanges();

                        // The merchant (a sub-user's parent) is told of the new subscription; an advance ACH debit that pays no invoice carries its names.
                        merchantInfo = GetMerchantDetails(Convert.ToBoolean(tMerchatId.IsSubUser) ? Convert.ToInt32(tMerchatId.Parent_UserId) : Convert.ToInt32(tMerchatId.UserId), false);
                        // Called with the saved subscription and the merchant resolved just above;
                        // the request's AppName is passed through unchanged.
                        GenerateResponseForRecurring(mobileSubscriptionDetails, merchantInfo,subscriptionDetailsRequest.AppName);

                    }
                    else
                    {
                        // Only rows with IsAdvancePayment false are matched for an update, so an
                        // id that belongs only to an advance-payment row yields null here.
                        MobileSubscriptionDetails mSD = objEntity.MobileSubscriptionDetails.Where(x => x.SubscriptionId == subscriptionDetailsRequest.SubscriptionId && x.IsAdvancePayment == false).FirstOrDefault();
                        mobileSubscriptionDetails = SetMobileSubscriptionDetailsEntitesValue(mSD, subscriptionDetailsRequest);
                        mobileSubscriptionDetails.UserId = tMerchatId.UserId;
                        mobileSubscriptionDetails.IsSubUser = tMerchatId.IsSubUser;
                        // Only the update is saved on this path: no merchant notification is sent,
                        // and the advance-payment branches below cannot run because SubscriptionId
                        // is non-zero.
                        objEntity.SaveChanges();
                    }

                    // This step settles an existing invoice that the subscription pays,
                    // independently of the advance-payment branches below.
                    if (subscriptionDetailsRequest.IsInvoicePayment)
                    {
                        // The invoice is matched by number alone. If none is found, the next line
                        // throws, the catch reports failure, and the subscription already
                        // committed above stays saved.
                        var invoiceDetails = objEntity.InvoiceDetails.Where(x => x.InvoiceNumber == subscriptionDetailsRequest.InvoiceNumber).FirstOrDefault();
                        // The invoice is marked Success and committed before the merchant lookup,
                        // so a later failure still leaves it paid.
                        invoiceDetails.PaymentStatus = MessageLog.Success.ToString();
                        objEntity.SaveChanges();

                        // The merchant is resolved from the invoice's owner, not from the
                        // logged-in user. A null UserId becomes 0, which the stored procedure
                        // receives as is, and each projected column is mapped onto MerchantInfo.
                        merchantInfo = objEntity.usp_MobileMerchantInfoByUserId(invoiceDetails.UserId ?? 0, invoiceDetails.IsSubUser).Select(x => new MerchantInfo
                        {
                            MerchantName = x.MerchantName,
                            Address = x.Address,
                            AlternateEmailId = x.AlternateEmailId,
                            CountryCode = x.UpdatedCountryCode,
                            IsNotification = Convert.ToBoolean(x.IsNotification),
                            IsSubuser = Convert.ToBoolean(x.IsSubuser),
                            EmailId = x.EmailId,
                            UserId = x.UserId,
                            FirstName = x.FirstName,
                            LastName = x.LastName,
                            UserFullName = x.UserFullName,
                            MerchantId = x.MerchantId,
                            MiddleName = x.MiddleName,
                            Parent_MerchantId = x.Parent_MerchantId,
                            Parent_UserId = x.Parent_UserId,
                            PhoneNumber = x.PhoneNumber,
                            TerminalId = x.TerminalId,
                            IsCustomerInformationEnable = Convert.ToBoolean(x.IsCustomerInformationEnable),
                            RcCustomerHeaderText = (x.RcCustomHeaderText == null) ? string.Empty : x.RcCustomHeaderText,
                            RcCustomerFooterText = (x.RcCustomFooterText == null) ? string.Empty : x.RcCustomFooterText,
                            SaleTax = x.SaleTax,
                            MunicipalTax = x.MunicipalTaxs,
                            ServiceTax = x.ServiceTax,
                            ReduceStateTax = Convert.ToDouble(x.ReducedStateTax),
                            IsTaxesEnables = x.IsTaxesEnables 
                        }).FirstOrDefault();

                        // When no merchant row comes back, no notification is generated and the
                        // invoice stays marked paid.
                        if (!object.Equals(merchantInfo, null))
                        {
                            // For a sub-user the notification goes out under the parent merchant.
                            // The parent is read with IsSubUser false, which is why the same
                            // projection is repeated.
                            if (merchantInfo.IsSubuser)
                            {
                                // If the parent lookup returns nothing, merchantInfo becomes null
                                // and merchantInfo.UserId on the next call throws into the catch.
                                merchantInfo = objEntity.usp_MobileMerchantInfoByUserId(merchantInfo.Parent_UserId, false).Select(x => new MerchantInfo
                                {
                                    MerchantName = x.MerchantName,
                                    Address = x.Address,
                                    AlternateEmailId = x.AlternateEmailId,
                                    CountryCode = x.UpdatedCountryCode,
                                    IsNotification = Convert.ToBoolean(x.IsNotification),
                                    IsSubuser = Convert.ToBoolean(x.IsSubuser),
                                    EmailId = x.EmailId,
                                    UserId = x.UserId,
                                    FirstName = x.FirstName,
                                    LastName = x.LastName,
                                    UserFullName = x.UserFullName,
                                    MerchantId = x.MerchantId,
                                    MiddleName = x.MiddleName,
                                    Parent_MerchantId = x.Parent_MerchantId,
                                    Parent_UserId = x.Parent_UserId,
                                    PhoneNumber = x.PhoneNumber,
                                    TerminalId = x.TerminalId,
									IsCustomerInformationEnable = Convert.ToBoolean(x.IsCustomerInformationEnable),
                                    RcCustomerHeaderText = (x.RcCustomHeaderText == null) ? string.Empty : x.RcCustomHeaderText,
                                    RcCustomerFooterText = (x.RcCustomFooterText == null) ? string.Empty : x.RcCustomFooterText,
                                    SaleTax = x.SaleTax,
                                    MunicipalTax = x.MunicipalTaxs,
                                    ServiceTax = x.ServiceTax,
                                    ReduceStateTax = Convert.ToDouble(x.ReducedStateTax), 
                                    IsTaxesEnables = x.IsTaxesEnables,
                                }).FirstOrDefault();
                                // Both branches make the same call; they differ only in which
                                // merchant record merchantInfo now holds.
                                GenerateResponseForRecurringTransaction(mobileSubscriptionDetails, invoiceDetails, merchantInfo, subscriptionDetailsRequest.AppName, merchantInfo.UserId);
                            }
                            else
                            {
                                GenerateResponseForRecurringTransaction(mobileSubscriptionDetails, invoiceDetails, merchantInfo, subscriptionDetailsRequest.AppName, merchantInfo.UserId);
                            }
                            
                        }

                    }   

                    // The merchant is read again with the same login name and parent id as at the
                    // start. The charge branches use this result, except for the sub-user flag on
                    // a failed credit invoice.
                    var tMerchatIds = objEntity.usp_MultipleMobileMerchantIdByEmailId(subscriptionDetailsRequest.LoggedInUserName, subscriptionDetailsRequest.ParentUserId).FirstOrDefault();
                    // An advance payment is charged only for a brand-new subscription.
                    // PaymentMethod is compared by exact string, and a null PaymentMethod throws
                    // here into the catch.
                    if (subscriptionDetailsRequest.IsAdvancePayment && subscriptionDetailsRequest.SubscriptionId == 0 && subscriptionDetailsRequest.PaymentMethod.Equals(MobileAppStaticValue.Ach.ToString()))
                    {
                        // A null merchant lookup makes tMerchatIds.UserId throw before the ACH
                        // request is sent.
                        achRequest.UserID = Convert.ToInt32(tMerchatIds.UserId);
                        achRequest.TERMINAL_ID = string.Empty;
                        // Account type, identifier, SEC code, check number and the address fields
                        // are fixed per deployment in AppSettings. A missing key makes ToString
                        // throw, so nothing is sent and the response is a failure.
                        achRequest.ACCOUNT_TYPE = ConfigurationManager.AppSettings["ACCOUNT_TYPE"].ToString();
                        achRequest.ACCOUNT_NUMBER = subscriptionDetailsRequest.AccountNumber;
                        achRequest.IDENTIFIER = ConfigurationManager.AppSettings["IDENTIFIER"].ToString();
                        achRequest.SEC_CODE = ConfigurationManager.AppSettings["SecCode"].ToString();
                        // The amount charged is the request's TotalAmount, tax included, sent as
                        // text; SubTotalAmount and TaxAmount are only recorded on the invoice.
                        achRequest.CHECK_AMOUNT = Convert.ToString(subscriptionDetailsRequest.TotalAmount);
                        achRequest.CHECK_NUMBER = ConfigurationManager.AppSettings["CHECK_NUMBER"].ToString();
                        achRequest.ROUTING_NUMBER = subscriptionDetailsRequest.RoutingNumber;
                        achRequest.CITY = ConfigurationManager.AppSettings["CITY"].ToString();
                        achRequest.STATE = ConfigurationManager.AppSettings["STATE"].ToString();
                        // The account holder's name comes from merchantInfo, which for a new
                        // subscription without an invoice payment is the merchant found by
                        // GetMerchantDetails above.
                        achRequest.FIRST_NAME = merchantInfo.FirstName;
                        achRequest.LAST_NAME = merchantInfo.LastName;
                        achRequest.PHONE_NUMBER = ConfigurationManager.AppSettings["PHONE_NUMBER"].ToString();
                        achRequest.ZIP = ConfigurationManager.AppSettings["ZIP"].ToString();
                        achRequest.COURTESY_CARD_ID = string.Empty;
                        achRequest.COMPANY_NAME = ConfigurationManager.AppSettings["CompanyName"].ToString();
                        achRequest.ADDRESS1 = ConfigurationManager.AppSettings["ADDRESS1"].ToString();
                        achRequest.ADDRESS2 = ConfigurationManager.AppSettings["ADDRESS2"].ToString();
                        achRequest.DL_NUMBER = string.Empty;
                        // A token is fetched for this merchant and login on every call and passed
                        // to the ACH send; no token is cached here.
                        var token = GenericHandler.GetApiToken(new Credential { UserID = Convert.ToInt32(tMerchatIds.UserId), UserName = subscriptionDetailsRequest.LoggedInUserName });
                        var xmlResponse = GenericHandler.SendACHServer(achRequest, token);
                        // The gateway result is lowercased before comparison, so any casing of the
                        // approval text counts. A null Result throws into the catch after the
                        // subscription is already saved.
                        if (xmlResponse.Result.ToLower() == MobileAppStaticValue.approval)
                        {
                            string invoiceNumber = string.Empty;
                            // The caller's invoice number is reused when given; otherwise a new
                            // one is generated.
                            if (string.IsNullOrEmpty(subscriptionDetailsRequest.InvoiceNumber))
                            {
                                invoiceNumber = Get6Digits();
                            }
                            else
                            {
                                invoiceNumber = subscriptionDetailsRequest.InvoiceNumber;
                            }
                            // A clash with an existing invoice leads to a single regenerated
                            // number, which is then used without another check.
                            if (CheckInvoiceAlreadyExists(invoiceNumber) > 0)
                            {
                                invoiceNumber = Get6Digits();
                            }

                            string receiptNumber = string.Empty;
                            // The receipt number is a nine-character slice of two concatenated
                            // Get6Digits results. With "123456" and "789012" the string is
                            // "123456789012", and Substring(2, 9) gives "345678901". The
                            // concatenation must be at least 11 characters long or Substring
                            // throws.
                            receiptNumber = (Get6Digits() + Get6Digits()).Substring(2, 9);

                            // On a clash a second pair is drawn and sliced from index 3, still
                            // nine characters; this result is not checked again.
                            if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                            {
                                receiptNumber = (Get6Digits() + Get6Digits()).Substring(3, 9);
                            }

                            invoiceDetailsRequest.ReceiptNumber = receiptNumber;
                            invoiceDetailsRequest.InvoiceNumber = invoiceNumber;

                            // The invoice records an approved ACH debit. It is issued and due at
                            // the current UTC time and tagged Recurring and Success, so it reads
                            // as already paid.
                            InvoiceDetails invoiceDetails = new InvoiceDetails();
                            invoiceDetails.RecieptNumber = invoiceDetailsRequest.ReceiptNumber;
                            invoiceDetails.InvoiceNumber = invoiceDetailsRequest.InvoiceNumber;
                            // The invoice's MerchantId is the lookup's Parent_MerchantId, while
                            // UserId is the lookup's own user.
                            invoiceDetails.MerchantId = tMerchatIds.Parent_MerchantId;
                            invoiceDetails.SubTotalAmount = subscriptionDetailsRequest.Amount;
                            invoiceDetails.TotalAmount = subscriptionDetailsRequest.TotalAmount;
                            invoiceDetails.TaxAmount = subscriptionDetailsRequest.TaxAmount;
                            invoiceDetails.TaxPercentage = subscriptionDetailsRequest.TaxRateInPercentage;
                            invoiceDetails.SendVia = MessageLog.Both.ToString();
                            invoiceDetails.CustomerEmailId = subscriptionDetailsRequest.ReceiptEmailId;
                            // The customer first name is taken from the subscription name, and the
                            // last name is left empty.
                            invoiceDetails.CustomerFirstName = subscriptionDetailsRequest.SubscriptionName;
                            invoiceDetails.CustomerLastName = string.Empty;
                            invoiceDetails.CustomerMobileNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                            invoiceDetails.UserId = Convert.ToInt32(tMerchatIds.UserId);
                            invoiceDetails.DueDate = DateTime.UtcNow;
                            invoiceDetails.IssueDate = DateTime.UtcNow;
                            invoiceDetails.CompanyName = invoiceDetailsRequest.CompanyName;
                            invoiceDetails.CountryCode = invoiceDetailsRequest.CountryCode;
                            invoiceDetails.M_Language = invoiceDetailsRequest.Language;
                            invoiceDetails.TenderType = MessageLog.Recurring.ToString();
                            invoiceDetails.PaymentStatus = MessageLog.Success.ToString();
							invoiceDetails.IsSplitPayment = invoiceDetailsRequest.IsSplitPayment;
                            objEntity.InvoiceDetails.Add(invoiceDetails);
                            // The invoice must be committed before ResendReceipt, which is given
                            // only the invoice number and has to find the stored row.
                            objEntity.SaveChanges();
                            // SendVia Both with the receipt phone and email asks for the receipt
                            // on both channels.
                            resendRequest.LoggedInUserName = subscriptionDetailsRequest.LoggedInUserName;
                            resendRequest.InvoiceNumber = invoiceDetails.InvoiceNumber;
                            resendRequest.TenderType = invoiceDetails.TenderType;
                            resendRequest.SendVia = invoiceDetails.SendVia;
                            resendRequest.PhoneNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                            resendRequest.EmailId = subscriptionDetailsRequest.ReceiptEmailId;
                            // The outcome of the resend is not used to set the status returned by
                            // this method.
                            var resposne = ResendReceipt(resendRequest);
                            // SubscriptionId was filled in by the insert above, so Find can load
                            // the tracked row; only an approved charge links the invoice number to
                            // the subscription.
                            var mobileDetails = objEntity.MobileSubscriptionDetails.Find(mobileSubscriptionDetails.SubscriptionId);
                            mobileDetails.InvoiceNumber = invoiceNumber;
                            objEntity.SaveChanges();
                            // On approval the response carries the localised Success text and the
                            // success status code.
                            subscriptionDetailsResponse.Status = GenericHandler.GetResourceValue(MessageLog.Success.ToString(), Language);
                            subscriptionDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // A declined ACH debit still gets its own invoice, built with the same
                            // numbering rules, so the customer is sent a receipt for the failed
                            // attempt.
                            string invoiceNumber = string.Empty;
                            if (string.IsNullOrEmpty(subscriptionDetailsRequest.InvoiceNumber))
                            {
                                invoiceNumber = Get6Digits();
                            }
                            else
                            {
                                invoiceNumber = subscriptionDetailsRequest.InvoiceNumber;
                            }
                            if (CheckInvoiceAlreadyExists(invoiceNumber) > 0)
                            {
                                invoiceNumber = Get6Digits();
                            }

                            string receiptNumber = string.Empty;
                            receiptNumber = (Get6Digits() + Get6Digits()).Substring(2, 9);

                            if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                            {
                                receiptNumber = (Get6Digits() + Get6Digits()).Substring(3, 9);
                            }

                            invoiceDetailsRequest.ReceiptNumber = receiptNumber;
                            invoiceDetailsRequest.InvoiceNumber = invoiceNumber;

                            // Unlike the approved case, this invoice sets no company name, country
                            // code, language or last name.
                            InvoiceDetails invoiceDetails = new InvoiceDetails();
                            invoiceDetails.RecieptNumber = invoiceDetailsRequest.ReceiptNumber;
                            invoiceDetails.InvoiceNumber = invoiceDetailsRequest.InvoiceNumber;
                            invoiceDetails.MerchantId = tMerchatIds.Parent_MerchantId;
                            invoiceDetails.SubTotalAmount = subscriptionDetailsRequest.Amount;
                            invoiceDetails.TotalAmount = subscriptionDetailsRequest.TotalAmount;
                            invoiceDetails.TaxAmount = subscriptionDetailsRequest.TaxAmount;
                            invoiceDetails.TaxPercentage = subscriptionDetailsRequest.TaxRateInPercentage;
                            invoiceDetails.SendVia = MessageLog.Both.ToString();
                            invoiceDetails.CustomerEmailId = subscriptionDetailsRequest.ReceiptEmailId;
                            invoiceDetails.CustomerFirstName = subscriptionDetailsRequest.SubscriptionName;
                            invoiceDetails.CustomerMobileNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                            invoiceDetails.UserId = Convert.ToInt32(tMerchatIds.UserId);
                            invoiceDetails.DueDate = DateTime.UtcNow;
                            invoiceDetails.IssueDate = DateTime.UtcNow;
                            invoiceDetails.TenderType = MessageLog.Recurring.ToString();
                            // The invoice is marked Failed, and the subscription is not given an
                            // invoice number.
                            invoiceDetails.PaymentStatus = MessageLog.Failed.ToString();
							invoiceDetails.IsSplitPayment = invoiceDetailsRequest.IsSplitPayment;
                            objEntity.InvoiceDetails.Add(invoiceDetails);
                            objEntity.SaveChanges();
                            resendRequest.LoggedInUserName = subscriptionDetailsRequest.LoggedInUserName;
                            resendRequest.InvoiceNumber = invoiceDetails.InvoiceNumber;
                            resendRequest.TenderType = invoiceDetails.TenderType;
                            resendRequest.SendVia = invoiceDetails.SendVia;
                            resendRequest.PhoneNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                            resendRequest.EmailId = subscriptionDetailsRequest.ReceiptEmailId;
                            var response = ResendReceipt(resendRequest);
                            // The response is a localised failure, while the subscription created
                            // above stays saved.
                            subscriptionDetailsResponse.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), Language);
                            subscriptionDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else if (subscriptionDetailsRequest.IsAdvancePayment && subscriptionDetailsRequest.SubscriptionId == 0 && subscriptionDetailsRequest.PaymentMethod.Equals(MobileAppStaticValue.Credit.ToString()))
                    {
                        // These hold the parsed gateway reply; they stay null if no merchant was
                        // found and no card request is sent.
                        string paymentStatusCode = string.Empty;
                        TransactionRequest transactionRequest = new TransactionRequest();
                        string[] strResult = null;
                        string[] strResultPair = null;
                        string[] paymentResult = null;
                        // With no merchant, no charge is made, and paymentResult[1] on the status
                        // line below throws a NullReferenceException into the catch, giving a
                        // failed response.
                        if (!object.Equals(tMerchatIds, null))
                        {
                            // Only this branch resolves the merchant's language, so the failure
                            // text in the catch is localised only when it runs first.
                            Language = GetUserLanguage(Convert.ToInt32(tMerchatIds.UserId), Convert.ToBoolean(tMerchatIds.IsSubUser));
                            transactionRequest.UserID = Convert.ToInt32(tMerchatIds.UserId);
                            // TotalAmount is charged as a double, under the parent MID and the
                            // subscriber's name and email.
                            transactionRequest.TransactionAmount = Convert.ToDouble(subscriptionDetailsRequest.TotalAmount);
                            transactionRequest.CardNumber = subscriptionDetailsRequest.CardNumber;
                            transactionRequest.ExpiryDate = subscriptionDetailsRequest.ExpiryDate;
                            transactionRequest.CardType = "CREDIT";
                            transactionRequest.CardCVV = subscriptionDetailsRequest.CVV;
                            transactionRequest.MID = Convert.ToString(tMerchatIds.Parent_MerchantId);
                            transactionRequest.ZipCode = subscriptionDetailsRequest.ZipCode;
                            transactionRequest.UserSystemTrace = Convert.ToInt32(0);
                            transactionRequest.FirstName = subscriptionDetailsRequest.SubscriptionName;
                            transactionRequest.EMailId = subscriptionDetailsRequest.ReceiptEmailId;
                            transactionRequest.Type = 2;
                            // The reply is split on '&' into name=value pairs. Only the first two
                            // are read: the first holds the status code and the second the result
                            // text.
                            strResult = GenericHandler.SendToServer(GenericHandler.GetFormattedTransactionRequest(transactionRequest), "CreditCard",true).Split('&');

                            // For a reply of the form "A=code&B=text", strResultPair[1] is the
                            // code and paymentResult[1] the text. A reply with fewer than two
                            // pairs, or without '=', throws an index error into the catch.
                            strResultPair = strResult[0].ToString().Split('=');
                            paymentResult = strResult[1].ToString().Split('=');

                            // Any code other than the success code counts as a decline.
                            if (!strResultPair[1].Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                            {

                                // A declined card still gets a Failed invoice and receipt,
                                // numbered by the same rules as the ACH branch.
                                string invoiceNumber = string.Empty;
                                if (string.IsNullOrEmpty(subscriptionDetailsRequest.InvoiceNumber))
                                {
                                    invoiceNumber = Get6Digits();
                                }
                                else
                                {
                                    invoiceNumber = subscriptionDetailsRequest.InvoiceNumber;
                                }
                                if (CheckInvoiceAlreadyExists(invoiceNumber) > 0)
                                {
                                    invoiceNumber = Get6Digits();
                                }

                                string receiptNumber = string.Empty;
                                receiptNumber = (Get6Digits() + Get6Digits()).Substring(2, 9);

                                if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                {
                                    receiptNumber = (Get6Digits() + Get6Digits()).Substring(3, 9);
                                }

                                invoiceDetailsRequest.ReceiptNumber = receiptNumber;
                                invoiceDetailsRequest.InvoiceNumber = invoiceNumber;

                                InvoiceDetails invoiceDetails = new InvoiceDetails();
                                invoiceDetails.RecieptNumber = invoiceDetailsRequest.ReceiptNumber;
                                invoiceDetails.InvoiceNumber = invoiceDetailsRequest.InvoiceNumber;
                                invoiceDetails.MerchantId = tMerchatIds.Parent_MerchantId;
                                invoiceDetails.SubTotalAmount = subscriptionDetailsRequest.Amount;
                                invoiceDetails.TotalAmount = subscriptionDetailsRequest.TotalAmount;
                                invoiceDetails.TaxAmount = subscriptionDetailsRequest.TaxAmount;
                                invoiceDetails.TaxPercentage = subscriptionDetailsRequest.TaxRateInPercentage;
                                invoiceDetails.SendVia = MessageLog.Both.ToString();

                                invoiceDetails.CustomerEmailId = subscriptionDetailsRequest.ReceiptEmailId;
                                invoiceDetails.CustomerFirstName = subscriptionDetailsRequest.SubscriptionName;
                                invoiceDetails.CustomerMobileNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                                invoiceDetails.UserId = Convert.ToInt32(tMerchatIds.UserId);
                                // IsSubUser is taken from the lookup made at the start of the
                                // method, and this is the only invoice here that sets it.
                                invoiceDetails.IsSubUser = Convert.ToBoolean(tMerchatId.IsSubUser);
                                invoiceDetails.DueDate = DateTime.UtcNow;
                                invoiceDetails.IssueDate = DateTime.UtcNow;
                                invoiceDetails.TenderType = MessageLog.Recurring.ToString();
                                invoiceDetails.PaymentStatus = MessageLog.Failed.ToString();
                                invoiceDetails.IsSplitPayment = invoiceDetailsRequest.IsSplitPayment;
                                objEntity.InvoiceDetails.Add(invoiceDetails);
                                objEntity.SaveChanges();
                                resendRequest.LoggedInUserName = subscriptionDetailsRequest.LoggedInUserName;
                                resendRequest.InvoiceNumber = invoiceDetails.InvoiceNumber;
                                resendRequest.TenderType = invoiceDetails.TenderType;
                                resendRequest.SendVia = invoiceDetails.SendVia;
                                resendRequest.PhoneNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                                resendRequest.EmailId = subscriptionDetailsRequest.ReceiptEmailId;
                                // The subscription is left without an invoice number after a
                                // decline.
                                var response = ResendReceipt(resendRequest);
                            }
                            else
                            {
                                // The approved card charge gets a Success invoice, built the same
                                // way as the approved ACH invoice.
                                string invoiceNumber = string.Empty;
                                if (string.IsNullOrEmpty(subscriptionDetailsRequest.InvoiceNumber))
                                {
                                    invoiceNumber = Get6Digits();
                                }
                                else
                                {
                                    invoiceNumber = subscriptionDetailsRequest.InvoiceNumber;
                                }
                                if (CheckInvoiceAlreadyExists(invoiceNumber) > 0)
                                {
                                    invoiceNumber = Get6Digits();
                                }

                                string receiptNumber = string.Empty;
                                receiptNumber = (Get6Digits() + Get6Digits()).Substring(2, 9);

                                if (CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                {
                                    receiptNumber = (Get6Digits() + Get6Digits()).Substring(3, 9);
                                }

                                invoiceDetailsRequest.ReceiptNumber = receiptNumber;
                                invoiceDetailsRequest.InvoiceNumber = invoiceNumber;

                                InvoiceDetails invoiceDetails = new InvoiceDetails();
                                invoiceDetails.RecieptNumber = invoiceDetailsRequest.ReceiptNumber;
                                invoiceDetails.InvoiceNumber = invoiceDetailsRequest.InvoiceNumber;
                                invoiceDetails.MerchantId = tMerchatIds.Parent_MerchantId;
                                invoiceDetails.SubTotalAmount = subscriptionDetailsRequest.Amount;
                                invoiceDetails.TotalAmount = subscriptionDetailsRequest.TotalAmount;
                                invoiceDetails.TaxAmount = subscriptionDetailsRequest.TaxAmount;
                                invoiceDetails.TaxPercentage = subscriptionDetailsRequest.TaxRateInPercentage;
                                invoiceDetails.SendVia = MessageLog.Both.ToString();
                                invoiceDetails.CustomerEmailId = subscriptionDetailsRequest.ReceiptEmailId;
                                invoiceDetails.CustomerFirstName = subscriptionDetailsRequest.SubscriptionName;
                                invoiceDetails.CustomerLastName = string.Empty;
                                invoiceDetails.CustomerMobileNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                                invoiceDetails.UserId = Convert.ToInt32(tMerchatIds.UserId);
                                invoiceDetails.DueDate = DateTime.UtcNow;
                                invoiceDetails.IssueDate = DateTime.UtcNow;
                                invoiceDetails.CompanyName = invoiceDetailsRequest.CompanyName;
                                invoiceDetails.CountryCode = invoiceDetailsRequest.CountryCode;
                                invoiceDetails.M_Language = invoiceDetailsRequest.Language;
                                invoiceDetails.TenderType = MessageLog.Recurring.ToString();
                                invoiceDetails.PaymentStatus = MessageLog.Success.ToString();
                                invoiceDetails.IsSplitPayment = invoiceDetailsRequest.IsSplitPayment;
                                objEntity.InvoiceDetails.Add(invoiceDetails);
                                objEntity.SaveChanges();
                                resendRequest.LoggedInUserName = subscriptionDetailsRequest.LoggedInUserName;
                                resendRequest.InvoiceNumber = invoiceDetails.InvoiceNumber;
                                resendRequest.TenderType = invoiceDetails.TenderType;
                                resendRequest.SendVia = invoiceDetails.SendVia;
                                resendRequest.PhoneNumber = subscriptionDetailsRequest.ReceiptMobileNumber;
                                resendRequest.EmailId = subscriptionDetailsRequest.ReceiptEmailId;
                                var response = ResendReceipt(resendRequest);
                                // Only an approved card charge links the invoice number to the new
                                // subscription row.
                                var mobileDetails = objEntity.MobileSubscriptionDetails.Find(mobileSubscriptionDetails.SubscriptionId);
                                mobileDetails.InvoiceNumber = invoiceNumber;
                                objEntity.SaveChanges();
                            }
                        }
                        // Status and code are the gateway's raw strings for both outcomes, so they
                        // are not localised and not mapped to MobileAppStaticValue codes.
                        subscriptionDetailsResponse.Status = paymentResult[1].ToString();
                        subscriptionDetailsResponse.StatusCode = strResultPair[1].ToString();
                    }
                    else {

                        // Updates, non-advance subscriptions and unknown payment methods all
                        // report a localised success.
                        subscriptionDetailsResponse.Status = GenericHandler.GetResourceValue(MessageLog.Success.ToString(), Language);
                        subscriptionDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                }
                // The serialised response is logged only when the try block completes, so failures
                // are logged through LogError instead.
                ErrorLogging.LogInfo("AddUpdate Subscription Details Response:" + new JavaScriptSerializer().Serialize(subscriptionDetailsResponse));
            }
            catch (Exception ex)
            {
                // Any exception from lookups, gateways, parsing or saves lands here, with the
                // failure text in whatever language was resolved, possibly none.
                subscriptionDetailsResponse.Status = GenericHandler.GetResourceValue(MessageLog.Failed.ToString(), Language);
                subscriptionDetailsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                subscriptionDetailsResponse.Message = GenericHandler.GetResourceValue(MessageLog.SubscriptionDetailsNotSaved.ToString(), Language);
                ErrorLogging.LogError(ex);
            }
            // Rows already committed before a failure remain in the database; only the response
            // reflects the failure.
            return subscriptionDetailsResponse;
        }
        #endregion

        #endregion

        #region
        /// <summary>
        /// Reads the whole incoming stream into memory and writes it to a fixed file path,
        /// replacing that file on every call.
        /// </summary>
        public string PostImage(Stream stream)
        {
            Byte[] b;
            using (MemoryStream ms = new MemoryStream())
            {
                // The stream is copied in full before the file is opened, so the whole upload is
                // held in memory at once.
                stream.CopyTo(ms);
                b = ms.ToArray();
            }
            // FileMode.Create overwrites an existing file, so only the latest upload is kept. I/O
            // errors are not caught here and reach the caller.
            using (FileStream fs = new FileStream(@"C:\temp\sample.jpg",
                             FileMode.Create))
            {
                fs.Write(b, 0, b.Length);
            }
            // The caller's stream is closed here once its bytes are written.
            stream.Close();
            // The same fixed text is returned for every upload, whatever its size or content.
            return "Recieved the image on server";
        }
        #endregion
    }
}
