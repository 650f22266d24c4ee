/*
 * Creates the AWS start action. GetActionProperties fills the target agent, region, URL, instance
 * id and credentials, then Command is set to Start and the base OnActionCreated runs. Unlike stop
 * and reboot, no machine is registered for disconnection.
 */
using System;
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.Security;
using libCalnoRixCommonLIB;

namespace CalnoRix.ZalriVio.Instructions.AWS
{
    public class StartInstanceEventHandler : AWSActionEventHandler
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public StartInstanceEventHandler()
        {

        }

        public override  void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;
            e.Action.SetProperty("Command", StartCommand);
            base.OnActionCreated(e);
        }


        public override string GetActionTitle(string instructionId)
        {
            return "Start Instance";
        }
    }
}
