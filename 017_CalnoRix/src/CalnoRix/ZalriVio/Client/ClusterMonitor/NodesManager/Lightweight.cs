using System;
using System.ServiceModel;

using ZalriVio.ClusterMonitor.Shared.DataStructure;

using log4net;

using Polly;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager
{
    /// <summary>
    /// A wrapper class for getting and maintaining a client to a WCF service
    /// </summary>
    /// <typeparam name="T">The wcf contract type</typeparam>
    internal class Lightweight<T>
    {
        private const int MaxRetryCount = 3;

        /// <summary>
        /// Reinitialize uses this getter to obtain a fresh client after a failure.
        /// </summary>
        private ClusterNode.SafeClientGetter ClientGetter { get; set; }


        /// <summary>
        /// Retries only on disposed or faulted channels. It allows up to three retries after the
        /// first attempt and fetches a new proxy before each one.
        /// </summary>
        private Policy RetryPolicy
        {
            get
            {
                return Policy
                    .Handle<ObjectDisposedException>()
                    .Or<CommunicationObjectFaultedException>()
                    .Retry(MaxRetryCount, Reinitialize);
            }
        }


        /// <summary>
        /// Initializes a proxy
        /// </summary>
        /// <param name="getter">The WCF client getter</param>
        public Lightweight(ClusterNode.SafeClientGetter getter)
        {
            ClientGetter = getter ?? throw new ArgumentNullException(nameof(getter));
            // The first client is fetched with false, while reinitialization passes true.
            ClientProxy = ClientGetter.TryGetClient<T>(false).Proxy;
        }


        /// <summary>
        /// The proxy to the remote WCF instance
        /// </summary>
        public T ClientProxy { get; private set; }

        /// <summary>
        /// The action must read ClientProxy on each call, not hold a captured copy, because a retry
        /// replaces the proxy.
        /// </summary>
        public void Execute(Action action)
        {
            RetryPolicy.Execute(() => action());
        }

        private void Reinitialize(Exception ex, int index)
        {
            ClientProxy = ClientGetter.TryGetClient<T>(true).Proxy;
        }
    }
}
