/*
 * Removes from a changeset every update whose modified model serialises to the same JSON as its
 * original, so only real updates remain. JsonChangeComparer does this comparison by serialising
 * both values and comparing the strings ordinally. Added and deleted items pass through unchanged
 * into a newly created changeset.
 */
using ZalriVio.ConfigurationModels.Abstractions;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using System;
using System.Linq;

namespace FolderTreeSync
{
    internal sealed class ChangesetChangesProvider : IChangesetChangesProvider
    {
        private readonly JsonChangeComparer _deepEqualityComparer;

        public ChangesetChangesProvider(JsonChangeComparer deepEqualityComparer)
        {
            _deepEqualityComparer = deepEqualityComparer ?? throw new ArgumentNullException(nameof(deepEqualityComparer));
        }

        public Changeset<TModel> GetActualChanges<TModel>(Changeset<TModel> changeset) where TModel : class, ICoreKeyedModel
        {
            // An empty Updated set returns the same changeset instance rather than building a new
            // one.
            if (changeset.Updated.Any() == false)
                return changeset;

            var actuallyUpdated = changeset.Updated
                .Where(u => _deepEqualityComparer.AreEquivalent(u.Modified, u.Original) == false)
                .ToList();

            return Changeset<TModel>.Create(changeset.Added, actuallyUpdated, changeset.Deleted);
        }
    }

    internal sealed class JsonChangeComparer
    {
        private readonly CalnoRix.Configuration.IJsonSerializer _jsonSerializer;

        public JsonChangeComparer(CalnoRix.Configuration.IJsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer ?? throw new ArgumentNullException(nameof(jsonSerializer));
        }

        public bool AreEquivalent<TModel>(TModel first, TModel second)
        {
            var firstAsJson = _jsonSerializer.SerializeToJson(first);
            var secondAsJson = _jsonSerializer.SerializeToJson(second);

            // Ordinal comparison means any difference in the serialised text, including property
            // order or letter case, counts as a change.
            return firstAsJson.Equals(secondAsJson, StringComparison.Ordinal);
        }
    }
}
