/*
 * Handles four jobs for the mobile data layer: sending an ACH payment, looking up a card's type by
 * BIN, finding gift-card logo and background image URLs, and walking decrypted EMV IC data to pull
 * out one trailing character. The ACH path resolves the merchant, builds an ACHRequest mostly from
 * app settings, sends it, saves a MobileACHSendMoneyDetails row whatever the outcome, and only on
 * approval sends an email and text. GetCardTypeFromGlobalBin parses a key=value server reply and
 * passes the indicator to checkCardTypeWithIndicator. The two EMV methods use the same loop over
 * GetTagNameFromIcDecryptedData and getTagValueWithTagName and differ only in logging and
 * exception handling.
 */
using MobileApp.Model;
using MobileApp.Utility;
using System;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using TwilioMessageServices.BusinessLayer;
using WCFParadigmGateway.Utility;

namespace MobileApp.DAL
{
    public partial class DLDetails
    {
        /// <summary>
        /// Sends an ACH payment for the mobile user and returns a localized success or failure. Any
        /// exception turns the response into the failed status. That includes one thrown by email
        /// or text delivery after the server already approved the payment.
        /// </summary>
        public ACHInvoiceResponse ProcessMobileACHRequst(MobileACHRequest objMobileACHRequest, string header)
        {
            ErrorLogging.LogInfo("ProcessMobileAchRequest Request: UserId=" + objMobileACHRequest.UserId + ", Amount=" + objMobileACHRequest.Amount);
            ACHInvoiceResponse resp = new ACHInvoiceResponse();
            ACHRequest request = new ACHRequest();
            MerchantInfo merchantInfo = new MerchantInfo();
            ACHResponse response = new ACHResponse();
            MobileACHSendMoneyDetails mobileInvoiceDetils = new MobileACHSendMoneyDetails();
            EmailRequest objEmailRequest = new EmailRequest();
            SendMessageDetail messageHelpr = new SendMessageDetail();
            string txtBody = string.Empty;
            string txtsubject = string.Empty;
            string txtAttach = string.Empty;
            // Stays empty unless a merchant row is found, so resource lookups then use an empty
            // language.
            string Language = string.Empty;
            try
            {
                using (var dbContext = new MobileApp_Entities())
                {
                    usp_MultipleMobileMerchantIdByEmailId_Result merchantDetail;
                    // A sub-user pays as its parent: the parent id replaces UserId on the caller's
                    // request object, so later uses of objMobileACHRequest.UserId, such as
                    // merchant info and SendEmail, also see the parent.
                    if (objMobileACHRequest.IsSubUser != true)
                    {
                        request.UserID = objMobileACHRequest.UserId;
                    }
                    else
                    {
                        int ParentUserId = Convert.ToInt32(dbContext.MobileUserDetails.Where(x => x.SubUserId == objMobileACHRequest.UserId).FirstOrDefault().Parent_UserId);
                        objMobileACHRequest.UserId = ParentUserId;
                        request.UserID = objMobileACHRequest.UserId;
                    }
                    // Looked up by logged-in name and ParentUserId, not by the resolved UserId. It
                    // only supplies the language.
                    merchantDetail = dbContext.usp_MultipleMobileMerchantIdByEmailId(objMobileACHRequest.LoggedInUserName, objMobileACHRequest.ParentUserId).FirstOrDefault();

                    if (!Object.Equals(merchantDetail, null))
                    {
                        Language = GetUserLanguage(Convert.ToInt32(merchantDetail.UserId), Convert.ToBoolean(merchantDetail.IsSubUser));
                    }
                    // Merchant contact and name data for the resolved user. If no row is found
                    // merchantInfo is null, the FirstName read below throws, and the catch reports
                    // failure before any server call.
                    merchantInfo = dbContext.usp_MobileMerchantInfoByUserId(Convert.ToInt32(objMobileACHRequest.UserId), false).Select(x => new MerchantInfo
                    {
                        Address = x.Address,
                        AlternateEmailId = x.AlternateEmailId,
                        EmailId = x.EmailId,
                        CountryCode = x.UpdatedCountryCode,
                        FirstName = x.FirstName,
                        LastName = x.LastName,
                        UserFullName = x.UserFullName,
                        TerminalId = x.TerminalId,
                        MerchantId = x.MerchantId,
                        IsNotification = Convert.ToBoolean(x.IsNotification),
                        MerchantName = x.MerchantName,
                        PhoneNumber = x.PhoneNumber,
                        SaleTax = x.SaleTax,
                        MunicipalTax = x.MunicipalTaxs,
                        ServiceTax = x.ServiceTax,
                        ReduceStateTax = Convert.ToDouble(x.ReducedStateTax),
                        IsTaxesEnables = x.IsTaxesEnables,
                        IsCustomerInformationEnable = Convert.ToBoolean(x.IsCustomerInformationEnable),
                        RcCustomerHeaderText = (x.RcCustomHeaderText == null) ? string.Empty : x.RcCustomHeaderText,
                        RcCustomerFooterText = (x.RcCustomFooterText == null) ? string.Empty : x.RcCustomFooterText,
                    }).FirstOrDefault();
                    request.TERMINAL_ID = string.Empty;
                    request.ACCOUNT_TYPE = objMobileACHRequest.AccountType;
                    request.ACCOUNT_NUMBER = objMobileACHRequest.AccountNumber;
                    // The amount is sent with a leading minus sign, so an Amount of 25.50 goes out
                    // as "-25.50".
                    request.CHECK_AMOUNT = "-" + Convert.ToString(objMobileACHRequest.Amount);
                    request.ROUTING_NUMBER = objMobileACHRequest.RoutingNumber;
                    // Identifier, SEC code, check number, address and company fields come from app
                    // settings rather than the request. A missing key makes ToString throw, which
                    // ends in the catch.
                    request.IDENTIFIER = ConfigurationManager.AppSettings["IDENTIFIER"].ToString();
                    request.SEC_CODE = ConfigurationManager.AppSettings["SecCode"].ToString();
                    request.CHECK_NUMBER = ConfigurationManager.AppSettings["CHECK_NUMBER"].ToString();
                    request.CITY = ConfigurationManager.AppSettings["CITY"].ToString();
                    request.STATE = ConfigurationManager.AppSettings["STATE"].ToString();
                    request.PHONE_NUMBER = ConfigurationManager.AppSettings["PHONE_NUMBER"].ToString();
                    request.ZIP = ConfigurationManager.AppSettings["ZIP"].ToString();
                    request.COURTESY_CARD_ID = string.Empty;
                    request.COMPANY_NAME = ConfigurationManager.AppSettings["CompanyName"].ToString();
                    request.ADDRESS1 = ConfigurationManager.AppSettings["ADDRESS1"].ToString();
                    request.ADDRESS2 = ConfigurationManager.AppSettings["ADDRESS2"].ToString();
                    request.DL_NUMBER = string.Empty;
                    request.FIRST_NAME = merchantInfo.FirstName;
                    request.LAST_NAME = merchantInfo.LastName;

                    // The reply's ResultId and Result feed both the saved record and the approval
                    // check below.
                    response = GenericHandler.SendACHServer(request, header);
                    mobileInvoiceDetils.AccountNumber = request.ACCOUNT_NUMBER;
                    mobileInvoiceDetils.RoutingNumber = request.ROUTING_NUMBER;
                    mobileInvoiceDetils.RequestId = response.ResultId;
                    mobileInvoiceDetils.CreatedBy = objMobileACHRequest.LoggedInUserName;
                    mobileInvoiceDetils.CreatedDate = System.DateTime.UtcNow;
                    // The invoice number and receipt number each come from Get6Digits. With two
                    // six-character values, the 12-character join gives characters at positions 2
                    // through 10 as a 9-character receipt number.
                    mobileInvoiceDetils.InvoiceNumber = Get6Digits();
                    mobileInvoiceDetils.ReceiptNumber = (Get6Digits() + Get6Digits()).Substring(2, 9);
                    mobileInvoiceDetils.Amount = Convert.ToDecimal(objMobileACHRequest.Amount);
                    // The raw result text is stored as the payment status, so declined attempts
                    // are recorded too.
                    mobileInvoiceDetils.PaymentStatus = response.Result.ToString();

                    dbContext.MobileACHSendMoneyDetails.Add(mobileInvoiceDetils);
                    // Saved before the result is checked, so every attempt that reached the server
                    // leaves a row.
                    dbContext.SaveChanges();

                    // Compared case-insensitively, so "Approval" and "APPROVAL" both count. Any
                    // other result takes the failure branch without email or text.
                    if (response.Result.ToString().ToLower().Equals("approval"))
                    {
                        string txtBodySend = string.Empty;
                        // "MX" picks the Spanish email body and subject. The text-message body
                        // stays English in both branches.
                        if (Language.ToUpper().Equals("MX"))
                        {
                            txtBodySend = " Hello " + merchantInfo.FirstName + " " + merchantInfo.LastName + ",\n You have sent money through ACH Payment. Account number is " + objMobileACHRequest.AccountNumber + " Routing number is " + objMobileACHRequest.RoutingNumber + " with Amount $" + objMobileACHRequest.Amount + ". Invoice Number: " + mobileInvoiceDetils.InvoiceNumber + " and Request Id: " + response.ResultId;
                            txtBody = "<html><body><br>"
                                  + " Hola " + merchantInfo.FirstName + " " + merchantInfo.LastName + ", <br/>"
                                  + " Has enviado dinero a través de Pago ACH. Número de cuenta es " + objMobileACHRequest.AccountNumber + " "
                                  + "El número de ruta es " + objMobileACHRequest.RoutingNumber + " con Monto $"
                                  + objMobileACHRequest.Amount + ". "
                                  + "Número de factura:" + mobileInvoiceDetils.InvoiceNumber + " y solicitud de identificación:" + response.ResultId + "<br/>"
                                  + "<br/>"
                                  + "<br/>"
                                  + "<br/>"
                                  + "<br/>"
                                  + "Regards<br/>"
                                  + "BelviriaGo Support</p></body></html>";

                            txtsubject = "Dinero pagado a través de ACH.";


                        }
                        else
                        {
                            txtBodySend = " Hello " + merchantInfo.FirstName + " " + merchantInfo.LastName + ",\n You have paid money through ACH Payment. Account number is " + objMobileACHRequest.AccountNumber + " Routing number is " + objMobileACHRequest.RoutingNumber + " with Amount $" + objMobileACHRequest.Amount + ". Invoice Number: " + mobileInvoiceDetils.InvoiceNumber + " and Request Id: " + response.ResultId;
                            txtBody = "<html><body><br>"
                                 + " Hello " + merchantInfo.FirstName + " " + merchantInfo.LastName + ", <br/>"
                                 + " You have sent money through ACH Payment. Account number is " + objMobileACHRequest.AccountNumber + " "
                                 + "Routing number is " + objMobileACHRequest.RoutingNumber + " with Amount $"
                                 + objMobileACHRequest.Amount + ". "
                                 + "Invoice Number: " + mobileInvoiceDetils.InvoiceNumber + " and Request Id: " + response.ResultId + "<br/>"
                                 + "<br/>"
                                 + "<br/>"
                                 + "<br/>"
                                 + "<br/>"
                                 + "Regards<br/>"
                                 + "BelviriaGo Support</p></body></html>";

                            txtsubject = "Paid Money through ACH.";
                        }
                        objEmailRequest = SetEmailConfiguration();
                        objEmailRequest.Body = txtBody;
                        objEmailRequest.Subject = txtsubject;
                        // With notifications on, the alternate address is used when it is
                        // non-empty, otherwise the primary email. With notifications off, the
                        // primary email is always used.
                        if (merchantInfo.IsNotification)
                        {
                            objEmailRequest.ToEmailId = string.IsNullOrEmpty(merchantInfo.AlternateEmailId) ? merchantInfo.EmailId : merchantInfo.AlternateEmailId;
                        }
                        else
                        {
                            objEmailRequest.ToEmailId = merchantInfo.EmailId;
                        }

                        SendEmail(objEmailRequest, "ProcessMobileACHRequst  for merchant.", objMobileACHRequest.AppName, objMobileACHRequest.UserId, txtAttach);
                        // A text is only sent when a phone number is stored.
                        if (!string.IsNullOrEmpty(merchantInfo.PhoneNumber))
                        {
                            messageHelpr.SendTwilioMessage(merchantInfo.PhoneNumber, txtBodySend);
                        }
                        resp.Status = GenericHandler.GetResourceValue("Success", Language);
                        resp.StatusCode = MobileAppStaticValue.statusCodeSuccess;


                        ErrorLogging.LogInfo("ProcessMobileAchRequest Response:" + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(resp));
                    }
                    else
                    {
                        resp.Status = GenericHandler.GetResourceValue("Failed", Language);
                        resp.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        resp.Message = GenericHandler.GetResourceValue("ACHPaymentFailed", Language);
                    }
                }

            }
            catch (Exception Ex)
            {
                resp.Status = GenericHandler.GetResourceValue("Failed", Language);
                resp.StatusCode = MobileAppStaticValue.statusCodeFailed;
                resp.Message = GenericHandler.GetResourceValue("ACHPaymentFailed", Language);
                ErrorLogging.LogError(Ex);
            }
            return resp;
        }

