/*
 * Flattens the records in a ViewData into one dictionary keyed by record key. Types are added in a
 * fixed order, and the first record for a key wins; later duplicates are dropped and logged at
 * debug level. Sessions go in after applications, farms and computers, so their machine check can
 * find those records already present.
 */
using System.Collections.Generic;
using log4net;
using ZalriVio.Horizon.API.Uag;

namespace ZalriVio.Horizon.API {
    public class RecordsFetcher : IRecordsFetcher {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RecordsFetcher).FullName);

        public RecordsFetcher() {}

        public Dictionary<string, Record> GetAllRecords(ViewData data) {
            var result = new Dictionary<string, Record>();
            AddRecords<Application>(data, result);
            AddRecords<Farm>(data, result);
            AddRecords<Computer>(data, result);
            AddRecords<RDSComputer>(data, result);
            AddSessions(data, result);
            AddRecords<Pod>(data, result);
            AddRecords<Pool>(data, result);
            AddRecords<ConnectionServer>(data, result);
            AddRecords<UagRecord>(data, result);
            AddRecords<UagNicRecord>(data, result);
            return result;
        }

        /// <summary>
        /// A session is added only if its MachineId is non-empty and already a key in the
        /// dictionary, and its own key is new. For example, a session with MachineId "m1" is
        /// skipped unless a record keyed "m1" was added earlier.
        /// </summary>
        private void AddSessions(ViewData records, Dictionary<string, Record> dictionary) {
            foreach (var item in records.GetRecords<Session>()) {
                if(!string.IsNullOrEmpty(item.Value.MachineId) && dictionary.ContainsKey(item.Value.MachineId) && !dictionary.ContainsKey(item.Key)) {
                    dictionary.Add(item.Key, item.Value);
                } else {
                    Log.Debug("ERROR: Try to add Horizon session without machine. session id:" + item.Value.Id );
                }
            }
        }

        /// <summary>
        /// Adds each key/record pair that GetRecords&lt;T&gt; yields, unless that key is already
        /// present.
        /// </summary>
        protected void AddRecords<T>(ViewData records, Dictionary<string, Record> dictionary) where T : Record {
            foreach (var item in records.GetRecords<T>()) {
                if(!dictionary.ContainsKey(item.Key)) {
                    dictionary.Add(item.Key, item.Value);
                } else {
                    Log.Debug(string.Format("ERROR: Try to add Horizon record with existing key. Record Type:{0} Name:{1}", item.Value.RecordType, item.Value.Name));
                }
            }
        }
    }
    
}
