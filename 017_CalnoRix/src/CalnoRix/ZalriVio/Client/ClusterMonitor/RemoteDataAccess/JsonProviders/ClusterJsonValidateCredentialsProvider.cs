/*
 * Checks credentials through a login manager that is resolved from the service directory, and
 * wraps the outcome in a response contract. ValidateCredentials stores the manager's result and
 * marks success. A ValidateCredentialsException supplies its own error code, and any other
 * exception gets the general error code. Both failure paths log the error and report the request
 * id, message and stack trace, then return the response instead of throwing.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology.Models;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterJsonValidateCredentialsProvider : IJsonValidateCredentialsProvider
    {
        private readonly ILoginViaMonitorManager _loginManager;
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        public ClusterJsonValidateCredentialsProvider()
        {
            // The manager is looked up once, when the object is constructed, and that same
            // instance serves every later call.
            _loginManager = ServiceDirector.GetService<ILoginViaMonitorManager>();
        }

        public ValidateCredentialsResponse ValidateCredentials(ValidateCredentialsRequest request)
        {
            ValidateCredentialsResponse responseContract = new ValidateCredentialsResponse();

            try
            {
                responseContract.ValidateCredentialsInfo = _loginManager.ValidateCredentials(request);
                // Success is set only after the manager returns; if it throws,
                // ValidateCredentialsInfo stays unassigned.
                responseContract.Success = true;
            }
            catch (ValidateCredentialsException ex)
            {
                SetErrorInfoToResponseContract(responseContract, ex);
                // ErrorCode is set here because the helper fills in only Success and Error.
                responseContract.ErrorCode = (int)ex.ValidateCredentialsErrorCode;

                _log.Error($"Failed to valid credentials due to {ex.Message}", ex);

                QueryAPIPerformanceLogger.ReportError("Error", null, null,
                     Tuple.Create<string, object>("requestId", request.headers.requestId)
                   , Tuple.Create<string, object>("errorMsg", ex.Message)
                   , Tuple.Create<string, object>("stackTrace", ex.StackTrace)
                  );
            }
            catch (Exception ex)
            {
                SetErrorInfoToResponseContract(responseContract, ex);
                // Unexpected failures share one general error code, so callers cannot tell them
                // apart by code.
                responseContract.ErrorCode = (int)SolVEGeneralErrors.GeneralError;

                _log.Error($"Failed to valid credentials due to {ex.Message}", ex);

                QueryAPIPerformanceLogger.ReportError("Error", null, null,
                     Tuple.Create<string, object>("requestId", request.headers.requestId)
                   , Tuple.Create<string, object>("errorMsg", ex.Message)
                   , Tuple.Create<string, object>("stackTrace", ex.StackTrace)
                  );
            }

            return responseContract;
        }

        /// <summary>
        /// Unlike the topology provider's error path, Error here holds only the message, with no
        /// stack trace.
        /// </summary>
        private static void SetErrorInfoToResponseContract(BaseResponse responseContract, Exception exception)
        {
            responseContract.Success = false;
            responseContract.Error = exception.Message;
        }
    }
}
