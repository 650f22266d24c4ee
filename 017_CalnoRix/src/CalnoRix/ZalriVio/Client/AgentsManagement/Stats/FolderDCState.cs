using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using RecordEventType = PRINENOR.Package.RecordEventType;


namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{


    /// <summary>
    /// Tracks, per folder ID, which non-identity properties were last reported, so later rounds can
    /// reset counters that stop arriving and emit Remove for folders that vanish.
    /// </summary>
    public class FolderDCState
    {
        private AggMap _map;
        private object adminLock;
        private Dictionary<string, HashSet<string>> propertyState;
        private PerfData NA;
        private string _table;

        public FolderDCState(AggMap map)
        {
            _map = map;
            adminLock = new object();
            propertyState = new Dictionary<string, HashSet<string>>();
            NA = 0f.Perf();
            _table = "Folders";
        }

        /// <summary>
        /// Builds one event per aggregated record plus one Remove event per tracked folder absent
        /// from this round; updates the tracked state as it goes.
        /// </summary>
        public List<RecordEvent> CompleteDataAccordingToState(IEnumerable<ZalriVioRecordData> aggregation, IEnumerable<paFolderRecord> systemFolders)
        {
            var actualSchemaFolders = systemFolders.Select(x => x.ID).ToHashSet();
            var res = new List<RecordEvent>();
            var folderIDsFromState = propertyState.Keys.ToHashSet();
            foreach (var data in aggregation)
            {
                // Disabled mandatory counters are overwritten with the NA request before the
                // property list is taken, so they stay in the tracked state.
                foreach (var prop in _map.MandatoryStats.Keys)
                {
                    var perf = data.GetPropertyValueOrDefault(prop, null) as PerfData;
                    if (perf != null && perf.IsDisabled())
                        data.AddOrUpdateProperty(prop, PerfCounterUpdateRequest.NA);
                }
                var currProps = data.Properties.Select(x => x.PropertyName).Where(x => !_map.IsIdentityField(x)).ToArray();
                if (!propertyState.TryGetValue(data.RecordId, out var state))
                {
                    // A folder first seen here but already present in the system folders is
                    // reported as Update, not Add.
                    var evType = actualSchemaFolders.Contains(data.RecordId) ? RecordEventType.Update : RecordEventType.Add;
                    state = new HashSet<string>(currProps);
                    propertyState[data.RecordId] = state;
                    res.Add(new RecordEvent(evType, data));
                }
                else
                {
                    // Counters reported last round but missing now are written back as reset
                    // values so the consumer clears them.
                    AppendResetData(data, state.Where(x => !data.HasProperty(x)));
                    state.Clear();
                    state.AddMany(currProps);
                    res.Add(new RecordEvent(RecordEventType.Update, data));
                }
                folderIDsFromState.Remove(data.RecordId);
            }
            // Anything still in this set was tracked before but did not appear in this round's
            // aggregation.
            foreach (var unknownID in folderIDsFromState)
            {
                var data = new ZalriVioRecordData(_table, unknownID);
                if (propertyState.TryGetValue(unknownID, out var state))
                    AppendResetData(data, state);
                res.Add(new RecordEvent(RecordEventType.Remove, data));
            }
            // State is dropped only after all events are built, so the Remove records above could
            // still read it.
            foreach (var record in res)
                if (record.EventType == RecordEventType.Remove)
                    propertyState.Remove(record.Data.RecordId);
            return res;
        }

        /// <summary>
        /// With no property list, resets the primary counter fields. Non-counters are skipped;
        /// mandatory counters become NA, others become null.
        /// </summary>
        public void AppendResetData(ZalriVioRecordData eventData, IEnumerable<string> properties = null)
        {
            if (properties == null)
                properties = _map.GetPrimaryCounterFields();
            foreach (var prop in properties)
                if (_map.IsCounter(prop))
                {
                    object value = null;
                    if (_map.IsMandatoryCounter(prop))
                        value = NA;
                    eventData.AddOrUpdateProperty(prop, value);
                }
        }
    }
}
