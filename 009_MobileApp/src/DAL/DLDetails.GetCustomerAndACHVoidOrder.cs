/*
 * Looks up the merchant account of the logged-in user, reads customers, voids ACH invoice
 * payments, works out invoice payment status, maps receipt numbers to invoice numbers and uploads
 * streams to S3. Each merchant-facing method first resolves the caller through
 * usp_MultipleMobileMerchantIdByEmailId and uses the parent's UserId for sub-users, so data is
 * always scoped to the owning merchant. Results come back in response objects whose Status,
 * StatusCode and Message are filled from localized resources in the user's language. ACHVoidOrder
 * calls the external ACHProfitStar void first and only then restocks items and marks rows Voided,
 * all inside one database transaction that is committed only on full success.
 */
using System;
using System.Configuration;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Web.Script.Serialization;
using Dukpt;
using MobileApp.Model;
using MobileApp.Utility;
using WCFParadigmGateway;
using System.Web;
using ClosedXML.Excel;
using System.Data;
using System.Security.Cryptography;
using MobileApp.DAL.Configuration;
using System.Net.Http;
using GiactServices;
using Tanneryd.BulkOperations.EF6;
using MobileApp.Extensions;
using DigitalGiftCard;
using Amazon;
using Amazon.S3.Transfer;
using Amazon.S3;
using Amazon.S3.IO;
using ACHProfitStar.DAL;
using ACHProfitStar.ModelAch;
using MobileApp.Business;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns one active, non-deleted customer that belongs to the caller's merchant account,
        /// together with its active card-on-file details when present. Every outcome is reported
        /// through the response's Status, StatusCode and Message, and exceptions are logged rather
        /// than thrown.
        /// </summary>
        public AddUpdateCustomerResponse GetCustomer(int CustomerId, string LoggedInUserName, int ParentUserId)
        {
            AddUpdateCustomerResponse objAddCustomerResponse = new AddUpdateCustomerResponse();
            Customer objCustomer = new Customer();
            // Stays empty until the user is found, so messages built before that point, or in the
            // catch, use the default resource language.
            string Language = string.Empty;
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    int UserId;
                    // The first row of the stored procedure identifies the caller; with no row the
                    // request fails with invalidUser.
                    var users = db.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(users, null))
                    {
                        Language = GetUserLanguage(Convert.ToInt32(users.UserId), Convert.ToBoolean(users.IsSubUser));
                        // Sub-users act for their parent, so customers are matched against
                        // Parent_UserId; for example, a sub-user whose parent is 12 only sees
                        // customers whose UserId is 12.
                        if (Convert.ToBoolean(users.IsSubUser) == true)
                        {
                            UserId = Convert.ToInt32(users.Parent_UserId);
                        }
                        else
                        {
                            UserId = Convert.ToInt32(users.UserId);
                        }

                        // A zero or negative id is rejected with CustIdNotFound without touching
                        // the customer table.
                        if (CustomerId > 0)
                        {
                            // The UserId filter stops a merchant from reading another merchant's
                            // customer by guessing ids; a missing, inactive or deleted row gives
                            // CustNotFound.
                            var customer = db.tbl_CustomerInformation.Where(x => x.customerid == CustomerId && x.IsActive == true && x.UserId == UserId && x.IsDeleted == false).FirstOrDefault();
                            if (customer != null)
                            {

                                // Nullable flags and ids go through Convert, so a null IsActive or
                                // IsCardOnFile becomes false and a null CreatedBy or ModifiedBy
                                // becomes 0; dates are returned as strings.
                                objCustomer = new Customer
                                {
                                    CustomerID = customer.customerid,
                                    FirstName = customer.FirstName,
                                    LastName = customer.LastName,
                                    EmailId = customer.EmailId,
                                    MobileNumber = customer.MobileNumber,
                                    IsActive = Convert.ToBoolean(customer.IsActive),
                                    UserId = Convert.ToInt32(customer.UserId),
                                    CreatedBy = Convert.ToInt32(customer.CreatedBy),
                                    CreatedDate = Convert.ToString(customer.CreateDate),
                                    ModifiedBy = Convert.ToInt32(customer.ModifiedBy),
                                    ModifiedDate = Convert.ToString(customer.ModifiedDate),
                                    Address = customer.Address,
                                    Street = customer.Street,
                                    Suite = customer.Suite,
                                    State = customer.State,
                                    City = customer.City,
                                    Country = customer.Country,
                                    CompanyName = customer.CompanyName,
                                    ZipCode = customer.ZipCode,
                                    IsCardOnFile = Convert.ToBoolean(customer.IsCardOnFile),
                                    ShippingAddress = customer.ShippingAddress,
                                    ShippingCity = customer.ShippingCity,
                                    ShippingState = customer.ShippingState,
                                    ShippingCountry = customer.ShippingCountry,
                                    ShippingZipCode = customer.ShippingZipCode,
                                    ShippingStreet = customer.ShippingStreet,
                                    ShippingSuite = customer.ShippingSuite
                                };
                                // Only the first active card-on-file row is used; with none, the
                                // card fields keep their defaults.
                                var Coffileinfo = db.CardONFileInfo.Where(x => x.CustomerID == CustomerId && x.IsActive == true).FirstOrDefault();
                                if (Coffileinfo != null)
                                {
                                    objCustomer.COFId = Coffileinfo.COFId;
                                    objCustomer.CardNumber = Coffileinfo.CardNumber;
                                    // The expiry date is decrypted with EncryptManager only when
                                    // it is present, while CardNumber and PostalCode are copied
                                    // exactly as stored.
                                    if (!string.IsNullOrEmpty(Coffileinfo.CardExpiryDate))
                                    {
                                        objCustomer.CardExpiryDate = EncryptManager.Decrypt(Coffileinfo.CardExpiryDate);
                                    }
                                    objCustomer.CardZipCode = Coffileinfo.PostalCode;
                                }
                                objAddCustomerResponse.ResponseData = objCustomer;
                                objAddCustomerResponse.Message = GenericHandler.GetResourceValue("Success", Language);
                                objAddCustomerResponse.Status = GenericHandler.GetResourceValue("Success", Language);
                                objAddCustomerResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                objAddCustomerResponse.Status = MessageLog.Failed.ToString();
                                objAddCustomerResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                objAddCustomerResponse.Message = GenericHandler.GetResourceValue("CustNotFound", Language);
                            }


                        }
                        else
                        {
                            objAddCustomerResponse.Status = MessageLog.Failed.ToString();
                            objAddCustomerResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            objAddCustomerResponse.Message = GenericHandler.GetResourceValue("CustIdNotFound", Language);

                        }
                    }
                    else
                    {
                        objAddCustomerResponse.Message = GenericHandler.GetResourceValue("invalidUser", Language);
                        objAddCustomerResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                        objAddCustomerResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one during decryption, is reported as CustNotFound after
                // logging.
                objAddCustomerResponse.Status = MessageLog.Failed.ToString();
                objAddCustomerResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objAddCustomerResponse.Message = GenericHandler.GetResourceValue("CustNotFound", Language);
                ErrorLogging.LogError(ex);
            }
            return objAddCustomerResponse;
        }

        /// <summary>
        /// Uploads the given stream to S3 under fileNameInS3 and reports only success or failure.
        /// Despite its name, localFilePath is the stream whose content is sent.
        /// </summary>
        public bool sendMyFileToS3(System.IO.Stream localFilePath, string subDirectoryInBucket, string fileNameInS3)
        {
            try
            {

                // The client is built for the US West 2 region with no explicit credentials, so
                // the AWS SDK resolves credentials from its default sources.
                var client = new AmazonS3Client(RegionEndpoint.USWest2);
                var utility = new TransferUtility(client);
                var request = new TransferUtilityUploadRequest();

                // The bucket name comes from the BucketName app setting.
                string BucketName = System.Configuration.ConfigurationManager.AppSettings["BucketName"];
                if (string.IsNullOrEmpty(subDirectoryInBucket))
                {
                    request.BucketName = BucketName; //no subdirectory just bucket name  
                }
                else
                {   // subdirectory and bucket name  
                    // A sub-directory is joined to the bucket name with a slash, so with
                    // BucketName "b" and sub-directory "docs" the request targets "b/docs".
                    request.BucketName = BucketName + @"/" + subDirectoryInBucket;
                }
                request.Key = fileNameInS3; //file name up in S3  
                request.InputStream = localFilePath;
                // Upload blocks until the transfer finishes or throws.
                utility.Upload(request); //commensing the transfer  

                return true; //indicate that the file was sent  
            }
            catch
            {
                // Every exception is swallowed here, so callers only see false and the cause is
                // not logged.
                return false;
            }
        }
        /// <summary>
        /// Gets the invoice detail by receipt number.
        /// </summary>
        /// <param name="ReceiptNumber">The receipt number.</param>
        /// <param name="Language">The language.</param>
        /// <returns></returns>
        public InvoiceResponse GetInvoiceDetailByReceiptNumber(string ReceiptNumber, string Language)
        {
            // Resolves the receipt to its order number first; an unknown or empty receipt yields
            // an empty invoice number, which is passed on to GetInvoiceDetail.
            string InvoiceNumer = getInvoiveNumber(ReceiptNumber);
            // The two other GetInvoiceDetail arguments are always passed as empty strings here.
            return GetInvoiceDetail(InvoiceNumer, string.Empty, string.Empty);
        }

        /// <summary>
        /// ACHs the void order.
        /// </summary>
        /// <param name="orderVoidRequest">The order void request.</param>
        /// <returns></returns>
        public OrderVoidResponse ACHVoidOrder(OrderVoidRequest orderVoidRequest)
        {
            // Holds the owning merchant id, which is the parent's id for sub-users; it is sent to
            // the ACH void and used for reorder-level checks.
            int UserId = 0;
            string Language = string.Empty;

            OrderVoidResponse objOrderVoidResponse = new OrderVoidResponse();

            // Data layer of the ACH provider library, which performs the actual void against the
            // payment processor.
            ACHProfitStar.DAL.DLDetails WalleTransAch = new ACHProfitStar.DAL.DLDetails();
            ACHProfitStar.ModelAch.VoidTransactionReq objVoidTransactionReq = new ACHProfitStar.ModelAch.VoidTransactionReq();
            ACHProfitStar.ModelAch.VoidTransactionResponse objVoidTransactionResponse = new ACHProfitStar.ModelAch.VoidTransactionResponse();
            // Holds the lower-cased tender type that decides whether this payment can be voided
            // here; only "ach" goes on.
            string TenderType = string.Empty;
            try
            {

                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    // All local writes below share this transaction, and it is committed in one
                    // place only, after the remote void succeeded and every local update was
                    // saved.
                    using (var transaction = db.Database.BeginTransaction())
                    {
                        try
                        {
                            var users = db.usp_MultipleMobileMerchantIdByEmailId(orderVoidRequest.LoggedInUserName, orderVoidRequest.ParentUserId).FirstOrDefault();
                            if (!object.Equals(users, null))
                            {
                                Language = GetUserLanguage(Convert.ToInt32(users.UserId), Convert.ToBoolean(users.IsSubUser));

                                if (Convert.ToBoolean(users.IsSubUser) == true)
                                {
                                    UserId = Convert.ToInt32(users.Parent_UserId);
                                    // The real sub-user is kept on the request so it reaches the
                                    // ACH void as EmployeeId; for owners SubUserId keeps whatever
                                    // value the request carried.
                                    orderVoidRequest.SubUserId = users.UserId ?? 0;
                                }
                                else
                                {
                                    UserId = users.UserId ?? 0;
                                }

                                // A blank invoice number rolls back and fails with
                                // InvalidInvoiceNumber.
                                if (!string.IsNullOrWhiteSpace(orderVoidRequest.InvoiceNumber))
                                {
                                    if (!string.IsNullOrEmpty(orderVoidRequest.DeviceType))
                                    {
                                        orderVoidRequest.DeviceType = orderVoidRequest.DeviceType;
                                    }
                                    InvoiceDetails objInvoiceDetail = db.InvoiceDetails.Where(x => x.InvoiceNumber == orderVoidRequest.InvoiceNumber).FirstOrDefault();
                                    // The payment row must match both the order number and the
                                    // receipt number, so only the one payment named by the receipt
                                    // is voided, not every payment on the invoice.
                                    MobilePaymentDetail objMobilePaymentDetail = db.MobilePaymentDetail.Where(x => x.OrderNumber == orderVoidRequest.InvoiceNumber && x.ReceiptNumber == orderVoidRequest.ReceiptNumber).FirstOrDefault();
                                    if (objInvoiceDetail != null && objMobilePaymentDetail != null)
                                    {
                                        // An ACH payment taken against an invoice is recognised
                                        // from the payment row; for example, a payment with
                                        // TenderType "Invoice" and PaymentMode "ACH" gives "ach",
                                        // while any other payment falls back to the invoice's own
                                        // tender type. A null TenderType or PaymentMode throws
                                        // here and ends in the inner catch.
                                        if (objMobilePaymentDetail.TenderType.ToLower().Equals("invoice") && objMobilePaymentDetail.PaymentMode.ToLower().Equals("ach"))
                                        {
                                            TenderType = objMobilePaymentDetail.PaymentMode.ToLower();
                                        }
                                        else
                                        {
                                            TenderType = objInvoiceDetail.TenderType.ToLower();
                                        }
                                        if (TenderType == "ach")
                                        {
                                            // The ACH record is chosen by the AchId sent in the
                                            // request, not looked up from the invoice or payment.
                                            ACHTransactionsInfo objACHTransactionsInfo = db.ACHTransactionsInfo.Where(x => x.ID == orderVoidRequest.AchId).FirstOrDefault();
                                            if (objACHTransactionsInfo != null)
                                            {
                                                // Only a record still flagged as a sale can be
                                                // voided; otherwise the message is AlreadyVoid if
                                                // IsVoid is set, else AlreadyRefund if IsRefund is
                                                // set, else ModuleNotFound.
                                                if (!objACHTransactionsInfo.IsSale)
                                                {
                                                    if (objACHTransactionsInfo.IsVoid)
                                                    {
                                                        objOrderVoidResponse.Message = GenericHandler.GetResourceValue("AlreadyVoid", Language);
                                                    }
                                                    else if (objACHTransactionsInfo.IsRefund)
                                                    {
                                                        objOrderVoidResponse.Message = GenericHandler.GetResourceValue("AlreadyRefund", Language);
                                                    }
                                                    else
                                                    {
                                                        objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                                                    }
                                                    objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                                    objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    return objOrderVoidResponse;
                                                }

                                                // The original reference number is what identifies
                                                // the transaction to the processor, so a record
                                                // without one cannot be voided.
                                                if (string.IsNullOrEmpty(objACHTransactionsInfo.ReferenceNumber))
                                                {
                                                    objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    objOrderVoidResponse.Status = MessageLog.Failed.ToString();
                                                    objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                                                    return objOrderVoidResponse;
                                                }
                                                else
                                                {
                                                    objVoidTransactionReq.UserId = UserId;
                                                    objVoidTransactionReq.OriginalReferenceNumber = objACHTransactionsInfo.ReferenceNumber;
                                                    objVoidTransactionReq.DeviceType = orderVoidRequest.DeviceType;
                                                    objVoidTransactionReq.EmployeeId = orderVoidRequest.SubUserId;
                                                    // The remote void runs before any local change is
                                                    // saved, so when it fails the rollback leaves the
                                                    // database exactly as it was.
                                                    objVoidTransactionResponse = WalleTransAch.VoidTransaction(objVoidTransactionReq);
                                                    if (objVoidTransactionResponse != null)
                                                    {
                                                        // A void counts as done only when ResponseCode is
                                                        // exactly "Success" and a new reference number came
                                                        // back; any other answer rolls back and returns the
                                                        // processor's ResponseMessage.
                                                        if (objVoidTransactionResponse.ResponseCode.Equals("Success") && !string.IsNullOrEmpty(objVoidTransactionResponse.ReferenceNumber))
                                                        {
                                                            if (objACHTransactionsInfo.IsSale == true)
                                                            {
                                                                // Clearing IsSale makes a repeated void request for
                                                                // the same AchId stop at the sale check above.
                                                                objACHTransactionsInfo.IsSale = false;
                                                                db.SaveChanges();

                                                                // Puts back stock for every line of the invoice,
                                                                // because the whole invoice is voided along with
                                                                // this payment.
                                                                var getItemInformation = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetail.Id).ToList();
                                                                if (getItemInformation != null && getItemInformation.Count > 0)
                                                                {
                                                                    foreach (var itemdata in getItemInformation)
                                                                    {
                                                                        if (itemdata.IsInventoryItem)
                                                                        {
                                                                            // Only inventory items with a positive InventoryID
                                                                            // get their quantity returned, after which the
                                                                            // reorder level for that inventory is checked
                                                                            // against the merchant.
                                                                            if (itemdata.InventoryID > 0)
                                                                            {
                                                                                blQuantitymanage.AddInventoryItemStock(itemdata.InventoryID ?? 0, itemdata.Quantity ?? 0, itemdata.ItemId, "MobileItemsDetails", db);

                                                                                ChkInventoryReorderQuantityLevel(itemdata.InventoryID ?? 0, UserId, db);
                                                                            }
                                                                        }
                                                                        // Modifiers are restocked for every line, whether or
                                                                        // not the item itself is an inventory item, each
                                                                        // followed by its own reorder-level check.
                                                                        foreach (var dbmodifier in db.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetail.Id && x.ItemId == itemdata.ItemId).ToList())
                                                                        {
                                                                            blQuantitymanage.AddModiferStock(Convert.ToInt32(dbmodifier.ModifierID), dbmodifier.Quantity, dbmodifier.ID, "MobileItemModifier", db);

                                                                            ChkModifierReorderQuantityLevel(dbmodifier.ModifierID ?? 0, UserId, db);
                                                                        }
                                                                    }
                                                                }
                                                                objInvoiceDetail.PaymentStatus = MessageLog.Voided.ToString();
                                                                // The voided payment is subtracted from the
                                                                // invoice's paid total, and a null PaidAmount counts
                                                                // as 0; for example, a paid total of 100 with a
                                                                // voided payment of 40 leaves 60.
                                                                objInvoiceDetail.PaidAmount = Convert.ToDecimal(objInvoiceDetail.PaidAmount) - objMobilePaymentDetail.PaidAmount;
                                                                db.SaveChanges();


                                                                ACHTransactionsInfo objrefundACHTrans = new ACHTransactionsInfo();
                                                                // Finds the ACH row whose RefundReferenceNumber
                                                                // contains the reference returned by the void and,
                                                                // if one exists, points the payment row at it.
                                                                objrefundACHTrans = db.ACHTransactionsInfo.Where(x => x.RefundReferenceNumber.Contains(objVoidTransactionResponse.ReferenceNumber)).FirstOrDefault();
                                                                if (objrefundACHTrans != null)
                                                                {
                                                                    objMobilePaymentDetail.ACHTransactionsInfoId = objrefundACHTrans.ID;
                                                                }

                                                                objMobilePaymentDetail.PaymentStatus = MessageLog.Voided.ToString();

                                                                db.SaveChanges();

                                                                objOrderVoidResponse.PaymentStatus = MessageLog.Voided.ToString();
                                                                objOrderVoidResponse.InvoiceNumber = orderVoidRequest.InvoiceNumber;

                                                                objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Success", Language);
                                                                objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                                objOrderVoidResponse.Message = GenericHandler.GetResourceValue("VoidOrderSuccess", Language);
                                                                // Reached only after all three saves above have
                                                                // succeeded; an exception in between rolls
                                                                // everything back in the catch below.
                                                                transaction.Commit();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The processor declined, so nothing local changes
                                                            // and its own message is returned to the caller.
                                                            transaction.Rollback();
                                                            objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                            objOrderVoidResponse.Status = MessageLog.Failed.ToString();
                                                            objOrderVoidResponse.Message = objVoidTransactionResponse.ResponseMessage;
                                                            return objOrderVoidResponse;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        transaction.Rollback();

                                                        objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objOrderVoidResponse.Status = MessageLog.Failed.ToString();
                                                        objOrderVoidResponse.Message = objVoidTransactionResponse.ResponseMessage;
                                                        return objOrderVoidResponse;
                                                    }
                                                }

                                            }
                                            else
                                            {
                                                objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objOrderVoidResponse.Status = MessageLog.Failed.ToString();
                                                objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                                                return objOrderVoidResponse;
                                            }
                                        }
                                        else
                                        {
                                            // For a tender type other than ACH, nothing has been
                                            // written yet, and the failure response is returned
                                            // without committing.
                                            objOrderVoidResponse.Message = GenericHandler.GetResourceValue("TenderTypeNotValid", Language);
                                            objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                        }
                                    }
                                    else
                                    {
                                        // A missing invoice or a missing payment for the given
                                        // receipt ends the request with ModuleNotFound.
                                        transaction.Rollback();
                                        objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                        objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                                        return objOrderVoidResponse;
                                    }

                                }
                                else
                                {
                                    transaction.Rollback();
                                    objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                    objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    objOrderVoidResponse.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", Language);
                                    return objOrderVoidResponse;
                                }
                            }
                            else
                            {
                                objOrderVoidResponse.Message = GenericHandler.GetResourceValue("invalidUser", Language);
                                objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objOrderVoidResponse;
                            }


                        }
                        catch (Exception ex)
                        {
                            // Any exception while the transaction is open is logged and rolled
                            // back, and the caller gets a generic ModuleNotFound failure.
                            ErrorLogging.LogError(ex);
                            transaction.Rollback();

                            objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                            objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // Covers failures outside the transaction, such as creating the context or
                // starting the transaction.
                ErrorLogging.LogError(ex);
                objOrderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                objOrderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objOrderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
            }
            return objOrderVoidResponse;
        }

        /// <summary>
        /// Works out an invoice's payment status from its payment rows, using the caller's context
        /// so it reads within the caller's unit of work. Returns an empty string when the invoice
        /// number is empty, the invoice is missing or deleted, it has no payments, or an error
        /// occurs.
        /// </summary>
        public string UpdatePaymentStatus(string InvoiceNumber, MobileApp_Entities db)
        {
            string PaymentStatus = string.Empty;
            int refundCount = 0;
            try
            {
                if (!string.IsNullOrEmpty(InvoiceNumber))
                {
                    InvoiceDetails objInvoiceDetail = db.InvoiceDetails.Where(x => x.InvoiceNumber == InvoiceNumber && x.IsDeleted == false).FirstOrDefault();
                    if (objInvoiceDetail != null)
                    {
                        var objMobilePaymentDetail = db.MobilePaymentDetail.Where(x => x.OrderNumber == InvoiceNumber).ToList();
                        if (objMobilePaymentDetail != null && objMobilePaymentDetail.Count > 0)
                        {
                            // Paid total counts payments whose status contains "success" and whose
                            // tender type does not contain "refund"; refunds are summed whatever
                            // their status, and an empty set counts as 0.
                            decimal? getPaidAmount = db.MobilePaymentDetail.Where(x => x.OrderNumber == InvoiceNumber && x.PaymentStatus.Contains("success") && !x.TenderType.Contains("refund")).Sum(x => x.PaidAmount) ?? 0;
                            decimal? getRefundAmount = db.MobilePaymentDetail.Where(x => x.OrderNumber == InvoiceNumber && x.TenderType.Contains("refund")).Sum(x => x.PaidAmount) ?? 0;
                            refundCount = objMobilePaymentDetail.Count(x => x.TenderType.Contains("refund"));

                            // The totals are compared as doubles, and a refund total must equal
                            // the invoice total exactly to count as fully refunded.
                            double paidAmount = Convert.ToDouble(getPaidAmount);
                            double TotalAmount = Convert.ToDouble(objInvoiceDetail.TotalAmount);
                            double RefundAmount = Convert.ToDouble(getRefundAmount);
                            // Less paid than the total is PartiallyRefunded when any refund row
                            // exists, else PartialPaid; for example, total 100, paid 60 and one
                            // refund gives PartiallyRefunded.
                            if (paidAmount < TotalAmount)//Partial payment
                            {
                                refundCount = objMobilePaymentDetail.Count(x => x.TenderType.Contains("refund"));
                                if (refundCount > 0)
                                {
                                    PaymentStatus = MobileAppStaticValue.PartiallyRefunded.ToString();
                                }
                                else
                                {
                                    PaymentStatus = MobileAppStaticValue.PartialPaid.ToString();
                                }
                            }

                            else if (TotalAmount <= paidAmount)
                            {
                                // Fully paid with refunds is Refunded only when refunds equal the
                                // total; for example, total 100, paid 100, refunds 100 gives
                                // Refunded, while refunds of 30 give PartiallyRefunded.
                                if (refundCount > 0)
                                {
                                    if (RefundAmount == TotalAmount)
                                    {
                                        PaymentStatus = MobileAppStaticValue.Refunded.ToString();
                                    }
                                    else
                                    {
                                        PaymentStatus = MobileAppStaticValue.PartiallyRefunded.ToString();
                                    }
                                }
                                else
                                {
                                    // Without refund rows the refund total is 0, so this is Paid
                                    // unless the invoice total is itself 0, which makes it
                                    // Refunded.
                                    if (RefundAmount == TotalAmount)
                                    {
                                        PaymentStatus = MobileAppStaticValue.Refunded.ToString();
                                    }
                                    else
                                    {
                                        PaymentStatus = MobileAppStaticValue.Paid.ToString();
                                    }

                                }
                            }
                            // A voided invoice always reports Voided, overriding the status worked
                            // out above.
                            if (objInvoiceDetail.PaymentStatus.Equals(MessageLog.Voided.ToString()))
                            {
                                PaymentStatus = MessageLog.Voided.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

            return PaymentStatus;
        }


        /// <summary>
        /// Returns the order number of the first payment row carrying this receipt number, or an
        /// empty string when the receipt is empty or unknown.
        /// </summary>
        public string getInvoiveNumber(string ReceiptNumber)
        {
            string InvoiceNumber = string.Empty;
            using (MobileApp_Entities db = new MobileApp_Entities())
            {
                if (!string.IsNullOrEmpty(ReceiptNumber))
                {
                    MobilePaymentDetail objMobileAppReceipt = db.MobilePaymentDetail.Where(x => x.ReceiptNumber == ReceiptNumber).FirstOrDefault();
                    if (!Object.Equals(objMobileAppReceipt, null))
                    {
                        InvoiceNumber = objMobileAppReceipt.OrderNumber;
                    }
                }
                return InvoiceNumber;
            }
        }



    }
}
