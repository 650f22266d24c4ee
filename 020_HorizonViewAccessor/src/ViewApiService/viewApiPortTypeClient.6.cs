/*
 * Exposes operations of a remote SOAP contract as ordinary C# methods on a WCF client; this is one
 * part of a partial class that derives from ClientBase<viewApiPortType> and also implements that
 * contract. There are two calling styles. Some public methods pass their arguments straight to
 * base.Channel. Others pack the arguments into a generated request message, call the matching
 * explicit interface member (which forwards that message to the channel), and then unwrap
 * returnval from the response. The class keeps no state of its own beyond what ClientBase holds,
 * so each call is one synchronous round trip over the shared channel, and communication or service
 * faults reach the caller as exceptions.
 */
namespace HorizonViewAccessor.ViewApiService {
    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<viewApiPortType>, viewApiPortType {
        
        /// <summary>
        /// Packs the three arguments into an AdvancedSettings_SetRequest and sends it through the
        /// message-style interface member. The method returns nothing, so the only sign of success
        /// is that the call finishes without throwing.
        /// </summary>
        public void AdvancedSettings_Set(ManagedObjectReference _this, EntityId id, MapEntry[] values) {
            // No argument is checked on this side. Null references are copied into the request as
            // they are, and whether they are acceptable is decided remotely.
            AdvancedSettings_SetRequest inValue = new AdvancedSettings_SetRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.values = values;
            // The cast to viewApiPortType is needed to reach the interface member that takes a
            // request object, because an explicit implementation cannot be called through the
            // class type. Without the cast the call would not resolve to the message overload.
            AdvancedSettings_SetResponse retVal = ((viewApiPortType)(this)).AdvancedSettings_Set(inValue);
        }

        /// <summary>
        /// EditorBrowsable Advanced only changes how editors list this member and has no effect at
        /// run time. Because the member is an explicit implementation, code reaches it only through
        /// a viewApiPortType reference, as the public wrapper below does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AdvancedSettings_PerformResponse viewApiPortType.AdvancedSettings_Perform(AdvancedSettings_PerformRequest request) {
            // Hands the request unchanged to the channel that ClientBase creates from the client's
            // endpoint configuration. The response object is returned as received.
            return base.Channel.AdvancedSettings_Perform(request);
        }
        
        /// <summary>
        /// Runs the operation named by operationName against the given entity. The name and the
        /// parameters array go into the request untouched. The result is typed as object, so the
        /// caller must know which concrete type comes back for that operation and cast it.
        /// </summary>
        public object AdvancedSettings_Perform(ManagedObjectReference _this, EntityId id, string operationName, MapEntry[] parameters) {
            AdvancedSettings_PerformRequest inValue = new AdvancedSettings_PerformRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.operationName = operationName;
            inValue.parameters = parameters;
            AdvancedSettings_PerformResponse retVal = ((viewApiPortType)(this)).AdvancedSettings_Perform(inValue);
            // returnval is passed back exactly as deserialized; no conversion or checking happens
            // here.
            return retVal.returnval;
        }
        
