namespace HorizonViewAccessor.ViewApiService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;

    [System.ServiceModel.MessageContract(WrapperName="MessageClient_Create", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MessageClient_CreateRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public string clientUuid;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        public string clientType;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute("pemCertificates")]
        public string[] pemCertificates;
        
        public MessageClient_CreateRequest() {
        }
        
        public MessageClient_CreateRequest(ManagedObjectReference _this, string clientUuid, string clientType, string[] pemCertificates) {
            this._this = _this;
            this.clientUuid = clientUuid;
            this.clientType = clientType;
            this.pemCertificates = pemCertificates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="MessageClient_CreateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MessageClient_CreateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public MessageClientInfo returnval;
        
        public MessageClient_CreateResponse() {
        }
        
        public MessageClient_CreateResponse(MessageClientInfo returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="MessageClient_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MessageClient_UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public MessageClientId id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("pemCertificates")]
        public string[] pemCertificates;
        
        public MessageClient_UpdateRequest() {
        }
        
        public MessageClient_UpdateRequest(ManagedObjectReference _this, MessageClientId id, string[] pemCertificates) {
            this._this = _this;
            this.id = id;
            this.pemCertificates = pemCertificates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="MessageClient_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MessageClient_UpdateResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public MessageClientInfo returnval;
        
        public MessageClient_UpdateResponse() {
        }
        
        public MessageClient_UpdateResponse(MessageClientInfo returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_CreateAssets", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_CreateAssetsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("specs")]
        public ImageManagementAssetSpec[] specs;
        
        public ImageManagementAsset_CreateAssetsRequest() {
        }
        
        public ImageManagementAsset_CreateAssetsRequest(ManagedObjectReference _this, ImageManagementAssetSpec[] specs) {
            this._this = _this;
            this.specs = specs;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_CreateAssetsResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_CreateAssetsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementAssetId[] returnval;
        
        public ImageManagementAsset_CreateAssetsResponse() {
        }
        
        public ImageManagementAsset_CreateAssetsResponse(ImageManagementAssetId[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementAssetId id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("updates")]
        public MapEntry[] updates;
        
        public ImageManagementAsset_UpdateRequest() {
        }
        
        public ImageManagementAsset_UpdateRequest(ManagedObjectReference _this, ImageManagementAssetId id, MapEntry[] updates) {
            this._this = _this;
            this.id = id;
            this.updates = updates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_UpdateResponse {
        
        public ImageManagementAsset_UpdateResponse() {
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_ListByImageManagementVersion", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_ListByImageManagementVersionRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementVersionId imageManagementVersion;
        
        public ImageManagementAsset_ListByImageManagementVersionRequest() {
        }
        
        public ImageManagementAsset_ListByImageManagementVersionRequest(ManagedObjectReference _this, ImageManagementVersionId imageManagementVersion) {
            this._this = _this;
            this.imageManagementVersion = imageManagementVersion;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementAsset_ListByImageManagementVersionResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementAsset_ListByImageManagementVersionResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementAssetInfo[] returnval;
        
        public ImageManagementAsset_ListByImageManagementVersionResponse() {
        }
        
        public ImageManagementAsset_ListByImageManagementVersionResponse(ImageManagementAssetInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_CreateStreams", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_CreateStreamsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("bases")]
        public ImageManagementStreamBase[] bases;
        
        public ImageManagementStream_CreateStreamsRequest() {
        }
        
        public ImageManagementStream_CreateStreamsRequest(ManagedObjectReference _this, ImageManagementStreamBase[] bases) {
            this._this = _this;
            this.bases = bases;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_CreateStreamsResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_CreateStreamsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementStreamId[] returnval;
        
        public ImageManagementStream_CreateStreamsResponse() {
        }
        
        public ImageManagementStream_CreateStreamsResponse(ImageManagementStreamId[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementStreamId id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("updates")]
        public MapEntry[] updates;
        
        public ImageManagementStream_UpdateRequest() {
        }
        
        public ImageManagementStream_UpdateRequest(ManagedObjectReference _this, ImageManagementStreamId id, MapEntry[] updates) {
            this._this = _this;
            this.id = id;
            this.updates = updates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_UpdateResponse {
        
        public ImageManagementStream_UpdateResponse() {
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_ListBySpec", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_ListBySpecRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementStreamQuerySpec spec;
        
        public ImageManagementStream_ListBySpecRequest() {
        }
        
        public ImageManagementStream_ListBySpecRequest(ManagedObjectReference _this, ImageManagementStreamQuerySpec spec) {
            this._this = _this;
            this.spec = spec;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementStream_ListBySpecResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementStream_ListBySpecResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementStreamInfo[] returnval;
        
        public ImageManagementStream_ListBySpecResponse() {
        }
        
        public ImageManagementStream_ListBySpecResponse(ImageManagementStreamInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_CreateTags", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_CreateTagsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("bases")]
        public ImageManagementTagBase[] bases;
        
        public ImageManagementTag_CreateTagsRequest() {
        }
        
        public ImageManagementTag_CreateTagsRequest(ManagedObjectReference _this, ImageManagementTagBase[] bases) {
            this._this = _this;
            this.bases = bases;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_CreateTagsResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_CreateTagsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementTagId[] returnval;
        
        public ImageManagementTag_CreateTagsResponse() {
        }
        
        public ImageManagementTag_CreateTagsResponse(ImageManagementTagId[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementTagId id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("updates")]
        public MapEntry[] updates;
        
        public ImageManagementTag_UpdateRequest() {
        }
        
        public ImageManagementTag_UpdateRequest(ManagedObjectReference _this, ImageManagementTagId id, MapEntry[] updates) {
            this._this = _this;
            this.id = id;
            this.updates = updates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_UpdateResponse {
        
        public ImageManagementTag_UpdateResponse() {
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_ListBySpec", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_ListBySpecRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementTagQuerySpec spec;
        
        public ImageManagementTag_ListBySpecRequest() {
        }
        
        public ImageManagementTag_ListBySpecRequest(ManagedObjectReference _this, ImageManagementTagQuerySpec spec) {
            this._this = _this;
            this.spec = spec;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementTag_ListBySpecResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementTag_ListBySpecResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementTagInfo[] returnval;
        
        public ImageManagementTag_ListBySpecResponse() {
        }
        
        public ImageManagementTag_ListBySpecResponse(ImageManagementTagInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_CreateVersions", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_CreateVersionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;

        [System.Xml.Serialization.XmlElementAttribute("bases")]
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementVersionBase[] bases;
        
        public ImageManagementVersion_CreateVersionsRequest() {
        }
        
        public ImageManagementVersion_CreateVersionsRequest(ManagedObjectReference _this, ImageManagementVersionBase[] bases) {
            this._this = _this;
            this.bases = bases;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_CreateVersionsResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_CreateVersionsResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementVersionId[] returnval;
        
        public ImageManagementVersion_CreateVersionsResponse() {
        }
        
        public ImageManagementVersion_CreateVersionsResponse(ImageManagementVersionId[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_Update", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_UpdateRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementVersionId id;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute("updates")]
        public MapEntry[] updates;
        
        public ImageManagementVersion_UpdateRequest() {
        }
        
        public ImageManagementVersion_UpdateRequest(ManagedObjectReference _this, ImageManagementVersionId id, MapEntry[] updates) {
            this._this = _this;
            this.id = id;
            this.updates = updates;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_UpdateResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_UpdateResponse {
        
        public ImageManagementVersion_UpdateResponse() {
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_ListByImageManagementStream", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_ListByImageManagementStreamRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        public ImageManagementStreamId imageManagementStream;
        
        public ImageManagementVersion_ListByImageManagementStreamRequest() {
        }
        
        public ImageManagementVersion_ListByImageManagementStreamRequest(ManagedObjectReference _this, ImageManagementStreamId imageManagementStream) {
            this._this = _this;
            this.imageManagementStream = imageManagementStream;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="ImageManagementVersion_ListByImageManagementStreamResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImageManagementVersion_ListByImageManagementStreamResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public ImageManagementVersionInfo[] returnval;
        
        public ImageManagementVersion_ListByImageManagementStreamResponse() {
        }
        
        public ImageManagementVersion_ListByImageManagementStreamResponse(ImageManagementVersionInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="LogCollector_Collect", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LogCollector_CollectRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("logCollectorSpecList")]
        public LogCollectorSpec[] logCollectorSpecList;
        
        public LogCollector_CollectRequest() {
        }
        
        public LogCollector_CollectRequest(ManagedObjectReference _this, LogCollectorSpec[] logCollectorSpecList) {
            this._this = _this;
            this.logCollectorSpecList = logCollectorSpecList;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="LogCollector_CollectResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LogCollector_CollectResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LogCollectorTaskInfo[] returnval;
        
        public LogCollector_CollectResponse() {
        }
        
        public LogCollector_CollectResponse(LogCollectorTaskInfo[] returnval) {
            this.returnval = returnval;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="LogCollector_Purge", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LogCollector_PurgeRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        public ManagedObjectReference _this;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute("componentIdentifiers")]
        public LogCollectorComponentIdentifier[] componentIdentifiers;
        
        public LogCollector_PurgeRequest() {
        }
        
        public LogCollector_PurgeRequest(ManagedObjectReference _this, LogCollectorComponentIdentifier[] componentIdentifiers) {
            this._this = _this;
            this.componentIdentifiers = componentIdentifiers;
        }
    }
    
    [System.ServiceModel.MessageContract(WrapperName="LogCollector_PurgeResponse", WrapperNamespace="urn:vdi", IsWrapped=true)]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class LogCollector_PurgeResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="urn:vdi", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("returnval")]
        public LogCollectorTaskInfo[] returnval;
        
        public LogCollector_PurgeResponse() {
        }
        
        public LogCollector_PurgeResponse(LogCollectorTaskInfo[] returnval) {
            this.returnval = returnval;
        }
    }
}
