/*
 * Builds the HTML body of a paid-invoice receipt. It reads a template file whose path comes from
 * app settings, then swaps bracketed placeholders for invoice, customer, merchant, item, discount
 * and tax data. All the work happens on one string: each Replace result is assigned back to
 * readFile, so every later step sees the text the earlier steps produced. Customer and merchant
 * text is HTML-encoded before insertion, and amounts mostly use two-decimal formatting. The
 * merchant's country code picks the icon, footer text, accent colour and whether tax rows appear,
 * and the Spanish flag picks the invoice labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Net;
using MobileApp.Model;


namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Returns the filled template as a string and writes nothing. The body reads
        /// listPaymentDetail's last element, itemlist in the item loop, merchantInfo.CountryCode
        /// and invoiceDetail.PaymentMode without guards, so all of these must be non-null when it
        /// runs. listPaymentDetail must also hold at least one entry. cashDiscount defaults to -1,
        /// which the cash-discount section treats as "no cash discount".
        /// </summary>
        private string InvoicePaidCopy(InvoiceDetails invoiceDetail, List<Items> itemlist, MerchantInfo merchantInfo, TransactionResponseModel transactionResponseModel = null, List<PaymentDetail> listPaymentDetail = null, MobileOrderDiscount mobileOrderDiscount = null, decimal cashDiscount = -1)
        {
            // Three app-setting keys give the template path and the two icon image values; the
            // country-code branches further down pick one of the two icons.
            string MailerpagePaidPath = ConfigurationManager.AppSettings["MailerpagePaidPath"];
            string IconImage = ConfigurationManager.AppSettings["QuadeLioIconImage"];
            string DratetraIconImage = ConfigurationManager.AppSettings["DratetraIconImage"];
            // The whole template is read at once into readFile, and the reader is closed at the
            // Close call below once the text is in memory.
            StreamReader reader = new StreamReader(MailerpagePaidPath);

            string readFile = reader.ReadToEnd();
            string strTr = "";
            string strTip = "";
            string strAdditional = "";
            string strItemRow = "";
            string strFinalString = "";
            string strAddReceipientRow = "";
            string strBtm = "";
            string strmobile = "";
            string myInvoice = string.Empty;
            string QuadeLio;
            string TelriLin;

            reader.Close();
            // String.Replace swaps every occurrence, so a placeholder that appears several times
            // in the template is filled everywhere at once.
            readFile = readFile.Replace("[MerchantName]", WebUtility.HtmlEncode(Convert.ToString(merchantInfo.MerchantName)));
            // myInvoice holds the localized invoice label that is later inserted into
            // [InvoiceData].
            if (invoiceDetail.IsSpanishLanguage)
            {
                myInvoice = "Factura #";
            }
            else
            {
                myInvoice = "Invoice #";
            }
            // The {0:0.00} format always gives two decimals with no currency symbol, so 12.5
            // becomes "12.50".
            readFile = readFile.Replace("[Amount]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.PaidAmount)));
            // The paid date comes from the most recent payment entry, the last in the list, and
            // uses the MMMM dd, yyyy pattern, so the month name follows the current culture.
            // &nbsp; keeps "Paid On" on one line.
            readFile = readFile.Replace("[Date]", "Paid&nbsp;On " + string.Format("{0:MMMM dd, yyyy}", Convert.ToDateTime(listPaymentDetail.LastOrDefault().CreatedDate)));
            readFile = readFile.Replace("[InvoiceTitle]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.InvoiceTitle)));
            // A company name is treated as missing when it is null or is the literal text "null"
            // in any case; the placeholder is then removed rather than showing that word.
            if (invoiceDetail.CompanyName != null && invoiceDetail.CompanyName.ToLower() != "null")
            {
                readFile = readFile.Replace("[CompanyName]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CompanyName)));
            }
            else
            {
                readFile = readFile.Replace("[CompanyName]", "");
            }
            readFile = readFile.Replace("[InvoiceNumber]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.InvoiceNumber)));
            // The [BillDate] placeholder is filled from DueDate, not from the issue date.
            readFile = readFile.Replace("[BillDate]", string.Format("{0:MMMM dd, yyyy}", Convert.ToDateTime(invoiceDetail.DueDate)));

            // Both name parts must be non-null for the full name to appear; if either is null the
            // placeholder becomes empty. Unlike the email and phone checks, the literal text
            // "null" is not screened here.
            if (invoiceDetail.CustomerFirstName != null && invoiceDetail.CustomerLastName != null)
            {
                readFile = readFile.Replace("[CumtomerName]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerFirstName + " " + invoiceDetail.CustomerLastName)));
            }
            else
            {
                readFile = readFile.Replace("[CumtomerName]", "");
            }
            // Email and mobile number follow the same rule as the company name: null or the text
            // "null" clears the placeholder, and any other value is HTML-encoded.
            if (invoiceDetail.CustomerEmailId != null && invoiceDetail.CustomerEmailId.ToLower() != "null")
            {
                readFile = readFile.Replace("[CustomerEmail]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerEmailId)));
            }
            else
            {
                readFile = readFile.Replace("[CustomerEmail]", "");
            }
            if (invoiceDetail.CustomerMobileNumber != null && invoiceDetail.CustomerMobileNumber.ToLower() != "null")
            {
                readFile = readFile.Replace("[CustomerMobileNumber]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerMobileNumber)));
            }
            else
            {
                readFile = readFile.Replace("[CustomerMobileNumber]", "");
            }


            // [CustomerEmailLink] receives the same encoded address as [CustomerEmail], so the
            // template can use it both as visible text and inside a link.
            if (invoiceDetail.CustomerEmailId != null && invoiceDetail.CustomerEmailId.ToLower() != "null")
            {
                readFile = readFile.Replace("[CustomerEmailLink]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerEmailId)));
            }
            else
            {
                readFile = readFile.Replace("[CustomerEmailLink]", "");
            }
            if (invoiceDetail.CustomerEmailId != null && invoiceDetail.CustomerEmailId.ToLower() != "null")
            {
                readFile = readFile.Replace("[CustomerEmail]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerEmailId)));
            }
            else
            {
                readFile = readFile.Replace("[CustomerEmail]", "");
            }
            readFile = readFile.Replace("[InvoiceMessage]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.InvoiceMessage)));
            if (invoiceDetail.CustomerMobileNumber != null && invoiceDetail.CustomerMobileNumber.ToLower() != "null")
            {
                readFile = readFile.Replace("[CustomerMobileNumber]", WebUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerMobileNumber)));
            }
            else
            {
                readFile = readFile.Replace("[CustomerMobileNumber]", "");
            }
            // Both language branches insert the label chosen earlier into [InvoiceData]. The
            // number goes through HtmlEncode directly, without Convert.ToString.
            if (invoiceDetail.IsSpanishLanguage)
            {
                readFile = readFile.Replace("[InvoiceData]", myInvoice); //Factura #
                readFile = readFile.Replace("[InvoiceNumber]", WebUtility.HtmlEncode(invoiceDetail.InvoiceNumber));
            }
            else
            {
                readFile = readFile.Replace("[InvoiceData]", myInvoice); //Invoice #
                readFile = readFile.Replace("[InvoiceNumber]", WebUtility.HtmlEncode(invoiceDetail.InvoiceNumber));
            }
            // This total uses Convert.ToString without a format, so it shows the decimal's own
            // scale, for example "25.5" or "25.500", not a fixed two decimals.
            readFile = readFile.Replace("[BilingToAmount]", Convert.ToString(invoiceDetail.TotalAmount));
            // The tip row is added only when tipping is allowed and the tip is strictly positive.
            // A zero or negative tip removes the placeholder entirely.
            if (invoiceDetail.AllowTip == true && invoiceDetail.TipAmount > 0)
            {
                strTip = "<tr><td width = '450' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'> Tip Amount </b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + Convert.ToString(string.Format("{0:0.00}", invoiceDetail.TipAmount)) + "</b></td></tr>";
                readFile = readFile.Replace("[TipAmount]", strTip);
            }
            else
            {
                readFile = readFile.Replace("[TipAmount]", "");
            }

            readFile = readFile.Replace("[TotalPaid]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.PaidAmount)));
            readFile = readFile.Replace("[MerchantAddress]", WebUtility.HtmlEncode(Convert.ToString(merchantInfo.Address)));
            readFile = readFile.Replace("[Merchantmail]", WebUtility.HtmlEncode(Convert.ToString(merchantInfo.EmailId)));
            readFile = readFile.Replace("[MerchantMobileNumber]", WebUtility.HtmlEncode(Convert.ToString(merchantInfo.PhoneNumber)));
            // The footer year is taken by turning IssueDate into text and parsing it back with
            // DateTime.Parse, so the round trip depends on the current culture. The comparison is
            // case-insensitive, so "USA" and "usa" both take the first branch.
            if (merchantInfo.CountryCode.ToLower() == "usa")
            {
                QuadeLio = "@ " + DateTime.Parse(invoiceDetail.IssueDate.ToString()).Year + " QuadeLio";
                readFile = readFile.Replace("[MerchantAddressButton]", QuadeLio);
            }
            else
            {
                TelriLin = "@" + DateTime.Parse(invoiceDetail.IssueDate.ToString()).Year + " Belviria";
                readFile = readFile.Replace("[MerchantAddressButton]", TelriLin);
            }

            // Merchants with country code "usa" get the first configured icon image, and all other
            // merchants get the second.
            if (merchantInfo.CountryCode.ToLower() == "usa")
            {
                readFile = readFile.Replace("[MerchantIconImage]", Convert.ToString(IconImage));
            }
            else
            {
                readFile = readFile.Replace("[MerchantIconImage]", Convert.ToString(DratetraIconImage));
            }
            // The logo placeholder gets the merchant's logo path when one is set and is cleared
            // otherwise. Separately, for "usa" merchants every occurrence of the hex colour
            // #f6a628 in the template is replaced by #50be4d, with or without a logo.
            if (!string.IsNullOrEmpty(merchantInfo.LogoImagePath))
            {
                if (merchantInfo.CountryCode.ToLower() == "usa")
                {
                    readFile = readFile.Replace("[MerchantLogo]", Convert.ToString(merchantInfo.LogoImagePath));
                    readFile = readFile.Replace("#f6a628", "#50be4d");
                }
                else
                {
                    readFile = readFile.Replace("[MerchantLogo]", Convert.ToString(merchantInfo.LogoImagePath));
                }
            }
            else if (merchantInfo.CountryCode.ToLower() == "usa")
            {
                readFile = readFile.Replace("[MerchantLogo]", "");
                readFile = readFile.Replace("#f6a628", "#50be4d");
            }
            else
            {
                readFile = readFile.Replace("[MerchantLogo]", "");
            }
            // &nbsp; keeps the two words of the invoice-type heading on one line.
            if (invoiceDetail.IsSpanishLanguage)
            {
                readFile = readFile.Replace("[InvoiceType]", "Factura&nbsp;Pagada");
            }
            else
            {
                readFile = readFile.Replace("[InvoiceType]", "Invoice&nbsp;Paid");
            }
            // The recipient list is a comma-separated string. Each entry containing '@' is treated
            // as an email and goes into strBtm. Every other entry is treated as a mobile number
            // and goes into strmobile. Each entry is HTML-encoded and followed by a line break.
            // Entries are not trimmed, so a space after a comma stays part of the next entry.
            if (!string.IsNullOrEmpty(invoiceDetail.AdditionalRecipients))
            {
                strAdditional = "<tr><td align = 'left'><table width = '100%' style = 'text-align:left' cellpadding = '0' cellspacing = '0'><tbody><tr><td width = '100%' style = 'text-align: left; font-size: 14px; line-height: 22px; color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600;padding: 24px 0 0px' class='h3 left' align='left'><b>Additional Recipients</b></td></tr></tbody></table></td></tr>";
                readFile = readFile.Replace("[AdditionalReceipt]", strAdditional);
                // With two entries, one holding '@' and one not, strBtm gets the first line and
                // strmobile gets the second.
                string[] arrayAdditionalRecipients = invoiceDetail.AdditionalRecipients.Split(Convert.ToChar(","));
                for (int i = 0; i < arrayAdditionalRecipients.Length; i++)
                {
                    if (arrayAdditionalRecipients[i].Contains('@'))
                    {
                        strBtm = strBtm + WebUtility.HtmlEncode(arrayAdditionalRecipients[i]) + Environment.NewLine + "<br/>";
                    }
                    else
                    {
                        strmobile = strmobile + WebUtility.HtmlEncode(arrayAdditionalRecipients[i]) + Environment.NewLine + "<br/>";
                    }
                }
                // All email entries share one mailto anchor. The href lists those email entries
                // joined by commas.
                strAddReceipientRow = strAddReceipientRow + "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal' class='p left ' align='left'><a href = 'mailto:" + WebUtility.HtmlEncode(string.Join(",", arrayAdditionalRecipients.Where(r => r.Contains('@')))) + "' id='p-2' style='text-decoration: none;color: #2996cc'>" + strBtm + "</a></td></tr>";
                // The email row is always emitted when the recipient list is non-empty, even when
                // no entry contains '@'; the anchor then has an empty mailto target and no text.
                readFile = readFile.Replace("[AdditionalReceiptData]", strAddReceipientRow);
                // strmobile starts as an empty string and is only appended to, so this branch runs
                // and the mobile row is emitted whenever there are additional recipients.
                if (strmobile != null)
                {
                    strFinalString = strFinalString + "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal' class='p left ' align='left'>" + strmobile + "</td></tr>";
                    readFile = readFile.Replace("[AdditionalMobileData]", strFinalString);
                }
                else
                {
                    readFile = readFile.Replace("[AdditionalMobileData]", "");
                }
            }
            else
            {
                readFile = readFile.Replace("[AdditionalReceipt]", "");
                readFile = readFile.Replace("[AdditionalReceiptData]", "");
                readFile = readFile.Replace("[AdditionalMobileData]", "");
            }
            // Each item yields one main row, then one row per modifier, then one row per checked
            // item discount, all appended to strItemRow in that order.
            foreach (var itemRow in itemlist)
            {
                // Only the first line of the item name is shown: the name is cut at the first
                // newline and then encoded. A null name becomes an empty string here, and the
                // empty-name branch below prints "Item" instead.
                var itemNameSplit = WebUtility.HtmlEncode((itemRow.ItemName ?? "").Split(Convert.ToChar("\n")).FirstOrDefault());
                double modAmtTotal = 0;
                // Amount appears to include the modifier prices, so the modifiers' price×quantity
                // is taken out to get the base price. Example: Amount 12.00 with one modifier at
                // 1.50 × 2 gives modAmtTotal 3.00, baseAmt 9.00, and with item Quantity 2 the row
                // shows 18.00.
                if (!object.Equals(itemRow.Modifiers, null))
                {
                    foreach (var row in itemRow.Modifiers)
                    {
                        modAmtTotal += Convert.ToDouble(row.Price * row.Quantity);
                    }
                }
                double baseAmt = Convert.ToDouble(itemRow.Amount) - modAmtTotal;
                var itemTotal = baseAmt * itemRow.Quantity;
                if (!string.IsNullOrEmpty(itemRow.ItemName))
                {
                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + itemRow.Quantity + " " + itemNameSplit + "</b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + string.Format("{0:0.00}", itemTotal) + "</b></td></tr>";
                }
                else
                {
                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + itemRow.Quantity + " Item </b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + string.Format("{0:0.00}", itemTotal) + "</b></td></tr>";
                }
                // Each modifier row shows its price × its quantity × the item quantity. In the
                // example above that is 1.50 × 2 × 2 = 6.00, so the base row and the modifier rows
                // together add up to Amount × Quantity.
                if (!object.Equals(itemRow.Modifiers, null))
                {
                    foreach (var modItem in itemRow.Modifiers)
                    {
                        strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color:#FA8072;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style = 'padding-right: 20px ><b style='color: #FA8072;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + modItem.Quantity + " " + WebUtility.HtmlEncode(Convert.ToString(modItem.Modifier)) + "</b></ div ></ td ><td width='70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p align=right valign='top'>" + string.Format("{0:0.00}", (modItem.Price * modItem.Quantity) * itemRow.Quantity) + "</td></tr>";
                    }
                }
                // Only discounts with IsCheck set are shown. DollarOrPercent true is the dollar
                // layout and false is the percent layout, which appends " %" to the amount in
                // parentheses. Every row shows Price as the dollar figure on the right.
                if (!object.Equals(itemRow.ItemDiscounts, null))
                {
                    foreach (var discounItem in itemRow.ItemDiscounts)
                    {
                        if (discounItem.IsCheck)
                        {
                            // In the dollar layout a non-null Amount shows just the discount name,
                            // while a null Amount shows the name followed by the encoded Amount in
                            // parentheses.
                            if (discounItem.DollarOrPercent)
                            {
                                if (!object.Equals(discounItem.Amount, null))
                                {
                                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Discount)) + "</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + string.Format("{0:0.00}", discounItem.Price) + "</td></tr>";
                                }
                                else
                                {
                                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Discount)) + " (" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Amount)) + ")</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + string.Format("{0:0.00}", discounItem.Price) + "</td></tr>";
                                }
                            }
                            else
                            {
                                // In the percent layout a non-null Amount is shown as "(Amount %)"
                                // after the name, and a null Amount shows the name alone.
                                if (!object.Equals(discounItem.Amount, null))
                                {
                                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Discount)) + " (" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Amount)) + " %)</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + string.Format("{0:0.00}", discounItem.Price) + "</td></tr>";
                                }
                                else
                                {
                                    strItemRow = strItemRow + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + WebUtility.HtmlEncode(Convert.ToString(discounItem.Discount)) + "</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + string.Format("{0:0.00}", discounItem.Price) + "</td></tr>";
                                }
                            }
                        }
                    }
                }
            }
            // All item, modifier and discount rows go into the template at once, after the loop
            // has finished.
            readFile = readFile.Replace("[Item]", strItemRow);
            string discountRow = "";
            // The order-discount row appears only for a non-zero Discount; zero clears the
            // placeholder.
            if (invoiceDetail.Discount != 0 && invoiceDetail.Discount != null)
            {
                discountRow = "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'> Order Discount </b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + Convert.ToString(string.Format("{0:0.00}", invoiceDetail.Discount)) + "</b></td></tr>";
                readFile = readFile.Replace("[Discount]", discountRow);
            }
            else
            {
                readFile = readFile.Replace("[Discount]", "");
            }
            readFile = readFile.Replace("[SubTotal]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.SubTotalAmount)));
            readFile = readFile.Replace("[TotalTax]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.TaxAmount)));
            string cashRow = "";
            // A cash-discount row needs three things: payment mode "ach" in any case, a
            // cashDiscount other than the -1 default, and a non-null mobileOrderDiscount. The row
            // shows mobileOrderDiscount's amount as a percentage and its Price with a minus sign.
            // The cashDiscount value itself only acts as this switch.
            if (invoiceDetail.PaymentMode.ToLower() == "ach")
            {

                if (cashDiscount != -1)
                {
                    if (mobileOrderDiscount != null)
                    {
                        cashRow = "<tr style='vertical - align: top'><td width = '450' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>(" + mobileOrderDiscount.amount + "%)Cash Discount</b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>-$" + Convert.ToString(string.Format("{0:0.00}", mobileOrderDiscount.Price)) + "</b></td></tr>";
                        readFile = readFile.Replace("[CashDiscount]", cashRow);
                    }
                    else
                    {
                        readFile = readFile.Replace("[CashDiscount]", "");
                    }
                }
                else
                {
                    readFile = readFile.Replace("[CashDiscount]", "");
                }
            }
            else
            {
                readFile = readFile.Replace("[CashDiscount]", "");
            }
            // Checked item taxes are merged by name, ignoring case and surrounding spaces, so each
            // tax appears once. The first ItemTax seen for a name is stored itself, and later
            // matches add their TaxValue to it. Because ItemTax is a reference type, that sum is
            // written into the object from the first item in itemlist. Example: "State Tax" 0.80
            // on one item and "state tax " 0.40 on another give one row of 1.20.
            List<ItemTax> taxlist = new List<ItemTax>();
            if (!object.Equals(itemlist, null))
            {
                foreach (var itemRow in itemlist)
                {
                    if (itemRow.ItemTax != null)
                    {
                        foreach (var tax in itemRow.ItemTax)
                        {
                            if (tax.IsCheck)
                            {
                                var checkTaxExit = taxlist.Where(x => x.TaxName.Trim().ToLower() == tax.TaxName.Trim().ToLower()).FirstOrDefault() as ItemTax;
                                if (checkTaxExit != null)
                                {
                                    var item = checkTaxExit as ItemTax;
                                    item.TaxValue = item.TaxValue + tax.TaxValue;
                                }
                                else
                                {
                                    taxlist.Add(tax);
                                }
                            }
                        }
                    }
                }
            }
            // Tax rows are built only for merchants outside "usa". For "usa" merchants strTr stays
            // empty and [tr] is cleared.
            if (merchantInfo.CountryCode.ToLower() != "usa")
            {
                // Taxes are reordered so that State Tax comes first, then Reduced State Tax, then
                // Municipal Tax, then the rest in their original order. Each match uses StartsWith
                // on the lower-cased name, so "reduced state tax" does not match the state-tax
                // lookup.
                var stax = taxlist.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                if (stax != null)
                {
                    taxlist.Remove(stax);
                    taxlist.Insert(0, stax);
                }
                var rstax = taxlist.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                if (rstax != null)
                {
                    taxlist.Remove(rstax);
                    // Math.Min keeps the index inside the list. If Reduced State Tax is the only
                    // tax, the list is empty after removal and it is inserted at 0.
                    taxlist.Insert(Math.Min(1, taxlist.Count), rstax);
                }
                var mtax = taxlist.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                if (mtax != null)
                {
                    // After removal the target is slot 1 when one tax remains and slot 2
                    // otherwise, capped by Count. Example: [Municipal, Other, State, Reduced]
                    // becomes [State, Municipal, Other, Reduced], then [State, Reduced, Municipal,
                    // Other]. Removing Municipal leaves three entries, so it goes back in at index
                    // 2.
                    taxlist.Remove(mtax);
                    var index = 0;
                    if (taxlist.Count == 1)
                    {
                        index = 1;
                    }
                    else
                    {
                        index = 2;
                    }
                    taxlist.Insert(Math.Min(index, taxlist.Count), mtax);
                }
                // Each tax row shows the encoded tax name and the summed value with two decimals.
                foreach (var taxRow in taxlist)
                {

                    strTr = strTr + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + WebUtility.HtmlEncode(taxRow.TaxName) + "</div></td><td width='70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p align=right valign='top'>$" + string.Format("{0:0.00}", taxRow.TaxValue) + "</td></tr>";
                }
            }
            // As with [BilingToAmount], the paid amount is inserted unformatted here, unlike the
            // two-decimal [Amount] and [TotalPaid] values.
            readFile = readFile.Replace("[BilingAmount]", Convert.ToString(invoiceDetail.PaidAmount));
            readFile = readFile.Replace("[tr]", strTr);
            return readFile;
        }
    }
}
