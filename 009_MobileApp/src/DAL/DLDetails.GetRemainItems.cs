/*
 * Builds the response a mobile client uses to see what is still refundable or payable on one
 * invoice: header totals, the items left, discounts, a masked gift-card sale and each payment row.
 * The caller is authenticated first, as an account owner or as a sub-user. The invoice is then
 * read through stored procedures and entity sets in a fixed order, because later steps depend on
 * earlier ones. The header's Id keys item modifiers, discounts, taxes and order discounts, and the
 * refund invoice ids collected from refund rows drive the per-item remaining tax and OD figures.
 * Any exception is logged and turned into a localized failure response.
 */
namespace MobileApp.DAL
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Entity;
    using System.Data.Entity.Core.Objects;
    using System.Globalization;
    using System.Linq;
    using MobileApp.Model;
    using MobileApp.Utility;

    /// <summary>
    /// DLDetails class
    /// </summary>
    public partial class DLDetails
    {
        /// <summary>
        /// Get Remain Items
        /// </summary>
        /// <param name="remainItemRequest">Remain Items Request</param>
        /// <returns>Remain Items Response</returns>
        public RemainItemsResponse GetRemainItems(RemainItemsRequest remainItemRequest)
        {
            // The response starts with no ResponseData; only the verified path at the end attaches
            // one, so failure responses carry just Message, Status and StatusCode.
            var response = new RemainItemsResponse();
            var responseData = new RemainItemsResponseData();
            // Gets one entry per unit still left after refunds, not one per item row; see the
            // expansion loop near the end.
            var items = new List<Items>();

            bool isUserVerified = false;
            string culturename = string.Empty;
            // Running totals over this invoice's successful refund invoices, all starting at zero
            // and filled in the refund loop.
            decimal totalRefundedTax = 0;
            decimal totalRefundedTotalAmount = 0;
            decimal? totalRefundedDiscountAmount = 0;
            decimal totalRefundedItemODAmount = 0;
            // Per-item accumulators of tax and OD amounts already refunded; they are reset for
            // every item in the remaining-amount loop.
            double totalItemOnDiscount = 0;
            double totalRefundOnOnDiscount = 0;

            // The password is transformed once, before any query, so the same value can be
            // compared with the stored Password column in either login branch.
            var userPassword = GenericHandler.GetEncryptedPassword(remainItemRequest.Password);
            try
            {
                // Every query below runs on this one context, which is disposed when the using
                // block ends, whether the method returns early or not.
                using (var entities = new MobileApp_Entities())
                {
                    // Set CultureInfo on the basis of the language saved by user in database
                    usp_MultipleMobileMerchantIdByEmailId_Result objUserDetails = entities.usp_MultipleMobileMerchantIdByEmailId(remainItemRequest.LoggedInUserName, remainItemRequest.ParentUserId).FirstOrDefault();
                    // When no merchant row matches, culturename stays empty and every localized
                    // message below is looked up with that value.
                    if (!Object.Equals(objUserDetails, null))
                    {
                        // All later status and message strings use this culture, so an error
                        // raised after this point is still reported in the user's saved language.
                        culturename = GetUserLanguage(Convert.ToInt32(objUserDetails.UserId), Convert.ToBoolean(objUserDetails.IsSubUser));
                    }

                    // IsSubUser picks the credential table: the User table for an account owner,
                    // MobileUserDetails for a sub-user.
                    if (!objUserDetails.IsSubUser.Value)
                    {
                        //// Check User Login
                        var user = entities.User.Where(x => x.EmailId.ToLower() == remainItemRequest.LoggedInUserName.ToLower()
                            && x.Password == userPassword && x.IsActive).FirstOrDefault();

                        // The query already requires IsActive, so a matching row always sets
                        // isUserVerified to true; no match means a wrong email or password for an
                        // active user.
                        if (!Object.Equals(user, null))
                        {
                            isUserVerified = user.IsActive;
                        }
                        else
                        {
                            // Wrong credentials return at once with the Failed status code, so no
                            // invoice data is read and IsUserVerfied keeps its default.
                            response.Message = GenericHandler.GetResourceValue("WrongPassword", culturename);
                            response.Status = GenericHandler.GetResourceValue("Failed", culturename);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }
                    }
                    else
                    {// SubUser flow.
                        // A sub-user matches only if active, not deleted, and under the same
                        // Parent_UserId that the merchant procedure returned. Email is compared in
                        // lower case on both sides, so letter case in the login name does not
                        // matter.
                        MobileUserDetails objSubUserDetails = entities.MobileUserDetails.Where(x => x.EmailId.ToLower() == remainItemRequest.LoggedInUserName.ToLower()
                                && x.Password == userPassword && x.IsActive && x.IsDeleted == false && x.Parent_UserId == objUserDetails.Parent_UserId).FirstOrDefault();

                        if (!Object.Equals(objSubUserDetails, null))
                        {
                            // As in the owner branch, the IsActive filter means a found row always
                            // yields true here.
                            isUserVerified = objSubUserDetails.IsActive;
                        }
                        else
                        {
                            response.Message = GenericHandler.GetResourceValue("WrongPassword", culturename);
                            response.Status = GenericHandler.GetResourceValue("Failed", culturename);
                            response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            return response;
                        }
                    }
                    // The whole invoice read happens only on this branch, and it ends with the
                    // success status code.
                    if (isUserVerified)
                    {
                        // Get Invoice Data by using store Prcedure
                        responseData = entities.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber).Select(x => new RemainItemsResponseData
                        {
                            InvoiceNumber = x.InvoiceNumber,
                            Parent_InvoiceNumber = x.Parent_InvoiceNumber,
                            Id = x.Id,
                            ReceiptNumber = x.RecieptNumber == null ? string.Empty : x.RecieptNumber,
                            IsRefundedTip = x.IsRefundedTip,
                            IsRefundByAmount = x.IsRefundByAmount,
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
                            Discount = x.InvoiceDiscount == null ? 0 : x.InvoiceDiscount,
                            Reason = x.Reason == null ? string.Empty : x.Reason,
                        }).FirstOrDefault();

                        // Get Cart items list
                        var itemModel = entities.usp_GetRemainItemsList(remainItemRequest.InvoiceNumber).Select(y => new Items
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
                            Modifiers = this.GetItemModifiers(y.ItemId, responseData.Id),
                            ItemDiscounts = this.GetItemDiscount(y.ItemId, responseData.Id),
                            ItemTax = this.GetItemTaxInvoice(y.ItemId, responseData.Id),

                            InventoryID = y.InventoryID ?? 0,
                            IsInventoryItem = y.IsInventoryItem,
                        }).ToList();

                        // Sets the split-payment state of each item from MobileItemSplitDetails,
                        // keyed only by ItemId.
                        if (itemModel.Count > 0)
                        {
                            foreach (var objItemSet in itemModel)
                            {
                                // Any split record for the item marks it as split-paid;
                                // LeftQuantityAfterSplit is then computed from those records.
                                objItemSet.IsSplitItemPayment = entities.MobileItemSplitDetails.Any(x => x.ItemID == objItemSet.ItemId);
                                if (objItemSet.IsSplitItemPayment)
                                {
                                    var splitDetails = entities.MobileItemSplitDetails.Where(x => x.ItemID == objItemSet.ItemId).ToList();
                                    if (splitDetails != null && splitDetails.Count > 0)
                                    {
                                        // Sum over int? ignores null PaidQuantity values and gives
                                        // 0 for none, so the total is never null.
                                        int? paidQuntity = splitDetails.Sum(x => x.PaidQuantity);
                                        // Subtraction binds tighter than ??, so this is (Quantity
                                        // - paid) ?? 0: a Quantity of 5 with split records paying
                                        // 2 and 1 leaves 2, and a null Quantity gives 0.
                                        objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity - paidQuntity ?? 0;
                                    }
                                    else
                                    {
                                        // Reached only if the split records disappear between the
                                        // Any check and this query; the whole Quantity is then
                                        // treated as unpaid.
                                        objItemSet.LeftQuantityAfterSplit = objItemSet.Quantity ?? 0;
                                    }
                                }
                                else
                                {
                                    // Items that are not split-paid always report 0 left after
                                    // split, not their full quantity.
                                    objItemSet.LeftQuantityAfterSplit = 0;

                                }
                            }
                        }

                        // Takes the most recent gift card sale for this invoice, the one with the
                        // highest ID; older sales on the same invoice are not returned.
                        var giftcardsaledetail = entities.GiftCardSaleDetails.Where(x => x.InvoiceNumber == remainItemRequest.InvoiceNumber).OrderByDescending(x => x.ID).FirstOrDefault();
                        if (giftcardsaledetail != null)
                        {
                            string GiftCardNumber = string.Empty;
                            // The first six and last four characters stay visible and the rest
                            // becomes X, so a 16-character number shows 6 characters, 6 X and 4
                            // characters. A number shorter than ten characters makes Substring
                            // throw, which ends in the catch block's failure response.
                            var front = giftcardsaledetail.GiftCardNumber.Substring(0, 6);
                            var end = giftcardsaledetail.GiftCardNumber.Substring((giftcardsaledetail.GiftCardNumber.Length - 4), 4);

                            var mask = new string('X', giftcardsaledetail.GiftCardNumber.Length - front.Length - end.Length);

                            GiftCardNumber = front + mask + end;

                            // CreatedDateTime is sent as text via Convert.ToString, so its format
                            // follows the thread's current culture.
                            var giftcardsaledetailresponse = new GiftCardSaleDetailsResponse
                            {
                                InvoiceNumber = giftcardsaledetail.InvoiceNumber,
                                Amount = giftcardsaledetail.Amount,
                                CreatedDateTime = Convert.ToString(giftcardsaledetail.CreatedDateTime),
                                Type = giftcardsaledetail.Type,
                                UserID = giftcardsaledetail.UserID,
                                GiftCardNumber = GiftCardNumber,
                                TransactionId = giftcardsaledetail.TransactionId,
                                ID = giftcardsaledetail.ID,
                            };

                            if (giftcardsaledetailresponse != null)
                            {
                                responseData.GiftCardSaleDetails = giftcardsaledetailresponse;
                            }
                        }

                        // Order-level discounts are keyed by the header's internal Id, not by the
                        // invoice number used elsewhere.
                        var orderdiscountdetail = entities.MobileOrderDiscount.Where(x => x.InvoiceId == responseData.Id).Select(x => new OrderDiscount
                        {
                            Discount = x.Discount,
                            Price = x.Price,
                            InvoiceId = x.InvoiceId,
                            Amount = x.amount,
                            DollarOrPercent = x.dollarOrPercent,
                            CustomDiscount = x.CustomDiscount,
                        }).ToList();

                        responseData.OrderDiscounts = orderdiscountdetail;

                        // With order discounts present, the header Discount from the procedure is
                        // replaced by the sum of their Price values, and RemainingDiscount starts
                        // from that sum before refunds are taken off.
                        if (responseData.OrderDiscounts != null && responseData.OrderDiscounts.Count > 0)
                        {
                            responseData.Discount = Convert.ToDecimal(responseData.OrderDiscounts.Sum(x => x.Price));
                            responseData.RemainingDiscount = responseData.Discount;
                        }

                        decimal totaltax = 0;
                        // The payment rows are used twice: their summed TaxAmount is the remaining
                        // tax when nothing was refunded, and each row is mapped into a
                        // PaymentDetail further down.
                        var paymentDetails = entities.USP_GetPaymentDetails(remainItemRequest.InvoiceNumber).ToList();
                        var paymentResponse = new List<PaymentDetail>();
                        if (paymentDetails != null && paymentDetails.Count > 0)
                        {
                            totaltax = Convert.ToDecimal(paymentDetails.Sum(x => x.TaxAmount));
                        }

                        // Refunds are separate invoices whose Parent_InvoiceNumber points at this
                        // invoice. Only rows whose TenderType contains "refund", whose
                        // PaymentStatus contains "Success" and that are not deleted are counted.
                        var refundDetails = entities.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == remainItemRequest.InvoiceNumber && x.TenderType.Contains("refund") && x.PaymentStatus.Contains("Success") && x.IsDeleted == false).ToList();

                        // Comma-separated ids of the counted refund invoices, later split to look
                        // up the refunded item rows; two refunds with ids 101 and 105 give
                        // "101,105".
                        string invoiceIds = string.Empty;
                        if (refundDetails != null && refundDetails.Count > 0)
                        {
                            if (refundDetails.Count == 0)
                            {
                                responseData.RemainingTaxAmount = Convert.ToDecimal(responseData.TaxAmount);
                                responseData.RemainingItemODAmount = totalRefundedItemODAmount;
                            }
                            else
                            {
                                // These first assignments copy the zero starting totals; the
                                // values set after the loop replace them.
                                responseData.RemainingDiscount = totalRefundedDiscountAmount;
                                responseData.RemainingTaxAmount = totalRefundedTax;
                                responseData.RemainingItemODAmount = totalRefundedItemODAmount;

                                foreach (var objRefundDetail in refundDetails)
                                {
                                    // The comma goes in only from the second id on, so the list
                                    // never starts with a separator.
                                    if (string.IsNullOrEmpty(invoiceIds))
                                    {
                                        invoiceIds = invoiceIds + objRefundDetail.Id;
                                    }
                                    else
                                    {
                                        invoiceIds = invoiceIds + "," + objRefundDetail.Id;
                                    }

                                    // TotalRefundAmount adds up the TotalAmount of every counted
                                    // refund and later becomes RefundAmount on each refund payment
                                    // row.
                                    responseData.TotalRefundAmount = responseData.TotalRefundAmount + objRefundDetail.TotalAmount;
                                    totalRefundedDiscountAmount = totalRefundedDiscountAmount + objRefundDetail.Discount;
                                    totalRefundedTax = totalRefundedTax + Convert.ToDecimal(objRefundDetail.TaxAmount);
                                }

                                // The remaining figure is the header amount minus what the refunds
                                // took: tax of 10 with refunds carrying 3 and 2 leaves 5.
                                responseData.RemainingTaxAmount = Convert.ToDecimal(responseData.TaxAmount) - totalRefundedTax;
                                // Both RemainingDiscount and RemainingItemODAmount get the same
                                // difference, the current Discount minus the summed refund
                                // discounts.
                                responseData.RemainingDiscount = responseData.Discount - totalRefundedDiscountAmount;
                                responseData.RemainingItemODAmount = responseData.Discount - totalRefundedDiscountAmount;
                            }
                        }
                        else
                        {
                            // With no counted refunds, the remaining tax is the summed tax of the
                            // payment rows, not the header TaxAmount.
                            responseData.RemainingTaxAmount = totaltax;
                        }

                        // For each item, the tax and OD amounts already refunded are looked up in
                        // the refund invoices' own item rows, matched by item name, and taken off
                        // the item's totals.
                        if (itemModel.Count > 0)
                        {
                            foreach (var item in itemModel)
                            {
                                totalItemOnDiscount = 0;
                                totalRefundOnOnDiscount = 0;

                                // With no refunds invoiceIds is empty, Split gives one empty
                                // element, TryParse leaves invID at 0, and the lookups run against
                                // InvoiceId 0.
                                string[] refundedarr = invoiceIds.Split(',');
                                if (refundedarr.Length > 0)
                                {
                                    for (int i = 0; i < refundedarr.Length; i++)
                                    {
                                        int invID = 0;
                                        int.TryParse(refundedarr[i], out invID);
                                        totalItemOnDiscount += Convert.ToDouble(entities.MobileItemsDetails.Where(x => x.ItemName == item.ItemName && x.InvoiceId == invID).Sum(x => x.ItemTaxAmount));
                                        totalRefundOnOnDiscount += Convert.ToDouble(entities.MobileItemsDetails.Where(x => x.ItemName == item.ItemName && x.InvoiceId == invID).Sum(x => x.ItemODAmount));
                                    }
                                }

                                // Remaining tax and OD equal the item's full amounts minus what
                                // matching refund rows already carried, for example 3.0 - 2.0 =
                                // 1.0.
                                item.RemainingItemTaxAmount = item.ItemTaxAmount - totalItemOnDiscount;
                                item.RemainingItemODAmount = item.ItemODAmount - totalRefundOnOnDiscount;
                            }
                        }

                        // Expands each item into one entry per unit still left. Fully refunded
                        // items and those flagged IsRefunded add nothing.
                        foreach (var item in itemModel)
                        {
                            if (item.LeftQuantityAfterRefund >= 0 && !item.IsRefunded)
                            {
                                // The same Items object is added LeftQuantityAfterRefund times, so
                                // the entries share one instance: an item of quantity 3 with 2
                                // left appears twice, and any change to it shows in both.
                                for (int i = 0; i < item.LeftQuantityAfterRefund; i++)
                                {
                                    // When nothing of the item was refunded, its quantity equals
                                    // what is left, and the remaining amounts are reset to the
                                    // full tax and OD amounts, overriding the subtraction above.
                                    if ((item.Quantity == item.LeftQuantityAfterRefund))
                                    {
                                        item.RemainingItemTaxAmount = item.ItemTaxAmount;
                                        item.RemainingItemODAmount = item.ItemODAmount;
                                    }

                                    items.Add(item);
                                }
                            }
                        }

                        if (paymentDetails != null && paymentDetails.Count > 0)
                        {
                            foreach (var item in paymentDetails)
                            {
                                // Maps each payment row to a PaymentDetail. Common fields are
                                // copied first, then the tender type chooses which card, gift
                                // card, ACH or reference fields are added.
                                PaymentDetail objpayment = new PaymentDetail();

                                objpayment.IsTipAdjusted = item.MPDIsTipAdjusted;
                                objpayment.OrderNumber = item.MPDOrderNumber;
                                objpayment.TenderType = item.MPDTenderType;
                                objpayment.PaidAmount = item.MPDPaidAmount;
                                objpayment.CreatedDate = item.MPDCreatedDate.ToString();
                                // Account and routing numbers are copied as stored here; the ACH
                                // and invoice-check branches overwrite them with decrypted values.
                                objpayment.AccNum = item.ACHAccNum == null ? string.Empty : item.ACHAccNum;
                                objpayment.RoutingNumber = item.ACHRoutingNumber == null ? string.Empty : item.ACHRoutingNumber;
                                objpayment.Controlnumber = item.GCControlnumber == null ? string.Empty : item.GCControlnumber;
                                // Convert turns null amounts, trace numbers and IVULoto ids into
                                // 0, so the client gets zeros instead of nulls.
                                objpayment.AmountChanges = Convert.ToDouble(item.IDSAmountChanges);
                                objpayment.AmountTender = Convert.ToDouble(item.IDSAmountTender);
                                objpayment.AID = item.TIAID == null ? string.Empty : item.TIAID;
                                objpayment.AuthCode = item.TIAuthCode == null ? string.Empty : item.TIAuthCode;
                                objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                objpayment.ReceiptNumber = item.MPDReceiptNumber;
                                objpayment.PaymentMode = item.PaymentMode;
                                objpayment.PaymentStatus = item.PaymentStatus;
                                objpayment.OrderDiscount = item.OrderDiscount;
                                objpayment.OrderType = item.OrderType;
                                objpayment.TaxAmount = item.TaxAmount;
                                objpayment.ItemIds = item.ItemIds;
                                item.TipAmount = item.TipAmount;
                                objpayment.IsRefundedByAmount = item.IsRefundedByAmount == null ? false : (bool)item.IsRefundedByAmount;
                                // Tender types are compared in lower case, so "EMV" and "emv" take
                                // the same branch.
                                if (item.MPDTenderType.ToLower().Equals("emv"))
                                {
                                    objpayment.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                    objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                    objpayment.ActualCardType = item.TICardType;
                                    objpayment.CardIssuer = item.TICardIssuer;
                                    objpayment.PinFlag = item.TIPinFlag == null ? 0 : (int)item.TIPinFlag;
                                    objpayment.IsPinlessDebit = item.TI_IsPinlessDebit;
                                    objpayment.IsSignatureDebit = item.TI_IsSignatureDebit;
                                }
                                else if (item.MPDTenderType.ToLower().Equals("redeem"))
                                {
                                    objpayment.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                    objpayment.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                }
                                else if (item.MPDTenderType.ToLower().Equals("mrdc"))
                                {
                                    objpayment.ItemReference = item.ItemReference == null ? string.Empty : item.ItemReference;
                                }
                                else if (item.MPDTenderType.ToLower().Equals("ach"))
                                {
                                    // Direct ACH payments return account and routing numbers
                                    // decrypted through EncryptManager, along with the ACH
                                    // reference and transaction details.
                                    objpayment.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                    objpayment.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                    objpayment.ReferenceNumber = item.ACHReferenceNumber;
                                    objpayment.AccountType = item.ACHAccountType;
                                    objpayment.TransactionNumber = item.ACHTransactionNumber;
                                    objpayment.AchId = item.AchId == null ? 0 : (long)item.AchId;
                                }
                                else if (item.MPDTenderType.ToLower().Equals("refund"))
                                {
                                    // Every refund row carries the same total of all counted
                                    // refund invoices, not the amount of that row alone.
                                    objpayment.RefundAmount = Convert.ToDecimal(responseData.TotalRefundAmount);
                                    objpayment.RefundPaymentMode = item.PaymentMode;
                                    // The header PaymentMode is overwritten by each refund row in
                                    // turn, so with several refunds the last row's mode wins. That
                                    // mode also chooses the fields below and is copied back onto
                                    // refund rows in the second pass.
                                    responseData.PaymentMode = objpayment.RefundPaymentMode;
                                    if (responseData.PaymentMode.ToLower().Equals("cash"))
                                    {
                                        objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    }
                                    else if (responseData.PaymentMode.ToLower().Equals("emv"))
                                    {
                                        objpayment.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objpayment.ActualCardType = item.TICardType;
                                        objpayment.CardIssuer = item.TICardIssuer;
                                        objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objpayment.PinFlag = item.TIPinFlag == null ? 0 : (int)item.TIPinFlag;
                                        objpayment.IsPinlessDebit = item.TI_IsPinlessDebit;
                                        objpayment.IsSignatureDebit = item.TI_IsSignatureDebit;
                                    }
                                    else if (responseData.PaymentMode.ToLower().Equals("giftcard"))
                                    {
                                        objpayment.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objpayment.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                        objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    }
                                    else if (responseData.PaymentMode.ToLower().Equals("ach"))
                                    {
                                        objpayment.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objpayment.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        objpayment.ReferenceNumber = item.ACHReferenceNumber;
                                        objpayment.AccountType = item.ACHAccountType;
                                        objpayment.TransactionNumber = item.ACHTransactionNumber;
                                        objpayment.AchId = item.AchId == null ? 0 : (long)item.AchId;
                                    }
                                    else
                                    {
                                        // Refund modes not named above still get the terminal
                                        // trace and IVULoto values.
                                        objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                    }
                                }
                                else if (item.MPDTenderType.ToLower().Equals("cash"))
                                {
                                    objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                }
                                else if (item.MPDTenderType.ToLower().Equals("invoice"))
                                {
                                    // Invoice payments are grouped by PaymentMode: check and ACH
                                    // payments get the decrypted bank fields.
                                    if (item.PaymentMode.ToLower().Equals("check") || item.PaymentMode.ToLower().Equals("ach"))
                                    {
                                        objpayment.AccNum = EncryptManager.Decrypt(item.ACHAccNum);
                                        objpayment.RoutingNumber = EncryptManager.Decrypt(item.ACHRoutingNumber);
                                        objpayment.ReferenceNumber = item.ACHReferenceNumber;
                                        objpayment.AccountType = item.ACHAccountType;
                                        objpayment.TransactionNumber = item.ACHTransactionNumber;
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("debit") || item.PaymentMode.ToLower().Equals("credit") || item.PaymentMode.ToLower().Equals("creditcard") || item.PaymentMode.ToLower().Equals("debitcard") || item.PaymentMode.ToLower().Equals("applepay") || item.PaymentMode.ToLower().Equals("googlepay"))
                                    {
                                        objpayment.CardNumber = item.TICardNumber == null ? string.Empty : item.TICardNumber;
                                        objpayment.SystemTrace = Convert.ToInt32(item.TISystemTrace);
                                        objpayment.ActualCardType = item.TICardType;
                                        objpayment.CardIssuer = item.TICardIssuer;
                                        objpayment.IVULotoID = Convert.ToInt32(item.TIIVULotoID);
                                        objpayment.PaymentMode = "emv";
                                        objpayment.PinFlag = item.TIPinFlag == null ? 0 : (int)item.TIPinFlag;
                                        objpayment.IsPinlessDebit = item.TI_IsPinlessDebit;
                                        objpayment.IsSignatureDebit = item.TI_IsSignatureDebit;
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("paysecure"))
                                    {
                                        // PaySecure payments take trace, card and IVULoto values
                                        // from the PSR columns, not the terminal ones.
                                        objpayment.SystemTrace = Convert.ToInt32(item.PSRSystemTrace);
                                        objpayment.ActualCardType = item.PSRCardType;
                                        objpayment.CardIssuer = item.PSRCardIssuer;
                                        objpayment.IVULotoID = Convert.ToInt32(item.PSRIVULotoID);
                                    }
                                    else if (item.PaymentMode.ToLower().Equals("giftcard"))
                                    {
                                        objpayment.CardNumber = item.GCCardNumber == null ? string.Empty : item.GCCardNumber;
                                        objpayment.SystemTrace = Convert.ToInt32(item.GCSystemTrace);
                                        objpayment.Controlnumber = item.GCControlnumber;
                                        // Gift card invoice payments are reported as "redeem", the
                                        // same mode as a direct gift card redemption.
                                        objpayment.PaymentMode = "redeem";
                                    }
                                }

                                // Every row is added, including tender types that match no branch;
                                // those carry only the common fields.
                                paymentResponse.Add(objpayment);
                            }
                        }

                        // A second pass over the mapped rows adjusts refund amounts and the header
                        // total. PaymentDetails is set only when at least one payment row exists.
                        if (paymentResponse.Count > 0)
                        {
                            responseData.PaymentDetails = paymentResponse;
                            foreach (var item in responseData.PaymentDetails)
                            {
                                if (item.TenderType.ToLower().Equals("refund"))
                                {
                                    // Refund rows get the combined refund total and the header
                                    // PaymentMode set from the last refund row in the first pass.
                                    item.RefundAmount = Convert.ToDecimal(responseData.TotalRefundAmount);
                                    item.PaymentMode = item.PaymentMode;
                                    item.PaidAmount = totalRefundedTotalAmount;
                                    item.RefundPaymentMode = responseData.PaymentMode;
                                }
                                else if (item.TenderType.ToLower().Equals("invoice"))
                                {
                                    // Each invoice-tender row overwrites the header TotalAmount
                                    // with its PaidAmount, so with several such rows the last one
                                    // sets the total.
                                    responseData.TotalAmount = Convert.ToDouble(item.PaidAmount);
                                }
                                else
                                {
                                    // Payments that are neither refunds nor invoice payments
                                    // always report a RefundAmount of 0.
                                    item.RefundAmount = 0;
                                }
                            }
                        }

                        // Attaches the expanded list, which holds one entry per remaining unit, so
                        // the same item can appear more than once.
                        responseData.Items = items.ToList();
                        response.ResponseData = responseData;
                        // Success sets IsUserVerfied and the localized success status but no
                        // Message.
                        response.IsUserVerfied = isUserVerified;
                        response.Status = GenericHandler.GetResourceValue("Success", culturename);
                        response.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                    }
                    else
                    {
                        // Localized invalid-user failure; IsUserVerfied is sent as false.
                        response.Message = GenericHandler.GetResourceValue("invalidUser", culturename);
                        response.Status = GenericHandler.GetResourceValue("Failed", culturename);
                        response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        response.IsUserVerfied = isUserVerified;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the read, including conversion or Substring errors, is logged
                // and reported as Failed with the DataNotFound message in whatever culture was set
                // before it.
                response.Status = GenericHandler.GetResourceValue("Failed", culturename);
                response.StatusCode = MobileAppStaticValue.statusCodeFailed;
                response.Message = GenericHandler.GetResourceValue("DataNotFound", culturename);
                ErrorLogging.LogError(ex);
            }

            // Every path ends here except the early wrong-password returns, and the caller always
            // gets a response object rather than an exception.
            return response;
        }
    }
}
