/*
 * Describes one connection server as a RestObject for Json.NET. Its nested JSON objects for
 * authentication and backup settings bind to the small classes that follow. Each property maps to
 * its snake_case key through JsonProperty. Only ConnectionServerInfo derives from RestObject; the
 * helper classes are plain objects. A missing boolean key falls back to false, and a missing
 * object or string to null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalriVio.Horizon.API.Rest
{
    public class ConnectionServerInfo : RestObject
    {

        [JsonProperty("jwt_info")]
        public JwtInfo JwtInfo { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("server_url")]
        public string ServerUrl { get; set; }
        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
        [JsonProperty("external_url")]
        public string ExternalUrl { get; set; }
        [JsonProperty("external_pcoip_url")]
        public string ExternalPcoipUrl { get; set; }
        [JsonProperty("has_pcoip_gateway_support")]
        public bool HasPcoipGatewaySupport { get; set; }
        [JsonProperty("has_blast_gateway_support")]
        public bool HasBlastGatewaySupport { get; set; }
        [JsonProperty("external_appblast_url")]
        public string ExternalAppblastUrl { get; set; }
        [JsonProperty("local_connection_server")]
        public bool LocalConnectionServer { get; set; }
        [JsonProperty("version")]
        public string Version { get; set; }
        [JsonProperty("fqhn")]
        public string Fqhn { get; set; }
        [JsonProperty("cluster_name")]
        public string ClusterName { get; set; }
        /// <summary>
        /// Held as a string rather than a bool or enum, so its allowed values are whatever the
        /// server sends.
        /// </summary>
        [JsonProperty("smart_card_support")]
        public string SmartCardSupport { get; set; }
        [JsonProperty("rsa_secure_id_info")]
        public RsaSecureIdInfo RsaSecureIdInfo { get; set; }
        [JsonProperty("radius_info")]
        public RadiusInfo RadiusInfo { get; set; }
        [JsonProperty("saml_info")]
        public SamlInfo SamlInfo { get; set; }
        [JsonProperty("unauthenticated_access_info")]
        public UnauthenticatedAccessInfo UnauthenticatedAccessInfo { get; set; }
        [JsonProperty("ldap_backup_info")]
        public LdapBackupInfo LdapBackupInfo { get; set; }
        /// <summary>
        /// This is null, not empty, when the key is absent.
        /// </summary>
        [JsonProperty("router_ssl_thumbprints")]
        public List<string> RouterSslThumbprints { get; set; }
        /// <summary>
        /// Kept as text; no decoding or key parsing happens here.
        /// </summary>
        [JsonProperty("msg_security_public_key")]
        public string MsgSecurityPublicKey { get; set; }
    }

    /// <summary>
    /// Wraps the jwt_info object. Like SamlSupport, its support setting is a string rather than a
    /// flag.
    /// </summary>
    public class JwtInfo
    {

        [JsonProperty("jwt_support")]
        public string JwtSupport { get; set; }
    }

    /// <summary>
    /// Both switches default to false if the server omits them.
    /// </summary>
    public class RsaSecureIdInfo
    {

        [JsonProperty("secure_id_enabled")]
        public bool SecureIdEnabled { get; set; }

        [JsonProperty("name_mapping")]
        public bool NameMapping { get; set; }
    }

    public class RadiusInfo
    {

        [JsonProperty("radius_enabled")]
        public bool RadiusEnabled { get; set; }
    }

    public class SamlInfo
    {

        [JsonProperty("saml_support")]
        public string SamlSupport { get; set; }
    }

    public class UnauthenticatedAccessInfo
    {

        [JsonProperty("enabled")]
        public bool Enabled { get; set; }
    }

    /// <summary>
    /// FrequencyTime stays a string and is not parsed into a time span. MaxNumber defaults to zero
    /// when absent.
    /// </summary>
    public class LdapBackupInfo
    {

        [JsonProperty("frequency_time")]
        public string FrequencyTime { get; set; }

        [JsonProperty("max_number")]
        public int MaxNumber { get; set; }
    }
}
