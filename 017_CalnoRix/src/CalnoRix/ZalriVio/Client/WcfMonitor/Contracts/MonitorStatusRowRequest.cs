/*
 * Empty data contract; it serializes with no members.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.WcfMonitor.Contracts
{
    [DataContract]
    public class MonitorStatusRowRequest
    {

    }
}
