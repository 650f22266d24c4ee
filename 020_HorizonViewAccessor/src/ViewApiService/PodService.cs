namespace HorizonViewAccessor.ViewApiService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="Pod_List", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class Pod_ListRequest {
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ViewApiService.ManagedObjectReference _this;
        
        public Pod_ListRequest() {
        }
        
        public Pod_ListRequest(ViewApiService.ManagedObjectReference _this) {
            this._this = _this;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="Pod_ListResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class Pod_ListResponse {
        
        [XmlElementAttribute("returnval")]
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public PodInfo[] returnval;
        
        public Pod_ListResponse() {
        }
        
        public Pod_ListResponse(PodInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="Pod_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class Pod_UpdateRequest {
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ViewApiService.ManagedObjectReference _this;
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ViewApiService.PodId id;
        
        [XmlElementAttribute("updates")]
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        public MapEntry[] updates;
        
        public Pod_UpdateRequest() {
        }
        
        public Pod_UpdateRequest(ViewApiService.ManagedObjectReference _this, ViewApiService.PodId id, MapEntry[] updates) {
            this._this = _this;
            this.id = id;
            this.updates = updates;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="Pod_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class Pod_UpdateResponse {
        
        public Pod_UpdateResponse() {
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="PodAssignment_GetInfos", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class PodAssignment_GetInfosRequest {
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ViewApiService.ManagedObjectReference _this;
        
        [XmlElementAttribute("ids")]
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public PodAssignmentId[] ids;
        
        public PodAssignment_GetInfosRequest() {
        }
        
        public PodAssignment_GetInfosRequest(ViewApiService.ManagedObjectReference _this, PodAssignmentId[] ids) {
            this._this = _this;
            this.ids = ids;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="PodAssignment_GetInfosResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class PodAssignment_GetInfosResponse {
        
        [XmlElementAttribute("returnval")]
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public PodAssignmentInfo[] returnval;
        
        public PodAssignment_GetInfosResponse() {
        }
        
        public PodAssignment_GetInfosResponse(PodAssignmentInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="PodEndpoint_List", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class PodEndpoint_ListRequest {
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ViewApiService.ManagedObjectReference _this;
        
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public PodId pod;
        
        public PodEndpoint_ListRequest() {
        }
        
        public PodEndpoint_ListRequest(ViewApiService.ManagedObjectReference _this, PodId pod) {
            this._this = _this;
            this.pod = pod;
        }
    }
    
    [GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(WrapperName="PodEndpoint_ListResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    public class PodEndpoint_ListResponse {
        
        [XmlElementAttribute("returnval")]
        [MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public PodEndpointInfo[] returnval;
        
        public PodEndpoint_ListResponse() {
        }
        
        public PodEndpoint_ListResponse(PodEndpointInfo[] returnval) {
            this.returnval = returnval;
        }
    }
}
