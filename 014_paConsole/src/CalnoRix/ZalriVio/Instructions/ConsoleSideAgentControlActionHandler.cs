/*
 * Carries out an agent-control request from the console. It reads the "opCode" property, loads the
 * machine record through the engine's records database, and dispatches to the matching
 * information-source call. That call returns a task, which is waited on synchronously. A setup
 * item that did not succeed becomes an exception carrying its description. Actions without an
 * integer opCode are ignored.
 */
using System;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using paConsole.UI;

namespace CalnoRix.ZalriVio.Instructions
{
    public class ConsoleSideAgentControlActionHandler : ConsoleSideActionHandler
    {
        #region Constructors

        public ConsoleSideAgentControlActionHandler()
        {
        }
        #endregion

        #region ConsoleSideActionHandler Overriden Methods

        public override void Run(paAction oAction)
        {
            object oOpCode = oAction.GetProperty("opCode");

            // Only a boxed int passes, which keeps the cast to AgentOperations from failing. The
            // 'is int' test already rejects null, and any other value makes Run return without
            // doing anything.
            if (oOpCode != null && oOpCode is int)
            {
                AgentOperations nOpCode = (AgentOperations)oOpCode;

                var engine = Engine;
                var recDb = engine.GetProvider<IRecordsDB>();
                var infoSrc = engine.GetProvider<IInformationSourceEngine>();

                // A missing record and a record that is not a machine record lead to the same
                // exception.
                var record = recDb.GetRecordByObjectId(oAction.RecordId) as paMachineRecord;

                if (record == null)
                {
                    throw new Exception("Record was not found.");
                }

                Task<paMachineSetupItem> res = null;

                switch (nOpCode)
                {
                    case AgentOperations.Start:
                        res = infoSrc.StartAgent(record);
                        break;
                    case AgentOperations.Stop:
                        res = infoSrc.StopAgent(record);
                        break;
                    case AgentOperations.Restart:
                        res = infoSrc.RestartAgent(record);
                        break;
                    case AgentOperations.Remove:
                        res = infoSrc.UninstallAgent(record);
                        break;
                    case AgentOperations.Upgrade:
                        res = infoSrc.UpgradeAgent(record);
                        break;
                    case AgentOperations.InstallAsMasterImage:
                        res = infoSrc.InstallAgentAsMasterImage(record);
                        break;
                    case AgentOperations.SetListeningPort:
                        int port = Convert.ToInt32(oAction.GetProperty("listeningport"));
                        // Only ports above 1024 are accepted. For example, 8080 is used, while
                        // 1024 throws. Convert.ToInt32 turns a missing property into 0, which is
                        // rejected too.
                        if (port > 1024)
                        {
                            res = infoSrc.ChangeAgentPort(record, port);
                        }
                        else
                        {
                            throw new ArgumentException("Invalid port value. Value must be greater than 1024");
                        }
                        break;
                    case AgentOperations.Deployment:
                        res = infoSrc.DeployAgent(record);
                        break;
                    case AgentOperations.DotNetDeployment:
                        res = infoSrc.DeployAgentWithDotnet(record);
                        break;
                }

                try
                {
                    // Result blocks the calling thread until the agent operation completes, and it
                    // wraps any task failure in an AggregateException.
                    var setupItem = res.Result;
                    if (setupItem.Success != eTestState.Success)
                    {
                        throw new Exception(setupItem.Description);
                    }
                }
                catch (AggregateException ex)
                {
                    // Flatten collapses nested aggregates into one level before rethrowing, so the
                    // thrown exception lists the inner failures directly.
                    throw ex.Flatten();
                }
            }
        }
        #endregion
    }
}
