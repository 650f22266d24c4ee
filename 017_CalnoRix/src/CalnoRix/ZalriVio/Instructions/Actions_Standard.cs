/*
 * Defines the action handlers the engine calls while an action is prepared, confirmed and
 * finished: disconnecting a repository record, pinging a host until it goes down or up, ending or
 * killing processes (by pid, by name or through a Sysinternals utility), starting and stopping CPU
 * throttling, and setting processor affinity. Each event handler builds a default property bag of
 * named, typed properties. It then fills those properties from the record in OnActionCreated, from
 * user input in WriteInputParam, or from the whole selection in OnActionInvokedOnSelectedRecords.
 * In this file, the handlers that build a signature of user parameters are the ones that report
 * HasUIComponent as true. The two CPU throttling handlers share state through
 * CPUThrottlingFactory.Instance, keyed by the action's channel UUID or, when that is null, its
 * channel id as a string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.General;
using CalnoRix.ZalriVio.Master.Channels;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.CPUThrottling;
using System.Security.Principal;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Engine-side handler that disconnects the repository record an action points at, through the
    /// information source manager.
    /// </summary>
    public class DisconnectComputersHandler : EngineActionHandler
    {
        #region Constructors
        public DisconnectComputersHandler()
        {

        }
        #endregion
        #region Public Imethods
        /// <summary>
        /// Both providers come from the engine and the record is looked up by the action's
        /// RecordId. Nothing happens unless the record is a paRepositoryRecord and a manager
        /// exists. Any exception, including one from a missing records DB provider, is logged as an
        /// error rather than rethrown.
        /// </summary>
        public override void Run(paAction oAction)
        {
            try
            {
                var oIS = Engine.GetProvider<IInformationSourceManager>();
                // The "as" cast yields null for records of any other type, which the check below
                // turns into a silent no-op.
                var oRecord = Engine.GetProvider<Client.Records.DB.IRecordsDB>().GetRecordByObjectId(oAction.RecordId) as paRepositoryRecord;
                if (oRecord != null && oIS != null)
                {


                    oIS.Disconnect(oRecord);
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception chain from sxDebug.GetRecursiveException rather than
                // only the top message, so inner causes are kept.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during disconnect computer.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }
        #endregion


    }

    /// <summary>
    /// Prepares a ping action that keeps pinging the record's machine until it stops answering. It
    /// differs from PingUntilUpEventHandler only in the flag value written in OnActionCreated.
    /// </summary>
    public class PingUntilDownEventHandler : ActionEventHandler
    {
        #region Constructors
        public PingUntilDownEventHandler()
        {

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Declares Host and isPingUntilDown first, then appends the base handler's global
        /// properties. If anything throws, the warning is logged and the bag is returned with
        /// whatever was added before the failure.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                //create a new ActionProperty instance
                var actionProp = new ActionProperty("Host", ActionPropertyType.String, false, "The host to send ping to.");
                //add or edit the property in the propety bag
                bag.AddOrEdit(actionProp);

                //create a new ActionProperty instance
                var actionProp2 = new ActionProperty("isPingUntilDown", ActionPropertyType.Long, false, "If value is true,the operation will send ping until host is down, else, send ping until host is up.");
                //add or edit the property in the propety bag
                bag.AddOrEdit(actionProp2);

                // add default global propoties
                var fromBase = base.CreateDefaultActionPropertyBag().Values;
                foreach (var b in fromBase)
                {
                    // The lookup uses the lowercased property name, so a base property is skipped
                    // when the bag already has that key and the handler's own definitions above
                    // take precedence.
                    if (!bag.ContainsKey(b.Name.ToLower()))
                        bag.AddOrEdit(b);
                }

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for ping worker./r/nError: " + ex.Message);
            }
            return bag;
        }

        //extend the propety bag of the action
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Host is taken from the machine record's sName, and the flag is fixed to true here,
            // so this handler always pings until the host is down.
            var rec = e.Record as paMachineRecord;
            e.Action.SetProperty("Host", rec.sName);
            e.Action.SetProperty("isPingUntilDown", true);
        }
        #endregion

        public override bool HasUIComponent => false;
    }

    /// <summary>
    /// Same property bag as the down variant; OnActionCreated sets isPingUntilDown to false, so the
    /// action pings until the host answers.
    /// </summary>
    public class PingUntilUpEventHandler : ActionEventHandler
    {
        #region Constructors
        public PingUntilUpEventHandler()
        {

        }
        #endregion

        #region Public Methods

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                //create a new ActionProperty instance
                var actionProp = new ActionProperty("Host", ActionPropertyType.String, false, "The host to send ping to.");
                //add or edit the property in the propety bag
                bag.AddOrEdit(actionProp);

                //create a new ActionProperty instance
                var actionProp2 = new ActionProperty("isPingUntilDown", ActionPropertyType.Long, false, "If value is true,the operation will send ping until host is down, else, send ping until host is up.");
                //add or edit the property in the propety bag
                bag.AddOrEdit(actionProp2);

                // add default global propoties
                var fromBase = base.CreateDefaultActionPropertyBag().Values;
                foreach (var b in fromBase)
                {
                    if (!bag.ContainsKey(b.Name.ToLower()))
                        bag.AddOrEdit(b);
                }

            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for ping worker./r/nError: " + ex.Message);
            }
            return bag;
        }

        //extend the propety bag of the action
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var rec = e.Record as paMachineRecord;
            e.Action.SetProperty("Host", rec.sName);
            e.Action.SetProperty("isPingUntilDown", false);
        }
        #endregion

        public override bool HasUIComponent => false;
    }


    /// <summary>
    /// Prepares an end-process action that asks the user for a grace timeout and targets the
    /// process by session id and pid.
    /// </summary>
    public class EndProcessEventHandler : ActionEventHandler
    {
        #region Constructors
        public EndProcessEventHandler()
        {
        }
        #endregion


        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var prec = e.Record as paProcessRecord;
            // Records that are not process records leave the action untouched.
            if (prec == null)
                return;

            // The shared interaction handler runs before the session id and pid are written onto
            // the action.
            ActionInteractionHandler.OnActionCreated(e);
            e.Action.SetProperty("sessionId", prec.oData.iSessionID);
            e.Action.SetProperty("pid", prec.oData.iPID);
        }

        #region Override
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The single "timeout" parameter is a number with a lower bound of 0, given in
            // seconds; WriteInputParam converts it to milliseconds.
            var signatureBuilder = new SignatureBuilder()
                .In(new ActionParameter()
                {
                    Name = "timeout",
                    ParameterType = ActionUIParameterType.Number,
                    Validator = new NumberValidator()
                    {
                        Low = 0
                    },
                    Description = "Time to wait for the process to end gracefully before killing it."
                });
            return signatureBuilder;
        }
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // Falls back to 60 seconds when the user gave no timeout. Convert.ToInt32 throws on a
            // value that is not a number.
            var timeoutInSeconds = Convert.ToInt32(e.Parameters.GetValueOrDefault<string, object>("timeout", 60));
            e.Config.SetProperty("TimeoutEndProcess", timeoutInSeconds * 1000);
            // The overall action timeout is 20 seconds longer than the grace period. For the
            // default of 60 this gives TimeoutEndProcess = 60000 and Timeout = 80000 milliseconds.
            e.Config.SetProperty("Timeout", (timeoutInSeconds + 20) * 1000); // give some extra time for the script to run the other stuff - it was so close before...
        }
        /// <summary>
        /// Declares the four properties that OnActionCreated and WriteInputParam fill, then merges
        /// in base properties whose lowercased names are not already present.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = new ActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("sessionId", ActionPropertyType.String, false, "The session id.");
                bag.AddOrEdit(actionProp);
                var pid = new ActionProperty("pid", ActionPropertyType.String, false, "The process id.");
                bag.AddOrEdit(pid);
                var actionProp2 = new ActionProperty("TimeoutEndProcess", ActionPropertyType.String, false, "The time to wait before close the process.");
                bag.AddOrEdit(actionProp2);
                var actionProp3 = new ActionProperty("Timeout", ActionPropertyType.String, false, "The time to wait before fail the action.");
                bag.AddOrEdit(actionProp3);

                // add default global propoties
                var fromBase = base.CreateDefaultActionPropertyBag().Values;
                foreach (var b in fromBase)
                {
                    if (!bag.ContainsKey(b.Name.ToLower()))
                        bag.AddOrEdit(b);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Unexpected error occurred during create propety bag for End Process./r/nError: " + ex.Message);
            }
            return bag;
        }
        #endregion

        public override bool HasUIComponent => true;
    }
    /// <summary>
    /// Prepares a kill action that targets every process with the selected record's name rather
    /// than a single pid.
    /// </summary>
    public class KillProcessByNameEventHandler : ActionEventHandler
    {
        #region Constructors
        public KillProcessByNameEventHandler()
        {
        }
        #endregion

        #region Override
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Starts from the base bag and adds processName on top, so AddOrEdit replaces any base
            // entry with that name.
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("processName", ActionPropertyType.String, false, "The process name to kill.");
                bag.AddOrEdit(actionProp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for kill process by name worker.\r\nError: {0}", ex.Message));
            }
            return bag;
        }
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var prec = e.Record as paProcessRecord;
            if (prec == null)
                return;

            ActionInteractionHandler.OnActionCreated(e);
            // The name is lowercased first and then one trailing ".exe" is removed. For example,
            // "Notepad.EXE" becomes "notepad", while a name without that suffix is only
            // lowercased.
            string processName = prec.oData.sName.ToLower();
            if (processName.EndsWith(".exe"))
                processName = processName.Remove(processName.Length - 4);

            e.Action.SetProperty("processName", processName);
        }
        #endregion

        public override bool HasUIComponent => false;
    }

    /// <summary>
    /// Prepares a kill-by-pid action and asks for confirmation when any selected process runs as
    /// LocalSystem.
    /// </summary>
    public class KillProcessEventHandler : ActionEventHandler
    {
        #region Constructors
        public KillProcessEventHandler()
        {
        }
        #endregion

        #region Override
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                //create a new ActionProperty instance
                var actionProp = new ActionProperty("pid", ActionPropertyType.String, false, "The process id to kill.");
                //add or edit the property in the propety bag
                bag.AddOrEdit(actionProp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for kill process worker.\r\nError: {0}", ex.Message));
            }
            return bag;
        }

        /// <summary>
        /// Collects the selected process records whose owner SID is the LocalSystem SID.
        /// Non-process records are ignored. When at least one such process is found, the user is
        /// prompted before the action goes ahead.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            var processesOwnedBySystem = new List<paProcessRecord>();
            foreach (var item in e.SelectedRecords)
            {

                var r = item as paProcessRecord;
                if (r != null)
                {
                    // The SecurityIdentifier constructor parses the record's SID string and throws
                    // on a malformed value; nothing in this method catches that.
                    var sid = new SecurityIdentifier(r.oData.sAccountSid);
                    if (sid.IsWellKnown(WellKnownSidType.LocalSystemSid))
                        processesOwnedBySystem.Add(r);
                }
            }
            if (processesOwnedBySystem.Count > 0)
            {
                var strProcessList = new StringBuilder();
                foreach (var process in processesOwnedBySystem)
                {
                    // Each line reads like "name (pid 1234)" and is embedded in the confirmation
                    // message below.
                    strProcessList.AppendLine(string.Format("{0} (pid {1})", process.oData.sName, process.oData.iPID));
                }
                var strMessage = string.Format("At least one of the processes you requested to terminate is owned by the system.\r\nTeriminating system processes can cause unpredictable results.\r\nProcesses in question:\r\n\r\n{0}\r\nAre you sure you want to Proceed?", strProcessList.ToString());

                var btn = e.Prompt(strMessage, "Kill Process", PromptLevel.Information, UserOptions.Yes | UserOptions.No);
                // Any answer other than Yes cancels the action for the whole selection, not only
                // for the system-owned processes.
                if (btn != UserOptions.Yes)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Gathers into a local builder the name of each WellKnownSidType value that the given SID
        /// matches.
        /// </summary>
        private void ListWellKnown(SecurityIdentifier sid)
        {
            var strList = new StringBuilder();
            foreach (var typeObj in Enum.GetValues(typeof(WellKnownSidType)))
            {
                if (sid.IsWellKnown((WellKnownSidType)typeObj))
                    strList.AppendLine(typeObj.ToString());
            }
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var prec = e.Record as paProcessRecord;
            if (prec == null)
                return;

            ActionInteractionHandler.OnActionCreated(e);
            e.Action.SetProperty("pid", prec.oData.iPID);
        }
        #endregion

        public override bool HasUIComponent => false;
    }

    /// <summary>
    /// Starts CPU throttling for a process and registers it with the shared CPUThrottlingFactory
    /// instance until the action is done.
    /// </summary>
    public class ProcessStartCPUThrottlingEventHandler : EngineActionEventHandler
    {
        #region Override

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The "cpulimit" parameter is bounded to 0 through 100 by its validator.
            var signatureBuilder = new SignatureBuilder()
                .In(new ActionParameter()
                {
                    Name = "cpulimit",
                    ParameterType = ActionUIParameterType.Number,
                    Validator = new NumberValidator()
                    {
                        Low = 0,
                        High = 100
                    },
                    Description = "CPU limit"
                });
            return signatureBuilder;
        }

        /// <summary>
        /// Adds pid, cpulimit and the throttling operation code to the base bag; the operation is
        /// set to 0 (start) in OnActionCreated.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("pid", ActionPropertyType.Long, false, "The process id to CPU Throttling.");
                bag.AddOrEdit(actionProp);

                var cpulimptActionProp = new ActionProperty("cpulimit", ActionPropertyType.String, false, "The CPU limit.");
                bag.AddOrEdit(cpulimptActionProp);

                var cputhrottlingoperationActionProp = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Long, false, "The CPU Throttling operation (Start or Stop).");
                bag.AddOrEdit(cputhrottlingoperationActionProp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for Start CPU Throttling process.\r\nError: {0}", ex.Message) );
                
            }
            return bag;
        }

        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Start actions are hidden from the action progress bar, because the throttling keeps
            // running until a later stop.
            e.Operation.DismissFromActionProgressBar = true;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The record is fetched from recordsDB by the action's RecordId rather than taken from
            // the event args. If it is not a process record, the action is cancelled instead of
            // created.
            var prec = recordsDB.GetRecordByObjectId(e.Action.RecordId) as paProcessRecord;
            if (prec != null)
            {
                e.Action.SetProperty("pid", prec.oData.iPID);
                e.Action.SetProperty("cputhrottlingoperation", 0);//Start CPU Throttling

                // Marks the record as throttled before registering it. OnActionDone here, or the
                // stop handler, clears the flag.
                prec.CPUThrottling = true;

                var providerDb = CPUThrottlingFactory.Instance;
                // The registration key is the channel UUID, or the channel id as a string when the
                // UUID is null. OnActionDone and the stop handler must build the same key to find
                // this entry.
                providerDb.AddProcessThrottling(e.Action.ChannelUUID??e.Action.ChannelId.ToString(), prec.oData.iPID, e.Action);
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// When the start action finishes, clears the record's throttled flag and removes the
        /// registration by channel key alone. Nothing happens if the record is no longer a process
        /// record.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            var prec = recordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;
            if (prec != null)
            {
                prec.CPUThrottling = false;

                var providerDb = CPUThrottlingFactory.Instance;
                providerDb.RemoveProcessThrottling(oAction.ChannelUUID??oAction.ChannelId.ToString());
            }
        }

        #endregion
        public override bool HasUIComponent => true;
    }

    /// <summary>
    /// Stops CPU throttling for a process through the shared CPUThrottlingFactory instance once the
    /// stop action is done.
    /// </summary>
    public class ProcessStopCPUThrottlingEventHandler : EngineActionEventHandler
    {
        #region Override
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("pid", ActionPropertyType.Long, false, "The process id to CPU Throttling.");
                bag.AddOrEdit(actionProp);

                var cputhrottlingoperationActionProp = new ActionProperty("cputhrottlingoperation", ActionPropertyType.Long, false, "The CPU Throttling operation (Start or Stop).");
                bag.AddOrEdit(cputhrottlingoperationActionProp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, string.Format("Unexpected error occurred during prepare default bag for Stop CPU Throttling process.\r\nError: {0}", ex.Message));
            }
            return bag;
        }

        /// <summary>
        /// The flag is cleared and the registration removed only after TryStopCPUThrottling
        /// succeeds. On failure the exception is thrown first, so the record stays marked as
        /// throttled.
        /// </summary>
        public override void OnActionDone(paAction oAction)
        {
            var prec = recordsDB.GetRecordByObjectId(oAction.RecordId) as paProcessRecord;

            var providerDb = CPUThrottlingFactory.Instance;
            // Uses the same channel-key rule as the start handler: the UUID, or the channel id as
            // text when the UUID is null.
            if (!providerDb.TryStopCPUThrottling(oAction.ChannelUUID??oAction.ChannelId.ToString(), prec.oData.iPID))
            {
                throw new Exception("Failed to stop CPU throttling");
            }

            prec.CPUThrottling = false;

            // Unlike the start handler's cleanup, this removal passes both the channel key and the
            // pid.
            providerDb.RemoveProcessThrottling(oAction.ChannelUUID ?? oAction.ChannelId.ToString(), prec.oData.iPID);
        }

        #endregion
        public override bool HasUIComponent => false;
    }

    /// <summary>
    /// Prepares a kill-by-pid action run through the Sysinternals utility named by GetUtilityName.
    /// </summary>
    public class PsKillEventHandler : SysinternalsUtilityEventHandler
    {
        #region Override

        static object _oLock = new object();
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("pid", ActionPropertyType.String, false, "The process id to kill.");
                bag.AddOrEdit(actionProp);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning,string.Format( "Unexpected error occurred during prepare default bag for kill process by id worker.\r\nError: {0}", ex.Message));
            }
            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var prec = e.Record as paProcessRecord;
            // The shared interaction handler runs before the pid is written from the process
            // record.
            ActionInteractionHandler.OnActionCreated(e);
            e.Action.SetProperty("pid", prec.oData.iPID);
        }
        #endregion
        public override bool HasUIComponent => false;

        /// <summary>
        /// The base SysinternalsUtilityEventHandler uses this name to pick the utility.
        /// </summary>
        protected override string GetUtilityName()
        {
            return "psKill";
        }
    }


    /// <summary>
    /// Prepares a set-affinity action and fills in the current affinity, the processor count and
    /// the process names for the selection.
    /// </summary>
    public class SetProcessAffinityEventHandler : ActionEventHandler
    {
        #region Override
        /// <summary>
        /// One log4net logger per declaring type, found through reflection on the static field
        /// initializer.
        /// </summary>
        static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // Two ways to give the affinity: a numeric bit mask of at least 1, or a
            // comma-separated list of processor numbers; WriteInputParam prefers the list when it
            // is not empty.
            var signatureBuilder = new SignatureBuilder()
                .In(new ActionParameter()
                {
                    Name = "affinity",
                    ParameterType = ActionUIParameterType.Number,
                    Validator = new NumberValidator()
                    {
                        Low = 1,
                    },
                    Description = "Bitwise mask for enabled processors (processor i has the bit on ith position)",
                }).In(new ActionParameter
                {
                    Name = "affinityString",
                    ParameterType = ActionUIParameterType.String,
                    Description = "Processor numbers, seperated by comma"
                });
            return signatureBuilder;
        }
        public override void WriteInputParam(UserInputEventArgs e)
        {
            // A missing or empty processor list falls back to the numeric "affinity" parameter
            // through CopyParam.
            var affString = Convert.ToString(e.Parameters.GetValueOrDefault<string, object>("affinityString", null));
            if (string.IsNullOrEmpty(affString))
            {
                e.CopyParam("affinity", null);
            }
            else
            {
                // Each entry is trimmed and entries that do not parse as int are dropped; each
                // remaining number n sets bit n. For example, "0, 2, x" gives 1 | 4 = 5. C# masks
                // a long shift count to 0–63, so "64" sets bit 0 and "-1" sets bit 63.
                var individualCPUs = affString.Split(',');
                var NormalizedCPUs = individualCPUs.Select(str => (original: str, trimmed: str.Trim()));
                int val;
                var parsedCPUs = NormalizedCPUs.Where(elem => int.TryParse(elem.trimmed, out val)).Select(elem => 1L << int.Parse(elem.trimmed));
                long affinity = 0;
                foreach (var item in parsedCPUs)
                    affinity |= item;
                e.Config.SetProperty("affinity", affinity);
            }
            // The rest needs a process record. processorsCount is set only when the machine has an
            // iCPUCount property.
            var prec = e.Record as paProcessRecord;
            if (prec == null)
                return;
            RecordProperty processorsCountProp;
            if (prec.oMachine.Properties.TryGetValue("iCPUCount", out processorsCountProp))
            {
                e.Config.SetProperty("processorsCount", processorsCountProp.Value);
            }
            // The process's current affinity is stored as oldAffinity.
            var oldAffinity = prec.oData.GetPropertyValue<ProcessAffinityClass>("sAffinity");
            long oldAffinityValue = (long)oldAffinity.GetAffinity();
            e.Config.SetProperty("oldAffinity", oldAffinityValue);
        }

        /// <summary>
        /// Adds pid, affinity, oldAffinity, processName and processorsCount to the base bag.
        /// Failures are logged through log4net rather than sxTrace.
        /// </summary>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            try
            {
                var actionProp = new ActionProperty("pid", ActionPropertyType.Long, false, "The process id to kill.");
                bag.AddOrEdit(actionProp);

                var actionProp2 = new ActionProperty("affinity", ActionPropertyType.String, false, "The new process affinity.");
                bag.AddOrEdit(actionProp2);

                var actionProp3 = new ActionProperty("oldAffinity", ActionPropertyType.Long, false, "The old process affinity.");
                bag.AddOrEdit(actionProp3);

                var actionProp4 = new ActionProperty("processName", ActionPropertyType.Long, false, "The process name.");
                bag.AddOrEdit(actionProp4);

                var actionProp5 = new ActionProperty("processorsCount", ActionPropertyType.Long, false, "The processors count.");
                bag.AddOrEdit(actionProp5);
            }
            catch (Exception e)
            {
                logger.Error(string.Format("Unexpected error occurred during prepare default bag for Set Process Affinity.\r\nError: {0}", e.Message));
            }
            return bag;
        }


        /// <summary>
        /// Fills the bag shown to the user before the action runs. It does nothing when the
        /// selection is not an ICollection of paRecord, or when that collection is empty.
        /// </summary>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            System.Collections.Generic.ICollection<paRecord> selectedRecords = e.SelectedRecords as System.Collections.Generic.ICollection<paRecord>;
            if (selectedRecords == null || selectedRecords.Count <= 0)
                return;

            var processesNames = string.Empty;
            foreach (var record in selectedRecords)
            {
                var selectedRecord = record as paProcessRecord;
                // A single non-process record in the selection stops the whole method, so no
                // property is set.
                if (null == selectedRecord)
                    return;
                processesNames += "\"" + selectedRecord.oData.sName + "\", ";
            }
            // Names are quoted and comma-joined, and the trailing separator is trimmed. For
            // "a.exe" and "b.exe" this gives "\"a.exe\", \"b.exe\"".
            processesNames = processesNames.TrimEnd(new char[] { ' ', ',' });
            var processNamesSetSuccess = e.PropertyBag.TrySetValue("processName", processesNames);

            // The processor count comes from the first selected record's machine only.
            var prec = selectedRecords.First() as paProcessRecord;
            if (prec == null)
                return;
            RecordProperty processorsCountProp;
            if (prec.oMachine.Properties.TryGetValue("iCPUCount", out processorsCountProp))
            {
                e.PropertyBag.TrySetValue("processorsCount", processorsCountProp.Value);
            }

            // -1 stands for no single old affinity; the real value is read only when exactly one
            // process is selected.
            long oldAffinityValue = -1;
            if (selectedRecords.Count == 1)
            {
                var oldAffinity = prec.oData.GetPropertyValue<ProcessAffinityClass>("sAffinity");
                oldAffinityValue = (long)oldAffinity.GetAffinity();
            }
            var oldAffinitySetSuccess = e.PropertyBag.TrySetValue("oldAffinity", oldAffinityValue);
        }

        /// <summary>
        /// Writes only the pid. The other properties come from WriteInputParam and
        /// OnActionInvokedOnSelectedRecords.
        /// </summary>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            var prec = e.Record as paProcessRecord;
            if (prec == null)
                return;
            var setSuccess = e.Action.PropertyBag.TrySetValue("pid", prec.oData.iPID);
        }
        #endregion
        public override bool HasUIComponent => true;
    }
}
