/*
 * Builds the cash-receipt responses returned for a transaction and sends the SMS and email notices
 * for recurring payments. SetResponseForTransaction copies an invoice into a
 * CashReceiptResponseData, turning null strings into empty ones and rounding money values to two
 * decimals. It also builds a receipt link from configuration and works out paid and remaining
 * amounts from the payment rows; SetCardResponseForTransaction fills a smaller set of the same
 * fields. The two recurring methods pick Spanish or English texts from the language
 * GetUserLanguage returns, send the customer notice by the contact data available, then reuse one
 * EmailRequest for the merchant notice. HtmlText encodes each value put into an HTML mail body,
 * while SMS texts carry raw values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Script.Serialization;
using MobileApp.Utility;
using MobileApp.Model;
using System.Configuration;
using System.Net;
using System.Text;
using TwilioMessageServices.BusinessLayer;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {

        /// <summary>
        /// Builds the full receipt response for one invoice, with the caller's items, merchant
        /// data, discounts, payment rows and gateway model attached as given. The status is set to
        /// success unconditionally, so callers must decide failure before calling. PaidAmount is
        /// summed from paymentDetail, and RemainingAmount is derived from it.
        /// </summary>
        public CashReceiptResponse SetResponseForTransaction(InvoiceDetails invoiceDetail, List<Items> items,
            MerchantInfo merchantInfo, TransactionResponseModel transactionResponseModel = null, List<OrderDiscount> orderDiscount = null, List<PaymentDetail> paymentDetail = null)
        {
            // Both objects are serialized with JavaScriptSerializer only for the info log; the
            // serialized text is not used in the response.
            ErrorLogging.LogInfo("Items Details: " + new JavaScriptSerializer().Serialize(items));
            ErrorLogging.LogInfo("Merchant Info: " + new JavaScriptSerializer().Serialize(merchantInfo));

            string ReceiptNumber = string.Empty;

            CashReceiptResponse objCashReceiptResponse = new CashReceiptResponse();
            CashReceiptResponseData objResponseData = new CashReceiptResponseData();

            // Base URL for item images; it is joined with "/" and the invoice's ImagePath further
            // down.
            string ImagePath = Convert.ToString(ConfigurationManager.AppSettings["WCFGatewayIOSImageURL"]);
            string ReceiptLink = ConfigurationManager.AppSettings["MobileReciptURL"];
            // The invoice number is Base64-encoded from its UTF-8 bytes before being appended to
            // the configured receipt link, and the receipt number below is encoded the same way.
            var InvNumberEncode = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.InvoiceNumber));
            // With a receipt number the link becomes link + encoded invoice number +
            // "&RecieptNumber=" + encoded receipt number; without one it is just link + encoded
            // invoice number.
            if (!string.IsNullOrEmpty(invoiceDetail.RecieptNumber))
            {
                ReceiptNumber = Convert.ToBase64String(Encoding.UTF8.GetBytes(invoiceDetail.RecieptNumber));
                objResponseData.ReceiptURL = ReceiptLink + InvNumberEncode + "&RecieptNumber=" + ReceiptNumber;

            }
            else
            {
                objResponseData.ReceiptURL = ReceiptLink + InvNumberEncode;

            }


            // From here each nullable string field is copied with null replaced by an empty
            // string, so the response never carries null for these fields.
            objResponseData.Id = invoiceDetail.Id;
            objResponseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
            objResponseData.MobileNumber = invoiceDetail.CustomerMobileNumber == null ? string.Empty : invoiceDetail.CustomerMobileNumber;
            objResponseData.CustomerEmailId = invoiceDetail.CustomerEmailId == null ? string.Empty : invoiceDetail.CustomerEmailId;
            objResponseData.ReceiptNumber = invoiceDetail.RecieptNumber == null ? string.Empty : invoiceDetail.RecieptNumber;
            objResponseData.PaymentStatus = invoiceDetail.PaymentStatus == null ? string.Empty : invoiceDetail.PaymentStatus;
            objResponseData.CountryCode = invoiceDetail.CountryCode == null ? string.Empty : invoiceDetail.CountryCode;
            objResponseData.TenderType = invoiceDetail.TenderType == null ? string.Empty : invoiceDetail.TenderType;
            // The two-decimal format rounds before converting back to double, e.g. a TaxPercentage
            // of 7.456 formats as "7.46" and becomes 7.46. A null value gives an empty string from
            // Convert.ToString and so becomes 0.
            objResponseData.TaxPercentage = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TaxPercentage)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TaxPercentage));
            objResponseData.TaxAmount = String.IsNullOrEmpty(Convert.ToString(invoiceDetail.TaxAmount)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TaxAmount));
            objResponseData.MerchantId = invoiceDetail.MerchantId == null ? string.Empty : invoiceDetail.MerchantId;
            objResponseData.M_Language = invoiceDetail.M_Language == null ? string.Empty : invoiceDetail.M_Language;
            objResponseData.PaymentMode = invoiceDetail.PaymentMode == null ? string.Empty : invoiceDetail.PaymentMode;
            objResponseData.IssueDate = Convert.ToString(invoiceDetail.IssueDate);
            objResponseData.Latitude = invoiceDetail.Latitude == null ? string.Empty : invoiceDetail.Latitude;
            objResponseData.Longitude = invoiceDetail.Longitude == null ? string.Empty : invoiceDetail.Longitude;
            objResponseData.AmountTender = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.AmountTender)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.AmountTender));
            objResponseData.AmountChanges = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.AmountChanges)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.AmountChanges));
            objResponseData.Items = items;
            objResponseData.MerchantInfo = merchantInfo;
            objResponseData.SendVia = invoiceDetail.SendVia; ;
            // Subtotal and total are converted without the two-decimal rounding used for tax,
            // tender and change.
            objResponseData.SubTotalAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.SubTotalAmount)) ? 0 : Convert.ToDouble(invoiceDetail.SubTotalAmount);
            objResponseData.TotalAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TotalAmount)) ? 0 : Convert.ToDouble(invoiceDetail.TotalAmount);
            objResponseData.Reason = invoiceDetail.Reason == null ? string.Empty : invoiceDetail.Reason;
            objResponseData.CustomerFirstName = invoiceDetail.CustomerFirstName == null ? string.Empty : invoiceDetail.CustomerFirstName;
            objResponseData.CustomerLastName = invoiceDetail.CustomerLastName == null ? string.Empty : invoiceDetail.CustomerLastName;
            // Convert.ToDateTime turns a null DueDate into DateTime.MinValue, and the short date
            // text depends on the current culture.
            objResponseData.DueDate = Convert.ToDateTime(invoiceDetail.DueDate).ToShortDateString();
            objResponseData.CompanyName = invoiceDetail.CompanyName == null ? string.Empty : invoiceDetail.CompanyName;
            // Only the last four characters of the card number are returned, e.g. "123456789012"
            // gives "9012"; a null or empty number gives an empty string.
            objResponseData.CardNumber = string.IsNullOrEmpty(invoiceDetail.CardNumber) ? string.Empty : invoiceDetail.CardNumber.Substring(invoiceDetail.CardNumber.Length - 4, 4);
            objResponseData.Discount = Convert.ToDouble(invoiceDetail.Discount);
            // This assignment decides the TotalAmount that RemainingAmount is computed from below.
            objResponseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
            objResponseData.ActualTotalAmount = Convert.ToDouble(invoiceDetail.ActualTotalAmount);
            objResponseData.AllowCardOnFile = invoiceDetail.AllowCardOnFile == null ? false : invoiceDetail.AllowCardOnFile;
            objResponseData.IsShippingAddress = invoiceDetail.IsShippingAddress == null ? false : (bool)invoiceDetail.IsShippingAddress;
            objResponseData.TransactionId = invoiceDetail.TransactionId;
            // OpenOrderID is the invoice Id as text, so it always equals Id.
            objResponseData.OpenOrderID = Convert.ToString(invoiceDetail.Id);
            objResponseData.TipAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TipAmount)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TipAmount));

            // Without payment rows nothing counts as paid, so RemainingAmount later equals
            // TotalAmount unless the tender is a refund.
            if (paymentDetail == null)
            {
                objResponseData.PaidAmount = 0;
            }
            else
            {
                // Only rows whose status contains "success" in any letter case and whose
                // OrderNumber matches this invoice count; a null status is treated as empty and
                // never matches. E.g. rows of 30 "Success", 20 "Failed" and 50 "SUCCESS" for the
                // invoice give 80.
                objResponseData.PaidAmount = Convert.ToDouble(paymentDetail.Where(x => (x.PaymentStatus ?? "").ToLower().Contains("success") && x.OrderNumber == objResponseData.InvoiceNumber).Sum(x => x.PaidAmount));
            }

            // The response TenderType holds an empty string for a null TenderType, so ToLower is
            // never called on null. A refund always reports nothing remaining, whatever was paid.
            if (objResponseData.TenderType.ToLower().Equals("refund"))
            {
                objResponseData.RemainingAmount = 0;
            }
            else
            {
                // The subtraction is not clamped: a total of 100 with 80 paid leaves 20, and 120
                // paid would leave -20.
                objResponseData.RemainingAmount = objResponseData.TotalAmount - objResponseData.PaidAmount;
            }
            objResponseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
            objResponseData.IsSplitPayment = invoiceDetail.IsSplitPayment;
            // The merchant logo path stays unset when no merchant info is passed.
            if (merchantInfo != null)
            {
                objResponseData.MerchantLogoImagePath = merchantInfo.LogoImagePath;
            }

            // A non-null image name is prefixed with the configured base URL and "/"; a null one
            // is passed through as null.
            if (invoiceDetail.ImagePath != null)
            {
                objResponseData.ImagePath = ImagePath + "/" + invoiceDetail.ImagePath;
            }
            else {
                objResponseData.ImagePath = invoiceDetail.ImagePath;
            }

            // The response is always marked successful here; no field check above can change this
            // status.
            objCashReceiptResponse.Status = MessageLog.Success.ToString();
            objCashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;
            objResponseData.OrderDiscounts = orderDiscount;
            objResponseData.PaymentDetails = paymentDetail;

            objCashReceiptResponse.ResponseData = objResponseData;
            // This goes through objCashReceiptResponse.ResponseData, so it must follow the
            // assignment on the previous line, which points that property at objResponseData.
            objCashReceiptResponse.ResponseData.TransactionResponseModel = transactionResponseModel;
            ErrorLogging.LogInfo("Exit from SetResponseForTransaction method:");
            return objCashReceiptResponse;
        }

        /// <summary>
        /// Builds a reduced receipt response from the invoice alone: identifiers, status, tender,
        /// tax, amounts and tip, with the same null-to-empty and two-decimal rules as
        /// SetResponseForTransaction. It sets no receipt link, customer contact, items, merchant
        /// data, paid or remaining amount, and also always reports success.
        /// </summary>
        public CashReceiptResponse SetCardResponseForTransaction(InvoiceDetails invoiceDetail)
        {

            CashReceiptResponse objCashReceiptResponse = new CashReceiptResponse();
            CashReceiptResponseData objResponseData = new CashReceiptResponseData();
            objResponseData.Id = invoiceDetail.Id;
            objResponseData.InvoiceNumber = invoiceDetail.InvoiceNumber;
            objResponseData.ReceiptNumber = invoiceDetail.RecieptNumber == null ? string.Empty : invoiceDetail.RecieptNumber;
            objResponseData.PaymentStatus = invoiceDetail.PaymentStatus == null ? string.Empty : invoiceDetail.PaymentStatus;
            objResponseData.TenderType = invoiceDetail.TenderType == null ? string.Empty : invoiceDetail.TenderType;
            objResponseData.TaxPercentage = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TaxPercentage)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TaxPercentage));
            objResponseData.TaxAmount = String.IsNullOrEmpty(Convert.ToString(invoiceDetail.TaxAmount)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TaxAmount));
            objResponseData.MerchantId = invoiceDetail.MerchantId == null ? string.Empty : invoiceDetail.MerchantId;
            objResponseData.PaymentMode = invoiceDetail.PaymentMode == null ? string.Empty : invoiceDetail.PaymentMode;
            objResponseData.AmountTender = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.AmountTender)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.AmountTender));
            objResponseData.AmountChanges = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.AmountChanges)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.AmountChanges));
            objResponseData.SubTotalAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.SubTotalAmount)) ? 0 : Convert.ToDouble(invoiceDetail.SubTotalAmount);
            objResponseData.TotalAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TotalAmount)) ? 0 : Convert.ToDouble(invoiceDetail.TotalAmount);
            objResponseData.Discount = Convert.ToDouble(invoiceDetail.Discount);
            objResponseData.TotalAmount = Convert.ToDouble(invoiceDetail.TotalAmount);
            objResponseData.ActualTotalAmount = Convert.ToDouble(invoiceDetail.ActualTotalAmount);
            objResponseData.TipAmount = string.IsNullOrEmpty(Convert.ToString(invoiceDetail.TipAmount)) ? 0 : Convert.ToDouble(string.Format("{0:0.00}", invoiceDetail.TipAmount));
            objResponseData.TotalAmountPaid = invoiceDetail.TotalAmountPaid;
            objResponseData.IsSplitPayment = invoiceDetail.IsSplitPayment;
            objCashReceiptResponse.Status = MessageLog.Success.ToString();
            objCashReceiptResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess;

            objCashReceiptResponse.ResponseData = objResponseData;
            // The logged text is the same as in SetResponseForTransaction.
            ErrorLogging.LogInfo("Exit from SetResponseForTransaction method:");
            return objCashReceiptResponse;
        }
        /// <summary>
        /// Notifies the customer and the merchant that a subscription was saved for recurring
        /// payment, quoting its Amount and NextChargeDate. Any exception, including one from a
        /// send, is caught and logged, so the caller never sees a failure and sends after the
        /// failing step are skipped.
        /// </summary>
        public void GenerateResponseForRecurring(MobileSubscriptionDetails mobileSubscriptionDetails, MobileApp.Model.MerchantInfo objMerchantInfo, String AppName)
        {
            SendMessageDetail objSendMessageDetail = new SendMessageDetail();
            String smsText = string.Empty;
            String MerchansmsText = string.Empty;
            String mailBody = string.Empty;
            String ccEmailId = string.Empty;
            string MerchantmailBody = string.Empty;
            string Subject = string.Empty;
            EmailRequest mailObj = new EmailRequest();
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for mobileSubscriptionDetails:" + new JavaScriptSerializer().Serialize(mobileSubscriptionDetails));
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for Invoice Details: " + new JavaScriptSerializer().Serialize(mobileSubscriptionDetails));
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for Merchant Info Details: " + new JavaScriptSerializer().Serialize(objMerchantInfo));

            try
            {
                // The language comes from the merchant's user id and sub-user flag; only "MX" in
                // any letter case selects the Spanish texts, any other value the English ones.
                if (GetUserLanguage(Convert.ToInt32(objMerchantInfo.UserId), Convert.ToBoolean(objMerchantInfo.IsSubuser)).ToUpper().Equals("MX"))
                {
                    smsText = "Hola ,\n Los detalles de su suscripción se han guardado. Sus detalles de suscripción programados para el pago recurrente con la cantidad $" + mobileSubscriptionDetails.Amount + ". Pago cargado en " + mobileSubscriptionDetails.NextChargeDate + " \n Para detener su pago recurrente por favor contacte al administrador.";
                    mailBody = "<html>Hello, <br/> Los detalles de su suscripción se han guardado.<br/>" +
                          "<p>Sus detalles de suscripción programados para el pago recurrente con la cantidad $" + HtmlText(mobileSubscriptionDetails.Amount) + ". Pago cargado en " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + "</p>"
                         + "Para detener su pago recurrente por favor contacte al administrador." + "<br/><br/><br/><br/><br/>Regards<br/>AldaTix Support" + "</p></body></html>";

                    MerchantmailBody = "<html>Hola " + HtmlText(objMerchantInfo.FirstName) + ",<br/><p>Los detalles de la suscripción se guardaron y se programaron para pagos recurrentes " +
                                 " con la cantidad $" + HtmlText(mobileSubscriptionDetails.Amount) + ". La fecha de pago recurrente es"
                                    + HtmlText(mobileSubscriptionDetails.NextChargeDate) + "Para detener su pago recurrente por favor contacte al administrador. </p>" + "<br/><br/><br/><br/>Saludos<br/>AldaTix Support" + "</p></body></html>";
                    Subject = "Transacción de pago recurrente";
                    MerchansmsText = "Hola " + objMerchantInfo.FirstName + ",\n Los detalles de la suscripción se guardaron y se programaron para pagos recurrentes con la cantidad $" + mobileSubscriptionDetails.Amount + ". La fecha de pago recurrente es " + mobileSubscriptionDetails.NextChargeDate;
                }
                else
                {
                    smsText = " Hello \n Your Subscription details has been saved. \n Your subscription details scheduled for recurring payment with Amount $" + mobileSubscriptionDetails.Amount + ". Payment charged on " + mobileSubscriptionDetails.NextChargeDate + " \n for stop your recurring payment please contact to administrator.";
                    mailBody = "<html>Hello, <br/> Your Subscription details has been saved.<br/>" +
                          "<p>Your subscription details scheduled for recurring payment " +
                                " with Amount $" + HtmlText(mobileSubscriptionDetails.Amount) + ". "
                                       + "Payment charged on " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + "</p>"
                                       + " for stop your recurring payment please contact to administrator." + "<br/><br/><br/><br/><br/>Regards<br/>AldaTix Support" + "</p></body></html>";

                    MerchantmailBody = "<html><body><br>" + "Hello " + HtmlText(objMerchantInfo.FirstName) + ", <br/>  Subscription details has been saved and it scheduled for recurring payment with Amount $" + HtmlText(mobileSubscriptionDetails.Amount) + ". Recurring payment date is " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + " <br/><br/><br/><br/><br/>Regards<br/>AldaTix Support" + "</p></body></html>";
                    Subject = "Recurring Payment Transaction";
                    MerchansmsText = "Hello " + objMerchantInfo.FirstName + ",\n Subscription details has been saved and it scheduled for recurring payment with Amount $" + mobileSubscriptionDetails.Amount + ". Recurring payment date is " + mobileSubscriptionDetails.NextChargeDate;

                }
                // SetEmailConfiguration replaces the EmailRequest created above, so the body and
                // subject must be set after this call.
                mailObj = SetEmailConfiguration();
                mailObj.Body = mailBody;
                mailObj.Subject = Subject;
                // With both an email address and a mobile number the customer gets SMS and email;
                // with one of them only that channel is used, and with neither nothing is sent to
                // the customer.
                if (!string.IsNullOrEmpty(mobileSubscriptionDetails.ReceiptEmailId) && !string.IsNullOrEmpty(mobileSubscriptionDetails.ReceiptMobileNumber))
                {

                    objSendMessageDetail.SendTwilioMessage(mobileSubscriptionDetails.ReceiptMobileNumber, smsText);
                    mailObj.ToEmailId = mobileSubscriptionDetails.ReceiptEmailId;
                    // ccEmailId stays empty in this method, and a null subscription UserId is
                    // passed as 0.
                    SendEmail(mailObj, "GenerateResponseForRecurring", AppName, mobileSubscriptionDetails.UserId ?? 0, ccEmailId);
                }
                else if (!string.IsNullOrEmpty(mobileSubscriptionDetails.ReceiptEmailId))
                {
                    mailObj.ToEmailId = mobileSubscriptionDetails.ReceiptEmailId;
                    SendEmail(mailObj, "GenerateResponseForRecurring", AppName, mobileSubscriptionDetails.UserId ?? 0, ccEmailId);
                }
                else if (!string.IsNullOrEmpty(mobileSubscriptionDetails.ReceiptMobileNumber))
                {
                    objSendMessageDetail.SendTwilioMessage(mobileSubscriptionDetails.ReceiptMobileNumber, smsText);
                }

                // The same EmailRequest is reused: the customer mail has already gone out above,
                // so overwriting the body and address here only affects the merchant mail, which
                // keeps the customer subject.
                if (!string.IsNullOrEmpty(objMerchantInfo.EmailId))
                {
                    mailObj.Body = MerchantmailBody;
                    // The alternate address is used only when it is non-empty and IsNotification
                    // is true; otherwise the main EmailId receives the mail.
                    mailObj.ToEmailId = !string.IsNullOrEmpty(objMerchantInfo.AlternateEmailId) && objMerchantInfo.IsNotification ? objMerchantInfo.AlternateEmailId : objMerchantInfo.EmailId;
                    SendEmail(mailObj, "GenerateResponseForRecurring for Merchant", AppName, mobileSubscriptionDetails.UserId ?? 0, ccEmailId);
                }

                // The merchant SMS text is set with the language texts above.
                if (!string.IsNullOrEmpty(objMerchantInfo.PhoneNumber))
                {
                    objSendMessageDetail.SendTwilioMessage(objMerchantInfo.PhoneNumber, MerchansmsText);
                }
                ErrorLogging.LogInfo("Exit from GenerateResponseForRecurring Method");
            }
            catch (Exception ex)
            {
                // Errors are only logged; nothing is rethrown or returned to report that a notice
                // was not sent.
                ErrorLogging.LogError(ex);
            }
        }
        /// <summary>
        /// Notifies the customer and the merchant that an invoice was scheduled for recurring
        /// payment on NextChargeDate. Unlike GenerateResponseForRecurring, the customer channel
        /// follows the invoice's SendVia setting, the language follows the invoice's user rather
        /// than the merchant's, and the userId argument is what SendEmail receives.
        /// </summary>
        public void GenerateResponseForRecurringTransaction(MobileSubscriptionDetails mobileSubscriptionDetails, InvoiceDetails objInvoiceDetails, MobileApp.Model.MerchantInfo objMerchantInfo, String AppName,int userId)
        {
            string CustsmsText = string.Empty;
            String MerchansmsText = string.Empty;
            String ccEmailId = string.Empty;
            SendMessageDetail objSendMessageDetail = new SendMessageDetail();
            EmailRequest mailObj = new EmailRequest();
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for mobileSubscriptionDetails:" + new JavaScriptSerializer().Serialize(mobileSubscriptionDetails));
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for Invoice Details: " + new JavaScriptSerializer().Serialize(mobileSubscriptionDetails));
            ErrorLogging.LogInfo("Generate Response For Recurring Transaction Request for Merchant Info Details: " + new JavaScriptSerializer().Serialize(objMerchantInfo));

            String mailBody = string.Empty;
            string MerchantMailBody = string.Empty;
            try
            {
                // Only "MX" in any letter case from GetUserLanguage selects the Spanish texts;
                // every other value gives English.
                if (GetUserLanguage(Convert.ToInt32(objInvoiceDetails.UserId), Convert.ToBoolean(objInvoiceDetails.IsSubUser)).ToUpper().Equals("MX"))
                {
                    CustsmsText = "Hola " + objInvoiceDetails.CustomerFirstName + " " + objInvoiceDetails.CustomerLastName + ",\n Su número de factura " + objInvoiceDetails.InvoiceNumber + " programado para el pago recurrente. pago reflejado en " + mobileSubscriptionDetails.NextChargeDate + "\n Saludos \n AldaTix Support";
                    MerchansmsText = "Hola " + objMerchantInfo.FirstName + ",\n Pago recurrente de la factura " + objInvoiceDetails.InvoiceNumber + " programado para el pago recurrente. La fecha de pago recurrente es " + mobileSubscriptionDetails.NextChargeDate;
                    mailBody = "<html>Hola " + HtmlText(objInvoiceDetails.CustomerFirstName) + " " + HtmlText(objInvoiceDetails.CustomerLastName) + ",<br/><p>Su número de factura" + HtmlText(objInvoiceDetails.InvoiceNumber) + " programado para el pago recurrente. pago reflejado en " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + "</p>" + "<br/><br/><br/><br/>Saludos<br/>AldaTix Support" + "</p></body></html>";
                    MerchantMailBody = "<html>Hola " + HtmlText(objMerchantInfo.FirstName) + ",<br/><p>Pago recurrente de la factura." + HtmlText(objInvoiceDetails.InvoiceNumber) + "programado para el pago recurrente. La fecha de pago recurrente es " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + "</p>" + "<br/><br/><br/><br/>Saludos<br/>AldaTix Support" + "</p></body></html>";

                }
                else
                {
                    CustsmsText = " Hello " + objInvoiceDetails.CustomerFirstName + " " + objInvoiceDetails.CustomerLastName + ",\n Your Invoice number " + objInvoiceDetails.InvoiceNumber + " Scheduled for recurring payment. Payment reflect on " + mobileSubscriptionDetails.NextChargeDate;
                    MerchansmsText = "Hello " + objMerchantInfo.FirstName + ",\n Recurring payment of invoice " + objInvoiceDetails.InvoiceNumber + " scheduled for recurring payment. Recurring payment date is " + mobileSubscriptionDetails.NextChargeDate;
                    mailBody = "<html>Hello " + HtmlText(objInvoiceDetails.CustomerFirstName) + " " + HtmlText(objInvoiceDetails.CustomerLastName) + ",<br/><p>Your Invoice number " + HtmlText(objInvoiceDetails.InvoiceNumber) +
                        " Scheduled for recurring payment. Recurring Payment date on " + HtmlText(mobileSubscriptionDetails.NextChargeDate)  + "</p>"
                       + " for stop you recurring payment please contact to administrator." + "<br/><br/><br/><br/><br/>Regards<br/>AldaTix Support" + "</p></body></html>";

                    MerchantMailBody = "<html><body><br>" + "Hello " + HtmlText(objMerchantInfo.FirstName) + ", <br/>  Recurring payment of invoice   " + HtmlText(objInvoiceDetails.InvoiceNumber) + " scheduled for recurring payment. Recurring payment date is " + HtmlText(mobileSubscriptionDetails.NextChargeDate) + " <br/><br/><br/><br/><br/>Regards<br/>AldaTix Support" + "</p></body></html>";

                }
                mailObj = SetEmailConfiguration();
                mailObj.Body = mailBody;
                // The subject is fixed English text for both languages and is shared by the
                // customer and merchant mails.
                mailObj.Subject = "Recurring Payment through invoice";

                // SendVia is compared case-insensitively with the names of MessageLog.sms, email
                // and both, and must be non-null since ToUpper is called on it. If the chosen
                // channel lacks its contact data, or "both" lacks either one, the customer gets
                // nothing while the merchant notices below still go out.
                if (objInvoiceDetails.SendVia.ToUpper().Equals(MessageLog.sms.ToString().ToUpper()) && !string.IsNullOrEmpty(objInvoiceDetails.CustomerMobileNumber))
                {
                    objSendMessageDetail.SendTwilioMessage(objInvoiceDetails.CustomerMobileNumber, CustsmsText);
                }
                else if (objInvoiceDetails.SendVia.ToUpper().Equals(MessageLog.email.ToString().ToUpper()) && !string.IsNullOrEmpty(objInvoiceDetails.CustomerEmailId))
                {
                    mailObj.ToEmailId = objInvoiceDetails.CustomerEmailId;
                    SendEmail(mailObj, "GenerateResponseForRecurringTransaction", AppName, userId, ccEmailId);
                }
                else if (objInvoiceDetails.SendVia.ToUpper().Equals(MessageLog.both.ToString().ToUpper()) && !string.IsNullOrEmpty(objInvoiceDetails.CustomerEmailId) && !string.IsNullOrEmpty(objInvoiceDetails.CustomerMobileNumber))
                {
                    objSendMessageDetail.SendTwilioMessage(objInvoiceDetails.CustomerMobileNumber ,CustsmsText);
                    mailObj.ToEmailId = objInvoiceDetails.CustomerEmailId;
                    SendEmail(mailObj, "GenerateResponseForRecurringTransaction for Customer", AppName, userId, ccEmailId);
                }

                if (!string.IsNullOrEmpty(objMerchantInfo.EmailId))
                {
                    // The customer mail has already been sent, so swapping body and address on the
                    // shared EmailRequest is safe at this point.
                    mailObj.Body = MerchantMailBody;
                    // The alternate address wins only when it is non-empty and IsNotification is
                    // true, matching the rule in GenerateResponseForRecurring.
                    mailObj.ToEmailId = !string.IsNullOrEmpty(objMerchantInfo.AlternateEmailId) && objMerchantInfo.IsNotification ? objMerchantInfo.AlternateEmailId : objMerchantInfo.EmailId;
                    SendEmail(mailObj, "GenerateResponseForRecurringTransaction for Merchant", AppName, userId, ccEmailId);
                }

                // The merchant SMS goes out whenever a phone number is present, independently of
                // whether the merchant mail was sent.
                if (!string.IsNullOrEmpty(objMerchantInfo.PhoneNumber))
                {
                    objSendMessageDetail.SendTwilioMessage(objMerchantInfo.PhoneNumber, MerchansmsText);
                }
                ErrorLogging.LogInfo("Exit from GenerateResponseForRecurringTransaction Method");
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }
        }

        /// <summary>
        /// Converts any value to text and HTML-encodes it for the mail bodies, e.g. "A&amp;B"
        /// becomes "A&amp;amp;B" and "&lt;b&gt;" becomes "&amp;lt;b&amp;gt;". A null value gives an
        /// empty string, so missing names or dates leave gaps rather than failing.
        /// </summary>
        private static string HtmlText(object value)
        {
            return WebUtility.HtmlEncode(Convert.ToString(value));
        }

    }
}
