/*
 * Builds the refund view of one invoice for the mobile app. It resolves the logged-in account,
 * mapping a sub-user to its parent, and checks that the supplied device PIN belongs to that owner
 * or to an eligible sub-user and is allowed for the refund module. Only then does it load the
 * invoice header, items, discounts, gift card sale and payments through one database context.
 * Prior non-failed refund invoices are subtracted to get the tax, discount and per-item amounts
 * still refundable. Each item is returned once per unit not yet refunded, and each payment row is
 * mapped to a PaymentDetail by tender type. Every rejection returns a localized failed response,
 * and any exception is logged and reported as a "DataNotFound" failure.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Refund

        /// <summary>
        /// Validation runs strictly before data loading: each failed check returns at once with
        /// Message, Status and StatusCode set, so invoice queries only run for a verified PIN. A
        /// successful call fills ResponseData and sets IsRefundAllow, IsUserVerfied, Status and
        /// StatusCode.
        /// </summary>
        public RemainItemsResponse GetRemainItemsByUserPin(RemainItemsRequest remainItemRequest)
        {
            RemainItemsResponse ritemsResponse = new RemainItemsResponse();
            RemainItemsResponseData remainItemsResponseData = new RemainItemsResponseData();
            // Collects the Items entries to return; an item is added once per unit still left
            // after refunds, so its count can exceed the number of distinct items.
            List<Items> refunditemmList = new List<Items>();
            // Stays false until the stored procedure approves the PIN for the refund module; it
            // gates the data section and is echoed back as IsUserVerfied.
            var isrefundAllowPin = false;
            // Filled once the account is found, so every later message is localized for that user;
            // messages produced before that use this initial value.
            string languageCode = string.Empty;
            // totalDiscountAmount and refundedTax accumulate over all prior refund invoices; tax
            // holds the invoice tax once payment rows are known.
            decimal? totalDiscountAmount = 0.0M, tax = 0.0M, refundedTax = 0.0M;
            // Per-item sums of tax and ItemODAmount already refunded; both are reset for every
            // item in the loop below.
            double? dtotalRefundAmount = 0.0, dremainAmount = 0.0;
            // Owner account id that PINs are checked against, whether the caller is the owner or a
            // sub-user.
            int uId = 0;
            // Id of the account whose PIN matched; left at 0 when nothing sets it, which leads to
            // the invalid-user response.
            int MID = 0;

            try
            {
                // One context serves every query in the method and is disposed when the block
                // ends, including on the early returns.
                using (var db = new MobileApp_Entities())
                {
                    // Only the first row returned by the procedure is used; a null row means the
                    // account is unknown and control goes to the invalid-user branch near the end.
                    var result = db.usp_MultipleMobileMerchantIdByEmailId(remainItemRequest.LoggedInUserName, remainItemRequest.ParentUserId).FirstOrDefault();
                    if (!object.Equals(result, null))
                    {
                        // The language is resolved for the logged-in user with its sub-user flag,
                        // before any check that could fail, so all later messages use it.
                        languageCode = GetUserLanguage(Convert.ToInt32(result.UserId), Convert.ToBoolean(result.IsSubUser));

                        // Check Refund Setting Module
                        if (result.IsSubUser == true)
                        {
                            // PINs are checked against the owning account, so a sub-user's parent
                            // id becomes the owner id.
                            uId = Convert.ToInt32(result.Parent_UserId);
                        }
                        else
                        {
                            // A null UserId gives 0, which matches no active user row, so the
                            // owner PIN lookup then finds nothing.
                            uId = result.UserId ?? 0;
                        }
                        // First tries the PIN against the active owner account itself.
                        var getPin = db.User.Where(x => x.DevicePIN == remainItemRequest.DevicePIN && x.IsActive == true && x.UserId == uId).FirstOrDefault();
                        if (getPin == null)
                        {
                            // Otherwise the PIN may belong to an active, non-deleted sub-user of
                            // the same owner whose RoleID is 2 or lower; sub-users with other
                            // roles cannot authorize a refund.
                            var tblSubuserpin = db.MobileUserDetails.Where(x => x.DevicePIN == remainItemRequest.DevicePIN && x.IsActive == true && x.IsDeleted == false && x.Parent_UserId == uId && x.RoleID <= 2).FirstOrDefault();
                            if (tblSubuserpin == null)
                            {
                                ritemsResponse.Message = GenericHandler.GetResourceValue("RefundDataNotAllow", languageCode);
                                ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                                ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                // Neither the owner nor an eligible sub-user holds this PIN, so no
                                // module check is made.
                                return ritemsResponse;
                            }
                            else
                            {
                                if (tblSubuserpin.Parent_UserId != null)
                                {
                                    // Because the query filtered on Parent_UserId == uId, this
                                    // sets MID to the owner id, the same value the owner branch
                                    // produces.
                                    MID = tblSubuserpin.Parent_UserId ?? 0;
                                }
                            }
                        }
                        else
                        {
                            // The owner query filtered on UserId == uId, so MID equals the owner
                            // id here too.
                            MID = getPin.UserId;
                        }
                        // Finds the refund module by a name containing "Refund" within module
                        // group 1; its id is passed to the PIN-module validation.
                        int moduleId = db.MobileModule.Where(x => x.ModuleName.Contains("Refund") && x.ModuleGroupId == 1).FirstOrDefault().ModuleID;
                        // MID of 0 is treated as an unknown user and ends in the invalid-user
                        // response.
                        if (MID > 0)
                        {
                            if (moduleId > 0)
                            {
                                // The stored procedure decides whether this PIN may use the refund
                                // module for account MID; a null result counts as not allowed.
                                isrefundAllowPin = db.usp_ValidatePinForModule(MID, true, remainItemRequest.DevicePIN, moduleId).FirstOrDefault() ?? false;
                                if (isrefundAllowPin == true)
                                {
                                    // Reported to the client so it knows the PIN is cleared for
                                    // refunds, even before any invoice data is read.
                                    ritemsResponse.IsRefundAllow = true;
                                }
                                else
                                {
                                    // The PIN exists but the refund module is not enabled for it.
                                    ritemsResponse.Message = GenericHandler.GetResourceValue("RefundNotAllow", languageCode);
                                    ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                                    ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    return ritemsResponse;
                                }
                            }
                            else
                            {
                                // A module id of 0 or less is reported as the module not being
                                // found.
                                ritemsResponse.Message = GenericHandler.GetResourceValue("ModuleNotFound", languageCode);
                                ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                                ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                return ritemsResponse;
                            }
                        }
                        else
                        {
                            // The PIN lookup succeeded but left no usable account id.
                            ritemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageCode);
                            ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                            ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return ritemsResponse;
                        }
                        // End

                        if (isrefundAllowPin == true)
                        {
                            //Get Item List And Total Amount 
                            remainItemsResponseData = (from x in db.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber)
                                                       select new RemainItemsResponseData
                                                       {
                                                           // Every path that reaches this point has set
                                                           // isrefundAllowPin to true. The procedure returns
                                                           // one row per item with the invoice header repeated,
                                                           // so FirstOrDefault takes the header from the first
                                                           // row. Null strings become empty, null amounts
                                                           // become zero, and both dates are rendered with
                                                           // ToShortDateString, so their format follows the
                                                           // current culture.
                                                           InvoiceNumber = x.InvoiceNumber,
                                                           Parent_InvoiceNumber = x.Parent_InvoiceNumber,
                                                           Id = x.Id,
                                                           ReceiptNumber = x.RecieptNumber == null ? string.Empty : x.RecieptNumber,
                                                           IsRefundedTip = x.IsRefundedTip,
                                                           IsRefundByAmount = x.IsRefundByAmount,
                                                           IssueDate = Convert.ToDateTime(x.IssueDate).ToShortDateString(),
                                                           TotalAmount = x.TotalAmount == null ? 0.0 : x.TotalAmount,
                                                           SubTotalAmount = x.SubTotalAmount == null ? 0.0 : x.SubTotalAmount,
                                                           TenderType = x.TenderType == null ? string.Empty : x.TenderType,
                                                           AmountTender = x.AmountTender == null ? 0.0 : x.AmountTender,
                                                           AmountChanges = x.AmountChanges == null ? 0.0 : x.AmountChanges,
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
                                                           TipAmount = x.TipAmount == null ? 0.0 : x.TipAmount,
                                                           Latitude = x.Latitude == null ? string.Empty : x.Latitude,
                                                           Longitude = x.Longitude == null ? string.Empty : x.Longitude,
                                                           TaxAmount = x.TaxAmount == null ? 0.0 : x.TaxAmount,
                                                           TaxPercentage = x.TaxPercentage == null ? 0.0 : x.TaxPercentage,
                                                           Reason = x.Reason == null ? string.Empty : x.Reason,
                                                           Discount = x.InvoiceDiscount == null ? 0.0M : x.InvoiceDiscount
                                                       }).FirstOrDefault();

                            // The same procedure is called again for the item rows. Modifiers,
                            // item discounts and item taxes are fetched per item using the header
                            // Id loaded above, which is why the header query must run first.
                            List<Items> itemsResponse = db.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber).Select(y => new Items
                            {
                                ItemId = y.ItemId,
                                ItemName = y.ItemName == null ? string.Empty : y.ItemName,
                                Amount = y.Amount == null ? 0.0 : y.Amount,
                                ItemTaxAmount = y.ItemTaxAmount == null ? 0.0 : y.ItemTaxAmount,
                                ItemODAmount = y.ItemODAmount == null ? 0.0 : y.ItemODAmount,
                                Quantity = y.Quantity == null ? 0 : y.Quantity,
                                LeftQuantityAfterRefund = Convert.ToInt32(y.LeftQuantityAfterRefund),
                                IsRefunded = y.IsRefunded,
                                FoodAmount = y.FoodAmount == null ? 0.0 : y.FoodAmount,
                                Discount = y.ItemDiscount == null ? 0.0M : y.ItemDiscount,
                                Modifiers = GetItemModifiers(y.ItemId, remainItemsResponseData.Id),
                                ItemDiscounts = GetItemDiscount(y.ItemId, remainItemsResponseData.Id),
                                ItemTax = GetItemTaxInvoice(y.ItemId, remainItemsResponseData.Id),
                                InventoryID = y.InventoryID ?? 0,
                                IsInventoryItem = y.IsInventoryItem
                            }).ToList();


                            #region Split
                            // Marks items paid through split payments and works out how many units
                            // are still unpaid across the splits.
                            if (itemsResponse.Count > 0)
                            {
                                foreach (Items objItemSet in itemsResponse)
                                {
                                    // An item counts as split-paid when any split detail row
                                    // exists for its ItemId, whatever the invoice.
                                    objItemSet.IsSplitItemPayment = db.MobileItemSplitDetails.Any(x => x.ItemID == objItemSet.ItemId);
                                    if (objItemSet.IsSplitItemPayment == true)
                                    {
                                        List<MobileItemSplitDetails> lstMobileItemSplitDetails = db.MobileItemSplitDetails.Where(x => x.ItemID == objItemSet.ItemId).ToList();
                                        if (lstMobileItemSplitDetails != null && lstMobileItemSplitDetails.Count > 0)
                                        {
                                            int? paidQTYSum = lstMobileItemSplitDetails.Sum(x => x.PaidQuantity);
                                            // `??` binds looser than `-`, so this computes
                                            // (Quantity - paid sum) ?? 0. For example, quantity 5
                                            // with paid quantities 2 and 1 leaves 2, and a null
                                            // Quantity gives 0.
                                            objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity - paidQTYSum ?? 0;
                                        }
                                        else
                                        {
                                            // Fallback that gives the full quantity when no split
                                            // rows are loaded.
                                            objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity ?? 0;
                                        }
                                    }
                                    else
                                    {
                                        // Items without split payments report 0 rather than their
                                        // full quantity, so callers must check IsSplitItemPayment
                                        // before reading this value.
                                        objItemSet.LeftQuantityAfterSplit = 0;

                                    }
                                }
                            }
                            #endregion


                            // Only the most recent gift card sale for the invoice, the one with
                            // the highest ID, is attached.
                            var IsGiftCard = db.GiftCardSaleDetails.Where(x => x.InvoiceNumber == remainItemRequest.InvoiceNumber).OrderByDescending(x => x.ID).FirstOrDefault();
                            if (IsGiftCard != null)
                            {
                                string strGiftFirst = string.Empty;
                                // The card number is masked to its first six and last four
                                // characters, with X filling the middle. A 16-character number
                                // becomes six kept characters, six X and four kept characters.
                                string strfirstneed = IsGiftCard.GiftCardNumber.Substring(0, 6);
                                string strLastNeed = IsGiftCard.GiftCardNumber.Substring(IsGiftCard.GiftCardNumber.Length - 4, 4);
                                string strXNeed = new String('X', IsGiftCard.GiftCardNumber.Length - strfirstneed.Length - strLastNeed.Length);
                                strGiftFirst = strfirstneed + strXNeed + strLastNeed;
                                // Copies the sale row into the response shape, with the masked
                                // number in place of the stored one.
                                GiftCardSaleDetailsResponse giftEdit = new GiftCardSaleDetailsResponse
                                {
                                    InvoiceNumber = IsGiftCard.InvoiceNumber,
                                    Amount = IsGiftCard.Amount,
                                    CreatedDateTime = Convert.ToString(IsGiftCard.CreatedDateTime),
                                    Type = IsGiftCard.Type,
                                    UserID = IsGiftCard.UserID,
                                    GiftCardNumber = strGiftFirst,
                                    TransactionId = IsGiftCard.TransactionId,
                                    ID = IsGiftCard.ID
                                };
                                if (giftEdit != null)
                                {
                                    remainItemsResponseData.GiftCardSaleDetails = giftEdit;
                                }
                            }
                            // Loads the order-level discounts for the header Id; a null Price
                            // becomes 0 so the sum below never sees null.
                            remainItemsResponseData.OrderDiscounts = (from x in db.MobileOrderDiscount.Where(x => x.InvoiceId == remainItemsResponseData.Id)
                                                                      select new OrderDiscount
                                                                      {
                                                                          Discount = x.Discount,
                                                                          Price = x.Price ?? 0.0M,
                                                                          InvoiceId = x.InvoiceId,
                                                                          Amount = x.amount,
                                                                          DollarOrPercent = x.dollarOrPercent,
                                                                          CustomDiscount = x.CustomDiscount,


                                                                      }).ToList();
                            if (remainItemsResponseData.OrderDiscounts != null && remainItemsResponseData.OrderDiscounts.Count > 0)
                            {
                                // When order discounts exist, the sum of their Price replaces the
                                // Discount taken from InvoiceDiscount. Before prior refunds are
                                // counted, all of it is treated as remaining.
                                remainItemsResponseData.Discount = Convert.ToDecimal(remainItemsResponseData.OrderDiscounts.Sum(x => x.Price));
                                remainItemsResponseData.RemainingDiscount = remainItemsResponseData.Discount;
                            }

                            // Payment rows for the invoice are read once and used twice: to seed
                            // the tax here and to build PaymentDetails below.
                            var paymentdetailresponse = db.USP_GetPaymentDetails(remainItemRequest.InvoiceNumber).ToList();
                            List<PaymentDetail> lstpaymentdetails = new List<PaymentDetail>();
                            if (paymentdetailresponse != null && paymentdetailresponse.Count > 0)
                            {
                                decimal paidOrderDiscount = paymentdetailresponse.Where(x => !x.MPDTenderType.ToLower().Equals("refund")).Sum(x => x.OrderDiscount) ?? 0.0M;
                                // tax stays 0 unless the invoice has at least one payment row; it
                                // becomes the remaining tax when there is no prior refund.
                                tax = Convert.ToDecimal(remainItemsResponseData.TaxAmount);
                            }

                            // Prior refunds are child invoices of this one with tender type
                            // "refund", compared in lower case, and a PaymentStatus not containing
                            // "Failed". Failed refund attempts therefore do not reduce any
                            // remaining amount.
                            var alreadyRefundedOrder = db.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == remainItemRequest.InvoiceNumber && x.TenderType.ToLower().Equals("refund") && !x.PaymentStatus.Contains("Failed")).ToList();
                            // Comma-separated ids of those refund invoices, used in the per-item
                            // loop to sum amounts already refunded for each item.
                            string alreadyInvociesId = string.Empty;
                            if (alreadyRefundedOrder != null && alreadyRefundedOrder.Count > 0)
                            {
                                if (alreadyRefundedOrder.Count == 0)
                                {
                                    remainItemsResponseData.RemainingTaxAmount = tax;
                                    remainItemsResponseData.RemainingItemODAmount = 0.0M;
                                }
                                else
                                {
                                    // Cleared before the prior refunds are summed and subtracted.
                                    remainItemsResponseData.RemainingDiscount = 0.0M;
                                    remainItemsResponseData.RemainingTaxAmount = 0.0M;
                                    remainItemsResponseData.RemainingItemODAmount = 0.0M;

                                    foreach (InvoiceDetails invv in alreadyRefundedOrder)
                                    {
                                        if (string.IsNullOrEmpty(alreadyInvociesId))
                                        {
                                            // No comma is added before the first id, so the list
                                            // parses cleanly with Split below.
                                            alreadyInvociesId += invv.Id;
                                        }
                                        else
                                        {
                                            alreadyInvociesId += "," + invv.Id;
                                        }
                                        // TotalRefundAmount first sums the refund invoice totals.
                                        // Whenever payment rows exist, it is reset and recomputed
                                        // further down from the refund payment rows instead.
                                        remainItemsResponseData.TotalRefundAmount = remainItemsResponseData.TotalRefundAmount + invv.TotalAmount;
                                        totalDiscountAmount = totalDiscountAmount + invv.Discount;
                                        refundedTax = refundedTax + Convert.ToDecimal(invv.TaxAmount);

                                    }
                                    // Remaining tax is the invoice tax minus the tax on the refund
                                    // invoices. For example, 10.00 of tax with refunds carrying
                                    // 3.00 and 2.50 leaves 4.50. Remaining discount subtracts the
                                    // refund invoices' discounts the same way.
                                    remainItemsResponseData.RemainingTaxAmount = Convert.ToDecimal(remainItemsResponseData.TaxAmount) - refundedTax;
                                    remainItemsResponseData.RemainingDiscount = remainItemsResponseData.Discount - totalDiscountAmount;
                                    // RemainingItemODAmount is given the same value as
                                    // RemainingDiscount.
                                    remainItemsResponseData.RemainingItemODAmount = remainItemsResponseData.Discount - totalDiscountAmount;
                                }
                            }
                            else
                            {
                                // No prior refund exists, so the whole tax found from the payment
                                // rows remains.
                                remainItemsResponseData.RemainingTaxAmount = tax;
                            }

                            if (itemsResponse.Count > 0)
                            {
                                foreach (Items item in itemsResponse)
                                {
                                    // Reset for each item so refunded amounts from one item are
                                    // not carried into the next.
                                    dtotalRefundAmount = 0.0;
                                    dremainAmount = 0.0;
                                    // Split returns at least one element even for an empty string,
                                    // so this check always passes and the inner loop always runs
                                    // at least once.
                                    string[] split = alreadyInvociesId.Split(',');
                                    if (split.Length > 0)
                                    {
                                        for (int i = 0; i < split.Length; i++)
                                        {
                                            int invID = 0;
                                            int.TryParse(split[i], out invID);
                                            // Refunded lines are matched to this item by ItemName,
                                            // not ItemId, inside each refund invoice.
                                            // ItemTaxAmount is summed over the matching rows, with
                                            // a null sum counted as 0.
                                            dtotalRefundAmount = dtotalRefundAmount + (db.MobileItemsDetails.Where(x => x.ItemName == item.ItemName && x.InvoiceId == invID).Sum(x => x.ItemTaxAmount) ?? 0.0);

                                            // Same matching as above, summing ItemODAmount to get
                                            // the part of that amount already refunded.
                                            dremainAmount = dremainAmount + (db.MobileItemsDetails.Where(x => x.ItemName == item.ItemName && x.InvoiceId == invID).Sum(x => x.ItemODAmount) ?? 0.0);
                                        }
                                    }

                                    // Remaining equals original minus refunded. For example, an
                                    // item tax of 1.20 with 0.40 refunded leaves 0.80.
                                    item.RemainingItemTaxAmount = item.ItemTaxAmount - dtotalRefundAmount;
                                    item.RemainingItemODAmount = item.ItemODAmount - dremainAmount;
                                }
                            }
                            //remove all order with quantity count greatthan in refund order list
                            foreach (Items iSet in itemsResponse)
                            {
                                // Only items not flagged IsRefunded and with a non-negative left
                                // quantity are returned. The same object is added once per unit
                                // left: a left quantity of 3 adds it three times, and 0 adds
                                // nothing. All copies share one instance, so a change to one shows
                                // in every copy.
                                if (iSet.LeftQuantityAfterRefund >= 0 && !iSet.IsRefunded)
                                {
                                    for (int Lcount = 0; Lcount < iSet.LeftQuantityAfterRefund; Lcount++)
                                    {
                                        // When no unit has been refunded, that is left quantity
                                        // equals Quantity, the remaining tax and OD amounts are
                                        // set back to the item's full amounts.
                                        if (iSet.Quantity == iSet.LeftQuantityAfterRefund)
                                        {
                                            iSet.RemainingItemTaxAmount = iSet.ItemTaxAmount;
                                            iSet.RemainingItemODAmount = iSet.ItemODAmount;
                                        }
                                        refunditemmList.Add(iSet);
                                    }
                                }
                            }

                            //Get Paymnet Details
                            if (paymentdetailresponse != null && paymentdetailresponse.Count > 0)
                            {
                                // Each payment row becomes one PaymentDetail. Common fields are
                                // copied first, then tender-specific fields are chosen by
                                // MPDTenderType in lower case; a tender type matching no case
                                // keeps only the common fields.
                                foreach (var x in paymentdetailresponse)
                                {
                                    PaymentDetail _response = new PaymentDetail();
                                    _response.IsTipAdjusted = x.MPDIsTipAdjusted;
                                    _response.OrderNumber = x.MPDOrderNumber;
                                    _response.TenderType = x.MPDTenderType;
                                    _response.PaidAmount = x.MPDPaidAmount;
                                    _response.CreatedDate = x.MPDCreatedDate.ToString();                                    
                                    // Account and routing numbers are copied as stored here. The
                                    // ach branch, the refund branch with ach or cheque, and the
                                    // invoice branch with check or ach overwrite them with
                                    // decrypted values.
                                    _response.AccNum = x.ACHAccNum == null ? string.Empty : x.ACHAccNum;
                                    _response.RoutingNumber = x.ACHRoutingNumber == null ? string.Empty : x.ACHRoutingNumber;
                                    _response.Controlnumber = x.GCControlnumber == null ? string.Empty : x.GCControlnumber;
                                    _response.AmountChanges = Convert.ToDouble(x.IDSAmountChanges);
                                    _response.AmountTender = Convert.ToDouble(x.IDSAmountTender);
                                    _response.AID = x.TIAID == null ? string.Empty : x.TIAID;
                                    _response.AuthCode = x.TIAuthCode == null ? string.Empty : x.TIAuthCode;
                                    _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                    _response.ReceiptNumber = x.MPDReceiptNumber;
                                    _response.PaymentMode = x.PaymentMode;
                                    _response.PaymentStatus = x.PaymentStatus;
                                    _response.OrderDiscount = x.OrderDiscount;
                                    _response.OrderType = x.OrderType;
                                    _response.TaxAmount = x.TaxAmount;
                                    _response.ItemIds = x.ItemIds;                                    
                                    x.TipAmount = x.TipAmount;
                                    _response.IsRefundedByAmount = x.IsRefundedByAmount ?? false;
                                    #region Payment Mode
                                    // Card-present payments take card data and the transaction id
                                    // from the TI columns, including the PIN and debit flags.
                                    if (x.MPDTenderType.ToLower().Equals("emv"))
                                    {
                                        _response.CardNumber = x.TICardNumber == null ? string.Empty : x.TICardNumber;
                                        _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                        _response.ActualCardType = x.TICardType;
                                        _response.CardIssuer = x.TICardIssuer;
                                        _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                        _response.ID = Convert.ToInt32(x.TransactionID);
                                        _response.PinFlag = x.TIPinFlag ?? 0;
                                        _response.IsPinlessDebit = x.TI_IsPinlessDebit;
                                        _response.IsSignatureDebit = x.TI_IsSignatureDebit;
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("mrdc"))
                                    {
                                        // For mrdc, MrdcId serves as both SystemTrace and ID.
                                        _response.ItemReference = x.ItemReference == null ? string.Empty : x.ItemReference;
                                        _response.CardNumber = x.TICardNumber == null ? string.Empty : x.TICardNumber;
                                        _response.SystemTrace = Convert.ToInt32(x.MrdcId);
                                        _response.ActualCardType = x.TICardType;
                                        _response.CardIssuer = x.TICardIssuer;
                                        _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                        _response.ID = Convert.ToInt32(x.MrdcId);
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("ach"))
                                    {
                                        // EncryptManager.Decrypt returns readable account and
                                        // routing numbers for the response.
                                        _response.AccNum = EncryptManager.Decrypt(x.ACHAccNum);
                                        _response.RoutingNumber = EncryptManager.Decrypt(x.ACHRoutingNumber);
                                        _response.ReferenceNumber = x.ACHReferenceNumber;
                                        _response.AccountType = x.ACHAccountType;
                                        _response.TransactionNumber = x.ACHTransactionNumber;
                                        _response.AchId = x.AchId ?? 0;
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("ecom"))
                                    {
                                        _response.CardNumber = x.TICardNumber == null ? string.Empty : x.TICardNumber;
                                        _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                        _response.ActualCardType = x.TICardType;
                                        _response.CardIssuer = x.TICardIssuer;

                                        // For ecom, TenderType is replaced by the transaction
                                        // type, and "creditsale" in any case is shown as "Card".
                                        _response.TenderType = x.TITransactionType;
                                        _response.ID = Convert.ToInt32(x.TransactionID);
                                        if (_response.TenderType.ToLower() == "creditsale")
                                        {
                                            _response.TenderType = "Card";
                                        }
                                        else
                                        {
                                            _response.TenderType = x.TITransactionType;
                                        }
                                        _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("redeem"))
                                    {
                                        // Redeem and giftcard rows are filled the same way, taking
                                        // card data from the GC columns and ID from
                                        // GTTransactionId.
                                        _response.CardNumber = x.GCCardNumber == null ? string.Empty : x.GCCardNumber;
                                        _response.SystemTrace = Convert.ToInt32(x.GCSystemTrace);
                                        _response.ID = Convert.ToInt32(x.GTTransactionId);
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("giftcard"))
                                    {
                                        _response.CardNumber = x.GCCardNumber == null ? string.Empty : x.GCCardNumber;
                                        _response.SystemTrace = Convert.ToInt32(x.GCSystemTrace);
                                        _response.ID = Convert.ToInt32(x.GTTransactionId);
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("refund"))
                                    {
                                        // The refund's PaymentMode is also copied to the
                                        // invoice-level PaymentMode, so with several refund rows
                                        // the last one processed wins. RefundAmount here is the
                                        // refund-invoice total, and the totals loop below replaces
                                        // it with the row's own PaidAmount.
                                        _response.RefundPaymentMode = x.PaymentMode;
                                        remainItemsResponseData.PaymentMode = _response.RefundPaymentMode;
                                        _response.RefundAmount = Convert.ToDecimal(remainItemsResponseData.TotalRefundAmount);
                                        // Which identifiers are copied depends on how the refund
                                        // was paid out: cash, emv or card, giftcard, ach or
                                        // cheque, or anything else.
                                        if (remainItemsResponseData.PaymentMode.ToLower().Equals("cash"))
                                        {
                                            _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                            _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                            _response.ID = Convert.ToInt32(x.TransactionID);
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("emv") || remainItemsResponseData.PaymentMode.ToLower().Equals("card"))
                                        {
                                            _response.CardNumber = x.TICardNumber == null ? string.Empty : x.TICardNumber;
                                            _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                            _response.ActualCardType = x.TICardType;
                                            _response.CardIssuer = x.TICardIssuer;
                                            _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                            _response.ID = Convert.ToInt32(x.TransactionID);
                                            _response.PinFlag = x.TIPinFlag ?? 0;
                                            _response.IsPinlessDebit = x.TI_IsPinlessDebit;
                                            _response.IsSignatureDebit = x.TI_IsSignatureDebit;
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("giftcard"))
                                        {
                                            _response.CardNumber = x.GCCardNumber == null ? string.Empty : x.GCCardNumber;
                                            _response.SystemTrace = Convert.ToInt32(x.GCSystemTrace);
                                            _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                            _response.ID = Convert.ToInt32(x.GTTransactionId);
                                        }
                                        else if (remainItemsResponseData.PaymentMode.ToLower().Equals("ach") || remainItemsResponseData.PaymentMode.ToLower().Equals("cheque"))
                                        {
                                            _response.AccNum = EncryptManager.Decrypt(x.ACHAccNum);
                                            _response.RoutingNumber = EncryptManager.Decrypt(x.ACHRoutingNumber);
                                            _response.ReferenceNumber = x.ACHReferenceNumber;
                                            _response.AccountType = x.ACHAccountType;
                                            _response.TransactionNumber = x.ACHTransactionNumber;
                                            _response.AchId = x.AchId ?? 0;
                                        }
                                        else
                                        {
                                            // Refunds paid by any other mode carry only
                                            // SystemTrace and IVULotoID.
                                            _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                            _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                        }
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("cash"))
                                    {
                                        // Cash payments carry only SystemTrace beyond the common
                                        // fields.
                                        _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                    }
                                    else if (x.MPDTenderType.ToLower().Equals("invoice"))
                                    {
                                        // For invoice tenders the fields depend on PaymentMode.
                                        // All card and wallet modes are reported as "emv" and
                                        // giftcard as "redeem", so the client handles them like
                                        // those tender types.
                                        if (x.PaymentMode.ToLower().Equals("check") || x.PaymentMode.ToLower().Equals("ach"))
                                        {
                                            _response.AccNum = EncryptManager.Decrypt(x.ACHAccNum);
                                            _response.RoutingNumber = EncryptManager.Decrypt(x.ACHRoutingNumber);
                                            _response.ReferenceNumber = x.ACHReferenceNumber;
                                            _response.AccountType = x.ACHAccountType;
                                            _response.TransactionNumber = x.ACHTransactionNumber;
                                            _response.AchId = x.AchId ?? 0;
                                        }
                                        else if (x.PaymentMode.ToLower().Equals("debit") || x.PaymentMode.ToLower().Equals("credit") || x.PaymentMode.ToLower().Equals("creditcard") || x.PaymentMode.ToLower().Equals("debitcard") || x.PaymentMode.ToLower().Equals("applepay") || x.PaymentMode.ToLower().Equals("googlepay"))
                                        {
                                            _response.CardNumber = x.TICardNumber == null ? string.Empty : x.TICardNumber;
                                            _response.SystemTrace = Convert.ToInt32(x.TISystemTrace);
                                            _response.ActualCardType = x.TICardType;
                                            _response.CardIssuer = x.TICardIssuer;
                                            _response.IVULotoID = Convert.ToInt32(x.TIIVULotoID);
                                            _response.PaymentMode = "emv";
                                            _response.PinFlag = x.TIPinFlag ?? 0;
                                            _response.IsPinlessDebit = x.TI_IsPinlessDebit;
                                            _response.IsSignatureDebit = x.TI_IsSignatureDebit;
                                        }
                                        else if (x.PaymentMode.ToLower().Equals("paysecure"))
                                        {
                                            // Paysecure payments take their data from the PSR
                                            // columns.
                                            _response.SystemTrace = Convert.ToInt32(x.PSRSystemTrace);
                                            _response.ActualCardType = x.PSRCardType;
                                            _response.CardIssuer = x.PSRCardIssuer;
                                            _response.IVULotoID = Convert.ToInt32(x.PSRIVULotoID);
                                        }
                                        else if (x.PaymentMode.ToLower().Equals("giftcard"))
                                        {
                                            _response.CardNumber = x.GCCardNumber == null ? string.Empty : x.GCCardNumber;
                                            _response.SystemTrace = Convert.ToInt32(x.GCSystemTrace);
                                            _response.Controlnumber = x.GCControlnumber;
                                            _response.PaymentMode = "redeem";
                                        }
                                    }
                                    #endregion Payment Mode

                                    // Every payment row is added, whichever branch filled it.
                                    lstpaymentdetails.Add(_response);
                                }

                            }
                            if (lstpaymentdetails.Count > 0)
                            {
                                // The refunded total is recomputed from the refund payment rows,
                                // replacing the sum built from refund invoices above.
                                remainItemsResponseData.TotalRefundAmount = 0.0;
                                remainItemsResponseData.PaymentDetails = lstpaymentdetails;
                                foreach (PaymentDetail pd in remainItemsResponseData.PaymentDetails)
                                {
                                    if (pd.TenderType.ToLower().Equals("refund"))
                                    {
                                        // For a refund row, PaidAmount moves into RefundAmount and
                                        // into the total, then PaidAmount is set to zero so the
                                        // refund does not also read as money received.
                                        pd.RefundAmount = pd.PaidAmount;
                                        remainItemsResponseData.TotalRefundAmount = remainItemsResponseData.TotalRefundAmount + Convert.ToDouble(pd.PaidAmount);
                                        pd.PaymentMode = pd.PaymentMode;
                                        pd.PaidAmount = 0.0M;
                                        pd.RefundPaymentMode = pd.PaymentMode;
                                    }
                                    else if (pd.TenderType.ToLower().Equals("invoice"))
                                    {
                                        // An invoice-tender row sets the header TotalAmount to its
                                        // paid amount; with several such rows, the last one wins.
                                        remainItemsResponseData.TotalAmount = Convert.ToDouble(pd.PaidAmount);
                                    }
                                    else
                                    {
                                        // Ordinary payment rows carry no refund amount, and ach
                                        // rows show their mode as "ACH".
                                        pd.RefundAmount = 0.0M;
                                        if (pd.TenderType.ToLower().Equals("ach"))
                                        {
                                            pd.PaymentMode = "ACH";
                                        }
                                    }
                                }
                            }
                            if (remainItemsResponseData.TotalRefundAmount > 0.0)
                            {
                                // Treats the invoice as fully refunded when TotalAmount equals the
                                // refunded total rounded to two places. For example, a total of
                                // 25.50 with refunds of 10.25 and 15.25 matches, so no discount or
                                // tax remains. TotalAmount itself is not rounded.
                                if (remainItemsResponseData.TotalAmount == Math.Round(Convert.ToDouble(remainItemsResponseData.TotalRefundAmount), 2))
                                {
                                    remainItemsResponseData.RemainingDiscount = 0.0M;
                                    remainItemsResponseData.RemainingTaxAmount = 0.0M;
                                }
                            }
                            // ToList copies the list, but the entries are the same Items objects
                            // built above.
                            remainItemsResponseData.Items = refunditemmList.ToList();
                            // IsRefundByAmount is nullable: true gives "RefundByAmount", false
                            // gives "RefundByItem", and null gives "NotRefunded".
                            if (remainItemsResponseData.IsRefundByAmount == true)
                            {
                                remainItemsResponseData.RefundType = "RefundByAmount";
                            }
                            else if (remainItemsResponseData.IsRefundByAmount == false)
                            {
                                remainItemsResponseData.RefundType = "RefundByItem";
                            }
                            else
                            {
                                remainItemsResponseData.RefundType = "NotRefunded";
                            }
                            // The response is only marked successful after all data above has been
                            // assembled.
                            ritemsResponse.ResponseData = remainItemsResponseData;
                            ritemsResponse.IsUserVerfied = isrefundAllowPin;
                            ritemsResponse.Status = GenericHandler.GetResourceValue("Success", languageCode);
                            ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                        }
                        else
                        {
                            ritemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageCode);
                            ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                            ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            ritemsResponse.IsUserVerfied = isrefundAllowPin;
                        }
                    }
                    else
                    {
                        // The logged-in user and parent id matched no account.
                        ritemsResponse.Message = GenericHandler.GetResourceValue("invalidUser", languageCode);
                        ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                        ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        ritemsResponse.IsUserVerfied = isrefundAllowPin;

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the try lands here. Status, StatusCode and Message are
                // overwritten, but fields already set, such as IsRefundAllow, keep their values.
                ritemsResponse.Status = GenericHandler.GetResourceValue("Failed", languageCode);
                ritemsResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                ritemsResponse.Message = GenericHandler.GetResourceValue("DataNotFound", languageCode);
                ErrorLogging.LogError(ex);
            }
            // All non-early paths, including the exception path, return through here.
            return ritemsResponse;
        }
        #endregion //Refund
    }
}
