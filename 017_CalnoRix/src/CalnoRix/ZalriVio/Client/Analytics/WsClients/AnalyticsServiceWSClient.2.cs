/*
 * Client proxy for a remote analytics service, built on StubbornWebClient, which supplies Invoke,
 * InvokeAsync and CancelAsync. Synchronous calls pass the operation name and request to Invoke and
 * cast the first result. ReportEntryAsync creates its SendOrPostCallback once and reuses it on
 * later calls. InvokeAsync sends the finished call to OnReportEntryOperationCompleted, which
 * raises ReportEntryCompleted.
 */
#pragma warning disable 1591

namespace CalnoRix.ZalriVio.Client.Analytics.WsClients {
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using CalnoRix.ZalriVio.Infra;
    using Calnorix.ZalriVio.Analytic;


    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class AnalyticsServiceWSClient : StubbornWebClient {
        public AnalyticsServiceWSClient() {
        }
        
        public event ReportEntryCompletedEventHandler ReportEntryCompleted;
        
        /// <summary>
        /// Fire-and-forget in the sense that no result is read; any fault raised by Invoke reaches
        /// the caller.
        /// </summary>
        public void ReportEntry(ReportEntryRequest request) {
            this.Invoke("ReportEntry", new object[] {
                        request});
        }
        
        public void ReportEntryAsync(ReportEntryRequest request) {
            this.ReportEntryAsync(request, null);
        }
        
        /// <summary>
        /// userState comes back unchanged in the completion event's UserState, so concurrent calls
        /// can be told apart.
        /// </summary>
        public void ReportEntryAsync(ReportEntryRequest request, object userState) {
            if ((this.ReportEntryOperationCompleted == null)) {
                this.ReportEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportEntryOperationCompleted);
            }
            this.InvokeAsync("ReportEntry", new object[] {
                        request}, this.ReportEntryOperationCompleted, userState);
        }
        
        /// <summary>
        /// With no subscribers the completion is dropped, including any Error it carries. Otherwise
        /// the error, cancel flag and user state are copied into plain AsyncCompletedEventArgs.
        /// </summary>
        private void OnReportEntryOperationCompleted(object arg) {
            if ((this.ReportEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportEntryCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        public GetAnalyticSettingsResponse GetAnalyticSettings(GetAnalyticSettingsRequest request) {
            object[] results = this.Invoke("GetAnalyticSettings", new object[] {
                        request});
            // The operation's single return value is the first element of the results array.
            return ((GetAnalyticSettingsResponse)(results[0]));
        }
        
        /// <summary>
        /// Hides the base member but only forwards to it.
        /// </summary>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}

#pragma warning restore 1591