        /// <summary>
        /// Asks the "Globalbin" server about a card and maps its indicator to Credit, Debit, empty,
        /// or "NA". The reply is read as '&amp;'-separated key=value pairs: pair 0 holds the
        /// response code and pair 4 the card indicator. For "A=1&amp;B=x&amp;C=y&amp;D=z&amp;E=C",
        /// the code is "1" and the indicator "C".
        /// </summary>
        public string GetCardTypeFromGlobalBin(string cardNumber, string merchantId, string terminalId, int userId)
        {
            // S00 is fixed at 113. S01 to S04 carry the user id, card number, merchant id and
            // terminal id in that order.
            string strReq = "S00=113&S01=" + userId + "&S02=" + cardNumber + "&S03=" + merchantId + "&S04=" + terminalId;
            string cardType = string.Empty;
            string resp = GenericHandler.SendToServer(strReq, "Globalbin", true);
            if (resp.Contains('&'))
            {
                string[] respData = resp.Split('&');
                string responseCode = respData[0].Split('=')[1].ToString();
                string cardIndcator = respData[4].Split('=')[1].ToString();
                // Only code "1" maps the indicator. Any other code yields "NA" without reading the
                // indicator's meaning.
                if (responseCode.Equals("1"))
                {
                    // The indicator is trimmed and lower-cased first, because
                    // checkCardTypeWithIndicator compares against lower-cased constants.
                    cardType = checkCardTypeWithIndicator(cardIndcator.Trim().ToLower());
                }
                else
                {
                    cardType = "NA";
                }
            }
            else
            {
                // When the reply has no '&', backslashes are stripped before the same split and
                // parse.
                string[] respData = resp.Replace("&", "&").Replace("\\", "").Split('&');
                string responseCode = respData[0].Split('=')[1].ToString();
                string cardIndcator = respData[4].Split('=')[1].ToString();
                if (responseCode.Equals("1"))
                {
                    cardType = checkCardTypeWithIndicator(cardIndcator.Trim().ToLower());
                }
                else
                {
                    cardType = "NA";
                }
            }

            return cardType;
        }

