namespace CalnoRix.ZalriVio.Client.Analytics.WsClients {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using CalnoRix.Core.WebServices;
    using Calnorix.ZalriVio.Analytic;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="AnalyticsServiceSoap", Namespace="http://vendor.example")]
    [CalnoRix.WebServices.SecureHttpAttribute(Sid="client", ExtensionType=typeof(CalnoRix.WebServices.ClientEncryptedSessionSoapExtension))]
    public class AnalyticsServiceWSClient : StubbornWebClient, IAnalyticService {
        
        private System.Threading.SendOrPostCallback ReportEntryOperationCompleted;
        
        public event ReportEntryCompletedEventHandler ReportEntryCompleted;

        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/ReportEntry", RequestNamespace="http://vendor.example", ResponseNamespace="http://vendor.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public void ReportEntry(Calnorix.ZalriVio.Analytic.ReportEntryRequest request) {
            object[] results = this.Invoke("ReportEntry", new object[] {
                        request});
        }
        
        public void ReportEntryAsync(Calnorix.ZalriVio.Analytic.ReportEntryRequest request) {
            this.ReportEntryAsync(request, null);
        }
        
        public void ReportEntryAsync(Calnorix.ZalriVio.Analytic.ReportEntryRequest request, object userState) {
            if ((this.ReportEntryOperationCompleted == null)) {
                this.ReportEntryOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReportEntryOperationCompleted);
            }
            this.InvokeAsync("ReportEntry", new object[] {
                        request}, this.ReportEntryOperationCompleted, userState);
        }
        
        private void OnReportEntryOperationCompleted(object arg) {
            if ((this.ReportEntryCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.ReportEntryCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/GetAnalyticSettings", RequestNamespace="http://vendor.example", ResponseNamespace="http://vendor.example", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public Calnorix.ZalriVio.Analytic.GetAnalyticSettingsResponse GetAnalyticSettings(Calnorix.ZalriVio.Analytic.GetAnalyticSettingsRequest request) {
            object[] results = this.Invoke("GetAnalyticSettings", new object[] {
                        request});
            return ((Calnorix.ZalriVio.Analytic.GetAnalyticSettingsResponse)(results[0]));
        }

        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
        
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
        public delegate void ReportEntryCompletedEventHandler(object sender, System.ComponentModel.AsyncCompletedEventArgs e);
    }
}
