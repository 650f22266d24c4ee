/*
 * Turns external machine records into lowercased machine sync candidates, plus the distinct list
 * of their lowercased projected folder paths. The constructor builds a log wrapper tagged with the
 * extension name, a SiteMapManager over the configured site mappings, and two DNS-resolving
 * helpers keyed by their own type. GetResult then walks every machine record. It resolves the
 * site, picks a helper by the machine's parent connection type to get a DNS name, and splits that
 * name into host and domain to build a candidate. Machines without a DNS name are logged and
 * skipped. An unsupported connection type aborts the whole run with an exception.
 */
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Extensions;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using static  CalnoRix.ZalriVio.Client.FolderTreeSync.IControllerHelper;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.ZalriVioComputersController;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Managers;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class ZalriVioComputersController : IController<ZalriVioComputersController.CResult>
    {
        private readonly FolderTreeSyncLogWrapper _logWrapper;
        /// <summary>
        /// Keyed by helper type so that GetHelper can fetch the instance matching a connection type
        /// without building new helpers per machine.
        /// </summary>
        private readonly Dictionary<Type, IControllerHelper> _helpers;
        private readonly SiteMapManager _siteMapManager;

        private Request _request { get; set; }

        public ZalriVioComputersController(Request request, ISiteMap siteMap)
        {
            // _request must be set before the log wrapper is built, because
            // GetExtensionLogProperty reads _request.ExtensionConfig.
            _request = request;

            _logWrapper = new FolderTreeSyncLogWrapper(Process.FolderTreeSyncExtension, Scenario.ExternalParentConnectorsSync, new Func<KeyValuePair<string, string>>[] { GetExtensionLogProperty });

            _siteMapManager = new SiteMapManager(siteMap, _request.ExtensionConfig.SiteMappings, _logWrapper);

            _helpers = new Dictionary<Type, IControllerHelper>
            {
                { typeof(ComputerFolderPathHelper), new ComputerFolderPathHelper(_logWrapper, _request.ExtensionConfig.DnsMappings) },
                { typeof(ComputerDomainHelper), new ComputerDomainHelper(_logWrapper, _request.ExtensionConfig.DnsMappings) }
            };
        }

        public CResult GetResult()
        {
            var zalriVioComputerFolderPaths = new List<string>();
            var zalriVioComputerObjects = new List<ZalriVioSyncCandidateObject>();

            // Inside this class, Request is the nested type, so this list comes from the nested
            // Request.
            foreach (var machine in _request.ExternalEnvironmentMachineRecords)
            {
                var site = _siteMapManager.GetSite(machine, _request.ExtensionConfig.SiteId);
                // Lowercased so that removing the lowercased OrgName prefix in
                // CreateCandidateObject matches, and so that the ordinal Distinct in the result
                // merges paths differing only in case.
                var fullPath = machine.FolderPathMapping.ProjectedFolderPath.ToLower();
                // GetHelper throws for connection types other than Azure, AWS, GCP and Xenapp,
                // which stops processing of all remaining machines.
                var dnsName = GetHelper(machine.ParentConnectionType).GetValue(machine);

                if (String.IsNullOrEmpty(dnsName))
                {
                    LogMachineWithoutDomain(machine);
                    continue;
                }
                else
                {                    
                    // The host part before the first dot is cut to at most 15 characters. For
                    // example, 'a.b.c' gives name 'a'. A 20-character host keeps only its first 15
                    // characters.
                    var computerName = GetSubstringForCCLimitationOnName(dnsName.Split('.')[0]);
                    // The domain is everything after the first dot. 'a.b.c' gives 'b.c', and a
                    // name with no dot gives an empty domain. A leading dot (IndexOf is 0) also
                    // gives an empty domain.
                    var computerDomain = dnsName.IndexOf('.') > 0 ? dnsName.Substring(dnsName.IndexOf(".") + 1) : string.Empty;

                    var candidate = CreateCandidateObject(computerName, fullPath, computerDomain, dnsName, site, machine.FolderPathMapping.ProjectedFolderPathOverriden);

                    if (candidate != null)
                        zalriVioComputerObjects.Add(candidate);

                    LogCreatedMachine(candidate, computerName);
                    // The folder path is recorded only for machines that produced a DNS name.
                    // Skipped machines contribute no path.
                    zalriVioComputerFolderPaths.Add(fullPath);
                }
            }

            var result = new CResult
            {
                ZalriVioComputerFolderPaths = zalriVioComputerFolderPaths.Distinct().ToList(),
                ZalriVioComputerObjects = zalriVioComputerObjects
            };

            return result;
        }

        /// <summary>
        /// The name is lowercased. Every occurrence of the lowercased OrgName followed by a
        /// backslash is removed from the path. For example, OrgName 'Org' turns 'org\a\b' into
        /// 'a\b'. Description is a fixed text.
        /// </summary>
        private ZalriVioSyncCandidateObject CreateCandidateObject(string name, string folderPath, string domain, string dnsName, string site, bool folderPathOverriden)
        {
            return new ZalriVioSyncCandidateObject
            {
                Name = name.ToLower(),
                FolderPath = folderPath.Replace(_request.OrgName.ToLower() + "\\", ""),
                Type = FolderTreeSyncObjectType.Machine,
                Description = "Added by Sync Script",
                Site = site,
                Domain = domain,
                DNSName = dnsName,
                FolderPathOverriden = folderPathOverriden
            };
        }

        /// <summary>
        /// Azure, AWS and GCP machines resolve through ComputerFolderPathHelper, and Xenapp
        /// machines through ComputerDomainHelper. Any other type is logged as an error and then
        /// thrown.
        /// </summary>
        private IControllerHelper GetHelper(ExtensionTypes type)
        {
            switch (type)
            {
                case ExtensionTypes.Azure:
                case ExtensionTypes.AWS:
                case ExtensionTypes.GCP:
                    return _helpers[typeof(ComputerFolderPathHelper)];
                case ExtensionTypes.Xenapp:
                    return _helpers[typeof(ComputerDomainHelper)];
                default:
                    string message = $"Parent connection '{type}' doesn't support domain resolving.";
                    _logWrapper.Error(message);
                    throw new Exception(message);
            }
        }

        /// <summary>
        /// Returns a 15-char substring of the given char string.
        /// </summary>
        /// <param name="name">The string that will be cut to only the first 15 char</param>
        /// <returns>15-char substring</returns>
        private static string GetSubstringForCCLimitationOnName(string name)
        {
            // Null or empty input is returned unchanged, and strings of 15 characters or fewer
            // pass through as they are.
            return !string.IsNullOrEmpty(name) && name.Length > 15 ? name.Substring(0, 15) : name;
        }

        /// <summary>
        /// A null candidate is logged with the empty DNS name reason; otherwise the candidate's
        /// ToString details are logged.
        /// </summary>
        private void LogCreatedMachine(ZalriVioSyncCandidateObject folder, string machineName)
        {
            _logWrapper.Info(folder == null ?
                $"ZalriVio object for machine '{machineName}' has not been created. Reason: DNS Name is empty."
                : $"ZalriVio object for machine '{machineName}' has been created. Details: {folder.ToString()}");
        }

        private void LogMachineWithoutDomain(MachineDetails md) => _logWrapper.Warning($"Domain for machine '{md.sName}'(original folder path: '{md.FolderPathMapping.OriginalFolderPath}') can't be recognized.The computer will not be created in Public Configuration.");

        /// <summary>
        /// Supplies the extension name as an extra log property for every entry written through
        /// _logWrapper.
        /// </summary>
        private KeyValuePair<string, string> GetExtensionLogProperty()
        {
            return new KeyValuePair<string, string>(Process.LogProperties.ExtensionName, _request.ExtensionConfig.ExtensionName);
        }

        /// <summary>
        /// This nested Request shadows the namespace-level Request inside this controller. It adds
        /// the ExternalEnvironmentMachineRecords that GetResult iterates.
        /// </summary>
        public class Request
        {
            public List<MachineDetails> ExternalEnvironmentMachineRecords { get; set; }

            public string OrgName { get; set; }

            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class CResult
        {
            public List<ZalriVioSyncCandidateObject> ZalriVioComputerObjects { get; set; }

            public List<string> ZalriVioComputerFolderPaths { get; set; }
        }
    }
}
