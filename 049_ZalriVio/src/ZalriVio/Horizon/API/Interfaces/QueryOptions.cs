/*
 * Bundles the options used when running a query over items of type T.
 */
using System;
using System.Collections.Generic;

namespace ZalriVio.Horizon.API.Interfaces
{
    public class QueryOptions<T>
    {
        public QueryOptions()
        {
        }

        public bool Paging { get; set; }
        /// <summary>
        /// Supplies the string key for each item, and the comparer decides which items count as
        /// duplicates.
        /// </summary>
        public Func<T, string> KeySelector { get; set; }
        public IEqualityComparer<T> Comparer { get; set; }
    }
}
