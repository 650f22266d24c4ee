/*
 * Shows a check-box list of machines, lets the user tick some and hands the ticked ones back. The
 * caller constructs the form, calls Init with the candidate machines, optionally calls
 * SetDescription, and then shows the dialog. OK copies the list's checked machines into
 * SelectedMachines and closes with DialogResult.OK. Cancel closes with DialogResult.Cancel and
 * leaves SelectedMachines untouched. Ctrl+O and Ctrl+C act as the two buttons.
 */
using System;
using System.Windows.Forms;

namespace CalnoRix.InstalledSoftwareControllerUI.Dialogs
{
    public partial class ChooseMachinesForm : DevComponents.DotNetBar.Metro.MetroForm
    {
        /// <summary>
        /// The designer part creates this list, places it and adds it to the panel in
        /// InitializeComponent.
        /// </summary>
        protected Controls.MachinesList machinesList1;

        public Dashboards.Shared.ProviderDescriptor[] SelectedMachines { get; set; }

        public ChooseMachinesForm()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// The list only exists after InitializeComponent, so this call must follow construction.
        /// </summary>
        public void Init(Dashboards.Shared.ProviderDescriptor[] machines)
        {
            machinesList1.InitChosenMachines(machines);
        }

        private void ExecuteBtnClick(object sender, System.EventArgs e)
        {
            // This is set only on OK, so after Cancel the property keeps whatever it held before,
            // which is null unless a caller assigned it.
            SelectedMachines = machinesList1.CheckedMachines;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void CancelBtnClick(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// This runs before the focused control sees the key, so Ctrl+C cancels the dialog instead
        /// of reaching the list. Returning true marks the key as handled.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.O))
            {
                ExecuteBtnClick(null, null);
                return true;
            }

            if (keyData == (Keys.Control | Keys.C))
            {
                CancelBtnClick(null, null);
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// The fixed lead line from the designer is repeated here because this replaces the whole
        /// label text.
        /// </summary>
        public void SetDescription(string msg)
        {
            lblDescription.Text =
                "The following action will be performed on the selected machines.\r\n" + msg +
                "\r\nPlease review your selection and click Ok to continue";
        }
    }
}
