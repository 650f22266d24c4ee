/*
 * Keeps the "Accounts" and "ProcessGroups" record sets in step with groupings of the "Processes"
 * records. StartObserving creates two grouping observables, keyed on the AccountGuid and
 * ExeutableGuid properties, and attaches add and remove handlers to each. It then activates both
 * and adds them to components. When a group appears, a record keyed by the group key is created
 * under the repository root folder and added. When a group disappears, the record with that key is
 * removed.
 */
using LicenseProtection;
using log4net;
using Microsoft.Win32;
using paCommon.Core.Client.Items;
using CalnoRix.Common.Lib;
using CalnoRix.ZalriVio.Client.Objects;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Utils;
using CalnoRix.ZalriVio.Store;
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Observables;
namespace CalnoRix.ZalriVio.Client.Records
{
    public class ProcessAggObserver : DBObserver
	{
		private object _CreateLock = new object();
		IRecordsDB _recordsDB;
		IRepositoryTree _Tree;

		public ProcessAggObserver(IRecordsDB recordsDB, IRepositoryTree tree)
		{
			_recordsDB = recordsDB;
			_Tree = tree;
		}

		private static readonly ILog _Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		public void AppendAddAccountsEvent(GroupEventArgs args)
		{
			// A group raised by a Linux process record gets no account record, but the remove
			// handler has no such check and still calls RemoveRecord for its key.
			if (args.TriggeringRecord is paLinuxProcessRecord)
			{
				return;
			}

			var exeg = args.GroupKey;
			// The group key's string form becomes the record key, which is the same string
			// AppendRemoveAccountsEvent later passes to RemoveRecord, so both must format the key
			// identically.
			var osRecord = _recordsDB.CreateCreationParams("Accounts", exeg.ToString()) as AccountRecordCreationParams;
			osRecord.SecurableRecord = _Tree.GetRootFolder();
			var proc = args.TriggeringRecord as paProcessRecord;
			if (proc != null)
			{
				osRecord.Process = proc;

				// Convert.ToString turns a null property value into an empty string, so
				// sAccountSid is never null when a process record is present.
				osRecord.sAccountSid = Convert.ToString(proc.GetPropertyValue("sAccountSid"));
			}

			var os = _recordsDB.CreateRecord(osRecord);
			_recordsDB.AddRecord(os, false);
		}

		public void AppendRemoveAccountsEvent(GroupEventArgs args)
		{
			var exeg = args.GroupKey;
			_recordsDB.RemoveRecord("Accounts", exeg.ToString(), false);
		}

		public void AppendAddExeutablesEvent(GroupEventArgs args)
		{
			if (args.TriggeringRecord is paLinuxProcessRecord)
			{
				return;
			}

			var exeg = args.GroupKey;
			// The cast assumes the "ProcessGroups" params are ExecutableRecordCreationParams;
			// otherwise osRecord is null.
			var osRecord = _recordsDB.CreateCreationParams("ProcessGroups", exeg.ToString()) as ExecutableRecordCreationParams;
			osRecord.SecurableRecord = _Tree.GetRootFolder();
			osRecord.Process = args.TriggeringRecord as paProcessRecord;
			var os = _recordsDB.CreateRecord(osRecord);
			_recordsDB.AddRecord(os, false);
		}

		public void AppendRemoveExeutablesEvent(GroupEventArgs args)
		{
			var exeg = args.GroupKey;
			_recordsDB.RemoveRecord("ProcessGroups", exeg.ToString(), false);
		}

		protected override void StartObserving()
		{
			{
				var o = _recordsDB.CreatePropertyValueGroupsObservable("Processes", "AccountGuid");
				o.OnAdd(AppendAddAccountsEvent);
				o.OnRemove(AppendRemoveAccountsEvent);
				o.Activate();
				components.Add(o);
			}

			{
				var o = _recordsDB.CreatePropertyValueGroupsObservable("Processes", "ExeutableGuid");
				o.OnAdd(AppendAddExeutablesEvent);
				o.OnRemove(AppendRemoveExeutablesEvent);
				o.Activate();
				components.Add(o);
			}
		}
	}
}
