/*
 * Carries one batch of record changes, split into records to add, remove and update.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
    public class SampleEventArgs : EventArgs
    {
        #region Constructor

        /// <summary>
        /// All three lists start empty, so handlers can iterate them without null checks.
        /// </summary>
        public SampleEventArgs()
        {
            ToAdd = new List<Record>();
            ToRemove = new List<Record>();
            ToUpdate = new List<Record>();
        }

        #endregion // Constructor

        #region Properties

        /// <summary>
        /// Get-only, so the list instance is fixed, but its contents can still be changed.
        /// </summary>
        public List<Record> ToAdd { get; }

        public List<Record> ToRemove { get; }

        public List<Record> ToUpdate { get; }

        #endregion // Properties
    }
}
