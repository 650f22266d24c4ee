/*
 * Holds the console's in-memory records of machines, sessions and processes, and derives process
 * group and account records from the processes it is given. Each add or remove updates the owning
 * machine, an ObjectId index of records and the group and account links, and records the change in
 * a CacheChanges batch bound for the engine's database adapter. Aggregation later sums per-machine
 * process figures into the group and account records. Event log entries pass a per-key frequency
 * filter that raises events when a key crosses the quota. oFolderTree is not set by the
 * constructor and must be assigned before any folder-dependent call.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records 
{
	using CalnoRix.API;
	using CalnoRix.General;
	using CalnoRix.ZalriVio.Common;
	using CalnoRix.ZalriVio.Schema;
    using CalnoRix.ZalriVio.Client.SchemaFields;
    using RestrictionsManager;
	using System.Collections;
	using System.Collections.Specialized;
	using System.Data;
	using System.Threading;

	/// <summary>
	/// Record sets are read and changed here without locks; only the ObjectId index and the event
	/// frequency index take a lock, each on its own dictionary.
	/// </summary>
	public class paCache
	{
		// Machine Records
		public paMachineRecordSet	Machines { get; set; }
		// Executable (Process namebased) Records
        public paProcessGroupRecordSet ProcessGroups { get; set; }
		// User Account Records
        public paAccountRecordSet Accounts { get; set; }
		// Folders Measures Manager
		public paFolderTree oFolderTree { get; set; }
		/// <summary>
		/// Cleared by Clear and listed by GetConnectedRecords, but new event log entries go to
		/// EventsQueue, not to this set.
		/// </summary>
		public paEventRecordSet Events { get; set; }
		public paConsoleEngine Engine { get; private set; }
        /// <summary>
        /// Holds accepted event records until one of the RemoveEventEntries overloads takes them
        /// out; FrequentEventsFilter decides which entries reach it.
        /// </summary>
        public EventLogEntriesQueue EventsQueue { get; private set; }

		/// <summary>
		/// Maps each record's ObjectId to the record for GetRecord lookups. IndexRecord and
		/// RemoveRecord keep it in step and also attach or detach the FilterChanged handler; every
		/// access goes through Monitor on this dictionary.
		/// </summary>
		private Dictionary<int, paRecord> _dictDataRow2Records;

		/// <summary>
		/// Counts event log entries per key from EventLogEntryGroup.GetEventLogInfoStringKey. A
		/// group is added on the first entry with its key and dropped when its instance count
		/// returns to zero; all access is under lock on this dictionary.
		/// </summary>
		private Dictionary<string, EventLogEntryGroup> EventLogIndex = new Dictionary<string, EventLogEntryGroup>();

		/// <summary>
		/// The engine's DataSet, read by the summary and the CSV export but not written here.
		/// </summary>
		private paDataSet oDS;

        /// <summary>
        /// Told of machine connects and disconnects, and handed to each session when it is indexed,
        /// so license restrictions follow the cache contents.
        /// </summary>
        private CalnoRix.ZalriVio.Client.RestrictionsManager.LicenseCachedObject LicenseCachedObject;

		/// <summary>
		/// Creates empty record sets, the event queue, the index and the license object, and takes
		/// the DataSet from the engine; oFolderTree stays null until it is set through its
		/// property.
		/// </summary>
		public paCache(paConsoleEngine oEngine)
		{
			Machines = new paMachineRecordSet();
			ProcessGroups = new paProcessGroupRecordSet();
			Accounts = new paAccountRecordSet();
			Events = new paEventRecordSet();
			Engine = oEngine;
			oDS = oEngine.dsDB;

			_dictDataRow2Records = new Dictionary<int,paRecord>();
            EventsQueue = new EventLogEntriesQueue();
            LicenseCachedObject = new LicenseCachedObject(oEngine);
		}

		/// <summary>
		/// Builds a multi-line text report of record counts per set, sessions and processes per
		/// machine, root folder counts and the row count of every DataTable in the engine DataSet.
		/// Reading oFolderTree.RootFolder means it throws when the folder tree has not been
		/// assigned.
		/// </summary>
		public string GetRecordSummery()
		{
			string sMsg = "";
			
			sMsg += "************ RECORDS SUMMERY *********************\r\n";
			sMsg += "Machines: " + Machines.Count + Environment.NewLine;
			{
				// A snapshot array is walked so the loop does not enumerate the live machine set.
				paMachineRecord[] arrMachine = Machines.ToArray();
				foreach(paMachineRecord oMachine in arrMachine)
				{
					sMsg += string.Format("  {0} - Sessions ({1}) Processes({2})\r\n", oMachine.sName, oMachine.Sessions.Count, oMachine.Processes.Count);
				}
			}

			sMsg += "Accounts: " + Accounts.Count + Environment.NewLine;
			sMsg += "Process Groups: " + ProcessGroups.Count + Environment.NewLine;
			sMsg += "Events: " + Events.Count + Environment.NewLine;
			// Folder counts come from the root folder only, not from its subfolders.
			sMsg += string.Format("Folder: Machines({0}), Process Groups({1}), Accounts({2})\r\n", oFolderTree.RootFolder.Machines.Count, oFolderTree.RootFolder.ProcessGroups.Count, oFolderTree.RootFolder.Users.Count);

			sMsg += "----------------------------------------------------\r\n";
			sMsg += "                Data Set                            \r\n";
			sMsg += "----------------------------------------------------\r\n";
			foreach(System.Data.DataTable oTable in oDS.Tables)
			{
				sMsg += string.Format("Table {0} - {1} Rows\r\n", oTable.TableName, oTable.Rows.Count);
			}
			sMsg += "***************************************************";

			return sMsg;
		}

		/// <summary>
		/// Empties the four record sets and the ObjectId index. The folder tree, EventsQueue, event
		/// frequency groups and license object keep their state, and the records are neither
		/// disposed nor detached from their FilterChanged handler.
		/// </summary>
		public void Clear()
		{
			Machines.Clear();
			ProcessGroups.Clear();
			Accounts.Clear();
			Events.Clear();
			_dictDataRow2Records.Clear();
		}

		/// <summary>
		/// Recomputes folder measures; any exception is logged through Error with its inner chain
		/// and not rethrown, so UpdateAggregation still runs the later steps.
		/// </summary>
		public void UpdateFolders()
		{
			try
			{
				oFolderTree.UpdateMeasures();
			}
			catch(Exception e)
			{
				Error(General.sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// Sums per-process-name figures over every unfiltered machine, then pushes one total per
		/// name into the matching process group record and adds a Flush request when UpdateData
		/// reports a change. Names are the keys returned by GetProcessAggregationByProcName and are
		/// looked up directly in ProcessGroups; a name with no group record is logged and skipped.
		/// </summary>
		public void UpdateExecutables(CacheChanges changes)
		{
			Dictionary<string, paMachineProcSum> dictExec2Measures = new Dictionary<string, paMachineProcSum>();

			try
			{
				foreach(paMachineRecord oMachine in Machines.ToArray())
				{
                    // Filtered machines are left out, so their processes count toward no group.
                    if (!oMachine.bFiltered)
                    {
                        Dictionary<string, paMachineProcSum> dictMachine2ProcSum = oMachine.GetProcessAggregationByProcName();
                        foreach (string key in dictMachine2ProcSum.Keys)
                        {
                            // The first machine that reports a name creates its accumulator; later
                            // machines add to the same one.
                            paMachineProcSum oSum;
                            if (!dictExec2Measures.TryGetValue(key, out oSum))
                            {
                                oSum = new paMachineProcSum();
                                dictExec2Measures.Add(key, oSum);
                            }

                            paMachineProcSum oUnit = dictMachine2ProcSum[key];

                            // NumOfMachines counts machines that run the name, not processes. It
                            // is never zero for a stored key, because every insert is followed by
                            // this increment, so the CPU division below cannot divide by zero.
                            oSum.NumOfMachines += 1;
                            oSum.NumOfProcesses += oUnit.NumOfProcesses;
                            oSum.CPU += oUnit.CPU;
                            oSum.PageFaultPerSec += oUnit.PageFaultPerSec;
                            oSum.PrivateBytes += oUnit.PrivateBytes;
                            oSum.WorkingSet += oUnit.WorkingSet;
                            // Working set extremes combine by min and max across machines rather
                            // than by sum.
                            oSum.MinWorkingSet = Math.Min(oSum.MinWorkingSet, oUnit.MinWorkingSet);
                            oSum.MaxWorkingSet = Math.Max(oSum.MaxWorkingSet, oUnit.MaxWorkingSet);
                        }
                    }
				}

				foreach(string key in dictExec2Measures.Keys)
				{
					paMachineProcSum oSum = dictExec2Measures[key];
					// CPU is averaged per machine while the other fields stay totals. Example:
					// machines reporting CPU 30 and 10 for one name give 40 / 2 = 20, while
					// NumOfProcesses 3 and 2 stay summed to 5.
					oSum.CPU = (oSum.CPU / oSum.NumOfMachines);
                    // A null result means the name has no group record; it is logged here rather
                    // than created.
                    paProcessGroupRecord oExecRecord = ProcessGroups[key];
                    if (oExecRecord == null)
                    {
                        Error("Error while updating executables performance data - Executable " + key + " record was not found in cache.");
                    }
                    else
                    {
                        // A true result from UpdateData adds a Flush request; a false result adds
                        // nothing to changes.
                        if (oExecRecord.UpdateData(oSum))
                        {
                            changes.AddChangeRequest(oExecRecord, CacheChangeType.Flush);
                        }
                    }
				}
			}
			catch(Exception e)
			{
				Error(General.sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// Same aggregation as UpdateExecutables but keyed by process account: session counts are
		/// summed as well, working set fields are left out, and results go to Accounts records.
		/// </summary>
		public void UpdateAccounts(CacheChanges changes)
		{
			Dictionary<string, paMachineProcSum> dictAccounts2Measures = new Dictionary<string, paMachineProcSum>();

			try
			{
				foreach(paMachineRecord oMachine in Machines)
				{
                    if (!oMachine.bFiltered)
                    {
                        Dictionary<string, paMachineProcSum> dictMachine2ProcSum = oMachine.GetProcessAggregationByProcAccount();
                        foreach (string key in dictMachine2ProcSum.Keys)
                        {
                            // Processes with no account name are not aggregated;
                            // AddProcessAccountAssociation never creates a record for an empty
                            // name either.
                            if (!string.IsNullOrEmpty(key))
                            {
                                paMachineProcSum oSum;
                                if (!dictAccounts2Measures.TryGetValue(key, out oSum))
                                {
                                    oSum = new paMachineProcSum();
                                    dictAccounts2Measures.Add(key, oSum);
                                }
                                paMachineProcSum oUnit = dictMachine2ProcSum[key];

                                oSum.NumOfMachines += 1;
                                oSum.NumOfProcesses += oUnit.NumOfProcesses;
                                oSum.NumOfSessions += oUnit.NumOfSessions;
                                oSum.CPU += oUnit.CPU;
                                oSum.PageFaultPerSec += oUnit.PageFaultPerSec;
                                oSum.PrivateBytes += oUnit.PrivateBytes;
                            }
                        }
                    }
				}

				foreach(string key in dictAccounts2Measures.Keys)
				{
					paMachineProcSum oSum = dictAccounts2Measures[key];
					// Averaged per machine as for process groups: an account whose processes
					// report CPU 50 on one machine and 0 on another gets 25.
					oSum.CPU = (oSum.CPU / oSum.NumOfMachines);

                    paAccountRecord oAccountRecord = Accounts[key];
                    if (oAccountRecord == null)
                    {
                        Error("Error while updating accounts performace data - Account record " + key + " was not found in cache.");
                    }
                    else
                    {
                        if (oAccountRecord.UpdateData(oSum))
                        {
                            changes.AddChangeRequest(oAccountRecord, CacheChangeType.Flush);
                        }
                    }
				}
			}
			catch(Exception e)
			{
				Error(General.sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// Runs folder measures first, then process groups, then accounts. Each step catches its
		/// own exceptions, so a failure in one does not stop the others; only the last two add
		/// requests to changes.
		/// </summary>
		public void UpdateAggregation(CacheChanges changes)
		{
			UpdateFolders();
			UpdateExecutables(changes);
			UpdateAccounts(changes);
		}

		#region Machines
        /// <summary>
        /// Adds the machine and marks it as its own owner; sessions and processes added later copy
        /// this machine's Guid into their owner IDs. License notification is separate, in
        /// AddMachinesSessionsToLicense.
        /// </summary>
        public void AddMachine(paMachineRecord oMachineRecord)
        {
            Machines.Add(oMachineRecord);

            oMachineRecord.oOwnerMachine = new paOwnerMachineID(oMachineRecord.oGuid);
        }

		/// <summary>
		/// Notifies the license object that the machine connected; it is called separately from
		/// AddMachine.
		/// </summary>
		public void AddMachinesSessionsToLicense(paMachineRecord oMachineRecord)
		{
			this.LicenseCachedObject.OnMachineConnect(oMachineRecord);
		}

		/// <summary>
		/// Removes the machine from Machines by Guid and always notifies the license object of the
		/// disconnect. Processes and sessions are cleared only when the flag is set, processes
		/// before sessions, with their changes collected in delta. ToArray snapshots are passed
		/// because the clears take items out of the machine's collections.
		/// </summary>
		public void RemoveMachine(paMachineRecord oMachineRecord, bool bRemoveAllProcessesAndSessions, CacheChanges delta)
		{
			Machines.Remove(oMachineRecord.oGuid);
			if (bRemoveAllProcessesAndSessions)
			{
				this.ClearProcessesFromDB(oMachineRecord.Processes.ToArray(), oMachineRecord, delta);
                this.RemoveSessions(oMachineRecord.Sessions.ToArray(), oMachineRecord, delta);
			}
			this.LicenseCachedObject.OnMachineDisconnect(oMachineRecord);
		}
		#endregion Machines

        /// <summary>
        /// Moves each record into target through the folder tree, then recalculates every moved
        /// record's stress weight once all moves are done, and commits the collected changes at
        /// once instead of returning them to the caller.
        /// </summary>
        public void MoveRecords(List<paRepositoryRecord> records, paFolderRecord target)
        {
            CacheChanges delta = new CacheChanges();
            // First move the object in memory

            String sFocusedFolder = Engine.sFocusedFolder;

            foreach(paRepositoryRecord oRecord in records)
            {
                // Every move adds its changes to the same delta, so one commit covers the whole
                // batch.
                oFolderTree.MoveToFolder(oRecord, target, delta);
            }

            foreach (paRepositoryRecord oRecord in records)
            {
                oRecord.RecalcCountersStressWeight();
            }

            // Sync memory change to the DB
            Engine.DBAdapter.CommitChangesNow(delta);
        }

        /// <summary>
        /// True when a focus folder is set and p is outside it by prefix. Example: focus A\B gives
        /// false for A\B\C and true for A\X, and an empty or null focus never filters. The test is
        /// a plain string prefix, so A\BC also counts as inside A\B.
        /// </summary>
        private bool IsFiltered(string focusedFolder, string p)
        {
            if (String.IsNullOrEmpty(focusedFolder))
                return false;

            if (!p.StartsWith(focusedFolder))
                return true;

            return false;
        }

        /// <summary>
        /// entity is read as a set of flags. Each of the five single types it contains is appended
        /// in the fixed order machine, session, process, account, process group; for example,
        /// Machine combined with Account yields all machines followed by all accounts.
        /// </summary>
        public List<paRecord> GetConnectedRecords(eEntityType entity)
        {
            List<paRecord> ret = new List<paRecord>();
            FillIfEntitiyRefered(entity, eEntityType.Machine, ret);
            FillIfEntitiyRefered(entity, eEntityType.Session, ret);
            FillIfEntitiyRefered(entity, eEntityType.Process, ret);
            FillIfEntitiyRefered(entity, eEntityType.Account, ret);
            FillIfEntitiyRefered(entity, eEntityType.ProcessGroup, ret);
            return ret;
        }

        private void FillIfEntitiyRefered(eEntityType requested, eEntityType whatif, List<paRecord> list)
        {
            // A bitwise test, so requested may combine several types at once.
            if ((requested & whatif) != 0)
                FillSingleEntityConnectedRecords(whatif, list);
        }


        /// <summary>
        /// Appends every record of one type; sessions and processes are gathered machine by machine
        /// from snapshots. A type without a case here adds nothing.
        /// </summary>
        private void FillSingleEntityConnectedRecords(eEntityType entity, List<paRecord> list)
        {
            switch (entity)
            {
                case eEntityType.Machine:
                    list.AddRange(Machines.ToArray());
                    break;
                case eEntityType.Session:
                    foreach (paMachineRecord oMachineRecord in Machines.ToArray())
                        list.AddRange(oMachineRecord.Sessions.ToArray());
                    break;
                case eEntityType.Process:
                    foreach (paMachineRecord oMachineRecord in Machines.ToArray())
                        list.AddRange(oMachineRecord.Processes.ToArray());
                    break;
                case eEntityType.ProcessAndSession:
                    foreach (paMachineRecord oMachineRecord in Machines.ToArray())
                    {
                        list.AddRange(oMachineRecord.Sessions.ToArray());
                        list.AddRange(oMachineRecord.Processes.ToArray());
                    }
                    break;
                case eEntityType.Account:
                    list.AddRange(Accounts.ToArray());
                    break;
                case eEntityType.ProcessGroup:
                    list.AddRange(ProcessGroups.ToArray());
                    break;
                case eEntityType.EventLogEntry:
                    list.AddRange(Events.ToArray());
                    break;
            }
        }

		#region Process
		/// <summary>
		/// Links a new process to its process group and then to its account; both steps throw when
		/// the process's folder path is not in the folder tree.
		/// </summary>
		private void AddProcessAssociations(paProcessRecord oRecord, CacheChanges delta)
		{
			this.AddProcessExecutableAssociation(oRecord, delta);
			this.AddProcessAccountAssociation(oRecord, delta);
		}

		/// <summary>
		/// Finds or creates the process group for the process's virtual key, adds a reference to
		/// the process and makes the group known to the machine's folder. A new group is added,
		/// indexed and reported as an Add change; an existing one gets AddUsing instead, which
		/// RemoveProcessExecutableAssociations later balances with RemoveUsing.
		/// </summary>
		private void AddProcessExecutableAssociation(paProcessRecord oRecord, CacheChanges delta)
		{
			string sProcRecordKey = oRecord.sVirtualKey;

			// The folder at the process's path is required; a missing folder aborts with an
			// exception before any group is touched.
			paFolderRecord oMachineFolder = (oFolderTree[oRecord.sFolderPath] as paFolderRecord);
			if (oMachineFolder == null)
			{
				throw new Exception("Could not find folder for process record " + oRecord.oData.sName + ". (Folder " + oRecord.sFolderPath + ")");
			}

			paProcessGroupRecord oExecRecord = this.ProcessGroups[sProcRecordKey];
			if (oExecRecord == null)
			{
                // The reference is added before indexing and before the Add change is queued, so
                // the new group already points at this process when it is reported.
                oExecRecord = new paProcessGroupRecord(sProcRecordKey);
				ProcessGroups.Add(oExecRecord);
				oExecRecord.AddProcessRefrence(oRecord, delta);
				IndexRecord(oExecRecord);
				delta.AddChangeRequest(oExecRecord, CacheChangeType.Add);
			}
			else
			{
				ProcessGroups.AddUsing(oExecRecord);
				oExecRecord.AddProcessRefrence(oRecord, delta);
			}


			// The folder keeps its own set of groups: first use adds the group, later uses go
			// through AddUsing, matching the RemoveUsing in the remove path.
			if (!oMachineFolder.ProcessGroups.Contains(oExecRecord.Key))
			{
				oMachineFolder.ProcessGroups.Add(oExecRecord);
			}
			else
			{
				oMachineFolder.ProcessGroups.AddUsing(oExecRecord);
			}
		}

		/// <summary>
		/// Same pattern as the group link but keyed by account name. A new account record takes the
		/// account SID from this process and is indexed and reported as added.
		/// </summary>
		private void AddProcessAccountAssociation(paProcessRecord oRecord, CacheChanges delta)
		{
			string sProcRecordKey = oRecord.sVirtualKey;

			paFolderRecord oMachineFolder = (this.oFolderTree[oRecord.sFolderPath] as paFolderRecord);
			if (oMachineFolder == null)
			{
				throw new Exception("Could not find folder for process record " + oRecord.oData.sName + ". (Folder " + oRecord.sFolderPath + ")");
			}

			// Check if account is not empty (e.g. UAC disabled)
			if (!string.IsNullOrEmpty(oRecord.oData.sAccount))
			{
				paAccountRecord oAccountRecord = this.Accounts[oRecord.oData.sAccount];
				if (oAccountRecord == null)
				{
					// create it
					oAccountRecord = new paAccountRecord(oRecord.oData.sAccount);
                    // copy the attribute properties from the process record.
					oAccountRecord.oData.sAccountSid = oRecord.oData.sAccountSid;
					this.Accounts.Add(oAccountRecord);
					oAccountRecord.AddProcessRefrence(oRecord, delta);
					IndexRecord(oAccountRecord);
					delta.AddChangeRequest(oAccountRecord, CacheChangeType.Add);
				}
				else
				{
					this.Accounts.AddUsing(oAccountRecord);
					oAccountRecord.AddProcessRefrence(oRecord, delta);
				}

				// The folder's Users set follows the same first-add then AddUsing rule as its
				// ProcessGroups set.
				if (!oMachineFolder.Users.Contains(oAccountRecord.Key))
				{
					oMachineFolder.Users.Add(oAccountRecord);
				}
				else
				{
					oMachineFolder.Users.AddUsing(oAccountRecord);
				}
			}
		}

		/// <summary>
		/// Undoes AddProcessAssociations in the same order, group first, then account.
		/// </summary>
		private void RemoveProcessAssociations(paProcessRecord oRecord, CacheChanges delta)
		{
			this.RemoveProcessExecutableAssociations(oRecord, delta);
			this.RemoveProcessAccountAssociations(oRecord, delta);
		}

		/// <summary>
		/// Drops the process's reference from its group. When RemoveProcessReference returns true
		/// the group's use is decreased, and if RemoveUsing then returns true the group leaves the
		/// index and a Remove change is recorded. The folder's own use is decreased whenever the
		/// reference was removed, and skipped when the folder is gone.
		/// </summary>
		private void RemoveProcessExecutableAssociations(paProcessRecord oRecord, CacheChanges delta)
		{
			string sProcRecordKey = oRecord.sVirtualKey;
			paFolderRecord oFolder = (oFolderTree[oRecord.sFolderPath] as paFolderRecord);
			paProcessGroupRecord oExecRecord = ProcessGroups[sProcRecordKey];
			if (oExecRecord != null)
			{
				// On a false result neither the group set nor the folder is changed.
				if (oExecRecord.RemoveProcessReference(oRecord, delta))
				{
					if (ProcessGroups.RemoveUsing(oExecRecord))
					{
						RemoveRecord(oExecRecord);
						delta.AddChangeRequest(oExecRecord, CacheChangeType.Remove);
					}

					if (oFolder != null)
					{
						oFolder.ProcessGroups.RemoveUsing(oExecRecord);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors RemoveProcessExecutableAssociations for the account named on the process; a name
		/// with no account record leaves everything unchanged.
		/// </summary>
		private void RemoveProcessAccountAssociations(paProcessRecord oRecord, CacheChanges delta)
		{
			string sProcRecordKey = oRecord.sVirtualKey;
			paFolderRecord oFolder = (this.oFolderTree[oRecord.sFolderPath] as paFolderRecord);
			paAccountRecord oAccountRecord = this.Accounts[oRecord.oData.sAccount];
			if (oAccountRecord != null)
			{
				if (oAccountRecord.RemoveProcessReference(oRecord, delta))
				{
					if (Accounts.RemoveUsing(oAccountRecord))
					{
						RemoveRecord(oAccountRecord);
						delta.AddChangeRequest(oAccountRecord, CacheChangeType.Remove);
					}

					if (oFolder != null)
					{
						oFolder.Users.RemoveUsing(oAccountRecord);
					}
				}
			}
		}

		/// <summary>
		/// Order matters: the process joins the machine, inherits its filter state, is indexed and
		/// gets the owner Guid before the associations run. The associations read its folder path
		/// and may throw after those earlier steps have already been applied.
		/// </summary>
		private void AddProcess(paProcessRecord oRecord, paMachineRecord oMachineRecord, CacheChanges delta)
		{
			string sMachineFolder = oMachineRecord.sFolderPath;

			oMachineRecord.Processes.Add(oRecord);
			oRecord.ChangeFilterState(oMachineRecord.bFiltered, delta);
			IndexRecord(oRecord);
            oRecord.oOwnerMachine = new paOwnerMachineID(oMachineRecord.oGuid);

			this.AddProcessAssociations(oRecord, delta);
		}

        /// <summary>
        /// Creates records only for PIDs the machine does not already hold, so repeated start
        /// notices are ignored. Each new record copies the machine's time skew and is reported as
        /// an Add after AddProcess returns.
        /// </summary>
        public void AddProcesses(IEnumerable<paProcessStartInfo> arrProcesses, paMachineRecord oMachineRecord, CacheChanges delta)
        {
            if (oMachineRecord == null)
            {
                throw new ArgumentNullException("Add processes to cache was called with null machine object.");
            }

            foreach (paProcessStartInfo oStartInfo in arrProcesses)
            {
                if (!oMachineRecord.Processes.Contains(oStartInfo.iPID))
                {
                    paProcessRecord oRecord = new paProcessRecord(oStartInfo, oMachineRecord);
                    oRecord.InformationSourceTimeSkew = oMachineRecord.InformationSourceTimeSkew;
                    AddProcess(oRecord, oMachineRecord, delta);
                    delta.AddChangeRequest(oRecord, CacheChangeType.Add);
                }
            }
        }
        
        /// <summary>
        /// Removes the process from the machine and from the index, where RemoveRecord also
        /// disposes it. It neither touches group and account links nor records a change;
        /// ClearProcessesFromDB does those first.
        /// </summary>
        public void RemoveProcess(paMachineRecord oMachineRecord, paProcessRecord oProcessRecord)
        {
            if (oMachineRecord == null)
                throw new ArgumentNullException("Remove process from cache was called with null machine object.");

            oMachineRecord.Processes.Remove(oProcessRecord);
            RemoveRecord(oProcessRecord);
        }

        /// <summary>
        /// Fully removes processes: associations, then a Remove change, then the record itself, in
        /// that order for each process.
        /// </summary>
        public void ClearProcessesFromDB(IEnumerable<paProcessRecord> arrProcesses, paMachineRecord oMachineRecord, CacheChanges delta)
        {
            if (oMachineRecord == null)
                throw new ArgumentNullException("Clear processes from cache was called with null machine object.");

            paFolderRecord oMachineFolder = (this.oFolderTree[oMachineRecord.sFolderPath] as paFolderRecord);

            // If the caller passed the machine's own Processes collection it is copied first,
            // because RemoveProcess takes items out of that collection during the loop.
            if ((object)arrProcesses == (object)oMachineRecord.Processes)
                arrProcesses = oMachineRecord.Processes.ToArray();

            foreach (paProcessRecord oProcessRecord in arrProcesses)
            {
                this.RemoveProcessAssociations(oProcessRecord, delta);
                delta.AddChangeRequest(oProcessRecord, CacheChangeType.Remove);

                this.RemoveProcess(oMachineRecord, oProcessRecord);
            }
        }

		/// <summary>
		/// For each exit notice whose PID is known, stores the exit data, removes the group and
		/// account links and adds the record to delta.Processes; the record stays in the machine's
		/// Processes and in the index. Notices for PIDs the cache has not seen are put in
		/// earlyExitInfo for the caller.
		/// </summary>
		public void FlagProcessesAsExited(IEnumerable<paProcessExitInfo> arrProcesses, paMachineRecord oMachineRecord, CacheChanges delta, List<paProcessExitInfo> earlyExitInfo)
		{
			if (oMachineRecord == null)
				throw new ArgumentNullException("Flag processes as exited was called with null machine object.");

            foreach (paProcessExitInfo oExitInfo in arrProcesses)
            {
                if (!oMachineRecord.Processes.Contains(oExitInfo.iPID))
                {
                    earlyExitInfo.Add(oExitInfo);
                    continue;
                }
                paProcessRecord oProcessRecord = oMachineRecord.Processes[oExitInfo.iPID];
                oProcessRecord.UpdateExitInfo(oExitInfo);
				this.RemoveProcessAssociations(oProcessRecord, delta);

				// Exited processes go straight into delta.Processes rather than through
				// AddChangeRequest.
				delta.Processes.Add(oProcessRecord);
			}
		}
		#endregion

		#region Session
		/// <summary>
		/// Skips session IDs the machine already holds. Filter state and time skew come from the
		/// machine before the session is added and indexed; indexing a session also hands it the
		/// license object.
		/// </summary>
		public void AddSessions(IEnumerable<paSessionStartInfo> arrSessions, paMachineRecord oMachineRecord, CacheChanges delta)
		{
			if (oMachineRecord == null)
				throw new ArgumentNullException("Add sessions to cache was called with null machine object.");

            foreach (paSessionStartInfo oStartInfo in arrSessions)
			{
				if (!oMachineRecord.Sessions.Contains(oStartInfo.iSessionID))
				{
					paSessionRecord oRecord = new paSessionRecord(oStartInfo, oMachineRecord);
					oRecord.ChangeFilterState(oMachineRecord.bFiltered, delta);

					// Update time skew
					oRecord.InformationSourceTimeSkew = oMachineRecord.InformationSourceTimeSkew;

					oMachineRecord.Sessions.Add(oRecord);
					IndexRecord(oRecord);
					oRecord.oOwnerMachine = new paOwnerMachineID(oMachineRecord.oGuid);

					delta.AddChangeRequest(oRecord, CacheChangeType.Add);
				}
			}
		}

		/// <summary>
		/// Looks up each exit notice by session ID and removes the matching session; unknown IDs
		/// are skipped without error.
		/// </summary>
		public void RemoveSessions(IEnumerable<paSessionExitInfo> arrSessions, paMachineRecord oMachineRecord, CacheChanges delta)
		{
			if (oMachineRecord == null)
				throw new ArgumentNullException("Remove sessions from cache was called with null machine object.");

            foreach (paSessionExitInfo oExitInfo in arrSessions)
            {
                paSessionRecord sessionRecord = oMachineRecord.Sessions[oExitInfo.iSessionId];
                if (sessionRecord != null)
                {
                    this.RemoveSession(sessionRecord, oMachineRecord, delta);
                }
            }
		}
		public void RemoveSessions(IEnumerable<paSessionRecord> arrSessions, paMachineRecord oMachineRecord, CacheChanges delta)
		{
			if (oMachineRecord == null)
				throw new ArgumentNullException("Remove sessions from cache was called with null machine object.");

			// The machine's own Sessions collection is copied first, because RemoveSession takes
			// items out of it during the loop.
			if((object)arrSessions == (object)oMachineRecord.Sessions)
				arrSessions = oMachineRecord.Sessions.ToArray();

            foreach (paSessionRecord oSessionRecord in arrSessions)
			{
				this.RemoveSession(oSessionRecord, oMachineRecord, delta);
			}
		}

		/// <summary>
		/// Removes the session, which through RemoveRecord informs the license object and disposes
		/// it, records the Remove change, and then clears every process of the machine that carries
		/// the same session ID.
		/// </summary>
		private void RemoveSession(paSessionRecord oSessionRecord, paMachineRecord oMachineRecord, CacheChanges delta)
		{
			if (oMachineRecord == null)
				throw new ArgumentNullException("Remove session from cache was called with null machine object.");

			oMachineRecord.Sessions.Remove(oSessionRecord);
			RemoveRecord(oSessionRecord);
			delta.AddChangeRequest(oSessionRecord, CacheChangeType.Remove);

			// Handle agentless processes - they are associated with a session - remove those !
            List<paProcessRecord> lstToRemove = new List<paProcessRecord>();
            // Matching processes are gathered into a separate list first, since
            // ClearProcessesFromDB removes them from the collection being scanned.
            foreach (paProcessRecord oProcRecord in oMachineRecord.Processes)
            {
                if (oProcRecord.oData.iSessionID == oSessionRecord.oData.iSessionID)
                {
                    lstToRemove.Add(oProcRecord);
                }
            }
            if (lstToRemove.Count > 0)
            {
                this.ClearProcessesFromDB(lstToRemove, oMachineRecord, delta);
            }
		}

		#endregion

		#region Event
		/// <summary>
		/// Entries the frequency filter rejects are dropped with no record and no change; the rest
		/// become records in EventsQueue with an Add change.
		/// </summary>
		public void AddEventLogEntry(paEventLogInfo oEntry, CacheChanges delta)
		{
			// Check for spamming logic
			if (this.FrequentEventsFilter(oEntry))
			{
				return;
			}

			paEventRecord oRecord = new paEventRecord(oEntry);
			this.EventsQueue.Add(oRecord);
			delta.AddChangeRequest(oRecord, CacheChangeType.Add);
		}

		/// <summary>
		/// Removes the given records from the queue and commits Remove changes right away. Only
		/// records actually found in the queue are returned and have their frequency groups
		/// decremented; a failure on one record is logged as a warning and the rest continue. A
		/// null list returns an empty list and commits nothing.
		/// </summary>
		public List<paEventRecord> RemoveEventEntries(List<paEventRecord> list)
		{
			if (list == null)
			{
				return new List<paEventRecord>();
			}

			CacheChanges oCacheChanges = new CacheChanges();
			List<paEventRecord> lstRemoved = new List<paEventRecord>();

            foreach (paEventRecord oRecord in list)
            {
                try
                {
                    // Remove from queue only those that really exist in the queue.
                    if (this.EventsQueue.Remove(oRecord))
                    {
                        lstRemoved.Add(oRecord);
                        oCacheChanges.AddChangeRequest(oRecord, CacheChangeType.Remove);

                        // Update the frequent events index
                        this.RemoveFromEventLogEntryGroup(oRecord);
                    }
                }
                catch (Exception e)
                {
                    sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Records Cache", 0, "An error occured while trying to remove an event log entry from cache.\r\n{0}", sxDebug.GetRecursiveException(e));
                }
            }

            if ( oCacheChanges.Count > 0 )
            {
                // Nothing is committed when no record was found in the queue.
                this.Engine.DBAdapter.CommitChangesNow(oCacheChanges);
            }

			return lstRemoved;
		}

		/// <summary>
		/// Empties the whole queue, decrements the frequency group of each removed record and
		/// commits their Remove changes at once.
		/// </summary>
		public List<paEventRecord> RemoveEventEntries()
		{
			// EventsQueue.Clear hands back the records it removed, which are then both reported
			// and returned.
			List<paEventRecord> events = this.EventsQueue.Clear();
            CacheChanges oCacheChanges = new CacheChanges();

			foreach (paEventRecord oRecord in events)
            {
				oCacheChanges.AddChangeRequest(oRecord, CacheChangeType.Remove);
				// Update the frequent events index
				this.RemoveFromEventLogEntryGroup(oRecord);
            }

            if ( oCacheChanges.Count > 0 )
            {
                this.Engine.DBAdapter.CommitChangesNow(oCacheChanges);
            }

			return events;
		}

		/// <summary>
		/// Removes queued events earlier than the given time with the same group bookkeeping, but
		/// passes the batch to DBAdapter.Add rather than CommitChangesNow as the other two
		/// overloads do.
		/// </summary>
		public List<paEventRecord> RemoveEventEntries(DateTime earlierThan)
		{
			List<paEventRecord> events = this.EventsQueue.ClearEventsEarlierThan(earlierThan);
			CacheChanges oCacheChanges = new CacheChanges();

			foreach (paEventRecord oRecord in events)
			{
				oCacheChanges.AddChangeRequest(oRecord, CacheChangeType.Remove);
				// Update the frequent events index
				this.RemoveFromEventLogEntryGroup(oRecord);
			}

            if ( oCacheChanges.Count > 0 )
            {
                this.Engine.DBAdapter.Add(oCacheChanges);
            }
			return events;
		}


		/// <summary>
		/// Returns true when the entry should be dropped; with smart filtering off every entry
		/// passes. Otherwise the entry's group, created on first sight, counts one more instance
		/// under the lock. Example: with quota 3 and 3 prior instances, previouslyOverTheLimit is
		/// false; if the fourth makes IsOverTheLimit true the reached-limit event fires once, and
		/// later repeats just return true.
		/// </summary>
		private bool FrequentEventsFilter(paEventLogInfo oEntry)
		{
            if (!this.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.SmartEventFiltering)
			    return false;

			EventLogEntryGroup eventLogGroup = null;
			// Entries that produce the same key are counted as repeats of one another.
			var key = EventLogEntryGroup.GetEventLogInfoStringKey(oEntry);
			int EventSpamQueta = this.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.SmartEventFilteringQueta;

			bool overTheLimit = false;
			bool previouslyOverTheLimit = false;
            lock (EventLogIndex)
            {
			    if (!this.EventLogIndex.TryGetValue(key, out eventLogGroup))
			    {
					eventLogGroup = new EventLogEntryGroup(oEntry);
					this.EventLogIndex[key] = eventLogGroup;
				}

				// Read before AddInstance so the crossing can be told apart from later repeats.
				previouslyOverTheLimit = (eventLogGroup.Instances > EventSpamQueta);
							
				// We mark the entry as filtered when the spam queta is reached.
				eventLogGroup.AddInstance(EventSpamQueta);

				overTheLimit = eventLogGroup.IsOverTheLimit;
            }

			// Fired outside the lock, so handlers do not run while EventLogIndex is held.
			if (overTheLimit && !previouslyOverTheLimit)
			{
				this.FireEventLogGroupReachedLimit(eventLogGroup);
			}

			return overTheLimit;
		}

		/// <summary>
		/// Call this only in cases where you remove a single event that never expired - (Remove all methods handle it otomaticaly)
		/// If an exception will be thrown inside this method it will be eaten, otherwston next remove operation will fail.
		/// </summary>
		/// <param name="oRecord"></param>
		public void RemoveFromEventLogEntryGroup(paEventRecord oRecord)
		{
			// A null record, or one whose key has no group, changes nothing.
			if (oRecord == null)
			{
				return;
			}

			string key = EventLogEntryGroup.GetEventLogInfoStringKey(oRecord);
			EventLogEntryGroup eventLogGroup = null;
			// The quota is read from configuration on every call, in both the add and the remove
			// path.
			int EventSpamQueta = this.Engine.ConfigurationManager.PrivateConfig.EventLogFilter.SmartEventFilteringQueta;
			bool overTheLimit = false;
            bool previouslyOverTheLimit = false;

            try
            {
                lock (EventLogIndex)
                {
                    if (!this.EventLogIndex.TryGetValue(key, out eventLogGroup))
                    {
                        return;
                    }

                    previouslyOverTheLimit = eventLogGroup.IsOverTheLimit;
                    eventLogGroup.RemoveInstance(EventSpamQueta);
                    overTheLimit = eventLogGroup.IsOverTheLimit;

                    // A group whose count falls to zero leaves the index, so a later entry with
                    // this key starts a fresh group.
                    if (eventLogGroup.Instances == 0)
                    {
                        this.EventLogIndex.Remove(key);
                    }
                }
				// Fire the event when the group dropped back under the limit, meaning the filter must be removed.
				if (previouslyOverTheLimit && !overTheLimit)
				{
					this.FireEventLogGroupFilterRemoved(eventLogGroup);
				}
			}
			catch (Exception e)
			{
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Warning, "Records Cache", 0, "An error occured while updating frequent events filter cache.\r\n{0}", General.sxDebug.GetRecursiveException(e));
			}
		}

		/// <summary>
		/// Copies the group list under the lock and checks IsOverTheLimit outside it; on any error
		/// it writes to Trace and returns whatever was gathered so far.
		/// </summary>
		public List<EventLogEntryGroup> GetExceededFrequentEvents()
		{
			List<EventLogEntryGroup> frequent = new List<EventLogEntryGroup>();
			EventLogEntryGroup[] values = null;

			try
			{
                lock (EventLogIndex)
                {
                    values = new EventLogEntryGroup[this.EventLogIndex.Count];
                    this.EventLogIndex.Values.CopyTo(values, 0);
                }

                foreach (EventLogEntryGroup group in values)
                {
                    if (group.IsOverTheLimit)
                    {
                        frequent.Add(group);
                    }
                }
			}
			catch (Exception e)
			{
				System.Diagnostics.Trace.WriteLine(string.Concat("An error occured while querying exceeded frequent events.\r\n", sxEventLog.GetExceptionDescription(e)));			
			}
			return frequent;
		}

        #endregion



		/// <summary>
		/// Folder tree hook: records added to the tree are indexed here, so they also resolve
		/// through GetRecord.
		/// </summary>
		internal void OnTreeRecordAdded(paRepositoryRecord record)
		{
			this.IndexRecord(record);
		}

		/// <summary>
		/// Folder tree hook: records removed from the tree leave the index and are disposed through
		/// RemoveRecord.
		/// </summary>
		internal void OnTreeRecordRemoved(paRepositoryRecord record)
		{
			this.RemoveRecord(record);
		}

		/// <summary>
		/// Adds the record under its ObjectId and subscribes to its FilterChanged event once per
		/// ObjectId: a second call for an existing key returns before subscribing, so the handler
		/// is not attached twice. Sessions also get the license object through
		/// UpdateRestrictionsManager.
		/// </summary>
		private void IndexRecord(paRecord oRecord)
		{
			int key;

			// Monitor.Enter with Exit in finally acts as a lock statement; the early return still
			// releases it.
			System.Threading.Monitor.Enter(_dictDataRow2Records);
			try
			{
				key = oRecord.ObjectId;
				if (_dictDataRow2Records.ContainsKey(key))
					return;

				_dictDataRow2Records.Add(key, oRecord);
				RegisterToRecordEvents(oRecord);

				if (oRecord.EntityType == eEntityType.Session)
				{
                    paSessionRecord oSession = oRecord as paSessionRecord;
                    if (oSession != null)
                    {
                        oSession.UpdateRestrictionsManager(LicenseCachedObject);
                    }
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(_dictDataRow2Records);
			}
		}

		/// <summary>
		/// Removes the record from the index and disposes it. The flag named removed is true when
		/// the key was indexed; only then does a session report its disconnect to the license
		/// object and the FilterChanged handler get detached. Dispose runs even for records that
		/// were never indexed.
		/// </summary>
		private void RemoveRecord(paRecord oRecord)
		{
			int key;

			System.Threading.Monitor.Enter(_dictDataRow2Records);
			try
			{
				key = oRecord.ObjectId;

				paRecord existed = null;
				bool removed = _dictDataRow2Records.TryGetValue(key, out existed);

				if (removed && oRecord.EntityType == eEntityType.Session)
				{
					paSessionRecord oSession = oRecord as paSessionRecord;
					if (oSession != null)
						LicenseCachedObject.OnSessionDisconnect(oSession);
				}
				oRecord.Dispose();


				if(removed)
					UnregisterFromRecordEvents(oRecord);
				_dictDataRow2Records.Remove(key);
			}
			finally
			{
				System.Threading.Monitor.Exit(_dictDataRow2Records);
			}
		}

		private void RegisterToRecordEvents(paRecord record)
		{
			record.FilterChanged += new EventHandler<RecordFilterChangedEventArgs>(record_FilterChanged);
		}

		private void UnregisterFromRecordEvents(paRecord record)
		{
			record.FilterChanged -= new EventHandler<RecordFilterChangedEventArgs>(record_FilterChanged);
		}

		/// <summary>
		/// Persists only the isFiltered column of a record that has a data row. A change raised
		/// within a managed batch goes into that batch's CacheChanges; otherwise a FlushSpecific
		/// request goes straight to the DB adapter.
		/// </summary>
		private void record_FilterChanged(object sender, RecordFilterChangedEventArgs e)
		{
			if (e.Record.oDataRow == null)
				return;

			string[] props = new String[] { "isFiltered" };
			if (e.IsManagedDBChange)
			{
				e.CacheChanges.AddSpecificFlushRequest(e.Record, props);
			}
			else
			{
				RecordChangeRequest unmanagedChange = new RecordChangeRequest(e.Record, CacheChangeType.FlushSpecific, props);
				this.Engine.DBAdapter.Add(unmanagedChange);
			}
		}

		/// <summary>
		/// Maps a DataRow back to its cached record. Deleted or detached rows, and any exception
		/// while reading columns, give null. Event log rows carry the record itself in the object
		/// column; other tables are resolved through their objectId column and the index, so a row
		/// for an unindexed id also gives null.
		/// </summary>
		public paRecord GetRecord(DataRow oRow)
		{
			if (oRow == null)
				return null;

			if (oRow.RowState == DataRowState.Deleted || oRow.RowState == DataRowState.Detached)
				return null;

			try
			{
				// Retrieving row data by column name might not be good for C mod - however, its a convinient way.
				eEntityType entity = this.GetDataRowEntity(oRow);
				if (entity == eEntityType.EventLogEntry)
				{
					return oRow["object"] as paEventRecord;
				}

				// A DBNull or non-numeric id makes Convert.ToInt32 throw, which the catch below
				// turns into null.
				int nObjectId = Convert.ToInt32(oRow["objectId"]);
				paRecord oRecord = GetRecord(nObjectId);
				return oRecord;
			}
			catch
			{
				return null;
			}
		}

        /// <summary>
        /// Resolves the entity from the row's table name; any exception from that lookup gives
        /// None.
        /// </summary>
        public eEntityType GetDataRowEntity(DataRow row)
		{
			try
			{
				string tableName = row.Table.TableName;
				return TableColumnNames.TableNameToEntityType(tableName);
			}
			catch (Exception)
			{
				return eEntityType.None;
			}
		}

		/// <summary>
		/// Index lookup under the same monitor as IndexRecord and RemoveRecord; an absent key
		/// returns null.
		/// </summary>
		public paRecord GetRecord(int key)
		{
			paRecord value = null;
			System.Threading.Monitor.Enter(_dictDataRow2Records);
			try
			{
				_dictDataRow2Records.TryGetValue(key, out value);
			}
			finally
			{
				System.Threading.Monitor.Exit(_dictDataRow2Records);
			}
			return value;
			
		}


		/// <summary>
		/// Hands filtering by folder path to the root folder; changes are collected in delta.
		/// </summary>
		public void Filter(string sFolderPath, CacheChanges delta)
		{
            oFolderTree.RootFolder.Filter(sFolderPath, delta);
		}

        /// <summary>
        /// Accepts pending row changes before ending the table's bulk-load mode, which turns
        /// notifications, index maintenance and constraint checks back on.
        /// </summary>
        private void ResumeDataTable(System.Data.DataTable oTable)
        {
            oTable.AcceptChanges();
            oTable.EndLoadData();
        }

        /// <summary>
        /// Returns records of eAtomicEntity related to oRecord. The record itself is returned when
        /// it already has that type, a None type throws, and types with no case here, such as event
        /// log entries, give an empty array. Each type-specific helper returns an empty array when
        /// no relation applies.
        /// </summary>
        public paRecord[] FindRelation(paRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();

            if (oRecord.EntityType == eAtomicEntity)
            {
                return new paRecord[] { oRecord };
            }

            switch (oRecord.EntityType)
            {
                case eEntityType.None:
                    throw new Exception("Invalid record. Entity type is set to none.");
                case eEntityType.Machine:
                    return FindMachineRelations((paMachineRecord)oRecord, eAtomicEntity);
                case eEntityType.Session:
                    return FindSessionRelations((paSessionRecord)oRecord, eAtomicEntity);
                case eEntityType.Process:
                    return FindProcessRelations((paProcessRecord)oRecord, eAtomicEntity);
                case eEntityType.Account:
                    return FindAccountRelations((paAccountRecord)oRecord, eAtomicEntity);
                case eEntityType.ProcessGroup:
                    return FindProcessGroupRelations((paProcessGroupRecord)oRecord, eAtomicEntity);
                case eEntityType.Folder:
                    return FindFolderRelations((paFolderRecord)oRecord, eAtomicEntity);

            }
            return lstRecords.ToArray();
        }

        /// <summary>
        /// Resolves the record's single owner Guid to a machine; gives null when that machine is no
        /// longer in Machines.
        /// </summary>
        private paMachineRecord GetSingleMachine(paRecord oRecord)
        {
            Guid guid = oRecord.oOwnerMachine.Guid;
            return Machines[guid];
        }

        /// <summary>
        /// Only owner IDs that report Multiple are expanded; any other owner ID yields an empty
        /// list, and owners no longer in Machines are skipped.
        /// </summary>
        private List<paMachineRecord> GetMultipleMachines(paRecord oRecord)
        {
            List<paMachineRecord> ret = new List<paMachineRecord>();
            if (oRecord.oOwnerMachine.Multiple)
            {
                paOwnerMachineIDCollection oCollection = oRecord.oOwnerMachine as paOwnerMachineIDCollection;

                foreach (paOwnerMachineID oMachineId in oCollection.GetOwners())
                {
                    paMachineRecord oMachine = Machines[oMachineId.Guid];
                    if (oMachine != null)
                        ret.Add(oMachine);
                }
            }

            return ret;
        }

        /// <summary>
        /// Sessions and processes come straight from the machine. Accounts and process groups are
        /// derived from its processes, with duplicates dropped by key and only when a cached record
        /// exists; the folder is the machine's parent. Other types give an empty array.
        /// </summary>
        private paRecord[] FindMachineRelations(paMachineRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();

            switch (eAtomicEntity)
            {
                case eEntityType.Session:
                    return oRecord.Sessions.ToArray();
                case eEntityType.Process:
                    return oRecord.Processes.ToArray();
                case eEntityType.Account:
                    paProcessRecord[] arrProcs = oRecord.Processes.ToArray();
                    // A temporary record set used only to drop repeated accounts by name.
                    paAccountRecordSet accoutList = new paAccountRecordSet();
                    foreach (paProcessRecord oProcRecord in arrProcs)
                    {
                        if (!accoutList.Contains(oProcRecord.oData.sAccount))
                        {
                            paAccountRecord oAccRecord = Accounts[oProcRecord.oData.sAccount];
                            if (oAccRecord != null)
                                accoutList.Add(oAccRecord);
                        }
                    }
                    return accoutList.ToArray();
                case eEntityType.ProcessGroup:
                    paProcessRecord[] arrProcesses = oRecord.Processes.ToArray();
                    paProcessGroupRecordSet execList = new paProcessGroupRecordSet();
                    foreach (paProcessRecord oProcRecord in arrProcesses)
                    {
                        string sKey = oProcRecord.sVirtualKey;
                        if (!execList.Contains(sKey))
                        {
                            paProcessGroupRecord oExecRecord = ProcessGroups[sKey];
                            if (oExecRecord != null)
                                execList.Add(oExecRecord);
                        }
                    }
                    return execList.ToArray();
                case eEntityType.Folder:
                    // A machine with no parent relates to no folder.
                    if (oRecord.Parent != null)
                    {
                        lstRecords.Add(oRecord.Parent);
                    }
                    break;

            }

            return lstRecords.ToArray();
        }

        private paRecord[] FindSessionRelations(paSessionRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();

            switch (eAtomicEntity)
            {
                case eEntityType.Machine:
                    paMachineRecord oMachineRecord = GetSingleMachine(oRecord);
                    if (oMachineRecord != null)
                        lstRecords.Add(oMachineRecord);
                    break;
                case eEntityType.Process:
                    oMachineRecord = GetSingleMachine(oRecord);
                    if (oMachineRecord != null)
                    {
                        paProcessRecord[] arrProcs = oMachineRecord.Processes.ToArray();
                        foreach (paProcessRecord oProcRecord in arrProcs)
                        {
                            if (oProcRecord.oData.iSessionID == oRecord.oData.iSessionID)
                                lstRecords.Add(oProcRecord);
                        }
                    }
                    break;
                case eEntityType.Account:
                    string sKey = oRecord.oData.sUserDomain + "\\" + oRecord.oData.sUserName;
                    paAccountRecord oAccRecord = Accounts[sKey];
                    if (oAccRecord != null)
                        lstRecords.Add(oAccRecord);
                    break;
                case eEntityType.ProcessGroup:
                    IEntity[] arrRecords = FindSessionRelations((paSessionRecord)oRecord, eEntityType.Process);
                    paProcessGroupRecordSet execList = new paProcessGroupRecordSet();
                    foreach (IEntity oRec in arrRecords)
                    {
                        paProcessRecord oProcRecord = oRec as paProcessRecord;
                        if (oProcRecord != null)
                        {
                            sKey = oProcRecord.sVirtualKey;
                            if (!execList.Contains(sKey))
                            {
                                paProcessGroupRecord oExecRecord = ProcessGroups[sKey];
                                if (oExecRecord != null)
                                    execList.Add(oExecRecord);
                            }
                        }
                    }
                    return execList.ToArray();
                case eEntityType.Folder:
                    if (oRecord.oMachine != null && oRecord.oMachine.Parent != null)
                    {
                        lstRecords.Add(oRecord.oMachine.Parent);
                    }
                    break;
            }
            return lstRecords.ToArray();
        }

        /// <summary>
        /// Each relation goes through one lookup: the owner machine, the session with the process's
        /// session ID on that machine, the account by name, the group by virtual key, or the
        /// machine's parent folder. A missing target gives an empty array.
        /// </summary>
        private paRecord[] FindProcessRelations(paProcessRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();
            paMachineRecord oMachineRecord;

            switch (eAtomicEntity)
            {
                case eEntityType.Machine:
                    oMachineRecord = GetSingleMachine(oRecord);
                    if (oMachineRecord != null)
                        lstRecords.Add(oMachineRecord);
                    break;
                case eEntityType.Session:
                    oMachineRecord = GetSingleMachine(oRecord);
                    if (oMachineRecord != null)
                    {
                        // A process whose session is not cached on its owner machine relates to no
                        // session.
                        paSessionRecord oSession = oMachineRecord.Sessions[oRecord.oData.iSessionID];
                        if (oSession != null)
                        {
                            lstRecords.Add(oSession);
                        }
                    }
                    
                    break;
                case eEntityType.Account:
                    paAccountRecord oAccRecord = Accounts[oRecord.oData.sAccount];
                    if (oAccRecord != null)
                        lstRecords.Add(oAccRecord);
                    break;
                case eEntityType.ProcessGroup:
                    paProcessGroupRecord oExecRecord = ProcessGroups[oRecord.sVirtualKey];
                    if (oExecRecord != null)
                        lstRecords.Add(oExecRecord);
                    break;
                case eEntityType.Folder:
                    if (oRecord.oMachine != null && oRecord.oMachine.Parent != null)
                    {
                        lstRecords.Add(oRecord.oMachine.Parent);
                    }
                    break;
            }

            return lstRecords.ToArray();
        }

        private paRecord[] FindAccountRelations(paAccountRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();

            switch (eAtomicEntity)
            {
                case eEntityType.Machine:
                    return GetMultipleMachines(oRecord).ToArray();
                case eEntityType.Session:
                    List<paMachineRecord> machines = GetMultipleMachines(oRecord);
                    foreach (paMachineRecord oMachineRecord in machines)
                    {
                        paSessionRecord[] sessions = oMachineRecord.Sessions.ToArray();

                        foreach (paSessionRecord oSessionRecord in sessions)
                        {
                            string sUserFullName = oSessionRecord.oData.sUserDomain + "\\" + oSessionRecord.oData.sUserName;
                            if (oRecord.oData.sName == sUserFullName)
                                lstRecords.Add(oSessionRecord);
                        }

                    }
                    break;
                case eEntityType.Process:
                    machines = GetMultipleMachines(oRecord);
                    foreach (paMachineRecord oMachineRecord in machines)
                    {
                        paProcessRecord[] arrProcesses = oMachineRecord.Processes.ToArray();

                        foreach (paProcessRecord oProcRecord in arrProcesses)
                        {
                            if (oRecord.oData.sName == oProcRecord.oData.sAccount)
                                lstRecords.Add(oProcRecord);
                        }

                    }
                    break;
                case eEntityType.ProcessGroup:
                    IEntity[] arrRecords = FindAccountRelations((paAccountRecord)oRecord, eEntityType.Process);
                    paProcessGroupRecordSet execList = new paProcessGroupRecordSet();
                    foreach (IEntity oRec in arrRecords)
                    {
                        paProcessRecord oProcRecord = (paProcessRecord)oRec;
                        string sKey = oProcRecord.sVirtualKey;
                        if (!execList.Contains(sKey))
                        {
                            paProcessGroupRecord oExecRecord = ProcessGroups[sKey];
                            if (oExecRecord != null)
                                execList.Add(oExecRecord);
                        }
                    }
                    return execList.ToArray();
            }

            return lstRecords.ToArray();
        }

        /// <summary>
        /// Sessions are found through processes whose virtual key equals the group key, once per
        /// machine and session ID. Example: processes in session 2 on two machines give two
        /// entries, keyed Guid1_2 and Guid2_2, while a second process in session 2 on the first
        /// machine adds nothing.
        /// </summary>
        private paRecord[] FindProcessGroupRelations(paProcessGroupRecord oRecord, eEntityType eAtomicEntity)
        {
            List<paRecord> lstRecords = new List<paRecord>();

            switch (eAtomicEntity)
            {
                case eEntityType.Machine:
                    return GetMultipleMachines(oRecord).ToArray();
                case eEntityType.Session:
                    List<paMachineRecord> machines = GetMultipleMachines(oRecord);
                    StringDictionary recordedMachines = new StringDictionary();
                    foreach (paMachineRecord oMachineRecord in machines)
                    {
                        paProcessRecord[] arrProcesses = oMachineRecord.Processes.ToArray();

                        foreach (paProcessRecord oProcRecord in arrProcesses)
                        {
                            if (oRecord.sKey == oProcRecord.sVirtualKey)
                            {
                                string skey = oMachineRecord.oGuid.ToString() + "_" + oProcRecord.oData.iSessionID;
                                // A key is stored only when the session exists, so a later process
                                // with the same session ID may look it up again.
                                if (!recordedMachines.ContainsKey(skey))
                                {
                                    paSessionRecord oAllSessions = oMachineRecord.Sessions[oProcRecord.oData.iSessionID];
                                    if (oAllSessions != null)
                                    {
                                        recordedMachines.Add(skey, skey);
                                        lstRecords.Add(oAllSessions);
                                    }

                                }
                            }
                        }
                    }

                    break;
                case eEntityType.Process:
                    machines = GetMultipleMachines(oRecord);
                    foreach (paMachineRecord oMachineRecord in machines)
                    {
                        paProcessRecord[] arrProcesses = oMachineRecord.Processes.ToArray();

                        foreach (paProcessRecord oProcRecord in arrProcesses)
                        {
                            if (oRecord.sKey == oProcRecord.sVirtualKey)
                                lstRecords.Add(oProcRecord);
                        }

                    }

                    break;
                case eEntityType.Account:
                    // Accounts are taken from the group's processes, dropping duplicate account
                    // names and names with no cached record.
                    IEntity[] arrRecords = FindProcessGroupRelations((paProcessGroupRecord)oRecord, eEntityType.Process);
                    paAccountRecordSet execList = new paAccountRecordSet();
                    foreach (IEntity oRec in arrRecords)
                    {
                        paProcessRecord oProcRecord = (paProcessRecord)oRec;
                        if (oProcRecord.sVirtualKey == oRecord.sKey)
                        {
                            string sKey = oProcRecord.oData.sAccount;
                            if (!execList.Contains(sKey))
                            {
                                paAccountRecord oAccountRecord = Accounts[sKey];
                                if (oAccountRecord != null)
                                    execList.Add(oAccountRecord);
                            }
                        }
                    }
                    return execList.ToArray();

            }
            return lstRecords.ToArray();
        }

        /// <summary>
        /// A folder relates to itself for Folder and to the machines ExtractRecords returns for
        /// Machine. For any other type it gives the union of each machine's relations, kept in
        /// first-seen order and de-duplicated by ObjectId.
        /// </summary>
        private paRecord[] FindFolderRelations(paFolderRecord oRecord, eEntityType eAtomicEntity)
        { 
            List<paRecord> lstRecords = new List<paRecord>();

            if (eAtomicEntity == eEntityType.Folder)
            {
                return new paRecord[] { oRecord };
            }

            // The machine list is computed once and reused for every other requested type.
            List<paRepositoryRecord> lstMachines = oRecord.ExtractRecords(eEntityType.Machine, true);
            if (eAtomicEntity == eEntityType.Machine)
            {
                return lstMachines.ToArray();
            }
            else
            {
                Dictionary<int, paRecord> uniqueRecords = new Dictionary<int,paRecord>();
                foreach (paRepositoryRecord oItem in lstMachines)
                {
                    paMachineRecord oMachine = oItem as paMachineRecord;
                    if (oMachine != null)
                    {
                        paRecord[] subRecords = FindMachineRelations(oMachine, eAtomicEntity);
                        if (subRecords != null)
                        {
                            foreach (paRecord record in subRecords)
                            {
                                if (!uniqueRecords.ContainsKey(record.ObjectId))
                                {
                                    uniqueRecords[record.ObjectId] = record;
                                    lstRecords.Add(record);
                                }
                            }
                        }
                    }
                }
            }
            return lstRecords.ToArray();
        }

		private void Verbose(string sMsg, params object[] args)
		{
			string sVerbose = string.Format("Verbose information from RecordsCache: {0}", string.Format(sMsg, args));
			apiHelperFunctions.OutputDebugString(sVerbose);
		}

        /// <summary>
        /// Writes an error-level trace under the RecordsCache source; the aggregation steps use it
        /// for missing records and caught exceptions.
        /// </summary>
        private void Error(string sMsg, params object[] args)
		{
			sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, "RecordsCache", sMsg, args);
		}
		/// <summary>
		/// Input params correspond to <see cref="paLocalConfig.EventLogFilteringMode"/>
		/// </summary>
		public event EventHandler<EventLogEntryGroupEventArgs> EventLogGroupReachedLimit;
		/// <summary>
		/// Given params correspond to <see cref="paLocalConfig.EventLogFilteringMode"/>
		/// </summary>
		public event EventHandler<EventLogEntryGroupEventArgs> EventLogGroupFilterRemoved;

		/// <summary>
		/// Send notification to all interested parties that an eventlogentry
		/// appeared too frequent and will not be shown for the rest of it's life
		/// in the database.
		/// </summary>
		/// <param name="group"></param>
		private void FireEventLogGroupReachedLimit(EventLogEntryGroup group)
		{
			// Handlers run synchronously on the calling thread, after FrequentEventsFilter has
			// released its lock.
			if (this.EventLogGroupReachedLimit != null)
				this.EventLogGroupReachedLimit(this, new EventLogEntryGroupEventArgs() {EventLogEntryGroup=group});
		}

		/// <summary>
		/// Tell the listeners that the process of removing all filtered records is over.
		/// </summary>
		/// <param name="group"></param>
		private void FireEventLogGroupFilterRemoved(EventLogEntryGroup group)
		{
			// Raised from RemoveFromEventLogEntryGroup after its lock is released, when a group
			// drops back under the limit.
			if (this.EventLogGroupFilterRemoved!=null)
				this.EventLogGroupFilterRemoved(this, new EventLogEntryGroupEventArgs() {EventLogEntryGroup=group});
		}

		// Generic CSV exporter.
		public string GetTableCSVContent(eEntityType type)
		{
			// Returns an empty string when the entity has no table in the DataSet, no schema, or a
			// schema with no columns, and also when any exception occurs, which is logged.
			try
			{
				var properties = ZalriVioSchemaProperties.GetTableSchema(type);

				// A table name that is not in the DataSet gives null from the Tables indexer,
				// which the check below handles.
				var table = this.oDS.Tables[TableColumnNames.EntityTypeToTableName(type)];

				if (table == null || properties == null || properties.Columns.Count == 0)
				{
					return string.Empty;
				}

				return this.GetTableCSVContent(table, properties);
			}
			catch (Exception e)
			{
				sxTrace.WriteEvent(System.Diagnostics.TraceEventType.Error, string.Concat("Unexpected error has occurred during get table csv content.\r\n", sxEventLog.GetExceptionDescription(e)));
				return string.Empty;
			}
		}

		/// <summary>
		/// Writes a Table: name line, a header line of display names, then one line per row, all in
		/// the order of schema.Columns.Values. Every cell is read by column Name and written inside
		/// double quotes, so a DBNull cell becomes an empty quoted field.
		/// </summary>
		private string GetTableCSVContent(System.Data.DataTable table, ZalriVioTableProperties schema)
		{
			var sb = new System.Text.StringBuilder();

			// Write table name
			sb.AppendLine(string.Format("Table: {0}", table.TableName));

			var strings = new List<string>();

			// Write headers
			foreach (var colProps in schema.Columns.Values)
			{
				strings.Add(colProps.sDisplayName);
			}

			// Display names are joined with commas without quoting, unlike the data cells.
			sb.AppendLine(string.Join(",", strings.ToArray()));

			foreach (System.Data.DataRow row in table.Rows)
			{
				strings.Clear();
				foreach (var colProps in schema.Columns.Values)
				{
					// Always surround with double quotes to avoid encoding problems.
					strings.Add("\"" + Convert.ToString(row[colProps.Name] + "\""));
				}
				sb.AppendLine(string.Join(",", strings.ToArray()));
			}
			return sb.ToString();
		}

	}
}
