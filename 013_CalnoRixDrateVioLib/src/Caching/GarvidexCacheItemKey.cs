/*
 * A cache key made of three Guids. Two keys are equal when all three match, so keys built
 * separately from the same Guids find the same entry. Compare is the one equality test behind
 * Equals, IEquatable.Equals and both operators. GetHashCode folds a packed 64-bit form of the Guid
 * hashes down to an int.
 */
using System;

namespace CalnoRix.DrateVio.Lib.Caching
{
    public class GarvidexCacheItemKey : IEquatable<GarvidexCacheItemKey>
    {
        Guid _garvidexId;
        Guid _recordId;
        Guid _ubid;

        /// <summary>
        /// Leaves all three Guids as Guid.Empty.
        /// </summary>
        public GarvidexCacheItemKey()
        {

        }

        public GarvidexCacheItemKey(Guid garvidexId, Guid recordId, Guid ubId)
        {
            GarvidexId = garvidexId;
            RecordId = recordId;
            UBID = ubId;
        }

        /// <summary>
        /// The setters stay public. Changing a key after it is stored in a dictionary changes its
        /// hash and equality, and the entry can then no longer be found by it.
        /// </summary>
        public Guid GarvidexId
        {
            get
            {
                return _garvidexId;
            }
            set
            {
                _garvidexId = value;
            }
        }
        public Guid RecordId
        {
            get
            {
                return _recordId;
            }
            set
            {
                _recordId = value;
            }
        }
        public Guid UBID
        {
            get
            {
                return _ubid;
            }
            set
            {
                _ubid = value;
            }
        }

        public static bool Compare(GarvidexCacheItemKey item1, GarvidexCacheItemKey item2)
        {
            // Casting to object forces a reference comparison. Using == on the typed values would
            // call this overloaded operator again and recurse.
            if ((object)item1 == null && (object)item2 == null)
                return true;
            if ((object)item1 == null || (object)item2 == null)
                return false;

            return item1.UBID == item2.UBID && 
                item1.GarvidexId == item2.GarvidexId &&
                item1.RecordId == item2.RecordId;
        }

        public override bool Equals(object obj)
        {
            return Compare(this, obj as GarvidexCacheItemKey);
        }

        public static bool operator ==(GarvidexCacheItemKey item1, GarvidexCacheItemKey item2)
        {
            return Compare(item1, item2);
        }

        public static bool operator !=(GarvidexCacheItemKey item1, GarvidexCacheItemKey item2)
        {
            return !Compare(item1, item2);
        }

        private long InternalHashCode()
        {
            // Packs the three 32-bit hashes into a 64-bit value, so the UBID hash is shifted out
            // of range and does not affect the result. Only the GarvidexId and RecordId hashes
            // contribute.
            return ((((long)UBID.GetHashCode() << 32) | ((uint)GarvidexId.GetHashCode())) << 32) | ((uint)RecordId.GetHashCode());
        }

        public override int GetHashCode()
        {
            // long.GetHashCode xors the high and low halves, which mixes the GarvidexId and
            // RecordId hashes. Keys that differ only in UBID get the same hash, but Compare still
            // tells them apart.
            return InternalHashCode().GetHashCode();
        }

        #region IEquatable<GarvidexCacheItemKey> Members

        public bool Equals(GarvidexCacheItemKey other)
        {
            return Compare(this, other);
        }

        #endregion
    }
}
