using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    /// <summary>
    /// Class that keeps the state of the linux monitors section in our log. 
    /// It basiccaly keeps what linux monitors are in each ldc and what is the 
    /// state of the ldc and the monitors according to the information source API.
    /// </summary>
    public class LinuxDCSourceStateManager
    {
        #region Members
        /// <summary>
        /// This dictionary contains all linux DC in the information source,
        /// the key is the DC GUID , and the value is the state of te DC
        /// as known to the information source.
        /// </summary>
        Dictionary<Guid, LinuxDCSourceChannelState> _oDCStatesDictionary;
        /// <summary>
        /// This dictionary contains per linux dc guid all the monitors that runs it.
        /// the key is the monitor guid and the value is the monitor record.
        /// </summary>
        Dictionary<Guid, Dictionary<Guid, paLinuxComputerRecord>> _oLinuxComputers;

        /// <summary>
        /// This dictionary keeps track of what was the actual linux monitors that were conneted to the dc 
        /// and what monitors were disconnected. Key: ldcGuid, Value (key: linuxComputerGuid, true if is currently connected, and false if the agent was disconnected),
        /// This is used to know what monitors where in an error state , and show this error state to the user.
        /// if there is at least one LC in an error state , then the DC will be in an error state.
        /// </summary>
        Dictionary<Guid, Dictionary<Guid, bool>> _oDCApplicationStatesDictionary;

        /// <summary>
        /// Every record registered here has OnLinuxComputerStateChanged attached, so this engine is
        /// handed to each per-DC and per-computer state object created below.
        /// </summary>
        IInformationSourceEngine _oEngine;
        /// <summary>
        /// Taken before the _oLinuxComputers lock in AddLinuxComputerStateToLDC, so any other path
        /// that needs both must take them in the same order to avoid deadlock.
        /// </summary>
        object _oMonitorsLock;
        #endregion

        #region Public Methods
        public LinuxDCSourceStateManager(IInformationSourceEngine engine)
        {
            _oEngine = engine;
            _oDCStatesDictionary = new Dictionary<Guid, LinuxDCSourceChannelState>();
            _oLinuxComputers = new Dictionary<Guid, Dictionary<Guid, paLinuxComputerRecord>>();
            _oDCApplicationStatesDictionary = new Dictionary<Guid, Dictionary<Guid, bool>>();
            _oMonitorsLock = new object();
        }

        /// <summary>
        /// adds a new linux computer state to the state manager.
        /// </summary>
        /// <param name="dc">The linux DC the computer belongs to.</param>
        /// <param name="linuxComputer">The linux computer record.</param>
        /// <param name="linuxState">The created state of the linux computer, or null if it was already registered.</param>
        /// <returns>false if the linux computer was already registered for the DC.</returns>
        public bool AddLinuxComputerStateToLDC(paLinuxDCConnection dc, paLinuxComputerRecord linuxComputer, out LinuxComputerSourceChannelState linuxState)
        {
            lock (_oMonitorsLock)
            {
                // The computer guid is the inner key, so the same computer can be registered under
                // two different DCs but only once per DC.
                Guid key = linuxComputer.oGuid;
                linuxState = null;
                lock (_oLinuxComputers)
                {
                    LinuxDCSourceChannelState dcsourceState;
                    Dictionary<Guid, paLinuxComputerRecord> lcs;
                    // A DC counts as known only when both dictionaries hold it; if only one does,
                    // the else branch calls Add on both, and the one that already has the key
                    // throws.
                    if (_oDCStatesDictionary.TryGetValue(dc.oGuid, out dcsourceState) &&
                    _oLinuxComputers.TryGetValue(dc.oGuid, out lcs))
                    {
                        if (lcs.ContainsKey(key))
                            return false;
                    }
                    else
                    {
                        dcsourceState = new LinuxDCSourceChannelState(dc, _oEngine);
                        lcs = new Dictionary<Guid, paLinuxComputerRecord>();
                        _oDCStatesDictionary.Add(dc.oGuid, dcsourceState);
                        _oLinuxComputers.Add(dc.oGuid, lcs);
                    }

                    // The returned state object is not stored here; the caller owns it, while the
                    // manager keeps only the record.
                    linuxState = new LinuxComputerSourceChannelState(linuxComputer, _oEngine);
                    // Subscribing before the record is added means a state change raised from
                    // another thread can reach the handler before the record is in lcs.
                    linuxComputer.StateChanged += OnLinuxComputerStateChanged;
                    lcs.Add(key, linuxComputer);
                    // A computer that is registered again is no longer remembered as failed, so it
                    // stops forcing the DC into Error.
                    RemoveLCFromLDCStatesDictionary(dc.oGuid, key);
                }
            }
            return true;
        }

        /// <summary>
        /// Remove a linux DC and all its linux computers from the state manager.
        /// </summary>
        /// <param name="ldcGuid">The linux DC guid.</param>
        public void RemoveLDC(Guid ldcGuid)
        {
            // Does not take either lock and leaves StateChanged subscribed on the removed records,
            // so a later event still calls back for this DC guid and finds no DC state.
            bool ret = _oLinuxComputers.Remove(ldcGuid);
            ret &= _oDCApplicationStatesDictionary.Remove(ldcGuid);
            _oDCStatesDictionary.Remove(ldcGuid);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// This method returns true if there is at least one linux computer in error
        /// </summary>
        /// <param name="ldcGuid">The linux DC guid.</param>
        private bool IsAtLestOneRegisteredLinuxComputerInError(Guid ldcGuid)
        {
            Dictionary<Guid, bool> linuxStates;
            if (_oDCApplicationStatesDictionary.TryGetValue(ldcGuid, out linuxStates))
            {
                // Any remembered entry counts as an error; the bool values are never read, so a
                // count of one is enough for Error.
                return linuxStates.Count > 0;
            }

            return false;
        }

        /// <summary>
        /// Add a LC to the DC states dicitonary.
        /// </summary>
        /// <param name="ldcGuid">The linux DC guid.</param>
        /// <param name="linuxComputerGuid">The linux computer guid.</param>
        private void AddLCToLDCStatesDictionary(Guid ldcGuid , Guid linuxComputerGuid)
        {
            // Lazily creates the per-DC set the first time one of its computers fails.
            if(!_oDCApplicationStatesDictionary.ContainsKey(ldcGuid))
                _oDCApplicationStatesDictionary.Add(ldcGuid, new Dictionary<Guid, bool>());

            Dictionary<Guid, bool> linuxStates;
            if(_oDCApplicationStatesDictionary.TryGetValue(ldcGuid ,out linuxStates))
            {
                if (!linuxStates.ContainsKey(linuxComputerGuid))
                    linuxStates.Add(linuxComputerGuid, true);
            }
        }
        /// <summary>
        /// Remove a LC from the DC states dicitonary.
        /// </summary>
        /// <param name="ldcGuid">The linux DC guid.</param>
        /// <param name="linuxComputerGuid">The linux computer guid.</param>
        private void RemoveLCFromLDCStatesDictionary(Guid ldcGuid, Guid linuxComputerGuid)
        {
            Dictionary<Guid, bool> linuxStates;
            if (_oDCApplicationStatesDictionary.TryGetValue(ldcGuid, out linuxStates))
            {
                if (linuxStates.ContainsKey(linuxComputerGuid))
                    linuxStates.Remove(linuxComputerGuid);
            }
        }

        private void OnLinuxComputerStateChanged(object sender, EventArgs ce)
        {
            paLinuxComputerRecord computer = sender as paLinuxComputerRecord;

            // The DC key comes from the computer item's ExtensionGuid, not from the dictionary it
            // was registered under; Guid.Parse throws if that string is not a guid.
            Guid ldcGuid = Guid.Parse(computer.oComputerItem.ExtensionGuid);

            if (computer.State == ExtensionConnectionState.Disconnected ||
            computer.State == ExtensionConnectionState.Error ||
            computer.State == ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported)
            {
                // Removing first recomputes the DC status without this computer, then the failure
                // is remembered so IsAtLestOneRegisteredLinuxComputerInError still reports it.
                RemoveLinuxComputerStateFromLDC(ldcGuid, computer.oGuid);
                if (computer.State == ExtensionConnectionState.Error ||
                computer.State == ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported)
                {
                    // A plain Disconnected computer is dropped without being remembered, so it
                    // does not hold the DC in Error.
                    AddLCToLDCStatesDictionary(ldcGuid, computer.oGuid);
                }
            }
            else
            {
                // Any other state, including the pending ones, only recomputes the DC status; the
                // computer stays registered.
                OnConnected(ldcGuid);
            }
        }

        private void OnConnected(Guid ldcGuid)
        {
            LinuxDCSourceChannelState dcState;
            if (_oDCStatesDictionary.TryGetValue(ldcGuid, out dcState))
            {
                int nMonitorsInError, nMonitorsInRaw;
                string sLastError;
                // Precedence is Connected, then WaitingSnapshot, then Error, then Disconnected.
                // For example, one computer Connected and two in Error gives Connected; zero
                // Connected, one pending and one Error gives WaitingSnapshot.
                if (IsAnyLinuxComputerConnected(ldcGuid, out nMonitorsInError, out nMonitorsInRaw, out sLastError))
                {
                    dcState.SetStatus(ExtensionConnectionState.Connected);
                }
                else if (nMonitorsInRaw > 0)
                {
                    dcState.SetStatus(ExtensionConnectionState.WaitingSnapshot);
                }
                else if (nMonitorsInError > 0 || IsAtLestOneRegisteredLinuxComputerInError(ldcGuid))
                {
                    // sLastError is null when the error comes only from a remembered failed
                    // computer rather than from a registered one.
                    dcState.SetStatus(ExtensionConnectionState.Error, sLastError); 
                }
                else
                {
                    dcState.SetStatus(ExtensionConnectionState.Disconnected);
                }
            }
        }

        private void OnDCVersionNotSupported(Guid ldcGuid)
        {
            LinuxDCSourceChannelState dcState;
            if (_oDCStatesDictionary.TryGetValue(ldcGuid, out dcState))
            {
                dcState.SetStatus(ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported);
            }
        }

        /// <summary>
        /// Returns as soon as one Connected record is found, so the error and pending counts are
        /// partial then and meaningful only when false is returned.
        /// </summary>
        private bool IsAnyLinuxComputerConnected(Guid ldcGuid, out int nLinuxComputersInError, out int nLinuxComputerInPendingState, out string sLastError)
        {
            nLinuxComputersInError = 0;
            nLinuxComputerInPendingState = 0;
            sLastError = null;
            // Re-entrant when reached from RemoveLinuxComputerStateFromLDC, which already holds
            // this monitor on the same thread.
            lock (_oLinuxComputers)
            {
                Dictionary<Guid, paLinuxComputerRecord> monitors;
                if (_oLinuxComputers.TryGetValue(ldcGuid, out monitors))
                {
                    foreach (paLinuxComputerRecord item in monitors.Values)
                    {
                        // States not listed here, such as Disconnected, count toward nothing.
                        switch (item.State)
                        {
                            case ExtensionConnectionState.SelectingTarget:
                            case ExtensionConnectionState.StartingAgent:
                            case ExtensionConnectionState.InstallingExtension:
                            case ExtensionConnectionState.WaitingSnapshot:
                                nLinuxComputerInPendingState += 1;
                                break;
                            case ExtensionConnectionState.Connected:
                                return true;
                            case ExtensionConnectionState.Error:
                                nLinuxComputersInError += 1;
                                sLastError = item.sLastError;
                                break;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Remove a linux computer from the dc state.
        /// </summary>
        /// <param name="ldcGuid">The linux DC guid.</param>
        /// <param name="linuxComputerGuid">The linux computer guid.</param>
        public void RemoveLinuxComputerStateFromLDC(Guid ldcGuid, Guid linuxComputerGuid)
        {
            lock (_oLinuxComputers)
            {
                Dictionary<Guid, paLinuxComputerRecord> linuxComputers;
                if (_oLinuxComputers.TryGetValue(ldcGuid, out linuxComputers))
                {
                    paLinuxComputerRecord disconnectedLinuxComputer;
                    if (linuxComputers.TryGetValue(linuxComputerGuid, out disconnectedLinuxComputer))
                    {
                        // The status is recomputed while the leaving computer is still in the
                        // dictionary, so its own state is still counted; one that is still
                        // Connected keeps the DC Connected.
                        if (disconnectedLinuxComputer.State == ExtensionConnectionState.Agent_Data_Collector_Version_Not_Supported)
                        {
                            // A single computer with an unsupported version marks the whole DC
                            // with that status.
                            OnDCVersionNotSupported(ldcGuid);
                        }
                        else
                        {
                            OnConnected(ldcGuid);
                        }

                        // Unsubscribing before removal stops a removed record from driving the DC
                        // status later.
                        disconnectedLinuxComputer.StateChanged -= OnLinuxComputerStateChanged;

                        linuxComputers.Remove(linuxComputerGuid);
                    }
                }
            }
        }

        public void UpdateDisconnectedLinuxComputer(Guid ldcGuid, Guid linuxGuid)
        {
            // Forgets the remembered failure and then re-derives the DC status, so the DC can
            // leave Error when this was the last failed computer.
            RemoveLCFromLDCStatesDictionary(ldcGuid, linuxGuid);
            OnConnected(ldcGuid);
        }

        public List<paLinuxComputerRecord> GetLinuxComputers()
        {
            List<paLinuxComputerRecord> linuxComputers = new List<paLinuxComputerRecord>();

            lock (_oLinuxComputers)
            {
                foreach (Dictionary<Guid, paLinuxComputerRecord> monitorsForDc in _oLinuxComputers.Values)
                {
                    // Takes a snapshot copy under the lock, so callers can iterate the list
                    // without holding it.
                    linuxComputers.AddMany(monitorsForDc.Values.ToList());
                }
            }

            return linuxComputers;
        }

        public List<paLinuxComputerRecord> GetLinuxComputers(Guid ldcGuid)
        {
            List<paLinuxComputerRecord> monitors = new List<paLinuxComputerRecord>();

            lock (_oLinuxComputers)
            {
                Dictionary<Guid, paLinuxComputerRecord> monitorsForDc = null;
                if (_oLinuxComputers.TryGetValue(ldcGuid, out monitorsForDc))
                {
                    if (monitorsForDc.Values != null)
                        monitors.AddRange(monitorsForDc.Values);
                }
            }

            return monitors;
        }

        public LinuxDCSourceChannelState GetLDCByGuid(Guid ldcGuid)
        {
            // Returns null for an unknown DC instead of throwing.
            if (!_oDCStatesDictionary.ContainsKey(ldcGuid))
                return null;

            return _oDCStatesDictionary[ldcGuid];
        }
        #endregion
    }
}
