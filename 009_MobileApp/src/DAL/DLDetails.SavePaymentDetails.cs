/*
 * Records a mobile payment against an invoice, stores per-item tax rows, and reduces inventory and
 * modifier stock. SavePaymentDetails works on a context the caller supplies and does not dispose;
 * the other methods each open and dispose their own context, so their writes are saved separately
 * from the caller's. SavePaymentDetails marks the invoice as due or fully paid, adds one payment
 * row, and returns the running total of successful payments for the invoice number. Every method
 * catches and logs all exceptions, so a failure shows only as a zero return or as no change.
 */
using MobileApp.Business;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
namespace MobileApp.DAL
{
   public partial class DLDetails
   {
        /// <summary>
        /// Returns the sum of paid amounts over all payment rows with this invoice number whose
        /// status contains "success" in any case, including the row added here. If anything throws,
        /// such as no invoice matching InvoiceID (the first assignment on invioceData then fails)
        /// or a non-numeric transactionId, the error is logged and 0 is returned.
        /// </summary>
        public double SavePaymentDetails(InvoiceDetailsRequest invoiceDetailRequest, int InvoiceID,int userId, string receiptNumberStr, string shortedreceiptUrldata, string transactionId,MobileApp_Entities databaseEntities)
        {
            MobilePaymentDetail payment = new MobilePaymentDetail();
            double totalPaidAmount = 0;

            try
            {
                // Only the first row of the stored procedure result is used; it supplies the
                // creator id and the sub-user flag for the payment row.
                var multimerchantId = databaseEntities.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                var invioceData = databaseEntities.InvoiceDetails.Where(x => x.Id == InvoiceID).FirstOrDefault();

                // A payment below the total makes the invoice a split payment. For example, total
                // 100 and paid 40 give Due, TotalAmountPaid false and IsSplitPayment true, while
                // paid 100 or more gives Success and false. The new payment row is marked Success
                // in both branches.
                if (invoiceDetailRequest.PaidAmount < invoiceDetailRequest.TotalAmount)
                {

                    invioceData.PaymentStatus = MessageLog.Due.ToString();
                    // The invoice's PaidAmount holds this request's amount, not a running total;
                    // the running total is what the method returns.
                    invioceData.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                    invioceData.TotalAmountPaid = false;
                    invioceData.IsSplitPayment = true;

                    payment.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                    payment.InvoiceDetailsId =Convert.ToInt32(InvoiceID);

                    payment.TenderType = invoiceDetailRequest.TenderType.ToLower();
                    payment.AmountTender = Convert.ToDouble(invoiceDetailRequest.AmountTender);
                    payment.AmountChanges = Convert.ToDouble(invoiceDetailRequest.AmountChanges);
                    payment.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                    payment.CreatedDate = DateTime.UtcNow;
                    payment.TransactionInfoId = Convert.ToInt32(transactionId);
                    payment.ReceiptNumber = receiptNumberStr;
                    payment.PaymentStatus = MessageLog.Success.ToString();
                    // A missing tip is stored as 0.
                    payment.TipAmount = !(invoiceDetailRequest.TipAmount.HasValue) ? 0 : invoiceDetailRequest.TipAmount.Value;
                    payment.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                    // The payment mode is copied from the stored invoice, not taken from the
                    // request.
                    payment.PaymentMode = invioceData.PaymentMode;
                    payment.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                    payment.TaxAmount = invoiceDetailRequest.TaxAmount;
                    payment.OrderType = invoiceDetailRequest.OrderType;
                    payment.ItemIds = string.Empty;
                    payment.SplitItemIds = string.Empty;
                    payment.ReceiptShortUrl = shortedreceiptUrldata;
                    payment.CreatedOn = multimerchantId.UserId;
                    payment.Parent_UserID = userId;
                    payment.IsSubUser = Convert.ToBoolean(multimerchantId.IsSubUser);
                    payment.RegisterId = MobileAppStaticValue.RegisterId;
                }
                else
                {
                    invioceData.PaymentStatus = MessageLog.Success.ToString();
                    invioceData.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                    invioceData.TotalAmountPaid = true;
                    invioceData.IsSplitPayment = false;

                    payment.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                    payment.InvoiceDetailsId = Convert.ToInt32(InvoiceID);

                    payment.TenderType = invoiceDetailRequest.TenderType.ToLower();
                    payment.AmountTender = Convert.ToDouble(invoiceDetailRequest.AmountTender);
                    payment.AmountChanges = Convert.ToDouble(invoiceDetailRequest.AmountChanges);
                    payment.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                    payment.CreatedDate = DateTime.UtcNow;
                    payment.TransactionInfoId = Convert.ToInt32(transactionId);
                    payment.ReceiptNumber = receiptNumberStr;
                    payment.PaymentStatus = MessageLog.Success.ToString();
                    payment.TipAmount = !(invoiceDetailRequest.TipAmount.HasValue) ? 0 : invoiceDetailRequest.TipAmount.Value;                 
                    payment.PaymentMode = invioceData.PaymentMode;
                    payment.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                    payment.TaxAmount = invoiceDetailRequest.TaxAmount;
                    payment.OrderType = invoiceDetailRequest.OrderType;
                    payment.ItemIds = string.Empty;
                    payment.SplitItemIds = string.Empty;
                    payment.ReceiptShortUrl = shortedreceiptUrldata;
                    payment.CreatedOn = multimerchantId.UserId;
                    payment.Parent_UserID = userId;
                    payment.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                    payment.IsSubUser = Convert.ToBoolean(multimerchantId.IsSubUser);
                    payment.RegisterId = MobileAppStaticValue.RegisterId;
                    
                }
                // The invoice entity is tracked by the same context, so this single SaveChanges
                // persists both the invoice update and the new payment row.
                databaseEntities.MobilePaymentDetail.Add(payment);
                databaseEntities.SaveChanges();
                // The cast to decimal? lets Sum yield null for an empty set, which the conversion
                // turns into 0. The "?? """ guard keeps null statuses from matching. For example,
                // earlier successes of 40 and 30 plus this 30 return 100.
                totalPaidAmount = Convert.ToDouble(databaseEntities.MobilePaymentDetail.Where(x => (x.PaymentStatus ?? "").ToLower().Contains("success") && x.OrderNumber == invoiceDetailRequest.InvoiceNumber).Sum(x => (decimal?)x.PaidAmount));
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return totalPaidAmount;
        }

        /// <summary>
        /// Writes one tax row per entry in itemTax. Every row gets the same itemId and InvoiceID
        /// and is marked active. An empty list writes nothing.
        /// </summary>
        public void SaveMobileItemTaxInvoiceforCard(List<MobileApp.Model.ItemTax> itemTax, int InvoiceID, int itemId)
        {
            MobileItemTaxInvoice mobileItemTax = new MobileItemTaxInvoice();
            try
            {
                using (MobileApp_Entities dataentities = new MobileApp_Entities())
                {
                    foreach (var itemTaxd in itemTax)
                    {
                        mobileItemTax.TaxId = itemTaxd.TaxId;
                        mobileItemTax.TaxName = itemTaxd.TaxName;
                        mobileItemTax.TaxValue = Convert.ToDouble(itemTaxd.TaxValue);
                        mobileItemTax.ItemId = Convert.ToInt32(itemId);
                        mobileItemTax.IsActive = true;
                        mobileItemTax.InvoiceId = InvoiceID;
                        mobileItemTax.Percentage = itemTaxd.Percentage;
                        dataentities.MobileItemTaxInvoice.Add(mobileItemTax);
                        ErrorLogging.LogInfo("Before Tax of Item in Mobile Item Tax Invoice Table :");
                        // Each tax row is saved in its own call, so rows saved before a failing
                        // one stay stored.
                        dataentities.SaveChanges();
                        ErrorLogging.LogInfo("After Tax of Item in Mobile Item Tax Invoice Table :");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
        /// <summary>
        /// Stock is reduced only for inventory items that have a positive inventoryId. A null
        /// inventoryId makes the lifted comparison false, so nothing changes. A null Quantity or
        /// ItemId is passed as 0.
        /// </summary>
        public void UpdateInventoryQuantity(bool IsInventoryItem, int? inventoryId, int? Quantity, int? ItemId)
        {
            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    if (IsInventoryItem)
                    {
                        if (inventoryId > 0)
                        {
                            // The context opened here is handed to the stock routine so its work
                            // runs on this context before it is disposed.
                            blQuantitymanage.MinusInventoryItemStock(inventoryId ?? 0, Quantity ?? 0, ItemId ?? 0, "MobileItemsDetails", databaseEntities);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// A null ModifierID is converted to 0 before the stock routine is called. ID and the table
        /// name identify the modifier record being decremented.
        /// </summary>
        public void UpdateModifierQuantity(int? ModifierID, int Quantity, int ID)
        {
            try
            {
                using (MobileApp_Entities databaseEntities = new MobileApp_Entities())
                {
                    blQuantitymanage.MinusModifierStock(Convert.ToInt32(ModifierID), Quantity, ID, "MobileItemModifier", databaseEntities);
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }
    }
}
