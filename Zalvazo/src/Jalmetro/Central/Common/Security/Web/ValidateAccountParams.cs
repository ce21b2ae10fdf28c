namespace Jalmetro.Central.Common.Security.Web {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.832")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="https://secure.store.example/services/")]
    public partial class ValidateAccountParams {
        
        private string affiliateIDField;
        
        private string emailField;
        
        private string passwordField;
        
        private OperatingSystemInfo osInfoField;
        
        /// <remarks/>
        public string affiliateID {
            get {
                return this.affiliateIDField;
            }
            set {
                this.affiliateIDField = value;
            }
        }
        
        /// <remarks/>
        public string email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        /// <remarks/>
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }

        public OperatingSystemInfo osInfo
        {
            get
            {
                return this.osInfoField;
            }
            set
            {
                this.osInfoField = value;
            }
        }
    }
}
