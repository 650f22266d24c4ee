using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.ModelView;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;

namespace paConsole.UI
{
    /// <summary>
    /// Equality is based only on Text, so two commands for different records that produce the same
    /// caption compare equal.
    /// </summary>
    public class ViewCommand : IEquatable<ViewCommand>
    {
		#region get/set
		/// <summary>
		/// the EntityType
		/// </summary>
		/// 
		public eEntityType Entity { get; set; }

        /// <summary>
        /// Related entity types offered as drill-down tables. It starts as EntityTypes.None, and
        /// that value is kept when the record constructor leaves it unset, as for Gpu and VGpu.
        /// </summary>
        public EntityTypeSet RelationEntities { get => _relationEntities; set => _relationEntities = value; }

        /// <summary>
        /// Command Text Lablle
        /// </summary>
        public string Text { get => _text; set => _text = value; }

		/// <summary>
		/// Is the command valid
		/// </summary>
		public bool Valid { get => _valid; private set => _valid = value; }

		/// <summary>
		/// Command URL
		/// </summary>
		public string Url { get => _url; set => _url = value; }

        /// <summary>
        /// Command Bread crumb Text Lable
        /// </summary>
        public string BreadCrumbText { get => _bcText; set => _bcText = value; }

        /// <summary>
        /// Return the Id of the focused record, -1 if not focused.
        /// </summary>
        public int RecordId { get { return _recordId; } }

        /// <summary>
        /// True if the view is focused on a specific record.
        /// </summary>
        public bool IsFocuseOnRecord { get { return _recordId > 0; } }

        /// <summary>
        /// Return list of table descriptors. - Readonly.
        /// </summary>
        public List<ViewDescriptor> TableDescriptors { get => _tableDescriptors; private set => _tableDescriptors = value; }
        #endregion

		#region private fields
		/// <summary>
		/// Caption of the view; also the only value Equals compares.
		/// </summary>
		private string _text;
		/// <summary>
		/// Set to true only at the end of a constructor path that completes; record types that
		/// return early leave it false.
		/// </summary>
		private bool _valid;
		private string _url;
		private string _bcText;
		/// <summary>
		/// -1 means the command is not tied to a record; the record constructor stores
		/// paRecord.ObjectId here.
		/// </summary>
		private int _recordId = -1;
		private List<ViewDescriptor> _tableDescriptors;
		/// <summary>
		/// Per-table display objects, keyed with the same comparer as _filters so that lookups by
		/// descriptor match.
		/// </summary>
		public Dictionary<ViewDescriptor, TableDisplay> TablesDisplay;
		/// <summary>
		/// History of tab/preset states; _currentViewState points at one node of this list or is
		/// null.
		/// </summary>
		private LinkedList<ViewState> _viewStates;
		private LinkedListNode<ViewState> _currentViewState;
		/// <summary>
		/// Filter text per table descriptor; Add overwrites it and GetFilter reads it.
		/// </summary>
		private Dictionary<ViewDescriptor, string> _filters = new Dictionary<ViewDescriptor, string>
														(new NavigationHistory.ViewDescComparer());
		private EntityTypeSet _relationEntities = EntityTypes.None;
		#endregion

		/// <summary>
		/// Shared setup for both public constructors, so the descriptor list, display map and
		/// history list are never null.
		/// </summary>
		private ViewCommand()
		{
			TableDescriptors = new List<ViewDescriptor>();
			TablesDisplay = new Dictionary<ViewDescriptor, TableDisplay>(new NavigationHistory.ViewDescComparer());
			_viewStates = new LinkedList<ViewState>();
		}

        /// <summary>
        /// Builds an unfocused list view; RecordId stays -1, and Valid is set even when
        /// setDefaultText has no case for the type and leaves Text and Url null.
        /// </summary>
        public ViewCommand(eEntityType primaryViewType) : this()
        {
            RelationEntities = EntityTypeSet.For(primaryViewType);
            Entity = primaryViewType;
            setupDefaultValue(primaryViewType);
        }

