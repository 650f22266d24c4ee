/*
 * A folder-type repository record that stands for one hypervisor connection, with its
 * configuration taken from the tree item. SetStatus tracks state, error and the current
 * information source, and raises StateChanged and ConnectionErrorChanged only when a value
 * actually differs. vSAN status goes to a single settable delegate. The record also indexes VMs by
 * host ID and uses a default key for VMs with no host yet. UpdateVmHostAssignment and AddVmToHost
 * move a VM between those sets, and RemoveHostVms drops a host's whole set.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using ZalriVio.Common;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.Common;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Objects;
using CalnoRix.ZalriVio.Client.Packs;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Reports;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.MasterClient;
using CalnoRix.ZalriVio.Store;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paHypervisorConnection : paHypervisorHostContainter, IExtensionConnectionRecord
	{

		public paHypervisorConnection(FolderRecordCreationParams p) : base(p)
		{
			IsMovable = true;
		}

		protected override eFolderType GetFolderType()
		{
			return eFolderType.HypervisorConnection;
		}

		private DateTime _LastTimeStateChnged;
		public DateTime LastTimeStateChnged
		{
			get { return _LastTimeStateChnged; }
			private set
			{
				_LastTimeStateChnged = value;
			}
		}

		private DateTime _LastUpdateTimestamp;
		public DateTime LastUpdateTimestamp
		{
			get { return _LastUpdateTimestamp; }
			set
			{
				_LastUpdateTimestamp = value;
			}
		}

		/// <summary>
		/// Set only through SetStatus and returned as the data collector id, so it is Guid.Empty
		/// until a source is supplied.
		/// </summary>
		private Guid CurrentInformationSource;

		public override Guid GetDataCollectorId()
		{
			return CurrentInformationSource;
		}

		public event EventHandler ConnectionErrorChanged;
		public event EventHandler StateChanged;

		public delegate void vSanError(object sender, vSanEventArgs e);
		private vSanError _VsanError;

		public vSanError VsanErrorDelegate
		{
			get { return _VsanError; }
			set { _VsanError = value; }
		}

		private ExtensionConnectionState _ConnectionState;

		public ExtensionConnectionState State
		{
			get { return _ConnectionState; }
			private set { _ConnectionState = value; }
		}

		public paRepositoryRecord Connection
		{
			get { return this; }
		}

		private ConnectionType _ConnectionType;

		public ConnectionType ConnectionType
		{
			get { return _ConnectionType; }
			set { _ConnectionType = value; }
		}

		private String _CurrentInfoSourceName;

		public String CurrentInfoSourceName
		{
			get { return _CurrentInfoSourceName; }
			private set { _CurrentInfoSourceName = value; }
		}

		private string _error;

		public string ConnectionError
		{
			get
			{
				return _error;
			}
			set { _error = value; }
		}

		/// <summary>
		/// Copies fields of the configuration into a new settings object, with ConnectionId taken
		/// from oGuid, and builds GPU settings and credentials from the configuration's GpuSettings
		/// and KeyChainId.
		/// </summary>
		public VMConnectionSettings CreateConnectionSpec()
		{
			var ret = new VMConnectionSettings();
			var cuhypervisor = HypervisorConfiguration;
			ret.ConnectionId = oGuid.ToString();
			ret.Name = cuhypervisor.sName;
			ret.ExtensionType = (int)cuhypervisor.eHypervisorType;
			ret.Url = cuhypervisor.Url;
			ret.RegionDisplayName = cuhypervisor.RegionDisplayName;
			ret.User = cuhypervisor.AccountName;
			ret.ExcludedDatastores = cuhypervisor.ExcludedDatastores;
			ret.ExcludedVDisks = cuhypervisor.ExcludedVDisks;
			ret.GpuHostAgentSettings = GpuSettingsHelper.CreateGpuSettings(HypervisorConfiguration.GpuSettings);
			var cred = GpuSettingsHelper.GetGpuCredentials(HypervisorConfiguration.GpuSettings, cuhypervisor.KeyChainId);
			ret.CredentialsCollection = cred.ToArray();
			return ret;
		}

		/// <summary>
		/// When the configuration lists no alternatives, a local connect-via entry is added, so the
		/// result has at least one entry.
		/// </summary>
		public List<IExtensionViaSettings> GetConnectionAlternatives()
		{
			var alts = HypervisorConfiguration.GetConnectionAlternatives();
			if (alts.Count == 0)
			{
				alts.Add(HypervisorConnectViaSettings.CreateLocal());

			}

			return alts.Cast<IExtensionViaSettings>().ToList();
		}

		/// <summary>
		/// Null source id or name leaves the stored value unchanged, but error is compared as
		/// passed, so a call without an error clears an existing one. Example: State Idle with no
		/// error, then SetStatus(Idle, "timeout") raises only ConnectionErrorChanged.
		/// </summary>
		public void SetStatus(ExtensionConnectionState state, String error = null, string informationSourceName = null, Guid? informationSource = null)
		{
			if (informationSource != null)
			{
				CurrentInformationSource = informationSource.Value;
			}

			if (informationSourceName != null)
			{
				CurrentInfoSourceName = informationSourceName;
			}
			if (State != state)
			{
				// Local time, updated only on a real state change.
				LastTimeStateChnged = DateTime.Now;
				State = state;
				if (StateChanged != null)
					StateChanged(this, new EventArgs());
			}
			if (ConnectionError != error)
			{
				ConnectionError = error;
				if (ConnectionErrorChanged != null)
					ConnectionErrorChanged(this, new EventArgs());
			}
		}

		/// <summary>
		/// Packs the values into vSanEventArgs for VsanErrorDelegate; nothing happens if no
		/// delegate is set.
		/// </summary>
		public void SetvSanStatus(List<paRepositoryRecord> vSans, String errorMsg, String clusterName)
		{
			vSanEventArgs args = new vSanEventArgs();
			args.vSans = vSans;
			args.ErrorMessage = errorMsg;
			args.ClusterName = clusterName;
			var delegatesList = VsanErrorDelegate;
			if (delegatesList != null)
			{
				delegatesList(this, args);
			}
		}

		public override eEntityType EntityType
		{
			get { return eEntityType.Hypervisor; }
		}

		/// <summary>
		/// Null when the tree item is another type, and every member that reads this property
		/// depends on that cast.
		/// </summary>
		public cuHypervisorConnectionItem HypervisorConfiguration
		{
			get
			{
				return treeItem as cuHypervisorConnectionItem;
			}
		}

		private int bConnectAttemptsCounter;

		public bool HadConnectAttempts
		{
			get
			{
				// True after the first IncrementConnectionAttempts, because the counter is never
				// reset or decremented.
				return bConnectAttemptsCounter != 0;
			}
		}

		/// <summary>
		/// Increments the connection attempts counter
		/// </summary>
		public void IncrementConnectionAttempts()
		{
			bConnectAttemptsCounter++;

		}

		/// <summary>
		/// Key of the bucket for VMs with no host; GetHostVMs(null) reads this bucket.
		/// </summary>
		private string _DefaultHostKey = "ØØ";

		ConcurrentDictionary<string, ConcurrentSet<paVirtualMachineRecord>> _HostsVMs = new ConcurrentDictionary<string, ConcurrentSet<paVirtualMachineRecord>>();

		/// <summary>
		/// Example: VM moves off host A, so it is taken out of A's set and, if not volatile, put in
		/// the default bucket until AddVmToHost places it; a volatile VM ends up in no set.
		/// </summary>
		internal void UpdateVmHostAssignment(paVirtualMachineRecord vm, paHostRecord oldLocation, bool isVolatile)
		{
			if (oldLocation != null)
			{
				var vms = _HostsVMs.GetValueOrDefault(oldLocation.ID);

				if (vms != null)
				{
					vms.Remove(vm);
				}
			}

			if (!isVolatile)
			{
				_HostsVMs.GetOrAdd(_DefaultHostKey, () => new ConcurrentSet<paVirtualMachineRecord>()).Add(vm);
			}

		}

		/// <summary>
		/// Only the default bucket is cleared before the VM joins the host's set, which is created
		/// on first use.
		/// </summary>
		internal void AddVmToHost(paVirtualMachineRecord vm, paHostRecord host)
		{
			var vms = _HostsVMs.GetValueOrDefault(_DefaultHostKey);

			if (vms != null)
			{
				var removed = vms.Remove(vm);
			}

			_HostsVMs.GetOrAdd(host.ID, () => new ConcurrentSet<paVirtualMachineRecord>()).Add(vm);
		}

		/// <summary>
		/// The host's VMs are discarded with its set, not moved back to the default bucket.
		/// </summary>
		internal void RemoveHostVms(paHostRecord host)
		{
			ConcurrentSet<paVirtualMachineRecord> removed;
			_HostsVMs.TryRemove(host.ID, out removed);
		}

		public cuHypervisorAttributes HypervisorAttributes
		{
			get { return HypervisorConfiguration.HypervisorAttributes; }
			set { HypervisorConfiguration.HypervisorAttributes = value; }
		}

		/// <summary>
		/// Returns null when no set exists for the ID, so callers must check for it.
		/// </summary>
		public IEnumerable<paVirtualMachineRecord> GetHostVMs(string hostID)
		{
			return _HostsVMs.GetValueOrDefault(hostID ?? _DefaultHostKey);
		}

		public void HandleSettingsChangedFromServer(VMConnectionSettings connectionSettings)
		{
		}

		public bool IsIdle
		{
			get
			{
				ExtensionConnectionState curState = this.State;

				switch (curState)
				{
					// Error counts as idle too, so a failed connection reads the same as one never
					// started.
					case ExtensionConnectionState.Idle:
					case ExtensionConnectionState.Error:
						return true;
					default:
						return false;
				}
			}
		}

		public virtual bool IsVolatile => false;

		public virtual bool IsCluster => HypervisorConfiguration.IsClusterConnection;

		public bool IsConnectionSettingsConfigurable
		{
			get
			{
				// Only the APTIO hypervisor type has non-configurable connection settings.
				return (this.HypervisorConfiguration.eHypervisorType != ExtensionTypes.APTIO);
			}
		}

		private static readonly ILog _Logger = LogManager.GetLogger("CalnoRix.ZalriVio.Hypervisors.Connection");

		/// <summary>
		/// Explicit implementation, reached only through the interface, answering with the base
		/// class's EntityName.
		/// </summary>
		string IExtensionConnectionRecord.EntityName
		{
			get
			{
				return base.EntityName;
			}
		}
	}

	/// <summary>
	/// Carries the vSAN records, error message and cluster name handed to SetvSanStatus.
	/// </summary>
	public class vSanEventArgs : EventArgs
	{
		List<paRepositoryRecord> _vSans;

		public List<paRepositoryRecord> vSans
		{
			get { return _vSans; }
			set { _vSans = value; }
		}
		String _ErrorMessage;

		public String ErrorMessage
		{
			get { return _ErrorMessage; }
			set { _ErrorMessage = value; }
		}

		private string _ClusterName;

		public string ClusterName
		{
			get { return _ClusterName; }
			set { _ClusterName = value; }
		}
	}
}
