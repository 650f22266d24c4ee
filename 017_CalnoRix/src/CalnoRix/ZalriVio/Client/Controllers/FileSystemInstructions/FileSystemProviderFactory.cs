/*
 * Creates file-system dashboard providers and routes the engine's asynchronous action results back
 * to them. Machine descriptors get a provider that is tracked by its hash code, and that hash is
 * the key incoming search and folder-size messages use to find their provider. Every other
 * descriptor type gets an RPC provider that shares one async-call manager. The CreateRequest
 * variants register a pending request by id before queuing an engine operation, and GetResponse
 * later matches each returned action to that request. Separate lock-guarded tables track migrate
 * and copy operations, so their progress, errors and abort messages reach the right permission
 * set, copy info or action.
 */
using Dashboards.Shared;
using CalnoRix.FileMasterShared;
using CalnoRix.General;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using Dashboards.Shared.Interfaces;
using CalnoRix.Sql;
using Dashboards.Shared.Tracing;
using log4net;
using System.Reflection;
using CalnoRix.RegMasterEngine;
using CalnoRix.RPCFileProvider;
using CalnoRix.NTFSPermissions;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Controllers.FileSystemInstructions
{
    public class FileSystemProviderFactory : DashboardFactoryBase, IFilesDashboardProvider, IDisposable
    {
        /// <summary>
        /// Pending requests keyed by request id, guarded by m_requestsLock. GetResponse removes an
        /// entry when it matches it, so each request is answered at most once.
        /// </summary>
        private Dictionary<uint, ZalriVioDashboardRequest> m_responsesByRequestId;
        private object m_requestsLock;
        /// <summary>
        /// Machine providers keyed by their GetHashCode value, guarded by m_dictionarySync.
        /// Messages that carry a "providerhash" property are resolved through this table, and
        /// unknown hashes are ignored.
        /// </summary>
        private Dictionary<int, cuFileSystemProviderBase> m_dicProviders;
        /// <summary>
        /// The most recently created provider for each machine record, also guarded by
        /// m_dictionarySync. The GetMachineUniqueName handler reads it to answer unique-name
        /// queries.
        /// </summary>
        private Dictionary<paMachineRecord, cuFileSystemProviderBase> m_activeProviders;
        private object m_dictionarySync;
        private ImpersonationObject m_impersonationObject;
        /// <summary>
        /// One async-call manager shared by every RPC provider this factory creates. Dispose
        /// releases it.
        /// </summary>
        private AsyncCallsManager<IFileSystemProvider> m_fileServerProviderAsyncManager;
        private object m_loadingNodesSync = new object();
        private object m_lockMigrateSync = new object();
        /// <summary>
        /// Migrate permission sets keyed by path, guarded by m_lockMigrateSync. Together with
        /// m_copyMigrateOperations it is emptied per path when that path's migrate ends.
        /// </summary>
        private Dictionary<string, NTFSPermissionSet> m_migrateLibrary = new Dictionary<string, NTFSPermissionSet>();
        private Dictionary<string, paAction> m_copyMigrateOperations = new Dictionary<string, paAction>();
        private object m_opreationCTSBySessionIDSync = new object();        
        /// <summary>
        /// Copy progress records keyed by operation id. m_copyOperationsActions holds the actions
        /// used to abort those copies under the same id, and m_copyOperationsLibrarySync guards
        /// both tables.
        /// </summary>
        private Dictionary<int, FileSystemCopyInfo> m_copyOperationsLibrary = new Dictionary<int, FileSystemCopyInfo>();
        private Dictionary<int, paAction> m_copyOperationsActions = new Dictionary<int, paAction>();
        private object m_copyOperationsLibrarySync = new object();
        private SynchronizedDictionary<string, int> _cachedNetworkMachines;
        /// <summary>
        /// The configuration-unloaded and list-switching events both end in RemoveProviders, so
        /// providers never outlive the context they were created for.
        /// </summary>
        public FileSystemProviderFactory(paConsoleEngine engine)
            : base(engine)
        {
            m_fileServerProviderAsyncManager = new Dashboards.Shared.ThreeStateAsyncCallsManager<IFileSystemProvider>();
            _oEngine = engine;
            m_responsesByRequestId = new Dictionary<uint, ZalriVioDashboardRequest>();
            m_requestsLock = new object();
            m_dicProviders = new Dictionary<int, cuFileSystemProviderBase>();
            m_dictionarySync = new object();
            m_activeProviders = new Dictionary<paMachineRecord, cuFileSystemProviderBase>();
            _cachedNetworkMachines = new SynchronizedDictionary<string, int>();
            _oEngine.UIManager.ControllersUiManager.GetMachineUniqueName += new EventHandler<MachineRecordUnavailableEventArgs>(uiManager_GetMachineUniqueName);
            _oEngine.UIManager.ControllersUiManager.ConfigurationUnloaded += new EventHandler(Controller_ContextUnloaded);
            _oEngine.UIManager.ControllersUiManager.SwitchingList += new EventHandler(ControllersUiManager_SwitchingList);
        }

        public IFileSystemProvider Create(ProviderDescriptor ProviderDescriptor)
        {
            // Only ProviderType.Machine builds a tracked machine provider. Any other type,
            // including UserNode and RpcProvider, falls through to an untracked RPC provider.
            switch (ProviderDescriptor.Type)
            {
                case ProviderType.Machine:
                    return CreateProviders(ProviderDescriptor);
                default:
                    return CreateRemoteRegMasterTimeBasedProvider(ProviderDescriptor);
            }
        }

        private IFileSystemProvider CreateRemoteRegMasterTimeBasedProvider(ProviderDescriptor paProvDescriptor)
        {
            return new RpcFileProvider(paProvDescriptor, m_fileServerProviderAsyncManager);
        }

        /// <summary>
        /// Resolves the machine by unique name and checks it is ready before doing anything else,
        /// so an unready machine throws before a provider is built or registered. The descriptor's
        /// FQDN is overwritten with the machine's value.
        /// </summary>
        private IFileSystemProvider CreateProviders(ProviderDescriptor paProvDescriptor)
        {
            paMachineRecord paMachineRecord = FindMachine(paProvDescriptor.UniqueName);
            ValidateMachineIsReady(paMachineRecord);
            paProvDescriptor.FQDN = paMachineRecord.FQDN;

            cuFileSystemProvider paFileProvider = new cuFileSystemProvider(this, paMachineRecord, paProvDescriptor);
            // The handlers are attached before registration, so a provider that is later disposed
            // removes itself from m_dicProviders through provider_Disposed.
            paFileProvider.Disposed += new EventHandler(provider_Disposed);
            paFileProvider.MachineUnavailable += new EventHandler(paFileProvider_MachineUnavailable);
            lock (m_dictionarySync)
            {
                // Dictionary.Add throws if the same hash is already a key. The indexer on the next
                // line overwrites, so a second provider for the same machine replaces the first in
                // m_activeProviders.
                m_dicProviders.Add(paFileProvider.GetHashCode(), paFileProvider);
                m_activeProviders[paMachineRecord] = paFileProvider;
            }
            _oEngine.UIManager.ControllersUiManager.RegisterOnlineMachine(paMachineRecord);
            return paFileProvider;
        }
        /// <summary>
        /// Handles the signal that a provider's machine became unavailable. If the provider is no
        /// longer registered under its hash, its handlers are detached so the factory stops
        /// receiving its events.
        /// </summary>
        private void paFileProvider_MachineUnavailable(object sender, EventArgs e)
        {
            cuFileSystemProviderBase paFileProvider = sender as cuFileSystemProviderBase;
            if (paFileProvider == null)
            {
                return;
            }
            lock (m_dictionarySync)
            {
                cuFileSystemProviderBase provider;
                if (!m_dicProviders.TryGetValue(paFileProvider.GetHashCode(), out provider))
                {
                    paFileProvider.Disposed -= new EventHandler(provider_Disposed);
                    paFileProvider.MachineUnavailable -= new EventHandler(paFileProvider_MachineUnavailable);
                    return;
                }
            }

            Dashboards.Shared.ProviderDescriptor desc = paFileProvider.Description;
        }

        /// <summary>
        /// Runs when a provider is disposed. Under the dictionary lock it detaches both handlers
        /// and drops the provider from m_dicProviders. Senders that are not IFileSystemProvider are
        /// ignored.
        /// </summary>
        private void provider_Disposed(object sender, EventArgs e)
        {
            IFileSystemProvider paFileProvider = sender as IFileSystemProvider;
            if (paFileProvider == null)
            {
                return;
            }
            lock (m_dictionarySync)
            {
                paFileProvider.Disposed -= new EventHandler(provider_Disposed);
                cuFileSystemProviderBase reModifiedArgs = paFileProvider as cuFileSystemProviderBase;
                if (reModifiedArgs != null)
                {
                    reModifiedArgs.MachineUnavailable -= new EventHandler(paFileProvider_MachineUnavailable);
                }
                m_dicProviders.Remove(paFileProvider.GetHashCode());
            }
        }

        /// <summary>
        /// Maps a record to provider descriptors by its EntityType value. A record with type 0x100
        /// is read as a machine and gives one Machine descriptor. Type 0x1000 is read as a session
        /// and gives one UserNode descriptor for the session's user on that machine. Type 0x100000
        /// is read as an account and expands through GetAccountDescriptors. Any other type returns
        /// an empty array.
        /// </summary>
        public ProviderDescriptor[] GetDescriptors(paRecord oRecord)
        {
            List<ProviderDescriptor> descriptors = new List<ProviderDescriptor>();
            if (oRecord.EntityType == 0x100)
            {
                paMachineRecord machine = oRecord as paMachineRecord;
                descriptors.Add(new ProviderDescriptor { FQDN = machine.FQDN, Name = machine.NetBios, Type = ProviderType.Machine });
            }
            else if (oRecord.EntityType == 0x1000)
            {
                paSessionRecord sessionRecord = oRecord as paSessionRecord;
                descriptors.Add(new ProviderDescriptor { Name = sessionRecord.oMachine.NetBios, Type = ProviderType.UserNode, UserName = sessionRecord.oData.sUserName, UserAuthority = sessionRecord.oData.sUserDomain, UserSid = sessionRecord.oData.sAccountSid });
            }
            else if (oRecord.EntityType == 0x100000)
            {
                paAccountRecord sessionRecord = oRecord as paAccountRecord;
                descriptors.AddRange(GetAccountDescriptors(sessionRecord));
            }
            return descriptors.ToArray();
        }

        /// <summary>
        /// Keeps the first descriptor for each UniqueName, comparing case-insensitively through
        /// ToLower. For example, names "HostA", "hosta" and "HostB" come back as "HostA" and
        /// "HostB", in input order.
        /// </summary>
        private ProviderDescriptor[] RemoveNodeDuplicates(List<ProviderDescriptor> lstDescriptors)
        {
            List<ProviderDescriptor> tmpListDesc = new List<ProviderDescriptor>();
            Dictionary<string, ProviderDescriptor> tmpDicUniqueNames = new Dictionary<string, ProviderDescriptor>();
            foreach (ProviderDescriptor desc in lstDescriptors)
            {
                string key = desc.UniqueName.ToLower();
                if (!tmpDicUniqueNames.ContainsKey(key))
                {
                    tmpDicUniqueNames.Add(key, desc);
                    tmpListDesc.Add(desc);
                }
            }
            return tmpListDesc.ToArray();
        }
        private void ControllersUiManager_SwitchingList(object sender, EventArgs e)
        {
            RemoveProviders();
        }
        private void Controller_ContextUnloaded(object sender, EventArgs e)
        {
            RemoveProviders();
        }
        /// <summary>
        /// Disposes and forgets every tracked provider. Errors are traced rather than rethrown, so
        /// an event handler that calls this does not fail.
        /// </summary>
        private void RemoveProviders()
        {
            try
            {
                lock (m_dictionarySync)
                {
                    // The values are copied to an array before disposing. If a provider's Dispose
                    // raises Disposed on this thread, provider_Disposed re-enters the same monitor
                    // and removes entries from m_dicProviders, and iterating over the copy keeps
                    // that from disturbing the loop.
                    cuFileSystemProviderBase[] provToRemoveArr = new cuFileSystemProviderBase[m_dicProviders.Count];
                    m_dicProviders.Values.CopyTo(provToRemoveArr, 0);
                    foreach (cuFileSystemProviderBase provider in provToRemoveArr)
                    {
                        provider.Dispose();
                    }
                    m_dicProviders.Clear();
                    m_activeProviders.Clear();
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during clear providers.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }
        /// <summary>
        /// Answers the UI manager's request for a machine's unique name from the active provider
        /// for that record. If no provider is active, e.UniqueName is left as the caller set it.
        /// </summary>
        private void uiManager_GetMachineUniqueName(object sender, MachineRecordUnavailableEventArgs e)
        {
            lock (m_dictionarySync)
            {
                cuFileSystemProviderBase prov = null;
                if (m_activeProviders.TryGetValue(e.MachineRecord, out prov))
                {
                    e.UniqueName = prov.UniqueName;
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws if a request with the same Id is already pending.
        /// </summary>
        public void AddRequest(ZalriVioDashboardRequest oRequest)
        {
            lock (m_requestsLock)
            {
                m_responsesByRequestId.Add(oRequest.Id, oRequest);
            }
        }

        /// <summary>
        /// Matches a returned action to its pending request through the "requestId" property. It
        /// returns false when no request is pending under that id, which includes a second arrival
        /// for the same id because the entry is removed on the first match.
        /// </summary>
        public bool GetResponse(paAction oAction)
        {
            uint nRequestId = Convert.ToUInt32(oAction.GetProperty("requestId"));
            ZalriVioDashboardRequest req;
            lock (m_requestsLock)
            {
                if (!m_responsesByRequestId.TryGetValue(nRequestId, out req))
                {
                    return false;
                }
                m_responsesByRequestId.Remove(nRequestId);
            }

            // The response is stored on the request first. Only requests created with both a
            // cuFileSystemProvider and an AsyncOperationRequest go on to update copy progress and
            // notify the provider.
            req.SetRespone(oAction);
            cuFileSystemProvider prov = req.Provider as cuFileSystemProvider;
            AsyncOperationRequest<IFileSystemProvider> request = req.OpeationRequest as AsyncOperationRequest<IFileSystemProvider>;
            if (prov != null && request != null && request.OperationRequest != null)
            {
                try
                {
                    // When the action carries copy info, an error result is first recorded against
                    // that copy, and the progress bar is then filled manually. Failures in this
                    // step are appended to the action's message, so the provider still gets its
                    // response.
                    FileSystemCopyInfo info = oAction.GetProperty("copyInfo") as FileSystemCopyInfo;
                    if (info != null)
                    {
                        if (oAction.eResult == eActionResult.Error)
                        {
                            SetCopyErrorOperation(info.OperationId, oAction.sMessage);
                        }
                        FillManuallyProgreeBar(info.OperationId);
                    }
                }
                catch (Exception ex)
                {
                    oAction.sMessage += string.Format("\r\nAn error occurred while trying to update copy operation failure.\r\n{0}", ex.Message);
                }

                // The provider turns the raw action into its own result type, and that result
                // completes the async operation request.
                request.SetProviderResponse(prov, prov.ParseActionResult(oAction));
            }
            return true;
        }

        /// <summary>
        /// Validates the machine, stamps the new request's Id into the action properties as
        /// "requestId", registers the request, and then queues the engine operation. Registering
        /// before queuing means a quickly returning action can already find its request in
        /// GetResponse. If queuing throws, the pending entry is removed and the exception is
        /// rethrown, so no request is left waiting for a response that will never come.
        /// </summary>
        internal ZalriVioDashboardRequest CreateRequest(string sFullActionName, paRecord oRecord, ActionPropertyBag oActionDescriptor)
        {
            // The record is cast with "as", so a record that is not a machine reaches
            // ValidateMachineIsReady as null.
            ValidateMachineIsReady(oRecord as paMachineRecord);
            ZalriVioDashboardRequest oRequest = new ZalriVioDashboardRequest();
            try
            {
                oActionDescriptor.TrySetValue("requestId", oRequest.Id);
                AddRequest(oRequest);
                Operation oOp = _oEngine.ActionManager.AddOperation(sFullActionName, new paRecord[] { oRecord }, oActionDescriptor);
                return oRequest;
            }
            catch (Exception)
            {
                lock (m_requestsLock)
                {
                    ZalriVioDashboardRequest resp;
                    if (m_responsesByRequestId.TryGetValue(oRequest.Id, out resp))
                    {
                        m_responsesByRequestId.Remove(oRequest.Id);
                    }
                }
                throw;
            }
        }
        /// <summary>
        /// Same register-then-queue sequence and rollback as the simpler overload. It also attaches
        /// the provider and async request that GetResponse needs in order to deliver the parsed
        /// result, and it passes the request's auditing data to the engine.
        /// </summary>
        internal ZalriVioDashboardRequest CreateRequest(IFileSystemProvider prov, AsyncOperationRequest<IFileSystemProvider> request, string sFullActionName, paRecord oRecord, ActionPropertyBag oActionDescriptor)
        {
            ValidateMachineIsReady(oRecord as paMachineRecord);
            ZalriVioDashboardRequest oRequest = new ZalriVioDashboardRequest();
            oRequest.Provider = prov;
            oRequest.OpeationRequest = request;
            try
            {
                oActionDescriptor.TrySetValue("requestId", oRequest.Id);
                AddRequest(oRequest);
                Operation oOp = _oEngine.ActionManager.AddOperation(sFullActionName, new paRecord[] { oRecord }, oActionDescriptor, request.AuditingData);
                return oRequest;
            }
            catch (Exception)
            {
                lock (m_requestsLock)
                {
                    ZalriVioDashboardRequest resp;
                    if (m_responsesByRequestId.TryGetValue(oRequest.Id, out resp))
                    {
                        m_responsesByRequestId.Remove(oRequest.Id);
                    }
                }
                throw;
            }

        }

        /// <summary>
        /// Like the provider-aware CreateRequest, but it also returns through oAction the first
        /// leaf action of the queued operation. oAction stays null if queuing fails before that
        /// point.
        /// </summary>
        internal ZalriVioDashboardRequest CreateRequestWithAction(IFileSystemProvider prov, AsyncOperationRequest<IFileSystemProvider> request, string sFullActionName, paRecord oRecord, ActionPropertyBag oActionDescriptor, out paAction oAction)
        {
            ValidateMachineIsReady(oRecord as paMachineRecord);
            ZalriVioDashboardRequest oRequest = new ZalriVioDashboardRequest();
            oRequest.Provider = prov;
            oRequest.OpeationRequest = request;
            oAction = null;
            try
            {
                oActionDescriptor.TrySetValue("requestId", oRequest.Id);
                AddRequest(oRequest);
                Operation oOp = _oEngine.ActionManager.AddOperation(sFullActionName, new paRecord[] { oRecord }, oActionDescriptor, request.AuditingData);
                oAction = FindActionByActionName(oOp);
                return oRequest;
            }
            catch (Exception)
            {
                lock (m_requestsLock)
                {
                    ZalriVioDashboardRequest resp;
                    if (m_responsesByRequestId.TryGetValue(oRequest.Id, out resp))
                    {
                        m_responsesByRequestId.Remove(oRequest.Id);
                    }
                }
                throw;
            }

        }
        /// <summary>
        /// The variant without a provider and without auditing data. It returns the first leaf
        /// action of the queued operation through oAction, or null if there is none.
        /// </summary>
        internal ZalriVioDashboardRequest CreateRequestWithAction(string sFullActionName, paRecord oRecord, ActionPropertyBag oActionDescriptor, out paAction oAction)
        {
            ValidateMachineIsReady(oRecord as paMachineRecord);
            ZalriVioDashboardRequest oRequest = new ZalriVioDashboardRequest();
            oAction = null;
            try
            {
                oActionDescriptor.TrySetValue("requestId", oRequest.Id);
                AddRequest(oRequest);
                Operation oOp = _oEngine.ActionManager.AddOperation(sFullActionName, new paRecord[] { oRecord }, oActionDescriptor);
                oAction = FindActionByActionName(oOp);
                return oRequest;
            }
            catch (Exception)
            {
                lock (m_requestsLock)
                {
                    ZalriVioDashboardRequest resp;
                    if (m_responsesByRequestId.TryGetValue(oRequest.Id, out resp))
                    {
                        m_responsesByRequestId.Remove(oRequest.Id);
                    }
                }
                throw;
            }
        }

        /// <summary>
        /// Searches the collection depth-first and returns the first entry that is not itself an
        /// ActionCollection, whatever its name. Nested collections are searched in order. If no
        /// leaf exists anywhere, the result is null.
        /// </summary>
        private paAction FindActionByActionName(ActionCollection oActionCollection)
        {
            paAction oResult = null;
            paAction[] oActions = oActionCollection.ToArray();
            foreach (paAction a in oActions)
            {
                paAction action = a;
                if (!(action is ActionCollection))
                {
                    return action;
                }
                action = FindActionByActionName(action as ActionCollection);
                if (action != null)
                {
                    return action;
                }
            }
            return oResult;
        }
        /// <summary>
        /// Drops a registry provider from m_dicProviders by its hash when it is disposed. Senders
        /// of any other type are ignored.
        /// </summary>
        private void RegProviderDisposed(object sender, EventArgs e)
        {
            paRegistryProvider prov = sender as paRegistryProvider;
            if (prov == null)
            {
                return;
            }
            lock (m_dictionarySync)
            {
                m_dicProviders.Remove(prov.GetHashCode());
            }
        }

        /// <summary>
        /// For RpcProvider, the node list is the string array stored in the current user's
        /// "NodesArray" registry value. CreateSubKey creates the key if it is missing, and a
        /// missing value yields null. Every other type uses the parameterless overload.
        /// </summary>
        public string[] EnumNetworkMachines(ProviderType type)
        {
            if (type == ProviderType.RpcProvider)
            {
                using (RegistryKey key = Registry.CurrentUser)
                {
                    string[] strArray = (string[])key.CreateSubKey(@"Software\Calnorix\ZalriVio\FileDashboard\Nodes").GetValue("NodesArray", null, RegistryValueOptions.DoNotExpandEnvironmentNames);
                    return strArray;
                }
            }
            return EnumNetworkMachines();
        }

        /// <summary>
        /// Builds one UserNode descriptor for each related record whose EntityType is 0x100,
        /// traversing relations up and down. The account name is split on a backslash: the first
        /// segment becomes the authority and the second the user name. For example, "CORP\jdoe"
        /// gives authority "CORP" and user "jdoe".
        /// </summary>
        public ProviderDescriptor[] GetAccountDescriptors(paAccountRecord oAccountRecord)
        {
            HashSet<paRecord> oRelatedRecords = _oEngine.GetProvider<IRelatedEntitiesProvider>().GetRelatedEntities(oAccountRecord, EntityTypes.Machine, ZalriVio.Client.Records.DB.RelationTraversalModes.UpAndDown);
            List<ProviderDescriptor> oDescriptors = new List<ProviderDescriptor>();
            string[] sUser = oAccountRecord.oData.sName.Split('\\');
            foreach (paRecord r in oRelatedRecords)
            {
                if (r.EntityType == 0x100)
                {
                    paMachineRecord machine = r as paMachineRecord;
                    ProviderDescriptor descr = new ProviderDescriptor { Type = ProviderType.UserNode, Name = machine.NetBios, UserAuthority = sUser[0], UserName = sUser[1], UserSid = oAccountRecord.oData.sAccountSid };
                    oDescriptors.Add(descr);
                }
            }
            return oDescriptors.ToArray();
        }

        public paMachineRecord GetMachineByName(string name)
        {
            return FindMachine(name);
        }

        /// <summary>
        /// Drops the first two backslash-separated segments and rejoins the rest with backslashes.
        /// For example, "a\b\c\d" gives "c\d", while an input with two or fewer segments gives an
        /// empty builder.
        /// </summary>
        private StringBuilder GetUserName(string domain)
        {
            string[] arr = domain.Split('\\');
            StringBuilder sb = new StringBuilder();
            for (int i = 2; i < arr.Length; i++)
                sb.Append(arr[i] + "\\");
            if (sb.Length < 1)
                return sb;
            // Removes the trailing backslash left by the loop. This is only reached when at least
            // one segment was appended.
            sb.Remove(sb.Length - 1, 1);
            return sb;
        }
        #region IDisposable Members
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Only the shared async-call manager is released here, and any error is logged rather than
        /// thrown. Tracked machine providers are disposed separately through RemoveProviders.
        /// </summary>
        public void Dispose()
        {
            try
            {
                m_fileServerProviderAsyncManager.Dispose();
            }
            catch (Exception ex)
            {
                _logger.Error("Error ", ex);
            }
        }
        #endregion

        #region IDashboardsDataProvider Members

        /// <summary>
        /// For RpcProvider, users are read remotely: every HKEY_USERS subkey not filtered out
        /// becomes a UserNode descriptor, with its account name looked up through WMI. For other
        /// types, a machine provider is created, which also registers it with the factory, and the
        /// descriptors come from the users that provider reports as loaded.
        /// </summary>
        public ProviderDescriptor[] EnumMachineUsers(string machineName, ProviderType providerType)
        {
            if (providerType == ProviderType.RpcProvider)
            {
                string[] strArray = GetMachineUsersSid(machineName);
                return strArray.Select(v => new ProviderDescriptor
                {
                    Type = ProviderType.UserNode,
                    Name = machineName,
                    UserSid = v,
                    UserName = GetAccountNameBySid(machineName, v)
                }).ToArray();
            }
            List<ProviderDescriptor> lstRes = new List<ProviderDescriptor>();
            ProviderDescriptor pDesc = new ProviderDescriptor() { Name = machineName, Type = ProviderType.Machine };
            cuFileSystemProvider prov = Create(pDesc) as cuFileSystemProvider;
            List<LoadedUserInfo> lstLoadedAccounts = prov.GetLoadedUsers();
            foreach (LoadedUserInfo userSID in lstLoadedAccounts)
            {
                lstRes.Add(new ProviderDescriptor() { Name = machineName, Type = ProviderType.UserNode, UserSid = userSID.SID, UserName = userSID.Account, UserAuthority = userSID.Authority });
            }
            return lstRes.ToArray();
        }


        /// <summary>
        /// Returns the subkey names under the remote machine's HKEY_USERS hive. Any name containing
        /// ".DEFAULT" or "Classes" is excluded, so "X" is kept and "X_Classes" is dropped.
        /// </summary>
        private string[] GetMachineUsersSid(string machineName)
        {
            using (RegistryKey rkBase = RegistryKey.OpenRemoteBaseKey(RegistryHive.Users, machineName))
            {
                return rkBase.GetSubKeyNames().Where(v =>
                {
                    if (v.Contains(".DEFAULT") || v.Contains("Classes"))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }).ToArray();
            }
        }
        /// <summary>
        /// Reads the AccountName property of the Win32_SID instance for this SID in the remote
        /// machine's root\cimv2 namespace. The SID is inserted into the WMI object path as given.
        /// </summary>
        private string GetAccountNameBySid(string machineName, string sid)
        {

            ManagementScope oMs = new ManagementScope("\\\\" + machineName + "\\root\\cimv2");
            ManagementPath olvObjectPath = new ManagementPath("Win32_SID.SID='" + sid + "'");
            ManagementObject olvObject = new ManagementObject(oMs, olvObjectPath, null);
            return olvObject["AccountName"].ToString();
        }

        /// <summary>
        /// check if we can connect to the provider
        /// </summary>
        /// <param name="ProviderDescriptor"></param>
        /// <returns></returns>
        public TestFileSystemResults TestProviderDescriptor(ProviderDescriptor ProviderDescriptor, ProviderType type)
        {
            // For RpcProvider the test is a round trip: create a folder with a fresh GUID name,
            // then delete it. Either failure returns its error description as invalid, and an
            // exception becomes an invalid result carrying its message.
            if (type == ProviderType.RpcProvider)
            {
                TestFileSystemResults Results = new TestFileSystemResults();
                try
                {
                    IFileSystemProvider prov = Create(ProviderDescriptor);
                    string DirectoryName = Guid.NewGuid().ToString();
                    ActionResultValue Result = prov.CreateFolder(DirectoryName);
                    if (!Result.IsSuccess)
                    {
                        Results.ErrorMessage = Result.ErrorDescription;
                        Results.IsValid = false;
                        return Results;

                    }
                    Result = prov.DeleteFolder(DirectoryName);
                    if (!Result.IsSuccess)
                    {
                        Results.ErrorMessage = Result.ErrorDescription;
                        Results.IsValid = false;
                        return Results;
                    }
                    Results.IsValid = true;
                    Results.Instance = ProviderDescriptor;
                    return Results;
                }
                catch (Exception ex)
                {
                    return new TestFileSystemResults() { IsValid = false, ErrorMessage = ex.Message };
                }
            }
            else
            {
                // For other types, a connection test runs only when the machine is found and
                // ready. Any exception is swallowed, so this branch always reports the descriptor
                // as valid.
                try
                {
                    paMachineRecord machine = GetMachineByName(ProviderDescriptor.Name);
                    if (machine is object)
                    {
                        if (machine.IsReady)
                            _oEngine.ActionManager.TestConnection(machine);
                    }
                }
                catch { }
                return new TestFileSystemResults() { IsValid = true, Instance = ProviderDescriptor };
            }
        }

        #endregion

        #region IFileSystemSessionHost Members

        /// <summary>
        /// Forwards a batch of search hits to the provider registered under the message's
        /// "providerhash". Only each result's Path is passed on, tagged with the "searchSessionId"
        /// so listeners can tell concurrent searches apart. Messages for providers no longer
        /// registered are dropped.
        /// </summary>
        public void NotifyOnSearcResult(paAction oMessage)
        {
            int providerhash = Convert.ToInt32(oMessage.GetProperty("providerhash"));

            cuFileSystemProviderBase prov;
            lock (m_dictionarySync)
            {
                if (!m_dicProviders.TryGetValue(providerhash, out prov))
                {
                    return;
                }
            }

            FileSystemSearchResult[] res = oMessage.GetProperty("oneSearchResult") as FileSystemSearchResult[];
            string[] pathsFound = new string[res.Length];
            int counter = 0;
            foreach (FileSystemSearchResult sr in res)
            {
                pathsFound[counter++] = sr.Path;
            }
            SearchResultFoundEventArgs args = new SearchResultFoundEventArgs();
            args.Description = prov.Description;
            args.SearchResult = pathsFound;
            int iSessionId = Convert.ToInt32(oMessage.GetProperty("searchSessionId"));
            args.SearchSessionId = iSessionId;
            prov.FireSearchResultFound(args);
        }

        /// <summary>
        /// Signals the end of a search to the provider registered under "providerhash". Nothing
        /// happens if that provider is gone.
        /// </summary>
        public void NotifyOnSearcFinished(paAction oMessage)
        {
            int providerhash = Convert.ToInt32(oMessage.GetProperty("providerhash"));

            cuFileSystemProviderBase prov;
            lock (m_dictionarySync)
            {
                if (!m_dicProviders.TryGetValue(providerhash, out prov))
                {
                    return;
                }
            }

            prov.FireSearchEnded();



        }

        #endregion

        #region Migrate operation
        /// <summary>
        /// Forwards a progress count to the migrate permission set registered for this path.
        /// Unknown paths are ignored, and exceptions are wrapped with a message before being
        /// rethrown.
        /// </summary>
        public void SetProgressMigrateOperation(string path, int count)
        {
            try
            {
                lock (m_lockMigrateSync)
                {
                    NTFSPermissionSet nfo;
                    if (m_migrateLibrary.TryGetValue(path, out nfo))
                    {
                        nfo.OnMigrateProgress(new MigrateProgressEventArgs(count, path));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during set progress migrate operation.", ex);
            }
        }

        /// <summary>
        /// Forwards an error to the migrate permission set for this path. Unknown paths are
        /// ignored, and exceptions are wrapped before rethrowing.
        /// </summary>
        public void SetMigrateErrorOperation(string path, string error)
        {
            try
            {
                lock (m_lockMigrateSync)
                {
                    NTFSPermissionSet nfo;
                    if (m_migrateLibrary.TryGetValue(path, out nfo))
                    {
                        nfo.OnMigrateErrorOccurred(new MigrateErrorOccurredEventArgs(error, path));
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during set migrate error operation.", ex);
            }
        }

        /// <summary>
        /// The first permission set registered for a path wins, and later ones with the same path
        /// are ignored. Subscribing to MigrateEnded here is what later removes the path from both
        /// migrate tables.
        /// </summary>
        public void AddMigratePermission(NTFSPermissionSet info)
        {
            lock (m_lockMigrateSync)
            {
                if (!m_migrateLibrary.ContainsKey(info.Path))
                {
                    m_migrateLibrary[info.Path] = info;
                    info.MigrateEnded += info_MigrateEnded;
                }
            }
        }


        /// <summary>
        /// On migrate completion, clears the path's abort action and its permission set and
        /// unsubscribes from that set, so the path can be registered again.
        /// </summary>
        void info_MigrateEnded(object sender, MigrateProgressEventArgs e)
        {
            lock (m_lockMigrateSync)
            {
                paAction action;
                if (m_copyMigrateOperations.TryGetValue(e.Path, out action))
                {
                    m_copyMigrateOperations.Remove(e.Path);
                }

                NTFSPermissionSet info;
                if (m_migrateLibrary.TryGetValue(e.Path, out info))
                {
                    info.MigrateEnded -= info_MigrateEnded;
                    m_migrateLibrary.Remove(e.Path);
                }
            }
        }

        /// <summary>
        /// Stores the action used to abort a migrate on this path. The first action for a path is
        /// kept.
        /// </summary>
        public void AddActionMigrateOperation(paAction action, string path)
        {
            lock (m_lockMigrateSync)
            {
                if (!m_copyMigrateOperations.ContainsKey(path))
                {
                    m_copyMigrateOperations[path] = action;
                }
            }
        }

        /// <summary>
        /// Marks the path's action with the abort message code and posts it. If no action is
        /// registered for the path, this does nothing. Errors are traced, not thrown.
        /// </summary>
        public void SendStopMigrateOperationRequest(string path)
        {
            try
            {
                paAction action = GetActionMigrateOperation(path);
                if (action is null)
                    return;
                action.SetProperty("messageCode", "abortmigrateoperation");
                InstructionFactory.CreateFactory().PostActionMessage(action);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during stop migrate operation on file system factory.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        /// <summary>
        /// Snapshots every migrate action under the lock and then posts the abort messages outside
        /// it, so the lock is not held during posting and MigrateEnded handlers can still take it.
        /// </summary>
        public void SendRequestToStopAllMigrateOperation()
        {
            try
            {
                List<paAction> actions = new List<paAction>();
                lock (m_lockMigrateSync)
                {
                    if (m_copyMigrateOperations.Values != null)
                    {
                        actions = m_copyMigrateOperations.Values.ToList();
                    }
                }
                foreach (paAction action in actions)
                {
                    action.SetProperty("messageCode", "abortmigrateoperation");
                    InstructionFactory.CreateFactory().PostActionMessage(action);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during stop all migrate operation on file system factory.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        public paAction GetActionMigrateOperation(string path)
        {
            paAction action = null;
            lock (m_lockMigrateSync)
            {
                 m_copyMigrateOperations.TryGetValue(path, out action);
            }
            return action;
        }
        #endregion

        #region Copy operations

        /// <summary>
        /// The first copy info registered for an operation id is kept, and duplicates are ignored.
        /// </summary>
        public void AddCopyInfo(FileSystemCopyInfo info)
        {
            lock (m_copyOperationsLibrarySync)
            {
                if (!m_copyOperationsLibrary.ContainsKey(info.OperationId))
                {
                    m_copyOperationsLibrary[info.OperationId] = info;
                }
            }
        }

        /// <summary>
        /// Stores the action used to abort this copy operation. The first action for an id wins.
        /// </summary>
        public void AddActionCopyOperation(paAction action, int operationId)
        {
            lock (m_copyOperationsLibrarySync)
            {
                if (!m_copyOperationsActions.ContainsKey(operationId))
                {
                    m_copyOperationsActions[operationId] = action;
                }
            }
        }

        /// <summary>
        /// Posts an abort for one copy operation. An unknown id does nothing, and errors are
        /// traced.
        /// </summary>
        public void SendStopCopyOperationRequest(int operationId)
        {
            try
            {
                paAction action = GetActionCopyOperation(operationId);
                if (action is null)
                    return;
                action.SetProperty("messageCode", "abortcopyoperation");
                InstructionFactory.CreateFactory().PostActionMessage(action);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during stop copy operation on file system factory.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        /// <summary>
        /// Takes a snapshot of all copy actions under the lock, then posts an abort message for
        /// each outside the lock.
        /// </summary>
        public void SendRequestToStopAllCopyoperation()
        {
            try
            {
                List<paAction> actions = new List<paAction>();
                lock (m_copyOperationsLibrarySync)
                {
                    if (m_copyOperationsActions.Values != null)
                    {
                        actions = m_copyOperationsActions.Values.ToList();
                    }
                }
                foreach (paAction action in actions)
                {
                    action.SetProperty("messageCode", "abortcopyoperation");
                    InstructionFactory.CreateFactory().PostActionMessage(action);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during stop all copy operation on file system factory.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        /// <summary>
        /// Selects the copy operations whose info has a ProviderId equal to the provider's hash
        /// code, the same value used as the key in m_dicProviders, and posts an abort for each. An
        /// action with no matching copy info is skipped.
        /// </summary>
        public void AbortCopyOnSpecificProvider(IFileSystemProvider prov)
        {
            try
            {
                List<paAction> actions = new List<paAction>();
                int provId = prov.GetHashCode();
                lock (m_copyOperationsLibrarySync)
                {
                    foreach (int key in m_copyOperationsActions.Keys)
                    {
                        FileSystemCopyInfo info;
                        if (m_copyOperationsLibrary.TryGetValue(key, out info))
                        {
                            if (info.ProviderId == provId)
                                actions.Add(m_copyOperationsActions[key]);
                        }
                    }
                }

                foreach (paAction action in actions)
                {
                    action.SetProperty("messageCode", "abortcopyoperation");
                    InstructionFactory.CreateFactory().PostActionMessage(action);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, string.Format("Unexpected error occurred during abort copy operation on file system factory.\r\n{0}", sxEventLog.GetExceptionDescription(ex, true)));
            }
        }

        public paAction GetActionCopyOperation(int operationId)
        {
            paAction action = null;
            lock (m_copyOperationsLibrarySync)
            {
                m_copyOperationsActions.TryGetValue(operationId, out action);
            }
            return action;
        }

        /// <summary>
        /// Sets the total byte count on the operation's copy info. Unknown ids are ignored, and
        /// exceptions are wrapped and rethrown.
        /// </summary>
        public void SetTotalSizeCopyOperation(int opId, long size)
        {
            try
            {
                lock (m_copyOperationsLibrarySync)
                {
                    FileSystemCopyInfo info;
                    if (m_copyOperationsLibrary.TryGetValue(opId, out info))
                    {
                        info.SetTotalSize(size);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Set Total Size Copy Operation.", ex);
            }
        }

        /// <summary>
        /// The info is looked up under the lock but notified outside it, so progress handlers run
        /// without holding m_copyOperationsLibrarySync.
        /// </summary>
        public void AddDataReadCopyOperation(int opId, long bytesRead)
        {
            try
            {
                FileSystemCopyInfo info;
                lock (m_copyOperationsLibrarySync)
                {
                    if (!m_copyOperationsLibrary.TryGetValue(opId, out info))
                        return;
                }

                info.NotifyDataRead(bytesRead);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during Add Data Read Copy Operation.", ex);
            }
        }

        /// <summary>
        /// Records an error on the operation's copy info, outside the lock. Unknown ids return
        /// silently, and exceptions are wrapped and rethrown.
        /// </summary>
        public void SetCopyErrorOperation(int opId, string errorDescription)
        {
            try
            {
                FileSystemCopyInfo info;
                lock (m_copyOperationsLibrarySync)
                {
                    if (!m_copyOperationsLibrary.TryGetValue(opId, out info))
                        return;
                }

                info.SetErrorOccured(errorDescription);
            }
            catch (Exception ex)
            {
                throw new Exception("Error during set copy error operation.", ex);
            }
        }

        /// <summary>
        /// Used by GetResponse after a copy action returns, to complete the progress display.
        /// Unknown ids are ignored.
        /// </summary>
        public void FillManuallyProgreeBar(int opId)
        {
            FileSystemCopyInfo info;
            lock (m_copyOperationsLibrarySync)
            {
                if (!m_copyOperationsLibrary.TryGetValue(opId, out info))
                {
                    return;
                }
            }

            info.FillManuallyProgreeBar(opId);
        }
        #endregion

        /// <summary>
        /// Raises one FolderSizeRetrived event on the provider registered under "providerhash" for
        /// each folder in the message's response list. Unknown providers are ignored, and any
        /// exception is wrapped with a message before rethrowing.
        /// </summary>
        public void NotifyOnSizeRetrived(paAction oMessage)
        {
            try
            {
                int providerhash = Convert.ToInt32(oMessage.GetProperty("providerhash"));

                cuFileSystemProviderBase prov;
                lock (m_dictionarySync)
                {
                    if (!m_dicProviders.TryGetValue(providerhash, out prov))
                    {
                        return;
                    }
                }
                List<FolderSizeRespone> lstRes = new List<FolderSizeRespone>();
                try
                {
                    // The payload is read from the "objectRespone" property, which is expected to
                    // be a MessageResponseObject whose value is a list of FolderSizeRespone items.
                    lstRes = (oMessage.GetProperty("objectRespone") as MessageResponseObject).GetValue() as List<FolderSizeRespone>;
                }
                catch (Exception)
                {
                    throw;
                }
                foreach (FolderSizeRespone fs in lstRes)
                {
                    prov.FireSizeRetrived(new FolderSizeRetrivedEventArgs
                    {
                        Descriptor = prov.Description,
                        FolderRelativePath = fs.RelativePath,
                        Size = fs.Size,
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error during notify size retrieved.", ex);
            }
        }

        #region IDashboardProvider Interface Members
        /// <summary>
        /// The impersonation object is only stored and handed back by the getter below.
        /// </summary>
        public void SetProviderFactoryImpersonationObject(ImpersonationObject impersonationObject)
        {
            this.m_impersonationObject = impersonationObject;
        }

        public ImpersonationObject GetProviderFactoryImpersonationObject()
        {
            return this.m_impersonationObject;
        }
        #endregion

        /// <summary>
        /// Pairs a descriptor array with the provider type to show.
        /// </summary>
        private class ProviderListState
        {
            public ProviderDescriptor[] Descriptors { get; set; }

            public ProviderType TypeToShow { get; set; }
        }
    }
}
