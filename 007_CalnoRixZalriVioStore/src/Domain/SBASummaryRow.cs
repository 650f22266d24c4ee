using System.Linq;
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Store.Domain
{
    /// <summary>
    /// The part of a script's execution descriptor that the store sends without the script body.
    /// </summary>
    [DataContract]
    public class SBASummaryRow
    {
        [DataMember]
        public long AllowedEntitiesEx { get; set; }
        [DataMember]
        public long AtomicEntityEx { get; set; }
        [DataMember]
        public ushort ExecutionContext { get; set; }
        [DataMember]
        public int Timeout { get; set; }
        [DataMember]
        public ulong[] AllowedEntityTypes { get; set; }

        /// <summary>
        /// As in the execution descriptor: with no entity type list, the legacy flags value is the
        /// source of truth.
        /// </summary>
        public EntityTypeSet GetAllowedEntityTypes()
        {
            if (AllowedEntityTypes == null)
            {
                return EntityTypeHelper.FromLegacyFlagsValue(AllowedEntitiesEx);
            }
            return EntityTypeSet.For(AllowedEntityTypes.Select(et => (eEntityType)et));
        }
    }
}
