using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Desktops;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.VMware;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;
using CalnoRix.General;
using CalnoRix.Security;
using CalnoRix.Windows.Credentials;
using Log = log4net.ILog;
using LogManager = log4net.LogManager;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    ///     Represents a simple base class for power management actions.
    /// </summary>
    public class VMPowerManagementBaseEventHandler : EngineActionEventHandler
    {
        /// <summary>
        ///     The logger.
        /// </summary>
        public static readonly Log log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.ActionHandler");

        /// <summary>
        ///     The key chain item.
        /// </summary>
        protected KeyChainItem _keyChainItem;

        /// <summary>
        ///     Gets a value whether this action has a UI component associated with it.
        /// </summary>
        public override bool HasUIComponent
        {
            // No configuration UI is needed because credentials are gathered through the signature
            // builder and the credential prompt.
            get { return false; }
        }

        /// <summary>
        ///     Method for creating the default bag of properties on the executing server side.
        ///     Since it's server side property they don't need to be serailizable.
        /// </summary>
        /// <returns></returns>
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            // Properties are added before the base ones so that the names defined here win over
            // any base property with the same name.
            var newPropBag = new ActionPropertyBag();
            try
            {
                var operation = new ActionProperty("operation", ActionPropertyType.Int, false,
                    "The VM Power Management Operation.");
                newPropBag.AddOrEdit(operation);

                var id = new ActionProperty("id", ActionPropertyType.Int, false, "The VM host id.");
                newPropBag.AddOrEdit(id);

                var vmid = new ActionProperty("vmid", ActionPropertyType.Int, false, "The VM id.");
                newPropBag.AddOrEdit(vmid);

                var vmuuid = new ActionProperty("vmuuid", ActionPropertyType.Int, false, "The VM uuid.");
                newPropBag.AddOrEdit(vmuuid);

                // Base properties are merged only when their lower-cased name is not already
                // present, so the VM keys above are never overwritten.
                foreach (var prop in base.CreateDefaultActionPropertyBag().Values)
                    if (!newPropBag.ContainsKey(prop.Name.ToLower()))
                        newPropBag.AddOrEdit(prop);
            }
            catch (Exception ex)
            {
                // A failure is logged, and the bag is still returned with whatever properties were
                // added before the error.
                sxTrace.WriteEvent(TraceEventType.Warning,
                    "Unexpected error occurred during create propety bag for VM Power Management./r/nError: " +
                    ex.Message);
            }

            return newPropBag;
        }

        /// <summary>
        ///     Gets the virtual machine record.
        /// </summary>
        /// <param name="records">The records.</param>
        /// <returns>paVirtualMachineRecord.</returns>
        /// <exception cref="ActionAbortedException">Operation aborted: records not found</exception>
        protected paVirtualMachineRecord GetVirtualMachineRecord(IEnumerable records)
        {
            // Only the first selected record is used, so a multi-selection yields the VM of the
            // first record alone.
            var record = GetFirstItem(records);
            if (record == null) throw new ActionAbortedException("Operation aborted: records not found");

            // The VM is found through the "VMs" association of the selected record. Cast throws if
            // an associated record is of another type.
            var vmRecord =
                recordsDB.AssociationManager.FindAssoicatedRecords(record, "VMs").Cast<paVirtualMachineRecord>()
                    .FirstOrDefault() as
                    paVirtualMachineRecord;

            // Both a missing first record and a missing associated VM abort with the same message.
            if (vmRecord == null) throw new ActionAbortedException("Operation aborted: records not found");

            return vmRecord;
        }

        /// <summary>
        /// Returns null for an empty sequence or a first item that is not a paRecord. Any exception
        /// from enumeration also yields null rather than propagating.
        /// </summary>
        private paRecord GetFirstItem(IEnumerable records)
        {
            try
            {
                var enumerator = records.GetEnumerator();
                // When MoveNext returns false, Current is either undefined or throws, and the
                // catch then turns that into null.
                var result = enumerator.MoveNext();
                return enumerator.Current as paRecord;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        ///     Invoked when the client requests validation of all selected records according to their atomic type as
        ///     should be specified in the configuration.
        /// </summary>
        /// <param name="e"></param>
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            // Non-VM records are dropped silently, and the action is cancelled only when nothing
            // is left.
            var validRecords = new List<paRecord>();
            foreach (paRecord record in e.AtomicRecords)
                if (record is paVirtualMachineRecord)
                    validRecords.Add(record);

            e.AtomicRecords = validRecords;
            if (validRecords.Count <= 0) e.Cancel = true;
        }

        /// <summary>
        ///     Invoked when the client requests the validation of a single atomic record.
        /// </summary>
        /// <param name="record"></param>
        /// <returns></returns>
        public override bool ValidateSingleAtomicRecord(object record)
        {
            return record is paVirtualMachineRecord;
        }


        /// <summary>
        ///     <para>
        ///         This method gets invoked when an action was created on client side and sent to server execution. Since the
        ///         action hasn't
        ///         been queued for execution yet it is still possible to cancel it. Note that multiple invocations of this method
        ///         may occur in
        ///         order to support multiple instances of atoimc records being run on (on the client side).
        ///     </para>
        /// </summary>
        /// <param name="e">Provides contextual data about the action</param>
        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // Records that are not paRecord cancel the action before any properties are written.
            var record = e.Record as paRecord;
            if (record == null)
            {
                e.Cancel = true;
                return;
            }

            // Credentials are optional. When they are given, the password travels on the action
            // only in AES-encrypted form.
            if (e.UserCreds != null)
            {
                var cryptor = new AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                e.Action.AddOrSetProperty("impersonationPassword", cryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
            }

            // This cast can yield null for a paRecord that is not a VM, and the next line then
            // dereferences it.
            var workerRecord = e.Record as paVirtualMachineRecord;

            // The "id" property carries the hypervisor GUID as text, although the bag declares it
            // as Int.
            e.Action.SetProperty("id", workerRecord.Hypervisor.oGuid.ToString());
            // vmid is the the vmWare virtual machine record id.
            e.Action.SetProperty("vmid", workerRecord.GetCollectionId().ToString());
            // vmuuid is internally the the ZalriVio ID.
            RecordProperty recordProperty;
            // "vmuuid" is set only when the VMID property and its value are both present.
            // Otherwise it keeps its default.
            if (workerRecord.Properties.TryGetValue("VMID", out recordProperty))
                if (recordProperty != null)
                    if (recordProperty.Value != null)
                        e.Action.SetProperty("vmuuid", recordProperty.Value.ToString());

            // Actions with this instruction id never register a machine for disconnect, so
            // OnActionDone must skip them in the same way.
            if
                (string.Compare(e.Action.InstructionId, @"F1AB6FEB-D82C-44CE-9E14-46BD101AC3EF",
                    StringComparison.OrdinalIgnoreCase) !=
                 0) // skip the installer check
                VMPowerManager.AddMachineForDisconnect(e, record, recordsDB);
        }

        /// <summary>
        ///     Invoked when the client recieved the results of the run of this action. This gets invoked once per run.
        ///     In the case of a single run (a single atomic record selected by the user) the action parameters are up to date,
        ///     otherwise
        ///     this should be considered into the handle as well.
        /// </summary>
        /// <param name="oAction"></param>
        public override void OnActionDone(paAction oAction)
        {
            // The same instruction id is excluded here so that the disconnect bookkeeping stays
            // paired with OnActionCreated.
            if
                (string.Compare(oAction.InstructionId, @"F1AB6FEB-D82C-44CE-9E14-46BD101AC3EF",
                    StringComparison.OrdinalIgnoreCase) !=
                 0) // skip the installer check
                if (oAction.eExecutionStatus == eActionState.Done)
                {
                    // Machines are disconnected only on a successful completion. Any other outcome
                    // just drops the pending entry.
                    if (oAction.eResult == eActionResult.Success)
                        VMPowerManager.DisconnectMachines(oAction, recordsDB);
                    else
                        VMPowerManager.RemoveAction(oAction);
                }
                else
                {
                    // Actions that are not in the Done state also release their pending entry, so
                    // no registration is left behind.
                    VMPowerManager.RemoveAction(oAction);
                }
        }

        /// <summary>
        ///     Creates the input parameter signature to display to the user.
        ///     By the time this method is invoked the atomic records the signature is validated against had been already validated
        ///     by their
        ///     <see cref="ValidateAtomicRecords" />
        ///     implementation and are guaranteed to be valid for this command.
        /// </summary>
        /// <returns></returns>
        public override ISignatureBuilder CreateSignatureBuilder()
        {
            return new SignatureBuilder().WithCreds("creds");
        }
    }
}
