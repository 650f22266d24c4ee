using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Stats;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// PersistentPartition aims to provide "use and forget" functionality while keeping the partition being alive by sending
    /// keep alives periodically. If the client has crashed/killed the session it will remain open till eternity and ever. Hence the
    /// use of keepalives.
    /// No disposing of the Persistent partitions is required, just consume the Partition property (that encapsulates the necessary disposing
    /// of the channel) and let it live.
    /// </summary>
    /// <typeparam name="T">the type of partition you are instantiating</typeparam>
    public class PersistentPartition<T> where T : IKeepAlive
    {
        /// <summary>
        /// Replaced from the keep-alive task when the channel is recreated, so callers reading
        /// Partition may get a different proxy between calls.
        /// </summary>
        private T _remotePartition;
        private readonly ClusterNode _clusterNode;
        private const int MAX_FAILURE_ATTEMPTS = 3;
        private const int MAX_TIMEOUT_MS = 30*1000;
        private const int MIN_TIMEOUT_MS = 10*1000;
        /// <summary>
        /// Starts at zero, so the first ack is sent right after the task starts; then 30 s after a
        /// success and 10 s after a failure.
        /// </summary>
        private int _timeout;
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private string _relativeAddr = string.Empty;
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private readonly IStatsController _statsController;

        /// <summary>
        /// Constructor that establishes a keep alive communication session with the server and
        /// initiates an asynchronous tasks that loops until forever (until the client crashes)
        /// sends the periodic keepalive messages.
        /// </summary>
        /// <param name="n">the ClusterNode representing the master node we are interested in</param>
        /// <param name="relativeAddress">the partial address of the service we are trying to connect to, if any</param>
        public PersistentPartition(ClusterNode n, string relativeAddress)
        {
            _statsController = StatsController.GetController();
            _relativeAddr = relativeAddress;
            _remotePartition = n.GetOrCreateClient<T>(relativeAddress, true).Proxy;
            _clusterNode = n;
            // The loop runs in the background for the life of the object and only stops through
            // Close; the constructor does not wait for it.
            Task.Run(() => Run(null, _cancellationTokenSource.Token), _cancellationTokenSource.Token);
        }

        private void ResetTimeoutMinimum()
        {
            _timeout = MIN_TIMEOUT_MS;
        }

        private void ResetTimeoutMaximum()
        {
            _timeout = MAX_TIMEOUT_MS;
        }

        /// <summary>
        /// when you are in need of invoking methods on the partition, consume it via this property
        /// it will perform it's best to ensure the partition passed to you is actually alive and
        /// ready to serve
        /// </summary>
        public T Partition { get { return _remotePartition;} }

        /// <summary>
        /// Loops until cancelled; each error type below is caught so one failed ack never ends the
        /// loop.
        /// </summary>
        private async Task Run(object x, CancellationToken cancellationToken)
        {
            try
            {
                int failedAttempts = 0;
                while (!cancellationToken.IsCancellationRequested)
                {
                    try
                    {
                        // Delay is not given the token, so Close takes effect only after the
                        // current wait and ack finish.
                        await Task.Delay(_timeout);

                        _remotePartition.SendAck();
                        // A success clears the timeout count and returns to the long 30 s
                        // interval.
                        failedAttempts = 0;
                        ResetTimeoutMaximum();
                        continue;
                    }
                    catch (TimeoutException ex)
                    {
                        // After Close, an error from the last ack ends the loop through the
                        // OperationCanceledException handler rather than reconnecting.
                        cancellationToken.ThrowIfCancellationRequested();
                        logger.Error("Client on endpoint " + _clusterNode.BaseAddress + "/" + _relativeAddr + " returned CommunicationException ex= " + ex.Message, ex);
                        _statsController?.ReportError("Timeout", "PersistentPartition" ,($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\""), ex);
                        ResetTimeoutMinimum();
                        // Timeouts tolerate up to three in a row; the fourth recreates the
                        // channel. The count resets even if recreation fails, so a further four
                        // timeouts are needed before the next attempt.
                        if (++failedAttempts > MAX_FAILURE_ATTEMPTS)
                        {
                            //we're in bad state, we need to recreate the channel.
                            T newPartition;
                            if (TryCreatePartition(cancellationToken, out newPartition))
                            {
                                _remotePartition = newPartition;
                            }
                            failedAttempts = 0;
                            continue;
                        }
                    }
                    catch (CommunicationException ex)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        logger.Error("Faulted CommunicationObjecton on endpoint " + _clusterNode.BaseAddress + "/" + _relativeAddr + ". Ex= " + ex.Message, ex);
                        _statsController?.ReportError("CommException", "PersistentPartition", ($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\""), ex);
                        // A faulted channel cannot be reused, so a new one is requested at once
                        // instead of counting attempts.
                        ResetTimeoutMinimum();
                        T newPartition;
                        // On failure the old proxy stays in place and the next ack, 10 s later,
                        // fails again and retries creation.
                        if (TryCreatePartition(cancellationToken, out newPartition))
                        {
                            _remotePartition = newPartition;
                        }
                        continue;
                    }
                    catch (ObjectDisposedException ex)
                    {
                        cancellationToken.ThrowIfCancellationRequested();
                        logger.Error("Channel object disaposed on endpoint " + _clusterNode.BaseAddress + "/" + _relativeAddr + ". Ex= " + ex.Message, ex);
                        _statsController?.ReportError("ObjectDisposed", "PersistentPartition", ($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\""), ex);
                        ResetTimeoutMinimum();
                        T newPartition;
                        if (TryCreatePartition(cancellationToken, out newPartition))
                        {
                            _remotePartition = newPartition;
                        }
                        continue;
                    }
                    catch(Exception ex)
                    {
                        // Other errors neither shorten the interval nor reconnect; the loop keeps
                        // the current proxy and delay.
                        cancellationToken.ThrowIfCancellationRequested();
                        // Just log.  Don't want to crash if we can't send ack due to some other issue.
                        _statsController?.ReportError("SendAckFailed", "PersistentPartition", ($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\" ex= {ex.Message}"), ex);
                        logger.Error("Unexpected error from " + _clusterNode.BaseAddress + "/" + _relativeAddr + " when calling SendAck.  Ex= " + ex.Message + ".", ex);
                        continue;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                logger.Debug("Task was cancelled.");
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Returns false instead of throwing so the keep-alive loop survives; result stays
        /// default(T) on failure. retryCount is always 0 here.
        /// </summary>
        private bool TryCreatePartition(CancellationToken cancellationToken, out T result)
        {
            int retryCount = 0;
            result = default(T);
            try
            {
                result = _clusterNode.GetOrCreateClient<T>(_relativeAddr, true).Proxy;
                // The cast assumes the proxy also implements IClientChannel; if not, the exception
                // is caught and creation is reported as failed.
                logger.Info("Connected to " + _clusterNode.BaseAddress + "/" + _relativeAddr + " sessID= " + ((IClientChannel)result).SessionId + ".");
                _statsController?.ReportEvent("ChannelCreated", "PersistentPartition" ,($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\""));

                return true;
            }
            catch (Exception ex)
            {
                logger.Error($"Failed to create channel. Ex= {ex.Message} ({retryCount})", ex);
                _statsController?.ReportError("CreateChannel_Failed", "PersistentPartition", ($"svc=\"{_clusterNode.BaseAddress}/{_relativeAddr}\""), ex);
                return false;
            }
        }

        /// <summary>
        /// if you wish to stop the partition (=terminate the session) you may call Close. please note you should use this with
        /// care as other users that use your proxy to access the partition may suffer unexpected server exceptions. also important
        /// to note - the server may decide to drop your session of exceed the max time allowed.
        /// </summary>
        public void Close()
        {
            // Only stops the keep-alive loop; the channel itself is not closed here.
            _cancellationTokenSource?.Cancel();
        }
    }
}
