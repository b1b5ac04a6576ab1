#region Uusing statement

using log4net;
using MobileApp.DAL;
using MobileApp.Model;
using System;
using System.Collections.Generic;
using System.IO;

#endregion Uusing statement

namespace MobileApp.Business
{
    /// <summary>
    /// Business layer calls to call the Data Access layer content with respect to valid application context
    /// </summary>
    public class BLDetail
    {
        #region Save

        /// <summary>
        /// Save and Returns to DL to Save invoice details
        /// </summary>
        /// <param name="invoiceDetailRequest">Object request with all parameters</param>
        /// <returns>Saved as a result and save status</returns>
        public CashReceiptResponse SaveInvoiceDetails(InvoiceDetailsRequest invoiceDetailRequest)
        {
            // A new data-layer object is created on every call, so no state from one request
            // carries into the next through this class.
            CashReceiptResponse result = null;
            DLDetails dlDetails = new DLDetails();
            lock (new object())
            {
                result = dlDetails.SaveInvoiceDetails(invoiceDetailRequest);
            }

            return result;
        }

        /// <summary>
        /// Update and Returns to DL to Update invoice details
        /// </summary>
        /// <param name="invoiceDetailRequest">Object request with all parameters</param>
        /// <returns>Updated as a result and update status</returns>
        public CashReceiptResponse UpdateInvoiceDetails(InvoiceDetailsRequest invoiceDetailRequest)
        {
            CashReceiptResponse result = null;
            DLDetails dlDetails = new DLDetails();
            lock (new object())
            {
                result = dlDetails.UpdateInvoiceDetails(invoiceDetailRequest);
            }

            return result;
        }
        /// <summary>
        /// calls DL method to save decrypted data request and response
        /// </summary>
        public DecryptedDataResponse SaveDecryptedDataRequest(DecryptedDataRequest decryptedDataRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DecryptedDataResponse(decryptedDataRequest);
        }

        /// <summary>
        /// Passes the request straight to the data layer. The result comes back unchanged.
        /// </summary>
        public DecryptedDataResponse DecryptedTLVDataWithBinRange(DecryptedDataRequest decryptedDataRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DecryptedTLVDataWithBinRange(decryptedDataRequest);
        }
        #endregion Save

        #region Invoice Detail

        /// <summary>
        /// Flow control to call DL Data get Method with deatils to be pulled
        /// </summary>
        /// <param name="invoiceNumber">Inoice Number with respect to details to pull</param>
        /// <param name="Language">PLanguage and respective region preference</param>
        /// <returns>Result with respect to presence response</returns>
        public InvoiceResponse GetInvoiceDetail(string invoiceNumber, string Language)
        {
            DLDetails dlDetails = new DLDetails();
            // The empty string fills the data layer's middle argument, so this lookup goes by
            // invoice number alone. GetInvoiceDetailByReceiptNumber is the lookup to use for
            // receipt numbers.
            return dlDetails.GetInvoiceDetail(invoiceNumber, string.Empty, Language);
        }

        /// <summary>
        /// Flow control to call DL Data get Method with deatils to be pulled
        /// </summary>
        /// <param name="ReceiptNumber">Receipt Number with respect to details to pull</param>
        /// <param name="Language">PLanguage and respective region preference</param>
        /// <returns>Result with respect to presence response</returns>
        public InvoiceResponse GetInvoiceDetailByReceiptNumber(string ReceiptNumber, string Language)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInvoiceDetailByReceiptNumber(ReceiptNumber, Language);
        }

        /// <summary>
        ///  To Generate Receipt
        /// </summary>
        /// <param name="InvoiceNumber">Invoice Number</param>
        /// <param name="CustomerEmail">Customer Emil Id</param>
        /// <param name="CustomerPhoneNumber">Customer Phone Number</param>
        /// <param name="SendVia">Indicate how receipt to sent</param>
        /// <param name="TenderType">Tender Type</param>
        /// <param name="LoggedInUserName">Merchant UserName</param>
        /// <param name="AppName">App Name</param>
        /// <param name="CountryCodeKeyValue">CountryCodeKeyValue</param>
        /// <param name="IsReviewGenerationEnable">To mark IsReviewGenerationEnable</param>
        /// <returns>Cash Receipt Response Object</returns>
        public CashReceiptResponse GenerateReceipt(string InvoiceNumber, string CustomerEmail, string CustomerPhoneNumber, string SendVia, string TenderType, string LoggedInUserName, string AppName, bool IsReviewGenerationEnable, string CountryCodeKeyValue)
        {
            DLDetails dlDetails = new DLDetails();
            // The arguments are forwarded in the same order as this method's parameters.
            // IsReviewGenerationEnable comes before CountryCodeKeyValue here, unlike in the XML
            // parameter list above, so keep that order when adding arguments.
            return dlDetails.GenerateReceipt(InvoiceNumber, CustomerEmail, CustomerPhoneNumber, SendVia, TenderType, LoggedInUserName, AppName, IsReviewGenerationEnable, CountryCodeKeyValue);
        }

        /// <summary>
        ///  To Delete Receipt
        /// </summary> 
        /// <param name="invoiceNumber">Invoice Number to be deleted</param>
        /// <param name="LoggedInUserName">Merchant User Name</param>
        /// <returns>Invoice Response Object</returns>
        public InvoiceResponse DeleteInvoiceDetail(string invoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            // ParentUserId is passed through as given, together with the user name, to the data
            // layer's delete.
            return dlDetails.DeleteInvoiceDetail(invoiceNumber, LoggedInUserName, ParentUserId);
        }

        /// <summary>
        /// To Cancel the receipt
        /// </summary>
        /// <param name="InvoiceNumber">Invoice Number</param>
        /// <param name="LoggedInUserName">Merchant user Name</param>
        /// <param name="AppName">AppName</param>
        /// <param name="IsSendMail">to specify if send mail</param>
        /// <returns>To specify the success of the cancel invoice operation</returns>
        public InvoiceResponse CancelInvoice(string InvoiceNumber, string LoggedInUserName, string AppName, bool IsSendMail)
        {
            DLDetails dlDetails = new DLDetails();
            // The trailing 0 is supplied for the data layer's fifth argument, because this method
            // has no parameter for it.
            return dlDetails.CancelInvoice(InvoiceNumber, LoggedInUserName, AppName, IsSendMail, 0);
        }

        /// <summary>
        /// To get invoice list)
        /// </summary>
        /// <param name="invoiceDetailRequest">Invoice Request Data</param>
        /// <returns>Returns invoice resonse object</returns>
        public ListInvoiceResponse GetInvoiceList(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInvoiceList(invoiceDetailRequest);
        }
        
        /// <summary>
        /// To get invoice (series) list
        /// </summary>
        /// <param name="invoiceDetailRequest">Invoice Request Data</param>
        /// <returns>Returns invoice resonse object</returns>
        public ListInvoiceResponse GetInvoiceSeries(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInvoiceSeries(invoiceDetailRequest);
        }

        /// <summary>
        /// To get invoice (series, in the context of ACH invoice payment) list
        /// </summary>
        /// <param name="invoiceDetailRequest">Invoice Request Data</param>
        /// <returns>Returns invoice resonse object</returns>
        public ListInvoiceResponse GetFailedACHInvoiceList(ListInvoiceDetailRequest invoiceDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetFailedACHInvoiceList(invoiceDetailRequest);
        }



        /// <summary>
        /// To get cash sale history
        /// </summary>
        /// <param name="cashSaleRequest">Cash sale request</param>
        /// <returns>Returns cash sale history response</returns>
        public CashSaleResponseList GetSaleHistoryDetail(CashSaleRequest cashSaleRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetSaleHistoryDetail(cashSaleRequest);
        }

        /// <summary>
        /// To get discount on cash sale history
        /// </summary>
        /// <param name="request">DiscountOnCashRequest request</param>
        /// <returns>Returns cash sale history response</returns>
        public DiscountOnCashResponse DiscountOnCash(DiscountOnCashRequest request)
        {
            DiscountOnCashResponse response = new DiscountOnCashResponse();

            DLDetails dlDetails = new DLDetails();
            return dlDetails.DiscountOnCash(request);           
        }

        /// <summary>
        /// To Call TapSignUp DL and return TapSignUpResponse
        /// </summary>
        /// <param name="request">TapSignUpRequestData request</param>
        /// <returns>Returns TapSignUpResponse response</returns>
        public TapSignUpResponse TapSignUpRequest(TapSignUpRequestData request)
        {
            TapSignUpResponse response = new TapSignUpResponse();

            DLDetails dlDetails = new DLDetails();
            return dlDetails.TapSignUpRequest(request);
        }


        /// <summary>
        /// To get cash sale history
        /// </summary>
        /// <param name="cashSaleRequest">Cash sale request</param>
        /// <returns>Returns cash sale history response</returns>
        public CashSaleListResponse GetSaleHistoryList(CashSaleRequest cashSaleRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetSaleHistoryList(cashSaleRequest);
        }

