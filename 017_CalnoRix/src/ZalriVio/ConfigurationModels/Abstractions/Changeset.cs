using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.ConfigurationModels.Abstractions
{
    /// <summary>
    /// The models added, updated and deleted by one change of a configuration module, with the
    /// state the change was made against.
    /// </summary>
    public class Changeset<TModel> where TModel : class, ICoreKeyedModel
    {
        public Changeset(IEnumerable<TModel> added, IEnumerable<UpdatedItem<TModel>> updated, IEnumerable<TModel> deleted, IEnumerable<TModel> originalState = null)
        {
            // The sequences are read once here, so lazy queries see the state of the moment the
            // changeset is made.
            Added = (added ?? Enumerable.Empty<TModel>()).ToList();
            Updated = (updated ?? Enumerable.Empty<UpdatedItem<TModel>>()).ToList();
            Deleted = (deleted ?? Enumerable.Empty<TModel>()).ToList();
            OriginalState = (originalState ?? Enumerable.Empty<TModel>()).ToList();
        }

        public static Changeset<TModel> Empty => new Changeset<TModel>(null, null, null);

        public IReadOnlyCollection<TModel> Added { get; }

        public IReadOnlyCollection<UpdatedItem<TModel>> Updated { get; }

        public IReadOnlyCollection<TModel> Deleted { get; }

        public IReadOnlyCollection<TModel> OriginalState { get; }

        public bool HasChanges => Added.Count > 0 || Updated.Count > 0 || Deleted.Count > 0;

        public static Changeset<TModel> Create(IEnumerable<TModel> added, IEnumerable<UpdatedItem<TModel>> updated, IEnumerable<TModel> deleted)
        {
            return new Changeset<TModel>(added, updated, deleted);
        }

        /// <summary>
        /// Each updated model is paired with the model of the same key in the original state.
        /// </summary>
        public static Changeset<TModel> Create(IEnumerable<TModel> added, IEnumerable<TModel> updated, IEnumerable<TModel> deleted, IEnumerable<TModel> originalState)
        {
            var state = (originalState ?? Enumerable.Empty<TModel>()).ToList();
            return new Changeset<TModel>(added, Pair(updated, state), deleted, state);
        }

        public static Changeset<TModel> Create<TSource>(IEnumerable<TSource> added, IEnumerable<TSource> updated, IEnumerable<TSource> deleted, IEnumerable<TModel> originalState, Func<TSource, TModel> map)
        {
            return Create(added.Select(map), updated.Select(map), deleted.Select(map), originalState);
        }

        public static Changeset<TModel> CreateAdded(TModel added)
        {
            return CreateAdded(new[] { added });
        }

        public static Changeset<TModel> CreateAdded(IEnumerable<TModel> added)
        {
            return new Changeset<TModel>(added, null, null);
        }

        public static Changeset<TModel> CreateRemoved(TModel deleted)
        {
            return CreateRemoved(new[] { deleted });
        }

        public static Changeset<TModel> CreateRemoved(IEnumerable<TModel> deleted)
        {
            return new Changeset<TModel>(null, null, deleted);
        }

        public static Changeset<TModel> CreateUpdated(TModel modified, TModel original)
        {
            return new Changeset<TModel>(null, new[] { new UpdatedItem<TModel>(modified, original) }, null, original == null ? null : new[] { original });
        }

        public static Changeset<TModel> CreateUpdated(IEnumerable<TModel> modified, IEnumerable<TModel> original)
        {
            var state = original.ToList();
            return new Changeset<TModel>(null, Pair(modified, state), null, state);
        }

        public static Changeset<TModel> CreateAddedAndUpdated(IEnumerable<TModel> added, IEnumerable<TModel> updated, IEnumerable<TModel> updatedOriginal)
        {
            var state = updatedOriginal.ToList();
            return new Changeset<TModel>(added, Pair(updated, state), null, state);
        }

        private static List<UpdatedItem<TModel>> Pair(IEnumerable<TModel> modified, IEnumerable<TModel> original)
        {
            var byKey = new Dictionary<string, TModel>();
            foreach (var model in original)
            {
                byKey[model.GetKey()] = model;
            }
            return (modified ?? Enumerable.Empty<TModel>())
                .Select(m => new UpdatedItem<TModel>(m, byKey.TryGetValue(m.GetKey(), out var o) ? o : null))
                .ToList();
        }
    }
}
