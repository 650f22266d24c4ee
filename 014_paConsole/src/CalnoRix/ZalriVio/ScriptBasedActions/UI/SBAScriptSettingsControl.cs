/*
 * Edits how one script-based action runs: its script body, script type, timeout, timeout policy,
 * single-instance flag and engine choice. Initialize must run first, because it stores the shared
 * SBAEditorStatus and loads the descriptor's values into the controls. ValidateInput then reports
 * problems through that status. WriteInput copies the control values back into the descriptor's
 * ExecutionDescriptor, creating it if it is absent. Change handlers keep the status's ScriptType
 * and UseSdk in step with the controls, and the engine checkbox is shown only for PowerShell.
 */
using paConsole.UI.ActionsUIComponents;
using paConsole.UI.SBA;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.ScriptBasedActions;
using CalnoRix.ZalriVio.Store;
using CalnoRix.ZalriVio.Store.Domain;
using ScriptType = CalnoRix.ZalriVio.Store.Domain.ScriptType;
using ScriptTimeoutPolicy = CalnoRix.ZalriVio.Store.Domain.ScriptTimeoutPolicy;
using ScriptConcurrencyMode = CalnoRix.ZalriVio.Store.Domain.ScriptConcurrencyMode;
using DevComponents.DotNetBar;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.ScriptBasedActions.UI
{
	public partial class SBAScriptSettingsControl : UserControl, IActionEventHandlerExtention
	{
		/// <summary>
		/// Null until Initialize runs, so the change handlers return early for events raised before
		/// then, including those from InitControls.
		/// </summary>
		private SBAEditorStatus _Status;
		/// <summary>
		/// Combo selection is set by reference through ToComboItem, so the combos must hold these
		/// exact instances.
		/// </summary>
		private ComboItem<ScriptType> scriptBAT = new ComboItem<ScriptType>(ScriptType.BAT, "BAT / CMD");
		private ComboItem<ScriptType> scriptVBS = new ComboItem<ScriptType>(ScriptType.VBS, "VBS");
		private ComboItem<ScriptType> scriptPS = new ComboItem<ScriptType>(ScriptType.PS, "PowerShell");
		private ComboItem<ScriptTimeoutPolicy> policyKill = new ComboItem<ScriptTimeoutPolicy>(ScriptTimeoutPolicy.Kill, "Kill Process");
		private ComboItem<ScriptTimeoutPolicy> policyRunning = new ComboItem<ScriptTimeoutPolicy>(ScriptTimeoutPolicy.LeaveRunning, "Return and leave running");
		public SBAScriptSettingsControl()
		{
			InitializeComponent();
			InitControls();
		}
		private void InitControls()
		{
			cmbScriptType.Items.AddRange(new object[] { scriptBAT, scriptVBS, scriptPS });
			// Index 2 is the PowerShell item, used as the default until Initialize loads the
			// stored type.
			cmbScriptType.SelectedIndex = 2;

			cmbTimoutPolicy.Items.AddRange(new object[] { policyKill, policyRunning });
			cmbTimoutPolicy.SelectedIndex = 0;
		}
		internal void Initialize(SBAEditorStatus status)
		{
            _Status = status;
			// The status is set before the combo is selected. The SelectedIndexChanged that
			// follows writes the same value and updates the engine checkbox visibility.
			_Status.ScriptType = status.SBADescriptor.ExecutionDescriptor.eScriptType;
			cmbScriptType.SelectedItem = ToComboItem(_Status.ScriptType);
			cmbTimoutPolicy.SelectedItem = ToComboItem(status.SBADescriptor.ExecutionDescriptor.eTimeoutPolicy);
			numTimout.Value = status.SBADescriptor.ExecutionDescriptor.Timeout;
			try
			{
				// If reading the body fails, the error is shown on the script box and the
				// remaining fields are still loaded.
				scriptControl1.Script = status.SBADescriptor.ExecutionDescriptor.GetScript();
			}
			catch (Exception ex)
			{
				_Status.ShowError(scriptControl1, "Error reading script body." + ex.Message, true, ErrorIconAlignment.MiddleLeft);
			}
			ckbDenyMultiple.Checked = status.SBADescriptor.ExecutionDescriptor.eConcurrencyMode == ScriptConcurrencyMode.Single;
			// Only visibility depends on the type. The checked state is loaded here and written
			// back by WriteInput even while the box is hidden.
			ckbUseSdk.Visible = status.ScriptType == ScriptType.PS;
			ckbUseSdk.Checked = status.SBADescriptor.ExecutionDescriptor.UseSdk;

			AddTooltipToCheckbox();
		}

	

		private void AddTooltipToCheckbox()
		{
			var toolTip1 = new System.Windows.Forms.ToolTip();
			toolTip1.SetToolTip(this.ckbUseSdk, "If set, the script will be executed by the .NET PowerShell engine. This allows you to pass trigger parameters to the SBA and provides a higher level of security.");
		    
		}

		/// <summary>
		/// Any type outside the three known values maps to the BAT item. Likewise, an unknown
		/// timeout policy maps to Kill below.
		/// </summary>
		private ComboItem<ScriptType> ToComboItem(ScriptType t)
		{
			switch (t)
			{
			case ScriptType.BAT:
				return scriptBAT;
			case ScriptType.VBS:
				return scriptVBS;
			case ScriptType.PS:
				return scriptPS;
			default:
				return scriptBAT;
			}
		}
		private ComboItem<ScriptTimeoutPolicy> ToComboItem(ScriptTimeoutPolicy t)
		{
			switch (t)
			{
				case ScriptTimeoutPolicy.Kill:
					return policyKill;
				case ScriptTimeoutPolicy.LeaveRunning:
					return policyRunning;
				default:
					return policyKill;
			}
		}
		/// <summary>
		/// The three error markers are cleared first so errors from an earlier pass disappear.
		/// Checks do not stop at the first failure. For example, shared-credential arguments with
		/// VBS selected and the engine box unchecked mark two controls and return false.
		/// </summary>
		public bool ValidateInput()
		{
			bool validated = true;
			_Status.ResetError(scriptControl1);
			_Status.ResetError(ckbUseSdk);
			_Status.ResetError(cmbScriptType);
			// A script of only whitespace counts as empty.
			if (string.IsNullOrEmpty(scriptControl1.Script) || string.IsNullOrEmpty(scriptControl1.Script.Trim()))
			{
				_Status.ShowError(scriptControl1, "Please enter a valid script.", true, ErrorIconAlignment.MiddleLeft);
				validated = false;
			}
			if (_Status.HasSharedCredentialsArguments())
			{
				if ((cmbScriptType.SelectedItem as ComboItem<ScriptType>).Value != ScriptType.PS)
				{
					_Status.ShowError(cmbScriptType, "Shared Credentials require the PowerShell script type.", true, ErrorIconAlignment.MiddleLeft);
					validated = false;
				}
				if (!ckbUseSdk.Checked)
				{
					_Status.ShowError(ckbUseSdk, "Shared Credentials require the script to be executed by the .NET PowerShell engine.", true, ErrorIconAlignment.MiddleLeft);
					validated = false;
				}
			}
			return validated;
		}
		/// <summary>
		/// Assumes both combos have a selection, which InitControls and Initialize guarantee.
		/// </summary>
		public void WriteInput()
		{
			SBADescriptor d = _Status.SBADescriptor;
			if (d.ExecutionDescriptor == null)
			{
				d.ExecutionDescriptor = new SBAExecutionDescriptor();
			}
			SBAExecutionDescriptor ed = d.ExecutionDescriptor;
			// The checksum is whatever SetScript returns, so it matches the body just stored.
			d.CheckSum = ed.SetScript(scriptControl1.Script);

			ComboItem<ScriptType> typeItem = cmbScriptType.SelectedItem as ComboItem<ScriptType>;
            ed.eScriptType = typeItem.Value;
			ComboItem<ScriptTimeoutPolicy> timeoutItem = cmbTimoutPolicy.SelectedItem as ComboItem<ScriptTimeoutPolicy>;
			ed.eTimeoutPolicy = timeoutItem.Value;
			ed.Timeout = (int)numTimout.Value;
			// Checked means Single; unchecked means Multiple concurrent runs.
			ed.eConcurrencyMode = ckbDenyMultiple.Checked ? ScriptConcurrencyMode.Single : ScriptConcurrencyMode.Multiple;
			ed.UseSdk = ckbUseSdk.Checked;
		}
		private int _Index;
		[DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public int Index
		{
			get { return _Index; }
			set { _Index = value; }
		}
		#region IActionEventHandlerExtention Members
		/// <summary>
		/// Explicit interface member that forwards to the control's own Tag.
		/// </summary>
		object IActionEventHandlerExtention.Tag
		{
			get
			{
				return this.Tag;
			}
			set
			{
				this.Tag = value;
			}
		}
		#endregion

		private void cmbScriptType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_Status == null) return;
			ComboItem<ScriptType> typeItem = cmbScriptType.SelectedItem as ComboItem<ScriptType>;
			if (typeItem == null) return;
			_Status.ScriptType = typeItem.Value;
			ckbUseSdk.Visible = _Status.ScriptType == ScriptType.PS;
		}
		private void ckbUseSdk_CheckedChanged(object sender, EventArgs e)
		{
			if (_Status != null) _Status.UseSdk = ckbUseSdk.Checked;
		}
		/// <summary>
		/// The dialog opens on the filter for the current type. After a successful read, the file
		/// extension picks the type, compared lowercased, so "run.PS1" selects PowerShell. Any
		/// other extension keeps the current status type. If the read fails, the script box is left
		/// unchanged and a message box titled with the parent form's text is shown.
		/// </summary>
		private void btnImportScript_Click(object sender, EventArgs e)
		{
			openFileDialog.FilterIndex = GetFilterIndex();
			if(openFileDialog.ShowDialog() != DialogResult.OK) return;
			try
			{
				scriptControl1.Script = libSecureStream.SecureStream.ReadAllText(openFileDialog.FileName);
				string ext = Path.GetExtension(openFileDialog.FileName).ToLower();
                ScriptType type = _Status.ScriptType;
				switch (ext)
				{
					case ".cmd":
					case ".bat":
						type = ScriptType.BAT;
						break;
					case ".ps1":
						type = ScriptType.PS;
						break;
					case ".vbs":
						type = ScriptType.VBS;
						break;
				}
				cmbScriptType.SelectedItem = ToComboItem(type);
			}
			catch (Exception ex)
			{
				MessageBoxEx.Show(
					string.Format("Failed to reade the selected file.\r\n{0}", ex.Message),
					FindForm().Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error
					);
			}
		}
		/// <summary>
		/// Returns the 1-based OpenFileDialog filter index in the dialog's filter order: 1 command
		/// line, 2 PowerShell, 3 VB Script. With no selection it falls back to 1.
		/// </summary>
		private int GetFilterIndex()
		{
			ComboItem<ScriptType> typeItem = cmbScriptType.SelectedItem as ComboItem<ScriptType>;
			if (typeItem == null)
				return 1;
			switch (typeItem.Value)
			{
				case ScriptType.VBS:
					return 3;
				case ScriptType.PS:
					return 2;
				case ScriptType.BAT:
				default:
					return 1;
			}
		}
	}
}
