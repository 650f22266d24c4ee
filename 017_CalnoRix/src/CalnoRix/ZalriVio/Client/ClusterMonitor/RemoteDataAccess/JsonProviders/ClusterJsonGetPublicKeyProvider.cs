/*
 * Serves the login manager's public key to JSON callers. The manager is resolved from
 * ServiceDirector once per instance. Any failure is reported to the performance logger with the
 * request id and returned as an unsuccessful response carrying the general error code, never
 * thrown.
 */
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Common.Json;
using CalnoRix.ZalriVio.Schema.Queries;
using System;
using System.Security.Principal;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonGetPublicKeyProvider : IJsonGetPublicKeyProvider
    {
        private readonly ILoginViaMonitorManager _loginManager;

        public ClusterJsonGetPublicKeyProvider()
        {
            _loginManager = CalnoRix.Services.ServiceDirector.GetService<ILoginViaMonitorManager>();
        }

        #region IJsonGetPublicKeyProvider Members


        /// <summary>
        /// On failure PublicKeyInfo is left unset and Error holds only the exception message; the
        /// stack trace goes only to the performance logger.
        /// </summary>
        public GetPublicKeyResponse GetPublicKey(string requestId)
        {
            var response = new GetPublicKeyResponse();
            try
            {
                response.PublicKeyInfo = _loginManager.GetPublicKey();
                response.Success = true;
            }
            catch (Exception ex)
            {
                QueryAPIPerformanceLogger.ReportError("Error", null, null,
                                Tuple.Create("requestId", (object)requestId),
                                Tuple.Create("errorMsg", (object)ex.Message),
                                Tuple.Create("stackTrace", (object)ex.StackTrace));
                response.Success = false;
                response.Error = ex.Message;
                response.ErrorCode = Convert.ToInt32(SolVEGeneralErrors.GeneralError);
            }

            return response;
        }

        #endregion
    }
}
