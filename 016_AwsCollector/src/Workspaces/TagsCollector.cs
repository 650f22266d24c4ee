/*
 * Periodically collects the tags of every known WorkSpaces workspace and publishes them to the
 * shared entity state. A timer calls UpdateStateCallback, which runs UpdateStateAsync; that reads
 * the workspace ids from the state provider and issues one DescribeTags request per id through
 * BatchRunner, with a batch size of 10. Per-workspace failures are logged and marked unsuccessful,
 * only successful results are written back through SetTagsState, and nothing is written if every
 * request failed. Nothing runs until Start is called, and Stop pauses collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using AwsCollector.Models;
using AwsCollector.Workspaces.Models;
using Amazon.WorkSpaces;
using Amazon.WorkSpaces.Model;
using log4net;
using A;

namespace AwsCollector.Workspaces
{
    public class TagsCollector : ICollector
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int MaxDescribeTagsInstancesRequests = 10;

        private readonly AWSClientConfig _awsClientConfig;
        private readonly AWSWorkspacesCollectorConfiguration _waCollectorConfig;
        private readonly AmazonWorkSpacesClient _waClient;
        private readonly AwsEntitiesStateProvider _awsEntitiesStateProvider;
        private readonly Timer _updateStateTimer;
        private readonly BatchRunner _awsApiInvoker;

        public TagsCollector(AwsEntitiesStateProvider awsEntitiesStateProvider, AWSClientConfig config, AWSWorkspacesCollectorConfiguration collectorConfig)
        {
            _awsClientConfig = config;
            _waCollectorConfig = collectorConfig;

            _waClient = AwsClientFactory<AmazonWorkSpacesClient>.CreateClient(_awsClientConfig);
            _awsEntitiesStateProvider = awsEntitiesStateProvider;
            // Due time and period are both infinite, so the timer is created disabled and only
            // Start arms it.
            _updateStateTimer = new Timer(UpdateStateCallback, null, Timeout.Infinite, Timeout.Infinite);
            _awsApiInvoker = new BatchRunner();            
        }

        public void Start()
        {
            Log.Debug("TagsCollector is started.");

            // A due time of 0 runs the first update at once, then one runs every
            // CollectionInterval; Convert.ToInt32 throws if the interval exceeds int.MaxValue
            // milliseconds.
            _updateStateTimer.Change(0, Convert.ToInt32(_waCollectorConfig.CollectionInterval.TotalMilliseconds));
        }

        public void Stop()
        {
            Log.Debug("TagsCollector is stopped.");

            _updateStateTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public async Task UpdateStateAsync()
        {
            var responses = await DescribeTagsForAllWorkspacesAsync();
            
            // All returns true for an empty collection, so when no workspaces are known this
            // warning is logged and the previous tags state is kept.
            if (responses.All(r => !r.Value.Success))
            {
                Log.Warn("All DescribeTags() requests are failed. Tags state will not be updated.");
                return;
            }

            // For example, with 3 workspaces where one request fails, the new state has 2 entries
            // and the failed workspace is left out.
            var tagsState = responses.Where(r => r.Value.Success).ToDictionary(r => r.Key, r => r.Value.Data);
            _awsEntitiesStateProvider.SetTagsState(tagsState);
        }

        private async Task<Dictionary<string, ExtendedSdkResponse<ICollection<Tag>>>> DescribeTagsForAllWorkspacesAsync()
        {
            var workspacesIds = _awsEntitiesStateProvider.GetWorkspacesState().Keys.ToList();

            var tasks = workspacesIds.Select(DescribeTagsForWorkspaceAsync).ToList();
            var responses = await _awsApiInvoker.RunInBatchesAsync(tasks, MaxDescribeTagsInstancesRequests);
            
            // This flattens the per-batch results into one dictionary; keys are workspace ids
            // taken from the state dictionary's keys, so each appears once.
            return responses
                .SelectMany(r => r.Value)
                .ToDictionary(r => r.Key, r => r.Value);
        }

        private async Task<KeyValuePair<string, ExtendedSdkResponse<ICollection<Tag>>>> DescribeTagsForWorkspaceAsync(string workspaceId)
        {
            var request = new DescribeTagsRequest
            {
                ResourceId = workspaceId
            };

            // Any exception is caught and turned into a success:false result, so one failing
            // workspace does not fail the whole batch.
            try
            {
                var response = await _waClient.DescribeTagsAsync(request);

                return new KeyValuePair<string, ExtendedSdkResponse<ICollection<Tag>>>(workspaceId, new ExtendedSdkResponse<ICollection<Tag>>(success: true, data: response.TagList));
            }
            catch (Exception e)
            {
                Log.Warn($"Failed to collect Tags for WorkspaceId = {workspaceId}.", e);
            }

            return new KeyValuePair<string, ExtendedSdkResponse<ICollection<Tag>>>(workspaceId, new ExtendedSdkResponse<ICollection<Tag>>(success: false));
        }

        /// <summary>
        /// This adapts the TimerCallback signature to the async update; the state argument is
        /// always null.
        /// </summary>
        private async void UpdateStateCallback(object unused)
        {
            await UpdateStateAsync();
        }
    }
}
