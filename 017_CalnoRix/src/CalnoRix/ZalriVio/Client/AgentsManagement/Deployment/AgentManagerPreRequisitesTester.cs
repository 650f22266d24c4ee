/*
 * Runs the checks needed before an agent manager is deployed to a remote machine: first a ping
 * check, then a WMI check. Both checks go through one tester object, which is bound to the remote
 * machine name and user context taken from the process control. TestPreRequisites runs the checks
 * in that order and stops at the first failure, handing that check's message back to the caller.
 * Each check has its own skip switch in the machine setup item, and every failure is logged to
 * both loggers.
 */
using System;
using log4net;
using CalnoRix.ZalriVio.Client.AgentManager;
using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Deployment
{
    public class AgentManagerPreRequisitesTester : AgentPrerequisiteTester
    {
        private readonly paEventLog _eventLog;
        protected static readonly ILog log = LogManager.GetLogger("AgentManagerPreRequisitesTester");
        protected static readonly ILog log_CAM = LogManager.GetLogger("AgentManagerDeployment");

        public AgentManagerPreRequisitesTester(AgentManagerProcessControl _processControl, paMachineSetupItem _oState, IAgentChannelFactory _channelFactory) : base(_processControl, _oState, _channelFactory)
        {
            oProcessControl = _processControl;
            oState = _oState;
            oTester = new paPreRequisitesTester(_processControl.sRemoteMachine, _processControl.oUserContext);
            // The five-second timeout is set on the tester here, before any check can run.
            oTester.oTimeout = new TimeSpan(0, 0, 5);
            channelFactory = _channelFactory;
            _eventLog = new paEventLog(string.Empty);
        }

        public paEventLog EventLog { get { return _eventLog; } }

        public bool TestPreRequisites(out string failureMessage, out int eventId)
        {
            log_CAM.Debug("Agent Manager TestPreRequisites start - " + (!String.IsNullOrEmpty(oState.FQDN) ? oState.FQDN : oState.ComputerName));
            failureMessage = string.Empty;
            // eventId is set to 1403 before any check and is never changed afterwards, so callers
            // get the same value on success and on failure; only failureMessage tells which check
            // failed.
            eventId = 1403;

            // Ping runs first. When it fails, the WMI check is never attempted and failureMessage
            // holds the ping message.
            if (!PrerequisitesPingTest(out failureMessage))
            {
                log_CAM.Debug("Ping test failed - " + (!String.IsNullOrEmpty(oState.FQDN) ? oState.FQDN : oState.ComputerName));
                return false;
            }

            if (!PrerequisitesWMITest(out failureMessage))
            {
                log_CAM.Debug("WMI test failed - " + (!String.IsNullOrEmpty(oState.FQDN) ? oState.FQDN : oState.ComputerName));
                return false;
            }

            log_CAM.Debug("Agent Manager TestPreRequisites end - " + (!String.IsNullOrEmpty(oState.FQDN) ? oState.FQDN : oState.ComputerName));

            return true;
        }

        /// <summary>
        /// Tests whether the environment satisfies the PreRequisites needed for Agent Manager deployment (WMI)
        /// </summary>
        /// <returns>True if the environment passes the test, False otherwise</returns>
        protected bool PrerequisitesWMITest(out string failureMessage)
        {
            failureMessage = string.Empty;

            // SkipPreRequisites bypasses only this WMI check; the ping check reads its own Ping
            // test state instead.
            if (oState.SkipPreRequisites)
            {
                return true;
            }

            string message;
            if (!oTester.TestWMI(out message))
            {
                // Falls back to a fixed text when the tester reports failure without a message, so
                // a failed check never leaves failureMessage empty.
                failureMessage = string.IsNullOrEmpty(message) ? "Validating WMI availability failed" : message;
                log.Error(failureMessage);
                log_CAM.Error(failureMessage);

                return false;
            }

            return true;
        }

        protected bool PrerequisitesPingTest(out string failureMessage)
        {
            failureMessage = string.Empty;
            // Any Ping state other than Skip runs the test.
            if (oState.Ping != eTestState.Skip)
            {
                string message;
                if (!oTester.TestPing(out message))
                {
                    failureMessage = string.IsNullOrEmpty(message) ? "Ping test failed" : message;
                    log.Error(failureMessage);
                    log_CAM.Error(failureMessage);
                    return false;
                }
            }

            return true;
        }
    }
}