        /// <summary>
        /// To get sales history dashboard chart data
        /// </summary>
        /// <param name="UserName">UserName</param>
        /// <param name="dataFilterValue">Data Filter</param>
        /// <param name="loggedInUserName">Logged In UserName</param>
        /// <returns>Returns sales history dashboard chart response</returns>
        public SaleTransactionDashboardChartResponse GetSalesHistoryDashboardData(string UserName, int dataFilterValue, string loggedInUserName)
        {
            DLDetails dlDetails = new DLDetails();
            // The trailing 0 is supplied by this wrapper, because it has no parent-user parameter
            // to pass on.
            return dlDetails.GetSalesHistoryDashboardData(UserName, dataFilterValue, loggedInUserName, 0);
        }

        /// <summary>
        /// To Get Dashboard Transaction Detail ListResponse
        /// </summary>
        /// <param name="UserName">UserName</param>
        /// <param name="dataFilterValue">Data Filter</param>
        /// <param name="loggedInUserName">Logged In UserName</param>
        /// <returns>SaleTransactionDashboardResponse</returns>
        public SaleTransactionDashboardResponse GetDashboardTransactionDetail(string UserName, int dataFilterValue, string loggedInUserName)
        {
            DLDetails dlDetails = new DLDetails();
            // As in GetSalesHistoryDashboardData, the last argument is fixed at 0.
            return dlDetails.GetDashboardTransactionDetail(UserName, dataFilterValue, loggedInUserName, 0);
        }

        /// <summary>
        /// Call DL to  Get Dashboard Subscriptions List
        /// </summary>
        /// <param name="UserName">UserName</param>
        /// <param name="startDate">Start date filter</param>
        /// <param name="endDate">End date filter</param>
        /// <returns>SubscriptionListResponse</returns>
        public SubscriptionListResponse GetDashboardSubscriptionList(string UserName, DateTime? startDate, DateTime? endDate , int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetDashboardSubscriptionList(UserName, startDate, endDate, ParentUserId);
        }

        /// <summary>
        /// Call DL to  Get Dashboard Subscription detail
        /// </summary>
        /// <param name="SubscriptionId">SubscriptionId</param>
        /// <returns>Returns SubscriptionDetailsResponse</returns>
        public SubscriptionDetailsResponse GetDashboardSubscriptionDetail(int SubscriptionId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetDashboardSubscriptionDetail(SubscriptionId);
        }
        /// <summary>
        /// To get user Name of logged in user
        /// </summary>
        /// <param name="userName">logged in user name</param>
        /// <returns>Returns username response</returns>
        public List<PropUserName> GetAllUserName(string userName)
        {
            List<PropUserName> response = new List<PropUserName>();
            DLDetails dlDetails = new DLDetails();
            // The data layer's second argument is fixed at 0 here.
            return dlDetails.GetAllUserName(userName ,0);
        }

        /// <summary>
        /// To get SaleTransactionListDashboardResponse
        /// </summary>
        /// <returns>Returns SaleTransactionListDashboardResponse response</returns>
        public SaleTransactionListDashboardResponse GetDashboardTransactionListDetail()
        {
            return null;
        }

        /// <summary>
        /// To get Dashboard top 5 Transactions
        /// </summary>
        /// <param name="UserName">logged in user name</param>
        /// <returns>Returns SaleTransactionListDashboardResponse</returns>
        public SaleTransactionListDashboardResponse GetDashboardTopTransactionList(string UserName)
        {
            DLDetails dlDetail = new DLDetails();
            // The second argument is fixed at 0, because this method takes only the user name.
            return dlDetail.GetDashboardTopTransactionList(UserName, 0);
        }

        /// <summary>
        /// To Add Tax Detail
        /// </summary>
        /// <param name="taxDetailRequest">Tax Request Object</param>
        /// <returns>Returns Added Tax Details Response</returns>
        public TaxDetailResponse AddUpdateTaxDetail(TaxDetailRequest taxDetailRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateTaxDetail(taxDetailRequest);
        }
        /// <summary>
        /// To Set Notification In email
        /// </summary>
        /// <param name="notifticationMailRequest">email Notification Object</param>
        /// <returns>Response of notification mail save</returns>
        public NotificationMailResponse SetNotificationMail(NotificationMailRequest notifticationMailRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.SetNotificationMail(notifticationMailRequest);
        }

        /// <summary>
        /// To Add user if not exists
        /// </summary>
        /// <param name="userLoginRequest">User login request</param>
        /// <returns>Response of added user</returns>
        public AddUserInformationResponse AddUserInformation(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUserInformation(userLoginRequest);
        }

        /// <summary>
        /// To Get Notification in email
        /// </summary>
        /// <param name="notifticationMailRequest">request for email notification</param>
        /// <returns>Response of notification mail</returns>
        public NotificationMailResponse GetNotificationMail(NotificationMailRequest notifticationMailRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetNotificationMail(notifticationMailRequest);
        }

        /// <summary>
        /// To Get Tax Detail
        /// </summary>
        /// <param name="taxDetailRequest">Tax Request Object</param>
        /// <returns>Returns Tax Details </returns>
        public TaxDetailResponse GetTaxDetail(TaxDetailRequest taxDetailRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetTaxDetail(taxDetailRequest);
        }        

       #region Delete Tax

