/*
 * Creates the AWS screenshot action. GetActionProperties fills the connection, instance and
 * credential details, then Command is set to the screenshot value and the base adds event
 * credentials. A false result stops creation quietly.
 */
using System;
using CalnoRix.ZalriVio.Client.Records.AWS;

namespace CalnoRix.ZalriVio.Instructions.AWS
{
    public class GetScreenshotInstanceEventHandler : AWSActionEventHandler
    {
        /// <summary>
        /// Default constructor 
        /// </summary>
        public GetScreenshotInstanceEventHandler()
        {

        }

        public override void OnActionCreated(ActionCreatedEventArgs e)
        {
            if (!GetActionProperties(e)) return;
            e.Action.SetProperty("Command", GetScreenshotCommand);
            base.OnActionCreated(e);
        }
        public override string GetActionTitle(string instructionId)
        {
            return "Get Instance Screenshot";
        }
    }
}
