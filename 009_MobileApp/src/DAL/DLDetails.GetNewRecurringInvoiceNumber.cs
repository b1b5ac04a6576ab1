/*
 * Builds the next recurring invoice number as a six-character merchant code, a hyphen, a
 * four-digit counter and the suffix "-R-0001". The counter starts from the newest non-deleted
 * recurring invoice, by highest Id. It then keeps incrementing until no invoice row has that
 * number, ignoring case. On any exception it logs the error and returns whatever number was built
 * so far, possibly empty.
 */
using MobileApp.Model.Common;
using MobileApp.Model.Controllers.MvcModels;
using MobileApp.Model.Controllers.Requests;
using MobileApp.Model.Request;
using MobileApp.Model.Response;
using MobileApp.Utility;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Tanneryd.BulkOperations.EF6;

namespace MobileApp.DAL
{
    public class DLDetails
    {
            #region GetNewRecurringInvoiceNumber
            public string GetNewRecurringInvoiceNumber(string MerchantId, MobileApp_Entities dbEntities)
            {
                string NewRecurringInvoiceNumber = string.Empty;
                try
                {
                    string merchantCode = string.Empty;
                    int lastNumber = 1;
                    int nextNumber = 1;
                    bool flag = false;

                    if (MerchantId != null)
                    {
                        // Only the last six characters are kept; an id shorter than six throws, so
                        // the method logs and returns an empty string.
                        merchantCode = MerchantId.Substring(MerchantId.Length - 6);
                    }

                    string prefix = merchantCode + "-";
                    InvoiceDetails lastRecurringInvoice = dbEntities.InvoiceDetails.Where(x => x.InvoiceNumber
                            .Contains("-R-0001") && x.IsRecurringPayment == true && x.IsDeleted == false).OrderByDescending(x => x.Id).FirstOrDefault();

                    // Characters 7 to 10 hold the counter after a six-character code and hyphen;
                    // e.g. 123456-0041-R-0001 yields 41, so the first candidate is 0042. With no
                    // earlier invoice the default string yields 0, giving 0001.
                    int.TryParse((lastRecurringInvoice != null ? lastRecurringInvoice.InvoiceNumber : prefix + "0000-R-0001").Substring(7, 4), out lastNumber);
                    lastNumber += 1;

                    string lastNumberText = lastNumber.ToString("0000");
                    NewRecurringInvoiceNumber = merchantCode + "-" + lastNumberText + "-R-0001";

                    while (!flag)
                    {
                        // Each pass makes one database query; the loop stops at the first unused
                        // number.
                        if (dbEntities.InvoiceDetails.Where(x => x.InvoiceNumber.ToLower().Equals(NewRecurringInvoiceNumber.ToLower())).Count() > 0)
                        {
                            // The counter is taken as everything between the prefix and the
                            // seven-character suffix, so a five-digit counter past 9999 still
                            // parses here.
                            int.TryParse(NewRecurringInvoiceNumber.Substring(prefix.Length, NewRecurringInvoiceNumber.Length - prefix.Length - "-R-0001".Length), out nextNumber);
                            nextNumber += 1;
                            string nextNumberText = nextNumber.ToString("0000");
                            NewRecurringInvoiceNumber = merchantCode + "-" + nextNumberText + "-R-0001";
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogging.LogError(ex);
                }
                return NewRecurringInvoiceNumber;
            }

            #endregion
    }
}