        /// <summary>
        /// Builds a view focused on one record. Each case chooses the related entity types and the
        /// captions. A case that returns leaves Valid false and RecordId at -1, while a case that
        /// breaks reaches the lines after the switch and marks the command valid.
        /// </summary>
        public ViewCommand(paRecord paRecord) : this()
        {
            switch (paRecord.EntityType)
            {
                case eEntityType.XDVDA:
                    // The VDA's id is read as a string; a null or empty id skips both the relation
                    // and the captions, but the break still falls through to the valid marking
                    // below.
                    if (!string.IsNullOrEmpty(Convert.ToString(paRecord.Properties["VDAID"].Value)))
                    {
                        RelationEntities = RelationEntities.With(eEntityType.Session);
                        setupDefaultCommand("Machine", "machine", paRecord.GetValue("sName"));
                    }
                    break;
                case eEntityType.Machine:
                    // Process and logical disk tables are assigned before the cast check, so they
                    // stay on the instance even when the cast fails and the method returns.
                    RelationEntities = EntityTypes.ProcessAndLogicalDisk;
                    var machine = paRecord as paMachineRecord;
                    if (machine == null)
                        return;
                    // Sessions are added only for non-Linux machines, and only when the console is
                    // not in the virtual-servers mode flagged by ConsoleEdition.
                    if (!machine.IsLinuxMachine && !ConsoleEdition.IsConsoleInCuForVirtualServersMode)
                        RelationEntities = RelationEntities.With(eEntityType.Session);
                    if (machine.HasCitirxLicensing)
                        RelationEntities = RelationEntities.With(eEntityType.CitrixLicensing);
                    if (machine.IsHypervisor)
                        RelationEntities = RelationEntities.With(eEntityType.VDisk);
                    setupDefaultCommand("Machine", "machine", machine.NetBios);
                    break;
                case eEntityType.MachineExtention:
                    if (paRecord is paVirtualMachineRecord)
                    {
                        RelationEntities = EntityTypeSet.For(eEntityType.VDisk);
                        setupDefaultCommand("Machine", "machine", paRecord.GetValue("sName"));
                    }
                    break;
                case eEntityType.Session:
                    RelationEntities = EntityTypeSet.For(eEntityType.Process);
                    var session = paRecord as paSessionRecord;
                    if (session == null)
                        return;
                    Url = string.Format("session://{0}/{1}", session.oData.sServerName, session.oData.iSessionID);

                    if (string.IsNullOrEmpty(session.oData.sUserDomain))
                    {
                        Text = string.Format("Session {0} on machine '{1}'"
                                            , session.oData.iSessionID
                                            , session.oData.sServerName);
                        BreadCrumbText = string.Format("Session {0}", session.oData.iSessionID);
                    }
                    else
                    {
                        BreadCrumbText = string.Format("Session {0}({1}\\{2})"
                                                       , session.oData.iSessionID
                                                       , session.oData.sUserDomain
                                                       , session.oData.sUserName);
                        Text = string.Format("Session {0}({1}\\{2}) on machine '{3}'"
                                             , session.oData.iSessionID
                                             , session.oData.sUserDomain
                                             , session.oData.sUserName
                                             , session.oData.sServerName);
                    }
                    break;
                case eEntityType.Hosts:
                case eEntityType.ManagedHost:
                    RelationEntities = EntityTypes.MachinesAndDSHA;
                    var host = paRecord as paHostRecord;
                    if (host == null)
                        return;
                    setupDefaultCommand("Host", "host", host.oData.Name);
                    break;
                case eEntityType.Process:
                    // Process records are not focusable, so the command stays invalid.
                    return;
                case eEntityType.Account:
                    RelationEntities = EntityTypes.ProcessAndSession;
                    var account = paRecord as paAccountRecord;
                    if (account == null)
                        return;
                    setupDefaultCommand("Account", "account", account.oData.sName);
                    break;
                case eEntityType.ProcessGroup:
                    RelationEntities = EntityTypeSet.For(eEntityType.Process);
                    var pg = paRecord as paProcessGroupRecord;
                    if (pg == null)
                        return;
                    setupDefaultCommand("Executable", "executable", pg.GetKeyValue());
                    break;
                case eEntityType.XDPublishedApplications:
                    RelationEntities = EntityTypeSet.For(eEntityType.XDSession);
                    var pa = paRecord as paXDPublishedApplicationRecord;
                    if (pa == null)
                        return;
                    var val = pa.GetValue("XDPublishedApplicationPublishedName");
                    setupDefaultCommand("Published Application", "Published Application", val);
                    break;
                case eEntityType.Folder:
                    RelationEntities = EntityTypes.FolderDrillDown;
                    var sF = paRecord as paFolderRecord;
                    if (sF == null)
                        return;
                    // A folder whose oGuid equals Guid.Empty gets the root drill-down set instead
                    // of the normal folder set.
                    if (sF.oGuid.CompareTo(Guid.Empty) == 0)
                        RelationEntities = EntityTypes.RootFolderDrillDown;
                    setupFolderDefaultCommand(sF);
                    break;
                case eEntityType.AWSFolder:
                case eEntityType.AWSConnection:
                    RelationEntities = EntityTypes.FolderDrillDown;
                    var awsF = paRecord as paFolderRecord;
                    if (awsF == null)
                        return;
                    setupFolderDefaultCommand(awsF);
                    break;
                case eEntityType.HFolder:
                case eEntityType.Hypervisor:
                case eEntityType.HRFolder:
                    // getForHypervisorFolder is true only for vSan records, which would select the
                    // datastore/DSHA/vDisk set.
                    RelationEntities = getForHypervisorFolder(paRecord) ? EntityTypes.DSDSHAAndVDisk : EntityTypes.HyperFolderDrillDown;
                    var hF = paRecord as paHyperContainter;
                    if (hF == null)
                        return;
                    // paHyperContainter is accepted by setupFolderDefaultCommand, so it derives
                    // from paFolderRecord and takes the folder-style captions.
                    setupFolderDefaultCommand(hF);
                    break;
                case eEntityType.vSan:
                    RelationEntities = EntityTypes.DSDSHAAndVDisk;
                    var vF = paRecord as paHyperContainter;
                    if (vF == null)
                        return;
                    setupFolderDefaultCommand(vF);
                    break;
                case eEntityType.XDFolder:
                case eEntityType.XDSite:
                case eEntityType.XDRFolder:
                    RelationEntities = EntityTypes.FolderDrillDown;
                    var xF = paRecord as paXDContainer;
                    if (xF == null)
                        return;
                    setupFolderDefaultCommand(xF);
                    break;
                case eEntityType.Datastore:
                    RelationEntities = EntityTypes.DSHAAndVDisk;
                    var ds = paRecord as paDatastoreRecord;
                    if (ds == null)
                        return;
                    setupDefaultCommand("Datastore", "datastore", paRecord.GetValue("DatastoreName"));
                    break;
                case eEntityType.DSHA:
                    RelationEntities = EntityTypeSet.For(eEntityType.VDisk);
                    var dsha = paRecord as paDSHARecord;
                    if (dsha == null)
                        return;
					var dsName = paRecord.GetValue("DatastoreName");
					var hostName = paRecord.GetValue("HostName");
					var title = $"Datastore '{dsName}' on '{hostName}'";
                    Text = title;
                    Url = $"dsha://{paRecord.GetValue("DatastoreName")}";
                    BreadCrumbText = title;
                    break;
                case eEntityType.NetScalerFolder:
                    RelationEntities = EntityTypes.NetScalerFolderDrillDown;
                    var nsF = paRecord as paNetScalerContainer;
                    if (nsF == null)
                        return;
                    setupFolderDefaultCommand(nsF);
                    break;
                case eEntityType.NetScaler:
                    RelationEntities = EntityTypes.NetScalerDrillDown;
                    var ns = paRecord as paNetScalerConnection;
                    if (ns == null)
                        return;
                    setupDefaultCommand("NetScaler", "netscaler", paRecord.GetValue("NetScalerName"));
                    break;
                case eEntityType.LoadBalancer:
                    RelationEntities = EntityTypes.LBServiceGroupAndLBService;
                    var loadBalancer = paRecord as paLoadBalancerRecord;
                    if (loadBalancer == null)
                        return;
                    setupDefaultCommand("Load Balancer", "loadbalancer", paRecord.GetValue("LoadBalancerName"));
                    break;
                case eEntityType.LBServiceGroup:
                    RelationEntities = EntityTypeSet.For(eEntityType.LBService);
                    var lbServiceGroup = paRecord as paLBServiceGroupRecord;
                    if (lbServiceGroup == null)
                        return;
                    setupDefaultCommand("LB Service Group", "lbservicegroup", paRecord.GetValue("LBServiceGroupName"));
                    break;
                case eEntityType.Gateway:
                    RelationEntities = EntityTypeSet.For(eEntityType.STA);
                    var gateway = paRecord as paGatewayRecord;
                    if (gateway == null)
                        return;
                    setupDefaultCommand("Gateway", "gateway", paRecord.GetValue("GatewayName"));
                    break;
                case eEntityType.LinuxDCFolder:
                case eEntityType.LinuxDC:
                    RelationEntities = EntityTypes.Machine;
                    var lF = paRecord as paFolderRecord;
                    if (lF == null)
                        return;
                    setupFolderDefaultCommand(lF);
                    break;
                case eEntityType.AvdWorkspace:
                    // AVD cases do not cast the record; captions come straight from GetValue.
                    RelationEntities = EntityTypeSet.For(eEntityType.AvdApplicationGroup, eEntityType.AvdHostPool, eEntityType.Machine, eEntityType.Session, eEntityType.ProcessGroup);
                    setupDefaultCommand("AVD Workspace", "avdworkspace", paRecord.GetValue("Name"));
                    break;
                case eEntityType.AvdHostPool:
                    RelationEntities = EntityTypes.MachinesAndSession;
                    setupDefaultCommand("AVD HostPool", "avdhostPool", paRecord.GetValue("AvdHostPoolId"));
                    break;
                case eEntityType.AvdApplicationGroup:
                    RelationEntities = EntityTypeSet.For(eEntityType.ProcessGroup);
                    setupDefaultCommand("AVD Application Group", "avdapplicationgroup", paRecord.GetValue("AvdApplicationGroupId"));
                    break;
                // No RelationEntities assignment here, so a GPU view keeps EntityTypes.None.
                case eEntityType.Gpu:
                    setupDefaultCommand("GPU", "gpu", paRecord.GetValue("GpuName"));
                    break;
                case eEntityType.VGpu:
                    setupDefaultCommand("vGPU", "vgpu", paRecord.GetValue("VgpuName"));
                    break;
                case eEntityType.AzureConnection:
                case eEntityType.AzureResourceGroup:
                    RelationEntities = EntityTypes.FolderDrillDown;
                    var azureF = paRecord as paFolderRecord;
                    if (azureF == null)
                        return;
                    setupFolderDefaultCommand(azureF);
                    break;
                // Only related types are set here; Text, Url and BreadCrumbText stay null, yet the
                // command is still marked valid below.
                case eEntityType.AzureComputer:
                    RelationEntities = EntityTypes.ProcessAndLogicalDisk;
                    if (paRecord is paAzureMachineRecord)
                        RelationEntities = RelationEntities.With(eEntityType.VDisk);
                    break;
                default:
                    return;
			}
            // Reached only by cases that break, so RecordId and Valid are set together.
            Entity = paRecord.EntityType;
            _recordId = paRecord.ObjectId;
            Valid = true;
        }

