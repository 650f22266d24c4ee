/*
 * Ties ICUClusterSMTPUIBLLHelper to the shared cluster base without adding members. The
 * constructor only forwards the engine and monitor manager.
 */
using paConsole.UI.ElvaVelMonitor;
using CalnoRix.ZalriVio.Client.WcfMonitor;
using CalnoRix.ZalriVio.Client;

namespace paConsole.UI.ElvaVelMonitor
{
    class CUClusterSMTPUIBLLHelper : CUClusterBaseUIBLLHelper, ICUClusterSMTPUIBLLHelper
    {
        public CUClusterSMTPUIBLLHelper(paConsoleEngine oEngine, BelmeZoManager oMonitorManager)
            : base(oEngine, oMonitorManager)
        {

        }
    }
}
