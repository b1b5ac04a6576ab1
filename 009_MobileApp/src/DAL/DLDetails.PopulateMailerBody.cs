/*
 * Builds a complete HTML receipt page as one string from the invoice, merchant settings, customer
 * data, line items and payment records, appending markup in document order to a single
 * StringBuilder. The most recent payment record by CreatedDate drives the header label, trace id,
 * tender rows, control number and receipt link, while merchant flags switch optional sections such
 * as logo, line items, modifiers, per-tax rows, online link, QR code and customer info on or off.
 * A short receipt link is fetched synchronously through GenericHandler.GetRebrandlyUrlAsync when
 * the payment record does not already carry one. Any exception inside the build is logged through
 * ErrorLogging and the markup appended up to that point is returned.
 */
#region NameSpaces
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
#endregion

namespace MobileApp.DAL {

    public partial class DLDetails {
        /// <summary>
        /// Returns the receipt markup and never null, because the builder's contents are returned
        /// even after a caught exception. invoiceDetail and merchantInfo are read without null
        /// guards, and customerinfo is read whenever IsCustomerInformationEnable is set, so callers
        /// must supply them. listPaymentDetail, item and orderDiscounts may be null and each
        /// section checks for that. When listPaymentDetail is not null it is expected to hold at
        /// least one record, because its last entry is read directly.
        /// </summary>
        public string PopulateMailerBody(InvoiceDetails invoiceDetail, Model.MerchantInfo merchantInfo, Model.CustomerInformation customerinfo, List<Items> item, string tenderType, Model.TransactionResponseModel transactionResponseModel = null, List<PaymentDetail> listPaymentDetail = null, bool IsReviewGeneration = false, bool IsReceiptLogoEnableFlag = false, List<OrderDiscount> orderDiscounts = null, List<SplitItemsDiscount> splitItemsDiscounts = null) {
            StringBuilder mailBody = new StringBuilder();
            string localTZAbbr = string.Empty;
            string ZoneAbbr = string.Empty;
            string shortedreceiptUrl = string.Empty;
            string shortUrl = string.Empty;
            var logoLink = merchantInfo.LogoImagePath;
            // Base64 of the UTF-8 invoice number, used as the receipt link suffix when there are
            // no payment records. It is computed before the try block, so an exception here, such
            // as from a null InvoiceNumber passed to GetBytes, reaches the caller instead of being
            // logged.
            string qrcodeUrl = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
            string qrcodedata = "";
            ErrorLogging.LogInfo("Logo Image Path :" + logoLink);
            // Everything below appends in strict document order: header rows in thead, receipt
            // content in tbody, codes and customer data in tfoot. Moving a block therefore changes
            // where it renders in the page.
            try {
                mailBody.Append("<!DOCTYPE html><html lang='en'>");
                mailBody.Append("<head>");
                mailBody.Append("<meta charset='UTF-8'><meta name='viewport' content='width=device-width, initial-scale=1.0'>");
                mailBody.Append("<meta http-equiv='X-UA-Compatible' content='ie=edge'><title>Printer Receipt</title>");
                mailBody.Append("<link href='https://fonts.googleapis.com/css?family=Roboto:500,900&display=swap' rel='stylesheet'>");
                mailBody.Append("<style>* { padding: 0; margin: 0; box-sizing: border-box;} .center { text-align: center; }</style>");
                mailBody.Append("</head>");
                mailBody.Append("<body style='font-family:'Roboto',sans-serif; font-size:14px;line-height:18px;color:#000;background:#eceef1;font-weight:500;'>");
                mailBody.Append("<table style='padding:15px;margin:20px auto;width:320px;position:relative;background:#fff;box-shadow:0 2.4px 2.4px 0px rgba(31, 22, 22, 0.1);'>");
                mailBody.Append("<thead>");

                // The logo row needs both a non-empty LogoImagePath and IsReceiptLogoEnableFlag
                // set to true; if either is missing, no image row is written at all.
                if (!string.IsNullOrEmpty(logoLink)) {
                    if (IsReceiptLogoEnableFlag == true) {
                        mailBody.Append("<tr><th><img src=" + logoLink + " alt='logo' width=''></th></tr>");
                    }
                }

                // The merchant name is written as the first header row after the optional logo.
                mailBody.Append("<tr><th style='display:block;text-transform:uppercase;margin-top:5px;'>");
                mailBody.Append("<strong style='display:block;text-transform:uppercase;margin-top:5px;'>" + merchantInfo.MerchantName + "</strong>");
                mailBody.Append("</th></tr>");

                // Null address parts become empty strings so that the title-casing below always
                // receives a string.
                string mAddress = merchantInfo.Address == null ? string.Empty : merchantInfo.Address;
                string mStreet = merchantInfo.Mstreet == null ? string.Empty : merchantInfo.Mstreet;

                // Title-cases with fixed en-US rules and user overrides off, so '12 oak lane'
                // becomes '12 Oak Lane'; TextInfo.ToTitleCase leaves words that are already fully
                // upper-case, such as 'NW', unchanged.
                mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;'><p>" + new CultureInfo("en-US", false).TextInfo.ToTitleCase(mStreet) + " ");
                mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;'><p>" + new CultureInfo("en-US", false).TextInfo.ToTitleCase(mAddress) + " ");

                mailBody.Append("</p></th></tr>");
                string Phone = merchantInfo.PhoneNumber == null ? string.Empty : merchantInfo.PhoneNumber;
                mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;'><p>" + Phone + "</p></th></tr>");
                // Header label from the newest payment record: TypeOfRecord 'authorization' wins,
                // then PaymentStatus 'voided', then TenderType 'refund', otherwise 'Sale'. All
                // comparisons are case-insensitive through ToLower. With no payment list the label
                // stays empty and an empty strong element is rendered.
                string tendertype = "";
                if (!object.Equals(listPaymentDetail, null)) {
                    // Sorting ascending by CreatedDate makes LastOrDefault the newest record; that
                    // record must carry non-null PaymentStatus and TenderType whenever the checks
                    // below reach them.
                    List<PaymentDetail> paymentdetaillist = listPaymentDetail.OrderBy(x => x.CreatedDate).ToList();
                    var tendertypeemv = paymentdetaillist.LastOrDefault().TenderType;
                    var Transectionstatusemv = paymentdetaillist.LastOrDefault().PaymentStatus;
                    var type = paymentdetaillist.LastOrDefault().TypeOfRecord;
                    if (type != null) {
                        if (type.ToLower().Equals("authorization")) {
                            tendertype = "Authorization";
                        } else if (Transectionstatusemv.ToLower().Equals("voided")) {
                            tendertype = "Voided";
                        } else if (tendertypeemv.ToLower().Equals("refund")) {
                            tendertype = "Refund";
                        } else {
                            tendertype = "Sale";
                        }
                    } else if (Transectionstatusemv.ToLower().Equals("voided")) {
                        tendertype = "Voided";
                    } else if (tendertypeemv.ToLower().Equals("refund")) {
                        tendertype = "Refund";
                    } else {
                        tendertype = "Sale";
                    }
                }
                // The label row closes the header before the body section opens.
                mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;'><strong>" + tendertype + "</strong></th></tr>");
                mailBody.Append("</thead>");
                mailBody.Append("<tbody style='padding:10px 20px;margin:0;box-sizing:border-box;'>");

                // Stays empty when IssueDate is null, which renders a blank date row.
                var localDateTime = "";
                if (invoiceDetail.IssueDate != null) {
                    localTZAbbr = GetTzAbbreviation(merchantInfo.MerchantTimeZone);

                    // A 'umst' abbreviation from GetTzAbbreviation is printed as 'MST'; any other
                    // abbreviation is printed unchanged.
                    if (localTZAbbr.ToLower().Equals("umst")) {
                        ZoneAbbr = "MST";
                    } else {
                        ZoneAbbr = localTZAbbr;
                    }

                    // Formats in 12-hour time with AM/PM and appends two spaces plus the zone,
                    // giving text of the form 'MM/dd/yyyy 02:05:09 PM  MST'. The stored time is
                    // printed as is; nothing here converts it into the merchant's zone.
                    var sqlFormattedDate = Convert.ToDateTime(invoiceDetail.IssueDate);
                    localDateTime = sqlFormattedDate.ToString("MM/dd/yyyy hh:mm:ss tt") + "  " + ZoneAbbr;
                }

                mailBody.Append("<tr><td>");
                mailBody.Append("<table style='width:100%;'>");
                mailBody.Append("<tr><td style='width:10%;'><div class='receipt-date' style='margin-top:0px;'>");
                mailBody.Append("<tr style='margin-top:5px;'><td style='width:100%;'><div style='text-align:center'>");
                // Optional merchant header text gets its own row only when it is set.
                if (!string.IsNullOrEmpty(merchantInfo.RcCustomerHeaderText)) {
                    mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;text-align:left'>" + merchantInfo.RcCustomerHeaderText + "</th></tr>");
                }
                // The cashier row uses FirstName and LastName from the merchant record and appears
                // only when IsCaisherNameEnable is true.
                if (merchantInfo.IsCaisherNameEnable) {
                    mailBody.Append("<span>Cashier:&nbsp;" + merchantInfo.FirstName + " " + merchantInfo.LastName + "</span></div></td><td style='text-align:left'><span></span></td></tr>");
                }
                mailBody.Append("<tr style='margin-bottom:10px;'><td style='width:100%;margin-bottom:5px;text-align:left'><span>" + localDateTime + "</span>");
                mailBody.Append("</td><td style='width:10%; text-align:left'><span></span></td></tr>");

                // Trace id is the SystemTrace of the newest record by CreatedDate; without payment
                // records a literal 0 is printed.
                if (!object.Equals(listPaymentDetail, null)) {
                    List<PaymentDetail> paymentdetail = listPaymentDetail.OrderBy(x => x.CreatedDate).ToList();
                    mailBody.Append("<tr><td style='width:10%;'><div class='receipt-date' style='margin-top:5px;text-align:left'><span>Trace Id(Transaction Id):&nbsp;" + paymentdetail.LastOrDefault().SystemTrace + "</span></div></td><td style='text-align:left'><span></span></td></tr>");
                } else {
                    mailBody.Append("<tr><td style='width:10%;'><div class='receipt-date' style='margin-top:5px;text-align:left'><span>Trace Id(Transaction Id):&nbsp;0</span></div></td><td style='text-align:center'><span></span></td></tr>");
                }

                mailBody.Append("<tr style='margin-top:5px;'><td style='width:10%;'><div class='receipt-date'>");

                // Receipt number and payment type come from the last record in the list's given
                // order, not the date-sorted copy, and fall back to empty strings when the list is
                // null or empty. receiptnumber later feeds the receipt link, the QR data and the
                // footer; pspaymnettype decides whether the signature image is shown.
                var receiptnumber = listPaymentDetail == null || listPaymentDetail.LastOrDefault() == null ? string.Empty : listPaymentDetail.LastOrDefault().ReceiptNumber;
                var pspaymnettype = listPaymentDetail == null || listPaymentDetail.LastOrDefault() == null ? string.Empty : listPaymentDetail.LastOrDefault().TenderType;
                // A null invoice number prints as an empty Order# value in the footer.
                var invoiceno = invoiceDetail.InvoiceNumber == null ? string.Empty : invoiceDetail.InvoiceNumber;

                mailBody.Append("</table>");
                mailBody.Append("</td></tr>");

                // Line items render only when the merchant enables them and an item list was
                // passed; each item gets its own nested table holding the item row, then its
                // modifier rows, then its discount rows.
                if (merchantInfo.IsLinesItemEnable && !object.Equals(item, null)) {
                    foreach (Model.Items items in item) {
                        // Only the first line of a multi-line item name is shown, HTML-encoded; a
                        // null or empty name falls back to the word 'Item' after the quantity.
                        var itemname = (items.ItemName ?? "").Split('\n').FirstOrDefault();
                        // Sum of Price × Quantity over the item's modifiers for one unit of the
                        // item; for example modifiers of 1.00 × 2 and 0.50 × 1 give 2.50.
                        double modifierprice = 0.0;
                        if (!object.Equals(items.Modifiers, null)) {
                            foreach (ItemModifier modifier in items.Modifiers) {
                                modifierprice = modifierprice + Convert.ToDouble(modifier.Price * modifier.Quantity);
                            }
                        }

                        mailBody.Append("<tr><td>");
                        mailBody.Append("<table style='width:100%;'>");
                        if (!string.IsNullOrEmpty(itemname)) {
                            mailBody.Append("<tr><td style='width:70%;padding-bottom:2px;'><span>" + items.Quantity + "  " + System.Net.WebUtility.HtmlEncode(itemname) + "</span></td>");
                        } else {
                            mailBody.Append("<tr><td style='width:70%;padding-bottom:2px;'><span>" + items.Quantity + " Item " + "</span></td>");
                        }

                        // RcModifier is compared case-insensitively and must be non-null here.
                        // With 'don't include modifiers' the line total is Amount × Quantity;
                        // otherwise the modifier sum is taken out first, because modifiers then
                        // get their own rows. Example: Amount 12.50, modifier sum 2.50, Quantity 3
                        // gives 37.50 in the first case and (12.50 − 2.50) × 3 = 30.00 in the
                        // second.
                        if (merchantInfo.RcModifier.ToLower() == "don't include modifiers") {
                            var amountqty = Convert.ToDouble(items.Amount);
                            var qty = items.Quantity;
                            var roundofqty = qty;
                            var total = amountqty * roundofqty;
                            // The '0.00' format rounds to two decimals with the current culture's
                            // separator, so 37.5 prints as 37.50.
                            mailBody.Append("<td style='text-align:right;'><span><strong>$</strong>" + string.Format("{0:0.00}", total) + "</span></td></tr>");
                        } else {
                            var amountqty = (Convert.ToDouble(items.Amount) - modifierprice);
                            var qty = items.Quantity;
                            var roundofqty = qty;
                            var total = amountqty * roundofqty;
                            mailBody.Append("<td style='text-align:right;'><span><strong>$</strong>" + string.Format("{0:0.00}", total) + "</span></td></tr>");
                        }

                        // Modifier rows: 'only price modifiers' lists modifiers with a non-zero
                        // price, 'all modifiers' lists every one, and any other setting lists
                        // none. IsModifierGroupNameEnable appends the group name after the
                        // quantity. Each row shows Price × modifier Quantity × item Quantity, for
                        // example 1.00 × 2 × 3 = 6.00, so the amount covers all units of the item.
                        if (merchantInfo.IsModifierGroupNameEnable) {
                            if (merchantInfo.RcModifier.ToLower() == "only price modifiers") {
                                if (!object.Equals(items.Modifiers, null)) {
                                    foreach (ItemModifier modifier in items.Modifiers) {
                                        if (modifier.Price != 0) {
                                            mailBody.Append("<tr><td style='width:90%;'><div class='receipt-date' style='text-align: left;margin-left: 10px;'>");
                                            mailBody.Append("<span>" + System.Net.WebUtility.HtmlEncode(modifier.Modifier) + " x " + modifier.Quantity + ":" + System.Net.WebUtility.HtmlEncode(modifier.ModifierGroupName) + "</span> </div></td><td style='text-align: right'><strong>$</strong>" + string.Format("{0:0.00}", modifier.Price * modifier.Quantity * items.Quantity) + "</span></td></tr>");
                                        }
                                    }
                                }
                            } else if (merchantInfo.RcModifier.ToLower() == "all modifiers") {
                                if (!object.Equals(items.Modifiers, null)) {
                                    foreach (ItemModifier modifier in items.Modifiers) {
                                        mailBody.Append("<tr><td style='width:90%;'><div class='receipt-date' style='text-align: left;margin-left: 10px;'>");
                                        mailBody.Append("<span>" + System.Net.WebUtility.HtmlEncode(modifier.Modifier) + " x " + modifier.Quantity + ": " + System.Net.WebUtility.HtmlEncode(modifier.ModifierGroupName) + "</span> </div></td><td style='text-align: right'><strong>$</strong>" + string.Format("{0:0.00}", modifier.Price * modifier.Quantity * items.Quantity) + "</span></td></tr>");
                                    }
                                }
                            }
                        } else {
                            // Same two modes as above, without the group name.
                            if (merchantInfo.RcModifier.ToLower() == "only price modifiers") {
                                if (!object.Equals(items.Modifiers, null)) {
                                    foreach (ItemModifier modifier in items.Modifiers) {
                                        if (modifier.Price != 0) {
                                            mailBody.Append("<tr><td style='width:90%;'><div class='receipt-date' style='text-align: left;margin-left: 10px;'>");
                                            mailBody.Append("<span>" + System.Net.WebUtility.HtmlEncode(modifier.Modifier) + " x " + modifier.Quantity + "</span> </div></td><td style='text-align: right'><strong>$</strong>" + string.Format("{0:0.00}", modifier.Price * modifier.Quantity * items.Quantity) + "</span></td></tr>");
                                        }
                                    }
                                }
                            } else if (merchantInfo.RcModifier.ToLower() == "all modifiers") {
                                if (!object.Equals(items.Modifiers, null)) {
                                    foreach (ItemModifier modifier in items.Modifiers) {
                                        mailBody.Append("<tr><td style='width:90%;'><div class='receipt-date' style='text-align: left;margin-left: 10px;'>");
                                        mailBody.Append("<span>" + System.Net.WebUtility.HtmlEncode(modifier.Modifier) + " x " + modifier.Quantity + "</span> </div></td><td style='text-align: right'><strong>$</strong>" + string.Format("{0:0.00}", modifier.Price * modifier.Quantity * items.Quantity) + "</span></td></tr>");
                                    }
                                }
                            }
                        }

                        // Item discounts with a null Price are skipped; the others print as
                        // negative amounts after the HTML-encoded discount name.
                        if (!object.Equals(items.ItemDiscounts, null)) {
                            foreach (ItemDiscount itemDiscount in items.ItemDiscounts) {
                                if (itemDiscount.Price != null) {
                                    mailBody.Append("<tr><td style='width:100%;'colspan='2'><table style='width:100%'><tr><td style='width:80%;text-align:left;margin-left:10px;''>Discount " + System.Net.WebUtility.HtmlEncode(itemDiscount.Discount) + "</td>");
                                    mailBody.Append("<td style='text-align:right'><strong>-$</strong>" + string.Format("{0:0.00}", itemDiscount.Price) + "</td></tr></table></td></tr>");
                                }
                            }
                        }

                        mailBody.Append("</table>");
                        mailBody.Append("</td></tr>");
                    }
                }

                // Totals section: optional discount row, SubTotal, optional cash discount and tip,
                // per-tax rows for non-USA merchants, then Total Tax and Total.
                mailBody.Append("<tr><td><table style='width:100%;'>");
                // Discount rows are considered only when the invoice discount is not zero; a null
                // discount is treated as 0 in the amounts printed.
                if (invoiceDetail.Discount != 0) {
                    double cashdiscount = 0.0;
                    var discount = invoiceDetail.Discount == null ? 0 : invoiceDetail.Discount;

                    // Case order: an invoice whose own TenderType is 'refund' prints the full
                    // discount as 'Discount'; otherwise supplied order discounts decide the split;
                    // without them, a last payment record of type refund prints 'Discount' and any
                    // other non-zero discount prints 'Order Discount'. invoiceDetail.TenderType
                    // must be non-null here.
                    if (invoiceDetail.TenderType.ToLower() == "refund") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", discount) + "</strong></span></td></tr>");
                    } else if (orderDiscounts != null) {
                        // The split applies only when the last order discount is named 'cash
                        // discount'. All cash discounts are summed, rounded to two places and
                        // subtracted from the invoice discount, leaving the order-level part.
                        // Example: invoice discount 5.00 with cash discounts 1.50 and 0.50 gives
                        // Order Discount 3.00, and the 2.00 appears later as Cash Discount below
                        // SubTotal. A zero remainder writes no row here. Discount names must be
                        // non-null.
                        if (orderDiscounts.LastOrDefault() != null && orderDiscounts.LastOrDefault().Discount.ToLower() == "cash discount") {
                            foreach (OrderDiscount orderDiscount in orderDiscounts) {
                                if (orderDiscount.Discount.ToLower() == "cash discount") {
                                    cashdiscount += Convert.ToDouble(orderDiscount.Price);
                                }
                            }
                            double orderdiscountprice = 0.0;
                            orderdiscountprice = (Convert.ToDouble(invoiceDetail.Discount) - Math.Round(cashdiscount, 2));
                            if (orderdiscountprice != 0) {
                                // When the last payment record in list order is a refund, the
                                // whole invoice discount is shown as 'Discount' instead of the
                                // remainder.
                                if (listPaymentDetail != null && listPaymentDetail.LastOrDefault() != null && listPaymentDetail.LastOrDefault().TenderType.ToLower() == "refund") {
                                    mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", invoiceDetail.Discount) + "</strong></span></td></tr>");
                                } else if (orderdiscountprice != 0) {
                                    mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Order Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", orderdiscountprice) + "</strong></span></td></tr>");
                                }
                            }
                        } else {
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Order Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", discount) + "</strong></span></td></tr>");
                        }
                    } else if (listPaymentDetail != null && listPaymentDetail.LastOrDefault() != null && listPaymentDetail.LastOrDefault().TenderType.ToLower() == "refund") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", discount) + "</strong></span></td></tr>");
                    } else if (discount != 0) {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Order Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", discount) + "</strong></span></td></tr>");
                    }
                }

