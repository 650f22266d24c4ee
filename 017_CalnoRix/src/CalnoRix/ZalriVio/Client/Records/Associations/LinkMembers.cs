/*
 * Collects the records that share one link value. It keeps the first record of each table name in
 * Members and routes later records from an already seen table into Duplicates.
 */
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Records.Associations
{
    public class LinkMembers
    {
        private string _Value;
        private bool _HasCollisions;
        private int _DuplicatesCount;
        /// <summary>
        /// Counts records per table name, with case-sensitive keys. Once a table's key exists,
        /// later records of that table go to Duplicates.
        /// </summary>
        private Dictionary<string, int> _Collisions = new Dictionary<string, int>();
        private Dictionary<string, ZalriVioRecordData> _Members = new Dictionary<string, ZalriVioRecordData>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, ZalriVioRecordData> _Duplicates = new Dictionary<string, ZalriVioRecordData>(StringComparer.OrdinalIgnoreCase);

        public LinkMembers(string value) {
            Value = value;
        }

        public string Value {
            get { return _Value; }
            set { _Value = value; }
        }

        public bool HasCollisions {
            get { return _HasCollisions; }
            set { _HasCollisions = value; }
        }

        public Dictionary<string, ZalriVioRecordData> Members {
            get { return _Members; }
            set { _Members = value; }
        }

        public Dictionary<string, ZalriVioRecordData> Duplicates {
            get { return _Duplicates; }
            set { _Duplicates = value; }
        }

        /// <summary>
        /// Counts Members only, which equals the number of distinct table names seen.
        /// </summary>
        public int Count {
            get {
                return Members.Count;
            }
        }

        /// <summary>
        /// Record ids already in either dictionary are skipped, ignoring case. For example, r1 from
        /// T1, r2 from T2, then r3 from T1 leaves r1 and r2 in Members and r3 in Duplicates, with
        /// Count 2 and HasCollisions true.
        /// </summary>
        public void Append(ZalriVioRecordData data) {
            if (this.Members.ContainsKey(data.RecordId) || this.Duplicates.ContainsKey(data.RecordId)) {
                return;
            }

            int tableCount;

            if (!_Collisions.TryGetValue(data.TableName, out tableCount)) {
                _Collisions[data.TableName] = 1;
                this.Members[data.RecordId] = data;
            } else {
                _Collisions[data.TableName] = tableCount + 1;
                _DuplicatesCount++;
                this.Duplicates[data.RecordId] = data;
                this.HasCollisions = true;
            }
        }

        public IEnumerable<ZalriVioRecordData> GetMembers() {
            return Members.Values;
        }
    }
}
