/*
 * Turns a list of backslash-separated folder paths into folder sync candidates. Each path is
 * expanded into all of its ancestor prefixes, and the prefixes are deduplicated without regard to
 * case. The org root is dropped and the org prefix is stripped from the rest. Lowercased names
 * then get their original casing back from a list of known folder names. That list is built from
 * existing Folders records, predefined names and cloud connection path segments. Each candidate is
 * written to the extension log before the result is returned.
 */
using CalnoRix.ZalriVio.Client.Extensions;
using static CalnoRix.ZalriVio.Client.FolderTreeSync.Constants;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models.Config;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.FolderTreeSync;

internal class UpdateZalriVioFoldersContent(UpdateZalriVioFoldersContent.UpdateZalriVioFoldersContentRequest request, IRecordsDB mainSchemaDb, ICloudConnectionFolderPathProvider cloudConnectionFolderPathProvider)
    : SynchronizationScriptPartBase<UpdateZalriVioFoldersContent.UpdateZalriVioFoldersContentResult>
{
    public class UpdateZalriVioFoldersContentRequest
    {
        public List<string> FolderList { get; set; }
        public string OrgName { get; set; }
        public FolderTreeExtensionConfig ExtensionConfig { get; set; }
    }
        
    public class UpdateZalriVioFoldersContentResult
    {
        public List<ZalriVioSyncCandidateObject> ZalriVioFolderObjects { get; set; }
    }

    private IRecordsDB _mainSchemaDb { get; } = mainSchemaDb;

    private UpdateZalriVioFoldersContentRequest _request { get; } = request;

    /// <summary>
    /// The log service adds the extension name from the request as an argument on each message.
    /// </summary>
    private readonly SecondaryExtensionLogService _logService = new(
        Constants.LogHeaderPart1, 
        Constants.ExtensionHeaders.UpdateZalriVioFoldersContent,
        [() => new(Constants.LogArguments.ExtensionName, request.ExtensionConfig.ExtensionName)]);

    private readonly ICloudConnectionFolderPathProvider _cloudConnectionFolderPathProvider = cloudConnectionFolderPathProvider;

    public UpdateZalriVioFoldersContentResult GetResult()
    {
        var knownFolderNames = GetKnownFolderNames();
        var folderPaths = new List<string>();

        // Builds cumulative prefixes: "org\a\b" adds "org", "org\a" and "org\a\b". For i > 0 the
        // last list entry is always the previous prefix of the same folder, because segment 0 is
        // added first.
        foreach (var folder in _request.FolderList)
        {
            var segments = folder.Split('\\');
            for (var i = 0; i < segments.Length; i++)
            {
                var path = i == 0
                    ? segments[i]
                    : folderPaths[folderPaths.Count - 1] + "\\" + segments[i].TrimEnd('\\');
                folderPaths.Add(path);
            }
        }

        // Distinct keeps the first spelling met for each path. Remove is case-sensitive and drops
        // only an entry that is exactly the lowercased org name, so the org root itself is not
        // turned into a candidate.
        var distinctFolderPaths = folderPaths.Distinct(System.StringComparer.OrdinalIgnoreCase).ToList();
        distinctFolderPaths.Remove(_request.OrgName.ToLower());

        // For "org\a\b" the name is "b" and the folder path is "a\b", with casing restored in
        // both. Only a lowercase "org\" prefix is stripped by Replace.
        var zalriVioFolderObjects = distinctFolderPaths.Select(path => new ZalriVioSyncCandidateObject
        {
            Name = RestoreNamesCase(path.Split('\\').Last(), knownFolderNames),
            FolderPath = RestoreNamesCase(path.Replace(_request.OrgName.ToLower() + "\\", ""), knownFolderNames),
            Type = Constants.ObjectTypes.FolderType,
            Domain = null,
            Description = null,
            DNSName = null,
            Site = null
        }).ToList();

        LogFolderNamesToBeProcessed(zalriVioFolderObjects);

        return new UpdateZalriVioFoldersContentResult
        {
            ZalriVioFolderObjects = zalriVioFolderObjects
        };
    }

    /// <summary>
    /// Replaces each lowercase form of a known name with its cased form. The list comes longest
    /// first, so for "devops" the name "DevOps" is applied before "Dev". If "Dev" were applied
    /// first, the result would be "Devops", which the later ordinal Replace for "devops" could no
    /// longer match.
    /// </summary>
    private string RestoreNamesCase(string value, List<string> names)
    {
        foreach (var name in names)
        {
            value = value.Replace(name.ToLower(), name);
        }
        return value;
    }

    /// <summary>
    /// Gathers names from Folders records that lie under the original folder path or equal one of
    /// its accessible parent paths. It adds the predefined folder names and every segment of the
    /// cloud connection folder paths.
    /// </summary>
    private List<string> GetKnownFolderNames()
    {
        var parentsList = GetAccessibleParentPaths(_request.ExtensionConfig.ExtensionName, _request.ExtensionConfig.OriginalFolderPath);

        var existingRecords = _mainSchemaDb.Query(new()
        {
            ResourceName = "Folders",
            QueryType = RecordsDBQueryType.Records
        }).Cast<paFolderRecord>()
            .Where(folder => Utils.RecordBelongsToPath(folder.Path, _request.ExtensionConfig.OriginalFolderPath) || parentsList.Any(parent => Utils.RecordPathEqualsToPath(folder.Path, parent)));

        var existingFolderNames = existingRecords.Select(folder => folder.sName).ToList();

        var cloudConnectionFolderNames = _cloudConnectionFolderPathProvider.GetFolderPaths(false)
            .SelectMany(path => path.Split('\\'))
            .Distinct();

        var predefinedFolderNames = new List<string>
        {
            Constants.FolderNames.ExternalEnvironment,
            Constants.FolderNames.Sessions,
            Constants.AzureFolders.AzureVirtualDesktop
        };

        // Sorting by length descending is what lets RestoreNamesCase handle names that contain
        // shorter known names.
        return existingFolderNames
            .Concat(predefinedFolderNames)
            .Concat(cloudConnectionFolderNames)
            .OrderByDescending(name => name.Length)
            .ToList();
    }

    /// <summary>
    /// Lists the hierarchical paths of the configuration's parent segment, filtered by
    /// RecordPathIsAccessibleInRelationToPlatform.
    /// </summary>
    private List<string> GetAccessibleParentPaths(string extensionName, string originalFolderPath)
    {
        return Utils.GetSegmentParentPath(originalFolderPath, extensionName)
            .GetAllHierarchicalPaths('\\')
            .Where(RecordPathIsAccessibleInRelationToPlatform)
            .ToList();
    }

    private void LogFolderNamesToBeProcessed(List<ZalriVioSyncCandidateObject> zalriVioFolderObjects)
    {
        zalriVioFolderObjects
            .Select(folder => $"Folder '{folder.Name}' is selected to be processed. Details: '{folder}'")
            .ForEach(_logService.AddLogMessage);
    }

    private bool RecordPathIsAccessibleInRelationToPlatform(string path)
    {
        return !Utils.RecordPathEqualsToPath(path, _request.OrgName) 
               || !Utils.RecordPathEqualsToPath(path, Utils.GetEucEnvironmentsFolderPath(_request.OrgName) ?? "") 
               || !Utils.RecordPathEqualsToPath(path, Utils.GetCloudConnectionsFolderPath(_request.OrgName) ?? "");
    }
}
