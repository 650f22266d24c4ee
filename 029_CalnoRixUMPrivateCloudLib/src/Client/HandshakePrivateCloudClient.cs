using System;

using System.Xml.Serialization;
using System.Diagnostics;
using CalnoRix.UMPrivateCloud.Lib.Data;
using CalnoRix.Core.WebServices;
using CalnoRix.UMPrivateCloud.Lib.Interfaces;
using CalnoRix.UMPrivateCloud.Lib.Data.Redirect;

namespace CalnoRix.UMPrivateCloud.Lib.Client
{

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name = "HandshakePrivateCloudServiceSoap", Namespace = "http://calnorix.com/")]
    public class HandshakePrivateCloudClient : StubbornWebClient, IHandshakePrivateCloudService
    {
        private bool useDefaultCredentialsSetExplicitly;

        public HandshakePrivateCloudClient()
        {
        }

        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                if (IsLocalFileSystemWebService(base.Url) && !useDefaultCredentialsSetExplicitly)
                {
                    if (!IsLocalFileSystemWebService(value))
                    {
                        this.UseDefaultCredentials = false;
                    }
                }
                base.Url = value;
            }
        }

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

        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }
            System.Uri wsUri = new System.Uri(url);
            if (wsUri.Port >= 1024)
            {
                if (string.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://calnorix.com/GetWcfURL", RequestNamespace = "http://calnorix.com/", ResponseNamespace = "http://calnorix.com/", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.UMPrivateCloud.Lib.Data.Redirect.PrivateRedirectResponse GetWcfURL(CalnoRix.UMPrivateCloud.Lib.Data.Redirect.PrivateRedirectRequest request)
        {
            object[] results = this.Invoke("GetWcfURL", new object[] {
                        request});
            return ((CalnoRix.UMPrivateCloud.Lib.Data.Redirect.PrivateRedirectResponse)(results[0]));
        }
    }
}
