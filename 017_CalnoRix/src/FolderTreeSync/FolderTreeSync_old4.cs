/*
 * Turns machine records from an external environment into computer sync candidates, plus a list of
 * distinct folder paths. The processor is built from a request and a site map. Its constructor
 * wires a logger, a site-name resolver and two DNS mapping strategies, all read from the request's
 * extension config. GetResult walks each machine: it resolves the site, lowercases the folder path
 * and picks a DNS mapping by parent connection type. It then splits the DNS name into a short
 * machine name and a domain. The remaining classes are value holders, one of them with a copy
 * method.
 */
using log4net;
using System;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Folders;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.Folders.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;

namespace FolderTreeSync
{
    /// <summary>
    /// Pairs an organisation name with an extension config; it has no behavior of its own.
    /// </summary>
    internal class SyncContext
    {
        private string _orgName;

        private CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config.FolderTreeExtensionConfig _extensionConfig;

        public SyncContext()
        {
        }

        public string OrgName
        {
            get { return _orgName; }
            set { _orgName = value; }
        }

        public CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config.FolderTreeExtensionConfig ExtensionConfig
        {
            get { return _extensionConfig; }
            set { _extensionConfig = value; }
        }
    }

}

namespace FolderTreeSync
{
    /// <summary>
    /// Holds a sequence of machine records and a flag saying all machines were excluded. Nothing
    /// here derives the flag from the sequence, so whoever sets them must keep the two consistent.
    /// </summary>
    internal class MachineFilterResult
    {
        private System.Collections.Generic.IEnumerable<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails> _machineDetailsRecords;

        private bool _allMachinesExcluded;

        public MachineFilterResult()
        {
        }

        public System.Collections.Generic.IEnumerable<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails> MachineDetailsRecords
        {
            get { return _machineDetailsRecords; }
            set { _machineDetailsRecords = value; }
        }

        public bool AllMachinesExcluded
        {
            get { return _allMachinesExcluded; }
            set { _allMachinesExcluded = value; }
        }
    }

}

namespace FolderTreeSync
{
    /// <summary>
    /// One processor serves one request: the request, the resolver and the DNS mappings are fixed
    /// at construction.
    /// </summary>
    internal class FolderTreeSyncProcessor : IResultSource<FolderTreeSyncProcessor.SyncResult>
    {
        private readonly IComponentLogger _logger;

        private readonly System.Collections.Generic.Dictionary<System.Type, DnsMappingBase> _dnsMappings;

        private readonly IMachineNameResolver _machineNameResolver;

        private FolderTreeSyncProcessor.SyncRequest _currentRequest;

        /// <summary>
        /// A null request or a request without ExtensionConfig throws NullReferenceException here.
        /// </summary>
        public FolderTreeSyncProcessor(FolderTreeSyncProcessor.SyncRequest request, CalnoRix.ZalriVio.Client.Interfaces.ISiteMap siteMap)
        {
            // Must run first, because each of the next three lines reads _request.ExtensionConfig
            // through this property.
            _request = request;
            // The delegate reads _request whenever the logger invokes it, not at this point.
            _logger = new CommandLogger(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.Namespace, CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.SyncOperations.ConvertRecordsOperation, new System.Func<System.Collections.Generic.KeyValuePair<string, string>>[] { new System.Func<System.Collections.Generic.KeyValuePair<string, string>>(GetExtensionNameProperty) });
            _machineNameResolver = new SiteMappingResolver(siteMap, _request.ExtensionConfig.SiteMappings, _logger);
            // Holds one instance per mapping type, keyed by its Type; both share the logger and
            // the configured DNS mappings, and GetDnsMapping looks them up.
            _dnsMappings = new System.Collections.Generic.Dictionary<System.Type, DnsMappingBase>() { { typeof(PlainDnsMapping), new PlainDnsMapping(_logger, _request.ExtensionConfig.DnsMappings) }, { typeof(InternalDomainDnsMapping), new InternalDomainDnsMapping(_logger, _request.ExtensionConfig.DnsMappings) } };
        }

        private FolderTreeSyncProcessor.SyncRequest _request
        {
            get { return _currentRequest; }
            set { _currentRequest = value; }
        }

