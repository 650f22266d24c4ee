using System;
using System.Net;
using CalnoRix.Communication;
namespace CalnoRix.Core.Security
{
    /// <summary>
    /// Event raised when a username/password is required to gain
    /// access through a proxy.
    /// </summary>
    public class ProxyCredentialsEventArgs : EventArgs
    {
        /// <summary>
        /// Carries a proxy authentication request to the client app, which fills in Credentials and
        /// sets Handled.
        /// </summary>
        private NetworkCredential _credentials;
        private bool _handled;
        private string _server;
        private string _uri;
        private Uri _proxyUri;
        private HttpStatusCode _statusCode;
        private ProxySettings _proxySettings;
        private string _authenticationScheme;
        /// <summary>
        /// Credentials starts as an empty object rather than null, so handlers can set its fields
        /// directly.
        /// </summary>
        public ProxyCredentialsEventArgs() { this.Credentials = new NetworkCredential(); }

        /// <summary>
        /// The proxy address is taken from the response URI and the status is usually a proxy
        /// authentication failure; ServerName, Uri and AuthenticationScheme are left for the caller
        /// to set.
        /// </summary>
        public ProxyCredentialsEventArgs(ProxySettings proxySettings, HttpWebResponse webResponse) : this()
        {
            ProxySettings = proxySettings;
            // A null webResponse throws here, after the empty Credentials has already been
            // created.
            Proxy = webResponse.ResponseUri;
            StatusCode = webResponse.StatusCode;
        }

        /// <summary>
        /// A populated credentials object.
        /// </summary>
        public NetworkCredential Credentials
        {
            get { return _credentials; }
            set { _credentials = value; }
        }       
        
        /// <summary>
        /// Indicates whether the client app handled this event.
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
        /// <summary>
        /// The server name requesting authentication
        /// </summary>
        public string ServerName 
        {
            get { return _server; }
            set { _server = value; }
        }
        /// <summary>
        /// The URI being accessed
        /// </summary>
        public string Uri 
        {
            get { return _uri; }
            set { _uri = value; }
        }
        /// <summary>
        /// The proxy being accessed
        /// </summary>
        public Uri Proxy
        {
            get { return _proxyUri; }
            set { _proxyUri = value; }
        }
        /// <summary>
        /// The HTTP Status Code returned
        /// </summary>
        public HttpStatusCode StatusCode 
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }
        /// <summary>
        /// The proxy settings
        /// </summary>
        public ProxySettings ProxySettings
        {
            get { return _proxySettings; }
            set { _proxySettings = value; }
        }
        /// <summary>
        /// The authentication scheme in use by the server.
        /// </summary>
        /// <remarks>
        /// This can be necessary to present the user with the appropriate logon
        /// credentials if you determine they are missing.
        /// </remarks>
        public string AuthenticationScheme
        {
            get { return _authenticationScheme; }
            set { _authenticationScheme = value; }
        }
    }

}
