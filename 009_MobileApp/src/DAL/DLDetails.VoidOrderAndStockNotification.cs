/*
 * Voids a card-paid order and sends stock-level alert emails. VoidOrder resolves the caller to a
 * merchant user and checks that the invoice and its payment row exist. It decides whether the
 * tender counts as a card (EMV) payment, sends a void request built from the stored transaction,
 * and parses the key=value reply. On success it puts item and modifier stock back, marks the
 * invoice and payment as voided, and commits, all on one context and transaction. The two email
 * methods build the same HTML stock tables: one as a bare page sent as is, the other inside a file
 * template filled from AppSettings for the app name.
 */
using Microsoft.SqlServer.Server;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using NorsaRelSchema.Entity;
using Newtonsoft.Json;
using log4net.ObjectRenderer;
using System.Linq.Expressions;
using MobileApp.Business;
using System.Data.Entity;
using MobileApp.Model.ExternalModel;
using System.IO;
using System.Data.Entity.Core.Objects;
using System.Configuration;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /* 
         * This EMV Api is created to Void the Card Order
         * where the parameters will be coming in the model contains the LoggedInUserNme, InvoiceNumber and TransactionType
         * if the Card transations type, we are calling the Bank Api
         *         if the Bank api is success , the invoice details are updated with the status.
         *         if the bank Api is failure, the message will be displayed as Failure.
         *         
         *       we are using Database transaction where if any exception happens it will be rollbacked.
         *       
        */
        public MobileApp.Model.OrderVoidResponse VoidOrder(OrderVoidRequest orderVoidRequest)
        {
            // UserId ends up as the owning merchant's id, the parent for a sub-user. It is used
            // only by the reorder-level checks after stock is restored.
            int UserId = 0;
            string LanguageCode = string.Empty;
            TransactionRequest transRequest = new TransactionRequest();
            TransactionInfoStatus transStatus = new TransactionInfoStatus();
            OrderVoidResponse orderVoidResponse = new OrderVoidResponse();
            try
            {
                using (MobileApp_Entities mdbContext = new MobileApp_Entities())
                {
                    using (var dbTransaction = mdbContext.Database.BeginTransaction())
                    {
                        try
                        {
                            // Only the first row the procedure returns is used. When it returns
                            // nothing, the method falls to the invalidUser branch with
                            // LanguageCode still empty.
                            var responseMultipleUser = mdbContext.usp_MultipleMobileMerchantIdByEmailId(orderVoidRequest.LoggedInUserName, orderVoidRequest.ParentUserId).FirstOrDefault();
                            if (!Object.Equals(responseMultipleUser, null))
                            {
                                // The language comes from the logged-in user's own id and sub-user
                                // flag, not from the parent. Every resource message below is
                                // localised with it.
                                LanguageCode = GetUserLanguage(Convert.ToInt32(responseMultipleUser.UserId), Convert.ToBoolean(responseMultipleUser.IsSubUser));
                                // A sub-user acts on the parent's stock, so the parent id is used.
                                // A null UserId on a non-sub-user falls back to 0.
                                if (responseMultipleUser.IsSubUser == true)
                                {
                                    UserId = Convert.ToInt32(responseMultipleUser.Parent_UserId);
                                }
                                else
                                {
                                    UserId = responseMultipleUser.UserId ?? 0;
                                }
                                // voidResponse stays empty unless the remote void call below
                                // actually runs. An empty value sends the flow to the NotVoidOrder
                                // rollback branch.
                                string voidResponse = string.Empty;
                                if (!string.IsNullOrWhiteSpace(orderVoidRequest.InvoiceNumber))
                                {
                                    // The invoice is matched on InvoiceNumber alone. If several
                                    // rows match, the first one returned is the one voided.
                                    var objInvoiceDetail = mdbContext.InvoiceDetails.Where(x => x.InvoiceNumber == orderVoidRequest.InvoiceNumber).FirstOrDefault();
                                    // The payment row must match both the order number and the
                                    // receipt number. One invoice can therefore carry several
                                    // payments, and only the one named by ReceiptNumber is voided.
                                    var objMobilePaymentDetail = mdbContext.MobilePaymentDetail.Where(x => x.OrderNumber == orderVoidRequest.InvoiceNumber && x.ReceiptNumber == orderVoidRequest.ReceiptNumber).FirstOrDefault();
                                    if (objInvoiceDetail != null && objMobilePaymentDetail != null)
                                    {
                                        if (!string.IsNullOrEmpty(orderVoidRequest.DeviceType))
                                        {
                                            orderVoidRequest.DeviceType = orderVoidRequest.DeviceType;
                                        }
                                        // A missing tender type ends the call here with
                                        // TenderTypeNotValid. Nothing has been written yet, so
                                        // there is nothing to undo.
                                        if (string.IsNullOrEmpty(objInvoiceDetail.TenderType))
                                        {
                                            orderVoidResponse.Message = GenericHandler.GetResourceValue("TenderTypeNotValid", LanguageCode);
                                            orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                            return orderVoidResponse;
                                        }
                                        // TenderType is compared in lower case from here on, so a
                                        // stored "EMV" or "Emv" is accepted as "emv".
                                        string TenderType = string.Empty;
                                        if (!string.IsNullOrEmpty(objInvoiceDetail.TenderType))
                                        {
                                            TenderType = objInvoiceDetail.TenderType.ToLower();
                                            // An invoice-type tender counts as a card payment only
                                            // when the payment mode names a card or wallet. For
                                            // example, tender "Invoice" with mode "ApplePay"
                                            // becomes "emv", while tender "Invoice" with mode
                                            // "Cash" stays "invoice" and is rejected below.
                                            if (objInvoiceDetail.TenderType.ToLower().Equals("invoice"))
                                            {
                                                if(!string.IsNullOrEmpty(objMobilePaymentDetail.PaymentMode))
                                                {
                                                    // The payment mode is lower-cased before each
                                                    // comparison, so the match ignores case but must
                                                    // otherwise be exact. "Credit Card", with a space,
                                                    // does not match.
                                                    if (objMobilePaymentDetail.PaymentMode.ToLower().Equals("creditcard") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("debitcard") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("credit") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("debit") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("card") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("applepay") || objMobilePaymentDetail.PaymentMode.ToLower().Equals("googlepay"))
                                                    {
                                                        TenderType = "emv";
                                                    }
                                                }
                                            }
                                        }
                                        // Any tender that is not "emv" after the promotion above
                                        // fails with TenderTypeNotValid. Only card payments are
                                        // voided through this method.
                                        if (TenderType=="emv")
                                        {
                                            if (TenderType.ToLower().Equals("emv"))
                                            {
                                                // The stored transaction is looked up by the
                                                // caller's SystemTrace and the invoice number. If
                                                // none is found, no void is sent, voidResponse stays
                                                // empty, and the method returns NotVoidOrder.
                                                var invoiceInfo = mdbContext.usp_GetTransactionInfoBySystemTrace(orderVoidRequest.SystemTrace, orderVoidRequest.InvoiceNumber).FirstOrDefault();
                                                if (invoiceInfo != null)
                                                {
                                                    // The void request reuses the terminal, merchant,
                                                    // device and card-entry data recorded with the
                                                    // original transaction. The remote side can then
                                                    // match the sale being reversed.
                                                    transRequest.InvoiceNumber = invoiceInfo.InvoiceNumber;
                                                    transRequest.UserSystemTrace = invoiceInfo.SystemTrace;
                                                    transRequest.MID = invoiceInfo.MerchantID;
                                                    transRequest.TID = invoiceInfo.TerminalID;
                                                    transRequest.DeviceModel = invoiceInfo.DeviceModel;
                                                    transRequest.DeviceSerialNo = invoiceInfo.DeviceSerialNo;
                                                    transRequest.UserID = invoiceInfo.UserId;
                                                    transRequest.PinFlag = invoiceInfo.PinFlag ?? 0;
                                                    transRequest.CardEntryMode = invoiceInfo.CardEntryMode;
                                                    transRequest.IsRetail = orderVoidRequest.IsRetail;
                                                    transRequest.MessageType = 2;
                                                    // This overwrites the DeviceModel copied from the
                                                    // stored transaction a few lines above. The value
                                                    // sent is always the caller's DeviceType.
                                                    transRequest.DeviceModel = orderVoidRequest.DeviceType;
                                                    // The request is logged before and after the remote
                                                    // call, so the log holds both the formatted request
                                                    // and the raw reply string.
                                                    var formatVoidRequest = GenericHandler.GetFormattedVoidOrderRequest(transRequest);

                                                    ErrorLogging.LogInfo("Void Order Request for Card Transaction:" + (new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(formatVoidRequest)));
                                                    // The remote void call runs while the database
                                                    // transaction is open. Any stock or status change
                                                    // happens only after a successful reply.
                                                    voidResponse = GenericHandler.SendToServer(formatVoidRequest, MobileAppStaticValue.Credit, orderVoidRequest.IsRetail);
                                                    ErrorLogging.LogInfo("Void Order Response of Card Transaction:" + (new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(voidResponse)));
                                                }
                                            }

                                        }
                                        else
                                        {
                                            orderVoidResponse.Message = GenericHandler.GetResourceValue("TenderTypeNotValid", LanguageCode);
                                            orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                            return orderVoidResponse;
                                        }
                                        #region Response if Bank Success

                                        // An empty reply, whether from no stored transaction or an
                                        // empty server answer, is treated as a failed void and
                                        // rolled back.
                                        if (!string.IsNullOrEmpty(voidResponse))
                                        {
                                            // The reply is expected as '&'-separated key=value
                                            // pairs. Segment 0 holds the status code, segment 1
                                            // the message, and segment 2 the auth code. For a
                                            // reply shaped "A=x&B=y&C=z", StatusCode becomes "x"
                                            // and Status becomes "y". A reply with fewer segments
                                            // or no '=' throws here, and the inner catch rolls
                                            // back and returns ModuleNotFound.
                                            string[] resSplitted = voidResponse.Split('&');
                                            string[] bankStatus = resSplitted[0].ToString().Split('=');
                                            string[] bankMessage = resSplitted[1].ToString().Split('=');
                                            transStatus.StatusCode = bankStatus[1].ToString();
                                            transStatus.Status = bankMessage[1].ToString();
                                            // Two codes count as success: the debit-reversal
                                            // success code is first mapped to the general success
                                            // code, and the check below then accepts either.
                                            if (transStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                            {
                                                transStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            }
                                            if (!transStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                            {
                                                orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                                orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                // The one bank message recognised here, compared in
                                                // lower case, is replaced by the localised
                                                // VoidTimeOutAllowed text. Any other failure message
                                                // is passed to the caller unchanged.
                                                if (transStatus.Status.ToLower() == "void not allowed,time exceeded.")
                                                {
                                                    orderVoidResponse.Message = GenericHandler.GetResourceValue("VoidTimeOutAllowed", LanguageCode);
                                                }
                                                else
                                                {
                                                    orderVoidResponse.Message = transStatus.Status;
                                                }
                                                return orderVoidResponse;
                                            }
                                            // The auth code is read only after success is
                                            // confirmed, so a failed reply with only two segments
                                            // never reaches this index.
                                            string[] authCode = resSplitted[2].ToString().Split('=');
                                            string authcode = Convert.ToString(authCode[1]);

                                            // Stock is restored per line item of the invoice. With
                                            // no items, the loop is skipped and only the statuses
                                            // and amounts are updated.
                                            List<MobileItemsDetails> itemDetails = mdbContext.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetail.Id).ToList();
                                            if (itemDetails != null && itemDetails.Count > 0)
                                            {
                                                foreach (MobileItemsDetails itemdata in itemDetails)
                                                {
                                                    // Only inventory-tracked items with a positive
                                                    // InventoryID get stock back. Each quantity is added
                                                    // to that inventory record, and then the reorder
                                                    // level is checked for the merchant in UserId.
                                                    if (itemdata.IsInventoryItem)
                                                    {
                                                        if (itemdata.InventoryID > 0)
                                                        {
                                                            // The shared context is passed in so these stock
                                                            // writes join the open transaction and commit or
                                                            // roll back with the void.
                                                            blQuantitymanage.AddInventoryItemStock(itemdata.InventoryID ?? 0, itemdata.Quantity ?? 0, itemdata.ItemId, "MobileItemsDetails", mdbContext);
                                                            ChkInventoryReorderQuantityLevel(itemdata.InventoryID ?? 0, UserId, mdbContext);
                                                        }
                                                    }

                                                    // Modifiers are restored for every line item,
                                                    // whether or not the item itself is
                                                    // inventory-tracked. They are matched on both
                                                    // InvoiceId and ItemId.
                                                    foreach (var itemModifiers in mdbContext.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetail.Id && x.ItemId == itemdata.ItemId).ToList())
                                                    {
                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(itemModifiers.ModifierID), itemModifiers.Quantity, itemModifiers.ID, "MobileItemModifier", mdbContext);
                                                        ChkModifierReorderQuantityLevel(itemModifiers.ModifierID ?? 0, UserId, mdbContext);
                                                    }
                                                }
                                            }
                                            // The invoice's paid total drops by this payment's
                                            // amount. For example, an invoice with 50.00 paid and
                                            // a voided payment of 20.00 is left with 30.00 paid
                                            // and status Voided.
                                            objInvoiceDetail.PaymentStatus = MessageLog.Voided.ToString();
                                            objInvoiceDetail.PaidAmount = Convert.ToDecimal(objInvoiceDetail.PaidAmount) - objMobilePaymentDetail.PaidAmount;
                                            mdbContext.SaveChanges();
                                            objMobilePaymentDetail.PaymentStatus = MessageLog.Voided.ToString();
                                            // The two saves are separate, but both run inside the
                                            // open transaction. Neither is visible to other
                                            // connections until the Commit below.
                                            mdbContext.SaveChanges();
                                            orderVoidResponse.PaymentStatus = MessageLog.Voided.ToString();
                                            orderVoidResponse.InvoiceNumber = orderVoidRequest.InvoiceNumber;
                                            orderVoidResponse.Status = GenericHandler.GetResourceValue("Success", LanguageCode);
                                            orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            orderVoidResponse.Message = GenericHandler.GetResourceValue("VoidOrderSuccess", LanguageCode);
                                            // Commit happens only on this success path. Every
                                            // failure branch either rolls back or leaves the
                                            // transaction uncommitted when it is disposed.
                                            dbTransaction.Commit();
                                        }
                                        else
                                        {
                                            // This is reached when no void reply was obtained.
                                            // Nothing has been written, and the rollback simply
                                            // closes the transaction before returning
                                            // NotVoidOrder.
                                            dbTransaction.Rollback();
                                            orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                            orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            orderVoidResponse.Message = GenericHandler.GetResourceValue("NotVoidOrder", LanguageCode);
                                            return orderVoidResponse;
                                        }
                                        #endregion

                                    }
                                    else
                                    {
                                        // Either the invoice or its matching payment row (by
                                        // invoice and receipt number) was not found.
                                        dbTransaction.Rollback();
                                        orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                        orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        orderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", LanguageCode);
                                        return orderVoidResponse;
                                    }
                                }
                                else
                                {

                                    // A blank or whitespace invoice number is rejected before any
                                    // lookup.
                                    dbTransaction.Rollback();
                                    orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                    orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    orderVoidResponse.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", LanguageCode);
                                    return orderVoidResponse;
                                }
                            }
                            else
                            {
                                // This branch returns without calling Rollback. No write has
                                // happened yet, and the transaction is disposed by the using
                                // block.
                                orderVoidResponse.Message = GenericHandler.GetResourceValue("invalidUser", LanguageCode);
                                orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                                orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return orderVoidResponse;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception after the transaction starts is logged and rolled
                            // back. This includes a malformed bank reply or a failing stock
                            // update, and the caller gets a generic ModuleNotFound failure.
                            ErrorLogging.LogError(ex);
                            dbTransaction.Rollback();
                            orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                            orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            orderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", LanguageCode);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches failures that happen before or outside the inner try, such as
                // creating the context or starting the transaction. LanguageCode may still be
                // empty here.
                ErrorLogging.LogError(ex);
                orderVoidResponse.Status = GenericHandler.GetResourceValue("Failed", LanguageCode);
                orderVoidResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                orderVoidResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", LanguageCode);
            }
            return orderVoidResponse;
        }

        /// <summary>
        /// Builds a complete HTML page listing low-stock items and modifiers and emails it with the
        /// sender settings from SetEmailConfiguration. Any exception is logged and swallowed, so
        /// the caller gets no sign of failure.
        /// </summary>
        public void SendItemQuantityNotificationList(string EmailId, List<InventoryNotificationList> inventoryNotificationList, List<ModifierNotificationList> modifierNotificationLists, int UserId, string AppName = "")
        {
            try
            {
                string message = string.Empty;
                // The body is a full standalone HTML document. Unlike
                // StockNotificationEmailTempalte, no file template is used.
                message = "<html><head><meta http-equiv='Content-Type' content = 'text/html; charset=us-ascii'>";
                message += "<title> Stock Level Alert </title></head><body>";
                message += "<div style='text-align: center;background-image: linear-gradient(to bottom right, skyblue, white);padding: 50px;'>";
                string status = string.Empty;
                // Each section appears only when its list is non-null and non-empty. If both are
                // empty, the mail still goes out with just the wrapper and header.
                if (inventoryNotificationList != null && inventoryNotificationList.Count > 0)
                {
                    message += "<hr><h3 style='color:green;'>Item Quantity Inventory Item Stock Level Alert!</h3>";
                    message += "<p>These items in your inventory is at or below your reorder level. Please check your inventory and reorder the items.</p><br>";
                    message += "<div style='text-align: center;display:inline-block;'>";
                    message += "<table style='padding:5px;margin:10px auto;width:320px;position:relative;background:#fff;box-shadow:0 2.4px 2.4px 0px rgba(31, 22, 22, 0.1);border: 1px solid black;border-collapse: collapse;'>";
                    message += "<tr style='border: 1px solid black;border-collapse: collapse;'><th style='border: 1px solid black;border-collapse: collapse;'><strong>Item Name</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Category</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Current Stock Count</strong></th></tr>";

                    foreach (var value in inventoryNotificationList)
                    {
                        message += "<tr style='border: 1px solid black;border-collapse: collapse;'>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.ItemName + "</span></td>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.Category + "</span></td>";
                        // A count of zero or less is shown in red as "Out of Stock" instead of the
                        // number. For example, counts 3, 0 and -2 display as 3, Out of Stock and
                        // Out of Stock.
                        if (value.CurrentStockCount > 0)
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:blue'>" + value.CurrentStockCount + "</span></td>";
                        }
                        else
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:red'> Out of Stock</span></td>";
                        }
                        message += "</tr>";


                    }
                    message += "</table>";
                    message += "</div>";
                }
                // Modifier rows have no category column, so this table has two columns where the
                // item table has three.
                if (modifierNotificationLists != null && modifierNotificationLists.Count > 0)
                {
                    message += "<hr><h3 style='color:green;'>Modifier Quantity Stock Level Alert!</h3>";
                    message += "<p>These modifiers in your inventory is at or below your reorder level. Please check your inventory and reorder the modifiers.</ p>";
                    message += "<div style='text-align: center;display:inline-block;'>";
                    message += "<table style='padding:5px;margin:10px auto;width:320px;position:relative;background:#fff;box-shadow:0 2.4px 2.4px 0px rgba(31, 22, 22, 0.1);border: 1px solid black;border-collapse: collapse;'>";
                    message += "<tr style='border: 1px solid black;border-collapse: collapse;'><th style='border: 1px solid black;border-collapse: collapse;'><strong>Modifier Name</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Current Stock Count</strong></th></tr>";

                    foreach (var value in modifierNotificationLists)
                    {
                        message += "<tr style='border: 1px solid black;border-collapse: collapse;'>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.ModifierName + "</span></td>";
                        if (value.CurrentStockCount > 0)
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:blue'>" + value.CurrentStockCount + "</span></td>";
                        }
                        else
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:red'> Out of Stock</span></td>";
                        }
                        message += "</tr>";
                    }
                    message += "</table>";
                    message += "</div>";
                }
                message += "</div><hr></body></html>";

                // The sender settings come from SetEmailConfiguration. Only the recipient, subject
                // and body are set here.
                EmailRequest objMobileEmail = SetEmailConfiguration();
                objMobileEmail.ToEmailId = EmailId;
                objMobileEmail.Subject = "Stock Level Alert";
                objMobileEmail.Body = message;
                // The status passed on is always the empty string set above. "ItemStockLevelAlert"
                // and AppName are handed to SendEmail along with the user id.
                SendEmail(objMobileEmail, "ItemStockLevelAlert", AppName, UserId, status);

            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Reads an HTML template file, fills its branding placeholders from AppSettings chosen by
        /// AppName, and inserts the stock tables at [Body]. It sends the mail and returns the
        /// filled template. Unlike SendItemQuantityNotificationList, exceptions here are not
        /// caught.
        /// </summary>
        public string StockNotificationEmailTempalte(string EmailId, List<InventoryNotificationList> inventoryNotificationList, List<ModifierNotificationList> modifierNotificationLists, int UserId, string AppName = "")
        {
            string message = string.Empty;
            StreamReader reader;
            // The AppSettings value "StockNotificationEmail" is used as the template file path. A
            // missing key or file throws before any email work.
            reader = new StreamReader(System.Configuration.ConfigurationManager.AppSettings["StockNotificationEmail"]);
            string emailTemplate = reader.ReadToEnd();
            string currentYear = string.Empty;
            string mailStatus = string.Empty;
            string logMailStatus = string.Empty;
            reader.Close();
            // The context is used only to look up the per-app email settings further down.
            using (MobileApp_Entities mdbContext = new MobileApp_Entities())
            {
                EmailRequest objMobileEmail = new EmailRequest();
                // AppName is lower-cased before comparison, so a null AppName would throw. The
                // default is the empty string, which selects the else branch.
                if (AppName.ToLower() == "taplocal")
                {
                    emailTemplate = emailTemplate.Replace("[logo]", System.Configuration.ConfigurationManager.AppSettings["Tap_logo"]);
                    emailTemplate = emailTemplate.Replace("[CurrentYear]", currentYear);
                    emailTemplate = emailTemplate.Replace("[themeColor]", System.Configuration.ConfigurationManager.AppSettings["Tap_themeColor"]);
                    emailTemplate = emailTemplate.Replace("[demoUrl]", System.Configuration.ConfigurationManager.AppSettings["Tap_demoUrl"]);
                    // Replacing "[Company]" does not touch "[CompanyStreet]" or
                    // "[CompanyCityStateZip]", because the match includes the closing bracket. The
                    // order of these replacements therefore does not matter.
                    emailTemplate = emailTemplate.Replace("[Company]", System.Configuration.ConfigurationManager.AppSettings["Tap_Company"]);
                    emailTemplate = emailTemplate.Replace("[CompanyStreet]", System.Configuration.ConfigurationManager.AppSettings["Tap_CompanyStreet"]);
                    emailTemplate = emailTemplate.Replace("[supportEmailFormate]", System.Configuration.ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    emailTemplate = emailTemplate.Replace("[CompanyCityStateZip]", System.Configuration.ConfigurationManager.AppSettings["Tap_CompanyCityStateZip"]);
                }
                else
                {
                    emailTemplate = emailTemplate.Replace("[logo]", System.Configuration.ConfigurationManager.AppSettings["Belviria_logo"]);
                    emailTemplate = emailTemplate.Replace("[CurrentYear]", currentYear);
                    emailTemplate = emailTemplate.Replace("[themeColor]", System.Configuration.ConfigurationManager.AppSettings["Belviria_themeColor"]);
                    emailTemplate = emailTemplate.Replace("[demoUrl]", System.Configuration.ConfigurationManager.AppSettings["Belviria_demoUrl"]);
                    emailTemplate = emailTemplate.Replace("[Company]", System.Configuration.ConfigurationManager.AppSettings["Belviria_Company"]);
                    emailTemplate = emailTemplate.Replace("[CompanyStreet]", System.Configuration.ConfigurationManager.AppSettings["Belviria_CompanyStreet"]);
                    emailTemplate = emailTemplate.Replace("[supportEmailFormate]", System.Configuration.ConfigurationManager.AppSettings["supportEmailFormateTap"]);
                    emailTemplate = emailTemplate.Replace("[CompanyCityStateZip]", System.Configuration.ConfigurationManager.AppSettings["supportEmailFormateDratetra"]);
                }
                // Only a fragment is built here, not a full page, because it is inserted into the
                // template's [Body] placeholder.
                message = "<h3 style='color:green;'>Stock Level Alert</h3>";

                message += "<div style='text-align: center;background-image: linear-gradient(to bottom right, skyblue, white);padding: 50px;'>";
                // These tables repeat the layout of SendItemQuantityNotificationList but at 520px
                // wide. Empty or null lists again drop their section.
                if (inventoryNotificationList != null && inventoryNotificationList.Count > 0)
                {
                    message += "<hr><h3 style='color:green;'>Item Quantity Inventory Item Stock Level Alert!</h3>";
                    message += "<p>These items in your inventory is at or below your reorder level. Please check your inventory and reorder the items.</p><br>";
                    message += "<div style='text-align: center;display:inline-block;'>";
                    message += "<table style='padding:5px;margin:10px auto;width:520px;position:relative;background:#fff;box-shadow:0 2.4px 2.4px 0px rgba(31, 22, 22, 0.1);border: 1px solid black;border-collapse: collapse;'>";
                    message += "<tr style='border: 1px solid black;border-collapse: collapse;'><th style='border: 1px solid black;border-collapse: collapse;'><strong>Item Name</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Category</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Current Stock Count</strong></th></tr>";

                    foreach (var value in inventoryNotificationList)
                    {
                        message += "<tr style='border: 1px solid black;border-collapse: collapse;'>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.ItemName + "</span></td>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.Category + "</span></td>";
                        if (value.CurrentStockCount > 0)
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:blue'>" + value.CurrentStockCount + "</span></td>";
                        }
                        else
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:red'> Out of Stock</span></td>";
                        }
                        message += "</tr>";


                    }
                    message += "</table>";
                    message += "</div>";
                }
                // Modifier section is built the same way as in SendItemQuantityNotificationList,
                // with counts of zero or less shown as Out of Stock.
                if (modifierNotificationLists != null && modifierNotificationLists.Count > 0)
                {
                    message += "<hr><h3 style='color:green;'>Modifier Quantity Stock Level Alert!</h3>";
                    message += "<p>These modifiers in your inventory is at or below your reorder level. Please check your inventory and reorder the modifiers.</ p>";
                    message += "<div style='text-align: center;display:inline-block;'>";
                    message += "<table style='padding:5px;margin:10px auto;width:520px;position:relative;background:#fff;box-shadow:0 2.4px 2.4px 0px rgba(31, 22, 22, 0.1);border: 1px solid black;border-collapse: collapse;'>";
                    message += "<tr style='border: 1px solid black;border-collapse: collapse;'><th style='border: 1px solid black;border-collapse: collapse;'><strong>Modifier Name</strong></th>";
                    message += "<th style='border: 1px solid black;border-collapse: collapse;'><strong>Current Stock Count</strong></th></tr>";

                    foreach (var value in modifierNotificationLists)
                    {
                        message += "<tr style='border: 1px solid black;border-collapse: collapse;'>";
                        message += "<td style='border: 1px solid black;border-collapse: collapse;'> <span style='color:blue'>" + value.ModifierName + "</span></td>";
                        if (value.CurrentStockCount > 0)
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:blue'>" + value.CurrentStockCount + "</span></td>";
                        }
                        else
                        {
                            message += "<td style='border: 1px solid black;border-collapse: collapse;'><span style='color:red'> Out of Stock</span></td>";
                        }
                        message += "</tr>";
                    }
                    message += "</table>";
                    message += "</div>";
                }
                message += "</div><hr>";
                // Every occurrence of "[Body]" in the template is replaced by the generated
                // tables.
                emailTemplate = emailTemplate.Replace("[Body]", message);
                // The EmailRequest created above is replaced here by the app-specific settings.
                // Recipient, subject and body are then set on that object.
                objMobileEmail = SetEmailConfigurationForInvoiceByAppName(AppName, mdbContext);
                objMobileEmail.ToEmailId = EmailId;
                objMobileEmail.Subject = "Stock Level Alert";
                objMobileEmail.Body = emailTemplate;

                // mailStatus is still the empty string when passed, as nothing assigns it before
                // this call.
                SendEmail(objMobileEmail, "ItemStockLevelAlert", AppName, UserId, mailStatus);
                
                // The filled template is returned after sending, so the caller gets the exact HTML
                // that was mailed.
                return emailTemplate;
            }
        }
    }
}
