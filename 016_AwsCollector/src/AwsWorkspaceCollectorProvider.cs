/*
 * Gathers AWS WorkSpaces data into a shared state store and assembles it into AWSWorkspace objects
 * keyed by workspace id. GetDataAsync first refreshes the stored workspaces; only if that store is
 * non-empty does it refresh connection statuses and bundles in parallel, using ids read back from
 * the stored workspaces. It then joins each stored workspace with its bundle, connection status,
 * tags, directory, directory description, connection aliases and subnets, all read from state.
 * Tags, directories and connection aliases are refreshed by three collectors, driven through Start
 * and Stop or on demand through the ForceUpdate methods; the build step only reads what they
 * stored.
 */
using Amazon.DirectoryService.Model;
using Amazon.EC2.Model;
using Amazon.WorkSpaces.Model;
using AwsCollector.DataUnits;
using AwsCollector.Models;
using AwsCollector.Workspaces;
using AwsCollector.Workspaces.Models;
using AwsCollector.Workspaces.RichAmazonEntitityHandlers;
using log4net;
using CalnoRix.ZalriVio.ValvaRex.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace AwsCollector
{
    public class AwsWorkspaceCollectorProvider : IAwsProvider<AWSWorkspace, WorkspaceFolderUnit>
    {
        private AWSClientConfig _clientConfig;
        private AWSWorkspacesCollectorProviderConfig _providerConfig;
        private Amazon.WorkSpaces.AmazonWorkSpacesClient _workspacesClient;
        private Amazon.EC2.AmazonEC2Client _ec2Client;
        private TagsCollector _tagsCollector;
        private DirectoriesCollector _directoryCollector;
        private ConnectionAliasesCollector _connectionAliasesCollector;
        /// <summary>
        /// Shared store that this class and the three collectors read and write; every lookup in
        /// BuildWorkspacesFromState goes through it rather than calling AWS directly.
        /// </summary>
        private readonly AwsEntitiesStateProvider _awsEntitiesStateProvider;

        /// <summary>
        /// All three collectors receive the same state provider and client config as this class, so
        /// their results land in the store that the build step reads.
        /// </summary>
        public AwsWorkspaceCollectorProvider(AwsEntitiesStateProvider awsEntitiesStateProvider, AWSClientConfig clientConfig, AWSWorkspacesCollectorProviderConfig providerConfig)
        {
            _clientConfig = clientConfig;
            _providerConfig = providerConfig;
            _workspacesClient = A.AwsClientFactory<Amazon.WorkSpaces.AmazonWorkSpacesClient>.CreateClient(_clientConfig);
            _ec2Client = A.AwsClientFactory<Amazon.EC2.AmazonEC2Client>.CreateClient(_clientConfig);
            _awsEntitiesStateProvider = awsEntitiesStateProvider;
            _tagsCollector = new TagsCollector(_awsEntitiesStateProvider, _clientConfig, _providerConfig.TagsCollectionConfiguration);
            _directoryCollector = new DirectoriesCollector(_awsEntitiesStateProvider, _clientConfig, _providerConfig.DirectoriesCollectionConfiguration);
            _connectionAliasesCollector = new ConnectionAliasesCollector(_awsEntitiesStateProvider, _clientConfig, _providerConfig.DirectoriesCollectionConfiguration);
        }

        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The synchronous path is not supported; callers must use GetDataAsync.
        /// </summary>
        public Dictionary<string, AWSWorkspace> GetData(WorkspaceFolderUnit folder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Mutates the shared config in place and then recreates both clients, because clients
        /// already built keep the credentials and proxy they were created with.
        /// </summary>
        public void ChangeSettings(string accessKeyId, string secretKey, Proxy proxy, CUExternalCatalogs catalogs)
        {
            _clientConfig.Credentials.AccessKey = accessKeyId;
            _clientConfig.Credentials.SecretKey = secretKey;
            _clientConfig.Proxy = proxy;
            _workspacesClient = A.AwsClientFactory<Amazon.WorkSpaces.AmazonWorkSpacesClient>.CreateClient(_clientConfig);
            _ec2Client = A.AwsClientFactory<Amazon.EC2.AmazonEC2Client>.CreateClient(_clientConfig);
        }

        /// <summary>
        /// Tests the connection with the stored client config, and accountId is always returned
        /// empty.
        /// </summary>
        public bool CheckConnection(string accessKey, string secretKey, out string resultMsg, out string accountId, Proxy proxy, string serviceUrl)
        {
            accountId = string.Empty;

            var connectionService = new AwsWorkspacesConnectionService(_clientConfig);
            var connectionTestResult = connectionService.TestConnection();

            resultMsg = connectionTestResult.ResultMessage;

            return connectionTestResult.Connected;
        }

        public async Task<Dictionary<string, AWSWorkspace>> GetDataAsync(WorkspaceFolderUnit folder)
        {
            var workspaces = new Dictionary<string, AWSWorkspace>();

            // A false result means the workspace store is empty, so an empty dictionary is
            // returned instead of building from sub-entity state alone.
            var workspaceStateUpdatedSuccessfully = await UpdateWorkspacesFullState();

            if (!workspaceStateUpdatedSuccessfully)
            {
                _logger.Warn("Workspaces full state has not been updated successfully. Returns an empty result.");
                return workspaces;
            }

            workspaces = BuildWorkspacesFromState();

            return workspaces;
        }

        /// <summary>
        /// Workspaces must be refreshed first, because the bundle and connection-status refreshes
        /// take their id lists from the stored workspace state.
        /// </summary>
        public async Task<bool> UpdateWorkspacesFullState()
        {
            await UpdateWorkspaceState();

            var workspacesState = _awsEntitiesStateProvider.GetWorkspacesState();

            // An empty AWS result does not clear the store, so this check can still pass on a
            // workspace set stored by an earlier run.
            if(!workspacesState.Any())
            {
                _logger.Warn("Workspaces collection is empty. Other entities will not be retrieved.");
                return false;
            }

            // The two refreshes run concurrently; each reads workspace state and writes its own
            // section of the store.
            await Task.WhenAll(
                UpdateConnectionStatusesState(),
                UpdateBundlesState()
                );

            return true;
        }

        /// <summary>
        /// Looks up related entities per workspace by BundleId, WorkspaceId or DirectoryId, so
        /// anything a collector has not yet stored is simply whatever the store returns for that
        /// key.
        /// </summary>
        public Dictionary<string, AWSWorkspace> BuildWorkspacesFromState()
        {
            var workspaces = new Dictionary<string, AWSWorkspace>();

            var workspacesState = _awsEntitiesStateProvider.GetWorkspacesState();

            if(!workspacesState.Any())
            {
                _logger.Warn("Workspaces collection is empty. Returns an empty result.");
                return workspaces;
            }

            foreach (var workspace in workspacesState.Values)
            {
                var workspaceBundleState = _awsEntitiesStateProvider.GetBundleState(workspace.BundleId);
                var workspaceConnectionStatuses = _awsEntitiesStateProvider.GetWorkspaceConnectionStatusState(workspace.WorkspaceId);
                var workspaceTags = _awsEntitiesStateProvider.GetWorkspaceTagsState(workspace.WorkspaceId);
                var workspaceDirectory = _awsEntitiesStateProvider.GetWorkspaceDirectoryState(workspace.DirectoryId);
                var directoryDescription = _awsEntitiesStateProvider.GetDirectoryDescriptionState(workspace.DirectoryId);
                var connectionAliases = _awsEntitiesStateProvider.GetCollectionAliasesState(workspace.DirectoryId);
                // Null when no directory is stored for the workspace; subnet ids that have no
                // stored subnet are dropped, so SubnetIds "a" and "b" with only "a" stored yield
                // one subnet.
                var subnets = workspaceDirectory?.SubnetIds.Select(_awsEntitiesStateProvider.GetSubnet).Where(s => s != null).ToList();

                var mappedWorkspace = workspace.ToAWSWorkspace();
                var mappedWorkspaceBundle = workspaceBundleState.ToAWSWorkspaceBundle();
                var mappedWorkspaceConnectionStatuses = workspaceConnectionStatuses.ToAWSWorkspaceConnectionStatus();
                var mappedWorkspaceTags = workspaceTags.ToAWSTags();
                var mappedMappedDirectoryDescription = directoryDescription.ToAWSDirectoryDescription();
                var mappedWorkspaceDirectory = workspaceDirectory.ToAWSWorkspaceDirectory();
                var mappedConnectionAliases = connectionAliases.ToAWSWorkspaceDirectoryConnectionAlias();
                var subnetsMapped = subnets.ToAWSSubnet();

                // Aliases hang off the directory and subnets off the directory description, so
                // each is attached only when its parent mapped to a non-null object.
                if (mappedWorkspaceDirectory != null)
                    mappedWorkspaceDirectory.ConnectionAliases = mappedConnectionAliases;
                if (mappedMappedDirectoryDescription != null)
                    mappedMappedDirectoryDescription.Subnets = subnetsMapped;
                mappedWorkspace.Bundle = mappedWorkspaceBundle;
                mappedWorkspace.ConnectionStatus = mappedWorkspaceConnectionStatuses;
                mappedWorkspace.Tags = mappedWorkspaceTags;
                mappedWorkspace.DirectoryDescription = mappedMappedDirectoryDescription;
                mappedWorkspace.WorkspaceDirectory = mappedWorkspaceDirectory;

                // Dictionary.Add throws on a repeated key, so two mapped workspaces with the same
                // WorkspaceId would abort the whole build.
                workspaces.Add(mappedWorkspace.WorkspaceId, mappedWorkspace);
            }

            return workspaces;
        }

        /// <summary>
        /// An empty fetch returns early without writing, leaving any previously stored workspaces
        /// in place.
        /// </summary>
        private async Task UpdateWorkspaceState()
        {
            var workspace = await GetCompleteWorkspacesAsync();

            if(!workspace.Any())
            {
                _logger.Warn("Workspaces collection is empty.");
                return;
            }

            _awsEntitiesStateProvider.SetWorkspacesState(workspace);
        }

        private async Task UpdateBundlesState()
        {
            // Despite the variable name, this collects each workspace's BundleId; workspaces
            // sharing a bundle repeat the same id, and the list is passed to the handler as is.
            var activeWorkspaceIds = _awsEntitiesStateProvider.GetWorkspacesState().Values.Select(w => w.BundleId).ToList();
            var bundles = await GetCompleteWorkspaceBundlesAsync(activeWorkspaceIds);
            _awsEntitiesStateProvider.SetBundlesState(bundles);
        }

        private async Task UpdateConnectionStatusesState()
        {
            // One id per stored workspace, used to request connection statuses only for workspaces
            // currently in state.
            var activeWorkspaceIds = _awsEntitiesStateProvider.GetWorkspacesState().Values.Select(w => w.WorkspaceId).ToList();
            var connectionStatuses = await GetCompleteWorkspacesConnectionStatusAsync(activeWorkspaceIds);
            _awsEntitiesStateProvider.SetConnectionStatusesState(connectionStatuses);
        }

        /// <summary>
        /// Starts the collectors that keep tags, directories and connection aliases current; Stop
        /// halts them in the same order.
        /// </summary>
        public void Start()
        {
            _tagsCollector.Start();
            _directoryCollector.Start();
            _connectionAliasesCollector.Start();
        }

        public void Stop()
        {
            _tagsCollector.Stop();
            _directoryCollector.Stop();
            _connectionAliasesCollector.Stop();
        }

        /// <summary>
        /// Returns the collector's refresh task so a caller can await an immediate tag refresh
        /// outside the collector's own schedule.
        /// </summary>
        public Task ForceUpdateTagsState()
        {
            return _tagsCollector.UpdateStateAsync();
        }

        /// <summary>
        /// Returns the directory collector's refresh task so a caller can await an immediate
        /// directory refresh.
        /// </summary>
        public Task ForceUpdateDirectoriesState()
        {
            return _directoryCollector.UpdateStateAsync();
        }

        /// <summary>
        /// Returns the connection-alias collector's refresh task so a caller can await an immediate
        /// alias refresh.
        /// </summary>
        public Task ForceUpdateConnectionAliases()
        {
            return _connectionAliasesCollector.UpdateStateAsync();
        }

        private async Task<IReadOnlyCollection<Workspace>> GetCompleteWorkspacesAsync()
        {
            var workspacesHandler = new DescribeWorkspacesHandler(_workspacesClient);

            // The handler returns one response per page of results.
            var workspacesResponse = await workspacesHandler.GetAllEntitiesAsync();

            // Flattens the pages into one list, so pages of 25 and 3 workspaces give 28.
            var workspaces = workspacesResponse.SelectMany(dwr => dwr.Workspaces).ToList();

            return workspaces;
        }

        private async Task<ICollection<WorkspaceBundle>> GetCompleteWorkspaceBundlesAsync(List<string> bundleIds)
        {
            // The handler is given the bundle ids to ask for, and the logger.
            var workspaceBundlesHandler = new DescribeWorkspaceBundlesHandler(_workspacesClient, _logger, bundleIds);

            var workspaceBundlesResponses = await workspaceBundlesHandler.GetAllEntitiesAsync();

            // Flattens the bundle pages into one list in the order the handler returned them.
            var workspaceBundles = workspaceBundlesResponses.SelectMany(cswbs => cswbs.Bundles).ToList();

            return workspaceBundles;
        }

        private async Task<ICollection<WorkspaceConnectionStatus>> GetCompleteWorkspacesConnectionStatusAsync(List<string> workspaceIds)
        {
            // The handler is given the workspace ids to ask for, and the logger.
            var connectionStatusesHandler = new DescribeWorkspacesConnectionStatusHandler(_workspacesClient, _logger, workspaceIds);

            var connectionStatusesResponses = await connectionStatusesHandler.GetAllEntitiesAsync();

            // Flattens the connection-status pages into one list before it is stored.
            var connectionStatuses = connectionStatusesResponses.SelectMany(wcss => wcss.WorkspacesConnectionStatus).ToList();

            return connectionStatuses;
        }
    }
}
