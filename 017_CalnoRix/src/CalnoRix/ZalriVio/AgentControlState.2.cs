/*
 * Holds the state of one agent control operation on a connection: the operation, the client state
 * to return to, restart and reconnect markers, and the header text and image shown for it. A
 * constant identifier string is chosen per operation and serves both the permission check and the
 * image lookup. The restore state falls back to StartingState until SetRestoreState is called.
 */
using System;
using System.Drawing;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio
{
    public partial class AgentControlState : paMachineSetupItem
    {
        public AgentControlState(Guid connectionId, AgentOperations op)
        {
            this.Guid = connectionId;
            this.OperationType = op;
        }
        /// <summary>
        /// The separate flag lets a stored state equal to the enum's default still count as set.
        /// </summary>
        public void SetRestoreState(eClientState state)
        {
            restoreState = state;
            isRestoreStateSet = true;
        }
        public eClientState GetRestoreState()
        {
            if (isRestoreStateSet)
            {
                return restoreState;
            }
            // Reached only when SetRestoreState has never been called on this instance.
            return StartingState;
        }
        public bool NeedRestart
        {
            get => needRestart;
            set => needRestart = value;
        }
        public DateTime ReconnectingFrom
        {
            get => reconnectingFrom;
            set => reconnectingFrom = value;
        }
        /// <summary>
        /// Returns at once for operations with no identifier, such as Deployment; otherwise has the
        /// security policy factory evaluate the identifier against this item's securable record.
        /// </summary>
        public void EvaluatePermissions()
        {
            var sopString = GetStringSOP();

            if (string.IsNullOrEmpty(sopString))
            {
                //if this is the case then consider the operation permitted to all users
                return;
            }

            var rt = SecurityItem.SecurableRecord;

            CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyFactory.Instance.EvaluateRightOrCustomPermission(rt, sopString, null, null);
        }

        /// <summary>
        /// Yields string.Empty for any operation not listed, such as Deployment, so a new operation
        /// needs an entry here to be permission-checked.
        /// </summary>
        private string GetStringSOP()
        {
            string sop = string.Empty;
            switch(OperationType)
            {
                case AgentOperations.Start: sop = "7dc89daa-18f0-4bb7-a943-9fb62b22d034"; break;
                case AgentOperations.Stop: sop = "5406adc5-beb5-466d-8f27-5c66848be2d3"; break;
                case AgentOperations.Restart: sop = "5ee8a81d-a46d-4feb-b445-499215c6adff"; break;
                case AgentOperations.Remove: sop = "e978deb1-e425-4a1e-9efc-592a3dfa56df"; break;
                case AgentOperations.Upgrade: sop = "89db61ca-b533-4ffe-af41-42f79dd452fe"; break;
                case AgentOperations.InstallAsMasterImage: sop = "dd8a2070-9d4d-4c97-b4b1-3933c42a31ab"; break;
                case AgentOperations.SetListeningPort: sop = "c714624c-4511-4d28-a33f-82d3cd83abc5"; break;
                case AgentOperations.SetOutboundCommunication: sop = "7442072a-b354-45f2-9c08-ab8da928f0f4"; break;
                case AgentOperations.DisableOutboundCommunication: sop = "182c73fd-de1a-4d97-866b-8cf37a54d0ff"; break;
            }
            return sop;
        }

        /// <summary>
        /// Operations outside the switch, such as SetOutboundCommunication, return the generic text
        /// directly and never get the Failed suffix.
        /// </summary>
        public override string GetHeaderText()
        {
            string sOperation = "";
            switch (this.OperationType)
            {
                case AgentOperations.Start:
                    sOperation = "Starting Agent";
                    break;
                case AgentOperations.Stop:
                    sOperation = "Stopping Agent";
                    break;
                case AgentOperations.Restart:
                    sOperation = "Restarting Agent";
                    break;
                case AgentOperations.Remove:
                    sOperation = "Removing Agent";
                    break;
                case AgentOperations.Upgrade:
                    sOperation = "Updating Agent Version";
                    break;
                case AgentOperations.InstallAsMasterImage:
                    sOperation = "Installing Agent as Master Image";
                    break;
                case AgentOperations.SetListeningPort:
                    sOperation = "Changing Listening Port";
                    break;
                case AgentOperations.Deployment:
                    sOperation = "Deploying Agent";
                    break;
                default:
                    return "Performing Agent Control Operation";
            }

            // Added only when the operation has stopped and Success is Failed: a finished failed
            // Stop reads "Stopping Agent Failed", a running one "Stopping Agent".
            if (IsRunning == false && Success != eTestState.NONE && Success == eTestState.Failed)
                sOperation = sOperation + " Failed";

            return sOperation;
        }

        public override Image GetOperationImage()
        {
            // Uses the permission identifier as the image key, so every operation mapped to
            // string.Empty looks up the same key.
            return ZalriVio.Instructions.InstructionFactory.CreateFactory().ImageProvider.GetInstructionImage(GetStringSOP());
        }        
    }
}
