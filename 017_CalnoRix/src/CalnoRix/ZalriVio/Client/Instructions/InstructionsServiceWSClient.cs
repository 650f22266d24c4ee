using System.Web.Services;
using System.ComponentModel;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.WebServices;
using CalnoRix;
using CalnoRix.Core.WebServices;


namespace CalnoRix.ZalriVio.Client.Instructions {
    using CalnoRix.ZalriVio.Instructions;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [CalnoRix.WebServices.SecureHttpAttribute(Sid="client", ExtensionType=typeof(ClientEncryptedSessionSoapExtension))]
    [System.Web.Services.WebServiceBindingAttribute(Name="InstructionsServiceSoap", Namespace="http://vendor.example/IInstructionsService")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(CalnoRix.ZalriVio.Instructions.InstructionData))]
    public class InstructionsServiceWSClient : CalnoRix.Core.WebServices.StubbornWebClient, CalnoRix.ZalriVio.Instructions.IInstructionsService {
        
        public InstructionsServiceWSClient() {
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/IInstructionsService/GetConfiguredInstructions", RequestNamespace="http://vendor.example/IInstructionsService", ResponseNamespace="http://vendor.example/IInstructionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.ZalriVio.Instructions.GetConfiguredInstructionsResponse GetConfiguredInstructions(CalnoRix.ZalriVio.Instructions.GetConfiguredInstructionsRequest request) {
            object[] results = this.Invoke("GetConfiguredInstructions", new object[] {
                        request});
            return ((CalnoRix.ZalriVio.Instructions.GetConfiguredInstructionsResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/IInstructionsService/SaveConfiguredInstructions", RequestNamespace="http://vendor.example/IInstructionsService", ResponseNamespace="http://vendor.example/IInstructionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.ZalriVio.Instructions.SaveConfiguredInstructionsResponse SaveConfiguredInstructions(CalnoRix.ZalriVio.Instructions.SaveConfiguredInstructionsRequest request) {
            object[] results = this.Invoke("SaveConfiguredInstructions", new object[] {
                        request});
            return ((CalnoRix.ZalriVio.Instructions.SaveConfiguredInstructionsResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/IInstructionsService/BuildUrlForInstruction", RequestNamespace="http://vendor.example/IInstructionsService", ResponseNamespace="http://vendor.example/IInstructionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.ZalriVio.Instructions.BuildUrlResponse BuildUrlForInstruction(CalnoRix.ZalriVio.Instructions.BuildUrlRequest request) {
            object[] results = this.Invoke("BuildUrlForInstruction", new object[] {
                        request});
            return ((CalnoRix.ZalriVio.Instructions.BuildUrlResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/IInstructionsService/BuildUrlForSolve", RequestNamespace="http://vendor.example/IInstructionsService", ResponseNamespace="http://vendor.example/IInstructionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public CalnoRix.ZalriVio.Instructions.BuildUrlForSolveResponse BuildUrlForSolve(CalnoRix.ZalriVio.Instructions.BuildUrlForSolveRequest request) {
            object[] results = this.Invoke("BuildUrlForSolve", new object[] {
                        request});
            return ((CalnoRix.ZalriVio.Instructions.BuildUrlForSolveResponse)(results[0]));
        }
        
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://vendor.example/IInstructionsService/CheckConnection", RequestNamespace="http://vendor.example/IInstructionsService", ResponseNamespace="http://vendor.example/IInstructionsService", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public bool CheckConnection() {
            object[] results = this.Invoke("CheckConnection", new object[0]);
            return ((bool)(results[0]));
        }
    }
}
