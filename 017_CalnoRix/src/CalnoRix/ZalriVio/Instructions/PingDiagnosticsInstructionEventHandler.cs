/*
 * Prepares a ping diagnostics action for a machine record. The record's machine or VM FQDN must be
 * non-empty and pass Uri.CheckHostName; otherwise a warning is logged and an exception thrown. On
 * success the action gets the ping command arguments and type code 4 before the base handler runs.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
  public class PingDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
  {
    private static readonly ILog fLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public PingDiagnosticsInstructionEventHandler()
    {
    }

    public override void OnActionCreated(ActionCreatedEventArgs e)
    {
      string machineOrVmFqdn = RecordUtils.GetMachineOrVMFqdn(e.Record as paRecord);
      if (string.IsNullOrEmpty(machineOrVmFqdn) || Uri.CheckHostName(machineOrVmFqdn) == UriHostNameType.Unknown)
      {
        string format = "Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}";
        DateTime utcNow = DateTime.UtcNow;
        utcNow = utcNow.ToLocalTime();
        object obj = utcNow.ToString();
        PingDiagnosticsInstructionEventHandler.fLog.WarnFormat(format, obj);
        throw new Exception("Target machine wasn't found");
      }
      // -t keeps ping running until stopped; for host srv.corp the arguments are /k ping -t
      // srv.corp.
      string str = string.Format("/k ping -t {0}", (object) machineOrVmFqdn);
      e.Action.SetProperty("diagnosticsArgs", (object) str);
      e.Action.SetProperty("diagnosticsType", (object) 4);
      base.OnActionCreated(e);
    }
  }
}
