/*
 * Collects WorkSpaces connection aliases for each directory used by known workspaces and stores
 * them in shared state on a timer. Each tick calls UpdateStateAsync. It reads the workspaces state
 * and takes the distinct directory ids. It then builds one describe task per directory and hands
 * them to a batch runner with a limit of ten. The results are flattened into a dictionary keyed by
 * directory id. A failure for one directory is logged and marked unsuccessful rather than thrown,
 * and only successful entries are written back to the state provider.
 */
using AwsCollector.Models;
using AwsCollector.Workspaces.Models;
using AwsCollector.Workspaces.RichAmazonEntitityHandlers;
using Amazon.WorkSpaces;
using Amazon.WorkSpaces.Model;
using A;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace AwsCollector.Workspaces
{
	public class ConnectionAliasesCollector : ICollector
	{
		/// <summary>
		/// Batch size passed to the runner along with the per-directory describe tasks.
		/// </summary>
		private const int CONCURRENT_DESCRIBE_REQUESTS = 10;
        private readonly AWSClientConfig _config;
        private readonly AWSWorkspacesCollectorConfiguration _collectorConfig;
        private readonly AmazonWorkSpacesClient _workspacesClient;
        private readonly AwsEntitiesStateProvider _awsEntitiesStateProvider;
        private readonly Timer _workspacesQueryTimer;
        private readonly BatchRunner _concurrentRequestsLimiter = new BatchRunner();
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


		public ConnectionAliasesCollector(AwsEntitiesStateProvider awsEntitiesStateProvider,
			AWSClientConfig config,
			AWSWorkspacesCollectorConfiguration collectorConfig)
		{
			_config = config;
			_collectorConfig = collectorConfig;
			_workspacesClient = AwsClientFactory<AmazonWorkSpacesClient>.CreateClient(_config);
			_awsEntitiesStateProvider = awsEntitiesStateProvider;
			// The timer is created disabled, so nothing runs until Start sets its schedule.
			_workspacesQueryTimer = new Timer(OnTimerTick, null, Timeout.Infinite, Timeout.Infinite);
		}

		public void Start()
		{
			_logger.Debug($"{nameof(ConnectionAliasesCollector)} is started.");
			// A due time of 0 fires the first collection at once, then repeats every
			// CollectionInterval. Convert.ToInt32 rounds the milliseconds and throws
			// OverflowException for intervals beyond Int32.MaxValue milliseconds.
			var ignored = _workspacesQueryTimer.Change(0, Convert.ToInt32(_collectorConfig.CollectionInterval.TotalMilliseconds));
		}

		public void Stop()
		{
			_logger.Debug($"{nameof(ConnectionAliasesCollector)} is stopped.");
			// Setting both due time and period to infinite stops further ticks, but a callback
			// already running carries on.
			_workspacesQueryTimer.Change(Timeout.Infinite, Timeout.Infinite);
		}

		public async Task UpdateStateAsync()
		{
			var describeConnectionAliasesResponses = await DescribeAllConnectionAliases();

			// All returns true on an empty dictionary, so when no workspaces are known the warning
			// is logged and the previous state is left as it was.
			var allFailed = describeConnectionAliasesResponses.All(kv => !kv.Value.Success);

			if (allFailed)
			{
				_logger.Warn("All DescribeConnectionAliases() requests are failed. Connection aliases state will not be updated.");
			}
			else
			{
				// Failed directories are dropped: with three directories of which one fails, the
				// state receives two entries holding their alias lists.
				var successfulDescribeConnectionAliasesResponses = describeConnectionAliasesResponses.Where(kv => kv.Value.Success).ToDictionary(kv => kv.Key, kv => kv.Value.Data);
				_awsEntitiesStateProvider.SetCollectionAliasesState(successfulDescribeConnectionAliasesResponses);
			}
		}

        private async Task<Dictionary<string, ExtendedSdkResponse<ICollection<ConnectionAlias>>>> DescribeAllConnectionAliases()
        {
            // Several workspaces can share one directory, so Distinct keeps it to one request per
            // directory id.
            var directoryIds = _awsEntitiesStateProvider.GetWorkspacesState()
                .Select(kv => kv.Value.DirectoryId)
                .Distinct()
                .ToList();

            var allRequests = GetConnectionAliasRequestsTasks(directoryIds);

            var kvps = await _concurrentRequestsLimiter.RunInBatchesAsync(
                allRequests,
                CONCURRENT_DESCRIBE_REQUESTS);

            // Each batch result carries its own pairs, and flattening merges them into one
            // dictionary keyed by directory id.
            var responses = kvps
                .SelectMany(kv => kv.Value)
                .ToDictionary(kv => kv.Key, kv => kv.Value);

            return responses;
        }

        private ICollection<Task<KeyValuePair<string, ExtendedSdkResponse<ICollection<ConnectionAlias>>>>> GetConnectionAliasRequestsTasks(ICollection<string> connectionAliaIds)
        {
            return connectionAliaIds
                   .Select(async libraryId =>
                   {
                       // Any exception is caught here, so a failing directory yields an
                       // unsuccessful entry with null data instead of faulting the batch.
                       try
                       {
                           var responses = await DescribeConnectionAliases(libraryId);
                           return new KeyValuePair<string, ExtendedSdkResponse<ICollection<ConnectionAlias>>>(libraryId, new ExtendedSdkResponse<ICollection<ConnectionAlias>>(true, responses));
                       }
                       catch (Exception exc)
                       {
                           _logger.Warn($"Failed to collect Connection Aliases for DirectoryId = {libraryId}.", exc);
                       }
                       return new KeyValuePair<string, ExtendedSdkResponse<ICollection<ConnectionAlias>>>(libraryId, new ExtendedSdkResponse<ICollection<ConnectionAlias>>(false, null));
                   })
                   .ToList();
        }

        private async Task<List<ConnectionAlias>> DescribeConnectionAliases(string directoryId)
        {
            var handler = new DescribeConnectionAliasesHandler(_workspacesClient, _logger, directoryId);
             var describeConnectionAliasesResponses = await handler.GetAllEntitiesAsync();

            // The handler returns a collection of responses whose alias lists are concatenated;
            // responses holding 3 and 2 aliases give a list of 5.
            return describeConnectionAliasesResponses.SelectMany(c => c.ConnectionAliases).ToList();
        }

        private async void OnTimerTick(object state)
        {
            // Runs from the timer callback, with no caller awaiting the returned work.
            await UpdateStateAsync();
        }

    }
}
