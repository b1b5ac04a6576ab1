/*
 * Records a partial payment on an existing invoice by submitting a scanned cheque, and builds the
 * receipt response for it. The method first checks three things: the invoice exists, it is not yet
 * fully paid, and the logged-in user resolves to a merchant. It then sends the cheque images and
 * amount through ACHProfitStar.DAL.DLDetails.MRDCProfitStar, and it writes to the database only
 * when that call reports success with a created status. The write path updates the invoice's
 * stored item rows and inserts split rows, a payment row and new invoice totals, with every step
 * sharing one context and committing through its own SaveChanges. Afterwards it reloads all
 * payments on the invoice, rebuilds their split items from stored id lists, and passes everything
 * to the objDLDetails mailer and response builders. Rejections and exceptions come back as
 * localized messages in the response rather than as thrown exceptions.
 */
using ACHProfitStar.ModelAch;
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web.Script.Serialization;

namespace MobileApp.DAL
{
    public partial class DLInvoiceDetail
    {
        /// <summary>
        /// Returns a CashReceiptResponse in every case. On success it is the object built by
        /// GenerateResponseForMail, with several totals overridden afterwards. On an invalid
        /// invoice, an already paid invoice, an unknown user, a rejected deposit or an exception,
        /// it is the locally created response carrying a failed status and a localized message.
        /// When the request carries no MRDCRequest, the method sets no message or status at all.
        /// </summary>
        public CashReceiptResponse PartialInvoicePaymentByMRDC(InvoiceDetailsRequest invoiceDetailRequest)
        {
            // Filled only inside the MRDCRequest branch. It is the sole input to the deposit call,
            // so any field left unset here reaches that call with its default value.
            MRDCRequest objMrdcReq = new MRDCRequest();
            // The one response object that every branch writes Message, StatusCode and Status
            // onto. The success path replaces it with the result of GenerateResponseForMail and
            // then adjusts that replacement.
            CashReceiptResponse cashResponse = new CashReceiptResponse();
            CashReceiptResponseData cashReceiptData = new CashReceiptResponseData();
            cashReceiptData = objDLDetails.RemoveNullValues();
            TransactionResponseModel objTransactionResponse = new TransactionResponseModel();
            MerchantInfo merchantInfo = new MerchantInfo();
            // A single instance that serves every item in the no-child-invoice loop. After each
            // insert its SplitID holds the id just generated. The split-row lookup further down
            // reads that SplitID, so the order of the insert and the lookup matters.
            MobileItemSplitDetails splitItemDetails = new MobileItemSplitDetails();
            MobilePaymentDetail objMobilePaymentDetail = new MobilePaymentDetail();
            List<PaymentDetail> objPaymentDetails = new List<PaymentDetail>();
            string paymentDetailId = string.Empty;
            // The running sum of the stored Amount of every item row this method updates,
            // whichever item branch runs. At the end it feeds RemainingSplitItemAmount.
            double totalAmount = 0;
            int merchantId = 0;
            // A comma-separated list of the item ids updated by this payment, built in request
            // order with no leading comma. It is stored on the payment row as ItemIds.
            string itemids = string.Empty;
            // A comma-separated list of the SplitIDs inserted by this payment. It is stored on the
            // payment row and later split apart again when payments are reloaded for the receipt.
            string splitItemIds = string.Empty;
            string invoiceNumberStr = string.Empty;
            // Set once the user is found. Every localized message after that point is looked up
            // with it.
            string language = "";
            List<Items> itemDetails = new List<Items>();
            string actualTotalAmount = "";
            // Holds the ID of the stored cheque deposit row that matches the returned
            // ItemReference. It stays 0 when no row matches, and in that case the payment row's
            // MrdcId is left unset.
            long mrdcId = 0;
            bool isreviewgenerationenable = false;
            string appname = invoiceDetailRequest.AppName;
            // shortedreceiptUrl holds the full receipt link built from configuration, and
            // urltobeShorten later receives the shortened link that is saved on the payment row.
            string shortedreceiptUrl = string.Empty;
            string urltobeShorten = string.Empty;
            string base64Url = string.Empty;
            // Read from the ReceiptConfiguration row of the invoice's parent user and passed to
            // PopulateMailerBody. It stays false when that user has no configuration row.
            bool IsReceiptLogoFlagEnable = false;

            // The outer try mainly covers creating and disposing the context. Exceptions raised
            // inside the using block are caught by the inner handler first.
            try
            {
                // One context serves every query and SaveChanges in this method. It is also passed
                // to GetPaymentDetailByUSP and to the split modifier, discount and tax helpers so
                // that they read through it.
                using (var db = new MobileApp_Entities())
                {
                    try
                    {
                        // Looks up the invoice by its number and takes the first match. A missing
                        // invoice drops through to the InvalidInvoiceNumber branch at the bottom.
                        InvoiceDetails objInvoiceDetailsdata = db.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceDetailRequest.InvoiceNumber).FirstOrDefault();
                        if (objInvoiceDetailsdata != null)
                        {
                            objInvoiceDetailsdata.Id = objInvoiceDetailsdata.Id;
                            // invoiceNumberStr is the key that every later query uses: the
                            // already-paid sum, the child-invoice lookup, the invoice reload and
                            // the payment list.
                            if (!string.IsNullOrEmpty(invoiceDetailRequest.InvoiceNumber))
                            {
                                invoiceNumberStr = invoiceDetailRequest.InvoiceNumber;
                            }
                            // Adds up the PaidAmount of this invoice's payments whose status
                            // contains "success". The ?? 0 turns a null sum, as when no payment
                            // rows exist, into zero. For example, earlier payments of 40 and 25
                            // give 65.
                            decimal alreadyPaidAmt = db.MobilePaymentDetail.Where(x => x.OrderNumber == invoiceNumberStr && x.PaymentStatus.Contains("success")).Sum(x => x.PaidAmount) ?? 0;
                            double doubleAlreadyPaidAmt = Convert.ToDouble(alreadyPaidAmt);
                            // The deposit flow runs only while the amount already paid is below
                            // the stored total. With a total of 100 and 65 paid it continues. With
                            // 100 already paid it returns the PaymentCompleted message instead,
                            // before any deposit call is made.
                            if (doubleAlreadyPaidAmt < objInvoiceDetailsdata.TotalAmount)
                            {
                                // Resolves the logged-in user name and parent user id through a
                                // stored procedure and uses the first row. When the procedure
                                // returns no row, the invalidUser branch answers.
                                var existingRetailUser = db.usp_MultipleMobileMerchantIdByEmailId(invoiceDetailRequest.LoggedInUserName, invoiceDetailRequest.ParentUserId).FirstOrDefault();
                                if (!object.Equals(existingRetailUser, null))
                                {
                                    language = objDLDetails.GetUserLanguage(Convert.ToInt32(existingRetailUser.UserId), Convert.ToBoolean(existingRetailUser.IsSubUser));

                                    // The request may supply its own receipt number. Only when it
                                    // is null or empty is a six-digit number generated, and that
                                    // number gets one redraw if the first one already exists.
                                    string receiptNumber = invoiceDetailRequest.ReceiptNumber;
                                    if (string.IsNullOrEmpty(invoiceDetailRequest.ReceiptNumber))
                                    {
                                        receiptNumber = objDLDetails.Get6Digits();
                                        if (objDLDetails.CheckReceiptNumberAlreadyExists(receiptNumber) > 0)
                                        {
                                            receiptNumber = objDLDetails.Get6Digits();
                                        }
                                    }

                                    // The receipt link is the configured MobileReciptURL value
                                    // followed by the Base64 of the receipt number's UTF-8 bytes.
                                    // For example, receipt 123456 gives the suffix MTIzNDU2.
                                    string receiptUrl = ConfigurationManager.AppSettings["MobileReciptURL"];
                                    base64Url = Convert.ToBase64String(Encoding.UTF8.GetBytes(receiptNumber));
                                    shortedreceiptUrl = receiptUrl + base64Url;
                                    // The async shortening call is run on the thread pool and
                                    // waited on synchronously. A failure surfaces from Wait as an
                                    // exception that the inner catch handles. This step happens
                                    // before the deposit call, so a shortening failure stops the
                                    // payment before any cheque is submitted.
                                    var shortUrltask = Task.Run(async () => await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl));
                                    shortUrltask.Wait();

                                    var ObjRebrandlyUrl = shortUrltask.Result;
                                    urltobeShorten = ObjRebrandlyUrl.shortUrl;
                                    // Payments belong to the merchant account. A sub-user's
                                    // payment is credited to its Parent_UserId, and a main user's
                                    // payment to its own UserId, with 0 when that is null.
                                    if (existingRetailUser.IsSubUser == true)
                                    {
                                        merchantId = Convert.ToInt32(existingRetailUser.Parent_UserId);
                                    }
                                    else
                                    {
                                        merchantId = existingRetailUser.UserId != null ? existingRetailUser.UserId ?? 0 : 0;
                                    }
                                    // Only an explicit true turns the flag on. Any other value
                                    // leaves it false, and the flag is later passed to both the
                                    // mailer body and the response builder.
                                    if (invoiceDetailRequest.IsReviewGenerationEnable == true)
                                    {
                                        isreviewgenerationenable = true;
                                    }
                                    else
                                    {
                                        isreviewgenerationenable = false;
                                    }

                                    // Without cheque data nothing is deposited or written. The
                                    // method then returns the response without a message or status
                                    // set.
                                    if (invoiceDetailRequest.MRDCRequest != null)
                                    {
                                        // The deposit is made under the merchant id rather than
                                        // the logged-in user id, so sub-users deposit into their
                                        // parent's account.
                                        objMrdcReq.UserId = merchantId;
                                        objMrdcReq.PhoneKey = invoiceDetailRequest.MRDCRequest.PhoneKey;
                                        objMrdcReq.AppBundleId = invoiceDetailRequest.MRDCRequest.AppBundleId;
                                        objMrdcReq.AppVersion = invoiceDetailRequest.MRDCRequest.AppVersion;
                                        objMrdcReq.DeviceModel = invoiceDetailRequest.MRDCRequest.DeviceModel;
                                        objMrdcReq.DeviceSystemName = invoiceDetailRequest.MRDCRequest.DeviceSystemName;
                                        objMrdcReq.Vendor = invoiceDetailRequest.MRDCRequest.Vendor;
                                        objMrdcReq.FrontImage = invoiceDetailRequest.MRDCRequest.FrontImage;
                                        objMrdcReq.RearImage = invoiceDetailRequest.MRDCRequest.RearImage;
                                        objMrdcReq.DeviceSystemVersion = invoiceDetailRequest.MRDCRequest.DeviceSystemVersion;
                                        // The amount sent with the cheque is the request's
                                        // PaidAmount as a decimal. The same value is later stored
                                        // as the payment's PaidAmount and added to the invoice's
                                        // paid total, so all three stay equal.
                                        objMrdcReq.Amount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                        MRDCResponse objMrdcResponse = ACHProfitStar.DAL.DLDetails.MRDCProfitStar(objMrdcReq);
                                        // The whole deposit response is serialized to JSON and
                                        // written to the info log before it is inspected, so the
                                        // log also records failed and rejected deposits.
                                        ErrorLogging.LogInfo("PartialInvoicePaymentByMRDC Response of MRDC Transaction:" + new JavaScriptSerializer().Serialize(objMrdcResponse));

                                        // A deposit counts as successful only if three conditions
                                        // hold: a response came back, its ErrorStatus string
                                        // equals the success status code's string form, and it
                                        // carries an ItemReference. Any other outcome goes to the
                                        // outer else, which maps the status description to a
                                        // message.
                                        if (objMrdcResponse != null && objMrdcResponse.ErrorStatus.Equals(MobileAppStaticValue.statusCodeSuccess.ToString()) && objMrdcResponse.ItemReference != null)
                                        {
                                            // Even a successful response writes nothing unless
                                            // StatusDescription equals the Created value exactly.
                                            // Other descriptions go to the nested else, which
                                            // reports the failure using the deposit's own
                                            // ErrorStatus.
                                            if (objMrdcResponse.StatusDescription.Equals(MobileAppStaticValue.Created))
                                            {
                                                var ItemReference = objMrdcResponse.ItemReference;
                                                var BatchReference = objMrdcResponse.BatchReference;
                                                // The returned ItemReference is used to find the
                                                // cheque deposit row in mRDCCheckDeposit.
                                                // FirstOrDefault on the long ID yields 0 when no row
                                                // matches.
                                                mrdcId = db.mRDCCheckDeposit.Where(x => x.ItemReference == ItemReference).Select(x => x.ID).FirstOrDefault();
                                                #region CASH RECIVE NEW LOGIC
                                                merchantInfo = objDLDetails.GetMerchantDetails(merchantId, false);
                                                // The final receipt number is written back into the
                                                // request, because the request object is later
                                                // handed to the mailer and response builders.
                                                invoiceDetailRequest.ReceiptNumber = receiptNumber;
                                                #region Order Discount
                                                // Inserts every order discount in the request as a
                                                // new row for this invoice, with one SaveChanges per
                                                // row. Nothing is matched against existing rows, so
                                                // discounts sent again on a later partial payment
                                                // become extra rows.
                                                if (invoiceDetailRequest.OrderDiscounts != null)
                                                {
                                                    foreach (var OrderDiscount in invoiceDetailRequest.OrderDiscounts)
                                                    {
                                                        MobileOrderDiscount mobileOrderDiscount = new MobileOrderDiscount
                                                        {
                                                            Discount = OrderDiscount.Discount,
                                                            Price = OrderDiscount.Price,
                                                            InvoiceId = objInvoiceDetailsdata.Id,
                                                            amount = OrderDiscount.Amount,
                                                            dollarOrPercent = OrderDiscount.DollarOrPercent,
                                                            CustomDiscount = OrderDiscount.CustomDiscount

                                                        };
                                                        db.MobileOrderDiscount.Add(mobileOrderDiscount);
                                                        db.SaveChanges();
                                                    }
                                                }
                                                #endregion Order Discount

                                                #region Items
                                                if (invoiceDetailRequest.Items != null)
                                                {
                                                    // Loads the invoices whose Parent_InvoiceNumber is
                                                    // this invoice. If any exist, the first branch only
                                                    // updates item rows, taking quantities from the
                                                    // stored rows. If none exist, the second branch also
                                                    // inserts split rows for the items being paid.
                                                    List<InvoiceDetails> lstinvoicedetail = db.InvoiceDetails.Where(x => x.Parent_InvoiceNumber == invoiceNumberStr).ToList();
                                                    if (lstinvoicedetail != null && lstinvoicedetail.Count > 0)
                                                    {
                                                        foreach (var item in invoiceDetailRequest.Items)
                                                        {
                                                            {
                                                                // Only items that already have a row for this
                                                                // invoice and item id are touched. Request items
                                                                // without a stored row are skipped silently, and no
                                                                // new item row is inserted.
                                                                MobileItemsDetails objItemDetails = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == item.ItemId).FirstOrDefault();
                                                                if (objItemDetails != null)
                                                                {
                                                                    if (lstinvoicedetail != null && lstinvoicedetail.Count > 0)
                                                                    {
                                                                        // All item rows of the invoice are loaded into
                                                                        // memory, and the first one with the same ItemName
                                                                        // supplies the stored quantities and inventory link.
                                                                        // The name comparison therefore runs in .NET rather
                                                                        // than in the database.
                                                                        var checkitemDetails = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id).ToList().Where(x => x.ItemName == objItemDetails.ItemName).FirstOrDefault();
                                                                        if (checkitemDetails != null)
                                                                        {
                                                                            // In this branch the stored Quantity and
                                                                            // LeftQuantityAfterRefund override whatever the
                                                                            // client sent for this item. Nulls become 0. These
                                                                            // values flow into the Items list the mailer later
                                                                            // reads.
                                                                            item.Quantity = checkitemDetails.Quantity ?? 0;
                                                                            item.LeftQuantityAfterRefund = checkitemDetails.LeftQuantityAfterRefund ?? 0;
                                                                            objItemDetails.InvoiceId = objInvoiceDetailsdata.Id;
                                                                            objItemDetails.InventoryID = checkitemDetails.InventoryID;
                                                                            objItemDetails.IsInventoryItem = checkitemDetails.IsInventoryItem;
                                                                            // Category and ItemName are stored as empty strings
                                                                            // instead of null, and money fields default to 0
                                                                            // when the request omits them.
                                                                            objItemDetails.Category = item.Category == null ? string.Empty : item.Category;
                                                                            objItemDetails.ItemName = item.ItemName == null ? string.Empty : item.ItemName;
                                                                            objItemDetails.Amount = item.Amount ?? 0;
                                                                            objItemDetails.FoodAmount = item.FoodAmount ?? 0;
                                                                            objItemDetails.ItemTaxAmount = item.ItemTaxAmount ?? 0;
                                                                            objItemDetails.IsActive = true;
                                                                            // CreatedDate is reset to local server time on every
                                                                            // payment, whereas the payment row further down uses
                                                                            // UtcNow.
                                                                            objItemDetails.CreatedDate = DateTime.Now;
                                                                            objItemDetails.Discount = item.Discount ?? decimal.Zero;
                                                                            objItemDetails.ItemODAmount = item.ItemODAmount ?? 0;
                                                                            objItemDetails.IsRefunded = item.IsRefunded;
                                                                            db.SaveChanges();
                                                                            // Item ids greater than zero are appended without a
                                                                            // leading comma. For example, updating items 12 and
                                                                            // then 15 gives "12,15".
                                                                            if (objItemDetails.ItemId > 0)
                                                                            {
                                                                                if (string.IsNullOrEmpty(itemids))
                                                                                {
                                                                                    itemids = itemids + objItemDetails.ItemId;
                                                                                }
                                                                                else
                                                                                {
                                                                                    itemids = itemids + "," + objItemDetails.ItemId;
                                                                                }
                                                                            }
                                                                            // Adds the stored Amount just written, with null
                                                                            // counting as 0. For example, items of 30 and 20
                                                                            // bring totalAmount to 50.
                                                                            totalAmount = totalAmount + (objItemDetails.Amount ?? 0);
                                                                            db.SaveChanges();
                                                                            itemDetails.Add(new Items
                                                                            {
                                                                                ItemId = item.ItemId,
                                                                                ItemName = item.ItemName,
                                                                                Amount = item.Amount ?? 0,
                                                                                FoodAmount = item.FoodAmount ?? 0,
                                                                                Quantity = item.Quantity ?? 0,
                                                                                ItemTaxAmount = item.ItemTaxAmount ?? 0,
                                                                                ItemODAmount = item.ItemODAmount ?? 0,
                                                                                IsRefunded = item.IsRefunded,
                                                                                LeftQuantityAfterRefund = item.LeftQuantityAfterRefund,
                                                                                IsInventoryItem = item.IsInventoryItem,
                                                                                Category = item.Category == null ? string.Empty : item.Category,
                                                                                Discount = item.Discount == null ? 0 : item.Discount
                                                                            });
                                                                        }

                                                                        // Modifiers are matched on invoice, item and the
                                                                        // Modifier text. Only matching rows are updated, and
                                                                        // unmatched modifiers in the request are ignored. In
                                                                        // this branch ModifierID is taken from the request
                                                                        // modifier's ID property.
                                                                        if (item.Modifiers != null)
                                                                        {
                                                                            foreach (var itemModifier in item.Modifiers)
                                                                            {
                                                                                MobileItemModifier itemModifierList = db.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == item.ItemId && x.Modifier == itemModifier.Modifier).FirstOrDefault();
                                                                                if (itemModifierList != null)
                                                                                {
                                                                                    itemModifierList.ModifierID = itemModifier.ID;
                                                                                    itemModifierList.Price = itemModifier.Price;
                                                                                    itemModifierList.Modifier = itemModifier.Modifier;
                                                                                    itemModifierList.ItemId = item.ItemId;
                                                                                    itemModifierList.Quantity = itemModifier.Quantity;
                                                                                    itemModifierList.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                    db.SaveChanges();
                                                                                }

                                                                            }
                                                                        }
                                                                        // Item discounts are matched on invoice, item and
                                                                        // Discount value, and the stored row then receives
                                                                        // the request's price, amount, dollar-or-percent
                                                                        // flag and custom discount. Unmatched entries are
                                                                        // ignored.
                                                                        if (item.ItemDiscounts != null)
                                                                        {
                                                                            foreach (var itemDiscount in item.ItemDiscounts)
                                                                            {
                                                                                MobileItemDiscount itemDiscounts = db.MobileItemDiscount.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == item.ItemId && x.Discount == itemDiscount.Discount).FirstOrDefault();
                                                                                if (itemDiscounts != null)
                                                                                {
                                                                                    itemDiscounts.Discount = itemDiscount.Discount;
                                                                                    itemDiscounts.Price = itemDiscount.Price;
                                                                                    itemDiscounts.ItemId = item.ItemId;
                                                                                    itemDiscounts.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                    // Added for item level discount
                                                                                    itemDiscounts.amount = itemDiscount.Amount;
                                                                                    itemDiscounts.dollarOrPercent = itemDiscount.DollarOrPercent;
                                                                                    // Added for item level discount
                                                                                    itemDiscounts.CustomDiscount = itemDiscount.CustomDiscount;
                                                                                    db.SaveChanges();
                                                                                }
                                                                            }
                                                                        }
                                                                        // Item taxes are matched on invoice, item and TaxId.
                                                                        // A matched row is refreshed and marked active.
                                                                        // Taxes without a stored row are not added.
                                                                        if (item.ItemTax != null)
                                                                        {
                                                                            foreach (var itemTaxes in item.ItemTax)
                                                                            {
                                                                                MobileItemTaxInvoice itemTax = db.MobileItemTaxInvoice.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == item.ItemId && x.TaxId == itemTaxes.TaxId).FirstOrDefault();
                                                                                if (itemTax != null)
                                                                                {
                                                                                    itemTax.TaxId = itemTaxes.TaxId;
                                                                                    itemTax.TaxName = itemTaxes.TaxName;
                                                                                    itemTax.TaxValue = itemTaxes.TaxValue;
                                                                                    itemTax.ItemId = item.ItemId;
                                                                                    itemTax.IsActive = true;
                                                                                    itemTax.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                    itemTax.Percentage = itemTaxes.Percentage;
                                                                                    db.SaveChanges();
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }

                                                    else if (invoiceDetailRequest.Items != null)
                                                    {
                                                        // This branch runs when the invoice has no child
                                                        // invoices. It updates each stored item row and,
                                                        // when SplitItems are sent, records which part of
                                                        // the item this payment covers.
                                                        foreach (var invoice in invoiceDetailRequest.Items)
                                                        {
                                                            {
                                                                MobileItemsDetails objitemdetails = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == invoice.ItemId).FirstOrDefault();
                                                                if (objitemdetails != null)
                                                                {
                                                                    objitemdetails.InvoiceId = objInvoiceDetailsdata.Id;
                                                                    objitemdetails.InventoryID = objitemdetails.InventoryID;
                                                                    objitemdetails.IsInventoryItem = objitemdetails.IsInventoryItem;
                                                                    objitemdetails.Category = invoice.Category == null ? string.Empty : invoice.Category;
                                                                    objitemdetails.ItemName = invoice.ItemName == null ? string.Empty : invoice.ItemName;
                                                                    // Quantity and LeftQuantityAfterRefund are both set
                                                                    // from the request quantity here, so the refundable
                                                                    // quantity is reset to the full quantity on every
                                                                    // payment.
                                                                    objitemdetails.Quantity = invoice.Quantity ?? 0;
                                                                    objitemdetails.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                                                    objitemdetails.Amount = invoice.Amount ?? 0;
                                                                    objitemdetails.FoodAmount = invoice.FoodAmount ?? 0;
                                                                    objitemdetails.ItemTaxAmount = invoice.ItemTaxAmount ?? 0;
                                                                    objitemdetails.IsActive = true;
                                                                    objitemdetails.CreatedDate = DateTime.Now;
                                                                    objitemdetails.Discount = invoice.Discount ?? decimal.Zero;
                                                                    objitemdetails.ItemODAmount = invoice.ItemODAmount ?? 0;
                                                                    objitemdetails.IsRefunded = invoice.IsRefunded;
                                                                    db.SaveChanges();

                                                                    #region Generate split item(fullpayment with multi items)
                                                                    if (objitemdetails.ItemId > 0)
                                                                    {
                                                                        if (string.IsNullOrEmpty(itemids))
                                                                        {
                                                                            itemids = itemids + objitemdetails.ItemId;
                                                                        }
                                                                        else
                                                                        {
                                                                            itemids = itemids + "," + objitemdetails.ItemId;
                                                                        }
                                                                    }
                                                                    totalAmount = totalAmount + (objitemdetails.Amount ?? 0);
                                                                    // SplitItems are matched to the current item by
                                                                    // ItemName. The loop stops at the first match, so
                                                                    // only one split row is inserted per item per
                                                                    // payment, even if several split entries share the
                                                                    // name.
                                                                    if (invoiceDetailRequest.SplitItems != null)
                                                                    {
                                                                        var itemdetails = db.MobileItemsDetails.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == objitemdetails.ItemId).FirstOrDefault();
                                                                        foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                                        {
                                                                            if (splitInvoice.ItemName == itemdetails.ItemName)
                                                                            {
                                                                                splitItemDetails.ItemID = itemdetails.ItemId;
                                                                                splitItemDetails.ItemName = splitInvoice.ItemName;
                                                                                // The split row stores the portion being paid now:
                                                                                // quantity, amount, item tax, discount and
                                                                                // order-discount amount. The order-level
                                                                                // PaidTaxAmount and PaidODAmount from the request
                                                                                // are copied onto every split row.
                                                                                splitItemDetails.PaidQuantity = splitInvoice.Quantity;
                                                                                splitItemDetails.PaidAmount = splitInvoice.Amount;
                                                                                splitItemDetails.PaidItemTaxAmount = splitInvoice.ItemTaxAmount;
                                                                                splitItemDetails.PaidDiscount = splitInvoice.Discount;
                                                                                splitItemDetails.PaidItemODAmount = splitInvoice.ItemODAmount;
                                                                                splitItemDetails.InvoiceId = itemdetails.InvoiceId;
                                                                                splitItemDetails.FoodAmount = splitInvoice.FoodAmount;
                                                                                splitItemDetails.IsInventoryItem = itemdetails.IsInventoryItem;
                                                                                splitItemDetails.InventoryID = itemdetails.InventoryID;
                                                                                splitItemDetails.IsRefunded = false;
                                                                                splitItemDetails.LeftQuantityAfterRefund = splitInvoice.Quantity;
                                                                                splitItemDetails.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                                splitItemDetails.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                                                splitItemDetails.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                                                db.MobileItemSplitDetails.Add(splitItemDetails);
                                                                                db.SaveChanges();
                                                                                splitInvoice.ItemID = itemdetails.ItemId;
                                                                                // SplitID holds the identity value that the
                                                                                // preceding SaveChanges generated. It is copied back
                                                                                // into the request's split entry, which is later
                                                                                // returned as the response's SplitItems.
                                                                                splitInvoice.SplitID = splitItemDetails.SplitID;
                                                                                // Each remaining value is the stored value minus the
                                                                                // paid portion. The ?? binds to the whole
                                                                                // subtraction, so a null paid value gives 0. For
                                                                                // example, a stored quantity of 5 with 2 paid leaves
                                                                                // 3, and an amount of 50 with 20 paid leaves 30.
                                                                                splitInvoice.LeftQuantityAfterSplit = itemdetails.Quantity != null ? itemdetails.Quantity - splitInvoice.Quantity ?? 0 : 0;
                                                                                splitInvoice.LeftAmountAfterSplit = itemdetails.Amount != null ? itemdetails.Amount - splitInvoice.Amount ?? 0 : 0;
                                                                                splitInvoice.RemainingItemDiscount = itemdetails.Discount != null ? Convert.ToDouble(itemdetails.Discount) - splitInvoice.Discount ?? 0 : 0;
                                                                                splitInvoice.RemainingItemTaxAmount = itemdetails.ItemTaxAmount != null ? itemdetails.ItemTaxAmount - splitInvoice.ItemTaxAmount ?? 0 : 0;
                                                                                splitInvoice.RemainingItemODAmount = itemdetails.ItemODAmount != null ? itemdetails.ItemODAmount - splitInvoice.ItemODAmount ?? 0 : 0;
                                                                                // When nothing is left after the split, for example
                                                                                // 5 paid of 5, the item reports its full stored
                                                                                // quantity of 5 instead of 0.
                                                                                invoice.LeftQuantityAfterSplit = splitInvoice.LeftQuantityAfterSplit != 0 ? splitInvoice.LeftQuantityAfterSplit : itemdetails.Quantity ?? 0;
                                                                                invoice.PaidItemODAmount = splitItemDetails.PaidItemODAmount;
                                                                                invoice.PaidItemTaxAmount = splitItemDetails.PaidItemTaxAmount;
                                                                                // Accumulates the paid split amounts across all
                                                                                // items, with a null amount counting as 0. For
                                                                                // example, splits of 20 and 15 give 35. The total
                                                                                // becomes PaidSubtotalAmount in the response.
                                                                                cashReceiptData.PaidSubtotalAmount = cashReceiptData.PaidSubtotalAmount + (splitItemDetails.PaidAmount ?? 0);
                                                                                if (splitInvoice.SplitID > 0)
                                                                                {
                                                                                    // Split ids are appended the same way as item ids.
                                                                                    // For example, splits 101 and 102 produce "101,102".
                                                                                    if (string.IsNullOrEmpty(splitItemIds))
                                                                                    {
                                                                                        splitItemIds = splitItemIds + splitInvoice.SplitID;
                                                                                    }
                                                                                    else
                                                                                    {
                                                                                        splitItemIds = splitItemIds + "," + splitInvoice.SplitID;
                                                                                    }
                                                                                }
                                                                                break;
                                                                            }
                                                                        }
                                                                    }
                                                                    #endregion
                                                                    // Same modifier update as the child-invoice branch,
                                                                    // except that ModifierID here comes from the request
                                                                    // modifier's ModifierID property.
                                                                    if (invoice.Modifiers != null)
                                                                    {
                                                                        foreach (var item in invoice.Modifiers)
                                                                        {
                                                                            MobileItemModifier itemModifierList = db.MobileItemModifier.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == objitemdetails.ItemId && x.Modifier == item.Modifier).FirstOrDefault();
                                                                            if (itemModifierList != null)
                                                                            {
                                                                                itemModifierList.ModifierID = item.ModifierID;
                                                                                itemModifierList.Price = item.Price;
                                                                                itemModifierList.Modifier = item.Modifier;
                                                                                itemModifierList.ItemId = objitemdetails.ItemId;
                                                                                itemModifierList.Quantity = item.Quantity;
                                                                                itemModifierList.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                db.SaveChanges();
                                                                            }
                                                                        }
                                                                    }
                                                                    if (invoice.ItemDiscounts != null)
                                                                    {
                                                                        foreach (var item in invoice.ItemDiscounts)
                                                                        {
                                                                            MobileItemDiscount itemDiscount = db.MobileItemDiscount.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == objitemdetails.ItemId && x.Discount == item.Discount).FirstOrDefault();
                                                                            if (itemDiscount != null)
                                                                            {
                                                                                itemDiscount.Discount = item.Discount;
                                                                                itemDiscount.Price = item.Price;
                                                                                itemDiscount.ItemId = objitemdetails.ItemId;
                                                                                itemDiscount.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                itemDiscount.amount = item.Amount;
                                                                                itemDiscount.dollarOrPercent = item.DollarOrPercent;
                                                                                itemDiscount.CustomDiscount = item.CustomDiscount;
                                                                                db.SaveChanges();
                                                                            }
                                                                        }
                                                                    }
                                                                    if (invoice.ItemTax != null)
                                                                    {
                                                                        foreach (var item in invoice.ItemTax)
                                                                        {
                                                                            MobileItemTaxInvoice itemTax = db.MobileItemTaxInvoice.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id && x.ItemId == objitemdetails.ItemId && x.TaxId == item.TaxId).FirstOrDefault();
                                                                            if (itemTax != null)
                                                                            {
                                                                                itemTax.TaxId = item.TaxId;
                                                                                itemTax.TaxName = item.TaxName;
                                                                                itemTax.TaxValue = item.TaxValue;
                                                                                itemTax.ItemId = objitemdetails.ItemId;
                                                                                itemTax.IsActive = true;
                                                                                itemTax.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                itemTax.Percentage = item.Percentage;
                                                                                db.SaveChanges();
                                                                            }
                                                                        }
                                                                    }
                                                                    // The split row is found by this item's id, the
                                                                    // split entry's name and the SplitID of the most
                                                                    // recent insert. If this item got no split row
                                                                    // above, that SplitID belongs to an earlier item,
                                                                    // and the ItemID filter makes the lookup return
                                                                    // nothing.
                                                                    if (invoiceDetailRequest.SplitItems != null)
                                                                    {
                                                                        foreach (var splitInvoice in invoiceDetailRequest.SplitItems)
                                                                        {
                                                                            MobileItemSplitDetails mobilesplit = db.MobileItemSplitDetails.Where(x => x.ItemID == objitemdetails.ItemId
                                                                                        && x.ItemName == splitInvoice.ItemName && x.SplitID == splitItemDetails.SplitID).FirstOrDefault();
                                                                            if (splitInvoice != null && mobilesplit != null)
                                                                            {
                                                                                // Replaces nulls in the request's split entry with 0
                                                                                // or empty strings and sets the item id. Because the
                                                                                // entry is returned as the response's SplitItems,
                                                                                // the client receives these normalized values.
                                                                                splitInvoice.ItemID = invoice.ItemId;
                                                                                splitInvoice.IsInventoryItem = splitInvoice.IsInventoryItem;
                                                                                splitInvoice.Category = splitInvoice.Category == null ? string.Empty : splitInvoice.Category;
                                                                                splitInvoice.ItemName = splitInvoice.ItemName == null ? string.Empty : splitInvoice.ItemName;
                                                                                splitInvoice.Quantity = splitInvoice.Quantity ?? 0;
                                                                                // LeftQuantityAfterRefund on the split entry is the
                                                                                // item's full requested quantity, not the quantity
                                                                                // paid in this split.
                                                                                splitInvoice.LeftQuantityAfterRefund = invoice.Quantity ?? 0;
                                                                                splitInvoice.Amount = splitInvoice.Amount ?? 0;
                                                                                splitInvoice.FoodAmount = splitInvoice.FoodAmount ?? 0;
                                                                                splitInvoice.ItemTaxAmount = splitInvoice.ItemTaxAmount ?? 0;
                                                                                splitInvoice.Discount = splitInvoice.Discount ?? 0;
                                                                                splitInvoice.ItemODAmount = splitInvoice.ItemODAmount ?? 0;
                                                                                splitInvoice.IsRefunded = false;
                                                                                if (mobilesplit != null)
                                                                                {
                                                                                    #region Split Items modifier
                                                                                    // Modifiers, discounts and taxes sent with a split
                                                                                    // entry are always inserted as new rows tied to the
                                                                                    // split's SplitID, never matched against existing
                                                                                    // ones. Each row is saved with its own SaveChanges.
                                                                                    if (splitInvoice.Modifiers != null)
                                                                                    {
                                                                                        foreach (var item in splitInvoice.Modifiers)
                                                                                        {
                                                                                            MobileSplitItemModifier itemModifierList = new MobileSplitItemModifier();
                                                                                            itemModifierList.ModifierID = item.ModifierID;
                                                                                            itemModifierList.Price = item.Price;
                                                                                            itemModifierList.Modifier = item.Modifier;
                                                                                            itemModifierList.ItemId = objitemdetails.ItemId;
                                                                                            itemModifierList.Quantity = item.Quantity;
                                                                                            itemModifierList.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                            itemModifierList.SplitID = mobilesplit.SplitID;
                                                                                            db.MobileSplitItemModifier.Add(itemModifierList);
                                                                                            db.SaveChanges();
                                                                                        }
                                                                                    }
                                                                                    #endregion
                                                                                    #region Split Item Discounts
                                                                                    if (splitInvoice.ItemDiscounts != null)
                                                                                    {
                                                                                        foreach (var item in splitInvoice.ItemDiscounts)
                                                                                        {
                                                                                            MobileSplitItemDiscount itemDiscount = new MobileSplitItemDiscount();
                                                                                            itemDiscount.Discount = item.Discount;
                                                                                            itemDiscount.Price = item.Price;
                                                                                            itemDiscount.ItemID = objitemdetails.ItemId;
                                                                                            itemDiscount.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                            itemDiscount.Amount = item.Amount;
                                                                                            itemDiscount.dollarOrPercent = item.DollarOrPercent;
                                                                                            itemDiscount.SplitID = mobilesplit.SplitID;
                                                                                            db.MobileSplitItemDiscount.Add(itemDiscount);
                                                                                            db.SaveChanges();
                                                                                        }
                                                                                    }
                                                                                    #endregion
                                                                                    #region Split Item Taxes
                                                                                    if (splitInvoice.ItemTax != null)
                                                                                    {
                                                                                        foreach (var item in splitInvoice.ItemTax)
                                                                                        {
                                                                                            MobileSplitItemTaxInvoice itemTax = new MobileSplitItemTaxInvoice();
                                                                                            itemTax.TaxID = item.TaxId;
                                                                                            itemTax.TaxName = item.TaxName;
                                                                                            // The split tax table keeps TaxValue as a double, so
                                                                                            // the request value is converted before it is
                                                                                            // stored.
                                                                                            itemTax.TaxValue = Convert.ToDouble(item.TaxValue);
                                                                                            itemTax.ItemId = objitemdetails.ItemId;
                                                                                            itemTax.IsActive = true;
                                                                                            itemTax.InvoiceId = objInvoiceDetailsdata.Id;
                                                                                            itemTax.Percentage = item.Percentage;
                                                                                            itemTax.SplitID = mobilesplit.SplitID;
                                                                                            db.MobileSplitItemTaxInvoice.Add(itemTax);
                                                                                            db.SaveChanges();
                                                                                        }
                                                                                    }
                                                                                    #endregion
                                                                                    // Every split-level order discount in the request is
                                                                                    // inserted once per matched item, tagged with that
                                                                                    // item's id and SplitID. For example, two split
                                                                                    // items and one order discount produce two rows.
                                                                                    if (invoiceDetailRequest.SplitOrderDiscounts != null)
                                                                                    {
                                                                                        foreach (var OrderDiscount in invoiceDetailRequest.SplitOrderDiscounts)
                                                                                        {
                                                                                            MobileSplitOrderDiscount mobileOrderDiscount = new MobileSplitOrderDiscount
                                                                                            {
                                                                                                Discount = OrderDiscount.Discount,
                                                                                                Price = OrderDiscount.Price,
                                                                                                InvoiceId = objInvoiceDetailsdata.Id,
                                                                                                amount = OrderDiscount.Amount,
                                                                                                dollarOrPercent = OrderDiscount.DollarOrPercent,
                                                                                                SplitID = mobilesplit.SplitID,
                                                                                                ItemID = objitemdetails.ItemId,
                                                                                                CustomDiscount = OrderDiscount.CustomDiscount
                                                                                            };
                                                                                            db.MobileSplitOrderDiscount.Add(mobileOrderDiscount);
                                                                                            db.SaveChanges();
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                #endregion

                                                #region PaymentDetail
                                                // actualTotalAmount is reused to hold the Success
                                                // status text that becomes the new payment row's
                                                // PaymentStatus. That status is what the "success"
                                                // filter at the top counts on later payments.
                                                actualTotalAmount = MessageLog.Success.ToString();
                                                objMobilePaymentDetail.OrderNumber = invoiceDetailRequest.InvoiceNumber;
                                                // TenderType is lower-cased before it is stored. A
                                                // null TenderType throws at this point, after the
                                                // deposit was accepted, and is handled by the inner
                                                // catch.
                                                objMobilePaymentDetail.TenderType = invoiceDetailRequest.TenderType.ToLower();
                                                objMobilePaymentDetail.AmountTender = invoiceDetailRequest.AmountTender;
                                                objMobilePaymentDetail.AmountChanges = invoiceDetailRequest.AmountChanges;
                                                objMobilePaymentDetail.PaidAmount = Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
                                                // The payment row is stamped with UtcNow. CreatedOn
                                                // records the acting user, and Parent_UserID records
                                                // the merchant the deposit was made for.
                                                objMobilePaymentDetail.CreatedDate = DateTime.UtcNow;
                                                objMobilePaymentDetail.CreatedOn = existingRetailUser.UserId;
                                                objMobilePaymentDetail.Parent_UserID = merchantId;
                                                objMobilePaymentDetail.IsSubUser = Convert.ToBoolean(existingRetailUser.IsSubUser);
                                                objMobilePaymentDetail.ReceiptNumber = receiptNumber;
                                                objMobilePaymentDetail.PaymentStatus = actualTotalAmount;
                                                objMobilePaymentDetail.TipAmount = invoiceDetailRequest.TipAmount ?? 0;
                                                // Payments written here are always marked with the
                                                // ChequeScan payment mode and the static RegisterId,
                                                // whatever the request says.
                                                objMobilePaymentDetail.PaymentMode = MobileAppStaticValue.ChequeScan;
                                                objMobilePaymentDetail.OrderDiscount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                objMobilePaymentDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                objMobilePaymentDetail.OrderType = invoiceDetailRequest.OrderType;
                                                objMobilePaymentDetail.ItemIds = itemids;
                                                objMobilePaymentDetail.SplitItemIds = splitItemIds;
                                                // The deposit row id is linked only when the lookup
                                                // above found a row, so a 0 is never written.
                                                if (mrdcId != 0) objMobilePaymentDetail.MrdcId = Convert.ToInt64(mrdcId);
                                                objMobilePaymentDetail.ReceiptShortUrl = urltobeShorten;
                                                objMobilePaymentDetail.RegisterId = MobileAppStaticValue.RegisterId;
                                                db.MobilePaymentDetail.Add(objMobilePaymentDetail);
                                                db.SaveChanges();
                                                #endregion PaymentDetail

                                                #region Order Details
                                                // Inside this context the query returns the invoice
                                                // entity already being tracked. Changes made here
                                                // are therefore also visible through
                                                // objInvoiceDetailsdata, which the mailer receives.
                                                var objInvoiceDetail = db.InvoiceDetails.Where(x => x.InvoiceNumber == invoiceNumberStr).FirstOrDefault();
                                                objInvoiceDetail.TotalAmount = invoiceDetailRequest.TotalAmount;
                                                // The new paid total is the sum counted at the start
                                                // plus this payment. For example, 65 already paid
                                                // plus 35 gives 100.
                                                objInvoiceDetail.PaidAmount = Convert.ToDecimal(doubleAlreadyPaidAmt + Convert.ToDouble(invoiceDetailRequest.PaidAmount));
                                                objInvoiceDetail.Discount = Convert.ToDecimal(invoiceDetailRequest.Discount);
                                                objInvoiceDetail.TaxAmount = invoiceDetailRequest.TaxAmount;
                                                // The deposit's BatchReference becomes the invoice's
                                                // TransactionId only when it is non-empty. Otherwise
                                                // the stored value is kept.
                                                if (!string.IsNullOrEmpty(BatchReference))
                                                {
                                                    objInvoiceDetail.TransactionId = BatchReference;
                                                }
                                                // A request ActualTotalAmount of null or 0 keeps the
                                                // stored value; any other value replaces it.
                                                if (invoiceDetailRequest.ActualTotalAmount == null || invoiceDetailRequest.ActualTotalAmount == 0)
                                                {
                                                    objInvoiceDetail.ActualTotalAmount = Convert.ToDouble(objInvoiceDetail.ActualTotalAmount);
                                                }
                                                else
                                                {
                                                    objInvoiceDetail.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
                                                }
                                                // Compares the request's TotalAmount, written just
                                                // above, with the new paid total. A total of 100
                                                // with 100 paid gives Success and TotalAmountPaid
                                                // true; with 80 paid it gives Due and false.
                                                if (Convert.ToDouble(objInvoiceDetail.TotalAmount) <= Convert.ToDouble(objInvoiceDetail.PaidAmount))
                                                {
                                                    objInvoiceDetail.PaymentStatus = MessageLog.Success.ToString();
                                                    objInvoiceDetail.TotalAmountPaid = true;
                                                }
                                                else
                                                {
                                                    objInvoiceDetail.PaymentStatus = MessageLog.Due.ToString();
                                                    objInvoiceDetail.TotalAmountPaid = false;
                                                }
                                                db.SaveChanges();
                                                #endregion Order Details

                                                // When the request carried order discounts, they are
                                                // replaced with every discount row stored for the
                                                // invoice, including rows added by earlier payments.
                                                // The response builder therefore sees the full list
                                                // rather than only this request's entries.
                                                if (invoiceDetailRequest.OrderDiscounts != null)
                                                {
                                                    invoiceDetailRequest.OrderDiscounts = db.MobileOrderDiscount.Where(x => x.InvoiceId == objInvoiceDetailsdata.Id)
                                                        .Select(x => new OrderDiscount
                                                        {
                                                            ID = x.ID,
                                                            Discount = x.Discount,
                                                            Price = x.Price,
                                                            Amount = x.amount,
                                                            DollarOrPercent = x.dollarOrPercent,
                                                            InvoiceId = x.InvoiceId
                                                        }).ToList();
                                                }



                                                // Reloads all payments of the invoice through the
                                                // shared context, so the list includes the payment
                                                // row saved above.
                                                objPaymentDetails = objDLDetails.GetPaymentDetailByUSP(invoiceNumberStr, db);
                                                var objreceiptconfigdata = db.ReceiptConfiguration.Where(x => x.UserID == objInvoiceDetailsdata.Parent_UserID).FirstOrDefault();
                                                IsReceiptLogoFlagEnable = objreceiptconfigdata != null ? objreceiptconfigdata.IsReceiptLogoFlagEnable : false;
                                                cashReceiptData.PaymentDetails = objPaymentDetails;
                                                if (cashReceiptData.PaymentDetails != null)
                                                {
                                                    // For each payment, the stored comma-separated
                                                    // SplitItemIds are parsed back into SplitItems, and
                                                    // the payment's paid tax, order-discount and
                                                    // subtotal figures are summed from those split rows.
                                                    foreach (var payment in cashReceiptData.PaymentDetails)
                                                    {
                                                        double? totalsplitinvoicesubtotal = 0;
                                                        double? totalsplitinvoiceODAmount = 0;
                                                        double? totalsplitinvoiceTaxAmount = 0;
                                                        if (payment.SplitItemIds != null)
                                                        {
                                                            // An empty string splits into a single empty entry.
                                                            // Non-numeric entries parse to 0, and an id with no
                                                            // split row is skipped without error.
                                                            string[] arr = payment.SplitItemIds.Split(',');
                                                            if (arr.Length > 0)
                                                            {
                                                                List<SplitItems> lstsplit = new List<SplitItems>();
                                                                for (int j = 0; j < arr.Length; j++)
                                                                {
                                                                    int cartid;
                                                                    var isvalid = Int32.TryParse(arr[j], out cartid);
                                                                    if (isvalid == false)
                                                                    {
                                                                        cartid = 0;
                                                                    }
                                                                    MobileItemSplitDetails objSplitPayment = db.MobileItemSplitDetails.Where(x => x.SplitID == cartid).FirstOrDefault();
                                                                    if (objSplitPayment != null)
                                                                    {
                                                                        // Item-level details such as food amount, category,
                                                                        // refund state and remaining quantity come from the
                                                                        // item row found by ItemId alone. The paid figures
                                                                        // come from the split row.
                                                                        MobileItemsDetails itemsdetails = db.MobileItemsDetails.Where(x => x.ItemId == objSplitPayment.ItemID).FirstOrDefault();
                                                                        lstsplit.Add(new SplitItems
                                                                        {
                                                                            ItemID = objSplitPayment.ItemID,
                                                                            ItemName = objSplitPayment.ItemName,
                                                                            Amount = objSplitPayment.PaidAmount ?? 0,
                                                                            FoodAmount = itemsdetails.FoodAmount ?? 0,
                                                                            Quantity = objSplitPayment.PaidQuantity,
                                                                            ItemODAmount = objSplitPayment.PaidItemODAmount,
                                                                            ItemTaxAmount = objSplitPayment.PaidItemTaxAmount,
                                                                            IsRefunded = itemsdetails.IsRefunded,
                                                                            IsInventoryItem = itemsdetails.IsInventoryItem,
                                                                            Category = itemsdetails.Category == null ? string.Empty : itemsdetails.Category,
                                                                            LeftQuantityAfterRefund = itemsdetails.LeftQuantityAfterRefund != null ? Convert.ToInt32(itemsdetails.LeftQuantityAfterRefund) : 0,
                                                                            Discount = objSplitPayment.PaidDiscount,
                                                                            Modifiers = objDLDetails.GetSplitItemModifiersByID(objSplitPayment.SplitID, objInvoiceDetailsdata.Id, db),
                                                                            ItemDiscounts = objDLDetails.GetSplitItemDiscountByID(objSplitPayment.SplitID, objInvoiceDetailsdata.Id, db),
                                                                            ItemTax = objDLDetails.GetSplitItemTaxInvoiceByID(objSplitPayment.SplitID, objInvoiceDetailsdata.Id, db),
                                                                            LeftQuantityAfterSplit = itemsdetails.Quantity != null ? itemsdetails.Quantity - objSplitPayment.PaidQuantity ?? 0 : 0,
                                                                            SplitID = cartid,
                                                                            PaidTaxAmount = objSplitPayment.PaidTaxAmount != null ? objSplitPayment.PaidTaxAmount : null,
                                                                            PaidODAmount = objSplitPayment.PaidODAmount != null ? objSplitPayment.PaidODAmount : null
                                                                        });
                                                                        // These nullable sums lift, so a single null
                                                                        // PaidTaxAmount or PaidODAmount turns its total into
                                                                        // null. For example, tax values of 1.5 and 2.0 add
                                                                        // up to 3.5.
                                                                        totalsplitinvoiceTaxAmount += objSplitPayment.PaidTaxAmount;
                                                                        totalsplitinvoiceODAmount += objSplitPayment.PaidODAmount;
                                                                        totalsplitinvoicesubtotal += lstsplit.Last().Amount;
                                                                        // Each split that has order-discount rows replaces
                                                                        // the payment's SplitOrderDiscounts list, so a
                                                                        // payment ends up with the rows of the last such
                                                                        // split in its id list.
                                                                        var lstorderdiscount = db.MobileSplitOrderDiscount.Where(x => x.SplitID == cartid).ToList();
                                                                        if (lstorderdiscount != null && lstorderdiscount.Count > 0)
                                                                        {
                                                                            payment.SplitOrderDiscounts = lstorderdiscount.Select(x =>
                                                                            {
                                                                                return new SplitOrderDiscount
                                                                                {

                                                                                    Discount = x.Discount,
                                                                                    Price = x.Price,
                                                                                    InvoiceId = x.InvoiceId,
                                                                                    Amount = x.amount,
                                                                                    DollarOrPercent = x.dollarOrPercent,
                                                                                    ItemId = x.ItemID ?? 0,
                                                                                    SplitId = x.SplitID ?? 0,
                                                                                    CustomDiscount = x.CustomDiscount
                                                                                };
                                                                            }).ToList();
                                                                        }
                                                                    }
                                                                }
                                                                // The totals and rebuilt split list are written onto
                                                                // the payment only when SplitItemIds is non-null.
                                                                // Payments without split ids keep the values
                                                                // returned by GetPaymentDetailByUSP.
                                                                payment.PaidODAmount = totalsplitinvoiceODAmount;
                                                                payment.PaidTaxAmount = totalsplitinvoiceTaxAmount;
                                                                payment.PaidSubtotalAmount = totalsplitinvoicesubtotal;
                                                                payment.SplitItems = lstsplit;
                                                            }
                                                        }
                                                    }
                                                }
                                                objInvoiceDetailsdata.IssueDate = objInvoiceDetailsdata.IssueDate;
                                                objInvoiceDetailsdata.ActualTotalAmount = objInvoiceDetailsdata.ActualTotalAmount;
                                                if (!string.IsNullOrEmpty(paymentDetailId)) objTransactionResponse = objDLDetails.GetTransactionDetail(Convert.ToInt32(paymentDetailId));
                                                ErrorLogging.LogInfo("Send response for Mailer Body:");
                                                // The mailer body receives the updated invoice
                                                // entity, merchant details, customer info, request
                                                // items, tender type, every payment with its rebuilt
                                                // splits, and the review and logo flags.
                                                var mailerBody = objDLDetails.PopulateMailerBody(objInvoiceDetailsdata, merchantInfo, invoiceDetailRequest.CustomerInfo, invoiceDetailRequest.Items, invoiceDetailRequest.TenderType, objTransactionResponse, objPaymentDetails, isreviewgenerationenable, IsReceiptLogoFlagEnable, null, null);
                                                ErrorLogging.LogInfo("Final Response:");
                                                // Replaces the local response with the one built for
                                                // the mail. The lines that follow overwrite specific
                                                // fields of its ResponseData with figures computed
                                                // in this method.
                                                cashResponse = objDLDetails.GenerateResponseForMail(objInvoiceDetailsdata, invoiceDetailRequest.Items, merchantInfo, mailerBody, language, objTransactionResponse, invoiceDetailRequest.OrderDiscounts, objPaymentDetails, isreviewgenerationenable, appname, "");
                                                cashResponse.ResponseData.SplitItems = invoiceDetailRequest.SplitItems;
                                                cashResponse.ResponseData.PaymentDetails = cashReceiptData.PaymentDetails;
                                                cashResponse.ResponseData.PaidODAmount = invoiceDetailRequest.PaidODAmount;
                                                cashResponse.ResponseData.PaidTaxAmount = invoiceDetailRequest.PaidTaxAmount;
                                                cashResponse.ResponseData.PaidSubtotalAmount = cashReceiptData.PaidSubtotalAmount;
                                                // The paid item amount is subtotal plus tax minus
                                                // order-discount amount. For example, 20 + 1.6 − 2
                                                // gives 19.6.
                                                cashResponse.ResponseData.PaidItemAmount = cashReceiptData.PaidSubtotalAmount + cashResponse.ResponseData.PaidTaxAmount - cashResponse.ResponseData.PaidODAmount;
                                                // The remaining amount is the summed stored item
                                                // amounts minus the paid split subtotal. For
                                                // example, 50 − 20 gives 30.
                                                cashResponse.ResponseData.RemainingSplitItemAmount = totalAmount - cashReceiptData.PaidSubtotalAmount;
                                                cashResponse.Message = GenericHandler.GetResourceValue("CheckSubmitted", language);
                                                cashResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
                                                cashResponse.Status = GenericHandler.GetResourceValue("Success", language);
                                                #endregion
                                            }

                                            else
                                            {
                                                // A deposit that returned success without a created
                                                // status is mapped to one of three messages by
                                                // substring. Amount mismatches and already-submitted
                                                // cheques get localized texts, and any other case
                                                // returns the deposit's own description.
                                                if (objMrdcResponse.StatusDescription.Contains(MobileAppStaticValue.AmountNotMatch))
                                                { cashResponse.Message = GenericHandler.GetResourceValue("CheckAmountNotMatch", language); }
                                                else if (objMrdcResponse.StatusDescription.Contains(MobileAppStaticValue.CheckAlreadySubmitted))
                                                { cashResponse.Message = GenericHandler.GetResourceValue("CheckAlreadySubmitted", language); }
                                                else
                                                {
                                                    cashResponse.Message = objMrdcResponse.StatusDescription;
                                                }
                                                // The status code passed back is the deposit's own
                                                // ErrorStatus, not the local failed constant, so the
                                                // client sees the code the deposit call returned.
                                                cashResponse.StatusCode = objMrdcResponse.ErrorStatus;
                                                cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                            }
                                        }
                                        else
                                        {
                                            // Same message mapping as above, used when the deposit
                                            // call did not meet the success test. The deposit's
                                            // ErrorStatus is again returned as the status code.
                                            if (objMrdcResponse.StatusDescription.Contains(MobileAppStaticValue.AmountNotMatch))
                                            { cashResponse.Message = GenericHandler.GetResourceValue("CheckAmountNotMatch", language); }
                                            else if (objMrdcResponse.StatusDescription.Contains(MobileAppStaticValue.CheckAlreadySubmitted))
                                            { cashResponse.Message = GenericHandler.GetResourceValue("CheckAlreadySubmitted", language); }
                                            else
                                            {
                                                cashResponse.Message = objMrdcResponse.StatusDescription;
                                            }
                                            cashResponse.StatusCode = objMrdcResponse.ErrorStatus;
                                            cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                        }
                                    }
                                }
                                else
                                {
                                    // The user lookup returned no row, so no deposit is attempted
                                    // and nothing has been written.
                                    cashResponse.Message = GenericHandler.GetResourceValue("invalidUser", language);
                                    cashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                                    cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                }
                            }
                            else
                            {
                                // The invoice's successful payments already reach its stored
                                // total, so a further cheque is refused before any deposit call is
                                // made.
                                cashResponse.Message = GenericHandler.GetResourceValue("PaymentCompleted", language);
                                cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                                cashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed.ToString();
                            }
                        }
                        else
                        {
                            cashResponse.Message = GenericHandler.GetResourceValue("InvalidInvoiceNumber", language);
                            cashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                            cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Rows saved by earlier SaveChanges calls in this method remain saved,
                        // because each call commits on its own. An exception after the deposit or
                        // payment insert therefore still returns InvoiceNotGenerated, while the
                        // data written up to that point stays in the database.
                        ErrorLogging.LogError(ex);
                        cashResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", language);
                        cashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner handler, such as building or disposing the
                // context, and answers with the same InvoiceNotGenerated message.
                cashResponse.Message = GenericHandler.GetResourceValue("InvoiceNotGenerated", language);
                cashResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                cashResponse.Status = GenericHandler.GetResourceValue("Failed", language);
                ErrorLogging.LogError(ex);
            }
            // A single exit point returns whichever response the branches above produced.
            return cashResponse;
        }
    }
}
