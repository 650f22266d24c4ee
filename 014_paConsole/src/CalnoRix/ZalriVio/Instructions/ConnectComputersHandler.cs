/*
 * Looks up the record with the action's RecordId in the records database and, when it is a
 * paRepositoryRecord and an information source manager provider exists, asks that manager to
 * connect to it. Any exception is traced as an error with its full recursive detail and is not
 * rethrown.
 */
namespace CalnoRix.ZalriVio.Instructions
{
    using System;

    using System.Diagnostics;

    using CalnoRix.ZalriVio.Client.Adapters;
    using CalnoRix.ZalriVio.Client.InformationSources;
    using CalnoRix.ZalriVio.Client.Records;
    using CalnoRix.ZalriVio.Client.Records.DB;
    using CalnoRix.General;

    /// <summary>
    /// Action handler: connect to computer.
    /// </summary>
    public class ConnectComputersHandler : EngineActionHandler
    {
        public ConnectComputersHandler()
            : base()
        {
        }

        public override void Run(paAction oAction)
        {
            try
            {
                IInformationSourceManager informationSourceManager = this.Engine.GetProvider<IInformationSourceManager>();
                paRepositoryRecord oRecord = this.Engine.GetProvider<IRecordsDB>().GetRecordByObjectId(oAction.RecordId) as paRepositoryRecord;

                // The record is null when the id is unknown or the record is of another type, and
                // then nothing is connected.
                if (oRecord != null && informationSourceManager != null)
                {
                    informationSourceManager.Connect(oRecord);
                }
            }
            catch (Exception ex)
            {
                sxTrace.WriteEvent(
                    TraceEventType.Error,
                    "Unexpected error occurred during connect computer.\r\n" + sxDebug.GetRecursiveException(ex));
            }            
        }
    }
}
