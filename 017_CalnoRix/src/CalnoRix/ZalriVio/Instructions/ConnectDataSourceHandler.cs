/*
 * Holds an engine-side connect handler and a client-side disconnect handler. The connect handler
 * looks up the record named by the action's RecordId. It connects that record through the
 * information source manager only if the record is a repository record and the manager provider
 * exists. Any exception is written as an error trace instead of propagating. The disconnect
 * handler only hides its operation from the progress bar.
 */
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.RepositoryProviders;
using CalnoRix.ZalriVio.Schema.Types;
using System;
using System.Diagnostics;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Instructions
{
	public class ConnectComputersHandler : EngineActionHandler
	{
		public ConnectComputersHandler() : base() { }

		public override void Run(paAction oAction)
		{
			try
			{
				var monitorManagementProvider = Engine.GetProvider<IInformationSourceManager>();
				// The as-cast yields null for any record that is not a repository record, so such
				// actions end silently.
				var activeRepository = Engine.GetProvider<IRecordsDB>().GetRecordByObjectId(oAction.RecordId) as paRepositoryRecord;
					
				if (activeRepository == null) return;

				if (monitorManagementProvider != null)
					monitorManagementProvider.Connect(activeRepository);
			}
			catch (Exception unexpectedError)
			{
				sxTrace.WriteEvent(TraceEventType.Error, "Unexpected error occurred during connect computer.\r\n" + sxDebug.GetRecursiveException(unexpectedError));
			}
		}
	}

	public class DisconnectComputersEventHandler : ActionEventHandler
	{
		public DisconnectComputersEventHandler() : base() { }

		public override void OnActionInvokedOnSelectedRecords(ActionInvokedOnSelectedRecordsEventArgs e)
		{
			// No need to track the progress of these actions.
		    e.Operation.DismissFromActionProgressBar = true;
		}

		/// <summary>
		/// Return the value that indicates if the event handler support UI modification
		/// </summary>
		public override bool HasUIComponent
		{
			get { return false; }
		}
	}
}
