/*
 * Rebuilds one computer's state, as it stood at a given time, from a console records cache file.
 * Start loads the file's base snapshot into a SchemaTree keyed by table name and by the record id
 * used in the file. It then replays the file's New, Updated and Deleted events in batches until it
 * meets one stamped after the requested time. GetComputerSnapshot later copies the tree back into
 * a ComputerSnapshot. Each stored record is a ConsoleHistoricalRecord, which gets a fresh
 * ObjectGuid, keeps the file's id as OldKey and puts the alternative name into its server-name
 * property.
 */
using ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
    public class RollingHistoricalData
    {

        /// <summary>
        /// Set at the end of loading in Start and cleared by Stop. While it is set, further Start
        /// calls return without reloading.
        /// </summary>
        private volatile bool _started = false;
        private ConsoleRecordsCacheFile _consoleRecordsCacheFile;
        /// <summary>
        /// Offset just past the last processed event row. The next ReadEvents batch starts here.
        /// </summary>
        private long _lastFilePosition = 0;
        private int _eventsProcessed = 0;
        private DateTime _event1RollingDateTime = DateTime.MinValue;
        private Guid _computerGuid;
        private string _alternativeName;
        /// <summary>
        /// Indexed by table name and then by OldKey. It is also the lock object for every read and
        /// write of the snapshot state.
        /// </summary>
        SchemaTree<ZalriVioBaseRecord> _currentSnapshotTree = new SchemaTree<ZalriVioBaseRecord>();

        public RollingHistoricalData()
        {

        }

        public string AlternativeName { get => _alternativeName; set => _alternativeName = value; }

        public void Start(ConsoleRecordsCacheFile cache, DateTime givenRollingTime, string computerId)
        {
            lock (_currentSnapshotTree)
            {
                if (_started)
                    return;
                _currentSnapshotTree.Clear();
                // computerId must be in Guid format, or the Guid constructor throws. The same Guid
                // becomes the ObjectGuid of the Computers record.
                _computerGuid = new Guid(computerId);
                _event1RollingDateTime = givenRollingTime;
                _lastFilePosition = 0;
                _eventsProcessed = 0;
                // The cache file name without its extension becomes the alternative name put into
                // the server-name property of each record added below.
                AlternativeName = ConsoleRecordsCacheFile.GetFileNameWithoutExtension(cache);
                _consoleRecordsCacheFile = cache;
                ComputerSnapshot snap = cache.ReadSnapshot(computerId);
                AddSnapshotRecord(snap.Machine);
                foreach (var item in snap.Sessions)
                {
                    AddSnapshotRecord(item);
                }
                foreach (var item in snap.Processes)
                {
                    AddSnapshotRecord(item);
                }
                foreach (var item in snap.LogicalDisks)
                {
                    AddSnapshotRecord(item);
                }
                foreach (var item in snap.FsLogixDisks)
                {
                    AddSnapshotRecord(item);
                }
                foreach (var item in snap.BrowserURLs)
                {
                    AddSnapshotRecord(item);
                }
                // The flag is set before the replay. The lock taken again in ProcessRecordEvent is
                // re-entered by the same thread, so it does not block.
                _started = true;
                // computerId is passed on as the cacheFile argument of ReadEvents.
                LoadExistingEvents(computerId);
            }
        }

        public void Stop()
        {
            _started = false;
        }

        public ComputerSnapshot GetComputerSnapshot()
        {
            ComputerSnapshot snap = new ComputerSnapshot();
            snap.Sessions = new RecordDataCollection();
            snap.Processes = new RecordDataCollection();
            snap.LogicalDisks = new RecordDataCollection();
            snap.FsLogixDisks = new RecordDataCollection();
            snap.BrowserURLs = new RecordDataCollection();
            lock (_currentSnapshotTree)
            {
                // If several Computers records exist, the last one enumerated becomes Machine. If
                // there are none, Machine is not assigned.
                foreach (var comp in _currentSnapshotTree["Computers"].Values)
                {
                    snap.Machine = comp.GetRecordData();
                }

                foreach (var sess in _currentSnapshotTree["Sessions"].Values)
                {
                    snap.Sessions.Add(sess.GetRecordData());
                }

                foreach (var proc in _currentSnapshotTree["Processes"].Values)
                {
                    snap.Processes.Add(proc.GetRecordData());
                }

                foreach (var ld in _currentSnapshotTree["LogicalDisks"].Values)
                {
                    snap.LogicalDisks.Add(ld.GetRecordData());
                }
                foreach (var item in _currentSnapshotTree["FsLogixDisks"].Values)
                {
                    snap.FsLogixDisks.Add(item.GetRecordData());
                }

                foreach (var item in _currentSnapshotTree["BrowserURL"].Values)
                {
                    snap.BrowserURLs.Add(item.GetRecordData());
                }
            }
            snap.WriteSnapshotTime(DateTime.Now);
            return snap;

        }

        private void AddSnapshotRecord(ZalriVioRecordData data)
        {
            Guid newGuid;
            // The Computers record reuses the computer's Guid, so its ObjectGuid stays the same.
            // Every other record gets a new random Guid each time Start runs.
            if (data.TableName == "Computers")
            {
                newGuid = _computerGuid;
            }
            else
            {
                newGuid = Guid.NewGuid();
            }
            ConsoleHistoricalRecord record = new ConsoleHistoricalRecord(data, this, newGuid.ToString());
            // Records without a file id are not stored. Writing the new guid back into
            // data.RecordId changes the caller's record data as well.
            if (!string.IsNullOrEmpty(record.OldKey))
            {
                _currentSnapshotTree[record.EntityName, record.OldKey] = record;
                data.RecordId = record.ObjectGuid;
            }
        }
        private void LoadExistingEvents(string cacheFile)
        {
            DateTime Event1RollingDateTime = _event1RollingDateTime;
            bool stopPulling = false, reachedEndOfFile = false;
            // With 25 events all before the rolling time, batches of 10, 10 and 5 are read, and
            // the short third batch ends the loop. An event stamped after the rolling time ends it
            // without being processed. An event stamped exactly at that time is still replayed.
            while (!stopPulling && !reachedEndOfFile)
            {
                List<KeyValuePair<RecordEventMetaData, RecordEvent>> metaList = _consoleRecordsCacheFile.ReadEvents(_lastFilePosition, 10, cacheFile);
                foreach (var item in metaList)
                {
                    var meta = item.Key;
                    if (meta.TimeStamp > Event1RollingDateTime)
                    {
                        stopPulling = true;
                        break;
                    }
                    ProcessRecordEvent(meta, item.Value);
                }
                if (metaList.Count < 10)
                {
                    reachedEndOfFile = true;
                    break;
                }
            }
        }
        private void ProcessRecordEvent(RecordEventMetaData meta, RecordEvent data)
        {
            // The position advances before the switch, so an event whose record is not in the tree
            // is still consumed.
            _lastFilePosition = meta.FileOffsetOnRowEnd;
            this._eventsProcessed++;
            lock (_currentSnapshotTree)
            {
                switch (meta.EventType)
                {
                    case RecordEventType.New:
                        AddSnapshotRecord(data.Data);
                        break;
                    case RecordEventType.Updated:
                        // Events address records by the file's id, which is the OldKey the tree is
                        // keyed by.
                        var record = _currentSnapshotTree[meta.TableName, meta.RecordId] as ConsoleHistoricalRecord;
                        if (record != null)
                        {
                            // The event's RecordId is replaced with the record's ObjectGuid, so
                            // the data refers to the record under its new guid.
                            data.Data.RecordId = record.ObjectGuid;
                            // the collection for older rows doesn't contain all the properties, we need to simulate the entire collection
                            try
                            {
                                data.Data = record.SimulateDataCollection(data.Data);
                            }
                            catch (Exception)
                            {

                                
                            }
                            if (data.Data.Properties.Count == 0)
                            {
                                break;
                            }
                        }
                        break;
                    case RecordEventType.Deleted:
                        var record2 = _currentSnapshotTree[meta.TableName, meta.RecordId] as ConsoleHistoricalRecord;
                        if (record2 != null)
                        {
                            data.Data.RecordId = record2.ObjectGuid;
                            // The final values are applied to the record before it is removed from
                            // the tree by its file id.
                            record2.UpdateData(data.Data);
                            _currentSnapshotTree[meta.TableName].Remove(meta.RecordId);
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A tree record with a newly assigned ObjectGuid. It keeps its cache file id as OldKey so that
    /// events from the file can find it.
    /// </summary>
    public class ConsoleHistoricalRecord : ZalriVioBaseRecord
    {
        RollingHistoricalData _rollingData;
        string _oldKey;

        public ConsoleHistoricalRecord(ZalriVioRecordData data, RollingHistoricalData rollingData, string newGuid) : base(data.TableName, newGuid)
        {
            _rollingData = rollingData;
            this.OldKey = data.RecordId;
            // UpdateData runs with OldKey already set. It copies the initial property values and
            // applies the guid and name substitutions.
            UpdateData(data);
        }

        public string OldKey
        {
            get
            {
                return _oldKey;
            }
            set
            {
                _oldKey = value;
            }
        }

        public void UpdateData(ZalriVioRecordData data)
        {
            if (this.Properties == null)
                return;

            // Stays empty unless an alternative name is set. GetServerNameProperty then picks
            // sName or sServerName according to the table.
            string attributeToReplace = string.Empty;
            if (_rollingData != null)
            {
                if (!string.IsNullOrEmpty(_rollingData.AlternativeName))
                {
                    attributeToReplace = GetServerNameProperty(this.EntityName);
                }
            }
            foreach (var item in data.Properties)
            {
                var u = item as PropertyUpdate;
                var key = u.PropertyName;
                // A property name unknown to this record ends the loop, so updates after it in the
                // collection are not applied.
                if (!this.Properties.ContainsKey(key))
                    return;
                object value = u.Value;
                if (key == "ObjectGuid")
                {
                    value = this.ObjectGuid;
                }
                if (_rollingData != null)
                {
                    if (key == attributeToReplace)
                    {
                        value = _rollingData.AlternativeName;
                    }
                }
                // The substituted value is written back into the update object, so the caller's
                // data also carries the record's guid and the alternative name.
                u.Value = value;
                var upres = this.Properties[key].RecieveInformationUpdate(value, PerfDataUpdateContext.PerfDataContext);
                
                // For PerfData values, the incoming object's averages are updated from the value
                // the property holds after the update.
                if (u.Value is PerfData)
                {
                    var perf = this.Properties[key].Value as PerfData;
                    
                    if (perf != null)
                    {
                        (u.Value as PerfData).UpdateAvgs(perf);
                    }
                }
                
            }
        }

        /// <summary>
        /// Starts from this record's CreateRecordData result and lays the event's properties over
        /// it, with the same guid and name substitutions. Unlike UpdateData, an unknown property
        /// name is skipped and the loop goes on.
        /// </summary>
        public ZalriVioRecordData SimulateDataCollection(ZalriVioRecordData data)
        {
            ZalriVioRecordData result = this.CreateRecordData();
            if (this.Properties == null)
                return result;

            string attributeToReplace = string.Empty;
            if (_rollingData != null)
            {
                if (!string.IsNullOrEmpty(_rollingData.AlternativeName))
                {
                    attributeToReplace = GetServerNameProperty(this.EntityName);
                }
            }
            foreach (PropertyUpdate pair in data.Properties)
            {
                var key = pair.PropertyName;
                if (this.Properties.ContainsKey(key))
                {
                    var value = pair.Value;
                    if (key == "ObjectGuid")
                    {
                        value = this.ObjectGuid;
                    }
                    if (_rollingData != null)
                    {
                        if (key == attributeToReplace)
                        {
                            value = _rollingData.AlternativeName;
                        }
                    }
                    bool updated = this.UpdateRecordProperty(result, pair.PropertyName, value, PerfDataUpdateContext.PerfDataContext, true);
                }
            }
            return result;
        }


        /// <summary>
        /// Maps a table name to the property that holds the server name. Tables other than
        /// Computers, Sessions and Processes get an empty name.
        /// </summary>
        public static string GetServerNameProperty(string tableName)
        {
            switch (tableName)
            {
                case "Computers":
                    return "sName";
                case "Sessions":
                    return "sServerName";
                case "Processes":
                    return "sServerName";
                default:
                    return string.Empty;
            }
        }
    }
}
