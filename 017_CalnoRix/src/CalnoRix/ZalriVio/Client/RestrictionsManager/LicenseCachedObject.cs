/*
 * Keeps running license-usage counts (hosts, VMs, sessions, cloud instances, NetScalers, Linux
 * machines, Horizon, Azure and AVD entities) from record add, remove and update events. Many of
 * these changes are also mirrored to the shared performance counters, and grade changes are
 * forwarded to the ILicenseCacheObject given to the constructor. Cloud and unmanaged VM counts are
 * derived: association and record updates feed a ComputerViewUsageState aggregator, and
 * RefreshGrades turns the gap between its totals and the current counts into per-unit connect or
 * disconnect calls. Machines, VMs, NetScaler host ids and AVD session hosts are tracked in keyed
 * collections, so a repeated connect or add of the same key is counted once. SetPropertiesValues
 * adds stored totals onto the counters and ResetValues zeroes most of them, with separate locks
 * guarding the host, VM, datastore, Linux and grade/machine groups.
 */
using ZalriVio.Common.Enums;
using CalnoRix;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Collections;
using CalnoRix.Perf.Reporting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CalnoRix.ZalriVio.Client.RestrictionsManager {
    public class LicenseCachedObject {
		/// <summary>
		/// Static, so every instance of this class changes the same counter set; each counter
		/// change below is paired with an IncrementBy or an assignment on this proxy.
		/// </summary>
		internal static readonly ILicensingPerformance Performance = CreatePerformance();
		private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.License");

		private static ILicensingPerformance CreatePerformance()
		{
			return PerformanceCountersFactory.CreateInstanceProxy<ILicensingPerformance>(InstanceNameOptions.None);
		}

		/// <summary>
		/// Same object as m_restrictionsManager under another name; the session methods go through
		/// this alias.
		/// </summary>
		private ILicenseCacheObject _licenseCacheObject => m_restrictionsManager;

        /// <summary>
        /// Key looked up in a datastore's properties by IsVsanDatastore; its value is compared,
        /// lower-cased, to the Vsan constant below.
        /// </summary>
        private const string DatastoreType = "DatastoreType";
        private const string Vsan = "vsan";

        private ILicenseCacheObject m_restrictionsManager;

        /// <summary>
        /// Starts with empty machine maps and aggregator, and seeds MachinesCountByPurpose with
        /// zero for every e_ServerPurpose value so that the ++ in OnMachineConnect can index any
        /// purpose without a missing-key exception.
        /// </summary>
        public LicenseCachedObject(ILicenseCacheObject restrictionsManager)
        {
            m_restrictionsManager = restrictionsManager;
            _availableMachines = new Dictionary<paMachineRecord, int>();
            _machines = new Dictionary<paMachineRecord, e_ServerPurpose>();
            MachinesCountByPurpose = new Dictionary<e_ServerPurpose, int>();
            AssociationsMaskAggregator = new ComputerViewUsageState();
            ConnectedNetScalersHostIds = new Dictionary<string, int>();
            foreach (e_ServerPurpose purpose in Enum.GetValues(typeof(e_ServerPurpose)))
            {
                MachinesCountByPurpose[purpose] = 0;
            }

            ClientMetricsSessions = new HashSet<string>();
		}

		/// <summary>
		/// Guards RefreshGrades and the machine connect/disconnect maps, so a delta is computed and
		/// applied without another refresh or machine update interleaving.
		/// </summary>
		private object _addOrUpdateGradeLock = new object();
		private object _addOrUpdateVmLock = new object();
		/// <summary>
		/// Used as a set of VM records; only the presence of a key matters, the bool value is never
		/// read.
		/// </summary>
		private Dictionary<paVirtualMachineRecord, bool> _vmsCounter = new Dictionary<paVirtualMachineRecord, bool>();
		/// <summary>
		/// Grade each connected machine contributed at connect time; disconnect subtracts this
		/// stored value, so the total drops by exactly what was added even if a coefficient changed
		/// in between.
		/// </summary>
		private Dictionary<paMachineRecord, int> _availableMachines;
        /// <summary>
        /// Purpose recorded at connect time; OnMachineDisconnect reports this stored purpose to the
        /// manager.
        /// </summary>
        private Dictionary<paMachineRecord, e_ServerPurpose> _machines;
        private Dictionary<e_ServerPurpose, int> MachinesCountByPurpose;
        private ComputerViewUsageState AssociationsMaskAggregator;
        /// <summary>
        /// Reference count per NetScaler host id: how many connect calls for that id are still
        /// unmatched by disconnects.
        /// </summary>
        public Dictionary<string, int> ConnectedNetScalersHostIds { get; private set; }

		/// <summary>
		/// Copies the cloud, NetScaler, Linux, unmanaged, server and workstation values from the
		/// manager into properties; GetMachineGrade asks the manager directly and does not read
		/// these copies.
		/// </summary>
		public void PopluateCoefficents()
		{
			CloudCoeff = m_restrictionsManager.GetCloudCoefficient();
			NetScalerRestrictions = m_restrictionsManager.GetNetScalerRestrictions();
			LinuxRestrictions = m_restrictionsManager.GetLinuxRestrictions();
			UnmanagedCoeff = m_restrictionsManager.GetUnmanagedVmsCoefficient();
			ServerCoeff = m_restrictionsManager.GetManagedServersCoefficient();
			WorkStationCoeff = m_restrictionsManager.GetManagedVmCoefficient();
		}

        /// <summary>
        /// Only changes to the association mask, status or one of the three power-state properties
        /// re-feed the record into the aggregator and refresh grades; any other property update
        /// leaves the counts untouched.
        /// </summary>
        internal void ApplyRecordUpdate(paRecord record, RecordPropertyUpdateContext context)
		{
	        if (context.HasUpdateOn("AssociationMask")
	            || context.HasUpdateOn("Status")
	            || context.HasUpdateOn("vmPowerState")
	            || context.HasUpdateOn("AwsState")
	            || context.HasUpdateOn("AzurePowerState")
	            )
			{
				AssociationsMaskAggregator.AddOrUpdate(record);
				RefreshGrades();
			}
		}

		/// <summary>
		/// Besides feeding the aggregator, counts Horizon desktop pool and RDS desktop pool
		/// associations in HorizonMachines, one per call for those two entity types.
		/// </summary>
		public void AddOrUpdateGrade(AssociationRecord record)
		{
			if ((long) record.EntityType == (long) eEntityType.HorizonView_RDSDesktopPool
			    || (long) record.EntityType == (long) eEntityType.HorizonView_DesktopPool)
				HorizonMachines++;
			AssociationsMaskAggregator.AddOrUpdate(record);
			RefreshGrades();
		}

		/// <summary>
		/// Mirror of AddOrUpdateGrade: removes the record from the aggregator, lowers
		/// HorizonMachines for the same two entity types, then recomputes the derived counts.
		/// </summary>
		public void RemoveGrade(AssociationRecord record)
		{
			if ((long) record.EntityType == (long) eEntityType.HorizonView_RDSDesktopPool
			    || (long) record.EntityType == (long) eEntityType.HorizonView_DesktopPool)
				HorizonMachines--;
			AssociationsMaskAggregator.Remove(record);
			RefreshGrades();
		}

		/// <summary>
		/// Brings CloudInstances and UnManagedVMs level with the aggregator totals. Example:
		/// CloudTotalGrade 5 with CloudInstances 3 gives delta 2, so two connect iterations run;
		/// VMTotalGrade 1 with UnManagedVMs 4 gives delta -3, so three disconnect iterations run; a
		/// delta of 0 reaches the connect method, whose loop then does nothing.
		/// </summary>
		private void RefreshGrades()
		{
			lock (_addOrUpdateGradeLock)
			{
				var delta = AssociationsMaskAggregator.CloudTotalGrade - CloudInstances;
				if (delta < 0)
					OnCloudeInstanceDisconnect(-delta);
				else
					OnCloudeInstanceConnected(delta);

				delta = AssociationsMaskAggregator.VMTotalGrade - UnManagedVMs;
				if (delta < 0)
					OnUnManagedVMDisconnect(-delta);
				else
					OnUnManagedVMConnected(delta);
			}
		}

		/// <summary>
		/// The grade comes from the computer role before the lock is taken; inside the lock only a
		/// record not yet in _availableMachines is registered, so a repeated connect of the same
		/// key changes nothing. Example: a Workstation role whose managed VM coefficient is 2
		/// stores 2 and adds 2 to the manager's total grade.
		/// </summary>
		public void OnMachineConnect(paMachineRecord oMachineRecord)
        {
            int gradeOfNewMachine = GetMachineGrade(oMachineRecord.GetComputerRole());
            lock (_addOrUpdateGradeLock)
            {
                // Only serves as the out target of TryGetValue; the stored value is not used on
                // this path.
                int previousValue = -1;
				if (!_availableMachines.TryGetValue(oMachineRecord, out previousValue))
                {
                    // If the machine isn't exists in the machine cache, need to update the provider that a new machine connected.
                    m_restrictionsManager.AddMachineConnected(oMachineRecord.ServerPurpose);

                    // Both maps and the per-purpose count are filled together, so
                    // OnMachineDisconnect can find the grade and the purpose for every registered
                    // machine.
                    _availableMachines[oMachineRecord] = gradeOfNewMachine;
                    _machines[oMachineRecord] = oMachineRecord.ServerPurpose;
                    MachinesCountByPurpose[oMachineRecord.ServerPurpose]++;

                    // Roles other than Workstation and GeneralPurposeServer grade 0, so the
                    // machine is counted as connected but adds nothing to the total grade.
                    if (gradeOfNewMachine > 0)
                    {
                        m_restrictionsManager.AddMachineGradeToTotalGrade(gradeOfNewMachine);
                    }

                    // Adds one to the matching performance counter; OnMachineDisconnect passes -1
                    // for the same purpose.
                    UpdateCounterOnConnectedMachine(oMachineRecord.ServerPurpose, 1);
                }
            }
        }

		/// <summary>
		/// Entry point for property updates; passes the record carried by the context together with
		/// the context.
		/// </summary>
		internal void OnRecordPropertyUpdate(RecordPropertyUpdateContext context)
		{
			ApplyRecordUpdate(context.Record, context);
		}

		/// <summary>
		/// Returns the manager's current managed VM coefficient for Workstation and managed servers
		/// coefficient for GeneralPurposeServer; a null role or any other purpose returns 0.
		/// </summary>
		private int GetMachineGrade(e_ServerPurpose? serverPurpose)
        {
            if (serverPurpose.HasValue)
            {
                switch (serverPurpose.Value)
                {
                    case e_ServerPurpose.Workstation:
                        return m_restrictionsManager.GetManagedVmCoefficient();
                    case e_ServerPurpose.GeneralPurposeServer:
                        return m_restrictionsManager.GetManagedServersCoefficient();
                }
            }
            return 0;
        }

        // Remove the Machine and updating provider (licence) about disconnecting a machine
        public void OnMachineDisconnect(paMachineRecord oMachineRecord)
        {
            // deltaGrade receives the grade stored at connect; a machine that was never registered
            // fails the lookup, so the disconnect does nothing.
            int deltaGrade = 0;
            lock (_addOrUpdateGradeLock)
            {
                if (_availableMachines.TryGetValue(oMachineRecord, out deltaGrade))
                {
                    m_restrictionsManager.RemoveMachineConnected(_machines[oMachineRecord]);
                    bool removedGradeLevel = _availableMachines.Remove(oMachineRecord);
                    bool removeMachinePurpose = _machines.Remove(oMachineRecord);
                    // Clamped so that the per-purpose count cannot go below zero.
                    MachinesCountByPurpose[oMachineRecord.ServerPurpose] = Math.Max(0, MachinesCountByPurpose[oMachineRecord.ServerPurpose] - 1);
                    // A stored grade of 0 was never added to the total, so it is not removed
                    // either.
                    if (deltaGrade > 0)
                    {
                        m_restrictionsManager.RemoveMachineGradeFromTotalGrade(deltaGrade);
                    }
                    UpdateCounterOnConnectedMachine(oMachineRecord.ServerPurpose, -1);
                }
            }
        }

        /// <summary>
        /// One loop iteration per unit, so the manager receives one add-grade and one add-instance
        /// call per cloud instance; zero or a negative count leaves everything unchanged.
        /// </summary>
        public void OnCloudeInstanceConnected(int connected)
        {
			for (int i = 0; i < connected; i++)
			{
				CloudInstances++;
				Performance.CloudInstances.IncrementBy(1);
				m_restrictionsManager.AddCloudToTotalGrade();
				m_restrictionsManager.AddCloundInstance();
			}
		}

        /// <summary>
        /// Each iteration removes one instance from the manager and the performance counter; the
        /// property itself is clamped so it stays at zero or above.
        /// </summary>
        public void OnCloudeInstanceDisconnect(int disconnected)
        {
			for (int i = 0; i < disconnected; i++)
			{
				CloudInstances = Math.Max(0, CloudInstances - 1);
				Performance.CloudInstances.IncrementBy(-1);
				m_restrictionsManager.RemoveCloudGradeFromTotalGrade();
				m_restrictionsManager.RemoveCloudInstance();
			}
		}

        /// <summary>
        /// Same per-unit pattern as the cloud methods, applied to unmanaged VMs and their grade.
        /// </summary>
        public void OnUnManagedVMConnected(int connected)
        {
			for (int i = 0; i < connected; i++)
			{
				UnManagedVMs++;
				Performance.UnManagedVMs.IncrementBy(1);
				m_restrictionsManager.AddUnManagedToTotalGrade();
				m_restrictionsManager.AddUnmanagedVM();
			}
		}

        /// <summary>
        /// Per-unit removal; UnManagedVMs is clamped at zero on each step.
        /// </summary>
        public void OnUnManagedVMDisconnect(int disconnected)
        {
			for (int i = 0; i < disconnected; i++)
			{
				UnManagedVMs = Math.Max(0, UnManagedVMs - 1);
				Performance.UnManagedVMs.IncrementBy(-1);
				m_restrictionsManager.RemoveUnManagedGradeFromTotalGrade();
				m_restrictionsManager.RemoveUnmanagedVM();
			}
		}

		/// <summary>
		/// Counts apps only for RDS application pool entities whose folder type is one of the three
		/// listed; the current HzAppsCount value is truncated to an int (3.7 adds 3), and missing
		/// perf data adds 0.
		/// </summary>
		public void AddHorizonAppPools(paFolderRecord folderRecord)
		{

			// Subscribe to calculate all the app pools
			if ((long)folderRecord.EntityType == (long)eEntityType.HorizonView_RDSApplicationPool)
			{
				var xdfolderRecord = folderRecord as paXDResourceFolder;
				if (xdfolderRecord.FolderType == XDFolderTypes.ApplicationIconsFolder ||
					xdfolderRecord.FolderType == XDFolderTypes.HorizonCloudApplicationGroup ||
					xdfolderRecord.FolderType == XDFolderTypes.HorizonViewApplicationGroup)
				{
					HorizonAppPools += (int) ((xdfolderRecord.GetPerfData("HzAppsCount") as PerfData)?.fCurrentValue ?? 0f);
				}
			}
		}

		/// <summary>
		/// Subtracts the HzAppsCount value read now, clamped at zero, so it cancels the earlier add
		/// exactly only when that value has not changed since.
		/// </summary>
		public void RemoveHorizonAppPools(paFolderRecord folderRecord)
		{
			// Subscribe to calculate all the app pools
			if ((long)folderRecord.EntityType == (long)eEntityType.HorizonView_RDSApplicationPool)
			{
				var xdfolderRecord = folderRecord as paXDResourceFolder;
				if (xdfolderRecord.FolderType == XDFolderTypes.ApplicationIconsFolder ||
					xdfolderRecord.FolderType == XDFolderTypes.HorizonCloudApplicationGroup ||
					xdfolderRecord.FolderType == XDFolderTypes.HorizonViewApplicationGroup)
				{
					int value = (int)((xdfolderRecord.GetPerfData("HzAppsCount") as PerfData)?.fCurrentValue ?? 0f);
					HorizonAppPools = Math.Max(0, HorizonAppPools - value);
				}
			}
		}

		/// <summary>
		/// Adds 1 or subtracts 1 from the counter matching the entity type; any other type is
		/// ignored. Azure VMs that are AVD session hosts also have their ID added to or removed
		/// from m_avdMachineIds, from which AvdMachines is read.
		/// </summary>
		private void AddOrUpdateBasicCounter(paRecord record, bool isAdd)
		{
			int counterValue = isAdd ? 1 : -1;
			switch (record.EntityType)
			{
				case eEntityType.Azure_Subscription:
					AzureSubscriptions += counterValue;
					break;
				case eEntityType.Azure_VirtualMachine:
					AzureMachines += counterValue;
					if (record.IsAvdSessionHost())
					{
						if (isAdd)
						{
							m_avdMachineIds.Add(record.ID);
						}
						else
						{
							var removed = m_avdMachineIds.Remove(record.ID);
						}
					}

					break;
				case eEntityType.AzureResourceGroup:
					AzureResourceGroups += counterValue;
					break;
				case eEntityType.AvdWorkspaceStore:
					AvdWorkSpaces += counterValue;
					break;
				case eEntityType.AvdSubscriptionApplicationGroupsStore:
					AvdApplicationGroups += counterValue;
					break;
				case eEntityType.AvdScalingHostPool:
					AvdHostPools += counterValue;
					break;
			}
		}
		/// <summary>
		/// Add side of AddOrUpdateBasicCounter.
		/// </summary>
		public void AddEntityToCheckInData(paRecord record)
		{
			AddOrUpdateBasicCounter(record, true);
		}

		/// <summary>
		/// Remove side of AddOrUpdateBasicCounter.
		/// </summary>
		public void RemoveEntityFromCheckInData(paRecord record)
		{
			AddOrUpdateBasicCounter(record, false);
		}

		/// <summary>
		/// Touches no counter and only adds ids, so a VM that becomes a session host after it was
		/// added is still included in AvdMachines.
		/// </summary>
		public void UpdateEntityInCheckInData(paRecord record)
		{
			if (record.IsAvdSessionHost())
			{
				m_avdMachineIds.Add(record.ID);
			}
		}

		/// <summary>
		/// XenDesktop sessions lower XDSessions and its performance counter; Horizon sessions lower
		/// HorizonSessions, which has no performance counter; both are clamped at zero, and a
		/// connection of any other kind is ignored.
		/// </summary>
		public void OnXDSessionDisconnect(paXDSessionRecord paXDSessionRecord)
        {
			if (paXDSessionRecord.Connection.IsXenDesktop)
			{
				XDSessions = Math.Max(0, XDSessions - 1);
				Performance.XDSessions.IncrementBy(-1);
			}
			else if (paXDSessionRecord.Connection.IsHorizon)
			{
				HorizonSessions = Math.Max(0, HorizonSessions - 1);
			}
		}

		/// <summary>
		/// Same split as OnXDSessionDisconnect, incrementing instead.
		/// </summary>
		public void OnXDSessionConnect(paXDSessionRecord paXDSessionRecord)
        {
            if (paXDSessionRecord.Connection.IsXenDesktop)
			{
				XDSessions++;
				Performance.XDSessions.IncrementBy(1);
			}
			else if (paXDSessionRecord.Connection.IsHorizon)
			{
				HorizonSessions++;
			}
		}

		/// <summary>
		/// Keeps ClientMetricsSessions in line with each session's ClientMetricsSession flag. With
		/// the flag true, Connect or ClientMetricsChanged adds and Disconnect removes; with the
		/// flag false, only ClientMetricsChanged removes and Connect or Disconnect do nothing. A
		/// null association or an owner that is not a session record returns at once.
		/// </summary>
		private void CheckForClientMetricsSessions(AssociationRecord associationRecord, SessionChange action)
		{
			var sessionRecord = associationRecord?.Owner as paSessionRecord;
			if (sessionRecord == null) return;

			bool isClientMetricsSession = sessionRecord.GetPropertyData<bool>("ClientMetricsSession");
			bool targetAdd = isClientMetricsSession && action != SessionChange.Disconnect;
			bool targetRemove = (!isClientMetricsSession && action == SessionChange.ClientMetricsChanged) ||
			                    (isClientMetricsSession && action == SessionChange.Disconnect);
			
			if (!targetAdd && !targetRemove) return;

			int session = sessionRecord.GetPropertyData<int>("iSessionID");
			string serverName = sessionRecord.GetPropertyData<string>("sServerName");
			// Key combines server name and session id, e.g. server "host" with session 3 gives
			// "host, 3"; adding the same key twice keeps one entry in the HashSet.
			string clientMetricsSession = $"{serverName}, {session}";
			if (targetAdd)
			{
				ClientMetricsSessions.Add(clientMetricsSession);
			}
			else
			{
				if (ClientMetricsSessions.Contains(clientMetricsSession))
				{
					ClientMetricsSessions.Remove(clientMetricsSession);
				}
			}
		}

		/// <summary>
		/// The manager records the session first so that the CurrentStatus read in
		/// AggregateAndUpdateSessionsDetails already includes it.
		/// </summary>
		public void OnSessionConnect(AssociationRecord associationRecord)
		{
			_licenseCacheObject.AddSession(associationRecord);
			AggregateAndUpdateSessionsDetails();
			CheckForClientMetricsSessions(associationRecord, SessionChange.Connect);
		}

		/// <summary>
		/// Assigns the manager's current totals to the two session counters instead of incrementing
		/// them, so these counters follow whatever the manager reports.
		/// </summary>
		private void AggregateAndUpdateSessionsDetails()
		{
			var restrictions = this.m_restrictionsManager.CurrentStatus;
			Performance.ConnectedUserSessions.Value = restrictions.ConnectedUserSessionsCount;
			Performance.TerminalServerSessions.Value = restrictions.TerminalServerSessions;
		}

		/// <summary>
		/// Same order as OnSessionConnect: the manager drops the session before its totals are
		/// copied to the counters.
		/// </summary>
		public void OnSessionDisconnect(AssociationRecord associationRecord)
		{
			_licenseCacheObject.RemoveSession(associationRecord);
			AggregateAndUpdateSessionsDetails();
			CheckForClientMetricsSessions(associationRecord, SessionChange.Disconnect);
		}

		/// <summary>
		/// A user name or connect-state change asks the manager to update the session and refreshes
		/// the counters; a ClientMetricsSession change adds or removes the session key by its new
		/// flag value. Both can happen in one call.
		/// </summary>
		public void OnSessionConnectionChanged(RecordPropertyUpdateContext context)
		{
			if (context.HasUpdateOn("sUserName") ||
			    context.HasUpdateOn("eConnectState"))
			{
				_licenseCacheObject.UpdateSession(context.Record as AssociationRecord);
				AggregateAndUpdateSessionsDetails();
			}

			if (context.HasUpdateOn("ClientMetricsSession"))
			{
				var sessionRecord = context.Record as AssociationRecord;
				if (sessionRecord != null) CheckForClientMetricsSessions(sessionRecord, SessionChange.ClientMetricsChanged);
			}
		}

		/// <summary>
		/// Tells CheckForClientMetricsSessions which event triggered the check.
		/// </summary>
		private enum SessionChange
		{
			Connect,
			Disconnect,
			ClientMetricsChanged
		}

		/// <summary>
		/// Replaced by a new empty set in ResetValues.
		/// </summary>
		public HashSet<string> ClientMetricsSessions { get; set; }

		public int TotalHosts { get; private set; }
        public int TotalVMs { get; private set; }
        public int XenServerHosts { get; private set; }
        public int NutanixHosts { get; private set; }
        public int VsanDatastores { get; private set; }
        public int VSphereHosts { get; private set; }
        public int HyperVServerHosts { get; private set; }
        public int LinuxMachines { get; private set; }
        public int XDSessions { get; private set; }
        public int CloudInstances { get; set; }
        public int NetScalers { get; set; }
        public int UnManagedVMs { get; set; }
        public int CloudCoeff { get; set; }
        public int NetScalerRestrictions { get; set; }
        public int LinuxRestrictions { get; set; }
        public int ServerCoeff { get; set; }
        public int WorkStationCoeff { get; set; }
        public int UnmanagedCoeff { get; set; }
        public int HorizonEnv { get; set; }
        public int HorizonPods { get; set; }
        public int HorizonPools { get; set; }
        public int HorizonFarms { get; set; }
        public int HorizonAppPools { get; set; }
        public int HorizonSessions { get; private set; }
        public int HorizonMachines { get; set; }

		public int AzureSubscriptions { get; set; }
		public int AzureMachines { get; set; }
		public int AzureResourceGroups { get; set; }
		public int AvdWorkSpaces { get; set; }

		/// <summary>
		/// AVD session host ids; AvdMachines is its count, so it is derived from this set rather
		/// than from a stored counter.
		/// </summary>
		private readonly ConcurrentSet<string> m_avdMachineIds = new ConcurrentSet<string>();
		public int AvdMachines => m_avdMachineIds.Count;
		public int AvdApplicationGroups { get; set; }
		public int AvdHostPools { get; set; }

		private object _hostsUpdateLock = new object();
        /// <summary>
        /// TotalHosts always grows by one; a hypervisor-specific count also grows for the four
        /// listed hypervisor types, and a host with no hypervisor is counted only in TotalHosts.
        /// </summary>
        internal void AddHost(paHostRecord record)
        {
            lock (_hostsUpdateLock)
            {
                TotalHosts++;
                Performance.TotalHosts.IncrementBy(1);
                if (record.Hypervisor != null)
                {
                    switch (record.Hypervisor.HypervisorConfiguration.eHypervisorType)
                    {
                        case ExtensionTypes.VMware:
                            VSphereHosts++;
                            break;
                        case ExtensionTypes.XenServer:
                            XenServerHosts++;
                            break;
                        case ExtensionTypes.HyperV:
                            HyperVServerHosts++;
                            break;
                        case ExtensionTypes.Nutanix:
                            NutanixHosts++;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Symmetric to AddHost, with every count clamped at zero.
        /// </summary>
        internal void RemoveHost(paHostRecord record)
        {
            lock (_hostsUpdateLock)
            {
                TotalHosts = Math.Max(0, TotalHosts - 1);
                Performance.TotalHosts.IncrementBy(-1);
                if (record.Hypervisor != null)
                {
                    switch (record.Hypervisor.HypervisorConfiguration.eHypervisorType)
                    {
                        case ExtensionTypes.VMware:
                            VSphereHosts = Math.Max(0, VSphereHosts - 1);
                            break;
                        case ExtensionTypes.XenServer:
                            XenServerHosts = Math.Max(0, XenServerHosts - 1);
                            break;
                        case ExtensionTypes.HyperV:
                            HyperVServerHosts = Math.Max(0, HyperVServerHosts - 1);
                            break;
                        case ExtensionTypes.Nutanix:
                            NutanixHosts = Math.Max(0, NutanixHosts - 1);
                            break;
                    }
                }
            }
        }

		/// <summary>
		/// Only the first add of a record counts, so TotalVMs equals the number of distinct records
		/// in _vmsCounter plus any amount added by SetPropertiesValues.
		/// </summary>
		internal void AddVirtualMachine(paVirtualMachineRecord record)
		{
			lock (_addOrUpdateVmLock)
			{
				bool existedRecord;
				if (_vmsCounter.TryGetValue(record, out existedRecord)) return;
				TotalVMs++;
				Performance.TotalVMs.IncrementBy(1);
				_vmsCounter[record] = true;
			}
        }

		/// <summary>
		/// A record that was never added is ignored, so a stray remove cannot lower TotalVMs.
		/// </summary>
		internal void RemoveVirtualMachine(paVirtualMachineRecord record)
		{
			lock (_addOrUpdateVmLock)
			{
				bool existedRecord;
				if (!_vmsCounter.TryGetValue(record, out existedRecord)) return;
				TotalVMs = Math.Max(0, TotalVMs - 1);
				Performance.TotalVMs.IncrementBy(-1);
				var removed = _vmsCounter.Remove(record);
			}
		}

		private object _datastoresUpdateLock = new object();

        /// <summary>
        /// Only datastores recognised as vSAN are counted; other datastores are ignored here.
        /// </summary>
        internal void AddDatastore(paDatastoreRecord record)
        {
            lock (_datastoresUpdateLock)
            {
                if (IsVsanDatastore(record))
                {
                    VsanDatastores++;
                }
            }
        }

        /// <summary>
        /// Counts down only vSAN datastores, clamped at zero.
        /// </summary>
        internal void RemoveDatastore(paDatastoreRecord record)
        {
            lock (_datastoresUpdateLock)
            {
                if (IsVsanDatastore(record))
                {
                    VsanDatastores = Math.Max(0, VsanDatastores - 1);
                }
            }
        }

        /// <summary>
        /// Compares the DatastoreType property, lower-cased, to "vsan", so "VSAN" or "vSAN" match;
        /// no properties, a missing or null property, or a null value all give false.
        /// </summary>
        private bool IsVsanDatastore(paDatastoreRecord record)
        {
            if (record.Properties != null)
            {
                RecordProperty property;
                if (record.Properties.TryGetValue(DatastoreType, out property) && property != null)
                {
                    if (property.Value != null)
                        return property.Value.ToString().ToLower() == Vsan;
                }
            }
            return false;
        }

		/// <summary>
		/// Reference-counts per host id so that only the first connect of an id counts as a
		/// NetScaler. Example: two connects for host "h1" leave the map at h1 = 2 and raise
		/// NetScalers once; a null id counts on every call.
		/// </summary>
		public void OnNetScalerConnected(string hostId)
		{
			if (hostId != null)
			{
				if (ConnectedNetScalersHostIds.ContainsKey(hostId))
				{
					ConnectedNetScalersHostIds[hostId]++;
					return;
				}

				ConnectedNetScalersHostIds.Add(hostId, 1);
			}

			NetScalers++;
			Performance.NetScalers.IncrementBy(1);
			m_restrictionsManager.AddNetScalerToTotalGrade();
			m_restrictionsManager.AddNetScaler();
		}

        /// <summary>
        /// Lowers the id's reference count and returns while it stays above zero; at zero the id is
        /// removed and one NetScaler is taken off. Continuing the example, the first disconnect of
        /// "h1" leaves 1, the second removes it. A null or unknown id counts down NetScalers
        /// directly.
        /// </summary>
        public void OnNetScalerDisconnected(string hostId)
		{
			if (hostId != null)
			{
				if (ConnectedNetScalersHostIds.ContainsKey(hostId))
				{
					ConnectedNetScalersHostIds[hostId] = Math.Max(0, ConnectedNetScalersHostIds[hostId] - 1);

					if (ConnectedNetScalersHostIds[hostId] == 0)
					{
						var removed = ConnectedNetScalersHostIds.Remove(hostId);
					}
					else
					{
						return;
					}
				}
			}

			NetScalers = Math.Max(0, NetScalers - 1);
			Performance.NetScalers.IncrementBy(-1);
			m_restrictionsManager.RemoveNetScalerGradeFromTotalGrade(); 
			m_restrictionsManager.RemoveNetScaler();
		}

		/// <summary>
		/// Guards the Linux count; Linux machines are not tracked individually, so each call moves
		/// the count, the counter and the manager by one.
		/// </summary>
		private object _linuxUpdateLock = new object();

		internal void RemoveLinuxMachine()
        {
            lock (_linuxUpdateLock)
            {
                LinuxMachines = Math.Max(0, LinuxMachines - 1);
                Performance.LinuxComputers.IncrementBy(-1);
				m_restrictionsManager.RemoveLinuxGradeFromTotalGrade();
				m_restrictionsManager.RemoveLinux();
            }
        }

        internal void AddLinuxMachine()
        {
            lock (_linuxUpdateLock)
            {
                LinuxMachines++;
                Performance.LinuxComputers.IncrementBy(1);
				m_restrictionsManager.AddLinuxToTotalGrade();
				m_restrictionsManager.AddLinux();
			}
        }

        /// <summary>
        /// Workstation, ServerOS and GeneralPurposeServer each have their own counter; Unknown and
        /// any other purpose return before the total is touched, so TotalConnectedMachines moves
        /// only together with one of those three.
        /// </summary>
        private void UpdateCounterOnConnectedMachine(e_ServerPurpose purpose, int value)
		{
            switch (purpose)
            {
                case e_ServerPurpose.Workstation:
                    Performance.ConnectedWorkstation.IncrementBy(value);
                    break;
                case e_ServerPurpose.ServerOS:
                    Performance.ConnectedTerminalServer.IncrementBy(value);
                    break;
                case e_ServerPurpose.GeneralPurposeServer:
                    Performance.ConnectedGeneralPurposeServer.IncrementBy(value);
                    break;
				case e_ServerPurpose.Unknown:
				default:
                    // do nothing;
                    return;
			}
            // update sum too.
            Performance.TotalConnectedMachines.IncrementBy(value);
        }

		/// <summary>
		/// Adds the stored values onto the current counters rather than assigning them, so loading
		/// onto non-zero counts sums the two; a missing or null value converts to 0. Performance
		/// counters are not adjusted here.
		/// </summary>
		public void SetPropertiesValues(ZalriVioRecordData licenseCacheRecordData)
        {
            TotalVMs += Convert.ToInt32(licenseCacheRecordData.Properties["TotalVMs"]?.Value);
            TotalHosts += Convert.ToInt32(licenseCacheRecordData.Properties["TotalHosts"]?.Value);
            XenServerHosts += Convert.ToInt32(licenseCacheRecordData.Properties["XenServerHosts"]?.Value);
            NutanixHosts += Convert.ToInt32(licenseCacheRecordData.Properties["NutanixHosts"]?.Value);
            VSphereHosts += Convert.ToInt32(licenseCacheRecordData.Properties["VSphereHosts"]?.Value);
            HyperVServerHosts += Convert.ToInt32(licenseCacheRecordData.Properties["HyperVServerHosts"]?.Value);
            XDSessions += Convert.ToInt32(licenseCacheRecordData.Properties["XDSessions"]?.Value);
            CloudInstances += Convert.ToInt32(licenseCacheRecordData.Properties["CloudInstances"]?.Value);
            NetScalers += Convert.ToInt32(licenseCacheRecordData.Properties["NetScalers"]?.Value);
            UnManagedVMs += Convert.ToInt32(licenseCacheRecordData.Properties["UnmanagedVMs"]?.Value);
            HorizonEnv += Convert.ToInt32(licenseCacheRecordData.Properties["HorizononEnv"]?.Value);
            HorizonPods += Convert.ToInt32(licenseCacheRecordData.Properties["HorizononPods"]?.Value);
            HorizonPools += Convert.ToInt32(licenseCacheRecordData.Properties["HorizononPools"]?.Value);
            HorizonFarms += Convert.ToInt32(licenseCacheRecordData.Properties["HorizonFarms"]?.Value);
            HorizonAppPools += Convert.ToInt32(licenseCacheRecordData.Properties["HorizonAppPools"]?.Value);
            HorizonSessions += Convert.ToInt32(licenseCacheRecordData.Properties["HorizonSessions"]?.Value);
            HorizonMachines += Convert.ToInt32(licenseCacheRecordData.Properties["HorizonMachines"]?.Value);

			AzureSubscriptions += Convert.ToInt32(licenseCacheRecordData.Properties["AzureSubscriptions"]?.Value);
			AzureMachines += Convert.ToInt32(licenseCacheRecordData.Properties["AzureMachines"]?.Value);
			AzureResourceGroups += Convert.ToInt32(licenseCacheRecordData.Properties["AzureResourceGroups"]?.Value);
		}

		/// <summary>
		/// Zeroes the counters that SetPropertiesValues fills and starts a new
		/// ClientMetricsSessions set; the machine maps, VM set, NetScaler reference counts, AVD
		/// ids, Linux, vSAN and AVD counts, and the performance counters are left as they are.
		/// </summary>
		public void ResetValues()
        {
            TotalVMs = 0;
            TotalHosts = 0;
            XenServerHosts = 0;
            NutanixHosts = 0;
            VSphereHosts = 0;
            HyperVServerHosts = 0;
            XDSessions = 0;
            CloudInstances = 0;
            NetScalers = 0;
            UnManagedVMs = 0;
            HorizonEnv = 0;
            HorizonPods = 0;
            HorizonPools = 0;
            HorizonFarms = 0;
            HorizonAppPools = 0;
            HorizonSessions = 0;
            HorizonMachines = 0;

			AzureSubscriptions = 0;
			AzureMachines = 0;
			AzureResourceGroups = 0;

			ClientMetricsSessions = new HashSet<string>();
		}
    }
}
