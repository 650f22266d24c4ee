using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using ZalriVioEvents.Lib;
using CalnoRix.Core.WebServices;

namespace CalnoRix.ZalriVio.Client
{
    [DesignerCategory("code")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [WebServiceBinding(Name = "CloudLoggerServiceSoap", Namespace = "http://webservices.example/")]
    internal class CloudLoggerClient : StubbornWebClient
    {
        public CloudLoggerClient()
        {
        }

        [SoapDocumentMethod("http://webservices.example/ReportEvents", RequestNamespace = "http://webservices.example",
            ResponseNamespace = "http://webservices.example", Use = System.Web.Services.Description.SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        public global::ZalriVioEvents.Lib.EventReportResponse ReportEvents(EventReportRequest request)
        {
            var results = Invoke("ReportEvents", new object[]{
                    request});
            return ((global::ZalriVioEvents.Lib.EventReportResponse)(results[0]));
        }
    }
}
