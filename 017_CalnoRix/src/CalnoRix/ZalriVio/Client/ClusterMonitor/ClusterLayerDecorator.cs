/*
 * A full cluster factory built on ClusterLayerBase. It supplies ten components to the monitor
 * cluster and registers the controller-side pieces in a fixed sequence: schema, templates and
 * roles, configuration adapters, master listener, monitor status, license breach handling,
 * configuration tracking and health checks. It also overrides the base's empty hook to register a
 * view node role activator. That activator receives the gateway provider and continual mediator
 * created by the base. The node member component receives five of the base's query objects, and
 * these are null unless InitClusterQueryProvider has already run.
 */
using log4net;
using paCommon.Core.Virtualization;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Authentication;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.ClusterViewNodeRoleActivator;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.InstructionsManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Licensing;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Monitoring;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Replication;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterConfiguration.DataAccess.Adapters.MasterNode;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterHealth;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterStateMachines;
using CalnoRix.ZalriVio.Client.ClusterMonitor.InstructionsManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.LicensingManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MachineManagement;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver.DataProcessor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Driver.DataProcessor.WorkflowProcessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Monitoring;
using CalnoRix.ZalriVio.ConfigurationInfra.ChangeManager;
using CalnoRix.ZalriVio.ConfigurationModels.Abstractions.ModelBuilders;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.SecurityGroupPolicy.Common.Shared.SecurityGroupPolicyManager;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.Licensing;
using CalnoRix.Configuration;
using CalnoRix.Common;
using ZalriVio.ConfigurationModels;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.Configuration.Client;
using ZalriVio.Configuration.Common.Client;
using ZalriVio.Configuration.Common.Client.Providers;
using ZalriVio.Configuration.Contracts;
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.ConfigurationModels.Abstractions.Dto.ConfigurationModels;
using ZalriVio.ConfigurationModels.Tags;
using ZalriVio.ServiceDiscovery.Common;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business.ClusterDiscovery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Available_Clusters.business.ClusterRegistration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.ClusterHealth;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterBehaviors.Discovery;
using CalnoRix.ZalriVio.Client.ClusterMonitor.ClusterJoin.JoinRejections;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Configuration;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager.ClusterBehaviors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.CatalogManager;
using CalnoRix.Services;
using ZalriVio.ServiceDiscovery.Client.Registry.Registrator;
using ZalriVio.ServiceDiscovery.Client.Registry.SelfDiscovery;
using ZalriVio.ServiceDiscovery.Client.WorldModel.NodesManager;
using System.Runtime.Caching;
using CalnoRix.ZalriVio.Client.ClusterMonitor.AD;
using CalnoRix.ZalriVio.Shared.Cache;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Sites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.MachineManagement.Proxies;
using CalnoRix.ZalriVio.Client.Infra;
using CalnoRix.UMPrivateCloud.Lib;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.business;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.EngineInstructionsHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.MiddlewareInstructionsHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.QueryInstructionsHandlers;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Models;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery;
using CalnoRix.ZalriVio.Client.Partitions;
using CalnoRix.ZalriVio.GeneralLicensingInfra.HealthCheckManager.Common.Client.Providers;
using CalnoRix.ZalriVio.GeneralLicensingInfra.HealthCheckManager.Common.Client.Providers.Interfaces;
using CalnoRix.ZalriVio.ProtocolData;
using CalnoRix.ZalriVio.ProtocolData.Persistor;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Presets.Business.Instructions.Validators;
using CalnoRix.ZalriVio.Presets.Common;
using CalnoRix.ZalriVio.Database.ZalriVio;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{ 
    public class ClusterLayerDecorator : ClusterLayerBase
    {

        public ClusterLayerDecorator()
        {

        }

        /// <summary>
        /// Each entry comes from a factory helper; only InitNodeMemberComponent depends on the
        /// base's query fields.
        /// </summary>
        protected override IClusterComponent[] GetClusterComponents(MonitorCluster monitorCluster)
        {
            IClusterComponent[] components =
            {
                InitNodeMemberComponent(),
                InitRoleManager(monitorCluster),
                InitPartitionManager(monitorCluster),
                InitClusterJoinProvider(monitorCluster),
                InitAssociationNodeManager(monitorCluster),
                CreateMonitorConfigurationListener(monitorCluster),  
                CreateStateMachine(),             
                CreateReplicationManager(),
                InitActionsProvider(),
                InitActionNotificationProvider()
            };
            return components;
        }

        /// <summary>
        /// The main schema is ensured in the catalog before any templates, adapters or listeners
        /// are registered.
        /// </summary>
        public override void RegisterControllerComponents(ISystem engine, IClusterController controller)
        {
            EnsureMainSchemaInCatalog(controller, engine);

            BuildDataNodeTemplateAndRoles(controller, engine);

            RegisterConfigurationAdapters(controller, engine);

            RegisterMasterListener(controller, engine);

            RegisterMonitorStatusComponenet(controller, engine);

            RegisterLicenseBreachHandler(controller);

            // Looks up IMonitorsConfigurationListener among the controller's components, so it
            // depends on GetClusterComponents including CreateMonitorConfigurationListener.
            var trackClusterConfigurationUpdatesBehaviour = new TrackClusterConfigurationUpdatesBehaviour(controller.Cluster,
                controller.FindComponent<IMonitorsConfigurationListener>());
            controller.RegisterBehavior(trackClusterConfigurationUpdatesBehaviour);
            // The health check behavior is registered after every other controller component.
            RegisterClusterHealthCheckBehavior(controller);
        }

        /// <summary>
        /// This method is virtual, so a derived factory can swap the node component while still
        /// drawing on the same base fields.
        /// </summary>
        protected virtual IClusterComponent InitNodeMemberComponent()
        {
            // Passes both caches separately: _continualQueryCache comes from the continual
            // factory, while the continual provider's own cache is reached only through
            // _continualClusterQueryProvider.
            return new ClusterNodeComponent(_continualQueryDriverManager, _gatewayClusterQueryProvider, _continualQueryRunnersManager, _continualClusterQueryProvider, _continualQueryCache);
        }
        
        /// <summary>
        /// The preset resolver is fetched from the engine on each call and is not cached in a
        /// field.
        /// </summary>
        protected override void RegisterViewNodeRoleActivator(IClusterController controller, ISystem engine)
        {
            CalnoRix.ZalriVio.Client.Presets.IPresetResolver presetResolver = engine.GetProvider<CalnoRix.ZalriVio.Client.Presets.IPresetResolver>();
            // Registers the activator under eRole.ViewNode with both the gateway provider and the
            // continual mediator, so a view node can serve plain and continual queries.
            controller.RoleManager.RegisterRoleActivator(global::ZalriVio.ClusterMonitor.Shared.Interfaces.eRole.ViewNode, new ViewRoleActivationHandler(controller, presetResolver, engine, _gatewayClusterQueryProvider, _continualQueryClusterQueryMediator));     
        }
    }
}
