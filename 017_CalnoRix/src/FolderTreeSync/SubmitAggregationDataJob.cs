/*
 * Uploads the latest aggregation snapshot from the record store on a repeating schedule while
 * independent-site mode is on. Each run loads the records and skips the upload when there are none
 * or when they are the same object already uploaded. Otherwise it uploads them and remembers that
 * object. Failures are logged and the run ends, so the next run tries again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.General;

namespace FolderTreeSync
{
  internal class SubmitAggregationDataJob : RepetitiveJob
  {
    private static readonly ILog log = LogManager.GetLogger("SubmitAggregationDataJob");

    private readonly IRecordDataStore m_aggregationDataStorage;
    private readonly IIndependentSitesHelper m_independentSitesHelper;
    private readonly IRecordUploader m_aggregationDataSubmitter;

    private IReadOnlyCollection<ZalriVioRecordData> LastSubmittedData { get; set; } = null!;

    public SubmitAggregationDataJob(IRecordDataStore aggregationDataStorage, IIndependentSitesHelper independentSitesHelper, IRecordUploader aggregationDataSubmitter)
    {
      m_aggregationDataStorage = aggregationDataStorage ?? throw new ArgumentNullException("aggregationDataStorage");

      m_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException("independentSitesHelper");

      m_aggregationDataSubmitter = aggregationDataSubmitter ?? throw new ArgumentNullException("aggregationDataSubmitter");
    }
    
    protected override TimeSpan GetJobInterval()
    {
      return TimeSpan.FromSeconds(5);
    }

    protected override void DoJob(CancellationToken token)
    {
      // Blocks the job thread until the async upload finishes. ConfigureAwait(false) below keeps
      // the continuation from needing a captured context that this blocked thread may hold.
      DoJobAsync(token).GetAwaiter().GetResult();
    }

    private async Task DoJobAsync(CancellationToken token)
    {
      try
      {
        if (!m_independentSitesHelper.IsIndependentSiteMode)
        {
          log.VerboseFormat("event_name=SkippingSubmitOfAggregationDataDueToDisabledIndependentSiteMode");

          return;
        }

        var data = m_aggregationDataStorage.LoadRecords();

        if (data == null)
        {
          log.Debug("event_name=SkippingSubmitOfAggregationDataDueToMissingData");

          return;
        }

        // no need to submit the identical data twice and to increase backend load
        if (ReferenceEquals(data, LastSubmittedData))
        {
          log.Debug("event_name=SkippingSubmitOfAggregationDataDueToStaleData");

          return;
        }

        await m_aggregationDataSubmitter.UploadRecordsAsync(data, token).ConfigureAwait(false);

        // This is set only after a successful upload, so a failed or cancelled upload is retried
        // on the next run.
        LastSubmittedData = data;
      }
      catch (Exception ex)
      {
        // Every exception, cancellation included, is logged and swallowed here instead of being
        // thrown out of DoJob.
        log.Error("event_name=SubmitAggregationDataJobFailed", ex);
      }
    }
  }
}
