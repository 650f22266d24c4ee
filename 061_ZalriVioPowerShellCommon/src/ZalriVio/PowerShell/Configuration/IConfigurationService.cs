using System.ServiceModel;
using ProtoBuf.ServiceModel;
using ZalriVio.PowerShell.Common.Interfaces;

namespace ZalriVio.PowerShell.Configuration
{
    /// <summary>
    /// The monitor's configuration service at Consts.CONFIGURATION_SERVICE_URI: the folder,
    /// computer and settings operations of its first version, joined with every service contract
    /// that the monitor serves on the same endpoint.
    /// </summary>
    [ServiceContract]
    public interface IConfigurationService : IPowershellService, ICloudConnectionService, IEucConnectionService,
        IOrganizationSettingsService, ISitesService, ITriggerSchedulesService, ITriggerTemplatesService,
        IIncidentTriggerService, ISharedCredentialaService, IExportRuleService, IPermissionsService,
        IBuiltInSyncService, IAgentSettingsService, IGpuMonitoringService
    {
        /// <summary>
        /// Runs every change of the batch and reports one item per change.
        /// </summary>
        [OperationContract, ProtoBehavior]
        BatchResult ChangeConfiguration(ChangeConfigurationRequest request);

        [OperationContract, ProtoBehavior]
        FolderDetailsResponse GetFolderDetails();

        /// <summary>
        /// The computers of a folder that the calling user may see.
        /// </summary>
        [OperationContract, ProtoBehavior]
        ComputerDetailsResponse GetPermittedComputersForUser(GetComputersRequest request);

        /// <summary>
        /// The computers of a folder and of its subfolders, matched to their live records.
        /// </summary>
        [OperationContract, ProtoBehavior]
        ComputerDetailsResponse GetComputerDetails(GetComputersRequest request);

        /// <summary>
        /// Looks computers up in the directory rather than in the organization tree.
        /// </summary>
        [OperationContract, ProtoBehavior]
        ComputerDetailsResponse QueryComputers(QueryADRequest request);

        [OperationContract, ProtoBehavior]
        GetColumnLimitConfigResponse GetColumnLimitConfig(GetColumnLimitConfigRequest request);

        [OperationContract, ProtoBehavior]
        GetColumnLimitConfigResponse SetColumnLimitConfig(SetColumnLimitConfigRequest request);

        [OperationContract, ProtoBehavior]
        ChangeAgentDeploymentExtractSettingsResponse GetAgentDeploymentSettings();

        [OperationContract, ProtoBehavior]
        void ChangeAgentDeploymentSettings(ChangeAgentDeploymentExtractSettingsRequest request);

        [OperationContract, ProtoBehavior]
        void SetMonitorMgmtConfiguration(ChangeMonitorMgmtConfigurationRequest request);

        [OperationContract, ProtoBehavior]
        void SetBrokerRatio(SetBrokerRatioRequest request);

        [OperationContract]
        string GetAgentPubKey();

        [OperationContract]
        string GetAgentRegistrationKey();
    }
}
