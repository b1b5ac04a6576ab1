/*
 * Builds the complete detail view of one sale for the mobile app. It resolves the logged-in
 * merchant and loads the invoice rows through a stored procedure. It then rebuilds the item list:
 * from the refunded item set for refund sales, or from stored item rows with split-payment
 * arithmetic otherwise. Transaction, gift card, discount and per-payment records are attached
 * next. Each payment record is filled by its tender type, then revisited to move refunds, fold
 * split items and total what was paid. Stored card and bank numbers are decrypted and returned
 * only in masked form, and any exception becomes a failed response.
 */
using CrypAPI128.Model;
using MobileApp.Model;
using MobileApp.Utility;
using MobileApp.ViewModel.Cart;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns a CashSaleResponseList whose StatusCode becomes the success code only after
        /// every lookup below completes. A sale with no invoice rows returns early with the failed
        /// code and the "SaleDetailNotFound" message. Any exception is caught and reported with
        /// that same code and message, so the two cases look alike to the caller. The request's
        /// InvoiceNumber, TenderType, LoggedInUserName and ParentUserId drive the lookups, and the
        /// method overwrites its ReceiptNumber.
        /// </summary>
        public CashSaleResponseList GetSaleHistoryDetail(CashSaleRequest cashSaleRequest)
        {
            // Stays empty when no merchant row is found, and is passed as the language key to
            // every GenericHandler.GetResourceValue call, including the failure texts in the catch
            // block.
            string languageResource = string.Empty;
            CashSaleResponseList invoiceDetails = new CashSaleResponseList();
            TransactionResponseModel transactionResponseModel = new TransactionResponseModel();
            // Prefix for signature image links. Each non-empty ImagePath is built as this value,
            // then the invoice number, then "/SignatureImage/", then the stored file name. For
            // example, prefix P, invoice INV1 and file a.png give P + "INV1/SignatureImage/a.png".
            string bucketPath = ConfigurationManager.AppSettings["BucketPath"];
            string subDirectory = "/SignatureImage";
            MerchantInfo objMerchantInfo = new MerchantInfo();
            // Running totals filled only by the non-refund item loop. TotalOrderPaidTax and
            // TotalOrderPaidDiscount collect what counts as already paid, TotalItemSplitAmount
            // sums split payments' paid amounts, and TotalTax and TotalDiscount end up as the
            // unpaid remainder. For refund sales all of them stay zero.
            double TotalDiscount = 0;
            double TotalTax = 0;
            double TotalItemSplitAmount = 0;
            double? TotalOrderPaidTax = 0;
            double? TotalOrderPaidDiscount = 0;

            // List becomes ResponseData.Items. lSplitItems receives one aggregated entry per
            // split-paid item that has at least one split row.
            var List = new List<Items>();
            List<SplitItems> lSplitItems = new List<SplitItems>();
            try
            {
                using (MobileApp_Entities objMobileEntities = new MobileApp_Entities())
                {
                    /* User Langauage*/
                    var objLoggedInMerchantDetails = objMobileEntities.usp_MultipleMobileMerchantIdByEmailId(cashSaleRequest.LoggedInUserName, cashSaleRequest.ParentUserId).FirstOrDefault();
                    // Without a merchant row, languageResource stays empty; the merchant's UserId
                    // and IsSubUser are still read further down.
                    if (!Equals(objLoggedInMerchantDetails, null))
                    {
                        languageResource = GetUserLanguage(Convert.ToInt32(objLoggedInMerchantDetails.UserId), Convert.ToBoolean(objLoggedInMerchantDetails.IsSubUser));
                    }
                    int invoiceId = 0;
                    // The receipt number is forced to a single space before the invoice query, so
                    // the stored procedure receives that value rather than anything the caller
                    // sent. It also means the receipt URL built at the end always takes the branch
                    // that appends an encoded receipt number.
                    cashSaleRequest.ReceiptNumber = " ";
                    var invoicelst = objMobileEntities.usp_GetMobileSalesDetailByInvoice(cashSaleRequest.InvoiceNumber, cashSaleRequest.TenderType, objLoggedInMerchantDetails.UserId, cashSaleRequest.ReceiptNumber).ToList();
                    // No invoice rows means the sale is not found: the failure response is
                    // returned straight away and nothing else is loaded. The using block still
                    // disposes the context.
                    if (invoicelst.Count == 0)
                    {
                        invoiceDetails.Status = GenericHandler.GetResourceValue("Failed", languageResource);
                        invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        invoiceDetails.Message = GenericHandler.GetResourceValue("SaleDetailNotFound", languageResource);
                        return invoiceDetails;
                    }
                    if (!Equals(invoicelst, null) && invoicelst.Count > 0)
                    {
                        // The first row's Id becomes invoiceId. This key drives the item rows and
                        // the per-item modifier, discount and tax lookups below, and the response
                        // header is built from this same first row.
                        invoiceId = invoicelst.FirstOrDefault().Id;
                    }
                    // The first row's tender type chooses how items are rebuilt. When it equals
                    // the name of MessageLog.Refund, ignoring case, items come from the refunded
                    // item set. Any other type reads the stored item rows for invoiceId and
                    // computes split-payment remainders.
                    string type = invoicelst.FirstOrDefault().TenderType.ToLower();
                    var achmsg = MessageLog.Refund;
                    if (type.Equals(achmsg.ToString().ToLower()))
                    {
                        var refundedItemId = invoicelst.FirstOrDefault().RefundedItemId;
                        // Refund items are read from usp_GetMobileItemList for the invoice's
                        // RefundedItemId. Amounts are rounded to two decimals by formatting and
                        // parsing back, so 3.456 becomes "3.46" and then 3.46. Modifiers,
                        // discounts and taxes are fetched once per item using invoiceId. Split
                        // fields, Label and ItemODAmount are not set on this path.
                        List = objMobileEntities.usp_GetMobileItemList(refundedItemId).Select(x => new Items
                        {
                            ItemId = x.ItemId,
                            ItemName = x.ItemName,
                            Amount = Convert.ToDouble(string.Format("{0:0.00}", x.Amount)),
                            FoodAmount = Convert.ToDouble(string.Format("{0:0.00}", x.FoodAmount)),
                            Quantity = Convert.ToInt32(x.Quantity),
                            ItemTaxAmount = Convert.ToDouble(string.Format("{0:0.00}", x.ItemTaxAmount)),
                            IsRefunded = x.IsRefunded,
                            IsInventoryItem = x.IsInventoryItem,
                            Category = x.Category == null ? string.Empty : x.Category,
                            LeftQuantityAfterRefund = x.LeftQuantityAfterRefund == null || x.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(x.LeftQuantityAfterRefund),
                            Discount = x.Discount == null ? 0 : x.Discount,
                            Modifiers = GetItemModifiers(x.ItemId, invoiceId),
                            ItemDiscounts = GetItemDiscount(x.ItemId, invoiceId),
                            ItemTax = GetItemTaxInvoice(x.ItemId, invoiceId),
                            PrintedItemQuantity = x.ItemPrintedQuantity == null || x.ItemPrintedQuantity == null ? 0 : x.ItemPrintedQuantity

                        }).ToList();
                    }
                    else
                    {
                        // Reads the stored item rows for the invoice. When there are none, List
                        // stays empty and TotalTax and TotalDiscount keep their zero starting
                        // values.
                        var lstItemsDetails = objMobileEntities.MobileItemsDetails.Where(x => x.InvoiceId == invoiceId).ToList();
                        if (lstItemsDetails != null && lstItemsDetails.Count > 0)
                        {
                            // Baselines taken over every item, whatever its refund or split state;
                            // null values are left out of each Sum. The paid amounts gathered in
                            // the loop are later subtracted from the tax and discount baselines to
                            // give the remaining figures.
                            double totalActualODTax = lstItemsDetails.Sum(x => x.ItemTaxAmount) ?? 0;
                            double totalActualODDiscount = lstItemsDetails.Sum(x => x.ItemODAmount) ?? 0;
                            double actualTotalAmount = lstItemsDetails.Sum(x => x.Amount) ?? 0;

                            foreach (MobileItemsDetails item in lstItemsDetails)
                            {
                                // Split-paid items look up their payment rows in
                                // MobileItemSplitDetails, matched on the item id alone.
                                if (item.IsSplitItemPayment)
                                {
                                    List<MobileItemSplitDetails> objItemPayment = objMobileEntities.MobileItemSplitDetails.Where(x => x.ItemID == item.ItemId).ToList();
                                    if (objItemPayment != null && objItemPayment.Count > 0)
                                    {
                                        // leftQuantity is the sum of PaidQuantity over the split
                                        // rows. For example, quantity 5 with rows paying 2 and 1
                                        // gives leftQuantity 3 and LeftQuantityAfterSplit 2. The
                                        // other sums give this item's paid amount, tax, discount
                                        // and item-level discount.
                                        int leftQuantity = objItemPayment.Sum(x => x.PaidQuantity) ?? 0;
                                        double paidAmount = objItemPayment.Sum(x => x.PaidAmount) ?? 0;
                                        double paidODTax = objItemPayment.Sum(x => x.PaidItemTaxAmount) ?? 0;
                                        double paidODDiscount = objItemPayment.Sum(x => x.PaidItemODAmount) ?? 0;
                                        double paidDiscount = objItemPayment.Sum(x => x.PaidDiscount) ?? 0;
                                        // Unlike the sums above, itemODAmount and itemTaxAmount
                                        // come from the first split row only. They feed
                                        // PaidODAmount and PaidTaxAmount on the aggregated split
                                        // entry.
                                        double? itemODAmount = objItemPayment.Select(x => x.PaidODAmount).FirstOrDefault();
                                        double? itemTaxAmount = objItemPayment.Select(x => x.PaidTaxAmount).FirstOrDefault();

                                        // This item's paid tax, discount and amount are added to
                                        // the order-wide totals that the response header reports.
                                        TotalOrderPaidTax = TotalOrderPaidTax + paidODTax;
                                        TotalOrderPaidDiscount = TotalOrderPaidDiscount + paidODDiscount;
                                        TotalItemSplitAmount = TotalItemSplitAmount + paidAmount;

                                        // In the full item entry, each remaining figure is the
                                        // stored amount minus what the split rows paid. For
                                        // example, item tax 1.50 with 0.90 paid gives
                                        // RemainingItemTaxAmount 0.60. A null stored amount gives
                                        // 0. PaidItemODAmount and PaidItemTaxAmount carry the
                                        // summed paid values.
                                        List.Add(new Items
                                        {
                                            ItemId = item.ItemId,
                                            ItemName = item.ItemName,
                                            Amount = item.Amount == null ? 0.00 : item.Amount,
                                            FoodAmount = item.Amount == null ? 0.00 : item.FoodAmount,
                                            Quantity = item.Quantity == null ? 0 : item.Quantity,
                                            ItemTaxAmount = item.ItemTaxAmount == null ? 0.00 : item.ItemTaxAmount,
                                            ItemODAmount = item.ItemODAmount == null ? 0.00 : item.ItemODAmount,
                                            IsRefunded = item.IsRefunded,
                                            LeftQuantityAfterRefund = item.LeftQuantityAfterRefund == null || item.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(item.LeftQuantityAfterRefund),
                                            IsInventoryItem = item.IsInventoryItem,
                                            Category = item.Category == null ? string.Empty : item.Category,
                                            Discount = item.Discount == null ? 0 : item.Discount,
                                            Modifiers = GetItemModifiers(item.ItemId, invoiceId),
                                            Label = item.Label == null ? string.Empty : item.Label,
                                            ItemDiscounts = GetItemDiscount(item.ItemId, invoiceId),
                                            ItemTax = GetItemTaxInvoice(item.ItemId, invoiceId),
                                            RemainingItemODAmount = (item.ItemODAmount != null ? item.ItemODAmount - paidODDiscount : 0),
                                            RemainingItemTaxAmount = (item.ItemTaxAmount != null ? item.ItemTaxAmount - paidODTax : 0),
                                            PrintedItemQuantity = item.ItemPrintedQuantity == null || item.ItemPrintedQuantity == null ? 0 : item.ItemPrintedQuantity,
                                            LeftQuantityAfterSplit = item.Quantity != null ? (item.Quantity - leftQuantity) ?? 0 : 0,
                                            IsSplitItemPayment = item.IsSplitItemPayment,
                                            PaidItemODAmount = paidODDiscount,
                                            PaidItemTaxAmount = paidODTax
                                        });

                                        // In the aggregated split entry, Quantity is the paid
                                        // quantity, ItemODAmount and ItemTaxAmount are the paid
                                        // sums, and Discount is the paid discount. Modifiers,
                                        // discounts and taxes come from the split-specific
                                        // helpers, which reuse this context.
                                        lSplitItems.Add(new SplitItems
                                        {
                                            ItemID = item.ItemId,
                                            ItemName = item.ItemName,
                                            Amount = item.Amount == null ? 0.00 : item.Amount,
                                            FoodAmount = item.Amount == null ? 0.00 : item.FoodAmount,
                                            Quantity = leftQuantity,
                                            ItemODAmount = paidODDiscount,
                                            ItemTaxAmount = paidODTax,
                                            RemainingItemODAmount = item.ItemODAmount != null ? (item.ItemODAmount - paidODDiscount) ?? 0 : 0,
                                            RemainingItemTaxAmount = item.ItemTaxAmount != null ? (item.ItemTaxAmount - paidODTax) ?? 0 : 0,
                                            IsRefunded = item.IsRefunded,
                                            IsInventoryItem = item.IsInventoryItem,
                                            Category = (item.Category == null ? string.Empty : item.Category),
                                            LeftQuantityAfterRefund = item.LeftQuantityAfterRefund == null || item.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(item.LeftQuantityAfterRefund),
                                            Discount = paidDiscount,
                                            Modifiers = GetSplitItemModifiers(item.ItemId, invoiceId, objMobileEntities),
                                            ItemDiscounts = GetSplitItemDiscount(item.ItemId, invoiceId, objMobileEntities),
                                            ItemTax = GetSplitItemTaxInvoice(item.ItemId, invoiceId, objMobileEntities),
                                            LeftQuantityAfterSplit = item.Quantity != null ? (item.Quantity - leftQuantity) ?? 0 : 0,
                                            PaidODAmount = itemODAmount,
                                            PaidTaxAmount = itemTaxAmount
                                        });
                                    }
                                    else
                                    {
                                        // The split flag is set but no split rows exist, so the
                                        // item is reported as wholly unpaid. Its remaining tax and
                                        // discount equal the stored amounts, and
                                        // LeftQuantityAfterSplit equals the full quantity.
                                        List.Add(new Items
                                        {
                                            ItemId = item.ItemId,
                                            ItemName = item.ItemName,
                                            Amount = item.Amount == null ? 0.00 : item.Amount,
                                            FoodAmount = item.Amount == null ? 0.00 : item.FoodAmount,
                                            Quantity = item.Quantity == null ? 0 : item.Quantity,
                                            ItemTaxAmount = item.ItemTaxAmount == null ? 0.00 : item.ItemTaxAmount,
                                            ItemODAmount = item.ItemODAmount == null ? 0.00 : item.ItemODAmount,
                                            IsRefunded = item.IsRefunded,
                                            LeftQuantityAfterRefund = item.LeftQuantityAfterRefund == null || item.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(item.LeftQuantityAfterRefund),
                                            IsInventoryItem = item.IsInventoryItem,
                                            Label = item.Label == null ? string.Empty : item.Label,
                                            Category = item.Category == null ? string.Empty : item.Category,
                                            Discount = item.Discount == null ? 0 : item.Discount,
                                            Modifiers = GetItemModifiers(item.ItemId, invoiceId),
                                            ItemDiscounts = GetItemDiscount(item.ItemId, invoiceId),
                                            ItemTax = GetItemTaxInvoice(item.ItemId, invoiceId),
                                            RemainingItemODAmount = (item.ItemODAmount == null ? 0.00 : item.ItemODAmount),
                                            PrintedItemQuantity = item.ItemPrintedQuantity == null || item.ItemPrintedQuantity == null ? 0 : item.ItemPrintedQuantity,
                                            RemainingItemTaxAmount = (item.ItemTaxAmount == null ? 0.00 : item.ItemTaxAmount),
                                            LeftQuantityAfterSplit = item.Quantity == null ? 0 : (item.Quantity) ?? 0,
                                            IsSplitItemPayment = item.IsSplitItemPayment,
                                        });
                                        // Skip(List.Count - 1) looks only at the entry just added.
                                        // Entries that are refunded or marked as split payments
                                        // are filtered out, and those contribute nothing to the
                                        // paid totals.
                                        TotalOrderPaidTax = TotalOrderPaidTax + Convert.ToDouble(List.Skip(List.Count - 1).Where(x => !x.IsRefunded && !x.IsSplitItemPayment).Sum(x => x.ItemTaxAmount));
                                        TotalOrderPaidDiscount = TotalOrderPaidDiscount + Convert.ToDouble(List.Skip(List.Count - 1).Where(x => !x.IsRefunded && !x.IsSplitItemPayment).Sum(x => x.ItemODAmount));
                                    }
                                }
                                else
                                {
                                    List.Add(new Items
                                    {
                                        ItemId = item.ItemId,
                                        ItemName = item.ItemName,
                                        Amount = item.Amount == null ? 0.00 : item.Amount,
                                        FoodAmount = item.Amount == null ? 0.00 : item.FoodAmount,
                                        Quantity = item.Quantity == null ? 0 : item.Quantity,
                                        ItemTaxAmount = item.ItemTaxAmount == null ? 0.00 : item.ItemTaxAmount,
                                        ItemODAmount = item.ItemODAmount == null ? 0.00 : item.ItemODAmount,
                                        IsRefunded = item.IsRefunded,
                                        LeftQuantityAfterRefund = item.LeftQuantityAfterRefund == null || item.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(item.LeftQuantityAfterRefund),
                                        IsInventoryItem = item.IsInventoryItem,
                                        Label = item.Label == null ? string.Empty : item.Label,
                                        Category = item.Category == null ? string.Empty : item.Category,
                                        Discount = item.Discount == null ? 0 : item.Discount,
                                        Modifiers = GetItemModifiers(item.ItemId, invoiceId),
                                        ItemDiscounts = GetItemDiscount(item.ItemId, invoiceId),
                                        PrintedItemQuantity = item.ItemPrintedQuantity,
                                        ItemTax = GetItemTaxInvoice(item.ItemId, invoiceId),
                                        RemainingItemODAmount = (item.ItemODAmount == null ? 0.00 : item.ItemODAmount),
                                        RemainingItemTaxAmount = (item.ItemTaxAmount == null ? 0.00 : item.ItemTaxAmount),
                                        LeftQuantityAfterSplit = item.Quantity == null ? 0 : (item.Quantity) ?? 0,
                                        IsSplitItemPayment = item.IsSplitItemPayment,
                                    });
                                    // A plain item that is not refunded counts its full
                                    // ItemTaxAmount and ItemODAmount as already paid; a refunded
                                    // one adds nothing. For example, a non-refunded item with 0.80
                                    // tax raises TotalOrderPaidTax by 0.80.
                                    TotalOrderPaidTax = TotalOrderPaidTax + Convert.ToDouble(List.Skip(List.Count - 1).Where(x => !x.IsRefunded && !x.IsSplitItemPayment).Sum(x => x.ItemTaxAmount));
                                    TotalOrderPaidDiscount = TotalOrderPaidDiscount + Convert.ToDouble(List.Skip(List.Count - 1).Where(x => !x.IsRefunded && !x.IsSplitItemPayment).Sum(x => x.ItemODAmount));
                                }
                            }
                            // The remainder is the all-item baseline minus what was counted as
                            // paid; the expression parses as (a - b) ?? 0. Trace: a plain item
                            // with 0.80 tax and a split item with 1.50 tax, 0.90 of it paid, give
                            // a baseline of 2.30 and paid tax of 1.70. TotalTax is then 0.60.
                            TotalTax = totalActualODTax - TotalOrderPaidTax ?? 0;
                            TotalDiscount = totalActualODDiscount - TotalOrderPaidDiscount ?? 0;
                        }
                    }

                    // Merchant details for the logged-in user supply MerchantTimeZone for every
                    // displayed date and AutoHostTime for the auto-close time. They must be loaded
                    // before the header projection and the payment loop that read them.
                    int invoicemerchantUserId = objLoggedInMerchantDetails.UserId ?? 0;
                    objMerchantInfo = GetMerchantDetails(invoicemerchantUserId, objLoggedInMerchantDetails.IsSubUser ?? false);

                    if (invoicelst != null)
                    {
                        // The header comes from the first invoice row. Amounts are rounded to two
                        // decimals, CardNumber keeps only the last four characters, and
                        // ACCOUNT_NUMBER is filled only when the tender type equals
                        // MobileAppStaticValue.ach. The remaining and paid tax, discount and
                        // subtotal come from the item-loop totals. OpenOrderID is the row Id as
                        // text.
                        invoiceDetails.ResponseData = invoicelst.Select(x => new CashReceiptResponseData
                        {
                            TotalAmount = Convert.ToDouble(string.Format("{0:0.00}", x.TotalAmount)),
                            ActualTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", x.ActualTotalAmount)),
                            IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(x.IssueDate), objMerchantInfo.MerchantTimeZone).ToString(),
                            InvoiceNumber = x.InvoiceNumber == null ? string.Empty : x.InvoiceNumber,
                            SubTotalAmount = Convert.ToDouble(string.Format("{0:0.00}", x.SubTotalAmount)),
                            TaxAmount = Convert.ToDouble(string.Format("{0:0.00}", x.TaxAmount)),
                            TaxPercentage = Convert.ToDouble(string.Format("{0:0.00}", x.TaxPercentage)),
                            PaymentStatus = (x.PaymentStatus ?? "").ToUpper(),
                            MerchantId = x.MerchantId == null ? string.Empty : x.MerchantId,
                            Id = x.Id,
                            UserId = Convert.ToInt32(x.UserId),
                            CompanyName = x.CompanyName == null ? string.Empty : x.CompanyName,
                            CustomerEmailId = x.CustomerEmailId == null ? string.Empty : x.CustomerEmailId,
                            CustomerFirstName = x.CustomerFirstName == null ? string.Empty : x.CustomerFirstName,
                            CustomerLastName = x.CustomerLastName == null ? string.Empty : x.CustomerLastName,
                            ReceiptNumber = x.RecieptNumber == null ? string.Empty : x.RecieptNumber,
                            SendVia = x.SendVia == null ? string.Empty : x.SendVia,
                            PaymentMode = x.PaymentMode == null ? string.Empty : x.PaymentMode,
                            M_Language = x.M_Language == null ? string.Empty : x.M_Language,
                            CountryCode = x.CountryCode == null ? string.Empty : x.CountryCode,
                            TipAmount = Convert.ToDouble(string.Format("{0:0.00}", x.TipAmount)),
                            TenderType = x.TenderType == null ? string.Empty : x.TenderType,
                            DueDate = x.DueDate.ToString(),
                            Latitude = x.Latitude == null ? string.Empty : x.Latitude,
                            Longitude = x.Longitude == null ? string.Empty : x.Longitude,
                            CardNumber = string.IsNullOrEmpty(x.CardNumber) == true ? string.Empty : x.CardNumber.Substring(x.CardNumber.Length - 4, 4),
                            AmountChanges = Convert.ToDouble(string.Format("{0:0.00}", x.AmountChanges)),
                            AmountTender = Convert.ToDouble(string.Format("{0:0.00}", x.AmountTender)),
                            Reason = x.Reason == null ? string.Empty : x.Reason,
                            IsRefundable = x.IsRefundable,
                            ACCOUNT_NUMBER = x.TenderType.ToLower().Equals(MobileAppStaticValue.ach) ? (string.IsNullOrEmpty(x.CardNumber) == true ? string.Empty : x.CardNumber.Substring(x.CardNumber.Length - 4, 4)) : string.Empty,
                            IsRefundedTip = x.IsRefundedTip,
                            IsSubUser = x.IsSubUser,
                            Discount = Convert.ToDouble(string.Format("{0:0.00}", x.Discount)),
                            PaidAmount = Convert.ToDouble(x.PaidAmount),
                            TotalAmountPaid = Convert.ToBoolean(x.TotalAmountPaid),
                            ImagePath = !string.IsNullOrEmpty(x.ImagePath) ? bucketPath + x.InvoiceNumber + subDirectory + "/" + x.ImagePath : string.Empty,
                            IsSpanishLanguage = x.IsSpanishLanguage,
                            IsSplitPayment = Convert.ToBoolean(x.IsSplitPayment),
                            TransactionId = x.TransactionId == null ? string.Empty : x.TransactionId,

                            RemainingTaxAmount = TotalTax,
                            RemainingDiscount = TotalDiscount,

                            PaidODAmount = TotalOrderPaidDiscount ?? 0,
                            PaidTaxAmount = TotalOrderPaidTax ?? 0,
                            PaidSubtotalAmount = TotalItemSplitAmount,
                            OpenOrderID = Convert.ToString(x.Id)

                        }).
                        FirstOrDefault();
                        // The lists and merchant info are attached after the projection, because
                        // the projection is what creates ResponseData.
                        invoiceDetails.ResponseData.Items = List;

                        invoiceDetails.ResponseData.SplitItems = lSplitItems;

                        invoiceDetails.ResponseData.MerchantInfo = objMerchantInfo;
                    }
                    //Get Transaction details
                    transactionResponseModel = GetTransactionDetail(invoiceDetails.ResponseData.InvoiceNumber, true);

                    if (transactionResponseModel != null)
                    {
                        invoiceDetails.ResponseData.TransactionResponseModel = transactionResponseModel;
                    }

                    // Gets the newest gift card sale recorded for this invoice number, chosen by
                    // the highest ID.
                    var giftCardSaleDetail = objMobileEntities.GiftCardSaleDetails.Where(x => x.InvoiceNumber == invoiceDetails.ResponseData.InvoiceNumber).OrderByDescending(x => x.ID).FirstOrDefault();

                    if (giftCardSaleDetail != null)
                    {
                        string maskedGCardnumber = string.Empty;
                        // Masking keeps the first six and last four characters and fills the
                        // middle with 'X'. A 16-character number becomes six characters, six X's
                        // and four characters; a 19-character number gets nine X's. A value
                        // shorter than ten characters makes Substring or the string constructor
                        // throw, which ends in the failure response.
                        string firstSixNumber = giftCardSaleDetail.GiftCardNumber.Substring(0, 6);
                        string last4DigitNumber = giftCardSaleDetail.GiftCardNumber.Substring(giftCardSaleDetail.GiftCardNumber.Length - 4, 4);
                        string middleMaskedNumber = new string('X', giftCardSaleDetail.GiftCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                        maskedGCardnumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                        GiftCardSaleDetailsResponse objGiftCardSaleDetails = new GiftCardSaleDetailsResponse
                        {
                            InvoiceNumber = giftCardSaleDetail.InvoiceNumber,
                            Amount = giftCardSaleDetail.Amount,
                            CreatedDateTime = Convert.ToString(giftCardSaleDetail.CreatedDateTime),
                            Type = giftCardSaleDetail.Type,
                            UserID = giftCardSaleDetail.UserID,
                            GiftCardNumber = maskedGCardnumber,
                            TransactionId = giftCardSaleDetail.TransactionId,

                            ID = giftCardSaleDetail.ID
                        };
                        if (objGiftCardSaleDetails != null)
                        {
                            invoiceDetails.ResponseData.GiftCardSaleDetails = objGiftCardSaleDetails;
                        }
                    }

                    // Order-level discounts are keyed by the invoice Id. The list is always
                    // assigned, even when empty, so the Discount sum below always has a list to
                    // work on.
                    var orderDiscounts = objMobileEntities.MobileOrderDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).Select(x => new OrderDiscount
                    {
                        ID = x.ID,
                        Discount = x.Discount,
                        Price = x.Price,
                        Amount = x.amount,
                        DollarOrPercent = x.dollarOrPercent,
                        InvoiceId = x.InvoiceId,
                        CustomDiscount = x.CustomDiscount,
                    }).ToList();
                    invoiceDetails.ResponseData.OrderDiscounts = orderDiscounts;

                    // Split order discounts are assigned only when at least one exists; otherwise
                    // SplitOrderDiscounts keeps the model's default. CustomDiscount is always set
                    // to false here.
                    var splitOrderDiscount = objMobileEntities.MobileSplitOrderDiscount.Where(x => x.InvoiceId == invoiceDetails.ResponseData.Id).ToList();
                    if (splitOrderDiscount != null && splitOrderDiscount.Count > 0)
                    {
                        invoiceDetails.ResponseData.SplitOrderDiscounts = splitOrderDiscount.Select(x => new SplitOrderDiscount
                        {
                            Discount = x.Discount,
                            Price = x.Price,
                            InvoiceId = x.InvoiceId,
                            Amount = x.amount,
                            DollarOrPercent = x.dollarOrPercent,
                            ItemId = (x.ItemID ?? 0),
                            CustomDiscount = false,
                            SplitId = (x.SplitID ?? 0),
                        }).ToList();
                    }

                    // A tender type of "open", in any case, marks the sale as a draft.
                    if (invoiceDetails.ResponseData.TenderType != null && invoiceDetails.ResponseData.TenderType.ToLower().Equals("open"))
                    {
                        invoiceDetails.ResponseData.IsDraft = true;
                    }
                    // Replaces the projected Discount with the sum of the order discounts' Price
                    // values. With no order discounts the result is 0.
                    invoiceDetails.ResponseData.Discount = Convert.ToDouble(invoiceDetails.ResponseData.OrderDiscounts.Sum(x => x.Price));
                    // Base URL for per-payment receipt links. Each payment's ReceiptURL is this
                    // value followed by the Base64 form of its receipt number.
                    var ReceiptURLText = System.Configuration.ConfigurationManager.AppSettings["MobileReciptURL"];
                    string ReceiptNumber = string.Empty;
                    // Each payment row from USP_GetPaymentDetails becomes one PaymentDetail, in
                    // the order the procedure returns them.
                    var details = objMobileEntities.USP_GetPaymentDetails(invoiceDetails.ResponseData.InvoiceNumber).ToList();
                    var lstPaymentdetails = new List<PaymentDetail>();
                    if (details != null)
                    {
                        // Time zone in which the auto-close time of each payment is worked out.
                        string autoHostTimeZone = System.Configuration.ConfigurationManager.AppSettings["AutoHostTimeZone"];
                        foreach (var item in details)
                        {
                            // The encoded receipt number is reset to empty for rows without one,
                            // so a value left over from an earlier row never reaches this row's
                            // URL.
                            if (item.MPDReceiptNumber != null)
                            {
                                //Encode it to Base64String
                                ReceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(item.MPDReceiptNumber));
                            }
                            else
                            {
                                ReceiptNumber = string.Empty;
                            }
                            var paymentDetails = new PaymentDetail();
                            paymentDetails.IsTipAdjusted = item.MPDIsTipAdjusted;
                            paymentDetails.OrderNumber = item.MPDOrderNumber;
                            // Tender type "mrdc" is shown as "Check". The later refund, invoice
                            // and ach checks run on PaymentDetail.TenderType, so they see this
                            // rewritten value.
                            paymentDetails.TenderType = (item.MPDTenderType.ToLower() == "mrdc" ? "Check" : item.MPDTenderType);
                            paymentDetails.AchStatus = item.ATIAchStatus == null ? string.Empty : item.ATIAchStatus;
                            paymentDetails.Reasonmsg = item.ATIReasonMsg == null ? string.Empty : item.ATIReasonMsg;
                            paymentDetails.ACH_Status = item.ACH_STATUS == null ? string.Empty : item.ACH_STATUS;
                            paymentDetails.StatusCode = item.ATIStatusCode == null ? string.Empty : item.ATIStatusCode;
                            paymentDetails.PaidAmount = item.MPDPaidAmount;
                            paymentDetails.TipAmount = item.TipAmount;
                            paymentDetails.Type = item.Type;
                            // CreatedDate is shown in the merchant's own time zone.
                            paymentDetails.CreatedDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(item.MPDCreatedDate), objMerchantInfo.MerchantTimeZone).ToString();
                            // The created time, or the current UTC time when it is missing, is
                            // moved into the auto-host zone and cut to its calendar date. That
                            // date plus the merchant's AutoHostTime text, for example 23:00, is
                            // parsed and converted back to UTC. A payment made late in the day in
                            // UTC may therefore close on the next local day.
                            var mpdCreatedDateLocTime = GenericHandler.ConvertTimeZone(item.MPDCreatedDate ?? DateTime.UtcNow, autoHostTimeZone).Date;
                            var autoCloseDateTime = Convert.ToDateTime(mpdCreatedDateLocTime.ToString("MM/dd/yyyy") + " " + objMerchantInfo.AutoHostTime);
                            paymentDetails.AutoCloseDateTime = GenericHandler.ConvertTimeToUTC(autoCloseDateTime, autoHostTimeZone).ToString();
                            // Account and routing numbers are decrypted and then masked by
                            // MaskBankNumber; a null column gives an empty string.
                            paymentDetails.AccNum = item.ACHAccNum == null ? string.Empty : MaskBankNumber(EncryptManager.Decrypt(item.ACHAccNum));
                            paymentDetails.RoutingNumber = item.ACHRoutingNumber == null ? string.Empty : MaskBankNumber(EncryptManager.Decrypt(item.ACHRoutingNumber));
                            // Gives the days left as a string: the dispute date's calendar date
                            // minus today's local date. Both values are at midnight, so the result
                            // is a whole number. A date three days ahead gives "3", and a past
                            // date gives a negative number.
                            if (item.leftDisputedDays != null)
                            {
                                var dat1 = item.leftDisputedDays.Value.Date;
                                var dat2 = System.DateTime.Now.Date;
                                var timeDiff = item.leftDisputedDays.Value.Date - System.DateTime.Now.Date;
                                var resultingday = timeDiff.TotalDays.ToString();
                                paymentDetails.leftDisputedDays = resultingday;
                            }
                            // ControlNoSymbol is set when a gift card control number is present; a
                            // positive IVULotoID sets it as well, just below.
                            paymentDetails.Controlnumber = item.GCControlnumber == null ? string.Empty : item.GCControlnumber;
                            if (!string.IsNullOrEmpty(paymentDetails.Controlnumber))
                            {
                                paymentDetails.ControlNoSymbol = MobileAppStaticValue.ControlSymbolName;
                            }
                            //Manual CD
                            paymentDetails.AmountChanges = Convert.ToDouble(item.IDSAmountChanges);
                            paymentDetails.AmountTender = Convert.ToDouble(item.IDSAmountTender);

                            paymentDetails.AID = item.TIAID == null ? string.Empty : item.TIAID;
                            paymentDetails.AuthCode = item.TIAuthCode == null ? string.Empty : item.TIAuthCode;
                            paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                            if (paymentDetails.IVULotoID > 0)
                            {
                                paymentDetails.ControlNoSymbol = MobileAppStaticValue.ControlSymbolName;
                            }
                            // The raw receipt number is returned next to the URL, which carries
                            // the encoded form.
                            paymentDetails.ReceiptNumber = item.MPDReceiptNumber;
                            paymentDetails.ReceiptURL = ReceiptURLText + ReceiptNumber;
                            paymentDetails.PaymentMode = item.PaymentMode;
                            paymentDetails.PaymentStatus = item.PaymentStatus;
                            paymentDetails.OrderDiscount = item.OrderDiscount;
                            paymentDetails.OrderType = item.OrderType;
                            paymentDetails.TaxAmount = item.TaxAmount;
                            paymentDetails.ItemIds = item.ItemIds;
                            paymentDetails.SplitItemIds = item.SplitItemIds;
                            paymentDetails.IsRefundedByAmount = item.IsRefundedByAmount;
                            paymentDetails.TypeOfRecord = item.RecordType == null ? string.Empty : item.RecordType;

                            //Info for Emv Payment
                            if (item.MPDTenderType.ToLower().Equals("emv"))
                            {
                                // EMV payments take the card fields from the transaction columns,
                                // use TransactionID as the ID and carry the PIN and debit flags.
                                // The stored full card number is decrypted and only its masked
                                // six, X and four form is returned.
                                paymentDetails.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                paymentDetails.ActualCardType = item.TICardType;
                                paymentDetails.CardIssuer = item.TICardIssuer;
                                paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                paymentDetails.PinFlag = (item.TIPinFlag ?? 0);
                                paymentDetails.IsPinlessDebit = item.TI_IsPinlessDebit;
                                paymentDetails.IsSignatureDebit = item.TI_IsSignatureDebit;
                                string originalCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                string maskeoriginalCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(originalCardNumber))
                                {
                                    string firstSixNumber = originalCardNumber.Substring(0, 6);
                                    string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                    string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                    maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                    paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("mrdc"))
                            {
                                // For mrdc payments MrdcId serves as both SystemTrace and ID, and
                                // no masked card number is produced.
                                paymentDetails.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.MrdcId);
                                paymentDetails.ActualCardType = item.TICardType;
                                paymentDetails.CardIssuer = item.TICardIssuer;
                                paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                paymentDetails.ID = Convert.ToInt32(item.MrdcId);
                            }
                            //Info for Card Payment
                            else if (item.MPDTenderType.ToLower().Equals("ecom"))
                            {
                                // For ecom payments TenderType is replaced by the transaction
                                // type, and "creditsale", in any case, becomes "Card". Other
                                // transaction types pass through unchanged, and the second pass
                                // over payments compares against these values.
                                paymentDetails.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                paymentDetails.ActualCardType = item.TICardType;
                                paymentDetails.CardIssuer = item.TICardIssuer;
                                paymentDetails.TenderType = item.TITransactionType;
                                paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                paymentDetails.TenderType = (paymentDetails.TenderType.ToLower() == "creditsale") ? "Card" : item.TITransactionType;
                                paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                string originalCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                string maskeoriginalCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(originalCardNumber))
                                {
                                    string firstSixNumber = originalCardNumber.Substring(0, 6);
                                    string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                    string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                    maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                    paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                }
                            }
                            //Info for Redeem Payment
                            else if (item.MPDTenderType.ToLower().Equals("redeem"))
                            {
                                // Redeem payments use the gift card number as stored, without
                                // decryption, and mask it the same six, X and four way. The gift
                                // card transaction id is the ID.
                                paymentDetails.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                paymentDetails.ID = Convert.ToInt32(item.GTTransactionId);
                                string originalCardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                string maskedCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(originalCardNumber))
                                {
                                    string firstSixNumber = originalCardNumber.Substring(0, 6);
                                    string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                    string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                    maskedCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                    paymentDetails.MaskedCardNumber = maskedCardNumber;
                                }
                            }
                            //Info for GiftCard Payment
                            else if (item.MPDTenderType.ToLower().Equals("giftcard"))
                            {
                                // Gift card payments are filled exactly as redeem payments are:
                                // raw card number, masked form, gift card trace and transaction
                                // id.
                                paymentDetails.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                paymentDetails.ID = Convert.ToInt32(item.GTTransactionId);
                                string originalCardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                string maskeoriginalCardNumber = string.Empty;
                                if (!string.IsNullOrEmpty(originalCardNumber))
                                {
                                    string firstSixNumber = originalCardNumber.Substring(0, 6);
                                    string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                    string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                    maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                    paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("refund"))
                            {
                                // Refund rows are filled according to the PaymentMode of the
                                // original payment. Cash refunds get only the trace, Loto id and
                                // transaction id. Card or EMV refunds mirror the EMV fields. Gift
                                // card refunds mirror the gift card fields, and ACH refunds carry
                                // the bank fields.
                                if (item.PaymentMode.ToLower().Equals("cash"))
                                {
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                }
                                else if (item.PaymentMode.ToLower().Equals("emv") || item.PaymentMode.ToLower().Equals("card"))
                                {
                                    paymentDetails.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    paymentDetails.ActualCardType = item.TICardType;
                                    paymentDetails.CardIssuer = item.TICardIssuer;
                                    paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                    paymentDetails.PinFlag = (item.TIPinFlag ?? 0);
                                    paymentDetails.IsPinlessDebit = item.TI_IsPinlessDebit;
                                    paymentDetails.IsSignatureDebit = item.TI_IsSignatureDebit;
                                    string originalCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                    string maskeoriginalCardNumber = string.Empty;
                                    if (!string.IsNullOrEmpty(originalCardNumber))
                                    {
                                        string firstSixNumber = originalCardNumber.Substring(0, 6);
                                        string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                        string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                        maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                        paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                    }
                                }
                                else if (item.PaymentMode.ToLower().Equals("giftcard"))
                                {
                                    paymentDetails.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                    paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    paymentDetails.ID = Convert.ToInt32(item.GTTransactionId);
                                    string originalCardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                    string maskeoriginalCardNumber = string.Empty;
                                    if (!string.IsNullOrEmpty(originalCardNumber))
                                    {
                                        string firstSixNumber = originalCardNumber.Substring(0, 6);
                                        string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                        string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                        maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                        paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                    }
                                }
                                else if (item.PaymentMode.ToLower().Equals("ach"))
                                {
                                    // ACH refunds decrypt and mask the bank numbers again,
                                    // overwriting the values set earlier. AchId is used as the ID,
                                    // and ATIRequestId as the trace.
                                    paymentDetails.AccNum = MaskBankNumber(EncryptManager.Decrypt(item.ACHAccNum));
                                    paymentDetails.RoutingNumber = MaskBankNumber(EncryptManager.Decrypt(item.ACHRoutingNumber));
                                    paymentDetails.ReferenceNumber = item.ACHReferenceNumber;
                                    paymentDetails.AccountType = item.ACHAccountType;
                                    paymentDetails.TransactionNumber = item.ACHTransactionNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.ATIRequestId);
                                    paymentDetails.AchId = item.AchId ?? 0;
                                    paymentDetails.ID = item.AchId ?? 0;
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("cash"))
                            {
                                // Cash payments carry only the system trace.
                                paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                            }
                            else if (item.MPDTenderType.ToLower().Equals("invoice"))
                            {
                                if (item.PaymentMode.ToLower().Equals("check") || item.PaymentMode.ToLower().Equals("ach"))
                                {
                                    // Invoice payments made by check or ACH carry the masked bank
                                    // numbers and ACH references, with TransactionID as the ID.
                                    paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                    paymentDetails.AccNum = MaskBankNumber(EncryptManager.Decrypt(item.ACHAccNum));
                                    paymentDetails.RoutingNumber = MaskBankNumber(EncryptManager.Decrypt(item.ACHRoutingNumber));
                                    paymentDetails.ReferenceNumber = item.ACHReferenceNumber;
                                    paymentDetails.AccountType = item.ACHAccountType;
                                    paymentDetails.TransactionNumber = item.ACHTransactionNumber;
                                    paymentDetails.AchId = item.AchId ?? 0;
                                }
                                else if (item.PaymentMode.ToLower().Equals("debit") || item.PaymentMode.ToLower().Equals("credit") || item.PaymentMode.ToLower().Equals("debitcard") || item.PaymentMode.ToLower().Equals("creditcard") || item.PaymentMode.ToLower().Equals("applepay") || item.PaymentMode.ToLower().Equals("googlepay"))
                                {
                                    // All six card-like modes, including Apple Pay and Google Pay,
                                    // are reported with PaymentMode "emv" and the same masked card
                                    // fields as EMV payments.
                                    paymentDetails.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    paymentDetails.ActualCardType = item.TICardType;
                                    paymentDetails.CardIssuer = item.TICardIssuer;
                                    paymentDetails.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    paymentDetails.ID = Convert.ToInt32(item.TransactionID);
                                    paymentDetails.PaymentMode = "emv";
                                    paymentDetails.AcquirerRefData = item.TIAcquirerRefData;
                                    paymentDetails.PinFlag = (item.TIPinFlag ?? 0);
                                    paymentDetails.IsPinlessDebit = item.TI_IsPinlessDebit;
                                    paymentDetails.IsSignatureDebit = item.TI_IsSignatureDebit;
                                    string originalCardNumber = item.TIFullCardNumber == null ? string.Empty : EncryptManager.Decrypt(item.TIFullCardNumber);
                                    string maskeoriginalCardNumber = string.Empty;
                                    if (!string.IsNullOrEmpty(originalCardNumber))
                                    {
                                        string firstSixNumber = originalCardNumber.Substring(0, 6);
                                        string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                        string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                        maskeoriginalCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                        paymentDetails.MaskedCardNumber = maskeoriginalCardNumber;
                                    }
                                }
                                else if (item.PaymentMode.ToLower().Equals("paysecure"))
                                {
                                    // Paysecure invoice payments reuse the header's CardNumber,
                                    // which holds only the last four characters, and take their
                                    // trace, card type, issuer and Loto id from the PSR columns.
                                    paymentDetails.CardNumber = invoiceDetails.ResponseData.CardNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.PSRSystemTrace);
                                    paymentDetails.ActualCardType = item.PSRCardType;
                                    paymentDetails.CardIssuer = item.PSRCardIssuer;
                                    paymentDetails.IVULotoID = Convert.ToInt32(item.PSRIVULotoID);
                                }
                                else if (item.PaymentMode.ToLower().Equals("giftcard"))
                                {
                                    // Gift card invoice payments are reported with PaymentMode
                                    // "redeem". Controlnumber is overwritten with the raw column,
                                    // which can be null here, unlike the empty-string default set
                                    // earlier.
                                    paymentDetails.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                    paymentDetails.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                    paymentDetails.Controlnumber = item.GCControlnumber;
                                    paymentDetails.PaymentMode = "redeem";
                                    paymentDetails.ID = Convert.ToInt32(item.GTTransactionId);
                                    string originalCardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                    string maskedCardNumber = string.Empty;
                                    if (!string.IsNullOrEmpty(originalCardNumber))
                                    {
                                        string firstSixNumber = originalCardNumber.Substring(0, 6);
                                        string last4DigitNumber = originalCardNumber.Substring(originalCardNumber.Length - 4, 4);
                                        string middleMaskedNumber = new string('X', originalCardNumber.Length - firstSixNumber.Length - last4DigitNumber.Length);
                                        maskedCardNumber = firstSixNumber + middleMaskedNumber + last4DigitNumber;
                                        paymentDetails.MaskedCardNumber = maskedCardNumber;
                                    }
                                }
                            }
                            else if (item.MPDTenderType.ToLower().Equals("ach"))
                            {
                                // ACH tender rows carry the same bank details as ACH refunds, with
                                // AchId as both AchId and ID.
                                paymentDetails.AccNum = MaskBankNumber(EncryptManager.Decrypt(item.ACHAccNum));
                                paymentDetails.RoutingNumber = MaskBankNumber(EncryptManager.Decrypt(item.ACHRoutingNumber));
                                paymentDetails.ReferenceNumber = item.ACHReferenceNumber;
                                paymentDetails.AccountType = item.ACHAccountType;
                                paymentDetails.TransactionNumber = item.ACHTransactionNumber;
                                paymentDetails.SystemTrace = Convert.ToInt32(item.ATIRequestId);
                                paymentDetails.AchId = item.AchId ?? 0;
                                paymentDetails.ID = item.AchId ?? 0;

                            }
                            else
                            {
                                // Any other tender type carries no card number.
                                paymentDetails.CardNumber = string.Empty;
                            }
                            lstPaymentdetails.Add(paymentDetails);
                        }
                    }
                    invoiceDetails.ResponseData.PaymentDetails = lstPaymentdetails;
                    if (invoiceDetails.ResponseData.PaymentDetails != null)
                    {
                        foreach (var paymentDetails in invoiceDetails.ResponseData.PaymentDetails)
                        {
                            // Refund rows move PaidAmount into RefundAmount and zero it. This
                            // keeps refunds out of the paid total worked out below, and
                            // RefundPaymentMode records how the refund was paid out.
                            if (paymentDetails.TenderType.ToLower().Equals("refund"))
                            {
                                paymentDetails.RefundAmount = paymentDetails.PaidAmount;
                                paymentDetails.PaidAmount = 0.00m;
                                paymentDetails.RefundPaymentMode = paymentDetails.PaymentMode;
                            }
                            else if (paymentDetails.TenderType.ToLower().Equals("invoice"))
                            {
                                // An invoice payment replaces the header TotalAmount with its own
                                // PaidAmount; when there are several, the last one processed wins.
                                invoiceDetails.ResponseData.TotalAmount = Convert.ToDouble(paymentDetails.PaidAmount);
                            }
                            else
                            {
                                // Every other row gets a RefundAmount of zero, and ACH rows have
                                // their PaymentMode normalised to "ACH".
                                paymentDetails.RefundAmount = 0.00m;
                                if (paymentDetails.TenderType.ToLower().Equals("ach"))
                                {
                                    paymentDetails.PaymentMode = "ACH";
                                }
                            }
                            // Per-payment accumulators, set on the payment only when it lists
                            // split items.
                            double? PaidItemOD = 0.00;
                            double? PaidItemTax = 0.00;
                            double? PaidSubTotal = 0.00;
                            if (paymentDetails.SplitItemIds != null && !string.IsNullOrEmpty(paymentDetails.SplitItemIds))
                            {
                                char rowSplitter = ',';
                                // SplitItemIds is a comma-separated list of split ids, so "12,15"
                                // leads to two lookups. An entry that fails to parse leaves splID
                                // at 0 and is looked up as 0.
                                string[] arrItemID = paymentDetails.SplitItemIds.Split(rowSplitter);
                                if (arrItemID.Length > 0)
                                {
                                    List<SplitItems> lSplitItemsList = new List<SplitItems>();
                                    for (int item = 0; item < arrItemID.Length; item++)
                                    {
                                        int splID = 0;
                                        Int32.TryParse(arrItemID[item], out splID);

                                        // Split ids with no matching MobileItemSplitDetails row
                                        // are skipped quietly.
                                        MobileItemSplitDetails objSplitPayment = objMobileEntities.MobileItemSplitDetails.Where(x => x.SplitID == splID).FirstOrDefault();
                                        if (objSplitPayment != null)
                                        {
                                            // The item row is matched on ItemId alone and supplies
                                            // food amount, flags, category and the original
                                            // quantity.
                                            MobileItemsDetails itemDetail = objMobileEntities.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();

                                            // Each entry describes one split only: Amount is that
                                            // split's PaidAmount. LeftQuantityAfterSplit subtracts
                                            // only this split's paid quantity, so quantity 5 and
                                            // this split paying 2 gives 3, whatever other splits
                                            // paid. Modifiers, discounts and taxes are looked up
                                            // by split id against the invoice Id.
                                            SplitItems splitItem = new SplitItems
                                            {
                                                ItemID = objSplitPayment.ItemID,
                                                ItemName = objSplitPayment.ItemName,
                                                Amount = objSplitPayment.PaidAmount == null ? 0.00 : objSplitPayment.PaidAmount,
                                                FoodAmount = itemDetail.FoodAmount == null ? 0.00 : itemDetail.FoodAmount,
                                                Quantity = objSplitPayment.PaidQuantity,
                                                ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                IsRefunded = itemDetail.IsRefunded,
                                                IsInventoryItem = itemDetail.IsInventoryItem,
                                                Category = itemDetail.Category == null ? string.Empty : itemDetail.Category,
                                                LeftQuantityAfterRefund = itemDetail.LeftQuantityAfterRefund == null || itemDetail.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(itemDetail.LeftQuantityAfterRefund),
                                                Discount = objSplitPayment.PaidDiscount,
                                                Modifiers = GetSplitItemModifiersByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileEntities),
                                                ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileEntities),
                                                ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, invoiceDetails.ResponseData.Id, objMobileEntities),
                                                LeftQuantityAfterSplit = itemDetail.Quantity != null ? (itemDetail.Quantity - objSplitPayment.PaidQuantity) ?? 0 : 0,
                                                SplitID = splID,
                                                PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                PaidODAmount = objSplitPayment.PaidODAmount,
                                            };
                                            lSplitItemsList.Add(splitItem);

                                            // Running sums across this payment's splits. Nullable
                                            // addition means a null value in any split row makes
                                            // that sum null for the rest of the payment.
                                            PaidItemTax = PaidItemTax + objSplitPayment.PaidTaxAmount;
                                            PaidItemOD = PaidItemOD + objSplitPayment.PaidODAmount;
                                            PaidSubTotal = PaidSubTotal + splitItem.Amount;

                                            //Get All Order level Discounts  for Split Item
                                            var lOrderDiscounts = objMobileEntities.MobileSplitOrderDiscount.Where(x=> x.SplitID == splID).ToList();
                                            // A payment covering several splits gathers the
                                            // order-level discounts of all of them. A null list is
                                            // started fresh before the new entries are appended.
                                            if (lOrderDiscounts != null && lOrderDiscounts.Count > 0)
                                            {
                                                paymentDetails.SplitOrderDiscounts = (paymentDetails.SplitOrderDiscounts ?? new List<SplitOrderDiscount>()).Concat(lOrderDiscounts.Select(x => new SplitOrderDiscount
                                                {
                                                    Discount = x.Discount,
                                                    Price = x.Price,
                                                    InvoiceId = x.InvoiceId,
                                                    Amount = x.amount,
                                                    DollarOrPercent = x.dollarOrPercent,
                                                    ItemId = (x.ItemID ?? 0),
                                                    SplitId = (x.SplitID ?? 0),
                                                })).ToList();
                                            }
                                        }
                                    }

                                    // Only payments with split item ids get these totals and a
                                    // SplitItems list; other payments keep the model defaults.
                                    paymentDetails.PaidODAmount = PaidItemOD;
                                    paymentDetails.PaidTaxAmount = PaidItemTax;
                                    paymentDetails.PaidSubtotalAmount = PaidSubTotal;

                                    paymentDetails.SplitItems = lSplitItemsList;

                                }
                            }
                        }
                    }

                    double TotalRemainingAmount = 0.00;
                    // The request's tender type is compared exactly and case-sensitively with
                    // "refund". A refund view reports zero remaining and keeps the projected
                    // PaidAmount.
                    if (cashSaleRequest.TenderType.Equals("refund"))
                    {
                        invoiceDetails.ResponseData.RemainingAmount = TotalRemainingAmount;
                        invoiceDetails.ResponseData.PaidAmount = invoiceDetails.ResponseData.PaidAmount;
                    }
                    else
                    {
                        double paidAmountPaid = 0.00;
                        if (invoiceDetails.ResponseData.PaymentDetails != null)
                        {
                            // Paid is the sum of PaidAmount over payments for this invoice number
                            // whose status is "success" or "captured", in any case. Refund rows
                            // were zeroed above, so they add nothing. For example, a 50.00 total
                            // with a successful 20.00 and a failed 10.00 gives paid 20.00 and
                            // remaining 30.00.
                            paidAmountPaid =
                                    Convert.ToDouble(invoiceDetails.ResponseData.PaymentDetails.Where
                                    (x => x.OrderNumber == invoiceDetails.ResponseData.InvoiceNumber && (x.PaymentStatus.ToLower().Equals("success") || x.PaymentStatus.ToLower().Equals("captured"))).Sum(x => x.PaidAmount));
                            invoiceDetails.ResponseData.PaidAmount = paidAmountPaid;
                        }

                        TotalRemainingAmount = (Convert.ToDouble(invoiceDetails.ResponseData.TotalAmount) - Convert.ToDouble(invoiceDetails.ResponseData.PaidAmount));

                        invoiceDetails.ResponseData.RemainingAmount = TotalRemainingAmount;
                    }

                    if (invoiceDetails.ResponseData.PaymentDetails != null)
                    {
                        // TipAmount is recalculated from payments for this invoice number whose
                        // tender type does not contain "refund"; that check is case-sensitive.
                        invoiceDetails.ResponseData.TipAmount = Convert.ToDouble(invoiceDetails.ResponseData.PaymentDetails.Where(x => x.OrderNumber == invoiceDetails.ResponseData.InvoiceNumber && !x.TenderType.Contains("refund")).Sum(x => x.TipAmount));
                    }

                    // The invoice record maps IsRefundByAmount onto a label: true gives
                    // "RefundByAmount", false gives "RefundByItem" and null gives "NotRefunded".
                    // Without the record, RefundType stays unset.
                    var invoiceDetail = objMobileEntities.InvoiceDetails.Where(x => x.InvoiceNumber == cashSaleRequest.InvoiceNumber).FirstOrDefault();
                    if (invoiceDetail != null)
                    {
                        invoiceDetails.ResponseData.Message_Invoice = invoiceDetail.InvoiceMessage;
                        invoiceDetails.ResponseData.IsRefundByAmount = invoiceDetail.IsRefundByAmount;
                        if (invoiceDetail.IsRefundByAmount == true)
                        {
                            invoiceDetails.ResponseData.RefundType = "RefundByAmount";
                        }
                        else if (invoiceDetail.IsRefundByAmount == false)
                        {
                            invoiceDetails.ResponseData.RefundType = "RefundByItem";
                        }
                        else
                        {
                            invoiceDetails.ResponseData.RefundType = "NotRefunded";
                        }
                    }

                    // When the order status view has a row, invoice-type sales keep the
                    // procedure's PaymentStatus if it is non-empty. Every other type takes the
                    // view's OrderStatus, and RefundAmount always comes from the view.
                    var vOrderStatus = objMobileEntities.VOrderStatus.Where(x => x.InvoiceNumber == cashSaleRequest.InvoiceNumber).FirstOrDefault();
                    if (vOrderStatus != null)
                    {
                        if (invoiceDetails.ResponseData.TenderType.ToLower() == "invoice")
                        {
                            var paymentStatus = invoicelst.FirstOrDefault().PaymentStatus;
                            if (!string.IsNullOrEmpty(paymentStatus))
                            {
                                invoiceDetails.ResponseData.PaymentStatus = paymentStatus;
                            }
                        }
                        else
                        {
                            invoiceDetails.ResponseData.PaymentStatus = vOrderStatus.OrderStatus;
                        }
                        invoiceDetails.ResponseData.RefundAmount = vOrderStatus.TotalRefundPaidAmount;
                    }

                    // The receipt link is the base URL plus the Base64 form of the invoice number.
                    // When a receipt number is present, "&RecieptNumber=" and its Base64 form are
                    // appended.
                    var urlReceiptURLText = System.Configuration.ConfigurationManager.AppSettings["MobileReciptURL"];
                    var encodeInvoiceNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(cashSaleRequest.InvoiceNumber));
                    var encodeReceiptNumber = string.Empty;
                    if (!string.IsNullOrEmpty(cashSaleRequest.ReceiptNumber))
                    {
                        encodeReceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(cashSaleRequest.ReceiptNumber));
                        invoiceDetails.ResponseData.ReceiptURL = urlReceiptURLText + encodeInvoiceNumber + "&RecieptNumber=" + encodeReceiptNumber;
                    }
                    else
                    {
                        invoiceDetails.ResponseData.ReceiptURL = urlReceiptURLText + encodeInvoiceNumber;
                    }
                    // Success is set only here, after every lookup and calculation has finished
                    // without throwing.
                    invoiceDetails.Status = GenericHandler.GetResourceValue("Success", languageResource);
                    invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                }
            }
            catch (Exception exp)
            {
                // Any failure, from a missing merchant to a masking error, reports the same
                // not-found message as an empty invoice. The exception is logged before the partly
                // filled response is returned.
                invoiceDetails.Status = GenericHandler.GetResourceValue("Failed", languageResource);
                invoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                invoiceDetails.Message = GenericHandler.GetResourceValue("SaleDetailNotFound", languageResource);
                ErrorLogging.LogError(exp);
            }
            return invoiceDetails;
        }

        /// <summary>
        /// Replaces all but the last four characters with 'X', so a nine-character value becomes
        /// five X's followed by its last four characters. Null, empty and values of four characters
        /// or fewer come back unchanged.
        /// </summary>
        private static string MaskBankNumber(string number)
        {
            if (string.IsNullOrEmpty(number) || number.Length <= 4)
            {
                return number;
            }
            return new string('X', number.Length - 4) + number.Substring(number.Length - 4);
        }
    }
}
