/*
 * Deduplicates concurrent download requests for the same SBA. The first caller for an id registers
 * a TaskCompletionSource in a shared concurrent dictionary and starts a background download
 * through the remediator. Later callers with that id await the same source. Each caller waits only
 * as long as the helper's completion check allows, and gets a timeout response otherwise. Entries
 * are removed five minutes after their download starts, and each result, timeouts included, is
 * reported to the stats controller when one is present.
 */
using System;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Domain;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client.ScriptBasedActions.SupportingClasses;
using CalnoRix.ZalriVio.Stats;
using CalnoRix.ZalriVio.Store.Domain;

namespace CalnoRix.ZalriVio.Client
{
	public class SbaDownloadManager : ISbaDownloadManager
	{
		private readonly IStatsController _statsController;

		private static readonly ILog logger = LogManager.GetLogger("SbaDownloadManager");
		private readonly ISBARemediator _remediator;
		private readonly ISbaDownloadManagerHelper _downloadManagerHelper;
		/// <summary>
		/// Keyed by SBA id, this holds the pending or finished download for that id, so repeat
		/// requests within five minutes reuse the first result instead of downloading again.
		/// </summary>
		private readonly ConcurrentDictionary<string, TaskCompletionSource<SbaRemediateResponse>> _dictionaryOfTasks;


		public SbaDownloadManager(IStatsController statsController, ISBARemediator remediator, ISbaDownloadManagerHelper downloadManagerHelper)
		{
			_remediator = remediator ?? throw new ArgumentNullException(nameof(remediator));
			_downloadManagerHelper = downloadManagerHelper ?? throw new ArgumentNullException(nameof(downloadManagerHelper));
			// Unlike the other dependencies, statsController may be null, and StatsReportDownload
			// then skips reporting.
			_statsController = statsController;
			_dictionaryOfTasks = new ConcurrentDictionary<string, TaskCompletionSource<SbaRemediateResponse>>();
		}

		public async Task<SbaRemediateResponse> DownloadSba(SBAVersion sba)
		{
			logger.Debug("download sba request sbaId=" + sba.SBAId);
			TaskCompletionSource<SbaRemediateResponse> tcs = new TaskCompletionSource<SbaRemediateResponse>();
			
			// TryAdd succeeds for only one caller per id, so only that caller starts a download.
			if (_dictionaryOfTasks.TryAdd(sba.SBAId, tcs ))
			{
				logger.Debug("adding sba to dictionary sbaId="+ sba.SBAId);
				SBACloudRequest cloudRequest = CreateSbaCloudRequest(sba.SBADescriptor);
				Task<SbaRemediateResponse> task = DownloadItemSbaCloudRequest(cloudRequest, tcs);
		 
				// The first caller awaits the download task, while others await tcs.Task; both end
				// with the same result, because the download body sets tcs in its finally block.
				return await WaitForADownloadTask(task, sba.SBAId);
			}

			// This is reached when the id was already present; TryGetValue can still fail if
			// RemoveWithDelay removed the entry between the two calls.
			if (_dictionaryOfTasks.TryGetValue(sba.SBAId, out var tcsr))
			{
				return await WaitForADownloadTask(tcsr.Task, sba.SBAId);
			}

			// When the entry is gone, no new download is started, and success is inferred only
			// from whether the helper reports the SBA as downloaded and used.
			bool isSbaOnMachine = _downloadManagerHelper.IsDownloadedAndUsed(sba.SBAId);
			logger.Debug($"sba is not in dictionary sbaId={sba.SBAId} IsDownloadedAndUsed={isSbaOnMachine}");
			return new SbaRemediateResponse()
			{
				State = isSbaOnMachine ? SbaDownloadState.RemediationSuccess : SbaDownloadState.DownloadFailed,
				Error = isSbaOnMachine ? "" : "Failed Downloading the SBA.",
				SbaId = sba.SBAId
			};
		}



