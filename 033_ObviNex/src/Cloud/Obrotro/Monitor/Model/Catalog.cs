/*
 * Models a catalog record as a snapshot entity keyed by the string form of its Id, with its
 * last-update time taken from ModifiedDate. Equality ignores CreatedDate.
 */
using WelteRel.API;
using System;
using System.Collections.Generic;

namespace Cloud.Obrotro.Monitor.Model
{
    public class Catalog : IEquatable<Catalog>, ISnapshotEntity<string>
    {
        public Catalog() {}

        public Guid Id { get; set; }
        public int ProvisioningType { get; set; }
        public int PersistentUserChanges { get; set; }
        /// <summary>
        /// Lifted nullable comparison in Equals treats null as equal only to null.
        /// </summary>
        public bool? IsMachinePhysical { get; set; }
        public int SessionSupport { get; set; }
        public DateTimeOffset CreatedDate { get; set; }
        public DateTimeOffset ModifiedDate { get; set; }

        public bool SatisfySnapshotCriteria => true;

        /// <summary>
        /// Only ModifiedDate is yielded, so delta filtering relies on that one field.
        /// </summary>
        public static IEnumerable<string> FieldsForDeltaFilter
        {
            get
            {
                yield return nameof(Catalog.ModifiedDate);
            }
        }

        public DateTimeOffset? LastUpdateDate => ModifiedDate;

        public string GetKey() => Id.ToString();

        /// <summary>
        /// Two catalogs differing only in CreatedDate compare equal.
        /// </summary>
        public bool Equals(Catalog other) =>
            Id == other.Id &&
            ProvisioningType == other.ProvisioningType &&
            PersistentUserChanges == other.PersistentUserChanges &&
            IsMachinePhysical == other.IsMachinePhysical &&
            SessionSupport == other.SessionSupport &&
            ModifiedDate == other.ModifiedDate;
    }
}
