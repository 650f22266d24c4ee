using System;

namespace XenDesktopMonitor.Model
{
    /// <summary>
    /// There are no comments for ProbeResults in the schema.
    /// </summary>
    public class ProbeResult
    {
        /// <summary>
        /// Create a new ProbeResult object.
        /// </summary>
        /// <param name="ID">Initial value of the Id property.</param>
        /// <param name="stageId">Initial value of the StageId property.</param>
        /// <param name="stageResult">Initial value of the StageResult property.</param>
        /// <param name="stageTimeTaken">Initial value of the StageTimeTaken property.</param>
        /// <param name="createdDate">Initial value of the CreatedDate property.</param>
        public static ProbeResult CreateProbeResult(long ID, int stageId, bool stageResult, int stageTimeTaken, global::System.DateTimeOffset createdDate)
        {
            // StageId refers to a ProbeStage; StageTimeTaken is a whole int and StageLog may be
            // null.
            ProbeResult probeResult = new ProbeResult();
            probeResult.Id = ID;
            probeResult.StageId = stageId;
            probeResult.StageResult = stageResult;
            probeResult.StageTimeTaken = stageTimeTaken;
            probeResult.CreatedDate = createdDate;
            return probeResult;
        }
        /// <summary>
        /// There are no comments for Property Id in the schema.
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// There are no comments for Property ProbeLogId in the schema.
        /// </summary>
        public global::System.Nullable<long> ProbeLogId { get; set; }
        /// <summary>
        /// There are no comments for Property StageId in the schema.
        /// </summary>
        public int StageId { get; set; }
        /// <summary>
        /// There are no comments for Property StageResult in the schema.
        /// </summary>
        public bool StageResult { get; set; }
        /// <summary>
        /// There are no comments for Property StageLog in the schema.
        /// </summary>
        public string StageLog { get; set; }
        /// <summary>
        /// There are no comments for Property StageTimeTaken in the schema.
        /// </summary>
        public int StageTimeTaken { get; set; }
        /// <summary>
        /// There are no comments for Property CreatedDate in the schema.
        /// </summary>
        public global::System.DateTimeOffset CreatedDate { get; set; }
        /// <summary>
        /// ProbeStage and ProbeLog are null unless expanded; ProbeLogId is nullable.
        /// </summary>
        public ProbeStage ProbeStage { get; set; }
        public ProbeLog ProbeLog { get; set; }
    }
}
