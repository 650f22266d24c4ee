using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB.Observers;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// The association records of one records store, by association name and owner id, and the
    /// observers that build them. The store appends an association record when it is added and
    /// removes it when it is removed; the members of an association change inside the record, so
    /// lookups by member read the records' current members.
    /// </summary>
    public class AssociationManager
    {
        private readonly ConcurrentDictionary<string, ConcurrentDictionary<string, AssociationRecord>> _associations =
            new ConcurrentDictionary<string, ConcurrentDictionary<string, AssociationRecord>>();
        private readonly Dictionary<string, IAssociationObserver> _observers = new Dictionary<string, IAssociationObserver>();

        /// <summary>
        /// The computers view is joined by its own observer, started here when the store's schema
        /// names that association.
        /// </summary>
        public AssociationManager(RecordsDB db, ISchemaProvider schemaProvider)
        {
            var schema = schemaProvider.GetSchema();
            var named = schema != null ? schema.GetNamedAssoications() : new List<NamedAssociationDescriptor>();
            foreach (var association in named)
            {
                if (association.Name == "ComputerView")
                {
                    var observer = new ComputerAssociationObserver(db);
                    _observers[association.Name] = observer;
                    observer.Subscribe();
                }
            }
        }

        public bool TryGetObserver(string associationName, out IAssociationObserver observer)
        {
            return _observers.TryGetValue(associationName, out observer);
        }

        public void Append(AssociationRecord association)
        {
            if (association == null)
                return;
            var byOwner = _associations.GetOrAdd(association.AssociationName, name => new ConcurrentDictionary<string, AssociationRecord>());
            byOwner[association.Owner.ID] = association;
        }

        public void Remove(AssociationRecord association)
        {
            if (association == null)
                return;
            ConcurrentDictionary<string, AssociationRecord> byOwner;
            AssociationRecord removed;
            if (_associations.TryGetValue(association.AssociationName, out byOwner))
                byOwner.TryRemove(association.Owner.ID, out removed);
        }

        /// <summary>
        /// Every association that holds the record, as owner or as member.
        /// </summary>
        public IEnumerable<AssociationRecord> GetAssociations(string recordId)
        {
            var result = new List<AssociationRecord>();
            foreach (var byOwner in _associations.Values)
            {
                foreach (var association in byOwner.Values)
                {
                    if (association.Records.Any(r => r != null && r.ID == recordId))
                        result.Add(association);
                }
            }
            return result;
        }

        /// <summary>
        /// The association of that name that holds the record, or null.
        /// </summary>
        public AssociationRecord FindAssociation(paRecord record, string associationName)
        {
            ConcurrentDictionary<string, AssociationRecord> byOwner;
            if (record == null || !_associations.TryGetValue(associationName, out byOwner))
                return null;

            AssociationRecord association;
            if (byOwner.TryGetValue(record.ID, out association) && association.Owner.EntityName == record.EntityName)
                return association;

            return byOwner.Values.FirstOrDefault(a => a.GetMember(record.EntityName, record.ID) != null);
        }

        /// <summary>
        /// The records of the given table that share an association with the record; a record of
        /// that table that stands in several of them is returned once.
        /// </summary>
        public IEnumerable<paRecord> FindAssoicatedRecords(paRecord record, string tableName)
        {
            var result = new List<paRecord>();
            if (record == null)
                return result;

            foreach (var association in GetAssociations(record.ID))
            {
                if (association.GetMember(record.EntityName, record.ID) == null)
                    continue;
                var member = association.GetMember(tableName);
                if (member != null && member.ID != record.ID && !result.Contains(member))
                    result.Add(member);
            }
            return result;
        }

        /// <summary>
        /// An update from an information source to the owner of an association that overrides some
        /// of its fields keeps those fields for the association: they are taken out of the update.
        /// </summary>
        public void FilterInformationSourceUpdates(ZalriVioRecordData data)
        {
            if (data == null)
                return;

            foreach (var association in GetAssociations(data.RecordId))
            {
                var owner = association.Owner;
                if (owner != null && owner.ID == data.RecordId &&
                    string.Equals(owner.EntityName, data.TableName, StringComparison.OrdinalIgnoreCase) &&
                    association.HasAuxiliaryOverrides)
                {
                    association.ApplyAuxliaryOverrides(data);
                }
            }
        }
    }
}
