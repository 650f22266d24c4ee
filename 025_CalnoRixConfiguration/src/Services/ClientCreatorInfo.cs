/*
 * Holds an address, a token string, a caller id, an organization id and a web proxy, all fixed at
 * construction and exposed through read-only properties.
 */
using System;
using System.Net;

namespace CalnoRix.Configuration.Services
{
    public class ClientCreatorInfo
    {
        private readonly Uri _address;
        private readonly string _jwt;
        private readonly string _callerId;
        private readonly Guid _orgaaniztionId;
        private readonly IWebProxy _webProxy;

        /// <summary>
        /// No argument is checked, so a null address, token, caller id or proxy is stored as given
        /// and only shows up when a consumer reads it.
        /// </summary>
        public ClientCreatorInfo(Uri address, string jwt, string callerId, Guid orgaaniztionId, IWebProxy webProxy)
        {
            _address = address;
            _jwt = jwt;
            _callerId = callerId;
            _orgaaniztionId = orgaaniztionId;
            _webProxy = webProxy;
        }

        public Uri Address
        {
            get { return _address; }
        }

        public string Jwt
        {
            get { return _jwt; }
        }

        public string CallerId
        {
            get { return _callerId; }
        }

        /// <summary>
        /// Returns the value stored in _orgaaniztionId. Guid is a value type, so each caller gets
        /// its own copy.
        /// </summary>
        public Guid OrganizationId
        {
            get { return _orgaaniztionId; }
        }

        public IWebProxy WebProxy
        {
            get { return _webProxy; }
        }
    }
}
