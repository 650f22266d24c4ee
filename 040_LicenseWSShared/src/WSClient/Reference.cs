namespace License.WS.Shared.WSClient {
    using System.Xml.Serialization;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.ComponentModel;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateLicenseCompletedEventHandler(object sender, CreateLicenseCompletedEventArgs e);
}