        private void setupDefaultCommand(string subject, string subRoute, object val)
        {
            Text = string.Format("{0} '{1}'", subject, val);
            Url = string.Format("{0}://{1}", subRoute, val);
            BreadCrumbText = string.Format("{0} {1}", subject, val);
        }

        /// <summary>
        /// A null key is ignored. For any other key the filter is replaced, and the descriptor is
        /// appended to TableDescriptors even when it is already listed.
        /// </summary>
        public void Add(ViewDescriptor key, string filter)
        {
            if (key == null)
                return;

            _filters[key] = filter;
            TableDescriptors.Add(key);
        }

        /// <summary>
        /// Returns null both for a null key and for a descriptor that was never added through Add.
        /// </summary>
        public string GetFilter(ViewDescriptor key)
        {
            if (key == null)
                return null;

            string filter = null;
            // TryGetValue leaves filter null when the key is missing, so no exception escapes.
            _filters.TryGetValue(key, out filter);
            return filter;
        }

        #region private metods
        /// <summary>
        /// Assigns RelationEntities and Entity again after the constructor has already set them,
        /// then sets captions and marks the command valid.
        /// </summary>
        private void setupDefaultValue(eEntityType eEntityType)
        {
            RelationEntities = EntityTypeSet.For(eEntityType);
            Entity = eEntityType;
            setDefaultText(eEntityType);
            Valid = true;
        }

