/*
 * Holds query results and, where it can, indexes them by a string key for lookup by id. The
 * constructor stores the selector and comparer, then builds the key dictionary. If there is no
 * selector, no data, or the build fails, the raw array is kept instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Horizon.API.Models
{
    public class QueryResponse<T> : Response
    {
        private readonly Func<T, string> keySelector;
        private readonly IEqualityComparer<T> keyEqualityComparer;
        private readonly IEnumerable<T> unmanagedData;
        private readonly DateTime createdTime = DateTime.UtcNow;
        /// <summary>
        /// Starts empty from the parameterless constructor, so Data and GetRecordById still work
        /// when no dictionary is built.
        /// </summary>
        private Dictionary<string, T> dataByKey;

        public QueryResponse()
        {
            dataByKey = new Dictionary<string, T>();
        }

        public QueryResponse(T[] data, Func<T, string> keySelector = null, IEqualityComparer<T> comparer = null)
            : this()
        {
            this.keySelector = keySelector;
            this.keyEqualityComparer = comparer;

            //Entities with invalid primary key
            if (this.keySelector == null || data == null)
            {
                this.unmanagedData = data;
                return;
            }

            try
            {
                // If the de-duplicated items still share a key, ToDictionary throws again. That
                // escapes InitDictionary and lands here, so the raw array is kept.
                InitDictionary(data);
            }
            catch(Exception)
            {
                this.unmanagedData = data;
            }
        }

        /// <summary>
        /// Raw data takes priority. A null array with no selector falls through to the empty
        /// dictionary's values, so Data is empty and never null.
        /// </summary>
        public IEnumerable<T> Data => this.unmanagedData ?? this.dataByKey.Values;

        public DateTime CreatedTime => createdTime;

        public T GetRecordById(string id)
        {
            // This check runs first because Dictionary.TryGetValue throws on a null key. When the
            // raw data is kept, the dictionary is empty and every lookup returns default.
            if (string.IsNullOrEmpty(id))
            {
                return default;
            }
            this.dataByKey.TryGetValue(id, out var target);
            return target;
        }

        private void InitDictionary(T[] data)
        {
            try
            {
                this.dataByKey = data.ToDictionary(this.keySelector);
            }
            catch (ArgumentException)
            {
                if(this.keyEqualityComparer != null)
                {
                    this.dataByKey = data
                    .Distinct(this.keyEqualityComparer)
                    .ToDictionary(this.keySelector);
                }
            }
        }
    }
}
