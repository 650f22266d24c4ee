using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    /// <summary>
    /// The monitor's errors: raises ErrorOccurred for each error and sums them up for the console.
    /// </summary>
    public class MonitorErrorsBuffer : ErrorsBuffer, IMonitorErrorsBuffer
    {
        public event EventHandler<MonitorErrorEventArgs> ErrorOccurred;

        protected override void OnError(ErrorInfo err)
        {
            ErrorOccurred?.Invoke(this, new MonitorErrorEventArgs(err));
        }

        public bool CertificateIssuerErrorExist(string issuer)
        {
            return GetErrorsByType(eErrorStatus.Certificates).Any(err => err.Description == issuer);
        }

        public MonirtorErrorsInfo GetMonitorErrorsInfo()
        {
            lock (syncRoot)
            {
                var info = new MonirtorErrorsInfo();
                info.AllErrors.AddRange(Errors.Values);
                foreach (var syncErrors in SyncConfigErrors)
                {
                    if (syncErrors.Value.Count == 0)
                        continue;
                    info.AllErrors.AddRange(syncErrors.Value.Values);
                    info.FailedToSyncCreds.Add(syncErrors.Key);
                }

                info.HasCredsSyncError = info.FailedToSyncCreds.Count > 0;
                info.HasProxyError = info.AllErrors.Any(err => err.ErrType == eErrorStatus.Proxy);
                info.HasTrustError = info.AllErrors.Any(err => err.ErrType == eErrorStatus.TrustError);
                info.HasPrimaryDomainError = info.AllErrors.Any(err => err.ErrType == eErrorStatus.PrimaryDomain);
                info.CertificatesToApprove = new Collection<CertificateInfo>(Errors.Values
                    .Where(err => err.ErrType == eErrorStatus.Certificates)
                    .Select(err => new CertificateInfo { Issuer = err.Description, CertificateErrorId = err.ID })
                    .ToList());
                info.HasCertificateError = info.CertificatesToApprove.Count > 0;
                return info;
            }
        }
    }
}
