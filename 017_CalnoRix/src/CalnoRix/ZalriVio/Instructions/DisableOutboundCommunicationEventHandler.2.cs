/*
 * Defines the action that turns off outbound communication for one machine. When the action is
 * created, it stamps the command name and the target machine's FQDN. After a successful run, it
 * finds that computer in the engine's tree and marks it as not outbound-ready. It then submits the
 * tree update and waits for it to finish. Failed results leave the tree unchanged.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using log4net;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableOutboundCommunicationEventHandler : EngineActionEventHandler
    {
        static ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Instructions.DisableOutboundCommunicationEventHandler");

        public override bool HasUIComponent => false;

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();

            try
            {
                // The command we want to use:
                ActionProperty command = new ActionProperty("Command", ActionPropertyType.IsConfigurable, true, "The command to run.");
                // The defaults come from the base, and Command and MachineFqdn are then added
                // through AddOrEdit.
                bag.AddOrEdit(command);

                // The target agent's FQDN:
                ActionProperty machineFqdn = new ActionProperty("MachineFqdn", ActionPropertyType.IsConfigurable, true, "The target machine FQDN");
                bag.AddOrEdit(machineFqdn);
            }
            catch (Exception t)
            {
                Log.Error("Unexpected error occurred during create property bag for DisableOutboundCommunication action:" + t.Message);
            }

            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty("Command", "DisableOutboundCommunication");

            // MachineFqdn is set only when the record is a paMachineRecord. For any other record,
            // the property keeps its default.
            if (e.Record is paMachineRecord machineRecord)
            {
                e.Action.SetProperty("MachineFqdn", machineRecord.FQDN);
            }

            base.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            if (oAction.eResult == eActionResult.Success)
            {
                // Convert.ToString turns a null property into an empty string. The lookup below
                // then uses that empty name.
                string targetMachineFqdn = Convert.ToString(oAction.GetProperty("MachineFqdn"));

                ITreeItemUpdateDispatcher update = Engine.TreeItemUpdateDispatcher;

                cuComputerTreeItem machine = Engine.ComputersComponent.TryGetComputerByName(targetMachineFqdn);
                BatchFolderUpdate batchUpdate = update.InitializeUpdate();

                // A single item update sets the outbound-ready flag to false inside the batch.
                batchUpdate.UpdateItem(machine, item => item.SetOutboundReady(false));

                // The call blocks on the async submit until the tree change has been applied.
                update.SubmitChanges(batchUpdate, true, null, false).GetAwaiter().GetResult();
            }
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable Outbound Communication";
        }
    }
}