        /// <summary>
        /// Maps an already lower-cased indicator to a card type. The constants suffixed C, R and X
        /// give Credit. E, H, J, K, L, M, N, O, P and S give Debit. Any other value, including
        /// empty, returns an empty string. Each constant is lower-cased before comparing, so a
        /// mixed-case input never matches.
        /// </summary>
        public string checkCardTypeWithIndicator(string value)
        {
            string cardType = string.Empty;
            if (value.Equals(MobileAppStaticValue.cardIndicatior_C.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_R.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_X.ToString().ToLower()))
            {
                cardType = MobileAppStaticValue.Credit.ToString();
            }
            else if (value.Equals(MobileAppStaticValue.cardIndicatior_E.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_H.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_J.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_K.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_L.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_M.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_N.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_O.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_P.ToString().ToLower()) || value.Equals(MobileAppStaticValue.cardIndicatior_S.ToString().ToLower()))
            {
                cardType = MobileAppStaticValue.Debit.ToString();
            }
            return cardType;
        }

        /// <summary>
        /// Builds public URLs for a merchant's gift-card logo and background and substitutes
        /// configured default images when the files are not in the bucket. The merchantId argument
        /// is overwritten from the database and never read before that.
        /// </summary>
        public DigitalGiftCardImageResponse GetGiftCardMerchantLogoImage(string merchantId, string LoggedInUserName, int ParentUserId)
        {

            DigitalGiftCardImageResponse objDigitalGiftCardImageResponse = new DigitalGiftCardImageResponse();
            DigitalGiftCardImageResponseData objDigitalGiftCardImageResponseData = new DigitalGiftCardImageResponseData();
            string Language = string.Empty;
            int userId = 0;
            try
            {
                string BucketLogoPath = ConfigurationManager.AppSettings["BucketPath"];
                string BucketLogoPath1 = "/Logo";
                using (var dbContext = new MobileApp_Entities())
                {
                    var merchantDetail = dbContext.usp_MultipleMobileMerchantIdByEmailId(LoggedInUserName, ParentUserId).FirstOrDefault();
                    // A sub-user's images belong to its parent, so Parent_UserId becomes the
                    // lookup id. Otherwise UserId is used, with null becoming 0.
                    if (merchantDetail.IsSubUser == true)
                    {
                        userId = Convert.ToInt32(merchantDetail.Parent_UserId);
                    }
                    else
                    {
                        userId = merchantDetail.UserId ?? 0;
                    }
                    merchantId = merchantDetail.MerchantId;
                    if (!Object.Equals(merchantDetail, null))
                    {
                        Language = GetUserLanguage(Convert.ToInt32(merchantDetail.UserId), Convert.ToBoolean(merchantDetail.IsSubUser));
                    }
                    // Reads the stored file names for the resolved user. No row gives the
                    // LogoImagenotfound failure below.
                    var responseData = dbContext.User.Where(x => x.UserId == userId).Select(x => new DigitalGiftCardImageResponseData
                    {
                        BackgroundImagePath = x.BackgroundImagePath,
                        LogoImagePath = x.LogoImagePath,
                        UserId = x.UserId,
                        MerchantId = x.CreditMerchantID
                    }).FirstOrDefault();

                    if (!Object.Equals(responseData, null))
                    {

                        // For user 42 with logo "a.png", the URL is BucketPath + "42/Logo/a.png".
                        // The background follows the same pattern with "GiftCard/42/GiftCard/". An
                        // empty file name leaves the URL ending in "/".
                        string BackGroundPath = "GiftCard/" + responseData.UserId + "/GiftCard";

                        objDigitalGiftCardImageResponseData.LogoImagePath = BucketLogoPath + responseData.UserId + BucketLogoPath1 + "/" + ((!string.IsNullOrEmpty(responseData.LogoImagePath)) ? responseData.LogoImagePath : string.Empty);
                        objDigitalGiftCardImageResponseData.BackgroundImagePath = BucketLogoPath + BackGroundPath + "/" + ((!string.IsNullOrEmpty(responseData.BackgroundImagePath)) ? responseData.BackgroundImagePath : string.Empty);

                        // The existence check uses the bucket key without the BucketPath prefix,
                        // for example "42/Logo/a.png", while the URL built above includes it.
                        string LogoPath = responseData.UserId + BucketLogoPath1 + "/" + responseData.LogoImagePath;
                        var config = System.Configuration.ConfigurationManager.AppSettings;
                        string bucketName = config["BucketName"];
                        // A missing logo or background falls back to the BucketLogoImage or
                        // BucketBackgroundImage setting. The two files are checked independently.
                        if (!WCFParadigmGateway.Utility.S3Bucket.Exists(LogoPath, bucketName))
                        {
                            objDigitalGiftCardImageResponseData.LogoImagePath = ConfigurationManager.AppSettings["BucketLogoImage"];
                        }
                        if (!WCFParadigmGateway.Utility.S3Bucket.Exists((BackGroundPath + "/" + responseData.BackgroundImagePath), bucketName))
                        {
                            objDigitalGiftCardImageResponseData.BackgroundImagePath = ConfigurationManager.AppSettings["BucketBackgroundImage"];
                        }

                        objDigitalGiftCardImageResponse.ResponseData = objDigitalGiftCardImageResponseData;
                        objDigitalGiftCardImageResponse.Status = GenericHandler.GetResourceValue("Success", Language);
                        objDigitalGiftCardImageResponse.StatusCode = MobileAppStaticValue.statusCodeSuccess.ToString();
                    }
                    else
                    {
                        objDigitalGiftCardImageResponse.Status = GenericHandler.GetResourceValue("Failed", Language);
                        objDigitalGiftCardImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                        objDigitalGiftCardImageResponse.Message = GenericHandler.GetResourceValue("LogoImagenotfound", Language);
                    }
                    dbContext.Dispose();
                }
            }
            catch (Exception Ex)
            {
                // The catch path uses a fixed English message instead of a localized resource,
                // since Language may not be known yet.
                objDigitalGiftCardImageResponse.Status = MessageLog.Failed.ToString();
                objDigitalGiftCardImageResponse.StatusCode = MobileAppStaticValue.statusCodeFailed;
                objDigitalGiftCardImageResponse.Message = "Logo Image Not found";
                Utility.ErrorLogging.LogError(Ex);
            }
            return objDigitalGiftCardImageResponse;
        }

