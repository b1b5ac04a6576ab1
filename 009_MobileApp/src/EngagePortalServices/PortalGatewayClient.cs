namespace MobileApp.EngagePortalServices {
    
    [System.Diagnostics.DebuggerStepThroughAttribute]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class PortalGatewayClient : System.ServiceModel.ClientBase<IPortalGateway>, IPortalGateway {
        
        private BeginOperationDelegate onBeginAuthenticateUserDelegate;
        
        private EndOperationDelegate onEndAuthenticateUserDelegate;
        
        private System.Threading.SendOrPostCallback onAuthenticateUserCompletedDelegate;
        
        private BeginOperationDelegate onBeginLogErrorDelegate;
        
        private EndOperationDelegate onEndLogErrorDelegate;
        
        private System.Threading.SendOrPostCallback onLogErrorCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetUnauthenticatedConfigurationDelegate;
        
        private EndOperationDelegate onEndGetUnauthenticatedConfigurationDelegate;
        
        private System.Threading.SendOrPostCallback onGetUnauthenticatedConfigurationCompletedDelegate;
        
        private BeginOperationDelegate onBeginSendPasswordReminderDelegate;
        
        private EndOperationDelegate onEndSendPasswordReminderDelegate;
        
        private System.Threading.SendOrPostCallback onSendPasswordReminderCompletedDelegate;
        
        private BeginOperationDelegate onBeginRegisterUserDelegate;
        
        private EndOperationDelegate onEndRegisterUserDelegate;
        
        private System.Threading.SendOrPostCallback onRegisterUserCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustomerCompanyDelegate;
        
        private EndOperationDelegate onEndGetCustomerCompanyDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustomerCompanyCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustOverDueQuickPayDelegate;
        
        private EndOperationDelegate onEndGetCustOverDueQuickPayDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustOverDueQuickPayCompletedDelegate;
        
        private BeginOperationDelegate onBeginSendOtpQuickPayDelegate;
        
        private EndOperationDelegate onEndSendOtpQuickPayDelegate;
        
        private System.Threading.SendOrPostCallback onSendOtpQuickPayCompletedDelegate;
        
        private BeginOperationDelegate onBeginValidateOTPDelegate;
        
        private EndOperationDelegate onEndValidateOTPDelegate;
        
        private System.Threading.SendOrPostCallback onValidateOTPCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateWebOptStatusDelegate;
        
        private EndOperationDelegate onEndUpdateWebOptStatusDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateWebOptStatusCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateUserPasswordUnAuthDelegate;
        
        private EndOperationDelegate onEndUpdateUserPasswordUnAuthDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateUserPasswordUnAuthCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetRegistrationStatusDelegate;
        
        private EndOperationDelegate onEndGetRegistrationStatusDelegate;
        
        private System.Threading.SendOrPostCallback onGetRegistrationStatusCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetPasswordResetUrlDelegate;
        
        private EndOperationDelegate onEndGetPasswordResetUrlDelegate;
        
        private System.Threading.SendOrPostCallback onGetPasswordResetUrlCompletedDelegate;
        
        private BeginOperationDelegate onBeginCheckMobileAppVersionDelegate;
        
        private EndOperationDelegate onEndCheckMobileAppVersionDelegate;
        
        private System.Threading.SendOrPostCallback onCheckMobileAppVersionCompletedDelegate;
        
        private BeginOperationDelegate onBeginAddServiceReqDelegate;
        
        private EndOperationDelegate onEndAddServiceReqDelegate;
        
        private System.Threading.SendOrPostCallback onAddServiceReqCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustFinanceDetDelegate;
        
        private EndOperationDelegate onEndGetCustFinanceDetDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustFinanceDetCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustAccountsDelegate;
        
        private EndOperationDelegate onEndGetCustAccountsDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustAccountsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustDetDelegate;
        
        private EndOperationDelegate onEndGetCustDetDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustDetCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateCustomerDetailsDelegate;
        
        private EndOperationDelegate onEndUpdateCustomerDetailsDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateCustomerDetailsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetPaymentInfoDelegate;
        
        private EndOperationDelegate onEndGetPaymentInfoDelegate;
        
        private System.Threading.SendOrPostCallback onGetPaymentInfoCompletedDelegate;
        
        private BeginOperationDelegate onBeginProcessPaymentDelegate;
        
        private EndOperationDelegate onEndProcessPaymentDelegate;
        
        private System.Threading.SendOrPostCallback onProcessPaymentCompletedDelegate;
        
        private BeginOperationDelegate onBeginDeregisterDeviceDelegate;
        
        private EndOperationDelegate onEndDeregisterDeviceDelegate;
        
        private System.Threading.SendOrPostCallback onDeregisterDeviceCompletedDelegate;
        
        private BeginOperationDelegate onBeginLogoutDeviceDelegate;
        
        private EndOperationDelegate onEndLogoutDeviceDelegate;
        
        private System.Threading.SendOrPostCallback onLogoutDeviceCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustTransDelegate;
        
        private EndOperationDelegate onEndGetCustTransDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustTransCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustSiteListDelegate;
        
        private EndOperationDelegate onEndGetCustSiteListDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustSiteListCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetInvoiceUsageDataDelegate;
        
        private EndOperationDelegate onEndGetInvoiceUsageDataDelegate;
        
        private System.Threading.SendOrPostCallback onGetInvoiceUsageDataCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCustInvoiceDBDelegate;
        
        private EndOperationDelegate onEndGetCustInvoiceDBDelegate;
        
        private System.Threading.SendOrPostCallback onGetCustInvoiceDBCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetCompanyDetailsDelegate;
        
        private EndOperationDelegate onEndGetCompanyDetailsDelegate;
        
        private System.Threading.SendOrPostCallback onGetCompanyDetailsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetLookupDetailsDelegate;
        
        private EndOperationDelegate onEndGetLookupDetailsDelegate;
        
        private System.Threading.SendOrPostCallback onGetLookupDetailsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetUserNotificationsDelegate;
        
        private EndOperationDelegate onEndGetUserNotificationsDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserNotificationsCompletedDelegate;
        
        private BeginOperationDelegate onBeginSetupDeviceNotificationDelegate;
        
        private EndOperationDelegate onEndSetupDeviceNotificationDelegate;
        
        private System.Threading.SendOrPostCallback onSetupDeviceNotificationCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateDeviceNotificationDelegate;
        
        private EndOperationDelegate onEndUpdateDeviceNotificationDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateDeviceNotificationCompletedDelegate;
        
        private BeginOperationDelegate onBeginPerformPINOperationsDelegate;
        
        private EndOperationDelegate onEndPerformPINOperationsDelegate;
        
        private System.Threading.SendOrPostCallback onPerformPINOperationsCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetUserDetailsDelegate;
        
        private EndOperationDelegate onEndGetUserDetailsDelegate;
        
        private System.Threading.SendOrPostCallback onGetUserDetailsCompletedDelegate;
        
        private BeginOperationDelegate onBeginSubmitInstantInvoiceMeterReadDelegate;
        
        private EndOperationDelegate onEndSubmitInstantInvoiceMeterReadDelegate;
        
        private System.Threading.SendOrPostCallback onSubmitInstantInvoiceMeterReadCompletedDelegate;
        
        private BeginOperationDelegate onBeginValidateInstantInvoiceMeterReadDelegate;
        
        private EndOperationDelegate onEndValidateInstantInvoiceMeterReadDelegate;
        
        private System.Threading.SendOrPostCallback onValidateInstantInvoiceMeterReadCompletedDelegate;
        
        private BeginOperationDelegate onBeginUpdateUserPasswordDelegate;
        
        private EndOperationDelegate onEndUpdateUserPasswordDelegate;
        
        private System.Threading.SendOrPostCallback onUpdateUserPasswordCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetAuthenticatedConfigurationDelegate;
        
        private EndOperationDelegate onEndGetAuthenticatedConfigurationDelegate;
        
        private System.Threading.SendOrPostCallback onGetAuthenticatedConfigurationCompletedDelegate;
        
        private BeginOperationDelegate onBeginHashRequestDelegate;
        
        private EndOperationDelegate onEndHashRequestDelegate;
        
        private System.Threading.SendOrPostCallback onHashRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;
        
        public event System.EventHandler<AuthenticateUserCompletedEventArgs> AuthenticateUserCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> LogErrorCompleted;
        
        public event System.EventHandler<GetUnauthenticatedConfigurationCompletedEventArgs> GetUnauthenticatedConfigurationCompleted;
        
        public event System.EventHandler<SendPasswordReminderCompletedEventArgs> SendPasswordReminderCompleted;
        
        public event System.EventHandler<RegisterUserCompletedEventArgs> RegisterUserCompleted;
        
        public event System.EventHandler<GetCustomerCompanyCompletedEventArgs> GetCustomerCompanyCompleted;
        
        public event System.EventHandler<GetCustOverDueQuickPayCompletedEventArgs> GetCustOverDueQuickPayCompleted;
        
        public event System.EventHandler<SendOtpQuickPayCompletedEventArgs> SendOtpQuickPayCompleted;
        
        public event System.EventHandler<ValidateOTPCompletedEventArgs> ValidateOTPCompleted;
        
        public event System.EventHandler<UpdateWebOptStatusCompletedEventArgs> UpdateWebOptStatusCompleted;
        
        public event System.EventHandler<UpdateUserPasswordUnAuthCompletedEventArgs> UpdateUserPasswordUnAuthCompleted;
        
        public event System.EventHandler<GetRegistrationStatusCompletedEventArgs> GetRegistrationStatusCompleted;
        
        public event System.EventHandler<GetPasswordResetUrlCompletedEventArgs> GetPasswordResetUrlCompleted;
        
        public event System.EventHandler<CheckMobileAppVersionCompletedEventArgs> CheckMobileAppVersionCompleted;
        
        public event System.EventHandler<AddServiceReqCompletedEventArgs> AddServiceReqCompleted;
        
        public event System.EventHandler<GetCustFinanceDetCompletedEventArgs> GetCustFinanceDetCompleted;
        
        public event System.EventHandler<GetCustAccountsCompletedEventArgs> GetCustAccountsCompleted;
        
        public event System.EventHandler<GetCustDetCompletedEventArgs> GetCustDetCompleted;
        
        public event System.EventHandler<UpdateCustomerDetailsCompletedEventArgs> UpdateCustomerDetailsCompleted;
        
        public event System.EventHandler<GetPaymentInfoCompletedEventArgs> GetPaymentInfoCompleted;
        
        public event System.EventHandler<ProcessPaymentCompletedEventArgs> ProcessPaymentCompleted;
        
        public event System.EventHandler<DeregisterDeviceCompletedEventArgs> DeregisterDeviceCompleted;
        
        public event System.EventHandler<LogoutDeviceCompletedEventArgs> LogoutDeviceCompleted;
        
        public event System.EventHandler<GetCustTransCompletedEventArgs> GetCustTransCompleted;
        
        public event System.EventHandler<GetCustSiteListCompletedEventArgs> GetCustSiteListCompleted;
        
        public event System.EventHandler<GetInvoiceUsageDataCompletedEventArgs> GetInvoiceUsageDataCompleted;
        
        public event System.EventHandler<GetCustInvoiceDBCompletedEventArgs> GetCustInvoiceDBCompleted;
        
        public event System.EventHandler<GetCompanyDetailsCompletedEventArgs> GetCompanyDetailsCompleted;
        
        public event System.EventHandler<GetLookupDetailsCompletedEventArgs> GetLookupDetailsCompleted;
        
        public event System.EventHandler<GetUserNotificationsCompletedEventArgs> GetUserNotificationsCompleted;
        
        public event System.EventHandler<SetupDeviceNotificationCompletedEventArgs> SetupDeviceNotificationCompleted;
        
        public event System.EventHandler<UpdateDeviceNotificationCompletedEventArgs> UpdateDeviceNotificationCompleted;
        
        public event System.EventHandler<PerformPINOperationsCompletedEventArgs> PerformPINOperationsCompleted;
        
        public event System.EventHandler<GetUserDetailsCompletedEventArgs> GetUserDetailsCompleted;
        
        public event System.EventHandler<SubmitInstantInvoiceMeterReadCompletedEventArgs> SubmitInstantInvoiceMeterReadCompleted;
        
        public event System.EventHandler<ValidateInstantInvoiceMeterReadCompletedEventArgs> ValidateInstantInvoiceMeterReadCompleted;
        
        public event System.EventHandler<UpdateUserPasswordCompletedEventArgs> UpdateUserPasswordCompleted;
        
        public event System.EventHandler<GetAuthenticatedConfigurationCompletedEventArgs> GetAuthenticatedConfigurationCompleted;
        
        public event System.EventHandler<HashRequestCompletedEventArgs> HashRequestCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        public PortalGatewayClient() : 
                base(PortalGatewayClient.GetDefaultBinding(), PortalGatewayClient.GetDefaultEndpointAddress()) {
        }
        
        public PortalGatewayClient(EndpointConfiguration endpointConfiguration) : 
                base(PortalGatewayClient.GetBindingForEndpoint(endpointConfiguration), PortalGatewayClient.GetEndpointAddress(endpointConfiguration)) {
        }
        
        public PortalGatewayClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(PortalGatewayClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
        }
        
        public PortalGatewayClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(PortalGatewayClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
        }
        
        public PortalGatewayClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an H" +
                            "ttpCookieContainerBindingElement.");
                }
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginAuthenticateUser(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAuthenticateUser(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndAuthenticateUser(System.IAsyncResult result) {
            return base.Channel.EndAuthenticateUser(result);
        }
        
        private System.IAsyncResult OnBeginAuthenticateUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginAuthenticateUser(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndAuthenticateUser(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndAuthenticateUser(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAuthenticateUserCompleted(object state) {
            if ((this.AuthenticateUserCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AuthenticateUserCompleted(this, new AuthenticateUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AuthenticateUserAsync(string paramsXml) {
            this.AuthenticateUserAsync(paramsXml, null);
        }
        
        public void AuthenticateUserAsync(string paramsXml, object userState) {
            if ((this.onBeginAuthenticateUserDelegate == null)) {
                this.onBeginAuthenticateUserDelegate = new BeginOperationDelegate(this.OnBeginAuthenticateUser);
            }
            if ((this.onEndAuthenticateUserDelegate == null)) {
                this.onEndAuthenticateUserDelegate = new EndOperationDelegate(this.OnEndAuthenticateUser);
            }
            if ((this.onAuthenticateUserCompletedDelegate == null)) {
                this.onAuthenticateUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAuthenticateUserCompleted);
            }
            base.InvokeAsync(this.onBeginAuthenticateUserDelegate, new object[] {
                        paramsXml}, this.onEndAuthenticateUserDelegate, this.onAuthenticateUserCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginLogError(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogError(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        void IPortalGateway.EndLogError(System.IAsyncResult result) {
            base.Channel.EndLogError(result);
        }
        
        private System.IAsyncResult OnBeginLogError(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginLogError(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndLogError(System.IAsyncResult result) {
            ((IPortalGateway)(this)).EndLogError(result);
            return null;
        }
        
        private void OnLogErrorCompleted(object state) {
            if ((this.LogErrorCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LogErrorCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LogErrorAsync(string paramsXml) {
            this.LogErrorAsync(paramsXml, null);
        }
        
        public void LogErrorAsync(string paramsXml, object userState) {
            if ((this.onBeginLogErrorDelegate == null)) {
                this.onBeginLogErrorDelegate = new BeginOperationDelegate(this.OnBeginLogError);
            }
            if ((this.onEndLogErrorDelegate == null)) {
                this.onEndLogErrorDelegate = new EndOperationDelegate(this.OnEndLogError);
            }
            if ((this.onLogErrorCompletedDelegate == null)) {
                this.onLogErrorCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogErrorCompleted);
            }
            base.InvokeAsync(this.onBeginLogErrorDelegate, new object[] {
                        paramsXml}, this.onEndLogErrorDelegate, this.onLogErrorCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetUnauthenticatedConfiguration(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUnauthenticatedConfiguration(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetUnauthenticatedConfiguration(System.IAsyncResult result) {
            return base.Channel.EndGetUnauthenticatedConfiguration(result);
        }
        
        private System.IAsyncResult OnBeginGetUnauthenticatedConfiguration(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginGetUnauthenticatedConfiguration(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndGetUnauthenticatedConfiguration(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetUnauthenticatedConfiguration(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUnauthenticatedConfigurationCompleted(object state) {
            if ((this.GetUnauthenticatedConfigurationCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetUnauthenticatedConfigurationCompleted(this, new GetUnauthenticatedConfigurationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUnauthenticatedConfigurationAsync(string paramsXml) {
            this.GetUnauthenticatedConfigurationAsync(paramsXml, null);
        }
        
        public void GetUnauthenticatedConfigurationAsync(string paramsXml, object userState) {
            if ((this.onBeginGetUnauthenticatedConfigurationDelegate == null)) {
                this.onBeginGetUnauthenticatedConfigurationDelegate = new BeginOperationDelegate(this.OnBeginGetUnauthenticatedConfiguration);
            }
            if ((this.onEndGetUnauthenticatedConfigurationDelegate == null)) {
                this.onEndGetUnauthenticatedConfigurationDelegate = new EndOperationDelegate(this.OnEndGetUnauthenticatedConfiguration);
            }
            if ((this.onGetUnauthenticatedConfigurationCompletedDelegate == null)) {
                this.onGetUnauthenticatedConfigurationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUnauthenticatedConfigurationCompleted);
            }
            base.InvokeAsync(this.onBeginGetUnauthenticatedConfigurationDelegate, new object[] {
                        paramsXml}, this.onEndGetUnauthenticatedConfigurationDelegate, this.onGetUnauthenticatedConfigurationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginSendPasswordReminder(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendPasswordReminder(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndSendPasswordReminder(System.IAsyncResult result) {
            return base.Channel.EndSendPasswordReminder(result);
        }
        
        private System.IAsyncResult OnBeginSendPasswordReminder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginSendPasswordReminder(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndSendPasswordReminder(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndSendPasswordReminder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendPasswordReminderCompleted(object state) {
            if ((this.SendPasswordReminderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SendPasswordReminderCompleted(this, new SendPasswordReminderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendPasswordReminderAsync(string paramsXml) {
            this.SendPasswordReminderAsync(paramsXml, null);
        }
        
        public void SendPasswordReminderAsync(string paramsXml, object userState) {
            if ((this.onBeginSendPasswordReminderDelegate == null)) {
                this.onBeginSendPasswordReminderDelegate = new BeginOperationDelegate(this.OnBeginSendPasswordReminder);
            }
            if ((this.onEndSendPasswordReminderDelegate == null)) {
                this.onEndSendPasswordReminderDelegate = new EndOperationDelegate(this.OnEndSendPasswordReminder);
            }
            if ((this.onSendPasswordReminderCompletedDelegate == null)) {
                this.onSendPasswordReminderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendPasswordReminderCompleted);
            }
            base.InvokeAsync(this.onBeginSendPasswordReminderDelegate, new object[] {
                        paramsXml}, this.onEndSendPasswordReminderDelegate, this.onSendPasswordReminderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginRegisterUser(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginRegisterUser(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndRegisterUser(System.IAsyncResult result) {
            return base.Channel.EndRegisterUser(result);
        }
        
        private System.IAsyncResult OnBeginRegisterUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginRegisterUser(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndRegisterUser(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndRegisterUser(result);
            return new object[] {
                    retVal};
        }
        
        private void OnRegisterUserCompleted(object state) {
            if ((this.RegisterUserCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.RegisterUserCompleted(this, new RegisterUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void RegisterUserAsync(string paramsXml) {
            this.RegisterUserAsync(paramsXml, null);
        }
        
        public void RegisterUserAsync(string paramsXml, object userState) {
            if ((this.onBeginRegisterUserDelegate == null)) {
                this.onBeginRegisterUserDelegate = new BeginOperationDelegate(this.OnBeginRegisterUser);
            }
            if ((this.onEndRegisterUserDelegate == null)) {
                this.onEndRegisterUserDelegate = new EndOperationDelegate(this.OnEndRegisterUser);
            }
            if ((this.onRegisterUserCompletedDelegate == null)) {
                this.onRegisterUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterUserCompleted);
            }
            base.InvokeAsync(this.onBeginRegisterUserDelegate, new object[] {
                        paramsXml}, this.onEndRegisterUserDelegate, this.onRegisterUserCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustomerCompany(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustomerCompany(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustomerCompany(System.IAsyncResult result) {
            return base.Channel.EndGetCustomerCompany(result);
        }
        
        private System.IAsyncResult OnBeginGetCustomerCompany(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginGetCustomerCompany(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndGetCustomerCompany(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustomerCompany(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustomerCompanyCompleted(object state) {
            if ((this.GetCustomerCompanyCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustomerCompanyCompleted(this, new GetCustomerCompanyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustomerCompanyAsync(string paramsXml) {
            this.GetCustomerCompanyAsync(paramsXml, null);
        }
        
        public void GetCustomerCompanyAsync(string paramsXml, object userState) {
            if ((this.onBeginGetCustomerCompanyDelegate == null)) {
                this.onBeginGetCustomerCompanyDelegate = new BeginOperationDelegate(this.OnBeginGetCustomerCompany);
            }
            if ((this.onEndGetCustomerCompanyDelegate == null)) {
                this.onEndGetCustomerCompanyDelegate = new EndOperationDelegate(this.OnEndGetCustomerCompany);
            }
            if ((this.onGetCustomerCompanyCompletedDelegate == null)) {
                this.onGetCustomerCompanyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustomerCompanyCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustomerCompanyDelegate, new object[] {
                        paramsXml}, this.onEndGetCustomerCompanyDelegate, this.onGetCustomerCompanyCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustOverDueQuickPay(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustOverDueQuickPay(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustOverDueQuickPay(System.IAsyncResult result) {
            return base.Channel.EndGetCustOverDueQuickPay(result);
        }
        
        private System.IAsyncResult OnBeginGetCustOverDueQuickPay(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginGetCustOverDueQuickPay(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndGetCustOverDueQuickPay(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustOverDueQuickPay(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustOverDueQuickPayCompleted(object state) {
            if ((this.GetCustOverDueQuickPayCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustOverDueQuickPayCompleted(this, new GetCustOverDueQuickPayCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustOverDueQuickPayAsync(string paramsXml) {
            this.GetCustOverDueQuickPayAsync(paramsXml, null);
        }
        
        public void GetCustOverDueQuickPayAsync(string paramsXml, object userState) {
            if ((this.onBeginGetCustOverDueQuickPayDelegate == null)) {
                this.onBeginGetCustOverDueQuickPayDelegate = new BeginOperationDelegate(this.OnBeginGetCustOverDueQuickPay);
            }
            if ((this.onEndGetCustOverDueQuickPayDelegate == null)) {
                this.onEndGetCustOverDueQuickPayDelegate = new EndOperationDelegate(this.OnEndGetCustOverDueQuickPay);
            }
            if ((this.onGetCustOverDueQuickPayCompletedDelegate == null)) {
                this.onGetCustOverDueQuickPayCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustOverDueQuickPayCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustOverDueQuickPayDelegate, new object[] {
                        paramsXml}, this.onEndGetCustOverDueQuickPayDelegate, this.onGetCustOverDueQuickPayCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginSendOtpQuickPay(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSendOtpQuickPay(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndSendOtpQuickPay(System.IAsyncResult result) {
            return base.Channel.EndSendOtpQuickPay(result);
        }
        
        private System.IAsyncResult OnBeginSendOtpQuickPay(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginSendOtpQuickPay(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndSendOtpQuickPay(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndSendOtpQuickPay(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSendOtpQuickPayCompleted(object state) {
            if ((this.SendOtpQuickPayCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SendOtpQuickPayCompleted(this, new SendOtpQuickPayCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SendOtpQuickPayAsync(string paramsXml) {
            this.SendOtpQuickPayAsync(paramsXml, null);
        }
        
        public void SendOtpQuickPayAsync(string paramsXml, object userState) {
            if ((this.onBeginSendOtpQuickPayDelegate == null)) {
                this.onBeginSendOtpQuickPayDelegate = new BeginOperationDelegate(this.OnBeginSendOtpQuickPay);
            }
            if ((this.onEndSendOtpQuickPayDelegate == null)) {
                this.onEndSendOtpQuickPayDelegate = new EndOperationDelegate(this.OnEndSendOtpQuickPay);
            }
            if ((this.onSendOtpQuickPayCompletedDelegate == null)) {
                this.onSendOtpQuickPayCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSendOtpQuickPayCompleted);
            }
            base.InvokeAsync(this.onBeginSendOtpQuickPayDelegate, new object[] {
                        paramsXml}, this.onEndSendOtpQuickPayDelegate, this.onSendOtpQuickPayCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginValidateOTP(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginValidateOTP(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndValidateOTP(System.IAsyncResult result) {
            return base.Channel.EndValidateOTP(result);
        }
        
        private System.IAsyncResult OnBeginValidateOTP(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginValidateOTP(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndValidateOTP(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndValidateOTP(result);
            return new object[] {
                    retVal};
        }
        
        private void OnValidateOTPCompleted(object state) {
            if ((this.ValidateOTPCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ValidateOTPCompleted(this, new ValidateOTPCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ValidateOTPAsync(string paramsXml) {
            this.ValidateOTPAsync(paramsXml, null);
        }
        
        public void ValidateOTPAsync(string paramsXml, object userState) {
            if ((this.onBeginValidateOTPDelegate == null)) {
                this.onBeginValidateOTPDelegate = new BeginOperationDelegate(this.OnBeginValidateOTP);
            }
            if ((this.onEndValidateOTPDelegate == null)) {
                this.onEndValidateOTPDelegate = new EndOperationDelegate(this.OnEndValidateOTP);
            }
            if ((this.onValidateOTPCompletedDelegate == null)) {
                this.onValidateOTPCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateOTPCompleted);
            }
            base.InvokeAsync(this.onBeginValidateOTPDelegate, new object[] {
                        paramsXml}, this.onEndValidateOTPDelegate, this.onValidateOTPCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginUpdateWebOptStatus(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateWebOptStatus(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndUpdateWebOptStatus(System.IAsyncResult result) {
            return base.Channel.EndUpdateWebOptStatus(result);
        }
        
        private System.IAsyncResult OnBeginUpdateWebOptStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginUpdateWebOptStatus(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndUpdateWebOptStatus(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndUpdateWebOptStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateWebOptStatusCompleted(object state) {
            if ((this.UpdateWebOptStatusCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateWebOptStatusCompleted(this, new UpdateWebOptStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateWebOptStatusAsync(string paramsXml) {
            this.UpdateWebOptStatusAsync(paramsXml, null);
        }
        
        public void UpdateWebOptStatusAsync(string paramsXml, object userState) {
            if ((this.onBeginUpdateWebOptStatusDelegate == null)) {
                this.onBeginUpdateWebOptStatusDelegate = new BeginOperationDelegate(this.OnBeginUpdateWebOptStatus);
            }
            if ((this.onEndUpdateWebOptStatusDelegate == null)) {
                this.onEndUpdateWebOptStatusDelegate = new EndOperationDelegate(this.OnEndUpdateWebOptStatus);
            }
            if ((this.onUpdateWebOptStatusCompletedDelegate == null)) {
                this.onUpdateWebOptStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateWebOptStatusCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateWebOptStatusDelegate, new object[] {
                        paramsXml}, this.onEndUpdateWebOptStatusDelegate, this.onUpdateWebOptStatusCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginUpdateUserPasswordUnAuth(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateUserPasswordUnAuth(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndUpdateUserPasswordUnAuth(System.IAsyncResult result) {
            return base.Channel.EndUpdateUserPasswordUnAuth(result);
        }
        
        private System.IAsyncResult OnBeginUpdateUserPasswordUnAuth(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginUpdateUserPasswordUnAuth(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndUpdateUserPasswordUnAuth(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndUpdateUserPasswordUnAuth(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateUserPasswordUnAuthCompleted(object state) {
            if ((this.UpdateUserPasswordUnAuthCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateUserPasswordUnAuthCompleted(this, new UpdateUserPasswordUnAuthCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateUserPasswordUnAuthAsync(string paramsXml) {
            this.UpdateUserPasswordUnAuthAsync(paramsXml, null);
        }
        
        public void UpdateUserPasswordUnAuthAsync(string paramsXml, object userState) {
            if ((this.onBeginUpdateUserPasswordUnAuthDelegate == null)) {
                this.onBeginUpdateUserPasswordUnAuthDelegate = new BeginOperationDelegate(this.OnBeginUpdateUserPasswordUnAuth);
            }
            if ((this.onEndUpdateUserPasswordUnAuthDelegate == null)) {
                this.onEndUpdateUserPasswordUnAuthDelegate = new EndOperationDelegate(this.OnEndUpdateUserPasswordUnAuth);
            }
            if ((this.onUpdateUserPasswordUnAuthCompletedDelegate == null)) {
                this.onUpdateUserPasswordUnAuthCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateUserPasswordUnAuthCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateUserPasswordUnAuthDelegate, new object[] {
                        paramsXml}, this.onEndUpdateUserPasswordUnAuthDelegate, this.onUpdateUserPasswordUnAuthCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetRegistrationStatus(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetRegistrationStatus(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetRegistrationStatus(System.IAsyncResult result) {
            return base.Channel.EndGetRegistrationStatus(result);
        }
        
        private System.IAsyncResult OnBeginGetRegistrationStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginGetRegistrationStatus(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndGetRegistrationStatus(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetRegistrationStatus(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetRegistrationStatusCompleted(object state) {
            if ((this.GetRegistrationStatusCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetRegistrationStatusCompleted(this, new GetRegistrationStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetRegistrationStatusAsync(string paramsXml) {
            this.GetRegistrationStatusAsync(paramsXml, null);
        }
        
        public void GetRegistrationStatusAsync(string paramsXml, object userState) {
            if ((this.onBeginGetRegistrationStatusDelegate == null)) {
                this.onBeginGetRegistrationStatusDelegate = new BeginOperationDelegate(this.OnBeginGetRegistrationStatus);
            }
            if ((this.onEndGetRegistrationStatusDelegate == null)) {
                this.onEndGetRegistrationStatusDelegate = new EndOperationDelegate(this.OnEndGetRegistrationStatus);
            }
            if ((this.onGetRegistrationStatusCompletedDelegate == null)) {
                this.onGetRegistrationStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetRegistrationStatusCompleted);
            }
            base.InvokeAsync(this.onBeginGetRegistrationStatusDelegate, new object[] {
                        paramsXml}, this.onEndGetRegistrationStatusDelegate, this.onGetRegistrationStatusCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetPasswordResetUrl(string paramsXml, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPasswordResetUrl(paramsXml, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetPasswordResetUrl(System.IAsyncResult result) {
            return base.Channel.EndGetPasswordResetUrl(result);
        }
        
        private System.IAsyncResult OnBeginGetPasswordResetUrl(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            return ((IPortalGateway)(this)).BeginGetPasswordResetUrl(paramsXml, callback, asyncState);
        }
        
        private object[] OnEndGetPasswordResetUrl(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetPasswordResetUrl(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPasswordResetUrlCompleted(object state) {
            if ((this.GetPasswordResetUrlCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPasswordResetUrlCompleted(this, new GetPasswordResetUrlCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPasswordResetUrlAsync(string paramsXml) {
            this.GetPasswordResetUrlAsync(paramsXml, null);
        }
        
        public void GetPasswordResetUrlAsync(string paramsXml, object userState) {
            if ((this.onBeginGetPasswordResetUrlDelegate == null)) {
                this.onBeginGetPasswordResetUrlDelegate = new BeginOperationDelegate(this.OnBeginGetPasswordResetUrl);
            }
            if ((this.onEndGetPasswordResetUrlDelegate == null)) {
                this.onEndGetPasswordResetUrlDelegate = new EndOperationDelegate(this.OnEndGetPasswordResetUrl);
            }
            if ((this.onGetPasswordResetUrlCompletedDelegate == null)) {
                this.onGetPasswordResetUrlCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPasswordResetUrlCompleted);
            }
            base.InvokeAsync(this.onBeginGetPasswordResetUrlDelegate, new object[] {
                        paramsXml}, this.onEndGetPasswordResetUrlDelegate, this.onGetPasswordResetUrlCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginCheckMobileAppVersion(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckMobileAppVersion(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndCheckMobileAppVersion(System.IAsyncResult result) {
            return base.Channel.EndCheckMobileAppVersion(result);
        }
        
        private System.IAsyncResult OnBeginCheckMobileAppVersion(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginCheckMobileAppVersion(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndCheckMobileAppVersion(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndCheckMobileAppVersion(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckMobileAppVersionCompleted(object state) {
            if ((this.CheckMobileAppVersionCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CheckMobileAppVersionCompleted(this, new CheckMobileAppVersionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckMobileAppVersionAsync(string paramsXml, string authToken) {
            this.CheckMobileAppVersionAsync(paramsXml, authToken, null);
        }
        
        public void CheckMobileAppVersionAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginCheckMobileAppVersionDelegate == null)) {
                this.onBeginCheckMobileAppVersionDelegate = new BeginOperationDelegate(this.OnBeginCheckMobileAppVersion);
            }
            if ((this.onEndCheckMobileAppVersionDelegate == null)) {
                this.onEndCheckMobileAppVersionDelegate = new EndOperationDelegate(this.OnEndCheckMobileAppVersion);
            }
            if ((this.onCheckMobileAppVersionCompletedDelegate == null)) {
                this.onCheckMobileAppVersionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckMobileAppVersionCompleted);
            }
            base.InvokeAsync(this.onBeginCheckMobileAppVersionDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndCheckMobileAppVersionDelegate, this.onCheckMobileAppVersionCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginAddServiceReq(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginAddServiceReq(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndAddServiceReq(System.IAsyncResult result) {
            return base.Channel.EndAddServiceReq(result);
        }
        
        private System.IAsyncResult OnBeginAddServiceReq(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginAddServiceReq(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndAddServiceReq(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndAddServiceReq(result);
            return new object[] {
                    retVal};
        }
        
        private void OnAddServiceReqCompleted(object state) {
            if ((this.AddServiceReqCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.AddServiceReqCompleted(this, new AddServiceReqCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void AddServiceReqAsync(string paramsXml, string authToken) {
            this.AddServiceReqAsync(paramsXml, authToken, null);
        }
        
        public void AddServiceReqAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginAddServiceReqDelegate == null)) {
                this.onBeginAddServiceReqDelegate = new BeginOperationDelegate(this.OnBeginAddServiceReq);
            }
            if ((this.onEndAddServiceReqDelegate == null)) {
                this.onEndAddServiceReqDelegate = new EndOperationDelegate(this.OnEndAddServiceReq);
            }
            if ((this.onAddServiceReqCompletedDelegate == null)) {
                this.onAddServiceReqCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddServiceReqCompleted);
            }
            base.InvokeAsync(this.onBeginAddServiceReqDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndAddServiceReqDelegate, this.onAddServiceReqCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustFinanceDet(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustFinanceDet(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustFinanceDet(System.IAsyncResult result) {
            return base.Channel.EndGetCustFinanceDet(result);
        }
        
        private System.IAsyncResult OnBeginGetCustFinanceDet(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustFinanceDet(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustFinanceDet(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustFinanceDet(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustFinanceDetCompleted(object state) {
            if ((this.GetCustFinanceDetCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustFinanceDetCompleted(this, new GetCustFinanceDetCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustFinanceDetAsync(string paramsXml, string authToken) {
            this.GetCustFinanceDetAsync(paramsXml, authToken, null);
        }
        
        public void GetCustFinanceDetAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustFinanceDetDelegate == null)) {
                this.onBeginGetCustFinanceDetDelegate = new BeginOperationDelegate(this.OnBeginGetCustFinanceDet);
            }
            if ((this.onEndGetCustFinanceDetDelegate == null)) {
                this.onEndGetCustFinanceDetDelegate = new EndOperationDelegate(this.OnEndGetCustFinanceDet);
            }
            if ((this.onGetCustFinanceDetCompletedDelegate == null)) {
                this.onGetCustFinanceDetCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustFinanceDetCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustFinanceDetDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustFinanceDetDelegate, this.onGetCustFinanceDetCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustAccounts(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustAccounts(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustAccounts(System.IAsyncResult result) {
            return base.Channel.EndGetCustAccounts(result);
        }
        
        private System.IAsyncResult OnBeginGetCustAccounts(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustAccounts(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustAccounts(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustAccounts(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustAccountsCompleted(object state) {
            if ((this.GetCustAccountsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustAccountsCompleted(this, new GetCustAccountsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustAccountsAsync(string paramsXml, string authToken) {
            this.GetCustAccountsAsync(paramsXml, authToken, null);
        }
        
        public void GetCustAccountsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustAccountsDelegate == null)) {
                this.onBeginGetCustAccountsDelegate = new BeginOperationDelegate(this.OnBeginGetCustAccounts);
            }
            if ((this.onEndGetCustAccountsDelegate == null)) {
                this.onEndGetCustAccountsDelegate = new EndOperationDelegate(this.OnEndGetCustAccounts);
            }
            if ((this.onGetCustAccountsCompletedDelegate == null)) {
                this.onGetCustAccountsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustAccountsCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustAccountsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustAccountsDelegate, this.onGetCustAccountsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustDet(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustDet(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustDet(System.IAsyncResult result) {
            return base.Channel.EndGetCustDet(result);
        }
        
        private System.IAsyncResult OnBeginGetCustDet(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustDet(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustDet(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustDet(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustDetCompleted(object state) {
            if ((this.GetCustDetCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustDetCompleted(this, new GetCustDetCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustDetAsync(string paramsXml, string authToken) {
            this.GetCustDetAsync(paramsXml, authToken, null);
        }
        
        public void GetCustDetAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustDetDelegate == null)) {
                this.onBeginGetCustDetDelegate = new BeginOperationDelegate(this.OnBeginGetCustDet);
            }
            if ((this.onEndGetCustDetDelegate == null)) {
                this.onEndGetCustDetDelegate = new EndOperationDelegate(this.OnEndGetCustDet);
            }
            if ((this.onGetCustDetCompletedDelegate == null)) {
                this.onGetCustDetCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustDetCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustDetDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustDetDelegate, this.onGetCustDetCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginUpdateCustomerDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateCustomerDetails(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndUpdateCustomerDetails(System.IAsyncResult result) {
            return base.Channel.EndUpdateCustomerDetails(result);
        }
        
        private System.IAsyncResult OnBeginUpdateCustomerDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginUpdateCustomerDetails(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndUpdateCustomerDetails(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndUpdateCustomerDetails(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateCustomerDetailsCompleted(object state) {
            if ((this.UpdateCustomerDetailsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateCustomerDetailsCompleted(this, new UpdateCustomerDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateCustomerDetailsAsync(string paramsXml, string authToken) {
            this.UpdateCustomerDetailsAsync(paramsXml, authToken, null);
        }
        
        public void UpdateCustomerDetailsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginUpdateCustomerDetailsDelegate == null)) {
                this.onBeginUpdateCustomerDetailsDelegate = new BeginOperationDelegate(this.OnBeginUpdateCustomerDetails);
            }
            if ((this.onEndUpdateCustomerDetailsDelegate == null)) {
                this.onEndUpdateCustomerDetailsDelegate = new EndOperationDelegate(this.OnEndUpdateCustomerDetails);
            }
            if ((this.onUpdateCustomerDetailsCompletedDelegate == null)) {
                this.onUpdateCustomerDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateCustomerDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateCustomerDetailsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndUpdateCustomerDetailsDelegate, this.onUpdateCustomerDetailsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetPaymentInfo(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetPaymentInfo(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetPaymentInfo(System.IAsyncResult result) {
            return base.Channel.EndGetPaymentInfo(result);
        }
        
        private System.IAsyncResult OnBeginGetPaymentInfo(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetPaymentInfo(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetPaymentInfo(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetPaymentInfo(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetPaymentInfoCompleted(object state) {
            if ((this.GetPaymentInfoCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetPaymentInfoCompleted(this, new GetPaymentInfoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetPaymentInfoAsync(string paramsXml, string authToken) {
            this.GetPaymentInfoAsync(paramsXml, authToken, null);
        }
        
        public void GetPaymentInfoAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetPaymentInfoDelegate == null)) {
                this.onBeginGetPaymentInfoDelegate = new BeginOperationDelegate(this.OnBeginGetPaymentInfo);
            }
            if ((this.onEndGetPaymentInfoDelegate == null)) {
                this.onEndGetPaymentInfoDelegate = new EndOperationDelegate(this.OnEndGetPaymentInfo);
            }
            if ((this.onGetPaymentInfoCompletedDelegate == null)) {
                this.onGetPaymentInfoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetPaymentInfoCompleted);
            }
            base.InvokeAsync(this.onBeginGetPaymentInfoDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetPaymentInfoDelegate, this.onGetPaymentInfoCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginProcessPayment(string paramsXml, System.Collections.ObjectModel.ObservableCollection<int> enums, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginProcessPayment(paramsXml, enums, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndProcessPayment(System.IAsyncResult result) {
            return base.Channel.EndProcessPayment(result);
        }
        
        private System.IAsyncResult OnBeginProcessPayment(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            System.Collections.ObjectModel.ObservableCollection<int> enums = ((System.Collections.ObjectModel.ObservableCollection<int>)(inValues[1]));
            string authToken = ((string)(inValues[2]));
            return ((IPortalGateway)(this)).BeginProcessPayment(paramsXml, enums, authToken, callback, asyncState);
        }
        
        private object[] OnEndProcessPayment(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndProcessPayment(result);
            return new object[] {
                    retVal};
        }
        
        private void OnProcessPaymentCompleted(object state) {
            if ((this.ProcessPaymentCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ProcessPaymentCompleted(this, new ProcessPaymentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ProcessPaymentAsync(string paramsXml, System.Collections.ObjectModel.ObservableCollection<int> enums, string authToken) {
            this.ProcessPaymentAsync(paramsXml, enums, authToken, null);
        }
        
        public void ProcessPaymentAsync(string paramsXml, System.Collections.ObjectModel.ObservableCollection<int> enums, string authToken, object userState) {
            if ((this.onBeginProcessPaymentDelegate == null)) {
                this.onBeginProcessPaymentDelegate = new BeginOperationDelegate(this.OnBeginProcessPayment);
            }
            if ((this.onEndProcessPaymentDelegate == null)) {
                this.onEndProcessPaymentDelegate = new EndOperationDelegate(this.OnEndProcessPayment);
            }
            if ((this.onProcessPaymentCompletedDelegate == null)) {
                this.onProcessPaymentCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnProcessPaymentCompleted);
            }
            base.InvokeAsync(this.onBeginProcessPaymentDelegate, new object[] {
                        paramsXml,
                        enums,
                        authToken}, this.onEndProcessPaymentDelegate, this.onProcessPaymentCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginDeregisterDevice(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginDeregisterDevice(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndDeregisterDevice(System.IAsyncResult result) {
            return base.Channel.EndDeregisterDevice(result);
        }
        
        private System.IAsyncResult OnBeginDeregisterDevice(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginDeregisterDevice(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndDeregisterDevice(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndDeregisterDevice(result);
            return new object[] {
                    retVal};
        }
        
        private void OnDeregisterDeviceCompleted(object state) {
            if ((this.DeregisterDeviceCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.DeregisterDeviceCompleted(this, new DeregisterDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void DeregisterDeviceAsync(string paramsXml, string authToken) {
            this.DeregisterDeviceAsync(paramsXml, authToken, null);
        }
        
        public void DeregisterDeviceAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginDeregisterDeviceDelegate == null)) {
                this.onBeginDeregisterDeviceDelegate = new BeginOperationDelegate(this.OnBeginDeregisterDevice);
            }
            if ((this.onEndDeregisterDeviceDelegate == null)) {
                this.onEndDeregisterDeviceDelegate = new EndOperationDelegate(this.OnEndDeregisterDevice);
            }
            if ((this.onDeregisterDeviceCompletedDelegate == null)) {
                this.onDeregisterDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDeregisterDeviceCompleted);
            }
            base.InvokeAsync(this.onBeginDeregisterDeviceDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndDeregisterDeviceDelegate, this.onDeregisterDeviceCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginLogoutDevice(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginLogoutDevice(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndLogoutDevice(System.IAsyncResult result) {
            return base.Channel.EndLogoutDevice(result);
        }
        
        private System.IAsyncResult OnBeginLogoutDevice(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginLogoutDevice(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndLogoutDevice(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndLogoutDevice(result);
            return new object[] {
                    retVal};
        }
        
        private void OnLogoutDeviceCompleted(object state) {
            if ((this.LogoutDeviceCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.LogoutDeviceCompleted(this, new LogoutDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void LogoutDeviceAsync(string paramsXml, string authToken) {
            this.LogoutDeviceAsync(paramsXml, authToken, null);
        }
        
        public void LogoutDeviceAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginLogoutDeviceDelegate == null)) {
                this.onBeginLogoutDeviceDelegate = new BeginOperationDelegate(this.OnBeginLogoutDevice);
            }
            if ((this.onEndLogoutDeviceDelegate == null)) {
                this.onEndLogoutDeviceDelegate = new EndOperationDelegate(this.OnEndLogoutDevice);
            }
            if ((this.onLogoutDeviceCompletedDelegate == null)) {
                this.onLogoutDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogoutDeviceCompleted);
            }
            base.InvokeAsync(this.onBeginLogoutDeviceDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndLogoutDeviceDelegate, this.onLogoutDeviceCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustTrans(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustTrans(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustTrans(System.IAsyncResult result) {
            return base.Channel.EndGetCustTrans(result);
        }
        
        private System.IAsyncResult OnBeginGetCustTrans(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustTrans(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustTrans(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustTrans(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustTransCompleted(object state) {
            if ((this.GetCustTransCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustTransCompleted(this, new GetCustTransCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustTransAsync(string paramsXml, string authToken) {
            this.GetCustTransAsync(paramsXml, authToken, null);
        }
        
        public void GetCustTransAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustTransDelegate == null)) {
                this.onBeginGetCustTransDelegate = new BeginOperationDelegate(this.OnBeginGetCustTrans);
            }
            if ((this.onEndGetCustTransDelegate == null)) {
                this.onEndGetCustTransDelegate = new EndOperationDelegate(this.OnEndGetCustTrans);
            }
            if ((this.onGetCustTransCompletedDelegate == null)) {
                this.onGetCustTransCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustTransCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustTransDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustTransDelegate, this.onGetCustTransCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustSiteList(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustSiteList(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustSiteList(System.IAsyncResult result) {
            return base.Channel.EndGetCustSiteList(result);
        }
        
        private System.IAsyncResult OnBeginGetCustSiteList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustSiteList(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustSiteList(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustSiteList(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustSiteListCompleted(object state) {
            if ((this.GetCustSiteListCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustSiteListCompleted(this, new GetCustSiteListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustSiteListAsync(string paramsXml, string authToken) {
            this.GetCustSiteListAsync(paramsXml, authToken, null);
        }
        
        public void GetCustSiteListAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustSiteListDelegate == null)) {
                this.onBeginGetCustSiteListDelegate = new BeginOperationDelegate(this.OnBeginGetCustSiteList);
            }
            if ((this.onEndGetCustSiteListDelegate == null)) {
                this.onEndGetCustSiteListDelegate = new EndOperationDelegate(this.OnEndGetCustSiteList);
            }
            if ((this.onGetCustSiteListCompletedDelegate == null)) {
                this.onGetCustSiteListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustSiteListCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustSiteListDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustSiteListDelegate, this.onGetCustSiteListCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetInvoiceUsageData(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetInvoiceUsageData(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetInvoiceUsageData(System.IAsyncResult result) {
            return base.Channel.EndGetInvoiceUsageData(result);
        }
        
        private System.IAsyncResult OnBeginGetInvoiceUsageData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetInvoiceUsageData(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetInvoiceUsageData(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetInvoiceUsageData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetInvoiceUsageDataCompleted(object state) {
            if ((this.GetInvoiceUsageDataCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetInvoiceUsageDataCompleted(this, new GetInvoiceUsageDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetInvoiceUsageDataAsync(string paramsXml, string authToken) {
            this.GetInvoiceUsageDataAsync(paramsXml, authToken, null);
        }
        
        public void GetInvoiceUsageDataAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetInvoiceUsageDataDelegate == null)) {
                this.onBeginGetInvoiceUsageDataDelegate = new BeginOperationDelegate(this.OnBeginGetInvoiceUsageData);
            }
            if ((this.onEndGetInvoiceUsageDataDelegate == null)) {
                this.onEndGetInvoiceUsageDataDelegate = new EndOperationDelegate(this.OnEndGetInvoiceUsageData);
            }
            if ((this.onGetInvoiceUsageDataCompletedDelegate == null)) {
                this.onGetInvoiceUsageDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetInvoiceUsageDataCompleted);
            }
            base.InvokeAsync(this.onBeginGetInvoiceUsageDataDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetInvoiceUsageDataDelegate, this.onGetInvoiceUsageDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCustInvoiceDB(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCustInvoiceDB(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCustInvoiceDB(System.IAsyncResult result) {
            return base.Channel.EndGetCustInvoiceDB(result);
        }
        
        private System.IAsyncResult OnBeginGetCustInvoiceDB(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCustInvoiceDB(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCustInvoiceDB(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCustInvoiceDB(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCustInvoiceDBCompleted(object state) {
            if ((this.GetCustInvoiceDBCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCustInvoiceDBCompleted(this, new GetCustInvoiceDBCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCustInvoiceDBAsync(string paramsXml, string authToken) {
            this.GetCustInvoiceDBAsync(paramsXml, authToken, null);
        }
        
        public void GetCustInvoiceDBAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCustInvoiceDBDelegate == null)) {
                this.onBeginGetCustInvoiceDBDelegate = new BeginOperationDelegate(this.OnBeginGetCustInvoiceDB);
            }
            if ((this.onEndGetCustInvoiceDBDelegate == null)) {
                this.onEndGetCustInvoiceDBDelegate = new EndOperationDelegate(this.OnEndGetCustInvoiceDB);
            }
            if ((this.onGetCustInvoiceDBCompletedDelegate == null)) {
                this.onGetCustInvoiceDBCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCustInvoiceDBCompleted);
            }
            base.InvokeAsync(this.onBeginGetCustInvoiceDBDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCustInvoiceDBDelegate, this.onGetCustInvoiceDBCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetCompanyDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetCompanyDetails(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetCompanyDetails(System.IAsyncResult result) {
            return base.Channel.EndGetCompanyDetails(result);
        }
        
        private System.IAsyncResult OnBeginGetCompanyDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetCompanyDetails(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetCompanyDetails(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetCompanyDetails(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetCompanyDetailsCompleted(object state) {
            if ((this.GetCompanyDetailsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetCompanyDetailsCompleted(this, new GetCompanyDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetCompanyDetailsAsync(string paramsXml, string authToken) {
            this.GetCompanyDetailsAsync(paramsXml, authToken, null);
        }
        
        public void GetCompanyDetailsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetCompanyDetailsDelegate == null)) {
                this.onBeginGetCompanyDetailsDelegate = new BeginOperationDelegate(this.OnBeginGetCompanyDetails);
            }
            if ((this.onEndGetCompanyDetailsDelegate == null)) {
                this.onEndGetCompanyDetailsDelegate = new EndOperationDelegate(this.OnEndGetCompanyDetails);
            }
            if ((this.onGetCompanyDetailsCompletedDelegate == null)) {
                this.onGetCompanyDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetCompanyDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginGetCompanyDetailsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetCompanyDetailsDelegate, this.onGetCompanyDetailsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetLookupDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetLookupDetails(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetLookupDetails(System.IAsyncResult result) {
            return base.Channel.EndGetLookupDetails(result);
        }
        
        private System.IAsyncResult OnBeginGetLookupDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetLookupDetails(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetLookupDetails(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetLookupDetails(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetLookupDetailsCompleted(object state) {
            if ((this.GetLookupDetailsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetLookupDetailsCompleted(this, new GetLookupDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetLookupDetailsAsync(string paramsXml, string authToken) {
            this.GetLookupDetailsAsync(paramsXml, authToken, null);
        }
        
        public void GetLookupDetailsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetLookupDetailsDelegate == null)) {
                this.onBeginGetLookupDetailsDelegate = new BeginOperationDelegate(this.OnBeginGetLookupDetails);
            }
            if ((this.onEndGetLookupDetailsDelegate == null)) {
                this.onEndGetLookupDetailsDelegate = new EndOperationDelegate(this.OnEndGetLookupDetails);
            }
            if ((this.onGetLookupDetailsCompletedDelegate == null)) {
                this.onGetLookupDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetLookupDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginGetLookupDetailsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetLookupDetailsDelegate, this.onGetLookupDetailsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetUserNotifications(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserNotifications(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetUserNotifications(System.IAsyncResult result) {
            return base.Channel.EndGetUserNotifications(result);
        }
        
        private System.IAsyncResult OnBeginGetUserNotifications(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetUserNotifications(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetUserNotifications(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetUserNotifications(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserNotificationsCompleted(object state) {
            if ((this.GetUserNotificationsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetUserNotificationsCompleted(this, new GetUserNotificationsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserNotificationsAsync(string paramsXml, string authToken) {
            this.GetUserNotificationsAsync(paramsXml, authToken, null);
        }
        
        public void GetUserNotificationsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetUserNotificationsDelegate == null)) {
                this.onBeginGetUserNotificationsDelegate = new BeginOperationDelegate(this.OnBeginGetUserNotifications);
            }
            if ((this.onEndGetUserNotificationsDelegate == null)) {
                this.onEndGetUserNotificationsDelegate = new EndOperationDelegate(this.OnEndGetUserNotifications);
            }
            if ((this.onGetUserNotificationsCompletedDelegate == null)) {
                this.onGetUserNotificationsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserNotificationsCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserNotificationsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetUserNotificationsDelegate, this.onGetUserNotificationsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginSetupDeviceNotification(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSetupDeviceNotification(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndSetupDeviceNotification(System.IAsyncResult result) {
            return base.Channel.EndSetupDeviceNotification(result);
        }
        
        private System.IAsyncResult OnBeginSetupDeviceNotification(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginSetupDeviceNotification(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndSetupDeviceNotification(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndSetupDeviceNotification(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSetupDeviceNotificationCompleted(object state) {
            if ((this.SetupDeviceNotificationCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SetupDeviceNotificationCompleted(this, new SetupDeviceNotificationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SetupDeviceNotificationAsync(string paramsXml, string authToken) {
            this.SetupDeviceNotificationAsync(paramsXml, authToken, null);
        }
        
        public void SetupDeviceNotificationAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginSetupDeviceNotificationDelegate == null)) {
                this.onBeginSetupDeviceNotificationDelegate = new BeginOperationDelegate(this.OnBeginSetupDeviceNotification);
            }
            if ((this.onEndSetupDeviceNotificationDelegate == null)) {
                this.onEndSetupDeviceNotificationDelegate = new EndOperationDelegate(this.OnEndSetupDeviceNotification);
            }
            if ((this.onSetupDeviceNotificationCompletedDelegate == null)) {
                this.onSetupDeviceNotificationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetupDeviceNotificationCompleted);
            }
            base.InvokeAsync(this.onBeginSetupDeviceNotificationDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndSetupDeviceNotificationDelegate, this.onSetupDeviceNotificationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginUpdateDeviceNotification(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateDeviceNotification(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndUpdateDeviceNotification(System.IAsyncResult result) {
            return base.Channel.EndUpdateDeviceNotification(result);
        }
        
        private System.IAsyncResult OnBeginUpdateDeviceNotification(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginUpdateDeviceNotification(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndUpdateDeviceNotification(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndUpdateDeviceNotification(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateDeviceNotificationCompleted(object state) {
            if ((this.UpdateDeviceNotificationCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateDeviceNotificationCompleted(this, new UpdateDeviceNotificationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateDeviceNotificationAsync(string paramsXml, string authToken) {
            this.UpdateDeviceNotificationAsync(paramsXml, authToken, null);
        }
        
        public void UpdateDeviceNotificationAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginUpdateDeviceNotificationDelegate == null)) {
                this.onBeginUpdateDeviceNotificationDelegate = new BeginOperationDelegate(this.OnBeginUpdateDeviceNotification);
            }
            if ((this.onEndUpdateDeviceNotificationDelegate == null)) {
                this.onEndUpdateDeviceNotificationDelegate = new EndOperationDelegate(this.OnEndUpdateDeviceNotification);
            }
            if ((this.onUpdateDeviceNotificationCompletedDelegate == null)) {
                this.onUpdateDeviceNotificationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateDeviceNotificationCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateDeviceNotificationDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndUpdateDeviceNotificationDelegate, this.onUpdateDeviceNotificationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginPerformPINOperations(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginPerformPINOperations(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndPerformPINOperations(System.IAsyncResult result) {
            return base.Channel.EndPerformPINOperations(result);
        }
        
        private System.IAsyncResult OnBeginPerformPINOperations(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginPerformPINOperations(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndPerformPINOperations(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndPerformPINOperations(result);
            return new object[] {
                    retVal};
        }
        
        private void OnPerformPINOperationsCompleted(object state) {
            if ((this.PerformPINOperationsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.PerformPINOperationsCompleted(this, new PerformPINOperationsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void PerformPINOperationsAsync(string paramsXml, string authToken) {
            this.PerformPINOperationsAsync(paramsXml, authToken, null);
        }
        
        public void PerformPINOperationsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginPerformPINOperationsDelegate == null)) {
                this.onBeginPerformPINOperationsDelegate = new BeginOperationDelegate(this.OnBeginPerformPINOperations);
            }
            if ((this.onEndPerformPINOperationsDelegate == null)) {
                this.onEndPerformPINOperationsDelegate = new EndOperationDelegate(this.OnEndPerformPINOperations);
            }
            if ((this.onPerformPINOperationsCompletedDelegate == null)) {
                this.onPerformPINOperationsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnPerformPINOperationsCompleted);
            }
            base.InvokeAsync(this.onBeginPerformPINOperationsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndPerformPINOperationsDelegate, this.onPerformPINOperationsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetUserDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetUserDetails(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetUserDetails(System.IAsyncResult result) {
            return base.Channel.EndGetUserDetails(result);
        }
        
        private System.IAsyncResult OnBeginGetUserDetails(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetUserDetails(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetUserDetails(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetUserDetails(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetUserDetailsCompleted(object state) {
            if ((this.GetUserDetailsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetUserDetailsCompleted(this, new GetUserDetailsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetUserDetailsAsync(string paramsXml, string authToken) {
            this.GetUserDetailsAsync(paramsXml, authToken, null);
        }
        
        public void GetUserDetailsAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetUserDetailsDelegate == null)) {
                this.onBeginGetUserDetailsDelegate = new BeginOperationDelegate(this.OnBeginGetUserDetails);
            }
            if ((this.onEndGetUserDetailsDelegate == null)) {
                this.onEndGetUserDetailsDelegate = new EndOperationDelegate(this.OnEndGetUserDetails);
            }
            if ((this.onGetUserDetailsCompletedDelegate == null)) {
                this.onGetUserDetailsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUserDetailsCompleted);
            }
            base.InvokeAsync(this.onBeginGetUserDetailsDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetUserDetailsDelegate, this.onGetUserDetailsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginSubmitInstantInvoiceMeterRead(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginSubmitInstantInvoiceMeterRead(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndSubmitInstantInvoiceMeterRead(System.IAsyncResult result) {
            return base.Channel.EndSubmitInstantInvoiceMeterRead(result);
        }
        
        private System.IAsyncResult OnBeginSubmitInstantInvoiceMeterRead(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginSubmitInstantInvoiceMeterRead(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndSubmitInstantInvoiceMeterRead(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndSubmitInstantInvoiceMeterRead(result);
            return new object[] {
                    retVal};
        }
        
        private void OnSubmitInstantInvoiceMeterReadCompleted(object state) {
            if ((this.SubmitInstantInvoiceMeterReadCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.SubmitInstantInvoiceMeterReadCompleted(this, new SubmitInstantInvoiceMeterReadCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void SubmitInstantInvoiceMeterReadAsync(string paramsXml, string authToken) {
            this.SubmitInstantInvoiceMeterReadAsync(paramsXml, authToken, null);
        }
        
        public void SubmitInstantInvoiceMeterReadAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginSubmitInstantInvoiceMeterReadDelegate == null)) {
                this.onBeginSubmitInstantInvoiceMeterReadDelegate = new BeginOperationDelegate(this.OnBeginSubmitInstantInvoiceMeterRead);
            }
            if ((this.onEndSubmitInstantInvoiceMeterReadDelegate == null)) {
                this.onEndSubmitInstantInvoiceMeterReadDelegate = new EndOperationDelegate(this.OnEndSubmitInstantInvoiceMeterRead);
            }
            if ((this.onSubmitInstantInvoiceMeterReadCompletedDelegate == null)) {
                this.onSubmitInstantInvoiceMeterReadCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSubmitInstantInvoiceMeterReadCompleted);
            }
            base.InvokeAsync(this.onBeginSubmitInstantInvoiceMeterReadDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndSubmitInstantInvoiceMeterReadDelegate, this.onSubmitInstantInvoiceMeterReadCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginValidateInstantInvoiceMeterRead(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginValidateInstantInvoiceMeterRead(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndValidateInstantInvoiceMeterRead(System.IAsyncResult result) {
            return base.Channel.EndValidateInstantInvoiceMeterRead(result);
        }
        
        private System.IAsyncResult OnBeginValidateInstantInvoiceMeterRead(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginValidateInstantInvoiceMeterRead(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndValidateInstantInvoiceMeterRead(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndValidateInstantInvoiceMeterRead(result);
            return new object[] {
                    retVal};
        }
        
        private void OnValidateInstantInvoiceMeterReadCompleted(object state) {
            if ((this.ValidateInstantInvoiceMeterReadCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.ValidateInstantInvoiceMeterReadCompleted(this, new ValidateInstantInvoiceMeterReadCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void ValidateInstantInvoiceMeterReadAsync(string paramsXml, string authToken) {
            this.ValidateInstantInvoiceMeterReadAsync(paramsXml, authToken, null);
        }
        
        public void ValidateInstantInvoiceMeterReadAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginValidateInstantInvoiceMeterReadDelegate == null)) {
                this.onBeginValidateInstantInvoiceMeterReadDelegate = new BeginOperationDelegate(this.OnBeginValidateInstantInvoiceMeterRead);
            }
            if ((this.onEndValidateInstantInvoiceMeterReadDelegate == null)) {
                this.onEndValidateInstantInvoiceMeterReadDelegate = new EndOperationDelegate(this.OnEndValidateInstantInvoiceMeterRead);
            }
            if ((this.onValidateInstantInvoiceMeterReadCompletedDelegate == null)) {
                this.onValidateInstantInvoiceMeterReadCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnValidateInstantInvoiceMeterReadCompleted);
            }
            base.InvokeAsync(this.onBeginValidateInstantInvoiceMeterReadDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndValidateInstantInvoiceMeterReadDelegate, this.onValidateInstantInvoiceMeterReadCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginUpdateUserPassword(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginUpdateUserPassword(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndUpdateUserPassword(System.IAsyncResult result) {
            return base.Channel.EndUpdateUserPassword(result);
        }
        
        private System.IAsyncResult OnBeginUpdateUserPassword(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginUpdateUserPassword(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndUpdateUserPassword(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndUpdateUserPassword(result);
            return new object[] {
                    retVal};
        }
        
        private void OnUpdateUserPasswordCompleted(object state) {
            if ((this.UpdateUserPasswordCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.UpdateUserPasswordCompleted(this, new UpdateUserPasswordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void UpdateUserPasswordAsync(string paramsXml, string authToken) {
            this.UpdateUserPasswordAsync(paramsXml, authToken, null);
        }
        
        public void UpdateUserPasswordAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginUpdateUserPasswordDelegate == null)) {
                this.onBeginUpdateUserPasswordDelegate = new BeginOperationDelegate(this.OnBeginUpdateUserPassword);
            }
            if ((this.onEndUpdateUserPasswordDelegate == null)) {
                this.onEndUpdateUserPasswordDelegate = new EndOperationDelegate(this.OnEndUpdateUserPassword);
            }
            if ((this.onUpdateUserPasswordCompletedDelegate == null)) {
                this.onUpdateUserPasswordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateUserPasswordCompleted);
            }
            base.InvokeAsync(this.onBeginUpdateUserPasswordDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndUpdateUserPasswordDelegate, this.onUpdateUserPasswordCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginGetAuthenticatedConfiguration(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetAuthenticatedConfiguration(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndGetAuthenticatedConfiguration(System.IAsyncResult result) {
            return base.Channel.EndGetAuthenticatedConfiguration(result);
        }
        
        private System.IAsyncResult OnBeginGetAuthenticatedConfiguration(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginGetAuthenticatedConfiguration(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndGetAuthenticatedConfiguration(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndGetAuthenticatedConfiguration(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetAuthenticatedConfigurationCompleted(object state) {
            if ((this.GetAuthenticatedConfigurationCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetAuthenticatedConfigurationCompleted(this, new GetAuthenticatedConfigurationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetAuthenticatedConfigurationAsync(string paramsXml, string authToken) {
            this.GetAuthenticatedConfigurationAsync(paramsXml, authToken, null);
        }
        
        public void GetAuthenticatedConfigurationAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginGetAuthenticatedConfigurationDelegate == null)) {
                this.onBeginGetAuthenticatedConfigurationDelegate = new BeginOperationDelegate(this.OnBeginGetAuthenticatedConfiguration);
            }
            if ((this.onEndGetAuthenticatedConfigurationDelegate == null)) {
                this.onEndGetAuthenticatedConfigurationDelegate = new EndOperationDelegate(this.OnEndGetAuthenticatedConfiguration);
            }
            if ((this.onGetAuthenticatedConfigurationCompletedDelegate == null)) {
                this.onGetAuthenticatedConfigurationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAuthenticatedConfigurationCompleted);
            }
            base.InvokeAsync(this.onBeginGetAuthenticatedConfigurationDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndGetAuthenticatedConfigurationDelegate, this.onGetAuthenticatedConfigurationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult IPortalGateway.BeginHashRequest(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginHashRequest(paramsXml, authToken, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValtaTra.Engage.Models.Mobile.Message IPortalGateway.EndHashRequest(System.IAsyncResult result) {
            return base.Channel.EndHashRequest(result);
        }
        
        private System.IAsyncResult OnBeginHashRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string paramsXml = ((string)(inValues[0]));
            string authToken = ((string)(inValues[1]));
            return ((IPortalGateway)(this)).BeginHashRequest(paramsXml, authToken, callback, asyncState);
        }
        
        private object[] OnEndHashRequest(System.IAsyncResult result) {
            ValtaTra.Engage.Models.Mobile.Message retVal = ((IPortalGateway)(this)).EndHashRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnHashRequestCompleted(object state) {
            if ((this.HashRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.HashRequestCompleted(this, new HashRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void HashRequestAsync(string paramsXml, string authToken) {
            this.HashRequestAsync(paramsXml, authToken, null);
        }
        
        public void HashRequestAsync(string paramsXml, string authToken, object userState) {
            if ((this.onBeginHashRequestDelegate == null)) {
                this.onBeginHashRequestDelegate = new BeginOperationDelegate(this.OnBeginHashRequest);
            }
            if ((this.onEndHashRequestDelegate == null)) {
                this.onEndHashRequestDelegate = new EndOperationDelegate(this.OnEndHashRequest);
            }
            if ((this.onHashRequestCompletedDelegate == null)) {
                this.onHashRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnHashRequestCompleted);
            }
            base.InvokeAsync(this.onBeginHashRequestDelegate, new object[] {
                        paramsXml,
                        authToken}, this.onEndHashRequestDelegate, this.onHashRequestCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void OpenAsync() {
            this.OpenAsync(null);
        }
        
        public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        protected override IPortalGateway CreateChannel() {
            return new PortalGatewayClientChannel(this);
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IPortalGateway)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.MaxReceivedMessageSize = int.MaxValue;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IPortalGateway)) {
                return new System.ServiceModel.EndpointAddress("http://localhost:57210/PortalGateway.svc");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return PortalGatewayClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IPortalGateway);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return PortalGatewayClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IPortalGateway);
        }
        
        private class PortalGatewayClientChannel : ChannelBase<IPortalGateway>, IPortalGateway {
            
            public PortalGatewayClientChannel(System.ServiceModel.ClientBase<IPortalGateway> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginAuthenticateUser(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("AuthenticateUser", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndAuthenticateUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("AuthenticateUser", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginLogError(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("LogError", _args, callback, asyncState);
                return _result;
            }
            
            public void EndLogError(System.IAsyncResult result) {
                object[] _args = new object[0];
                base.EndInvoke("LogError", _args, result);
            }
            
            public System.IAsyncResult BeginGetUnauthenticatedConfiguration(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("GetUnauthenticatedConfiguration", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetUnauthenticatedConfiguration(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetUnauthenticatedConfiguration", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSendPasswordReminder(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("SendPasswordReminder", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndSendPasswordReminder(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("SendPasswordReminder", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginRegisterUser(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("RegisterUser", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndRegisterUser(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("RegisterUser", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustomerCompany(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("GetCustomerCompany", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustomerCompany(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustomerCompany", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustOverDueQuickPay(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("GetCustOverDueQuickPay", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustOverDueQuickPay(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustOverDueQuickPay", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSendOtpQuickPay(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("SendOtpQuickPay", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndSendOtpQuickPay(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("SendOtpQuickPay", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginValidateOTP(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("ValidateOTP", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndValidateOTP(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("ValidateOTP", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateWebOptStatus(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("UpdateWebOptStatus", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndUpdateWebOptStatus(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("UpdateWebOptStatus", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateUserPasswordUnAuth(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("UpdateUserPasswordUnAuth", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndUpdateUserPasswordUnAuth(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("UpdateUserPasswordUnAuth", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetRegistrationStatus(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("GetRegistrationStatus", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetRegistrationStatus(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetRegistrationStatus", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPasswordResetUrl(string paramsXml, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = paramsXml;
                System.IAsyncResult _result = base.BeginInvoke("GetPasswordResetUrl", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetPasswordResetUrl(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetPasswordResetUrl", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginCheckMobileAppVersion(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("CheckMobileAppVersion", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndCheckMobileAppVersion(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("CheckMobileAppVersion", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginAddServiceReq(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("AddServiceReq", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndAddServiceReq(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("AddServiceReq", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustFinanceDet(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustFinanceDet", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustFinanceDet(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustFinanceDet", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustAccounts(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustAccounts", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustAccounts(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustAccounts", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustDet(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustDet", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustDet(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustDet", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateCustomerDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("UpdateCustomerDetails", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndUpdateCustomerDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("UpdateCustomerDetails", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetPaymentInfo(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetPaymentInfo", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetPaymentInfo(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetPaymentInfo", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginProcessPayment(string paramsXml, System.Collections.ObjectModel.ObservableCollection<int> enums, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = paramsXml;
                _args[1] = enums;
                _args[2] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("ProcessPayment", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndProcessPayment(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("ProcessPayment", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginDeregisterDevice(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("DeregisterDevice", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndDeregisterDevice(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("DeregisterDevice", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginLogoutDevice(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("LogoutDevice", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndLogoutDevice(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("LogoutDevice", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustTrans(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustTrans", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustTrans(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustTrans", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustSiteList(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustSiteList", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustSiteList(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustSiteList", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetInvoiceUsageData(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetInvoiceUsageData", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetInvoiceUsageData(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetInvoiceUsageData", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCustInvoiceDB(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCustInvoiceDB", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCustInvoiceDB(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCustInvoiceDB", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetCompanyDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetCompanyDetails", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetCompanyDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetCompanyDetails", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetLookupDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetLookupDetails", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetLookupDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetLookupDetails", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetUserNotifications(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetUserNotifications", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetUserNotifications(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetUserNotifications", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSetupDeviceNotification(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("SetupDeviceNotification", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndSetupDeviceNotification(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("SetupDeviceNotification", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateDeviceNotification(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("UpdateDeviceNotification", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndUpdateDeviceNotification(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("UpdateDeviceNotification", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginPerformPINOperations(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("PerformPINOperations", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndPerformPINOperations(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("PerformPINOperations", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetUserDetails(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetUserDetails", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetUserDetails(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetUserDetails", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginSubmitInstantInvoiceMeterRead(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("SubmitInstantInvoiceMeterRead", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndSubmitInstantInvoiceMeterRead(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("SubmitInstantInvoiceMeterRead", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginValidateInstantInvoiceMeterRead(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("ValidateInstantInvoiceMeterRead", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndValidateInstantInvoiceMeterRead(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("ValidateInstantInvoiceMeterRead", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginUpdateUserPassword(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("UpdateUserPassword", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndUpdateUserPassword(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("UpdateUserPassword", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetAuthenticatedConfiguration(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("GetAuthenticatedConfiguration", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndGetAuthenticatedConfiguration(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("GetAuthenticatedConfiguration", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginHashRequest(string paramsXml, string authToken, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = paramsXml;
                _args[1] = authToken;
                System.IAsyncResult _result = base.BeginInvoke("HashRequest", _args, callback, asyncState);
                return _result;
            }
            
            public ValtaTra.Engage.Models.Mobile.Message EndHashRequest(System.IAsyncResult result) {
                object[] _args = new object[0];
                ValtaTra.Engage.Models.Mobile.Message _result = ((ValtaTra.Engage.Models.Mobile.Message)(base.EndInvoke("HashRequest", _args, result)));
                return _result;
            }
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_IPortalGateway,
        }
    }
}
