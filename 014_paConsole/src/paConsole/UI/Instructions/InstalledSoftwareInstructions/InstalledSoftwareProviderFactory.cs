/*
 * Creates and tracks installed-software providers, one per machine found by name, and turns
 * console records into descriptors that name a machine or a user on a machine. Create stores each
 * provider under _providersGuard in two maps: _providers, keyed by hash code, which the Disposed
 * and MachineUnavailable handlers check, and dicProviders, keyed by machine record, which answers
 * unique-name queries from the controllers UI manager. A list switch or a configuration unload
 * disposes the tracked providers and empties both maps. GetResponse matches incoming actions to
 * pending requests by id and passes the parsed reply to the waiting async operation.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Dashboards.Shared;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.General;
using CalnoRix.InstalledSoftwareControllerShared;
using CalnoRix.ZalriVio.Client.Controllers;

namespace paConsole.UI.Instructions.InstalledSoftwareInstructions
{
    public class InstalledSoftwareProviderFactory : DashboardFactoryBase, IInstalledSoftwareControllerProvider
    {
        /// <summary>
        /// Guards both _providers and dicProviders; every read or write of either map in this class
        /// takes this lock.
        /// </summary>
        private object _providersGuard = new object();
        /// <summary>
        /// Live providers keyed by their GetHashCode() value; entries leave through ret_Disposed or
        /// ClearProviders.
        /// </summary>
        private Dictionary<Int32, InstalledSoftwareProvider> _providers;

        private object formLocker = new object();

        private AsyncCallsManager<IInstalledSoftwareProvider> _asyncCallManager;

        /// <summary>
        /// Most recent provider per machine record; Create overwrites any earlier entry for the
        /// same machine, and only ClearProviders removes entries.
        /// </summary>
        private Dictionary<paMachineRecord, InstalledSoftwareProvider> dicProviders;
        /// <summary>
        /// The maps are built before the three UI-manager subscriptions, so a handler that fires
        /// straight away finds them. Each cast throws InvalidCastException if the engine's
        /// UIManager is not a ZalriVioUIManager.
        /// </summary>
        public InstalledSoftwareProviderFactory(paConsoleEngine engine)
            : base(engine)
        {
            _asyncCallManager = new ThreeStateAsyncCallsManager<IInstalledSoftwareProvider>();

            dicProviders = new Dictionary<paMachineRecord, InstalledSoftwareProvider>();

            _providers = new Dictionary<int, InstalledSoftwareProvider>();

            ((ZalriVioUIManager)this._oEngine.UIManager).ControllersUiManager.GetMachineUniqueName += new EventHandler<Dashboards.Shared.Interfaces.MachineRecordUnavailableEventArgs>(ControllersUiManager_GetMachineUniqueName);
            ((ZalriVioUIManager)this._oEngine.UIManager).ControllersUiManager.ConfigurationUnloaded += new EventHandler(InstalledSoftwareProviderFactory_ConfigurationUnloaded);

            ((ZalriVioUIManager)this._oEngine.UIManager).ControllersUiManager.SwitchingList += new EventHandler(InstalledSoftwareProviderFactory_SwitchingList);
        }

        /// <summary>
        /// This handler and the ConfigurationUnloaded handler both send their event to
        /// ClearProviders.
        /// </summary>
        void InstalledSoftwareProviderFactory_SwitchingList(object sender, EventArgs e)
        {
            ClearProviders();
        }

        void InstalledSoftwareProviderFactory_ConfigurationUnloaded(object sender, EventArgs e)
        {
            ClearProviders();
        }

        /// <summary>
        /// Disposes every tracked provider, then empties both maps, all under one hold of
        /// _providersGuard.
        /// </summary>
        private void ClearProviders()
        {
            try
            {
                InstalledSoftwareProvider[] oProviders;

                lock (_providersGuard)
                {
                    // The values are copied out first because ret_Disposed, if Dispose raises
                    // Disposed, removes entries from _providers on this same thread. The lock is
                    // re-entrant, so that handler does not block, and looping over the copy keeps
                    // the dictionary from changing during its own enumeration.
                    oProviders = new InstalledSoftwareProvider[this._providers.Count];
                    _providers.Values.CopyTo(oProviders, 0);
                    foreach (InstalledSoftwareProvider oProvider in oProviders)
                    {
                        oProvider.Dispose();
                    }
                    _providers.Clear();
                    this.dicProviders.Clear();
                }
            }
            catch (Exception ex)
            {
                // An exception from any Dispose ends the loop at that point and is only traced
                // here, not rethrown.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error has occurred during clear providers.\r\n" + sxEventLog.GetExceptionDescription(ex));
            }


        }

        /// <summary>
        /// Fills e.UniqueName from the provider registered for the requested machine record. If no
        /// provider is registered, e is left unchanged.
        /// </summary>
        void ControllersUiManager_GetMachineUniqueName(object sender, Dashboards.Shared.Interfaces.MachineRecordUnavailableEventArgs e)
        {
            InstalledSoftwareProvider oProvider;
            lock (_providersGuard)
            {
                oProvider = null;
                if (this.dicProviders.TryGetValue(e.MachineRecord, out oProvider))
                {
                    e.UniqueName = oProvider.UniqueName;
                    return;
                }
            }
        }

        public override bool GetResponse(paAction oAction)
        {
            // The requestId property of the action is the key that TryGetRequest and RemoveRequest
            // use to find the pending request.
            UInt32 requestId = Convert.ToUInt32(oAction.GetProperty("requestId"));
            ZalriVioDashboardRequest request;

            if (!TryGetRequest(requestId, out request))
            {
                // Returns false only when no pending request has this id.
                return false;
            }

            // Removing the request before the response is set means a repeated action with the
            // same id later finds nothing and returns false.
            RemoveRequest(requestId);

            request.SetRespone(oAction);

            InstalledSoftwareProvider surProvider = request.Provider as InstalledSoftwareProvider;
            AsyncOperationRequest<IInstalledSoftwareProvider> asyncRequest = request.OpeationRequest as AsyncOperationRequest<IInstalledSoftwareProvider>;
            // The method still returns true when the request has no InstalledSoftwareProvider or
            // no pending async operation; the response is then stored on the request but not
            // parsed.
            if (surProvider == null || asyncRequest == null || asyncRequest.OperationRequest == null)
            {
                return true;
            }

            // The provider parses the raw action into its own result type, and the async request
            // receives that result together with its source provider.
            asyncRequest.SetProviderResponse(surProvider, surProvider.ParseResponse(oAction));
            return true;
        }

        /// <summary>
        /// Throws when no machine matches the descriptor's Name. Handlers are attached before the
        /// provider is stored, so an early Disposed or MachineUnavailable event is already handled.
        /// </summary>
        public IInstalledSoftwareProvider Create(ProviderDescriptor ProviderDescriptor)
        {
            paMachineRecord oMachine = FindMachine(ProviderDescriptor.Name);
            if (oMachine == null)
                throw new Exception(String.Format("{0} is not available.", ProviderDescriptor.Name));

            InstalledSoftwareProvider ret = new InstalledSoftwareProvider(this, ProviderDescriptor, oMachine);
            ret.Disposed += new EventHandler(ret_Disposed);
            ret.MachineUnavailable += new EventHandler(ret_MachineUnavailable);

            lock (_providersGuard)
            {
                // Dictionary.Add throws ArgumentException if an entry with this hash code is
                // already present.
                _providers.Add(ret.GetHashCode(), ret);
                // The indexer replaces an earlier provider for the same machine, so unique-name
                // queries return the newest one.
                dicProviders[oMachine] = ret;
            }

            ((ZalriVioUIManager)_oEngine.UIManager).ControllersUiManager.RegisterOnlineMachine(oMachine);

            return ret;
        }

        void ret_MachineUnavailable(object sender, EventArgs e)
        {
            InstalledSoftwareProvider oProvider = sender as InstalledSoftwareProvider;
            if (oProvider == null)
                return;

            InstalledSoftwareProvider rProvider;

            lock (_providersGuard)
            {
                // A provider that is no longer in _providers, because it was disposed or cleared,
                // is detached from both handlers so it stops reporting here.
                if (!_providers.TryGetValue(oProvider.GetHashCode(), out rProvider))
                {
                    oProvider.Disposed -= ret_Disposed;
                    oProvider.MachineUnavailable -= ret_MachineUnavailable;
                    return;
                }
            }

            string providerDescription = oProvider.ProviderDescription;

        }

        /// <summary>
        /// Detaches both handlers and removes the provider from _providers. Its dicProviders entry
        /// stays until ClearProviders runs.
        /// </summary>
        void ret_Disposed(object sender, EventArgs e)
        {
            InstalledSoftwareProvider oProvider = sender as InstalledSoftwareProvider;
            if (oProvider == null)
                return;

            lock (_providersGuard)
            {
                oProvider.Disposed -= ret_Disposed;
                oProvider.MachineUnavailable -= ret_MachineUnavailable;
                _providers.Remove(oProvider.GetHashCode());
            }
        }

        /// <summary>
        /// Scans a snapshot array of cached machines and returns the first one whose NetBios
        /// matches exactly. String.Compare is case-sensitive and culture-aware. Returns null when
        /// nothing matches.
        /// </summary>
        public paMachineRecord GetMachineByName(string name)
        {
            foreach (paMachineRecord oMachine in _oEngine.oRecordCache.Machines.ToArray())
            {
                if (String.Compare(oMachine.NetBios, name) == 0)
                    return oMachine;
            }

            return null;
        }

        public void ShowSoftwareController(System.Collections.IEnumerable records, ProviderType defaultType)
        {
            // Only null or an empty List<paRecord> falls back to the type-only overload. Any other
            // empty sequence goes on and shows no descriptors with type User.
            if (records == null || (records as System.Collections.Generic.List<paRecord>) != null && (records as System.Collections.Generic.List<paRecord>).Count == 0)
            {
                ShowSoftwareController(defaultType);
                return;
            }

            ProviderType showType = ProviderType.User;
            System.Collections.Generic.List<ProviderDescriptor> descriptions = new System.Collections.Generic.List<ProviderDescriptor>();

            var providersCount = 0;
            foreach (var obj in records)
            {
                var record = obj as paRecord;
                if (record == null)
                    continue;

                // Inside the switch, continue skips records of any other entity type, so they add
                // no descriptors.
                switch (record.EntityType)
                {
                    case eEntityType.Machine:
                        // The last qualifying record sets the type. For records [Machine,
                        // Session], showType ends as User.
                        showType = ProviderType.Machine;
                        break;
                    case eEntityType.Session:
                    case eEntityType.Account:
                        showType = ProviderType.User;
                        break;
                    default:
                        continue;
                }
                ++providersCount;
                descriptions.AddRange(GetProviderDescriptor(record));
            }

            // Descriptions from several records can name the same provider, so duplicates are
            // removed before display.
            var arg = new __ShowDashboardArgs
            {
                Descriptions = GetDistinckedDescription(descriptions),
                TypeToShow = showType
            };

            // Off the UI thread, the call is queued on the UI thread and this caller blocks for at
            // most 10 seconds. It returns after that time whether or not the UI work has finished.
            if (ApplicationRunner.Current.InvokeRequired)
            {
                var resultAsync = ApplicationRunner.Current.BeginInvoke(new WaitCallback(ShowSoftwareControllerInternal), new object[] { arg });
                resultAsync.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10), false);
                return;
            }
            ShowSoftwareControllerInternal(arg);
        }

        public void ShowSoftwareController(ProviderType type)
        {
            var arg = new __ShowDashboardArgs
                          {
                              Descriptions = null,
                              TypeToShow = type
                          };

            if (ApplicationRunner.Current.InvokeRequired)
            {
                var resultAsync = ApplicationRunner.Current.BeginInvoke(new WaitCallback(ShowSoftwareControllerInternal), new object[] { arg });
                resultAsync.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(10), false);
                return;
            }
            ShowSoftwareControllerInternal(arg);
        }

        /// <summary>
        /// Carries the descriptors and the type through the WaitCallback state object. A null
        /// Descriptions means only a type was given.
        /// </summary>
        private class __ShowDashboardArgs
        {
            public ProviderDescriptor[] Descriptions { get; set; }
            public ProviderType TypeToShow { get; set; }
        }


        /// <summary>
        /// Keeps the first descriptor for each UniqueName, ignoring case, and preserves input
        /// order. For example, descriptors named "Alpha" and then "ALPHA" reduce to the "Alpha"
        /// one.
        /// </summary>
        private ProviderDescriptor[] GetDistinckedDescription(List<ProviderDescriptor> descriptions)
        {
            var ret = new List<ProviderDescriptor>();
            var hashNames = new Dictionary<string, ProviderDescriptor>();
            foreach (var description in descriptions)
            {
                var lowName = description.UniqueName.ToLower();
                if (hashNames.ContainsKey(lowName))
                    continue;

                hashNames.Add(lowName, description);
                ret.Add(description);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Receives the argument object as the WaitCallback state and returns at once if it is not
        /// a __ShowDashboardArgs.
        /// </summary>
        private void ShowSoftwareControllerInternal(object state)
        {
            var args = state as __ShowDashboardArgs;
            if (args == null)
                return;
        }

        /// <summary>
        /// Expands each connected account into one User descriptor per related machine, via
        /// GetAccountDescriptions.
        /// </summary>
        public ProviderDescriptor[] EnumMachineUsers()
        {
            List<ProviderDescriptor> retValue = new List<ProviderDescriptor>();

            List<paRecord> accountRecords = this._oEngine.oRecordCache.GetConnectedRecords(eEntityType.Account);
            foreach (paRecord accountRecord in accountRecords)
            {
                paAccountRecord record = accountRecord as paAccountRecord;
                if (record != null)
                {
                    var res = GetAccountDescriptions(record);
                    retValue.AddRange(res);
                }
            }
            return retValue.ToArray();
        }

        /// <summary>
        /// A machine record gives one Machine descriptor, and a session gives one User descriptor
        /// built from its machine and logged-on user data. An account gives one descriptor per
        /// related machine, and any other entity type gives an empty array.
        /// </summary>
        public ProviderDescriptor[] GetProviderDescriptor(paRecord oRecord)
        {
            List<ProviderDescriptor> retValue = new List<ProviderDescriptor>();
            if (oRecord.EntityType == eEntityType.Machine)
            {
                paMachineRecord machineRecord = oRecord as paMachineRecord;
                retValue.Add(new ProviderDescriptor { Name = machineRecord.NetBios, Type = ProviderType.Machine });
            }
            else
            {
                if (oRecord.EntityType == eEntityType.Session)
                {
                    paSessionRecord sessionRecord = oRecord as paSessionRecord;
                    retValue.Add(new ProviderDescriptor { Name = sessionRecord.oMachine.NetBios, Type = ProviderType.User, UserName = sessionRecord.oData.sUserName, UserAuthority = sessionRecord.oData.sUserDomain, UserSid = sessionRecord.oData.sAccountSid });
                }
                else
                {
                    if (oRecord.EntityType == eEntityType.Account)
                    {
                        paAccountRecord accountRecord = oRecord as paAccountRecord;
                        retValue.AddRange(GetAccountDescriptions(accountRecord));
                    }
                }
            }
            return retValue.ToArray();
        }

        public ProviderDescriptor[] GetAccountDescriptions(paAccountRecord oAccountRecord)
        {
            var machineRecords = this._oEngine.oRecordCache.FindRelation(oAccountRecord, eEntityType.Machine);

            List<ProviderDescriptor> retValue = new List<ProviderDescriptor>();

            var accountMachineNames = oAccountRecord.oData.sName.Split('\\');
            foreach (paRecord machineRecord in machineRecords)
            {
                // The relation lookup may return other entity types, and only machines produce a
                // descriptor.
                if (machineRecord.EntityType == eEntityType.Machine)
                {
                    var machine = machineRecord as paMachineRecord;
                    ProviderDescriptor description = new ProviderDescriptor
                    {
                        Type = ProviderType.User,
                        Name = machine.NetBios,
                        UserAuthority = accountMachineNames[0],
                        UserName = accountMachineNames[1],
                        UserSid = oAccountRecord.oData.sAccountSid
                    };
                    retValue.Add(description);
                }
            }
            return retValue.ToArray();
        }

        private void _mainForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            lock (formLocker)
            {
            }
        }

    }
}
