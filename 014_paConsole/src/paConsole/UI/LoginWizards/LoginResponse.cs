/*
 * Login response hierarchy. The base holds a login id and a certificate thumbprint. One subtype
 * adds the token, user and organization details with an expiry, and the other adds a request id
 * and a certificate-exists flag.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// KnownType lets data-contract serialization accept either subtype where the base type is
    /// declared.
    /// </summary>
    [KnownType(typeof(AdvancedAuthenticationResponse))]
    [KnownType(typeof(ApplicationLoginResponse))]
    public class BaseApplicationLoginResponse : BaseResponse
    {
        [JsonProperty("login_id")]
        public string LoginId { get; set; }
        [JsonProperty("certificate_thumbprint")]
        public string CertificateThumbprint { get; set; }
    }

    public class ApplicationLoginResponse : BaseApplicationLoginResponse
    {
        [JsonProperty("Jwt")]
        public string Jwt { get; set; }
        [JsonProperty("email")]
        public string Email { get; set; }
        [JsonProperty("user_id")]
        public string UserId { get; set; }
        [JsonProperty("org_id")]
        public string OrgId { get; set; }
        [JsonProperty("org_name")]
        public string OrgName { get; set; }
        /// <summary>
        /// Compared against DateTime.UtcNow by CachedLoginDataProvider to decide whether a cached
        /// response can still be returned.
        /// </summary>
        [JsonProperty("ttl")]
        public DateTime Ttl { get; set; }
        /// <summary>
        /// Matched case-insensitively against saml when changing organization, to decide whether
        /// the Jwt is sent.
        /// </summary>
        [JsonProperty("login_method")]
        public string LoginMethod { get; set; }
    }

    public class AdvancedAuthenticationResponse : BaseApplicationLoginResponse
    {
        [JsonProperty("request_id")]
        public string RequestId { get; set; }
        [JsonProperty("is_certificate_exists")]
        public bool IsCertificateExists { get; set; }

    }
}
