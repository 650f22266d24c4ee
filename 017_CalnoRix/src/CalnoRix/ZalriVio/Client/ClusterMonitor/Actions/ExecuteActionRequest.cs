using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Instructions;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    /// <summary>
    /// One composed action sent to the node that runs it: the action, its tracking entry, and
    /// where its results are announced. A request for a subject that produced no action has a
    /// null Action and a failed entry.
    /// </summary>
    [DataContract]
    public class ExecuteActionRequest
    {
        [DataMember]
        public paAction Action { get; set; }

        [DataMember]
        public ActionRequestEntry Entry { get; set; }

        [DataMember]
        public NotificationParams NotificationOptions { get; set; }
    }
}
