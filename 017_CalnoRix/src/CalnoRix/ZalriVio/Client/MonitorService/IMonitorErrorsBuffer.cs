/*
 * Raises ErrorOccurred and checks for a certificate issuer error by issuer string. It returns
 * errors as a summary or filtered by eErrorStatus.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.MonitorService
{
    public interface IMonitorErrorsBuffer
    {
        event EventHandler<MonitorErrorEventArgs> ErrorOccurred;
      
        bool CertificateIssuerErrorExist(string issuer);
        MonirtorErrorsInfo GetMonitorErrorsInfo();
        List<ErrorInfo> GetErrorsByType(eErrorStatus errType);
    }
}
