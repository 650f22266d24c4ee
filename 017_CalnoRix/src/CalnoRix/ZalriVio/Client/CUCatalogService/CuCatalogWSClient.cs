namespace CalnoRix.ZalriVio.Client.CUCatalogService
{
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System;
    using System.Xml.Serialization;
    using CalnoRix.ZalriVio.CUCatalog;
    using CalnoRix.ZalriVio.ValvaRex.Contracts;    
    using CalnoRix.Core.WebServices;
    using CalnoRix.WebServices;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="CuCatalogSoap", Namespace="http://calnorix.com/")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CatalogResponse))]
    [SecureHttp(ExtensionType = typeof(ClientEncryptedSessionSoapExtension), Sid = "client")]
    public class CuCatalogWSClient : StubbornWebClient, ValvaRex.IValvaRexService, ITrackSoapMessageSize, IRequireOrganizationPermissions
    {   

        private bool useDefaultCredentialsSetExplicitly;
        /// <remarks/>
        public CuCatalogWSClient()
        {
            base.UseDefaultCredentials = true;
        }

        /// <remarks/>
        public new string Url
        {
        get {
                return base.Url;
            }
        set {
                if (
                    IsLocalFileSystemWebService(base.Url) == true
                    && this.useDefaultCredentialsSetExplicitly == false
                    && IsLocalFileSystemWebService(value) == false) 
                {
                    base.UseDefaultCredentials = false;
                }
                base.Url = value;
            }
        }

        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }
                
            System.Uri wsUri = new System.Uri(url);
            if (wsUri.Port >= 1024 && String.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }


        /// <remarks/>
        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }
            set
            {
                base.UseDefaultCredentials = value;
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        #region Implementation of ITrackSoapMessageSize

        /// <summary>
        /// Gets the last message size in bytes
        /// </summary>
        public int LastOutgoingMessageSize
        {
            get;
            private set;
        }
        #endregion

        /// <summary>
        /// Exposes the base Invoke method
        /// </summary>
        /// <param name="method">The method name</param>
        /// <param name="parameters">Parameters</param>
        /// <returns>The results of the call</returns>
        public object[] InvokeBase(string method, object[] parameters)
        {
            return Invoke(method, parameters);
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetRegions", RequestNamespace="http://calnorix.com/", ResponseNamespace="http://calnorix.com/", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetRegions(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            try
            {
                object[] results = this.Invoke("GetRegions",
                    new object[] {
                        request});
                return ((CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse)(results[0]));
            }
            catch (Exception)
            {
                return null; 
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetTypeMapping", RequestNamespace="http://calnorix.com/", ResponseNamespace="http://calnorix.com/", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetTypeMapping(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            try
            {
                object[] results = this.Invoke("GetTypeMapping",
                    new object[] {
                        request});
                return ((CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse)(results[0]));
            }
            catch (Exception)
            {
                return null;
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetEc2Pricing", RequestNamespace="http://calnorix.com/", ResponseNamespace="http://calnorix.com/", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetEc2Pricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            try
            {
                object[] results = this.Invoke("GetEc2Pricing",
                    new object[] {
                        request});
                return ((CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse)(results[0]));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetStoragePricing", RequestNamespace="http://calnorix.com/", ResponseNamespace="http://calnorix.com/", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetStoragePricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            try
            {
                object[] results = this.Invoke("GetStoragePricing",
                    new object[] {
                        request});
                return ((CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse)(results[0]));
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetSnapshotPricing", RequestNamespace="http://calnorix.com/", ResponseNamespace="http://calnorix.com/", ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped, Use=System.Web.Services.Description.SoapBindingUse.Literal)]
        public CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse GetSnapshotPricing(CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogRequest request)
        {
            try
            {
                object[] results = this.Invoke("GetSnapshotPricing",
                    new object[] {
                        request});
                return ((CalnoRix.ZalriVio.ValvaRex.Contracts.CatalogResponse)(results[0]));
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region ITrackSoapMessageSize implementation
        public void RecordLastOutgoingMessageSize(int size)
        {
            this.LastOutgoingMessageSize = size;
        }
        #endregion
    }
}