                // SubTotal is printed as stored on the invoice; nothing in this method recomputes
                // it from the item rows.
                mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>SubTotal</strong></span></div></td><td style='text-align:right'><span><strong>$" + string.Format("{0:0.00}", invoiceDetail.SubTotalAmount) + "</strong></span></td></tr>");

                // Cash discounts are summed again, independently of the block above, so this row
                // can appear even when the invoice discount is zero. The row is hidden when the
                // last payment record is a refund.
                double cashd = 0.0;
                if (orderDiscounts != null) {
                    foreach (OrderDiscount orderDiscount in orderDiscounts) {
                        if (orderDiscount.Discount.ToLower() == "cash discount") {
                            cashd += Convert.ToDouble(orderDiscount.Price);
                        }
                    }

                    if (cashd != 0) {
                        if (listPaymentDetail == null || listPaymentDetail.LastOrDefault() == null || listPaymentDetail.LastOrDefault().TenderType.ToLower() != "refund") {
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Cash Discount</strong></span></div></td><td style='text-align:right'><span><strong>-$" + string.Format("{0:0.00}", cashd) + "</strong></span></td></tr>");
                        }
                    }
                }

                // The tip row appears only for a positive TipAmount.
                if (invoiceDetail.TipAmount > 0) {
                    mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date' style='margin-bottom:10px;'><span><strong>Tip</strong></span></div></td><td style='text-align:right'><span><strong>$" + string.Format("{0:0.00}", invoiceDetail.TipAmount) + "</strong></span></td></tr>");
                }

