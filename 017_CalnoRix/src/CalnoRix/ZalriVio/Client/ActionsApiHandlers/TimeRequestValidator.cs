/*
 * Rejects requests whose requestTime, in epoch seconds, is 300 or more seconds before now.
 */
using CalnoRix.ZalriVio;
using System;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;



namespace CalnoRix.ZalriVio.Client.ActionsApiHandlers
{
    public class TimeRequestValidator<T> : RequestValidatorBase<T> where T : ActionRequestBase
    {
        private const long RequestTimeOutThreshold = 300; //in seconds

        public override ActionsAPIErrorCode ErrorCode => ActionsAPIErrorCode.InvalidTime;

        protected override bool IsValid(T request)
        {
            var epochTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            // Example: now 1000 and requestTime 750 gives 250 and passes; requestTime 700 gives
            // 300 and fails.
            return (epochTime - request.requestTime) < RequestTimeOutThreshold;
        }
    }
}
