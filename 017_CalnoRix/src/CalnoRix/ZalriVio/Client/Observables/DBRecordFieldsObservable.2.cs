using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Observables
{
    /// <summary>
    /// this obsevable will get events only for changes on its list of properties of interest
    /// </summary>
    public class DBRecordFieldsObservable : DBRecordObservable
    {
        /// <summary>
        /// Backing field for the watched set; reassigned wholesale by ReplaceInterstingProperites,
        /// so code holding the old reference keeps the old set.
        /// </summary>
        private HashSet<string> m_interstingPropertiesNames;

        /// <summary>
        /// creates an observable for a specific record
        /// </summary>
        /// <param name="resource"></param>
        /// <param name="RecordsDB"></param>
        /// <param name="PropertyNames"></param>
        internal DBRecordFieldsObservable(ResourceDescriptor resource, RecordsDB RecordsDB, IObservableLoggerFactory factory, IPartitionedTaskFactory<Guid> gate, List<string> PropertyNames) : base(resource, RecordsDB, factory, gate)
        {
            // The list is copied into a set, so duplicate names collapse to one entry and later
            // changes to the caller's list have no effect here.
            InterstingPropertiesNames = PropertyNames.ToHashSet();
        }

        /// <summary>
        /// the set of identifiers of properties that when updated in any way will cause us to report about it
        /// </summary>
        public HashSet<string> InterstingPropertiesNames { get => m_interstingPropertiesNames; private set => m_interstingPropertiesNames = value; }



        /// <summary>
        /// a post processing step done upon each event seen by the tap
        /// </summary>
        /// <param name="EventArgs"></param>
        internal override void PostProcessing(UpdateRecordEventArgs EventArgs)
        {
            // Locks on the current set object; after ReplaceInterstingProperites swaps the set, a
            // caller already inside this lock still holds the old one while new callers lock the
            // new one.
            lock (InterstingPropertiesNames)
            {
                // An empty set means no update event is ever forwarded.
                foreach(var key in InterstingPropertiesNames)
                {
                    // Forwards at most once per event: the first matching watched field is enough,
                    // and the rest are not checked.
                    if(EventArgs.Context.HasUpdateOn(key))
                    {
                        base.PostProcessing(EventArgs); /// To send the event with updated properties
                        return;
                    }
                }
            }             
        }


        /// <summary>
        /// Add a field to the list of fields we watch on, please be aware that we only delete potentially old
        /// events that arrive after this method was called, and you may need to reset your views as well.
        /// </summary>
        /// <param name="propertyName"></param>
        public void AddProperty(string propertyName)
        {
            // Contains before Add is redundant for a HashSet, since Add already ignores
            // duplicates; it only keeps the call a no-op for names already watched.
            lock (InterstingPropertiesNames)
            {
                if(!InterstingPropertiesNames.Contains(propertyName))
                {
                    InterstingPropertiesNames.Add(propertyName);
                }
            }
        }

        /// <summary>
        /// Remove a field from the list of fields we watch on, please be aware that we only delete potentially old
        /// events that arrive after this method was called, and you may need to reset your views as well.
        /// </summary>
        /// <param name="propertyName"></param>
        public void RemoveProperty(string propertyName)
        {
            lock (InterstingPropertiesNames)
            {
                // Removing a name that is not watched leaves the set unchanged.
                if (InterstingPropertiesNames.Contains(propertyName))
                {
                    InterstingPropertiesNames.Remove(propertyName);
                }
            }
        }
        /// <summary>
        /// Replace the list of fields we watch on, please be aware that we only delete potentially old
        /// events that arrive after this method was called, and you may need to reset your views as well.
        /// </summary>
        /// <param name="PropertyNames"></param>
        public void ReplaceInterstingProperites(List<string> PropertyNames)
        {
            lock (InterstingPropertiesNames)
            {
                // The set is swapped, not mutated, and the new set is built from a copy of the
                // list; a null list throws here.
                InterstingPropertiesNames = PropertyNames.ToHashSet();
            }
        }
    }
}