        /// <summary>
        /// Only the listed types get captions; any other type leaves Text, BreadCrumbText and Url
        /// unchanged. Each Url uses "*" in place of a record name to mean the whole list.
        /// </summary>
        private void setDefaultText(eEntityType eEntityType)
        {
            switch (eEntityType)
            {
                case eEntityType.Machine:
                    BreadCrumbText = Text = "Machines";
                    Url = "machine://*";
                    break;
                case eEntityType.Session:
                    BreadCrumbText = Text = "Sessions";
                    Url = "session://*";
                    break;
                case eEntityType.Process:
                    BreadCrumbText = Text = "Processes";
                    Url = "process://*";
                    break;
                case eEntityType.Account:
                    BreadCrumbText = Text = "Accounts";
                    Url = "account://*";
                    break;
                case eEntityType.ProcessGroup:
                    BreadCrumbText = Text = "Applications";
                    Url = "executable://*";
                    break;
                case eEntityType.Folder:
                    BreadCrumbText = Text = "Folders";
                    Url = "folder://*";
                    break;
                case eEntityType.Hosts:
                    BreadCrumbText = Text = "Hosts";
                    Url = "host://*";
                    break;
                case eEntityType.Datastore:
                    BreadCrumbText = Text = "Datastores";
                    Url = "datastore://*";
                    break;
                case eEntityType.DSHA:
                    BreadCrumbText = Text = "Datastores on Hosts";
                    Url = "dsha://*";
                    break;
                case eEntityType.VDisk:
                    BreadCrumbText = Text = "vDisks";
                    // This route contains a space, unlike the other routes.
                    Url = "virtual disks://*";
                    break;
                case eEntityType.LogicalDisk:
                    BreadCrumbText = Text = "LogicalDisks";
                    Url = "logicaldisk://*";
                    break;
                case eEntityType.FsLogixDisk:
                    BreadCrumbText = Text = "FsLogixDisks";
                    Url = "fslogixdisk://*";
                    break;
                case eEntityType.NetScaler:
                    BreadCrumbText = Text = "NetScalers";
                    Url = "netscaler://*";
                    break;
                case eEntityType.LoadBalancer:
                    BreadCrumbText = Text = "LoadBalancers";
                    Url = "loadbalancer://*";
                    break;
                case eEntityType.LBServiceGroup:
                    BreadCrumbText = Text = "LBServiceGroups";
                    Url = "lbservicegroup://*";
                    break;
                case eEntityType.LBService:
                    BreadCrumbText = Text = "LBServices";
                    Url = "lbservice://*";
                    break;
                case eEntityType.HDXSession:
                    BreadCrumbText = Text = "HDXSessions";
                    Url = "hdxsession://*";
                    break;
                case eEntityType.Gateway:
                    BreadCrumbText = Text = "Gateways";
                    Url = "gateway://*";
                    break;
                case eEntityType.STA:
                    BreadCrumbText = Text = "STAs";
                    Url = "sta://*";
                    break;
                case eEntityType.NIC:
                    BreadCrumbText = Text = "NICs";
                    Url = "nic://*";
                    break;
                case eEntityType.AvdWorkspace:
                    BreadCrumbText = Text = "AVD Workspaces";
                    Url = "avdworkspace://*";
                    break;
                case eEntityType.AvdApplicationGroup:
                    BreadCrumbText = Text = "AVD Application Groups";
                    // The list route is "avdappgroup", while a focused application group uses
                    // "avdapplicationgroup".
                    Url = "avdappgroup://*";
                    break;
                case eEntityType.AvdHostPool:
                    BreadCrumbText = Text = "AVD Host Pools";
                    Url = "avdhostpool://*";
                    break;
                case eEntityType.AvdUserSession:
                    BreadCrumbText = Text = "AVD User Sessions";
                    Url = "avdusersession://*";
                    break;
                case eEntityType.AvdRemoteApp:
                    BreadCrumbText = Text = "AVD Remote Applications";
                    Url = "avdremoteapp://*";
                    break;
                case eEntityType.Gpu:
                    BreadCrumbText = Text = "GPUs";
                    Url = "gpu://*";
                    break;
                case eEntityType.VGpu:
                    BreadCrumbText = Text = "vGPUs";
                    Url = "vgpu://*";
                    break;
            }
        }

