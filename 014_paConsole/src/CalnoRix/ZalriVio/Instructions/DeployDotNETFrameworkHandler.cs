/*
 * Looks up the machine record targeted by the action and asks the information-source engine to
 * deploy the agent with .NET onto it. Every exception, including the one for a missing record, is
 * caught and written to the trace as an error rather than passed to the caller.
 */
using System;
using System.Diagnostics;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
    public class DeployDotNETFrameworkHandler : EngineActionHandler
    {
        public DeployDotNETFrameworkHandler()
        {
        }
        public override void Run(paAction oAction)
        {
            try
            {
                ISystem oEngine = this.Engine;
                IRecordsDB oRecordsDB = oEngine.GetProvider<IRecordsDB>();
                IInformationSourceEngine oInformationSourceEngine = oEngine.GetProvider<IInformationSourceEngine>();

                Client.Records.paMachineRecord oMachine = oRecordsDB.GetRecordByObjectId(oAction.RecordId) as Client.Records.paMachineRecord;

                // The as-cast also gives null when the record exists but is not a machine, so both
                // cases reach this throw and end up logged by the catch below.
                if (oMachine == null)
                {
                    throw new Exception("Record was not found.");
                }

                oInformationSourceEngine.DeployAgentWithDotnet(oMachine);
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during Deploy .NET Framework.\r\n" + sxDebug.GetRecursiveException(ex));
            }
        }
    }
}