		private SBACloudRequest CreateSbaCloudRequest(SBADescriptor sbaDescriptor)
		{
			return new SBACloudRequest(SBACloudRequestType.Download, sbaDescriptor) {IsBackgroundOperation = true};
		}

		
		private Task<SbaRemediateResponse> DownloadItemSbaCloudRequest(SBACloudRequest cloudRequest, TaskCompletionSource<SbaRemediateResponse> tcs)
		{
			// DownloadItems is a blocking call, so it runs on a pool thread, and the caller waits
			// on the returned task rather than on the call itself.
			var taskToExecute = Task.Factory.StartNew<SbaRemediateResponse>(() =>

			{
				SbaRemediateResponse result = null;

				try
				{
					logger.Debug("DownloadItems start sbaId=" + cloudRequest.SBADescriptor.SBAId);
					_remediator.DownloadItems(new List<SBACloudRequest>() { cloudRequest }, true);
					logger.Debug("DownloadTask finished sbaId=" + cloudRequest.SBADescriptor.SBAId);

					result = new SbaRemediateResponse() {State = SbaDownloadState.RemediationSuccess, SbaId = cloudRequest.SBADescriptor.SBAId};
					
				}
				catch (Exception ex)
				{
					logger.Debug("DownloadTask error sbaId=" + cloudRequest.SBADescriptor.SBAId, ex);

					result = new SbaRemediateResponse() {State = SbaDownloadState.DownloadFailed, Error = ex.Message, SbaId = cloudRequest.SBADescriptor.SBAId};
				}
				finally
				{
					// Running in finally means stats and tcs completion happen on both success and
					// failure, which releases every caller waiting on the shared source.
					StatsReportDownload(result);

					tcs.SetResult(result);
				}

				return result;
			});


			// The five-minute removal timer starts when the download is launched, not when it
			// finishes, and its task is not awaited.
			var task = RemoveWithDelay(cloudRequest.SBADescriptor.SBAId);
			return taskToExecute;
		}

		/// <summary>
		/// remove sbaId from dictionary after a delay then not trying to download more than once
		/// </summary>
		private async Task RemoveWithDelay(string sbaId)
		{
			try
			{
				await Task.Delay(TimeSpan.FromMinutes(5));
				var result = _dictionaryOfTasks.TryRemove(sbaId, out _);
				logger.Debug("RemoveWithDelay sbaId=" + sbaId);
			}
			catch (Exception e)
			{
				logger.Debug("RemoveWithDelay error sbaId=" + sbaId, e);
			}
		}

		/// <summary>
		/// wait for a sba task or return timeout
		/// </summary>
		private async Task<SbaRemediateResponse> WaitForADownloadTask(Task<SbaRemediateResponse> taskTcs, string sbaId)
		{
			// The helper decides whether the task finished within its Timeout, which the message
			// below states in seconds.
			if (await _downloadManagerHelper.IsTaskCompletedOnTime(taskTcs))
			{
				//task finished, no need to wait
				var result = await taskTcs;
				logger.Debug("task completed on time sbaId=" + result.SbaId);
				return result;
			}

			//wait for download sync -> timeout
			var sbaRemediateResponse = new SbaRemediateResponse()
			{
				Error = $"Exceeded timeout {_downloadManagerHelper.Timeout} seconds on trying to download the SBA, please try again later.",
				State = SbaDownloadState.DownloadFailedTimeout,
				SbaId = sbaId

			};
			// A timeout is reported once per waiting caller while the download keeps running and
			// later reports its own result, so one id can yield several stats events.
			StatsReportDownload( sbaRemediateResponse);
					
			return sbaRemediateResponse;
		}

		private void StatsReportDownload(SbaRemediateResponse response)
		{
			if (_statsController == null)
				return;
			
			// sba_isDownloadedAndUsed is queried from the helper at report time, so it reflects
			// the machine state after the attempt rather than before it.
			_statsController.ReportEvent("SBADownload", "SbaDownloadManager", "Result trying to download missing SBA",
				new Tuple<string, object>("success", response.State ==  SbaDownloadState.RemediationSuccess),
				new Tuple<string, object>("error", response.Error),
				new Tuple<string, object>("timeout_seconds",_downloadManagerHelper.Timeout),
				new Tuple<string, object>("sba_id",response.SbaId),
				new Tuple<string, object>("sba_isDownloadedAndUsed",_downloadManagerHelper.IsDownloadedAndUsed(response.SbaId)));
		}
	}
}
