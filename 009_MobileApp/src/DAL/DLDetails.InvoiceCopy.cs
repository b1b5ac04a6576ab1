/*
 * Turns one invoice into the HTML body of an e-mail by reading a template file and replacing its
 * bracketed placeholders one after another. InvoiceCopy fills merchant, customer and amount fields
 * first. It then picks title and type labels from the language flag, the cancel state, the
 * recurring flag, the parent invoice number and the CreateInvoiceFrom value. Next it writes
 * schedule text from CheckInvoiceRecuringData or the RecurringSchedule table. Item, modifier,
 * discount, tax and attachment rows are built last. The only state shared across steps is the html
 * string. Each Replace consumes its placeholder, so the order of the steps decides which label
 * appears. The method also relies on AddOrdinal and CheckInvoiceRecuringData from the same partial
 * class.
 */
using MobileApp.DataContract;
using MobileApp.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Configuration;
using ZendeskApp;
using System.Data.Entity;
using System.Web;
using System.IO;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        #region Use to Get Email Invoice Copy
        /// <summary>
        /// Builds the invoice e-mail body by reading the template at the MailerpagePath setting and
        /// replacing its bracketed placeholders. String.Replace swaps every occurrence of a
        /// placeholder, so once a placeholder has been filled, later Replace calls for it do
        /// nothing. The first branch that fills [InvoiceTitle] or [InvoiceType] decides the text,
        /// which makes the order of the blocks below significant. merchantInfo.CountryCode,
        /// invoiceDetail.PaymentStatus and every item's ItemName must be non-null, because ToLower
        /// or Split is called on them.
        /// </summary>
        private string InvoiceCopy(InvoiceDetails invoiceDetail, List<Model.Items> items, MerchantInfo merchantInfo, List<OrderDiscount> orderDiscounts = null, List<InvoiceDetailAttachments> invoiceDetailAttachments = null, string InvoiceUrl = null, string InvoiceAttachUrl = null, string logoImagePath = null, string InvoiceType = null, string AppName = "", string ReminderMessageData = "")
        {
            // The context created here is not bound to a variable. The using block only disposes
            // it at the end, including when an exception leaves the method early.
            using (new MobileApp_Entities())
            {
                // AppSettings returns null for a missing key, and Convert.ToString keeps that
                // null. A missing MailerpagePath therefore reaches the StreamReader constructor as
                // null, which throws before any placeholder is filled, and a path to a missing
                // file also throws there.
                string fullFilePath = Convert.ToString(ConfigurationManager.AppSettings["MailerpagePath"]);
                // Both icon settings are read up front but only used when [MerchantIconImage] is
                // filled. If a setting is missing, its value is null, and Replace with a null new
                // value removes the placeholder instead of inserting text.
                var QuadeLioIconImage = Convert.ToString(ConfigurationManager.AppSettings["QuadeLioIconImage"]);
                var DratetraIconImage = Convert.ToString(ConfigurationManager.AppSettings["DratetraIconImage"]);
                // The template is read from disk on every call, so edits to the file apply to the
                // next e-mail without a restart.
                StreamReader sr = new StreamReader(fullFilePath);
                // From here on the template is a single string. Every step returns a new string
                // from Replace and assigns it back, so a step that dropped the assignment would
                // silently lose its changes.
                string html = sr.ReadToEnd();

                // These buffers collect HTML fragments before they are inserted. ltradd gathers
                // item, modifier and discount rows; ltradd1 gathers tax rows; ltradd2 holds the
                // overdue row; ltradd3 holds the footer text; ltradd6 holds the extra-recipient
                // heading.
                string ltradd = "";
                string ltradd1 = "";
                string ltradd2 = "";
                string ltradd3 = "";
                string ltradd6 = "";
                // emailaddress collects recipient entries that contain '@', and emailaddress2
                // collects all other entries. Both start empty and are only appended to, which
                // later decisions rely on.
                string emailaddress = string.Empty;
                string PayInvoiceText = string.Empty;
                // ltrm becomes the pay button row and ltradd7 the bill-to heading row. Both are
                // built only once per call.
                string ltrm = "";
                string ltradd7 = "";
                // The four language-dependent labels are chosen once below and reused.
                // InvoiceTitle fills [InvoiceData], PayInvoiceTitle becomes the pay button text,
                // and BillTo and AdditionalReceipt head their sections.
                string InvoiceTitle = string.Empty;
                string PayInvoiceTitle = string.Empty;
                string BillTo = string.Empty;
                string AdditionalReceipt = string.Empty;
                string emailaddressm = string.Empty;
                string emailaddress2 = string.Empty;
                string emailaddress4 = string.Empty;
                // The reader is closed before any replacement. An exception while reading would
                // skip this Close.
                sr.Close();
                // The merchant name is filled before any branching because it does not depend on
                // the invoice state. HtmlEncode makes characters such as '<' or '&' in the name
                // show as text instead of markup.
                html = html.Replace("[MerchantName]", HttpUtility.HtmlEncode(Convert.ToString(merchantInfo.MerchantName)));
                // Only two languages exist: Spanish when the flag is set and English otherwise.
                // Every later language check reads the same flag, so the labels stay consistent
                // within one e-mail.
                if (invoiceDetail.IsSpanishLanguage)
                {
                    InvoiceTitle = "Factura #";
                    PayInvoiceTitle = "Factura de pago";
                    BillTo = "Cobrar a";
                    AdditionalReceipt = "Destinatarias adicionales";
                }
                else
                {
                    InvoiceTitle = "Invoice #";
                    PayInvoiceTitle = "Pay Invoice";
                    BillTo = "Bill To";
                    AdditionalReceipt = "Additional Receipt";
                }
                // For a canceled invoice the template must contain the literal "$[Amount]": the
                // dollar sign is replaced together with the placeholder and written back inside
                // the strike-through. Any other "[Amount]" occurrence is then left unfilled.
                if (InvoiceType == "Invoice Canceled")
                {
                    // The text is wrapped in <s> so mail clients show it struck through. For
                    // example, a TotalAmount of 40 gives "<s> $40.00</s>", with the dollar sign
                    // taken from the template's "$[Amount]" and written back inside the tag.
                    var newValue3 = "<s> $" + Convert.ToString(string.Format("{0:0.00}", invoiceDetail.TotalAmount)) + "</s>";
                    html = html.Replace("$[Amount]", newValue3);
                }
                else
                {
                    // Amounts are written with two decimals, so a TotalAmount of 12.5 appears as
                    // "12.50".
                    html = html.Replace("[Amount]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.TotalAmount)));
                }
                // A "due" status (compared case-insensitively) clears [Date]. Any other status
                // shows an "Overdue Since" line built from DueDate.
                if (invoiceDetail.PaymentStatus.ToLower() == "due")
                {
                    html = html.Replace("[Date]", ltradd2);
                }
                else
                {
                    // The red centered row prints the due date with the full month name, a
                    // two-digit day and a four-digit year in the current culture. The "Overdue
                    // Since" wording is fixed English and does not follow the language flag.
                    ltradd2 = "<tr><td width = ''style = 'color:#e52817;font-size: 16px;line-height: 24px;text-align: center;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;padding: 8px 0 0px' class='p center'align='center'>" + "Overdue Since " + String.Format("{0:MMMM dd, yyyy}", Convert.ToDateTime(invoiceDetail.DueDate)) + "</td></tr>";
                    html = html.Replace("[Date]", ltradd2);
                }
                // ltradd7 is empty at this point, so the appended string is exactly one heading
                // row. The BillTo label inside it follows the language chosen above.
                ltradd7 = ltradd7 + "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #000;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600;padding: 24px 0 0px' class='h3 left ' align='left'>" + BillTo + "</td></tr>";
                html = html.Replace("[BillTo]", ltradd7);
                // This is the first branch that can fill [InvoiceTitle], so for a recurring
                // invoice its text wins over every later title branch.
                if (invoiceDetail.IsRecurringPayment == true)
                {
                    // In this branch a canceled recurring invoice gets the canceled title, and any
                    // other recurring invoice gets the recurring title. Every path replaces
                    // [InvoiceTitle], so no later branch can change the title for a recurring
                    // invoice.
                    if (invoiceDetail.IsInvoiceCanceled == true)
                    {
                        if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceTitle]", "Nueva&nbsp;Cancelada");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceTitle]", "Invoice&nbsp;Canceled");
                        }
                    }
                    else if (invoiceDetail.IsSpanishLanguage == true)
                    {
                        html = html.Replace("[InvoiceTitle]", "Periódico&nbsp;factura");
                    }
                    else
                    {
                        html = html.Replace("[InvoiceTitle]", "Recurring&nbsp;Invoice");
                    }
                }
                // checkInovice holds the CreateInvoiceFrom value, which is read once and reused by
                // the title, reminder and type branches below. A null or empty value means no
                // origin-specific label is used.
                var checkInovice = invoiceDetail.CreateInvoiceFrom;
                // These title branches only have an effect when the recurring branch above has not
                // already filled [InvoiceTitle].
                if (!string.IsNullOrEmpty(invoiceDetail.Parent_InvoiceNumber))
                {
                    // When IsRecurringPayment is true, the recurring branch above has already
                    // replaced every [InvoiceTitle]. The replacements in this inner branch
                    // therefore find nothing left to change.
                    if (invoiceDetail.IsRecurringPayment == true)
                    {
                        if (invoiceDetail.IsInvoiceCanceled == true)
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceTitle]", "Nueva&nbsp;Cancelada");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceTitle]", "Invoice&nbsp;Canceled");
                            }
                        }
                        else if (!string.IsNullOrEmpty(checkInovice) && checkInovice.ToLower() == "verifone")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceTitle]", "Factura&nbsp;Verifone");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceTitle]", "Verifone&nbsp;Invoice");
                            }
                        }
                        else if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceTitle]", "Periódico&nbsp;factura");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceTitle]", "Recurring&nbsp;Invoice");
                        }
                    }
                    else
                    {
                        // A non-recurring invoice that has a parent number still gets either the
                        // origin label or the recurring title. A child invoice therefore reads as
                        // recurring even when its own recurring flag is false.
                        if (!string.IsNullOrEmpty(checkInovice) && checkInovice.ToLower() == "verifone")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceTitle]", "Factura&nbsp;Verifone");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceTitle]", "Verifone&nbsp;Invoice");
                            }
                        }
                        else if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceTitle]", "Periódico&nbsp;factura");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceTitle]", "Recurring&nbsp;Invoice");
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(checkInovice))
                {
                    // Without a parent number, a non-empty origin value gives either the
                    // origin-specific label (matched case-insensitively) or the plain new-invoice
                    // title.
                    if (checkInovice.ToLower() == "verifone")
                    {
                        if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceTitle]", "Factura&nbsp;Verifone");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceTitle]", "Verifone&nbsp;Invoice");
                        }
                    }
                    else if (invoiceDetail.IsSpanishLanguage == true)
                    {
                        html = html.Replace("[InvoiceTitle]", "Nueva&nbsp;Factura");
                    }
                    else
                    {
                        html = html.Replace("[InvoiceTitle]", "New&nbsp;Invoice");
                    }
                }
                // A canceled invoice gets its title here only if no earlier branch has already
                // filled [InvoiceTitle], for example the recurring or Verifone branches above.
                if (invoiceDetail.IsInvoiceCanceled == true)
                {
                    if (invoiceDetail.IsSpanishLanguage == true)
                    {
                        html = html.Replace("[InvoiceTitle]", "Nueva&nbsp;Cancelada");
                    }
                    else
                    {
                        html = html.Replace("[InvoiceTitle]", "Invoice&nbsp;Canceled");
                    }
                }
                // This placeholder receives the invoice's own InvoiceTitle field, which is user
                // text and therefore encoded. The local InvoiceTitle label used for [InvoiceData]
                // is a different value. [InvoiceTitle] can still be unfilled here, for example for
                // a non-recurring invoice with no parent, an empty origin value and no cancel
                // flag, and in that case it stays in the output.
                html = html.Replace("[InvoiceTitlesForReceipt]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.InvoiceTitle)));
                // myrecipients is assigned only when there are additional recipients. It is read
                // only inside that branch.
                string[] myrecipients;
                // AdditionalRecipients is comma-separated. Entries containing '@' are listed as
                // e-mail addresses, and all other entries are listed as mobile numbers.
                if (!string.IsNullOrEmpty(invoiceDetail.AdditionalRecipients))
                {
                    // The heading row is inserted only when recipients exist, so an e-mail with no
                    // extra recipients shows no empty heading.
                    ltradd6 = "<tr><td align = 'left'><table width = '100%' style = 'text-align:left' cellpadding = '0' cellspacing = '0'><tbody><tr><td width = '100%' style = 'text-align: left; font-size: 14px; line-height: 22px; color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600;padding: 24px 0 0px' class='h3 left' align='left'><b>" + AdditionalReceipt + "</b></td></tr></tbody></table></td></tr>";
                    html = html.Replace("[AdditionalReceipt]", ltradd6);
                    // No trimming is done, so a space after a comma stays part of the next entry.
                    myrecipients = invoiceDetail.AdditionalRecipients.Split(',');
                    // Entries are visited in their stored order. For example, a list of two
                    // entries, one with '@' and one without, adds one line to the e-mail column
                    // and one line to the mobile column.
                    for (int i = 0; i < myrecipients.Length; ++i)
                    {
                        if (myrecipients[i].Contains('@'))
                        {
                            // Each entry is encoded on its own and ends with a newline and <br/>,
                            // so every recipient appears on a separate line inside the anchor.
                            emailaddress = emailaddress + HttpUtility.HtmlEncode(myrecipients[i]) + Environment.NewLine + "<br/>";
                        }
                        else
                        {
                            emailaddress2 = emailaddress2 + HttpUtility.HtmlEncode(myrecipients[i]) + Environment.NewLine + "<br/>";
                        }
                    }
                    // Every e-mail entry is placed inside a single mailto anchor. The href lists
                    // those e-mail entries joined by commas.
                    emailaddressm = emailaddressm + "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal' class='p left ' align='left'><a href = 'mailto:" + HttpUtility.HtmlEncode(string.Join(",", myrecipients.Where(r => r.Contains('@')))) + "' id='p-2' style='text-decoration: none;color: #2996cc'>" + emailaddress + "</a></td></tr>";
                    html = html.Replace("[AdditionalReceiptData]", emailaddressm);

                    // emailaddress2 starts as string.Empty and is only appended to, so this branch
                    // is always taken. With no mobile entries, it writes a row with an empty cell.
                    if (emailaddress2 != null)
                    {
                        emailaddress4 = emailaddress4 + "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal' class='p left ' align='left'>" + emailaddress2 + "</td></tr>";
                        html = html.Replace("[AdditionalMobileData]", emailaddress4);
                    }
                    else
                    {
                        html = html.Replace("[AdditionalMobileData]", "");
                    }
                }
                else
                {
                    // With no additional recipients, all three recipient placeholders are cleared
                    // together, which removes both the heading and the data rows.
                    html = html.Replace("[AdditionalReceipt]", "");
                    html = html.Replace("[AdditionalReceiptData]", "");
                    html = html.Replace("[AdditionalMobileData]", "");
                }
                // A company name stored as the literal text "null", in any case, is treated as
                // missing.
                if (!string.IsNullOrEmpty(invoiceDetail.CompanyName))
                {
                    // IsNullOrEmpty has already excluded null here, so only the literal "null"
                    // text test changes the outcome in this branch.
                    if (invoiceDetail.CompanyName != null && invoiceDetail.CompanyName.ToLower() != "null")
                    {
                        html = html.Replace("[CompanyName]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.CompanyName)));
                    }
                    else
                    {
                        html = html.Replace("[CompanyName]", "");
                    }
                }
                else
                {
                    html = html.Replace("[CompanyName]", "");
                }
                // The message is encoded, so markup typed into the message appears as literal text
                // in the e-mail.
                html = html.Replace("[InvoiceMessage]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.InvoiceMessage)));
                // Both branches make the same two replacements. The language difference was
                // already applied when InvoiceTitle was set near the start of the method.
                if (invoiceDetail.IsSpanishLanguage == true)
                {
                    html = html.Replace("[InvoiceData]", InvoiceTitle);
                    html = html.Replace("[InvoiceNumber]", HttpUtility.HtmlEncode(invoiceDetail.InvoiceNumber));
                }
                else
                {
                    html = html.Replace("[InvoiceData]", InvoiceTitle);
                    html = html.Replace("[InvoiceNumber]", HttpUtility.HtmlEncode(invoiceDetail.InvoiceNumber));
                }
                // [BillDate] shows DueDate in the same long format as the overdue line, not
                // IssueDate.
                html = html.Replace("[BillDate]", String.Format("{0:MMMM dd, yyyy}", Convert.ToDateTime(invoiceDetail.DueDate)));
                // The name is shown only when both first and last names are non-null. An empty
                // part still leaves the separating space.
                if (invoiceDetail.CustomerFirstName != null && invoiceDetail.CustomerLastName != null)
                {
                    // First and last name are joined with one space and encoded as a single
                    // string. For example, "Ana" and "" give "Ana " with a trailing space.
                    html = html.Replace("[CumtomerName]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerFirstName + " " + invoiceDetail.CustomerLastName)));
                }
                else
                {
                    html = html.Replace("[CumtomerName]", "");
                }
                // The customer e-mail, e-mail link and mobile number treat null and the literal
                // text "null" the same way: the placeholder is cleared.
                if (invoiceDetail.CustomerEmailId != null && invoiceDetail.CustomerEmailId.ToLower() != "null")
                {
                    // [CustomerEmailLink] and [CustomerEmail] receive the same encoded value, so
                    // the template can use one as a link target and the other as visible text.
                    html = html.Replace("[CustomerEmailLink]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerEmailId)));
                }
                else
                {
                    html = html.Replace("[CustomerEmailLink]", "");
                }
                if (invoiceDetail.CustomerEmailId != null && invoiceDetail.CustomerEmailId.ToLower() != "null")
                {
                    html = html.Replace("[CustomerEmail]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerEmailId)));
                }
                else
                {
                    html = html.Replace("[CustomerEmail]", "");
                }
                // The mobile number is encoded and inserted as stored, with no formatting.
                if (invoiceDetail.CustomerMobileNumber != null && invoiceDetail.CustomerMobileNumber.ToLower() != "null")
                {
                    html = html.Replace("[CustomerMobileNumber]", HttpUtility.HtmlEncode(Convert.ToString(invoiceDetail.CustomerMobileNumber)));
                }
                else
                {
                    html = html.Replace("[CustomerMobileNumber]", "");
                }
                // [BilingToAmount] and [BilingAmount] use default decimal formatting, unlike
                // [TotalDue], which always shows two decimals.
                html = html.Replace("[BilingToAmount]", Convert.ToString(invoiceDetail.TotalAmount));
                html = html.Replace("[TotalDue]", Convert.ToString(String.Format("{0:0.00}", invoiceDetail.TotalAmount)));
                // The merchant address, e-mail and phone are encoded and inserted without any
                // null-text check. A null value removes the placeholder, because Replace treats a
                // null new value as empty.
                html = html.Replace("[MerchantAddress]", HttpUtility.HtmlEncode(Convert.ToString(merchantInfo.Address)));
                html = html.Replace("[Merchantmail]", HttpUtility.HtmlEncode(Convert.ToString(merchantInfo.EmailId)));
                html = html.Replace("[MerchantMobileNumber]", HttpUtility.HtmlEncode(Convert.ToString(merchantInfo.PhoneNumber)));
                // The footer uses the issue year. It goes through ToString and DateTime.Parse, so
                // IssueDate must round-trip through the current culture's date format.
                if (merchantInfo.CountryCode.ToLower() == "usa")
                {
                    // The USA footer puts a space after "@" and the other footer does not. For
                    // example, an IssueDate in year 2030 gives "@ 2030" followed by the USA label
                    // text.
                    ltradd3 = "@ " + DateTime.Parse(invoiceDetail.IssueDate.ToString()).Year + " QuadeLio";
                    html = html.Replace("[MerchantAddressButton]", ltradd3);
                }
                else
                {
                    ltradd3 = "@" + DateTime.Parse(invoiceDetail.IssueDate.ToString()).Year + " Belviria";
                    html = html.Replace("[MerchantAddressButton]", ltradd3);
                }
                // A non-empty AppName chooses the icon: "quadelio" in any case selects the QuadeLio
                // image, and any other name selects the Dratetra image. Only an empty AppName
                // falls back to the country check.
                if (!string.IsNullOrEmpty(AppName))
                {
                    if (AppName.ToLower().Equals("quadelio"))
                    {
                        html = html.Replace("[MerchantIconImage]", Convert.ToString(QuadeLioIconImage));
                    }
                    else
                    {
                        html = html.Replace("[MerchantIconImage]", Convert.ToString(DratetraIconImage));
                    }
                }
                else
                {
                    // When no AppName is given, the country alone picks the icon. USA merchants
                    // get the first icon setting and all other merchants get the second.
                    if (merchantInfo.CountryCode.ToLower() == "usa")
                    {
                        html = html.Replace("[MerchantIconImage]", Convert.ToString(QuadeLioIconImage));
                    }
                    else
                    {
                        html = html.Replace("[MerchantIconImage]", Convert.ToString(DratetraIconImage));
                    }
                }
                if (!string.IsNullOrEmpty(logoImagePath))
                {
                    // The logo path is used whenever it is non-empty. Only the country check
                    // decides the colour swap.
                    if (merchantInfo.CountryCode.ToLower() == "usa")
                    {
                        // The logo path is inserted as given, without encoding. The placeholder is
                        // expected to sit where a URL or path belongs.
                        html = html.Replace("[MerchantLogo]", Convert.ToString(logoImagePath));
                        // This recolours every occurrence of #f6a628 already in the HTML at this
                        // point. The pay button is inserted later, so its own #f6a628 text colour
                        // is not affected.
                        html = html.Replace("#f6a628", "#50be4d");
                    }
                    else
                    {
                        html = html.Replace("[MerchantLogo]", Convert.ToString(logoImagePath));
                    }
                }
                else
                {
                    if (merchantInfo.CountryCode.ToLower() == "usa")
                    {
                        html = html.Replace("[MerchantLogo]", "");
                        // The same recolouring is applied for USA merchants when there is no logo,
                        // so the swap depends on the country alone.
                        html = html.Replace("#f6a628", "#50be4d");
                    }
                    else
                    {
                        html = html.Replace("[MerchantLogo]", "");
                    }
                }
                // Canceled invoices get no pay button. Any other type gets a link to InvoiceUrl.
                if (InvoiceType == "Invoice Canceled")
                {
                    // With no pay button, a canceled invoice's e-mail offers no link to
                    // InvoiceUrl.
                    html = html.Replace("[PayInvoice]", "");
                }
                else
                {
                    // Both languages take PayInvoiceTitle, which was already set per language
                    // above.
                    if (invoiceDetail.IsSpanishLanguage)
                    {
                        PayInvoiceText = PayInvoiceTitle;
                    }
                    else
                    {
                        PayInvoiceText = PayInvoiceTitle;
                    }
                    // InvoiceUrl is placed unencoded between single quotes in the href, so it must
                    // not contain a single quote. The link text is the fixed per-language label.
                    ltrm = "<tr><td width='280' align='center' style='background-color:#000;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600;-webkit-border-radius: 4px;-moz-border-radius: 4px;border-radius: 4px;font-size: 16px;line-height: 26px;text-align: center; bgcolor='#546476'><a href = '" + InvoiceUrl + "' style = 'background-color: #000;padding: 8px 24px;border-color: #546476;border-style: solid;border-width: 1px;text-decoration: none;-webkit-border-radius: 4px;-moz-border-radius: 4px;border-radius: 4px;color: #f6a628;display: block' >" + PayInvoiceText + " </a ></td ></tr>";
                    html = html.Replace("[PayInvoice]", ltrm);
                }
                // With reminder text present, the Verifone case targets [InvoiceTitle], which is
                // normally filled by this point. The other cases fill [InvoiceType].
                if (!string.IsNullOrEmpty(ReminderMessageData))
                {
                    // When ReminderMessageData is non-empty and the origin value is empty, this
                    // block changes nothing, and neither reminder label is written.
                    if (!string.IsNullOrEmpty(checkInovice))
                    {
                        if (checkInovice.ToLower() == "verifone")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceTitle]", "Factura&nbsp;Verifone");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceTitle]", "Verifone&nbsp;Invoice");
                            }
                        }
                        else if (invoiceDetail.IsSpanishLanguage)
                        {
                            html = html.Replace("[InvoiceType]", "Periódico&nbsp;factura");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceType]", "Recurring&nbsp;Invoice");
                        }
                    }
                }
                else if (InvoiceType == "Reminder")
                {
                    if (invoiceDetail.IsSpanishLanguage)
                    {
                        html = html.Replace("[InvoiceType]", "Recordatorio&nbsp;factura");
                    }
                    else
                    {
                        html = html.Replace("[InvoiceType]", "Reminder&nbsp;Invoice");
                    }
                }
                // Runs after the reminder branches, so it only changes [InvoiceType] if they left
                // it unfilled.
                if (InvoiceType == "Invoice Canceled")
                {
                    if (invoiceDetail.IsSpanishLanguage == true)
                    {
                        html = html.Replace("[InvoiceType]", "Nueva&nbsp;Cancelada");
                    }
                    else
                    {
                        html = html.Replace("[InvoiceType]", "Invoice&nbsp;Canceled");
                    }
                }
                // An invoice with a parent number reads its schedule through
                // CheckInvoiceRecuringData. Otherwise a recurring invoice reads the
                // RecurringSchedule row by its own Id, further below.
                if (!string.IsNullOrEmpty(invoiceDetail.Parent_InvoiceNumber))
                {
                    // The schedule is looked up by the parent number. A null result takes the else
                    // branch below, which labels the invoice as new and clears both schedule
                    // placeholders.
                    var recurringData = new RecurringScheduleDetail();
                    recurringData = CheckInvoiceRecuringData(invoiceDetail.Parent_InvoiceNumber);
                    if (recurringData != null)
                    {
                        // These [InvoiceType] replacements only take effect if nothing above has
                        // already filled the placeholder.
                        if (InvoiceType == "Invoice Canceled")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceType]", "Nueva&nbsp;Cancelada");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceType]", "Invoice&nbsp;Canceled");
                            }
                        }
                        else if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceType]", "Periódico&nbsp;factura");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceType]", "Recurring&nbsp;Invoice");
                        }
                        // weekName holds the frequency phrase and str holds the end phrase. Both
                        // stay empty when RepeatType or EndType match no known value.
                        string weekName = string.Empty;
                        string str = string.Empty;
                        string repeatType = string.Empty;
                        string endRepeatType = string.Empty;
                        // The schedule sentence is "Repeats " + weekName. For example, RepeatCount
                        // 3 with RepeatType Year gives "Repeats every 3 years". A count of 1 or
                        // less gives "Repeats yearly on the " followed by the ordinal of the start
                        // day.
                        if (recurringData.RepeatType == "Year")
                        {
                            // Start goes through Convert.ToDateTime, and only its Day is used
                            // here. For example, a start on day 3 with count 1 gives "Repeats
                            // yearly on the " followed by AddOrdinal(3).
                            var j = Convert.ToDateTime(recurringData.Start);
                            weekName = "yearly";
                            if (recurringData.RepeatCount > 1)
                            {
                                weekName = "every " + recurringData.RepeatCount + " years";
                            }
                            else
                            {
                                weekName = weekName + " on the " + AddOrdinal(j.Day);
                            }
                            // An "OnDate" end that is already in the past leaves the end text
                            // empty. EndValue must parse as a date here, and as an integer for
                            // "After".
                            if (recurringData.EndType == "OnDate")
                            {
                                // The end date is written as the raw EndValue text, not
                                // reformatted. An end date on the current day still counts as
                                // ongoing until the current time passes it.
                                if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                {
                                    str = "Ends on " + recurringData.EndValue;
                                }
                            }
                            else if (recurringData.EndType == "After")
                            {
                                // The count picks singular or plural: an EndValue of 1 gives "Ends
                                // after 1 time", and 4 gives "Ends after 4 times".
                                var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                            }
                            else if (recurringData.EndType == "Never")
                            {
                                str = "Repeats indefinitely";
                            }
                        }
                        else if (recurringData.RepeatType == "Month")
                        {
                            // For example, a start on day 15 with RepeatCount 2 gives "Repeats
                            // every 2 months on " followed by AddOrdinal(15).
                            var k = Convert.ToDateTime(recurringData.Start);
                            weekName = "monthly";
                            if (recurringData.RepeatCount > 1)
                            {
                                // Monthly schedules with a count above 1 give "every N months on "
                                // plus AddOrdinal of the start day, with no "the".
                                weekName = "every " + recurringData.RepeatCount + " months on " + AddOrdinal(k.Day);
                            }
                            else
                            {
                                weekName = weekName + " on the " + AddOrdinal(k.Day);
                            }
                            if (recurringData.EndType == "OnDate")
                            {
                                if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                {
                                    str = "Ends on " + recurringData.EndValue;
                                }
                            }
                            else if (recurringData.EndType == "After")
                            {
                                var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                            }
                            else if (recurringData.EndType == "Never")
                            {
                                str = "Repeats indefinitely";
                            }
                        }
                        else if (recurringData.RepeatType == "Week")
                        {
                            // DayOfWeek converts to its English enum name regardless of the
                            // language flag. For example, a count of 1 gives "Repeats weekly on
                            // the Monday".
                            var m = Convert.ToDateTime(recurringData.Start);
                            weekName = "weekly";
                            if (recurringData.RepeatCount > 1)
                            {
                                // Weekly text uses the start date's DayOfWeek name. For example, a
                                // count of 2 gives "every 2 weeks on " plus that day's name.
                                weekName = "every " + recurringData.RepeatCount + " weeks on " + m.DayOfWeek;
                            }
                            else
                            {
                                weekName = weekName + " on the " + m.DayOfWeek;
                            }
                            if (recurringData.EndType == "OnDate")
                            {
                                if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                {
                                    str = "Ends on " + recurringData.EndValue;
                                }
                            }
                            else if (recurringData.EndType == "After")
                            {
                                var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                            }
                            else if (recurringData.EndType == "Never")
                            {
                                str = "Repeats indefinitely";
                            }
                        }
                        else if (recurringData.RepeatType == "Day")
                        {
                            // Daily text has no start-day part. A count above 1 replaces "daily"
                            // with "Repeat every N days", which still gets the "Repeats " prefix
                            // below.
                            weekName = "daily";
                            if (recurringData.RepeatCount > 1)
                            {
                                // For example, RepeatCount 3 produces "Repeats Repeat every 3
                                // days" once the prefix below is added, and a count of 1 produces
                                // "Repeats daily".
                                weekName = "Repeat every " + recurringData.RepeatCount + " days";
                            }
                            if (recurringData.EndType == "OnDate")
                            {
                                if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                {
                                    str = "Ends on " + recurringData.EndValue;
                                }
                            }
                            else if (recurringData.EndType == "After")
                            {
                                var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                            }
                            else if (recurringData.EndType == "Never")
                            {
                                str = "Repeats indefinitely";
                            }
                        }
                        // An unmatched RepeatType leaves weekName empty, so the line reads just
                        // "Repeats ".
                        repeatType = "Repeats " + weekName;
                        endRepeatType = str;
                        html = html.Replace("[RecurringRepeatType]", repeatType);
                        html = html.Replace("[RecurringEndType]", endRepeatType);
                    }
                    else
                    {
                        // This new-invoice label is fixed English and only fills [InvoiceType] if
                        // the earlier cancel or reminder steps left it unfilled.
                        html = html.Replace("[InvoiceType]", "New&nbsp;Invoice");
                        html = html.Replace("[RecurringRepeatType]", "");
                        html = html.Replace("[RecurringEndType]", "");
                    }
                }
                else
                {
                    // Without a parent number, the invoice's own recurring flag decides whether a
                    // schedule is looked up.
                    if (invoiceDetail.IsRecurringPayment == true)
                    {
                        if (InvoiceType == "Invoice Canceled")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceType]", "Nueva&nbsp;Cancelada");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceType]", "Invoice&nbsp;Canceled");
                            }
                        }
                        else if (invoiceDetail.IsSpanishLanguage == true)
                        {
                            html = html.Replace("[InvoiceType]", "Periódico&nbsp;factura");
                        }
                        else
                        {
                            html = html.Replace("[InvoiceType]", "Recurring&nbsp;Invoice");
                        }
                        // These locals are scoped to this branch and follow the same meaning as in
                        // the parent-number branch.
                        string weekName = string.Empty;
                        string str = string.Empty;
                        string repeatType = string.Empty;
                        string endRepeatType = string.Empty;
                        // A separate context is opened for this lookup. The outer using block
                        // creates a context that is never referenced.
                        using (var ent = new MobileApp_Entities())
                        {
                            // FirstOrDefault takes one schedule row per invoice. With no row, both
                            // recurring placeholders are cleared.
                            var recurringData = ent.RecurringSchedule.Where(x => x.InvoiceID == invoiceDetail.Id).FirstOrDefault();
                            if (recurringData != null)
                            {
                                // This schedule text follows the same rules as the parent-invoice
                                // branch above.
                                if (recurringData.RepeatType == "Year")
                                {
                                    var j = Convert.ToDateTime(recurringData.Start);
                                    weekName = "yearly";
                                    if (recurringData.RepeatCount > 1)
                                    {
                                        weekName = "every " + recurringData.RepeatCount + " years";
                                    }
                                    else
                                    {
                                        weekName = weekName + " on the " + AddOrdinal(j.Day);
                                    }
                                    if (recurringData.EndType == "OnDate")
                                    {
                                        if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                        {
                                            str = "Ends on " + recurringData.EndValue;
                                        }
                                    }
                                    else if (recurringData.EndType == "After")
                                    {
                                        var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                        str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                                    }
                                    else if (recurringData.EndType == "Never")
                                    {
                                        str = "Repeats indefinitely";
                                    }
                                }
                                else if (recurringData.RepeatType == "Month")
                                {
                                    var k = Convert.ToDateTime(recurringData.Start);
                                    weekName = "monthly";
                                    if (recurringData.RepeatCount > 1)
                                    {
                                        weekName = "every " + recurringData.RepeatCount + " months on " + AddOrdinal(k.Day);
                                    }
                                    else
                                    {
                                        weekName = weekName + " on the " + AddOrdinal(k.Day);
                                    }
                                    if (recurringData.EndType == "OnDate")
                                    {
                                        if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                        {
                                            str = "Ends on " + recurringData.EndValue;
                                        }
                                    }
                                    else if (recurringData.EndType == "After")
                                    {
                                        var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                        str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                                    }
                                    else if (recurringData.EndType == "Never")
                                    {
                                        str = "Repeats indefinitely";
                                    }
                                }
                                else if (recurringData.RepeatType == "Week")
                                {
                                    var m = Convert.ToDateTime(recurringData.Start);
                                    weekName = "weekly";
                                    if (recurringData.RepeatCount > 1)
                                    {
                                        weekName = "every " + recurringData.RepeatCount + " weeks on " + m.DayOfWeek;
                                    }
                                    else
                                    {
                                        weekName = weekName + " on the " + m.DayOfWeek;
                                    }
                                    if (recurringData.EndType == "OnDate")
                                    {
                                        if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                        {
                                            str = "Ends on " + recurringData.EndValue;
                                        }
                                    }
                                    else if (recurringData.EndType == "After")
                                    {
                                        var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                        str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                                    }
                                    else if (recurringData.EndType == "Never")
                                    {
                                        str = "Repeats indefinitely";
                                    }
                                }
                                else if (recurringData.RepeatType == "Day")
                                {
                                    weekName = "daily";
                                    if (recurringData.RepeatCount > 1)
                                    {
                                        weekName = "Repeat every " + recurringData.RepeatCount + " days";
                                    }
                                    if (recurringData.EndType == "OnDate")
                                    {
                                        if (Convert.ToDateTime(recurringData.EndValue) >= DateTime.Now)
                                        {
                                            str = "Ends on " + recurringData.EndValue;
                                        }
                                    }
                                    else if (recurringData.EndType == "After")
                                    {
                                        var d = Convert.ToInt32(recurringData.EndValue) > 1 ? "times" : "time";
                                        str = "Ends after " + Convert.ToInt32(recurringData.EndValue) + " " + d;
                                    }
                                    else if (recurringData.EndType == "Never")
                                    {
                                        str = "Repeats indefinitely";
                                    }
                                }
                                repeatType = "Repeats " + weekName;
                                endRepeatType = str;
                                html = html.Replace("[RecurringRepeatType]", repeatType);
                                html = html.Replace("[RecurringEndType]", endRepeatType);
                            }
                            else
                            {
                                html = html.Replace("[RecurringRepeatType]", "");
                                html = html.Replace("[RecurringEndType]", "");
                            }
                        }
                    }
                    else
                    {
                        // A non-recurring invoice without a parent never shows schedule text. Both
                        // schedule placeholders are cleared after its type label is chosen.
                        if (InvoiceType == "Invoice Canceled")
                        {
                            if (invoiceDetail.IsSpanishLanguage == true)
                            {
                                html = html.Replace("[InvoiceType]", "Nueva&nbsp;Cancelada");
                            }
                            else
                            {
                                html = html.Replace("[InvoiceType]", "Invoice&nbsp;Canceled");
                            }
                        }
                        else if (!string.IsNullOrEmpty(checkInovice))
                        {
                            // Only the CreateInvoiceFrom value "verifone" (compared
                            // case-insensitively) gets its own label. Any other value, or an empty
                            // value, becomes "New Invoice".
                            if (checkInovice.ToLower() == "verifone")
                            {
                                if (invoiceDetail.IsSpanishLanguage == true)
                                {
                                    html = html.Replace("[InvoiceType]", "Factura&nbsp;Verifone");
                                }
                                else
                                {
                                    html = html.Replace("[InvoiceType]", "Verifone&nbsp;Invoice");
                                }
                            }
                            else
                            {
                                html = html.Replace("[InvoiceType]", "New&nbsp;Invoice");
                            }
                        }
                        else
                        {
                            html = html.Replace("[InvoiceType]", "New&nbsp;Invoice");
                        }
                        // Clearing these here means a plain invoice's template shows no leftover
                        // schedule markers.
                        html = html.Replace("[RecurringRepeatType]", "");
                        html = html.Replace("[RecurringEndType]", "");
                    }
                }
                // Each item row shows the base price times the quantity, with modifiers listed
                // separately. For example, Amount 12 with one modifier at 1.50 × 2 gives a
                // modifier total of 3, a base of 9, and a row of 18.00 for a quantity of 2.
                if (items != null)
                {
                    // Rows are appended in list order, and each item is followed directly by its
                    // modifier rows and then its checked discount rows.
                    foreach (var item in items)
                    {
                        // Only the first line of a multi-line item name is shown.
                        var title = HttpUtility.HtmlEncode((item.ItemName ?? "").Split('\n').FirstOrDefault());
                        // totModPrice restarts at 0 for every item, so modifiers from one item
                        // never reduce another item's price.
                        double totModPrice = 0;
                        if (!Object.Equals(item.Modifiers, null))
                        {
                            foreach (var mod in item.Modifiers)
                            {
                                totModPrice += Convert.ToDouble(mod.Price * mod.Quantity);
                            }
                        }
                        // Amount is taken as including one unit's modifiers, so their total is
                        // subtracted before multiplying by the item quantity.
                        var amount = Convert.ToDouble(item.Amount) - totModPrice;
                        // amt is the item's line total after the modifiers were taken out.
                        // Formatting below gives two decimals with a dollar sign.
                        Double? amt = item.Quantity * amount;
                        // An empty name still gets a row, labelled "Item".
                        if (!string.IsNullOrEmpty(item.ItemName))
                        {
                            // The quantity is printed before the encoded first line of the name.
                            // For example, quantity 2 and name "Tea" show "2 Tea" next to the line
                            // total.
                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + item.Quantity + " " + title + "</b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + String.Format("{0:0.00}", amt) + "</b></td></tr>";
                        }
                        else
                        {
                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + item.Quantity + " Item " + "</b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + String.Format("{0:0.00}", amt) + "</b></td></tr>";
                        }
                        // Modifier rows are drawn in a salmon colour so they stand apart from the
                        // item row above.
                        if (!Object.Equals(item.Modifiers, null))
                        {
                            foreach (var mod in item.Modifiers)
                            {
                                // A modifier row shows price × modifier quantity × item quantity.
                                // For example, 1.50 × 2 × 2 gives 6.00.
                                ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color:#FA8072;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style = 'padding-right: 20px ><b style='color: #FA8072;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>" + mod.Quantity + " " + HttpUtility.HtmlEncode(Convert.ToString(mod.Modifier)) + "</b></ div ></ td ><td width='70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p align=right valign='top'>$" + String.Format("{0:0.00}", mod.Price * mod.Quantity * item.Quantity) + "</td></tr>";
                            }
                        }
                        // Item discounts are listed under their item but are not subtracted from
                        // the item row's amount.
                        if (!Object.Equals(item.ItemDiscounts, null))
                        {
                            foreach (var discount in item.ItemDiscounts)
                            {
                                // Only discounts with IsCheck true are listed. The right column
                                // always shows discount.Price.
                                if (discount.IsCheck == true)
                                {
                                    // When DollarOrPercent is true, the label carries the amount
                                    // in brackets only when Amount is null. When it is false, the
                                    // label carries "(Amount %)" when Amount is non-null.
                                    if (discount.DollarOrPercent == true)
                                    {
                                        if (!Object.Equals(discount.Amount, null))
                                        {
                                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(Convert.ToString(discount.Discount)) + "</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + String.Format("{0:0.00}", discount.Price) + "</td></tr>";
                                        }
                                        else
                                        {
                                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(Convert.ToString(discount.Discount)) + " (" + discount.Amount + ")</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + String.Format("{0:0.00}", discount.Price) + "</td></tr>";
                                        }
                                    }
                                    else
                                    {
                                        if (!Object.Equals(discount.Amount, null))
                                        {
                                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(Convert.ToString(discount.Discount)) + " (" + discount.Amount + " %)</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + String.Format("{0:0.00}", discount.Price) + "</td></tr>";
                                        }
                                        else
                                        {
                                            ltradd += "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(Convert.ToString(discount.Discount)) + "</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'>$" + String.Format("{0:0.00}", discount.Price) + "</td></tr>";
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // All item, modifier and discount rows go in with one Replace. A null or empty
                // items list clears [Item].
                html = html.Replace("[Item]", ltradd);
                var orderDiscount = "";
                // Order discounts are summed into one "Order Discount" row. A total of zero or
                // less clears [Discount].
                if (orderDiscounts != null)
                {
                    double orderDiscountTotal = 0;
                    foreach (var discount in orderDiscounts)
                    {
                        orderDiscountTotal += Convert.ToDouble(discount.Price);
                    }
                    if (orderDiscountTotal > 0)
                    {
                        orderDiscount = "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'> Order Discount </b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'><b>$" + Convert.ToString(string.Format("{0:0.00}", orderDiscountTotal)) + "</b></td></tr>";
                        html = html.Replace("[Discount]", orderDiscount);
                    }
                    else
                    {
                        html = html.Replace("[Discount]", "");
                    }
                }
                else
                {
                    html = html.Replace("[Discount]", "");
                }
                // The subtotal comes from invoiceDetail.SubTotalAmount. It is not recomputed from
                // the rows above.
                html = html.Replace("[SubTotal]", Convert.ToString(string.Format("{0:0.00}", invoiceDetail.SubTotalAmount)));
                // itemTax collects references to the items' own tax objects, not copies.
                List<ItemTax> itemTax = new List<ItemTax>();
                if (!Object.Equals(items, null))
                {
                    foreach (var item in items)
                    {
                        if (item.ItemTax != null)
                        {
                            foreach (var tax in item.ItemTax)
                            {
                                if (tax.IsCheck == true)
                                {
                                    // Checked taxes with the same name, ignoring case and
                                    // surrounding spaces, are merged into one entry by adding
                                    // their TaxValue. Two items each taxed "VAT" at 1.20 give one
                                    // VAT row of 2.40.
                                    var foundTax = itemTax.Where(x => x.TaxName.Trim().ToLower() == tax.TaxName.Trim().ToLower()).FirstOrDefault();
                                    if (foundTax != null)
                                    {
                                        var taxToEdit = foundTax;
                                        // taxToEdit is the same object stored in the first item's
                                        // ItemTax, so this addition also changes that item's
                                        // TaxValue for any code that reads items after this call.
                                        taxToEdit.TaxValue = taxToEdit.TaxValue + tax.TaxValue;
                                    }
                                    else
                                    {
                                        // The first occurrence of each name is kept, and later
                                        // matches add onto that same object.
                                        itemTax.Add(tax);
                                    }
                                }
                            }
                        }
                    }
                }
                // Individual tax rows are listed only for non-USA merchants. USA merchants get
                // only the "Total Tax" row.
                if (merchantInfo.CountryCode.ToLower() != "usa")
                {
                    // Entries whose names start with "state tax", "reduced state tax" and
                    // "municipal tax" are moved to the front in that order, when present. The
                    // other taxes keep their relative order after them.
                    var fedTax = itemTax.Where(x => x.TaxName.ToLower().StartsWith("state tax")).FirstOrDefault();
                    if (fedTax != null)
                    {
                        // Removing before inserting keeps a single entry in the list instead of a
                        // duplicate.
                        itemTax.Remove(fedTax);
                        itemTax.Insert(0, fedTax);
                    }

                    var reducedFedTax = itemTax.Where(x => x.TaxName.ToLower().StartsWith("reduced state tax")).FirstOrDefault();
                    if (reducedFedTax != null)
                    {
                        itemTax.Remove(reducedFedTax);
                        // Reduced state tax goes to index 1 when any tax remains, otherwise to
                        // index 0. With [A, state], it gives [state, reduced, A].
                        itemTax.Insert(itemTax.Count > 0 ? 1 : 0, reducedFedTax);
                    }

                    var municipalityTax = itemTax.Where(x => x.TaxName.ToLower().StartsWith("municipal tax")).FirstOrDefault();
                    if (municipalityTax != null)
                    {
                        itemTax.Remove(municipalityTax);
                        var index = 0;
                        // Municipal tax goes to index 2, or to the end when fewer than two taxes
                        // remain. For example, [state, reduced, A] becomes [state, reduced,
                        // municipal, A].
                        if (itemTax.Count < 2)
                        {
                            index = itemTax.Count;
                        }
                        else
                        {
                            index = 2;
                        }
                        itemTax.Insert(index, municipalityTax);
                    }
                    foreach (var tax in itemTax)
                    {
                        ltradd1 = ltradd1 + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(tax.TaxName) + "</div></td><td width='70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p align=right valign='top'>$" + String.Format("{0:0.00}", tax.TaxValue) + "</td></tr>";
                    }
                }
                Double? Taxamount = 0;
                Taxamount = Convert.ToDouble(invoiceDetail.TaxAmount);
                if (!Object.Equals(Taxamount, null))
                {
                    ltradd1 = ltradd1 + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>Total Tax</div></td><td width='70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p align=right valign='top'>$" + String.Format("{0:0.00}", Taxamount) + "</td></tr>";
                }
                html = html.Replace("[BilingAmount]", Convert.ToString(invoiceDetail.TotalAmount));
                // [tr] receives the per-tax rows followed by the total row.
                html = html.Replace("[tr]", ltradd1);
                // attachFileName collects the header and file rows for [ts], and attachmentUrl
                // holds the "View Attachments" link row.
                var attachFileName = "";
                var attachmentUrl = "";
                // The attachment list starts with one "Attachments" header row, added on the first
                // pass. Entries with an empty FileName add no row but still keep the header.
                if (invoiceDetailAttachments != null)
                {
                    if (invoiceDetailAttachments.Count > 0)
                    {
                        foreach (var attach in invoiceDetailAttachments)
                        {
                            // attachFileName is empty only before the first pass, so the header
                            // row is written exactly once.
                            if (string.IsNullOrEmpty(attachFileName))
                            {
                                attachFileName = "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'><b style='color: #343B42;font-family: esqmarket-medium, Helvetica, sans-serif;font-weight: 600'>Attachments</b></div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'></td></tr>";
                            }
                            if (!string.IsNullOrEmpty(attach.FileName))
                            {
                                attachFileName = attachFileName + "<tr><td width = '100px' style = 'font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top;padding: 24px 0 0px' class='key text p' valign='top'><div style ='padding-right:20px'>" + HttpUtility.HtmlEncode(attach.FileName) + "</div></td><td width = '70' style='text-align: right;padding: 24px 0 0px;white-space: nowrap;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal;vertical-align: top' class='value text p' align='right' valign='top'></td></tr>";
                                // [InvoiceAttachmentUrl] is filled only when at least one
                                // attachment has a file name. Otherwise it stays in the output.
                                html = html.Replace("[InvoiceAttachmentUrl]", InvoiceAttachUrl);
                            }
                        }
                        // [ts] receives the header and file rows together. With entries that have
                        // no file names, only the header is inserted.
                        html = html.Replace("[ts]", attachFileName);
                    }
                    else
                    {
                        html = html.Replace("[ts]", "");
                    }
                    // The link row depends only on the count, so it appears for a non-empty list
                    // even when no entry has a file name.
                    if (invoiceDetailAttachments.Count > 0)
                    {
                        // The href value is not quoted, so InvoiceAttachUrl must not contain
                        // spaces.
                        attachmentUrl = "<tr><td width = '' style = 'text-align: left;font-size: 14px;line-height: 22px;color: #343B42;font-family: esqmarket, Helvetica, sans-serif;font-weight: normal' class='p left ' align='left'><a href = " + InvoiceAttachUrl + " style='text-decoration: none;color: #2996cc;'>View Attachments</a></td></tr>";
                        html = html.Replace("[AttachmentUrl]", attachmentUrl);
                    }
                    else
                    {
                        html = html.Replace("[AttachmentUrl]", "");
                    }
                }
                else
                {
                    // A null attachment list clears both attachment placeholders but leaves
                    // [InvoiceAttachmentUrl] untouched.
                    html = html.Replace("[AttachmentUrl]", "");
                    html = html.Replace("[ts]", "");
                }
                // Any placeholder no branch replaced, such as an unfilled [InvoiceTitle] or
                // [InvoiceAttachmentUrl], is returned as literal text in the HTML.
                return html;
            }
        }
        #endregion
    }
}
