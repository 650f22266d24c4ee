/*
 * Holds one machine-level sample taken at a collection time: CPU percentage, used and total
 * memory, and session count. It also carries timestamps and links to the machine and its desktop
 * group, by id and by reference.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class ResourceUtilization
    {
        public ResourceUtilization()
        {
        }
        /// <summary>
        /// SessionCount is a short, so a caller holding an int count must cast it. MachineId,
        /// DesktopGroupId and both linked objects are left null.
        /// </summary>
        public static ResourceUtilization CreateResourceUtilization(System.DateTimeOffset collectedDate, double percentCpu, double usedMemory, double totalMemory, short sessionCount, System.DateTimeOffset createdDate, System.DateTimeOffset modifiedDate)
        {
            ResourceUtilization resourceUtilization = new ResourceUtilization();
            resourceUtilization.CollectedDate = collectedDate;
            resourceUtilization.PercentCpu = percentCpu;
            resourceUtilization.UsedMemory = usedMemory;
            resourceUtilization.TotalMemory = totalMemory;
            resourceUtilization.SessionCount = sessionCount;
            resourceUtilization.CreatedDate = createdDate;
            resourceUtilization.ModifiedDate = modifiedDate;
            return resourceUtilization;
        }
        public Nullable<Guid> MachineId { get; set; }
        public System.DateTimeOffset CollectedDate { get; set; }
        public double PercentCpu { get; set; }
        public double UsedMemory { get; set; }
        public double TotalMemory { get; set; }
        public short SessionCount { get; set; }
        public System.DateTimeOffset CreatedDate { get; set; }
        public System.DateTimeOffset ModifiedDate { get; set; }
        /// <summary>
        /// MachineId and DesktopGroupId are both nullable and are set separately. A row can
        /// therefore be tied to a machine, a group, both or neither.
        /// </summary>
        public Nullable<Guid> DesktopGroupId { get; set; }
    
        public Machine Machine { get; set; }
        public DesktopGroup DesktopGroup { get; set; }
    }
}