        /// <summary>
        /// Walks decrypted contact IC data and returns one character. That character is the last
        /// one of the concatenated tag values, and only when their total length is odd; otherwise
        /// the result is an empty string. The first tag is found on the whole input, and its name
        /// plus value are removed before looping. There is no try/catch here, so errors from the
        /// helpers or indexing reach the caller.
        /// </summary>
        public string GetEMVContactTagDataFromTlv(string decryptedICData)
        {
            bool isMultiByteTag = false;
            string tlvData = string.Empty;
            StringBuilder tlvOutput = new StringBuilder();
            string tag84 = string.Empty;
            string tagName = GetTagNameFromIcDecryptedData(decryptedICData, out isMultiByteTag, ref tlvData);
            string[] getTagRes = getTagValueWithTagName(decryptedICData, tagName);
            // getTagRes[1] + getTagRes[0] is removed wherever it occurs, not just at the start,
            // since String.Replace removes every occurrence.
            string ex = decryptedICData.Replace(getTagRes[1] + getTagRes[0], string.Empty);
            tlvOutput.Append(getTagRes[0]);
            int len = ex.Length;
            // len starts at the remaining length and only counts down. The loop also stops as soon
            // as ex is empty.
            while (len > 0)
            {
                string tempStr = ex;
                if (tempStr.Length > 0)
                {
                    string tempTagName = GetTagNameFromIcDecryptedData(ex, out isMultiByteTag, ref tlvData);
                    // Only a multi-byte tag's value is extracted and removed from ex. For any
                    // other tag, ex stays unchanged and is handled by the check below.
                    if (isMultiByteTag)
                    {
                        getTagRes = getTagValueWithTagName(ex, tempTagName);
                        ex = ex.Replace(getTagRes[0], string.Empty);
                    }
                    // An unchanged string means nothing was removed, so one leading character is
                    // dropped and the scan moves on by one. This keeps the loop advancing when no
                    // tag is found.
                    if (tempStr.Equals(ex))
                    {
                        len--; ex = ex.Substring(1, ex.Length - 1);
                    }
                    else
                    {
                        // After a removal, len drops by the length of that value and the value is
                        // appended to the output.
                        len = len - getTagRes[0].Length; tlvOutput.Append(getTagRes[0]);
                    }
                }
                else
                {
                    len = 0;
                }
            }
            // For an output of "9F2701" the length is 6, so the result is empty. For "9F27018" the
            // length is 7, so "8" is returned.
            if (tlvOutput.Length % 2 == 1)
            {
                tag84 = tlvOutput.ToString().Substring(tlvOutput.Length - 1, 1);
            }
            return tag84.ToString();
        }

