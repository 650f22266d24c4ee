using Polly;
using System;

namespace FolderTreeSync
{
    internal class RetryingClientProxy<TClient>
    {
        private TClient _clientProxy;
        private ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode.SafeClientGetter _getter;

        /// <summary>
        /// Constant which represents the number of times the client will retry executing the action in case of an expection.
        /// </summary>
        private const int RetryCount = 3;

        public RetryingClientProxy(
            ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode.SafeClientGetter getter)
        {
            Getter = getter ?? throw new ArgumentNullException(nameof(getter));
            // The first client is fetched without forcing recreation, so an existing cached client
            // may be reused.
            ClientProxy = Getter.TryGetClient<TClient>(false).Proxy;
        }

        /// <summary>
        /// The used client proxy running the calls against the wcf service.
        /// </summary>
        public TClient ClientProxy
        {
            get => this._clientProxy;
            private set => this._clientProxy = value;
        }

        private ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode.SafeClientGetter Getter
        {
            get => this._getter;
            set => this._getter = value;
        }

        /// <summary>
        /// A new policy is built on every access; retries cover only disposed or faulted channels,
        /// and other exceptions pass straight through. With RetryCount 3, the work runs at most
        /// four times.
        /// </summary>
        private Polly.Retry.RetryPolicy Policy => Polly.Policy
            .Handle<ObjectDisposedException>()
            .Or<System.ServiceModel.CommunicationObjectFaultedException>()
            .Retry(retryCount: RetryCount, onRetry: OnFault);

        /// <summary>
        /// Execute the wanted action on the proxy.
        /// </summary>
        /// <param name="work"></param>
        public void ExecuteWithRetry(Action work)
        {
            Policy.Execute(() => { work(); });
        }

        private void OnFault(Exception exception, int retryCount)
        {
            // Replaces the proxy before the next attempt, but work closes over whatever it
            // captured; it must read ClientProxy on each call to use the recreated client.
            ClientProxy = Getter.TryGetClient<TClient>(forceNew: true).Proxy;
        }
    }
}
