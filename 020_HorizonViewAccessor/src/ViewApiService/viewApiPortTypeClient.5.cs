/*
 * Exposes the remote View API operations as blocking methods on the generated WCF client. The
 * operations cover entitlements, gateway access, global session queries, permissions, policies,
 * privileges, roles, secondary credentials, sessions, unauthenticated access users, user
 * entitlements, AD containers and domains, and advanced settings. Each public method takes one of
 * two paths. It either hands its arguments straight to ClientBase.Channel, or it packs them into a
 * message-wrapped request object, calls the matching explicit viewApiPortType implementation
 * through a cast, and returns the response's returnval. Apart from the channel owned by the base
 * class, no state is kept here, and every method passes its first argument, _this, through
 * unchanged.
 */
namespace HorizonViewAccessor.ViewApiService {
    public partial class viewApiPortTypeClient : System.ServiceModel.ClientBase<viewApiPortType>, viewApiPortType {
        
        /// <summary>
        /// Wrapped operation: copies _this and ids into a request object, sends it through the
        /// explicit viewApiPortType implementation and returns the response's returnval array. The
        /// ids array is placed in the request as given, with no check for empty, null or repeated
        /// entries.
        /// </summary>
        public EntitledUserOrGroupGlobalSummaryView[] EntitledUserOrGroup_GetGlobalSummaryViews(ManagedObjectReference _this, UserOrGroupId[] ids) {
            EntitledUserOrGroup_GetGlobalSummaryViewsRequest inValue = new EntitledUserOrGroup_GetGlobalSummaryViewsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            // The cast is required because an explicit interface member can only be reached
            // through an interface reference. Without the cast, the class exposes no method taking
            // the request type, so the call would not compile.
            return ((viewApiPortType)(this)).EntitledUserOrGroup_GetGlobalSummaryViews(inValue).returnval;
        }

        /// <summary>
        /// Unwrapped operation: the arguments go directly to the channel proxy, which serializes
        /// them as the operation's parameters and returns the server's result. Any SOAP fault the
        /// server raises comes back to the caller as an exception from this call.
        /// </summary>
        public UserOrGroupId GatewayAccessUserOrGroup_Create(ManagedObjectReference _this, GatewayAccessUserOrGroupData data) {
            return base.Channel.GatewayAccessUserOrGroup_Create(_this, data);
        }
        
        /// <summary>
        /// Fetches one record by its UserOrGroupId. The id is passed through as given, so an id
        /// unknown to the server is reported by the server and not checked here.
        /// </summary>
        public GatewayAccessUserOrGroupInfo GatewayAccessUserOrGroup_Get(ManagedObjectReference _this, UserOrGroupId id) {
            return base.Channel.GatewayAccessUserOrGroup_Get(_this, id);
        }
        
        /// <summary>
        /// Void operation: success is signalled only by the call returning without an exception,
        /// because the channel method produces no value.
        /// </summary>
        public void GatewayAccessUserOrGroup_Delete(ManagedObjectReference _this, UserOrGroupId id) {
            base.Channel.GatewayAccessUserOrGroup_Delete(_this, id);
        }
        
        /// <summary>
        /// Explicit interface implementation and the only place the list request object is handed
        /// to the channel. The Advanced EditorBrowsable state lets editors leave it out of member
        /// lists, steering callers to the overload that takes _this alone.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GatewayAccessUserOrGroup_ListResponse viewApiPortType.GatewayAccessUserOrGroup_List(GatewayAccessUserOrGroup_ListRequest request) {
            return base.Channel.GatewayAccessUserOrGroup_List(request);
        }
        
