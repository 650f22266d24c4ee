/*
 * Builds generic container candidates for every folder and ancestor folder named in the request,
 * with the casing of known folder names restored. GetResult first expands each backslash path into
 * all its prefixes and removes duplicates case-insensitively. It then drops the bare lowercased
 * OrgName entry and strips the OrgName prefix. The casing comes from a list assembled by
 * GetInolvedFolders, sorted longest first. That list draws on folder records from the records DB,
 * a fixed set of special root folders, and every segment of the context's folders.
 */
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.ZalriVioFolderController;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync
{
    internal class ZalriVioFolderController : IController<ZalriVioFolderController.CResult>
    {
        private readonly FolderTreeSyncLogWrapper _logWrapper;
        private IRecordsDB _mainSchemaDb;

        private Request _request { get; set; }
        private readonly FolderTreeSyncContext _context;

        public ZalriVioFolderController(Request request, IRecordsDB mainSchemaDb, FolderTreeSyncContext context)
        {
            _logWrapper = new FolderTreeSyncLogWrapper(Process.FolderTreeSyncExtension, Scenario.ExternalParentFoldersSync, new Func<KeyValuePair<string, string>>[] { GetExtensionLogProperty });

            _request = request;
            _mainSchemaDb = mainSchemaDb;
            _context = context;
        }

        public CResult GetResult()
        {
            var relevantFolders = GetInolvedFolders();

            var fixedFolderList = new List<string>();
            // Each folder is expanded into all of its prefixes. For example, 'org\a\b' adds 'org',
            // 'org\a' and 'org\a\b'.
            foreach (var folder in _request.FolderList)
            {
                var segments = folder.Split('\\');
                for (int i = 0; i < segments.Length; i++)
                {
                    // Segments after the first are appended to the last list entry, which is the
                    // prefix just added for this same folder. This is why segment 0 must be added
                    // before the others.
                    var fixedSegment = i == 0 ? segments[i] : $"{fixedFolderList[fixedFolderList.Count - 1]}\\{segments[i].TrimEnd('\\')}";
                    fixedFolderList.Add(fixedSegment);
                }
            }

            var allFolders = fixedFolderList
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            // Removes at most one entry, and only one exactly equal to the lowercased OrgName, so
            // the root itself yields no candidate.
            allFolders.Remove(_request.OrgName.ToLower());

            // convert string path to folder with name and path.
            var zalriVioCandidateFolderObjects = allFolders
                .Select(folder => {
                    var name = folder.Split('\\').Last();
                    var originalName = NameRevert(name, relevantFolders);
                    // Every occurrence of the lowercased OrgName followed by a backslash is
                    // removed. The bare root entry was already dropped above.
                    var path = folder.Replace(_request.OrgName.ToLower() + "\\", "");
                    var originalPath = NameRevert(path, relevantFolders);

                    return new ZalriVioSyncCandidateObject
                    {
                        Name = originalName,
                        FolderPath = originalPath,
                        Type = FolderTreeSyncObjectType.GenericContainer,
                        Domain = null,
                        Description = null,
                        DNSName = null,
                        Site = null
                    };
                }).ToList();

            LogCreatedFolders(zalriVioCandidateFolderObjects);

            var result = new CResult
            {
                ZalriVioFolderObjects = zalriVioCandidateFolderObjects
            };

            return result;
        }

        /// <summary>
        /// Replaces each lowercase spelling of a known folder name with its original spelling,
        /// using case-sensitive Replace. The list is sorted longest first so that longer names win.
        /// With ['MyFolder', 'My'], 'myfolder' becomes 'MyFolder', and the later 'my' no longer
        /// matches. In the opposite order, the result would be 'Myfolder'.
        /// </summary>
        private string NameRevert(string name, List<string> originalFolderList)
        {
            foreach (var originalFoler in originalFolderList)
            {
                name = name.Replace(originalFoler.ToLower(), originalFoler);
            }

            return name;
        }

        private List<string> GetInolvedFolders()
        {
            var rootFolders = GetFolderHierarchy(_request.ExtensionConfig.ExtensionName, _request.ExtensionConfig.OriginalFolderPath);

            // Keeps the sName of folder records lying under the extension's original folder path,
            // or equal to one of the hierarchy paths above it.
            var associatedFolders = _mainSchemaDb
                .Query(new ResourceDescriptor { ResourceName = "Folders", QueryType = RecordsDBQueryType.Records })
                .Cast<paFolderRecord>()
                .Where(f => Utils.RecordBelongsToPath(f.Path, _request.ExtensionConfig.OriginalFolderPath) || rootFolders
                .Any(rootFolder => Utils.RecordPathEqualsToPath(f.Path, rootFolder)))
                .Select(f => f.sName)                
                .ToList();

            // Adds every distinct path segment of the context's folders as a name whose casing can
            // be restored.
            var aws = _context
                .GetFolders(false)
                .SelectMany(x => x.Split('\\'))
                .Distinct();

            // we have to generate those folders
            // because they might not exists in the datasnapshot
            var specialFolders = new List<string>() {
                RootFolders.SystemEUC,
                RootFolders.Inventory,
                AzureFolders.AzureVirtualDesktop
            };

            // Descending length order is what lets NameRevert restore longer names before any
            // shorter names contained in them.
            return associatedFolders.Concat(specialFolders).Concat(aws).OrderByDescending(x=>x.Length).ToList();
        }

        private List<string> GetFolderHierarchy(string extensionName, string path)
        {
            // Expands the parent path into each of its hierarchical paths, split on backslashes,
            // and keeps those IsFolderPathSuitableForCreation accepts.
            return Utils.GetSegmentParentPath(path, extensionName).GetAllHierarchicalPaths('\\')
                .Where(folderPath => IsFolderPathSuitableForCreation(folderPath))
                .ToList();
        }

        private void LogCreatedFolders(List<ZalriVioSyncCandidateObject> zalriVioFolderObjects)
        {
            // Writes one info entry per candidate.
            zalriVioFolderObjects
                .Select(folder => $"Folder '{folder.Name}' is selected to be processed. Details: '{folder.ToString()}'")
                .ForEach(message => _logWrapper.Info(message));
        }

        private KeyValuePair<string, string> GetExtensionLogProperty()
        {
            return new KeyValuePair<string, string>(Process.LogProperties.ExtensionName, _request.ExtensionConfig.ExtensionName);
        }
        
        /// <summary>
        /// Used as the filter in GetFolderHierarchy. A null result from either Utils path lookup is
        /// compared as an empty string.
        /// </summary>
        private bool IsFolderPathSuitableForCreation(string folderPath)
        {
            if (Utils.RecordPathEqualsToPath(folderPath, _request.OrgName)
                && Utils.RecordPathEqualsToPath(folderPath, Utils.GetEucEnvironmentsFolderPath(_request.OrgName) ?? "")
                && Utils.RecordPathEqualsToPath(folderPath, Utils.GetCloudConnectionsFolderPath(_request.OrgName) ?? ""))
                return false;

            return true;
        }

        /// <summary>
        /// This nested Request shadows the namespace-level Request inside this controller. It adds
        /// the FolderList that GetResult expands.
        /// </summary>
        public class Request
        {
            public List<string> FolderList { get; set; }

            public string OrgName { get; set; }

            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class CResult
        {
            public List<ZalriVioSyncCandidateObject> ZalriVioFolderObjects { get; set; }
        }
    }
}
