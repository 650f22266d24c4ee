/*
 * Gathers runtime statistics about record, counter, machine, queue and database-flush activity for
 * display in bound views. Static entry points on paActivityMonitor check the Monitoring flag and
 * forward into one lazily created instance, which keeps dictionaries keyed by entity type, counter
 * type string and machine key, plus one queue and one DB-flush tracker. Turning Monitoring on
 * creates the instance if none exists; turning it off clears the collected data but keeps the
 * instance. The getters create the instance on demand and return new lists or arrays of the live
 * monitor objects, or the trackers themselves. The bindable monitor classes expose formatted
 * string properties and Notify methods that raise change events; nothing in this file calls
 * Notify, so bound views refresh only when outside code does.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.Collections;
using CalnoRix.ZalriVio.Components;
using CalnoRix.ZalriVio.Interfaces;
using CalnoRix.ZalriVio.Client.SchemaFields;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Authentication;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace CalnoRix.ZalriVio.Client
{
    public class paActivityMonitor
    {
        /// <summary>
        /// The single shared instance. It stays null until CreateActivityMonitor runs and is never
        /// reset to null here, so turning monitoring off clears its data but keeps the object.
        /// </summary>
        private static paActivityMonitor _oInstance;
        /// <summary>
        /// Serializes changes to Monitoring with the Increment and Update entry points, so Clear
        /// cannot run in the middle of a record, counter or machine update made through those
        /// paths.
        /// </summary>
        private static object guard = new object();
        private static bool _bMonitoring;

        /// <summary>
        /// Running update totals per entity type. AddCounterUpdate reads these as the denominator
        /// when it computes a counter's share.
        /// </summary>
        private Dictionary<eEntityType, RecordActivityMonitor> dictRecords;
        /// <summary>
        /// Keyed only by the counter type string, so the table name passed when an entry is first
        /// created is the one that entry keeps.
        /// </summary>
        private Dictionary<string, CounterActivityMonitor> dictCounters;
        /// <summary>
        /// Keyed by paMachineRecord.Key. The display name is copied from the first record seen with
        /// that key.
        /// </summary>
        private Dictionary<int, MachineRecordsUpdatesMonitor> dictMachines;
        private QueueActivityInformation queueInfo;
        private DBAdapterActivityInformation dbInfo;

        #region Processor affinity code
        // define that we're importing this function from kernel32, plus the fact it uses stdcall
        [DllImport("Kernel32", EntryPoint = "GetCurrentProcessorNumber")]
        private static extern int GetCurrentProcessorNumber();
        #endregion

        public static bool Monitoring
        {
            get
            {
                return _bMonitoring;
            }
            set
            {
                lock (guard)
                {
                    // The assignment happens inside the condition, so the flag is stored before
                    // either branch is tested. Setting true when an instance already exists does
                    // nothing more, and setting false with no instance does nothing at all.
                    if ((_bMonitoring = value) && _oInstance == null)
                    {
                        CreateActivityMonitor();
                    }
                    else if (!_bMonitoring && _oInstance != null)
                    {
                        _oInstance.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Replaces any existing instance unconditionally, so a direct call while data exists
        /// throws away everything collected so far.
        /// </summary>
        public static void CreateActivityMonitor()
        {
            _oInstance = new paActivityMonitor();
        }

        public static void IncrementRecordUpdates(eEntityType type)
        {
            lock (guard)
            {
                if (Monitoring)
                {
                    _oInstance.AddRecordUpdate(type);
                }
            }
        }

        public static void IncrementCounterUpdates(string sTableName, string type, float lastDeviation)
        {
            lock (guard)
            {
                if (Monitoring)
                {
                    _oInstance.AddCounterUpdate(sTableName, type, lastDeviation);
                }
            }
        }

        public static void UpdateMachineProcesses(paMachineRecord oMachine, float procUpdateShare)
        {
            lock (guard)
            {
                if (Monitoring)
                {
                    _oInstance.AddMachineProcessesUpdate(oMachine, procUpdateShare);
                }
            }
        }

        public static void UpdateMachineSessions(paMachineRecord oMachine, float sessionsUpdateShare)
        {
            lock (guard)
            {
                if (Monitoring)
                {
                    _oInstance.AddMachineSessionsUpdate(oMachine, sessionsUpdateShare);
                }
            }
        }

        /// <summary>
        /// filter is used as a bit set: each counter's table is mapped to an entity type, and the
        /// counter is kept when the two share any bit. Passing a combination of flags therefore
        /// returns counters for every entity in the combination.
        /// </summary>
        public static BindingList<CounterActivityMonitor> GetCountersActivities(eEntityType filter)
        {
            if (_oInstance == null)
            {
                CreateActivityMonitor();
            }

            BindingList<CounterActivityMonitor> result = new sxSortableBindingList<CounterActivityMonitor>();
            eEntityType entity;

            // Locks the same dictionary that AddCounterUpdate locks while inserting, so the
            // enumeration cannot run during an insert made there. The list holds references to the
            // live monitors, so later updates show through it.
            lock (_oInstance.dictCounters)
            {
                foreach (CounterActivityMonitor counter in _oInstance.dictCounters.Values)
                {
                    entity = CounterToEntity(counter.TableName);
                    if ((filter & entity) != 0)
                    {
                        result.Add(counter);
                    }
                }
            }

            return result;
        }

        public static BindingList<MachineRecordsUpdatesMonitor> GetMachineActivities()
        {
            if (_oInstance == null)
            {
                CreateActivityMonitor();
            }

            BindingList<MachineRecordsUpdatesMonitor> result = new sxSortableBindingList<MachineRecordsUpdatesMonitor>();

            lock (_oInstance.dictMachines)
            {
                foreach (MachineRecordsUpdatesMonitor machine in _oInstance.dictMachines.Values)
                {
                    result.Add(machine);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the live tracker rather than a copy. Callers read its counters and call
        /// GetItemsInfo on it.
        /// </summary>
        public static QueueActivityInformation GetQueueInfo()
        {
            if (_oInstance == null)
            {
                CreateActivityMonitor();
            }

            return _oInstance.queueInfo;
        }

        public static DBAdapterActivityInformation GetDBInfo()
        {
            if (_oInstance == null)
            {
                CreateActivityMonitor();
            }

            return _oInstance.dbInfo;
        }

        /// <summary>
        /// Enqueue, dequeue and execute are meant to arrive in that order for each task name.
        /// OnTaskExecuting and OnTaskExecuted ignore names that were never queued.
        /// </summary>
        public static void OnQueueItemEnqueued(paQueueItem oItem)
        {
            if (!Monitoring)
            {
                return;
            }

            GetQueueInfo().OnTaskQueued(oItem);
        }

        public static void OnQueueItemDequeued(paQueueItem oItem)
        {
            if (!Monitoring)
            {
                return;
            }

            GetQueueInfo().OnTaskExecuting(oItem);
        }

        public static void OnQueueItemExecuted(paQueueItem oItem)
        {
            if (!Monitoring)
            {
                return;
            }

            GetQueueInfo().OnTaskExecuted(oItem);
        }

        public static void OnDBFlush(DBFlushEventArgs e)
        {
            if (!Monitoring)
            {
                return;
            }

            GetDBInfo().Add(e);
        }

        private paActivityMonitor()
        {
            dictCounters = new Dictionary<string, CounterActivityMonitor>();
            dictRecords = new Dictionary<eEntityType, RecordActivityMonitor>();
            dictMachines = new Dictionary<int, MachineRecordsUpdatesMonitor>();
            queueInfo = new QueueActivityInformation();
            dbInfo = new DBAdapterActivityInformation();
        }

        /// <summary>
        /// Only this path raises a record total. AddCounterUpdate reads record totals but never
        /// increments them.
        /// </summary>
        private void AddRecordUpdate(eEntityType type)
        {
            RecordActivityMonitor monitor = GetRecordMonitor(type);
            ++monitor.TotalUpdates;
        }

        private void AddCounterUpdate(string sTableName, string type, float lastDeviation)
        {
            CounterActivityMonitor monitor;

            // The lock covers only lookup and insertion. The field updates below run under the
            // guard lock taken by IncrementCounterUpdates.
            lock (dictCounters)
            {
                if (!dictCounters.TryGetValue(type, out monitor))
                {
                    monitor = new CounterActivityMonitor(sTableName, type);
                    dictCounters.Add(type, monitor);
                }
            }

            ++monitor.TotalUpdates;
            // Formatted with at most one decimal place, for example 3.14159 gives "3.1" and 2.96
            // gives "3".
            monitor.LastDeviation = lastDeviation.ToString("#0.#");

            // GetRecordMonitor creates a zero entry when the entity has no record updates yet, and
            // the positive check then skips the share so there is no division by zero.
            RecordActivityMonitor recordMon = GetRecordMonitor(CounterToEntity(sTableName));
            if (recordMon.TotalUpdates > 0)
            {
                // Share of counter updates against record updates, as a percentage truncated
                // toward zero: 3 counter updates over 12 record updates gives 25, and 1 over 3
                // gives 33. It can exceed 100 when the counter is reported more often than its
                // entity.
                double d = (double)(monitor.TotalUpdates) / recordMon.TotalUpdates;
                d *= 100;

                monitor.ShareOnRecordsUpdate = (int)d;
            }
        }

        private static eEntityType CounterToEntity(string sTableName)
        {
            return TableColumnNames.TableNameToEntityType(sTableName);
        }

        /// <summary>
        /// The share is spread evenly over the machine's processes: 12 over 4 processes stores 3. A
        /// share of zero or less still registers the machine, through GetMachine, but records no
        /// value. With an empty process list, float division gives infinity instead of throwing.
        /// </summary>
        private void AddMachineProcessesUpdate(paMachineRecord oMachine, float procUpdateShare)
        {
            MachineRecordsUpdatesMonitor monitor = GetMachine(oMachine);
            if (procUpdateShare > 0)
            {
                procUpdateShare /= oMachine.Processes.Count;
                monitor.Processes.UpdateValue(procUpdateShare);
            }
        }

        private MachineRecordsUpdatesMonitor GetMachine(paMachineRecord oMachine)
        {
            MachineRecordsUpdatesMonitor monitor;

            int machineKey = oMachine.Key;

            lock (dictMachines)
            {
                if (!dictMachines.TryGetValue(machineKey, out monitor))
                {
                    monitor = new MachineRecordsUpdatesMonitor();
                    monitor.Name = oMachine.sName;
                    dictMachines.Add(machineKey, monitor);
                }
            }

            return monitor;
        }

        /// <summary>
        /// Same even split as AddMachineProcessesUpdate, but over the machine's sessions and into
        /// the Sessions history.
        /// </summary>
        private void AddMachineSessionsUpdate(paMachineRecord oMachine, float sessionsUpdateShare)
        {
            MachineRecordsUpdatesMonitor monitor = GetMachine(oMachine);
            if (sessionsUpdateShare > 0)
            {
                sessionsUpdateShare /= oMachine.Sessions.Count;
                monitor.Sessions.UpdateValue(sessionsUpdateShare);
            }
        }

        private RecordActivityMonitor GetRecordMonitor(eEntityType type)
        {
            RecordActivityMonitor monitor;

            lock (dictRecords)
            {
                if (!dictRecords.TryGetValue(type, out monitor))
                {
                    monitor = new RecordActivityMonitor(type);
                    dictRecords.Add(type, monitor);
                }
            }

            return monitor;
        }

        /// <summary>
        /// Called only from the Monitoring setter while the guard lock is held. The queue and DB
        /// trackers also clear under their own locks.
        /// </summary>
        private void Clear()
        {
            dictCounters.Clear();
            dictRecords.Clear();
            dictMachines.Clear();
            queueInfo.Clear();
            dbInfo.Clear();
        }
    }

    public class RecordActivityMonitor : sxBindableObject
    {
        private eEntityType entityType;

        public RecordActivityMonitor(eEntityType type)
        {
            entityType = type;
        }

        public eEntityType EntityType
        {
            get { return entityType; }
        }

        public UInt64 TotalUpdates
        {
            get;
            set;
        }

        /// <summary>
        /// Raises a change only for TotalUpdates, the one value that changes after construction.
        /// </summary>
        public void Notify()
        {
            FirePropertyChanged("TotalUpdates");
        }
    }

    public class CounterActivityMonitor : sxBindableObject
    {
        private string tableName;
        private string counterType;

        public CounterActivityMonitor(string table, string type)
        {
            counterType = type;
            tableName = table;

            // The name is computed once, so later schema changes do not rename an existing
            // monitor.
            Name = TypeDisplayName(tableName, counterType);
        }

        internal string CounterType
        {
            get { return counterType; }
        }

        internal string TableName
        {
            get { return tableName; }
        }

        public UInt64 TotalUpdates
        {
            get;
            set;
        }

        public Int32 ShareOnRecordsUpdate
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public string LastDeviation
        {
            get;
            set;
        }

        /// <summary>
        /// Looks up the schema field for the table and counter. For a table "T" whose field shows
        /// as "D", the name is "T: D". An unknown field yields an empty name, which ToString then
        /// returns.
        /// </summary>
        private string TypeDisplayName(string sTableName, string sCounterName)
        {
            ColumnProperties info = CalnoRix.ZalriVio.Client.SchemaFields.ZalriVioSchemaProperties.GetFieldInfo(sTableName, sCounterName);

            if (info == null)
            {
                return string.Empty;
            }

            return string.Format("{0}: {1}", sTableName, info.sDisplayName);
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name and LastDeviation are not announced, so a bound view refreshes LastDeviation only
        /// together with the other properties.
        /// </summary>
        public void Notify()
        {
            FirePropertyChanged("TotalUpdates");
            FirePropertyChanged("ShareOnRecordsUpdate");
        }
    }

    public class MachineRecordsUpdatesMonitor : sxBindableObject
    {
        internal PerfData Processes
        {
            get;
            set;
        }

        internal PerfData Sessions
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public MachineRecordsUpdatesMonitor()
        {
            Processes = new PerfData(10);
            Sessions = new PerfData(10);
        }

        /// <summary>
        /// The "%" format multiplies by 100, so a stored 0.253 shows as "25.3%". The values are
        /// treated as fractions.
        /// </summary>
        public string ProcessUpdates
        {
            get
            {
                return Processes.fCurrentValue.ToString("0.#%");
            }
        }

        public string SessionUpdates
        {
            get
            {
                return Sessions.fCurrentValue.ToString("0.#%");
            }
        }

        public string ProcessAvgUpdated
        {
            get
            {
                return Processes.fAvarageInHistory.ToString("0.#%");
            }
        }

        public string SessionAvgUpdated
        {
            get
            {
                return Sessions.fAvarageInHistory.ToString("0.#%");
            }
        }

        public void Notify()
        {
            FirePropertyChanged("ProcessUpdates");
            FirePropertyChanged("SessionUpdates");
            FirePropertyChanged("ProcessAvgUpdated");
            FirePropertyChanged("SessionAvgUpdated");
        }
    }

    /// <summary>
    /// Tracks queued tasks by name and keeps two size counters: one for tasks named "emptybucket"
    /// (matched case-insensitively), and one named all that covers every other task name.
    /// </summary>
    public class QueueActivityInformation
    {
        public PerfCounter SizeCounter
        {
            get
            {
                return all.SizeCounter;
            }
        }

        public PerfCounter DBSizeCounter
        {
            get
            {
                return dbOnly.SizeCounter;
            }
        }

        private sealed class QueueData
        {
            public int QueueSize;

            public PerfCounter SizeCounter;

            public QueueData()
            {
                CounterConfig cfg = new CounterConfig();
                cfg.DisplayValue = eCounterProperties.CurrentValue;
                cfg.eType = eCounterDisplayType.Graph;
                cfg.iMaxScale = -17;
                cfg.iMinScale = 10;
                cfg.SeverityHighValue = 2000;
                cfg.SeverityMidValue = 1000;
                cfg.SeverityValue = eCounterProperties.CurrentValue;
                cfg.NumberFormat = "#";

                SizeCounter = new PerfCounter();
            }

            /// <summary>
            /// QueueSize is always updated, but a value is pushed to the counter only once per
            /// graph slot. With a 2-second slot and increases 500 ms apart, about one sample every
            /// 2 seconds is recorded and the sizes in between are skipped.
            /// </summary>
            public void Increase()
            {
                ++QueueSize;
                if (bUpdateQueueCounter)
                {
                    SizeCounter.UpdateValue(QueueSize);
                }
            }

            public void Decrease()
            {
                // Floored at zero, so a dequeue with no matching enqueue, such as one after Clear,
                // cannot make the size negative.
                QueueSize = Math.Max(QueueSize - 1, 0);
                if (bUpdateQueueCounter)
                {
                    SizeCounter.UpdateValue(QueueSize);
                }
            }

            public void Clear()
            {
                SizeCounter.History.Clear();
                QueueSize = 0;
            }

            /// <summary>
            /// True on the first sample, or when the last sample is older than the configured graph
            /// slot length in seconds, converted here to milliseconds.
            /// </summary>
            private bool bUpdateQueueCounter
            {
                get
                {
                    if (SizeCounter.LastValue == null)
                    {
                        return true;
                    }

                    double elapsedMS = DateTime.Now.Subtract(SizeCounter.LastValue.TimeStamp).TotalMilliseconds;
                    return elapsedMS > (1000 * CounterRenderer.GeneralSettings.iGraphSlotInSeconds);
                }
            }
        }

        private QueueData all;
        private QueueData dbOnly;

        /// <summary>
        /// Per-name task information. Locking this dictionary also serializes the QueueData calls
        /// made from OnTaskQueued, OnTaskExecuting and Clear.
        /// </summary>
        private Dictionary<string, QueueItemInformation> dictTasks = new Dictionary<string, QueueItemInformation>();

        public QueueActivityInformation()
        {
            all = new QueueData();
            dbOnly = new QueueData();
        }

        /// <summary>
        /// Returns a new array of references to the live entries, so counts read later through the
        /// array reflect later activity.
        /// </summary>
        public QueueItemInformation[] GetItemsInfo()
        {
            QueueItemInformation[] values = null;

            lock (dictTasks)
            {
                values = new QueueItemInformation[dictTasks.Count];
                dictTasks.Values.CopyTo(values, 0);
            }

            return values;
        }

        internal void Clear()
        {
            lock (dictTasks)
            {
                dictTasks.Clear();
                all.Clear();
                dbOnly.Clear();
            }
        }

        /// <summary>
        /// Creates the entry on a name's first enqueue. Instances counts the queued-but-not-started
        /// items for that name, and the matching size counter grows by one.
        /// </summary>
        public void OnTaskQueued(paQueueItem oItem)
        {
            QueueItemInformation info;

            lock (dictTasks)
            {
                if (!dictTasks.TryGetValue(oItem.sName, out info))
                {
                    info = new QueueItemInformation(oItem.sName);
                    dictTasks.Add(oItem.sName, info);
                }

                info.Instances++;
                GetQueueData(oItem.sName).Increase();
            }
        }

        private QueueData GetQueueData(string methodName)
        {
            if (string.Compare(methodName, "emptybucket", true) == 0)
            {
                return dbOnly;
            }

            return all;
        }

        /// <summary>
        /// Unknown names return early without changing the queue size. For a known name, Instances
        /// and the size are each floored at zero.
        /// </summary>
        public void OnTaskExecuting(paQueueItem oItem)
        {
            QueueItemInformation info;

            lock (dictTasks)
            {
                if (!dictTasks.TryGetValue(oItem.sName, out info))
                {
                    return;
                }

                info.Instances = Math.Max(info.Instances - 1, 0);
                GetQueueData(oItem.sName).Decrease();
            }
        }

        /// <summary>
        /// Only the lookup is under the lock. The execution count, total run time and timing
        /// history are updated after it is released. Instances is not changed here.
        /// </summary>
        public void OnTaskExecuted(paQueueItem oItem)
        {
            QueueItemInformation info;

            lock (dictTasks)
            {
                if (!dictTasks.TryGetValue(oItem.sName, out info))
                {
                    return;
                }
            }

            info.Executions++;
            double execMS = oItem.ExecutionTime.TotalMilliseconds;
            info.TotalRunTime += execMS;
            info.ExecutionTime.UpdateValue((float)execMS);
        }
    }

    public class QueueItemInformation : sxBindableObject
    {
        /// <summary>
        /// DateTime.MinValue marks the start time as not yet read.
        /// </summary>
        private static DateTime __prcStartTime = DateTime.MinValue;

        internal double TotalRunTime;
        internal readonly PerfData ExecutionTime;

        public QueueItemInformation(string Name)
        {
            this.Name = Name;
            ExecutionTime = new PerfData(5, 5);
        }

        public string Name
        {
            get;
            set;
        }

        public int Instances
        {
            get;
            set;
        }

        public int Executions
        {
            get;
            set;
        }

        /// <summary>
        /// Average of the recorded execution times in milliseconds, formatted like "12.3". Zero is
        /// shown when there is no history object.
        /// </summary>
        public string AvgExecutionTime
        {
            get
            {
                double avg = 0;
                if (ExecutionTime != null)
                {
                    avg = ExecutionTime.fAvarageInHistory;
                }

                return avg.ToString("#0.#");
            }
        }

        /// <summary>
        /// Fraction of the time since process start spent running tasks of this name. For example,
        /// 30,000 ms of run time over 120,000 ms elapsed shows "25%".
        /// </summary>
        public string QueueUtilization
        {
            get
            {
                double elapsedInMs = DateTime.Now.Subtract(_procStartTime).TotalMilliseconds;
                double utilisationRatio = this.TotalRunTime / elapsedInMs;
                return utilisationRatio.ToString("#0.#%");
            }
        }

        /// <summary>
        /// Reads the process start time once and then reuses the cached value.
        /// </summary>
        private static DateTime _procStartTime
        {
            get
            {
                if (__prcStartTime == DateTime.MinValue)
                {
                    __prcStartTime = Process.GetCurrentProcess().StartTime;
                }

                return __prcStartTime;
            }
        }

        public void Notify()
        {
            FirePropertyChanged("Instances");
            FirePropertyChanged("AvgExecutionTime");
            FirePropertyChanged("Executions");
            FirePropertyChanged("QueueUtilization");
        }
    }

    /// <summary>
    /// Keeps the most recent DB flush events in arrival order, up to MaxSize of them.
    /// </summary>
    public class DBAdapterActivityInformation
    {
        LinkedList<DBFlushEventArgs> updates = new LinkedList<DBFlushEventArgs>();

        public DBAdapterActivityInformation()
        {
            this.MaxSize = 50;
        }

        public int MaxSize
        {
            get;
            set;
        }

        public void Clear()
        {
            lock (updates)
            {
                updates.Clear();
            }
        }

        /// <summary>
        /// Appends the event, then drops the oldest ones until the count fits, so the 51st Add with
        /// the default size of 50 removes the first event. A MaxSize of zero or less turns trimming
        /// off. Lowering MaxSize takes effect on the next Add, which may remove several events at
        /// once.
        /// </summary>
        public void Add(DBFlushEventArgs e)
        {
            lock (updates)
            {
                updates.AddLast(e);
                while (updates.Count > MaxSize && MaxSize > 0)
                {
                    updates.RemoveFirst();
                }
            }
        }

        /// <summary>
        /// Returns a new array with the oldest event first, built while the lock is held so it
        /// matches a single moment.
        /// </summary>
        public DBFlushEventArgs[] GetUpdates()
        {
            DBFlushEventArgs[] result = null;
            lock (updates)
            {
                result = new DBFlushEventArgs[updates.Count];
                int index = 0;
                foreach (var update in updates)
                {
                    result[index] = update;
                    ++index;
                }
            }
            return result;
        }
    }
}
