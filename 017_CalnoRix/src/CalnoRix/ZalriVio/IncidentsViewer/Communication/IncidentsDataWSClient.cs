namespace CalnoRix.ZalriVio.IncidentsViewer.Communication {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    using CalnoRix.Core.WebServices;
    using CalnoRix.WebServices;
    using CalnoRix.ZalriVio.Client.Incidents;
    using CalnoRix.ZalriVio.Incidents.Contracts;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="IncidentsDataServiceSoap", Namespace="http://services.example/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(BaseIncidentResponse))]
    [SecureHttp(Sid = "client", ExtensionType = typeof(ClientEncryptedSessionSoapExtension))]
    public class IncidentsDataWSClient : StubbornWebClient, IIncidentsData, IRequireOrganizationPermissions {
        private bool useDefaultCredentialsSetExplicitly;
        
        /// <remarks/>
        public IncidentsDataWSClient() {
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
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/DeleteIncidents", RequestNamespace="http://services.example/", ResponseNamespace="http://services.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public DeleteIncidentsResponse DeleteIncidents(DeleteIncidentsRequest request) {
            object[] results = this.Invoke("DeleteIncidents", new object[] {
                        request});
            return ((DeleteIncidentsResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GetIncidentsReversed", RequestNamespace="http://services.example/", ResponseNamespace="http://services.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetAllIncidentsReversedResponse GetIncidentsReversed(GetAllIncidentsReversedRequest request) {
            object[] results = this.Invoke("GetIncidentsReversed", new object[] {
                        request});
            return ((GetAllIncidentsReversedResponse)(results[0]));
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://services.example/GetEventsMessages", RequestNamespace="http://services.example/", ResponseNamespace="http://services.example/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public GetEventsMessagesResponse GetEventsMessages(GetEventsMessagesRequest request) {
            object[] results = this.Invoke("GetEventsMessages", new object[] {
                        request});
            return ((GetEventsMessagesResponse)(results[0]));
        }
    }
}