        /// <summary>
        /// Re-targets the view to a folder: captions are always rewritten first, then every
        /// non-identity table gets a path filter. Record types outside the switch return after the
        /// captions change and leave the filters as they were.
        /// </summary>
        public void UpdateFolderViewParams(paFolderRecord oFolderRecord)
        {
            setupFolderDefaultCommand(oFolderRecord);

            string folderPath = null;
            // Picks the column name that holds the folder path for this family of record types.
            // Hypervisor storage types use hFolderPath, XenDesktop types use xdFolderPath,
            // NetScaler types use NetScalerFolderPath and plain folders use ParentFolderPath.
            switch (oFolderRecord.EntityType)
			{
				case eEntityType.HFolder:
				case eEntityType.Hypervisor:
				case eEntityType.Datastore:
				case eEntityType.DSHA:
				case eEntityType.VDisk:
				case eEntityType.vSan:
				case eEntityType.HRFolder:
                {
                    folderPath = "hFolderPath";
                    break;
                }
				case eEntityType.XDFolder:
				case eEntityType.XDSite:
				case eEntityType.XDRFolder:
                {
                    folderPath = "xdFolderPath";
                    break;
                }
				case eEntityType.NetScaler:
				case eEntityType.LoadBalancer:
				case eEntityType.LBServiceGroup:
				case eEntityType.LBService:
				case eEntityType.HDXSession:
				case eEntityType.Gateway:
				case eEntityType.STA:
				case eEntityType.NIC:
				case eEntityType.NetScalerFolder:
                {
                    folderPath = "NetScalerFolderPath";
                    break;
                }
				case eEntityType.Folder:
                {
                    folderPath = "ParentFolderPath";
                    break;
                }
                default:
                {
                    return;
                }
            }

            // Add appends to TableDescriptors, so the loop walks a ToList snapshot. Changing the
            // list being enumerated would throw InvalidOperationException, and each call here adds
            // one more entry per non-identity descriptor.
            foreach (ViewDescriptor subView in TableDescriptors.ToList())
            {
                //View identity should not be updated.
                if (subView.IsIdnetity)
                    continue;

                //Update the specific table according to ObjectType
                if (subView.IsIdnetity == false)
                {
                    // Prefix match on the path column. For a plain folder with path X and no
                    // characters needing replacement, the filter is "[ParentFolderPath] like
                    // 'X*'", which also matches its subfolders.
                    Add(subView, string.Format("[{0}] like '{1}*'", folderPath, RecordViewBuilder.ReplaceFilterSpecialCharacters(oFolderRecord.Path.ToString())));
                }
            }
        }

