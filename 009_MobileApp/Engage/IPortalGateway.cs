// The service contract of the portal gateway (WCF, BasicHttpBinding) that PortalGatewayClient implements,
// written from the client: every operation takes the parameters as XML and answers a Message.
using System;
using System.ComponentModel;
using System.ServiceModel;
using ValtaTra.Engage.Models.Mobile;

namespace MobileApp.EngagePortalServices
{
    /// <summary>
    /// ConfigurationName is the name an endpoint's contract setting must use to pick up this
    /// contract. With AsyncPattern set, each Begin/End pair below forms one service operation named
    /// without the prefix, e.g. BeginGetCustDet and EndGetCustDet form GetCustDet. Each End must
    /// receive the IAsyncResult returned by its own Begin.
    /// </summary>
    [ServiceContract(ConfigurationName = "EngagePortalServices.IPortalGateway")]
    public interface IPortalGateway
    {
        /// <summary>
        /// AuthenticateUser sends paramsXml alone, without authToken. As with every pair here,
        /// callback runs when the call completes, and asyncState comes back as the IAsyncResult's
        /// AsyncState.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAuthenticateUser(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndAuthenticateUser(IAsyncResult result);

        /// <summary>
        /// LogError is the only operation whose End returns nothing, so a caller learns only
        /// whether it failed, through an exception thrown by EndLogError.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginLogError(string paramsXml, AsyncCallback callback, object asyncState);
        void EndLogError(IAsyncResult result);

        /// <summary>
        /// Needs no authToken, so it can run before a token is held; GetAuthenticatedConfiguration
        /// further down needs one.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetUnauthenticatedConfiguration(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndGetUnauthenticatedConfiguration(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml only. A service fault surfaces as an exception when
        /// EndSendPasswordReminder is called, not from the Begin call.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSendPasswordReminder(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndSendPasswordReminder(IAsyncResult result);

        /// <summary>
        /// RegisterUser is also sent without a token, and its reply Message is read only through
        /// EndRegisterUser.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginRegisterUser(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndRegisterUser(IAsyncResult result);

        /// <summary>
        /// Sends no authToken, unlike GetCompanyDetails below, which does.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustomerCompany(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndGetCustomerCompany(IAsyncResult result);

        /// <summary>
        /// Sends only paramsXml, so it can be called without authToken.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustOverDueQuickPay(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndGetCustOverDueQuickPay(IAsyncResult result);

        /// <summary>
        /// SendOtpQuickPay and ValidateOTP are separate operations, each with its own request and
        /// reply, and neither takes authToken.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSendOtpQuickPay(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndSendOtpQuickPay(IAsyncResult result);

        /// <summary>
        /// paramsXml only; the reply comes through EndValidateOTP.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginValidateOTP(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndValidateOTP(IAsyncResult result);

        /// <summary>
        /// UpdateWebOptStatus takes no authToken either; paramsXml is its only input.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdateWebOptStatus(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndUpdateWebOptStatus(IAsyncResult result);

        /// <summary>
        /// Differs from UpdateUserPassword below in taking no authToken; both answer a Message.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdateUserPasswordUnAuth(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndUpdateUserPasswordUnAuth(IAsyncResult result);

        /// <summary>
        /// paramsXml only, with the reply read through EndGetRegistrationStatus.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetRegistrationStatus(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndGetRegistrationStatus(IAsyncResult result);

        /// <summary>
        /// The last operation without authToken; every pair after it takes one.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetPasswordResetUrl(string paramsXml, AsyncCallback callback, object asyncState);
        Message EndGetPasswordResetUrl(IAsyncResult result);

        /// <summary>
        /// From here on, authToken follows paramsXml in every Begin. The order of these parameters
        /// is part of the contract and must match the service's.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginCheckMobileAppVersion(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndCheckMobileAppVersion(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml plus authToken; the reply is read through EndAddServiceReq.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginAddServiceReq(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndAddServiceReq(IAsyncResult result);

        /// <summary>
        /// Token-bearing, like the rest of this group.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustFinanceDet(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustFinanceDet(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken; the Message is read through EndGetCustAccounts.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustAccounts(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustAccounts(IAsyncResult result);

