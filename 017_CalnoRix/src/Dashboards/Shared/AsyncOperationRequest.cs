using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Instructions.Core.Actions;

namespace Dashboards.Shared
{
    /// <summary>
    /// The part of a dashboard operation that one provider carries out; the provider reports its
    /// result, or the exception it met, with SetProviderResponse.
    /// </summary>
    public class AsyncOperationRequest<T>
    {
        private readonly object _lock = new object();

        public AsyncOperationRequest(DashboardOperationRequest<T> request, T provider)
        {
            OperationRequest = request;
            Provider = provider;
            ProviderState = new Dictionary<string, object>();
            request.AddRequest(this);
        }

        public DashboardOperationRequest<T> OperationRequest { get; private set; }

        public T Provider { get; private set; }

        /// <summary>
        /// Values that belong to this provider's part only.
        /// </summary>
        public Dictionary<string, object> ProviderState { get; private set; }

        public Dictionary<string, object> SharedData
        {
            get { return OperationRequest.SharedData; }
        }

        /// <summary>
        /// The operation's audit entries unless this provider's part was given its own.
        /// </summary>
        public AuditingInformationBag AuditingData
        {
            get { return _auditingData ?? OperationRequest.AuditingData; }
            set { _auditingData = value; }
        }

        private AuditingInformationBag _auditingData;

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Reports the provider's answer; only the first answer counts.
        /// </summary>
        public void SetProviderResponse(object sender, object returnValue)
        {
            lock (_lock)
            {
                if (IsCompleted)
                {
                    return;
                }

                IsCompleted = true;
            }

            OperationRequest.OnProviderResponse(sender, returnValue);
        }

        /// <summary>
        /// Gives up waiting for the provider: its answer becomes a timeout error.
        /// </summary>
        public void AbortOperation()
        {
            SetProviderResponse(Provider, new TimeoutException("The operation was aborted before the provider answered."));
        }
    }
}