        /// <summary>
        /// Text uses RetrieveFullPath while the Url uses Path, so caption and route can differ. The
        /// breadcrumb copies Text, so Text must be set first.
        /// </summary>
        private void setupFolderDefaultCommand(paFolderRecord folderRecord)
        {
            Text = string.Format("Folder '{0}'", folderRecord.RetrieveFullPath());
            Url = string.Format("folder://{0}", folderRecord.Path);
            BreadCrumbText = Text;
        }
        #endregion

        /// <summary>
        /// Returns null when unfocused. Otherwise the record is looked up by id through the view
        /// manager on every call rather than being cached.
        /// </summary>
        public paRecord GetFocusedRecord(IViewManager viewManager)
        {
            if (_recordId < 0)
                return null;

            return viewManager.GetRecord(_recordId);
        }

        /// <summary>
        /// An unfocused list view is always still valid. A focused view is valid only while its
        /// record can still be fetched and lies within the manager's current scope.
        /// </summary>
        public bool IsStillValid(IViewManager viewManager)
        {
            if (!IsFocuseOnRecord)
                return true;

            var record = GetFocusedRecord(viewManager);
            if (record == null)
                return false;

            return viewManager.Scope.IsInScope(record);
        }

        /// <summary>
        /// Returns Url, which is null for a command whose Url was never set.
        /// </summary>
        public override string ToString()
        {
            return Url;
        }

