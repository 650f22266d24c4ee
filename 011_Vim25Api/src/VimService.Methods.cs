// Stands in for the web methods of the generated vim25 proxy that vCenterAccessor calls. They are
// here, in a piece of the partial VimService, because the class is built in this library; the data
// objects they carry are in the Vim25Service stub. Each sends a document/literal SOAP request named
// after the method and reads its "returnval".
namespace Vim25Api {
    using System;
    using System.Web.Services.Protocols;
    using System.Web.Services.Description;
    using System.Xml.Serialization;

    public partial class VimService : System.Web.Services.Protocols.SoapHttpClientProtocol {

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public ServiceContent RetrieveServiceContent(ManagedObjectReference _this) {
            object[] results = this.Invoke("RetrieveServiceContent", new object[] { _this });
            return ((ServiceContent)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public UserSession Login(ManagedObjectReference _this, string userName, string password, string locale) {
            object[] results = this.Invoke("Login", new object[] { _this, userName, password, locale });
            return ((UserSession)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void Logout(ManagedObjectReference _this) {
            this.Invoke("Logout", new object[] { _this });
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public ManagedObjectReference CreateContainerView(ManagedObjectReference _this, ManagedObjectReference container, [XmlElement("type")] string[] type, bool recursive) {
            object[] results = this.Invoke("CreateContainerView", new object[] { _this, container, type, recursive });
            return ((ManagedObjectReference)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void DestroyView(ManagedObjectReference _this) {
            this.Invoke("DestroyView", new object[] { _this });
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public RetrieveResult RetrievePropertiesEx(ManagedObjectReference _this, [XmlElement("specSet")] PropertyFilterSpec[] specSet, RetrieveOptions options) {
            object[] results = this.Invoke("RetrievePropertiesEx", new object[] { _this, specSet, options });
            return ((RetrieveResult)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public RetrieveResult ContinueRetrievePropertiesEx(ManagedObjectReference _this, string token) {
            object[] results = this.Invoke("ContinueRetrievePropertiesEx", new object[] { _this, token });
            return ((RetrieveResult)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public PerfProviderSummary QueryPerfProviderSummary(ManagedObjectReference _this, ManagedObjectReference entity) {
            object[] results = this.Invoke("QueryPerfProviderSummary", new object[] { _this, entity });
            return ((PerfProviderSummary)(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public PerfMetricId[] QueryAvailablePerfMetric(ManagedObjectReference _this, ManagedObjectReference entity, DateTime beginTime, [XmlIgnore] bool beginTimeSpecified, DateTime endTime, [XmlIgnore] bool endTimeSpecified, int intervalId, [XmlIgnore] bool intervalIdSpecified) {
            object[] results = this.Invoke("QueryAvailablePerfMetric", new object[] { _this, entity, beginTime, beginTimeSpecified, endTime, endTimeSpecified, intervalId, intervalIdSpecified });
            return ((PerfMetricId[])(results[0]));
        }

        [SoapDocumentMethod("urn:vim25/5.5", RequestNamespace="urn:vim25", ResponseNamespace="urn:vim25", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElement("returnval")]
        public PerfEntityMetricBase[] QueryPerf(ManagedObjectReference _this, [XmlElement("querySpec")] PerfQuerySpec[] querySpec) {
            object[] results = this.Invoke("QueryPerf", new object[] { _this, querySpec });
            return ((PerfEntityMetricBase[])(results[0]));
        }
    }
}
