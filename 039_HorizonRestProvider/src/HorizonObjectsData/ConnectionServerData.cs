/*
 * Holds the shapes that Newtonsoft.Json fills from connection server REST responses. Each public
 * property carries a JsonProperty attribute naming the snake_case key it reads and writes, and
 * stores the value in a private backing field with no checks or conversion. ConnectionServerInfo
 * nests JwtInfo, RsaSecureIdInfo, RadiusInfo, SamlInfo, UnauthenticatedAccessInfo and
 * LdapBackupInfo as sub-objects, while Certificate stands alone. The v3 region forms a second tree
 * rooted at ConnectionServerMonitorInfo, which derives from RestObject and nests
 * CertificateMonitorInfo, Service, CsReplication, Details and SessionProtocolData. No type shares
 * state or needs its members called in any order, and a key missing from the JSON leaves its
 * member at its default value (null, false or 0).
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZalriVio.Horizon.API.Rest;

namespace HorizonRestProvider.HorizonObjectsData
{
    /// <summary>
    /// Connection server information
    /// </summary>
    public class ConnectionServerInfo
    {
        /// <summary>
        /// Backing fields are plain storage. The JSON key comes from each property's attribute, so
        /// renaming a field or property leaves the wire format unchanged, while editing an
        /// attribute string changes which key is read.
        /// </summary>
        private string _id;
        /// <summary>
        /// Nested objects such as this one stay null when the response omits their key or sends
        /// null. Callers must null-check before reading through them, for example before
        /// JwtInfo.JwtSupport.
        /// </summary>
        private JwtInfo _jwtInfo;
        private string _name;
        private string _serverUrl;
        /// <summary>
        /// A missing key leaves a bool at false, so after deserialization "absent" and "false" look
        /// the same. A JSON null sent for a non-nullable bool makes Newtonsoft.Json throw instead
        /// of assigning.
        /// </summary>
        private bool _enabled;
        private string _externalUrl;
        private string _externalPcoipUrl;
        private bool _hasPcoipGatewaySupport;
        private bool _hasBlastGatewaySupport;
        private string _externalAppBlastUrl;
        private bool _localConnectionServer;
        private string _version;
        private string _fqdn;
        private string _clusterName;
        /// <summary>
        /// Kept as a string rather than a bool or enum, so whatever text the server sends passes
        /// through unchecked, and any test against it is a string comparison.
        /// </summary>
        private string _smartCardSupport;
        private RsaSecureIdInfo _rsaSecureIdInfo;
        private RadiusInfo _radiusInfo;
        private SamlInfo _samlInfo;
        private UnauthenticatedAccessInfo _unauthenticatedAccessInfo;
        private LdapBackupInfo _ldapBackupInfo;
        /// <summary>
        /// Null when the key is absent. When present, the list holds one entry per JSON array
        /// element, in array order, with duplicates kept.
        /// </summary>
        private List<string> _routerSslThumbprints;
        private string _msgSecurityPublicKey;
        
        /// <summary>
        /// Because every property has a public getter and setter, serializing this object back
        /// writes the same keys, including nulls for unset reference members under Newtonsoft's
        /// default null handling.
        /// </summary>
        [JsonProperty("id")]
        public string Id
        {
            get => _id;
            set => _id = value;
        }
        
        [JsonProperty("jwt_info")]
        public JwtInfo JwtInfo
        {
            get => _jwtInfo;
            set => _jwtInfo = value;
        }
        
        [JsonProperty("name")]
        public string Name
        {
            get => _name;
            set => _name = value;
        }

        [JsonProperty("server_url")]
        public string ServerUrl
        {
            get => _serverUrl;
            set => _serverUrl = value;
        }
        
        [JsonProperty("enabled")]
        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }
        
        [JsonProperty("external_url")]
        public string ExternalUrl
        {
            get => _externalUrl;
            set => _externalUrl = value;
        }
        
        [JsonProperty("external_pcoip_url")]
        public string ExternalPcoipUrl
        {
            get => _externalPcoipUrl;
            set => _externalPcoipUrl = value;
        }
        
        [JsonProperty("has_pcoip_gateway_support")]
        public bool HasPcoipGatewaySupport
        {
            get => _hasPcoipGatewaySupport;
            set => _hasPcoipGatewaySupport = value;
        }
        
        [JsonProperty("has_blast_gateway_support")]
        public bool HasBlastGatewaySupport
        {
            get => _hasBlastGatewaySupport;
            set => _hasBlastGatewaySupport = value;
        }
        
        [JsonProperty("external_appblast_url")]
        public string ExternalAppblastUrl
        {
            get => _externalAppBlastUrl;
            set => _externalAppBlastUrl = value;
        }

        [JsonProperty("local_connection_server")]
        public bool LocalConnectionServer
        {
            get => _localConnectionServer;
            set => _localConnectionServer = value;
        }
        
        [JsonProperty("version")]
        public string Version
        {
            get => _version;
            set => _version = value;
        }
        
        /// <summary>
        /// Reads the JSON key "fqhn" exactly as spelled and stores it in _fqdn. Changing the
        /// attribute string to match the field or property name would stop this value from being
        /// read.
        /// </summary>
        [JsonProperty("fqhn")]
        public string Fqhn
        {
            get => _fqdn;
            set => _fqdn = value;
        }
        
        [JsonProperty("cluster_name")]
        public string ClusterName
        {
            get => _clusterName;
            set => _clusterName = value;
        }
        
        /// <summary>
        /// Smart card support
        /// </summary>
        [JsonProperty("smart_card_support")]
        public string SmartCardSupport
        {
            get => _smartCardSupport;
            set => _smartCardSupport = value;
        }
        
        [JsonProperty("rsa_secure_id_info")]
        public RsaSecureIdInfo RsaSecureIdInfo
        {
            get => _rsaSecureIdInfo;
            set => _rsaSecureIdInfo = value;
        }
        
        [JsonProperty("radius_info")]
        public RadiusInfo RadiusInfo
        {
            get => _radiusInfo;
            set => _radiusInfo = value;
        }
        
        [JsonProperty("saml_info")]
        public SamlInfo SamlInfo
        {
            get => _samlInfo;
            set => _samlInfo = value;
        }
        
        [JsonProperty("unauthenticated_access_info")]
        public UnauthenticatedAccessInfo UnauthenticatedAccessInfo
        {
            get => _unauthenticatedAccessInfo;
            set => _unauthenticatedAccessInfo = value;
        }
        
        [JsonProperty("ldap_backup_info")]
        public LdapBackupInfo LdapBackupInfo
        {
            get => _ldapBackupInfo;
            set => _ldapBackupInfo = value;
        }
                
        [JsonProperty("router_ssl_thumbprints")]
        public List<string> RouterSslThumbprints
        {
            get => _routerSslThumbprints;
            set => _routerSslThumbprints = value;
        }

        /// <summary>
        /// The key is held as an opaque string; nothing in this class parses, decodes or validates
        /// it.
        /// </summary>
        [JsonProperty("msg_security_public_key")]
        public string MsgSecurityPublicKey
        {
            get => _msgSecurityPublicKey;
            set => _msgSecurityPublicKey = value;
        }
    }

    /// <summary>
    /// JWT Information
    /// </summary>
    public class JwtInfo
    {
        /// <summary>
        /// Like SmartCardSupport, JWT support is kept as raw text from "jwt_support", with no
        /// conversion to a bool or enum.
        /// </summary>
        private string _jwtSupport;
        
        [JsonProperty("jwt_support")]
        public string JwtSupport
        {
            get => _jwtSupport;
            set => _jwtSupport = value;
        }
    }

    /// <summary>
    /// RSA Secure Id Information
    /// </summary>
    public class RsaSecureIdInfo
    {
        /// <summary>
        /// The field _enabled backs SecureIdEnabled, which reads the key "secure_id_enabled".
        /// Because the field name, property name and key all differ, trace data by the attribute
        /// string.
        /// </summary>
        private bool _enabled;
        private bool _nameMapping;

        [JsonProperty("secure_id_enabled")]
        public bool SecureIdEnabled
        {
            get => _enabled;
            set => _enabled = value;
        }
        
        [JsonProperty("name_mapping")]
        public bool NameMapping
        {
            get => _nameMapping;
            set => _nameMapping = value;
        }
    }
        
    /// <summary>
    /// Radius Information
    /// </summary>
    public class RadiusInfo
    {
        private bool _enabled;

        [JsonProperty("radius_enabled")]
        public bool RadiusEnabled
        {
            get => _enabled;
            set => _enabled = value;
        }
    }

    /// <summary>
    /// SAML Information
    /// </summary>
    public class SamlInfo
    {
        /// <summary>
        /// Despite its name, _enabled holds a string from "saml_support", not a bool, so the
        /// server's text is kept as is.
        /// </summary>
        private string _enabled;

        [JsonProperty("saml_support")]
        public string SamlSupport
        {
            get => _enabled;
            set => _enabled = value;
        }
    }

    /// <summary>
    /// UnauthenticatedAccessInfo
    /// </summary>
    public class UnauthenticatedAccessInfo
    {
        private bool _enabled;

        /// <summary>
        /// This "enabled" key sits inside the "unauthenticated_access_info" object, so it never
        /// collides with the top-level "enabled" read by ConnectionServerInfo.Enabled.
        /// </summary>
        [JsonProperty("enabled")]
        public bool Enabled
        {
            get => _enabled;
            set => _enabled = value;
        }

    }

    /// <summary>
    /// LDAP Backup Information
    /// </summary>
    public class LdapBackupInfo
    {

        /// <summary>
        /// FrequencyTime is stored as text and is not parsed into a TimeSpan or number here.
        /// </summary>
        private string _frequencyTime;
        
        /// <summary>
        /// A max_number outside the Int32 range, for example 2147483648, makes Newtonsoft.Json
        /// throw during deserialization rather than wrap around.
        /// </summary>
        private int _maxNumber;

        [JsonProperty("frequency_time")]
        public string FrequencyTime
        {
            get => _frequencyTime;
            set => _frequencyTime = value;
        }
        
        [JsonProperty("max_number")]
        public int MaxNumber
        {
            get => _maxNumber;
            set => _maxNumber = value;
        }
    }

    /// <summary>
    /// Certificate information
    /// </summary>
    public class Certificate
    {
        /// <summary>
        /// Here ValidFrom and ValidUntil are kept as raw strings, whereas CertificateMonitorInfo
        /// holds its validity bounds as long values. Neither class parses or compares them.
        /// </summary>
        private string _subjectName;
        private string _issuerName;
        private string _validFrom;
        private string _validUntil;
        private string _signatureAlgorithm;
        private string _sha1Thumbprint;
        private string _serialNumber;
        private bool _inUse;
        private string _certificateUsage;
        private bool _isValid;
        /// <summary>
        /// IsValid and InvalidReasons are filled independently. Nothing here keeps them consistent,
        /// so a valid certificate may still carry a non-null list, and an invalid one may carry a
        /// null list.
        /// </summary>
        private List<string> _invalidReasons;
        private string _id;
        private bool _deleted;
        private List<string> _dnsSubjectAlternativeNames;
        
        [JsonProperty("subject_name")]
        public string SubjectName
        {
            get => _subjectName;
            set => _subjectName = value;
        }
        
        [JsonProperty("issuer_name")]
        public string IssuerName
        {
            get => _issuerName;
            set => _issuerName = value;
        }
        
        [JsonProperty("valid_from")]
        public string ValidFrom
        {
            get => _validFrom;
            set => _validFrom = value;
        }
        
        [JsonProperty("valid_until")]
        public string ValidUntil
        {
            get => _validUntil;
            set => _validUntil = value;
        }
        
        [JsonProperty("signature_algorithm")]
        public string SignatureAlgorithm
        {
            get => _signatureAlgorithm;
            set => _signatureAlgorithm = value;
        }
        
        [JsonProperty("sha1_thumbprint")]
        public string Sha1Thumbprint
        {
            get => _sha1Thumbprint;
            set => _sha1Thumbprint = value;
        }
        
        [JsonProperty("serial_number")]
        public string SerialNumber
        {
            get => _serialNumber;
            set => _serialNumber = value;
        }
        
        [JsonProperty("in_use")]
        public bool InUse
        {
            get => _inUse;
            set => _inUse = value;
        }
        
        [JsonProperty("certificate_usage")]
        public string CertificateUsage
        {
            get => _certificateUsage;
            set => _certificateUsage = value;
        }
        
        [JsonProperty("is_valid")]
        public bool IsValid
        {
            get => _isValid;
            set => _isValid = value;
        }
        
        [JsonProperty("invalid_reasons")]
        public List<string> InvalidReasons
        {
            get => _invalidReasons;
            set => _invalidReasons = value;
        }
        
        [JsonProperty("id")]
        public string Id
        {
            get => _id;
            set => _id = value;
        }
        
        [JsonProperty("deleted")]
        public bool Deleted
        {
            get => _deleted;
            set => _deleted = value;
        }
        
        /// <summary>
        /// The key is spelled "dnssubject_alternative_names", with no underscore between "dns" and
        /// "subject". It must match the server's key character for character, or the list stays
        /// null.
        /// </summary>
        [JsonProperty("dnssubject_alternative_names")]
        public List<string> DnsSubjectAlternativeNames
        {
            get => _dnsSubjectAlternativeNames;
            set => _dnsSubjectAlternativeNames = value;
        }
    }

    #region v3 endpoints

    /// <summary>
    /// Connection server status information
    /// </summary>
    public class ConnectionServerMonitorInfo : RestObject
    {
        private string _id;
        private string _name;
        private string _status;
        /// <summary>
        /// Counts are int, so a JSON count above Int32.MaxValue makes Newtonsoft.Json throw an
        /// overflow error instead of storing a wrapped value.
        /// </summary>
        private int _connectionCount;
        private int _tunnelConnectionCount;
        private bool _defaultCertificate;
        private CertificateMonitorInfo _certificate;
        private List<Service> _services;
        private List<CsReplication> _csReplications;
        private Details _detailsData;
        private List<SessionProtocolData> _sessionProtocolData;
        /// <summary>
        /// The timestamp is stored exactly as received in a long. No unit conversion or DateTime
        /// mapping happens in this class.
        /// </summary>
        private long _lastUpdatedTimeStamp;
        private int _unrecognizedPcoipRequestsCount;
        private int _unrecognizedTunnelRequestsCount;
        /// <summary>
        /// Backs UnrecognizedXmlApiRequestsCount, which reads the key
        /// "unrecognized_xmlapi_requests_count", even though the field name omits "xmlapi".
        /// </summary>
        private int _unrecognizedRequestsCount;
        
        /// <summary>
        /// The override keyword means RestObject declares Id as virtual, abstract or override. This
        /// property must keep the same type and accessors as the base member, and the attribute
        /// here fixes its key as "id".
        /// </summary>
        [JsonProperty("id")]
        public override string Id
        {
            get => _id;
            set => _id = value;
        }
        
        [JsonProperty("name")]
        public string Name
        {
            get => _name;
            set => _name = value;
        }
        
        [JsonProperty("status")]
        public string Status
        {
            get => _status;
            set => _status = value;
        }
        
        [JsonProperty("connection_count")]
        public int ConnectionCount
        {
            get => _connectionCount;
            set => _connectionCount = value;
        }
        
        [JsonProperty("tunnel_connection_count")]
        public int TunnelConnectionCount
        {
            get => _tunnelConnectionCount;
            set => _tunnelConnectionCount = value;
        }
        
        [JsonProperty("default_certificate")]
        public bool DefaultCertificate
        {
            get => _defaultCertificate;
            set => _defaultCertificate = value;
        }
        
        /// <summary>
        /// The property is named Certificate but its type is CertificateMonitorInfo. Inside this
        /// class the simple name Certificate binds to this property, so using the standalone
        /// Certificate class from here would need qualification.
        /// </summary>
        [JsonProperty("certificate")]
        public CertificateMonitorInfo Certificate
        {
            get => _certificate;
            set => _certificate = value;
        }
        
        [JsonProperty("services")]
        public List<Service> Services
        {
            get => _services;
            set => _services = value;
        }
        
        [JsonProperty("cs_replications")]
        public List<CsReplication> CsReplications
        {
            get => _csReplications;
            set => _csReplications = value;
        }
        
        /// <summary>
        /// The property and its type share the name Details, which C# permits. Member access such
        /// as Details.Version resolves through the property value, so it throws
        /// NullReferenceException when "details" was absent.
        /// </summary>
        [JsonProperty("details")]
        public Details Details
        {
            get => _detailsData;
            set => _detailsData = value;
        }
        
        [JsonProperty("session_protocol_data")]
        public List<SessionProtocolData> SessionProtocolData
        {
            get => _sessionProtocolData;
            set => _sessionProtocolData = value;
        }
        
        [JsonProperty("last_updated_timestamp")]
        public long LastUpdatedTimestamp
        {
            get => _lastUpdatedTimeStamp;
            set => _lastUpdatedTimeStamp = value;
        }
        
        [JsonProperty("unrecognized_pcoip_requests_count")]
        public int UnrecognizedPcoipRequestsCount
        {
            get => _unrecognizedPcoipRequestsCount;
            set => _unrecognizedPcoipRequestsCount = value;
        }
        
        [JsonProperty("unrecognized_tunnel_requests_count")]
        public int UnrecognizedTunnelRequestsCount
        {
            get => _unrecognizedTunnelRequestsCount;
            set => _unrecognizedTunnelRequestsCount = value;
        }
        
        [JsonProperty("unrecognized_xmlapi_requests_count")]
        public int UnrecognizedXmlApiRequestsCount
        {
            get => _unrecognizedRequestsCount;
            set => _unrecognizedRequestsCount = value;
        }
    }

    /// <summary>
    /// Certificate information
    /// </summary>
    public class CertificateMonitorInfo
    {
        /// <summary>
        /// Valid is read from the JSON and is never recomputed from ValidFrom and ValidTo. Nothing
        /// checks that ValidFrom is less than or equal to ValidTo.
        /// </summary>
        private bool _valid;
        private long _validFrom;
        private long _validTo;
        
        [JsonProperty("valid")]
        public bool Valid
        {
            get => _valid;
            set => _valid = value;
        }
        
        [JsonProperty("valid_from")]
        public long ValidFrom
        {
            get => _validFrom;
            set => _validFrom = value;
        }
        
        [JsonProperty("valid_to")]
        public long ValidTo
        {
            get => _validTo;
            set => _validTo = value;
        }
    }

    /// <summary>
    /// One element of the "services" array. Status stays a free-form string, so any health check is
    /// a string comparison by the caller.
    /// </summary>
    public class Service
    {
        private string _serviceName;
        private string _status;
        
        [JsonProperty("service_name")]
        public string ServiceName
        {
            get => _serviceName;
            set => _serviceName = value;
        }
        
        [JsonProperty("status")]
        public string Status
        {
            get => _status;
            set => _status = value;
        }
    }

    /// <summary>
    /// One element of the "cs_replications" array, pairing a peer server name with its replication
    /// status text.
    /// </summary>
    public class CsReplication
    {
        private string _serverName;
        private string _status;
        
        [JsonProperty("server_name")]
        public string ServerName
        {
            get => _serverName;
            set => _serverName = value;
        }
        
        [JsonProperty("status")]
        public string Status
        {
            get => _status;
            set => _status = value;
        }
    }

    /// <summary>
    /// Version and build are both strings, so comparing versions (for example "10" against "9")
    /// orders them as text unless the caller parses them.
    /// </summary>
    public class Details
    {
        private string _version;
        private string _build;
        
        [JsonProperty("version")]
        public string Version
        {
            get => _version;
            set => _version = value;
        }
        
        [JsonProperty("build")]
        public string Build
        {
            get => _build;
            set => _build = value;
        }
    }

    /// <summary>
    /// One element of the "session_protocol_data" array. If the same protocol name appears twice,
    /// both entries are kept separately; nothing here merges or sums their SessionCount values.
    /// </summary>
    public class SessionProtocolData
    {
        private string _sessionProtocol;
        
        private int _sessionCount;
        
        [JsonProperty("session_protocol")]
        public string SessionProtocol
        {
            get => _sessionProtocol;
            set => _sessionProtocol = value;
        }
        
        [JsonProperty("session_count")]
        public int SessionCount
        {
            get => _sessionCount;
            set => _sessionCount = value;
        }
    }

    /// <summary>
    /// Unlike ConnectionServerMonitorInfo, this class does not derive from RestObject, so it has no
    /// Id. Each of its two nested objects is null when its key is missing from the JSON.
    /// </summary>
    public class DisplayProtocolPerformanceInfo
    {
        private BlastPerformanceData _blastPerformanceData;
        
        private PcoipPerformanceData _pcoipPerformanceData;

        [JsonProperty("blast_performance_data")]
        public BlastPerformanceData BlastPerformanceData
        {
            get => _blastPerformanceData;
            set => _blastPerformanceData = value;
        }
        
        [JsonProperty("pcoip_performance_data")]
        public PcoipPerformanceData PcoipPerformanceData
        {
            get => _pcoipPerformanceData;
            set => _pcoipPerformanceData = value;
        }
    }
    #endregion
}
