using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Instructions.Core.Actions;

namespace Dashboards.Shared
{
    /// <summary>
    /// One dashboard operation sent to several providers (machines) at once. Each provider answers
    /// through its own AsyncOperationRequest; every answer is handed to the response handler, and
    /// once every provider has answered (or been aborted) the completed handler runs once.
    /// </summary>
    public class DashboardOperationRequest<T> : IDisposable
    {
        private readonly object _lock = new object();
        private readonly List<AsyncOperationRequest<T>> _requests = new List<AsyncOperationRequest<T>>();
        private readonly OperationCompletedEventHandler _completed;
        private readonly ProviderResponseEventHandler _response;

        public DashboardOperationRequest(IEnumerable<T> providers, OperationCompletedEventHandler completed, ProviderResponseEventHandler response)
        {
            Providers = providers == null ? new List<T>() : providers.ToList();
            _completed = completed;
            _response = response;
            SharedData = new Dictionary<string, object>();
            AuditingData = new AuditingInformationBag();
            OperationID = Guid.NewGuid().ToString();
        }

        public List<T> Providers { get; private set; }

        /// <summary>
        /// Values the handlers of the operation read back by name.
        /// </summary>
        public Dictionary<string, object> SharedData { get; private set; }

        public AuditingInformationBag AuditingData { get; set; }

        public string OperationID { get; private set; }

        public bool IsCompleted { get; private set; }

        public IEnumerable<AsyncOperationRequest<T>> GetRequests()
        {
            lock (_lock)
            {
                return _requests.ToArray();
            }
        }

        internal void AddRequest(AsyncOperationRequest<T> request)
        {
            lock (_lock)
            {
                _requests.Add(request);
            }
        }

        /// <summary>
        /// Hands one provider's answer to the response handler, and finishes the operation when
        /// it was the last provider to answer.
        /// </summary>
        internal void OnProviderResponse(object sender, object returnValue)
        {
            _response?.Invoke(sender, new ProviderResponseEventArgs(returnValue, new OperationPersistentData { OperationData = SharedData }));

            bool allAnswered;
            lock (_lock)
            {
                allAnswered = _requests.Count >= Providers.Count && _requests.All(r => r.IsCompleted);
            }

            if (allAnswered)
            {
                FinalizeOperation(new OperationPersistentData { OperationData = SharedData });
            }
        }

        /// <summary>
        /// Ends the operation and runs the completed handler; a second call does nothing.
        /// </summary>
        public void FinalizeOperation(OperationPersistentData data)
        {
            lock (_lock)
            {
                if (IsCompleted)
                {
                    return;
                }

                IsCompleted = true;
            }

            _completed?.Invoke(this, new OperationCompletedEventArgs(data));
        }

        /// <summary>
        /// Drops the operation: it counts as completed, and the completed handler never runs.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                IsCompleted = true;
            }
        }
    }
}