        /// <summary>
        /// The example pair for the naming rule above: together they are the operation GetCustDet.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustDet(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustDet(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken and answers a Message like the read operations around it.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdateCustomerDetails(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndUpdateCustomerDetails(IAsyncResult result);

        /// <summary>
        /// Token-bearing; the reply is read through EndGetPaymentInfo.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetPaymentInfo(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetPaymentInfo(IAsyncResult result);

        /// <summary>
        /// The only operation with a third input: a collection of int values sent between paramsXml
        /// and authToken, in that order.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginProcessPayment(string paramsXml, System.Collections.ObjectModel.ObservableCollection<int> enums, string authToken, AsyncCallback callback, object asyncState);
        Message EndProcessPayment(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken; as everywhere, End blocks until the reply arrives if it
        /// is called before the call completes.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginDeregisterDevice(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndDeregisterDevice(IAsyncResult result);

        /// <summary>
        /// Token-bearing; the reply is read through EndLogoutDevice.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginLogoutDevice(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndLogoutDevice(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken and answers a Message.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustTrans(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustTrans(IAsyncResult result);

        /// <summary>
        /// Token-bearing, with the reply read through EndGetCustSiteList.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustSiteList(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustSiteList(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetInvoiceUsageData(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetInvoiceUsageData(IAsyncResult result);

        /// <summary>
        /// Token-bearing; the reply is read through EndGetCustInvoiceDB.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCustInvoiceDB(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCustInvoiceDB(IAsyncResult result);

        /// <summary>
        /// Takes authToken, unlike GetCustomerCompany above.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetCompanyDetails(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetCompanyDetails(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken and answers a Message.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLookupDetails(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetLookupDetails(IAsyncResult result);

        /// <summary>
        /// Token-bearing; the reply is read through EndGetUserNotifications.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetUserNotifications(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetUserNotifications(IAsyncResult result);

        /// <summary>
        /// SetupDeviceNotification and UpdateDeviceNotification are separate operations with the
        /// same parameter shape; both take authToken.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetupDeviceNotification(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndSetupDeviceNotification(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdateDeviceNotification(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndUpdateDeviceNotification(IAsyncResult result);

        /// <summary>
        /// Token-bearing; the reply is read through EndPerformPINOperations.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginPerformPINOperations(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndPerformPINOperations(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken and answers a Message.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetUserDetails(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetUserDetails(IAsyncResult result);

        /// <summary>
        /// SubmitInstantInvoiceMeterRead and ValidateInstantInvoiceMeterRead are separate
        /// operations, each taking paramsXml and authToken.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSubmitInstantInvoiceMeterRead(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndSubmitInstantInvoiceMeterRead(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginValidateInstantInvoiceMeterRead(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndValidateInstantInvoiceMeterRead(IAsyncResult result);

        /// <summary>
        /// The token-bearing form; UpdateUserPasswordUnAuth above takes no token.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginUpdateUserPassword(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndUpdateUserPassword(IAsyncResult result);

        /// <summary>
        /// Needs authToken, unlike GetUnauthenticatedConfiguration above.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetAuthenticatedConfiguration(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndGetAuthenticatedConfiguration(IAsyncResult result);

        /// <summary>
        /// Sends paramsXml and authToken; the reply is read through EndHashRequest.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginHashRequest(string paramsXml, string authToken, AsyncCallback callback, object asyncState);
        Message EndHashRequest(IAsyncResult result);
    }

    /// <summary>The answer of a finished *Async call: the Message, or the error it failed with.</summary>
    public class MessageCompletedEventArgs : AsyncCompletedEventArgs
    {
        /// <summary>
        /// The operation's output values, with the Message expected at index 0.
        /// </summary>
        private readonly object[] results;

        /// <summary>
        /// exception, cancelled and userState go to AsyncCompletedEventArgs, which reports them as
        /// Error, Cancelled and UserState.
        /// </summary>
        public MessageCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
        {
            this.results = results;
        }

        public Message Result
        {
            get
            {
                // Throws instead of returning when the call failed or was cancelled: Error is
                // rethrown wrapped in a TargetInvocationException, and a cancelled call gives an
                // InvalidOperationException. Check Error and Cancelled before reading Result.
                RaiseExceptionIfNecessary();
                // results must be non-null and hold a Message at index 0; otherwise this line
                // throws even for a call that succeeded.
                return (Message)results[0];
            }
        }
    }

