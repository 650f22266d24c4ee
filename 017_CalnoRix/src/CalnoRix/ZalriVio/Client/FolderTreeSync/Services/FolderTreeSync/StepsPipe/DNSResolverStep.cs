/*
 * Builds computer sync candidates from a list of machines. For each machine it looks up a site and
 * picks a DNS resolver by the machine's parent connection type. It then resolves the DNS name and
 * splits it into a short name and a domain. Machines whose DNS name comes back empty are logged
 * and skipped. The result also carries the lowercased, deduplicated projected folder paths of the
 * machines that were kept. The constructor reads the request's ExtensionConfig, so the request and
 * its config must be non-null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync.Services.FolderTreeSync.StepsPipe
{
    /// <summary>
    /// Determines the DNS name for each machine
    /// </summary>
    internal class DNSResolverStep : IStep<DNSResolverStep.DNSResolverStepResult>
    {
        private readonly ISdkLogger               _logger;
        /// <summary>
        /// Keyed by resolver type so that GetResolver can return one shared instance per resolver
        /// kind.
        /// </summary>
        private readonly Dictionary<Type, IDnsResolver> _dnsResolvers;
        private readonly ISiteMappingService _siteMappingService;
        private DNSResolverRequest _dnsResolverRequest;

        public DNSResolverStep(DNSResolverRequest request, ISiteMap siteMap)
        {
            // Assigned first because the site mapping service and both resolvers below are built
            // from _request.ExtensionConfig.
            _request = request;
            _logger  = new SdkLogger(LoggingConst.SourceName, StepNames.DnsResolverStep,
                new Func<KeyValuePair<string, string>>[] { GetExtensionNameLogProperty });
            // Must come after the logger is created, since the service receives _logger.
            _siteMappingService = new SiteMappingService(siteMap, _request.ExtensionConfig.SiteMappings, _logger);

            _dnsResolvers = new Dictionary<Type, IDnsResolver>
            {
                {typeof(CommonDnsResolver), new CommonDnsResolver(_logger, _request.ExtensionConfig.DnsMappings)},
                {typeof(AzureDnsResolver), new AzureDnsResolver(_logger, _request.ExtensionConfig.DnsMappings)}
            };
        }

        /// <summary>
        /// Plain wrapper over _dnsResolverRequest with no extra logic.
        /// </summary>
        private DNSResolverRequest _request
        {
            get => _dnsResolverRequest;
            set => _dnsResolverRequest = value;
        }

        public DNSResolverStepResult GetResult()
        {
            var machinesFolderPaths = new List<string>();
            var zalriVioObjects = new List<ZalriVioSyncCandidateObject>();
            
          
            foreach (var machine in _request.ExternalEnvironmentMachineRecords)
            {
                // The site is looked up before resolving, so it is also looked up for machines
                // that are later skipped.
                var zalriVioSiteName = _siteMappingService.GetSiteForMachine(machine, _request.ExtensionConfig.SiteId);

                // GetResolver throws for an unsupported connection type, which ends the whole loop
                // rather than skipping that machine.
                var dnsResolver = GetResolver(machine.ParentConnectionType);
                var dnsName       = dnsResolver.ResolveDnsName(machine);
                if (string.IsNullOrEmpty(dnsName))
                {
                    LogDomainFailedToDetect(machine);
                    continue;
                }


                // "vm01.corp.local" gives subName "vm01" and domain "corp.local". "vm01" with no
                // dot gives an empty domain. A name starting with "." gives an empty subName and
                // an empty domain, because IndexOf returns 0.
                var subName       = dnsName.Split('.')[0];
                var domain        = dnsName.IndexOf('.') > 0 ? dnsName.Substring(dnsName.IndexOf(".") + 1) : string.Empty;

                var zalriVioObject =
                    CreateZalriVioSyncCandidateObject(subName,
                        machine.FolderPathMapping.ProjectedFolderPath.ToLower(),
                        domain,
                        dnsName,
                        zalriVioSiteName,
                        machine.FolderPathMapping.ProjectedFolderPathOverriden);

                if (zalriVioObject != null)
                {
                    zalriVioObjects.Add(zalriVioObject);
                }
                
                LogZalriVioObjectCreated(zalriVioObject, subName);
                // Recorded only for machines with a DNS name, lowercased in the same way as the
                // candidate's path.
                machinesFolderPaths.Add(machine.FolderPathMapping.ProjectedFolderPath.ToLower());
            }

            // Distinct collapses machines that share a folder into one path entry, while the
            // object list keeps one entry per resolved machine.
            return new DNSResolverStepResult
            {
                ZalriVioComputerFolderPaths = machinesFolderPaths.Distinct().ToList(),
                ZalriVioComputerObjects     = zalriVioObjects
            };
        }

        /// <summary>
        /// Lowercases the name and removes every occurrence of the lowercased org name followed by
        /// a backslash from the already-lowercased path. For example, with OrgName "Org1",
        /// "org1\hosts\vm01" becomes "hosts\vm01".
        /// </summary>
        private ZalriVioSyncCandidateObject CreateZalriVioSyncCandidateObject(string name, string path, string domain, string dnsName, string siteName, bool isOverriden)
        {
            return new ZalriVioSyncCandidateObject
            {
                Name               = name.ToLower(),
                FolderPath         = path.Replace(_request.OrgName.ToLower() + @"\", ""),
                Type               = ObjectTypes.ComputerType,
                Description        = "Added by Sync Script",
                Site               = siteName,
                Domain             = domain,
                DNSName            = dnsName,
                FolderPathOverriden = isOverriden
            };
        }

        /// <summary>
        /// Citrix, Horizon and ObviNex share one resolver, and Azure uses its own. Both
        /// resolvers get the same DNS mappings.
        /// </summary>
        private IDnsResolver GetResolver(ExtensionTypes connectionType)
        {
            // Citrix, Horizon and ObviNex map to the common resolver and Azure maps to its own.
            // Any other type logs an error and then throws.
            switch (connectionType)
            {
                case ExtensionTypes.Citrix:
                case ExtensionTypes.VMWareHorizon:
                case ExtensionTypes.ObviNex:
                    return _dnsResolvers[typeof(CommonDnsResolver)];
                case ExtensionTypes.Azure:
                    return _dnsResolvers[typeof(AzureDnsResolver)];
                default:
                    var message = $"Parent connection '{connectionType}' doesn't support domain resolving.";
                    _logger.PublishError(message);
                    throw new Exception(message);
            }
        }
        private void LogZalriVioObjectCreated(ZalriVioSyncCandidateObject zalriVioObject, string subName)
        {
            string msg = zalriVioObject == null
                ? $"ZalriVio object for machine '{subName}' has not been created. Reason: DNS Name is empty."
                : $"ZalriVio object for machine '{subName}' has been created. Details: {zalriVioObject.ToString()}";
            
            _logger.PublishInformation(msg);
        }

        /// <summary>
        /// Warns that the machine will not be created, using its name and original folder path.
        /// </summary>
        private void LogDomainFailedToDetect(MachineDetails machine)
        {
            string message = $"Domain for machine '{machine.sName}'(original folder path: '{machine.FolderPathMapping.OriginalFolderPath}') can't be recognized.The computer will not be created in Public Configuration.";
            _logger.PublishWarning(message);
        }

        /// <summary>
        /// Callback handed to the logger that reads the extension name from the current request.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionNameLogProperty()
        {
            return new KeyValuePair<string, string>(LoggingConst.PropertyKeys.ExtensionName, _request.ExtensionConfig.ExtensionName);
        }

        /// <summary>
        /// Input to the step: the machines to resolve, the org name stripped from folder paths, and
        /// the extension config that supplies site and DNS mappings.
        /// </summary>
        public class DNSResolverRequest
        {
            public List<MachineDetails> ExternalEnvironmentMachineRecords { get; set; }
            public string OrgName { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class DNSResolverStepResult
        {
            public List<ZalriVioSyncCandidateObject> ZalriVioComputerObjects     { get; set; }
            public List<string>                        ZalriVioComputerFolderPaths { get; set; }
        }
    }
}