                // Merges taxes across all items by name, trimmed and compared case-insensitively.
                // The first ItemTax object seen for a name goes into the list and later matches
                // add their TaxValue to it in place, so that object on the passed-in item holds
                // the summed value afterwards. Example: 'State Tax' 0.70 on one item and 'state
                // tax ' 0.35 on another give one 'State Tax' of 1.05. This runs whether or not
                // line items are shown.
                List<ItemTax> itemTaxGroups = new List<ItemTax>();
                if (!object.Equals(item, null)) {
                    foreach (Model.Items items in item) {
                        if (items.ItemTax != null) {
                            foreach (ItemTax tax in items.ItemTax) {
                                ItemTax tempvalue = itemTaxGroups.Where(x => (x.TaxName.Trim().ToLower() == tax.TaxName.Trim().ToLower())).FirstOrDefault();
                                if (tempvalue != null) {
                                    ItemTax temp = tempvalue;
                                    temp.TaxValue = temp.TaxValue + tax.TaxValue;
                                } else {
                                    itemTaxGroups.Add(tax);
                                }
                            }
                        }
                    }
                }

                // Per-tax rows appear only when CountryCode is not 'usa', compared
                // case-insensitively; CountryCode must be non-null here. The list is reordered so
                // state tax comes first, reduced state tax second and municipal tax third, with
                // other taxes after them in merge order. StartsWith keeps 'reduced state tax' from
                // matching the first check.
                if (merchantInfo.CountryCode.ToLower() != "usa") {
                    ItemTax stateTax = itemTaxGroups.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (stateTax != null) {
                        itemTaxGroups.Remove(stateTax);
                        itemTaxGroups.Insert(0, stateTax);
                    }
                    ItemTax reducedTax = itemTaxGroups.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (reducedTax != null) {
                        itemTaxGroups.Remove(reducedTax);
                        // Math.Min caps the insert index at Count so Insert stays in range; if no
                        // other tax remains, the reduced tax goes to index 0.
                        itemTaxGroups.Insert(Math.Min(1, itemTaxGroups.Count), reducedTax);
                    }
                    ItemTax municipalTax = itemTaxGroups.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (municipalTax != null) {
                        itemTaxGroups.Remove(municipalTax);
                        // Worked order: [Municipal, Other, State, Reduced] becomes [State,
                        // Municipal, Other, Reduced] after the first move and [State, Reduced,
                        // Municipal, Other] after the second; removing municipal leaves three, so
                        // it goes back at index 2. With one tax left it goes to index 1, after
                        // that tax.
                        int location = 0;
                        if (itemTaxGroups.Count == 1) {
                            location = 1;
                        } else {
                            location = Math.Min(2, itemTaxGroups.Count);
                        }

                        itemTaxGroups.Insert(location, municipalTax);
                    }

                    foreach (ItemTax tax in itemTaxGroups) {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>" + System.Net.WebUtility.HtmlEncode(tax.TaxName) + "</strong></span></div></td><td style='text-align:right'><span><strong>$" + string.Format("{0:0.00}", tax.TaxValue) + "</strong></span></td></tr>");
                    }
                }

