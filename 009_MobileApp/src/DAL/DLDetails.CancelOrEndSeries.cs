/*
 * Ends a recurring invoice series for a mobile user. It resolves the user and the series' parent
 * invoice, then marks that parent canceled and deactivates its recurring schedule. It then cancels
 * the newest pending child invoice and deactivates that child's reminders. Every outcome is a
 * localized response carrying a status code. All reads and writes go through one
 * MobileApp_Entities context, with SaveChanges called after each change rather than once at the
 * end.
 */
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using MobileApp.Model;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Cancel or End Series
        /// <summary>
        /// Returns on every path inside the using block, so the caller always gets a populated
        /// response. A sub-user acts on the invoices owned by its parent user.
        /// </summary>
        public InvoiceCancelOrEndResponse CancelOrEndSeries(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            // This single response object is filled in and returned by whichever branch is
            // reached, including the catch block.
            InvoiceCancelOrEndResponse response = new InvoiceCancelOrEndResponse();
            InvoiceDetails objinvoiceDetails = new InvoiceDetails();
            RecurringSchedule objRecurringSchedule = new RecurringSchedule();
            EndSeriesResponse endSeriesResponse = new EndSeriesResponse();
            // Stays empty until a user is found, so the invalid-user message and any early
            // exception are resolved with an empty language code.
            string userlangCode = string.Empty;
            string getParentInvoicenumber = string.Empty;
            ErrorLogging.LogInfo("Entered InvoiceNumber Method Request: InvoiceNumber=" + InvoiceNumber);

            try
            {
                using (MobileApp_Entities objEntity = new MobileApp_Entities())
                {
                    // Only the first row returned by the stored procedure is used, even if the
                    // email maps to several merchant records.
                    var objUser = objEntity.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    if (objUser != null)
                    {
                        userlangCode = GetUserLanguage(Convert.ToInt32(objUser.UserId), Convert.ToBoolean(objUser.IsSubUser));
                        // For a sub-user, every invoice query below filters by Parent_UserId, so
                        // sub-users cancel series owned by their parent account.
                        var _userId = objUser.IsSubUser == true ? objUser.Parent_UserId : objUser.UserId;

                        //Getway user invoices allow to cancel invoice in mobile end
                        #region Cancel or end invoices
                        if (!string.IsNullOrEmpty(InvoiceNumber))
                        {
                            // First case: the number belongs to a non-recurring child invoice, so
                            // its Parent_InvoiceNumber points to the series head. For example,
                            // child "C7" with Parent_InvoiceNumber "P1" resolves to "P1".
                            getParentInvoicenumber = objEntity.InvoiceDetails.Where(x => x.InvoiceNumber == InvoiceNumber && x.UserId == _userId && x.IsRecurringPayment == false && x.IsDeleted == false && x.IsInvoiceCanceled == false).Select(x => x.Parent_InvoiceNumber).FirstOrDefault();
                            // An empty result means either no such child exists or the child has
                            // no parent number, so the next query tries the number as the series
                            // head itself.
                            if (string.IsNullOrEmpty(getParentInvoicenumber))
                            {
                                // Second case: the number is itself a recurring, uncanceled
                                // invoice, so it is its own parent. A plain non-recurring invoice
                                // with no parent number matches neither query and ends in
                                // InvoiceNotFound.
                                getParentInvoicenumber = objEntity.InvoiceDetails.Where(x => x.InvoiceNumber == InvoiceNumber && x.UserId == _userId && x.IsRecurringPayment == true && x.IsDeleted == false && x.IsInvoiceCanceled == false).Select(x => x.InvoiceNumber).FirstOrDefault();
                            }
                            if (!string.IsNullOrEmpty(getParentInvoicenumber))
                            {
                                // Reloads the parent row by its resolved number without the
                                // IsRecurringPayment filter. It must still be owned by the user
                                // and be neither deleted nor already canceled.
                                objinvoiceDetails = objEntity.InvoiceDetails.Where(x => x.InvoiceNumber == getParentInvoicenumber && x.UserId == _userId && x.IsDeleted == false && x.IsInvoiceCanceled == false).FirstOrDefault();
                                if (objinvoiceDetails != null)
                                {
                                    // The parent is canceled and saved here, before the schedule
                                    // is checked. The later SeriesNotEnded failures therefore
                                    // still leave the parent invoice canceled.
                                    objinvoiceDetails.IsInvoiceCanceled = true;
                                    objinvoiceDetails.InvoiceCanceledDate = DateTime.UtcNow;
                                    
                                    objinvoiceDetails.PaymentStatus = "Invoice Canceled";
                                    objEntity.SaveChanges();
                                    //Mark Recurring schedule table for only any recurring schedule invoice id to inactive                                    
                                    if (objinvoiceDetails.IsInvoiceCanceled)
                                    {
                                        // The schedule is linked by the parent invoice's primary
                                        // key, not its number. Only the first matching schedule
                                        // row is deactivated.
                                        objRecurringSchedule = objEntity.RecurringSchedule.Where(x => x.InvoiceID == objinvoiceDetails.Id).FirstOrDefault();
                                        if (objRecurringSchedule != null)
                                        {
                                            // A schedule whose InvoiceID is 0 is treated as not
                                            // linked and yields SeriesNotEnded. Because the query
                                            // matched on the parent's Id, this branch is reached
                                            // only when that Id is 0.
                                            if (objRecurringSchedule.InvoiceID != 0)
                                            {
                                                objRecurringSchedule.IsActive = false;
                                                // Saved on its own, so the schedule stays inactive
                                                // even if cancelling the child invoice below throws.
                                                objEntity.SaveChanges();
                                                //cancel the latest pending future invoice
                                                var objFutureChildData = objEntity.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == getParentInvoicenumber && x.UserId == _userId && x.PaymentStatus.Contains("Recurring") && x.TenderType.Contains("invoice") && x.IsDeleted == false && x.IsInvoiceCanceled == false).OrderByDescending(x => x.Id).FirstOrDefault();

                                                // The child query keeps only uncanceled, undeleted
                                                // children whose PaymentStatus contains "Recurring"
                                                // and whose TenderType contains "invoice".
                                                // OrderByDescending on Id picks the highest Id, so
                                                // just one pending child is canceled. For example,
                                                // with children Id 40 and 41 both pending, only 41
                                                // is canceled.
                                                if (objFutureChildData != null)
                                                {
                                                    objFutureChildData.IsInvoiceCanceled = true;
                                                    objFutureChildData.PaymentStatus = "Invoice Canceled";
                                                    objFutureChildData.InvoiceCanceledDate = DateTime.UtcNow;
                                                    objEntity.SaveChanges();
                                                    List<InvoiceReminders> getRemainders = new List<InvoiceReminders>();
                                                    // Reminders are matched by the child's Id. ToList
                                                    // never yields null, so an empty list simply skips
                                                    // the loop.
                                                    getRemainders = objEntity.InvoiceReminders.Where(x => x.InvoiceID == objFutureChildData.Id).ToList();
                                                    if (getRemainders != null && getRemainders.Count > 0)
                                                    {
                                                        foreach (var getRemainder in getRemainders)
                                                        {
                                                            // Each reminder is saved as soon as it is
                                                            // deactivated, so a failure partway through leaves
                                                            // the earlier reminders inactive.
                                                            getRemainder.IsActive = false;
                                                            objEntity.SaveChanges();
                                                        }
                                                    }


                                                }

                                                // A null UserId on the parent invoice is reported as
                                                // 0.
                                                endSeriesResponse.UserId = objinvoiceDetails.UserId ?? 0;
                                                // Derived from the schedule's IsActive flag, which
                                                // was set to false above, so a successful end
                                                // reports true here.
                                                endSeriesResponse.IsEndorCancelSeries = objRecurringSchedule.IsActive == true ? false : true;
                                                endSeriesResponse.IsInvoiceCanceled = objinvoiceDetails.IsInvoiceCanceled;
                                                response.ResponseData = endSeriesResponse;
                                                // Success is reported whether or not a pending child
                                                // invoice was found to cancel.
                                                response.Message = GenericHandler.GetResourceValue("SeriesEnded", userlangCode);
                                                response.Status = GenericHandler.GetResourceValue("Success", userlangCode);
                                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                return response;
                                            }
                                            else
                                            {
                                                // Reached only for a schedule whose InvoiceID is 0.
                                                // The parent invoice has already been canceled and
                                                // saved.
                                                response.Message = GenericHandler.GetResourceValue("SeriesNotEnded", userlangCode);
                                                response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                return response;
                                            }
                                        }
                                        else
                                        {
                                            // No recurring schedule references the parent invoice.
                                            // The cancellation saved above is not undone.
                                            response.Message = GenericHandler.GetResourceValue("SeriesNotEnded", userlangCode);
                                            response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            return response;
                                        }
                                    }
                                    else
                                    {
                                        response.Message = GenericHandler.GetResourceValue("SeriesNotEnded", userlangCode);
                                        response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        return response;
                                    }
                                }
                                else
                                {
                                    // The resolved parent number exists, but its row is missing,
                                    // deleted, already canceled, or owned by another user.
                                    response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlangCode);
                                    response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                                    response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return response;
                                }
                            }
                            else
                            {
                                // Neither resolution query matched, so the number is not a live
                                // child or series head for this user.
                                response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlangCode);
                                response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return response;
                            }
                        }
                        else
                        {
                            // An empty or null InvoiceNumber skips every query and fails
                            // immediately.
                            response.Message = GenericHandler.GetResourceValue("InvoiceNotFound", userlangCode);
                            response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }

                        #endregion Cancel or end invoices

                    }
                    else
                    {
                        // The stored procedure returned no row for this email and parent id pair.
                        response.Message = GenericHandler.GetResourceValue("invalidUser", userlangCode);
                        response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown after some SaveChanges calls have already
                // committed, is logged and reported with the InvoiceNotDeleted message.
                response.Message = GenericHandler.GetResourceValue("InvoiceNotDeleted", userlangCode);
                response.Status = GenericHandler.GetResourceValue("Failed", userlangCode);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ErrorLogging.LogError(ex);
            }
            // Reached only after the catch block runs, because every other path returns earlier
            // inside the using block.
            ErrorLogging.LogInfo("Entered DeleteDraftInvoice Method Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(response));
            return response;
        }
        #endregion Cancel or End Series
    }
}
