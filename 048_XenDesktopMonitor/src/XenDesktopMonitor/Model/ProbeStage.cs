using System.Collections.Generic;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeStages in the schema.
    /// </summary>
    public class ProbeStage
    {
        /// <summary>
        /// Create a new ProbeStage object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        public static ProbeStage CreateProbeStage(int ID)
        {
            // Only Id is required; Name may be null.
            ProbeStage probeStage = new ProbeStage();
            probeStage.Id = ID;
            return probeStage;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// There are no comments for Property Name in the schema.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// ProbeResults is null when not loaded.
        /// </summary>
        public List<ProbeResult> ProbeResults { get; set; }
    }
}
