/*
 * Abstract base for cache activity observers. It holds the packet manager, activity settings,
 * logger and settings updater that derived observers share, and leaves lifecycle, redundancy and
 * upload operations to subclasses. Chain invalidation and schema loading go straight to the packet
 * manager. Schema-driven updates go through the updater and apply to whatever settings object is
 * current when they are called.
 */
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Configuration;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Schema;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using log4net;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public abstract class ActivityObserverBase : ICacheActivity
	{
		protected readonly ILog _log;

		private IUpdateSettingsAccordingToSchema _SettingsUpdater = new SettingsUpdaterAccordingToSchema();

		/// <summary>
		/// Exposed through HRUploaderManagement. Only derived classes can assign it.
		/// </summary>
		private IHRUploadManagementBase _RedundancyManagmentMonitor;

		private bool _IsCurrentChainFaultedRestart;

		/// <summary>
		/// Volatile so that Started, which reads it without a lock, sees writes made on other
		/// threads.
		/// </summary>
		protected volatile bool _started;

		protected bool _collectingDataMode;

		protected readonly IPacketManager _packetManager;

		protected ICacheActivitySettings _settings;

		public IHRUploadManagementBase HRUploaderManagement
		{
			get
			{
				return _RedundancyManagmentMonitor;
			}
			protected set
			{
				_RedundancyManagmentMonitor = value;
			}
		}

		public bool IsCurrentChainFaultedRestart
		{
			get
			{
				return _IsCurrentChainFaultedRestart;
			}
			set
			{
				_IsCurrentChainFaultedRestart = value;
			}
		}

		public bool Started => _started;

		public IPacketManager PacketManager => _packetManager;

		public IUpdateSettingsAccordingToSchema SettingsUpdater
		{
			get
			{
				return _SettingsUpdater;
			}
			set
			{
				_SettingsUpdater = value;
			}
		}

		public ICacheActivitySettings Settings
		{
			get
			{
				return _settings;
			}
			set
			{
				_settings = value;
			}
		}

		public abstract UploaderStatus UploaderSummary { get; }

		protected ActivityObserverBase(IPacketManager packetManager, ICacheActivitySettings settings, ILog log = null)
		{
			// Falls back to a named log4net logger when none is injected, so _log is never null
			// after construction.
			_log = log ?? LogManager.GetLogger("CalnoRix.ZalriVio.Client.Cache.ActivityObserverBase");
			_packetManager = packetManager;
			_settings = settings;
		}

		public abstract void ResetAbort();

		public abstract void SetAbort();

		public abstract UploaderInfo GetUploaderInfo();

		public abstract void Start();

		public abstract void Stop();

		public abstract void EnterRedundancyMode();

		public abstract void ExitRedundancyMode();

		public abstract void Restart();

		public abstract void StartNextPackage();

		public abstract void StartNewChain();

		/// <summary>
		/// Virtual so a derived observer can add work around the packet manager's invalidation. By
		/// default the faulted flag comes straight from the packet manager.
		/// </summary>
		public virtual void InvalidateChains(out bool currentChainFaulted)
		{
			_packetManager.InvalidateChains(out currentChainFaulted);
		}

		public virtual void OnSchemaLoad()
		{
			_packetManager.OnSchemaLoad();
		}

		public abstract void Detach(ZalriVioSession current);

		/// <summary>
		/// Reads _settings and _SettingsUpdater at call time, so assigning Settings or
		/// SettingsUpdater beforehand changes what this call updates.
		/// </summary>
		public void UpdateSettingsAccordingToSchema(ActivitySchemaAdapterClient schemaAdapterClient, bool isMonitor)
		{
			_SettingsUpdater.UpdateSettingsAccordingToSchema(schemaAdapterClient, _settings, isMonitor);
		}

		public abstract void OnSessionCreated(ZalriVioSession session);
	}
}
