namespace paConsole.UI.ElvaVelMonitor.ManagementDilaog
{
    public partial class ucSiteStatusWaiting : System.Windows.Forms.UserControl
    {
        private DevComponents.DotNetBar.Controls.CircularProgress waitControl;
        private DevComponents.DotNetBar.LabelX labelX1;
        private CalnoRix.Controls.Transparent.TransparentTableLayoutPanel transparentTableLayoutPanel1;
    }
}