        /// <summary>
        /// Same scan as GetEMVContactTagDataFromTlv, applied to contactless data. Exceptions are
        /// logged and swallowed, which then returns an empty string because tag9F27 is only set
        /// after the loop finishes.
        /// </summary>
        public string GetEMVContactLessTagDataFromTlv(string decryptedICData)
        {
            bool isMultiByteTag = false;

            string tag9F27 = string.Empty;

            StringBuilder output = new StringBuilder();
            try
            {
                // Only the input length is logged, not its content. A null input logs 0 and then
                // fails in the helper call, which the catch handles.
                Utility.ErrorLogging.LogInfo("GetEMVContactLessTagDataFromTlv Decrypted data length " + (decryptedICData == null ? 0 : decryptedICData.Length));
                string tlvData = string.Empty;
                string tagName = GetTagNameFromIcDecryptedData(decryptedICData, out isMultiByteTag, ref tlvData);

                string[] tagValue = getTagValueWithTagName(decryptedICData, tagName);
                // Removes every occurrence of the first tag's name plus value before the scan
                // starts.
                string newdecryptedICData = decryptedICData.Replace(tagValue[1] + tagValue[0], string.Empty);
                output.Append(tagValue[0]);
                int length = newdecryptedICData.Length;

                while (length > 0)
                {
                    string tempStr = newdecryptedICData;
                    if (tempStr.Length > 0)
                    {
                        string tempTagName = GetTagNameFromIcDecryptedData(newdecryptedICData, out isMultiByteTag, ref tlvData);
                        if (isMultiByteTag)
                        {
                            tagValue = getTagValueWithTagName(newdecryptedICData, tempTagName);
                            newdecryptedICData = newdecryptedICData.Replace(tagValue[0], string.Empty);
                        }
                        // When no value was removed, one character is dropped and the length
                        // counter decreases by one so the loop keeps moving.
                        if (tempStr.Equals(newdecryptedICData))
                        {
                            length--; newdecryptedICData = newdecryptedICData.Substring(1, newdecryptedICData.Length - 1);
                        }
                        else
                        {
                            length = length - tagValue[0].Length; output.Append(tagValue[0]);
                        }
                    }
                    else
                    {
                        length = 0;
                    }
                }

                // An odd total length of collected values returns their last character; an even
                // length returns an empty string.
                if (output.Length % 2 == 1)
                {
                    tag9F27 = output.ToString().Substring(output.Length - 1, 1);
                }
            }
            catch (Exception ex)
            {
                Utility.ErrorLogging.LogInfo("GetEMVContactLessTagDataFromTlv Method Exception:");
                Utility.ErrorLogging.LogError(ex);
            }

            return tag9F27.ToString();
        }
    }
}
