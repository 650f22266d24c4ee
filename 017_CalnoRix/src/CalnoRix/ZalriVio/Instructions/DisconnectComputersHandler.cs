/*
 * Runs the disconnect-computers action by loading the record the action targets and asking the
 * information source manager to disconnect it. If the manager is missing, or the record is absent
 * or not a paRepositoryRecord, it does nothing. Any exception is traced as an error and is not
 * rethrown.
 */
using System;
using CalnoRix.General;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.InformationSources;

namespace CalnoRix.ZalriVio.Instructions
{
	public class DisconnectComputersHandler : EngineActionHandler
	{
		#region CTOR
		public DisconnectComputersHandler() : base(){}
		#endregion

		public override void Run(paAction oAction)
		{
			try
			{
				IInformationSourceManager oInformationSourceManager = Engine.GetProvider<IInformationSourceManager>();

				paRepositoryRecord record = Engine.GetProvider<IRecordsDB>().GetRecordByObjectId(oAction.RecordId) as paRepositoryRecord;
				if(null != record && null != oInformationSourceManager)
				{
					oInformationSourceManager.Disconnect(record);
				}
			}
			catch(Exception ex)
			{
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "Unexpected error occurred during disconnect computer.\r\n" + sxDebug.GetRecursiveException(ex));
			}
		}
	}
}
