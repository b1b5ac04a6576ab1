/*
 * Formats payment gateway request strings for card sales, voids, gift cards and BIN-range checks,
 * and posts them or JSON-serialized model objects to endpoints read from configuration, turning
 * the replies into strings or model objects. Most members write start and end markers to the
 * per-thread TraceLog, and on failure flush that trace through ErrorLogging and clear it. The
 * network helpers catch every exception and return a fixed failure string or an empty response
 * object, so callers check the result rather than catching. The class also maps invoice requests
 * into data-layer rows, converts time zones, reads XML resource strings and wraps DUKPT encryption
 * calls.
 */
using DukptNet;
using MobileApp.DAL;
using MobileApp.HelperClass;
using MobileApp.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web.Configuration;
using System.Web.Script.Serialization;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace MobileApp.Utility
{
    /// <summary>
    /// All members are static, so no instance state exists. The only per-thread state is traceLog.
    /// The boolean and string properties below are shared by every thread in the process.
    /// </summary>
    public class GenericHandler
    {
        /// <summary>
        /// ThreadStatic gives each request thread its own trace text. A static field initializer
        /// would run only for the first thread that touched the class, so creation is left to the
        /// TraceLog getter instead.
        /// </summary>
        [ThreadStatic] private static StringBuilder traceLog;
        /// <summary>
        /// Creates this thread's builder on first access. Entries keep piling up across calls until
        /// a failure path calls Clear, so one thread's trace can span several methods and several
        /// requests.
        /// </summary>
        public static StringBuilder TraceLog { get { return traceLog ?? (traceLog = new StringBuilder()); } }
        private const string datawireHeaderXML = "<?xml version='1.0' encoding='UTF-8'?><!DOCTYPE Request PUBLIC '-//Datawire Communication Networks INC//DTD VXN XML Version 3.0//EN' 'http://www.datawire.net/xmldtd/srs.dtd'>";
        #region Utilities

        /// <summary>
        /// Each character draws four fresh bytes from the operating system's cryptographic
        /// generator, reads them as an unsigned 32-bit number and takes it modulo the 67-character
        /// alphabet. For example, a drawn value of 70 gives index 3, the letter 'd'. A length of
        /// zero returns an empty string, and a negative length throws when the char array is
        /// allocated.
        /// </summary>
        public static string CreateRandomPassword(int PasswordLength)
        {
            string _allowedChars = "abcdefghijklmnopqrstuvwxyz0123456789#+@&$ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            char[] chars = new char[PasswordLength];

            // The provider is disposed when the loop ends, and the same four-byte buffer is
            // refilled on every pass.
            using (RNGCryptoServiceProvider randNum = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[4];
                for (int i = 0; i < PasswordLength; i++)
                {
                    randNum.GetBytes(randomBytes);
                    chars[i] = _allowedChars[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)_allowedChars.Length)];
                }
            }
            return new string(chars);
        }
        #endregion
        #region ResourceFile
        /// <summary>
        /// Joins the ResourcePath setting, a backslash and the English file name. The setting is
        /// read on every access rather than stored.
        /// </summary>
        private static string ResourceFilePathEnglish
        {
            get { return Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ResourcePath"]) + "\\MobileResourceEnglish.xml"; }
        }

        /// <summary>
        /// Used by GetResourceValue(key, language) only when the language is "mx".
        /// </summary>
        private static string ResourceFilePathSpanish
        {
            get { return Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ResourcePath"]) + "\\MobileResourceSpanish.xml"; }
        }
        /// <summary>
        /// Names a different file from the two properties above, and only
        /// GetResourceValue(MessageLog) reads it.
        /// </summary>
        private static string ResourceFilePath
        {
            get { return Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["ResourcePath"]) + "\\ResourceSpanish.xml"; }
        }
        #endregion
        #region Properties

        public static bool IsRegistered { get; set; }

        public static bool IsActive { get; set; }

        /// <summary>
        /// Reads the MobileAppErrorLog setting on every access.
        /// </summary>
        public static string LogFilePath
        {
            get
            {
                return Convert.ToString(System.Configuration.ConfigurationManager.AppSettings["MobileAppErrorLog"]);
            }
        }

        /// <summary>
        /// These two flags are process-wide statics. GetConfigData loads them from configuration,
        /// but most methods here set both to true on entry, which replaces whatever was loaded, for
        /// every thread.
        /// </summary>
        public static bool IsTraceEnabled { get; set; }
        public static bool IsTransactionInfoLogEnabled { get; set; }

        public static bool IsAvsEnabled { get; set; }

        public static string InvalidAvsResponses { get; set; }

        #endregion
        #region Common

        /// <summary>
        /// This method is used to Serialize the response
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dataToSerialize">response</param>
        /// <returns>string</returns>
        public static string SerializeToXml<T>(T dataToSerialize)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            // The traced name comes from reflection at run time, so it follows the method if the
            // method is renamed. For a generic method it is the plain name without type arguments.
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("Type : ");
            // Appending the object records its ToString result, which is the type name for types
            // that don't override ToString.
            functionParams.Append(dataToSerialize);
            functionParams.Append(Environment.NewLine);

            // The start marker stays in this thread's trace even if serialization fails, because
            // this method's catch logs only the exception and neither flushes nor clears the
            // trace.
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            // The serializer is built from the runtime type rather than T, so a derived object
            // passed as its base type is written with its own members. A null argument throws
            // here, before the try block, so that exception reaches the caller without being
            // logged.
            XmlSerializer xmlSerializer = new XmlSerializer(dataToSerialize.GetType());
            StringWriter xmlOutput = new StringWriter();

            try
            {
                // Disposing the StringWriter does not discard its buffer, so ToString after the
                // block still returns the written XML. If Serialize throws, the error is logged,
                // the end marker is skipped, and whatever text was written so far is returned.
                using (xmlOutput)
                {
                    xmlSerializer.Serialize(xmlOutput, dataToSerialize);
                }

                CreateFunctionEndTrace(methodName);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

            return xmlOutput.ToString();
        }

        /// <summary>
        /// This method is used to Deserialize the type and xml
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="TypeToDeSerialize">type</param>
        /// <param name="xml">xml</param>
        /// <returns>T</returns>
        public static T DeSerializeToType<T>(T TypeToDeSerialize, string xml)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("Type : ");
            functionParams.Append(TypeToDeSerialize);
            functionParams.Append(Environment.NewLine);
            functionParams.Append("xml : ");
            functionParams.Append(xml);
            functionParams.Append(Environment.NewLine);

            CreateFunctionStartTrace(methodName, functionParams.ToString());

            object value = null;
            // As in SerializeToXml, the serializer type comes from the runtime type of the sample
            // instance, and the sample is used for nothing else. A null sample throws before the
            // try block.
            XmlSerializer xmlSerializer = new XmlSerializer(TypeToDeSerialize.GetType());


            try
            {
                // A null or empty xml skips deserialization and leaves value null. The end marker
                // is still written in that case.
                if (!string.IsNullOrEmpty(xml))
                {
                    StringReader textReader = new StringReader(xml);
                    using (textReader)
                    {
                        value = xmlSerializer.Deserialize(textReader);
                    }
                }

                CreateFunctionEndTrace(methodName);
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
            }

            // Convert.ChangeType hands back the deserialized object when its runtime type is
            // exactly T. With a null value, which results from empty input or from a logged
            // deserialization error, it returns null for reference types.
            return (T)Convert.ChangeType(value, typeof(T));
        }

        /// <summary>
        /// Convert.ToBoolean accepts "True" or "False" in any letter case and treats a missing key
        /// as false. Any other text throws FormatException, which is logged together with the
        /// pending trace and then rethrown to the caller.
        /// </summary>
        public static void GetConfigData()
        {

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);

            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {

                IsTraceEnabled = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsTraceEnabled"]);
                IsTransactionInfoLogEnabled = Convert.ToBoolean(System.Configuration.ConfigurationManager.AppSettings["IsTransactionInfoLogEnabled"]);

                CreateFunctionEndTrace(methodName);

            }
            catch (Exception ex)
            {
                // This is the failure pattern used across the class: write this thread's trace to
                // the log, clear it so the next call starts empty, then log the exception itself.
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);

                throw;
            }
        }

        /// <summary>
        /// Writes a header line, a dash rule as long as that line, the caller's parameter text and
        /// the same rule again. For "Foo", the header "=&gt; Start of function : Foo" is 26
        /// characters, and with the two-character Windows newline the rule is 28 dashes, slightly
        /// longer than the visible text.
        /// </summary>
        public static void CreateFunctionStartTrace(string functionName, string functionParams)
        {
            string openingLine = "=> Start of function : " + functionName + Environment.NewLine;
            string dash = new string('-', openingLine.Length) + Environment.NewLine;

            TraceLog.Append(openingLine);
            TraceLog.Append(dash);
            TraceLog.Append(functionParams);
            TraceLog.Append(dash);
        }

        /// <summary>
        /// Appends only a closing line. No rule is drawn and nothing is flushed to the log here, so
        /// the caller decides when the trace is written out.
        /// </summary>
        public static void CreateFunctionEndTrace(string functionName)
        {
            string closingLine = "=> End of function : " + functionName + Environment.NewLine;
            TraceLog.Append(closingLine);
        }

        /// <summary>
        /// The "D" format pads with leading zeros to at least numberOfDigit digits but never
        /// truncates. So 42 with 6 gives "000042", 1234567 with 4 stays "1234567", and -42 with 4
        /// gives "-0042". The invariant culture fixes the minus sign. A numberOfDigit of 0 gives
        /// the plain number, and a negative one yields an invalid format string that throws
        /// FormatException.
        /// </summary>
        public static string CheckZeroPaddingForElements(long element, int numberOfDigit)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("element :");
            functionParams.Append(element);
            functionParams.Append(Environment.NewLine);
            functionParams.Append("numberOfDigit :");
            functionParams.Append(numberOfDigit);
            functionParams.Append(Environment.NewLine);

            CreateFunctionStartTrace(methodName, functionParams.ToString());

            string result = element.ToString("D" + numberOfDigit, System.Globalization.CultureInfo.InvariantCulture);

            CreateFunctionEndTrace(methodName);

            return result;
        }

        /// <summary>
        /// This method is used to convert value in Hex
        /// </summary>
        /// <param name="data">string</param>
        /// <returns>string</returns>
        public static string ConvertToHex(string data)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("data :");
            functionParams.Append(data);
            functionParams.Append(Environment.NewLine);

            CreateFunctionStartTrace(methodName, functionParams.ToString());
            StringBuilder hexVal = new StringBuilder();
            // A null data throws at ToCharArray, before the try block, so that case is neither
            // traced nor logged here.
            char[] dataArray = data.ToCharArray();

            try
            {
                // Convert.ToInt32 on a char gives its UTF-16 code unit, so a character outside the
                // Basic Multilingual Plane is written as two surrogate values one after the other.
                foreach (char dataChar in dataArray)
                {
                    int asciiVal = Convert.ToInt32(dataChar);
                    string asciiToHex = string.Format("{0:X}", asciiVal);
                    hexVal.Append(Convert.ToString(asciiToHex));
                }
                CreateFunctionEndTrace(methodName);
                return hexVal.ToString();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the input two hex digits at a time and turns each pair into one character, so
        /// "4142" becomes "AB". An odd-length input makes the last Substring throw
        /// ArgumentOutOfRangeException, and a non-hex pair throws FormatException. Both are logged
        /// with the trace and rethrown.
        /// </summary>
        public static string ConvertHexToAscii(string hexString)
        {

            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("data :");
            functionParams.Append(hexString);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            StringBuilder sb = new StringBuilder();
            try
            {

                for (int i = 0; i < hexString.Length; i += 2)
                {
                    var hexChar = hexString.Substring(i, 2);
                    // Convert.ToUInt32 with base 16 accepts upper- or lowercase digits, and each
                    // two-digit pair gives a value from 0 to 255, which becomes one character.
                    sb.Append(Convert.ToChar(Convert.ToUInt32(hexChar, 16)));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                throw;
            }
        }


        /// <summary>
        /// Returns the value attribute of the first item element whose key attribute exactly equals
        /// search.ToString(). The comparison is case-sensitive, unlike the string overload further
        /// down, and the result is null when no item matches. The file is loaded and re-parsed on
        /// every call, with nothing cached between calls.
        /// </summary>
        public static string GetResourceValue(MessageLog search)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("search :");
            functionParams.Append(search);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(ResourceFilePath);

                /* Select the value of the specified key from ResourceXML */
                string returnValue = XDocument.Parse(xmlDoc.InnerXml)
                                        .Descendants("item")
                                        .Where(c => ((string)c.Attribute("key")).Equals(search.ToString()))
                                        .Select(c => c.Attribute("value").Value).FirstOrDefault();

                CreateFunctionEndTrace(methodName);
                return returnValue;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                throw;
            }
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of the password with MD5 and writes each of the 16 hash bytes as
        /// two uppercase hex digits, giving a 32-character string. The same input always gives the
        /// same output, so two results can be compared as strings. A null password throws from
        /// GetBytes.
        /// </summary>
        public static string GetEncryptedPassword(string password)
        {
            byte[] result;

            MD5CryptoServiceProvider objMd5Crypt = new MD5CryptoServiceProvider();
            UTF8Encoding objUtf8 = new UTF8Encoding();
            result = objMd5Crypt.ComputeHash(objUtf8.GetBytes(password));
            StringBuilder encriptPassword = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                encriptPassword.Append(result[i].ToString("X2")); /* HEX format */
            }

            return encriptPassword.ToString();
        }

        #endregion
        #region GiftCard

        /// <summary>
        /// Builds an ampersand-separated list of numbered key=value fields whose layout depends on
        /// Type. Activate starts with S00=700 and ends at S11, Adjust starts with S00=702 and ends
        /// at S24, and any other Type returns an empty string. Values are appended as they are, a
        /// null property adds nothing after its key, and the last field has no trailing ampersand.
        /// </summary>
        public static string GetFormattedGiftCardRequest(GiftCardRequest objGiftCardRequest)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            StringBuilder encryptedData = new StringBuilder();
            switch (objGiftCardRequest.Type)
            {
                case (int)GiftCardMessageType.Activate:
                    encryptedData.Append("S00=700&");
                    encryptedData.Append("S01=" + objGiftCardRequest.UserId + "&");
                    encryptedData.Append("S02=" + objGiftCardRequest.TransactionAmount + "&");
                    encryptedData.Append("S03=" + objGiftCardRequest.CardNumber + "&");
                    encryptedData.Append("S04=" + objGiftCardRequest.MerchantId + "&");
                    encryptedData.Append("S05=" + objGiftCardRequest.TerminalId + "&");
                    // In an activation S06 is the constant 2 and the category moves to S07,
                    // whereas an adjustment puts the category in S06. The same property therefore
                    // lands in a different slot for each message type.
                    encryptedData.Append("S06=2&");
                    encryptedData.Append("S07=" + objGiftCardRequest.Category + "&");
                    encryptedData.Append("S08=" + objGiftCardRequest.PinNumber + "&");
                    // Both branches emit the S09 key, and the else branch covers a null order ID
                    // as well as an empty one, so the field numbering after S09 never shifts.
                    if (!String.IsNullOrEmpty(objGiftCardRequest.OrderId))
                    {
                        encryptedData.Append("S09=" + objGiftCardRequest.OrderId + "&");
                    }
                    else
                    {
                        encryptedData.Append("S09=&");
                    }
                    encryptedData.Append("S10=" + objGiftCardRequest.DeviceType + "&");
                    encryptedData.Append("S11=" + objGiftCardRequest.EmployeeId);
                    break;
                case (int)GiftCardMessageType.Adjust:
                    encryptedData.Append("S00=702&");
                    encryptedData.Append("S01=" + objGiftCardRequest.UserId + "&");
                    encryptedData.Append("S02=" + objGiftCardRequest.TransactionAmount + "&");
                    encryptedData.Append("S03=" + objGiftCardRequest.CardNumber + "&");
                    encryptedData.Append("S04=" + objGiftCardRequest.MerchantId + "&");
                    encryptedData.Append("S05=" + objGiftCardRequest.TerminalId + "&");
                    encryptedData.Append("S06=" + objGiftCardRequest.Category + "&");
                    encryptedData.Append("S07=" + objGiftCardRequest.PinNumber + "&");
                    // The two flags are sent as 1 or 0 in S08 and S10. The service tax and
                    // municipal tax amounts follow in S09 and S11, and the sale tax amount in S12.
                    if (objGiftCardRequest.IsAllowServiceTax)
                    {
                        encryptedData.Append("S08=1&");//Allow 
                    }
                    else
                    {
                        encryptedData.Append("S08=0&");
                    }
                    encryptedData.Append("S09=" + objGiftCardRequest.ServiceTax + "&");
                    if (objGiftCardRequest.IsTaxEnable)
                    {
                        encryptedData.Append("S10=1&");// Tax Enabled
                    }
                    else
                    {
                        encryptedData.Append("S10=0&");
                    }
                    encryptedData.Append("S11=" + objGiftCardRequest.MunicipalTax + "&");
                    encryptedData.Append("S12=" + objGiftCardRequest.SaleTax + "&");//Tax Amount
                    encryptedData.Append("S13=" + objGiftCardRequest.CalculationType + "&");//Tax Calculation Type how to calculate Tax
                    // S14 through S22 are sent as empty placeholders so that the device type and
                    // employee ID still land in S23 and S24.
                    encryptedData.Append("S14=" + "&S15=" + "&S16=" + "&S17=" + "&S18=" + "&S19=" + "&S20=" + "&S21=" + "&S22=" + "&");
                    encryptedData.Append("S23=" + objGiftCardRequest.DeviceType + "&");
                    encryptedData.Append("S24=" + objGiftCardRequest.EmployeeId);
                    break;
            }
            return encryptedData.ToString();
        }

        #endregion
        #region TransactionRequest

        /// <summary>
        /// Produces the card sale request string. S00 to S35 each end with an ampersand, and from
        /// S37 onward each field starts with one, so a new field must follow the separator style of
        /// its neighbours. Several fields depend jointly on IsRetail, IsTipAdjusted and
        /// UserSystemTrace, and a trace of zero picks different values from a nonzero one.
        /// </summary>
        public static string GetFormattedTransactionRequest(TransactionRequest objRequest)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            StringBuilder encryptedData = new StringBuilder();
            // S00 is 202 only for a non-retail request with IsTipAdjusted set and UserSystemTrace
            // equal to zero. Every other combination, retail or not, gives 102. For example, a
            // non-retail, tip-adjusted request with trace 15 still sends 102.
            if (!objRequest.IsRetail)
            {
                if (objRequest.IsTipAdjusted && objRequest.UserSystemTrace == 0)
                {
                    encryptedData.Append("S00=202&");
                }
                else if (objRequest.UserSystemTrace == 0)
                {
                    encryptedData.Append("S00=102&");
                }
                else
                {
                    encryptedData.Append("S00=102&");
                }
            }
            else
            {
                encryptedData.Append("S00=102&");
            }
            // From here every property is concatenated directly, so a null value just leaves its
            // key with an empty value.
            encryptedData.Append("S01=" + objRequest.UserID + "&");
            encryptedData.Append("S02=" + objRequest.TransactionAmount + "&");
            encryptedData.Append("S03=" + objRequest.CardNumber + "&");
            encryptedData.Append("S04=" + objRequest.ExpiryDate + "&");
            encryptedData.Append("S05=" + objRequest.CardType + "&");
            encryptedData.Append("S06=&");
            encryptedData.Append("S07=" + objRequest.Track2Data + "&");
            // S08 carries the trace number only when it is positive. Zero and negative values both
            // send an empty S08.
            if (objRequest.UserSystemTrace > 0)
            {
                encryptedData.Append("S08=" + objRequest.UserSystemTrace + "&");
            }
            else
            {
                encryptedData.Append("S08=&"); // defaults to empty
            }
            encryptedData.Append("S09=" + objRequest.MessageType + "&");
            encryptedData.Append("S10=" + objRequest.ZipCode + "&");
            encryptedData.Append("S11=" + objRequest.StreetAddress + "&");
            encryptedData.Append("S12=" + objRequest.EncryptedPIN + "&");
            encryptedData.Append("S13=" + objRequest.CashbackAmount + "&");
            encryptedData.Append("S14=" + objRequest.SMID + "&");
            encryptedData.Append("S15=" + objRequest.AuthCode + "&");
            encryptedData.Append("S16=" + objRequest.InvoiceNumber + "&");// invoice number 
            encryptedData.Append("S17=" + objRequest.FirstName + "&");// First name 
            encryptedData.Append("S18=" + objRequest.LastName + "&");// Last Name
            encryptedData.Append("S19=" + objRequest.EMailId + "&");// EmailAddress
            encryptedData.Append("S20=" + objRequest.Description + "&");// description
            encryptedData.Append("S21=" + objRequest.CompanyName + "&");// CompanyName
            encryptedData.Append("S22=" + objRequest.IsIVULotoIDGenerate.ToString() + "&");
            // S23 ignores IsRetail. A tip-adjusted request with trace zero gives 2, and any other
            // trace-zero request gives 0. With a nonzero trace it is 1, except that a "debit" card
            // type in any case combined with the OfflineTransaction message type sends it empty.
            // For example, trace 7, card type "Debit" and an offline message type give "S23=&".
            if (objRequest.IsTipAdjusted && objRequest.UserSystemTrace == 0)
            {
                encryptedData.Append("S23=2&");
            }
            else if (objRequest.UserSystemTrace == 0)
            {
                encryptedData.Append("S23=0&");
            }
            else if (!String.IsNullOrEmpty(objRequest.CardType))
            {
                //For Debit card Offline transacion Tip value should be string.Empty
                if (objRequest.CardType.ToLower().Equals("debit") && objRequest.MessageType == (int)transactionMessageType.OfflineTransaction)
                {
                    encryptedData.Append("S23=&");
                }
                else
                {
                    encryptedData.Append("S23=1&");
                }
            }
            else
            {
                encryptedData.Append("S23=1&");
            }

            // S24 applies the same tests. The tip amount is sent for tip-adjusted trace-zero
            // requests and for every nonzero trace. Only trace-zero requests without a tip
            // adjustment send it empty.
            if (objRequest.IsTipAdjusted && objRequest.UserSystemTrace == 0)
            {
                encryptedData.Append("S24=" + objRequest.TipAmount + "&");
            }
            else if (objRequest.UserSystemTrace == 0)
            {
                encryptedData.Append("S24=&");
            }
            else
            {
                encryptedData.Append("S24=" + objRequest.TipAmount + "&");
            }
            encryptedData.Append("S25=&");
            encryptedData.Append("S26=" + objRequest.StateTax + "&");
            encryptedData.Append("S27=" + objRequest.MunicipalTax + "&");
            encryptedData.Append("S28=" + objRequest.TransAmtWithoutTax + "&");
            encryptedData.Append("S29=" + "P&");
            // Service tax goes in S30 for non-retail requests, with S31 left empty. For retail
            // requests it goes in S31, and S30 is fixed at 0.
            if (!objRequest.IsRetail)
            {
                encryptedData.Append("S30=" + objRequest.ServiceTax + "&");
                encryptedData.Append("S31=&");
            }
            //This is Retail Transaction
            else
            {
                encryptedData.Append("S30=0&");
                encryptedData.Append("S31=" + objRequest.ServiceTax + "&");
            }
            encryptedData.Append("S32=" + objRequest.MID + "&"); // String Merchant ID
            encryptedData.Append("S33=" + objRequest.TID + "&"); // Sting Terminal ID
            encryptedData.Append("S34=" + objRequest.DeviceModel + "&"); // Hardware Type
            encryptedData.Append("S35=&");//DeviceSerialNumber which is passed blank now
            // S36 has no trailing separator, and every later append begins with "&" instead.
            encryptedData.Append("S36=" + objRequest.CardType);

            // Chip data in S37 is left out only for the MSR type. Magstripe, EMV, EMVContact and
            // any other type send ChipInfo, which may itself be empty.
            if (objRequest.Type == (int)TransactionType.MSR)
            {
                encryptedData.Append("&S37=");
                // MSR or msrctls : always blank 
            }
            else
            {
                encryptedData.Append("&S37=" + objRequest.ChipInfo);
                // EMV : chip inforamtion
            }
            // S38 names the entry method for the four known types. Any other Type value emits no
            // S38 at all, so the list jumps from S37 to S39.
            if (objRequest.Type == (int)TransactionType.Magstripe)
            {
                encryptedData.Append("&S38=mag_swipe");
            }
            else if (objRequest.Type == (int)TransactionType.EMV)
            {
                encryptedData.Append("&S38=chip");
            }
            else if (objRequest.Type == (int)TransactionType.EMVContact)
            {
                encryptedData.Append("&S38=emvctls");
            }
            else if (objRequest.Type == (int)TransactionType.MSR)
            {
                encryptedData.Append("&S38=msrctls");
            }
            encryptedData.Append("&S39=" + objRequest.AID);
            encryptedData.Append("&S40=");
            encryptedData.Append("&S41=");
            encryptedData.Append("&S42=");
            encryptedData.Append("&S43=");
            encryptedData.Append("&S44=" + objRequest.PinFlag);
            // S45 is Contactless for EMVContact and MSR and Contact for every other type. S46 is 1
            // in both branches.
            if (objRequest.Type == (int)TransactionType.EMVContact || objRequest.Type == (int)TransactionType.MSR)
            {
                encryptedData.Append("&S45=" + "Contactless");
                encryptedData.Append("&S46=1");
            }
            else
            {
                encryptedData.Append("&S45=" + "Contact");
                encryptedData.Append("&S46=1");
            }
            encryptedData.Append("&S47=" + objRequest.CardCVV);
            encryptedData.Append("&S48=");
            encryptedData.Append("&S49=");
            // For non-retail requests S50 follows IsTipAdjusted, while for retail requests it
            // follows IsLevel2. S51 is always 0. S52 sends IsLevel2 through bool.ToString, so it
            // reads "True" or "False" rather than 1 or 0.
            if (!objRequest.IsRetail)
            {
                if (objRequest.IsTipAdjusted)
                {
                    encryptedData.Append("&S50=1");
                }
                else
                {
                    encryptedData.Append("&S50=0");
                }
                encryptedData.Append("&S51=0");

                encryptedData.Append("&S52=" + objRequest.IsLevel2.ToString());
                encryptedData.Append("&S53=" + objRequest.EmployeeId);
            }
            else
            {
                if (objRequest.IsLevel2)
                {
                    encryptedData.Append("&S50=1");
                }
                else
                {
                    encryptedData.Append("&S50=0");
                }
                // Retail requests whose card number starts with '3' get eighteen extra fields, S54
                // to S71. These are mostly empty, with S58, S59 and S71 set to 0. An empty card
                // number or any other first digit stops at S53, as the non-retail path does.
                if (!String.IsNullOrEmpty(objRequest.CardNumber))
                {
                    if (objRequest.CardNumber[0] == '3')
                    {
                        encryptedData.Append("&S51=0");
                        encryptedData.Append("&S52=" + objRequest.IsLevel2.ToString());
                        encryptedData.Append("&S53=" + objRequest.EmployeeId);
                        encryptedData.Append("&S54=&S55=&S56=&S57=&S58=0&S59=0");
                        encryptedData.Append("&S60=&S61=&S62=&S63=&S64=&S65=&S66=&S67=&S68=&S69=&S70=&S71=0");
                    }
                    else
                    {
                        encryptedData.Append("&S51=0");

                        encryptedData.Append("&S52=" + objRequest.IsLevel2.ToString());
                        encryptedData.Append("&S53=" + objRequest.EmployeeId);
                    }
                }
                else
                {
                    encryptedData.Append("&S51=0");
                    encryptedData.Append("&S52=" + objRequest.IsLevel2.ToString());
                    encryptedData.Append("&S53=" + objRequest.EmployeeId);

                }
            }

            return encryptedData.ToString();
        }

        /// <summary>
        /// Builds a fixed five-field request with code 113 and an empty S04. For UId "7", card
        /// "123456" and MID "M1" the result is
        /// "S00=113&amp;S01=7&amp;S02=123456&amp;S03=M1&amp;S04=".
        /// </summary>
        public static string GetFormattedCheckBinRangeRequest(string CardNumber, string MID, string UId)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            StringBuilder encryptedData = new StringBuilder();

            encryptedData.Append("S00=113&");
            encryptedData.Append("S01=" + UId);
            encryptedData.Append("&S02=" + CardNumber);
            encryptedData.Append("&S03=" + MID);
            encryptedData.Append("&S04=");

            return encryptedData.ToString();
        }

        /// <summary>
        /// Uses the same S00 rule as the sale formatter but blanks the card fields S02 to S07 and
        /// most of S10 to S31. It keeps the user, trace, message type, merchant, terminal and
        /// device fields. The switch from trailing to leading separators happens after S37 here.
        /// </summary>
        public static string GetFormattedVoidOrderRequest(TransactionRequest objRequest)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            StringBuilder encryptedData = new StringBuilder();

            if (!objRequest.IsRetail)
            {
                if (objRequest.IsTipAdjusted && objRequest.UserSystemTrace == 0)
                {
                    encryptedData.Append("S00=202&");
                }
                else if (objRequest.UserSystemTrace == 0)
                {
                    encryptedData.Append("S00=102&");
                }
                else
                {
                    encryptedData.Append("S00=102&");
                }
            }
            else
            {
                encryptedData.Append("S00=102&");
            }
            encryptedData.Append("S01=" + objRequest.UserID + "&");
            encryptedData.Append("S02=&S03=&S04=&S05=&S06=&S07=&");
            if (objRequest.UserSystemTrace > 0)
            {
                encryptedData.Append("S08=" + objRequest.UserSystemTrace + "&");
            }
            else
            {
                encryptedData.Append("S08=&");
            }
            // A message type of zero or below is sent as 0, never left blank, unlike S08, which
            // goes blank for a zero trace.
            if (objRequest.MessageType > 0)
            {
                encryptedData.Append("S09=" + objRequest.MessageType + "&");
            }
            else
            {
                encryptedData.Append("S09=0&");
            }
            // This fixed block holds S23 at 1 whatever the trace or tip state, unlike the sale
            // request, which derives it.
            encryptedData.Append("S10=&S11=&S12=&S13=&S14=&S15=&S16=&S17=&S18=&S19=&S20=&S21=&S22=&S23=1&S24=&S25=&S26=&S27=&S28=&S29=&S30=&S31=&");
            encryptedData.Append("S32=" + objRequest.MID + "&"); // String Merchant ID
            encryptedData.Append("S33=" + objRequest.TID + "&"); // Sting Terminal ID
            encryptedData.Append("S34=" + objRequest.DeviceModel + "&"); // Hardware Type
            encryptedData.Append("S35=" + objRequest.DeviceSerialNo + "&");//DeviceSerialNumber
            encryptedData.Append("S36=&S37=");
            // S38 here carries CardEntryMode as given instead of deriving it from Type.
            encryptedData.Append("&S38=" + objRequest.CardEntryMode); //For offline transaction void.            
            encryptedData.Append("&S39=");
            encryptedData.Append("&S40=");
            encryptedData.Append("&S41=");
            encryptedData.Append("&S42=");
            encryptedData.Append("&S43=");
            encryptedData.Append("&S44=" + objRequest.PinFlag);
            encryptedData.Append("&S45=");
            encryptedData.Append("&S46=");
            encryptedData.Append("&S47=");
            encryptedData.Append("&S48=");
            // The void request ends at S49=0, and no fields from S50 onward are sent.
            encryptedData.Append("&S49=0");
            return encryptedData.ToString();
        }

        #endregion
        #region WCF

        /// <summary>
        /// This method sends the formatted transaction request to the gateway.
        /// </summary>
        /// <param name="request">Formatted request</param>
        /// <param name="PaymentMethod">Payment method</param>
        /// <param name="IsRetail">Retail or restaurant</param>
        /// <returns>Gateway response.</returns>
        public static string SendToServer(string request, string PaymentMethod, bool IsRetail)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                // The formatted string is set as the Request property of a WCFRequest, and that
                // object is serialized to JSON, so the gateway receives a JSON object rather than
                // the raw field string.
                WCFRequest httprequest = new WCFRequest();
                HttpWebRequest httpWebRequest = null;

                httprequest.Request = request;

                // SecurityProtocol is a process-wide ServicePointManager setting, so this
                // assignment affects every later outgoing connection in the application. Each
                // network helper here assigns the same flags before connecting.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(httprequest);
                // PaymentMethod is compared case-insensitively with "giftcard". Gift card requests
                // ignore IsRetail, and all other methods choose the restaurant or retail URL from
                // it. A null PaymentMethod throws here, is caught below and produces the failure
                // string.
                if (PaymentMethod.ToString().ToLower().Equals("giftcard"))
                {
                    httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewayGiftCardTransactionURL"]);
                }
                else
                {
                    if (!IsRetail)
                    {
                        httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewayRestaurantURL"]);
                    }
                    else
                    {
                        httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewayRetailURL"]);
                    }
                }
                // WebRequest.Create above throws when the chosen setting is missing or not a valid
                // URI, and that too ends in the catch.
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                // GetResponse throws WebException for non-success HTTP status codes as well as for
                // network failures, so a gateway error body is never returned. The caller sees
                // only the failure string.
                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                CreateFunctionEndTrace(methodName);
                // On success the accumulated trace is written to the log, but the builder keeps
                // its contents.
                ErrorLogging.LogTrace(TraceLog.ToString());
                return postData;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                // Because no exception escapes, callers detect failure by comparing the result
                // with this exact text.
                return "Unable to connect to server.";
            }
        }

        /// <summary>
        /// Uses the same wrapping, transport and failure string as SendToServer, but always posts
        /// to the single WcfGatewayGenerateToken setting.
        /// </summary>
        public static string SendToTapTokenServer(string request)
        {

            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                WCFRequest httprequest = new WCFRequest();
                HttpWebRequest httpWebRequest = null;

                httprequest.Request = request;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(httprequest);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WcfGatewayGenerateToken"]);
             
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return postData;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return "Unable to connect to server.";
            }
        }

        /// <summary>
        /// Sends a GET with no body to the TokenValidateUrl setting, with request placed in the
        /// Authorization header, and returns the response body as text. Any error, including a
        /// non-success status, returns the usual failure string.
        /// </summary>
        public static string GetTypeRequestAPI(string request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                String postData = String.Empty;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["TokenValidateUrl"]);
                httpWebRequest.Method = "GET";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.Headers.Add(HttpRequestHeader.Authorization, "Bearer" + request);

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }

                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return postData;
            }

            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return "Unable to connect to server.";
            }
        } 

        /// <summary>
        /// Serializes the login request object itself, without a WCFRequest wrapper, posts it to
        /// UserLoginUrl and deserializes the body into TapLoginResponse. Any failure, including a
        /// non-success status or a body that doesn't parse, returns the newly constructed empty
        /// response rather than null, so callers must inspect its fields instead of testing for
        /// null.
        /// </summary>
        public static TapLoginResponse GetLoginDataforTap(TapMerchantLoginRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            TapLoginResponse response = new TapLoginResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["UserLoginUrl"]);

                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                // The response stream is read to the end into the same postData variable, which
                // replaces the request JSON with the reply text.
                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                TapLoginResponse result = objSerializer.Deserialize<TapLoginResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }

        /// <summary>
        /// Posts a JSON body holding the destination and a fixed domain name to the /v1/links path
        /// of the fixed base address. It authenticates with an apikey header and deserializes the
        /// reply with Json.NET.
        /// </summary>
        public static async Task<UrlRebrandly> GetRebrandlyUrlAsync(string request)
        {
            UrlRebrandly response = new UrlRebrandly();
            UrlRebrandly objResponeData = null;

            try
            {
                // A new HttpClient is created and disposed on each call.
                HttpClient httpClient = new HttpClient
                {
                    BaseAddress = new Uri("https://api.rebrandly.com")
                };

                using (httpClient)
                {
                    var linkRequest = new
                    {
                        destination = request,
                        domain = new { fullName = "receipts.example" }
                    };

                    httpClient.DefaultRequestHeaders.Add("apikey", "YOUR_REBRANDLY_API_KEY");

                    var httpContent = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(linkRequest), Encoding.UTF8, "application/json");

                    // The status code is not checked, so the JSON of an error reply is
                    // deserialized into UrlRebrandly like a success. Only exceptions reach the
                    // catch.
                    using (var response2 = await httpClient.PostAsync("/v1/links", httpContent))
                    {
                        string apiResponse = await response2.Content.ReadAsStringAsync();

                        objResponeData = Newtonsoft.Json.JsonConvert.DeserializeObject<UrlRebrandly>(apiResponse);
                    }
                    return objResponeData;
                }

            }
            catch (Exception ex)
            {
                // No trace entries are added by this method, so the catch flushes whatever earlier
                // calls left in the trace. After an await the catch may run on a different thread,
                // and it is that thread's TraceLog that is written and cleared.
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                // objResponeData is assigned only as the last step of the try block, so after any
                // exception this returns null.
                return objResponeData;
            }
        }


        /// <summary>
        /// Follows the same post-and-deserialize pattern as GetLoginDataforTap against the
        /// CheckAuthURL setting, and returns an empty CheckAuthResponse on any failure.
        /// </summary>
        public static CheckAuthResponse GetCheckAuthData(CheckAuthRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            CheckAuthResponse response = new CheckAuthResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["CheckAuthURL"]);

                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                CheckAuthResponse result = objSerializer.Deserialize<CheckAuthResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }
        /// <summary>
        /// Runs synchronously and blocks on the network call. It follows the same
        /// post-and-deserialize pattern against the CreateCustomerUrl setting and returns an empty
        /// TapCustomerResponse on any failure.
        /// </summary>
        public static TapCustomerResponse GetTapCustomerDataAsync(TapCustomerRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            TapCustomerResponse response = new TapCustomerResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["CreateCustomerUrl"]);

                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                TapCustomerResponse result = objSerializer.Deserialize<TapCustomerResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }

        /// <summary>
        /// Posts the password request to the TapPasswordUpdate setting and deserializes the reply.
        /// On any failure, including a rejected status code, it returns an empty
        /// TapPasswordResponse.
        /// </summary>
        public static TapPasswordResponse TapPasswordUpdate(TapPasswordRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            TapPasswordResponse response = new TapPasswordResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["TapPasswordUpdate"]);

                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                TapPasswordResponse result = objSerializer.Deserialize<TapPasswordResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }



        /// <summary>
        /// Uses the same pattern as the other Tap helpers but sends the customer JSON with PUT to
        /// UpdateCustomerUrl. On failure it returns an empty UpdateCustomerTapResponse.
        /// </summary>
        public static UpdateCustomerTapResponse UpdateTapCustomer(TapCustomerRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            UpdateCustomerTapResponse response = new UpdateCustomerTapResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["UpdateCustomerUrl"]);

                httpWebRequest.Method = "PUT";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                UpdateCustomerTapResponse result = objSerializer.Deserialize<UpdateCustomerTapResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }

        /// <summary>
        /// Posts the review request to the SendReviewRequestUrl setting and returns the
        /// deserialized SendReviewResponse, or an empty one after any failure.
        /// </summary>
        public static SendReviewResponse SendReviewRequest(SendAutomatedReviewRequest request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;

            SendReviewResponse response = new SendReviewResponse();
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                HttpWebRequest httpWebRequest = null;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                var serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["SendReviewRequestUrl"]);

                httpWebRequest.Method = "Post";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(postData);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    postData = responseReader.ReadToEnd();
                }
                var objSerializer = new JavaScriptSerializer();
                SendReviewResponse result = objSerializer.Deserialize<SendReviewResponse>(postData);
                CreateFunctionEndTrace(methodName);
                ErrorLogging.LogTrace(TraceLog.ToString());
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogTrace(TraceLog.ToString());
                TraceLog.Clear();
                ErrorLogging.LogError(ex);
                return response;
            }
        }

        /// <summary>
        /// Encrypts a fresh GUID with EncryptManager and passes it, with request.UserID, to
        /// usp_MobileGenerateValidUserToken. Only a first result that converts to true returns the
        /// token. False returns "Token not created", and any exception, such as a database error or
        /// a null request, returns "Unable to connect to server.", so callers must tell three
        /// outcomes apart by string.
        /// </summary>
        public static string GetApiToken(Credential request)
        {
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            ErrorLogging.LogInfo(methodName);
            string response = String.Empty;
            try
            {
                string token = EncryptManager.Encrypt(Guid.NewGuid().ToString());
                // The entity context is disposed when the block ends, after FirstOrDefault has
                // already read the procedure's result.
                using (MobileApp_Entities entity = new MobileApp_Entities())
                {
                    // FirstOrDefault takes only the first row the procedure returns, and
                    // Convert.ToBoolean turns that row into the success flag.
                    bool result = Convert.ToBoolean(entity.usp_MobileGenerateValidUserToken(request.UserID, token).FirstOrDefault());
                    if (result)
                    {
                        response = token;
                    }
                    else
                    {
                        response = "Token not created";
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return "Unable to connect to server.";
            }
        }

        /// <summary>
        /// Performs exactly the same token steps as GetApiToken and returns the same three kinds of
        /// result. Unlike GetApiToken, it leaves the two logging flags untouched.
        /// </summary>
        public static string GetUrlRebrandly(Credential request)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            ErrorLogging.LogInfo(methodName);
            string response = String.Empty;
            try
            {
                string token = EncryptManager.Encrypt(Guid.NewGuid().ToString());
                using (MobileApp_Entities entity = new MobileApp_Entities())
                {
                    bool result = Convert.ToBoolean(entity.usp_MobileGenerateValidUserToken(request.UserID, token).FirstOrDefault());
                    if (result)
                    {
                        response = token;
                    }
                    else
                    {
                        response = "Token not created";
                    }
                }

                return response;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                return "Unable to connect to server.";
            }
        }


        /// <summary>
        /// For SendACHServer
        /// </summary>
        /// <param name="request"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public static ACHResponse SendACHServer(ACHRequest request, string header)
        {
            ACHResponse achResponse = new ACHResponse();
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;
            // UserID and CHECK_AMOUNT are logged before the call, and the whole response body is
            // logged after it.
            ErrorLogging.LogInfo("SendACHServer Request: UserID=" + request.UserID + ", CHECK_AMOUNT=" + request.CHECK_AMOUNT);
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            ErrorLogging.LogInfo(methodName);
            string response = string.Empty;
            string strAccessToken = string.Empty;
            try
            {
                // The body is built by string concatenation around the serializer output, giving
                // an object with a single info member.
                string jsonRequest = "{\"info\":" + new JavaScriptSerializer().Serialize(request) + "}";
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewayACHURL"]);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                // The header argument is sent unchanged in a custom Token header, which the
                // invoice variant below does not send.
                httpWebRequest.Headers["Token"] = header;
                httpWebRequest.ContentLength = jsonRequest.Length;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(jsonRequest);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    jsonRequest = responseReader.ReadToEnd();
                    ErrorLogging.LogInfo("Response" + jsonRequest);
                    APITokenResponse result = new JavaScriptSerializer().Deserialize<APITokenResponse>(jsonRequest);
                    XmlDocument xmlResponse = new XmlDocument();
                    // LoadXml throws if Resp is null or not well-formed XML, which ends in the
                    // catch.
                    xmlResponse.LoadXml(result.Resp);

                    // Indexing with [0] throws when the element is absent, so a reply without
                    // RESULT also ends in the catch.
                    response = xmlResponse.GetElementsByTagName("RESULT")[0].InnerText;

                    if (response.ToLower() == "passed")
                    {
                        response = xmlResponse.GetElementsByTagName("MESSAGE")[0].InnerText;
                        // RESPONSE is split on '.', the fourth piece on lowercase 'd', and the
                        // second part of that on uppercase 'A'. For "a.b.c.Xd12345678A9" this
                        // gives "Xd12345678A9", then "12345678A9", then "12345678", which becomes
                        // the ID. Fewer than four dot pieces, or no 'd' in the fourth piece,
                        // throws IndexOutOfRangeException.
                        string[] arrXml = xmlResponse.GetElementsByTagName("RESPONSE")[0].InnerText.Split('.');
                        string[] arrShort1 = arrXml[3].Split('d');
                        string[] arrShort2 = arrShort1[1].Split('A');

                        // "decline" is tested first, so a message holding both words counts as a
                        // decline, and only the first eight characters are kept, which throws if
                        // the piece is shorter. "approval" keeps the whole piece. A message with
                        // neither word leaves ResultId and Result unset even though RESULT was
                        // passed.
                        if (response.ToLower().Contains("decline"))
                        {

                            achResponse.ResultId = arrShort2[0].Substring(0, 8);
                            achResponse.Result = response;
                        }
                        else if (response.ToLower().Contains("approval"))
                        {
                            achResponse.ResultId = arrShort2[0];
                            achResponse.Result = response;
                        }

                    }
                    else
                    {
                        achResponse.Result = "Failed";

                    }
                }
                return achResponse;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                achResponse.Error = "Unable to connect to server.";
                return achResponse;
            }
        }


        /// <summary>
        /// For SendACHServer with invoice generation
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static ACHResponse SendACHServerGenerateInvoice(ACHRequest request)
        {
            // Follows the same flow as SendACHServer but posts to the
            // WCFGatewayACHURLForGenerateInvoiceByACH setting without a Token header. On approval
            // it also copies the ACHTransactionInfoID element. If that element is missing, the
            // throw comes after ResultId and Result are set, so the returned object carries both
            // of them and the Error text.
            ACHResponse achResponse = new ACHResponse();
            IsTransactionInfoLogEnabled = true;
            IsTraceEnabled = true;
            ErrorLogging.LogInfo("SendACHServer Request: UserID=" + request.UserID + ", CHECK_AMOUNT=" + request.CHECK_AMOUNT);
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            ErrorLogging.LogInfo(methodName);
            string response = string.Empty;
            string strAccessToken = string.Empty;
            try
            {
                string jsonRequest = "{\"info\":" + new JavaScriptSerializer().Serialize(request) + "}";
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewayACHURLForGenerateInvoiceByACH"]);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = jsonRequest.Length;

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    requestWriter.Write(jsonRequest);
                }

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    jsonRequest = responseReader.ReadToEnd();
                    ErrorLogging.LogInfo("Response" + jsonRequest);
                    APITokenResponse result = new JavaScriptSerializer().Deserialize<APITokenResponse>(jsonRequest);
                    XmlDocument xmlResponse = new XmlDocument();
                    xmlResponse.LoadXml(result.Resp);

                    response = xmlResponse.GetElementsByTagName("RESULT")[0].InnerText;

                    if (response.ToLower() == "passed")
                    {
                        response = xmlResponse.GetElementsByTagName("MESSAGE")[0].InnerText;
                        string[] arrXml = xmlResponse.GetElementsByTagName("RESPONSE")[0].InnerText.Split('.');
                        string[] arrShort1 = arrXml[3].Split('d');
                        string[] arrShort2 = arrShort1[1].Split('A');

                        if (response.ToLower().Contains("decline"))
                        {

                            achResponse.ResultId = arrShort2[0].Substring(0, 8);
                            achResponse.Result = response;
                        }
                        else if (response.ToLower().Contains("approval"))
                        {
                            achResponse.ResultId = arrShort2[0];
                            achResponse.Result = response;
                            //For Generate Invoice
                            achResponse.ACHTransactionInfoID = xmlResponse.GetElementsByTagName("ACHTransactionInfoID")[0].InnerText;
                        }

                    }
                    else
                    {
                        achResponse.Result = "Failed";

                    }
                }
                return achResponse;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                achResponse.Error = "Unable to connect to server.";
                return achResponse;
            }
        }

        #endregion
        #region VerifoneInvoice

        /// <summary>
        /// Copies an invoice request into a new data-layer InvoiceDetails row, replacing null
        /// strings with empty ones and missing amounts with 0. CustomerInfo and TenderType must not
        /// be null, because both are dereferenced without a check and TenderType is lowercased
        /// before its own null guard further down. The row is only built here, not saved.
        /// </summary>
        public static MobileApp.DAL.InvoiceDetails SetInvoiceDetailsValue(InvoiceDetailsRequest invoiceDetailRequest)
        {
            MobileApp.DAL.InvoiceDetails invoiceDetails = new MobileApp.DAL.InvoiceDetails();
            invoiceDetails.Id = invoiceDetailRequest.Id;
            invoiceDetails.RecieptNumber = invoiceDetailRequest.ReceiptNumber == null ? string.Empty : invoiceDetailRequest.ReceiptNumber;
            invoiceDetails.InvoiceNumber = invoiceDetailRequest.InvoiceNumber == null ? string.Empty : invoiceDetailRequest.InvoiceNumber;
            invoiceDetails.MerchantId = invoiceDetailRequest.MerchantId == null ? string.Empty : invoiceDetailRequest.MerchantId;
            invoiceDetails.SubTotalAmount = !invoiceDetailRequest.SubTotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.SubTotalAmount;
            invoiceDetails.TotalAmount = !invoiceDetailRequest.TotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TotalAmount;
            invoiceDetails.TaxAmount = !invoiceDetailRequest.TaxAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxAmount;
            invoiceDetails.TaxPercentage = !invoiceDetailRequest.TaxPercentage.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxPercentage;
            invoiceDetails.SendVia = invoiceDetailRequest.SendVia == null ? string.Empty : invoiceDetailRequest.SendVia;

            invoiceDetails.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId == null ? string.Empty : invoiceDetailRequest.CustomerInfo.EmailId;
            invoiceDetails.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.FirstName;
            invoiceDetails.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.LastName;
            invoiceDetails.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber == null ? string.Empty : invoiceDetailRequest.CustomerInfo.MobileNumber;

            invoiceDetails.UserId = (Nullable<int>)invoiceDetailRequest.UserId;
            // For any tender type other than "open" in any case, a due date string in MM/dd/yyyy
            // form is parsed with the current culture and given the current UTC time of day. A
            // date sent at 14:30 UTC is therefore stored as that day at 14:30. A blank due date
            // becomes the current UTC instant, and any other layout throws FormatException, which
            // is not caught.
            if (!invoiceDetailRequest.TenderType.ToLower().Equals("open"))
            {
                if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                {
                    DateTime dt = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                    TimeSpan t = DateTime.UtcNow.TimeOfDay;
                    DateTime dtfinal = dt + t;
                    invoiceDetails.DueDate = (Nullable<DateTime>)dtfinal;
                }
                else
                {
                    invoiceDetails.DueDate = (Nullable<DateTime>)DateTime.UtcNow;
                }
            }

            invoiceDetails.IssueDate = (Nullable<DateTime>)DateTime.UtcNow;
            // An "open" tender skips the block above and leaves DueDate null, so this fallback
            // gives every row a due date.
            invoiceDetails.DueDate = invoiceDetails.DueDate ?? (Nullable<DateTime>)DateTime.UtcNow;
            invoiceDetails.CompanyName = invoiceDetailRequest.CompanyName == null ? string.Empty : invoiceDetailRequest.CompanyName;
            invoiceDetails.CountryCode = invoiceDetailRequest.CountryCode == null ? string.Empty : invoiceDetailRequest.CountryCode;
            invoiceDetails.M_Language = invoiceDetailRequest.Language == null ? string.Empty : invoiceDetailRequest.Language;
            invoiceDetails.TenderType = invoiceDetailRequest.TenderType == null ? string.Empty : invoiceDetailRequest.TenderType;
            invoiceDetails.TipAmount = !invoiceDetailRequest.TipAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TipAmount;
            invoiceDetails.Latitude = invoiceDetailRequest.Latitude == null ? string.Empty : invoiceDetailRequest.Latitude;
            invoiceDetails.Longitude = invoiceDetailRequest.Longitude == null ? string.Empty : invoiceDetailRequest.Longitude;
            invoiceDetails.AmountTender = invoiceDetailRequest.AmountTender == 0 ? (Nullable<double>)0 : (Nullable<double>)invoiceDetailRequest.AmountTender;
            invoiceDetails.AmountChanges = invoiceDetailRequest.AmountChanges == 0 ? (Nullable<double>)0 : (Nullable<double>)invoiceDetailRequest.AmountChanges;
            invoiceDetails.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment ? (invoiceDetailRequest.IsRecurringPayment) : false;
            // The discount is stored only when positive, and zero or negative discounts are stored
            // as 0.
            invoiceDetails.Discount = invoiceDetailRequest.Discount > 0 ? (Nullable<decimal>)Convert.ToDecimal(invoiceDetailRequest.Discount) : (Nullable<decimal>)decimal.Zero;
            // PaidAmount is converted and stored even when it is zero, unlike Discount.
            invoiceDetails.PaidAmount = (Nullable<decimal>)Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
            invoiceDetails.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
            invoiceDetails.IsVerifoneInvoice = false;
            invoiceDetails.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
            invoiceDetails.IsRetail = (Nullable<bool>)invoiceDetailRequest.IsRetail;
            invoiceDetails.IsSplitPayment = invoiceDetailRequest.IsSplitPayment;
            invoiceDetails.CountryCodeKeyValue = invoiceDetailRequest.CountryCodeKeyValue;
            invoiceDetails.CreateInvoiceFrom = invoiceDetailRequest.CreateInvoiceFrom;
            invoiceDetails.UpdateInvoiceFrom = invoiceDetailRequest.UpdateInvoiceFrom;
            // PaymentMethod takes priority over PaymentMode when set, but a non-null CardDetail
            // below overrides both.
            invoiceDetails.PaymentMode = invoiceDetailRequest.PaymentMethod ?? invoiceDetailRequest.PaymentMode;

            // RecurringEndDate is set only for the "invoice" tender type, in any case. For other
            // tender types it keeps its default.
            if (invoiceDetailRequest.TenderType.ToLower().Equals("invoice"))
            {
                if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringEndDate))
                {
                    DateTime dt = DateTime.ParseExact(invoiceDetailRequest.RecurringEndDate, "MM/dd/yyyy", null);
                    TimeSpan t = DateTime.UtcNow.TimeOfDay;
                    DateTime dtfinal = dt + t;
                    invoiceDetails.RecurringEndDate = (Nullable<DateTime>)dtfinal;
                }
                else
                {
                    invoiceDetails.RecurringEndDate = null;
                }
            }
            // When card details are present, their card type becomes the payment mode, or "Credit"
            // when the card type is null or empty.
            if (invoiceDetailRequest.CardDetail != null)
            {
                if (string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.CardType))
                {
                    invoiceDetails.PaymentMode = "Credit";
                }
                else
                {
                    invoiceDetails.PaymentMode = invoiceDetailRequest.CardDetail.CardType;
                }
            }
            return invoiceDetails;
        }
        /// <summary>
        /// Builds the row field for field as SetInvoiceDetailsValue does, with the same null
        /// defaults, date rules and payment-mode override. It leaves CountryCodeKeyValue,
        /// CreateInvoiceFrom and UpdateInvoiceFrom at their defaults.
        /// </summary>
        public static MobileApp.DAL.InvoiceDetails UpdateInvoiceDetailsValue(InvoiceDetailsRequest invoiceDetailRequest)
        {
            MobileApp.DAL.InvoiceDetails invoiceDetails = new MobileApp.DAL.InvoiceDetails();
            invoiceDetails.Id = invoiceDetailRequest.Id;
            invoiceDetails.RecieptNumber = invoiceDetailRequest.ReceiptNumber == null ? string.Empty : invoiceDetailRequest.ReceiptNumber;
            invoiceDetails.InvoiceNumber = invoiceDetailRequest.InvoiceNumber == null ? string.Empty : invoiceDetailRequest.InvoiceNumber;
            invoiceDetails.MerchantId = invoiceDetailRequest.MerchantId == null ? string.Empty : invoiceDetailRequest.MerchantId;
            invoiceDetails.SubTotalAmount = !invoiceDetailRequest.SubTotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.SubTotalAmount;
            invoiceDetails.TotalAmount = !invoiceDetailRequest.TotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TotalAmount;
            invoiceDetails.TaxAmount = !invoiceDetailRequest.TaxAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxAmount;
            invoiceDetails.TaxPercentage = !invoiceDetailRequest.TaxPercentage.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxPercentage;
            invoiceDetails.SendVia = invoiceDetailRequest.SendVia == null ? string.Empty : invoiceDetailRequest.SendVia;

            invoiceDetails.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId == null ? string.Empty : invoiceDetailRequest.CustomerInfo.EmailId;
            invoiceDetails.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.FirstName;
            invoiceDetails.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.LastName;
            invoiceDetails.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber == null ? string.Empty : invoiceDetailRequest.CustomerInfo.MobileNumber;
            invoiceDetails.UserId = (Nullable<int>)invoiceDetailRequest.UserId;
            if (!invoiceDetailRequest.TenderType.ToLower().Equals("open"))
            {
                if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
                {
                    DateTime dt = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                    TimeSpan t = DateTime.UtcNow.TimeOfDay;
                    DateTime dtfinal = dt + t;
                    invoiceDetails.DueDate = (Nullable<DateTime>)dtfinal;
                }
                else
                {
                    invoiceDetails.DueDate = (Nullable<DateTime>)DateTime.UtcNow;
                }
            }

            invoiceDetails.IssueDate = (Nullable<DateTime>)DateTime.UtcNow;
            invoiceDetails.DueDate = invoiceDetails.DueDate ?? (Nullable<DateTime>)DateTime.UtcNow;
            invoiceDetails.CompanyName = invoiceDetailRequest.CompanyName == null ? string.Empty : invoiceDetailRequest.CompanyName;
            invoiceDetails.CountryCode = invoiceDetailRequest.CountryCode == null ? string.Empty : invoiceDetailRequest.CountryCode;
            invoiceDetails.M_Language = invoiceDetailRequest.Language == null ? string.Empty : invoiceDetailRequest.Language;
            invoiceDetails.TenderType = invoiceDetailRequest.TenderType == null ? string.Empty : invoiceDetailRequest.TenderType;
            invoiceDetails.TipAmount = !invoiceDetailRequest.TipAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TipAmount;
            invoiceDetails.Latitude = invoiceDetailRequest.Latitude == null ? string.Empty : invoiceDetailRequest.Latitude;
            invoiceDetails.Longitude = invoiceDetailRequest.Longitude == null ? string.Empty : invoiceDetailRequest.Longitude;
            invoiceDetails.AmountTender = invoiceDetailRequest.AmountTender == 0 ? (Nullable<double>)0 : (Nullable<double>)invoiceDetailRequest.AmountTender;
            invoiceDetails.AmountChanges = invoiceDetailRequest.AmountChanges == 0 ? (Nullable<double>)0 : (Nullable<double>)invoiceDetailRequest.AmountChanges;
            invoiceDetails.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment ? (invoiceDetailRequest.IsRecurringPayment) : false;
            invoiceDetails.Discount = invoiceDetailRequest.Discount > 0 ? (Nullable<decimal>)Convert.ToDecimal(invoiceDetailRequest.Discount) : (Nullable<decimal>)decimal.Zero;
            invoiceDetails.PaidAmount = (Nullable<decimal>)Convert.ToDecimal(invoiceDetailRequest.PaidAmount);
            invoiceDetails.ActualTotalAmount = invoiceDetailRequest.ActualTotalAmount;
            invoiceDetails.IsVerifoneInvoice = false;
            invoiceDetails.AllowCardOnFile = invoiceDetailRequest.AllowCardOnFile;
            invoiceDetails.IsRetail = (Nullable<bool>)invoiceDetailRequest.IsRetail;
            invoiceDetails.IsSplitPayment = invoiceDetailRequest.IsSplitPayment;

            invoiceDetails.PaymentMode = invoiceDetailRequest.PaymentMethod ?? invoiceDetailRequest.PaymentMode;
            if (invoiceDetailRequest.TenderType.ToLower().Equals("invoice"))
            {
                if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringEndDate))
                {
                    DateTime dt = DateTime.ParseExact(invoiceDetailRequest.RecurringEndDate, "MM/dd/yyyy", null);
                    TimeSpan t = DateTime.UtcNow.TimeOfDay;
                    DateTime dtfinal = dt + t;
                    invoiceDetails.RecurringEndDate = (Nullable<DateTime>)dtfinal;
                }
                else
                {
                    invoiceDetails.RecurringEndDate = null;
                }
            }
            if (invoiceDetailRequest.CardDetail != null)
            {
                if (string.IsNullOrEmpty(invoiceDetailRequest.CardDetail.CardType))
                {
                    invoiceDetails.PaymentMode = "Credit";
                }
                else
                {
                    invoiceDetails.PaymentMode = invoiceDetailRequest.CardDetail.CardType;
                }
            }
            return invoiceDetails;
        }

        /// <summary>
        /// Maps a CreateInvoiceRequest into an InvoiceDetails row. Unlike the two methods above, it
        /// also copies the customer ID, title, message and the tip, reminder, shipping and draft
        /// flags, and it takes the company name from CustomerInfo. The due date follows the same
        /// MM/dd/yyyy plus current UTC time-of-day rule, with no tender-type test. CustomerInfo
        /// must not be null.
        /// </summary>
        public static MobileApp.DAL.InvoiceDetails SetInvoiceData(CreateInvoiceRequest invoiceDetailRequest)
        {
            MobileApp.DAL.InvoiceDetails invoiceDetails = new MobileApp.DAL.InvoiceDetails();
            invoiceDetails.IsSpanishLanguage = invoiceDetailRequest.IsSpanishLanguage;
            invoiceDetails.InvoiceNumber = invoiceDetailRequest.InvoiceNumber == null ? string.Empty : invoiceDetailRequest.InvoiceNumber;
            invoiceDetails.MerchantId = invoiceDetailRequest.MerchantId == null ? string.Empty : invoiceDetailRequest.MerchantId;
            invoiceDetails.SubTotalAmount = !invoiceDetailRequest.SubTotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.SubTotalAmount;
            invoiceDetails.TotalAmount = !invoiceDetailRequest.TotalAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TotalAmount;
            invoiceDetails.TaxAmount = !invoiceDetailRequest.TaxAmount.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxAmount;
            invoiceDetails.TaxPercentage = !invoiceDetailRequest.TaxPercentage.HasValue ? 0 : (Nullable<double>)invoiceDetailRequest.TaxPercentage;
            invoiceDetails.SendVia = invoiceDetailRequest.SendVia == null ? string.Empty : invoiceDetailRequest.SendVia;

            invoiceDetails.CustomerEmailId = invoiceDetailRequest.CustomerInfo.EmailId == null ? string.Empty : invoiceDetailRequest.CustomerInfo.EmailId;
            invoiceDetails.CustomerFirstName = invoiceDetailRequest.CustomerInfo.FirstName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.FirstName;
            invoiceDetails.CustomerLastName = invoiceDetailRequest.CustomerInfo.LastName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.LastName;
            invoiceDetails.CustomerMobileNumber = invoiceDetailRequest.CustomerInfo.MobileNumber == null ? string.Empty : invoiceDetailRequest.CustomerInfo.MobileNumber;
            invoiceDetails.CustomerId = (Nullable<int>)invoiceDetailRequest.CustomerInfo.CustomerId;
            invoiceDetails.UserId = (Nullable<int>)invoiceDetailRequest.UserId;

            if (!string.IsNullOrEmpty(invoiceDetailRequest.DueDate))
            {
                DateTime dt = DateTime.ParseExact(invoiceDetailRequest.DueDate, "MM/dd/yyyy", null);
                TimeSpan t = DateTime.UtcNow.TimeOfDay;
                DateTime dtfinal = dt + t;
                invoiceDetails.DueDate = (Nullable<DateTime>)dtfinal;
            }
            else
            {
                invoiceDetails.DueDate = (Nullable<DateTime>)DateTime.UtcNow;
            }
            invoiceDetails.IssueDate = (Nullable<DateTime>)DateTime.UtcNow;
            invoiceDetails.CompanyName = invoiceDetailRequest.CustomerInfo.CompanyName == null ? string.Empty : invoiceDetailRequest.CustomerInfo.CompanyName;
            invoiceDetails.CountryCode = invoiceDetailRequest.CountryCode == null ? string.Empty : invoiceDetailRequest.CountryCode;
            invoiceDetails.M_Language = invoiceDetailRequest.Language == null ? string.Empty : invoiceDetailRequest.Language;

            // Tender type and IsRetail are fixed for every row built here rather than copied from
            // the request.
            invoiceDetails.TenderType = "Invoice";
            invoiceDetails.Latitude = invoiceDetailRequest.Latitude == null ? string.Empty : invoiceDetailRequest.Latitude;
            invoiceDetails.Longitude = invoiceDetailRequest.Longitude == null ? string.Empty : invoiceDetailRequest.Longitude;
            invoiceDetails.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment;
            invoiceDetails.IsVerifoneInvoice = false;
            invoiceDetails.AllowCardOnFile = (Nullable<bool>)invoiceDetailRequest.AllowCardOnFile;
            invoiceDetails.IsRetail = (Nullable<bool>)true;

            invoiceDetails.InvoiceMessage = invoiceDetailRequest.InvoiceMessage;
            invoiceDetails.AllowTip = (Nullable<bool>)invoiceDetailRequest.AllowTip;
            invoiceDetails.IsReminder = (Nullable<bool>)invoiceDetailRequest.IsReminder;
            invoiceDetails.IsShippingAddress = (Nullable<bool>)invoiceDetailRequest.IsShippingAddress;
            invoiceDetails.IsRecurringPayment = invoiceDetailRequest.IsRecurringPayment;

            invoiceDetails.InvoiceTitle = invoiceDetailRequest.InvoiceTitle == null ? string.Empty : invoiceDetailRequest.InvoiceTitle;
            invoiceDetails.IsDraft = invoiceDetailRequest.IsDraft;
            invoiceDetails.Discount = invoiceDetailRequest.Discount > 0 ? (Nullable<decimal>)Convert.ToDecimal(invoiceDetailRequest.Discount) : (Nullable<decimal>)decimal.Zero;
            // A recurring end date is kept only when IsRecurringPayment is true and a date string
            // is supplied. Every other case stores null.
            if (invoiceDetailRequest.IsRecurringPayment == true)
            {
                if (!string.IsNullOrEmpty(invoiceDetailRequest.RecurringEndDate))
                {
                    DateTime dt = DateTime.ParseExact(invoiceDetailRequest.RecurringEndDate, "MM/dd/yyyy", null);
                    TimeSpan t = DateTime.UtcNow.TimeOfDay;
                    DateTime dtfinal = dt + t;
                    invoiceDetails.RecurringEndDate = (Nullable<DateTime>)dtfinal;
                }
                else
                {
                    invoiceDetails.RecurringEndDate = null;
                }
            }
            else
            {
                invoiceDetails.RecurringEndDate = null;
            }
            return invoiceDetails;
        }

        /// <summary>
        /// Converts the time at UTC timezone to the specified timezone (Local time)
        /// </summary>
        /// <param name="UTCDateTime"></param>
        /// <param name="TimeZoneName"></param>
        /// <returns></returns>
        public static DateTime ConvertTimeZone(DateTime UTCDateTime, string TimeZoneName)
        {
            DateTime response = UTCDateTime;
            try
            {
                // The ID is looked up in the operating system's time zone list, so the valid names
                // depend on the host.
                TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneName);
                DateTime dt = TimeZoneInfo.ConvertTimeFromUtc(UTCDateTime, tzi);
                return dt;
            }
            catch { }
            return response;
        }

        /// <summary>
        /// Converts the local time at given timezone to UTC timezone (UTC Time)
        /// </summary>
        /// <param name="DateTime"></param>
        /// <param name="TimeZoneName"></param>
        /// <returns></returns>
        public static DateTime ConvertTimeToUTC(DateTime DateTime, string TimeZoneName)
        {
            DateTime response = DateTime;
            try
            {
                TimeZoneInfo tzi = TimeZoneInfo.FindSystemTimeZoneById(TimeZoneName);
                return TimeZoneInfo.ConvertTimeToUtc(DateTime, tzi);
            }
            catch { }
            return response;
        }

        #endregion
        #region Resource
        /// <summary>
        /// This method is used to Fetch Resource Value from XML
        /// </summary>
        /// <param name="key">string</param>
        /// <param name="language">Language</param>
        /// <returns>string</returns>
        public static string GetResourceValue(string key, string language)
        {
            string methodName = MethodBase.GetCurrentMethod().Name;
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append("key :");
            functionParams.Append(key);
            functionParams.Append(Environment.NewLine);

            CreateFunctionStartTrace(methodName, functionParams.ToString());

            try
            {
                // A null key throws here, and that exception is also logged and rethrown.
                string keyText = key.Trim();
                XmlDocument xmlDoc = new XmlDocument();

                if (!string.IsNullOrEmpty(language) && language.ToLower().Equals("mx"))
                {
                    xmlDoc.Load(ResourceFilePathSpanish);
                }
                else
                {
                    xmlDoc.Load(ResourceFilePathEnglish);
                }

                /* get Value of Resource */

                string returnValue = XDocument.Parse(xmlDoc.InnerXml)
                                        .Descendants(MobileAppStaticValue.itemTagXML)
                                        .Where(c => ((string)c.Attribute(MobileAppStaticValue.keyAttributeXML)).ToUpper().Equals(keyText.ToUpper()))
                                        .Select(c => c.Attribute(MobileAppStaticValue.valueAttributeXML).Value).FirstOrDefault();

                CreateFunctionEndTrace(methodName);
                return returnValue;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogError(ex);
                throw;
            }
        }

        #endregion
        #region Encrytion/Decryption



        /// <summary>
        /// Chooses the base derivation key setting by entry type: EMV and EMVContact use
        /// BDKValueCHIP, and every other type uses BDKValueMSR. The hex data is turned into bytes,
        /// decrypted through DukptNet with the KSN, and returned as hex. Nothing is caught here, so
        /// a missing setting or bad input reaches the caller.
        /// </summary>
        public static string DecryptDataWithKSN_BDK(string KSN, string data, int transactionType)
        {
            string BDKVALUE = string.Empty;
            if (transactionType == (int)TransactionType.EMV || transactionType == (int)TransactionType.EMVContact)
            {
                BDKVALUE = System.Configuration.ConfigurationManager.AppSettings["BDKValueCHIP"].ToString();
            }
            else
            {
                BDKVALUE = System.Configuration.ConfigurationManager.AppSettings["BDKValueMSR"].ToString();
            }
            byte[] decBytes = DukptNet.Dukpt.DecryptIdTech(BDKVALUE, KSN, data.HexStringToByteArray());
            string decrypted = StringExtensions.ByteArrayToHexString(decBytes);
            // Only the lengths of the decrypted bytes and of the hex text are logged.
            ErrorLogging.LogInfo("decBytes1 Length" + decBytes.Length);
            ErrorLogging.LogInfo("DecryptDataWithKSN_BDK ICData length:: " + decrypted.Length);
            return decrypted;
        }

        /// <summary>
        /// Encrypts hex data under a third setting, BDKValue, rather than the chip or MSR settings
        /// used for decryption, and returns hex. Errors propagate to the caller.
        /// </summary>
        public static string EncryptDataWithKSN_BDK(string KSN, string data)
        {

            string encValue = StringExtensions.ByteArrayToHexString(DukptNet.Dukpt.Encrypt(System.Configuration.ConfigurationManager.AppSettings["BDKValue"].ToString(), KSN, data.HexStringToByteArray()));

            return encValue;
        }
        #endregion
        #region gVerify

        /// <summary>
        /// Posts the serialized request to the WCFGatewaygVerifyURL setting and deserializes the
        /// reply with the same serializer. Each step is logged with LogInfo rather than TraceLog.
        /// On failure it logs the message, inner exception and stack trace and returns an empty
        /// response with ErrorMessage set, and the finally block logs in both outcomes.
        /// </summary>
        public static GetgVerifyDetailsResponse SendgVerifyDetailsServer(GetgVerifyDetailsRequest request)
        {
            GetgVerifyDetailsResponse response = new GetgVerifyDetailsResponse();
            ErrorLogging.LogInfo("Starting SendgVerifyDetailsServer");
            StringBuilder functionParams = new StringBuilder();
            functionParams.Append(Environment.NewLine);
            functionParams.Append("Request :" + request);
            functionParams.Append(Environment.NewLine);
            string strResponse = string.Empty;
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string postData = serializer.Serialize(request);

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Ssl3 | SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(WebConfigurationManager.AppSettings["WCFGatewaygVerifyURL"]);
                ErrorLogging.LogInfo("WCFGatewayURL" + httpWebRequest.Address);

                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = "application/json";
                httpWebRequest.ContentLength = postData.Length;

                ErrorLogging.LogInfo("Before using StreamWriter");
                ErrorLogging.LogInfo("Before using StreamWriter" + httpWebRequest.GetRequestStream().CanWrite.ToString());
                using (StreamWriter requestWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                {
                    ErrorLogging.LogInfo("Before requestWriter2 postData");
                    requestWriter.Write(postData);
                    // The full request body here, and the full response body below, are written to
                    // the info log.
                    ErrorLogging.LogInfo("After requestWriter2 postData" + postData);
                }

                ErrorLogging.LogInfo("Before responseReader");

                using (StreamReader responseReader = new StreamReader(httpWebRequest.GetResponse().GetResponseStream()))
                {
                    ErrorLogging.LogInfo("Before responseReader postData");
                    postData = responseReader.ReadToEnd();
                    ErrorLogging.LogInfo("After responseReader postData" + postData);
                }
                GetgVerifyDetailsResponse result = serializer.Deserialize<GetgVerifyDetailsResponse>(postData);

                ErrorLogging.LogInfo("Response" + strResponse);
                return result;
            }
            catch (Exception ex)
            {
                ErrorLogging.LogInfo("Catch call" + ex.InnerException + "Message"
                    + ex.Message);
                ErrorLogging.LogTrace(ex.StackTrace.ToString());
                ErrorLogging.LogError(ex);
                response.ErrorMessage = "Unable to connect to server.";
                return response;
            }
            finally
            {
                ErrorLogging.LogInfo("Finally call");
            }
        }
        #endregion
    }
}
