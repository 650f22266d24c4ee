/*
 * Loads the audit settings held by the IAuditSettingsComponent service into checkboxes, a host
 * box, a port input and a protocol list, tracks edits in a dirty flag that is passed on to a
 * parent DirtyManager, and on Save turns the control values back into an AuditSettingsModel and
 * submits it. Init must run before ClearDirtiness or Save, because it fetches the component that
 * both of them read. Loading the controls fires their change handlers, so each load ends by
 * clearing the dirty flag again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Forms;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using static CalnoRix.Services.ServiceDirector;
using log4net;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.Configuration.Exceptions;

namespace paConsole.UI.Dialogs.GalriRa
{
	public partial class ucAuditLogSettings : UserControl
	{
		#region Fields

		/// <summary>
		/// Null until Init assigns it; until then, dirtiness changes stay local.
		/// </summary>
		private DirtyManager _parentDirtyManager;
		private IAuditSettingsComponent _component;
		/// <summary>
		/// Defaults to true when the service holds no settings object.
		/// </summary>
		private bool _isAuditEnabled;

		#endregion //Fields

		#region Constructors

		public ucAuditLogSettings()
		{
			InitializeComponent();
		}

		#endregion //Constructors

		#region Public Methods

		public bool bIsDirty
		{
			get => _isDirty;
			// Tells the parent first, then stores the value locally.
			private set
			{
				_parentDirtyManager?.SetIsDirty(value);
				_isDirty = value;
			}
		}

		private bool _isDirty;

		public void Init(DirtyManager oDirtyManager)
		{
			_component = GetService<IAuditSettingsComponent>();
			FillGui();

			bIsDirty = false;
			// Assigned after the reset, so on the first Init neither the handler events raised by
			// FillGui nor the reset reach the parent.
			_parentDirtyManager = oDirtyManager;
		}

		public void ClearDirtiness()
		{
			// Reloading raises the change handlers, which report dirty to the parent; the next
			// line then reports clean.
			FillGui();

			bIsDirty = false;
		}

		#endregion //Public Methods

		#region Private Methods

		private void FillGui()
		{
			// The list is rebuilt first so that SelectedValue below can match a protocol key.
			UpdateProtocolList();
			var settings = _component.Object;
			if (settings == null)
			{
				// With no settings, only the enable flag is set; the other controls keep whatever
				// values they already had.
				_isAuditEnabled = true;
			}
			else
			{
				_isAuditEnabled = settings.GrayLogIsAuditEnabled;
				chkMandatoryMode.Checked = settings.GrayLogIsEnforcedMode;
				chkSaveToSysLogServer.Checked = settings.SysLogIsAuditEnabled;
				txtHostname.Text = settings.SysLogHost;
				numPort.Value = settings.SysLogPort;
				cmbProtocol.SelectedValue = settings.SysLogProtocol;
			}

			chkEnableLogging.Checked = _isAuditEnabled;
			EnableDisableMandatoryModeCheckBox();
			disableControlsForCloudImplementation();

			// Writes the field directly, so the parent is not told.
			_isDirty = false;
		}

		private void disableControlsForCloudImplementation()
		{
			// When the director reports on-premises, both auditing checkboxes are cleared and
			// locked, whatever the loaded settings say.
			if (CloudDirector.Director.IsOnPremises)
			{
				chkEnableLogging.Checked = false;
				chkMandatoryMode.Checked = false;
				chkEnableLogging.Enabled = false;
				chkMandatoryMode.Enabled = false;
			}
		}

		private void UpdateProtocolList()
		{
			// Unbinds only when a bound list already exists, so the first call skips the reset.
			if (cmbProtocol.Items.Count > 0 && cmbProtocol.DataSource != null)
			{
				cmbProtocol.DataSource = null;
				cmbProtocol.Items.Clear();
			}


			// One pair per enum value, holding the value and its Description attribute text, or
			// null when it has none.
			var items =
				Enum.GetValues(typeof(AuditSysLogProtocols))
				.Cast<AuditSysLogProtocols>()
				.Select(
					x =>
					new
						KeyValuePair<
							AuditSysLogProtocols
							, string
						>(
							x
							, ((
								System.Attribute.GetCustomAttribute(
									x.GetType().GetField(x.ToString())
							  , typeof(
									System.ComponentModel.DescriptionAttribute)) as System.ComponentModel.DescriptionAttribute
							)?.Description
						)
					)
				).ToList();
			cmbProtocol.DataSource = items;
			cmbProtocol.DisplayMember = "value";
			cmbProtocol.ValueMember = "key";
			// Defaults to the first enum value; FillGui overrides this with the saved protocol.
			cmbProtocol.SelectedIndex = 0;
		}

		public async Task Save(AsyncCallback configCallback)
		{
			// Returns without submitting when nothing has changed.
			if (bIsDirty == false) return;


			try
			{
				CheckSettings();
				bool loggingIsEnabled = chkEnableLogging.Checked;
				bool enforceAudit = chkMandatoryMode.Checked;
				bool sysIsAuditingEnabled = chkSaveToSysLogServer.Checked;
				string syslogHost = txtHostname.Text;
				int syslogPort = numPort.Value;
				var selectedProtocol = (KeyValuePair<AuditSysLogProtocols, string>)cmbProtocol.SelectedItem;
				// MaxAsyncCollectionSize has no control and is copied from the currently loaded
				// settings.
				AuditSettingsModel settings = new AuditSettingsModel(loggingIsEnabled, enforceAudit, sysIsAuditingEnabled, syslogHost, syslogPort, selectedProtocol.Key, _component.Object.MaxAsyncCollectionSize);
				await _component.SubmitChanges(settings, configCallback, false);
				// Cleared only after the submit completes; a failure leaves the control dirty.
				bIsDirty = false;
			}
			catch (ConfigurationServiceRequestException)
			{
				// Rethrown as is; every other error, including the validation error, is wrapped.
				throw;
			}
			catch (Exception e)
			{
				throw new Exception("Error during save audit log settings changes.", e);
			}
		}

		private void CheckSettings()
		{
			// Only a null or empty host is rejected; whitespace passes.
			if (chkSaveToSysLogServer.Checked && (string.IsNullOrEmpty(txtHostname.Text)))
			{
				throw new Exception("Hostname cannot be empty");
			}
		}

		private void OnAuditLoggingCheckboxChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
			EnableDisableMandatoryModeCheckBox();
		}

		private void OnAuditSyslogCheckboxChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
			EnableDisableSyslogControls(chkSaveToSysLogServer.Checked);
		}

		private void chkMandatoryMode_CheckedChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
		}

		private void OnProtocolSelectionChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
		}
		private void OnSettingControlChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
		}

		private void OnSettingTextboxChanged(object sender, EventArgs e)
		{
			bIsDirty = true;
		}

		#endregion //Private Methods

		void EnableDisableMandatoryModeCheckBox()
		{
			if (chkEnableLogging.Checked)
			{
				chkMandatoryMode.Enabled = true;
				chkSaveToSysLogServer.Enabled = true;
				EnableDisableSyslogControls(chkSaveToSysLogServer.Checked);
			}
			else
			{
				// Turning logging off also unchecks the mandatory box, but leaves the syslog
				// checkbox and its fields unchanged.
				chkMandatoryMode.Enabled = false;
				chkMandatoryMode.Checked = false;
			}
		}

		/// <summary>
		/// Host, port and protocol are always enabled or disabled together.
		/// </summary>
		private void EnableDisableSyslogControls(bool isChkChecked)
		{
			if (isChkChecked)
			{
				txtHostname.Enabled = true;
				numPort.Enabled = true;
				cmbProtocol.Enabled = true;
			}
			else
			{
				txtHostname.Enabled = false;
				numPort.Enabled = false;
				cmbProtocol.Enabled = false;
			}
		}
	}
}