        /// <summary>
        /// Same forwarding pattern: the request arrives already built by the public
        /// CategoryFolder_List overload that follows.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        CategoryFolder_ListResponse viewApiPortType.CategoryFolder_List(CategoryFolder_ListRequest request) {
            return base.Channel.CategoryFolder_List(request);
        }
        
        /// <summary>
        /// The only input is the target reference, so the request carries just _this. The string
        /// array in returnval is returned as is, which means an empty or null array in the response
        /// reaches the caller unchanged.
        /// </summary>
        public string[] CategoryFolder_List(ManagedObjectReference _this) {
            CategoryFolder_ListRequest inValue = new CategoryFolder_ListRequest();
            inValue._this = _this;
            CategoryFolder_ListResponse retVal = ((viewApiPortType)(this)).CategoryFolder_List(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Calls the channel with positional arguments and builds no request wrapper, because the
        /// contract declares this operation with plain parameters. spec is typed object, so the
        /// compiler does not limit which spec type the caller passes.
        /// </summary>
        public CertificateData Certificate_Validate(ManagedObjectReference _this, object spec) {
            return base.Channel.Certificate_Validate(_this, spec);
        }
        
        /// <summary>
        /// Same direct style as Certificate_Validate, but spec is a typed ViewComposerWithVCSpec,
        /// so a wrong argument type is caught at compile time.
        /// </summary>
        public CertificateData Certificate_ValidateViewComposerLocalToVC(ManagedObjectReference _this, ViewComposerWithVCSpec spec) {
            return base.Channel.Certificate_ValidateViewComposerLocalToVC(_this, spec);
        }
        
        /// <summary>
        /// Direct call; the Cluster_KeyInfo produced by the channel is returned with no further
        /// processing.
        /// </summary>
        public Cluster_KeyInfo Cluster_GetPublicKey(ManagedObjectReference _this) {
            return base.Channel.Cluster_GetPublicKey(_this);
        }
        
        /// <summary>
        /// Create returns only the new id. Getting the full record needs a separate
        /// InstantCloneEngineDomainAdministrator_Get call with that id, which is a second round
        /// trip.
        /// </summary>
        public InstantCloneEngineDomainAdministratorId InstantCloneEngineDomainAdministrator_Create(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorSpec spec) {
            return base.Channel.InstantCloneEngineDomainAdministrator_Create(_this, spec);
        }
        
        /// <summary>
        /// Looks up one record by an id obtained from Create or from a List result.
        /// </summary>
        public InstantCloneEngineDomainAdministratorInfo InstantCloneEngineDomainAdministrator_Get(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorId id) {
            return base.Channel.InstantCloneEngineDomainAdministrator_Get(_this, id);
        }
        
        /// <summary>
        /// Message-style member used by the List wrapper below; it forwards the request without
        /// changing it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InstantCloneEngineDomainAdministrator_ListResponse viewApiPortType.InstantCloneEngineDomainAdministrator_List(InstantCloneEngineDomainAdministrator_ListRequest request) {
            return base.Channel.InstantCloneEngineDomainAdministrator_List(request);
        }
        
        /// <summary>
        /// Lists records through _this alone. No filter field is set, unlike the
        /// ViewComposerDomainAdministrator list calls further down, which send a virtual center or
        /// server definition.
        /// </summary>
        public InstantCloneEngineDomainAdministratorInfo[] InstantCloneEngineDomainAdministrator_List(ManagedObjectReference _this) {
            InstantCloneEngineDomainAdministrator_ListRequest inValue = new InstantCloneEngineDomainAdministrator_ListRequest();
            inValue._this = _this;
            InstantCloneEngineDomainAdministrator_ListResponse retVal = ((viewApiPortType)(this)).InstantCloneEngineDomainAdministrator_List(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style counterpart for the Update wrapper below; the response it returns is not
        /// read by that wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        InstantCloneEngineDomainAdministrator_UpdateResponse viewApiPortType.InstantCloneEngineDomainAdministrator_Update(InstantCloneEngineDomainAdministrator_UpdateRequest request) {
            return base.Channel.InstantCloneEngineDomainAdministrator_Update(request);
        }
        
        /// <summary>
        /// Sends the changes as an array of MapEntry pairs together with the id of the record to
        /// change. This client neither inspects nor merges the pairs, so a null or empty array is
        /// sent exactly as given.
        /// </summary>
        public void InstantCloneEngineDomainAdministrator_Update(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorId id, MapEntry[] updates) {
            InstantCloneEngineDomainAdministrator_UpdateRequest inValue = new InstantCloneEngineDomainAdministrator_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            InstantCloneEngineDomainAdministrator_UpdateResponse retVal = ((viewApiPortType)(this)).InstantCloneEngineDomainAdministrator_Update(inValue);
        }
        
        /// <summary>
        /// Delete uses the direct channel style and returns nothing, so a missing or already
        /// removed id can only show up as an exception from the call.
        /// </summary>
        public void InstantCloneEngineDomainAdministrator_Delete(ManagedObjectReference _this, InstantCloneEngineDomainAdministratorId id) {
            base.Channel.InstantCloneEngineDomainAdministrator_Delete(_this, id);
        }
        
        /// <summary>
        /// Forwards the create message built by the public MessageClient_Create overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MessageClient_CreateResponse viewApiPortType.MessageClient_Create(MessageClient_CreateRequest request) {
            return base.Channel.MessageClient_Create(request);
        }
        
        /// <summary>
        /// clientUuid, clientType and the PEM certificate strings are copied into the request
        /// without parsing. The MessageClientInfo returned is whatever returnval holds.
        /// </summary>
        public MessageClientInfo MessageClient_Create(ManagedObjectReference _this, string clientUuid, string clientType, string[] pemCertificates) {
            MessageClient_CreateRequest inValue = new MessageClient_CreateRequest();
            inValue._this = _this;
            inValue.clientUuid = clientUuid;
            inValue.clientType = clientType;
            inValue.pemCertificates = pemCertificates;
            MessageClient_CreateResponse retVal = ((viewApiPortType)(this)).MessageClient_Create(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Direct lookup by MessageClientId, using the same id type that Update and Delete take.
        /// </summary>
        public MessageClientInfo MessageClient_Get(ManagedObjectReference _this, MessageClientId id) {
            return base.Channel.MessageClient_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the update message built by the overload below and returns the full response,
        /// from which that overload extracts returnval.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        MessageClient_UpdateResponse viewApiPortType.MessageClient_Update(MessageClient_UpdateRequest request) {
            return base.Channel.MessageClient_Update(request);
        }
        
        /// <summary>
        /// Unlike the other Update wrappers in this class, this one takes certificate strings
        /// instead of MapEntry pairs and returns a MessageClientInfo, not void.
        /// </summary>
        public MessageClientInfo MessageClient_Update(ManagedObjectReference _this, MessageClientId id, string[] pemCertificates) {
            MessageClient_UpdateRequest inValue = new MessageClient_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.pemCertificates = pemCertificates;
            MessageClient_UpdateResponse retVal = ((viewApiPortType)(this)).MessageClient_Update(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Delete here returns a MessageClientInfo from the channel, whereas the other Delete
        /// methods in this class return nothing.
        /// </summary>
        public MessageClientInfo MessageClient_Delete(ManagedObjectReference _this, MessageClientId id) {
            return base.Channel.MessageClient_Delete(_this, id);
        }
        
        /// <summary>
        /// Takes only the target reference and returns the ResourceSettingsInfo object from the
        /// channel unchanged.
        /// </summary>
        public ResourceSettingsInfo ResourceSettings_Get(ManagedObjectReference _this) {
            return base.Channel.ResourceSettings_Get(_this);
        }
        
        /// <summary>
        /// The outcome arrives as a ValidationResponse object, and this method adds no
        /// interpretation of it. Callers must inspect the response themselves rather than rely on
        /// an exception.
        /// </summary>
        public ValidationResponse Validator_validateName(ManagedObjectReference _this, ValidationSpec spec) {
            return base.Channel.Validator_validateName(_this, spec);
        }
        
        /// <summary>
        /// Forwards the batch create message built by the overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementAsset_CreateAssetsResponse viewApiPortType.ImageManagementAsset_CreateAssets(ImageManagementAsset_CreateAssetsRequest request) {
            return base.Channel.ImageManagementAsset_CreateAssets(request);
        }
        
        /// <summary>
        /// Creates several assets in one call: the whole specs array is sent, and an array of ids
        /// is returned. This client does not match ids to specs, so any pairing by position depends
        /// on the response order.
        /// </summary>
        public ImageManagementAssetId[] ImageManagementAsset_CreateAssets(ManagedObjectReference _this, ImageManagementAssetSpec[] specs) {
            ImageManagementAsset_CreateAssetsRequest inValue = new ImageManagementAsset_CreateAssetsRequest();
            inValue._this = _this;
            inValue.specs = specs;
            ImageManagementAsset_CreateAssetsResponse retVal = ((viewApiPortType)(this)).ImageManagementAsset_CreateAssets(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style member behind the asset Update wrapper; the request is passed through as
        /// built.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementAsset_UpdateResponse viewApiPortType.ImageManagementAsset_Update(ImageManagementAsset_UpdateRequest request) {
            return base.Channel.ImageManagementAsset_Update(request);
        }
        
        /// <summary>
        /// Same MapEntry update shape as the other Update wrappers: the id selects the asset, and
        /// the updates array is sent unchanged.
        /// </summary>
        public void ImageManagementAsset_Update(ManagedObjectReference _this, ImageManagementAssetId id, MapEntry[] updates) {
            ImageManagementAsset_UpdateRequest inValue = new ImageManagementAsset_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ImageManagementAsset_UpdateResponse retVal = ((viewApiPortType)(this)).ImageManagementAsset_Update(inValue);
        }
        
        /// <summary>
        /// Direct delete by ImageManagementAssetId with no return value.
        /// </summary>
        public void ImageManagementAsset_Delete(ManagedObjectReference _this, ImageManagementAssetId id) {
            base.Channel.ImageManagementAsset_Delete(_this, id);
        }
        
        /// <summary>
        /// Direct fetch of one asset record by id.
        /// </summary>
        public ImageManagementAssetInfo ImageManagementAsset_Get(ManagedObjectReference _this, ImageManagementAssetId id) {
            return base.Channel.ImageManagementAsset_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the list message that carries a version id as its filter.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementAsset_ListByImageManagementVersionResponse viewApiPortType.ImageManagementAsset_ListByImageManagementVersion(ImageManagementAsset_ListByImageManagementVersionRequest request) {
            return base.Channel.ImageManagementAsset_ListByImageManagementVersion(request);
        }
        
        /// <summary>
        /// Lists the assets filtered by a single ImageManagementVersionId, which is copied into the
        /// request next to _this.
        /// </summary>
        public ImageManagementAssetInfo[] ImageManagementAsset_ListByImageManagementVersion(ManagedObjectReference _this, ImageManagementVersionId imageManagementVersion) {
            ImageManagementAsset_ListByImageManagementVersionRequest inValue = new ImageManagementAsset_ListByImageManagementVersionRequest();
            inValue._this = _this;
            inValue.imageManagementVersion = imageManagementVersion;
            ImageManagementAsset_ListByImageManagementVersionResponse retVal = ((viewApiPortType)(this)).ImageManagementAsset_ListByImageManagementVersion(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Takes two ids, a tag and a virtual center, and returns a single ImageManagementAssetInfo
        /// rather than an array.
        /// </summary>
        public ImageManagementAssetInfo ImageManagementAsset_GetByImageManagementTagAndVirtualCenter(ManagedObjectReference _this, ImageManagementTagId imageManagementTag, VirtualCenterId virtualCenter) {
            return base.Channel.ImageManagementAsset_GetByImageManagementTagAndVirtualCenter(_this, imageManagementTag, virtualCenter);
        }
        
        /// <summary>
        /// Forwards the batch create message for streams.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementStream_CreateStreamsResponse viewApiPortType.ImageManagementStream_CreateStreams(ImageManagementStream_CreateStreamsRequest request) {
            return base.Channel.ImageManagementStream_CreateStreams(request);
        }
        
        /// <summary>
        /// Streams are created from ImageManagementStreamBase values passed as bases, not from spec
        /// objects as with assets. The returned id array comes from returnval.
        /// </summary>
        public ImageManagementStreamId[] ImageManagementStream_CreateStreams(ManagedObjectReference _this, ImageManagementStreamBase[] bases) {
            ImageManagementStream_CreateStreamsRequest inValue = new ImageManagementStream_CreateStreamsRequest();
            inValue._this = _this;
            inValue.bases = bases;
            ImageManagementStream_CreateStreamsResponse retVal = ((viewApiPortType)(this)).ImageManagementStream_CreateStreams(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style member behind the stream Update wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementStream_UpdateResponse viewApiPortType.ImageManagementStream_Update(ImageManagementStream_UpdateRequest request) {
            return base.Channel.ImageManagementStream_Update(request);
        }
        
        /// <summary>
        /// Changes the stream with the given id using MapEntry pairs, following the same pattern as
        /// the asset update.
        /// </summary>
        public void ImageManagementStream_Update(ManagedObjectReference _this, ImageManagementStreamId id, MapEntry[] updates) {
            ImageManagementStream_UpdateRequest inValue = new ImageManagementStream_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ImageManagementStream_UpdateResponse retVal = ((viewApiPortType)(this)).ImageManagementStream_Update(inValue);
        }
        
        /// <summary>
        /// Direct delete by ImageManagementStreamId; nothing is returned.
        /// </summary>
        public void ImageManagementStream_Delete(ManagedObjectReference _this, ImageManagementStreamId id) {
            base.Channel.ImageManagementStream_Delete(_this, id);
        }
        
        /// <summary>
        /// Direct fetch of one stream record by id.
        /// </summary>
        public ImageManagementStreamInfo ImageManagementStream_Get(ManagedObjectReference _this, ImageManagementStreamId id) {
            return base.Channel.ImageManagementStream_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the query message built from an ImageManagementStreamQuerySpec.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementStream_ListBySpecResponse viewApiPortType.ImageManagementStream_ListBySpec(ImageManagementStream_ListBySpecRequest request) {
            return base.Channel.ImageManagementStream_ListBySpec(request);
        }
        
        /// <summary>
        /// The query spec is sent as a single request field, and the matching stream records come
        /// back as an array.
        /// </summary>
        public ImageManagementStreamInfo[] ImageManagementStream_ListBySpec(ManagedObjectReference _this, ImageManagementStreamQuerySpec spec) {
            ImageManagementStream_ListBySpecRequest inValue = new ImageManagementStream_ListBySpecRequest();
            inValue._this = _this;
            inValue.spec = spec;
            ImageManagementStream_ListBySpecResponse retVal = ((viewApiPortType)(this)).ImageManagementStream_ListBySpec(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the batch create message for tags.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementTag_CreateTagsResponse viewApiPortType.ImageManagementTag_CreateTags(ImageManagementTag_CreateTagsRequest request) {
            return base.Channel.ImageManagementTag_CreateTags(request);
        }
        
        /// <summary>
        /// Creates tags from an array of ImageManagementTagBase values and returns their ids, in
        /// the same shape as CreateStreams.
        /// </summary>
        public ImageManagementTagId[] ImageManagementTag_CreateTags(ManagedObjectReference _this, ImageManagementTagBase[] bases) {
            ImageManagementTag_CreateTagsRequest inValue = new ImageManagementTag_CreateTagsRequest();
            inValue._this = _this;
            inValue.bases = bases;
            ImageManagementTag_CreateTagsResponse retVal = ((viewApiPortType)(this)).ImageManagementTag_CreateTags(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style member behind the tag Update wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementTag_UpdateResponse viewApiPortType.ImageManagementTag_Update(ImageManagementTag_UpdateRequest request) {
            return base.Channel.ImageManagementTag_Update(request);
        }
        
        /// <summary>
        /// Changes one tag through MapEntry pairs; the id and updates are copied into the request
        /// unchanged.
        /// </summary>
        public void ImageManagementTag_Update(ManagedObjectReference _this, ImageManagementTagId id, MapEntry[] updates) {
            ImageManagementTag_UpdateRequest inValue = new ImageManagementTag_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ImageManagementTag_UpdateResponse retVal = ((viewApiPortType)(this)).ImageManagementTag_Update(inValue);
        }
        
        /// <summary>
        /// Direct delete by ImageManagementTagId.
        /// </summary>
        public void ImageManagementTag_Delete(ManagedObjectReference _this, ImageManagementTagId id) {
            base.Channel.ImageManagementTag_Delete(_this, id);
        }
        
        /// <summary>
        /// Direct fetch of one tag record; its ImageManagementTagId can also be passed to
        /// ImageManagementAsset_GetByImageManagementTagAndVirtualCenter.
        /// </summary>
        public ImageManagementTagInfo ImageManagementTag_Get(ManagedObjectReference _this, ImageManagementTagId id) {
            return base.Channel.ImageManagementTag_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the tag query message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementTag_ListBySpecResponse viewApiPortType.ImageManagementTag_ListBySpec(ImageManagementTag_ListBySpecRequest request) {
            return base.Channel.ImageManagementTag_ListBySpec(request);
        }
        
        /// <summary>
        /// Sends an ImageManagementTagQuerySpec and returns the matching tag records as an array.
        /// </summary>
        public ImageManagementTagInfo[] ImageManagementTag_ListBySpec(ManagedObjectReference _this, ImageManagementTagQuerySpec spec) {
            ImageManagementTag_ListBySpecRequest inValue = new ImageManagementTag_ListBySpecRequest();
            inValue._this = _this;
            inValue.spec = spec;
            ImageManagementTag_ListBySpecResponse retVal = ((viewApiPortType)(this)).ImageManagementTag_ListBySpec(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the batch create message for versions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementVersion_CreateVersionsResponse viewApiPortType.ImageManagementVersion_CreateVersions(ImageManagementVersion_CreateVersionsRequest request) {
            return base.Channel.ImageManagementVersion_CreateVersions(request);
        }
        
        /// <summary>
        /// Creates versions from ImageManagementVersionBase values and returns their ids. Those ids
        /// can then be passed to ImageManagementAsset_ListByImageManagementVersion.
        /// </summary>
        public ImageManagementVersionId[] ImageManagementVersion_CreateVersions(ManagedObjectReference _this, ImageManagementVersionBase[] bases) {
            ImageManagementVersion_CreateVersionsRequest inValue = new ImageManagementVersion_CreateVersionsRequest();
            inValue._this = _this;
            inValue.bases = bases;
            ImageManagementVersion_CreateVersionsResponse retVal = ((viewApiPortType)(this)).ImageManagementVersion_CreateVersions(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style member behind the version Update wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementVersion_UpdateResponse viewApiPortType.ImageManagementVersion_Update(ImageManagementVersion_UpdateRequest request) {
            return base.Channel.ImageManagementVersion_Update(request);
        }
        
        /// <summary>
        /// Changes one version through MapEntry pairs, in the same shape as the other image
        /// management updates.
        /// </summary>
        public void ImageManagementVersion_Update(ManagedObjectReference _this, ImageManagementVersionId id, MapEntry[] updates) {
            ImageManagementVersion_UpdateRequest inValue = new ImageManagementVersion_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ImageManagementVersion_UpdateResponse retVal = ((viewApiPortType)(this)).ImageManagementVersion_Update(inValue);
        }
        
        /// <summary>
        /// Direct delete by ImageManagementVersionId.
        /// </summary>
        public void ImageManagementVersion_Delete(ManagedObjectReference _this, ImageManagementVersionId id) {
            base.Channel.ImageManagementVersion_Delete(_this, id);
        }
        
        /// <summary>
        /// Direct fetch of one version record by id.
        /// </summary>
        public ImageManagementVersionInfo ImageManagementVersion_Get(ManagedObjectReference _this, ImageManagementVersionId id) {
            return base.Channel.ImageManagementVersion_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the list message that filters versions by stream.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ImageManagementVersion_ListByImageManagementStreamResponse viewApiPortType.ImageManagementVersion_ListByImageManagementStream(ImageManagementVersion_ListByImageManagementStreamRequest request) {
            return base.Channel.ImageManagementVersion_ListByImageManagementStream(request);
        }
        
        /// <summary>
        /// Lists the versions filtered by one ImageManagementStreamId, which is carried in the
        /// request's imageManagementStream field.
        /// </summary>
        public ImageManagementVersionInfo[] ImageManagementVersion_ListByImageManagementStream(ManagedObjectReference _this, ImageManagementStreamId imageManagementStream) {
            ImageManagementVersion_ListByImageManagementStreamRequest inValue = new ImageManagementVersion_ListByImageManagementStreamRequest();
            inValue._this = _this;
            inValue.imageManagementStream = imageManagementStream;
            ImageManagementVersion_ListByImageManagementStreamResponse retVal = ((viewApiPortType)(this)).ImageManagementVersion_ListByImageManagementStream(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the collection message built from the spec list.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_CollectResponse viewApiPortType.LogCollector_Collect(LogCollector_CollectRequest request) {
            return base.Channel.LogCollector_Collect(request);
        }
        
        /// <summary>
        /// Sends an array of LogCollectorSpec values in one call and gets back one array of
        /// LogCollectorTaskInfo records. The task ids in those records are the input that
        /// GetDownloadURL, GetTaskInfoById and Clean take.
        /// </summary>
        public LogCollectorTaskInfo[] LogCollector_Collect(ManagedObjectReference _this, LogCollectorSpec[] logCollectorSpecList) {
            LogCollector_CollectRequest inValue = new LogCollector_CollectRequest();
            inValue._this = _this;
            inValue.logCollectorSpecList = logCollectorSpecList;
            LogCollector_CollectResponse retVal = ((viewApiPortType)(this)).LogCollector_Collect(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the purge message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_PurgeResponse viewApiPortType.LogCollector_Purge(LogCollector_PurgeRequest request) {
            return base.Channel.LogCollector_Purge(request);
        }
        
        /// <summary>
        /// Purge is selected by component identifiers rather than task ids, and it also returns
        /// LogCollectorTaskInfo records.
        /// </summary>
        public LogCollectorTaskInfo[] LogCollector_Purge(ManagedObjectReference _this, LogCollectorComponentIdentifier[] componentIdentifiers) {
            LogCollector_PurgeRequest inValue = new LogCollector_PurgeRequest();
            inValue._this = _this;
            inValue.componentIdentifiers = componentIdentifiers;
            LogCollector_PurgeResponse retVal = ((viewApiPortType)(this)).LogCollector_Purge(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the download URL message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_GetDownloadURLResponse viewApiPortType.LogCollector_GetDownloadURL(LogCollector_GetDownloadURLRequest request) {
            return base.Channel.LogCollector_GetDownloadURL(request);
        }
        
        /// <summary>
        /// Takes task ids, typically from Collect or List results, and returns one
        /// LogCollectorDownloadURLInfo array for them.
        /// </summary>
        public LogCollectorDownloadURLInfo[] LogCollector_GetDownloadURL(ManagedObjectReference _this, LogCollectorTaskId[] logCollectorTaskIdList) {
            LogCollector_GetDownloadURLRequest inValue = new LogCollector_GetDownloadURLRequest();
            inValue._this = _this;
            inValue.logCollectorTaskIdList = logCollectorTaskIdList;
            LogCollector_GetDownloadURLResponse retVal = ((viewApiPortType)(this)).LogCollector_GetDownloadURL(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the list message carrying a user or group filter.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_ListResponse viewApiPortType.LogCollector_List(LogCollector_ListRequest request) {
            return base.Channel.LogCollector_List(request);
        }
        
        /// <summary>
        /// Lists log collector tasks filtered by a UserOrGroupId placed in the request. GetTaskInfo
        /// below sends no filter at all.
        /// </summary>
        public LogCollectorTaskInfo[] LogCollector_List(ManagedObjectReference _this, UserOrGroupId userOrGroupId) {
            LogCollector_ListRequest inValue = new LogCollector_ListRequest();
            inValue._this = _this;
            inValue.userOrGroupId = userOrGroupId;
            LogCollector_ListResponse retVal = ((viewApiPortType)(this)).LogCollector_List(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the lookup-by-id message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_GetTaskInfoByIdResponse viewApiPortType.LogCollector_GetTaskInfoById(LogCollector_GetTaskInfoByIdRequest request) {
            return base.Channel.LogCollector_GetTaskInfoById(request);
        }
        
        /// <summary>
        /// Looks up task records for the given task id array; the result is an array of task info
        /// records.
        /// </summary>
        public LogCollectorTaskInfo[] LogCollector_GetTaskInfoById(ManagedObjectReference _this, LogCollectorTaskId[] logCollectorTaskIdList) {
            LogCollector_GetTaskInfoByIdRequest inValue = new LogCollector_GetTaskInfoByIdRequest();
            inValue._this = _this;
            inValue.logCollectorTaskIdList = logCollectorTaskIdList;
            LogCollector_GetTaskInfoByIdResponse retVal = ((viewApiPortType)(this)).LogCollector_GetTaskInfoById(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the unfiltered task info message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_GetTaskInfoResponse viewApiPortType.LogCollector_GetTaskInfo(LogCollector_GetTaskInfoRequest request) {
            return base.Channel.LogCollector_GetTaskInfo(request);
        }
        
        /// <summary>
        /// Only _this is sent, so the result is every task record the service returns for that
        /// target.
        /// </summary>
        public LogCollectorTaskInfo[] LogCollector_GetTaskInfo(ManagedObjectReference _this) {
            LogCollector_GetTaskInfoRequest inValue = new LogCollector_GetTaskInfoRequest();
            inValue._this = _this;
            LogCollector_GetTaskInfoResponse retVal = ((viewApiPortType)(this)).LogCollector_GetTaskInfo(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the clean message; the response it returns is not read by the wrapper below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        LogCollector_CleanResponse viewApiPortType.LogCollector_Clean(LogCollector_CleanRequest request) {
            return base.Channel.LogCollector_Clean(request);
        }
        
        /// <summary>
        /// Takes task ids and returns nothing; an invalid id can only surface as an exception from
        /// the call.
        /// </summary>
        public void LogCollector_Clean(ManagedObjectReference _this, LogCollectorTaskId[] logCollectorTaskIdList) {
            LogCollector_CleanRequest inValue = new LogCollector_CleanRequest();
            inValue._this = _this;
            inValue.logCollectorTaskIdList = logCollectorTaskIdList;
            LogCollector_CleanResponse retVal = ((viewApiPortType)(this)).LogCollector_Clean(inValue);
        }
        
        /// <summary>
        /// Direct create that returns only the new ViewComposerDomainAdministratorId.
        /// </summary>
        public ViewComposerDomainAdministratorId ViewComposerDomainAdministrator_Create(ManagedObjectReference _this, ViewComposerDomainAdministratorSpec spec) {
            return base.Channel.ViewComposerDomainAdministrator_Create(_this, spec);
        }
        
        /// <summary>
        /// The @ prefix lets the keyword base be used as a parameter name. It is unrelated to the
        /// base keyword used in base.Channel on the next line.
        /// </summary>
        public ViewComposerDomainAdministratorId ViewComposerDomainAdministrator_CreateByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition, ViewComposerDomainAdministratorBase @base) {
            return base.Channel.ViewComposerDomainAdministrator_CreateByServerDefinition(_this, serverDefinition, @base);
        }
        
        /// <summary>
        /// Direct fetch of one record by ViewComposerDomainAdministratorId.
        /// </summary>
        public ViewComposerDomainAdministratorInfo ViewComposerDomainAdministrator_Get(ManagedObjectReference _this, ViewComposerDomainAdministratorId id) {
            return base.Channel.ViewComposerDomainAdministrator_Get(_this, id);
        }
        
        /// <summary>
        /// Forwards the list message filtered by virtual center.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerDomainAdministrator_ListResponse viewApiPortType.ViewComposerDomainAdministrator_List(ViewComposerDomainAdministrator_ListRequest request) {
            return base.Channel.ViewComposerDomainAdministrator_List(request);
        }
        
        /// <summary>
        /// Lists records for a single VirtualCenterId, which is copied into the request's
        /// virtualCenter field.
        /// </summary>
        public ViewComposerDomainAdministratorInfo[] ViewComposerDomainAdministrator_List(ManagedObjectReference _this, VirtualCenterId virtualCenter) {
            ViewComposerDomainAdministrator_ListRequest inValue = new ViewComposerDomainAdministrator_ListRequest();
            inValue._this = _this;
            inValue.virtualCenter = virtualCenter;
            ViewComposerDomainAdministrator_ListResponse retVal = ((viewApiPortType)(this)).ViewComposerDomainAdministrator_List(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Forwards the list message filtered by server definition.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerDomainAdministrator_ListByServerDefinitionResponse viewApiPortType.ViewComposerDomainAdministrator_ListByServerDefinition(ViewComposerDomainAdministrator_ListByServerDefinitionRequest request) {
            return base.Channel.ViewComposerDomainAdministrator_ListByServerDefinition(request);
        }
        
        /// <summary>
        /// Same list as above, but selected by a ServerDefinition object instead of a
        /// VirtualCenterId.
        /// </summary>
        public ViewComposerDomainAdministratorInfo[] ViewComposerDomainAdministrator_ListByServerDefinition(ManagedObjectReference _this, ServerDefinition serverDefinition) {
            ViewComposerDomainAdministrator_ListByServerDefinitionRequest inValue = new ViewComposerDomainAdministrator_ListByServerDefinitionRequest();
            inValue._this = _this;
            inValue.serverDefinition = serverDefinition;
            ViewComposerDomainAdministrator_ListByServerDefinitionResponse retVal = ((viewApiPortType)(this)).ViewComposerDomainAdministrator_ListByServerDefinition(inValue);
            return retVal.returnval;
        }
        
        /// <summary>
        /// Message-style member behind the Update wrapper that follows.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerDomainAdministrator_UpdateResponse viewApiPortType.ViewComposerDomainAdministrator_Update(ViewComposerDomainAdministrator_UpdateRequest request) {
            return base.Channel.ViewComposerDomainAdministrator_Update(request);
        }
        
        /// <summary>
        /// Changes one record through MapEntry pairs identified by id; it returns nothing.
        /// </summary>
        public void ViewComposerDomainAdministrator_Update(ManagedObjectReference _this, ViewComposerDomainAdministratorId id, MapEntry[] updates) {
            ViewComposerDomainAdministrator_UpdateRequest inValue = new ViewComposerDomainAdministrator_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            ViewComposerDomainAdministrator_UpdateResponse retVal = ((viewApiPortType)(this)).ViewComposerDomainAdministrator_Update(inValue);
        }
        
        /// <summary>
        /// Forwards the update message that carries a server definition.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerDomainAdministrator_UpdateByServerDefinitionResponse viewApiPortType.ViewComposerDomainAdministrator_UpdateByServerDefinition(ViewComposerDomainAdministrator_UpdateByServerDefinitionRequest request) {
            return base.Channel.ViewComposerDomainAdministrator_UpdateByServerDefinition(request);
        }
        
        /// <summary>
        /// Builds a request with four fields: the target, the id, the ServerDefinition and the
        /// MapEntry updates. Each field is copied unchanged, and nothing is returned.
        /// </summary>
        public void ViewComposerDomainAdministrator_UpdateByServerDefinition(ManagedObjectReference _this, ViewComposerDomainAdministratorId id, ServerDefinition serverDefinition, MapEntry[] updates) {
            ViewComposerDomainAdministrator_UpdateByServerDefinitionRequest inValue = new ViewComposerDomainAdministrator_UpdateByServerDefinitionRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.serverDefinition = serverDefinition;
            inValue.updates = updates;
            ViewComposerDomainAdministrator_UpdateByServerDefinitionResponse retVal = ((viewApiPortType)(this)).ViewComposerDomainAdministrator_UpdateByServerDefinition(inValue);
        }
        
        /// <summary>
        /// Direct delete by ViewComposerDomainAdministratorId.
        /// </summary>
        public void ViewComposerDomainAdministrator_Delete(ManagedObjectReference _this, ViewComposerDomainAdministratorId id) {
            base.Channel.ViewComposerDomainAdministrator_Delete(_this, id);
        }
        
        /// <summary>
        /// Explicit member that forwards the listFarmAndDesktopNames request object to the channel
        /// as given. It is reachable only through a viewApiPortType reference.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ViewComposerDomainAdministrator_listFarmAndDesktopNamesResponse viewApiPortType.ViewComposerDomainAdministrator_listFarmAndDesktopNames(ViewComposerDomainAdministrator_listFarmAndDesktopNamesRequest request) {
            return base.Channel.ViewComposerDomainAdministrator_listFarmAndDesktopNames(request);
        }
    }
}
