/*
 * Sets up the cluster instruction. The default property bag gains integer Action and ConnectionID
 * slots. When an action is created, its instruction id is looked up in a static map and the
 * matching ClusterAction is stored as an integer in Action. The UI is switched off, so
 * GetUIComponent returns null, and OnActionDone does nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CalnoRix.ZalriVio.Client.Forms;
using System.Drawing.Design;
using CalnoRix.Designers;
using System.ComponentModel.Design;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.SmartConfig;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using System.Xml.Serialization;
using CalnoRix.ZalriVio.UI.Instructions;
using CalnoRix.Services;
using CalnoRix.Controls.Templates;
using RDPConnector.XenDesktop;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ClusterEventHandler : ActionEventHandler
    {
        /// <summary>
        /// Maps instruction ids to the cluster operation each one performs; there is a single
        /// entry, mapped to Failover.
        /// </summary>
        private static Dictionary<string, ClusterAction> s_actionMap = new Dictionary<string, ClusterAction>()
        {
            { "B3DEC86A-3A18-4A44-A29E-F693F4015FB7", ClusterAction.Failover },
        };


        public override bool HasUIComponent
        {
            get
            {
                //Disable Cluster Failover UI
                return false;
            }
        }

        public override IActionUIComponent GetUIComponent()
        {
            return null;
        }

        public override ActionPropertyBag CreateDefaultActionPropertyBag()
        {
            ActionPropertyBag bag = base.CreateDefaultActionPropertyBag();
            bag.AddOrEdit(new ActionProperty("Action", ActionPropertyType.Integer, false, "The Cluster Operation."));
            bag.AddOrEdit(new ActionProperty("ConnectionID", ActionPropertyType.Integer, false, "The Connection ID."));
            return bag;
        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            // The indexer throws KeyNotFoundException for any InstructionId that is not in
            // s_actionMap, so a new cluster instruction needs an entry in the map.
            var clusterAction = s_actionMap[InstructionId];
            // The enum is stored as its integer to match the Integer type that
            // CreateDefaultActionPropertyBag declares for Action.
            e.Action.SetProperty("Action", (int)clusterAction);
        }

        public override void OnActionDone(paAction oAction)
        {
        }
    }
}
