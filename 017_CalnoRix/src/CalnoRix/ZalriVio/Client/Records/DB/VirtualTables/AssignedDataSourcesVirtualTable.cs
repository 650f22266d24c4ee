/*
 * Exposes a virtual table named "AssignedSources" whose rows are the data sources seen by the
 * local cluster node. The rows are extension connections from the Folders and NetScalers queries
 * that the tree filter treats as assigned, followed by every machine record from the Computers
 * query. Discover yields these records from the "Main" catalog, and DefineFields maps each record
 * to columns by checking whether it implements IExtensionConnectionRecord and otherwise casting it
 * to paMachineRecord. Service lookups sit in Lazy fields so they resolve on first use rather than
 * at construction.
 */
using global::ZalriVio.ConfigurationModels.Models.ClusterSites;
using global::ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.Folders;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.VirtualTables;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public class AssignedDataSourcesVirtualTable : VirtualTableBase
    {
        /// <summary>
        /// Each Lazy field runs its lookup once, on the first Value access, and keeps that result,
        /// null included, for the life of the table.
        /// </summary>
        private Lazy<IClusterController> _clusterController;

        private Lazy<ITreeFilter> _treeFilter;

        private Lazy<ISiteMap> _siteMap;

        private Lazy<IRepositoryTree> _repositoryTree;

        /// <summary>
        /// Set to the machine name at construction and reported unchanged in every row's Monitor
        /// column.
        /// </summary>
        private string _localNodeID;

        public AssignedDataSourcesVirtualTable()
        {
            _localNodeID = Environment.MachineName;
            _clusterController = new Lazy<IClusterController>(() => ServiceDirector.TryGetService<IClusterController>());
            _treeFilter = new Lazy<ITreeFilter>(() => ServiceDirector.TryGetService<ITreeFilter>());
            _siteMap = new Lazy<ISiteMap>(() => ServiceDirector.TryGetService<ISiteMap>());
            // Unlike the other three, this lookup uses GetService and then asks the ISystem
            // service for its IRepositoryTree provider.
            _repositoryTree = new Lazy<IRepositoryTree>(() => ServiceDirector.GetService<ISystem>().GetProvider<IRepositoryTree>());
        }

        /// <summary>
        /// This is an iterator, so nothing is queried until enumeration starts, and each new
        /// enumeration queries the catalog again. Extension connections are always yielded before
        /// machine records.
        /// </summary>
        public override IEnumerable Discover()
        {
            MonitorCluster cluster = _clusterController.Value.Cluster;
            var catalog = cluster.DBCatalog;
            IRecordsDB table = catalog["Main"];
            ITreeFilter treeFilter = _treeFilter.Value;
            IEnumerable<paRecord> folders = table.Query("Folders");
            IEnumerable<paRecord> netScalers = table.Query("NetScalers");
            // Union removes records found in both queries, using the records' own equality, and
            // OfType then keeps only connection records. When no tree filter service is
            // registered, the null-conditional falls back to true and every connection is
            // included.
            IEnumerable<IExtensionConnectionRecord> extensionRecords = from ce in folders.Union(netScalers).OfType<IExtensionConnectionRecord>()
                                                                       where treeFilter?.IsExtensionConnectionAssigned(ce) ?? true
                                                                       select ce;
            // Machine records skip the tree filter, so every paMachineRecord the Computers query
            // returns is listed.
            IEnumerable<paMachineRecord> agentRecords = table.Query("Computers").OfType<paMachineRecord>();
            foreach (IExtensionConnectionRecord connection in extensionRecords)
            {
                yield return connection;
            }
            foreach (paMachineRecord machine in agentRecords)
            {
                yield return machine;
            }
        }

        public override string Name => "AssignedSources";

        /// <summary>
        /// Each getter receives one record from Discover. Getters that test for
        /// IExtensionConnectionRecord treat anything else as a paMachineRecord, which relies on
        /// Discover yielding only those two kinds.
        /// </summary>
        protected override void DefineFields(ZalriVioTableBuilder builder)
        {
            Define<string>(builder, "Name", (object record) => ((paRepositoryRecord)record).sName);
            Define<string>(builder, "Monitor", (object record) => _localNodeID);
            // Read from the cluster again for each row, and null when the cluster has no local
            // node.
            Define<string>(builder, "Node", (object record) => _clusterController.Value.Cluster.LocalNode?.ID);
            Define<string>(builder, "SourceId", (object record) => ((paRepositoryRecord)record).ID);
            Define<bool>(builder, "IsConnected", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    return ((paMachineRecord)record).IsConnected;
                }
                return connection.IsConnected;
            });
            Define<string>(builder, "ConnectionType", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    return ((paMachineRecord)record).ConnectionTypeString();
                }
                return connection.ConnectionType.ToRecordsDBValue();
            });
            Define<string>(builder, "State", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    return ((paMachineRecord)record).StatusString();
                }
                return connection.State.ToString();
            });
            Define<string>(builder, "SourceType", delegate (object record)
            {
                if (record is IExtensionConnectionRecord connection)
                {
                    return GetSourceType(connection);
                }
                // A Linux machine gives "SSH" and any other machine gives "Agent".
                return ((paMachineRecord)record).IsLinuxMachine ? "SSH" : "Agent";
            });
            Define<DateTime>(builder, "LastUpdateTimestamp", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    return ((paMachineRecord)record).LastUpdateTimestamp;
                }
                return connection.LastUpdateTimestamp;
            });
            Define<string>(builder, "ConnectionError", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    // Uses as rather than a cast, so a record that is not a machine reaches
                    // NiceMachineRecordError as null and yields null.
                    return NiceMachineRecordError(record as paMachineRecord);
                }
                return connection.ConnectionError;
            });
            Define<string>(builder, "InformationSourceName", delegate (object record)
            {
                if (!(record is IExtensionConnectionRecord connection))
                {
                    // Machine records have no information source and show an empty string rather
                    // than null.
                    return string.Empty;
                }
                return connection.CurrentInfoSourceName;
            });
            // These last three columns use the overload typed on paRepositoryRecord, so connection
            // and machine records alike are read through that type.
            Define(builder, "SiteId", (paRepositoryRecord record) => record.TreeItemConfiguration.SiteId);
            Define(builder, "SiteName", delegate (paRepositoryRecord record)
            {
                ClusterSiteModel site = _siteMap.Value.GetSiteBySiteId(record.TreeItemConfiguration.SiteId);
                return site?.SiteName;
            });
            Define(builder, "Path", (paRepositoryRecord record) => GetNodePath(record));
        }

        /// <summary>
        /// XD folders and sites are cast to paXDSiteConnection and labelled by product. ObviNex is
        /// checked before Horizon, so a record with both flags reports "ObviNex". Every other
        /// repository type gives its enum name.
        /// </summary>
        private string GetSourceType(IExtensionConnectionRecord connection)
        {
            if (connection.RepoType == eItemType.XDFolder || connection.RepoType == eItemType.XDSite)
            {
                paXDSiteConnection siteConnection = (paXDSiteConnection)connection;
                if (siteConnection.IsObviNex)
                {
                    return "ObviNex";
                }
                if (siteConnection.IsHorizon)
                {
                    return "Horizon";
                }
                return "XD";
            }
            return connection.RepoType.ToString();
        }

        /// <summary>
        /// Returns null at the first missing piece: an empty site ID, a site ID the site map does
        /// not know, or no root folder. The path is built only when all three are present.
        /// </summary>
        private string GetNodePath(paRepositoryRecord record)
        {
            string siteId = record.TreeItemConfiguration?.SiteId;
            if (string.IsNullOrEmpty(siteId))
            {
                return null;
            }
            ClusterSiteModel clusterSiteModel = _siteMap.Value?.GetSiteBySiteId(siteId);
            if (clusterSiteModel == null)
            {
                return null;
            }
            paFolderRecord rootFolder = _repositoryTree.Value?.GetRootFolder();
            if (rootFolder == null)
            {
                return null;
            }
            // The whole path is lower-cased. For example, root "Root" and site "East" give
            // "root\zalrivio administration\sites\east".
            return (rootFolder.sName + "\\ZalriVio Administration\\Sites\\" + clusterSiteModel.SiteName).ToLower();
        }

        /// <summary>
        /// Gives null for a null machine or when the last error text equals the FQDN ignoring case.
        /// For example, sLastError "SRV01" with FQDN "srv01" shows no error, while any other text
        /// is returned as is.
        /// </summary>
        private static string NiceMachineRecordError(paMachineRecord machine)
        {
            if (machine == null || string.Compare(machine.sLastError, machine.FQDN, ignoreCase: true) == 0)
            {
                return null;
            }
            return machine.sLastError;
        }
    }
}
