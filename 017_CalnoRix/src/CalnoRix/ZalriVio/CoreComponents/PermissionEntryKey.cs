/*
 * A value key for a permission entry, made of its parent id and entry id. Two keys are equal when
 * both ids match, so keys can serve as set or dictionary keys.
 */
namespace CalnoRix.ZalriVio.CoreComponents
{
    public struct PermissionEntryKey
    {
        private readonly string _parentId;
        private readonly string _entryId;

        public PermissionEntryKey(string parentId, string entryId)
        {
            _parentId = parentId;
            _entryId = entryId;
        }

        public string ParentId => _parentId;
        public string EntryId => _entryId;

        public bool Equals(PermissionEntryKey other)
        {
            // Uses string == on each part, which compares case-sensitively and treats two null ids
            // as equal.
            return ParentId == other.ParentId && EntryId == other.EntryId;
        }

        public override bool Equals(object obj)
        {
            if (obj is PermissionEntryKey)
            {
                PermissionEntryKey key = (PermissionEntryKey)obj;
                return Equals(key);
            }

            return false;
        }

        public override int GetHashCode()
        {
            // Null parts hash as 0. Multiplication binds tighter than ^, so the result is (parent
            // hash * 397) XOR entry hash.
            return (ParentId != null ? ParentId.GetHashCode() : 0) * 397 ^ (EntryId != null ? EntryId.GetHashCode() : 0);
        }
    }
}