        /// <summary>
        /// Builds the candidate list and the folder path list in a single pass over the request's
        /// machine records.
        /// </summary>
        public FolderTreeSyncProcessor.SyncResult GetResult()
        {
            System.Collections.Generic.List<string> folderPaths = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject> syncCandidates = new System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject>();
            foreach (var machine in _request.ExternalEnvironmentMachineRecords)
            {
                string siteName = _machineNameResolver.ResolveDisplayName(machine, _request.ExtensionConfig.SiteId);
                // Lowercasing lets the Distinct call at the end collapse paths that differ only by
                // case, and matches the lowercased org prefix removed in CreateSyncCandidate.
                string folderPath = machine.FolderPathMapping.ProjectedFolderPath.ToLower();
                // An unsupported connection type throws here, which ends the whole pass with no
                // result.
                string dnsName = GetDnsMapping(machine.ParentConnectionType).GetDnsName(machine);
                // Machines without a DNS name are logged and skipped, so they add neither a
                // candidate nor a folder path.
                if (dnsName.IsNullOrEmpty())
                {
                    LogUnrecognizedDomain(machine);
                    continue;
                }

                // Example: "host01.corp.local" gives machine name "host01" and domain
                // "corp.local". With no dot, the domain is empty. With a leading dot, IndexOf
                // returns 0, so the domain is also empty and the machine name is "".
                string machineName = TruncateMachineName(dnsName.Split('.')[0]);
                string domain = dnsName.IndexOf('.') > 0 ? dnsName.Substring(dnsName.IndexOf(".") + 1) : string.Empty;
                CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject candidate = CreateSyncCandidate(machineName, folderPath, domain, dnsName, siteName, machine.FolderPathMapping.ProjectedFolderPathOverriden);
                if (candidate != null)
                {
                    syncCandidates.Add(candidate);
                }

                LogCandidateCreation(candidate, machineName);
                folderPaths.Add(folderPath);
            }

            // Folder paths are deduplicated while candidates are not. For example, two machines in
            // one folder yield two candidates but one path.
            return new FolderTreeSyncProcessor.SyncResult() { ZalriVioComputerFolderPaths = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct((System.Collections.Generic.IEnumerable<string>)folderPaths)), ZalriVioComputerObjects = syncCandidates };
        }

        /// <summary>
        /// Example: OrgName "Acme" and folderPath "acme\sales\pcs" give FolderPath "sales\pcs".
        /// Replace removes every occurrence of the prefix, not just a leading one, and a null
        /// OrgName throws.
        /// </summary>
        private CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject CreateSyncCandidate(string machineName, string folderPath, string domain, string dnsName, string siteName, bool folderPathOverriden) => new CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject()
            {
                Name = machineName.ToLower(),
                FolderPath = folderPath.Replace(_request.OrgName.ToLower() + "\\", ""),
                Type = CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ObjectTypes.ComputerType,
                Description = "Added by Sync Script",
                Site = siteName,
                Domain = domain,
                DNSName = dnsName,
                FolderPathOverriden = folderPathOverriden
            };

