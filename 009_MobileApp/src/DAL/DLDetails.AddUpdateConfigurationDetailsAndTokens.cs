/*
 * Data-access operations on a MobileApp_Entities context. They insert or update a user's receipt
 * and order configuration, verify and issue encrypted tokens, pick the next free invoice number
 * for a merchant and list a module's permissions. The configuration methods first resolve the
 * logged-in user through usp_MultipleMobileMerchantIdByEmailId and take the user's language from
 * GetUserLanguage for every localized message. Each public method catches any exception, logs it
 * through ErrorLogging and returns a failed response or its default value instead of throwing.
 * GetNewInvoiceNumber and GetModuleDetailByModuleID use a context passed in by their caller and do
 * not dispose it.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Web;
using ACHProfitStar;
using MobileApp.Utility;
using MobileApp.Model;
using System.Web.Configuration;
using System.Net.Mail;
using GiactServices;
using DigitalGiftCard;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing.Imaging;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Dukpt;
using System.Dynamic;
using TwilioMessageServices;

using System.Data.Entity.Core.EntityClient;
using log4net;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        #region[AddUpdateReceiptConfigurationDetails]
        /// <summary>
        /// Creates the receipt configuration for request.UserID when none exists, otherwise
        /// overwrites the existing row, and returns the stored values with a localized message. The
        /// caller must be resolvable through LoggedInUserName and ParentUserId; otherwise the
        /// response carries invalidUser.
        /// </summary>
        public ReceiptConfigurationResponse AddUpdateReceiptConfigurationDetails(ReceiptConfigurationRequest receiptConfigurationRequest)
        {
            ReceiptConfigurationResponse response = new ReceiptConfigurationResponse();
            ReceiptConfigurationResponseData receptResponseData = new ReceiptConfigurationResponseData();
            ReceiptConfiguration recConfigResp = new ReceiptConfiguration();
            ReceiptConfiguration recConfigRespData = new ReceiptConfiguration();
            // Stays empty until the user is found, so the messages for an unknown user, or for an
            // exception thrown before the lookup, use an empty language.
            string userLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    // The user lookup only gates access and picks the language; the configuration
                    // row itself is keyed by request.UserID, not by the resolved user.
                    var userIdName = dbEntities.usp_MultipleMobileMerchantIdByEmailId(receiptConfigurationRequest.LoggedInUserName, receiptConfigurationRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(userIdName, null))
                    {

                        userLanguage = GetUserLanguage(Convert.ToInt32(userIdName.UserId), Convert.ToBoolean(userIdName.IsSubUser));

                        // Finds the existing configuration for this UserID; null selects the
                        // insert branch.
                        recConfigResp = dbEntities.ReceiptConfiguration.Where(x => x.UserID == receiptConfigurationRequest.UserID).FirstOrDefault();
                        if (recConfigResp == null)
                        {
                            recConfigRespData.UserID = receiptConfigurationRequest.UserID;
                            recConfigRespData.MerchantID = receiptConfigurationRequest.MerchantID;
                            recConfigRespData.PhoneNumber = receiptConfigurationRequest.PhoneNumber;
                            recConfigRespData.IsReveiwGenerationEnable = receiptConfigurationRequest.IsReveiwGenerationEnamble;

                            // On insert only a null path skips the upload, so an empty string
                            // still goes to UploadReceiptConfgurationImage. The update branch
                            // below skips empty paths too.
                            if (receiptConfigurationRequest.ReceiptLogoPath != null)
                            {
                                recConfigRespData.ReceiptLogoPath = UploadReceiptConfgurationImage(receiptConfigurationRequest.ReceiptLogoPath, receiptConfigurationRequest.UserID);
                            }
                            recConfigRespData.PostalCode = receiptConfigurationRequest.PostalCode;
                            recConfigRespData.BusinessName = receiptConfigurationRequest.BusinessName;
                            recConfigRespData.City = receiptConfigurationRequest.City;
                            recConfigRespData.Country = receiptConfigurationRequest.Country;
                            recConfigRespData.Address = receiptConfigurationRequest.Address;
                            recConfigRespData.State = receiptConfigurationRequest.State;
                            recConfigRespData.CustomFooterText = receiptConfigurationRequest.CustomFooterText;
                            recConfigRespData.CustomHeaderText = receiptConfigurationRequest.CustomHeaderText;
                            // CreateDate and Modifydate take local server time, while the order
                            // configuration below uses UTC.
                            recConfigRespData.CreateDate = DateTime.Now;
                            recConfigRespData.IsAddSpaceReceiptsEnable = receiptConfigurationRequest.IsAddSpaceReceiptsEnable;
                            recConfigRespData.IsQRCodeEnable = receiptConfigurationRequest.IsBarcodeEnable;
                            recConfigRespData.IsCashierNameEnable = receiptConfigurationRequest.IsCashierNameEnable;
                            recConfigRespData.IsCustomerInformationEnable = receiptConfigurationRequest.IsCustomerInformationEnable;
                            recConfigRespData.IsLineItemsEnable = receiptConfigurationRequest.IsLineItemsEnable;
                            recConfigRespData.IsModifierGroupNamesEnable = receiptConfigurationRequest.IsModifierGroupNamesEnable;
                            // Modifiers is compared against three exact, case-sensitive labels,
                            // mapped to ModifierId 0, 1 and 2. Any other value, including null,
                            // leaves both Modifiers and ModifierId at the new entity's defaults.
                            if(receiptConfigurationRequest.Modifiers == "All modifiers")
                             {
                                recConfigRespData.Modifiers = receiptConfigurationRequest.Modifiers;
                                recConfigRespData.ModifierId = 0;
                             }
                             else if(receiptConfigurationRequest.Modifiers == "Only price modifiers")
                             {
                                 recConfigRespData.Modifiers = receiptConfigurationRequest.Modifiers;
                                 recConfigRespData.ModifierId = 1;
                             }
                             else if(receiptConfigurationRequest.Modifiers == "Don't include modifiers")
                             {
                                 recConfigRespData.Modifiers = receiptConfigurationRequest.Modifiers;
                                 recConfigRespData.ModifierId =2;
                             }
                            recConfigRespData.IsOnlineReceiptURLEnable = receiptConfigurationRequest.IsOnlineReceiptURLEnable;
                            recConfigRespData.IsOrderNoteEnable = receiptConfigurationRequest.IsOrderNoteEnable;
                            recConfigRespData.IsReceiptLogoFlagEnable = receiptConfigurationRequest.IsReceiptLogoFlagEnable;
                            recConfigRespData.Modifydate = DateTime.Now;
                            recConfigRespData.PostalCode = receiptConfigurationRequest.PostalCode;
                            dbEntities.ReceiptConfiguration.Add(recConfigRespData);
                            // SaveChanges assigns RecConfigId, so the response is filled only
                            // after it. The response then mirrors the stored entity rather than
                            // the request.
                            dbEntities.SaveChanges();
                            receptResponseData.RecConfigId = recConfigRespData.RecConfigId;
                            receptResponseData.MerchantID = recConfigRespData.MerchantID;
                            receptResponseData.PhoneNumber = recConfigRespData.PhoneNumber;
                            receptResponseData.IsReviewGenerationEnable = recConfigRespData.IsReveiwGenerationEnable;
                            receptResponseData.UserID = recConfigRespData.UserID;
                            receptResponseData.PostalCode = recConfigRespData.PostalCode;
                            receptResponseData.BusinessName = recConfigRespData.BusinessName;
                            receptResponseData.Country = recConfigRespData.Country;
                            receptResponseData.City = recConfigRespData.City;
                            receptResponseData.Address = recConfigRespData.Address;
                            receptResponseData.State = recConfigRespData.State;
                            receptResponseData.CustomFooterText = recConfigRespData.CustomFooterText;
                            receptResponseData.CustomHeaderText = recConfigRespData.CustomHeaderText;
                            receptResponseData.CreateDate = recConfigRespData.CreateDate;
                            receptResponseData.IsAddSpaceReceiptsEnable = recConfigRespData.IsAddSpaceReceiptsEnable;
                            receptResponseData.IsBarcodeEnable = recConfigRespData.IsQRCodeEnable;
                            receptResponseData.IsCashierNameEnable = recConfigRespData.IsCashierNameEnable;
                            receptResponseData.IsCustomerInformationEnable = recConfigRespData.IsCustomerInformationEnable;
                            receptResponseData.IsLineItemsEnable = recConfigRespData.IsLineItemsEnable;
                            receptResponseData.IsModifierGroupNamesEnable = recConfigRespData.IsModifierGroupNamesEnable;
                            receptResponseData.Modifiers = recConfigRespData.Modifiers;
                            receptResponseData.IsOnlineReceiptURLEnable = recConfigRespData.IsOnlineReceiptURLEnable;
                            receptResponseData.IsOrderNoteEnable = recConfigRespData.IsOrderNoteEnable;
                            receptResponseData.IsReceiptLogoFlagEnable = recConfigRespData.IsReceiptLogoFlagEnable;
                            receptResponseData.Modifydate = recConfigRespData.Modifydate;
                            receptResponseData.RecConfigId = recConfigRespData.RecConfigId;
                            receptResponseData.ReceiptLogoPath = recConfigRespData.ReceiptLogoPath;
                            response.ResponseData = receptResponseData;
                            response.Message = GenericHandler.GetResourceValue("ReceiptDetailsadded", userLanguage);
                            // Success uses the localized Success resource. The failure paths use
                            // either MessageLog.Failed as text or the localized Failed resource,
                            // so StatusCode is the consistent way to tell outcomes apart.
                            response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            return response;
                        }
                        else
                        {
                            recConfigResp = dbEntities.ReceiptConfiguration.Where(x => x.UserID == receiptConfigurationRequest.UserID).FirstOrDefault();
                            if (recConfigResp != null)
                            {
                                // The entity is tracked by the context, so setting its properties
                                // is enough for SaveChanges to write an update; no Add or Attach
                                // is needed.
                                recConfigResp.UserID = receiptConfigurationRequest.UserID;
                                recConfigResp.MerchantID = receiptConfigurationRequest.MerchantID;
                                recConfigResp.PhoneNumber = receiptConfigurationRequest.PhoneNumber;
                                recConfigResp.IsReveiwGenerationEnable = receiptConfigurationRequest.IsReveiwGenerationEnable;
                                // On update a null or empty logo path keeps the stored logo; only
                                // a non-empty path is uploaded and replaces it.
                                if (!(string.IsNullOrEmpty(receiptConfigurationRequest.ReceiptLogoPath)))
                                {
                                    recConfigResp.ReceiptLogoPath = UploadReceiptConfgurationImage(receiptConfigurationRequest.ReceiptLogoPath, receiptConfigurationRequest.UserID);
                                }
                                else
                                {
                                    recConfigResp.ReceiptLogoPath = recConfigResp.ReceiptLogoPath;
                                }
                                recConfigResp.PostalCode = receiptConfigurationRequest.PostalCode;
                                recConfigResp.BusinessName = receiptConfigurationRequest.BusinessName;
                                recConfigResp.Country = receiptConfigurationRequest.Country;
                                recConfigResp.City = receiptConfigurationRequest.City;
                                recConfigResp.Address = receiptConfigurationRequest.Address;
                                recConfigResp.State = receiptConfigurationRequest.State;
                                recConfigResp.CustomFooterText = receiptConfigurationRequest.CustomFooterText;
                                recConfigResp.CustomHeaderText = receiptConfigurationRequest.CustomHeaderText;
                                // An update also sets CreateDate to the current time, so after any
                                // update it holds the time of that save.
                                recConfigResp.CreateDate = DateTime.Now;
                                recConfigResp.IsAddSpaceReceiptsEnable = receiptConfigurationRequest.IsAddSpaceReceiptsEnable;
                                recConfigResp.IsQRCodeEnable = receiptConfigurationRequest.IsBarcodeEnable;
                                recConfigResp.IsCashierNameEnable = receiptConfigurationRequest.IsCashierNameEnable;
                                recConfigResp.IsCustomerInformationEnable = receiptConfigurationRequest.IsCustomerInformationEnable;
                                recConfigResp.IsLineItemsEnable = receiptConfigurationRequest.IsLineItemsEnable;
                                recConfigResp.IsModifierGroupNamesEnable = receiptConfigurationRequest.IsModifierGroupNamesEnable;
                                // Same label-to-ModifierId mapping as the insert branch; an
                                // unrecognized label keeps the row's previous Modifiers and
                                // ModifierId.
                                if (receiptConfigurationRequest.Modifiers == "All modifiers")
                                {
                                    recConfigResp.Modifiers = receiptConfigurationRequest.Modifiers;
                                    recConfigResp.ModifierId = 0;
                                }
                                else if (receiptConfigurationRequest.Modifiers == "Only price modifiers")
                                {
                                    recConfigResp.Modifiers = receiptConfigurationRequest.Modifiers;
                                    recConfigResp.ModifierId = 1;
                                }
                                else if (receiptConfigurationRequest.Modifiers == "Don't include modifiers")
                                {
                                    recConfigResp.Modifiers = receiptConfigurationRequest.Modifiers;
                                    recConfigResp.ModifierId = 2;
                                }
                                recConfigResp.IsOnlineReceiptURLEnable = receiptConfigurationRequest.IsOnlineReceiptURLEnable;
                                recConfigResp.IsOrderNoteEnable = receiptConfigurationRequest.IsOrderNoteEnable;
                                recConfigResp.IsReceiptLogoFlagEnable = receiptConfigurationRequest.IsReceiptLogoFlagEnable;
                                recConfigResp.Modifydate = DateTime.Now;
                                recConfigResp.PostalCode = receiptConfigurationRequest.PostalCode;
                                dbEntities.SaveChanges();
                                receptResponseData.RecConfigId = recConfigResp.RecConfigId;
                                receptResponseData.MerchantID = recConfigResp.MerchantID;
                                receptResponseData.PhoneNumber = recConfigResp.PhoneNumber;
                                receptResponseData.IsReviewGenerationEnable = recConfigResp.IsReveiwGenerationEnable;
                                receptResponseData.UserID = recConfigResp.UserID;
                                receptResponseData.PostalCode = recConfigResp.PostalCode;
                                receptResponseData.BusinessName = recConfigResp.BusinessName;
                                receptResponseData.Country = recConfigResp.Country;
                                receptResponseData.City = recConfigResp.City;
                                receptResponseData.Address = recConfigResp.Address;
                                receptResponseData.State = recConfigResp.State;
                                receptResponseData.CustomFooterText = recConfigResp.CustomFooterText;
                                receptResponseData.CustomHeaderText = recConfigResp.CustomHeaderText;
                                receptResponseData.IsBarcodeEnable = recConfigResp.IsQRCodeEnable;
                                receptResponseData.CreateDate = recConfigResp.CreateDate;
                                receptResponseData.IsAddSpaceReceiptsEnable = recConfigResp.IsAddSpaceReceiptsEnable;
                                receptResponseData.IsCashierNameEnable = recConfigResp.IsCashierNameEnable;
                                receptResponseData.IsCustomerInformationEnable = recConfigResp.IsCustomerInformationEnable;
                                receptResponseData.IsLineItemsEnable = recConfigResp.IsLineItemsEnable;
                                receptResponseData.IsModifierGroupNamesEnable = recConfigResp.IsModifierGroupNamesEnable;
                                receptResponseData.Modifiers = recConfigResp.Modifiers;
                                receptResponseData.IsOnlineReceiptURLEnable = recConfigResp.IsOnlineReceiptURLEnable;
                                receptResponseData.IsOrderNoteEnable = recConfigResp.IsOrderNoteEnable;
                                receptResponseData.IsReceiptLogoFlagEnable = recConfigResp.IsReceiptLogoFlagEnable;
                                receptResponseData.Modifydate = recConfigResp.Modifydate;
                                receptResponseData.RecConfigId = recConfigResp.RecConfigId;
                                receptResponseData.ReceiptLogoPath = recConfigResp.ReceiptLogoPath;
                                response.ResponseData = receptResponseData;
                                response.Message = GenericHandler.GetResourceValue("ReceiptDetailsUpdated", userLanguage);
                                response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                // The update branch does not return here; control reaches the
                                // final return after the using block has disposed the context.
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                // Reached only when the second lookup finds no row for the UserID.
                                response.Message = GenericHandler.GetResourceValue("InvalidDetails", userLanguage);
                                response.Status = MessageLog.Failed.ToString();
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }
                        }
                    }

                    else
                    {
                        // userLanguage is still empty here because the user was not found.
                        response.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from the image upload or SaveChanges, lands here; a
                // row added but not yet saved is discarded with the context.
                response.Message = GenericHandler.GetResourceValue("InvalidDetails", userLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }
        #endregion

        #region[AddUpdateOrderConfigurationDetails]
        /// <summary>
        /// Inserts or updates the order configuration of the resolved account. A sub-user's changes
        /// are stored under its parent's user id, so a parent and all its sub-users share one row.
        /// Unlike the receipt method, the request names no target UserID.
        /// </summary>
        public OrderConfigurationResponse AddUpdateOrderConfigurationDetails(OrderConfigurationRequest orderConfigurationRequest)
        {
            OrderConfigurationResponse response = new OrderConfigurationResponse();
            OrderConfigurationResponseData orderConfigResponse = new OrderConfigurationResponseData();
            OrderConfiguration orderResp = new OrderConfiguration();
            string userLanguage = string.Empty;
            int userId = 0;
            try
            {
                bool IsTrue = false;
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    var userIdName = dbEntities.usp_MultipleMobileMerchantIdByEmailId(orderConfigurationRequest.LoggedInUserName, orderConfigurationRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(userIdName, null))
                    {
                        userLanguage = GetUserLanguage(Convert.ToInt32(userIdName.UserId), Convert.ToBoolean(userIdName.IsSubUser));



                        // Example: a sub-user with UserId 42 and Parent_UserId 7 reads and writes
                        // the row of user 7, and main user 7 uses its own id.
                        if (userIdName.IsSubUser == true)
                        {
                            userId = Convert.ToInt32(userIdName.Parent_UserId);
                        }
                        else
                        {
                            userId =Convert.ToInt32(userIdName.UserId);
                        }


                        // The update branch is chosen only when an active, undeleted row exists
                        // for the id. A row that is only inactive or deleted counts as absent, and
                        // a new row is added.
                        if (dbEntities.OrderConfiguration.Where(x=>x.UserID == userId && x.IsActive==true && x.IsDelete==false).Any())
                        {

                            IsTrue = true;
                        }
                        if(IsTrue)
                        {
                            // The row to update is fetched by user id alone and is set back to
                            // active and undeleted below.
                            orderResp = dbEntities.OrderConfiguration.Where(x => x.UserID == userId).FirstOrDefault();
                            // When this lookup returns null, no branch returns and the method ends
                            // with the empty response created at the start.
                            if (orderResp != null)
                            {
                                orderResp.PrintOrderOnPayment = orderConfigurationRequest.PrintOrderOnPayment;
                                orderResp.PrintAllItem = orderConfigurationRequest.PrintAllItem;
                                orderResp.PrintOnlyNewItem = orderConfigurationRequest.PrintOnlyNewItem;
                                orderResp.IsDelete = false;
                                orderResp.IsActive = true;
                                // Order configuration dates are UTC. The response carries them as
                                // strings through Convert.ToString, formatted by the server's
                                // current culture.
                                orderResp.ModifyDate = DateTime.UtcNow;
                                orderResp.FireOrdersUponSavingAnOrder = orderConfigurationRequest.FireOrdersUponSavingAnOrder;
                                dbEntities.SaveChanges();
                                orderConfigResponse.UserID = orderResp.UserID;
                                orderConfigResponse.PrintOrderOnPayment = orderResp.PrintOrderOnPayment;
                                orderConfigResponse.PrintAllItem = orderResp.PrintAllItem;
                                orderConfigResponse.PrintOnlyNewItem = orderResp.PrintOnlyNewItem;
                                orderConfigResponse.IsDelete = orderResp.IsDelete;
                                orderConfigResponse.IsActive = orderResp.IsActive;
                                orderConfigResponse.CreateDate = Convert.ToString(orderResp.CreateDate);
                                orderConfigResponse.ModifyDate = Convert.ToString(orderResp.ModifyDate);
                                orderConfigResponse.OrderConfigurationID = orderResp.OrderConfigurationID;
                                orderConfigResponse.FireOrdersUponSavingAnOrder = orderResp.FireOrdersUponSavingAnOrder;
                                response.ResponseData = orderConfigResponse;
                                response.Message = GenericHandler.GetResourceValue("OrderConfigureUpdated", userLanguage);
                                response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                return response;
                            }
                        }
                        else
                        {
                            orderResp.UserID = userId;
                            orderResp.PrintOrderOnPayment = orderConfigurationRequest.PrintOrderOnPayment;
                            orderResp.PrintAllItem = orderConfigurationRequest.PrintAllItem;
                            orderResp.PrintOnlyNewItem = orderConfigurationRequest.PrintOnlyNewItem;
                            orderResp.IsDelete = false;
                            orderResp.IsActive = true;
                            // CreateDate and ModifyDate come from two separate UtcNow reads, so
                            // they may differ slightly.
                            orderResp.CreateDate = DateTime.UtcNow;
                            orderResp.ModifyDate = DateTime.UtcNow;
                            orderResp.FireOrdersUponSavingAnOrder = orderConfigurationRequest.FireOrdersUponSavingAnOrder;
                            dbEntities.OrderConfiguration.Add(orderResp);
                            // SaveChanges fills OrderConfigurationID before it is copied into the
                            // response.
                            dbEntities.SaveChanges();
                            orderConfigResponse.UserID = orderResp.UserID;
                            orderConfigResponse.PrintOrderOnPayment = orderResp.PrintOrderOnPayment;
                            orderConfigResponse.PrintAllItem = orderResp.PrintAllItem;
                            orderConfigResponse.PrintOnlyNewItem = orderResp.PrintOnlyNewItem;
                            orderConfigResponse.IsDelete = orderResp.IsDelete;
                            orderConfigResponse.IsActive = orderResp.IsActive;
                            orderConfigResponse.CreateDate = Convert.ToString(orderResp.CreateDate);
                            orderConfigResponse.ModifyDate = Convert.ToString(orderResp.ModifyDate);
                            orderConfigResponse.OrderConfigurationID = orderResp.OrderConfigurationID;
                            orderConfigResponse.FireOrdersUponSavingAnOrder = orderResp.FireOrdersUponSavingAnOrder;
                            response.ResponseData = orderConfigResponse;
                            response.Message = GenericHandler.GetResourceValue("OrderConfigureAdded", userLanguage);
                            response.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                            response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            return response;
                        }
                    }
                    else
                    {
                        response.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                response.Message = GenericHandler.GetResourceValue("InvalidDetails", userLanguage);
                response.Status = MessageLog.Failed.ToString();
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return response;
        }
        #endregion

        #region [VerifyToken]
        /// <summary>
        /// Checks a token by decrypting it with EncryptManager and splitting it on the pipe
        /// character. The first field must be a positive user id and the third an expiry later than
        /// UtcNow. The user must exist and have a TapMerchantDetails row with a TapMerchantID. On
        /// success the response carries the user's id, email, names, the expiry text and the
        /// merchant id.
        /// </summary>
        public TokenResponseVerification VerifyToken(string TokenKey)
        {
            TokenResponseVerification tokenResponse = new TokenResponseVerification();
            TokenResponseVerificationData tokenResponseData = new TokenResponseVerificationData();
            // No user language is looked up in this method, so every message here uses the empty
            // language.
            string userLanguage = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {
                    string httpDecodedoStr = EncryptManager.Decrypt(TokenKey);
                    string[] splitData = httpDecodedoStr.Split('|');
                    // A non-numeric first field makes int.Parse throw, and a token with fewer than
                    // three fields throws on the index. A decryption failure throws as well; all
                    // of these reach the catch and give TokenNotVerified.
                    int Userid = int.Parse(splitData[0]);
                    string dt = splitData[2];
                    // Convert.ToDateTime parses the expiry text with the current culture and
                    // compares it with UtcNow. The text must therefore be a UTC time in a format
                    // this culture reads back; GenerateNewToken produces it with
                    // DateTime.ToString.
                    if (Userid > 0 && DateTime.UtcNow < Convert.ToDateTime(splitData[2]))
                    {
                        var userDetails = dbEntities.User.Where(x => x.UserId == Userid).FirstOrDefault();
                        if (userDetails != null)
                        {
                            var validMerchantDetails = dbEntities.TapMerchantDetails.Where(x => x.UserID == Userid).FirstOrDefault();
                            // A user without a merchant row, or with a null TapMerchantID, fails
                            // with TokenMerchantNotValid rather than TokenNotVerified.
                            if (validMerchantDetails != null && validMerchantDetails.TapMerchantID != null)
                            {

                                    tokenResponseData.UserId = userDetails.UserId;
                                    tokenResponseData.EmailId = userDetails.EmailId;
                                    tokenResponseData.FirstName = userDetails.FirstName;
                                    tokenResponseData.LastName = userDetails.LastName;
                                    // dt is the raw third field, returned as text and not as a
                                    // parsed date.
                                    tokenResponseData.TokenExpiaryTime = dt;
                                    tokenResponseData.IsTokenVerified = true;
                                    tokenResponseData.TapMerchantId = validMerchantDetails.TapMerchantID;
                                    tokenResponse.ResponseData = tokenResponseData;
                                    tokenResponse.Message = GenericHandler.GetResourceValue("TokenVerified", userLanguage);
                                    tokenResponse.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                    tokenResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                            }
                                else
                                {
                                    tokenResponse.Message = GenericHandler.GetResourceValue("TokenMerchantNotValid", userLanguage);
                                    tokenResponse.Status = MessageLog.Failed.ToString();
                                    tokenResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return tokenResponse;
                            }
                        }
                        else
                        {
                            tokenResponse.Message = GenericHandler.GetResourceValue("TokenNotVerified", userLanguage);
                            tokenResponse.Status = MessageLog.Failed.ToString();
                            tokenResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return tokenResponse;
                        }
                        
                    }
                    else
                    {
                        tokenResponse.Message = GenericHandler.GetResourceValue("TokenNotVerified", userLanguage);
                        tokenResponse.Status = MessageLog.Failed.ToString();
                        tokenResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return tokenResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                tokenResponse.Message = GenericHandler.GetResourceValue("TokenNotVerified", userLanguage);
                tokenResponse.Status = MessageLog.Failed.ToString();
                tokenResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return tokenResponse;
        }
        #endregion

        #region [GenerateNewToken]
        /// <summary>
        /// Issues a token valid for one day to the account that usp_GetDataEmailId finds by email.
        /// A sub-user's password is read from MobileUserDetails and a main user's from User, both
        /// limited to active rows. The password goes to TokenHandler.CreateToken with the user id,
        /// the expiry and the text User.
        /// </summary>
        public GenerateTokenDetailResponse GenerateNewToken(string EmailId)
        {
            GenerateTokenDetailResponse generateTokenDetailResponse = new GenerateTokenDetailResponse();
            GenerateNewTokenResponseData generateNewTokenResponseData = new GenerateNewTokenResponseData();
            User userDetails = new User();
            MobileUserDetails subUserDetails = new MobileUserDetails();
            int UserId = 0;
            string userLanguage = string.Empty;
            string str = string.Empty;
            try
            {
                using (MobileApp_Entities dbEntities = new MobileApp_Entities())
                {

                    var user = dbEntities.usp_GetDataEmailId(EmailId).FirstOrDefault();
                    if (user != null)
                    {
                        if(user.IsSubUser==true)
                        {
                            subUserDetails = dbEntities.MobileUserDetails.Where(x => x.EmailId == EmailId && x.IsActive == true).FirstOrDefault();
                            UserId = Convert.ToInt32(user.UserId);
                        }
                        else
                        {
                            userDetails = dbEntities.User.Where(x => x.EmailId == EmailId && x.IsActive == true).FirstOrDefault();
                            // A null UserId from the procedure becomes 0.
                            UserId = (user.UserId != null) ? (int)user.UserId : 0;
                        }

                        userLanguage = GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));

                        if (user.IsSubUser == true)
                        {
                            UserId = (user.UserId != null) ? (int)user.UserId : 0;
                        }
                        else
                        {
                            UserId = (user.UserId != null) ? (int)user.UserId : 0;
                        }
                        if (user.IsSubUser == true)
                        {
                            // If no active row matched the email, subUserDetails or userDetails is
                            // null here and reading Password throws; the catch then reports
                            // TokenNotVerified.
                            str = TokenHandler.CreateToken(UserId, subUserDetails.Password, DateTime.UtcNow.AddDays(1).ToString(), "User");
                        }
                        else { 
                        str = TokenHandler.CreateToken(UserId, userDetails.Password, DateTime.UtcNow.AddDays(1).ToString(), "User");
                        
                        }
                        // An empty token from CreateToken leaves the response with no message,
                        // status or data set.
                        if (!string.IsNullOrEmpty(str))
                        {
                            // The token is decrypted only to read its third field, the expiry, and
                            // is then encrypted again for the response. This relies on CreateToken
                            // returning text that Decrypt reads back in the same pipe-separated
                            // layout VerifyToken expects.
                            str = EncryptManager.Decrypt(str);
                            string[] splitData = str.Split('|');
                            string expirytime = splitData[2];

                            generateNewTokenResponseData.UserId = UserId;
                            generateNewTokenResponseData.EmailId = EmailId;
                            generateNewTokenResponseData.TokenExpiaryTime = expirytime;
                            generateNewTokenResponseData.IsTokenVerified = true;
                            generateNewTokenResponseData.Token = EncryptManager.Encrypt(str);
                            generateTokenDetailResponse.ResponseData = generateNewTokenResponseData;
                            generateTokenDetailResponse.Message = GenericHandler.GetResourceValue("TokenCreated", userLanguage);
                            generateTokenDetailResponse.Status = GenericHandler.GetResourceValue("success", userLanguage);
                            generateTokenDetailResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                    }
                    else
                    {
                        generateTokenDetailResponse.Message = GenericHandler.GetResourceValue("invalidUser", userLanguage);
                        generateTokenDetailResponse.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        generateTokenDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return generateTokenDetailResponse;
                    }
                }
            }
            catch (Exception ex)
            {
                generateTokenDetailResponse.Message = GenericHandler.GetResourceValue("TokenNotVerified", userLanguage);
                generateTokenDetailResponse.Status = MessageLog.Failed.ToString();
                generateTokenDetailResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            return generateTokenDetailResponse;
        }
        #endregion

        #region[GetNewInvoiceNumber]
        /// <summary>
        /// Returns the next free invoice number: the last six characters of MerchantId, a dash, and
        /// a four-digit counter. For example, a merchant id ending in 123456 whose latest
        /// non-recurring, undeleted invoice is 123456-0041 gets 123456-0042. The number is only
        /// computed; nothing is reserved or saved.
        /// </summary>
        public string GetNewInvoiceNumber(string MerchantId, MobileApp_Entities dbEntities)
        {
            string NewInvoiceNumber = string.Empty;
            try
            {
                string LastSixMerchantId = string.Empty;
                int PLU = 1;
                int CNTR = 1;
                bool checkValidaInvoice = false;
                // A null MerchantId leaves the prefix empty, so the numbers look like -0001. A
                // MerchantId shorter than six characters makes Substring throw, and the method
                // returns an empty string after logging.
                if (MerchantId != null)
                {
                    LastSixMerchantId = MerchantId.Substring(MerchantId.Length - 6);
                }
                var invoiceCheck = LastSixMerchantId + "-";
                // The newest invoice by Id among those with this prefix, leaving out recurring and
                // deleted ones, sets the starting point.
                var lastInvoice = (from invoice in dbEntities.InvoiceDetails
                                   where invoice.InvoiceNumber.StartsWith(invoiceCheck) && invoice.IsRecurringPayment == false && invoice.IsDeleted == false
                                   orderby invoice.Id descending
                                   select invoice).FirstOrDefault();

                // With no earlier invoice the seed is the prefix followed by 0000, so the first
                // number ends in 0001.
                var lastInvoiceNumber = lastInvoice != null ? lastInvoice.InvoiceNumber : invoiceCheck + "0000";

                // Only the last four characters are parsed; if they are not a number, TryParse
                // sets PLU to 0 and numbering starts again at 0001.
                int.TryParse(lastInvoiceNumber.Substring(lastInvoiceNumber.Length - 4), out PLU);
                PLU = PLU + 1;

                // The 0000 format pads to four digits but does not shorten longer values. After
                // 9999 the candidate ends in 10000; if that number is taken, its last four
                // characters parse as 0, so the next candidate ends in 0001.
                var invoiceId = PLU.ToString("0000");
                NewInvoiceNumber = LastSixMerchantId + "-" + invoiceId;

                while (!checkValidaInvoice)
                {
                    // Each candidate is checked case-insensitively against every invoice,
                    // including recurring and deleted ones, and raised by one until it is unused.
                    // For example, if 123456-0042 exists as a recurring invoice, the loop yields
                    // 123456-0043.
                    if (dbEntities.InvoiceDetails.Where(x => x.InvoiceNumber.ToLower().Equals(NewInvoiceNumber.ToLower())).Count() > 0)
                    {
                        int.TryParse(NewInvoiceNumber.Substring(NewInvoiceNumber.Length - 4), out CNTR);
                        CNTR = CNTR + 1;
                        var Inid = CNTR.ToString("0000");
                        NewInvoiceNumber = LastSixMerchantId + "-" + Inid;
                        checkValidaInvoice = false;
                        continue;
                    }
                    else
                    {
                        checkValidaInvoice = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            // After an exception this returns the last candidate built, or an empty string if none
            // was built.
            return NewInvoiceNumber;
        }
        #endregion

        #region GetModuleDetailByModuleID
        /// <summary>
        /// Lists the VRolePermission rows of one module as ModuleDetail items; a ModuleID of 0 or a
        /// failed query gives an empty list.
        /// </summary>
        public List<ModuleDetail> GetModuleDetailByModuleID(int ModuleID, MobileApp_Entities dbEntities)
        {
            List<ModuleDetail> listModuleDetail = new List<ModuleDetail>();
            try
            {
                if (ModuleID != 0)
                {
                    // ToList runs the filtered query first, so the projection into ModuleDetail
                    // happens in memory.
                    listModuleDetail = (from VRolePermission obj in dbEntities.VRolePermission.Where(x => x.ModuleID == ModuleID).ToList()
                                        select new ModuleDetail
                                        {
                                            ModuleID = obj.ModuleID,
                                            ModuleName = obj.ModuleName,
                                            IsAllow = obj.IsAllow
                                        }).ToList();
                }

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return listModuleDetail;
        }
       
       
        #endregion

       
        
    }
}
