/*
 * Prepares a diagnostics action that targets a machine's admin$ share. OnActionCreated resolves
 * the record's machine or VM FQDN and rejects an empty result by logging a warning and throwing.
 * Otherwise it stores the UNC path as the arguments and type code 1 on the action, then hands off
 * to the base handler.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
  public class AdminDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
  {
    private static readonly ILog fLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public AdminDiagnosticsInstructionEventHandler()
    {
    }

    public override void OnActionCreated(ActionCreatedEventArgs e)
    {
      string machineOrVmFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);
      // Only a null or empty name is rejected here; unlike the other diagnostics handlers, no
      // host-name syntax check is made.
      if (string.IsNullOrEmpty(machineOrVmFqdn))
      {
        string format = "Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}";
        DateTime utcNow = DateTime.UtcNow;
        utcNow = utcNow.ToLocalTime();
        object obj = utcNow.ToString();
        AdminDiagnosticsInstructionEventHandler.fLog.WarnFormat(format, obj);
        throw new Exception("Target machine wasn't found");
      }
      string str = string.Format("\\\\{0}\\admin$", (object) machineOrVmFqdn);
      e.Action.SetProperty("diagnosticsArgs", (object) str);
      e.Action.SetProperty("diagnosticsType", (object) 1);
      base.OnActionCreated(e);
    }
  }
}
