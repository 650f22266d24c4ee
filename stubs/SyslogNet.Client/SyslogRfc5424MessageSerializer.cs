// Stands in for SyslogNet.Client's message serializers: a message in the RFC 5424 form.
using System;
using System.Text;

namespace SyslogNet.Client.Serialization
{
    public interface ISyslogMessageSerializer
    {
        byte[] Serialize(SyslogMessage message);
    }

    public class SyslogRfc5424MessageSerializer : ISyslogMessageSerializer
    {
        public byte[] Serialize(SyslogMessage message)
        {
            // <PRI>VERSION TIMESTAMP HOSTNAME APP-NAME PROCID MSGID STRUCTURED-DATA MSG; "-" for a missing field
            int priority = (int)message.Facility * 8 + (int)message.Severity;
            string timestamp = message.DateTimeOffset.HasValue ? message.DateTimeOffset.Value.ToString("yyyy-MM-ddTHH:mm:ss.ffffffK") : "-";
            string header = string.Format("<{0}>1 {1} {2} {3} {4} {5} -", priority, timestamp, Field(message.HostName),
                Field(message.AppName), Field(message.ProcId), Field(message.MsgId));
            return Encoding.UTF8.GetBytes(string.IsNullOrEmpty(message.Message) ? header : header + " " + message.Message);
        }

        private static string Field(string value)
        {
            return string.IsNullOrEmpty(value) ? "-" : value.Replace(' ', '_');
        }
    }
}
