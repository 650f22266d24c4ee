/*
 * Sorts record change events into three sets, for additions, removals and updates, which callers
 * read back separately. Each set holds a record once, and an update is ignored if the record is
 * already among the additions. Count goes up on every call, duplicates included, so adding one
 * record twice leaves one addition but a Count of 2.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Observables.Enums;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Client.ModelView.ViewModels
{
    public class ModelEventsBuffer
    {
        public int Count;
        private readonly HashSet<paRecord> _additions = new HashSet<paRecord>();
        private readonly HashSet<paRecord> _removal = new HashSet<paRecord>();
        private readonly HashSet<paRecord> _updates = new HashSet<paRecord>();

        public ModelEventsBuffer()
        {
        }

        public bool HasRemoval
        {
            get
            {
                return _removal.Count > 0;
            }
        }

        public void UpdateMember(UpdateRecordEventArgs e)
        {
            if (!_additions.Contains(e.Context.Record))
            {
                // do not add if already in additions
                if (!_updates.Contains(e.Context.Record))
                    _updates.Add(e.Context.Record);
            }
            Count++;
        }

        /// <summary>
        /// Removal never takes the record out of additions or updates, so one record can appear in
        /// both.
        /// </summary>
        public void RemoveMemeber(paRecord e)
        {
            if (!_removal.Contains(e))
                _removal.Add(e);
            Count++;
        }


        public void AddMember(paRecord e)
        {
            if (!_additions.Contains(e))
                _additions.Add(e);
            Count++;
        }

        /// <summary>
        /// Returns the set itself, not a copy, so any later changes show through it.
        /// </summary>
        public IEnumerable<paRecord> Additions()
        {
            return _additions;
        }

        public IEnumerable<paRecord> Removal()
        {
            return _removal;
        }

        public IEnumerable<paRecord> Updates()
        {
            return _updates;
        }
    }
}
