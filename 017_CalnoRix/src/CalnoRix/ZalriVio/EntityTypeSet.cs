using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// An unchanging set of entity types. With and Without return new sets.
    /// </summary>
    public class EntityTypeSet : IEnumerable<eEntityType>
    {
        private readonly HashSet<eEntityType> _types;

        private EntityTypeSet(IEnumerable<eEntityType> types)
        {
            _types = new HashSet<eEntityType>(types);
        }

        public static EntityTypeSet For(params eEntityType[] types)
        {
            return new EntityTypeSet(types);
        }

        public static EntityTypeSet For(IEnumerable<eEntityType> types)
        {
            return new EntityTypeSet(types);
        }

        public bool Contains(eEntityType type)
        {
            return _types.Contains(type);
        }

        public bool ContainsAny(params eEntityType[] types)
        {
            return types.Any(_types.Contains);
        }

        /// <summary>
        /// True when the set holds exactly the given types, no more and no fewer.
        /// </summary>
        public bool MatchesExactly(params eEntityType[] types)
        {
            return _types.SetEquals(types);
        }

        public EntityTypeSet With(params eEntityType[] types)
        {
            return new EntityTypeSet(_types.Concat(types));
        }

        public EntityTypeSet Without(params eEntityType[] types)
        {
            return new EntityTypeSet(_types.Except(types));
        }

        public override bool Equals(object obj)
        {
            var other = obj as EntityTypeSet;
            return other != null && _types.SetEquals(other._types);
        }

        public override int GetHashCode()
        {
            return _types.Aggregate(0, (hash, type) => hash ^ type.GetHashCode());
        }

        public IEnumerator<eEntityType> GetEnumerator()
        {
            return _types.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
