/*
 * Prepares diagnostic actions aimed at one machine. The base handler declares diagnosticsArgs,
 * diagnosticsType and response properties. On action creation, each derived handler resolves the
 * record's machine or VM FQDN, builds a command-line argument string for one tool, and stores it
 * with the matching DiagnosticsInstructionTypes value. A record with no machine name makes the
 * derived handler log a warning and throw before anything is set. The WMI handler also looks up
 * stored credentials for the machine's domain in the domain cache and puts the user into the
 * command when found.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor.Actions;
using log4net;
using System.Reflection;
using CalnoRix.Security;
using CalnoRix.ZalriVio.Security;
using CalnoRix.DS.Cache;

namespace CalnoRix.ZalriVio.Instructions
{
    public class AdminDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();
            // A null or empty machine name is logged and raises an exception, so no action
            // properties are set.
            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }

            // The argument is the machine's admin share path; for example, "host.corp.local" gives
            // "\\host.corp.local\admin$".
            string diagnosticsArgs = string.Format(@"\\{0}\admin$", machine);
            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.AdminDiagnostics);


            base.OnActionCreated(e);
        }
    }

    public class BaseDiagnosticsInstructionEventHandler : ActionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The handler's three properties are added first, and engine properties are added only
        /// when their lower-cased name is not yet a key; any exception is logged and the partially
        /// filled bag is returned.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag oBag = new ActionPropertyBag();

            try
            {
                ActionProperty oArgs = new ActionProperty
                (
                    "diagnosticsArgs",
                    ActionPropertyType.iLong,
                    false,
                    "The Args of the operation."
                );
                oBag.AddOrEdit(oArgs);

                ActionProperty oTypeProp = new ActionProperty
                (
                    "diagnosticsType",
                    ActionPropertyType.iLong,
                    false,
                    "The type of the operation."
                );
                oBag.AddOrEdit(oTypeProp);

                ActionProperty oOutput = new ActionProperty
                    (
                        "response",
                        ActionPropertyType.iLong,
                        false,
                        "The response description."
                   );
                oBag.AddOrEdit(oOutput);

                //add initial params from base (engine)
                foreach (ActionProperty p in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!oBag.ContainsKey(p.Name.ToLower()))
                        oBag.AddOrEdit(p);
                }
            }
            catch (Exception e)
            {
                Logger.WarnFormat("Unexpected error occurred during create propety bag for test./r/nError: {0}", e.Message);
            }

            return oBag;
        }


        /// <summary>
        /// This handler adds nothing on creation, so the base calls at the end of each derived
        /// handler change nothing here.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
        }

        public override bool HasUIComponent
        {
            get { return false; }
        }
    }

    public class EventvwrDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();
            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }

            // The argument keeps a command shell open running eventvwr against the machine; for
            // example, "/k eventvwr \\host".
            string diagnosticsArgs = string.Format(@"/k eventvwr \\{0}", machine);
            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.EventVwrDiagnostics);


            base.OnActionCreated(e);
        }
    }

    public class NSLookupDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();
            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }

            // The argument keeps a command shell open running nslookup for the machine name.
            string diagnosticsArgs = string.Format(@"/k nslookup {0}", machine);
            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.NSLookupDiagnostics);


            base.OnActionCreated(e);
        }
    }

    public class PingDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();
            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }

            // Ping with -t keeps pinging the machine until it is stopped.
            string diagnosticsArgs = string.Format(@"/k ping -t {0}", machine);
            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.PingDiagnostics);

            base.OnActionCreated(e);
        }
    }

    public class TestWMIDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();

            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }
            // The domain is the text after the first dot; "srv1.corp.local" gives "corp.local",
            // and a name with no dot, or one starting with a dot, gives null.
            int dot = machine.IndexOf(".");
            string domain = dot > 0 ? machine.Substring(dot + 1) : null;

            string diagnosticsArgs = string.Empty;

            IsxCredential ccred;
            if (IsDomainWithGivenCreds(domain, out ccred))
                diagnosticsArgs = string.Format(string.Format(@"/k echo Password needed for {0}\{1} && wmic /NODE:""{2}"" /user: {0}\{1} SERVICE list full > nul && echo ""WMI test succeeded""", ccred.UserDomain, ccred.UserName, machine));
            else
                diagnosticsArgs = string.Format(@"/k wmic /NODE:""{0}"" SERVICE list full > nul && echo ""WMI Test Succeeded""", machine);

            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.TestWMIDiagnostics);


            base.OnActionCreated(e);
        }

        //check if the machine's domain has given cred and return cred if found
        private bool IsDomainWithGivenCreds(string sDomain, out IsxCredential creds)
        {
            // The out parameter is set to null first so it is assigned on every path; true is
            // returned only when a connection exists for the domain and it returns credentials.
            var sDomainObj = dsCache.Domains.GetAssosicatedConnection(sDomain);
            creds = null;
            if (sDomainObj != null)
            {
                if ((creds = sDomainObj.GetCredntials()) != null)
                    return true;
            }
            return false;
        }
    }

    public class TraceDiagnosticsInstructionEventHandler : BaseDiagnosticsInstructionEventHandler
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            string machine = e.Record.GetMachineOrVMFqdn();
            if (string.IsNullOrEmpty(machine))
            {
                Logger.WarnFormat("Unexpected error occurred during ping remote computer.\r\nComputer was not found.\r\nTime: {0}", DateTime.UtcNow.ToLocalTime().ToString());
                throw new Exception("Target machine wasn't found");
            }

            // The argument keeps a command shell open running tracert to the machine.
            string diagnosticsArgs = string.Format(@"/k tracert {0}", machine);
            e.Action.SetProperty("diagnosticsArgs", diagnosticsArgs);
            e.Action.SetProperty("diagnosticsType", (int)DiagnosticsInstructionTypes.TraceDiagnostics);

            base.OnActionCreated(e);
        }
    }

}
