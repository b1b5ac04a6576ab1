/*
 * Reads payment and discount records for an invoice through the Entity Framework context the
 * caller passes in, and copies each row into the app's PaymentDetail or OrderDiscount models. Each
 * method runs one stored procedure or query, maps the rows one by one into a new list and returns
 * that list, which is empty when nothing matches. The richer payment method also builds a receipt
 * link from a configured base URL and Base64 text. It picks card, gift card or bank fields by
 * tender type and payment mode. Any exception raised inside a method's try block is logged through
 * ErrorLogging and the method returns null, so callers must tell null (failure) apart from an
 * empty list (no rows).
 */
using log4net;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity.Core.Objects;
using System.Linq;
using System.Text;


namespace MobileApp.DAL
{
    /// <summary>
    /// Holds no state of its own: every method works only on its arguments and the context it is
    /// handed, so the context's lifetime stays with the caller.
    /// </summary>
    public class DLDetails
    {

        /// <summary>
        /// Method to get payment details of a transaction
        /// </summary>
        /// <param name="invoiceId"></param>
        /// <param name="dbEntities"></param>
        /// <returns></returns>
        public List<PaymentDetail> GetPaymentDetails(string invoiceId, MobileApp_Entities dbEntities)
        {
            try
            {

                List<PaymentDetail> paymentModeDetails = new List<PaymentDetail>();
                {
                    // The stored procedure runs when ToList enumerates it, so all rows for the
                    // invoice are read before mapping starts, and a database error lands in the
                    // catch below.
                    List<usp_GetMobilePaymentDetails_Result> result = dbEntities.usp_GetMobilePaymentDetails(invoiceId).ToList();
                    if (!object.Equals(result, null))
                    {
                        foreach (usp_GetMobilePaymentDetails_Result payDetail in result)
                        {
                            // CreatedDate becomes text in the current culture's default date
                            // format. A null source value converts to DateTime.MinValue rather
                            // than raising an error.
                            paymentModeDetails.Add(new PaymentDetail
                            {
                                OrderNumber = payDetail.OrderNumber,
                                CreatedOn = payDetail.CreatedOn,
                                CreatedDate = Convert.ToDateTime(payDetail.CreatedDate).ToString(),
                                TenderType = payDetail.TenderType,
                                PaidAmount = payDetail.PaidAmount
                            });
                        }
                    }
                    // An invoice with no payment rows gives an empty list here, not null.
                    return paymentModeDetails;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            // Reached only after an exception has been logged, so a null result means the lookup
            // failed.
            return null;
        }

        /// <summary>
        /// Method to get payment details of a transaction
        /// </summary>
        /// <param name="invoiceNum"></param>
        /// <param name="dbEntities"></param>
        /// <returns></returns>
        public List<PaymentDetail> GetPaymentDetailByUSP(string invoiceNum, MobileApp_Entities dbEntities)
        {
            try
            {
                // Base of every receipt link built below, read from app settings on each call. If
                // the key is absent this is null, and string concatenation treats it as empty.
                string ReceiptURL = ConfigurationManager.AppSettings["MobileReciptURL"];
                // The invoice number is the same for every row, so it is encoded once per call;
                // for example "AB" becomes "QUI=".
                string invoIdBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceNum));
                string mobileReceiptBase64 = string.Empty;
                {
                    List<USP_GetPaymentDetails_Result1> ListpaymentDetails = dbEntities.USP_GetPaymentDetails(invoiceNum).ToList();
                    List<PaymentDetail> paymentModeDetails = new List<PaymentDetail>();
                    foreach (USP_GetPaymentDetails_Result1 ListpaymentDetail in ListpaymentDetails)
                    {
                        // Reset on every row so that one row's receipt number never carries over
                        // into the next row's link.
                        if (ListpaymentDetail.MPDReceiptNumber != null)
                        {
                            mobileReceiptBase64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(ListpaymentDetail.MPDReceiptNumber));
                        }
                        else
                        {
                            mobileReceiptBase64 = string.Empty;

                        }
                        PaymentDetail paymentModeDetail = new PaymentDetail();
                        // Convert turns a null flag into false and a null number into 0, so rows
                        // with no tip, cash or terminal data still map without throwing.
                        paymentModeDetail.IsTipAdjusted = Convert.ToBoolean(ListpaymentDetail.MPDIsTipAdjusted);
                        paymentModeDetail.OrderNumber = ListpaymentDetail.MPDOrderNumber;
                        paymentModeDetail.TenderType = ListpaymentDetail.MPDTenderType;
                        paymentModeDetail.PaidAmount = ListpaymentDetail.MPDPaidAmount;
                        paymentModeDetail.CreatedDate = (Convert.ToDateTime(ListpaymentDetail.MPDCreatedDate)).ToString(); ;
                        paymentModeDetail.CreatedOn = ListpaymentDetail.MPDCreatedOn;
                        // Text fields for bank, gift card and terminal data default to empty when
                        // null. The tender-type branches below may overwrite some of them with
                        // decrypted or raw values.
                        paymentModeDetail.AccNum = ListpaymentDetail.ACHAccNum == null ? string.Empty : ListpaymentDetail.ACHAccNum;
                        paymentModeDetail.RoutingNumber = ListpaymentDetail.ACHRoutingNumber == null ? string.Empty : ListpaymentDetail.ACHRoutingNumber;
                        paymentModeDetail.Controlnumber = ListpaymentDetail.GCControlnumber == null ? string.Empty : ListpaymentDetail.GCControlnumber;
                        paymentModeDetail.AmountChanges = Convert.ToDouble(ListpaymentDetail.IDSAmountChanges);
                        paymentModeDetail.AmountTender = Convert.ToDouble(ListpaymentDetail.IDSAmountTender);
                        paymentModeDetail.AID = ListpaymentDetail.TIAID == null ? string.Empty : ListpaymentDetail.TIAID;
                        paymentModeDetail.AuthCode = ListpaymentDetail.TIAuthCode == null ? string.Empty : ListpaymentDetail.TIAuthCode;
                        paymentModeDetail.IVULotoID = Convert.ToInt32(ListpaymentDetail.TIIVULotoID);
                        paymentModeDetail.ReceiptNumber = ListpaymentDetail.MPDReceiptNumber;
                        // With invoice "AB" and receipt "12" the link is the base URL followed by
                        // "QUI=&RecieptNumber=MTI=". With a null receipt number it ends in
                        // "&RecieptNumber=".
                        paymentModeDetail.ReceiptURL = ReceiptURL + invoIdBase64 + "&RecieptNumber=" + mobileReceiptBase64;
                        paymentModeDetail.PaymentStatus = ListpaymentDetail.PaymentStatus;
                        paymentModeDetail.TipAmount = ListpaymentDetail.TipAmount;
                        // Mapping a null PaymentMode to empty is what lets the refund and invoice
                        // branches call ToLower on it without their own null check.
                        paymentModeDetail.PaymentMode = ListpaymentDetail.PaymentMode == null ? string.Empty : ListpaymentDetail.PaymentMode;
                        paymentModeDetail.OrderDiscount = ListpaymentDetail.OrderDiscount;
                        paymentModeDetail.OrderType = ListpaymentDetail.OrderType;
                        paymentModeDetail.TaxAmount = ListpaymentDetail.TaxAmount;
                        // A missing refund flag is reported as false.
                        paymentModeDetail.IsRefundedByAmount = ListpaymentDetail.IsRefundedByAmount.HasValue == true ? ListpaymentDetail.IsRefundedByAmount.Value : false;
                        paymentModeDetail.Type = ListpaymentDetail.Type;
                        paymentModeDetail.ReceiptShortUrl = ListpaymentDetail.ReceiptShortUrl == null ? string.Empty : ListpaymentDetail.ReceiptShortUrl;
                        paymentModeDetail.ItemIds = ListpaymentDetail.ItemIds;
                        paymentModeDetail.SplitItemIds = ListpaymentDetail.SplitItemIds;
                        // Tender types are compared in lower case, so "EMV" and "emv" reach the
                        // same branch. A null MPDTenderType makes ToLower throw, which sends the
                        // whole call to the catch and returns null. A tender type that matches no
                        // branch keeps only the common fields set above.
                        if (ListpaymentDetail.MPDTenderType.ToLower().Equals("emv"))
                        {
                            paymentModeDetail.CardNumber = ListpaymentDetail.TICardNumber == null ? string.Empty : ListpaymentDetail.TICardNumber;
                            paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.TISystemTrace);
                            paymentModeDetail.ActualCardType = ListpaymentDetail.TICardType;
                            paymentModeDetail.CardIssuer = ListpaymentDetail.TICardIssuer;
                            // A missing PIN flag is reported as 0.
                            paymentModeDetail.PinFlag = ListpaymentDetail.TIPinFlag.HasValue == true ? ListpaymentDetail.TIPinFlag.Value : 0;
                            paymentModeDetail.IsPinlessDebit = ListpaymentDetail.TI_IsPinlessDebit;
                            paymentModeDetail.IsSignatureDebit = ListpaymentDetail.TI_IsSignatureDebit;
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("redeem"))
                        {
                            paymentModeDetail.CardNumber = ListpaymentDetail.GCCardNumber == null ? string.Empty : ListpaymentDetail.GCCardNumber;
                            paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.GCSystemTrace);
                            // Controlnumber is set again from the raw column, so on redeem rows a
                            // missing control number comes back as null rather than the empty
                            // string set earlier.
                            paymentModeDetail.Controlnumber = ListpaymentDetail.GCControlnumber;
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("refund"))
                        {
                            // Card fields are copied only when both the card type and the issuer
                            // are present. A refund without them reports an empty card number and
                            // trace 0, and leaves the card type and issuer unset.
                            if (ListpaymentDetail.TICardType != null && ListpaymentDetail.TICardIssuer != null)
                            {
                                paymentModeDetail.CardNumber = ListpaymentDetail.TICardNumber == null ? string.Empty : ListpaymentDetail.TICardNumber;
                                paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.TISystemTrace);
                                paymentModeDetail.ActualCardType = ListpaymentDetail.TICardType;
                                paymentModeDetail.CardIssuer = ListpaymentDetail.TICardIssuer;
                            }
                            else
                            {
                                paymentModeDetail.CardNumber = string.Empty;
                                paymentModeDetail.SystemTrace = 0;
                            }
                            // In a refund, bank details are decrypted only when PaymentMode is
                            // "ach". A null PaymentMode has already been mapped to empty above.
                            if (paymentModeDetail.PaymentMode.ToLower().Equals("ach"))
                            {
                                paymentModeDetail.AccNum = EncryptManager.Decrypt(ListpaymentDetail.ACHAccNum); //To decrypt the encrypted data
                                paymentModeDetail.RoutingNumber = EncryptManager.Decrypt(ListpaymentDetail.ACHRoutingNumber); //To decrypt the encrypted data
                                paymentModeDetail.ReferenceNumber = ListpaymentDetail.ACHReferenceNumber;
                                paymentModeDetail.AccountType = ListpaymentDetail.ACHAccountType;
                                paymentModeDetail.TransactionNumber = ListpaymentDetail.ACHTransactionNumber;
                                paymentModeDetail.AchId = ListpaymentDetail.AchId == null ? 0 : (long)ListpaymentDetail.AchId;
                            }
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("cash"))
                        {
                            // Cash rows add only the terminal trace, which becomes 0 when the
                            // column is null.
                            paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.TISystemTrace);
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("mrdc"))
                        {
                            // Rows with this tender type add only the item reference on top of the
                            // common fields.
                            paymentModeDetail.ItemReference = ListpaymentDetail.ItemReference;
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("ach"))
                        {
                            // Replaces the raw account and routing numbers copied earlier with
                            // their decrypted values. The same six bank fields are filled in the
                            // refund branch and the invoice branch.
                            paymentModeDetail.AccNum = EncryptManager.Decrypt(ListpaymentDetail.ACHAccNum); //To decrypt the encrypted data
                            paymentModeDetail.RoutingNumber = EncryptManager.Decrypt(ListpaymentDetail.ACHRoutingNumber); //To decrypt the encrypted data
                            paymentModeDetail.ReferenceNumber = ListpaymentDetail.ACHReferenceNumber;
                            paymentModeDetail.AccountType = ListpaymentDetail.ACHAccountType;
                            paymentModeDetail.TransactionNumber = ListpaymentDetail.ACHTransactionNumber;
                            paymentModeDetail.AchId = ListpaymentDetail.AchId == null ? 0 : (long)ListpaymentDetail.AchId;
                        }
                        else if (ListpaymentDetail.MPDTenderType.ToLower().Equals("invoice"))
                        {
                            // Invoice payments branch again on PaymentMode. Check and ACH share
                            // the bank fields, the six card and wallet modes share the terminal
                            // fields, and paysecure and giftcard read their own columns. Any other
                            // mode adds nothing.
                            if (paymentModeDetail.PaymentMode.ToLower().Equals("check") || paymentModeDetail.PaymentMode.ToLower().Equals("ach"))
                            {
                                paymentModeDetail.AccNum = EncryptManager.Decrypt(ListpaymentDetail.ACHAccNum); //To decrypt the encrypted data
                                paymentModeDetail.RoutingNumber = EncryptManager.Decrypt(ListpaymentDetail.ACHRoutingNumber); //To decrypt the encrypted data
                                paymentModeDetail.ReferenceNumber = ListpaymentDetail.ACHReferenceNumber;
                                paymentModeDetail.AccountType = ListpaymentDetail.ACHAccountType;
                                paymentModeDetail.TransactionNumber = ListpaymentDetail.ACHTransactionNumber;
                                paymentModeDetail.AchId = ListpaymentDetail.AchId == null ? 0 : (long)ListpaymentDetail.AchId;
                            }
                            else if (paymentModeDetail.PaymentMode.ToLower().Equals("debit") || paymentModeDetail.PaymentMode.ToLower().Equals("credit") || paymentModeDetail.PaymentMode.ToLower().Equals("creditcard") || paymentModeDetail.PaymentMode.ToLower().Equals("debitcard") || paymentModeDetail.PaymentMode.ToLower().Equals("applepay") || paymentModeDetail.PaymentMode.ToLower().Equals("googlepay"))
                            {
                                paymentModeDetail.CardNumber = ListpaymentDetail.TICardNumber == null ? string.Empty : ListpaymentDetail.TICardNumber;
                                paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.TISystemTrace);
                                paymentModeDetail.ActualCardType = ListpaymentDetail.TICardType;
                                paymentModeDetail.CardIssuer = ListpaymentDetail.TICardIssuer;
                                paymentModeDetail.IVULotoID = Convert.ToInt32(ListpaymentDetail.TIIVULotoID);
                                paymentModeDetail.PinFlag = ListpaymentDetail.TIPinFlag.HasValue == true ? ListpaymentDetail.TIPinFlag.Value : 0;
                                paymentModeDetail.IsPinlessDebit = ListpaymentDetail.TI_IsPinlessDebit;
                                paymentModeDetail.IsSignatureDebit = ListpaymentDetail.TI_IsSignatureDebit;
                            }
                            else if (paymentModeDetail.PaymentMode.ToLower().Equals("paysecure"))
                            {
                                // Unlike the other branches, a null card number is kept as null
                                // here.
                                paymentModeDetail.CardNumber = ListpaymentDetail.IDSCardNumber;
                                paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.PSRSystemTrace);
                                paymentModeDetail.ActualCardType = ListpaymentDetail.PSRCardType;
                                paymentModeDetail.CardIssuer = ListpaymentDetail.PSRCardIssuer;
                                paymentModeDetail.IVULotoID = Convert.ToInt32(ListpaymentDetail.PSRIVULotoID);
                            }
                            else if (paymentModeDetail.PaymentMode.ToLower().Equals("giftcard"))
                            {
                                paymentModeDetail.CardNumber = ListpaymentDetail.GCCardNumber == null ? string.Empty : ListpaymentDetail.GCCardNumber;
                                paymentModeDetail.SystemTrace = Convert.ToInt32(ListpaymentDetail.GCSystemTrace);
                                // As in the redeem branch, this replaces the empty-string default
                                // with the raw control number, which may be null.
                                paymentModeDetail.Controlnumber = ListpaymentDetail.GCControlnumber;
                            }
                        }

                        // Both split lists are null on every returned detail. ItemIds and
                        // SplitItemIds above are the only split data this method fills in.
                        paymentModeDetail.SplitOrderDiscounts = null;
                        paymentModeDetail.SplitItems = null;

                        // Rows are added in the order the stored procedure returns them.
                        paymentModeDetails.Add(paymentModeDetail);
                    }
                    // An invoice with no payment rows gives an empty list, and null only comes
                    // from the catch path.
                    return paymentModeDetails;
                }
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            return null;
        }
        /// <summary>
        /// Loads the discount rows stored for one numeric invoice id and copies them into
        /// OrderDiscount models. It returns an empty list when the invoice has none and null when
        /// the query or the mapping throws.
        /// </summary>
        public List<OrderDiscount> GetOrderDiscount(int InvoiceId, MobileApp_Entities dbEntities)
        {
            try
            {
                {
                    // The Where filter becomes part of the database query and runs at ToList, so
                    // only this invoice's rows are fetched.
                    List<MobileOrderDiscount> lstMobOrderdiscount = dbEntities.MobileOrderDiscount.Where(x => x.InvoiceId == InvoiceId).ToList<MobileOrderDiscount>();
                    List<OrderDiscount> lst = new List<OrderDiscount>();
                    foreach (MobileOrderDiscount item in lstMobOrderdiscount)
                    {
                        OrderDiscount MobOrder = new OrderDiscount();
                        MobOrder.ID = item.ID;
                        // A null DiscountID is reported as 0.
                        MobOrder.DiscountID = item.DiscountID == null ? 0 : (int)item.DiscountID;
                        MobOrder.Discount = item.Discount;
                        MobOrder.Price = item.Price;
                        MobOrder.InvoiceId = item.InvoiceId;
                        MobOrder.Amount = item.amount;
                        MobOrder.DollarOrPercent = item.dollarOrPercent;
                        MobOrder.CustomDiscount = item.CustomDiscount;

                        lst.Add(MobOrder);

                    }
                    // List order follows the order in which the query returned the rows.
                    return lst;
                } 
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
            // Reached only after an exception has been logged, so null marks a failed lookup
            // rather than an invoice without discounts.
            return null;
        }
 
    }
}
