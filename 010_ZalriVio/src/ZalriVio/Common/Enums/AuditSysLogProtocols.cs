/*
 * Syslog transport choices, Udp 0 and Tcp 1, each with Description display text.
 */
namespace ZalriVio.Common.Enums
{
    public enum AuditSysLogProtocols
    {
        [System.ComponentModel.Description("UDP")]
        Udp = 0,
        [System.ComponentModel.Description("TCP")]
        Tcp = 1
    }
}
