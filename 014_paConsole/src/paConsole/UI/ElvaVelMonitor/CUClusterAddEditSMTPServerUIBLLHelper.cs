/*
 * Ties ICUClusterAddEditSMTPServerUIBLLHelper to the shared cluster base helper without adding
 * members. The constructor only passes the engine and monitor manager to the base, which stores
 * them.
 */
using CalnoRix.ZalriVio.Client;
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using System.Windows.Forms;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Master.Client;

namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterAddEditSMTPServerUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterAddEditSMTPServerUIBLLHelper
    {
        public CUClusterAddEditSMTPServerUIBLLHelper(paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }
    }
}