        #region IEquatable<ViewCommand>
        /// <summary>
        /// Case-insensitive Text comparison only; Entity, Url and RecordId are ignored. "Machines"
        /// and "MACHINES" are equal, and two null texts also compare equal.
        /// </summary>
        public bool Equals(ViewCommand other)
        {
            if (other == null)
                return false;

            if (string.Compare(this.Text, other.Text, true) != 0)
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Returns the first descriptor flagged IsIdnetity, or null when none was added.
        /// </summary>
        internal ViewDescriptor GetMachineDescriptor()
        {
            foreach (ViewDescriptor descriptor in TableDescriptors)
            {
                if (descriptor.IsIdnetity)
                {
                    return descriptor;
                }
            }
            return null;
        }

		#region View states
		/// <summary>
		/// Number of history entries, including ones after the current node.
		/// </summary>
		public int ViewStatesCount
        {
            get { return _viewStates == null ? 0 : _viewStates.Count; }
        }
        public ViewState CurrentViewState
        {
			get => _currentViewState == null ? null : _currentViewState.Value;
        }

        /// <summary>
        /// Last and first nodes of the list, which need not be the current node after
        /// BackViewState.
        /// </summary>
        public ViewState LastViewState => _viewStates == null ? null : _viewStates.Last == null ? null : _viewStates.Last.Value;

        public ViewState FirstViewState => _viewStates == null ? null : _viewStates.First == null ? null : _viewStates.First.Value;

        /// <summary>
        /// Starts the history with the first state. After that, a node is inserted right after the
        /// current one when the tab changes to a non-null value or the preset changes. Because
        /// &amp;&amp; binds tighter than ||, a preset change alone is enough. Nodes already after
        /// the current one are kept; RemoveAllForwardViewStates trims them.
        /// </summary>
        public bool AddViewState(ViewState state)
        {
            var added = false;
            if (this._viewStates.Count == 0)
            {
                this._viewStates.AddFirst(state);
                this._currentViewState = this._viewStates.First;
                added = true;
            }
            else if (!_currentViewState.Value.Tab.Equals(state.Tab) && state.Tab.HasValue || !_currentViewState.Value.Preset.Equals(state.Preset))
            {
               this._currentViewState = this._viewStates.AddAfter(_currentViewState, state);
               added = true;
            }
            return added;
        }

		/// <summary>
		/// Overwrites the current entry in place instead of adding history. Returns false when
		/// there is no current node.
		/// </summary>
		public bool UpdateViewState(ViewState state)
		{
			bool changes = false;
			if (this._currentViewState != null && this._currentViewState.Value != null)
			{
				this._currentViewState.Value.Preset = state.Preset;
				this._currentViewState.Value.Tab = state.Tab;
				changes = true;
			}
			return changes;
		}

        /// <summary>
        /// Changes only the preset of the current entry; the tab is left as is.
        /// </summary>
        public bool UpdatePresetViewState(string preset)
        {
			bool changes = false;
			if (this._currentViewState != null && this._currentViewState.Value != null)
			{
                this._currentViewState.Value.Preset = preset;
				changes = true;
			}
			return changes;
		}
        /// <summary>
        /// Moves one node toward the start. Stepping back from the first node makes the current
        /// node null and returns null.
        /// </summary>
        public ViewState BackViewState()
        {
            this._currentViewState = _currentViewState.Previous;
            return _currentViewState == null ? null : _currentViewState.Value;
        }

        /// <summary>
        /// Moves one node toward the end. Returns null once it steps past the last node.
        /// </summary>
        public ViewState ForwardViewState()
        {
            this._currentViewState = _currentViewState.Next;
            return _currentViewState == null ? null : _currentViewState.Value;
        }

        /// <summary>
        /// Drops every node after the current one. With A, B, C and current B, only C is removed.
        /// With a null current node the whole list is emptied, because the loop ends only when Last
        /// is null.
        /// </summary>
        public void RemoveAllForwardViewStates()
        {
            while (_currentViewState != _viewStates.Last)
            {
                if (_viewStates.Last != null)
                    _viewStates.RemoveLast();
            }
        }

        /// <summary>
        /// Lets callers move the current position directly, for example to a node returned by
        /// FindViewState.
        /// </summary>
        public LinkedListNode<ViewState> CurrentViewStateNode { get => _currentViewState; set => _currentViewState = value; }

        public void ResetViewStateList()
        {
            _viewStates.Clear();
            _currentViewState = null;
        }

        /// <summary>
        /// Linear scan from the first node using == on ViewState; returns null when no node
        /// matches.
        /// </summary>
        public LinkedListNode<ViewState> FindViewState(ViewState view)
        {
            for (var node = _viewStates.First; node != null; node = node.Next)
            {
                if (node.Value == view)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Removes the newest entry and makes the new last node current, or null when the list is
        /// now empty. LinkedList.RemoveLast throws InvalidOperationException on an empty list.
        /// </summary>
        public void RemoveLastCustomState()
        {
            _viewStates.RemoveLast();
            if (_viewStates.Count > 0)
            {
                _currentViewState = _viewStates.Last;
            }
            else
            {
                _currentViewState = null;
            }
        }

        /// <summary>
        /// Removes the oldest entry without moving _currentViewState.
        /// </summary>
        public void RemoveFirstViewState()
        {
            _viewStates.RemoveFirst();
        }

        /// <summary>
        /// True only when there are at least two entries and the last one is "Custom". When
        /// prevPresetState is given, the entry before the current node must also carry that preset.
        /// For example, with history Standard, Custom, current on Custom, and prevPresetState
        /// "Standard", the result is true.
        /// </summary>
        public bool CanRemoveLastCustomPreset(string prevPresetState)
        {
            return _viewStates.Count > 1 //Do not remove first state which should always be "Standard"
                && isCurrentViewStateCustom()
                && (prevPresetState == null
                    || CurrentViewStateNode?.Previous?.Value?.Preset?.CompareTo(prevPresetState) == 0 );// don't remove state beyond first last state
        }
        /// <summary>
        /// Same "Custom" check on the last entry, but one entry is enough.
        /// </summary>
        public bool CanUpdateLastCustomPreset()
        {
            return _viewStates.Count > 0
                && isCurrentViewStateCustom();
        }
        /// <summary>
        /// Looks at the last node of the list rather than the current node; a null last value or
        /// preset counts as not custom.
        /// </summary>
        private bool isCurrentViewStateCustom()
        {
            return _viewStates.Last.Value?.Preset?.CompareTo("Custom") == 0;
        }

        #endregion

        /// <summary>
        /// True only for vSan records.
        /// </summary>
        private bool getForHypervisorFolder(paRecord record)
        {
            return record.EntityType == eEntityType.vSan;
        }
    }
}
