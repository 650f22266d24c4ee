/*
 * Turns a list of backslash-separated folder paths into folder sync candidates whose names and
 * paths carry their original casing. GetResult expands each path into all of its prefix paths,
 * drops duplicates and the org root, strips the org prefix, and restores casing by replacing
 * lowercase occurrences of known names. Those known names come from GetCombinedSegments, which
 * gathers folder record names under the extension's configured folder, three fixed service names
 * and the names in the string list provider. A logger created in the constructor tags its output
 * with the extension name from the request.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.FolderTreeSync;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Extensions;

namespace FolderTreeSync
{
    internal class FolderSyncProcessor : IResultSource<FolderSyncProcessor.SyncResult>
    {
        private readonly IComponentLogger _zalriVioFolderTreeProvider;
        private IRecordsDB _mainSchemaDb;
        private readonly IStringListProvider _cuTree;
        private SyncRequest _request;
        public FolderSyncProcessor(SyncRequest input, IRecordsDB mainSchemaDb, IStringListProvider cuTree)
        {
            // The tag delegate reads _request only when it is invoked, so any call to it after
            // construction sees the request assigned below.
            _zalriVioFolderTreeProvider = new CommandLogger(ExtensionInfo.Namespace, SyncOperations.ConvertRecordsAltOperation, new Func<KeyValuePair<string, string>>[]
            {
                ImportIntegratedFoldersTags
            });
            _request = input;
            _mainSchemaDb = mainSchemaDb;
            _cuTree = cuTree;
        }

        public SyncResult GetResult()
        {
            var combinedSegments = GetCombinedSegments();
            var hierarchicalPaths = new List<string>();
            foreach (var folderPath in _request.FolderList)
            {
                var pathChunks = folderPath.Split('\\');
                for (int i = 0; i < pathChunks.Length; i++)
                {
                    // Each step appends the next chunk to the prefix added on the previous
                    // iteration, so "org\a\b" yields "org", "org\a" and "org\a\b".
                    var hierarchicalPath = i == 0 ? pathChunks[i] : hierarchicalPaths[hierarchicalPaths.Count - 1] + "\\" + pathChunks[i].TrimEnd('\\');
                    hierarchicalPaths.Add(hierarchicalPath);
                }
            }
            // The case-insensitive dedupe keeps the first spelling seen, while the org removal
            // matches only an entry exactly equal to the lowercased org name.
            var distinctPaths = hierarchicalPaths.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            distinctPaths.Remove(_request.OrgName.ToLower());
            var zalriVioCandidatesList = distinctPaths.Select(pathString =>
            {
                var zalriVioFolderName = pathString.Split('\\').Last();
                string normalizedName = GetMatchingSegmentPath(zalriVioFolderName, combinedSegments);
                // Removes every occurrence of the lowercased org name followed by a backslash,
                // leaving the path relative to the org.
                var normalizedPath = pathString.Replace(_request.OrgName.ToLower() + "\\", "");
                var path = GetMatchingSegmentPath(normalizedPath, combinedSegments);
                return new ZalriVioSyncCandidateObject
                {
                    Name = normalizedName,
                    FolderPath = path,
                    Type = ObjectTypes.FolderType,
                    Domain = null,
                    Description = null,
                    DNSName = null,
                    Site = null
                };
            }).ToList();

            zalriVioCandidatesList.ForEach(candidate =>
            {
                _zalriVioFolderTreeProvider.LogTrace($"Folder '{candidate.Name}' is selected to be processed. Details: '{candidate.ToString()}'");
            });
            return new SyncResult() { ZalriVioFolderObjects = zalriVioCandidatesList };
        }
        public class SyncRequest
        {
            public List<string> FolderList { get; set; }
            public string OrgName { get; set; }
            public FolderTreeExtensionConfig ExtensionConfig { get; set; }
        }

        public class SyncResult
        {
            public List<ZalriVioSyncCandidateObject> ZalriVioFolderObjects { get; set; }
        }

        /// <summary>
        /// Replaces each lowercase occurrence of a segment with the segment as given, in list
        /// order. Because the list is sorted longest first, "cloud connections" becomes "Cloud
        /// Connections" before a shorter name such as "Cloud" could change part of it. Text in any
        /// other casing is left unchanged.
        /// </summary>
        private string GetMatchingSegmentPath(string path, List<string> pathSegments)
        {
            foreach (var ch in pathSegments)
                path = path.Replace(ch.ToLower(), ch);

            return path;
        }

        private List<string> GetCombinedSegments()
        {
            var extensionParentSegmentsOriginalNames = GetPathSegmentOriginalNames(_request.ExtensionConfig.ExtensionName, _request.ExtensionConfig.OriginalFolderPath);
            var allFolders = _mainSchemaDb.Query(new ResourceDescriptor { ResourceName = "Folders", QueryType = RecordsDBQueryType.Records });
            // Keeps folder records under the configured original path, plus records whose path
            // equals one of that path's ancestor paths.
            var extensionParentFolder = allFolders.Cast<paFolderRecord>().Where(folder =>
                Utils.RecordBelongsToPath(folder.Path, _request.ExtensionConfig.OriginalFolderPath)
                || extensionParentSegmentsOriginalNames.Any(segment => Utils.RecordPathEqualsToPath(folder.Path, segment)));
            var extensionRecordsNames = extensionParentFolder.Select(folder => folder.sName).ToList();
            var cutreenode = _cuTree.GetFilteredNames(false).SelectMany(x => x.Split('\\')).Distinct();
            var exclusionServicesForCu = new List<string> { SyncNames.EucEnvironmentsSyncName, SyncNames.CloudConnectionsSyncName, AzureFolders.AzureVirtualDesktop };
            // Sorting by descending length is what lets GetMatchingSegmentPath handle names that
            // contain other names.
            return extensionRecordsNames.Concat(exclusionServicesForCu).Concat(cutreenode).OrderByDescending(a => a.Length).ToList();
        }

        private List<string> GetPathSegmentOriginalNames(string extensionName, string extensionParentPath)
        {
            return CalnoRix.ZalriVio.Client.FolderTreeSync.Utils.GetSegmentParentPath(extensionParentPath, extensionName).GetAllHierarchicalPaths('\\').Where(IsNotHiddenSystemFolder).ToList();
        }

        /// <summary>
        /// Supplies the tag pair that the logger attaches: the metadata key for the extension name,
        /// mapped to the configured extension name.
        /// </summary>
        private KeyValuePair<string, string> ImportIntegratedFoldersTags()
        {
            return new KeyValuePair<string, string>
            (
                ExtensionInfo.ExtensionMetadata.ExtensionNameKey, _request.ExtensionConfig.ExtensionName
            );
        }
        
        /// <summary>
        /// Returns false only when the path matches the org name, the EUC environments folder path
        /// and the cloud connections folder path all at once. A null result from either helper is
        /// compared as an empty string.
        /// </summary>
        private bool IsNotHiddenSystemFolder(string path)
        {
            if (Utils.RecordPathEqualsToPath(path, _request.OrgName)
                && Utils.RecordPathEqualsToPath(path, Utils.GetEucEnvironmentsFolderPath(_request.OrgName) ?? ""))
            {
                return !Utils.RecordPathEqualsToPath(path, Utils.GetCloudConnectionsFolderPath(_request.OrgName) ?? "");
            }
            return true;
        }

    }
}
