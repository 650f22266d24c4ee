using System;
using System.Net;
using CalnoRix.Core.Security;

namespace CalnoRix.Core.Services
{
    /// <summary>
    /// The proxy and credentials that the program's web service calls go out with.
    /// </summary>
    public interface IWebServicesController
    {
        global::CalnoRix.Communication.ProxySettings ProxySettings { get; set; }

        ICredentials ServiceCredentials { get; set; }

        string CallerId { get; set; }

        event EventHandler<ProxySettingsChangedEventArgs> OnProxySettingsConfigurationUpdate;

        event EventHandler<ProxyCredentialsEventArgs> OnProxyCredentialNeeded;

        event EventHandler<CertificateErrorEventArgs> OnCertificateError;

        IWebProxy ApplyProxySettings(string destination);

        void SetProxySettings(global::CalnoRix.Communication.ProxySettings settings);

        WebProxy GetProxy(Uri proxyAddress);

        bool IsCertificateError { get; }

        bool ApproveCertificateError();

        bool CheckIfProxyError(WebException exp);

        void EnableInteractiveProxyQuery(bool enable);
    }
}
