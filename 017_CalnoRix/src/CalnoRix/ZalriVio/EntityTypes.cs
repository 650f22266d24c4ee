using System;
using System.Linq;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// The sets of entity types that screens and filters start from; each name lists its kinds.
    /// </summary>
    public static class EntityTypes
    {
        public static readonly EntityTypeSet None = EntityTypeSet.For();

        /// <summary>
        /// Every kind but None.
        /// </summary>
        public static readonly EntityTypeSet All =
            EntityTypeSet.For(Enum.GetValues(typeof(eEntityType)).Cast<eEntityType>().Where(t => t != eEntityType.None));

        /// <summary>
        /// The kinds that hold others in the folder tree: one for each folder type (eFolderType)
        /// that has an entity kind.
        /// </summary>
        public static readonly EntityTypeSet TreeContainer = EntityTypeSet.For(
            eEntityType.Folder, eEntityType.HFolder, eEntityType.Hypervisor, eEntityType.HRFolder,
            eEntityType.XDFolder, eEntityType.XDSite, eEntityType.XDRFolder, eEntityType.AWSFolder,
            eEntityType.AWSConnection, eEntityType.NetScalerFolder, eEntityType.AzureConnection,
            eEntityType.AzureResourceGroup, eEntityType.AvdHostPool, eEntityType.AvdWorkspace,
            eEntityType.AvdApplicationGroup, eEntityType.Site);

        public static readonly EntityTypeSet Machine = EntityTypeSet.For(eEntityType.Machine);

        public static readonly EntityTypeSet ProcessAndLogicalDisk = EntityTypeSet.For(eEntityType.Process, eEntityType.LogicalDisk);

        public static readonly EntityTypeSet ProcessAndSession = EntityTypeSet.For(eEntityType.Process, eEntityType.Session);

        public static readonly EntityTypeSet MachinesAndDSHA = EntityTypeSet.For(eEntityType.Machine, eEntityType.DSHA);

        public static readonly EntityTypeSet MachinesAndSession = EntityTypeSet.For(eEntityType.Machine, eEntityType.Session);

        public static readonly EntityTypeSet DSHAAndVDisk = EntityTypeSet.For(eEntityType.DSHA, eEntityType.VDisk);

        public static readonly EntityTypeSet DSDSHAAndVDisk = EntityTypeSet.For(eEntityType.Datastore, eEntityType.DSHA, eEntityType.VDisk);

        public static readonly EntityTypeSet LBServiceGroupAndLBService = EntityTypeSet.For(eEntityType.LBServiceGroup, eEntityType.LBService);
    }
}
