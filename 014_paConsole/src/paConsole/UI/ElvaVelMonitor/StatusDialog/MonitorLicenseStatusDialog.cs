/*
 * A fixed-size dialog that shows the monitor service license in an embedded licensing control;
 * after construction, callers pass license info and restrictions to Init, which forwards them to
 * that control.
 */
using System.Windows.Forms;

using DevComponents.DotNetBar;
using License.WS.Shared.DataContracts;
using paConsole.UI.Dialogs;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Client.WcfMonitor;

namespace paConsole.UI.ElvaVelMonitor.StatusDialog
{
    public partial class MonitorLicenseStatusDialog : DevComponents.DotNetBar.Metro.MetroForm
    {
        #region Methods

        public MonitorLicenseStatusDialog()
        {
            InitializeComponent();
        }

        public void Init(LicenseInfo licenseInfo, LicenseRestrictions restrictions)
        {
            this.ucLicensing1.Init(licenseInfo, restrictions);
        }

        #endregion
    }
}