        /// <summary>
        /// To Save and Returns to DL to Delete invoice tax
        /// </summary>
        /// <param name="TaxId">Tax Id</param>
        /// <param name="LoggedInUserName">User Name</param>
        /// <param name="ParentUserId">Parent UserId</param>
        /// <returns>Deleted as a result and delete status</returns>
        public TaxDetailResponse DeleteTax(int TaxId, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteTax(TaxId, LoggedInUserName, ParentUserId);
        }
        #endregion
        /// <summary>
        ///  To Delete Attachment of invoice
        /// </summary>
        /// <param name="ID">Attachment id</param>
        /// <returns>Updated invoice attachment object</returns>
        public UpdateAttachementResponseModel DeleteInvoiceAttachment(int ID)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteInvoiceAttachment(ID);
        }
        /// <summary>
        /// Deletes a discount for the given user. ParentUserId is forwarded unchanged.
        /// </summary>
        public DeleteDiscountResponseModel DeleteDiscount(int DiscountId, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteDiscount(DiscountId, LoggedInUserName, ParentUserId);
        }
        /// <summary>
        /// Deletes a customer through the data layer and returns its customer response.
        /// </summary>
        public AddUpdateCustomerResponse DeleteCustomer(int CustomerId, string LoggedInUserName, int ParentUserId)
        {
            AddUpdateCustomerResponse response = new AddUpdateCustomerResponse();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteCustomer(CustomerId, LoggedInUserName, ParentUserId);
        }
        /// <summary>
        /// Deletes a draft invoice by number for the given user.
        /// </summary>
        public InvoiceDraftResponse DeleteDraftInvoice(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            InvoiceDraftResponse response = new InvoiceDraftResponse();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteDraftInvoice(InvoiceNumber, LoggedInUserName, ParentUserId);
        }

        /// <summary>
        /// Ends or cancels a recurring invoice series identified by the invoice number.
        /// </summary>
        public InvoiceCancelOrEndResponse CancelOrEndSeries(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            InvoiceCancelOrEndResponse response = new InvoiceCancelOrEndResponse();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.CancelOrEndSeries(InvoiceNumber, LoggedInUserName, ParentUserId);
        }

        #region Add Update Discount


        /// <summary>
        /// Update and Returns to DL to add update discount
        /// </summary>
        /// <param name="Discount"> discount to search </param>
        /// <param name="LoggedInUserName"> Logged in user name </param>
        /// <returns> Retrieved list as a result and get status </returns>
        public DiscountDataResponse GetDiscountList(string Discount, string LoggedInUserName, DateTime StartDateTime, bool IsRetail, int ParentUserId)
        {
            DiscountDataResponse response = new DiscountDataResponse();
            DLDetails dlDiscount = new DLDetails();
            return dlDiscount.GetDiscountList(Discount, LoggedInUserName, StartDateTime, IsRetail, ParentUserId);
        }
        #endregion

        /// <summary>
        /// Returns the open-batch transactions for the user, as read by the data layer.
        /// </summary>
        public OpenBatchResponse GetOpenBatchTransactionList(string LoggedInUserName, int ParentUserId)
        {
            OpenBatchResponse response = new OpenBatchResponse();
            DLDetails dlDiscount = new DLDetails();
            return dlDiscount.GetOpenBatchTransactionList(LoggedInUserName, ParentUserId);
        }


        /// <summary>
        /// Update and Returns to DL to add update discount
        /// </summary>
        /// <returns> Retrieved list as a result and get status </returns>
        public AddUpdateDiscountResponse AddUpdateDiscount(DiscountRequest discountRequest)
        {
            AddUpdateDiscountResponse response = new AddUpdateDiscountResponse();
            DLDetails dlDiscount = new DLDetails();
            return dlDiscount.AddUpdateDiscount(discountRequest);
        }

        #region UserLogin

        /// <summary>
        /// This method handles user login and calls Data Layer method.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse LoginUser(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.UserLogin(userLoginRequest);
        }

        /// <summary>
        /// This method handles token generation request and calls Data Layer method.
        /// </summary>
        /// <param name="loggedInUserName">The user name of the user.</param>
        /// <param name="password">The password of the user.</param>
        /// <param name="isSubUser">True if sub-user, false if master.</param>
        /// <returns>The response from data layer.</returns>
        public GenerateTokenResponse GenerateToken(string loggedInUserName, string password, bool isSubUser, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GenerateToken(loggedInUserName, password, isSubUser, ParentUserId);
        }

        /// <summary>
        /// This method handles request to update timesheetid.
        /// </summary>
        /// <param name="timesheetId">The timesheetid for sub-user.</param>
        /// <param name="loggedInUserName">The user name of the user.</param>
        /// <param name="isLogout">bool for logout</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse UpdateTimeSheetId(string TimeSheetId, string LoggedInUserName, bool IsLogout)
        {
            UserLoginResponse response = new UserLoginResponse();
            DLDetails dlDetails = new DLDetails();
            // The trailing 0 is supplied by this wrapper, because no parent-user value is taken
            // in.
            return dlDetails.UpdateTimeSheetId(TimeSheetId, LoggedInUserName, IsLogout, 0);
        }

        /// <summary>
        /// This method handles OTP generation for forgot password.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public GenerateOTPResponse GenerateOTP(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GenerateOTP(userLoginRequest);
        }

        /// <summary>
        /// This method handles OTP validation for forgot password.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse ValidateOTPLogin(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.ValidateOTPLogin(userLoginRequest);
        }

        /// <summary>
        /// This method handles profile updation request by user.
        /// </summary>
        /// <param name="mobileUserDetailRequest">The user detail request.</param>
        /// <returns>The response from data layer.</returns>
        public MobileUserDetailResponse AddUpdateUserDetails(MobileUserDetailRequest mobileUserDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateUserDetails(mobileUserDetailRequest);
        }

        /// <summary>
        /// This method handles the request to get sub-user detail.
        /// </summary>
        /// <param name="mobileUserDetailRequest">The user detail request.</param>
        /// <returns>The response from data layer.</returns>
        public ListMobileUserDetailResponse GetSubUserDetails(MobileUserDetailRequest mobileUserDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetSubUserDetails(mobileUserDetailRequest);
        }

        /// <summary>
        /// This method handles account activation request for partner registration by user.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse ActivateAccount(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.ActivateAccount(userLoginRequest);
        }

        /// <summary>
        /// This method handles set password request by user.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse SetPassword(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.SetPassword(userLoginRequest);
        }

        /// <summary>
        /// This method handles language update request by user.
        /// </summary>
        /// <param name="LoggedInUserName"> Logged In UserName </param>
        /// <param name="Language"> Language value en/es </param>
        /// <returns> Language update result </returns>
        public UpdateLanguageResponse UpdateLanguage(string LoggedInUserName, string Language, bool IsSubUser, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.UpdateLanguage(LoggedInUserName, Language, IsSubUser, ParentUserId);
        }


        /// <summary>
        /// This method handles user deletion request by user.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse DeleteUser(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteUser(userLoginRequest);
        }

        /// <summary>
        /// This method handles user activation request by user.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse ActivateUser(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.ActivateUser(userLoginRequest);
        }

        /// <summary>
        /// This method handles user suspention request by user.
        /// </summary>
        /// <param name="userLoginRequest">The user login request.</param>
        /// <returns>The response from data layer.</returns>
        public UserLoginResponse SuspendUser(UserLoginRequest userLoginRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.SuspendUser(userLoginRequest);
        }

        #endregion UserLogin

        /// <summary>
        /// Update and Returns response for updating invoice payment.
        /// </summary>
        /// <returns> Retrieved list as a result and get status </returns>
        public string UpdateInvoicePayment(InvoicePaymentRequest invoicePaymentRequest)
        {
            DLDetails dlDiscount = new DLDetails();
            return dlDiscount.UpdateInvoicePayment(invoicePaymentRequest);
        }

        #region ReviewGeneration

        /// <summary>
        /// To Automated Messege depend on star rate
        /// </summary>
        /// <param name="reviewGenerationRequest">ReviewGenerationRequest object to get invoice details</param>
        /// <returns>Object ReviewGenerationResponse</returns>
        public ReviewGenerationResponse ReviewGenerationAutomatedMessage(ReviewGenerationRequest reviewGenerationRequest)
        {
            DLDetails dlDetails = new DLDetails();
            ReviewGenerationResponse response = new ReviewGenerationResponse();
            return dlDetails.ReviewGenerationAutomatedMessage(reviewGenerationRequest);
        }

        #endregion ReviewGeneration

        #region Inventory Item
        /// <summary>
        /// To Add Inventory  Details
        /// </summary>
        /// <param name="inventoryItemsRequest">Inventory item request</param>
        public InventoryItemDetailResponseData AddInventoryDetails(InventoryItemsRequest inventoryItemsRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateInventoryDetails(inventoryItemsRequest);
        }

        /// <summary>
        /// To Update Product Code in invoice
        /// </summary>
        /// <param name="ProductCode">Product code</param>
        /// <param name="ItemId">Item id</param>
        /// <returns>Returns Response of updated product code</returns>
        public UpdateProductCodeResponseData UpdateInventoryProductCode(string ProductCode, int ItemId)
        {
            DLDetails dlDetails = new DLDetails();
            UpdateProductCodeResponseData response = new UpdateProductCodeResponseData();
            return dlDetails.UpdateInventoryProductCode(ProductCode, ItemId);
        }

        #endregion

        #region Tip

        /// <summary>
        /// To Get  Tip Details
        /// </summary>
        /// <returns>Returns Response of tip information</returns>
        public TipInformationResponseData TipInformation(string LoggedInUserName, bool Tiponsubtoatal, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            TipInformationResponseData response = new TipInformationResponseData();
            return dlDetails.TipInformation(LoggedInUserName, Tiponsubtoatal, ParentUserId);
        }

        /// <summary>
        /// To Update InvoicePrintedItemData
        /// </summary>
        /// <param name="objupdatePrintedDataRequest">UpdatePrintedDataRequest model</param>
        /// <returns>PrintedItemResponseData model</returns>
        public PrintedItemResponseData UpdateInvoicePrintedItemData(UpdatePrintedDataRequest objupdatePrintedDataRequest)
        {
            DLDetails dlDetails = new DLDetails();
            PrintedItemResponseData response = new PrintedItemResponseData();
            return dlDetails.UpdateInvoicePrintedItemData(objupdatePrintedDataRequest);
        }
        #endregion

        #region Inventory Item

        /// <summary>
        /// To Get Inventory Item Detail
        /// </summary>
        /// <param name="ItemId">Item id</param>
        /// <returns>Returns Response of item detail</returns>
        public InventoryItemDetailResponseData GetInventoryItemDetails(int ItemId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInventoryItemDetails(ItemId);
        }

        /// <summary>
        /// To Delete Inventory Item
        /// </summary>
        /// <param name="LoggedInUserName">User Name</param>
        /// <param name="ItemId">Item id</param>
        /// <param name="ParentUserId">Parent UserId</param>
        /// <returns>Returns  response object</returns>
        public InventoryItemResponse DeleteInventoryItem(string LoggedInUserName, int ItemId, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteInventoryItem(LoggedInUserName, ItemId, ParentUserId);
        }

        /// <summary>
        /// To Read Inventory Item List
        /// </summary>
        /// <returns>Returns  response object</returns>
        public InventoryItemResponse GetInventoryItemList(GetInventoryItemRequest getInventoryItemRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInventoryItemList(getInventoryItemRequest);
        }

        /// <summary>
        /// To Read Inventory Item List for Invoice modal
        /// </summary>
        /// <returns>Returns  response object</returns>
        public InventoryItemDataResponse GetInventoryItemData(GetInventoryItemRequest getInventoryItemRequest)
        {
            DLDetails dlDetails = new DLDetails();
            InventoryItemDataResponse response = new InventoryItemDataResponse();
            return dlDetails.GetInventoryItemData(getInventoryItemRequest);
        }
        
        /// <summary>
        /// To Read Saved Filter Inventory Item List
        /// </summary>
        /// <returns>Returns  response object</returns>
        public InventoryItemResponse FilterInventoryItemList(GetInventoryItemRequest req)
        {
            DLDetails dlDetails = new DLDetails();
            // The request is unpacked field by field, so req must not be null. Only these seven
            // fields reach the data layer.
            return dlDetails.FilterInventoryItemList(req.ParentUserId, req.LoggedInUserName, req.DisplayLength, req.DisplayStart, req.SortCol, req.SortDir, req.Search);
        }
        #endregion

        #region Price Type

        /// <summary>
        /// To get the active list of price type item
        /// </summary>
        /// <returns>Returns  response object</returns>
        public PriceTypeResponse GetActivePriceType(string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();            
            return dlDetails.GetActivePriceType(LoggedInUserName, ParentUserId);
        }

        #endregion
        /// <summary>
        /// Save Subscription Details
        /// </summary>
        /// <param name="subscriptionDetailRequest">Request Object</param>
        /// <returns>Returns Response of added subscription</returns>
        public SubscriptionDetailsResponse AddUpdateSubscriptionDetails(SubscriptionDetailsRequest subscriptionDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateSubscriptionDetails(subscriptionDetailRequest);
        }

        #region Security Question
        
        /// <summary>
        /// To Get Question List
        /// </summary>
        /// <param name="Language">Language Type</param>
        /// <returns>Question List</returns>
        public QuestionListResponse GetQuestion(string Language)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetQuestion(Language);
        }

        /// <summary>
        /// To Get Question
        /// </summary>
        /// <param name="userName">Login UserName</param>
        /// <param name="Language">language</param>
        /// <returns>Question response object</returns>
        public RandomQuestionResponse GetRandomQuestion(string userName,string Language)
        {
            DLDetails dlDetail = new DLDetails();
            // The third argument is fixed at 0.
            return dlDetail.GetRandomQuestion(userName, Language, 0);
        }

        /// <summary>
        /// Validate Answer
        /// </summary>
        /// <param name="securityQuestionRequest">security Question Request</param>
        /// <returns>RandomQuestionResponse Response</returns>
        public RandomQuestionResponse ValidateAnswer(SecurityQuestionRequest securityQuestionRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.ValidateAnswer(securityQuestionRequest);
        }


        /// <summary>
        /// To Save Security Answer
        /// </summary>
        /// <param name="securityAnswerRequest">SecurityAnswerRequest</param>
        /// <returns>SaveSecurityQuestionResponse</returns>
        public SaveSecurityQuestionResponse SaveSecurityAnswer(SaveSecurityAnswerListRequest securityAnswerRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.SaveSecurityAnswer(securityAnswerRequest);
        }
        #endregion Security Question

        /// <summary>
        /// Resend Invoice
        /// </summary>
        /// <param name="resendReceiptRequest">ResendReceiptRequest</param>
        /// <returns> CashReceiptResponse</returns>
        public CashReceiptResponse ResendInvoice(ResendReceiptRequest resendReceiptRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.ResendInvoice(resendReceiptRequest);
        }

        /// <summary>
        /// Invoice Reminder
        /// </summary>
        /// <param name="invoiceReminderRequest">InvoiceReminderRequest</param>
        /// <returns>CashReceiptResponse</returns>
        public CashReceiptResponse InvoiceReminder(InvoiceReminderRequest invoiceReminderRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.InvoiceReminder(invoiceReminderRequest);
        }

        /// <summary>
        /// Resend Receipt
        /// </summary>
        /// <param name="resendReceiptRequest">ResendReceiptRequest</param>
        /// <returns> CashReceiptResponse</returns>
        public CashReceiptResponse ResendReceipt(ResendReceiptRequest resendReceiptRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.ResendReceipt(resendReceiptRequest);
        }

        /// <summary>
        /// Save google pay data
        /// </summary>
        /// <param name="objGoogleApplePayRequest">GoogleApplepayDetail</param>
        /// <returns>GoogleApplepayDetail</returns>
        public GoogleApplepayDetail SaveGoogleApplePayment(GoogleApplepayDetail objGoogleApplePayRequest)
        {
            DLDetails dlDetail = new DLDetails();

            return dlDetail.SaveGoogleApplePayment(objGoogleApplePayRequest);
        }

        #region TipProcessing

        /// <summary>
        /// To save tip details
        /// </summary>
        public TipProcessingResponse TipProcessing(TipProcessingRequest tipProcessingRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.TipProcessing(tipProcessingRequest);
        }

        /// <summary>
        /// GetRemainItems
        /// </summary>
        /// <returns>Returns RemainItemsResponse</returns>
        public RemainItemsResponse GetRemainItems(RemainItemsRequest remainItemRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetRemainItems(remainItemRequest);
        }
        /// <summary>
        /// For getting related invoice deatails
        /// </summary>
        public GetRelatedTransactionResponse GetRelatedTransactions(RemainItemsRequest remainItemRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetRelatedTransactions(remainItemRequest);
        }
        #endregion TipProcessing

        /// <summary>
        /// To save configuration setting
        /// </summary>
        /// <param name="configurationSettingRequest">Configuration setting Object</param>
        /// <returns>Response of configuration setting save</returns>
        public ConfigurationSettingResponse ConfigurationSetting(ConfigurationSettingRequest configurationSettingRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.ConfigurationSetting(configurationSettingRequest);
        }

        /// <summary>
        /// Enable Feedback
        /// </summary>
        /// <param name="enableFeedbackRequest">Request containing Inoice number</param>
        /// <returns>Response containing Success or Error</returns>
        public EnableFeedbackResponse EnableFeedback(EnableInvoiceFeedbackRequest enableFeedbackRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.EnableFeedback(enableFeedbackRequest);
        }

        /// <summary>
        /// To process syncing request
        /// </summary>
        /// <param name="syncingRequest">Syncing request</param>
        /// <returns>Syncing response</returns>
        public SyncingResponse SyncingProcess(SyncingRequest syncingRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.SyncingProcess(syncingRequest);
        }

        /// <summary>
        /// To Add New Phone Number Or Email Id
        /// </summary>
        /// <param name="PhoneNumber">Phone Number which is to be added</param>
        /// <returns>Response containing success or error message f</returns>
        public AddPhoneNumberResponse AddPhoneEmail(string PhoneNumber, string alternateEmailId, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddPhoneEmail(PhoneNumber, alternateEmailId, LoggedInUserName, ParentUserId);
        }

        /// <summary>
        /// To Verify If the data was Added Successfully
        /// </summary>
        /// <param name="OTP">One time password sent to the Phone Number Or Email Id</param>
        /// <param name="EmailId">Logined in user Email Id</param>
        /// <returns>Response containing Success or error </returns>
        public AddPhoneNumberResponse VerifyPhoneEmailAdded(string OTP, string EmailId)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.VerifyPhoneEmailAdded(OTP, EmailId);
        }

        /// <summary>
        /// To Generate Invoice pay by ACH
        /// </summary>
        /// <param name="objGenerateInvoiceByACH">Request to generate Invoice by ACH</param>
        /// <returns>Response for generating invoice by ACH</returns>
        public ACHInvoiceResponse GenerateInvoiceByACH(GenerateInvoiceByACHRequest objGenerateInvoiceByACH)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GenerateInvoiceByACH(objGenerateInvoiceByACH);
        }

        /// <summary>
        /// To Partial Generate Invoice pay by ACH
        /// </summary>
        /// <param name="objGenerateInvoiceByACH">Request to Partial generate Invoice by ACH</param>
        /// <returns>Response for Partial generating invoice by ACH</returns>
        public ACHInvoiceResponse PartialGenerateInvoiceByACH(GenerateInvoiceByACHRequest objGenerateInvoiceByACH)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.PartialGenerateInvoiceByACH(objGenerateInvoiceByACH);
        }

        /// <summary>
        /// Get Merchant Inventory Category List
        /// </summary>
        /// <param name="LoggedInUserName">Logged in user</param>
        /// <returns>Merchant Inventory Category List</returns>
        public InventoryCategoryListResponse GetInventoryCategoryList(string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetInventoryCategoryList(LoggedInUserName, ParentUserId);
        }

        /// <summary>
        /// validate and process ACH request
        /// </summary>
        public ACHInvoiceResponse InvoicePaymentByACH(string invoiceNumber, string accountNumber, string routingNumber, string AccountType,bool IsReviewGenerationEnable)
        {
            DLDetails dlDetail = new DLDetails();
            // Account and routing numbers are handed to the data layer as plain strings, without
            // any checks in this layer.
            return dlDetail.InvoicePaymentByACH(invoiceNumber, accountNumber, routingNumber, AccountType, IsReviewGenerationEnable);
        }
       

        #region MerchantTransactionPermission

        /// <summary>
        /// To call DL to MerchantTransactionPermission and return response
        /// </summary>
        /// <param name="objUserPermissionRequest">UserPermissionRequest request</param>
        /// <returns>Returns UserPermissionResponse response</returns>
        public UserPermissionResponse MerchantTransactionPermission(UserPermissionRequest objUserPermissionRequest)
        {
            UserPermissionResponse response = new UserPermissionResponse();

            DLDetails dlDetails = new DLDetails();
            return dlDetails.MerchantTransactionPermission(objUserPermissionRequest);
        }

        #endregion

        #region Gift card

        /// <summary>
        /// To call DL to Get Digital Gift Card Details detail
        /// </summary>
        /// <param name="RequestId">RequestId</param>
        /// <returns>Returns MobileDigitalGiftCardDetailsResponse</returns>
        public MobileDigitalGiftCardDetailsResponse GetDigitalGiftCardDetailsByRequestId(string RequestId)
        {
            MobileDigitalGiftCardDetailsResponse response = new MobileDigitalGiftCardDetailsResponse();

            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetDigitalGiftCardDetailsByRequestId(RequestId);
        }

        #endregion
        #region GiftCardLogo     

        /// <summary>
        /// To Get Gift Card Merchant Logo Image
        /// </summary>
        /// <param name="merchantId">Transaction Id</param>
        /// <returns>Returns Gift Card Merchant Logo Image</returns>
        public DigitalGiftCardImageResponse GetGiftCardMerchantLogoImage(string merchantId, string LoggedInUserName, int ParentUserId)
        {
            DigitalGiftCardImageResponse response = new DigitalGiftCardImageResponse();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetGiftCardMerchantLogoImage(merchantId, LoggedInUserName, ParentUserId);

        }
        #endregion  
        /// <summary>
        /// To Get Login History detail
        /// </summary>
        /// <param name="userName">UserName</param>
        /// <param name="startDate">Start date filter</param>
        /// <param name="endDate">End date filter</param>
        /// <returns>Returns MobileLoginHistoryResponse</returns>
        public MobileLoginHistoryResponse GetUserLoginHistory(string userName, DateTime? startDate, DateTime? endDate)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetUserLoginHistory(userName, startDate, endDate);
        }
        #region Image Management

        /// <summary>
        /// To update signature image
        /// </summary>
        /// <param name="resendReceiptRequest">Request with invoice and signature image</param>
        /// <returns>Returns Success or error Message</returns>
        public UpdateImageResponseModel UpdateSignatureImageOfInvoice(ResendReceiptRequest resendReceiptRequest)
        {
            UpdateImageResponseModel response = new UpdateImageResponseModel();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.UpdateSignatureImageOfInvoice(resendReceiptRequest);
        }

        /// <summary>
        /// To update logo image
        /// </summary>
        /// <param name="Picture">Image object</param>
        /// <param name="LoggedInUserName">UserName</param>
        /// <returns>Returns Success or error Message</returns>
        public UpdateImageResponseModel UploadLogoImage(string Picture, string LoggedInUserName)
        {
            UpdateImageResponseModel response = new UpdateImageResponseModel();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.UploadLogoImage(Picture, LoggedInUserName);
        }

        #endregion

        #region ACH
        /// <summary>
        /// To generate respective ACH request
        /// </summary>
        public ACHInvoiceResponse ProcessMobileACHRequst(MobileACHRequest objMobileACHRequest, string header)
        {
            DLDetails dlDetail = new DLDetails();
            ACHInvoiceResponse result = new ACHInvoiceResponse();
            // The data layer's result replaces the freshly built response, so the data layer
            // decides what this method returns.
            result = dlDetail.ProcessMobileACHRequst(objMobileACHRequest, header);
            return result;
        }
        #endregion

        #region Label-Category of Retail/Service Business
        /// <summary>
        /// To Save Category
        /// </summary>
        public CategoryResponse AddUpdateCategory(CategoryRequest categoryRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateCategory(categoryRequest);
        }
        /// <summary>
        /// To Save Labels
        /// </summary>
        public LabelResponse AddUpdateLabels(LabelRequest labelRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateLabels(labelRequest);
        }
        /// <summary>
        /// To Get Category List
        /// </summary>
        public CategoryResponse GetCategoryList(CategoryRequest categoryRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetCategoryList(categoryRequest);
        }

        /// <summary>
        /// To Get Category By CategoryId
        /// </summary>
        public CategoryResponse GetCategory(CategoryRequest categoryRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetCategory(categoryRequest);
        }

        /// <summary>
        /// To Get Label List
        /// </summary>
        public LabelResponse GetLabelList(LabelRequest labelRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetLabelList(labelRequest);
        }
        /// <summary>
        /// To Delete Category
        /// </summary>
        public CategoryResponse DeleteCategory(CategoryRequest categoryRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteCategory(categoryRequest);
        }
        /// <summary>
        /// To Delete Label
        /// </summary>
        public LabelResponse DeleteLabel(LabelRequest labelRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteLabel(labelRequest);
        }

        #endregion

        #region ModifierGroup

        /// <summary>
        /// To Save ModifierGroup
        /// </summary>
        public ModifierGroupResponse AddUpdateModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateModifierGroup(modifierGroupRequest);
        }
        /// <summary>
        /// To Get ModifierGroup List
        /// </summary>
        public ModifierGroupResponse GetModifierGroupList(ModifierGroupRequest modifierGroupRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetModifierGroupList(modifierGroupRequest);
        }
        /// <summary>
        /// To Get ModifierGroup
        /// </summary>
        public ModifierGroupResponse GetModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetModifierGroup(modifierGroupRequest);
        }
        /// <summary>
        /// To Delete ModifierGroup
        /// </summary>
        public ModifierGroupResponse DeleteModifierGroup(ModifierGroupRequest modifierGroupRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteModifierGroup(modifierGroupRequest);
        }

        #endregion

        #region Modifier

        /// <summary>
        /// To Get Modifier List
        /// </summary>
        public ModifierResponse GetModifierList(ModifierRequest modifierRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetModifierList(modifierRequest);
        }
        /// <summary>
        /// To Get Modifier
        /// </summary>
        public ModifierResponse GetModifier(ModifierRequest modifierRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetModifierByID(modifierRequest);
        }
        /// <summary>
        /// To Add/Update Modifier
        /// </summary>
        public ModifierResponse AddUpdateModifier(ModifierRequest modifierRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateModifier(modifierRequest);
        }
        /// <summary>
        /// To Delete Modifier
        /// </summary>
        public ModifierResponse DeleteModifier(ModifierRequest modifierRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteModifier(modifierRequest);
        }


        #endregion

        #region Role Changes

        /// <summary>
        /// To get custom role list
        /// </summary>
        /// <param name="RoleName">Role Name</param>
        /// <param name="LoggedInUserName">User Name</param>
        /// <param name="StartDateTime">Date</param>
        /// <returns>Role List</returns>
        public GetRoleListResponse GetRoleList(string RoleName, string LoggedInUserName, DateTime StartDateTime, int ParentUserId)
        {
            GetRoleListResponse dlDetails = new GetRoleListResponse();
            DLRolePermission dlRoleDetails = new DLRolePermission();
            // Role listing goes through DLRolePermission rather than DLDetails.
            return dlRoleDetails.GetRoleList(RoleName, LoggedInUserName, StartDateTime, ParentUserId);
        }
        /// <summary>
        /// To Add/Update Custom Role Modifier
        /// </summary>
        /// <param name="RoleName">Role Name</param>
        /// <param name="CopyRoleId">To get permission</param>
        /// <param name="AssignedRoleId">Assigned Role Id</param>
        /// <param name="UserId">To get login user Id</param>
        /// <param name="LoggedInUserName">Logged in user name</param>
        /// <returns>Result added/updated role</returns>
        public AddUpdateRoleResponse AddCustomRole(string RoleName, int CopyRoleId, int AssignedRoleId, int UserId, string LoggedInUserName, int ParentUserId)
        {
            DLRolePermission dlDetails = new DLRolePermission();
            // CopyRoleId and AssignedRoleId are forwarded unchanged. The data layer decides how
            // they are used.
            return dlDetails.AddCustomRole(RoleName, CopyRoleId, AssignedRoleId, UserId, LoggedInUserName, ParentUserId);
        }


        /// <summary>
        /// To delete custom role 
        /// </summary>
        /// <param name="RoleID">Id of custom role 
        /// </param>
        /// <param name="LoggedInUserName">User Name</param>
        /// <returns>Result of delete custom role </returns>
        public RoleDataResponse DeleteRole(int RoleID, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            // Role deletion goes through DLDetails, unlike role listing and creation, which use
            // DLRolePermission.
            return dlDetails.DeleteRole(RoleID, LoggedInUserName, ParentUserId);
        }

        #region TaxManagement

        /// <summary>
        /// To get tax list
        /// </summary>
        /// <param name="taxName">tax Name</param>
        /// <param name="loggedInUserName">User Name</param>
        /// <param name="StartDateTime">Date</param>
        /// <returns>Tax List</returns>
        public TaxDataResponse GetTaxList(string taxName, string loggedInUserName, DateTime StartDateTime, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetTaxList(taxName, loggedInUserName, StartDateTime, ParentUserId);
        }

        /// <summary>
        /// To  Add/Update new tax
        /// </summary>
        /// <param name="taxRequest">Tax Request</param>
        /// <returns>Result of Add/Update tax</returns>
        public TaxDataResponse AddUpdateTax(TaxRequest taxRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.AddUpdateTax(taxRequest);
        }

        /// <summary>
        /// To get tax details
        /// </summary>
        /// <param name="TaxID">Tax id</param>
        /// <param name="LoggedInUserName">User Name</param>
        /// <param name="ParentUserId">Parent UserId</param>
        /// <returns>Result of tax details</returns>
        public TaxDataResponse GetMobileTax(int TaxID, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetMobileTax(TaxID, LoggedInUserName, ParentUserId);
        }


        /// <summary>
        /// To delete tax
        /// </summary>
        /// <param name="TaxID">Tax Id</param>
        /// <param name="LoggedInUserName">User Name</param>
        /// <param name="ParentUserId">Parent UserId</param>
        /// <returns>Result of delete tax</returns>
        public TaxDataResponse DeleteMobileTax(int TaxID, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.DeleteMobileTax(TaxID, LoggedInUserName, ParentUserId);
        }
        #endregion

        #region Users PIN Code Validation

        /// <summary>
        /// Checks a device PIN login for a sub-user through the data layer.
        /// </summary>
        public DevicePINLoginTResponse ValidatePIN(DevicePINLoginRequest LoginSubUserRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.ValidatePIN(LoginSubUserRequest);
        }

        /// <summary>
        /// Creates a device PIN for a user through the data layer.
        /// </summary>
        public UserDevicePinResponse GenerateUserDevicePIN(UserDevicePinrequest DevicePINRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GenerateUserDevicePIN(DevicePINRequest);
        }
        #endregion

        #endregion

        #region Password Change Request
        /// <summary>
        /// To get token
        /// </summary>
        /// <param name="tokenRequest">token request</param>
        /// <returns>token response</returns>
        public GetToken GetToken(GetToken tokenRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetToken(tokenRequest);
        }
        /// <summary>
        /// To save request for Forget password or reset password
        /// </summary>
        /// <param name="request">all parameters required to save</param>
        /// <returns>success or error message</returns>
        public ResponseForPasswordChange SavePasswordRequestChanges(RequestForPasswordChange request)
        {
            ResponseForPasswordChange objResponse = new ResponseForPasswordChange();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.SavePasswordRequestChanges(request);
        }

        /// <summary>
        /// To reset password that should came from forget password and resend the email
        /// </summary>
        /// <param name="request">all parameters required to reset the password</param>
        /// <returns>success or error message</returns>
        public ResetPasswordResponseChanges ResetPasswordChanges(ResetPasswordRequestChanges request)
        {
            ResetPasswordResponseChanges objResponse = new ResetPasswordResponseChanges();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.ResetPasswordChanges(request);
        }

        /// <summary>
        /// To change the password
        /// </summary>
        /// <param name="requestdata">The User name, password field</param>
        /// <returns>Success or an Error response</returns>
        public UpdatePasswordChangeforTap UpdatePasswordChangeTap(UpdatePasswordRequestChangeforTap requestdata)
        {
            UpdatePasswordChangeforTap objResponse = new UpdatePasswordChangeforTap();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.UpdatePasswordChangeTap(requestdata);
        }

        /// <summary>
        /// To check if the request is valid
        /// </summary>
        /// <param name="RequestId">request id for password reset</param>
        /// <returns>Success or an Error response</returns>
        public ForgetOrResetPasswordRequest GetPassswordChangeRequestDetail(string RequestId)
        {
            ForgetOrResetPasswordRequest objResponse = new MobileApp.Model.ForgetOrResetPasswordRequest();
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetPassswordChangeRequestDetail(RequestId);
        }
        #endregion

        #region

        /// <summary>
        /// To Update Digital Gift Card ObjectId
        /// </summary>
        /// <param name="requestID">RequestID</param>
        /// <param name="objectId">ObjectId</param>
        /// <returns>Update Status</returns>
        public string UpdateGiftCardObjectId(string requestID, string objectId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.UpdateGiftCardObjectId(requestID, objectId);
        }

        #endregion

        /// <summary>
        /// Check pending transaction is exist or not
        /// </summary>
        /// <param name="objPaymentRequest">PaymentRequest object which contains parameters for check pending transaction</param>
        /// <returns>PaymentResponse</returns>
        public PaymentResponse CheckDuplicateTransaction(PaymentRequest objPaymentRequest)
        {
            PaymentResponse objResponse = new PaymentResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.CheckDuplicateTransaction(objPaymentRequest);
        }

        /// <summary>
        /// To get Top Selling products
        /// </summary>
        /// <param name="loginUserName">loginUserName</param>
        /// <returns>Returns list of TopSellingProducts</returns>
        public TopSellingProductsResponse GetTopSellingProducts(string loginUserName, int ParentUserId)
        {
            TopSellingProductsResponse topSellingProductsResponse = new TopSellingProductsResponse();
            DLDetails dlDetail = new DLDetails();
            // The data layer must return a non-null list, because its Count is read on the next
            // line.
            topSellingProductsResponse.ResponseData = dlDetail.GetTopSellingProducts(loginUserName, ParentUserId);
            // Count mirrors the list length. For example, three products returned gives Count 3.
            topSellingProductsResponse.Count = topSellingProductsResponse.ResponseData.Count;
            return topSellingProductsResponse;
        }

        #region Custom/Digital Giftcard

        /// <summary>
        /// Giftcard Details
        /// </summary>
        /// <param name="GiftCardNumber">GiftCardNumber</param>
        /// <returns>MobileDigitalGiftCardDetailsResponse</returns>
        public MobileDigitalGiftCardDetailsResponse GiftCardDetail(string GiftCardNumber)
        {
            MobileDigitalGiftCardDetailsResponse response = new MobileDigitalGiftCardDetailsResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GiftCardDetail(GiftCardNumber);
        }

        #endregion

        #region Add Update ModifierGroup

        /// <summary>
        /// Save modifier group detail
        /// </summary>
        /// <param name="modifierGroupRequest">Modifier group details</param>
        /// <returns>modifier group saved response</returns>
        public ModifierGroupResponse AddUpdateModifierGroupDetails(ModifierGroupRequest modifierGroupRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateModifierGroupDetails(modifierGroupRequest);
        }

        #endregion Add Update ModifierGroup

        #region InvoiceNumber

        /// <summary>
        /// To check if invoice number that is entered by merchant is unique or not
        /// </summary>
        /// <param name="InvoiceNumber">Invoice number which is entered by the merchnat</param>
        /// <param name="LoggedInUserName">Maechant User name</param>
        /// <param name="ParentUserId">Parent UserId</param>
        /// <returns>Response is true or false, or error if any</returns>
        public InvoiceNumberResponse CheckInvoiceNumberExists(string InvoiceNumber, string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.CheckInvoiceNumberExists(InvoiceNumber, LoggedInUserName, ParentUserId);
        }
        #endregion

        #region InvoiceNumber

        /// <summary>
        /// To create the invoice with its items
        /// </summary>
        /// <param name="invoiceDetailRequest">Details of the invoice that is to be created</param>
        /// <returns>Response of the created invoice, or error if any</returns>
        public CreateInvoiceResponse CreateInvoice(CreateInvoiceRequest invoiceDetailRequest)
        {
            CreateInvoiceResponse result = null;
            DLDetails dlDetails = new DLDetails();
            lock (new object())
            {
                result = dlDetails.CreateInvoice(invoiceDetailRequest);
            }

            return result;
        }
        #endregion

        #region Create Verifone Invoice
        /// <summary>
        /// Same flow as CreateInvoice, but sent to the data layer's Verifone path.
        /// </summary>
        public CreateInvoiceResponse CreateVerifoneInvoice(CreateInvoiceRequest invoiceDetailRequest)
        {
            CreateInvoiceResponse result = null;
            DLDetails dlDetails = new DLDetails();
            lock (new object())
            {
                result = dlDetails.CreateVerifoneInvoice(invoiceDetailRequest);
            }

            return result;
        }
        #endregion
        #region Create Invoice

        /// <summary>
        /// To figure out where to save the invoice and the items in the invoice
        /// </summary>
        /// <param name="invoiceDetailRequest">Details of the invoice that is to be saved, that contains both the invoice, the items and discount</param>
        /// <returns>Response is the invoice id, or error if any</returns>
        public CreateInvoiceResponse EditSeries(CreateInvoiceRequest invoiceDetailRequest)
        {
            CreateInvoiceResponse result = null;
            DLDetails dlDetails = new DLDetails();
            lock (new object())
            {
                result = dlDetails.EditSeries(invoiceDetailRequest);
            }

            return result;
        }
        #endregion

        /// <summary>
        /// For adjustment of tip in restaurant
        /// </summary>
        /// <param name="Request">request containing invoice number and tips</param>
        /// <returns>Success or Error response</returns>
        public MobilePaymentDetailResponse AdjustTipInRestaurant(TipAdjustmentInRestaurant Request)
        {
            MobilePaymentDetailResponse response = new MobilePaymentDetailResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AdjustTipInRestaurant(Request);
        }

        /// <summary>
        /// Method to tip adjustment
        /// </summary>
        /// <returns>Bool, To notify if useradjustment is allowed</returns>
        public TipAdjustmentResponse UpdateTipAdjustment(TipAdjustmentRequest tipAdjustmentRequest)
        {
            TipAdjustmentResponse response = new TipAdjustmentResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.UpdateTipAdjustment(tipAdjustmentRequest);
        }

        #region Invoice Attachment 


        /// <summary>
        /// To Save Attachment to invoice
        /// </summary>
        /// <param name="stream">Attachment Stream</param>
        /// <returns>Returns Success or error Message</returns>
        public UpdateAttachementResponseModel UpdateInvoiceAttachment(Stream stream)
        {
            UpdateAttachementResponseModel response = new UpdateAttachementResponseModel();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.UpdateInvoiceAttachment(stream);
        }

        /// <summary>
        /// To Save Attachment to invoice
        /// </summary>
        /// <param name="ReferenceID">Reference id Merchant transactionId of invoice</param>
        /// <param name="Picture">Attachment stream</param>
        /// <param name="FileName">Name of the file</param>
        /// <returns>Returns Success or error Message</returns>
        public UpdateAttachementResponseModel UploadInvoiceImage(string ReferenceID, string Picture, string FileName )
        {
            UpdateAttachementResponseModel response = new UpdateAttachementResponseModel();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.UploadInvoiceImage(ReferenceID, Picture, FileName);
        }


        #endregion
        #region Customer



        /// <summary>
        /// To Save Customer(SaveOrUpdateCustomer)
        /// </summary>
        /// <param name="customerRequest">CustomerRequest</param>
        /// <returns>AddUpdateCustomerResponse</returns>
        public AddUpdateCustomerResponse AddUpdateCustomer(CustomerRequest customerRequest)
        {
            AddUpdateCustomerResponse response = new AddUpdateCustomerResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateCustomer(customerRequest);
        }



        /// <summary>
        /// To Get Customer List Response
        /// </summary>
        /// <param name="CustomerName">Customer Name</param>
        /// <param name="LoggedInUserName">LoggedIn User Name</param>
        /// <returns>CustomerResponse</returns>
        public CustomerResponse GetCustomerList(string CustomerName, string LoggedInUserName, int ParentUserId, DateTime StartDateTime)
        {
            CustomerResponse response = new CustomerResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetCustomerList(CustomerName, LoggedInUserName, ParentUserId, StartDateTime);
        }


        #endregion



        #region Invoice Number

        /// <summary>
        /// To get ecommerce invoice number
        /// </summary>
        /// <param name="LoggedInUserName">User Name</param>
        /// <returns>Invoice Number</returns>
        public InvoiceNumberResponse GetInvoiceNumber(string LoggedInUserName, int ParentUserId)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetInvoiceNumber(LoggedInUserName, ParentUserId);
        }
        #endregion

        /// <summary>
        /// To get TipAdjustmentPossible
        /// </summary>
        /// <returns>Bool, To notify if useradjustment is allowed</returns>
        public TipAdjustmentResponse GetTipDetails(string LoggedInUserName, int ParentUserId)
        {
            TipAdjustmentResponse response = new TipAdjustmentResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetTipDetails(LoggedInUserName, ParentUserId);
        }

        /// <summary>
        /// To get System Trace detail and Terminal Id
        /// </summary>
        /// <param name="SystemTrace">SystemTrace</param>
        /// <returns>TransactionDetailsDebitResponse</returns>
        public TransactionDetailsDebitResponse GetDebitTransactionDetails(int SystemTrace, string TerminalId, int UserId)
        {
            TransactionDetailsDebitResponse response = new TransactionDetailsDebitResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetDebitTransactionDetails(SystemTrace, TerminalId, UserId);
        }
        /// <summary>
        /// Reads the receipt configuration for the user and parent user.
        /// </summary>
        public ReceiptConfigurationResponse GetReceiptConfigurationDetails( string LoggedInUserName, int ParentUserId)
        {
            ReceiptConfigurationResponse response = new ReceiptConfigurationResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetReceiptConfigurationDetails(LoggedInUserName, ParentUserId);
        }
        /// <summary>
        /// Saves or updates the receipt configuration from the request.
        /// </summary>
        public ReceiptConfigurationResponse AddUpdateReceiptConfigurationDetails(ReceiptConfigurationRequest receiptConfigurationRequest)
        {
            ReceiptConfigurationResponse response = new ReceiptConfigurationResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateReceiptConfigurationDetails(receiptConfigurationRequest);
        }
        /// <summary>
        /// Saves or updates the order configuration from the request.
        /// </summary>
        public OrderConfigurationResponse AddUpdateOrderConfigurationDetails(OrderConfigurationRequest orderConfigurationRequest)
        {
            OrderConfigurationResponse response = new OrderConfigurationResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.AddUpdateOrderConfigurationDetails(orderConfigurationRequest);
        }

        /// <summary>
        /// Passes the token key to the data layer for verification. The result comes back
        /// unchanged.
        /// </summary>
        public TokenResponseVerification VerifyToken(string TokenKey)
        {
            TokenResponseVerification response = new TokenResponseVerification();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.VerifyToken(TokenKey);
        }

        ///<summary>
        /// To Method to regenerate token when token is invalid
        /// </summary>
        /// <param name="EmailId">User name</param>
        /// <returns>Response containing Active token details for the user</returns>
        public GenerateTokenDetailResponse GenerateNewToken(string EmailId)
        {
            GenerateTokenDetailResponse response = new GenerateTokenDetailResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GenerateNewToken(EmailId);
        }

        #region Role Permissions 

        /// <summary>
        /// This method handles Role Permission Detail.
        /// </summary>
        /// <param name="objRolePermisionRequest">The object RolePermisionRequest.</param>
        /// <returns>The response from data layer.</returns>
        public GetRolePermisionResponse GetRolePermisions(RolePermisionRequest objRolePermisionRequest)
        {
            GetRolePermisionResponse objGetRolePermisionResponse = new GetRolePermisionResponse();
            DLRolePermission dlDetails = new DLRolePermission();
            return dlDetails.GetRolePermisions(objRolePermisionRequest);
        }

        ///<summary>
        /// This method handles Role wise User List.
        /// </summary>
        /// <returns>Response containing the users of the role</returns>
        public RolewiseUserDetailResponse GetRolewiseUserList(string LoggedInUserName, int RoleId, int ParentUserId)
        {

            RolewiseUserDetailResponse objRolewiseUserDetailResponse = new RolewiseUserDetailResponse();
            DLRolePermission dlDetail = new DLRolePermission();
            return dlDetail.GetRolewiseUserList(LoggedInUserName, RoleId, ParentUserId);
        }

        ///<summary>
        /// This method handles Role Permission Update
        /// </summary>
        /// <returns>Response containing Role Permission Updated Success</returns>
        public UpdateRolePermissionResponse UpdateRolePermission(AddRolePermissionRequest addRolePermissionRequest)
        {
            UpdateRolePermissionResponse objUpdateRolePermissionResponse = new UpdateRolePermissionResponse();
            DLRolePermission dlDetail = new DLRolePermission();
            return dlDetail.UpdateRolePermission(addRolePermissionRequest);
        }
        #endregion
        #region Order Void Changes

        /// <summary>
        /// To get pending transaction list
        /// </summary>
        /// <param name="remainItemRequest">RemainItemsRequest data</param>
        /// <returns>Returns RemainItemsResponse</returns>
        public RemainItemsResponse GetRemainItemsByUserPin(RemainItemsRequest remainItemRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetRemainItemsByUserPin(remainItemRequest);
        }
        /// <summary>
        /// To void order
        /// </summary>
        /// <param name="orderVoidRequest">OrderVoidRequest data</param>
        /// <returns>Returns OrderVoidResponse</returns>
        public OrderVoidResponse VoidOrder(OrderVoidRequest orderVoidRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.VoidOrder(orderVoidRequest);
        }

        #endregion
        /// <summary>
        /// To Get Customer Details
        /// </summary>
        /// <param name="CustomerId">CustomerId</param>
        /// <returns>Customer Details</returns>
        public AddUpdateCustomerResponse GetCustomer(int CustomerId, string LoggedInUserName, int ParentUserId)
        {
            AddUpdateCustomerResponse response = new AddUpdateCustomerResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetCustomer(CustomerId, LoggedInUserName, ParentUserId);
        }

        #region Order Void Changes

        /// <summary>
        /// To void ACH transaction order
        /// </summary>
        /// <param name="orderVoidRequest">OrderVoidRequest</param>
        /// <returns>Returns OrderVoidResponse</returns>
        public OrderVoidResponse ACHVoidOrder(OrderVoidRequest orderVoidRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.ACHVoidOrder(orderVoidRequest);
        }

        #endregion
        #region Order Void Changes

        /// <summary>
        /// To refund the order transaction by amount
        /// </summary>
        /// <param name="transactionRefundRequest">TransactionRefundRequest</param>
        /// <returns>Returns TransactionRefundResponse</returns>
        public TransactionRefundResponse RefundByAmount(TransactionRefundRequest transactionRefundRequest)
        {
            DLDetails dlDetail = new DLDetails();
            return dlDetail.RefundByAmount(transactionRefundRequest);
        }

        #endregion

        /// <summary>
        /// To Call DL for checking duplicate DBA Name
        /// </summary>
        /// <param name="dbaName"> dba Name</param>
        /// <returns>Returns bool</returns>
        public bool CheckDBANameExists(string dbaName)
        {
            DLDetails dlDetails =new DLDetails();
            return dlDetails.CheckDBANameExists(dbaName);
        }

        /// <summary>
        /// To get bank details 
        /// </summary>
        /// <returns>Returns Get Bank Details Response</returns>
        public GetBankDetailsResponse GetBankDetails()
        {
            GetBankDetailsResponse response = new GetBankDetailsResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            // Bank details come from DLUserDetails, not DLDetails, as do the cash-tracking calls
            // below.
            return dlUserDetails.GetBankDetails();
        }
        /// <summary>
        /// To add new register
        /// </summary>
        /// <param name="registerRequest">Register deatil object</param>
        /// <returns>Returns respective Success or Error message response</returns>
        public CashTrackingModel.AddRegisterResponse AddUpdateRegister(CashTrackingModel.AddRegisterRequest registerRequest)
        {
            CashTrackingModel.AddRegisterResponse response = new CashTrackingModel.AddRegisterResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.AddUpdateRegister(registerRequest);
        }
        /// <summary>
        /// To Get the UserWise Register count and respective Users and Assigned amount(Float)
        /// </summary>
        /// <param name="registerRequest">Register Request</param>
        /// <returns>Respective Success or Error message with user detail</returns>
        public CashTrackingModel.RegisterListResponse GetRegister(CashTrackingModel.AddRegisterRequest registerRequest)
        {
            CashTrackingModel.RegisterListResponse response = new CashTrackingModel.RegisterListResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.GetRegister(registerRequest);
        }
        /// <summary>
        /// To Get Userlist that not in register
        /// </summary>
        /// <param name="registerRequest">LoggedInUserName</param>
        /// <returns>Success or Error Message with userlist which is not in register</returns>
        public CashTrackingModel.RegisterResponseList GetCTUserList(CashTrackingModel.RegisterRequest registerRequest)
        {
            CashTrackingModel.RegisterResponseList response = new CashTrackingModel.RegisterResponseList();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.GetCTUserList(registerRequest);
        }
        /// <summary>
        /// To update tip of multiple invoice.
        /// </summary>
        /// <param name="Request">Request containing Invoice numbers and tips</param>
        /// <returns>Response contains Success or response</returns>
        public MobilePaymentDetailResponse BulkTipAdjustment(TipAdjustmentInRestaurant Request)
        {
            MobilePaymentDetailResponse response = new MobilePaymentDetailResponse();
            DLDetails dlDetail = new DLDetails();
            // Applies tips to several invoices in one data-layer call.
            return dlDetail.BulkTipAdjustment(Request);
        }
        /// <summary>
        /// To get invoice based on invoice namer or employee name.
        /// </summary>
        /// <param name="Request">Request contains employee or reference number</param>
        /// <returns>Response containing Success or error response</returns>
        public GetTipAdjustmentResponse GetTipAdjustmentList(TipAdjustmentInRestaurant Request)
        {
            GetTipAdjustmentResponse response = new GetTipAdjustmentResponse();
            DLDetails dlDetail = new DLDetails();
            return dlDetail.GetTipAdjustmentList(Request);
        }
        /// <summary>
        /// To record Cash In or Cash Out
        /// </summary>
        /// <param name="recordRequest">CashRecordRequest request</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.CashRecordResponse RecordCashInCashOut(CashTrackingModel.CashRecordRequest recordRequest)
        {
            CashTrackingModel.CashRecordResponse response = new CashTrackingModel.CashRecordResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.RecordCashInCashOut(recordRequest);
        }

        /// <summary>
        /// To ReadList of Cash Deatil
        /// </summary>
        /// <param name="recordRequest">LoggedInUser Details</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.GetCashRecordList GetRegistersList(CashTrackingModel.CashRecordRequest recordRequest)
        {
            CashTrackingModel.GetCashRecordList response = new CashTrackingModel.GetCashRecordList();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.GetRegistersList(recordRequest);
        }
        /// <summary>
        /// To Read Detail of Cash DEatil
        /// </summary>
        /// <param name="recordRequest">LoggedIn user detail</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.GetCashRecordDetail GetRecordCashInCashOutDetail(CashTrackingModel.CashRecordRequest recordRequest)
        {
            CashTrackingModel.GetCashRecordDetail response = new CashTrackingModel.GetCashRecordDetail();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.GetRecordCashInCashOutDetail(recordRequest);
        }

        /// <summary>
        /// This method handles the request to get sub-user details.
        /// </summary>
        /// <param name="userDetailRequest">The user detail request.</param>
        /// <returns>The response from data layer.</returns>
        public ListUserDetailResponse GetUserDetails(ListUserDetailRequest userDetailRequest)
        {
            DLDetails dlDetails = new DLDetails();
            return dlDetails.GetUserDetails(userDetailRequest);
        }


        /// <summary>
        /// To get User cash total
        /// </summary>
        /// <param name="request">request object containing user details</param>
        /// <returns>Response containing user name and its cash count</returns>
        public ListMobileUserDetailResponse GetEmployeeCashDetail(CashTrackingModel.EmployeeCashDetailRequest request)
        {
            ListMobileUserDetailResponse response = new ListMobileUserDetailResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.GetEmployeeCashDetail(request);
        }

        /// <summary>
        /// To check the permission to access cash tracking
        /// </summary>
        /// <param name="request">request object containing user detail</param>
        /// <returns>Response containing Success or Error message</returns>
        public CashTrackingModel.CheckPermissionResponse CheckPermissionForCashTracking(CashTrackingModel.CheckPermissionRequest request)
        {
            CashTrackingModel.CheckPermissionResponse response = new CashTrackingModel.CheckPermissionResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.CheckPermissionForCashTracking(request);
        }
        /// <summary>
        ///To submit employeewise cash.
        /// </summary>
        /// <param name="request">submit employee wise cash details request object</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.AddCashRegisterResponse SubmitEmployeeWiseCash(CashTrackingModel.AddCashRegisterRequest request)
        {
            CashTrackingModel.AddCashRegisterResponse response = new CashTrackingModel.AddCashRegisterResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.SubmitEmployeeWiseCash(request);
        }
        /// <summary>
        /// To get current cash count Details  
        /// </summary>
        /// <param name="request">request data object</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.GetCashRegisterResponse GetCurrentCashCountDetails(CashTrackingModel.AddCashRegisterRequest request)
        {
            CashTrackingModel.GetCashRegisterResponse response = new CashTrackingModel.GetCashRegisterResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();

            return dlUserDetails.GetCurrentCashCountDetails(request);
        }
        /// <summary>
        /// To Delete Register
        /// </summary>
        /// <param name="registerRequest">Register Request Detal Object</param>
        /// <returns>Respective Success or Error Reponse</returns>
        public CashTrackingModel.AddRegisterResponse DeleteRegister(CashTrackingModel.AddRegisterRequest registerRequest)
        {
            CashTrackingModel.AddRegisterResponse response = new CashTrackingModel.AddRegisterResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.DeleteRegister(registerRequest);
        }
        /// <summary>
        /// To Add Final Cash Count Details
        /// </summary>
        /// <param name="request">FinalCashCountRequest request</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.FinalCashCountResponse AddFinalCashCountDetail(CashTrackingModel.FinalCashCountRequest request)
        {
            CashTrackingModel.FinalCashCountResponse response = new CashTrackingModel.FinalCashCountResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.AddFinalCashCountDetail(request);
        }
        /// <summary>
        /// To get PastCountList
        /// </summary>
        /// <param name="request">GetPastCountListRequest</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.GetPastCountResponse GetPastCountList(CashTrackingModel.GetPastCountListRequest request)
        {
            CashTrackingModel.GetPastCountResponse response = new CashTrackingModel.GetPastCountResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.GetPastCountList(request);
        }
        /// <summary>
        /// To get PastCountDetail
        /// </summary>
        /// <param name="request">GetPastCountListRequest</param>
        /// <returns>Respective Success or Error response</returns>
        public CashTrackingModel.GetPastCountDetailResponse GetPastCountDetail(CashTrackingModel.GetPastCountListRequest request)
        {
            CashTrackingModel.GetPastCountDetailResponse response = new CashTrackingModel.GetPastCountDetailResponse();
            DLUserDetails dlUserDetails = new DLUserDetails();
            return dlUserDetails.GetPastCountDetail(request);
        }

        #endregion Invoice Detail
    }
}
