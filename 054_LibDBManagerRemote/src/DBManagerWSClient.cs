namespace LibDBManager.Remote {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    using System.Data;
    using System.Collections.ObjectModel;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="DBManagerServiceSoap", Namespace="http://dbmanager.example")]
    public class DBManagerWSClient : System.Web.Services.Protocols.SoapHttpClientProtocol, IRemoteDataBase {
        
        private bool useDefaultCredentialsSetExplicitly;

        /// <remarks/>
        public DBManagerWSClient() {
            this.Url = "http://203.0.113.10:55555/DBManager.WS/DBManagerService.asmx";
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
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/ExecSPNonQuery", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public int ExecSPNonQuery(string connectionString, string sSPName, System.Collections.ObjectModel.Collection<DBParameterDescriptor> ListParams) {
            object[] results = this.Invoke("ExecSPNonQuery", new object[] {
                        connectionString,
                        sSPName,
                        ListParams});
            return ((int)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.WebMethodAttribute(MessageName="ExecSPNonQuery1")]
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/ExecSPNonQueryWithRet", RequestElementName="ExecSPNonQueryWithRet", RequestNamespace="http://dbmanager.example", ResponseElementName="ExecSPNonQueryWithRetResponse", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElementAttribute("ExecSPNonQueryWithRetResult")]
        public string ExecSPNonQuery(string connectionString, string sSPName, System.Collections.ObjectModel.Collection<DBParameterDescriptor> ListParams, DBParameterDescriptor RetParam) {
            object[] results = this.Invoke("ExecSPNonQuery1", new object[] {
                        connectionString,
                        sSPName,
                        ListParams,
                        RetParam});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/ExecSPScalar", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string ExecSPScalar(string connectionString, string sSPName, System.Collections.ObjectModel.Collection<DBParameterDescriptor> ListParams) {
            object[] results = this.Invoke("ExecSPScalar", new object[] {
                        connectionString,
                        sSPName,
                        ListParams});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/GetDataSet", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public System.Data.DataSet GetDataSet(string connectionString, string sSPName, System.Collections.ObjectModel.Collection<DBParameterDescriptor> ListParams, int eCommandType) {
            object[] results = this.Invoke("GetDataSet", new object[] {
                        connectionString,
                        sSPName,
                        ListParams,
                        eCommandType});
            return ((System.Data.DataSet)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/ExecTextCommand", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ExecTextCommand(string connectionString, string sCommandText) {
            this.Invoke("ExecTextCommand", new object[] {
                        connectionString,
                        sCommandText});
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/GetRetValFromSP", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string GetRetValFromSP(string connectionString, string sSPName, System.Collections.ObjectModel.Collection<DBParameterDescriptor> lParams, DBParameterDescriptor oParamToReturn) {
            object[] results = this.Invoke("GetRetValFromSP", new object[] {
                        connectionString,
                        sSPName,
                        lParams,
                        oParamToReturn});
            return ((string)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/IsExists", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool IsExists(string connectionString, string sDBName) {
            object[] results = this.Invoke("IsExists", new object[] {
                        connectionString,
                        sDBName});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/TestConnection", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool TestConnection(string connectionString) {
            object[] results = this.Invoke("TestConnection", new object[] {
                        connectionString});
            return ((bool)(results[0]));
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://dbmanager.example/ExecArrayCommand", RequestNamespace="http://dbmanager.example", ResponseNamespace="http://dbmanager.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ExecArrayCommand(string connectionString, string[] arrCommand) {
            this.Invoke("ExecArrayCommand", new object[] {
                        connectionString,
                        arrCommand});
        }
    }
}
