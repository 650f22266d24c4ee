/*
 * A minimal cluster factory for a console process. The constructor gives the process a new random
 * local ID, the fixed name "Console" and an empty site map. It supplies only an association
 * manager and a configuration listener, and it creates no initial behaviors. Registering the
 * controller ensures the schema, builds the console's own node record and starts the controller,
 * in that order. The association manager it uses creates no services of its own.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.LicensingManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Records.Associations;
using CalnoRix.ZalriVio.Client.Records.DB;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Replication;
using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    public class ConsoleClusterFacory : ClusterLayerBase
    {
        /// <summary>
        /// Each new instance overwrites the shared Configuration with a fresh GUID, so two
        /// instances never keep the same local ID.
        /// </summary>
        public ConsoleClusterFacory()
        {
            Configuration.LocalId = Guid.NewGuid().ToString();
            Configuration.LocalName = "Console";
            Configuration.Sites = new Dictionary<string, string>();
        }

        public override void RegisterControllerComponents(ISystem engine, IClusterController controller)
        {
            EnsureMainSchemaInCatalog(controller, engine);
            // The schema is ensured before the node is built, and the node is built before Start
            // runs.
            ClusterNode thisNode = controller.Cluster.BuildNode(true, GetRecord(controller.Cluster.GetRecordsDB()));
            controller.Start();
        }

        protected override IClusterComponent[] GetClusterComponents(MonitorCluster monitorCluster)
        {
            return new IClusterComponent[] 
            { 
                InitAssociationNodeManager(monitorCluster),
                CreateMonitorConfigurationListener(monitorCluster)
            };
        }

        /// <summary>
        /// An empty array, so no behavior runs when the controller is created.
        /// </summary>
        protected override IClusterBehavior[] CreateInitialBehaviors(IClusterController contrller)
        {
            return new IClusterBehavior[0];
        }

        protected override AssociationNodeManager InitAssociationNodeManager(MonitorCluster monitorCluster)
        {
            // Passes null as the task processor, which is also the parameter's default value.
            return new global::FolderTreeSync.ConsoleAssociationManager(monitorCluster, null);
        }

        // Local
        private ZalriVioRecordData GetRecord(IRecordsDB recordsDB)
        {
            // This GUID serves as both the record ID and the node Name, and it is separate from
            // the Configuration.LocalId generated in the constructor.
            string      id = Guid.NewGuid().ToString();

            // Fields are set through the accessor, and GetDirtyData returns them as the record
            // that BuildNode receives.
            return new NodeDataAccessor(id, recordsDB)
            {
                Address = string.Empty,
                Template = "Console",
                Version = ZalriVio.Utils.Version.ToString(),
                Status = eNodeState.Disconnected,
                Name = id.ToString(),
                Capacity = 5000,                                                    // "unlimited"
                SiteId = string.Empty,                                              // PA-6030: Console associated with Null site.               
            }.GetDirtyData();
        }
    }
}

namespace FolderTreeSync
{
    internal class ConsoleAssociationManager : AssociationNodeManager
    {
        public ConsoleAssociationManager(MonitorCluster monitorCluster, CalnoRix.ZalriVio.Client.Throttling.PartitionedThreadPool<Guid> taskProcessor = null)
            : base(monitorCluster, taskProcessor)
        {
        }

        /// <summary>
        /// These empty overrides mean the console association manager creates no per-node service.
        /// </summary>
        protected override void CreateAssociationNodeService(AssociationNode item)
        { }
        /// <summary>
        /// The manager-level service hook is likewise a no-op in the console manager.
        /// </summary>
        protected override void CreateAssociationManagerService()
        { }
    }
}