               // Total Tax and Total come straight from the invoice for every country, so USA
               // merchants see only the combined tax line.
               mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date' style='margin-bottom:10px;'><span><strong>Total Tax</strong></span></div></td><td style='text-align:right'><span><strong>$" + string.Format("{0:0.00}", invoiceDetail.TaxAmount) + "</strong></span></td></tr>");
               mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span><strong>Total</strong></span></div></td><td style='text-align:right'><span><strong>$" + string.Format("{0:0.00}", invoiceDetail.TotalAmount) + "</strong></span></td></tr>");

                // Payment section, written only when payment records exist. The newest record by
                // CreatedDate supplies tender type and amounts, while the ActualCardType,
                // PaymentMode and CardIssuer null checks read the last record in list order.
                if (!object.Equals(listPaymentDetail, null)) {
                    List<PaymentDetail> paymentdetail = listPaymentDetail.OrderBy(x => x.CreatedDate).ToList();
                    var tendertypeemv = paymentdetail.LastOrDefault().TenderType;
                    var paymentmodeemv = "";
                    var cardIssuer = "";

                    // Label precedence: an ActualCardType gives '<type> Card Sale'; otherwise
                    // TenderType maps ach, redeem, cash, invoice and ecom to fixed labels. A
                    // refund TenderType then overrides with 'Card Refund' for emv PaymentMode or
                    // 'Refund' otherwise, and a tenderType argument of 'invoice' overrides
                    // everything with 'Invoice'.
                    if (listPaymentDetail.LastOrDefault().ActualCardType != null) {
                        paymentmodeemv = listPaymentDetail.LastOrDefault().ActualCardType + " Card Sale";
                    } else if (tendertypeemv.ToLower() == "ach") {
                        paymentmodeemv = "ACH Sale";
                    } else if (tendertypeemv.ToLower() == "redeem") {
                        paymentmodeemv = "Gift Card Sale";
                    } else if (tendertypeemv.ToLower() == "cash") {
                        paymentmodeemv = "Cash Sale";
                    } else if (tendertypeemv.ToLower() == "invoice") {
                        paymentmodeemv = "Invoice";
                    } else if (tendertypeemv.ToLower() == "ecom") {
                        paymentmodeemv = "Card Sale";
                    }

                    if (tendertypeemv.ToLower() == "refund") {
                        if (listPaymentDetail.LastOrDefault().PaymentMode.ToLower() == "emv") {
                            paymentmodeemv = "Card Refund";
                        } else {
                            paymentmodeemv = "Refund";
                        }
                    }
                    // tenderType here is the method argument, not the payment record's field, and
                    // it must be non-null.
                    if (tenderType.ToLower() == "invoice") {
                        paymentmodeemv = "Invoice";
                    }

                    // Maps the issuer code to a display name, for example 'mc' to 'MC' and 'ax' to
                    // 'Amex'; codes not listed leave cardIssuer empty, so the masked number then
                    // starts with spaces only.
                    if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                        string cardissuertype = paymentdetail.LastOrDefault().CardIssuer;
                        if (cardissuertype.ToLower() == "ax") {
                            cardIssuer = "Amex";
                        } else if (cardissuertype.ToLower() == "cash") {
                            cardIssuer = "Cash Sale";
                        } else if (cardissuertype.ToLower() == "dci") {
                            cardIssuer = "DCI";
                        } else if (cardissuertype.ToLower() == "debit") {
                            cardIssuer = "Debit";
                        } else if (cardissuertype.ToLower() == "dn") {
                            cardIssuer = "Debit Network";
                        } else if (cardissuertype.ToLower() == "jcb") {
                            cardIssuer = "JCB";
                        } else if (cardissuertype.ToLower() == "mc") {
                            cardIssuer = "MC";
                        } else if (cardissuertype.ToLower() == "none") {
                            cardIssuer = "None";
                        } else if (cardissuertype.ToLower() == "vi") {
                            cardIssuer = "VI";
                        }
                    }

