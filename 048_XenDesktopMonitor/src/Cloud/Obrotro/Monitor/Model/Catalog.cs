/*
 * Holds one catalog record: an identifier, a name, integer state codes, two nullable attributes,
 * created and modified timestamps, and the list of machines linked to it. The static factory fills
 * only the non-nullable values, so everything else keeps its default until a caller sets it.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;
    using System.Collections.Generic;

    public class Catalog
    {
        public Catalog()
        {
        }
        /// <summary>
        /// Sets every value-typed property from its arguments. Name, IsMachinePhysical,
        /// ProvisioningSchemeId and Machines stay null, so code that reads them must set them first
        /// or check for null.
        /// </summary>
        public static Catalog CreateCatalog(Guid ID, int lifecycleState, int provisioningType, int persistentUserChanges, int allocationType, int sessionSupport, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            Catalog catalog = new Catalog();
            catalog.Id = ID;
            catalog.LifecycleState = lifecycleState;
            catalog.ProvisioningType = provisioningType;
            catalog.PersistentUserChanges = persistentUserChanges;
            catalog.AllocationType = allocationType;
            catalog.SessionSupport = sessionSupport;
            catalog.CreatedDate = createdDate;
            catalog.ModifiedDate = modifiedDate;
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
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
    
        public List<Machine> Machines { get; set; }
    }
}