        /// <summary>
        /// Needs no argument besides _this. It builds a request holding only that reference, sends
        /// it via the explicit implementation above and unwraps returnval into an array.
        /// </summary>
        public GatewayAccessUserOrGroupInfo[] GatewayAccessUserOrGroup_List(ManagedObjectReference _this) {
            GatewayAccessUserOrGroup_ListRequest inValue = new GatewayAccessUserOrGroup_ListRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).GatewayAccessUserOrGroup_List(inValue).returnval;
        }
        
        /// <summary>
        /// Sends a single spec object that carries all query criteria. The spec is forwarded by
        /// reference, and this method neither reads nor alters it.
        /// </summary>
        public QueryResults GlobalSessionQueryService_QueryWithSpec(ManagedObjectReference _this, GlobalSessionQueryServiceQuerySpec querySpec) {
            return base.Channel.GlobalSessionQueryService_QueryWithSpec(_this, querySpec);
        }
        
        /// <summary>
        /// The QueryBy variants differ only in the id that narrows the query, plus the global
        /// entitlement id. sortBy, sortDescending and maxPageSize are forwarded with no checks, so
        /// an empty sort key or a zero or negative page size is left for the server to accept or
        /// reject.
        /// </summary>
        public QueryResults GlobalSessionQueryService_QueryByUser(ManagedObjectReference _this, UserOrGroupId user, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize) {
            return base.Channel.GlobalSessionQueryService_QueryByUser(_this, user, globalEntitlement, sortBy, sortDescending, maxPageSize);
        }
        
        /// <summary>
        /// Takes a PodId where QueryByUser takes a UserOrGroupId; the other five arguments are
        /// forwarded the same way.
        /// </summary>
        public QueryResults GlobalSessionQueryService_QueryByPod(ManagedObjectReference _this, PodId pod, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize) {
            return base.Channel.GlobalSessionQueryService_QueryByPod(_this, pod, globalEntitlement, sortBy, sortDescending, maxPageSize);
        }
        
        public QueryResults GlobalSessionQueryService_QueryByDesktop(ManagedObjectReference _this, DesktopId desktop, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize) {
            return base.Channel.GlobalSessionQueryService_QueryByDesktop(_this, desktop, globalEntitlement, sortBy, sortDescending, maxPageSize);
        }
        
        /// <summary>
        /// Uses the same PodId type as QueryByPod but calls a separate operation. Swapping the two
        /// therefore still compiles, yet it sends the server a different request.
        /// </summary>
        public QueryResults GlobalSessionQueryService_QueryByBrokeringPod(ManagedObjectReference _this, PodId pod, GlobalEntitlementId globalEntitlement, string sortBy, bool sortDescending, int maxPageSize) {
            return base.Channel.GlobalSessionQueryService_QueryByBrokeringPod(_this, pod, globalEntitlement, sortBy, sortDescending, maxPageSize);
        }
        
        /// <summary>
        /// Explicit implementation for the count operation; it passes the request object to the
        /// channel and returns the whole response, leaving returnval for the overload below to
        /// extract.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalSessionQueryService_GetCountResponse viewApiPortType.GlobalSessionQueryService_GetCount(GlobalSessionQueryService_GetCountRequest request) {
            return base.Channel.GlobalSessionQueryService_GetCount(request);
        }
        
        /// <summary>
        /// Copies the four filter ids into the request one field at a time. Passing null for a
        /// filter leaves that request field null, and what the server does with a missing filter is
        /// up to the server.
        /// </summary>
        public GlobalSessionPodSessionCounter[] GlobalSessionQueryService_GetCount(ManagedObjectReference _this, UserOrGroupId user, PodId pod, PodId brokeringPod, GlobalEntitlementId globalEntitlement) {
            GlobalSessionQueryService_GetCountRequest inValue = new GlobalSessionQueryService_GetCountRequest();
            inValue._this = _this;
            inValue.user = user;
            inValue.pod = pod;
            inValue.brokeringPod = brokeringPod;
            inValue.globalEntitlement = globalEntitlement;
            // Returns an array of per-pod counters taken from returnval, not a single total. A
            // caller wanting one figure has to combine the entries itself.
            return ((viewApiPortType)(this)).GlobalSessionQueryService_GetCount(inValue).returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GlobalSessionQueryService_GetCountWithSpecResponse viewApiPortType.GlobalSessionQueryService_GetCountWithSpec(GlobalSessionQueryService_GetCountWithSpecRequest request) {
            return base.Channel.GlobalSessionQueryService_GetCountWithSpec(request);
        }
        
        /// <summary>
        /// Count variant that carries all filters in one GlobalSessionQueryServiceCountSpec instead
        /// of four separate ids; it is otherwise wrapped and unwrapped the same way as the overload
        /// above.
        /// </summary>
        public GlobalSessionPodSessionCounter[] GlobalSessionQueryService_GetCountWithSpec(ManagedObjectReference _this, GlobalSessionQueryServiceCountSpec countSpec) {
            GlobalSessionQueryService_GetCountWithSpecRequest inValue = new GlobalSessionQueryService_GetCountWithSpecRequest();
            inValue._this = _this;
            inValue.countSpec = countSpec;
            return ((viewApiPortType)(this)).GlobalSessionQueryService_GetCountWithSpec(inValue).returnval;
        }
        
        /// <summary>
        /// Takes a QueryId instead of filter, sort or page-size arguments and returns another
        /// QueryResults. The id is forwarded untouched.
        /// </summary>
        public QueryResults GlobalSessionQueryService_GetNext(ManagedObjectReference _this, QueryId id) {
            return base.Channel.GlobalSessionQueryService_GetNext(_this, id);
        }
        
        /// <summary>
        /// Takes the same QueryId type as GetNext. Because nothing is cached on the client, no
        /// local state is affected; the operation runs on the server only.
        /// </summary>
        public void GlobalSessionQueryService_Delete(ManagedObjectReference _this, QueryId id) {
            base.Channel.GlobalSessionQueryService_Delete(_this, id);
        }
        
        public PermissionId Permission_Create(ManagedObjectReference _this, PermissionBase @base) {
            return base.Channel.Permission_Create(_this, @base);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Permission_CreatePermissionsResponse viewApiPortType.Permission_CreatePermissions(Permission_CreatePermissionsRequest request) {
            return base.Channel.Permission_CreatePermissions(request);
        }
        
        /// <summary>
        /// Batch form of Permission_Create. The bases array is sent in one request, and the created
        /// ids come back as the returnval array.
        /// </summary>
        public PermissionId[] Permission_CreatePermissions(ManagedObjectReference _this, PermissionBase[] bases) {
            Permission_CreatePermissionsRequest inValue = new Permission_CreatePermissionsRequest();
            inValue._this = _this;
            inValue.bases = bases;
            return ((viewApiPortType)(this)).Permission_CreatePermissions(inValue).returnval;
        }
        
        /// <summary>
        /// Single-item read: forwards one PermissionId and returns the server's PermissionInfo.
        /// </summary>
        public PermissionInfo Permission_Get(ManagedObjectReference _this, PermissionId id) {
            return base.Channel.Permission_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Permission_GetInfosResponse viewApiPortType.Permission_GetInfos(Permission_GetInfosRequest request) {
            return base.Channel.Permission_GetInfos(request);
        }
        
        /// <summary>
        /// Batch read: the ids array goes into one request, and the infos come back as returnval.
        /// </summary>
        public PermissionInfo[] Permission_GetInfos(ManagedObjectReference _this, PermissionId[] ids) {
            Permission_GetInfosRequest inValue = new Permission_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            return ((viewApiPortType)(this)).Permission_GetInfos(inValue).returnval;
        }
        
        /// <summary>
        /// Deletes one permission by id; success is signalled only by the call returning without an
        /// exception.
        /// </summary>
        public void Permission_Delete(ManagedObjectReference _this, PermissionId id) {
            base.Channel.Permission_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Permission_DeletePermissionsResponse viewApiPortType.Permission_DeletePermissions(Permission_DeletePermissionsRequest request) {
            return base.Channel.Permission_DeletePermissions(request);
        }
        
        /// <summary>
        /// Void wrapper: it still builds and sends a request object and receives the response.
        /// Nothing is returned, so an exception from the channel is the only sign of failure.
        /// </summary>
        public void Permission_DeletePermissions(ManagedObjectReference _this, PermissionId[] ids) {
            Permission_DeletePermissionsRequest inValue = new Permission_DeletePermissionsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Permission_DeletePermissionsResponse retVal = ((viewApiPortType)(this)).Permission_DeletePermissions(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Permission_ListResponse viewApiPortType.Permission_List(Permission_ListRequest request) {
            return base.Channel.Permission_List(request);
        }
        
        /// <summary>
        /// Lists all permissions visible through _this; the only input is the object reference.
        /// </summary>
        public PermissionInfo[] Permission_List(ManagedObjectReference _this) {
            Permission_ListRequest inValue = new Permission_ListRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).Permission_List(inValue).returnval;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Policies_UpdateResponse viewApiPortType.Policies_Update(Policies_UpdateRequest request) {
            return base.Channel.Policies_Update(request);
        }
        
        /// <summary>
        /// Sends a partial change as an array of MapEntry updates for one resource and user or
        /// group pair. Policies_Set below instead sends a whole PoliciesSettings object.
        /// </summary>
        public void Policies_Update(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup, MapEntry[] updates) {
            Policies_UpdateRequest inValue = new Policies_UpdateRequest();
            inValue._this = _this;
            inValue.resource = resource;
            inValue.userOrGroup = userOrGroup;
            inValue.updates = updates;
            Policies_UpdateResponse retVal = ((viewApiPortType)(this)).Policies_Update(inValue);
        }
        
        /// <summary>
        /// Unwrapped, unlike Policies_Update: the settings object goes to the channel as a direct
        /// parameter, with no request wrapper.
        /// </summary>
        public void Policies_Set(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup, PoliciesSettings settings) {
            base.Channel.Policies_Set(_this, resource, userOrGroup, settings);
        }
        
        /// <summary>
        /// Reads the policies for one resource and user or group pair, taking the same two
        /// identifying arguments as Set and Clear.
        /// </summary>
        public PoliciesInfo Policies_Get(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup) {
            return base.Channel.Policies_Get(_this, resource, userOrGroup);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Policies_ListResponse viewApiPortType.Policies_List(Policies_ListRequest request) {
            return base.Channel.Policies_List(request);
        }
        
        /// <summary>
        /// Lists by resource only, with no user or group argument, and returns the policies as an
        /// array.
        /// </summary>
        public PoliciesInfo[] Policies_List(ManagedObjectReference _this, EntityId resource) {
            Policies_ListRequest inValue = new Policies_ListRequest();
            inValue._this = _this;
            inValue.resource = resource;
            return ((viewApiPortType)(this)).Policies_List(inValue).returnval;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Policies_ListUnentitledPoliciesResponse viewApiPortType.Policies_ListUnentitledPolicies(Policies_ListUnentitledPoliciesRequest request) {
            return base.Channel.Policies_ListUnentitledPolicies(request);
        }

        /// <summary>
        /// Takes no filter besides _this; the request holds just that reference.
        /// </summary>
        public PoliciesInfo[] Policies_ListUnentitledPolicies(ManagedObjectReference _this) {
            Policies_ListUnentitledPoliciesRequest inValue = new Policies_ListUnentitledPoliciesRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).Policies_ListUnentitledPolicies(inValue).returnval;
        }
        
        /// <summary>
        /// Takes the same resource and user or group pair as Get and Set and returns nothing; the
        /// outcome is known only from whether the call throws.
        /// </summary>
        public void Policies_Clear(ManagedObjectReference _this, EntityId resource, UserOrGroupId userOrGroup) {
            base.Channel.Policies_Clear(_this, resource, userOrGroup);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Privilege_ListSelectablePrivilegesResponse viewApiPortType.Privilege_ListSelectablePrivileges(Privilege_ListSelectablePrivilegesRequest request) {
            return base.Channel.Privilege_ListSelectablePrivileges(request);
        }
        
        /// <summary>
        /// Returns the privilege list from returnval; the only input is _this.
        /// </summary>
        public PrivilegeInfo[] Privilege_ListSelectablePrivileges(ManagedObjectReference _this) {
            Privilege_ListSelectablePrivilegesRequest inValue = new Privilege_ListSelectablePrivilegesRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).Privilege_ListSelectablePrivileges(inValue).returnval;
        }
        
        public RoleId Role_Create(ManagedObjectReference _this, RoleBase @base) {
            return base.Channel.Role_Create(_this, @base);
        }
        
        public RoleInfo Role_Get(ManagedObjectReference _this, RoleId id) {
            return base.Channel.Role_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Role_UpdateResponse viewApiPortType.Role_Update(Role_UpdateRequest request) {
            return base.Channel.Role_Update(request);
        }
        
        /// <summary>
        /// Wrapped update: the role id and the MapEntry array are copied into the request. The
        /// result is signalled only by the absence of an exception.
        /// </summary>
        public void Role_Update(ManagedObjectReference _this, RoleId id, MapEntry[] updates) {
            Role_UpdateRequest inValue = new Role_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            Role_UpdateResponse retVal = ((viewApiPortType)(this)).Role_Update(inValue);
        }
        
        /// <summary>
        /// Deletes a role by id with no other options.
        /// </summary>
        public void Role_Delete(ManagedObjectReference _this, RoleId id) {
            base.Channel.Role_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Role_ListResponse viewApiPortType.Role_List(Role_ListRequest request) {
            return base.Channel.Role_List(request);
        }
        
        /// <summary>
        /// Lists roles; it follows the same single-field request pattern as the other List
        /// overloads.
        /// </summary>
        public RoleInfo[] Role_List(ManagedObjectReference _this) {
            Role_ListRequest inValue = new Role_ListRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).Role_List(inValue).returnval;
        }

        /// <summary>
        /// Creates an entry from a spec object and returns its SecondaryCredentialsId. The return
        /// type and the name are split across lines, but this is a single declaration.
        /// </summary>
        public SecondaryCredentialsId
            SecondaryCredentials_Create(ManagedObjectReference _this,
                                        SecondaryCredentialsSpec spec) {
            return base.Channel.SecondaryCredentials_Create(_this, spec);
        }

        /// <summary>
        /// Fetches one entry by its SecondaryCredentialsId through a direct channel call.
        /// </summary>
        public SecondaryCredentialsInfo
            SecondaryCredentials_Get(ManagedObjectReference _this, SecondaryCredentialsId id) {
            return base.Channel.SecondaryCredentials_Get(_this, id);
        }

        /// <summary>
        /// Explicit implementation for the update request. It returns the full response object so
        /// that the public overload can send the request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SecondaryCredentials_UpdateResponse
            viewApiPortType.SecondaryCredentials_Update(SecondaryCredentials_UpdateRequest request) {
            return base.Channel.SecondaryCredentials_Update(request);
        }

        /// <summary>
        /// Copies the id and the MapEntry updates into the request. The updates array is sent as
        /// given, so an empty or null array is passed on unchanged.
        /// </summary>
        public void SecondaryCredentials_Update(ManagedObjectReference _this,
                    SecondaryCredentialsId id, MapEntry[] updates) {
            SecondaryCredentials_UpdateRequest inValue = new SecondaryCredentials_UpdateRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.updates = updates;
            SecondaryCredentials_UpdateResponse retVal =
                ((viewApiPortType)(this)).SecondaryCredentials_Update(inValue);
        }

        /// <summary>
        /// Unlike the other Delete methods in this class, which take only an id, this one also
        /// forwards a SecondaryCredentialsDeleteSpec.
        /// </summary>
        public void SecondaryCredentials_Delete(ManagedObjectReference _this,
                    SecondaryCredentialsId id, SecondaryCredentialsDeleteSpec spec) {
            base.Channel.SecondaryCredentials_Delete(_this, id, spec);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SecondaryCredentials_ListResponse
            viewApiPortType.SecondaryCredentials_List(SecondaryCredentials_ListRequest request) {
            return base.Channel.SecondaryCredentials_List(request);
        }

        /// <summary>
        /// Lists entries for one owner. The ownerId goes into the request next to _this, and a null
        /// ownerId leaves that field null.
        /// </summary>
        public SecondaryCredentialsInfo[] SecondaryCredentials_List(ManagedObjectReference _this,
                                                                UserOrGroupId ownerId) {
            SecondaryCredentials_ListRequest inValue = new SecondaryCredentials_ListRequest();
            inValue._this = _this;
            inValue.ownerId = ownerId;
            return ((viewApiPortType)(this)).SecondaryCredentials_List(inValue).returnval;
        }

        /// <summary>
        /// Fetches a summary for a single session by SessionId.
        /// </summary>
        public SessionLocalSummaryView Session_GetLocalSummaryView(ManagedObjectReference _this, SessionId id) {
            return base.Channel.Session_GetLocalSummaryView(_this, id);
        }
        
        /// <summary>
        /// Single-session action. The batch form, Session_DisconnectSessions, accepts an array of
        /// ids in one request instead.
        /// </summary>
        public void Session_Disconnect(ManagedObjectReference _this, SessionId id) {
            base.Channel.Session_Disconnect(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_DisconnectSessionsResponse viewApiPortType.Session_DisconnectSessions(Session_DisconnectSessionsRequest request) {
            return base.Channel.Session_DisconnectSessions(request);
        }
        
        /// <summary>
        /// Sends all the ids in one request. Whether a bad id fails the whole batch is decided by
        /// the server, not by this method.
        /// </summary>
        public void Session_DisconnectSessions(ManagedObjectReference _this, SessionId[] ids) {
            Session_DisconnectSessionsRequest inValue = new Session_DisconnectSessionsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Session_DisconnectSessionsResponse retVal = ((viewApiPortType)(this)).Session_DisconnectSessions(inValue);
        }
        
        /// <summary>
        /// Logoff and LogoffForced are separate remote operations with the same signature. Choosing
        /// between them is up to the caller, because nothing here picks one automatically.
        /// </summary>
        public void Session_Logoff(ManagedObjectReference _this, SessionId id) {
            base.Channel.Session_Logoff(_this, id);
        }
        
        public void Session_LogoffForced(ManagedObjectReference _this, SessionId id) {
            base.Channel.Session_LogoffForced(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_LogoffSessionsResponse viewApiPortType.Session_LogoffSessions(Session_LogoffSessionsRequest request) {
            return base.Channel.Session_LogoffSessions(request);
        }
        
        /// <summary>
        /// Wrapped batch logoff. The response from the explicit call is not stored, so an exception
        /// is the only way failure reaches the caller.
        /// </summary>
        public void Session_LogoffSessions(ManagedObjectReference _this, SessionId[] ids) {
            Session_LogoffSessionsRequest inValue = new Session_LogoffSessionsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            ((viewApiPortType)(this)).Session_LogoffSessions(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_LogoffSessionsForcedResponse viewApiPortType.Session_LogoffSessionsForced(Session_LogoffSessionsForcedRequest request) {
            return base.Channel.Session_LogoffSessionsForced(request);
        }
        
        /// <summary>
        /// Forced variant of the batch logoff, built the same way with one array of ids in a single
        /// request.
        /// </summary>
        public void Session_LogoffSessionsForced(ManagedObjectReference _this, SessionId[] ids) {
            Session_LogoffSessionsForcedRequest inValue = new Session_LogoffSessionsForcedRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Session_LogoffSessionsForcedResponse retVal = ((viewApiPortType)(this)).Session_LogoffSessionsForced(inValue);
        }
        
        /// <summary>
        /// msgType and message are forwarded as given. An empty or null string is not rejected here
        /// and is left for the server to handle.
        /// </summary>
        public void Session_SendMessage(ManagedObjectReference _this, SessionId id, string msgType, string message) {
            base.Channel.Session_SendMessage(_this, id, msgType, message);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_SendMessagesResponse viewApiPortType.Session_SendMessages(Session_SendMessagesRequest request) {
            return base.Channel.Session_SendMessages(request);
        }
        
        /// <summary>
        /// Sends one msgType and message to every id in the array within a single request, instead
        /// of one call per session.
        /// </summary>
        public void Session_SendMessages(ManagedObjectReference _this, SessionId[] ids, string msgType, string message) {
            Session_SendMessagesRequest inValue = new Session_SendMessagesRequest();
            inValue._this = _this;
            inValue.ids = ids;
            inValue.msgType = msgType;
            inValue.message = message;
            Session_SendMessagesResponse retVal = ((viewApiPortType)(this)).Session_SendMessages(inValue);
        }

        /// <summary>
        /// Single-session reset. Session_ResetSessions below carries many ids in one request.
        /// </summary>
        public void Session_Reset(ManagedObjectReference _this, SessionId id) {
            base.Channel.Session_Reset(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_ResetSessionsResponse viewApiPortType.Session_ResetSessions(Session_ResetSessionsRequest request) {
            return base.Channel.Session_ResetSessions(request);
        }
        
        /// <summary>
        /// Builds the reset request from _this and ids and sends it through the explicit
        /// implementation; no value is returned.
        /// </summary>
        public void Session_ResetSessions(ManagedObjectReference _this, SessionId[] ids) {
            Session_ResetSessionsRequest inValue = new Session_ResetSessionsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Session_ResetSessionsResponse retVal = ((viewApiPortType)(this)).Session_ResetSessions(inValue);
        }

        /// <summary>
        /// Single-session restart, a separate operation from Reset with the same signature.
        /// </summary>
        public void Session_Restart(ManagedObjectReference _this, SessionId id) {
            base.Channel.Session_Restart(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        Session_RestartSessionsResponse viewApiPortType.Session_RestartSessions(Session_RestartSessionsRequest request) {
            return base.Channel.Session_RestartSessions(request);
        }
        
        /// <summary>
        /// Batch restart: one request carries the whole ids array.
        /// </summary>
        public void Session_RestartSessions(ManagedObjectReference _this, SessionId[] ids) {
            Session_RestartSessionsRequest inValue = new Session_RestartSessionsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            Session_RestartSessionsResponse retVal = ((viewApiPortType)(this)).Session_RestartSessions(inValue);
        }

        /// <summary>
        /// Creates a user from UnauthenticatedAccessUserData and returns the resulting
        /// UserOrGroupId.
        /// </summary>
        public UserOrGroupId UnauthenticatedAccessUser_Create(ManagedObjectReference _this,
                                    UnauthenticatedAccessUserData userData) {
            return base.Channel.UnauthenticatedAccessUser_Create(_this, userData);
        }

        /// <summary>
        /// Update also returns a UserOrGroupId, and it takes the full data object rather than a
        /// MapEntry array like the other Update methods here.
        /// </summary>
        public UserOrGroupId UnauthenticatedAccessUser_Update(ManagedObjectReference _this,
                                    UnauthenticatedAccessUserData userData) {
            return base.Channel.UnauthenticatedAccessUser_Update(_this, userData);
        }

        /// <summary>
        /// Reads one user by userId through a direct channel call.
        /// </summary>
        public UnauthenticatedAccessUserInfo UnauthenticatedAccessUser_Get(ManagedObjectReference _this,
                                                                       UserOrGroupId userId) {
            return base.Channel.UnauthenticatedAccessUser_Get(_this, userId);
        }
        
        public void UnauthenticatedAccessUser_Delete(ManagedObjectReference _this, UserOrGroupId userId) {
            base.Channel.UnauthenticatedAccessUser_Delete(_this, userId);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnauthenticatedAccessUser_ListResponse viewApiPortType.UnauthenticatedAccessUser_List(UnauthenticatedAccessUser_ListRequest request) {
            return base.Channel.UnauthenticatedAccessUser_List(request);
        }
        
        /// <summary>
        /// Lists all such users; the request carries only _this.
        /// </summary>
        public UnauthenticatedAccessUserInfo[] UnauthenticatedAccessUser_List(ManagedObjectReference _this) {
            UnauthenticatedAccessUser_ListRequest inValue = new UnauthenticatedAccessUser_ListRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).UnauthenticatedAccessUser_List(inValue).returnval;
        }

        /// <summary>
        /// Returns the server's true or false answer for userId. There is no local caching, so each
        /// call is a new round trip.
        /// </summary>
        public bool UnauthenticatedAccessUser_IsUnauthenticatedAccessUser(ManagedObjectReference _this,
                                                                      UserOrGroupId userId) {
            return base.Channel.UnauthenticatedAccessUser_IsUnauthenticatedAccessUser(_this, userId);
        }

        public UserEntitlementId UserEntitlement_Create(ManagedObjectReference _this, UserEntitlementBase @base) {
            return base.Channel.UserEntitlement_Create(_this, @base);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserEntitlement_CreateUserEntitlementsResponse viewApiPortType.UserEntitlement_CreateUserEntitlements(UserEntitlement_CreateUserEntitlementsRequest request) {
            return base.Channel.UserEntitlement_CreateUserEntitlements(request);
        }
        
        /// <summary>
        /// Batch create: all bases go in one request, and the new ids come back as the returnval
        /// array.
        /// </summary>
        public UserEntitlementId[] UserEntitlement_CreateUserEntitlements(ManagedObjectReference _this, UserEntitlementBase[] bases) {
            UserEntitlement_CreateUserEntitlementsRequest inValue = new UserEntitlement_CreateUserEntitlementsRequest();
            inValue._this = _this;
            inValue.bases = bases;
            return ((viewApiPortType)(this)).UserEntitlement_CreateUserEntitlements(inValue).returnval;
        }
        
        /// <summary>
        /// Single read by UserEntitlementId.
        /// </summary>
        public UserEntitlementInfo UserEntitlement_Get(ManagedObjectReference _this, UserEntitlementId id) {
            return base.Channel.UserEntitlement_Get(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserEntitlement_GetInfosResponse viewApiPortType.UserEntitlement_GetInfos(UserEntitlement_GetInfosRequest request) {
            return base.Channel.UserEntitlement_GetInfos(request);
        }
        
        /// <summary>
        /// Batch read: the ids array is copied into the request and the infos are returned from
        /// returnval.
        /// </summary>
        public UserEntitlementInfo[] UserEntitlement_GetInfos(ManagedObjectReference _this, UserEntitlementId[] ids) {
            UserEntitlement_GetInfosRequest inValue = new UserEntitlement_GetInfosRequest();
            inValue._this = _this;
            inValue.ids = ids;
            return ((viewApiPortType)(this)).UserEntitlement_GetInfos(inValue).returnval;
        }
        
        public void UserEntitlement_Delete(ManagedObjectReference _this, UserEntitlementId id) {
            base.Channel.UserEntitlement_Delete(_this, id);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UserEntitlement_DeleteUserEntitlementsResponse viewApiPortType.UserEntitlement_DeleteUserEntitlements(UserEntitlement_DeleteUserEntitlementsRequest request) {
            return base.Channel.UserEntitlement_DeleteUserEntitlements(request);
        }
        
        /// <summary>
        /// Batch delete: it sends every id in one request and returns nothing, so failure shows
        /// only as an exception.
        /// </summary>
        public void UserEntitlement_DeleteUserEntitlements(ManagedObjectReference _this, UserEntitlementId[] ids) {
            UserEntitlement_DeleteUserEntitlementsRequest inValue = new UserEntitlement_DeleteUserEntitlementsRequest();
            inValue._this = _this;
            inValue.ids = ids;
            UserEntitlement_DeleteUserEntitlementsResponse retVal = ((viewApiPortType)(this)).UserEntitlement_DeleteUserEntitlements(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ADContainer_ListByDomainResponse viewApiPortType.ADContainer_ListByDomain(ADContainer_ListByDomainRequest request) {
            return base.Channel.ADContainer_ListByDomain(request);
        }

        /// <summary>
        /// Lists containers for one domain. The ADDomainId is copied into the request and the
        /// returnval array is returned.
        /// </summary>
        public ADContainerInfo[] ADContainer_ListByDomain(ManagedObjectReference _this, ADDomainId domain) {
            ADContainer_ListByDomainRequest inValue = new ADContainer_ListByDomainRequest();
            inValue._this = _this;
            inValue.domain = domain;
            return ((viewApiPortType)(this)).ADContainer_ListByDomain(inValue).returnval;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ADContainer_ListByViewComposerDomainAdministratorResponse viewApiPortType.ADContainer_ListByViewComposerDomainAdministrator(ADContainer_ListByViewComposerDomainAdministratorRequest request) {
            return base.Channel.ADContainer_ListByViewComposerDomainAdministrator(request);
        }

        /// <summary>
        /// Same container list, but narrowed by a ViewComposerDomainAdministratorId instead of a
        /// domain id.
        /// </summary>
        public ADContainerInfo[] ADContainer_ListByViewComposerDomainAdministrator(ManagedObjectReference _this, ViewComposerDomainAdministratorId domainAdministrator) {
            ADContainer_ListByViewComposerDomainAdministratorRequest inValue = new ADContainer_ListByViewComposerDomainAdministratorRequest();
            inValue._this = _this;
            inValue.domainAdministrator = domainAdministrator;
            return ((viewApiPortType)(this)).ADContainer_ListByViewComposerDomainAdministrator(inValue).returnval;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ADDomain_ListResponse viewApiPortType.ADDomain_List(ADDomain_ListRequest request) {
            return base.Channel.ADDomain_List(request);
        }

        /// <summary>
        /// Lists domains with no filter besides _this.
        /// </summary>
        public ADDomainInfo[] ADDomain_List(ManagedObjectReference _this) {
            ADDomain_ListRequest inValue = new ADDomain_ListRequest();
            inValue._this = _this;
            return ((viewApiPortType)(this)).ADDomain_List(inValue).returnval;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AdvancedSettings_GetResponse viewApiPortType.AdvancedSettings_Get(AdvancedSettings_GetRequest request) {
            return base.Channel.AdvancedSettings_Get(request);
        }

        /// <summary>
        /// Sends an entity id and an array of setting keys in one request and returns the values as
        /// a MapEntry array from returnval. The keys array is passed on as given, so an empty or
        /// null array goes to the server unchanged.
        /// </summary>
        public MapEntry[] AdvancedSettings_Get(ManagedObjectReference _this, EntityId id, string[] keys) {
            AdvancedSettings_GetRequest inValue = new AdvancedSettings_GetRequest();
            inValue._this = _this;
            inValue.id = id;
            inValue.keys = keys;
            return ((viewApiPortType)(this)).AdvancedSettings_Get(inValue).returnval;
        }

        /// <summary>
        /// Explicit implementation for the set request. It hands the ready-built request to the
        /// channel and returns the response object as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        AdvancedSettings_SetResponse viewApiPortType.AdvancedSettings_Set(AdvancedSettings_SetRequest request) {
            return base.Channel.AdvancedSettings_Set(request);
        }
    }
}
