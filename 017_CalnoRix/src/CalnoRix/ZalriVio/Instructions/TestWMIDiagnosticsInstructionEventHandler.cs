/*
 * Prepares a WMI test diagnostics action for a machine record. It applies the same FQDN checks as
 * the other diagnostics handlers, then derives a domain from the name and looks for cached
 * credentials for that domain. It builds wmic arguments with or without a user, depending on
 * whether credentials were found, and stores them with type code 5 before the base handler runs.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.DS;
using CalnoRix.General;
using CalnoRix.Security;
using System;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
  public class TestWMIDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
  {
    private static readonly ILog fLog = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    public TestWMIDiagnosticsInstructionEventHandler()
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
        TestWMIDiagnosticsInstructionEventHandler.fLog.WarnFormat(format, obj);
        throw new Exception("Target machine wasn't found");
      }
      int length = machineOrVmFqdn.IndexOf(".");
      // The domain is everything after the first dot: host.sub.dom gives sub.dom. A name without a
      // dot, or one starting with a dot, gives null.
      string domain = length > 0 ? machineOrVmFqdn.Substring(length + 1) : (string) null;
      string str = string.Empty;
      IsxCredential isxCredential;
      // With cached credentials the command names the credential's domain and user for wmic and
      // echoes a password note first. Without them, wmic runs under the current user.
      if (this.CachedCredentialInDomain(domain, out isxCredential))
        str = string.Format(string.Format("/k echo Password needed for {0}\\{1} && wmic /NODE:\"{2}\" /user: {0}\\{1} SERVICE list full > nul && echo \"WMI test succeeded\"", (object) isxCredential.UserDomain, (object) isxCredential.UserName, (object) machineOrVmFqdn), Array.Empty<object>());
      else
        str = string.Format("/k wmic /NODE:\"{0}\" SERVICE list full > nul && echo \"WMI Test Succeeded\"", (object) machineOrVmFqdn);
      e.Action.SetProperty("diagnosticsArgs", (object) str);
      e.Action.SetProperty("diagnosticsType", (object) 5);
      base.OnActionCreated(e);
    }

    private bool CachedCredentialInDomain(string domain, out IsxCredential isxCredential)
    {
      // True only when the domain has an associated connection and that connection returns
      // non-null credentials; isxCredential stays null otherwise.
      ADConnection assosicatedConnection = CalnoRix.DS.Cache.dsCache.Domains.GetAssosicatedConnection(domain);
      isxCredential = (IsxCredential) null;
      return assosicatedConnection != null && (isxCredential = assosicatedConnection.GetCredntials()) != null;
    }
  }
}
