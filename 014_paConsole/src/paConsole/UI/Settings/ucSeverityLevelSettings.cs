/*
 * Loads alert settings from a ConfigurationManager's PrivateConfig into radio-button groups and
 * per-entity-type severity rows, and writes them back on Save. Init must run first. It stores the
 * config manager, ticks the button that matches each stored value, hands each monitored record to
 * the row for its type, and only then attaches the dirty manager. Checked-change and
 * severity-change events wired in the designer set bIsDirty. Save does nothing unless that flag is
 * set; otherwise it copies the radio choices and row stress levels into PrivateConfig, persists
 * it, and clears the flag.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using CalnoRix.ZalriVio;
using CalnoRix.Controls.Transparent;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client;
using CalnoRix.General;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;


namespace paConsole.UI.Settings
{
	public partial class ucSeverityLevelSettings : UserControl
	{

		/// <summary>
		/// Backing field for bIsDirty. Writes go through the property setter so the dirty manager
		/// stays in step with this flag.
		/// </summary>
		bool m_bIsDirty;

		/// <summary>
		/// Checks whether the object was modified by the user and still has unsaved changes.
		/// </summary>
		public bool bIsDirty
		{
			get { return m_bIsDirty; }
			private set
			{
				// The manager is null until the end of Init, so changes raised before then update
				// only the local flag.
				if (m_oDirtyManager != null)
					m_oDirtyManager.SetIsDirty(value);
				m_bIsDirty = value;
			}
		}

		DirtyManager m_oDirtyManager;
		private ConfigurationManager m_ConfigManager;

		public ucSeverityLevelSettings()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initializes the object with setting values.
		/// </summary>
		/// <param name="oDirtyManager"></param>
		public void Init(ConfigurationManager configManager, DirtyManager oDirtyManager)
		{
			try
			{
				m_ConfigManager = configManager;
				// setting the radio buttons
				switch (m_ConfigManager.PrivateConfig.EnableMonitoring)
				{
					case DisplayTrayAlerts.OnlyWhenMinimized:
						cbOnlywhenminimized.Checked = true;
						break;
					case DisplayTrayAlerts.Never:
						cbNever.Checked = true;
						break;
					case DisplayTrayAlerts.Always:
						cbAlways.Checked = true;
						break;
				}

				if (m_ConfigManager.PrivateConfig.LogMonitorEvents)
				{
					cbLog.Checked = true;
				}
				else
				{
					cbDontLog.Checked = true;
				}

				if (m_ConfigManager.PrivateConfig.PlaySoundAlerts)
				{
					cbSound.Checked = true;
				}
				else
				{
					cbNoSound.Checked = true;
				}

				// display the list of all the RecordsToMonitor
				foreach (RecordSeverityNotificationSettings oRecord in m_ConfigManager.PrivateConfig.GetRecordsToMonitor())
				{
					display(oRecord.Clone());
				}

				// Assigned last, so the Checked changes made above reach only the local flag and
				// not the dirty manager.
				m_oDirtyManager = oDirtyManager;
			}

			catch (Exception e)
			{
				Trace.WriteLine("Error during Init in ucSeverityLevelSettings." + sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// Displays the respective notifications.
		/// </summary>
		/// <param name="record"></param>
		void display(RecordSeverityNotificationSettings record)
		{
			try
			{
				// A null record is skipped, which leaves its row at whatever state it already had.
				if (record == null)
					return;

				eEntityType type;
				// RecordCode is converted through ulong to the enum. A code that matches none of
				// the cases below is silently ignored.
				type = (eEntityType)(ulong)record.RecordCode;

				switch (type)
				{
					case eEntityType.Machine:
						ucMachines.Init(record);
						break;
					case eEntityType.Session:
						ucSessions.Init(record);
						break;
					case eEntityType.Process:
						ucProcesses.Init(record);
						break;
					case eEntityType.Account:
						ucAccounts.Init(record);
						break;
					case eEntityType.ProcessGroup:
						ucExecutables.Init(record);
						break;
					case eEntityType.Folder:
						ucFolders.Init(record);
						break;
					case eEntityType.Hosts:
						ucHosts.Init(record);
						break;
					case eEntityType.Datastore:
						ucDatastores.Init(record);
						break;
					case eEntityType.DSHA:
						ucDSHAs.Init(record);
						break;
					case eEntityType.VDisk:
						ucvDisks.Init(record);
						break;
					case eEntityType.LogicalDisk:
						ucLogicalDisks.Init(record);
						break;
				}
			}
			catch (Exception e)
			{
				Trace.WriteLine("Error during Init in ucSeverityLevelSettings." + sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// This method saves all the combined settings.
		/// </summary>
		public void Save()
		{
			try
			{
				// Exceptions are caught below before the flag is cleared, so a failed save leaves
				// bIsDirty true and a later Save tries again.
				if (!bIsDirty)
					return;

				saveConfigurationManager();

				m_ConfigManager.SavePrivateConfiguration();

				bIsDirty = false;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(
					TraceEventType.Error,
					"Unexpected error occurred during save records to monitor." + "\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Saves all the configurations in configurationManager
		/// </summary>
		private void saveConfigurationManager()
		{
			// All steps only modify PrivateConfig in memory; nothing is persisted until Save calls
			// SavePrivateConfiguration afterwards.
			saveByDefault();

			UpdateMonitoringSettings(eEntityType.Account, ucAccounts);

			UpdateMonitoringSettings(eEntityType.ProcessGroup, ucExecutables);

			UpdateMonitoringSettings(eEntityType.Process, ucProcesses);

			UpdateMonitoringSettings(eEntityType.Session, ucSessions);

			UpdateMonitoringSettings(eEntityType.Machine, ucMachines);

			UpdateMonitoringSettings(eEntityType.Folder, ucFolders);

			UpdateMonitoringSettings(eEntityType.Hosts, ucHosts);

			UpdateMonitoringSettings(eEntityType.Datastore, ucDatastores);

			UpdateMonitoringSettings(eEntityType.DSHA, ucDSHAs);

			UpdateMonitoringSettings(eEntityType.VDisk, ucvDisks);

			UpdateMonitoringSettings(eEntityType.LogicalDisk, ucLogicalDisks);
		}

		/// <summary>
		/// Updates the given configuration manager with the corresponding updated monitoring settings.
		/// </summary>
		/// <param name="entity"></param>
		/// <param name="uc"></param>
		private void UpdateMonitoringSettings(eEntityType entity, ucSeveritySettings uc)
		{
			// An existing record is updated in place, and only when the row's level differs from
			// the stored one.
			if (m_ConfigManager.PrivateConfig.TryGetRecordToMonitor(entity, out var recordToMonitor))
			{
				if (uc.NotificationStressLevel != recordToMonitor.NotificationStressLevel)
				{
					recordToMonitor.NotificationStressLevel = uc.NotificationStressLevel;
				}
			}
			else
			{
				// If the type is not yet monitored, the entry with the same RecordCode is taken
				// from RecordSeverityNotificationSettingsCollection.Default. It gets the row's
				// level and is added to RecordToMonitor. If Default has no such entry, the row's
				// level is not saved.
				var fetchedOriginalRecord = RecordSeverityNotificationSettingsCollection.Default
					.FirstOrDefault(kvp => kvp.Value.RecordCode == (long)entity);
				if (fetchedOriginalRecord.Value != null)
				{
					fetchedOriginalRecord.Value.NotificationStressLevel = uc.NotificationStressLevel;
					// since the record code was still not added
					m_ConfigManager.PrivateConfig.RecordToMonitor.Add(fetchedOriginalRecord.Value);
				}
			}
		}

		/// <summary>
		/// Saves all the default settings
		/// </summary>
		private void saveByDefault()
		{
			// The stored value changes only when its own button is no longer checked, and the
			// replacement comes from the other two buttons. For example, with Always stored and
			// Never checked, the result is Never. With Always stored and neither other button
			// checked, the result is OnlyWhenMinimized.
			var enableMonitoring = m_ConfigManager.PrivateConfig.EnableMonitoring;
			switch (enableMonitoring)
			{
				case DisplayTrayAlerts.OnlyWhenMinimized:
					if (!cbOnlywhenminimized.Checked)
					{
						if (cbNever.Checked)
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.Never;
						}
						else
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.Always;
						}
					}
					break;
				case DisplayTrayAlerts.Never:
					if (!cbNever.Checked)
					{
						if (cbOnlywhenminimized.Checked)
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.OnlyWhenMinimized;
						}
						else
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.Always;
						}
					}
					break;
				case DisplayTrayAlerts.Always:
					if (!cbAlways.Checked)
					{
						if (cbNever.Checked)
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.Never;
						}
						else
						{
							m_ConfigManager.PrivateConfig.EnableMonitoring = DisplayTrayAlerts.OnlyWhenMinimized;
						}
					}
					break;
			}

			// Each flag flips only when the button that matches its stored value is unchecked. For
			// example, if LogMonitorEvents is true and cbLog is unchecked, it becomes false.
			if (m_ConfigManager.PrivateConfig.LogMonitorEvents)
			{
				if (!cbLog.Checked)
				{
					m_ConfigManager.PrivateConfig.LogMonitorEvents = false;
				}
			}
			else
			{
				if (!cbDontLog.Checked)
				{
					m_ConfigManager.PrivateConfig.LogMonitorEvents = true;
				}
			}

			if (m_ConfigManager.PrivateConfig.PlaySoundAlerts)
			{
				if (!cbSound.Checked)
				{
					m_ConfigManager.PrivateConfig.PlaySoundAlerts = false;
				}
			}
			else
			{
				if (!cbNoSound.Checked)
				{
					m_ConfigManager.PrivateConfig.PlaySoundAlerts = true;
				}
			}
		}

		/// <summary>
		/// Any severity change in a subscribed row marks the page dirty, which notifies the dirty
		/// manager once Init has attached it.
		/// </summary>
		private void OnSeveritySettingsChanged(object sender, SeveritySettingsChangedEventArgs e)
		{
			bIsDirty = true;
		}

		/// <summary>
		/// Shared handler for the radio buttons wired in the designer. Programmatic changes also
		/// fire it, including those made in Init.
		/// </summary>
		private void CheckedChange(object sender, EventArgs e)
		{
			bIsDirty = true;
		}

	}
}
