/*
 * Builds the refund-by-amount view of one invoice for the mobile app. It first maps the logged-in
 * user to the owning account and checks the device PIN against that account or one of its mobile
 * users. It then confirms access to the refund module before reading any invoice data. Next it
 * reads the invoice header and item rows from usp_GetRemainItemsList and subtracts earlier
 * non-failed refunds to find the quantity, tax and discount still left. Finally it attaches gift
 * card, order discount and payment details. Each failure returns early with a localized message,
 * and an exception is logged and reported as DataNotFound.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity;
using MobileApp.Model;
using System.Data;
using MobileApp.Utility;
using System.Data.SqlClient;
using AVSConnectApp;
using System.Data.Entity.Core.Objects;
using MobileApp.DAL;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        #region GetRemainingRefundItemList

        /// <summary>
        /// Use this Method for get refund remaing items
        /// </summary>
        /// <param name="remainItemRequest"></param>
        /// <returns></returns>
        public RemainItemsResponse RefundByAmountItemDetails(RemainItemsRequest remainItemRequest)
        {
            // The response is filled in step by step and returned from every exit, including the
            // catch block, so each path sets its own Status and StatusCode.
            RemainItemsResponse objRemainItemsResponse = new RemainItemsResponse();

            RemainItemsResponseData remainItemsResponseData = new RemainItemsResponseData();
            // itemList receives one entry per unrefunded unit of each item, built by the expansion
            // loop near the end; objItemList holds one entry per item row.
            List<Items> itemList = new List<Items>();
            // IsRUser becomes true only when the refund module check passes; every other path
            // returns before the invoice is read.
            bool IsRUser = false;

            // Language starts empty, so messages built before the user lookup succeeds, including
            // those in the catch block when the failure comes early, are requested with an empty
            // language.
            string Language = string.Empty;
            // expectedTaxItem is never reassigned in this method, so wherever it is read it still
            // holds 0; expectedTotalDiscount sums the Discount of earlier refund rows.
            decimal? expectedTaxItem = 0, expectedTotalDiscount = 0;
            // expectedTaxAmount and expectedODItem are per-item running totals, reset at the start
            // of each item in the remaining-amount loop.
            double? expectedTaxAmount = 0, expectedODItem = 0;
            // userId ends up as the id of the owning account (the admin itself or a sub-user's
            // parent), which all later permission checks use.
            int userId = 0;
            // remainInvoiceDiscount accumulates the TaxAmount of earlier refund rows and is
            // subtracted from the invoice tax.
            decimal? remainInvoiceDiscount = 0;
            try
            {
                // One context serves every query and stored procedure call below and is disposed
                // when the block exits, including on the early returns.
                using (MobileApp_Entities dbEntity = new MobileApp_Entities())
                {
                    // Looks up the login name together with the parent user id and keeps only the
                    // first row; with no row the request fails with invalidUser at the bottom.
                    usp_MultipleMobileMerchantIdByEmailId_Result objMobileMerchantIdByEmailId = dbEntity.usp_MultipleMobileMerchantIdByEmailId(remainItemRequest.LoggedInUserName, remainItemRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(objMobileMerchantIdByEmailId, null))
                    {
                        // The language is fetched for the matched user row with its own sub-user
                        // flag, so later messages are localized for the caller.
                        Language = GetUserLanguage(Convert.ToInt32(objMobileMerchantIdByEmailId.UserId), Convert.ToBoolean(objMobileMerchantIdByEmailId.IsSubUser));
                        User objAdminUser = new User();
                        // A sub-user acts for its parent, so the parent id becomes the account to
                        // check; an admin uses its own id, and a null id becomes 0.
                        if (Convert.ToBoolean(objMobileMerchantIdByEmailId.IsSubUser) == true)
                        {
                            userId = Convert.ToInt32(objMobileMerchantIdByEmailId.Parent_UserId);//if SubUser then resume
                        }
                        else
                        {
                            userId = objMobileMerchantIdByEmailId.UserId ?? 0;  //if admin then resume
                        }
                        // The device PIN is tried first against the active admin record of that
                        // account.
                        objAdminUser = dbEntity.User.Where(x => (x.DevicePIN == remainItemRequest.DevicePIN && x.IsActive == true && x.UserId == userId)).FirstOrDefault();//check admun entry exist in case not exist chk in sub user
                        if (objAdminUser == null)
                        {
                            // If no admin matches, the PIN is tried against an active, undeleted
                            // mobile user under the same account; if neither matches, the request
                            // stops with InvalidDevicePIN.
                            MobileUserDetails objMobileUserDtl = dbEntity.MobileUserDetails.Where(x => (x.DevicePIN == remainItemRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == userId)).FirstOrDefault();
                            if (objMobileUserDtl == null)
                            {
                                objRemainItemsResponse.Message = GenericHandler.GetResourceValue("InvalidDevicePIN", Language);
                                objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objRemainItemsResponse;
                            }
                            else
                            {
                                // A matching mobile user resolves to its parent account; a null
                                // parent becomes 0, which then fails the userId check with
                                // invalidUser.
                                userId = objMobileUserDtl.Parent_UserId ?? 0;
                            }
                        }
                        else
                        {
                            // Takes the id from the matched admin row, which equals the id it was
                            // searched by.
                            userId = objAdminUser.UserId;
                        }

                        // The refund module is the first module in group 1 whose name contains
                        // Refund; its id feeds the per-module PIN check below.
                        int ModuleId = dbEntity.MobileModule.Where(x => x.ModuleName.Contains("Refund") && x.ModuleGroupId == 1).FirstOrDefault().ModuleID;

                        // Checks run in a fixed order: valid account, module found, PIN allowed
                        // for the module; each failure returns its own localized message.
                        if (userId > 0)
                        {
                            if (ModuleId > 0)
                            {
                                // The stored procedure returns a nullable flag; only an explicit
                                // true grants access, while false, null or no row all lead to
                                // RefundNotAllow.
                                bool? IsAccessbile = dbEntity.usp_ValidatePinForModule(userId, true, remainItemRequest.DevicePIN, ModuleId).FirstOrDefault();
                                if (IsAccessbile == true)
                                {
                                    objRemainItemsResponse.IsRefundAllow = true;
                                    IsRUser = true;
                                }
                                else
                                {
                                    objRemainItemsResponse.Message = GenericHandler.GetResourceValue("RefundNotAllow", Language);
                                    objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                    objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return objRemainItemsResponse;
                                }
                            }
                            else
                            {
                                objRemainItemsResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", Language);
                                objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                                objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return objRemainItemsResponse;
                            }
                        }
                        else
                        {
                            objRemainItemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", Language);
                            objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                            objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return objRemainItemsResponse;
                        }

                        // Reaching this point always means the module check set IsRUser, so this
                        // branch is the one that runs.
                        if (IsRUser)
                        {

                            // Each row of usp_GetRemainItemsList carries the invoice header
                            // columns and one item's columns. This call keeps the header fields of
                            // the first row and replaces null values with empty strings or 0.
                            // Convert.ToDateTime on a null date yields DateTime.MinValue, which
                            // ToShortDateString then formats in the current culture.
                            remainItemsResponseData = dbEntity.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber)
                                                      .Select(x => new RemainItemsResponseData
                                                      {
                                                          InvoiceNumber = x.InvoiceNumber,
                                                          Parent_InvoiceNumber = x.Parent_InvoiceNumber,
                                                          ReceiptNumber = x.RecieptNumber == null ? string.Empty : x.RecieptNumber,
                                                          Id = x.Id,
                                                          IsRefundedTip = x.IsRefundedTip,
                                                          IssueDate = Convert.ToDateTime(x.IssueDate).ToShortDateString(),
                                                          TotalAmount = x.TotalAmount == null ? 0 : x.TotalAmount,
                                                          SubTotalAmount = x.SubTotalAmount == null ? 0 : x.SubTotalAmount,
                                                          TenderType = x.TenderType == null ? string.Empty : x.TenderType,
                                                          AmountTender = x.AmountTender == null ? 0 : x.AmountTender,
                                                          AmountChanges = x.AmountChanges == null ? 0 : x.AmountChanges,
                                                          MerchantId = x.MerchantId == null ? string.Empty : x.MerchantId,
                                                          CustomerFirstName = x.CustomerFirstName == null ? string.Empty : x.CustomerFirstName,
                                                          CustomerLastName = x.CustomerLastName == null ? string.Empty : x.CustomerLastName,
                                                          CustomerMobileNumber = x.CustomerMobileNumber == null ? string.Empty : x.CustomerMobileNumber,
                                                          CustomerEmailId = x.CustomerEmailId == null ? string.Empty : x.CustomerEmailId,
                                                          PaymentStatus = x.PaymentStatus == null ? string.Empty : x.PaymentStatus,
                                                          DueDate = Convert.ToDateTime(x.DueDate).ToShortDateString(),
                                                          CompanyName = x.CompanyName == null ? string.Empty : x.CompanyName,
                                                          CountryCode = x.CountryCode == null ? string.Empty : x.CountryCode,
                                                          M_Language = x.M_Language == null ? string.Empty : x.M_Language,
                                                          TipAmount = x.TipAmount == null ? 0 : x.TipAmount,
                                                          Latitude = x.Latitude == null ? string.Empty : x.Latitude,
                                                          Longitude = x.Longitude == null ? string.Empty : x.Longitude,
                                                          TaxAmount = x.TaxAmount == null ? 0 : x.TaxAmount,
                                                          TaxPercentage = x.TaxPercentage == null ? 0 : x.TaxPercentage,
                                                          Reason = x.Reason == null ? string.Empty : x.Reason,
                                                          Discount = x.InvoiceDiscount == null ? 0 : x.InvoiceDiscount
                                                      }).FirstOrDefault();

                            // The same procedure is called again to map every row to an item. The
                            // modifier, discount and tax lookups use the header Id loaded above,
                            // so the header must be read first; each lookup runs once per item as
                            // the rows are enumerated.
                            List<Items> objItemList = dbEntity.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber).Select(y => new Items
                            {
                                ItemId = y.ItemId,
                                ItemName = y.ItemName == null ? string.Empty : y.ItemName,
                                Amount = y.Amount == null ? 0 : y.Amount,
                                ItemTaxAmount = y.ItemTaxAmount == null ? 0 : y.ItemTaxAmount,
                                ItemODAmount = y.ItemODAmount == null ? 0 : y.ItemODAmount,
                                Quantity = y.Quantity == null ? 0 : y.Quantity,
                                LeftQuantityAfterRefund = Convert.ToInt32(y.LeftQuantityAfterRefund),
                                IsRefunded = y.IsRefunded,
                                FoodAmount = y.FoodAmount == null ? 0 : y.FoodAmount,
                                Discount = y.ItemDiscount == null ? 0 : y.ItemDiscount,
                                Modifiers = GetItemModifiers(y.ItemId, remainItemsResponseData.Id),
                                ItemDiscounts = GetItemDiscount(y.ItemId, remainItemsResponseData.Id),
                                ItemTax = GetItemTaxInvoice(y.ItemId, remainItemsResponseData.Id),
                                InventoryID = y.InventoryID == null ? 0 : y.InventoryID ?? 0,
                                IsInventoryItem = y.IsInventoryItem
                            }).ToList();

                            if (objItemList.Count > 0)
                            {
                                foreach (Items objItemSet in objItemList)
                                {
                                    // An item counts as split when any MobileItemSplitDetails row
                                    // exists for its ItemId; the query filters on the item id
                                    // alone.
                                    objItemSet.IsSplitItemPayment = dbEntity.MobileItemSplitDetails.Any(x => x.ItemID == objItemSet.ItemId);
                                    if (objItemSet.IsSplitItemPayment)
                                    {

                                        // Reads the split rows again to sum the quantities already
                                        // paid.
                                        List<MobileItemSplitDetails> objMobileItemSplitDetails = dbEntity.MobileItemSplitDetails.Where(x => x.ItemID == objItemSet.ItemId).ToList();
                                        if (objMobileItemSplitDetails != null && objMobileItemSplitDetails.Count > 0)
                                        {
                                            // Sum over nullable ints skips nulls, so split rows
                                            // without a PaidQuantity add nothing.
                                            int? splitCount = objMobileItemSplitDetails.Sum(x => x.PaidQuantity);
                                            // Example: Quantity 5 with paid quantities 2 and 1
                                            // leaves 5 - 3 = 2; a null Quantity or null difference
                                            // leaves 0.
                                            objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity != null ? (objItemSet.Quantity - splitCount) ?? 0 : 0;
                                        }
                                        else
                                        {
                                            objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity ?? 0;
                                        }

                                    }
                                    else
                                    {
                                        // Items that were never split report 0 left after split,
                                        // not their full quantity.
                                        objItemSet.LeftQuantityAfterSplit = 0;
                                    }
                                }

                            }

                            // Only the latest gift card sale for this invoice number, taken by
                            // highest ID, is attached.
                            GiftCardSaleDetails objGiftCardSaleDetails = dbEntity.GiftCardSaleDetails.Where(x => x.InvoiceNumber == remainItemRequest.InvoiceNumber).OrderByDescending(x => x.ID).FirstOrDefault();
                            if (objGiftCardSaleDetails != null)
                            {
                                string lastfourdigits = string.Empty;

                                // The card number is masked by keeping its first six and last four
                                // characters and filling the middle with X, so a 16-character
                                // number becomes six kept characters, six X and four kept
                                // characters. The number must be at least ten characters long for
                                // the Substring calls and the X count.
                                string firstDigits = objGiftCardSaleDetails.GiftCardNumber.Substring(0, 6);
                                string lastDigits = objGiftCardSaleDetails.GiftCardNumber.Substring(objGiftCardSaleDetails.GiftCardNumber.Length - 4, 4);
                                string badrequired = new string('X', objGiftCardSaleDetails.GiftCardNumber.Length - firstDigits.Length - lastDigits.Length);
                                lastfourdigits = firstDigits + badrequired + lastDigits;
                                // The masked number replaces the stored one in the response; the
                                // other sale fields are copied unchanged.
                                GiftCardSaleDetailsResponse objGiftCardSaleDetailsResponse = new GiftCardSaleDetailsResponse
                                {
                                    InvoiceNumber = objGiftCardSaleDetails.InvoiceNumber,
                                    Amount = objGiftCardSaleDetails.Amount,
                                    CreatedDateTime = Convert.ToString(objGiftCardSaleDetails.CreatedDateTime),
                                    Type = objGiftCardSaleDetails.Type,
                                    UserID = objGiftCardSaleDetails.UserID,
                                    GiftCardNumber = lastfourdigits,
                                    TransactionId = objGiftCardSaleDetails.TransactionId,
                                    ID = objGiftCardSaleDetails.ID
                                };
                                if (objGiftCardSaleDetailsResponse != null)
                                {
                                    remainItemsResponseData.GiftCardSaleDetails = objGiftCardSaleDetailsResponse;
                                }
                            }

                            // Order-level discounts are matched by the header's invoice Id, not by
                            // the invoice number.
                            remainItemsResponseData.OrderDiscounts = dbEntity.MobileOrderDiscount.Where(x => x.InvoiceId == remainItemsResponseData.Id)
                                                            .Select(x => new OrderDiscount
                                                            {
                                                                Discount = x.Discount,
                                                                Price = x.Price == null ? 0 : x.Price,
                                                                InvoiceId = x.InvoiceId,
                                                                Amount = x.amount,
                                                                DollarOrPercent = x.dollarOrPercent,
                                                                CustomDiscount = x.CustomDiscount,
                                                            }).ToList();
                            if (remainItemsResponseData.OrderDiscounts != null && remainItemsResponseData.OrderDiscounts.Count > 0)
                            {
                                // When order discounts exist, their summed Price replaces the
                                // InvoiceDiscount read from the procedure, and the whole amount
                                // counts as still remaining until refunds are subtracted. Example:
                                // prices 2.00 and 3.50 give Discount 5.50.
                                remainItemsResponseData.Discount = Convert.ToDecimal(remainItemsResponseData.OrderDiscounts.Sum(x => x.Price));
                                remainItemsResponseData.RemainingDiscount = remainItemsResponseData.Discount;
                            }

                            // Earlier refunds are the InvoiceDetails rows with the same invoice
                            // number, a TenderType equal to refund in any case, and a
                            // PaymentStatus that does not contain Failed.
                            List<InvoiceDetails> invoiceDetails = dbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == remainItemRequest.InvoiceNumber && x.TenderType.ToLower().Equals("refund") && !x.PaymentStatus.Contains("Failed")).ToList();
                            // Ids collects the ids of those refund rows as a comma-separated list,
                            // which is used later to read the item rows of each refund.
                            string Ids = string.Empty;
                            if (invoiceDetails != null && invoiceDetails.Count > 0)
                            {
                                if (invoiceDetails.Count == 0)
                                {
                                    remainItemsResponseData.RemainingTaxAmount = expectedTaxItem;
                                    remainItemsResponseData.RemainingItemODAmount = 0;
                                }
                                else
                                {

                                    // The remaining figures are zeroed before they are recomputed
                                    // from the refund totals.
                                    remainItemsResponseData.RemainingDiscount = 0;
                                    remainItemsResponseData.RemainingTaxAmount = 0;
                                    remainItemsResponseData.RemainingItemODAmount = 0;

                                    foreach (var item in invoiceDetails)
                                    {
                                        if (string.IsNullOrEmpty(Ids))
                                        {
                                            Ids = Ids + item.Id;
                                        }
                                        else
                                        {
                                            Ids = Ids + "," + item.Id;
                                        }

                                        // The refund total summed here becomes the initial
                                        // RefundAmount of refund payment rows below. Whenever
                                        // payment details exist, it is later reset and rebuilt
                                        // from their PaidAmount.
                                        remainItemsResponseData.TotalRefundAmount = remainItemsResponseData.TotalRefundAmount + item.TotalAmount;
                                        expectedTotalDiscount = expectedTotalDiscount + item.Discount;
                                        remainInvoiceDiscount = remainInvoiceDiscount + Convert.ToDecimal(item.TaxAmount);

                                    }

                                    // Example: invoice tax 10.00 with refunds carrying tax 3.00
                                    // and 2.00 leaves RemainingTaxAmount 5.00; the discount is
                                    // reduced in the same way by the refunds' Discount values.
                                    remainItemsResponseData.RemainingTaxAmount = Convert.ToDecimal(remainItemsResponseData.TaxAmount) - remainInvoiceDiscount;
                                    remainItemsResponseData.RemainingDiscount = remainItemsResponseData.Discount - expectedTotalDiscount;
                                    // The invoice-level RemainingItemODAmount takes the same
                                    // discount difference as RemainingDiscount.
                                    remainItemsResponseData.RemainingItemODAmount = remainItemsResponseData.Discount - expectedTotalDiscount;

                                }
                            }
                            else
                            {
                                // With no earlier refunds, RemainingTaxAmount takes the 0 held by
                                // expectedTaxItem, and RemainingDiscount keeps whatever the order
                                // discounts set.
                                remainItemsResponseData.RemainingTaxAmount = expectedTaxItem;
                            }

                            // For each item, the tax and OD amounts already refunded are summed
                            // over every refund invoice id and subtracted from the item's own
                            // amounts.
                            if (objItemList.Count > 0)
                            {
                                foreach (Items item in objItemList)
                                {
                                    expectedTaxAmount = 0;
                                    expectedODItem = 0;
                                    // Split always returns at least one element, so when Ids is
                                    // empty the loop runs once with an empty entry: TryParse
                                    // leaves invID at 0 and the sums are taken for invoice id 0.
                                    string[] split = Ids.Split(',');
                                    if (split.Length > 0)
                                    {
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            int invID = 0;
                                            int.TryParse(split[i], out invID);
                                            // Refunded item rows are matched by ItemName within
                                            // each refund invoice, so items sharing a name are
                                            // summed together; a Sum over no rows gives null,
                                            // which becomes 0.
                                            double? tax = dbEntity.MobileItemsDetails.Where(x => (x.ItemName == item.ItemName && x.InvoiceId == invID))
                                                            .Sum(x => x.ItemTaxAmount);

                                            double? value = Convert.ToDouble(tax ?? 0);
                                            expectedTaxAmount = expectedTaxAmount + value;

                                            double? laterod = dbEntity.MobileItemsDetails.Where(x => (x.ItemName == item.ItemName && x.InvoiceId == invID))
                                                            .Sum(x => x.ItemODAmount);

                                            double? odvalue = Convert.ToDouble(laterod ?? 0);
                                            expectedODItem = expectedODItem + odvalue;
                                        }
                                    }

                                    // Example: an item with tax 1.50 whose refunded rows carry
                                    // 0.30 and 0.20 across two refunds keeps
                                    // RemainingItemTaxAmount 1.00.
                                    item.RemainingItemTaxAmount = item.ItemTaxAmount - expectedTaxAmount;
                                    item.RemainingItemODAmount = item.ItemODAmount - expectedODItem;
                                }
                            }

                            // Builds the returned item list: each item not marked refunded is
                            // added once per unit left after refunds, so Quantity 3 with
                            // LeftQuantityAfterRefund 2 appears twice. The repeated entries are
                            // the same object, so a change to one shows in all of them.
                            foreach (Items item in objItemList)
                            {
                                // Items with 0 units left add nothing, because the inner loop body
                                // never runs.
                                if (item.LeftQuantityAfterRefund >= 0 && !item.IsRefunded)
                                {
                                    for (int i = 0; i < item.LeftQuantityAfterRefund; i++)
                                    {
                                        // When no unit has been refunded yet, the remaining tax
                                        // and OD amounts are reset to the item's full amounts,
                                        // replacing the subtraction above.
                                        if (item.Quantity == item.LeftQuantityAfterRefund)
                                        {
                                            item.RemainingItemTaxAmount = item.ItemTaxAmount;
                                            item.RemainingItemODAmount = item.ItemODAmount;
                                        }
                                        itemList.Add(item);
                                    }
                                }
                            }

                            // Payment details come from USP_GetPaymentDetails; each row becomes
                            // one PaymentDetail whose card, account or gift card fields depend on
                            // its tender type.
                            List<USP_GetPaymentDetails_Result1> objPaymentList = dbEntity.USP_GetPaymentDetails(remainItemRequest.InvoiceNumber).ToList();

                            List<PaymentDetail> lstPaymentDetail = new List<PaymentDetail>();
                            if (objPaymentList != null && objPaymentList.Count > 0)
                            {
                                foreach (var item in objPaymentList)
                                {
                                    PaymentDetail objPaymentDetail = new PaymentDetail();
                                    // Fields common to every tender type are copied first; the
                                    // branches below add or overwrite fields for specific types.
                                    objPaymentDetail.IsTipAdjusted = new bool?(item.MPDIsTipAdjusted);
                                    objPaymentDetail.OrderNumber = item.MPDOrderNumber;
                                    objPaymentDetail.TenderType = item.MPDTenderType;
                                    objPaymentDetail.PaidAmount = item.MPDPaidAmount;
                                    objPaymentDetail.CreatedDate = item.MPDCreatedDate.ToString();
                                    // These raw ACH values are overwritten with decrypted ones in
                                    // the ach, cheque and check branches.
                                    objPaymentDetail.AccNum = item.ACHAccNum == null ? string.Empty : item.ACHAccNum;
                                    objPaymentDetail.RoutingNumber = item.ACHRoutingNumber == null ? string.Empty : item.ACHRoutingNumber;
                                    objPaymentDetail.Controlnumber = item.GCControlnumber == null ? string.Empty : item.GCControlnumber;
                                    objPaymentDetail.AmountChanges = Convert.ToDouble(item.IDSAmountChanges);
                                    objPaymentDetail.AmountTender = Convert.ToDouble(item.IDSAmountTender);
                                    objPaymentDetail.AID = item.TIAID == null ? string.Empty : item.TIAID;
                                    objPaymentDetail.AuthCode = item.TIAuthCode == null ? string.Empty : item.TIAuthCode;
                                    objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    objPaymentDetail.ReceiptNumber = item.MPDReceiptNumber;
                                    objPaymentDetail.PaymentMode = item.PaymentMode;
                                    objPaymentDetail.PaymentStatus = item.PaymentStatus;
                                    objPaymentDetail.OrderDiscount = item.OrderDiscount;
                                    objPaymentDetail.OrderType = item.OrderType;
                                    objPaymentDetail.TaxAmount = item.TaxAmount;
                                    objPaymentDetail.ItemIds = item.ItemIds;
                                    item.TipAmount = item.TipAmount;
                                    objPaymentDetail.IsRefundedByAmount = item.IsRefundedByAmount ?? false;

                                    // Tender types are compared in lower case, so stored values
                                    // such as EMV or Ach reach the same branch.
                                    if (item.MPDTenderType.ToLower().Equals("emv"))
                                    {

                                        // Direct emv tenders take card number, trace, card type
                                        // and issuer from the TI columns; a null card number
                                        // becomes an empty string.
                                        objPaymentDetail.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objPaymentDetail.ActualCardType = item.TICardType;
                                        objPaymentDetail.CardIssuer = item.TICardIssuer;
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("mrdc"))
                                    {
                                        // mrdc tenders add only the item reference.
                                        objPaymentDetail.ItemReference = item.ItemReference == null ? string.Empty : item.ItemReference;
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("ach"))
                                    {
                                        // Account and routing numbers are decrypted with
                                        // EncryptManager before being returned, along with the
                                        // other ACH reference fields.
                                        objPaymentDetail.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objPaymentDetail.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        objPaymentDetail.ReferenceNumber = item.ACHReferenceNumber;
                                        objPaymentDetail.AccountType = item.ACHAccountType;
                                        objPaymentDetail.TransactionNumber = item.ACHTransactionNumber;
                                        objPaymentDetail.AchId = item.AchId ?? 0;
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("redeem"))
                                    {
                                        // redeem tenders take card number and trace from the GC
                                        // columns.
                                        objPaymentDetail.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objPaymentDetail.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("refund"))
                                    {
                                        // For refund rows, the refund's payment mode also becomes
                                        // the response-level PaymentMode, so with several refund
                                        // rows the last one wins. RefundAmount starts as the total
                                        // summed from InvoiceDetails and is replaced in the second
                                        // pass below.
                                        objPaymentDetail.RefundPaymentMode = item.PaymentMode;
                                        remainItemsResponseData.PaymentMode = objPaymentDetail.RefundPaymentMode;
                                        objPaymentDetail.RefundAmount = Convert.ToDecimal(remainItemsResponseData.TotalRefundAmount);
                                        // The extra fields come from the columns that match the
                                        // refund's payment mode: TI for cash and emv, GC for gift
                                        // card, ACH for ach and cheque.
                                        if (remainItemsResponseData.PaymentMode.ToLower().Equals("cash"))
                                        {
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("emv"))
                                        {
                                            objPaymentDetail.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                            objPaymentDetail.ActualCardType = item.TICardType;
                                            objPaymentDetail.CardIssuer = item.TICardIssuer;
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                            // Debit flags are copied only for emv refunds; a null
                                            // PinFlag becomes 0.
                                            objPaymentDetail.PinFlag = item.TIPinFlag ?? 0;
                                            objPaymentDetail.IsPinlessDebit = item.TI_IsPinlessDebit;
                                            objPaymentDetail.IsSignatureDebit = item.TI_IsSignatureDebit;
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("giftcard"))
                                        {
                                            objPaymentDetail.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("ach") || remainItemsResponseData.PaymentMode.ToLower().Equals("cheque"))
                                        {
                                            objPaymentDetail.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                            objPaymentDetail.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                            objPaymentDetail.ReferenceNumber = item.ACHReferenceNumber;
                                            objPaymentDetail.AccountType = item.ACHAccountType;
                                            objPaymentDetail.TransactionNumber = item.ACHTransactionNumber;
                                            objPaymentDetail.AchId = item.AchId ?? 0;
                                        }
                                        else
                                        {
                                            // Any other refund mode keeps only the trace and
                                            // IVULotoID from the TI columns.
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        }
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("cash"))
                                    {
                                        // Cash tenders add only a trace number.
                                        objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    }
                                    else if (item.MPDTenderType.ToLower().Equals("invoice"))
                                    {
                                        // Invoice payments branch on the PaymentMode the invoice
                                        // was paid with rather than on the tender type.
                                        if (item.PaymentMode.ToLower().Equals("check") || item.PaymentMode.ToLower().Equals("ach"))
                                        {
                                            objPaymentDetail.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                            objPaymentDetail.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                            objPaymentDetail.ReferenceNumber = item.ACHReferenceNumber;
                                            objPaymentDetail.AccountType = item.ACHAccountType;
                                            objPaymentDetail.TransactionNumber = item.ACHTransactionNumber;
                                        }
                                        else if (item.PaymentMode.ToLower().Equals("debit") || item.PaymentMode.ToLower().Equals("credit") || item.PaymentMode.ToLower().Equals("creditcard") || item.PaymentMode.ToLower().Equals("debitcard") || item.PaymentMode.ToLower().Equals("applepay") || item.PaymentMode.ToLower().Equals("googlepay"))
                                        {

                                            // Card and wallet payments on an invoice are copied
                                            // like emv rows and relabeled with the emv payment
                                            // mode.
                                            objPaymentDetail.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                            objPaymentDetail.ActualCardType = item.TICardType;
                                            objPaymentDetail.CardIssuer = item.TICardIssuer;
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                            objPaymentDetail.PaymentMode = "emv";//changes to call CreditAPI
                                            objPaymentDetail.PinFlag = item.TIPinFlag ?? 0;
                                            objPaymentDetail.IsPinlessDebit = item.TI_IsPinlessDebit;
                                            objPaymentDetail.IsSignatureDebit = item.TI_IsSignatureDebit;
                                        }
                                        else if (item.PaymentMode.ToLower().Equals("paysecure"))
                                        {
                                            // PaySecure payments read their trace, card type,
                                            // issuer and IVULotoID from the PSR columns.
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.PSRSystemTrace);
                                            objPaymentDetail.ActualCardType = item.PSRCardType;
                                            objPaymentDetail.CardIssuer = item.PSRCardIssuer;
                                            objPaymentDetail.IVULotoID = Convert.ToInt32(item.PSRIVULotoID);
                                        }
                                        else if (item.PaymentMode.ToLower().Equals("giftcard"))
                                        {
                                            // Gift card payments on an invoice are relabeled
                                            // redeem, matching the redeem tender branch above.
                                            objPaymentDetail.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                            objPaymentDetail.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                            objPaymentDetail.Controlnumber = item.GCControlnumber;
                                            objPaymentDetail.PaymentMode = "redeem";//changes to call RedeemAPI
                                        }
                                    }
                                    lstPaymentDetail.Add(objPaymentDetail);
                                }
                            }
                            // Second pass over the collected payments: the refund total is rebuilt
                            // from the refund rows' PaidAmount, replacing the InvoiceDetails total
                            // summed earlier.
                            if (lstPaymentDetail.Count > 0)
                            {

                                remainItemsResponseData.TotalRefundAmount = 0;
                                remainItemsResponseData.PaymentDetails = lstPaymentDetail;

                                foreach (PaymentDetail objDetail in remainItemsResponseData.PaymentDetails)
                                {
                                    if (objDetail.TenderType.ToLower().Equals("refund"))
                                    {
                                        // A refund row moves its PaidAmount into RefundAmount and
                                        // then reports 0 paid, so refunds are not shown as
                                        // payments. Example: refunds of 4.00 and 6.00 give
                                        // TotalRefundAmount 10.00.
                                        objDetail.RefundAmount = objDetail.PaidAmount;
                                        remainItemsResponseData.TotalRefundAmount = remainItemsResponseData.TotalRefundAmount + Convert.ToDouble(objDetail.PaidAmount);
                                        objDetail.PaymentMode = objDetail.PaymentMode;
                                        objDetail.PaidAmount = 0;
                                        objDetail.RefundPaymentMode = remainItemsResponseData.PaymentMode;

                                    }
                                    else if (objDetail.TenderType.ToLower().Equals("invoice"))
                                    {
                                        // An invoice row replaces the response TotalAmount with
                                        // its paid amount; with several invoice rows the last one
                                        // wins.
                                        remainItemsResponseData.TotalAmount = Convert.ToDouble(objDetail.PaidAmount);
                                    }
                                    else
                                    {
                                        // All other tenders report no refund amount, and ach rows
                                        // get the upper-case ACH mode.
                                        objDetail.RefundAmount = 0;
                                        if (objDetail.TenderType.ToLower().Equals("ach"))
                                        {
                                            objDetail.PaymentMode = "ACH";
                                        }
                                    }
                                }

                            }
                            // When TotalAmount equals the refund total rounded to two decimals,
                            // the invoice is fully refunded and remaining discount and tax are
                            // zeroed. Example: TotalAmount 25.00 with refunds summing to 24.999
                            // rounds to 25.00 and matches, while 24.99 does not.
                            if (remainItemsResponseData.TotalRefundAmount > 0)
                            {
                                if (remainItemsResponseData.TotalAmount == Math.Round(Convert.ToDouble(remainItemsResponseData.TotalRefundAmount), 2))
                                {
                                    remainItemsResponseData.RemainingDiscount = 0;
                                    remainItemsResponseData.RemainingTaxAmount = 0;
                                }
                            }
                            // The caller receives the expanded per-unit list as Items, not
                            // objItemList.
                            remainItemsResponseData.Items = itemList.ToList();
                            objRemainItemsResponse.ResponseData = remainItemsResponseData;
                            objRemainItemsResponse.IsUserVerfied = IsRUser;
                            objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Success", Language);
                            objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            objRemainItemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", Language);
                            objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                            objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            objRemainItemsResponse.IsUserVerfied = IsRUser;
                        }
                    }
                    else
                    {
                        objRemainItemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", Language);
                        objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                        objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        objRemainItemsResponse.IsUserVerfied = IsRUser;
                    }

                }

                // Every path that reaches the end of the context block returns here with either
                // the success data or an invalidUser failure.
                return objRemainItemsResponse;
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try block is logged and turned into a
                // DataNotFound failure, localized with whatever Language had been resolved by
                // then.
                objRemainItemsResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                objRemainItemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objRemainItemsResponse.Message = GenericHandler.GetResourceValue("DataNotFound", Language);
                ErrorLogging.LogError(ex);
            }
            return objRemainItemsResponse;
        }

        #endregion
    }
}
