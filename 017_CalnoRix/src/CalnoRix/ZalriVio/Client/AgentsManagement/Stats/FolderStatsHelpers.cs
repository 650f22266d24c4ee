/*
 * Resolves folder records by path for stats work and builds lightweight stub tree items from raw
 * record data. GetFoldersByPathWithoutDuplicates reads the Folders table through the injected
 * records DB and collapses records that share a path into one dictionary keyed by path, with
 * case-insensitive keys. FindExtensionConnection walks that dictionary from the root segment
 * downward to find the enclosing extension connection. FindFolder searches a caller-supplied
 * lookup and then the nested Children trees. CreateStubTreeItem turns a record's FolderKind into a
 * typed tree item tied to a given connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.InformationSources;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class FolderStatsHelpers
    {
        private const string FolderStatsTableName = "FolderStats";
        /// <summary>
        /// Records DB queried on every call to GetFoldersByPathWithoutDuplicates, and so on every
        /// FindExtensionConnection call; a null value makes that method throw.
        /// </summary>
        private readonly IRecordsDB _db;

        public FolderStatsHelpers(IRecordsDB db)
        {
            _db = db;
        }

        private static readonly log4net.ILog _Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        
        public paFolderRecord FindExtensionConnection(string volatileFolderPath)
        {

            // Null or empty input returns null before the database is queried.
            if (string.IsNullOrEmpty(volatileFolderPath))
            {
                return null;
            }

            char pathSeparator = '\\';
            string[] folderPathSegments = volatileFolderPath.Split(pathSeparator);
            // Builds every leading prefix of the backslash-separated path, shortest first: A\B\C
            // yields A, A\B, A\B\C.
            IEnumerable<string> possiblePathsOfConnections = folderPathSegments.Select((v, i) => string.Join(pathSeparator.ToString(), folderPathSegments, 0, i + 1));

            // Fetched fresh on each call, so the lookup reflects the current Folders table, and
            // its keys compare case-insensitively.
            Dictionary<string, paFolderRecord> foldersByPathWithoutDuplicates = GetFoldersByPathWithoutDuplicates();

            foreach (var possiblePathOfConnection in possiblePathsOfConnections)
            {
                paFolderRecord test;
                if (foldersByPathWithoutDuplicates.TryGetValue(possiblePathOfConnection, out test))
                {
                    // Prefixes are tried shortest first, so the outermost ancestor (or the path
                    // itself) that is an extension connection wins; a folder at a prefix that is
                    // not a connection is skipped and the search goes one level deeper.
                    if (test as IExtensionConnectionRecord != null)
                    {
                        return test;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// An exact key match returns at once; otherwise the first key found anywhere inside path
        /// (a substring, not only a prefix) selects one subtree, and that subtree's result is
        /// returned even if null, so the enumeration order of pathLookup decides which subtree is
        /// tried.
        /// </summary>
        public paFolderRecord FindFolder(string path, Dictionary<string, paFolderRecord> pathLookup)
        {
            paFolderRecord returnVal = null;

            foreach (var kvp in pathLookup)
            {
                if (path == kvp.Key)
                {
                    return kvp.Value;
                }
                else if (path.Contains(kvp.Key))
                {
                    var test = kvp.Value;
                    returnVal = FindFolder(path, test.Children);
                    break;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Depth-first search of the child tree that compares each folder child's Path with ==
        /// (ordinal, case-sensitive); children that are not folders are passed over, and the first
        /// hit anywhere below stops the loop.
        /// </summary>
        private paFolderRecord FindFolder(string path, Dictionary<string, paRepositoryRecord> childItems)
        {
            paFolderRecord returnValue = null;

            if (childItems.Count == 0)
                return null;

            foreach (var keyValuePair in childItems)
            {
                var folderRecord = keyValuePair.Value as paFolderRecord;
                if (folderRecord != null)
                {
                    if (path == folderRecord.Path)
                    {
                        returnValue = folderRecord;
                    }
                    else
                    {
                        // Descends into this folder's children; a null result lets the loop
                        // continue with the next sibling.
                        returnValue = FindFolder(path, folderRecord.Children);
                    }

                }


                if (returnValue != null)
                    break;
            }

            return returnValue;
        }

        /// <summary>
        /// Returns null when no connection is given, even if the kind is known; only hyperfolder
        /// kinds use the connection, taking its ID as HypervisorId.
        /// </summary>
        public cuFolderTreeItem CreateStubTreeItem(ZalriVioRecordData data, paFolderRecord extensionConnection)
        {
            if (extensionConnection == null)
            {
                return null;
            }

            // Each property is read with a null default and converted to text; FolderKind picks
            // the item type below, Name becomes sName and vParent becomes ParentGuid.
            var folderKind = Convert.ToString(data.GetPropertyValueOrDefault("FolderKind", null));
            var displayName = Convert.ToString(data.GetPropertyValueOrDefault("Name", null));
            var parentRecordId = Convert.ToString(data.GetPropertyValueOrDefault("vParent", null));

            cuFolderTreeItem stubRecord = null;
            HFolderType hyperfolderType = HFolderType.None;
            bool stubHyperfolder = false;

            if (folderKind != null)
            {
                // Matching is exact and case-sensitive; an unlisted kind leaves stubRecord null,
                // so the method returns null.
                switch (folderKind) 
                {
                    case "hyperVHost":
                        stubRecord = new VolatileHypervisorConnectionItem
                        { 
                        eHypervisorType = ExtensionTypes.HyperV,
                        FolderType = HFolderType.Hypervisor,
                        };
                        break; 
                    // hfolder and datacenter both produce a Datacenter hyperfolder.
                    case "hfolder":
                    case "datacenter":
                        stubHyperfolder = true;
                        hyperfolderType = HFolderType.Datacenter;
                        break;

                    case "cluster":
                        stubHyperfolder = true;
                        hyperfolderType = HFolderType.Cluster;
                        break;

                    case "deliveryGroup":
                        stubRecord = new cuXDFolderTreeItem {FolderType = XDFolderTypes.DeliveryGroup};
                        break;

                    case "deliveryGroupFolder":
                        stubRecord = new cuXDFolderTreeItem { FolderType = XDFolderTypes.DeliveryGroupFolder };
                        break;

                    case "DesktopPool":
                        stubRecord = new cuXDFolderTreeItem {FolderType = XDFolderTypes.DesktopPool};
                        break;

                    case "RdsDesktopPool":
                        stubRecord = new cuXDFolderTreeItem { FolderType = XDFolderTypes.RdsDesktopPool };
                        break;

                    case "Farm":
                        stubRecord = new cuXDFolderTreeItem { FolderType = XDFolderTypes.Farm};
                        break;

                    case "vsan":
                        stubHyperfolder = true;
                        hyperfolderType = HFolderType.vSAN;
                        break;

                    case "azureResourceGroup":
                        stubRecord = new cuAzureResourceGroupTreeItem { FolderType = AzureFolderType.ResourceGroup};
                        break;

                }
            }
            
            // Hyperfolder kinds are built after the switch so they share one construction that
            // ties them to the connection's ID.
            if (stubHyperfolder)
            {
                stubRecord = new cuHyperFolderTreeItem
                {
                    FolderType = hyperfolderType,
                    HypervisorId = extensionConnection.ID
                };
            }

            // Fields common to every stub type are filled here: the record id, the parent id and
            // the display name.
            if (stubRecord != null)
            {
                stubRecord.ObjectGuid = data.RecordId;
                stubRecord.ParentGuid = parentRecordId;
                stubRecord.sName = displayName;
            }

            return stubRecord;
        }

        /// <summary>
        /// Builds a dictionary keyed by path in which each path, compared case-insensitively,
        /// appears once. Within a group sharing a path, stub volatile folders are dropped and only
        /// the first remaining real folder is kept; for example, a group of stub A\B, real a\b and
        /// real A\B leaves the real a\b. A group made only of stubs is removed entirely, so that
        /// path has no entry.
        /// </summary>
        public Dictionary<string, paFolderRecord> GetFoldersByPathWithoutDuplicates()
        {
            if (_db == null)
            {
                throw new NullReferenceException("RecordsDB must not be null");
            }

            var folderItems = _db.QueryTable<paFolderRecord>("Folders").ToList();
            var duplicates = folderItems
                .GroupBy(item => item.Path, StringComparer.OrdinalIgnoreCase)
                .Where(itemGroup => itemGroup.Count() > 1);

            var duplicatesToRemove = new List<paFolderRecord>();
            var realFoldersFound = new List<paFolderRecord>();

            foreach (var duplicateGroup in duplicates)
            {
                _Log.Debug("GetFoldersByPathWithoutDuplicates - duplicate path: " + duplicateGroup.Key);

                realFoldersFound.Clear();

                foreach (var item in duplicateGroup)
                {
                    if (item is IVolatileFolder volatileFolder && volatileFolder.IsStubRecord)
                    {
                        duplicatesToRemove.Add(item);
                    }
                    else
                    {
                        realFoldersFound.Add(item);
                    }
                }

                // Keeps the first real folder of the group and marks the rest; without this,
                // ToDictionary below would throw on the repeated key.
                if (realFoldersFound.Count > 1)
                {
                    duplicatesToRemove.AddMany(realFoldersFound.Skip(1));
                }
            }

            foreach (var item in duplicatesToRemove)
            {
                bool removed = folderItems.Remove(item);
            }

            // This comparer must match the one used for grouping so that the keys left after
            // removal are unique.
            return folderItems.ToDictionary(folder => folder.Path, StringComparer.OrdinalIgnoreCase);
        }
    }
}