                    // Closes the totals table and opens a new nested table for the tender rows.
                    mailBody.Append("</table></td></tr>");
                    mailBody.Append("<tr><td><table style='width:100%;padding-top:0px'>");

                    // The split-payment marker row comes before the tender rows.
                    if (invoiceDetail.IsSplitPayment) {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date' style='margin-bottom:5px;'><span><strong>Split Payment</strong></span></div></td><td style='text-align:right'><span></span></td></tr>");
                    }

                    // One branch per newest TenderType: emv, ecom, cash, ach, redeem, invoice,
                    // refund. Each prints the payment label with PaidAmount, or RefundAmount for
                    // refunds, then tender-specific rows; a tender type not listed writes no rows
                    // here.
                    if (tendertypeemv.ToLower() == "emv") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var cardnumber = paymentdetail.LastOrDefault().CardNumber;
                        if (!string.IsNullOrEmpty(cardnumber)) {
                            // Card numbers longer than three characters are masked to 'XXXXXXX'
                            // plus the last four characters, prefixed by the issuer name when
                            // CardIssuer is set; issuer 'vi' and a number ending 1234 show 'VI
                            // XXXXXXX1234'.
                            if (cardnumber.Length > 3) {
                                if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                    cardnumber = cardIssuer + "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                } else {
                                    cardnumber = " XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                }
                            }
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        }
                        string aid = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AID)) {
                            aid = paymentdetail.LastOrDefault().AID;
                            // AID is printed only when longer than three characters; the auth code
                            // whenever it is present.
                            if (aid.Length > 3) {
                                mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='margin-left:173px;'><span>AID#:</span><span>" + aid + "</span></div></td></tr>");
                            }
                        }
                        string authcode = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AuthCode)) {
                            authcode = paymentdetail.LastOrDefault().AuthCode;
                            mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='margin-left:170px;'><span>Auth#:</span><span>" + authcode + "</span></div></td></tr>");
                        }
                    } else if (tendertypeemv.ToLower() == "ecom") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var cardnumber = paymentdetail.LastOrDefault().CardNumber;
                        if (!string.IsNullOrEmpty(cardnumber)) {
                            if (cardnumber.Length > 3) {
                                if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                    cardnumber = cardIssuer + "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                } else {
                                    cardnumber = " XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                }
                            }
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        }
                        string aid = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AID)) {
                            aid = paymentdetail.LastOrDefault().AID;
                            if (aid.Length > 3) {
                                mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='margin-left:173px;'><span>AID#:</span><span>" + aid + "</span></div></td></tr>");
                            }
                        }

                        string authcode = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AuthCode)) {
                            authcode = paymentdetail.LastOrDefault().AuthCode;
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date' style='margin-left:120px;'><span>Auth#:</span><span>" + authcode + "</span></div></td></tr>");
                        }
                    } else if (tendertypeemv.ToLower() == "cash") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align: right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var amountTender = paymentdetail.LastOrDefault().AmountTender;
                        if (amountTender >= 0) {
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='text-align:left'><span>Amount Tendered </span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", amountTender) + "</span></td></tr>");
                        }

                        var changes = paymentdetail.LastOrDefault().AmountChanges;
                        if (changes >= 0) {
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='text-align:left'><span>Change:</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", changes) + "</span></td></tr>");
                        }
                    } else if (tendertypeemv.ToLower() == "ach") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var accnum = paymentdetail.LastOrDefault().AccNum;

                        if (!string.IsNullOrEmpty(accnum) && accnum.Length > 3) {
                            accnum = "  XXXXXXX" + accnum.Substring(accnum.Length - 4);
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + accnum + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        }
                    } else if (tendertypeemv.ToLower() == "redeem") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var Cardnumber = paymentdetail.LastOrDefault().CardNumber;
                        if (!string.IsNullOrEmpty(Cardnumber) && Cardnumber.Length > 3) {
                            if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                Cardnumber = cardIssuer + "  XXXXXXX" + Cardnumber.Substring(Cardnumber.Length - 4);
                            } else {
                                Cardnumber = "XXXXXXX" + Cardnumber.Substring(Cardnumber.Length - 4);
                            }
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + Cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        }
                    } else if (tendertypeemv.ToLower() == "invoice") {
                        mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().PaidAmount) + "</span></td></tr>");
                        var Cardnumber = paymentdetail.LastOrDefault().CardNumber;
                        if (!string.IsNullOrEmpty(Cardnumber)) {
                            if (Cardnumber.Length > 3) {
                                if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                    Cardnumber = cardIssuer + " XXXXXXX" + Cardnumber.Substring(Cardnumber.Length - 4);
                                } else {
                                    Cardnumber = "XXXXXXX" + Cardnumber.Substring(Cardnumber.Length - 4);
                                }
                            }
                            mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom: 5px;'><span>" + Cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        }

                        string aid = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AID)) {
                            aid = paymentdetail.LastOrDefault().AID;
                            if (aid.Length > 3) {
                                mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='text-align: right'><span>AID#:</span><span>" + aid + "</span></div></td></tr>");
                            }
                        }
                        string authcode = "";
                        if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AuthCode)) {
                            authcode = paymentdetail.LastOrDefault().AuthCode;
                            mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='margin-left:140px;'><span>Auth#:</span><span>" + authcode + "</span></div></td></tr>");
                        }
                    } else if (paymentdetail.LastOrDefault().TenderType.ToLower().Equals("refund")) {
                        if (paymentdetail.LastOrDefault().PaymentMode.ToLower().Equals("cash")) {
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>Cash " + paymentmodeemv + "</span></div></td><td style='text-align: right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().RefundAmount) + "</span></td></tr>");
                            var tendered = paymentdetail.LastOrDefault().AmountTender;
                            if (tendered >= 0) {
                                mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='text-align:left'><span>Amount Tendered: </span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", tendered) + "</span></td></tr>");
                            }

                            var change = paymentdetail.LastOrDefault().AmountChanges;
                            if (change >= 0) {
                                mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='text-align:left'><span>Change: </span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", change) + "</span></td></tr>");
                            }

                        } else if (paymentdetail.LastOrDefault().PaymentMode.ToLower().Equals("emv")) {
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>" + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().RefundAmount) + "</span></td></tr>");
                            var cardnumber = paymentdetail.LastOrDefault().CardNumber;
                            if (!string.IsNullOrEmpty(cardnumber)) {
                                if (cardnumber.Length > 3) {
                                    if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                        cardnumber = cardIssuer + "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                    } else {
                                        cardnumber = "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                    }
                                }
                                mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom: 5px;'><span>" + cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                            }
                            string aid = "";
                            if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AID)) {
                                aid = paymentdetail.LastOrDefault().AID;
                                if (aid.Length > 3) {
                                    mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='text-align: right'><span>AID#:</span><span>" + aid + "</span></div></td></tr>");
                                }
                            }
                            string authcode = "";
                            if (!string.IsNullOrEmpty(paymentdetail.LastOrDefault().AuthCode)) {
                                authcode = paymentdetail.LastOrDefault().AuthCode;
                                mailBody.Append("<tr><td style='width:70%;'><div class='receipt-date' style='margin-left:140px;'><span>Auth#:</span><span>" + authcode + "</span></div></td></tr>");
                            }
                        } else if (paymentdetail.LastOrDefault().PaymentMode.ToLower().Equals("redeem") || paymentdetail.LastOrDefault().PaymentMode.ToLower().Equals("giftcard")) {
                            mailBody.Append("<tr><td style='width:60%;'><div class='receipt-date'><span>GiftCard " + paymentmodeemv + "</span></div></td><td style='text-align:right'><span>$" + string.Format("{0:0.00}", paymentdetail.LastOrDefault().RefundAmount) + "</span></td></tr>");
                            var cardnumber = paymentdetail.LastOrDefault().CardNumber;
                            if (!string.IsNullOrEmpty(cardnumber) && cardnumber.Length > 3) {
                                if (listPaymentDetail.LastOrDefault().CardIssuer != null) {
                                    cardnumber = cardIssuer + "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                } else {
                                    cardnumber = "  XXXXXXX" + cardnumber.Substring(cardnumber.Length - 4);
                                }
                                mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + cardnumber + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                            }
                        }
                    }
                    mailBody.Append("</table></td></tr>");
                }

                // Terminal details table: control number, masked merchant id and terminal id; the
                // short receipt link is resolved in this part too.
                mailBody.Append("<tr><td><table style='width:100%;'>");
                if (!object.Equals(listPaymentDetail, null)) {
                    List<PaymentDetail> paymentdetail = listPaymentDetail.OrderBy(x => x.CreatedDate).ToList();
                    // Control numbers print only for merchants whose CountryCode is set and not
                    // 'usa'; Controlnumber is preferred and IVULotoID is used when it is non-zero.
                    // Without payment records a non-USA merchant gets 'Control#: 0', and
                    // CountryCode must be non-null on that path.
                    if (merchantInfo.CountryCode != null && merchantInfo.CountryCode.ToLower() != "usa") {
                        if (!string.IsNullOrEmpty(listPaymentDetail.LastOrDefault().Controlnumber)) {
                            mailBody.Append("<tr><td style='text-align:right;'>Control#:&nbsp;</td><td style='text-align:left;'>" + paymentdetail.LastOrDefault().Controlnumber + "</td></tr>");
                        } else if (listPaymentDetail.LastOrDefault().IVULotoID != 0) {
                            mailBody.Append("<tr><td style='text-align:right;'>Control#:&nbsp;</td><td style='text-align:left;'>" + paymentdetail.LastOrDefault().IVULotoID + "</td></tr>");
                        }
                    }
                } else {
                    if (merchantInfo.CountryCode.ToLower() != "usa") {
                        mailBody.Append("<tr><td style='text-align:right;'>Control#:&nbsp;0</td><td style='text-align:left;'></td></tr>");
                    }
                }

                // Merchant ID shows 'XXXXXXX' and the last four characters, so an id ending 6789
                // prints '  XXXXXXX6789'; ids of three characters or fewer are appended whole
                // after the mask.
                if (!string.IsNullOrEmpty(merchantInfo.MerchantId)) {
                    string MIDNumber = "";
                    if (merchantInfo.MerchantId.Length > 3) {
                        MIDNumber = "  XXXXXXX" + merchantInfo.MerchantId.Substring(merchantInfo.MerchantId.Length - 4);
                    } else {
                        MIDNumber = "  XXXXXXX" + merchantInfo.MerchantId;
                    }
                    mailBody.Append("<tr><td style='text-align:right;'>Merchant ID:&nbsp;</td><td style='text-align:left;'>" + MIDNumber + "</td></tr>");
                }
                mailBody.Append("<tr><td style='text-align: right;'>Terminal ID:&nbsp;</td><td style='text-align: left;'>" + merchantInfo.TerminalId + "</td></tr>");

                // The short link is resolved even when the online link row is disabled. An
                // existing ReceiptShortedUrl on the last record is reused; otherwise the
                // MobileReciptURL app setting plus base64 of the UTF-8 receipt number is
                // shortened. Without payment records the base64 invoice number computed at the
                // start is used instead.
                if (!object.Equals(listPaymentDetail, null)) {
                    if (!string.IsNullOrEmpty(listPaymentDetail.LastOrDefault().ReceiptShortedUrl)) {
                        shortUrl = listPaymentDetail.LastOrDefault().ReceiptShortedUrl;
                    } else {
                        shortedreceiptUrl = ConfigurationManager.AppSettings["MobileReciptURL"].ToString() + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(receiptnumber));
                        // Task.Run moves the async call onto the thread pool so its continuations
                        // do not need the caller's synchronization context, and Wait blocks until
                        // the short URL is returned. A failure surfaces as an AggregateException,
                        // which the catch below logs, and the markup built so far is returned.
                        var task = Task.Run(async () => { return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl); });
                        task.Wait();
                        shortUrl = task.Result.shortUrl;
                    }
                } else {
                    shortedreceiptUrl = ConfigurationManager.AppSettings["MobileReciptURL"].ToString() + qrcodeUrl;
                    var task = Task.Run(async () => { return await GenericHandler.GetRebrandlyUrlAsync(shortedreceiptUrl); });
                    task.Wait();
                    shortUrl = task.Result.shortUrl;
                }

                mailBody.Append("</table></td></tr>");
                mailBody.Append("<tr><td align='center'><table style='width:100%; text-align:center;padding-bottom:0px;'>");
                mailBody.Append("<tr><td style='text-align: center;padding-left: 30px;padding-right:40px'></td></tr>");

                // Optional footer text row, then the 'Online:' label and the short link when
                // IsOnlineReceiptUrlEnable is set; both link branches write the same row and close
                // the content table.
                if (!string.IsNullOrEmpty(merchantInfo.RcCustomerFooterText)) {
                    mailBody.Append("<tr><th style='padding:0;box-sizing:border-box;font-weight:normal;text-align:left'>" + merchantInfo.RcCustomerFooterText + "</th></tr>");
                }
                if (merchantInfo.IsOnlineReceiptUrlEnable) {

                    mailBody.Append("<tr><td style='width:100%; text-align:center;'colspan='2'>Online:</td></tr>");
                    if (!object.Equals(listPaymentDetail, null)) {
                        mailBody.Append("<tr><td style='width:100%; text-align:center;'colspan='2'><a href=" + shortUrl + ">" + shortUrl + "</a></td></tr></table></td></tr>");
                    } else {
                        mailBody.Append("<tr><td style='width:100%; text-align: center;' colspan='2'><a href=" + shortUrl + ">" + shortUrl + "</a></td></tr></table></td></tr>");
                    }
                }
                mailBody.Append("</tbody>");

                // The QR payload joins invoice number, tenderType argument, receipt number and
                // merchant id with '%0A', the URL-encoded line feed, so the decoded text has four
                // lines. The values are appended as they are.
                qrcodedata = invoiceDetail.InvoiceNumber;
                qrcodedata = qrcodedata + "%0A"+tenderType;
                qrcodedata = qrcodedata + "%0A"+receiptnumber;
                qrcodedata = qrcodedata + "%0A"+merchantInfo.MerchantId;

                // The payload goes into the query string of the public QR image service; '&amp;'
                // is the HTML-escaped ampersand that adds the size parameter inside the attribute.
                // The image is added only when IsQrCodeEnable is set.
                var qrcodeImage = "https://api.qrserver.com/v1/create-qr-code/?data=" + qrcodedata + "&amp;size=50x50";
                mailBody.Append("<tfoot>");
                mailBody.Append("<tr><td style='text-align: center;width:100%; padding-top:20px;'>");
                if (merchantInfo.IsQrCodeEnable) {
                    mailBody.Append("<img src=" + qrcodeImage + " alt='qr code' width='100' style='max-width:100%;'></td></tr>");
                }
                // Receipt number and Order# are always printed in the footer, empty when
                // unavailable.
                mailBody.Append("<tr><td style='width:10%;margin-bottom: 2px;text-align: center;'><span> &nbsp;" + receiptnumber + "</span></td></tr>");
                mailBody.Append("<tr><td style='width:10%;margin-bottom: 5px;text-align: center;'><span>Order#: &nbsp;" + invoiceno + "</span>");

                // The signature image appears only when ImagePath is set and the last payment
                // record's tender type is emv; without payment records pspaymnettype is empty, so
                // it never shows.
                if (!string.IsNullOrEmpty(invoiceDetail.ImagePath) && pspaymnettype.ToLower().Equals("emv")) {
                    mailBody.Append("<tr><td style='text-align: center;width:100%;hight:50%; padding-top:10px;'>");
                    mailBody.Append("<img src=" + invoiceDetail.ImagePath + " alt='signautre image' width='100' style='max-width:100%;'></td></tr>");
                }

                // Customer block, which needs customerinfo when enabled. The name rows need a
                // FirstName and show FirstName and LastName joined without a separator,
                // HTML-encoded; address, phone and email rows each appear only when their value is
                // present.
                if (merchantInfo.IsCustomerInformationEnable) {
                    string name = "";
                    name = customerinfo.FirstName + customerinfo.LastName;
                    if (!string.IsNullOrEmpty(customerinfo.FirstName)) {
                        mailBody.Append("<tr><td><table style='width:100%;'><tr><td style='width:60%;'><div class='receipt-date' style='margin-bottom:5px;'><span><strong>Customer Info</strong></span></div></td></tr>");
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>Name:</span></div></td></tr>");
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + System.Net.WebUtility.HtmlEncode(name) + "</span></div></td><td style='text-align:right'><span></span></td></tr>");

                    }
                    if (!string.IsNullOrEmpty(customerinfo.Address)) {
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>Address:</span></div></td></tr>");
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + System.Net.WebUtility.HtmlEncode(customerinfo.Address) + "</span></div></td><td style='text-align:right'><span></span></td></tr>");
                    }
                    if (!string.IsNullOrEmpty(customerinfo.MobileNumber)) {
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>Phone:</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        mailBody.Append("<tr><td style='width:30%;margin-bottom:0px;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + System.Net.WebUtility.HtmlEncode(customerinfo.MobileNumber) + "</span></div></td><td style='text-align:right'><span></span></td></tr>");

                    }
                    if (!string.IsNullOrEmpty(customerinfo.EmailId)) {
                        mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>Email:</span></div></td><td style='text-align:right'><span></span></td></tr>");
                        mailBody.Append("<tr><td style='width:30%;'><div class='receipt-date' style='margin-bottom:5px;'><span>" + System.Net.WebUtility.HtmlEncode(customerinfo.EmailId) + "</span></div></td><td style='text-align:right'><span></span></td></tr> </table></td></tr>");
                    }
                }

                mailBody.Append("</tfoot>");

                mailBody.Append("</table>");
                mailBody.Append("</body>");
                mailBody.Append("</html>");
            } catch (Exception ex) {
                // Errors anywhere in the build are logged and not rethrown; the caller receives
                // the markup appended before the failure.
                ErrorLogging.LogError(ex);
            }

            return mailBody.ToString();
        }
    }
}
