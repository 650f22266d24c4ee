/*
 * Prepares an Event Viewer diagnostics action for a machine record. The record's machine or VM
 * FQDN must be non-empty and pass Uri.CheckHostName; otherwise a warning is logged and an
 * exception thrown. On success the action gets the eventvwr command arguments and type code 2
 * before the base handler runs.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.General;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
  public class EventvwrDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
  {
    private static readonly ILog fLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public EventvwrDiagnosticsInstructionEventHandler()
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
        EventvwrDiagnosticsInstructionEventHandler.fLog.WarnFormat(format, obj);
        throw new Exception("Target machine wasn't found");
      }
      // For host srv.corp this yields /k eventvwr \\srv.corp as the argument string.
      string str = string.Format("/k eventvwr \\\\{0}", (object) machineOrVmFqdn);
      e.Action.SetProperty("diagnosticsArgs", (object) str);
      e.Action.SetProperty("diagnosticsType", (object) 2);
      base.OnActionCreated(e);
    }
  }
}
