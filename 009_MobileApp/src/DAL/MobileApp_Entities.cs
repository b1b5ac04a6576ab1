/*
 * Exposes database stored procedures as methods on an Entity Framework DbContext, so callers can
 * run them like ordinary C# calls. Each method wraps its arguments in named ObjectParameter
 * objects, sending a typed NULL for any argument that is null. It then passes the procedure name
 * and those parameters to the ObjectContext that sits under the DbContext. Methods typed
 * ObjectResult return the rows the procedure yields; the others return the int that
 * ExecuteFunction reports. The methods share no state except the context itself, and nothing here
 * requires them to be called in any particular order.
 */
namespace MobileApp.DAL
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Core.Objects;

    public partial class MobileApp_Entities : System.Data.Entity.DbContext
    {


        /// <summary>
        /// Runs Usp_GiftCardHeaderDetail with six optional filters and returns its rows as
        /// Usp_GiftCardHeaderDetail_Result objects. All six parameters are always sent, whether or
        /// not a value is supplied. A null argument reaches the procedure as a database NULL, so
        /// any defaulting for missing filters happens inside the procedure. Being virtual, the
        /// method can be overridden by a derived context or a test double.
        /// </summary>
        public virtual ObjectResult<Usp_GiftCardHeaderDetail_Result> Usp_GiftCardHeaderDetail(Nullable<bool> isSubUser, Nullable<int> userID, Nullable<int> parentUserID, Nullable<bool> dateRanges, Nullable<System.DateTime> startDate, Nullable<System.DateTime> endDate)
        {
            // Shows the pattern every parameter below follows. With a value, for example isSubUser
            // = true, the parameter carries true. With null, the parameter is built from the CLR
            // type alone, so its Value is null but its type is still known (bool here). That type
            // lets ExecuteFunction send a typed NULL instead of failing to infer the type.
            var isSubUserParameter = isSubUser.HasValue ?
                new ObjectParameter("IsSubUser", isSubUser) :
                new ObjectParameter("IsSubUser", typeof(bool));

            var userIDParameter = userID.HasValue ?
                new ObjectParameter("UserID", userID) :
                new ObjectParameter("UserID", typeof(int));

            // ParentUserID is independent of UserID in this method. Both are sent as given, and
            // null and non-null can be mixed freely.
            var parentUserIDParameter = parentUserID.HasValue ?
                new ObjectParameter("ParentUserID", parentUserID) :
                new ObjectParameter("ParentUserID", typeof(int));

            // DateRanges is a separate nullable flag, not derived from StartDate or EndDate. This
            // method does not check that the three are consistent. For example, DateRanges = true
            // with both dates null is sent unchanged.
            var dateRangesParameter = dateRanges.HasValue ?
                new ObjectParameter("DateRanges", dateRanges) :
                new ObjectParameter("DateRanges", typeof(bool));

            // Dates go through as DateTime values with no conversion, truncation or time-zone
            // handling here. Start later than end is not rejected by this method.
            var startDateParameter = startDate.HasValue ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(System.DateTime));

            var endDateParameter = endDate.HasValue ?
                new ObjectParameter("EndDate", endDate) :
                new ObjectParameter("EndDate", typeof(System.DateTime));

            // DbContext has no ExecuteFunction of its own, so the cast to IObjectContextAdapter
            // exposes the underlying ObjectContext. The generic call maps each returned row onto
            // the result type by column name. The ObjectResult it returns can be enumerated only
            // once; a second enumeration throws InvalidOperationException, so callers that need
            // the rows twice should materialise them first, for example with ToList.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Usp_GiftCardHeaderDetail_Result>("Usp_GiftCardHeaderDetail", isSubUserParameter, userIDParameter, parentUserIDParameter, dateRangesParameter, startDateParameter, endDateParameter);
        }


        /// <summary>
        /// Returns the rows of usp_GiftCardTransactionInfo for one account string and an optional
        /// date window.
        /// </summary>
        public virtual ObjectResult<usp_GiftCardTransactionInfo_Result> usp_GiftCardTransactionInfo(string giftCardAccount, Nullable<System.DateTime> startDate, Nullable<System.DateTime> endDate)
        {
            // Strings are reference types, so the test is != null rather than HasValue. An empty
            // string is not null and is sent as an empty string, not as NULL. For example,
            // giftCardAccount = "" reaches the procedure as '' and giftCardAccount = null as NULL.
            var giftCardAccountParameter = giftCardAccount != null ?
                new ObjectParameter("GiftCardAccount", giftCardAccount) :
                new ObjectParameter("GiftCardAccount", typeof(string));

            var startDateParameter = startDate.HasValue ?
                new ObjectParameter("StartDate", startDate) :
                new ObjectParameter("StartDate", typeof(System.DateTime));

            // The name string given to ObjectParameter is matched against the parameter name
            // declared for the function import. It must be kept in step with the model, including
            // its casing, when either side is edited.
            var endDateParameter = endDate.HasValue ?
                new ObjectParameter("endDate", endDate) :
                new ObjectParameter("endDate", typeof(System.DateTime));

            // Only three parameters are passed. Their order here mirrors the method signature, and
            // each is identified to the import by the name it carries.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GiftCardTransactionInfo_Result>("usp_GiftCardTransactionInfo", giftCardAccountParameter, startDateParameter, endDateParameter);
        }


        /// <summary>
        /// Runs usp_GiftCardWebReport for one user, a date-time window and a merchant type string,
        /// and returns its rows as usp_GiftCardWebReport_Result objects.
        /// </summary>
        public virtual ObjectResult<usp_GiftCardWebReport_Result> usp_GiftCardWebReport(Nullable<int> userId, Nullable<System.DateTime> startDateTime, Nullable<System.DateTime> endDateTime, string merchantType)
        {
            // These parameter names start in lower case (userId, startDateTime), unlike most
            // others in this class. Each must match the import's declared name, so the casing is
            // copied from the model rather than normalised.
            var userIdParameter = userId.HasValue ?
                new ObjectParameter("userId", userId) :
                new ObjectParameter("userId", typeof(int));

            var startDateTimeParameter = startDateTime.HasValue ?
                new ObjectParameter("startDateTime", startDateTime) :
                new ObjectParameter("startDateTime", typeof(System.DateTime));

            var endDateTimeParameter = endDateTime.HasValue ?
                new ObjectParameter("endDateTime", endDateTime) :
                new ObjectParameter("endDateTime", typeof(System.DateTime));

            // merchantType is forwarded verbatim. There is no trimming or case change, so " x" and
            // "x" reach the procedure as different values.
            var merchantTypeParameter = merchantType != null ?
                new ObjectParameter("merchantType", merchantType) :
                new ObjectParameter("merchantType", typeof(string));

            // The generic ExecuteFunction returns an ObjectResult over
            // usp_GiftCardWebReport_Result. As with the other row-returning calls, it is
            // read-once.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<usp_GiftCardWebReport_Result>("usp_GiftCardWebReport", userIdParameter, startDateTimeParameter, endDateTimeParameter, merchantTypeParameter);
        }


        /// <summary>
        /// Stores one response record by passing 43 arguments to USP_Insert_AMXResponse. Of these,
        /// 41 are strings; TransactionID is an int and DateLocalTransaction a DateTime. Nothing is
        /// parsed, padded or validated here. Each argument becomes one named parameter, and a null
        /// becomes a typed NULL. The int result is whatever ExecuteFunction reports for a non-query
        /// procedure, not a generated key.
        /// </summary>
        public virtual int USP_Insert_AMXResponse(Nullable<int> transactionID, string detailRecordType, string sellerID, string industrySENumber, string clientDefined, string amexSignDate, string sellerDBA, string filler, string sellerRegionCode, string filler1, string merchantCategoryCode, string filler2, string disposition, string salesChannelIndicator, string salesChannelName, string salesRepresentativeID, string iSORegistrationNumber, string jCBOfferIndicator, string filler3, string sellersCountryCode, string sellerIDErrorFlag, string industrySENumberErrorFlag, string amexSignDateErrorFlag, string sellerDBAErrorFlag, string sellerRegionCodeErrorFlag, string sellerCountryCodeErrorFlag, string sellerMerchantCategoryCodeErrorFlag, string dispositionCodeErrorFlag, string salesChannelIndicatorErrorFlag, string salesChannelNameErrorFlag, string salesRepresentativeIDErrorFlag, string iSORegistrationNumberErrorFlag, string jCBOfferIndicatorErrorFlag, string filler4, string additionalResponseData, string processingCode, string messageTypeID, Nullable<System.DateTime> dateLocalTransaction, string amexTranscionId, string retrievalReferenceNumber, string approvalCode, string emvData, string posData)
        {
            // TransactionID is the only integer input. When it is null, the record is still sent,
            // with a NULL integer in that position.
            var transactionIDParameter = transactionID.HasValue ?
                new ObjectParameter("TransactionID", transactionID) :
                new ObjectParameter("TransactionID", typeof(int));

            var detailRecordTypeParameter = detailRecordType != null ?
                new ObjectParameter("DetailRecordType", detailRecordType) :
                new ObjectParameter("DetailRecordType", typeof(string));

            var sellerIDParameter = sellerID != null ?
                new ObjectParameter("SellerID", sellerID) :
                new ObjectParameter("SellerID", typeof(string));

            var industrySENumberParameter = industrySENumber != null ?
                new ObjectParameter("IndustrySENumber", industrySENumber) :
                new ObjectParameter("IndustrySENumber", typeof(string));

            var clientDefinedParameter = clientDefined != null ?
                new ObjectParameter("ClientDefined", clientDefined) :
                new ObjectParameter("ClientDefined", typeof(string));

            // AmexSignDate is typed as string, unlike DateLocalTransaction. Whatever text the
            // caller holds is stored as is, with no date conversion in this method.
            var amexSignDateParameter = amexSignDate != null ?
                new ObjectParameter("AmexSignDate", amexSignDate) :
                new ObjectParameter("AmexSignDate", typeof(string));

            var sellerDBAParameter = sellerDBA != null ?
                new ObjectParameter("SellerDBA", sellerDBA) :
                new ObjectParameter("SellerDBA", typeof(string));

            // The filler values, Filler and Filler1 to Filler4, are forwarded like any other
            // field. A null filler is sent as NULL, not as blanks, and an empty string as an empty
            // string.
            var fillerParameter = filler != null ?
                new ObjectParameter("Filler", filler) :
                new ObjectParameter("Filler", typeof(string));

            var sellerRegionCodeParameter = sellerRegionCode != null ?
                new ObjectParameter("SellerRegionCode", sellerRegionCode) :
                new ObjectParameter("SellerRegionCode", typeof(string));

            var filler1Parameter = filler1 != null ?
                new ObjectParameter("Filler1", filler1) :
                new ObjectParameter("Filler1", typeof(string));

            var merchantCategoryCodeParameter = merchantCategoryCode != null ?
                new ObjectParameter("MerchantCategoryCode", merchantCategoryCode) :
                new ObjectParameter("MerchantCategoryCode", typeof(string));

            var filler2Parameter = filler2 != null ?
                new ObjectParameter("Filler2", filler2) :
                new ObjectParameter("Filler2", typeof(string));

            var dispositionParameter = disposition != null ?
                new ObjectParameter("Disposition", disposition) :
                new ObjectParameter("Disposition", typeof(string));

            var salesChannelIndicatorParameter = salesChannelIndicator != null ?
                new ObjectParameter("SalesChannelIndicator", salesChannelIndicator) :
                new ObjectParameter("SalesChannelIndicator", typeof(string));

            var salesChannelNameParameter = salesChannelName != null ?
                new ObjectParameter("SalesChannelName", salesChannelName) :
                new ObjectParameter("SalesChannelName", typeof(string));

            var salesRepresentativeIDParameter = salesRepresentativeID != null ?
                new ObjectParameter("SalesRepresentativeID", salesRepresentativeID) :
                new ObjectParameter("SalesRepresentativeID", typeof(string));

            var iSORegistrationNumberParameter = iSORegistrationNumber != null ?
                new ObjectParameter("ISORegistrationNumber", iSORegistrationNumber) :
                new ObjectParameter("ISORegistrationNumber", typeof(string));

            var jCBOfferIndicatorParameter = jCBOfferIndicator != null ?
                new ObjectParameter("JCBOfferIndicator", jCBOfferIndicator) :
                new ObjectParameter("JCBOfferIndicator", typeof(string));

            var filler3Parameter = filler3 != null ?
                new ObjectParameter("Filler3", filler3) :
                new ObjectParameter("Filler3", typeof(string));

            var sellersCountryCodeParameter = sellersCountryCode != null ?
                new ObjectParameter("SellersCountryCode", sellersCountryCode) :
                new ObjectParameter("SellersCountryCode", typeof(string));

            // The error-flag parameters from here on follow the same string pattern. Each is
            // independent of the field it names, and no check ties a flag to its value.
            var sellerIDErrorFlagParameter = sellerIDErrorFlag != null ?
                new ObjectParameter("SellerIDErrorFlag", sellerIDErrorFlag) :
                new ObjectParameter("SellerIDErrorFlag", typeof(string));

            var industrySENumberErrorFlagParameter = industrySENumberErrorFlag != null ?
                new ObjectParameter("IndustrySENumberErrorFlag", industrySENumberErrorFlag) :
                new ObjectParameter("IndustrySENumberErrorFlag", typeof(string));

            var amexSignDateErrorFlagParameter = amexSignDateErrorFlag != null ?
                new ObjectParameter("AmexSignDateErrorFlag", amexSignDateErrorFlag) :
                new ObjectParameter("AmexSignDateErrorFlag", typeof(string));

            var sellerDBAErrorFlagParameter = sellerDBAErrorFlag != null ?
                new ObjectParameter("SellerDBAErrorFlag", sellerDBAErrorFlag) :
                new ObjectParameter("SellerDBAErrorFlag", typeof(string));

            var sellerRegionCodeErrorFlagParameter = sellerRegionCodeErrorFlag != null ?
                new ObjectParameter("SellerRegionCodeErrorFlag", sellerRegionCodeErrorFlag) :
                new ObjectParameter("SellerRegionCodeErrorFlag", typeof(string));

            var sellerCountryCodeErrorFlagParameter = sellerCountryCodeErrorFlag != null ?
                new ObjectParameter("SellerCountryCodeErrorFlag", sellerCountryCodeErrorFlag) :
                new ObjectParameter("SellerCountryCodeErrorFlag", typeof(string));

            var sellerMerchantCategoryCodeErrorFlagParameter = sellerMerchantCategoryCodeErrorFlag != null ?
                new ObjectParameter("SellerMerchantCategoryCodeErrorFlag", sellerMerchantCategoryCodeErrorFlag) :
                new ObjectParameter("SellerMerchantCategoryCodeErrorFlag", typeof(string));

            var dispositionCodeErrorFlagParameter = dispositionCodeErrorFlag != null ?
                new ObjectParameter("DispositionCodeErrorFlag", dispositionCodeErrorFlag) :
                new ObjectParameter("DispositionCodeErrorFlag", typeof(string));

            var salesChannelIndicatorErrorFlagParameter = salesChannelIndicatorErrorFlag != null ?
                new ObjectParameter("SalesChannelIndicatorErrorFlag", salesChannelIndicatorErrorFlag) :
                new ObjectParameter("SalesChannelIndicatorErrorFlag", typeof(string));

            var salesChannelNameErrorFlagParameter = salesChannelNameErrorFlag != null ?
                new ObjectParameter("SalesChannelNameErrorFlag", salesChannelNameErrorFlag) :
                new ObjectParameter("SalesChannelNameErrorFlag", typeof(string));

            var salesRepresentativeIDErrorFlagParameter = salesRepresentativeIDErrorFlag != null ?
                new ObjectParameter("SalesRepresentativeIDErrorFlag", salesRepresentativeIDErrorFlag) :
                new ObjectParameter("SalesRepresentativeIDErrorFlag", typeof(string));

            var iSORegistrationNumberErrorFlagParameter = iSORegistrationNumberErrorFlag != null ?
                new ObjectParameter("ISORegistrationNumberErrorFlag", iSORegistrationNumberErrorFlag) :
                new ObjectParameter("ISORegistrationNumberErrorFlag", typeof(string));

            var jCBOfferIndicatorErrorFlagParameter = jCBOfferIndicatorErrorFlag != null ?
                new ObjectParameter("JCBOfferIndicatorErrorFlag", jCBOfferIndicatorErrorFlag) :
                new ObjectParameter("JCBOfferIndicatorErrorFlag", typeof(string));

            var filler4Parameter = filler4 != null ?
                new ObjectParameter("Filler4", filler4) :
                new ObjectParameter("Filler4", typeof(string));

            // AdditionalResponseData and the remaining strings have no length limit in this
            // method. Any size limit comes from the procedure's declared parameter sizes when the
            // command runs.
            var additionalResponseDataParameter = additionalResponseData != null ?
                new ObjectParameter("AdditionalResponseData", additionalResponseData) :
                new ObjectParameter("AdditionalResponseData", typeof(string));

            var processingCodeParameter = processingCode != null ?
                new ObjectParameter("ProcessingCode", processingCode) :
                new ObjectParameter("ProcessingCode", typeof(string));

            var messageTypeIDParameter = messageTypeID != null ?
                new ObjectParameter("MessageTypeID", messageTypeID) :
                new ObjectParameter("MessageTypeID", typeof(string));

            // DateLocalTransaction is the one DateTime input. A null here sends a NULL datetime
            // rather than a default date such as DateTime.MinValue.
            var dateLocalTransactionParameter = dateLocalTransaction.HasValue ?
                new ObjectParameter("DateLocalTransaction", dateLocalTransaction) :
                new ObjectParameter("DateLocalTransaction", typeof(System.DateTime));

            // The name "AmexTranscionId" is spelled exactly as it appears in the model. The same
            // spelling is used by USP_IsAmexTransactionIdIsAlreadyExists below, so renaming it in
            // one place alone would break the name match.
            var amexTranscionIdParameter = amexTranscionId != null ?
                new ObjectParameter("AmexTranscionId", amexTranscionId) :
                new ObjectParameter("AmexTranscionId", typeof(string));

            var retrievalReferenceNumberParameter = retrievalReferenceNumber != null ?
                new ObjectParameter("RetrievalReferenceNumber", retrievalReferenceNumber) :
                new ObjectParameter("RetrievalReferenceNumber", typeof(string));

            var approvalCodeParameter = approvalCode != null ?
                new ObjectParameter("ApprovalCode", approvalCode) :
                new ObjectParameter("ApprovalCode", typeof(string));

            var emvDataParameter = emvData != null ?
                new ObjectParameter("EmvData", emvData) :
                new ObjectParameter("EmvData", typeof(string));

            var posDataParameter = posData != null ?
                new ObjectParameter("PosData", posData) :
                new ObjectParameter("PosData", typeof(string));

            // The non-generic ExecuteFunction runs the procedure without reading rows and returns
            // an int. Every parameter built above is included, so adding a field to the procedure
            // means adding both a parameter variable and an entry in this list.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("USP_Insert_AMXResponse", transactionIDParameter, detailRecordTypeParameter, sellerIDParameter, industrySENumberParameter, clientDefinedParameter, amexSignDateParameter, sellerDBAParameter, fillerParameter, sellerRegionCodeParameter, filler1Parameter, merchantCategoryCodeParameter, filler2Parameter, dispositionParameter, salesChannelIndicatorParameter, salesChannelNameParameter, salesRepresentativeIDParameter, iSORegistrationNumberParameter, jCBOfferIndicatorParameter, filler3Parameter, sellersCountryCodeParameter, sellerIDErrorFlagParameter, industrySENumberErrorFlagParameter, amexSignDateErrorFlagParameter, sellerDBAErrorFlagParameter, sellerRegionCodeErrorFlagParameter, sellerCountryCodeErrorFlagParameter, sellerMerchantCategoryCodeErrorFlagParameter, dispositionCodeErrorFlagParameter, salesChannelIndicatorErrorFlagParameter, salesChannelNameErrorFlagParameter, salesRepresentativeIDErrorFlagParameter, iSORegistrationNumberErrorFlagParameter, jCBOfferIndicatorErrorFlagParameter, filler4Parameter, additionalResponseDataParameter, processingCodeParameter, messageTypeIDParameter, dateLocalTransactionParameter, amexTranscionIdParameter, retrievalReferenceNumberParameter, approvalCodeParameter, emvDataParameter, posDataParameter);
        }


        /// <summary>
        /// Passes ten employee fields to USP_InsertEmpData and returns the int from
        /// ExecuteFunction. EmpID is supplied by the caller, not produced here. A null EmpID is
        /// sent as NULL, and what that means is up to the procedure.
        /// </summary>
        public virtual int USP_InsertEmpData(Nullable<int> empID, string empName, string gender, string emailId, string empPassword, string rollType, string toEmpName, string projectName, string teamName, Nullable<System.DateTime> createdDate)
        {
            var empIDParameter = empID.HasValue ?
                new ObjectParameter("EmpID", empID) :
                new ObjectParameter("EmpID", typeof(int));

            var empNameParameter = empName != null ?
                new ObjectParameter("EmpName", empName) :
                new ObjectParameter("EmpName", typeof(string));

            var genderParameter = gender != null ?
                new ObjectParameter("Gender", gender) :
                new ObjectParameter("Gender", typeof(string));

            var emailIdParameter = emailId != null ?
                new ObjectParameter("EmailId", emailId) :
                new ObjectParameter("EmailId", typeof(string));

            // The password string is forwarded exactly as received. This method applies no
            // transformation to it.
            var empPasswordParameter = empPassword != null ?
                new ObjectParameter("EmpPassword", empPassword) :
                new ObjectParameter("EmpPassword", typeof(string));

            var rollTypeParameter = rollType != null ?
                new ObjectParameter("RollType", rollType) :
                new ObjectParameter("RollType", typeof(string));

            var toEmpNameParameter = toEmpName != null ?
                new ObjectParameter("ToEmpName", toEmpName) :
                new ObjectParameter("ToEmpName", typeof(string));

            var projectNameParameter = projectName != null ?
                new ObjectParameter("ProjectName", projectName) :
                new ObjectParameter("ProjectName", typeof(string));

            var teamNameParameter = teamName != null ?
                new ObjectParameter("TeamName", teamName) :
                new ObjectParameter("TeamName", typeof(string));

            // CreatedDate comes from the caller. When it is null, a NULL datetime is sent and no
            // timestamp is filled in by this code.
            var createdDateParameter = createdDate.HasValue ?
                new ObjectParameter("CreatedDate", createdDate) :
                new ObjectParameter("CreatedDate", typeof(System.DateTime));

            // Parameter order in this list follows the method signature. All ten are always
            // passed, null or not.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("USP_InsertEmpData", empIDParameter, empNameParameter, genderParameter, emailIdParameter, empPasswordParameter, rollTypeParameter, toEmpNameParameter, projectNameParameter, teamNameParameter, createdDateParameter);
        }


        /// <summary>
        /// Takes no arguments, so only the procedure name is passed. The returned rows are mapped
        /// onto USP_InsertReoccurringType_Result and, like every ObjectResult, can be enumerated
        /// once.
        /// </summary>
        public virtual ObjectResult<USP_InsertReoccurringType_Result> USP_InsertReoccurringType()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<USP_InsertReoccurringType_Result>("USP_InsertReoccurringType");
        }


        /// <summary>
        /// Passes a heading string, an employee id and a creation date to USP_InsertTaskListHeading
        /// and returns the int from ExecuteFunction. Each of the three may be null independently.
        /// </summary>
        public virtual int USP_InsertTaskListHeading(string pdfHeading, Nullable<int> empId, Nullable<System.DateTime> createdDate)
        {
            var pdfHeadingParameter = pdfHeading != null ?
                new ObjectParameter("PdfHeading", pdfHeading) :
                new ObjectParameter("PdfHeading", typeof(string));

            var empIdParameter = empId.HasValue ?
                new ObjectParameter("EmpId", empId) :
                new ObjectParameter("EmpId", typeof(int));

            var createdDateParameter = createdDate.HasValue ?
                new ObjectParameter("CreatedDate", createdDate) :
                new ObjectParameter("CreatedDate", typeof(System.DateTime));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("USP_InsertTaskListHeading", pdfHeadingParameter, empIdParameter, createdDateParameter);
        }


        /// <summary>
        /// Forwards an account id and an auth token as two string parameters and returns the int
        /// from ExecuteFunction. Both values are passed as received, and nothing is cached or kept
        /// in this class.
        /// </summary>
        public virtual int USP_InsertTwilioCredentials(string twilioAccountId, string twilioAuthToken)
        {
            var twilioAccountIdParameter = twilioAccountId != null ?
                new ObjectParameter("TwilioAccountId", twilioAccountId) :
                new ObjectParameter("TwilioAccountId", typeof(string));

            var twilioAuthTokenParameter = twilioAuthToken != null ?
                new ObjectParameter("TwilioAuthToken", twilioAuthToken) :
                new ObjectParameter("TwilioAuthToken", typeof(string));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("USP_InsertTwilioCredentials", twilioAccountIdParameter, twilioAuthTokenParameter);
        }


        /// <summary>
        /// Passes a stock movement for one modifier to usp_InventoryModifierStock and returns the
        /// int from ExecuteFunction. Quantity is forwarded with its sign unchanged, so a value such
        /// as -3 reaches the procedure as -3. ReferenceID and ReferenceTable travel as a pair, but
        /// this method does not require both or neither.
        /// </summary>
        public virtual int usp_InventoryModifierStock(Nullable<int> modifierId, Nullable<int> quantity, Nullable<int> referenceID, string referenceTable, Nullable<System.DateTime> stockDateTime)
        {
            var modifierIdParameter = modifierId.HasValue ?
                new ObjectParameter("ModifierId", modifierId) :
                new ObjectParameter("ModifierId", typeof(int));

            var quantityParameter = quantity.HasValue ?
                new ObjectParameter("Quantity", quantity) :
                new ObjectParameter("Quantity", typeof(int));

            var referenceIDParameter = referenceID.HasValue ?
                new ObjectParameter("ReferenceID", referenceID) :
                new ObjectParameter("ReferenceID", typeof(int));

            var referenceTableParameter = referenceTable != null ?
                new ObjectParameter("ReferenceTable", referenceTable) :
                new ObjectParameter("ReferenceTable", typeof(string));

            var stockDateTimeParameter = stockDateTime.HasValue ?
                new ObjectParameter("StockDateTime", stockDateTime) :
                new ObjectParameter("StockDateTime", typeof(System.DateTime));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("usp_InventoryModifierStock", modifierIdParameter, quantityParameter, referenceIDParameter, referenceTableParameter, stockDateTimeParameter);
        }


        /// <summary>
        /// Has the same shape as usp_InventoryModifierStock, but sends ItemId instead of ModifierId
        /// and calls usp_InventoryStock. A change to one of these methods is often needed in the
        /// other as well.
        /// </summary>
        public virtual int usp_InventoryStock(Nullable<int> itemId, Nullable<int> quantity, Nullable<int> referenceID, string referenceTable, Nullable<System.DateTime> stockDateTime)
        {
            var itemIdParameter = itemId.HasValue ?
                new ObjectParameter("ItemId", itemId) :
                new ObjectParameter("ItemId", typeof(int));

            var quantityParameter = quantity.HasValue ?
                new ObjectParameter("Quantity", quantity) :
                new ObjectParameter("Quantity", typeof(int));

            var referenceIDParameter = referenceID.HasValue ?
                new ObjectParameter("ReferenceID", referenceID) :
                new ObjectParameter("ReferenceID", typeof(int));

            var referenceTableParameter = referenceTable != null ?
                new ObjectParameter("ReferenceTable", referenceTable) :
                new ObjectParameter("ReferenceTable", typeof(string));

            var stockDateTimeParameter = stockDateTime.HasValue ?
                new ObjectParameter("StockDateTime", stockDateTime) :
                new ObjectParameter("StockDateTime", typeof(System.DateTime));

            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction("usp_InventoryStock", itemIdParameter, quantityParameter, referenceIDParameter, referenceTableParameter, stockDateTimeParameter);
        }


        /// <summary>
        /// Returns an ObjectResult of nullable ints rather than a bool. The caller must enumerate
        /// it and decide what counts as "exists". The sequence may be empty or hold a null element,
        /// and nothing here converts either case to false.
        /// </summary>
        public virtual ObjectResult<Nullable<int>> USP_IsAmexTransactionIdIsAlreadyExists(string amexTranscionId)
        {
            // Unlike the insert method above, which uses "AmexTranscionId", this parameter name
            // starts in lower case. It must match this import's own declared name.
            var amexTranscionIdParameter = amexTranscionId != null ?
                new ObjectParameter("amexTranscionId", amexTranscionId) :
                new ObjectParameter("amexTranscionId", typeof(string));

            // The generic type argument Nullable<int> maps a single scalar column per row instead
            // of an entity type.
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Nullable<int>>("USP_IsAmexTransactionIdIsAlreadyExists", amexTranscionIdParameter);
        }


        /// <summary>
        /// Takes no arguments and returns the rows of USP_LargeSingletransaction as
        /// USP_LargeSingletransaction_Result objects, read-once like the other results.
        /// </summary>
        public virtual ObjectResult<USP_LargeSingletransaction_Result> USP_LargeSingletransaction()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<USP_LargeSingletransaction_Result>("USP_LargeSingletransaction");
        }


        /// <summary>
        /// Takes no arguments and returns the rows of Usp_MerchantList as Usp_MerchantList_Result
        /// objects. The query runs when ExecuteFunction is called, not when the result is first
        /// enumerated.
        /// </summary>
        public virtual ObjectResult<Usp_MerchantList_Result> Usp_MerchantList()
        {
            return ((IObjectContextAdapter)this).ObjectContext.ExecuteFunction<Usp_MerchantList_Result>("Usp_MerchantList");
        }
    }
}
