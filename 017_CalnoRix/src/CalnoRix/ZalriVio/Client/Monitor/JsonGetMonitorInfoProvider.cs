/*
 * Builds the reply to a getMonitorInfo JSON request, holding the monitor version and, when
 * available, the root folder path. The ISystem service is fetched once from the service director
 * at construction. The root path is only filled when that service is a paConsoleEngine, and is
 * null otherwise. Exceptions in the try block become a failed response rather than propagating.
 */
using System;

using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using static CalnoRix.ZalriVio.Utils;

namespace CalnoRix.ZalriVio.Client.Monitor
{
    /// <summary>
    /// Json getMonitorInfo handling operations
    /// </summary>
    internal class JsonGetMonitorInfoProvider : IJsonGetMonitorInfoProvider
    {
        private readonly ISystem system;

        /// <summary>
        /// Initializing the provider instance
        /// </summary>
        public JsonGetMonitorInfoProvider()
        {
            this.system = CalnoRix.Services.ServiceDirector.GetService<ISystem>();
        }

        /// <summary>
        /// Gets the monitor info
        /// </summary>
        /// <param name="requestId">The request id</param>
        /// <returns>The monitor info</returns>
        public GetMonitorInfoResponse GetMonitorInfo(string requestId)
        {
            var monitorInfoResponse = new GetMonitorInfoResponse();
            try
            {
                // Any exception thrown while reading the folder tree or formatting the version is
                // handled by the catch below.
                monitorInfoResponse.MonitorInfo = new GetMonitorInfo
                {
                    RootFolderPath = this.system is CalnoRix.ZalriVio.Client.paConsoleEngine paConsoleEngine ? paConsoleEngine.FolderTree.RootFolder.Path : null,
                    Version = MonitorVersion.ToString()
                };
                monitorInfoResponse.Success = true;
            }
            catch (Exception ex)
            {
                // The request id, message and stack trace are sent to the performance logger
                // before the error fields are set.
                QueryAPIPerformanceLogger.ReportError("Error", null, null, Tuple.Create("requestId", requestId as object), Tuple.Create("errorMsg", ex.Message as object), Tuple.Create("stackTrace", ex.StackTrace as object));
                monitorInfoResponse.Success = false;
                monitorInfoResponse.Error = ex.Message;
                // The error code is the numeric value of the general error enum member.
                monitorInfoResponse.ErrorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
            }

            return monitorInfoResponse;
        }
    }
}
