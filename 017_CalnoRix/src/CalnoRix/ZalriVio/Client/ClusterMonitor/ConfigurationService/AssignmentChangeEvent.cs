using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Communication.Data;
using RecordEventType = PRINENOR.Package.RecordEventType;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.ConfigurationService
{
    /// <summary>
    /// One partition-to-record assignment that was saved to or deleted from this node.
    /// </summary>
    public class AssignmentChangeEvent
    {
        public AssignmentChangeEvent(PartitionToRecordAccessor subject, RecordEventType eventType)
        {
            Subject = subject;
            EventType = eventType;
        }

        public PartitionToRecordAccessor Subject { get; }

        public RecordEventType EventType { get; }
    }
}
