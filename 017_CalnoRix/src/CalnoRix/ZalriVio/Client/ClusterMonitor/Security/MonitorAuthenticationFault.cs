/*
 * Carries the operation action and the error message as the typed detail of authentication faults.
 */
using System.Runtime.Serialization;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Security
{
    [DataContract]
    public class MonitorAuthenticationFault
    {
        private string m_method;
        private string m_message;

        public MonitorAuthenticationFault()
        {
        }

        [DataMember]
        public string Method
        {
            get { return m_method; }
            set { m_method = value; }
        }

        [DataMember]
        public string Message
        {
            get { return m_message; }
            set { m_message = value; }
        }
    }
}
