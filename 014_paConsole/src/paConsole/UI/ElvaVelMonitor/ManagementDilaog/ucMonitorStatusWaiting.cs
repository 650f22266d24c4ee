/*
 * A user control holding a dot-style circular progress spinner that starts hidden. StartWaiting
 * shows it and sets it running, and StopWaiting stops it and hides it.
 */
using System.Windows.Forms;
using CalnoRix.General;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public partial class ucMonitorStatusWaiting : UserControl
    {
        public ucMonitorStatusWaiting()
        {
            InitializeComponent();
        }

        public void StartWaiting()
        {
            // When QueueSafeInvoke returns true, the method returns here without touching the
            // spinner.
            if (this.QueueSafeInvoke())
                return;

            waitControl.Visible = true;
            waitControl.IsRunning = true;
        }

        public void StopWaiting()
        {
            if (this.QueueSafeInvoke())
                return;

            waitControl.IsRunning = false;
            waitControl.Visible = false;
        }
    }
}
