/*
 * Collects shared string and integer values used across the app: log level names, status codes,
 * tender and payment type names, EMV tag identifiers, card prefix pairs, user messages, invoice
 * and account labels, and discount rates. Values marked const are fixed at compile time and copied
 * into the code that reads them. The static fields are ordinary writable fields that any code can
 * reassign for the whole process. String comparisons are case-sensitive by default, so pairs such
 * as Ach and ach, or invoice and Invoice, are distinct values.
 */
namespace MobileApp.Utility
{
    public static class MobileAppStaticValue
    {
        #region LOG Levels
        /// <summary>
        /// Log level names are const, so they can serve as switch case labels and attribute
        /// arguments.
        /// </summary>
        public const string ERROR = "ERROR";
        public const string INFO = "INFO";
        public const string DEBUG = "DEBUG";
        #endregion

        /// <summary>
        /// EncryptSalt and EncryptKey are const, so their values are compiled into every assembly
        /// that reads them, and changing them means rebuilding those assemblies too.
        /// </summary>
        public const string EncryptSalt = "ENCRYPT_SALT_PLACEHOLDER";
        public const string EncryptKey = "ENCRYPT_KEY_PLACEHOLDER";

        /// <summary>
        /// Two-character codes kept as strings so the leading zero survives; parsing them to int
        /// would make "00" equal to "0".
        /// </summary>
        public static string statusCodeFailed = "03";
        public static string statusCodeSuccess = "00";

        #region AWS Error Result
        /// <summary>
        /// Result names for storage bucket operations. Note that failed holds "Failed" with a
        /// capital F despite its lowercase field name.
        /// </summary>
        public const string InvalidBucketName = "InvalidBucketName";
        public const string NoSuchBucket = "NoSuchBucket";
        public const string InvalidFileType = "InvalidFileType";
        public const string CredentialIsNotValid = "CredentialIsNotValid";
        public const string UnKnown = "UnKnown";
        public const string Success = "Success";
        public const string failed = "Failed";
        public const string Error = "Error";
        #endregion

        /// <summary>
        /// This is a separate success code from statusCodeSuccess, so callers must compare against
        /// the one that belongs to the operation.
        /// </summary>
        public static string debitReversalStatusCodeSuccess = "76";

        public static string DeviceNameMobileApp = "MobileApp";
       
        /// <summary>
        /// GiftCard is the compact key and GiftCardString the spaced display text; they do not
        /// match each other in comparisons.
        /// </summary>
        public static string GiftCard = "GiftCard";
        public static string GiftCardString = "Gift Card";
        //Tender Types
        public static string creditcard = "creditcard";
        /// <summary>
        /// CreditCard and CreditCardC hold the identical string "CreditCard", and creditcard
        /// differs from them only in case.
        /// </summary>
        public static string CreditCard = "CreditCard";
        public static string Credit = "Credit";
        public static string Debit = "Debit";
        /// <summary>
        /// CashBy has a leading space, so it can be appended straight after another word without a
        /// separator.
        /// </summary>
        public static string CashBy = " by";
        public static string CashInReason = "Cash Submitted by";
        public static string ControlSymbolName = "P.S";
        /// <summary>
        /// Permission numbers compared as plain ints; editing one here changes which permission a
        /// check refers to.
        /// </summary>
        public static int AllCashPermissions = 37;
        public static int PerformCashSale = 39;
        public static int ConnectingCashDrawer = 41;
        public static int AccessToCashDrawer = 38;
        public static int CashManagement = 14;//Cash is there in manager's box on his side for cash distribution and cash collection
        /// <summary>
        /// RegisterId starts at -1 and is static and writable, so it is one value shared across the
        /// whole process.
        /// </summary>
        public static int RegisterId = -1;
        //Tender Types

        //OtherPaymentTypes
        public static string Ach = "Ach";
        /// <summary>
        /// Captured, refund and approval are status words held as given; their case must match
        /// exactly where they are compared.
        /// </summary>
        public static string Captured = "Captured";
        public static string ach = "ach";
        public static string Cash = "Cash";
        public static string CreditCardC = "CreditCard";
        public static string refund = "refund";
        /// <summary>
        /// CalculationType_A and CalculationType_P are single-letter codes; "A" also appears as
        /// Constant.type.
        /// </summary>
        public static string CalculationType_A = "A";
        public static string CalculationType_P = "P";
        //OtherPaymentTypes
        public static string Advance = "Advance";
        public static string approval = "approval";

        //EMV Tags(Chip&PIN) --
        public static string tag57 = "57";
        /// <summary>
        /// EMV tags written as hexadecimal strings of one or two bytes, each field name repeating
        /// its value after "tag". Letters are uppercase, so a lookup with lowercase hex will not
        /// match.
        /// </summary>
        public static string tag9F6B = "9F6B";
        public static string tag82 = "82";
        public static string tag95 = "95";
        public static string tag9A = "9A";
        public static string tag9C = "9C";
        public static string tag5F24 = "5F24";
        public static string tag5F2A = "5F2A";
        public static string tag5F34 = "5F34";
        public static string tag9F02 = "9F02";
        public static string tag9F03 = "9F03";
        public static string tag9F09 = "9F09";
        public static string tag9F1A = "9F1A";
        public static string tag9F1E = "9F1E";
        public static string tag9F26 = "9F26";
        public static string tag9F27 = "9F27";
        public static string tag9F33 = "9F33";
        public static string tag9F34 = "9F34";
        public static string tag9F35 = "9F35";
        public static string tag9F36 = "9F36";
        public static string tag9F37 = "9F37";
        public static string tag9F39 = "9F39";
        public static string tag9F41 = "9F41";
        public static string tag84 = "84";
        public static string tag9F10 = "9F10";
        public static string tag9F6E = "9F6E";
        public static string tag9F07 = "9F07";
        public static string tag9F06 = "9F06";
        public static string tag4F = "4F";
        public static string tag9F0D = "9F0D";
        public static string tag9F0F = "9F0F";
        public static string tag9F12 = "9F12";
        public static string tag9F53 = "9F53";
        public static string tag9F0E = "9F0E";
        public static string tag5A = "5A";
        public static string tag8E = "8E";
        public static string tag9B = "9B";
        public static string tag50 = "50";
        public static string tag9F08 = "9F08";
        public static string tag9F01 = "9F01";
        public static string tag9F15 = "9F15";
        public static string tag9F1C = "9F1C";

