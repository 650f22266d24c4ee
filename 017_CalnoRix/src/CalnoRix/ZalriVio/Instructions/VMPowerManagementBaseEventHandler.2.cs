/*
 * Shared base for the VM power handlers. Validation narrows records to virtual machines.
 * OnActionCreated adds encrypted impersonation credentials and the hypervisor and VM identifiers
 * to the action, and records the machine with VMPowerManager. OnActionDone later either
 * disconnects the recorded machines or drops them. Subclasses set the operation property before
 * calling OnActionCreated, and both VMPowerManager steps are skipped for one instruction id,
 * compared case-insensitively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Instructions.VMPowerManagement;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.StoreQueries;
using CalnoRix.General;
using CalnoRix.Security;

namespace CalnoRix.ZalriVio.Instructions
{
    public class VMPowerManagementBaseEventHandler : EngineActionEventHandler
    {
        static VMPowerManagementBaseEventHandler()
        {
            log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.ActionHandler");
        }

        #region Properties
        public override bool HasUIComponent
        {
            get { return false; }
        }
        #endregion

        #region Methods
        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag Bag = new ActionPropertyBag();
            try
            {
                ActionProperty Action = new ActionProperty("operation", ActionPropertyType.Enumerator, false, "The VM Power Management Operation.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("id", ActionPropertyType.Enumerator, false, "The VM host id.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("vmid", ActionPropertyType.Enumerator, false, "The VM id.");
                Bag.AddOrEdit(Action);

                Action = new ActionProperty("vmuuid", ActionPropertyType.Enumerator, false, "The VM uuid.");
                Bag.AddOrEdit(Action);

                // A base default is added only when its lower-cased name is not already present,
                // so the four VM properties above keep their own definitions.
                foreach (ActionProperty P in base.CreateDefaultActionPropertyBag().Values)
                {
                    if (!Bag.ContainsKey(P.Name.ToLower()))
                    {
                        Bag.AddOrEdit(P);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Errors are traced as a warning, and the partial bag is returned.
                sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, string.Concat("Unexpected error occurred during create propety bag for VM Power Management./r/nError: ", Ex.Message));
            }
            return Bag;
        }

        protected paVirtualMachineRecord GetVirtualMachineRecord(IEnumerable records)
        {
            // Only the first selected record is used.
            paRecord record = GetFirstItem(records);
            if (record == null)
            {
                throw new ActionAbortedException("Operation aborted: records not found");
            }

            // The first record associated under "VMs" is taken. Cast throws if that record is not
            // a paVirtualMachineRecord, and finding none aborts the action.
            paVirtualMachineRecord parentRecord = recordsDB.AssociationManager.FindAssoicatedRecords(record, "VMs").Cast<paVirtualMachineRecord>().FirstOrDefault();
            if (parentRecord == null)
            {
                throw new ActionAbortedException("Operation aborted: records not found");
            }

            return parentRecord;
        }
        private paRecord GetFirstItem(IEnumerable records)
        {
            try
            {
                IEnumerator cur = records.GetEnumerator();
                // The result of MoveNext is not checked. A null sequence, or a Current that throws
                // on an empty one, lands in the catch and returns null. A first item that is not a
                // paRecord also gives null.
                cur.MoveNext();
                return cur.Current as paRecord;
            }
            catch
            {
                return null;
            }
        }
        public override void ValidateAtomicRecords(AtomicRecordValidationEventArgs e)
        {
            List<paRecord> AR = new List<paRecord>();
            // The foreach casts every element to paRecord, so an element of another type throws.
            // Only virtual machine records are kept, and an empty result cancels the action.
            foreach (paRecord record in e.AtomicRecords)
            {
                if (record is paVirtualMachineRecord)
                {
                    AR.Add(record);
                }
            }

            e.AtomicRecords = AR;
            if (AR.Count <= 0)
            {
                e.Cancel = true;
            }
        }
        public override bool ValidateSingleAtomicRecord(object record)
        {
            return record is paVirtualMachineRecord;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            paRecord record = e.Record as paRecord;
            if (record == null)
            {
                e.Cancel = true;
                return;
            }
            // Credentials are added only when present, and the password reaches the action only
            // after AESStringEncryptor.Encrypt.
            if (e.UserCreds != null)
            {
                var encryptor = new AESStringEncryptor();
                e.Action.AddOrSetProperty("impersonationUserName", e.UserCreds.UserName);
                e.Action.AddOrSetProperty("impersonationPassword", encryptor.Encrypt(e.UserCreds.GetPlainPassword()));
                e.Action.AddOrSetProperty("impersonationDomain", e.UserCreds.UserDomain);
            }

            // This relies on the record being a paVirtualMachineRecord, the only type that
            // ValidateAtomicRecords and ValidateSingleAtomicRecord let through.
            paVirtualMachineRecord parentRecord = e.Record as paVirtualMachineRecord;
            e.Action.SetProperty("id", parentRecord.Hypervisor.oGuid.ToString());
            e.Action.SetProperty("vmid", parentRecord.GetCollectionId().ToString());
            RecordProperty prop;
            // vmuuid is set only when a VMID property exists with a non-null value.
            if (parentRecord.Properties.TryGetValue("VMID", out prop) && prop != null && prop.Value != null)
            {
                e.Action.SetProperty("vmuuid", prop.Value.ToString());
            }

            // adding to action properties so that we can remove it from the list later
            // no need to reset the machine if the power operation was power on
            if (string.Compare(e.Action.InstructionId, "F1AB6FEB-D82C-44CE-9E14-46BD101AC3EF", true) != 0)
            {
                // do not add machines after the action is completed, only before the action is completed
                VMPowerManager.AddMachineForDisconnect(e, record, recordsDB);
            }
        }

        public override void OnActionDone(paAction oAction)
        {
            // reset the machine only if the power operation is not powr on
            if (string.Compare(oAction.InstructionId, "F1AB6FEB-D82C-44CE-9E14-46BD101AC3EF", true) != 0)
            {
                // Only an action that is done and successful disconnects the recorded machines,
                // and any other status or result discards them.
                if (oAction.eExecutionStatus == eActionState.Done && oAction.eResult == eActionResult.Success)
                {
                    VMPowerManager.DisconnectMachines(oAction, recordsDB);
                }
                else
                {
                    // power operation didn't succeed, no need to keep the machines from recorded actions
                    VMPowerManager.RemoveAction(oAction);
                }
            }
        }

        public override ISignatureBuilder CreateSignatureBuilder()
        {
            // The signature carries a single credentials entry, named creds, with no value.
            return new SignatureBuilder().WithCreds("creds", null);
        }
        #endregion
    }
}
