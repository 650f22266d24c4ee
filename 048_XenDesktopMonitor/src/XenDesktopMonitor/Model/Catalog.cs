/*
 * Holds one machine catalog record as a mutable data object: an Id, integer state and type codes,
 * creation and modification times, and the list of Machine objects that belong to it.
 * CreateCatalog fills the fields that cannot be null, while Name, IsMachinePhysical,
 * ProvisioningSchemeId and Machines stay null until they are set directly.
 */
using System;
using System.Collections.Generic;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{

    public class Catalog
    {
        public Catalog()
        {
        }

        /// <summary>
        /// Leaves Name and the nullable members unset, so callers must assign them afterwards when
        /// they have values.
        /// </summary>
        public static Catalog CreateCatalog(Guid ID, int lifecycleState, int provisioningType, int persistentUserChanges, int allocationType, int sessionSupport, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            Catalog catalog = new Catalog()
            {
                Id = ID,
                LifecycleState = lifecycleState,
                ProvisioningType = provisioningType,
                PersistentUserChanges = persistentUserChanges,
                AllocationType = allocationType,
                SessionSupport = sessionSupport,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
            return catalog;
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public int LifecycleState { get; set; }

        public int ProvisioningType { get; set; }

        public int PersistentUserChanges { get; set; }

        public Nullable<bool> IsMachinePhysical { get; set; }

        public int AllocationType { get; set; }

        public int SessionSupport { get; set; }

        public Nullable<Guid> ProvisioningSchemeId { get; set; }

        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        /// <summary>
        /// Null rather than empty until a caller assigns a list.
        /// </summary>
        public List<Machine> Machines { get; set; }
    }
}
