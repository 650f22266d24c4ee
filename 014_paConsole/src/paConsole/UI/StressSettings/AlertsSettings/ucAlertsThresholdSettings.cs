/*
 * Edits four alert thresholds (Low, Medium, High, Critical) for the folder picked in the stress
 * settings, each shown as a slider paired with a numeric box. Init subscribes to the stress
 * manager and stress-state events. Each UIStressStateUpdate loads that folder's cached settings
 * into _settings, clamps the control maxima and pushes the values into the controls. User edits
 * keep each slider and box in step, move the neighbouring level's control when it would cross,
 * write into _settings and mark the control dirty. A save request writes _settings into the
 * update's stress descriptor, or writes null when Inherit is ticked. Two flags, _bSynchAll and
 * _bIgnoreEvents, make the value-changed handlers return while code itself sets controls.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Controllers;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.General;

namespace paConsole.UI.StressSettings.AlertsSettings
{
	#region public class ucAlertsThresholdSettings : UserControl
	public partial class ucAlertsThresholdSettings : UserControl
	{
		#region Constructors
		public ucAlertsThresholdSettings()
		{
			InitializeComponent();
		}
		#endregion

		#region Private members

		/// <summary>
		/// Used only to log failures while unsubscribing in InternalRelease.
		/// </summary>
		private readonly static log4net.ILog mtraceLog = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Working settings that the handlers edit and SaveStressSettings writes out; replaced on
		/// every folder load or Inherit tick.
		/// </summary>
		private FolderAlertSettings _settings;

		private StressSettingsManager _stressManager;

		/// <summary>
		/// Set on each UIStressStateUpdate; cbxInherit_CheckedChanged reads its Inherited flag and
		/// DefinedOnFolder, and FillInheritedFolder returns early while it is null.
		/// </summary>
		private FolderAlertSettingsCached _currentCache;

		private paTreeContainerEntityRecord _currentRecord;

		/// <summary>
		/// Set by a value-changed handler while it writes to other controls, so their handlers
		/// return at once instead of re-entering.
		/// </summary>
		private bool _bIgnoreEvents;
		private bool _bIsDirty;

		/// <summary>
		/// Caption for cbxInherit: either the default-configurations text or the path of the folder
		/// that defines the settings.
		/// </summary>
		private string _sInheritedInfo;

		/// <summary>
		/// Set while code loads values into controls; blocks the value-changed and checkbox
		/// handlers and makes the bIsDirty setter ignore writes.
		/// </summary>
		private bool _bSynchAll;

		private const string defaultconfigurations = "Default Configurations";

		private UIStressState _stressState;

		#endregion

		#region Public properties

		public FolderAlertSettings CurretnSettings
		{
			get { return _settings; }
		}

		/// <summary>
		/// Setter acts only on a real change and not during _bSynchAll; only a false-to-true change
		/// calls OnCountersDirty, so a run of edits notifies the manager once until the flag is
		/// reset.
		/// </summary>
		public bool bIsDirty
		{
			get
			{
				return _bIsDirty;
			}
			set
			{
				if (_bSynchAll == false && value != _bIsDirty)
				{
					_bIsDirty = value;
					if (value)
					{
						_stressManager.OnCountersDirty();
					}
				}
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Must run before the control is used, since bIsDirty, SetMaxStress and the handlers read
		/// _stressManager and _stressState. InternalRelease removes these subscriptions on Dispose.
		/// </summary>
		public void Init(UIStressState stressState)
		{
			_stressState = stressState;
			_stressManager = stressState.StressManager;

			_stressManager.BeforeFolderOrViewChanged += _stressManager_BeforeFolderOrViewChanged;
			_stressManager.SaveSettingsRequest += _stressManager_SaveSettingsRequest;
			_stressManager.OnResetDirty += _settings_OnResetDirty;
			_stressManager.NodeInheritanceChanging += _stressManager_NodeInheritanceChanging;
			_stressManager.EnabledChanged += _stressManager_EnabledChanged;

			if (_stressState != null)
			{
				_stressState.UIStressStateUpdate += _stressControl_UIStressStateUpdate;
				_stressState.StressMaxStateChanged += _stressState_StressMaxStateChanged;
			}
		}
		/// <summary>
		/// Sets the checkbox, caption and enable state for a folder and loads its settings into
		/// _settings, but leaves the slider values alone; callers follow with SetMaxStress and
		/// CheckCurretValues. Returns without change when either argument is null.
		/// </summary>
		public void FillNewFolder(FolderAlertSettingsCached alertSettingsCache, paTreeContainerEntityRecord currentRecord)
		{
			try
			{
				if (alertSettingsCache == null || currentRecord == null)
				{
					return;
				}
				// Keeps cbxInherit_CheckedChanged from reacting to the Checked assignment below;
				// finally clears it even if loading throws.
				_bSynchAll = true;

				FolderAlertSettings settings = alertSettingsCache.AlertSettings;

				//Set information for alert settings and  inherited state
				cbxInherit.Checked = alertSettingsCache.Inherited;
				// Non-inherited folders keep this default text as their caption.
				_sInheritedInfo = defaultconfigurations;
				if (alertSettingsCache.Inherited)
				{
					// Get inherited message for 
					if (alertSettingsCache.DefinedOnFolder != null)
					{
						_sInheritedInfo = (string.Format("Defined on folder {0}.", alertSettingsCache.DefinedOnFolder.RetrieveFullPath()));
					}

					// The default-configuration flag wins over the folder path: inherited with
					// DefinedOnFolder set and DefaultConfiguration true still shows "Default
					// Configurations".
					if(alertSettingsCache.DefaultConfiguration)
					{
						_sInheritedInfo = defaultconfigurations;
					}					
					
					UpdateInheritedText();
					// DisableSliders takes an enable flag, so false here locks the controls of an
					// inherited folder.
					DisableSliders(false);
				}
				else
				{
					UpdateInheritedText();
					DisableSliders(true);
				}
				// A folder with no settings of its own starts from FolderAlertSettings.Default.
				if (settings == null)
				{
					settings = FolderAlertSettings.Default;
				}
				_settings = ConfigManager.CloneElement<FolderAlertSettings>(settings);
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error,"Error during build stress settings control.\r\n" +sxDebug.GetRecursiveException(ex));
			}
			finally
			{
				_bSynchAll = false;
			}
		}

		/// <summary>
		/// Loads the settings a folder would inherit into _settings and sets the caption, without
		/// touching the checkbox or enable state. Needs _currentCache and _currentRecord from an
		/// earlier UIStressStateUpdate and returns early otherwise. A null inheritedRecord or a
		/// true isDefault gives the default caption.
		/// </summary>
		public void FillInheritedFolder(FolderAlertSettings inhetitedSettings,paTreeContainerEntityRecord inheritedRecord, bool isDefault)
		{
			try
			{
				if (_currentCache == null || _currentRecord == null || inhetitedSettings == null)
				{
					return;
				}
				_bSynchAll = true;
				
				FolderAlertSettings settings = inhetitedSettings;
				_sInheritedInfo = defaultconfigurations;
				if (inheritedRecord != null)
				{
					_sInheritedInfo = (string.Format("Defined on folder {0}.", inheritedRecord.RetrieveFullPath()));
				}

				if(isDefault)
				{
					_sInheritedInfo = defaultconfigurations;
				}
				_settings = ConfigManager.CloneElement<FolderAlertSettings>(settings);
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Error during build stress settings control.\r\n" + sxDebug.GetRecursiveException(ex));
			}
			finally
			{
				_bSynchAll = false;
			}
		}

		/// <summary>
		/// Runs under _bSynchAll, so the critical slider change below does not reach its handler,
		/// the numeric box or _settings.
		/// </summary>
		public void SetMaxStress(int maxValue)
		{
			_bSynchAll = true;
			int max = maxValue;
			// Lowers the critical slider before the maxima shrink. Example: max 50 with Critical
			// at 80 sets the slider to 50, then all eight maxima become 50.
			if(sldCriticalAlert.Value > maxValue)
			{
				sldCriticalAlert.Value = maxValue;
			}

			sldLowAlert.Maximum = sldMediumAlert.Maximum = sldHighAlert.Maximum = sldCriticalAlert.Maximum = max;
			nudCriticalAlert.Maximum = nudHighAlert.Maximum = nudMediumAlert.Maximum = nudLowAlert.Maximum = max;
			_bSynchAll = false;
		}

		#endregion

		#region Private methods
		/// <summary>
		/// bEnable goes straight into Enabled of all eight value controls, so false disables them.
		/// </summary>
		private void DisableSliders(bool bEnable)
		{
			sldCriticalAlert.Enabled = sldHighAlert.Enabled = sldMediumAlert.Enabled = sldLowAlert.Enabled = nudCriticalAlert.Enabled =
			nudHighAlert.Enabled = nudMediumAlert.Enabled = nudLowAlert.Enabled = bEnable;
		}
		/// <summary>
		/// Ignored during _bSynchAll. Ticking loads settings to inherit and locks the controls,
		/// while unticking only unlocks them, so the values last shown become the folder's own
		/// starting values. Either way the control is marked dirty.
		/// </summary>
		private void cbxInherit_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if(_bSynchAll)
				{
					return;
				}

				if (cbxInherit.Checked)
				{
					
					// The folder has its own settings, so the inherited values must be looked up
					// rather than taken from the cache.
					if (_currentCache.Inherited == false)
					{
						FolderAlertSettings settings;
						paTreeContainerEntityRecord inheritedRecord;
						bool isDefault;
						// The lookup starts at the parent of DefinedOnFolder so the folder's own
						// settings are skipped.
						AlertsFactory.Current.AlertsCache.RetrievInheritedData((paTreeContainerEntityRecord)_currentCache.DefinedOnFolder.Parent, out settings, out inheritedRecord, out isDefault);
						FillInheritedFolder(settings,inheritedRecord, isDefault);
						UpdateInheritedText();
						DisableSliders(false);
					}
					else
					{
						FillNewFolder(_currentCache, _currentRecord);
					}

					// The Fill methods do not update the controls, so the new _settings are
					// clamped and pushed here.
					SetMaxStress(_stressState.MaxRecordSeverityWeight);
					CheckCurretValues();
				}
				else
				{
					DisableSliders(true);
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during change inherit state.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Sets _bIgnoreEvents so the writes to the numeric box and the Medium slider do not
		/// re-enter handlers; finally clears it even after an error. Low above Medium drags the
		/// Medium slider up, e.g. Low 40 over Medium 30 sets the Medium slider to 40.
		/// </summary>
		private void sldLowAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				nudLowAlert.Value = sldLowAlert.Value;
				if (sldLowAlert.Value > sldMediumAlert.Value)
				{
					sldMediumAlert.Value = sldLowAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Low.LoadValue = sldLowAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Low' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Keeps Medium between its neighbours by pushing the High slider up or the Low slider
		/// down.
		/// </summary>
		private void sldMediumAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				nudMediumAlert.Value = sldMediumAlert.Value;
				if (sldMediumAlert.Value > sldHighAlert.Value)
				{
					sldHighAlert.Value = sldMediumAlert.Value;
				}
				if (sldMediumAlert.Value < sldLowAlert.Value)
				{
					sldLowAlert.Value = sldMediumAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Medium.LoadValue = sldMediumAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Medium' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Pushes the Critical slider up or the Medium slider down so High stays between them.
		/// </summary>
		private void sldHighAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				nudHighAlert.Value = sldHighAlert.Value;
				if (sldHighAlert.Value > sldCriticalAlert.Value)
				{
					sldCriticalAlert.Value = sldHighAlert.Value;
				}
				if (sldHighAlert.Value < sldMediumAlert.Value)
				{
					sldMediumAlert.Value = sldHighAlert.Value;
				}
				if (_settings != null)
				{
					_settings.High.LoadValue = sldHighAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'High' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Critical has no level above it, so it only pushes the High slider down.
		/// </summary>
		private void sldCriticalAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				nudCriticalAlert.Value = sldCriticalAlert.Value;
				if (sldCriticalAlert.Value < sldHighAlert.Value)
				{
					sldHighAlert.Value = sldCriticalAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Critical.LoadValue = sldCriticalAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Critical' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Mirror of the slider handler; (int) drops any fractional part of the decimal box value.
		/// </summary>
		private void nudLowAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				sldLowAlert.Value = (int)nudLowAlert.Value;
				if (nudLowAlert.Value > nudMediumAlert.Value)
				{
					nudMediumAlert.Value = nudLowAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Low.LoadValue = (int)nudLowAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Low' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Pushes the High box up or the Low box down so Medium stays between them.
		/// </summary>
		private void nudMediumAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				sldMediumAlert.Value = (int)nudMediumAlert.Value;
				if (nudMediumAlert.Value > nudHighAlert.Value)
				{
					nudHighAlert.Value = nudMediumAlert.Value;
				}
				if (nudMediumAlert.Value < nudLowAlert.Value)
				{
					nudLowAlert.Value = nudMediumAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Medium.LoadValue = (int)nudMediumAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Medium' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Pushes the Critical box up or the Medium box down so High stays between them.
		/// </summary>
		private void nudHighAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}
				_bIgnoreEvents = true;
				sldHighAlert.Value = (int)nudHighAlert.Value;
				if (nudHighAlert.Value > nudCriticalAlert.Value)
				{
					nudCriticalAlert.Value = nudHighAlert.Value;
				}
				if (nudHighAlert.Value < nudMediumAlert.Value)
				{
					nudMediumAlert.Value = nudHighAlert.Value;
				}
				if (_settings != null)
				{
					_settings.High.LoadValue = (int)nudHighAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'High' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Only pushes the High box down, since Critical is the top level.
		/// </summary>
		private void nudCriticalAlert_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_bIgnoreEvents || _bSynchAll)
				{
					return;
				}

				_bIgnoreEvents = true;
				sldCriticalAlert.Value = (int)nudCriticalAlert.Value;
				if (nudCriticalAlert.Value < nudHighAlert.Value)
				{
					nudHighAlert.Value = nudCriticalAlert.Value;
				}
				if (_settings != null)
				{
					_settings.Critical.LoadValue = (int)nudCriticalAlert.Value;
				}
				bIsDirty = true;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during set 'Critical' alert level.\r\n" + sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
			}
		}

		/// <summary>
		/// Only ever sets IsDirty, so a flag raised by another subscriber is never cleared here.
		/// </summary>
		private void _stressManager_BeforeFolderOrViewChanged(object sender, BeforeFolderChangedEventArgs e)
		{
			if (bIsDirty)
			{
				e.IsDirty = true;
			}
		}

		private void _stressManager_SaveSettingsRequest(object sender, SaveStressSettingsEventArgs e)
		{
			SaveStressSettings(e.Update);
		}

		private void _stressState_StressMaxStateChanged(object sender, EventArgs e)
		{
			SetMaxStress(_stressState.MaxRecordSeverityWeight);
		}

		/// <summary>
		/// Record and cache are stored before filling because the checkbox handler and
		/// FillInheritedFolder read them. Filling, clamping and pushing values then run in that
		/// order. Editing is allowed per the security policy, and an EvaluationFailedException
		/// disables the control.
		/// </summary>
		private void _stressControl_UIStressStateUpdate(object sender, UIStressStateUpdateEventArgs e)
		{
			try
			{
				FolderAlertSettingsCached alertSettingsCache = AlertsFactory.Current.AlertsCache.GetFolderCache(e.Record);
				_currentRecord = e.Record;
				_currentCache = alertSettingsCache;
				FillNewFolder(alertSettingsCache,e.Record);
				SetMaxStress(_stressState.MaxRecordSeverityWeight);
				CheckCurretValues();
				try
				{
					Enabled = SecurityPolicyFactory.Instance.IsAllowChangeStressSettings(_currentRecord);
				}
				catch (EvaluationFailedException)
				{
					Enabled = false;
				}
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during fill folders alerts setting.\r\n" +
					sxEventLog.GetExceptionDescription(ex, true));
			}
		}

		/// <summary>
		/// Either branch gives the checkbox the text held in _sInheritedInfo.
		/// </summary>
		private void UpdateInheritedText()
		{			
			if (_sInheritedInfo == defaultconfigurations)
			{
				cbxInherit.Text = defaultconfigurations;
			}
			else
			{
				cbxInherit.Text = _sInheritedInfo;
			}
		}

		/// <summary>
		/// Sets both flags so no handler fires and the dirty flag stays as it is. Only the controls
		/// are clamped: Critical 120 with a maximum of 100 shows 100 while _settings.Critical stays
		/// 120.
		/// </summary>
		private void CheckCurretValues()
		{
			
			try
			{
				_bIgnoreEvents = true;
				_bSynchAll = true;
				if (_settings.Critical.LoadValue > _stressState.MaxRecordSeverityWeight)
				{
					nudCriticalAlert.Value = sldCriticalAlert.Value = _stressState.MaxRecordSeverityWeight;
				}
				else
				{
					nudCriticalAlert.Value = sldCriticalAlert.Value = _settings.Critical.LoadValue;
				}
				nudHighAlert.Value = sldHighAlert.Value = _settings.High.LoadValue;
				nudMediumAlert.Value = sldMediumAlert.Value = _settings.Medium.LoadValue;
				nudLowAlert.Value = sldLowAlert.Value = _settings.Low.LoadValue;
				_bSynchAll = false;
			}
			catch (Exception ex)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during change settings of sliders.\r\n" +
					sxEventLog.GetExceptionDescription(ex, true));
			}
			finally
			{
				_bIgnoreEvents = false;
				_bSynchAll = false;
			}
		}

		/// <summary>
		/// Save settings
		/// </summary>
		private void SaveStressSettings(StressUpdate update)
		{
			// Moving focus off an active NumericUpDown makes it commit typed text through its
			// ValueChanged handler before _settings is read.
			Control activeControl = ActiveControl as NumericUpDown;
			if (activeControl != null)
			{
				activeControl.Parent?.Focus();
			}

			paTreeContainerEntityRecord rcd = _currentRecord;
			// Ticked Inherit passes null, so the descriptor's AlertSettings is set to null instead
			// of keeping folder-specific values.
			SaveStressSettings(cbxInherit.Checked ? null : _settings, rcd, update);
			bIsDirty = false;	
		}

		/// <summary>
		/// Does nothing without a record. VerifyTreeItem runs before the descriptor is read.
		/// Existing descriptor settings take changes through SynchronizeChanges; otherwise the
		/// argument is assigned directly, which is null when inheriting.
		/// </summary>
		private static void SaveStressSettings(FolderAlertSettings stressSettings,
			paTreeContainerEntityRecord record, StressUpdate update)
		{
			if (record == null)
			{
				return;
			}
			update.VerifyTreeItem(record.TreeItemConfiguration);

			RecordStressDescriptor descriptor = update.StressDescriptor;
			if (descriptor.AlertSettings != null && stressSettings != null)
			{
				descriptor.AlertSettings.SynchronizeChanges(stressSettings);
			}
			else
			{
				descriptor.AlertSettings = stressSettings;
			}
		}

		private void _settings_OnResetDirty(object sender, EventArgs e)
		{
			bIsDirty = false;
		}

		#endregion

		/// <summary>
		/// InternalRelease runs whether or not disposing is true, so the event subscriptions are
		/// removed either way.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			InternalRelease();

			base.Dispose(disposing);
		}

		private void InternalRelease()
		{
			try
			{
				// Null checks cover a control disposed before Init ran.
				if (_stressManager != null)
				{
					_stressManager.BeforeFolderOrViewChanged -= _stressManager_BeforeFolderOrViewChanged;
					_stressManager.SaveSettingsRequest -= _stressManager_SaveSettingsRequest;
					_stressManager.OnResetDirty -= _settings_OnResetDirty;
					_stressManager.NodeInheritanceChanging -= _stressManager_NodeInheritanceChanging;
					_stressManager.EnabledChanged -= _stressManager_EnabledChanged;
				}
				if (_stressState != null)
				{
					_stressState.UIStressStateUpdate -= _stressControl_UIStressStateUpdate;
					_stressState.StressMaxStateChanged -= _stressState_StressMaxStateChanged;
				}
			}
			catch (Exception ex)
			{
				mtraceLog.Error("Error during clear events in alerts threshold settings.", ex);
			}
		}

		private void _stressManager_EnabledChanged(object sender, EventArgs e)
		{
			// When QueueSafeInvoke returns true the handler returns at once; otherwise Enabled is
			// recomputed from the security policy, as in the update handler.
			if(this.QueueSafeInvoke(sender, e))
			{
				return;
			}
			try
			{
				Enabled = SecurityPolicyFactory.Instance.IsAllowChangeStressSettings(_currentRecord);
			}
			catch (EvaluationFailedException)
			{
				Enabled = false;
			}
		}

		private void _stressManager_NodeInheritanceChanging(object sender, NodeInheritanceChangedEventArgs e)
		{
			// The node stays inherited only if both the incoming value and the checkbox say so; an
			// unticked box turns a true value false.
			e.Inherited = e.Inherited && cbxInherit.Checked;
		}
	}
	#endregion
}
