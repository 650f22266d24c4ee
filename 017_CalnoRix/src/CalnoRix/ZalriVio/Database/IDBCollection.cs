using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Database
{
    /// <summary>
    /// A local collection of documents. Each call names the document id, so the store can key
    /// what it writes.
    /// </summary>
    public interface IDBCollection<T> : IEnumerable<T>
    {
        void InsertOne(T document, Func<T, string> idSelector);

        bool TryDeleteOne(Func<T, bool> predicate, Func<T, string> idSelector);

        bool TryUpdateField(Func<T, bool> predicate, Func<T, string> idSelector, Action<T> update);
    }
}
