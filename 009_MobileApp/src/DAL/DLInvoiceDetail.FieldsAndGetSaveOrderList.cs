/*
 * Data-access helpers for invoices: they read split-order tax and discount rows, page through a
 * user's open draft orders, check whether an invoice number is taken and draw random six-digit
 * strings. Settings from the application config are read into fields each time an instance is
 * created. The two split lookups query through a context that the caller owns and disposes, while
 * GetSaveOrderList and CheckInvoiceAlreadyExists each open and dispose their own
 * MobileApp_Entities. GetSaveOrderList shares objDLDetails with the rest of the class for its
 * merchant lookup.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Web;
using MobileApp.Business;

namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {
        #region Global Veriables

        /// <summary>
        /// AppSettings returns null for a missing key, so this field and the ones below are null
        /// when their key is absent.
        /// </summary>
        public string iosImageURL = System.Configuration.ConfigurationManager.AppSettings["WCFGatewayIOSImageURL"];

        /// <summary>
        /// Shared per instance; GetSaveOrderList calls GetMerchantDetails on it before paging the
        /// orders.
        /// </summary>
        private DLDetails objDLDetails = new DLDetails();

        /// <summary>
        /// Mail settings stay raw strings here, so the port and the SSL flag are not parsed or
        /// checked when they are read.
        /// </summary>
        public string mailFrom = System.Configuration.ConfigurationManager.AppSettings["mailFrom"];
        public string mailPassword = System.Configuration.ConfigurationManager.AppSettings["MailPassword"];
        public string mailHost = System.Configuration.ConfigurationManager.AppSettings["MailHost"];
        public string mailPort = System.Configuration.ConfigurationManager.AppSettings["MailPort"];
        public string mailEnableSSL = System.Configuration.ConfigurationManager.AppSettings["MailEnableSSL"];

        /// <summary>
        /// Giact details
        /// </summary>
        private string giactUserName = System.Configuration.ConfigurationManager.AppSettings["GiactUsername"];
        private string giactPassword = System.Configuration.ConfigurationManager.AppSettings["GiactPassword"];

        /// <summary>
        /// QuantityManagement Business logic
        /// </summary>
        MobileApp.Business.BLQuantityManagement blQuantitymanage = new MobileApp.Business.BLQuantityManagement();

        #endregion

        #region Save Split Order
        /// <summary>
        /// Returns one split's tax lines for an invoice, reordered so that state tax, then reduced
        /// state tax, then municipal tax come first and all other taxes follow.
        /// </summary>
        public List<ItemTax> GetSplitItemTaxInvoiceByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            List<MobileApp.Model.ItemTax> lstItemTax = new List<ItemTax>();
            try
            {
                var resulatlist = databaseEntities.MobileSplitItemTaxInvoice.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();

                if (resulatlist != null)
                {
                    foreach (MobileSplitItemTaxInvoice mbItemTax in resulatlist)
                    {
                        // TaxID and ItemId are nullable, and .Value throws on null; the empty
                        // catch then returns whatever entries were already added.
                        lstItemTax.Add(new Model.ItemTax()
                        {
                            ID = mbItemTax.ID,
                            TaxId = mbItemTax.TaxID.Value,
                            TaxName = mbItemTax.TaxName,
                            TaxValue = Convert.ToDouble(mbItemTax.TaxValue),
                            ItemId = mbItemTax.ItemId.Value,
                            Percentage = mbItemTax.Percentage
                        });
                    }
                    // Matching is a case-insensitive prefix test, and only the first match of each
                    // kind is moved.
                    ItemTax obj1 = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (obj1 != null)
                    {
                        lstItemTax.Remove(obj1);
                        lstItemTax.Insert(0, obj1);
                    }

                    ItemTax obj2 = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (obj2 != null)
                    {
                        lstItemTax.Remove(obj2);
                        // Math.Min keeps the index valid when state tax was absent and the list is
                        // empty after the removal.
                        lstItemTax.Insert(Math.Min(1, lstItemTax.Count), obj2);
                    }

                    ItemTax municipalTax = lstItemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (municipalTax != null)
                    {
                        lstItemTax.Remove(municipalTax);

                        // Example: with [State, Reduced, Other] left after removal, index 2 gives
                        // [State, Reduced, Municipal, Other]; with only [State] left, index 1
                        // gives [State, Municipal].
                        int index = 0;

                        if (lstItemTax.Count == 1)
                        {
                            index = 1;
                        }
                        else
                        {
                            index = 2;
                        }

                        // When the list is empty after the removal, Math.Min turns index 2 into 0.
                        lstItemTax.Insert(Math.Min(index, lstItemTax.Count), municipalTax);
                    }
                }
            }
            catch
            {
            }

            return lstItemTax;
        }

        /// <summary>
        /// Maps a split's discount rows to ItemDiscount; it returns an empty list when there are
        /// none and, unlike the tax lookup, rethrows any exception to the caller.
        /// </summary>
        public List<ItemDiscount> GetSplitItemDiscountByID(int SplitID, int invoiceId, MobileApp_Entities databaseEntities)
        {
            List<ItemDiscount> result = new List<ItemDiscount>();
            try
            {
                var discountresult = databaseEntities.MobileSplitItemDiscount.Where(x => x.SplitID == SplitID && x.InvoiceId == invoiceId).ToList();
                if (discountresult != null && discountresult.Count > 0)
                {
                    foreach (var itemdiscount in discountresult)
                    {
                        result.Add(new ItemDiscount
                        {
                            Discount = itemdiscount.Discount,
                            Price = itemdiscount.Price,
                            Amount = itemdiscount.Amount,
                            DollarOrPercent = itemdiscount.dollarOrPercent
                        });
                    }
                }
            }
            catch
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// Returns one page of the logged-in user's open, non-deleted draft invoices, newest first,
        /// along with the page number to ask for next.
        /// </summary>
        public CashSaleListResponse GetSaveOrderList(CashSaleRequest cashSaleRequest)
        {
            usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails;
            CashSaleListResponse response = new CashSaleListResponse();
            var issueDate = new DateTime();
            int PacketCount = 0;
            int count = 0;
            int RowCount = 20;
            bool hasMoreData = false;
            string languageType = "eng";

            #region Parameters

            // The page size defaults to 20 unless the request gives a positive value.
            if (Convert.ToInt32(cashSaleRequest.RowCount) > 0)
            {
                RowCount = Convert.ToInt32(cashSaleRequest.RowCount);
            }
            // The request's PacketCount is a page index and is turned into a row offset here: page
            // 2 of 20 rows skips 40.
            if (Convert.ToInt32(cashSaleRequest.PacketCount) > 0)
                PacketCount = RowCount * Convert.ToInt32(cashSaleRequest.PacketCount);

            #endregion Parameters

            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    // The user is resolved from the login name and parent user id; only the first
                    // row the procedure returns is used.
                    objUserDetails = databaseEntities.usp_MultipleMobileMerchantIdByEmailId(cashSaleRequest.LoggedInUserName, cashSaleRequest.ParentUserId).AsEnumerable().FirstOrDefault();

                    if (objUserDetails != null)
                    {
                        if (cashSaleRequest.IssueDate != null && !string.IsNullOrEmpty(cashSaleRequest.IssueDate))
                        {
                            issueDate = Convert.ToDateTime(cashSaleRequest.IssueDate);//select and order invoice
                        }
                        else
                        {
                            // This parses to DateTime.MinValue, so without an issue date no lower
                            // bound is applied.
                            issueDate = Convert.ToDateTime("1/1/0001 12:00:00 AM");
                        }

                        #region List Of Cash Sale
                        // Every matching invoice is loaded into memory; paging is applied
                        // afterwards, in memory.
                        List<InvoiceDetails> lstInvoiceDetail = databaseEntities.InvoiceDetails.Where(x => x.TenderType.Contains(MobileAppStaticValue.Open) && x.IsDraft == true && x.UserId==objUserDetails.UserId && x.IsDeleted==false && x.IssueDate >= issueDate).OrderByDescending(x => x.IssueDate).ToList();

                        objDLDetails.GetMerchantDetails(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));

                        #endregion

                        if (lstInvoiceDetail != null && lstInvoiceDetail.Count > 0)
                        {
                            // One row past the page size is taken, so the extra row shows whether
                            // another page exists.
                            lstInvoiceDetail = lstInvoiceDetail.Skip(PacketCount).Take(RowCount + 1).ToList();
                            foreach (InvoiceDetails invoice in lstInvoiceDetail)
                            {
                                invoice.IssueDate = invoice.IssueDate;
                                count++;
                                if (count > RowCount)
                                {
                                    hasMoreData = true;
                                    break;
                                }
                            }
                            // Example: size 20 and offset 40 with 21 rows returned gives 20 rows,
                            // IsDataLeft true and PacketCount 40/20+1 = 3, the next page index.
                            // With only 7 rows it gives RowCount 7 and PacketCount 0.
                            int RowCountUpdated = hasMoreData == true ? RowCount : count;
                            int PacketCountUpdated = hasMoreData == true ? PacketCount / RowCount + 1 : 0;
                            response.ResponseData = lstInvoiceDetail.Take(RowCountUpdated).Select(x => new CashSaleResponse
                            {
                                Amount = x.TotalAmount,
                                IssueDate = Convert.ToDateTime(x.IssueDate).ToShortDateString(),
                                IssueTime = Convert.ToDateTime(x.IssueDate).ToShortTimeString(),
                                InvoiceNumber = x.InvoiceNumber,
                                TenderType = x.TenderType,
                                TotalAmountPaid = x.TotalAmountPaid,
                                IsSplitPayment = Convert.ToBoolean(x.IsSplitPayment),
                                IsRefundable = x.IsRefundable,
                                IsDraft = x.IsDraft,
                                OpenOrderID = Convert.ToString(x.Id)
                            }).ToList();
                            // An offset beyond the last invoice leaves an empty page, which is
                            // reported with the same no-open-order failure as having no invoices.
                            if (response.ResponseData.Count > 0)
                            {
                                response.PacketCount = PacketCountUpdated;
                                response.RowCount = RowCountUpdated;
                                response.IsDataLeft = hasMoreData;
                                response.Status = Utility.MessageLog.Success.ToString();
                                response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                            }
                            else
                            {
                                response.Status = GenericHandler.GetResourceValue("Failed", languageType);
                                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                response.Message = GenericHandler.GetResourceValue("NoOpenOrderAlaviable", languageType);
                            }
                        }
                        else
                        {
                            response.Status = GenericHandler.GetResourceValue("Failed", languageType);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            response.Message = GenericHandler.GetResourceValue("NoOpenOrderAlaviable", languageType);
                            return response;
                        }

                    }
                    else
                    {
                        // Messages are always looked up in the fixed "eng" resource language.
                        response.Message = GenericHandler.GetResourceValue("invalidUser", languageType); ;
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.Status = GenericHandler.GetResourceValue("Failed", languageType);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as no open orders, not passed to the
                // caller.
                response.Status = GenericHandler.GetResourceValue("Failed", languageType);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Message = GenericHandler.GetResourceValue("NoOpenOrderAlaviable", languageType);
                ErrorLogging.LogError(ex);
            }
            return response;
        }

        /// <summary>
        /// Counts invoices whose number matches ignoring case. On error it logs and returns 0, so 0
        /// can mean either no match or a failed query.
        /// </summary>
        public Int32 CheckInvoiceAlreadyExists(string invoiceNumberStr)
        {
            Int32 invoiceCount = 0;
            try
            {
                using (MobileApp_Entities db = new MobileApp_Entities())
                {
                    var result = db.InvoiceDetails.Where(x => x.InvoiceNumber.ToLower().Equals(invoiceNumberStr.ToLower()));
                    invoiceCount = result.Count();

                }
            }
            catch (Exception ex) { ErrorLogging.LogError(ex); }

            return invoiceCount;
        }

        /// <summary>
        /// Returns a random six-digit string from 100000 to 999999, drawn from the cryptographic
        /// random number generator, with a new generator made on each try.
        /// </summary>
        public string Get6Digits()
        {
            uint number;
            Int32 first;
            do
            {
                byte[] data = new byte[4];
                System.Security.Cryptography.RandomNumberGenerator.Create().GetBytes(data);

                // Reducing modulo 1,000,000 keeps the value between 0 and 999999.
                number = BitConverter.ToUInt32(data, 0) % 1000000;
                // The leading digit of the zero-padded number is tested, so any value with fewer than
                // six digits fails the loop condition and a fresh four bytes are drawn.
                first = Convert.ToInt32(number.ToString("D6").Substring(0, 1));
            } while (first < 1);

            // Example: bytes read as 4,294,967,295 reduce to 967295, whose leading 9 ends the
            // loop, so "967295" is returned; the D6 padding never adds a zero, because the loop
            // only exits at 100000 or above.
            return string.Format("{0:D6}", number);
        }
        #endregion
    }
}
