/*
 * Despite the Async name it returns void, so the token result arrives only through the
 * OperationResponseCallBack.
 */
using CalnoRix.ZalriVio.Client.Login;
using global::ZalriVio.WCFConnector.Engines;

namespace CalnoRix.ZalriVio.Client.Interfaces
{
    public interface IAutorizationTokenProvider
    {
        void GetAuthJWTokenAsync(MonitorMetadata monitorMetadata, OperationResponseCallBack onAuthorizationJWTReceived);
    }
}
