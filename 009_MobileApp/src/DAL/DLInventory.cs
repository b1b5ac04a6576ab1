/*
 * Checks one merchant's inventory items and modifiers against their reorder levels and, when the
 * merchant has the end-of-day stock alert turned on, emails the low-stock list through DLDetails.
 * The single method resolves the logged-in account to its parent account. It then reads language,
 * region, notification settings, stock rows and the parent's email from one Entity Framework
 * context and fills an InventoryNotificationResponse. Every outcome comes back as localized
 * Message and Status text plus a StatusCode, and exceptions are logged and turned into a failed
 * response rather than thrown.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.DAL
{
    /// <summary>
    /// Holds one DLDetails instance, used both for the language lookup and for sending the stock
    /// email.
    /// </summary>
    public class DLInventory
    {
        private DLDetails objDLDetails = new DLDetails();

        /// <summary>
        /// InventoryStockNotification
        /// </summary>
        public InventoryNotificationResponse InventoryStockNotification(string LoggedInUserName, string AppName, int ParentUserId = 0)
        {
            // The response starts empty, and each branch below fills Message, Status and
            // StatusCode before returning. Only the branch where nothing is low also sets
            // IsStockAlertEOD.
            InventoryNotificationResponse resp = new InventoryNotificationResponse();
            MerchantBasicInformation merchantBasicInfo = new MerchantBasicInformation();
            List<InventoryNotificationList> lstItems = new List<InventoryNotificationList>();
            List<ModifierNotificationList> lstModifiers = new List<ModifierNotificationList>();
            // Stays empty until the user row is found, so the invalidUser message for an unknown
            // login is localized with an empty language, as are exceptions thrown before the
            // lookup.
            string SelectedLang = string.Empty;

            // Category is declared outside the item loop and reset for each low-stock item, so each
            // item's Category holds only its own names. With items A in "Drinks" and B in
            // "Snacks", B is listed as "Snacks".
            string Category = string.Empty;
            // Both ids end up holding the same account id: the parent's for a sub-user and the
            // user's own otherwise. Parent_UserID drives the stock and notification queries, while
            // userId drives the merchant lookup and the email call.
            int? Parent_UserID = 0;
            int? userId = 0;
            try
            {
                using (MobileApp_Entities dbSrvObj = new MobileApp_Entities())
                {
                    // Only the first row returned is used, and no row leads to the invalidUser
                    // response at the bottom.
                    var user = dbSrvObj.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (!Equals(user, null))
                    {
                        if (!Equals(user, null))
                        {
                            // Language comes from the logged-in account itself, not the parent, so
                            // a sub-user gets messages in their own language.
                            SelectedLang = objDLDetails.GetUserLanguage(Convert.ToInt32(user.UserId), Convert.ToBoolean(user.IsSubUser));
                        }

                        if (user.IsSubUser == true)
                        {
                            Parent_UserID = user.Parent_UserId;
                            userId = user.Parent_UserId;
                        }
                        else
                        {
                            Parent_UserID = user.UserId;
                            userId = user.UserId;
                        }

                        var merchant = dbSrvObj.MerchantBasicInformation.Where(x => x.UserID == userId).FirstOrDefault();
                        // If no merchant row matches, reading IsUSBased throws and the catch block
                        // returns NotificationNotSend. The AppName argument is replaced on every
                        // path that reaches the email, so the caller's value never reaches it.
                        if (merchant.IsUSBased)
                        {
                            AppName = "taplocal";
                        }
                        else
                        {
                            AppName = "belviria";
                        }
                        // A null id makes this lifted comparison false, so a sub-user with no
                        // Parent_UserId gets invalidUser.
                        if (Parent_UserID > 0)
                        {
                            // A missing notification row gives NotificationNotSet, and a row with
                            // the end-of-day alert off gives NotificationNotSend.
                            var mobileuser = dbSrvObj.usp_GetUserNotification(Parent_UserID, false).FirstOrDefault();
                            if (mobileuser != null)
                            {
                                if (mobileuser.IsStockAlertEOD)
                                {
                                    // Items are matched on UserId but modifiers on CreatedBy, both
                                    // against the resolved parent account, so a sub-user's alert
                                    // covers the parent's stock.
                                    List<MobileInventoryDetails> lstInventory = dbSrvObj.MobileInventoryDetails.Where(x => x.UserId == Parent_UserID).ToList();
                                    List<MobileModifier> lstModifier = dbSrvObj.MobileModifier.Where(x => x.CreatedBy == Parent_UserID).ToList();

                                    //Get email using userid end
                                    string EmailID = dbSrvObj.User.Where(x => x.UserId == Parent_UserID).Select(x => x.EmailId).FirstOrDefault();

                                    // Checked before any stock is scanned, so a missing address
                                    // fails with EmailNotFound even when stock is low.
                                    if (string.IsNullOrEmpty(EmailID))
                                    {
                                        resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("EmailNotFound", SelectedLang);
                                        resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                                        resp.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                        return resp;
                                    }

                                    if (lstInventory != null && lstInventory.Count > 0)
                                    {
                                        foreach (var I in lstInventory)
                                        {
                                            // An item counts as low when its quantity is at or
                                            // below its reorder level. Quantity 3 against 5 and 5
                                            // against 5 are both listed, while 6 against 5 is not.
                                            // Quantity is nullable, so a null quantity makes the
                                            // lifted comparison false and the item is skipped.
                                            if (I.Quantity <= I.ReOrder_Qty)
                                            {
                                                Category = string.Empty;
                                                if (!string.IsNullOrEmpty(I.Category))
                                                {
                                                    // Category holds comma-separated ids, each resolved
                                                    // with its own query. For "4,x,7" the loop looks up
                                                    // 4, then 0 for the unparsable "x", then 7, and
                                                    // joins the names it finds as, for example, "Drinks
                                                    // , Hot".
                                                    var CategoryNameSplit = I.Category.Split(',');
                                                    if (CategoryNameSplit.Length > 0)
                                                    {
                                                        for (int c = 0; c < CategoryNameSplit.Length; c++)
                                                        {
                                                            int CategoryID;
                                                            if (!Int32.TryParse(CategoryNameSplit[c], out CategoryID))
                                                            {
                                                                CategoryID = 0;
                                                            }

                                                            // An id with no row, or with an empty name, adds
                                                            // nothing, so an item whose ids all miss is listed
                                                            // with an empty Category.
                                                            var mc = dbSrvObj.MobileCategory.Where(x => x.ID == CategoryID).FirstOrDefault();
                                                            if (mc != null && !string.IsNullOrEmpty(mc.CategoryName))
                                                            {
                                                                if (string.IsNullOrEmpty(Category))
                                                                {
                                                                    Category = mc.CategoryName;
                                                                }
                                                                else
                                                                {
                                                                    Category = Category + " , " + mc.CategoryName;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                lstItems.Add(new InventoryNotificationList
                                                {
                                                    ID = I.ItemId,
                                                    ItemName = I.ItemName,
                                                    CurrentStockCount = I.Quantity == null ? 0 : (int)I.Quantity,
                                                    Category = Category
                                                });
                                            }
                                        }
                                    }
                                    if (lstModifier != null && lstModifier.Count > 0)
                                    {
                                        foreach (var m in lstModifier)
                                        {
                                            // Uses the same at-or-below rule as items, and
                                            // modifiers carry no category.
                                            if (m.Quantity <= m.ReOrder_Qty)
                                            {
                                                lstModifiers.Add(new ModifierNotificationList
                                                {
                                                    ID = m.ID,
                                                    ModifierName = m.Modifier,
                                                    CurrentStockCount = m.Quantity == null ? 0 : (int)m.Quantity,
                                                });
                                            }
                                        }
                                    }
                                    // With both lists empty, no email is sent and the call still
                                    // reports failure, with IsStockAlertEOD set to show that
                                    // alerts are on.
                                    if (lstItems.Count == 0 && lstModifiers.Count == 0)
                                    {
                                        resp.IsStockAlertEOD = mobileuser.IsStockAlertEOD;
                                        resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("NotificationNotSend", SelectedLang);
                                        resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                                        resp.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                        return resp;
                                    }
                                    // Sends items and modifiers together in one message to the
                                    // parent account's address, passing the region-chosen AppName.
                                    // Success is reported once this call returns, and an exception
                                    // from sending lands in the catch instead.
                                    objDLDetails.StockNotificationEmailTempalte(EmailID, lstItems, lstModifiers, userId == null ? 0 : (int)userId, AppName);
                                    resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("NotificationSend", SelectedLang);
                                    resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Success", SelectedLang);
                                    resp.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                                    return resp;
                                }
                                else
                                {
                                    resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("NotificationNotSend", SelectedLang);
                                    resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                                    resp.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                    return resp;
                                }
                            }
                            else
                            {
                                resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("NotificationNotSet", SelectedLang);
                                resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                                resp.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                                return resp;
                            }
                        }
                        else
                        {
                            // This branch and the unknown-user one below do not return here; they
                            // fall through to the final return.
                            resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("invalidUser", SelectedLang);
                            resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                            resp.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        }
                    }
                    else
                    {
                        resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("invalidUser", SelectedLang);
                        resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                        resp.StatusCode = MobileAppStaticValue.statusCodeFailed;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, including database errors, is logged and reported as
                // NotificationNotSend. The using block has already disposed the context by the
                // time this runs.
                ErrorLogging.LogError(ex);
                resp.Message = MobileApp.Utility.GenericHandler.GetResourceValue("NotificationNotSend", SelectedLang);
                resp.Status = MobileApp.Utility.GenericHandler.GetResourceValue("Failed", SelectedLang);
                resp.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();

                return resp;
            }

            return resp;
        }
    }
}
