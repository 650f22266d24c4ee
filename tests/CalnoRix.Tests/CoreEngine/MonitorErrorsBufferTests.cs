using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.MonitorService;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using Xunit;

namespace CalnoRix.Tests.CoreEngine
{
    // The monitor's errors as the console reads them: a certificate waiting for approval, and
    // credentials that failed to sync.
    public class MonitorErrorsBufferTests
    {
        [Fact]
        public void ACertificateErrorIsListedOnceForApprovalUntilItsErrorIsRemoved()
        {
            var buffer = new MonitorErrorsBuffer();
            var raised = new List<ErrorInfo>();
            buffer.ErrorOccurred += (s, e) => raised.Add(e.Error);

            var error = buffer.AddError(eErrorStatus.Certificates, "Certificate Error", "CN=issuer");
            Assert.Null(buffer.AddError(eErrorStatus.Certificates, "Certificate Error", "CN=issuer"));

            var info = buffer.GetMonitorErrorsInfo();
            Assert.True(info.HasCertificateError);
            Assert.Equal(error.ID, Assert.Single(info.CertificatesToApprove).CertificateErrorId);
            Assert.True(buffer.CertificateIssuerErrorExist("CN=issuer"));
            Assert.Equal(new[] { error }, raised);

            buffer.RemoveByID(error.ID);
            Assert.False(buffer.GetMonitorErrorsInfo().HasCertificateError);
        }

        [Fact]
        public void CredentialsThatFailedToSyncAreReportedByKey()
        {
            var buffer = new MonitorErrorsBuffer();
            buffer.AddSyncError("proxy-key", eErrorStatus.Proxy, ErrorLevel.Error, "", "missing password");

            var info = buffer.GetMonitorErrorsInfo();
            Assert.True(info.HasCredsSyncError && info.HasProxyError);
            Assert.Equal(new[] { "proxy-key" }, info.FailedToSyncCreds);

            buffer.RemoveSyncError("proxy-key", eErrorStatus.Proxy);
            Assert.False(buffer.GetMonitorErrorsInfo().HasCredsSyncError);
        }

        [Fact]
        public void CredentialsWhoseSyncErrorsWereClearedByTypeAreNoLongerReported()
        {
            var buffer = new MonitorErrorsBuffer();
            buffer.AddSyncError("proxy-key", eErrorStatus.Proxy, ErrorLevel.Error, "", "missing password");

            buffer.RemoveSyncErrorByType(eErrorStatus.Proxy);

            var info = buffer.GetMonitorErrorsInfo();
            Assert.False(info.HasCredsSyncError);
            Assert.Empty(info.FailedToSyncCreds);
        }
    }
}