    /// <summary>
    /// There is one subclass per operation that answers a Message, each named after its operation.
    /// None adds any members, so a handler can treat them all as MessageCompletedEventArgs.
    /// LogError has none because it answers nothing.
    /// </summary>
    public class AddServiceReqCompletedEventArgs : MessageCompletedEventArgs
    {
        public AddServiceReqCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class AuthenticateUserCompletedEventArgs : MessageCompletedEventArgs
    {
        public AuthenticateUserCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class CheckMobileAppVersionCompletedEventArgs : MessageCompletedEventArgs
    {
        public CheckMobileAppVersionCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class DeregisterDeviceCompletedEventArgs : MessageCompletedEventArgs
    {
        public DeregisterDeviceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetAuthenticatedConfigurationCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetAuthenticatedConfigurationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCompanyDetailsCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCompanyDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustAccountsCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustAccountsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustDetCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustDetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustFinanceDetCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustFinanceDetCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustInvoiceDBCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustInvoiceDBCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustOverDueQuickPayCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustOverDueQuickPayCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustSiteListCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustSiteListCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustTransCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustTransCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetCustomerCompanyCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetCustomerCompanyCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetInvoiceUsageDataCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetInvoiceUsageDataCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetLookupDetailsCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetLookupDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetPasswordResetUrlCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetPasswordResetUrlCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetPaymentInfoCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetPaymentInfoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetRegistrationStatusCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetRegistrationStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetUnauthenticatedConfigurationCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetUnauthenticatedConfigurationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetUserDetailsCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetUserDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class GetUserNotificationsCompletedEventArgs : MessageCompletedEventArgs
    {
        public GetUserNotificationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class HashRequestCompletedEventArgs : MessageCompletedEventArgs
    {
        public HashRequestCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class LogoutDeviceCompletedEventArgs : MessageCompletedEventArgs
    {
        public LogoutDeviceCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class PerformPINOperationsCompletedEventArgs : MessageCompletedEventArgs
    {
        public PerformPINOperationsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// Holds only the reply Message; the int collection sent with ProcessPayment does not come back
    /// here.
    /// </summary>
    public class ProcessPaymentCompletedEventArgs : MessageCompletedEventArgs
    {
        public ProcessPaymentCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class RegisterUserCompletedEventArgs : MessageCompletedEventArgs
    {
        public RegisterUserCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SendOtpQuickPayCompletedEventArgs : MessageCompletedEventArgs
    {
        public SendOtpQuickPayCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SendPasswordReminderCompletedEventArgs : MessageCompletedEventArgs
    {
        public SendPasswordReminderCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SetupDeviceNotificationCompletedEventArgs : MessageCompletedEventArgs
    {
        public SetupDeviceNotificationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class SubmitInstantInvoiceMeterReadCompletedEventArgs : MessageCompletedEventArgs
    {
        public SubmitInstantInvoiceMeterReadCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class UpdateCustomerDetailsCompletedEventArgs : MessageCompletedEventArgs
    {
        public UpdateCustomerDetailsCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class UpdateDeviceNotificationCompletedEventArgs : MessageCompletedEventArgs
    {
        public UpdateDeviceNotificationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class UpdateUserPasswordCompletedEventArgs : MessageCompletedEventArgs
    {
        public UpdateUserPasswordCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    /// <summary>
    /// UpdateUserPassword and UpdateUserPasswordUnAuth each have their own args class, though both
    /// read Result the same way.
    /// </summary>
    public class UpdateUserPasswordUnAuthCompletedEventArgs : MessageCompletedEventArgs
    {
        public UpdateUserPasswordUnAuthCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class UpdateWebOptStatusCompletedEventArgs : MessageCompletedEventArgs
    {
        public UpdateWebOptStatusCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ValidateInstantInvoiceMeterReadCompletedEventArgs : MessageCompletedEventArgs
    {
        public ValidateInstantInvoiceMeterReadCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }

    public class ValidateOTPCompletedEventArgs : MessageCompletedEventArgs
    {
        public ValidateOTPCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState) : base(results, exception, cancelled, userState) { }
    }
}
