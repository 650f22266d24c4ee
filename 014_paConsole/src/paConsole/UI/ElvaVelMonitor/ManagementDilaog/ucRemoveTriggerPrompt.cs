using System.Drawing;
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    /// <summary>
    /// The question of the remove-monitor prompt, with the choice to delete the monitor's profile
    /// folder as well.
    /// </summary>
    public class ucRemoveTriggerPrompt : UserControl
    {
        private readonly Label lblQuestion;
        private readonly CheckBox chkDeleteProfileFolder;

        public ucRemoveTriggerPrompt()
        {
            this.lblQuestion = new Label
            {
                AutoSize = false,
                Dock = DockStyle.Top,
                Height = 40,
                Text = "Are you sure you want to remove the selected monitor service?",
                TextAlign = ContentAlignment.MiddleLeft
            };
            this.chkDeleteProfileFolder = new CheckBox
            {
                AutoSize = true,
                Dock = DockStyle.Top,
                Text = "Also delete the monitor's profile folder"
            };
            this.Controls.Add(this.chkDeleteProfileFolder);
            this.Controls.Add(this.lblQuestion);
        }

        public bool DeleteProfileFolder
        {
            get { return this.chkDeleteProfileFolder.Checked; }
        }

        public void SelectActiveControl()
        {
            this.chkDeleteProfileFolder.Select();
        }
    }
}
