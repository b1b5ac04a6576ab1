/*
 * Saves a mobile point-of-sale order as an invoice and settles it by tender type (sale, issued
 * invoice, refund or gift-card redemption) inside one database transaction. SaveInvoiceDetails
 * first looks up the logged-in user. It then reuses an open order's invoice number or draws a new
 * one, makes a receipt number and a short receipt link, and writes the InvoiceDetails row. A
 * second switch on TenderType sends the payment to the processing server, parses its '&'-joined
 * key=value reply, and writes item, modifier, discount, tax, split and payment rows. Exceptions
 * roll the transaction back, and several early returns leave before the commit.
 */
using ACHProfitStar.ModelAch;
using BerTlv;
using DigitalGiftCard;
using MobileApp.Business;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns a CashReceiptResponse whose StatusCode, Status and Message tell the caller what
        /// happened. Exceptions raised inside are caught here and turned into a failed response.
        /// The request object is changed along the way: InvoiceNumber, ReceiptNumber, SubUserId,
        /// PaymentMethod, PaymentMode, several CardDetail fields and the posted split items are
        /// rewritten, and some of them are handed back in the response. TenderType must be set,
        /// because a null value fails at the first ToLower inside the transaction and ends as
        /// InvoiceNotGenerated after a rollback.
        /// </summary>
        public CashReceiptResponse SaveInvoiceDetails(InvoiceDetailsRequest invoiceDetailRequest)
        {
            #region Variable Declaration

            // objInvoiceDetails is the value returned on every path. Several branches replace it
            // with a response built by a helper, so any field set on it before such a call is lost
            // unless it is set again afterwards.
            CashReceiptResponse objInvoiceDetails = new CashReceiptResponse();
            CashReceiptResponseData objData = new CashReceiptResponseData();
            // objData takes the instance returned by RemoveNullValues instead of the one just
            // created. It gathers TransactionInfo, PaymentDetails, the processor's extra reply
            // field and the running paid split totals. On the paths that send a transaction it
            // becomes ResponseData.
            objData = RemoveNullValues();
            // objGiftCardRequest is only filled by the gift card refund and gift card redeem
            // paths. GenericHandler.GetFormattedGiftCardRequest then formats it into the text sent
            // to the server.
            GiftCardRequest objGiftCardRequest = new Model.GiftCardRequest();
            // transactionRequest is rebuilt by the cash or card request builders in each branch
            // before it is formatted into the string sent to the server. The instance created here
            // is replaced before any use.
            TransactionRequest transactionRequest = new TransactionRequest();
            // objTransactionResponse holds the transaction detail loaded after an approved payment
            // and is passed to the mail and response builders. The card branches also copy the
            // extra reply field into it. It stays the fresh instance when no lookup runs.
            TransactionResponseModel objTransactionResponse = new TransactionResponseModel();
            // objTransactionInfoStatus receives the status code and status text parsed from every
            // processor reply. The failure branches copy it into the response fields.
            TransactionInfoStatus objTransactionInfoStatus = new TransactionInfoStatus();
            // invoiceDetail is the invoice entity being saved. It is built by the first tender
            // switch, replaced by the tracked row for reopened orders, and its Id links every
            // child row.
            InvoiceDetails invoiceDetail = new InvoiceDetails();
            MerchantInfo getMerchantDetails = new MerchantInfo();
            // invoiceItems, splitItemDetails and paymentDetail are single entity instances shared
            // by all branches. The item loops fill the same invoiceItems object before each Add
            // and SaveChanges, and read its ItemId right after the save to link the item's
            // modifiers, discounts and taxes.
            MobileItemsDetails invoiceItems = new MobileItemsDetails();
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            MobilePaymentDetail paymentDetail = new MobilePaymentDetail();
            List<PaymentDetail> lstPaymentDetail = new List<PaymentDetail>();

            // TransactionId is the processor's transaction id cut out of the reply text. The cash
            // and redeem paths convert it with Convert.ToInt32 for the payment row, so a value
            // that is not a whole number throws there and rolls the save back.
            string TransactionId = string.Empty;
            int userId = 0;
            // itemIds, refundedItemIds and splitItemIds are comma-joined id lists built in the
            // item loops and stored on payment and invoice rows. For example, items saved with ids
            // 101 and 102 give "101,102", and a third item with id 105 makes it "101,102,105".
            string itemIds = string.Empty;
            string refundedItemIds = string.Empty;
            string splitItemIds = string.Empty;
            // cardNumber stays empty for cash and invoice tenders. The card branches fill it from
            // the track 2 text and the redeem branch from the decoded gift card number. Responses
            // only show its last four characters.
            string cardNumber = string.Empty;
            // cardData is passed as the track data to the cash request builder. The emv refund
            // case refills it from the track 2 text when a system trace is given.
            string cardData = string.Empty;
            // response holds the reply cut at '&'. statusTransaction and message hold its first
            // and second fields cut at '=', so index 1 of each is the value part.
            string[] response = null;
            string[] statusTransaction = null;
            string[] message = null;
            // firstDataResponse holds the 26th reply field split at '=', filled only when the
            // reply has more than 25 fields.
            string[] firstDataResponse = null;
            string responseNew = string.Empty;
            string invoiceNumberStr = string.Empty;
            // receiptNumberFromEMV is filled from chip data in the chip and contactless branches
            // only. Every other branch passes it to the request builders unfilled.
            string receiptNumberFromEMV = string.Empty;
            // userLanguage selects the resource text for messages. It keeps its initial value
            // until the user row is found, so failures before that point look up resources without
            // the user's language.
            string userLanguage = string.Empty;
            // totalAmountItemWise is the sum of the saved item amounts. It is compared with
            // objData.PaidSubtotalAmount to report how much of the item total a split payment
            // leaves unpaid.
            double totalAmountItemWise = 0;

            // Filled only by a successful ACH refund. These hold the id and transaction number of
            // the ACH record whose refund reference matches the reply, and they are stored on the
            // refund's invoice and payment rows.
            long refundAchTransactionInfoId = 0;
            string refundAchTransactionNumber = string.Empty;

            // appName is passed unchanged to the response builders.
            string appName = invoiceDetailRequest.AppName;
            // receiptUrl is the shortened receipt link saved on payment rows. shortedreceiptUrl is
            // the long form, made of the configured base URL and the encoded receipt number.
            string receiptUrl = string.Empty;
            string shortedreceiptUrl = string.Empty;
            // isExistingInvoiceNumber is 1 when an open order was found and its invoice number
            // reused. It decides whether the invoice row is updated in place or inserted, and in
            // the redeem branch whether the order's earlier payment state is read back.
            int isExistingInvoiceNumber = 0;

            // IsReceiptLogoFlagEnable comes from the merchant's ReceiptConfiguration row and stays
            // false without one. It only feeds PopulateMailerBody.
            bool IsReceiptLogoFlagEnable = false;

            #endregion Variable Declaration

            // The outer guard catches failures outside the transaction block, such as creating the
            // context or starting the transaction. It reports InvoiceNotGenerated and logs the
            // exception; there is nothing to roll back here.
            try
            {
                // Every SaveChanges below runs inside the transaction begun on this context, so
                // nothing written is kept unless Commit runs. Leaving the using block without
                // Commit discards the writes when the transaction is disposed.
                using (MobileApp_Entities mbEntity = new MobileApp_Entities())
                {
                    using (System.Data.Entity.DbContextTransaction dbContextTransaction = mbEntity.Database.BeginTransaction())
                    {
                        // Any exception in the invoice logic, including indexing into a malformed
                        // processor reply, lands in the catch below. That catch rolls back
                        // everything saved so far in this call.
                        try
                        {
                            // Resolves the user by login name and ParentUserId through a stored
                            // procedure and takes the first row. With no row, all invoice work is
                            // skipped and the final else reports InvoiceNotGenerated.
                            var getUserDetial = mbEntity.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                            if (!object.Equals(getUserDetial, null))
                            {
                                // Looked up as soon as the user is known, so every later message
                                // uses the user's language, including the failure messages in the
                                // catch blocks.
                                userLanguage = GetUserLanguage(Convert.ToInt32(getUserDetial.UserId), Convert.ToBoolean(getUserDetial.IsSubUser));

                                // An OpenOrderID means the app is settling an order saved earlier.
                                // The order's child rows are cleared here so that the items posted
                                // now replace them instead of being added next to them.
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.OpenOrderID))
                                {
                                    // Convert.ToInt32 throws on non-numeric text, which ends in
                                    // the rollback path. An id of 0 or less skips the reuse, and a
                                    // new invoice is created as for a fresh sale.
                                    int InvoId = invoiceDetailRequest.OpenOrderID == null ? 0 : Convert.ToInt32(invoiceDetailRequest.OpenOrderID);
                                    if (InvoId > 0)
                                    {
                                        // Orders belong to the merchant account, so a sub-user is
                                        // checked against its parent's id. For example, sub-user
                                        // 42 with parent 7 can reopen orders whose UserId or
                                        // Parent_UserID is 7.
                                        int merchantUserId = Convert.ToBoolean(getUserDetial.IsSubUser) ? Convert.ToInt32(getUserDetial.Parent_UserId) : (getUserDetial.UserId ?? 0);
                                        // Only an order with that id owned by the merchant
                                        // matches. When none matches, invoiceNum is null and
                                        // reading its InvoiceNumber throws, which rolls the save
                                        // back.
                                        var invoiceNum = mbEntity.InvoiceDetails.Where(x => x.Id == InvoId && (x.UserId == merchantUserId || x.Parent_UserID == merchantUserId)).FirstOrDefault();
                                        // The found invoice number is written onto the request, so
                                        // the numbering step below keeps it instead of drawing a
                                        // new one.
                                        invoiceDetailRequest.InvoiceNumber = invoiceNum.InvoiceNumber;
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                        {
                                            // Marks the later save as an update of this existing
                                            // invoice row rather than an insert.
                                            isExistingInvoiceNumber = 1;

                                            // Old order-level discounts are deleted one row at a
                                            // time, each with its own SaveChanges. The posted
                                            // OrderDiscounts are inserted again once the invoice
                                            // is saved.
                                            List<MobileOrderDiscount> getOrderDetailsByInvoiceId = mbEntity.MobileOrderDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (getOrderDetailsByInvoiceId != null && getOrderDetailsByInvoiceId.Count > 0)
                                            {
                                                foreach (MobileOrderDiscount mobileOrderDiscount in getOrderDetailsByInvoiceId)
                                                {
                                                    mbEntity.Entry(mobileOrderDiscount).State = System.Data.Entity.EntityState.Deleted;
                                                    mbEntity.SaveChanges();
                                                }
                                            }
                                            // Before the old item rows are deleted, inventory
                                            // items get their quantity returned to stock. The new
                                            // item rows can then deduct stock again without the
                                            // same quantity being taken twice.
                                            List<MobileItemsDetails> getMobileItemsDetails = mbEntity.MobileItemsDetails.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (getMobileItemsDetails != null && getMobileItemsDetails.Count > 0)
                                            {
                                                foreach (MobileItemsDetails mobileItemsDetails in getMobileItemsDetails)
                                                {
                                                    if (mobileItemsDetails.IsInventoryItem == true)
                                                    {
                                                        // Stock is only touched for inventory items with a
                                                        // positive InventoryID whose name is not "gift card"
                                                        // in any letter case. The same test guards the
                                                        // deduction when items are saved.
                                                        if (mobileItemsDetails.InventoryID > 0 && (mobileItemsDetails.ItemName.ToLower() != "gift card"))
                                                        {
                                                            // InventoryID and Quantity fall back to 0 when null.
                                                            // The old row's ItemId and the table name
                                                            // "MobileItemsDetails" are passed to
                                                            // blQuantitymanage along with them.
                                                            blQuantitymanage.AddInventoryItemStock(mobileItemsDetails.InventoryID ?? 0, mobileItemsDetails.Quantity ?? 0, mobileItemsDetails.ItemId, "MobileItemsDetails", mbEntity);
                                                        }
                                                    }
                                                    mbEntity.Entry(mobileItemsDetails).State = System.Data.Entity.EntityState.Deleted;
                                                    mbEntity.SaveChanges();
                                                }
                                            }
                                            // Modifier rows also return their quantity to modifier
                                            // stock before deletion, mirroring the deduction made
                                            // when they were saved.
                                            List<MobileItemModifier> getMobileItemModifiers = mbEntity.MobileItemModifier.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (getMobileItemModifiers != null && getMobileItemModifiers.Count > 0)
                                            {
                                                foreach (MobileItemModifier itemModifier in getMobileItemModifiers)
                                                {
                                                    if (itemModifier != null)
                                                    {
                                                        // ModifierID goes through Convert.ToInt32, so a null
                                                        // id reaches blQuantitymanage as 0.
                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(itemModifier.ModifierID), itemModifier.Quantity, itemModifier.ID, "MobileItemModifier", mbEntity);
                                                    }
                                                    mbEntity.Entry(itemModifier).State = System.Data.Entity.EntityState.Deleted;
                                                    mbEntity.SaveChanges();
                                                }
                                            }
                                            // Item discounts and item tax rows carry no stock, so
                                            // they are deleted outright and the posted ones are
                                            // inserted later.
                                            List<MobileItemDiscount> getMobileItemDiscount = mbEntity.MobileItemDiscount.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (getMobileItemDiscount != null && getMobileItemDiscount.Count > 0)
                                            {
                                                foreach (MobileItemDiscount itemDiscount in getMobileItemDiscount)
                                                {
                                                    mbEntity.Entry(itemDiscount).State = System.Data.Entity.EntityState.Deleted;
                                                    mbEntity.SaveChanges();
                                                }
                                            }
                                            List<MobileItemTaxInvoice> getMobileItemTaxInvoice = mbEntity.MobileItemTaxInvoice.Where(x => x.InvoiceId == InvoId).ToList();
                                            if (getMobileItemTaxInvoice != null && getMobileItemTaxInvoice.Count > 0)
                                            {
                                                foreach (MobileItemTaxInvoice mbItemTaxInvoice in getMobileItemTaxInvoice)
                                                {
                                                    mbEntity.Entry(mbItemTaxInvoice).State = System.Data.Entity.EntityState.Deleted;
                                                    mbEntity.SaveChanges();
                                                }
                                            }
                                        }
                                    }
                                }

                                // Without an invoice number a new one is drawn from Get6Digits.
                                // When CheckInvoiceAlreadyExists reports a clash, one more number
                                // is drawn and the flag is reset, so the invoice is inserted as
                                // new either way.
                                if (string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                                {
                                    invoiceNumberStr = Get6Digits();
                                    isExistingInvoiceNumber = CheckInvoiceAlreadyExists(invoiceNumberStr);
                                    if (isExistingInvoiceNumber > 0)
                                    {
                                        invoiceNumberStr = Get6Digits();
                                        isExistingInvoiceNumber = 0;
                                    }
                                }
                                else
                                {
                                    // With a reopened order the reused number is kept as it came
                                    // from the order row.
                                    invoiceNumberStr = invoiceDetailRequest.InvoiceNumber;
                                }

                                #region generate receiptNumber

                                string receiptNumber1 = string.Empty;
                                // Receipt numbers are only made for cash, refund, emv and redeem
                                // tenders, compared in lower case against the MessageLog names. An
                                // invoice tender leaves receiptNumber1 unset. A clash reported by
                                // CheckReceiptNumberAlreadyExists triggers one more draw.
                                if (invoiceDetailRequest.TenderType.ToLower().Equals(MessageLog.Cash.ToString().ToLower()) || invoiceDetailRequest.TenderType.ToLower().Equals(MessageLog.Refund.ToString().ToLower()) || invoiceDetailRequest.TenderType.ToLower().Equals(MessageLog.EMV.ToString().ToLower()) || invoiceDetailRequest.TenderType.ToLower().Equals(MessageLog.Redeem.ToString().ToLower()))
                                {
                                    receiptNumber1 = Get6Digits();
                                    if (CheckReceiptNumberAlreadyExists(receiptNumber1) > 0)
                                    {
                                        receiptNumber1 = Get6Digits();
                                    }
                                }

                                #endregion generate receiptNumber

                                #region Receipt URL

                                // The base receipt link is read from the MobileReciptURL app
                                // setting, and the encoded receipt number is appended to it.
                                var RecieptURL = ConfigurationManager.AppSettings["MobileReciptURL"];

                                // The receipt number is Base64-encoded from its UTF-8 bytes to
                                // give the link reference. For example, "123456" becomes
                                // "MTIzNDU2".
                                string invoiceRefNo = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(receiptNumber1));

                                shortedreceiptUrl = RecieptURL + invoiceRefNo;

                                // The async URL shortener is run on a pool thread and waited on
                                // synchronously. Wait rethrows a failure as an AggregateException,
                                // which rolls back the whole save.
                                var task = Task.Run(async () =>
                                {
                                    return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl);
                                });
                                task.Wait();

                                // Task.Run returns a task object, so receiptUrl is taken from the
                                // result's shortUrl.
                                if (task != null)
                                {
                                    receiptUrl = task.Result.shortUrl;
                                }
                                else
                                {
                                    receiptUrl = shortedreceiptUrl;
                                }
                                #endregion

                                // userId is the merchant account that owns the sale: the parent
                                // for a sub-user, or the user's own id otherwise. A sub-user's own
                                // id is kept on the request as SubUserId, which later becomes the
                                // gift card and ACH EmployeeId.
                                if (Convert.ToBoolean(getUserDetial.IsSubUser) == true)
                                {
                                    userId = Convert.ToInt32(getUserDetial.Parent_UserId);
                                    invoiceDetailRequest.SubUserId = getUserDetial.UserId ?? 0;
                                }
                                else
                                {
                                    userId = getUserDetial.UserId ?? 0;
                                }

                                // Merchant details supply the processor request fields, the
                                // merchant time zone for IssueDate, the logo path and the gift
                                // card merchant id. They are loaded for the owning account, not
                                // the sub-user.
                                getMerchantDetails = GetMerchantDetails(userId, false);
                                var IsReviewFlagEnable = false;
                                // Copies the request's review-generation choice into a flag that
                                // is passed to the mail builders.
                                if (invoiceDetailRequest.IsReviewGenerationEnable)
                                {
                                    IsReviewFlagEnable = true;
                                }
                                else
                                {
                                    IsReviewFlagEnable = false;
                                }

                                // Set before the request is handed to the mapping and
                                // request-building helpers, so the request they receive carries
                                // the generated receipt number.
                                invoiceDetailRequest.ReceiptNumber = receiptNumber1;
                                if (!string.IsNullOrEmpty(invoiceDetailRequest.DeviceType))
                                    invoiceDetailRequest.DeviceType = invoiceDetailRequest.DeviceType;

                                // The receipt configuration is looked up per merchant account
                                // (userId), not per sub-user.
                                var receiptConfiguration = mbEntity.ReceiptConfiguration.Where(x => x.UserID == (userId)).FirstOrDefault();

                                if (receiptConfiguration != null)
                                {
                                    IsReceiptLogoFlagEnable = receiptConfiguration.IsReceiptLogoFlagEnable;
                                }
                                else
                                {
                                    IsReceiptLogoFlagEnable = false;
                                }

                                // In this first pass over the tender type,
                                // GenericHandler.SetInvoiceDetailsValue maps the request to a
                                // fresh InvoiceDetails and the case adds tender-specific fields.
                                // An unknown tender keeps the empty entity made above, and the
                                // second switch reports it as InvoiceNotGenerated.
                                switch (invoiceDetailRequest.TenderType.ToLower())
                                {
                                    case "cash":

                                        // Cash sales record the Cash payment mode and the order
                                        // discount. Convert.ToDecimal turns a null discount into
                                        // 0.
                                        invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                        invoiceDetail.PaymentMode = MessageLog.Cash.ToString();
                                        invoiceDetail.Discount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                        break;

                                    case "invoice":
                                        // Recurring settings only apply to invoice tenders.
                                        // RecurringEndDate ends up null whenever the invoice is
                                        // not recurring or no end date was sent.
                                        invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                        invoiceDetail.IsRecurringPayment = Convert.ToBoolean(invoiceDetailRequest.IsRecurringPayment);
                                        if (invoiceDetailRequest.IsRecurringPayment)
                                        {
                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringEndDate))
                                                invoiceDetail.RecurringEndDate = invoiceDetail.RecurringEndDate;
                                            else
                                                invoiceDetail.RecurringEndDate = null;
                                        }
                                        else
                                        {
                                            invoiceDetail.RecurringEndDate = null;
                                        }
                                        break;

                                    case "refund":
                                        // Refunds keep the tip flag, reason and parent invoice
                                        // number so the refund invoice can be tied back to the
                                        // original order. cardNumber is still unset at this point.
                                        invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                        invoiceDetail.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                        invoiceDetail.Reason = invoiceDetailRequest.Reason;
                                        invoiceDetail.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                                        invoiceDetail.InvoiceNumber = invoiceNumberStr;
                                        invoiceDetail.CardNumber = cardNumber;
                                        invoiceDetail.Discount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                        break;

                                    case "redeem":
                                        // Redeem invoices are linked to their parent invoice
                                        // number, take the generated number, and are marked with
                                        // the Redeem payment mode.
                                        invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                        invoiceDetail.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber;
                                        invoiceDetail.InvoiceNumber = invoiceNumberStr;
                                        invoiceDetail.PaymentMode = MessageLog.Redeem.ToString();
                                        invoiceDetail.Discount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                        break;

                                    case "emv":

                                        // Emv tenders keep what the mapper produced. Card number
                                        // and payment status are filled in after the processor
                                        // replies.
                                        invoiceDetail = GenericHandler.SetInvoiceDetailsValue(invoiceDetailRequest);
                                        break;

                                    default:
                                        break;
                                }

                                // For a reopened order, the tracked row is loaded again by invoice
                                // number and replaces the entity mapped above. Only the fields
                                // assigned here come from the request; the tender-specific values
                                // set in the first switch are not carried over.
                                if (isExistingInvoiceNumber > 0)
                                {
                                    invoiceDetail = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                                    invoiceDetail.InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
                                    invoiceDetail.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                    // CreatedBy and CreatedDate are reset to the current user and
                                    // UTC time each time the order is settled again.
                                    invoiceDetail.CreatedDate = DateTime.UtcNow;
                                    invoiceDetail.UserId = getUserDetial.UserId;
                                    invoiceDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                    invoiceDetail.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                    invoiceDetail.Parent_UserID = Convert.ToInt32(getUserDetial.Parent_UserId);
                                    // Id is set to the open order id, the id the row was found by
                                    // earlier, so the tracked entity keeps its key.
                                    invoiceDetail.Id = Convert.ToInt32(invoiceDetailRequest.OpenOrderID);
                                    invoiceDetail.TenderType = invoiceDetailRequest.TenderType;
                                    invoiceDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                    // PaymentMode comes from the request's PaymentMethod here,
                                    // while new invoices keep the mode set by the first switch.
                                    invoiceDetail.PaymentMode = invoiceDetailRequest.PaymentMethod;
                                    invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                                    invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                    // The picture arrives as a data URI. The png, jpg and jpeg
                                    // prefixes are stripped, so "data:image/png;base64,<payload>"
                                    // becomes "<payload>", before Base64ToImage stores it under
                                    // the invoice number. A null path returned from it is kept as
                                    // an empty string.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                    {
                                        invoiceDetail.ImagePath = Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invoiceDetailRequest.InvoiceNumber);
                                        if (invoiceDetail.ImagePath == null)
                                        {
                                            invoiceDetail.ImagePath = string.Empty;
                                        }
                                    }
                                    else
                                    {
                                        invoiceDetail.ImagePath = string.Empty;
                                    }

                                    // Saves the updated invoice row. No Add is needed because the
                                    // row was loaded through this context and is tracked.
                                    mbEntity.SaveChanges();
                                }
                                else
                                {
                                    // New invoices take the generated number, and it is written
                                    // back to the request because later payment rows, lookups and
                                    // replies read the number from the request.
                                    invoiceDetailRequest.InvoiceNumber = invoiceNumberStr;
                                    invoiceDetail.InvoiceNumber = invoiceNumberStr;
                                    invoiceDetail.CreatedBy = invoiceDetailRequest.LoggedInUserName;
                                    invoiceDetail.CreatedDate = DateTime.UtcNow;
                                    invoiceDetail.UserId = getUserDetial.UserId;
                                    invoiceDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                    invoiceDetail.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                    invoiceDetail.Parent_UserID = Convert.ToInt32(getUserDetial.Parent_UserId);
                                    // Convert.FromBase64String throws on text that is not valid
                                    // Base64 once the prefixes are removed, which rolls the save
                                    // back.
                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.Picture))
                                    {
                                        MemoryStream ms = new MemoryStream(Convert.FromBase64String(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty)));
                                        ms.Dispose();
                                    }
                                    else
                                    {
                                        invoiceDetail.ImagePath = string.Empty;
                                    }
                                    // After this SaveChanges, invoiceDetail.Id holds the new row's
                                    // id, which every child row below uses as InvoiceId.
                                    mbEntity.InvoiceDetails.Add(invoiceDetail);
                                    mbEntity.SaveChanges();
                                }

                                // Order-level discounts are written for every tender once the
                                // invoice has its id, each row with its own save.
                                if (invoiceDetailRequest.OrderDiscounts != null)
                                {
                                    foreach (var orderDiscounts in invoiceDetailRequest.OrderDiscounts)
                                    {
                                        MobileOrderDiscount mobileOrderDiscount = new MobileOrderDiscount();

                                        mobileOrderDiscount.Discount = orderDiscounts.Discount;
                                        mobileOrderDiscount.Price = orderDiscounts.Price;
                                        mobileOrderDiscount.InvoiceId = invoiceDetail.Id;
                                        mobileOrderDiscount.amount = orderDiscounts.Amount;
                                        mobileOrderDiscount.dollarOrPercent = orderDiscounts.DollarOrPercent;
                                        mobileOrderDiscount.CustomDiscount = orderDiscounts.CustomDiscount;
                                        mobileOrderDiscount.DiscountID = orderDiscounts.DiscountID;
                                        mbEntity.MobileOrderDiscount.Add(mobileOrderDiscount);
                                        mbEntity.SaveChanges();
                                    }
                                }

                                // In this second pass over the tender type, the payment is sent,
                                // the reply read, and the detail and payment rows written. It runs
                                // after the invoice row exists so a declined payment can mark that
                                // row Failed.
                                switch (invoiceDetailRequest.TenderType.ToLower())
                                {
                                    case "cash":
                                        // Cash payments still go through the processing server.
                                        // The request is built from the request and merchant with
                                        // unset track and chip values, formatted, and sent over
                                        // the CreditCardC channel, with IsRetail choosing the
                                        // server side.
                                        transactionRequest = SetTransactionRequestValueForCash(invoiceDetailRequest, getMerchantDetails, cardData, receiptNumberFromEMV);
                                        string responseCashRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                        // The formatted request and the raw reply are logged as
                                        // JSON-serialized strings.
                                        ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseCashRequest));

                                        responseNew = GenericHandler.SendToServer(responseCashRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                        ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));

                                        // The reply is read as fields joined by '&', each
                                        // "key=value". For example, "k0=v0&k1=v1&k2=v2" gives
                                        // status code v0 and status text v1. A reply with fewer
                                        // than two fields or a field without '=' makes the
                                        // indexing throw, which rolls back.
                                        response = responseNew.Split('&');
                                        statusTransaction = response[0].ToString().Split('=');
                                        message = response[1].ToString().Split('=');

                                        objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                        objTransactionInfoStatus.Status = message[1].ToString();

                                        objData.TransactionInfo = objTransactionInfoStatus;
                                        objInvoiceDetails.ResponseData = objData;

                                        // Any code other than statusCodeSuccess marks the saved
                                        // invoice Failed, both in the database and on the
                                        // in-memory entity. No items or payments are written, and
                                        // the commit at the end keeps the failed invoice row.
                                        if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                        {
                                            //update invoice table when transaction failed.
                                            var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                            transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                            invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                            mbEntity.SaveChanges();

                                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                            objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                        }
                                        else
                                        {
                                            // On success the third reply field's value is the
                                            // transaction id. The master row gets it together with
                                            // the receipt number and the card number, which is
                                            // still unset on cash sales.
                                            TransactionId = Convert.ToString(response[2].ToString().Split('=')[1]);
                                            InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                            objinvoiceDetailsMaster.TransactionId = TransactionId;
                                            objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                            objinvoiceDetailsMaster.CardNumber = cardNumber;
                                            mbEntity.SaveChanges();

                                            // Transaction detail for the receipt is looked up by
                                            // the processor's transaction id for non-retail sales
                                            // and by the invoice number for retail ones.
                                            if (!invoiceDetailRequest.IsRetail)
                                            {
                                                objTransactionResponse = GetTransactionDetail(TransactionId, invoiceDetailRequest.IsRetail);
                                            }
                                            else
                                            {
                                                objTransactionResponse = GetTransactionDetail(invoiceNumberStr, invoiceDetailRequest.IsRetail);
                                            }

                                            // Each posted item becomes a MobileItemsDetails row.
                                            // LeftQuantityAfterRefund starts equal to the sold
                                            // quantity, so a later refund can count down from it.
                                            if (invoiceDetailRequest.Items != null)
                                            {
                                                foreach (var item in invoiceDetailRequest.Items)
                                                {
                                                    invoiceItems.InvoiceId = invoiceDetail.Id;
                                                    invoiceItems.InventoryID = item.ItemId;
                                                    invoiceItems.IsInventoryItem = item.IsInventoryItem;
                                                    // Nulls are replaced with empty text or 0 before the
                                                    // save, and Discount goes through Convert.ToDecimal.
                                                    invoiceItems.Category = item.Category == null ? string.Empty : item.Category;
                                                    invoiceItems.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                    invoiceItems.Quantity = item.Quantity == null ? 0 : item.Quantity;
                                                    invoiceItems.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                                                    invoiceItems.Amount = item.Amount == null ? 0 : item.Amount;
                                                    invoiceItems.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                                    invoiceItems.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                                    invoiceItems.IsActive = true;
                                                    invoiceItems.CreatedDate = DateTime.Now;
                                                    invoiceItems.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                                    invoiceItems.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                                    invoiceItems.IsRefunded = false;
                                                    invoiceItems.Label = item.Label == null ? string.Empty : item.Label;
                                                    // IsSplitItemPayment is true for every item in the
                                                    // order whenever the request carries at least one
                                                    // split item.
                                                    invoiceItems.IsSplitItemPayment = invoiceDetailRequest.SplitItems != null && invoiceDetailRequest.SplitItems.Count > 0 ? true : false;

                                                    mbEntity.MobileItemsDetails.Add(invoiceItems);
                                                    mbEntity.SaveChanges();

                                                    // Sold inventory items are deducted from stock.
                                                    // ChkInventoryReorderQuantityLevel then checks the
                                                    // item against its reorder level for the merchant
                                                    // account.
                                                    if ((invoiceItems.IsInventoryItem == true))
                                                    {
                                                        if ((invoiceItems.InventoryID > 0 && (invoiceItems.ItemName.ToLower() != "gift card")))
                                                        {
                                                            blQuantitymanage.MinusInventoryItemStock(invoiceItems.InventoryID ?? 0, invoiceItems.Quantity ?? 0, invoiceItems.ItemId, "MobileItemsDetails", mbEntity);

                                                            ChkInventoryReorderQuantityLevel(invoiceItems.InventoryID ?? 0, userId, mbEntity);
                                                        }
                                                    }

                                                    // Only ids above 0 join the list, and the first one
                                                    // is added without a leading comma.
                                                    if ((invoiceItems.ItemId > 0))
                                                    {
                                                        if (string.IsNullOrEmpty(itemIds))
                                                        {
                                                            itemIds = itemIds + invoiceItems.ItemId;
                                                        }
                                                        else
                                                        {
                                                            itemIds = itemIds + "," + invoiceItems.ItemId;
                                                        }
                                                    }

                                                    // Running total of item amounts, with null counted
                                                    // as 0. For example, items of 30 and 20 give 50.
                                                    totalAmountItemWise = totalAmountItemWise + (invoiceItems.Amount ?? 0);

                                                    // The item just saved is read back by invoice id and
                                                    // item id, then matched by ItemName against the
                                                    // posted split items to record which part of it is
                                                    // paid now.
                                                    if (invoiceDetailRequest.SplitItems != null)
                                                    {
                                                        MobileItemsDetails objMbItemsDetails = mbEntity.MobileItemsDetails
                                                    .Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == invoiceItems.ItemId).FirstOrDefault();

                                                        foreach (SplitItems postedItems in invoiceDetailRequest.SplitItems)
                                                        {
                                                            if (postedItems.ItemName == objMbItemsDetails.ItemName)
                                                            {
                                                                // The split row records the paid quantity, amount,
                                                                // tax, discount and OD amount of this item, plus the
                                                                // request-level PaidODAmount and PaidTaxAmount.
                                                                splitItemDetails.ItemID = objMbItemsDetails.ItemId;
                                                                splitItemDetails.ItemName = postedItems.ItemName;
                                                                splitItemDetails.PaidQuantity = postedItems.Quantity;
                                                                splitItemDetails.PaidAmount = postedItems.Amount;
                                                                splitItemDetails.PaidItemTaxAmount = postedItems.ItemTaxAmount;
                                                                splitItemDetails.PaidDiscount = postedItems.Discount;
                                                                splitItemDetails.PaidItemODAmount = postedItems.ItemODAmount;
                                                                splitItemDetails.InvoiceId = objMbItemsDetails.InvoiceId;
                                                                splitItemDetails.FoodAmount = postedItems.FoodAmount;
                                                                splitItemDetails.IsInventoryItem = postedItems.IsInventoryItem;
                                                                splitItemDetails.InventoryID = objMbItemsDetails.InventoryID;
                                                                splitItemDetails.IsRefunded = false;
                                                                splitItemDetails.LeftQuantityAfterRefund = postedItems.Quantity;
                                                                splitItemDetails.Category = postedItems.Category == null ? string.Empty : postedItems.Category;
                                                                splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                                splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                                mbEntity.MobileItemSplitDetails.Add(splitItemDetails);
                                                                mbEntity.SaveChanges();
                                                                // The posted split item gets the item id, its new
                                                                // split id and the remainders. An item of quantity 3
                                                                // and amount 30 paid as 1 for 10 leaves
                                                                // LeftQuantityAfterSplit 2 and LeftAmountAfterSplit
                                                                // 20. A null operand makes the difference null,
                                                                // which ?? turns into 0.
                                                                postedItems.ItemID = objMbItemsDetails.ItemId;
                                                                postedItems.SplitID = splitItemDetails.SplitID;
                                                                postedItems.LeftQuantityAfterSplit = (objMbItemsDetails.Quantity - postedItems.Quantity) ?? 0;
                                                                postedItems.LeftAmountAfterSplit = (objMbItemsDetails.Amount - postedItems.Amount) ?? 0;
                                                                postedItems.RemainingItemDiscount = objMbItemsDetails.Discount.HasValue ? (Convert.ToDouble(objMbItemsDetails.Discount) - postedItems.Discount) ?? 0 : 0;
                                                                postedItems.RemainingItemTaxAmount = (objMbItemsDetails.ItemTaxAmount - postedItems.ItemTaxAmount) ?? 0;
                                                                postedItems.RemainingItemODAmount = (objMbItemsDetails.ItemODAmount - postedItems.ItemODAmount) ?? 0;
                                                                // When nothing is left after the split, the item
                                                                // reports its full quantity instead. For example,
                                                                // quantity 2 paid as 2 gives 0, so
                                                                // item.LeftQuantityAfterSplit becomes 2.
                                                                item.LeftQuantityAfterSplit = postedItems.LeftQuantityAfterSplit != 0 ? postedItems.LeftQuantityAfterSplit : objMbItemsDetails.Quantity ?? 0;
                                                                item.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                                item.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                                // PaidSubtotalAmount adds up the split amounts paid
                                                                // in this request, with null counted as 0.
                                                                objData.PaidSubtotalAmount = objData.PaidSubtotalAmount + (splitItemDetails.PaidAmount ?? 0);

                                                                // Split ids join splitItemIds the same way item ids
                                                                // join itemIds, so the payment row can list which
                                                                // splits it paid.
                                                                if (postedItems.SplitID > 0)
                                                                {
                                                                    if (string.IsNullOrEmpty(splitItemIds))
                                                                    {
                                                                        splitItemIds = splitItemIds + postedItems.SplitID;
                                                                    }
                                                                    else
                                                                    {
                                                                        splitItemIds = splitItemIds + "," + postedItems.SplitID;
                                                                    }
                                                                }

                                                                // Only the first split item with a matching name is
                                                                // recorded for each item.
                                                                break;
                                                            }
                                                        }
                                                    }

                                                    // Each modifier row is linked to the saved item's id
                                                    // and deducted from modifier stock. A reorder-level
                                                    // check for the merchant account follows.
                                                    if (item.Modifiers != null)
                                                    {
                                                        foreach (var i in item.Modifiers)
                                                        {
                                                            MobileItemModifier objItemModifier = new MobileItemModifier();
                                                            objItemModifier.ModifierID = i.ModifierID;
                                                            objItemModifier.Price = i.Price;
                                                            objItemModifier.Modifier = i.Modifier;
                                                            objItemModifier.ItemId = invoiceItems.ItemId;
                                                            objItemModifier.Quantity = i.Quantity;
                                                            objItemModifier.InvoiceId = invoiceDetail.Id;
                                                            objItemModifier.ModifierGroupID = i.ModifierGroupID;
                                                            mbEntity.MobileItemModifier.Add(objItemModifier);
                                                            mbEntity.SaveChanges();
                                                            if (objItemModifier != null)
                                                            {
                                                                blQuantitymanage.MinusModifierStock(Convert.ToInt32(objItemModifier.ModifierID), objItemModifier.Quantity, objItemModifier.ID, "MobileItemModifier", mbEntity);

                                                                ChkModifierReorderQuantityLevel(objItemModifier.ModifierID ?? 0, userId, mbEntity);
                                                            }
                                                        }
                                                    }

                                                    // DiscountID takes the discount's ID when it is
                                                    // non-zero, and falls back to its DiscountID field
                                                    // otherwise.
                                                    if (item.ItemDiscounts != null)
                                                    {
                                                        foreach (var discounts in item.ItemDiscounts)
                                                        {
                                                            MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                            objItemDiscount.Discount = discounts.Discount;
                                                            objItemDiscount.Price = discounts.Price;
                                                            objItemDiscount.ItemId = invoiceItems.ItemId;
                                                            objItemDiscount.InvoiceId = invoiceDetail.Id;
                                                            objItemDiscount.amount = discounts.Amount;
                                                            objItemDiscount.dollarOrPercent = discounts.DollarOrPercent;
                                                            objItemDiscount.CustomDiscount = discounts.CustomDiscount;
                                                            if (discounts.ID != 0)
                                                            {
                                                                objItemDiscount.DiscountID = discounts.ID;
                                                            }
                                                            else
                                                            {
                                                                objItemDiscount.DiscountID = discounts.DiscountID;
                                                            }
                                                            mbEntity.MobileItemDiscount.Add(objItemDiscount);
                                                            mbEntity.SaveChanges();
                                                        }
                                                    }

                                                    // TaxValue is converted to double, and every tax row
                                                    // is saved as active under the item's id.
                                                    if (item.ItemTax != null)
                                                    {
                                                        foreach (var taxes in item.ItemTax)
                                                        {
                                                            MobileItemTaxInvoice objItemtax = new MobileItemTaxInvoice();
                                                            objItemtax.TaxId = taxes.TaxId;
                                                            objItemtax.TaxName = taxes.TaxName;
                                                            objItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                            objItemtax.ItemId = invoiceItems.ItemId;
                                                            objItemtax.IsActive = true;
                                                            objItemtax.InvoiceId = invoiceDetail.Id;
                                                            objItemtax.Percentage = taxes.Percentage;
                                                            mbEntity.MobileItemTaxInvoice.Add(objItemtax);
                                                            mbEntity.SaveChanges();
                                                        }
                                                    }

                                                    // For split payments, the posted modifiers,
                                                    // discounts, taxes and order discounts of the
                                                    // matching split item are copied into the split
                                                    // tables, keyed by the split row saved above.
                                                    if (invoiceDetailRequest.SplitItems != null)
                                                    {
                                                        //insert rows in modifier, discounts, taxes for splitted items
                                                        foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                        {
                                                            // The split row is looked up with
                                                            // splitItemDetails.SplitID, the id of the split row
                                                            // saved most recently, so only a split made for the
                                                            // current item is found.
                                                            MobileItemSplitDetails objSplitItem = mbEntity.MobileItemSplitDetails.Where(x => x.ItemID == invoiceItems.ItemId
                                                                     && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                            if (splitInvoice != null && splitInvoice.ItemName == invoiceItems.ItemName)
                                                            {
                                                                // The posted split item is tidied in place (nulls to
                                                                // 0 or empty text, LeftQuantityAfterRefund to the
                                                                // item's quantity) because these objects are
                                                                // returned to the caller as ResponseData.SplitItems.
                                                                splitInvoice.ItemID = item.ItemId;
                                                                splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                                splitInvoice.LeftQuantityAfterRefund = item.Quantity == null ? 0 : (int)item.Quantity;
                                                                splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                                splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                                splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                                splitInvoice.Discount = splitInvoice.Discount ?? 0;
                                                                splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                                                splitInvoice.IsRefunded = false;

                                                                if (objSplitItem != null)
                                                                {
                                                                    if (splitInvoice.Modifiers != null)
                                                                    {
                                                                        foreach (var inventoryModifier in splitInvoice.Modifiers)
                                                                        {
                                                                            MobileSplitItemModifier objSplitItemModifier = new MobileSplitItemModifier();
                                                                            objSplitItemModifier.ModifierID = inventoryModifier.ModifierID;
                                                                            objSplitItemModifier.Price = inventoryModifier.Price;
                                                                            objSplitItemModifier.Modifier = inventoryModifier.Modifier;
                                                                            objSplitItemModifier.ItemId = invoiceItems.ItemId;
                                                                            objSplitItemModifier.Quantity = inventoryModifier.Quantity;
                                                                            objSplitItemModifier.InvoiceId = invoiceDetail.Id;
                                                                            objSplitItemModifier.SplitID = objSplitItem.SplitID;
                                                                            mbEntity.MobileSplitItemModifier.Add(objSplitItemModifier);
                                                                            mbEntity.SaveChanges();
                                                                        }
                                                                    }
                                                                    if (splitInvoice.ItemDiscounts != null)
                                                                    {
                                                                        foreach (var taxes in splitInvoice.ItemDiscounts)
                                                                        {
                                                                            MobileSplitItemDiscount objSplitItemDiscount = new MobileSplitItemDiscount();
                                                                            objSplitItemDiscount.Discount = taxes.Discount;
                                                                            objSplitItemDiscount.Price = taxes.Price;
                                                                            objSplitItemDiscount.ItemID = invoiceItems.ItemId;
                                                                            objSplitItemDiscount.InvoiceId = invoiceDetail.Id;
                                                                            objSplitItemDiscount.Amount = taxes.Amount;
                                                                            objSplitItemDiscount.dollarOrPercent = taxes.DollarOrPercent;
                                                                            objSplitItemDiscount.SplitID = objSplitItem.SplitID;
                                                                            mbEntity.MobileSplitItemDiscount.Add(objSplitItemDiscount);
                                                                            mbEntity.SaveChanges();
                                                                        }
                                                                    }
                                                                    if (splitInvoice.ItemTax != null)
                                                                    {
                                                                        foreach (var taxes in splitInvoice.ItemTax)
                                                                        {
                                                                            MobileSplitItemTaxInvoice objSplitItemtax = new MobileSplitItemTaxInvoice();
                                                                            objSplitItemtax.TaxID = taxes.TaxId;
                                                                            objSplitItemtax.TaxName = taxes.TaxName;
                                                                            objSplitItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                                            objSplitItemtax.ItemId = invoiceItems.ItemId;
                                                                            objSplitItemtax.IsActive = true;
                                                                            objSplitItemtax.InvoiceId = invoiceDetail.Id;
                                                                            objSplitItemtax.Percentage = taxes.Percentage;
                                                                            objSplitItemtax.SplitID = objSplitItem.SplitID;
                                                                            mbEntity.MobileSplitItemTaxInvoice.Add(objSplitItemtax);
                                                                            mbEntity.SaveChanges();
                                                                            // objData.PaidTaxAmount grows by each split tax
                                                                            // value saved.
                                                                            objData.PaidTaxAmount += Convert.ToDouble(objSplitItemtax.TaxValue);
                                                                        }
                                                                    }
                                                                    // Every posted split order discount is stored once
                                                                    // for each split item that has a split row, with
                                                                    // that item's id and split id.
                                                                    if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                                                    {
                                                                        foreach (var orderDiscounts in invoiceDetailRequest.SplitOrderDiscounts)
                                                                        {
                                                                            MobileSplitOrderDiscount objSplitItemiscount = new Model.MobileSplitOrderDiscount
                                                                            {
                                                                                Discount = orderDiscounts.Discount,
                                                                                Price = orderDiscounts.Price,
                                                                                InvoiceId = invoiceDetail.Id,
                                                                                amount = orderDiscounts.Amount,
                                                                                dollarOrPercent = orderDiscounts.DollarOrPercent,
                                                                                SplitID = objSplitItem.SplitID,
                                                                                ItemID = invoiceItems.ItemId,
                                                                                CustomDiscount = orderDiscounts.CustomDiscount,
                                                                            };
                                                                            mbEntity.MobileSplitOrderDiscount.Add(objSplitItemiscount);
                                                                            mbEntity.SaveChanges();
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // A payment below the order total leaves the invoice
                                            // Due and flagged as a split payment. For example, a
                                            // total of 50 with 20 paid gives Due and PaidAmount
                                            // 20. Paying the total or more marks it Success and
                                            // TotalAmountPaid.
                                            if (invoiceDetailRequest.PaidAmount < invoiceDetailRequest.TotalAmount)
                                            {
                                                invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                invoiceDetail.TotalAmountPaid = false;
                                                invoiceDetail.IsSplitPayment = true;
                                                paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                paymentDetail.CreatedDate = DateTime.UtcNow;
                                                // TransactionInfoId is the numeric form of the
                                                // processor id. Convert.ToInt32 throws on text that
                                                // is not a whole number.
                                                paymentDetail.TransactionInfoId = Convert.ToInt32(TransactionId);
                                                paymentDetail.ReceiptNumber = receiptNumber1;
                                                paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                // TipAmount falls back to 0 when the invoice has
                                                // none.
                                                paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                paymentDetail.ItemIds = itemIds;
                                                paymentDetail.SplitItemIds = splitItemIds;
                                                paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                                paymentDetail.CreatedOn = getUserDetial.UserId;
                                                paymentDetail.Parent_UserID = userId;
                                                // The card Type is only stored when card details are
                                                // present and the type converts to non-empty text.
                                                if (invoiceDetailRequest.CardDetail != null && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                                {
                                                    paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                }
                                                paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                paymentDetail.ReceiptShortUrl = receiptUrl;
                                                // RegisterId comes from a static value, not from the
                                                // request.
                                                paymentDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                                mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                mbEntity.SaveChanges();
                                            }
                                            else
                                            {
                                                invoiceDetail.PaymentStatus = MessageLog.Success.ToString();
                                                invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                invoiceDetail.TotalAmountPaid = true;
                                                invoiceDetail.IsSplitPayment = false;
                                                paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                                paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                paymentDetail.CreatedDate = DateTime.UtcNow;
                                                paymentDetail.TransactionInfoId = Convert.ToInt32(TransactionId);
                                                paymentDetail.ReceiptNumber = receiptNumber1;
                                                paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                paymentDetail.CreatedOn = getUserDetial.UserId;
                                                paymentDetail.Parent_UserID = userId;
                                                paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                // Convert.ToString on a null CardDetail gives an
                                                // empty string, so the check stops before Type is
                                                // read.
                                                if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                                {
                                                    paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                }
                                                paymentDetail.ItemIds = itemIds;
                                                paymentDetail.SplitItemIds = splitItemIds;
                                                paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                paymentDetail.ReceiptShortUrl = receiptUrl;
                                                paymentDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                                mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                mbEntity.SaveChanges();
                                            }

                                            // The invoice's payment rows are reloaded through a
                                            // stored procedure, so the response lists every
                                            // payment made on the order and not just this one.
                                            lstPaymentDetail = GetPaymentDetailByUSP(invoiceNumberStr, mbEntity);
                                            objData.PaymentDetails = lstPaymentDetail;

                                            if (objData.PaymentDetails != null)
                                            {
                                                foreach (PaymentDetail pm in objData.PaymentDetails)
                                                {
                                                    System.Nullable<double> PaidODAmount = 0;
                                                    System.Nullable<double> PaidTaxAmount = 0;
                                                    System.Nullable<double> PaidSubtotal = 0;

                                                    // For each payment with split ids, the comma list is
                                                    // parsed back into split rows. A part that is not a
                                                    // number becomes 0 through TryParse and matches no
                                                    // row.
                                                    if (pm.SplitItemIds != null)
                                                    {
                                                        string[] splitItemIdsArray = pm.SplitItemIds.Split(',');
                                                        if (splitItemIdsArray.Length > 0)
                                                        {
                                                            List<SplitItems> lstSplitItems = new List<SplitItems>();
                                                            for (int i = 0; i < splitItemIdsArray.Length; i++)
                                                            {
                                                                int splID = 0;
                                                                Int32.TryParse(splitItemIdsArray[i], out splID);

                                                                MobileItemSplitDetails objSplitPayment = mbEntity.MobileItemSplitDetails.Where(x => x.SplitID == (splID)).FirstOrDefault();

                                                                if (objSplitPayment != null)
                                                                {
                                                                    // The item row is found by the split row's ItemID.
                                                                    // It supplies the food amount, refund state,
                                                                    // category and the quantity used for
                                                                    // LeftQuantityAfterSplit.
                                                                    MobileItemsDetails objInvDetails = mbEntity.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();

                                                                    // Split items are rebuilt from stored rows, with
                                                                    // their modifiers, discounts and taxes read by split
                                                                    // id and invoice id through the GetSplitItem
                                                                    // helpers.
                                                                    SplitItems objInvSplitDetails = new SplitItems
                                                                    {
                                                                        ItemID = objSplitPayment.ItemID,
                                                                        ItemName = objSplitPayment.ItemName,
                                                                        Amount = objSplitPayment.PaidAmount ?? 0,
                                                                        FoodAmount = objInvDetails.FoodAmount ?? 0,
                                                                        Quantity = objSplitPayment.PaidQuantity,
                                                                        ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                        ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                        IsRefunded = objInvDetails.IsRefunded,
                                                                        IsInventoryItem = objInvDetails.IsInventoryItem,
                                                                        Category = objInvDetails.Category == null ? string.Empty : objInvDetails.Category,
                                                                        LeftQuantityAfterRefund = objInvDetails.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(objInvDetails.LeftQuantityAfterRefund),
                                                                        Discount = objSplitPayment.PaidDiscount,
                                                                        Modifiers = GetSplitItemModifiersByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                        ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                        ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                        LeftQuantityAfterSplit = (objInvDetails.Quantity - objSplitPayment.PaidQuantity) ?? 0,
                                                                        SplitID = splID,
                                                                        PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                        PaidODAmount = objSplitPayment.PaidODAmount
                                                                    };
                                                                    lstSplitItems.Add(objInvSplitDetails);
                                                                    // The per-payment totals are nullable doubles, so
                                                                    // one null split value makes that total null. For
                                                                    // example, split taxes of 0.8 and 1.2 give
                                                                    // PaidTaxAmount 2.0.
                                                                    PaidTaxAmount = PaidTaxAmount + objSplitPayment.PaidTaxAmount;
                                                                    PaidODAmount = PaidODAmount + objSplitPayment.PaidODAmount;
                                                                    PaidSubtotal = PaidSubtotal + objInvSplitDetails.Amount;

                                                                    List<MobileSplitOrderDiscount> lstMobileSplitOrderDiscount = mbEntity.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();

                                                                    if (lstMobileSplitOrderDiscount != null && lstMobileSplitOrderDiscount.Count > 0)
                                                                    {
                                                                        // Each split id with order discount rows replaces
                                                                        // pm.SplitOrderDiscounts, so the list kept belongs
                                                                        // to the last such split.
                                                                        pm.SplitOrderDiscounts = lstMobileSplitOrderDiscount.Select(x => new SplitOrderDiscount
                                                                        {
                                                                            Discount = x.Discount,
                                                                            Price = x.Price,
                                                                            InvoiceId = x.InvoiceId,
                                                                            Amount = x.amount,
                                                                            DollarOrPercent = x.dollarOrPercent,
                                                                            ItemId = x.ItemID ?? 0,
                                                                            SplitId = x.SplitID ?? 0,
                                                                            CustomDiscount = x.CustomDiscount
                                                                        }).ToList();
                                                                    }
                                                                }
                                                            }
                                                            // The sums and the rebuilt list are put on the
                                                            // payment only when its split id list was present.
                                                            pm.PaidODAmount = PaidODAmount;
                                                            pm.PaidTaxAmount = PaidTaxAmount;
                                                            pm.PaidSubtotalAmount = PaidSubtotal;
                                                            pm.SplitItems = lstSplitItems;
                                                        }
                                                    }
                                                }
                                            }

                                            // IssueDate is converted to the merchant's time zone
                                            // for the mail and the response. No later SaveChanges
                                            // in this path writes the converted value.
                                            invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);

                                            ErrorLogging.LogInfo("Entered into Cash");

                                            // The receipt mail body is built first.
                                            // GenerateResponseForMail then builds a fresh response
                                            // that replaces objInvoiceDetails, which is why the
                                            // split and payment fields are set again after it.
                                            string PopulatedMailerBody = PopulateMailerBody(invoiceDetail, getMerchantDetails, invoiceDetailRequest.CustomerInfo, invoiceDetailRequest.Items, invoiceDetailRequest.TenderType, objTransactionResponse, lstPaymentDetail, IsReviewFlagEnable, IsReceiptLogoFlagEnable, null, null);
                                            objInvoiceDetails = GenerateResponseForMail(invoiceDetail, invoiceDetailRequest.Items, getMerchantDetails, PopulatedMailerBody, userLanguage, objTransactionResponse, invoiceDetailRequest.OrderDiscounts, lstPaymentDetail, IsReviewFlagEnable, appName, invoiceDetailRequest.CountryCodeKeyValue);

                                            objInvoiceDetails.ResponseData.PaymentDetails = objData.PaymentDetails;
                                            objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                            objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                            objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                            objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                            // RemainingSplitItemAmount is the item total minus the
                                            // split amounts paid now. For example, 50 - 20 = 30.
                                            objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                            // The message depends on the saved TenderType: refunds
                                            // get TransactionSuccessful, and everything else gets
                                            // InvoiceGenerated.
                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
                                            {
                                                if (invoiceDetail.TenderType.ToLower().Equals("refund"))
                                                {
                                                    objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                }
                                                else
                                                {
                                                    objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceGenerated", userLanguage);
                                                }
                                            }
                                        }
                                        break;

                                    // Emv payments are chosen by CardDetail.Type: 0 uses track 2
                                    // text, while 1 and 2 use chip ICData together with track 2.
                                    // The three checks are independent, and a request matching
                                    // none sends nothing and keeps the invoice as saved.
                                    case "emv":
                                        if (!object.Equals(invoiceDetailRequest.CardDetail, null) && invoiceDetailRequest.CardDetail.Type == 0)
                                        {
                                            if (!string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.Track2Data))
                                            {
                                                // ConvertIntoTrack2Data turns the sent track data
                                                // into track 2 text. The part before the first '='
                                                // is taken as the card number.
                                                string swipeTrack2Data = ConvertIntoTrack2Data(invoiceDetailRequest.CardDetail.Track2Data);
                                                cardNumber = swipeTrack2Data.Split('=')[0].ToString();
                                                invoiceDetail.CardNumber = cardNumber;
                                                // ExpiryDate is blanked before the request is built
                                                // from the request, the merchant and the track 2
                                                // text.
                                                invoiceDetailRequest.CardDetail.ExpiryDate = string.Empty;
                                                transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, getMerchantDetails, swipeTrack2Data, receiptNumberFromEMV);
                                                // For card numbers starting with '3', the number is
                                                // set on the request directly and EMailId is
                                                // emptied.
                                                if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                                {
                                                    transactionRequest.CardNumber = cardNumber;
                                                    transactionRequest.EMailId = "";
                                                }
                                                string responseSwipeRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                                ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                // Sent on the CreditCardC channel like cash, with
                                                // IsRetail choosing the server side.
                                                responseNew = GenericHandler.SendToServer(responseSwipeRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                                ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));

                                                response = responseNew.Split('&');
                                                statusTransaction = response[0].ToString().Split('=');
                                                message = response[1].ToString().Split('=');
                                                // When the reply has more than 25 fields, the 26th
                                                // field's value is copied into the transaction
                                                // response and into objData so it reaches the
                                                // caller.
                                                if (response.Count() > 25 && response[25] != null)
                                                {
                                                    firstDataResponse = Convert.ToString(response[25]).Split('=');
                                                    objTransactionResponse.FirstDataResponse = Convert.ToString(firstDataResponse[1]);
                                                    objData.FirstDataResponse = objTransactionResponse.FirstDataResponse;
                                                }
                                                objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                                objTransactionInfoStatus.Status = message[1].ToString();
                                                objData.TransactionInfo = objTransactionInfoStatus;
                                                objInvoiceDetails.ResponseData = objData;

                                                // A reply code equal to
                                                // debitReversalStatusCodeSuccess counts as approval
                                                // and is rewritten to statusCodeSuccess before the
                                                // check below.
                                                if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                                {
                                                    objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                }

                                                // A declined card marks the saved invoice Failed,
                                                // and the commit at the end keeps that row.
                                                if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                                {
                                                    //update invoice table when transaction failed.
                                                    var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                    transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                    invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                    mbEntity.SaveChanges();

                                                    objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                    objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                                }
                                                else
                                                {
                                                    // On approval, the transaction detail is loaded by
                                                    // invoice number. The master row gets Success, the
                                                    // processor id from the third reply field, the
                                                    // receipt number and the card number.
                                                    objTransactionResponse = GetTransactionDetail(invoiceNumberStr, true);
                                                    TransactionId = Convert.ToString(response[2].ToString().Split('=')[1]);
                                                    InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                    objinvoiceDetailsMaster.PaymentStatus = MessageLog.Success.ToString();
                                                    objinvoiceDetailsMaster.TransactionId = TransactionId;
                                                    objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                    objinvoiceDetailsMaster.CardNumber = cardNumber;
                                                    // TotalAmountPaid is only set when the paid amount
                                                    // equals the total exactly.
                                                    if (invoiceDetailRequest.TotalAmount == invoiceDetailRequest.PaidAmount)
                                                    {
                                                        objinvoiceDetailsMaster.TotalAmountPaid = true;
                                                    }
                                                    mbEntity.SaveChanges();

                                                    // SavePaymentDetails writes the payment row through
                                                    // mbEntity inside this transaction. It returns the
                                                    // paid amount shown in the response.
                                                    double paidAmount = SavePaymentDetails(invoiceDetailRequest, invoiceDetail.Id, userId, receiptNumber1, receiptUrl, TransactionId, mbEntity);
                                                    // SaveItemDetails runs on a separate task that is
                                                    // not awaited and not given mbEntity, so this method
                                                    // does not wait for the item rows. No item loop runs
                                                    // here, so totalAmountItemWise and
                                                    // PaidSubtotalAmount stay 0 on this path.
                                                    Task.Factory.StartNew(() => SaveItemDetails(invoiceDetailRequest, invoiceDetail.Id, invoiceDetail.InvoiceNumber));

                                                    invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);
                                                    // SetCardResponseForTransaction builds a new
                                                    // response for the invoice, replacing the one that
                                                    // held TransactionInfo.
                                                    objInvoiceDetails = SetCardResponseForTransaction(invoiceDetail);
                                                    objInvoiceDetails.ResponseData.PaidAmount = paidAmount;

                                                    // Refund invoices report nothing remaining.
                                                    // Otherwise the remainder is the total minus all
                                                    // successful payments recorded under the invoice
                                                    // number.
                                                    if (Convert.ToString(invoiceDetail.TenderType).ToLower().Equals("refund"))
                                                    {
                                                        objInvoiceDetails.ResponseData.RemainingAmount = 0;
                                                    }
                                                    else
                                                    {
                                                        paidAmount = Convert.ToDouble(mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == objInvoiceDetails.ResponseData.InvoiceNumber && x.PaymentStatus.ToLower().Equals("success")).Sum(x => x.PaidAmount));
                                                        // Math.Abs keeps the remainder positive either way.
                                                        // For example, a total of 100 with 60 paid gives 40,
                                                        // and with 110 paid gives 10.
                                                        objInvoiceDetails.ResponseData.RemainingAmount = Math.Abs(objInvoiceDetails.ResponseData.TotalAmount - paidAmount);
                                                    }
                                                    if (getMerchantDetails != null)
                                                    {
                                                        objInvoiceDetails.ResponseData.MerchantLogoImagePath = getMerchantDetails.LogoImagePath;
                                                    }
                                                    objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                    objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                    objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                    // PaidItemAmount is the paid subtotal plus paid tax
                                                    // minus paid OD amount. With the subtotal at 0 here,
                                                    // it reduces to the request's PaidTaxAmount minus
                                                    // PaidODAmount, for example 0 + 2 - 0.5 = 1.5.
                                                    objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                    objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                    objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
                                                    {
                                                        if (invoiceDetail.TenderType.ToLower().Equals("refund"))
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                        }
                                                        else
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceGenerated", userLanguage);
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Type 1 needs ICData, which is parsed as BER-TLV.
                                        // Unreadable data returns Transaction Declined at once.
                                        if (!object.Equals(invoiceDetailRequest.CardDetail, null) && invoiceDetailRequest.CardDetail.Type == 1 && !string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.ICData))
                                        {
                                            ICollection<Tlv> chipTlvList;
                                            try
                                            {
                                                chipTlvList = Tlv.ParseTlv(invoiceDetailRequest.CardDetail.ICData.ToString());
                                            }
                                            catch
                                            {
                                                // Returning here skips the commit, so disposing the
                                                // transaction discards the invoice row saved earlier
                                                // in this call.
                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                objInvoiceDetails.Message = "Transaction Declined";
                                                return objInvoiceDetails;
                                            }

                                            // The card number comes from the track 2 text, as for
                                            // the Type 0 card.
                                            string chipTrack2Data = ConvertIntoTrack2Data(invoiceDetailRequest.CardDetail.Track2Data);
                                            cardNumber = chipTrack2Data.Split('=')[0].ToString();
                                            invoiceDetail.CardNumber = cardNumber;

                                            // The EMV receipt value is the tag4F element's value.
                                            // Only when that element exists but is empty are
                                            // tag9F06 and then tag84 tried; without a tag4F
                                            // element the value stays unfilled.
                                            if (chipTlvList != null)
                                            {
                                                Tlv tag4F = chipTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();
                                                if (!object.Equals(tag4F, null))
                                                {
                                                    receiptNumberFromEMV = Convert.ToString(tag4F.HexValue);
                                                    if (string.IsNullOrEmpty(receiptNumberFromEMV))
                                                    {
                                                        Tlv tag9F06 = chipTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                        if (!object.Equals(tag9F06, null))
                                                        {
                                                            receiptNumberFromEMV = Convert.ToString(tag9F06.HexValue);
                                                        }
                                                        if (string.IsNullOrEmpty(receiptNumberFromEMV))
                                                        {
                                                            Tlv tag84 = chipTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                            if (!object.Equals(tag84, null))
                                                            {
                                                                receiptNumberFromEMV = Convert.ToString(tag84.HexValue);
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // ExpiryDate is blanked, and a request without a
                                            // PinKSN is sent with CardType "Credit".
                                            invoiceDetailRequest.CardDetail.ExpiryDate = string.Empty;
                                            if (string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.PinKSN))
                                            {
                                                invoiceDetailRequest.CardDetail.CardType = "Credit";
                                            }

                                            // The request is built with the track 2 text and the
                                            // chip-derived receipt value, which the builder
                                            // receives as its last argument.
                                            transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, getMerchantDetails, chipTrack2Data, receiptNumberFromEMV);
                                            if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                            {
                                                transactionRequest.CardNumber = cardNumber;
                                                transactionRequest.EMailId = "";
                                            }
                                            string responseChipRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                            ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                            responseNew = GenericHandler.SendToServer(responseChipRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                            ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));

                                            response = responseNew.Split('&');
                                            statusTransaction = response[0].ToString().Split('=');
                                            message = response[1].ToString().Split('=');
                                            if (response.Count() > 25 && response[25] != null)
                                            {
                                                firstDataResponse = Convert.ToString(response[25]).Split('=');
                                                objTransactionResponse.FirstDataResponse = Convert.ToString(firstDataResponse[1]);
                                                objData.FirstDataResponse = objTransactionResponse.FirstDataResponse;
                                            }
                                            objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                            objTransactionInfoStatus.Status = message[1].ToString();
                                            objData.TransactionInfo = objTransactionInfoStatus;
                                            objInvoiceDetails.ResponseData = objData;

                                            // As for the Type 0 card, a debit reversal success
                                            // code counts as approval.
                                            if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                            {
                                                objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            }

                                            // A declined chip payment marks the saved invoice
                                            // Failed, and the commit at the end keeps that row.
                                            if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                            {
                                                //update invoice table when transaction failed.
                                                var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                mbEntity.SaveChanges();

                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                            }
                                            else
                                            {
                                                // The approval path matches the Type 0 card:
                                                // transaction detail by invoice number, then the
                                                // master row updated with status, processor id,
                                                // receipt and card number.
                                                objTransactionResponse = GetTransactionDetail(invoiceNumberStr, true);
                                                TransactionId = Convert.ToString(response[2].ToString().Split('=')[1]);
                                                InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                objinvoiceDetailsMaster.PaymentStatus = MessageLog.Success.ToString();
                                                objinvoiceDetailsMaster.TransactionId = TransactionId;
                                                objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                objinvoiceDetailsMaster.CardNumber = cardNumber;
                                                if (invoiceDetailRequest.TotalAmount == invoiceDetailRequest.PaidAmount)
                                                {
                                                    objinvoiceDetailsMaster.TotalAmountPaid = true;
                                                }
                                                mbEntity.SaveChanges();

                                                // The payment row is written inside the transaction,
                                                // while item rows are left to the separate
                                                // SaveItemDetails task.
                                                double paidAmount = SavePaymentDetails(invoiceDetailRequest, invoiceDetail.Id, userId, receiptNumber1, receiptUrl, TransactionId, mbEntity);
                                                Task.Factory.StartNew(() => SaveItemDetails(invoiceDetailRequest, invoiceDetail.Id, invoiceDetail.InvoiceNumber));

                                                invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);
                                                objInvoiceDetails = SetCardResponseForTransaction(invoiceDetail);
                                                objInvoiceDetails.ResponseData.PaidAmount = paidAmount;

                                                if (Convert.ToString(invoiceDetail.TenderType).ToLower().Equals("refund"))
                                                {
                                                    objInvoiceDetails.ResponseData.RemainingAmount = 0;
                                                }
                                                else
                                                {
                                                    paidAmount = Convert.ToDouble(mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == objInvoiceDetails.ResponseData.InvoiceNumber && x.PaymentStatus.ToLower().Equals("success")).Sum(x => x.PaidAmount));
                                                    objInvoiceDetails.ResponseData.RemainingAmount = Math.Abs(objInvoiceDetails.ResponseData.TotalAmount - paidAmount);
                                                }
                                                if (getMerchantDetails != null)
                                                {
                                                    objInvoiceDetails.ResponseData.MerchantLogoImagePath = getMerchantDetails.LogoImagePath;
                                                }
                                                objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
                                                {
                                                    if (invoiceDetail.TenderType.ToLower().Equals("refund"))
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                    }
                                                    else
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceGenerated", userLanguage);
                                                    }
                                                }
                                            }
                                        }

                                        // Type 2 also needs ICData, but here ParseTlv is not
                                        // guarded. Unreadable data throws and ends in the rollback
                                        // path with InvoiceNotGenerated rather than Transaction
                                        // Declined.
                                        if (!object.Equals(invoiceDetailRequest.CardDetail, null) && invoiceDetailRequest.CardDetail.Type == 2 && !string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.ICData))
                                        {
                                            ICollection<Tlv> contactlessTlvList = Tlv.ParseTlv(invoiceDetailRequest.CardDetail.ICData.ToString());
                                            string contactlessTrack2Data = ConvertIntoTrack2Data(invoiceDetailRequest.CardDetail.Track2Data);
                                            cardNumber = contactlessTrack2Data.Split('=')[0].ToString();
                                            invoiceDetail.CardNumber = cardNumber;

                                            // Same receipt-value rule as the Type 1 branch: tag4F
                                            // first, then tag9F06 and tag84 only when tag4F is
                                            // present but empty.
                                            Tlv tag4F = contactlessTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag4F).FirstOrDefault();
                                            if (!object.Equals(tag4F, null))
                                            {
                                                receiptNumberFromEMV = Convert.ToString(tag4F.HexValue);
                                                if (string.IsNullOrEmpty(receiptNumberFromEMV))
                                                {
                                                    Tlv tag9F06 = contactlessTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag9F06).FirstOrDefault();
                                                    if (!object.Equals(tag9F06, null))
                                                    {
                                                        receiptNumberFromEMV = Convert.ToString(tag9F06.HexValue);
                                                    }
                                                    if (string.IsNullOrEmpty(receiptNumberFromEMV))
                                                    {
                                                        Tlv tag84 = contactlessTlvList.Where(x => x.HexTag == MobileAppStaticValue.tag84).FirstOrDefault();
                                                        if (!object.Equals(tag84, null))
                                                        {
                                                            receiptNumberFromEMV = Convert.ToString(tag84.HexValue);
                                                        }
                                                    }
                                                }
                                            }

                                            invoiceDetailRequest.CardDetail.ExpiryDate = string.Empty;
                                            ErrorLogging.LogInfo("Track2Data from ICData :: " + cardData);
                                            transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, getMerchantDetails, contactlessTrack2Data, receiptNumberFromEMV);
                                            // The request's InvoiceNumber was set to the invoice's
                                            // own number before the invoice was saved, so the
                                            // transaction names the same invoice.
                                            transactionRequest.InvoiceNumber = invoiceDetailRequest.InvoiceNumber;
                                            if (!string.IsNullOrEmpty(cardNumber) && cardNumber[0] == '3')
                                            {
                                                transactionRequest.CardNumber = cardNumber;
                                                transactionRequest.EMailId = "";
                                            }
                                            string responseContactlessRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                            ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                            ErrorLogging.LogInfo("Send Transaction Request Data to Emv Server:");
                                            // Only fixed log texts are written around this send,
                                            // not the request or reply bodies.
                                            responseNew = GenericHandler.SendToServer(responseContactlessRequest, MobileAppStaticValue.CreditCardC, invoiceDetailRequest.IsRetail);
                                            ErrorLogging.LogInfo("Send Transaction Response Data to Emv Server:");

                                            response = responseNew.Split('&');
                                            statusTransaction = response[0].ToString().Split('=');
                                            message = response[1].ToString().Split('=');
                                            if (response.Count() > 25 && response[25] != null)
                                            {
                                                firstDataResponse = Convert.ToString(response[25]).Split('=');
                                                objTransactionResponse.FirstDataResponse = Convert.ToString(firstDataResponse[1]);
                                                objData.FirstDataResponse = objTransactionResponse.FirstDataResponse;
                                            }
                                            objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                            objTransactionInfoStatus.Status = message[1].ToString();
                                            objInvoiceDetails.ResponseData = objData;

                                            if (objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.debitReversalStatusCodeSuccess.ToString()))
                                            {
                                                objTransactionInfoStatus.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                            }

                                            // A declined contactless payment marks the saved
                                            // invoice Failed, as in the other card branches.
                                            if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                            {
                                                //update invoice table when transaction failed.
                                                var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                mbEntity.SaveChanges();

                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                            }
                                            else
                                            {
                                                // No transaction detail lookup runs in this branch;
                                                // the processor id comes from the third reply field.
                                                TransactionId = Convert.ToString(response[2].ToString().Split('=')[1]);
                                                InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                objinvoiceDetailsMaster.PaymentStatus = MessageLog.Success.ToString();
                                                objinvoiceDetailsMaster.TransactionId = TransactionId;
                                                objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                objinvoiceDetailsMaster.CardNumber = cardNumber;
                                                if (invoiceDetailRequest.TotalAmount == invoiceDetailRequest.PaidAmount)
                                                {
                                                    objinvoiceDetailsMaster.TotalAmountPaid = true;
                                                }
                                                ErrorLogging.LogInfo("save PaymentDetail in Invoice table Before PaymentDetail :");
                                                mbEntity.SaveChanges();
                                                ErrorLogging.LogInfo("save PaymentDetail in Invoice table after saving PaymentDetail :");

                                                // As with the other card types, the payment row is
                                                // saved here and the item rows are left to
                                                // SaveItemDetails on its own task.
                                                double paidAmount = SavePaymentDetails(invoiceDetailRequest, invoiceDetail.Id, userId, receiptNumber1, receiptUrl, TransactionId, mbEntity);
                                                ErrorLogging.LogInfo("Update PaymentDetail in Payment Detail table:");
                                                Task.Factory.StartNew(() => SaveItemDetails(invoiceDetailRequest, invoiceDetail.Id, invoiceDetail.InvoiceNumber));
                                                ErrorLogging.LogInfo("save Itemdetails in Item table: ");

                                                invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);
                                                ErrorLogging.LogInfo("Send Transaction Response Data Server:");
                                                objInvoiceDetails = SetCardResponseForTransaction(invoiceDetail);
                                                objInvoiceDetails.ResponseData.PaidAmount = paidAmount;

                                                if (Convert.ToString(invoiceDetail.TenderType).ToLower().Equals("refund"))
                                                {
                                                    objInvoiceDetails.ResponseData.RemainingAmount = 0;
                                                }
                                                else
                                                {
                                                    paidAmount = Convert.ToDouble(mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == objInvoiceDetails.ResponseData.InvoiceNumber && x.PaymentStatus.ToLower().Equals("success")).Sum(x => x.PaidAmount));
                                                    objInvoiceDetails.ResponseData.RemainingAmount = Math.Abs(objInvoiceDetails.ResponseData.TotalAmount - paidAmount);
                                                }
                                                if (getMerchantDetails != null)
                                                {
                                                    objInvoiceDetails.ResponseData.MerchantLogoImagePath = getMerchantDetails.LogoImagePath;
                                                }
                                                objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
                                                {
                                                    if (invoiceDetail.TenderType.ToLower().Equals("refund"))
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                    }
                                                    else
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceGenerated", userLanguage);
                                                    }
                                                }
                                                ErrorLogging.LogInfo("Total Transaction Response Data Time:");
                                            }
                                        }
                                        break;

                                    // An invoice tender issues the invoice without taking payment.
                                    // The AllowedPaymentMethod row is first saved with only
                                    // InvoiceId to get its id. Find then returns the same tracked
                                    // instance, whose flags are set below.
                                    case "invoice":
                                        AllowedPaymentMethod objAllowedPaymentMethod = new AllowedPaymentMethod();
                                        objAllowedPaymentMethod.InvoiceId = invoiceDetail.Id;
                                        mbEntity.AllowedPaymentMethod.Add(objAllowedPaymentMethod);
                                        mbEntity.SaveChanges();

                                        AllowedPaymentMethod addAllowedPaymentMethod = mbEntity.AllowedPaymentMethod.Find(objAllowedPaymentMethod.Id);

                                        // Each code in AllowedPaymentMethod sets one flag, from 1
                                        // (IsACH) to 7 (IsGiftCardPay), and other codes are
                                        // ignored. For example, ["2","7"] sets IsCardTransaction
                                        // and IsGiftCardPay. A null array throws and rolls back.
                                        for (int a = 0; a < invoiceDetailRequest.AllowedPaymentMethod.Length; a++)
                                        {
                                            int allowedPaymentMethod = Convert.ToInt32(invoiceDetailRequest.AllowedPaymentMethod[a]);

                                            switch (allowedPaymentMethod)
                                            {
                                                case 1:
                                                    addAllowedPaymentMethod.IsACH = true;
                                                    break;

                                                case 2:
                                                    addAllowedPaymentMethod.IsCardTransaction = true;
                                                    break;

                                                case 3:
                                                    addAllowedPaymentMethod.IsApplePay = true;
                                                    break;

                                                case 4:
                                                    addAllowedPaymentMethod.IsGooglePay = true;
                                                    break;

                                                case 5:
                                                    addAllowedPaymentMethod.IsSamsungPay = true;
                                                    break;

                                                case 6:
                                                    addAllowedPaymentMethod.IsWalletPay = true;
                                                    break;

                                                case 7:
                                                    addAllowedPaymentMethod.IsGiftCardPay = true;
                                                    break;
                                            }
                                        }
                                        // Saves the flags set on the tracked row.
                                        mbEntity.SaveChanges();

                                        // Items are saved as in a cash sale but with no stock
                                        // changes and no split rows. Modifiers are stored without
                                        // ModifierGroupID.
                                        if (invoiceDetailRequest.Items != null)
                                        {
                                            foreach (var item in invoiceDetailRequest.Items)
                                            {
                                                invoiceItems.InvoiceId = invoiceDetail.Id;
                                                invoiceItems.InventoryID = item.ItemId;
                                                invoiceItems.IsInventoryItem = item.IsInventoryItem;
                                                invoiceItems.Category = item.Category == null ? string.Empty : item.Category;
                                                invoiceItems.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                invoiceItems.Quantity = item.Quantity == null ? 0 : item.Quantity;
                                                invoiceItems.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                                                invoiceItems.Amount = item.Amount == null ? 0 : item.Amount;
                                                invoiceItems.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                                invoiceItems.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                                invoiceItems.IsActive = true;
                                                invoiceItems.CreatedDate = DateTime.Now;
                                                invoiceItems.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                                invoiceItems.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                                invoiceItems.Label = item.Label == null ? string.Empty : item.Label;
                                                invoiceItems.IsSplitItemPayment = invoiceDetailRequest.SplitItems != null && invoiceDetailRequest.SplitItems.Count > 0 ? true : false;

                                                mbEntity.MobileItemsDetails.Add(invoiceItems);
                                                mbEntity.SaveChanges();

                                                if ((invoiceItems.ItemId > 0))
                                                {
                                                    if (string.IsNullOrEmpty(itemIds))
                                                    {
                                                        itemIds = itemIds + invoiceItems.ItemId;
                                                    }
                                                    else
                                                    {
                                                        itemIds = itemIds + "," + invoiceItems.ItemId;
                                                    }
                                                }

                                                totalAmountItemWise = totalAmountItemWise + (invoiceItems.Amount ?? 0);

                                                if (item.Modifiers != null)
                                                {
                                                    foreach (var i in item.Modifiers)
                                                    {
                                                        MobileItemModifier objItemModifier = new MobileItemModifier();
                                                        objItemModifier.ModifierID = i.ModifierID;
                                                        objItemModifier.Price = i.Price;
                                                        objItemModifier.Modifier = i.Modifier;
                                                        objItemModifier.ItemId = invoiceItems.ItemId;
                                                        objItemModifier.Quantity = i.Quantity;
                                                        objItemModifier.InvoiceId = invoiceDetail.Id;
                                                        mbEntity.MobileItemModifier.Add(objItemModifier);
                                                        mbEntity.SaveChanges();
                                                    }
                                                }

                                                if (item.ItemDiscounts != null)
                                                {
                                                    foreach (var discounts in item.ItemDiscounts)
                                                    {
                                                        MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                        objItemDiscount.Discount = discounts.Discount;
                                                        objItemDiscount.Price = discounts.Price;
                                                        objItemDiscount.ItemId = invoiceItems.ItemId;
                                                        objItemDiscount.InvoiceId = invoiceDetail.Id;
                                                        objItemDiscount.amount = discounts.Amount;
                                                        objItemDiscount.dollarOrPercent = discounts.DollarOrPercent;
                                                        objItemDiscount.CustomDiscount = discounts.CustomDiscount;
                                                        if (discounts.ID != 0)
                                                        {
                                                            objItemDiscount.DiscountID = discounts.ID;
                                                        }
                                                        else
                                                        {
                                                            objItemDiscount.DiscountID = discounts.DiscountID;
                                                        }
                                                        mbEntity.MobileItemDiscount.Add(objItemDiscount);
                                                        mbEntity.SaveChanges();
                                                    }
                                                }

                                                if (item.ItemTax != null)
                                                {
                                                    foreach (var taxes in item.ItemTax)
                                                    {
                                                        MobileItemTaxInvoice objItemtax = new MobileItemTaxInvoice();
                                                        objItemtax.TaxId = taxes.TaxId;
                                                        objItemtax.TaxName = taxes.TaxName;
                                                        objItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                        objItemtax.ItemId = invoiceItems.ItemId;
                                                        objItemtax.IsActive = true;
                                                        objItemtax.InvoiceId = invoiceDetail.Id;
                                                        objItemtax.Percentage = taxes.Percentage;
                                                        mbEntity.MobileItemTaxInvoice.Add(objItemtax);
                                                        mbEntity.SaveChanges();
                                                    }
                                                }
                                            }
                                        }
                                        // The invoice records the full total as PaidAmount with
                                        // status Due and TotalAmountPaid false.
                                        invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                        invoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;

                                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                        invoiceDetail.TotalAmountPaid = false;
                                        invoiceDetail.IsSplitPayment = false;

                                        // receiptNumber1 is unset for invoice tenders, since no
                                        // receipt number is drawn for them.
                                        invoiceDetail.RecieptNumber = receiptNumber1;

                                        // Only a null picture skips Base64ToImage; a null path
                                        // returned from it is kept as an empty string.
                                        if (invoiceDetailRequest.Picture != null)
                                        {
                                            invoiceDetail.ImagePath = Base64ToImage(invoiceDetailRequest.Picture.Replace("data:image/png;base64,", string.Empty).Replace("data:image/jpg;base64,", string.Empty).Replace("data:image/jpeg;base64,", string.Empty), invoiceNumberStr);
                                            if (invoiceDetail.ImagePath == null)
                                            {
                                                invoiceDetail.ImagePath = string.Empty;
                                            }
                                        }
                                        else
                                        {
                                            invoiceDetail.ImagePath = string.Empty;
                                        }

                                        // The payment row holds the invoice total with Success
                                        // status and is linked by InvoiceDetailsId. No processor
                                        // transaction id is set on it.
                                        paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                        paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                        paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                        paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                        paymentDetail.ItemIds = itemIds;
                                        paymentDetail.SplitItemIds = splitItemIds;
                                        paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                        // As in the sale path, Convert.ToString keeps a null
                                        // CardDetail from being read.
                                        if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                        {
                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                        }
                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                        paymentDetail.Parent_UserID = userId;
                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                        paymentDetail.ReceiptShortUrl = receiptUrl;

                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                        mbEntity.SaveChanges();

                                        // GenerateResponse builds the reply for the "Invoice" kind
                                        // with empty extra arguments.
                                        objInvoiceDetails = GenerateResponse(invoiceDetail, userLanguage, "Invoice", appName, "", "", "");
                                        break;

                                    // A refund first checks every posted item against item rows
                                    // that are already fully refunded. Items must not be null
                                    // here.
                                    case "refund":
                                        int chkFlagResponse = 0;
                                        foreach (var getitemdetail in invoiceDetailRequest.Items)
                                        {
                                            if ((getitemdetail.ItemId > 0))
                                            {
                                                if (string.IsNullOrEmpty(itemIds))
                                                {
                                                    itemIds = itemIds + getitemdetail.ItemId;
                                                }
                                                else
                                                {
                                                    itemIds = itemIds + "," + getitemdetail.ItemId;
                                                }
                                            }

                                            // An item counts as already refunded when a row with
                                            // its ItemId has nothing left after refunds and
                                            // IsRefunded set. The refund invoice is then marked
                                            // Failed.
                                            if (mbEntity.MobileItemsDetails.Where(x => x.ItemId == getitemdetail.ItemId && x.LeftQuantityAfterRefund <= 0 && x.IsRefunded == true).FirstOrDefault() != null)
                                            {
                                                //update invoice table when transaction failed.
                                                var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                mbEntity.SaveChanges();

                                                objInvoiceDetails.Message = GenericHandler.GetResourceValue("ItemAlreadyRefunded", userLanguage);
                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                chkFlagResponse = 1;
                                            }
                                        }
                                        // The loop keeps checking after a hit, then leaves the
                                        // switch with ItemAlreadyRefunded. The commit at the end
                                        // keeps the failed refund invoice row.
                                        if (chkFlagResponse == 1)
                                        {
                                            break;
                                        }

                                        // The card-like payment methods ecom, card, creditcard,
                                        // debitcard and emv, in any letter case, are all handled
                                        // as "emv" with PaymentMode "credit".
                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.PaymentMethod))
                                        {
                                            if (
                                                invoiceDetailRequest.PaymentMethod.ToLower().Equals("ecom")
                                                || invoiceDetailRequest.PaymentMethod.ToLower().Equals("card")
                                                || invoiceDetailRequest.PaymentMethod.ToLower().Equals("creditcard")
                                                || invoiceDetailRequest.PaymentMethod.ToLower().Equals("debitcard")
                                                || invoiceDetailRequest.PaymentMethod.ToLower().Equals("emv"))
                                            {
                                                invoiceDetailRequest.PaymentMethod = "emv";
                                                invoiceDetailRequest.PaymentMode = "credit";
                                            }
                                        }

                                        // The original order is found by Parent_InvoiceNumber.
                                        // Without it the refund ends with InvoiceNotGenerated.
                                        InvoiceDetails chkEMVTrasaction = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.Parent_InvoiceNumber).FirstOrDefault();

                                        if (chkEMVTrasaction != null)
                                        {
                                            // PaymentMethod must be set here, because ToString on
                                            // null throws and rolls back.
                                            switch (invoiceDetailRequest.PaymentMethod.ToString().ToLower())
                                            {
                                                case "cash":

                                                    // A cash refund reuses the cash builder with
                                                    // MessageType 25 for non-retail and 24 for retail.
                                                    // It is sent on the channel named by the payment
                                                    // method.
                                                    invoiceDetailRequest.PaymentMode = "cash";
                                                    transactionRequest = SetTransactionRequestValueForCash(invoiceDetailRequest, getMerchantDetails, cardData, receiptNumberFromEMV);
                                                    if (!invoiceDetailRequest.IsRetail)
                                                    {
                                                        transactionRequest.MessageType = 25;
                                                    }
                                                    else
                                                    {
                                                        transactionRequest.MessageType = 24;
                                                    }
                                                    string refundCashRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                                    ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(refundCashRequest));
                                                    responseNew = GenericHandler.SendToServer(refundCashRequest, invoiceDetailRequest.PaymentMethod.ToString().ToLower(), invoiceDetailRequest.IsRetail);
                                                    ErrorLogging.LogInfo("Generate Invoice Response for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));
                                                    break;

                                                case "emv":
                                                    // With a SystemTrace, the original transaction is
                                                    // loaded by system trace and parent invoice number.
                                                    // Its stored account number is decrypted into
                                                    // CardDetail, CardType is copied, and expiry and CVV
                                                    // are blanked. CardDetail and the stored row must
                                                    // exist. Without a SystemTrace, the request's own
                                                    // card details are used.
                                                    invoiceDetailRequest.PaymentMode = "credit";

                                                    cardData = string.Empty;

                                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.SystemTrace))
                                                    {
                                                        objTransactionResponse = GetTransactionBySystemTrace(invoiceDetailRequest.SystemTrace, invoiceDetailRequest.Parent_InvoiceNumber);
                                                        var getTrasaction = mbEntity.usp_GetTransactionInfoBySystemTrace(invoiceDetailRequest.SystemTrace, invoiceDetailRequest.Parent_InvoiceNumber).FirstOrDefault();
                                                        invoiceDetailRequest.CardDetail.CardNumber = EncryptManager.Decrypt(Convert.ToString(getTrasaction.AccountNumber));
                                                        invoiceDetailRequest.CardDetail.CardType = getTrasaction.ActualCardType;
                                                        invoiceDetailRequest.CardDetail.ExpiryDate = string.Empty;
                                                        invoiceDetailRequest.CardDetail.CVV = string.Empty;
                                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.Track2Data))
                                                        {
                                                            cardData = ConvertIntoTrack2Data(invoiceDetailRequest.CardDetail.Track2Data);
                                                        }
                                                        invoiceDetailRequest.CardDetail.ChipType = string.Empty;
                                                    }

                                                    transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, getMerchantDetails, cardData, receiptNumberFromEMV);
                                                    // MessageType 3 replaces whatever type the builder
                                                    // set.
                                                    transactionRequest.MessageType = 3;
                                                    string responseEMVRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                                    ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                    responseNew = GenericHandler.SendToServer(responseEMVRequest, invoiceDetailRequest.PaymentMethod.ToString().ToLower(), invoiceDetailRequest.IsRetail);
                                                    ErrorLogging.LogInfo("Generate Invoice Response for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));
                                                    break;

                                                case "card":
                                                    // A card refund loads the original card the same
                                                    // way, also clearing ZipCode, and builds the request
                                                    // with no track data.
                                                    invoiceDetailRequest.PaymentMode = "credit";

                                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.SystemTrace))
                                                    {
                                                        objTransactionResponse = GetTransactionBySystemTrace(invoiceDetailRequest.SystemTrace, invoiceDetailRequest.Parent_InvoiceNumber);
                                                        var getTrasaction = mbEntity.usp_GetTransactionInfoBySystemTrace(invoiceDetailRequest.SystemTrace, invoiceDetailRequest.Parent_InvoiceNumber).FirstOrDefault();
                                                        invoiceDetailRequest.CardDetail.CardNumber = EncryptManager.Decrypt(Convert.ToString(getTrasaction.AccountNumber));
                                                        invoiceDetailRequest.CardDetail.CardType = getTrasaction.ActualCardType;
                                                        invoiceDetailRequest.CardDetail.ExpiryDate = string.Empty;
                                                        invoiceDetailRequest.CardDetail.CVV = string.Empty;
                                                        invoiceDetailRequest.CardDetail.ZipCode = string.Empty;
                                                        if (!string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.Track2Data))
                                                        {
                                                            cardData = ConvertIntoTrack2Data(invoiceDetailRequest.CardDetail.Track2Data);
                                                        }
                                                        invoiceDetailRequest.CardDetail.ChipType = string.Empty;
                                                    }

                                                    transactionRequest = SetTransactionRequestValueForCardTransaction(invoiceDetailRequest, getMerchantDetails, null, receiptNumberFromEMV);
                                                    transactionRequest.MessageType = 3;
                                                    string responseCardRequest = GenericHandler.GetFormattedTransactionRequest(transactionRequest);
                                                    ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                                    responseNew = GenericHandler.SendToServer(responseCardRequest, invoiceDetailRequest.PaymentMethod.ToString().ToLower(), invoiceDetailRequest.IsRetail);
                                                    ErrorLogging.LogInfo("Generate Invoice Response for Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));
                                                    break;

                                                case "giftcard":

                                                    // A gift card refund charges the refund invoice's
                                                    // TotalAmount back to the card. Missing merchant,
                                                    // device, PIN and category values become empty text,
                                                    // and both tax flags are on.
                                                    invoiceDetailRequest.PaymentMode = "giftcard";

                                                    objGiftCardRequest.UserId = getMerchantDetails.UserId;
                                                    objGiftCardRequest.TransactionAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
                                                    objGiftCardRequest.CardNumber = invoiceDetailRequest.GiftCardDetail.CardNumber;
                                                    objGiftCardRequest.MerchantId = getMerchantDetails.MerchantId ?? string.Empty;
                                                    objGiftCardRequest.TerminalId = invoiceDetailRequest.GiftCardDetail.DeviceId ?? string.Empty;
                                                    objGiftCardRequest.MessageType = invoiceDetailRequest.GiftCardDetail.Type;
                                                    objGiftCardRequest.PinNumber = invoiceDetailRequest.GiftCardDetail.PinNumber ?? string.Empty;
                                                    objGiftCardRequest.Category = invoiceDetailRequest.GiftCardDetail.Category ?? string.Empty;
                                                    objGiftCardRequest.IsTaxEnable = true;
                                                    objGiftCardRequest.IsAllowServiceTax = true;
                                                    objGiftCardRequest.CalculationType = MobileAppStaticValue.CalculationType_A;
                                                    objGiftCardRequest.Type = invoiceDetailRequest.GiftCardDetail.Type;
                                                    objGiftCardRequest.DeviceType = invoiceDetailRequest.DeviceType;
                                                    objGiftCardRequest.EmployeeId = invoiceDetailRequest.SubUserId;
                                                    string refundGiftCardRequest = GenericHandler.GetFormattedGiftCardRequest(objGiftCardRequest);
                                                    ErrorLogging.LogInfo("Generate Invoice Request for Gift Card Transaction");
                                                    responseNew = GenericHandler.SendToServer(refundGiftCardRequest, MobileAppStaticValue.GiftCard, invoiceDetailRequest.IsRetail);
                                                    ErrorLogging.LogInfo("Generate Invoice Response for Gift Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));
                                                    break;

                                                case "debit":
                                                    // If the original was an EMV debit sale whose
                                                    // PaymentMode equals this payment method, the reply
                                                    // is Invalid Payment Method. No request is sent in
                                                    // this case, so responseNew stays empty and the
                                                    // empty-reply branch below ends with Transaction
                                                    // Failed, replacing this message.
                                                    var checkIfDebit = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.Parent_InvoiceNumber && x.TenderType == "EMV" && x.PaymentMode == "debit").FirstOrDefault();

                                                    if (checkIfDebit != null && checkIfDebit.PaymentMode == invoiceDetailRequest.PaymentMethod)
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                        objInvoiceDetails.Message = "Invalid Payment Method";
                                                    }

                                                    break;

                                                case "ach":

                                                    // An ACH refund goes through the ACH data layer
                                                    // instead of the processing server. Each validation
                                                    // failure below returns at once, skipping the
                                                    // commit, so the refund invoice row is discarded.
                                                    invoiceDetailRequest.PaymentMode = "ach";
                                                    ACHProfitStar.DAL.DLDetails objDlDetails = new ACHProfitStar.DAL.DLDetails();
                                                    RefundTransactionReq objRefundTransaction = new RefundTransactionReq();
                                                    RefundTransactionResponse objRefundTransactionResponse = new RefundTransactionResponse();

                                                    // AchId must be positive and point to an existing
                                                    // ACHTransactionsInfo row.
                                                    if (invoiceDetailRequest.AchId <= 0)
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                        return objInvoiceDetails;
                                                    }

                                                    var getAchTransactionInfoToVoid = mbEntity.ACHTransactionsInfo.Where(x => x.ID == invoiceDetailRequest.AchId).FirstOrDefault();

                                                    if (getAchTransactionInfoToVoid == null)
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                        return objInvoiceDetails;
                                                    }

                                                    // Only a record still marked as a sale can be
                                                    // refunded. Otherwise the reply names it
                                                    // AlreadyVoid, AlreadyRefund or ModuleNotFound, in
                                                    // that order of checks.
                                                    if (!getAchTransactionInfoToVoid.IsSale)
                                                    {
                                                        if (getAchTransactionInfoToVoid.IsVoid)
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("AlreadyVoid", userLanguage);
                                                        }
                                                        else if (getAchTransactionInfoToVoid.IsRefund)
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("AlreadyRefund", userLanguage);
                                                        }
                                                        else
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                        }

                                                        objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        return objInvoiceDetails;
                                                    }

                                                    // The original reference number is required, since
                                                    // the refund request is keyed by it.
                                                    if (string.IsNullOrEmpty(getAchTransactionInfoToVoid.ReferenceNumber))
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("ModuleNotFound", userLanguage);
                                                        return objInvoiceDetails;
                                                    }

                                                    // The refund request carries the merchant account
                                                    // id, the original reference number, the device type
                                                    // and the sub-user as EmployeeId.
                                                    objRefundTransaction.UserId = userId;
                                                    objRefundTransaction.OriginalReferenceNumber = getAchTransactionInfoToVoid.ReferenceNumber;
                                                    objRefundTransaction.DeviceType = invoiceDetailRequest.DeviceType;
                                                    objRefundTransaction.EmployeeId = invoiceDetailRequest.SubUserId;

                                                    objRefundTransactionResponse = objDlDetails.RefundTransaction(objRefundTransaction);

                                                    if (objRefundTransactionResponse != null)
                                                    {
                                                        // Success needs ResponseCode to equal "Success"
                                                        // exactly and a returned reference number. Any other
                                                        // outcome returns ResponseMessage without
                                                        // committing.
                                                        if (objRefundTransactionResponse.ResponseCode.Equals("Success") && !string.IsNullOrEmpty(objRefundTransactionResponse.ReferenceNumber))
                                                        {
                                                            if (getAchTransactionInfoToVoid != null)
                                                            {
                                                                if (getAchTransactionInfoToVoid.IsSale)
                                                                {
                                                                    // The original is no longer a sale after this, so a
                                                                    // second refund is refused by the IsSale check
                                                                    // above.
                                                                    getAchTransactionInfoToVoid.IsSale = false;
                                                                }

                                                                mbEntity.SaveChanges();
                                                                // The ACH record whose RefundReferenceNumber
                                                                // contains the new reference supplies the id and
                                                                // transaction number stored on the refund rows.
                                                                var getAchTransactionFromRefNumber = mbEntity.ACHTransactionsInfo.Where(x => x.RefundReferenceNumber.Contains(objRefundTransactionResponse.ReferenceNumber)).FirstOrDefault();

                                                                if (getAchTransactionFromRefNumber != null)
                                                                {
                                                                    refundAchTransactionInfoId = getAchTransactionFromRefNumber.ID;
                                                                    refundAchTransactionNumber = getAchTransactionFromRefNumber.TransactionNumber;
                                                                }
                                                            }

                                                            //Update ItemInfo
                                                            List<MobileItemsDetails> getOldItemDetails = mbEntity.MobileItemsDetails.Where(x => x.InvoiceId == chkEMVTrasaction.Id).ToList();

                                                            // Refunded items are matched by ItemName to the
                                                            // original order's item rows. A name with no match
                                                            // adds no item row.
                                                            foreach (Model.Items items in invoiceDetailRequest.Items)
                                                            {
                                                                MobileItemsDetails objMbItemsDetails = getOldItemDetails.Where(x => x.ItemName == items.ItemName).FirstOrDefault();

                                                                if (objMbItemsDetails != null)
                                                                {
                                                                    invoiceItems.InvoiceId = invoiceDetail.Id;
                                                                    invoiceItems.InventoryID = objMbItemsDetails.InventoryID;
                                                                    invoiceItems.IsInventoryItem = items.IsInventoryItem;
                                                                    invoiceItems.Category = items.Category == null ? string.Empty : items.Category;
                                                                    invoiceItems.ItemName = items.ItemName == null ? string.Empty : items.ItemName;
                                                                    invoiceItems.Quantity = items.Quantity == null ? 0 : items.Quantity;
                                                                    // If the original row has 3 left and 1 is refunded,
                                                                    // the new row gets LeftQuantityAfterRefund 2 and
                                                                    // QuantityRefunded 0 + 1 = 1. A null quantity keeps
                                                                    // the left count and sets QuantityRefunded to 0.
                                                                    invoiceItems.LeftQuantityAfterRefund = items.Quantity == null ? objMbItemsDetails.LeftQuantityAfterRefund : objMbItemsDetails.LeftQuantityAfterRefund - items.Quantity;
                                                                    invoiceItems.IsRefunded = items.IsRefunded;
                                                                    invoiceItems.QuantityRefunded = items.Quantity == null ? 0 : (objMbItemsDetails.QuantityRefunded ?? 0) + items.Quantity;
                                                                    invoiceItems.Amount = items.Amount == null ? 0 : items.Amount;
                                                                    invoiceItems.FoodAmount = items.FoodAmount == null ? 0 : items.FoodAmount;
                                                                    invoiceItems.ItemTaxAmount = items.ItemTaxAmount == null ? 0 : items.ItemTaxAmount;
                                                                    invoiceItems.IsActive = true;
                                                                    invoiceItems.CreatedDate = DateTime.Now;
                                                                    invoiceItems.Discount = items.Discount == null ? 0 : Convert.ToDecimal(items.Discount);
                                                                    invoiceItems.ItemODAmount = items.ItemODAmount == null ? 0 : items.ItemODAmount;
                                                                    invoiceItems.Label = items.Label == null ? string.Empty : items.Label;
                                                                    invoiceItems.IsSplitItemPayment = items.IsSplitItemPayment;
                                                                    mbEntity.MobileItemsDetails.Add(invoiceItems);
                                                                    mbEntity.SaveChanges();

                                                                    // Items flagged IsRefunded with an id above 0 get a
                                                                    // RefundedItemDetails row, and the original row
                                                                    // takes the new left quantity. IsRefunded on the
                                                                    // original becomes true only when exactly 0 is left.
                                                                    if ((invoiceItems.ItemId > 0) && (invoiceItems.IsRefunded == true))
                                                                    {
                                                                        if (string.IsNullOrEmpty(refundedItemIds))
                                                                        {
                                                                            refundedItemIds = refundedItemIds + invoiceItems.ItemId;
                                                                        }
                                                                        else
                                                                        {
                                                                            refundedItemIds = refundedItemIds + "," + invoiceItems.ItemId;
                                                                        }
                                                                        RefundedItemDetails objRefundedItemDetail = new RefundedItemDetails();
                                                                        objRefundedItemDetail.InvoiceNumber = invoiceNumberStr ?? string.Empty;
                                                                        objRefundedItemDetail.ItemId = invoiceItems.ItemId;
                                                                        objRefundedItemDetail.Qunatity = invoiceItems.Quantity;
                                                                        objRefundedItemDetail.CreatedDate = DateTime.UtcNow;
                                                                        objRefundedItemDetail.IsActive = true;
                                                                        mbEntity.RefundedItemDetails.Add(objRefundedItemDetail);
                                                                        objMbItemsDetails.LeftQuantityAfterRefund = invoiceItems.LeftQuantityAfterRefund;

                                                                        if (objMbItemsDetails.LeftQuantityAfterRefund == 0)
                                                                        {
                                                                            objMbItemsDetails.IsRefunded = true;
                                                                        }
                                                                        else
                                                                        {
                                                                            objMbItemsDetails.IsRefunded = false;
                                                                        }

                                                                        objMbItemsDetails.QuantityRefunded = invoiceItems.QuantityRefunded;
                                                                        mbEntity.SaveChanges();

                                                                        if (invoiceItems != null)
                                                                        {
                                                                            // Refunded inventory items return their quantity to
                                                                            // stock; the reorder-level check runs before the
                                                                            // stock is added back.
                                                                            if ((invoiceItems.InventoryID > 0 && (invoiceItems.IsInventoryItem == true)))
                                                                            {
                                                                                ChkInventoryReorderQuantityLevel(invoiceItems.InventoryID ?? 0, userId, mbEntity);

                                                                                blQuantitymanage.AddInventoryItemStock(invoiceItems.InventoryID ?? 0, invoiceItems.Quantity ?? 0, invoiceItems.ItemId, "MobileItemsDetails", mbEntity);
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                // Refunded modifiers are saved against the new item
                                                                // row and their quantity is returned to modifier
                                                                // stock.
                                                                if (items.Modifiers != null)
                                                                {
                                                                    foreach (var i in items.Modifiers)
                                                                    {
                                                                        MobileItemModifier objItemModifier = new MobileItemModifier();
                                                                        objItemModifier.ModifierID = i.ModifierID;
                                                                        objItemModifier.Price = i.Price;
                                                                        objItemModifier.Modifier = i.Modifier;
                                                                        objItemModifier.ItemId = invoiceItems.ItemId;
                                                                        objItemModifier.Quantity = i.Quantity;
                                                                        objItemModifier.InvoiceId = invoiceDetail.Id;
                                                                        mbEntity.MobileItemModifier.Add(objItemModifier);
                                                                        mbEntity.SaveChanges();
                                                                        if (objItemModifier != null)
                                                                        {
                                                                            ChkModifierReorderQuantityLevel(objItemModifier.ModifierID ?? 0, userId, mbEntity);
                                                                            blQuantitymanage.AddModiferStock(Convert.ToInt32(objItemModifier.ModifierID), objItemModifier.Quantity, objItemModifier.ID, "MobileItemModifier", mbEntity);
                                                                        }
                                                                    }
                                                                }
                                                                if (items.ItemDiscounts != null)
                                                                {
                                                                    foreach (var discounts in items.ItemDiscounts)
                                                                    {
                                                                        MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                                        objItemDiscount.Discount = discounts.Discount;
                                                                        objItemDiscount.Price = discounts.Price;
                                                                        objItemDiscount.ItemId = invoiceItems.ItemId;
                                                                        objItemDiscount.InvoiceId = invoiceDetail.Id;
                                                                        objItemDiscount.amount = discounts.Amount;
                                                                        objItemDiscount.dollarOrPercent = discounts.DollarOrPercent;
                                                                        objItemDiscount.CustomDiscount = discounts.CustomDiscount;
                                                                        if (discounts.ID != 0)
                                                                        {
                                                                            objItemDiscount.DiscountID = discounts.ID;
                                                                        }
                                                                        else
                                                                        {
                                                                            objItemDiscount.DiscountID = discounts.DiscountID;
                                                                        }
                                                                        mbEntity.MobileItemDiscount.Add(objItemDiscount);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                                if (items.ItemTax != null)
                                                                {
                                                                    foreach (var taxes in items.ItemTax)
                                                                    {
                                                                        MobileItemTaxInvoice objItemtax = new MobileItemTaxInvoice();
                                                                        objItemtax.TaxId = taxes.TaxId;
                                                                        objItemtax.TaxName = taxes.TaxName;
                                                                        objItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                                        objItemtax.ItemId = invoiceItems.ItemId;
                                                                        objItemtax.IsActive = true;
                                                                        objItemtax.InvoiceId = invoiceDetail.Id;
                                                                        objItemtax.Percentage = taxes.Percentage;
                                                                        mbEntity.MobileItemTaxInvoice.Add(objItemtax);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                            }

                                                            // The refund invoice row is updated with the ACH
                                                            // transaction number, receipt, reason and refunded
                                                            // item ids, and is marked Success and fully paid.
                                                            InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();

                                                            if (!object.Equals(objinvoiceDetailsMaster, null))
                                                            {
                                                                objinvoiceDetailsMaster.TransactionId = refundAchTransactionNumber;
                                                                objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                                objinvoiceDetailsMaster.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                                objinvoiceDetailsMaster.Reason = invoiceDetailRequest.Reason == null ? string.Empty : invoiceDetailRequest.Reason;
                                                                objinvoiceDetailsMaster.RefundedItemId = refundedItemIds;
                                                                objinvoiceDetailsMaster.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber == null ? string.Empty : invoiceDetailRequest.Parent_InvoiceNumber;
                                                                objinvoiceDetailsMaster.PaymentMode = invoiceDetailRequest.PaymentMethod == null ? string.Empty : invoiceDetailRequest.PaymentMethod;
                                                                objinvoiceDetailsMaster.IsRefundable = true;
                                                                objinvoiceDetailsMaster.PaymentStatus = MessageLog.Success.ToString();
                                                                objinvoiceDetailsMaster.TotalAmountPaid = true;
                                                                objinvoiceDetailsMaster.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                objinvoiceDetailsMaster.AmountTender = invoiceDetailRequest.AmountTender;
                                                                objinvoiceDetailsMaster.TipAmount = invoiceDetailRequest.TipAmount;
                                                                objinvoiceDetailsMaster.IsRefundByAmount = false;
                                                                mbEntity.SaveChanges();
                                                            }

                                                            //Update PaymentInfo
                                                            paymentDetail.OrderNumber = chkEMVTrasaction.InvoiceNumber;
                                                            paymentDetail.InvoiceDetailsId = chkEMVTrasaction.Id;
                                                            paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                            paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                            paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                            paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                                            paymentDetail.CreatedDate = DateTime.UtcNow;
                                                            // The ACH record id is linked only when the refund
                                                            // invoice's PaymentMode, taken from PaymentMethod,
                                                            // is "ach".
                                                            if (!string.IsNullOrEmpty(objinvoiceDetailsMaster.PaymentMode) && objinvoiceDetailsMaster.PaymentMode.ToLower().Equals("ach"))
                                                            {
                                                                paymentDetail.ACHTransactionsInfoId = refundAchTransactionInfoId;
                                                            }
                                                            paymentDetail.ReceiptNumber = receiptNumber1;
                                                            paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                            paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                            paymentDetail.PaymentMode = invoiceDetailRequest.PaymentMode;
                                                            paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                            paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                            paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                            paymentDetail.ItemIds = itemIds;
                                                            paymentDetail.SplitItemIds = splitItemIds;
                                                            paymentDetail.IsRefundedByAmount = false;
                                                            paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                            if (invoiceDetailRequest.CardDetail != null)
                                                            {
                                                                paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                            }
                                                            paymentDetail.ReceiptShortUrl = receiptUrl;
                                                            paymentDetail.CreatedOn = getUserDetial.UserId;
                                                            paymentDetail.Parent_UserID = userId;
                                                            paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                            mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                            mbEntity.SaveChanges();

                                                            //Update Parent Order Invoice Info
                                                            decimal? getSum = mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceDetailRequest.Parent_InvoiceNumber && x.PaymentStatus.Contains("success") && !x.TenderType.Contains("refund")).Sum(r => (decimal?)r.PaidAmount);

                                                            decimal paidAmountRefund = getSum ?? 0;

                                                            double getTips = mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceDetailRequest.Parent_InvoiceNumber && !x.TenderType.Contains("refund")).Sum(r => r.TipAmount);

                                                            // Balance is paid minus tips. For example, with 50
                                                            // paid and 5 in tips the balance is 45: a refund of
                                                            // 20 leaves PaidAmount 25 and PartiallyRefunded,
                                                            // while 45 leaves 0 and Refunded. A refund above the
                                                            // balance leaves the original's amounts as they
                                                            // were.
                                                            if (paidAmountRefund > 0)
                                                            {
                                                                double getBalanceRefund = (Convert.ToDouble(paidAmountRefund) - getTips);
                                                                double paidRefundAmount = Convert.ToDouble(invoiceDetailRequest.TotalAmount);
                                                                // IsRefundByAmount is cleared and saved on the
                                                                // original before the balance is compared.
                                                                chkEMVTrasaction.IsRefundByAmount = false;
                                                                mbEntity.SaveChanges();

                                                                if (getBalanceRefund >= paidRefundAmount)
                                                                {
                                                                    chkEMVTrasaction.PaidAmount = Convert.ToDecimal(getBalanceRefund - Convert.ToDouble(invoiceDetailRequest.TotalAmount));
                                                                    chkEMVTrasaction.RecieptNumber = receiptNumber1;
                                                                    chkEMVTrasaction.TransactionId = refundAchTransactionNumber;
                                                                    chkEMVTrasaction.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                                    chkEMVTrasaction.Reason = invoiceDetailRequest.Reason == null ? string.Empty : invoiceDetailRequest.Reason;
                                                                    chkEMVTrasaction.RefundedItemId = refundedItemIds;
                                                                    chkEMVTrasaction.PaymentMode = invoiceDetailRequest.PaymentMethod == null ? string.Empty : invoiceDetailRequest.PaymentMethod;
                                                                    chkEMVTrasaction.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                    chkEMVTrasaction.AmountTender = invoiceDetailRequest.AmountTender;
                                                                    chkEMVTrasaction.TipAmount = invoiceDetailRequest.TipAmount;
                                                                    chkEMVTrasaction.IsRefundByAmount = false;
                                                                    if (chkEMVTrasaction.PaidAmount <= 0)
                                                                    {
                                                                        chkEMVTrasaction.PaymentStatus = "Refunded";
                                                                        chkEMVTrasaction.IsRefundable = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        chkEMVTrasaction.PaymentStatus = "PartiallyRefunded";
                                                                        chkEMVTrasaction.IsRefundable = true;
                                                                    }

                                                                    mbEntity.SaveChanges();
                                                                }
                                                            }

                                                            // Payment rows are loaded for the refund's own
                                                            // invoice number. Refund rows get the refund amount
                                                            // and method, and the others get 0 and empty text.
                                                            lstPaymentDetail = GetPaymentDetailByUSP(invoiceDetailRequest.InvoiceNumber, mbEntity);

                                                            if (lstPaymentDetail != null)
                                                            {
                                                                foreach (PaymentDetail paymentDetails in lstPaymentDetail)
                                                                {
                                                                    if (paymentDetails.TenderType.ToLower().Equals("refund"))
                                                                    {
                                                                        paymentDetails.RefundAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                                                        paymentDetails.RefundPaymentMode = invoiceDetailRequest.PaymentMethod;
                                                                        if (Convert.ToString(invoiceDetailRequest.PaymentMethod.ToLower()) == "emv")
                                                                        {
                                                                            paymentDetails.CardIssuer = paymentDetails.CardIssuer;
                                                                            paymentDetails.ActualCardType = paymentDetails.ActualCardType;
                                                                        }
                                                                        else if (Convert.ToString(invoiceDetailRequest.PaymentMethod.ToLower()) == "ach")
                                                                        {
                                                                            paymentDetails.ReferenceNumber = paymentDetails.ReferenceNumber;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        paymentDetails.RefundAmount = 0;
                                                                        paymentDetails.RefundPaymentMode = string.Empty;
                                                                    }
                                                                }
                                                            }
                                                            objInvoiceDetails.ResponseData = objData;

                                                            invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);

                                                            // The mail body and response are built without
                                                            // transaction detail, passed as null, since an ACH
                                                            // refund has none.
                                                            string PopulatedMailerBody = PopulateMailerBody(invoiceDetail, getMerchantDetails, invoiceDetailRequest.CustomerInfo, invoiceDetailRequest.Items, invoiceDetailRequest.TenderType, null, lstPaymentDetail, IsReviewFlagEnable, IsReceiptLogoFlagEnable, null, null);

                                                            objInvoiceDetails = GenerateResponseForMail(invoiceDetail, invoiceDetailRequest.Items, getMerchantDetails, PopulatedMailerBody, userLanguage, null, invoiceDetailRequest.OrderDiscounts, lstPaymentDetail, IsReviewFlagEnable, appName, invoiceDetailRequest.CountryCodeKeyValue);
                                                            // The response shows the last four characters of
                                                            // cardNumber, which the ACH path leaves empty.
                                                            objInvoiceDetails.ResponseData.CardNumber = string.IsNullOrEmpty(cardNumber) ? string.Empty : cardNumber.Substring(cardNumber.Length - 4, 4);
                                                            objInvoiceDetails.ResponseData.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                            objInvoiceDetails.ResponseData.PaidAmount = Convert.ToDouble(invoiceDetailRequest.TotalAmount);
                                                            objInvoiceDetails.ResponseData.RemainingAmount = 0;
                                                            objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                            objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                            objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                            objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                            objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                            objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                                            if (objData.FirstDataResponse != null)
                                                            {
                                                                objInvoiceDetails.ResponseData.FirstDataResponse = objData.FirstDataResponse;
                                                            }
                                                            // Committed here because the return right after
                                                            // skips the commit at the end of the method.
                                                            dbContextTransaction.Commit();
                                                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                            objInvoiceDetails.Status = MessageLog.Success.ToString();
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);

                                                            return objInvoiceDetails;
                                                        }
                                                        else
                                                        {
                                                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                            objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                            objInvoiceDetails.Message = objRefundTransactionResponse.ResponseMessage;
                                                            return objInvoiceDetails;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = MessageLog.Failed.ToString();
                                                        objInvoiceDetails.Message = objRefundTransactionResponse.ResponseMessage;
                                                        return objInvoiceDetails;
                                                    }
                                            }

                                            // This handles the processor reply for cash, emv, card
                                            // and gift card refunds. An empty reply goes straight
                                            // to Transaction Failed.
                                            if (!string.IsNullOrEmpty(responseNew))
                                            {
                                                response = responseNew.Split('&');

                                                if (!string.IsNullOrEmpty(response[0]))
                                                {
                                                    statusTransaction = response[0].ToString().Split('=');
                                                    // Double quotes in the second field are turned into
                                                    // spaces and trailing spaces trimmed before the text
                                                    // is split.
                                                    message = response[1].Replace('"', ' ').TrimEnd().ToString().Split('=');
                                                    objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                                    objTransactionInfoStatus.Status = message[1].ToString();

                                                    if (response.Count() > 25 && response[25] != null)
                                                    {
                                                        firstDataResponse = Convert.ToString(response[25]).Split('=');
                                                        objTransactionResponse.FirstDataResponse = Convert.ToString(firstDataResponse[1]);
                                                        objData.FirstDataResponse = objTransactionResponse.FirstDataResponse;
                                                    }

                                                    // The gift card id comes from the fifth field and
                                                    // the others from the third, both only when the
                                                    // reply has more than 4 fields. The value is cut at
                                                    // the first double quote, so k2=123" gives 123.
                                                    if (!string.IsNullOrEmpty(invoiceDetailRequest.PaymentMethod))
                                                    {
                                                        if (invoiceDetailRequest.PaymentMethod.ToLower().Equals("giftcard"))
                                                        {
                                                            if (response.Count() > 4 && response[4] != null)
                                                                TransactionId = Convert.ToString(response[4].ToString().Split('=')[1].ToString().Split('"')[0]);
                                                        }
                                                        else
                                                        {
                                                            if (response.Count() > 4 && response[4] != null)
                                                                TransactionId = Convert.ToString(response[2].ToString().Split('=')[1].ToString().Split('"')[0]);
                                                        }
                                                    }
                                                }

                                                if (objTransactionInfoStatus != null || response.Count() > 0)
                                                {
                                                    // A declined refund marks the refund invoice Failed,
                                                    // and the commit at the end keeps that row.
                                                    if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                                    {
                                                        //update invoice table when transaction failed.
                                                        var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                        transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                        invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                        mbEntity.SaveChanges();

                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                        objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                                    }
                                                    else
                                                    {
                                                        // On approval, item, modifier, discount and tax rows
                                                        // are written as in the ACH path, with
                                                        // ModifierGroupID stored and no Label.
                                                        List<MobileItemsDetails> getOldItemDetails = mbEntity.MobileItemsDetails.Where(x => x.InvoiceId == chkEMVTrasaction.Id).ToList();

                                                        foreach (Model.Items items in invoiceDetailRequest.Items)
                                                        {
                                                            MobileItemsDetails objMbItemsDetails = getOldItemDetails.Where(x => x.ItemName == items.ItemName).FirstOrDefault();

                                                            if (objMbItemsDetails != null)
                                                            {
                                                                invoiceItems.InvoiceId = invoiceDetail.Id;
                                                                invoiceItems.InventoryID = objMbItemsDetails.InventoryID;
                                                                invoiceItems.IsInventoryItem = items.IsInventoryItem;
                                                                invoiceItems.Category = items.Category == null ? string.Empty : items.Category;
                                                                invoiceItems.ItemName = items.ItemName == null ? string.Empty : items.ItemName;
                                                                invoiceItems.Quantity = items.Quantity == null ? 0 : items.Quantity;
                                                                invoiceItems.LeftQuantityAfterRefund = items.Quantity == null ? objMbItemsDetails.LeftQuantityAfterRefund : objMbItemsDetails.LeftQuantityAfterRefund - items.Quantity;
                                                                invoiceItems.IsRefunded = items.IsRefunded;
                                                                invoiceItems.QuantityRefunded = items.Quantity == null ? 0 : (objMbItemsDetails.QuantityRefunded ?? 0) + items.Quantity;
                                                                invoiceItems.Amount = items.Amount == null ? 0 : items.Amount;
                                                                invoiceItems.FoodAmount = items.FoodAmount == null ? 0 : items.FoodAmount;
                                                                invoiceItems.ItemTaxAmount = items.ItemTaxAmount == null ? 0 : items.ItemTaxAmount;
                                                                invoiceItems.IsActive = true;
                                                                invoiceItems.CreatedDate = DateTime.Now;
                                                                invoiceItems.Discount = items.Discount == null ? 0 : Convert.ToDecimal(items.Discount);
                                                                invoiceItems.ItemODAmount = items.ItemODAmount == null ? 0 : items.ItemODAmount;
                                                                invoiceItems.IsSplitItemPayment = items.IsSplitItemPayment;
                                                                mbEntity.MobileItemsDetails.Add(invoiceItems);
                                                                mbEntity.SaveChanges();

                                                                if ((invoiceItems.ItemId > 0) && (invoiceItems.IsRefunded == true))
                                                                {
                                                                    if (string.IsNullOrEmpty(refundedItemIds))
                                                                    {
                                                                        refundedItemIds = refundedItemIds + invoiceItems.ItemId;
                                                                    }
                                                                    else
                                                                    {
                                                                        refundedItemIds = refundedItemIds + "," + invoiceItems.ItemId;
                                                                    }
                                                                    RefundedItemDetails objRefundedItemDetail = new RefundedItemDetails();
                                                                    objRefundedItemDetail.InvoiceNumber = invoiceNumberStr ?? string.Empty;
                                                                    objRefundedItemDetail.ItemId = invoiceItems.ItemId;
                                                                    objRefundedItemDetail.Qunatity = invoiceItems.Quantity;
                                                                    objRefundedItemDetail.CreatedDate = DateTime.UtcNow;
                                                                    objRefundedItemDetail.IsActive = true;
                                                                    mbEntity.RefundedItemDetails.Add(objRefundedItemDetail);
                                                                    objMbItemsDetails.LeftQuantityAfterRefund = invoiceItems.LeftQuantityAfterRefund;

                                                                    if (objMbItemsDetails.LeftQuantityAfterRefund == 0)
                                                                    {
                                                                        objMbItemsDetails.IsRefunded = true;
                                                                    }
                                                                    else
                                                                    {
                                                                        objMbItemsDetails.IsRefunded = false;
                                                                    }

                                                                    objMbItemsDetails.QuantityRefunded = invoiceItems.QuantityRefunded;
                                                                    mbEntity.SaveChanges();

                                                                    if (invoiceItems != null)
                                                                    {
                                                                        if ((invoiceItems.InventoryID > 0 && (invoiceItems.IsInventoryItem == true)))
                                                                        {
                                                                            ChkInventoryReorderQuantityLevel(invoiceItems.InventoryID ?? 0, userId, mbEntity);

                                                                            blQuantitymanage.AddInventoryItemStock(invoiceItems.InventoryID ?? 0, invoiceItems.Quantity ?? 0, invoiceItems.ItemId, "MobileItemsDetails", mbEntity);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            if (items.Modifiers != null)
                                                            {
                                                                foreach (var i in items.Modifiers)
                                                                {
                                                                    MobileItemModifier objItemModifier = new MobileItemModifier();
                                                                    objItemModifier.ModifierID = i.ModifierID;
                                                                    objItemModifier.Price = i.Price;
                                                                    objItemModifier.Modifier = i.Modifier;
                                                                    objItemModifier.ItemId = invoiceItems.ItemId;
                                                                    objItemModifier.Quantity = i.Quantity;
                                                                    objItemModifier.InvoiceId = invoiceDetail.Id;
                                                                    objItemModifier.ModifierGroupID = i.ModifierGroupID;
                                                                    mbEntity.MobileItemModifier.Add(objItemModifier);
                                                                    mbEntity.SaveChanges();

                                                                    if (objItemModifier != null)
                                                                    {
                                                                        ChkModifierReorderQuantityLevel(objItemModifier.ModifierID ?? 0, userId, mbEntity);
                                                                        blQuantitymanage.AddModiferStock(Convert.ToInt32(objItemModifier.ModifierID), objItemModifier.Quantity, objItemModifier.ID, "MobileItemModifier", mbEntity);
                                                                    }
                                                                }
                                                            }
                                                            if (items.ItemDiscounts != null)
                                                            {
                                                                foreach (var discounts in items.ItemDiscounts)
                                                                {
                                                                    MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                                    objItemDiscount.Discount = discounts.Discount;
                                                                    objItemDiscount.Price = discounts.Price;
                                                                    objItemDiscount.ItemId = invoiceItems.ItemId;
                                                                    objItemDiscount.InvoiceId = invoiceDetail.Id;
                                                                    objItemDiscount.amount = discounts.Amount;
                                                                    objItemDiscount.dollarOrPercent = discounts.DollarOrPercent;
                                                                    objItemDiscount.CustomDiscount = discounts.CustomDiscount;
                                                                    if (discounts.ID != 0)
                                                                    {
                                                                        objItemDiscount.DiscountID = discounts.ID;
                                                                    }
                                                                    else
                                                                    {
                                                                        objItemDiscount.DiscountID = discounts.DiscountID;
                                                                    }
                                                                    mbEntity.MobileItemDiscount.Add(objItemDiscount);
                                                                    mbEntity.SaveChanges();
                                                                }
                                                            }
                                                            if (items.ItemTax != null)
                                                            {
                                                                foreach (var taxes in items.ItemTax)
                                                                {
                                                                    MobileItemTaxInvoice objItemtax = new MobileItemTaxInvoice();
                                                                    objItemtax.TaxId = taxes.TaxId;
                                                                    objItemtax.TaxName = taxes.TaxName;
                                                                    objItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                                    objItemtax.ItemId = invoiceItems.ItemId;
                                                                    objItemtax.IsActive = true;
                                                                    objItemtax.InvoiceId = invoiceDetail.Id;
                                                                    objItemtax.Percentage = taxes.Percentage;
                                                                    mbEntity.MobileItemTaxInvoice.Add(objItemtax);
                                                                    mbEntity.SaveChanges();
                                                                }
                                                            }
                                                        }

                                                        InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();

                                                        if (!object.Equals(objinvoiceDetailsMaster, null))
                                                        {
                                                            // Transaction detail for the refund's invoice number
                                                            // supplies CardDigits. The refund invoice row is
                                                            // updated only when that lookup returns a value.
                                                            objTransactionResponse = GetTransactionDetail(invoiceNumberStr, true);
                                                            if (objTransactionResponse != null)
                                                            {
                                                                objinvoiceDetailsMaster.TransactionId = TransactionId;
                                                                objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                                objinvoiceDetailsMaster.CardNumber = objTransactionResponse.CardDigits;
                                                                objinvoiceDetailsMaster.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                                objinvoiceDetailsMaster.Reason = invoiceDetailRequest.Reason == null ? string.Empty : invoiceDetailRequest.Reason;
                                                                objinvoiceDetailsMaster.RefundedItemId = refundedItemIds;
                                                                objinvoiceDetailsMaster.Parent_InvoiceNumber = invoiceDetailRequest.Parent_InvoiceNumber ?? string.Empty;
                                                                objinvoiceDetailsMaster.PaymentMode = invoiceDetailRequest.PaymentMode;
                                                                objinvoiceDetailsMaster.IsRefundable = true;
                                                                objinvoiceDetailsMaster.PaymentStatus = MessageLog.Success.ToString();
                                                                objinvoiceDetailsMaster.TotalAmountPaid = true;
                                                                objinvoiceDetailsMaster.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                objinvoiceDetailsMaster.AmountTender = invoiceDetailRequest.AmountTender;
                                                                objinvoiceDetailsMaster.TipAmount = invoiceDetailRequest.TipAmount;
                                                                objinvoiceDetailsMaster.IsRefundByAmount = false;
                                                                mbEntity.SaveChanges();
                                                            }
                                                        }

                                                        paymentDetail.OrderNumber = chkEMVTrasaction.InvoiceNumber;
                                                        paymentDetail.InvoiceDetailsId = chkEMVTrasaction.Id;
                                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.TotalAmount);
                                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                                        if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                                        {
                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                        }
                                                        // TransactionInfoId comes from the refund invoice's
                                                        // TransactionId for cash, emv and credit modes when
                                                        // it is set. Gift card mode stores TransactionId as
                                                        // GiftCardTransactionInfoId when it is not blank.
                                                        if (!string.IsNullOrEmpty(objinvoiceDetailsMaster.PaymentMode))
                                                        {
                                                            if (objinvoiceDetailsMaster.PaymentMode.ToLower().Equals("cash") || objinvoiceDetailsMaster.PaymentMode.ToLower().Equals("emv") ||
                                                                objinvoiceDetailsMaster.PaymentMode.ToLower().Equals("credit"))
                                                            {
                                                                if (!string.IsNullOrEmpty(objinvoiceDetailsMaster.TransactionId))
                                                                {
                                                                    paymentDetail.TransactionInfoId = Convert.ToInt32(objinvoiceDetailsMaster.TransactionId);
                                                                }
                                                            }
                                                            else if (objinvoiceDetailsMaster.PaymentMode.ToLower().Equals("giftcard") && !string.IsNullOrWhiteSpace(TransactionId))
                                                            {
                                                                paymentDetail.GiftCardTransactionInfoId = Convert.ToInt32(TransactionId);
                                                            }
                                                        }

                                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                        paymentDetail.PaymentMode = invoiceDetailRequest.PaymentMethod;
                                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                        paymentDetail.ItemIds = itemIds;
                                                        paymentDetail.SplitItemIds = splitItemIds;
                                                        paymentDetail.IsRefundedByAmount = false;
                                                        paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                                        paymentDetail.Parent_UserID = userId;
                                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                        // Type is set again from CardDetail whenever card
                                                        // details are present.
                                                        if (invoiceDetailRequest.CardDetail != null)
                                                        {
                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                        }
                                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                        mbEntity.SaveChanges();

                                                        //Update Parent Order Invoice Info
                                                        decimal? getSum = mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceDetailRequest.Parent_InvoiceNumber && x.PaymentStatus.Contains("success") && !x.TenderType.Contains("refund")).Sum(r => (decimal?)r.PaidAmount);

                                                        decimal paidAmountRefund = getSum ?? 0;

                                                        double getTips = mbEntity.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceDetailRequest.Parent_InvoiceNumber && !x.TenderType.Contains("refund")).Sum(r => r.TipAmount);

                                                        if (paidAmountRefund > 0)
                                                        {
                                                            double getBalanceRefund = (Convert.ToDouble(paidAmountRefund) - getTips);
                                                            double paidRefundAmount = Convert.ToDouble(invoiceDetailRequest.TotalAmount);
                                                            chkEMVTrasaction.IsRefundByAmount = false;
                                                            mbEntity.SaveChanges();

                                                            if (getBalanceRefund >= paidRefundAmount)
                                                            {
                                                                chkEMVTrasaction.PaidAmount = Convert.ToDecimal(getBalanceRefund - Convert.ToDouble(invoiceDetailRequest.TotalAmount));
                                                                chkEMVTrasaction.RecieptNumber = receiptNumber1;
                                                                chkEMVTrasaction.TransactionId = Convert.ToString(objTransactionResponse.TransactionID);
                                                                chkEMVTrasaction.CardNumber = objTransactionResponse.CardDigits;
                                                                chkEMVTrasaction.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                                chkEMVTrasaction.Reason = invoiceDetailRequest.Reason == null ? string.Empty : invoiceDetailRequest.Reason;
                                                                chkEMVTrasaction.RefundedItemId = refundedItemIds;
                                                                chkEMVTrasaction.PaymentMode = invoiceDetailRequest.PaymentMode;
                                                                chkEMVTrasaction.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                chkEMVTrasaction.AmountTender = invoiceDetailRequest.AmountTender;
                                                                chkEMVTrasaction.TipAmount = invoiceDetailRequest.TipAmount;
                                                                chkEMVTrasaction.IsRefundByAmount = false;
                                                                if (chkEMVTrasaction.PaidAmount <= 0)
                                                                {
                                                                    chkEMVTrasaction.PaymentStatus = "Refunded";
                                                                    chkEMVTrasaction.IsRefundable = false;
                                                                }
                                                                else
                                                                {
                                                                    chkEMVTrasaction.PaymentStatus = "PartiallyRefunded";
                                                                    chkEMVTrasaction.IsRefundable = true;
                                                                }

                                                                mbEntity.SaveChanges();
                                                            }
                                                        }

                                                        invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);
                                                        // No mail body is built on this path. The response
                                                        // is assembled from objData with the transaction
                                                        // detail attached.
                                                        objData.TransactionResponseModel = objTransactionResponse;
                                                        objInvoiceDetails.ResponseData = objData;
                                                        // cardNumber is not assigned anywhere in the refund
                                                        // branch, so CardNumber comes back empty here.
                                                        objInvoiceDetails.ResponseData.CardNumber = string.IsNullOrEmpty(cardNumber) ? string.Empty : cardNumber.Substring(cardNumber.Length - 4, 4);
                                                        objInvoiceDetails.ResponseData.IsRefundedTip = invoiceDetailRequest.IsRefundedTip;
                                                        objInvoiceDetails.ResponseData.PaidAmount = Convert.ToDouble(invoiceDetailRequest.TotalAmount);
                                                        objInvoiceDetails.ResponseData.RemainingAmount = 0;
                                                        objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                        objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                        objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                        objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                        objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                        objInvoiceDetails.ResponseData.RemainingSplitItemAmount = totalAmountItemWise - objData.PaidSubtotalAmount;
                                                        if (objData.FirstDataResponse != null)
                                                        {
                                                            objInvoiceDetails.ResponseData.FirstDataResponse = objData.FirstDataResponse;
                                                        }
                                                        // The success status is set here, and the commit at
                                                        // the end of the method makes the refund rows
                                                        // permanent.
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                        objInvoiceDetails.Status = MessageLog.Success.ToString();
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                    }
                                                }
                                                else
                                                {
                                                    objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                    objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                    objInvoiceDetails.Message = "Transaction Failed!";
                                                }
                                            }
                                            else
                                            {
                                                // An empty reply reports Transaction Failed without
                                                // changing the refund invoice's status.
                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                objInvoiceDetails.Message = "Transaction Failed!";
                                            }
                                        }
                                        else
                                        {
                                            // No original order was found for
                                            // Parent_InvoiceNumber, so nothing is refunded.
                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", userLanguage);
                                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                            objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                        }
                                        break;

                                    case "redeem":

                                        // A redeem saves items as a cash sale does, with stock
                                        // deduction, reorder checks and split records.
                                        if (invoiceDetailRequest.Items != null)
                                        {
                                            foreach (var item in invoiceDetailRequest.Items)
                                            {
                                                invoiceItems.InvoiceId = invoiceDetail.Id;
                                                invoiceItems.InventoryID = item.ItemId;
                                                invoiceItems.IsInventoryItem = item.IsInventoryItem;
                                                invoiceItems.Category = item.Category == null ? string.Empty : item.Category;
                                                invoiceItems.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                invoiceItems.Quantity = item.Quantity == null ? 0 : item.Quantity;
                                                invoiceItems.LeftQuantityAfterRefund = item.Quantity == null ? 0 : item.Quantity;
                                                invoiceItems.Amount = item.Amount == null ? 0 : item.Amount;
                                                invoiceItems.FoodAmount = item.FoodAmount == null ? 0 : item.FoodAmount;
                                                invoiceItems.ItemTaxAmount = item.ItemTaxAmount == null ? 0 : item.ItemTaxAmount;
                                                invoiceItems.IsActive = true;
                                                invoiceItems.CreatedDate = DateTime.Now;
                                                invoiceItems.Discount = item.Discount == null ? 0 : Convert.ToDecimal(item.Discount);
                                                invoiceItems.ItemODAmount = item.ItemODAmount == null ? 0 : item.ItemODAmount;
                                                invoiceItems.Label = item.Label == null ? string.Empty : item.Label;
                                                invoiceItems.IsSplitItemPayment = invoiceDetailRequest.SplitItems != null && invoiceDetailRequest.SplitItems.Count > 0 ? true : false;

                                                mbEntity.MobileItemsDetails.Add(invoiceItems);
                                                mbEntity.SaveChanges();

                                                if ((invoiceItems.IsInventoryItem == true))
                                                {
                                                    if ((invoiceItems.InventoryID > 0 && (invoiceItems.ItemName.ToLower() != "gift card")))
                                                    {
                                                        blQuantitymanage.MinusInventoryItemStock(invoiceItems.InventoryID ?? 0, invoiceItems.Quantity ?? 0, invoiceItems.ItemId, "MobileItemsDetails", mbEntity);

                                                        ChkInventoryReorderQuantityLevel(invoiceItems.InventoryID ?? 0, userId, mbEntity);
                                                    }
                                                }

                                                if ((invoiceItems.ItemId > 0))
                                                {
                                                    if (string.IsNullOrEmpty(itemIds))
                                                    {
                                                        itemIds = itemIds + invoiceItems.ItemId;
                                                    }
                                                    else
                                                    {
                                                        itemIds = itemIds + "," + invoiceItems.ItemId;
                                                    }
                                                }

                                                totalAmountItemWise = totalAmountItemWise + (invoiceItems.Amount ?? 0);

                                                if (invoiceDetailRequest.SplitItems != null)
                                                {
                                                    MobileItemsDetails objMbItemsDetails = mbEntity.MobileItemsDetails
                                                .Where(x => x.InvoiceId == invoiceDetail.Id && x.ItemId == invoiceItems.ItemId).FirstOrDefault();

                                                    foreach (SplitItems postedItems in invoiceDetailRequest.SplitItems)
                                                    {
                                                        if (postedItems.ItemName == objMbItemsDetails.ItemName)
                                                        {
                                                            splitItemDetails.ItemID = objMbItemsDetails.ItemId;
                                                            splitItemDetails.ItemName = postedItems.ItemName;
                                                            splitItemDetails.PaidQuantity = postedItems.Quantity;
                                                            splitItemDetails.PaidAmount = postedItems.Amount;
                                                            splitItemDetails.PaidItemTaxAmount = postedItems.ItemTaxAmount;
                                                            splitItemDetails.PaidDiscount = postedItems.Discount;
                                                            splitItemDetails.PaidItemODAmount = postedItems.ItemODAmount;
                                                            splitItemDetails.InvoiceId = objMbItemsDetails.InvoiceId;
                                                            splitItemDetails.FoodAmount = postedItems.FoodAmount;
                                                            splitItemDetails.IsInventoryItem = postedItems.IsInventoryItem;
                                                            splitItemDetails.IsRefunded = false;
                                                            splitItemDetails.LeftQuantityAfterRefund = postedItems.Quantity;
                                                            splitItemDetails.Category = postedItems.Category == null ? string.Empty : postedItems.Category;
                                                            splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                            splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                            mbEntity.MobileItemSplitDetails.Add(splitItemDetails);
                                                            mbEntity.SaveChanges();
                                                            postedItems.ItemID = objMbItemsDetails.ItemId;
                                                            postedItems.SplitID = splitItemDetails.SplitID;
                                                            postedItems.LeftQuantityAfterSplit = (objMbItemsDetails.Quantity - postedItems.Quantity) ?? 0;
                                                            postedItems.LeftAmountAfterSplit = (objMbItemsDetails.Amount - postedItems.Amount) ?? 0;
                                                            postedItems.RemainingItemDiscount = objMbItemsDetails.Discount.HasValue ? (Convert.ToDouble(objMbItemsDetails.Discount) - postedItems.Discount) ?? 0 : 0;
                                                            postedItems.RemainingItemTaxAmount = (objMbItemsDetails.ItemTaxAmount - postedItems.ItemTaxAmount) ?? 0;
                                                            postedItems.RemainingItemODAmount = (objMbItemsDetails.ItemODAmount - postedItems.ItemODAmount) ?? 0;
                                                            item.LeftQuantityAfterSplit = postedItems.LeftQuantityAfterSplit != 0 ? postedItems.LeftQuantityAfterSplit : objMbItemsDetails.Quantity ?? 0;
                                                            item.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                            item.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                            objData.PaidSubtotalAmount = objData.PaidSubtotalAmount + (splitItemDetails.PaidAmount ?? 0);

                                                            if (postedItems.SplitID > 0)
                                                            {
                                                                if (string.IsNullOrEmpty(splitItemIds))
                                                                {
                                                                    splitItemIds = splitItemIds + postedItems.SplitID;
                                                                }
                                                                else
                                                                {
                                                                    splitItemIds = splitItemIds + "," + postedItems.SplitID;
                                                                }
                                                            }

                                                            break;
                                                        }
                                                    }
                                                }

                                                if (item.Modifiers != null)
                                                {
                                                    foreach (var i in item.Modifiers)
                                                    {
                                                        MobileItemModifier objItemModifier = new MobileItemModifier();
                                                        objItemModifier.ModifierID = i.ModifierID;
                                                        objItemModifier.Price = i.Price;
                                                        objItemModifier.Modifier = i.Modifier;
                                                        objItemModifier.ItemId = invoiceItems.ItemId;
                                                        objItemModifier.Quantity = i.Quantity;
                                                        objItemModifier.InvoiceId = invoiceDetail.Id;
                                                        objItemModifier.ModifierGroupID = i.ModifierGroupID;
                                                        mbEntity.MobileItemModifier.Add(objItemModifier);
                                                        mbEntity.SaveChanges();
                                                        if (objItemModifier != null)
                                                        {
                                                            blQuantitymanage.MinusModifierStock(Convert.ToInt32(objItemModifier.ModifierID), objItemModifier.Quantity, objItemModifier.ID, "MobileItemModifier", mbEntity);

                                                            ChkModifierReorderQuantityLevel(objItemModifier.ModifierID ?? 0, userId, mbEntity);
                                                        }
                                                    }
                                                }

                                                if (item.ItemDiscounts != null)
                                                {
                                                    foreach (var discounts in item.ItemDiscounts)
                                                    {
                                                        MobileItemDiscount objItemDiscount = new MobileItemDiscount();
                                                        objItemDiscount.Discount = discounts.Discount;
                                                        objItemDiscount.Price = discounts.Price;
                                                        objItemDiscount.ItemId = invoiceItems.ItemId;
                                                        objItemDiscount.InvoiceId = invoiceDetail.Id;
                                                        objItemDiscount.amount = discounts.Amount;
                                                        objItemDiscount.dollarOrPercent = discounts.DollarOrPercent;
                                                        objItemDiscount.CustomDiscount = discounts.CustomDiscount;
                                                        if (discounts.ID != 0)
                                                        {
                                                            objItemDiscount.DiscountID = discounts.ID;
                                                        }
                                                        else
                                                        {
                                                            objItemDiscount.DiscountID = discounts.DiscountID;
                                                        }
                                                        mbEntity.MobileItemDiscount.Add(objItemDiscount);
                                                        mbEntity.SaveChanges();
                                                    }
                                                }

                                                if (item.ItemTax != null)
                                                {
                                                    foreach (var taxes in item.ItemTax)
                                                    {
                                                        MobileItemTaxInvoice objItemtax = new MobileItemTaxInvoice();
                                                        objItemtax.TaxId = taxes.TaxId;
                                                        objItemtax.TaxName = taxes.TaxName;
                                                        objItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                        objItemtax.ItemId = invoiceItems.ItemId;
                                                        objItemtax.IsActive = true;
                                                        objItemtax.InvoiceId = invoiceDetail.Id;
                                                        objItemtax.Percentage = taxes.Percentage;
                                                        mbEntity.MobileItemTaxInvoice.Add(objItemtax);
                                                        mbEntity.SaveChanges();
                                                    }
                                                }

                                                if (invoiceDetailRequest.SplitItems != null)
                                                {
                                                    //insert rows in modifier, discounts, taxes for splitted items
                                                    foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                    {
                                                        MobileItemSplitDetails objSplitItem = mbEntity.MobileItemSplitDetails.Where(x => x.ItemID == invoiceItems.ItemId
                                                                 && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                        if (splitInvoice != null && splitInvoice.ItemName == invoiceItems.ItemName)
                                                        {
                                                            splitInvoice.ItemID = item.ItemId;
                                                            splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                            splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                            splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                            splitInvoice.Quantity = splitInvoice.Quantity == null ? 0 : splitInvoice.Quantity;
                                                            splitInvoice.LeftQuantityAfterRefund = item.Quantity == null ? 0 : (int)item.Quantity;
                                                            splitInvoice.Amount = splitInvoice.Amount == null ? 0 : splitInvoice.Amount;
                                                            splitInvoice.FoodAmount = splitInvoice.FoodAmount == null ? 0 : splitInvoice.FoodAmount;
                                                            splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount == null ? 0 : splitInvoice.ItemTaxAmount;
                                                            splitInvoice.Discount = splitInvoice.Discount ?? 0;
                                                            splitInvoice.ItemODAmount = splitInvoice.ItemODAmount == null ? 0 : splitInvoice.ItemODAmount;
                                                            splitInvoice.IsRefunded = false;

                                                            if (objSplitItem != null)
                                                            {
                                                                if (splitInvoice.Modifiers != null)
                                                                {
                                                                    foreach (var inventoryModifier in splitInvoice.Modifiers)
                                                                    {
                                                                        MobileSplitItemModifier objSplitItemModifier = new MobileSplitItemModifier();
                                                                        objSplitItemModifier.ModifierID = inventoryModifier.ModifierID;
                                                                        objSplitItemModifier.Price = inventoryModifier.Price;
                                                                        objSplitItemModifier.Modifier = inventoryModifier.Modifier;
                                                                        objSplitItemModifier.ItemId = invoiceItems.ItemId;
                                                                        objSplitItemModifier.Quantity = inventoryModifier.Quantity;
                                                                        objSplitItemModifier.InvoiceId = invoiceDetail.Id;
                                                                        objSplitItemModifier.SplitID = objSplitItem.SplitID;
                                                                        mbEntity.MobileSplitItemModifier.Add(objSplitItemModifier);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                                if (splitInvoice.ItemDiscounts != null)
                                                                {
                                                                    foreach (var taxes in splitInvoice.ItemDiscounts)
                                                                    {
                                                                        MobileSplitItemDiscount objSplitItemDiscount = new MobileSplitItemDiscount();
                                                                        objSplitItemDiscount.Discount = taxes.Discount;
                                                                        objSplitItemDiscount.Price = taxes.Price;
                                                                        objSplitItemDiscount.ItemID = invoiceItems.ItemId;
                                                                        objSplitItemDiscount.InvoiceId = invoiceDetail.Id;
                                                                        objSplitItemDiscount.Amount = taxes.Amount;
                                                                        objSplitItemDiscount.dollarOrPercent = taxes.DollarOrPercent;
                                                                        objSplitItemDiscount.SplitID = objSplitItem.SplitID;
                                                                        mbEntity.MobileSplitItemDiscount.Add(objSplitItemDiscount);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                                if (splitInvoice.ItemTax != null)
                                                                {
                                                                    foreach (var taxes in splitInvoice.ItemTax)
                                                                    {
                                                                        MobileSplitItemTaxInvoice objSplitItemtax = new MobileSplitItemTaxInvoice();
                                                                        objSplitItemtax.TaxID = taxes.TaxId;
                                                                        objSplitItemtax.TaxName = taxes.TaxName;
                                                                        objSplitItemtax.TaxValue = Convert.ToDouble(taxes.TaxValue);
                                                                        objSplitItemtax.ItemId = invoiceItems.ItemId;
                                                                        objSplitItemtax.IsActive = true;
                                                                        objSplitItemtax.InvoiceId = invoiceDetail.Id;
                                                                        objSplitItemtax.Percentage = taxes.Percentage;
                                                                        objSplitItemtax.SplitID = objSplitItem.SplitID;
                                                                        mbEntity.MobileSplitItemTaxInvoice.Add(objSplitItemtax);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                                if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                                                {
                                                                    foreach (var orderDiscounts in invoiceDetailRequest.SplitOrderDiscounts)
                                                                    {
                                                                        MobileSplitOrderDiscount objSplitItemiscount = new Model.MobileSplitOrderDiscount
                                                                        {
                                                                            Discount = orderDiscounts.Discount,
                                                                            Price = orderDiscounts.Price,
                                                                            InvoiceId = invoiceDetail.Id,
                                                                            amount = orderDiscounts.Amount,
                                                                            dollarOrPercent = orderDiscounts.DollarOrPercent,
                                                                            SplitID = objSplitItem.SplitID,
                                                                            ItemID = invoiceItems.ItemId,
                                                                            CustomDiscount = orderDiscounts.CustomDiscount,
                                                                        };
                                                                        mbEntity.MobileSplitOrderDiscount.Add(objSplitItemiscount);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        // Only the gift card payment method contacts the server
                                        // here. Any other method keeps the saved items and sends
                                        // nothing.
                                        if (invoiceDetailRequest.PaymentMethod.ToLower().Equals(MobileAppStaticValue.GiftCard.ToLower().ToString()))
                                        {
                                            objGiftCardRequest.UserId = getMerchantDetails.UserId;
                                            // The charge is the request's PaidAmount. Tax and
                                            // service-tax flags are off, unlike in a gift card
                                            // refund.
                                            objGiftCardRequest.TransactionAmount = Convert.ToDouble(invoiceDetailRequest.PaidAmount);
                                            objGiftCardRequest.CardNumber = invoiceDetailRequest.GiftCardDetail.CardNumber;
                                            objGiftCardRequest.MerchantId = getMerchantDetails.MerchantId;
                                            objGiftCardRequest.TerminalId = invoiceDetailRequest.GiftCardDetail.DeviceId;
                                            objGiftCardRequest.MessageType = invoiceDetailRequest.GiftCardDetail.Type;
                                            objGiftCardRequest.PinNumber = invoiceDetailRequest.GiftCardDetail.PinNumber;
                                            objGiftCardRequest.Category = invoiceDetailRequest.GiftCardDetail.Category;
                                            objGiftCardRequest.IsTaxEnable = false;
                                            objGiftCardRequest.IsAllowServiceTax = false;
                                            objGiftCardRequest.CalculationType = MobileAppStaticValue.CalculationType_A;
                                            objGiftCardRequest.Type = invoiceDetailRequest.GiftCardDetail.Type;
                                            objGiftCardRequest.DeviceType = invoiceDetailRequest.DeviceType;
                                            objGiftCardRequest.EmployeeId = invoiceDetailRequest.SubUserId;
                                            // The request carries the card number as received,
                                            // while cardNumber holds its Base64-decoded form for
                                            // the invoice row and the balance updates.
                                            cardNumber = ConvertFromBase64ToString(invoiceDetailRequest.GiftCardDetail.CardNumber);

                                            string responseRequest = GenericHandler.GetFormattedGiftCardRequest(objGiftCardRequest);
                                            ErrorLogging.LogInfo("Generate Invoice Request for Card Transaction");
                                            responseNew = GenericHandler.SendToServer(responseRequest, "GiftCard", invoiceDetailRequest.IsRetail);
                                            ErrorLogging.LogInfo("Generate Invoice Response of Card Transaction:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(responseNew));

                                            // The reply is parsed as in the cash path, taking the
                                            // status code from the first field and the status text
                                            // from the second.
                                            response = responseNew.Split('&');
                                            statusTransaction = response[0].ToString().Split('=');
                                            message = response[1].ToString().Split('=');

                                            objTransactionInfoStatus.StatusCode = statusTransaction[1].ToString();
                                            objTransactionInfoStatus.Status = message[1].ToString();

                                            objData.TransactionInfo = objTransactionInfoStatus;
                                            objInvoiceDetails.ResponseData = objData;

                                            // A declined gift card marks the saved invoice Failed,
                                            // and the commit at the end keeps that row.
                                            if (!objTransactionInfoStatus.StatusCode.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()))
                                            {
                                                //update invoice table when transaction failed.
                                                var transStatusFailed = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                transStatusFailed.PaymentStatus = MessageLog.Failed.ToString();
                                                invoiceDetail.PaymentStatus = MessageLog.Failed.ToString();
                                                mbEntity.SaveChanges();

                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                objInvoiceDetails.Status = objTransactionInfoStatus.Status;
                                                objInvoiceDetails.Message = objTransactionInfoStatus.Status;
                                            }

                                            else
                                            {
                                                objTransactionResponse = GetTransactionDetail(invoiceNumberStr, true);
                                                // The gift card transaction id is the 15th field's
                                                // value, cut at the first double quote.
                                                TransactionId = Convert.ToString(response[14].ToString().Split('=')[1].ToString().Split('"')[0]);
                                                objInvoiceDetails = SetResponseForTransaction(invoiceDetail, invoiceDetailRequest.Items, getMerchantDetails, null, null, null);

                                                InvoiceDetails objinvoiceDetailsMaster = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();

                                                objinvoiceDetailsMaster.TransactionId = TransactionId;
                                                objinvoiceDetailsMaster.RecieptNumber = receiptNumber1;
                                                objinvoiceDetailsMaster.CardNumber = cardNumber;
                                                mbEntity.SaveChanges();

                                                // For a reopened order, the order's payment state is
                                                // read again before deciding how much is still due.
                                                if (isExistingInvoiceNumber > 0)
                                                {
                                                    //Order paid amount condition added if customer scan or enter gift card, if he leaving transaction in the middle of paying by gift card then we are storing partial amount
                                                    InvoiceDetails getInvDetails = mbEntity.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();

                                                    if (!object.Equals(getInvDetails, null))
                                                    {
                                                        // Only a Due invoice takes a further gift card
                                                        // payment. Any other status reports
                                                        // PaymentCompleted.
                                                        if (getInvDetails.PaymentStatus == MessageLog.Due.ToString())
                                                        {
                                                            invoiceDetail.AmountTender = getInvDetails.AmountTender;
                                                            invoiceDetail.AmountChanges = getInvDetails.AmountChanges;

                                                            // For example, with a total of 100 and a request
                                                            // PaidAmount of 70, PaidAmount becomes 70, 30
                                                            // remains, and the order stays Due with a new
                                                            // payment row of 70. A PaidAmount at or above the
                                                            // total reports PaymentCompleted and adds no payment
                                                            // row.
                                                            if (getInvDetails.PaidAmount != Convert.ToDecimal(getInvDetails.TotalAmount))
                                                            {
                                                                if (Convert.ToDouble(invoiceDetailRequest.PaidAmount) < Convert.ToDouble(getInvDetails.TotalAmount))
                                                                {
                                                                    getInvDetails.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);

                                                                    if ((Convert.ToDecimal(getInvDetails.TotalAmount) - Convert.ToDecimal(getInvDetails.PaidAmount)) > 0)
                                                                    {
                                                                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                                                        invoiceDetail.PaidAmount = Convert.ToDecimal(getInvDetails.PaidAmount);

                                                                        invoiceDetail.TotalAmount = Convert.ToDouble(getInvDetails.TotalAmount);
                                                                        invoiceDetail.TotalAmountPaid = false;
                                                                        invoiceDetail.IsSplitPayment = true;

                                                                        getInvDetails.PaymentStatus = MessageLog.Due.ToString();
                                                                        getInvDetails.PaidAmount = Convert.ToDecimal(getInvDetails.PaidAmount);
                                                                        getInvDetails.TotalAmountPaid = false;

                                                                        paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                                        if (invoiceDetailRequest.CardDetail != null)
                                                                        {
                                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                                        }
                                                                        paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                                        paymentDetail.ItemIds = itemIds;
                                                                        paymentDetail.SplitItemIds = splitItemIds;
                                                                        paymentDetail.ReceiptShortUrl = receiptUrl;
                                                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                                                        paymentDetail.Parent_UserID = userId;
                                                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                    else
                                                                    {
                                                                        getInvDetails.PaymentStatus = MessageLog.Success.ToString();
                                                                        getInvDetails.PaidAmount = Convert.ToDecimal(getInvDetails.PaidAmount);
                                                                        getInvDetails.TotalAmountPaid = true;

                                                                        invoiceDetail.IsSplitPayment = false;
                                                                        invoiceDetail.PaymentStatus = MessageLog.Success.ToString();
                                                                        invoiceDetail.PaidAmount = Convert.ToDecimal(getInvDetails.PaidAmount);
                                                                        invoiceDetail.TotalAmount = Convert.ToDouble(getInvDetails.TotalAmount);
                                                                        invoiceDetail.TotalAmountPaid = true;

                                                                        paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                                        paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                                        paymentDetail.ItemIds = itemIds;
                                                                        paymentDetail.SplitItemIds = splitItemIds;
                                                                        paymentDetail.ReceiptShortUrl = receiptUrl;
                                                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                                                        if (invoiceDetailRequest.CardDetail != null)
                                                                        {
                                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                                        }
                                                                        paymentDetail.Parent_UserID = userId;
                                                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                                        mbEntity.SaveChanges();
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    objInvoiceDetails.Message = GenericHandler.GetResourceValue("PaymentCompleted", userLanguage);
                                                                    objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                                    objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // When the order's PaidAmount already equals its
                                                                // total, the entity is marked Success and fully paid
                                                                // and no payment row is added.
                                                                invoiceDetail.PaymentStatus = MessageLog.Success.ToString();
                                                                invoiceDetail.PaidAmount = Convert.ToDecimal(getInvDetails.PaidAmount);
                                                                invoiceDetail.TotalAmount = Convert.ToDouble(getInvDetails.TotalAmount);
                                                                invoiceDetail.TotalAmountPaid = true;
                                                                invoiceDetail.IsSplitPayment = false;

                                                                objInvoiceDetails.Message = GenericHandler.GetResourceValue("PaymentCompleted", userLanguage);
                                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                                objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                            }
                                                            mbEntity.SaveChanges();
                                                        }
                                                        else
                                                        {
                                                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("PaymentCompleted", userLanguage);
                                                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                            objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                                        objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                                    }
                                                }
                                                else
                                                {
                                                    // On a new invoice, a payment below the total leaves
                                                    // it Due and split. Otherwise it is marked Success.
                                                    // The gift card transaction id is stored when it is
                                                    // not blank.
                                                    if (invoiceDetailRequest.PaidAmount < invoiceDetailRequest.TotalAmount)
                                                    {
                                                        invoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                                        invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                        invoiceDetail.TotalAmountPaid = false;
                                                        invoiceDetail.IsSplitPayment = true;
                                                        paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                        paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                                        if (!string.IsNullOrWhiteSpace(TransactionId))
                                                        {
                                                            paymentDetail.GiftCardTransactionInfoId = Convert.ToInt32(TransactionId);
                                                        }

                                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                        paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                        paymentDetail.ItemIds = itemIds;
                                                        paymentDetail.SplitItemIds = splitItemIds;
                                                        paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                        paymentDetail.ReceiptShortUrl = receiptUrl;
                                                        if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                                        {
                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                        }
                                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                                        paymentDetail.Parent_UserID = userId;
                                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                    }
                                                    else
                                                    {
                                                        invoiceDetail.PaymentStatus = MessageLog.Success.ToString();
                                                        invoiceDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                        invoiceDetail.TotalAmountPaid = true;
                                                        invoiceDetail.IsSplitPayment = false;
                                                        paymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                        paymentDetail.InvoiceDetailsId = invoiceDetail.Id;
                                                        paymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                        paymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                        paymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                        paymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                        paymentDetail.CreatedDate = DateTime.UtcNow;
                                                        if (!string.IsNullOrWhiteSpace(TransactionId))
                                                        {
                                                            paymentDetail.GiftCardTransactionInfoId = Convert.ToInt32(TransactionId);
                                                        }
                                                        paymentDetail.ReceiptNumber = receiptNumber1;
                                                        paymentDetail.PaymentStatus = MessageLog.Success.ToString();
                                                        paymentDetail.TipAmount = invoiceDetail.TipAmount ?? 0;
                                                        paymentDetail.PaymentMode = invoiceDetail.PaymentMode;
                                                        paymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                        paymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                        paymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                        paymentDetail.ItemIds = itemIds;
                                                        paymentDetail.SplitItemIds = splitItemIds;
                                                        paymentDetail.IsTipAdjusted = invoiceDetailRequest.IsTipAdjusted;
                                                        paymentDetail.ReceiptShortUrl = receiptUrl;
                                                        if (!string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail)) && !string.IsNullOrEmpty(Convert.ToString(invoiceDetailRequest.CardDetail.Type)))
                                                        {
                                                            paymentDetail.Type = Convert.ToString(invoiceDetailRequest.CardDetail.Type);
                                                        }
                                                        paymentDetail.CreatedOn = getUserDetial.UserId;
                                                        paymentDetail.Parent_UserID = userId;
                                                        paymentDetail.IsSubUser = Convert.ToBoolean(getUserDetial.IsSubUser);
                                                        mbEntity.MobilePaymentDetail.Add(paymentDetail);
                                                    }
                                                }
                                                // One SaveChanges writes this branch's payment row
                                                // and status changes together.
                                                mbEntity.SaveChanges();

                                                // Payment rows are reloaded and their split items
                                                // rebuilt exactly as in the cash path.
                                                lstPaymentDetail = GetPaymentDetailByUSP(invoiceDetailRequest.InvoiceNumber, mbEntity);
                                                objData.PaymentDetails = lstPaymentDetail;

                                                if (objData.PaymentDetails != null)
                                                {
                                                    foreach (PaymentDetail pm in objData.PaymentDetails)
                                                    {
                                                        System.Nullable<double> PaidODAmount = 0;
                                                        System.Nullable<double> PaidTaxAmount = 0;
                                                        System.Nullable<double> PaidSubtotal = 0;

                                                        if (pm.SplitItemIds != null)
                                                        {
                                                            string[] splitItemIdsArray = pm.SplitItemIds.Split(',');
                                                            if (splitItemIdsArray.Length > 0)
                                                            {
                                                                List<SplitItems> lstSplitItems = new List<SplitItems>();
                                                                for (int i = 0; i < splitItemIdsArray.Length; i++)
                                                                {
                                                                    int splID = 0;
                                                                    Int32.TryParse(splitItemIdsArray[i], out splID);

                                                                    MobileItemSplitDetails objSplitPayment = mbEntity.MobileItemSplitDetails.Where(x => x.SplitID == (splID)).FirstOrDefault();

                                                                    if (objSplitPayment != null)
                                                                    {
                                                                        MobileItemsDetails objInvDetails = mbEntity.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();

                                                                        SplitItems objInvSplitDetails = new SplitItems
                                                                        {
                                                                            ItemID = objSplitPayment.ItemID,
                                                                            ItemName = objSplitPayment.ItemName,
                                                                            Amount = objSplitPayment.PaidAmount ?? 0,
                                                                            FoodAmount = objInvDetails.FoodAmount ?? 0,
                                                                            Quantity = objSplitPayment.PaidQuantity,
                                                                            ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                            ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                            IsRefunded = objInvDetails.IsRefunded,
                                                                            IsInventoryItem = objInvDetails.IsInventoryItem,
                                                                            Category = objInvDetails.Category == null ? string.Empty : objInvDetails.Category,
                                                                            LeftQuantityAfterRefund = objInvDetails.LeftQuantityAfterRefund == null ? 0 : Convert.ToInt32(objInvDetails.LeftQuantityAfterRefund),
                                                                            Discount = objSplitPayment.PaidDiscount,
                                                                            Modifiers = GetSplitItemModifiersByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                            ItemDiscounts = GetSplitItemDiscountByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                            ItemTax = GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, invoiceDetail.Id, mbEntity),
                                                                            LeftQuantityAfterSplit = (objInvDetails.Quantity - objSplitPayment.PaidQuantity) ?? 0,
                                                                            SplitID = splID,
                                                                            PaidTaxAmount = objSplitPayment.PaidTaxAmount,
                                                                            PaidODAmount = objSplitPayment.PaidODAmount
                                                                        };
                                                                        lstSplitItems.Add(objInvSplitDetails);
                                                                        PaidTaxAmount = PaidTaxAmount + objSplitPayment.PaidTaxAmount;
                                                                        PaidODAmount = PaidODAmount + objSplitPayment.PaidODAmount;
                                                                        PaidSubtotal = PaidSubtotal + objInvSplitDetails.Amount;

                                                                        List<MobileSplitOrderDiscount> lstMobileSplitOrderDiscount = mbEntity.MobileSplitOrderDiscount.Where(x => x.SplitID == splID).ToList();

                                                                        if (lstMobileSplitOrderDiscount != null && lstMobileSplitOrderDiscount.Count > 0)
                                                                        {
                                                                            pm.SplitOrderDiscounts = lstMobileSplitOrderDiscount.Select(x => new SplitOrderDiscount
                                                                            {
                                                                                Discount = x.Discount,
                                                                                Price = x.Price,
                                                                                InvoiceId = x.InvoiceId,
                                                                                Amount = x.amount,
                                                                                DollarOrPercent = x.dollarOrPercent,
                                                                                ItemId = x.ItemID ?? 0,
                                                                                SplitId = x.SplitID ?? 0,
                                                                                CustomDiscount = x.CustomDiscount
                                                                            }).ToList();
                                                                        }
                                                                    }
                                                                }
                                                                pm.PaidODAmount = PaidODAmount;
                                                                pm.PaidTaxAmount = PaidTaxAmount;
                                                                pm.PaidSubtotalAmount = PaidSubtotal;
                                                                pm.SplitItems = lstSplitItems;
                                                            }
                                                        }
                                                    }
                                                }

                                                // GiftCardHandler refreshes the card's balance and
                                                // notifies devices whenever a decoded card number is
                                                // present.
                                                if (!string.IsNullOrEmpty(cardNumber))
                                                {
                                                    GiftCardHandler giftCardHandler = new GiftCardHandler();
                                                    giftCardHandler.UpdateGiftCardBalanceOnGPay(cardNumber);
                                                    giftCardHandler.NotifyAppleDevices(cardNumber);
                                                }

                                                invoiceDetail.IssueDate = GenericHandler.ConvertTimeZone(Convert.ToDateTime(invoiceDetail.IssueDate), getMerchantDetails.MerchantTimeZone);
                                                objData.TransactionInfo = objTransactionInfoStatus;
                                                objInvoiceDetails.ResponseData = objData;
                                                objInvoiceDetails.Status = GenericHandler.GetResourceValue("Success", userLanguage);
                                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeSuccess;

                                                string PopulatedMailerBody = PopulateMailerBody(invoiceDetail, getMerchantDetails, invoiceDetailRequest.CustomerInfo, invoiceDetailRequest.Items, invoiceDetailRequest.TenderType, objTransactionResponse, lstPaymentDetail, IsReviewFlagEnable, IsReceiptLogoFlagEnable, null, null);
                                                objInvoiceDetails = GenerateResponseForMail(invoiceDetail, invoiceDetailRequest.Items, getMerchantDetails, PopulatedMailerBody, userLanguage, objTransactionResponse, invoiceDetailRequest.OrderDiscounts, lstPaymentDetail, IsReviewFlagEnable, appName, invoiceDetailRequest.CountryCodeKeyValue);

                                                objInvoiceDetails.ResponseData.PaymentDetails = objData.PaymentDetails;
                                                objInvoiceDetails.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                objInvoiceDetails.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                objInvoiceDetails.ResponseData.PaidItemAmount = objData.PaidSubtotalAmount + objInvoiceDetails.ResponseData.PaidTaxAmount - objInvoiceDetails.ResponseData.PaidODAmount;
                                                objInvoiceDetails.ResponseData.PaidSubtotalAmount = objData.PaidSubtotalAmount;
                                                // A cardNumber shorter than four characters makes
                                                // Substring throw, which rolls back the save.
                                                objInvoiceDetails.ResponseData.CardNumber = string.IsNullOrEmpty(cardNumber) ? string.Empty : cardNumber.Substring(cardNumber.Length - 4, 4);
                                                if (!string.IsNullOrEmpty(invoiceDetailRequest.TenderType))
                                                {
                                                    if (invoiceDetail.TenderType.ToLower().Equals("refund"))
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("TransactionSuccessful", userLanguage);
                                                    }
                                                    else
                                                    {
                                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceGenerated", userLanguage);
                                                    }
                                                }
                                            }
                                        }
                                        break;

                                    default:
                                        // A tender type outside cash, emv, invoice, refund and
                                        // redeem reaches this default, which reports
                                        // InvoiceNotGenerated.
                                        objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", userLanguage);
                                        objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                        objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                                        break;
                                }
                            }
                            else
                            {
                                // No user row was found, so nothing was saved and
                                // InvoiceNotGenerated is returned.
                                objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", userLanguage);
                                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                            }

                            // Every path that reaches here is committed, including the ones that
                            // marked the invoice Failed.
                            dbContextTransaction.Commit();
                        }
                        catch (Exception ex)
                        {
                            // The exception is logged, then everything saved in this call is
                            // rolled back before the failed response is built.
                            ErrorLogging.LogError(ex);
                            dbContextTransaction.Rollback();
                            objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", userLanguage);
                            objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures outside the transaction block end here with InvoiceNotGenerated and a
                // logged exception.
                objInvoiceDetails.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", userLanguage);
                objInvoiceDetails.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objInvoiceDetails.Status = GenericHandler.GetResourceValue("Failed", userLanguage);
                ErrorLogging.LogError(exception);
            }

            // Returns whichever response the last branch produced.
            return objInvoiceDetails;
        }
    }
}
