/*
 * Holds one resource usage sample taken at CollectedDate, with CPU percentage, used and total
 * memory, and session count. A sample can belong to a Machine or a DesktopGroup, and each of those
 * keeps a list of these rows. CreateResourceUtilization sets neither MachineId nor DesktopGroupId,
 * so both owner keys stay null until they are assigned.
 */
using System;
using XenDesktopMonitor.Internal;

namespace XenDesktopMonitor.Model
{
    public class ResourceUtilization
    {
        public ResourceUtilization()
        {
        }

        public static ResourceUtilization CreateResourceUtilization(DateTimeOffset collectedDate, double percentCpu, double usedMemory, double totalMemory, short sessionCount, DateTimeOffset createdDate, DateTimeOffset modifiedDate)
        {
            ResourceUtilization resourceUtilization = new ResourceUtilization()
            {
                CollectedDate = collectedDate,
                PercentCpu = percentCpu,
                UsedMemory = usedMemory,
                TotalMemory = totalMemory,
                SessionCount = sessionCount,
                CreatedDate = createdDate,
                ModifiedDate = modifiedDate
            };
            return resourceUtilization;
        }

        public Nullable<Guid> MachineId { get; set; }

        public DateTimeOffset CollectedDate { get; set; }

        public double PercentCpu { get; set; }

        public double UsedMemory { get; set; }

        public double TotalMemory { get; set; }

        /// <summary>
        /// Stored as short, so it cannot hold a count above 32767.
        /// </summary>
        public short SessionCount { get; set; }


        public DateTimeOffset CreatedDate { get; set; }

        public DateTimeOffset ModifiedDate { get; set; }

        public Nullable<Guid> DesktopGroupId { get; set; }

        public Machine Machine { get; set; }

        public DesktopGroup DesktopGroup { get; set; }

    }
}
