using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;


namespace Jalmetro.Central.Common.Security.Web {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "2.0.50727.42")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SDCServices", Namespace="https://secure.storefront.example/services/")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class SDCService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        private const string SDCServiceURL = "https://secure.storefront.example/services/sdcservice.asmx";
    
        private System.Threading.SendOrPostCallback GetGroupListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetCategoryListOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetServersOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestDownloadOperationCompleted;
        
        private System.Threading.SendOrPostCallback RequestDownload2OperationCompleted;
        
        private System.Threading.SendOrPostCallback RenewTokenOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateRegistrationOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateAccount_ExOperationCompleted;
        
        private System.Threading.SendOrPostCallback ValidateAccountOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendPasswordOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetApplicationIDOperationCompleted;
        
        private System.Threading.SendOrPostCallback CheckAccountNameOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateAccount_ExOperationCompleted;
        
        private System.Threading.SendOrPostCallback SendValidationEmailOperationCompleted;
        
        private System.Threading.SendOrPostCallback CreateAccountOperationCompleted;

        private bool useDefaultCredentialsSetExplicitly;

        public SDCService() {
            this.Url = SDCServiceURL;
            if ((this.IsLocalFileSystemWebService(this.Url) == true)) {
                this.UseDefaultCredentials = true;
                this.useDefaultCredentialsSetExplicitly = false;
            }
            else {
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }
        
        public new string Url {
            get {
                return base.Url;
            }
            set {
                if ((((this.IsLocalFileSystemWebService(base.Url) == true) 
                            && (this.useDefaultCredentialsSetExplicitly == false)) 
                            && (this.IsLocalFileSystemWebService(value) == false))) {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }
        
        public new bool UseDefaultCredentials {
            get {
                return base.UseDefaultCredentials;
            }
            set {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        private GetGroupListCompletedEventHandler getGroupListCompleted;
        
        public event GetGroupListCompletedEventHandler GetGroupListCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.getGroupListCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.getGroupListCompleted -= value;
            }
        }

        private GetCategoryListCompletedEventHandler getCategoryListCompleted;
        
        public event GetCategoryListCompletedEventHandler GetCategoryListCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.getCategoryListCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.getCategoryListCompleted -= value;
            }
        }

        private GetServersCompletedEventHandler getServersCompleted;
        
        public event GetServersCompletedEventHandler GetServersCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.getServersCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.getServersCompleted -= value;
            }
        }

        private RequestDownloadCompletedEventHandler requestDownloadCompleted;
        
        public event RequestDownloadCompletedEventHandler RequestDownloadCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.requestDownloadCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.requestDownloadCompleted -= value;
            }
        }

        private RequestDownload2CompletedEventHandler requestDownload2Completed;
        
        public event RequestDownload2CompletedEventHandler RequestDownload2Completed {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.requestDownload2Completed += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.requestDownload2Completed -= value;
            }
        }

        private RenewTokenCompletedEventHandler renewTokenCompleted;
        
        public event RenewTokenCompletedEventHandler RenewTokenCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.renewTokenCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.renewTokenCompleted -= value;
            }
        }

        private ValidateRegistrationCompletedEventHandler validateRegistrationCompleted;
        
        public event ValidateRegistrationCompletedEventHandler ValidateRegistrationCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.validateRegistrationCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.validateRegistrationCompleted -= value;
            }
        }

        private ValidateEmailCompletedEventHandler validateEmailCompleted;
        
        public event ValidateEmailCompletedEventHandler ValidateEmailCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.validateEmailCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.validateEmailCompleted -= value;
            }
        }

        private ValidateAccount_ExCompletedEventHandler validateAccount_ExCompleted;
        
        public event ValidateAccount_ExCompletedEventHandler ValidateAccount_ExCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.validateAccount_ExCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.validateAccount_ExCompleted -= value;
            }
        }

        private ValidateAccountCompletedEventHandler validateAccountCompleted;
        
        public event ValidateAccountCompletedEventHandler ValidateAccountCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.validateAccountCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.validateAccountCompleted -= value;
            }
        }

        private SendPasswordCompletedEventHandler sendPasswordCompleted;
        
        public event SendPasswordCompletedEventHandler SendPasswordCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.sendPasswordCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.sendPasswordCompleted -= value;
            }
        }

        private GetApplicationIDCompletedEventHandler getApplicationIDCompleted;
        
        public event GetApplicationIDCompletedEventHandler GetApplicationIDCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.getApplicationIDCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.getApplicationIDCompleted -= value;
            }
        }

        private CheckAccountNameCompletedEventHandler checkAccountNameCompleted;
        
        public event CheckAccountNameCompletedEventHandler CheckAccountNameCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.checkAccountNameCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.checkAccountNameCompleted -= value;
            }
        }

        private CreateAccount_ExCompletedEventHandler createAccount_ExCompleted;
        
        public event CreateAccount_ExCompletedEventHandler CreateAccount_ExCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.createAccount_ExCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.createAccount_ExCompleted -= value;
            }
        }

        private SendValidationEmailCompletedEventHandler sendValidationEmailCompleted;
        
        public event SendValidationEmailCompletedEventHandler SendValidationEmailCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.sendValidationEmailCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.sendValidationEmailCompleted -= value;
            }
        }

        private CreateAccountCompletedEventHandler createAccountCompleted;
        
        public event CreateAccountCompletedEventHandler CreateAccountCompleted {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.createAccountCompleted += value;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.createAccountCompleted -= value;
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/GetGroupList", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("Groups", IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("Group", IsNullable=false)]
        public GroupInfo[] GetGroupList() {
            object[] results = this.Invoke("GetGroupList", new object[0]);
            return ((GroupInfo[])(results[0]));
        }
        
        public void GetGroupListAsync() {
            this.GetGroupListAsync(null);
        }
        
        public void GetGroupListAsync(object userState) {
            if ((this.GetGroupListOperationCompleted == null)) {
                this.GetGroupListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetGroupListOperationCompleted);
            }
            this.InvokeAsync("GetGroupList", new object[0], this.GetGroupListOperationCompleted, userState);
        }
        
        private void OnGetGroupListOperationCompleted(object arg) {
            if ((this.getGroupListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getGroupListCompleted(this, new GetGroupListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/GetCategoryList", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlArrayAttribute("Categoriess", IsNullable=true)]
        [return: System.Xml.Serialization.XmlArrayItemAttribute("Category", IsNullable=false)]
        public CategoryInfo[] GetCategoryList(string groupID) {
            object[] results = this.Invoke("GetCategoryList", new object[] {
                        groupID});
            return ((CategoryInfo[])(results[0]));
        }
        
        public void GetCategoryListAsync(string groupID) {
            this.GetCategoryListAsync(groupID, null);
        }
        
        public void GetCategoryListAsync(string groupID, object userState) {
            if ((this.GetCategoryListOperationCompleted == null)) {
                this.GetCategoryListOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCategoryListOperationCompleted);
            }
            this.InvokeAsync("GetCategoryList", new object[] {
                        groupID}, this.GetCategoryListOperationCompleted, userState);
        }
        
        private void OnGetCategoryListOperationCompleted(object arg) {
            if ((this.getCategoryListCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getCategoryListCompleted(this, new GetCategoryListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/GetServers", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("Servers", IsNullable=true)]
        public ServersList GetServers() {
            object[] results = this.Invoke("GetServers", new object[0]);
            return ((ServersList)(results[0]));
        }
        
        public void GetServersAsync() {
            this.GetServersAsync(null);
        }
        
        public void GetServersAsync(object userState) {
            if ((this.GetServersOperationCompleted == null)) {
                this.GetServersOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetServersOperationCompleted);
            }
            this.InvokeAsync("GetServers", new object[0], this.GetServersOperationCompleted, userState);
        }
        
        private void OnGetServersOperationCompleted(object arg) {
            if ((this.getServersCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getServersCompleted(this, new GetServersCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/RequestDownload", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestDownloadResponseInfo RequestDownload(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo) {
            object[] results = this.Invoke("RequestDownload", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        serverType,
                        productionType,
                        validationToken,
                        osInfo});
            return ((RequestDownloadResponseInfo)(results[0]));
        }
        
        public void RequestDownloadAsync(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo) {
            this.RequestDownloadAsync(email, serialNumber, networkID, applicationID, serverType, productionType, validationToken, osInfo, null);
        }
        
        public void RequestDownloadAsync(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo, object userState) {
            if ((this.RequestDownloadOperationCompleted == null)) {
                this.RequestDownloadOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestDownloadOperationCompleted);
            }
            this.InvokeAsync("RequestDownload", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        serverType,
                        productionType,
                        validationToken,
                        osInfo}, this.RequestDownloadOperationCompleted, userState);
        }
        
        private void OnRequestDownloadOperationCompleted(object arg) {
            if ((this.requestDownloadCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.requestDownloadCompleted(this, new RequestDownloadCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/RequestDownload2", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public RequestDownloadResponseInfo RequestDownload2(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo, RegistrationTypes registrationType) {
            object[] results = this.Invoke("RequestDownload2", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        serverType,
                        productionType,
                        validationToken,
                        osInfo,
                        registrationType});
            return ((RequestDownloadResponseInfo)(results[0]));
        }
        
        public void RequestDownload2Async(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo, RegistrationTypes registrationType) {
            this.RequestDownload2Async(email, serialNumber, networkID, applicationID, serverType, productionType, validationToken, osInfo, registrationType, null);
        }
        
        public void RequestDownload2Async(string email, string serialNumber, string networkID, string applicationID, ServerTypes serverType, ProductionTypes productionType, string validationToken, OperatingSystemInfo osInfo, RegistrationTypes registrationType, object userState) {
            if ((this.RequestDownload2OperationCompleted == null)) {
                this.RequestDownload2OperationCompleted = new System.Threading.SendOrPostCallback(this.OnRequestDownload2OperationCompleted);
            }
            this.InvokeAsync("RequestDownload2", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        serverType,
                        productionType,
                        validationToken,
                        osInfo,
                        registrationType}, this.RequestDownload2OperationCompleted, userState);
        }
        
        private void OnRequestDownload2OperationCompleted(object arg) {
            if ((this.requestDownload2Completed != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.requestDownload2Completed(this, new RequestDownload2CompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/RenewToken", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool RenewToken(string validationToken) {
            object[] results = this.Invoke("RenewToken", new object[] {
                        validationToken});
            return ((bool)(results[0]));
        }
        
        public void RenewTokenAsync(string validationToken) {
            this.RenewTokenAsync(validationToken, null);
        }
        
        public void RenewTokenAsync(string validationToken, object userState) {
            if ((this.RenewTokenOperationCompleted == null)) {
                this.RenewTokenOperationCompleted = new System.Threading.SendOrPostCallback(this.OnRenewTokenOperationCompleted);
            }
            this.InvokeAsync("RenewToken", new object[] {
                        validationToken}, this.RenewTokenOperationCompleted, userState);
        }
        
        private void OnRenewTokenOperationCompleted(object arg) {
            if ((this.renewTokenCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.renewTokenCompleted(this, new RenewTokenCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/ValidateRegistration", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ValidateRegistrationResponseInfo ValidateRegistration(string email, string serialNumber, string networkID, string applicationID, string validationToken, OperatingSystemInfo osInfo) {
            object[] results = this.Invoke("ValidateRegistration", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        validationToken,
                        osInfo});
            return ((ValidateRegistrationResponseInfo)(results[0]));
        }
        
        public void ValidateRegistrationAsync(string email, string serialNumber, string networkID, string applicationID, string validationToken, OperatingSystemInfo osInfo) {
            this.ValidateRegistrationAsync(email, serialNumber, networkID, applicationID, validationToken, osInfo, null);
        }
        
        public void ValidateRegistrationAsync(string email, string serialNumber, string networkID, string applicationID, string validationToken, OperatingSystemInfo osInfo, object userState) {
            if ((this.ValidateRegistrationOperationCompleted == null)) {
                this.ValidateRegistrationOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateRegistrationOperationCompleted);
            }
            this.InvokeAsync("ValidateRegistration", new object[] {
                        email,
                        serialNumber,
                        networkID,
                        applicationID,
                        validationToken,
                        osInfo}, this.ValidateRegistrationOperationCompleted, userState);
        }
        
        private void OnValidateRegistrationOperationCompleted(object arg) {
            if ((this.validateRegistrationCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateRegistrationCompleted(this, new ValidateRegistrationCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/ValidateEmail", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo ValidateEmail(string validationCode) {
            object[] results = this.Invoke("ValidateEmail", new object[] {
                        validationCode});
            return ((ResponseInfo)(results[0]));
        }
        
        public void ValidateEmailAsync(string validationCode) {
            this.ValidateEmailAsync(validationCode, null);
        }
        
        public void ValidateEmailAsync(string validationCode, object userState) {
            if ((this.ValidateEmailOperationCompleted == null)) {
                this.ValidateEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateEmailOperationCompleted);
            }
            this.InvokeAsync("ValidateEmail", new object[] {
                        validationCode}, this.ValidateEmailOperationCompleted, userState);
        }
        
        private void OnValidateEmailOperationCompleted(object arg) {
            if ((this.validateEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateEmailCompleted(this, new ValidateEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/ValidateAccount_Ex", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ValidateAccountResponseInfo ValidateAccount_Ex(ValidateAccountParams @params) {
            object[] results = this.Invoke("ValidateAccount_Ex", new object[] {
                        @params});
            return ((ValidateAccountResponseInfo)(results[0]));
        }
        
        public void ValidateAccount_ExAsync(ValidateAccountParams @params) {
            this.ValidateAccount_ExAsync(@params, null);
        }
        
        public void ValidateAccount_ExAsync(ValidateAccountParams @params, object userState) {
            if ((this.ValidateAccount_ExOperationCompleted == null)) {
                this.ValidateAccount_ExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateAccount_ExOperationCompleted);
            }
            this.InvokeAsync("ValidateAccount_Ex", new object[] {
                        @params}, this.ValidateAccount_ExOperationCompleted, userState);
        }
        
        private void OnValidateAccount_ExOperationCompleted(object arg) {
            if ((this.validateAccount_ExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateAccount_ExCompleted(this, new ValidateAccount_ExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/ValidateAccount", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ValidateAccountResponseInfo ValidateAccount(string email, string password, OperatingSystemInfo osInfo) {
            object[] results = this.Invoke("ValidateAccount", new object[] {
                        email,
                        password,
                        osInfo});
            return ((ValidateAccountResponseInfo)(results[0]));
        }
        
        public void ValidateAccountAsync(string email, string password, OperatingSystemInfo osInfo) {
            this.ValidateAccountAsync(email, password, osInfo, null);
        }
        
        public void ValidateAccountAsync(string email, string password, OperatingSystemInfo osInfo, object userState) {
            if ((this.ValidateAccountOperationCompleted == null)) {
                this.ValidateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnValidateAccountOperationCompleted);
            }
            this.InvokeAsync("ValidateAccount", new object[] {
                        email,
                        password,
                        osInfo}, this.ValidateAccountOperationCompleted, userState);
        }
        
        private void OnValidateAccountOperationCompleted(object arg) {
            if ((this.validateAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.validateAccountCompleted(this, new ValidateAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/SendPassword", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo SendPassword(string EmailOrAccountName) {
            object[] results = this.Invoke("SendPassword", new object[] {
                        EmailOrAccountName});
            return ((ResponseInfo)(results[0]));
        }
        
        public void SendPasswordAsync(string EmailOrAccountName) {
            this.SendPasswordAsync(EmailOrAccountName, null);
        }
        
        public void SendPasswordAsync(string EmailOrAccountName, object userState) {
            if ((this.SendPasswordOperationCompleted == null)) {
                this.SendPasswordOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendPasswordOperationCompleted);
            }
            this.InvokeAsync("SendPassword", new object[] {
                        EmailOrAccountName}, this.SendPasswordOperationCompleted, userState);
        }
        
        private void OnSendPasswordOperationCompleted(object arg) {
            if ((this.sendPasswordCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.sendPasswordCompleted(this, new SendPasswordCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/GetApplicationID", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetApplicationID(string serial) {
            object[] results = this.Invoke("GetApplicationID", new object[] {
                        serial});
            return ((string)(results[0]));
        }
        
        public void GetApplicationIDAsync(string serial) {
            this.GetApplicationIDAsync(serial, null);
        }
        
        public void GetApplicationIDAsync(string serial, object userState) {
            if ((this.GetApplicationIDOperationCompleted == null)) {
                this.GetApplicationIDOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetApplicationIDOperationCompleted);
            }
            this.InvokeAsync("GetApplicationID", new object[] {
                        serial}, this.GetApplicationIDOperationCompleted, userState);
        }
        
        private void OnGetApplicationIDOperationCompleted(object arg) {
            if ((this.getApplicationIDCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.getApplicationIDCompleted(this, new GetApplicationIDCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/CheckAccountName", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo CheckAccountName(string AccountName) {
            object[] results = this.Invoke("CheckAccountName", new object[] {
                        AccountName});
            return ((ResponseInfo)(results[0]));
        }
        
        public void CheckAccountNameAsync(string AccountName) {
            this.CheckAccountNameAsync(AccountName, null);
        }
        
        public void CheckAccountNameAsync(string AccountName, object userState) {
            if ((this.CheckAccountNameOperationCompleted == null)) {
                this.CheckAccountNameOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCheckAccountNameOperationCompleted);
            }
            this.InvokeAsync("CheckAccountName", new object[] {
                        AccountName}, this.CheckAccountNameOperationCompleted, userState);
        }
        
        private void OnCheckAccountNameOperationCompleted(object arg) {
            if ((this.checkAccountNameCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.checkAccountNameCompleted(this, new CheckAccountNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/CreateAccount_Ex", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo CreateAccount_Ex(CreateAccountParams @params) {
            object[] results = this.Invoke("CreateAccount_Ex", new object[] {
                        @params});
            return ((ResponseInfo)(results[0]));
        }
        
        public void CreateAccount_ExAsync(CreateAccountParams @params) {
            this.CreateAccount_ExAsync(@params, null);
        }
        
        public void CreateAccount_ExAsync(CreateAccountParams @params, object userState) {
            if ((this.CreateAccount_ExOperationCompleted == null)) {
                this.CreateAccount_ExOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateAccount_ExOperationCompleted);
            }
            this.InvokeAsync("CreateAccount_Ex", new object[] {
                        @params}, this.CreateAccount_ExOperationCompleted, userState);
        }
        
        private void OnCreateAccount_ExOperationCompleted(object arg) {
            if ((this.createAccount_ExCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createAccount_ExCompleted(this, new CreateAccount_ExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/SendValidationEmail", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo SendValidationEmail(string emailAddress, string accountName, string accountID) {
            object[] results = this.Invoke("SendValidationEmail", new object[] {
                        emailAddress,
                        accountName,
                        accountID});
            return ((ResponseInfo)(results[0]));
        }
        
        public void SendValidationEmailAsync(string emailAddress, string accountName, string accountID) {
            this.SendValidationEmailAsync(emailAddress, accountName, accountID, null);
        }
        
        public void SendValidationEmailAsync(string emailAddress, string accountName, string accountID, object userState) {
            if ((this.SendValidationEmailOperationCompleted == null)) {
                this.SendValidationEmailOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSendValidationEmailOperationCompleted);
            }
            this.InvokeAsync("SendValidationEmail", new object[] {
                        emailAddress,
                        accountName,
                        accountID}, this.SendValidationEmailOperationCompleted, userState);
        }
        
        private void OnSendValidationEmailOperationCompleted(object arg) {
            if ((this.sendValidationEmailCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.sendValidationEmailCompleted(this, new SendValidationEmailCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("https://secure.storefront.example/services/CreateAccount", RequestNamespace="https://secure.storefront.example/services/", ResponseNamespace="https://secure.storefront.example/services/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public ResponseInfo CreateAccount(string firstName, string lastName, string accountName, string email, string password) {
            object[] results = this.Invoke("CreateAccount", new object[] {
                        firstName,
                        lastName,
                        accountName,
                        email,
                        password});
            return ((ResponseInfo)(results[0]));
        }
        
        public void CreateAccountAsync(string firstName, string lastName, string accountName, string email, string password) {
            this.CreateAccountAsync(firstName, lastName, accountName, email, password, null);
        }
        
        public void CreateAccountAsync(string firstName, string lastName, string accountName, string email, string password, object userState) {
            if ((this.CreateAccountOperationCompleted == null)) {
                this.CreateAccountOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCreateAccountOperationCompleted);
            }
            this.InvokeAsync("CreateAccount", new object[] {
                        firstName,
                        lastName,
                        accountName,
                        email,
                        password}, this.CreateAccountOperationCompleted, userState);
        }
        
        private void OnCreateAccountOperationCompleted(object arg) {
            if ((this.createAccountCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.createAccountCompleted(this, new CreateAccountCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        private bool IsLocalFileSystemWebService(string url) {
            if (((url == null) 
                        || (url == string.Empty))) {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (((wsUri.Port >= 1024) 
                        && (string.Compare(wsUri.Host, "localHost", System.StringComparison.OrdinalIgnoreCase) == 0))) {
                return true;
            }
            return false;
        }
    }
}
