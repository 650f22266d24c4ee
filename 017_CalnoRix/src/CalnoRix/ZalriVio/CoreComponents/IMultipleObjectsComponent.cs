/*
 * Declares the contract for a component that holds a keyed collection of models. Callers read the
 * current set through Objects or TryGetValue. They change it through asynchronous Add, Update,
 * Remove, AddOrUpdate and ReplaceCurrentStateWith calls, and subscribers hear of each change
 * through the added, updated and removed events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreAdapter;
 
namespace CalnoRix.ZalriVio.CoreComponents
{
    /// <summary>
    /// The constraint requires reference-type models that carry a core key and can be compared for
    /// equality, while lookups and removals go by a string key.
    /// </summary>
    public interface IMultipleObjectsComponent<TModel>
        where TModel : class, ICoreKeyedModel, IEquatable<TModel>
    {
        IReadOnlyCollection<TModel> Objects { get; }

        event EventHandler<ObjectAddedEventArgs<TModel>> ObjectAdded;
        event EventHandler<ObjectUpdatedEventArgs<TModel>> ObjectUpdated;
        event EventHandler<ObjectRemovedEventArgs<TModel>> ObjectRemoved;

        /// <summary>
        /// Every mutator takes the same trailing options: a syncMode flag, an optional
        /// AsyncCallback, and an OperationType that defaults to a foreground operation.
        /// </summary>
        Task ReplaceCurrentStateWith(IEnumerable<TModel> newItems, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        Task Add(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        Task Add(IEnumerable<TModel> objects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        Task Update(TModel newObject, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        Task Update(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        /// <summary>
        /// Removal takes string keys rather than model instances, the same key form that
        /// TryGetValue uses.
        /// </summary>
        Task Remove(string key, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);
        Task Remove(IEnumerable<string> keys, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);

        Task AddOrUpdate(IEnumerable<TModel> newObjects, bool syncMode = false, AsyncCallback callback = null, OperationType operationType = OperationType.ForegroundOperation);

        bool TryGetValue(string key, out TModel value);
    }
}
