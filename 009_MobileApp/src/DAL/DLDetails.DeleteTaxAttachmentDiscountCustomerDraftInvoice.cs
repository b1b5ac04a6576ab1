/*
 * Removes merchant records for the mobile API: taxes, invoice attachments, discounts, customers
 * and draft invoices. Taxes are deleted from the table; the other records are flagged as deleted,
 * and attachments also have their file removed from disk. Every method except the attachment one
 * looks up the caller through usp_MultipleMobileMerchantIdByEmailId and gets the user's language
 * with GetUserLanguage. That language localises the messages from GenericHandler.GetResourceValue.
 * The discount, customer and invoice methods act on the parent account when the caller is a
 * sub-user. Each method opens its own MobileApp_Entities context, logs and converts any exception
 * into a failure response, and logs the request and, except on early returns, the serialised
 * response.
 */
using System;
using System.Data;
using System.Configuration;
using System.Linq;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.EntityClient;
using System.Data.Entity;
using System.Data.Objects;
using System.Web.Configuration;
using ACHProfitStar;
using Tanneryd.BulkOperations.EF6;
using System.Data.Entity.Infrastructure;
using GiactServices;
using System.Data.SqlClient;
using DigitalGiftCard;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {


        #region "Tax"

        /// <summary>
        /// Deletes the tax row that matches TaxId and belongs to the resolved user, then lets
        /// usp_DeleteMobileTaxDetails act on that tax name for the same user. The result is
        /// reported through a TaxDetailResponse rather than thrown.
        /// </summary>
        public TaxDetailResponse DeleteTax(int TaxId, string loggedInUserName, int ParentUserId)
        {
            TaxDetailResponse response = new TaxDetailResponse();
            // Holds the user's language once it is known. Until the user lookup succeeds it keeps
            // its initial value, which is what the invalid-user and catch branches pass to the
            // resource lookup.
            string retVal = string.Empty;
            ErrorLogging.LogInfo("Entered Detete Tax Method Request: TaxId=" + TaxId + ", LoggedInUserName=" + loggedInUserName);
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // Uses the first row returned for this login name and parent id; a null result
                    // selects the invalid-user branch below.
                    var user = context.usp_MultipleMobileMerchantIdByEmailId(loggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Object.Equals(user, null))
                    {
                        // The user id and sub-user flag come back from the procedure as values
                        // that are converted here before the language lookup.
                        retVal = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                        // The tax must have the same TaxId and the caller's own UserId; a tax
                        // owned by another user is not found by this query.
                        var Tax = context.MobileTaxDetails.Where(x => x.TaxId == TaxId && x.UserId == user.UserId).FirstOrDefault();
                        // Marking the entity Deleted and calling SaveChanges issues the row delete
                        // before the stored procedure runs.
                        context.Entry(Tax).State = EntityState.Deleted;
                        context.SaveChanges();
                        // Success needs both a non-sub-user caller and a loaded tax. In every
                        // other case the failure message is returned, and
                        // usp_DeleteMobileTaxDetails is not called.
                        if (!Convert.ToBoolean(user.IsSubUser) && !Object.Equals(Tax, null))
                        {
                            // Called with the tax's Name, not its id, so the procedure works on
                            // every record that usp_DeleteMobileTaxDetails links to that name for
                            // the user.
                            context.usp_DeleteMobileTaxDetails(user.UserId, Tax.Name);
                            response.Message = GenericHandler.GetResourceValue("TaxDeletedSuccesfully", retVal);
                            response.Status = GenericHandler.GetResourceValue("Success", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("TaxNotDeletedSuccesfully", retVal);
                            response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", retVal);
                        response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from SaveChanges or the stored procedure, ends here
                // with the generic not-deleted message in the language resolved so far.
                response.Message = GenericHandler.GetResourceValue("TaxNotDeletedSuccesfully", retVal);
                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Runs after both the normal path and the catch, so every outcome of this method is
            // logged with its full serialised response.
            ErrorLogging.LogInfo("Entered Detete Tax Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }

        /// <summary>
        /// Marks an invoice attachment as deleted by its primary key, then deletes its file from
        /// the folder named after the attachment's ReferenceId. No user is resolved, so retVal
        /// stays at its initial value for every message.
        /// </summary>
        public UpdateAttachementResponseModel DeleteInvoiceAttachment(int ID)
        {
            UpdateAttachementResponseModel response = new UpdateAttachementResponseModel();
            string retVal = string.Empty;

            ErrorLogging.LogInfo("Entered Detete Invoice Attachment Method Request: ID=" + ID);
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    // Find looks up the row by primary key and returns null when there is none. In
                    // that case no branch sets a message, and the response is returned as it was
                    // constructed.
                    var invoiceAttachment = context.InvoiceAttachments.Find(ID);
                    if(invoiceAttachment!=null)
                    {
                        // The flag is saved before the file is touched. If the file deletion then
                        // fails, the row stays marked deleted and the failure message is returned.
                        invoiceAttachment.IsDelete = true;
                        context.SaveChanges();
                        // Builds the folder from the IOSImageDirectory app setting plus the
                        // ReferenceId with a trailing backslash. For example, ReferenceId 42 gives
                        // "<setting>\42\". The ToString call throws when the setting is absent,
                        // and the catch below handles that.
                        string FileBasePath = System.Web.Configuration.WebConfigurationManager.AppSettings["IOSImageDirectory"].ToString()+"\\"+ invoiceAttachment.ReferenceId+"\\";
                        string FileName = invoiceAttachment.FileName;
                        FileManager fm = new FileManager();
                        // The boolean returned by FileManager.DeleteFileFromFolder alone decides
                        // between the success and failure responses.
                        if(fm.DeleteFileFromFolder(FileBasePath, FileName)){
                            response.Message = GenericHandler.GetResourceValue("AttachmentDeletedSuccesfully", retVal);
                            response.Status = GenericHandler.GetResourceValue("Success", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("FileNotDeletedSuccesfully", retVal);
                            response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                response.Message = GenericHandler.GetResourceValue("FileNotDeletedSuccesfully", retVal);
                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("Entered DeleteInvoiceAttachment Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }
       #endregion 
        /// <summary>
        /// Flags a discount as deleted and inactive when it was created by the caller's account,
        /// and returns a snapshot of the updated discount.
        /// </summary>
        public DeleteDiscountResponseModel DeleteDiscount(int DiscountId, string LoggedInUserName,int ParentUserId)
        {
            DeleteDiscountResponseModel response = new DeleteDiscountResponseModel();
            string retVal = string.Empty;

            // Holds the owning account id. It is the parent for sub-users and the caller
            // otherwise, and it is used both to match CreatedBy and as ModifiedBy.
            int? UserId = 0;

            ErrorLogging.LogInfo("Entered DeleteDiscount Method Request: DiscountId=" + DiscountId);
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var invitee = context.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName,ParentUserId).FirstOrDefault();
                    if (invitee != null)
                    {
                        retVal = GetUserLanguage(Convert.ToInt32(invitee.UserId), Convert.ToBoolean(invitee.IsSubUser));
                        // Only an explicit true selects the parent; a null IsSubUser is handled
                        // like a main user here.
                        if (invitee.IsSubUser == true)
                        {
                            UserId = invitee.Parent_UserId;
                        }
                        else
                        {
                            UserId = invitee.UserId;
                        }

                        // Discounts created by any other account give no row, and the
                        // DiscountNotExist branch follows.
                        var dbDiscount = context.MobileDiscount.Where(x => x.DiscountID == DiscountId && x.CreatedBy == UserId).FirstOrDefault();
                        if (dbDiscount != null)
                        {
                            // Repeating the delete returns DiscountAlreadyDeleted. This return
                            // leaves the method before the final response log.
                            if (dbDiscount.IsDelete)
                            {
                                response.Message = GenericHandler.GetResourceValue("DiscountAlreadyDeleted", retVal);
                                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }

                            // ModifiedBy records the owning account, not the sub-user who made the
                            // request.
                            dbDiscount.ModifiedBy = UserId;
                            dbDiscount.ModifiedDate = DateTime.Now;
                            dbDiscount.IsDelete = true;
                            dbDiscount.IsActive = false;
                            context.SaveChanges();

                            // Built after SaveChanges, so the response shows the stored flags
                            // (IsDelete true, IsActive false). The Type name is read by a separate
                            // query on MobileDiscountType, and a null Value becomes 0.
                            DeleteDiscountResponse discResp = new DeleteDiscountResponse()
                            {
                                DiscountID = dbDiscount.DiscountID,
                                DiscountName = dbDiscount.Discount,
                                CreatedBy = dbDiscount.CreatedBy,
                                CreatedDate = Convert.ToString(dbDiscount.CreatedDate),
                                ModifiedBy = dbDiscount.ModifiedBy,
                                ModifiedDate = Convert.ToString(dbDiscount.ModifiedDate),
                                TypeID = dbDiscount.TypeID,
                                Type = context.MobileDiscountType.Where(x => x.TypeID == dbDiscount.TypeID).Select(y => y.Type).FirstOrDefault(),
                                Value = dbDiscount.Value ?? 0,
                                IsActive = dbDiscount.IsActive,
                                IsDollar = dbDiscount.IsDollar,
                                IsDelete = dbDiscount.IsDelete,
                                MerchantID = dbDiscount.MerchantID,
                            };

                            response.ResponseData = discResp;
                            response.Message = GenericHandler.GetResourceValue("DiscounDeleted", retVal);
                            response.Status = GenericHandler.GetResourceValue("Success", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("DiscountNotExist", retVal);
                            response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", retVal);
                        response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Reached on any exception, including from the type lookup after the discount was
                // already saved as deleted.
                response.Message = GenericHandler.GetResourceValue("DiscountNotDeleted", retVal);
                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("Entered DeleteDiscount Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }

        /// <summary>
        /// Method Name :DeleteCustomer
        /// </summary>
        public AddUpdateCustomerResponse DeleteCustomer(int CustomerId, string LoggedInUserName,int ParentUserId)
        {
            // Flags a customer of the owning account as deleted and inactive, deactivates a card
            // on file for that customer, and returns the customer's updated fields.
            AddUpdateCustomerResponse response = new AddUpdateCustomerResponse();
            Customer custResp = new Customer();
            string retVal = string.Empty;

            // The owning account id, resolved the same way as in DeleteDiscount: the parent for
            // sub-users and the caller otherwise.
            int? parentUser = 0;

            ErrorLogging.LogInfo("Entered DeleteCustomer Method Request: CustomerId=" + CustomerId);
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var invitee = context.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (invitee != null)
                    {
                        retVal = GetUserLanguage(Convert.ToInt32(invitee.UserId), Convert.ToBoolean(invitee.IsSubUser));
                        if (invitee.IsSubUser == true)
                        {
                            parentUser = invitee.Parent_UserId;
                        }
                        else
                        {
                            parentUser = invitee.UserId;
                        }

                        // A CustomerId of 0 or below gives the CustomerNotExist message without
                        // querying the database.
                        if (CustomerId > 0)
                        {
                            // Matching on UserId keeps the lookup to customers of the owning
                            // account.
                            var dbCustomer = context.tbl_CustomerInformation.Where(x => x.customerid == CustomerId && x.UserId == parentUser).FirstOrDefault();
                            if (dbCustomer != null)
                            {
                                // A repeated delete returns CustomerAlreadyDeleted and leaves
                                // before the final response log.
                                if (dbCustomer.IsDeleted)
                                {
                                    response.Message = GenericHandler.GetResourceValue("CustomerAlreadyDeleted", retVal);
                                    response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                                    response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return response;
                                }

                                // ModifiedBy is the owning account id, so sub-user deletes are
                                // recorded under the parent.
                                dbCustomer.ModifiedBy = parentUser;
                                dbCustomer.ModifiedDate = DateTime.Now;
                                dbCustomer.IsDeleted = true;
                                dbCustomer.IsActive = false;
                                context.SaveChanges();

                                // Looked up by CustomerID alone, and FirstOrDefault takes one card
                                // row. The customer changes were already saved, so an error here
                                // returns CustomerNotDeleted while the customer stays flagged.
                                var dbCard = context.CardONFileInfo.Where(x => x.CustomerID == CustomerId).FirstOrDefault();
                                if(dbCard != null)
                                {
                                    dbCard.IsActive = false;
                                    context.SaveChanges();
                                }
                                // Nullable columns are mapped with defaults: false for IsActive
                                // and IsCardOnFile, and 0 for UserId, CreatedBy and ModifiedBy.
                                // Dates are converted to strings.
                                custResp = new Customer()
                                {
                                    CustomerID = dbCustomer.customerid,
                                    FirstName = dbCustomer.FirstName,
                                    LastName = dbCustomer.LastName,
                                    EmailId = dbCustomer.EmailId,
                                    MobileNumber = dbCustomer.MobileNumber,
                                    IsActive = dbCustomer.IsActive ?? false,
                                    UserId = dbCustomer.UserId ?? 0,
                                    CreatedBy = dbCustomer.CreatedBy ?? 0,
                                    CreatedDate = Convert.ToString(dbCustomer.CreateDate),
                                    ModifiedBy = dbCustomer.ModifiedBy ?? 0,
                                    ModifiedDate = Convert.ToString(dbCustomer.ModifiedDate),
                                    Address = dbCustomer.Address,
                                    Street = dbCustomer.Street,
                                    Suite = dbCustomer.Suite,
                                    State = dbCustomer.State,
                                    City = dbCustomer.City,
                                    Country = dbCustomer.Country,
                                    CompanyName = dbCustomer.CompanyName,
                                    ZipCode = dbCustomer.ZipCode,
                                    IsDeleted = dbCustomer.IsDeleted,
                                    IsCardOnFile =  dbCustomer.IsCardOnFile ?? false,
                                    ShippingAddress = dbCustomer.ShippingAddress,
                                    ShippingCity = dbCustomer.ShippingCity,
                                    ShippingState = dbCustomer.ShippingState,
                                    ShippingCountry = dbCustomer.ShippingCountry,
                                    ShippingZipCode = dbCustomer.ShippingZipCode,
                                    ShippingStreet = dbCustomer.ShippingStreet,
                                    ShippingSuite = dbCustomer.ShippingSuite

                                };
                                response.ResponseData = custResp;
                                response.Message = GenericHandler.GetResourceValue("CustomerDeleted", retVal);
                                response.Status = GenericHandler.GetResourceValue("Success", retVal);
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("CustomerNotExist", retVal);
                                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            // The id is not positive, so the same not-exist message as a missing
                            // customer is returned.
                            response.Message = GenericHandler.GetResourceValue("CustomerNotExist", retVal);
                            response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", retVal);
                        response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the lookups or either save ends with CustomerNotDeleted.
                response.Message = GenericHandler.GetResourceValue("CustomerNotDeleted", retVal);
                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            ErrorLogging.LogInfo("Entered DeleteCustomer Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }

        /// <summary>
        /// Method Name :DeleteDraftInvoice
        /// </summary>
        public InvoiceDraftResponse DeleteDraftInvoice(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            // Flags a draft invoice, found by its number, as deleted and canceled, and returns
            // those flags with the owning user id.
            InvoiceDraftResponse response = new InvoiceDraftResponse();
            InvoiceDetails invoice = new InvoiceDetails();
            DraftResponse resp = new DraftResponse();
            string retVal = string.Empty;

            // The owning account id for this request: the parent for sub-users and the caller
            // otherwise.
            int? parentUser = 0;

            ErrorLogging.LogInfo("Entered InvoiceNumber Method Request: InvoiceNumber=" + InvoiceNumber);
            try
            {
                using (MobileApp_Entities context = new MobileApp_Entities())
                {
                    var invitee = context.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (invitee != null)
                    {
                        retVal = GetUserLanguage(Convert.ToInt32(invitee.UserId), Convert.ToBoolean(invitee.IsSubUser));
                        if (invitee.IsSubUser == true)
                        {
                            parentUser = invitee.Parent_UserId;
                        }
                        else
                        {
                            parentUser = invitee.UserId;
                        }


                        // A null or empty invoice number is answered with InvoiceNotFound without
                        // a query.
                        if (!string.IsNullOrEmpty(InvoiceNumber))
                        {
                            // Only invoices not yet flagged deleted match, so an invoice that was
                            // already deleted gives the InvoiceNotFound branch.
                            invoice = context.InvoiceDetails.Where(x => x.InvoiceNumber == InvoiceNumber && x.IsDeleted == false).FirstOrDefault();
                            if (invoice != null)
                            {
                                if(invoice.IsDeleted)
                                {
                                    response.Message = GenericHandler.GetResourceValue("InvoiceAlreadyDeleted", retVal);
                                    response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                                    response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return response;
                                }

                                // Before the flags are saved, the invoice's UserId is set to the
                                // owning account resolved above.
                                invoice.UserId = parentUser;
                                invoice.IsDeleted = true;
                                invoice.IsInvoiceCanceled = true;
                                context.SaveChanges();

                                // Reads back the saved values; a null UserId is reported as 0.
                                resp = new DraftResponse()
                                {
                                    UserId = invoice.UserId ?? 0,
                                    IsDeleted = invoice.IsDeleted,
                                    IsInvoiceCanceled = invoice.IsInvoiceCanceled,
                                };
                                response.ResponseData = resp;
                                response.Message = GenericHandler.GetResourceValue("DrfatDeleted", retVal);
                                response.Status = GenericHandler.GetResourceValue("Success", retVal);
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", retVal);
                                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            }
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", retVal);
                            response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", retVal);
                        response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during lookup or save returns InvoiceNotDeleted.
                response.Message = GenericHandler.GetResourceValue("InvoiceNotDeleted", retVal);
                response.Status = GenericHandler.GetResourceValue("Failed", retVal);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Early returns skip this line; every other path logs its serialised response here.
            ErrorLogging.LogInfo("Entered DeleteDraftInvoice Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }
    }
}
