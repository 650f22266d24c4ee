/*
 * Keeps one dictionary of records per record type, keyed by the type, so each kind is added and
 * read independently; the concurrent dictionary lets several collectors store their kinds at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API
{
    public class ViewData
    {
        private readonly ConcurrentDictionary<Type, object> _records = new ConcurrentDictionary<Type, object>();

        public void AddRecords<T>(Dictionary<string, T> data)
            where T : Record
        {
            // Replaces any earlier dictionary for the same type and stores the reference, so later
            // changes to the caller's dictionary show in reads.
            _records[typeof(T)] = data;
        }

        public Dictionary<string, T> GetRecords<T>() where T : Record
        {
            if (_records.TryGetValue(typeof(T), out var value))
            {
                return (Dictionary<string, T>)value;
            }

            // A type never added yields a fresh empty dictionary that is not stored, so adding to
            // it changes nothing here.
            return new Dictionary<string, T>();
        }
    }
}
