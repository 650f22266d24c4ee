/*
 * Builds the disable-outbound-communication action. The bag gains visible Command and MachineFqdn
 * properties. On creation the action gets the fixed command text and, for machine records, the
 * machine FQDN. When the action succeeds, the handler looks up that machine by FQDN and submits a
 * tree update that clears its outbound-ready flag, waiting for the submission to finish.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using System;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DisableOutboundCommunicationEventHandler : EngineActionEventHandler
    {
        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(DisableOutboundCommunicationEventHandler));

        public override bool HasUIComponent
        {
            get
            {
                return false;
            }
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            var bag = base.CreateDefaultActionPropertyBag();

            try
            {
                var commandProperty = new ActionProperty(nameof(ActionProperties.Command), ActionPropertyType.Visible, true, "The command to run.");
                bag.AddOrEdit(commandProperty);

                var machineFqdnProperty = new ActionProperty(nameof(ActionProperties.MachineFqdn), ActionPropertyType.Visible, true, "The target machine FQDN");
                bag.AddOrEdit(machineFqdnProperty);

            }
            catch (Exception ex)
            {
                // A failure while adding properties is logged, and the inherited bag is still
                // returned.
                _log.Error("Unexpected error occurred during create property bag for DisableOutboundCommunication action:" + ex.Message);
            }

            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            e.Action.SetProperty(nameof(ActionProperties.Command), "DisableOutboundCommunication");

            // For records that are not paMachineRecord, the MachineFqdn property is left unset.
            if (e.Record is paMachineRecord record)
                e.Action.SetProperty(nameof(ActionProperties.MachineFqdn), record.FQDN);

            base.OnActionCreated(e);
        }

        public override void OnActionDone(paAction oAction)
        {
            if (oAction.eResult == eActionResult.Success)
            {
                // The literal "MachineFqdn" matches the nameof(ActionProperties.MachineFqdn) key
                // used when the property was set.
                string targetMachineFqdn = Convert.ToString(oAction.GetProperty("MachineFqdn"));
                ITreeItemUpdateDispatcher treeItemUpdateDispatcher = Engine.TreeItemUpdateDispatcher;
                cuComputerTreeItem machine = Engine.ComputersComponent.TryGetComputerByName(targetMachineFqdn);
                BatchFolderUpdate batchFolderUpdate = treeItemUpdateDispatcher.InitializeUpdate();

                batchFolderUpdate.UpdateItem(machine, c => { c.SetOutboundReady(false); });
                // Blocks the calling thread until SubmitChanges completes; results other than
                // Success skip the update entirely.
                treeItemUpdateDispatcher.SubmitChanges(batchFolderUpdate, true, null, false).GetAwaiter().GetResult();
            }
        }

        public override string GetActionTitle(string instructionId)
        {
            return "Disable Outbound Communication";
        }
    }
}
