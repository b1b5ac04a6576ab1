/*
 * Business-layer pass-through for invoice payments and saved orders. Each public method creates
 * its own DLInvoiceDetail and returns that object's same-named method result, with no checks or
 * mapping in between. Full and partial ACH payments return ACHInvoiceResponse. MRDC payments and
 * order saves return CashReceiptResponse, and the saved-order list returns CashSaleListResponse.
 * No field holds the data-layer object, so nothing carries over between calls.
 */
using MobileApp.DAL;
using MobileApp.Model;
using MobileApp.Utility;
using System.Data.Entity;
using System.Web;
namespace MobileApp.Business
{
    public class BLInvoiceDetail
    {

        #region invoice create payment
        /// <summary>
        /// Generate ACH Invoice
        /// </summary>
        public ACHInvoiceResponse AchTransactionInvoice(GenerateInvoiceByACHRequest objAchTransactionInvoiceRequest)
        {
            // A fresh data-layer instance is made for each call, and the request is handed over as
            // is, including a null request.
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.AchTransactionInvoice(objAchTransactionInvoiceRequest);
        }

        /// <summary>
        /// Partial Generate ACH Invoice
        /// </summary>
        public ACHInvoiceResponse PartialAchTransactionInvoice(GenerateInvoiceByACHRequest objAchTransactionInvoiceRequest)
        {
            // The partial variant takes the same request type as the full one; only the data-layer
            // method it calls differs.
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.PartialAchTransactionInvoice(objAchTransactionInvoiceRequest);
        }

        /// <summary>
        /// Invoice payment by MRDC
        /// </summary>
        public CashReceiptResponse InvoicePaymentByMRDC(InvoiceDetailsRequest invoiceDetailRequest)
        {
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.InvoicePaymentByMRDC(invoiceDetailRequest);
        }

        /// <summary>
        /// Partial invoice payment by MRDC
        /// </summary>
        public CashReceiptResponse PartialInvoicePaymentByMRDC(InvoiceDetailsRequest invoiceDetailRequest)
        {
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.PartialInvoicePaymentByMRDC(invoiceDetailRequest);
        }
        #endregion
        /// <summary>
        /// SaveOrder and GetSaveOrderList sit outside the payment region but follow the same
        /// delegate-and-return pattern.
        /// </summary>
        public CashReceiptResponse SaveOrder(InvoiceDetailsRequest invoiceDetailRequest)
        {
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.SaveOrder(invoiceDetailRequest);
        }
        public CashSaleListResponse GetSaveOrderList(CashSaleRequest cashSaleRequest)
        {
            DLInvoiceDetail objInvoiceDetail = new DLInvoiceDetail();
            return objInvoiceDetail.GetSaveOrderList(cashSaleRequest);
        }
    }
}
