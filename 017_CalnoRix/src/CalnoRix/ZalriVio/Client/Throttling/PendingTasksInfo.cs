/*
 * Serializable counts filled by GetPendingTasksInfo: WaitingTasks holds the number of partitions,
 * PendingTasks the backlogged tasks.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    [DataContract]
    public class PendingTasksInfo
    {
        [DataMember]
        public int WaitingTasks { get; set; }
        [DataMember]
        public int PendingTasks { get; set; }
    }
}
