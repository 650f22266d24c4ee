/*
 * Event delegate signatures for machine, session, process and event-log updates. Each passes the
 * raising object as sender plus a payload. All but the first two carry arrays, so one invocation
 * hands a handler a whole batch of records to process in a single pass.
 */
using System.Windows.Forms;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio
{
	public delegate void dlgMachineInfo(object sender, paMachineData oMachineInfo);
	public delegate	void dlgMachineDynmicInfo(object sender, paMachineDynamicInfo oInfo);
	public delegate void dlgSessionsRefreshed(object sender, paSessionDynamicInfo[] arrDynamic);
    public delegate void dlgProcessRefreshed(object sender, paProcessDynamicInfo[] arrDynamic);
    public delegate void dlgSessionsStarted(object sender, paSessionStartInfo[] arrInfos);
    public delegate void dlgEventLogInfo(object sender, paEventLogInfo[] arrInfos);
    public delegate void dlgSessionExitInfo(object sender, paSessionExitInfo[] oInfo);
    public delegate void dlgSessionsPerfData(object sender, paSessionPerfData[] arrPerfData);
    public delegate void dlgBatchProcessCreated(object sender, paProcessStartInfo[] oProcess);
    public delegate void dlgBatchProcessExited(object sender, paProcessExitInfo[] iPID);
}
