/*
 * Data-access methods of DLDetails that save a merchant's modifier groups and their modifiers,
 * check whether an invoice number is already taken, and send invoices, receipts and a
 * password-change notice by SMS, WhatsApp or email. The database methods each open their own
 * MobileApp_Entities context and first resolve the logged-in user through
 * usp_MultipleMobileMerchantIdByEmailId; a sub-user is mapped to its parent's records. Results
 * come back as response objects with Status, Message and StatusCode, mostly localized through
 * GenericHandler resource keys. Exceptions are logged and turned into failed responses, except in
 * the password-mail method. Text and WhatsApp sends go through SendMessageDetail, and mail goes
 * through SendEmail.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using MobileApp.BAL;
using MobileApp.Model;
using MobileApp.Utility;
using TwilioMessageServices.BusinessLayer;
using MobileApp.EntitsModel;
using Zendesk.Models;
using System.Resources;
using ClosedXML;
using ClosedXML.Excel;
using log4net.Repository.Hierarchy;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI.WebControls;
using System.Data.Entity;
using System.Data;
using System.Drawing.Imaging;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using System.Net.Http;
using Newtonsoft.Json;
using System.ServiceModel.Web;

namespace MobileApp.DAL
{
    public class DLDetails
    {
        /// <summary>
        /// Sender used for SMS and WhatsApp; SendEmailandMessage replaces it with a new instance at
        /// the start of every call, before any send.
        /// </summary>
        TwilioMessageServices.BusinessLayer.SendMessageDetail _objSendMessageDetail;
        /// <summary>
        /// Creates a modifier group when ModifierGroupID is zero or less, otherwise updates the
        /// group with that ID. It then adds or updates each requested modifier under that group and
        /// returns the group with its modifiers read back through GetModifierListByModiferGroupID.
        /// Group names must be unique per owner among active groups, compared after trimming and
        /// lower-casing, so " Toppings" and "toppings" clash.
        /// </summary>
        public ModifierGroupResponse AddUpdateModifierGroupDetails(ModifierGroupRequest modifierGroupRequest)
        {
            ModifierGroupResponse modifierGroupResponse = new ModifierGroupResponse();
            // Holds at most one entry, the saved group, which becomes ResponseData.
            List<ModifierGroup> modifierGroup = new List<ModifierGroup>();
            // Becomes the inserted row, the updated row, or, on a duplicate-name update, a bare
            // object that carries only the requested ID.
            MobileModifierGroup entMobileModifierGroup = new MobileModifierGroup();
            MobileModifier entMobileModifier = new MobileModifier();
            // Stays empty when the user lookup finds nobody, so the invalidUser message is then
            // fetched with an empty language key.
            var resourceKey = String.Empty;
            try
            {
                using (var context = new MobileApp_Entities())
                {
                    int userID;
                    // A null result means no matching user and leads to the invalidUser response
                    // at the end.
                    var objResult = context.usp_MultipleMobileMerchantIdByEmailId(modifierGroupRequest.LoggedInUserName, modifierGroupRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objResult, null))
                    {
                        // The language key is looked up with the caller's own UserId and sub-user
                        // flag, even though the records below are owned by userID.
                        resourceKey = GetUserLanguage(Convert.ToInt32(objResult.UserId), Convert.ToBoolean(objResult.IsSubUser));
                        // Sub-users act on their parent's records: userID becomes the parent's ID
                        // and serves both as the owner filter and as CreatedBy/ModifiedBy.
                        if (objResult.IsSubUser == true)
                        {
                            userID = Convert.ToInt32(objResult.Parent_UserId);
                        }
                        else
                        {
                            userID = Convert.ToInt32(objResult.UserId);
                        }

                        /*31-01-2019 add GenericHandler message*/
                        if (modifierGroupRequest.ModifierGroupID <= 0)
                        {
                            // For a new group, the request is rejected if the same owner already
                            // has an active group with the same trimmed, lower-cased name;
                            // inactive groups with that name do not block it.
                            var checkMGExist = context.MobileModifierGroup.Where(x => x.ModifierGroup.Trim().ToLower() == modifierGroupRequest.ModifierGroupName.Trim().ToLower() && x.CreatedBy == userID && x.IsActive == true).Any();
                            if (checkMGExist)
                            {
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("MobileModifierExist", resourceKey);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", resourceKey);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                // Returning here skips the modifier loop and leaves ResponseData
                                // null.
                                return modifierGroupResponse;
                            }

                            entMobileModifierGroup.ModifierGroup = modifierGroupRequest.ModifierGroupName;
                            entMobileModifierGroup.CreatedBy = userID;
                            entMobileModifierGroup.CreatedDate = DateTime.Now;
                            // A new group is always active; the request's IsActive is applied only
                            // on update.
                            entMobileModifierGroup.IsActive = true;
                            entMobileModifierGroup.ModifiedDate = DateTime.Now;
                            entMobileModifierGroup.ModifiedBy = userID;
                            entMobileModifierGroup.Minimum = modifierGroupRequest.Minimum;
                            entMobileModifierGroup.Maximum = modifierGroupRequest.Maximum;
                            context.MobileModifierGroup.Add(entMobileModifierGroup);
                            // This save must come before the modifier loop, which reads
                            // entMobileModifierGroup.ID as each new modifier's ModifierGroupID.
                            context.SaveChanges();
                            modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupAdded", resourceKey);
                            modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", resourceKey);
                            modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            // Update ModifierGroupName in MobileModifierGroup table.
                            /*31-01-2019 add GenericHandler message*/
                            var checkModifierGroupExist = context.MobileModifierGroup.Where(x => x.ModifierGroup.Trim().ToLower() == modifierGroupRequest.ModifierGroupName.Trim().ToLower() && x.IsActive == true && x.CreatedBy == userID && x.ID != modifierGroupRequest.ModifierGroupID).Any();
                            // The duplicate test on update excludes the group's own ID, so keeping
                            // the name, or changing only its case (for example "Sides" to
                            // "sides"), passes.
                            if (checkModifierGroupExist)
                            {
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("MobileModifierExist", resourceKey);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", resourceKey);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                // No group row is saved on this path. Only the requested ID is
                                // copied so the response below still points at that group.
                                entMobileModifierGroup.ID = modifierGroupRequest.ModifierGroupID;
                            }
                            else
                            {
                                // The group is found only if this owner created it. An unknown ID
                                // or another owner's ID gives null, the next assignment throws,
                                // and the catch returns a failed response with nothing saved.
                                var filteredMGData = context.MobileModifierGroup.Where(x => x.ID == modifierGroupRequest.ModifierGroupID && x.CreatedBy == userID).FirstOrDefault();
                                filteredMGData.ID = filteredMGData.ID;
                                filteredMGData.ModifierGroup = modifierGroupRequest.ModifierGroupName;
                                filteredMGData.ModifiedBy = userID;
                                filteredMGData.ModifiedDate = DateTime.Now;
                                // Unlike insert, update copies IsActive from the request, so an
                                // update can deactivate the group.
                                filteredMGData.IsActive = modifierGroupRequest.IsActive;
                                filteredMGData.Minimum = modifierGroupRequest.Minimum;
                                filteredMGData.Maximum = modifierGroupRequest.Maximum;
                                context.SaveChanges();
                                // Points the response builder at the tracked row so the response
                                // reports the saved values.
                                entMobileModifierGroup = filteredMGData;
                                modifierGroupResponse.Message = GenericHandler.GetResourceValue("ModifierGroupUpdated", resourceKey);
                                modifierGroupResponse.Status = GenericHandler.GetResourceValue("Success", resourceKey);
                                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                        }

                        /* Add and Update modifier in MobileModifier table */
                        if (modifierGroupRequest.modifiers != null && modifierGroupResponse.StatusCode == MobileAppStaticValue.statusCodeSuccess)
                        {
                            foreach (var lstModifiers in modifierGroupRequest.modifiers)
                            {
                                // A ModifierID of zero or less means a new modifier, but an active
                                // one with the same trimmed, lower-cased name in this group is
                                // updated in place instead. Example: group 12 holds an active
                                // "Cheese"; a request item with ID 0, name "cheese" and price 1.5
                                // rewrites that row's name to "cheese" and its price to 1.5 rather
                                // than adding a second row.
                                if (lstModifiers.ModifierID <= 0)
                                {
                                    if (context.MobileModifier.Where(x => x.Modifier.Trim().ToLower() == lstModifiers.ModifierName.Trim().ToLower() && x.CreatedBy == userID && x.IsActive == true && x.ModifierGroupID == entMobileModifierGroup.ID).Any())
                                    {
                                        var filterModifierData = context.MobileModifier.Where(x => x.Modifier.Trim().ToLower() == lstModifiers.ModifierName.Trim().ToLower() && x.CreatedBy == userID && x.IsActive == true && x.ModifierGroupID == entMobileModifierGroup.ID).FirstOrDefault();
                                        filterModifierData.Modifier = lstModifiers.ModifierName;
                                        filterModifierData.Price = Convert.ToDecimal(lstModifiers.Price);
                                        filterModifierData.ModifiedBy = userID;
                                        filterModifierData.ModifiedDate = DateTime.Now;
                                        // A row matched by name takes the request's IsActive, so
                                        // an item without an ID can still deactivate it.
                                        filterModifierData.IsActive = lstModifiers.IsActive;
                                        entMobileModifier = filterModifierData;
                                    }
                                    else
                                    {
                                        entMobileModifier = new MobileModifier();
                                        entMobileModifier.Modifier = lstModifiers.ModifierName;
                                        entMobileModifier.CreatedBy = userID;
                                        entMobileModifier.CreatedDate = DateTime.Now;
                                        // Inserted modifiers are always active, whatever the
                                        // request says.
                                        entMobileModifier.IsActive = true;
                                        entMobileModifier.ModifierGroupID = Convert.ToInt32(entMobileModifierGroup.ID);
                                        entMobileModifier.Price = Convert.ToDecimal(lstModifiers.Price);
                                        entMobileModifier.ModifiedBy = userID;
                                        entMobileModifier.ModifiedDate = DateTime.Now;
                                        context.MobileModifier.Add(entMobileModifier);
                                    }
                                    // Saving per item means that if a later item throws, the
                                    // earlier items and the group stay saved while the response
                                    // reports failure.
                                    context.SaveChanges();
                                }
                                else
                                {
                                    /*31-01-2019 add GenericHandler message*/
                                    {
                                        // An existing ModifierID must belong to this owner and
                                        // this group. Otherwise the query yields null, the next
                                        // line throws, and the catch ends the loop with a failed
                                        // response.
                                        var filteredModifierData = context.MobileModifier.Where(x => x.ID == lstModifiers.ModifierID && x.CreatedBy == userID && x.ModifierGroupID == entMobileModifierGroup.ID).FirstOrDefault();
                                        filteredModifierData.Modifier = lstModifiers.ModifierName;
                                        filteredModifierData.ModifierGroupID = Convert.ToInt32(entMobileModifierGroup.ID);
                                        filteredModifierData.Price = Convert.ToDecimal(lstModifiers.Price);
                                        filteredModifierData.ModifiedBy = userID;
                                        filteredModifierData.ModifiedDate = DateTime.Now;
                                        filteredModifierData.IsActive = lstModifiers.IsActive;
                                        entMobileModifier = filteredModifierData;
                                    }
                                    context.SaveChanges();
                                }
                            }
                        }
                        // On the duplicate-name update path the group object carries only the ID,
                        // so this entry has that ID and its modifier list, while name, dates and
                        // limits keep default values.
                        if (entMobileModifierGroup != null)
                        {
                            modifierGroup.Add(new ModifierGroup()
                            {
                                id = Convert.ToInt32(entMobileModifierGroup.ID),
                                ModifierGroupName = entMobileModifierGroup.ModifierGroup,
                                CreatedBy = entMobileModifierGroup.CreatedBy,
                                CreatedDate = Convert.ToString(entMobileModifierGroup.CreatedDate),
                                ModifiedBy = entMobileModifierGroup.ModifiedBy,
                                ModifiedDate = Convert.ToString(entMobileModifierGroup.ModifiedDate),
                                IsActive = entMobileModifierGroup.IsActive,
                                Minimum = entMobileModifierGroup.Minimum,
                                Maximum = entMobileModifierGroup.Maximum,
                                modifiers = GetModifierListByModiferGroupID(Convert.ToInt32(entMobileModifierGroup.ID)),
                            });

                            modifierGroupResponse.ResponseData = modifierGroup.ToList();
                        }
                        else
                        {
                            modifierGroupResponse.ResponseData = null;
                        }
                    }
                    else
                    {
                        modifierGroupResponse.Message = GenericHandler.GetResourceValue("invalidUser", resourceKey);
                        modifierGroupResponse.Status = GenericHandler.GetResourceValue("Failed", resourceKey);
                        modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Status here is the enum name, not a localized resource, and Message is left
                // unset.
                modifierGroupResponse.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                modifierGroupResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return modifierGroupResponse;
        }

        /// <summary>
        /// SendEmailandMessage
        /// </summary>
        /// <param name="invoiceDetail"></param>
        /// <param name="message"></param>
        /// <param name="URLMobileInvoice"></param>
        /// <param name="MobileNumber"></param>
        /// <param name="email"></param>
        /// <param name="encodedInvoiceNumber"></param>
        /// <param name="shortdata"></param>
        /// <returns></returns>
        public CashReceiptResponse SendEmailandMessage(InvoiceDetails invoiceDetail, String message, string URLMobileInvoice, string MobileNumber, EmailRequest email, string encodedInvoiceNumber, string shortdata, string language, int userId, string AppName = "", string Appbusinessname = "", string CountryCode = "", string WhatsappNumber = "", string ShortUrlData = "")
        {
            // Sends an invoice or receipt by the channel named in invoiceDetail.SendVia, compared
            // case-insensitively against MessageLog names, and then returns a success response
            // that echoes the invoice fields. SMS always carries the caller-built message.
            // WhatsApp gets an invoice link when TenderType is "invoice" and PaymentStatus is
            // "due", and shortdata otherwise. Email sends the caller's EmailRequest unchanged.
            var result = new CashReceiptResponse();
            var resultResponse = new CashReceiptResponseData();
            this._objSendMessageDetail = new SendMessageDetail();

            // URL-encoding lets the token be appended to URLMobileInvoice directly; for example,
            // the token "a+b/c" becomes "a%2bb%2fc".
            String urlInvoiceNumber = HttpUtility.UrlEncode(encodedInvoiceNumber);
            try
            {
                // An empty or null SendVia skips every channel test and falls to the final else,
                // which sends email only if the customer has an address.
                if (!string.IsNullOrEmpty(invoiceDetail.SendVia))
                {
                    // A non-empty ShortUrlData takes precedence over shortdata as the receipt
                    // content sent by WhatsApp.
                    if (!string.IsNullOrEmpty(ShortUrlData))
                    {
                        shortdata = ShortUrlData;
                    }
                    else
                    {
                        shortdata = shortdata;
                    }

                    // Each channel test also requires the contact it needs; when that contact is
                    // missing, the test fails and control moves on. Example: SendVia "sms" with no
                    // mobile number but an email address matches none of the named branches and
                    // reaches the last else-if, so an email is sent instead.
                    if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.sms.ToString().ToUpper()) && !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // Send sms
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        else
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.email.ToString().ToUpper()) &&
                    !string.IsNullOrEmpty(invoiceDetail.CustomerEmailId))
                    {
                        // The mail content comes wholly from the EmailRequest built by the caller;
                        // nothing from invoiceDetail is added here.
                        SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.Whatsapp.ToString().ToUpper()) && !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // Logs the number and the link parts before the send, so the attempt is
                        // recorded even if the send throws.
                        MobileApp.Utility.ErrorLogging.LogInfo("Before Calling SendMessageViaWhatsapp Funcation" + invoiceDetail.CustomerMobileNumber + "/n URL" + message + URLMobileInvoice + urlInvoiceNumber + "User Id" + userId);
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            // For a due invoice, the body is URLMobileInvoice with the encoded
                            // token appended, under the label "Invoice". It goes to the
                            // MobileNumber parameter, which the guard above does not check.
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, URLMobileInvoice + urlInvoiceNumber, "Invoice", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        else
                        {
                            // Any other tender type or payment status sends shortdata under the
                            // label "Receipt".
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, shortdata, "Receipt", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.WT.ToString().ToUpper()) &&
                    !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // This branch sends WhatsApp first and then SMS; both need only the mobile
                        // number.
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, URLMobileInvoice + urlInvoiceNumber, "Invoice", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        else
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, shortdata, "Receipt", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        else
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.WET.ToString().ToUpper()) &&
                    !string.IsNullOrEmpty(invoiceDetail.CustomerEmailId) && !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // This branch sends WhatsApp, then SMS, then email, and needs both an
                        // email address and a mobile number. With either missing, none of the
                        // three is sent here, though the last else-if may still send the email.
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, URLMobileInvoice + urlInvoiceNumber, "Invoice", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        else
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, shortdata, "Receipt", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        else
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.ET.ToString().ToUpper()) &&
                    !string.IsNullOrEmpty(invoiceDetail.CustomerEmailId) && !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // SMS followed by email, again requiring both contacts.
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        else
                        {
                            _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                        }
                        SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.WE.ToString().ToUpper()) &&
                    !string.IsNullOrEmpty(invoiceDetail.CustomerEmailId) && !string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                    {
                        // WhatsApp followed by email, requiring both contacts.
                        if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, URLMobileInvoice + urlInvoiceNumber, "Invoice", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        else
                        {
                            _objSendMessageDetail.SendMessageViaWhatsapp(MobileNumber, shortdata, "Receipt", userId, AppName, Appbusinessname, CountryCode, WhatsappNumber);
                        }
                        SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                    }
                    else if (invoiceDetail.SendVia.ToUpper().Equals(MobileApp.Utility.MessageLog.Both.ToString().ToUpper()))
                    {
                        // Unlike the combined branches above, each half here checks its own
                        // contact, so a customer with only an email address or only a number still
                        // gets that one message.
                        if (!string.IsNullOrEmpty(invoiceDetail.CustomerEmailId))
                        {
                            SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                        }
                        if (!string.IsNullOrEmpty(invoiceDetail.CustomerMobileNumber))
                        {
                            // Send sms
                            if (invoiceDetail.TenderType.ToLower() == "invoice" && invoiceDetail.PaymentStatus.ToLower() == "due")
                            {
                                _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                            }
                            else
                            {
                                _objSendMessageDetail.SendTwilioMessage(invoiceDetail.CustomerMobileNumber, message);
                            }
                        }
                    }
                    else if (!string.IsNullOrEmpty(invoiceDetail.CustomerEmailId))
                    {
                        // Catch-all for any other SendVia value: email if an address exists,
                        // otherwise nothing is sent.
                        SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                    }
                }
                else if (!string.IsNullOrEmpty(invoiceDetail.CustomerEmailId))
                {
                    SendEmail(email, MobileApp.Utility.MobileAppStaticValue.GenerateResponseMethodName, AppName, userId, Appbusinessname);
                }
                // Success is reported whenever no exception was thrown, even when no channel
                // matched and nothing was sent.
                result.Status = Utility.GenericHandler.GetResourceValue("Success", language);
                resultResponse.InvoiceNumber = invoiceDetail.InvoiceNumber;
                resultResponse.MobileNumber = invoiceDetail.CustomerMobileNumber;
                result.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                resultResponse.SendVia = invoiceDetail.SendVia;
                // A failure here lands in the catch after the messages have already gone out, so
                // the response can report a failure for a message that was delivered.
                resultResponse.SubTotalAmount = Convert.ToDouble(invoiceDetail.SubTotalAmount);
                resultResponse.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                resultResponse.UserId = userId;
                result.ResponseData = resultResponse;
            }
            catch (Exception ex)
            {
                // Any exception, whether from a channel or from building the response, is reported
                // with the EmailNotSend message.
                result.Message = MobileApp.Utility.GenericHandler.GetResourceValue("EmailNotSend", language);
                result.StatusCode = MobileAppStaticValue.statusCodeFailed;
                result.Status = Utility.GenericHandler.GetResourceValue("Failed", language);
                ErrorLogging.LogError(ex);
            }
            return result;
        }

        /// <summary>
        /// CheckInvoiceNumberExists
        /// </summary>
        /// <param name="InvoiceNumber"></param>
        /// <param name="LoggedInUserName"></param>
        /// <param name="ParentUserId"></param>
        /// <returns></returns>
        public InvoiceNumberResponse CheckInvoiceNumberExists(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            // Checks the invoice number as given. If it is absent, checks again with a prefix made
            // of the last six characters of the parent merchant ID and a hyphen, and reports
            // IsExists for a hit on either.
            InvoiceNumberResponse response = new InvoiceNumberResponse();
            var resourceKey = String.Empty;
            var merchantId = String.Empty;
            var modifiedInvoiceNumber = String.Empty;
            // Holds the count from CheckInvoiceAlreadyExists; any value above zero counts as
            // existing.
            int isInvoiceExists = 0;

            try
            {
                using (var context = new MobileApp_Entities())
                {
                    var objResult = context.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();

                    if (!object.Equals(objResult, null))
                    {
                        resourceKey = GetUserLanguage(Convert.ToInt32(objResult.UserId), Convert.ToBoolean(objResult.IsSubUser));

                        // An empty InvoiceNumber skips both checks and still returns Success, with
                        // IsExists left at its default and no Message.
                        if (!String.IsNullOrEmpty(InvoiceNumber))
                        {
                            //CheckInvoiceNumberExists with invoicenumber
                            isInvoiceExists = CheckInvoiceAlreadyExists(InvoiceNumber);
                            if (isInvoiceExists == 0)
                            {
                                // The prefixed check needs Parent_MerchantId; without it the call
                                // fails as invalidUser even though the user was found.
                                if (objResult.Parent_MerchantId != null)
                                {
                                    // Example: Parent_MerchantId "M00123456789" and InvoiceNumber
                                    // "1001" give "456789-1001". An ID shorter than six characters
                                    // makes Substring throw, and the catch answers with
                                    // InvalidInvoiceNumber.
                                    modifiedInvoiceNumber = objResult.Parent_MerchantId.Substring(objResult.Parent_MerchantId.Length - 6) + "-" + InvoiceNumber;

                                    //CheckInvoiceNumberExists with modifiedInvoiceNumber
                                    isInvoiceExists = CheckInvoiceAlreadyExists(modifiedInvoiceNumber);
                                }
                                else
                                {
                                    response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("invalidUser", resourceKey);
                                    response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", resourceKey);
                                    return response;
                                }
                            }
                            // Either hit sets IsExists; the response still echoes the number as
                            // the caller sent it, not the prefixed form.
                            if (isInvoiceExists > 0)
                            {
                                response.IsExists = true;
                                response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("InvoiceNumberExists", resourceKey);
                            }
                            else
                            {
                                response.IsExists = false;
                                response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("InvoiceNumberNotExists", resourceKey);
                            }
                        }
                        response.InvoiceNumber = InvoiceNumber;
                        response.LoggedInUserName = LoggedInUserName;
                        response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", resourceKey);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("invalidUser", resourceKey);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", resourceKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // Message is localized here, but Status is the enum name, unlike on the success
                // path.
                response.Message = MobileApp.Utility.GenericHandler.GetResourceValue("InvalidInvoiceNumber", resourceKey);
                response.Status = MobileApp.Utility.MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }


        /// <summary>
        /// SendPasswordChangeMail
        /// </summary>
        /// <param name="request"></param>
        /// <param name="Emailid"></param>
        public void SendPasswordChangeMailAfterCompleted(RequestForPasswordChange request, string Emailid)
        {
            // Sends a fixed English password-reset notice to Emailid. userId stays 0 when the
            // lookup finds no user, and the mail is still sent; a sub-user is recorded under its
            // parent's ID.
            var userId = 0;
            string resourcekey = "";
            // The context is disposed before the mail is built, so only userId carries over from
            // the lookup.
            using (var context = new MobileApp_Entities())
            {
                var objResult = context.usp_MultipleMobileMerchantIdByEmailId(request.LoggedInUsername, request.ParentUserId).FirstOrDefault();
                if (!object.Equals(objResult, null))
                {
                    if (objResult.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(objResult.Parent_UserId);
                    }
                    else
                    {
                        userId = Convert.ToInt32(objResult.UserId);
                    }
                }
            }
            // Starts from the EmailRequest returned by SetEmailConfiguration and then sets only
            // the recipient, subject and body.
            EmailRequest emailconfigrequest = SetEmailConfiguration();

            emailconfigrequest.ToEmailId = Emailid;
            emailconfigrequest.Subject = "Password Reset Notification";
            // The HTML body is built by plain concatenation with no per-user values inserted.
            string mailBodyForPasswordChange = "<html><head><meta http-equiv='Content-Type' content = 'text/html; charset=us-ascii'>";
            mailBodyForPasswordChange += "<title> Message Body </title></head><body>";
            mailBodyForPasswordChange += "<div style = 'text-align: center;background-image: linear-gradient(to bottom right, skyblue, white);padding: 50px;'>";
            mailBodyForPasswordChange += "<hr><h3 style='color:green;'> Password Reset Notification</h3>";
            mailBodyForPasswordChange += "<p>Password has been changed. If the change was not authorized by you, click on the below link to change password immediately.</p>";
            mailBodyForPasswordChange += "<a style='background:#0095ff;color:white;padding:7px;'>Click Here</a>";
            mailBodyForPasswordChange += "</div><hr></body></html>";
            emailconfigrequest.Body = mailBodyForPasswordChange;

            // This method has no try/catch, so an exception from the lookup, the configuration or
            // SendEmail is not caught here.
            SendEmail(emailconfigrequest, "SendPasswordChangeMailAfterCompleted", request.AppName, userId, resourcekey);
        }
    }
}
