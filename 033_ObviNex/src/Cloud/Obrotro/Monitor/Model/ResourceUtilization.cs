/*
 * Holds one resource usage sample for a machine or desktop group as plain properties, with a
 * factory that fills every non-nullable value. It has no key property of its own; its owner is
 * given only by the optional MachineId and DesktopGroupId and their navigation properties.
 */
namespace Cloud.Obrotro.Monitor.Model
{
    using System;

    public class ResourceUtilization
    {
        #region Model

        /// <summary>
        /// Creates an instance of ResourceUtilization class.
        /// </summary>
        public static global::Cloud.Obrotro.Monitor.Model.ResourceUtilization CreateResourceUtilization(global::System.DateTimeOffset @collectedDate, global::System.Double @percentCpu, global::System.Double @usedMemory, global::System.Double @totalMemory, global::System.Int16 @sessionCount, global::System.DateTimeOffset @createdDate, global::System.DateTimeOffset @modifiedDate)
        {
            // MachineId, DesktopGroupId, Machine and DesktopGroup are left null, so a sample built
            // here is linked to nothing until a caller sets them.
            global::Cloud.Obrotro.Monitor.Model.ResourceUtilization resourceUtilization = new global::Cloud.Obrotro.Monitor.Model.ResourceUtilization();
            resourceUtilization.CollectedDate = @collectedDate;
            resourceUtilization.PercentCpu = @percentCpu;
            resourceUtilization.UsedMemory = @usedMemory;
            resourceUtilization.TotalMemory = @totalMemory;
            resourceUtilization.SessionCount = @sessionCount;
            resourceUtilization.CreatedDate = @createdDate;
            resourceUtilization.ModifiedDate = @modifiedDate;
            return resourceUtilization;
        }

        public global::System.Guid? MachineId { get; set; }

        public global::System.DateTimeOffset CollectedDate { get; set; }

        public global::System.Double PercentCpu { get; set; }

        public global::System.Double UsedMemory { get; set; }

        public global::System.Double TotalMemory { get; set; }

        /// <summary>
        /// Int16 caps the count at 32767, so a wider count must be narrowed by the caller before
        /// the factory call.
        /// </summary>
        public global::System.Int16 SessionCount { get; set; }

        public global::System.DateTimeOffset CreatedDate { get; set; }

        public global::System.DateTimeOffset ModifiedDate { get; set; }

        public global::System.Guid? DesktopGroupId { get; set; }

        public global::Cloud.Obrotro.Monitor.Model.Machine Machine { get; set; }

        public global::Cloud.Obrotro.Monitor.Model.DesktopGroup DesktopGroup { get; set; }

        #endregion
    }
}
