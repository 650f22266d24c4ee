/*
 * Declares the messages exchanged with the user-management service: requests and responses for
 * organization configuration and updates, URL lookup, report publishing, purchase redirects, event
 * searches and user activation. Nearly every type is a property bag whose [DataMember] properties
 * read and write a private field, and many inherit from BaseRequest or BaseResponse.
 * URLInfoCollection is the one type with logic: Load reads type-to-URL pairs from an XML file
 * through SecureStream, Save writes them back, and GetUrlForType picks an entry by its type name.
 * Load returns null for a missing file, so a caller must check the result before calling
 * GetUrlForType on it.
 */
namespace UserManagement.DataContracts
{
    using System;
    using System.Runtime.Serialization;
    using cuAttributes;
    using UserManagement.DataContracts.Organization;
    using libSecureStream;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;
    using System.Collections.ObjectModel;

    /// <summary>
    /// To request to set organization configuration
    /// </summary>
    [DataContract()]
    public class SetOrgConfigRequest : BaseRequest
    {
        /// <summary>
        /// Configuration payload for the organization; it is serialized whatever the values of the
        /// five flags below, which travel as separate members beside it.
        /// </summary>
        private OrgConfigInfo orgConfigInfo;

        /// <summary>
        /// With DataContractSerializer, a flag missing from an incoming message stays false. The
        /// deserialized object is created without running the constructor, so its fields keep their
        /// default values.
        /// </summary>
        private bool setConfigOwner;

        private bool setHasSharedConfig;

        private bool setIsSecuredOrg;

        private bool setMinAppVersion;

        private bool setCloudServicePolicy;

        /// <summary>
        /// Default constructor
        /// </summary>
        public SetOrgConfigRequest() : 
                base()
        {
        }

        [DataMember()]
        public OrgConfigInfo OrgConfigInfo
        {
            get
            {
                return this.orgConfigInfo;
            }
            set
            {
                this.orgConfigInfo = value;
            }
        }

        [DataMember()]
        public bool SetConfigOwner
        {
            get
            {
                return this.setConfigOwner;
            }
            set
            {
                this.setConfigOwner = value;
            }
        }

        [DataMember()]
        public bool SetHasSharedConfig
        {
            get
            {
                return this.setHasSharedConfig;
            }
            set
            {
                this.setHasSharedConfig = value;
            }
        }

        [DataMember()]
        public bool SetIsSecuredOrg
        {
            get
            {
                return this.setIsSecuredOrg;
            }
            set
            {
                this.setIsSecuredOrg = value;
            }
        }

        [DataMember()]
        public bool SetMinAppVersion
        {
            get
            {
                return this.setMinAppVersion;
            }
            set
            {
                this.setMinAppVersion = value;
            }
        }

        [DataMember()]
        public bool SetCloudServicePolicy
        {
            get
            {
                return this.setCloudServicePolicy;
            }
            set
            {
                this.setCloudServicePolicy = value;
            }
        }
    }

    /// <summary>
    /// To set organization config response
    /// </summary>
    [DataContract()]
    public class SetOrgConfigResponse : BaseResponse
    {

        /// <summary>
        /// default consturctor
        /// </summary>
        public SetOrgConfigResponse() : 
                base()
        {
        }
    }

    /// <summary>
    /// This class used to update Organization
    /// </summary>
    [DataContract()]
    public class UpdateOrganizationRequest
    {
        /// <summary>
        /// Unlike most requests in this namespace, this class does not inherit from BaseRequest, so
        /// it carries only the organization data and the requesting user's id.
        /// </summary>
        private OrganizationInfo organizationInfo;

        private string requestingUserId;

        /// <summary>
        /// Default constructor
        /// </summary>
        public UpdateOrganizationRequest()
        {
        }

        [DataMember()]
        public OrganizationInfo OrganizationInfo
        {
            get
            {
                return this.organizationInfo;
            }
            set
            {
                this.organizationInfo = value;
            }
        }

        /// <summary>
        /// The cuAttributes attributes are only metadata on the property. The setter itself stores
        /// any string unchanged, including null or one longer than the 40 given to MaxStringLength.
        /// </summary>
        [DataMember()]
        [LDAPQueryText()]
        [MaxStringLength(40)]
        public string RequestingUserId
        {
            get
            {
                return this.requestingUserId;
            }
            set
            {
                this.requestingUserId = value;
            }
        }
    }

    /// <summary>
    /// This class used to return response of organization update
    /// </summary>
    [DataContract()]
    public class UpdateOrganizationResponse : BaseResponse
    {

        /// <summary>
        /// Defualt constructor
        /// </summary>
        public UpdateOrganizationResponse()
        {
        }
    }

    /// <summary>
    /// Has no base class, so only the application version and IP address are sent, without any
    /// BaseRequest members.
    /// </summary>
    [DataContract()]
    public class RedirectRequest
    {
        private string appVersion;