        public static string tag9F6D = "9F6D";
        public static string tag56 = "56";
        public static string tag9F11 = "9F11";

        public static string tag9F7C = "9F7C";
        public static string tag5F20 = "5F20";
        public static string tag9F66 = "9F66";
        public static string tag9F21 = "9F21";

        public static string tag9F6C = "9F6C";//0080
        public static string tagDF35 = "DF35";//VISA=04 others=05
        public static string tag9F24 = "9F24";//Payment Authentication Related Data

        public static string tag9F16 = "9F16";//Primary Account Number
        public static string tag9F4E = "9F4E";

        public static string tag5F25 = "5F25";
        public static string tag9F40 = "9F40";
        public static string tag5F30 = "5F30";
        public static string tag5F28 = "5F28";
        public static string tag9F4C = "9F4C";
        public static string tag8C = "8C";
        //EMV Tags(Chip&PIN) --

        public static string Start_VICardValue = "4";
        /// <summary>
        /// Each Start_*CardValue is a one-digit prefix string paired by name with a
        /// Start_*CardString label: 4 with VI, 5 with MC, 3 with Amex and 6 with DI.
        /// </summary>
        public static string Start_MCCardValue = "5";
        public static string Start_AmexCardValue = "3";
        public static string Start_DICardValue = "6";
        public static string Start_VICardString = "VI";
        public static string Start_MCCardString = "MC";
        public static string Start_AmexCardString = "Amex";
        public static string Start_DICardString = "DI";

        public static string itemTagXML = "item";
        /// <summary>
        /// Sms, Email and Both are lowercase delivery choices.
        /// </summary>
        public static string Sms = "sms";
        public static string Email = "email";
        public static string Both = "both";
        public static string invoice = "invoice";
        public static string Invoice = "Invoice";

        public static string mx = "mx";

        /// <summary>
        /// Holds a method name as a string, so any code that finds the method by this string breaks
        /// if the method is renamed without updating it.
        /// </summary>
        public static string GenerateResponseMethodName = "GenerateResponse";
        /// <summary>
        /// itemTagXML, keyAttributeXML and valueAttributeXML name an XML element and its two
        /// attributes, and must match the XML exactly.
        /// </summary>
        public static string keyAttributeXML = "key";
        public static string valueAttributeXML = "value";

        #region Credit Card Transaction response card_type
        /// <summary>
        /// Single-letter card type indicators, one field per letter; nothing here maps a letter to
        /// a card name.
        /// </summary>
        public static string cardIndicatior_C = "C";
        public static string cardIndicatior_E = "E";
        public static string cardIndicatior_H = "H";
        public static string cardIndicatior_J = "J";
        public static string cardIndicatior_K = "K";
        public static string cardIndicatior_L = "L";
        public static string cardIndicatior_M = "M";
        public static string cardIndicatior_N = "N";
        public static string cardIndicatior_O = "O";
        public static string cardIndicatior_P = "P";
        public static string cardIndicatior_R = "R";
        public static string cardIndicatior_S = "S";
        public static string cardIndicatior_X = "X";
        #endregion

        public static string Retail = "Retail";

        #region Gift Card Message Types
        public static string Sale = "Sale";
        public static string Internet = "Internet";
        #endregion

        /// <summary>
        /// Messages are matched or shown verbatim, so editing the text changes both what users see
        /// and any comparison made against it.
        /// </summary>
        public static string VerificationResponse = "pass";
        public static string AmountNotMatch = "The amount you entered did not match the amount detected. Please re-enter amount and retake photo.";
        public static string CheckAlreadySubmitted = "This check has already been submitted. We cannot accept it again.";
        public static string ChequeScan = "ChequeScan";

        #region Json ParameterTAG Value
        /// <summary>
        /// Status labels: Open is lowercase while the others are capitalized and some contain
        /// spaces, so each must be matched exactly.
        /// </summary>
        public static string Open = "open";
        public static string Created = "Created";
        public static string PartiallyRefunded = "Partially Refunded";
        public static string Refunded = "Refunded";
        public static string PartialPaid = "Partial Paid";
        public static string Paid = "Paid";
        public static string Voided = "Voided";
        #endregion

        #region Json ParameterTAG Value
        /// <summary>
        /// Account type labels; this is the second group under the same region title.
        /// </summary>
        public static string Checking = "Checking";
        public static string PersonalChecking = "PersonalChecking";
        public static string BusinessChecking = "BusinessChecking";
        public static string Saving = "Saving";
        #endregion

        #region Discount
        /// <summary>
        /// Rates are kept as two-decimal strings, with the US and PR prefixes each pairing a cash
        /// discount and a lower actual discount (4.00 with 3.85, 3.00 with 2.90). Callers must
        /// parse them before doing any arithmetic.
        /// </summary>
        public static string USDiscountOnCash = "4.00";
        public static string USActualDiscount = "3.85";
        public static string PRDiscountOnCash = "3.00";
        public static string PRActualDiscount = "2.90";
        public static string Restaurant = "Restaurant";
        #endregion Discount

        public static string employee ="employee" ;   

    }
}
