/*
 * Sets the CPU affinity of selected processes. The signature takes either a numeric bit mask or a
 * comma-separated list of processor numbers. WriteInputParam turns the user's input into an
 * "affinity" mask and adds the machine's processor count and the process's current affinity to the
 * action config. Before that, OnActionInvokedOnSelectedRecords fills the bag with the quoted
 * process names, the processor count and the old affinity. OnActionCreated then stamps each action
 * with its record's pid.
 */
using log4net;
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Miscellaneous;
using CalnoRix.ZalriVio.Schema.Properties;
using System.Reflection;

namespace CalnoRix.ZalriVio.Instructions
{
    public class SetProcessAffinityEventHandler: ActionEventHandler
    {
        public SetProcessAffinityEventHandler(): base()
             { }

        /// <summary>
        /// The logger is named after this class's type, resolved by reflection when the type is
        /// initialized.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Creates the Signature object that describes the trigger)">
        /// <see cref="M:CalnoRix.ZalriVio.Instructions.OperationEventHandler.CreateSignatureBuilder" />.
        /// </summary>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            SignatureBuilder signatureBuilder = new SignatureBuilder();
            // The affinity parameter must be at least 1. When affinityString is non-empty,
            // WriteInputParam uses it instead and ignores affinity.
            signatureBuilder.In(new ActionParameter
            {
                Name = "affinity",
                ParameterType = ActionUIParameterType.Number,
                Validator = new NumberValidator { Low = 1 },
                Description = "Bitwise mask for enabled processors (processor i has the bit on ith position)"
            }
            ).In(new ActionParameter
            {
                Name = "affinityString",
                ParameterType = ActionUIParameterType.Text,
                Description = "Processor numbers, seperated by comma"
            });
            return signatureBuilder;
        }

        public override void WriteInputParam(UserInputEventArgs e)
        {
            string? sAffinityString = Convert.ToString(e.Parameters.GetValueOrDefault("affinityString"));
            // A missing or empty list falls back to copying the numeric affinity parameter as
            // entered.
            if (string.IsNullOrEmpty(sAffinityString))
            {
                e.CopyParam("affinity");
            }
            else
            {
                int processorNum;
                string[] processorNumbers = sAffinityString.Split(',');
                // Each entry is trimmed, entries that do not parse as Int32 are dropped, and each
                // remaining number n sets bit n. For "0, 2,x,3" the bits 1, 4 and 8 are ORed into
                // 13. A repeated number sets the same bit once, and a list with no valid entry
                // gives 0.
                long affinity = processorNumbers.Select(numString => new { numString, trimmed = numString.Trim() }).Where(originalAndTrimmed => Int32.TryParse(originalAndTrimmed.trimmed, out processorNum)).Select(originalAndTrimmed => 1L << Int32.Parse(originalAndTrimmed.trimmed)).Aggregate<long, long>(0, (current, num) => current | num);
                e.Config.SetProperty("affinity", affinity);
            }

            paProcessRecord? process = e.Record as paProcessRecord;

            // For a non-process record only the new affinity is written; processorsCount and
            // oldAffinity are left unset.
            if (process == null)
            {
                return;
            }

            RecordProperty processorCountProperty;

            // processorsCount is set only when the record's machine reports an iCPUCount property.
            if (process.oMachine.Properties.TryGetValue("iCPUCount", out processorCountProperty))
            {
                e.Config.SetProperty("processorsCount", processorCountProperty.Value);
            }

            //Set the old affinity
            ProcessAffinityClass processAffinity = process.oData.GetPropertyValue<ProcessAffinityClass>("sAffinity");
            // The current mask is read from the record's sAffinity property and stored as a long
            // next to the new mask.
            long affinityValue = (long)processAffinity.GetAffinity();
            e.Config.SetProperty("oldAffinity", affinityValue);
        }

        /// <summary>
        /// When overridden in a derived class, prepare the default property bag.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag ActionBag = base.CreateDefaultActionPropertyBag();
            try
            {
                ActionProperty prop = new ActionProperty("pid", ActionPropertyType.Int32, false, "The process id to kill.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("affinity", ActionPropertyType.String, false, "The new process affinity.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("oldAffinity", ActionPropertyType.Int32, false, "The old process affinity.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("processName", ActionPropertyType.Int32, false, "The process name.");
                ActionBag.AddOrEdit(prop);

                prop = new ActionProperty("processorsCount", ActionPropertyType.Int32, false, "The processors count.");
                ActionBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // Errors while building the bag are logged through log4net at Error level, and the
                // partial bag is returned.
                logger.Error(string.Format("Unexpected error occurred during prepare default bag for Set Process Affinity.\r\nError: {0}", ex.Message));
            }
            return ActionBag;
        }

        /// <summary>
        /// Used for applying action changes per action.
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
        {
            // Anything other than a non-empty ICollection of paRecord leaves the bag untouched.
            if (e.SelectedRecords is not ICollection<paRecord> recordsSelected || recordsSelected.Count <= 0)
            {
                return;
            }

            string executableNames = string.Empty;

            foreach (paRecord record in recordsSelected)
            {
                paProcessRecord? process = record as paProcessRecord;
                if (process == null)
                {
                    // Reaching a non-process record ends the method before any bag value is set.
                    return;
                }

                executableNames += "\"" + process.oData.sName + "\", ";
            }
            // For a.exe and b.exe the loop builds "a.exe", "b.exe", followed by a trailing comma
            // and space, which TrimEnd removes.
            executableNames = executableNames.TrimEnd(' ', ',');
            e.PropertyBag.TrySetValue("processName", executableNames);

            // The processor count comes only from the first selected record's machine.
            paProcessRecord? selectedProcess = recordsSelected.First() as paProcessRecord;
            if (selectedProcess == null)
            {
                return;
            }

            RecordProperty processorCountProperty;

            if (selectedProcess.oMachine.Properties.TryGetValue("iCPUCount", out processorCountProperty))
            {
                e.PropertyBag.TrySetValue("processorsCount", processorCountProperty.Value);
            }

            // The old affinity is read only for a single selection; with several records it is
            // reported as -1.
            long affinityValue = -1;
            if (recordsSelected.Count == 1)
            {
                ProcessAffinityClass processAffinity = selectedProcess.oData.GetPropertyValue<ProcessAffinityClass>("sAffinity");
                affinityValue = (long)processAffinity.GetAffinity();
            }
            e.PropertyBag.TrySetValue("oldAffinity", affinityValue);
        }

        /// <summary>
        /// Add the pid to the startup parameters
        /// </summary>
        /// <param name="e"></param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paProcessRecord? oProcess = e.Record as paProcessRecord;
            // Non-process records get no pid; the pid is set through the action's property bag.
            if (oProcess == null)
            {
                return;
            }

            e.Action.PropertyBag.TrySetValue("pid", oProcess.oData.iPID);
        }

        public override bool HasUIComponent
        {
            get { return true; }
        }
    }
}
