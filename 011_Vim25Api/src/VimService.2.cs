namespace Vim25Api {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.Web.Services.Protocols;
    using System.Web.Services;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="VimBinding", Namespace="urn:vim25")]
	[System.Xml.Serialization.XmlSerializerAssemblyAttribute(AssemblyName="Vim25Service.XmlSerializers")]
    public partial class VimService : SoapHttpClientProtocol {
        
        /// <remarks/>
        public event RecommendHostsForVmCompletedEventHandler RecommendHostsForVmCompleted;

        /// <remarks/>
        public event AddHost_TaskCompletedEventHandler AddHost_TaskCompleted;
        
        /// <remarks/>
        public event MoveInto_TaskCompletedEventHandler MoveInto_TaskCompleted;
        
        /// <remarks/>
        public event MoveHostInto_TaskCompletedEventHandler MoveHostInto_TaskCompleted;
        
        /// <remarks/>
        public event RefreshRecommendationCompletedEventHandler RefreshRecommendationCompleted;
        
        /// <remarks/>
        public event RetrieveDasAdvancedRuntimeInfoCompletedEventHandler RetrieveDasAdvancedRuntimeInfoCompleted;
        
        /// <remarks/>
        public event ClusterEnterMaintenanceModeCompletedEventHandler ClusterEnterMaintenanceModeCompleted;

        /// <remarks/>
        public event ReconfigureComputeResource_TaskCompletedEventHandler ReconfigureComputeResource_TaskCompleted;
        
        /// <remarks/>
        public event AddCustomFieldDefCompletedEventHandler AddCustomFieldDefCompleted;
        
        /// <remarks/>
        public event RemoveCustomFieldDefCompletedEventHandler RemoveCustomFieldDefCompleted;

        /// <remarks/>
        public event RenameCustomFieldDefCompletedEventHandler RenameCustomFieldDefCompleted;

        /// <remarks/>
        public event SetFieldCompletedEventHandler SetFieldCompleted;
        
        /// <remarks/>
        public event DoesCustomizationSpecExistCompletedEventHandler DoesCustomizationSpecExistCompleted;

        /// <remarks/>
        public event GetCustomizationSpecCompletedEventHandler GetCustomizationSpecCompleted;

        /// <remarks/>
        public event CreateCustomizationSpecCompletedEventHandler CreateCustomizationSpecCompleted;
        
        /// <remarks/>
        public event OverwriteCustomizationSpecCompletedEventHandler OverwriteCustomizationSpecCompleted;

        /// <remarks/>
        public event DeleteCustomizationSpecCompletedEventHandler DeleteCustomizationSpecCompleted;

        /// <remarks/>
        public event DuplicateCustomizationSpecCompletedEventHandler DuplicateCustomizationSpecCompleted;

        /// <remarks/>
        public event RenameCustomizationSpecCompletedEventHandler RenameCustomizationSpecCompleted;
        
        /// <remarks/>
        public event CustomizationSpecItemToXmlCompletedEventHandler CustomizationSpecItemToXmlCompleted;

        /// <remarks/>
        public event XmlToCustomizationSpecItemCompletedEventHandler XmlToCustomizationSpecItemCompleted;

        /// <remarks/>
        public event CheckCustomizationResourcesCompletedEventHandler CheckCustomizationResourcesCompleted;

        /// <remarks/>
        public event QueryConnectionInfoCompletedEventHandler QueryConnectionInfoCompleted;

        /// <remarks/>
        public event PowerOnMultiVM_TaskCompletedEventHandler PowerOnMultiVM_TaskCompleted;

        /// <remarks/>
        public event queryDatacenterConfigOptionDescriptorCompletedEventHandler queryDatacenterConfigOptionDescriptorCompleted;

        /// <remarks/>
        public event ReconfigureDatacenter_TaskCompletedEventHandler ReconfigureDatacenter_TaskCompleted;
    }
}