        /// <summary>
        /// XenApp, XenDesktop and PublicClouds map to the plain mapping, and Horizon maps to the
        /// internal-domain mapping. Any other type is logged as an error and then thrown as a plain
        /// Exception.
        /// </summary>
        private DnsMappingBase GetDnsMapping(ZalriVio.Common.Enums.ExtensionTypes connectionType)
        {
            if (connectionType == ZalriVio.Common.Enums.ExtensionTypes.XenApp || connectionType == ZalriVio.Common.Enums.ExtensionTypes.XenDesktop || connectionType == ZalriVio.Common.Enums.ExtensionTypes.PublicClouds)
            {
                return _dnsMappings[typeof(PlainDnsMapping)];
            }

            if (connectionType == ZalriVio.Common.Enums.ExtensionTypes.Horizon)
            {
                return _dnsMappings[typeof(InternalDomainDnsMapping)];
            }
            else
            {
                string message = string.Format("Parent connection '{0}' doesn't support domain resolving.", connectionType);
                _logger.LogError(message);
                throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Keeps at most the first 15 characters; null or empty input comes back unchanged.
        /// Example: a 17-character name "abcdefghijklmnopq" becomes "abcdefghijklmno".
        /// </summary>
        private static string TruncateMachineName(string machineName) => !String.IsNullOrEmpty(machineName) && machineName.Length > 15 ? machineName.Substring(0, 15) : machineName;

        /// <summary>
        /// Logged at trace level for every machine that reaches candidate creation.
        /// </summary>
        private void LogCandidateCreation(CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject candidate, string machineName)
        {
            string message = candidate == null ?$"ZalriVio object for machine '{machineName}' has not been created. Reason: DNS Name is empty."
                :$"ZalriVio object for machine '{machineName}' has been created. Details: {candidate.ToString()}";
            _logger.LogTrace(message);
        }

        /// <summary>
        /// Logged at debug level; the machine is then skipped by the caller.
        /// </summary>
        private void LogUnrecognizedDomain(CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails machine)
        {
            string message = $"Domain for machine '{machine.sName}'(original folder path: '{machine.FolderPathMapping.OriginalFolderPath}') can't be recognized."
                + "The computer will not be created in Public Configuration.";
            _logger.LogDebug(message);
        }

        /// <summary>
        /// Supplies the extension name as a key/value pair that the logger attaches to its
        /// messages.
        /// </summary>
        private System.Collections.Generic.KeyValuePair<string, string> GetExtensionNameProperty() => new System.Collections.Generic.KeyValuePair<string, string>(CalnoRix.ZalriVio.Client.FolderTreeSync.Constants.ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName);

        /// <summary>
        /// Input for one processor run. ExtensionConfig is needed at construction, while the
        /// machine records and OrgName are read only when GetResult runs.
        /// </summary>
        public class SyncRequest
        {
            private System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails> _externalEnvironmentMachineRecords;

            private string _orgName;

            private CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config.FolderTreeExtensionConfig _extensionConfig;

            public SyncRequest()
            {
            }

            public System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.MachineDetails> ExternalEnvironmentMachineRecords
            {
                get { return _externalEnvironmentMachineRecords; }
                set { _externalEnvironmentMachineRecords = value; }
            }

            public string OrgName
            {
                get { return _orgName; }
                set { _orgName = value; }
            }

            public CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config.FolderTreeExtensionConfig ExtensionConfig
            {
                get { return _extensionConfig; }
                set { _extensionConfig = value; }
            }
        }

        /// <summary>
        /// Output of GetResult: one candidate per machine with a DNS name, and the distinct
        /// lowercased folder paths of those machines.
        /// </summary>
        public class SyncResult
        {
            private System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject> _computerObjects;

            private System.Collections.Generic.List<string> _computerFolderPaths;

            public SyncResult()
            {
            }

            public System.Collections.Generic.List<CalnoRix.ZalriVio.Client.FolderTreeSync.Models.ZalriVioSyncCandidateObject> ZalriVioComputerObjects
            {
                get { return _computerObjects; }
                set { _computerObjects = value; }
            }

            public System.Collections.Generic.List<string> ZalriVioComputerFolderPaths
            {
                get { return _computerFolderPaths; }
                set { _computerFolderPaths = value; }
            }
        }
    }

}

namespace CalnoRix.ZalriVio.Client.Folders
{
    /// <summary>
    /// Holds a connection-attempt interval and a failed-attempt count as configuration values.
    /// SynchronizeChanges copies both from another instance.
    /// </summary>
    public class CitrixBlackHoleSettings
    {
        private System.TimeSpan _connectionAttemptsInterval;

        private int _failedConnectionAttemptsNumber;

        public CitrixBlackHoleSettings()
        {
        }

        [CalnoRix.Configuration.ConfigAttribute]
        public System.TimeSpan ConnectionAttemptsInterval
        {
            get { return _connectionAttemptsInterval; }
            set { _connectionAttemptsInterval = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute]
        public int FailedConnectionAttemptsNumber
        {
            get { return _failedConnectionAttemptsNumber; }
            set { _failedConnectionAttemptsNumber = value; }
        }

        public void SynchronizeChanges(CitrixBlackHoleSettings copy)
        {
            ConnectionAttemptsInterval = copy.ConnectionAttemptsInterval;
            FailedConnectionAttemptsNumber = copy.FailedConnectionAttemptsNumber;
        }
    }
}
