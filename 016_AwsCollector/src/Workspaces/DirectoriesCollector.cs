/*
 * Keeps shared state about the directories behind known WorkSpaces, and the subnets they use, up
 * to date on a timer. The timer stays idle until Start, then calls UpdateStateAsync once per
 * interval. That method reads directory ids from the workspace state in the shared provider and
 * queries WorkSpaces and Directory Service for them in parallel, storing both results. It then
 * asks EC2 for the subnets named by the just-stored workspace directories, so this step depends on
 * that store. Each query goes through a handler, and the handler's responses are flattened into
 * one list.
 */
using AwsCollector.Models;
using AwsCollector.Workspaces.RichAmazonEntitityHandlers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Amazon.EC2;
using Amazon.DirectoryService;
using Amazon.WorkSpaces;

namespace AwsCollector.Workspaces
{
    public class DirectoriesCollector: ICollector
    {
        private readonly AWSClientConfig _awsClientConfig;
        private readonly AWSWorkspacesCollectorConfiguration _awsCollectorConfig;

        /// <summary>
        /// Drives collection; it is created disabled and is only armed by Start.
        /// </summary>
        private readonly Timer _collectionsTimer;

        private readonly AmazonWorkSpacesClient _wsClient;
        private readonly AmazonEC2Client _ec2Client;
        private readonly AmazonDirectoryServiceClient _dsClient;

        private readonly AwsEntitiesStateProvider _awsEntitiesStateProvider;

        public DirectoriesCollector(AwsEntitiesStateProvider awsEntitiesStateProvider,
                                AWSClientConfig config,
                                AWSWorkspacesCollectorConfiguration collectorConfig)
        {
            _awsClientConfig = config;
            _awsCollectorConfig = collectorConfig;

            _wsClient = A.AwsClientFactory<AmazonWorkSpacesClient>.CreateClient(_awsClientConfig);
            _dsClient = A.AwsClientFactory<AmazonDirectoryServiceClient>.CreateClient(_awsClientConfig);
            _ec2Client = A.AwsClientFactory<AmazonEC2Client>.CreateClient(_awsClientConfig);
            
            _awsEntitiesStateProvider = awsEntitiesStateProvider;

            // Both times are infinite, so nothing runs before Start is called.
            _collectionsTimer = new Timer(OnCollectionTimerCallback, null, Timeout.Infinite, Timeout.Infinite);
        }

        private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        public void Start()
        {
            Logger.Debug("DirectoriesCollector is started.");
            // A due time of 0 runs the first collection at once, then repeats each interval; for
            // example, 5 minutes gives 300000 ms. Convert.ToInt32 throws an OverflowException for
            // intervals above Int32.MaxValue milliseconds (about 24.8 days).
            _collectionsTimer.Change(0, Convert.ToInt32(_awsCollectorConfig.CollectionInterval.TotalMilliseconds));
        }

        public void Stop()
        {
            Logger.Debug("DirectoriesCollector is stopped.");
            // Infinite due time and period disarm the timer, but a collection already running is
            // not cancelled.
            _collectionsTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public async Task UpdateStateAsync()
        {
            var directoriesTask = GetWorkspaceDirectoriesAsync();
            var directoryDescriptionsTask = GetDirectoryDescriptionsAsync();

            // Both lookups read only workspace state, so they can run together.
            await Task.WhenAll(directoriesTask, directoryDescriptionsTask);

            var directories = await directoriesTask;
            _awsEntitiesStateProvider.SetWorkspaceDirectoriesState(directories);

            var directoryDescriptions = await directoryDescriptionsTask;
            _awsEntitiesStateProvider.SetDirectoryDescriptionsState(directoryDescriptions);

            // GetSubnetsAsync reads the workspace directory state set above, so it must come after
            // SetWorkspaceDirectoriesState.
            var subnets = await GetSubnetsAsync();
            _awsEntitiesStateProvider.SetSubnetsState(subnets);
        }

        private async Task<ICollection<Amazon.WorkSpaces.Model.WorkspaceDirectory>>
                    GetWorkspaceDirectoriesAsync()
        {
            var workspaces = _awsEntitiesStateProvider.GetWorkspacesState().Values;
            // Workspaces that share a directory produce one id, so each directory is requested
            // once.
            var directoryIds = workspaces.Select(w => w.DirectoryId).Distinct().ToList();

            var responses = await new DescribeWorkspaceDirectoriesHandler(_wsClient,
                                                                          Logger,
                                                                          directoryIds).GetAllEntitiesAsync();

            return responses.SelectMany(r => r.Directories).ToList();
        }

        private async Task<ICollection<Amazon.DirectoryService.Model.DirectoryDescription>>
                    GetDirectoryDescriptionsAsync()
        {
            var workspaces = _awsEntitiesStateProvider.GetWorkspacesState().Values;
            var directoryIds = workspaces.Select(w => w.DirectoryId).Distinct().ToList();

            var responses = await new DescribeDirectoriesHandler(_dsClient,
                                                                 Logger,
                                                                 directoryIds).GetAllEntitiesAsync();

            return responses.SelectMany(r => r.DirectoryDescriptions).ToList();
        }

        private async Task<ICollection<Amazon.EC2.Model.Subnet>> GetSubnetsAsync()
        {
            var directories = _awsEntitiesStateProvider.GetWorkspaceDirectoriesState().Values;
            // Subnet ids are collected from every stored directory and de-duplicated before the
            // EC2 query.
            var subnetIds = directories.SelectMany(d => d.SubnetIds).Distinct().ToList();

            var responses = await new DescribeSubnetsHandler(_ec2Client,
                                                             Logger,
                                                             subnetIds).GetAllEntitiesAsync();

            return responses.SelectMany(r => r.Subnets).ToList();
        }

        /// <summary>
        /// Runs from the timer each period, with the state argument unused.
        /// </summary>
        private async void OnCollectionTimerCallback(object state)
        {
            await UpdateStateAsync();
        }
    }
}