        private string ipAddress;

        /// <summary>
        /// default constructor
        /// </summary>
        public RedirectRequest()
        {
        }

        [MaxStringLength(40)]
        [DataMember()]
        public string AppVersion
        {
            get
            {
                return this.appVersion;
            }
            set
            {
                this.appVersion = value;
            }
        }

        /// <summary>
        /// The IPAddress attribute is metadata only; the setter keeps the string exactly as given,
        /// without parsing it.
        /// </summary>
        [DataMember()]
        [IPAddress()]
        public string IPAddress
        {
            get
            {
                return this.ipAddress;
            }
            set
            {
                this.ipAddress = value;
            }
        }
    }

    /// <summary>
    /// default response class
    /// </summary>
    [DataContract()]
    public class ResponseGetUrl : BaseResponse
    {
        private string url;

        /// <summary>
        /// default cosnstructor
        /// </summary>
        public ResponseGetUrl() : 
                base()
        {
        }

        /// <summary>
        /// DataMember has no Name, so the wire name is the property name sUrl. Renaming the
        /// property changes the contract that existing clients see.
        /// </summary>
        [DataMember()]
        public string sUrl
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }
    }

    [DataContract()]
    public class URLInfoRequest
    {
        private string urlType;

        /// <summary>
        /// defualt constructor
        /// </summary>
        public URLInfoRequest()
        {

        }

        [DataMember()]
        public string sURLType
        {
            get
            {
                return this.urlType;
            }
            set
            {
                this.urlType = value;
            }
        }
    }


    /// <summary>
    /// Universale object for url
    /// </summary>
    [DataContract()]
    public class URLInfo
    {
        /// <summary>
        /// Each entry is keyed by urlType. GetUrlForType compares it trimmed and lower-cased, so
        /// the stored casing and surrounding spaces do not affect lookup.
        /// </summary>
        private string urlType;

        private string url;

        /// <summary>
        /// default constructor
        /// </summary>
        public URLInfo()
        {
        }

        [DataMember()]
        public string sURLType
        {
            get
            {
                return this.urlType;
            }
            set
            {
                this.urlType = value;
            }
        }

        [DataMember()]
        public string sURL
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
            }
        }
    }

    /// <summary>
    /// Although it is marked [DataContract], Load and Save use XmlSerializer, which writes each
    /// URLInfo's public sURLType and sURL properties. XmlSerializer also needs the public
    /// parameterless constructor below.
    /// </summary>
    [DataContract()]
    public class URLInfoCollection : Collection<URLInfo>
    {
        /// <summary>
        /// default
        /// </summary>
        public URLInfoCollection() 
        {}

        /// <summary>
        /// Returns null, not an empty collection, when sPath is null, empty or names no existing
        /// file. Any exception thrown after that check is wrapped in a new Exception with the
        /// original as InnerException, so callers see one message type for every load failure.
        /// </summary>
        public static URLInfoCollection Load(string sPath)
        {
            URLInfoCollection oColl = null;
            try
            {
                if (string.IsNullOrEmpty(sPath) || !File.Exists(sPath))
                    return null;

                oColl = new URLInfoCollection();
                XmlSerializer xmlSer = new XmlSerializer(typeof(URLInfoCollection));
                StreamReader oSR = SecureStream.GetStreamReader(sPath);
                // DTD processing is prohibited and no resolver is set. A file that contains a
                // DOCTYPE therefore makes XmlReader throw, and that error comes out as the wrapped
                // load error.
                XmlReaderSettings oSettings = new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (XmlReader oXR = XmlReader.Create(oSR, oSettings))
                    oColl = (URLInfoCollection)xmlSer.Deserialize(oXR);
                // XmlReaderSettings leaves CloseInput false by default, so disposing the XmlReader
                // does not close the StreamReader; it is closed here explicitly.
                oSR.Close();
            }
            catch (Exception ex)
            {
                throw new Exception("Error during load URLInfoCollection", ex);
            }
            return oColl;
        }

        /// <summary>
        /// Overwrites sPath, because the writer is opened with append false, and writes the
        /// XmlSerializer form of this collection. Using this.GetType() means a subclass instance is
        /// written as its own type. Every exception is caught and discarded, so Save returns
        /// normally whether or not the file was written.
        /// </summary>
        public void Save(string sPath)
        {
            try
            {
                XmlSerializer xmlSer = new XmlSerializer(this.GetType());
                StreamWriter oSW = SecureStream.GetStreamWriter(sPath, false);
                xmlSer.Serialize(oSW, this);
                oSW.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Walks the entries in order and returns the first whose type equals sWantedURL after both
        /// are trimmed and lower-cased. For example, a stored " Help " matches a request for
        /// "HELP". Entries with an empty type are skipped, and a null or empty sWantedURL matches
        /// nothing.
        /// </summary>
        public URLInfo GetUrlForType(string sWantedURL)
        {
            try
            {
                foreach (URLInfo url in this)
                {
                    if (!string.IsNullOrEmpty(url.sURLType) && !string.IsNullOrEmpty(sWantedURL))
                    {
                        if (url.sURLType.Trim().ToLower() == sWantedURL.Trim().ToLower())
                            return url;
                    }
                }
                // When nothing matches, the method returns a new URLInfo with the requested type
                // and a null sURL instead of null. Callers must test sURL, not the returned
                // object.
                return new URLInfo() { sURLType = sWantedURL, sURL = null };
            }
            catch (Exception)
            {
                // An exception during the walk, such as a null entry in the collection, gives the
                // same not-found result as a missing type.
                return new URLInfo() { sURLType = sWantedURL, sURL = null };
            }
        }
    }

    [DataContract()]
    public class FileContentInfo
    {
        private string fileName;

        /// <summary>
        /// Holds the whole file content in memory as a byte array, and that array is serialized
        /// inline with the message.
        /// </summary>
        private byte[] fileContentBytes;

        /// <summary>
        /// Default constructor
        /// </summary>
        public FileContentInfo()
        {
        }

        [DataMember()]
        public string FileName
        {
            get
            {
                return this.fileName;
            }
            set
            {
                this.fileName = value;
            }
        }

        [DataMember()]
        public byte[] FileContentBytes
        {
            get
            {
                return this.fileContentBytes;
            }
            set
            {
                this.fileContentBytes = value;
            }
        }
    }

    /// <summary>
    /// Collection of FileContentInfo
    /// </summary>
    [CollectionDataContractAttribute()]
    public class FileContentInfoCollection : Collection<FileContentInfo>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public FileContentInfoCollection() { }
    }

    /// <summary>
    /// To request to publish a report
    /// </summary>
    [DataContract()]
    public class PublishReportRequest : BaseRequest
    {
        /// <summary>
        /// ReportType is a plain int; this class checks no range or set of allowed values for it.
        /// </summary>
        private int reportType;

        private string title;

        private string description;

        private string version;

        private string os;

        private string nickname;

        private string passphrase;

        private bool includeErrLog;

        /// <summary>
        /// The constructor does not initialize AttachedFiles, so it is null unless a caller or the
        /// incoming message sets it.
        /// </summary>
        private FileContentInfoCollection attachedFiles;

        private EnvironmentHashInfo environmentHashInfo;

        /// <summary>
        /// Default constructor
        /// </summary>
        public PublishReportRequest() : 
                base()
        {
        }

        [DataMember()]
        public int ReportType
        {
            get
            {
                return this.reportType;
            }
            set
            {
                this.reportType = value;
            }
        }

        [DataMember()]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
            }
        }

        [DataMember()]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        [DataMember()]
        public string Version
        {
            get
            {
                return this.version;
            }
            set
            {
                this.version = value;
            }
        }

        [DataMember()]
        public string OS
        {
            get
            {
                return this.os;
            }
            set
            {
                this.os = value;
            }
        }

        [DataMember()]
        public string Nickname
        {
            get
            {
                return this.nickname;
            }
            set
            {
                this.nickname = value;
            }
        }

        [DataMember()]
        public string Passphrase
        {
            get
            {
                return this.passphrase;
            }
            set
            {
                this.passphrase = value;
            }
        }

        [DataMember()]
        public bool IncludeErrLog
        {
            get
            {
                return this.includeErrLog;
            }
            set
            {
                this.includeErrLog = value;
            }
        }

        [DataMember()]
        public FileContentInfoCollection AttachedFiles
        {
            get
            {
                return this.attachedFiles;
            }
            set
            {
                this.attachedFiles = value;
            }
        }

        /// <summary>
        /// The wire name is oEnvironmentHashInfo, the property name, not the field name
        /// environmentHashInfo. Renaming the property changes the contract.
        /// </summary>
        [DataMember()]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get
            {
                return this.environmentHashInfo;
            }
            set
            {
                this.environmentHashInfo = value;
            }
        }
    }

    /// <summary>
    /// To publish report response
    /// </summary>
    [DataContract()]
    public class PublishReportResponse : BaseResponse
    {
        /// <summary>
        /// default consturctor
        /// </summary>
        public PublishReportResponse() : 
                base()
        {
        }
    }

    /// <summary>
    /// Adds two identifier strings, EnvId and ClassId, to the BaseRequest members. Neither has a
    /// format or length attribute.
    /// </summary>
    [DataContract()]
    public class UserRedirectedToPurchaseRequest : BaseRequest
    {
        private string envId;

        private string classId;

        /// <summary>
        /// Default constructor
        /// </summary>
        public UserRedirectedToPurchaseRequest()
        {
        }

        [DataMember()]
        public string EnvId
        {
            get
            {
                return this.envId;
            }
            set
            {
                this.envId = value;
            }
        }

        [DataMember()]
        public string ClassId
        {
            get
            {
                return this.classId;
            }
            set
            {
                this.classId = value;
            }
        }
    }

    /// <summary>
    /// All five search criteria are plain strings without attributes, so null or empty values reach
    /// the receiver exactly as the client sent them.
    /// </summary>
    [DataContract()]
    public class UserSearchForEventRequest : BaseRequest
    {
        private string eventId;

        private string eventLog;

        private string eventSource;

        private string eventCategory;

        private string searchIn;

        /// <summary>
        /// Default constructor
        /// </summary>
        public UserSearchForEventRequest()
        {
        }

        [DataMember()]
        public string EventId
        {
            get
            {
                return this.eventId;
            }
            set
            {
                this.eventId = value;
            }
        }

        [DataMember()]
        public string EventLog
        {
            get
            {
                return this.eventLog;
            }
            set
            {
                this.eventLog = value;
            }
        }

        [DataMember()]
        public string EventSource
        {
            get
            {
                return this.eventSource;
            }
            set
            {
                this.eventSource = value;
            }
        }

        [DataMember()]
        public string EventCategory
        {
            get
            {
                return this.eventCategory;
            }
            set
            {
                this.eventCategory = value;
            }
        }

        [DataMember()]
        public string SearchIn
        {
            get
            {
                return this.searchIn;
            }
            set
            {
                this.searchIn = value;
            }
        }
    }

    /// <summary>
    /// To request to activate an user
    /// </summary>
    [DataContract()]
    public class ActivateUserRequest : BaseRequest
    {
        /// <summary>
        /// UserToken and Token are separate members, serialized independently; setting one never
        /// fills in the other.
        /// </summary>
        private string userToken;

        private EnvironmentHashInfo environmentHashInfo;

        private string email;

        private bool isOrganizationSelected;

        private string applicationVersion;

        private string machineName;

        private string token;

        /// <summary>
        /// default constructor
        /// </summary>
        public ActivateUserRequest()
        {
        }

        [DataMember()]
        public string UserToken
        {
            get
            {
                return this.userToken;
            }
            set
            {
                this.userToken = value;
            }
        }

        [DataMember()]
        public EnvironmentHashInfo oEnvironmentHashInfo
        {
            get
            {
                return this.environmentHashInfo;
            }
            set
            {
                this.environmentHashInfo = value;
            }
        }

        /// <summary>
        /// The Email attribute is metadata; the setter stores the address unchanged, whatever its
        /// format.
        /// </summary>
        [Email()]
        [DataMember()]
        public string Email
        {
            get
            {
                return this.email;
            }
            set
            {
                this.email = value;
            }
        }

        [DataMember()]
        public bool IsOrganizationSelected
        {
            get
            {
                return this.isOrganizationSelected;
            }
            set
            {
                this.isOrganizationSelected = value;
            }
        }

        /// <summary>
        /// The lower-case property name appVersion is the wire name, while the backing field is
        /// applicationVersion. Renaming the property would stop messages that use the current name
        /// from filling this value.
        /// </summary>
        [DataMember()]
        public string appVersion
        {
            get
            {
                return this.applicationVersion;
            }
            set
            {
                this.applicationVersion = value;
            }
        }

        [DataMember()]
        public string MachineName
        {
            get
            {
                return this.machineName;
            }
            set
            {
                this.machineName = value;
            }
        }

        [DataMember()]
        public string Token
        {
            get
            {
                return this.token;
            }
            set
            {
                this.token = value;
            }
        }

        /// <summary>
        /// Unlike the other members, this is an auto-property rather than one backed by an explicit
        /// field. Its DataMember attribute still makes it part of the contract, and it is null
        /// unless the client sends it.
        /// </summary>
        [DataMember()]
        public ActivationAlternativeEmail AlternativeEmail { get; set; }
    }

    /// <summary>
    /// Response with three strings about the activated user; each stays null unless the sender sets
    /// it, because the constructor assigns nothing.
    /// </summary>
    [DataContract()]
    public class ActivateUserResponse : BaseResponse
    {
        private string userName;

        private string marketoId;

        private string userEmail;

        /// <summary>
        /// default constructor
        /// </summary>
        public ActivateUserResponse()
        {
        }

        [DataMember()]
        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
            }
        }

        [DataMember()]
        public string MarketoId
        {
            get
            {
                return this.marketoId;
            }
            set
            {
                this.marketoId = value;
            }
        }

        [DataMember()]
        public string UserEmail
        {
            get
            {
                return this.userEmail;
            }
            set
            {
                this.userEmail = value;
            }
        }
    }
}
