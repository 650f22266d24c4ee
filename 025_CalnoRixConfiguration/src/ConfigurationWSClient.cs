namespace CalnoRix.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using CalnoRix.Configuration.Communicaton;
    using CalnoRix.Core.WebServices;
    using CalnoRix.WebServices;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "ConfigurationSoap", Namespace = "http://calnorix.com/")]
    public class ConfigurationWSClient : StubbornWebClient, IConfigurationService, ITrackSoapMessageSize
    {
        /// <remarks/>
        public ConfigurationWSClient()
        {
        }

        /// <remarks/>
        public ConfigurationWSClient(string url)
        {
            this.Url = url;
        }

        /// <summary>
        /// Gets the last message size in bytes
        /// </summary>
        public int LastOutgoingMessageSize
        {
            get;
            private set;
        }

        public void RecordLastOutgoingMessageSize(int size)
        {
            this.LastOutgoingMessageSize = size;
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/Upgrade", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            return (ConfigurationPublishResult)this.Invoke("Upgrade", new object[] { request })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/GetLatestVersion", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            return (ConfigurationLatestVersionResponse)this.Invoke("GetLatestVersion", new object[] { version })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/GetPendingUpdatesStatus", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            return (PendingUpdatesStatus)this.Invoke("GetPendingUpdatesStatus", new object[] { version })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/GetPendingUpdates", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            return (ConfigurationUpdate)this.Invoke("GetPendingUpdates", new object[] { version })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/ApplyChanges", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            return (ConfigurationCheckInResponse)this.Invoke("ApplyChanges", new object[] { changes })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/QueryAsyncProgress", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest version)
        {
            return (QueryAsyncProgressResponse)this.Invoke("QueryAsyncProgress", new object[] { version })[0];
        }

        /// <remarks/>
        [SoapDocumentMethod("http://calnorix.com/UpgrateConfigurationVersion", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", ParameterStyle = SoapParameterStyle.Wrapped, Use = System.Web.Services.Description.SoapBindingUse.Literal)]
        public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            return (ConfigurationUpgradeResponse)this.Invoke("UpgrateConfigurationVersion", new object[] { request })[0];
        }
    }
}
