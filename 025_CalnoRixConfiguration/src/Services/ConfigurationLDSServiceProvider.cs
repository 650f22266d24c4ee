/*
 * Serves configuration products and instances that are stored in an LDAP directory. The
 * constructor or Init sets the server, port and instance name, and ContainerDN and every LDAP path
 * are built from these. Missing containers and product entries are created the first time they are
 * accessed. Each service call opens the product element, looks up the instance for the request's
 * descriptor and hands the real work to LDSInstance. Most service methods catch any exception and
 * record it on the response instead of throwing. Upgrade queues the publish work on the thread
 * pool, and QueryAsyncProgress reports its progress, while custom type mappings are kept in a
 * static per-product cache.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Linq;
using System.Text;
using CalnoRix.Configuration.Communicaton;
using CalnoRix.Configuration.Exceptions;
using CalnoRix.Configuration.LDS;
using ZalriVio.Configuration.Contracts;
using System.Threading;
using log4net;
using System.Diagnostics;
using System.Reflection;
using CalnoRix.Configuration.Audit;
using CalnoRix.Configuration.Services.Interception;
using System.ServiceModel;
using libSecureStream;
using CalnoRix.Configuration.Services.LDS;

namespace CalnoRix.Configuration.Services
{
    public class ConfigurationLDSServiceProvider : IConfigurationService, ICustomTypeRepository, ILDSProvider
    {
        internal static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Keys are product names compared case-insensitively, and ReadCustomTypes is the only
        /// method that fills this cache. Nothing in this class removes entries. Because the field
        /// is static and keyed only by product, every provider in the process shares one entry per
        /// product, whatever server each provider points at.
        /// </summary>
        static Dictionary<string, CustomTypeRepository> repositoryCache = new Dictionary<string, CustomTypeRepository>(StringComparer.InvariantCultureIgnoreCase);

        #region Configuration

        /// <summary>
        /// Uses "localhost", so the port stays at LDAPPort.Default.
        /// </summary>
        public ConfigurationLDSServiceProvider() : this("localhost")
        {

        }

        /// <summary>
        /// Accepts "host" or "host:port". For example, "srv:50000" gives ServerName "srv" and Port
        /// 50000, and "srv:abc" gives ServerName "srv" with the default port. With ":50000" the
        /// colon is at index 0, so nothing is split and the whole string becomes ServerName. A null
        /// or empty argument is stored as it is.
        /// </summary>
        public ConfigurationLDSServiceProvider(string serverNameOrIP)
        {
            int port = (int)LDAPPort.Default;
            const string LDS_NAME = "cuconfig";
            // Negative values are clamped to zero by the TimeskewTollarance setter, and this value
            // is passed to the sync checks in GetPendingUpdates, ApplyChanges and
            // UpdatePendingUpdatesStatus.
            const int MINUTES_TIMESKEW_TOLLARANCE = 1;
            if (!string.IsNullOrEmpty(serverNameOrIP))
            {
                int index = serverNameOrIP.IndexOf(':');
                if (index > 0)
                {
                    string strPort = serverNameOrIP.Substring(index + 1);
                    serverNameOrIP = serverNameOrIP.Substring(0, index);
                    if (!int.TryParse(strPort, out port))
                    {
                        port = (int)LDAPPort.Default;
                    }
                }
            }

            this.ServerName = serverNameOrIP;
            this.LDSInstanceName = LDS_NAME;
            this.Port = port;
            this.IsStandAlone = true;
            this.TimeskewTollarance = TimeSpan.FromMinutes(MINUTES_TIMESKEW_TOLLARANCE);
            this.ElevationPolicy = new ElevationPolicyProvider();

        }

        /// <summary>
        /// Only ServerName, Port and IsStandAlone are replaced. LDSInstanceName, PartitionSuffix,
        /// the time-skew tolerance and ElevationPolicy keep their constructor values. The port
        /// comes from the settings and is not parsed out of the server name.
        /// </summary>
        public void Init(LDSServiceSettings settings, bool isStandAlone)
        {
            this.ServerName = settings.ServerName;
            this.Port = settings.Port;
            this.IsStandAlone = isStandAlone;
        }

        string _serverName = null;
        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                _serverName = value;
            }
        }

        /// <summary>
        /// With no PartitionSuffix this is "CN=Configurations,CN=cuconfig". With suffix "DC=x" it
        /// becomes "CN=Configurations,CN=cuconfig,DC=x".
        /// </summary>
        public string ContainerDN
        {
            get
            {
                return string.Format("CN=Configurations,CN={0}{1}", LDSInstanceName, GetPartitionSuffix());
            }
        }

        string _LDSInstanceName = null;
        public string LDSInstanceName
        {
            get
            {
                return _LDSInstanceName;
            }
            set
            {
                _LDSInstanceName = value;
            }
        }

        string _PartitionSuffix = null;
        public string PartitionSuffix
        {
            get
            {
                return _PartitionSuffix;
            }
            set
            {
                _PartitionSuffix = value;
            }
        }

        /// <summary>
        /// -1 means "no port in the URL". The constructor always overwrites it, so -1 only appears
        /// if it is assigned later through Port or Init.
        /// </summary>
        int _port = -1;
        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        TimeSpan _TimeskewTollarance;
        public TimeSpan TimeskewTollarance
        {
            get
            {
                return _TimeskewTollarance;
            }
            set
            {
                // Clamps negative spans to zero, so the tolerance is never below zero.
                if (value.TotalMilliseconds < 0)
                {
                    _TimeskewTollarance = TimeSpan.FromMilliseconds(0);
                }
                else
                {
                    _TimeskewTollarance = value;
                }
            }
        }

        public string LDAPConnectionString
        {
            get
            {
                if (Port == -1)
                {
                    return string.Format("LDAP://{0}", ServerName);
                }
                else
                {
                    return string.Format("LDAP://{0}:{1}", ServerName, Port);
                }
            }
        }

        string GetNetworkServiceName()
        {
            if (Port == -1)
            {
                return string.Format("{0}", ServerName);
            }
            else
            {
                return string.Format("{0}:{1}", ServerName, Port);
            }
        }

        /// <summary>
        /// This is the same path that GetContainerDE opens, but reading this property creates
        /// nothing.
        /// </summary>
        public string RootContainterLDAPPath
        {
            get
            {
                return string.Format("{0}/{1}", LDAPConnectionString, ContainerDN);
            }
        }

        bool _isStandAlone = false;
        public bool IsStandAlone
        {
            get
            {
                return _isStandAlone;
            }
            set
            {
                _isStandAlone = value;
            }
        }

        /// <summary>
        /// Backslash-escapes DN special characters so that a product name can be placed inside
        /// "CN=...". It also escapes '/', which would otherwise split an ADSI path. A '#' is
        /// escaped only at the start, and a space only at the start or end. Control characters
        /// become a backslash followed by two hex digits. For example, "a,b" becomes "a\,b" and "
        /// x" becomes "\ x". Null and empty input are returned unchanged.
        /// </summary>
        private static string EscapeRdnValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            StringBuilder sb = new StringBuilder(value.Length);
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == ',' || c == '+' || c == '"' || c == '\\' || c == '<' || c == '>' || c == ';' || c == '=' || c == '/'
                    || (c == '#' && i == 0)
                    || (c == ' ' && (i == 0 || i == value.Length - 1)))
                {
                    sb.Append('\\').Append(c);
                }
                else if (char.IsControl(c))
                {
                    sb.Append('\\').Append(((int)c).ToString("X2"));
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Returns ",suffix" so that the result can be appended directly after the instance RDN, or
        /// an empty string when no suffix is set.
        /// </summary>
        string GetPartitionSuffix()
        {
            if (string.IsNullOrEmpty(PartitionSuffix))
            {
                return string.Empty;
            }
            return string.Format(",{0}", PartitionSuffix);
        }

        /// <summary>
        /// Created once in the constructor and handed to each LDSInstance just before ApplyChanges
        /// writes client changes.
        /// </summary>
        ElevationPolicyProvider _ElevationPolicy;
        public ElevationPolicyProvider ElevationPolicy
        {
            get
            {
                return _ElevationPolicy;
            }
            private set
            {
                _ElevationPolicy = value;
            }
        }

        /// <summary>
        /// Probes the container first and builds the missing chain only when the probe fails. It
        /// then opens a fresh entry for the return value, which the caller owns and must dispose.
        /// </summary>
        public DirectoryEntry GetContainerDE()
        {
            string serviceLdapPath = string.Format("{0}/{1}", LDAPConnectionString, ContainerDN);
            DirectoryEntry dn;
            if (!LDSBaseElement.TryCreateDirectoryEntry(serviceLdapPath, out dn))
            {
                CreateMissingContainer(ContainerDN);
            }
            return LDSBaseElement.CreateDirectoryEntry(serviceLdapPath);
        }

        /// <summary>
        /// Works like GetContainerDE, but for the DeletedOrganizations child of the configurations
        /// container, creating it and any missing ancestors on demand.
        /// </summary>
        public DirectoryEntry GetDeletedOrganizationsDE()
        {
            var DeletedOrganizations = string.Format("CN=DeletedOrganizations,{0}", ContainerDN);
            string serviceLdapPath = string.Format("{0}/{1}", LDAPConnectionString, DeletedOrganizations);
            DirectoryEntry dn;
            if (!LDSBaseElement.TryCreateDirectoryEntry(serviceLdapPath, out dn))
            {
                CreateMissingContainer(DeletedOrganizations);
            }
            return LDSBaseElement.CreateDirectoryEntry(serviceLdapPath);
        }

        /// <summary>
        /// Walks upward through ConfigurationPath.GetParentDN until it finds an existing ancestor,
        /// then creates each missing level on the way back down as a plain "container" object. It
        /// throws when no parent can be derived, meaning the root itself is missing, or when the
        /// parent still cannot be opened after the recursive call.
        /// </summary>
        void CreateMissingContainer(string path)
        {
            log.Debug("Creating container " + path);
            string parentPath = ConfigurationPath.GetParentDN(path);
            if (string.IsNullOrEmpty(parentPath))
            {
                throw new Exception("Could not create container path. Root element is missing.");
            }

            DirectoryEntry dnParent;
            string parentLdapPath = string.Format("{0}/{1}", LDAPConnectionString, parentPath);
            bool isParentExists = LDSBaseElement.TryCreateDirectoryEntry(parentLdapPath, out dnParent);
            if (!isParentExists)
            {
                // The parent is probed again after recursion because the recursive call creates
                // the parent but does not return it.
                CreateMissingContainer(parentPath);
                isParentExists = LDSBaseElement.TryCreateDirectoryEntry(parentLdapPath, out dnParent);
            }
            if (!isParentExists)
            {
                log.FatalFormat("Failed to create parent contrainer. LDAP string: {0}", parentLdapPath);
                throw new Exception("Failed to create container.");
            }
            string currentElementName = ConfigurationPath.GetLastChunk(path);
            using (dnParent)
            {
                DirectoryEntry dnNew = dnParent.Children.Add("CN=" + currentElementName, "container");
                dnNew.CommitChanges();
            }
        }

        /// <summary>
        /// The product key is appended as a further path segment, exactly as given.
        /// </summary>
        DirectoryEntry GetOrganizationDE(string productKey)
        {
            return LDSBaseElement.CreateDirectoryEntry(string.Format("{0}/{1}/{2}", LDAPConnectionString, ContainerDN, productKey));

        }

        public LDSProductElement GetProductElement(ConfigurationVersionDescriptor version)
        {
            return GetProductElement(version.ProductKey);
        }

        /// <summary>
        /// Reading a product also creates it: if the escaped CN is not found, a new entry of class
        /// sx-Configuration-Root is added under the container, which GetContainerDE may itself
        /// create first. The returned element owns the directory entry, so every caller here wraps
        /// it in using.
        /// </summary>
        public LDSProductElement GetProductElement(string product)
        {

            var productPath = string.Format("CN={0},{1}", EscapeRdnValue(product), ContainerDN);
            DirectoryEntry productDE;
            if (!LDSBaseElement.TryCreateDirectoryEntry(string.Format("{0}/{1}", LDAPConnectionString, productPath), out productDE))
            {
                productDE = GetContainerDE().Children.Add("CN=" + EscapeRdnValue(product), "sx-Configuration-Root");
                productDE.CommitChanges();
            }
            return new LDSProductElement(productDE, LDAPConnectionString, this);
        }

        /// <summary>
        /// Does a one-level search so that only direct product children are returned, and loads
        /// only "cn". A non-zero PageSize turns on paged results, so more entries than the server's
        /// per-query limit can come back. If the container is missing it is created, and the list
        /// is empty.
        /// </summary>
        public List<string> GetProductsNames()
        {
            List<string> ret = new List<string>();
            string strFilter = string.Format("(&(objectClass={0}))", "sx-Configuration-Root");
            using (DirectoryEntry oConfigsContainer = GetContainerDE())
            {
                using (DirectorySearcher Ds = new DirectorySearcher(oConfigsContainer, strFilter, new string[] { "cn" }, SearchScope.OneLevel))
                {
                    Ds.PageSize = 1000;
                    using (SearchResultCollection resultCol = Ds.FindAll())
                    {
                        foreach (SearchResult rs in resultCol)
                        {
                            ret.Add(Convert.ToString(rs.Properties["cn"][0]));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Unlike GetProductElement, this does not create a missing product; it returns an empty
        /// list instead.
        /// </summary>
        public List<string> GetInstancesNames(string productID)
        {
            List<string> ret = new List<string>();
            string strFilter = string.Format("(&(objectClass={0}))", "sx-Configuration-Instance");
            string path = string.Format("CN={0},{1}", EscapeRdnValue(productID), ContainerDN); 
            DirectoryEntry oProductContainer;
            if (!LDSBaseElement.TryCreateDirectoryEntry(string.Format("{0}/{1}", LDAPConnectionString, path), out oProductContainer))
            {
                return ret;
            }

            using (oProductContainer)
            {
                using (DirectorySearcher Ds = new DirectorySearcher(oProductContainer, strFilter, new string[] { "cn" }, SearchScope.OneLevel))
                {
                    Ds.PageSize = 1000;
                    using (SearchResultCollection resultCol = Ds.FindAll())
                    {
                        foreach (SearchResult rs in resultCol)
                        {
                            ret.Add(Convert.ToString(rs.Properties["cn"][0]));
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// The product element is disposed before the caller uses the returned instance. The
        /// instance is null when none matches the descriptor, and every caller checks for that.
        /// </summary>
        public LDSInstance GetExistingInstance(ConfigurationVersionDescriptor version)
        {

            using (LDSProductElement productEntry = GetProductElement(version))
            {

                return productEntry.GetInstance(version);
            }
        }

        /// <summary>
        /// A missing instance becomes an InstanceNotFoundException, which is caught and recorded
        /// through OnError, like every other failure here. Compression runs only after the
        /// directory entries are released.
        /// </summary>
        public ConfigurationLatestVersionResponse GetFullInstance(ConfigurationVersionDescriptor version)
        {
            ConfigurationLatestVersionResponse retAns = new ConfigurationLatestVersionResponse();
            try
            {
                using (LDSProductElement productEntry = GetProductElement(version))
                {
                    using (LDSInstance instanceEntry = productEntry.GetInstance(version))
                    {
                        if (instanceEntry == null)
                        {
                            throw new InstanceNotFoundException(version);
                        }
                        retAns.ConfigurationObject = instanceEntry.GetFullInstance();
                    }
                }
                retAns.Compress();
            }
            catch (Exception ex)
            {
                retAns.OnError(ex);
            }
            return retAns;
        }

        /// <summary>
        /// Unlike the response-returning methods, this throws straight to the caller when the
        /// instance is missing.
        /// </summary>
        public void RemoveDeletedElements(ConfigurationVersionDescriptor version, TimeSpan minTimeAsDeleted)
        {
            using (LDSInstance instanceEntry = GetExistingInstance(version))
            {
                if (instanceEntry == null)
                {
                    throw new InvalidOperationException("Could not find a suitable instance for " + version.InstanceName);
                }
                instanceEntry.ClearDeletedSince(minTimeAsDeleted);
            }
        }

        public LDSElementsCollection GetDeletedElements(ConfigurationVersionDescriptor version, TimeSpan minTimeAsDeleted)
        {
            using (LDSInstance instanceEntry = GetExistingInstance(version))
            {
                if (instanceEntry == null)
                {
                    throw new InvalidOperationException("Could not find a suitable instance for " + version.InstanceName);
                }
                return instanceEntry.GetDeletedElements(minTimeAsDeleted);
            }
        }

        /// <summary>
        /// Builds the same response as GetFullInstance, but from the newest version, and logs
        /// timestamps as ticks so that they can be compared with MinSyncTimeStamp in the status
        /// checks.
        /// </summary>
        public ConfigurationLatestVersionResponse GetLatestVersion(ConfigurationRequest version)
        {
            ConfigurationLatestVersionResponse retAns = new ConfigurationLatestVersionResponse();
            log.DebugFormat("Gettings latest version for client version {0} ({1})",
                version.VersionTimestamp.Ticks, version.VersionTimestamp);
            try
            {
                using (LDSProductElement productEntry = GetProductElement(version))
                {
                    using (LDSInstance instanceEntry = productEntry.GetInstance(version))
                    {
                        if (instanceEntry == null)
                        {
                            log.Error("Configuration was not found for the specified instance");
                            throw new InstanceNotFoundException(version);
                        }
                        retAns.ConfigurationObject = instanceEntry.GetLatestVersion();
                        log.DebugFormat("Latest version returned {0} ({1})",
                            retAns.ConfigurationObject.VersionTimestamp.Ticks,
                            retAns.ConfigurationObject.VersionTimestamp);
                    }
                }
                retAns.Compress();
            }
            catch (Exception ex)
            {
                retAns.OnError(ex);
                log.Fatal("Error while gettings latest version", ex);
            }

            return retAns;
        }

        /// <summary>
        /// A null instance is passed on, and UpdatePendingUpdatesStatus turns it into a Publish
        /// follow-up.
        /// </summary>
        public PendingUpdatesStatus GetPendingUpdatesStatus(ConfigurationRequest version)
        {
            PendingUpdatesStatus result = new PendingUpdatesStatus();
            try
            {
                using (LDSInstance instanceEntry = GetExistingInstance(version))
                {
                    UpdatePendingUpdatesStatus(instanceEntry, version, result);
                }
            }
            catch (Exception ex)
            {
                result.OnError(ex);
            }
            return result;
        }

        /// <summary>
        /// Gets the status of pending updates and returns information about the server configuration instance.
        /// </summary>
        /// <param name="version">The client request.</param>
        /// <param name="serverVersion">Information about the server configuration instance (if any).</param>
        /// <returns>Status of pending updates</returns>
        public PendingUpdatesStatus GetPendingUpdatesStatusWithServerVersion(ConfigurationRequest version, out ConfigurationVersionDescriptor serverVersion)
        {
            // Stays null if an exception is caught before a descriptor is built.
            serverVersion = null;
            PendingUpdatesStatus result = new PendingUpdatesStatus();
            try
            {
                using (LDSProductElement ProductContainer = GetProductElement(version))
                {

                    using (LDSInstance instanceEntry = ProductContainer.GetInstance(version))
                    {
                        UpdatePendingUpdatesStatus(instanceEntry, version, result);
                        if (instanceEntry != null)
                        {
                            serverVersion = instanceEntry.GetServerVersionDescriptor();
                            // When the instance has no desired revision of its own, the
                            // product-wide DesiredRevistion is reported as MaxRevision.
                            if (!serverVersion.HasOrgDesiredRevision)
                            {
                                serverVersion.MaxRevision = ProductContainer.DesiredRevistion;
                            }
                        }
                        else
                        {
                            // With no instance, the client still learns the product's desired
                            // revision, alongside the Publish follow-up already set on the result.
                            serverVersion = new ConfigurationVersionDescriptor()
                            {
                                ProductKey = version.ProductKey,
                                MaxRevision = ProductContainer.DesiredRevistion,
                            };
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.OnError(ex);
            }
            return result;
        }

        /// <summary>
        /// Applies the same desired-revision fallback as GetPendingUpdatesStatusWithServerVersion,
        /// but returns null when there is no instance and lets exceptions propagate.
        /// </summary>
        public ConfigurationVersionDescriptor GetServerVersion(ConfigurationVersionDescriptor version)
        {
            using (LDSProductElement ProductContainer = GetProductElement(version))
            {
                using (LDSInstance instanceEntry = ProductContainer.GetInstance(version))
                {
                    if (instanceEntry != null)
                    {
                        var serverVersion = instanceEntry.GetServerVersionDescriptor();
                        if (!serverVersion.HasOrgDesiredRevision)
                        {
                            serverVersion.MaxRevision = ProductContainer.DesiredRevistion;
                        }
                        return serverVersion;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Because GetProductElement creates missing products, this returns a descriptor even for a
        /// product that did not exist before the call.
        /// </summary>
        public ConfigurationVersionDescriptor GetProductVersion(ConfigurationVersionDescriptor version)
        {
            using (var ProductContainer = GetProductElement(version))
            {
                return new ConfigurationVersionDescriptor()
                {
                    ProductKey = ProductContainer.Name,
                    MaxRevision= ProductContainer.DesiredRevistion
                };
            }
        }

        /// <summary>
        /// Does nothing when the instance does not exist. DesiredRevision is overwritten only when
        /// a value is supplied. The same timestamp is used both as InstanceTimeStamp and as the
        /// minimum sync time.
        /// </summary>
        public void UpdateInstanceRevision(ConfigurationVersionDescriptor version, int currentRevision, int? desiredRevision, DateTime timestamp, string dbAlias)
        {
            using (LDSProductElement ProductContainer = GetProductElement(version))
            {
                using (LDSInstance instanceEntry = ProductContainer.GetInstance(version))
                {
                    if (instanceEntry != null)
                    {
                        instanceEntry.CurrentRevision = currentRevision;
                        if (desiredRevision.HasValue)
                        {
                            instanceEntry.DesiredRevision = desiredRevision.Value;
                        }
                        instanceEntry.InstanceTimeStamp = timestamp;
                        instanceEntry.RDSAlias = dbAlias;
                        instanceEntry.SetMinimumSyncTime(timestamp);
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in order and the first one that matches decides the result. A null
        /// instance gives Publish. A structure mismatch gives Publish or throws. An instance that
        /// is not ready gives WaitForLatestVersion. A MinSyncTimeStamp later than the client's
        /// timestamp, or a client already marked Latest, gives LatestVersion. Only after these does
        /// the status switch run. Statuses other than Joined and Offline leave FollowUpMethod at
        /// its default value.
        /// </summary>
        private void UpdatePendingUpdatesStatus(LDSInstance ContainerEntry, ConfigurationRequest request, PendingUpdatesStatus response)
        {
            if (ContainerEntry != null)
            {
                if (!CheckVersionStructure(ContainerEntry, request, response))
                {
                    return;
                }
                // StoreId and Revision are filled before the readiness checks, so every branch
                // after the structure check reports them.
                response.StoreId = ContainerEntry.InstanceGuid.ToString();
                response.Revision = ContainerEntry.CurrentRevision;
                if (!ContainerEntry.IsReady)
                {
                    response.HasFollowUpOperation = true;
                    response.FollowUpMethod = SyncMethod.WaitForLatestVersion;
                    return;

                }
                else if (ContainerEntry.MinSyncTimeStamp > request.VersionTimestamp ||
                            request.Status == ConfigurationVersionStatus.Latest)
                {
                    log.DebugFormat("Status check returned Latest version. Client version {0} ({1}-{2}). Min sync version {3}",
                        request.VersionTimestamp.Ticks,
                        request.Status, request.VersionTimestamp,
                        ContainerEntry.MinSyncTimeStamp);
                    response.HasFollowUpOperation = true;
                    response.FollowUpMethod = SyncMethod.LatestVersion;
                    return;
                }
                switch (request.Status)
                {
                        /*
                        * We might be able to sync. However, we need to check for differences.
                        */
                    case ConfigurationVersionStatus.Joined:
                        // A positive result from GetTimeSkewAsMiliSeconds under the configured
                        // tolerance gives Sync. Otherwise FollowUpMethod is set to None and
                        // HasFollowUpOperation is left unchanged.
                        if (ContainerEntry.GetTimeSkewAsMiliSeconds(request, TimeskewTollarance).TotalMilliseconds > 0)
                        {
                            response.HasFollowUpOperation = true;
                            response.FollowUpMethod = SyncMethod.Sync;
                        }
                        else response.FollowUpMethod = SyncMethod.None;
                        break;

                    /*
                     * Client seems to be offline for a while.
                     */
                    case ConfigurationVersionStatus.Offline:
                        // For the common configuration we want the client to get the whole configuration.
                        // Otherwise we will miss out on potential RDS Alias changes when clients is offline.
                        // To make the whole thing compatible and to keep the offline capability let us send the whole config here.
                        if (ConfigurationBaseObject.IsCommonConfiguration(request.ProductKey, request.InstanceName))
                        {
                            log.Debug("Forcing Sync follow up method for Offline status");
                            response.FollowUpMethod = SyncMethod.LatestVersion;
                            response.HasFollowUpOperation = true;
                        }
                        else
                        {
                            log.Debug("Status check returned Offline sync");
                            response.FollowUpMethod = SyncMethod.OfflineSync;
                            response.HasFollowUpOperation = true;
                        }
                        break;
                }
            }
            else
            {
                response.HasFollowUpOperation = true;
                response.FollowUpMethod = SyncMethod.Publish;
            }
        }

        /// <summary>
        /// Compares the server instance's structural version with the one in the request. For
        /// example, server 3 and client 4 gives Publish and returns false, server 4 and client 3
        /// throws ClientNotUpToDateException, and equal versions return true. Upgrade reuses this
        /// check to decide whether to force an override.
        /// </summary>
        private bool CheckVersionStructure(LDSInstance ContainerEntry, ConfigurationVersionDescriptor request, PendingUpdatesStatus response)
        {
            int expectedStructureVersion = ContainerEntry.StructuralVersion;
            int actualStructureVersion = request.StructureVersion;
            if (expectedStructureVersion == actualStructureVersion)
            {
                return true;
            }
            response.HasFollowUpOperation = true;
            if (expectedStructureVersion < actualStructureVersion)
            {
                response.FollowUpMethod = SyncMethod.Publish;
            }
            else
            {

                throw new ClientNotUpToDateException();
            }
            return false;
        }

        /// <summary>
        /// The structure version is checked and the time skew adjusted on the request itself before
        /// pending changes are read. Compression is applied only for clients that support it and
        /// only above 100 updates: 100 updates are sent as they are, while 101 are compressed. On
        /// error, OnError is called on whichever response object exists at that point.
        /// </summary>
        public ConfigurationUpdate GetPendingUpdates(ConfigurationRequest version)
        {
            ConfigurationUpdate retAns = new ConfigurationUpdate();
            try
            {
                using (LDSInstance instanceEntry = GetExistingInstance(version))
                {
                    if (instanceEntry == null)
                    {
                        throw new InstanceNotFoundException(version);
                    }

                    instanceEntry.EnsureValidStructureVersion(version);
                    if (version.IsNeedDoubleCheck(TimeskewTollarance))
                    {
                        version.ConsiderTimeSkew(TimeskewTollarance);
                    }

                    retAns = instanceEntry.GetPendingChanges(version);

                    if (version.SupportsCompression)
                    {
                        if (retAns.ElementUpdates != null)
                        {
                            if (retAns.ElementUpdates.Count > 100)
                            {
                                log.DebugFormat("Compressing configuation updates. Element count is {0}", retAns.ElementUpdates.Count);
                                retAns.Compress();
                            }
                        }
                    }

                    return retAns;
                }
            }
            catch (Exception ex)
            {
                retAns.OnError(ex);
                log.Fatal("Error while getting available updates.", ex);
                return retAns;
            }
        }

        /// <summary>
        /// Decompresses first so that ElementUpdates can be read. It then removes every update
        /// whose path, lowercased, starts with publicconfiguration\foldertree\computers\. ToList
        /// takes a snapshot because removing items from the list while the Where query is still
        /// enumerating it would throw.
        /// </summary>
        private static void PrepareClientChanges(ConfigurationCheckInRequest updates, int clientAttemptedRevision)
        {
            if (updates.IsDataCompressed)
            {
                log.Info("Decompressing changes of " + updates.InstanceName);
                updates.Decompress();
            }
            if (updates.ElementUpdates != null)
            {
                var deniedUpdates = updates.ElementUpdates.Where(u => u.ElementPath.ToLower().StartsWith(@"publicconfiguration\foldertree\computers\")).ToList();
                foreach (var update in deniedUpdates)
                {
                    log.Warn(string.Format("Denied update of {0} for Org id {1} due to revision {2}", update.ElementPath, updates.InstanceName, clientAttemptedRevision));
                    updates.ElementUpdates.Remove(update);
                }
            }
        }

        /// <summary>
        /// Saves the client changes.
        /// </summary>
        /// <param name="changes">The changes.</param>
        /// <returns></returns>
        public ConfigurationCheckInResponse ApplyChanges(ConfigurationCheckInRequest changes)
        {
            ConfigurationCheckInResponse retAns = null;
            // The audit entry is created before the try block and flushed after it, so both
            // successful and failed check-ins are audited together with the response that is
            // returned.
            var auditEntry = ConfigurationAuditFactory.Current.CreateEntry("ApplyChanges", changes);
            try
            {
                using (LDSInstance instanceEntry = GetExistingInstance(changes))
                {
                    if (instanceEntry != null)
                    {
                        instanceEntry.ElevationPolicy = this.ElevationPolicy;

                        var ent = instanceEntry.GetDirectoryEntry();
                        // The revision is read from the stored instance entry.
                        // PrepareClientChanges runs only when this attribute exists and parses to
                        // a positive number; otherwise the request reaches
                        // instanceEntry.ApplyChanges as it was received.
                        if (ent.Properties.Contains("sx-Configuration-InstanceRevision")
                            && int.TryParse(ent.Properties["sx-Configuration-InstanceRevision"].Value.ToString(), out int clientAttemptedRevision)
                            && clientAttemptedRevision > 0)
                        {
                            PrepareClientChanges(changes, clientAttemptedRevision);
                        }

                        instanceEntry.EnsureValidStructureVersion(changes);
                        if (changes.IsNeedDoubleCheck(TimeskewTollarance))
                        {
                            changes.ConsiderTimeSkew(TimeskewTollarance);
                        }

                        retAns = instanceEntry.ApplyChanges(changes);
                    }
                    else
                    {
                        throw new InstanceNotFoundException(changes);
                    }
                }
            }
            catch (Exception ex)
            {
                retAns = new ConfigurationCheckInResponse();
                retAns.OnError(ex);
            }
            ConfigurationAuditFactory.Current.FlushAudit(auditEntry, retAns);
            return retAns;
        }

        /// <summary>
        /// Decompresses the request first and returns at once if that fails. If the instance
        /// exists, a lower server structure version forces OverrideExisting. Without an override,
        /// the existing latest version is returned with LatestVersion. Otherwise a missing instance
        /// is created, publish tracking is started, and initialization is queued on the thread
        /// pool. The caller gets WaitForLatestVersion and the async info, which it can poll through
        /// QueryAsyncProgress.
        /// </summary>
        public ConfigurationPublishResult Upgrade(ConfigurationPublishRequest request)
        {
            var ret = new ConfigurationPublishResult();
            ConfigurationBaseObject config = null;

            log.Debug("Creating a new configuration instance");
            try
            {
                request.Decompress();
                config = request.ConfigurationObject;
            }
            catch (Exception ex)
            {
                log.Fatal("Failed to decompress configuration request.", ex);
                ret.OnError(ex);
                return ret;
            }
            try
            {
                using (LDSProductElement productEntry = GetProductElement(config))
                {

                    LDSInstance ContainerEntry = productEntry.GetInstance(config);
                    if (ContainerEntry != null)
                    {
                        var status = new PendingUpdatesStatus();
                        // A ClientNotUpToDateException thrown here is caught below and reported
                        // through OnError.
                        if (!CheckVersionStructure(ContainerEntry, config, status))
                        {
                            if (status.FollowUpMethod == SyncMethod.Publish)
                            {
                                request.OverrideExisting = true;
                            }
                        }

                        if (!request.OverrideExisting)
                        {
                            log.Info("User requested to publish confiugration without overriding it. Response will contain existing configuration latest version.");
                            // This branch returns before the Compress call below, so the response
                            // is sent uncompressed.
                            using (ContainerEntry)
                            {
                                ret.ConfigurationObject = ContainerEntry.GetLatestVersion();
                                ret.UsedMethod = SyncMethod.LatestVersion;
                                return ret;
                            }
                        }
                    }

                    if (ContainerEntry == null)
                    {
                        ContainerEntry = productEntry.CreateInstance(config);
                    }

                    using (ContainerEntry)
                    {
                        var asyncInfo = ContainerEntry.CreateNewAsyncInfo();
                        ContainerEntry.StatPublishAnnotation();

                        LDSUpdateContext state = new LDSUpdateContext
                        {
                            Config = config,
                            RequestId = request.GetHashCode(),
                            AsyncProgress = asyncInfo,
                            Checksum = request.CheckSum
                        };

                        // Returns immediately; the initialization finishes on a pool thread after
                        // this method has already built its reply.
                        RunParallelInitialize(state);

                        ret.AsyncActionInfo = asyncInfo;
                        ret.UsedMethod = SyncMethod.WaitForLatestVersion;

                    }
                }
                ret.Compress();
            }
            catch (Exception ex)
            {
                log.Fatal("Failed to create a new configuration instance.", ex);
                ret.OnError(ex);
            }
            return ret;
        }

        /// <summary>
        /// Reports 100 when the instance is ready and PublishProgress while publishing. When no
        /// instance exists, only InstanceName is set. A null request is reported through OnError,
        /// along with the empty AsyncActionInfo already attached.
        /// </summary>
        public QueryAsyncProgressResponse QueryAsyncProgress(ConfigurationRequest request)
        {
            QueryAsyncProgressResponse reply = new QueryAsyncProgressResponse();
            try
            {
                reply.AsyncActionInfo = new AsyncActionInfo();
                if (request == null)
                {
                    throw new Exception("request is null.");
                }

                reply.AsyncActionInfo.InstanceName = request.InstanceName;
                using (LDSInstance ContainerEntry = GetExistingInstance(request))
                {
                    if (ContainerEntry != null)
                    {
                        if (!ContainerEntry.IsReady)
                        {
                            reply.AsyncActionInfo.InstanceName = request.InstanceName;
                            reply.AsyncActionInfo.Progress = ContainerEntry.PublishProgress;
                        }
                        else
                        {
                            reply.AsyncActionInfo.Progress = 100;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                reply.OnError(ex);
            }
            return reply;
        }

        private void RunParallelInitialize(LDSUpdateContext state)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(RunInitializeCallback), state);
        }

        /// <summary>
        /// Runs on a pool thread. It reopens the product and calls CreateInstance again here,
        /// because the entries used in Upgrade were disposed when Upgrade left its using blocks.
        /// The product element is stored on the context before the instance callback runs, so the
        /// instance can reach it.
        /// </summary>
        private void RunInitializeCallback(object state)
        {
            LDSUpdateContext ourState = state as LDSUpdateContext;
            if (ourState == null)
            {
                return;
            }
            InitThreadLogContext(ourState);
            using (LDSProductElement instanseParent = GetProductElement(ourState.Config))
            {
                ourState.oProduct = instanseParent;
                using (LDSInstance instance = instanseParent.CreateInstance(ourState.Config))
                {
                    instance.RunInitializeCallback(ourState);
                }
            }
        }

        /// <summary>
        /// Does the same work as Upgrade synchronously: it creates the instance and imports the
        /// configuration with its checksum on the calling thread.
        /// </summary>
        public void Import(ConfigurationBaseObject config, string checkSum)
        {
            using (LDSProductElement instanseParent = GetProductElement(config))
            {
                LDSInstance instanse = instanseParent.CreateInstance(config);
                using (instanse)
                {
                    instanse.Import(config, instanseParent, checkSum);
                }
            }
        }

        /// <summary>
        /// The log4net ThreadContext values belong to the current pool thread and remain until they
        /// are overwritten. Any failure is ignored so that logging setup cannot stop
        /// initialization.
        /// </summary>
        private void InitThreadLogContext(LDSUpdateContext state)
        {
            try
            {
                ThreadContext.Properties["orgId"] = state.Config.InstanceName;
                ThreadContext.Properties["requestId"] = state.RequestId;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Probes the naming-context root "CN=&lt;instance&gt;&lt;suffix&gt;". It returns true on
        /// success; every failure, including a missing root, surfaces as
        /// ServiceUnavailableException, so it never returns false.
        /// </summary>
        public bool IsFunctional()
        {
            string ldsNamingContextPath = "";
            try
            {
                ldsNamingContextPath = string.Format("{0}/CN={1}{2}", LDAPConnectionString, LDSInstanceName, GetPartitionSuffix());
                DirectoryEntry serviceRoot;
                if (LDSBaseElement.TryCreateDirectoryEntry(ldsNamingContextPath, out serviceRoot))
                {
                    serviceRoot.Dispose();
                }
                else
                {
                    throw new Exception("Root object was not found on " + ldsNamingContextPath);
                }
            }
            catch (Exception ex)
            {
                throw new ServiceUnavailableException("LDS service is not functional", ex);
            }
            return true;
        }

        public ConfigurationUpgradeResponse UpgrateConfigurationVersion(ConfigurationUpgradeRequest request)
        {
            // Only requests with DataCode 91 are accepted.
            if (request.DataCode != 91)
            {
                throw new InvalidOperationException("Invalid use. Missing data");
            }
            ConfigurationPublishRequest preq = new ConfigurationPublishRequest();
            preq.UpdateVersionDescriptor(request);
            preq.CheckSum = request.CheckSum;
            preq.ConfigurationObject = request.ConfigurationObject;
            // With OverrideExisting false, an existing instance is returned as its latest version
            // unless CheckVersionStructure forces an override.
            preq.OverrideExisting = false;
            var resp = this.Upgrade(preq);
            ConfigurationUpgradeResponse ret = new ConfigurationUpgradeResponse();
            ret.FromResponse(resp);
            if (resp.IsSuccess)
            {
                ret.AsyncActionInfo = resp.AsyncActionInfo;
                ret.ConfigurationObject = resp.ConfigurationObject;
                ret.CompressedData = resp.CompressedData;
                ret.UsedMethod = resp.UsedMethod;
            }
            return ret;
        }

        #endregion

        #region ICustomTypeRepository Members
        
        /// <summary>
        /// Checks the cache under the lock and returns a hit at once. On a miss, the directory is
        /// read outside the lock, so concurrent misses for one product may each read it, and the
        /// last writer wins. Each DN in the product's sx-Configuration-NamedTypes points to a
        /// mapping entry with its class names and "Property:Attribute" pairs. Any exception is
        /// swallowed, and whatever was added before it is cached and returned. A missing or empty
        /// NamedTypes attribute makes mappings null, so the loop throws and an empty repository is
        /// cached.
        /// </summary>
        public CustomTypeRepository ReadCustomTypes(string product)
        {
            CustomTypeRepository instanceRepository;
            lock (repositoryCache)
            {
                if (repositoryCache.TryGetValue(product, out instanceRepository))
                {
                    return instanceRepository;
                }
            }
            instanceRepository = new CustomTypeRepository();
            var timer = Stopwatch.StartNew();

            try
            {
                string productPath = string.Format("CN={0},{1}", EscapeRdnValue(product), ContainerDN);
                string[] mappings;
                using (DirectoryEntry readNamedTypes = SecureDirectory.CreateDirectoryEntry(string.Format("{0}/{1}", LDAPConnectionString, productPath)))
                {
                    mappings = ObjectToStringArray(readNamedTypes.InvokeGet("sx-Configuration-NamedTypes"));
                }
                foreach (string item in mappings)
                {
                    // Each stored value is used as a DN under the connection string.
                    using (DirectoryEntry readMapping = SecureDirectory.CreateDirectoryEntry(string.Format("{0}/{1}", LDAPConnectionString, item)))
                    {
                        string className = Convert.ToString(readMapping.InvokeGet("sx-Configuration-LDSClassName"));
                        string typeName = Convert.ToString(readMapping.InvokeGet("sx-Configuration-ObjectClassName"));
                        string[] mapping = ObjectToStringArray(readMapping.InvokeGet("sx-Configuration-PropertyMapping"));
                        {
                            var classMap = new CustomTypeMapping()
                            {
                                LDSClass = className,
                                TypeName = typeName,
                                Attributes = new List<CustomAttributeMapping>(),                                
                            };
                            foreach (var prop in mapping)
                            {
                                var keyValue = prop.Split(':');
                                // A pair such as "Name:cn" maps the property Name to the attribute
                                // cn. Entries with no colon or with more than one colon, such as
                                // "a:b:c", are skipped.
                                if (keyValue.Length == 2)
                                {
                                    classMap.Attributes.Add(new CustomAttributeMapping
                                    {
                                        Property = keyValue[0],
                                        Attribute = keyValue[1]
                                    });
                                }
                            }

                            classMap.IndexAttributes();
                            instanceRepository.Add(classMap);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            timer.Stop();

            lock (repositoryCache)
            {
                repositoryCache[product] = instanceRepository;
            }

            return instanceRepository;
        }

        /// <summary>
        /// A string array is returned unchanged, and an object array is converted item by item with
        /// ToString. Any other value becomes a one-element array, so "x" gives {"x"}. Null or a
        /// value that converts to an empty string gives null, not an empty array.
        /// </summary>
        protected static string[] ObjectToStringArray(object ret)
        {
            if (ret is string[])
            {
                return (string[])ret;
            }
            else if (ret is object[])
            {
                List<string> items = new List<string>();
                foreach (object itm in (object[])ret)
                {
                    items.Add(itm.ToString());
                }
                return items.ToArray();
            }
            string str = Convert.ToString(ret);
            if (string.IsNullOrEmpty(str))
                return null;
            return new string[] { str };

        }

        /// <summary>
        /// Creates the product if it is missing, writes the new desired revision and commits it. It
        /// returns true on success; any exception is logged and the method returns false.
        /// </summary>
        public bool UpgradeDesiredRevision(string productKey, int desiredRevision)
        {
            try
            {
                using (var prod = GetProductElement(productKey))
                {
                    log.Debug(string.Format("product desire:{0}", prod.DesiredRevistion));
                    prod.DesiredRevistion = desiredRevision;
                    prod.CommitChanges();
                    return true;
                }

            }
            catch (Exception ex)
            { 
            log.Error("Error in upgrade desiredRevision",ex);
            }
            return false;
        }

        #endregion

    }
}
