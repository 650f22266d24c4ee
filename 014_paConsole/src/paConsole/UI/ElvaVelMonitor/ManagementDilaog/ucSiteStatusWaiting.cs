/*
 * A user control with the same hidden-spinner layout. StartWaiting and StopWaiting have empty
 * bodies, so calling them changes nothing on screen.
 */
using System.Windows.Forms;

namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public partial class ucSiteStatusWaiting : UserControl
    {
        public ucSiteStatusWaiting()
        {
            InitializeComponent();
        }

        public void StartWaiting()
        {
        }

        public void StopWaiting()
        {
        }
    }
}
