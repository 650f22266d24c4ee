/*
 * Builds computer sync candidates from external environment machine records. For each machine it
 * resolves a site name and picks a domain adapter by the machine's parent connection type. The
 * adapter yields a fully qualified DNS name, which is split into a machine name (capped at 15
 * characters) and a domain. Machines with no resolvable DNS name are logged as errors and skipped.
 * The result holds the created objects and the distinct lowercased folder paths of the machines
 * that were kept.
 */
using ZalriVio.Common.Enums;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.DNS.Abstractions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.DNS.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class UpdateZalriVioMachinesContent : SynchronizationScriptPartBase<UpdateZalriVioMachinesContent.UpdateZalriVioMachinesContentResult>
    {
        private readonly SecondaryExtensionLogService _logService;

        /// <summary>
        /// Keyed by adapter type; both adapters get the same log service and DNS mappings from the
        /// extension configuration.
        /// </summary>
        private readonly Dictionary<System.Type, IParentConfigAdapter> _supportedParentConfigAdapters;
        private readonly IComplexNameResolver _locationResolver;
        private UpdateZalriVioMachinesContentRequest _request;

        public UpdateZalriVioMachinesContent(UpdateZalriVioMachinesContentRequest request, ISiteMap siteMap)
        {
            _request = request;
            _logService = new SecondaryExtensionLogService(Constants.LogHeaderPart1, Constants.ExtensionHeaders.UpdateZalriVioMachinesContent,
                [() => new (Constants.LogArguments.ExtensionName, request.ExtensionConfig.ExtensionName)]);
            
            // Site names come from the site map and the extension's site mappings; the resolver
            // logs through the same service as this class.
            _locationResolver = new MainSiteResolver(siteMap, request.ExtensionConfig.SiteMappings, _logService);
            _supportedParentConfigAdapters = new()
            {
                { typeof(CitrixConfigAdapter), new CitrixConfigAdapter(_logService , request.ExtensionConfig.DnsMappings) },
                { typeof(VMwareConfigAdapter), new VMwareConfigAdapter(_logService , request.ExtensionConfig.DnsMappings) }
            };
        }

        public class UpdateZalriVioMachinesContentRequest
        {
            public List<MachineDetails> ExternalEnvironmentMachineRecords { get; set; }
            public string OrgName { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class UpdateZalriVioMachinesContentResult
        {
            public List<ZalriVioSyncCandidateObject> ZalriVioComputerObjects { get; set; }
            public List<string> ZalriVioComputerFolderPaths { get; set; }
        }

        public UpdateZalriVioMachinesContentResult GetResult()
        {
            var zalriVioFolderObjectPaths = new List<string>();

            var zalriVioComputerObjects = new List<ZalriVioSyncCandidateObject>();
            foreach (var machineDetails in _request.ExternalEnvironmentMachineRecords)
            {

                // The site is resolved before the domain check, so the resolver still runs for
                // machines that are skipped below.
                var location = _locationResolver.GetResolvedName(machineDetails, _request.ExtensionConfig.SiteId);

                var zalriVioFolderObjectPath = machineDetails.FolderPathMapping.ProjectedFolderPath.ToLower();
                // GetAdapterByPlatform throws for unsupported connection types, which ends the
                // loop and the whole GetResult call.
                var parentConfigAdapter = GetAdapterByPlatform(machineDetails.ParentConnectionType);
                var fullDomain = parentConfigAdapter.Resolve(machineDetails);

                // An empty resolved name means no computer object and no folder path for this
                // machine, only an error log entry.
                if (fullDomain.IsNullOrEmpty())
                {
                    LogNoDomainError(machineDetails);
                    continue;
                }

                // For "web01.corp.local" the name is "web01" and the domain is "corp.local". A
                // name without a dot, or one starting with a dot, gives an empty domain.
                var machineName = TrimToMaxMachineNameLength(fullDomain.Split('.')[0]);
                var domain = fullDomain.IndexOf('.') > 0 ? fullDomain.Substring(fullDomain.IndexOf('.') + 1) : string.Empty;

                var computerObject = CreateZalriVioMachinesObject(machineName,
                    zalriVioFolderObjectPath,
                    domain,
                    fullDomain,
                    location,
                    machineDetails.FolderPathMapping.ProjectedFolderPathOverriden);

                if (computerObject != null)
                    zalriVioComputerObjects.Add(computerObject);
                AddLogAboutObjectCreation(computerObject, machineName);
                zalriVioFolderObjectPaths.Add(zalriVioFolderObjectPath);
            }
            return new UpdateZalriVioMachinesContentResult()
            {
                ZalriVioComputerFolderPaths = zalriVioFolderObjectPaths.Distinct().ToList(),
                ZalriVioComputerObjects = zalriVioComputerObjects
            };
        }

        private ZalriVioSyncCandidateObject CreateZalriVioMachinesObject(string name, string path, string domain, string dnsName, string site, bool pathOverriden)
        {
            // The path is already lowercase, so stripping the lowercased "org\" prefix matches it.
            // The name is lowercased as well.
            path = path.Replace(_request.OrgName.ToLower() + "\\", "");

            return new ZalriVioSyncCandidateObject
            {
                Name = name.ToLower(),
                FolderPath = path,
                Type = Constants.ObjectTypes.ComputerType,
                Description = "Added by Sync Script",
                Site = site,
                Domain = domain,
                DNSName = dnsName,
                FolderPathOverriden = pathOverriden
            };
        }

        /// <summary>
        /// Horizon View, Horizon DaaS and Azure AVD share the VMware adapter. ObviNex uses the
        /// Citrix adapter.
        /// </summary>
        private IParentConfigAdapter GetAdapterByPlatform(ExtensionTypes extensionType)
        {
            // Horizon View, Horizon DaaS and Azure AVD map to the VMware adapter and ObviNex to
            // the Citrix adapter; any other type throws.
            return extensionType switch
            {
                ExtensionTypes.HorizonView 
                    or ExtensionTypes.HorizonDaaS 
                    or ExtensionTypes.AzureAVD => _supportedParentConfigAdapters[typeof(VMwareConfigAdapter)],
                
                ExtensionTypes.ObviNex 
                    => _supportedParentConfigAdapters[typeof(CitrixConfigAdapter)],
                
                _ => throw CreateUnsupportedPlatformException(extensionType)
            };
        }

        /// <summary>
        /// Logs the message as an exception entry and returns the exception for the caller to
        /// throw.
        /// </summary>
        private Exception CreateUnsupportedPlatformException(ExtensionTypes extensionType)
        {
            var message = $"Parent connection '{extensionType}' doesn't support domain resolving.";
            _logService.AddExceptionToLog(message);
            return new Exception(message);
        }

        /// <summary>
        /// Caps names at 15 characters, so a 21-character name keeps its first 15. Null, empty and
        /// shorter names come back unchanged.
        /// </summary>
        private static string TrimToMaxMachineNameLength(string name)
        {
            if (!string.IsNullOrEmpty(name) && name.Length > 15)
                return name.Substring(0, 15);

            return name;
        }

        private void LogNoDomainError(MachineDetails machineDetails)
        {
            var logMessage = $"Domain for machine '{machineDetails.sName}'(original folder path: '{machineDetails.FolderPathMapping.OriginalFolderPath}') can't be recognized." +
                $"The computer will not be created in Public Configuration.";
            _logService.AddErrorToLog(logMessage);
        }

        private void AddLogAboutObjectCreation(ZalriVioSyncCandidateObject candidateObject, string domainName)
        {
            var message = candidateObject is null ?
            $"ZalriVio object for machine '{domainName}' has not been created. Reason: DNS Name is empty." :
            $"ZalriVio object for machine '{domainName}' has been created. Details: {candidateObject.ToString()}";
            _logService.AddLogMessage(message);
        }
    }
}
