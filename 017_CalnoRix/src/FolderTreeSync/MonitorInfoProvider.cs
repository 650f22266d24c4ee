/*
 * Answers monitor-info requests with the console's root folder path and the monitor version, and
 * reports any failure as an error response instead of throwing.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.Services;

namespace FolderTreeSync
{
	internal class MonitorInfoProvider : IJsonGetMonitorInfoProvider
	{
		private readonly ISystem m_System;

		public MonitorInfoProvider()
		{
			// Resolved once, at construction, so the service must be registered before this
			// provider is created.
			m_System = ServiceDirector.GetService<ISystem>();
		}

		public GetMonitorInfoResponse GetMonitorInfo(string requestId)
		{
			GetMonitorInfoResponse retVal = new GetMonitorInfoResponse();
			try
			{
				// When the system is not a paConsoleEngine the path is null. A null FolderTree or
				// RootFolder throws and is handled below.
				retVal.MonitorInfo = new GetMonitorInfo
				{
					RootFolderPath = (m_System as paConsoleEngine)?.FolderTree.RootFolder.Path,
					Version = Utils.MonitorVersion.ToString()
				};
				retVal.Success = true;
			}
			catch (Exception e)
			{
				// Logs the request ID, message and stack trace before the error fields are filled
				// in. Success is then false, with the general error code.
				QueryAPIPerformanceLogger.ReportError("Error", null, null, new Tuple<string, object>("requestId", requestId), new Tuple<string, object>("errorMsg", e.Message), new Tuple<string, object>("stackTrace", e.StackTrace));

				retVal.Success = false;
				retVal.Error = e.Message;
				retVal.ErrorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
			}

			return retVal;
		}
	}
}
