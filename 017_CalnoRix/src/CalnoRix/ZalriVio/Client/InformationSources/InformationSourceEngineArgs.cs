/*
 * Bundles thirteen collaborator interfaces, from the agents manager to the connection settings
 * provider, into one object so that they travel together as a single value. The constructor stores
 * each reference once. Each read-only property then hands back that same reference, so the object
 * acts as a fixed parameter block rather than holding any logic. Nothing is validated or created
 * here: whatever the caller passes, including null, is what later readers receive.
 */
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public class InformationSourceEngineArgs
    {
        /// <summary>
        /// Every field is readonly and assigned only in the constructor, so an instance keeps the
        /// same thirteen references for its whole life; replacing one dependency means building a
        /// new instance.
        /// </summary>
        private readonly IAgentsManager fAgentsManger;
        private readonly IRecordsDB fRecordsDB;
        private readonly IEventLogController fEventLogController;
        private readonly IAgentDeplymentRepositoryChangesAdapter fConfigAdapter;
        private readonly IRepositoryTree fRepositoryTree;
        private readonly ILocationChangesDispatcher fLocationDispatcher;
        private readonly ICUCatalogProvider fCUCatalogProvider;
        private readonly IHyperVClusterConfigurationAdapter fClusterConfig;
        private readonly IComputersComponent fComputersComponent;
        private readonly IAgentsStateRepository fAgentsStateRepository;
        private readonly IAgentSettingsComponent fAgentSettingsComponent;
        private readonly IAdvancedSettingsComponent fAdvancedSettingsComponent;
        private readonly IConnectionSettingsProvider fConnectionSettingsProvider;

        /// <summary>
        /// No argument is checked, so a null passed here is stored and later returned by the
        /// matching property. Note that repositoryTree comes before the deployment adapter in this
        /// list, while the fields declare the adapter first; positional callers must follow this
        /// parameter order.
        /// </summary>
        public InformationSourceEngineArgs(IAgentsManager agentsManager,
                                           IRecordsDB recordsDB,
                                           IEventLogController eventLogController,
                                           IRepositoryTree repositoryTree,
                                           IAgentDeplymentRepositoryChangesAdapter agentDeplymentRepositoryChangesAdapter,
                                           ILocationChangesDispatcher locationChangesDispatcher,
                                           ICUCatalogProvider cuCatalogProvider,
                                           IHyperVClusterConfigurationAdapter clusterconfig,
                                           IComputersComponent computersComponent,
                                           IAgentsStateRepository agentsStateRepository,
                                           IAgentSettingsComponent agentSettingsComponent,
                                           IAdvancedSettingsComponent advancedSettingsComponent,
                                           IConnectionSettingsProvider connectionSettingsProvider)
        {
            fAgentsManger = agentsManager;
            fRecordsDB = recordsDB;
            fEventLogController = eventLogController;
            fRepositoryTree = repositoryTree;
            // The long adapter parameter ends up behind the shorter ConfigAdapter name, so
            // searches by either name should check both.
            fConfigAdapter = agentDeplymentRepositoryChangesAdapter;
            fLocationDispatcher = locationChangesDispatcher;
            fCUCatalogProvider = cuCatalogProvider;
            fClusterConfig = clusterconfig;
            fComputersComponent = computersComponent;
            fAgentsStateRepository = agentsStateRepository; 
            fAgentSettingsComponent = agentSettingsComponent;
            fAdvancedSettingsComponent = advancedSettingsComponent;
            fConnectionSettingsProvider = connectionSettingsProvider;  
        }

        /// <summary>
        /// Each property has only a getter and returns the stored reference itself, so every holder
        /// of this object shares the same component instances rather than copies.
        /// </summary>
        public IAgentsManager AgentsManger { get { return fAgentsManger; } }

        public IRecordsDB RecordsDB { get { return fRecordsDB; } }

        public IEventLogController EventLogController { get { return fEventLogController; } }

        public IAgentDeplymentRepositoryChangesAdapter ConfigAdapter { get { return fConfigAdapter; } }

        public IRepositoryTree RepositoryTree { get { return fRepositoryTree; } }

        public ILocationChangesDispatcher LocationDispatcher { get { return fLocationDispatcher; } }

        public ICUCatalogProvider CUCatalogProvider { get { return fCUCatalogProvider; } }
        
        public IHyperVClusterConfigurationAdapter ClusterConfig { get { return fClusterConfig; } }

        public IComputersComponent ComputersComponent { get { return fComputersComponent; } }

        public IAgentsStateRepository AgentsStateRepository { get { return fAgentsStateRepository; } } 

        public IAgentSettingsComponent AgentSettingsComponent { get { return fAgentSettingsComponent; } }

        public IAdvancedSettingsComponent AdvancedSettingsComponent { get { return fAdvancedSettingsComponent; } }

        /// <summary>
        /// The last property mirrors the last constructor parameter; a new dependency needs a
        /// parameter, a readonly field, an assignment and a getter added together.
        /// </summary>
        public IConnectionSettingsProvider ConnectionSettingsProvider { get { return fConnectionSettingsProvider; } }

    }
}
