namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    public class AssoicationJoin : IAssoicationJoin
    {
        IDictionary recordsMatchIndex;
        IEqualityComparer fieldValueComparer;
        CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor m_link;
        private Dictionary<string, object> m_idLookup = new Dictionary<string, object>();
        private Dictionary<string, string> m_mapping = new Dictionary<string, string>();
        public event EventHandler<MatchChangedEventArgs> RecordsMatchCreated;
        public event EventHandler<MatchChangedEventArgs> RecordsMatchBroken;
        object MatchLock = new object();
        AssociationMatch EmptyMatch = new AssociationMatch();

        /// <summary>
        /// Creates a new data link between two tables.
        /// </summary>

        public AssoicationJoin(CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor linkDescriptor,
            IEqualityComparer comparer)
        {
            var property1 = CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory.Schema.GetField(linkDescriptor.Table1, linkDescriptor.Property1);
            var property2 = CalnoRix.ZalriVio.Schema.ZalriVioSchemaFactory.Schema.GetField(linkDescriptor.Table2, linkDescriptor.Property2);

            // Both fields feed one dictionary keyed by a single type, so values from either table
            // must be the same type.
            if (property1.ColumnType != property2.ColumnType) { throw new ArgumentException("Join between two fields must be of the same type."); }

            this.m_link = linkDescriptor;

            recordsMatchIndex = CreateIndex(property1.ColumnType, comparer);

            m_mapping[linkDescriptor.Table1] = linkDescriptor.Property1;
            m_mapping[linkDescriptor.Table2] = linkDescriptor.Property2;
        }

        /// <summary>
        /// Creates an index based on the data type.
        /// </summary>

        protected virtual IDictionary CreateIndex(Type dataType, IEqualityComparer comparer)
        {
            // If no comparer is given, use default valued based comparer

            fieldValueComparer = comparer;
            // The default comparer is chosen from Table1's field only, which relies on the
            // constructor's check that both fields have the same column type.
            if (fieldValueComparer == null)
            {
                fieldValueComparer = RecordsIndex.GetValueComparer(this.m_link.Table1, this.m_link.Property1);
            }

            // Instantiate dictionary

            return Activator.CreateInstance(typeof(Dictionary<,>).
                MakeGenericType(dataType, typeof(AssociationMatch)), fieldValueComparer) as IDictionary;
        }

        public void AddOrUpdate(paRecord record)
        {
            AssociationMatch lostMatch = null;
            AssociationMatch newMatch = null;
            MatchChangedEventArgs e = null;

            // Index and lookup changes happen under the lock, but events are raised only after it
            // is released, each with a cloned match, so handlers never see later mutations and
            // never run while the lock is held.
            lock (MatchLock)
            {
                object value = GetTargetPropertyValue(record);

                AssociationMatch linkedRecords = GetAssociation(value);

                // If we already have seen this record, we must appropriatly update
                if (m_idLookup.ContainsKey(record.ID) == true)
                {
                    object oldValue = m_idLookup[record.ID];

                    // If the value is the same as before, there will be no change 
                    if (fieldValueComparer.Equals(oldValue, value) == true) { return; }

                    AssociationMatch oldMatch = GetAssociation(oldValue);

                    // Only update old match if it existed in the first place
                    if (oldMatch != EmptyMatch)
                    {
                        // A record can sit in the index under its old value yet be absent from
                        // that value's match, so removal is attempted only when the record is
                        // actually present there.
                        if (oldMatch.Contains(record) == true)
                        {
                            // The clone is taken before removal so that a broken-match event
                            // reports the members as they were while the match was intact.
                            AssociationMatch oldMatchClone = oldMatch.Clone();
                            paRecord replacingRecord;

                            oldMatch.Remove(record, out replacingRecord);

                            // When other records still share the old value, the pairing that
                            // included this record is reported as broken; an emptied match is not
                            // reported.
                            if (oldMatch.Count > 0)
                            {
                                lostMatch = oldMatchClone;
                            }
                            else if (replacingRecord == null)
                            {
                                // The entry is dropped only when nothing is left and no
                                // replacement was handed back, so the index does not keep empty
                                // matches for values no longer in use.
                                recordsMatchIndex.Remove(oldValue);
                            }

                            // Is a replacement record has been demanded, then recompute the new match
                            // list that will replace the old one, and signal the update.

                            if (oldMatch.Add(replacingRecord) == true)
                            {
                                e = new MatchChangedEventArgs(oldMatch.Clone(), this.m_link, replacingRecord);
                            }
                        }
                    }
                }

                // The value is recorded even when null, so a later Remove still finds the record;
                // a null value maps to the shared EmptyMatch.
                m_idLookup[record.ID] = value;

                linkedRecords.Add(record);

                // A match only is a match if more than one record shares the value.
                if (linkedRecords.Count > 1)
                {
                    newMatch = linkedRecords.Clone();
                }
            }

            // Raise the lost (incomplete) match event before the new match

            if (lostMatch != null && RecordsMatchBroken != null)
            {
                RecordsMatchBroken(this,
                    new MatchChangedEventArgs(lostMatch, this.m_link, record));
            }

            // Raise the new match event

            if (newMatch != null && RecordsMatchCreated != null)
            {
                RecordsMatchCreated(this,
                    new MatchChangedEventArgs(newMatch, this.m_link, record));
            }

            if (e != null && RecordsMatchCreated != null)
            {
                RecordsMatchCreated(this,
                    e);
            }
        }

        /// <summary>
        /// A null value never gets an index entry; every record with a null value receives the same
        /// EmptyMatch instance, which is why callers compare by reference against it.
        /// </summary>
        private AssociationMatch GetAssociation(object property)
        {
            // If the value id null/invalid, there can be no sets
            if (property == null) { return EmptyMatch; }

            // Create if none exists
            if (recordsMatchIndex.Contains(property) == false)
            {
                var ret = new AssociationMatch();
                recordsMatchIndex.Add(property, ret);
                return ret;
            }

            return (AssociationMatch)recordsMatchIndex[property];
        }

        private object GetTargetPropertyValue(paRecord record)
        {
            // The value returned here is the linked field name for the record's table, not a table
            // name; it is null for tables outside this join.
            string table = GetLinkProperty(record.EntityName);
            if (string.IsNullOrEmpty(table) == false)
            {
                return record.GetPropertyValue(table);
            }
            return null;
        }

        public string GetLinkProperty(string table)
        {
            string ret = null;
            m_mapping.TryGetValue(table, out ret);
            return ret;
        }

        public void Remove(paRecord record)
        {
            AssociationMatch lostMatch = null;
            MatchChangedEventArgs e = null;

            // This routine works the inverse of the AddOrUpdateRecord.
            // It must handle situations where there are can be records with
            // no associations, single associations and multiple associations

            lock (MatchLock)
            {
                // A record that was never added is ignored, so calling Remove twice is harmless.
                if (m_idLookup.ContainsKey(record.ID) == false) { return; }

                object value = m_idLookup[record.ID];
                m_idLookup.Remove(record.ID);

                AssociationMatch records = GetAssociation(value);

                // If more than 1 record exists, only those records that are not
                // the same as 'record' are ready to be assigned to the new match.

                AssociationMatch recordsClone = records.Clone();
                paRecord replacingRecord;

                records.Remove(record, out replacingRecord);

                // The same reporting rule as in AddOrUpdate applies: only a match that keeps at
                // least one remaining record is reported as broken.
                if (records.Count > 0)
                {
                    lostMatch = recordsClone;
                }
                else if (replacingRecord == null && value != null)
                {
                    recordsMatchIndex.Remove(value);
                }

                // Is a replacement record has been demanded, then recompute the new match
                // list that will replace the old one, and signal the update.

                if (records.Add(replacingRecord) == true)
                {
                    e = new MatchChangedEventArgs(records.Clone(), this.m_link, replacingRecord);
                }
            }

            // Raise the lost (incomplete) match event.
            if (lostMatch != null && RecordsMatchBroken != null)
            {
                RecordsMatchBroken(this,
                    new MatchChangedEventArgs(lostMatch, this.m_link, record));
            }

            // Signal that a change occurred in the records matching a relationship.
            if (e != null && RecordsMatchCreated != null)
            {
                RecordsMatchCreated(this, e);
            }
        }

        public CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor JoinDescriptor
        {
            get
            {
                return this.m_link;
            }
        }
    }

    public class MatchChangedEventArgs
    {
        CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor m_join;
        AssociationMatch m_match;
        paRecord m_triggeringrecord;

        public MatchChangedEventArgs(AssociationMatch match, CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor join, paRecord trigger)
        {
            this.Match = match;
            this.JoinDescriptor = join;
            this.TriggeringRecord = trigger;
        }

        public CalnoRix.ZalriVio.Schema.NamedAssoicationJoinDescriptor JoinDescriptor
        {
            get { return m_join; }
            set { m_join = value; }
        }

        public AssociationMatch Match
        {
            get { return m_match; }
            set { m_match = value; }
        }

        public paRecord TriggeringRecord
        {
            get { return m_triggeringrecord; }
            set { m_triggeringrecord = value; }
        }
    }
}
